/*
 * Holds one Entity Framework booking row along with in-memory-only values: VAT amount, VAT code,
 * branch, customer label and service date. The booking is filled either from another booking or
 * from a document, and the document path picks accounts from AppSettings by document type.
 * Computed properties derive the gross amount, a sign-adjusted gross for pivot reports, calendar
 * parts of Datum and localized kind labels taken from static resource strings. Equality and
 * hashing use only ID, so two unsaved bookings that both keep the default ID 0 compare equal.
 */
using System;
using SelteFen.Konfig;
using SelteFen.AppDataSettings;
using SelteFen.UserControls.Localization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Linq;


namespace SelteFen.DAL
{
    /// <summary>
    /// The debugger evaluates every member named here, including the computed Brutto and TypText,
    /// whenever it displays an instance.
    /// </summary>
    [DebuggerDisplay("ID:{ID} Nummer:{Nummer} {Brutto} {TypText} {Datum} {Konto} {GKonto} {Text} ")]
    public class Buchung : IEquatable<Buchung>
    {
        #region "DB Felder"

        /// <summary>
        /// ID is the only value Equals and GetHashCode look at.
        /// </summary>
        public int ID { get; set; }
        public DateTime? LastDateChanged { get; set; }
        public int? DokumentID { get; set; }
       
        /// <summary>
        /// Holds a BuchungTyp value as a nullable int; null is labelled as a generic booking by
        /// both TypText and TypTextEA.
        /// </summary>
        public int? Typ { get; set; } 
        public int? Nummer { get; set; } 
        /// <summary>
        /// When built from a document this holds the ratio of VAT to net, while the VAT amount
        /// itself goes to UstBetrag.
        /// </summary>
        public decimal? Ust { get; set; }
        public decimal? Netto { get; set; } 
        public string Text { get; set; }
        public string Konto { get; set; }
        public string GKonto { get; set; }
        public DateTime? Datum { get; set; } 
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
        public string Beleg { get; set; }
        public string Kommentar { get; set; } 
        public DateTime? BelegDatum { get; set; } 
        public int? Status { get; set; }
        public string Feld6 { get; set; }
        public string Feld7 { get; set; }
        public string Feld8 { get; set; }
        public string UstCodeStatus { get; set; }
        public string UstLand { get; set; }
        public string Historie { get; set; }
        public string DatevDokID { get; set; }


        #endregion "DB Felder"

        #region Navigationsproperties

        /// <summary>
        /// Virtual, so Entity Framework can override these in proxy subclasses for lazy loading.
        /// </summary>
        public virtual Dokument Dokument { get; set; }
        public virtual Anhang Anhang { get; set; }

        #endregion Navigationsproperties

        public Buchung()
        {
        }

        /// <summary>
        /// The copy keeps the source ID, so it equals the source under Equals. Nummer, Status,
        /// Historie, UstCodeStatus, Gewinn and OriginalBuchungId are not copied, and
        /// LastDateChanged is reset to now.
        /// </summary>
        public Buchung(Buchung pSource)
        {
            this.ID = pSource.ID;
            this.DokumentID = pSource.DokumentID;
            this.Typ = pSource.Typ;
            this.Beleg = pSource.Beleg;
            this.BelegDatum = pSource.BelegDatum;
            this.Datum = pSource.Datum;
            this.Konto = pSource.Konto;
            this.GKonto = pSource.GKonto;
            this.Netto = pSource.Netto;
            this.Ust = pSource.Ust;
            this.Text = pSource.Text;
            this.Kommentar = pSource.Kommentar;
            this.UstLand = pSource.UstLand;
            this.UstCode = pSource.UstCode;
            this.UstBetrag = pSource.UstBetrag;
            this.Filiale = pSource.Filiale;
            this.DatevDokID = pSource.DatevDokID;

            // Uid reads and writes Feld4, so this line and the Feld4 line below store the same
            // value.
            this.Uid = pSource.Uid;
            this.Feld1 = pSource.Feld1;
            this.Feld2 = pSource.Feld2;
            this.Feld3 = pSource.Feld3;
            this.Feld4 = pSource.Feld4;
            this.Feld5 = pSource.Feld5;
            this.Feld6 = pSource.Feld6;
            this.Feld7 = pSource.Feld7;
            this.Feld8 = pSource.Feld8;
            this.Zahl1 = pSource.Zahl1;
            this.Zahl2 = pSource.Zahl2;
            this.Zahl3 = pSource.Zahl3;
            this.Zahl4 = pSource.Zahl4;
            this.Zahl5 = pSource.Zahl5;
            this.Datum1 = pSource.Datum1;
            this.Datum2 = pSource.Datum2;
            this.Datum3 = pSource.Datum3;
            this.LastDateChanged = DateTime.Now;
            // Falls back to the source's Datum when the source has no service date.
            this.Leistungsdatum = pSource.Leistungsdatum ?? pSource.Datum;

        }

