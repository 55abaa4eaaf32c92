/*
 * Tracks a retotalling assignment: which valuator received it and when, its status, remarks and
 * submission time.
 */
using System;

namespace ePen.Models
{
    public class RetotallingBookletStatusModel
    {
        public string ValuationTypeCode { get; set; }
        public string SubjectCode { get; set; }
        public string BookletCode { get; set; }
        public String ValuatorCode { get; set; }
        public DateTime AllotedOn { get; set; }
        /// <summary>
        /// Status and SubmittedOn are nullable, so both can be left unset.
        /// </summary>
        public RetotallingStatuses? Status { get; set; }
        public string Remarks { get; set; }
        public DateTime? SubmittedOn { get; set; }
        public ValuatorModel Valuator { get; set; }
        public RetotallingBookletModel RetotallingBooklet { get; set; }
    }
}
