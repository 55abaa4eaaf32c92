/*
 * Booklet valuation states, where NotInitialized uses 99, set apart from 1 to 3.
 */
namespace ePen.Models
{
    public enum BookletValuationStatuses
    {
        Initialized = 1,
        Available = 2,
        Alloted = 3,
        NotInitialized = 99
    }
}
