/*
 * Defines the customer and supplier entity that Entity Framework maps, plus read-only properties
 * computed from its fields. Stored columns and the three virtual navigation collections persist,
 * while most computed members carry JsonIgnore so Newtonsoft leaves them out of JSON. Equality and
 * hashing rest on ID alone, and ID is also the key every lookup below filters on. Document,
 * history, attachment and supplier-product properties query the shared AppData lists or the
 * data-access classes on each read, so nothing is cached and every access costs a fresh lookup.
 */
using DevExpress.Utils.Extensions;
using SelteFen.AppDataSettings;
using SelteFen.DAL.ViewItems;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.SubControls;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SelteFen.DAL
{
    /// <summary>
    /// Instances compare and hash by ID, so two separately loaded copies of the same row count as
    /// one in a HashSet or Distinct.
    /// </summary>
    [DebuggerDisplay("{Nummer} {Name} {ID}")]
    public class Kunde : IEquatable<Kunde>
    {
        /// <summary>
        /// Each new instance gets its own empty ReportAdresse here, and JsonIgnore keeps these
        /// three out of serialized output.
        /// </summary>
        [JsonIgnore]
        public ReportAdresse ReAd { get; set; } = new ReportAdresse();
        [JsonIgnore]
        public ReportAdresse LiAd { get; set; } = new ReportAdresse();
        [JsonIgnore]
        public ReportAdresse LiefAd { get; set; } = new ReportAdresse();

        /// <summary>
        /// A freshly built Kunde has empty, non-null collections, so callers can add documents,
        /// products or attachments before saving. The virtual declarations let Entity Framework
        /// override these collections for lazy loading.
        /// </summary>
        public Kunde()
        {
            Dokument = new HashSet<Dokument>();
            Produkte = new HashSet<Produkt>();
            Anhaenge = new HashSet<Anhang>();
        }

        /// <summary>
        /// Key for Equals, GetHashCode and every lookup below. Changing it while the instance sits
        /// in a hash set or dictionary strands it under its old hash.
        /// </summary>
        public int ID { get; set; }
        public DateTime? LastDateChanged { get; set; }
        public string Typ { get; set; }
        public int? Nummer { get; set; }
        public string Anrede { get; set; }
        public string Titel { get; set; }
        public string Vorname { get; set; }
        public string Nachname { get; set; }
        public string Email { get; set; }
        public string Email2 { get; set; }
        public string Homepage { get; set; }
        public string Telefon { get; set; }
        public string Mobil { get; set; }
        public string Fax { get; set; }
        public string Uid { get; set; }
        public decimal? MwstProzent { get; set; }
        public decimal? RabattProzent { get; set; }
        public string Ansprechpartner { get; set; }
        public string AdrStrasse { get; set; }
        public string AdrPlz { get; set; }
        public string AdrOrt { get; set; }
        public string AdrLand { get; set; }
        public string AdrPostfach { get; set; }
        public string LiefStrasse { get; set; }
        public string LiefPlz { get; set; }
        public string LiefOrt { get; set; }
        public string LiefLand { get; set; }
        public string LiefPostfach { get; set; }
        public string Kommentar { get; set; }
        public string Zahlungsbedingungen { get; set; }
        public string Lieferbedingungen { get; set; }
        public string Firma { get; set; }
        /// <summary>
        /// Non-nullable, so a new instance holds DateTime.MinValue until this is set.
        /// </summary>
        public DateTime Registerdatum { get; set; }
        public bool? LiefIstAdr { get; set; }
        public string Name { get; set; } 
        public string Gruppe { get; set; }
        public string Steuernummer { get; set; }
        public string Abteilung { get; set; }
        public string Kundenreferenz { get; set; }
        public string Zahlungsziel { get; set; }
        public string Iban { get; set; }
        public string Bic { get; set; }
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
        public DateTime? Wiedervorlagedatum { get; set; }
        public string Wiedervorlagetext { get; set; }
        public int? Status { get; set; }
        public string Feld6 { get; set; }
        public string Feld7 { get; set; }
        public string DSGVO { get; set; }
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
        public decimal? Zahl6 { get; set; }
        public decimal? Zahl7 { get; set; }
        public decimal? Zahl8 { get; set; }
        public decimal? Zahl9 { get; set; }
        public decimal? Zahl10 { get; set; }
        public DateTime? Datum4 { get; set; }
        public DateTime? Datum5 { get; set; }
        public DateTime? Datum6 { get; set; }
        public bool? KeineUSt { get; set; }
        /// <summary>
        /// Parsed by AnhaengeBinded through AttachmentControl.GetAttachmentsAnhangProperty,
        /// separately from the Anhaenge collection.
        /// </summary>
        public string Anhang { get; set; }
        public int? Newsletter { get; set; }
        public string UstBefreiungText { get; set; }
        public string Kontonummer { get; set; }
        public string LiefName { get; set; }
        public string LiefID { get; set; }
        public string LiefGlobalID { get; set; }
        public string LiefGlobalIDSchema { get; set; }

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
        public string ZfID { get; set; }

        public virtual ICollection<Dokument> Dokument { get; set; }
        public virtual ICollection<Produkt> Produkte { get; set; }
        public virtual ICollection<Anhang> Anhaenge { get; set; }

        #region Methoden nach außen

        /// <summary>
        /// Null gives false and the same reference gives true; otherwise only IDs are compared. Two
        /// unsaved instances that both still have the default ID 0 therefore count as equal.
        /// </summary>
        public bool Equals(Kunde other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return ID.Equals(other.ID);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Requires exactly the same runtime type, so an instance of a derived type returns
            // false here even with a matching ID, while the typed overload checks no type.
            if (obj.GetType() != this.GetType())
                return false;

            return Equals((Kunde)obj);
        }

        /// <summary>
        /// Uses ID only, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
        #endregion Methoden nach außen

        #region Berechnete Props

        [JsonIgnore]
        public string KundenBezeichnung
        {
            get
            {
                // An empty or whitespace Firma switches to the personal name. Example: Vorname
                // "Anna", Nachname "Berg", AdrPlz "1010", AdrOrt "Wien" gives "Anna Berg, 1010
                // Wien" before CleanUp. A null piece concatenates as empty text.
                if (string.IsNullOrWhiteSpace(Firma))
                    return (Vorname + " " + Nachname + ", " + AdrPlz + " " + AdrOrt).CleanUp();

                return (Firma + ", " + AdrPlz + " " + AdrOrt).CleanUp();
            }
        }

        [JsonIgnore]
        public int? Kundennummer => Nummer;

        /// <summary>
        /// The format indexes are swapped, so the label comes first. Nummer 42 with label "Acme,
        /// 1010 Wien" gives "Acme, 1010 Wien, (42) " before CleanUp. A null Nummer leaves the
        /// parentheses empty.
        /// </summary>
        [JsonIgnore]
        public string BezeichnungNummer => string.Format("{1}, ({0}) ", Nummer, KundenBezeichnung).CleanUp();

        [JsonIgnore]
        public string AnredeTitleName => Helpers.FormatAnredeTitelName(Anrede, Vorname, Nachname, Titel);

        /// <summary>
        /// When WhitespaceToNullString yields null, the fallback is AnredeTitleName. FirmaNamePlain
        /// instead falls back to the whole "Vorname Nachname" concatenation, because ?? binds
        /// looser than +.
        /// </summary>
        [JsonIgnore]
        public string FirmaName => Firma.WhitespaceToNullString() ?? AnredeTitleName;

        [JsonIgnore]
        public string FirmaNamePlain => Firma.WhitespaceToNullString() ?? Vorname + " " + Nachname;

        /// <summary>
        /// Both address strings pass fields in the same order; the delivery version reads only the
        /// Lief fields.
        /// </summary>
        [JsonIgnore]
        public string AdresseGesamt => Helpers.FormatAdresse(AdrStrasse, AdrPlz, AdrOrt, AdrPostfach, AdrLand).CleanUp();

        [JsonIgnore]
        public string LiefAdresseGesamt => Helpers.FormatAdresse(LiefStrasse, LiefPlz, LiefOrt, LiefPostfach, LiefLand).CleanUp();

        /// <summary>
        /// Uses the stored Name, not FirmaName. It has no JsonIgnore, so Newtonsoft serializes this
        /// getter-only value.
        /// </summary>
        public string Bezeichnung => string.Format("{0}, ({1})", Name, Nummer).CleanUp();

        /// <summary>
        /// An exact, case-sensitive string comparison. TypText parses case-insensitively, so Typ
        /// "firma" makes IstFirma false yet TypText shows Company.
        /// </summary>
        [JsonIgnore]
        public bool IstPrivat => Typ == KundeTyp.Privat.GetName();

        [JsonIgnore]
        public bool IstFirma => Typ == KundeTyp.Firma.GetName();

        [JsonIgnore]
        public bool IstLieferant => Typ == KundeTyp.Lieferant.GetName();

        /// <summary>
        /// Null or 1 is open, 101 is yellow and 100 is red. Any other value, such as 5, makes all
        /// three false.
        /// </summary>
        [JsonIgnore]
        public bool IsOffen => Status == null || Status == (int)DokumentStatus.Offen;

        /// <summary>Whether the customer's e-invoice data still has to be checked; not stored.</summary>
        [JsonIgnore]
        public bool NeedSchemaTest { get; set; }

        [JsonIgnore]
        public bool IsYellow => Status != null && Status == (int)DokumentStatus.Yellow;

        [JsonIgnore]
        public bool IsRed => Status != null && Status == (int)DokumentStatus.Red;

        [JsonIgnore]
        public string TypText
        {
            get
            {
                try
                {
                    // Starts from the Private text, which is also the result for a null Typ.
                    var s = UserControls.Localization.KundenResource.Private;

                    if (Typ == null) return s;

                    // Any Typ containing "Lieferant" returns supplier before parsing is tried.
                    if (Typ.Contains("Lieferant")) return UserControls.Localization.KundenResource.supplier;

                    // Parses while ignoring case. A numeric string such as "7" can parse to a
                    // value that matches no case, leaving s as Private.
                    var tT = (KundeTyp)Enum.Parse(typeof(KundeTyp), Typ, true);

                    switch (tT)
                    {
                        case KundeTyp.Firma:
                            s = UserControls.Localization.KundenResource.Company;
                            break;
                        case KundeTyp.Privat:
                            s = UserControls.Localization.KundenResource.Private;
                            break;
                        case KundeTyp.Lieferant:
                            s = UserControls.Localization.KundenResource.supplier;
                            break;
                    }

                    return s;
                }
                catch (Exception ex)
                {
                    // Unparsable text such as "xyz" makes Enum.Parse throw; the exception is
                    // logged without a prompt and Company is returned.
                    Common.HandleException(ex, false);

                    return UserControls.Localization.KundenResource.Company;
                }
            }
        }

        [JsonIgnore]
        public string NewsletterText
        {
            get
            {
                // ToString yields the member name, or just the digits when the value matches no
                // defined NewsletterTyp member.
                if (Newsletter != null) return ((NewsletterTyp)Newsletter).ToString();

                return null;
            }
        }

        [JsonIgnore]
        public List<Dokument> DokumentListe
        {
            get
            {
                // Filters the global document list by ID, skips Status 200, sorts newest first and
                // then applies ToVersionFilters, freshly on every get.
                return (AppDataSettings.AppData.DokumentList
                            .Where(pX => pX.KundeID == ID && pX.Status != (int)DokumentStatus.Deleted)
                            .ToList()
                    )
                    .OrderByDescending(x => x.Datum).ToVersionFilters();
            }
        }

        [JsonIgnore]
        public List<KundeUserPassData> KundeUserPassDataList
        {
            get
            {
                // Goes to the data layer on every read.
                return UserPassDataDal.ReadForKunde(ID);
            }
        }

        /// <summary>
        /// Runs the whole KundeHistorie iterator, then sorts by document date descending, then Typ,
        /// then Index.
        /// </summary>
        [JsonIgnore]
        public List<ProduktPositionHistorieViewItem> KundeHistorieList => KundeHistorie.ToList().OrderByDescending(x => x.DokumentDatum).ThenBy(x => x.Typ).ThenBy(x => x.Index).ToList();

        [JsonIgnore]
        public IEnumerable<ProduktPositionHistorieViewItem> KundeHistorie
        {
            get
            {
                // An iterator, so nothing below runs until enumeration, and every enumeration
                // repeats all lookups and the product query.
                var vPositionDict = new List<Position>();

                var vProdIds = new HashSet<int>();

                // The same document filter as DokumentListe, without the date sort.
                var vRechnungFilter = AppDataSettings.AppData.DokumentList.Where(x => x.KundeID == ID && x.Status != (int)DokumentStatus.Deleted).ToVersionFilters();

                if (vRechnungFilter != null)
                    foreach (var vDokument in vRechnungFilter)
                    {
                        var vReferences = AppDataSettings.AppData.PositionDict.GetPositionsToDocument(vDokument.ID)
                                                         .Where(x => x.Status != (int)DokumentStatus.Deleted).ToList();

                        if (vReferences.Count > 0)
                        {
                            vPositionDict.AddRange(vReferences);

                            // The cast only sees non-null IDs because of the preceding Where. The
                            // HashSet makes a product used on many positions load once.
                            vProdIds.AddRange(vReferences.Where(x => x.ProduktID != null).Select(x => (int)x.ProduktID));
                        }
                    }

                var vDictProd = new Dictionary<int, Produkt>();

                // One GetAll call covers all referenced products. With none referenced, the query
                // is skipped and every position gets a null product. ToDictionary throws if GetAll
                // returns two products with the same ID.
                if (vProdIds.Count > 0)
                {
                    vDictProd = ProduktDataAccess.GetAll(pX => vProdIds.Contains(pX.ID), true, false, null, true).ToDictionary(x => x.ID, y => y);
                }

                foreach (var vPosition in vPositionDict)
                {
                    Produkt vProduct = null;

                    // A position without ProduktID, or whose product GetAll did not return, keeps
                    // vProduct null.
                    if (vPosition.ProduktID != null) vDictProd.TryGetValue((int)vPosition.ProduktID, out vProduct);

                    yield return new ProduktPositionHistorieViewItem(vPosition, vPosition.Index, this, vProduct);
                }
            }
        }

        /// <summary>
        /// Plain settable lists that nothing here fills. Dokumente lacks JsonIgnore, so unlike
        /// Positionen it is serialized.
        /// </summary>
        [JsonIgnore]
        public List<ProduktPositionHistorieViewItem> Positionen { get; set; }

        public List<Dokument> Dokumente { get; set; }

        [JsonIgnore]
        public IEnumerable<Produkt> ProduktLieferantenList
        {
            get
            {
                // LoadKundeProdukt runs when the getter is called, but OrderBy is deferred until
                // the result is enumerated.
                return KundeDal.LoadKundeProdukt(this)
                    .OrderBy(x => x.Nummer);
            }
        }

        /// <summary>
        /// Nests three CleanUp calls. Anrede "Herr", Titel "Dr.", Vorname "Jan", Nachname "Hof"
        /// joins to "Herr Dr. Jan Hof".
        /// </summary>
        [JsonIgnore]
        public string AnredeNameTitel => (Anrede + " " + TitelName).CleanUp();

        [JsonIgnore]
        public string TitelName => (Titel + " " + NameText).CleanUp();

        [JsonIgnore]
        public string NameText => (Vorname + " " + Nachname).CleanUp();

        [JsonIgnore]
        public string PersönlicheAnrede
        {
            get
            {
                try
                {
                    // An exact match with the localized Frau text picks the AnredeFrau template,
                    // while Herr only needs to appear inside Anrede. Every template receives
                    // Anrede, Titel, Vorname, Nachname, Firma and Abteilung as {0} to {5}.
                    if (Anrede == AppDataSettings.Localization.AppSettings.Frau)
                        return string.Format(AppSettings.AnredeFrau, Anrede, Titel, Vorname, Nachname, Firma, Abteilung).CleanUp();

                    return Anrede.ToNullString().Contains(AppDataSettings.Localization.AppSettings.Herr)
                        ? string.Format(AppSettings.AnredeMann, Anrede, Titel, Vorname, Nachname, Firma, Abteilung).CleanUp()
                        : string.Format(AppSettings.AnredeDefault, Anrede, Titel, Vorname, Nachname, Firma, Abteilung).CleanUp();
                }
                catch (Exception ex)
                {
                    // A template that breaks string.Format lands here; the error is logged with a
                    // prompt and the default salutation text is returned unformatted.
                    Common.HandleException(ex, true);

                    return AppDataSettings.Localization.AppSettings.AnredeDefault;
                }
            }
        }

        /// <summary>
        /// Unlike DokumentListe, this is deferred, unsorted, keeps Status 200 and applies no
        /// version filtering.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<Dokument> DokumentList => AppDataSettings.AppData.DokumentList.Where(x => x.KundeID == ID);

        [JsonIgnore]
        public List<Anhang> AnhaengeBinded
        {
            get
            {
                var vListReturn = new List<Anhang>();

                // Attachments parsed from the Anhang field and stored attachments are merged and
                // sorted by Name; an attachment present in both appears twice.
                vListReturn.AddRange(AttachmentControl.GetAttachmentsAnhangProperty(Anhang));

                vListReturn.AddRange(AnhaengeList);

                return vListReturn.OrderBy(pX => pX.Name).ToList();
            }
        }

        /// <summary>
        /// Reads from the data layer on each access.
        /// </summary>
        [JsonIgnore]
        public List<Anhang> AnhaengeList => AnhangDal.ReadKundeAnhang(ID).OrderBy(x => x.Name).ToList();
        #endregion
    }
}
