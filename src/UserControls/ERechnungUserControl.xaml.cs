/*
 * Drives the screen for received e-invoices: a grid of E-Rechnung documents with search and date
 * filters, import, status changes, payments, deletion, ZIP export, and a details tab that parses
 * the selected invoice file. Documents flow from the AppData cache through SearchDokumentInContext
 * into _dokumenteList. The ListCollectionView _view wraps that list and the grid binds to it
 * through DataContext, and most actions work on the view's current item. Init must run first,
 * because it creates _view and sets _isInit, which the tab-change handler checks. Long actions are
 * wrapped in ShowLoadingPanel and HideLoadingPanel. The control reaches other screens only by
 * raising the bubbling LoadControl event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Grid;
using System.IO;
using DevExpress.Xpf.Docking;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using SelteFen.Windows.Import;
using SelteFen.Zugferd;
using Microsoft.Win32;
using ButtonEdit = DevExpress.Xpf.Editors.ButtonEdit;
using DateEdit = DevExpress.Xpf.Editors.DateEdit;
using Extensions = SelteFen.Extensions;
using Image = System.Drawing.Image;
using MessageBox = SelteFen.Windows.MessageBox;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using SelectedItemChangedEventArgs = DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaktionslogik für ERechnungUserControl.xaml
    /// </summary>
    public partial class ERechnungUserControl
    {
        #region Constructor
        public ERechnungUserControl()
        {
            InitializeComponent();
        }
        #endregion Constructor

        #region Init

        /// <summary>
        /// Set once the view exists. Until then tab changes are ignored, so the tab switch that
        /// Init makes on its first run neither navigates home nor parses attachments.
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// Prepares and fills the grid each time the screen is shown. It switches to the list tab,
        /// creates the view over _dokumenteList only on the first call so the grid keeps a single
        /// DataContext, and reapplies the descending-number sort. It then reloads all caches and
        /// searches with the current filter text. No ID is passed, so the first row of the result
        /// becomes current.
        /// </summary>
        public async Task Init(ShowEventsArgs pShowEventsArgs)
        {
            Common.Dbg("Init Start");

            ShowLoadingPanel();
            Common.Dbg($"Init: {pShowEventsArgs} Action={pShowEventsArgs.Action}");
            // Index 1 is the E-Rechnungen list in the XAML order (0 is Start, 2 is Details). On
            // the first call _isInit is still false, so the SelectedItemChanged handler this may
            // raise returns at once.
            PanelsDocumentGroup.SelectedTabIndex = 1;

            int? vCurrentId = null;

            if (!_isInit)
            {
                DataContext = _view = new ListCollectionView(_dokumenteList);
                _isInit = true;
            }

            _view.CustomSort = new DokumentERechnungSorter();

            await DataBindAsync(true, vCurrentId, true);

            HideLoadingPanel();
            Common.Dbg("Init End");
            _isInit = true;
        }

        #endregion Init

        #region Loading

        /// <summary>
        /// Bound by element name to the WaitIndicator's DeferedVisibility in the XAML, so setting
        /// it shows or hides the overlay across both rows of the control.
        /// </summary>
        public bool IsWaitIndicatorVisible
        {
            get => (bool)GetValue(IsWaitIndicatorVisibleProperty);
            set => SetValue(IsWaitIndicatorVisibleProperty, value);
        }

        public static readonly DependencyProperty IsWaitIndicatorVisibleProperty =
            DependencyProperty.Register(nameof(IsWaitIndicatorVisible), typeof(bool), typeof(ERechnungUserControl), new PropertyMetadata(false));

        /// <summary>
        /// Sets the wait cursor for the whole application through Mouse.OverrideCursor and shows
        /// the overlay. Pair every call with HideLoadingPanel, which clears both.
        /// </summary>
        private void ShowLoadingPanel()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            IsWaitIndicatorVisible = true;
        }

        private void HideLoadingPanel()
        {
            IsWaitIndicatorVisible = false;
            SetMouseNull();
        }
        
        /// <summary>
        /// Asks the hosting screen to load the start control by raising the bubbling LoadControl
        /// event; the control does not switch screens itself.
        /// </summary>
        private void NavigateHome()
        {
            var vShowEventsArgs = new ShowEventsArgs
            {
                ControlType = ControlType.StartControl,
                RoutedEvent = LoadControl
            };
            RaiseEvent(vShowEventsArgs);
        }

        private static void SetMouseNull()
        {
            Mouse.OverrideCursor = null;
        }

        #endregion Loading

        #region Dateiimport

        /// <summary>
        /// Lets the user pick one or more PDF or XML files and passes all of them to
        /// ImportERechnungWindow, shown modally. After the window closes, the list is rebound
        /// whatever the window's result, so imported invoices appear. Cancelling the file dialog
        /// does nothing. Any exception is logged and shown, and the cursor override is always
        /// cleared.
        /// </summary>
        private async void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (_openFileDialog4Pdf.ShowDialog() == true)
                {
                    Window window = new ImportERechnungWindow(_openFileDialog4Pdf.FileNames.ToList())
                    {
                        Owner = Window.GetWindow(this)
                    };
                    window.ShowDialog();
                    // The wait cursor covers the reload, because DataBindAsync refreshes every
                    // cache before searching.
                    Mouse.OverrideCursor = Cursors.Wait;
                    await DataBindAsync();
                }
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

        #endregion Dateiimport

        #region Dokument-ViewModels

        /// <summary>
        /// Null until Init creates it. Code that uses it checks for null, so calls made before Init
        /// find no current item.
        /// </summary>
        private ListCollectionView? _view;

        /// <summary>
        /// Backing collection for the grid. It is refilled in place through Load, RemoveItems and
        /// ReNewItems rather than replaced, so _view and the grid binding stay attached to it.
        /// </summary>
        private readonly SolmeRelList<Dokument> _dokumenteList = [];

        #endregion Dokument-ViewModels

        #region Methoden

        #region PanelsDocumentGroupSelectedItemChanged
        /// <summary>
        /// Acts on tab changes only after initialisation and outside the designer. Selecting tab 0,
        /// the Start panel, raises the navigation event to leave this screen. Activating the
        /// Details panel parses the current invoice into the data control. Switching to the list
        /// tab does nothing.
        /// </summary>
        private void PanelsDocumentGroupSelectedItemChanged(object pSender, SelectedItemChangedEventArgs pE)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            if (!_isInit)
                return;

            var vDocGrp = pSender as DocumentGroup;

            if (vDocGrp != null && _isInit)
            {
                if (vDocGrp.SelectedTabIndex == 0)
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

                    return;
                }

                if (details.IsActive)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    ReadAttachmentAndBind();
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Fills the Details tab for the current row. It takes the first attachment returned by
        /// ReadAttachments, builds its local E-Rechnung path from the attachment name, and lets
        /// AttachmentControl fetch it from the database to that path. It then reads the file with
        /// ImportERechnungWindow.CheckFileFormatAndRead and binds the second tuple element. Without
        /// a current row, whatever was bound before stays.
        /// </summary>
        private void ReadAttachmentAndBind()
        {
            var vCurrentItem = GetCurrentItem();

            if (vCurrentItem != null)
            {
                var vAnhangs = new List<Anhang>();
                ReadAttachments(vCurrentItem, vAnhangs);

                var vBinAttachment = vAnhangs.FirstOrDefault();
                if (vBinAttachment == null)
                    return;

                var vFileName = SelteFen.Extensions.GetERechnungPath(vBinAttachment.Name!);
                AttachmentControl.TryDownloadAttachmentFromDb(vBinAttachment, vFileName);

                var vMapped = ImportERechnungWindow.CheckFileFormatAndRead(vFileName).Item2!;
                ERechnungXmlDataControl.DataContext = vMapped;
            }
        }

        #endregion PanelsDocumentGroupSelectedItemChanged

        #region Load Data
        /// <summary>
        /// Main Load
        /// Read Main Settings / Load Data
        /// </summary>
        public async Task DataBindAsync(bool pRefreshReport = true, int? pIdToSet = null, bool pHasToRefreshAllCache = true, bool pNeedSearch = true, params AppData.CacheToRefresh[]? pAdditionalCachesToRefresh)
        {
            // Refreshes caches first. With pHasToRefreshAllCache set, a fixed set is refreshed
            // (settings, products, customers, positions, repetitions, bookings, licence keys, time
            // entries, texts). Otherwise only the caches in pAdditionalCachesToRefresh are
            // refreshed, as the payment flow does with Buchung alone.
            Common.Dbg("DataBindAsync 1");
            if (pHasToRefreshAllCache)
            {
                await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung, AppData.CacheToRefresh.Produkt, AppData.CacheToRefresh.Kunde, AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Wiederholung, AppData.CacheToRefresh.Buchung, AppData.CacheToRefresh.LicenceKeys, AppData.CacheToRefresh.ZeiterFassung, AppData.CacheToRefresh.Text);
            }
            else
            {
                await AppData.RefreshAsync(pAdditionalCachesToRefresh!);
            }

            // Changed documents are always read but used only on the merge path. With pNeedSearch,
            // the whole E-Rechnung list is taken from the cache and filtered again by the current
            // text and dates. Without it, the existing list is updated from the changed documents
            // without a new search, and only the current row is set by ID.
            var vDokChanged = await AppData.ReadChangedDokumentAsync(null, true);

            Common.Dbg("DataBindAsync 2");
            if (pNeedSearch)
            {
                var vDoks = await AppData.GetDokument(DokumentTyp.ERechnung);
                await SearchDokumentInContext(tbSearch.Text, pIdToSet, vDoks, pRefreshReport: pRefreshReport);
            }
            else
            {
                RefreshItems(vDokChanged);
                SetCurrentDokument(pIdToSet, pRefreshReport);
            }
            Common.Dbg("DataBindAsync 3");
        }

        private void RefreshItems(List<Dokument>? pDoks)
        {
            Common.Dbg("RefreshItems 1");
            ReNewOrDeleteItems(pDoks);
            Common.Dbg("RefreshItems 2");
        }

        /// <summary>
        /// Splits the changed documents into removals and updates and ignores any that are not of
        /// type ERechnung. A document with status Gelöscht is removed from _dokumenteList, and
        /// every other one goes to ReNewItems. Null or empty input leaves the list untouched.
        /// Example: changes {E-Rechnung A deleted, E-Rechnung B paid, document C of another type}
        /// give RemoveItems([A]) and ReNewItems([B]), and C is dropped.
        /// </summary>
        private void ReNewOrDeleteItems(List<Dokument>? changedItems)
        {
            Common.Dbg("ReNewOrDeleteItems 1");
            var vDoksToDelete = new List<Dokument>();
            var vDoksToChange = new List<Dokument>();
            if (changedItems != null)
            {
                foreach (var vDok in changedItems.Where(x => x.Typ == (int)DokumentTyp.ERechnung).ToList())
                {
                    if (vDok.Status == (int)DokumentStatus.Gelöscht)
                    {
                        vDoksToDelete.Add(vDok);
                    }
                    else
                    {
                        vDoksToChange.Add(vDok);
                    }
                }
            }

            if (vDoksToDelete.Any())
            {
                Common.Dbg("ReNewOrDeleteItems Delete 1");
                _dokumenteList.RemoveItems(vDoksToDelete, true);
                Common.Dbg("ReNewOrDeleteItems Delete 2");
            }
            if (vDoksToChange.Any())
            {
                _dokumenteList.ReNewItems(vDoksToChange, true);
            }

            Common.Dbg("ReNewOrDeleteItems 2");
        }

        /// <summary>
        /// Runs a search and reloads the grid. The date edits are read here on the UI thread before
        /// the work moves to Task.Run, because WPF controls may only be touched by the thread that
        /// owns them. The list is emptied first so the grid shows no stale rows during the
        /// background search. The input is copied to a list so the worker enumerates a fixed
        /// snapshot. After the await, execution is back on the UI thread, where the result is
        /// loaded and the current row is restored from pIdToSet.
        /// </summary>
        private async Task SearchDokumentInContext(string? pSearch, int? pIdToSet, IEnumerable<Dokument> pDokuments, bool pShowRecycleBin = false, bool pRefreshReport = true)
        {
            Common.Dbg("SearchDokumentInContext Start: " + pSearch);
            var vDatumVon = tbDatumVon.EditValue as DateTime?;
            var vDatumBis = tbDatumBis.EditValue as DateTime?;

            LoadDokList(new List<Dokument>());

            Common.Dbg("SearchDokumentInContext part 1");
            var vDokumentListe = pDokuments.ToList();

            IEnumerable<Dokument> vResult = new List<Dokument>();
            await Task.Run(() => { vResult = Helpers.SearchInDokument(pSearch, vDokumentListe, vDatumVon, vDatumBis, vDokumentListe.SelectMany(pX => pX.PositionList), pShowRecycleBin); });

            Common.Dbg("SearchDokumentInContext part 2");

            LoadDokList(vResult);
            Common.Dbg("SearchDokumentInContext part 3");

            Common.Dbg("SearchDokumentInContext part 4");

            SetCurrentDokument(pIdToSet, pRefreshReport);
            Common.Dbg("SearchDokumentInContext End");
        }

        public void LoadDokList(IEnumerable<Dokument>? pSourceToSet)
        {
            _dokumenteList.Load(pSourceToSet);
        }

        /// <summary>
        /// Clears the current item, then selects the document whose ID is pId if the view contains
        /// it, and otherwise the first row. Example: after document 42 is deleted and the list
        /// reloaded with pId 42, no row matches, so the first row becomes current. With an empty
        /// list nothing is current.
        /// </summary>
        private void SetCurrentDokument(int? pId, bool refreshReport = true)
        {
            if (_view != null)
            {
                _view.MoveCurrentTo(null);
                if (pId.HasValue)
                {
                    var vItemToSet = _view.Cast<Dokument>().FirstOrDefault(pX => pX.ID == pId);
                    if (vItemToSet != null)
                    {
                        _view.MoveCurrentTo(vItemToSet);
                    }
                    else
                    {
                        _view.MoveCurrentToFirst();
                    }
                }
                else
                {
                    _view.MoveCurrentToFirst();
                }
            }
        }

        /// <summary>
        /// Bubbling routed event that this control raises to request another screen. Hosts
        /// subscribe through ShowControl, which maps add and remove onto AddHandler and
        /// RemoveHandler.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent("LoadControlERechnungUserControl", RoutingStrategy.Bubble, typeof(ShowEventHandler), typeof(ERechnungUserControl));

        public event ShowEventHandler ShowControl
        {
            add => AddHandler(LoadControl, value);
            remove => RemoveHandler(LoadControl, value);
        }

        #endregion Load Data

        #region Löschen

        /// <summary>
        /// Deletes the selected rows, or the current row when nothing is selected. The finally
        /// block hides the loading panel whether the user cancelled, the delete succeeded or it
        /// failed.
        /// </summary>
        private async void BtnDeletePhysicallyClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vDokumentDeleteItems = GetSelectedItems()?.ToArray();
                await DeletePhysicallyAsync(vDokumentDeleteItems);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Returns without asking when no documents are given. After the user confirms, the
        /// documents are deleted through DokumentDal and the list is fully reloaded with all
        /// caches. The grid selection is then cleared. Exceptions in this method are only logged
        /// through HandleException and are not shown, so the caller's message box is not reached
        /// for them.
        /// </summary>
        private async Task DeletePhysicallyAsync(Dokument[]? pTodeleteItems)
        {
            try
            {
                if (pTodeleteItems == null || pTodeleteItems.Length == 0)
                    return;

                var vQuestionResult = MessageBox.ShowQuestion(CreateDeleteQuestionString(pTodeleteItems), DokumentUserControlResource.DeleteDokuments);
                if (vQuestionResult != MessageBoxResult.Yes)
                    return;

                Common.Dbg("DeletePhysicallyAsync Start");
                ShowLoadingPanel();
                await DokumentDal.DeletePhysicalAsync(pTodeleteItems);
                await DataBindAsync(false);

                mainDataGrid.UnselectAll();
                Common.Dbg("DeletePhysicallyAsync End");
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
        }

        /// <summary>
        /// Builds the confirmation text: the AreYouSure resource, the document names one per line,
        /// then the Delete resource. With more documents than AppSettings.MaxDokumentInQuestionBox,
        /// only the first limit-minus-one names are listed, followed by "...", the last name and
        /// the Overall resource with the total count. Example with a limit of 5 and 8 documents:
        /// names 1 to 4, "...", name 8, then Overall and 8.
        /// </summary>
        private static string CreateDeleteQuestionString(Dokument[]? pTodeleteItems)
        {
            //Frage ob Löschen wirklich gewünscht ist
            var vDialogText = DokumentUserControlResource.AreYouSure.ToStringWithNewLine();
            if (pTodeleteItems.Length > AppSettings.MaxDokumentInQuestionBox)
            {
                for (var j = 0; j < AppSettings.MaxDokumentInQuestionBox - 1; j++)
                {
                    var vDokRecycleBinItem = pTodeleteItems[j];
                    vDialogText = vDialogText + vDokRecycleBinItem.Name + "\n";
                }

                vDialogText = vDialogText + "...\n";

                vDialogText = vDialogText + (pTodeleteItems[pTodeleteItems.Length - 1].Name) + "\n\n";

                vDialogText =
                    vDialogText + DokumentUserControlResource.Overall + pTodeleteItems.Length;
            }
            else
            {
                foreach (var vDokRecycleBinItem in pTodeleteItems)
                {
                    vDialogText = vDialogText + vDokRecycleBinItem.Name + "\n";
                }
            }

            vDialogText = vDialogText + "\n" + DokumentUserControlResource.Delete;

            return vDialogText;
        }

        #endregion Löschen

        #region GetSelection
        /// <summary>
        /// Returns the grid's selected rows unless pNeedJustCurrentItem is set. If that yields
        /// nothing, it falls back to a one-element list holding the view's current item, or an
        /// empty list when there is none. Callers therefore act on the current row when the user
        /// has not selected rows.
        /// </summary>
        private List<Dokument> GetSelectedItems(bool pNeedJustCurrentItem = false)
        {
            var vSelection = new List<Dokument>();
            if (!pNeedJustCurrentItem)
            {
                if (mainDataGrid != null)
                {
                    vSelection = mainDataGrid.SelectedItems.Cast<Dokument>().ToList();
                }
            }

            if (vSelection.Count == 0)
            {
                var vItemCurrentItem = new List<Dokument>();
                var vSelectionItem = GetCurrentItem();
                if (vSelectionItem != null)
                {
                    vItemCurrentItem.Add(vSelectionItem);
                }
                return vItemCurrentItem;
            }

            return vSelection;
        }

        private Dokument? GetCurrentItem()
        {
            return _view?.CurrentItem as Dokument;
        }
        #endregion GetSelection

        #region Search
        /// <summary>
        /// The Alle button. It clears the date edits, the date preset and the search text, reloads
        /// the list, and removes any grid column filter and sorting. The loading panel stays up
        /// until all of that finishes.
        /// </summary>
        private async void BtnSearchClick(object sender, RoutedEventArgs e)
        {
            try
            {
                ShowLoadingPanel();
                await ResetSearchFilters();
                tbSearch.Text = string.Empty;
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Runs when either date edit changes. It refreshes all caches, searches again with the
        /// current text and both dates, and keeps the same document current if it is still in the
        /// result.
        /// </summary>
        private async void TbDatumSearchEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            try
            {
                ShowLoadingPanel();
                await AppData.RefreshAll();
                var vDoks = await AppData.GetDokument(DokumentTyp.ERechnung);
                await SearchDokumentInContext(tbSearch.Text, GetCurrentItem()?.ID, vDoks);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                HideLoadingPanel();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Applies a date preset. Helpers.ComputeDateValues sets the from and to edits from the
        /// combo selection and is given the date-edit handler. One cache refresh and search then
        /// follows with the new range. Unlike the other search handlers, a failure here is logged
        /// but not shown to the user.
        /// </summary>
        private async void DatumFilterSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                ShowLoadingPanel();
                Helpers.ComputeDateValues(cbDatumFilter, tbDatumVon, tbDatumBis, TbDatumSearchEditValueChanged);
                await AppData.RefreshAll();
                var vDoks = await AppData.GetDokument(DokumentTyp.ERechnung);
                await SearchDokumentInContext(tbSearch.Text, GetCurrentItem()?.ID, vDoks);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                HideLoadingPanel();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Clears the date edits while their handlers are detached, so the two resets do not each
        /// start a search. If the search text is already empty, the reload happens here when
        /// pNeedSearchInDokuments is set. Otherwise clearing the text raises
        /// TbSearchEditValueChanged, which performs the search instead of this method.
        /// </summary>
        private async Task ResetSearchFilters(bool pNeedSearchInDokuments = true)
        {
            tbDatumVon.EditValueChanged -= TbDatumSearchEditValueChanged;
            tbDatumBis.EditValueChanged -= TbDatumSearchEditValueChanged;
            tbDatumVon.EditValue = null;
            tbDatumBis.EditValue = null;
            cbDatumFilter.SelectedIndex = 0;
            tbDatumVon.EditValueChanged += TbDatumSearchEditValueChanged;
            tbDatumBis.EditValueChanged += TbDatumSearchEditValueChanged;
            if (tbSearch.Text == string.Empty)
            {
                if (pNeedSearchInDokuments)
                {
                    await AppData.RefreshAll();
                    var vDoks = await AppData.GetDokument(DokumentTyp.ERechnung);
                    await SearchDokumentInContext(tbSearch.Text, GetCurrentItem()?.ID, vDoks);
                }
            }
            else
            {
                tbSearch.Text = string.Empty;
            }
            ResetGridFilterAndSorting();
        }

        private void ResetGridFilterAndSorting()
        {
            mainDataGrid.FilterString = string.Empty;
            mainDataGrid.ClearSorting();
        }

        /// <summary>
        /// Searches the cached E-Rechnung documents with the new text without refreshing the caches
        /// first. The current document stays selected if it still matches.
        /// </summary>
        private async void TbSearchEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ShowLoadingPanel();
                var vDoks = await AppData.GetDokument(DokumentTyp.ERechnung);
                await SearchDokumentInContext(tbSearch.Text, GetCurrentItem()?.ID, vDoks);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                HideLoadingPanel();
            }
        }
        #endregion Search

        #region Upload/Download/Delete/Open

        #region OpenDownload

        /// <summary>
        /// Opens every attachment that ReadAttachments returns for the current row, one after
        /// another, through AttachmentControl.OpenAttachment. Nothing happens without a current
        /// row.
        /// </summary>
        private void BtnGridOpenAnhangClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var vCurrentItem = GetCurrentItem();

                var vAnhangs = new List<Anhang>();
                if (vCurrentItem != null)
                {
                    ReadAttachments(vCurrentItem, vAnhangs);

                    foreach (var vItem in vAnhangs)
                    {
                        AttachmentControl.OpenAttachment(vItem);
                    }
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
        }

        /// <summary>
        /// Appends to vAnhangs instead of returning a list. If the database holds attachments for
        /// the document ID, only the one with the earliest Datum is added. Otherwise the entries
        /// read from the document's Anhang property are added, which may be several or none.
        /// </summary>
        private static void ReadAttachments(Dokument vCurrentItem, List<Anhang> vAnhangs)
        {
            var vAnhang = AnhangDal.ReadDokAnhang(vCurrentItem.ID).OrderBy(x => x.Datum).FirstOrDefault();
            if (vAnhang == null)
            {
                var vAnhangList = AttachmentControl.GetAttachmentsAnhangProperty(vCurrentItem.Anhang);
                vAnhangs.AddRange(vAnhangList);
            }
            else
            {
                vAnhangs.Add(vAnhang);
            }
        }

        #endregion OpenDownload

        #endregion Upload/Download/Delete/Open

        #region Status
        /// <summary>
        /// Marks the selected documents, or the current one, as paid. Exceptions are only logged,
        /// and the cursor override is cleared in every case.
        /// </summary>
        private async void BtnAlsBezahltClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await SetDokumentStatus(DokumentStatus.Bezahlt);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Sets the status back to Offen, with the same selection and confirmation rules as the
        /// paid button.
        /// </summary>
        private async void BtnAlsUnbezahltClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await SetDokumentStatus(DokumentStatus.Offen);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Changes the status of the selected rows, or of the current row when nothing is selected.
        /// Confirmation is asked only for more than one document, and the name list has the same
        /// first-names, "...", last-name and total layout as the delete question. The current
        /// item's ID is captured before the update so the rebind can select it again. That rebind
        /// refreshes all caches and merges the changed documents instead of searching again.
        /// </summary>
        private async Task SetDokumentStatus(DokumentStatus pStatus)
        {
            ShowLoadingPanel();
            var vSelectedItems = GetSelectedItems().ToArray();
            var vCurrentItem = GetCurrentItem();

            if (vSelectedItems.Length > 1)
            {
                var vDialogText = DokumentUserControlResource.AreYouSure;
                if (vSelectedItems.Length > AppSettings.MaxDokumentInQuestionBox)
                {
                    for (var j = 0; j < AppSettings.MaxDokumentInQuestionBox - 1; j++)
                    {
                        var vDokRecycleBinItem = vSelectedItems[j];
                        vDialogText = vDialogText + vDokRecycleBinItem.Name + "\n";
                    }

                    vDialogText = vDialogText + "...\n";

                    vDialogText = vDialogText + (vSelectedItems[vSelectedItems.Length - 1].Name) + "\n\n";

                    vDialogText =
                        vDialogText + DokumentUserControlResource.Overall + vSelectedItems.Length;
                }
                else
                {
                    foreach (var vDokRecycleBinItem in vSelectedItems)
                    {
                        vDialogText = vDialogText + vDokRecycleBinItem.Name + "\n";
                    }
                }

                vDialogText = vDialogText + Environment.NewLine + DokumentUserControlResource.ToChange;
                //Frage ob Ändern wirklich gewünscht ist
                var vResult = MessageBox.ShowQuestion(vDialogText, DokumentUserControlResource.ChangeStatus);
                if (vResult != MessageBoxResult.Yes)
                {
                    HideLoadingPanel();
                    return;
                }
            }

            DokumentDal.SetDokumentStatus(pStatus, vSelectedItems);
            await DataBindAsync(false, vCurrentItem?.ID, true, false);
            HideLoadingPanel();
        }

        #endregion Status

        #region ERechnungExport

        /// <summary>
        /// Exports every document now in the list, which is the current search result and not every
        /// stored invoice.
        /// </summary>
        private void BtnExportAlleClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                ShowLoadingPanel();
                var vDokumenteList = _dokumenteList.ToList();
                ExportERechnung(vDokumenteList);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Exports the selected rows, or the current row when nothing is selected.
        /// </summary>
        private void BtnExportSelektiertClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                ShowLoadingPanel();
                var vDokumenteList = GetSelectedItems();
                ExportERechnung(vDokumenteList);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Asks for a ZIP target only when there is at least one document. For each named
        /// attachment in AnhaengeBinded, it builds the local E-Rechnung path, lets
        /// AttachmentControl fetch the file from the database there, and adds it to the chosen
        /// archive with ZipHelper.AddFileToZip. Attachments whose file still does not exist are
        /// logged and skipped, so the archive can hold fewer files than the documents list. Finally
        /// the user may open the archive with Process.Start, which uses the program associated with
        /// .zip.
        /// </summary>
        private void ExportERechnung(List<Dokument>? pDokumenteList)
        {
            try
            {
                if (pDokumenteList is { Count: > 0 } && _saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    ShowLoadingPanel();

                    var vFileName = _saveFileDialog.FileName;
                    foreach (var vDokument in pDokumenteList)
                    {
                        foreach (var vAnhang in vDokument.AnhaengeBinded)
                        {
                            if (vAnhang != null && !string.IsNullOrWhiteSpace(vAnhang.Name))
                            {
                                var vPath = Extensions.GetERechnungPath(vAnhang.Name);
                                AttachmentControl.TryDownloadAttachmentFromDb(vAnhang, vPath);

                                if (!File.Exists(vPath))
                                {
                                    Common.WriteToLogfile(
                                        $"The file is not found either in the computer folder or in the database, it is possible that the local directory has changed (e.g. by the user).");
                                }
                                else
                                {
                                    ZipHelper.AddFileToZip(vFileName, vPath);
                                }
                            }
                        }
                    }

                    var vResult = MessageBox.ShowQuestion(SelteFen.AppDataSettings.Localization.AppSettings.DoYouWantToOpen, SelteFen.AppDataSettings.Localization.AppSettings.OpenFile);
                    if (vResult == MessageBoxResult.Yes)
                    {
                        Process.Start(vFileName);
                    }
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        #endregion ERechnungExport

        #region Zahlung
        /// <summary>
        /// Records a payment for the current document in ZahlungWindow. The rest runs only when the
        /// window returns true. If the user chose printing, a Druck history entry is written first.
        /// Then only the Buchung cache is refreshed, the changed documents are merged in, and this
        /// document stays current. After that the E-Rechnung report is built and the print dialog
        /// is shown. The loading panel appears even after a cancelled dialog and is hidden in
        /// finally.
        /// </summary>
        private async void BtnZahlungClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vDokument = GetCurrentItem();
                if (vDokument == null)
                    return;

                var vWindow = new ZahlungWindow { Owner = Window.GetWindow(this) };
                vWindow.DataBind(vDokument);
                var vDialog = vWindow.ShowDialog();

                ShowLoadingPanel();
                if (vDialog == true)
                {
                    var vUseDruck = vWindow.UseDruck;
                    if (vUseDruck)
                    {
                        await DokumentDal.WriteHistorieAsync(vDokument, Constants.Druck);
                    }
                    await DataBindAsync(true, vDokument.ID, false, false, AppData.CacheToRefresh.Buchung);
                    if (vUseDruck)
                    {
                        var vReport = ReportHelper.ReadReport(DokumentTyp.ERechnung, true);
                        // The report data source holds exactly one report document, generated from
                        // the paid invoice. The document is created before SetReportData receives
                        // the report.
                        var vDokumentDataSource = new ReportDokumentDataSource { vDokument.GenerateReportDokument(true, true) };
                        vReport.DataSource = vDokumentDataSource;
                        vReport.CreateDocument();
                        ReportHelper.SetReportData(vDokument, vReport);

                        using var vTool = new ReportPrintTool(vReport, false);
                        vTool.PrintingSystem.StartPrint += StartPrint1;
                        vTool.PrintDialog();
                    }
                }

                Keyboard.Focus(tbSearch);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
            finally
            {
                HideLoadingPanel();
            }
        }
                
        /// <summary>
        /// Stores the printer settings of the print job as it starts, taken from the event's
        /// PrintDocument.
        /// </summary>
        private void StartPrint1(object pSender, PrintDocumentEventArgs pE)
        {
            _prnSettings = pE.PrintDocument.PrinterSettings;
        }
        
        private System.Drawing.Printing.PrinterSettings _prnSettings = null!;
        #endregion Zahlung

        #region Navigation

        /// <summary>
        /// Asks the host to show the E-Rechnung document screen with all entries.
        /// </summary>
        private void BtnGoToErechnungDok_OnClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                RaiseEvent(new ShowEventsArgs
                {
                    ControlType = ControlType.ERechnungDokControl, Action = ControlAction.ActionAlle,
                    RoutedEvent = LoadControl
                });
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
        }

        /// <summary>
        /// Grid context-menu command that asks the host to open the E-Rechnung document screen at
        /// the current row's ID. It does nothing without a current row.
        /// </summary>
        private void BtnJumpToErechnung_OnItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var vCurrentItem = GetCurrentItem();

                if (vCurrentItem != null)
                {
                    RaiseEvent(new ShowEventsArgs
                    {
                        ControlType = ControlType.ERechnungDokControl, Action = ControlAction.ActionOpen,
                        OpenId = vCurrentItem.ID,
                        RoutedEvent = LoadControl
                    });
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
        }

        /// <summary>
        /// A double-click selects tab 2, the Details panel. That raises SelectedItemChanged, which
        /// parses the current invoice into the details view.
        /// </summary>
        private void MainDataGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SetPanel(2);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx);
            }
        }

        private void SetPanel(int pSelectedTabIndex)
        {
            PanelsDocumentGroup.SelectedTabIndex = pSelectedTabIndex;
        }
        #endregion Navigation

        #endregion Methoden

        /// <summary>
        /// Orders documents by Nummer in descending order, treats a missing Nummer as 0, and puts
        /// null entries first. Example: comparing Nummer 7 (pX) with 12 (pY) returns
        /// 12.CompareTo(7), a positive value, so 7 sorts after 12. A document without a number
        /// counts as 0 and sorts after any positive number.
        /// </summary>
        public class DokumentERechnungSorter : IComparer
        {
            public int Compare(object? pX, object? pY)
            {
                var vItemX = pX as Dokument;
                var vItemY = pY as Dokument;

                if (vItemX == null && vItemY == null)
                {
                    return 0;
                }
                else if (vItemX == null)
                {
                    return -1;
                }
                else if (vItemY == null)
                {
                    return 1;
                }
                else
                {
                    return vItemY.Nummer.GetValueOrDefault().CompareTo(vItemX.Nummer.GetValueOrDefault());
                }
            }
        }

        /// <summary>
        /// Kept as a field and reused for every import, so the PDF and XML filter, with an
        /// all-files alternative, and multiple selection apply each time.
        /// </summary>
        private readonly OpenFileDialog _openFileDialog4Pdf = new()
        {
            Title = AusgabenUserControlResource.BitteWählenSieRechnung,
            Filter = "E-Rechnungen |*.pdf;*.xml|" + SelteFen.AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*", Multiselect = true
        };

        /// <summary>
        /// Created once with the control, so the dated default file name is computed only at that
        /// point. Because the dialog is reused, later exports start from the last chosen name.
        /// </summary>
        private readonly SaveFileDialog _saveFileDialog = new()
        {
            FileName = Helpers.GetFileNameDate("E-Rechnung"),
            Title = SelteFen.AppDataSettings.Localization.AppSettings.BitteWählenSieDenExportnamen, Filter = "Zip |*.zip"
        };
    }
}
