/*
 * A valuation type within an examination, with a process type, linked to its booklets, scheduled
 * days, valuator settings and the subjects it is enabled for.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class ValuationTypeModel
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public ValuationProcessTypes ProcessType { get; set; }
        public string ExaminationCode { get; set; }
        public ExaminationModel Examination { get; set; }
        public ICollection<ValuationBookletModel> ValuationBooklets { get; set; }
        public ICollection<ValuationDayModel> ValuationDays { get; set; }
        public ICollection<ValuatorSettingModel> ValuatorSettings { get; set; }
        public ICollection<ExaminationSubjectValuationTypeModel> ExaminationSubjectValuationTypes { get; set; }
    }
}
