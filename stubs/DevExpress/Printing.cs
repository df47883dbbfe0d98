// Stand-in for DevExpress reporting and printing (DevExpress.XtraReports.*, DevExpress.XtraPrinting,
// DevExpress.Xpf.Printing, DevExpress.XtraBars.Docking; not served by any package registry). The
// report engine, the end-user designer and the printing system are not rebuilt: a report keeps
// what the program hands it (data source, parameters, names, export options), raises BeforePrint
// and AfterPrint when its document is created, and lays out, renders and prints nothing. Its PDF
// export writes one blank page with the attachments of its export options embedded (PDFsharp).
// Print dialogs and preview windows are shown, empty.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using WinForms = System.Windows.Forms;

namespace DevExpress.XtraPrinting
{
    public enum PdfACompatibility { None, PdfA3a }

    public enum TextExportMode { Text }

    public class PdfDocumentOptions
    {
        public string Application { get; set; }
        public string Subject { get; set; }
        public string Title { get; set; }
    }

    public class PdfAttachment
    {
        public string Description { get; set; }
        public string FilePath { get; set; }
        public string Type { get; set; }
    }

    public class PdfExportOptions
    {
        public string AdditionalMetadata { get; set; }
        public ICollection<PdfAttachment> Attachments { get; } = new List<PdfAttachment>();
        public PdfDocumentOptions DocumentOptions { get; } = new PdfDocumentOptions();
        public PdfACompatibility PdfACompatibility { get; set; }

        /// <summary>Writes a PDF of one blank page with each attachment embedded under its file name.</summary>
        internal static void WritePlainPdf(string pPath, PdfExportOptions pOptions)
        {
            using (var vPdf = new PdfSharp.Pdf.PdfDocument())
            {
                vPdf.AddPage();
                foreach (var vAttachment in pOptions?.Attachments ?? Enumerable.Empty<PdfAttachment>())
                    vPdf.AddEmbeddedFile(System.IO.Path.GetFileName(vAttachment.FilePath), vAttachment.FilePath);
                vPdf.Save(pPath);
            }
        }
    }

    public class PrintPreviewOptions
    {
        public bool ShowOptionsBeforeExport { get; set; }
    }

    public class ExportOptions
    {
        public PdfExportOptions Pdf { get; } = new PdfExportOptions();
        public PrintPreviewOptions PrintPreview { get; } = new PrintPreviewOptions();
    }

    public class XlsExportOptions
    {
        public XlsExportOptions(TextExportMode textExportMode, bool showGridLines)
        {
            TextExportMode = textExportMode;
            ShowGridLines = showGridLines;
        }

        internal TextExportMode TextExportMode { get; }
        internal bool ShowGridLines { get; }
    }

    public class XlDocumentOptions
    {
        public string Author { get; set; }
        public string Company { get; set; }
    }

    public class XlsxExportOptions
    {
        public XlDocumentOptions DocumentOptions { get; set; } = new XlDocumentOptions();
        public string SheetName { get; set; }
        public bool ShowGridLines { get; set; }
    }

    public delegate void PrintDocumentEventHandler(object sender, PrintDocumentEventArgs e);

    public class PrintDocumentEventArgs : EventArgs
    {
        internal PrintDocumentEventArgs(PrintDocument pPrintDocument) { PrintDocument = pPrintDocument; }

        public PrintDocument PrintDocument { get; }
    }

    /// <summary>Announces each print job (StartPrint) so that its printer settings can be adjusted.</summary>
    public class PrintingSystem
    {
        public event PrintDocumentEventHandler StartPrint;

        internal void OnStartPrint(PrintDocument pPrintDocument) => StartPrint?.Invoke(this, new PrintDocumentEventArgs(pPrintDocument));
    }
}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter : Component
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class ParameterCollection : Collection<Parameter>
    {
        /// <summary>The parameter of that name, or null.</summary>
        public Parameter this[string name] => this.FirstOrDefault(pX => pX.Name == name);
    }
}

namespace DevExpress.XtraReports.UI
{
    /// <summary>
    /// A report: keeps its data source, parameters and names; creating its document raises
    /// BeforePrint and AfterPrint. Layout files (FromFile) are kept by name, not read; a missing
    /// one throws FileNotFoundException.
    /// </summary>
    public class XtraReport : Component
    {
        public event PrintEventHandler BeforePrint;

        public event EventHandler AfterPrint;

        public object DataSource { get; set; }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public ParameterCollection Parameters { get; } = new ParameterCollection();
        public ExportOptions ExportOptions { get; } = new ExportOptions();

        internal bool DocumentCreated { get; private set; }

        public static XtraReport FromFile(string path, bool loadState) =>
            System.IO.File.Exists(path) ? new XtraReport { Name = System.IO.Path.GetFileNameWithoutExtension(path) }
                : throw new System.IO.FileNotFoundException("Could not find file '" + path + "'.", path);

        public void CreateDocument()
        {
            BeforePrint?.Invoke(this, new PrintEventArgs());
            AfterPrint?.Invoke(this, EventArgs.Empty);
            DocumentCreated = true;
        }

        public void CreateDocument(bool buildPagesInBackground) => CreateDocument();

        public Task CreateDocumentAsync()
        {
            CreateDocument();
            return Task.CompletedTask;
        }

