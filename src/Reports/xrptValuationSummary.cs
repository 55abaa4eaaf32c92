/*
 * Builds a fixed-layout report over the daily booklet count rows passed to the constructor, which
 * become its data source. A header band carries the title, the valuator and four column headings.
 * A detail band prints each row's date, login time, logout time and booklet count, all with labels
 * from ReportLabels.CreateLabel.
 */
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

            // Height 85 fits the heading row, which starts at y 60 and is 20 high. The header
            // prints once, so the valuator shown is the one from a single row.
            var reportHeader = new ReportHeaderBand { HeightF = 85F };
            reportHeader.Controls.AddRange(new XRLabel[]
            {
                ReportLabels.CreateLabel(0F, 0F, 650F, null, nameof(vwValuatorDailyBookletsCountModel.ReportTitle)),
                ReportLabels.CreateLabel(0F, 30F, 70F, "Valuator:"),
                ReportLabels.CreateLabel(70F, 30F, 100F, null, nameof(vwValuatorDailyBookletsCountModel.ValuatorCode)),
                ReportLabels.CreateLabel(170F, 30F, 480F, null, nameof(vwValuatorDailyBookletsCountModel.ValuatorName)),
                ReportLabels.CreateLabel(0F, 60F, 200F, "Valuation Date"),
                ReportLabels.CreateLabel(200F, 60F, 150F, "Logged In"),
                ReportLabels.CreateLabel(350F, 60F, 150F, "Logged Out"),
                ReportLabels.CreateLabel(500F, 60F, 150F, "Booklets Valuated")
            });

            // Prints one 20-high line per row under the matching headings. The login and logout
            // labels use the HH:mm format, so only the time of day shows, and the day comes from
            // the first column.
            var detail = new DetailBand { HeightF = 20F };
            detail.Controls.AddRange(new XRLabel[]
            {
                ReportLabels.CreateLabel(0F, 0F, 200F, null, nameof(vwValuatorDailyBookletsCountModel.ValuationDate), "{0:dd-MMM-yyyy}"),
                ReportLabels.CreateLabel(200F, 0F, 150F, null, nameof(vwValuatorDailyBookletsCountModel.LoggedInTime), "{0:HH:mm}"),
                ReportLabels.CreateLabel(350F, 0F, 150F, null, nameof(vwValuatorDailyBookletsCountModel.LoggedOutTime), "{0:HH:mm}"),
                ReportLabels.CreateLabel(500F, 0F, 150F, null, nameof(vwValuatorDailyBookletsCountModel.ValuatedBookletCount))
            });

            Bands.AddRange(new Band[] { reportHeader, detail });
        }
    }
}
