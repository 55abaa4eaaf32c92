/*
 * One row of a booklet score summary, holding the report titles, the valuator, the booklet code,
 * the awarded score and the allotment and submission times.
 */
using System;

namespace ePen.Models
{
    public class vwBookletScoreSummaryModel
    {
        public string BookletSummaryReportTitle { get; set; }
        public string BookletSummarySubTitle1 { get; set; }
        public string BookletSummarySubTitle2 { get; set; }
        public string ValuatorCode { get; set; }
        public string ValuatorName { get; set; }
        public DateTime ValuationDate { get; set; }
        public int SNo { get; set; }
        public string BookletCode { get; set; }
        /// <summary>
        /// The score is a double, so fractional marks can be held.
        /// </summary>
        public double ScoreAwarded { get; set; }
        public DateTime AllotedOn { get; set; }
        public DateTime SubmittedOn { get; set; }
    }
}
