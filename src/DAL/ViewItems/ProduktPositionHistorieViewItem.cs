/*
 * Flattens one document line item into a read-only row for a product sales history. The
 * constructor first refreshes the position's prices. It then takes the product and customer from
 * its arguments, or looks them up in the app-wide lists, and copies prices, document details and
 * the custom Feld, Zahl and Datum values. Margin, revenue and service date are computed from those
 * copied values on every read. If the position's document cannot be found, only Produkt, Dokument
 * and Kunde are set, and every other property keeps its null or default value.
 */
using SelteFen.AppDataSettings;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using System;
using System.Diagnostics;

namespace SelteFen.DAL.ViewItems
{
    [Serializable]
    [DebuggerDisplay("{Position} {DokumentNummer} {DokumentDatum}")]
    public class ProduktPositionHistorieViewItem
    {

        #region constructor
        /// <summary>
        /// Same constructor with the customer and product arguments swapped, so callers can pass
        /// them in either order.
        /// </summary>
        public ProduktPositionHistorieViewItem(Position pPosition, int pSortId, Kunde pKunde, Produkt pProdukt) : this(pPosition, pSortId, pProdukt, pKunde)
        {

        }

        public ProduktPositionHistorieViewItem(Position pPosition, int pSortId, Produkt pProdukt, Kunde pKunde)
        {
            // Runs before any price is read, so the values copied below reflect the state this
            // call leaves the position in.
            pPosition.RenewPreise();

            Produkt = pProdukt;
            // A product passed in always wins. Only when none is given and the position has a
            // ProduktID is the product loaded by that id. Otherwise Produkt stays null and the
            // product fields below are skipped.
            if (Produkt == null && pPosition.ProduktID != null)
                Produkt = ProduktDataAccess.Get((int)pPosition.ProduktID);

            Dokument = AppData.DokumentList.GetById(pPosition.DokumentID);
            // A customer passed in takes precedence. Otherwise the customer is resolved through
            // the document's KundeID, which is null when no document was found.
            Kunde = pKunde ?? AppData.KundeList.GetById(Dokument?.KundeID);

            // Everything below depends on the document. Without one, the row keeps no name, prices
            // or custom fields, and SortId stays 0.
            if (Dokument != null)
            {
                this.Name = pPosition.Name;

                // Position holds the name after CleanUp(0), while Name keeps the unmodified text.
                this.Position = pPosition.Name.CleanUp(0);
                this.SortId = pSortId;
                // A missing quantity counts as one unit, so the revenue properties still produce a
                // value for such lines.
                Menge = pPosition.Menge ?? 1;
                // Preis follows the app-wide gross/net setting. PreisBrutto and PreisNetto are
                // always both filled, so the net and gross revenue totals do not depend on that
                // setting.
                if (AppSettings.PreiseSindBrutto)
                {
                    this.Preis = pPosition.BruttoRabattiert;
                }
                else
                {
                    this.Preis = pPosition.NettoRabattiert;
                }
                this.PreisBrutto = pPosition.BruttoRabattiert;
                this.PreisNetto = pPosition.NettoRabattiert;
                this.Ust = pPosition.Ustbetrag;
                this.Index = pPosition.Index;
                this.Kategorie = pPosition.Kategorie;
                this.Subkategorie = pPosition.Subkategorie;

                if (Produkt != null)
                {
                    ProduktNummer = Produkt.Nummer;
                    ProduktArtikelnummer = Produkt.Artikelnummer;
                    ProduktName = Produkt.Name;
                    ProduktKategorie = Produkt.Kategorie;
                    // The product's purchase price is only the default. A purchase price stored on
                    // the position replaces it below.
                    this.Einkaufspreis = Produkt.Einkaufspreis;
                }

                // preis von der Position 
                if (pPosition.Einkaufspreis != null && pPosition.Einkaufspreis != new decimal(0))
                {
                    // Reached only when the position's purchase price is set and non-zero. For
                    // example, a product at 8.00 with a position value of 0 keeps 8.00, while a
                    // position value of 6.50 gives 6.50.
                    this.Einkaufspreis = pPosition.Einkaufspreis;
                }

                var x = AppData.DokumentList.GetById(pPosition.DokumentID);
                this.Dokument = x;
                if (x != null)
                {
                    if (x.Status != null)
                    {
                        // The status is converted together with Nextmahnung. StatusWert stores the
                        // converted status, while DokumentStatus below keeps the raw value. When
                        // the document has no status, StatusText and StatusWert stay null.
                        var dStatus = Common.DokumentStatusToDokumentStatus((DokumentStatus)x.Status, x.Nextmahnung);
                        StatusText = LanguageHelper.GetDokumentStatusName(dStatus);
                        StatusWert = (int)dStatus;
                    }

                    this.DokumentStatus = x.Status;
                    // A document without a date gets a fixed fallback day. The time part is
                    // dropped, so rows from the same day compare as equal.
                    this.DokumentDatum = x.Datum.GetValueOrDefault(new System.DateTime(1990, 1, 1)).Date;
                    this.DokumentNummer = x.Nummer;
                    DokumentName = x.Name;
                    DokumentBetreff = x.Betreff;
                    this.DokumentTyp = x.Typ;
                    DokumentBezeichnung = LanguageHelper.GetDokumentName(x.Typ, true);
                    // Typ receives the same localized document name as DokumentBezeichnung.
                    Typ = LanguageHelper.GetDokumentName(x.Typ, true);
                    DokumentKunde = x.KundenBezeichnung;
                }

                // The custom values are copied one-to-one. A new custom field on Position needs
                // both an assignment here and a matching property below.
                this.Feld1 = pPosition.Feld1;
                this.Feld2 = pPosition.Feld2;
                this.Feld3 = pPosition.Feld3;
                this.Feld4 = pPosition.Feld4;
                this.Feld5 = pPosition.Feld5;
                this.Feld6 = pPosition.Feld6;
                this.Feld7 = pPosition.Feld7;
                this.Feld8 = pPosition.Feld8;
                this.Feld9 = pPosition.Feld9;
                this.Feld10 = pPosition.Feld10;
                this.Feld11 = pPosition.Feld11;
                this.Feld12 = pPosition.Feld12;
                this.Feld13 = pPosition.Feld13;
                this.Feld14 = pPosition.Feld14;
                this.Feld15 = pPosition.Feld15;
                this.Feld16 = pPosition.Feld16;
                this.Feld17 = pPosition.Feld17;
                this.Feld18 = pPosition.Feld18;
                this.Feld19 = pPosition.Feld19;
                this.Feld20 = pPosition.Feld20;

                this.Zahl1 = pPosition.Zahl1;
                this.Zahl2 = pPosition.Zahl2;
                this.Zahl3 = pPosition.Zahl3;
                this.Zahl4 = pPosition.Zahl4;
                this.Zahl5 = pPosition.Zahl5;
                this.Zahl6 = pPosition.Zahl6;
                this.Zahl7 = pPosition.Zahl7;
                this.Zahl8 = pPosition.Zahl8;
                this.Zahl9 = pPosition.Zahl9;
                this.Zahl10 = pPosition.Zahl10;

                this.Datum1 = pPosition.Datum1;
                this.Datum2 = pPosition.Datum2;
                this.Datum3 = pPosition.Datum3;
                this.Datum4 = pPosition.Datum4;
                this.Datum5 = pPosition.Datum5;
                this.Datum6 = pPosition.Datum6;
            }
        }


