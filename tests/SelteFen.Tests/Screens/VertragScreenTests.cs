using System;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DAL.ViewItems;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Screens
{
    /// <summary>
    /// The contract screen: a contract made in the contract window (VertragsDal.Create/Update),
    /// its next period (Kalkulieren steps through WiederholungDal.AddInterval) billed into an
    /// invoice (DoVerrechnen: WiederholungDal.Update, then CreateDokument and SetPositions).
    /// </summary>
    public class VertragScreenTests
    {
        [Fact]
        public async Task ContractPeriodIsBilledIntoAnInvoiceAndMarkedAsBilled()
        {
            TestDatabase.EnsureCreated();
            var vTag = "Vt" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var vKunde = KundeDal.CreatePhysical();
            vKunde.Firma = "Firma " + vTag;
            vKunde.AdrOrt = "Linz";
            KundeDal.Update(vKunde);

            // Contract window: new, then save with a customer, a start and one position
            var vVertrag = await VertragsDal.Create();
            vVertrag.Name = "Wartung " + vTag;
            vVertrag.KundeId = vKunde.ID;
            vVertrag.VonDatum = new DateTime(2024, 1, 15);
            vVertrag.AutoWiederholung = true;
            vVertrag.VerrechnungsTyp = VertragAbbrechnungStatus.Individuell;
            vVertrag.Interval = 1;
            vVertrag.IntervalTyp = WiederholungIntervalTyp.Quartal.ToString();
            vVertrag.VertragsPosition.Add(new VertragsPositionViewItem { Name = "Wartung", Menge = 2, Preis = 50m, Ustprozent = 0.2m });
            VertragsDal.Update(vVertrag, false, false, false, false);

            var vGelesen = (await VertragsDal.Search(vTag, false)).Single();
            Assert.Equal(VertragAbbrechnungStatus.Individuell, vGelesen.VerrechnungsTyp);
            var vVertragsPos = Assert.Single(vGelesen.VertragsPosition);

            // Kalkulieren: the first period runs to the day before the next start
            var vPeriodeBis = WiederholungDal.AddInterval(1, vGelesen.VonDatum.Value, vGelesen.IntervalTyp, vGelesen.Interval).AddDays(-1);
            Assert.Equal(new DateTime(2024, 4, 14), vPeriodeBis);

            // Verrechnen: billed-up-to date, then the invoice with the customer and the period's position
            var vWiederholung = VertragsDal.Read(vGelesen.ID);
            vWiederholung.LetzteBisDatum = vPeriodeBis;
            WiederholungDal.Update(vWiederholung);

            var vRechnung = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
            DokumentDal.InsertKundeValuesToDokument(AppData.KundeList.GetById(vGelesen.KundeId), vRechnung);
            var vPosition = PositionDal.Create(vRechnung, 1, null, null, true);
            vPosition.Name = vVertragsPos.Name;
            vPosition.Menge = vVertragsPos.Menge;
            vPosition.Ustprozent = vVertragsPos.Ustprozent;
            vPosition.Netto = vVertragsPos.Preis;
            vPosition.RenewPreise();
            PositionDal.UpdateWithLager(vPosition, vRechnung.DokumentTyp, true);
            vRechnung.Position.Add(vPosition);
            vRechnung.Calc(true);
            DokumentDal.Update(vRechnung);
            await AppData.RefreshAll();

            var vDok = AppData.DokumentList.Single(pX => pX.ID == vRechnung.ID);
            Assert.Equal("Firma " + vTag, vDok.Firma);
            Assert.Equal(vKunde.ID, vDok.KundeID);
            Assert.Equal(120m, vDok.Brutto);
            Assert.Equal("Wartung", Assert.Single(vDok.PositionList).Name);
            Assert.Equal(100m, vDok.Netto);
            Assert.Equal(vPeriodeBis, (await VertragsDal.Search(vTag, false)).Single().VerrechnetBis);
        }
    }
}
