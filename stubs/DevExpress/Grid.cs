// DevExpress stand-in: the data grid that ePen's scoring panel uses, as a plain WPF DataGrid
// with the master grid's current row feeding the detail grid. Edits are checked through
// ValidateCell and reported through CellValueChanging and CellValueChanged; custom total
// summaries are computed from the CustomSummary and CustomUnboundColumnData events.
// Not DevExpress code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Data;
using DevExpress.Utils;

namespace DevExpress.Data
{
    public enum CustomSummaryProcess
    {
        Start,
        Calculate,
        Finalize
    }

    public class CustomSummaryEventArgs : EventArgs
    {
        public object Item { get; set; }
        public bool IsTotalSummary { get; set; }
        public CustomSummaryProcess SummaryProcess { get; set; }
        public object FieldValue { get; set; }
        public object TotalValue { get; set; }
    }
}

namespace DevExpress.Xpf.Grid
{
    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);
    public delegate void GridColumnDataEventHandler(object sender, GridColumnDataEventArgs e);
    public delegate void CurrentItemChangedEventHandler(object sender, CurrentItemChangedEventArgs e);
    public delegate void ItemsSourceChangedEventHandler(object sender, ItemsSourceChangedEventArgs e);
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void GridCellValidationEventHandler(object sender, GridCellValidationEventArgs e);

    public struct GridColumnWidth
    {
        public GridColumnWidth(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public static explicit operator GridColumnWidth(double value)
        {
            return new GridColumnWidth(value);
        }
    }

    public class GridColumn : DependencyObject
    {
        private GridColumnWidth _width = new GridColumnWidth(100);

        public string FieldName { get; set; }
        public object Header { get; set; }
        public bool Visible { get; set; } = true;
        public DefaultBoolean AllowEditing { get; set; } = DefaultBoolean.Default;
        internal DataGridColumn Shown { get; set; }

        public GridColumnWidth Width
        {
            get { return _width; }
            set
            {
                _width = value;
                if (Shown != null) Shown.Width = new DataGridLength(Math.Max(value.Value, 0));
            }
        }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        /// <summary>The column bound to the field, or null.</summary>
        public GridColumn this[string fieldName] => this.FirstOrDefault(column => column.FieldName == fieldName);
    }

    public class GridSummaryItem : DependencyObject
    {
        public string FieldName { get; set; }
    }

    /// <summary>The grid shown under the master grid for the master's current row.</summary>
    [ContentProperty(nameof(DataControl))]
    public class DataControlDetailDescriptor : DependencyObject
    {
        public string ItemsSourcePath { get; set; }
        public GridControl DataControl { get; set; }
    }

    public abstract class DataViewBase : Control
    {
        public GridControl Grid { get; internal set; }
        public bool AllowEditing { get; set; } = true;

        public void CloseEditor()
        {
            Grid?.Rows.CancelEdit();
        }

        public void CommitEditing()
        {
            Grid?.Rows.CommitEdit(DataGridEditingUnit.Row, true);
        }
    }

    public class TableView : DataViewBase
    {
        public event CellValueChangedEventHandler CellValueChanging;
        public event CellValueChangedEventHandler CellValueChanged;
        public event GridCellValidationEventHandler ValidateCell;

        internal bool Validate(GridCellValidationEventArgs e)
        {
            ValidateCell?.Invoke(this, e);
            return e.IsValid;
        }

        internal void RaiseChanging(CellValueChangedEventArgs e) => CellValueChanging?.Invoke(this, e);
        internal void RaiseChanged(CellValueChangedEventArgs e) => CellValueChanged?.Invoke(this, e);
    }

    public class GridControl : ContentControl
    {
        private object _itemsSource;
        private DataViewBase _view;
        private readonly Dictionary<int, bool> _expandedRows = new Dictionary<int, bool>();

        public GridControl()
        {
            Rows.CurrentCellChanged += (s, e) => OnCurrentRowChanged();
            Rows.CellEditEnding += Rows_CellEditEnding;
            View = new TableView();
            var panel = new DockPanel();
            DockPanel.SetDock(Rows, Dock.Top);
            panel.Children.Add(Rows);
            Content = panel;
        }

        internal DataGrid Rows { get; } = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false };
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        /// <summary>
        /// Nothing in this stub computes or shows these items on its own; a total is produced only
        /// when GetTotalSummaryValue is called. DevExpress calculates total summaries itself.
        /// </summary>
        public ObservableCollection<GridSummaryItem> TotalSummary { get; } = new ObservableCollection<GridSummaryItem>();
        public DataControlDetailDescriptor DetailDescriptor { get; set; }
        private object CurrentRow { get; set; }

        public DataViewBase View
        {
            get { return _view; }
            set { _view = value; if (value != null) value.Grid = this; }
        }

        public object ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                var oldValue = _itemsSource;
                _itemsSource = value;
                Rows.ItemsSource = value as IEnumerable;
                ItemsSourceChanged?.Invoke(this, new ItemsSourceChangedEventArgs(oldValue, value));
            }
        }

        /// <summary>
        /// Counts every item in the source, with no filtering. In DevExpress, only rows that pass
        /// the filter count as visible.
        /// </summary>
        public int VisibleRowCount => RowList.Count;
        private List<object> RowList => (_itemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        public event CustomSummaryEventHandler CustomSummary;
        public event GridColumnDataEventHandler CustomUnboundColumnData;
        public event CurrentItemChangedEventHandler CurrentItemChanged;
        public event ItemsSourceChangedEventHandler ItemsSourceChanged;
        /// <summary>
        /// Never raised in this stub, so handlers cannot change a cell's text as they can in
        /// DevExpress.
        /// </summary>
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Columns become DataGrid text columns once, at initialization, so columns added or
            // made visible later are not shown. DevExpress's grid follows changes to its Columns
            // collection.
            foreach (var column in Columns.Where(c => c.Visible))
            {
                column.Shown = new DataGridTextColumn { Header = column.Header ?? column.FieldName, Binding = new Binding(column.FieldName) { Mode = BindingMode.OneWay } };
                Rows.Columns.Add(column.Shown);
            }
            // In this stub the detail grid sits once below the master and shows the current row's
            // items. DevExpress shows a detail under each expanded master row.
            if (DetailDescriptor?.DataControl != null)
                ((DockPanel)Content).Children.Add(DetailDescriptor.DataControl);
        }

        /// <summary>
        /// Handles here are positions in the items source, so GetRow and GetRowByListIndex return
        /// the same row. In DevExpress, handles follow sorting and grouping and can differ from
        /// list indexes.
        /// </summary>
        public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < RowList.Count ? RowList[rowHandle] : null;
        public object GetRowByListIndex(int listIndex) => GetRow(listIndex);

        public void SetMasterRowExpanded(int rowHandle, bool expand)
        {
            // Only records the flag in this stub; no row expands or collapses, unlike DevExpress.
            _expandedRows[rowHandle] = expand;
        }

        public void RefreshData()
        {
            Rows.Items.Refresh();
        }

        /// <summary>
        /// This method and UpdateTotalSummary only refresh the rows in this stub, and no summary is
        /// recalculated, unlike DevExpress.
        /// </summary>
        public void UpdateGroupSummary()
        {
            RefreshData();
        }

        public void UpdateTotalSummary()
        {
            RefreshData();
        }

        /// <summary>
        /// Runs the custom summary over every row: Start once, then Calculate with each row's value
        /// of the summary's field; returns the last total the handler set.
        /// </summary>
        public object GetTotalSummaryValue(GridSummaryItem item)
        {
            var args = new CustomSummaryEventArgs { Item = item, IsTotalSummary = true, SummaryProcess = CustomSummaryProcess.Start };
            CustomSummary?.Invoke(this, args);
            var rows = RowList;
            for (int i = 0; i < rows.Count; i++)
            {
                args.SummaryProcess = CustomSummaryProcess.Calculate;
                args.FieldValue = GetCellValue(i, item.FieldName);
                CustomSummary?.Invoke(this, args);
            }
            args.SummaryProcess = CustomSummaryProcess.Finalize;
            CustomSummary?.Invoke(this, args);
            return args.TotalValue;
        }

        public object GetFocusedRowCellValue(string fieldName)
        {
            return GetCellValue(RowList.IndexOf(CurrentRow), fieldName);
        }

        public void SetFocusedRowCellValue(string fieldName, object value)
        {
            SetCellValue(RowList.IndexOf(CurrentRow), Columns[fieldName], value);
        }

        /// <summary>Writes the value into the row and reports the change through the view.</summary>
        public void SetCellValue(int rowHandle, GridColumn column, object value)
        {
            var row = GetRow(rowHandle);
            var property = row?.GetType().GetProperty(column.FieldName);
            if (property == null || !property.CanWrite) return;
            var oldValue = property.GetValue(row);
            var newValue = ConvertTo(property, value);
            var args = new CellValueChangedEventArgs(View, row, rowHandle, column, newValue, oldValue);
            (View as TableView)?.RaiseChanging(args);
            property.SetValue(row, newValue);
            RefreshData();
            (View as TableView)?.RaiseChanged(args);
        }

        private static object ConvertTo(PropertyInfo property, object value)
        {
            return value == null ? null : Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
        }

        private object GetCellValue(int rowHandle, string fieldName)
        {
            var row = GetRow(rowHandle);
            if (row == null) return null;
            object value = row;
            foreach (var name in fieldName.Split('.'))
            {
                var property = value?.GetType().GetProperty(name);
                if (property == null)
                {
                    var args = new GridColumnDataEventArgs(Columns[fieldName] ?? new GridColumn { FieldName = fieldName }, rowHandle);
                    CustomUnboundColumnData?.Invoke(this, args);
                    return args.Value;
                }
                value = property.GetValue(value);
            }
            return value;
        }

        private void OnCurrentRowChanged()
        {
            var oldRow = CurrentRow;
            CurrentRow = Rows.CurrentItem;
            if (oldRow == CurrentRow) return;
            var detail = DetailDescriptor;
            if (detail?.DataControl != null && CurrentRow != null)
                detail.DataControl.ItemsSource = CurrentRow.GetType().GetProperty(detail.ItemsSourcePath)?.GetValue(CurrentRow);
            CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(oldRow, CurrentRow));
        }

        private void Rows_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var column = Columns.FirstOrDefault(c => c.Shown == e.Column);
            e.Cancel = true;
            if (e.EditAction != DataGridEditAction.Commit || column == null || !View.AllowEditing || column.AllowEditing == DefaultBoolean.False) return;
            var rowHandle = RowList.IndexOf(e.Row.Item);
            var property = e.Row.Item.GetType().GetProperty(column.FieldName);
            if (property == null) return;
            object value;
            try
            {
                value = ConvertTo(property, ((TextBox)e.EditingElement).Text);
            }
            catch (FormatException ex)
            {
                e.Row.ToolTip = ex.Message;
                return;
            }
            var validation = new GridCellValidationEventArgs(View, e.Row.Item, column, value, GetCellValue(rowHandle, column.FieldName));
            if ((View as TableView)?.Validate(validation) == false)
            {
                e.Row.ToolTip = validation.ErrorContent;
                return;
            }
            e.Row.ToolTip = null;
            SetCellValue(rowHandle, column, validation.Value);
        }
    }

    public class GridColumnDataEventArgs : EventArgs
    {
        public GridColumnDataEventArgs(GridColumn column, int listSourceRowIndex)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
        }

        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Value { get; set; }
    }

    public class CurrentItemChangedEventArgs : EventArgs
    {
        public CurrentItemChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; }
        public object NewItem { get; }
    }

    public class ItemsSourceChangedEventArgs : EventArgs
    {
        public ItemsSourceChangedEventArgs(object oldItemsSource, object newItemsSource)
        {
            OldItemsSource = oldItemsSource;
            NewItemsSource = newItemsSource;
        }

        public object OldItemsSource { get; }
        public object NewItemsSource { get; }
    }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public object Value { get; set; }
        public object Row { get; set; }
        public string DisplayText { get; set; }
    }

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(object source, object row, int rowHandle, GridColumn column, object value, object oldValue)
        {
            OriginalSource = source;
            Source = source;
            Row = row;
            RowHandle = rowHandle;
            Column = column;
            Value = value;
            OldValue = oldValue;
        }

        public object OriginalSource { get; }
        public object Source { get; }
        public object Row { get; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
        public object OldValue { get; }
    }

    public class GridCellValidationEventArgs : EventArgs
    {
        public GridCellValidationEventArgs(object source, object row, GridColumn column, object value, object cellValue)
        {
            Source = source;
            Row = row;
            Column = column;
            Value = value;
            CellValue = cellValue;
        }

        public object Source { get; }
        public object Row { get; }
        public GridColumn Column { get; }
        public object Value { get; set; }
        public object CellValue { get; }
        public bool IsValid { get; set; } = true;
        public object ErrorContent { get; private set; }

        /// <summary>
        /// Only stores the message in this stub and leaves IsValid true. In DevExpress, setting an
        /// error also marks the value invalid; here an edit is rejected only when a handler sets
        /// IsValid to false.
        /// </summary>
        public void SetError(string errorContent)
        {
            ErrorContent = errorContent;
        }
    }

    /// <summary>The element that hosts a cell's in-place editor.</summary>
    public class LightweightCellEditor : ContentControl
    {
        public EditGridCellData CellData { get; set; }
    }

    public class EditGridCellData
    {
        public DataViewBase View { get; set; }
    }
}
