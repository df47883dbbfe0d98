/*
 * Writes the invoice from TestInvoice.Make with the program's ZUGFeRD 1, ZUGFeRD 2.3.2 and
 * XRechnung writers and reads each file back through ZugferdCommonBLL or ZugferdHelperV232,
 * comparing header, parties, lines and per-rate taxes with the source. Every file goes to a
 * uniquely named temp path. Two tests use the database: one books the same supplier twice and
 * expects a single customer, the other books an ebInterface 6.1 XML text as expense bookings per
 * tax rate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using SelteFen.DAL;
using SelteFen.ElRechnung.V6_1;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.Zugferd;
using SelteFen.Zugferd.Zugferd1;
using SelteFen.Zugferd.Zugferd232;
using SelteFen.Zugferd.XRechnung;
using Xunit;

namespace SelteFen.Tests.EInvoice
{
    /// <summary>
    /// The invoice of TestInvoice written by the program's e-invoice writers and read back by its
    /// importers, in the order the document, e-invoice and expense screens call them.
    /// The ebInterface 6.1 writer (EbInterfaceV61Helper.MakeEbInterface_Invoice(Dokument)) names
    /// System.Windows.MessageBox in its body and cannot be compiled under Mono; its import side is
    /// tested here.
    /// </summary>
    public class EInvoiceRoundTripTests
    {
        /// <summary>
        /// Namespace of the CII "ram" elements, used to find the trade tax entries in the written
        /// XML.
        /// </summary>
        private static readonly XNamespace Ram = "urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100";

        /// <summary>
        /// The GUID prefix keeps each written file apart from those of other tests and earlier
        /// runs.
        /// </summary>
        private static string TempFile(string pName) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-" + pName);

        /// <summary>
        /// Sorted by rate descending so the reader's order does not matter. The figures follow from
        /// the test invoice: 2 × 100.00 at 19 % less 20.00 discount is 180.00, taxed 34.20; 3 ×
        /// 20.00 at 7 % less 6.00 is 54.00, taxed 3.78.
        /// </summary>
        private static void AssertTaxLines(IEnumerable<UStItem> pItems)
        {
            var vItems = pItems.OrderByDescending(pX => pX.Prozent).ToList();
            Assert.Equal(new[] { 0.19m, 0.07m }, vItems.Select(pX => pX.Prozent));
            Assert.Equal(new[] { 180.00m, 54.00m }, vItems.Select(pX => pX.Netto));
            Assert.Equal(new[] { 34.20m, 3.78m }, vItems.Select(pX => pX.Betrag));
        }

        [Fact]
        public async Task Zugferd232Pdf_EmbedsFacturXAndImportsBackForTheCustomer()
        {
            var vDok = TestInvoice.Make();
            // As the PDF/mail export (DokumentUserControl.MailPrintExport.cs): calculate, bind the
            // report, write the PDF.
            vDok.CalcAll();
            var vReport = new DevExpress.XtraReports.UI.XtraReport { DataSource = new ReportDokumentDataSource { vDok.GenerateReportDokument(true, true) } };
            // CreateDocument renders the report's pages, which the PDF writer then exports.
            vReport.CreateDocument();

            var vPdfPath = TempFile("invoice.pdf");
            Assert.True(ZugferdHelperV232.WriteZugferdPdf(vDok, vPdfPath, vReport));

            var vPdfOptions = vReport.ExportOptions.Pdf;
            // PDF/A-3 is the PDF/A level that permits embedded files, which the Factur-X XML
            // needs.
            Assert.Equal(DevExpress.XtraPrinting.PdfACompatibility.PdfA3a, vPdfOptions.PdfACompatibility);
            // The XMP metadata must name the embedded file factur-x.xml.
            Assert.Contains("<fx:DocumentFileName>factur-x.xml</fx:DocumentFileName>", vPdfOptions.AdditionalMetadata);

            // As ImportZugferdClick (DokumentUserControl.ExportsAndCustomerDatabases.cs): read the
            // PDF's factur-x.xml, find the customer, link products. (Its last step, DokumentDal.CreateFromAsync, needs EF's
            // SaveChangesAsync, which the EntityFramework build the tests run on does not have.)
            var vRead = ZugferdCommonBLL.CreateDokumentsFromZugferd(new[] { vPdfPath }).Single();
            // The customer lookup must hand back the KundeID of the document that was written.
            ZugferdCommonBLL.CheckCustomerAndAdd(vRead, true, false);
            await ZugferdCommonBLL.SetPositionsProdukt(vRead);

            var vPositionen = vRead.Position.OrderBy(pX => pX.Index).ToList();
            Assert.Equal(vDok.KundeID, vRead.KundeID);
            Assert.Equal(vDok.Name, vRead.Name);
            Assert.Equal((int)DokumentTyp.Rechnung, vRead.Typ);
            Assert.Equal(TestInvoice.Datum, vRead.Datum);
            Assert.Equal(TestInvoice.Leistungsdatum, vRead.Leistungsdatum);
            Assert.Equal(TestInvoice.Faellig, vRead.Nextmahnung);
            Assert.Equal(TestInvoice.Zahlungsbedingungen, vRead.ZfZahlungsbedingungen);
            Assert.Equal("Muster Handel GmbH", vRead.Firma);
            Assert.Equal(vDok.Uid, vRead.Uid);
            Assert.Equal("München", vRead.AdrOrt);
            Assert.Equal("Lieferant AG", vRead.ZfName);
            Assert.Equal("ATU12345678", vRead.ZfUid);
            Assert.Equal("AT611904300234573201", vRead.ZfIban);
            // The two lines, then the discount booked per VAT rate as allowance positions.
            Assert.Equal(new[] { "Beratung", "Fachbuch", "Rabatt", "Rabatt" }, vPositionen.Select(pX => pX.Name));
            Assert.Equal(new decimal?[] { 100m, 20m, -6m, -20m }, vPositionen.Select(pX => pX.Netto));
            Assert.Equal(new decimal?[] { 0.19m, 0.07m, 0.07m, 0.19m }, vPositionen.Select(pX => pX.Ustprozent));
            Assert.Equal("Stunde", vPositionen[0].Einheit);
            AssertTaxLines(vRead.UStItemList);
            Assert.Equal(234.00m, vRead.Netto);
            // 234.00 net plus 34.20 and 3.78 VAT gives 271.98.
            Assert.Equal(271.98m, vRead.Brutto);
        }

        [Fact]
        public void XRechnungXml_OfASelectedDocument_CarriesKositGuidelineAndMapsForTheImportPreview()
        {
            // As XRechnungClick (DokumentUserControl.ExportsAndCustomerDatabases.cs) with several
            // documents selected: the documents are written as the list holds them.
            var vDok = TestInvoice.Make();
            var vPath = TempFile("xrechnung.xml");

            // Written straight from TestInvoice.Make without CalcAll.
            ZugferdHelperV232.WriteZugferdXml(vDok, vPath, XRechnungKositTyp.XRechnung3_0);

            var vXml = XDocument.Load(vPath);
            // Both header tax entries carry category S, the standard rate.
            Assert.Equal(new[] { "S", "S" }, vXml.Descendants(Ram + "ApplicableHeaderTradeSettlement").Elements(Ram + "ApplicableTradeTax").Select(pX => pX.Element(Ram + "CategoryCode").Value));
            // The reader reports the guideline named in the file, which must be XRechnung 3.0
            // again.
            ZugferdHelperV232.ReadZugferdCIIFromStream(File.ReadAllBytes(vPath), out var vGuideline);
            Assert.Equal(XRechnungKositTyp.XRechnung3_0, vGuideline);

            // As ImportERechnungWindow shows an XML e-invoice before it is booked.
            var vMapped = ZugferdCommonBLL.ReadZugferdFromXmlAndMap(vPath);
            Assert.Equal(vDok.Name, vMapped.ID);
            // 380 is the UNTDID code of a commercial invoice, and EUR the currency.
            Assert.Equal("380", vMapped.TypCode);
            Assert.Equal("EUR", vMapped.CurrencyCode);
            Assert.Equal(TestInvoice.Datum, vMapped.Datum);
            Assert.Equal(TestInvoice.Leistungsdatum, vMapped.Leistungsdatum);
            Assert.Equal(TestInvoice.Faellig, vMapped.Fälligkeitsdatum);
            Assert.Equal(TestInvoice.Zahlungsbedingungen, vMapped.Zahlungsbedingungen);
            Assert.Equal("58", vMapped.ZahlungTyp);
            Assert.Equal("AT611904300234573201", vMapped.Iban);
            // The buyer reference read back equals the document name.
            Assert.Equal(vDok.Name, vMapped.LeitwegId);
            Assert.Equal("Lieferant AG", vMapped.Seller.SellerName);
            Assert.Equal("AT", vMapped.Seller.CountryCode);
            Assert.Equal("80331", vMapped.Buyer.PostalCode);
            Assert.Equal("DE", vMapped.Buyer.Country);
            // A line total of 200.00 + 60.00, less 26.00 of allowances, is 234.00; plus 37.98 VAT
            // it is 271.98, all of it due.
            Assert.Equal(260.00m, vMapped.LineTotalAmount);
            Assert.Equal(26.00m, vMapped.AllowanceTotalAmount);
            Assert.Equal(234.00m, vMapped.TaxBasisTotalAmount);
            Assert.Equal(37.98m, vMapped.TaxTotalAmount);
            Assert.Equal(271.98m, vMapped.GrandTotalAmount);
            Assert.Equal(271.98m, vMapped.DuePayableAmount);
            // The mapped tax list gives rates as whole percent (7, 19) where the program stores
            // fractions (0.07, 0.19), in ascending order.
            Assert.Equal(new[] { 7m, 19m }, vMapped.UStList.Select(pX => pX.RateApplicablePercent));
            Assert.Equal(new[] { 54.00m, 180.00m }, vMapped.UStList.Select(pX => pX.BasisAmount));
            Assert.Equal(new[] { 3.78m, 34.20m }, vMapped.UStList.Select(pX => pX.CalculatedAmount));
            Assert.Equal(new[] { "Beratung", "Fachbuch" }, vMapped.Positions.Select(pX => pX.ItemName));
            // HUR is the UN/ECE unit code for hour, written for the unit Stunde.
            Assert.Equal("HUR", vMapped.Positions[0].QuantityUnitOfMeasure);
            // ChargeIndicator false marks both document-level entries as allowances, not charges.
            Assert.Equal(new bool?[] { false, false }, vMapped.DokLevelAllowanceCharge.Select(pX => pX.ChargeIndicator));
        }

        [Fact]
        public void Zugferd1Xml_ImportsBackThroughTheCrossIndustryDocumentReader()
        {
            var vDok = TestInvoice.Make();
            var vPath = TempFile("ZUGFeRD-invoice.xml");

            ZugferdHelperV1.WriteZugferdXml(vDok, vPath);

            // The root must be ZUGFeRD 1's CrossIndustryDocument in its own namespace before
            // CreateDokumentsFromZugferd reads it.
            Assert.Equal(XName.Get("CrossIndustryDocument", "urn:ferd:CrossIndustryDocument:invoice:1p0"), XDocument.Load(vPath).Root.Name);
            var vRead = ZugferdCommonBLL.CreateDokumentsFromZugferd(new[] { vPath }).Single();

            Assert.Equal(vDok.Name, vRead.Name);
            Assert.Equal((int)DokumentTyp.Rechnung, vRead.Typ);
            Assert.Equal(TestInvoice.Datum, vRead.Datum);
            Assert.Equal(TestInvoice.Leistungsdatum, vRead.Leistungsdatum);
            Assert.Equal("Muster Handel GmbH", vRead.Firma);
            Assert.Equal("Anna", vRead.Vorname);
            Assert.Equal(vDok.Uid, vRead.Uid);
            Assert.Equal("80331", vRead.AdrPlz);
            AssertTaxLines(vRead.UStItemList);
            var vPositionen = vRead.Position.OrderBy(pX => pX.Index).ToList();
            Assert.Equal(new[] { "Beratung", "Fachbuch" }, vPositionen.Select(pX => pX.Name));
            Assert.Equal(new decimal?[] { 0.19m, 0.07m }, vPositionen.Select(pX => pX.Ustprozent));
            // Quantities and unit net prices come back as written, before the document discount.
            Assert.Equal(new decimal?[] { 2m, 3m }, vPositionen.Select(pX => pX.Menge));
            Assert.Equal(new decimal?[] { 100m, 20m }, vPositionen.Select(pX => pX.Netto));
            Assert.Equal("Stunde", vPositionen[0].Einheit);
        }

        [Fact]
        public void Zugferd1Pdf_ImportsThroughTheOlderReader()
        {
            // As the ZUGFeRD 1 PDF export (DokumentUserControl.MailPrintExport.cs), then ImportZugferdClick.
            var vDok = TestInvoice.Make();
            vDok.CalcAll();
            var vReport = new DevExpress.XtraReports.UI.XtraReport { DataSource = new ReportDokumentDataSource { vDok.GenerateReportDokument(true, true) } };
            vReport.CreateDocument();
            var vPdfPath = TempFile("invoice.pdf");
            ZugferdHelperV1.WriteZugferdPdf(vDok, vPdfPath, vReport);

            // The older ZUGFeRD 1 PDF goes through the same import entry point as the 2.3.2 PDF.
            var vRead = ZugferdCommonBLL.CreateDokumentsFromZugferd(new[] { vPdfPath }).Single();

            Assert.Equal(vDok.Name, vRead.Name);
            Assert.Equal("Muster Handel GmbH", vRead.Firma);
            Assert.Equal(new[] { "Beratung", "Fachbuch" }, vRead.Position.OrderBy(pX => pX.Index).Select(pX => pX.Name));
        }

        [Fact]
        public void SupplierWithoutVatId_IsFoundAgainOnTheNextImport()
        {
            // As ImportERechnungWindow books incoming invoices of a supplier that sends no VAT ID.
            TestDatabase.EnsureCreated();
            // A random supplier name keeps customers from earlier runs from matching.
            var vName = "Lieferant " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var vErste = new Dokument { Firma = "Muster Handel GmbH", ZfName = vName, ZfOrt = "Wien" };
            ZugferdCommonBLL.CheckCustomerAndAdd(vErste, true, true);
            // Reloading the changed customers puts the one just added into the cache, where the
            // second lookup must find it.
            AppDataSettings.AppData.ReadChangedKunde();

            var vZweite = new Dokument { Firma = "Muster Handel GmbH", ZfName = vName, ZfOrt = "Wien" };
            ZugferdCommonBLL.CheckCustomerAndAdd(vZweite, true, true);

            Assert.NotNull(vErste.KundeID);
            // With no VAT ID set, only name and town are there to match on; the same KundeID shows
            // no second customer was made.
            Assert.Equal(vErste.KundeID, vZweite.KundeID);
        }

        [Fact]
        public void EbInterface61Xml_IsBookedAsExpensePerTaxRate()
        {
            TestDatabase.EnsureCreated();
            var vNummer = "EB-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Two tax items: 180.00 at 20 % is 36.00 and 54.00 at 10 % is 5.40, so 234.00 + 41.40
            // = 275.40 gross; the random invoice number lets the bookings be found again.
            var vXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Invoice xmlns=""http://www.ebinterface.at/schema/6p1/"" GeneratingSystem=""Lieferant"" DocumentType=""Invoice"" InvoiceCurrency=""EUR"" DocumentTitle=""Büromaterial"" Language=""ger"">
  <InvoiceNumber>" + vNummer + @"</InvoiceNumber>
  <InvoiceDate>2026-03-05</InvoiceDate>
  <Biller>
    <VATIdentificationNumber>ATU12345678</VATIdentificationNumber>
    <Address><Name>Lieferant AG</Name><Street>Lieferweg 5</Street><Town>Wien</Town><ZIP>1010</ZIP><Country CountryCode=""AT"">Österreich</Country></Address>
  </Biller>
  <InvoiceRecipient>
    <VATIdentificationNumber>ATU87654321</VATIdentificationNumber>
    <Address><Name>Muster Handel GmbH</Name><Town>Graz</Town><ZIP>8010</ZIP><Country CountryCode=""AT"">Österreich</Country></Address>
  </InvoiceRecipient>
  <Tax>
    <TaxItem><TaxableAmount>180.00</TaxableAmount><TaxPercent TaxCategoryCode=""S"">20</TaxPercent><TaxAmount>36.00</TaxAmount></TaxItem>
    <TaxItem><TaxableAmount>54.00</TaxableAmount><TaxPercent TaxCategoryCode=""AA"">10</TaxPercent><TaxAmount>5.40</TaxAmount></TaxItem>
  </Tax>
  <TotalGrossAmount>275.40</TotalGrossAmount>
  <PayableAmount>275.40</PayableAmount>
  <PaymentConditions><DueDate>2026-03-19</DueDate></PaymentConditions>
</Invoice>";
            var vPath = TempFile("ebinterface.xml");

            // As ImportEbInterfaceXmlAndXrechnungXmlPdfWindow books an expense.
            EbInterfaceV61Helper.GenerateAndWriteAusgaben(vXml, "Bürobedarf (7600)", "Büro", BuchungTyp.AusgabeNeu, vPath);

            List<Buchung> vBuchungen;
            using (var vCtx = new DbDal("DbDal"))
                vBuchungen = vCtx.Buchungen.Where(pX => pX.Beleg == vNummer).OrderByDescending(pX => pX.Ust).ToList();
            // One booking per tax item, the percent stored as a fraction.
            Assert.Equal(new decimal?[] { 0.2m, 0.1m }, vBuchungen.Select(pX => pX.Ust));
            Assert.Equal(new decimal?[] { 180.00m, 54.00m }, vBuchungen.Select(pX => pX.Netto));
            Assert.All(vBuchungen, pX => Assert.Equal(new DateTime(2026, 3, 5), pX.BelegDatum));
            // The booking text joins the DocumentTitle and the biller's name with " - ".
            Assert.All(vBuchungen, pX => Assert.Equal("Büromaterial - Lieferant AG", pX.Text));
            Assert.All(vBuchungen, pX => Assert.Equal("Bürobedarf (7600)", pX.Konto));
            Assert.All(vBuchungen, pX => Assert.Equal((int)BuchungTyp.AusgabeNeu, pX.Typ));
            Assert.All(vBuchungen, pX => Assert.Equal(Path.GetFileName(vPath), pX.BelegDateiname));
        }

        [Fact]
        public void XRechnungXml_ZeroRateWithExemptionCode_CarriesCategoryAndReason()
        {
            // One VAT rate of the test invoice becomes 0 % with the exemption reason; the other
            // stays at 19 %.
            var vDok = TestInvoice.Make(0m, "(K) Steuerfreie innergemeinschaftliche Lieferung");
            var vPath = TempFile("xrechnung.xml");

            ZugferdHelperV232.WriteZugferdXml(vDok, vPath, XRechnungKositTyp.XRechnung3_0);

            var vTaxes = XDocument.Load(vPath).Descendants(Ram + "ApplicableHeaderTradeSettlement").Elements(Ram + "ApplicableTradeTax")
                .ToDictionary(pX => pX.Element(Ram + "RateApplicablePercent").Value, pX => pX);
            // The expected category is K, the letter in brackets at the head of the reason, and
            // the reason is written in full.
            Assert.Equal("K", vTaxes["0"].Element(Ram + "CategoryCode").Value);
            Assert.Equal("(K) Steuerfreie innergemeinschaftliche Lieferung", vTaxes["0"].Element(Ram + "ExemptionReason").Value);
            // The standard-rated entry carries no exemption reason.
            Assert.Null(vTaxes["19"].Element(Ram + "ExemptionReason"));
            Assert.Equal("S", vTaxes["19"].Element(Ram + "CategoryCode").Value);
            var vMapped = ZugferdCommonBLL.ReadZugferdFromXmlAndMap(vPath);
            Assert.Equal(new[] { "K", "S" }, vMapped.UStList.Select(pX => pX.CategoryCode));
            // The tax total is the 19 % tax of 34.20 alone; the 0 % part adds nothing.
            Assert.Equal(34.20m, vMapped.TaxTotalAmount);
        }
    }
}
