/*
 * The process is either first valuation (1) or retotalling (2).
 */
namespace ePen.Models
{
    public enum ValuationProcessTypes
    {
        Valuation = 1,
        Retotalling = 2
    }
}
