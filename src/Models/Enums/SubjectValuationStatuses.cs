/*
 * Subject valuation states with spaced values of 1, 11, 21 and 100.
 */
namespace ePen.Models.Enums
{
    public enum SubjectValuationStatuses
    {
        Started = 1,
        Paused = 11,
        Cancelled = 21,
        Completed = 100
    }
}
