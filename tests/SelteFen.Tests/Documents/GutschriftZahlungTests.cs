using System;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Documents
{
    /// <summary>
    /// Payment of a credit note: the booking ZahlungWindow.MakeBuchung makes for document type 5,
    /// stored through the data layer, then the payment sum the window's OK button recalculates.
    /// </summary>
    [Collection("TestDatabase")]
    public class GutschriftZahlungTests
    {
        public GutschriftZahlungTests()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
        }

        [Fact]
        public async Task CreditNotePaidInFull_HasNoOpenAmount()
        {
            var vGutschrift = await Belege.NeuesDokumentAsync(DokumentTyp.Gutschrift, await Belege.NeuerKundeAsync(), ("Rückvergütung", 1m, 100m, 0.19m));
            var vDok = AppData.DokumentList.GetById(vGutschrift.ID);

            // MakeBuchung for a credit note: Typ 12 on the credit-note account, the chosen account as GKonto
            var vBuchung = BuchungDal.CreateDefault(BuchungTyp.Zahlung);
            vBuchung.Nummer = 1;
            vBuchung.Datum = DateTime.Today;
            vBuchung.Konto = AppSettings.KontenplanGutschrift;
            vBuchung.GKonto = "Bank";
            vBuchung.Beleg = vDok.Name;
            vBuchung.Netto = vDok.OffenerBetrag;
            vBuchung.Ust = 0.00m;
            vBuchung.Typ = (int)BuchungTyp.ZahlungGutschrift;
            vBuchung.DokumentID = vDok.ID;
            await BuchungDal.AddOrUpdateAsync(vBuchung);
            await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung);

            // SaveEinstellungen
            vDok.CalcZahlungen();
            DokumentDal.Update(vDok);

            var (vGespeichert, _) = Belege.Laden(vDok.ID);
            Assert.Equal(119m, vGespeichert.Offen);
            Assert.Equal(0m, vGespeichert.OffenerBetrag);
        }
    }
}
