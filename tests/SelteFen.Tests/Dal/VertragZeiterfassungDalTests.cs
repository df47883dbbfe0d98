using System;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DAL.ViewItems;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Dal
{
    /// <summary>
    /// Contracts (a document of type Vertrag with its repetition) through VertragsDal and time
    /// entries through ZeiterfassungDal, as the contract and time screens call them.
    /// </summary>
    public class VertragZeiterfassungDalTests
    {
        [Fact]
        public async Task Vertrag_CreatedEditedFoundDeletedRestoredAndPurged()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vTag = "V" + Guid.NewGuid().ToString("N").Substring(0, 8);

            var vVertrag = await VertragsDal.Create();
            Assert.Equal(VertragStatus.Aktiv, vVertrag.Status);
            Assert.Equal(DateTime.Now.Date, vVertrag.VonDatum);
            Assert.Equal(WiederholungIntervalTyp.Monat.ToString(), vVertrag.IntervalTyp);
            Assert.Equal(vVertrag.ID, VertragsDal.Read(vVertrag.ID).DokumentID);

            vVertrag.Name = "Wartung " + vTag;
            vVertrag.Interval = 3;
            vVertrag.VertragsPosition.Add(new VertragsPositionViewItem { Name = "Wartung", Menge = 1, Preis = 80m, Ustprozent = 0.19m });
            vVertrag.VertragsPosition.Add(new VertragsPositionViewItem { Name = "Pauschale " + vTag, Menge = 2, Preis = 5m, Ustprozent = 0.19m });
            VertragsDal.Update(vVertrag, false, false, false, false);

            var vGefunden = Assert.Single(await VertragsDal.Search(vTag, false));
            Assert.Equal("Wartung " + vTag, vGefunden.Name);
            Assert.Equal(3, vGefunden.Interval);
            Assert.Equal(new[] { "Wartung", "Pauschale " + vTag }, vGefunden.VertragsPosition.OrderBy(pX => pX.SortId).Select(pX => pX.Name));

            await VertragsDal.Delete(vGefunden);
            Assert.Empty(await VertragsDal.Search(vTag, false));
            Assert.Single(await VertragsDal.Search(vTag, true));

            await VertragsDal.RestoreAsync(new[] { vGefunden });
            Assert.Equal(VertragStatus.Aktiv, Assert.Single(await VertragsDal.Search(vTag, false)).Status);

            await VertragsDal.DeletePhysicallyAsync(vGefunden);
            using (var vCtx = new DbDal("DbDal"))
            {
                Assert.False(vCtx.Dokumente.Any(pX => pX.ID == vVertrag.ID));
                Assert.False(vCtx.Wiederholungen.Any(pX => pX.DokumentID == vVertrag.ID));
                Assert.False(vCtx.Positionen.Any(pX => pX.DokumentID == vVertrag.ID));
            }
        }

        [Fact]
        public async Task Zeiterfassung_CreatedEditedAndDeleted()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vTag = Guid.NewGuid().ToString("N");

            var vEintrag = ZeiterfassungDal.CreateDefault();
            Assert.Equal(TimeSpan.FromHours(1), vEintrag.Bis - vEintrag.Von);
            vEintrag.Betreff = "Montage " + vTag;
            ZeiterfassungDal.Create(vEintrag);
            Assert.True(vEintrag.ID > 0);

            vEintrag.Bis = vEintrag.Von.Value.AddHours(3);
            await ZeiterfassungDal.UpdateAsync(vEintrag);
            await AppData.RefreshAsync(AppData.CacheToRefresh.ZeiterFassung);
            Assert.Equal(vEintrag.Von.Value.AddHours(3), Assert.Single(AppData.ZeiterFassungList, pX => pX.Betreff == "Montage " + vTag).Bis);

            ZeiterfassungDal.DeletePhysically(AppData.ZeiterFassungList.Where(pX => pX.Betreff == "Montage " + vTag).ToList());
            Assert.DoesNotContain(AppData.ZeiterFassungList, pX => pX.Betreff == "Montage " + vTag);
            using (var vCtx = new DbDal("DbDal"))
                Assert.False(vCtx.Zeiterfassungen.Any(pX => pX.ID == vEintrag.ID));
        }
    }
}
