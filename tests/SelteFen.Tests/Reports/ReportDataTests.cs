using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.XtraReports.UI;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.Tests.EInvoice;
using Xunit;

namespace SelteFen.Tests.Reports
{
    /// <summary>
    /// What a report layout prints from, computed by the program's report data sources for the
    /// invoice of TestInvoice (2 x 100.00 at 19 %, 3 x 20.00 at 7 %, less 10 %).
    /// </summary>
    public class ReportDataTests
    {
        [Fact]
        public void PrintedInvoice_HasPositionsVatGroupsTotalsDiscountAndPaymentQrText()
        {
            var vDok = TestInvoice.Make();
            var vReport = new XtraReport();

            // The print-to-PDF path of the mail and DATEV upload: calculate, bind, export.
            Common.WriteToPdf(vDok, vReport, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf"));

            var vData = ((ReportDokumentDataSource)vReport.DataSource).Single();
            Assert.Equal(new[] { "Beratung", "Fachbuch" }, vData.ArtikelPositionen.Select(pX => pX.Name));
            Assert.Equal(new[] { 1, 2 }, vData.ArtikelPositionen.Select(pX => pX.Index));
            Assert.Equal(new decimal?[] { 200m, 60m }, vData.ArtikelPositionen.Select(pX => pX.GesamtNettoBetrag));
            Assert.Equal(new decimal?[] { 38m, 4.2m }, vData.ArtikelPositionen.Select(pX => pX.GesamtMwStBetrag));
            Assert.Equal(new decimal?[] { 119m, 21.4m }, vData.ArtikelPositionen.Select(pX => pX.BruttoPreis));

            // VAT groups after the discount, in the list and in the two mixed-rate slots (the
            // shares are kept unrounded; a layout prints two places).
            Assert.Equal(new[] { 0.07m, 0.19m }, vData.UStListe.Select(pX => pX.Prozent));
            Assert.Equal(new[] { 54m, 180m }, vData.UStListe.Select(pX => Math.Round(pX.Netto, 2)));
            Assert.Equal(new[] { 3.78m, 34.20m }, vData.UStListe.Select(pX => Math.Round(pX.Betrag, 2)));
            var vSummen = vData.Summen;
            Assert.Equal(new decimal?[] { 0.07m, 54m, 3.78m }, new[] { vSummen.GesamtMwSt1Prozent, vSummen.GesamtMwSt1Summe, vSummen.GesamtMwSt1Betrag }.Select(Helpers.RoundTo2Decimal));
            Assert.Equal(new decimal?[] { 0.19m, 180m, 34.20m }, new[] { vSummen.GesamtMwSt2Prozent, vSummen.GesamtMwSt2Summe, vSummen.GesamtMwSt2Betrag }.Select(Helpers.RoundTo2Decimal));

            Assert.Equal(260m, vSummen.ArtikelNettoBetrag);
            Assert.Equal(234m, vSummen.GesamtNettoBetrag);
            Assert.Equal(37.98m, vSummen.GesamtMwStSumme);
            Assert.Equal(271.98m, vSummen.GesamtBruttoBetrag);
            Assert.Equal(271.98m, vSummen.OffenBetrag);
            Assert.Equal("-10.00 % Rabatt:", vSummen.ZuAbschlagText1);
            Assert.Equal(-30.22m, vSummen.ZuAbschlagBetrag1);
            Assert.Equal(26m, vSummen.GesamtRabattBetragNetto);
            Assert.True(vData.Dokument.HatZuOderAbschlag);

            Assert.Equal("Lieferant AG", vData.Mandant.Name);
            Assert.Equal("Hauptstraße 1", vData.Kunde.ReAd.Strasse);
            Assert.Equal(TestInvoice.Faellig, vData.Dokument.Faellig);

            // The QR-bill payment part a layout reads: the coded text field by field, then the print texts.
            var vQr = vData.QRBillPaymentPartData;
            Assert.Equal(new[]
            {
                "SPC", "0200", "1", "AT611904300234573201",
                "S", "Lieferant AG", "Lieferweg", "5", "1010", "Wien", "AT",
                "", "", "", "", "", "", "",
                "271.98", "EUR",
                "S", "Muster Handel GmbH", "Hauptstraße", "1", "80331", "München", "DE",
                "NON", "", vDok.Referenz, "EPD"
            }, vQr.QRCodeData.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            Assert.Equal("AT61 1904 3002 3457 3201", vQr.Account);
            Assert.Equal(271.98m, vQr.Amount);
            Assert.Equal("EUR", vQr.Currency);
            Assert.Equal(TestInvoice.Faellig, vQr.DueDate);

            // The EPC payment code (GiroCode) of a layout's QR after the amount: purpose code and
            // structured reference empty, then the remittance text and the note to the payer.
            Assert.Equal(new[] { "EUR271.98", "", "", vDok.Name, vDok.Referenz },
                vDok.GeneratePaymentQrCode().Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Skip(7));
        }

        [Fact]
        public void SwissPaymentPart_HasDebtorPostcodeWithoutCountryLettersAndNoNumberForAStreetWithoutOne()
        {
            var vRd = new ReportDokument();
            vRd.Dokument.ZfName = "Lieferant AG";
            vRd.Dokument.ZfAnschrift = "Seeweg";
            vRd.Dokument.ZfPlz = "8001";
            vRd.Dokument.ZfOrt = "Zürich";
            vRd.Dokument.ZfLand = "Schweiz";
            vRd.Dokument.ZfIban = "CH9300762011623852957";
            vRd.Dokument.Waehrungsymbol = "CHF";
            vRd.Dokument.Referenz = "R-1";
            vRd.Kunde.Firma = "Muster AG";
            vRd.Kunde.ReAd = new ReportAdresse { Strasse = "Dorfplatz", Plz = "CH8000", Ort = "Bern", Land = "Schweiz" };
            vRd.Summen.GesamtBruttoBetrag = 100m;

            var vQr = vRd.QRBillPaymentPartData;

            Assert.Equal(new[]
            {
                "SPC", "0200", "1", "CH9300762011623852957",
                "S", "Lieferant AG", "Seeweg", "", "8001", "Zürich", "CH",
                "", "", "", "", "", "", "",
                "100.00", "CHF",
                "S", "Muster AG", "Dorfplatz", "", "8000", "Bern", "CH",
                "NON", "", "R-1", "EPD"
            }, vQr.QRCodeData?.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void DocumentListReport_RowCarriesTotalsAndVatGroups()
        {
            var vDok = TestInvoice.Make();

            // As ReportsUserControl.GetDataSource builds a row of a "Dokument..." list report.
            var vBuchungDict = AppData.BuchungList.GetDictionaryByDokumentId();
            vDok.Calc(false);
            vBuchungDict.TryGetValue(vDok.ID, out var vBuchungen);
            var vRd = vDok.GenerateReportDokument(true, false, vBuchungen ?? new List<Buchung>());
            var vItem = new DokumentReportDataSourceItem(vRd, AppData.KundeList.GetById(vDok.KundeID), vBuchungDict);
            vDok.CalcAll();
            vItem.SetValue(vDok);

            Assert.Equal(234m, vItem.Netto);
            Assert.Equal(37.98m, vItem.USt);
            Assert.Equal(271.98m, vItem.Brutto);
            Assert.Equal(0.07m, vItem.USt2Prozent);
            Assert.Equal(0.19m, vItem.USt3Prozent);
            // The configured 19 % slot sums its positions, before the document discount.
            Assert.Equal(238m, vItem.USt3Brutto);
        }
    }
}
