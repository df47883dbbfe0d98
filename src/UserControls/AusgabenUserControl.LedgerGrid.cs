/*
 * Builds the ledger grid and the fixed-asset list for this screen. DataBindEa reads its filter
 * controls on the calling thread and awaits the AppData refresh. It then gathers entries on a
 * worker task from bookings, open invoices, till receipts and planned AfA bookings, and sorts them. It
 * classifies each entry by matching Konto or GKonto against expense and revenue account sets
 * through CheckKontoNummer, then loads the search-filtered result into _buchungenComputedList. The
 * asset list is filled by DataBindAnlagenbuchhaltung from the asset cache. DataBindComboBoxes and the
 * Ust show and hide helpers switch the account pickers and amount fields to suit the chosen
 * booking type text.
 */
using DevExpress.Xpf.PivotGrid;
using DevExpress.Xpo;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace SelteFen.UserControls
{
    public partial class AusgabenUserControl : UserControl
    {
        /// <summary>
        /// Rebuilds the ledger grid. All control values are read before the first await, so the
        /// worker task below only uses these locals and never touches the controls.
        /// </summary>
        private async Task DataBindEa()
        {
            DateTime? vDatumVon = cbDatumVonBuchung.EditValue as DateTime?;
            DateTime? vDatumBis = cbDatumBisBuchung.EditValue as DateTime?;
            // True when AusgabenFilterByDatum is off. In that case the date bounds are cleared at
            // the start of the worker, before any reads.
            var vFilterByLeistungdatum = !AppDataSettings.UserSettings.AusgabenFilterByDatum;
            bool vIsSollBesteuerung = chkSoll.IsChecked.GetValueOrDefault(false) ;
            var vSearchText = tbSucheBuchung.Text;

            // Awaited before the worker starts, because the worker reads AppData.BuchungList,
            // DokumentList and AnlagenbuchhaltungList.
            await AppData.RefreshAll();
            await Task.Run(async () =>
            {
                // Used only to flip signs on expense entries in the classification loop.
                int vMultiplicator = -1;
                // vDatumVon and vDatumBis are captured outer variables, so clearing them here also
                // affects every later read in the task: bookings, invoices and receipts are then
                // read without date limits, and AfA falls back to the defaults set further down.
                if (vFilterByLeistungdatum)
                {
                    vDatumVon = null;
                    vDatumBis = null;
                }
                var vBuchungList = BuchungDal.ReadBuchungenAll(vDatumVon, vDatumBis);
                var vDokumentList = AppData.BuchungList.GetDictionaryByDokumentId();
                var vBuchungenFinal = new List<Buchung>();

                foreach (var vBuchung in vBuchungList)
                {
                    // VAT amount is net times the stored Ust rate, computed before the booking is
                    // handed to ComputeBuchungen.
                    vBuchung.UstBetrag = vBuchung.Netto * vBuchung.Ust;
                    // Keeps the database ID, because ID is later overwritten with the entry's
                    // position in the final list.
                    vBuchung.OriginalBuchungId = vBuchung.ID;
                    // Falls back to Datum when the booking has no BelegDatum.
                    vBuchung.Leistungsdatum = vBuchung.BelegDatum ?? vBuchung.Datum;
                    ComputeBuchungen(vBuchung, vBuchungenFinal, vIsSollBesteuerung, vDokumentList); 
                }


                // Open invoices are added only when the Soll checkbox is ticked. In the filter, &&
                // binds tighter than ||, so each optional invoice type is gated by its own
                // setting, while the status exclusions (Best, Park, Storno) apply to every type.
                if (vIsSollBesteuerung)
                {
                    var pDocumentCol = AppData.DokumentList
                        .Where(vDok =>
                            (vDok.Typ == DokumentTyp.AusgangsRechnung.GetIntValue() ||
                             vDok.Typ == DokumentTyp.Auftrag.GetIntValue() && AppSettings.AusgabenAlsoAuftrage||
                             vDok.Typ == DokumentTyp.Rechnung.GetIntValue() && UserSettings.UseRK1 ||
                             vDok.Typ == DokumentTyp.Rechnung2.GetIntValue() && UserSettings.UseRK2 ||
                             vDok.Typ == DokumentTyp.Rechnung3.GetIntValue() && UserSettings.UseRK3 ||
                             vDok.Typ == DokumentTyp.Rechnung4.GetIntValue() && UserSettings.UseRK4 ||
                             vDok.Typ == DokumentTyp.Rechnung5.GetIntValue() && UserSettings.UseRK5 ||
                             vDok.Typ == DokumentTyp.Rechnung6.GetIntValue() && UserSettings.UseRK6 ||
                             vDok.Typ == DokumentTyp.Rechnung7.GetIntValue() && UserSettings.UseRK7 ||
                             vDok.Typ == DokumentTyp.Rechnung8.GetIntValue() && UserSettings.UseRK8 ||
                             vDok.Typ == DokumentTyp.Rechnung9.GetIntValue() && UserSettings.UseRK9 ||
                             vDok.Typ == DokumentTyp.Rechnung10.GetIntValue() && UserSettings.UseRK10) &&
                            vDok.Status != Status.Best.GetIntValue() && vDok.Status != Status.Park.GetIntValue() &&
                            vDok.Status != Status.Storno.GetIntValue()).ToList();
                    // The search below runs with an empty search text, so only the date bounds and
                    // SearchInDokument's own options narrow the list.
                    var pFilteredDokumentCol = new List<Dokument>(pDocumentCol.Count);
                    pFilteredDokumentCol.AddRange(pDocumentCol.Select(pDokument => pDokument));

                    // suchfilter
                    var vSortedDokumentenList = Helpers.SearchInDokument(string.Empty, pFilteredDokumentCol, vDatumVon, vDatumBis, null, false, true).ToList();
                    foreach (var vDokument in vSortedDokumentenList)
                        OffeneRechnungBuchen(vDokument, vBuchungenFinal, vIsSollBesteuerung);
                }

                // Till receipts need both the version feature and the user setting; each receipt
                // in range goes through RegKassenBonBuchen.
                if (AppDataSettings.VersionSettings.HasKasse && AppDataSettings.UserSettings.UseRegistrierkasse)
                {
                    var pDocumentCol = AppData.DokumentList
                        .Where(vDok =>
                            vDok.Typ == DokumentTyp.Registrierkasse.GetIntValue()).ToList();
                    var pFilteredDokumentCol = new List<Dokument>(pDocumentCol.Count);
                    pFilteredDokumentCol.AddRange(pDocumentCol.Select(pDokument => pDokument));

                    // suchfilter
                    var vSortedDokumentenList = Helpers
                        .SearchInDokument(string.Empty, pFilteredDokumentCol, vDatumVon, vDatumBis, null, false, true).ToList();
                    foreach (var vDokument in vSortedDokumentenList)
                        RegKassenBonBuchen(vDokument, vBuchungenFinal);
                }

                // AfA positions need a full range. A missing start becomes a fixed early date, and
                // a missing end becomes the last day of the current year.
                if (AppDataSettings.UserSettings.UseAnlagen)
                {
                    if (!vDatumVon.HasValue)
                        vDatumVon = new DateTime(1950, 1, 1);
                    if (!vDatumBis.HasValue)
                    {
                        var vNow = DateTime.Now;
                        vDatumBis = new DateTime(vNow.Year, 12, 31);
                    }

                    var pAnlagenAbschreibungen = await GetPlanBuchungen(vDatumVon, vDatumBis);
                    vBuchungenFinal.AddRange(pAnlagenAbschreibungen);
                }

                // Sorted ascending by date and optionally reversed. The IDs assigned in the loop
                // below follow this order, even though the view is re-sorted before loading.
                vBuchungenFinal = vBuchungenFinal.OrderBy(pX => pX.Datum).ToList();
                if (_isReverse)
                    vBuchungenFinal.Reverse();

                // Expense account set. The single-account settings added below may be null; the
                // loops skip null entries.
                var vKontenList = AppSettings.KontenplanAusgabenList.Union(AppSettings.KontenplanGutschriftkontoList).ToList();
                vKontenList.Add(AppSettings.KontenplanGebühr);
                vKontenList.Add(AppSettings.KontenplanOffeneSkonto);
                vKontenList.Add(AppSettings.KontenplanGutschriftkontoEu0Prozent);
                vKontenList.Add(AppSettings.KontenplanAnzahlungenBestellungen);
                vKontenList.Add(AppSettings.Abschreibung);
                var vErtragslisteList = AppSettings.KontenplanErtragskontoList
                    .Union(AppSettings.KontenplanSonstigeErtragskontoList).ToList();
                vErtragslisteList.Add(AppSettings.KontenplanErtragskontoAusland0Prozent);
                vErtragslisteList.Add(AppSettings.KontenplanErtragskontoEu0Prozent);

                // Holds each account name lowercased, plus the extracted number for names ending
                // in ")". This matches the two lookups in CheckKontoNummer's hashset path, so a
                // booking account like "name (number)" can match by number alone.
                var vHashsetKontenList = new HashSet<string>();
                foreach (var vKonto in vKontenList)
                {
                    if (vKonto != null)
                    {
                        vHashsetKontenList.Add(vKonto.ToLower());
                        if (vKonto.EndsWith(")")) vHashsetKontenList.Add(Helpers.GetKontoNummer(vKonto));
                    }
                }

                // Seeded with the names in original case as well as the lowercased forms and
                // numbers added below.
                var vHashsetErtragslisteList = new HashSet<string>(vErtragslisteList);
                foreach (var vKonto in vErtragslisteList)
                {
                    if (vKonto != null)
                    {
                        vHashsetErtragslisteList.Add(vKonto.ToLower());
                        if (vKonto.EndsWith(")")) vHashsetErtragslisteList.Add(Helpers.GetKontoNummer(vKonto));
                    }
                }

                for (var vIndex = 0; vIndex < vBuchungenFinal.Count; vIndex++)
                {
                    var vBuchung = vBuchungenFinal[vIndex];
                    // Saldo takes the signed Netto before any sign change below, so it keeps the
                    // value as booked.
                    vBuchung.Saldo = vBuchung.Netto; //default behavior
                    vBuchung.ID = vIndex;

                    // Expense entries are matched by Konto. Trace: Netto 100 gives Gewinn -100 and
                    // Netto 100; Netto -50 gives Gewinn -50 and Netto 50. So Gewinn ends up zero
                    // or less, while Netto and UstBetrag end up zero or more.
                    if (CheckKontoNummer(vBuchung.Konto, vKontenList, vHashsetKontenList))
                    {
                        vBuchung.Gewinn = vBuchung.Netto;
                        vBuchung.Typ = (int)BuchungTyp.AusgabeNeu;
                        vBuchung.UstCode = "Ausgabe";
                        if (vBuchung.Gewinn > 0) vBuchung.Gewinn *= vMultiplicator;
                        if (vBuchung.Netto < 0) vBuchung.Netto *= vMultiplicator;
                        if (vBuchung.UstBetrag < 0) vBuchung.UstBetrag *= vMultiplicator;
                    }
                    else if (CheckKontoNummer(vBuchung.GKonto, vErtragslisteList, vHashsetErtragslisteList) ||
                             CheckKontoNummer(vBuchung.GKonto, vKontenList, vHashsetKontenList))
                    {
                        // Reached when GKonto is in the revenue set, or also in the expense set.
                        // Gewinn keeps the sign of Netto here, and CheckUstCode gets the counter
                        // account.
                        vBuchung.Gewinn = vBuchung.Netto;
                        vBuchung.Typ = (int)BuchungTyp.Einnahme;
                        vBuchung.UstCode = "Erlös Inland";
                        CheckUstCode(vBuchung, vBuchung.GKonto);
                    }
                    else
                    {
                        // Entries matching neither set keep whatever Gewinn they already carried;
                        // only Typ and UstCode are set.
                        vBuchung.Typ = (int)BuchungTyp.Buchung;
                        vBuchung.UstCode = "Sonstige";
                    }
                }

                //sort for view
                var vNewTotalsPositions = Helpers.SearchInAusgaben(vSearchText, vBuchungenFinal, false)
                    .OrderByDescending(pPos => pPos.Datum)
                    .ThenByDescending(x => x?.Beleg)
                    .ToList();

                // The loaded list is the search-filtered one, sorted newest first and then by
                // Beleg descending. It is loaded from inside the worker task.
                _buchungenComputedList.Load(vNewTotalsPositions);
            });

            // Runs after the worker finishes, applying the same search text to the grid's view.
            SearchAusgabenInContext(vSearchText, false);
        }

        /// <summary>
        /// Turns every non-zero, non-reversed AfA position in range into two Buchung rows with
        /// identical amounts and accounts, read through XPO, which holds no data in this program;
        /// DataBindEa books the depreciation through GetPlanBuchungen.
        /// </summary>
        private async Task<List<Buchung>> GenerateAnlagenAfAEntriesInRange(DateTime? pDatumVon, DateTime? pDatumBis)
        {
            using var vResult = new DisposeHelper<List<Buchung>>(new List<Buchung>());

            var vAnlagenbuchhaltungAfAPositionDal = new XPQuery<Anlagenbuchhaltung_AfA_Position>(DataLayerAdmin.Session);
            // Positions with AfABetrag 0 are dropped, as are positions whose AfAReverse is true; a
            // null AfAReverse counts as not reversed. The date bounds below are applied in memory
            // to the materialized list.
            var vAfaPositionenCol = vAnlagenbuchhaltungAfAPositionDal
                .Where(pX => pX.AfABetrag != 0 && (pX.AfAReverse == false || pX.AfAReverse == null)).OrderBy(pX => pX.AfADatum).ToList();

            // Lower bound is the start of the Von day. Upper bound is midnight of the day after
            // Bis, exclusive, so any time on the Bis day passes. When a bound is given, positions
            // without AfADatum are dropped.
            if (pDatumVon.HasValue)
                vAfaPositionenCol = vAfaPositionenCol.Where(pX =>
                    pX.AfADatum != null && pX.AfADatum >= pDatumVon.Value.Date)
                .ToList();
            if (pDatumBis.HasValue)
                vAfaPositionenCol = vAfaPositionenCol.Where(pX =>
                    pX.AfADatum != null && pX.AfADatum < pDatumBis.Value.Date.AddDays(1)).ToList();

            var vAnlagenList = AppData.AnlagenbuchhaltungList;
            foreach (var pAfaPosition in vAfaPositionenCol)
            {
                // Prefers the cached asset from AppData, matched by ID, and falls back to the
                // position's own Anlagenbuchhaltung reference.
                var vAnlagenbuchhaltung = vAnlagenList.FirstOrDefault(pX => pX.ID == pAfaPosition.Anlagenbuchhaltung.ID) ?? pAfaPosition.Anlagenbuchhaltung;
                // IDs come from the current count. The first position gets -1 and 0, the second
                // gets 1 and 2.
                var vId = vResult.Object.Count;
                // First row of the pair: its UstCode is the formatted AfA text built with the
                // asset account.
                vResult.Object.Add(new Buchung
                {
                    ID = vId - 1,
                    Konto = vAnlagenbuchhaltung.AfASachkonto ?? string.Empty,
                    BelegDatum = pAfaPosition.AfADatum,
                    Datum = pAfaPosition.AfADatum,
                    Text = vAnlagenbuchhaltung.AfABezeichnung ?? string.Empty,
                    GKonto = vAnlagenbuchhaltung.AfAAufwandskonto ?? string.Empty,
                    Netto = pAfaPosition.AfABetrag ?? 0,
                    UstCode = string.Format(AusgabenUserControlResource.AfaUStBuchungstext, vAnlagenbuchhaltung.AfASachkonto ?? string.Empty),
                    Ust = 0.00M,
                    Typ = 17,
                    UstBetrag = 0,
                    Gewinn = 0,
                    Beleg = string.Empty,
                });

                // Second row of the pair differs only in ID and in UstCode, which holds the
                // expense account here.
                vResult.Object.Add(new Buchung
                {
                    ID = vId,
                    Konto = vAnlagenbuchhaltung.AfASachkonto ?? string.Empty,
                    BelegDatum = pAfaPosition.AfADatum,
                    Datum = pAfaPosition.AfADatum,
                    Text = vAnlagenbuchhaltung.AfABezeichnung ?? string.Empty,
                    GKonto = vAnlagenbuchhaltung.AfAAufwandskonto ?? string.Empty,
                    Netto = pAfaPosition.AfABetrag ?? 0,
                    UstCode = vAnlagenbuchhaltung.AfAAufwandskonto ?? string.Empty,
                    Ust = 0.00M,
                    Typ = 17,
                    UstBetrag = 0,
                    Gewinn = 0,
                    Beleg = string.Empty,
                });
            }

            return vResult.Object;
        }

        /// <summary>
        /// True when pKonto is blank-free and matches an account by case-insensitive name, or by
        /// the number GetKontoNummer extracts when pKonto ends with ")". Blank or null input is
        /// always false.
        /// </summary>
        internal static bool CheckKontoNummer(string pKonto, List<string> pKontenplanAusgabenList, HashSet<string> pHashset = null)
        {
            if (String.IsNullOrWhiteSpace(pKonto)) return false;
            
            // hashset higher performance
            if (pHashset != null)
            {
                // When a hashset is given, the list is ignored. The set must already hold
                // lowercased names and extracted numbers, as DataBindEa builds them.
                if (pHashset.Contains(pKonto.ToLower())) return true;
                if (pKonto.EndsWith(")") && pHashset.Contains(Helpers.GetKontoNummer(pKonto))) return true;
                return false;
            }

            // List path: compares names lowercased. When pKonto ends with ")", it also compares
            // the extracted numbers of both sides, whatever form the list entry has.
            foreach (var vKonto in pKontenplanAusgabenList)
            {
                if (vKonto != null && vKonto.ToLower() == pKonto.ToLower()) return true;
                if (vKonto != null && pKonto.EndsWith(")") &&
                    Helpers.GetKontoNummer(vKonto) == Helpers.GetKontoNummer(pKonto)) return true;
            }

            return false;
        }

        /// <summary>
        /// Anlagenbuchaltung
        /// </summary>
        /// <returns></returns>
        async Task DataBindAnlagenbuchhaltung(Anlagenbuchhaltung pSelectedItem = null)
        {
            // The loading panel stays on until the end of the method; the current item is cleared
            // first so that the check below sees null unless a selection is restored.
            AnlagenGrid.ShowLoadingPanel = true;
            _viewAnlagenList.MoveCurrentTo(null);

            DateTime? vDatumVon = cbDatumVonAnlagen.EditValue as DateTime?;
            DateTime? vDatumBis = cbDatumBisAnlagen.EditValue as DateTime?;

            var vAnlagenList =
                (await GetPlanBuchungenReport(vDatumVon, vDatumBis, IsRecycleBinActive))
                .ToList();
            // Replaces the list contents with the assets read for the date range and the
            // recycle-bin state.
            _anlagenbuchhaltungList.Load(vAnlagenList);

            // Re-applies the search text to the freshly loaded list.
            SearchAnlagenbuchhaltungInContext(tbSucheAnlagen.Text, IsRecycleBinActive);

            // Restores the caller's selection, for example after a save.
            if (pSelectedItem != null)
                SetCurrentAnlagenItem(pSelectedItem);

            // With no asset selected, the account picker falls back to the first configured asset
            // account, or null if none are configured.
            if (_viewAnlagenList.CurrentItem == null)
                cbAnlagenKontoSelect.SetCurrentValue(
                    DevExpress.Xpf.Editors.LookUpEditBase.SelectedItemProperty,
                    AppSettings.AnlagenkontenList.FirstOrDefault()
                );

            AnlagenGrid.ShowLoadingPanel = false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pDatumVon"></param>
        /// <param name="pDatumBis"></param>
        /// <param name="pIsShowJustDeleted"></param>
        /// <returns></returns>
        private async Task<IEnumerable<Anlagenbuchhaltung>> GetAnlagenbuchhaltungFilterByDateAndRecycleBin(DateTime? pDatumVon, DateTime? pDatumBis, bool pIsShowJustDeleted = false)
        {
            // Only inventory assets are read. The filters below compose a lazy XPO query, which
            // runs against the session at the ToList call.
            var vAnlagenbuchhaltungDal = new XPQuery<Anlagenbuchhaltung>(DataLayerAdmin.Session);
            var vAnlagenbuchhaltungCol =
                vAnlagenbuchhaltungDal.Where(pX => pX.Inventar == true);

            // Recycle-bin mode shows only deleted assets; otherwise only assets with Deleted false
            // are shown.
            if (pIsShowJustDeleted)
                vAnlagenbuchhaltungCol = vAnlagenbuchhaltungCol.Where(pX => pX.Deleted == true);
            else
                vAnlagenbuchhaltungCol = vAnlagenbuchhaltungCol.Where(pX => pX.Deleted == false);

            // Same bound rule as the AfA filter: from the start of the Von day up to midnight of
            // the day after Bis.
            if (pDatumVon.HasValue)
                vAnlagenbuchhaltungCol =
                    vAnlagenbuchhaltungCol.Where(pX => pX.AnlagenDatum >= pDatumVon.Value.Date);
            if (pDatumBis.HasValue)
                vAnlagenbuchhaltungCol = vAnlagenbuchhaltungCol.Where(pX =>
                    pX.AnlagenDatum < pDatumBis.Value.Date.AddDays(1));

            await Task.Run(() => { });
            return vAnlagenbuchhaltungCol.ToList();
        }

        private void DataBindComboBoxes(string pText)
        {
            // Detached while captions and item sources change, so that these changes don't raise
            // the handler; it is reattached at the end.
            cbBuchungTyp.SelectedIndexChanged -= CbBuchungTyp_OnSelectedIndexChanged;
            // This first branch also takes null and blank text, so pText is never null when the
            // Contains checks below run.
            if (pText == AusgabenUserControlResource.Alle || String.IsNullOrWhiteSpace(pText))
            {
                liKonto.Caption = AusgabenUserControlResource.Soll;
                cbKonto.ItemsSource = AppSettings.KontenplanAlleList;

                liGKonto.Caption = AusgabenUserControlResource.Haben;
                cbGKonto.ItemsSource = AppSettings.KontenplanAlleList;

                ShowUstControls();
            }
            else if (pText == AusgabenUserControlResource.Ausgabe || String.IsNullOrWhiteSpace(pText))
            {
                liKonto.Caption = AusgabenUserControlResource.Ausgabe;
                cbKonto.ItemsSource = AppSettings.KontenplanAusgabenList;

                liGKonto.Caption = AusgabenUserControlResource.Zahlungsmittel;
                cbGKonto.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                ShowUstControls();
            }
            else if (pText == AusgabenUserControlResource.Buchung
                     || pText == AusgabenUserControlResource.Umbuchung)
            {
                // Buchung and Umbuchung both move money between payment accounts, so both pickers
                // list payment accounts and VAT fields are hidden.
                liKonto.Caption = AusgabenUserControlResource.Zahlungsmittel;
                cbKonto.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                liGKonto.Caption = AusgabenUserControlResource.Zahlungsmittel;
                cbGKonto.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                HideUstControls();
            }
            else if (pText.Contains(AusgabenUserControlResource.Einlage))
            {
                // Matched by Contains rather than equality, so any type text containing the
                // Einlage word lands here. It is checked before Entnahme.
                liKonto.Caption = AusgabenUserControlResource.Zahlungsmittel;
                cbKonto.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                liGKonto.Caption = AusgabenUserControlResource.PrivatKonto;
                cbGKonto.ItemsSource = AppSettings.KontenplanPrivatList;

                HideUstControls();
            }
            else if (pText.Contains(AusgabenUserControlResource.Entnahme))
            {
                liKonto.Caption = AusgabenUserControlResource.PrivatKonto;
                cbKonto.ItemsSource = AppSettings.KontenplanPrivatList;

                liGKonto.Caption = AusgabenUserControlResource.Zahlungsmittel;
                cbGKonto.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                HideUstControls();
            }
            else if (pText == AusgabenUserControlResource.Eröffnung)
            {
                liKonto.Caption = AusgabenUserControlResource.Zahlungsmittel;
                cbKonto.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                liGKonto.Caption = AusgabenUserControlResource.Eröffnungsbilanz;
                cbGKonto.ItemsSource = AppSettings.KontenplanAnfangBuchungenList;

                HideUstControls();
            }
            else if (pText == Buchung.SonstEinnahmeK)
            {
                // Other income keeps the VAT fields, with the counter account picked from the
                // other-revenue accounts.
                liKonto.Caption = AusgabenUserControlResource.Zahlungsmittel;
                cbKonto.ItemsSource = AppSettings.KontenplanZahlungsmittelList;

                liGKonto.Caption = AusgabenUserControlResource.SonstigeEinnahmen;
                cbGKonto.ItemsSource = AppSettings.KontenplanSonstigeErtragskontoList;

                ShowUstControls();
            }

            // When no branch matched, captions and pickers keep their previous state.
            cbBuchungTyp.SelectedIndexChanged += CbBuchungTyp_OnSelectedIndexChanged;
        }

        /// <summary>
        /// Shows the net field, the VAT field and the net/gross chooser, then shows only the amount
        /// field that matches rbNetto. When rbNetto is unset, that is the gross field.
        /// </summary>
        private void ShowUstControls()
        {
            tbBetragNetto.Visibility = Visibility.Visible;
            tbUst.Visibility = Visibility.Visible;
            liBruttoOderNette.Visibility = Visibility.Visible;
            liBetragBrutto.Caption = AusgabenUserControlResource.Brutto;
            liBetragNetto.Caption = AusgabenUserControlResource.Netto;
            if (rbNetto.IsChecked.GetValueOrDefault(false))
            {
                liBetragNetto.Visibility = Visibility.Visible;
                liBetragBrutto.Visibility = Visibility.Collapsed;
            }
            else
            {
                liBetragNetto.Visibility = Visibility.Collapsed;
                liBetragBrutto.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Applies the same net/gross choice as ShowUstControls, but relabels the gross field as a
        /// plain amount and hides the VAT field and the chooser.
        /// </summary>
        private void HideUstControls()
        {
            if (rbNetto.IsChecked.GetValueOrDefault(false))
            {
                liBetragNetto.Visibility = Visibility.Visible;
                liBetragBrutto.Visibility = Visibility.Collapsed;
            }
            else
            {
                liBetragNetto.Visibility = Visibility.Collapsed;
                liBetragBrutto.Visibility = Visibility.Visible;
            }
            liBetragBrutto.Caption = AusgabenUserControlResource.Betrag;


            tbUst.Visibility = Visibility.Collapsed;
            // Selects the 0% Ust entry; with no such entry FindIndex gives -1, which clears the
            // selection. cbUst.ItemsSource must hold Ust items for the cast to succeed.
            cbUst.SelectedIndex =
                ((System.Collections.IEnumerable)cbUst.ItemsSource).Cast<Ust>().ToList().FindIndex(pX =>
                    pX.Prozent == 0.00M);
            liBruttoOderNette.Visibility = Visibility.Collapsed;
        }
    }
}