        #endregion //constructor

        #region Properties ----------------------------------------------------------------------------------------------------------------
        public string DokumentBezeichnung { get; set; }
        public int? DokumentStatus { get; set; }
        public string StatusText { get; set; }
        public int? StatusWert { get; set; }
        public int? DokumentNummer { get; set; }
        public string DokumentBetreff { get; set; }
        public string DokumentName { get; set; }
        public int? DokumentTyp { get; set; }
        public DateTime? DokumentDatum { get; set; }
        public string DokumentKunde { get; set; }
        public int SortId { get; set; }
        public string Typ { get; set; }
        public int? Index { get; set; }
        public Dokument Dokument { get; set; }
        public Kunde Kunde { get; set; }

        public Produkt Produkt { get; set; }
        public int? ProduktNummer { get; set; }
        public string ProduktArtikelnummer { get; set; }
        public string ProduktName { get; set; }
        public string ProduktKategorie { get; set; }
        public string ProduktSubKategorie { get; set; }
        public string Name { get; set; }

        public decimal? Menge { get; set; }
        public decimal? Preis { get; set; }
        public decimal? Einkaufspreis { get; set; }
        public decimal? PreisBrutto { get; set; }
        public decimal? PreisNetto { get; set; }
        public decimal? Ust { get; set; }
        /// <summary>
        /// Margin per single unit, not multiplied by Menge. It is null when either the net price or
        /// the purchase price is missing. For example, net 12.00 and purchase 8.50 give 3.50.
        /// </summary>
        public decimal? Deckungsbeitrag
        {
            get
            {
                var netto = this.PreisNetto;
                var ek = this.Einkaufspreis;
                if (netto == null || ek == null)
                {
                    return null;
                }
                else
                {
                    return (netto ?? 0) - (ek ?? 0);
                }
            }
        }
        /// <summary>
        /// Quantity times Preis, so the result is gross or net depending on the setting the row was
        /// built with. For example, Menge 3 and Preis 4.20 give 12.60. A missing price yields null
        /// rather than 0.
        /// </summary>
        public decimal? Umsatz 
        {
            get 
            {
                decimal? x = this.Menge ?? 1;
                decimal? y = this.Preis;
                if(y == null)
                {
                    return null;
                }
                else
                {
                    return x * y;
                }
            }
        }
        /// <summary>
        /// Always quantity times the net price, whatever the gross/net setting. A missing net price
        /// yields null.
        /// </summary>
        public decimal? UmsatzNetto
        {
            get
            {
                decimal? x = this.Menge ?? 1;
                decimal? y = this.PreisNetto;
                if (y == null)
                {
                    return null;
                }
                else
                {
                    return x * y;
                }
            }
        }
        /// <summary>
        /// Always quantity times the gross price, whatever the gross/net setting. A missing gross
        /// price yields null.
        /// </summary>
        public decimal? UmsatzBrutto
        {
            get
            {
                decimal? x = this.Menge ?? 1;
                decimal? y = this.PreisBrutto;
                if (y == null)
                {
                    return null;
                }
                else
                {
                    return x * y;
                }
            }
        }

        /// <summary>
        /// Falls back from Leistungsdatum to LeistungsdatumBis and then to the document date, and
        /// is null when there is no document. It reads the raw document date, so unlike
        /// DokumentDatum it can carry a time and has no fixed fallback day.
        /// </summary>
        public DateTime? Leistungsdatum
        {
            get
            {
                var leistungsdatum = this.Dokument?.Leistungsdatum;
                if (leistungsdatum == null)
                {
                    var leistungsdatumBis = this.Dokument?.LeistungsdatumBis;
                    if (leistungsdatumBis == null)
                    {
                        return this.Dokument?.Datum;
                    }
                    return leistungsdatumBis;
                }
                return leistungsdatum;
            }
        }
        public string Position { get; set; }
        public string Kategorie { get; set; }
        public string Subkategorie { get; set; }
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

        #endregion //Properties
    }
}
