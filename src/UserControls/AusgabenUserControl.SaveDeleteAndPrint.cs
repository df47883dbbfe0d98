/*
 * Handles the user's actions on the expense booking screen and its neighbouring chart, pivot and
 * account panels. Delete and save buttons send bookings through BuchungDal, then call DataBind and
 * SearchAusgabenInContext again with the current search text and IsRecycleBinActive, so the grid
 * keeps its filter after a change. Export handlers share one pattern: a Windows Forms save dialog,
 * then a DevExpress XLSX export, then an offer to open the file. Most handlers set a wait cursor
 * and clear it in finally. Failures go to Common.HandleException, and most handlers also show a
 * message box.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using Text = SelteFen.AppDataSettings.Localization.AppSettings;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.UserControls;

#nullable enable

/// <summary>
/// Interaktionslogik für AusgabenUserControl.xaml
/// </summary>
public partial class AusgabenUserControl
{
    #region Grid

    /// <summary>
    /// Asks the user before deleting the selected bookings, deletes them, and then rebinds and
    /// re-filters the grid. Afterwards it tries to keep the cursor row at the same index.
    /// </summary>
    private async void BtnDeleteClick(object pSender, RoutedEventArgs pE) 
    {
        try
        {
            Buchung[] vDeleteItems = GetSelectedItems().ToArray();
            // With no selection there is nothing to confirm, so no dialog appears and nothing is
            // deleted.
            if (vDeleteItems.Length == 0) 
            {
                return;
            }

            // The index is taken before the delete because the list shrinks afterwards. It is
            // reused below only if that index still exists.
            int vPreviousPosition = _viewAusgabenList.CurrentPosition;

            string vMessage = AppSettings.AreYouSure + "\n\n";

            // Long selections are shortened in the question. For a limit of 5 and 8 selected
            // items, items 0 to 3 are listed with date, text and receipt, then "...", then the
            // text of item 7 alone, then the total count of 8.
            if (vDeleteItems.Length > AppDataSettings.UserSettings.MaxDokumentInQuestionBox)
            {
                for (int i = 0; i < AppDataSettings.UserSettings.MaxDokumentInQuestionBox - 1; i++)
                {
                    Buchung vItem = vDeleteItems[i];
                    vMessage += string.Format("{1:d} {0}, {2}\n", vItem.Text, vItem.Datum, vItem.Beleg);
                }
                vMessage += "...\n";
                vMessage += vDeleteItems[vDeleteItems.Length - 1].Text + "\n\n";
                vMessage += DokumentUserControlResource.Overall + vDeleteItems.Length;
            }
            else
            {
                foreach (Buchung item in vDeleteItems)
                {
                    vMessage += string.Format("{1:d} {0}, {2}\n", item.Text, item.Datum, item.Beleg);
                }
            }
            vMessage += "\n" + DokumentUserControlResource.Delete;

            // Any answer other than Yes cancels the delete, and the data stays untouched.
            if (MessageBox.ShowQuestion(vMessage, AusgabenUserControlResource.AusgabeNLöschen) != MessageBoxResult.Yes) 
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            await BuchungDal.DeleteAsync(vDeleteItems);
            // DataBind gets null here, so it has no item to select. Position handling is done
            // below from the saved index.
            await DataBind(null, true);
            // The search is applied again after the rebind, so the grid shows the same filtered
            // view as before the delete.
            SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
            mainDataGrid.UnselectAll();
            cbKonto.Focus();

            // Restores the old index only when it is still in range. For example, deleting the
            // last row of five leaves the position unset.
            if (_viewAusgabenList.Count > vPreviousPosition) {
                _viewAusgabenList.MoveCurrentToPosition(vPreviousPosition);
            }
            // When no expense rows are left, the VAT box goes back to the application's standard
            // VAT value.
            if (_viewAusgabenList.Count == 0) {
                cbUst.EditValue = AppDataSettings.AppSettings.StandardUst;
            }
        }
        catch (Exception vException) 
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
        finally 
        {
            // Runs on every path, including cancel and early return, so the wait cursor never
            // stays on.
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Builds the same confirmation text as BtnDeleteClick, but calls
    /// BuchungDal.DeletePhysicallyAsync. It returns quietly for a null or empty array.
    /// </summary>
    private async Task DeletePhysicallyAsync(Buchung[] pTodeleteItems)
    {
        try
        {
            if (pTodeleteItems == null || pTodeleteItems.Length == 0)
            {
                return;
            }

            // Read before the delete and passed to DataBind later. May be null when no row is
            // current.
            Buchung? vAltes = _viewAusgabenList.CurrentItem as Buchung;

            string vMessage = AppSettings.AreYouSure + "\n\n";

            if (pTodeleteItems.Length > AppDataSettings.UserSettings.MaxDokumentInQuestionBox)
            {
                for (int i = 0; i < AppDataSettings.UserSettings.MaxDokumentInQuestionBox - 1; i++)
                {
                    Buchung vItem = pTodeleteItems[i];
                    vMessage += string.Format("{1:d} {0}, {2}\n", vItem.Text, vItem.Datum, vItem.Beleg);
                }
                vMessage += "...\n";
                vMessage += pTodeleteItems[pTodeleteItems.Length - 1].Text + "\n\n";
                vMessage += DokumentUserControlResource.Overall + pTodeleteItems.Length;
            }
            else
            {
                foreach (Buchung item in pTodeleteItems)
                {
                    vMessage += string.Format("{1:d} {0}, {2}\n", item.Text, item.Datum, item.Beleg);
                }
            }
            vMessage += "\n" + DokumentUserControlResource.Delete;

            if (MessageBox.ShowQuestion(vMessage, AusgabenUserControlResource.AusgabeNLöschen) != MessageBoxResult.Yes)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            await BuchungDal.DeletePhysicallyAsync(pTodeleteItems);
            // Unlike BtnDeleteClick, this passes the previously current booking to DataBind
            // instead of restoring a saved index.
            await DataBind(vAltes, true);
            SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
            mainDataGrid.UnselectAll();
            cbKonto.Focus();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }


    /// <summary>
    /// Builds a booking from the form with MapBuchung and stores it with AddOrUpdateAsync. It then
    /// rebinds with the saved item and runs the search again.
    /// </summary>
    private async void BtnSaveClick(object pSender, RoutedEventArgs pE) 
    {
        // Keeps the caller's override cursor and puts it back in finally, instead of clearing it.
        // An outer operation that already set a cursor keeps it.
        Cursor? vCursor = Mouse.OverrideCursor;
        try 
        {
            Mouse.OverrideCursor = Cursors.Wait;
            Buchung? vAltes = GetCurrentItem();
            // Without a current row there is nothing to save. The finally block still restores the
            // cursor.
            if (vAltes == null) 
            {
                return;
            }
            // MapBuchung returning null aborts the save, so nothing is written.
            Buchung? vItem = MapBuchung(vAltes);
            if (vItem == null) 
            {
                return;
            }
            // The mapped object takes the ID of the row being edited, so the saved item has the
            // same identity as that row.
            vItem.ID = vAltes.ID;

            await BuchungDal.AddOrUpdateAsync(vItem);
            await DataBind(vItem, true);
            SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
        }
        catch (Exception vException) 
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
        finally 
        {
            Mouse.OverrideCursor = vCursor;
        }
    }

    /// <summary>
    /// Search text changes rebind only the panel that is selected. The expense search filter is
    /// applied only in the final branch, after DataBind.
    /// </summary>
    private async void TbSuche_EditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
        try
        {
            // The fixed assets panel and the income panel each have their own bind method. Any
            // other selected panel falls through to the expense grid.
            if (panelsDocumentGroup.SelectedItem.Equals(anlagenPanel))
            {
                await DataBindAnlagenbuchhaltung();
            }
            else if (panelsDocumentGroup.SelectedItem.Equals(einnahmenPanel))
            {
                await DataBindEa();
            }
            else 
            {
                await DataBind();

                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
        finally 
        {
            // Clears the wait cursor and the grid's loading panel on every branch, including after
            // an exception.
            Mouse.OverrideCursor = null;
            mainDataGrid.ShowLoadingPanel = false;
        }
    }

    /// <summary>
    /// Renders the current report to a PDF in the work folder named after the report. It then opens
    /// a MAPI mail dialog with that PDF attached and the report name as subject.
    /// </summary>
    private void SendMailClick(object pSender, SendMailRoutedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;

            XtraReport? vReport = GetReport(CurrentReportFullName);
            // GetReport can return null, and then no file or mail is produced. The finally block
            // still clears the cursor.
            if (vReport == null)
            {
                return;
            }

            string vPdfFileName = vReport.Name + ".pdf";
            string vPdfPath = Extensions.GetWorkPath(vPdfFileName, true);

            vReport.ExportToPdf(vPdfPath);

            string subject = CurrentReportName;
            MapiMailMessage message = new(vReport.Name)
            {
                Subject = subject,
                Files = { vPdfPath }
            };

            message.ShowDialog();
        }
        catch (Exception vException)
        {
            // Errors here are only passed to HandleException. No exception message box is shown,
            // unlike the grid handlers.
            Common.HandleException(vException, true);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Opens the report designer for the current template. The data shown in the grid is bound as
    /// its data source.
    /// </summary>
    private void BtnEditVorlageClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Takes the bookings as the view currently presents them, then passes them through
            // FilteredBuchungen.
            List<Buchung> vList = _viewBuchungenList.Cast<Buchung>().ToList();
            vList = FilteredBuchungen(vList);

            // The debit/credit data source is always built, using the user's SaldoWithUst setting,
            // but only templates whose name contains Sollhaben use it.
            ReportSollHabenDataSource vReportSollHabenDataSource = GetSollHabenDataSource(vList, AppDataSettings.UserSettings.SaldoWithUst);

            // The name match ignores case because both sides are upper-cased.
            if (CurrentReportName.ToUpper().Contains(Sollhaben.ToUpper()))
            {
                ReportHelper.LoadReportDesigner(Extensions.GetVorlagenPath(CurrentReportFullName, true), CurrentReportName, vReportSollHabenDataSource);
            }
            else
            {
                ReportHelper.LoadReportDesigner(Extensions.GetVorlagenPath(CurrentReportFullName, true), CurrentReportName, vList);
            }
            // After the designer closes, the report document is built again and the report combo
            // is reloaded, so template changes show up.
            GetReport(CurrentReportFullName).CreateDocument(false);
            InitReportCb();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);

            // Any failure, during the designer or the reload, is reported to the user as a
            // template that could not be opened.
            MessageBox.ShowError(string.Format(KundenResource.CannotOpenTemplate, CurrentReportFullName),
                                 KundenResource.ErrorOpenTheTemplate);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }


    #endregion Grid

    #region Charts

    private void BtnPrintPreviewEinnahmenChartClick(object pSender, RoutedEventArgs pE) 
    {
        chartControlEinnahmen.ShowPrintPreview(this);
    }

    /// <summary>
    /// Exports the income chart to an XLSX file chosen by the user. The sheet name and document
    /// metadata are fixed.
    /// </summary>
    private void BtnExportXlsxEinnahmenChartClick(object pSender, RoutedEventArgs pE) 
    {
        try 
        {
            string vFormat = "xlsx";
            // The filter has the shape "description|pattern", here " *.xlsx | *.xlsx ", so the
            // dialog offers only xlsx files.
            string vExtensions = " *." + vFormat + " | *." + vFormat + " ";

            // The default file name ends in a timestamp of the form yyyy-MM-dd_HH-mm-ss, so
            // repeated exports do not suggest the same name.
            string vFileName = $"{AusgabenUserControlResource.Einnahmen}_{AppSettings.Chart}-{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.{vFormat}";

            string? vSuccess = null;
            using System.Windows.Forms.SaveFileDialog vFileDialog = new System.Windows.Forms.SaveFileDialog { FileName = vFileName, Filter = vExtensions };
            {
                // The wait cursor is set only after the user confirms the dialog. Cancelling or
                // leaving the file name empty skips the export.
                if (vFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(vFileDialog.FileName))
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    chartControlEinnahmen.ExportToXlsx(vFileDialog.FileName, new XlsxExportOptions { SheetName = AusgabenUserControlResource.Einnahmen, ShowGridLines = true, DocumentOptions = { Author = "EasyFirma 3", Company = "EasyFirma 3" } },
                        PrintSizeMode.None);

                    vSuccess = AppSettings.ExportSuccessful + ": " + vFileDialog.FileName + " " + Environment.NewLine + Environment.NewLine + " " + AppSettings.DoYouWantToOpen;
                }
            }

            // vSuccess is set only after a successful export, so the open question comes up only
            // then.
            if (!string.IsNullOrEmpty(vSuccess))
            {
                if (MessageBox.ShowQuestion(vSuccess) == MessageBoxResult.Yes)
                {
                    // Process.Start with a file path opens the file in the program Windows
                    // associates with xlsx.
                    Process.Start(vFileDialog.FileName);
                }
            }
        }
        catch (Exception vException) 
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
        finally 
        {
            Mouse.OverrideCursor = null;
        }
    }

    private void BtnPrintPreviewAusgabenChartClick(object pSender, RoutedEventArgs pE) 
    {
        chartControlAusgaben.ShowPrintPreview(this);
    }

    /// <summary>
    /// Same flow as the income chart export, but applied to the expense chart.
    /// </summary>
    private void BtnExportXlsxAusgabenChartClick(object pSender, RoutedEventArgs pE)
    {
        try 
        {
            string vFormat = "xlsx";
            string vExtensions = " *." + vFormat + " | *." + vFormat + " ";
            string vFileName = $"{AppSettings.Expenses}_{AppSettings.Chart}-{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.{vFormat}";

            string? vSuccess = null;
            using System.Windows.Forms.SaveFileDialog vFileDialog = new System.Windows.Forms.SaveFileDialog { FileName = vFileName, Filter = vExtensions };
            {
                if (vFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(vFileDialog.FileName))
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    chartControlAusgaben.ExportToXlsx(vFileDialog.FileName, new XlsxExportOptions { SheetName = AppSettings.Expenses, ShowGridLines = true, DocumentOptions = { Author = "EasyFirma 3", Company = "EasyFirma 3" } },
                        PrintSizeMode.None);

                    vSuccess = AppSettings.ExportSuccessful + ": " + vFileDialog.FileName + " " + Environment.NewLine + Environment.NewLine + AppSettings.DoYouWantToOpen;
                }
            }

            if (!string.IsNullOrEmpty(vSuccess))
            {
                if (MessageBox.ShowQuestion(vSuccess) == MessageBoxResult.Yes)
                {
                    Process.Start(vFileDialog.FileName);
                }
            }
        }
        catch (Exception vException) 
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
        finally 
        {
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Switching this option rebuilds the income/expense analysis through DataBindEa.
    /// </summary>
    private async void ChkSoll_OnClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            await DataBindEa();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    private async void ChkIst_OnClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            await DataBindEa();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Only reacts when keyboard focus is inside the sender. Check changes made while the control
    /// has no focus do not rebind or save settings.
    /// </summary>
    private async void RKsCheckEdit_OnChecked(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement vElement && !vElement.IsKeyboardFocusWithin)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            await DataBindEa();
            // User settings are saved only after the rebind succeeds. If DataBindEa throws,
            // nothing is saved.
            AppDataSettings.UserSettings.Save();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Changing the day, week or month grouping redraws the chart panel. Errors are logged and
    /// shown.
    /// </summary>
    private void rbDayWeekMonth_Click(object pSender, RoutedEventArgs pE) 
    {
        try 
        {
            RefreshChartsPanel();
        }
        catch (Exception vException) 
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
    }

    #endregion Charts

    #region Pivot

    private void BtnPrintPivotClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            pivotGridControl.Print();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
    }

    private void BtnPrintPreviewPivotClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            // The preview gets the window that contains this control as its owner.
            pivotGridControl.ShowPrintPreview(Window.GetWindow(this));
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
    }

    /// <summary>
    /// Same save dialog, export and open-question flow as the chart exports, but using the pivot
    /// grid's XLSX export.
    /// </summary>
    private void BtnExportExcelPivotClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            string vFormat = "xlsx";
            string vExtensions = " *." + vFormat + " | *." + vFormat + " ";
            string vFileName = $"{AusgabenUserControlResource.Pivot}-{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.{vFormat}";

            string? vSuccess = null;
            using System.Windows.Forms.SaveFileDialog vFileDialog = new System.Windows.Forms.SaveFileDialog { FileName = vFileName, Filter = vExtensions };
            {
                if (vFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(vFileDialog.FileName))
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    pivotGridControl.ExportToXlsx(vFileDialog.FileName, new XlsxExportOptions { SheetName = AusgabenUserControlResource.Pivot, ShowGridLines = true, DocumentOptions = { Author = "EasyFirma 3", Company = "EasyFirma 3" } });
                    vSuccess = AppSettings.ExportSuccessful + ": " + vFileDialog.FileName + " " + Environment.NewLine + Environment.NewLine + AppSettings.DoYouWantToOpen;
                }
            }

            if (!string.IsNullOrEmpty(vSuccess))
            {
                if (MessageBox.ShowQuestion(vSuccess) == MessageBoxResult.Yes)
                {
                    Process.Start(vFileDialog.FileName);
                }
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }


    #endregion Pivot

    #region Konten

    /// <summary>
    /// Each change in the account selection redraws the account ledger panel.
    /// </summary>
    private void CbKontoSelect_OnEditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            RefreshKontenPanel();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
        }
        finally 
        {
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Acts only when the selected tab holds a KontoDetailControl. Other tab contents are ignored.
    /// </summary>
    private void BtnPrintPreviewKontenClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (kontenTabControl?.SelectedContainer?.Content is KontoDetailControl vControl)
            {
                vControl.ShowPrintPreview();
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
    }

    /// <summary>
    /// Exports the ledger in the selected tab, using the start of the tab header as the name.
    /// </summary>
    private void BtnExportExcelKontenClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (kontenTabControl?.SelectedContainer?.Content is KontoDetailControl vControl)
            {
                string? vHeader = kontenTabControl?.SelectedContainer?.Header.ToString();
                if (vHeader != null)
                {
                    // Keeps the header text before the first colon, so "A: B" becomes "A". A
                    // header with no colon makes Substring throw, and the catch below reports it.
                    vHeader = vHeader.Substring(0, vHeader.IndexOf(':'));
                    vControl.ExportExcel(vHeader);
                }
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
            Common.ShowExceptionMessageBox(vException);
        }
    }

    /// <summary>
    /// Showing balances with or without VAT needs the ledgers rebuilt, so the account panel is
    /// refreshed.
    /// </summary>
    private void ChkSaldoWithUst_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            RefreshKontenPanel();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    #endregion Konten

    /// <summary>
    /// Syncs the account selection with the income and expense checkboxes, then refreshes the
    /// account panel.
    /// </summary>
    private void chkSelectEinnahmen_Click(object pSender, RoutedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            // The change handler is detached during the bulk edit, so each Add or Remove does not
            // trigger a separate RefreshKontenPanel. It is attached again below, and the panel is
            // refreshed once.
            cbKontoSelect.EditValueChanged -= new EditValueChangedEventHandler(CbKontoSelect_OnEditValueChanged);
            // Income accounts are added or removed according to chkSelectEinnahmen. A null check
            // state counts as unchecked.
            foreach (string item in AppDataSettings.AppSettings.KontenplanErtragskontoList)
            {
                if (chkSelectEinnahmen.IsChecked ?? false)
                {
                    cbKontoSelect.SelectedItems.Add(item);
                }
                else
                {
                    cbKontoSelect.SelectedItems.Remove(item);
                }
            }
            // Expense accounts are always applied too, using the current state of
            // chkSelectAusgaben, whichever checkbox was clicked.
            foreach (string item in AppDataSettings.AppSettings.KontenplanAusgabenList)
            {
                if (chkSelectAusgaben.IsChecked ?? false)
                {
                    cbKontoSelect.SelectedItems.Add(item);
                }
                else
                {
                    cbKontoSelect.SelectedItems.Remove(item);
                }
            }
            cbKontoSelect.EditValueChanged += new EditValueChangedEventHandler(CbKontoSelect_OnEditValueChanged);

            RefreshKontenPanel();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException, true);
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// When the gross mode is chosen and the gross field is empty, the gross amount is filled from
    /// net times (1 + VAT value). The booking type combo boxes are then rebound.
    /// </summary>
    private void RbBrutto_OnClick(object pSender, RoutedEventArgs pE)
    {
        int vSign = 1;

        // Returns unless focus is inside the sender, so clicks or changes made while the control
        // has no focus change nothing.
        if (pSender is UIElement vElement && !vElement.IsKeyboardFocusWithin) { return; }
        if (tbBetragBrutto.EditValue == null)
        {
            // For a net of 100 and a cbUst value of 0.19 this computes 100 × 1.19 = 119. If either
            // value is not a decimal, nullable arithmetic gives null.
            tbBetragBrutto.Text = ((tbBetragNetto.EditValue as decimal?) * (vSign + (cbUst.EditValue as decimal?))).ToNullString();
        }
        DataBindComboBoxes(cbBuchungTyp.Text);
    }
}
