/*
 * An examination and its settings: titles, valuation mode, booklet folder and status. It belongs
 * to an organization through OrganizationCode, and courses, subjects, booklets, valuation types,
 * valuator settings, regions and centres all hang from it.
 */
using ePen.Models.Enums;
using System.Collections.Generic;

namespace ePen.Models
{
    public class ExaminationModel
    {
        public string Code { get; set; }
        public string DisplayTitle { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Examination-wide switches for valuation behaviour: reservation, allocation from
        /// reservations, restricted centres, sign-off on daily reports and activity logging.
        /// </summary>
        public bool IsSystemReservationAllowed { get; set; }
        public bool IsSystemAllocationBasedOnReservation { get; set; }
        public bool IsRestrictedValuationCentre { get; set; }
        public bool IsValuatorSignReqOnDailyReport { get; set; }
        public bool ShouldLogValuatorActivities { get; set; }
        public ValuationModes ValuationMode { get; set; }
        /// <summary>
        /// Folder that holds this examination's booklet files.
        /// </summary>
        public string BookletFolderPath { get; set; }
        public string ReportTitle { get; set; }
        public ExaminationStatuses Status { get; set; }
        public string OrganizationCode { get; set; }
        public OrganizationModel Organization { get; set; }
        public ICollection<ExaminationCourseModel> Courses { get; set; }
        public ICollection<ExaminationSubjectModel> Subjects { get; set; }
        public ICollection<CandidateBookletModel> CandidateBooklets { get; set; }
        public ICollection<ValuationTypeModel> ValuationTypes { get; set; }
        public ICollection<ValuatorSettingModel> ValuatorSettings { get; set; }
        public ICollection<RegionModel> Regions { get; set; }
        public ICollection<ScanningCentreModel> ScanningCentres { get; set; }
        public ICollection<ValuationCentreModel> ValuationCentres { get; set; }
    }
}
