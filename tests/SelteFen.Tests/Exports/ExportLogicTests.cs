using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Konfig.Export;
using SelteFen.Konfig.Export.OSS;
using SelteFen.Tests.EInvoice;
using Xunit;

namespace SelteFen.Tests.Exports
{
    /// <summary>
    /// The export logic the expense and document screens' export dialogs call, on bookings and
    /// documents made through the data layer, with the written files checked field by field.
    /// Not reachable under Mono: the BMD rows (BmdExport.MakeRows calls the static
    /// AusgabenUserControl.CheckKontoNummer of a WPF class), and the Mesonic lines and the ZM
    /// declaration mapping, which lie in ExportMesonicWindow.Refresh and
    /// ExportErklarungWindow.MapBuchungenToEnklarungObject.
    /// </summary>
    public class ExportLogicTests : IDisposable
    {
        // The tests set account, DATEV and company settings; xunit disposes the class after each
        // test, which puts them back and saves them (the data layer saves settings on its own).
        private readonly string _datevBerater = AppSettings.DatevBerater;
        private readonly string _datevMandant = AppSettings.DatevMandant;
        private readonly string _datevSachkontennummernlaenge = AppSettings.DatevSachkontennummernlänge;
        private readonly DateTime? _datevWjBeginn = AppSettings.DatevWjBeginn;
        private readonly string _kontenplanOffeneForderung = AppSettings.KontenplanOffeneForderung;
        private readonly string _kontenplanErtragskonto = AppSettings.KontenplanErtragskonto;
        private readonly string _mandantLand = AppSettings.MandantLand;
        private readonly string _mandantUid = AppSettings.MandantUid;
        private readonly string _mandantSteuernummer = AppSettings.MandantSteuernummer;

        public void Dispose()
        {
            AppSettings.DatevBerater = _datevBerater;
            AppSettings.DatevMandant = _datevMandant;
            AppSettings.DatevSachkontennummernlänge = _datevSachkontennummernlaenge;
            AppSettings.DatevWjBeginn = _datevWjBeginn;
            AppSettings.KontenplanOffeneForderung = _kontenplanOffeneForderung;
            AppSettings.KontenplanErtragskonto = _kontenplanErtragskonto;
            AppSettings.MandantLand = _mandantLand;
            AppSettings.MandantUid = _mandantUid;
            AppSettings.MandantSteuernummer = _mandantSteuernummer;
            AppSettings.Save();
        }

        private static string TempFile(string pName) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-" + pName);

        /// <summary>
        /// A booking stored through the data layer, held as the expense screen's list holds it
        /// (with its VAT amount, which is not stored).
        /// </summary>
        private static Buchung MakeBuchung(BuchungTyp pTyp, DateTime pDatum, string pKonto, string pGKonto, decimal pNetto, decimal pUst, string pBeleg, string pUstLand = null)
        {
            TestDatabase.EnsureCreated();
            var vBuchung = BuchungDal.CreateDefault(pTyp);
            vBuchung.Datum = pDatum;
            vBuchung.Konto = pKonto;
            vBuchung.GKonto = pGKonto;
            vBuchung.Netto = pNetto;
            vBuchung.Ust = pUst;
            vBuchung.Beleg = pBeleg;
            vBuchung.Text = "Beleg " + pBeleg;
            vBuchung.UstLand = pUstLand;
            BuchungDal.Create(vBuchung);
            vBuchung.UstBetrag = Math.Round(pNetto * pUst, 2);
            return vBuchung;
        }

        [Fact]
        public void DatevExtf_OfExpenseBookings_HasAccountsSidesPeriodAndReceiptLink()
        {
            var vAusgabe = MakeBuchung(BuchungTyp.AusgabeNeu, new DateTime(2025, 11, 20), "Bürobedarf (4930)", "Bank (1200)", 100m, 0.19m, "ER-17");
            vAusgabe.DatevDokID = "a1b2c3d4";
            vAusgabe.Text = "Büro \"Papier\" " + new string('x', 70);
            var vGutschrift = MakeBuchung(BuchungTyp.AusgabeNeu, new DateTime(2025, 11, 3), "Wareneingang (3400)", "Kasse (1000)", -50m, 0.07m, "GS-4");
            AppSettings.DatevBerater = "1001";
            AppSettings.DatevMandant = "20002";
            AppSettings.DatevSachkontennummernlänge = "4";
            AppSettings.DatevWjBeginn = new DateTime(2020, 7, 1);
            var vPath = TempFile("EXTF.csv");

            // As ExportDatevWindow: bind the bookings (no period chosen), then write the file.
            DatevExtfMapper.MakeFile(new List<Buchung> { vAusgabe, vGutschrift }, null, null).Write(vPath);

            var vLines = File.ReadAllLines(vPath, Encoding.GetEncoding(1252));
            Assert.Equal(4, vLines.Length);
            var vHeader = vLines[0].Split(';');
            Assert.Equal(new[] { "1001", "20002", "20250701", "4", "20251103", "20251120", "\"1001_20002_20251103_20251120\"" }, vHeader.Skip(10).Take(7));
            // Sorted by date: the credit first, on the credit side with its amount unsigned.
            var vErste = vLines[2].Split(';');
            Assert.Equal(new[] { "53,50", "\"H\"", "\"EUR\"" }, vErste.Take(3));
            Assert.Equal(new[] { "3400", "1000", "\"\"", "0311", "\"GS-4\"" }, vErste.Skip(6).Take(5));
            Assert.Equal("\"\"", vErste[19]);
            var vZweite = vLines[3].Split(';');
            Assert.Equal(new[] { "119,00", "\"S\"", "\"EUR\"" }, vZweite.Take(3));
            Assert.Equal(new[] { "4930", "1200", "\"\"", "2011", "\"ER-17\"" }, vZweite.Skip(6).Take(5));
            // The text is cut to 60 characters, its quotes doubled.
            Assert.Equal("\"Büro \"\"Papier\"\" " + new string('x', 46) + "\"", vZweite[13]);
            Assert.Equal("\"BEDI \"\"a1b2c3d4\"\"\"", vZweite[19]);
        }

