/*
 * Event handlers for the document screen: file import, grid printing, keyboard shortcuts, tax and
 * product changes on line items, cash-register payment, discounts, dunning, spell check and report
 * preview. Each handler catches its own exceptions and passes them to Common.HandleException,
 * often also showing a message box. Slow work is framed by ShowLoadingPanel/HideLoadingPanel or a
 * wait cursor that SetMouseNull clears. Handlers that change data usually save the current
 * document, call a DAL method, then call DataBindAsync with the document ID and the caches to
 * refresh, and reselect the earlier position with SetPosition. Moving to another screen works by
 * raising the LoadControl routed event with ShowEventsArgs, after AskSaveIfDirty or SaveLayout,
 * and the shared _isDirty flag is cleared once changes are stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data.Filtering;
using DevExpress.Pdf;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.RichEdit;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.SubControls;
using SelteFen.Windows;
using SelteFen.Windows.Import;
using MixERP.Net.VCards.Serializer;
using DevExpress.XtraPrinting;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for DokumentUserControl.xaml
    /// </summary>
    public partial class DokumentUserControl : INotifyPropertyChanged
    {
        /// <summary>
        /// Imports invoices from a chosen file. XML files go to ImportXmlRechnungWindow. Any other
        /// file is read as delimited text into a table that DokumentDal imports. Both paths end by
        /// reloading the list.
        /// </summary>
        private async void MiImportRechnungCsv_OnClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vOpenFileDialog = new System.Windows.Forms.OpenFileDialog()
                {
                    Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheImportFile,
                    Filter = ".XML |*.xml|.CSV |*.csv|*.*|*.*"
                };

                var vDlgResult = vOpenFileDialog.ShowDialog();
                // Cancelling returns before the loading panel is shown; the finally block still
                // calls HideLoadingPanel.
                if (vDlgResult != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                
                ShowLoadingPanel();
                // The extension test ignores case, so "Daten.XML" opens the XML window. A file
                // picked through "*.*", such as "daten.txt", falls through to the delimited-text
                // reader.
                if (vOpenFileDialog.FileName.ToLower().EndsWith("xml"))
                {
                    var vWindow = new ImportXmlRechnungWindow(vOpenFileDialog.FileName);
                    vWindow.ShowDialog();
                }
                else
                {
                    DokumentDal.ImportDataFromDataTable(Import.Providers.DelimitedTextReader.ReadFile(vOpenFileDialog.FileName, ";"));
                }
                
                // Runs after either import path so the grid shows the new documents.
                await DataBindAsync(false);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Opens a landscape A4 print preview of the main grid's table view. The link is kept in
        /// _printableControlLink, and the preview only appears when the control is hosted in a
        /// window.
        /// </summary>
        private void MiDruckenGridClick(object pSender, RoutedEventArgs pE)
        {
            var vPrintableControlLink = new PrintableControlLink((TableView)mainDataGrid.View)
            {
                PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4,
                Landscape = true
            };
            _printableControlLink = vPrintableControlLink;
            try
            {
                Window vCallingWindow = Window.GetWindow(this);
                if (vCallingWindow != null)
                {
                    _printableControlLink.ShowPrintPreviewDialog(vCallingWindow);
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
        }

        /// <summary>
        /// Records the printer settings of the first print job in _prnSettings so that later jobs
        /// can reuse them.
        /// </summary>
        private void StartPrint1(object pSender, PrintDocumentEventArgs pE)
        {
            _prnSettings = pE.PrintDocument.PrinterSettings;
        }

        /// <summary>
        /// Gives a later print job the settings captured by StartPrint1 while keeping its own last
        /// page.
        /// </summary>
        private void StartPrintRest(object pSender, PrintDocumentEventArgs pE)
        {
            // The job's ToPage is read before its settings are replaced, then written back onto
            // the shared settings object.
            int this_to_page = pE.PrintDocument.PrinterSettings.ToPage;
            pE.PrintDocument.PrinterSettings = _prnSettings;
            pE.PrintDocument.PrinterSettings.ToPage = this_to_page;
        }
        /// <summary>
        /// Stores the grid layout for the current control type before switching to the start
        /// screen, so the layout survives the switch.
        /// </summary>
        private void NavigateHome()
        {
            SaveLayout(_controlType);
            var vArgs = new ShowEventsArgs()
            {
                ControlType = ControlType.StartControl,
                RoutedEvent = LoadControl,
            };

            this.RaiseEvent(vArgs);
        }

        /// <summary>
        /// Keyboard shortcuts depend on the visible tab. Position shortcuts apply only when
        /// panelsDocumentGroup is on tab 2 and dgSteps on tab 1. Document shortcuts apply on tab 1.
        /// The loading panel is shown for every key press, and _isDirty is cleared only after
        /// Ctrl+S on tab 1 has saved the document.
        /// </summary>
        private async void MainManger_OnPreviewKeyDown(object pSender, KeyEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();
                if (panelsDocumentGroup.SelectedTabIndex == 2 && dgSteps.SelectedTabIndex == 1)
                {
                    // With Ctrl held: S saves, N adds, L deletes, D runs DoPositionDazu, and the
                    // Down and Up arrows move the selected position.
                    if (pE.Key == Key.S && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) await DoPositionSave();
                    if (pE.Key == Key.N && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) await DoPositionNew();
                    if (pE.Key == Key.L && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) await DoPositionDelete();
                    if (pE.Key == Key.D && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) await DoPositionDazu();
                    if (pE.Key == Key.Down && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) await DoPositionHinunter();
                    if (pE.Key == Key.Up && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) await DoPositionHinauf();
                }

                if (panelsDocumentGroup.SelectedTabIndex == 1)
                {
                    // && binds tighter than ||, so Ctrl+L deletes and Delete deletes on its own
                    // without Ctrl.
                    if (pE.Key == Key.L && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control ||
                        pE.Key == Key.Delete)
                        await DoDelete(false);
                    if (pE.Key == Key.S && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        await DoSaveAndReload(false);
                        _isDirty = false;
                    }
                    if (pE.Key == Key.N && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) await DoNew();
                    // Ctrl+K copies the current document, passing the screen's current document
                    // type.
                    if (pE.Key == Key.K && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                        await CopyClick(_currentDokumentTyp);
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                HideLoadingPanel();
            }
        }
        /// <summary>
        /// Wenn die Check Box "Keine USt." gewählt ist soll "0%" in der 
        /// USt.Combobox gesetzt werden.
        /// Ist die Checkbox auswahl nicht gewählt, so soll in der Combobox der Standard-USt-Satz gesetzt werden.
        /// </summary>
        private async void CheckKeineUStChecked(object pSender, RoutedEventArgs pE)
        {
            // Tax is removed from the stored positions only after the user confirms. The combo box
            // changes in both branches whatever the focus.
            try
            {
                // Wenn keine USt gewählt ist
                if (tbKeineUSt.IsChecked.GetValueOrDefault(false))
                {
                    // Selects the first rate with 0 percent from the combo's items. If no such
                    // rate exists, FindIndex returns -1 and the selection is cleared. The combo is
                    // then locked.
                    cbUst.SelectedIndex = ((System.Collections.IEnumerable)cbUst.ItemsSource).Cast<Ust>().ToList().FindIndex(pX => pX.Prozent == 0);
                    cbUst.IsEnabled = false;

                    
                    // Keyboard focus on the checkbox marks a user click. A checked state that
                    // comes from data binding only updates the combo and never rewrites positions.
                    if (tbKeineUSt != null && tbKeineUSt.IsKeyboardFocusWithin)
                    {
                        ShowLoadingPanel();
                        Dokument vCurrentDokument = GetCurrentItem();
                        // Returning here still runs the finally block, which hides the loading
                        // panel.
                        if (vCurrentDokument == null) return;

                        // The question is asked only when at least one position carries a nonzero
                        // rate. If every position is already at 0 percent, nothing is written.
                        if (GetCurrentPositions().Any(pX => pX.Ustprozent != 0))
                        {
                            if (await Task.Run(() =>
                                Windows.MessageBox.ShowQuestion(AppDataSettings.Localization.AppSettings.TaxDelete,
                                    Localization.DokumentUserControlResource.KeineUSt)) ==
                                MessageBoxResult.No)
                            {
                                // The handlers are detached before the checkbox is reset so that
                                // SetCurrentValue does not re-enter this method through the
                                // unchecked branch. They are attached again right after.
                                tbKeineUSt.Checked -= CheckKeineUStChecked;
                                tbKeineUSt.Unchecked -= CheckKeineUStChecked;
                                tbKeineUSt.SetCurrentValue(BaseEdit.EditValueProperty, false);
                                tbKeineUSt.Checked += CheckKeineUStChecked;
                                tbKeineUSt.Unchecked += CheckKeineUStChecked;
                                return;
                            }

                            // The document is saved before the tax is removed so that pending
                            // edits are stored first. The rebind then reloads the position cache
                            // and keeps the same document selected.
                            await SaveDokument(vCurrentDokument);


                            await DokumentDal.RemoveUStFromPosition(vCurrentDokument);
                            _isDirty = false;
                            await DataBindAsync(true, vCurrentDokument.ID, false, false, AppData.CacheToRefresh.Position);
                        }
                    }
                }
                // Wenn eine Ust gewählt wird
                else
                {
                    // Unchecking by the user only marks the document as changed; positions keep
                    // their rates until they are saved.
                    if (tbKeineUSt != null && tbKeineUSt.IsKeyboardFocusWithin)
                    {
                        _isDirty = true;
                    }

                    // With no position selected, the combo falls back to
                    // AppSettings.StandardUstIndex. With a position selected, its own rate stays
                    // shown.
                    if (positionenLb.SelectedItem == null)
                    {
                        cbUst.SelectedIndex = AppSettings.StandardUstIndex;
                    }

               
                    cbUst.IsEnabled = true;
                }
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

       

        /// <summary>
        /// A double-click on a grid row switches to panel index 2, the tab the key handler uses for
        /// position shortcuts.
        /// </summary>
        private void MainDataGridMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            try
            {
                SetPanel(2);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
        }

        /// <summary>
        /// Opens the product screen for the selected product and offers to save pending changes
        /// first. The document type's control name is passed as CallingControl.
        /// </summary>
        private async void BtnProduktOpenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Produkt vProdukt = ProduktLB.SelectedItem as Produkt;

                await AskSaveIfDirty(false,true);

                var vArgs = new ShowEventsArgs()
                {
                    ControlType = ControlType.ProduktControl,
                    CallingControl = _currentDokumentTyp.GetUserControlName(),
                    Action = ControlAction.ActionOpen,
                    RoutedEvent = LoadControl,
                };
                // With no product selected, OpenId stays unset and the product screen opens
                // without a record.
                if (vProdukt != null) vArgs.OpenId = vProdukt.ID;

                this.RaiseEvent(vArgs);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Unlinks the product from the selected position. It needs a current document, a position
        /// list of type List&lt;Position&gt; and a selected Position, and returns quietly if any is
        /// missing.
        /// </summary>
        private async void BtnProduktZuordnungRemoveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument vCurrentItem = GetCurrentItem();
                if (vCurrentItem == null) return;

                if (positionenLb.ItemsSource is List<Position> vPositions == false) return;

                if (!(positionenLb.SelectedItem is Position vPosition)) return;

                ShowLoadingPanel();
                Mouse.OverrideCursor = Cursors.Wait;

                await PositionDal.RemoveProduktFromPosition(vPosition, vCurrentItem);

                // Both the position and product caches are refreshed, then the product list is
                // rebound and the same position is selected again.
                await DataBindAsync(true, vCurrentItem.ID, false, false, AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Produkt);

                await DataBindProdukt(ProduktLB.SelectedItem as Produkt);
                
                SetPosition(vPosition);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        ///     Dient dazu, ein Produkt mit der ausgewählten Dokumentposition zu verknüpfen. Vorher muss ein
        ///     beliebiges Produkt ausgewählt werden und danach die Dokumentposition.
        /// </summary>

        private async void BtnProduktZuordnungAddClick(object pSender, DevExpress.Xpf.Bars.ItemClickEventArgs pE)
        {
            try
            {
                Dokument vDok = GetCurrentItem();
                if (vDok == null) return;

                var vProdukt = ProduktLB.SelectedItem as Produkt;
                if (vProdukt == null) return;

                ShowLoadingPanel();

                var vPos = positionenLb.SelectedItem as Position;
                if (vPos != null)
                {
                    // Copies the selected position into the edit controls so that SavePosition
                    // writes that position.
                    MapPositionToControls(vPos);
                }

                // The chosen product's ID is stored in this shared field before SavePosition is
                // awaited.
                _tmpPositionProduktId = vProdukt.ID;

                await SavePosition();

                // The document is saved after the position and the dirty flag is cleared, so the
                // rebind does not ask to save again.
                await SaveDokument(vDok);
                _isDirty = false;
                await DataBindAsync(true, vDok.ID, false, false,
                    AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Produkt);

                SetPosition(vPos);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        private async void BtnProduktEditClick(object pSender, RoutedEventArgs pE)
        {
            await ProduktEdit();
        }


        /// <summary>
        /// Edits the selected product in a modal window owned by this control's window. Nothing
        /// happens unless the window reports IsSaved.
        /// </summary>
        private async Task ProduktEdit()
        {
            try
            {
                Produkt vProdukt = ProduktLB.SelectedItem as Produkt;
                if (vProdukt == null) return;
               
                var vWindow = new ProduktEditWindow()
                {
                    Owner = Window.GetWindow(this)
                };
                vWindow.SetDataContext(vProdukt);
                vWindow.ShowDialog();

                if (vWindow.IsSaved)
                {
                    ShowLoadingPanel();
                    Produkt vInsideProdukt = vWindow.DataContext as Produkt;
                    // With a position selected, the edited product is mapped into it and the
                    // document is saved and reloaded. Without one, only the changed products are
                    // reloaded and this product's ID is refreshed in the view before mapping.
                    if (positionenLb.SelectedItem != null)
                    {
                        MapProdukt(vInsideProdukt);

                        await DoSaveAndReload(true);
                    }
                    else
                    {
                        await AppData.ReadChangedProduktAsync();
                        await RefreshProduktsInView(new List<int> { vInsideProdukt.ID });
                        MapProdukt(vInsideProdukt);
                    }
                }



            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Toggling the alternative checkbox saves the position at once.
        /// </summary>
        private async void ckAlternativ_Click(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DoPositionSave();
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
        }


        /// <summary>
        /// Switches the product list to ascending order. Only the opposite sort button stays
        /// visible, and the rebind keeps the selected product.
        /// </summary>
        private async void BtnSortHinaufClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ShowLoadingPanel();

                AppSettings.SortProduktAbsteigend = false;
                btnSortHinauf.Visibility = Visibility.Collapsed;
                btnSortHinunter.Visibility = Visibility.Visible;

                await DataBindProdukt(ProduktLB.SelectedItem as Produkt);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                HideLoadingPanel();
                SetMouseNull();
            }
        }

        /// <summary>
        /// Switches the product list to descending order and mirrors the button swap of
        /// BtnSortHinaufClick.
        /// </summary>
        private async void BtnSortHinunterClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ShowLoadingPanel();
                AppSettings.SortProduktAbsteigend = true;
                btnSortHinauf.Visibility = Visibility.Visible;
                btnSortHinunter.Visibility = Visibility.Collapsed;

                await DataBindProdukt(ProduktLB.SelectedItem as Produkt);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                HideLoadingPanel();
                SetMouseNull();
            }
        }

        /// <summary>
        /// Pays the current invoice at the cash register. It creates a receipt with one position
        /// and one cash booking per tax group of the invoice, links the receipt to the invoice,
        /// marks the invoice paid once nothing is left open, and then opens the cash screen.
        /// </summary>
        private async void BtnRegistrierkasseClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vRechnung = GetCurrentItem();
                if (vRechnung == null) return;

                RegKasseZahlungWindow vWindow = new RegKasseZahlungWindow();

                // The payment dialog starts with the open amount; a null open amount is shown as
                // 0.
                vWindow.Init(vRechnung.OffenerBetrag ?? 0);
                var vResult = vWindow.ShowDialog();

                if (vResult != true) return;

                // A cancelled dialog, or an amount that is null, zero or negative, ends the
                // handler before anything is created.
                if ((vWindow.Betrag ?? 0) <= 0) return;

                
                Mouse.OverrideCursor = Cursors.Wait;

                string vBonListe = string.Empty;
                Dokument vBon = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Registrierkasse);

                vRechnung.CalcUStItemList();

                var vFaktor = 1m;

                // The share is recomputed in every pass from the same inputs, so all tax groups
                // are scaled alike. If it comes to 0.5, for 60 paid on a gross total of 120,
                // groups of 100 and 20 gross become positions of 50 and 10.
                for (int iCount = 0; iCount < vRechnung.UStItemList.Count; iCount++)
                {
                    var vAnteil = Helpers.Divide(vWindow.Betrag, vRechnung.GesamtPreisBrutto, vFaktor);
                    
                    vBon.Feld5 = vWindow.Zahlungsmittel;
                    Position vPos = PositionDal.CreateDefault(vBon, iCount + 1);
                    
                    vPos.IstPreisBrutto = true;
                    vPos.Brutto = vRechnung.UStItemList[iCount].Brutto * vAnteil;
                    vPos.Netto = vRechnung.UStItemList[iCount].Netto * vAnteil;
                    vPos.Ustprozent = vRechnung.UStItemList[iCount].Prozent;
                    vPos.Name = vWindow.Zahlungsmittel + "-" + vRechnung.Name;
                    vPos.RenewPreise();
                    await PositionDal.CreateAsync(vBon, vPos.Index, vRechnung.UStItemList[iCount].Prozent, vPos);
                    // The same receipt name is appended once per tax group, so two groups give
                    // "Name/Name/" before the trailing slash is trimmed.
                    vBonListe += (vBon.Name + "/");

                    // Each cash booking holds the scaled gross amount in Netto with Ust 0. Its
                    // account is RKHelper.RegKassenId, or AppSettings.RegKassennummer when that is
                    // null, and it is tied to the invoice through DokumentID.
                    var vBuch = BuchungDal.CreateDefault(BuchungTyp.Bareinnahme);
                    vBuch.Nummer = 1;
                    vBuch.Datum = vBon.Datum;
                    vBuch.Konto = RKHelper.RegKassenId ?? AppSettings.RegKassennummer;
                    vBuch.GKonto = vBon.Name;
                    vBuch.Text = vBon.Feld5 + ": " + vBon.Name;
                    vBuch.Netto = vRechnung.UStItemList[iCount].Brutto * vAnteil;
                    vBuch.Ust = 0;
                    vBuch.Beleg = vBon.Name;
                    vBuch.DokumentID = vRechnung.ID;
                    vBuch.Feld1 = vRechnung.Name;
                    BuchungDal.Create(vBuch);
                }

                // All data is refreshed after the positions and bookings are created and before
                // the receipt is totalled and stored.
                await AppData.RefreshAll();

                vBonListe = vBonListe.TrimEnd('/');

                // The receipt is marked paid, referenced to the invoice, recalculated and added to
                // the cash register before DokumentDal.Update stores it.
                vBon.SetStatus(DokumentStatus.Bezahlt);
                vBon.Referenz = vRechnung.Name;
                vBon.Feld1 = vRechnung.Name;
                vBon.Historie += Helpers.GetFormattedDruckDatum();
                vBon.LastDateChanged = DateTime.Now;


                
                vBon.Calc();
                vBon.CalcUStItemList();
                
                KassaUserControl.AddDokToKassa(vBon);
                DokumentDal.Update(vBon);

                vRechnung.Historie += string.Format(Constants.DefCul,
                    "\n{0:G} - " + Localization.DokumentUserControlResource.InBonKopiert, DateTime.Now);
                vRechnung.Historie += Helpers.GetFormattedDruckDatum();
                vRechnung.LastDateChanged = DateTime.Now;
                vRechnung.Referenz = vBonListe + "-" + vWindow.Zahlungsmittel;
                // The invoice's Steuernummer field receives the duplicate notice formatted with
                // the receipt list.
                vRechnung.Steuernummer = string.Format(Localization.DokumentUserControlResource.DuplikatImSinneDesUSt,
                    vBonListe);
                
                vRechnung.CalcZahlungen();

                var vOffenerBetrag = vRechnung.OffenerBetrag;
                // A null open amount fails this comparison, so the invoice is marked paid only
                // when a value of zero or less is present. The payment date is kept if already
                // set, and the dunning status is cleared.
                if (vOffenerBetrag <= 0)
                {
                    if (vRechnung.Zahldatum == null) vRechnung.Zahldatum = DateTime.Now;
                    vRechnung.SetStatus(DokumentStatus.Bezahlt);
                    vRechnung.Mahnstatus = null;
                }

                DokumentDal.Update(vRechnung);
                await AppData.RefreshAll();

                // Opens the cash screen with the action for printing the last customer's receipt.
                var vArgs = new ShowEventsArgs()
                {
                    ControlType = ControlType.KassaControl,
                    RoutedEvent = LoadControl,
                    Action = ControlAction.ActionLetzteKundeDruck,
                };

                this.RaiseEvent(vArgs);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Opens the discount window for the current document. The document is saved first so the
        /// window works on stored data. Afterwards the document is rebound and the earlier position
        /// is selected again.
        /// </summary>
        private async void BtnRabatteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Dokument vDokument = GetCurrentItem();
                if (vDokument == null) return;

                Position vPosition = GetCurrentPosition();

                ShowLoadingPanel();
                await SaveDokument(vDokument);
                
                RabattWindow vWindow = new RabattWindow()
                {
                    Owner = Window.GetWindow(this)
                };
                vWindow.Init(vDokument);
                // The cursor is reset before the modal dialog so it does not show the wait cursor.
                Mouse.OverrideCursor = null;
                vWindow.ShowDialog();
                
                await DataBindAsync(true, vDokument.ID, false, false);
                SetPosition(vPosition);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Returns null when the position list is not bound to a List&lt;Position&gt; or when the
        /// selection is not a Position.
        /// </summary>
        private Position GetCurrentPosition()
        {
            if (positionenLb.ItemsSource is List<Position> vPositions == false) return null;
            var vPosition = positionenLb.SelectedItem as Position;
            return vPosition;
        }
        
        /// <summary>
        /// Opens the dunning window for the selected documents. If the user setting allows it and
        /// the window asks for it, the layout is saved and the payment-reminder screen opens on the
        /// created reminder.
        /// </summary>
        private async void BtnMahnungClick(object pSender, RoutedEventArgs pE)
        {
            try
            {

                List<Dokument> vCurrentDoks = GetSelectedItems();
                if (vCurrentDoks == null) return;

                var vWindow = new MahnungWindow(vCurrentDoks)
                {
                    Owner = Window.GetWindow(this)
                };
                vWindow.ShowDialog();

                ShowLoadingPanel();
                if (UserSettings.MahnungOpenMahnungWindow && vWindow.GotoMahnungen)
                {
                    SaveLayout(_controlType);
                    var vArgs = new ShowEventsArgs()
                    {
                        ControlType = DokumentTyp.Zahlungserinnerung.GetUserControlName(),
                        Action = ControlAction.ActionAlle,
                        OpenId = vWindow.MahnungId,
                        RoutedEvent = LoadControl,
                    };

                    this.RaiseEvent(vArgs);
                }
                else
                {
                    // Otherwise the list is reloaded on the first selected document; an empty
                    // selection passes a null ID.
                    await DataBindAsync(true, vCurrentDoks.FirstOrDefault()?.ID);
                }

            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Spell-checks the product description editor. Errors are only logged and no message box
        /// is shown.
        /// </summary>
        private void BtnRechtschreibungBeschreibungClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                RechtschreibChecker.Check(rtfProdukt);
            }
            catch (Exception pExc)
            {
                
                Common.HandleException(pExc);
            }
            finally
            {
                SetMouseNull();
            }
        }

        private async void cbReportName_SelectedIndexChanged(object pSender, RoutedEventArgs pE)
        {
            // Selection changes that do not come from the focused combo, such as changes made
            // while binding, do not rebuild the preview. A sender that is not a UIElement passes
            // through.
            if (pSender is UIElement vElem && vElem.IsKeyboardFocusWithin == false) return;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await ShowVorschauReport();
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
            finally
            {
                SetMouseNull();
            }
        }

        /// <summary>
        /// Offers to save pending changes, then opens the settings screen on the free-field
        /// section.
        /// </summary>
        private async void HlFreieFelderClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                
                await AskSaveIfDirty(false,true);

                var vArgs = new ShowEventsArgs()
                {
                    ControlType = ControlType.SettingsControl,
                    Action = ControlAction.SettingsFreieFelder,
                    RoutedEvent = LoadControl,
                };

                this.RaiseEvent(vArgs);
            }
            catch (Exception pExc)
            {
                Common.HandleException(pExc);
                Common.ShowExceptionMessageBox(pExc);
            }
        }
    }
}