        /// <summary>
        /// Both ID and DokumentID take the document's ID. Documents of type 5 become a Gutschrift
        /// against the credit-note accounts, and every other type becomes a Forderung against open
        /// receivables.
        /// </summary>
        public Buchung(Dokument pSource)
        {
            this.ID = pSource.ID;
            this.Nummer = pSource.Nummer;
            this.Datum = pSource.Datum;
            this.Uid = pSource.Uid;
            this.KundeBezeichnung = pSource.KundenBezeichnung;
            this.Leistungsdatum = pSource.Leistungsdatum ?? pSource.Datum;

            if (pSource.Typ == (int)DokumentTyp.Gutschrift)
            {
                this.Konto = AppSettings.KontenplanGutschrift;
                this.GKonto = AppSettings.KontenplanVerbindlichkeitGutschrift;
                this.Typ = (int)BuchungTyp.Gutschrift;
            }
            else
            {
                this.Konto = AppSettings.KontenplanOffeneForderung;
                // Takes the first configured revenue account; an empty list leaves GKonto null.
                this.GKonto = AppSettings.KontenplanErtragskontoList.FirstOrDefault();
                this.Typ = (int)BuchungTyp.Forderung;
            }
            // Name, customer label and subject are joined with spaces and a dash before CleanUp is
            // applied to the whole string.
            this.Text = $"{pSource.Name} { pSource.KundenBezeichnung} - {pSource.Betreff}".CleanUp();
            this.Netto = pSource.GesamtPreisNetto;
            // For a net total of 100 and a VAT total of 19, the quotient stored is 0.19.
            this.Ust = Helpers.Divide(pSource.GesamtUst, pSource.GesamtPreisNetto, pSource.GesamtUst);
            this.UstBetrag = pSource.GesamtUst;
            this.Beleg = pSource.Name;
            // Unlike the Leistungsdatum property set above, BelegDatum has no fallback to Datum
            // and may stay null.
            this.BelegDatum = pSource.Leistungsdatum;
            this.DokumentID = pSource.ID;
            this.Uid = pSource.Uid;
            this.DatevDokID = pSource.DatevDokID;
            // BelegDateiname is stored in Feld5.
            this.BelegDateiname = pSource.Name;
        }

        /// <summary>
        /// The booking of one VAT rate of the document: that rate's net and VAT amount, and for an
        /// invoice the revenue account for that rate (FindErtragskontoByUst).
        /// </summary>
        public Buchung(Dokument pSource, Reports.UStItem pUstItem) : this(pSource)
        {
            this.Netto = ((decimal?)pUstItem.Netto).RoundTo2Decimal();
            this.Ust = pUstItem.Prozent;
            this.UstBetrag = ((decimal?)pUstItem.Betrag).RoundTo2Decimal();
            if (pSource.Typ != 5)
                this.GKonto = FindErtragskontoByUst(pUstItem.Prozent, pSource.AdrLand);
        }

        /// <summary>
        /// The revenue account for a VAT rate as the expense screen's FindKontoByUst picks it: a zero
        /// rate for another country takes the EU or foreign 0 % account naming that country, else
        /// the first of them; any other rate the first revenue account whose name holds the rate
        /// ("19,00%", "19,0%", "19%", then without the sign), else the first revenue account.
        /// </summary>
        public static string FindErtragskontoByUst(decimal pUstProzent, string pLand)
        {
            var vKonten = AppSettings.KontenplanErtragskontoList;
            if (pUstProzent == 0 && !string.IsNullOrWhiteSpace(pLand) && pLand != AppSettings.MandantLand)
            {
                vKonten = AppSettingsListBoxes.EuLand.Contains(pLand) ? AppSettings.KontenplanErtragskontoEu0ProzentList : AppSettings.KontenplanErtragskontoAusland0ProzentList;
                return vKonten.FirstOrDefault(x => x.ToLower().Contains(pLand.ToLower())) ?? vKonten.FirstOrDefault();
            }

            var vTexte = new[] { "p2", "p1", "p0" }.Select(x => pUstProzent.ToNullString(x).Replace(" ", "")).ToList();
            return vTexte.Concat(vTexte.Select(x => x.Replace("%", ""))).Select(t => vKonten.FirstOrDefault(x => x.Contains(t))).FirstOrDefault(x => x != null) ?? vKonten.FirstOrDefault();
        }

