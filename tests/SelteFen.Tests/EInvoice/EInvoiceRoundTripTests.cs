using System;
using System.IO;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.ElRechnung.V6_1;
using SelteFen.Konfig;
using SelteFen.Zugferd;
using SelteFen.Zugferd.Zugferd1;
using SelteFen.Zugferd.Zugferd232;
using SelteFen.Zugferd.XRechnung;
using Xunit;

namespace SelteFen.Tests.EInvoice
{
    /// <summary>
    /// An invoice with a customer, positions at 19 % and 7 % and a 10 % document discount, made
    /// through the data layer, written by the program's e-invoice writers and read back by its
    /// importers.
    /// </summary>
    public class EInvoiceRoundTripTests
    {
        private static readonly DateTime Datum = new DateTime(2026, 3, 5);
        private static readonly DateTime Leistungsdatum = new DateTime(2026, 3, 2);
        private static readonly DateTime Faellig = new DateTime(2026, 3, 19);

        private static int _nummer = 9100;

        /// <summary>
        /// Positions 2 x 100.00 at 19 % and 3 x 20.00 at 7 %, less 10 %: net 180.00 + 54.00,
        /// VAT 34.20 + 3.78, gross 271.98.
        /// </summary>
        private static Dokument MakeInvoice()
        {
            TestDatabase.EnsureCreated();
            var vNummer = ++_nummer;

            var vKunde = KundeDal.CreateDefault(vNummer);
            vKunde.Firma = "Muster Handel GmbH";
            vKunde.Vorname = "Anna";
            vKunde.Nachname = "Muster";
            vKunde.AdrStrasse = "Hauptstraße 1";
            vKunde.AdrPlz = "80331";
            vKunde.AdrOrt = "München";
            vKunde.AdrLand = "Deutschland";
            vKunde.Uid = "DE123456789";
            vKunde.Email = "rechnung@muster.example";
            KundeDal.Insert(vKunde);

            var vDok = DokumentDal.CreateDefault(DokumentTyp.Rechnung, vNummer, pNeedTexteSaveToDb: false, pNeedSetZugferdMandantFields: false);
            DokumentDal.InsertKundeValuesToDokument(vKunde, vDok);
            vDok.Name = "RE-" + vNummer;
            vDok.Datum = Datum;
            vDok.Leistungsdatum = Leistungsdatum;
            vDok.Nextmahnung = Faellig;
            vDok.Faellig = Faellig;
            vDok.Waehrung = "EUR";
            vDok.Historie = string.Empty;
            vDok.ZfZahlungsbedingungen = "Zahlbar bis 19.03.2026 ohne Abzug";
            vDok.ZfName = "Lieferant AG";
            vDok.ZfAnschrift = "Lieferweg 5";
            vDok.ZfPlz = "1010";
            vDok.ZfOrt = "Wien";
            vDok.ZfLand = "Österreich";
            vDok.ZfUid = "ATU12345678";
            vDok.ZfIban = "AT611904300234573201";
            vDok.ZfBic = "BKAUATWW";
            vDok.ZfZahlungTyp = "58";
            vDok.ZuAbSchlagBetrag1 = -0.1m;
            vDok.ZuAbSchlagText1 = "Rabatt";
            DokumentDal.Insert(vDok);

            PositionDal.Add(new Position { DokumentID = vDok.ID, Index = 1, Name = "Beratung", Einheit = "Stunde", Menge = 2, Netto = 100m, Ustprozent = 0.19m, IstPreisBrutto = false }, DokumentTyp.Rechnung, false);
            PositionDal.Add(new Position { DokumentID = vDok.ID, Index = 2, Name = "Fachbuch", Menge = 3, Netto = 20m, Ustprozent = 0.07m, IstPreisBrutto = false }, DokumentTyp.Rechnung, false);

            AppData.FillAllData();
            var vLoaded = AppData.DokumentList.GetById(vDok.ID);
            vLoaded.Calc(false);
            return vLoaded;
        }

        private static string TempFile(string pName) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-" + pName);

        private static void AssertTaxLines(System.Collections.Generic.IEnumerable<UStItem> pItems)
        {
            var vItems = pItems.OrderByDescending(pX => pX.Prozent).ToList();
            Assert.Equal(new[] { 0.19m, 0.07m }, vItems.Select(pX => pX.Prozent));
            Assert.Equal(new[] { 180.00m, 54.00m }, vItems.Select(pX => pX.Netto));
            Assert.Equal(new[] { 34.20m, 3.78m }, vItems.Select(pX => pX.Betrag));
        }

