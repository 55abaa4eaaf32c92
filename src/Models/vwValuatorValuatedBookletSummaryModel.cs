/*
 * Holds the overall and today's counts of booklets a valuator has valuated.
 */
namespace ePen.Models
{
    public class vwValuatorValuatedBookletSummaryModel
    {
        public int TotalBookletValuated { get; set; }
        public int TotalBookletValuatedToday { get; set; }
    }
}
