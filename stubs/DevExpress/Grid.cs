// Stand-in for DevExpress.Xpf.Grid (DevExpress is not served by any package registry). The grid
// shows its ItemsSource in a WPF DataGrid hosted by its view (TableView), builds the DataGrid
// columns from its GridColumns, keeps current and selected rows, row handles (indexes of the
// visible rows), column filters and total summaries, and raises its selection events. Layouts
// are saved as the columns' visibility, width and order. Export to CSV, XLS and XLSX is written
// (the workbooks with NPOI); PDF export writes one blank page, and print preview is not rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors.Helpers;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using NPOI.HSSF.UserModel;
using IWorkbook = NPOI.SS.UserModel.IWorkbook;
using NPOI.XSSF.UserModel;

namespace DevExpress.Xpf.Grid
{
    public enum AutoGenerateColumnsMode { None, AddNew }

    public enum MultiSelectMode { None, Row }

    public enum GridViewNavigationStyle { Cell, Row }

    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

    public class GridSelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public class CustomRowAppearanceEventArgs : RoutedEventArgs
    {
        public object ConditionalValue { get; internal set; }
        public object Result { get; set; }
    }

    /// <summary>A grid column: the row field it shows, its header and how it shows it.</summary>
    public class ColumnBase : FrameworkContentElement
    {
        private object _header;
        private bool _visible = true;
        private double _width = double.NaN;

        internal GridControl Owner { get; set; }

        public string FieldName { get; set; }

        public object Header
        {
            get => _header;
            set { _header = value; Owner?.GridView?.UpdateColumn(this); }
        }

        public bool Visible
        {
            get => _visible;
            set { _visible = value; Owner?.GridView?.UpdateColumn(this); }
        }

        public double Width
        {
            get => _width;
            set { _width = value; Owner?.GridView?.UpdateColumn(this); }
        }

        public bool ReadOnly { get; set; }
        public BindingBase Binding { get; set; }
        public DataTemplate CellTemplate { get; set; }
        /// <summary>
        /// Only the editor's CellFormat is used, as the column's string format, in this stub;
        /// DevExpress also builds the in-place editor from these settings.
        /// </summary>
        public BaseEditSettings EditSettings { get; set; }
        /// <summary>
        /// The unbound settings are stored but never evaluated in this stub, so such a column shows
        /// no computed values, unlike DevExpress, which computes them from UnboundExpression.
        /// </summary>
        public UnboundColumnType UnboundType { get; set; }
        public Type UnboundDataType { get; set; }
        public string UnboundExpression { get; set; }
    }

    public class GridColumn : ColumnBase
    {
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn this[string fieldName] => this.FirstOrDefault(pX => pX.FieldName == fieldName);
    }

    public class SummaryItemBase : DependencyObject
    {
        public string FieldName { get; set; }
        public SummaryItemType SummaryType { get; set; }
    }

    public class GridSummaryItem : SummaryItemBase
    {
    }

    /// <summary>What a summary template is shown for.</summary>
    public class GridColumnData : DependencyObject
    {
        public GridColumn Column { get; internal set; }
        public GridViewBase View { get; internal set; }
    }

    /// <summary>A data-bound control: its ItemsSource, its rows (visible ones are numbered by row handles), filters and selection.</summary>
    public class DataControlBase : Control
    {
        public const int InvalidRowHandle = int.MinValue;

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(DataControlBase),
                new PropertyMetadata(null, (d, e) => ((DataControlBase)d).OnItemsSourceChanged()));

        public static readonly DependencyProperty CurrentItemProperty =
            DependencyProperty.Register(nameof(CurrentItem), typeof(object), typeof(DataControlBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((DataControlBase)d).OnCurrentItemChanged()));

        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register(nameof(SelectionMode), typeof(MultiSelectMode), typeof(DataControlBase),
                new PropertyMetadata(MultiSelectMode.None, (d, e) => ((DataControlBase)d).ConfigureGrid()));

        public static readonly DependencyProperty AutoGenerateColumnsProperty =
            DependencyProperty.Register(nameof(AutoGenerateColumns), typeof(AutoGenerateColumnsMode), typeof(DataControlBase),
                new PropertyMetadata(AutoGenerateColumnsMode.None, (d, e) => ((DataControlBase)d).ConfigureGrid()));

        public static readonly DependencyProperty IsSynchronizedWithCurrentItemProperty =
            DependencyProperty.Register(nameof(IsSynchronizedWithCurrentItem), typeof(bool), typeof(DataControlBase),
                new PropertyMetadata(false, (d, e) => ((DataControlBase)d).ConfigureGrid()));

