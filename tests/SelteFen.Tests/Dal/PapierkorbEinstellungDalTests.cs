/*
 * Gespeichert opens a fresh DbDal context for each read, so the asserts check stored rows rather
 * than the AppData caches. Each test creates its own rows after EnsureCreated and a full load.
 * Status 200 marks an item in the recycle bin and 1 an active one. The document and booking tests
 * re-read the number counters after moving items in and out of the recycle bin. The stock test
 * turns on stock booking for invoices and restores and saves that flag in finally.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Dal
{
    /// <summary>
    /// The recycle bin (Status 200) of products, documents and bookings, the counters it recomputes,
    /// the final delete of products and customers, and the settings rows of EinstellungDal. (Documents are
    /// purged with raw SQL, which the in-memory test database does not run; KundeDal.RestoreAsync
    /// saves with EF's async API, which the net40 EntityFramework build of the tests lacks.)
    /// </summary>
    public class PapierkorbEinstellungDalTests
    {
        /// <summary>
        /// Runs one query against a new context and disposes the context before returning.
        /// </summary>
        private static T Gespeichert<T>(Func<DbDal, T> pRead)
        {
            using (var vCtx = new DbDal("DbDal"))
                return pRead(vCtx);
        }

        [Fact]
        public async Task Produkt_DeletedRestoredAndPurged()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vProdukt = ProduktDal.CreatePhysical();

            // DeleteAsync only sets status 200, and RestoreAsync sets it back to 1; the row stays.
            await ProduktDal.DeleteAsync(new[] { vProdukt });
            Assert.Equal(200, Gespeichert(pX => pX.Produkte.Single(pP => pP.ID == vProdukt.ID).Status));
            await ProduktDal.RestoreAsync(new[] { vProdukt });
            Assert.Equal(1, Gespeichert(pX => pX.Produkte.Single(pP => pP.ID == vProdukt.ID).Status));
            // The restored product keeps its number, and the next product does not get that number
            // again.
            Assert.NotEqual(vProdukt.Nummer, ProduktDal.CreatePhysical().Nummer);

            await ProduktDal.DeletePhysicalAsync(new[] { vProdukt });
            Assert.False(Gespeichert(pX => pX.Produkte.Any(pP => pP.ID == vProdukt.ID)));
            // The final delete removes both the database row and the cache entry.
            Assert.Null(AppData.ProduktList.GetById(vProdukt.ID));
        }

        [Fact]
        public async Task Kunde_Purged_ItsDocumentsStayWithoutIt()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vKunde = KundeDal.CreatePhysical();
            var vDok = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
            vDok.KundeID = vKunde.ID;
            DokumentDal.Update(vDok);

            await KundeDal.DeletePhysicalAsync(new[] { vKunde });
            Assert.False(Gespeichert(pX => pX.Kunden.Any(pK => pK.ID == vKunde.ID)));
            // The document survives the customer's deletion, with its KundeID set to null.
            Assert.Null(Gespeichert(pX => pX.Dokumente.Single(pD => pD.ID == vDok.ID).KundeID));
        }

        [Fact]
        public async Task Dokument_DeletedAndRestored_TheCounterIsRecomputedFromTheNewestDocument()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vErster = DokumentDal.CreatePhysical(DokumentTyp.Lieferschein);
            var vLetzter = DokumentDal.CreatePhysical(DokumentTyp.Lieferschein);

            // The newer of the two delivery notes goes to the recycle bin.
            DokumentDal.Delete(new[] { vLetzter });
            // With both flags true the list includes recycle-bin documents, and with the defaults
            // it does not.
            Assert.Contains(await AppData.GetDokument(DokumentTyp.Lieferschein, true, true), pX => pX.ID == vLetzter.ID);
            Assert.DoesNotContain(await AppData.GetDokument(DokumentTyp.Lieferschein), pX => pX.ID == vLetzter.ID);
            AppData.ReloadEinstellungen(true);
            // The counter is recomputed from the newest remaining document. If the first note is n
            // and the second n + 1, the counter drops from n + 2 to n + 1.
            Assert.Equal(vErster.Nummer + 1, AppSettings.Lieferscheinnummer);

            await DokumentDal.RestoreAsync(new[] { vLetzter });
            Assert.Contains(await AppData.GetDokument(DokumentTyp.Lieferschein, false, true), pX => pX.ID == vLetzter.ID);
            AppData.ReloadEinstellungen(true);
            // After the restore the second note is the newest again, so the counter returns to n +
            // 2.
            Assert.Equal(vLetzter.Nummer + 1, AppSettings.Lieferscheinnummer);
        }

        [Fact]
        public async Task Rechnung_DeletedAndRestored_ItsStockIsBookedBackAndAgain()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vAlt = AppSettings.LagerRechnung;
            AppSettings.LagerRechnung = true;
            try
            {
                var vProdukt = ProduktDal.CreatePhysical();
                vProdukt.Lager = true;
                vProdukt.Bestand = 10;
                ProduktDal.Update(vProdukt);
                var vDok = DokumentDal.CreatePhysical(DokumentTyp.Rechnung);
                var vPos = PositionDal.CreateDefault(vDok, 1);
                vPos.Menge = 3;
                vPos.ProduktID = vProdukt.ID;
                // Three units of the stock product are booked on creation, leaving 7.
                PositionDal.Create(vDok, 1, 0.19m, vPos);
                await AppData.RefreshAsync(AppData.CacheToRefresh.Position);

                DokumentDal.Delete(new[] { vDok });
                // Moving the invoice to the recycle bin books the 3 units back to 10.
                Assert.Equal(10, Gespeichert(pX => pX.Produkte.Single(pP => pP.ID == vProdukt.ID).Bestand));
                await DokumentDal.RestoreAsync(new[] { vDok });
                // Restoring the invoice books them out again, down to 7.
                Assert.Equal(7, Gespeichert(pX => pX.Produkte.Single(pP => pP.ID == vProdukt.ID).Bestand));
            }
            finally
            {
                AppSettings.LagerRechnung = vAlt;
                AppSettings.Save();
            }
        }

        [Fact]
        public async Task Buchung_DeletedRestoredAndPurged_TheExpenseCounterFollows()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vBuchung = BuchungDal.Create(BuchungTyp.Ausgabe);
            var vImPapierkorb = BuchungDal.Create(BuchungTyp.Ausgabe);

            // Both expenses move to the recycle bin, and the unfiltered read no longer returns
            // them.
            BuchungDal.Delete(new[] { vBuchung, vImPapierkorb });
            Assert.Equal(200, Gespeichert(pX => pX.Buchungen.Single(pB => pB.ID == vBuchung.ID).Status));
            Assert.DoesNotContain(BuchungDal.ReadBuchungenAll(null, null), pX => pX.ID == vBuchung.ID);

            await BuchungDal.RestoreAsync(new[] { vBuchung });
            Assert.Equal(1, Gespeichert(pX => pX.Buchungen.Single(pB => pB.ID == vBuchung.ID).Status));
            // The counter is read from AppSettings without a reload. The assert below expects the
            // final delete to update the in-memory value as well.
            var vNachRestore = AppSettings.Ausgabennummer;

            // the purge takes the restored booking and the one still in the recycle bin: only the restored one counted
            BuchungDal.DeletePhysically(new[] { vBuchung, vImPapierkorb });
            Assert.False(Gespeichert(pX => pX.Buchungen.Any(pB => pB.ID == vBuchung.ID)));
            Assert.Equal(vNachRestore - 1, AppSettings.Ausgabennummer);
        }

        [Fact]
        public void Einstellungen_ChangedRowsAreReadByDate_DuplicateNamesKeepTheNewestRow()
        {
            TestDatabase.EnsureCreated();
            // A unique name keeps these rows apart from any real settings.
            var vName = "Test" + Guid.NewGuid().ToString("N");
            var vSeit = DateTime.Now;
            using (var vCtx = new DbDal("DbDal"))
            {
                vCtx.Einstellungen.Add(new Einstellung { Name = vName, Value = "alt", LastDateChanged = vSeit.AddMinutes(1) });
                vCtx.Einstellungen.Add(new Einstellung { Name = vName, Value = "neu", LastDateChanged = vSeit.AddMinutes(2) });
                // Two rows share the name with different change dates, and a third row has no
                // name.
                vCtx.Einstellungen.Add(new Einstellung { Name = null, Value = "ohne Namen", LastDateChanged = vSeit });
                vCtx.SaveChanges();
            }
            // Read with a date returns the rows changed after it, both duplicates here; three
            // minutes later returns neither.
            Assert.Equal(2, EinstellungDal.Read(vSeit).Count(pX => pX.Name == vName));
            Assert.DoesNotContain(EinstellungDal.Read(vSeit.AddMinutes(3)), pX => pX.Name == vName);

            // Duplicate names are reduced to the row with the newest LastDateChanged, and rows
            // without a name are removed.
            EinstellungDal.DeleteDuplicateEinstellungenKeys();

            // Read with null returns all rows, and only the newer value remains for the name.
            Assert.Equal("neu", Assert.Single(EinstellungDal.Read(null), pX => pX.Name == vName).Value);
            Assert.DoesNotContain(EinstellungDal.Read(null), pX => pX.Name == null);
        }
    }
}
