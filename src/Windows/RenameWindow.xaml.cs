/*
 * Replaces one account or category name with another across a list of bookings and saves the
 * changed bookings. DataBind fills both combos and runs again on load and on each checkbox click.
 * The source list holds only names used by the bookings being updated. The target list can also
 * take names from the chart of accounts and from all bookings, depending on the two checkboxes. OK
 * rewrites Konto and GKonto of the matching bookings in place, points each one's ID at its
 * OriginalBuchungId, and writes only those two fields in one bulk update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;

// ReSharper disable InconsistentNaming

namespace SelteFen.Windows
{
    public partial class RenameWindow
    {
        #region declarations

        /// <summary>
        /// The bookings in this list are changed in place, so the caller's objects carry the new
        /// names.
        /// </summary>
        private readonly List<Buchung> _buchungenToUpdate;
        /// <summary>
        /// Read only when chkUseAlleKonten is checked, to widen the target list.
        /// </summary>
        private readonly List<Buchung> _allBuchungen;

        #endregion

        public RenameWindow(List<Buchung> pEinnahmenAusgabenList, List<Buchung> pAusgabenList)
        {
            InitializeComponent();
            _buchungenToUpdate = pEinnahmenAusgabenList;
            _allBuchungen = pAusgabenList;
        }

        #region command methods

        private void Window_Loaded(object pSender, System.Windows.RoutedEventArgs pE)
        {
            try
            {
                DataBind();
            }

            catch (System.Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        private void BtnAbbruchClick(object pSender, System.Windows.RoutedEventArgs pE)
        {
            DialogResult = false;
        }

        private async void BtnExitClick(object pSender, System.Windows.RoutedEventArgs pE)
        {
            // Keeps the previous cursor so the finally block can restore it.
            System.Windows.Input.Cursor vCursor = System.Windows.Input.Mouse.OverrideCursor;
            try
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // Disabling the window blocks a second click while the bulk save is awaited.
                IsEnabled = false;
                // The old name must be a listed item, while the new name is read from the editor
                // text.
                if (cbKontoOriginal.SelectedItem == null)
                {
                    return;
                }

                string vOriginalKonto = cbKontoOriginal.SelectedItem.ToNullString();
                string vNeuesKonto = cbKontoNeu.Text.ToNullString();
                List<Buchung> vBuchungenForUpdate = new List<Buchung>();
                foreach (Buchung item in _buchungenToUpdate)
                {
                    bool vIsUpdateNeeded = false;
                    // Bookings without an OriginalBuchungId are skipped even when a name matches.
                    if (item.OriginalBuchungId != null)
                    {
                        if (item.Konto == vOriginalKonto)
                        {
                            item.Konto = vNeuesKonto;
                            vIsUpdateNeeded = true;
                        }

                        // Konto and GKonto are checked on their own, so a booking with the name on
                        // both sides gets both replaced but is added only once.
                        if (item.GKonto == vOriginalKonto)
                        {
                            item.GKonto = vNeuesKonto;
                            vIsUpdateNeeded = true;
                        }

                        if (vIsUpdateNeeded)
                        {
                            vBuchungenForUpdate.Add(item);
                        }
                    }
                }

                foreach (var item in vBuchungenForUpdate)
                {
                    // The bulk update then targets the stored original record. Value cannot throw,
                    // because only bookings with an OriginalBuchungId were collected.
                    item.ID = item.OriginalBuchungId.Value;
                }

                // Only the Konto and GKonto columns are written.
                await BuchungDal.UpdateBulkAsync(vBuchungenForUpdate, null, 
                    x => x.Konto ,
                    x => x.GKonto );

                // The dialog closes only after the save succeeds. On an exception it stays open,
                // and the bookings keep their changed names in memory.
                DialogResult = true;
            }
            catch (System.Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = vCursor;
                IsEnabled = true;
            }
        }

        private void ChkUseKontenplan_OnClick(object pSender, System.Windows.RoutedEventArgs pE)
        {
            try
            {
                DataBind();
            }

            catch (System.Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        private void ChkUseAlleKonten_OnClick(object pSender, System.Windows.RoutedEventArgs pE)
        {
            try
            {
                DataBind();
            }

            catch (System.Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        #endregion

        #region private methods

        private void DataBind()
        {
            // Both the source and the target list start from names used in the bookings being
            // updated.
            var kontoList = AppData.GetAusgabenKonto(_buchungenToUpdate);
            var kategorieList = AppData.GetAusgabenKategorie(_buchungenToUpdate);
            var itemSourceKontoOriginal = kontoList.Union(kategorieList);
            var itemSourceKontoNeu = kontoList.Union(kategorieList);

            // An indeterminate checkbox counts as unchecked.
            if (chkUseKontenplan.IsChecked.GetValueOrDefault(false))
            {
                var kontenplanList = new List<string>();
                // Union also removes duplicates across the chart-of-accounts lists. The single
                // values added below are deduplicated later by Distinct.
                kontenplanList = kontenplanList.Union(AppSettings.KontenplanAnfangBuchungenList)
                                               .Union(AppSettings.KontenplanAusgabenList)
                                               .Union(AppSettings.KontenplanErtragskontoList)
                                               .Union(AppSettings.KontenplanPrivatList)
                                               .Union(AppSettings.KontenplanSonstigeErtragskontoList)
                                               .Union(AppSettings.KontenplanUmsatzsteuerList)
                                               .Union(AppSettings.KontenplanZahlungsmittelList).ToList();
                kontenplanList.Add(AppSettings.KontenplanErtragskontoAusland0Prozent);
                kontenplanList.Add(AppSettings.KontenplanErtragskontoEu0Prozent);
                kontenplanList.Add(AppSettings.KontenplanGebühr);
                kontenplanList.Add(AppSettings.KontenplanGutschrift);
                kontenplanList.Add(AppSettings.KontenplanOffeneForderung);
                kontenplanList.Add(AppSettings.KontenplanVorsteuer);
                itemSourceKontoNeu = itemSourceKontoNeu.Union(kontenplanList);
            }

            if (chkUseAlleKonten.IsChecked.GetValueOrDefault(false))
            {
                var kontoListAll = AppData.GetAusgabenKonto(_allBuchungen);
                var kategorieListAll = AppData.GetAusgabenKategorie(_allBuchungen);
                itemSourceKontoNeu = itemSourceKontoNeu.Union(kontoListAll.Union(kategorieListAll));
            }

            // Names that begin with the KontenplanErtragskonto setting are dropped from both
            // lists, including any that came from the chart of accounts.
            cbKontoOriginal.ItemsSource = itemSourceKontoOriginal.Distinct()
                                                 .Where(pX => !pX.StartsWith(AppSettings.KontenplanErtragskonto))
                                                 .OrderBy(pX => pX)
                                                 .ToList();

            cbKontoNeu.ItemsSource = itemSourceKontoNeu.Distinct()
                                               .Where(pX => !pX.StartsWith(AppSettings.KontenplanErtragskonto))
                                               .OrderBy(pX => pX)
                                               .ToList();
        }

        #endregion
    }
}
