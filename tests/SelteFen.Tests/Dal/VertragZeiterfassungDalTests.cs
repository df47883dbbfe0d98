/*
 * Drives VertragsDal and ZeiterfassungDal against the shared test database and checks each outcome
 * through a fresh DbDal context, so assertions see stored rows rather than cached objects. A
 * contract goes through soft delete, restore and physical delete; one time entry goes through
 * physical delete and another through a refused update.
 */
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
    /// entries through ZeiterfassungDal, as the contract and time screens call them: the recycle
    /// bin and the final delete.
    /// </summary>
    public class VertragZeiterfassungDalTests
    {
        [Fact]
        public async Task Vertrag_DeletedRestoredAndPurgedWithItsRepetitionAndPositions()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            // The random tag goes into the position name so Search matches only this run's
            // contract, which Assert.Single needs on a database that keeps earlier runs' rows.
            var vTag = "V" + Guid.NewGuid().ToString("N").Substring(0, 8);

            var vVertrag = await VertragsDal.Create();
            // A new contract starts with a monthly repetition interval.
            Assert.Equal(WiederholungIntervalTyp.Monat.ToString(), vVertrag.IntervalTyp);
            vVertrag.Name = "Wartung";
            vVertrag.VertragsPosition.Add(new VertragsPositionViewItem { Name = "Pauschale " + vTag, Menge = 2, Preis = 5m, Ustprozent = 0.19m });
            VertragsDal.Update(vVertrag, false, false, false, false);

            // Found by its position's text.
            var vGefunden = Assert.Single(await VertragsDal.Search(vTag, false));

            await VertragsDal.Delete(vGefunden);
            Assert.Empty(await VertragsDal.Search(vTag, false));
            // With the second argument true, Search also returns deleted contracts, so the deleted
            // one is found only there.
            Assert.Single(await VertragsDal.Search(vTag, true));

            await VertragsDal.RestoreAsync(new[] { vGefunden });
            // Restore brings the contract back into the normal search with status Aktiv.
            Assert.Equal(VertragStatus.Aktiv, Assert.Single(await VertragsDal.Search(vTag, false)).Status);

            // Physical delete must remove the document row together with its repetition and
            // position rows, each checked by the document ID.
            await VertragsDal.DeletePhysicallyAsync(vGefunden);
            using (var vCtx = new DbDal("DbDal"))
            {
                Assert.False(vCtx.Dokumente.Any(pX => pX.ID == vVertrag.ID));
                Assert.False(vCtx.Wiederholungen.Any(pX => pX.DokumentID == vVertrag.ID));
                Assert.False(vCtx.Positionen.Any(pX => pX.DokumentID == vVertrag.ID));
            }
        }

        [Fact]
        public async Task Zeiterfassung_Deleted_LeavesTheDatabaseAndTheCache()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vId = ZeiterfassungDal.Create(ZeiterfassungDal.CreateDefault()).ID;
            // The new entry reaches AppData.ZeiterFassungList only after this refresh; without it
            // Single would throw.
            await AppData.RefreshAsync(AppData.CacheToRefresh.ZeiterFassung);
            var vEintrag = AppData.ZeiterFassungList.Single(pX => pX.ID == vId);

            // No refresh follows, so the entry must leave the cached list within DeletePhysically
            // itself.
            ZeiterfassungDal.DeletePhysically(new[] { vEintrag });
            Assert.DoesNotContain(AppData.ZeiterFassungList, pX => pX.ID == vEintrag.ID);
            using (var vCtx = new DbDal("DbDal"))
                Assert.False(vCtx.Zeiterfassungen.Any(pX => pX.ID == vEintrag.ID));
        }

        [Fact]
        public void Zeiterfassung_UpdateThatFailsToWrite_IsPassedOnToTheCaller()
        {
            TestDatabase.EnsureCreated();
            var vEintrag = ZeiterfassungDal.Create(ZeiterfassungDal.CreateDefault());
            // Still linked to an invoice position that no longer exists, the write is refused.
            vEintrag.PositionID = int.MaxValue;
            vEintrag.Betreff = "Fernwartung";

            // The failed write must reach the caller as an exception, and the stored row must keep
            // its empty Betreff, so none of the change is written.
            Assert.ThrowsAny<Exception>(() => ZeiterfassungDal.Update(vEintrag));
            using (var vCtx = new DbDal("DbDal"))
                Assert.Null(vCtx.Zeiterfassungen.Single(pX => pX.ID == vEintrag.ID).Betreff);
        }
    }
}
