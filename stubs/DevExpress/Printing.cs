// DevExpress stand-in: the report, report source and preview control that ePen's reports use.
// A report keeps its rows in DataSource and the preview lists them in a plain DataGrid.
// Not DevExpress code.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.XtraPrinting.Caching;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport
    {
        public object DataSource { get; set; }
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
    /// Shows the elements of its customization actions above a grid of the current report's rows.
    /// </summary>
    public class DocumentPreviewControl : ContentControl
    {
        private readonly DataGrid _rows = new DataGrid { IsReadOnly = true };
        private object _documentSource;

        public CommandBarStyle CommandBarStyle { get; set; }
        public ObservableCollection<InsertAction> RibbonCustomizationActions { get; } = new ObservableCollection<InsertAction>();

        public object DocumentSource
        {
            get { return _documentSource; }
            set
            {
                _documentSource = value;
                _rows.ItemsSource = (value as CachedReportSource)?.Report.DataSource as IEnumerable;
            }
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
            panel.Children.Add(_rows);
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