        public void ExportToPdf(string path) => ExportToPdf(path, ExportOptions.Pdf);

        /// <summary>Writes the plain PDF with the attachments of options, or of ExportOptions.Pdf when null.</summary>
        public void ExportToPdf(string path, PdfExportOptions options)
        {
            if (!DocumentCreated) CreateDocument();
            PdfExportOptions.WritePlainPdf(path, options ?? ExportOptions.Pdf);
        }

        public void Print()
        {
            if (!DocumentCreated) CreateDocument();
        }

        /// <summary>Shows the print dialog; on OK the report is printed.</summary>
        public WinForms.DialogResult PrintDialog() => ReportPrintTool.ShowPrintDialog(this, null);
    }

    /// <summary>Prints a report; StartPrint of its printing system is raised for each job.</summary>
    public class ReportPrintTool : IDisposable
    {
        private readonly XtraReport _report;

        public ReportPrintTool(XtraReport report) { _report = report; }

        public ReportPrintTool(XtraReport report, bool createDocument) : this(report)
        {
            if (createDocument) report.CreateDocument();
        }

        public PrintingSystem PrintingSystem { get; } = new PrintingSystem();

        public void Print()
        {
            PrintingSystem.OnStartPrint(new PrintDocument());
            _report.Print();
        }

        public WinForms.DialogResult PrintDialog() => ShowPrintDialog(_report, PrintingSystem);

        internal static WinForms.DialogResult ShowPrintDialog(XtraReport pReport, PrintingSystem pPrintingSystem)
        {
            using (var vDocument = new PrintDocument())
            using (var vDialog = new WinForms.PrintDialog { Document = vDocument, UseEXDialog = true })
            {
                var vResult = vDialog.ShowDialog();
                if (vResult == WinForms.DialogResult.OK)
                {
                    pPrintingSystem?.OnStartPrint(vDocument);
                    pReport.Print();
                }

                return vResult;
            }
        }

        public void Dispose() { }
    }
}

namespace DevExpress.XtraBars.Docking
{
    /// <summary>A dock panel of the report designer.</summary>
    public class DockPanel : WinForms.Control
    {
    }
}

namespace DevExpress.XtraReports.UserDesigner
{
    using DevExpress.XtraBars.Docking;

    public enum DesignDockPanelType { FieldList }

    public class XRDesignPanel
    {
        public string FileName { get; set; }
    }

    public class XRDesignDockManager
    {
        public DockPanel this[DesignDockPanelType type] => new DockPanel();
    }

    /// <summary>The designer's controller; with no designer behind it, services and reports handed to it go nowhere.</summary>
    public class XRDesignMdiController : Component
    {
        public void AddService(Type serviceType, object serviceInstance) { }

        public void OpenReport(XtraReport report) { }
    }

    /// <summary>The end-user report designer window. The designer itself is not rebuilt: the window is empty.</summary>
    public class XRDesignForm : WinForms.Form
    {
        public XRDesignPanel ActiveDesignPanel { get; } = new XRDesignPanel();
        public XRDesignDockManager DesignDockManager { get; } = new XRDesignDockManager();
        public XRDesignMdiController DesignMdiController { get; } = new XRDesignMdiController();
    }
}

namespace DevExpress.Xpf.Printing
{
    /// <summary>The model behind a document preview.</summary>
    public interface IDocumentPreviewModel
    {
        int CurrentPageIndex { get; set; }
        ICommand ExportCommand { get; }
        int PageCount { get; }
    }

    /// <summary>Shows a document (a report or a printable link). The document is not rendered.</summary>
    public class DocumentPreviewControl : Control
    {
        public object DocumentSource { get; set; }

        public int CurrentPageNumber { get; set; }

        public double ZoomFactor { get; set; } = 1d;
    }

    /// <summary>Opens a preview window for a document.</summary>
    internal static class PreviewWindow
    {
        internal static void Show(DependencyObject pOwner, object pDocument, bool pModal)
        {
            var vOwner = pOwner == null ? null : pOwner as Window ?? Window.GetWindow(pOwner);
            var vWindow = new Window
            {
                Content = new DocumentPreviewControl { DocumentSource = pDocument },
                Width = 800,
                Height = 600,
                WindowStartupLocation = vOwner != null && vOwner.IsLoaded ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                Title = (pDocument as XtraReport)?.DisplayName ?? (pDocument as XtraReport)?.Name ?? string.Empty,
            };
            if (vOwner != null && vOwner.IsLoaded) vWindow.Owner = vOwner;
            if (pModal) vWindow.ShowDialog();
            else vWindow.Show();
        }
    }

    public static class PrintHelper
    {
        public static void Print(object source) => (source as XtraReport)?.Print();

        public static void ShowPrintPreview(FrameworkElement owner, object source) => PreviewWindow.Show(owner, source, false);
    }

    /// <summary>Prints a grid view; its preview window shows the view's document, not rendered.</summary>
    public class PrintableControlLink
    {
        public PrintableControlLink(DevExpress.Xpf.Grid.TableView view) { }

        public bool Landscape { get; set; }

        public DXPaperKind PaperKind { get; set; }

        public void ShowPrintPreviewDialog(Window owner) => PreviewWindow.Show(owner, this, true);
    }
}
