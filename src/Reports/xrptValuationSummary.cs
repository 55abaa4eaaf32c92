using DevExpress.XtraReports.UI;
using ePen.Models;
using System.Collections.Generic;

namespace ePen.Reports
{
    /// <summary>
    /// Daily Valuation Summary: one row per valuation day with the valuator's login, logout and
    /// valuated booklet count.
    /// </summary>
    public class xrptValuationSummary : XtraReport
    {
        public xrptValuationSummary(IEnumerable<vwValuatorDailyBookletsCountModel> dailyBookletsCount)
        {
            DataSource = dailyBookletsCount;
        }
    }
}
