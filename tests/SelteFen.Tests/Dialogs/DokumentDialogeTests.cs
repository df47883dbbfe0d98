using System;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Tests.Documents;
using Xunit;

namespace SelteFen.Tests.Dialogs
{
    /// <summary>
    /// What the dunning and discount dialogs take from the program's own classes: the overdue days
    /// and interest, the dunning status, and the totals with discounts and surcharges. (Their
    /// handlers, and those of the collective and final invoice, lie in WPF windows.)
    /// </summary>
    [Collection("TestDatabase")]
    public class DokumentDialogeTests
    {
        public DokumentDialogeTests()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
        }

        private static Dokument Cached(Dokument pDok) => AppData.DokumentList.GetById(pDok.ID);

        [Fact]
        public async Task Dunning_InterestRunsFromTheDueDate_AndTheInvoiceIsMarked()
        {
            var vRechnung = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, await Belege.NeuerKundeAsync(), ("A", 1m, 100m, 0.19m));
            vRechnung.Nextmahnung = DateTime.Now.Date.AddDays(-36);
            vRechnung.CalcAll();

            // 119.00 * 9 % * 36/360 = 1.07
            Assert.Equal(36, vRechnung.ZahlungsverzugTage);
            Assert.Equal(1.07m, Helpers.CalculateZinsen(vRechnung.OffeneSumme, 0.09m, vRechnung.ZahlungsverzugTage).RoundTo2Decimal());

            DokumentDal.SetMahnstatus(vRechnung, MahnStatus.ErsteMahnung);
            Assert.Equal((int)MahnStatus.ErsteMahnung, Belege.Laden(vRechnung.ID).Dokument.Mahnstatus);
        }

        [Fact]
        public async Task DiscountAndSurcharge_NetAmounts_GiveTotalsWithVatOfTheNetResult()
        {
            var vRechnung = await Belege.NeuesDokumentAsync(DokumentTyp.Rechnung, await Belege.NeuerKundeAsync(), ("Anlage", 10m, 100m, 0.19m), ("Handbuch", 10m, 20m, 0.07m));
            var vDok = Cached(vRechnung);

            // RabattWindow OK in net mode: -10 %, -40.00, +5 %, +20.00 and a 2 % net surcharge
            vDok.ZuAbSchlagBetrag1 = -0.10m;
            vDok.ZuAbSchlagText1 = "Rabatt";
            vDok.ZuAbSchlagText2 = "Abschlag";
            vDok.ZuAbSchlagBetrag3 = 0.05m;
            vDok.ZuAbSchlagText3 = "Zuschlag";
            vDok.ZuAbSchlagText4 = "Zuschlag";
            vDok.NettoAbschlagBetrag = 0.02m;
            vDok.IstBrutto = false;
            vDok.ZuAbSchlagBetrag2 = -40m;
            vDok.ZuAbSchlagBetrag4 = 20m;
            vDok.Calc();
            await DokumentDal.UpdateAsync(vDok);

            var (vGespeichert, _) = Belege.Laden(vDok.ID);
            // 1200 - 120 - 40 + 52 + 20 = 1112.00 net; the lines' VAT (204.00 on 1200.00) shrinks
            // and grows with it: 189.04; the surcharge is 2 % of the net
            Assert.Equal(1112m, vGespeichert.Netto);
            Assert.Equal(189.04m, vGespeichert.Ust);
            Assert.Equal(1323.28m, vGespeichert.Brutto);
            Assert.Equal(22.24m, vDok.NettoAbschlagBetragCalc);
        }
    }
}
