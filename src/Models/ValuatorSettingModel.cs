/*
 * One valuator's assignment to a valuation type and subject in an examination: role, allotment
 * mode and type, visibility of and edit rights over previous scores and annotations, and an active
 * flag.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class ValuatorSettingModel
    {
        public string ValuatorCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string SubjectCode { get; set; }
        public ValuatorTypes ValuatorType { get; set; }
        public BookletAllotmentModes AllotmentMode { get; set; }
        public BookletAllotmentTypes AllotmentType { get; set; }
        public PreviousScoreVisibilities ScoreVisibility { get; set; }
        public PreviousAnnotationVisibilities AnnotationVisibility { get; set; }
        public bool CanEditPreviousScore { get; set; }
        public bool CanEditPreviousAnnotation { get; set; }
        /// <summary>
        /// This holds a single region code, while AllotedRegions can list several.
        /// </summary>
        public string RegionCode { get; set; }
        public string ExaminationCode { get; set; }
        public bool IsActive { get; set; }
        public ValuatorModel Valuator { get; set; }
        public ValuationTypeModel ValuationType { get; set; }
        public SubjectModel Subject { get; set; }
        public RegionModel Region { get; set; }
        public ExaminationModel Examination { get; set; }
        /// <summary>
        /// Detailed valuation limits and drawing options for this assignment are held here. The
        /// collections below hold allotted regions, booklets and valuation centres.
        /// </summary>
        public ValuatorValuationSettingModel ValuationSettings { get; set; }
        public ICollection<ValuatorAllotedRegionModel> AllotedRegions { get; set; }
        public ICollection<AllotedBookletModel> AllotedBooklets { get; set; }
        public ICollection<ValuatorValuationCentreModel> ValuatorValuationCentres { get; set; }
    }
}
