/*
 * A scheduled valuation date for an examination, subject and valuation type, with start and end
 * times of day and the sessions held that day.
 */
using System;
using System.Collections.Generic;

namespace ePen.Models
{
    public class ValuationDayModel
    {
        public String ExaminationCode { get; set; }
        public String SubjectCode { get; set; }
        public String ValuationTypeCode { get; set; }
        public DateTime ValuationDate { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public ExaminationSubjectValuationTypeModel ExaminationSubjectValuationType { get; set; }
        public ICollection<ValuationDaySessionModel> DaySessions { get; set; }
    }
}