        [Fact]
        public void Zugferd232Pdf_EmbedsFacturXAndImportsBackAsDocument()
        {
            var vDok = MakeInvoice();
            var vReport = new DevExpress.XtraReports.UI.XtraReport();

            Assert.True(ZugferdHelperV232.WriteZugferdPdf(vDok, TempFile("invoice.pdf"), vReport));

            var vPdfOptions = vReport.ExportOptions.Pdf;
            Assert.Equal(DevExpress.XtraPrinting.PdfACompatibility.PdfA3a, vPdfOptions.PdfACompatibility);
            Assert.Contains("<fx:DocumentFileName>factur-x.xml</fx:DocumentFileName>", vPdfOptions.AdditionalMetadata);
            var vXmlPath = vPdfOptions.Attachments.Single().FilePath;
            Assert.EndsWith("factur-x.xml", vXmlPath);

            var vRead = ZugferdCommonBLL.CreateDokumentsFromZugferd(new[] { vXmlPath }).Single();

            Assert.Equal(vDok.Name, vRead.Name);
            Assert.Equal(Datum, vRead.Datum);
            Assert.Equal(Leistungsdatum, vRead.Leistungsdatum);
            Assert.Equal(Faellig, vRead.Nextmahnung);
            Assert.Equal("Zahlbar bis 19.03.2026 ohne Abzug", vRead.ZfZahlungsbedingungen);
            Assert.Equal("Muster Handel GmbH", vRead.Firma);
            Assert.Equal("DE123456789", vRead.Uid);
            Assert.Equal("München", vRead.AdrOrt);
            Assert.Equal("Lieferant AG", vRead.ZfName);
            Assert.Equal("ATU12345678", vRead.ZfUid);
            Assert.Equal("AT611904300234573201", vRead.ZfIban);
            // Two lines and the discount, booked per VAT rate as allowance positions.
            Assert.Equal(4, vRead.Position.Count);
            Assert.Equal(-20.00m, vRead.Position.Single(pX => pX.Name == "Rabatt" && pX.Ustprozent == 0.19m).Netto);
            Assert.Equal(-6.00m, vRead.Position.Single(pX => pX.Name == "Rabatt" && pX.Ustprozent == 0.07m).Netto);
            AssertTaxLines(vRead.UStItemList);
            Assert.Equal(234.00m, vRead.Netto);
            Assert.Equal(271.98m, vRead.Brutto);
        }

        [Fact]
        public void XRechnungXml_CarriesKositGuidelineAndMapsForTheImportPreview()
        {
            var vDok = MakeInvoice();
            var vPath = TempFile("xrechnung.xml");

            ZugferdHelperV232.WriteZugferdXml(vDok, vPath, XRechnungKositTyp.XRechnung3_0);

            ZugferdHelperV232.ReadZugferdCIIFromStream(File.ReadAllBytes(vPath), out var vGuideline);
            Assert.Equal(XRechnungKositTyp.XRechnung3_0, vGuideline);

            var vMapped = ZugferdCommonBLL.ReadZugferdFromXmlAndMap(vPath);
            Assert.Equal(vDok.Name, vMapped.ID);
            Assert.Equal("380", vMapped.TypCode);
            Assert.Equal("EUR", vMapped.CurrencyCode);
            Assert.Equal(Datum, vMapped.Datum);
            Assert.Equal(Faellig, vMapped.Fälligkeitsdatum);
            Assert.Equal(vDok.Name, vMapped.LeitwegId);
            Assert.Equal("Lieferant AG", vMapped.Seller.SellerName);
            Assert.Equal("AT", vMapped.Seller.CountryCode);
            Assert.Equal("80331", vMapped.Buyer.PostalCode);
            Assert.Equal("DE", vMapped.Buyer.Country);
            Assert.Equal(260.00m, vMapped.LineTotalAmount);
            Assert.Equal(26.00m, vMapped.AllowanceTotalAmount);
            Assert.Equal(234.00m, vMapped.TaxBasisTotalAmount);
            Assert.Equal(37.98m, vMapped.TaxTotalAmount);
            Assert.Equal(271.98m, vMapped.GrandTotalAmount);
            Assert.Equal(271.98m, vMapped.DuePayableAmount);
            Assert.Equal(new[] { 19m, 7m }, vMapped.UStList.Select(pX => pX.RateApplicablePercent));
            Assert.Equal(new[] { "S", "S" }, vMapped.UStList.Select(pX => pX.CategoryCode));
            Assert.Equal(new[] { "Beratung", "Fachbuch" }, vMapped.Positions.Select(pX => pX.ItemName));
            Assert.Equal("HUR", vMapped.Positions[0].QuantityUnitOfMeasure);
            Assert.Equal(new bool?[] { false, false }, vMapped.DokLevelAllowanceCharge.Select(pX => pX.ChargeIndicator));
        }

