namespace ePen.Models
{
    /// <summary>
    /// Valuation centre allowed for a valuator under one setting.
    /// </summary>
    public class ValuatorValuationCentreModel
    {
        public string ValuatorCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string SubjectCode { get; set; }
        public string ExaminationCode { get; set; }
        public string ValuationCentreCode { get; set; }
        public ValuatorSettingModel ValuatorSetting { get; set; }
        public ValuationCentreModel ValuationCentre { get; set; }
    }
}
