/*
 * Handles four actions on the document screen: barcode or article-number scans that add a product
 * or raise its quantity, creating a product from the typed position fields, merging selected
 * documents into a collective document, and assigning a free licence key to the current position.
 * Each action that changes data writes through the data-access classes first. It then rebinds the
 * screen through DataBindAsync, naming the AppData caches to refresh, and reselects the affected
 * position or product. The longer actions wrap their work in ShowLoadingPanel and
 * HideLoadingPanel. The scan handler uses _isInit to decide whether to show a wait cursor and
 * _needSearchProdukteInContext to hold back product searches while a position is added.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Windows;
using DevExpress.Mvvm;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.UserControls
{
    public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Runs on every edit of the search box. In scanner mode, text that equals a product's
        /// Artikelnummer or Barcode is treated as a scan. All other text only filters the product
        /// list at the end.
        /// </summary>
        private async void TbProduktSearchEditValueChanged(object? pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            try
            {
                // The wait cursor is set only when _isInit is true, and the finally block resets
                // it under the same condition.
                if (_isInit) Mouse.OverrideCursor = Cursors.Wait;

                var text = tbProduktSearch.Text;

                //Wenn wir mit dem Scanner unterwegs sind suchen wir nach dem richtigen Produkt
                if (AppSettings.ScannerMode && !string.IsNullOrWhiteSpace(text))
                {
                    Produkt? findProdukt = null;

                    ProduktLB.IsWaitIndicatorVisible = true;
                    // The lookup runs on a pool thread so the UI stays responsive, and the closure
                    // writes the match into findProdukt. The comparison uses the text captured
                    // before the await, not the live box content.
                    await Task.Run(() => findProdukt = ProduktDataAccess.Get(pX => pX.Artikelnummer == text || pX.Barcode == text));

                    if (findProdukt != null)
                    {
                        ProduktLB.SelectedItem = findProdukt;
                        var dok = GetCurrentItem();
                        var pos = dok.PositionList.FirstOrDefault(pX => pX.ProduktID == findProdukt.ID);
                        if (pos != null)
                        {
                            // A null quantity counts as one unit already present, so the first
                            // repeat scan sets 2. For example, a quantity of 3 becomes 4.
                            if (pos.Menge == null) pos.Menge = 2;
                            else pos.Menge++;
                            // The new quantity is saved before the rebind, so the refreshed
                            // Position and Produkt caches already contain it.
                            PositionDal.UpdateWithLager(pos, dok.DokumentTyp, true);
                            await DataBindAsync(true, dok.ID, false, false, AppData.CacheToRefresh.Position, AppData.CacheToRefresh.Produkt);
                            SetPosition(pos);
                        }
                        else
                        {
                            _needSearchProdukteInContext = false; //Event temporär deaktivieren, weil wir müssen erst den Searchtest löschen
                            try
                            {
                                await AddPositionFromProdukt(findProdukt);
                            }
                            finally
                            {
                                _needSearchProdukteInContext = true;
                            }
                        }

                        // The handler is detached while the box is cleared. Otherwise setting Text
                        // would re-enter this method with an empty string. The local text is
                        // cleared too, so the search below runs unfiltered.
                        tbProduktSearch.EditValueChanged -= TbProduktSearchEditValueChanged;
                        text = tbProduktSearch.Text = string.Empty;
                        tbProduktSearch.EditValueChanged += TbProduktSearchEditValueChanged;
                        Keyboard.Focus(tbProduktSearch);
                    }
                }

                // After a hit, the search runs with empty text and the found product selected.
                // After a miss, or outside scanner mode, it filters by the typed text.
                await SearchProdukteInContext(text, ProduktLB.SelectedItem as Produkt);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                if (_isInit) SetMouseNull();
            }
        }

        private async void btNeueProduktPosition_Click(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The product record is created before the dialog opens. That is why a cancelled
                // dialog has to delete it.
                var produkt = await ProduktDal.CreatePhysicalAsync();

                //Bei Physischen Artikel benötigen wir die ausgewählte Hauptgruppe
                produkt.Kategorie = tbHauptgruppe.Text;
                produkt.Name = tbPositionName.Text;
                produkt.Einheit = tbEinheit.Text;
                produkt.Beschreibung = rtfProdukt.Text;

                var ust = cbUst.SelectedItem as Ust;
                // Without a selected VAT entry, the standard rate from the settings applies.
                produkt.Ust = ust != null ? ust.Prozent : AppSettings.StandardUst;
                //Beim anlegen der Position wird hier der Preis von Brutto in Netto um gerechnet
                if (AppSettings.PreiseSindBrutto)
                    produkt.Nettopreis = Helpers.Divide(tbPreis.EditValue.ToDecimal(), 1 + produkt.Ust, 1);
                else produkt.Nettopreis = tbPreis.EditValue.ToDecimal();

                ProduktEditWindow x = new ProduktEditWindow
                {
                    Owner = Window.GetWindow(this),
                };
                x.SetDataContext(produkt);
                x.ShowDialog();

                if (x.IsSaved == false) //beim Abbruch löschen wird das nur angelegte Produkt wieder gelöscht
                {
                    await ProduktDal.DeleteAsync([produkt]);
                    // The early return skips the rebind, but the finally block still calls
                    // HideLoadingPanel.
                    return;
                }

                ShowLoadingPanel();
                var newProdukt = x.DataContext as Produkt;
                // The product cache is reread before binding, so the new product appears in the
                // product list. It is only added as a position when a position is selected.
                await AppData.ReadChangedProduktAsync(null);
                await DataBindProdukt(newProdukt);
                MapProdukt(newProdukt);
                if (positionenLb.SelectedItem != null) await DoPositionDazu(null);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Needs at least one selected document and a current document, otherwise nothing happens.
        /// The grid selection is cleared after the dialog, whatever its result.
        /// </summary>
        private async Task HandleSammelrechnung(DokumentTyp pDokumentTyp, bool pIsBestellungenButton)
        {
            var idc = GetSelectedItems();
            if (idc.Count == 0) return;

            var currentDok = GetCurrentItem();
            if (currentDok == null) return;

            //Aufruf Sammelrechnungsfenster
            SammelrechnungWindow x = new SammelrechnungWindow();
            x.DataBind(idc, pDokumentTyp, false, pIsBestellungenButton);
            var dialogResult = x.ShowDialog();
            ShowLoadingPanel();
            mainDataGrid.SelectedItems.Clear();
            if (dialogResult == true)
            {
                //Wenn das Doks des gleichen Typs sind dann nur refreshen, das ist schneller
                if (pDokumentTyp == _currentDokumentTyp)
                {
                    // If a collective document was created, it is selected; otherwise the current
                    // document stays selected.
                    await DataBindAsync(true, x.NewDokId ?? currentDok.ID);
                    await DataBindProdukt(ProduktLB.SelectedItem as Produkt);
                    if (x.NewDokId != null) SetPanel(2, 0);
                }
                else
                {
                    // The target type is shown by another control, so the layout is saved and the
                    // LoadControl event asks for that control to be loaded. With a new document,
                    // that control opens it and preselects its customer.
                    SaveLayout(_controlType);
                    ControlAction action = ControlAction.ActionAlle;
                    int? selectId = null;
                    if (x.NewDokId != null)
                    {
                        action = ControlAction.ActionOpenWithSelectedKunde;
                        // The customer ID stays null if the new document is not found in the
                        // cached list.
                        selectId = AppData.DokumentList.GetById(x.NewDokId.Value)?.KundeID;
                    }

                    ShowEventsArgs args = new ShowEventsArgs
                    {
                        ControlType = pDokumentTyp.GetUserControlName(),
                        Action = action,
                        OpenId = x.NewDokId,
                        SelectId = selectId,
                        RoutedEvent = LoadControl,
                    };
                    RaiseEvent(args);
                }
            }
            HideLoadingPanel();
        }

        private async void btFindProdukt_Click(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();
                //Ausgewählte Position holen
                var pos = GetCurrentPosition();

                // Positions without a linked product get only an information message and no
                // rebind.
                if (pos.ProduktID != null)
                {
                    //Gibt es ein Licence Key
                    if (AppData.LicenseKeyList.ProductHasLicenseKey(pos.ProduktID.Value))
                    {
                        //Gibt es ein freien LicenceKey
                        var key = AppData.LicenseKeyList.ProductHasFreeLicenseKey(pos.ProduktID.Value);
                        if (key != null)
                        {
                            teLicenseKey.Text = key.Key;
                            // The key is bound to this position and stamped with the current time.
                            // The position is saved before the key is updated.
                            key.PositionID = pos.ID;
                            key.Datum = DateTime.Now;
                            await SavePosition(pos);
                            await LicenseKeyDal.UpdateAsync(key);
                        }
                        else
                        {
                            MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.NoMoreUnusedLicenseKeyForThisProduct);
                        }

                        // The Position and LicenceKeys caches are refreshed even when no free key
                        // was found. The position is then selected again.
                        await DataBindAsync(true, GetCurrentItem()?.ID, false, false, AppData.CacheToRefresh.Position, AppData.CacheToRefresh.LicenceKeys);
                        SetPosition(pos);
                    }
                }
                else
                {
                    MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.ThereIsNoAssociatedProductForThisPosition);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }
    }
}
