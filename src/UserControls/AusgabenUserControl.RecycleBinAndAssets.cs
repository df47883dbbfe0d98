/*
 * Handles user actions on the bookkeeping screen for expense bookings and the fixed-asset
 * register. These cover switching each list between its normal view and its recycle bin, restoring
 * or permanently deleting selected entries, creating, saving and deleting assets, and exporting or
 * uploading data. Nearly every handler follows the same path: show a wait cursor, call the
 * matching Dal method, then rebind the affected grid through DataBind or
 * DataBindAnlagenbuchhaltung, and for bookings reapply the search text. Asset edits go from the
 * form editors through MapAnlagenBuch into a fresh Anlagenbuchhaltung that is handed to the Dal.
 * Each async void handler catches its own exceptions and passes them to Common.HandleException,
 * because an exception leaving an async void method would surface on the dispatcher instead of
 * returning to a caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.PivotGrid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.Xpf.Scheduling;
using DevExpress.XtraReports.UI;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;
using MessageBox = SelteFen.Windows.MessageBox;
using Path = System.IO.Path;
using wpf = System.Windows;
using DevExpress.Xpf.Charts;
using SelteFen.AppDataSettings.Localization;
using SelteFen.UserControls.Localization;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using AppSettings = SelteFen.AppDataSettings.Localization.AppSettings;

namespace SelteFen.UserControls
{
    public partial class AusgabenUserControl : UserControl
    {

        #region RecycleBin
        /// <summary>
        /// Swaps the bookings toolbar for the recycle-bin panel and sets the home panel caption to
        /// the go-back text. It then reloads the bookings and reapplies the current search text
        /// together with IsRecycleBinActive.
        /// </summary>
        private async void BtnRecycleBinClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                homePanel.Caption = AppSettings.GoBack;
                BtnDefaultPanel.Visibility = Visibility.Collapsed;
                RecyclePanelBuchung.Visibility = Visibility.Visible;

                await DataBind(null, true);

                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
                Common.ShowExceptionMessageBox(e);
            }
        }

        /// <summary>
        /// Shows the default toolbar panel again and hides the recycle-bin panel, then rebinds and
        /// re-searches the same way as on opening.
        /// </summary>
        private async void BtnCloseRecycleBinClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                BtnDefaultPanel.Visibility = Visibility.Visible;
                RecyclePanelBuchung.Visibility = Visibility.Collapsed;

                await DataBind(null, true);

                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
                Common.ShowExceptionMessageBox(e);
            }
        }

        private async void BtnRestoreClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The null-conditional call lets a missing selection pass through as null.
                // RestoreAsync returns without work on null or an empty array, while the rebind
                // below still runs.
                var selectedItems = GetSelectedItems()?.ToArray();

                await RestoreAsync(selectedItems);

                await DataBind(null, true);

                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
                Common.ShowExceptionMessageBox(e);
            }
        }

        /// <summary>
        /// Restores the given bookings through BuchungDal and then clears the grid selection.
        /// Errors are only logged here and not shown, so the calling handler goes on to rebind the
        /// grid. The finally block resets the cursor even on the early return.
        /// </summary>
        private async Task RestoreAsync(Buchung[] pSelectedItems)
        {
            try
            {
                if (pSelectedItems == null || pSelectedItems.Length == 0)
                    return;

                Mouse.OverrideCursor = Cursors.Wait;

                Common.Dbg("Start Restore");

                await BuchungDal.RestoreAsync(pSelectedItems);

                Common.Dbg("End restore");

                mainDataGrid.UnselectAll();
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnDeletePhysicallyClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Uses the same selection handling as the restore button: DeletePhysicallyAsync
                // receives null or the selected bookings, and the grid is rebound afterwards in
                // either case.
                var selectedItems = GetSelectedItems()?.ToArray();

                await DeletePhysicallyAsync(selectedItems);

                await DataBind(null, true);

                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
                Common.ShowExceptionMessageBox(e);
            }
        }
        #endregion RecycleBin


        /// <summary>
        /// Speichert das aktuelle Layout (Spaltenzuordnung, Sortierung, Gruppierung, Sammelzeilen)
        /// </summary>
        public void SaveLayout()
        {
            try
            {
                // The user settings are saved on every call. The grid layouts are written only
                // when the SaveLayout option is on, one XML file for the bookings grid and one for
                // the income/expense grid.
                UserSettings.Save();

                if (UserSettings.SaveLayout)
                {
                    mainDataGrid.SaveLayoutToXml(AusgabenBuchPageSettingsK.GetSettingsPath());
                    mainDataGridEinnahmeAusgaben.SaveLayoutToXml(AusgabenEinnahmenSettingsK.GetSettingsPath());
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Stellt das gespeicherte Layout (Spaltenzuordnung, Sortierung, Gruppierung, Sammelzeilen) wieder her
        /// </summary>
        private void RestoreLayout()
        {
            try
            {
                if (UserSettings.RestoreLayout)
                {
                    // Each file is checked on its own, so a missing file leaves only that grid at
                    // its default layout. An exception while restoring is caught and passed to
                    // Common.HandleException, which also skips any grid not yet restored.
                    if (File.Exists(AusgabenBuchPageSettingsK.GetSettingsPath()))
                        mainDataGrid.RestoreLayoutFromXml(AusgabenBuchPageSettingsK.GetSettingsPath());
                    if (File.Exists(AusgabenEinnahmenSettingsK.GetSettingsPath()))
                        mainDataGridEinnahmeAusgaben.RestoreLayoutFromXml(AusgabenEinnahmenSettingsK.GetSettingsPath());
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Fits axisYGewinnLaufend to the bound data by setting its whole range to the smallest and
        /// largest Betrag. For example, amounts of -200, 50 and 900 give a range from -200 to 900.
        /// Nothing changes when the series source is not a List of AusgabenChartViewItem.
        /// </summary>
        private void ChartControlEinnahmen_OnBoundDataChanged(object sender, RoutedEventArgs e)
        {
            if (saldoSeriesSum.DataSource is List<AusgabenChartViewItem> mdData)
            {
                var vMax = mdData.Max(x => x.Betrag);
                var vMin = mdData.Min(x => x.Betrag);
                this.axisYGewinnLaufend.WholeRange.MaxValue = vMax;
                this.axisYGewinnLaufend.WholeRange.MinValue = vMin;
            }
        }

        /// <summary>
        /// Creates a new asset record through CreatePhysical, refreshes the cached asset data and
        /// passes the new record to DataBindAnlagenbuchhaltung. Unlike the add button, this writes
        /// no form values into the record.
        /// </summary>
        private async void BtnNewAnlagenBuchClick(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                var vNewItem = AnlangenBuchaltungDal.CreatePhysical();
                await AppData.RefreshAsync(AppData.CacheToRefresh.AnlagenBuchaltung);
                await DataBindAnlagenbuchhaltung(vNewItem);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Creates a record, fills it with the current form values through MapAnlagenBuch and saves
        /// it with UpdateAsync before rebinding. MapAnlagenBuch keeps the new record's ID, number
        /// and dates. No cache refresh is done here.
        /// </summary>
        private async void BtnAddAnlagenBuchClick(object pSender, RoutedEventArgs pE)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var vNewItem = AnlangenBuchaltungDal.CreatePhysical();
                var vItem = MapAnlagenBuch(vNewItem);

                await AnlangenBuchaltungDal.UpdateAsync(vItem);

                await DataBindAnlagenbuchhaltung(vItem);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnDeleteAnlagenBuchClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var vSelectedItems = GetSelectedAnlagenBuchItems().ToArray();
                if (vSelectedItems.Length == 0)
                    return;

                // The confirmation text is the question, a blank line, every selected asset's name
                // on its own line, a blank line, then the delete text.
                var vQuestion = AppSettings.AreYouSure + "\n\n";
                foreach (var vSelectedItem in vSelectedItems)
                {
                    vQuestion += vSelectedItem.Name + "\n";
                }
                vQuestion += "\n" + DokumentUserControlResource.Delete;

                if (MessageBox.ShowQuestion(vQuestion, "", "", false) != MessageBoxResult.Yes)
                    return;

                // The wait cursor is set only after the dialog is answered, so the question
                // appears with the normal cursor. On cancel the finally block still resets it.
                Mouse.OverrideCursor = Cursors.Wait;

                // DeleteAsync is used here, while the recycle-bin button calls
                // DeletePhysicalAsync, so the two buttons go through different Dal methods.
                await AnlangenBuchaltungDal.DeleteAsync(vSelectedItems);

                // Rebinds with null and then clears the selection, so no removed rows stay
                // selected.
                await DataBindAnlagenbuchhaltung(null);
                AnlagenGrid.UnselectAll();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Saves the edits of the current asset. The form values are mapped onto a new object
        /// carrying the current record's ID and fixed fields, stored with UpdateAsync, and rebound
        /// with that object. When there is no current record, nothing is saved.
        /// </summary>
        private async void BtnSaveAnlagenBuchClick(object sender, RoutedEventArgs e)
        {
            // The previous override cursor is kept and restored in finally, so a wait cursor set
            // by a caller survives this handler. The other handlers reset the cursor to null
            // instead.
            var vCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vOld = GetCurrentAnlagenBuchItem();
                if (vOld == null)
                    return;

                var vItem = MapAnlagenBuch(vOld);

                await AnlangenBuchaltungDal.UpdateAsync(vItem);

                await DataBindAnlagenbuchhaltung(vItem);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = vCursor;
            }
        }

        #region RecycleBin
        /// <summary>
        /// Works like BtnRecycleBinClick for assets: it swaps the default toolbar for the
        /// recycle-bin panel and rebinds the asset grid. There is no search text to reapply here.
        /// </summary>
        private async void BtnRecycleBinAnlagenBuchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                homePanel.Caption = AppSettings.GoBack;
                BtnDefaultPanel2.Visibility = Visibility.Collapsed;
                RecyclePanelAnlagen.Visibility = Visibility.Visible;

                await DataBindAnlagenbuchhaltung(null);
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
                Common.ShowExceptionMessageBox(e);
            }
        }

        /// <summary>
        /// Shows the default asset toolbar again, hides the recycle-bin panel and rebinds the asset
        /// grid.
        /// </summary>
        private async void BtnCloseAnlagenBuchRecycleBinClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                BtnDefaultPanel2.Visibility = Visibility.Visible;
                RecyclePanelAnlagen.Visibility = Visibility.Collapsed;

                await DataBindAnlagenbuchhaltung(null);
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
                Common.ShowExceptionMessageBox(e);
            }
        }

        private async void BtnRestoreAnlagenBuchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // A missing selection becomes null and RestoreAnlagenBuchAsync returns at once.
                // The grid is rebound in every case.
                var selectedItems = GetSelectedAnlagenBuchItems()?.ToArray();

                await RestoreAnlagenBuchAsync(selectedItems);

                await DataBindAnlagenbuchhaltung(null);
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
                Common.ShowExceptionMessageBox(e);
            }
        }

        /// <summary>
        /// Restores the given assets through AnlangenBuchaltungDal and clears the asset grid
        /// selection. Errors are only logged, so the calling handler still rebinds.
        /// </summary>
        private async Task RestoreAnlagenBuchAsync(Anlagenbuchhaltung[] pSelectedItems)
        {
            try
            {
                if (pSelectedItems == null || pSelectedItems.Length == 0)
                    return;

                Mouse.OverrideCursor = Cursors.Wait;

                Common.Dbg("Start Restore Anlagenbuchhaltung");

                await AnlangenBuchaltungDal.RestoreAsync(pSelectedItems);

                Common.Dbg("End restore Anlagenbuchhaltung");

                AnlagenGrid.UnselectAll();
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnDeletePhysicallyAnlagenBuchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var selectedItems = GetSelectedAnlagenBuchItems()?.ToArray();

                await DeletePhysicallyAnlagenbuchhaltungAsync(selectedItems);

                await DataBindAnlagenbuchhaltung(null);
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
                Common.ShowExceptionMessageBox(e);
            }
        }

        /// <summary>
        /// Asks for confirmation listing the names of all given assets, removes them through
        /// DeletePhysicalAsync and rebinds. Unlike the restore path, errors are also shown to the
        /// user here, and the calling handler rebinds once more afterwards.
        /// </summary>
        private async Task DeletePhysicallyAnlagenbuchhaltungAsync(Anlagenbuchhaltung[] pTodeleteItems)
        {
            try
            {
                if (pTodeleteItems == null || pTodeleteItems.Length == 0)
                    return;

                // The current item is read before the deletion and handed to the rebind below, so
                // the grid is rebound with the record that was current beforehand.
                var old = _viewAnlagenList.CurrentItem as Anlagenbuchhaltung;

                var vQuestion = AppSettings.AreYouSure + "\n\n";
                foreach (var vSelectedItem in pTodeleteItems)
                {
                    vQuestion += vSelectedItem.Name + "\n";
                }
                vQuestion += "\n" + DokumentUserControlResource.Delete;

                if (MessageBox.ShowQuestion(vQuestion, "", "", false) != MessageBoxResult.Yes)
                    return;

                Mouse.OverrideCursor = Cursors.Wait;

                await AnlangenBuchaltungDal.DeletePhysicalAsync(pTodeleteItems);

                await DataBindAnlagenbuchhaltung(old);
                AnlagenGrid.UnselectAll();
            }
            catch (Exception e)
            {
                Common.HandleException(e, true);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion RecycleBin

        /// <summary>
        /// Builds a new asset object and leaves pOldItem unchanged. ID, Datum, LastDateChanged,
        /// Status and Nummer come from the old item, the editable fields come from the form
        /// controls, and AbschreibungType is always 0.
        /// </summary>
        private Anlagenbuchhaltung MapAnlagenBuch(Anlagenbuchhaltung pOldItem)
        {
            var item = new Anlagenbuchhaltung
            {
                ID = pOldItem.ID,
                Datum = pOldItem.Datum,
                LastDateChanged = pOldItem.LastDateChanged,
                Status = pOldItem.Status,
                Nummer = pOldItem.Nummer,
                Inbetriebnahme = pOldItem.Inbetriebnahme,
                Konto = cbAnlagenKontoSelect.Text,
                Beschreibung = tbBeschreibung.Text,
                AbschreibungType = 0,
                Anschaffungswert = tbAnschaffungswert.EditValue.ToDecimal(),
                NutzungsdauerJahr = tbNutzungsdauerJahr.EditValue.ToDecimal(),
                Ort = tbOrt.Text,
                Name = tbName.Text,
                Abgang = tbAbgang.EditValue.ToDateTime(),
                IFBBetrag = tbIFBBetrag.EditValue.ToDecimal(),
                VorzeitigeAfa = tbVorzeitigeAfa.EditValue.ToDecimal()
            };

            // Inbetriebnahme keeps the old item's value when the editor is empty, so clearing the
            // editor does not clear the stored date.
            if (tbInbetriebnahme.EditValue != null)
            {
                item.Inbetriebnahme = tbInbetriebnahme.EditValue.ToDateTime();
            }

            return item;
        }

        /// <summary>
        /// Recalculates the asset values on every edit-value change of a wired editor, so
        /// CalcAnlagen runs once per changed value.
        /// </summary>
        private void AnlageDataChanged(object pSender, EditValueChangedEventArgs pE)
        {
            CalcAnlagen();
        }

        /// <summary>
        /// Schreibt den sichtbaren Datenbestand im csv-Format in eine Datei.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportAnlagenCsv_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // The default file name is the localized Anlagen text, a space, and today's short
                // date in the current culture, ending in .csv.
                var vFilename = UserControls.Localization.AusgabenUserControlResource.Anlagen + " " + DateTime.Now.ToShortDateString() + ".csv";
                _saveFileDialog.FileName = vFilename;

                if (_saveFileDialog.ShowDialog() == true)
                {
                    // The cursor is set after the dialog returns, so the file dialog itself shows
                    // the normal cursor. When the dialog is cancelled, only the finally block
                    // runs.
                    Mouse.OverrideCursor = Cursors.Wait;

                    var vFilePath = _saveFileDialog.FileName;
                    // Exports through the table view, so the CSV follows that view's rows and
                    // columns.
                    mainDataGridTableView2.ExportToCsv(vFilePath);

                    if (MessageBox.ShowQuestion(AppSettings.ExportSuccessful + ": " + vFilePath + " " + Environment.NewLine + Environment.NewLine + " " + AppSettings.DoYouWantToOpen, "", "", false) == MessageBoxResult.Yes)
                    {
                        // Opens the written file with the program registered for .csv files.
                        System.Diagnostics.Process.Start(vFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Kick-start export view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportErklarungClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            try
            {
                // The export window needs an owner. When the control is not hosted in a window,
                // the handler returns without showing anything.
                var window = System.Windows.Window.GetWindow(this);
                if (window == null)
                    return;

                var vExportWindow = new ExportErklarungWindow { Owner = window };
                // The window receives the visible income/expense bookings before ShowDialog blocks
                // until it is closed. Errors in this handler are only logged.
                vExportWindow.DataBind(GetVisibleItemsEaBuchungen());
                vExportWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Reloads whichever document panel is selected when a date option is clicked: the assets,
        /// the income/expense data, or otherwise the bookings with the search reapplied.
        /// </summary>
        private async void RbDatum_OnClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (panelsDocumentGroup.SelectedItem.Equals(anlagenPanel))
                {
                    await DataBindAnlagenbuchhaltung(null);
                }
                else if (panelsDocumentGroup.SelectedItem.Equals(einnahmenPanel))
                {
                    await DataBindEa();
                }
                else
                {
                    await DataBind(null, false);
                    SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                // The loading panel of the bookings grid is hidden in every case, including when
                // another panel was reloaded or an error occurred.
                mainDataGrid.ShowLoadingPanel = false;
            }
        }


        /// <summary>
        /// Opens the upload window with all bookings in _viewBuchungenList and their earliest and
        /// latest date. It rebinds the income/expense data once the dialog is closed. An empty list
        /// does nothing.
        /// </summary>
        private async void BtnUploadDatevExtfClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = System.Windows.Window.GetWindow(this);
                if (window == null)
                    return;

                var selectedBuchungen = _viewBuchungenList.Cast<Buchung>().ToList();
                if (selectedBuchungen.Any())
                {
                    // Min and Max over nullable dates skip null values and return null only when
                    // every Datum is null.
                    var dateMin = selectedBuchungen.Min(x => x.Datum);
                    var dateMax = selectedBuchungen.Max(x => x.Datum);

                    // The flag is set when no dates are present or when the range spans two
                    // calendar years. For example, a range from December of one year to January of
                    // the next compares two different Year values and sets it.
                    var dateValid = false;
                    if (dateMin == null || dateMax == null) { dateValid = true; }
                    else if (dateMin.Value.Year != dateMax.Value.Year) { dateValid = true; }

                    // Only an explicit No answer cancels; any other result continues with the same
                    // range.
                    if (dateValid && MessageBox.ShowQuestion("Der ausgewählte Zeitraum liegt nicht innerhalb desselben Kalenderjahres.\nMöchten Sie fortfahren?", "Ungültiger Zeitraum", "", false) == MessageBoxResult.No) { return; }

                    var win = new UploadDatevWindow(selectedBuchungen, dateMin, dateMax, true)
                    {
                        Owner = window
                    };

                    win.ShowDialog();

                    await DataBindEa();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Erlaubt nur das Hinzufügen gültiger Elemente zum Filter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbRkSelector_OnEditValueChanging(object sender, EditValueChangingEventArgs e)
        {

            // Lets through only values that match the Content of a visible item. When the filtered
            // list differs from the new one, the change is cancelled and the filtered list is
            // assigned later at Background priority, after the current edit has finished. That
            // reassigned list holds only values that passed this check.
            var comboBox = sender as ComboBoxEdit;
            if (comboBox == null || !(e.NewValue is List<object> newValues))
            {
                return;
            }

            // Gültige Werte sammeln
            var filteredValues = new List<object>();
            foreach (var value in newValues)
            {
                foreach (ComboBoxEditItem item in comboBox.Items)
                {
                    // Each new value is compared as a string with the item contents. For example,
                    // new values A and B, where B's item is collapsed, leave only A in
                    // filteredValues. A value matching no item is dropped as well.
                    if ((item.Content as string) == (value as string))
                    {
                        if (item.Visibility == Visibility.Visible)
                        {
                            filteredValues.Add(value);
                        }
                        // The break stops at the first item with matching content, so for
                        // duplicate item texts only the first item's visibility counts.
                        break;
                    }
                }
            }

            // Wenn nicht alle Werte gültig waren, setze den neuen Wert
            if (!newValues.SequenceEqual(filteredValues))
            {
                // Verhindert das Hinzufügen ungültiger Werte
                e.IsCancel = true;
                // Setze den gefilterten Wert zurück
                comboBox.Dispatcher.BeginInvoke(new Action(() => comboBox.EditValue = filteredValues), System.Windows.Threading.DispatcherPriority.Background);
            }

        }


        /// <summary>
        /// Rebuilds the report panel. Any error is logged and reported as a template that cannot be
        /// opened, naming CurrentReportFullName, whatever the actual cause.
        /// </summary>
        private void BtnGoClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                RefreshReportPanel(true);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);

                Windows.MessageBox.ShowError(
                    string.Format(KundenResource.CannotOpenTemplate, CurrentReportFullName),
                    KundenResource.ErrorOpenTheTemplate);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Recomputes the from and to date editors from the selected period option. Changes
        /// arriving while the sender does not hold keyboard focus are ignored, so only selections
        /// made in the control itself trigger the computation. A sender that is not a UIElement
        /// always passes.
        /// </summary>
        private void DatumFilterSelectedIndexChanged(object pSender, RoutedEventArgs e)
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin) { return; }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Helpers.ComputeDateValues(cbDatumFilter, cbDatumVon, cbDatumBis);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, true);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

        }

    }


}
