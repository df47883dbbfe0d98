/*
 * Creates one stored invoice per call through the data layer and returns it as AppData's reloaded
 * document list holds it. A static counter gives each call a new number, which becomes the
 * customer number, the document number, the name RE-<n>, the reference and the customer's VAT ID.
 * The customer is inserted first and its values are copied onto the document. The positions point
 * at vDok.ID, so they are added after the document is inserted.
 */
using System;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.Tests.EInvoice
{
    /// <summary>
    /// An invoice made through the data layer for the e-invoice, report and export tests: a customer
    /// with its own VAT ID, positions 2 x 100.00 at 19 % and 3 x 20.00 at 7 % and a 10 % document
    /// discount: net 180.00 + 54.00, VAT 34.20 + 3.78, gross 271.98.
    /// </summary>
    internal static class TestInvoice
    {
        public static readonly DateTime Datum = new DateTime(2026, 3, 5);
        public static readonly DateTime Leistungsdatum = new DateTime(2026, 3, 2);
        public static readonly DateTime Faellig = new DateTime(2026, 3, 19);
        public const string Zahlungsbedingungen = "Zahlbar bis 19.03.2026 ohne Abzug";

        /// <summary>
        /// It is static and never reset, so the first Make in a process uses 9101, the next one
        /// 9102, and each record that is created gets its own numbers.
        /// </summary>
        private static int _nummer = 9100;

        /// <summary>
        /// The stored invoice as the screens hold it: from AppData's document list, with the
        /// totals AppData computes when it loads documents.
        /// </summary>
        public static Dokument Make(decimal pUst2 = 0.07m, string pUstBefreiungText = null)
        {
            TestDatabase.EnsureCreated();
            var vNummer = ++_nummer;

            var vKunde = KundeDal.CreateDefault(vNummer);
            vKunde.Firma = "Muster Handel GmbH";
            vKunde.Vorname = "Anna";
            vKunde.Nachname = "Muster";
            vKunde.AdrStrasse = "Hauptstraße 1";
            vKunde.AdrPlz = "80331";
            vKunde.AdrOrt = "München";
            vKunde.AdrLand = "Deutschland";
            vKunde.Uid = Uid(vNummer);
            vKunde.Email = "rechnung@muster.example";
            KundeDal.Insert(vKunde);

            // Both flags are false, and the supplier and payment Zf fields are filled by hand
            // further down.
            var vDok = DokumentDal.CreateDefault(DokumentTyp.Rechnung, vNummer, pNeedTexteSaveToDb: false, pNeedSetZugferdMandantFields: false);
            DokumentDal.InsertKundeValuesToDokument(vKunde, vDok);
            vDok.Name = "RE-" + vNummer;
            vDok.Datum = Datum;
            vDok.Leistungsdatum = Leistungsdatum;
            vDok.Nextmahnung = Faellig;
            vDok.Waehrung = "EUR";
            vDok.Historie = string.Empty;
            vDok.Referenz = "Auftrag " + vNummer;
            vDok.UstBefreiungText = pUstBefreiungText;
            vDok.ZfZahlungsbedingungen = Zahlungsbedingungen;
            vDok.ZfName = "Lieferant AG";
            vDok.ZfAnschrift = "Lieferweg 5";
            vDok.ZfPlz = "1010";
            vDok.ZfOrt = "Wien";
            vDok.ZfLand = "Österreich";
            vDok.ZfUid = "ATU12345678";
            vDok.ZfIban = "AT611904300234573201";
            vDok.ZfBic = "BKAUATWW";
            vDok.ZfZahlungTyp = "58";
            // The discount is a negative fraction: 10 % of the net 260.00 takes 26.00 off, which
            // leaves 180.00 at 19 % and 54.00 at 7 %.
            vDok.ZuAbSchlagBetrag1 = -0.1m;
            vDok.ZuAbSchlagText1 = "Rabatt";
            DokumentDal.Insert(vDok);

            PositionDal.Add(new Position { DokumentID = vDok.ID, Index = 1, Name = "Beratung", Einheit = "Stunde", Menge = 2, Netto = 100m, Ustprozent = 0.19m, IstPreisBrutto = false }, DokumentTyp.Rechnung, false);
            // With the default 0.07, the discounted 54.00 gives 3.78 VAT; any other pUst2 changes
            // this group and the gross total.
            PositionDal.Add(new Position { DokumentID = vDok.ID, Index = 2, Name = "Fachbuch", Menge = 3, Netto = 20m, Ustprozent = pUst2, IstPreisBrutto = false }, DokumentTyp.Rechnung, false);

            // AppData reloads only after both positions are added, so the document returned below
            // includes them.
            AppData.FillAllData();
            return AppData.DokumentList.GetById(vDok.ID);
        }

        /// <summary>
        /// D9 pads the number to nine digits, so 9101 gives DE000009101.
        /// </summary>
        public static string Uid(int pNummer) => "DE" + pNummer.ToString("D9");
    }
}
