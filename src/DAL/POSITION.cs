/*
 * Represents one line item of a business document and turns its unit price, quantity, tax fraction
 * and discount fraction into rounded totals that can be bound to the UI. RenewPreise is the only
 * code that fills the stored totals, so those totals stay stale until it is called after any price
 * input changes. The display properties read those totals or recompute from the unit prices, and
 * the global AppSettings.PreiseSindBrutto flag picks between their net and gross forms. Parts-list
 * links are kept as markers inside HiddenInfo, which GetChildrenForStücklistePos and
 * IsStücklisteParent search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using Newtonsoft.Json;

namespace SelteFen.DAL
{
    [DebuggerDisplay("{Index} {Name} {BruttoGesamt} {ID}")]
    public class Position : INotifyPropertyChanged
    {
        public int ID { get; set; }

        public DateTime? LastDateChanged { get; set; }

        public int DokumentID { get; set; }

        public int? ProduktID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// A null quantity counts as 1 in every total and in the margin, so an empty quantity still
        /// yields a one-unit line.
        /// </summary>
        public decimal? Menge { get; set; }

        public decimal? Netto { get; set; }

        /// <summary>
        /// Stored as a fraction, not a percentage: the code divides by 1 + Ustprozent, so 19 % must
        /// be 0.19.
        /// </summary>
        public decimal? Ustprozent { get; set; }

        public decimal? Ustbetrag { get; set; }

        public decimal? Brutto { get; set; }

        public string Beschreibung { get; set; }

        public decimal? Rabatt { get; set; }
        /// <summary>
        /// Also a fraction, applied as 1 - Rabattprozent, so 0.1 means ten percent off; null means
        /// no discount.
        /// </summary>
        public decimal? Rabattprozent { get; set; }

        public int Index { get; set; }

        public string Kategorie { get; set; }
        public string Subkategorie { get; set; }

        public string Einheit { get; set; }

        public string PositionIndex { get; set; }

        public bool? IstExtraPosition { get; set; }

        /// <summary>
        /// Picks which unit price RenewPreise treats as the input: true keeps Brutto and derives
        /// Netto, anything else keeps Netto and derives Brutto.
        /// </summary>
        public bool? IstPreisBrutto { get; set; }

        public string Feld1 { get; set; }
        public string Feld2 { get; set; }
        public string Feld3 { get; set; }
        public string Feld4 { get; set; }
        public string Feld5 { get; set; }

        public decimal? Zahl1 { get; set; }
        public decimal? Zahl2 { get; set; }
        public decimal? Zahl3 { get; set; }
        public decimal? Zahl4 { get; set; }
        public decimal? Zahl5 { get; set; }

        public DateTime? Datum1 { get; set; }
        public DateTime? Datum2 { get; set; }
        public DateTime? Datum3 { get; set; }

        public string Aufmass { get; set; }
        public string Anhang { get; set; }
        public bool? IstAlternativ { get; set; }

        public int? Status { get; set; }

        public string Feld6 { get; set; }
        public string Feld7 { get; set; }
        public string Feld8 { get; set; }
        public string LicenseKey { get; set; }
        public bool? IstLohn { get; set; }

        public decimal? Preiseinheit { get; set; }

        public string HiddenInfo { get; set; }
        public string ArtikelnummerMem { get; set; }

        #region Controlfelder

        public decimal? Einkaufspreis { get; set; }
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

        public decimal? Zahl6 { get; set; }
        public decimal? Zahl7 { get; set; }
        public decimal? Zahl8 { get; set; }
        public decimal? Zahl9 { get; set; }
        public decimal? Zahl10 { get; set; }
        public DateTime? Datum4 { get; set; }
        public DateTime? Datum5 { get; set; }
        public DateTime? Datum6 { get; set; }
        public int? RtfTextID { get; set; }

        public string ZfFeld1 { get; set; }
        public string ZfFeld2 { get; set; }
        public string ZfFeld3 { get; set; }
        public string ZfFeld4 { get; set; }
        public string ZfFeld5 { get; set; }
        public string ZfFeld6 { get; set; }
        public string ZfFeld7 { get; set; }
        public string ZfFeld8 { get; set; }
        public string ZfFeld9 { get; set; }
        public string ZfFeld10 { get; set; }
        public DateTime? ZfDatum1 { get; set; }
        public DateTime? ZfDatum2 { get; set; }
        public DateTime? ZfDatum3 { get; set; }
        public decimal? ZfZahl1 { get; set; }
        public decimal? ZfZahl2 { get; set; }
        public decimal? ZfZahl3 { get; set; }
        public string GlobalID { get; set; }
        public string GlobalIDSchema { get; set; }

        #endregion

        #region properties mit relations

        public virtual Dokument Dokument { get; set; }

        public virtual Produkt Produkt { get; set; }

        public virtual Text RtfText { get; set; }

        /// <summary>
        /// Looked up by RtfTextID in the cached text list on every read; yields null when that list
        /// is null.
        /// </summary>
        public Text RtfTextMem => AppData.TexteList?.GetById(RtfTextID);

        #endregion

        #region Properties für Anzeige

        /// <summary>
        /// These totals are written only by RenewPreise; the Ungerundet variants keep the unrounded
        /// values the rounded ones came from.
        /// </summary>
        public decimal? NettoGesamt { get; set; }
        public decimal? NettoGesamtUngerundet { get; set; }
        /// <summary>
        /// Unrounded and undiscounted, computed live from the unit price rather than taken from
        /// RenewPreise.
        /// </summary>
        public decimal? NettoGesamtOhneRabbat => Netto * (Menge ?? 1);
        public decimal? BruttoGesamt { get; set; }
        public decimal? BruttoGesamtUngerundet { get; set; }
        public decimal? BruttoGesamtOhneRabbat => Brutto * (Menge ?? 1);
        public decimal? UstGesamt { get; set; }
        public decimal? UstGesamtUngerundet { get; set; }
        public decimal? RabattGesamt { get; set; }
        public decimal? RabattGesamtUngerundet { get; set; }
        public decimal? RabattBrutto { get; set; }
        public decimal? RabattNetto { get; set; }
        public decimal? GesamtPreis => BruttoGesamt;

        /// <summary>
        /// Follows the application-wide price setting, not this row's IstPreisBrutto.
        /// </summary>
        public decimal? Preis
        {
            get
            {
                if (AppSettings.PreiseSindBrutto)
                {
                    return Brutto;
                }

                return Netto;
            }
        }


        public decimal? PreisMenge
        {
            get
            {
                if (AppSettings.PreiseSindBrutto)
                {
                    return BruttoGesamt;
                }

                return NettoGesamt;
            }
        }

        /// <summary>
        /// Discounted unit price, rounded per unit; example: Netto 100 with Rabattprozent 0.1 gives
        /// 90.
        /// </summary>
        public decimal? PreisRabattiert
        {
            get
            {
                if (AppSettings.PreiseSindBrutto)
                {
                    return (Brutto * (1 - (Rabattprozent ?? 0))).RoundToPreisDecimal();
                }
                else
                {
                    return (Netto * (1 - (Rabattprozent ?? 0))).RoundToPreisDecimal();
                }
            }
        }

        public decimal? NettoRabattiert => (Netto * (1 - (Rabattprozent ?? 0))).RoundToPreisDecimal();
        public decimal? BruttoRabattiert => (Brutto * (1 - (Rabattprozent ?? 0))).RoundToPreisDecimal();

        #endregion

        #region DeckungsbeitragHandling
        /// <summary>
        /// Margin equals discounted net unit price minus purchase price, times quantity; example:
        /// 10 minus 6 at quantity 3 gives 12. A null purchase price makes the result null.
        /// </summary>
        public decimal? Deckungsbeitrag
        {
            get
            {
                decimal? deckungsbeitrag;

                // In DataNorm mode only the row's own purchase price counts; otherwise a null one
                // falls back to the product's, which costs a data access lookup.
                if (UserSettings.IsDataNormMode)
                {
                    deckungsbeitrag = (NettoRabattiert ?? 0) - Einkaufspreis;
                    return deckungsbeitrag * (Menge ?? 1);
                }
                else
                {
                    deckungsbeitrag = (NettoRabattiert ?? 0) - (Einkaufspreis ?? ProduktMem?.Einkaufspreis);
                    return deckungsbeitrag * (Menge ?? 1);
                }


            }
        }

        /// <summary>
        /// Kept out of JSON so serializing a position never triggers a product lookup; every read
        /// queries ProduktDataAccess again.
        /// </summary>
        [JsonIgnore]
        public Produkt ProduktMem
        {
            get
            {
                if (ProduktID == null)
                {
                    return null;
                }

                return DataAccessLogic.ProduktDataAccess.Get(ProduktID.Value);
            }
        }

        public Produkt ProduktJson { get; set; }

        #endregion

        /// <summary>
        /// Recalculates all derived amounts from the input price, tax fraction, discount fraction
        /// and quantity, then notifies bindings. It returns the same instance so calls can be
        /// chained.
        /// </summary>
        public Position RenewPreise()
        {
            // Berechne die Netto/Brutto/Ust/Rabatt Preise erneut
            if (IstPreisBrutto == true)
            {
                // Gross input traced: Brutto 119, Ustprozent 0.19, Rabattprozent 0.1, Menge 2
                // gives Netto 100, Rabatt 11.9, Ustbetrag 107.1 - 90 = 17.1, gross total 214.2,
                // tax total 34.2, net total 180.
                Netto = (Brutto / (1 + (Ustprozent ?? 0))).RoundToPreisDecimal();
                Rabatt = Brutto * (Rabattprozent ?? 0);
                decimal? tempBrutto = Brutto - Rabatt;
                decimal? tempBruttoWithRabatt = Brutto - Rabatt;
                Ustbetrag = tempBrutto - (tempBruttoWithRabatt / (1 + (Ustprozent ?? 0)));

                RabattGesamtUngerundet = Rabatt * (Menge ?? 1);
                BruttoGesamtUngerundet = (Brutto - Rabatt) * (Menge ?? 1);
                UstGesamtUngerundet = Ustbetrag * (Menge ?? 1);
                NettoGesamtUngerundet = BruttoGesamtUngerundet - UstGesamtUngerundet;

                // Only gross and tax are rounded; net is their difference, so BruttoGesamt always
                // equals NettoGesamt + UstGesamt to the cent.
                RabattGesamt = Helpers.RoundTo2Decimal(RabattGesamtUngerundet ?? 0);
                BruttoGesamt = Helpers.RoundTo2Decimal(BruttoGesamtUngerundet ?? 0);
                UstGesamt = Helpers.RoundTo2Decimal(UstGesamtUngerundet ?? 0);
                NettoGesamt = BruttoGesamt - UstGesamt;
            }
            else
            {
                // Brutto is overwritten from the undiscounted Netto, so any gross price entered
                // earlier is replaced.
                Brutto = (Netto * (1 + (Ustprozent ?? 0))).RoundToPreisDecimal();
                // Net input traced: Netto 100, 0.19, 0.1, Menge 2 gives Brutto 119, Rabatt 10,
                // Ustbetrag 17.1, net total 180, tax total 34.2, gross total 214.2.
                Rabatt = Netto * (Rabattprozent ?? 0);
                Ustbetrag = (Netto - Rabatt) * (Ustprozent ?? 0);

                RabattGesamtUngerundet = Rabatt * (Menge ?? 1);
                NettoGesamtUngerundet = (Netto - Rabatt) * (Menge ?? 1);
                UstGesamtUngerundet = Ustbetrag * (Menge ?? 1);
                BruttoGesamtUngerundet = NettoGesamtUngerundet + UstGesamtUngerundet;

                // Here net and tax are rounded and gross is their sum, keeping the same exact
                // relation from the other side.
                RabattGesamt = Helpers.RoundTo2Decimal(RabattGesamtUngerundet ?? 0);
                NettoGesamt = Helpers.RoundTo2Decimal(NettoGesamtUngerundet ?? 0);
                UstGesamt = Helpers.RoundTo2Decimal(UstGesamtUngerundet ?? 0);
                BruttoGesamt = NettoGesamt + UstGesamt;
            }

            // Runs after the branch so it uses the Netto and Brutto just derived; these two stay
            // unrounded.
            RabattNetto = (Netto * (Rabattprozent ?? 0)) * (Menge ?? 1);
            RabattBrutto = (Brutto * (Rabattprozent ?? 0)) * (Menge ?? 1);
            LastDateChanged = DateTime.Now;
            // Raised once after every field is set, so no listener sees a half-updated row.
            OnPropertyChanged(String.Empty);
            return this;
        }


        /// <summary>
        /// Reads from the cached document list by DokumentID instead of the Dokument navigation
        /// property.
        /// </summary>
        internal Dokument GetDokument()
        {
            return AppData.DokumentList.GetById(DokumentID);
        }

        /// <summary>
        /// Identity is the ID alone: the first check compares references, and any two positions
        /// with the same ID are equal. GetHashCode uses the same ID so sets and dictionaries agree.
        /// </summary>
        public override bool Equals(object pObj)
        {
            var pos = pObj as Position;
            if (this == pos)
            {
                return true;
            }

            if (pos == null)
            {
                return false;
            }

            return (this.ID == pos.ID);
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] String propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Returns the positions in the given list whose HiddenInfo holds a parent marker with this
        /// position's ID; example: "#ST_#STPARID_42" splits into "ST_" and "STPARID_42", and 42 is
        /// parsed and compared. A null list throws.
        /// </summary>
        public List<Position> GetChildrenForStücklistePos(List<Position> pCurrentItemPositionList)
        {
            List<Position> childrenList = new List<Position>();
            foreach (Position pos in pCurrentItemPositionList.Where(x=>x.HiddenInfo != null && x.HiddenInfo.Contains("#STPARID_")).ToList())
            {
                // The leading '#' is cut from the marker because splitting on '#' removes it; two
                // matching segments make SingleOrDefault throw here, outside the try.
                var attributes = pos.HiddenInfo?.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries).SingleOrDefault(x => x.StartsWith("#STPARID_".Substring(1)));
                if (attributes != null)
                {
                    try
                    {
                        // A suffix that is not a valid Int32 is swallowed by the empty catch, so
                        // that position is simply left out.
                        int attId = Int32.Parse(attributes.Replace("#STPARID_".Substring(1), String.Empty));
                        if(this.ID == attId)
                        {
                            childrenList.Add(pos);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return childrenList;
        }

        /// <summary>
        /// Marks parts-list parents; child markers "#STPARID_" do not contain "#ST_", so a child
        /// alone never counts as a parent.
        /// </summary>
        public bool IsStücklisteParent()
        {
            return HiddenInfo != null && HiddenInfo.Contains($"#ST_");
        }
    }
}
