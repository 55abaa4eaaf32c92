/*
 * A valuation centre within an examination, and the valuator settings assigned to it.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class ValuationCentreModel
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public string ExaminationCode { get; set; }
        public ExaminationModel Examination { get; set; }
        public ICollection<ValuatorValuationCentreModel> ValuatorValuationCentres { get; set; }
    }
}
