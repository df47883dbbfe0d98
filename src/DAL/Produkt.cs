/*
 * Holds an Entity Framework entity for an article, together with derived views that are computed
 * on each read and kept out of JSON. Stored columns and navigation collections carry the persisted
 * data. The computed properties draw on application-wide caches and DAL helpers: ProduktHistorie
 * filters every cached position down to this article and wraps the ones whose document passes its
 * checks, and ProduktHistorieList sorts that stream. Price properties combine Nettopreis and Ust
 * with application settings. Equality and hashing rest on ID alone.
 */
using SelteFen.AppDataSettings;
using SelteFen.SubControls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SelteFen.DAL
{
    [DebuggerDisplay("{Nummer} {Name} {ID}")]
    public class Produkt : IEquatable<Produkt>
    {
        #region Init
        /// <summary>
        /// Starts every navigation collection as an empty HashSet, so a new article can receive
        /// positions, suppliers, keys and attachments before anything is loaded, without null
        /// checks.
        /// </summary>
        public Produkt()
        {
            Position = new HashSet<Position>();
            Lieferanten = new HashSet<Kunde>();
            LicenseKeys = new HashSet<LicenseKey>();
            Anhaenge = new HashSet<Anhang>();

        }
        #endregion

        #region Variablen (private)
        #endregion

        #region Variablen (Datenbank)
        public int ID { get; set; }
        public Nullable<DateTime> LastDateChanged { get; set; }
        public Nullable<int> Nummer { get; set; }
        public string Name { get; set; }
        public string Kategorie { get; set; }
        public string Gruppe { get; set; }
        public string Einheit { get; set; }
        public Nullable<decimal> Nettopreis { get; set; }
        public Nullable<decimal> Ust { get; set; }
        public string Barcode { get; set; }
        public Nullable<decimal> Minimalpreis { get; set; }
        public Nullable<decimal> Maximalpreis { get; set; }
        public Nullable<decimal> Einkaufspreis { get; set; }
        public Nullable<decimal> Maximalerrabatt { get; set; }
        public Nullable<bool> Gesperrt { get; set; }
        public Nullable<bool> Lager { get; set; }
        public Nullable<decimal> Bestand { get; set; }
        public Nullable<decimal> Minimalbestand { get; set; }
        public Nullable<decimal> Maximalbestand { get; set; }
        public string Beschreibung { get; set; }
        public string Kommentar { get; set; }
        public byte[] Bild { get; set; }
        public DateTime Registerdatum { get; set; }
        public Nullable<decimal> Fee { get; set; }
        public string Artikelnummer { get; set; }
        public string StueckListe { get; set; }
        public string Anhang { get; set; }
        public string Staffelpreise { get; set; }
        public string Feld1 { get; set; }
        public string Feld2 { get; set; }
        public string Feld3 { get; set; }
        public string Feld4 { get; set; }
        public string Feld5 { get; set; }
        public Nullable<decimal> Zahl1 { get; set; }
        public Nullable<decimal> Zahl2 { get; set; }
        public Nullable<decimal> Zahl3 { get; set; }
        public Nullable<decimal> Zahl4 { get; set; }
        public Nullable<decimal> Zahl5 { get; set; }
        public Nullable<DateTime> Datum1 { get; set; }
        public Nullable<DateTime> Datum2 { get; set; }
        public Nullable<DateTime> Datum3 { get; set; }
        public Nullable<int> Status { get; set; }
        public string Feld6 { get; set; }
        public string Feld7 { get; set; }
        public string Feld8 { get; set; }
        public string ASIN { get; set; }
        public Nullable<decimal> Preiseinheit { get; set; }
        public Nullable<bool> IstLohn { get; set; }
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
        public Nullable<decimal> Zahl6 { get; set; }
        public Nullable<decimal> Zahl7 { get; set; }
        public Nullable<decimal> Zahl8 { get; set; }
        public Nullable<decimal> Zahl9 { get; set; }
        public Nullable<decimal> Zahl10 { get; set; }
        public Nullable<DateTime> Datum4 { get; set; }
        public Nullable<DateTime> Datum5 { get; set; }
        public Nullable<DateTime> Datum6 { get; set; }
        public Nullable<int> RtfTextID { get; set; }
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
        public Nullable<DateTime> ZfDatum1 { get; set; }
        public Nullable<DateTime> ZfDatum2 { get; set; }
        public Nullable<DateTime> ZfDatum3 { get; set; }
        public Nullable<decimal> ZfZahl1 { get; set; }
        public Nullable<decimal> ZfZahl2 { get; set; }
        public Nullable<decimal> ZfZahl3 { get; set; }
        public string GlobalID { get; set; }
        public string GlobalIDSchema { get; set; }
        #endregion

        #region Variablen (Datenbank referenzierte Liste)
		public virtual ICollection<Position> Position { get; set; }
		public virtual ICollection<Kunde> Lieferanten { get; set; }
        public virtual ICollection<LicenseKey> LicenseKeys { get; set; }
        public virtual Text RtfText { get; set; }
        public virtual ICollection<Anhang> Anhaenge { get; set; }

        #endregion

        #region Eigenschaften (public)

        /// <summary>
        /// With Name "Hammer" and Nummer 12 this yields "Hammer, (12)"; a null Nummer leaves empty
        /// parentheses, "Hammer, ()".
        /// </summary>
        [JsonIgnore] public string Bezeichnung => $"{Name}, ({Nummer})";

        public override string ToString()
        {
            return Bezeichnung;
        }

        /// <summary>
        /// Sorts newest document date first, then by document type within a date, then by position
        /// index; every read re-runs the full scan in ProduktHistorie.
        /// </summary>
        [JsonIgnore] public List<ViewItems.KundePositionHistorieViewItem> ProduktHistorieList
        {
            get
            {
                return ProduktHistorie
                    .OrderByDescending(x => x.Dokument.Datum)
                    .ThenBy(x => x.Dokument.Typ)
                    .ThenBy(x => x.Position.Index)
                    .ToList();
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the cache has nothing for this ID, so
        /// callers must check. Otherwise keys are sorted newest Datum first, then by AlreadyUsed
        /// ascending.
        /// </summary>
        [JsonIgnore] public List<LicenseKey> LicensesList
        {
            get
            {
                var licenseKeyList = AppData.LicenseKeyList.Get(ID);

                if (licenseKeyList == null) return null;
                return licenseKeyList
                    .OrderByDescending(x => x.Datum)
                    .ThenBy(x => x.AlreadyUsed)
                    .ToList();
            }
        }



        /// <summary>
        /// Two instances with the same ID are equal, so distinct new articles that both still have
        /// ID 0 compare as equal.
        /// </summary>
        public bool Equals(Produkt other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return ID.Equals(other.ID);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The runtime types must match exactly, so an instance of a derived type never equals
            // a base instance, even with the same ID.
            if (obj.GetType() != GetType()) return false;
            return Equals((Produkt)obj);
        }

        /// <summary>
        /// The hash comes only from ID, so changing ID after adding the article to a hashed
        /// collection makes it unreachable there.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// Loaded afresh through ProduktDal on every access and ordered by customer Nummer.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<Kunde> ProduktKundenList => ProduktDal.LoadProduktKunden(this).OrderBy(x => x.Nummer);

        /// <summary>
        /// Lifted arithmetic makes this null when either Nettopreis or Ust is null; Ust acts as a
        /// fraction, so 100 net with Ust 0.19 gives 119.
        /// </summary>
        [JsonIgnore] public decimal? Bruttopreis => Nettopreis * (1 + Ust);

        /// <summary>
        /// Null only when Nettopreis is null. Otherwise it picks the gross or net value by setting
        /// and rounds to NachkommastellenPreis digits, using Math.Round's default to-even rule:
        /// 2.345 becomes 2.34. With gross selected and Ust null, Bruttopreis falls back to the net
        /// value.
        /// </summary>
        [JsonIgnore] public decimal? Preis => 
            Nettopreis != null ? 
            Math.Round(AppSettings.PreiseSindBrutto ? Bruttopreis ?? Nettopreis ?? 0 : Nettopreis ?? 0, AppSettings.NachkommastellenPreis) : 
            (decimal?)(default);

        /// <summary>
        /// Any non-whitespace content in StueckListe counts; the contents are not parsed here.
        /// </summary>
        public bool IsStücklisteProdukt()
        {
            if (string.IsNullOrWhiteSpace(StueckListe)) return false;
            return true;
        }

        /// <summary>
        /// Merges attachments parsed from the Anhang string with those read through AnhangDal, then
        /// sorts by name. Entries present in both sources are not de-duplicated, and both sources
        /// are read again on every access.
        /// </summary>
        [JsonIgnore] public List<Anhang> AnhaengeBinded {
            get
            {
                var list = new List<Anhang>();

                list.AddRange(AttachmentControl.GetAttachmentsAnhangProperty(Anhang));
                list.AddRange(AnhaengeList);

                return list.OrderBy(pX => pX.Name).ToList();
            }
        }

        /// <summary>
        /// Reads through AnhangDal by ID on each access rather than using the Anhaenge navigation
        /// collection.
        /// </summary>
        [JsonIgnore] public List<Anhang> AnhaengeList => AnhangDal.ReadProdAnhang(ID).OrderBy(x => x.Name).ToList();

        /// <summary>
        /// Used as a method group in the Where filter below; it matches positions by ProduktID
        /// only.
        /// </summary>
        private bool IsPositionOfProdukt(Position x) => x.ProduktID == ID;

        /// <summary>
        /// An iterator, so nothing runs until enumeration, and each enumeration repeats the whole
        /// scan.
        /// </summary>
        [JsonIgnore] public IEnumerable<ViewItems.KundePositionHistorieViewItem> ProduktHistorie
        {
            get
            {
                // Scans every cached position, so the cost grows with the total number of
                // positions, not just this article's.
                var positionList = AppData.PositionDict.GetAll().Where(IsPositionOfProdukt);

                foreach (var item in positionList)
                {
                    var dokument = item.GetDokument();
                    // Skips positions whose document is missing, whose Status is not 200, or that
                    // DokumentCanShowByVersion rejects.
                    if (dokument == null || dokument.Status != (int)Konfig.DokumentStatus.Deleted || !dokument.DokumentCanShowByVersion()) continue;

                    yield return new ViewItems.KundePositionHistorieViewItem(dokument, item, this);
                }
            }
        }

        #endregion
        #region Funktionen (Interface)


        #endregion

    }

}
