/*
 * Turns invoicing and offer documents into rows for the DevExpress report designer and collects
 * them in a list that the designer can query. DokumentDataSource is that list: it looks up a
 * caption for each field in the ReportData resources, names the collection and gives the earliest
 * and latest Datum of its rows. Each DokumentReportDataSourceItem is filled in one of two ways.
 * The constructor takes a ReportDokument with its computed totals and a lookup of bookings per
 * document id. SetValue copies a DAL.Dokument field by field, splits its date and then calls
 * CalcAll. The two paths fill only partly the same fields, and they build the Kunde text
 * differently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using DevExpress.Data;

namespace SelteFen.Reports.DataSources
{
    /// <summary>
    /// This class represents a data source used in reports.
    /// It provides custom field display names, a data source display name
    /// and the earliest and latest document date.
    /// </summary>
    [Serializable]
    public class DokumentDataSource : List<DokumentReportDataSourceItem>, IDisplayNameProvider, IDateSource
    {

        /// <summary>
        /// Возвращает значение пользовательского отображаемого имени для свойства с 
        /// указанным путем доступа. Отображаемое имя обычно используется в пунктах меню 
        /// и сообщениях об ошибках.
        /// </summary>
        /// <param name="pFieldAccessors">Массив строк, представляющих полный путь доступа 
        /// к свойству</param>
        /// <returns>Отображаемое имя свойства</returns>
        public string GetFieldDisplayName(string[] pFieldAccessors)
        {
            // An empty accessor array returns null instead of a caption, so the designer then has
            // no custom name for that path.
            if (pFieldAccessors.Length > 0)
            {
                // Only the last part of the path is looked up. For the path ["KundeItem", "Firma"]
                // the resource key is "Firma", so a nested property shares its caption with any
                // top-level property of the same name.
                string vPropertyName = pFieldAccessors[pFieldAccessors.Length - 1];
                string vDisplayName = null;
                // A new ResourceManager is built on every call. GetString(string) then resolves
                // the key against the current UI culture, so captions follow the UI language of
                // the running thread.
                ResourceManager vRm = new ResourceManager(typeof(ReportData));
                // ResourceManager.GetString returns null when no resource with that name exists.
                // That null is what sends control to the fallback below.
                vDisplayName = vRm.GetString(vPropertyName);
                if (vDisplayName != null)
                {
                    return vDisplayName;
                }
                // Without a resource entry, the raw property name itself becomes the caption. An
                // unknown field therefore shows up as, for example, "USt1Brutto" rather than as an
                // empty label.
                return pFieldAccessors[pFieldAccessors.Length - 1];
            }
            return null;
        }

        /// <summary>
        /// Возвращает значение пользовательского отображаемого имени для коллекции. 
        /// Отображаемое имя обычно используется в пунктах меню и сообщениях об ошибках.
        /// </summary>
        /// <returns>Отображаемое имя коллекции</returns>
        public string GetDataSourceDisplayName()
        {
            // The collection's caption comes from the DokumentListe entry of the same ReportData
            // resources that supply the field captions.
            return ReportData.DokumentListe;
        }


        /// <summary>
        /// Получает самую позднюю дату документа в коллекции.
        /// </summary>
        /// <returns>Самая поздняя дата документа</returns>
        public DateTime? GetMaxDate()
        {
            // Enumerable.Max over a nullable selector skips rows whose Datum is null and returns
            // null for an empty list or when every Datum is null, so callers must handle a missing
            // upper bound. Rows from the constructor have their time stripped, while rows from
            // SetValue keep it, so the maximum can carry a time of day.
            return this.Max(pX => pX.Datum);
        }

        /// <summary>
        /// Получает самую раннюю дату документа в коллекции.
        /// </summary>
        /// <returns>Самая ранняя дата документа</returns>
        public DateTime? GetMinDate()
        {
            // Min behaves like GetMaxDate: null dates are ignored, and an empty list or all-null
            // dates yield null rather than an exception.
            return this.Min(pX => pX.Datum);
        }

    }

    /// <summary>
    /// Класс для источника данных модели отчета.
    /// </summary>
    public class DokumentReportDataSourceItem : DAL.Dokument
    {

        /// <summary>
        /// Erstellt einen Eintrag aus einem Report-Dokument.
        /// </summary>
        /// <param name="pReportDokument"></param>
        /// <param name="pKunde"></param>
        /// <param name="pBuchungenByDok"></param>
        public DokumentReportDataSourceItem(ReportDokument pReportDokument, DAL.Kunde pKunde, Dictionary<int, System.Collections.Generic.List<DAL.Buchung>> pBuchungenByDok)
        {
            // The header fields are copied straight from the wrapped Dokument; Typ, Status and the
            // due date are taken as they are.
            Typ = pReportDokument.Dokument.Typ;
            Nummer = pReportDokument.Dokument.Nummer;
            Name = pReportDokument.Dokument.Name;
            // Only the date part is kept, so 14:30 on a given day becomes midnight of that day and
            // rows group by day. A missing date stays null.
            Datum = pReportDokument.Dokument.Datum?.Date;
            Status = pReportDokument.Dokument.Status;
            StatusCode = pReportDokument.Dokument.StatusCode;
            Betreff = pReportDokument.Dokument.Betreff;
            Referenz = pReportDokument.Dokument.Referenz;
            Faellig = pReportDokument.Dokument.Faellig;

            // The display text is built from the report customer, not from pKunde. With a blank
            // Firma only AnredeNameTitel is used; with Firma F and AnredeNameTitel N the text is
            // "F, N".
            Kunde = string.IsNullOrWhiteSpace(pReportDokument.Kunde.Firma)
                ? pReportDokument.Kunde.AnredeNameTitel : pReportDokument.Kunde.Firma + ", " + pReportDokument.Kunde.AnredeNameTitel;

            // KundeItem is set only when a full customer record is passed; otherwise it keeps its
            // default of null, and report fields that go through it stay empty.
            if (pKunde != null)
            {
                KundeItem = pKunde;
            }

            // This step must run after the Firma composition because it wraps that value. For
            // customer number 1001 the example above becomes "1001, F, N".
            Kunde = string.Format("{0}, {1}", pReportDokument.Kunde.Nummer, Kunde);

            // The address column is the postcode, place and country text of the customer's ReAd
            // address, not a full street address.
            Addresse = pReportDokument.Kunde.ReAd.PlzOrtLand;
            // The document totals are taken from the precomputed Summen of the ReportDokument and
            // are not recalculated here.
            Netto = pReportDokument.Summen.GesamtNettoBetrag;
            USt = pReportDokument.Summen.GesamtMwStSumme;
            Brutto = pReportDokument.Summen.GesamtBruttoBetrag;

            // The three tax-rate groups are copied the same way, and each gross amount is derived
            // as net plus tax. For example, 100 net plus 19 tax gives 119. Because the values are
            // nullable decimals, a null net or tax makes that group's gross null instead of
            // treating the missing part as zero.
            USt1Netto = pReportDokument.Summen.USt1Summe;
            USt1Prozent = pReportDokument.Summen.USt1Prozent;
            USt1Betrag = pReportDokument.Summen.USt1Betrag;
            USt1Brutto = USt1Netto + USt1Betrag;
            USt2Netto = pReportDokument.Summen.USt2Summe;
            USt2Prozent = pReportDokument.Summen.USt2Prozent;
            USt2Betrag = pReportDokument.Summen.USt2Betrag;
            USt2Brutto = USt2Netto + USt2Betrag;
            USt3Netto = pReportDokument.Summen.USt3Summe;
            USt3Prozent = pReportDokument.Summen.USt3Prozent;
            USt3Betrag = pReportDokument.Summen.USt3Betrag;
            USt3Brutto = USt3Netto + USt3Betrag;

            // Zahlungen is always a fresh, non-null list, so report code can iterate it even when
            // there are no bookings for the document.
            Zahlungen = new List<DAL.Buchung>();

            // Without a booking lookup the payment list simply stays empty.
            if (pReportDokument.Dokument != null && pBuchungenByDok != null)
            {
                // Bookings are matched by the document's Id. A document with no entry in the
                // dictionary gets no payments.
                if (pBuchungenByDok.ContainsKey(pReportDokument.Dokument.Id.Value))
                {
                    var vZahlungList = pBuchungenByDok[pReportDokument.Dokument.Id.Value];
                    // A null list stored under the id is treated the same as no bookings.
                    if (vZahlungList != null)
                    {
                        foreach (var vBuchung in vZahlungList)
                        {
                            // Every booking whose Status equals BuchungTypen.Storniert is left
                            // out. All other bookings are kept in the order the list holds them,
                            // so cancelled payments never show up in payment sums on the report.
                            if (vBuchung.Status != (int)BuchungTypen.Storniert)
                            {
                                Zahlungen.Add(vBuchung);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SetValue fills this row from a plain DAL.Dokument instead of a ReportDokument. It leaves
        /// the Summen-based totals and Zahlungen untouched and sets the date parts, reminder data,
        /// addresses, discounts and custom fields that the constructor does not set.
        /// </summary>
        public void SetValue(DAL.Dokument pDok)
        {
            ID = pDok.ID;
            // Typ is stored as a string, so the value of pDok.Typ goes through Convert.ToString.
            Typ = Convert.ToString(pDok.Typ);
            Mahnstatus = pDok.Mahnstatus;

            Betreff = pDok.Betreff;

            KopftextID = pDok.KopftextID;
            HaupttextID = pDok.HaupttextID;
            ExtratextID = pDok.ExtratextID;
            SchlusstextID = pDok.SchlusstextID;

            Nummer = pDok.Nummer;
            Name = pDok.Name.CleanUp(); 
            // Unlike the constructor, this path keeps the time part of Datum.
            Datum = pDok.Datum;
            Waehrung = pDok.Waehrung;
            // Jahr, Monat and Tag are split out so the report can group by year, month or day
            // without parsing the date. Without a date, Jahr and Monat are set to 0.
            if (pDok.Datum.HasValue)
            {
                Jahr = pDok.Datum.Value.Year;
                Monat = pDok.Datum.Value.Month;
                Tag = pDok.Datum.Value.Day;
            }
            else
            {
                Jahr = 0;
                Monat = 0;
            }
            KundeID = pDok.KundeID;
            // Kunde is resolved through the shared customer list by KundeID and holds only
            // AnredeNameTitel, without the number and Firma prefix that the constructor adds. If
            // the lookup gives null, Kunde becomes null.
            Kunde = AppDataSettings.AppData.KundeList.GetById(KundeID)?.AnredeNameTitel;
            Nextmahnung = pDok.Nextmahnung;
            // The difference is null when Nextmahnung is null, and then ZahlungsverzugTage keeps
            // its previous value.
            TimeSpan? vDiff = DateTime.Now.Date - Nextmahnung;
            if (vDiff.HasValue)
            {
                // Only whole days past the reminder date count. With today on the 10th and
                // Nextmahnung on the 7th at midnight, the difference is 3 days. With Nextmahnung
                // on the 7th at noon it is 2.5 days, so Days gives 2. A reminder date today or in
                // the future leaves the field unchanged.
                if (vDiff.Value.Days > 0)
                {
                    ZahlungsverzugTage = vDiff.Value.Days;
                }
            }

            Sachbearbeiter = pDok.Sachbearbeiter;
            Referenz = pDok.Referenz;
            Uid = pDok.Uid.CleanUp();
            KeineUSt = pDok.KeineUSt;
            Kundenreferenz = pDok.Kundenreferenz;
            ZuAbSchlagText1 = pDok.ZuAbSchlagText1;
            ZuAbSchlagText2 = pDok.ZuAbSchlagText2;
            ZuAbSchlagBetrag1 = pDok.ZuAbSchlagBetrag1;
            ZuAbSchlagBetrag2 = pDok.ZuAbSchlagBetrag2;

            Deckungsbeitrag = pDok.Deckungsbeitrag;

            Anrede = pDok.Anrede;
            Titel = pDok.Titel;
            Vorname = pDok.Vorname;
            Nachname = pDok.Nachname;
            Firma = pDok.Firma;
            Abteilung = pDok.Abteilung;
            Email = pDok.Email;
            Telefon = pDok.Telefon;

            LiefIstAdr = pDok.LiefIstAdr;
            AdrStrasse = pDok.AdrStrasse;
            AdrPlz = pDok.AdrPlz;
            AdrOrt = pDok.AdrOrt;
            AdrLand = pDok.AdrLand;
            AdrPostfach = pDok.AdrPostfach;
            LiefStrasse = pDok.LiefStrasse;
            LiefPlz = pDok.LiefPlz;
            LiefOrt = pDok.LiefOrt;
            LiefLand = pDok.LiefLand;
            LiefName = pDok.LiefName;
            LiefID = pDok.LiefID;
            LiefGlobalID = pDok.LiefGlobalID;
            LiefGlobalIDSchema = pDok.LiefGlobalIDSchema;
            LiefPostfach = pDok.LiefPostfach;
            Steuernummer = pDok.Steuernummer;
            GesamtUst = pDok.Ust;
            // A missing overall discount becomes 0 instead of staying null.
            GesamtRabattBetrag = pDok.Rabatt.GetValueOrDefault();

            ArtikelBrutto = pDok.ArtikelBrutto;
            ArtikelNetto = pDok.ArtikelNetto;
            ArtikelUst = pDok.ArtikelUst;
            RabattBrutto = pDok.RabattBrutto;
            RabattNetto = pDok.RabattNetto;
            RabattUst = pDok.RabattUst;

            RabattProzentBetragBrutto = pDok.RabattProzentBetragBrutto;
            RabattProzentBetragNetto = pDok.RabattProzentBetragNetto;
            RabattProzentBetragUst = pDok.RabattProzentBetragUst;
            RabattFixBetragBrutto = pDok.RabattFixBetragBrutto;
            RabattFixBetragNetto = pDok.RabattFixBetragNetto;
            RabattFixBetragUst = pDok.RabattFixBetragUst;

            // The free text, number and date fields of the document are copied one to one by
            // index.
            Feld1 = pDok.Feld1;
            Feld2 = pDok.Feld2;
            Feld3 = pDok.Feld3;
            Feld4 = pDok.Feld4;
            Feld5 = pDok.Feld5;
            Feld6 = pDok.Feld6;
            Feld7 = pDok.Feld7;
            Feld8 = pDok.Feld8;
            Feld9 = pDok.Feld9;
            Feld10 = pDok.Feld10;
            Feld11 = pDok.Feld11;
            Feld12 = pDok.Feld12;
            Feld13 = pDok.Feld13;
            Feld14 = pDok.Feld14;
            Feld15 = pDok.Feld15;
            Feld16 = pDok.Feld16;
            Feld17 = pDok.Feld17;
            Feld18 = pDok.Feld18;
            Feld19 = pDok.Feld19;
            Feld20 = pDok.Feld20;
            Zahl1 = pDok.Zahl1;
            Zahl2 = pDok.Zahl2;
            Zahl3 = pDok.Zahl3;
            Zahl4 = pDok.Zahl4;
            Zahl5 = pDok.Zahl5;
            Zahl6 = pDok.Zahl6;
            Zahl7 = pDok.Zahl7;
            Zahl8 = pDok.Zahl8;
            Zahl9 = pDok.Zahl9;
            Zahl10 = pDok.Zahl10;
            Datum1 = pDok.Datum1;
            Datum2 = pDok.Datum2;
            Datum3 = pDok.Datum3;
            Datum4 = pDok.Datum4;
            Datum5 = pDok.Datum5;
            Datum6 = pDok.Datum6;

            // The customer's free fields as held on the document are copied the same way,
            // independently of the KundeList lookup above.
            KundeFeld1 = pDok.KundeFeld1;
            KundeFeld2 = pDok.KundeFeld2;
            KundeFeld3 = pDok.KundeFeld3;
            KundeFeld4 = pDok.KundeFeld4;
            KundeFeld5 = pDok.KundeFeld5;
            KundeFeld6 = pDok.KundeFeld6;
            KundeFeld7 = pDok.KundeFeld7;
            KundeFeld8 = pDok.KundeFeld8;
            KundeFeld9 = pDok.KundeFeld9;
            KundeFeld10 = pDok.KundeFeld10;
            KundeFeld11 = pDok.KundeFeld11;
            KundeFeld12 = pDok.KundeFeld12;
            KundeFeld13 = pDok.KundeFeld13;
            KundeFeld14 = pDok.KundeFeld14;
            KundeFeld15 = pDok.KundeFeld15;
            KundeFeld16 = pDok.KundeFeld16;
            KundeFeld17 = pDok.KundeFeld17;
            KundeFeld18 = pDok.KundeFeld18;
            KundeFeld19 = pDok.KundeFeld19;
            KundeFeld20 = pDok.KundeFeld20;
            KundeZahl1 = pDok.KundeZahl1;
            KundeZahl2 = pDok.KundeZahl2;
            KundeZahl3 = pDok.KundeZahl3;
            KundeZahl4 = pDok.KundeZahl4;
            KundeZahl5 = pDok.KundeZahl5;
            KundeZahl6 = pDok.KundeZahl6;
            KundeZahl7 = pDok.KundeZahl7;
            KundeZahl8 = pDok.KundeZahl8;
            KundeZahl9 = pDok.KundeZahl9;
            KundeZahl10 = pDok.KundeZahl10;
            KundeDatum1 = pDok.KundeDatum1;
            KundeDatum2 = pDok.KundeDatum2;
            KundeDatum3 = pDok.KundeDatum3;
            KundeDatum4 = pDok.KundeDatum4;
            KundeDatum5 = pDok.KundeDatum5;
            KundeDatum6 = pDok.KundeDatum6;

            // Comment, history, service period, payment date and open amount are copied before
            // CalcAll, which is the last step of SetValue.
            Kommentar = pDok.Kommentar;
            Historie = pDok.Historie;
            Leistungsdatum = pDok.Leistungsdatum;
            LeistungsdatumBis = pDok.LeistungsdatumBis;
            Zahldatum = pDok.Zahldatum;
            Offen = pDok.Offen;

            CalcAll(null, false);
        }

        /// <summary>
        /// Typ des Dokuments.
        /// </summary>
        public string Typ { get; set; }

        /// <summary>
        /// Dokumentennummer.
        /// </summary>
        public int? Nummer { get; set; }
        /// <summary>
        /// Name des Dokuments.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Datum des Dokuments.
        /// </summary>
        public DateTime? Datum { get; set; }

        /// <summary>
        /// Bedeutung des Statuscodes.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Statuscode für den Fluss der Dokumente.
        /// </summary>
        public int StatusCode { get; set; }
        /// <summary>
        /// Betreff des Dokuments.
        /// </summary>
        public string Betreff { get; set; }
        /// <summary>
        /// Referenz zum Dokument.
        /// </summary>
        public string Referenz { get; set; }
        /// <summary>
        /// Fälligkeitsdatum des Dokuments.
        /// </summary>
        public DateTime? Faellig { get; set; }
        /// <summary>
        /// Der Kunde des Dokuments.
        /// </summary>
        public string Kunde { get; set; }
        /// <summary>
        /// Vollständiger Kundeneintrag.
        /// </summary>
        public DAL.Kunde KundeItem { get; set; }
        /// <summary>
        /// Adresse des Kunden.
        /// </summary>
        public string Addresse { get; set; }
        /// <summary>
        /// Gesamter Nettobetrag des Dokuments.
        /// </summary>
        public decimal? Netto { get; set; }
        /// <summary>
        /// Gesamter Ust des Dokuments.
        /// </summary>
        public decimal? USt { get; set; }
        /// <summary>
        /// Gesamter Bruttobetrag des Dokuments.
        /// </summary>
        public decimal? Brutto { get; set; }
        /// <summary>
        /// USt-Gruppe1 Nettobetrag.
        /// </summary>
        public decimal? USt1Netto { get; set; }
        /// <summary>
        /// USt-Gruppe1 Bruttobetrag.
        /// </summary>
        public decimal? USt1Brutto { get; set; }
        /// <summary>
        /// USt-Gruppe1 Steuerprozentsatz.
        /// </summary>
        public decimal? USt1Prozent { get; set; }
        /// <summary>
        /// USt-Gruppe1 Ust-Betrag.
        /// </summary>
        public decimal? USt1Betrag { get; set; }
        /// <summary>
        /// USt-Gruppe2 Nettobetrag.
        /// </summary>
        public decimal? USt2Netto { get; set; }
        /// <summary>
        /// USt-Gruppe2 Bruttobetrag.
        /// </summary>
        public decimal? USt2Brutto { get; set; }
        /// <summary>
        /// USt-Gruppe2 Steuerprozentsatz.
        /// </summary>
        public decimal? USt2Prozent { get; set; }
        /// <summary>
        /// USt-Gruppe2 Ust-Betrag.
        /// </summary>
        public decimal? USt2Betrag { get; set; }
        /// <summary>
        /// USt-Gruppe3 Nettobetrag.
        /// </summary>
        public decimal? USt3Netto { get; set; }
        /// <summary>
        /// USt-Gruppe3 Bruttobetrag.
        /// </summary>
        public decimal? USt3Brutto { get; set; }
        /// <summary>
        /// USt-Gruppe3 Steuerprozentsatz.
        /// </summary>
        public decimal? USt3Prozent { get; set; }
        /// <summary>
        /// USt-Gruppe3 Ust-Betrag.
        /// </summary>
        public decimal? USt3Betrag { get; set; }
        /// <summary>
        /// Jahr des Dokumenten-Datums.
        /// </summary>
        public int Jahr { get; set; }
        /// <summary>
        /// Monat des Dokumenten-Datums.
        /// </summary>
        public int Monat { get; set; }
        /// <summary>
        /// Tag des Dokumenten-Datums.
        /// </summary>
        public int Tag { get; set; }
        /// <summary>
        /// Beinhaltet die Zahlungseingäge für diese Dokument.
        /// </summary>
        public List<DAL.Buchung> Zahlungen { get; set; }
    }
}
