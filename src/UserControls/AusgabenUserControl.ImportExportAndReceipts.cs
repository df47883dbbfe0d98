/*
 * Handles the events of a bookings and expenses screen: deriving a net amount, resetting filters,
 * importing CSV and e-invoice files, attaching and removing receipts, deleting and paying
 * bookings, exporting, renaming and swapping debit and credit accounts. Most handlers follow one
 * pattern: set a wait cursor, call the data layer (BuchungDal, AnhangDal), refresh the AppData
 * cache, rebind through DataBind or DataBindEa, and then put the selection in _viewBuchungenList
 * back by ID or DokumentID. Errors go to Common.HandleException, and most handlers also show them
 * in a message box. The export handlers only log their errors.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Helpers;
using DevExpress.Xpf.Grid;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Konfig.Export.OSS;
using SelteFen.Windows;
using SelteFen.Windows.Import;
using Microsoft.Win32;
using MessageBox = SelteFen.Windows.MessageBox;
using OSS = SelteFen.Konfig.Export.OSS.OSS;
using System.Windows.Documents;
using SelteFen.AppDataSettings;
using Buchungsart = SelteFen.Konfig.Buchungsart;
using SelteFen.UserControls.Localization;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for AusgabenUserControl.xaml
    /// </summary>
    public partial class AusgabenUserControl : UserControl
    {
        /// <summary>
        /// Fills in an empty net amount from the gross amount and the VAT rate, then rebinds the
        /// account combo boxes for the current booking type.
        /// </summary>
        private void RbNetto_OnClick(object pSender, RoutedEventArgs pE)
        {
            const decimal C1 = 1m;

            // Reacts only when the user clicked, that is when the element holds keyboard focus, so
            // a value set in code does not start the calculation.
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            // An existing net amount is kept, and only an empty one is derived.
            if (tbBetragNetto.EditValue == null)
            {
                decimal? vBetrag = tbBetragBrutto.EditValue as decimal?;
                decimal? vUst = cbUst.EditValue as decimal?;

                // The rate is treated as a fraction: with gross 120 and rate 0.2 the factor is 1.2
                // and the net is 100. If either value is missing or not a decimal, the lifted
                // addition gives a null factor.
                decimal? vFaktor = C1 + vUst;

                decimal? vBetragNetto = Konfig.Helpers.Divide(vBetrag, vFaktor, C1);

                tbBetragNetto.Text = vBetragNetto.ToNullString();
            }

            // The combo boxes are rebound even when the net amount was already set.
            DataBindComboBoxes(cbBuchungTyp.Text);
        }

        private void CbBuchungTyp_OnSelectedIndexChanged(object pSender, RoutedEventArgs pE)
        {
            // Saves the previous override cursor and restores it afterwards, instead of clearing
            // it to null as the import and export handlers do.
            Cursor vOldCursor = Mouse.OverrideCursor;
            try
            {
                // Rebinds the bookings only on a user-driven change of the booking type, not on a
                // selection set in code.
                if (pSender is not UIElement pElement) return;
                if (!pElement.IsKeyboardFocusWithin) return;

                Mouse.OverrideCursor = Cursors.Wait;

                BindBuchungen();
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = vOldCursor;
            }
        }

        private void ChkOffeneForderungen_OnClick(object pSender, RoutedEventArgs pE)
        {
            Cursor vOldCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Rebinds the account filter whenever the open-receivables option is toggled.
                DataBindKontoFilter();
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = vOldCursor;
            }
        }

        private void LcEinnahmenAusgaben_OnPreviewKeyDown(object pSender, KeyEventArgs pE)
        {
            // Ctrl+S saves, Ctrl+N creates a new booking and Ctrl+L deletes one. The called
            // handlers receive null event arguments, and the three checks are independent of each
            // other.
            if (pE.Key == Key.S && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                BtnSaveClick(pSender, null);

            if (pE.Key == Key.N && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                BtnNewClick(pSender, null);

            if (pE.Key == Key.L && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                BtnDeleteClick(pSender, null);
        }

        private async void BtnImportCsv_OnClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (_openFileDialog.ShowDialog().GetValueOrDefault(false))
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // Encoding.Default reads the file in the system's ANSI code page.
                    string vContentCsv = File.ReadAllText(_openFileDialog.FileName, Encoding.Default);

                    // Rows are split only on the CR LF sequence, and empty entries are kept, so a
                    // trailing line break yields a final empty row.
                    string[] vRows = vContentCsv.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                    BuchungDal.ImportBuchungen(vRows);

                    await AppData.RefreshAsync();
                }

                // The rebind and the search run even when the file dialog was cancelled.
                await DataBind();
                await DataBindEa();
                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);

            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                // Clears the override cursor outright, so a cursor set by a caller is not
                // restored.
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (_openFileDialog4Pdf.ShowDialog().GetValueOrDefault(false))
                {
                    // Every selected file is handed to the import window, which does the parsing.
                    // The list is refreshed only after that modal window closes.
                    Window vWindow = new ImportEbInterfaceXmlAndXrechnungXmlPdfWindow(_openFileDialog4Pdf.FileNames.ToList())
                    {
                        Owner = Window.GetWindow(this)
                    };
                    vWindow.ShowDialog();

                    Mouse.OverrideCursor = Cursors.Wait;

                    // Only DataBind runs here, unlike the CSV import, which also calls DataBindEa
                    // and refreshes AppData.
                    await DataBind();
                    SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
                }
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnSearchAlleClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Remembers the current booking so it can be selected again after the filters are
                // cleared.
                Buchung vOlditem = _viewBuchungenList.CurrentItem as Buchung;

                // The handler is detached while the text is cleared, so that clearing does not
                // start a search of its own, and is attached again right after.
                tbSucheBuchung.EditValueChanged -= TbSuche_EditValueChanged;
                tbSucheBuchung.Text = string.Empty;
                tbSucheBuchung.EditValueChanged += TbSuche_EditValueChanged;

                // Setting the period to index 0 would otherwise fire
                // DatumPeriod_SelectedIndexChanged, so that handler is detached around the change.
                cbDatumBuchungFilter.SelectedIndexChanged -= DatumPeriod_SelectedIndexChanged;
                cbDatumBuchungFilter.SelectedIndex = 0;
                cbDatumBuchungFilter.SelectedIndexChanged += DatumPeriod_SelectedIndexChanged;

                // Recomputes the from and to dates for the reset period.
                Konfig.Helpers.ComputeDateValues(cbDatumBuchungFilter, cbDatumVonBuchung, cbDatumBisBuchung, DatumVonBis_EditValueChanged);

                await CheckPanelAndRefresh(pSender);

                if (vOlditem != null)
                {
                    // The row is matched by ID because rebinding may fill the view with new
                    // objects.
                    _viewBuchungenList.MoveCurrentTo(_viewBuchungenList.Cast<Buchung>().FirstOrDefault(pX => pX.ID == vOlditem.ID));
                }
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnSearchAlleAnlagenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Same reset as for the bookings, applied to the asset list, its search box and
                // its period filter.
                Anlagenbuchhaltung vOlditem = _viewAnlagenList.CurrentItem as Anlagenbuchhaltung;

                tbSucheAnlagen.EditValueChanged -= TbSuche_EditValueChanged;
                tbSucheAnlagen.Text = string.Empty;
                tbSucheAnlagen.EditValueChanged += TbSuche_EditValueChanged;

                cbDatumAnlagenFilter.SelectedIndexChanged -= DatumPeriodAnlagen_SelectedIndexChanged;
                cbDatumAnlagenFilter.SelectedIndex = 0;
                cbDatumAnlagenFilter.SelectedIndexChanged += DatumPeriodAnlagen_SelectedIndexChanged;

                Konfig.Helpers.ComputeDateValues(cbDatumAnlagenFilter, cbDatumVonAnlagen, cbDatumBisAnlagen, DatumVonBis_EditValueChanged);

                // Rebinds the asset list with null as its argument, then selects the remembered
                // asset again.
                await DataBindAnlagenbuchhaltung(null);

                SetCurrentAnlagenItem(vOlditem);
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnCmDeleteItemClick(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                // Deleting needs a current booking. No wait cursor is set here and there is no
                // finally block.
                if (_viewBuchungenList.CurrentItem is not Buchung vBuchung) return;

                // Moves to the previous row so its DokumentID can serve as the selection target.
                // On the first row the current item becomes null.
                _viewBuchungenList.MoveCurrentToPrevious();

                Buchung vItem = _viewBuchungenList.CurrentItem as Buchung;

                int? vOldDokumentId = null;
                if (vItem != null)
                {
                    vOldDokumentId = vItem.DokumentID;
                }

                // The deleted booking's own DokumentID takes precedence. For example, deleting a
                // booking with document 7 later selects the first remaining booking with document
                // 7, and only without a document does the previous row's document count.
                if (vBuchung.DokumentID.HasValue)
                {
                    vOldDokumentId = vBuchung.DokumentID;
                }

                BuchungDal.Delete(vBuchung);
                // Only the booking cache is refreshed before the view is rebound.
                await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung);

                await DataBindEa();

                // Clears the grid selection so the deleted row does not remain selected.
                mainDataGrid.UnselectAll();

                if (vOldDokumentId.HasValue)
                {
                    _viewBuchungenList.MoveCurrentTo(
                         _viewBuchungenList.Cast<Buchung>().FirstOrDefault(pX => pX.DokumentID == vOldDokumentId));
                }
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
          
        }

        private async void BtnCmZahlungItemClick(object pSender, ItemClickEventArgs pE)
        {
            // The context menu and a double-click on the grid both start PerformZahlung.
            await PerformZahlung();
        }

        private void BtnCmOpenBelegClick(object pSender, ItemClickEventArgs pE)
        {
            // The receipt handlers differ only in the view they read from: the bookings view or
            // the expenses view.
            OpenBeleg(_viewBuchungenList.CurrentItem as Buchung);
        }
        private void BtnCmOpenBelegByAusgabenClick(object pSender, ItemClickEventArgs pE)
        {
            OpenBeleg(_viewAusgabenList.CurrentItem as Buchung);
        }

        private void BtnGridOpenBelegClick(object pSender, RoutedEventArgs pE)
        {
            OpenBeleg(_viewAusgabenList.CurrentItem as Buchung);
        }

        private void BtnOpenEaBelegClick(object pSender, RoutedEventArgs pE)
        {
            OpenBeleg(_viewBuchungenList.CurrentItem as Buchung);
        }

        private async void BtnGridAddBelegClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Adding a receipt needs a current expense.
                if (_viewAusgabenList.CurrentItem is not Buchung vItem) return;

                if (_openFileDialogAddBeleg.ShowDialog().GetValueOrDefault(false))
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // The full chosen path is stored first. AddBeleg then reduces it to the plain
                    // file name.
                    vItem.BelegDateiname = _openFileDialogAddBeleg.FileName;

                    await AddBeleg(vItem.BelegDateiname, vItem);

                    // Passing the item to DataBind lets the rebind keep it in view.
                    await DataBind(vItem);
                    SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
                }
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Stores a receipt file for a booking and then saves the booking. With a blank path, only
        /// the save happens.
        /// </summary>
        internal static async Task AddBeleg(string vItemBelegDateiname, Buchung vItem)
        {
            if (!string.IsNullOrWhiteSpace(vItemBelegDateiname))
            {
                // For example, with "C:\scan\r1.pdf" the file name is "r1.pdf" and the target is
                // the receipts folder plus "r1.pdf". The folder path is joined without a
                // separator, so it must already end with one.
                string vFileName = Path.GetFileName(vItemBelegDateiname);
                string vBuchungsbelegePfad = Extensions.GetBelegePath();
                string vBelegPath = vBuchungsbelegePfad + vFileName;

                // Depending on the setting, the file bytes are stored in the database as an
                // attachment, or the file is copied into the receipts folder.
                if (AppSettings.SaveAttachmentsToDb)
                {
                    Anhang vAnhang = new Anhang { Datum = DateTime.Now, Value = File.ReadAllBytes(vItemBelegDateiname), Typ = (short?)Konfig.AnhangTyp.FileInFolder };
                    AnhangDal.AddAnhang(vItem, vAnhang);
                }
                else
                {
                    // Copying with overwrite set to true replaces an existing file of the same
                    // name.
                    File.Copy(vItemBelegDateiname, vBelegPath, true); // falls noch nicht gespeichert (zB aus ImportAusgabe) vorher in den Beleg-Ordner kopieren
                }

                // A receipt label the user already entered is kept, and only an empty label takes
                // the file name.
                if (string.IsNullOrEmpty(vItem.Beleg))
                {
                    vItem.Beleg = vFileName;
                }
                vItem.BelegDateiname = vFileName;
            }
            // Runs in both branches and also when no path was given.
            await BuchungDal.AddOrUpdateAsync(vItem);
        }

        private async void BtnRemoveBelegClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // The wait cursor is already set before this return, and the finally block clears
                // it.
                if (_viewAusgabenList.CurrentItem is not Buchung vItem) return;

                // Both the label and the file name are cleared, the database attachment is
                // removed, and then the booking is saved.
                vItem.BelegDateiname = null;
                vItem.Beleg = null;
                AnhangDal.RemoveAnhang(vItem);
                await BuchungDal.AddOrUpdateAsync(vItem);

                await DataBind(vItem);
                SearchAusgabenInContext(tbSucheBuchung.Text, IsRecycleBinActive);
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void ChkUseKontenplan_OnClick(object pSender, RoutedEventArgs pE)
        {
            Cursor vOldCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Toggling the chart-of-accounts option changes which accounts are offered, so the
                // combo boxes are rebound.
                DataBindComboBoxes(cbBuchungTyp.Text);
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = vOldCursor;
            }
        }

        private async void MainDataGridTableViewEA_OnMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            await PerformZahlung();
        }

        private void BtnExportBmdClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Each export window needs an owning window. Each one receives the bookings as the
                // view currently filters and sorts them.
                if (Window.GetWindow(this) == null) return;

                // Errors in these exports are only logged, with no message box.
                Window vWindow = new ExportBmdWindow
                {
                    Owner = Window.GetWindow(this)
                };
                ((ExportBmdWindow)vWindow).DataBind(_viewBuchungenList.Cast<Buchung>().ToList());
                vWindow.ShowDialog();
            }
            catch (Exception e)
            {
                Common.HandleException(e);
            }
        }

        private void BtnExportBmd2Click(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (Window.GetWindow(this) == null) return;

                Window vWindow = new ExportBmdWindow2
                {
                    Owner = Window.GetWindow(this)
                };
                ((ExportBmdWindow2)vWindow).DataBind(_viewBuchungenList.Cast<Buchung>().ToList());
                vWindow.ShowDialog();
            }
            catch (Exception e)
            {
                Common.HandleException(e);
            }
        }

        private void BtnExportCsv_OnClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The default file name is the localized label followed by the from and to dates
                // as yyyyMMdd. A null date becomes empty text in the interpolation.
                string vDefaultFilename = $"{AusgabenUserControlResource.Buchungen} {cbDatumVonBuchung.EditValue:yyyyMMdd}-{cbDatumBisBuchung.EditValue:yyyyMMdd}.csv";
                _saveFileDialog.FileName = vDefaultFilename;

                if (_saveFileDialog.ShowDialog().GetValueOrDefault(false))
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // Writes a fixed header of ten semicolon-separated columns.
                    string vCsv = "Typ;Datum;Konto;GKonto;Netto;Ust;Text;Beleg;BelegDatum;ID" + Environment.NewLine;

                    foreach (Buchung vItem in _viewBuchungenList.Cast<Buchung>().ToList())
                    {
                        // Semicolons are removed from each value instead of quoting it, so every
                        // row keeps exactly ten columns.
                        vCsv += vItem.Typ.ToNullString().Replace(";", string.Empty) + ";";
                        vCsv += vItem.Datum.ToNullString("d").Replace(";", string.Empty) + ";";
                        vCsv += vItem.Konto.ToNullString().Replace(";", string.Empty) + ";";
                        vCsv += vItem.GKonto.ToNullString().Replace(";", string.Empty) + ";";
                        // The "n2" format follows the current culture and includes group
                        // separators. Under a German culture, 1234.5 becomes "1.234,50".
                        vCsv += vItem.Netto.ToNullString("n2").Replace(";", string.Empty) + ";";
                        vCsv += vItem.Ust.ToNullString("n2").Replace(";", string.Empty) + ";";
                        vCsv += vItem.Text.ToNullString().Replace(";", string.Empty) + ";";
                        vCsv += vItem.Beleg.ToNullString().Replace(";", string.Empty) + ";";
                        vCsv += vItem.BelegDatum.ToNullString("d").Replace(";", string.Empty) + ";";
                        vCsv += vItem.ID.ToNullString().Replace(";", string.Empty);

                        vCsv += Environment.NewLine;
                    }

                    string vFilename = _saveFileDialog.FileName;
                    File.WriteAllText(vFilename, vCsv, Encoding.Default);

                    // Opens the target folder after writing.
                    System.Diagnostics.Process.Start(Path.GetDirectoryName(vFilename).ToNullString());
                }
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void BtnExportBmdNTCSClick(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                if (Window.GetWindow(this) == null) return;

                Window vWindow = new ExportBmdWindowNTCS
                {
                    Owner = Window.GetWindow(this)
                };
                ((ExportBmdWindowNTCS)vWindow).DataBind(_viewBuchungenList.Cast<Buchung>().ToList());
                vWindow.ShowDialog();
            }
            catch (Exception e)
            {
                Common.HandleException(e);
            }
        }

        private void BtnExportDatevClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Window vParent = Window.GetWindow(this);
                if (vParent == null) return;

                // The DATEV window takes its date range from the income filter boxes.
                DateTime? vVon = cbDatumVonEinnahmen.EditValue as DateTime?;
                DateTime? vBis = cbDatumBisEinnahmen.EditValue as DateTime?;

                Window vWindow = new ExportDatevWindow(vVon, vBis){ Owner = vParent };
                List<Buchung> vList = _viewBuchungenList.Cast<Buchung>().ToList();
                ((ExportDatevWindow)vWindow).DataBind(vList);
                vWindow.ShowDialog();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
        }

        private void BtnExportMesonicClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Window vParent = Window.GetWindow(this);
                if (vParent == null) return;

                // Like the other exports, this one needs a parent window and only logs its errors.
                Window vWindow = new ExportMesonicWindow { Owner = vParent };
                ((ExportMesonicWindow)vWindow).DataBind(_viewBuchungenList.Cast<Buchung>().ToList());
                vWindow.ShowDialog();
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
            }
        }

        private void BtnExportOSSÖsterreichClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                List<Buchung> vBuchung = _viewBuchungenList.Cast<Buchung>().ToList();
                // An empty view exports nothing and shows no dialog.
                if (!vBuchung.Any())
                {
                    return;
                }

                // Uses the Windows Forms SaveFileDialog, so the result is checked against
                // DialogResult.OK.
                SaveFileDialog vDialog = new SaveFileDialog
                {
                    Title = SelteFen.AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath, Filter = "XML |*.xml", FileName = $"OSS Export",
                };

                if (vDialog.ShowDialog() == DialogResult.OK)
                {
                    // The mapper builds the OSS document from the visible bookings, and the
                    // document is then written to the chosen path.
                    OSS xml = OSSMapper.MakeOssXml(vBuchung);
                    OSSMapper.WriteOSSXml(xml, vDialog.FileName);

                    // display success message
                    MessageBox.ShowInformation(SelteFen.AppDataSettings.Localization.AppSettings.ExportErfolgreich);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
            }
        }

        private async void BtnUmbenennenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The rename window receives the visible bookings together with the full booking
                // list.
                List<Buchung> vList = GetVisibleItemsEaBuchungen();
                if (vList != null)
                {
                    // The first visible booking's ID is remembered and selected again after a
                    // confirmed rename. A null ID matches nothing.
                    int? vOldId = vList.FirstOrDefault()?.ID;
                    Window vWindow = new RenameWindow(vList, _buchungenList)
                    {
                        Owner = Window.GetWindow(this)
                    };
                    bool? vHasResult = vWindow.ShowDialog();
                    if (vHasResult.GetValueOrDefault(false))
                    {
                        await DataBindEa();

                        Buchung vItem = _viewBuchungenList.Cast<Buchung>().FirstOrDefault(pX => vOldId.HasValue && (pX.ID == vOldId));

                        if (vItem != null)
                        {
                            _viewBuchungenList.MoveCurrentTo(vItem);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
        }

        private async void BtnSwitchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                object currentBuchungRow = _viewBuchungenList.CurrentItem;
                if (currentBuchungRow is Buchung vBuchung)
                {
                    // Payments, received-invoice entries and self-issued receipts are never
                    // swapped.
                    if (vBuchung.Typ == (int)Buchungsart.Zahlung
                        || vBuchung.Typ == (int)Buchungsart.Ihr_Rg_Eingabe
                        || vBuchung.Typ == (int)Buchungsart.Eigenbeleg)
                    {
                        MessageBox.ShowInformation("Zahlungen können nicht getauscht werden.");
                        return;
                    }

                    // Anything other than Yes cancels the swap.
                    if (MessageBox.ShowQuestion(AusgabenUserControlResource.SindSieSicherSollMitHabenZuTauschen,
                            AusgabenUserControlResource.SollUndHabenTauschen) != MessageBoxResult.Yes)
                        return;

                    Mouse.OverrideCursor = Cursors.Wait;

                    // SwitchKonto exchanges the booking's debit and credit accounts.
                    await BuchungDal.SwitchKonto(vBuchung);

                    await DataBindEa();

                    // The same booking object is selected again after the rebind.
                    _viewBuchungenList.MoveCurrentTo(vBuchung);
                }
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

    }
}
