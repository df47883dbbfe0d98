/*
 * Builds ledger entries (Buchung) from invoices, register receipts, fixed-asset depreciation and
 * recorded payments, and appends them to a list the caller owns and passes in. Invoice and receipt
 * entries get one entry per VAT rate of the document. Each entry's share of the rate's amounts is
 * scaled by a factor that depends on the tax method and on what is still open. ComputeBuchungen
 * sorts existing entries by their Typ, adjusts accounts and signs, and hands multi-rate expense
 * documents to PerformMultiUSt. CheckFiliale and CheckUstCode are shared helpers that stamp the
 * branch and refine the VAT code from account lists held in AppSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using System.Windows.Controls;
using SelteFen.Konfig;
using DevExpress.Data;
using Newtonsoft.Json;
using Missing = System.Reflection.Missing;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = System.Windows.DragEventArgs;
using MenuItem = System.Windows.Controls.MenuItem;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using SelteFen.UserControls.Localization;


namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for AusgabenUserControl.xaml
    /// </summary>
    public partial class AusgabenUserControl
    {
        #region LocalMethods

        /// <summary>
        /// Adds one entry per VAT rate of an open invoice or credit note. Under Soll taxation the
        /// full amounts are booked. Otherwise only the open share is booked, for example 60 open of
        /// 120 gross gives a factor of 0.5.
        /// </summary>
        private void OffeneRechnungBuchen(Dokument pDokument, List<Buchung> pBuchungenFinal,
            bool pIsSollBesteuerung)
        {
            var vFaktor = 1;

            // Payments and the VAT item list are recalculated first so that OffeneSumme and
            // UStItemList reflect the current document before they are read.
            pDokument.CalcZahlungen(null);
            pDokument.CalcUStItemList();

            for (int i = 0; i < pDokument.UStItemList.Count; i++)
            {
                // Starts at 0, so under Ist taxation a document with a gross total of zero yields
                // a net of zero, and the entry is then dropped by the check before it is added.
                decimal? vFactor = 0;
                var vNewBuchung = new Buchung(pDokument)
                {
                    UstLand = pDokument.AdrLand
                };

                if (pIsSollBesteuerung)
                    vFactor = vFaktor;
                else
                {
                    if (pDokument.GesamtPreisBrutto != 0)
                        vFactor = Helpers.Divide(pDokument.OffeneSumme ?? pDokument.GesamtPreisBrutto,
                            pDokument.GesamtPreisBrutto, vFaktor);
                }

                vNewBuchung.UstCode = "Erlös Inland";
                vNewBuchung.Ust = pDokument.UStItemList[i].Prozent;
                vNewBuchung.UstBetrag = (pDokument.UStItemList[i].Betrag * vFactor).RoundTo2Decimal();

                // With gross prices, net is the rounded gross share minus the rounded VAT, so the
                // two always add up to the rounded gross. For example, gross 119 and VAT 19 at
                // factor 0.5 give 59.50 − 9.50 = 50.00.
                if (AppSettings.PreiseSindBrutto)
                {
                    vNewBuchung.Netto = (pDokument.UStItemList[i].Brutto * vFactor).RoundTo2Decimal() -
                                        vNewBuchung.UstBetrag;
                }
                else
                {
                    vNewBuchung.Netto = (pDokument.UStItemList[i].Netto * vFactor).RoundTo2Decimal();
                }

                vNewBuchung.Text = $"{pDokument.Name} {pDokument.KundenBezeichnung} - {pDokument.Betreff}".CleanUp();
                vNewBuchung.Beleg = pDokument.Name;
                vNewBuchung.BelegDatum = pDokument.Datum;

                // A credit note posts to the credit-note account for its rate and country, against
                // the credit-note liability account. When that setting is null, a localized label
                // with the formatted rate is used instead.
                if (pDokument.Typ == (int)Konfig.DokumentTyp.Gutschrift)
                {
                    vNewBuchung.UstCode = "Ausgabe";
                    vNewBuchung.Konto = FindKontoByUstGutschrift(pDokument.UStItemList[i].Prozent,
                        AppSettings.KontenplanGutschriftkontoList, pDokument.AdrLand);
                    vNewBuchung.GKonto = AppSettings.KontenplanVerbindlichkeitGutschrift ??
                                         UserControls.Localization.AusgabenUserControlResource.Gutschrift + " " +
                                         pDokument.UStItemList[i].Prozent.ToString("p2");
                }
                else
                {
                    // An invoice posts from open receivables against the revenue account for its
                    // rate and country, or against a label with the rate when no account matches.
                    vNewBuchung.Konto = AppSettings.KontenplanOffeneForderung;
                    var vKonto = FindKontoByUst(pDokument.UStItemList[i].Prozent,
                        AppSettings.KontenplanErtragskontoList, pDokument.AdrLand);

                    // May change "Erlös Inland" to the foreign or EU code when the revenue account
                    // is one of the configured 0 % accounts.
                    CheckUstCode(vNewBuchung, vKonto);

                    vNewBuchung.GKonto = vKonto ??
                                         UserControls.Localization.AusgabenUserControlResource.Umsatzerlös +
                                         pDokument.UStItemList[i].Prozent.ToString("p2");
                }

                CheckFiliale(pDokument, vNewBuchung);

                // Rates whose scaled net rounds to zero produce no entry.
                if (vNewBuchung.Netto != (decimal)0)
                    pBuchungenFinal.Add(vNewBuchung);

                // A customer account number, when set, replaces the contra account chosen above.
                if (pDokument.KundeMem != null && !string.IsNullOrWhiteSpace(pDokument.KundeMem.Kontonummer))
                    vNewBuchung.GKonto = pDokument.KundeMem.Kontonummer;
            }
        }
        /// <summary>
        /// Sets the entry's branch from the setting that belongs to the document's invoice type.
        /// Any other document type leaves Filiale as it was.
        /// </summary>
        private static void CheckFiliale(Dokument pDokument, Buchung pBuchung)
        {
            switch (pDokument.DokumentTyp)
            {
                case DokumentTyp.Rechnung:
                case DokumentTyp.ERechnung:
                    pBuchung.Filiale = AppSettings.MandantFiliale;
                    break;
                case DokumentTyp.Rechnung2:
                    pBuchung.Filiale = AppSettings.MandantFiliale2;
                    break;
                case DokumentTyp.Rechnung3:
                    pBuchung.Filiale = AppSettings.MandantFiliale3;
                    break;
                case DokumentTyp.Rechnung4:
                    pBuchung.Filiale = AppSettings.MandantFiliale4;
                    break;
                case DokumentTyp.Rechnung5:
                    pBuchung.Filiale = AppSettings.MandantFiliale5;
                    break;
                case DokumentTyp.Rechnung6:
                    pBuchung.Filiale = AppSettings.MandantFiliale6;
                    break;
                case DokumentTyp.Rechnung7:
                    pBuchung.Filiale = AppSettings.MandantFiliale7;
                    break;
                case DokumentTyp.Rechnung8:
                    pBuchung.Filiale = AppSettings.MandantFiliale8;
                    break;
                case DokumentTyp.Rechnung9:
                    pBuchung.Filiale = AppSettings.MandantFiliale9;
                    break;
                case DokumentTyp.Rechnung10:
                    pBuchung.Filiale = AppSettings.MandantFiliale10;
                    break;
            }
        }

        /// <summary>
        /// Books a cash-register receipt per VAT rate, with the register account as the account. A
        /// null document adds nothing.
        /// </summary>
        private void RegKassenBonBuchen(Dokument pDokument, List<Buchung> pBuchungenFinal)
        {
            var vFaktor = 1;

            if (pDokument == null)
                return;

            pDokument.CalcZahlungen(null);
            pDokument.CalcUStItemList();

            for (int i = 0; i < pDokument.UStItemList.Count; i++)
            {
                // The factor stays 1 unless both the gross total and OffenerBetrag are non-zero. A
                // null OffenerBetrag counts as non-zero and falls back to gross divided by gross.
                var vFactor = (pDokument.GesamtPreisBrutto != 0 && pDokument.OffenerBetrag != 0)
                    ? Helpers.Divide(
                        pDokument.OffenerBetrag ?? pDokument.GesamtPreisBrutto,
                        pDokument.GesamtPreisBrutto,
                        vFaktor)
                    : vFaktor;

                // Unlike open invoices, net always comes from the rate's net amount regardless of
                // PreiseSindBrutto. The country falls back to the client's country, and the
                // receipt reference is appended to Beleg.
                var vNewBuchung = new Buchung(pDokument)
                {
                    UstLand = pDokument.AdrLand ?? AppSettings.MandantLand,
                    UstCode = "Erlös Inland",
                    Ust = pDokument.UStItemList[i].Prozent,
                    UstBetrag = (pDokument.UStItemList[i].Betrag * vFactor).RoundTo2Decimal(),
                    Netto = (pDokument.UStItemList[i].Netto * vFactor).RoundTo2Decimal(),
                    Text = $"{pDokument.Name} {pDokument.KundenBezeichnung} - {pDokument.Betreff}".CleanUp(),
                    Beleg = $"{pDokument.Name} - {pDokument.Referenz}",
                    BelegDatum = pDokument.Datum,
                    Konto = AppSettings.RegKassenKontonummer
                };

                var vKonto = FindKontoByUst(pDokument.UStItemList[i].Prozent,
                    AppSettings.KontenplanErtragskontoList, pDokument.AdrLand);

                CheckUstCode(vNewBuchung, vKonto);

                vNewBuchung.GKonto = vKonto ??
                                     UserControls.Localization.AusgabenUserControlResource.Umsatz +
                                     pDokument.UStItemList[i].Prozent.ToString("p2");

                // Entries whose net rounds to zero are skipped.
                if (vNewBuchung.Netto != (decimal)0)
                    pBuchungenFinal.Add(vNewBuchung);
            }
        }

        /// <summary>
        /// Creates one depreciation entry for an asset, dated 31 December of pDatum's year, so
        /// pDatum must have a value. With pHalfYearBookingNeed the yearly amount is halved and
        /// Beleg gets "/2". For example, a yearly depreciation of 1000 gives a net of 500 and a
        /// Gewinn of −500.
        /// </summary>
        private void AnlagenBuchen(Anlagenbuchhaltung pAnlagenbuchhaltung, List<Buchung> pBuchungenFinal,
            DateTime? pDatum, bool pHalfYearBookingNeed = false)
        {
            int vFactor = 2;
            int vFactor2 = -1;
            var vNewBuchung = BuchungDal.CreateDefault(BuchungTyp.AusgabeNeu, false);
            vNewBuchung.Text = pAnlagenbuchhaltung.Name.CleanUp();
            vNewBuchung.Konto = AppSettings.Abschreibung;
            vNewBuchung.GKonto = pAnlagenbuchhaltung.Konto;
            vNewBuchung.Netto = pAnlagenbuchhaltung.JahresAfA;

            if (pHalfYearBookingNeed)
                vNewBuchung.Netto = vNewBuchung.Netto / vFactor;

            // Depreciation carries no VAT, and Gewinn is the negated net, so it lowers profit.
            vNewBuchung.Ust = 0;
            vNewBuchung.UstBetrag = 0;
            vNewBuchung.UstCode = "AfA";
            vNewBuchung.Datum = new DateTime(pDatum.Value.Year, 12, 31);
            vNewBuchung.Gewinn = vFactor2 * vNewBuchung.Netto;
            vNewBuchung.Beleg = "AfA " + pDatum.Value.Year;

            if (pHalfYearBookingNeed)
            {
                vNewBuchung.Beleg += "/2";
            }

            // Assets with zero depreciation for the year add nothing.
            if (vNewBuchung.Netto != 0)
                pBuchungenFinal.Add(vNewBuchung);
        }


        /// <summary>
        /// Adds an existing entry, or entries derived from it, to the final list according to its
        /// Typ. The checks are separate ifs, not a chain. Entries whose document is already booked
        /// are skipped entirely.
        /// </summary>
        private void ComputeBuchungen(Buchung pBuchung, List<Buchung> pBuchungenFinal, bool pIsSollBesteuerung,
            Dictionary<int, List<Buchung>> pBuchungForDoks)
        {
            var vFaktor = 1;

            var vDokument = AppData.DokumentList.GetById(pBuchung.DokumentID);
            if (vDokument is { Status: (int)DokumentStatus.Gebucht })
            {
                return;
            }
            // Copies the document's name, country, service date (falling back to the document
            // date), customer and branch onto the entry before any type-specific handling.
            if (vDokument != null)
            {
                pBuchung.Beleg = vDokument.Name;
                pBuchung.UstLand = vDokument.AdrLand;
                pBuchung.Leistungsdatum = vDokument.Leistungsdatum ?? vDokument.Datum;
                pBuchung.DatevDokID = vDokument.DatevDokID;
                pBuchung.KundeBezeichnung = vDokument.KundenBezeichnung;
                pBuchung.Uid = vDokument.Uid;
                CheckFiliale(vDokument, pBuchung);
            }

            if (pBuchung.Typ == (int)Konfig.BuchungTyp.GutschriftAusgabe ||
                pBuchung.Typ == (int)Konfig.BuchungTyp.AnlageBuchenWare ||
                pBuchung.Typ == (int)Konfig.BuchungTyp.NewAnlageBuchenVersch ||
                pBuchung.Typ == (int)Konfig.BuchungTyp.AnlageBuchenVersch)
            {
                pBuchungenFinal.Add(pBuchung);
                pBuchung.UstCode = "Sonstige";
            }

            if (pBuchung.Typ == (int)Konfig.BuchungTyp.ReisekostenUst)
            {
                // Travel-cost VAT entries have their account and contra account swapped before
                // they are added.
                var vKonto = pBuchung.Konto;
                pBuchung.Konto = pBuchung.GKonto;
                pBuchung.GKonto = vKonto;
                pBuchungenFinal.Add(pBuchung);
                pBuchung.UstCode = "Sonstige";
            }

            if (pBuchung.Typ == (int)Konfig.BuchungTyp.ReisekostenUstFefu)
            {
                // The net and VAT amounts are made positive, and null becomes 0.
                pBuchung.Netto = pBuchung.Netto.ToAbsolute() ?? 0;
                pBuchung.UstBetrag = pBuchung.UstBetrag.ToAbsolute() ?? 0;
                pBuchungenFinal.Add(pBuchung);
                pBuchung.UstCode = "Sonstige";
            }

            if (pBuchung.Typ == (int)Konfig.BuchungTyp.AusgabeNeu ||
                pBuchung.Typ == (int)Konfig.BuchungTyp.AnlageBuchenNetto)
            {
                pBuchungenFinal.Add(pBuchung);
                pBuchung.UstCode = "Erlös Inland";
            }

            if (pBuchung.Typ == (int)Konfig.BuchungTyp.AusgabeNeuEinnahme ||
                pBuchung.Typ == (int)Konfig.BuchungTyp.Gutschrift)
            {
                pBuchungenFinal.Add(pBuchung);
                pBuchung.UstCode = "Ausgabe";
            }

            // When the entry's account is not one of the configured expense accounts, the accounts
            // are swapped and the code becomes "Ausgabe". Otherwise the VAT code is left
            // unchanged.
            if (pBuchung.Typ == (int)Konfig.BuchungTyp.AusgabeRestNetto)
            {
                pBuchungenFinal.Add(pBuchung);
                var vKonto = pBuchung.Konto;
                if (CheckKontoNummer(vKonto, AppSettings.KontenplanAusgabenList) == false)
                {
                    pBuchung.Konto = pBuchung.GKonto;
                    pBuchung.GKonto = vKonto;
                    pBuchung.UstCode = "Ausgabe";
                }
            }

            if (pBuchung.Typ == (int)Konfig.BuchungTyp.AnlageBuchenWareEinnahme)
            {
                pBuchungenFinal.Add(pBuchung);
                pBuchung.UstCode = "Ausgabe";
            }

            // Expense entries tied to a document are split by the document's VAT rates through
            // PerformMultiUSt, but only when that document type is enabled by its user or app
            // setting. Credit notes, orders and receipts are always split.
            if (pBuchung.Typ == (int)BuchungTyp.Ausgabe &&
                vDokument != null)
            {
                if (vDokument.Status != (int)Konfig.DokumentStatus.Gebucht &&
                    ((vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung && UserSettings.UseRK1) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung2 && UserSettings.UseRK2) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung3 && UserSettings.UseRK3) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung4 && UserSettings.UseRK4) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung5 && UserSettings.UseRK5) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung6 && UserSettings.UseRK6) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung7 && UserSettings.UseRK7) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung8 && UserSettings.UseRK8) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung9 && UserSettings.UseRK9) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.Rechnung10 && UserSettings.UseRK10) ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.AusgabeAuftrag && AppSettings.AusgabenUseERechnung) ||
                     vDokument.Typ == (int)Konfig.DokumentTyp.Gutschrift ||
                     vDokument.Typ == (int)Konfig.DokumentTyp.Auftrag ||
                     (vDokument.Typ == (int)Konfig.DokumentTyp.AngebotAuftrag && AppSettings.AusgabenAlsoAuftrage) ||
                     vDokument.Typ == (int)Konfig.DokumentTyp.Quittung))
                {
                    // vBuchungTmp refers to the same entry, so the "Sonstige" code set next is
                    // what PerformMultiUSt receives.
                    var vBuchungTmp = pBuchung;
                    pBuchung.UstCode = "Sonstige";
                    vDokument.CalcUStItemList();
                    PerformMultiUSt(vBuchungTmp, pBuchungenFinal, vDokument, pIsSollBesteuerung);
                }
            }

            if (pBuchung.Typ == (int)Konfig.BuchungTyp.GutschriftAusgang &&
                vDokument != null)
            {
                pBuchung.UstCode = "Ausgabe";
                var vBuchungTmp = pBuchung;
                // Under Soll taxation an outgoing credit note posts to the credit-note liability
                // account before it is split by rate.
                if (pIsSollBesteuerung)
                    pBuchung.Konto = AppSettings.KontenplanVerbindlichkeitGutschrift;
                vDokument.CalcUStItemList();
                PerformMultiUSt(vBuchungTmp, pBuchungenFinal, vDokument, pIsSollBesteuerung);
            }

            if (pBuchung.Typ == (int)Konfig.BuchungTyp.AusgabeNeuAusgabe)
            {
                pBuchungenFinal.Add(pBuchung);
                pBuchung.UstCode = "Ausgabe";

                // Looks among the entries recorded for the same document for another entry that is
                // not yet booked and has the same Datum. The first one found supplies the contra
                // account. The filter only passes anything when this entry's Text is one of the
                // fee texts.
                if (pBuchung.DokumentID != null && pBuchungForDoks != null)
                {
                    if (pBuchungForDoks.TryGetValue((int)pBuchung.DokumentID, out var vValue))
                    {
                        var vValue2 = vValue.Where(pX =>
                            pX.ID != pBuchung.ID && pX.Status != (int)BuchungsStatus.Gebucht &&
                            (pBuchung.Text == "Amazon Fees" || pBuchung.Text == "Gebühr" ||
                             pBuchung.Text == AppSettings.KontenplanGebühr));

                        var vValue3 = vValue2.Where(pX => pX.Datum == pBuchung.Datum)
                            .FirstOrDefault();

                        if (vValue3 != null)
                            pBuchung.GKonto = vValue3.Konto;
                    }
                }

                // The sign is normalised to positive after the contra account is chosen, with null
                // becoming 0.
                pBuchung.Netto = pBuchung.Netto.ToAbsolute() ?? 0;
                pBuchung.UstBetrag = pBuchung.UstBetrag.ToAbsolute() ?? 0;
            }

            // The two e-invoice expense types are only booked when AusgabenUseERechnung is on.
            // Otherwise they add nothing.
            if (AppSettings.AusgabenUseERechnung &&
                pBuchung.Typ == (int)Konfig.BuchungTyp.AusgabeNeuAusgabeEinnahme)
            {
                pBuchungenFinal.Add(pBuchung);
                pBuchung.UstCode = "Erlös Inland";
            }

            if (AppSettings.AusgabenUseERechnung &&
                pBuchung.Typ == (int)Konfig.BuchungTyp.AusgabeNeuAusgabeAusgabe)
            {
                pBuchungenFinal.Add(pBuchung);
                pBuchung.UstCode = "Ausgabe";
            }

            // An income payment is only expanded under Soll taxation, into one entry per VAT rate
            // of its document. Under Ist taxation nothing is added here.
            if (pBuchung.Typ == (int)Konfig.BuchungTyp.Einnahme)
            {
                if (pIsSollBesteuerung && vDokument != null)
                {
                    for (int i = 0; i < vDokument.UStItemList.Count; i++)
                    {
                        // The payment's share of the document is its gross over the document
                        // gross. For example, 50 paid of 200 gives 0.25. With a zero document
                        // gross the factor is 0.
                        var vFactor2 = (vDokument.GesamtPreisBrutto != 0)
                            ? Helpers.Divide(pBuchung.Brutto, vDokument.GesamtPreisBrutto, vFaktor)
                            : 0;

                        // Amounts here are not rounded, and zero-net entries are not filtered out,
                        // unlike the document bookings above.
                        var vNewBuchung = new Buchung(pBuchung)
                        {
                            Beleg = vDokument.Name,
                            BelegDatum = vDokument.Datum,
                            BelegDateiname = vDokument.Name,
                            Text = $"{vDokument.Name} {vDokument.KundenBezeichnung} - {vDokument.Betreff}".CleanUp(),
                            Ust = vDokument.UStItemList[i].Prozent,
                            UstBetrag = vDokument.UStItemList[i].Betrag * vFactor2,
                            Netto = vDokument.UStItemList[i].Netto * vFactor2,
                            Uid = vDokument.Uid,
                            KundeBezeichnung = vDokument.KundenBezeichnung
                        };

                        pBuchungenFinal.Add(vNewBuchung);
                    }
                }
            }
        }

        private void PerformUstSingle(Buchung pItem, Dokument pDokument)
        {
        }

        /// <summary>
        /// Sets the foreign or EU revenue code when the account is in the matching 0 % list. If it
        /// is in both lists the EU code wins, and if it is in neither the code stays unchanged.
        /// </summary>
        private static void CheckUstCode(Buchung pItem, string pKonto)
        {
            if (AppSettings.KontenplanErtragskontoAusland0Prozent.Contains(pKonto))
            {
                pItem.UstCode = "Erlös Ausland";
            }

            if (AppSettings.KontenplanErtragskontoEu0Prozent.Contains(pKonto))
            {
                pItem.UstCode = "Erlös EU";
            }
        }

        #endregion
    }
}
