using DevExpress.XtraReports.UI;
using ePen.Models;
using System.Collections.Generic;

namespace ePen.Reports
{
    /// <summary>
    /// Daily Booklet Summary: one row per booklet the valuator submitted on the chosen date.
    /// </summary>
    public class xrptBookletSummary : XtraReport
    {
        public xrptBookletSummary(IEnumerable<vwBookletScoreSummaryModel> bookletScoreSummaries)
        {
            DataSource = bookletScoreSummaries;
        }
    }
}
