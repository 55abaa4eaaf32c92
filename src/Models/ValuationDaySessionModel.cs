/*
 * Joins a valuation day, keyed by examination, subject, valuation type and date, to one session
 * through SessionCode.
 */
using System;

namespace ePen.Models
{
    public class ValuationDaySessionModel
    {
        public String ExaminationCode { get; set; }
        public String SubjectCode { get; set; }
        public String ValuationTypeCode { get; set; }
        public DateTime ValuationDate { get; set; }
        public String SessionCode { get; set; }
        public ValuationDayModel Day { get; set; }
        public ValuationSessionModel Session { get; set; }
    }
}
