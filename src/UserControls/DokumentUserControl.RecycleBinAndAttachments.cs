/*
 * Handles this screen's search reset, report preview, recycle bin, attachment, licence-key and
 * line-item ordering events. Most handlers are async void and wrap their work in
 * try/catch/finally. They log errors through Common.HandleException and usually also show them,
 * and the finally removes the loading panel or wait cursor they set. After any stored change they
 * refresh the AppData caches and rebind through DataBindAsync or SearchDokumentInContext, then
 * reselect or reload what the user had open. The handlers share _currentDokumentTyp,
 * IsRecycleBinActive, _currentReport, _previewDokument and the grid's current and selected items.
 */
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using DataControlBase = DevExpress.Xpf.Grid.DataControlBase;
using MessageBox = SelteFen.Windows.MessageBox;
using Mouse = System.Windows.Input.Mouse;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace SelteFen.UserControls
{
    public partial class DokumentUserControl : UserControl, INotifyPropertyChanged, IComponentConnector, IStyleConnector
    {
      #region Suche

        /// <summary>
        /// Clears the customer search box. The wait cursor covers only that assignment.
        /// </summary>
        private void BtnKundeSearchClick(object pSender, RoutedEventArgs pE)
        {
            // The previous override cursor is saved so the finally restores it rather than
            // clearing it to null.
            Cursor vDefaultCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                tbKundeSearch.Text = string.Empty;
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                Mouse.OverrideCursor = vDefaultCursor;
            }
        }

        /// <summary>
        /// Clears the date filters, the free-text search and the grid's own filter and sort, with
        /// the loading panel shown while the reset awaits.
        /// </summary>
        private async void BtnSearchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();
                // ResetSearchFilters already empties tbSearch when it has text, so the assignment
                // below only matters if the reset leaves text behind.
                await ResetSearchFilters();
                tbSearch.Text = string.Empty;
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Wird für die Funktion genutzt, wenn man auf den Filter-Button mit "X" drückt.
        /// </summary>
        private async Task ResetSearchFilters(bool pNeedSearchInDokuments = true)
        {
            // The date handler is detached while the dates are cleared so that setting EditValue
            // to null does not run TbDatumSearchEditValueChanged once per box.
            tbDatumVon.EditValueChanged -= TbDatumSearchEditValueChanged;
            tbDatumBis.EditValueChanged -= TbDatumSearchEditValueChanged;

            tbDatumVon.EditValue = null;
            tbDatumBis.EditValue = null;

            // Index 0 is the date filter's first entry. Reattaching the handlers below happens
            // after this, so this change does not run the date handler through them either.
            cbDatumFilter.SelectedIndex = 0;

            tbDatumVon.EditValueChanged += TbDatumSearchEditValueChanged;
            tbDatumBis.EditValueChanged += TbDatumSearchEditValueChanged;


            // With an empty main search box the reset reloads and searches here. Otherwise only
            // tbSearch is emptied, and no search is called from this method.
            if (tbSearch.Text == string.Empty)
            {
                if (pNeedSearchInDokuments)
                {
                    await AppData.RefreshAll();
                    // Loads the documents of the current type, from the recycle bin or the active
                    // list depending on IsRecycleBinActive, after the full cache refresh above.
                    IEnumerable<Dokument> vFilteredItemSource = await AppData.GetDokument(_currentDokumentTyp, IsRecycleBinActive, false);
                    // The search text passed here comes from tbSearch2, which the view binds to tbSearch.
                    // The current item's ID, or null when none is selected, is handed along.
                    await SearchDokumentInContext(tbSearch2.Text, GetCurrentItem()?.ID, vFilteredItemSource, IsRecycleBinActive, true);
                }
            }
            else
            {
                tbSearch.Text = string.Empty;
            }
            // Runs in both branches, so the grid's column filter and sort are cleared even when
            // pNeedSearchInDokuments is false.
            ResetGridFilterAndSorting();
        }

        /// <summary>
        /// Empties the grid's filter expression and removes every column sort.
        /// </summary>
        private void ResetGridFilterAndSorting()
        {
            mainDataGrid.FilterString = string.Empty;
            mainDataGrid.ClearSorting();
        }
        #endregion

        #region Reports

        /// <summary>
        /// Builds the preview report for the current grid item, or for a set of documents when the
        /// show-all box is ticked, and renders it into reportVorschau.
        /// </summary>
        private async Task ShowVorschauReport()
        {
            try
            {
                Dokument currentDokument = GetCurrentItem();
                if (currentDokument == null)
                {
                    // Returning here still runs the finally, so HideLoadingPanel is called even
                    // though the panel was never shown.
                    return;
                }
                ShowLoadingPanel();

                // Totals are recalculated before the report is built so the report data reflects
                // the document's current figures.
                currentDokument.CalcAll();

                IEnumerable<Dokument> vDokumente;
                if (ceAlleAnzeigen.IsChecked.GetValueOrDefault())
                {
                    // ReportVorschauDokumente itself checks ceOnlySelected and yields either the
                    // selected rows or every row of _view.
                    vDokumente = ReportVorschauDokumente;
                }
                else
                {
                    vDokumente = new[] {currentDokument};
                }

                DevExpress.XtraReports.UI.XtraReport vReport;
                // With no template chosen in the combo box, the default template path for the
                // document type is used instead of CurrentVorschauReportName.
                if (string.IsNullOrWhiteSpace(cbReportName.Text))
                {
                    string vPath = ReportHelper.GetPath(_currentDokumentTyp, true);
                    vReport = await GetReport(vPath, vDokumente);
                }
                else
                {
                    vReport = await GetReport(CurrentVorschauReportName, vDokumente);
                }

                // Report data for the current document is set after the data source and date
                // parameters are filled by GetReport.
                ReportHelper.SetReportData(currentDokument, vReport);
                reportVorschau?.InitReport(vReport);
                await vReport?.CreateDocumentAsync();
                // Cleared only after the document was created without an exception.
                _previewDokument = false;
            }
            catch (Exception exception)
            {
                // The report name is added to the logged message so a failing template can be
                // identified. The user sees a separate localized error naming the same template.
                string message = "CurrentVorschauReportName: " + CurrentVorschauReportName + "\r\n";
                Common.HandleException(exception, customMessage: message);
                MessageBox.ShowError(string.Format(KundenResource.CannotOpenTemplate, CurrentVorschauReportName), KundenResource.ErrorOpenTheTemplate);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Loads the template from the templates folder and fills its data source and date
        /// parameters.
        /// </summary>
        private async Task<DevExpress.XtraReports.UI.XtraReport> GetReport(string pReportName, IEnumerable<Dokument> pDokumente)
        {
            DevExpress.XtraReports.UI.XtraReport vReport = ReportHelper.ReadReport(Extensions.GetVorlagenPath(pReportName), pReportName, _currentDokumentTyp);
            vReport.DataSource = await GetReportDataSource(pDokumente);

            // The date range comes from deDatumVon and deDatumBis, not from the tbDatum search
            // boxes.
            DateTime? vDatumVon = deDatumVon.EditValue as DateTime?;
            DateTime? vDatumBis = deDatumBis.EditValue as DateTime?;
            // An open end falls back to the extreme dates in AppData.DokumentList. For example, a
            // set Von with an empty Bis gives Bis as the latest Datum of any cached document.
            if (vDatumVon == null)
            {
                vDatumVon = AppData.DokumentList.Min((pX) => pX.Datum);
            }

            if (vDatumBis == null)
            {
                vDatumBis = AppData.DokumentList.Max((pX) => pX.Datum);
            }

            ReportHelper.SetParameters(vReport, vDatumVon, vDatumBis);
            return vReport;
        }

        /// <summary>
        /// Wraps each document's report form in a ReportDokumentDataSource.
        /// </summary>
        private async Task<ReportDokumentDataSource> GetReportDataSource(IEnumerable<Dokument> pDokumente)
        {
            ReportDokumentDataSource vDatasource = new ReportDokumentDataSource();

            // GenerateReportDokument runs on a thread-pool thread via Task.Run, so the UI stays
            // responsive while the documents are converted.
            await Task.Run(() =>
            {
                foreach (Dokument vDokument in pDokumente)
                {
                    // Inserting at index 0 reverses the order: documents A, B, C end up in the
                    // data source as C, B, A.
                    vDatasource.Insert(0, vDokument.GenerateReportDokument());
                }
            });

            return vDatasource;
        }

        /// <summary>
        /// Fills the template combo box with the document reports matching
        /// AppSettings.FilterDokumente and keeps a sensible selection.
        /// </summary>
        private void InitReportCb(bool pNeedErrorMessageBox = true)
        {
            try
            {
                // The old selection is kept so it can be reselected by its string form after
                // ItemsSource is replaced.
                object vOlditem = cbReportName.SelectedItem;
                List<string> vItemsSource = ReportHelper.GetDokumentReports(AppSettings.FilterDokumente, pNeedErrorMessageBox).ToList();
                cbReportName.ItemsSource = vItemsSource;

                if (vOlditem != null)
                {
                    // If the old entry no longer exists, FirstOrDefault yields null and the
                    // selection is cleared.
                    cbReportName.SelectedItem = vItemsSource.FirstOrDefault((pX) => pX.ToNullString() == vOlditem.ToNullString());
                }
                else
                {
                    // With no prior selection, the name is taken from the Tag of _currentReport.
                    // If its file name is FilterDokumente + "Rechnung.repx", the result is
                    // "Rechnung". A null Tag or report gives a null name, and nothing is selected.
                    string vFilename = Path.GetFileName(_currentReport?.Tag.ToNullString())?.Replace(".repx", "").Replace(AppSettings.FilterDokumente, "");
                    if (vFilename != null)
                    {
                        cbReportName.SelectedItem = vItemsSource.FirstOrDefault((pX) => pX == vFilename);
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are only logged here, with no message box.
                Common.HandleException(exception);
            }
        }

        /// <summary>
        /// Switches the preview between the selected rows and all rows, then rebuilds the preview.
        /// </summary>
        private async void ceOnlySelected_Checked(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Reacts only while one of the two check boxes holds keyboard focus, so check
                // state set from code does not reload the preview.
                if (ceOnlySelected.IsKeyboardFocusWithin || ceAlleAnzeigen.IsKeyboardFocusWithin)
                {
                    if (ceOnlySelected.IsChecked.GetValueOrDefault())
                    {
                        //Nur selektierte Dokumente

                        reportDokumentListBox.ItemsSource = GetSelectedItems();
                    }
                    else
                    {
                        //Alle anzeigen
                        Binding vBinding = new Binding("DataContext") { Source = reportDokumentListBox };
                        // Rebinding ItemsSource to the list box's own DataContext replaces the
                        // snapshot of selected items with the full bound list again.
                        reportDokumentListBox.SetBinding(ItemsControl.ItemsSourceProperty, vBinding);
                    }

                    // The preview is rebuilt after the list source changes so the report matches
                    // the list.
                    await ShowVorschauReport();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Documents the preview uses when ceAlleAnzeigen is ticked.
        /// </summary>
        public IEnumerable<Dokument> ReportVorschauDokumente
        {
            get
            {
                if (ceOnlySelected.IsChecked.GetValueOrDefault())
                {
                    // Returns the grid selection at the moment of the call.
                    return GetSelectedItems();
                }
                else
                {
                    // All dokuments
                    return _view.Cast<Dokument>();
                }
            }
        }

        #endregion Reports

        #region RecycleBin

        /// <summary>
        /// Enters the recycle-bin view. The default buttons are hidden, the recycle panel is shown
        /// and the home caption becomes "go back", then the deleted documents of the current type
        /// are loaded.
        /// </summary>
        private async void BtnRecycleBinClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();
                dpHome.Caption = AppDataSettings.Localization.AppSettings.GoBack;
                BtnDefaultPanel.Visibility = Visibility.Collapsed;
                wpRecyclePanel.Visibility = Visibility.Visible;
                // Awaiting the delay yields to the dispatcher, so the panel switch can be drawn
                // before the load starts.
                await Task.Delay(200);
                // The true argument requests deleted documents. The same flag is passed to
                // SearchDokumentInContext below.
                IEnumerable<Dokument> vFilteredItemSource = await AppData.GetDokument(_currentDokumentTyp, true, false);
                await SearchDokumentInContext(tbSearch.Text, GetCurrentItem()?.ID, vFilteredItemSource, true, true);
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Thin event wrapper so CloseRecycleBinClick can also be awaited from other code paths.
        /// </summary>
        private async void BtnCloseRecycleBinClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await CloseRecycleBinClick();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        /// <summary>
        /// Leaves the recycle-bin view and reloads the non-deleted documents, keeping the current
        /// search text and the current item's ID.
        /// </summary>
        private async Task CloseRecycleBinClick()
        {
            try
            {
                ShowLoadingPanel();
                BtnDefaultPanel.Visibility = Visibility.Visible;
                wpRecyclePanel.Visibility = Visibility.Collapsed;

                IEnumerable<Dokument> vFilteredItemSource = await AppData.GetDokument(_currentDokumentTyp, false, false);
                await Task.Delay(200);
                await SearchDokumentInContext(tbSearch.Text, GetCurrentItem()?.ID, vFilteredItemSource, false, true);
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Restores the selected deleted documents after a yes/no question that also asks whether
        /// stock levels should change.
        /// </summary>
        private async void BtnRestoreClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();

                MessageBox vBox = new MessageBox(Window.GetWindow(this), DokumentUserControlResource.WirklichWiederherstellen, DokumentUserControlResource.DokumentEWiederherstellen, "",
                                                 MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None, false, true);
                // The check box starts from AppSettings.ChangeStock. Any answer other than Yes
                // ends here, and the finally still hides the panel and resets the mouse.
                if (vBox.ShowQuestionWithCheckBox(DokumentUserControlResource.LagerVerändern, AppSettings.ChangeStock, true, _currentDokumentTyp) != MessageBoxResult.Yes)
                {
                    return;
                }

                // The user's stock choice is saved only when the check box reports a value.
                if (vBox.CbxIsChecked.HasValue)
                {
                    AppSettings.ChangeStock = vBox.CbxIsChecked.Value;
                    AppSettings.Save();
                }

                // The selection is copied to an array before RestoreAsync rebinds the grid and
                // clears it.
                Dokument[] vSelectedItems = GetSelectedItems()?.ToArray();
                await RestoreAsync(vSelectedItems);
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                HideLoadingPanel();
                SetMouseNull();
            }
        }

        /// <summary>
        /// Restores the given documents, rebinds the grid and product list, and clears the
        /// selection. A null or empty array does nothing.
        /// </summary>
        private async Task RestoreAsync(Dokument[] pSelectedItems)
        {
            try
            {
                if (pSelectedItems == null || pSelectedItems.Length == 0)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                ShowLoadingPanel();
                Common.Dbg("Start Restore");
                // The debug lines around each step mark how far the restore got.
                await DokumentDal.RestoreAsync(pSelectedItems);
                Common.Dbg("End restore");
                await DataBindAsync();
                Common.Dbg("DataBindAsync");
                // The product list is rebound for the currently chosen product, which may be null
                // if the selected item is not a Produkt.
                await DataBindProdukt(ProduktLB.SelectedItem as Produkt);
                mainDataGrid.UnselectAll();
            }
            catch (Exception exception)
            {
                // Errors are logged only. The calling click handler shows no message for them
                // because this catch absorbs them.
                Common.HandleException(exception);
            }
            finally
            {
                HideLoadingPanel();
                SetMouseNull();
            }
        }

        #endregion RecycleBin

        /// <summary>
        /// Permanently deletes the given documents after confirmation, then rebinds and clears the
        /// selection. A null or empty array, or any answer other than Yes, returns before anything
        /// is shown.
        /// </summary>
        private async Task DeletePhysicallyAsync(Dokument[] pTodeleteItems)
        {
            try
            {
                if (pTodeleteItems == null || pTodeleteItems.Length == 0)
                {
                    return;
                }

                // The question text is built from the documents themselves by
                // CreateDeleteQuestionString.
                if (MessageBox.ShowQuestion(CreateDeleteQuestionString(pTodeleteItems), DokumentUserControlResource.DeleteDokuments) != MessageBoxResult.Yes)
                {
                    return;
                }

                Common.Dbg("DeletePhysicallyAsync Start");
                // This method has no finally. The loading panel shown here is hidden by the
                // caller's finally.
                ShowLoadingPanel();
                await DokumentDal.DeletePhysicalAsync(pTodeleteItems);
                await DataBindAsync();
                await DataBindProdukt(ProduktLB.SelectedItem as Produkt);
                mainDataGrid.UnselectAll();
                Common.Dbg("DeletePhysicallyAsync End");
            }
            catch (Exception exception)
            {
                // Errors are logged only and do not reach the caller's message box.
                Common.HandleException(exception);
            }
        }

        /// <summary>
        /// Copies the current selection and hands it to the physical delete.
        /// </summary>
        private async void BtnDeletePhysicallyClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument[] vSelectedItems = GetSelectedItems()?.ToArray();
                await DeletePhysicallyAsync(vSelectedItems);
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Saves an attachment check-box change for the current document and reloads the attachment
        /// list.
        /// </summary>
        private async void AttachmentControl_OnCheckboxChangedClick(object pSender, AttachmentControl.ChangedAttachmentEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Dieser Event wird gelegentlich aufgerufen, wenn man den Bearbeiten Modus startet. Dies weil einige CheckBoxen auf IsChecked ändern. Siehe DragLeave und DragOver
                if (!((UIElement)pSender).IsKeyboardFocusWithin)
                {
                    return;
                }

                // Both the document and the changed attachment must exist. Otherwise the handler
                // ends without saving, and the finally still resets the cursor.
                Dokument vCurrentDok = GetCurrentItem();
                Anhang currentAttachmentItem = pE.AnhangItem;

                if (vCurrentDok != null
                    && currentAttachmentItem != null)
                {
                    // The document is written only when UpdateAttachment reports a change, but the
                    // cache refresh and reload below run either way.
                    if (AttachmentControl.UpdateAttachment(vCurrentDok, currentAttachmentItem))
                    {
                        await DokumentDal.UpdateAsync(vCurrentDok);
                    }

                    // After the cache refresh, the list is reloaded from GetCurrentItem() again
                    // rather than from vCurrentDok.
                    await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);
                    await ReloadAttachmentList(GetCurrentItem());
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                // The cursor is reset to null, not to a saved value, on every exit including the
                // focus check's early return.
                Mouse.OverrideCursor = null;
            }
        }

        #region attachment

        /// <summary>
        /// Lets the user pick one file and attaches it to the current document. Nothing happens
        /// without a current document or if the dialog is cancelled.
        /// </summary>
        private async void BtnAddAttachmentClick(object sender, EventArgs pEventArgs)
        {
            try
            {
                OpenFileDialog vDialog = new OpenFileDialog { Title = DokumentUserControlResource.BitteWählenSieEineDatei, Filter = AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*" };
                Dokument vCurrentDok = GetCurrentItem();

                if (vCurrentDok != null)
                {
                    if (vDialog.ShowDialog().GetValueOrDefault())
                    {
                        // The wait cursor is set only after the dialog closes, so it does not
                        // cover the file picker.
                        Mouse.OverrideCursor = Cursors.Wait;

                        // The last argument is true only for DokumentTyp.ERechnung documents.
                        await AnhangDal.AddAttachment(vDialog.FileName, vCurrentDok, true, _currentDokumentTyp == DokumentTyp.ERechnung);

                        await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);
                        await ReloadAttachmentList(GetCurrentItem());
                    }
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        ///  Wird in mehreren Funktionen aufgerufen. Sehr gut testen falls man was ändert
        /// </summary>
        private async Task ReloadAttachmentList(Dokument pCurrentDok)
        {
            // Nur wenn "Anhänge" Tab selektiert ist.
            if (Equals(LgKommentar.SelectedItem, LgAttachments))
            {
                AttachmentCtrl.IsWaitIndicatorVisible = true;

                List<Anhang> vAttachments = new List<Anhang>();
                await Task.Run(() =>
                               {
                                   // AnhaengeBinded is read on a worker thread. A null document
                                   // makes the list null rather than empty.
                                   vAttachments = pCurrentDok?.AnhaengeBinded;
                               });

                AttachmentCtrl.Attachments = vAttachments;
                // The indicator stays visible for at least 100 ms after the list is assigned.
                await Task.Delay(100);
                AttachmentCtrl.IsWaitIndicatorVisible = false;
            }
        }

        /// <summary>
        /// Opens the attachment highlighted in the control, passing whether the document type is
        /// ERechnung. With no highlighted attachment it does nothing.
        /// </summary>
        private void BtnOpenAttachmentClick(object pSender, EventArgs pEventArgs)
        {
            try
            {
                Anhang attachment = AttachmentCtrl.GetCurrentAttachmentItem();
                if (attachment != null)
                {
                    AttachmentControl.OpenAttachment(attachment, _currentDokumentTyp == DokumentTyp.ERechnung);
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        /// <summary>
        /// Removes the highlighted attachment from the current document and reloads the list. Same
        /// save-then-refresh pattern as the check-box handler.
        /// </summary>
        private async void BtnRemoveAttachmentClick(object sender, EventArgs pEventArgs)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Dokument vCurrentDok = GetCurrentItem();
                Anhang currentAttachmentItem = AttachmentCtrl.GetCurrentAttachmentItem();

                if (vCurrentDok != null
                    && currentAttachmentItem != null)
                {
                    // The document is saved only if RemoveAttachment returns true. The cache
                    // refresh and reload run regardless.
                    if (AttachmentControl.RemoveAttachment(vCurrentDok, currentAttachmentItem))
                    {
                        await DokumentDal.UpdateAsync(vCurrentDok);
                    }

                    await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);
                    await ReloadAttachmentList(GetCurrentItem());
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Attaches every dropped file to the current document, one after another.
        /// </summary>
        private async void AttachmentCtrl_OnDropFiles(object pSender, DragAndDropFilesEventArgs pE)
        {
            try
            {
                Dokument vCurrentDok = GetCurrentItem();

                if (vCurrentDok != null)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    foreach (string file in pE.Files)
                    {
                        // Files are added in sequence. If one fails, the later ones are not added,
                        // the refresh is skipped, and files added before it stay attached.
                        await AnhangDal.AddAttachment(file, vCurrentDok, true, _currentDokumentTyp == DokumentTyp.ERechnung);
                    }

                    await AppData.RefreshAsync(AppData.CacheToRefresh.Dokument);
                    await ReloadAttachmentList(GetCurrentItem());
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #endregion attachment

        #region License

        /// <summary>
        /// Detaches the licence key from the selected line item. The matching key record loses its
        /// position link and date, and the line item is saved without a key.
        /// </summary>
        private async void BtnRemoveLicKeyAndAssignment(object sender, RoutedEventArgs e)
        {
            try
            {
                ShowLoadingPanel();
                Position vPos = GetCurrentPosition();
                if (vPos != null)
                {
                    // Looks up the key record whose Key equals the line item's LicenseKey. With no
                    // match, only the line item is changed.
                    LicenseKey vLicKey = AppData.LicenseKeyList.GetAll().FirstOrDefault((x) => x.Key == vPos.LicenseKey);
                    if (vLicKey != null)
                    {
                        vLicKey.PositionID = null;
                        vLicKey.Datum = null;
                    }
                    // The key text box is emptied before SavePosition is awaited.
                    teLicenseKey.Text = null;

                    // The line item is saved before the key record is updated.
                    await SavePosition(vPos);

                    if (vLicKey != null)
                    {
                        await LicenseKeyDal.UpdateAsync(vLicKey);
                    }

                    // Rebinds the current document, refreshing only the position and licence-key
                    // caches.
                    await DataBindAsync(true, GetCurrentItem()?.ID, false, false, AppData.CacheToRefresh.Position, AppData.CacheToRefresh.LicenceKeys);

                    // Reselects the same line item so the user stays on the row they edited.
                    SetPosition(vPos);
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                HideLoadingPanel();
            }
        }


        #endregion License
        #region Position

        /// <summary>
        /// Rebuilds the line-item display texts when the gross/net choice changes. Errors are
        /// logged without a message box.
        /// </summary>
        private void rbBruttoNetto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                RenewPositionDisplayText();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Stores the press point relative to the window root in _dragStartPoint.
        /// </summary>
        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStartPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Moves a dragged line item to the drop target's place, renumbers the list and rebinds.
        /// </summary>
        private async void ListBoxItem_Drop(object sender, DragEventArgs e)
        {
            if (sender is ListBoxItem)
            {
                try
                {
                    ShowLoadingPanel();

                    Position source = e.Data.GetData(typeof(Position)) as Position;
                    Position target = ((ListBoxItem) sender).DataContext as Position;
                    var vPosList = positionenLb.ItemsSource as List<Position>;

                    // Nothing happens if the dragged data is not a Position, the target has no
                    // Position, the list is not a List<Position>, or the item is dropped on itself.
                    // The panel is still hidden afterwards.
                    if (source != null && target != null && vPosList != null && source.ID != target.ID)
                    {
                        // Both indexes come from positionenLb.Items and are applied to vPosList, the
                        // list bound as ItemsSource.
                        int sourceIndex = positionenLb.Items.IndexOf(source);
                        int targetIndex = positionenLb.Items.IndexOf(target);

                        Move(source, sourceIndex, targetIndex, vPosList);
                        // Renumbers the whole reordered list so the stored order follows the new list
                        // order.
                        PositionDal.ReIndexAllList(vPosList.ToArray());
                        Dokument vCurrentDokument = GetCurrentItem();
                        await DataBindAsync(true, vCurrentDokument?.ID, false, false, AppData.CacheToRefresh.Position);
                        // Selects the moved line item again after the rebind.
                        SetPosition(source);
                    }
                }
                catch (Exception exception)
                {
                    Common.HandleException(exception);
                    Common.ShowExceptionMessageBox(exception);
                }
                finally
                {
                    HideLoadingPanel();
                }
            }
        }

        /// <summary>
        /// Reorders the list by inserting the source at its new place first and then removing the
        /// old copy.
        /// </summary>
        private void Move(Position source, int sourceIndex, int targetIndex, List<Position> pPosList)
        {
            if (pPosList != null)
                if (sourceIndex < targetIndex)
                {
                    // Moving down puts the item after the target. In [A,B,C,D], moving A (0) onto
                    // C (2) inserts at 3 to give [A,B,C,A,D], then removes index 0 to give
                    // [B,C,A,D]. If the target is last, the insert index equals Count and the item
                    // is appended.
                    pPosList.Insert(targetIndex + 1, source);
                    pPosList.RemoveAt(sourceIndex);
                }
                else
                {
                    // Moving up puts the item before the target, and the old copy has shifted one
                    // place right. In [A,B,C,D], moving D (3) onto B (1) inserts at 1 to give
                    // [A,D,B,C,D], then removes index 4 to give [A,D,B,C].
                    int removeIndex = sourceIndex + 1;
                    // With a source index inside the list, removeIndex is at most Count, so this
                    // check passes. For example, Count 4 and source 3 gives 5 > 4.
                    if (pPosList.Count + 1 > removeIndex)
                    {
                        pPosList.Insert(targetIndex, source);
                        pPosList.RemoveAt(removeIndex);
                    }
                }
        }

        #endregion Position
    }
}
