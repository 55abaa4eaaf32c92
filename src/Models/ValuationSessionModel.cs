/*
 * A named session with start and end times, shared by the valuation days that use it.
 */
using System;
using System.Collections.Generic;

namespace ePen.Models
{
    public class ValuationSessionModel
    {
        public string ValuationSessionCode { get; set; }
        public string Title { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public ICollection<ValuationDaySessionModel> DaySessions { get; set; }
    }
}
