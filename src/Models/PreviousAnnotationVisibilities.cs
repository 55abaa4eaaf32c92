/*
 * Earlier annotations are either shown (1) or hidden (2).
 */
namespace ePen.Models
{
    public enum PreviousAnnotationVisibilities
    {
        Visible = 1,
        Hide = 2,
    }
}
