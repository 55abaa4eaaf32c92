/*
 * Earlier scores are either shown (1) or hidden (2).
 */
namespace ePen.Models
{
    public enum PreviousScoreVisibilities
    {
        Visible = 1,
        Hide = 2,
    }
}
