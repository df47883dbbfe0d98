/*
 * Keeps a filtered and sorted copy of the cached customers in _kundenlist and wraps it in a
 * ListCollectionView, which serves as DataContext for the grid, the details list and the edit
 * control; the view's current item is the customer being edited. Every reload goes through
 * RefreshView and SearchKundeInContext, which rebuild the list from AppData.KundeList using the
 * search text, the reminder, supplier and recycle-bin flags and the product filters, then put back
 * the remembered grid selection and the current item. Create, copy, save and delete write through
 * KundeDal, refresh AppData caches and merge only the changed customers back into the list.
 * _isDirty connects the edit control to every path that leaves the current customer, and each of
 * those paths asks about saving first. Init must run before any handler, because it creates the
 * view. Other screens are opened by raising the bubbling LoadControl event with a ShowEventsArgs.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Import;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.Reports.EventArgsHelpers;
using SelteFen.SubControls;
using SelteFen.Windows;
using Microsoft.Win32;
using MixERP.Net.VCards;
using MixERP.Net.VCards.Models;
using MixERP.Net.VCards.Serializer;
using MixERP.Net.VCards.Types;
using Newtonsoft.Json;
using Address = MixERP.Net.VCards.Models.Address;
using Color = System.Drawing.Color;
using Email = MixERP.Net.VCards.Models.Email;
using MessageBox = SelteFen.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using Deserializer = MixERP.Net.VCards.Deserializer;

namespace SelteFen.UserControls
{
    public partial class KundeUserControl
    {
        /// <summary>
        /// Backing list of _view. LoadKundenList reloads it as a whole and AddItems and
        /// ReNewOrDeleteItems patch it in place, so the view and every control bound to it follow
        /// without being rebound.
        /// </summary>
        private readonly SolmeRelList<Kunde> _kundenlist = new SolmeRelList<Kunde>();
        /// <summary>
        /// IDs of customers selected in the grid, kept across list reloads.
        /// MainDataGrid_OnSelectionChanged updates it only for visible rows, so a selected customer
        /// hidden by a filter stays remembered and RestoreSelection selects it again when it
        /// reappears.
        /// </summary>
        private readonly HashSet<int> _selectedRowIds = new HashSet<int>();
        /// <summary>
        /// File names, resolved through Extensions.GetSettingsPath, under which SaveLayout writes
        /// and RestoreLayout reads the dock layout and the grid layout.
        /// </summary>
        public const string KundePageSettingsK = "KundePageSettingsK.xml";
        public const string KundeGridSettingsK = "KundeGridSettingsK.xml";
        private const string KundenPrefixK = "Kunden-";
        /// <summary>
        /// True while the grid lists the recycle bin; SearchKundeInContext passes the flag into
        /// Helpers.SearchInKunde on every search.
        /// </summary>
        public bool IsRecycleBinActive => showRecycleBin;

        /// <summary>
        /// Bubbling routed event through which this control asks an enclosing element to show
        /// another control; the ShowEventsArgs carries the control type, the action and an optional
        /// ID.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent("LoadControl",
            RoutingStrategy.Bubble, typeof(ShowEventHandler), typeof(UserControl));

        /// <summary>
        /// Set by MarkAsDirtyEditValueChanged whenever an edit value changes, and cleared after a
        /// save, a declined save or a list reload. AskSaveIfDirty and ViewCurrentChanging read it
        /// to decide whether to ask about saving.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// Guards the one-time view setup in Init, and makes the tab and document-list handlers
        /// ignore events that fire before that setup.
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// Search text last taken from tbSearchGrid. SearchKundeInContext reads it inside Task.Run,
        /// so it is copied here on the UI thread instead of being read from the text box there.
        /// </summary>
        private string? _searchString;

        /// <summary>
        /// Created by the first Init call; every member that touches it assumes Init has already
        /// run.
        /// </summary>
        private ListCollectionView _view = null!;

        /// <summary>
        /// Reminder filter: while set, only customers whose Wiedervorlagedatum is today or earlier
        /// are listed. Init sets it for ActionErinnerungen, and Init and ClearSearchFilters clear
        /// it.
        /// </summary>
        private bool _isErinnerungen;

        /// <summary>
        /// Supplier filter: while set, only customers with IstLieferant are listed.
        /// </summary>
        private bool _isLieferant;

        private bool showRecycleBin;

        /// <summary>
        /// Set while RestoreSelection writes the grid selection, so MainDataGrid_OnSelectionChanged
        /// does not rewrite _selectedRowIds from the selection that is being applied.
        /// </summary>
        private bool _stopCapturingSelection;

        public KundeUserControl()
        {
            InitializeComponent();
            Unloaded += KundeUserControl_Unloaded;
        }

        /// <summary>
        /// Leaving the control while the recycle bin is open switches back to the normal list, so
        /// the next showing does not start in recycle bin mode with the default buttons hidden.
        /// </summary>
        private void KundeUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (IsRecycleBinActive)
            {
                BtnCloseRecycleBinClick(null, null);
            }
        }

        /// <summary>
        /// Runs each time the control is shown. It reloads all caches, sets up the view once,
        /// applies the requested action, fills the template and product combos, then loads the list
        /// and selects pE.OpenId if one is given.
        /// </summary>
        public async Task Init(ShowEventsArgs? pE)
        {
            // Both filters are reset on every call, and only the matching action below turns one
            // of them back on before the list is built.
            _isErinnerungen = false;
            _isLieferant = false;
            Common.Dbg("Init RefreshAll 1");
            await AppData.RefreshAll();
            Common.Dbg("Init RefreshAll 2");
            Common.Dbg("Init _isInit 1");
            // The view, its handlers and the restored layout are set up on the first call only;
            // later calls reuse them. Because the view is the DataContext, the grid, the details
            // list and the edit control (bound to the current item through "/") all share one
            // current customer.
            if (!_isInit)
            {
                DataContext = _view = new ListCollectionView(_kundenlist);
                _view.CurrentChanging += ViewCurrentChanging;
                _view.CurrentChanged += ViewCurrentChanged;

                RestoreLayout();
                dokVorschauListendruck.RefreshEmail();

                _isInit = true;
            }

            // Sorts by customer number, highest first; see KundeSorter.
            _view.CustomSort = new KundeSorter();
            Common.Dbg("Init _isInit 2");

            Common.Dbg("Init switch action 1");
            // The action only picks the tab and the filter flags. The list itself is loaded
            // afterwards by RefreshView, which also makes pE.OpenId current, so with ActionOpen
            // the details tab shows the requested customer once loading has finished.
            if (pE != null)
            {
                switch (pE.Action)
                {
                    case ControlAction.ActionOpen:
                        ShowTabDetails();
                        break;
                    case ControlAction.ActionNeu:
                        // ActionNeu creates a new customer in the database and selects it before
                        // the list reload below runs.
                        await CreateNewAsync();
                        break;
                    case ControlAction.ActionAlleLieferanten:
                        _isLieferant = true;
                        ShowTabGrid();
                        break;
                    case ControlAction.ActionErinnerungen:
                        _isErinnerungen = true;
                        ShowTabGrid();
                        break;
                    default:
                        ShowAll();
                        break;
                }
            }
            else
            {
                ShowAll();
            }

            Common.Dbg("Init switch action 2");

            Common.Dbg("Init InitListendruckCb 1");
            InitListendruckCb();
            Common.Dbg("Init InitListendruckCb 2");

            Common.Dbg("Init cbProduktSearch, cbProduktSearchNot fill 1");
            // One product list feeds both the include filter and the exclude filter.
            List<Produkt> vListProduktAll = ProduktDataAccess.GetAll();
            cbProduktSearch.ItemsSource = vListProduktAll;
            cbProduktSearchNot.ItemsSource = vListProduktAll;
            Common.Dbg("Init cbProduktSearch, cbProduktSearchNot fill 2");

            _isDirty = false;

            // Marks the edit control's product list as stale.
            kundeEditControl.NeedProduktListReload = true;

            Common.Dbg("Init RefreshView 1");
            // pNeedRefresh is false because AppData.RefreshAll at the top has already reloaded the
            // caches.
            await RefreshView(pE?.OpenId, false);
            Common.Dbg("Init RefreshView 2");

            Common.Dbg("Init MonatsStatistikUc?.Refresh(); 1");
            MonatsStatistikUc?.Refresh();
            Common.Dbg("Init MonatsStatistikUc?.Refresh(); 2");
        }

        /// <summary>
        /// Runs after the view's current customer changes. It refreshes the month statistics and
        /// reloads the edit control's data tied to that customer. LoadKundenList and AddItems
        /// detach this handler while they change the list.
        /// </summary>
        private async void ViewCurrentChanged(object? sender, EventArgs e)
        {
            MonatsStatistikUc?.Refresh();

            kundeEditControl?.ReloadUserPassData();
            await kundeEditControl?.ReloadProduktLieferantenList()!;
            await kundeEditControl?.ReloadAttachmentList()!;
        }

        private void ShowAll()
        {
            ClearSearchFilters();
            ShowTabGrid();
        }

        private void InitListendruckCb()
        {
            List<string> vFileNames = ReportHelper.GetDokumentReports(AppSettings.FilterKunden, true);
            cbListendruck.ItemsSource = vFileNames;
            // ??= keeps a template that is already selected and only falls back to the first name
            // when nothing is selected. With no templates the selection stays null and
            // GenerateListendruck builds nothing.
            cbListendruck.SelectedItem ??= vFileNames.FirstOrDefault();
        }

        /// <summary>
        /// Tab indexes follow panelsDocumentGroup: 0 home, 1 customer grid, 2 details, 3 documents,
        /// 4 list print. Focus moves to the name field only when the tab actually changes.
        /// </summary>
        private void ShowTabDetails()
        {
            if (panelsDocumentGroup.SelectedTabIndex != 2)
            {
                panelsDocumentGroup.SelectedTabIndex = 2;
                kundeEditControl.SetNameFocus();
            }
        }

        /// <summary>
        /// Switching to the grid tab always moves keyboard focus to the search box.
        /// </summary>
        private void ShowTabGrid()
        {
            panelsDocumentGroup.SelectedTabIndex = 1;
            tbSearchGrid.Focus();
        }

        /// <summary>
        /// Wrapper that lets handlers subscribe to the LoadControl routed event with ordinary event
        /// syntax.
        /// </summary>
        public event ShowEventHandler ShowControl
        {
            add => AddHandler(LoadControl, value);
            remove => RemoveHandler(LoadControl, value);
        }
        #region Buttons Events

        /// <summary>
        /// Newsletter import: reads a CSV file, lets the user pick a newsletter type in a modal
        /// window and applies that type to the rows read. Cancelling either dialog writes nothing.
        /// </summary>
        private async void BtnImportNewsletterClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var vOFDs = new System.Windows.Forms.OpenFileDialog {Filter = ".CSV |*.csv"};
                if (vOFDs.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                ShowLoadingPanel();

                var vNewsletterUpdates = await KundeDal.ReadNewsletterCsv(vOFDs.FileName);
                // The cursor set by ShowLoadingPanel is released before the modal type window
                // opens.
                Mouse.OverrideCursor = null;

                var vPopup = new NewsletterTypSelectWindow(vNewsletterUpdates!) {Owner = Window.GetWindow(this)};
                if (vPopup.ShowDialog() == true)
                {
                    var vNewsletterTyp = vPopup.SelectedNewsletterTyp;
                    await KundeDal.UpdateNewsletter(vNewsletterUpdates!, vNewsletterTyp);
                    // Only the customer cache is reloaded here, so RefreshView is given false and
                    // does not read the changed customers a second time.
                    await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde);
                    AppSettings.Save(pNeedUiUpdate: true);
                    await RefreshView(null, false);
                    MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.ImportErfolgreich);
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                HideLoadingPanel();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Writes the selected customers (or the current one) as vCards, one .vcf file per
        /// customer, into a folder the user picks.
        /// </summary>
        private void BtnExportvCardClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var vExportInOneFile = false;
                // GetSelectedItems falls back to the current customer when no grid rows are
                // selected, so with a single customer open only that one is exported.
                List<Kunde> vSelectedCustomers = GetSelectedItems();
                List<VCard> vCards = MapVCardsFromCustomers(vSelectedCustomers);

                // folder browser dialog
                var vFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                vFolderBrowserDialog.Description =
                    AppDataSettings.Localization.AppSettings.PleaseSelectTheFolder;

                using System.Windows.Forms.FolderBrowserDialog vFbd = vFolderBrowserDialog;
                if (vFbd.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                    !string.IsNullOrWhiteSpace(vFbd.SelectedPath))

                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    string vSelectedDir = vFbd.SelectedPath;

                    var vAllvCards = new StringBuilder();
                    var vUsedFileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var vCard in vCards.AsParallel())
                    {
                        string vWriter = VCardSerializer.Serialize(vCard);

                        if (vExportInOneFile)
                        {
                            vAllvCards.Append(vWriter);
                        }
                        else
                        {
                            string vFileName;
                            // When both first and last name are empty the result is a single
                            // space, which counts as white space, so the organization name is used
                            // instead.
                            vFileName = vCard.FirstName + ' ' + vCard.LastName;
                            if (string.IsNullOrWhiteSpace(vFileName))
                            {
                                vFileName = vCard.Organization;
                            }

                            // After CleanUp, backslash, slash and pipe are replaced with
                            // underscores so they do not act as path separators when Path.Combine
                            // builds the target path.
                            vFileName = vFileName.CleanUp()
                                .Replace("\\", "_")
                                .Replace("/", "_")
                                .Replace("|", "_");


                            string vUniqueName = vFileName;
                            for (var i = 2; !vUsedFileNames.Add(vUniqueName); i++)
                            {
                                vUniqueName = vFileName + " (" + i + ")";
                            }

                            File.WriteAllText(Path.Combine(vSelectedDir, vUniqueName + ".vcf"), vWriter);
                        }
                    }

                    if (vExportInOneFile)
                    {
                        File.WriteAllText(Path.Combine(vSelectedDir, "contacts.vcf"), vAllvCards.ToString());
                    }

                    MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.ExportErfolgreich);
                }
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

        /// <summary>
        /// vCard import: every .vcf file in the chosen folder is read, each card becomes a new
        /// customer with the next customer number, and the whole batch is bulk inserted before the
        /// caches and the list are reloaded.
        /// </summary>
        private async void BtnImportvCardClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // folder browser dialog
                var vFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                vFolderBrowserDialog.Description =
                    AppDataSettings.Localization.AppSettings.PleaseSelectTheFolder;

                using System.Windows.Forms.FolderBrowserDialog vFbd = vFolderBrowserDialog;
                if (vFbd.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                    !string.IsNullOrWhiteSpace(vFbd.SelectedPath))
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // Directory.GetFiles without search options lists only the chosen folder
                    // itself, not its subfolders.
                    var vCards = new List<VCard>();

                    // Get all vcard files from the selected folder
                    IEnumerable<string> vFiles = Directory.GetFiles(vFbd.SelectedPath)
                        .Where(x => x.EndsWith(".vcf"));

                    foreach (string vFile in vFiles.AsParallel())
                    {
                        // A file that fails to deserialize is skipped and the import continues
                        // with the remaining files.
                        try
                        {
                            IEnumerable<VCard> vSerializedCards = Deserializer.Deserialize(vFile);
                            vCards.AddRange(vSerializedCards);
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    List<Kunde> vNewCustomers = MapCustomersFromVCards(vCards);

                    if (vNewCustomers.Any())
                    {
                        // With no cards read nothing is inserted, but the caches and the list are
                        // still refreshed and the success message is still shown.
                        KundeDal.BulkInsertKunden(vNewCustomers.ToDataTable("Kunden"));
                    }

                    await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde);
                    AppSettings.Save(pNeedUiUpdate: true);
                    await RefreshView(null, false);
                    MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.ImportErfolgreich);
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Used by the "Alle" buttons on both the grid and the details tab: resets every filter and
        /// reloads the list, reading changed customers first.
        /// </summary>
        private async void BtnSearchAlleClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ClearSearchFilters();
                await RefreshView();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Clears the reminder and supplier flags, the grid filter and sorting, both product
        /// filters and the search text. The text box handler is detached while the text is cleared;
        /// otherwise clearing it would start its own RefreshView, and the callers already refresh.
        /// </summary>
        private void ClearSearchFilters()
        {
            _isLieferant = false;
            _isErinnerungen = false;

            mainDataGrid.FilterString = string.Empty;
            mainDataGrid.ClearSorting();
            cbProduktSearch.UnselectAllItems();
            cbProduktSearchNot.UnselectAllItems();
            tbSearchGrid.EditValueChanged -= TbSearchEditValueChanged;
            tbSearchGrid.Text = string.Empty;
            tbSearchGrid.EditValueChanged += TbSearchEditValueChanged;

            // Keeps _searchString in line with the now empty text box, so the next search runs
            // without text.
            _searchString = tbSearchGrid.Text;
        }

        private async void BtnSaveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await SaveAsync();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
        }

        /// <summary>
        /// Maps the edit control back into a Kunde and writes it. It then refreshes the settings
        /// and product caches and merges the customers returned by AppData.ReadChangedKundeAsync
        /// into the list instead of reloading the whole list. Errors are logged and shown here and
        /// are not passed on; a failed write leaves _isDirty set.
        /// </summary>
        private async Task SaveAsync()
        {
            try
            {
                Common.Dbg("Kunde SaveAsync 1");
                ShowLoadingPanel();

                // MapKunde can return null; then nothing is written, but the dirty flag is still
                // cleared below.
                Kunde? vFirstSelectItem = kundeEditControl.MapKunde();

                if (vFirstSelectItem != null)
                {
                    await KundeDal.UpdateAsync(vFirstSelectItem);
                }

                _isDirty = false;

                await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung, AppData.CacheToRefresh.Produkt);
                List<Kunde> changedBases = await AppData.ReadChangedKundeAsync();
                ReNewOrDeleteItems(changedBases);
                Common.Dbg("RefreshItem");

                await AppSettingsListBoxes.RefreshAsync();
                Common.Dbg("Kunde SaveAsync 2");
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Returns the grid's selected rows. When no rows are selected it returns a list holding
        /// only the current customer, and when there is no current customer either it returns an
        /// empty list; it never returns null.
        /// </summary>
        private List<Kunde> GetSelectedItems()
        {
            List<Kunde> vSelectedItems = mainDataGrid.SelectedItems.Cast<Kunde>().ToList();

            if (vSelectedItems.Count == 0)
            {
                var selectedCustomers = new List<Kunde>();
                Kunde? cu = GetCurrentItem();
                if (cu != null)
                {
                    selectedCustomers.Add(cu);
                }

                return selectedCustomers;
            }

            return vSelectedItems;
        }

        /// <summary>
        /// Grid delete: remembers the view position, runs the confirmed delete, then selects the
        /// row at the same position, or the last row if the list has become shorter.
        /// </summary>
        private async void BtnDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Common.Dbg("BtnDeleteClick 1");

                Kunde[]? vSelectedItems = GetSelectedItems()?.ToArray();

                if (vSelectedItems != null && vSelectedItems.Any())
                {
                    ShowLoadingPanel();
                    int vCurrentPosition = _view.CurrentPosition;

                    await DeleteAsync(vSelectedItems);
                    SetLastSelectedPosition(vCurrentPosition);
                    Common.Dbg("SetLastSelectedPosition");
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                HideLoadingPanel();
                Common.Dbg("BtnDeleteClick 2");
            }
        }

        /// <summary>
        /// Reselects by position after rows are removed. Example: position 7 and a view now holding
        /// 5 rows gives Math.Min(7, 4) = 4, the last row; on an empty view the result is -1 and no
        /// item is current. Moving to null first makes the following move a real change, so
        /// CurrentChanged fires and the edit control reloads even if another customer now sits at
        /// the same index. A negative input, meaning nothing was current, leaves the view alone.
        /// </summary>
        private void SetLastSelectedPosition(int pCurrentPosition)
        {
            if (_view != null && pCurrentPosition >= 0)
            {
                _view.MoveCurrentTo(null);
                int vSelectPosition = Math.Min(pCurrentPosition, _view.Count - 1);
                _view.MoveCurrentToPosition(vSelectPosition);
                RefreshDetailsListScroll();
            }
        }

        /// <summary>
        /// A null or empty array returns before any question is asked. Errors are shown to the user
        /// and are not passed on.
        /// </summary>
        private async Task DeleteAsync(Kunde[] pKundesToDelete)
        {
            try
            {
                if (pKundesToDelete == null || pKundesToDelete.Length == 0)
                {
                    return;
                }

                await DeleteItemsAsync(pKundesToDelete);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
        }

        /// <summary>
        /// Restores the given customers from the recycle bin, reloads the caches and clamps the
        /// previous position to the view length as SetLastSelectedPosition does. Errors are only
        /// logged.
        /// </summary>
        private async Task RestoreAsync(Kunde[] pSelectedItems)
        {
            try
            {
                if (pSelectedItems == null || pSelectedItems.Length == 0)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;
                Common.Dbg("Start Restore");
                await KundeDal.RestoreAsync(pSelectedItems);
                Common.Dbg("End restore");

                int vCurrentPosition = _view.CurrentPosition;
                await DataBindAsync();

                if (_view != null && vCurrentPosition >= 0)
                {
                    int vSelectPosition = Math.Min(vCurrentPosition, _view.Count - 1);
                    _view.MoveCurrentToPosition(vSelectPosition);
                }

                Common.Dbg("DataBindAsync");
                mainDataGrid.UnselectAll();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Final delete from the recycle bin, confirmed with the same question text as a normal
        /// delete. Any answer other than Yes leaves everything unchanged.
        /// </summary>
        private async Task DeletePhysically(Kunde[] pSelectedItems)
        {
            if (pSelectedItems == null || pSelectedItems.Length == 0)
            {
                return;
            }

            string vMessage = CreateDeleteQuestionString(pSelectedItems);
            string vTitle = AppDataSettings.Localization.AppSettings.DeleteCustomers;
            if (MessageBox.ShowQuestion(vMessage, vTitle) == MessageBoxResult.Yes)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Common.Dbg("Start DeletePhysical");
                await KundeDal.DeletePhysicalAsync(pSelectedItems);
                Common.Dbg("End DeletePhysical");

                await DataBindAsync();
                Common.Dbg("DataBindAsync");
                mainDataGrid.UnselectAll();
            }
        }

        /// <summary>
        /// Builds the confirmation text. Up to 10 customers are all listed by name. With more, it
        /// shows the first 9 names, a "..." line, the last name and the localized total label: 12
        /// customers give names 1 to 9, "...", name 12 and the label followed by 12.
        /// </summary>
        private static string CreateDeleteQuestionString(Kunde[] pSelectedItems)
        {
            string vMessage = AppDataSettings.Localization.AppSettings.AreYouSure + Environment.NewLine +
                              Environment.NewLine;

            // Exactly 10 customers take the else branch, so all 10 names are listed.
            if (pSelectedItems.Length > 10)
            {
                for (var i = 0; i < 9; i++)
                {
                    Kunde vItem = pSelectedItems[i];
                    vMessage += vItem.Name + "\n";
                }

                vMessage += "...\n";
                vMessage += pSelectedItems[pSelectedItems.Length - 1].Name + "\n\n";
                vMessage += AppDataSettings.Localization.AppSettings.Total + ": " + pSelectedItems.Length;
            }
            else
            {
                foreach (Kunde vItem in pSelectedItems)
                {
                    vMessage += vItem.Name + "\n";
                }
            }

            vMessage += Environment.NewLine + AppDataSettings.Localization.AppSettings.ToDelete;
            return vMessage;
        }

        /// <summary>
        /// Delete from the details tab. It works like BtnDeleteClick but always acts on the current
        /// customer only, never on the grid selection.
        /// </summary>
        private async void BtnDeleteDetailClick(object pSender, RoutedEventArgs pE)
        {
            Common.Dbg("BtnDeleteDetailClick 1");
            try
            {
                Kunde? vSelectedItem = GetCurrentItem();
                if (vSelectedItem != null)
                {
                    int vCurrentPosition = _view.CurrentPosition;

                    ShowLoadingPanel();
                    await DeleteAsync(new[] {vSelectedItem});

                    SetLastSelectedPosition(vCurrentPosition);
                    Common.Dbg("SetLastSelectedPosition");
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                HideLoadingPanel();
                Common.Dbg("BtnDeleteDetailClick 2");
            }
        }

        /// <summary>
        /// There are two delete paths. When every listed row is selected, no filter is active and
        /// the view holds more than 100 customers, a separate question leads to
        /// KundeDal.DeleteAllKunden and a full
        /// reload; 150 of 150 rows takes this path, 100 of 100 does not. Otherwise the question
        /// with the listed names leads to KundeDal.DeleteAsync, and only the changed customers are
        /// merged back. In every case the grid selection is cleared afterwards, even when the user
        /// answered No.
        /// </summary>
        private async Task DeleteItemsAsync(Kunde[] pSelectedItems)
        {
            Common.Dbg("DeleteItemsAsync 1");
            // _view.Count is the number of rows currently listed after filtering.
            if (pSelectedItems.Length == _view.Count && _view.Count > 100 && string.IsNullOrEmpty(_searchString) &&
                !_isErinnerungen && !_isLieferant && !showRecycleBin &&
                !cbProduktSearch.SelectedItems.Cast<object>().Any() &&
                !cbProduktSearchNot.SelectedItems.Cast<object>().Any())
            {
                if (MessageBox.ShowQuestion(Localization.KundenResource
                        .WollenSieWirklichAlleKundenPermanentLöschenNKeinPapierkorb.ToStringWithNewLine()) ==
                    MessageBoxResult.Yes)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    Common.Dbg("Start Delete");
                    // After this path the list is rebuilt from the reloaded caches instead of
                    // being merged, and the list boxes held by AppSettingsListBoxes are refreshed.
                    KundeDal.DeleteAllKunden();
                    Common.Dbg("End Delete");

                    await DataBindAsync();
                    Common.Dbg("DataBindAsync");

                    await RefreshView(null, false);
                    Common.Dbg("RefreshView");

                    AppSettingsListBoxes.Refresh();
                    Common.Dbg("AppSettingsListBoxes.Refresh");
                }
            }
            else
            {
                string vMessage = CreateDeleteQuestionString(pSelectedItems);
                string vTitle = AppDataSettings.Localization.AppSettings.DeleteCustomers;
                if (MessageBox.ShowQuestion(vMessage, vTitle) == MessageBoxResult.Yes)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    Common.Dbg("Start KundeDal.DeleteAsync");
                    await KundeDal.DeleteAsync(pSelectedItems);
                    Common.Dbg("End KundeDal.DeleteAsync");

                    // The settings cache is reloaded before the changed customers are read and
                    // merged.
                    await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung);

                    // Genommene Kunden zum Aktualisieren lesen
                    List<Kunde> changedBases = await AppData.ReadChangedKundeAsync();
                    Common.Dbg("AppData.RefreshAsync");

                    ReNewOrDeleteItems(changedBases);
                }
            }

            mainDataGrid.UnselectAll();
            Common.Dbg("DeleteItemsAsync 2");
        }

        private async void BtnNewClick(object pSender, RoutedEventArgs pE)
        {
            await CreateNewAsync();
        }

        /// <summary>
        /// Creates a customer in the database, adds it to the list, makes it current and opens the
        /// details tab. Both "Neu" buttons are disabled until this finishes, so a second click
        /// cannot start another creation in the meantime.
        /// </summary>
        private async Task CreateNewAsync()
        {
            try
            {
                btnLoad.IsEnabled = false;
                BtnNew.IsEnabled = false;
                if (!await AskSaveIfDirty())
                {
                    return;
                }
                ShowLoadingPanel();

                // Neuer Kunde
                Kunde? vKunde = await KundeDal.CreatePhysicalAsync();

                // Geänderte Kunden zum Aktualisieren lesen
                List<Kunde> vChangedKunde = await AppData.ReadChangedKundeAsync();

                // With exactly one changed customer the new one is appended. With any other count
                // the changes are merged through ReNewOrDeleteItems, which also covers other
                // customers changed in the meantime.
                if (vChangedKunde.Count == 1)
                {
                    AddItems(vChangedKunde);
                }
                else
                {
                    ReNewOrDeleteItems(vChangedKunde);
                }

                // Selects the new record by its ID. If the active filters hide it, no item is
                // current afterwards (see SetCurrentItem).
                SetCurrentItem(vKunde?.ID);

                ShowTabDetails();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                BtnNew.IsEnabled = true;
                btnLoad.IsEnabled = true;

                Mouse.OverrideCursor = null;
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Merges a batch of changed customers into _kundenlist: items whose Status is 200 are
        /// removed and all others go through ReNewItems. A null or empty batch changes nothing but
        /// still redraws the two list boxes.
        /// </summary>
        private void ReNewOrDeleteItems(List<Kunde> changedItems)
        {
            Common.Dbg("ReNewOrDeleteItems 1");
            var vToDeleteFromList = new List<Kunde>();
            var toInsert = new List<Kunde>();

            if (changedItems != null)
            {
                foreach (Kunde vItem in changedItems)
                {
                    if (vItem.Status == (int)DokumentStatus.Deleted)
                    {
                        vToDeleteFromList.Add(vItem);
                    }
                    else
                    {
                        toInsert.Add(vItem);
                    }
                }
            }

            // Delete all deleted
            if (vToDeleteFromList.Any())
            {
                Common.Dbg("ReNewOrDeleteItems Delete 1");
                _kundenlist.RemoveItems(vToDeleteFromList, true);
                Common.Dbg("ReNewOrDeleteItems Delete 2");
            }

            if (toInsert.Any())
            {
                _kundenlist.ReNewItems(toInsert, true);
            }

            RefreshDetailAndListendruckLists();
            Common.Dbg("ReNewOrDeleteItems 2");
        }

        /// <summary>
        /// Forces the details list and the list-print list box to redraw their items after in-place
        /// changes to the shared list.
        /// </summary>
        private void RefreshDetailAndListendruckLists()
        {
            detailsList.Items.Refresh();
            kundeListBox.Items.Refresh();
        }

        /// <summary>
        /// Copies the first selected grid row, or the current customer when no rows are selected.
        /// </summary>
        private async void BtnCopyClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Kunde vCopyItem = GetSelectedItems().FirstOrDefault()!;
                await Copy(vCopyItem);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Follows the same flow as CreateNewAsync, with KundeDal.CopyAsync producing the new
        /// record; a null source returns at once. Both copy buttons are disabled meanwhile through
        /// SetCurrentValue, which leaves any bindings on IsEnabled in place.
        /// </summary>
        private async Task Copy(Kunde? pCopyItem)
        {
            try
            {
                if (pCopyItem == null)
                {
                    return;
                }

                btnCopy.SetCurrentValue(IsEnabledProperty, false);
                BtnCopy.SetCurrentValue(IsEnabledProperty, false);
                await AskSaveIfDirty();
                ShowLoadingPanel();

                // Neuer Kunde
                Kunde? vKunde = await KundeDal.CopyAsync(pCopyItem);

                // Geänderte Kunden zum Aktualisieren lesen
                List<Kunde> vChangedKunde = await AppData.ReadChangedKundeAsync();

                if (vChangedKunde.Count == 1)
                {
                    AddItems(vChangedKunde);
                }
                else
                {
                    ReNewOrDeleteItems(vChangedKunde);
                }

                // The grid selection is cleared before the copy becomes current, so a later
                // GetSelectedItems falls back to the copy.
                mainDataGrid.UnselectAll();
                SetCurrentItem(vKunde?.ID);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
            finally
            {
                btnCopy.SetCurrentValue(IsEnabledProperty, true);
                BtnCopy.SetCurrentValue(IsEnabledProperty, true);
                Mouse.OverrideCursor = null;
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// A double click on a grid row opens the details tab. Unlike ShowTabDetails, it does not
        /// move focus to the name field.
        /// </summary>
        private void KundeGridMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            panelsDocumentGroup.SelectedTabIndex = 2;
        }

        /// <summary>
        /// Rebuilds the document preview when another document is chosen, but only after Init and
        /// only while the documents tab is active, so no report is rendered for a hidden tab.
        /// </summary>
        private async void DokumentListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_isInit || !dpDokument.IsActive)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;
                await RefreshDocumentPreview();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                Common.Dbg("DokumentListSelectionChanged End");
            }
        }

        private async void BtnCopyDetailsClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Kunde? vCopyItem = GetCurrentItem();
                await Copy(vCopyItem);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Exports the report shown in the list-print preview to a PDF in the work folder and opens
        /// a MAPI mail dialog with that file attached and a single space as recipient. When the
        /// preview has no report it returns early, and the finally block still resets the cursor.
        /// </summary>
        private void SendMailListendruckClick(object pSender, SendMailRoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                XtraReport vReport = dokVorschauListendruck.GetReport();
                if (vReport == null)
                {
                    return;
                }

                string vTempFileName = vReport.Name + ".pdf";
                string vTempfilePath = Extensions.GetWorkPath(vTempFileName, true);
                vReport.ExportToPdf(vTempfilePath);

                var vMailMessage = new MapiMailMessage(vReport.Name);
                const string vRecipientName = " ";
                vMailMessage.Recipients.Add(vRecipientName);
                vMailMessage.Files.Add(vTempfilePath);
                vMailMessage.ShowDialog();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
#endregion

        #region Btn Import / Export Events

        /// <summary>
        /// Opens the import wizard modally, then reloads the list (reading changed customers first)
        /// and reselects the customer that was current before the import.
        /// </summary>
        private async void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Kunde? vSelectedItem = GetCurrentItem();
                Window? w = new ImportWizard(WizardExportTarget.Kunden) {Owner = Window.GetWindow(this)};
                w.ShowDialog();

                await RefreshView(vSelectedItem?.ID);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Exports the grid to CSV, XLS or PDF depending on how the chosen file name ends, then
        /// offers to open the file with its associated program through Process.Start.
        /// </summary>
        private void BtnExportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vSaveFileDialog = new SaveFileDialog
                {
                    FileName = Helpers.GetFileNameDate(AppDataSettings.Localization.AppSettings.Customer),
                    Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportFile,
                    Filter = @"Csv |*.csv|Excel |*.xls|Pdf |*.pdf"
                };
                if (vSaveFileDialog.ShowDialog() == true)
                {
                    if (vSaveFileDialog.FileName.EndsWith("csv"))
                    {
                        // CSV goes through Helpers.CsvExporter on the grid, while XLS and PDF use
                        // the table view's own export, with XLS cells written as text.
                        Helpers.CsvExporter(vSaveFileDialog.FileName, mainDataGrid, WizardExportTarget.Kunden, true, false);
                    }

                    if (vSaveFileDialog.FileName.EndsWith("xls"))
                    {
                        var vXlsExportOptions = new XlsExportOptions(TextExportMode.Text, false);
                        mainDataGridTableView.ExportToXls(vSaveFileDialog.FileName, vXlsExportOptions);
                    }

                    if (vSaveFileDialog.FileName.EndsWith("pdf"))
                    {
                        var vPdfOptions = new PdfExportOptions();
                        mainDataGridTableView.ExportToPdf(vSaveFileDialog.FileName, vPdfOptions);
                    }

                    if (MessageBox.ShowQuestion(AppDataSettings.Localization.AppSettings.DoYouWantToOpen,
                        AppDataSettings.Localization.AppSettings.OpenFile) == MessageBoxResult.Yes)
                    {
                        Process.Start(vSaveFileDialog.FileName);
                    }
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
        }

        /// <summary>
        /// Works like BtnExportClick but offers CSV only and sets the last CsvExporter argument to
        /// true.
        /// </summary>
        private void BtnExportSelektierteClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var vSaveFileDialog = new SaveFileDialog
                {
                    FileName = Helpers.GetFileNameDate(AppDataSettings.Localization.AppSettings.Customer),
                    Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportFile,
                    Filter = @"Csv |*.csv"
                };
                if (vSaveFileDialog.ShowDialog() == true)
                {
                    if (vSaveFileDialog.FileName.EndsWith("csv"))
                    {
                        Helpers.CsvExporter(vSaveFileDialog.FileName, mainDataGrid, WizardExportTarget.Kunden, true, true);
                    }

                    if (MessageBox.ShowQuestion(AppDataSettings.Localization.AppSettings.DoYouWantToOpen,
                        AppDataSettings.Localization.AppSettings.OpenFile) == MessageBoxResult.Yes)
                    {
                        Process.Start(vSaveFileDialog.FileName);
                    }
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
        }
        #endregion

        private async void BtnListendruckClick(object pSender, RoutedEventArgs pE)
        {
            await GenerateListendruck();
        }

        /// <summary>
        /// The template file name is AppSettings.FilterKunden, then the combo's selected text, then
        /// ".repx". Any error is reported as a template with that name that could not be opened.
        /// </summary>
        private async Task GenerateListendruck()
        {
            var vReportName = string.Empty;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The name is built before the null check so the error message can show it; with
                // no selection no report is built.
                vReportName = AppSettings.FilterKunden + cbListendruck.SelectedItem + ".repx";
                if (cbListendruck.SelectedItem != null)
                {
                    await ReadAndCreateReport(vReportName);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                MessageBox.ShowError(string.Format(Localization.KundenResource.CannotOpenTemplate, vReportName),
                    Localization.KundenResource.ErrorOpenTheTemplate);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Opens the report designer for the selected list template, with the customers in the
        /// list-print list box as data. Afterwards it refills the template combo and rebuilds the
        /// preview from the template file.
        /// </summary>
        private async void EditListenVorlageClick(object pSender, RoutedEventArgs pE)
        {
            var vReportName = string.Empty;

            try
            {
                if (cbListendruck.SelectedItem != null)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    vReportName = AppSettings.FilterKunden + cbListendruck.SelectedItem + ".repx";
                    ReportHelper.LoadReportDesigner(Extensions.GetVorlagenPath(vReportName), vReportName,
                        GetDataSource());
                    InitListendruckCb();
                    await ReadAndCreateReport(vReportName);
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                MessageBox.ShowError(string.Format(Localization.KundenResource.CannotOpenTemplate, vReportName),
                    Localization.KundenResource.ErrorOpenTheTemplate);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Every "Erstellen" menu entry on the grid and details tabs goes through
        /// GenerateNewDokument with the control type of its document kind.
        /// </summary>
        private async void SpWriteAngebotClick(object pSender, RoutedEventArgs pE)
        {
            await GenerateNewDokument(ControlType.AngeboteControl);
        }

        private async void SpWriteRechnungClick(object pSender, RoutedEventArgs pE)
        {
            await GenerateNewDokument(ControlType.RechnungenControl);
        }

        private async void SpWriteAuftragClick(object pSender, RoutedEventArgs pE)
        {
            await GenerateNewDokument(ControlType.AufträgeControl);
        }

        private async void SpWriteLieferscheinClick(object pSender, RoutedEventArgs pE)
        {
            await GenerateNewDokument(ControlType.LieferscheineControl);
        }

        private async void SpWriteGutschriftClick(object pSender, RoutedEventArgs pE)
        {
            await GenerateNewDokument(ControlType.GutschriftenControl);
        }

        private async void SpOffenerAuftragClick(object pSender, RoutedEventArgs pE)
        {
            await GenerateNewDokument(ControlType.OffenerAuftragControl);
        }

        private async void SpWriteBriefClick(object pSender, RoutedEventArgs pE)
        {
            await GenerateNewDokument(ControlType.BriefControl);
        }

        /// <summary>
        /// Asks about saving pending edits and stops on Cancel. It then raises LoadControl, asking
        /// the given control to create a new document for the first selected customer, or for the
        /// current one when no rows are selected. With no customer at all the event carries no
        /// OpenId.
        /// </summary>
        private async Task GenerateNewDokument(ControlType pControlType)
        {
            if (await CanLeaveOrClose())
            {
                List<Kunde> vSelectedKunden = GetSelectedItems();
                var vBaseAction = new ShowEventsArgs
                {
                    ControlType = pControlType,
                    Action = ControlAction.ActionNeuWithSelectedKunde,
                    RoutedEvent = LoadControl
                };

                Kunde? vKunde = vSelectedKunden.FirstOrDefault();
                if (vKunde != null)
                {
                    vBaseAction.OpenId = vKunde.ID;
                }

                RaiseEvent(vBaseAction);
            }
        }

        /// <summary>
        /// Asks the control that matches the document's type to open it, passing ActionOpen and the
        /// document ID. Unlike BtnEditDokumentClick, it does not save the layout first.
        /// </summary>
        private void BtnOpenDokumentClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (DokumentListBox.SelectedItem is not Dokument vDokument)
                {
                    return;
                }

                var vBaseAction = new ShowEventsArgs
                {
                    ControlType = ((DokumentTyp)vDokument.Typ!).GetUserControlName(),
                    Action = ControlAction.ActionOpen,
                    OpenId = vDokument.ID,
                    RoutedEvent = LoadControl
                };
                RaiseEvent(vBaseAction);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// MouseButtonEventArgs derives from RoutedEventArgs, so the double click can reuse the
        /// edit handler directly.
        /// </summary>
        private void DokumentListMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            try
            {
                BtnEditDokumentClick(pSender, pE);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
        }

        /// <summary>
        /// Saves the dock and grid layout before leaving, then asks the document's control to open
        /// it.
        /// </summary>
        private void BtnEditDokumentClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (DokumentListBox.SelectedItem is not Dokument vDokument)
                {
                    Mouse.OverrideCursor = null;
                    return;
                }

                SaveLayout();

                var vBaseAction = new ShowEventsArgs
                {
                    ControlType = ((DokumentTyp)vDokument.Typ!).GetUserControlName(),
                    Action = ControlAction.ActionOpen,
                    OpenId = vDokument.ID,
                    RoutedEvent = LoadControl
                };
                RaiseEvent(vBaseAction);

                Mouse.OverrideCursor = null;
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Whenever the control becomes visible, a wait cursor left over from elsewhere is cleared.
        /// </summary>
        private void OnIsVisibleChanged(object pSender, DependencyPropertyChangedEventArgs pE)
        {
            if ((bool) pE.NewValue)
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Resolves pending edits, then asks for the settings control opened on the custom fields
        /// section.
        /// </summary>
        private async void KundeEditControl_OnFreieFelderClicked(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await AskSaveIfDirty();
                var vBaseAction = new ShowEventsArgs
                {
                    ControlType = ControlType.SettingsControl,
                    Action = ControlAction.SettingsFreieFelder,
                    RoutedEvent = LoadControl
                };

                RaiseEvent(vBaseAction);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
        }

        /// <summary>
        /// Opens a document chosen inside the edit control. Documents without a Typ are ignored,
        /// because the target control type is derived from it.
        /// </summary>
        private async void KundeEditControl_OnOpenDokumentClicked(object pSender, DokumentEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                SaveLayout();
                await AskSaveIfDirty();

                Dokument? vDokument = pE.Dokument;
                if (vDokument != null && vDokument.Typ != null)
                {
                    var vBaseAction = new ShowEventsArgs
                    {
                        ControlType = ((DokumentTyp)vDokument.Typ).GetUserControlName(),
                        Action = ControlAction.ActionOpen,
                        OpenId = vDokument.ID,
                        RoutedEvent = LoadControl
                    };
                    RaiseEvent(vBaseAction);
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Opens the product of a position history entry in the product control; a null entry or
        /// null product does nothing.
        /// </summary>
        private async void KundeEditControl_OnOpenProduktClicked(object pSender,
            ProduktPositionHistorieRoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                SaveLayout();
                await AskSaveIfDirty();
                Produkt? vProdukt = pE?.ProduktPositionHistorieViewItem?.Produkt;

                if (vProdukt != null)
                {
                    var vBaseAction = new ShowEventsArgs
                    {
                        ControlType = ControlType.ProduktControl,
                        Action = ControlAction.ActionOpen,
                        OpenId = vProdukt.ID,
                        RoutedEvent = LoadControl
                    };
                    RaiseEvent(vBaseAction);
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Shared by Checked and Unchecked. It reacts only while the check box has keyboard focus,
        /// so changes made without the box focused do not refill the list; the list-print tab
        /// refills it anyway each time it is opened.
        /// </summary>
        private void ceOnlySelected_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ceOnlySelected.IsKeyboardFocusWithin)
                {
                    FillKundeListBox();
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
        }

        /// <summary>
        /// Keyboard shortcuts for the whole control, handled in PreviewKeyDown of the dock manager:
        /// Ctrl+S saves, Ctrl+N creates, Ctrl+L deletes and Ctrl+K copies. Delete and copy use the
        /// current customer on the details tab and the grid selection elsewhere. The events are
        /// never marked handled, so they still reach the focused element.
        /// </summary>
        private async void ReadKey(object pSender, KeyEventArgs pE)
        {
            if (pE.Key == Key.S && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                await SaveAsync();
            }

            if (pE.Key == Key.N && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                await CreateNewAsync();
            }

            if (pE.Key == Key.L && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                Kunde[]? vItems = null;
                if (dpDetails.IsActive)
                {
                    vItems = GetCurrentItem() is { } vCurrent ? new[] {vCurrent} : Array.Empty<Kunde>();
                }
                else
                {
                    vItems = GetSelectedItems().ToArray()!;
                }

                await DeleteAsync(vItems);
            }

            if (pE.Key == Key.K && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                Kunde? vCopyItem = dpDetails.IsActive
                    ? GetCurrentItem()
                    : GetSelectedItems().FirstOrDefault();

                await Copy(vCopyItem);
            }
        }

        private void MarkAsDirtyEditValueChanged(object? pSender, EditValueChangedEventArgs pE)
        {
            _isDirty = true;
        }

        /// <summary>
        /// Called before leaving the control. It always saves the layout and returns false only
        /// when the user cancels the save question.
        /// </summary>
        internal async Task<bool> CanLeaveOrClose()
        {
            SaveLayout();

            return await AskSaveIfDirty();
        }

        /// <summary>
        /// Returns true when leaving may go ahead. With no current customer any dirty flag is
        /// dropped without asking. Yes saves and returns false when the save left _isDirty set.
        /// No drops the flag and selects the same customer again, so the bindings reload it.
        /// Cancel returns false.
        /// </summary>
        private async Task<bool> AskSaveIfDirty()
        {
            Kunde? vKunde = GetCurrentItem();
            if (vKunde == null)
            {
                _isDirty = false;
            }

            if (_isDirty)
            {
                MessageBoxResult vResult = await Task.Run(() => Helpers.GetQuestionSaveResult(false, false));

                if (vResult == MessageBoxResult.Yes)
                {
                    await SaveAsync();
                    return !_isDirty;
                }

                if (vResult == MessageBoxResult.No)
                {
                    // The flag is cleared before the current item moves; otherwise
                    // ViewCurrentChanging would ask the same question again on the move to null.
                    _isDirty = false;
                    _view.MoveCurrentTo(null);
                    SetCurrentItem(vKunde?.ID);
                    return true;
                }

                if (vResult == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reacts to a tab change once Init has run. It first resolves pending edits and then
        /// prepares the chosen tab. Setting SelectedTabIndex inside this handler fires it again for
        /// the new tab.
        /// </summary>
        private async void PanelsDocumentGroupSelectedItemChanged(object pSender, SelectedItemChangedEventArgs pE)
        {
            if (!_isInit)
            {
                return;
            }

            var vDocumentGroup = (DocumentGroup) pSender;
            if (vDocumentGroup != null)
            {
                await AskSaveIfDirty();

                if (vDocumentGroup.SelectedTabIndex == 0)
                {
                    // In recycle bin mode the home tab's caption reads GoBack, so choosing that
                    // tab leaves the recycle bin and returns to the grid tab instead of navigating
                    // home.
                    if (IsRecycleBinActive)
                    {
                        BtnCloseRecycleBinClick(null, null);
                        dpHome.Caption = AppDataSettings.Localization.AppSettings.Hauptmenü;
                        vDocumentGroup.SelectedTabIndex = 1;
                    }
                    else
                    {
                        await NavigateHome();
                    }
                }
                else if (vDocumentGroup.SelectedTabIndex == 1)
                {
                    // The save button is shown only on the details tab.
                    btnSave!.Visibility = Visibility.Hidden;
                }
                else if (vDocumentGroup.SelectedTabIndex == 2)
                {
                    if (detailsList.SelectedItem != null)
                    {
                        detailsList.ScrollIntoView(detailsList.SelectedItem);
                        RefreshDetailsListScroll();
                    }

                    btnSave!.Visibility = Visibility.Visible;
                }
                else if (vDocumentGroup.SelectedTabIndex == 3)
                {
                    btnSave!.Visibility = Visibility.Hidden;
                    // On the documents tab with no document chosen: if the first selected customer
                    // has documents, selecting the first one fires DokumentListSelectionChanged,
                    // which builds the preview; otherwise the preview refresh clears it.
                    if (DokumentListBox.SelectedItem == null)
                    {
                        List<Kunde>? vSelectedKunden = GetSelectedItems();
                        if (vSelectedKunden!.FirstOrDefault() is { DokumentListe.Count: > 0 })
                        {
                            DokumentListBox.SelectedIndex = 0;
                        }
                        else
                        {
                            await RefreshDocumentPreview();
                        }
                    }
                    else
                    {
                        await RefreshDocumentPreview();
                    }
                }

                // The list-print tab refills its customer list from the "only selected" setting
                // each time it is opened, and scrolls to the selected entry.
                if (vDocumentGroup.SelectedTabIndex == 4)
                {
                    FillKundeListBox();
                    if (kundeListBox.SelectedItem != null)
                    {
                        kundeListBox.ScrollIntoView(kundeListBox.SelectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls the details list to its selected row, and does nothing when no row is selected.
        /// </summary>
        private void RefreshDetailsListScroll()
        {
            int index = detailsList.SelectedIndex;
            if (index != -1)
            {
                object item = detailsList.Items.GetItemAt(index);
                detailsList.ScrollIntoView(item);
            }
        }

        private void RefreshKundeListScroll()
        {
            int index = kundeListBox.SelectedIndex;
            object item = kundeListBox.Items.GetItemAt(index);
            kundeListBox.ScrollIntoView(item);
        }

        #region vCard-Bereich

        /// <summary>
        /// Turns deserialized cards into new, unsaved customers. Settings are reloaded first so
        /// numbering starts from the stored next customer number, and each card takes that number
        /// with a post-increment. Example: a stored 1000 and three cards give 1000, 1001 and 1002,
        /// leaving AppSettings.Kundennummer at 1003.
        /// </summary>
        private List<Kunde> MapCustomersFromVCards(List<VCard> vCards)
        {
            var vNewCustomers = new List<Kunde>();

            // Reload settings to get the next customer number
            AppData.ReloadEinstellungen();

            foreach (VCard vCard in vCards)
            {
                int vTempKundennummer = AppSettings.Kundennummer++;
                Kunde vKunde = KundeDal.CreateDefault(vTempKundennummer);
                MapVCardToKunde(vCard, vKunde);

                vNewCustomers.Add(vKunde);
            }

            return vNewCustomers;
        }

        /// <summary>
        /// Builds one VCard per customer, each filled by MapKundeToVCard.
        /// </summary>
        private List<VCard> MapVCardsFromCustomers(List<Kunde> selectedCustomers)
        {
            var vCards = new List<VCard>();

            foreach (Kunde selectedCustomer in selectedCustomers.AsParallel())
            {
                var vcard = new VCard();

                MapKundeToVCard(selectedCustomer, vcard);
                vCards.Add(vcard);
            }

            return vCards;
        }

        /// <summary>
        /// Writes the customer's fields into a vCard 4 record. The card is marked confidential,
        /// tagged with a fixed category and carries the customer's Uid as its unique identifier.
        /// </summary>
        private void MapKundeToVCard(Kunde selectedCustomer, VCard vcard)
        {
            vcard.Version = VCardVersion.V4;
            vcard.NickName = selectedCustomer.Name;
            // The formatted name is AnredeTitleName, or the company name when that is empty.
            vcard.FormattedName = string.IsNullOrEmpty(selectedCustomer.AnredeTitleName)
                ? selectedCustomer.Firma
                : selectedCustomer.AnredeTitleName;
            vcard.FirstName = selectedCustomer.Vorname;
            vcard.LastName = selectedCustomer.Nachname;
            vcard.Classification = ClassificationType.Confidential;
            vcard.Categories = new[] {"SelteFen"};
            vcard.Title = selectedCustomer.Titel;
            vcard.Organization = selectedCustomer.Firma;
            vcard.OrganizationalUnit = selectedCustomer.Abteilung;
            vcard.Note = selectedCustomer.Kommentar;
            vcard.Role = selectedCustomer.Abteilung;

            vcard.Prefix = selectedCustomer.Anrede;
            vcard.Kind = Kind.Individual;
            vcard.UniqueIdentifier = selectedCustomer.Uid;

            // Two addresses go out: the main address with type WorkPreferred and the delivery
            // address with type Home, each with the city in both Region and Locality.
            // MapVCardToKunde reads them back by these two types.
            vcard.Addresses = new List<Address>
            {
                new()
                {
                    Label = Localization.KundenResource.Heimatadresse,
                    Type = AddressType.WorkPreferred ,
                    Country = selectedCustomer.AdrLand,
                    PostalCode = selectedCustomer.AdrPlz,
                    Street = selectedCustomer.AdrStrasse,
                    PoBox = selectedCustomer.AdrPostfach,
                    Region = selectedCustomer.AdrOrt,
                    Locality = selectedCustomer.AdrOrt,
                },
                new()
                {
                    Label = Localization.KundenResource.Lieferadresse,
                    Type = AddressType.Home,
                    Country = selectedCustomer.LiefLand,
                    PostalCode = selectedCustomer.LiefPlz,
                    Street = selectedCustomer.LiefStrasse,
                    PoBox = selectedCustomer.LiefPostfach,
                    Region = selectedCustomer.LiefOrt,
                    Locality = selectedCustomer.LiefOrt,
                }
            };

            // A separate delivery address is set only when LiefIstAdr is true, using the combined
            // text from LiefAdresseGesamt.
            if (selectedCustomer.LiefIstAdr == true)
            {
                vcard.DeliveryAddress = new()
                {
                    Type = AddressType.Home,
                    Address = selectedCustomer.LiefAdresseGesamt
                };
            }

            // Telefon is written with type Main, Mobil with type Cell and the fax with type Fax;
            // the list is assigned only when at least one number exists.
            var vTelefons = new List<Telephone>();
            if (!string.IsNullOrEmpty(selectedCustomer.Telefon))
            {
                vTelefons.Add(new Telephone
                {
                    Number = selectedCustomer.Telefon!,
                    Type = TelephoneType.Main
                });
            }

            if (!string.IsNullOrEmpty(selectedCustomer.Mobil))
            {
                vTelefons.Add(new Telephone
                {
                    Number = selectedCustomer.Mobil!,
                    Type = TelephoneType.Cell
                });
            }

            if (!string.IsNullOrEmpty(selectedCustomer.Fax))
            {
                vTelefons.Add(new Telephone
                {
                    Number = selectedCustomer.Fax!,
                    Type = TelephoneType.Fax
                });
            }

            if (vTelefons.Any())
            {
                vcard.Telephones = vTelefons;
            }

            vcard.LastRevision = selectedCustomer.LastDateChanged;

            if (!string.IsNullOrEmpty(selectedCustomer.Homepage))
            {
                string vHomepage = selectedCustomer.Homepage;
                if (!vHomepage.StartsWith("https:") && !vHomepage.StartsWith("http:") &&
                    !vHomepage.StartsWith("www."))
                {
                    vHomepage = vHomepage.Insert(0, "www.");
                }

                if (Uri.TryCreate(vHomepage, UriKind.RelativeOrAbsolute, out Uri vUri))
                {
                    vcard.Url = vUri;
                }
            }

            // Gender stays Unknown unless Anrede exactly equals the localized word for Frau or for
            // Herr.
            vcard.Gender = Gender.Unknown;

            if (selectedCustomer.Anrede == AppDataSettings.Localization.AppSettings.Frau)
            {
                vcard.Gender = Gender.Female;
            }

            if (selectedCustomer.Anrede == AppDataSettings.Localization.AppSettings.Herr)
            {
                vcard.Gender = Gender.Male;
            }

            // Both addresses go out with type Home, and Emails is assigned only when at least one
            // address is present.
            var vEmails = new List<Email>();

            if (!string.IsNullOrEmpty(selectedCustomer.Email))
            {
                vEmails.Add(new Email {EmailAddress = selectedCustomer.Email!, Type = EmailType.Home});
            }

            if (!string.IsNullOrEmpty(selectedCustomer.Email2))
            {
                vEmails.Add(new Email {EmailAddress = selectedCustomer.Email2!, Type = EmailType.Home});
            }

            if (vEmails.Any())
            {
                vcard.Emails = vEmails;
            }
        }

        /// <summary>
        /// Copies card fields onto a customer made by KundeDal.CreateDefault. The name, company,
        /// note, prefix and UID fields are always assigned, even when the card leaves them empty;
        /// the sections below only write what the card contains.
        /// </summary>
        private void MapVCardToKunde(VCard pCard, Kunde pKunde)
        {
            pKunde.Vorname = pCard.FirstName;
            pKunde.Nachname = pCard.LastName;
            pKunde.Name = pCard.NickName;
            pKunde.Titel = pCard.Title;
            pKunde.Firma = pCard.Organization;
            pKunde.Abteilung = pCard.OrganizationalUnit;
            pKunde.Kommentar = pCard.Note;
            pKunde.Anrede = pCard.Prefix;
            pKunde.Kommentar = pCard.Note;
            pKunde.Uid = pCard.UniqueIdentifier;
            pCard.LastRevision = pKunde.LastDateChanged;

            // Import Address
            if (pCard.Addresses != null && pCard.Addresses.Any())
            {
                // Addresses are read back by type: WorkPreferred fills the main address, and Home
                // fills the delivery address and sets LiefIstAdr. When several addresses share a
                // type, the last one wins.
                foreach (Address vAddress in pCard.Addresses)
                {
                    if (vAddress.Type == AddressType.WorkPreferred)
                    {
                        pKunde.AdrLand = vAddress.Country;
                        pKunde.AdrPlz = vAddress.PostalCode;
                        pKunde.AdrStrasse = vAddress.Street;
                        pKunde.AdrPostfach = vAddress.PoBox;
                        pKunde.AdrOrt = vAddress.Locality;
                    }

                    if (vAddress.Type == AddressType.Home)
                    {
                        pKunde.LiefIstAdr = true;
                        pKunde.LiefLand = vAddress.Country;
                        pKunde.LiefPlz = vAddress.PostalCode;
                        pKunde.LiefStrasse = vAddress.Street;
                        pKunde.LiefPostfach = vAddress.PoBox;
                        pKunde.LiefOrt = vAddress.Locality;
                    }
                }
            }

            // Import Telefons
            if (pCard.Telephones != null && pCard.Telephones.Any())
            {
                // Main numbers go to Telefon, Cell numbers to Mobil and Fax numbers to Fax; when
                // several numbers share a type, the last one wins.
                foreach (Telephone vTelephone in pCard.Telephones)
                {
                    if (vTelephone.Type == TelephoneType.Main)
                    {
                        pKunde.Telefon = vTelephone.Number;
                    }

                    if (vTelephone.Type == TelephoneType.Cell)
                    {
                        pKunde.Mobil = vTelephone.Number;
                    }

                    if (vTelephone.Type == TelephoneType.Fax)
                    {
                        pKunde.Fax = vTelephone.Number;
                    }
                }
            }

            // Import Homepage
            if (pCard.Url != null)
            {
                pKunde.Homepage = pCard.Url.ToString();
            }

            // Import Gender
            if (pCard.Gender == Gender.Female)
            {
                // A Female or Male gender overrides the prefix copied into Anrede above.
                pKunde.Anrede = AppDataSettings.Localization.AppSettings.Frau;
            }

            if (pCard.Gender == Gender.Male)
            {
                pKunde.Anrede = AppDataSettings.Localization.AppSettings.Herr;
            }

            // When Anrede is still empty, it gets the name of Gender.Unknown.
            if (string.IsNullOrEmpty(pKunde.Anrede))
            {
                pKunde.Anrede = Gender.Unknown.ToString();
            }

            // Import Emails
            if (pCard.Emails != null && pCard.Emails.Any())
            {
                // The first address fills Email, the second fills Email2, and any further ones are
                // dropped.
                foreach (Email vEmail in pCard.Emails)
                {
                    if (string.IsNullOrEmpty(pKunde.Email))
                    {
                        pKunde.Email = vEmail.EmailAddress;
                    }
                    else if (string.IsNullOrEmpty(pKunde.Email2))
                    {
                        pKunde.Email2 = vEmail.EmailAddress;
                    }
                }
            }
        }

        #endregion

        #region Document Preview

        /// <summary>
        /// Shows the selected document's report in the details preview, or clears the preview when
        /// no document is selected.
        /// </summary>
        private async Task RefreshDocumentPreview()
        {
            if (DokumentListBox.SelectedItem is not Dokument vDokument)
            {
                dokVorschauDetails.documentPreviewControl.DocumentSource = null;
            }
            else
            {
                await RefreshReport(vDokument);
                dokVorschauDetails?.RefreshEmail(vDokument.DokumentTyp);
            }
        }

        /// <summary>
        /// Loads the report template for the document type, recalculates the document, binds its
        /// report data and hands the report to the preview control. Calc runs before
        /// GenerateReportDokument, so the generated data reflects the recalculated document.
        /// </summary>
        private async Task RefreshReport(Dokument? pDokument)
        {
            if (pDokument == null)
            {
                return;
            }

            XtraReport vReport = ReportHelper.ReadReport(pDokument.DokumentTyp);

            // Calc Dokument
            pDokument.Calc();

            vReport.DataSource = new ReportDokumentDataSource {pDokument.GenerateReportDokument()};

            // Send Data to Report
            ReportHelper.SetReportData(pDokument, vReport);

            if (dokVorschauDetails != null)
            {
                await dokVorschauDetails.CreateReport(vReport);
                dokVorschauDetails.RefreshEmail(pDokument.DokumentTyp);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// With "only selected" checked, the list box gets a fixed list of the current grid
        /// selection (or of the current customer). Otherwise it is bound again to its DataContext,
        /// the shared view; assigning ItemsSource directly replaces the XAML binding, which is why
        /// the binding is set anew. GetDataSource reads this list box, so this choice decides what
        /// the list report prints.
        /// </summary>
        private void FillKundeListBox()
        {
            if (ceOnlySelected.IsChecked == true)
            {
                kundeListBox.ItemsSource = GetSelectedItems();
            }
            else
            {
                kundeListBox.SetBinding(ItemsControl.ItemsSourceProperty,
                    new Binding("DataContext") {Source = kundeListBox});
            }
        }

        /// <summary>
        /// Null when the view has no current item, for example after MoveCurrentTo(null) or on an
        /// empty list.
        /// </summary>
        private Kunde? GetCurrentItem()
        {
            return _view.CurrentItem as Kunde;
        }

        /// <summary>
        /// Copies the customers shown in the list-print list box into the report data source; when
        /// ItemsSource is unset the source stays empty.
        /// </summary>
        private KundeReportDataSource GetDataSource()
        {
            var vKundeReportDataSource = new KundeReportDataSource();
            if (kundeListBox.ItemsSource != null)
            {
                foreach (Kunde vKunde in kundeListBox.ItemsSource.Cast<Kunde>())
                {
                    vKundeReportDataSource.Add(vKunde);
                }
            }

            return vKundeReportDataSource;
        }

        /// <summary>
        /// Reads a list template from the template folder; a null result leaves the preview
        /// unchanged. The PDF subject and title take the report name without ".repx".
        /// </summary>
        private async Task ReadAndCreateReport(string pReportName)
        {
            XtraReport? vReport = ReportHelper.ReadReport(Extensions.GetVorlagenPath(pReportName), pReportName,
                DokumentTyp.Rechnung);

            if (vReport == null)
            {
                return;
            }

            vReport.DataSource = GetDataSource();

            vReport.ExportOptions.Pdf.DocumentOptions.Subject = vReport.Name.Replace(".repx", "");
            vReport.ExportOptions.Pdf.DocumentOptions.Title = vReport.Name.Replace(".repx", "");

            await dokVorschauListendruck?.CreateReport(vReport)!;
        }

        /// <summary>
        /// Selects the customer with the given ID from the view, that is, among the rows left after
        /// filtering. The view is moved to null first, so an ID that is not listed leaves no item
        /// current. With a null ID the first row is chosen only when pSetFirstIfNull is set;
        /// otherwise the current item stays as it is.
        /// </summary>
        private void SetCurrentItem(int? pId, bool pSetFirstIfNull = false)
        {
            if (pId != null)
            {
                Kunde? vKunde = _view.Cast<Kunde>().FirstOrDefault(pX => pX.ID == pId);
                _view.MoveCurrentTo(null);
                if (vKunde != null)
                {
                    _view.MoveCurrentTo(vKunde);
                    RefreshDetailsListScroll();
                }
            }
            else if (pSetFirstIfNull)
            {
                _view.MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// Once the save question allows leaving, asks for the start control.
        /// </summary>
        private async Task NavigateHome()
        {
            if (await CanLeaveOrClose())
            {
                var vBaseAction = new ShowEventsArgs
                {
                    ControlType = ControlType.StartControl,
                    RoutedEvent = LoadControl
                };
                RaiseEvent(vBaseAction);
            }
        }

        /// <summary>
        /// Reloads the settings, customer and product caches and redraws the details list.
        /// _kundenlist is not rebuilt here; callers follow with RefreshView for that.
        /// </summary>
        private async Task DataBindAsync()
        {
            await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung, AppData.CacheToRefresh.Kunde,
                AppData.CacheToRefresh.Produkt);
            detailsList.Items.Refresh();
        }

        /// <summary>
        /// Runs before the current customer changes. When the outgoing customer has unsaved edits
        /// it asks once and saves on Yes; any other answer just drops the dirty flag. The change
        /// itself is never cancelled, and with no current item there is nothing to ask about.
        /// </summary>
        private async void ViewCurrentChanging(object? pSender, CurrentChangingEventArgs pE)
        {
            try
            {
                if (_view?.CurrentItem == null)
                {
                    return;
                }

                if (_isDirty)
                {
                    if (Helpers.GetQuestionSaveResult(false, true) == MessageBoxResult.Yes)
                    {
                        await SaveAsync();
                    }
                }

                _isDirty = false;
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Writes the dock layout, the grid layout and the edit control's layout when the user
        /// setting allows it; errors are only logged.
        /// </summary>
        internal void SaveLayout()
        {
            try
            {
                if (UserSettings.SaveLayout)
                {
                    KundeDockLayoutManager.SaveLayoutToXml(Extensions.GetSettingsPath(KundePageSettingsK));
                    mainDataGrid.SaveLayoutToXml(Extensions.GetSettingsPath(KundeGridSettingsK));
                    kundeEditControl.SaveLayoutFromXml();
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
        }

        /// <summary>
        /// Reads the same layouts back, each file only if it exists; it is called once, from the
        /// first Init. Errors are only logged, so a layout file that fails to load does not stop
        /// Init.
        /// </summary>
        private void RestoreLayout()
        {
            try
            {
                if (UserSettings.RestoreLayout)
                {
                    if (File.Exists(Extensions.GetSettingsPath(KundePageSettingsK)))
                    {
                        KundeDockLayoutManager.RestoreLayoutFromXml(Extensions.GetSettingsPath(KundePageSettingsK));
                    }

                    if (File.Exists(Extensions.GetSettingsPath(KundeGridSettingsK)))
                    {
                        mainDataGrid.RestoreLayoutFromXml(Extensions.GetSettingsPath(KundeGridSettingsK));
                    }
                    kundeEditControl.RestoreLayoutFromXml();
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
        }

        /// <summary>
        /// Every change of the search text triggers a full RefreshView, including a read of changed
        /// customers.
        /// </summary>
        private async void TbSearchEditValueChanged(object? sender, EditValueChangedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                _searchString = tbSearchGrid.Text;
                await RefreshView();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        #region Kunden-Suche und Filtern

        /// <summary>
        /// Rebuilds the grid list. It optionally reads changed customers, empties the list at once,
        /// reads the product filter IDs, builds the filtered query inside Task.Run, loads the
        /// result, restores the remembered selection, clears the dirty flag and selects pIdToSet or
        /// else the first row.
        /// </summary>
        private async Task SearchKundeInContext(int? pIdToSet = null, bool needRefresh = true)
        {
            Common.Dbg("SearchKundeInContext Start: " + _searchString);

            if (needRefresh)
            {
                await AppData.ReadChangedKundeAsync(null, false);
            }

            // Emptying the list first means the grid shows no stale rows while the search runs.
            LoadKundenList(new List<Kunde>());
            Common.Dbg("SearchKundeInContext part 1");
            IEnumerable<Kunde> vResult = new List<Kunde>();

            // The combo selections are read here on the UI thread, because WPF controls must not
            // be touched from the thread pool thread that runs the lambda below.
            HashSet<int> vSelectedProdukte =
                cbProduktSearch.SelectedItems.Cast<Produkt>().Select(x => x.ID).ToHashSet();
            HashSet<int> vSelectedProdukteNot =
                cbProduktSearchNot.SelectedItems.Cast<Produkt>().Select(x => x.ID).ToHashSet();

            Common.Dbg("SearchKundeInContext part 2");
            await Task.Run(() =>
            {
                // The Where calls below add deferred LINQ filters; they are evaluated when
                // LoadKundenList enumerates vResult.
                vResult = Helpers.SearchInKunde(_searchString,
                    AppData.KundeList, false, showRecycleBin);

                if (_isErinnerungen)
                {
                    // Keeps customers with a Wiedervorlagedatum at or before midnight of today;
                    // customers without a date are dropped.
                    vResult = vResult.Where(x => x.Wiedervorlagedatum is not null &&
                                                 x.Wiedervorlagedatum <= DateTime.Now.Date);
                }

                if (_isLieferant)
                {
                    vResult = vResult.Where(x => x.IstLieferant);
                }

                // The map from customer ID to documents is built only when a product filter is
                // active, and at most once, shared by both filters.
                Dictionary<int, List<Dokument>> vDictByKundeId = new();
                if (vSelectedProdukte is {Count: > 0})
                {
                    vDictByKundeId = AppData.DokumentList.GetDictionaryByKundeID();
                    vResult = vResult.Where(x => FilterKundeSelectedProdukt(vSelectedProdukte, x, vDictByKundeId));
                }

                if (vSelectedProdukteNot is {Count: > 0})
                {
                    if (!vDictByKundeId.Any())
                    {
                        vDictByKundeId = AppData.DokumentList.GetDictionaryByKundeID();
                    }

                    vResult = vResult.Where(x => FilterKundeSelectedProduktNot(vSelectedProdukteNot, x, vDictByKundeId));
                }

                Thread.Sleep(100);
            });


            Common.Dbg("SearchKundeInContext part 3");
            LoadKundenList(vResult);

            Common.Dbg("SearchKundeInContext part 4");
            RestoreSelection();

            Common.Dbg("SearchKundeInContext part 5");
            // Cleared after the list swap, because reloading replaces the customer the flag
            // referred to.
            _isDirty = false;
            SetCurrentItem(pIdToSet, true);

            Common.Dbg("SearchKundeInContext End");
        }

        /// <summary>
        /// Swaps the list content with the selection and current-item handlers detached, so
        /// emptying and refilling the list neither asks about saving nor wipes _selectedRowIds. The
        /// handlers are attached again right after Load.
        /// </summary>
        private void LoadKundenList(IEnumerable<Kunde> pSourceToSet)
        {
            mainDataGrid.SelectionChanged -= MainDataGrid_OnSelectionChanged;
            _view.CurrentChanging -= ViewCurrentChanging;
            _view.CurrentChanged -= ViewCurrentChanged;

            _kundenlist.Load(pSourceToSet);
            _view.CurrentChanging += ViewCurrentChanging;
            _view.CurrentChanged += ViewCurrentChanged;
            mainDataGrid.SelectionChanged += MainDataGrid_OnSelectionChanged;
        }

        /// <summary>
        /// Exclude filter: a customer passes unless a position whose Status is not 200, in any of
        /// their documents, uses an excluded product. Customers without documents always pass.
        /// Example: excluded {4}, documents with products {1,2} and {4} gives false.
        /// </summary>
        private bool FilterKundeSelectedProduktNot(HashSet<int> pSelectedProdukteNot, Kunde pKunde,
            Dictionary<int, List<Dokument>> pDictByKundeId)
        {
            bool vResult = true;
            var vProduktIds = new HashSet<int>();
            if (pDictByKundeId.TryGetValue(pKunde.ID, out List<Dokument> vDokumentenAll))
            {
                foreach (Dokument vDokument in vDokumentenAll)
                {
                    List<Position> vPositionen = AppData.PositionDict.GetPositionsToDocument(vDokument.ID)
                        .Where(x => x.Status != (int)DokumentStatus.Deleted).ToList();

                    foreach (Position vPosition in vPositionen)
                    {
                        if (vPosition.ProduktID != null)
                        {
                            vProduktIds.Add((int) vPosition.ProduktID);
                        }
                    }
                }

                vResult = !pSelectedProdukteNot.Overlaps(vProduktIds);
            }

            return vResult;
        }

        /// <summary>
        /// Include filter: a customer passes when one of their documents has a position whose
        /// Status is not 200 for a chosen product, and the loop stops at the first such document.
        /// Customers without documents never pass. Example: chosen {3}, documents with products
        /// {1,2} then {3}: the first check fails and the list is cleared, the second matches,
        /// giving true.
        /// </summary>
        private bool FilterKundeSelectedProdukt(HashSet<int> pSelectedProdukte, Kunde pKunde,
            Dictionary<int, List<Dokument>> pDictByKundeId)
        {
            var vResult = false;
            var vProductID = new List<int>();
            if (pDictByKundeId.TryGetValue(pKunde.ID, out List<Dokument> vDokumentenAll))
            {
                foreach (Dokument vDokument in vDokumentenAll)
                {
                    List<Position> vPositionList = AppData.PositionDict.GetPositionsToDocument(vDokument.ID)
                        .Where(x => x.Status != (int)DokumentStatus.Deleted).ToList();

                    if (vPositionList.Count > 0)
                    {
                        vProductID.AddRange(vPositionList.Where(x => x.ProduktID is not null)
                            .Select(x => (int) x.ProduktID!).ToList());
                    }

                    vResult = pSelectedProdukte?.Overlaps(vProductID) == true;
                    if (vResult)
                    {
                        break;
                    }

                    vProductID.Clear();
                }
            }

            return vResult;
        }

        /// <summary>
        /// Keeps _selectedRowIds in step with the grid: for each visible row, its ID is added when
        /// the row is selected and removed when it is not. IDs of rows that are not visible are
        /// left alone, so filtering does not forget them.
        /// </summary>
        private void MainDataGrid_OnSelectionChanged(object pSender, GridSelectionChangedEventArgs pE)
        {
            if (_stopCapturingSelection)
            {
                return;
            }

            // aktuell selektierte
            var vNewSelectedRowHandles = new HashSet<int>(mainDataGrid.GetSelectedRowHandles());

            for (int i = 0; i < mainDataGrid.VisibleRowCount; i++)
            {
                int rowHandle = mainDataGrid.GetRowHandleByVisibleIndex(i);
                var vId = (int) mainDataGrid.GetCellValue(rowHandle, "ID");

                if (vNewSelectedRowHandles.Contains(rowHandle))
                {
                    if (!_selectedRowIds.Contains(vId))
                    {
                        _selectedRowIds.Add(vId);
                    }
                }
                else
                {
                    _selectedRowIds.Remove(vId);
                }
            }
        }

        /// <summary>
        /// Applies _selectedRowIds to the freshly loaded grid, with selection capture paused while
        /// the selection is written.
        /// </summary>
        private void RestoreSelection()
        {
            try
            {
                _stopCapturingSelection = true;

                if (mainDataGrid.ItemsSource is ListCollectionView vView)
                {
                    if (vView.SourceCollection != null)
                    {
                        var vList = (vView.SourceCollection as List<Kunde>)!
                            .Where(x => _selectedRowIds.Contains(x.ID)).ToList();

                        mainDataGrid.SelectedItems = vList;
                    }
                }

                _stopCapturingSelection = false;
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
        }

        #endregion

        #region Bearbeiten

        /// <summary>
        /// Appends customers with the same handler detach as LoadKundenList, so adding a row
        /// neither asks about saving nor changes the remembered selection.
        /// </summary>
        private void AddItems(List<Kunde> pKunden)
        {
            Common.Dbg("AddItems 1");
            mainDataGrid.SelectionChanged -= MainDataGrid_OnSelectionChanged;
            _view.CurrentChanging -= ViewCurrentChanging;
            _view.CurrentChanged -= ViewCurrentChanged;

            _kundenlist.AddItems(pKunden, true);
            _view.CurrentChanging += ViewCurrentChanging;
            _view.CurrentChanged += ViewCurrentChanged;
            mainDataGrid.SelectionChanged += MainDataGrid_OnSelectionChanged;
            Common.Dbg("AddItems 2");
        }

        #endregion

        #region Data

        /// <summary>
        /// Standard reload: loading indicators on, SearchKundeInContext, indicators off. The wait
        /// cursor stays, and callers reset it in their finally blocks. pNeedRefresh false skips
        /// reading changed customers, for callers that have just refreshed the caches.
        /// </summary>
        private async Task RefreshView(int? pIdToSet = null, bool pNeedRefresh = true)
        {
            ShowLoadingPanel();
            await SearchKundeInContext(pIdToSet, pNeedRefresh);
            HideLoadingPanel();
        }

        /// <summary>
        /// Sets the wait cursor and shows the loading indicators of the grid and the details list;
        /// HideLoadingPanel turns off only the indicators.
        /// </summary>
        private void ShowLoadingPanel()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            mainDataGrid.ShowLoadingPanel = true;
            detailsList.IsWaitIndicatorVisible = true;
        }

        private void HideLoadingPanel()
        {
            mainDataGrid.ShowLoadingPanel = false;
            detailsList.IsWaitIndicatorVisible = false;
        }
        #endregion

        #region Dokument Preview

        /// <summary>
        /// Mails the selected document from the details preview. It exports the report to a PDF in
        /// the work folder, takes the subject from the recalculated document and the recipient from
        /// the customer's Email in AppData.KundeListFilterd, using a single space when that is
        /// missing or empty. Only with MailPersoenlicheAnrede is the body set, to the personal
        /// salutation followed by the event's text.
        /// </summary>
        private void SendMailClick(object sender, SendMailRoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                XtraReport vReport = dokVorschauDetails.GetReport();
                if (vReport == null)
                {
                    return;
                }

                string vTempFileName = vReport.Name + ".pdf";
                string vTempfilePath = Extensions.GetWorkPath(vTempFileName, true);
                vReport.ExportToPdf(vTempfilePath);

                var vMailMessage = new MapiMailMessage(vReport.Name);

                if (DokumentListBox.SelectedItem is not Dokument vDokument)
                {
                    return;
                }

                vDokument.Calc();

                vMailMessage.Subject = vDokument.Betreff;

                string vRecipientName = " ";
                Kunde? vKunde = AppData.KundeListFilterd.FirstOrDefault(x => x.ID == vDokument.KundeID);
                if (vKunde is not null && vKunde.Email is not null)
                {
                    vRecipientName = vKunde.Email;
                }

                if (string.IsNullOrEmpty(vRecipientName))
                {
                    vRecipientName = " ";
                }

                if (AppSettings.MailPersoenlicheAnrede)
                {
                    vMailMessage.Body = vDokument.GenerateReportDokument().Kunde.PersönlicheAnrede + "\n\n";
                    vMailMessage.Body += e.Text;
                }

                vMailMessage.Recipients.Add(vRecipientName);
                vMailMessage.Files.Add(vTempfilePath);
                vMailMessage.ShowDialog();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Opens the report designer for the selected document's type, then reads the template
        /// again, loads it into the preview and rebuilds it with the document's data. With no
        /// document selected the preview is cleared.
        /// </summary>
        private async void EditVorlageClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (DokumentListBox.SelectedItem is not Dokument vDokument)
                {
                    dokVorschauDetails.documentPreviewControl.DocumentSource = null;
                    return;
                }

                int vDokumentTyp = (int) vDokument.Typ!;

                ReportHelper.LoadReportDesigner((DokumentTyp) vDokumentTyp);

                XtraReport vReport = ReportHelper.ReadReport((DokumentTyp) vDokumentTyp);

                dokVorschauDetails?.InitReport(vReport);

                await RefreshReport(vDokument);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        /// <summary>
        /// Switches to recycle bin mode: the home tab caption becomes GoBack, the normal buttons
        /// give way to restore and permanent delete, and the list reloads with showRecycleBin set.
        /// </summary>
        private async void BtnRecycleBinClick(object sender, RoutedEventArgs e)
        {
            try
            {
                dpHome.Caption = AppDataSettings.Localization.AppSettings.GoBack;
                BtnDefaultPanel.Visibility = Visibility.Hidden;
                RecyclePanel.Visibility = Visibility.Visible;
                showRecycleBin = true;

                await RefreshView();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Leaves recycle bin mode and reloads the normal list; Unloaded and the home tab also call
        /// it with null arguments.
        /// </summary>
        private async void BtnCloseRecycleBinClick(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseRecycleBin();

                await RefreshView();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void CloseRecycleBin()
        {
            BtnDefaultPanel.Visibility = Visibility.Visible;
            RecyclePanel.Visibility = Visibility.Hidden;
            showRecycleBin = false;
        }

        /// <summary>
        /// Restores the selected (or current) customers and keeps the recycle bin open. The list
        /// reloads without reading changes, since RestoreAsync has already refreshed the caches.
        /// </summary>
        private async void BtnRestoreClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Kunde[]? vSelectedItems = GetSelectedItems()?.ToArray();
                await RestoreAsync(vSelectedItems!);
                showRecycleBin = true;
                await RefreshView(null, false);
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Permanently deletes the selected customers after confirmation, then reloads the list and
        /// refreshes the list boxes held by AppSettingsListBoxes.
        /// </summary>
        private async void BtnDeletePhysicallyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Kunde[]? vSelectedItems = GetSelectedItems()?.ToArray();
                await DeletePhysically(vSelectedItems!);
                await RefreshView(null, false);
                AppSettingsListBoxes.Refresh();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Shared by both product filter combos: the list reloads when a combo's popup closes, not
        /// on each check mark.
        /// </summary>
        private async void CbProduktSearch_OnPopupClosed(object? pSender, ClosePopupEventArgs pE)
        {
            try
            {
                await RefreshView();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Sort order for the view: highest Nummer first. For X=5 and Y=9, 9.CompareTo(5) is
        /// positive, so 5 sorts after 9. A null Nummer counts as 0 and sorts after positive
        /// numbers, and an item that is not a Kunde sorts before every customer.
        /// </summary>
        public class KundeSorter : IComparer
        {
            public int Compare(object? pX, object? pY)
            {
                var vKundeX = pX as Kunde;
                var vKundeY = pY as Kunde;
                if (vKundeX == null && vKundeY == null)
                {
                    return 0;
                }

                if (vKundeX == null)
                {
                    return -1;
                }

                if (vKundeY == null)
                {
                    return 1;
                }

                return (vKundeY.Nummer ?? 0).CompareTo(vKundeX.Nummer ?? 0);
            }
        }
    }
}
