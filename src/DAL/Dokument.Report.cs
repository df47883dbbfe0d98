/*
 * Builds the ReportDokument that report layouts print from by copying a stored document's header,
 * customer, address, line-item, total, payment, reminder and company fields into one object.
 * GenerateReportDokument fills the result in a fixed order: header dates and status, customer
 * snapshot and addresses, then positions, which also feed a per-rate VAT dictionary. After that
 * come document-level totals and surcharges, VAT slots, payments, rounding, company data, and
 * finally the text blocks and payment QR data. Later steps read values written by earlier ones, so
 * text placeholder replacement and QR generation have to stay last. Any exception is caught,
 * logged and shown, and the partly filled result is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using SelteFen.Windows.Localization;

namespace SelteFen.DAL;

public partial class Dokument : IEquatable<Dokument>{

    /// <summary>
    /// Returns a new ReportDokument on every call. pGenerateZahlungen controls whether payments and
    /// bookings are loaded. vBuchungen, when given, replaces the bookings GetBuchungen would
    /// otherwise supply. With pNeedReplaceTextRtf false the four text blocks stay unset. pTestData
    /// switches the text source from the *Mem properties to Kopftext, Haupttext, Extratext and
    /// Schlusstext. Failures never leave the method; they end in the catch block at the bottom.
    /// </summary>
    public SelteFen.Reports.ReportDokument GenerateReportDokument(bool pGenerateZahlungen = true, bool pNeedReplaceTextRtf = true, List<Buchung> vBuchungen = null, bool pTestData = false)
    {
        // Constant 1 is the base of the gross/net factor (1 + Ustprozent). Ustprozent is therefore
        // a fraction, so a rate of 0.2 gives the factor 1.2.
        const int vBruttoFaktorBasis = 1;

        var result = new SelteFen.Reports.ReportDokument();

        // Collects net and VAT per rate while positions are converted. It is keyed by each
        // position's nullable rate and is read back only for the three configured rates Ust1 to
        // Ust3 further down.
        var mwcounter = new Dictionary<decimal?, MwStCounter>();
        try
        {

            // The additional date line needs both a type and a Nextmahnung date. Its label comes
            // from the settings text for the type group, and the date is printed with the short
            // date pattern {1:d} of the current culture. Types without a case here leave
            // ZusatzDatumText unset.
            if (Typ != null && Nextmahnung != null)
            {
                switch ((DokumentTyp)Typ.Value)
                {
                    case DokumentTyp.Angebot:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextAngebot, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung2:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung3:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung4:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung5:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung6:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung7:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung8:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung9:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Rechnung10:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextRechnung, Nextmahnung);
                        break;
                    case DokumentTyp.Auftragsbestätigung:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextAuftragsbestätigung, Nextmahnung);
                        break;
                    case DokumentTyp.Lieferschein:
                    case DokumentTyp.Wareneingang:
                    case DokumentTyp.OffenerAuftrag:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextLieferschein, Nextmahnung);
                        break;
                    case DokumentTyp.Gutschrift:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextGutschrift, Nextmahnung);
                        break;
                    case DokumentTyp.Vertrag:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextMahnung, Nextmahnung);
                        break;
                    case DokumentTyp.Bestellung:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextBestellung, Nextmahnung);
                        break;
                    case DokumentTyp.Zahlungserinnerung:
                    case DokumentTyp.ErsteMahnung:
                    case DokumentTyp.LetzteMahnung:
                        result.Dokument.ZusatzDatumText = string.Format("{0}: {1:d}", AppSettings.AddtionalDateTextMahnung, Nextmahnung);
                        break;
                }
            }

            result.Dokument.Id = ID;
            // The type is printed by its localized name, not by its number.
            result.Dokument.Typ = LanguageHelper.GetDokumentName(Typ, true);
            result.Dokument.Nummer = Nummer;
            result.Dokument.Name = Name;
            // RegKassennummer takes Feld5, the same value that is also copied to Dokument.Feld5
            // further down.
            result.Dokument.RegKassennummer = Feld5;
            result.Dokument.Datum = Datum;
            // Day, month and year are split out so layouts can print them separately; without a
            // Datum they keep their defaults.
            if (Datum != null)
            {
                result.Dokument.Tag = Datum.Value.Day;
                result.Dokument.Monat = Datum.Value.Month;
                result.Dokument.Jahr = Datum.Value.Year;
            }
            result.Dokument.Zahldatum = Zahldatum;
            // Each service date falls back to the other, so a single date yields a range that
            // starts and ends on that day; with both null, both stay null.
            result.Dokument.Leistungsdatum = Leistungsdatum ?? LeistungsdatumBis;
            result.Dokument.LeistungsdatumBis = LeistungsdatumBis ?? Leistungsdatum;
            result.Dokument.Gedruckt = Gedruckt;
            // A document that already has a Gedruckt value is marked as a duplicate and gets the
            // localized duplicate caption. Nothing here sets Gedruckt, so only the stored value at
            // call time counts.
            if (result.Dokument.Gedruckt != null)
            {
                result.Dokument.IstDuplikat = true;
                result.Dokument.DuplikatText = DokumentUserControlResource.Duplikat;
            }
            else
            {
                result.Dokument.IstDuplikat = false;
            }
            // The caption logic works on the document's own two service-date fields, not on the
            // fallback values assigned above. Without a start date the generic caption is used.
            // The period text is then either the single-date format applied to LeistungsdatumBis
            // or, for the listed type codes only, the same generic caption. All other types leave
            // LeistungsZeitraumText unset.
            if (Leistungsdatum == null)
            {
                result.Dokument.LeistungsdatumText = AppSettings.LeistungsdatumText;
                if (LeistungsdatumBis != null)
                {
                    result.Dokument.LeistungsZeitraumText = string.Format(AppDataSettings.Localization.AppSettings.LeistungsdatumFor, LeistungsdatumBis);
                }
                else
                {
                    var type = Typ;
                    if (type == (int)DokumentTyp.Rechnung
                        || type == (int)DokumentTyp.Rechnung2
                        || type == (int)DokumentTyp.Rechnung3
                        || type == (int)DokumentTyp.Rechnung4
                        || type == (int)DokumentTyp.Rechnung5
                        || type == (int)DokumentTyp.Rechnung6
                        || type == (int)DokumentTyp.Rechnung7
                        || type == (int)DokumentTyp.Rechnung8
                        || type == (int)DokumentTyp.Rechnung9
                        || type == (int)DokumentTyp.Rechnung10
                       )
                    {
                        result.Dokument.LeistungsZeitraumText = AppSettings.LeistungsdatumText;
                    }

                }
            }
            else
            {
                // With a start date, one date uses the LeistungsdatumFor format and two dates use
                // LeistungszeitraumFor, which receives start and end as its two arguments.
                if (LeistungsdatumBis == null)
                {
                    result.Dokument.LeistungsZeitraumText = string.Format(AppDataSettings.Localization.AppSettings.LeistungsdatumFor, Leistungsdatum);
                }
                else
                {
                    result.Dokument.LeistungsZeitraumText = string.Format(AppDataSettings.Localization.AppSettings.LeistungszeitraumFor, Leistungsdatum, LeistungsdatumBis);
                }
            }

            // A missing status prints as an empty string with code 0, so layouts can test
            // StatusCode without a null check.
            if (Status == null)
            {
                result.Dokument.Status = string.Empty;
                result.Dokument.StatusCode = 0;
            }
            else
            {
                result.Dokument.Status = LanguageHelper.GetDokumentStatusName(Status);
                result.Dokument.StatusCode = Status ?? 0;
            }
            result.Dokument.Betreff = Betreff.WhitespaceToNullString();
            result.Dokument.Waehrungsymbol = Waehrung;
            result.Dokument.Referenz = Referenz.WhitespaceToNullString();
            result.Dokument.Sachbearbeiter = Sachbearbeiter.WhitespaceToNullString();
            result.Dokument.Steuernummer = Steuernummer;



            // The caption is built only for a non-blank Sachbearbeiter, and the format text
            // receives the name as its single argument.
            if (!string.IsNullOrWhiteSpace(Sachbearbeiter))
            {
                result.Dokument.SachbearbeiterText =
                    string.Format(AppSettings.SachbearbeiterFortmatText, Sachbearbeiter);
            }

            // Faellig is the same Nextmahnung date that feeds the additional date line above and,
            // for reminders, Mahnung.Zahlungsziel below.
            result.Dokument.Faellig = Nextmahnung;

            //Kunde

            result.Kunde = new Kunde();

            // The master customer is looked up only to fill fields the document does not store
            // itself. It may be null, which the ?. accesses below allow for. CopyFields runs first
            // so that the document's own snapshot values assigned after it override the master
            // data.
            var kunde = AppDataSettings.AppData.KundeList.GetById(KundeID);
            KundeDal.CopyFields(kunde, result.Kunde, true);
            result.Kunde.Firma = Firma;
            result.Kunde.Abteilung = Abteilung;
            result.Kunde.Anrede = Anrede;
            result.Kunde.Titel = Titel;
            result.Kunde.Vorname = Vorname;
            result.Kunde.Nachname = Nachname;
            result.Kunde.Kundenreferenz = Kundenreferenz;
            result.Kunde.Uid = Uid;

            // Contact fields fall back to the master customer only when the document value is
            // null; an empty string on the document is kept and does not fall back.
            result.Kunde.Email = Email ?? kunde?.Email;
            // Email2 takes the document's ElectronicAddress, with the master customer's Email2 as
            // fallback.
            result.Kunde.Email2 = ElectronicAddress ?? kunde?.Email2;
            result.Kunde.Telefon = Telefon ?? kunde?.Telefon;
            // HatUid is derived from the final Uid, which is the document's value, not the master
            // customer's.
            result.Dokument.HatUid = !string.IsNullOrWhiteSpace(result.Kunde.Uid);

            // The billing (ReAd) and delivery (LiAd) addresses come from the address snapshot
            // stored on the document.
            result.Kunde.ReAd.Strasse = AdrStrasse;
            result.Kunde.ReAd.Postfach = AdrPostfach;
            result.Kunde.ReAd.Plz = AdrPlz;
            result.Kunde.ReAd.Ort = AdrOrt;
            result.Kunde.ReAd.Land = AdrLand;

            result.Kunde.LiAd.Strasse = LiefStrasse;
            result.Kunde.LiAd.Postfach = LiefPostfach;
            result.Kunde.LiAd.Plz = LiefPlz;
            result.Kunde.LiAd.Ort = LiefOrt;
            result.Kunde.LiAd.Land = LiefLand;
            result.Kunde.LiAd.Name = LiefName;
            result.Kunde.LiAd.ID = LiefID;
            result.Kunde.LiAd.GlobalID = LiefGlobalID;
            result.Kunde.LiAd.GlobalIDSchema = LiefGlobalIDSchema;

            result.Kunde.Zahl1 = KundeZahl1;
            result.Kunde.Zahl2 = KundeZahl2;
            result.Kunde.Zahl3 = KundeZahl3;
            result.Kunde.Zahl4 = KundeZahl4;
            result.Kunde.Zahl5 = KundeZahl5;
            result.Kunde.Zahl6 = KundeZahl6;
            result.Kunde.Zahl7 = KundeZahl7;
            result.Kunde.Zahl8 = KundeZahl8;
            result.Kunde.Zahl9 = KundeZahl9;
            result.Kunde.Zahl10 = KundeZahl10;

            result.Kunde.Feld1 = KundeFeld1;
            result.Kunde.Feld2 = KundeFeld2;
            result.Kunde.Feld3 = KundeFeld3;
            result.Kunde.Feld4 = KundeFeld4;
            result.Kunde.Feld5 = KundeFeld5;
            result.Kunde.Feld6 = KundeFeld6;
            result.Kunde.Feld7 = KundeFeld7;
            result.Kunde.Feld8 = KundeFeld8;
            result.Kunde.Feld9 = KundeFeld9;
            result.Kunde.Feld10 = KundeFeld10;
            result.Kunde.Feld11 = KundeFeld11;
            result.Kunde.Feld12 = KundeFeld12;
            result.Kunde.Feld13 = KundeFeld13;
            result.Kunde.Feld14 = KundeFeld14;
            result.Kunde.Feld15 = KundeFeld15;
            result.Kunde.Feld16 = KundeFeld16;
            result.Kunde.Feld17 = KundeFeld17;
            result.Kunde.Feld18 = KundeFeld18;
            result.Kunde.Feld19 = KundeFeld19;
            result.Kunde.Feld20 = KundeFeld20;

            result.Kunde.Datum1 = KundeDatum1;
            result.Kunde.Datum2 = KundeDatum2;
            result.Kunde.Datum3 = KundeDatum3;
            result.Kunde.Datum4 = KundeDatum4;
            result.Kunde.Datum5 = KundeDatum5;
            result.Kunde.Datum6 = KundeDatum6;


            //die Länderbezeichnung soll nicht angedruckt werden, wenn sie man in den Optionen drinsteht.
            if (!string.IsNullOrWhiteSpace(AppSettings.LandRichtAdr))
            {
                // This runs only when a home country is configured. If the billing country equals
                // that setting ignoring case, or is blank, the country is cleared on both
                // addresses. Otherwise city and country of both addresses are upper-cased.
                // Example: setting "Austria" with billing country "austria" clears both countries,
                // while billing country "Germany" becomes "GERMANY" and city "Berlin" becomes
                // "BERLIN". Only the billing country decides, so a foreign delivery country is
                // still cleared when the billing country matches.
                if (
                    (result.Kunde.ReAd.Land ?? "").ToUpper() == (AppSettings.LandRichtAdr ?? "").ToUpper()
                    ||
                    string.IsNullOrWhiteSpace(result.Kunde.ReAd.Land)
                    )
                {
                    result.Kunde.LiAd.Land = string.Empty;
                    result.Kunde.ReAd.Land = string.Empty;
                }
                else
                {
                    result.Kunde.ReAd.Ort = (result.Kunde.ReAd.Ort ?? "").ToUpper();
                    result.Kunde.ReAd.Land = (result.Kunde.ReAd.Land ?? "").ToUpper();
                    result.Kunde.LiAd.Ort = (result.Kunde.LiAd.Ort ?? "").ToUpper();
                    result.Kunde.LiAd.Land = (result.Kunde.LiAd.Land ?? "").ToUpper();
                }
            }

            // A null LiefIstAdr counts as false.
            result.Kunde.LiefIstAdr = LiefIstAdr ?? false;

            // Without a separate delivery address, LiAd is overwritten from ReAd. This runs after
            // the country handling, so it copies the already cleared or upper-cased values, and
            // Name comes from ReAd.Name as filled by CopyFields. LiAd.ID, GlobalID and
            // GlobalIDSchema keep the document's delivery values.
            if (LiefIstAdr != true)
            {
                result.Kunde.LiAd.Strasse = result.Kunde.ReAd.Strasse;
                result.Kunde.LiAd.Postfach = result.Kunde.ReAd.Postfach;
                result.Kunde.LiAd.Plz = result.Kunde.ReAd.Plz;
                result.Kunde.LiAd.Ort = result.Kunde.ReAd.Ort;
                result.Kunde.LiAd.Land = result.Kunde.ReAd.Land;
                result.Kunde.LiAd.Name = result.Kunde.ReAd.Name;
            }
            else
            {
                // With a separate delivery address, the raw document fields also go into LiefAd.
                // That is a second address object the country handling above did not touch, so its
                // city and country keep their stored spelling.
                result.Kunde.LiefAd.Strasse = LiefStrasse;
                result.Kunde.LiefAd.Postfach = LiefPostfach;
                result.Kunde.LiefAd.Plz = LiefPlz;
                result.Kunde.LiefAd.Ort = LiefOrt;
                result.Kunde.LiefAd.Land = LiefLand;
                result.Kunde.LiefAd.Name = LiefName;

            }

            // Normalization runs after the fallbacks to the master customer, so values from either
            // source are treated alike.
            result.Kunde.Email = result.Kunde.Email.WhitespaceToNullString();
            result.Kunde.Email2 = result.Kunde.Email2.WhitespaceToNullString();
            result.Kunde.Homepage = result.Kunde.Homepage.WhitespaceToNullString();
            result.Kunde.Telefon = result.Kunde.Telefon.WhitespaceToNullString();
            result.Kunde.Mobil = result.Kunde.Mobil.WhitespaceToNullString();
            result.Kunde.Fax = result.Kunde.Fax.WhitespaceToNullString();
            result.Dokument.Steuernummer = result.Kunde.Steuernummer;

            //Dokument
            result.Dokument.Feld1 = Feld1.WhitespaceToNullString();
            result.Dokument.Feld2 = Feld2.WhitespaceToNullString();
            result.Dokument.Feld3 = Feld3.WhitespaceToNullString();
            result.Dokument.Feld4 = Feld4.WhitespaceToNullString();
            result.Dokument.Feld5 = Feld5.WhitespaceToNullString();
            result.Dokument.Feld6 = Feld6.WhitespaceToNullString();
            result.Dokument.Feld7 = Feld7.WhitespaceToNullString();
            result.Dokument.Feld8 = Feld8.WhitespaceToNullString();
            result.Dokument.Feld9 = Feld9.WhitespaceToNullString();
            result.Dokument.Feld10 = Feld10.WhitespaceToNullString();
            result.Dokument.Feld11 = Feld11.WhitespaceToNullString();
            result.Dokument.Feld12 = Feld12.WhitespaceToNullString();
            result.Dokument.Feld13 = Feld13.WhitespaceToNullString();
            result.Dokument.Feld14 = Feld14.WhitespaceToNullString();
            result.Dokument.Feld15 = Feld15.WhitespaceToNullString();
            result.Dokument.Feld16 = Feld16.WhitespaceToNullString();
            result.Dokument.Feld17 = Feld17.WhitespaceToNullString();
            result.Dokument.Feld18 = Feld18.WhitespaceToNullString();
            result.Dokument.Feld19 = Feld19.WhitespaceToNullString();
            result.Dokument.Feld20 = Feld20.WhitespaceToNullString();
            result.Dokument.Zahl1 = Zahl1;
            result.Dokument.Zahl2 = Zahl2;
            result.Dokument.Zahl3 = Zahl3;
            result.Dokument.Zahl4 = Zahl4;
            result.Dokument.Zahl5 = Zahl5;
            result.Dokument.Zahl6 = Zahl6;
            result.Dokument.Zahl7 = Zahl7;
            result.Dokument.Zahl8 = Zahl8;
            result.Dokument.Zahl9 = Zahl9;
            result.Dokument.Zahl10 = Zahl10;
            result.Dokument.Datum1 = Datum1;
            result.Dokument.Datum2 = Datum2;
            result.Dokument.Datum3 = Datum3;
            result.Dokument.Datum4 = Datum4;
            result.Dokument.Datum5 = Datum5;
            result.Dokument.Datum6 = Datum6;

            // These combined strings are read from properties of the document itself; they are not
            // built here from the fields above.
            result.Dokument.KundenBezeichnung = KundenBezeichnung;
            result.Dokument.AnredeTitleName = AnredeTitleName;
            result.Dokument.AdresseGesamt = AdresseGesamt;
            result.Dokument.LiefAdresseGesamt = LiefAdresseGesamt;
            result.Dokument.Kommentar = Kommentar;
            result.Dokument.Historie = Historie;

            result.Dokument.KundeZahl1 = KundeZahl1;
            result.Dokument.KundeZahl2 = KundeZahl2;
            result.Dokument.KundeZahl3 = KundeZahl3;
            result.Dokument.KundeZahl4 = KundeZahl4;
            result.Dokument.KundeZahl5 = KundeZahl5;
            result.Dokument.KundeZahl6 = KundeZahl6;
            result.Dokument.KundeZahl7 = KundeZahl7;
            result.Dokument.KundeZahl8 = KundeZahl8;
            result.Dokument.KundeZahl9 = KundeZahl9;
            result.Dokument.KundeZahl10 = KundeZahl10;

            result.Dokument.KundeFeld1 = KundeFeld1.WhitespaceToNullString();
            result.Dokument.KundeFeld2 = KundeFeld2.WhitespaceToNullString();
            result.Dokument.KundeFeld3 = KundeFeld3.WhitespaceToNullString();
            result.Dokument.KundeFeld4 = KundeFeld4.WhitespaceToNullString();
            result.Dokument.KundeFeld5 = KundeFeld5.WhitespaceToNullString();
            result.Dokument.KundeFeld6 = KundeFeld6.WhitespaceToNullString();
            result.Dokument.KundeFeld7 = KundeFeld7.WhitespaceToNullString();
            result.Dokument.KundeFeld8 = KundeFeld8.WhitespaceToNullString();
            result.Dokument.KundeFeld9 = KundeFeld9.WhitespaceToNullString();
            result.Dokument.KundeFeld10 = KundeFeld10.WhitespaceToNullString();
            result.Dokument.KundeFeld11 = KundeFeld11.WhitespaceToNullString();
            result.Dokument.KundeFeld12 = KundeFeld12.WhitespaceToNullString();
            result.Dokument.KundeFeld13 = KundeFeld13.WhitespaceToNullString();
            result.Dokument.KundeFeld14 = KundeFeld14.WhitespaceToNullString();
            result.Dokument.KundeFeld15 = KundeFeld15.WhitespaceToNullString();
            result.Dokument.KundeFeld16 = KundeFeld16.WhitespaceToNullString();
            result.Dokument.KundeFeld17 = KundeFeld17.WhitespaceToNullString();
            result.Dokument.KundeFeld18 = KundeFeld18.WhitespaceToNullString();
            result.Dokument.KundeFeld19 = KundeFeld19.WhitespaceToNullString();
            result.Dokument.KundeFeld20 = KundeFeld20.WhitespaceToNullString();

            result.Dokument.KundeDatum1 = KundeDatum1;
            result.Dokument.KundeDatum2 = KundeDatum2;
            result.Dokument.KundeDatum3 = KundeDatum3;
            result.Dokument.KundeDatum4 = KundeDatum4;
            result.Dokument.KundeDatum5 = KundeDatum5;
            result.Dokument.KundeDatum6 = KundeDatum6;

            // The opening and current balance for register documents are copied unchanged; SaldoRK
            // is also copied into Summen below.
            result.Dokument.SaldoRK = SaldoRK;
            result.Dokument.SaldoRKStart = SaldoRKStart;

            result.Dokument.ZfIncludeNote = ZfIncludeNote;

            // The Zf* values are the issuing company's details stored on the document. They are
            // copied here and again into result.Mandant further down, so a change to one mapping
            // may need the same change in the other.
            result.Dokument.ZfName = ZfName;
            result.Dokument.ZfLieferantennummer = ZfLieferantennummer;
            result.Dokument.ZfOrt = ZfOrt;
            result.Dokument.ZfLand = ZfLand;
            result.Dokument.ZfAnschrift = ZfAnschrift;
            result.Dokument.ZfPostfach = ZfPostfach;
            result.Dokument.ZfPlz = ZfPlz;
            result.Dokument.ZfTelefon = ZfTelefon;
            result.Dokument.ZfEmail = ZfEmail;
            result.Dokument.ZfKontakt = ZfKontakt;
            result.Dokument.ZfKontoInhaber = ZfKontoInhaber; // Accountholder or kontoinhaber;
            result.Dokument.ZfKuerzel = ZfKuerzel;
            result.Dokument.ZfIban = ZfIban;
            result.Dokument.ZfBankName = ZfBankName; //Bankname
            result.Dokument.ZfBic = ZfBic;
            result.Dokument.ZfLeitwegId = ZfLeitwegId;
            // Without a separate order number, the document's Referenz is used.
            result.Dokument.ZfBestellnummer = ZfBestellnummer ?? Referenz; // Bestellnummer
            result.Dokument.ZfSteuernummer = ZfSteuernummer; //TaxRegistrationID Steuernummer
            result.Dokument.ZfUid = ZfUid; //VatRegistrationID Uid

            result.Dokument.ZfSkonto1Text = ZfSkonto1Text;
            result.Dokument.ZfSkonto1Betrag = ZfSkonto1Betrag;
            result.Dokument.ZfSkonto2Betrag = ZfSkonto2Betrag;
            result.Dokument.ZfSkonto2Text = ZfSkonto2Text;
            result.Dokument.ZfProjektnummer = ZfProjektnummer;
            result.Dokument.ZfVertragsnummer = ZfVertragsnummer;
            result.Dokument.ZfAuftragsnummer = ZfAuftragsnummer;
            result.Dokument.ZfVergabenummer = ZfVergabenummer;
            result.Dokument.ZfObjektkennung = ZfObjektkennung;
            result.Dokument.ZfZahlungsbedingungen = ZfZahlungsbedingungen;
            result.Dokument.ZfFeld1 = ZfFeld1;
            result.Dokument.ZfFeld2 = ZfFeld2;
            result.Dokument.ZfFeld3 = ZfFeld3;
            result.Dokument.ZfFeld4 = ZfFeld4;
            result.Dokument.ZfFeld5 = ZfFeld5;
            result.Dokument.ZfElectronicAddress = ZfElectronicAddress;
            result.Dokument.ZfElectronicAddressScheme = ZfElectronicAddressScheme;
            result.Dokument.ZfGlobalID = ZfGlobalID;
            result.Dokument.ZfGlobalIDSchema = ZfGlobalIDSchema;

            result.Dokument.ElectronicAddress = ElectronicAddress;
            result.Dokument.ElectronicAddressScheme = ElectronicAddressScheme;
            result.Dokument.Telefon = Telefon;
            result.Dokument.DatevDokID = DatevDokID;
            result.Dokument.GlobalID = GlobalID;
            result.Dokument.GlobalIDSchema = GlobalIDSchema;

            result.Dokument.GlobalIDSchema = GlobalIDSchema;

            result.Dokument.KundeZfID = KundeZfID;
            result.Dokument.KundeZfNameBT44 = KundeZfNameBT44;

            //Artikelpositionen

            result.Dokument.HatZwischenSummen = false;
            // Positions are processed in ascending Index order. The order matters because
            // HatZwischenSummen is switched on during the loop and changes how later undotted
            // positions get their KategorieIndex. ToList takes a snapshot of the sorted list
            // before the loop body runs.
            foreach (var position in PositionList.OrderBy(pX => pX.Index).ToList())
            {
                // RenewPreise is called on the position object itself before any of its price
                // fields are read, so whatever it updates is in place for the copies below.
                position.RenewPreise();
                // The report row starts with the descriptive fields. Prices, totals and product
                // data are filled in step by step below, and some are cleared again at the end
                // when the position has no price.
                var konvPos = new Reports.ReportPositionen()
                {
                    Name = position.Name,
                    PositonIndex = position.PositionIndex,
                    Beschreibung = position.Beschreibung,
                    BeschreibungRft = position.RtfTextMem?.TextVal,
                    Menge = position.Menge,
                    Aufmasz = position.Aufmass,
                    Einheit = position.Einheit,
                    Kategorie = position.Kategorie,
                    SubKategorie = position.Subkategorie,
                    ProduktId = position.ProduktID,
                    IstAlternativ = position.IstAlternativ,
                    LicenseKey = position.LicenseKey,
                    IstLohn = position.IstLohn,
                    GlobalID = position.GlobalID,
                    GlobalIDSchema = position.GlobalIDSchema
                };

                // Alternative positions get the configured text added to their name. A text
                // containing {0} is used as a format; any other text is put in front with a dash.
                // Example: "Alternative: {0}" with name "Pump" gives "Alternative: Pump", and
                // "Option" gives "Option - Pump". A blank setting leaves the name unchanged.
                if (konvPos.IstAlternativ == true && !string.IsNullOrWhiteSpace(AppSettings.AlternativText))
                {
                    if (AppSettings.AlternativText.Contains("{0}"))
                    {
                        konvPos.Name = String.Format(AppSettings.AlternativText, konvPos.Name);
                    }
                    else
                    {
                        konvPos.Name = AppSettings.AlternativText + " - " + konvPos.Name;
                    }
                }


                // For a dotted position index such as "3.2", the part before the first dot is
                // parsed as the category, so "3" gives KategorieIndex 3. Any value above 1 marks
                // the document as having subtotals, and a non-numeric prefix gives 0. An index
                // that starts with a dot has its dot at position 0 and takes the undotted path.
                if (position.PositionIndex.ToNullString().IndexOf(".") > 0)
                {

                    konvPos.KategorieIndex =
                        Common.GetInteger(position.PositionIndex.Substring(0, position.PositionIndex.IndexOf(".")))
                        ?? 0;
                    if (konvPos.KategorieIndex > 1)
                    {
                        result.Dokument.HatZwischenSummen = true;
                    }
                }
                else
                {
                    // An undotted index is category 1 until a dotted position with a category
                    // above 1 has been seen. After that the whole index is parsed, so "4"
                    // following "3.2" gives 4, and a non-numeric index gives 0.
                    if (!result.Dokument.HatZwischenSummen)
                    {
                        konvPos.KategorieIndex = 1;
                    }
                    else
                    {
                        konvPos.KategorieIndex = Common.GetInteger(position.PositionIndex) ?? 0;
                    }
                }

                // For gross prices, the net value is derived by dividing by 1 + rate, and the
                // discount is subtracted on the gross side. Example: Brutto 120, Rabatt 12 and
                // Ustprozent 0.2 give unrounded undiscounted net 100, gross 108 and net 90. A null
                // Rabatt counts as 0.
                if (position.IstPreisBrutto == true)
                {
                    konvPos.BruttoPreisUnrabbatiert = position.Brutto;
                    konvPos.NettoPreisUnrabbatiert =
                        konvPos.BruttoPreisUnrabbatiert /
                        ((decimal)vBruttoFaktorBasis + position.Ustprozent);
                    konvPos.BruttoPreis = position.Brutto - (position.Rabatt ?? 0);
                    konvPos.NettoPreis = konvPos.BruttoPreis /
                                         ((decimal)vBruttoFaktorBasis + position.Ustprozent);
                }
                else
                {
                    // For net prices, the gross value is net times 1 + rate, and a null Rabatt
                    // counts as 0. Example: Netto 100, Rabatt 10 and Ustprozent 0.2 give unrounded
                    // undiscounted gross 120, net 90 and gross 108. None of these values is
                    // rounded here.
                    konvPos.NettoPreisUnrabbatiert = position.Netto;
                    konvPos.BruttoPreisUnrabbatiert =
                        konvPos.NettoPreisUnrabbatiert * (1 + position.Ustprozent);
                    konvPos.NettoPreis = position.Netto - (position.Rabatt ?? 0);
                    konvPos.BruttoPreis = konvPos.NettoPreis * (1 + position.Ustprozent);
                }

                // Preis is copied as is; its null check at the end of the loop decides whether
                // totals are printed.
                konvPos.Preis = position.Preis;


                // The printed unit price follows the global PreiseSindBrutto setting, not the
                // position's own IstPreisBrutto flag.
                if (AppSettings.PreiseSindBrutto)
                {
                    konvPos.Einzelpreis = konvPos.BruttoPreis;
                }
                else
                {
                    konvPos.Einzelpreis = konvPos.NettoPreis;
                }

                konvPos.RabattBetrag = position.Rabatt;
                konvPos.RabattProzent = position.Rabattprozent;

                konvPos.MwStBetrag = position.UstGesamt;
                konvPos.MwStProzent = position.Ustprozent;

                // Line totals come from the position's own computed totals. Only the gross
                // discount is derived here: the net discount total times 1 + rate, rounded to two
                // decimals, so 10 at rate 0.2 gives 12.00.
                konvPos.GesamtNettoBetrag = position.NettoGesamt;
                konvPos.GesamtBruttoBetrag = position.BruttoGesamt;
                konvPos.GesamtRabattBetrag = position.RabattGesamt ?? 0;
                konvPos.GesamtRabattBetragNetto = position.RabattGesamt ?? 0;
                konvPos.GesamtRabattBetragBrutto =
                    Helpers.RoundTo2Decimal((position.RabattGesamt ?? 0) * ((decimal)vBruttoFaktorBasis + position.Ustprozent));
                // GesamtRabattBetrag and GesamtBetrag follow the same gross/net setting as the
                // unit price, replacing the value set just above.
                if (AppSettings.PreiseSindBrutto)
                {
                    konvPos.GesamtRabattBetrag = konvPos.GesamtRabattBetragBrutto;
                    konvPos.GesamtBetrag = konvPos.GesamtBruttoBetrag;
                }
                else
                {
                    konvPos.GesamtRabattBetrag = konvPos.GesamtRabattBetragNetto;
                    konvPos.GesamtBetrag = konvPos.GesamtNettoBetrag;
                }

                // GesamtBetragAlternativ is filled only for regular positions, so a sum over it
                // leaves alternative positions out.
                if (konvPos.IstAlternativ != true)
                {
                    konvPos.GesamtBetragAlternativ = konvPos.GesamtBetrag;
                }

                konvPos.GesamtMwStBetrag = position.UstGesamt;
                konvPos.GesamtBruttoBetrag = position.BruttoGesamt;

                konvPos.Feld1 = position.Feld1.WhitespaceToNullString();
                konvPos.Feld2 = position.Feld2.WhitespaceToNullString();
                konvPos.Feld3 = position.Feld3.WhitespaceToNullString();
                konvPos.Feld4 = position.Feld4.WhitespaceToNullString();
                konvPos.Feld5 = position.Feld5.WhitespaceToNullString();
                konvPos.Feld6 = position.Feld6.WhitespaceToNullString();
                konvPos.Feld7 = position.Feld7.WhitespaceToNullString();
                konvPos.Feld8 = position.Feld8.WhitespaceToNullString();
                konvPos.Feld9 = position.Feld9.WhitespaceToNullString();
                konvPos.Feld10 = position.Feld10.WhitespaceToNullString();
                konvPos.Feld11 = position.Feld11.WhitespaceToNullString();
                konvPos.Feld12 = position.Feld12.WhitespaceToNullString();
                konvPos.Feld13 = position.Feld13.WhitespaceToNullString();
                konvPos.Feld14 = position.Feld14.WhitespaceToNullString();
                konvPos.Feld15 = position.Feld15.WhitespaceToNullString();
                konvPos.Feld16 = position.Feld16.WhitespaceToNullString();
                konvPos.Feld17 = position.Feld17.WhitespaceToNullString();
                konvPos.Feld18 = position.Feld18.WhitespaceToNullString();
                konvPos.Feld19 = position.Feld19.WhitespaceToNullString();
                konvPos.Feld20 = position.Feld20.WhitespaceToNullString();
                konvPos.Zahl1 = position.Zahl1;
                konvPos.Zahl2 = position.Zahl2;
                konvPos.Zahl3 = position.Zahl3;
                konvPos.Zahl4 = position.Zahl4;
                konvPos.Zahl5 = position.Zahl5;
                konvPos.Zahl6 = position.Zahl6;
                konvPos.Zahl7 = position.Zahl7;
                konvPos.Zahl8 = position.Zahl8;
                konvPos.Zahl9 = position.Zahl9;
                konvPos.Zahl10 = position.Zahl10;
                konvPos.Datum1 = position.Datum1;
                konvPos.Datum2 = position.Datum2;
                konvPos.Datum3 = position.Datum3;
                konvPos.Datum4 = position.Datum4;
                konvPos.Datum5 = position.Datum5;
                konvPos.Datum6 = position.Datum6;
                // Index is the 1-based running number in print order: the count of rows already
                // added plus one. It does not depend on the stored position index.
                konvPos.Index = result.ArtikelPositionen.Count + 1;
                konvPos.Deckungsbeitrag = position.Deckungsbeitrag;
                konvPos.Einkaufspreis = position.Einkaufspreis;


                // Product data is loaded for each position that has a product id. A missing id, or
                // a product that is not found, skips the block and leaves image, numbers and list
                // prices unset.
                var produkt = position.ProduktID != null ? ProduktDataAccess.Get((int)position.ProduktID) : null;
                if (produkt != null)
                {
                    konvPos.Bild = Common.BitmapFromBuffer(produkt.Bild);
                    konvPos.Artikelnummer = produkt.Artikelnummer;
                    konvPos.Nummer = produkt.Nummer;
                    konvPos.Barcode = produkt.Barcode;

                    // The position's purchase price wins; the product's is used only when the
                    // position has none.
                    if (konvPos.Einkaufspreis == null)
                    {
                        konvPos.Einkaufspreis = produkt.Einkaufspreis;
                    }
                    konvPos.PreisFirma = produkt.Minimalpreis;
                    konvPos.PreisPrivate = produkt.Maximalpreis;
                    konvPos.Preiseinheit = produkt.Preiseinheit;
                    // For shopping lists, each custom field that is still null on the report row
                    // after the copies above is filled from the product, so position values take
                    // precedence.
                    if (Typ == (int)DokumentTyp.Einkaufsliste)
                    {
                        if (konvPos.Feld1 == null) konvPos.Feld1 = produkt.Feld1;
                        if (konvPos.Feld2 == null) konvPos.Feld2 = produkt.Feld2;
                        if (konvPos.Feld3 == null) konvPos.Feld3 = produkt.Feld3;
                        if (konvPos.Feld4 == null) konvPos.Feld4 = produkt.Feld4;
                        if (konvPos.Feld5 == null) konvPos.Feld5 = produkt.Feld5;
                        if (konvPos.Feld6 == null) konvPos.Feld6 = produkt.Feld6;
                        if (konvPos.Feld7 == null) konvPos.Feld7 = produkt.Feld7;
                        if (konvPos.Feld8 == null) konvPos.Feld8 = produkt.Feld8;
                        if (konvPos.Feld9 == null) konvPos.Feld9 = produkt.Feld9;
                        if (konvPos.Feld10 == null) konvPos.Feld10 = produkt.Feld10;
                        if (konvPos.Feld11 == null) konvPos.Feld11 = produkt.Feld11;
                        if (konvPos.Feld12 == null) konvPos.Feld12 = produkt.Feld12;
                        if (konvPos.Feld13 == null) konvPos.Feld13 = produkt.Feld13;
                        if (konvPos.Feld14 == null) konvPos.Feld14 = produkt.Feld14;
                        if (konvPos.Feld15 == null) konvPos.Feld15 = produkt.Feld15;
                        if (konvPos.Feld16 == null) konvPos.Feld16 = produkt.Feld16;
                        if (konvPos.Feld17 == null) konvPos.Feld17 = produkt.Feld17;
                        if (konvPos.Feld18 == null) konvPos.Feld18 = produkt.Feld18;
                        if (konvPos.Feld19 == null) konvPos.Feld19 = produkt.Feld19;
                        if (konvPos.Feld20 == null) konvPos.Feld20 = produkt.Feld20;

                        if (konvPos.Zahl1 == null) konvPos.Zahl1 = produkt.Zahl1;
                        if (konvPos.Zahl2 == null) konvPos.Zahl2 = produkt.Zahl2;
                        if (konvPos.Zahl3 == null) konvPos.Zahl3 = produkt.Zahl3;
                        if (konvPos.Zahl4 == null) konvPos.Zahl4 = produkt.Zahl4;
                        if (konvPos.Zahl5 == null) konvPos.Zahl5 = produkt.Zahl5;
                        if (konvPos.Zahl6 == null) konvPos.Zahl6 = produkt.Zahl6;
                        if (konvPos.Zahl7 == null) konvPos.Zahl7 = produkt.Zahl7;
                        if (konvPos.Zahl8 == null) konvPos.Zahl8 = produkt.Zahl8;
                        if (konvPos.Zahl9 == null) konvPos.Zahl9 = produkt.Zahl9;
                        if (konvPos.Zahl10 == null) konvPos.Zahl10 = produkt.Zahl10;

                        if (konvPos.Datum1 == null) konvPos.Datum1 = produkt.Datum1;
                        if (konvPos.Datum2 == null) konvPos.Datum2 = produkt.Datum2;
                        if (konvPos.Datum3 == null) konvPos.Datum3 = produkt.Datum3;
                        if (konvPos.Datum4 == null) konvPos.Datum4 = produkt.Datum4;
                        if (konvPos.Datum5 == null) konvPos.Datum5 = produkt.Datum5;
                        if (konvPos.Datum6 == null) konvPos.Datum6 = produkt.Datum6;
                    }
                }

                // A position without Preis prints without any totals or rate. Every total and
                // MwStProzent is cleared after all values were computed. This happens before
                // AddPos, so such a position is passed on with a null rate and null amounts.
                if ((position.Preis == null))
                {
                    konvPos.GesamtBetrag = null;
                    konvPos.GesamtBruttoBetrag = null;
                    konvPos.GesamtRabattBetrag = null;
                    konvPos.GesamtRabattBetragBrutto = null;
                    konvPos.GesamtRabattBetragNetto = null;
                    konvPos.GesamtMwStBetrag = null;
                    konvPos.GesamtNettoBetrag = null;
                    konvPos.MwStProzent = null;
                }

                result.ArtikelPositionen.Add(konvPos);

                // Each row's rate, VAT total and net total are accumulated into mwcounter; the
                // Summe and Betrag it holds are read back for the configured rates after the loop.
                AddPos(mwcounter, konvPos.MwStProzent, konvPos.GesamtMwStBetrag, konvPos.GesamtNettoBetrag);
            }

            // Document-level totals come from the document's own properties, not from summing the
            // rows above. ArtikelRabattProzent is the net discount divided by the undiscounted
            // net: discount 10 and net 90 give 10 / 100 = 0.1.
            result.Summen.ArtikelNettoBetrag = ArtikelNetto;
            result.Summen.ArtikelRabattBetrag = ArtikelRabattBetrag;
            result.Summen.ArtikelRabattBetragNetto = ArtikelRabattBetragNetto;
            result.Summen.ArtikelRabattBetragBrutto = ArtikelRabattBetragBrutto;
            result.Summen.ArtikelMwStBetrag = ArtikelUst;
            result.Summen.ArtikelBruttoBetrag = ArtikelBrutto;
            result.Summen.ArtikelRabattProzent = Helpers.Divide(result.Summen.ArtikelRabattBetragNetto,
                result.Summen.ArtikelNettoBetrag + result.Summen.ArtikelRabattBetragNetto, 0M);

            result.Summen.GesamtNettoBetrag = GesamtPreisNetto;
            result.Summen.GesamtRabattBetrag = GesamtRabattBetrag;
            // The net and gross total discounts and their percentage are zeroed here and
            // recomputed after the tax-exemption step.
            result.Summen.GesamtRabattBetragNetto = 0;
            result.Summen.GesamtRabattBetragBrutto = 0;
            result.Summen.GesamtRabattProzent = 0;
            result.Summen.GesamtMwStSumme = GesamtUst;
            result.Summen.GesamtMwStBetrag = result.Summen.GesamtMwStSumme;
            result.Summen.GesamtBruttoBetrag = GesamtPreisBrutto;
            result.Summen.SaldoRK = SaldoRK;

            result.Summen.IstLohnNetto = IstLohnNetto;
            result.Summen.IstLohnUst = IstLohnUst;
            result.Summen.IstLohnBrutto = IstLohnBrutto;

            // HatRabatt treats a null article discount as none. HatUSt is true for any non-zero
            // total VAT, including a negative one.
            result.Dokument.HatRabatt = (result.Summen.ArtikelRabattBetrag ?? 0) != 0;
            result.Dokument.HatUSt = result.Summen.GesamtMwStSumme != 0;


            // Only invoice types get an exemption text. With VAT accounting enabled, the text is
            // set only for documents marked KeineUSt. It prefers the document's text, then the
            // customer's, or the app setting when the master customer was not found. Unmarked
            // invoices leave it unset. With VAT accounting disabled, every invoice gets the app
            // setting text. All other types clear it.
            if (Typ == (int)DokumentTyp.Rechnung
                || Typ == (int)DokumentTyp.Proformarechnung
                || Typ == (int)DokumentTyp.Schlussrechnung
                || Typ == (int)DokumentTyp.Teilrechnung
                || Typ == (int)DokumentTyp.Abschlagsrechnung
                || Typ == (int)DokumentTyp.Rechnung2
                || Typ == (int)DokumentTyp.Rechnung3
                || Typ == (int)DokumentTyp.Rechnung4
                || Typ == (int)DokumentTyp.Rechnung5
                || Typ == (int)DokumentTyp.Rechnung6
                || Typ == (int)DokumentTyp.Rechnung7
                || Typ == (int)DokumentTyp.Rechnung8
                || Typ == (int)DokumentTyp.Rechnung9
                || Typ == (int)DokumentTyp.Rechnung10
                )
            {
                if (AppSettings.VerrechneUst)
                {
                    if (KeineUSt == true)
                    {
                        if (kunde != null)
                        {
                            result.Dokument.Umsatzsteuerbefreiung = UstBefreiungText ?? kunde.UstBefreiungText;
                        }
                        else
                        {
                            result.Dokument.Umsatzsteuerbefreiung = UstBefreiungText ?? AppSettings.UStBefreiungText;
                        }
                    }
                }
                else
                {
                    result.Dokument.Umsatzsteuerbefreiung = AppSettings.UStBefreiungText;
                }
            }
            else
            {
                result.Dokument.Umsatzsteuerbefreiung = null;
            }

            // HatUidUndUSt needs both a customer Uid and non-zero VAT.
            result.Dokument.HatUidUndUSt = result.Dokument.HatUid && result.Dokument.HatUSt;
            // The total discounts are stored with the sign of RabattBrutto and RabattNetto
            // flipped. The percentage below divides that amount by the total plus that amount.
            // Example in net mode: RabattNetto -10 and GesamtNettoBetrag 90 give
            // GesamtRabattBetragNetto 10 and GesamtRabattProzent 10 / (90 + 10) = 0.1.
            result.Summen.GesamtRabattBetragBrutto = -RabattBrutto;
            result.Summen.GesamtRabattBetragNetto = -RabattNetto;

            // The four surcharge amounts and the shown total discount follow the gross/net
            // setting. Both branches overwrite GesamtRabattBetrag, which was first set from the
            // document above.
            if (AppSettings.PreiseSindBrutto)
            {
                result.Summen.ZuAbschlagBetrag1 = RabattProzentBetragBrutto;
                result.Summen.ZuAbschlagBetrag2 = RabattFixBetragBrutto;
                result.Summen.ZuAbschlagBetrag3 = RabattProzentBetrag2Brutto;
                result.Summen.ZuAbschlagBetrag4 = RabattFixBetrag2Brutto;

                result.Summen.GesamtRabattProzent =
                    Helpers.Divide(result.Summen.GesamtRabattBetragBrutto,
                        result.Summen.GesamtBruttoBetrag + result.Summen.GesamtRabattBetragBrutto,
                        0M);
                result.Summen.GesamtRabattBetrag = result.Summen.GesamtRabattBetragBrutto;
            }
            else
            {
                result.Summen.ZuAbschlagBetrag1 = RabattProzentBetragNetto;
                result.Summen.ZuAbschlagBetrag2 = RabattFixBetragNetto;
                result.Summen.ZuAbschlagBetrag3 = RabattProzentBetrag2Netto;
                result.Summen.ZuAbschlagBetrag4 = RabattFixBetrag2Netto;

                result.Summen.GesamtRabattProzent =
                    Helpers.Divide(result.Summen.GesamtRabattBetragNetto,
                        result.Summen.GesamtNettoBetrag + result.Summen.GesamtRabattBetragNetto,
                        0M);
                result.Summen.GesamtRabattBetrag = result.Summen.GesamtRabattBetragNetto;
            }

            // Slots 1 and 3 hold percentages and slots 2 and 4 hold fixed amounts. Only
            // ZuAbSchlagBetrag1 and ZuAbSchlagBetrag3 are copied as ZuAbschlagProzent values and
            // formatted with p2 below.
            result.Summen.ZuAbschlagProzent1 = ZuAbSchlagBetrag1;
            result.Summen.ZuAbschlagProzent2 = ZuAbSchlagBetrag3;
            // These raw texts stand only when no surcharge amount is present. If any is present,
            // the block below replaces all four with formatted captions or null.
            result.Summen.ZuAbschlagText1 = ZuAbSchlagText1;
            result.Summen.ZuAbschlagText2 = ZuAbSchlagText2;
            result.Summen.ZuAbschlagText3 = ZuAbSchlagText3;
            result.Summen.ZuAbschlagText4 = ZuAbSchlagText4;


            // The fifth, net-based surcharge has its own text, rate and calculated amount. Its
            // text is dropped when no rate is set, so no label prints without a value.
            result.Summen.ZuAbschlagText5 = NettoAbSchlagText1;
            result.Summen.ZuAbschlagProzent5 = NettoAbschlagBetrag;
            result.Summen.ZuAbschlagBetrag5 = NettoAbschlagBetragCalc;

            if (result.Summen.ZuAbschlagProzent5 == null)
            {
                result.Summen.ZuAbschlagText5 = null;
            }

            // The VAT share of each of the four surcharges is copied in both price modes.
            result.Summen.ZuAbschlagUStBetrag1 = RabattProzentBetragUst;
            result.Summen.ZuAbschlagUStBetrag2 = RabattFixBetragUst;
            result.Summen.ZuAbschlagUStBetrag3 = RabattProzentBetrag2Ust;
            result.Summen.ZuAbschlagUStBetrag4 = RabattFixBetrag2Ust;

            // Only surcharges 1 to 4 count; the fifth does not switch the surcharge section on.
            result.Dokument.HatZuOderAbschlag =
                result.Summen.ZuAbschlagBetrag1 != null ||
                result.Summen.ZuAbschlagBetrag2 != null ||
                result.Summen.ZuAbschlagBetrag3 != null ||
                result.Summen.ZuAbschlagBetrag4 != null;
            if (result.Dokument.HatZuOderAbschlag)
            {
                // The section starts with the article subtotal, gross or net by the price setting,
                // with null taken as 0.
                result.Summen.ZuAbschlagSummeText = AppDataSettings.Localization.AppSettings.Summe;
                if (AppSettings.PreiseSindBrutto)
                {
                    result.Summen.ZuAbschlagSummeBetrag =
                        result.Summen.ArtikelBruttoBetrag ?? 0;
                }
                else
                {
                    result.Summen.ZuAbschlagSummeBetrag =
                        result.Summen.ArtikelNettoBetrag ?? 0;
                }

                // A percentage surcharge is labelled with its percentage, its text and a colon.
                // The p2 format multiplies by 100, so 0.05 with text Skonto gives "5.00 % Skonto:"
                // in a culture-dependent spelling. Without a text, a positive value is labelled
                // Zuschlag, and zero or a negative value Rabatt.
                if (ZuAbSchlagBetrag1 != null)
                {
                    if (!string.IsNullOrWhiteSpace(ZuAbSchlagText1))
                    {
                        result.Summen.ZuAbschlagText1 = string.Format("{1:p2} {0}:", ZuAbSchlagText1,
                            ZuAbSchlagBetrag1);
                    }
                    else
                    {
                        if (ZuAbSchlagBetrag1 > 0)
                        {
                            result.Summen.ZuAbschlagText1 = string.Format("{1:p2} {0}:",
                                RabattWindowRes.Zuschlag,
                                ZuAbSchlagBetrag1);
                        }
                        else
                        {
                            result.Summen.ZuAbschlagText1 = string.Format("{1:p2} {0}:", RabattWindowRes.Rabatt,
                                ZuAbSchlagBetrag1);
                        }
                    }
                }
                else
                {
                    result.Summen.ZuAbschlagText1 = null;
                }

                // A fixed surcharge keeps only its text and a colon. Without a text, a positive
                // amount is labelled Zuschlag, and zero or a negative amount Abschlag.
                if (ZuAbSchlagBetrag2 != null)
                {
                    if (!string.IsNullOrWhiteSpace(ZuAbSchlagText2))
                    {
                        result.Summen.ZuAbschlagText2 = ZuAbSchlagText2 + ":";
                    }
                    else
                    {
                        if (ZuAbSchlagBetrag2 > 0)
                        {
                            result.Summen.ZuAbschlagText2 = RabattWindowRes.Zuschlag + ":";
                        }
                        else
                        {
                            result.Summen.ZuAbschlagText2 = RabattWindowRes.Abschlag + ":";
                        }
                    }
                }
                else
                {
                    result.Summen.ZuAbschlagText2 = null;
                }

                // Same rule as slot 1, applied to the second percentage surcharge.
                if (ZuAbSchlagBetrag3 != null)
                {
                    if (!string.IsNullOrWhiteSpace(ZuAbSchlagText3))
                    {
                        result.Summen.ZuAbschlagText3 = string.Format("{1:p2} {0}:", ZuAbSchlagText3,
                            ZuAbSchlagBetrag3);
                    }
                    else
                    {
                        if (ZuAbSchlagBetrag3 > 0)
                        {
                            result.Summen.ZuAbschlagText3 = string.Format("{1:p2} {0}:",
                                RabattWindowRes.Zuschlag,
                                ZuAbSchlagBetrag3);
                        }
                        else
                        {
                            result.Summen.ZuAbschlagText3 = string.Format("{1:p2} {0}:", RabattWindowRes.Rabatt,
                                ZuAbSchlagBetrag3);
                        }
                    }
                }
                else
                {
                    result.Summen.ZuAbschlagText3 = null;
                }

                // Same rule as slot 2, applied to the second fixed surcharge.
                if (ZuAbSchlagBetrag4 != null)
                {
                    if (!string.IsNullOrWhiteSpace(ZuAbSchlagText4))
                    {
                        result.Summen.ZuAbschlagText4 = ZuAbSchlagText4 + ":";
                    }
                    else
                    {
                        if (ZuAbSchlagBetrag4 > 0)
                        {
                            result.Summen.ZuAbschlagText4 = RabattWindowRes.Zuschlag + ":";
                        }
                        else
                        {
                            result.Summen.ZuAbschlagText4 = RabattWindowRes.Abschlag + ":";
                        }
                    }
                }
                else
                {
                    result.Summen.ZuAbschlagText4 = null;
                }
            }

            //Umsatzsteuer
            // Callers that only ran Calc (exports, the document list report) have no rate list yet.
            if (UStItemList == null) CalcUStItemList(false);
            var mwstList = UStItemList;

            // The document's full rate list goes to the report unchanged; the slots further below
            // show only its first three entries.
            result.UStListe = UStItemList;

            // The three configured rates are looked up in mwcounter by exact value. A configured
            // rate that no position used leaves its Summe and Betrag unset. Rates other than these
            // three are not placed in these slots.
            result.Summen.USt1Prozent = AppSettings.Ust1;
            result.Summen.USt2Prozent = AppSettings.Ust2;
            result.Summen.USt3Prozent = AppSettings.Ust3;

            if (result.Summen.USt1Prozent != null && mwcounter.ContainsKey(result.Summen.USt1Prozent))
            {
                result.Summen.USt1Summe = mwcounter[result.Summen.USt1Prozent].Summe;
                result.Summen.USt1Betrag = mwcounter[result.Summen.USt1Prozent].Betrag;
            }

            if (result.Summen.USt2Prozent != null && mwcounter.ContainsKey(result.Summen.USt2Prozent))
            {
                result.Summen.USt2Summe = mwcounter[result.Summen.USt2Prozent].Summe;
                result.Summen.USt2Betrag = mwcounter[result.Summen.USt2Prozent].Betrag;
            }

            if (result.Summen?.USt3Prozent != null && mwcounter.ContainsKey(result.Summen.USt3Prozent))
            {
                result.Summen.USt3Summe = mwcounter[result.Summen.USt3Prozent].Summe;
                result.Summen.USt3Betrag = mwcounter[result.Summen.USt3Prozent].Betrag;
            }

            //gemischte Steuersätze
            if (mwstList.Count == 1)
            {
                // With a single rate, only its percentage is copied and the per-rate amount slots
                // stay unset.
                result.Summen.GesamtMwStProzent = mwstList[0].Prozent;
            }
            else if (mwstList.Count == 2)
            {
                // With two rates, each gets its own amount, net and rate slot, in the order of the
                // list.
                result.Summen.GesamtMwSt1Betrag = mwstList[0].Betrag;
                result.Summen.GesamtMwSt1Summe = mwstList[0].Netto;
                result.Summen.GesamtMwSt1Prozent = mwstList[0].Prozent;

                result.Summen.GesamtMwSt2Betrag = mwstList[1].Betrag;
                result.Summen.GesamtMwSt2Summe = mwstList[1].Netto;
                result.Summen.GesamtMwSt2Prozent = mwstList[1].Prozent;
            }
            else if (mwstList.Count > 2)
            {
                // With more than two rates, only the first three entries fill slots and further
                // rates appear only in UStListe. An empty list sets nothing.
                result.Summen.GesamtMwSt1Betrag = mwstList[0].Betrag;
                result.Summen.GesamtMwSt1Summe = mwstList[0].Netto;
                result.Summen.GesamtMwSt1Prozent = mwstList[0].Prozent;

                result.Summen.GesamtMwSt2Betrag = mwstList[1].Betrag;
                result.Summen.GesamtMwSt2Summe = mwstList[1].Netto;
                result.Summen.GesamtMwSt2Prozent = mwstList[1].Prozent;

                result.Summen.GesamtMwSt3Betrag = mwstList[2].Betrag;
                result.Summen.GesamtMwSt3Summe = mwstList[2].Netto;
                result.Summen.GesamtMwSt3Prozent = mwstList[2].Prozent;
            }

            // The open amounts default to 0 when the document has none.
            result.Summen.OffenBetrag = OffenerBetrag ?? 0;
            result.Summen.OffeneSumme = OffeneSumme ?? 0;
            // Payments come from GetZahlungen with the same vBuchungen. Supplied bookings are
            // filtered to those that have a type and are not in draft status, sorted by Nummer;
            // without them, GetBuchungen supplies the list. With pGenerateZahlungen false,
            // Zahlungen and Buchungen keep what the new ReportDokument starts with, and
            // HatZahlungen is false.
            if (pGenerateZahlungen)
            {
                result.Zahlungen = GetZahlungen(vBuchungen).ToList();
                result.Dokument.HatZahlungen = result.Zahlungen.Count > 0;
                if (vBuchungen != null)
                {
                    result.Buchungen = vBuchungen.Where(pBuchung => pBuchung.Typ != null && pBuchung.Status != (int)BuchungsStatus.Entwurf).OrderBy(pX => pX.Nummer).ToList();
                }
                else
                {
                    result.Buchungen = GetBuchungen().ToList();
                }
            }
            else
            {
                result.Dokument.HatZahlungen = false;
            }

            // Rounding runs after the VAT slots and payments were filled, so only the gross total
            // and the open amount are rounded and the VAT and net figures stay exact. It runs
            // before the reminder and text steps, which therefore see the rounded gross total.
            if (AppSettings.RappenRundung)
            {
                result.Summen.GesamtBruttoBetrag =
                    Helpers.RappenRundung(result.Summen.GesamtBruttoBetrag ?? 0);
                result.Summen.OffenBetrag =
                    Helpers.RappenRundung(result.Summen.OffenBetrag ?? 0);
            }

            //Mandant
            result.Mandant.Name = ZfName;
            // The issuing company block repeats the Zf* values already copied onto Dokument.
            result.Mandant.Uid = ZfUid;
            result.Mandant.Anschrift = ZfAnschrift;
            result.Mandant.Postfach = ZfPostfach;
            result.Mandant.Ort = ZfOrt;
            result.Mandant.Plz = ZfPlz;
            result.Mandant.Land = ZfLand;
            result.Mandant.Telefon = ZfTelefon;
            result.Mandant.Email = ZfEmail;
            result.Mandant.Kontakt = ZfKontakt;
            result.Mandant.Kontoinhaber = ZfKontoInhaber;
            result.Mandant.Iban = ZfIban;
            result.Mandant.Bic = ZfBic;
            result.Mandant.Lieferantennummer = ZfLieferantennummer;
            result.Mandant.Steuernummer = ZfSteuernummer;
            result.Mandant.Kuerzel = ZfKuerzel;
            result.Mandant.ElektronischeAdresse = ZfElectronicAddress;
            result.Mandant.GlobalID = ZfGlobalID;
            result.Mandant.GlobalIDSchema = ZfGlobalIDSchema;
            result.Mandant.ElektronischeAdresseSchema = ZfElectronicAddressScheme;


            //Mahnung
            if (Typ == (int)DokumentTyp.Zahlungserinnerung
                || Typ == (int)DokumentTyp.ErsteMahnung
                || Typ == (int)DokumentTyp.LetzteMahnung
               )
            {
                // Reminder data is built only for the three reminder types. Other types keep
                // result.Mahnung as newly created, although it is still passed to the text
                // replacement below.
                result.Mahnung.Iban = ZfIban;
                result.Mahnung.Bic = ZfBic;
                result.Mahnung.GesamtSumme = result.Summen.GesamtBruttoBetrag;
                // OffeneSumme prefers the document's OffenerBetrag as stored and takes the rounded
                // gross total only when that is null.
                result.Mahnung.OffeneSumme = OffenerBetrag ?? result.Summen.GesamtBruttoBetrag;
                result.Mahnung.Rechnung = result.Dokument.Referenz;

                // Deadline days come from the setting for each reminder level; fee and interest
                // are set for the first two levels only.
                if (Typ == (int)DokumentTyp.Zahlungserinnerung)
                {
                    result.Mahnung.ZahlungszielTage = AppSettings.MahnungZahlungserinnerungFrist;
                    result.Mahnung.Mahnkosten = AppSettings.MahnungZahlungserinnerungGebühr;
                    result.Mahnung.MahnzinsenProzent = AppSettings.MahnungZahlungserinnerungZinsen;
                }
                else if (Typ == (int)DokumentTyp.ErsteMahnung)
                {
                    result.Mahnung.ZahlungszielTage = AppSettings.MahnungErsteMahnungFrist;
                    result.Mahnung.Mahnkosten = AppSettings.MahnungZahlungserinnerungGebühr;
                    result.Mahnung.MahnzinsenProzent = AppSettings.MahnungZahlungserinnerungZinsen;
                }
                else if (Typ == (int)DokumentTyp.LetzteMahnung)
                {
                    result.Mahnung.ZahlungszielTage = AppSettings.MahnungLetzteMahnungFrist;
                }

                // The deadline is the document's Nextmahnung. The reference date is the service
                // date, or the document date when there is none.
                result.Mahnung.Zahlungsziel = result.Dokument.Faellig;
                result.Mahnung.Stichtag = Leistungsdatum ?? Datum;
                result.Mahnung.Datum = Datum;
                // Text replacement runs after the other data steps because it receives the filled
                // Mahnung, result, Dokument and Kunde objects. With pNeedReplaceTextRtf false, all
                // four text blocks stay unset.
                if (pNeedReplaceTextRtf)
                {
                    // In test mode the texts come from Kopftext, Haupttext, Extratext and
                    // Schlusstext, which are accessed without ?. and so must be non-null.
                    // Otherwise the *Mem texts are used, and a missing one passes null to
                    // ReplaceTextRtf.
                    if (pTestData)
                    {
                        result.Kopftext = RtfHelpers.ReplaceTextRtf(Kopftext.TextVal,
                                                        result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Haupttext = RtfHelpers.ReplaceTextRtf(Haupttext.TextVal,
                                                       result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Extratext = RtfHelpers.ReplaceTextRtf(Extratext.TextVal,
                                                      result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Schlusstext = RtfHelpers.ReplaceTextRtf(Schlusstext.TextVal,
                                                      result.Mahnung, result, result.Dokument, result.Kunde);
                    }
                    else
                    {
                        result.Kopftext = RtfHelpers.ReplaceTextRtf(KopftextMem?.TextVal,
                                                        result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Haupttext = RtfHelpers.ReplaceTextRtf(HaupttextMem?.TextVal,
                                                       result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Extratext = RtfHelpers.ReplaceTextRtf(ExtratextMem?.TextVal,
                                                      result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Schlusstext = RtfHelpers.ReplaceTextRtf(SchlusstextMem?.TextVal,
                                                      result.Mahnung, result, result.Dokument, result.Kunde);
                    }
                }
            }
            else if (Typ == (int)DokumentTyp.Registrierkassenbeleg)
            {
                // Register receipts take header and footer from the register settings in both
                // modes and use the ReplaceTextRtf overload without Mahnung. Only the body texts
                // differ between test and stored data, and here both are read with ?.
                if (pNeedReplaceTextRtf)
                {
                    if (pTestData)
                    {
                        result.Kopftext = RtfHelpers.ReplaceTextRtf(AppSettings.RegistrierkasseKopftext, result,
                            result.Dokument, result.Kunde);
                        result.Schlusstext = RtfHelpers.ReplaceTextRtf(AppSettings.RegistrierkasseFusstext, result,
                            result.Dokument, result.Kunde);
                        result.Haupttext = RtfHelpers.ReplaceTextRtf(Haupttext?.TextVal, result, result.Dokument, result.Kunde);
                        result.Extratext = RtfHelpers.ReplaceTextRtf(Extratext?.TextVal, result, result.Dokument, result.Kunde);
                    }
                    else
                    {
                        result.Kopftext = RtfHelpers.ReplaceTextRtf(AppSettings.RegistrierkasseKopftext, result,
                            result.Dokument, result.Kunde);
                        result.Schlusstext = RtfHelpers.ReplaceTextRtf(AppSettings.RegistrierkasseFusstext, result,
                            result.Dokument, result.Kunde);
                        result.Haupttext = RtfHelpers.ReplaceTextRtf(HaupttextMem?.TextVal, result, result.Dokument, result.Kunde);
                        result.Extratext = RtfHelpers.ReplaceTextRtf(ExtratextMem?.TextVal, result, result.Dokument, result.Kunde);
                    }
                }
            }
            else
            {
                // All other types use the same text sources as reminders and pass the unfilled
                // Mahnung object.
                if (pNeedReplaceTextRtf)
                {
                    if (pTestData)
                    {
                        result.Kopftext = RtfHelpers.ReplaceTextRtf(Kopftext.TextVal,
                                                        result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Haupttext = RtfHelpers.ReplaceTextRtf(Haupttext.TextVal,
                                                       result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Extratext = RtfHelpers.ReplaceTextRtf(Extratext.TextVal,
                                                      result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Schlusstext = RtfHelpers.ReplaceTextRtf(Schlusstext.TextVal,
                                                      result.Mahnung, result, result.Dokument, result.Kunde);
                    }
                    else
                    {
                        result.Kopftext = RtfHelpers.ReplaceTextRtf(KopftextMem?.TextVal,
                                                        result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Haupttext = RtfHelpers.ReplaceTextRtf(HaupttextMem?.TextVal,
                                                       result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Extratext = RtfHelpers.ReplaceTextRtf(ExtratextMem?.TextVal,
                                                      result.Mahnung, result, result.Dokument, result.Kunde);
                        result.Schlusstext = RtfHelpers.ReplaceTextRtf(SchlusstextMem?.TextVal,
                                                      result.Mahnung, result, result.Dokument, result.Kunde);
                    }
                }
            }
            // Payment QR data is produced only when VersionSettings.HasRechnungsKreis is set. It
            // comes after everything else because GenerateQrBillPaymentPartData is called on the
            // result once totals and company data are in place.
            if (VersionSettings.HasRechnungsKreis)
            {
                //QrCode
                result.Dokument.PaymentQrCode = GeneratePaymentQrCode();
                result.Dokument.QrBillData = result.GenerateQrBillPaymentPartData();
            }

        }
        catch (Exception e)
        {
            // Any exception is handled and shown to the user, and the method still returns the
            // result filled up to the failing step. Callers therefore cannot tell a partial result
            // from a complete one by the return value alone.
            Common.HandleException(e);
            Common.ShowExceptionMessageBox(e);
        }

        return result;
    }
}
