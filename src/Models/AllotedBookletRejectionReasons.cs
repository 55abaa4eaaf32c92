/*
 * Lists seven reasons an allotted booklet can be rejected, with Others as the catch-all.
 */
namespace ePen.Models
{
    public enum AllotedBookletRejectionReasons
    {
        PoorScanQuality = 1,
        MixedPages = 2,
        RotatedPages = 3,
        InvalidSubject = 4,
        EmptyBooklet = 5,
        MalpracticeBooklet = 6,
        Others = 7
    }
}
