/*
 * A region within an examination, linked to valuator settings, valuator region allotments and the
 * candidate booklets assigned to it.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class RegionModel
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public string ExaminationCode { get; set; }
        public ExaminationModel Examination { get; set; }
        public ICollection<ValuatorSettingModel> ValuatorSettings { get; set; }
        public ICollection<ValuatorAllotedRegionModel> ValuatorAllotedRegions { get; set; }
        public ICollection<CandidateBookletModel> CandidateBooklets { get; set; }
    }
}
