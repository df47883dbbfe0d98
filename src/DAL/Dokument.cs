/*
 * Holds one stored business document with its addresses, amounts, custom fields, e-invoice fields
 * and linked bookings, items, repetitions and attachments, and offers three operations on it.
 * GeneratePaymentQrCode reads the payment fields, falls back to the company settings where they
 * are null, and builds the multi-line text for a payment QR code from the total, the name and the
 * reference. SetStatus and SetGesperrt both write the integer Status and then append a line to
 * Historie, so every status change leaves a trace. SetStatus keeps an existing lock by choosing
 * the locked variant of the requested status, while SetGesperrt moves the current status to its
 * locked variant.
 */
namespace SelteFen.DAL
{
    using SelteFen.AppDataSettings;
    using SelteFen.Konfig;
    using SelteFen.Zugferd.Zugferd232;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    [DebuggerDisplay("{Name}: {Brutto}  ")]
    public partial class Dokument : IEquatable<Dokument>
    {
        /// <summary>
        /// Fills every navigation collection with an empty HashSet, so code working on a new
        /// instance can add bookings, items, repetitions or attachments without first checking for
        /// null.
        /// </summary>
        public Dokument()
        {
            // Each collection starts empty; loading from the database, not this constructor, is
            // what fills them for stored documents.
            this.Buchung = new HashSet<Buchung>();
            this.Position = new HashSet<Position>();
            this.Wiederholungen = new HashSet<Wiederholung>();
            this.Anhaenge = new HashSet<Anhang>();
        }

