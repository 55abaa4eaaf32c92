/*
 * Enables one valuation type for a subject within an examination, and holds the valuation days
 * scheduled for that combination.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class ExaminationSubjectValuationTypeModel
    {
        public string ExaminationCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public ExaminationSubjectModel ExaminationSubject { get; set; }
        public ValuationTypeModel ValuationType { get; set; }
        public ICollection<ValuationDayModel> ValuationDays { get; set; }
    }
}