        /// <summary>
        /// The date parts go through helper extensions on the nullable Datum, and Tag yields 0
        /// when Datum is null.
        /// </summary>
        public int Monat { get { return Datum.ToNullMonth(); } }
        public int Jahr { get { return Datum.ToNullYear(); } }
        public int Woche { get { return Datum.ToNullWeek(); } }
        public int Tag { get { return Datum?.Day ?? 0; } }
        public int? OriginalBuchungId { get; set; }

        /// <summary>
        /// Builds a fresh row: ID stays 0, and DokumentID, Nummer, Status, Filiale and
        /// Leistungsdatum are left unset. Uid still carries over through Feld4. Unlike the copy
        /// constructor, this carries Gewinn.
        /// </summary>
        public Buchung CopyValuesInNewBuchung() => new Buchung
        {
            Typ = this.Typ,
            Beleg = this.Beleg,
            BelegDatum = this.BelegDatum,
            Datum = this.Datum,
            Konto = this.Konto,
            GKonto = this.GKonto,
            Netto = this.Netto,
            Ust = this.Ust,
            Text = this.Text,
            Kommentar = this.Kommentar,

            Feld1 = this.Feld1,
            Feld2 = this.Feld2,
            Feld3 = this.Feld3,
            Feld4 = this.Feld4,
            Feld5 = this.Feld5,
            Feld6 = this.Feld6,
            Feld7 = this.Feld7,
            Feld8 = this.Feld8,
            Zahl1 = this.Zahl1,
            Zahl2 = this.Zahl2,
            Zahl3 = this.Zahl3,
            Zahl4 = this.Zahl4,
            Zahl5 = this.Zahl5,
            Datum1 = this.Datum1,
            Datum2 = this.Datum2,
            Datum3 = this.Datum3,
            UstLand = this.UstLand,
            UstCode = this.UstCode,
            UstBetrag = this.UstBetrag,
            Gewinn = this.Gewinn,
            DatevDokID = this.DatevDokID,
            LastDateChanged = DateTime.Now,
        };

        /// <summary>
        /// A null UstBetrag counts as zero, but a null Netto makes the result null; Netto 100 with
        /// UstBetrag null gives 100. Because UstBetrag is not mapped, a freshly loaded booking has
        /// Brutto equal to Netto until UstBetrag is set.
        /// </summary>
        [NotMapped]
        public decimal? Brutto => (Netto + (UstBetrag ?? 0)).RoundTo2Decimal();

        /// <summary>
        /// Cost-side kinds, including Gutschrift and Abschreibung, are negated, and every other
        /// kind or a null Typ stays positive. An Ausgabe with net 50 and VAT 10 yields -60, and an
        /// Einnahme with the same values yields 60. Unlike Brutto, no rounding is applied.
        /// </summary>
        [NotMapped] public decimal? BruttoForPivot => Typ is (int)BuchungTyp.Fahrzeug or (int)BuchungTyp.Ausgabe or (int)BuchungTyp.Rechnungszukauf or (int)BuchungTyp.Handkasse or (int)BuchungTyp.Gutschrift or (int)BuchungTyp.Abschreibung ? (decimal)(-1) * (Netto + (UstBetrag ?? 0)) : Netto + (UstBetrag ?? 0);

        [NotMapped] public decimal? Betrag => Brutto;

        /// <summary>
        /// Buchungsart der Bilanzansicht (BuchungsArtEnum); nicht gespeichert.
        /// </summary>
        [NotMapped] public int? Art { get; set; }

        /// <summary>Buchungsarten der Bilanzansicht.</summary>
        public enum BuchungsArtEnum
        {
            Anlagevermögen = 1
        }

        /// <summary>
        /// Buchungstypen der Bilanzansicht; wo BuchungTyp denselben Typ kennt, mit dessen Wert.
        /// </summary>
        public enum BuchungsTypenEnum
        {
            Ausgabe = BuchungTyp.Ausgabe,
            Entnahme = BuchungTyp.Entnahme,
            Privateinlage = BuchungTyp.Einlage,
            Anlagenzugang = 100,
            Anlagenabgang = 101,
            KreditkarteAusgabe = 102,
            BuchungLrw = 103,
            Obliegenheitsverletzung = 104
        }

        /// <summary>
        /// Not persisted; only CopyValuesInNewBuchung carries it over.
        /// </summary>
        [NotMapped]
        public decimal? Gewinn { get; set; }

        [NotMapped]
        public decimal? Saldo { get; set; }