        /// <summary>
        /// Key of the row; the navigation properties below and the KundeID, KopftextID and similar
        /// foreign keys refer to rows by such keys.
        /// </summary>
        public int ID { get; set; }
        public Nullable<System.DateTime> LastDateChanged { get; set; }
        public Nullable<int> KundeID { get; set; }
        public Nullable<int> Typ { get; set; }
        public string Name { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        /// <summary>
        /// Holds a DokumentStatus value cast to int, written only through SetStatus and SetGesperrt
        /// in this class; null until a status is first set, and SetStatus then records the old
        /// status name for that null value.
        /// </summary>
        public Nullable<int> Status { get; set; }
        public string Betreff { get; set; }
        public string Anrede { get; set; }
        public string Titel { get; set; }
        public string Vorname { get; set; }
        public string Nachname { get; set; }
        public string Ansprechpartner { get; set; }
        public string Firma { get; set; }
        public string AdrStrasse { get; set; }
        public string AdrPlz { get; set; }
        public string AdrOrt { get; set; }
        public string AdrLand { get; set; }
        /// <summary>
        /// Stored gross amount; the QR code does not read this field but uses GesamtPreisBrutto,
        /// with null there turned into an amount of zero.
        /// </summary>
        public Nullable<decimal> Brutto { get; set; }
        public Nullable<decimal> Ust { get; set; }
        public Nullable<decimal> Netto { get; set; }
        public Nullable<decimal> Rabatt { get; set; }
        public Nullable<decimal> Offen { get; set; }
        public string Waehrung { get; set; }
        public Nullable<int> Mahnstatus { get; set; }
        public Nullable<System.DateTime> Nextmahnung { get; set; }
        public string Reporttemplate { get; set; }
        public string LiefStrasse { get; set; }
        public string LiefPlz { get; set; }
        public string LiefOrt { get; set; }
        public string LiefLand { get; set; }
        public Nullable<int> Nummer { get; set; }
        public string Uid { get; set; }
        public string Sachbearbeiter { get; set; }
        public string Steuernummer { get; set; }
        public string Referenz { get; set; }
        /// <summary>
        /// Nullable flag, so three states exist: true, false and not set.
        /// </summary>
        public bool? LiefIstAdr { get; set; }
        public string Abteilung { get; set; }
        public string Kundenreferenz { get; set; }
        public string AdrPostfach { get; set; }
        public string LiefPostfach { get; set; }
        /// <summary>
        /// Four numbered text and amount pairs; each text belongs to the amount with the same
        /// number.
        /// </summary>
        public string ZuAbSchlagText1 { get; set; }
        public decimal? ZuAbSchlagBetrag1 { get; set; }
        public string ZuAbSchlagText2 { get; set; }
        public decimal? ZuAbSchlagBetrag2 { get; set; }
        public string ZuAbSchlagText3 { get; set; }
        public decimal? ZuAbSchlagBetrag3 { get; set; }
        public string ZuAbSchlagText4 { get; set; }
        public decimal? ZuAbSchlagBetrag4 { get; set; }
        public bool? KeineUSt { get; set; }
        public DateTime? Leistungsdatum { get; set; }
        public DateTime? Zahldatum { get; set; }
        public string Anhang { get; set; }
        public DateTime? LeistungsdatumBis { get; set; }
        public bool? IstBrutto { get; set; }
        public string Kommentar { get; set; }
        /// <summary>
        /// Running text log that SetStatus and SetGesperrt only append to; earlier entries are
        /// never removed by this class.
        /// </summary>
        public string Historie { get; set; }

        #region -- ERP Eigene Felder --

        /// <summary>
        /// Five free text, five number and three date fields, stored with the document and
        /// otherwise unused in this class.
        /// </summary>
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

        #endregion

        #region -- Kunden-Eigene Felder --

        /// <summary>
        /// Same layout as the fields above, kept apart from them under the Kunde prefix.
        /// </summary>
        public string KundeFeld1 { get; set; }
        public string KundeFeld2 { get; set; }
        public string KundeFeld3 { get; set; }
        public string KundeFeld4 { get; set; }
        public string KundeFeld5 { get; set; }

        public decimal? KundeZahl1 { get; set; }
        public decimal? KundeZahl2 { get; set; }
        public decimal? KundeZahl3 { get; set; }
        public decimal? KundeZahl4 { get; set; }
        public decimal? KundeZahl5 { get; set; }

        public DateTime? KundeDatum1 { get; set; }
        public DateTime? KundeDatum2 { get; set; }
        public DateTime? KundeDatum3 { get; set; }
        #endregion

        /// <summary>
        /// Bei der Anzahl an Zusatzfeldern kann beim Kunden auch schon
        /// eine eigene Ansicht gewählt werden.
        /// Bis Version 4.0 waren nur insgesamt 5 Felder vorhanden. 
        /// Neu sind jetzt 8, damit wir das auch in getrennten Feldern für
        /// die Eingabe und für das Kundenverzeichnis anbieten können. 
        /// </summary>
        public string Feld6 { get; set; }
        public string Feld7 { get; set; }
        public string Feld8 { get; set; }
        public string KundeFeld6 { get; set; }
        public string KundeFeld7 { get; set; }
        public string KundeFeld8 { get; set; }

        // zusätzliche angaben von Amazon, als ganzer XML strang für jede Rechnung persistent gespeichert.
        public string AmazonXML { get; set; }

        /// <summary>
        /// Mit der UIPart BT136 hat ZUGFeRD in Zukunft die Möglichkeit besondere
        /// Abschläge auf den Nettobetrag darzustellen. So zum Beispiel eine
        /// Treuhandgebühr, die dann ab Zugferd 2.3.2 im BG-20 (statt im BG-27)
        /// abgelegt wird. 
        /// https://www.ferd-net.de/dokumente/kommunikation-wirtschaft-verwaltung/zugferd-releases/zugferd-2-3/2-3-2/zfd-232-d-z11-anlage2-anpassungstabelle-2.3.1.pdf.aspx
        /// </summary>
        public string NettoAbSchlagText1 { get; set; }
        /// <summary>
        /// Amount paired with NettoAbSchlagText1; the two names differ in the case of "Schlag".
        /// </summary>
        public decimal? NettoAbschlagBetrag { get; set; }

        #region  Zugferd Felder

        #region Zugferd              
        public string ZfIncludeNote { get; set; }
        public string ZfName { get; set; }
        public string ZfLieferantennummer { get; set; }
        public string ZfOrt { get; set; }
        public string ZfLand { get; set; }
        public string ZfAnschrift { get; set; }
        public string ZfPostfach { get; set; }
        public string ZfPlz { get; set; }
        public string ZfTelefon { get; set; }
        public string ZfEmail { get; set; }
        public string ZfKontakt { get; set; }
        public string ZfKontoInhaber { get; set; }
        public string ZfKuerzel { get; set; }
        /// <summary>
        /// Together with ZfBic and ZfName this feeds the payment QR code; when null the company
        /// IBAN from AppSettings is used instead, while an empty string is kept as it is.
        /// </summary>
        public string ZfIban { get; set; }
        public string ZfBankName { get; set; }
        public string ZfBic { get; set; }

        /// <summary>
        /// Leitweg ID aus dem Kundenstamm
        /// für Der Rechnung.
        /// </summary>
        public string ZfLeitwegId { get; set; }

        /// <summary>
        /// Bestellnummer aus dem Kundenstamm
        /// für Der
        /// </summary>
        public string ZfBestellnummer { get; set; }
        public string ZfSteuernummer { get; set; }
        public string ZfUid { get; set; }
        public string ZfSkonto1Text { get; set; }
        public decimal? ZfSkonto1Betrag { get; set; }
        public decimal? ZfSkonto2Betrag { get; set; }
        public string ZfSkonto2Text { get; set; }
        public string ZfProjektnummer { get; set; }
        public string ZfVertragsnummer { get; set; }
        public string ZfAuftragsnummer { get; set; }
        public string ZfVergabenummer { get; set; }
        public string ZfObjektkennung { get; set; }
        public string ZfZahlungsbedingungen { get; set; }
        public string ZfZahlungTyp { get; set; }
        public string ZfFeld1 { get; set; }
        public string ZfFeld2 { get; set; }
        public string ZfFeld3 { get; set; }
        public string ZfFeld4 { get; set; }
        public string ZfFeld5 { get; set; }

        /// <summary>
        /// Text that goes with KeineUSt, the flag for a document without sales tax.
        /// </summary>
        public string UstBefreiungText { get; set; }
        #endregion

        public int? Color { get; set; }

        #region -- neue Eigene Felder --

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

        #endregion

        #region -- neue Kunden-Eigene Felder --

        public decimal? KundeZahl6 { get; set; }
        public decimal? KundeZahl7 { get; set; }
        public decimal? KundeZahl8 { get; set; }
        public decimal? KundeZahl9 { get; set; }
        public decimal? KundeZahl10 { get; set; }

        public string KundeFeld9 { get; set; }
        public string KundeFeld10 { get; set; }
        public string KundeFeld11 { get; set; }
        public string KundeFeld12 { get; set; }
        public string KundeFeld13 { get; set; }
        public string KundeFeld14 { get; set; }
        public string KundeFeld15 { get; set; }
        public string KundeFeld16 { get; set; }
        public string KundeFeld17 { get; set; }
        public string KundeFeld18 { get; set; }
        public string KundeFeld19 { get; set; }
        public string KundeFeld20 { get; set; }

        public DateTime? KundeDatum4 { get; set; }
        public DateTime? KundeDatum5 { get; set; }
        public DateTime? KundeDatum6 { get; set; }

        #endregion

        /// <summary>
        /// Bookings linked to this document; virtual so Entity Framework can load them through a
        /// proxy.
        /// </summary>
        public virtual ICollection<Buchung> Buchung { get; set; }
        /// <summary>
        /// Each of these four nullable IDs is the key behind one of the Text navigation properties
        /// Kopftext, Haupttext, Extratext and Schlusstext.
        /// </summary>
        public Nullable<int> KopftextID { get; set; }
        public Nullable<int> HaupttextID { get; set; }
        public Nullable<int> ExtratextID { get; set; }
        public Nullable<int> SchlusstextID { get; set; }
        public string ZfElectronicAddress { get; set; }

        /// <summary>
        /// Sollte hier eine E-Mail angegeben werden -> "EM"
        /// </summary>
        public string ZfElectronicAddressScheme { get; set; }

        public virtual ICollection<Position> Position { get; set; }

        public string LiefName { get; set; }
        public string LiefID { get; set; }
        public string LiefGlobalID { get; set; }
        public string LiefGlobalIDSchema { get; set; }
        public string Email { get; set; }
        public string ElectronicAddress { get; set; }

        /// <summary>
        /// Sollte hier eine E-Mail angegeben werden -> "EM"
        /// </summary>
        public string ElectronicAddressScheme { get; set; }
        public string DatevDokID { get; set; }
        public string DatevFeld1 { get; set; }
        public string DatevFeld2 { get; set; }
        public string DatevFeld3 { get; set; }
        public DateTime? DatevDatum1 { get; set; }
        public string Telefon { get; set; }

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
        public string KundeZfNameBT44 { get; set; }
        public string KundeZfFeld1 { get; set; }
        public string KundeZfFeld2 { get; set; }
        public string KundeZfFeld3 { get; set; }
        public string KundeZfFeld4 { get; set; }
        public string KundeZfFeld5 { get; set; }
        public string KundeZfFeld6 { get; set; }
        public string KundeZfFeld7 { get; set; }
        public string KundeZfFeld8 { get; set; }
        public string KundeZfFeld9 { get; set; }
        public string KundeZfFeld10 { get; set; }
        public DateTime? KundeZfDatum1 { get; set; }
        public DateTime? KundeZfDatum2 { get; set; }
        public DateTime? KundeZfDatum3 { get; set; }
        public decimal? KundeZfZahl1 { get; set; }
        public decimal? KundeZfZahl2 { get; set; }
        public decimal? KundeZfZahl3 { get; set; }

        public string ZfGlobalID { get; set; }
        public string ZfGlobalIDSchema { get; set; }
        public string GlobalID { get; set; }
        public string GlobalIDSchema { get; set; }
        public string KundeZfID { get; set; }

        #endregion

        /// <summary>
        /// Customer row behind KundeID; null when the document has no customer.
        /// </summary>
        public virtual Kunde Kunde { get; set; }
        public virtual ICollection<Wiederholung> Wiederholungen { get; set; }
        public virtual Text Kopftext { get; set; }
        public virtual Text Haupttext { get; set; }

        public virtual Text Extratext { get; set; }

        public virtual Text Schlusstext { get; set; }

        /// <summary>
        /// Attachment rows, separate from the Anhang string property above.
        /// </summary>
        public virtual ICollection<Anhang> Anhaenge { get; set; }

        /// <summary>
        /// Generiert den QrCode für die Zahlungsschuldung. 
        /// https://developer.bka.sk/GiroCode/specification
        /// </summary>
        /// <returns>QrCode v2 string</returns>
        public string GeneratePaymentQrCode()
        {
            // Builds the lines of the EPC payment QR text in their fixed order: service tag,
            // version, character set, SCT for SEPA credit transfer, BIC, recipient name, IBAN with
            // whitespace removed, then the currency code directly followed by the amount. The two
            // empty lines keep the slots of the purpose code and the structured reference, since a reader takes the
            // fields by position. Name goes into the 140-character free text and Referenz into the
            // last field, cut to 70 characters. Each of ZfBic, ZfName and ZfIban falls back to the
            // company setting only when it is null.
            return $"BCD\r\n" + // Header
                "001\r\n" + // Versionsnummer
                "1\r\n" + // Zeichencode 1 für UTF-8
                "SCT" + Environment.NewLine +
                (ZfBic ?? AppSettings.MandantBic) + Environment.NewLine + // BIC
                (ZfName ?? AppSettings.MandantName) + Environment.NewLine + // Zahlungsempfänger Bezeichnung
                (ZfIban ?? AppSettings.MandantIban).RemoveWhitespace() + Environment.NewLine + // IBAN
                ZugferdHelperV232.NormalizeCurrency(Waehrung) + Common.DecimalToString(GesamtPreisBrutto ?? 0) + Environment.NewLine + // Währung und Betrag
                Environment.NewLine + // Purpose code
                Environment.NewLine + //Verwendungszweck (strukturiert für Meine Volksbank)
                Name.WithMaxLength(140) + Environment.NewLine + // Verwendungszweck (unstrukturiert)
                Referenz.WithMaxLength(70);
        }

        /// <summary>
        /// Sets the requested status; if the document is locked and the status is Offen, Bezahlt,
        /// Fällig or Storniert, the matching locked variant is stored instead, and a history line
        /// is appended in every case.
        /// </summary>
        public void SetStatus(DokumentStatus pStatus)
        {
            // Both names are read before Status is overwritten, so the history line shows the old
            // value; note neuStatus names the requested status, not the locked variant that may
            // actually be stored.
            string altStatus = LanguageHelper.GetDokumentStatusName(Status);
            string neuStatus = LanguageHelper.GetDokumentStatusName(pStatus);

            // Example: a locked document asked for Bezahlt gets BezahltGesperrt, but its history
            // line says the status changed to the name of Bezahlt.
            if (IstGesperrt && pStatus == DokumentStatus.Offen)
            {
                Status = (int)DokumentStatus.OffenGesperrt;
            }
            else if (IstGesperrt && pStatus == DokumentStatus.Bezahlt)
            {
                Status = (int)DokumentStatus.BezahltGesperrt;
            }
            else if (IstGesperrt && pStatus == DokumentStatus.Fällig)
            {
                Status = (int)DokumentStatus.FälligGesperrt;
            }
            else if (IstGesperrt && pStatus == DokumentStatus.Storniert)
            {
                Status = (int)DokumentStatus.StorniertGesperrt;
            }
            else
            {
                // Reached when the document is not locked or the status is not one of the four
                // checked above; the requested value is then stored unchanged, even on a locked
                // document.
                Status = (int)pStatus;
            }

            // The format arguments follow in this order: current date and time, old status name,
            // new status name, then the clerk from AppSettings.
            string historieMessage = AppDataSettings.Localization.AppSettings._0GStatusVon1Auf2Sachbearbeiter3;
            // Concatenating onto a null Historie treats it as empty, so the very first entry
            // begins with a line break.
            Historie += (Environment.NewLine + string.Format(historieMessage, DateTime.Now, altStatus, neuStatus, AppSettings.Sachbearbeiter));
        }

        /// <summary>
        /// Moves Offen, Bezahlt, Fällig and Storniert to their locked variants; any other status,
        /// including one that is already locked, stays as it is.
        /// </summary>
        public void SetGesperrt()
        {
            // Compares against Status as stored; a null Status matches none of the four branches
            // and is left null.
            if (Status == (int)DokumentStatus.Offen)
            {
                Status = (int)DokumentStatus.OffenGesperrt;
            }
            else if (Status == (int)DokumentStatus.Bezahlt)
            {
                Status = (int)DokumentStatus.BezahltGesperrt;
            }
            else if (Status == (int)DokumentStatus.Fällig)
            {
                Status = (int)DokumentStatus.FälligGesperrt;
            }
            else if (Status == (int)DokumentStatus.Storniert)
            {
                Status = (int)DokumentStatus.StorniertGesperrt;
            }

            // Appended even when no branch matched, so calling this twice writes two lock entries;
            // this line uses "\n" and the general date format, unlike the Environment.NewLine used
            // by SetStatus.
            Historie += $"\n{DateTime.Now:G} - {Constants.GoBGesperrt}";
        }
    }
}
