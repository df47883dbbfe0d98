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
    /// its next period (Kalkulieren steps through WiederholungDal.AddInterval) and the billed-up-to
    /// date DoVerrechnen stores (WiederholungDal.Update). The invoice it then makes (CreateDokument,
    /// SetPositions) lies in VertragUserControl (WPF).
    /// </summary>
    public class VertragScreenTests
    {
        [Fact]
        public async Task ContractPeriodIsCalculatedAndMarkedAsBilled()
        {
            TestDatabase.EnsureCreated();
            var vTag = "Vt" + Guid.NewGuid().ToString("N").Substring(0, 8);

            // Contract window: new, then save with a start and one position
            var vVertrag = await VertragsDal.Create();
            vVertrag.Name = "Wartung " + vTag;
            vVertrag.VonDatum = new DateTime(2024, 1, 15);
            vVertrag.AutoWiederholung = true;
            vVertrag.VerrechnungsTyp = VertragAbbrechnungStatus.Individuell;
            vVertrag.Interval = 1;
            vVertrag.IntervalTyp = WiederholungIntervalTyp.Quartal.ToString();
            vVertrag.VertragsPosition.Add(new VertragsPositionViewItem { Name = "Wartung", Menge = 2, Preis = 50m, Ustprozent = 0.2m });
            VertragsDal.Update(vVertrag, false, false, false, false);

            var vGelesen = (await VertragsDal.Search(vTag, false)).Single();

            // Kalkulieren: the next period starts a quarter later
            Assert.Equal(new DateTime(2024, 4, 15), WiederholungDal.AddInterval(1, vGelesen.VonDatum.Value, vGelesen.IntervalTyp, vGelesen.Interval));

            // Verrechnen stores the billed-up-to date on the contract's repetition
            var vWiederholung = VertragsDal.Read(vGelesen.ID);
            vWiederholung.LetzteBisDatum = new DateTime(2024, 4, 14);
            WiederholungDal.Update(vWiederholung);
            Assert.Equal(new DateTime(2024, 4, 14), (await VertragsDal.Search(vTag, false)).Single().VerrechnetBis);
        }
    }
}