        [Fact]
        public void Zugferd1Xml_ImportsBackThroughTheCrossIndustryDocumentReader()
        {
            var vDok = MakeInvoice();
            var vPath = TempFile("ZUGFeRD-invoice.xml");

            ZugferdHelperV1.WriteZugferdXml(vDok, vPath);

            Assert.Contains("urn:ferd:CrossIndustryDocument:invoice:1p0", File.ReadAllText(vPath));
            var vRead = ZugferdCommonBLL.CreateDokumentsFromZugferd(new[] { vPath }).Single();

            Assert.Equal(vDok.Name, vRead.Name);
            Assert.Equal((int)DokumentTyp.Rechnung, vRead.Typ);
            Assert.Equal(Datum, vRead.Datum);
            Assert.Equal(Leistungsdatum, vRead.Leistungsdatum);
            Assert.Equal("Muster Handel GmbH", vRead.Firma);
            Assert.Equal("DE123456789", vRead.Uid);
            Assert.Equal("80331", vRead.AdrPlz);
            Assert.Equal(new[] { "Beratung", "Fachbuch" }, vRead.Position.OrderBy(pX => pX.Index).Select(pX => pX.Name));
            Assert.Equal(new decimal?[] { 0.19m, 0.07m }, vRead.Position.OrderBy(pX => pX.Index).Select(pX => pX.Ustprozent));
            Assert.Equal(new decimal?[] { 2m, 3m }, vRead.Position.OrderBy(pX => pX.Index).Select(pX => pX.Menge));
            Assert.Equal("Stunde", vRead.Position.Single(pX => pX.Index == 1).Einheit);
        }

        [Fact]
        public void EbInterface61_IsWrittenAndBookedBackPerTaxRate()
        {
            var vDok = MakeInvoice();
            var vPath = TempFile("ebinterface.xml");

            EbInterfaceV61Helper.WriteEbInterface(vDok, vPath);

            var vXml = File.ReadAllText(vPath);
            Assert.Contains("http://www.ebinterface.at/schema/6p1/", vXml);
            var vInvoice = EbInterfaceV61Helper.MakeEbInterface_Invoice(vXml);
            Assert.Equal(vDok.Name, vInvoice.InvoiceNumber);
            Assert.Equal(Datum, vInvoice.InvoiceDate);
            Assert.Equal("Lieferant AG", vInvoice.Biller.Address.Name);
            Assert.Equal("ATU12345678", vInvoice.Biller.VATIdentificationNumber);
            Assert.Equal(CountryCodeType.AT, vInvoice.Biller.Address.Country.CountryCode);
            Assert.Equal("Muster Handel GmbH", vInvoice.InvoiceRecipient.Address.Name);
            Assert.Equal(CountryCodeType.DE, vInvoice.InvoiceRecipient.Address.Country.CountryCode);
            Assert.Equal(Faellig, vInvoice.PaymentConditions.DueDate);
            Assert.Equal(271.98m, vInvoice.TotalGrossAmount);
            Assert.Equal(2, vInvoice.Details.ItemList.Single().ListLineItem.Length);
            Assert.Equal(new[] { ItemsChoiceType1.Reduction, ItemsChoiceType1.Reduction }, vInvoice.ReductionAndSurchargeDetails.ItemsElementName);

            EbInterfaceV61Helper.GenerateAndWriteAusgaben(vXml, "2800", "5000", BuchungTyp.Ausgabe, vPath);

            using (var vCtx = new DbDal())
            {
                var vFile = Path.GetFileName(vPath);
                var vBuchungen = vCtx.Buchungen.Where(pX => pX.BelegDateiname == vFile).OrderByDescending(pX => pX.Ust).ToList();
                Assert.Equal(new decimal?[] { 0.19m, 0.07m }, vBuchungen.Select(pX => pX.Ust));
                Assert.Equal(new decimal?[] { 180.00m, 54.00m }, vBuchungen.Select(pX => pX.Netto));
                Assert.Equal(new decimal?[] { 34.20m, 3.78m }, vBuchungen.Select(pX => pX.UstBetrag));
                Assert.All(vBuchungen, pX => Assert.Equal(vDok.Name, pX.Beleg));
                Assert.All(vBuchungen, pX => Assert.Equal(Datum, pX.BelegDatum));
            }
        }
    }
}
