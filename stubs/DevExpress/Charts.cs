// Stand-in for DevExpress.Xpf.Charts and DevExpress.Xpf.PivotGrid (DevExpress is not served by any
// package registry). Charts and pivot grids are renderers and are not rebuilt: they keep their
// data sources, diagrams, series, axes and fields, raise BoundDataChanged when their data is bound,
// and draw and print nothing. Their XLSX export writes a workbook (NPOI, as the grid's): the chart
// its series' points, the pivot grid the rows of its data source by its fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Charts
{
    public enum DateTimeGridAlignment { Day, Week, Month }

    public enum DateTimeMeasureUnit { Day, Week, Month }

    public enum PrintSizeMode { None }

    public class Range : DependencyObject
    {
        public object MaxValue { get; set; }
        public object MinValue { get; set; }
    }

    public class ManualDateTimeScaleOptions : DependencyObject
    {
        public DateTimeGridAlignment GridAlignment { get; set; }
        public DateTimeMeasureUnit MeasureUnit { get; set; }
    }

    public class Axis2D : DependencyObject
    {
        public Range WholeRange { get; } = new Range();
    }

    public class AxisX2D : Axis2D
    {
        public ManualDateTimeScaleOptions DateTimeScaleOptions { get; set; }
    }

    public class AxisY2D : Axis2D
    {
    }

    public class SecondaryAxisY2D : AxisY2D
    {
    }

    public class Series : DependencyObject
    {
        public object DataSource { get; set; }
    }

    public class LineSeries2D : Series
    {
    }

    public class BarSideBySideSeries2D : Series
    {
    }

    public class SeriesPoint
    {
        public object Argument { get; internal set; }
        public double Value { get; internal set; }
    }

    public delegate void CustomDrawSeriesPointEventHandler(object sender, CustomDrawSeriesPointEventArgs e);

    public class CustomDrawSeriesPointEventArgs : EventArgs
    {
        public string LabelText { get; set; }
        public SeriesPoint SeriesPoint { get; internal set; }
    }

    public class Diagram : DependencyObject
    {
    }

    public class XYDiagram2D : Diagram
    {
        private static readonly DependencyProperty SeriesAxisYProperty =
            DependencyProperty.RegisterAttached("SeriesAxisY", typeof(AxisY2D), typeof(XYDiagram2D));

        public AxisX2D AxisX { get; set; }
        public AxisY2D AxisY { get; set; }
        public ObservableCollection<SecondaryAxisY2D> SecondaryAxesY { get; } = new ObservableCollection<SecondaryAxisY2D>();
        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();

        public static void SetSeriesAxisY(Series series, AxisY2D axis) => series.SetValue(SeriesAxisYProperty, axis);
    }

    /// <summary>A chart: raises BoundDataChanged whenever its data or diagram is bound anew.</summary>
    public class ChartControl : Control
    {
        private object _dataSource;
        private Diagram _diagram;

        public event RoutedEventHandler BoundDataChanged;

        public event CustomDrawSeriesPointEventHandler CustomDrawSeriesPoint;

        public object DataSource
        {
            get => _dataSource;
            set { _dataSource = value; UpdateData(); }
        }

        public Diagram Diagram
        {
            get => _diagram;
            set { _diagram = value; UpdateData(); }
        }

        public void UpdateData() => BoundDataChanged?.Invoke(this, new RoutedEventArgs());

        /// <summary>
        /// Writes the points of each series (the rows of its data source, or of the chart's) as an
        /// .xlsx workbook: per series a header of the points' properties, then the points.
        /// </summary>
        public void ExportToXlsx(string filePath, XlsxExportOptions options, PrintSizeMode sizeMode)
        {
            var vTable = new List<object[]>();
            foreach (var vPoints in ((Diagram as XYDiagram2D)?.Series.Select(pX => pX.DataSource ?? DataSource) ?? new[] { DataSource }).OfType<IEnumerable>())
            {
                var vFirst = vPoints.Cast<object>().FirstOrDefault();
                if (vFirst == null) continue;
                var vNames = TypeDescriptor.GetProperties(vFirst).Cast<PropertyDescriptor>().Select(pX => pX.Name).ToList();
                vTable.AddRange(DataViewBase.ExportTable(vPoints, vNames, vNames.ToArray<object>()));
            }

            DataViewBase.WriteXlsx(filePath, options, vTable);
        }

        public void ShowPrintPreview(FrameworkElement owner) => PreviewWindow.Show(owner, this, false);
    }
}

namespace DevExpress.Xpf.PivotGrid
{
    /// <summary>A field of the pivot grid: the data source's property it shows.</summary>
    public class PivotGridField : DependencyObject
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
    }

    /// <summary>A pivot grid: keeps its data source and fields.</summary>
    public class PivotGridControl : Control
    {
        public object DataSource { get; set; }
        public ObservableCollection<PivotGridField> Fields { get; } = new ObservableCollection<PivotGridField>();
        public bool ShowLoadingPanel { get; set; }

        public void CollapseAll() { }

        public void Print() { }

        public void ShowPrintPreview(Window owner) => PreviewWindow.Show(owner, this, false);

        /// <summary>Writes the rows of the data source by the fields (caption over each) as an .xlsx workbook.</summary>
        public void ExportToXlsx(string filePath, XlsxExportOptions options) =>
            DataViewBase.WriteXlsx(filePath, options, DataViewBase.ExportTable(DataSource as IEnumerable ?? new object[0],
                Fields.Select(pX => pX.FieldName).ToList(), Fields.Select(pX => (object)(pX.Caption ?? pX.FieldName)).ToArray()));
    }
}