        /// <summary>
        /// These static fields are read once when the class is first used, so they keep the
        /// resource language that was active at that moment.
        /// </summary>
        public static string SonstEinnahmeK = AusgabenUserControlResource.SonstEinnahme;
        public static string EinnahmeK = AusgabenUserControlResource.Einnahme;
        public static string GutschriftK = AusgabenUserControlResource.Gutschrift;
        public static string ForderungK = AusgabenUserControlResource.Forderung;
        public static string AusgabeK = AusgabenUserControlResource.Ausgabe;
        public static string EntnahmeRegistrierkasseK = AusgabenUserControlResource.EntnahmeRegistrierkasse;
        public static string EinlageRegistrierkasseK = AusgabenUserControlResource.EinlageRegistrierkasse;
        public static string BuchungK = AusgabenUserControlResource.Buchung;
        /// <summary>
        /// Sorts each kind into income, expense or neutral booking for an income-expense view;
        /// values outside the listed kinds yield an empty string.
        /// </summary>
        [NotMapped]
        public string TypTextEA => Typ switch
        {
            (int)BuchungTyp.Einnahme => EinnahmeK,
            (int)BuchungTyp.Ausgabe => AusgabeK,
            (int)BuchungTyp.Rechnungszukauf => AusgabeK,
            (int)BuchungTyp.Fahrzeug => AusgabeK,
            (int)BuchungTyp.Handkasse => AusgabeK,

            (int)BuchungTyp.Privat or null => BuchungK,

            (int)BuchungTyp.Mahnung => EinnahmeK,
            (int)BuchungTyp.Zahlung => BuchungK,
            (int)BuchungTyp.Umbuchung => BuchungK,
            (int)BuchungTyp.Uebernahme => BuchungK,
            (int)BuchungTyp.Forderung => EinnahmeK,
            (int)BuchungTyp.SonstEinnahme => EinnahmeK,
            (int)BuchungTyp.Gutschrift => AusgabeK,
            (int)BuchungTyp.Zahlungserinnerung => EinnahmeK,
            (int)BuchungTyp.EntnahmeRegistrierkasse => BuchungK,
            (int)BuchungTyp.EinlageRegistrierkasse => BuchungK,
            (int)BuchungTyp.Abschreibung => AusgabeK,
            (int)BuchungTyp.Eröffnungsbuchung => EinnahmeK,
            _ => ""
        };

        /// <summary>
        /// Only a few kinds get a localized label. Other defined kinds show their enum member name,
        /// and values outside the enum give null from Enum.GetName.
        /// </summary>
        [NotMapped]
        public string TypText
        {
            get
            {
                switch (Typ)
                {
                    case (int)BuchungTyp.Handkasse:
                        return AusgabeK;

                    case (int)BuchungTyp.Ausgabe:
                        return AusgabeK;

                    case (int)BuchungTyp.SonstEinnahme:
                        return SonstEinnahmeK;

                    case (int)BuchungTyp.Gutschrift:
                        return GutschriftK;

                    case (int)BuchungTyp.EntnahmeRegistrierkasse:
                        return EntnahmeRegistrierkasseK;

                    case (int)BuchungTyp.EinlageRegistrierkasse:
                        return EinlageRegistrierkasseK;

                    case (int)BuchungTyp.Forderung:
                        return ForderungK;

                    default:
                        return Typ == null ? AusgabenUserControlResource.Buchung : Enum.GetName(typeof(BuchungTyp), Typ);
                }
            }
        }

        /// <summary>
        /// Shares storage with Feld4, so setting either one changes the other.
        /// </summary>
        [NotMapped]
        public string Uid
        {
            get { return Feld4; }
            set { Feld4 = value; }
        }

        [NotMapped]
        public string BelegDateiname
        {
            get { return Feld5; }
            set { Feld5 = value; }
        }

        /// <summary>
        /// UstCode, UstBetrag, Filiale, KundeBezeichnung and Leistungsdatum exist only in memory
        /// and are not saved or loaded.
        /// </summary>
        [NotMapped]
        public string UstCode { get; set; }

        [NotMapped]
        public decimal? UstBetrag { get; set; }

        [NotMapped]
        public string Filiale { get; set; }

        [NotMapped]
        public string KundeBezeichnung { get; set; }

        [NotMapped]
        public DateTime? Leistungsdatum { get; set; }

        #region EqualityComparison

        /// <summary>
        /// Two distinct instances are equal whenever their IDs match, regardless of any other
        /// field.
        /// </summary>
        public bool Equals(Buchung other)
        {
            if (other == null)
                return false;

            // return true if Object - other has same reference as current object
            if (ReferenceEquals(this, other))
                return true;

            return this.ID.Equals(other.ID);
        }


        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            // return true if Object - other has same reference as current object
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact runtime type, so a subclass instance with the same ID is unequal
            // here even though Equals(Buchung) would accept it.
            if (obj.GetType() != GetType()) return false;
            return Equals((Buchung)obj);
        }

        public override int GetHashCode()
        {
            // Matches Equals by hashing only ID; changing ID while an instance sits in a
            // hash-based collection makes it unfindable.
            return ID.GetHashCode();
        }

        #endregion EqualityComparison

    }
}
