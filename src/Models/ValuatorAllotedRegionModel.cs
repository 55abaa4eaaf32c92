/*
 * Allots one region to a valuator setting, keyed by valuator, valuation type, subject and
 * examination codes.
 */
namespace ePen.Models
{
    public class ValuatorAllotedRegionModel
    {
        public string ValuatorCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string SubjectCode { get; set; }
        public string ExaminationCode { get; set; }
        public string RegionCode { get; set; }
        public ValuatorSettingModel ValuatorSetting { get; set; }
        public RegionModel AllotedRegion { get; set; }
    }
}