        /// <summary>
        /// A true value only switches the cursor to the wait cursor in this stub, whereas
        /// DevExpress shows a loading panel over the grid.
        /// </summary>
        public static readonly DependencyProperty ShowLoadingPanelProperty =
            DependencyProperty.Register(nameof(ShowLoadingPanel), typeof(bool), typeof(DataControlBase),
                new PropertyMetadata(false, (d, e) => ((DataControlBase)d).Cursor = (bool)e.NewValue ? System.Windows.Input.Cursors.Wait : null));

        private readonly Dictionary<string, CriteriaOperator> _columnFilters = new Dictionary<string, CriteriaOperator>();
        private ICollectionView _rows;
        private FrameworkElement _child;
        private bool _currentSync;
        private string _filterString;

        static DataControlBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataControlBase), new FrameworkPropertyMetadata(typeof(DataControlBase)));
            IsTabStopProperty.OverrideMetadata(typeof(DataControlBase), new FrameworkPropertyMetadata(false));
        }

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>The focused row.</summary>
        public object CurrentItem
        {
            get => GetValue(CurrentItemProperty);
            set => SetValue(CurrentItemProperty, value);
        }

        public MultiSelectMode SelectionMode
        {
            get => (MultiSelectMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public AutoGenerateColumnsMode AutoGenerateColumns
        {
            get => (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        public bool IsSynchronizedWithCurrentItem
        {
            get => (bool)GetValue(IsSynchronizedWithCurrentItemProperty);
            set => SetValue(IsSynchronizedWithCurrentItemProperty, value);
        }

        public bool ShowLoadingPanel
        {
            get => (bool)GetValue(ShowLoadingPanelProperty);
            set => SetValue(ShowLoadingPanelProperty, value);
        }

        public object SelectedItem
        {
            get => DataGrid?.SelectedItem;
            set { if (DataGrid != null) DataGrid.SelectedItem = value; }
        }

        public IList SelectedItems
        {
            get => DataGrid?.SelectedItems ?? new List<object>();
            set
            {
                if (DataGrid == null) return;
                if (DataGrid.SelectionMode == DataGridSelectionMode.Single)
                {
                    DataGrid.SelectedItem = value?.Cast<object>().FirstOrDefault();
                    return;
                }
                DataGrid.SelectedItems.Clear();
                if (value != null)
                    foreach (var vItem in value.Cast<object>().ToList()) DataGrid.SelectedItems.Add(vItem);
            }
        }

        /// <summary>A filter in criteria syntax; an empty string clears all filters.</summary>
        public string FilterString
        {
            get => _filterString;
            // A non-empty string is only stored here and filters no rows, unlike DevExpress, which
            // parses the criteria and applies them; only an empty or null value has an effect,
            // clearing the filters set through MergeColumnFilters.
            set
            {
                _filterString = value;
                if (string.IsNullOrEmpty(value))
                {
                    _columnFilters.Clear();
                    ApplyFilter();
                }
            }
        }

        public IList VisibleItems => DataGrid?.Items.Cast<object>().ToList() ?? new List<object>();

        public int VisibleRowCount => DataGrid?.Items.Count ?? 0;

        internal DataViewBase ActiveView { get; set; }

        internal DataGrid DataGrid => ActiveView?.DataGrid;

        /// <summary>The list behind ItemsSource (a DataTable gives its DataView).</summary>
        internal IEnumerable SourceList => ItemsSource is IListSource vListSource ? vListSource.GetList() : ItemsSource as IEnumerable;

        internal FrameworkElement Child
        {
            get => _child;
            set
            {
                if (_child != null) RemoveVisualChild(_child);
                _child = value;
                if (_child != null) AddVisualChild(_child);
                InvalidateMeasure();
            }
        }

        protected override int VisualChildrenCount => _child == null ? 0 : 1;

        protected override Visual GetVisualChild(int index) => _child;

        /// <summary>Reads a field of a row: a DataRowView column or a (dotted) property path.</summary>
        internal static object GetFieldValue(object pRow, string pFieldName)
        {
            object vValue = pRow;
            foreach (var vName in (pFieldName ?? string.Empty).Split('.'))
            {
                if (vValue == null) return null;
                var vProperty = TypeDescriptor.GetProperties(vValue).Find(vName, true);
                if (vProperty == null) return null;
                vValue = vProperty.GetValue(vValue);
            }

            return vValue;
        }

        public object GetRow(int rowHandle) =>
            DataGrid != null && rowHandle >= 0 && rowHandle < DataGrid.Items.Count ? DataGrid.Items[rowHandle] : null;

        public int GetRowHandleByVisibleIndex(int visibleIndex) => visibleIndex;

        public object GetFocusedRow() => CurrentItem;

        public int[] GetSelectedRowHandles() =>
            DataGrid?.SelectedItems.Cast<object>().Select(pX => DataGrid.Items.IndexOf(pX)).Where(pX => pX >= 0).ToArray() ?? new int[0];

        public int FindRowByValue(string fieldName, object value)
        {
            for (var i = 0; i < VisibleRowCount; i++)
            {
                var vValue = GetFieldValue(GetRow(i), fieldName);
                if (Equals(vValue, value) || (vValue != null && value != null && Convert.ToString(vValue, CultureInfo.InvariantCulture) == Convert.ToString(value, CultureInfo.InvariantCulture)))
                    return i;
            }

            return InvalidRowHandle;
        }

        public void SelectItem(int rowHandle)
        {
            var vRow = GetRow(rowHandle);
            if (vRow == null || DataGrid == null) return;
            if (DataGrid.SelectionMode == DataGridSelectionMode.Single) DataGrid.SelectedItem = vRow;
            else if (!DataGrid.SelectedItems.Contains(vRow)) DataGrid.SelectedItems.Add(vRow);
        }

        public void SelectAll()
        {
            if (DataGrid?.SelectionMode == DataGridSelectionMode.Extended) DataGrid.SelectAll();
        }

        public void UnselectAll() => DataGrid?.UnselectAll();

        public void RefreshData()
        {
            _rows?.Refresh();
            OnRowsChanged();
        }

        public void ClearSorting()
        {
            _rows?.SortDescriptions.Clear();
            if (DataGrid != null)
                foreach (var vColumn in DataGrid.Columns) vColumn.SortDirection = null;
        }

        public CriteriaOperator GetColumnFilterCriteria(ColumnBase column) =>
            column?.FieldName != null && _columnFilters.TryGetValue(column.FieldName, out var vCriteria) ? vCriteria : null;

        public void ClearColumnFilter(ColumnBase column)
        {
            if (column?.FieldName != null && _columnFilters.Remove(column.FieldName)) ApplyFilter();
        }

        /// <summary>Adds a condition to the filter of the column it tests (AND with what is there).</summary>
        public void MergeColumnFilters(CriteriaOperator filterCriteria)
        {
            if (filterCriteria is null) return;
            var vKey = filterCriteria.FieldName ?? string.Empty;
            _columnFilters[vKey] = CriteriaOperator.And(_columnFilters.TryGetValue(vKey, out var vOld) ? vOld : null, filterCriteria);
            ApplyFilter();
        }

        public void SaveLayoutToXml(string path) => ActiveView?.SaveLayout(path);

        public void RestoreLayoutFromXml(string path) => ActiveView?.RestoreLayout(path);

        private void ApplyFilter()
        {
            if (_rows == null || !_rows.CanFilter) return;
            _rows.Filter = _columnFilters.Count == 0 ? null : new Predicate<object>(pRow => _columnFilters.Values.All(pC => pC.Fit(pF => GetFieldValue(pRow, pF))));
            OnRowsChanged();
        }

        private void OnItemsSourceChanged()
        {
            if (_rows is INotifyCollectionChanged vOld) vOld.CollectionChanged -= OnRowsCollectionChanged;
            var vSource = SourceList;
            _rows = ItemsSource as ICollectionView
                ?? (vSource is IBindingList vBindingList ? new BindingListCollectionView(vBindingList)
                    : vSource is IList vList ? new ListCollectionView(vList)
                    : vSource != null ? new ListCollectionView(vSource.Cast<object>().ToList()) : (ICollectionView)null);
            if (_rows is INotifyCollectionChanged vNew) vNew.CollectionChanged += OnRowsCollectionChanged;
            ApplyFilter();
            ActiveView?.SetRows(_rows);
            // A new source focuses its first row (and selects it when one row is chosen at a time).
            var vFirst = GetRow(0);
            if (CurrentItem == null || DataGrid == null || !DataGrid.Items.Contains(CurrentItem))
            {
                SetCurrentValue(CurrentItemProperty, vFirst);
                if (vFirst != null && DataGrid?.SelectionMode == DataGridSelectionMode.Single) DataGrid.SelectedItem = vFirst;
            }

            OnRowsChanged();
        }

        private void OnRowsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A removed focused row hands the focus on to the selected row.
            if (CurrentItem != null && DataGrid != null && !DataGrid.Items.Contains(CurrentItem))
                SetCurrentValue(CurrentItemProperty, DataGrid.SelectedItem);
            OnRowsChanged();
        }

        internal virtual void OnRowsChanged() { }

        private void OnCurrentItemChanged()
        {
            if (_currentSync || DataGrid == null) return;
            _currentSync = true;
            try
            {
                if (CurrentItem != null && !DataGrid.SelectedItems.Contains(CurrentItem))
                {
                    if (DataGrid.SelectionMode == DataGridSelectionMode.Single) DataGrid.SelectedItem = CurrentItem;
                }

                if (CurrentItem != null && DataGrid.Items.Contains(CurrentItem)) DataGrid.ScrollIntoView(CurrentItem);
            }
            finally { _currentSync = false; }
        }

        /// <summary>Called by the view when the DataGrid's selection changes.</summary>
        internal virtual void OnGridSelectionChanged()
        {
            if (_currentSync) return;
            var vSelected = DataGrid.SelectedItem;
            if (vSelected != null && (CurrentItem == null || !DataGrid.SelectedItems.Contains(CurrentItem)))
            {
                _currentSync = true;
                try { SetCurrentValue(CurrentItemProperty, vSelected); }
                finally { _currentSync = false; }
            }
        }

        /// <summary>Called by the view when the DataGrid's current cell moves to another row.</summary>
        internal void OnGridCurrentRowChanged(object pRow)
        {
            if (_currentSync || pRow == null || pRow == CollectionView.NewItemPlaceholder) return;
            _currentSync = true;
            try { SetCurrentValue(CurrentItemProperty, pRow); }
            finally { _currentSync = false; }
        }

        internal void ConfigureGrid() => ActiveView?.Configure();

        internal void AttachView(DataViewBase pView)
        {
            if (ActiveView != null) ActiveView.DataControlInternal = null;
            ActiveView = pView;
            Child = pView;
            if (pView == null) return;
            pView.DataControlInternal = this;
            pView.Configure();
            pView.SetRows(_rows);
        }
    }

    public class GridControl : DataControlBase
    {
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register(nameof(View), typeof(GridViewBase), typeof(GridControl),
                new PropertyMetadata(null, (d, e) => ((GridControl)d).AttachView((GridViewBase)e.NewValue)));

        public GridControl()
        {
            Columns.CollectionChanged += (s, e) =>
            {
                foreach (var vColumn in Columns) vColumn.Owner = this;
                GridView?.BuildColumns();
            };
            TotalSummary.CollectionChanged += (s, e) => OnRowsChanged();
            View = new TableView();
        }

        public event GridSelectionChangedEventHandler SelectionChanged;

        public event CustomSummaryEventHandler CustomSummary;

        public GridViewBase View
        {
            get => (GridViewBase)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public ObservableCollection<GridSummaryItem> TotalSummary { get; } = new ObservableCollection<GridSummaryItem>();

        internal GridViewBase GridView => ActiveView as GridViewBase;

        public object GetCellValue(int rowHandle, GridColumn column) => GetCellValue(rowHandle, column?.FieldName);

        public object GetCellValue(int rowHandle, string fieldName) => GetFieldValue(GetRow(rowHandle), fieldName);

        internal override void OnGridSelectionChanged()
        {
            base.OnGridSelectionChanged();
            SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs());
        }

        internal override void OnRowsChanged() => GridView?.ShowSummary(ComputeSummary());

        /// <summary>The total summaries over the visible rows, one "field: value" line each.</summary>
        private string ComputeSummary()
        {
            var vLines = new List<string>();
            foreach (var vItem in TotalSummary)
            {
                object vTotal;
                var vRows = Enumerable.Range(0, VisibleRowCount).Select(GetRow).ToList();
                switch (vItem.SummaryType)
                {
                    case SummaryItemType.Count:
                        vTotal = vRows.Count;
                        break;
                    case SummaryItemType.Sum:
                        vTotal = vRows.Sum(pX => ObjectToDecimalConverter.TryConvertToDecimal(GetFieldValue(pX, vItem.FieldName)) ?? 0m);
                        break;
                    // Min, Max and Average also land here in this stub and go to the CustomSummary
                    // handler, unlike DevExpress, which computes those itself and raises
                    // CustomSummary only for Custom items; the stub also never raises the Finalize
                    // step.
                    default:
                        var vArgs = new CustomSummaryEventArgs(CustomSummaryProcess.Start, null, null, null);
                        CustomSummary?.Invoke(vItem, vArgs);
                        vTotal = vArgs.TotalValue;
                        foreach (var vRow in vRows)
                        {
                            vArgs = new CustomSummaryEventArgs(CustomSummaryProcess.Calculate, vRow, GetFieldValue(vRow, vItem.FieldName), vTotal);
                            CustomSummary?.Invoke(vItem, vArgs);
                            vTotal = vArgs.TotalValue;
                        }
                        break;
                }

                vLines.Add($"{vItem.FieldName}: {Convert.ToString(vTotal, CultureInfo.CurrentCulture)}");
            }

            return string.Join("    ", vLines);
        }
    }

    /// <summary>The visual of a data control: hosts a WPF DataGrid over the control's rows.</summary>
    public class DataViewBase : Control
    {
        public static readonly DependencyProperty AllowEditingProperty =
            DependencyProperty.Register(nameof(AllowEditing), typeof(bool), typeof(DataViewBase),
                new PropertyMetadata(true, (d, e) => ((DataViewBase)d).Configure()));

        public static readonly DependencyProperty AllowSortingProperty =
            DependencyProperty.Register(nameof(AllowSorting), typeof(bool), typeof(DataViewBase),
                new PropertyMetadata(true, (d, e) => ((DataViewBase)d).Configure()));

        private readonly DockPanel _panel = new DockPanel();
        private readonly TextBlock _footer = new TextBlock { Margin = new Thickness(4, 2, 4, 2), Visibility = Visibility.Collapsed };
        private readonly Dictionary<ColumnBase, DataGridColumn> _columnMap = new Dictionary<ColumnBase, DataGridColumn>();

        static DataViewBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataViewBase), new FrameworkPropertyMetadata(typeof(DataViewBase)));
            IsTabStopProperty.OverrideMetadata(typeof(DataViewBase), new FrameworkPropertyMetadata(false));
        }

        public DataViewBase()
        {
            DataGrid = new DataGrid
            {
                AutoGenerateColumns = false,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                HeadersVisibility = DataGridHeadersVisibility.Column,
            };
            DockPanel.SetDock(_footer, Dock.Bottom);
            _panel.Children.Add(_footer);
            _panel.Children.Add(DataGrid);
            AddVisualChild(_panel);

            DataGrid.SelectionChanged += (s, e) =>
            {
                if (ReferenceEquals(e.OriginalSource, DataGrid)) DataControlInternal?.OnGridSelectionChanged();
            };
            DataGrid.CurrentCellChanged += (s, e) => DataControlInternal?.OnGridCurrentRowChanged(DataGrid.CurrentItem);
            DataGrid.BeginningEdit += (s, e) =>
            {
                // A cell bound to a property that cannot be written is not edited.
                var vPath = ((e.Column as DataGridBoundColumn)?.Binding as Binding)?.Path?.Path;
                if (vPath != null && !vPath.Contains(".") && e.Row.Item != null)
                {
                    var vProperty = TypeDescriptor.GetProperties(e.Row.Item).Find(vPath, true);
                    if (vProperty == null || vProperty.IsReadOnly)
                        e.Cancel = true;
                }
            };
            // A click or right-click anywhere in a row (also on a button in a cell) focuses that row.
            DataGrid.PreviewMouseDown += (s, e) =>
            {
                var vElement = e.OriginalSource as DependencyObject;
                while (vElement != null && !(vElement is DataGridRow)) vElement = vElement is Visual ? VisualTreeHelper.GetParent(vElement) : LogicalTreeHelper.GetParent(vElement);
                if (!(vElement is DataGridRow vRow) || DataControlInternal == null) return;
                if (e.ChangedButton == System.Windows.Input.MouseButton.Right && !DataGrid.SelectedItems.Contains(vRow.Item))
                    DataGrid.SelectedItem = vRow.Item;
                DataControlInternal.CurrentItem = vRow.Item;
            };
        }

        public bool AllowEditing
        {
            get => (bool)GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        public bool AllowSorting
        {
            get => (bool)GetValue(AllowSortingProperty);
            set => SetValue(AllowSortingProperty, value);
        }

        /// <summary>
        /// Stored but never read in this stub, so the DataGrid always selects full rows, while
        /// DevExpress uses it to switch between cell and row focus navigation.
        /// </summary>
        public GridViewNavigationStyle NavigationStyle { get; set; }

        public DataControlBase DataControl => DataControlInternal;

        internal DataControlBase DataControlInternal { get; set; }

        internal DataGrid DataGrid { get; }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _panel;

        /// <summary>Writes the visible columns and rows as CSV (list separator of the current culture).</summary>
        public void ExportToCsv(string filePath)
        {
            var vSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            string Quote(object pValue)
            {
                var vText = Convert.ToString(pValue, CultureInfo.CurrentCulture) ?? string.Empty;
                return vText.Contains(vSeparator) || vText.Contains("\"") || vText.Contains("\n") ? "\"" + vText.Replace("\"", "\"\"") + "\"" : vText;
            }

            var vBuilder = new StringBuilder();
            foreach (var vRow in ExportTable())
                vBuilder.AppendLine(string.Join(vSeparator, vRow.Select(Quote)));
            File.WriteAllText(filePath, vBuilder.ToString(), Encoding.UTF8);
        }

        /// <summary>Writes the visible columns and rows as an .xls workbook, every value as text.</summary>
        public void ExportToXls(string filePath, XlsExportOptions options) =>
            ExportToSheet(new HSSFWorkbook(), filePath, null, options.ShowGridLines, options.TextExportMode == TextExportMode.Text, ExportTable());

        /// <summary>Writes the visible columns and rows as an .xlsx workbook: numbers, dates and flags as such.</summary>
        public void ExportToXlsx(string filePath, XlsxExportOptions options) => WriteXlsx(filePath, options, ExportTable());

        /// <summary>Writes the table (header first) as an .xlsx workbook; also the chart and pivot exports.</summary>
        internal static void WriteXlsx(string pPath, XlsxExportOptions pOptions, List<object[]> pTable)
        {
            var vBook = new XSSFWorkbook();
            vBook.GetProperties().CoreProperties.Creator = pOptions.DocumentOptions?.Author;
            vBook.GetProperties().ExtendedProperties.GetUnderlyingProperties().Company = pOptions.DocumentOptions?.Company;
            ExportToSheet(vBook, pPath, pOptions.SheetName, pOptions.ShowGridLines, false, pTable);
        }

        /// <summary>Writes a PDF of one blank page (the grid is not rendered).</summary>
        public void ExportToPdf(string filePath, PdfExportOptions options) => PdfExportOptions.WritePlainPdf(filePath, options);

        /// <summary>The header and the visible rows of the visible columns, as the exports write them.</summary>
        private List<object[]> ExportTable()
        {
            var vColumns = (DataControl as GridControl)?.Columns.Where(pX => pX.Visible).ToList() ?? new List<GridColumn>();
            return ExportTable(Enumerable.Range(0, DataControl.VisibleRowCount).Select(DataControl.GetRow),
                vColumns.Select(pX => pX.FieldName).ToList(), vColumns.Select(pX => pX.Header ?? pX.FieldName).ToArray());
        }

        /// <summary>The header, then the values of the fields of each row; also the chart and pivot exports.</summary>
        internal static List<object[]> ExportTable(IEnumerable pRows, IList<string> pFieldNames, object[] pHeader) =>
            new[] { pHeader }.Concat(pRows.Cast<object>().Select(pRow => pFieldNames.Select(pX => DataControlBase.GetFieldValue(pRow, pX)).ToArray())).ToList();

        private static void ExportToSheet(IWorkbook pBook, string pPath, string pSheetName, bool pGridLines, bool pAsText, List<object[]> pTable)
        {
            var vSheet = pBook.CreateSheet(string.IsNullOrEmpty(pSheetName) ? "Sheet1" : pSheetName);
            vSheet.DisplayGridlines = pGridLines;
            var vDateStyle = pBook.CreateCellStyle();
            vDateStyle.DataFormat = pBook.CreateDataFormat().GetFormat("m/d/yy h:mm");
            for (var i = 0; i < pTable.Count; i++)
            {
                var vRow = vSheet.CreateRow(i);
                for (var j = 0; j < pTable[i].Length; j++)
                {
                    var vValue = pTable[i][j];
                    if (vValue == null) continue;
                    var vCell = vRow.CreateCell(j);
                    var vCode = Type.GetTypeCode(vValue.GetType());
                    if (pAsText || i == 0)
                        vCell.SetCellValue(Convert.ToString(vValue, CultureInfo.CurrentCulture));
                    else if (vValue is DateTime vDate)
                    {
                        vCell.SetCellValue(vDate);
                        vCell.CellStyle = vDateStyle;
                    }
                    else if (vValue is bool vFlag)
                        vCell.SetCellValue(vFlag);
                    else if (vCode >= TypeCode.SByte && vCode <= TypeCode.Decimal)
                        vCell.SetCellValue(Convert.ToDouble(vValue, CultureInfo.InvariantCulture));
                    else
                        vCell.SetCellValue(Convert.ToString(vValue, CultureInfo.CurrentCulture));
                }
            }

            using (var vStream = File.Create(pPath))
                pBook.Write(vStream);
        }

        internal virtual void Configure()
        {
            var vControl = DataControlInternal;
            DataGrid.IsReadOnly = !AllowEditing;
            DataGrid.CanUserSortColumns = AllowSorting;
            if (vControl == null) return;
            DataGrid.SelectionMode = vControl.SelectionMode == MultiSelectMode.Row ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;
            DataGrid.IsSynchronizedWithCurrentItem = vControl.IsSynchronizedWithCurrentItem;
            BuildColumns();
        }

        internal void SetRows(ICollectionView pRows) => DataGrid.ItemsSource = pRows;

        internal void ShowSummary(string pText)
        {
            _footer.Text = pText;
            _footer.Visibility = string.IsNullOrEmpty(pText) || !ShowsSummary ? Visibility.Collapsed : Visibility.Visible;
        }

        internal virtual bool ShowsSummary => false;

        internal virtual bool ShowsCheckBoxSelector => false;

        internal void BuildColumns()
        {
            _columnMap.Clear();
            DataGrid.Columns.Clear();
            var vGrid = DataControlInternal as GridControl;
            if (vGrid == null) return;
            // Columns are generated only when no columns are defined. In DevExpress, AddNew adds
            // columns for the source's fields alongside the defined columns instead of switching
            // off when any exist.
            DataGrid.AutoGenerateColumns = vGrid.AutoGenerateColumns == AutoGenerateColumnsMode.AddNew && vGrid.Columns.Count == 0;
            if (ShowsCheckBoxSelector)
            {
                var vCheckBox = new FrameworkElementFactory(typeof(CheckBox));
                vCheckBox.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
                vCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(DataGridRow.IsSelected))
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridRow), 1),
                    Mode = BindingMode.TwoWay,
                });
                DataGrid.Columns.Add(new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = vCheckBox } });
            }

            foreach (var vColumn in vGrid.Columns)
            {
                DataGridColumn vDataGridColumn;
                if (vColumn.CellTemplate != null)
                    vDataGridColumn = new DataGridTemplateColumn { CellTemplate = vColumn.CellTemplate, SortMemberPath = vColumn.FieldName };
                else
                {
                    var vFormat = vColumn.EditSettings?.CellFormat;
                    var vBinding = vColumn.Binding ?? (string.IsNullOrEmpty(vColumn.FieldName) ? null
                        : new Binding(vColumn.FieldName) { StringFormat = vFormat == null ? null : "{0:" + vFormat + "}" });
                    vDataGridColumn = new DataGridTextColumn { Binding = vBinding, SortMemberPath = vColumn.FieldName };
                }

                vDataGridColumn.IsReadOnly = vColumn.ReadOnly;
                _columnMap[vColumn] = vDataGridColumn;
                UpdateColumn(vColumn);
                DataGrid.Columns.Add(vDataGridColumn);
            }
        }

        internal void UpdateColumn(ColumnBase pColumn)
        {
            if (!_columnMap.TryGetValue(pColumn, out var vDataGridColumn)) return;
            vDataGridColumn.Header = pColumn.Header ?? pColumn.FieldName;
            vDataGridColumn.Visibility = pColumn.Visible ? Visibility.Visible : Visibility.Collapsed;
            if (!double.IsNaN(pColumn.Width)) vDataGridColumn.Width = pColumn.Width;
        }

        /// <summary>Saves each column's visibility, width and position.</summary>
        internal void SaveLayout(string pPath)
        {
            new XDocument(new XElement("GridLayout", _columnMap.Select(pX => new XElement("Column",
                new XAttribute("Name", pX.Key.FieldName ?? pX.Key.Name ?? string.Empty),
                new XAttribute("Visible", pX.Key.Visible),
                new XAttribute("Width", pX.Value.ActualWidth.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("Index", pX.Value.DisplayIndex))))).Save(pPath);
        }

        internal void RestoreLayout(string pPath)
        {
            foreach (var vElement in XDocument.Load(pPath).Root?.Elements("Column") ?? Enumerable.Empty<XElement>())
            {
                var vName = (string)vElement.Attribute("Name");
                var vColumn = _columnMap.Keys.FirstOrDefault(pX => (pX.FieldName ?? pX.Name ?? string.Empty) == vName);
                if (vColumn == null) continue;
                vColumn.Visible = (bool?)vElement.Attribute("Visible") ?? vColumn.Visible;
                var vWidth = (double?)vElement.Attribute("Width") ?? 0;
                if (vWidth > 0) vColumn.Width = vWidth;
                var vIndex = (int?)vElement.Attribute("Index") ?? -1;
                if (vIndex >= 0 && vIndex < DataGrid.Columns.Count) _columnMap[vColumn].DisplayIndex = vIndex;
            }
        }
    }

    public class GridViewBase : DataViewBase
    {
        public static readonly DependencyProperty ShowTotalSummaryProperty =
            DependencyProperty.Register(nameof(ShowTotalSummary), typeof(bool), typeof(GridViewBase),
                new PropertyMetadata(false, (d, e) => (((GridViewBase)d).DataControl as GridControl)?.RefreshData()));

        /// <summary>
        /// Has no effect in this stub, which draws no group panel and does no grouping, unlike
        /// DevExpress, which shows the group panel above the headers when this is true.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;

        public bool ShowTotalSummary
        {
            get => (bool)GetValue(ShowTotalSummaryProperty);
            set => SetValue(ShowTotalSummaryProperty, value);
        }

        /// <summary>
        /// Never read in this stub, which writes the summaries as plain "field: value" text in a
        /// footer line, unlike DevExpress, which renders each total summary item with this
        /// template.
        /// </summary>
        public DataTemplate TotalSummaryItemTemplate { get; set; }

        public GridControl GridControl => DataControl as GridControl;

        /// <summary>The hidden columns, which a column chooser would offer.</summary>
        public ObservableCollection<ColumnBase> ColumnChooserColumns =>
            new ObservableCollection<ColumnBase>(GridControl?.Columns.Where(pX => !pX.Visible) ?? Enumerable.Empty<ColumnBase>());

        internal override bool ShowsSummary => ShowTotalSummary;

        public void ShowPrintPreview(Window owner) => PreviewWindow.Show(owner, this, false);
    }

    public class TableView : GridViewBase
    {
        public static readonly DependencyProperty ShowCheckBoxSelectorColumnProperty =
            DependencyProperty.Register(nameof(ShowCheckBoxSelectorColumn), typeof(bool), typeof(TableView),
                new PropertyMetadata(false, (d, e) => ((TableView)d).BuildColumns()));

        public static readonly DependencyProperty AutoWidthProperty =
            DependencyProperty.Register(nameof(AutoWidth), typeof(bool), typeof(TableView),
                new PropertyMetadata(false, (d, e) => ((TableView)d).DataGrid.ColumnWidth = (bool)e.NewValue ? new DataGridLength(1, DataGridLengthUnitType.Star) : DataGridLength.SizeToHeader));

        public TableView()
        {
            DataGrid.ContextMenu = new PopupMenu { ItemsSource = RowCellMenuCustomizations };
            DataGrid.ContextMenuOpening += (s, e) => e.Handled = RowCellMenuCustomizations.Count == 0;
        }

        public bool ShowCheckBoxSelectorColumn
        {
            get => (bool)GetValue(ShowCheckBoxSelectorColumnProperty);
            set => SetValue(ShowCheckBoxSelectorColumnProperty, value);
        }

        public bool AutoWidth
        {
            get => (bool)GetValue(AutoWidthProperty);
            set => SetValue(AutoWidthProperty, value);
        }

        /// <summary>Bar items shown in the context menu of a row.</summary>
        public ObservableCollection<object> RowCellMenuCustomizations { get; } = new ObservableCollection<object>();

        /// <summary>Asks for the appearance of a row under conditional formatting, which this stand-in does not draw.</summary>
        public event EventHandler<CustomRowAppearanceEventArgs> CustomRowAppearance;

        internal override bool ShowsCheckBoxSelector => ShowCheckBoxSelectorColumn;
    }
}
