/*
 * Handles the events of a document editing control: swapping the text blocks of the current
 * document, selecting line items with a save prompt, the copy, Schlussrechnung, Provision and
 * Serienbrief commands, and searches over documents, customers and products. Each text swap runs
 * in a fixed order: point the document at the chosen text ID, clear the matching changed flag,
 * save, show the new RTF, delete the previously referenced Text, then rebind or refresh the
 * report. Searches filter on a worker thread through Task.Run and load the results into the list
 * wrappers. The grid selection is kept as a set of document IDs in _selectedKeyFieldValues, so it
 * survives reloads and filtering. LoadDokList and SetCurrentDokument detach the selection and
 * current-item handlers while they change data, so their save prompts and ID tracking only react
 * to the user. _isDirty is shared state: it decides whether a save prompt appears and is cleared
 * once positions or documents are reloaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;

namespace SelteFen.UserControls;

public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
{
    #region Event Handler

    /// <summary>
    /// Ends with a full DataBindAsync for the document ID, whereas the Kopftext and Schlusstext
    /// handlers only refresh the report.
    /// </summary>
    private async void CbHaupttext_OnSelectionChanged(object pSender, SelectionChangedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (cbHaupttext.SelectedItem is DokText vCbHaupttextSelectedItem)
            {
                Dokument vDok = GetCurrentItem();
                // Captured before the ID is overwritten, so the previously referenced text can
                // still be deleted after the save.
                Text? oldHaupttext = vDok.HaupttextMem;
                vDok.HaupttextID = vCbHaupttextSelectedItem.RtfTextID;
                HaupttextChanged = false;

                await SaveDokument(vDok, false);

                rtfHaupttext.SetRtfText(vCbHaupttextSelectedItem.Text);
                // If SaveDokument throws, control jumps to the catch first and the old text is not
                // deleted.
                TexteDal.Delete(oldHaupttext);
                await DataBindAsync(true, vDok.ID);
            }
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
        }
        finally
        {
            // Runs in every case, including when the selection isn't a DokText or an exception was
            // handled, so the wait cursor never stays on.
            SetMouseNull();
        }
    }

    private async void CbKopftext_OnSelectionChanged(object pSender, RoutedEventArgs pRoutedEventArgs)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (cbKopftext.SelectedItem is DokText vCbkoptextSelectedItem)
            {
                Dokument vDok = GetCurrentItem();
                Text? oldText = vDok.KopftextMem;
                vDok.KopftextID = vCbkoptextSelectedItem.RtfTextID;
                KopftextChanged = false;
                await SaveDokument(vDok, false);
                rtfKopftext.SetRtfText(vCbkoptextSelectedItem.Text);
                TexteDal.Delete(oldText);
                await RefreshReport(vDok);
            }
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

    private async void CbExtratext_OnSelectionChanged(object pSender, SelectionChangedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (cbExtratext.SelectedItem is DokText vDokText)
            {
                // Extratext names with "Tage" starting at index 3 carry a day count in their first
                // two characters. For example, the name "14 Tage" parses to 14, and tbNextmahnung
                // becomes today plus 14 days. If those characters don't parse, the date is left as
                // it was.
                if (vDokText.Name is { Length: > 3 } && vDokText.Name[3..].StartsWith("Tage"))
                {
                    int vAddDays = -1;
                    if (int.TryParse(vDokText.Name[..2], out vAddDays))
                        tbNextmahnung.SetCurrentValue(BaseEdit.EditValueProperty, DateTime.Now.Date.AddDays(vAddDays));
                }

                Dokument vDok = GetCurrentItem();
                Text? oldText = vDok.ExtratextMem;
                vDok.ExtratextID = vDokText.RtfTextID;
                ExtratextChanged = false;
                await SaveDokument(vDok, false);
                rtfExtratext.SetRtfText(vDokText.Text);
                // In this handler the rebind runs before the old text is deleted, unlike the other
                // text handlers.
                await DataBindAsync(true, vDok.ID);
                TexteDal.Delete(oldText);
            }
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

    private async void CbSchlusstext_OnSelectionChanged(object pSender, SelectionChangedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (cbSchlusstext.SelectedItem is DokText vItem)
            {
                Dokument vDok = GetCurrentItem();
                Text? oldText = vDok.SchlusstextMem;
                vDok.SchlusstextID = vItem.RtfTextID;
                SchlusstextChanged = false;
                await SaveDokument(vDok, false);
                rtfSchlusstext.SetRtfText(vItem.Text);
                TexteDal.Delete(oldText);
                await RefreshReport(vDok);
            }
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
    /// A change raised while the list box has no keyboard focus within it only clears the position
    /// controls. So does a change with no current document or no Position selected.
    /// </summary>
    private async void PositionenLbSelectionChanged(object pSender, SelectionChangedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement { IsKeyboardFocusWithin: false })
            {
                ClearPositionControls();
                return;
            }

            Dokument? vDok = GetCurrentItem();
            if (vDok == null)
            {
                ClearPositionControls();
                return;
            }

            if (positionenLb.SelectedItem is not Position vPosition)
            {
                ClearPositionControls();
                return;
            }

            ShowLoadingPanel();
            int vPosId = vPosition.ID;

            // bei Änderung: nachfragen und speichern
            if (_isDirty && pE.RemovedItems.Count > 0)
                if (Helpers.GetQuestionSaveResult() == MessageBoxResult.Yes)
                {
                    // RemovedItems[0] is the previously selected position, whose values are still
                    // in the edit controls because MapPositionToControls has not yet run for the
                    // new one.
                    await SavePosition(pE.RemovedItems[0] as Position);
                    await SaveDokument(GetCurrentItem(), false);
                    await DataBindAsync(true, vDok.ID, false, false, AppData.CacheToRefresh.Position,
                        AppData.CacheToRefresh.Produkt);
                    IList<Position>? vPositionenList = positionenLb.ItemsSource as IList<Position>;
                    if (vPositionenList != null)
                    {
                        // The handler is detached so that assigning SelectedItem does not re-enter
                        // this method and prompt again. The position is found by ID because the
                        // rebind supplies a new ItemsSource.
                        positionenLb.SelectionChanged -= PositionenLbSelectionChanged;
                        positionenLb.SelectedItem = vPositionenList.FirstOrDefault(pX => pX.ID == vPosId);
                        positionenLb.SelectionChanged += PositionenLbSelectionChanged;
                    }

                    // Every product referenced by a position is refreshed in the view, since
                    // saving positions can change product data shown there.
                    List<int> vProduktIds = vPositionenList.Where(x => x.ProduktID is not null)
                        .Select(x => x.ProduktID!.Value).ToList();
                    if (vProduktIds.Any()) await RefreshProduktsInView(vProduktIds);

                    // If the position with vPosId is gone after the rebind, nothing is mapped and
                    // the method returns with the controls unchanged.
                    vPosition = (Position)positionenLb.SelectedItem;

                    if (vPosition is null) return;
                }

            Common.Dbg("positionenLbSelectionChanged 2");

            MapPositionToControls(vPosition);
            Keyboard.Focus(tbPositionName);
            // The controls now mirror the stored position, so there is nothing left to prompt
            // about.
            _isDirty = false;
            Common.Dbg("positionenLbSelectionChanged 3");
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
    /// Errors are both logged and shown to the user, unlike the text handlers, which only log.
    /// </summary>
    private async void BtnCreateBestellung(object pSender, RoutedEventArgs pE)
    {
        try
        {
            await CopyClick(DokumentTyp.Bestellung, true);
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
    }

    private async void OnKopierenCommandExecute(DokumentTyp pDokTyp)
    {
        try
        {
            await CopyClick(pDokTyp);
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
    }

    /// <summary>
    /// The selected documents go to a modal SchlussrechnungWindow. Focus returns to tbSearch and
    /// the grid selection is cleared whatever the result. Only on true is the list rebound with the
    /// Einstellung and Position caches refreshed, the new document made current and the panel
    /// switched.
    /// </summary>
    private async void BtnSchlussRechnungClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            // Without a host window there is no owner for the dialog, so nothing happens.
            if (Window.GetWindow(this) is not { } vWindow) return;
            SchlussrechnungWindow vSchlussrechnungWindow = new() { Owner = vWindow };

            List<Dokument> vDokList = GetSelectedItems(false);

            vSchlussrechnungWindow.InsertDokumentsForSchlussrechnung(vDokList);
            bool? vResult = vSchlussrechnungWindow.ShowDialog();
            Keyboard.Focus(tbSearch);
            mainDataGrid.UnselectAll();
            if (vResult == true)
            {
                ShowLoadingPanel();
                await DataBindAsync(false, vSchlussrechnungWindow.NewDokId, false, false,
                    AppData.CacheToRefresh.Einstellung, AppData.CacheToRefresh.Position);
                SetPanel(2, 1);
                Keyboard.Focus(tbProduktSearch);
            }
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
    /// Needs a current document. On OK, the new document's ID travels in a LoadControl routed event
    /// that asks the control for DokumentTyp.Gutschrift to open it.
    /// </summary>
    private void BtnProvisionClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (GetCurrentItem() == null) return;

            if (Window.GetWindow(this) is not { } vWindow) return;
            ProvisionWindow vWin = new() { Owner = vWindow };

            List<Dokument> vSelectedDokList = GetSelectedItems(false);
            vWin.DataBind(vSelectedDokList);
            if (vWin.ShowDialog() == true)
            {
                // The layout of this control type is stored before the routed event hands over to
                // another control.
                SaveLayout(_controlType);
                ShowEventsArgs vArgs = new()
                {
                    ControlType = Helpers.GetUserControlName(DokumentTyp.Gutschrift),
                    Action = ControlAction.ActionOpen, OpenId = vWin.NewDokId, RoutedEvent = LoadControl
                };
                RaiseEvent(vArgs);
            }

            // Brings the host window back to the front after the dialog closes, whether it was
            // confirmed or cancelled.
            if (!vWindow.IsActive) vWindow.Activate();
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
        }
    }

    /// <summary>
    /// Creates one document per selected customer. Each copies the current document's Betreff and
    /// its four text IDs, so all letters reference the same stored texts, and receives that
    /// customer's values.
    /// </summary>
    private async void BtnSerienBriefClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            KundeSelectWindow vKundeSelectWindow = new();
            bool? vResult = vKundeSelectWindow.ShowDialog();
            ShowLoadingPanel();
            Dokument? vBrief = GetCurrentItem();

            // Runs before the dialog result is checked, so the Einstellung cache is refreshed even
            // on cancel.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung);

            if (vResult == true && vBrief != null)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                List<Dokument> vDokList = [];
                foreach (Kunde vKunde in vKundeSelectWindow.SelectedKunden)
                {
                    int vFirmaNr = 11;
                    int vBriefNr = AppSettings.BriefNummer;
                    // Each letter takes the current counter value, then the counter is
                    // incremented. For example, with BriefNummer 100 and three customers, the
                    // letters get 100, 101 and 102, and the counter ends at 103.
                    AppSettings.BriefNummer += 1;

                    Dokument vDokument = DokumentDal.CreateDefault((DokumentTyp)vFirmaNr, vBriefNr, null, null, null, null,
                        vBrief.Betreff, true, true);
                    vDokument.KopftextID = vBrief.KopftextID;
                    vDokument.HaupttextID = vBrief.HaupttextID;
                    vDokument.ExtratextID = vBrief.ExtratextID;
                    vDokument.SchlusstextID = vBrief.SchlusstextID;
                    DokumentDal.InsertKundeValuesToDokument(vKunde, vDokument);
                    vDokList.Add(vDokument);
                }

                // All letters are inserted in one call and the counter is persisted only
                // afterwards. If the insert throws, the catch is reached and this method does not
                // save the incremented BriefNummer.
                await DokumentDal.InsertAsync(vDokList);
                await AppSettings.SaveAsync();
                await DataBindAsync(false, null, false, true, AppData.CacheToRefresh.Einstellung);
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

    /// <summary>
    /// Unlike the text search, this refreshes all caches before reloading the documents of
    /// _currentDokumentTyp. It then re-runs the search with tbSearch2's text and keeps the current
    /// document's ID.
    /// </summary>
    private async void TbDatumSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
        try
        {
            ShowLoadingPanel();
            await AppData.RefreshAll();
            IEnumerable<Dokument> vDokumentList =
                await AppData.GetDokument(_currentDokumentTyp, IsRecycleBinActive, true);
            await SearchDokumentInContext(tbSearch2.Text, GetCurrentItem()?.ID, vDokumentList, IsRecycleBinActive);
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
    /// The customer search runs synchronously on the UI thread, and the wait cursor is only set
    /// while _isInit is true.
    /// </summary>
    private void TbKundeSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
        try
        {
            if (_isInit)
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }

            SearchKundeInContext(tbKundeSearch.DisplayText);
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
        }
        finally
        {
            if (_isInit)
            {
                Mouse.OverrideCursor = null;
            }
        }
    }

    /// <summary>
    /// Searches the cached documents of the current type without refreshing the caches first.
    /// </summary>
    private async void TbSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            ShowLoadingPanel();
            IEnumerable<Dokument> vDokumentList =
                await AppData.GetDokument(_currentDokumentTyp, IsRecycleBinActive, false);
            await SearchDokumentInContext(tbSearch2.Text, GetCurrentItem()?.ID, vDokumentList, IsRecycleBinActive);
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
        }
        finally
        {
            Mouse.OverrideCursor = null;
            HideLoadingPanel();
        }
    }

    #endregion

    #region Private+Internal methods

    /// <summary>
    /// Returns at once while _needSearchProdukteInContext is false. With
    /// UseOnlyProduktFromLieferant and a current Bestellung, the search is limited to the products
    /// of customer pKundeId if that customer IstLieferant. Otherwise vProduktListe stays null and
    /// null is passed as produkte.
    /// </summary>
    private async Task SearchProdukteInContext(string pSearch, Produkt? pSelectedItem = null, int? pKundeId = null)
    {
        if (_needSearchProdukteInContext == false)
        {
            return;
        }

        Mouse.OverrideCursor = Cursors.Wait;
        ProduktLB.IsWaitIndicatorVisible = true;

        try
        {
            List<Produkt>? vProduktListe = null;
            Dokument? vDok = GetCurrentItem();
            if (AppSettings.UseOnlyProduktFromLieferant &&
                vDok is { Typ: (int)DokumentTyp.Bestellung })
            {
                Kunde? vKunde = AppData.KundeList.GetById(pKundeId);
                if (vKunde is { IstLieferant: true })
                {
                    vProduktListe = vKunde.ProduktLieferantenList.ToList();
                }
            }

            Common.DbgTimerStart("SearchInProdukt start");
            List<Produkt> vSearchResult = [];
            // The search runs on a worker thread. After the await, the method continues on the UI
            // thread to load _produkteListe and reselect the product by ID.
            await Task.Run(() =>
            {
                vSearchResult = Helpers
                    .SearchInProdukte(pSearch, AppSettings.SortProduktAbsteigend, pUseLieferantProduktList: vProduktListe)
                    .ToList();
            });

            Common.DbgTimerEnd("SearchInProdukt end");

            Common.DbgTimerStart("_produkteListe.Refresh start");
            _produkteListe.Load(vSearchResult);
            Common.DbgTimerEnd("_produkteListe.Refresh end");

            SetProdukt(pSelectedItem?.ID);
        }
        finally
        {
            // Reset in finally, so the wait indicator and cursor are cleared even when the search
            // throws.
            ProduktLB.IsWaitIndicatorVisible = false;
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// The selected customer is remembered before reload and reselected by ID from the list box's
    /// DataContext, which must be an IList&lt;Kunde&gt; or the cast throws. If that customer no
    /// longer matches the search, FirstOrDefault yields null and the selection is cleared.
    /// </summary>
    private void SearchKundeInContext(string pSearch)
    {
        Kunde? vSelectedItem = KundeListBox.SelectedItem as Kunde;
        IEnumerable<Kunde> vKundeList = Helpers.SearchInKunde(pSearch, AppData.KundeList, AppSettings.SortKundenAbsteigend);
        _kundenList.Load(vKundeList);
        if (vSelectedItem != null)
        {
            KundeListBox.SelectedItem = ((IList<Kunde>)KundeListBox.DataContext).FirstOrDefault(pX =>
                pX.ID == vSelectedItem.ID);
        }

        if (KundeListBox.SelectedItem != null)
        {
            KundeListBox.ScrollIntoView(KundeListBox.SelectedItem);
        }
    }

    private void RestoreSelection()
    {
        // Suppresses MainDataGrid_OnSelectionChanged during the rebuild. Otherwise UnselectAll
        // would remove every visible ID from the set before it could be reselected.
        _stopCapturingSelection = true;
        mainDataGrid.UnselectAll();
        foreach (int vSelectedKeyFieldValue in _selectedKeyFieldValues)
        {
            int vRowHandle = mainDataGrid.FindRowByValue("ID", vSelectedKeyFieldValue);
            // IDs with no row in the current grid data are skipped but stay in
            // _selectedKeyFieldValues, so they are reselected once a later search shows them
            // again.
            if (vRowHandle != Int32.MinValue) //rowhandle ok?
            {
                mainDataGrid.SelectItem(vRowHandle); //hinzufügen
            }
        }

        _stopCapturingSelection = false;
    }

    /// <summary>
    /// Only adds IDs of selected rows and never removes any. Removal happens in
    /// MainDataGrid_OnSelectionChanged when a visible row is unselected.
    /// </summary>
    private void CaptureSelection()
    {
        if (_stopCapturingSelection == false)
        {
            int[] vSelectedRowHandles = mainDataGrid.GetSelectedRowHandles();
            foreach (int vRowHandle in vSelectedRowHandles)
            {
                int vId = (int)mainDataGrid.GetCellValue(vRowHandle, "ID");
                if (_selectedKeyFieldValues.Contains(vId) == false)
                {
                    _selectedKeyFieldValues.Add(vId);
                }
            }
        }
    }

    /// <summary>
    ///     Without this extra event, formatting won't work for GroupRows! (only rows)
    ///     That's because conditional formatting is handled by "CustomRowAppearance"-event and NOT by "RowStyle"
    /// </summary>
    private void mainDataGridTableView_CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
    {
        e.Result = e.ConditionalValue;
        e.Handled = true;
    }

    /// <summary>
    /// For every visible row, selected IDs are added and unselected ones removed, while rows not
    /// visible keep their entries. For example, the set {5, 9} with rows 5 and 7 shown and only 7
    /// selected becomes {7, 9}.
    /// </summary>
    private void MainDataGrid_OnSelectionChanged(object pSender, GridSelectionChangedEventArgs pE)
    {
        if (_stopCapturingSelection)
        {
            return;
        }

        int[] vSelectedRowHandles = mainDataGrid.GetSelectedRowHandles();
        for (int vVisibleIndex = 0; vVisibleIndex < mainDataGrid.VisibleRowCount; vVisibleIndex++)
        {
            int vRowHandle = mainDataGrid.GetRowHandleByVisibleIndex(vVisibleIndex);
            int vId = (int)mainDataGrid.GetCellValue(vRowHandle, "ID");
            if (vSelectedRowHandles.Contains(vRowHandle))
            {
                if (_selectedKeyFieldValues.Contains(vId) == false)
                {
                    _selectedKeyFieldValues.Add(vId);
                }
            }
            else
            {
                _selectedKeyFieldValues.Remove(vId);
            }
        }
    }

    private async Task SearchDokumentInContext(string? pSearch, int? pIdToSet,
        IEnumerable<Dokument> pDokuments, bool pShowRecycleBin = false, bool pRefreshReport = true)
    {
        Common.Dbg("SearchDokumentInContext Start: " + pSearch);
        // The editors are read on the UI thread before Task.Run, because the worker thread cannot
        // touch WPF controls.
        DateTime? vDatumVon = tbDatumVon.EditValue as DateTime?;
        DateTime? vDatumBis = tbDatumBis.EditValue as DateTime?;

        // The selection is recorded and the grid emptied while the search runs. LoadDokList
        // detaches the selection handler, so emptying the grid does not wipe the ID set.
        CaptureSelection();
        LoadDokList(new List<Dokument>());
        Common.Dbg("SearchDokumentInContext part 1");

        // Materialised once, so the document search and the SelectMany over all positions on the
        // worker use the same snapshot.
        List<Dokument> vDokumentListe = pDokuments.ToList();

        IEnumerable<Dokument> vResult = [];
        await Task.Run(() =>
        {
            vResult = Helpers.SearchInDokument(pSearch, vDokumentListe, vDatumVon, vDatumBis,
                vDokumentListe.SelectMany(pX => pX.PositionList), pShowRecycleBin);
        });

        Common.Dbg("SearchDokumentInContext part 2");
        LoadDokList(vResult);
        Common.Dbg("SearchDokumentInContext part 3");
        RestoreSelection();
        Common.Dbg("SearchDokumentInContext part 4");
        // Cleared before the current document is set, so no save prompt can refer to a document
        // from before the reload.
        _isDirty = false;
        await SetCurrentDokument(pIdToSet, pRefreshReport);
        Common.Dbg("SearchDokumentInContext End");
    }

    /// <summary>
    /// Handlers are detached while _dokumenteList is reloaded. Replacing the items then neither
    /// edits _selectedKeyFieldValues nor prompts to save the outgoing document. When _view is null,
    /// only the grid handler is toggled.
    /// </summary>
    public void LoadDokList(IEnumerable<Dokument> pSourceToSet)
    {
        mainDataGrid.SelectionChanged -= MainDataGrid_OnSelectionChanged;
        if (_view != null)
        {
            _view.CurrentChanging -= ViewCurrentChanging;
            _view.CurrentChanged -= ViewCurrentChanged;
        }

        _dokumenteList.Load(pSourceToSet);
        if (_view != null)
        {
            _view.CurrentChanged += ViewCurrentChanged;
            _view.CurrentChanging += ViewCurrentChanging;
        }

        mainDataGrid.SelectionChanged += MainDataGrid_OnSelectionChanged;
    }

    /// <summary>
    /// Fires before the current document changes and offers to save pending edits to the outgoing
    /// document. _isDirty is cleared whatever the answer, so a No discards the prompt for those
    /// edits.
    /// </summary>
    private async void ViewCurrentChanging(object pSender, CurrentChangingEventArgs pE)
    {
        try
        {
            Dokument? vRemoveItem = _view?.CurrentItem as Dokument;
            Common.Dbg("ViewCurrentChanging Start");
            if (_isDirty)
            {
                if (Helpers.GetQuestionSaveResult() == MessageBoxResult.Yes)
                {
                    await SaveDokument(vRemoveItem!);
                }

                _isDirty = false;
            }

            Common.Dbg("ViewCurrentChanging End");
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
        }
    }

    /// <summary>
    /// Handlers are detached so that moving the current item here triggers no save prompt. The UI
    /// is refreshed for the resulting document before they are reattached. For example, if pId 42
    /// is not in the filtered view, the first document becomes current.
    /// </summary>
    private async Task SetCurrentDokument(int? pId, bool refreshReport = true)
    {
        if (_view != null)
        {
            _view.CurrentChanging -= ViewCurrentChanging;
            _view.CurrentChanged -= ViewCurrentChanged;
            _view.MoveCurrentTo(null);
            if (pId != null)
            {
                Dokument? vDok =
                    _view.Cast<Dokument>()
                        .FirstOrDefault(
                            pX => pX.ID == pId);

                if (vDok != null)
                {
                    _view.MoveCurrentTo(vDok);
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

            await RefreshDokumentDataOnUI(GetCurrentItem(), refreshReport);

            _view.CurrentChanged += ViewCurrentChanged;
            _view.CurrentChanging += ViewCurrentChanging;
        }

        // Runs even when _view is null, and leaves _isDirty cleared in both cases.
        reportDokumentListBox.ScrollIntoView(reportDokumentListBox.SelectedItem);
        _isDirty = false;
    }

    #endregion
}
