/*
 * One row of a per-day report that gives a valuator's login and logout times and the number of
 * booklets valuated that day.
 */
using System;

namespace ePen.Models
{
    public class vwValuatorDailyBookletsCountModel
    {
        public string ReportTitle { get; set; }
        public string ValuatorCode { get; set; }
        public string ValuatorName { get; set; }
        public DateTime ValuationDate { get; set; }
        public DateTime LoggedInTime { get; set; }
        public DateTime LoggedOutTime { get; set; }
        public int ValuatedBookletCount { get; set; }
    }
}
