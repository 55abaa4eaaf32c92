/*
 * Builds a fixed-layout report over the booklet score summary rows passed to the constructor,
 * which become its data source. A report header band carries the titles, valuator, valuation date
 * and column headings. A detail band prints one line of five fields per row. Every label comes
 * from ReportLabels.CreateLabel, which fixes its height at 20.
 */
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

            // Height 125 fits the lowest label row: the headings start at y 100 and are 20 high.
            // The header prints once, so its bound labels show the titles, valuator and date of a
            // single row.
            var reportHeader = new ReportHeaderBand { HeightF = 125F };
            reportHeader.Controls.AddRange(new XRLabel[]
            {
                ReportLabels.CreateLabel(0F, 0F, 650F, null, nameof(vwBookletScoreSummaryModel.BookletSummaryReportTitle)),
                ReportLabels.CreateLabel(0F, 25F, 650F, null, nameof(vwBookletScoreSummaryModel.BookletSummarySubTitle1)),
                ReportLabels.CreateLabel(0F, 45F, 650F, null, nameof(vwBookletScoreSummaryModel.BookletSummarySubTitle2)),
                ReportLabels.CreateLabel(0F, 70F, 70F, "Valuator:"),
                ReportLabels.CreateLabel(70F, 70F, 100F, null, nameof(vwBookletScoreSummaryModel.ValuatorCode)),
                ReportLabels.CreateLabel(170F, 70F, 250F, null, nameof(vwBookletScoreSummaryModel.ValuatorName)),
                ReportLabels.CreateLabel(420F, 70F, 110F, "Valuation Date:"),
                ReportLabels.CreateLabel(530F, 70F, 120F, null, nameof(vwBookletScoreSummaryModel.ValuationDate), "{0:dd-MMM-yyyy}"),
                ReportLabels.CreateLabel(0F, 100F, 50F, "S.No"),
                ReportLabels.CreateLabel(50F, 100F, 150F, "Booklet Code"),
                ReportLabels.CreateLabel(200F, 100F, 150F, "Score Awarded"),
                ReportLabels.CreateLabel(350F, 100F, 150F, "Alloted On"),
                ReportLabels.CreateLabel(500F, 100F, 150F, "Submitted On")
            });

            // Repeats for each row and is as tall as one label. Each field sits at the x and width
            // of its heading, such as Score Awarded at x 200 with width 150, so values fall under
            // their headings. The two timestamps keep hours and minutes, while the header's date
            // shows only the day.
            var detail = new DetailBand { HeightF = 20F };
            detail.Controls.AddRange(new XRLabel[]
            {
                ReportLabels.CreateLabel(0F, 0F, 50F, null, nameof(vwBookletScoreSummaryModel.SNo)),
                ReportLabels.CreateLabel(50F, 0F, 150F, null, nameof(vwBookletScoreSummaryModel.BookletCode)),
                ReportLabels.CreateLabel(200F, 0F, 150F, null, nameof(vwBookletScoreSummaryModel.ScoreAwarded)),
                ReportLabels.CreateLabel(350F, 0F, 150F, null, nameof(vwBookletScoreSummaryModel.AllotedOn), "{0:dd-MMM-yyyy HH:mm}"),
                ReportLabels.CreateLabel(500F, 0F, 150F, null, nameof(vwBookletScoreSummaryModel.SubmittedOn), "{0:dd-MMM-yyyy HH:mm}")
            });

            Bands.AddRange(new Band[] { reportHeader, detail });
        }
    }
}
