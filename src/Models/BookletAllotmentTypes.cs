/*
 * Three allotment kinds: fresh, assigned or already valuated booklets.
 */
namespace ePen.Models
{
    public enum BookletAllotmentTypes
    {
        Fresh = 1,
        Assigned = 2,
        Valuated = 3
    }
}