        [Fact]
        public void SalesLedger_OfSelectedInvoices_IsADatevBatchWithOneReceivablePerVatRate()
        {
            // The cached invoice as the document grid hands it on, with the totals AppData computed.
            var vDok = TestInvoice.Make();
            AppSettings.KontenplanOffeneForderung = "Forderungen (2000)";
            AppSettings.KontenplanErtragskonto = "Erlöse 19% USt (4400);Erlöse 7% USt (4300)";
            var vPath = TempFile("Rechnungsausgangsbuch.csv");

            // The document screen's DATEV menu item (MiExportDatevClick).
            DatevRechnungsausgangsbuch.WriteToFile(vPath, new List<Dokument> { vDok });

            var vLines = File.ReadAllLines(vPath, Encoding.GetEncoding(1252));
            Assert.Equal(4, vLines.Length);
            Assert.StartsWith("\"EXTF\"", vLines[0]);
            // The 7 % and the 19 % share, each on the revenue account for its rate.
            var vBuchungen = vLines.Skip(2).Select(pX => pX.Split(';')).ToList();
            Assert.Equal(new[] { "57,78|2000|4300", "214,20|2000|4400" }, vBuchungen.Select(pX => string.Join("|", pX[0], pX[6], pX[7])));
            Assert.All(vBuchungen, pX => Assert.Equal("\"" + vDok.Name + "\"", pX[10]));
        }

        [Fact]
        public void OssXml_OfBookings_SumsForeignEuSalesPerCountryAndRate()
        {
            AppSettings.MandantLand = "Österreich";
            AppSettings.MandantUid = "ATU99999999";
            AppSettings.MandantSteuernummer = "12 345/6789";
            AppSettings.KontenplanErtragskonto = "Erlöse (4000)";
            var vBuchungen = new List<Buchung>
            {
                MakeBuchung(BuchungTyp.Einnahme, new DateTime(2025, 4, 2), "Bank (1200)", "Erlöse (4000)", 100m, 0.22m, "AR-1", "Italien"),
                MakeBuchung(BuchungTyp.Einnahme, new DateTime(2025, 5, 15), "Bank (1200)", "Erlöse (4000)", 50.50m, 0.22m, "AR-2", "Italien"),
                MakeBuchung(BuchungTyp.Einnahme, new DateTime(2025, 6, 30), "Bank (1200)", "Erlöse (4000)", 80.00m, 0.19m, "AR-3", "Deutschland"),
                MakeBuchung(BuchungTyp.Einnahme, new DateTime(2025, 3, 1), "Bank (1200)", "Erlöse (4000)", 999m, 0.2m, "AR-4", "Österreich"),
                MakeBuchung(BuchungTyp.Einnahme, new DateTime(2025, 7, 1), "Bank (1200)", "Erlöse (4000)", 10m, 0.2m, "AR-5"),
                // Neither an expense from another country nor a sale without VAT is an OSS sale.
                MakeBuchung(BuchungTyp.Ausgabe, new DateTime(2025, 5, 2), "Wareneingang (3400)", "Bank (1200)", 500m, 0.19m, "ER-9", "Deutschland"),
                MakeBuchung(BuchungTyp.Einnahme, new DateTime(2025, 5, 3), "Bank (1200)", "Erlöse (4000)", 300m, 0m, "AR-6", "Italien")
            };
            var vPath = TempFile("OSS.xml");

            // As the expense screen's OSS export (BtnExportOSSÖsterreichClick).
            OSSMapper.WriteOSSXml(OSSMapper.MakeOssXml(vBuchungen), vPath);

            var vRoot = XDocument.Load(vPath).Root;
            Assert.Equal("ATU99999999", vRoot.Element("Uid").Value);
            Assert.Equal("12 345/6789", vRoot.Element("Steuernummer").Value);
            Assert.Equal("2025-04", vRoot.Element("ZeitraumVon").Value);
            Assert.Equal("2025-06", vRoot.Element("ZeitraumBis").Value);
            Assert.Equal(new[] { "DE|19.00|80.00|15.20", "IT|22.00|150.50|33.11" }, vRoot.Elements("Umsatz").Select(pX => string.Join("|", pX.Attribute("Land").Value,
                pX.Element("Steuersatz").Value, pX.Element("Bemessungsgrundlage").Value, pX.Element("Steuerbetrag").Value)));
            Assert.Equal("48.31", vRoot.Element("SummeSteuerbetrag").Value);
        }

        [Fact]
        public void DatevExtf_FiscalYearStartingAfterTheBookingsMonth_BeginsInThePreviousYear()
        {
            var vAusgabe = MakeBuchung(BuchungTyp.AusgabeNeu, new DateTime(2024, 3, 15), "Bürobedarf (4930)", "Bank (1200)", 100m, 0.19m, "ER-18");
            AppSettings.DatevWjBeginn = new DateTime(2019, 7, 1);
            var vPath = TempFile("EXTF.csv");

            DatevExtfMapper.MakeFile(new List<Buchung> { vAusgabe }, null, null).Write(vPath);

            Assert.Equal("20230701", File.ReadLines(vPath, Encoding.GetEncoding(1252)).First().Split(';')[12]);
        }
    }
}
