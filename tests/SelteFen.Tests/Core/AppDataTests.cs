/*
 * Stores a customer, a product and an invoice directly through DbDal, runs the full AppData load,
 * then changes the rows and refreshes customers, products and documents. The checks show that a
 * changed customer replaces its cached copy instead of being added again, and that an added
 * product appears. They also show that a document set to Deleted drops out of the default document
 * list but is still returned when deleted documents are asked for.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Core
{
    /// <summary>
    /// AppData over the data layer on the test database: the full load, then the refresh of the
    /// rows changed since.
    /// </summary>
    public class AppDataTests
    {
        [Fact]
        public async Task LoadsAllAndThenMergesTheChangedCustomersProductsAndDocuments()
        {
            TestDatabase.EnsureCreated();
            var vTag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The ids are assigned by SaveChanges and kept for lookups after the context is
            // disposed.
            int vKundeId, vDokumentId;

            using (var vCtx = new DbDal("DbDal"))
            {
                var vKunde = new Kunde { Name = "Kunde " + vTag, Registerdatum = DateTime.Now, LastDateChanged = DateTime.Now };
                var vDokument = new Dokument { Name = "RE " + vTag, Typ = (int)DokumentTyp.Rechnung, Status = (int)DokumentStatus.Offen, LastDateChanged = DateTime.Now };
                vCtx.Kunden.Add(vKunde);
                vCtx.Produkte.Add(new Produkt { Name = "Produkt " + vTag, Registerdatum = DateTime.Now, LastDateChanged = DateTime.Now });
                vCtx.Dokumente.Add(vDokument);
                vCtx.SaveChanges();
                vKundeId = vKunde.ID;
                vDokumentId = vDokument.ID;
            }

            // The full load runs after the save, so it must already contain the three new rows.
            AppData.LoadAllDataAndNotify();

            Assert.Equal("Kunde " + vTag, AppData.KundeList.GetById(vKundeId)?.Name);
            Assert.Contains(AppData.ProduktList, pX => pX.Name == "Produkt " + vTag);
            Assert.Contains(await AppData.GetDokument(DokumentTyp.Rechnung), pX => pX.ID == vDokumentId);

            using (var vCtx = new DbDal("DbDal"))
            {
                var vKunde = vCtx.Kunden.Single(pX => pX.ID == vKundeId);
                vKunde.Name = "Kunde neu " + vTag;
                vKunde.LastDateChanged = DateTime.Now;
                var vDokument = vCtx.Dokumente.Single(pX => pX.ID == vDokumentId);
                vDokument.Status = (int)DokumentStatus.Deleted;
                vDokument.LastDateChanged = DateTime.Now;
                vCtx.Produkte.Add(new Produkt { Name = "Produkt 2 " + vTag, Registerdatum = DateTime.Now, LastDateChanged = DateTime.Now });
                vCtx.SaveChanges();
            }

            // Only these three caches are refreshed, and the changes above were saved before the
            // call.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde, AppData.CacheToRefresh.Produkt, AppData.CacheToRefresh.Dokument);

            Assert.Equal("Kunde neu " + vTag, AppData.KundeList.GetById(vKundeId)?.Name);
            // Single shows that the refreshed customer replaced its cached copy rather than being
            // appended next to it.
            Assert.Single(AppData.KundeList, pX => pX.ID == vKundeId);
            Assert.Contains(AppData.ProduktList, pX => pX.Name == "Produkt 2 " + vTag);
            Assert.DoesNotContain(await AppData.GetDokument(DokumentTyp.Rechnung), pX => pX.ID == vDokumentId);
            // With the second argument true, documents with status Deleted are returned as well.
            Assert.Contains(await AppData.GetDokument(DokumentTyp.Rechnung, true), pX => pX.ID == vDokumentId);
        }
    }
}
