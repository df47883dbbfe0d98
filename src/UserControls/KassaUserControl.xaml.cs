/*
 * Runs the cash register screen. It loads receipts, cash bookings and products from the AppData
 * caches into list views, lets staff build receipt positions from typed fields, product lists or a
 * scanned code, and turns each user action into writes through DokumentDal, PositionDal and
 * BuchungDal. After nearly every write the same sequence runs: refresh the affected caches, rebind
 * all lists with DataBindAll, re-select the receipt by ID with SetCurrentItem, then rebuild the
 * preview with RefreshReport. _view and _solmeRelList hold the receipt list that GetCurrentDokument
 * reads, and _currentReport holds the report that print and PDF export use. Several handlers
 * detach selection or edit handlers while they set controls, so those handlers do not fire back.
 */
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AppSettingsResource = SelteFen.AppDataSettings.Localization.AppSettings;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for KassaUserControl.xaml
    /// </summary>
    public partial class KassaUserControl : UserControl
    {
        /// <summary>
        /// Bubbling routed event that carries ShowEventsArgs up to the hosting window. NavigateHome
        /// and BtnRechnungClick raise it to ask the host to show another control.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent("LoadControlKassaUserControl", RoutingStrategy.Bubble, typeof(ShowEventHandler), typeof(KassaUserControl));

        /// <summary>
        /// CLR wrapper around LoadControl, so a host can subscribe with += and -= as with an
        /// ordinary event.
        /// </summary>
        public event ShowEventHandler ShowControl
        {
            add { AddHandler(LoadControl, value); }
            remove { RemoveHandler(LoadControl, value); }
        }

        /// <summary>
        /// File name of the saved grid layout. SaveLayout writes it and RestoreLayout reads it,
        /// both through Extensions.GetSettingsPath.
        /// </summary>
        public const string KassaPageSettingsK = "KassaPageSettingsK.xml";

        /// <summary>
        /// Reused for the receipt preview. RefreshReport clears it and adds exactly one
        /// ReportDokument before assigning it as _currentReport's data source.
        /// </summary>
        private ReportDokumentDataSource _reportDataSource = new ReportDokumentDataSource();
        /// <summary>
        /// Report shown in the details preview. RefreshReport replaces it according to the chosen
        /// template, and the print, PDF backup and designer handlers act on whatever it holds at
        /// that moment.
        /// </summary>
        private DevExpress.XtraReports.UI.XtraReport _currentReport;

        /// <summary>
        /// One dialog instance serves every CSV data export. BtnDatenexportClick overwrites its
        /// FileName with a date-based default before each use.
        /// </summary>
        private readonly Microsoft.Win32.SaveFileDialog _saveFileDialog = new Microsoft.Win32.SaveFileDialog
        {
            Title = AppSettingsResource.PleaseSelectTheExportFile,
            Filter = "CSV|*.csv|" + AppSettingsResource.AlleDateien + "|*.*"
        };

        #region ViewsAndLists

        /// <summary>
        /// Each list below is wrapped by a ListCollectionView. Code reloads the list with Load and
        /// reads the selection through the view's CurrentItem. This pair holds all register
        /// receipts plus the booking rows that GetDataSource builds.
        /// </summary>
        private System.Windows.Data.ListCollectionView _view;
        private SolmeRelList<Dokument> _solmeRelList;

        /// <summary>
        /// One product view is shared by both product lists. Picking a product in either list moves
        /// the current item that the other list and the position handlers read.
        /// </summary>
        private System.Windows.Data.ListCollectionView _produktView;
        private SolmeRelList<Produkt> _produkteSolmeRelList = new SolmeRelList<Produkt>();

        /// <summary>
        /// Holds the positions of the current receipt only. DataBindPositionenListe reloads it
        /// whenever the current receipt changes.
        /// </summary>
        private System.Windows.Data.ListCollectionView _positionenView;
        private SolmeRelList<Position> _positionenSolmeRelList = new SolmeRelList<Position>();

        /// <summary>
        /// Customer search results shown in the Kunde tab.
        /// </summary>
        private System.Windows.Data.ListCollectionView _kundenView;
        private SolmeRelList<Kunde> _kundenSolmeRelList = new SolmeRelList<Kunde>();
        #endregion

        /// <summary>
        /// Stays false until Init has finished. While it is false,
        /// PanelsDocumentGroupSelectedItemChanged ignores tab changes, so setup does not trigger
        /// navigation, report refresh or layout saving.
        /// </summary>
        private bool _isInit = false;

        public KassaUserControl()
        {
            InitializeComponent();

            _solmeRelList = new SolmeRelList<Dokument>(new List<Dokument>());
            // The grid binds to the DataContext, so this view is both the grid's source and the
            // source of the current receipt. Its CurrentChanged event clears and reloads the
            // position area.
            this.DataContext = _view = new System.Windows.Data.ListCollectionView(_solmeRelList);
            _view.CurrentChanged += new System.EventHandler(this.ViewOnCurrentChanged);

            _produktView = new System.Windows.Data.ListCollectionView(_produkteSolmeRelList);
            _kundenView = new System.Windows.Data.ListCollectionView(_kundenSolmeRelList);


            // Grouping by Kategorie is set once here. Later Load calls keep the grouping because
            // _produktView is assigned only in the constructor.
            _produktView.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Kategorie"));
            produkteListBox.DataContext = _produktView;
            produkteListBox2.DataContext = _produktView;

            _positionenView = new System.Windows.Data.ListCollectionView(_positionenSolmeRelList);
            // The position list uses ItemsSource directly. With IsSynchronizedWithCurrentItem set
            // in XAML, its selection drives _positionenView.CurrentItem, which
            // PositonenListBoxSelectionChanged reads.
            positonenListBox.ItemsSource = _positionenView;

            kundenListBox.DataContext = _kundenView;

            // Price entry starts in the mode set by PreiseSindBrutto. The radio buttons decide
            // later whether tbPreis is read as gross or net.
            rbBrutto.IsChecked = AppSettings.PreiseSindBrutto;
            rbNetto.IsChecked = !AppSettings.PreiseSindBrutto;
        }

        /// <summary>
        /// new Version ---with asynchron Search--- 
        /// </summary>
        private async Task SearchProdukteInContext(string pSearch)
        {
            // Works in two stages. First, when barcode mode is on and the text has at least two
            // characters, an exact match on Barcode or Artikelnummer is added to the current
            // receipt and the search box is cleared. Then, in every case, the product list is
            // reloaded with whatever search text remains. The product selection handler is
            // detached for the whole run and re-attached in finally, so early returns also restore
            // it.
            try
            {
                Position vNewPosition = null;
                produkteListBox.SelectionChanged -= ProdukteListBox_OnSelectionChanged;
                // Remembers the selected product so the list can re-select it by ID after the
                // reload replaces its items.
                Produkt vProdukt = produkteListBox.SelectedItem as Produkt;

                if (AppSettings.RegKassenUseBarcode 
                && pSearch != null 
                && pSearch.Length > 1)
                {
                    Produkt vRes = null;
                    // The lookup runs on a worker thread so scanning does not block the UI. Only
                    // the found entity is passed back.
                    await Task.Run(() => vRes = ProduktDataAccess.Get(pX => (pX.Barcode == pSearch || pX.Artikelnummer == pSearch)));
                    if (vRes != null)
                    {
                        produkteListBox.SelectedItem = vRes;

                        Dokument vCurrentItem = GetCurrentDokument();
                        if (vCurrentItem == null || vCurrentItem.Status != (int)DokumentStatus.Offen)
                            return;

                        // Scanning a product that is already on the receipt raises that line's
                        // quantity instead of adding a second line. A missing quantity counts as
                        // one, so the second scan sets it to 2; a line with Menge 3 becomes 4.
                        var vCurrentPositionForProd = vCurrentItem.PositionList.FirstOrDefault(pX => pX.ProduktID == vRes.ID);
                        if (vCurrentPositionForProd != null)
                        {
                            if (!vCurrentPositionForProd.Menge.HasValue)
                                vCurrentPositionForProd.Menge = 2;
                            else
                                vCurrentPositionForProd.Menge++;
                            await PositionDal.UpdateAsync(vCurrentPositionForProd, vCurrentItem.DokumentTyp, true);
                        }
                        else
                        {
                            // Fills the position fields from the product first, because
                            // MapPositionFromControls below reads name, price, description and tax
                            // rate back out of those controls.
                            MapProduktToControls(vRes);

                            int vNewPos;
                            // The new line goes after the selected position, or at the end when
                            // nothing is selected. Its 1-based index is vNewPos + 1. With three
                            // positions and none selected, vNewPos is 3 and the index is 4. With
                            // the first one selected, vNewPos is 1 and the index is 2.
                            int vOldPos = positonenListBox.SelectedIndex;
                            // Detached so rebinding does not run MapPositionToControls on
                            // intermediate selections. It is re-attached after DataBindAll below.
                            positonenListBox.SelectionChanged -= PositonenListBoxSelectionChanged;
                            if (vOldPos == -1)
                                vNewPos = _positionenSolmeRelList.Count;
                            else
                                vNewPos = vOldPos + 1;

                            Position vDefaultPosition = PositionDal.CreateDefault(vCurrentItem, vNewPos + 1);
                            MapPositionFromControls(vDefaultPosition, vRes);
                            vNewPosition = await PositionDal.CreateAsync(vCurrentItem, vDefaultPosition.Index, vDefaultPosition.Ustprozent, vDefaultPosition, true);
                        }

                        // Receipts and products are reloaded together with positions, so the
                        // rebound lists show the new totals and product data.
                        await AppData.RefreshAsync(AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Dokument, AppData.CacheToRefresh.Produkt);
                        await DataBindAll();
                        positonenListBox.SelectionChanged += PositonenListBoxSelectionChanged;
                        // DataBindAll loads new objects into _solmeRelList, so the receipt is
                        // re-selected by ID rather than by reference.
                        SetCurrentItem(vCurrentItem.ID);
                        // Selects the line that was created or incremented, so the fields show the
                        // scanned product's line.
                        if (vNewPosition != null)
                            positonenListBox.SelectedItem = _positionenSolmeRelList.FirstOrDefault(pX => pX.ID == vNewPosition.ID);
                        if (vCurrentPositionForProd != null)
                            positonenListBox.SelectedItem = _positionenSolmeRelList.FirstOrDefault(pX => pX.ID == vCurrentPositionForProd.ID);
                        if (positonenListBox.SelectedItem != null)
                            positonenListBox.ScrollIntoView(positonenListBox.SelectedItem);
                        // The preview is rebuilt from the re-selected instance, not from
                        // vCurrentItem, which the reload has replaced.
                        RefreshReport(GetCurrentDokument());


                        // The edit handler is detached while the box is cleared, so the clear does
                        // not start another search. Setting pSearch to empty makes the reload
                        // below list all products.
                        tbProduktSearch.EditValueChanged -= TbProduktSearchEditValueChanged;
                        pSearch = tbProduktSearch.Text = string.Empty;
                        tbProduktSearch.EditValueChanged += TbProduktSearchEditValueChanged;
                    }

                }

                List<Produkt> vProdukts = null;
                // SearchInProdukte runs off the UI thread. Its result is loaded into the product
                // view on the UI thread afterwards.
                await Task.Run(() => vProdukts = Helpers.SearchInProdukte(pSearch, AppSettings.SortProduktAbsteigend).ToList());

                _produkteSolmeRelList.Load(vProdukts);

                if (vProdukt != null)
                {
                    // If the previously selected product is not in the new results, FirstOrDefault
                    // yields null and the view ends up with no current product.
                    _produktView.MoveCurrentTo(vProdukts?.FirstOrDefault(pX => pX.ID == vProdukt.ID));
                    produkteListBox.ScrollIntoView(produkteListBox.SelectedItem);
                }
            }
            catch (Exception pExc)
            {
                // Errors are logged and shown here, so callers that await this method normally see
                // no exception.
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                produkteListBox.SelectionChanged += ProdukteListBox_OnSelectionChanged;
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Reloads the customers that match the search from the cached KundeList. The previously
        /// selected customer stays selected by ID; without one, the first result becomes current.
        /// </summary>
        private void SearchKundenInContext(string pSearch)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            Kunde vSelectedItem = kundenListBox.SelectedItem as Kunde;

            // Searches the in-memory cache only, so customers appear here only after a cache
            // refresh.
            _kundenSolmeRelList.Load(Helpers.SearchInKundeOr(pSearch, AppData.KundeList));


            if (vSelectedItem != null)
            {
                _kundenView.MoveCurrentTo(_kundenSolmeRelList.FirstOrDefault(pX => pX.ID == vSelectedItem.ID));
                kundenListBox.ScrollIntoView(kundenListBox.SelectedItem);
            }
            else
            {
                _kundenView.MoveCurrentToFirst();
            }
            if (kundenListBox.SelectedItem != null)
                kundenListBox.ScrollIntoView(kundenListBox.SelectedItem);

            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Must run before the control is used. It refreshes every AppData cache, fills the tax and
        /// payment combos, binds all lists, loads the report templates, restores the grid layout
        /// and then handles the requested action. Exceptions are logged and shown, not rethrown.
        /// </summary>
        public async Task Init(ShowEventsArgs pShowEventsArgs)
        {
            try
            {
                await AppData.RefreshAll();
                if (VersionSettings.Version != VersionSettings.VersionType.EasyFirma) 
                    tbTestBlock.Visibility = Visibility.Hidden;
                cbUst.ItemsSource = AppSettings.UstListe;
                // StandardUstIndex is used as a position in UstListe, so these two settings must
                // match each other.
                cbUst.SelectedIndex = AppSettings.StandardUstIndex;

                // Kassenbezahlart Combo befüllen
                cbZahlart.ItemsSource = Helpers.FillWithValuesFromText(AppSettings.RegKassenBezahlarten);
                // Falls back to the first payment method, so BtnAbschlussClick has a Zahlart text
                // whenever the list is not empty.
                if (cbZahlart.SelectedIndex == -1)
                    cbZahlart.SelectedIndex = 0;


                // Receipts must be bound before MoveCurrentToFirst, and a current receipt must
                // exist before the actions below read it.
                await DataBindAll();
                _view.MoveCurrentToFirst();
                InitReport();
                InitReportCb();

                // Tab indexes are 0 Home, 1 Übersicht, 2 Details and 3 Berichte. This switch
                // happens before _isInit becomes true, so it triggers no navigation or report
                // work.
                PanelsDocumentGroup.SelectedTabIndex = 1;
                _isInit = true;

                if (VersionSettings.IsDemo)
                {
                    BtnBmf.Visibility = Visibility.Visible;
                    BtnGermanExport.Visibility = Visibility.Hidden;
                }
                else
                {
                    BtnBmf.Visibility = Visibility.Visible;
                    BtnGermanExport.Visibility = Visibility.Hidden;
                }


                RestoreLayout();
                // ActionOpen opens the given receipt on the Details tab; because _isInit is now
                // true, that tab switch also rebuilds the preview. ActionLetzteKundeDruck prints
                // the current receipt, which is the first row after MoveCurrentToFirst.
                switch (pShowEventsArgs.Action)
                {
                    case ControlAction.ActionOpen:
                        SetCurrentItem(pShowEventsArgs.OpenId);
                        PanelsDocumentGroup.SelectedTabIndex = 2;
                        break;
                    case ControlAction.ActionLetzteKundeDruck:
                        RefreshReport(GetCurrentDokument());
                        DevExpress.Xpf.Printing.PrintHelper.Print(_currentReport);
                        break;
                }
            }
            catch (Exception pE)
            {
                Common.HandleException(pE);
                Common.ShowExceptionMessageBox(pE);
            }
        }

        /// <summary>
        /// Loads the standard register receipt template into _currentReport and hands it to the
        /// details preview.
        /// </summary>
        private void InitReport()
        {
            _currentReport = ReportHelper.ReadReport(DokumentTyp.Registrierkasse, true);
            detailsVorschau.InitReport(_currentReport);
        }

        /// <summary>
        /// Betreff markers written onto the pseudo documents that GetDataSource builds from cash
        /// bookings. RefreshReport, BtnStornoClick and BtnRechnungClick branch on the first three.
        /// </summary>
        private const string EntnahmeK = "Entnahme";
        private const string EinlageK = "Einlage";
        private const string AusgabeK = "Ausgabe";
        private const string AusgabeStornoK = "AusgabeStorno";


        /// <summary>
        /// Deposit, withdrawal and expense templates are all read from the path in
        /// RegistrierkasseVorlagePfadEntnahme. The name passed to ReadReport tells them apart.
        /// </summary>
        private void InitReportEinlage()
        {
            _currentReport = ReportHelper.ReadReport(Extensions.GetVorlagenPath(AppSettings.RegistrierkasseVorlagePfadEntnahme, true), EinlageK, DokumentTyp.Rechnung);
            detailsVorschau.InitReport(_currentReport);
        }

        private void InitReportEntnahme()
        {
            _currentReport = ReportHelper.ReadReport(Extensions.GetVorlagenPath(AppSettings.RegistrierkasseVorlagePfadEntnahme, true), EntnahmeK, DokumentTyp.Rechnung);
            detailsVorschau.InitReport(_currentReport);
        }

        private void InitReportAusgabe()
        {
            _currentReport = ReportHelper.ReadReport(Extensions.GetVorlagenPath(AppSettings.RegistrierkasseVorlagePfadEntnahme, true), AusgabeK, DokumentTyp.Rechnung);
            detailsVorschau.InitReport(_currentReport);
        }

        /// <summary>
        /// Picks the template by Betreff, fills the shared data source with the one document and
        /// rebuilds the preview. Only real receipts are recalculated first; the booking-based
        /// pseudo documents already carry the totals set in GetDataSource. A null document does
        /// nothing.
        /// </summary>
        private void RefreshReport(Dokument pDokument)
        {
            if (pDokument != null)
            {
                if (pDokument.Betreff == EinlageK)
                    InitReportEinlage();
                else if (pDokument.Betreff == EntnahmeK)
                    InitReportEntnahme();
                else if (pDokument.Betreff == AusgabeK)
                    InitReportAusgabe();
                else
                {
                    InitReport();
                    if (pDokument.Betreff != AusgabeStornoK)
                    {
                        pDokument.Calc();
                        pDokument.CalcUStItemList(false);
                    }
                }
                // The data source is cleared first, so the preview never shows rows from the
                // previously selected document.
                _reportDataSource.Clear();
                _reportDataSource.Add(pDokument.GenerateReportDokument(true));
                _currentReport.DataSource = _reportDataSource;

                // Applied after the data source is set and before CreateDocument, so the rendered
                // document uses these values.
                ReportHelper.SetReportData(pDokument, _currentReport);

                // Remembers the preview page, so a multi-page receipt stays on the same page after
                // a rebuild. Page 0 needs no restore, and a page past the new page count is not
                // restored. Viewing page 3 and rebuilding to two pages leaves the preview's
                // default page.
                int vOldPageIdx = 0;

                DevExpress.Xpf.Printing.IDocumentPreviewModel pm = detailsVorschau.documentPreviewControl.DocumentSource as DevExpress.Xpf.Printing.IDocumentPreviewModel;
                if (pm != null)
                {
                    vOldPageIdx = pm.CurrentPageIndex;
                }

                _currentReport.CreateDocument(false);

                if (vOldPageIdx > 0 && pm != null && pm.PageCount > vOldPageIdx)
                {
                    pm.CurrentPageIndex = vOldPageIdx;
                }
            }
        }
        /// <summary>
        /// Returns the instance in _solmeRelList that has the view's current ID, and falls back to the
        /// view's item itself. Returns null when nothing is current.
        /// </summary>
        private Dokument GetCurrentDokument()
        {
            Dokument vCurrent = _view?.CurrentItem as Dokument;
            if (vCurrent != null)
            {
                Dokument vCurrentFromList = _solmeRelList.FirstOrDefault(x => x.ID == vCurrent.ID);
                if (vCurrentFromList != null)
                {
                    return vCurrentFromList;
                }
                return vCurrent;
            }

            return null;
        }

        #region PositionMethods

        /// <summary>
        /// Copies the position fields into pPosition and derives the other price from tbPreis. In
        /// gross mode Netto = Brutto / (1 + Ustprozent); in net mode Brutto = Netto × (1 +
        /// Ustprozent), so Ustprozent is a fraction. At a rate of 0.2, a gross price of 12 gives a
        /// net price of 10, and a net price of 10 gives 12. Always returns true.
        /// </summary>
        private bool MapPositionFromControls(Position pPosition, Produkt pProdukt)
        {
            decimal vPlus1 = 1;
            pPosition.Name = tbPositionName.Text;
            pPosition.Menge = tbMenge.EditValue.ToDecimal();
            pPosition.Beschreibung = tbBeschreibung.Text;
            pPosition.Rabattprozent = tbRabatt.EditValue.ToDecimal();
            // This default is replaced just below. When VerrechneUst is off, the rate is 0 and net
            // equals gross.
            pPosition.Ustprozent = AppSettings.StandardUst;
            // ProduktID and Einheit are left unchanged when no product is current.
            if (pProdukt != null)
            {
                pPosition.ProduktID = pProdukt.ID;
                pPosition.Einheit = pProdukt.Einheit;
            }

            Ust vUst = cbUst.SelectedItem as Ust;
            if (AppSettings.VerrechneUst)
                pPosition.Ustprozent = vUst?.Prozent ?? AppSettings.StandardUst;
            else
                pPosition.Ustprozent = 0;


            if (rbBrutto.IsChecked == true)
            {
                // Reads the masked DisplayText, not EditValue, and converts it with ToDecimal.
                pPosition.Brutto = tbPreis.DisplayText.ToDecimal();
                pPosition.Netto = pPosition.Brutto.Divide(vPlus1 + pPosition.Ustprozent, vPlus1);
                pPosition.IstPreisBrutto = true;
            }
            else
            {
                pPosition.Netto = tbPreis.DisplayText.ToDecimal();
                pPosition.Brutto = pPosition.Netto * (vPlus1 + pPosition.Ustprozent);
                pPosition.IstPreisBrutto = false;
            }
            pPosition.RenewPreise();
            return true;
        }

        /// <summary>
        /// Shows a position in the fields and puts gross or net into tbPreis according to the radio
        /// buttons. It then moves the product list to the position's product with the product
        /// handler detached, because that handler would overwrite the fields just filled. A rate
        /// missing from UstListe makes FindIndex return -1, which leaves the tax combo without a
        /// selection.
        /// </summary>
        private void MapPositionToControls(Position pPosition)
        {
            if (pPosition == null)
            {
                return;
            }

            tbPositionName.Text = pPosition.Name;
            tbGesamtpreis.Text = Common.GetGesamtPreisText(DokumentTyp.Rechnung, pPosition);
            tbMenge.EditValue = pPosition.Menge;
            if (rbBrutto.IsChecked == true)
            {
                tbPreis.EditValue = pPosition.Brutto;
            }
            else
            {
                tbPreis.EditValue = pPosition.Netto;
            }

            tbBeschreibung.Text = pPosition.Beschreibung;
            tbRabatt.EditValue = pPosition.Rabattprozent;
            cbUst.SelectedIndex = cbUst.ItemsSource.Cast<Ust>()
                .ToList()
                .FindIndex(pX => pX.Prozent == pPosition.Ustprozent);

            // The product is looked up only among the current search results, so when it is
            // filtered out no product becomes current.
            Produkt vSelectedProdukt = _produkteSolmeRelList.FirstOrDefault(pX => pX.ID == pPosition.ProduktID);
            produkteListBox.SelectionChanged -= ProdukteListBox_OnSelectionChanged;
            _produktView.MoveCurrentTo(vSelectedProdukt);
            produkteListBox.ScrollIntoView(produkteListBox.SelectedItem);
            produkteListBox.SelectionChanged += ProdukteListBox_OnSelectionChanged;
        }

        /// <summary>
        /// Selects a product by ID in the first list and in the shared view. With
        /// pNeedSelectionChanged false, both list handlers are detached around the change, so
        /// selecting neither fills the fields nor adds a position from the touch list.
        /// </summary>
        private Produkt SetProdukt(int? pId, bool pNeedSelectionChanged = true)
        {
            Produkt vProdukt = _produkteSolmeRelList.FirstOrDefault(pX => pX.ID == pId);
            if (!pNeedSelectionChanged)
            {
                produkteListBox.SelectionChanged -= ProdukteListBox_OnSelectionChanged;
                produkteListBox2.SelectionChanged -= ProdukteListBox2_OnSelectionChanged;
            }
            produkteListBox.SelectedItem = vProdukt;
            _produktView.MoveCurrentTo(vProdukt);
            if (produkteListBox.SelectedItem != null)
                produkteListBox.ScrollIntoView(produkteListBox.SelectedItem);
            if (!pNeedSelectionChanged)
            {
                produkteListBox.SelectionChanged += ProdukteListBox_OnSelectionChanged;
                produkteListBox2.SelectionChanged += ProdukteListBox2_OnSelectionChanged;
            }
            return vProdukt;
        }

        /// <summary>
        /// Fills name, price, description and tax rate from a product, as the starting point of a
        /// new position. Quantity and discount keep their current values.
        /// </summary>
        private void MapProduktToControls(Produkt pProdukt)
        {
            if (pProdukt == null)
            {
                return;
            }

            tbPositionName.Text = pProdukt.Name;
            if (rbBrutto.IsChecked == true)
            {
                tbPreis.EditValue = pProdukt.Bruttopreis ?? pProdukt.Nettopreis;
            }
            else
            {
                tbPreis.EditValue = pProdukt.Nettopreis;
            }
            tbBeschreibung.Text = pProdukt.Beschreibung;
            cbUst.SelectedIndex = cbUst.ItemsSource.Cast<Ust>()
                .ToList()
                .FindIndex(pX => pX.Prozent == pProdukt.Ust);
        }





        #endregion

        /// <summary>
        /// Asks the host, through the bubbling LoadControl event, to show the start control.
        /// </summary>
        private void NavigateHome()
        {
            ShowEventsArgs vArgs = new ShowEventsArgs
            {
                ControlType = ControlType.StartControl,
                RoutedEvent = LoadControl
            };
            RaiseEvent(vArgs);
        }



        #region Report

        /// <summary>
        /// Template file name for the Berichte tab: the FilterKasse prefix, the name picked in
        /// cbReportName, then .repx.
        /// </summary>
        private string CurrentReportFullName => AppSettings.FilterKasse + CurrentReportName + ".repx";

        private string CurrentReportName => cbReportName.DisplayText;

        /// <summary>
        /// Loads the chosen template, shows it in the reports preview and binds fresh data from
        /// GetReportDataSource. The opening balance goes into the hidden Kassenstand parameter.
        /// Empty date fields fall back to the earliest and latest document dates in that data.
        /// </summary>
        private DevExpress.XtraReports.UI.XtraReport GetReport(string pReportName)
        {
            var vReport = ReportHelper.ReadReport(Extensions.GetVorlagenPath(pReportName, true), pReportName, DokumentTyp.Rechnung);
            reportsVorschau?.InitReport(vReport);
            vReport.DataSource = null;
            var vDataSource = GetReportDataSource(pReportName);
            vReport.DataSource = vDataSource;
            vReport.Parameters.Remove(new DevExpress.XtraReports.Parameters.Parameter { Name = "Kassenstand" });
            // Kassenstand is added only when the template lacks it, so templates that already
            // declare it keep their own definition while still getting the current value.
            if (vReport.Parameters["Kassenstand"] == null)
                vReport.Parameters.Add(new DevExpress.XtraReports.Parameters.Parameter { Name = "Kassenstand", Visible = false });
            vReport.Parameters["Kassenstand"].Value = vDataSource.Kassenstand;

            DateTime? vDatumVon = cbDatumVon.EditValue as DateTime?;
            DateTime? vDatumBis = cbDatumBis.EditValue as DateTime?;
            if (vDatumVon == null)
                vDatumVon = vDataSource.Min(pX => pX.Dokument.Datum);
            if (vDatumBis == null)
                vDatumBis = vDataSource.Max(pX => pX.Dokument.Datum);

            ReportHelper.SetParameters(vReport, vDatumVon, vDatumBis);

            // Strips .repx from the report name for the PDF subject and title metadata.
            vReport.ExportOptions.Pdf.DocumentOptions.Subject = vReport.Name.Replace(".repx", "");
            vReport.ExportOptions.Pdf.DocumentOptions.Title = vReport.Name.Replace(".repx", "");
            vReport.ExportOptions.Pdf.DocumentOptions.Application = "EasyFirma 3";

            return vReport;
        }

        /// <summary>
        /// Reloads the list of register report templates. It keeps the earlier choice when a
        /// template with the same name still exists; otherwise it selects the first.
        /// </summary>
        private void InitReportCb()
        {
            object vOlditem = cbReportName.SelectedItem;

            List<string> vReportList = ReportHelper.GetDokumentReports(AppSettings.FilterKasse, true);
            cbReportName.ItemsSource = vReportList;

            if (vOlditem != null)
                cbReportName.SelectedItem = vReportList.FirstOrDefault(pX => pX.ToNullString() == vOlditem.ToNullString());
            else
                cbReportName.SelectedItem = vReportList.FirstOrDefault();
        }



        // erstellt die Reportdaten neu
        private ReportDokumentDataSource GetReportDataSource(string pReportName)
        {
            ReportDokumentDataSource vDataSource = new ReportDokumentDataSource();

            string vType = pReportName.Replace("Report-", "");

            DateTime? vDatumVon = cbDatumVon.EditValue as DateTime?;
            DateTime? vDatumBis = cbDatumBis.EditValue as DateTime?;


            // All receipts and cash bookings, built the same way as the grid's rows.
            List<Dokument> vRechnungsDokumente_all = GetDataSource().ToList();

            // Opening balance: the sum of Brutto over everything dated before the From date. With
            // no From date nothing passes the filter, so the balance is 0. Bookings of 100 and −30
            // before the period give a Kassenstand of 70, however many rows fall inside the
            // period.
            List<Dokument> vDokuments = vRechnungsDokumente_all
                                        .Where(pX => vDatumVon != null && vDatumVon > pX.Datum)
                                        .OrderBy(pX => pX.Datum).ToList();

            vDataSource.Kassenstand =
                vDokuments.Sum(pX => pX.Brutto);


            // Period rows. From is inclusive, and one day is added to To so that documents later
            // on the To day are included: To at the start of a day keeps everything before
            // midnight of the next day. Either bound may be empty.
            List<Dokument> vDokumenteImZeitraum = vRechnungsDokumente_all.Where(pX =>
                            (vDatumVon == null || vDatumVon <= pX.Datum)
                        && (vDatumBis == null || vDatumBis.Value.AddDays(1) > pX.Datum))
                        .OrderBy(pX => pX.Datum).ToList();

            // Only templates whose name, with "Report-" removed, starts with "Kasse" get rows. Any
            // other template gets an empty data source that carries only the Kassenstand.
            if (vType.StartsWith("Kasse"))
            {
                foreach (Dokument vItem in vDokumenteImZeitraum)
                {
                    ReportDokument vDok = vItem.GenerateReportDokument(true);
                    vDataSource.Add(vDok);
                }
            }
            return vDataSource;
        }
        #endregion

        #region Actions

        /// <summary>
        /// Returns true without asking when no customer is selected, no receipt is current, or the
        /// receipt has neither Firma nor Nachname. Otherwise it asks and returns true only for Yes.
        /// </summary>
        private bool CheckOverwriteKunde(Kunde pKunde)
        {
            if (pKunde == null)
            {
                return true;
            }
            Dokument vDokument = GetCurrentDokument();
            if (vDokument == null)
                return true;

            if (string.IsNullOrWhiteSpace(vDokument.Firma) && string.IsNullOrWhiteSpace(vDokument.Nachname))
                return true;

            MessageBoxResult vRes = MessageBox.ShowQuestion(
                KassaUserControlResource.SindSieSicherDenBestehendenKundenZuÜberschreiben, KassaUserControlResource.KundenÜberschreiben);

            return vRes == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Customer ID picked by MapKundeToControl and written to the receipt by
        /// MapControlToDokument. It is reset to the receipt's KundeID, together with the customer
        /// fields, whenever another receipt becomes current, and cleared by BtnNewClick and
        /// BtnDeleteKundeClick.
        /// </summary>
        private int? _tmpKundenId;
        /// <summary>
        /// Copies the selected customer into the customer fields. Nothing reaches the receipt until
        /// MapControlToDokument runs inside SaveDokument.
        /// </summary>
        private void MapKundeToControl()
        {
            Kunde vKunde = kundenListBox.SelectedItem as Kunde;
            if (vKunde == null)
                return;

            _tmpKundenId = vKunde.ID;
            tbAnrede.EditValue = vKunde.Anrede;
            tbTitel.EditValue = vKunde.Titel;
            tbVorname.EditValue = vKunde.Vorname;
            tbNachname.EditValue = vKunde.Nachname;
            tbFirma.EditValue = vKunde.Firma;
            tbAbteilung.EditValue = vKunde.Abteilung;
            tbAdrStrasse.EditValue = vKunde.AdrStrasse;
            tbAdrPlz.EditValue = vKunde.AdrPlz;
            tbAdrOrt.EditValue = vKunde.AdrOrt;
            tbAdrLand.EditValue = vKunde.AdrLand;
            tbAdrPostfach.EditValue = vKunde.AdrPostfach;
            tbKundenreferenz.EditValue = vKunde.Kundenreferenz;
        }
        /// <summary>
        /// Writes the customer fields into the receipt. Anrede, Titel, names, PLZ and Land pass
        /// through CleanUp; the other fields are stored as typed.
        /// </summary>
        private void MapControlToDokument(Dokument pDokument)
        {
            pDokument.Kundenreferenz = tbKundenreferenz.Text;
            pDokument.Anrede = tbAnrede.Text.CleanUp();
            pDokument.Titel = tbTitel.Text.CleanUp();
            pDokument.Vorname = tbVorname.Text.CleanUp();
            pDokument.Nachname = tbNachname.Text.CleanUp();
            pDokument.Firma = tbFirma.Text;
            pDokument.Abteilung = tbAbteilung.Text;
            pDokument.AdrStrasse = tbAdrStrasse.Text;
            pDokument.AdrPlz = tbAdrPlz.Text.CleanUp();
            pDokument.AdrOrt = tbAdrOrt.Text;
            pDokument.AdrLand = tbAdrLand.Text.CleanUp();
            pDokument.AdrPostfach = tbAdrPostfach.Text;
            pDokument.KundeID = _tmpKundenId;
        }

        /// <summary>
        /// Copies the customer fields into the receipt, recalculates it, stores it and reloads
        /// every cache. Callers that rebind and refresh afterwards pass false to skip a second
        /// rebind.
        /// </summary>
        private async Task SaveDokument(Dokument pCurrentItem, bool pNeedDataBindAllRefreshReport = true)
        {
            MapControlToDokument(pCurrentItem);
            pCurrentItem.CalcAll();
            await DokumentDal.UpdateAsync(pCurrentItem);
            await AppData.RefreshAll();

            if (pNeedDataBindAllRefreshReport)
            {
                await DataBindAll();
                RefreshReport(pCurrentItem);
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Recomputes the shown prices when the user picks another tax rate. It maps the fields
        /// into a throw-away Position and shows that again, so nothing is saved here.
        /// </summary>
        private void TbUstEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (DesignerProperties.GetIsInDesignMode(this))
                {
                    return;
                }

                // Ignores changes made by code, such as MapPositionToControls setting
                // SelectedIndex, which would otherwise re-enter this handler.
                if (!cbUst.IsKeyboardFocusWithin)
                {
                    return;
                }
                Produkt vProdukt = _produktView.CurrentItem as Produkt;

                Position vPosition = new Position();

                if (!MapPositionFromControls(vPosition, vProdukt))
                {
                    return;
                }

                MapPositionToControls(vPosition);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void MarkAsDirtyEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
        }

        private void MarkAsDirtyEditValueChanging(object pSender, DevExpress.Xpf.Editors.EditValueChangingEventArgs pE)
        {
        }

        /// <summary>
        /// Runs a product search on every edit of the search box. The wait indicator and cursor are
        /// reset in finally even when the search fails.
        /// </summary>
        private async void TbProduktSearchEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                produkteListBox.IsWaitIndicatorVisible = true;
                await SearchProdukteInContext(tbProduktSearch.Text);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                produkteListBox.IsWaitIndicatorVisible = false;
            }
        }

        /// <summary>
        /// When another receipt becomes current, clears the position selection, product selection
        /// and position fields, shows the new receipt's customer in the customer fields, then
        /// loads its positions.
        /// </summary>
        private void ViewOnCurrentChanged(object pSender, EventArgs pEventArgs)
        {
            _positionenView.MoveCurrentTo(null);
            produkteListBox.UnselectAll();
            ResetPositionFields();
            Dokument vDok = GetCurrentDokument();
            _tmpKundenId = vDok?.KundeID;
            tbAnrede.EditValue = vDok?.Anrede;
            tbTitel.EditValue = vDok?.Titel;
            tbVorname.EditValue = vDok?.Vorname;
            tbNachname.EditValue = vDok?.Nachname;
            tbFirma.EditValue = vDok?.Firma;
            tbAbteilung.EditValue = vDok?.Abteilung;
            tbAdrStrasse.EditValue = vDok?.AdrStrasse;
            tbAdrPlz.EditValue = vDok?.AdrPlz;
            tbAdrOrt.EditValue = vDok?.AdrOrt;
            tbAdrLand.EditValue = vDok?.AdrLand;
            tbAdrPostfach.EditValue = vDok?.AdrPostfach;
            tbKundenreferenz.EditValue = vDok?.Kundenreferenz;
            DataBindPositionenListe();
        }

        private void PanelsDocumentGroupSelectedItemChanged(object pSender, DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs pE)
        {
            try
            {
                // Tab changes during Init are skipped.
                if (!_isInit)
                    return;
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    DevExpress.Xpf.Docking.DocumentGroup vDg = pSender as DevExpress.Xpf.Docking.DocumentGroup;
                    if (vDg != null)
                    {
                        // Tab 0 (Home) hands control back to the start screen; every other tab
                        // rebuilds the receipt preview. The grid layout is saved on every tab
                        // change after Init. The inner catch only logs, so failures there are not
                        // shown to the user.
                        if (vDg.SelectedTabIndex == 0)
                        {
                            NavigateHome();
                        }
                        else
                        {
                            RefreshReport(GetCurrentDokument());
                        }
                    }
                    SaveLayout();
                }
                catch (Exception pE2)
                {
                    Common.HandleException(pE2);
                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void MainDataGridMouseDoubleClick(object pSender, System.Windows.Input.MouseButtonEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Switching to Details makes PanelsDocumentGroupSelectedItemChanged rebuild the
                // preview for the current row.
                PanelsDocumentGroup.SelectedTabIndex = 2;
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        #region DataBinding
        /// <summary>
        /// Bindet alle Objekte im User Control neu
        /// </summary>
        private async Task DataBindAll()
        {
            // Rebinds in this order: receipts, open-receipt buttons, products (awaited, off the UI
            // thread) and customers. The current receipt is not restored here; callers do that
            // with SetCurrentItem.
            DataBind();
            DataBindBons();
            await DataBindProdukte();
            DataBindKunden();
        }

        private void DataBindBons()
        {
            // Builds one button per open register receipt, ordered by Nummer. The receipt ID
            // stored in Tag is what BtnBonButtonClick selects.
            wpOffeneBons.Children.Clear();

            foreach (Dokument vOffenerBon in AppData.DokumentList.Where(pX =>
                         pX.Typ == (int)DokumentTyp.Registrierkasse
                      && pX.Status == (int)DokumentStatus.Offen).OrderBy(pX => pX.Nummer))
            {
                Button vButton = new Button
                {
                    Content = vOffenerBon.Name,
                    Margin = new Thickness(2),
                    Tag = vOffenerBon.ID,
                    Style = (Style)Application.Current.Resources["CommandButton"]
                };
                vButton.Click += BtnBonButtonClick;
                wpOffeneBons.Children.Add(vButton);
            }
        }

        private void DataBind()
        {
            List<Dokument> vRechnungsDokumenteAlle = GetDataSource();
            // Load replaces the grid items, so Dokument references taken before this call are no
            // longer the objects in the list.
            _solmeRelList.Load(vRechnungsDokumenteAlle);
        }

        private void DataBindKunden()
        {
            // Applies the current customer search text, so a rebind keeps the filtered list.
            _kundenSolmeRelList.Load(Helpers.SearchInKundeOr(tbKundenSearch.Text, AppData.KundeList));
        }

        /// <summary>
        /// Merges register receipts (except deleted ones) with pseudo documents built from
        /// withdrawal, deposit, expense and expense-reversal bookings. It sorts them newest first
        /// and sets SaldoRK as a running balance. Each pseudo document takes the negated Buchung
        /// ID, which keeps it apart from receipt IDs as long as booking IDs are positive.
        /// </summary>
        private static List<Dokument> GetDataSource()
        {
            List<Dokument> vRechnungsDokumente =
                  AppData.DokumentList.Where(pX => pX.Typ == (int)DokumentTyp.Registrierkasse
                      && pX.Status != (int)DokumentStatus.Geloescht)
                  .ToList();

            // Withdrawal rows take Brutto from the booking. BtnEntnahmeClick books the amount as a
            // negative Netto.
            List<Dokument> vEntnahmeDokumente = AppData.BuchungList.Where(pX=>pX.Typ == (int) BuchungTyp.EntnahmeRegKasse)
                .Select(pItem => new Dokument
                {
                    ID = -pItem.ID,
                    Brutto = pItem.Brutto,
                    Netto = pItem.Netto,
                    Status = (int)DokumentStatus.Geschlossen,
                    Name = KassaUserControlResource.Entnahme + ": " + pItem.Nummer,
                    Referenz = pItem.Text,
                    Datum = pItem.Datum,
                    Nummer = pItem.Nummer,
                    Betreff = EntnahmeK,
                    Feld5 = pItem.Feld5,
                    Typ = (int)DokumentTyp.Registrierkasse,
                    UStItemList = new List<UStItem>(),
                }).ToList();


            // Deposit rows take Brutto from the booking as well. BtnEinlageClick books the amount
            // as a positive Netto.
            List<Dokument> vEinlageDokumente = AppData.BuchungList.Where(pX => pX.Typ == (int)BuchungTyp.EinlageRegKasse)
                .Select(pItem => new Dokument
                {
                    ID = -pItem.ID,
                    Status = (int)DokumentStatus.Geschlossen,

                    Brutto = pItem.Brutto,
                    Netto = pItem.Netto,
                    Name = KassaUserControlResource.Einlage + ": " + pItem.Nummer,
                    Referenz = pItem.Text,
                    Datum = pItem.Datum,
                    Nummer = pItem.Nummer,
                    Betreff = EinlageK,
                    Feld5 = pItem.Feld5,
                    Typ = (int)DokumentTyp.Registrierkasse,
                    UStItemList = new List<UStItem>(),
                }).ToList();

            List<Dokument> vAusgabeDokumente = AppData.BuchungList.Where(pX => pX.Typ == (int)BuchungTyp.AusgabeRegKasse)
                .Select(pItem => MakeDok(pItem)).ToList();

            List<Dokument> vAusgabeStornoDokumente = AppData.BuchungList.Where(pX => pX.Typ == (int)BuchungTyp.AusgabeRegStorno)
                .Select(pItem => MakeDokStorno(pItem)).ToList();

            // Union also drops duplicates by Dokument equality before the date sort.
            List<Dokument> vRechnungsDokumenteAlle = vRechnungsDokumente
                .Union(vEntnahmeDokumente)
                .Union(vEinlageDokumente)
                .Union(vAusgabeDokumente)
                .Union(vAusgabeStornoDokumente)
                .OrderByDescending(pX => pX.Datum).ToList();
            int vCount = vRechnungsDokumenteAlle.Count;

            //Restsaldo setzen
            for (int i = vCount - 1; i >= 0; i--)
            {
                // Walks from the oldest row, which is last after the descending sort, to the
                // newest, adding each row's Brutto to the balance of the row below it. A null
                // Brutto counts as 0. Rows of 100, −30 and 50, oldest first, get SaldoRK values of
                // 100, 70 and 120.
                if (i < vCount - 1)
                    vRechnungsDokumenteAlle[i].SaldoRK = vRechnungsDokumenteAlle[i + 1].SaldoRK + (vRechnungsDokumenteAlle[i].Brutto ?? 0);
                else
                    vRechnungsDokumenteAlle[i].SaldoRK = vRechnungsDokumenteAlle[i].Brutto ?? 0;
            }
            return vRechnungsDokumenteAlle;
        }

        /// <summary>
        /// Shows an expense reversal as a positive document that cancels the negative row from
        /// MakeDok. Netto 50 at rate 0.2 gives Brutto 60 and GesamtUst 10; a null rate counts as 0.
        /// Referenz comes from Feld4, which StornoAusgabe fills.
        /// </summary>
        private static Dokument MakeDokStorno(Buchung pItem)
        {
            decimal vPlus1 = 1;
            Dokument vDok = new Dokument
            {
                ID = -pItem.ID,
                Status = (int)DokumentStatus.Storniert,
                Ust = pItem.Ust
            };
            vDok.Brutto = pItem.Netto * (vPlus1 + (pItem.Ust ?? 0));
            vDok.Netto = pItem.Netto;
            vDok.Name = KassaUserControlResource.StornoAusgabe + ": " + pItem.Nummer;
            vDok.Referenz = pItem.Feld4;
            vDok.Datum = pItem.Datum;
            vDok.Nummer = pItem.Nummer;
            vDok.Betreff = AusgabeStornoK;
            vDok.Feld3 = pItem.Feld3;
            vDok.Feld5 = pItem.Feld5;
            vDok.Typ = (int)DokumentTyp.Registrierkasse;
            vDok.UStItemList = new List<UStItem>();
            vDok.GesamtUst = vDok.Brutto - vDok.Netto;
            return vDok;
        }

        /// <summary>
        /// Shows an expense booking as a negative document, because cash leaves the register. Netto
        /// 50 at rate 0.2 becomes Netto −50, Brutto −60 and GesamtUst −10. Feld3 carries the
        /// reversal number that StornoAusgabe writes and BtnStornoClick checks.
        /// </summary>
        private static Dokument MakeDok(Buchung pItem)
        {
            decimal vPlus1 = 1;
            Dokument vDok = new Dokument
            {
                ID = -pItem.ID,
                Status = (int)DokumentStatus.Geschlossen
            };
            vDok.Brutto = -pItem.Netto * (vPlus1 + (pItem.Ust ?? 0));
            vDok.Netto = -pItem.Netto;
            vDok.Ust = -pItem.Ust;
            vDok.Name = KassaUserControlResource.Ausgabe + ": " + pItem.Nummer;
            vDok.Referenz = pItem.Text;
            vDok.Datum = pItem.Datum;
            vDok.Nummer = pItem.Nummer;
            vDok.Betreff = AusgabeK;
            vDok.Feld3 = pItem.Feld3;
            vDok.Feld5 = pItem.Feld5;
            vDok.Typ = (int)DokumentTyp.Registrierkasse;
            vDok.UStItemList = new List<UStItem>();
            vDok.GesamtUst = vDok.Brutto - vDok.Netto;
            return vDok;
        }

        private async Task DataBindProdukte()
        {
            var vProdukts = new List<Produkt>();
            produkteListBox.IsWaitIndicatorVisible = true;
            // The search text is read on the UI thread before Task.Run, because WPF controls must
            // not be read from the worker thread.
            var vTbProduktSearchText = tbProduktSearch.Text;
            await Task.Run(() => vProdukts = Helpers.SearchInProdukte(vTbProduktSearchText, AppSettings.SortProduktAbsteigend).ToList());
            _produkteSolmeRelList.Load(vProdukts);
            produkteListBox.IsWaitIndicatorVisible = false;
        }


        private void DataBindPositionenListe()
        {
            Dokument vCurrentItem = GetCurrentDokument();
            // Shows an empty list when no receipt is current.
            _positionenSolmeRelList.Load(vCurrentItem != null ? vCurrentItem.PositionList : new List<Position>());
        }
        #endregion

        #region Toolbar
        /// <summary>
        /// Imports receipt lines from a text file the user picks. Reading the file and
        /// PositionDal.CreatePositionsFromArray both run off the UI thread; then caches and lists
        /// are refreshed and the first receipt is selected. An empty file returns without changes,
        /// and finally still re-enables the button. Errors are only logged, not shown.
        /// </summary>
        private async void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog vFileDialog = new Microsoft.Win32.OpenFileDialog
                {
                    Filter = "txt|*.txt|" + AppSettingsResource.AlleDateien + "|*.*",
                    Title = KassaUserControlResource.BonImportieren
                };

                bool? vR = vFileDialog.ShowDialog();

                if (vR == true)
                {
                    // The button stays disabled until finally, so a second import cannot start
                    // while one is running.
                    BtnImport.IsEnabled = false;
                    Mouse.OverrideCursor = Cursors.Wait;
                    string[] vLines = null;
                    await Task.Run(() => vLines = File.ReadAllLines(vFileDialog.FileName));

                    if (vLines.Length == 0)
                    {
                        return;
                    }
                    await Task.Run(() => PositionDal.CreatePositionsFromArray(vLines));


                    await AppData.RefreshAsync(AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Dokument, AppData.CacheToRefresh.Produkt);
                    await DataBindAll();

                    _view.MoveCurrentToFirst();
                    positonenListBox.SelectedItem = null;
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);

            }
            finally
            {
                Mouse.OverrideCursor = null;
                BtnImport.IsEnabled = true;
            }
        }


        /// <summary>
        /// Creates and stores a new register receipt, resets the position fields and the remembered
        /// customer ID, then opens Details. MoveCurrentToFirst relies on the newest-first order
        /// from GetDataSource to land on the new receipt.
        /// </summary>
        private async void BtnNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                ResetPositionFields();

                _tmpKundenId = null;

                await DokumentDal.CreatePhysicalAsync(DokumentTyp.Registrierkasse);
                await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);
                await DataBindAll();
                _view.MoveCurrentToFirst();
                positonenListBox.SelectedItem = null;
                PanelsDocumentGroup.SelectedTabIndex = 2;
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Empties the position fields and sets the tax combo back to StandardUstIndex.
        /// </summary>
        private void ResetPositionFields()
        {
            tbPositionName.EditValue = null;
            tbGesamtpreis.Text = string.Empty;
            tbMenge.EditValue = null;
            tbPreis.EditValue = null;
            tbRabatt.EditValue = null;
            cbUst.SelectedIndex = AppSettings.StandardUstIndex;
            tbBeschreibung.EditValue = null;
        }

        /// <summary>
        /// Opens the report designer for the current receipt's template. Deposits and withdrawals
        /// use the template at RegistrierkasseVorlagePfadEntnahme; every other row uses the
        /// register template. Afterwards the template is reloaded and the preview rebuilt, so
        /// designer changes show at once.
        /// </summary>
        private void BtnEditVorlageDetailsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Dokument vDokument = GetCurrentDokument();
                if (vDokument.Betreff == EinlageK || vDokument.Betreff == EntnahmeK)
                {
                    ReportHelper.LoadReportDesigner(Extensions.GetVorlagenPath(AppSettings.RegistrierkasseVorlagePfadEntnahme, true),
                        KassaUserControlResource.Einlage + " - " + KassaUserControlResource.Entnahme, _currentReport.DataSource, _currentReport);
                }
                else
                {
                    ReportHelper.LoadReportDesigner(DokumentTyp.Registrierkasse, _currentReport.DataSource);
                }

                InitReport();
                RefreshReport(vDokument);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion


        private void BtnBonButtonClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Button vButton = pSender as Button;
                if (vButton != null)
                {
                    // Tag holds the receipt ID set in DataBindBons; it is read back as int?, so a
                    // non-int Tag becomes null and SetCurrentItem leaves the selection unchanged.
                    int? vId = vButton.Tag as int?;

                    SetCurrentItem(vId);
                    DataBindPositionenListe();
                    RefreshReport(GetCurrentDokument());
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Clears the search box without triggering its handler, then searches once with empty text
        /// to list all products.
        /// </summary>
        private async void BtnAlleClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                produkteListBox.IsWaitIndicatorVisible = true;
                tbProduktSearch.EditValueChanged -= TbProduktSearchEditValueChanged;
                tbProduktSearch.Text = string.Empty;
                tbProduktSearch.EditValueChanged += TbProduktSearchEditValueChanged;

                await SearchProdukteInContext(tbProduktSearch.Text);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                produkteListBox.IsWaitIndicatorVisible = false;
            }
        }

        /// <summary>
        /// Books a cash withdrawal after the dialog is confirmed. The dialog receives the sum of
        /// GesamtPreisBrutto over all listed rows. The amount is stored as negative Netto without
        /// tax and numbered with RegistrierkasseNummer. Then caches and lists are reloaded, and the
        /// new row, first in the newest-first order, is shown and printed.
        /// </summary>
        private async void BtnEntnahmeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                EntnahmeWindow vWnd = new EntnahmeWindow(EntnahmeWindowStatus.Entnahme, _solmeRelList.Sum(pX => pX.GesamtPreisBrutto));
                if (vWnd.ShowDialog() == true)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    Buchung vBuchung = BuchungDal.CreateDefault(BuchungTyp.EntnahmeRegKasse);
                    vBuchung.Nummer = AppSettings.RegistrierkasseNummer;
                    vBuchung.Datum = DateTime.Now;
                    vBuchung.Konto = AppSettings.RegKassenKontonummerEntnahme;
                    vBuchung.GKonto = AppSettings.RegKassenKontonummer;
                    vBuchung.Text = vWnd.Kommentar;
                    vBuchung.Feld5 = vWnd.Zahlart;
                    vBuchung.Netto = -vWnd.Betrag;
                    vBuchung.Ust = 0;
                    vBuchung.BelegDatum = DateTime.Now;
                    BuchungDal.Create(vBuchung);

                    // The counter is advanced and saved right after the booking, so the next
                    // booking gets a new number even if the later steps fail.
                    AppSettings.RegistrierkasseNummer++;
                    AppSettings.Save();

                    await AppData.RefreshAll();
                    await DataBindAll();
                    _view.MoveCurrentToFirst();
                    PanelsDocumentGroup.SelectedTabIndex = 2;
                    RefreshReport(GetCurrentDokument());
                    DevExpress.Xpf.Printing.PrintHelper.Print(_currentReport);
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Books a cash expense. Unlike a withdrawal, the expense account comes from the dialog and
        /// Netto is stored positive; MakeDok shows it as negative in the list.
        /// </summary>
        private async void BtnAusgabeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                EntnahmeWindow vWnd = new EntnahmeWindow(EntnahmeWindowStatus.Ausgabe, _solmeRelList.Sum(pX => pX.GesamtPreisBrutto));
                if (vWnd.ShowDialog() == true)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    Buchung vBuchung = BuchungDal.CreateDefault(BuchungTyp.AusgabeRegKasse);
                    vBuchung.Nummer = AppSettings.RegistrierkasseNummer;
                    vBuchung.Datum = DateTime.Now;
                    vBuchung.Konto = vWnd.Konto;
                    vBuchung.GKonto = AppSettings.RegKassenKontonummer;
                    vBuchung.Text = vWnd.Kommentar;
                    vBuchung.Feld5 = vWnd.Zahlart;
                    vBuchung.Netto = vWnd.Betrag;
                    vBuchung.UstBetrag = vWnd.USt;
                    // Derives the rate from the tax amount and the net amount: USt 10 on a Betrag
                    // of 50 gives 0.2, which MakeDok multiplies back into the gross amount.
                    vBuchung.Ust = Helpers.Divide(vWnd.USt, vWnd.Betrag, 0);
                    vBuchung.BelegDatum = DateTime.Now;
                    BuchungDal.Create(vBuchung);

                    AppSettings.RegistrierkasseNummer++;
                    AppSettings.Save();

                    await AppData.RefreshAll();
                    await DataBindAll();
                    _view.MoveCurrentToFirst();
                    PanelsDocumentGroup.SelectedTabIndex = 2;
                    RefreshReport(GetCurrentDokument());
                    DevExpress.Xpf.Printing.PrintHelper.Print(_currentReport);
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Books a cash deposit with positive Netto and no tax. It uses the same account pair as a
        /// withdrawal, so only the sign and the booking type tell the two apart.
        /// </summary>
        private async void BtnEinlageClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                EntnahmeWindow vWnd = new EntnahmeWindow(EntnahmeWindowStatus.Einlage, _solmeRelList.Sum(pX => pX.GesamtPreisBrutto));
                if (vWnd.ShowDialog() == true)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    Buchung vBuchung = BuchungDal.CreateDefault(BuchungTyp.EinlageRegKasse);
                    vBuchung.Nummer = AppSettings.RegistrierkasseNummer;
                    vBuchung.Datum = DateTime.Now;
                    vBuchung.Konto = AppSettings.RegKassenKontonummerEntnahme;
                    vBuchung.GKonto = AppSettings.RegKassenKontonummer;
                    vBuchung.Text = vWnd.Kommentar;
                    vBuchung.Feld5 = vWnd.Zahlart;
                    vBuchung.Netto = vWnd.Betrag;
                    vBuchung.Ust = 0;
                    vBuchung.BelegDatum = DateTime.Now;
                    BuchungDal.Create(vBuchung);

                    AppSettings.RegistrierkasseNummer++;
                    AppSettings.Save();

                    await AppData.RefreshAll();
                    await DataBindAll();
                    _view.MoveCurrentToFirst();
                    PanelsDocumentGroup.SelectedTabIndex = 2;
                    RefreshReport(GetCurrentDokument());
                    DevExpress.Xpf.Printing.PrintHelper.Print(_currentReport);
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Reverses the current row. Rows already reversed, deposits, withdrawals and the start
        /// receipt are refused. Expenses get a plain confirmation and a reversal booking. Receipts
        /// get a confirmation with a stock checkbox, whose choice is saved to ChangeStock before
        /// StornoDokument reads it.
        /// </summary>
        private async void BtnStornoClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument vDok = GetCurrentDokument();
                if (vDok == null || vDok.Status == (int)DokumentStatus.Storniert)
                {
                    return;
                }
                if (vDok.Betreff == EinlageK || vDok.Betreff == EntnahmeK)
                {
                    MessageBox.ShowInformation(
                        KassaUserControlResource.EinlagEntnaAusgabenNichtStoriert, KassaUserControlResource.KeinStornoMöglich);
                    return;
                }
                // The start receipt is recognised only by its Referenz text.
                if (vDok.Referenz == KassaUserControlResource.Startbeleg)
                {
                    MessageBox.ShowInformation(KassaUserControlResource.DerStartbelegKannNichtStorniertWerden, KassaUserControlResource.KeinStornoMöglich);
                    return;
                }

                bool vIsAusgabe = vDok.Betreff == AusgabeK;
                string vQuestion = string.Format(KassaUserControlResource.Bon0Stornieren, vDok.Nummer);

                MessageBoxResult vRes;

                if (vIsAusgabe)
                {
                    vRes = MessageBox.ShowQuestion(vQuestion, KassaUserControlResource.Storno);
                }
                else
                {
                    MessageBox vMb = new MessageBox(Window.GetWindow(this), vQuestion, KassaUserControlResource.Storno, "", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None, false, true);

                    vRes = vMb.ShowQuestionWithCheckBox(DokumentUserControlResource.LagerVerändern, AppSettings.ChangeStock, true, (DokumentTyp)vDok.Typ.Value);
                    // A null CbxIsChecked leaves the stored ChangeStock setting unchanged.
                    if (vMb.CbxIsChecked != null)
                    {
                        AppSettings.ChangeStock = vMb.CbxIsChecked.Value;
                        AppSettings.Save();
                    }
                }

                if (vRes != MessageBoxResult.Yes)
                {
                    return;
                }


                if (vIsAusgabe)
                {
                    // es wird nur bei den Ausgabebelegen im Feld3 eine Nr eingetragen falls 
                    // der beleg storniert wird. Hat der Beleg keinen Eintrag in Feld3 wird
                    // hier ein Storno generiert. Ist dort ein Eintrag erfolgte das bereits.
                    if (vDok.Feld3 == null)
                    {
                       await StornoAusgabe(vDok);
                    }
                }
                else
                {
                    // allgemeiner Storno falls ein Rechnungsbeleg storniert wird.
                    await StornoDokument(vDok);
                }

                // After the reversal all lists are rebuilt and the first row becomes current; in
                // the newest-first order that is the most recent row. Then the overview tab is
                // shown.
                await DataBindAll();

                // im Datagrid den Referenten auswählen
                SetCurrentItem(_solmeRelList.FirstOrDefault()?.ID);
                PanelsDocumentGroup.SelectedTabIndex = 1;
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Finds the original expense booking by Nummer, type and exact Datum, and returns without
        /// changes when there is none. The reversal swaps Konto and GKonto and copies the positive
        /// Netto and the rate. The original gets the reversal number in Feld3, which makes
        /// BtnStornoClick skip it next time, and a note in Feld4.
        /// </summary>
        private static async Task StornoAusgabe(Dokument pDok)
        {
            Buchung vBuchung = AppData.BuchungList
                                          .Where(pX => pX.Nummer == pDok.Nummer
                                                 && pX.Typ == (int)BuchungTyp.AusgabeRegKasse
                                                 && pX.Datum == pDok.Datum).ToList().FirstOrDefault();

            // falls nicht vorhanden
            if (vBuchung == null)
            {
                return;
            }
            Buchung vNew = BuchungDal.CreateDefault(BuchungTyp.AusgabeRegStorno);
            vNew.Nummer = AppSettings.RegistrierkasseNummer;
            vNew.Datum = DateTime.Now;
            vNew.Konto = vBuchung.GKonto;
            vNew.GKonto = vBuchung.Konto;
            vNew.Text = KassaUserControlResource.StornoVonAusgabe + vBuchung.Nummer;
            vNew.Feld4 = KassaUserControlResource.StornoVonBon + vBuchung.Nummer;
            vNew.Feld5 = vBuchung.Feld5;
            vNew.Netto = vBuchung.Netto;
            vNew.Ust = vBuchung.Ust ?? 0;
            vNew.BelegDatum = DateTime.Now;

            // der neue Storno-Beleg wird auf der Ausgabebuchung in Feld3 gemeldet
            vBuchung.Feld4 = KassaUserControlResource.Stornobeleg + ": " + pDok.Name;
            vBuchung.Feld3 = vNew.Nummer.ToString();

            BuchungDal.Create(vNew);
            BuchungDal.Update(vBuchung);

            // Uses the same shared counter as the other cash bookings; it is saved at once.
            AppSettings.RegistrierkasseNummer++;
            AppSettings.Save();

            await AppData.RefreshAll();
        }

        /// <summary>
        /// Creates a new register receipt copied from the original, marks it Storniert and
        /// multiplies each position's Brutto and Netto by −1, so a line of 12 gross becomes −12.
        /// Stock changes only when ChangeStock is set. The reversal goes to the DEP only under
        /// AddDokToKassa's Feld2 check. Finally the original is marked reversed and the reversal is
        /// printed.
        /// </summary>
        private async Task<Dokument> StornoDokument(Dokument pDok)
        {
            int vMinusIteam = -1;

            Dokument vStorno = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Registrierkasse);
            await DokumentDal.CopyDokPlain(pDok, vStorno, DokumentTyp.Registrierkasse, true);
            vStorno.Referenz = KassaUserControlResource.StornoVon + pDok.Name;
            vStorno.SetStatus(DokumentStatus.Storniert);
            vStorno.Historie += Helpers.GetFormattedDruckDatum();

            foreach (Position vPos in vStorno.Position)
            {
                vPos.Brutto = vPos.Brutto * vMinusIteam;
                vPos.Netto = vPos.Netto * vMinusIteam;
                vPos.RenewPreise();
            }
            if (AppSettings.ChangeStock)
            {
                DokumentDal.ChangeLagerForKassaDok(vStorno);
            }
            vStorno.Calc(true);
            vStorno.CalcUStItemList(true);
            AddDokToKassa(vStorno, true);

            await PositionDal.UpdateBulkAsync(vStorno.Position);
            await DokumentDal.UpdateAsync(vStorno);


            // When the receipt was copied into an invoice, its Referenz holds the invoice Name.
            // Payments on that invoice whose GKonto equals the receipt Name are copied with
            // negated Netto, booked against the reversal, and the invoice's payment state is
            // recalculated.
            Dokument vAlteRechnung = AppData.DokumentList.FirstOrDefault(pX => pX.Name == pDok.Referenz);
            if (vAlteRechnung != null)
            {
                IList<Buchung> vAlteZahlungen = vAlteRechnung.GetZahlungen();
                foreach (Buchung vItem in vAlteZahlungen.Where(pX => pX.GKonto == pDok.Name))
                {
                    Buchung vNewBu = vItem.CopyValuesInNewBuchung();
                    vNewBu.Netto = vNewBu.Netto * vMinusIteam;
                    vNewBu.Beleg = vStorno.Name;
                    vNewBu.GKonto = vStorno.Name;
                    vNewBu.Text = KassaUserControlResource.Storno + " " + vStorno.Name;
                    vNewBu.Nummer = vAlteZahlungen.Count + 1;

                    vAlteRechnung.Buchungen.Add(vNewBu);
                    await BuchungDal.CreateAsync(vNewBu);
                }

                vAlteRechnung.CalcZahlungen();
                await DokumentDal.UpdateAsync(vAlteRechnung);

                // The original's Referenz then names the reversal. Without a matching invoice, the
                // note is appended to the existing Referenz instead of replacing it.
                pDok.Referenz = KassaUserControlResource.Stornobeleg + ": " + vStorno.Name;
            }
            else
                pDok.Referenz += "Stornobeleg: " + vStorno.Name;

            pDok.SetStatus(DokumentStatus.Storniert);
            pDok.Historie += string.Format(Constants.DefCul, "\n{0:G} - {1} ", DateTime.Now, Constants.Storniert);
            pDok.LastDateChanged = DateTime.Now;


            await DokumentDal.UpdateAsync(pDok);

            await AppData.RefreshAll();
            // RefreshReport switches _currentReport to the reversal, so the print below outputs
            // the reversal, not the original.
            RefreshReport(vStorno);
            DevExpress.Xpf.Printing.PrintHelper.Print(_currentReport);
            return vStorno;
        }

        /// <summary>
        /// Closes the current receipt: status Bezahlt, payment method from cbZahlart into Feld5,
        /// and an entry in the DEP through AddDokToKassa without the Feld2 check. It then stores,
        /// rebinds, re-selects and renders the receipt, saves a PDF backup and prints. The wait
        /// cursor is cleared before printing starts.
        /// </summary>
        private async void BtnAbschlussClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Dokument vDok = GetCurrentDokument();
                if (vDok == null || vDok.Status != (int)DokumentStatus.Offen)
                {
                    return;
                }

                vDok.SetStatus(DokumentStatus.Bezahlt);
                vDok.Historie += Helpers.GetFormattedDruckDatum();
                vDok.LastDateChanged = DateTime.Now;

                vDok.Feld5 = cbZahlart.Text;
                AddDokToKassa(vDok);
                DokumentDal.Update(vDok);
                await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);
                await DataBindAll();

                // im Datagrid den Referenten auswählen
                SetCurrentItem(vDok.ID);


                RefreshReport(GetCurrentDokument());

                // The backup is exported before printing, so it exists even if printing is
                // cancelled or fails.
                _currentReport.ExportToPdf(Extensions.GetBackupBelegePath(_currentReport.Name) + ".pdf");

                Mouse.OverrideCursor = null;
                DevExpress.Xpf.Printing.PrintHelper.Print(_currentReport);
                PanelsDocumentGroup.SelectedTabIndex = 1;
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Writes the document to the DEP through RKHelper. Without the check flag it always
        /// writes. With the flag it writes only when Feld2 holds more than 10 characters.
        /// </summary>
        public static void AddDokToKassa(Dokument pDok, bool pNeedDepCheckInAustriaKassa = false)
        {
            // AT ist die Registrierkasse zu bedienen
            if (!pNeedDepCheckInAustriaKassa || (pDok.Feld2 != null && pDok.Feld2.Length > 10))
            {
                RKHelper.WriteDokToDEP(pDok);
            }
        }
        /// <summary>
        /// Wraps the DEP file in a JSON document. Each line of RKHelper.DEPPath becomes one quoted
        /// string in Belege-kompakt, and the signing certificate from RKHelper goes into
        /// Signaturzertifikat. Without a DEP file the array stays empty.
        /// </summary>
        private void BtnExportDepClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vFileDialog = new Microsoft.Win32.SaveFileDialog
                {
                    Filter = "JSON|*.json|all files|*.*",
                    Title = "save dep file",
                    FileName = "Export-DEP.json"
                };
                bool? vResult = vFileDialog.ShowDialog();

                if (vResult == true)
                {

                    var vStream = vFileDialog.OpenFile();
                    var vSw = new StreamWriter(vStream);
                    vSw.WriteLine("{");
                    vSw.WriteLine("  \"Belege-Gruppe\": [");
                    vSw.WriteLine("    {");
                    vSw.WriteLine("      \"Signaturzertifikat\":\"" + RKHelper.RegSigCert + "\",");
                    vSw.WriteLine("      \"Zertifizierungsstellen\": [\"\"],");
                    vSw.WriteLine("      \"Belege-kompakt\": [");
                    if (File.Exists(RKHelper.DEPPath))
                    {
                        var vLines = File.ReadAllLines(RKHelper.DEPPath);
                        for (int vCont = 0; vCont < vLines.Length; vCont++)
                        {
                            var vComma = ",";
                            // Every entry except the last gets a trailing comma, so a file with
                            // three lines yields two commas.
                            if (vCont == vLines.Length - 1)
                            {
                                vComma = "";
                            }
                            vSw.WriteLine("        \"" + vLines[vCont] + "\"" + vComma);
                        }
                    }
                    vSw.WriteLine("      ]");
                    vSw.WriteLine("    }");
                    vSw.WriteLine("  ]");
                    vSw.WriteLine("}");
                    vSw.Flush();
                    vSw.Close();
                    vStream.Close();
                }
            }
            catch (Exception pExc)
            {
                MessageBox.ShowError(pExc.ToString());
            }
        }


        /// <summary>
        /// Writes the Feld3 value of every listed row that has one to a text file, one value per
        /// line, in list order.
        /// </summary>
        private void BtnExportDep2Click(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vFileDialog = new Microsoft.Win32.SaveFileDialog();
                vFileDialog.Filter = "Txt|*.txt|all files|*.*";
                vFileDialog.Title = "save dep file";
                vFileDialog.FileName = "Export-DEP.txt";

                bool? vResult = vFileDialog.ShowDialog();

                if (vResult == true)
                {

                    var vStream = vFileDialog.OpenFile();
                    var vSw = new StreamWriter(vStream);

                        var vQuickLines = _solmeRelList.Where(pX=>!string.IsNullOrWhiteSpace(pX.Feld3)).ToArray().Select(pX => pX.Feld3);
                        var vLines = vQuickLines.ToArray();
                        for (int vCont = 0; vCont < vLines.Length; vCont++)
                        {
                            vSw.WriteLine(vLines[vCont]);
                        }
                    
                    vSw.Flush();
                    vSw.Close();
                    vStream.Close();
                }
            }
            catch (Exception pExc)
            {
                MessageBox.ShowError(pExc.ToString());
            }
        }
        /// <summary>
        /// Writes a JSON file that holds the AES key and the signing certificate from RKHelper,
        /// keyed by the register serial, then opens it with the program associated with .json.
        /// </summary>
        private void BtnExportContainerClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vFileDialog = new Microsoft.Win32.SaveFileDialog();
                vFileDialog.Filter = "JSON|*.json|all files|*.*";
                vFileDialog.Title = "save cmc file";
                vFileDialog.FileName = "Cryptical.json";

                bool? vResult = vFileDialog.ShowDialog();

                if (vResult == true)
                {
                    var vStream = vFileDialog.OpenFile();
                    var vSw = new StreamWriter(vStream);
                    vSw.WriteLine("{");
                    vSw.WriteLine("  \"base64AESKey\": \"" + RKHelper.RegKassenAes + "\",");
                    vSw.WriteLine("  \"certificateOrPublicKeyMap\": {");
                    vSw.WriteLine("     \"" + RKHelper.RegKassenSerial + "\": {");
                    vSw.WriteLine("     \"id\": \"" + RKHelper.RegKassenSerial + "\",");
                    vSw.WriteLine("     \"signatureDeviceType\": \"CERTIFICATE\",");
                    vSw.WriteLine("     \"signatureCertificateOrPublicKey\": \"" + RKHelper.RegSigCert + "\"");
                    vSw.WriteLine("     }");
                    vSw.WriteLine("  }");
                    vSw.WriteLine("}");
                    vSw.Flush();
                    vSw.Close();
                    vStream.Close();
                    System.Diagnostics.Process.Start(vFileDialog.FileName);
                }
            }
            catch (Exception pExc)
            {
                MessageBox.ShowError(pExc.ToString());
            }
        }

        /// <summary>
        /// Copies a receipt into a new invoice. Open receipts, deposits and withdrawals are
        /// refused. Afterwards it asks the host, through LoadControl, to show the invoices control
        /// with ActionLetzte.
        /// </summary>
        private async void BtnRechnungClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument vDok = GetCurrentDokument();
                if (vDok == null)
                    return;

                if (vDok.Status == (int)DokumentStatus.Offen)
                {
                    MessageBox.ShowInformation(KassaUserControlResource.NurVerbucOderStorniBonsInEineRechnungKopi);
                    return;
                }
                if (vDok.Betreff == EinlageK || vDok.Betreff == EntnahmeK)
                {
                    MessageBox.ShowInformation(KassaUserControlResource.EinlagenUndEntnahmenKönnenNichtKopiert, KassaUserControlResource.KeinKopierenMöglich);
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                await GenerateRechnung(vDok);

                // Settings are refreshed after GenerateRechnung so the invoices control sees the
                // current values.
                await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung);
                ShowEventsArgs vArgs = new ShowEventsArgs
                {
                    ControlType = ControlType.RechnungenControl,
                    RoutedEvent = LoadControl,
                    Action = ControlAction.ActionLetzte
                };
                RaiseEvent(vArgs);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Creates the invoice from the receipt's data and books a cash receipt of the invoice's
        /// gross amount against it (rate 0, Nummer 1), then recalculates its payments. It copies
        /// the receipt status and links both ways: the invoice Referenz names the receipt, and the
        /// receipt Referenz names the invoice. The duplicate note goes into the invoice's
        /// Steuernummer field.
        /// </summary>
        private static async Task GenerateRechnung(Dokument pDok)
        {
            Dokument vRechnung = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Rechnung);
            await DokumentDal.CopyDokPlain(pDok, vRechnung, DokumentTyp.Rechnung, true, false, false, false, false, false, true);
            vRechnung.Calc(true);

            Buchung vBuchung = BuchungDal.CreateDefault(BuchungTyp.Bareinnahme);
            vBuchung.Nummer = 1;
            vBuchung.Datum = vRechnung.Datum;
            vBuchung.Konto = AppSettings.RegKassennummer;
            vBuchung.GKonto = vRechnung.Name;
            vBuchung.Text = KassaUserControlResource.Bareinnahme + ": " + pDok.Name + " - " + vRechnung.Name;
            vBuchung.Netto = vRechnung.Brutto;
            vBuchung.Ust = 0;
            vBuchung.DokumentID = vRechnung.ID;
            await BuchungDal.CreateAsync(vBuchung);
            // The booking cache is refreshed before CalcZahlungen so the new payment is counted.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung);

            vRechnung.CalcZahlungen();

            vRechnung.SetStatus((DokumentStatus)pDok.Status);
            vRechnung.Referenz = pDok.Name;

            vRechnung.Steuernummer = string.Format(KassaUserControlResource.DuplikatImSinneDesUSt, pDok.Name);
            pDok.Historie += string.Format(Constants.DefCul, "\n{0:G} - " + KassaUserControlResource.InRechnungKopiert, DateTime.Now);
            pDok.LastDateChanged = DateTime.Now;
            pDok.Referenz = vRechnung.Name;
            await DokumentDal.UpdateAsync(pDok);

            await DokumentDal.UpdateAsync(vRechnung);
        }

        /// <summary>
        /// Builds the selected list report for the chosen dates. GetReport has already handed the
        /// report to the reports preview, so CreateDocument here fills that preview. Any failure is
        /// reported as a cannot-open-template message.
        /// </summary>
        private async void BtnGo(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung);
                DevExpress.XtraReports.UI.XtraReport vReport = GetReport(CurrentReportFullName);
                Common.Dbg("Listendruck 1");
                vReport.CreateDocument();
                Common.Dbg("Listendruck 2");
            }
            catch (Exception pEx)
            {
                Common.HandleException(pEx);
                MessageBox.ShowError(string.Format(KundenResource.CannotOpenTemplate, CurrentReportFullName), KundenResource.ErrorOpenTheTemplate);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Restores templates through the ZipHelper dialog, then reloads the template list so the
        /// restored templates appear.
        /// </summary>
        private void BtnImportVorlagenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ZipHelper.RestoreVorlagenDialog(Window.GetWindow(this));
                InitReportCb();
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
        }

        /// <summary>
        /// Opens the designer on the selected template with fresh data, then reads the template
        /// from disk again and rebuilds the preview so designer changes show.
        /// </summary>
        private async void BtnEditVorlageClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung);
                DevExpress.XtraReports.UI.XtraReport vReport = GetReport(CurrentReportFullName);

                ReportHelper.LoadReportDesigner(Extensions.GetVorlagenPath(CurrentReportFullName, true), CurrentReportName, GetReportDataSource(CurrentReportFullName), vReport);
                vReport = GetReport(CurrentReportFullName);
                vReport.CreateDocument();
                InitReportCb();
            }
            catch (Exception pEx)
            {
                Common.HandleException(pEx);
                MessageBox.ShowError(string.Format(KundenResource.CannotOpenTemplate, CurrentReportFullName), KundenResource.ErrorOpenTheTemplate);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Exports the report shown in the reports preview to a PDF in the work folder and opens a
        /// MAPI mail with that file attached. Does nothing when no report is shown.
        /// </summary>
        private void SendMailClick(object pSender, SendMailRoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var vCurrentReport = reportsVorschau.GetReport();
                if (vCurrentReport == null)
                {
                    return;
                }

                string vFileName = Extensions.GetWorkPath(vCurrentReport.Name + ".pdf");
                vCurrentReport.ExportToPdf(vFileName);
                MapiMailMessage vMail = new MapiMailMessage(vCurrentReport.Name)
                {
                    Subject = vCurrentReport.Name
                };
                vMail.Files.Add(vFileName);
                vMail.ShowDialog();
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Exports the listed rows as semicolon-separated CSV with a fixed header and opens the
        /// target folder afterwards. The date fields only shape the default file name as From-To in
        /// yyyyMMdd; an empty field uses today. They do not filter the rows.
        /// </summary>
        private void BtnDatenexportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                object vVon = cbDatumVon.EditValue ?? DateTime.Now.Date;
                object vBis = cbDatumBis.EditValue ?? DateTime.Now.Date;

                string vDefaultFileName = string.Format("{0} {1:yyyyMMdd}-{2:yyyyMMdd}.csv", AusgabenUserControlResource.Buchungen, vVon, vBis);
                _saveFileDialog.FileName = vDefaultFileName;
                bool? vSaved = _saveFileDialog.ShowDialog();

                if (vSaved == true)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    string vTxt = "Datum;Text;Netto;USt;Brutto;Gedruckt;Zahlart;Referenz" + Environment.NewLine;
                    // Rows come in the view's order, and deposit, withdrawal and expense rows are
                    // included.
                    var vData = _view.Cast<Dokument>().ToList();

                    foreach (Dokument vItem in vData)
                    {
                        // Semicolons are removed from every value, so no value can split a column.
                        vTxt += vItem.Datum.ToFormatString().Replace(";", "") + ";";
                        vTxt += vItem.Name.ToNullString().Replace(";", "") + ";";
                        vTxt += vItem.GesamtPreisNetto.ToNullString("n2").Replace(";", "") + ";";
                        vTxt += vItem.GesamtUst.ToNullString("n2").Replace(";", "") + ";";
                        vTxt += vItem.GesamtPreisBrutto.ToNullString("n2").Replace(";", "") + ";";
                        vTxt += vItem.Gedruckt.ToNullString("G").Replace(";", "") + ";";
                        vTxt += vItem.Feld5.ToNullString().Replace(";", "") + ";";

                        vTxt += vItem.Referenz.ToNullString().Replace(";", "");
                        vTxt += Environment.NewLine;
                    }
                    string vAllName = _saveFileDialog.FileName;
                    // Encoding.Default writes in the system's ANSI code page.
                    File.WriteAllText(vAllName, vTxt, Encoding.Default);

                    System.Diagnostics.Process.Start(Path.GetDirectoryName(vAllName).ToNullString());
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }


        /// <summary>
        /// Takes the selected customer into the current receipt after the overwrite check and saves
        /// it, which also rebuilds lists and preview.
        /// </summary>
        private async void BtnKundenUebernahmeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Dokument vDok = GetCurrentDokument();
                if (vDok == null)
                    return;

                if (CheckOverwriteKunde(kundenListBox.SelectedItem as Kunde))
                {
                    MapKundeToControl();
                    await SaveDokument(vDok);
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Saves the customer fields of the current receipt through SaveDokument.
        /// </summary>
        private async void BtnSaveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument vDok = GetCurrentDokument();
                if (vDok == null)
                    return;

                Mouse.OverrideCursor = Cursors.Wait;
                await SaveDokument(vDok);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Opens the customer selected in the list in the customer screen, through LoadControl.
        /// </summary>
        private void BtnOpenKunde(object pSender, RoutedEventArgs pE)
        {
            ShowEventsArgs vArgs = new ShowEventsArgs
            {
                ControlType = ControlType.KundeControl,
                Action = ControlAction.ActionOpen,
                RoutedEvent = LoadControl
            };
            if (kundenListBox.SelectedItem is Kunde vKunde)
            {
                vArgs.OpenId = vKunde.ID;
            }
            RaiseEvent(vArgs);
        }

        /// <summary>
        /// Runs on every edit, so the customer list filters as the user types.
        /// </summary>
        private void TbKundenSearchEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            SearchKundenInContext(tbKundenSearch.Text);
        }

        /// <summary>
        /// Clearing the text fires TbKundenSearchEditValueChanged, which reruns the search with
        /// empty text.
        /// </summary>
        private void BtnKundenSearchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                tbKundenSearch.Text = string.Empty;
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// After the same overwrite check, clears the customer fields and the remembered customer
        /// ID, then saves through BtnSaveClick. That call is not awaited, so the save continues
        /// after this handler returns.
        /// </summary>
        private void BtnDeleteKundeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (!CheckOverwriteKunde(kundenListBox.SelectedItem as Kunde))
                    return;

                Mouse.OverrideCursor = Cursors.Wait;
                _tmpKundenId = null;
                tbAnrede.EditValue = null;
                tbTitel.EditValue = null;
                tbVorname.EditValue = null;
                tbNachname.EditValue = null;
                tbFirma.EditValue = null;
                tbAbteilung.EditValue = null;
                tbAdrStrasse.EditValue = null;
                tbAdrPlz.EditValue = null;
                tbAdrOrt.EditValue = null;
                tbAdrLand.EditValue = null;
                tbAdrPostfach.EditValue = null;
                tbKundenreferenz.EditValue = null;
                BtnSaveClick(pSender, pE);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Recomputes the shown prices when the user edits the quantity. It maps the fields into a
        /// throw-away Position and shows it again, so nothing is saved.
        /// </summary>
        private void TbMengeEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (DesignerProperties.GetIsInDesignMode(this))
                {
                    return;
                }

                // Changes made by code, such as MapPositionToControls setting EditValue, are
                // ignored here to avoid re-entering this handler.
                if (!tbMenge.IsKeyboardFocusWithin)
                {
                    return;
                }
                Produkt vProdukt = _produktView.CurrentItem as Produkt;

                Position vPosition = new Position();

                if (!MapPositionFromControls(vPosition, vProdukt))
                {
                    return;
                }
                MapPositionToControls(vPosition);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Works like the other field handlers, but after MapPositionFromControls it recomputes both
        /// prices from EditValue instead of DisplayText, with the same (1 + rate) formula, before
        /// showing the result.
        /// </summary>
        private void TbPreisEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            decimal vPlus1 = 1;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (DesignerProperties.GetIsInDesignMode(this))
                {
                    return;
                }

                if (!tbPreis.IsKeyboardFocusWithin)
                {
                    return;
                }

                Produkt vProdukt = _produktView.CurrentItem as Produkt;

                Position vPosition = new Position();

                if (!MapPositionFromControls(vPosition, vProdukt))
                {
                    return;
                }

                if (rbBrutto.IsChecked == true)
                {
                    vPosition.Brutto = tbPreis.EditValue.ToDecimal();
                    vPosition.Netto = vPosition.Brutto.Divide(vPlus1 + vPosition.Ustprozent, vPosition.Brutto);
                    vPosition.IstPreisBrutto = true;
                }
                else
                {
                    vPosition.Netto = tbPreis.EditValue.ToDecimal();
                    vPosition.Brutto = vPosition.Netto * (vPlus1 + vPosition.Ustprozent);
                    vPosition.IstPreisBrutto = false;
                }

                vPosition.RenewPreise();

                MapPositionToControls(vPosition);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Recomputes the shown prices when the user edits the discount; nothing is saved.
        /// </summary>
        private void TbRabattEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (DesignerProperties.GetIsInDesignMode(this))
                {
                    return;
                }

                if (!tbRabatt.IsKeyboardFocusWithin)
                {
                    return;
                }

                Produkt vProdukt = _produktView.CurrentItem as Produkt;

                Position vPosition = new Position();

                if (!MapPositionFromControls(vPosition, vProdukt))
                {
                    return;
                }
                MapPositionToControls(vPosition);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Handles both radio buttons; by the time this runs, the clicked button is already
        /// checked.
        /// </summary>
        private void rbBruttoNetto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                BruttoNettoClick();
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Re-reads the fields in the newly chosen mode and shows them again, so the number in
        /// tbPreis keeps its value but is read differently. Switching to Netto with 12 in the box
        /// at rate 0.2 gives Netto 12 and Brutto 14.4. Switching back to Brutto with 12 gives
        /// Brutto 12 and Netto 10.
        /// </summary>
        private void BruttoNettoClick()
        {
            Produkt vProdukt = _produktView.CurrentItem as Produkt;

            Position vPosition = new Position();

            if (MapPositionFromControls(vPosition, vProdukt))
            {
                MapPositionToControls(vPosition);
            }
            else
            {
                if (vProdukt != null)
                {
                    MapProduktToControls(vProdukt);
                }
            }
        }

        /// <summary>
        /// Takes the double-clicked customer into the current receipt after the overwrite check and
        /// saves through BtnSaveClick.
        /// </summary>
        private void KundenListBoxMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            try
            {
                FrameworkElement vSource = pE.OriginalSource as FrameworkElement;
                FrameworkElement vSender = pE.Source as FrameworkElement;
                // A click whose original source has the same DataContext as the list itself did
                // not hit a customer item, so it is ignored.
                if (vSender == null || vSource == null || vSource.DataContext == vSender.DataContext)
                {
                    return;
                }
                Mouse.OverrideCursor = Cursors.Wait;

                if (CheckOverwriteKunde(kundenListBox.SelectedItem as Kunde))
                {
                    MapKundeToControl();
                    BtnSaveClick(pSender, pE);
                    if (kundenListBox.SelectedItem != null)
                        kundenListBox.ScrollIntoView(kundenListBox.SelectedItem);
                }
            }

            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void CbDatumFilter_OnSelectedIndexChanged(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Fills the From and To fields from the chosen period.
                Helpers.SetVonAndBisFromPeriod(cbDatumFilter, cbDatumVon, cbDatumBis);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
        }

        /// <summary>
        /// Opens the register master-data dialog and, on OK, stores its register number in the
        /// settings. Lists are rebound in every case.
        /// </summary>
        private async void BtnStartbelegClick(object sender, RoutedEventArgs e)
        {
            try
            {
                RegKasseMainDataWindow vWnd = new RegKasseMainDataWindow { Owner = Window.GetWindow(this) };
                if (vWnd.ShowDialog() == true)
                {
                    AppSettings.RegKassennummer = vWnd.KassaMainDataControl.RegKasseNummer;
                    AppSettings.Save();
                }
                await DataBindAll();
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
        }

        /// <summary>
        /// Fills the position fields from the newly selected product and scrolls the list to it.
        /// Handlers that change the selection by code detach this method first, so it runs only for
        /// user selections.
        /// </summary>
        private void ProdukteListBox_OnSelectionChanged(object pSender, SelectionChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                MapProduktToControls(_produktView.CurrentItem as Produkt);
                var vProdukt1 = produkteListBox.ItemsSource as ListCollectionView;
                var vProdukts = vProdukt1.SourceCollection as List<Produkt>;
                var selectedItem = produkteListBox.SelectedItem as Produkt;
                var vProdukt = vProdukts?.FirstOrDefault(x => selectedItem != null && x.ID == selectedItem.ID);
                produkteListBox.ScrollIntoView(vProdukt);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// The touch list adds a position on every selection, but only while the Touch tab (lgMode
        /// index 1) is active. The list is disabled and its handler detached during the add.
        /// Clearing the current product afterwards makes a later tap on the same tile count as a
        /// new selection.
        /// </summary>
        private async void ProdukteListBox2_OnSelectionChanged(object pSender, SelectionChangedEventArgs pE)
        {
            if (lgMode.SelectedTabIndex != 1)
                return;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                produkteListBox2.IsEnabled = false;

                produkteListBox2.SelectionChanged -= ProdukteListBox2_OnSelectionChanged;
                await AddProduct(pE);

                _produktView.MoveCurrentTo(null);
                produkteListBox2.SelectionChanged += ProdukteListBox2_OnSelectionChanged;
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                produkteListBox2.IsEnabled = true;
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Adds the current product as a position on a double click in the first product list.
        /// </summary>
        private async void ProdukteListBox_OnMouseDoubleClick(object pSender, System.Windows.Input.MouseButtonEventArgs pE)
        {
            try
            {
                await AddProduct(pE);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }

        }

        /// <summary>
        /// Works only for an open receipt. It fills the fields from the current product, then
        /// PositionDazu stores them as a new position.
        /// </summary>
        private async Task AddProduct(RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Dokument vCurrentDoc = GetCurrentDokument();
                if (vCurrentDoc == null || vCurrentDoc.Status != (int)DokumentStatus.Offen)
                    return;

                MapProduktToControls(_produktView.CurrentItem as Produkt);

                await PositionDazu();

            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        private async void BtnPositionDazuClick(object pSender, RoutedEventArgs pE)
        {
            await PositionDazu();
        }
        /// <summary>
        /// Stores the position fields as a new position of the current receipt, after the selected
        /// line or at the end, using the same index rule as the barcode path. It then saves the
        /// receipt totals, rebinds, selects the new line and rebuilds the preview.
        /// </summary>
        private async Task PositionDazu()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Dokument vCurrentItem = GetCurrentDokument();
                if (vCurrentItem == null)
                {
                    return;
                }

                Produkt vProdukt = _produktView.CurrentItem as Produkt;

                positonenListBox.SelectionChanged -= PositonenListBoxSelectionChanged;

                int vNewPos;
                int vOldPos = positonenListBox.SelectedIndex;
                if (vOldPos == -1) vNewPos = _positionenSolmeRelList.Count;
                else vNewPos = vOldPos + 1;

                Position vNewPosition = PositionDal.CreateDefault(vCurrentItem, vNewPos + 1);
                MapPositionFromControls(vNewPosition, vProdukt);
                // Stock changes only when a product is current and its Lager flag is set; a
                // position typed by hand never changes stock.
                bool vChangeLager = vProdukt != null && vProdukt.Lager.GetValueOrDefault();

                await PositionDal.CreateAsync(vCurrentItem, vNewPosition.Index, vNewPosition.Ustprozent, vNewPosition, vChangeLager);
                await AppData.RefreshAsync(AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Produkt);
                // Passes false because DataBindAll and RefreshReport follow right after.
                await SaveDokument(vCurrentItem, false);
                await DataBindAll();
                SetCurrentItem(vCurrentItem.ID);
                // Clearing the selection before the handler is re-attached makes the next
                // assignment a real selection change, so the handler fills the fields from the new
                // line.
                positonenListBox.SelectedItem = null;

                positonenListBox.SelectionChanged += PositonenListBoxSelectionChanged;
                positonenListBox.SelectedItem = _positionenSolmeRelList.FirstOrDefault(pX => pX.ID == vNewPosition.ID);
                if (positonenListBox.SelectedItem != null)
                    positonenListBox.ScrollIntoView(positonenListBox.SelectedItem);
                RefreshReport(GetCurrentDokument());
                Keyboard.Focus(tbPositionName);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Adds an empty default position after the selected line or at the end. Its tax rate comes
        /// from the combo, or is 0 when VerrechneUst is off. The new line is then selected so the
        /// user can fill it in.
        /// </summary>
        private async void BtnPositionNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Dokument vCurrentItem = GetCurrentDokument();
                if (vCurrentItem == null)
                {
                    return;
                }


                positonenListBox.SelectionChanged -= PositonenListBoxSelectionChanged;

                int vNewPos;
                int vOldPos = positonenListBox.SelectedIndex;
                if (vOldPos == -1) vNewPos = _positionenSolmeRelList.Count;
                else vNewPos = vOldPos + 1;

                decimal? vUstBetrag;
                if (AppSettings.VerrechneUst)
                {
                    Ust vUst = cbUst.SelectedItem as Ust;
                    vUstBetrag = vUst?.Prozent ?? AppSettings.StandardUst;
                }
                else
                {
                    vUstBetrag = 0;
                }

                var vPos = PositionDal.CreateDefault(vCurrentItem, vNewPos + 1);
                Position vNewPosition = await PositionDal.CreateAsync(vCurrentItem, vNewPos + 1, vUstBetrag, vPos, true);

                await AppData.RefreshAsync(AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Dokument, AppData.CacheToRefresh.Produkt);
                await DataBindAll();
                positonenListBox.SelectedItem = null;

                positonenListBox.SelectionChanged += PositonenListBoxSelectionChanged;

                positonenListBox.SelectedItem = _positionenSolmeRelList.FirstOrDefault(pX => pX.ID == vNewPosition.ID);
                if (positonenListBox.SelectedItem != null)
                    positonenListBox.ScrollIntoView(positonenListBox.SelectedItem);
                RefreshReport(GetCurrentDokument());
                Keyboard.Focus(tbPositionName);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Deletes the selected position, saves the receipt totals and rebinds. The selection then
        /// moves to the position that now has the deleted one's Index, or to the last position;
        /// with no positions left, the fields are cleared. The button stays disabled while this
        /// runs.
        /// </summary>
        private async void BtnPositionDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                btnPositionDelete.IsEnabled = false;
                Dokument vCurrentItem = GetCurrentDokument();
                if (vCurrentItem == null)
                {
                    return;
                }

                Position vPosition = positonenListBox.SelectedItem as Position;
                if (vPosition == null)
                {
                    // keiner selektiert
                    return;
                }


                int vOldPosIndex = vPosition.Index;

                await PositionDal.DeletePhysicalAsync(new List<Position> { vPosition }, vCurrentItem);

                await AppData.RefreshAsync(AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Produkt);
                await SaveDokument(vCurrentItem, false);

                await DataBindAll();
                SetCurrentItem(vCurrentItem.ID);


                List<Position> vPositions = positonenListBox.ItemsSource.Cast<Position>().ToList();


                // Deleting the line at Index 2 of three selects the line that now has Index 2, if
                // the delete renumbered the lines; otherwise the last line is selected.
                positonenListBox.SelectedItem = vPositions.FirstOrDefault(pX => pX.Index == vOldPosIndex);
                if (positonenListBox.SelectedItem == null)
                {
                    positonenListBox.SelectedItem = vPositions.OrderBy(pX => pX.Index).LastOrDefault();
                }
                if (!vPositions.Any())
                {
                    produkteListBox.SelectedItem = null;
                    ResetPositionFields();
                }


                RefreshReport(GetCurrentDokument());
                Keyboard.Focus(tbPositionName);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                btnPositionDelete.IsEnabled = true;
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Exports the German register data to a fixed tar file name in a folder the user picks.
        /// The string returned by export_all is shown as the dialog caption. On Yes, the folder is
        /// opened in the shell.
        /// </summary>
        private void BtnGermanDatenexportClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                var vFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                vFolderBrowserDialog.Description = AppSettingsResource.PleaseSelectTheFolder;
                vFolderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;

                var vDialogResult = vFolderBrowserDialog.ShowDialog();
                if (vDialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    var vSelectedPath = vFolderBrowserDialog.SelectedPath;
                    var vTarFileName = "German Kassa data.tar";
                    var vTarPathCombined = Path.Combine(vSelectedPath, vTarFileName);
                    var vJsonString = GermanKassa.KassaAPI.KassaApiMethods.export_all(vTarPathCombined);


                    var vRes = MessageBox.ShowQuestion(KassaUserControlResource.ExportWarErfolgreich + Environment.NewLine +
                                 Environment.NewLine + KassaUserControlResource.MöchtenSieDenOrdnerDerKomprimiertenDateiÖffnen + vTarPathCombined + "?", vJsonString);

                    if (vRes == MessageBoxResult.Yes)
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                        {
                            FileName = vSelectedPath,
                            UseShellExecute = true,
                            Verb = "open"
                        });
                    }

                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
        }
        /// <summary>
        /// Writes the fields into the selected position and stores it with its receipt. It then
        /// rebinds, re-selects the receipt and the same position by ID, and rebuilds the preview.
        /// Nothing is stored when no receipt or no position is selected.
        /// </summary>
        private async void BtnPositionSaveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Dokument vCurrentItem = GetCurrentDokument();
                if (vCurrentItem == null)
                {
                    return;
                }

                Position vPosition = positonenListBox.SelectedItem as Position;
                if (vPosition == null)
                {
                    // keiner selektiert
                    return;
                }

                Produkt vProdukt = _produktView.CurrentItem as Produkt;

                positonenListBox.SelectionChanged -= PositonenListBoxSelectionChanged;
                if (MapPositionFromControls(vPosition, vProdukt))
                {
                    await PositionDal.UpdateAsync(vPosition, DokumentTyp.Registrierkasse, true);
                    await AppData.RefreshAsync(AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Produkt);
                    await SaveDokument(vCurrentItem);
                }

                DataBindPositionenListe();
                await DataBindAll();
                SetCurrentItem(vCurrentItem.ID);
                RefreshReport(GetCurrentDokument());


                // Clearing first and re-attaching the handler before re-selecting makes the
                // handler fill the fields from the stored position.
                positonenListBox.SelectedItem = null;
                positonenListBox.SelectionChanged += PositonenListBoxSelectionChanged;
                positonenListBox.SelectedItem = positonenListBox.ItemsSource.Cast<Position>().FirstOrDefault(pX => pX.ID == vPosition.ID);

                Keyboard.Focus(tbPositionName);
                Common.Dbg("BtnPositionSaveClick Start");
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Shows the position that the user selected in the fields.
        /// </summary>
        private void PositonenListBoxSelectionChanged(object pSender, SelectionChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                MapPositionToControls(_positionenView.CurrentItem as Position);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Moves the grid to the receipt with this ID. An unknown or null ID leaves the current
        /// receipt unchanged.
        /// </summary>
        private void SetCurrentItem(int? pId)
        {
            Dokument vItem = _solmeRelList.FirstOrDefault(pX => pX.ID == pId);
            if (vItem != null)
            {
                _view.MoveCurrentTo(vItem);

            }
        }
        /// <summary>
        /// Always saves UserSettings. The grid layout is written only when the SaveLayout setting
        /// is on.
        /// </summary>
        public void SaveLayout()
        {
            try
            {
                UserSettings.Save();
                if (UserSettings.SaveLayout)
                {
                    mainDataGrid.SaveLayoutToXml(Extensions.GetSettingsPath(KassaPageSettingsK, null));
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
        }


        /// <summary>
        /// Restores the grid layout only when RestoreLayout is on and the file exists. Errors are
        /// logged, so a bad layout file does not stop Init.
        /// </summary>
        private void RestoreLayout()
        {
            try
            {
                if (UserSettings.RestoreLayout && File.Exists(Extensions.GetSettingsPath(KassaPageSettingsK, null)))
                {
                    mainDataGrid.RestoreLayoutFromXml(Extensions.GetSettingsPath(KassaPageSettingsK, null));
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
        }
    }
}
