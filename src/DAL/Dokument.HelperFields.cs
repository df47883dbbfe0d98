/*
 * Extends the Dokument entity with computed, display and transfer members. Customer labels,
 * addresses, totals and the open amount are recomputed on every read from stored fields, AppData
 * lookups and AppSettings. Most nullable decimals here are plain slots for report values and are
 * excluded from JSON. The print, lock, PDF and e-mail dates come from GetDatumFromHistorie, and
 * any exception becomes null. Equality and hashing use only ID. Export and import work as a pair:
 * SetJsonPropertiesForExport copies the looked-up positions, customer, texts and bookings into the
 * Json fields, and SetJsonPropertiesAfterImportAndCalc moves them back and runs the calculations.
 */
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Reports;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace SelteFen.DAL
{
    public partial class Dokument : IEquatable<Dokument>
    {
        #region Hilfsfelder

        /// <summary>
        /// Casts the stored nullable int Typ to the enum, and a null Typ maps to DokumentTyp.Alle.
        /// </summary>
        [JsonIgnore]
        public DokumentTyp DokumentTyp => Typ.HasValue ? (DokumentTyp)Typ.Value : DokumentTyp.Alle;

        /// <summary>
        /// Builds a new list on each read from AppData.PositionDict, sorted by Index, so adding or
        /// removing entries on the result does not change the stored set.
        /// </summary>
        [JsonIgnore]
        public List<Position> PositionList => AppData.PositionDict.GetPositionsToDocument(ID).OrderBy(pX => pX.Index).ToList();

        /// <summary>
        /// wird nur benütigt zum exportieren
        /// </summary>
        public List<Position> PositionsJson { get; set; }

        [JsonIgnore]
        public decimal? GesamtRabattBetrag { get; set; }

        [JsonIgnore]
        public decimal? GesamtUst { get; set; }

        /// <summary>
        /// ist für die Dokumentanzeige im Backstage, um nach ostatus und kundenorden zu sortieren
        /// </summary>
        public int SortId { get; set; }

        /// <summary>
        /// kombiniert Firma, Vorname und Nachname zu einer Bezeichnung
        /// </summary>
        public string KundenBezeichnung => string.IsNullOrWhiteSpace(Firma) ? $"{Nachname} {Vorname}".CleanUp() : $"{Firma}".CleanUp();

        /// <summary>
        /// Null when KundeMem finds no customer; it has no JsonIgnore, so it is written on export.
        /// </summary>
        public int? Kundennummer => KundeMem?.Nummer;

        public string KundeName => KundeMem?.Name;

        /// <summary>
        /// Looked up from AppData.KundeList by KundeID on every access and excluded from JSON; the
        /// customer travels through KundeJson instead.
        /// </summary>
        [JsonIgnore]
        public Kunde KundeMem => AppData.KundeList.GetById(KundeID);

        public Kunde KundeJson { get; set; }

        /// <summary>
        /// Kunde Adressfelder kombiniert
        /// </summary>
        public string AdresseGesamt => Helpers.FormatAdresse(AdrStrasse, AdrPlz, AdrOrt, AdrPostfach, AdrLand);

        /// <summary>
        /// Lieferadresse Adressfelder kombiniert
        /// </summary>
        public string LiefAdresseGesamt => Helpers.FormatAdresse(LiefStrasse, LiefPlz, LiefOrt, LiefPostfach, LiefLand);

        /// <summary>
        /// zu verwenden im Reportdesigner
        /// </summary>
        public string AnredeTitleName => Helpers.FormatAnredeTitelName(Anrede, Vorname, Nachname, Titel);

        /// <summary>
        /// kombiniert Firma, Vorname und Nachname zu einer Bezeichnung,
        /// zu verwenden im Reportdesigner
        /// </summary>
        public string FirmaName => Firma.WhitespaceToNullString() ?? AnredeTitleName;

        /// <summary>
        /// liest das Druckdatum aus der History
        /// </summary>
        [JsonIgnore]
        public DateTime? Gedruckt
        {
            // Reads the history on every access; an exception goes to Common.HandleException and
            // the getter returns null, so a failing lookup shows as no date.
            get
            {
                try
                {
                    var ergebnis = GetDatumFromHistorie(Constants.Druck);
                    return ergebnis;
                }
                catch (Exception ex)
                {
                    Common.HandleException(ex, true);
                    return null;
                }
            }
        }

        /// <summary>
        /// liest das Sperrdatum aus der History
        /// </summary>
        [JsonIgnore]
        public DateTime? GoBGeperrt
        {
            // Same pattern as Gedruckt, keyed by Constants.GoBGesperrt.
            get
            {
                try
                {
                    var ergebnis = GetDatumFromHistorie(Constants.GoBGesperrt);
                    return ergebnis;
                }
                catch (Exception ex)
                {
                    Common.HandleException(ex, true);
                    return null;
                }
            }
        }

        /// <summary>
        /// liest das PDF-Erstelldatum aus der History
        /// </summary>
        [JsonIgnore]
        public DateTime? PdfErstellt
        {
            // Same pattern, keyed by the literal "PDF" rather than a constant.
            get
            {
                try
                {
                    var ergebnis = GetDatumFromHistorie("PDF");
                    return ergebnis;
                }
                catch (Exception ex)
                {
                    Common.HandleException(ex, true);
                    return null;
                }
            }
        }

        /// <summary>
        /// liest das Emaildatum aus der History
        /// </summary>
        [JsonIgnore]
        public DateTime? EmailVersandt
        {
            // Same pattern, keyed by the literal "Email".
            get
            {
                try
                {
                    var ergebnis = GetDatumFromHistorie("Email");
                    return ergebnis;
                }
                catch (Exception ex)
                {
                    Common.HandleException(ex, true);
                    return null;
                }
            }
        }

        /// <summary>
        /// Loaded through UserPassDataDal on each read with no caching, so repeated bindings repeat
        /// the load.
        /// </summary>
        [JsonIgnore]
        public UserPassData UserPassData => UserPassDataDal.LoadUserPassData(ID);

        #endregion Hilfsfelder

        #region umsetzungsHilfsfelder

        [JsonIgnore]
        public List<UStItem> UStItemList { get; set; }

        [JsonIgnore]
        public decimal? ArtikelBrutto { get; set; }

        [JsonIgnore]
        public decimal? ArtikelNetto { get; set; }

        [JsonIgnore]
        public decimal? ArtikelUst { get; set; }

        [JsonIgnore]
        public decimal? IstLohnBrutto { get; set; }

        [JsonIgnore]
        public decimal? IstLohnNetto { get; set; }

        [JsonIgnore]
        public decimal? IstLohnUst { get; set; }

        /// <summary>
        /// The only value in this group without JsonIgnore, so it is the only one written to and
        /// read from JSON.
        /// </summary>
        public decimal? RabattBrutto { get; set; }

        [JsonIgnore]
        public decimal? RabattNetto { get; set; }

        [JsonIgnore]
        public decimal? RabattUst { get; set; }

        [JsonIgnore]
        public decimal? DokumentRabattBrutto { get; set; }

        [JsonIgnore]
        public decimal? DokumentRabattNetto { get; set; }

        [JsonIgnore]
        public decimal? DokumentRabattUst { get; set; }

        [JsonIgnore]
        public decimal? ArtikelRabattBrutto { get; set; }

        [JsonIgnore]
        public decimal? ArtikelRabattNetto { get; set; }

        [JsonIgnore]
        public decimal? ArtikelRabattUst { get; set; }

        [JsonIgnore]
        public decimal? ArtikelRabatt { get; set; }

        [JsonIgnore]
        public decimal? RabattProzentBetragBrutto { get; set; }

        [JsonIgnore]
        public decimal? RabattProzentBetragNetto { get; set; }

        [JsonIgnore]
        public decimal? RabattProzentBetragUst { get; set; }

        [JsonIgnore]
        public decimal? RabattProzentBetrag2Brutto { get; set; }

        [JsonIgnore]
        public decimal? RabattProzentBetrag2Netto { get; set; }

        [JsonIgnore]
        public decimal? RabattProzentBetrag2Ust { get; set; }

        [JsonIgnore]
        public decimal? RabattFixBetragBrutto { get; set; }

        [JsonIgnore]
        public decimal? RabattFixBetragNetto { get; set; }

        [JsonIgnore]
        public decimal? RabattFixBetragUst { get; set; }

        [JsonIgnore]
        public decimal? RabattFixBetrag2Brutto { get; set; }

        [JsonIgnore]
        public decimal? RabattFixBetrag2Netto { get; set; }

        [JsonIgnore]
        public decimal? RabattFixBetrag2Ust { get; set; }

        /// <summary>
        /// Berechnung der Rabattwerte RabattBetrag für die Reportvariablen
        /// Alias für ArtikelRabattNetto
        /// </summary>
        [JsonIgnore]
        public decimal? ArtikelRabattBetrag => ArtikelRabattNetto;

        /// <summary>
        /// Alias für ArtikelRabattNetto
        /// </summary>
        [JsonIgnore]
        public decimal? ArtikelRabattBetragNetto => ArtikelRabattNetto;

        /// <summary>
        /// Alias für ArtikelRabattBrutto
        /// </summary>
        [JsonIgnore]
        public decimal? ArtikelRabattBetragBrutto => ArtikelRabattBrutto;

        /// <summary>
        /// Private, and excluded from JSON both by the attribute and because Newtonsoft skips
        /// non-public members by default.
        /// </summary>
        [JsonIgnore]
        private decimal? RabattProzent { get; set; }

        [JsonIgnore]
        private decimal? RabattProzent2 { get; set; }

        [JsonIgnore]
        public decimal? Deckungsbeitrag { get; set; }

        /// <summary>
        /// Returns the gross total minus Offen, with special cases chosen by Status. For example, a
        /// gross of 100.00 with Offen 40.00 gives 60.00, which is then rounded if RappenRundung is
        /// enabled.
        /// </summary>
        [JsonIgnore]
        public decimal? OffenerBetrag
            {
                get
                {
                    // For Status 4 or 14 the amount is always zero, whatever the totals are.
                    if (Status is (int)DokumentStatus.Bezahlt or (int)DokumentStatus.GesperrtBezahlt)
                    {
                        return new decimal?(0m);
                    }

                    // For Status 6 or 16 with a negative gross, the difference is returned without
                    // the optional rounding.
                    if ((Status is (int)DokumentStatus.Storniert or (int)DokumentStatus.GesperrtStorniert)
                        && GesamtPreisBrutto.GetValueOrDefault(0m) < 0m)
                    {
                        return GesamtPreisBrutto.GetValueOrDefault(0m) - Offen.GetValueOrDefault(0m);
                    }
                    // Null gross or Offen count as zero. GesamtPreisBrutto is already rounded when
                    // the setting is on, so the difference is rounded a second time.
                    var zahlwert = GesamtPreisBrutto.GetValueOrDefault(0m) - Offen.GetValueOrDefault(0m);

                    return AppSettings.RappenRundung ? Helpers.RappenRundung(zahlwert) : zahlwert;
                }
            }

        [JsonIgnore]
        public decimal? NettoAbschlagBetragCalc { get; set; }

        /// <summary>
        /// The same difference as OffenerBetrag but with no status cases and no rounding, so the
        /// two can differ for the same document.
        /// </summary>
        [JsonIgnore]
        public decimal? OffeneSumme
            {
                get
                {
                    var zahlwert = GesamtPreisBrutto.GetValueOrDefault(0m) - Offen.GetValueOrDefault(0m);

                    return zahlwert;
                }
            }

        /// <summary>
        /// Rounds Brutto to two decimals first, then applies RappenRundung only when AppSettings
        /// enables it.
        /// </summary>
        [JsonIgnore]
        public decimal? GesamtPreisBrutto => AppSettings.RappenRundung ? Helpers.RappenRundung(Helpers.RoundTo2Decimal(Brutto)) : Helpers.RoundTo2Decimal(Brutto);

        /// <summary>
        /// Only rounded to two decimals; the RappenRundung setting never applies to net.
        /// </summary>
        [JsonIgnore]
        public decimal? GesamtPreisNetto => Helpers.RoundTo2Decimal(Netto);

        [JsonIgnore]
        public int? ZahlungsverzugTage { get; set; }

        /// <summary>
        /// Never null, because a null gross total becomes 0.
        /// </summary>
        [JsonIgnore]
        public decimal? Betrag => GesamtPreisBrutto.GetValueOrDefault(0m);

        /// <summary>
        /// gibt eine gegebenenfalls lesbare Liste der Buchungen dieser Dokuments aus
        /// 
        /// Alias für Buchung
        /// </summary>
        [JsonIgnore]
        public ICollection<Buchung> Buchungen => Buchung;

        /// <summary>
        /// leere Liste beim einlesen von Json
        /// enthält die Buchung
        /// 
        /// wird von CalcZahlungen genutzt
        /// </summary>
        public List<Buchung> BuchungenJson { get; set; }

        /// <summary>
        /// True as soon as DatevDokID holds any non-whitespace text.
        /// </summary>
        public bool DatevUploaded => !string.IsNullOrWhiteSpace(DatevDokID);

        #region Anzeigefelder im Reportdesigner

        /// <summary>
        /// wird von OffenePostenListe genutzt
        /// wird in der Offene Posten Liste auf GesamtPreisBrutto gesetzt
        /// wird für den OffenePostenReport.FillReport benotigt
        /// 
        /// Summe aus GesamtPreisBrutto bzw. Brutto von vorherigen Rechnungen,
        /// kein Bezug zu den eigentlichen Buchungen.Wird bei Dokument.Calc gesetzt
        /// 
        /// RK = Rückkommend
        /// </summary>
        [JsonIgnore]
        public decimal? SaldoRK { get; set; }

        /// <summary>
        /// Null if either SaldoRK or Brutto is null. Otherwise it removes this document's gross
        /// from the running balance; for example, SaldoRK 500 and Brutto 120 give 380.
        /// </summary>
        [JsonIgnore]
        public decimal? SaldoRKStart => SaldoRK is null || Brutto is null ? null : SaldoRK - Brutto;


        /// <summary>
        /// Gesamtsumme bisher gezahlter Be­trag in Form vor­he­ri­ger An­zah­lun­gen
        /// </summary>
        [JsonIgnore]
        public decimal? TotalPrepaidAmount { get; set; }

        /// <summary>
        /// Offene Beträge, die noch gezahlt werden müssen. Bezieht sich auf vor­an­ge­gan­ge­ne Zah­lun­gen
        /// </summary>
        [JsonIgnore]
        public decimal? DuePayableAmount { get; set; }
        

        #endregion Anzeigefelder im Reportdesigner

        #endregion umsetzungsHilfsfelder


        /// <summary>
        /// Two instances are equal whenever their IDs match, even if every other field differs.
        /// </summary>
        public bool Equals(Dokument other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return ID.Equals(other.ID);
        }
        
        /// <summary>
        /// The exact runtime type must match, so an instance of a derived type never equals a
        /// Dokument through this overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((Dokument)obj);
        }
        
        /// <summary>
        /// Hashes only ID, consistent with Equals; a document's ID must not change while it sits in
        /// a hash-based collection.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// füllt die Jsnolistenfelder
        /// </summary>
        public void SetJsonPropertiesForExport()
        {
            // Reads PositionList once and uses the same list both to attach ProduktJson and as
            // PositionsJson, so every exported position carries its product.
            var liste = PositionList;
            foreach (var pos in liste)
            {
                pos.ProduktJson = pos.ProduktMem;
            }
            PositionsJson = liste;
            KundeJson = KundeMem;
            // Only the text values are exported; a missing text record leaves the Json field null.
            KopftextJson = KopftextMem?.TextVal;
            HaupttextJson = HaupttextMem?.TextVal;
            ExtratextJson = ExtratextMem?.TextVal;
            SchlusstextJson = SchlusstextMem?.TextVal;
            // Null when GetBuchungen returns null; otherwise the bookings are copied into a list
            // for serialization.
            BuchungenJson = GetBuchungen()?.ToList();
        }

        /// <summary>
        /// Runs after deserialization. It hands PositionsJson to Position and clears the four text
        /// IDs. It then calls Init, Calc(true) and CalcUStItemList(false), and finally
        /// CalcZahlungen with the bookings read from JSON.
        /// </summary>
        public void SetJsonPropertiesAfterImportAndCalc()
        {
            Position = PositionsJson;
            KopftextID = null;
            SchlusstextID = null;
            ExtratextID = null;
            HaupttextID = null;
            Init();
            Calc(true);
            CalcUStItemList(false);
            CalcZahlungen(BuchungenJson);
        }
    }
}
