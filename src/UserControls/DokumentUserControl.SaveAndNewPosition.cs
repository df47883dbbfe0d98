/*
 * Document editing screen that sorts documents newest first, changes a document's customer, saves
 * a document with its positions and inserts new positions. Changing the customer, whether by
 * picking another one or editing the current one, copies the customer's discount (and, on a pick,
 * the payment terms) onto the current document and then calls DoSaveAndReload. Saving and
 * inserting both show a wait cursor or loading panel and rebind the view afterwards. The selected
 * position is captured before the rebind so it can be selected again afterwards.
 */
using DevExpress.Data;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;
using GemBox.Spreadsheet;
using IdentityModel.Client;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaktionslogik für DokumentUserControl.xaml
    /// </summary>
    public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Bindable flag for the wait indicator. It defaults to false, so the indicator is hidden
        /// until something sets it.
        /// </summary>
        public static readonly DependencyProperty IsWaitIndicatorVisibleProperty =
            DependencyProperty.Register("IsWaitIndicatorVisible", typeof(bool), typeof(DokumentUserControl), new PropertyMetadata(false));

        /// <summary>
        /// Bubbling routed event with a ShowEventHandler signature, so parent elements of the
        /// control can handle it.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent("LoadControl", RoutingStrategy.Bubble, typeof(ShowEventHandler), typeof(DokumentUserControl));

        /// <summary>
        /// Raised with the edited customer (AddAdressEventArgs.Value) when the customer dialog
        /// asks for the address to be taken over.
        /// </summary>
        public static RoutedEvent AddAdressVonKunde = EventManager.RegisterRoutedEvent("AddAdressVonKunde", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DokumentUserControl));

        /// <summary>
        /// The document the view currently points at.
        /// </summary>
        private Dokument? CurrentItem => GetCurrentItem();

        /// <summary>
        /// The customer last taken over into the current document.
        /// </summary>
        private Kunde? CurrentDokumentAktuellerKunde { get; set; }

        /// <summary>
        /// Customer data taken over into the controls count as an unsaved change of the document.
        /// </summary>
        private void SetKundenlisteDirty(bool pIsDirty)
        {
            _isDirty = pIsDirty;
        }

        /// <summary>
        /// Copies the selected documents into pDokumentTyp (Ctrl+K, the copy menu, the copy
        /// buttons and the order button) through the collective-document dialog.
        /// </summary>
        private async Task CopyClick(DokumentTyp pDokumentTyp, bool pIsBestellungenButton = false)
        {
            await HandleSammelrechnung(pDokumentTyp, pIsBestellungenButton);
        }

        #region ControlsIsInitialized
        /// <summary>
        /// Because it is static, this set is shared by every instance of the control in the
        /// process.
        /// </summary>
        private static readonly HashSet<ControlType> ControlsIsInitialized = new();
        #endregion

        #region Sorter-Klasse:
        /// <summary>
        /// Orders documents newest first, with the highest number first when the dates tie.
        /// </summary>
        public class DokumentSorter : IComparer
        {
            public int Compare(object pX, object pY)
            {
                Dokument x = pX as Dokument;
                Dokument y = pY as Dokument;

                // A null document compares lower than any document, so nulls end up at the start
                // of the sorted order.
                if (x == null && y == null)
                {
                    return 0; // Beide sind null, also gleich
                }
                else if (x == null)
                {
                    return -1; // x ist kleiner als y
                }
                else if (y == null)
                {
                    return 1; // x ist größer als y
                }

                // Vergleich nach Datum und Nummer (absteigend)
                if (AppSettings.UseSpecialSort)
                {
          
                    // The year and month are compared as formatted strings, and the day is
                    // ignored. For example, 28.05 No. 7 and 02.05 No. 9 of the same year tie on
                    // month, so No. 9 comes first.
                    if (!string.Equals(y.Datum.ToNullString("yyyy"), x.Datum.ToNullString("yyyy"))) return String.Compare(y.Datum.ToNullString("yyyy"), x.Datum.ToNullString("yyyy")); // absteigend nach Jahr
                    else if (!string.Equals(y.Datum.ToNullString("MM"), x.Datum.ToNullString("MM"))) return String.Compare(y.Datum.ToNullString("MM"), x.Datum.ToNullString("MM")); // absteigend nach Monat
                    else return (y.Nummer ?? 0).CompareTo(x.Nummer ?? 0);
                }
                else
                {

                    // The arguments are swapped to get descending order. Nullable.Compare ranks
                    // null lowest, so documents without a date sort after dated ones.
                    if (y.Datum.ToNullDate() != x.Datum.ToNullDate()) return Nullable.Compare(y.Datum.ToNullDate(), x.Datum.ToNullDate()); // absteigend nach Datum
                    else return (y.Nummer ?? 0).CompareTo(x.Nummer ?? 0);

                }
            }
        }
        #endregion

        #region BtnDokBearbeitenClick

        /// <summary>
        /// Edits the current customer in a modal dialog. Only when the dialog was saved are the
        /// customers reloaded, the customer reselected by ID, and the document updated and saved.
        /// </summary>
        private async Task BtnDokBearbeitenClick(object pSender, RoutedEventArgs pE)
        {
            // The finally block hides the loading panel on every exit, including the early return
            // and the case where the dialog was cancelled.
            try
            {
                Kunde? vCurrentKunde = GetCurrentKunde();
                if (vCurrentKunde is null) return;

                var vEditWindow = new KundeEditWindow
                {
                    Owner = Window.GetWindow(this)
                };
                vEditWindow.SetDataContext(vCurrentKunde);
                vEditWindow.ShowDialog();

                if (vEditWindow.IsSaved)
                {
                    ShowLoadingPanel();

                    var vEditorCurrentKunde = vEditWindow.DataContext as Kunde;
                    // Changed customers are reread and rebound before the selection is set.
                    // Otherwise the edited customer would not be found in the list by its ID.
                    await AppData.ReadChangedKundeAsync();
                    DataBindKunde();
                    SetSelectedKunde(vEditorCurrentKunde?.ID);
                    await MapKundeToControl();
                    Dokument? vCurrentDok = GetCurrentItem();
                    if (vCurrentDok != null && vEditorCurrentKunde?.RabattProzent != null)
                    {
                        // The discount is stored as a negative surcharge, so a customer discount
                        // of 5 becomes -5.
                        vCurrentDok.ZuAbSchlagBetrag1 = -vEditorCurrentKunde.RabattProzent;
                        vCurrentDok.ZuAbSchlagText1 = AppSettings.KundenRabattText;
                    }
                    vCurrentDok.KundeID = vEditorCurrentKunde?.ID;
                    await DoSaveAndReload(false);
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

        #endregion

        #region SelectedKundeChanged
        /// <summary>
        /// Event wenn in der kleinen Kundenansicht ein anderer Kunde ausgewählt wird
        /// </summary>
        /// <param name="vCurrentKunde"></param>
        private async Task SelectedKundeChanged(Kunde? vCurrentKunde)
        {
            // Applies a newly picked customer to the current document: discount, payment terms and
            // customer ID, then saves and reloads.
            if (vCurrentKunde == null) return;

            await MapKundeToControl();

            Dokument? vCurrentDok = GetCurrentItem();
            if (vCurrentDok != null && vCurrentKunde.RabattProzent != null)
            {
                vCurrentDok.ZuAbSchlagBetrag1 = -vCurrentKunde.RabattProzent;
                vCurrentDok.ZuAbSchlagText1 = AppSettings.KundenRabattText;
            }
            // The payment terms are copied only if at least one of the two customer fields has
            // text. Zahlungsziel takes precedence when it has text; an empty or blank
            // Zahlungsziel falls back to Zahlungsbedingungen.
            if(vCurrentDok!=null && (!string.IsNullOrWhiteSpace(vCurrentKunde?.Zahlungsziel)|| !string.IsNullOrWhiteSpace(vCurrentKunde?.Zahlungsbedingungen)))
            {
                vCurrentDok.ZfZahlungsbedingungen = !string.IsNullOrWhiteSpace(vCurrentKunde?.Zahlungsziel) ? vCurrentKunde?.Zahlungsziel : vCurrentKunde?.Zahlungsbedingungen;
            }
            if (vCurrentDok != null) vCurrentDok.KundeID = vCurrentKunde?.ID;
            await DoSaveAndReload(false);
        }
        #endregion

        #region DoSave
        /// <summary>
        /// Where a save was started from; DoSaveAndReload passes Save.
        /// </summary>
        private enum InsiderSource
        {
            Save
        }

        /// <summary>
        /// Saves the current document, and its selected position on the positions tab or when
        /// pNeedPosSave asks for it (save button, customer assignment, product edit).
        /// </summary>
        /// <param name="pSource"></param>
        /// <param name="pNeedPosSave"></param>
        private async Task DoSave(InsiderSource pSource, bool pNeedPosSave)
        {
            try
            {
                // A null document returns early. No exception handler is present here, so errors
                // reach the caller, while the finally block still resets the cursor.
                Dokument? vDokument = GetCurrentItem();
                if (vDokument == null) return;
                Mouse.OverrideCursor = Cursors.Wait;
                // The selected position is taken before the rebind because DataBindAsync reloads
                // the list. It is then used to refresh its product and to select it again.
                Position? vPosition = (Position?)positionenLb.SelectedItem;
                // Tab index 1 is the positions tab. Positions are saved only there or when the
                // caller requests it with pNeedPosSave.
                if (dgSteps.SelectedTabIndex == 1 || pNeedPosSave)
                {
                    await SavePosition();
                }

                await SaveDokument(vDokument, false);
                _isDirty = false;

                // Rebinds with the same document ID so that the saved document stays selected.
                await DataBindAsync(true, vDokument.ID, pNeedSearch: false);
                if(dgSteps.SelectedTabIndex == 1 || pNeedPosSave)
                {
                    if (vPosition?.ProduktID.HasValue == true)
                    {
                        await RefreshProduktsInView(new List<int> { vPosition.ProduktID.Value });
                    }

                    SetPosition(vPosition);
                }
            }
            finally
            {
                SetMouseNull();
            }
        }
        #endregion

        #region DoPositionNew
        /// <summary>
        /// Inserts a new position after the selected one, or at the end when nothing is selected. A
        /// pending edit is first saved via AskSaveIfDirty.
        /// </summary>
        private async Task DoPositionNew()
        {
            ShowLoadingPanel();
            try
            {
            // Captured before AskSaveIfDirty so that the product of the previously edited position
            // can be refreshed later.
            Position? vPosition = GetCurrentPosition();
            bool vNewCreated = await AskSaveIfDirty(pDataBind: false);
            Common.Dbg("BtnPositionNewClick");
            var vCurrentDokument = GetCurrentItem();
            if (vCurrentDokument == null)
            {
                return;
            }
            var vList = positionenLb.ItemsSource as List<Position>;
            if (vList == null)  return;

            Mouse.OverrideCursor = Cursors.Wait;
            int vNewPos;

            // Position numbers are 1-based. With 3 positions and none selected, the new number is
            // 4. With the second one selected (index 1), it is 3, directly after it.
            if (positionenLb.SelectedIndex == -1)
            {
                vNewPos = vList.Count + 1;
            }
            else
            {
                vNewPos = positionenLb.SelectedIndex + 2;
            }
            //Falls Position keine UST hat, dann im Dokument die UST = 0 setzen

            if (tbKeineUSt.IsChecked == true)
            {
                // When the "no VAT" box is checked, the 0% entry is selected. If there is no such
                // entry, FindIndex gives -1 and the selection is cleared.
                cbUst.SelectedIndex = cbUst.ItemsSource.Cast<Ust>().ToList().FindIndex(pX => pX.Prozent == 0);
            }

            // The VAT rate is 0 when VAT is not charged or the "no VAT" box is checked. Otherwise it
            // is the selected rate, or AppSettings.StandardUst when no rate is selected.
            decimal? vUstProzent = AppSettings.VerrechneUst ? (tbKeineUSt.IsChecked == true ? 0 : ((cbUst.SelectedItem as Ust)?.Prozent??AppSettings.StandardUst)):0;
            var currentPosition= await PositionDal.CreateAsync(vCurrentDokument, vNewPos, vUstProzent);
            // When the bound list holds no positions, the dirty flag is cleared.
            if (vList.Count == 0) _isDirty = false;
            List<int>? positionsProdukteToRefresh = null;
            if (vNewCreated && vPosition?.ProduktID != null)
            {
                positionsProdukteToRefresh = new List<int> { vPosition.ProduktID.Value };

            }
           
                // Refreshes the view with the new position and, if the earlier position was saved
                // and has a product, that product as well.
                await RefreshPositionAndDokument(vCurrentDokument, currentPosition, positionsProdukteToRefresh);
            Common.Dbg("BtnPositionNewClick End");
            }
            finally
            {
                HideLoadingPanel();
            }
        }
        #endregion
    }
}
