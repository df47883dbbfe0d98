/*
 * Drives the contracts screen, which has a main grid of contracts and a billing tab. The main grid
 * shows either the normal list or the recycle bin, filtered by the search box. Kalkulieren fills
 * the billing grid with one row per contract position and due period up to the chosen date.
 * Selected billing rows then flow through DoVerrechnen into CreateDokument and SetPositions, which
 * group them into documents; for invoices, each contract's billed-up-to date is advanced first.
 * Most actions reload through DataBindAndSetSelectedItems, which keeps the selection by contract
 * ID, while _isInit and _showRecycleBin gate the tab handler and pick the list a reload shows.
 * Other screens are requested through the bubbling LoadControl routed event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.DAL.ViewItems;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using SelteFen.Windows.Localization;
using MessageBox = SelteFen.Windows.MessageBox;
using AppSettings = SelteFen.AppDataSettings.AppSettings;
using AppSettingsRes = SelteFen.AppDataSettings.Localization.AppSettings;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaktionslogik für VertragUserControl.xaml
    /// </summary>
    public partial class VertragUserControl
    {
        /// <summary>
        /// Last search result of the main grid, set on every reload.
        /// </summary>
        private List<VertragViewItem> _mainDataList;
        /// <summary>
        /// Backing list for the main grid, refilled in place by Load so the collection view over it
        /// stays bound.
        /// </summary>
        private readonly SolmeRelList<VertragViewItem> _vertägeList;
        /// <summary>
        /// Collection view over _vertägeList; GetCurrentItem reads its current item and
        /// SetCurrentVertrag moves it.
        /// </summary>
        private readonly ICollectionView _view;

        /// <summary>
        /// Rows computed by Kalkulieren for the billing tab; cleared and refilled on every
        /// calculation.
        /// </summary>
        private readonly SolmeRelList<VertragsPositionViewItem> _buchungList;

        public const string ControlLayoutSaveFilenameK = "VertragUserControlLayout.xml";

        /// <summary>
        /// True while the recycle bin is shown; Unloaded and the tab handler read it to leave the
        /// bin.
        /// </summary>
        public bool IsRecycleBinActive => _showRecycleBin;
        public const string VertragUserControlBuchungGridLayout = "VertragUserControlBuchungGridLayout.xml";
        public const string VertragUserControlGridLayout = "VertragUserControlGridLayout.xml";
        /// <summary>
        /// Stays false until Init finishes, so tab changes fired earlier neither reload data nor
        /// navigate.
        /// </summary>
        private bool _isInit;
        private bool _showRecycleBin;
        
        public VertragUserControl()
        {
            InitializeComponent();

            // Leaving the control while the bin is open resets the panels and flag, so the next
            // visit starts in the normal list.
            Unloaded += VertragUserControl_Unloaded;

            _vertägeList = new SolmeRelList<VertragViewItem>(new List<VertragViewItem>());
            // Both grids bind to ListCollectionViews over the custom lists, so rows can be
            // replaced without touching ItemsSource again.
            var vView = new ListCollectionView(_vertägeList);
            mainDataGrid.ItemsSource = _view = vView;

            _buchungList = new SolmeRelList<VertragsPositionViewItem>(new List<VertragsPositionViewItem>());
            mainDataGridBuchung.ItemsSource = new ListCollectionView(_buchungList);
        }

        private void VertragUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (IsRecycleBinActive)
            {
                BtnCloseRecycleBinClick(null, null);
            }
        }

        /// <summary>
        /// Bubbling routed event raised to ask a parent to show another screen; the ShowEventsArgs
        /// carry the target ControlType.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent("LoadControl",
            RoutingStrategy.Bubble, typeof(ShowEventHandler), typeof(VertragUserControl));

        /// <summary>
        /// Lets hosts subscribe to LoadControl as a normal event.
        /// </summary>
        public event ShowEventHandler ShowControl
        {
            add { AddHandler(LoadControl, value); }
            remove { RemoveHandler(LoadControl, value); }
        }

        /// <summary>
        /// Entry point from the host. It loads the list and selects every row, which Kalkulieren
        /// and the document actions then use as their contract set. Finally it shows the contracts
        /// tab.
        /// </summary>
        public async Task Init(ShowEventsArgs pEventsArgs)
        {
            if (pEventsArgs != null)
            {
                Common.Dbg(string.Format("Init: {0} Action={1}", pEventsArgs, pEventsArgs.Action));
            }

            await DataBindAndSetSelectedItems();
            mainDataGrid.SelectAll();

            // The handler is detached while the tab index is set, otherwise switching to tab 1
            // here would trigger a second reload.
            PanelsDocumentGroup.SelectedItemChanged -= PanelsDocumentGroupSelectedItemChanged;
            PanelsDocumentGroup.SelectedTabIndex = 1;
            PanelsDocumentGroup.SelectedItemChanged += PanelsDocumentGroupSelectedItemChanged;

            // Set last so the tab handler ignores everything that happened during initialisation.
            _isInit = true;
        }

        /// <summary>
        /// Restores the saved grid layouts each time the control is loaded.
        /// </summary>
        private void UserControlLoaded(object pSender, RoutedEventArgs pE)
        {
            RestoreLayout();
        }

        /// <summary>
        /// Reloads, then makes pItem's row current by ID, since the reloaded list holds new item
        /// instances.
        /// </summary>
        private async Task DataBind(VertragViewItem pItem, bool pShowRecycleBin = false)
        {
            await DataBindAndSetSelectedItems(pItem, pShowRecycleBin);
            if (pItem != null)
            {
                SetCurrentVertrag(pItem.ID);
            }
        }

        private async Task DataBindAndSetSelectedItems(VertragViewItem pItem = null, bool pShowRecycleBin = false)
        {
            // IDs are captured before the reload because the old item objects are replaced;
            // reselecting by ID keeps the user's selection.
            var vSelectedItemIds = GetSelectedItems().Select(pX => pX.ID).ToHashSet();
            
            if (pItem != null)
            {
                // pItem joins the selection. Example: selected {3, 7} plus an edited contract 9
                // gives rows 3, 7 and 9 selected after the reload, if they still match the search.
                vSelectedItemIds?.Add(pItem.ID);
            }
            
            // The search text and the recycle-bin flag decide which contracts come back.
            _mainDataList = await VertragsDal.Search(tbSearch.Text, pShowRecycleBin);
            _vertägeList.Load(_mainDataList);

            // With nothing selected before and no pItem, the grid's selection is left as the
            // reload leaves it.
            if (vSelectedItemIds.Any())
            {
                mainDataGrid.SelectedItems = _vertägeList.Where(item => vSelectedItemIds.Contains(item.ID)).ToList();
            }
        }
        
        private void SetCurrentVertrag(int? pId)
        {
            // If no row has this ID, for example because the search filters it out, FirstOrDefault
            // gives null and the view ends up with no current item.
            _view.MoveCurrentTo(_view.Cast<VertragViewItem>().Where(vX => vX.ID == pId).FirstOrDefault());
        }

        /// <summary>
        /// Tab 0 is the home tab, 1 the contract list and 2 the billing tab. The checks run one
        /// after another on the current index, so an index set in the tab-0 branch is seen by the
        /// later checks.
        /// </summary>
        private async void PanelsDocumentGroupSelectedItemChanged(object pSender, SelectedItemChangedEventArgs pE)
        {
            if (!_isInit)
            {
                return;
            }

            var vDocumentGroup = pSender as DocumentGroup;
            if (vDocumentGroup != null && _isInit)
            {
                if (vDocumentGroup.SelectedTabIndex == 0)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // The document cache is refreshed before leaving or going back, with the wait
                    // cursor shown meanwhile.
                    await AppDataSettings.AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);

                    // While the bin is open, the home tab works as a back button, with its caption
                    // set to GoBack. It closes the bin, restores the caption and returns to tab 1
                    // without re-entering this handler.
                    if (IsRecycleBinActive)
                    {
                        CloseRecycleBin();
                        Home.Caption = AppSettingsRes.Hauptmenü;
                        vDocumentGroup.SelectedItemChanged -= PanelsDocumentGroupSelectedItemChanged;
                        vDocumentGroup.SelectedTabIndex = 1;
                        vDocumentGroup.SelectedItemChanged += PanelsDocumentGroupSelectedItemChanged;
                    }
                    else
                    {
                        NavigateHome();
                    }

                    Mouse.OverrideCursor = null;
                }

                // Also reached right after the back-button branch set index 1; _showRecycleBin is
                // false by then, so this reload shows the normal list.
                if (vDocumentGroup.SelectedTabIndex == 1)
                {
                    await DataBindAndSetSelectedItems();
                }

                if (vDocumentGroup.SelectedTabIndex == 2)
                {
                    // The billing date defaults to today the first time the tab opens; later
                    // visits keep the chosen date.
                    if (deVerrechnungsDatum.EditValue == null)
                    {
                        deVerrechnungsDatum.EditValue = DateTime.Now.Date;
                    }

                    // Recalculates every time the billing tab is shown, using the selection as it
                    // is at that moment.
                    Kalkulieren();
                }
            }
        }

        private async void BtnNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // GenerateNew returns the new contract before the dialog opens; the list is
                // rebound with it whether or not the dialog was confirmed.
                var vVertragWindow = new VertragWindow {Owner = Window.GetWindow(this)};

                var vItem = await vVertragWindow.GenerateNew();
                vVertragWindow.ShowDialog();

                await DataBind(vItem);
            }
            catch (Exception pEx)
            {
                Common.HandleException(pEx, true);
                Common.ShowExceptionMessageBox(pEx);
            }
        }

        private async void MainDataGridMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            try
            {
                var vCurrentItem = GetCurrentItem();
                if (vCurrentItem != null)
                {
                    var vVertragWindow = new VertragWindow
                    {
                        Owner = Window.GetWindow(this),
                    };

                    vVertragWindow.Edit(vCurrentItem);

                    // Only a confirmed dialog triggers a reload; the bin panel's visibility keeps
                    // the reload in the same mode.
                    if (vVertragWindow.ShowDialog().GetValueOrDefault(false))
                    {
                        await DataBind(vCurrentItem, RecyclePanel.Visibility == Visibility.Visible);
                    }
                }
            }
            catch (Exception pEx)
            {
                Common.HandleException(pEx, true);
            }
        }

        private async void BtnVerrechnenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // DoVerrechnen sets the wait cursor itself; the finally block resets it when an
                // exception skips the reset there.
                await DoVerrechnen(DokumentTyp.Rechnung, ControlType.RechnungenControl, AppSettingsRes.EsSindKeinePositionZumRechnungErstellenVorhanden, VertragWindowRes.RechnungEnWurdeNErfolgreichErstellt, VertragWindowRes.RechnungEnErstellt, VertragWindowRes.WollenSieZurRechnungEnÖffnen);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Shared by invoices, quotes and invoice types 2 to 4. It checks the billing selection,
        /// advances billed-up-to dates for invoices, creates the documents and offers to open the
        /// target screen. Only rows whose contract is also selected in the main grid become
        /// documents, because CreateDokument joins the two selections.
        /// </summary>
        private async Task DoVerrechnen(DokumentTyp pDokumentTyp, ControlType pRechnungenControl, string pNoPositionSelectedText, string pMgbBoxCreatedText, string pMgbTitleText, string pMgbBoxOpenDokText, bool pIsRechnung = true)
        {
            var vSelectedBuchungItems = GetSelectedBuchungItems();

            // With no selected and no current billing row, only a warning is shown and nothing is
            // written.
            if (!vSelectedBuchungItems.Any())
            {
                MessageBox.ShowWarning(pNoPositionSelectedText, VertragWindowRes.KeinePosition, "");
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;

            var vSelectedVertragItems = GetSelectedItems();

            // Quotes pass false, so creating them leaves every contract's stored LetzteBisDatum as
            // it was.
            if (pIsRechnung)
            {
                foreach (var vVertragViewItem in vSelectedVertragItems)
                {
                    // The latest period among this contract's selected rows becomes the new
                    // LetzteBisDatum. Example: rows for Jan, Feb and Mar set it to the Mar row's
                    // date.
                    var vVertragsPositionViewItem = vSelectedBuchungItems.Where(pX => pX.VertragID == vVertragViewItem.ID).OrderByDescending(pX => pX.LeistungszeitraumDate).FirstOrDefault();
                    if (vVertragsPositionViewItem != null)
                    {
                        // A contract with no selected billing row gets null above and is skipped,
                        // so its stored date stays unchanged.
                        var vWiederholung = VertragsDal.Read(vVertragViewItem.ID);
                        if (vWiederholung != null)
                        {
                            vWiederholung.LetzteBisDatum = vVertragsPositionViewItem.LeistungszeitraumDate;
                            if (vWiederholung.LetzteBisDatum != null)
                            {
                                // When Typ is 100, the stored date moves one month past that
                                // period's date; for example, 1 Mar becomes 1 Apr.
                                if (vWiederholung.Typ == 100)
                                {
                                    vWiederholung.LetzteBisDatum = vWiederholung.LetzteBisDatum.Value.AddMonths(1).Date;
                                }
                            }
                            WiederholungDal.Update(vWiederholung);
                        }
                    }
                }
            }

            // Returns the created document names, one per line, which are shown in the question
            // below.
            var vDokNameList = await CreateDokument(pDokumentTyp, vSelectedBuchungItems, vSelectedVertragItems);
            
            Mouse.OverrideCursor = null;

            if (MessageBox.ShowQuestion(
                    pMgbBoxCreatedText + Environment.NewLine + Environment.NewLine + vDokNameList +
                    Environment.NewLine + Environment.NewLine +
                    pMgbBoxOpenDokText,
                    pMgbTitleText) == MessageBoxResult.Yes)
            {
                // Yes opens the screen of the created document type via LoadControl. No stays
                // here, reloads the contracts and recalculates the billing grid from them.
                OpenControl(pRechnungenControl);
            }
            else
            {
                await DataBindAndSetSelectedItems();
                Kalkulieren();
            }
        }

        /// <summary>
        /// Asks the host, through the bubbling LoadControl event, to show the given screen with
        /// ActionAlle.
        /// </summary>
        private void OpenControl(ControlType pControl)
        {
            var vEvent = new ShowEventsArgs
            {
                ControlType = pControl,
                RoutedEvent = LoadControl,
                Action = ControlAction.ActionAlle,
            };
            RaiseEvent(vEvent);
        }

        private void BtnKalkulierenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Recalculates with the current selection and date; errors are logged and shown
                // with their message.
                Kalkulieren();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                MessageBox.ShowError(
                    string.Format(
                        AppSettingsRes.EsIstFolgendesProblemAufgetreten +
                        Environment.NewLine + "{0}", vEx.Message), "", "");
            }
        }
        
        private void BtnKalkulierenSwitchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Selecting tab 2 lets the tab handler set the default date and calculate, once
                // Init has run.
                PanelsDocumentGroup.SelectedTabIndex = 2;
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                MessageBox.ShowError(
                    string.Format(
                        AppSettingsRes.EsIstFolgendesProblemAufgetreten +
                        Environment.NewLine + "{0}", vEx.Message), "", "");
            }
        }
        
        /// <summary>
        /// Unlike the double-click path, this rebinds the list whether or not the dialog was
        /// confirmed, and always in normal mode.
        /// </summary>
        private async void BtnEditClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vCurrentItem = GetCurrentItem();

                var vVertragWindow = new VertragWindow
                {
                    Owner = Window.GetWindow(this),
                };

                vVertragWindow.Edit(vCurrentItem);
                vVertragWindow.ShowDialog();
                await DataBind(vCurrentItem);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
        }

        /// <summary>
        /// Compares each position of the selected contracts with its catalogue product. After one
        /// confirmation listing all differences, it writes the product prices into the positions.
        /// </summary>
        private async void BtnProduktpreisClick(object pSender, RoutedEventArgs pE)
        {
            string vMessageBoxText = VertragWindowRes.SollenFolgendeVertragspreiseAngepasstWerden + Environment.NewLine;
            var vDoIt = false;
            
            var vChangedPreise = new List<KeyValuePair<VertragsPositionViewItem, Produkt>>();
            var vSelectedItems = GetSelectedItems();
            var vUpdatedItems = new List<VertragViewItem>();

            // Marks whether the current contract had at least one changed price; it is reset after
            // each contract, so only changed contracts are reloaded.
            var vIsOpen = false;
            try
            {
                foreach (var vVertragViewItem in vSelectedItems)
                {
                    foreach (var vPosition in vVertragViewItem.VertragsPosition)
                    {
                        Produkt vProdukt;
                        // Positions linked to a product are looked up by ID; unlinked ones take
                        // the first product with the same name whose Status is not 200.
                        if (vPosition.ProduktID != null)
                        {
                            vProdukt = DataAccessLogic.ProduktDataAccess.Get((int) vPosition.ProduktID);
                        }
                        else
                        {
                            vProdukt = AppData.ProduktList.FirstOrDefault(pX => pX.Status != (int)DokumentStatus.Deleted && pX.Name == vPosition.Name);
                        }

                        if (vProdukt != null)
                        {
                            // Only differing prices count. Example: position 10.00 and product
                            // 12.00 add a line showing contract, article, 10.00 and 12.00, plus
                            // the pair (position, product).
                            if (vProdukt.Preis != vPosition.Preis)
                            {
                                vDoIt = true;
                                vMessageBoxText += string.Format(
                                    AppSettingsRes.Agreement + ": {0}, " + VertragWindowRes.Artikel +
                                    ": {1}, " + VertragWindowRes.AlterPreis +
                                    ": {2:n2}, " + VertragWindowRes.NeuerPreis +
                                    ": {3:n2}",
                                    vVertragViewItem.Name, vProdukt.Name, vPosition.Preis,
                                    vProdukt.Preis);
                                
                                vMessageBoxText += Environment.NewLine;
                                vChangedPreise.Add(
                                    new KeyValuePair<VertragsPositionViewItem, Produkt>(vPosition,
                                        vProdukt));
                                vIsOpen = true;
                            }
                        }
                    }
                    
                    if (vIsOpen)
                    {
                        vUpdatedItems.Add(vVertragViewItem);
                        vIsOpen = false;
                    }
                }

                // Without any difference no question is shown and nothing is written.
                if (vDoIt && MessageBox.ShowQuestion(vMessageBoxText,
                    VertragWindowRes.PeiseAnpassen, "") == MessageBoxResult.Yes)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    VertragsDal.UpdateVertragsPositions(vChangedPreise);
                    // Positions of the changed contracts are reloaded so their view items carry
                    // the new prices before the list is rebound.
                    VertragsDal.ReloadPositionsForVertags(vUpdatedItems);

                    var vCurrentItem = GetCurrentItem();
                    await DataBind(vCurrentItem);
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnAngeboteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DoVerrechnen(DokumentTyp.Angebot, ControlType.AngeboteControl, VertragWindowRes.EsSindKeinePositionZumAngebotErstellenVorhanden, VertragWindowRes.AngebotEWurdeNErfolgreichErstellt, VertragWindowRes.AngebotEErstellt, VertragWindowRes.WollenSieZurAngebotEÖffnen, false);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Saves the layouts through CanLeaveOrClose, then asks the host to show the start screen.
        /// </summary>
        private void NavigateHome()
        {
            if (CanLeaveOrClose())
            {
                var vEvent = new ShowEventsArgs
                {
                    ControlType = ControlType.StartControl,
                    RoutedEvent = LoadControl,
                };
                RaiseEvent(vEvent);
            }
        }

        /// <summary>
        /// Always allows leaving; its only effect is saving layouts and user settings.
        /// </summary>
        private bool CanLeaveOrClose()
        {
            SaveLayout();
            return true;
        }

        private VertragViewItem GetCurrentItem()
        {
            return _view.CurrentItem as VertragViewItem;
        }

        private List<VertragViewItem> GetSelectedItems()
        {
            // Ordered by contract number, so confirmations and calculations follow that order;
            // contracts without a number sort first.
            return mainDataGrid.SelectedItems.Cast<VertragViewItem>().OrderBy(pX => pX.Nummer).ToList();
        }

        private VertragsPositionViewItem GetCurrentBuchungItem()
        {
            return mainDataGridBuchung.CurrentItem as VertragsPositionViewItem;
        }

        /// <summary>
        /// Turns billing rows into document positions numbered from 1 in list order, so the
        /// caller's ordering decides the position order.
        /// </summary>
        private static void SetPositions(List<VertragsPositionViewItem> pPositions, Dokument pDokument)
        {
            for (int i = 0; i < pPositions.Count(); i++)
            {
                var vItem = pPositions.ToList()[i];
                // Each position is created for the document with its 1-based index; it is added to
                // pDokument.Position only at the end of this iteration.
                var vPosition = PositionDal.Create(pDokument, i + 1, null, null, true);

                try
                {
                    // The configured format gets {0} as the name and {1} as the period. If
                    // string.Format throws on it, the name and period are joined with a space
                    // instead; the description below works the same way.
                    vPosition.Name = string.Format(AppSettings.LeistungszeitraumFormat, vItem.Name, vItem.Leistungszeitraum);
                }
                catch (Exception)
                {
                    vPosition.Name = vItem.Name + " " + vItem.Leistungszeitraum;
                }

                try
                {
                    vPosition.Beschreibung = string.Format(AppSettings.LeistungszeitraumFormatBeschreibung, vItem.Beschreibung, vItem.Leistungszeitraum);
                }
                catch (Exception)
                {
                    vPosition.Beschreibung = vItem.Beschreibung + " " + vItem.Leistungszeitraum;
                }

                vPosition.Menge = vItem.Menge;
                vPosition.Ustprozent = vItem.Ustprozent;

                // A document flagged KeineUSt gets 0 % VAT on every position, whatever the
                // contract position holds.
                if (pDokument.KeineUSt != null && pDokument.KeineUSt.Value)
                {
                    vPosition.Ustprozent = 0;
                }
                
                // The contract price goes into the gross or the net field, depending on the global
                // setting; RenewPreise below then works out the other values from it.
                if (AppSettings.PreiseSindBrutto)
                {
                    vPosition.IstPreisBrutto = true;
                    vPosition.Brutto = vItem.Preis;
                }
                else
                {
                    vPosition.IstPreisBrutto = false;
                    vPosition.Netto = vItem.Preis;
                }

                // The period text is also stored as the position's category.
                vPosition.Kategorie = vItem.Leistungszeitraum;
                vPosition.ProduktID = vItem.ProduktID;
                vPosition.PositionIndex = vPosition.Index.ToString();
                vPosition.RenewPreise();
                
                // A linked product supplies the unit and the free and Zf fields; positions without
                // a product keep what PositionDal.Create gave them.
                if (vPosition.ProduktID != null)
                {
                    Produkt vProdukt = DataAccessLogic.ProduktDataAccess.Get((int) vPosition.ProduktID);
                    if (vProdukt != null)
                    {
                        vPosition.Einheit = vProdukt.Einheit;
                        PositionDal.CopyFreeFieldsFromProdukt(vPosition, vProdukt);
                        PositionDal.CopyZfFieldsFromProdukt(vPosition, vProdukt);
                    }
                }

                // UpdateWithLager runs per position with the document type, before the position is
                // added to the document.
                PositionDal.UpdateWithLager(vPosition, pDokument.DokumentTyp, true);
                
                pDokument.Position.Add(vPosition);
            }
        }

        /// <summary>
        /// Fills the billing grid with one row per position of each selected active contract and
        /// each period due up to the chosen date, or today if none is set. The billing method
        /// decides how periods are stepped. Each row's date is what DoVerrechnen later stores as
        /// the billed-up-to date.
        /// </summary>
        private void Kalkulieren()
        {
            _buchungList.Clear();
            // The old billing selection is cleared too, so no stale rows stay selected after the
            // list is rebuilt.
            mainDataGridBuchung.SelectedItems.Clear();

            var vTestItems = GetSelectedItems().Where(pX => pX.Status == VertragStatus.Aktiv);

            foreach (var vVertrag in vTestItems)
            {
                // Per contract, the start is VonDatum or the chosen date and the end is BisDatum
                // or the chosen date. Stepping begins at VerrechnetBis or the start, and all three
                // are cut to the date part.
                var vDate = (deVerrechnungsDatum.EditValue as DateTime?) ?? DateTime.Now.Date;
                var vVonDatum = (vVertrag.VonDatum ?? vDate).Date;
                // Contracts starting after the chosen date have nothing due yet.
                if (vVonDatum > vDate)
                {
                    continue;
                }
                var vDatumBis = (vVertrag.BisDatum ?? vDate).Date;
                var vVerrechnetBis = (vVertrag.VerrechnetBis ?? vVonDatum).Date;

                // Contracts already billed up to or past the chosen date, or up to or past their
                // end date, are skipped.
                if (vVertrag.VerrechnetBis != null && (vVertrag.VerrechnetBis >= vDate))
                {
                    continue;
                }

                if (vVertrag.VerrechnetBis != null && vVertrag.BisDatum != null &&
                    (vVertrag.VerrechnetBis >= vVertrag.BisDatum))
                {
                    continue;
                }

                switch (vVertrag.VerrechnungsTyp)
                {
                    // Monthly, billed after the month: a month is listed only if it lies before
                    // the chosen date's month. Example: VonDatum 15 Jan, VerrechnetBis empty and
                    // date 10 Apr give Jan, Feb and Mar; the loop then stops because 15 Apr is
                    // past the date.
                    case VertragAbbrechnungStatus.Monatsende:
                        {
                            var vStartdate = vVerrechnetBis;

                            while (vStartdate <= vDate && vStartdate <= vDatumBis)
                            {
                                if (vStartdate.Year < vDate.Year ||
                                    (vStartdate.Year == vDate.Year && vStartdate.Month < vDate.Month))
                                {
                                    // Nothing is listed once VerrechnetBis falls in the chosen
                                    // date's month or later.
                                    if (vVertrag.VerrechnetBis == null ||
                                        vVertrag.VerrechnetBis.Value.Year < vDate.Year ||
                                        (vVertrag.VerrechnetBis.Value.Year == vDate.Year &&
                                         vVertrag.VerrechnetBis.Value.Month < vDate.Month))
                                    {
                                        AddItems(vVertrag, vStartdate.ToNullString("Y"), vStartdate);
                                    }
                                }

                                vStartdate = vStartdate.AddMonths(1);
                            }
                            break;
                        }
                    // Monthly, billed in advance: every month up to and including the chosen
                    // date's month, with no check against the end date. Example: from 1 Jan with
                    // date 10 Mar this gives Jan, Feb and Mar. With VerrechnetBis 1 Feb only Mar
                    // is listed, since a month must lie after VerrechnetBis.
                    case VertragAbbrechnungStatus.Monatsbeginn:
                        {
                            var vMinimumVonDatum = vVerrechnetBis;

                            while (vMinimumVonDatum.Year < vDate.Year ||
                                   ((vMinimumVonDatum.Year == vDate.Year) &&
                                    (vMinimumVonDatum.Month <= vDate.Month)))
                            {
                                if (vVertrag.VerrechnetBis == null ||
                                    vMinimumVonDatum > vVertrag.VerrechnetBis)
                                {
                                    AddItems(vVertrag, vMinimumVonDatum.ToNullString("Y"),
                                        vMinimumVonDatum);
                                }

                                vMinimumVonDatum = vMinimumVonDatum.AddMonths(1);
                            }
                            break;
                        }
                    // Yearly, billed after the year: steps in whole years from VonDatum and lists
                    // a year only if it ends by the end date. Example: from 1 Mar 2022, with no
                    // BisDatum and date 10 Apr 2024, the years starting 2022 and 2023 are listed.
                    // The 2024 year would end after the end, which defaults to the chosen date.
                    case VertragAbbrechnungStatus.Jahresende:
                        {
                            var vStartDate = vVertrag.VonDatum ?? vDate;
                            while (vStartDate <= vDate && vStartDate.AddYears(1) <= vDatumBis)
                            {
                                var vTmp = vStartDate;
                                vStartDate = vStartDate.AddYears(1);
                                // The title runs from the period start to the day before the next
                                // start; the row's date is the next start.
                                var vTitle = string.Format("{0:d} - {1:d}", vTmp, vStartDate.AddDays(-1));

                                if (vVertrag.VerrechnetBis == null ||
                                    vStartDate > vVertrag.VerrechnetBis)
                                {
                                    AddItems(vVertrag, vTitle, vStartDate);
                                }
                            }
                            break;
                        }
                    // Yearly, billed in advance: also lists the year that starts on or before the
                    // chosen date. The same example gives the years starting 2022, 2023 and 2024.
                    case VertragAbbrechnungStatus.Jahresbeginn:
                    {
                        var vStartDate = vVertrag.VonDatum ?? vDate;
                        while (vStartDate <= vDate && vStartDate < vDatumBis)
                        {
                            var vTmp = vStartDate;
                            vStartDate = vStartDate.AddYears(1);
                            var vTitle = string.Format("{0:d} - {1:d}", vTmp, vStartDate.AddDays(-1));

                            if (vVertrag.VerrechnetBis == null ||
                                vStartDate > vVertrag.VerrechnetBis)
                            {
                                AddItems(vVertrag, vTitle, vStartDate);
                            }
                        }
                        break;
                    }
                    // Adds a single row titled Vertragsende when the stepping date has reached the
                    // end date. Contracts billed up to their end were skipped earlier, so this is
                    // met when VerrechnetBis is empty and the start is on or after the end.
                    // Example: an open-ended contract starting on the chosen date, whose end
                    // defaults to that date.
                    case VertragAbbrechnungStatus.Vertragsende:
                        if (vVerrechnetBis >= vDatumBis)
                        {
                        AddItems(vVertrag, VertragWindowRes.Vertragsende, vVerrechnetBis);
                    }
                        break;
                    // Adds a single row titled Vertragsbeginn, dated at the stepping date,
                    // while VerrechnetBis is empty and that date is not before the start. With
                    // VerrechnetBis empty it equals the start, so an unbilled contract always gets this row.
                    case VertragAbbrechnungStatus.Vertragbeginn:
                        if (vVertrag.VerrechnetBis == null && vVerrechnetBis >= vVonDatum)
                        {
                        AddItems(vVertrag, VertragWindowRes.Vertragsbeginn, vVerrechnetBis);
                    }
                        break;
                    // Custom interval: each step adds one Interval of IntervalTyp via
                    // WiederholungDal.AddInterval. A period ends the day before the next start,
                    // which is also the row's date, and it is listed when that end is after
                    // VerrechnetBis.
                    case VertragAbbrechnungStatus.Individuell:
                        var vStartDateIndividual = vVertrag.VonDatum ?? vDate;
                        while (vStartDateIndividual <= vDate && vStartDateIndividual <= vDatumBis)
                        {
                            var vTmp = vStartDateIndividual;

                            vStartDateIndividual =
                                WiederholungDal.AddInterval(1, vStartDateIndividual, vVertrag.IntervalTyp,
                                    vVertrag.Interval);
                            var vTitle = string.Format("{0:d} - {1:d}", vTmp, vStartDateIndividual.AddDays(-1));

                            if (vVertrag.VerrechnetBis == null ||
                                (vVertrag.VerrechnetBis != null &&
                                 vStartDateIndividual.AddDays(-1) > vVertrag.VerrechnetBis))
                            {
                                AddItems(vVertrag, vTitle, vStartDateIndividual.AddDays(-1));
                            }
                        }
                        break;
                    case VertragAbbrechnungStatus.IndividuellEnde:
                        // Works like Individuell, but a period is listed only when it ends before
                        // the chosen date. vStartDateIndividual is the variable declared in the
                        // case above, since all sections of a switch share one scope.
                        vStartDateIndividual = vVertrag.VonDatum ?? vDate;

                        while (vStartDateIndividual <= vDate && vStartDateIndividual <= vDatumBis)
                        {
                            var vTmp = vStartDateIndividual;

                            vStartDateIndividual =
                                WiederholungDal.AddInterval(1, vStartDateIndividual, vVertrag.IntervalTyp,
                                    vVertrag.Interval);
                            var vTitle = string.Format("{0:d} - {1:d}", vTmp, vStartDateIndividual.AddDays(-1));

                            if (vVertrag.VerrechnetBis == null ||
                                (vVertrag.VerrechnetBis != null &&
                                 vStartDateIndividual.AddDays(-1) > vVertrag.VerrechnetBis))
                            {
                                if (vStartDateIndividual.AddDays(-1) < vDate)
                                {
                                    AddItems(vVertrag, vTitle, vStartDateIndividual.AddDays(-1));
                                }
                            }
                        }

                        break;
                }
            }

            // A single notification after all contracts are processed refreshes the billing grid.
            _buchungList.RaiseCollectionChanged();
        }

        /// <summary>
        /// Adds one billing row per contract position for one period. ID is the contract position's
        /// ID, so the same ID appears once per period. VertragItem gives the grid's VertragItem
        /// columns access to the contract's fields.
        /// </summary>
        private void AddItems(VertragViewItem pVertrag, string pLeistungszeitraum, DateTime? pLeistungszeitraumDate)
        {
            foreach (var vPosition in pVertrag.VertragsPosition)
            {
                var vItem = new VertragsPositionViewItem
                {
                    Beschreibung = vPosition.Beschreibung,
                    Preis = vPosition.Preis,
                    ID = vPosition.ID,
                    KundeID = pVertrag.KundeId,
                    Kunde = pVertrag.Kunde,
                    Menge = vPosition.Menge,
                    Name = vPosition.Name,
                    ProduktID = vPosition.ProduktID,
                    SortId = vPosition.SortId,
                    Ustprozent = vPosition.Ustprozent,
                    Vertrag = pVertrag.Name,
                    VertragID = pVertrag.ID,
                    Leistungszeitraum = pLeistungszeitraum,
                    LeistungszeitraumDate = pLeistungszeitraumDate,
                    VertragItem = pVertrag
                };
                _buchungList.Add(vItem);
            }
        }

        /// <summary>
        /// Creates one document per group of selected billing rows and returns their names, one per
        /// line.
        /// </summary>
        private async Task<string> CreateDokument(DokumentTyp pDokumentTyp, List<VertragsPositionViewItem> pSelectedItems, List<VertragViewItem> pVertrage = null)
        {
            string vDokNameList = String.Empty;

            // Rows are joined to the selected contracts by contract ID, which drops rows of
            // unselected contracts, then grouped by customer and every header field. Example: two
            // contracts of one customer with equal references and texts yield one document, while
            // a different Kundenreferenz yields two. Join and GroupBy keep input order, so
            // positions keep the billing order.
            foreach (var vGrouped in pSelectedItems.Join(pVertrage, (pos) => pos.VertragID, (vertrag) => vertrag.ID, (pos, vertrag) => new
                {
                    pos, vertrag
                }).GroupBy(a => new
                {
                    a.pos.KundeID,
                    a.vertrag.Objekt, 
                    a.vertrag.Kundenreferenz,
                    a.vertrag.Referenz,
                    a.vertrag.ExtratextID,
                    a.vertrag.Zahlungsbedingungen,
                    a.vertrag.LeitwegId,
                    a.vertrag.Projektnummer,
                    a.vertrag.Auftragsnummer,
                    a.vertrag.Vertragsnummer,
                    a.vertrag.Vergabenummer,
                    a.vertrag.IncludeNote,
                    a.vertrag.KopftextID,
                    a.vertrag.HaupttextID,
                    a.vertrag.SchlusstextID,
                }, a => a.pos).Select(pGroup => new
                {
                    pGroup.Key,
                    VertragsPositionViewItems = pGroup.ToList()
                }).ToList())
            {
                var vDoks = vGrouped.Key;
                
                // CreatePhysical creates the document of the requested type; its name is collected
                // for the final message.
                var vItem = DokumentDal.CreatePhysical(pDokumentTyp);

                vDokNameList += vItem?.Name + Environment.NewLine;
                // Customer data comes from the cached customer list, looked up by the group's
                // customer ID.
                DokumentDal.InsertKundeValuesToDokument(AppData.KundeList?.GetById(vDoks?.KundeID), vItem);
            
                SetPositions(vGrouped?.VertragsPositionViewItems, vItem);

                // Totals are calculated once all positions are in.
                vItem.Calc(true);

                // Text IDs are set only when the contracts carry them; otherwise the document
                // keeps what it was created with.
                if (vDoks.ExtratextID != null)
                {
                    vItem.ExtratextID = vDoks.ExtratextID.Value;
                }

                if (vDoks.KopftextID != null)
                {
                    vItem.KopftextID = vDoks.KopftextID.Value;
                }

                if (vDoks.HaupttextID != null)
                {
                    vItem.HaupttextID = vDoks.HaupttextID.Value;
                }

                if (vDoks.SchlusstextID != null)
                {
                    vItem.SchlusstextID = vDoks.SchlusstextID.Value;
                }
                
                // Reference and Zf fields are copied as they are, including empty values.
                vItem.Kundenreferenz = vDoks.Kundenreferenz;
                vItem.Referenz = vDoks.Referenz;
                vItem.ZfObjektkennung = vDoks.Objekt;
                vItem.ZfZahlungsbedingungen = vDoks.Zahlungsbedingungen;
                
                vItem.ZfLeitwegId = vDoks.LeitwegId;
                vItem.ZfProjektnummer = vDoks.Projektnummer;
                vItem.ZfAuftragsnummer = vDoks.Auftragsnummer;
                vItem.ZfVertragsnummer = vDoks.Vertragsnummer;
                vItem.ZfVergabenummer = vDoks.Vergabenummer;
                vItem.ZfIncludeNote = vDoks.IncludeNote;
                
                // Each document is saved on its own; the caches are refreshed once, after the
                // loop.
                DokumentDal.Update(vItem);
            }

            await AppData.RefreshAll();

            return vDokNameList;
        }

        /// <summary>
        /// Returns the selected billing rows ordered by period date, then SortId. With no selection
        /// it returns the current row alone, or an empty list if there is none.
        /// </summary>
        private List<VertragsPositionViewItem> GetSelectedBuchungItems()
        {
            var vResult = mainDataGridBuchung.SelectedItems.Cast<VertragsPositionViewItem>().ToList();

            // wenn keine items in den grid selected wurden, nur den currentrow nehmen
            if (vResult.Count == 0)
            {
                var vReturn = new List<VertragsPositionViewItem>();
                var vCurrent = GetCurrentBuchungItem();
                if (vCurrent != null)
                {
                    vReturn.Add(vCurrent);
                }

                return vReturn;
            }
            
            // This ordering decides the position order in the created documents.
            return vResult.OrderBy(x => x.LeistungszeitraumDate.Value).ThenBy(x => x.SortId).ToList();
        }

        public void SaveLayout()
        {
            // Grid layouts are written only when the user setting allows it; user settings are
            // saved in every case.
            if (UserSettings.SaveLayout)
            {
                mainDataGrid.SaveLayoutToXml(Extensions.GetSettingsPath(VertragUserControlGridLayout));
                mainDataGridBuchung.SaveLayoutToXml(Extensions.GetSettingsPath(VertragUserControlBuchungGridLayout));
            }
            UserSettings.Save();
        }

        private void RestoreLayout()
        {
            // Each grid layout is restored only if its file exists, so a first start keeps the
            // layout from the markup.
            if (UserSettings.RestoreLayout)
            {
                if (File.Exists(Extensions.GetSettingsPath(VertragUserControlGridLayout)))
                {
                    mainDataGrid.RestoreLayoutFromXml(Extensions.GetSettingsPath(VertragUserControlGridLayout));
                }
                if (File.Exists(Extensions.GetSettingsPath(VertragUserControlBuchungGridLayout)))
                {
                    mainDataGridBuchung.RestoreLayoutFromXml(Extensions.GetSettingsPath(VertragUserControlBuchungGridLayout));
                }
            }
        }

        #region Search

        /// <summary>
        /// Reloads the list with the current search text, keeping the selection; the flag picks the
        /// normal list or the recycle bin.
        /// </summary>
        private async Task SearchInContext(bool pShowRecycleBin = false)
        {
            await DataBindAndSetSelectedItems(null, pShowRecycleBin);
        }

        private async void TbSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            // Whether the recycle panel is visible decides which list the search runs on.
            await SearchInContext(RecyclePanel.Visibility == Visibility.Visible);
        }

        private void BtnSearchClick(object pSender, RoutedEventArgs pE)
        {
            tbSearch.Text = string.Empty;
        }

        #endregion

        #region Recycle

        private async void BtnRecycleBinClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opening the bin changes the home tab caption to GoBack, swaps the action bars
                // and reloads the list with deleted contracts.
                Home.Caption = AppSettingsRes.GoBack;
                BtnDefaultPanel.Visibility = Visibility.Collapsed;
                RecyclePanel.Visibility = Visibility.Visible;
                _showRecycleBin = true;

                await SearchInContext(_showRecycleBin);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private async void BtnCloseRecycleBinClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // CloseRecycleBin clears the flag first, so the reload shows the normal list.
                CloseRecycleBin();
                Home.Caption = AppSettingsRes.Hauptmenü;
                await SearchInContext(_showRecycleBin);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Only the panels and the flag are reset; callers restore the home tab caption.
        /// </summary>
        private void CloseRecycleBin()
        {
            BtnDefaultPanel.Visibility = Visibility.Visible;
            RecyclePanel.Visibility = Visibility.Collapsed;
            _showRecycleBin = false;
        }

        #endregion

        /// <summary>
        /// Asks for confirmation listing the selected contracts, then removes them for good.
        /// Afterwards it reloads, resets the next contract number and keeps a nearby row current.
        /// The selection is read again here.
        /// </summary>
        private async Task DeletePhysically(VertragViewItem[] pSelectedItems)
        {
            try
            {
                var vSelectedItems = GetSelectedItems().ToArray();

                if (vSelectedItems.Length == 0)
                {
                    return;
                }

                var vText = AppSettingsRes.AreYouSure + Environment.NewLine + Environment.NewLine;

                // Long selections are shortened: with a limit of 5 and 8 contracts, the text shows
                // names 1 to 4, "...", name 8 and the total 8.
                if (vSelectedItems.Length > AppSettings.MaxDokumentInQuestionBox)
                {
                    for (int i = 0; i < AppSettings.MaxDokumentInQuestionBox - 1; i++)
                    {
                        var vRow = vSelectedItems[i];
                        vText += vRow.Name + "\n";
                    }
                    vText += "...\n";
                    vText += vSelectedItems[vSelectedItems.Length - 1].Name + "\n\n";
                    vText += DokumentUserControlResource.Overall + vSelectedItems.Length;
                }
                else
                {
                    foreach (var vRow in vSelectedItems)
                    {
                        vText += vRow.Name + "\n";
                    }
                }

                vText += "\n" + DokumentUserControlResource.Delete;

                if (MessageBox.ShowQuestion(vText, VertragWindowRes.VerträgeELöschen) != MessageBoxResult.Yes)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                // The first selected row handle is remembered so a nearby row can become current
                // once the rows are gone.
                var vInvoiceTableRowHandles = mainDataGrid.GetSelectedRowHandles();
                int vRowHandle = 0;
                if (vInvoiceTableRowHandles.Any())
                {
                    vRowHandle = vInvoiceTableRowHandles[0];
                }

                foreach (var vItem in vSelectedItems)
                {
                    await VertragsDal.DeletePhysicallyAsync(vItem);
                }

                // This reload uses the normal list, so the next number below comes from contracts
                // not in the bin; the click handler reloads the bin afterwards.
                await DataBindAndSetSelectedItems();

                var vAlleVertraege = await VertragsDal.Search(string.Empty, false);
                if (vAlleVertraege != null && vAlleVertraege.Count > 0)
                {
                    // The next contract number is the highest remaining number plus one, with a
                    // missing number counting as 0; 4, 9 and none give 10. An empty list restarts
                    // at 1, and only numbers are saved.
                    AppSettings.VertragsNummer = vAlleVertraege.Max(pX => pX.Nummer.GetValueOrDefault(0)) + 1;
                }
                else
                {
                    AppSettings.VertragsNummer = 1;
                }
                AppSettings.Save(null, true);

                // The remembered handle is clamped to the remaining rows; handle 7 with 5 rows
                // left becomes 4.
                vRowHandle = Math.Max(Math.Min(vRowHandle, _view.Cast<VertragViewItem>().Count() - 1), 0);

                mainDataGrid.CurrentItem = mainDataGrid.GetRow(vRowHandle);
            }
            catch (Exception pEx)
            {
                // Errors are passed to HandleException; no message box is shown here.
                Common.HandleException(pEx, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Same flow as DeletePhysically, but it calls VertragsDal.Delete on the normal list and
        /// confirms with the ToDelete text.
        /// </summary>
        private async Task Delete(VertragViewItem[] pSelectedItems)
        {
            try
            {
                var vSelectedItems = GetSelectedItems().ToArray();

                if (vSelectedItems.Length == 0)
                {
                    return;
                }

                var vText = AppSettingsRes.AreYouSure + Environment.NewLine + Environment.NewLine;

                if (vSelectedItems.Length > AppSettings.MaxDokumentInQuestionBox)
                {
                    for (int i = 0; i < AppSettings.MaxDokumentInQuestionBox - 1; i++)
                    {
                        var vRow = vSelectedItems[i];
                        vText += vRow.Name + "\n";
                    }
                    vText += "...\n";
                    vText += vSelectedItems[vSelectedItems.Length - 1].Name + "\n\n";
                    vText += DokumentUserControlResource.Overall + vSelectedItems.Length;
                }
                else
                {
                    foreach (var vRow in vSelectedItems)
                    {
                        vText += vRow.Name + "\n";
                    }
                }

                vText += "\n" + AppSettingsRes.ToDelete;

                if (MessageBox.ShowQuestion(vText, VertragWindowRes.VerträgeELöschen) != MessageBoxResult.Yes)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                var vInvoiceTableRowHandles = mainDataGrid.GetSelectedRowHandles();
                int vRowHandle = 0;
                if (vInvoiceTableRowHandles.Any())
                {
                    vRowHandle = vInvoiceTableRowHandles[0];
                }

                foreach (var vItem in vSelectedItems)
                {
                    await VertragsDal.Delete(vItem);
                }

                await DataBindAndSetSelectedItems();

                // As in DeletePhysically, the next number comes from all contracts outside the
                // bin, whatever the search text.
                var vAlleVertraege = await VertragsDal.Search(string.Empty, false);
                if (vAlleVertraege != null && vAlleVertraege.Count > 0)
                {
                    AppSettings.VertragsNummer = vAlleVertraege.Max(pX => pX.Nummer.GetValueOrDefault(0)) + 1;
                }
                else
                {
                    AppSettings.VertragsNummer = 1;
                }
                AppSettings.Save(null, true);

                vRowHandle = Math.Max(Math.Min(vRowHandle, _view.Cast<VertragViewItem>().Count() - 1), 0);

                mainDataGrid.CurrentItem = mainDataGrid.GetRow(vRowHandle);
            }
            catch (Exception pEx)
            {
                Common.HandleException(pEx, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnDeletePhysicallyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Deletes for good, then reloads the bin so it stays open.
                var vSelectedItems = GetSelectedItems().ToArray();

                await DeletePhysically(vSelectedItems);
                await SearchInContext(true);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private async void BtnDeleteClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // After deleting, the normal list is reloaded.
                var vSelectedItems = GetSelectedItems().ToArray();

                await Delete(vSelectedItems);
                await SearchInContext(false);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Restores the given contracts; a null or empty array does nothing. The selection is
        /// cleared afterwards, so the reload that follows starts unselected.
        /// </summary>
        private async Task RestoreAsync(VertragViewItem[] pSelectedItems)
        {
            try
            {
                if (pSelectedItems == null || pSelectedItems.Length == 0)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                Common.Dbg("Start Restore");
                await VertragsDal.RestoreAsync(pSelectedItems);
                Common.Dbg("End restore");
                mainDataGrid.UnselectAll();
            }
            catch (Exception pEx)
            {
                Common.HandleException(pEx, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnRestoreClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Restores, then reloads the bin so it stays open.
                var vSelectedItems = GetSelectedItems().ToArray();

                await RestoreAsync(vSelectedItems);
                await SearchInContext(true);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private async void BbRk2_OnItemClick(object pSender, RoutedEventArgs pRoutedEventArgs)
        {
            try
            {
                // Invoice type 2 follows the invoice flow, advancing billed-up-to dates too, and
                // opens its own screen.
                await DoVerrechnen(DokumentTyp.Rechnung2, ControlType.Rechnungen2Control, AppSettingsRes.EsSindKeinePositionZumRechnungErstellenVorhanden, VertragWindowRes.RechnungEnWurdeNErfolgreichErstellt, VertragWindowRes.RechnungEnErstellt, VertragWindowRes.WollenSieZurRechnungEnÖffnen);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        
        private async void BbRk3_OnItemClick(object sender, RoutedEventArgs pRoutedEventArgs)
        {
            try
            {
                // Invoice type 3, same flow as invoices, with its own document type and target
                // screen.
                await DoVerrechnen(DokumentTyp.Rechnung3, ControlType.Rechnungen3Control, AppSettingsRes.EsSindKeinePositionZumRechnungErstellenVorhanden, VertragWindowRes.RechnungEnWurdeNErfolgreichErstellt, VertragWindowRes.RechnungEnErstellt, VertragWindowRes.WollenSieZurRechnungEnÖffnen);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        
        private async void BbRk4_OnItemClick(object sender, RoutedEventArgs pRoutedEventArgs)
        {
            try
            {
                // Invoice type 4, same flow as invoices, with its own document type and target
                // screen.
                await DoVerrechnen(DokumentTyp.Rechnung4, ControlType.Rechnungen4Control, AppSettingsRes.EsSindKeinePositionZumRechnungErstellenVorhanden, VertragWindowRes.RechnungEnWurdeNErfolgreichErstellt, VertragWindowRes.RechnungEnErstellt, VertragWindowRes.WollenSieZurRechnungEnÖffnen);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
