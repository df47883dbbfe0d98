/*
 * Handles the document screen's user interaction. It covers customer sort order, opening the
 * customer and product editors, the sales ledger CSV export, locking selected documents, shop
 * order imports, tab and step changes, and deriving quantity and net/gross prices from field
 * edits. The handlers share the _isDirty flag: edit handlers set it, and tab and step changes call
 * AskSaveIfDirty before moving on. Almost every handler wraps its work in try/catch, sending
 * exceptions to Common.HandleException and usually Common.ShowExceptionMessageBox. Many also set
 * the wait cursor and clear it in finally. All four shop imports follow one order: a modal dialog,
 * then a forced reload, then both searches rerun with an empty term.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using SelteFen.Windows.Import;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SelteFen.SubControls;
using Newtonsoft.Json.Linq;
using Path = System.IO.Path;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Windows.Controls.Image;
using MessageBox = SelteFen.Windows.MessageBox;
using SelectedItemChangedEventArgs = DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs;

namespace SelteFen.UserControls;

/// <summary>
/// Interaktionslogik für DokumentUserControl.xaml
/// </summary>
public partial class DokumentUserControl : INotifyPropertyChanged
{
    #region Private Properties

    /// <summary>
    /// Unsaved-edit flag shared by the edit and navigation handlers. The edit handlers set it only
    /// for changes made while the editor has keyboard focus, so values filled in by code do not
    /// count as edits. DgStepsSelectedItemChanged clears it after asking to save.
    /// </summary>
    private bool _isDirty { get; set; }

    #endregion Private Properties

    #region Private Methods

    /// <summary>
    /// Switches the customer list to ascending order. The setting goes into AppSettings before
    /// DataBindKunde rebinds the list, and only the button for the opposite direction is left
    /// visible.
    /// </summary>
    private void BtnSortKundenHinaufClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;

            AppSettings.SortKundenAbsteigend = false;
            btnSortKundeHinauf.Visibility = Visibility.Collapsed;
            btnSortKundeHinunter.Visibility = Visibility.Visible;
            DataBindKunde();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            SetMouseNull();
        }
    }

    /// <summary>
    /// Mirror of BtnSortKundenHinaufClick for descending order: it stores the flag as true and
    /// swaps which sort button is shown.
    /// </summary>
    private void BtnSortKundenHinunterClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;

            AppSettings.SortKundenAbsteigend = true;
            btnSortKundeHinauf.Visibility = Visibility.Visible;
            btnSortKundeHinunter.Visibility = Visibility.Collapsed;
            DataBindKunde();
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            SetMouseNull();
        }
    }

    /// <summary>
    /// Has no try/catch of its own, so any exception from KundeEdit escapes this async void handler
    /// unhandled.
    /// </summary>
    private async void KundeListBox_OnOpenKunde(object pSender, RoutedEventArgs pPe)
    {
        await KundeEdit();
    }

    /// <summary>
    /// Has no try/catch of its own, so any exception from ProduktEdit escapes this async void
    /// handler unhandled.
    /// </summary>
    private async void ProduktListBox_OnOpenProdukt(object pSender, RoutedEventArgs pE)
    {
        await ProduktEdit();
    }

    private void BtnClearProductSearch_OnClick(object pSender, RoutedEventArgs pE)
    {
        tbProduktSearch.Text = string.Empty;
    }

    /// <summary>
    /// Writes the selected documents to a sales ledger CSV through
    /// DatevRechnungsausgangsbuch.WriteToFile, then opens the folder that holds the file.
    /// </summary>
    private void MiExportDatevClick(object pSender, ItemClickEventArgs pE)
    {
        // Keeps the cursor that was set before this handler and restores exactly that one in
        // finally, instead of clearing it with SetMouseNull as the other handlers do.
        Cursor vOldCursor = Mouse.OverrideCursor;
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // The selection is captured before the dialog opens, so the export uses the documents
            // that were selected when the menu item was clicked.
            List<Dokument> vSelectedDoks = GetSelectedItems();

            // Windows Forms save dialog. The default file name is built by Helpers.GetFileNameDate
            // from the localized ledger name, with .csv appended.
            System.Windows.Forms.SaveFileDialog vSfd = new()
            {
                Title = AppDataSettings.Localization.AppSettings.PleaseSelectAName,
                Filter = "*.csv|*.csv|*.*|*.*",
                FileName =
                    $"{Helpers.GetFileNameDate(DokumentUserControlResource.Rechnungsausgangsbuch)}.csv",
            };


            // Cancelling leaves without writing anything; finally still restores the cursor.
            if (vSfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            DatevRechnungsausgangsbuch.WriteToFile(vSfd.FileName, vSelectedDoks);

            string? vDirectory = Path.GetDirectoryName(vSfd.FileName);
            // Path.GetDirectoryName returns null for a root path, and in that case no folder is
            // opened.
            if (vDirectory != null)
            {
                // Starting a process on a directory path opens that folder in the Windows shell.
                Process.Start(vDirectory);
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            Mouse.OverrideCursor = vOldCursor;
        }
    }

    /// <summary>
    /// Locks the selected documents once the user confirms. Each document is marked with
    /// SetGesperrt in memory, all of them are saved in one UpdateAsync call, and the list is
    /// rebound.
    /// </summary>
    private async void BtnGobLockClick(object sender, RoutedEventArgs e)
    {
        try
        {
            List<Dokument> vSelectedDoks = GetSelectedItems();
            // An empty selection ends the handler silently, with no question and no loading panel.
            if (vSelectedDoks.Count == 0)
            {
                return;
            }

            string vQuestion = CreateLockQuestionString(vSelectedDoks.ToArray());
            if (MessageBox.ShowQuestion(Window.GetWindow(this), vQuestion) == MessageBoxResult.No)
            {
                return;
            }

            // The loading panel appears only after confirmation. HideLoadingPanel in finally still
            // runs on the early return paths.
            ShowLoadingPanel();

            foreach (Dokument vSelectedDok in vSelectedDoks)
            {
                vSelectedDok.SetGesperrt();
            }

            await DokumentDal.UpdateAsync(vSelectedDoks);

            // Rebinds with the first locked document's ID, so that document stays the current one
            // after the reload.
            await DataBindAsync(pIdToSet: vSelectedDoks.FirstOrDefault()?.ID);
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            HideLoadingPanel();
        }
    }

    /// <summary>
    /// Farbe von dem Dokument wird gesetzt (ändern)
    /// </summary>
    private async void MenuItemColor_Click(object pSender, RoutedEventArgs pE)
    {
        try
        {
            ShowLoadingPanel();
            // The clicked bar item's name is used as a ColorTyp member name; an empty name
            // clears the colour.
            var lBarButtonItem = ((DevExpress.Xpf.Bars.BarButtonItem)pSender)?.BarItemName;
            var lSelectedItem = GetSelectedItems(true)?.FirstOrDefault();
            if (lSelectedItem == null) return;

            // Enum.Parse throws for a name that is no ColorTyp member, and the catch below
            // reports it.
            lSelectedItem.Color = !string.IsNullOrEmpty(lBarButtonItem) ? (int)Enum.Parse(typeof(ColorTyp), lBarButtonItem) : (int?)null;
            await DokumentDal.UpdateAsync(lSelectedItem);

            await DataBindAsync(false, lSelectedItem.ID, false, false);

        }
        catch (Exception lException)
        {
            Common.HandleException(lException);
            Common.ShowExceptionMessageBox(lException);
        }
        finally
        {
            HideLoadingPanel();
        }
    }

    /// <summary>
    /// Opens the rich-text detail editor for the current position as a modal dialog and saves the
    /// position only when the dialog returns true. With no position, a warning is shown instead.
    /// </summary>
    private async void BtnOpenDetailsClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            Position? vCurrentPos = GetCurrentPosition();
            if (vCurrentPos != null)
            {
                Window vWindow = new RTFDetailWindow(vCurrentPos) { Owner = Window.GetWindow(this) };
                bool? vDialogResult = vWindow.ShowDialog();
                if (vDialogResult is true)
                {
                    await SavePosition();
                }
            }
            else
            {
                MessageBox.ShowWarning(DokumentUserControlResource.BitteWählenSieEinePosition);
            }

            // Runs whether or not a position was found, so SetPosition can receive null. The
            // report is then refreshed for the current document in both cases.
            SetPosition(vCurrentPos);

            await RefreshReport(GetCurrentItem());
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            SetMouseNull();
        }
    }

    /// <summary>
    /// The dialog result is ignored, so the reload and both searches also run after the import
    /// window is cancelled.
    /// </summary>
    private async void BtnAmazonImportClick(object sender, RoutedEventArgs e)
    {
        try
        {
            // The Amazon window receives the document type through its _DokumentTyp property; the
            // WooCommerce and Strato windows take it as a constructor argument.
            new AmazonImportWindow()
            {
                Owner = Window.GetWindow(this),
                _DokumentTyp = _currentDokumentTyp
            }.ShowDialog();

            ShowLoadingPanel();

            // forceRefresh is passed so the list is rebuilt to include documents the import may
            // have added.
            await DataBindAsync(pHasToRefreshAllCache: true);

            // Both searches are rerun with an empty term after the reload. The product search is
            // awaited; the customer search is a plain call.
            SearchKundeInContext(string.Empty);
            await SearchProdukteInContext(string.Empty);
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
    /// Same sequence as the Amazon import, but the Gambio window gets no document type.
    /// </summary>
    private async void BtnGambioImportClick(object sender, RoutedEventArgs e)
    {
        try
        {
            Window vWindow = new GambioImportWindow { Owner = Window.GetWindow(this) };
            vWindow.ShowDialog();

            ShowLoadingPanel();

            await DataBindAsync(pHasToRefreshAllCache: true);

            SearchKundeInContext(string.Empty);
            await SearchProdukteInContext(string.Empty);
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
    /// Same sequence as the Amazon import, with the current document type passed to the window's
    /// constructor.
    /// </summary>
    private async void BtnWooCommerceImportClick(object sender, ItemClickEventArgs e)
    {
        try
        {
            Window vWindow = new WooCommerceImportWindow(_currentDokumentTyp)
                { Owner = Window.GetWindow(this) };
            vWindow.ShowDialog();

            ShowLoadingPanel();

            await DataBindAsync(pHasToRefreshAllCache: true);

            SearchKundeInContext(string.Empty);
            await SearchProdukteInContext(string.Empty);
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
    /// Same sequence as the Amazon import, with the current document type passed to the window's
    /// constructor.
    /// </summary>
    private async void BtnStratoShopImportClick(object sender, ItemClickEventArgs e)
    {
        try
        {
            Window vWindow = new StratoImportWindow(_currentDokumentTyp) { Owner = Window.GetWindow(this) };
            vWindow.ShowDialog();

            ShowLoadingPanel();

            await DataBindAsync(pHasToRefreshAllCache: true);

            SearchKundeInContext(string.Empty);
            await SearchProdukteInContext(string.Empty);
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

    // wenn Tab gewechselt wird, änderungen überprüfen
    private async void PanelsDocumentGroupSelectedItemChanged(object? pSender, SelectedItemChangedEventArgs pE)
    {
        // Tab changes raised by the XAML designer are ignored.
        if (DesignerProperties.GetIsInDesignMode(this))
        {
            return;
        }

        try
        {
            // Selection changes that fire before the control has finished initialising are
            // ignored.
            if (!_isInit)
            {
                return;
            }

            // The inner catch only logs and clears the wait cursor. Errors while switching tabs
            // therefore reach the user as no message box, and the outer catch handles only what
            // escapes the inner one.
            try
            {
                if (pSender is not DocumentGroup vDocumentGroup)
                {
                    return;
                }

                // The save question comes before any tab-specific work, so a reload or report
                // refresh sees the decision already made.
                await AskSaveIfDirty();

                // Selecting the home tab while the recycle bin is shown closes the bin, restores
                // the tab caption and selects tab index 1. Otherwise the app navigates home.
                if (Equals(vDocumentGroup.SelectedItem, dpHome))
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    if (IsRecycleBinActive)
                    {
                        await CloseRecycleBinClick();

                        dpHome.Caption = AppDataSettings.Localization.AppSettings.Hauptmenü;
                        vDocumentGroup.SelectedTabIndex = 1;
                    }
                    else
                    {
                        NavigateHome();
                    }

                    // The wait cursor is cleared by hand here because this method has no finally
                    // block.
                    SetMouseNull();

                    return;
                }

                // Tab index 1 needs no extra work.
                if (vDocumentGroup.SelectedTabIndex == 1)
                {
                    return;
                }

                // Tab index 2 refreshes the detailsVorschau preview and selects the customer of
                // the current document. If the product step is open, the position input fields are
                // also cleared.
                if (vDocumentGroup.SelectedTabIndex == 2)
                {
                    await RefreshReportControl(detailsVorschau, GetCurrentItem());

                    Dokument? vDok = GetCurrentItem();

                    if (vDok != null)
                    {
                        SetSelectedKunde(vDok.KundeID);
                    }

                    if (Equals(dgSteps.SelectedItem, dpStepProdukt))
                    {
                        ClearPositionControls();
                    }

                    return;
                }

                // Tab index 3 fills the report document list and shows the preview report.
                if (vDocumentGroup.SelectedTabIndex == 3)
                {
                    // current element im Dokumenteport markieren
                    Dokument? vCurrent = GetCurrentItem();

                    // When ceOnlySelected is checked, only the selected documents are listed.
                    // Otherwise the whole DataContext is used, which becomes null if it is not an
                    // IEnumerable.
                    if (ceOnlySelected.IsChecked.GetValueOrDefault())
                    {
                        reportDokumentListBox.ItemsSource = GetSelectedItems();
                    }
                    else
                    {
                        reportDokumentListBox.ItemsSource = DataContext as IEnumerable;
                    }

                    if (vCurrent != null)
                    {
                        // ScrollIntoView runs after ItemsSource is replaced above.
                        reportDokumentListBox.ScrollIntoView(vCurrent);
                    }

                    await ShowVorschauReport();
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                SetMouseNull();
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
    }

    private async void DgStepsSelectedItemChanged(object pSender, SelectedItemChangedEventArgs pE)
    {
        try
        {
            // zeitweise here geblockt, weil es beim klick auf produkt->dgsteps->dpStepProdukt zweimal ausgeführt wird.
            if (_isDirty)
            {
                // When leaving the product step with no Position selected in positionenLb, the
                // flag is dropped without asking. CheckIfProduktTabAndNoSelectedPosition already
                // keeps edits in that state from counting.
                if (Equals(pE.OldItem as DocumentPanel, dpStepProdukt) &&
                    positionenLb.SelectedItem is not Position)
                {
                    _isDirty = false;
                    return;
                }
                await AskSaveIfDirty();
                // The flag is cleared whatever the user answered, so the next step change does not
                // ask again.
                _isDirty = false;
            }

            // Sets keyboard focus for each step index: 0 is customer search, 1 product search, 2
            // the subject box and 3 the comment box. Background priority delays the focus call
            // until the dispatcher has handled higher-priority work such as laying out the newly
            // shown panel.
            if (dgSteps.SelectedTabIndex == 0)
            {
                await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    Keyboard.Focus(tbKundeSearch);
                }));

                // Keeps the already selected customer visible after returning to the customer
                // step.
                if (KundeListBox.SelectedItem != null)
                {
                    KundeListBox.ScrollIntoView(KundeListBox.SelectedItem);
                }
            }

            if (dgSteps.SelectedTabIndex == 1)
            {
                await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    Keyboard.Focus(tbProduktSearch);
                }));
            }

            if (dgSteps.SelectedTabIndex == 2)
            {
                await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    Keyboard.Focus(tbBetreff);
                }));
            }

            if (dgSteps.SelectedTabIndex == 3)
            {
                await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    Keyboard.Focus(tbKommentar);
                }));
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
        }
    }

    // setzt _isDirty auf true wenn die Werte im DokumentText geändert wurden
    private void MarkAsDirtyRtf(object pSender, RoutedEventArgs pE)
    {
        // Besides the shared flag, records which of the four rich-text boxes was edited. A sender
        // that matches none of them only sets _isDirty.
        _isDirty = true;

        if (pSender.Equals(rtfHaupttext))
        {
            HaupttextChanged = true;
        }

        if (pSender.Equals(rtfKopftext))
        {
            KopftextChanged = true;
        }

        if (pSender.Equals(rtfExtratext))
        {
            ExtratextChanged = true;
        }

        if (pSender.Equals(rtfSchlusstext))
        {
            SchlusstextChanged = true;
        }
    }

    // setzt _isDirty auf true wenn die Werte im Datenteil geändert werden
    private void MarkAsDirtyEditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
        try
        {
            // Design-time value changes must not mark the document dirty.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Edits on the product step with no position selected do not count, because there is
            // no position to save them to.
            if (CheckIfProduktTabAndNoSelectedPosition())
            {
                return;
            }

            if (pSender is TextEdit vTxtEdit)
            {
                // Only changes made while the editor holds keyboard focus count as edits. Values
                // are compared by their string form, so an old int 5 and a new decimal 5 both give
                // "5" and do not mark the document dirty.
                if (vTxtEdit.IsKeyboardFocusWithin)
                {
                    if (pE.OldValue?.ToString() != pE.NewValue?.ToString())
                    {
                        _isDirty = true;
                    }
                    if (pE.OldValue == null && pE.NewValue != null)
                    {
                        _isDirty = true;
                    }
                    if (pE.OldValue != null && pE.NewValue == null)
                    {
                        _isDirty = true;
                    }
                }
            }

            // For check boxes, any focused change counts; old and new values are not compared.
            if (pSender is CheckEdit vCkEdit)
            {
                if (vCkEdit.IsKeyboardFocusWithin)
                {
                    _isDirty = true;
                }
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
    }


    /// <summary>
    /// Returns true only when the details tab and the product step are both active and positionenLb
    /// has no selection. The edit handlers use it to keep such changes from marking the document
    /// dirty.
    /// </summary>
    private bool CheckIfProduktTabAndNoSelectedPosition()
    {
        if (panelsDocumentGroup.SelectedItem.Equals(details) &&
            dgSteps.SelectedItem.Equals(dpStepProdukt) &&
            positionenLb.SelectedItem == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Turns measurement text into a quantity by multiplying every number found in it. For the
    /// example "1920 1265 (15m²)" the matches are 1920, 1265 and 15, so the quantity becomes 1920 ×
    /// 1265 × 15 = 36,432,000. The superscript ² is not a \d match.
    /// </summary>
    private void TbAufmass_OnEditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
        try
        {
            // The wait cursor is set only when the sender has logical focus, and finally applies
            // the same test before clearing it.
            if (pSender is UIElement { IsFocused: true })
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }

            TextEdit? vTxtEdit = pSender as TextEdit;
            // Values set by code, with no keyboard focus inside the box, leave the quantity alone.
            // finally still runs on this return.
            if (vTxtEdit is not { IsKeyboardFocusWithin: true })
            {
                return;
            }

            //1920 1265 (15m²)

            var vRegex = new Regex(@"\d+([\,|\.]\d+){0,1}");

            // Starts at 1, so text with no numbers gives a quantity of 1. A match that ToDecimal
            // cannot convert becomes 0, which makes the whole product 0.
            decimal vResult = 1;

            foreach (System.Text.RegularExpressions.Match vMatch in vRegex.Matches(pE.NewValue.ToNullString()))
            {
                vResult *= vMatch.Value.ToDecimal() ?? 0;
            }

            // The quantity box keeps no keyboard focus while the user types here, so its own
            // change handler skips both dirty marking and the display-text update.
            tbMenge.EditValue = vResult;
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            if (pSender is UIElement { IsFocused: true })
            {
                SetMouseNull();
            }
        }
    }

    /// <summary>
    /// Marks the document dirty for quantity edits made by the user. On the product step it also
    /// refreshes the position display text. Unlike MarkAsDirtyEditValueChanged, a change from a
    /// value to null does not set the flag.
    /// </summary>
    private void TbMengeEditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement { IsFocused: true })
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (pSender is TextEdit vTxtEdit)
            {
                if (vTxtEdit.IsKeyboardFocusWithin)
                {
                    if (!CheckIfProduktTabAndNoSelectedPosition())
                    {
                        if (pE.OldValue != null && pE.NewValue != null &&
                            pE.OldValue.ToString() != pE.NewValue.ToString())
                        {
                            _isDirty = true;
                        }
                        if (pE.OldValue == null && pE.NewValue != null)
                        {
                            _isDirty = true;
                        }
                    }

                    // The display text is refreshed on the product step even when the dirty check
                    // above was skipped because no position is selected.
                    if (dgSteps.SelectedTabIndex == 1)
                    {
                        RenewPositionDisplayText(true);
                    }
                }
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            if (pSender is UIElement { IsFocused: true })
            {
                SetMouseNull();
            }
        }
    }

    /// <summary>
    /// Same dirty logic as the quantity handler for price edits. On the product step it refreshes
    /// the position and, when calculation mode is on, recomputes the markup from the position's
    /// Netto and Einkaufspreis.
    /// </summary>
    private void TbPreisEditValueChanged(object pSender, EditValueChangedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement { IsFocused: true })
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (pSender is TextEdit vTxtEdit)
            {
                if (vTxtEdit.IsKeyboardFocusWithin)
                {
                    if (!CheckIfProduktTabAndNoSelectedPosition())
                    {
                        if (pE.OldValue != null && pE.NewValue != null &&
                            pE.OldValue.ToString() != pE.NewValue.ToString())
                        {
                            _isDirty = true;
                        }
                        if (pE.OldValue == null && pE.NewValue != null)
                        {
                            _isDirty = true;
                        }
                    }

                    if (dgSteps.SelectedTabIndex == 1)
                    {
                        Position vPos = RenewPositionDisplayText(false);

                        if (ckKalkulation.IsChecked.GetValueOrDefault(false))
                        {
                            SettbAufschlag(vPos.Netto, vPos.Einkaufspreis);
                        }
                    }
                }
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            if (pSender is UIElement { IsFocused: true })
            {
                SetMouseNull();
            }
        }
    }

    private void CkKalkulation_OnChecked(object pSender, RoutedEventArgs pE)
    {
        try
        {
            // Only toggles made by the user count. The early return comes before the wait cursor
            // is set, and finally then just calls SetMouseNull.
            if (pSender is not CheckEdit { IsKeyboardFocusWithin: true })
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Checking the box calculates the price from the markup through CalcAufschlagPrice.
            // Unchecking it only refreshes the position display text.
            if (ckKalkulation.IsChecked.GetValueOrDefault(false))
            {
                CalcAufschlagPrice();
            }
            else
            {
                RenewPositionDisplayText(true);
            }
        }
        catch (Exception vException)
        {
            Common.HandleException(vException);
            Common.ShowExceptionMessageBox(vException);
        }
        finally
        {
            SetMouseNull();
        }
    }

    /// <summary>
    /// Fills Netto, Brutto and IstPreisBrutto on vPos. When ShowBruttoNettoOnDokument is set, the
    /// rbBrutto radio button decides whether the price is gross; otherwise
    /// AppSettings.PreiseSindBrutto decides. When a product with a Preiseinheit is attached, its
    /// stored price goes through Helpers.Divide with that Preiseinheit, and the typed tbPreis value
    /// is ignored.
    /// </summary>
    private void CalcBruttoOrNetto(Position vPos)
    {
        // vI is the 1 in the factor 1 + Ustprozent used between net and gross.
        const int vI = 1;

        if (AppSettings.ShowBruttoNettoOnDokument)
        {
            if (rbBrutto.IsChecked.GetValueOrDefault(false))
            {
                vPos.IstPreisBrutto = true;

                // In the radio-button branch only Preiseinheit is checked for null, while the
                // settings branch below also requires Bruttopreis or Nettopreis.
                if (vPos.ProduktMem?.Preiseinheit != null)
                {
                    vPos.Brutto = Helpers.Divide(vPos.ProduktMem.Bruttopreis ?? vPos.ProduktMem.Nettopreis, vPos.ProduktMem.Preiseinheit,
                        vPos.ProduktMem.Bruttopreis ?? vPos.ProduktMem.Nettopreis);
                }
                else
                {
                    vPos.Brutto = tbPreis.EditValue.ToDecimal();
                }

                vPos.Netto = Helpers.Divide(vPos.Brutto, vI + vPos.Ustprozent, vI);
            }
            else
            {
                if (vPos.ProduktMem?.Preiseinheit != null)
                {
                    vPos.Netto = Helpers.Divide(vPos.ProduktMem.Nettopreis, vPos.ProduktMem.Preiseinheit,
                        vPos.ProduktMem.Nettopreis);
                }
                else
                {
                    vPos.Netto = tbPreis.EditValue.ToDecimal();
                }

                // The gross price comes from the net price by multiplication. With Ustprozent
                // 0.19, a Netto of 100 gives Brutto = 100 × 1.19 = 119.
                vPos.Brutto = vPos.Netto * (vI + vPos.Ustprozent);

                vPos.IstPreisBrutto = false;
            }
        }
        else
        {
            // Without the on-document switch, the global PreiseSindBrutto setting alone decides
            // whether the entered or product price is gross.
            if (AppSettings.PreiseSindBrutto)
            {
                if (vPos.ProduktMem?.Preiseinheit != null && vPos.ProduktMem.Bruttopreis != null)
                {
                    vPos.Brutto = Helpers.Divide(vPos.ProduktMem.Bruttopreis, vPos.ProduktMem.Preiseinheit,
                        vPos.ProduktMem.Bruttopreis);
                }
                else
                {
                    vPos.Brutto = tbPreis.EditValue.ToDecimal();
                }

                vPos.Netto = Helpers.Divide(vPos.Brutto, vI + vPos.Ustprozent, vI);

                vPos.IstPreisBrutto = true;
            }
            else
            {
                if (vPos.ProduktMem?.Preiseinheit != null && vPos.ProduktMem.Nettopreis != null)
                {
                    vPos.Netto = Helpers.Divide(vPos.ProduktMem.Nettopreis, vPos.ProduktMem.Preiseinheit,
                        vPos.ProduktMem.Nettopreis);
                }
                else
                {
                    vPos.Netto = tbPreis.EditValue.ToDecimal();
                }

                // The net-entry path sets Brutto = Netto × (1 + Ustprozent), the same as the
                // radio-button branch.
                vPos.Brutto = vPos.Netto * (vI + vPos.Ustprozent);

                vPos.IstPreisBrutto = false;
            }
        }
    }

    #endregion Private Methods
}
