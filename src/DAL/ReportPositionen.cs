/*
 * One row of a printed document's item table (ReportDokument.ArtikelPositionen), filled by
 * Dokument.GenerateReportDokument from a position and its product.
 */
using System;

namespace SelteFen.Reports
{
    /// <summary>
    /// Holds values only, with no logic of its own: every member is an auto-property, so anything
    /// the filler leaves unset keeps its default, which is null for the nullable numbers, flags,
    /// dates and strings and 0 for Index and KategorieIndex.
    /// </summary>
    public class ReportPositionen
    {
        /// <summary>
        /// Index and KategorieIndex are plain int, unlike most members here, so a row that never
        /// gets them set reads 0, which looks the same as a real 0.
        /// </summary>
        public int Index { get; set; }
        public int KategorieIndex { get; set; }
        public string Name { get; set; }
        public string PositonIndex { get; set; }
        public string Beschreibung { get; set; }
        public string BeschreibungRft { get; set; }
        public decimal? Menge { get; set; }
        public string Aufmasz { get; set; }
        public string Einheit { get; set; }
        public string Kategorie { get; set; }
        public string SubKategorie { get; set; }
        public int? ProduktId { get; set; }
        public bool? IstAlternativ { get; set; }
        public bool? IstLohn { get; set; }
        public string LicenseKey { get; set; }
        public string GlobalID { get; set; }
        public string GlobalIDSchema { get; set; }

        public string Artikelnummer { get; set; }
        public string Barcode { get; set; }
        public int? Nummer { get; set; }
        /// <summary>
        /// Bild is a System.Drawing.Bitmap, which implements IDisposable; nothing in this class
        /// disposes it, so whoever sets or discards the row decides when the image is freed.
        /// </summary>
        public System.Drawing.Bitmap Bild { get; set; }
        public decimal? PreisFirma { get; set; }
        public decimal? PreisPrivate { get; set; }
        public decimal? Preiseinheit { get; set; }

        /// <summary>
        /// None of the price and amount members below is computed from another inside this class,
        /// so GesamtBetrag, MwStBetrag or RabattBetrag agree with Menge, Einzelpreis and the
        /// percentages only if the filler sets them consistently.
        /// </summary>
        public decimal? Preis { get; set; }
        public decimal? Einzelpreis { get; set; }
        public decimal? BruttoPreis { get; set; }
        public decimal? BruttoPreisUnrabbatiert { get; set; }
        public decimal? NettoPreis { get; set; }
        public decimal? NettoPreisUnrabbatiert { get; set; }
        public decimal? Einkaufspreis { get; set; }
        public decimal? Deckungsbeitrag { get; set; }
        public decimal? MwStProzent { get; set; }
        public decimal? MwStBetrag { get; set; }
        public decimal? RabattBetrag { get; set; }
        public decimal? RabattProzent { get; set; }
        public decimal? GesamtBetrag { get; set; }
        public decimal? GesamtBetragAlternativ { get; set; }
        public decimal? GesamtBruttoBetrag { get; set; }
        public decimal? GesamtNettoBetrag { get; set; }
        public decimal? GesamtMwStBetrag { get; set; }
        public decimal? GesamtRabattBetrag { get; set; }
        public decimal? GesamtRabattBetragBrutto { get; set; }
        public decimal? GesamtRabattBetragNetto { get; set; }

        /// <summary>
        /// Feld1 to Feld20, Zahl1 to Zahl10 and Datum1 to Datum6 are generic slots typed as string,
        /// nullable decimal and nullable DateTime; this class gives them no fixed meaning, so what
        /// each holds is decided by the code that fills the row and the report that reads it.
        /// </summary>
        public string Feld1 { get; set; }
        public string Feld2 { get; set; }
        public string Feld3 { get; set; }
        public string Feld4 { get; set; }
        public string Feld5 { get; set; }
        public string Feld6 { get; set; }
        public string Feld7 { get; set; }
        public string Feld8 { get; set; }
        public string Feld9 { get; set; }
        public string Feld10 { get; set; }
        public string Feld11 { get; set; }
        public string Feld12 { get; set; }
        public string Feld13 { get; set; }
        public string Feld14 { get; set; }
        public string Feld15 { get; set; }
        public string Feld16 { get; set; }
        public string Feld17 { get; set; }
        public string Feld18 { get; set; }
        public string Feld19 { get; set; }
        public string Feld20 { get; set; }

        public decimal? Zahl1 { get; set; }
        public decimal? Zahl2 { get; set; }
        public decimal? Zahl3 { get; set; }
        public decimal? Zahl4 { get; set; }
        public decimal? Zahl5 { get; set; }
        public decimal? Zahl6 { get; set; }
        public decimal? Zahl7 { get; set; }
        public decimal? Zahl8 { get; set; }
        public decimal? Zahl9 { get; set; }
        public decimal? Zahl10 { get; set; }

        public DateTime? Datum1 { get; set; }
        public DateTime? Datum2 { get; set; }
        public DateTime? Datum3 { get; set; }
        public DateTime? Datum4 { get; set; }
        public DateTime? Datum5 { get; set; }
        public DateTime? Datum6 { get; set; }
    }
}
