/*
 * Booklet states run from initialized to allotted, with values 1 to 3.
 */
namespace ePen.Models
{
    public enum BookletStatuses
    {
        Initialized = 1,
        Available = 2,
        Alloted = 3,
    }
}
