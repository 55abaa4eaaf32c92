// DevExpress stand-in: the report, its bands and labels, the report source and the preview
// control that ePen's reports use. A report keeps its rows in DataSource and its layout in Bands;
// the preview draws the report header once, reading its expressions from the first row, then the
// detail band once for each row, each label at its BoundsF. Not DevExpress code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.XtraPrinting.Caching;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport
    {
        public object DataSource { get; set; }
        public List<Band> Bands { get; } = new List<Band>();
    }

    public abstract class Band
    {
        public float HeightF { get; set; }
        public List<XRLabel> Controls { get; } = new List<XRLabel>();
    }

    public class ReportHeaderBand : Band
    {
    }

    public class DetailBand : Band
    {
    }

    public class XRLabel
    {
        public RectangleF BoundsF { get; set; }
        public string Text { get; set; }
        public string TextFormatString { get; set; }
        public List<ExpressionBinding> ExpressionBindings { get; } = new List<ExpressionBinding>();
    }

    /// <summary>Sets a label's property from an expression; only a plain [FieldName] is read.</summary>
    public class ExpressionBinding
    {
        public ExpressionBinding(string eventName, string propertyName, string expression)
        {
            PropertyName = propertyName;
            Expression = expression;
        }

        internal string PropertyName { get; }
        internal string Expression { get; }
    }
}

namespace DevExpress.XtraPrinting.Caching
{
    public abstract class DocumentStorage
    {
    }

    public class MemoryDocumentStorage : DocumentStorage
    {
    }

    public class CachedReportSource
    {
        public CachedReportSource(DevExpress.XtraReports.UI.XtraReport report, DocumentStorage storage)
        {
            Report = report;
            Storage = storage;
        }

        public DevExpress.XtraReports.UI.XtraReport Report { get; }
        public DocumentStorage Storage { get; }
    }
}

namespace DevExpress.Xpf.Printing
{
    public enum CommandBarStyle
    {
        Bars,
        Ribbon
    }

    public static class DefaultPreviewBarItemNames
    {
        public static readonly string MainPage = "MainPage";
    }

    /// <summary>
    /// Shows the elements of its customization actions above the drawn bands of the current report.
    /// </summary>
    public class DocumentPreviewControl : ContentControl
    {
        private readonly StackPanel _pages = new StackPanel();
        private object _documentSource;

        public CommandBarStyle CommandBarStyle { get; set; }
        public ObservableCollection<InsertAction> RibbonCustomizationActions { get; } = new ObservableCollection<InsertAction>();

        public object DocumentSource
        {
            get { return _documentSource; }
            set
            {
                _documentSource = value;
                _pages.Children.Clear();
                var report = (value as CachedReportSource)?.Report;
                if (report == null) return;
                var rows = (report.DataSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                foreach (var band in report.Bands.OfType<ReportHeaderBand>())
                    _pages.Children.Add(DrawBand(band, rows.FirstOrDefault()));
                foreach (var band in report.Bands.OfType<DetailBand>())
                    foreach (var row in rows)
                        _pages.Children.Add(DrawBand(band, row));
            }
        }

        private static Canvas DrawBand(Band band, object row)
        {
            var canvas = new Canvas { Height = band.HeightF };
            foreach (var label in band.Controls)
            {
                var text = new TextBlock { Text = LabelText(label, row), Width = label.BoundsF.Width, Height = label.BoundsF.Height };
                Canvas.SetLeft(text, label.BoundsF.X);
                Canvas.SetTop(text, label.BoundsF.Y);
                canvas.Children.Add(text);
            }
            return canvas;
        }

        /// <summary>The label's Text, or the row's value of its [Name] Text expression, formatted.</summary>
        private static string LabelText(XRLabel label, object row)
        {
            var binding = label.ExpressionBindings.FirstOrDefault(b => b.PropertyName == "Text");
            if (binding == null) return label.Text;
            var value = row?.GetType().GetProperty(binding.Expression.Trim('[', ']'))?.GetValue(row);
            return string.Format(label.TextFormatString ?? "{0}", value);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var bar = new WrapPanel();
            foreach (var action in RibbonCustomizationActions)
                if (action.Element is UIElement element) bar.Children.Add(element);
            var panel = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            panel.Children.Add(bar);
            panel.Children.Add(new ScrollViewer { Content = _pages });
            Content = panel;
        }
    }
}

namespace DevExpress.Xpf.Docking
{
    /// <summary>A captioned panel.</summary>
    public class LayoutPanel : HeaderedContentControl
    {
        public object Caption { get { return Header; } set { Header = value; } }
    }
}
