using DevExpress.XtraReports.UI;
using System.Drawing;

namespace ePen.Reports
{
    /// <summary>
    /// Makes the labels that the reports lay out in their bands.
    /// </summary>
    internal static class ReportLabels
    {
        /// <summary>
        /// One label of a row's height: a fixed caption, or the value of the given field formatted
        /// with textFormat.
        /// </summary>
        internal static XRLabel CreateLabel(float x, float y, float width, string caption, string field = null, string textFormat = null)
        {
            var label = new XRLabel { BoundsF = new RectangleF(x, y, width, 20F), Text = caption, TextFormatString = textFormat };
            if (field != null)
                label.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", "[" + field + "]"));
            return label;
        }
    }
}
