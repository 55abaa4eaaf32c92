using System;
using System.Collections.Generic;

namespace ePen.Models
{
    /// <summary>
    /// A booklet allotted to one valuator for one valuation type, with what the marking screen
    /// needs: the booklet, the scoring template, the pages visited so far and the valuator's setting.
    /// </summary>
    public class AllotedBookletModel
    {
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string ValuatorCode { get; set; }
        public string ExaminationCode { get; set; }
        public string IPAddress { get; set; }
        public DateTime AllotedOn { get; set; }
        public AllotedBookletStatuses Status { get; set; }
        public ValuationBookletModel ValuationBooklet { get; set; }
        public AllotedBookletScoreSummaryModel ScoreSummary { get; set; }
        public ICollection<AllotedBookletPageNavigationModel> PageNavigations { get; set; }
        public ValuatorSettingModel ValuatorSetting { get; set; }
    }
}
