/*
 * Copies data from one sales document into another and does a few bulk jobs on documents.
 * CopyDokPlain is the main entry: depending on its flags it copies the subject, text references
 * and all header fields, then copies line items in order, then copies or moves payments, discounts
 * and attachments. Payments are added to or moved in the database first, then the booking cache in
 * AppData is refreshed, and only then are the totals recalculated. Further methods log a change of
 * the dunning level in the document history, build invoices from the rows of a DataTable in a
 * separate context, and delete every document dated in a given year.
 */
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SelteFen.DAL
{
    public static partial class DokumentDal
    {
        /// <summary>
        /// Die Properties rauskopieren die von Kunde copiert werden.
        /// Der Haupt Reiter.
        /// </summary>
        /// <param name="pTargetDokument">Der Empfänger</param>
        /// <param name="pSourceDokument">Die Quelle</param>
        public static void CopyDokumentFields(Dokument pTargetDokument, Dokument pSourceDokument)
        {
            // The customer columns are copied first, so this method is a superset of
            // CopyKundenFields. It does not copy Typ, Betreff, the text IDs, line items or
            // payments; CopyDokPlain handles those by its own flags.
            DokumentDal.CopyKundenFields(pTargetDokument, pSourceDokument);
            // Dokuemnt Fields
            pTargetDokument.ZuAbSchlagText1 = pSourceDokument.ZuAbSchlagText1;
            // The surcharge and discount texts and amounts are always copied here, whatever the
            // pCopyRabatte flag of CopyDokPlain says.
            pTargetDokument.ZuAbSchlagText2 = pSourceDokument.ZuAbSchlagText2;
            pTargetDokument.ZuAbSchlagText3 = pSourceDokument.ZuAbSchlagText3;
            pTargetDokument.ZuAbSchlagText4 = pSourceDokument.ZuAbSchlagText4;
            pTargetDokument.ZuAbSchlagBetrag1 = pSourceDokument.ZuAbSchlagBetrag1;
            pTargetDokument.ZuAbSchlagBetrag2 = pSourceDokument.ZuAbSchlagBetrag2;
            pTargetDokument.ZuAbSchlagBetrag3 = pSourceDokument.ZuAbSchlagBetrag3;
            pTargetDokument.ZuAbSchlagBetrag4 = pSourceDokument.ZuAbSchlagBetrag4;


            // The numbered free fields (text, number, date) are copied one by one; a new numbered
            // field on Dokument must be added here or it is lost on copy.
            pTargetDokument.Feld1 = pSourceDokument.Feld1;
            pTargetDokument.Feld2 = pSourceDokument.Feld2;
            pTargetDokument.Feld3 = pSourceDokument.Feld3;
            pTargetDokument.Feld4 = pSourceDokument.Feld4;
            pTargetDokument.Feld5 = pSourceDokument.Feld5;
            pTargetDokument.Feld6 = pSourceDokument.Feld6;
            pTargetDokument.Feld7 = pSourceDokument.Feld7;
            pTargetDokument.Feld8 = pSourceDokument.Feld8;
            pTargetDokument.Feld9 = pSourceDokument.Feld9;
            pTargetDokument.Feld10 = pSourceDokument.Feld10;
            pTargetDokument.Feld11 = pSourceDokument.Feld11;
            pTargetDokument.Feld12 = pSourceDokument.Feld12;
            pTargetDokument.Feld13 = pSourceDokument.Feld13;
            pTargetDokument.Feld14 = pSourceDokument.Feld14;
            pTargetDokument.Feld15 = pSourceDokument.Feld15;
            pTargetDokument.Feld16 = pSourceDokument.Feld16;
            pTargetDokument.Feld17 = pSourceDokument.Feld17;
            pTargetDokument.Feld18 = pSourceDokument.Feld18;
            pTargetDokument.Feld19 = pSourceDokument.Feld19;
            pTargetDokument.Feld20 = pSourceDokument.Feld20;
            pTargetDokument.Zahl1 = pSourceDokument.Zahl1;
            pTargetDokument.Zahl2 = pSourceDokument.Zahl2;
            pTargetDokument.Zahl3 = pSourceDokument.Zahl3;
            pTargetDokument.Zahl4 = pSourceDokument.Zahl4;
            pTargetDokument.Zahl5 = pSourceDokument.Zahl5;
            pTargetDokument.Zahl6 = pSourceDokument.Zahl6;
            pTargetDokument.Zahl7 = pSourceDokument.Zahl7;
            pTargetDokument.Zahl8 = pSourceDokument.Zahl8;
            pTargetDokument.Zahl9 = pSourceDokument.Zahl9;
            pTargetDokument.Zahl10 = pSourceDokument.Zahl10;
            pTargetDokument.Datum1 = pSourceDokument.Datum1;
            pTargetDokument.Datum2 = pSourceDokument.Datum2;
            pTargetDokument.Datum3 = pSourceDokument.Datum3;
            pTargetDokument.Datum4 = pSourceDokument.Datum4;
            pTargetDokument.Datum5 = pSourceDokument.Datum5;
            pTargetDokument.Datum6 = pSourceDokument.Datum6;

            // The Zf fields are copied as they stand, including bank and contact data, so the
            // target keeps the source's values even when its customer is changed later.
            pTargetDokument.ZfLeitwegId = pSourceDokument.ZfLeitwegId;
            pTargetDokument.ZfBestellnummer = pSourceDokument.ZfBestellnummer;
            pTargetDokument.ZfIncludeNote = pSourceDokument.ZfIncludeNote;
            pTargetDokument.ZfZahlungTyp = pSourceDokument.ZfZahlungTyp;
            pTargetDokument.ZfProjektnummer = pSourceDokument.ZfProjektnummer;
            pTargetDokument.ZfVertragsnummer = pSourceDokument.ZfVertragsnummer;
            pTargetDokument.ZfAuftragsnummer = pSourceDokument.ZfAuftragsnummer;
            pTargetDokument.ZfVergabenummer = pSourceDokument.ZfVergabenummer;
            pTargetDokument.ZfObjektkennung = pSourceDokument.ZfObjektkennung;
            pTargetDokument.ZfZahlungsbedingungen = pSourceDokument.ZfZahlungsbedingungen;
            pTargetDokument.ZfName = pSourceDokument.ZfName;
            pTargetDokument.ZfLieferantennummer = pSourceDokument.ZfLieferantennummer;
            pTargetDokument.ZfUid = pSourceDokument.ZfUid;
            pTargetDokument.ZfSteuernummer = pSourceDokument.ZfSteuernummer;
            pTargetDokument.ZfAnschrift = pSourceDokument.ZfAnschrift;
            pTargetDokument.ZfPostfach = pSourceDokument.ZfPostfach;
            pTargetDokument.ZfPlz = pSourceDokument.ZfPlz;
            pTargetDokument.ZfOrt = pSourceDokument.ZfOrt;
            pTargetDokument.ZfLand = pSourceDokument.ZfLand;
            pTargetDokument.ZfKontakt = pSourceDokument.ZfKontakt;
            pTargetDokument.ZfEmail = pSourceDokument.ZfEmail;
            pTargetDokument.ZfTelefon = pSourceDokument.ZfTelefon;
            pTargetDokument.ZfKontoInhaber = pSourceDokument.ZfKontoInhaber;
            pTargetDokument.ZfIban = pSourceDokument.ZfIban;
            pTargetDokument.ZfBic = pSourceDokument.ZfBic;
            pTargetDokument.ZfElectronicAddress = pSourceDokument.ZfElectronicAddress;
            pTargetDokument.ZfElectronicAddressScheme = pSourceDokument.ZfElectronicAddressScheme;

            pTargetDokument.ZfFeld1 = pSourceDokument.ZfFeld1;
            pTargetDokument.ZfFeld2 = pSourceDokument.ZfFeld2;
            pTargetDokument.ZfFeld3 = pSourceDokument.ZfFeld3;
            pTargetDokument.ZfFeld4 = pSourceDokument.ZfFeld4;
            pTargetDokument.ZfFeld5 = pSourceDokument.ZfFeld5;
            pTargetDokument.ZfFeld6 = pSourceDokument.ZfFeld6;
            pTargetDokument.ZfFeld7 = pSourceDokument.ZfFeld7;
            pTargetDokument.ZfFeld8 = pSourceDokument.ZfFeld8;
            pTargetDokument.ZfFeld9 = pSourceDokument.ZfFeld9;
            pTargetDokument.ZfFeld10 = pSourceDokument.ZfFeld10;
            pTargetDokument.ZfDatum1 = pSourceDokument.ZfDatum1;
            pTargetDokument.ZfDatum2 = pSourceDokument.ZfDatum2;
            pTargetDokument.ZfDatum3 = pSourceDokument.ZfDatum3;

            // Service dates, colour, comment, prepaid and due amounts and the Datev fields are
            // carried over unchanged; the amounts are not recalculated at this point.
            pTargetDokument.Leistungsdatum = pSourceDokument.Leistungsdatum;
            pTargetDokument.LeistungsdatumBis = pSourceDokument.LeistungsdatumBis;
            pTargetDokument.Color = pSourceDokument.Color;
            pTargetDokument.Kommentar = pSourceDokument.Kommentar;
            pTargetDokument.TotalPrepaidAmount = pSourceDokument.TotalPrepaidAmount;
            pTargetDokument.DuePayableAmount = pSourceDokument.DuePayableAmount;
            pTargetDokument.DatevDokID = pSourceDokument.DatevDokID;
            pTargetDokument.DatevDatum1 = pSourceDokument.DatevDatum1;
            pTargetDokument.DatevFeld1 = pSourceDokument.DatevFeld1;
            pTargetDokument.DatevFeld2 = pSourceDokument.DatevFeld2;
            pTargetDokument.DatevFeld3 = pSourceDokument.DatevFeld3;
        }

        /// <summary>
        /// Copiert nur die Kunden Spalten.
        /// </summary>
        /// <param name="pTargetDokument"></param>
        /// <param name="pSourceDokument"></param>
        public static void CopyKundenFields(Dokument pTargetDokument, Dokument pSourceDokument)
        {
            // KundeID and every customer snapshot column are overwritten, so the target shows the
            // source's customer even if it pointed to another one before.
            pTargetDokument.KundeID = pSourceDokument.KundeID;
            pTargetDokument.Sachbearbeiter = pSourceDokument.Sachbearbeiter;
            pTargetDokument.Referenz = pSourceDokument.Referenz;
            pTargetDokument.Uid = pSourceDokument.Uid;
            pTargetDokument.KeineUSt = pSourceDokument.KeineUSt;
            pTargetDokument.Kundenreferenz = pSourceDokument.Kundenreferenz;
            pTargetDokument.Anrede = pSourceDokument.Anrede;
            pTargetDokument.Titel = pSourceDokument.Titel;
            pTargetDokument.Vorname = pSourceDokument.Vorname;
            pTargetDokument.Nachname = pSourceDokument.Nachname;
            pTargetDokument.Firma = pSourceDokument.Firma;
            pTargetDokument.Abteilung = pSourceDokument.Abteilung;
            pTargetDokument.Email = pSourceDokument.Email;
            pTargetDokument.ElectronicAddress = pSourceDokument.ElectronicAddress;
            pTargetDokument.ElectronicAddressScheme = pSourceDokument.ElectronicAddressScheme;
            pTargetDokument.Telefon = pSourceDokument.Telefon;
            pTargetDokument.AdrStrasse = pSourceDokument.AdrStrasse;
            pTargetDokument.AdrPlz = pSourceDokument.AdrPlz;
            pTargetDokument.AdrOrt = pSourceDokument.AdrOrt;
            pTargetDokument.AdrLand = pSourceDokument.AdrLand;
            pTargetDokument.AdrPostfach = pSourceDokument.AdrPostfach;
            // The delivery address columns are copied together with LiefIstAdr, so the target
            // keeps the same choice of whether the delivery address is the main address.
            pTargetDokument.LiefIstAdr = pSourceDokument.LiefIstAdr;
            pTargetDokument.LiefName = pSourceDokument.LiefName;
            pTargetDokument.LiefStrasse = pSourceDokument.LiefStrasse;
            pTargetDokument.LiefPlz = pSourceDokument.LiefPlz;
            pTargetDokument.LiefOrt = pSourceDokument.LiefOrt;
            pTargetDokument.LiefLand = pSourceDokument.LiefLand;
            pTargetDokument.LiefPostfach = pSourceDokument.LiefPostfach;
            pTargetDokument.LiefID = pSourceDokument.LiefID;
            pTargetDokument.LiefGlobalID = pSourceDokument.LiefGlobalID;
            pTargetDokument.LiefGlobalIDSchema = pSourceDokument.LiefGlobalIDSchema;
            pTargetDokument.UstBefreiungText = pSourceDokument.UstBefreiungText;
            pTargetDokument.Steuernummer = pSourceDokument.Steuernummer;
            pTargetDokument.KundeZahl1 = pSourceDokument.KundeZahl1;
            pTargetDokument.KundeZahl2 = pSourceDokument.KundeZahl2;
            pTargetDokument.KundeZahl3 = pSourceDokument.KundeZahl3;
            pTargetDokument.KundeZahl4 = pSourceDokument.KundeZahl4;
            pTargetDokument.KundeZahl5 = pSourceDokument.KundeZahl5;
            pTargetDokument.KundeZahl6 = pSourceDokument.KundeZahl6;
            pTargetDokument.KundeZahl7 = pSourceDokument.KundeZahl7;
            pTargetDokument.KundeZahl8 = pSourceDokument.KundeZahl8;
            pTargetDokument.KundeZahl9 = pSourceDokument.KundeZahl9;
            pTargetDokument.KundeZahl10 = pSourceDokument.KundeZahl10;
            pTargetDokument.KundeFeld1 = pSourceDokument.KundeFeld1;
            pTargetDokument.KundeFeld2 = pSourceDokument.KundeFeld2;
            pTargetDokument.KundeFeld3 = pSourceDokument.KundeFeld3;
            pTargetDokument.KundeFeld4 = pSourceDokument.KundeFeld4;
            pTargetDokument.KundeFeld5 = pSourceDokument.KundeFeld5;
            pTargetDokument.KundeFeld6 = pSourceDokument.KundeFeld6;
            pTargetDokument.KundeFeld7 = pSourceDokument.KundeFeld7;
            pTargetDokument.KundeFeld8 = pSourceDokument.KundeFeld8;
            pTargetDokument.KundeFeld9 = pSourceDokument.KundeFeld9;
            pTargetDokument.KundeFeld10 = pSourceDokument.KundeFeld10;
            pTargetDokument.KundeFeld11 = pSourceDokument.KundeFeld11;
            pTargetDokument.KundeFeld12 = pSourceDokument.KundeFeld12;
            pTargetDokument.KundeFeld13 = pSourceDokument.KundeFeld13;
            pTargetDokument.KundeFeld14 = pSourceDokument.KundeFeld14;
            pTargetDokument.KundeFeld15 = pSourceDokument.KundeFeld15;
            pTargetDokument.KundeFeld16 = pSourceDokument.KundeFeld16;
            pTargetDokument.KundeFeld17 = pSourceDokument.KundeFeld17;
            pTargetDokument.KundeFeld18 = pSourceDokument.KundeFeld18;
            pTargetDokument.KundeFeld19 = pSourceDokument.KundeFeld19;
            pTargetDokument.KundeFeld20 = pSourceDokument.KundeFeld20;
            pTargetDokument.KundeDatum1 = pSourceDokument.KundeDatum1;
            pTargetDokument.KundeDatum2 = pSourceDokument.KundeDatum2;
            pTargetDokument.KundeDatum3 = pSourceDokument.KundeDatum3;
            pTargetDokument.KundeDatum4 = pSourceDokument.KundeDatum4;
            pTargetDokument.KundeDatum5 = pSourceDokument.KundeDatum5;
            pTargetDokument.KundeDatum6 = pSourceDokument.KundeDatum6;

            // Each numbered customer column needs a line here; a column left out keeps the
            // target's old value.
            pTargetDokument.KundeZfNameBT44 = pSourceDokument.KundeZfNameBT44;
            pTargetDokument.KundeZfFeld1 = pSourceDokument.KundeZfFeld1;
            pTargetDokument.KundeZfFeld2 = pSourceDokument.KundeZfFeld2;
            pTargetDokument.KundeZfFeld3 = pSourceDokument.KundeZfFeld3;
            pTargetDokument.KundeZfFeld4 = pSourceDokument.KundeZfFeld4;
            pTargetDokument.KundeZfFeld5 = pSourceDokument.KundeZfFeld5;
        }

        /// <summary>
        /// The cancellation copy of the document screen: doPosPreisCopy negates the copied
        /// quantities or prices (pDokumentIsStorno), changeSock books the stock of the copied
        /// positions. The copy already is a new document with its own number, so generateUID
        /// asks for nothing more.
        /// </summary>
        public static Task CopyDokPlain(Dokument pSourceDokument, Dokument pTargetDokument, DokumentTyp pTargetDokumentTyp,
            bool pCopyAll, bool pCopyTexte, bool pCopyBetreff, bool pCopyZahlungen,
            bool doPosPreisCopy, bool generateUID, bool changeSock)
        {
            return CopyDokPlain(pSourceDokument, pTargetDokument, pTargetDokumentTyp, pCopyAll, pCopyTexte, pCopyBetreff,
                pCopyZahlungen, pNeedStockHandling: changeSock, pDokumentIsStorno: doPosPreisCopy);
        }

        /// <summary>
        /// kopiert ein Dokument in ein anderes Dokument.
        /// </summary>
        /// <param name="pSourceDokument">Quelld okument</param>
        /// <param name="pTargetDokument">Zieldokument</param>
        /// <param name="pTargetDokumentTyp">Der gewünschte Dokumententyp vom Zieldokument.</param>
        /// <param name="pCopyAll">Alle Kopieren Haupt Reiter.</param>
        /// <param name="pCopyTexte">Kopiert den ganzen Text Reite.r</param>
        /// <param name="pCopyBetreff">Kopiert den Betreff.</param>
        /// <param name="pCopyZahlungen">Kopiert die Zahlungen. Nicht die Buchungen</param>
        /// <param name="pCopyRabatte">Kopiert die Rabatte.</param>
        /// <param name="pStornoZahlungen"> Zahlungen als Stornobuchungen im Storno einfügen.</param>
        public async static Task CopyDokPlain(Dokument pSourceDokument, Dokument pTargetDokument, DokumentTyp pTargetDokumentTyp,
            bool pCopyAll,
            bool pCopyTexte = false, bool pCopyBetreff = false, bool pCopyZahlungen = false,
            bool pCopyRabatte = false, bool pStornoZahlungen = false, bool pNeedStockHandling = false,
            bool pDokumentIsStorno = false, bool pMoveAllZahlungen = false, bool pCopyAnhang = false)
        {
            // Multiplier used further down to flip the sign of discount amounts on a cancellation,
            // for example 15 becomes -15.
            int vorzeichenMult = -1;
            if (pCopyBetreff)
            {
                pTargetDokument.Betreff = pSourceDokument.Betreff;
            }

            // Only the IDs of the header, main, extra and closing texts are copied, so both
            // documents point to the same text records.
            if (pCopyTexte)
            {
                pTargetDokument.KopftextID = pSourceDokument.KopftextID;
                pTargetDokument.HaupttextID = pSourceDokument.HaupttextID;
                pTargetDokument.ExtratextID = pSourceDokument.ExtratextID;
                pTargetDokument.SchlusstextID = pSourceDokument.SchlusstextID;
            }
            // The target type is set only when all fields are copied; with pCopyAll false,
            // pTargetDokumentTyp is only passed on to CopyPosition.
            if (pCopyAll)
            {
                CopyDokumentFields(pTargetDokument, pSourceDokument);
                pTargetDokument.Typ = (int)pTargetDokumentTyp;
            }
            // Progress markers in the log file; "22" and "33" follow after the line items and
            // after the payments.
            Common.WriteToLogfile("11");

            // Die Positionen werden nach Index sortiert ins Ziel geschrieben.
            int i = 1;

            // The line items are sorted by Index and renumbered from 1 without gaps. For example,
            // source indexes 3, 7 and 10 become 1, 2 and 3 in the target.
            var sortedlist = pSourceDokument.PositionList.OrderBy(pX => pX.Index).ToList();
            foreach (Position sourcePos in sortedlist)
            {
                // Each item is awaited before the next one starts, so the items are added in the
                // new order; the stock and cancellation flags are passed on unchanged.
                await CopyPosition(pTargetDokument, pTargetDokumentTyp, sourcePos, pNeedStockHandling: pNeedStockHandling,
                    pDokumentIsStorno: pDokumentIsStorno, pIdx: i++);
            }

            Common.WriteToLogfile("22");

            // Copy Zahlungen, wenn angegeben soll das einfach passen.
            if (pCopyZahlungen)
            {
                // Copying and moving payments exclude each other: when pCopyZahlungen is true,
                // pMoveAllZahlungen is ignored.
                await CopyZahlungenAndCalc(pTargetDokument, pSourceDokument);
            }
            // Wenn Zahlungen nicht gestempelt, sondern echt kopiert wurden,
            // die Zahlungen auch mitnehmen.
            else if (pMoveAllZahlungen)
            {
                await MoveAllZahlungenAndCalc(pTargetDokument, pSourceDokument);
            }

            // The gross/net mode is always taken from the source, whatever the flags say.
            pTargetDokument.IstBrutto = pSourceDokument.IstBrutto;
            Common.WriteToLogfile("33");

            // Hat im Netto-Reiter Rabatte angegeben...
            if (pCopyRabatte)
            {
                // This repeats what CopyDokumentFields already did when pCopyAll was true; it
                // matters only when the header fields are not copied.
                pTargetDokument.ZuAbSchlagBetrag1 = pSourceDokument.ZuAbSchlagBetrag1;
                pTargetDokument.ZuAbSchlagBetrag2 = pSourceDokument.ZuAbSchlagBetrag2;
                pTargetDokument.ZuAbSchlagBetrag3 = pSourceDokument.ZuAbSchlagBetrag3;
                pTargetDokument.ZuAbSchlagBetrag4 = pSourceDokument.ZuAbSchlagBetrag4;

                pTargetDokument.ZuAbSchlagText1 = pSourceDokument.ZuAbSchlagText1;
                pTargetDokument.ZuAbSchlagText2 = pSourceDokument.ZuAbSchlagText2;
                pTargetDokument.ZuAbSchlagText3 = pSourceDokument.ZuAbSchlagText3;
                pTargetDokument.ZuAbSchlagText4 = pSourceDokument.ZuAbSchlagText4;

            }

            // Wenn ein Storno ist, müssen Rabatte umgekehrte Vorzeichen tragen.
            if (pDokumentIsStorno)
            {
                // Only amounts 2 and 4 change sign, and they change whether they came from the
                // source or were already on the target. Example: a value of 20 becomes -20.
                pTargetDokument.ZuAbSchlagBetrag2 = pTargetDokument.ZuAbSchlagBetrag2 * vorzeichenMult;
                pTargetDokument.ZuAbSchlagBetrag4 = pTargetDokument.ZuAbSchlagBetrag4 * vorzeichenMult;
            }
            // Anhang Mailversand
            if (pCopyAnhang)
            {
                // The Anhang value is copied directly; each entry of AnhaengeList is then added to
                // the target through AnhangDal one after another. A null list is skipped.
                pTargetDokument.Anhang = pSourceDokument.Anhang;
                if (pSourceDokument.AnhaengeList != null)
                {
                    foreach (Anhang einAnhang in pSourceDokument.AnhaengeList)
                    {
                        await AnhangDal.AddAnhangAsync(pTargetDokument, einAnhang);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new copy of every booking returned by GetBuchungen to the target; the source
        /// keeps its own bookings. Each copy is saved before the next one, and the cache is
        /// refreshed once after the loop.
        /// </summary>
        public async static Task CopyZahlungenAndCalc(Dokument pTargetDok, Dokument pSourceDok) //without stornozahlungen
        {
            // Zahlungen des Vorgängers an dieses Dokument hängen
            var lBuchungList = pSourceDok.GetBuchungen();


            // Normale Kopien
            foreach (Buchung eineBuchung in lBuchungList)
            {
                // A new booking is made from the source values, so the source booking stays linked
                // to the source document.
                Buchung lBuchung = eineBuchung.CopyValuesInNewBuchung();
                // Numbers continue after the target's existing bookings. For example, a target
                // with 2 bookings gives the copies the numbers 3, 4 and so on.
                lBuchung.Nummer = pTargetDok.Buchungen.Count + 1;
                // The copy is linked to the target's ID and document name; if the target has no ID
                // yet, the link holds whatever ID value it has right now.
                lBuchung.DokumentID = pTargetDok.ID;
                lBuchung.Beleg = pTargetDok.Name;
                // The booking is added to the in-memory list before it is saved, so the next
                // copy's Count + 1 number counts it too.
                pTargetDok.Buchungen.Add(lBuchung);
                await BuchungDal.AddOrUpdateAsync(lBuchung);
            }
            // The refresh runs once after all bookings are saved, and CalcZahlungen is called only
            // after it.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung);

            pTargetDok.CalcZahlungen();

        }

        /// <summary>
        /// Moves the bookings from the source to the target instead of copying them. Only cached
        /// bookings of the source with a Status other than 200 are taken; the others stay on the
        /// source.
        /// </summary>
        public async static Task MoveAllZahlungenAndCalc(Dokument pTargetDok, Dokument pSourceDok)
        {
            // The Where query is lazy and reads the AppData cache while the loop runs; only
            // DokumentID is changed, not the list itself.
            var lBuchungList = AppData.BuchungList.Where(pBuchung => pBuchung.DokumentID == pSourceDok.ID && pBuchung.Status != (int)DokumentStatus.Deleted);
            foreach (Buchung eineBuchung in lBuchungList)
            {
                // After this change the booking belongs to the target alone, so the source no
                // longer counts it.
                eineBuchung.DokumentID = pTargetDok.ID;

                // Hier werden sie in die Datenbank geschrieben, danach wird der Cache refresht.
                await BuchungDal.AddOrUpdateAsync(eineBuchung);
            }

            // The cache is refreshed after all bookings are saved, so that it reflects the new
            // DokumentID before the target's payments are recalculated.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung);

            // Zahlung nur an dem Dokument festhalten, wo bezahlt wurde.
            // also den neuen vorgänger
            pTargetDok.CalcZahlungen();

        }

        /// <summary>
        /// Holt den Standard-Text für alle Dokumenttypen aus der Text-Liste,
        /// wenn kein Text übergeben wurde.
        /// Dann nimmt man den der in der Liste kommt. Das ist zwar wenig elegant, lässt sich jedoch mittels Sortierung
        /// in der DokTextDAL erreichen.
        /// </summary>
        /// <param name="pText">Text der auf alle Fälle gewählt wird.</param>
        /// <param name="pTextListe">Die Textliste.</param>
        /// <param name="pDokumentTyp">Der Dokumententyp</param>
        /// <returns></returns>
        private static DokText GetAlleDokumentText(DokText pText, List<DokText> pTextListe, int pDokumentTyp)
        {
            // A text that was passed in always wins; the list is searched only when it is null.
            if (pText == null)
            {
                // List.Find returns the first match in list order, or null when no standard text
                // for type Alle with this TextTyp exists. In that case the method returns null.
                pText = pTextListe.Find(pX => (pX.Standard.GetValueOrDefault(false) && (pX.DokumentTyp == (int)DokumentTyp.Alle) && (pX.TextTyp == pDokumentTyp)));
            }
            return pText;
        }

        /// <summary>
        /// setter
        /// </summary>
        /// <param name="pDok"></param>
        /// <param name="pMahnStatus"></param>
        internal static void SetMahnstatus(Dokument pDok, MahnStatus pMahnStatus)
        {
            try
            {
                // A null document is ignored without any log or history entry.
                if (pDok == null)
                {
                    return;
                }
                // The old level's name is read before Mahnstatus is overwritten; if the order were
                // swapped, both names in the history would be the same.
                string lOldMahnStatus = LanguageHelper.GetMahnStatusName(pDok.Mahnstatus);
                string lNewMahnStatus = LanguageHelper.GetMahnStatusName(pMahnStatus);
                string template = AppDataSettings.Localization.AppSettings._0GMahnstatusVon1Auf2;

                // A new line is appended to the history with the current time, the old name and
                // the new name as format arguments 0, 1 and 2. Earlier entries are kept.
                pDok.Historie += Environment.NewLine + String.Format(template, DateTime.Now, lOldMahnStatus, lNewMahnStatus);

                pDok.Mahnstatus = (int)pMahnStatus;

                // The change time and the new level are set before Update saves the document.
                pDok.LastDateChanged = DateTime.Now;
                Update(pDok);
            }
            catch (Exception ex)
            {
                // Errors are passed to Common.HandleException and not thrown again, so the caller
                // does not learn that saving failed.
                Common.HandleException(ex);

            }
        }

        /// <summary>
        /// Builds one sent invoice with one line item from each row of the table. All new documents
        /// are added to a separate DbDal context and saved together at the end.
        /// </summary>
        public static void ImportDataFromDataTable(DataTable pData)
        {
            // Divisor that turns a percent value from the table into a fraction. For example, 20
            // becomes 0.20.
            int lMWSTNorm = 100;

            // neuer Context, damit die AppData nicht alle Berechnungen durchlaufen müssen.
            using (DbDal lData = new DbDal("DbDal"))
            {
                // Welche sind noch veraltet und müssen, wenn es in der DB anders ist, geholt werden:
                // Dadurch müssen nicht alle AppDatas geholt werden.

                SelteFen.AppDataSettings.AppData.ReadChangedEinstellung(lData);


                // Column order used below: 0 number, 1 date, 2 to 8 customer and address data, 9
                // item name, 10 VAT percent, 13 net price. Columns 11 and 12 are not read.
                foreach (System.Data.DataRow temp in pData.Rows)
                {
                    //Order, Datum, Vorname, Nachname, Strasse, Ort, Plz, Gegenstand, Preis
                    int lDokNummer = AppSettings.Rechnungnummer;
                    // The invoice number counter in AppSettings goes up by one for each row,
                    // before anything is saved.
                    AppSettings.Rechnungnummer = lDokNummer + 1;
                    // The counter value only seeds the default document; the line after it
                    // replaces Nummer with the value from column 0.
                    Dokument lDok = CreateDefault(DokumentTyp.Rechnung, lDokNummer);

                    lDok.Nummer = Common.GetInteger(temp[0]);
                    lDok.Status = (int)DokumentStatus.Versendet;
                    // Column 1 must be convertible by ToDateTime; column 2 goes into Feld1, not
                    // into a name field.
                    lDok.Datum = temp[1].ToDateTime();
                    lDok.Feld1 = temp[2].ToNullString();
                    lDok.Anrede = temp[3].ToNullString();
                    lDok.Nachname = temp[4].ToNullString();

                    lDok.AdrStrasse = temp[5].ToNullString();
                    lDok.AdrOrt = temp[6].ToNullString();
                    lDok.AdrPlz = temp[7].ToNullString();
                    lDok.Feld2 = temp[8].ToNullString();

                    // A new list replaces any line items that CreateDefault may have set up, so
                    // each invoice holds exactly this one item.
                    lDok.Position = new List<Position>();
                    Position fPos;
                    fPos = PositionDal.CreateDefault(lDok, 1);
                    fPos.Name = temp[9].ToNullString();
                    // For example, a value of 19 in column 10 gives Ustprozent 0.19.
                    fPos.Ustprozent = temp[10].ToDecimal() / lMWSTNorm;

                    fPos.Netto = temp[13].ToDecimal();
                    // The column 13 value is treated as the net price; RenewPreise then derives
                    // the other prices from it.
                    fPos.IstPreisBrutto = false;

                    // Berechnen wegen Brutto netto Differenzberechnung
                    fPos.RenewPreise();

                    lDok.Position.Add(fPos);

                    // The totals are calculated only after the item is in the list, so they
                    // include it.
                    lDok.Calc();

                    lData.Dokumente.Add(lDok);
                }

                // A single SaveChanges call writes all rows at once; an exception here means none
                // of the new documents are stored.
                lData.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes every cached document whose date falls in pYear. Documents without a date are
        /// never deleted.
        /// </summary>
        public async static Task DeleteDokuments(int pYear)
        {
            // The filter is turned into an array before the call, so the cache is not read lazily
            // while documents are being deleted.
            await DokumentDal.DeletePhysicalAsync(AppData.DokumentList
                .Where(x => x.Datum.HasValue && x.Datum.Value.Year == pYear).ToArray());
        }

    }
}
