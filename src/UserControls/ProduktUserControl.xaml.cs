/*
 * Runs the product screen. One ListCollectionView over a single product list is the DataContext,
 * so the overview grid, the details list and the print list box all show the same rows and share
 * one current item. Every reload goes through RefreshView and SearchProduktInContext: they empty
 * the list, run the search on a worker thread, reload the list and re-apply the grid selection,
 * which is remembered by product ID. Edit events set a dirty flag, and new, copy, tab switches and
 * navigation ask the user to save before they move away from the current product. Bulk VAT and
 * price changes, exports, deletion and restore act on the selected grid rows, or on the current
 * product when none are selected. Init must run before any other member, because it creates the
 * view that almost every method uses.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Import;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.Reports.EventArgsHelpers;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;
using SelteFen.DAL.ViewItems;
using SelteFen.SubControls;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MessageBox = SelteFen.Windows.MessageBox;
using AppSettings = SelteFen.AppDataSettings.Localization.AppSettings;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for ProdukteUserControl.xaml
    /// </summary>
    public partial class ProduktUserControl : UserControl
    {
        #region IHaveRecycleBin

        /// <summary>
        /// Passed to the product search, so while it is true the overview lists recycle-bin
        /// products. BtnRecycleBinClick sets it and CloseRecycleBin clears it.
        /// </summary>
        private                bool _showRecycleBin;
        public bool IsRecycleBinActive => _showRecycleBin;

        #endregion

        #region Private Felder

        /// <summary>
        /// Guards the one-time setup in Init. It also makes PanelsDocumentGroupSelectedItemChanged
        /// ignore tab switches that fire before the view exists.
        /// </summary>
        private bool _isInit;
        /// <summary>
        /// Set by MarkAsDirtyEditValueChanged when the user edits a field. A save, a reload or a
        /// declined save prompt clears it. ViewCurrentChanging, AskSaveIfDirty and
        /// CanLeaveOrCloseAsync read it to decide whether to ask about unsaved changes.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// File names that GetSettingsPath turns into full paths. This one holds the details dock
        /// layout and the next one holds the grid layout; SaveLayout writes them and RestoreLayout
        /// reads them.
        /// </summary>
        public const string                                 ProduktPageSettingsK = "ProduktPageSettingsK.xml";
        public const string ProduktGridSettingsK = "ProduktGridSettingsK.xml";
        /// <summary>
        /// The only backing store for the view. Load replaces its whole contents, so every refresh
        /// swaps in a new search result and does not merge it with the old rows.
        /// </summary>
        private readonly SolmeRelList<Produkt> _produktList = new SolmeRelList<Produkt>();
        /// <summary>
        /// Created once in Init. Its current item is the product shown in the details editor, and
        /// its CurrentChanging and CurrentChanged handlers run the save prompt and reload the
        /// editor's side lists.
        /// </summary>
        private          ListCollectionView                 _view;
        /// <summary>
        /// Keeps the last non-null arguments passed to Init. BtnBackToSenderClick reads its
        /// CallingControl and CallingId to route back to the screen that opened this one.
        /// </summary>
        private          ShowEventsArgs                     _callingArgs;

        /// <summary>
        /// True only for the single refresh started by BtnMeldeschwelleClick; the flag is passed to
        /// the product search as one of its filters.
        /// </summary>
        private bool   _isMeldeschwelleClicked;
        /// <summary>
        /// Search text last taken from the overview search box. SearchProduktInContext reads it,
        /// and ClearSearchFilters resets it to empty.
        /// </summary>
        private string _searchString;
        /// <summary>
        /// Counts started searches, so only the result of the newest one is loaded.
        /// </summary>
        private int    _searchVersion;
        /// <summary>
        /// True when the loaded list is narrowed by search text, the threshold or the recycle bin.
        /// </summary>
        private bool   _isListFiltered;

        private static SaveFileDialog _sfd       = new SaveFileDialog { Title = ProduktResource.BitteWählenSieDenNameDerGeizhalsDatei, Filter = $"csv |*.csv|{AppSettings.AlleDateien}|*.*", FileName = "Produkt-Geizhals" };
        /// <summary>
        /// One dialog instance is reused for every export, so a second export opens with the last
        /// chosen name and folder. The filter offers csv, xls and pdf, and BtnExportClick picks the
        /// format from the ending of the chosen file name.
        /// </summary>
        private readonly        SaveFileDialog _saveFileDialog = new SaveFileDialog { FileName = Helpers.GetFileNameDate(AppSettings.Product), Title = AppSettings.PleaseSelectTheExportFile, Filter = "Csv |*.csv|Excel |*.xls|Pdf |*.pdf" };

        #region Selektion

        /// <summary>
        /// Stores selected product IDs instead of grid row handles, because the handles change when
        /// the list is reloaded or sorted. MainDataGrid_OnSelectionChanged keeps the set up to date
        /// and RestoreSelection applies it again after each reload.
        /// </summary>
        private readonly HashSet<int> _selectedRowIds = new HashSet<int>();
        /// <summary>
        /// True while RestoreSelection sets the grid selection from code. It keeps the
        /// SelectionChanged handler from rewriting _selectedRowIds from the partial selection it
        /// sees during that step.
        /// </summary>
        private          bool         _stopCapturingSelection;

        #endregion

        #endregion

        #region Routed Event Handler

        /// <summary>
        /// A bubbling routed event that asks the hosting window to show another control. Every
        /// navigation here raises it with a ShowEventsArgs that names the target control and
        /// action.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent("LoadControl", RoutingStrategy.Bubble, typeof(ShowEventHandler), typeof(ProduktUserControl));

        #endregion

        #region c´tor

        public ProduktUserControl()
        {
            InitializeComponent();

            // When the control is unloaded in recycle-bin mode, the mode is closed, so the next
            // visit starts with the normal product list.
            Unloaded += ProduktUserControl_Unloaded;
        }

        private void ProduktUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (IsRecycleBinActive)
            {
                // The handler ignores both arguments, so nulls are enough. It also starts a reload
                // of the normal product list.
                BtnCloseRecycleBinClick(null, null);
            }
        }

        /// <summary>
        /// Runs after the view's current product changes and reloads the editor's supplier and
        /// attachment lists for it. SearchProduktInContext and SetCurrentItem move the current item
        /// to null first so that this handler always runs, even when the same product becomes
        /// current again.
        /// </summary>
        private async void ViewCurrentChanged(object sender, EventArgs e)
        {
            await produktEditControl?.ReloadLieferantenList();
            await produktEditControl?.ReloadAttachmentList();
        }

        /// <summary>
        /// Entry point that the host calls each time the screen is shown. It refreshes all cached
        /// application data, does the one-time setup on the first call, and then follows the
        /// requested action. A null pE, or an unknown action, shows the full list in the overview
        /// tab.
        /// </summary>
        public async Task Init(ShowEventsArgs pE)
        {
            await AppData.RefreshAll();

            //Die Argumente vom Aufrufer holen
            if (pE != null)
            {
                _callingArgs = pE;
            }

            if (!_isInit)
            {
                // Setting the view as DataContext is what binds the grid and both ProduktListBox
                // controls through ItemsSource="{Binding}", so they all share its current item.
                DataContext = _view = new ListCollectionView(_produktList);
                _view.CurrentChanging += ViewCurrentChanging;
                _view.CurrentChanged += ViewCurrentChanged;

                // Layouts are restored only on the first Init, so rearrangements the user makes
                // later are kept when the screen is shown again.
                RestoreLayout();

                dokVorschauDetails.RefreshEmail();

                _isInit = true;
            }

            // Assigned on every call, not only during setup, so the sort order is in place before
            // any of the reloads below run.
            _view.CustomSort = new ProduktSorter();

            _isDirty = false;

#pragma warning disable 4014
            if (pE != null)
            {
                switch (pE.Action)
                {
                    // Creates a new stored product and opens it in the Details tab; see
                    // CreateNewAsync.
                    case ControlAction.ActionNeu:
                        await CreateNewAsync();
                        break;

                    // Opens one product by ID. Filters are cleared first so the product is not
                    // hidden by an earlier search. It is fetched and refreshed in memory on a
                    // worker thread, then the list is reloaded with that ID made current. OpenId
                    // must have a value here, because .Value is read without a check.
                    case ControlAction.ActionOpen:
                        ShowTabDetails();
                        ClearSearchFilters();
                        Produkt vSelectedProdukt = null;
                        await Task.Run(() =>
                        {
                            vSelectedProdukt = ProduktDataAccess.Get(pE.OpenId.Value);
                            ProduktDataAccess.RefreshMemory(vSelectedProdukt);
                        });
                        await RefreshView(vSelectedProdukt.ID);
                        break;

                    // Return path from a customer picker. After the reload, the customer whose ID
                    // is OpenId is selected in the editor's customer search list, and the product
                    // whose ID is CallingId becomes current again and is scrolled into view.
                    case ControlAction.ActionBackWithSelectedKunde:
                        ShowTabDetails();
                        await RefreshView();
                        IEnumerable<Kunde> vSearchItems = produktEditControl.LBKundenSearch.ItemsSource as IEnumerable<Kunde>;
                        if (vSearchItems != null)
                        {
                            produktEditControl.LBKundenSearch.SelectedItem = vSearchItems.FirstOrDefault(pX => pX.ID == pE.OpenId);
                        }
                        SetCurrentItem(pE.CallingId);
                        detailsList.ScrollIntoView(detailsList.SelectedItem);
                        break;

                    default:
                        await ShowAll();
                        break;
                }
            }
            else
            {
                await ShowAll();
            }

            // Set after every Init, whichever branch ran above, so the edit control gets the flag
            // even on a plain reopen.
            produktEditControl.NeedKundeListReload = true;
#pragma warning restore 4014
        }

        #endregion

        #region Suche / Filter

        /// <summary>
        /// Clears every filter, switches to the overview tab (index 1) and reloads the full list.
        /// </summary>
        private async Task ShowAll()
        {
            ClearSearchFilters();
            ShowTabGrid();
            await RefreshView();
        }

        /// <summary>
        /// Resets the threshold flag, the grid filter, the grid sorting and the search text. The
        /// text-changed handler is unhooked while the box is cleared, because otherwise clearing it
        /// would start a reload of its own. Callers start their own reload afterwards.
        /// </summary>
        private void ClearSearchFilters()
        {
            _isMeldeschwelleClicked = false;

            mainDataGrid.FilterString = string.Empty;
            mainDataGrid.ClearSorting();
            tbSearchGrid.EditValueChanged -= TbSearchEditValueChanged;
            tbSearchGrid.Text = string.Empty;
            tbSearchGrid.EditValueChanged += TbSearchEditValueChanged;
            _searchString = tbSearchGrid.Text;
        }

        #region BtnAlleClick

        /// <summary>
        /// Shared by the "Alle" buttons on the overview tab and the Details tab. Both clear the
        /// filters and reload, and neither switches tab.
        /// </summary>
        private async void BtnSearchAlleClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ClearSearchFilters();

                await RefreshView();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #region BtnMeldeschwelleClick

        /// <summary>
        /// The flag is true only while this one reload runs, so the next reload from typing or from
        /// "Alle" lists products without the threshold filter again.
        /// </summary>
        private async void BtnMeldeschwelleClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                _isMeldeschwelleClicked = true;
                await RefreshView();
                _isMeldeschwelleClicked = false;
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        /// <summary>
        /// Core reload that every list refresh goes through. When pIdToSet is given, the product
        /// with that ID becomes current; when it is null, or that ID is not in the result, the
        /// rules below apply instead.
        /// </summary>
        private async Task SearchProduktInContext(int? pIdToSet)
        {
            Common.Dbg("SearchProduktInContext Start: " + _searchString);

            // Empties the list before the search starts, so the old rows are not shown while the
            // worker thread runs. The view's handlers are unhooked for this step, so emptying the
            // list neither asks to save nor reloads the editor's side lists.
            _view.CurrentChanging -= ViewCurrentChanging;
            _view.CurrentChanged -= ViewCurrentChanged;
            _produktList.Load(new List<Produkt>());
            _view.CurrentChanging += ViewCurrentChanging;
            _view.CurrentChanged += ViewCurrentChanged;
            IEnumerable<Produkt> vResult = null;
            // The search runs on the thread pool with the current text, the threshold flag and the
            // recycle-bin flag, so the user interface stays responsive. Only the result is handed
            // back to the UI thread.
            var vSearchVersion = ++_searchVersion;
            await Task.Run(() =>
            {
                vResult = Helpers.SearchInProdukte(_searchString, true, true, _isMeldeschwelleClicked, _showRecycleBin);
            });
            if (vSearchVersion != _searchVersion)
            {
                return;
            }
            _isListFiltered = !string.IsNullOrEmpty(_searchString) || _isMeldeschwelleClicked || _showRecycleBin;
            // The selection handler stays unhooked while the new rows load, because the grid
            // clears its selection on reload, and that would otherwise remove every ID from
            // _selectedRowIds.
            mainDataGrid.SelectionChanged -= MainDataGrid_OnSelectionChanged;

            _view.CurrentChanging -= ViewCurrentChanging;
            _view.CurrentChanged -= ViewCurrentChanged;
            _produktList.Load(vResult);
            _view.CurrentChanging += ViewCurrentChanging;
            _view.CurrentChanged += ViewCurrentChanged;
            mainDataGrid.SelectionChanged += MainDataGrid_OnSelectionChanged;
            // Selects again every reloaded row whose ID is still in _selectedRowIds. Rows that the
            // new search leaves out are not selected, but their IDs stay in the set.
            RestoreSelection();
            // The rows were just read from storage, so nothing in the editor counts as changed.
            _isDirty = false;

            // Moving to null first means the next move always changes the current item and raises
            // CurrentChanged, even when the same product ends up current. If pIdToSet is not
            // found, the current item stays null.
            _view.MoveCurrentTo(null);
            if (pIdToSet.HasValue)
            {
                SetCurrentItem(pIdToSet);
            }
            else
            {
                // With no ID requested, the first row becomes current. If the result is empty, no
                // product is current and GetCurrentItem returns null.
                _view.MoveCurrentToFirst();
            }

            Common.Dbg("SearchProduktInContext End");
        }

        #endregion

        #region RefreshView
        /// <summary>
        /// Shows the wait indicators, reloads, then hides the grid and list indicators. It leaves
        /// Mouse.OverrideCursor set to Wait, so callers reset the cursor themselves, usually in a
        /// finally block through HideLoadingPanel.
        /// </summary>
        private async Task RefreshView(int? pIdToSet = null)
        {
            ShowLoadingPanel();
            await SearchProduktInContext(pIdToSet);
            detailsList.IsWaitIndicatorVisible = false;
            mainDataGrid.ShowLoadingPanel = false;
        }
        #endregion

        #region AppWindow relevante Methoden

        /// <summary>
        /// Event das mit dem AppWindow verbunden wird, wenn ein neues
        /// Fenster geladen werden soll
        /// </summary>
        public event ShowEventHandler ShowControl
        {
            // Wraps the LoadControl routed event, so the host can subscribe with an ordinary event
            // handler.
            add { AddHandler(LoadControl, value); }
            remove { RemoveHandler(LoadControl, value); }
        }

        #endregion

        #region MouseDoubleClick

        /// <summary>
        /// Index 2 is the Details panel, following the order of the panels in the document group:
        /// Hauptmenü 0, Übersicht 1, Details 2, Listendruck 3.
        /// </summary>
        private void ShowTabDetails()
        {
            panelsDocumentGroup.SelectedTabIndex = 2;
            produktEditControl.SetNameFocus();
        }

        /// <summary>
        /// Index 1 is the overview grid, and focus goes to its search box so the user can type at
        /// once.
        /// </summary>
        private void ShowTabGrid()
        {
            panelsDocumentGroup.SelectedTabIndex = 1;
            tbSearchGrid.Focus();
        }

        /// <summary>
        /// Only switches to the Details tab; the editor shows whatever product the shared view
        /// holds as current at that moment.
        /// </summary>
        private void ProduktGridMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            try
            {
                panelsDocumentGroup.SelectedTabIndex = 2;
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
        }

        #endregion

        #region BtnUstAnpassungZuUndVonAlleMitNettoPreisClick

        /// <summary>
        /// Sets a new VAT rate on the selected products, or on the current one. The dialog opens
        /// only when at least one product is targeted, and nothing is written unless both the
        /// dialog and the confirmation question are answered positively.
        /// </summary>
        private async void BtnUstAnpassungNewClick(object sender, RoutedEventArgs pRoutedEventArgs)
        {
            try
            {
                var vProdukts = GetSelectedItems();

                if (vProdukts.Any())
                {
                    var vUstChangeWindow = new ProductUstChangeWindow
                                           {
                                               Owner = Window.GetWindow(this)
                                           };
                    if (vUstChangeWindow.ShowDialog() is true)
                    {
                        if (MessageBox.ShowQuestion("Umsatzsteuer für die selektierten Produkte speichern?") == MessageBoxResult.Yes)
                        {
                            ShowLoadingPanel();

                            foreach (var vProdukt in vProdukts)
                            {
                                // When the dialog asks to adjust prices and prices are kept as
                                // gross, the gross price stays fixed and the net price is worked
                                // out again. For example, a gross price of 119 with a new rate of
                                // 0.07 gives a net price of 119 / 1.07, about 111.21. A null rate
                                // counts as 0.
                                if (vUstChangeWindow.PreiseAnpassen && AppDataSettings.AppSettings.PreiseSindBrutto)
                                {
                                    // Read before the rate changes, so the gross value in effect
                                    // before the change is the one kept.
                                    var vBrutto = vProdukt.Bruttopreis;
                                    vProdukt.Ust = vUstChangeWindow.NewUst;
                                    vProdukt.Nettopreis = vBrutto / (1 + (vProdukt.Ust ?? 0));
                                }
                                else
                                {
                                    // Otherwise only the rate changes and the net price stays as
                                    // it was. Each product is written separately with UpdateAsync.
                                    vProdukt.Ust = vUstChangeWindow.NewUst;
                                }
                                await ProduktDal.UpdateAsync(vProdukt);
                            }

                            // When the new rate is not in the configured VAT list, it is stored in
                            // the Ust14 setting. The settings are then saved, whether or not the
                            // rate was added.
                            if (AppDataSettings.AppSettings.UstListe.FirstOrDefault(x => x.Prozent == vUstChangeWindow.NewUst) == null)
                            {
                                AppDataSettings.AppSettings.Ust14 = vUstChangeWindow.NewUst;
                            }

                            AppDataSettings.AppSettings.Save(null, true);
                        }
                        // Runs once the dialog was confirmed, even if the user answered No to
                        // saving, so the caches and the grid are reloaded either way.
                        await AppData.LoadAllDataAndNotifyAsync();

                        await RefreshView();
                    }
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        #endregion

        #region cbListendruck_EditValueChanged

        /// <summary>
        /// Choosing another report template refills the print list box to match the "only selected"
        /// checkbox.
        /// </summary>
        private void cbListendruck_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                FillProduktListBox();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #region ViewCurrentChanging

        /// <summary>
        /// Runs before the view moves to another product. If the editor holds unsaved changes, the
        /// user is asked whether to save them. The flag is cleared whatever the answer, so any
        /// answer other than Yes drops the edits.
        /// </summary>
        private async void ViewCurrentChanging(object pSender, CurrentChangingEventArgs pE)
        {
            try
            {
                if (_isDirty)
                {
                    if (Helpers.GetQuestionSaveResult(false) == MessageBoxResult.Yes)
                    {
                        await SaveAsync();
                    }
                    _isDirty = false;
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #region Save

        #region BtnSaveClick

        /// <summary>
        /// Saves the edited product, refreshes the caches and reloads the list with the saved
        /// product kept current.
        /// </summary>
        private async void BtnSaveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await SaveAsync(true, true);
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
        }

        #endregion

        #region SaveAsync
        /// <summary>
        /// Writes the editor's product to storage. MapProdukt builds it from the edit control; when
        /// it returns null nothing is written, but the flag is still cleared and the later steps
        /// still run. pIsDataBindAsyncNeed refreshes the cached settings, customers and products.
        /// pSetCurrentItem reloads the list and makes the saved product current. Exceptions are
        /// passed to Common.HandleException inside this method and then rethrown, and the loading
        /// panel is hidden at the end.
        /// </summary>
        private async Task SaveAsync(bool pIsDataBindAsyncNeed = true, bool pSetCurrentItem = false)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                detailsList.IsWaitIndicatorVisible = true;

                var vProdukt = produktEditControl.MapProdukt();

                if (vProdukt != null)
                {
                    await ProduktDal.UpdateAsync(vProdukt);
                }

                _isDirty = false;

                if (pIsDataBindAsyncNeed)
                {
                    await DataBindAsync();
                }

                if (pSetCurrentItem)
                {
                    await RefreshView(vProdukt?.ID);
                }

                // Refreshes the application's shared list-box settings after every save attempt,
                // whatever the two flags say.
                await AppSettingsListBoxes.RefreshAsync();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                throw;
            }
            finally
            {
                HideLoadingPanel();
            }
        }
        #endregion

        #endregion

        #region BtnDeleteClick

        /// <summary>
        /// Chooses between two delete paths. When the selection covers every row in an unfiltered
        /// view and there are more than 100 rows, one "delete all" question is asked and
        /// DeleteAllProduktsAsync runs without passing the items. For example, 250 of 250 rows
        /// takes the bulk path, while 50 of 50 rows, or 249 of 250, asks about the listed names and
        /// deletes just those items.
        /// </summary>
        private async Task DeleteItemsAsync(Produkt[] pSelectedItems)
        {
            if (pSelectedItems.Length == _view.Count && _view.Count > 100 && !_isListFiltered)
            {
                if (MessageBox.ShowQuestion(ProduktResource.DoYouWantToDeleteAllProd.ToStringWithNewLine()) == MessageBoxResult.Yes)
                {
                    Common.Dbg("Start Delete");
                    Mouse.OverrideCursor = Cursors.Wait;
                    await ProduktDal.DeleteAllProduktsAsync();
                    Common.Dbg("End Delete");
                }
            }
            else
            {
                if (MessageBox.ShowQuestion(CreateDeleteQuestionString(pSelectedItems), AppSettings.DeleteProdukts) == MessageBoxResult.Yes)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    Common.Dbg("Start Delete Temporary");
                    await ProduktDal.DeleteAsync(pSelectedItems);
                    Common.Dbg("End Delete Temporary");

                    // Reloads the product cache after the delete, so other screens stop showing
                    // the deleted products.
                    await AppData.RefreshAsync(AppData.CacheToRefresh.Produkt);

                    // Keeps the current position near where it was, limited by Math.Min to the
                    // last index of the view.
                    int vCurrentPosition = _view.CurrentPosition;
                    if (_view != null && vCurrentPosition >= 0)
                        _view.MoveCurrentToPosition(Math.Min(vCurrentPosition, (_view.Count - 1)));

                    Common.Dbg("DataBindAsync");
                }
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Builds the confirmation text. Up to 10 products are all listed by name. With more, the
        /// text shows the first 9 names, then "...", the last name and the total count. For
        /// example, 25 products list names 1 to 9, "...", name 25 and a total of 25, while exactly
        /// 10 products list all ten names.
        /// </summary>
        private static string CreateDeleteQuestionString(Produkt[] pSelectedItems)
        {
            var vResult = AppSettings.AreYouSure + Environment.NewLine + Environment.NewLine;

            if (pSelectedItems.Length > 10)
            {
                for (var i = 0; i < 9; i++)
                {
                    var vTask = pSelectedItems[i];
                    vResult += vTask.Name + "\n";
                }

                vResult                += "...\n";
                vResult                += pSelectedItems[pSelectedItems.Length - 1].Name + "\n\n";
                vResult                += AppSettings.Total + ": " + pSelectedItems.Length;
            }
            else
            {
                foreach (var vTask in pSelectedItems)
                {
                    vResult += vTask.Name + "\n";
                }
            }

            vResult += Environment.NewLine + AppSettings.ToDelete;
            return vResult;
        }

        /// <summary>
        /// Deletes the selected grid rows, or the current product when no row is selected, then
        /// reloads the list so the deleted products disappear.
        /// </summary>
        private async void BtnDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();

                var vSelectedItems = GetSelectedItems()?.ToArray();
                await DeleteAsync(vSelectedItems);

                await RefreshView();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Returns without a question when nothing is passed. Exceptions from the delete are
        /// handled here, and the cursor is reset in every case, including after the bulk path,
        /// which does not reset it itself.
        /// </summary>
        private async Task DeleteAsync(Produkt[] pProduktsToDelete)
        {
            try
            {
                if (pProduktsToDelete == null || pProduktsToDelete.Length == 0)
                {
                    return;
                }

                await DeleteItemsAsync(pProduktsToDelete);
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #region BtnDeleteDetailClick

        /// <summary>
        /// The Details tab deletes only the product shown in the editor, and only when there is
        /// one.
        /// </summary>
        private async void BtnDeleteDetailClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vProduktToDelete = GetCurrentItem();

                if (vProduktToDelete != null)
                {
                    ShowLoadingPanel();

                    await DeleteAsync(new[] { vProduktToDelete });

                    await RefreshView();
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        #endregion

        private async void BtnNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await CreateNewAsync();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
        }
        /// <summary>
        /// Creates a new stored product and opens it. Both "Neu" buttons are disabled until the
        /// method ends, so quick repeated clicks cannot start a second creation. Filters are
        /// cleared so the new product is in the reloaded list, and the user is asked to save
        /// changes to the old product first. CreatePhysicalAsync writes the product at once; the
        /// list is then reloaded with it current before the Details tab opens.
        /// </summary>
        private async Task CreateNewAsync()
        {
            try
            {
                btnLoad.IsEnabled = false;
                BtnNew.IsEnabled = false;
                ClearSearchFilters();
                await AskSaveIfDirty();

                ShowLoadingPanel();
                Produkt vItem = await ProduktDal.CreatePhysicalAsync();

                await DataBindAsync();
                await RefreshView(vItem.ID);

                ShowTabDetails();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
            finally
            {
                btnLoad.IsEnabled = true;
                BtnNew.IsEnabled = true;
                HideLoadingPanel();
            }
        }

        #region BtnCopyClick

        /// <summary>
        /// Makes a stored copy of a product and makes the copy current. A null product does
        /// nothing. Both copy buttons are disabled while the copy runs, and unsaved edits to the
        /// current product are offered for saving before it starts. The grid selection is cleared
        /// so the copy is not mixed up with the rows that were selected before.
        /// </summary>
        private async Task Copy(Produkt pCopyItem)
        {
            try
            {
                if (pCopyItem == null)
                {
                    return;
                }

                BtnCopyDetail.SetCurrentValue(IsEnabledProperty, false);
                BtnCopy.SetCurrentValue(IsEnabledProperty, false);

                await AskSaveIfDirty();

                Mouse.OverrideCursor = Cursors.Wait;

                Produkt vProd = await ProduktDal.CopyAsync(pCopyItem);

                await DataBindAsync();

                mainDataGrid.UnselectAll();

                await RefreshView(vProd.ID);
                SetCurrentProdukt(vProd.ID);
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
            finally
            {
                BtnCopyDetail.SetCurrentValue(IsEnabledProperty, true);
                BtnCopy.SetCurrentValue(IsEnabledProperty, true);

                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Copies the first of the selected rows, or the current product when no row is selected,
        /// then reloads the list.
        /// </summary>
        private async void BtnCopyClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();

                var vProduktToCopy = GetSelectedItems().FirstOrDefault();

                await Copy(vProduktToCopy);

                await RefreshView(GetCurrentItem()?.ID);
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }
        #endregion

        #region BtnCopyDetailClick
        /// <summary>
        /// The Details-tab copy button always copies the product shown in the editor.
        /// </summary>
        private async void BtnCopyDetailClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();

                var vProduktToCopy = GetCurrentItem();

                await Copy(vProduktToCopy);

                await RefreshView(GetCurrentItem()?.ID);
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }
        #endregion

        /// <summary>
        /// Makes the product with the given ID current, if the view holds it. Unlike
        /// SetCurrentItem, it does not move to null first, so when that product is already current
        /// no CurrentChanged is raised.
        /// </summary>
        private void SetCurrentProdukt(int? pId)
        {
            Produkt vKunde = _view.Cast<Produkt>().FirstOrDefault(pX => pX.ID == pId);
            if (vKunde != null)
            {
                _view.MoveCurrentTo(vKunde);
                detailsList.ScrollIntoView(detailsList.SelectedItem);
            }
        }

        #region BtnExportClick

        /// <summary>
        /// Exports the overview grid in the format given by the ending of the chosen file name. CSV
        /// goes through Helpers.CsvExporter. XLS and PDF use the grid view's own export, so they
        /// follow the grid's visible columns and current filter, and TextExportMode.Text writes
        /// cell values as displayed text. After the export the user can open the file with its
        /// associated program.
        /// </summary>
        private void BtnExportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (_saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (_saveFileDialog.FileName.EndsWith("csv"))
                    {
                        Helpers.CsvExporter(_saveFileDialog.FileName, mainDataGrid, WizardExportTarget.Produkte);
                    }
                    if (_saveFileDialog.FileName.EndsWith("xls"))
                    {
                        var vOptions = new XlsExportOptions(TextExportMode.Text, false);
                        mainDataGrid.View.ExportToXls(_saveFileDialog.FileName, vOptions);
                    }
                    if (_saveFileDialog.FileName.EndsWith("pdf"))
                    {
                        var vOptions = new PdfExportOptions();
                        mainDataGrid.View.ExportToPdf(_saveFileDialog.FileName, vOptions);
                    }
                    if (MessageBox.ShowQuestion(AppSettings.DoYouWantToOpen, AppSettings.OpenFile) == MessageBoxResult.Yes)
                    {
                        Process.Start(_saveFileDialog.FileName);
                    }
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
        }

        #endregion

        /// <summary>
        /// Remembers the current product before the modal import wizard opens, so that after the
        /// list reloads the same product is current again if it still exists. The wizard is owned
        /// by the host window when there is one.
        /// </summary>
        private async void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vItem = GetCurrentItem();
               
                var vImportWizard = new ImportWizard(WizardExportTarget.Produkte);
                var vWindow = Window.GetWindow(this);
                if (vWindow != null)
                {
                    vImportWizard.Owner = vWindow;
                }
                vImportWizard.ShowDialog();

                await RefreshView(vItem?.ID);
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }


        #region BtnLoadClickGeizhals

        /// <summary>
        /// Writes a marketplace upload workbook. An embedded template is first copied to the chosen
        /// path and loaded. Sheet "Tabelle1" is then filled with one row per selected product,
        /// starting at row 4, so rows 1 to 3 of the template are left untouched. Product images are
        /// saved as .jpg files in a folder next to the workbook, and their paths go into column D.
        /// The workbook is saved even when the sheet is missing, and in that case it is saved
        /// unchanged.
        /// </summary>
        private void BtnExportShoeppingClick(object sender, ItemClickEventArgs e)
        {
            const int vTaxFactor = 100;

            try
            {
                var vSfd = new SaveFileDialog { FileName = Helpers.GetFileNameDate(AppSettings.Product + " -Shöpping"), Title = AppSettings.PleaseSelectTheExportFile, Filter = "Excel |*.xlsx" };

                SpreadsheetInfo.SetLicense("YOUR-GEMBOX-LICENSE-KEY");

                if (vSfd.ShowDialog() == DialogResult.OK)
                {
                    var vFileName       = vSfd.FileName;
                    Helpers.WriteResourceToFile("SHÖPPING Zieldatenstruktur.xlsx".GetEmbeddedResourceName(), vFileName);

                    var workbook      = ExcelFile.Load(vFileName);
                    var worksheet     = workbook?.Worksheets?["Tabelle1"];

                    // Creates the image folder even when no selected product has an image; if the
                    // folder already exists, it is used as it is.
                    var directory = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(vFileName), "SHÖPPING_Images"));

                    if (worksheet != null)
                    {
                        var vProduktList = GetSelectedItems();

                        var vCounter = 4;
                        foreach (var vProd in vProduktList)
                        {
                            // The SKU comes from the free text field whose label is "sku",
                            // compared without regard to case. When no field has that label, or it
                            // is empty, the ASIN is used.
                            var vSku = CheckIfAnyProduktFeldIs(new HashSet<string> { "sku" }, vProd);
                            if (string.IsNullOrEmpty(vSku))
                            {
                                vSku = vProd.ASIN;
                            }

                            worksheet.Cells["A" + vCounter].Value = vSku;                                   //A
                            worksheet.Cells["B" + vCounter].Value = vProd.Name;                             //B
                            worksheet.Cells["C" + vCounter].Value = vProd.Beschreibung;                     //C


                            if (vProd.Bild != null)                                                         //D               
                            {
                                // Each image is named after the product, or after the row number
                                // when the name is null. Two products with the same name write the
                                // same file, and the later one replaces the earlier one.
                                var vImageName      = string.Join("_", (vProd.Name ?? vCounter.ToString()).Split(Path.GetInvalidFileNameChars())) + ".jpg";
                                var vDirectoryPath  = Path.Combine(directory.FullName, vImageName);
                                File.WriteAllBytes(vDirectoryPath, vProd.Bild);

                                worksheet.Cells["D" + vCounter].Value = vDirectoryPath;
                            }

                            worksheet.Cells["E" + vCounter].Value = vProd.Kategorie;                         //E
                            worksheet.Cells["F" + vCounter].Value = vProd.Bruttopreis;                       //F
                            // VAT is kept as a fraction, since net prices are worked out as gross
                            // / (1 + Ust), so multiplying by 100 gives a percentage: 0.19 is
                            // written as 19.
                            worksheet.Cells["G" + vCounter].Value = vProd.Ust * vTaxFactor;                  //G
                            worksheet.Cells["H" + vCounter].Value = vProd.Bestand;                           //H
                            // Columns I, K and L are read from free fields that the user labelled
                            // with these names. A numeric field labelled "leadtime-to-shipment"
                            // fills I, "size" or "größe" fills K, and a text field labelled
                            // "color" or "farbe" fills L.
                            worksheet.Cells["I" + vCounter].Value = CheckIfAnyProduktZahlIs(new HashSet<string> { "leadtime-to-shipment" }, vProd);    //I
                            worksheet.Cells["J" + vCounter].Value = vProd.Gruppe;                            //J
                            worksheet.Cells["K" + vCounter].Value = CheckIfAnyProduktZahlIs(new HashSet<string> { "size", "größe" }, vProd);           //Size
                            worksheet.Cells["L" + vCounter].Value = CheckIfAnyProduktFeldIs(new HashSet<string> { "color", "farbe" }, vProd);          //Color

                            vCounter++;
                        }
                    }

                    workbook.Save(vFileName);

                    if (MessageBox.ShowQuestion(AppSettings.DoYouWantToOpen, AppSettings.OpenFile) == MessageBoxResult.Yes)
                    {
                        Process.Start(vFileName);
                    }
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
        }

        #endregion

        #region BtnPriceChangeClick

        /// <summary>
        /// Scales the net price of each selected product by 1 plus the entered Percentage. For
        /// example, a Percentage of 0.1 turns a net price of 50 into 55, and -0.05 turns it into
        /// 47.50. All changed products are then written in one UpdateAsync call, and the caches and
        /// the list are reloaded.
        /// </summary>
        private async void BtnProductPriceChangeClick(object sender, RoutedEventArgs e)
        {
            const int vZu = 1;

            try
            {
                var vSelectedProducts = GetSelectedItems();

                if (vSelectedProducts.Any())
                {
                    var vPriceChangeSelectedProductsWindow = new ProductPriceChangeWindow
                                                             {
                                                                 Owner = Window.GetWindow(this)
                                                             };
                    if (vPriceChangeSelectedProductsWindow.ShowDialog() is true)
                    {
                        ShowLoadingPanel();

                        decimal? vPercentage = vPriceChangeSelectedProductsWindow.Percentage;

                        foreach (var vProduct in vSelectedProducts)
                        {
                            vProduct.Nettopreis *= vZu + vPercentage;
                        }

                        await ProduktDal.UpdateAsync(vSelectedProducts);
                        await DataBindAsync();

                        await RefreshView();
                    }
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        #endregion

        #region LoadingPanel

        /// <summary>
        /// Reverses ShowLoadingPanel, including the cursor reset that RefreshView leaves to its
        /// callers.
        /// </summary>
        private void HideLoadingPanel()
        {
            detailsList.IsWaitIndicatorVisible = false;
            mainDataGrid.ShowLoadingPanel = false;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Shows the wait cursor, the grid's loading panel and the details list's wait indicator
        /// together.
        /// </summary>
        private void ShowLoadingPanel()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            mainDataGrid.ShowLoadingPanel = true;
            detailsList.IsWaitIndicatorVisible = true;
        }

        #endregion

        #region ProduktChanged

        /// <summary>
        /// Same as the save button: saves, refreshes the caches and reloads the list with the saved
        /// product kept current.
        /// </summary>
        private async void ProduktChanged(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await SaveAsync(true, true);
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #region ProduktEditControl_OnFreieFelderClicked

        /// <summary>
        /// After the save prompt, it raises LoadControl so the host opens the settings control on
        /// its free-fields page.
        /// </summary>
        private async void ProduktEditControl_OnFreieFelderClicked(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await AskSaveIfDirty();

                ShowEventsArgs vArg = new ShowEventsArgs
                                      {
                                          ControlType = ControlType.SettingsControl,
                                          Action = ControlAction.SettingsFreieFelder,
                                          RoutedEvent = LoadControl
                                      };

                RaiseEvent(vArg);
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
        }

        #endregion

        #region Grid-Selection

        /// <summary>
        /// Syncs _selectedRowIds with the rows currently visible in the grid. For each visible row,
        /// its ID is added when the row is selected and removed when it is not. IDs of rows hidden
        /// by a filter or search are never touched, so their selection survives. For example, with
        /// IDs 3 and 7 selected, if a filter leaves only 7 visible and it is deselected, the set
        /// becomes {3}. Every row must have an int "ID" cell for the cast to work.
        /// </summary>
        private void MainDataGrid_OnSelectionChanged(object pSender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs pE)
        {
            if (_stopCapturingSelection)
            {
                return;
            }

            var vCurrentVisibleSelectedRowHandles = new HashSet<int>(mainDataGrid.GetSelectedRowHandles());

            for (var i = 0; i < mainDataGrid.VisibleRowCount; i++)
            {
                var vRowHandle         = mainDataGrid.GetRowHandleByVisibleIndex(i);
                var vRowIdOnCurrentRow = (int)mainDataGrid.GetCellValue(vRowHandle, "ID");
                if (vCurrentVisibleSelectedRowHandles.Contains(vRowHandle))
                {
                    if (!_selectedRowIds.Contains(vRowIdOnCurrentRow))
                    {
                        _selectedRowIds.Add(vRowIdOnCurrentRow);
                    }
                }
                else
                {
                    _selectedRowIds.Remove(vRowIdOnCurrentRow);
                }
            }
        }

        #endregion

        #region ceOnlySelected_Checked

        /// <summary>
        /// Only reacts while the checkbox holds keyboard focus, so changes to IsChecked that are
        /// set from code do not refill the list.
        /// </summary>
        private void ceOnlySelected_Checked(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (ceOnlySelected.IsKeyboardFocusWithin)
                {
                    FillProduktListBox();
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
        }

        #endregion

        #region Navigation

        #region BtnBackToSenderClick

        /// <summary>
        /// If leaving is allowed, it returns to the calling control with the action
        /// ActionBackWithSelectedProdukt and the first selected product's ID as OpenId. It reads
        /// _callingArgs, which only an Init call with non-null arguments sets.
        /// </summary>
        private async void BtnBackToSenderClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (await CanLeaveOrCloseAsync(false))
                {
                    ShowEventsArgs vArg = new ShowEventsArgs
                                          {
                                              ControlType = _callingArgs.CallingControl,
                                              CallingId = _callingArgs.CallingId,
                                              Action = ControlAction.ActionBackWithSelectedProdukt,
                                              RoutedEvent = LoadControl
                                          };

                    Produkt vItem = GetSelectedItems().FirstOrDefault();
                    if (vItem != null)
                    {
                        vArg.OpenId = vItem.ID;
                    }

                    RaiseEvent(vArg);
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
        }

        #endregion

        #endregion

        #region Kunde öffnen

        #region BtnOpenKundeOpenClicked

        /// <summary>
        /// Opens the customer behind a position-history entry. The layout is saved and unsaved
        /// edits are offered for saving before LoadControl is raised; nothing is raised when the
        /// entry has no customer.
        /// </summary>
        private async void BtnOpenKundeOpenClicked(object pSender, KundePositionHistorieRoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                SaveLayout();
                await AskSaveIfDirty();

                Kunde vKunde = pE?.KundePositionHistorieViewItem?.Kunde;

                if (vKunde != null)
                {
                    ShowEventsArgs vArg = new ShowEventsArgs
                                          {
                                              ControlType = ControlType.KundeControl,
                                              Action = ControlAction.ActionOpen,
                                              OpenId = vKunde.ID,
                                              RoutedEvent = LoadControl
                                          };

                    RaiseEvent(vArg);
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #region BtnOpenDokumentClick

        /// <summary>
        /// Opens the document behind a position-history entry. The document's Typ chooses which
        /// control the host shows, so entries without a document or without a Typ are skipped.
        /// </summary>
        private async void BtnOpenDokumentClick(object pSender, KundePositionHistorieRoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                SaveLayout();

                await AskSaveIfDirty();

                KundePositionHistorieViewItem vItem = pE?.KundePositionHistorieViewItem;
                if (vItem is { Dokument.Typ: not null })
                {
                    ShowEventsArgs vArg = new ShowEventsArgs
                                          {
                                              ControlType = vItem.Dokument.Typ.Value.GetUserControlName(),
                                              Action = ControlAction.ActionOpen,
                                              OpenId = vItem.Dokument.ID,
                                              RoutedEvent = LoadControl
                                          };

                    RaiseEvent(vArg);
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #endregion

        #region SendMailClick

        /// <summary>
        /// Exports the report shown in the print preview to a PDF named after the report in the
        /// work folder, then opens a MAPI mail dialog with that file attached. Nothing happens when
        /// the preview has no report.
        /// </summary>
        private void SendMailClick(object pSender, SubControls.SendMailRoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vReport = dokVorschauDetails.GetReport();

                if (vReport == null)
                {
                    return;
                }

                var vFilePath = (vReport.Name + ".pdf").GetWorkPath(true);
                vReport.ExportToPdf(vFilePath);

                var vMailMessage = new MapiMailMessage(vReport.Name);
                var vRecipients  = " ";
                vMailMessage.Recipients.Add(vRecipients);
                vMailMessage.Files.Add(vFilePath);
                vMailMessage.ShowDialog();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        private void BtnListendruckClick(object pSender, RoutedEventArgs pE)
        {
            GenerateListendruck();
        }

        /// <summary>
        /// Builds the print for the chosen template. The file name is the product report prefix
        /// from the settings, then the selected template, then ".repx". It is built before the null
        /// check, so the error message can name it if loading fails. CreateDocument(true) builds
        /// the pages in the background.
        /// </summary>
        private void GenerateListendruck()
        {
            var vReportName = string.Empty;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Common.Dbg("Listendruck 1");

                vReportName = AppDataSettings.AppSettings.FilterProdukte + cbListendruck.SelectedItem + ".repx";

                if (cbListendruck.SelectedItem != null)
                {
                    var vReport = GetReport(vReportName.GetVorlagenPath(true));

                    vReport.CreateDocument(true);
                }

                Common.Dbg("Listendruck 2");
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                MessageBox.ShowError(string.Format(ProduktResource.CannotOpenTemplate, vReportName), ProduktResource.ErrorOpenTheTemplate);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Opens the chosen template in the report designer with the current product data.
        /// Afterwards the template list is read again, keeping the previous selection, and the
        /// preview is rebuilt from the edited template.
        /// </summary>
        private async void EditListenVorlageClick(object pSender, RoutedEventArgs pPe)
        {
            string vReportName = string.Empty;
            try
            {
                if (cbListendruck.SelectedItem != null)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    vReportName = AppDataSettings.AppSettings.FilterProdukte + cbListendruck.SelectedItem + ".repx";
                    ReportHelper.LoadReportDesigner(vReportName.GetVorlagenPath(true), vReportName, GetDataSource());
                    await InitListendruckCb();
                    await ReadAndCreateReport(vReportName);
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                MessageBox.ShowError(string.Format(ProduktResource.CannotOpenTemplate, vReportName), ProduktResource.ErrorOpenTheTemplate);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Any edit in the product editor marks the current product as changed.
        /// </summary>
        private void MarkAsDirtyEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            _isDirty = true;
        }

        /// <summary>
        /// Handled on PreviewKeyDown of the outer dock manager, so the shortcuts work wherever
        /// focus is inside the screen. Ctrl+S saves, Ctrl+N creates a product, Ctrl+L deletes, and
        /// Ctrl+K copies.
        /// </summary>
        private async void ReadKey(object pSender, KeyEventArgs pE)
        {
            if (pE.Key == Key.S && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                try
                {
                    await SaveAsync();
                }
                catch (Exception pException)
                {
                    Common.ShowExceptionMessageBox(pException);
                }
            }

            if (pE.Key == Key.N && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                await CreateNewAsync();
            }

            if (pE.Key == Key.L && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // Ctrl+L and Ctrl+K act on the editor's product when the Details panel is active,
                // and on the grid selection (or the current product) otherwise.
                var vProducts = dpDetails.IsActive ? new Produkt[] { GetCurrentItem() } : GetSelectedItems()?.ToArray();
                if (vProducts != null)
                {
                    await DeleteAsync(vProducts);
                    await RefreshView();
                    HideLoadingPanel();
                }
            }

            if (pE.Key == Key.K && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                Produkt vProducts = dpDetails.IsActive ? GetCurrentItem() : GetSelectedItems().FirstOrDefault();
                await Copy(vProducts);
            }
        }

        /// <summary>
        /// Asks whether to save unsaved edits before another action moves away from the current
        /// product. With no current product there is nothing to save, and the flag is just cleared.
        /// </summary>
        internal async Task AskSaveIfDirty()
        {
            Produkt vProdukt = GetCurrentItem();
            if (vProdukt == null)
            {
                _isDirty = false;
                return;
            }

            if (_isDirty)
            {
                Mouse.OverrideCursor = null;
                MessageBoxResult vResult = await Task.Run(() => { return Helpers.GetQuestionSaveResult(false, false); });
                if (vResult == MessageBoxResult.Yes)
                {
                    await SaveAsync();
                }

                // No drops the edits: the current product is set to null and then back, so
                // CurrentChanged fires and the editor shows the stored product again.
                if (vResult == MessageBoxResult.No)
                {
                    _isDirty = false;
                    _view.MoveCurrentTo(null);
                    SetCurrentItem(vProdukt?.ID);
                }

                // Cancel returns with _isDirty still set, so the next check asks again. Callers go
                // on with their action either way.
                if (vResult == MessageBoxResult.Cancel)
                {
                    return;
                }

                _isDirty = false;
            }
        }

        /// <summary>
        /// Used before navigating away. It always saves the layout first and returns false only
        /// when there are unsaved edits and the user cancels. Yes saves without refreshing the
        /// caches, and No drops the edits.
        /// </summary>
        internal async Task<bool> CanLeaveOrCloseAsync(bool pShowCancel)
        {
            SaveLayout();

            if (_isDirty)
            {
                var vR = Helpers.GetQuestionSaveResult(pShowCancel);
                if (vR == MessageBoxResult.Yes)
                {
                    await SaveAsync(false);
                    return true;
                }

                if (vR == MessageBoxResult.No)
                {
                    _isDirty = false;
                    return true;
                }

                if (vR == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Never returns null. It returns the grid's selected rows, or else a one-item list with
        /// the current product, or an empty list when there is neither.
        /// </summary>
        private List<Produkt> GetSelectedItems()
        {
            var vItems = mainDataGrid.SelectedItems.Cast<Produkt>().ToList();
            if (vItems.Count == 0)
            {
                var vI = new List<Produkt>();
                Produkt vCurrentItem = GetCurrentItem();
                if (vCurrentItem != null)
                {
                    vI.Add(vCurrentItem);
                }
                return vI;
            }
            return vItems;
        }

        #region Ereignis_PanelsSelectedItemChanged

        /// <summary>
        /// Runs whenever the user switches tabs. The user is first asked about unsaved edits, and
        /// the cursor in effect before the switch is restored at the end.
        /// </summary>
        private async void PanelsDocumentGroupSelectedItemChanged(object pSender, DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs pE)
        {
            if (!_isInit)
            {
                return;
            }

            Cursor vCursor = Mouse.OverrideCursor;

            try
            {
                DocumentGroup vDocumentGroup = (DocumentGroup)pSender;

                if (vDocumentGroup != null && _isInit)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    await AskSaveIfDirty();

                    if (Equals(vDocumentGroup.SelectedItem, home))
                    {
                        // In recycle-bin mode the Hauptmenü tab acts as a back button. It leaves
                        // recycle-bin mode, restores the caption and returns to the overview. The
                        // handler is unhooked while the tab index is set from code, so this
                        // handler does not run a second time.
                        if (IsRecycleBinActive)
                        {
                            CloseRecycleBin();
                            home.Caption = AppSettings.Hauptmenü;
                            panelsDocumentGroup.SelectedItemChanged -= PanelsDocumentGroupSelectedItemChanged;
                            vDocumentGroup.SelectedTabIndex = 1;
                            panelsDocumentGroup.SelectedItemChanged += PanelsDocumentGroupSelectedItemChanged;
                            await RefreshView();
                        }
                        else
                        {
                            await NavigateHome();
                        }
                    }
                    else if (vDocumentGroup.SelectedTabIndex == 1)
                    {
                        // The overview tab clears the flag without asking, because AskSaveIfDirty
                        // has already run above.
                        _isDirty = false;
                    }
                    else if (vDocumentGroup.SelectedTabIndex == 2)
                    {
                        var vI = GetCurrentItem();

                        if (vI != null)
                        {
                            detailsList.ScrollIntoView(vI);
                        }
                    }

                    // The print tab reloads the template list and fills the print list box each
                    // time it is opened.
                    if (vDocumentGroup.SelectedTabIndex == 3)
                    {
                        await InitListendruckCb();
                        FillProduktListBox();
                    }
                }
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                Mouse.OverrideCursor = vCursor;
            }
        }

        #endregion

        #region FillProduktListBox

        /// <summary>
        /// With "only selected" checked, the print list box gets a fixed list of the current
        /// selection, which later reloads do not update. Unchecked, ItemsSource is bound again to
        /// the list box's own DataContext, the shared view, so it follows reloads again.
        /// </summary>
        private void FillProduktListBox()
        {
            if (ceOnlySelected.IsChecked.GetValueOrDefault(false))
            {
                produktListBox.ItemsSource = GetSelectedItems();
            }
            else
            {
                Binding vBinding = new Binding("DataContext") { Source = produktListBox };
                produktListBox.SetBinding(ItemsControl.ItemsSourceProperty, vBinding);
            }
        }

        #endregion

        #region ReadAndCreateReport

        /// <summary>
        /// Loads a template into the print preview. A template that cannot be read does nothing.
        /// The report gets the print list box's products as its data, and PDF title and subject
        /// take the report name without ".repx".
        /// </summary>
        private async Task ReadAndCreateReport(string pReportName)
        {
            var vRep = ReportHelper.ReadReport(pReportName.GetVorlagenPath(true), pReportName, DokumentTyp.Rechnung);

            if (vRep == null)
            {
                return;
            }

            vRep.DataSource                 = GetDataSource();
            vRep.ExportOptions.Pdf.DocumentOptions.Subject = vRep.Name.Replace(".repx", "");
            vRep.ExportOptions.Pdf.DocumentOptions.Title   = vRep.Name.Replace(".repx", "");
            vRep.ExportOptions.Pdf.DocumentOptions.Application = "EasyFirma 3";
            await dokVorschauDetails?.CreateReport(vRep);
        }

        #endregion

        #region Navigation

        private async Task NavigateHome()
        {
            if (await CanLeaveOrCloseAsync(false))
            {
                ShowEventsArgs vArgs = new ShowEventsArgs { ControlType = ControlType.StartControl, RoutedEvent = LoadControl };
                RaiseEvent(vArgs);
            }
        }

        #endregion

        #region GetCurrentItem

        /// <summary>
        /// Returns null when the view has no current item, for example after an empty search.
        /// </summary>
        private Produkt GetCurrentItem() => _view.CurrentItem as Produkt;

        #endregion

        #region SelectItem

        /// <summary>
        /// Moving to null before the target makes CurrentChanged fire even if that product is
        /// already current, so the editor's side lists reload. An ID that is not in the view leaves
        /// the current item unchanged.
        /// </summary>
        private void SetCurrentItem(int? pId)
        {
            Produkt vItem = _view.Cast<Produkt>().FirstOrDefault(pX => pX.ID == pId);
            if (vItem != null)
            {
                _view.MoveCurrentTo(null);
                _view.MoveCurrentTo(vItem);
                detailsList.ScrollIntoView(detailsList.SelectedItem);
            }
        }

        #endregion

        #region DataBinding

        /// <summary>
        /// Refreshes the cached settings, customers and products, and redraws the details list. It
        /// does not reload _produktList; only RefreshView does that.
        /// </summary>
        private async Task DataBindAsync()
        {
            await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung, AppData.CacheToRefresh.Kunde, AppData.CacheToRefresh.Produkt);

            detailsList.Items.Refresh();
        }

        #endregion

        #region InitListendruckCb

        /// <summary>
        /// Lists the product report templates, reading them on a worker thread. The earlier
        /// selection is kept when there was one; otherwise the first template is chosen, or nothing
        /// when there are none.
        /// </summary>
        private async Task InitListendruckCb()
        {
            object vOldItem = cbListendruck.SelectedItem;

            List<string> vReports = await Task.Run(() => ReportHelper.GetDokumentReports(AppDataSettings.AppSettings.FilterProdukte));
            cbListendruck.ItemsSource = vReports;
            cbListendruck.SelectedItem = vOldItem ?? vReports.FirstOrDefault();
        }

        #endregion

        #region GetReport

        /// <summary>
        /// Same setup as ReadAndCreateReport, but it returns the report after handing it to the
        /// preview through InitReport, and it has no null check for a template that cannot be read.
        /// </summary>
        private XtraReport GetReport(string pReportName)
        {
            var vReport = ReportHelper.ReadReport(pReportName.GetVorlagenPath(true), pReportName, DokumentTyp.Rechnung);

            vReport.DataSource = GetDataSource();
            dokVorschauDetails?.InitReport(vReport);

            vReport.ExportOptions.Pdf.DocumentOptions.Subject = vReport.Name.Replace(".repx", "");
            vReport.ExportOptions.Pdf.DocumentOptions.Title   = vReport.Name.Replace(".repx", "");
            vReport.ExportOptions.Pdf.DocumentOptions.Application = "EasyFirma 3";

            return vReport;
        }

        #endregion

        #region GetDataSource

        /// <summary>
        /// Copies the products that the print list box currently shows, so the report prints either
        /// the whole list or the selection, depending on the checkbox. The result is empty while
        /// _view is null.
        /// </summary>
        private ProduktReportDataSource GetDataSource()
        {
            var vProduktReportDatasource = new ProduktReportDataSource();

            if (_view != null)
            {
                foreach (var vProdukt in produktListBox.ItemsSource.Cast<Produkt>())
                {
                    vProduktReportDatasource.Add(vProdukt);
                }
            }

            return vProduktReportDatasource;
        }

        #endregion

        #region Speichern und Laden von GridControl und LayoutControl

        #region SaveLayout

        /// <summary>
        /// Only when the user setting is on, saves the details dock layout, the grid layout and the
        /// editor's layout.
        /// </summary>
        internal void SaveLayout()
        {
            if (UserSettings.SaveLayout)
            {
                produktDockLayoutManager.SaveLayoutToXml(ProduktPageSettingsK.GetSettingsPath());
                mainDataGrid.SaveLayoutToXml(ProduktGridSettingsK.GetSettingsPath());
                produktEditControl.SaveLayoutToXml();
            }
        }

        #endregion

        #region RestoreLayout

        /// <summary>
        /// Only when the user setting is on, restores each layout whose file exists, so a first
        /// start without saved files keeps the layout from the markup.
        /// </summary>
        private void RestoreLayout()
        {
            if (UserSettings.RestoreLayout)
            {
                if (File.Exists(ProduktPageSettingsK.GetSettingsPath()))
                {
                    produktDockLayoutManager.RestoreLayoutFromXml(ProduktPageSettingsK.GetSettingsPath());
                }

                if (File.Exists(ProduktGridSettingsK.GetSettingsPath()))
                {
                    mainDataGrid.RestoreLayoutFromXml(ProduktGridSettingsK.GetSettingsPath());
                }

                produktEditControl.RestoreLayoutFromXml();
            }
        }

        /// <summary>
        /// Applies _selectedRowIds to freshly loaded rows with capturing turned off. It acts only
        /// when the grid's source is a ListCollectionView over a List&lt;Produkt&gt;, and IDs not
        /// in the new rows stay in the set for later reloads.
        /// </summary>
        private void RestoreSelection()
        {
            _stopCapturingSelection = true;
            if (mainDataGrid?.ItemsSource is ListCollectionView vView && vView.SourceCollection is List<Produkt> vSource)
            {
                var vFilteredSelection = vSource.Where(x => _selectedRowIds.Contains(x.ID)).ToList();

                mainDataGrid.SelectedItems = vFilteredSelection;
            }
            _stopCapturingSelection = false;
        }

        #endregion

        #endregion

        #region TextEdit Suche

        /// <summary>
        /// Each change of the search text takes the new text and runs a full reload.
        /// </summary>
        private async void TbSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                _searchString = tbSearchGrid.Text;
                await RefreshView();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        #endregion

        #region Recyclebin

        /// <summary>
        /// Takes products out of the recycle bin. The current position is remembered before the
        /// caches are refreshed and is then limited to the last row. The grid selection is cleared
        /// afterwards; the list itself is reloaded by the caller.
        /// </summary>
        private async Task RestoreAsync(Produkt[] pSelectedItems)
        {
            try
            {
                if (pSelectedItems == null || pSelectedItems.Length == 0)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                Common.Dbg("Start Restore");
                await ProduktDal.RestoreAsync(pSelectedItems);
                Common.Dbg("End restore");

                int vCurrentPosition = _view.CurrentPosition;
                await DataBindAsync();
                if (_view != null && vCurrentPosition >= 0)
                    _view.MoveCurrentToPosition(Math.Min(vCurrentPosition, (_view.Count - 1)));

                Common.Dbg("DataBindAsync");
                mainDataGrid.UnselectAll();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Removes products for good after the same confirmation text that ordinary deletion uses.
        /// An empty or null array does nothing.
        /// </summary>
        private async Task DeletePhysicallyAsync(Produkt[] pSelectedItems)
        {
            if (pSelectedItems == null || pSelectedItems.Length == 0)
            {
                return;
            }

            var vQuestion = CreateDeleteQuestionString(pSelectedItems);
            var vCaption  = AppSettings.DeleteProdukts;

            if (MessageBox.ShowQuestion(vQuestion, vCaption) == MessageBoxResult.Yes)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Common.Dbg("Start DeletePhysical");
                await ProduktDal.DeletePhysicalAsync(pSelectedItems);
                Common.Dbg("End DeletePhysical");

                await DataBindAsync();
                Common.Dbg("DataBindAsync");

                mainDataGrid.UnselectAll();
            }
        }

        #region Wiederherstellungs - Button

        #region BtnRecycleBinClick

        /// <summary>
        /// Switches to recycle-bin mode. The Hauptmenü tab caption becomes a back label, the normal
        /// buttons give way to restore and final-delete buttons, and the list is reloaded with
        /// recycle-bin products.
        /// </summary>
        private async void BtnRecycleBinClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                home.Caption          = AppSettings.GoBack;
                BtnDefaultPanel.Visibility = Visibility.Collapsed;
                RecyclePanel.Visibility    = Visibility.Visible;

                _showRecycleBin = true;
                await RefreshView();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        private async void BtnDeletePhysicallyClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vSelectedItems = GetSelectedItems()?.ToArray();
                await DeletePhysicallyAsync(vSelectedItems);
                await RefreshView();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Stays in recycle-bin mode after restoring, so the reload shows the recycle-bin list
        /// again.
        /// </summary>
        private async void BtnRestoreClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vSelectedItems = GetSelectedItems()?.ToArray();
                await RestoreAsync(vSelectedItems);

                _showRecycleBin = true;
                await RefreshView();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Leaves recycle-bin mode and reloads the normal product list.
        /// </summary>
        private async void BtnCloseRecycleBinClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                CloseRecycleBin();
                home.Caption = AppSettings.Hauptmenü;

                await RefreshView();
            }
            catch (Exception pException)
            {
                Common.HandleException(pException);
                Common.ShowExceptionMessageBox(pException);
            }
            finally
            {
                HideLoadingPanel();
            }
        }
        #endregion

        /// <summary>
        /// Only resets the button panels and the flag; the caller reloads the list and, where
        /// needed, restores the Hauptmenü caption.
        /// </summary>
        private void CloseRecycleBin()
        {
            BtnDefaultPanel.Visibility = Visibility.Visible;
            RecyclePanel.Visibility    = Visibility.Collapsed;
            _showRecycleBin            = false;
        }


        #endregion

        #region Geizhals

        /// <summary>
        /// Finds the free text field that the user labelled with one of the given names and returns
        /// the product's value in it. It scans the public static AppSettings properties whose names
        /// start with "ProduktFeld", where each value is a label, and compares labels and names in
        /// lower case. On a match, "Produkt" is removed from the property name to get the product
        /// property, for example ProduktFeld3 becomes Feld3. It returns "" when no label matches
        /// and null when the matched field is null. If several labels match, the winner depends on
        /// the order GetProperties returns, which .NET does not guarantee.
        /// </summary>
        private string CheckIfAnyProduktFeldIs(HashSet<string> pNames, Produkt pProd)
        {
            pNames = pNames.Select(x => x?.ToLower()).ToHashSet();

            string vResult = "";
            foreach (var vProduktfeld in typeof(AppDataSettings.AppSettings).GetProperties(BindingFlags.Static | BindingFlags.Public).Where(x => x.Name.StartsWith("ProduktFeld")))
            {
                if (vProduktfeld.GetValue(null) is string vProduktFeldValue &&
                    !string.IsNullOrEmpty(vProduktFeldValue)                &&
                    pNames.Contains(vProduktFeldValue.ToLower()))
                {
                    var vPropertyName = vProduktfeld.Name.Replace("Produkt", "");
                    vResult = pProd.GetType().GetProperty(vPropertyName).GetValue(pProd)?.ToString();
                    break;
                }
            }
            return vResult;
        }

        /// <summary>
        /// The numeric counterpart: it scans the properties starting with "ProduktZahl", maps for
        /// example ProduktZahl2 to the product's Zahl2 property and converts the value with
        /// ToDecimal. It returns null when no label matches.
        /// </summary>
        private decimal? CheckIfAnyProduktZahlIs(HashSet<string> pNames, Produkt pProd)
        {
            decimal? vResult = null;
            pNames = pNames.Select(x => x?.ToLower()).ToHashSet();
            foreach (var vProduktZahlfeld in typeof(AppDataSettings.AppSettings).GetProperties(BindingFlags.Static | BindingFlags.Public).Where(x => x.Name.StartsWith("ProduktZahl")))
            {
                if (vProduktZahlfeld.GetValue(null) is string vProduktZahlFeldValue &&
                    !string.IsNullOrEmpty(vProduktZahlFeldValue)                    &&
                    pNames.Contains(vProduktZahlFeldValue.ToLower()))
                {
                    var vPropertyName = vProduktZahlfeld.Name.Replace("Produkt", "");
                    vResult = pProd.GetType().GetProperty(vPropertyName).GetValue(pProd).ToDecimal();
                    break;
                }
            }
            return vResult;
        }

        #endregion

        #endregion

        /// <summary>
        /// Sort order for the view, as the search returns it: highest Nummer first. A null Nummer
        /// counts as 0, and an item that is not a Produkt sorts before every product.
        /// </summary>
        public class ProduktSorter : System.Collections.IComparer
        {
            public int Compare(object pX, object pY)
            {
                var vProduktX = pX as Produkt;
                var vProduktY = pY as Produkt;
                if (vProduktX == null && vProduktY == null)
                {
                    return 0;
                }

                if (vProduktX == null)
                {
                    return -1;
                }

                if (vProduktY == null)
                {
                    return 1;
                }

                return (vProduktY.Nummer ?? 0).CompareTo(vProduktX.Nummer ?? 0);
            }
        }
    }
}
