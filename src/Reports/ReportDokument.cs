/*
 * Holds the data that report layouts bind to for invoices, offers, delivery notes and reminders,
 * and derives the Swiss QR-bill payment part from it. ReportDokument gathers the document header
 * (ReportDaten), customer, totals, reminder and company parts, plus position, payment and tax
 * lists. Its QRBillPaymentPartData property calls GenerateQrBillPaymentPartData on every read.
 * That method takes the creditor from the document's Zf fields, falling back to the AppSettings
 * company values, and the debtor from Kunde.ReAd. It then builds the QR code text and the display
 * strings. ReportDaten, ReportMahnung, ReportMandant and ReportAdresse are serializable data
 * holders with only a few derived read-only properties.
 */
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SelteFen.Reports
{
    #region Dokument
    /// <summary>
    /// Dokument Klasse welche für die Rechnung, Offertundn Lieferschein wie auch immer..... genutzt wird.
    /// Sie wird je nach Dokumententype entsprechend befüllt.
    /// </summary>
    [Serializable]
    public class ReportDokument
    {
        #region Properties ...
        /// <summary>
        /// Header data for the document. Its Zf fields, Waehrungsymbol, Referenz, Betreff and
        /// Faellig also feed the QR-bill.
        /// </summary>
        public ReportDaten Dokument { get; set; }
        /// <summary>
        /// The debtor for the QR-bill comes from Kunde.ReAd. If Kunde or its ReAd is null, the
        /// payment part comes back empty.
        /// </summary>
        public DAL.Kunde Kunde { get; set; }
        /// <summary>
        /// GesamtBruttoBetrag is the amount in both the QR code text and the display fields.
        /// </summary>
        public ReportSummen Summen { get; set; }
        public ReportMahnung Mahnung { get; set; }
        public ReportMandant Mandant { get; set; }

        /// <summary>
        /// Free text blocks for the layout. The constructor never sets them, so they stay null
        /// until a caller fills them.
        /// </summary>
        public string Kopftext { get; set; }
        public string Haupttext { get; set; }
        public string Extratext { get; set; }
        public string Schlusstext { get; set; }

        public List<ReportPositionen> ArtikelPositionen { get; set; }
        public List<DAL.Buchung> Zahlungen { get; set; }
        /// <summary>
        /// Unlike Zahlungen, this list is not created in the constructor and stays null until
        /// assigned.
        /// </summary>
        public List<DAL.Buchung> Buchungen { get; set; }
        public List<UStItem> UStListe { get; set; }

        /// <summary>
        /// True once the document has a print timestamp, which marks this print as a copy. It is
        /// false when Dokument is null.
        /// </summary>
        public bool IstKopie => Dokument?.Gedruckt != null;
        /// <summary>
        /// Not cached. Each read rebuilds the whole payment part, so repeated bindings repeat the
        /// address splitting and formatting.
        /// </summary>
        public QRBillPaymentPartData QRBillPaymentPartData => GenerateQrBillPaymentPartData();
        #endregion

        #region Construct ...
        /// <summary>
        /// Creates the parts and lists the layouts read, so bindings find empty objects rather than
        /// null. Buchungen and the text properties are left null.
        /// </summary>
        public ReportDokument()
        {
            ArtikelPositionen = new List<ReportPositionen>();
            Kunde = new DAL.Kunde();
            Dokument = new ReportDaten();
            Summen = new ReportSummen();
            Mahnung = new ReportMahnung();
            Zahlungen = new List<DAL.Buchung>();

            UStListe = new List<UStItem>();
            Mandant = new ReportMandant();
        }
        #endregion

        /// <summary>
        /// Builds the QR-bill payment part. Each creditor value is the document's Zf field, or the
        /// AppSettings company value when that field is null. The debtor comes from Kunde.ReAd and
        /// the amount from Summen. It returns an empty QRBillPaymentPartData in three cases: no
        /// creditor street, no Kunde or ReAd, or any exception, which is first passed to
        /// Common.HandleException.
        /// </summary>
        public QRBillPaymentPartData GenerateQrBillPaymentPartData()
        {
            try
            {
                // Three display lines: name, street, then postcode and town on one line. The same
                // fallbacks are used as for the coded fields below.
                var strCreditor = $"{Dokument.ZfName ?? AppSettings.MandantName}{Environment.NewLine}{Dokument.ZfAnschrift ?? AppSettings.MandantAnschrift}{Environment.NewLine}{Dokument.ZfPlz ?? AppSettings.MandantPlz} {Dokument.ZfOrt ?? AppSettings.MandantOrt}";
                var strUltimateCreditor = $"{Dokument.ZfName ?? AppSettings.MandantName}{Environment.NewLine}{Dokument.ZfAnschrift ?? AppSettings.MandantAnschrift}{Environment.NewLine}{Dokument.ZfPlz ?? AppSettings.MandantPlz} {Dokument.ZfOrt ?? AppSettings.MandantOrt}";

                // Split address into parts
                var strAddress = Dokument.ZfAnschrift ?? AppSettings.MandantAnschrift;
                string strAddressNumber = string.Empty;
                string strAddressStreet = string.Empty;
                if (!string.IsNullOrWhiteSpace(strAddress))
                {
                    // The last space-separated word counts as the house number. For example,
                    // "Bahnhofstrasse 12" gives number "12" and street "Bahnhofstrasse". A
                    // single word such as "Hauptweg" is the street, and the number stays empty.
                    var streetArr = strAddress.Split(' ');
                                                           // last part the street number
                    if (streetArr.Length > 1) strAddressNumber = streetArr[streetArr.Length - 1];
                    strAddressStreet = strAddress.Replace(" " + strAddressNumber, ""); // rest is the street without no
                }

                // Without a creditor street there is no usable structured address, so an empty
                // payment part is returned before any debtor work.
                if (string.IsNullOrWhiteSpace(strAddress))
                    return new QRBillPaymentPartData();

                // Zip Code
                var strZipCode = Dokument.ZfPlz ?? AppSettings.MandantPlz;

                // The country line of the code is whatever IsoCodeHelper returns for the country
                // text. Zf land takes priority over the company land.
                var strCountry = Konfig.IsoCodeHelper.GetISO2FromCountryGermanLang(Dokument.ZfLand ?? AppSettings.MandantLand);


                // Only in this branch is a filled payment part built; every other path ends in an
                // empty one.
                if (Kunde!= null && Kunde.ReAd != null)
                {
                    // Debtor display text: company name, street, an optional postcode, town, and a
                    // trailing line break. The postcode and its space appear only when ReAd.Plz is
                    // non-empty.
                    var strDebitor = Kunde.FirmaName + Environment.NewLine + Kunde.ReAd.Strasse + Environment.NewLine + (
                              string.IsNullOrEmpty(Kunde.ReAd.Plz) ? "" : Kunde.ReAd.Plz + " ") + Kunde.ReAd.Ort+Environment.NewLine;

                    var streetNumber = String.Empty;
                    var street = String.Empty;
                    if (!string.IsNullOrWhiteSpace(Kunde.ReAd.Strasse))
                    {
                        // The debtor street is split like the creditor street, taking the last
                        // word as the house number.
                        var streetArr = Kunde.ReAd.Strasse.Split(' ');
                        if (streetArr.Length > 1)
                        {
                            // last part the street number
                            streetNumber = streetArr[streetArr.Length - 1];
                            street = Kunde.ReAd.Strasse.Replace(" " + streetNumber, ""); // rest is the street
                        }
                        else
                            street = Kunde.ReAd.Strasse;
                    }


                    // The debtor country comes from the billing address land first.
                    string strDebitorCountry = Konfig.IsoCodeHelper.GetISO2FromCountryGermanLang(Kunde.ReAd.Land);

                    //IMPORTANT: If no land was selected in search AdrLand like mandant land this could be wroing. In this case we have to ask the debtor country of the address.
                    if (string.IsNullOrWhiteSpace(strDebitorCountry))
                    {
                        // => first try with the debitor address
                        strDebitorCountry = Konfig.IsoCodeHelper.GetISO2FromCountryGermanLang(Kunde.AdrLand);

                        // if no the  address country countr we set it to CH
                        strDebitorCountry = strDebitorCountry ?? "CH";
                    }


                    var strDebitorZip = Kunde.ReAd.Plz;
                    // for swiss remove start of ch at the post code

                    if (strDebitorZip != null && strDebitorZip.StartsWith("CH") && Kunde.ReAd.Plz != null)
                    {
                        strDebitorZip = Kunde.ReAd.Plz.Substring(2).TrimStart('-', ' ');
                    }

                    // Only "€" or "EUR" select EUR. Any other symbol, including null, is coded as
                    // CHF.
                    var strCurrency = Dokument.Waehrungsymbol == "€" || Dokument.Waehrungsymbol == "EUR" ? "EUR" : "CHF";
                    // "NON" means no structured reference. The reference line in the code text is
                    // therefore left empty, and the document reference goes into the message line
                    // instead.
                    const string strReferenceType = "NON";
                    // The en-US culture forces a dot as decimal separator with two places,
                    // whatever the thread culture. For example, 1234.5 gives "1234.50". With no
                    // Summen or no total, the string is empty.
                    var strTotalAmount = string.Format(new CultureInfo("en-US"), "{0:f2}", Summen?.GesamtBruttoBetrag);



                    // ============ HIGH-Error  UltmtCdtr/Nm must be max 70 chars! ==========
                    var strUltmtCdtrNm = Helpers.WithMaxLength(Dokument.ZfName ?? AppSettings.MandantName, 70);
                    // The town is capped at 35 characters, as the inline comments in the code text
                    // below require.
                    var strUltmtCdtrPstNm = Helpers.WithMaxLength(Dokument.ZfOrt ?? AppSettings.MandantOrt, 35);
                    // The coded IBAN is compact (passed through RemoveWhitespace), while the
                    // displayed Account at the end is grouped.
                    var strIBAN = (Dokument.ZfIban ?? AppSettings.MandantIban)?.RemoveWhitespace();
                    const string strAdrTpPstAdr = "S"; // s= strukturiert
                    // The message text is Referenz, or Betreff when Referenz is null, capped at
                    // 140 characters.
                    var strReference = Helpers.WithMaxLength(Dokument.Referenz ?? Dokument.Betreff, 140);
                    // The lines are written in a fixed order, so moving, adding or removing a line
                    // shifts every later field. The order is: header (SPC, 0200, coding 1), the
                    // IBAN, the structured creditor address, seven empty lines for the ultimate
                    // creditor, amount and currency, the structured debtor address, reference
                    // type, an empty reference, the message, and the closing EPD marker.
                    var strQrBillCodeData = "SPC" + Environment.NewLine +
                                            "0200" + Environment.NewLine +
                                            "1" + Environment.NewLine +
                                            strIBAN + Environment.NewLine +
                                            strAdrTpPstAdr + Environment.NewLine +
                                            strUltmtCdtrNm + Environment.NewLine + //Name max. 70
                                            Helpers.WithMaxLength(strAddressStreet, 70) + Environment.NewLine + // Strasse  max 70
                                            Helpers.WithMaxLength(strAddressNumber, 16) + Environment.NewLine +  // Hausnummer max 16
                                            Helpers.WithMaxLength(strZipCode, 16) + Environment.NewLine + // postCode max 16
                                            strUltmtCdtrPstNm + Environment.NewLine + // Ort  max 35
                                            strCountry + Environment.NewLine +
                                            Environment.NewLine + Environment.NewLine + Environment.NewLine + // optional data
                                            Environment.NewLine + Environment.NewLine + Environment.NewLine +
                                            Environment.NewLine +

                                            strTotalAmount + Environment.NewLine +
                                            strCurrency + Environment.NewLine +
                                            "S" + Environment.NewLine + //  AdrTpPstAdr2 S = strukturiert
                                            Helpers.WithMaxLength(Kunde.FirmaNamePlain, 70) + Environment.NewLine + //Name max. 70
                                            Helpers.WithMaxLength(street, 70) + Environment.NewLine +
                                            Helpers.WithMaxLength(streetNumber, 16) + Environment.NewLine +
                                            Helpers.WithMaxLength(strDebitorZip, 16) + Environment.NewLine + // PostCode max 16
                                            Helpers.WithMaxLength(Kunde.ReAd.Ort, 35) + Environment.NewLine + //Ot max. 35
                                            strDebitorCountry + Environment.NewLine + // DbtrPstPstlAdr
                                            strReferenceType + Environment.NewLine +
                                            Environment.NewLine +
                                            strReference + Environment.NewLine +
                                            "EPD";


                    // A second copy of the IBAN for display. It is stripped, cut by
                    // Common.SplitInParts into parts of 4, and joined with single spaces. It stays
                    // null when no IBAN is set.
                    string strIBANTmp = Dokument.ZfIban ?? AppSettings.MandantIban;
                    if (strIBANTmp != null && !string.IsNullOrWhiteSpace(strIBANTmp))
                    {
                        strIBANTmp = strIBANTmp.RemoveWhitespace();
                        //format 4 lines
                        var groupedIban = Common.SplitInParts(strIBANTmp, 4);
                        strIBANTmp = string.Join(" ", groupedIban);
                    }



                    // AdditionalInformation takes the raw Referenz without the Betreff fallback or
                    // length cap. Amount falls back to 0 when there is no total. BetragString uses
                    // de-CH number formatting with two decimals.
                    QRBillPaymentPartData qrBillPaymentPartData = new QRBillPaymentPartData
                    {
                        Account = strIBANTmp,
                        AdditionalInformation = Dokument?.Referenz,
                        ReferenceNumber = "",
                        UltimateCreditor = strUltimateCreditor,
                        Creditor = strCreditor,
                        Debtor = strDebitor,
                        DueDate = Dokument?.Faellig,
                        QRCodeData = strQrBillCodeData,
                        Currency = strCurrency,
                        Amount = Summen.GesamtBruttoBetrag ?? 0,
                        BetragString = string.Format(new CultureInfo("de-CH"), "{0:f2}", Summen.GesamtBruttoBetrag ?? 0),
                        Support = "Credit transfer",
                    };


                    return qrBillPaymentPartData;
                }

                return new QRBillPaymentPartData();
            }
            catch (Exception exception)
            {
                // Any failure is reported through the common handler and turns into an empty
                // payment part. The report still renders, just without payment data.
                Common.HandleException(exception);
                return new QRBillPaymentPartData();
            }
        }
    }

    /// <summary>
    /// Flat header data for one document, filled differently by document type. It carries generic
    /// Feld, Zahl and Datum slots, customer copies of these, and the Zf company values that
    /// GenerateQrBillPaymentPartData prefers over the AppSettings values.
    /// </summary>
    [Serializable]
    public class ReportDaten
    {
        #region Props ...
        public int? Id { get; set; }
        public string Typ { get; set; }
        public int? Nummer { get; set; }
        public string Name { get; set; }
        public string RegKassennummer { get; set; }

        public DateTime? Datum { get; set; }
        /// <summary>
        /// Stored separately from Datum; nothing in this class keeps them in step with it.
        /// </summary>
        public int Jahr { get; set; }
        public int Monat { get; set; }
        public int Tag { get; set; }
        public string Status { get; set; }
        public int StatusCode { get; set; }


        public string Betreff { get; set; }
        /// <summary>
        /// Compared against "€" and "EUR" to choose between EUR and CHF on the QR-bill.
        /// </summary>
        public string Waehrungsymbol { get; set; }
        /// <summary>
        /// Used as the QR-bill message, and as AdditionalInformation as it stands.
        /// </summary>
        public string Referenz { get; set; }
        public string Steuernummer { get; set; }


        /// <summary>
        /// Copied unchanged into the payment part as DueDate.
        /// </summary>
        public DateTime? Faellig { get; set; }
        /// <summary>
        /// Any value here makes ReportDokument.IstKopie true.
        /// </summary>
        public DateTime? Gedruckt { get; set; }


        public bool IstDuplikat { get; set; }
        public string DuplikatText { get; set; }
        public string ZusatzDatumText { get; set; }

        public string Sachbearbeiter { get; set; }
        public string SachbearbeiterText { get; set; }

        public DateTime? Leistungsdatum { get; set; }
        public DateTime? LeistungsdatumBis { get; set; }
        public string LeistungsdatumText { get; set; }
        public DateTime? Zahldatum { get; set; }



        public string LeistungsZeitraumText { get; set; }
        public bool HatRabatt { get; set; }
        public bool HatZuOderAbschlag { get; set; }
        public bool HatZwischenSummen { get; set; }
        public bool HatUid { get; set; }
        public bool HatUSt { get; set; }
        public bool HatUidUndUSt { get; set; }
        public bool HatZahlungen { get; set; }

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

        public string KundenBezeichnung { get; set; }
        /// <summary>
        /// Read-only alias that returns KundenBezeichnung, so layouts can bind under either name.
        /// </summary>
        public string KundeBezeichnung => KundenBezeichnung;
        public string AnredeTitleName { get; set; }

        public string AdresseGesamt { get; set; }
        public string LiefAdresseGesamt { get; set; }

        public string Kommentar { get; set; }
        public string Historie { get; set; }

        public decimal? KundeZahl1 { get; set; }
        public decimal? KundeZahl2 { get; set; }
        public decimal? KundeZahl3 { get; set; }
        public decimal? KundeZahl4 { get; set; }
        public decimal? KundeZahl5 { get; set; }
        public decimal? KundeZahl6 { get; set; }
        public decimal? KundeZahl7 { get; set; }
        public decimal? KundeZahl8 { get; set; }
        public decimal? KundeZahl9 { get; set; }
        public decimal? KundeZahl10 { get; set; }

        public string KundeFeld1 { get; set; }
        public string KundeFeld2 { get; set; }
        public string KundeFeld3 { get; set; }
        public string KundeFeld4 { get; set; }
        public string KundeFeld5 { get; set; }
        public string KundeFeld6 { get; set; }
        public string KundeFeld7 { get; set; }
        public string KundeFeld8 { get; set; }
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

        public DateTime? KundeDatum1 { get; set; }
        public DateTime? KundeDatum2 { get; set; }
        public DateTime? KundeDatum3 { get; set; }
        public DateTime? KundeDatum4 { get; set; }
        public DateTime? KundeDatum5 { get; set; }
        public DateTime? KundeDatum6 { get; set; }

        public String Umsatzsteuerbefreiung { get; set; }

        // saldo zum Anzeigen von Betrag/Zahlung max Anzahl im Report
        public decimal? SaldoRK { get; set; }
        // saldo zum Anzeigen vom Anfangsbetrag/Zahlung max Anzahl im Report
        public decimal? SaldoRKStart { get; set; }

        // QR-Code f. Zahlungsbeleg
        public string PaymentQrCode { get; set; }

        /// <summary>
        /// A settable slot on its own. It is independent of ReportDokument.QRBillPaymentPartData,
        /// which builds a new instance on every read.
        /// </summary>
        public QRBillPaymentPartData QrBillData { get; set; }

        #region Mandant
        public string ZfIncludeNote { get; set; }
        /// <summary>
        /// Each Zf value that is not null replaces the matching AppSettings company value in the
        /// QR-bill. Because only null triggers the fallback, an empty string still overrides.
        /// </summary>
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
        /// Source of both the compact coded IBAN and the grouped display IBAN. When it is null,
        /// AppSettings.MandantIban is used.
        /// </summary>
        public string ZfIban { get; set; }
        public string ZfBankName { get; set; }
        public string ZfBic { get; set; }
        public string ZfLeitwegId { get; set; }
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
        public string ZfFeld1 { get; set; }
        public string ZfFeld2 { get; set; }
        public string ZfFeld3 { get; set; }
        public string ZfFeld4 { get; set; }
        public string ZfFeld5 { get; set; }
        #endregion

        public string Telefon { get; set; }
        public string ZfElectronicAddress { get; set; }
        public string ZfElectronicAddressScheme { get; set; }
        public string ElectronicAddress { get; set; }
        public string ElectronicAddressScheme { get; set; }

        public string DatevDokID { get; set; }

        public string ZfGlobalID { get; set; }
        public string ZfGlobalIDSchema { get; set; }
        public string GlobalID { get; set; }
        public string GlobalIDSchema { get; set; }

        public string KundeZfID { get; set; }
        public string KundeZfNameBT44 { get; set; }

        #endregion
        // https://www.euroinvoice.com/Solutions/2014420/Skonto-Zahlungsbedingungen-So-setzen-Sie-WIN-WIN-FA
        public DateTime? Skonto1Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(1); } }
        public DateTime? Skonto2Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(2); } }
        public DateTime? Skonto3Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(3); } }
        public DateTime? Skonto4Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(4); } }
        public DateTime? Skonto5Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(5); } }
        public DateTime? Skonto6Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(6); } }
        public DateTime? Skonto7Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(7); } }
        public DateTime? Skonto8Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(8); } }
        public DateTime? Skonto9Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(9); } }
        public DateTime? Skonto10Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(10); } }
        public DateTime? Skonto11Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(11); } }
        public DateTime? Skonto12Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(12); } }
        public DateTime? Skonto13Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(13); } }
        public DateTime? Skonto14Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(14); } }
        public DateTime? Skonto15Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(15); } }
        public DateTime? Skonto20Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(20); } }
        public DateTime? Skonto21Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(21); } }
        /// <summary>
        /// Named Skonto24age as it stands, and adds 24 days.
        /// </summary>
        public DateTime? Skonto24age { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(24); } }
        public DateTime? Skonto30Tage { get { return Datum == null ? (DateTime?)null : Datum.Value.AddDays(30); } }

    }


    /// <summary>
    /// Reminder figures and bank details for reminder layouts. It has no logic; every value is
    /// whatever the caller sets.
    /// </summary>
    [Serializable]
    public class ReportMahnung
    {
        public decimal? OffeneSumme { get; set; }
        public decimal? GesamtSumme { get; set; }
        public int? ZahlungszielTage { get; set; }
        public DateTime? Zahlungsziel { get; set; }
        public DateTime? Datum { get; set; }
        public DateTime? Stichtag { get; set; }
        public decimal? Mahnkosten { get; set; }
        public decimal? Mahnzinsen { get; set; }
        public decimal? MahnzinsenProzent { get; set; }
        public string Iban { get; set; }
        public string Bic { get; set; }
        public string Rechnung { get; set; }

    }

    /// <summary>
    /// The company's own details for the layout. Only Adresse is derived.
    /// </summary>
    [Serializable]
    public class ReportMandant
    {
        public string Name { get; set; }
        public string Uid { get; set; }
        public string Anschrift { get; set; }
        public string Postfach { get; set; }
        public string Ort { get; set; }
        public string Plz { get; set; }
        public string Land { get; set; }
        public string Telefon { get; set; }
        public string Email { get; set; }
        public string Kontakt { get; set; }
        public string Kontoinhaber { get; set; }
        public string Iban { get; set; }
        public string Bic { get; set; }
        public string Lieferantennummer { get; set; }
        public string Steuernummer { get; set; }
        public string Kuerzel { get; set; }

        public string ElektronischeAdresse { get; set; }
        public string GlobalID { get; set; }
        public string GlobalIDSchema { get; set; }
        public string ElektronischeAdresseSchema { get; set; }

        /// <summary>
        /// Joins Anschrift, Postfach, Plz, Ort and Land with single spaces and passes the result
        /// through CleanUp. A null part adds an empty string, so spaces can meet before CleanUp
        /// runs.
        /// </summary>
        public string Adresse => $"{Anschrift} {Postfach} {Plz} {Ort} {Land}".CleanUp();
    }
    #endregion

    #region Adresse
    /// <summary>
    /// Address data for a party on the document. The only derived values are the combined postcode
    /// and town strings.
    /// </summary>
    [Serializable]
    public class ReportAdresse
    {
        // Name          = Name1 Name2 Name3 zusammen

        public string Strasse { get; set; }
        public string Postfach { get; set; }
        public string Plz { get; set; }
        public string Ort { get; set; }
        public string Land { get; set; }

        public string Name { get; set; }
        public string ID { get; set; }
        public string GlobalID { get; set; }
        public string GlobalIDSchema { get; set; }

        /// <summary>
        /// Postcode and town joined by a space, then passed through CleanUp.
        /// </summary>
        public string PlzOrt => $"{Plz} {Ort}".CleanUp();
        /// <summary>
        /// Builds on the already cleaned PlzOrt, adds Land, and applies CleanUp to the combined
        /// string again.
        /// </summary>
        public string PlzOrtLand => $"{PlzOrt} {Land}".CleanUp();
    }
    #endregion
}
