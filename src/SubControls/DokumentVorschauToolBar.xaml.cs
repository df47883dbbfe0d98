/*
 * Wraps a DevExpress document preview with a toolbar that prints, exports to PDF, opens the
 * template and emails the shown report, and reports each action to the host through bubbling
 * routed events. The host passes the report in through InitReport or CreateReport, which store it
 * in _report and make it the preview's source. The print, PDF and save paths all read _report
 * afterwards, so one of those two methods must run before the buttons are used. RefreshEmail
 * rebuilds the email menu from the stored text templates for a document type. Clicks on those menu
 * items, or on the split button itself, reach MailClick, which raises SendMail with the chosen
 * text.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports.DataSources;
using SelteFen.Windows;
using SelteFen.Zugferd.Zugferd232;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.SubControls
{
    /// <summary>
    /// Interaction logic for DokumentVorschauToolBar.xaml.
    /// </summary>
    public partial class DokumentVorschauToolBar : UserControl
    {

        #region Eigene Events

        public delegate void EditVorlageEventHandler(object pSender, RoutedEventArgs pE);
        /// <summary>
        /// Raised by VorlageClick and bubbles, so any ancestor element can open the template
        /// editor.
        /// </summary>
        public static RoutedEvent EditVorlageEvent =
            EventManager.RegisterRoutedEvent("EditVorlageEvent", RoutingStrategy.Bubble,
                typeof(EditVorlageEventHandler), typeof(DokumentVorschauToolBar));
        public event EditVorlageEventHandler EditVorlage
        {
            add => AddHandler(EditVorlageEvent, value);
            remove => RemoveHandler(EditVorlageEvent, value);
        }

        public delegate void SendMailEventHandler(object pSender, SendMailRoutedEventArgs pE);
        public static RoutedEvent SendMailEvent =
            EventManager.RegisterRoutedEvent("SendMailEvent", RoutingStrategy.Bubble,
                typeof(SendMailEventHandler), typeof(DokumentVorschauToolBar));
        /// <summary>
        /// Adding a handler here also records that a subscriber exists. Removing one does not clear
        /// that record, so the flag stays true after the last handler is gone.
        /// </summary>
        public event SendMailEventHandler SendMail
        {
            add
            {
                AddHandler(SendMailEvent, value);
                _sendMailEventHandlerIsAdded = true;
            }
            remove => RemoveHandler(SendMailEvent, value);
        }
        /// <summary>
        /// Becomes true once any handler is added through the SendMail accessor and is never reset.
        /// Handlers attached directly with AddHandler do not set it.
        /// </summary>
        private bool _sendMailEventHandlerIsAdded;

        public delegate void NotifyPrintEventHandler(object pSender, RoutedEventArgs pE);
        public static RoutedEvent NotifyPrintEvent =
            EventManager.RegisterRoutedEvent("NotifyPrintEvent", RoutingStrategy.Bubble,
                typeof(NotifyPrintEventHandler), typeof(DokumentVorschauToolBar));
        public event NotifyPrintEventHandler NotifyPrint
        {
            add => AddHandler(NotifyPrintEvent, value);
            remove => RemoveHandler(NotifyPrintEvent, value);
        }

        /// <summary>
        /// Shares the NotifyPrint delegate type but is raised only after the print dialog returns
        /// OK.
        /// </summary>
        public static RoutedEvent NotifyPrintDialogEvent =
            EventManager.RegisterRoutedEvent("NotifyPrintDialogEvent", RoutingStrategy.Bubble,
                typeof(NotifyPrintEventHandler), typeof(DokumentVorschauToolBar));
        public event NotifyPrintEventHandler NotifyPrintDialog
        {
            add => AddHandler(NotifyPrintDialogEvent, value);
            remove => RemoveHandler(NotifyPrintDialogEvent, value);
        }

        public delegate void NotifyPdfEventEventHandler(object pSender, RoutedEventArgs pE);

        /// <summary>
        /// Raised at the end of every PrintPdf call, whether or not a file was actually written.
        /// </summary>
        public static RoutedEvent NotifyPdfEvent =
            EventManager.RegisterRoutedEvent("NotifyPdfEvent", RoutingStrategy.Bubble,
                typeof(NotifyPdfEventEventHandler), typeof(DokumentVorschauToolBar));

        public event NotifyPdfEventEventHandler NotifyPdf
        {
            add => AddHandler(NotifyPdfEvent, value);
            remove => RemoveHandler(NotifyPdfEvent, value);
        }

        #endregion

        #region Variablen

        /// <summary>
        /// One dialog instance serves every export, and its FileName is overwritten from the
        /// report's display name before each use.
        /// </summary>
        private readonly Microsoft.Win32.SaveFileDialog _saveFileDialog = new Microsoft.Win32.SaveFileDialog
        {
            Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
            Filter = @".PDF |*.pdf|" + AppDataSettings.Localization.AppSettings.AlleDateien + @"|*.*"
        };

        /// <summary>
        /// Stays null until InitReport or CreateReport runs. The print, PDF and save paths all
        /// depend on it.
        /// </summary>
        private XtraReport? _report;
        private bool _isInit;
        
        #endregion

        #region Konstruktor

        public DokumentVorschauToolBar()
        {
            InitializeComponent();
        }

        #endregion

        #region Methoden

        #region public

        /// <summary>
        /// EventHandler Init
        /// </summary>
        public void Init()
        {
            // Makes repeated calls do nothing, so only the first call takes effect.
            if(_isInit) return;
            _isInit = true;
        }

        /// <summary>
        /// Initialisiert das Control und läd die Emailkij
        /// </summary>
        /// <param name="pDokumentTyp"></param>
        public void Init(DokumentTyp pDokumentTyp)
        {
            // Unlike the parameterless Init, the email menu is reloaded on every call, so passing
            // a new document type refreshes the templates.
            Init();
            RefreshEmail(pDokumentTyp);
        }

        public void InitReport(XtraReport pReport)
        {
            _report = pReport;
            // The zoom is read before the source is replaced and written back afterwards, so the
            // user's zoom carries over to the new report. When pReport is null, the saved user
            // setting is used instead.
            double vZoom = documentPreviewControl.ZoomFactor;
            documentPreviewControl.DocumentSource = _report;

            documentPreviewControl.ZoomFactor = documentPreviewControl.DocumentSource != null ? vZoom : UserSettings.DetailsDocumentPreviewZoom;
        }

        /// <summary>
        /// Does the same as InitReport but also builds the document asynchronously and restores the
        /// page number. For example, a user viewing page 3 stays on page 3 after the rebuild.
        /// </summary>
        public async Task CreateReport(XtraReport pReport)
        {
            // The page number is read before the source changes, while it still belongs to the old
            // document.
            int vOldPage = documentPreviewControl.CurrentPageNumber;

            _report = pReport;
            double vZoom = documentPreviewControl.ZoomFactor;
            documentPreviewControl.DocumentSource = _report;
            // This is awaited before the page is restored, because the pages exist only once the
            // document has been created.
            await _report.CreateDocumentAsync();

            documentPreviewControl.ZoomFactor = documentPreviewControl.DocumentSource != null ? vZoom : UserSettings.DetailsDocumentPreviewZoom;
            documentPreviewControl.CurrentPageNumber = vOldPage;
        }

        /// <summary>
        /// Läd die Emailkij
        /// </summary>
        /// <param name="pDokumentTyp"></param>
        internal void RefreshEmail(DokumentTyp? pDokumentTyp = null)
        {
            // With no document type the list stays empty. The menu is then cleared and the split
            // button falls back to a plain mail button.
            List<DokText> vDokTextList = [];

            if (pDokumentTyp != null)
            {
                // Keeps the email-text templates that belong to this document type or to every
                // type (Alle), sorted by name.
                vDokTextList = AppData.DokTextList.Where(vX => ((vX.DokumentTyp == (int)pDokumentTyp) || (vX.DokumentTyp == (int)DokumentTyp.Alle)) && vX.TextTyp == (int)TextTyp.DokEMailText)
                    .OrderBy(vX => vX.Name)
                    .ToList();
            }

            // The menu is cleared first so that repeated calls do not add duplicate entries.
            EmailPopupMenu.Items.Clear();

            for (int vI = 0; vI < vDokTextList.Count; vI++)
            {
                DokText vDokText = vDokTextList[vI];
                // Items are named by position (EMail0, EMail1, …). Tag carries the template body,
                // which MailClick sends as the mail text.
                var vBarItem = new DevExpress.Xpf.Bars.BarButtonItem
                {
                    Name = @"EMail" + vI,
                    BarItemName = @"EMail" + vI,
                    Content = vDokText.Name,
                    Tag = vDokText.Text
                };
                vBarItem.ItemClick += MailClick;
                EmailPopupMenu.Items.Add(vBarItem);
            }

            // With no templates, the split button's own click sends the mail. Removing the handler
            // before adding it keeps exactly one subscription however often this method runs. With
            // templates, the button only opens the dropdown.
            if (EmailPopupMenu.Items.Count == 0)
            {
                EmailSplitButton.ItemClick -= MailClick;
                EmailSplitButton.ItemClick += MailClick;
                EmailSplitButton.ActAsDropDown = false;
            }
            else
            {
                EmailSplitButton.ItemClick -= MailClick;
                EmailSplitButton.ActAsDropDown = true;
            }
        }

        public XtraReport? GetReport()
        {
            return _report;
        }

        #endregion

        #region private

        /// <summary>
        /// Prints straight to the default printer without a dialog. When no report is set, printing
        /// is skipped but NotifyPrint is still raised.
        /// </summary>
        private void PrintClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                _report?.Print();

                if (NotifyPrintEvent != null)
                {
                    var vArg = new RoutedEventArgs
                    {
                        RoutedEvent = NotifyPrintEvent
                    };
                    RaiseEvent(vArg);
                }
            }
            catch (Exception vEx)
            {
                vEx.HandleException();
                vEx.ShowExceptionMessageBox();
            }
        }

        private void PrintDialogClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // Listeners are told only when the user confirms the dialog with OK. Cancelling
                // raises nothing.
                var vPrintResult = _report!.PrintDialog();
                if (vPrintResult == System.Windows.Forms.DialogResult.OK)
                {
                    if (NotifyPrintDialogEvent != null)
                    {
                        var vPrintArg = new RoutedEventArgs
                        {
                            RoutedEvent = NotifyPrintDialogEvent
                        };
                        RaiseEvent(vPrintArg);
                    }
                }
            }
            catch (Exception pEx)
            {
                pEx.HandleException();
                pEx.ShowExceptionMessageBox();
            }
        }

        /// <summary>
        /// DokTextEd
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void VorlageClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The wait cursor covers the synchronous handlers of EditVorlage, and the finally
                // block always resets it, even when a handler throws. Errors are logged but not
                // shown to the user.
                Mouse.OverrideCursor = Cursors.Wait;

                if (EditVorlageEvent != null)
                {
                    var vEventArg = new RoutedEventArgs
                    {
                        RoutedEvent = EditVorlageEvent
                    };
                    RaiseEvent(vEventArg);
                }
                return;
            }
            catch (Exception vE)
            {
                vE.HandleException();
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void MailClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (SendMailEvent != null)
                {
                    // A BarButtonItem sender supplies the template body from Tag and the template
                    // name from Content. Any other sender gets a single space as the text and no
                    // name.
                    var vSender = pSender as DevExpress.Xpf.Bars.BarButtonItem;

                    var vArg = new SendMailRoutedEventArgs
                    {
                        RoutedEvent = SendMailEvent
                    };

                    if (vSender != null) //SplitButton 
                    {
                        vArg.Text = vSender.Tag.ToNullString();                        
                        vArg.Name = vSender.Content.ToString()!;
                    }
                    else //Einfach Mail
                    {
                        vArg.Text = " ";
                    }
                    RaiseEvent(vArg);
                }
            }
            catch (Exception vEx)
            {
                vEx.HandleException();
                vEx.ShowExceptionMessageBox();
            }
        }

        private void PdfClick(object pSender, RoutedEventArgs pE)
        {
            // IO failures are only shown to the user. Other exceptions are also passed to
            // HandleException first.
            try
            {
                PrintPdf();

            }
            catch (IOException vIEx)
            {
                vIEx.ShowExceptionMessageBox();
            }
            catch (Exception vEx)
            {
                vEx.HandleException();
                vEx.ShowExceptionMessageBox();
            }
        }

        /// <summary>
        /// Declared internal so that code outside the toolbar can trigger the same export the PDF
        /// button uses.
        /// </summary>
        internal void PrintPdf()
        {
            if (_report != null)
            {
                DAL.Dokument? vItem = null;
                // The first record of a ReportDokumentDataSource gives a document Id, which is
                // then looked up in AppData.DokumentList. Only a document found there takes the
                // e-invoice export path.
                var rr = _report.DataSource as ReportDokumentDataSource;
                if (rr != null)
                {
                    if (rr.Count > 0)
                    {
                        var x = rr[0].Dokument;
                        if (x != null)
                        {
                            var y = x.Id;
                            vItem = AppData.DokumentList.GetById(y);
                        }
                    }
                }

                // The cases are checked in order: a stored document gets the e-invoice PDF, a
                // preview model runs its own export command, and anything else gets a plain PDF
                // save.
                if (vItem != null)
                {
                    OpenSaveFileDialogAndAskIfOpen(vItem);
                }
                else if (documentPreviewControl.DocumentSource != null)
                {
                    var vModel = documentPreviewControl.DocumentSource as IDocumentPreviewModel;
                    if (vModel != null)
                    {
                        var vCommand = vModel.ExportCommand;
                        vCommand.Execute(null);
                    }
                    else
                    {
                        OpenSaveFileDialogAndAskIfOpen(null);
                    }
                }

            }

            // This runs in every case, including a null report or a cancelled save dialog.
            if (NotifyPdfEvent != null)
            {
                var vArg = new RoutedEventArgs
                {
                    RoutedEvent = NotifyPdfEvent
                };
                RaiseEvent(vArg);
            }
        }

        #endregion

        #endregion

        #region private

        private void OpenSaveFileDialogAndAskIfOpen(DAL.Dokument? vItem = null)
        {
            // The suggested file name is the report's DisplayName passed through MakePathName with
            // ".pdf" appended.
            _saveFileDialog.FileName = (_report!.DisplayName).MakePathName() + ".pdf";

            // ShowDialog returns a nullable bool, and only an explicit true continues. Cancelling
            // leaves without exporting.
            if (_saveFileDialog.ShowDialog() == true)
            {
                if (vItem != null)
                {
                    // A stored document is written by ZugferdHelperV232 from the document and the
                    // report together, rather than by the report's own export.
                    ZugferdHelperV232.WriteZugferdPdf(vItem, _saveFileDialog.FileName, _report, false);
                }
                else
                {
                    // The PDF/A-3a setting is stored on the report's export options, so it also
                    // applies to any later PDF export of the same report.
                    _report.ExportOptions.Pdf.PdfACompatibility = PdfACompatibility.PdfA3a;
                    _report?.ExportToPdf(_saveFileDialog.FileName);
                }

                // The question is asked only while the user has not opted out.
                if (AppSettings.AvoidOpenPdfWindowAfterSave == false)
                {
                    MessageBox vMessageBox = new(Window.GetWindow(this), AppDataSettings.Localization.AppSettings.DoYouWantToOpen, AppDataSettings.Localization.AppSettings.OpenFile,"", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None, false);
                    MessageBoxResult vResult = vMessageBox.ShowQuestionWithCheckBox("Dieses Fenster nicht mehr anzeigen.", AppSettings.AvoidOpenPdfWindowAfterSave, false, null);
                    // Whenever the dialog reports a checkbox state, that state is saved. Ticking
                    // the box therefore suppresses this question in future sessions.
                    if (vMessageBox.CbxIsChecked != null)
                    {
                        AppSettings.AvoidOpenPdfWindowAfterSave = (bool)vMessageBox.CbxIsChecked;
                        AppSettings.Save();
                    }

                    // Process.Start with a file path opens the PDF in the application associated
                    // with that file type.
                    if (vResult == MessageBoxResult.Yes)
                    {
                        //öffnen
                        Process.Start(_saveFileDialog.FileName);
                    }
                }
            }
        }
        #endregion
    }
}
