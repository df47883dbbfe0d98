/*
 * Builds and previews reports from templates against the program's in-memory data. Init fills the
 * template, document type and date controls and selects the Berichte panel. The buttons then call
 * GetReport, which loads the chosen template, hands it to the preview toolbar and fills its data
 * source from GetDataSource on a worker thread. GetDataSource picks document, line item or
 * customer rows by the template name's prefix and filters them by the selected types and date
 * range. Selecting the Start tab raises ShowControl to leave the screen, and SendMailClick mails
 * the previewed report as a PDF.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.XtraReports.UI;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.DataAccessLogic;
using SelteFen.DAL;
using SelteFen.DAL.ViewItems;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for ReportsUserControl.xaml
    /// </summary>
    public partial class ReportsUserControl
    {
        /// <summary>
        /// Set at the end of the first Init; until then tab changes are ignored and the one-time
        /// defaults have not been applied.
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// Raised with ControlType.StartControl when the user selects the Start tab.
        /// </summary>
        public event EventHandler<ShowEventsArgs> ShowControl;

        public ReportsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every call reselects the Berichte tab (index 1, after Start at 0) and reloads the
        /// template and type lists. Only the first call sets the start date to 1 January of the
        /// current year, selects the second template and refreshes the e-mail state.
        /// </summary>
        public void Init(ShowEventsArgs pEventsArgs)
        {
            Common.Dbg(string.Format("Init: {0} Action={1}", pEventsArgs, pEventsArgs.Action));

            PanelsDocumentGroup.SelectedTabIndex = 1;
            InitReportCb();
            cbDokumentFilter.ItemsSource = AppData.GetDokumentTypen();
            cbDokumentFilter.SelectedIndex = 1;
            if (_isInit)
            {
                return;
            }

            cbDatumVon.EditValue = new DateTime(DateTime.Now.Year, 1, 1).Date;
            cbReportName.SelectedIndex = 1;
            _isInit = true;
            reportsVorschau.RefreshEmail(DokumentTyp.Alle);
        }

        #region common

        /// <summary>
        /// Keeps the previous template selected when its text is still in the reloaded list; if it
        /// is gone, the predicate finds nothing and the selection is cleared rather than moved to
        /// the first entry.
        /// </summary>
        private void InitReportCb()
        {
            object vOlditem = cbReportName.SelectedItem;
            List<string> vItems = ReportHelper.GetDokumentReports(AppSettings.FilterReports, true);
            cbReportName.ItemsSource = vItems;
            cbReportName.SelectedItem =
                vOlditem == null
                    ? vItems.FirstOrDefault()
                    : vItems.FirstOrDefault(pX => pX.ToNullString() == vOlditem.ToNullString());
        }

        private void NavigateHome()
        {
            ShowEventsArgs vShow = new ShowEventsArgs {ControlType = ControlType.StartControl};
            ShowControl?.Invoke(this, vShow);
        }
        /// <summary>
        /// The full template name is the FilterReports setting, then the displayed name, then
        /// ".repx"; GetReport and GetDataSource both receive this string.
        /// </summary>
        private string CurrentReportFullName => AppSettings.FilterReports + CurrentReportName + ".repx";
        private string CurrentReportName => cbReportName.DisplayText;

        #region button event

        /// <summary>
        /// GetReport has already passed the report to the preview, so creating the document here
        /// fills the preview; any failure is reported as a template that could not be opened.
        /// </summary>
        private async void BtnGo(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var vReport = await GetReport(CurrentReportFullName);

                await vReport.CreateDocumentAsync();
                Common.Dbg("Listendruck 2");
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                MessageBox.ShowError(string.Format(KundenResource.CannotOpenTemplate, CurrentReportFullName), KundenResource.ErrorOpenTheTemplate);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// After the import dialog the template list is reloaded so imported templates can be
        /// chosen; the current choice is kept if it still exists.
        /// </summary>
        private void BtnImportVorlagenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Window vOwner = Window.GetWindow(this);
                ZipHelper.RestoreVorlagenDialog(vOwner);
                InitReportCb();
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
        }


        /// <summary>
        /// Tab 0 is the Start panel, so choosing it hands control back to the start screen. Before
        /// the first Init the handler does nothing, so the tab change made inside Init never
        /// navigates.
        /// </summary>
        private void PanelsDocumentGroupSelectedItemChanged(object pSender, DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs pE)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (!_isInit)
            {
                return;
            }

            DocumentGroup vDocumentGroup = pSender as DocumentGroup;
            
            if (vDocumentGroup != null && _isInit)
            {
                if (vDocumentGroup.SelectedTabIndex == 0)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    try
                    {
                        NavigateHome();
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }
                }
            }
        }

        /// <summary>
        /// The data source is built once on the UI thread and passed both to the designer and to
        /// GetReport, so GetReport skips its own lookup and its min/max date fallback.
        /// </summary>
        private async void BtnEditVorlageClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vDataSource = GetDataSource(CurrentReportFullName, cbDatumVon.EditValue.ToDateTime(),
                    cbDatumBis.EditValue.ToDateTime(), GetSelectedTypes());

                ReportHelper.LoadReportDesigner(CurrentReportFullName.GetVorlagenPath(), CurrentReportName, vDataSource);

                var vReport = await GetReport(CurrentReportFullName, vDataSource);
                vReport.CreateDocument(false);

                // Reloads the list after the designer returns so templates added in it appear.
                InitReportCb();
            }
            catch (Exception vEx) 
            {
                Common.HandleException(vEx);
                MessageBox.ShowError(string.Format(KundenResource.CannotOpenTemplate,CurrentReportFullName), KundenResource.ErrorOpenTheTemplate);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }


        /// <summary>
        /// Eventhandler für das öffnen des MailClient
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void SendMailClick(object pSender, SendMailRoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                
                // Works on the report currently in the preview; with none, it returns at once and
                // the finally block still resets the cursor.
                var vReport = reportsVorschau.GetReport();
                if (vReport == null)
                {
                    return;
                }
                // The PDF is named after the report and written to the work path, then attached to
                // a mail whose subject is the report name.
                string vPdfDatei = (vReport.Name + ".pdf").GetWorkPath();
                vReport.ExportToPdf(vPdfDatei);

                MapiMailMessage vMail = new MapiMailMessage(vReport.Name) { Subject = vReport.Name };
                vMail.Files.Add(vPdfDatei);

                vMail.ShowDialog();
                
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

        }
        /// <summary>
        /// Only reacts while the combo box holds keyboard focus, so changes to its index made from
        /// code leave the date fields alone.
        /// </summary>
        private void DatumFilterSelectedIndexChanged(object pSender, RoutedEventArgs e)
        {
            UIElement vSender = pSender as UIElement;

            if (vSender != null && !vSender.IsKeyboardFocusWithin)
            {
                return;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Helpers.ComputeDateValues(cbDatumFilter, cbDatumVon, cbDatumBis);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #endregion

        #region Report-common
        /// <summary>
        /// The layout variant is DokumentTyp.Rechnung unless exactly one document type is checked,
        /// in which case that type is used.
        /// </summary>
        private async Task<XtraReport> GetReport(string pReportName, object pDatasource = null)
        {
            List<AppData.DokumentFilter> vSelectedItems = GetSelectedTypes();
            DokumentTyp vDokumentTyp = DokumentTyp.Rechnung;

            if (vSelectedItems.Count == 1)
            {
                vDokumentTyp = vSelectedItems.FirstOrDefault().Typ;
            }
            XtraReport vReport = ReportHelper.ReadReport(pReportName.GetVorlagenPath(), pReportName, vDokumentTyp);

            reportsVorschau?.InitReport(vReport);

            // The selected types above and both dates are read here on the UI thread, because
            // GetDataSource later runs inside Task.Run and gets only these copies.
            DateTime? vDatumVon = cbDatumVon.EditValue as DateTime?;
            DateTime? vDatumBis = cbDatumBis.EditValue as DateTime?;

            vReport.DataSource = null;
            if (pDatasource != null)
            {
                vReport.DataSource = pDatasource;
            }
            else
            {
                // An empty start or end date is filled with the earliest or latest document date;
                // these values feed both the data lookup and the report parameters.
                if (vDatumVon == null)
                {
                    vDatumVon = AppData.DokumentList.Min(pX => pX.Datum);
                }

                if (vDatumBis == null)
                {
                    vDatumBis = AppData.DokumentList.Max(pX => pX.Datum);
                }

                vReport.DataSource = await Task.Run(delegate { return GetDataSource(pReportName, vDatumVon, vDatumBis, vSelectedItems); });
            }
            ReportHelper.SetParameters(vReport, vDatumVon, vDatumBis);

            // The PDF subject and title are the report name without ".repx".
            var vPdf = (vReport.ExportOptions.Pdf.DocumentOptions);
            vPdf.Subject = vReport.Name.Replace(".repx", "");
            vPdf.Title = vReport.Name.Replace(".repx", "");
            vPdf.Application = @"EasyFirma 3";

            return vReport;
        }
        #endregion

        #region DatenGuild
        /// <summary>
        /// Matches the name on prefixes after "Report-" is removed: "Dokument" gives one row per
        /// document, "Produkt" one row per product line item, "Kunde" one row per customer with
        /// line items; any other name returns null.
        /// </summary>
        private object GetDataSource(string pReportName, DateTime? pDatumVon, DateTime? pDatumBis,
            List<AppData.DokumentFilter> pSelectedTypes)
        {
            string vReportName = pReportName.Replace("Report-", "");
            HashSet<DokumentTyp> vSelectedTypes = pSelectedTypes.Select(x => x.Typ).ToHashSet();
            // The end date is moved one day on so the whole end day counts: an end of 31 March
            // admits everything before 1 April 00:00. Documents with Status 200 are left out.
            List<Dokument> vDokumente = AppData.DokumentList.Where(pX => vSelectedTypes.Contains((DokumentTyp)pX.Typ) && pX.Status != (int)DokumentStatus.Deleted && (pDatumVon == null || pDatumVon <= pX.Datum) && (pDatumBis == null || pDatumBis.Value.AddDays(1) > pX.Datum)).ToList();
            if (vReportName.StartsWith("Dokument"))
            {
                DokumentDataSource vDokumentDataSource = new DokumentDataSource();
                var vBuchungDict = AppData.BuchungList.GetDictionaryByDokumentId();
                foreach (Dokument vDokument in vDokumente)
                {
                    // Each document is calculated before its report document is generated, and
                    // with CalcAll again before its values are copied into the row.
                    vDokument.Calc(false);

                    List<Buchung> vBuchungen = null;
                    // Documents without bookings get an empty list, so GenerateReportDokument
                    // never receives null.
                    vBuchungDict?.TryGetValue(vDokument.ID, out vBuchungen);

                    if(vBuchungen == null)
                        vBuchungen = new List<Buchung>();
                    ReportDokument vRd = vDokument.GenerateReportDokument(true, false, vBuchungen);
                    var vKunde = AppData.KundeList.GetById(vDokument.KundeID);

                    DokumentReportDataSourceItem vItem = new DokumentReportDataSourceItem(vRd, vKunde, vBuchungDict);
                    vDokument.CalcAll();
                    vItem.SetValue(vDokument);
                    vDokumentDataSource.Add(vItem);
                }

                return vDokumentDataSource;
            }
            if (vReportName.StartsWith("Produkt"))
            {
                PositionDataSource vDataSource = new PositionDataSource();

                foreach (Produkt vProdukt in ProduktDataAccess.GetAll(null, true))
                {
                    // This branch does not use the list filtered above: it checks each line item's
                    // own document for Status 200, type and date range.
                    var vPositions = AppData.PositionDict.GetAll().Where(pX => pX.ProduktID == vProdukt.ID && pX.GetDokument().Status != (int)DokumentStatus.Deleted);
                    foreach (Position vPos in vPositions)
                    {
                        // The running number is Count + 1 at creation, and skipped items are never
                        // added, so kept rows are numbered 1, 2, 3 without gaps across all
                        // products.
                        ProduktPositionHistorieViewItem vProduktPosItem = new ProduktPositionHistorieViewItem(vPos, vDataSource.Count + 1, vProdukt, null);
                        if (vSelectedTypes.Contains((DokumentTyp)vProduktPosItem.DokumentTyp.Value))
                        {
                            if (pDatumVon != null && !(pDatumVon <= vProduktPosItem.Dokument.Datum))
                            {
                                continue;
                            }

                            if (pDatumBis != null && !(pDatumBis.Value.AddDays(1) > vProduktPosItem.Dokument.Datum))
                            {
                                continue;
                            }
                            vDataSource.Add(vProduktPosItem);
                        }
                    }
                }
                return vDataSource;
            }
            if (vReportName.StartsWith("Kunde"))
            {
                KundeReportDataSource vDataSource = new KundeReportDataSource();
                // The Positionen and Dokumente lists of each customer object are replaced here, so
                // any earlier contents are lost. Only documents that have line items are added,
                // and numbering starts at 1 for each customer.
                foreach (Kunde vKunde in AppData.KundeListFilterd.ToList())
                {
                    vKunde.Positionen = new List<ProduktPositionHistorieViewItem>();
                    vKunde.Dokumente = new List<Dokument>();
                    foreach (Dokument vDok in vDokumente.Where(pX => pX.KundeID == vKunde.ID))
                    {
                        var vPositions = AppData.PositionDict.GetPositionsToDocument(vDok.ID);
                        if (vPositions.Any())
                        {
                            vKunde.Dokumente.Add(vDok);
                            foreach (Position vPos in vPositions)
                            {
                                vKunde.Positionen.Add(new ProduktPositionHistorieViewItem(vPos, vKunde.Positionen.Count + 1, vKunde, null));
                            }
                        }
                    }

                    // Customers without line items in the filtered documents are left out of the
                    // report.
                    if (vKunde.Positionen.Count > 0)
                    {
                        vDataSource.Add(vKunde);
                    }
                }
                return vDataSource;
            }

            return null;
        }
        
        /// <summary>
        /// Copies the checked document types; with none checked, the document and customer reports
        /// find no documents and the product report no line items.
        /// </summary>
        private List<AppData.DokumentFilter> GetSelectedTypes()
        {
            List<AppData.DokumentFilter> vSelectedItems = new List<AppData.DokumentFilter>();
            foreach (var vItem in cbDokumentFilter.SelectedItems)
            {
                vSelectedItems.Add((AppData.DokumentFilter) vItem);
            }

            return vSelectedItems;
        }
        #endregion
    }
}
