/*
 * Flattened pairing of one examination with one subject, carrying the examination's settings
 * beside the subject's code and titles.
 */
namespace ePen.Models
{
    public class vwExaminationSubjectModel
    {
        public string ExaminationCode { get; set; }
        public string ExaminationDisplayTitle { get; set; }
        public string ExaminationTitle { get; set; }
        /// <summary>
        /// These flags are nullable, so null is a third state apart from true and false.
        /// </summary>
        public bool? ExaminationSystemReservationAllowed { get; set; }
        public bool? ExaminationSystemAllocationBasedOnReservation { get; set; }
        public bool? ExaminationRestrictedValuationCentre { get; set; }
        public bool? ExaminationValuatorSignReqOnDailyReport { get; set; }
        public bool? ExaminationLogValuatorActivities { get; set; }
        /// <summary>
        /// The valuation mode is held as a string, not as a ValuationModes value.
        /// </summary>
        public string ExaminationValuationMode { get; set; }
        public string SubjectCode { get; set; }
        public string SubjectDisplayTitle { get; set; }
        public string SubjectTitle { get; set; }
    }
}
