/*
 * Covers supplier links in both directions, product numbering and lookup by filter, the handling
 * of a non-numeric number counter, and the gross-price rule of the product import. MitZaehler
 * changes one counter row in the Einstellungen table directly, runs the given checks and restores
 * the row. It then reloads all caches, so the in-memory settings match the database again. The
 * import test builds a DataTable in memory and maps columns to Produkt properties by name. It
 * turns on gross prices only for the import call and switches them back afterwards.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Import.Restext;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Dal
{
    /// <summary>
    /// Customers and products through KundeDal and ProduktDal on the test database: supplier links
    /// (the ProduktKunde join table), a numbered product found by the filters its callers pass.
    /// (KundeDal.GetItemAsync and CopyAsync use EF's async queries, which the net40 EntityFramework
    /// build of the test project lacks.)
    /// </summary>
    public class KundeProduktDalTests
    {
        [Fact]
        public void Lieferant_LinkedToAProductOnce_SeenFromBothSides_AndUnlinked()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vKunde = KundeDal.CreatePhysical();
            var vProdukt = ProduktDal.CreatePhysical();

            // Linking from both sides still leaves a single link, as each side lists the other
            // exactly once.
            KundeDal.AddProduktToLieferant(vKunde, vProdukt);
            KundeDal.AddLieferantToProdukt(vKunde, vProdukt);
            Assert.Single(KundeDal.LoadKundeProdukt(vKunde), pX => pX.ID == vProdukt.ID);
            Assert.Single(ProduktDal.LoadProduktKunden(vProdukt), pX => pX.ID == vKunde.ID);

            // Removing the link from the supplier side also removes it from the product side.
            KundeDal.RemoveProduktFromLieferant(vKunde, vProdukt);
            Assert.Empty(KundeDal.LoadKundeProdukt(vKunde));
            Assert.Empty(ProduktDal.LoadProduktKunden(vProdukt));
        }

        [Fact]
        public void Produkt_CreatedWithNextNumber_EditedAndFoundByTheCallersFilter()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            // The tag makes the article number unique in the shared database, so each filter below
            // matches only this product.
            var vTag = Guid.NewGuid().ToString("N").Substring(0, 8);

            // Called with false, the next number is only read: the product then created gets it,
            // and the same call afterwards gives one more.
            var vNummer = ProduktDal.GetLatestProdNumberAndIncreaseInDb(false);
            var vProdukt = ProduktDal.CreatePhysical();

            Assert.True(vProdukt.ID > 0);
            Assert.Equal(vNummer, vProdukt.Nummer);
            Assert.Equal(vNummer + 1, ProduktDal.GetLatestProdNumberAndIncreaseInDb(false));
            Assert.Equal(AppSettings.StandardUst, vProdukt.Ust);

            vProdukt.Artikelnummer = "A-" + vTag;
            vProdukt.Nettopreis = 12.5m;
            ProduktDal.Update(vProdukt);
            // Get returns one product, GetAll returns at most 10, and GetCount counts the products
            // for the same filter.
            Assert.Equal(12.5m, ProduktDal.Get(pX => pX.Artikelnummer == "A-" + vTag).Nettopreis);
            Assert.Single(ProduktDal.GetAll(10, pX => pX.Artikelnummer == "A-" + vTag));
            Assert.Equal(1, ProduktDal.GetCount(pX => pX.Artikelnummer == "A-" + vTag));
        }

        /// <summary>
        /// Sets the newest counter row of that name to pWert for pAktion, then puts the old value
        /// back.
        /// </summary>
        private static void MitZaehler(string pName, string pWert, Action pAktion)
        {
            int vId;
            string vAlt;
            using (var vCtx = new DbDal("DbDal"))
            {
                // The newest row by LastDateChanged is changed. If the name has no row, a new one
                // is added, and its old value is null.
                var vZaehler = vCtx.Einstellungen.Where(pX => pX.Name == pName).OrderByDescending(pX => pX.LastDateChanged).FirstOrDefault()
                               ?? vCtx.Einstellungen.Add(new Einstellung { Name = pName });
                vAlt = vZaehler.Value;
                vZaehler.Value = pWert;
                // A current change date keeps this row the newest, should duplicates of the name
                // exist.
                vZaehler.LastDateChanged = DateTime.Now;
                vCtx.SaveChanges();
                vId = vZaehler.ID;
            }
            try
            {
                pAktion();
            }
            finally
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    var vZaehler = vCtx.Einstellungen.Single(pX => pX.ID == vId);
                    // A row whose old value was null is removed rather than reset. This also
                    // covers a row added above.
                    if (vAlt == null)
                        vCtx.Einstellungen.Remove(vZaehler);
                    else
                    {
                        vZaehler.Value = vAlt;
                        vZaehler.LastDateChanged = DateTime.Now;
                    }
                    vCtx.SaveChanges();
                }
                // Caches and settings are reloaded so later code sees the restored counter.
                AppData.LoadAllDataAndNotify();
            }
        }

        [Fact]
        public void Zaehler_NotANumber_NoDocumentProductOrCustomerIsCreatedWithNumberOne()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();

            MitZaehler("Rechnung10nummer", "R-17", () =>
            {
                // A counter that is not a number throws FormatException when increased.
                Assert.Throws<FormatException>(() => DokumentDal.GetLatestDokNumberForDokTypeAndIncreaseInDb(DokumentTyp.Rechnung10));
                // CreatePhysical then returns null instead of creating a document numbered 1.
                Assert.Null(DokumentDal.CreatePhysical(DokumentTyp.Rechnung10));
                // The subject preview of a new document still shows a number.
                Assert.Equal(1, DokumentDal.GetLatestDokNumberForDokTypeAndIncreaseInDb(DokumentTyp.Rechnung10, false));
            });
            MitZaehler("Produktnummer", "P-17", () =>
            {
                Assert.Throws<FormatException>(() => ProduktDal.GetLatestProdNumberAndIncreaseInDb());
                Assert.Null(ProduktDal.CreatePhysical());
            });
            // A non-numeric customer counter likewise prevents the customer from being created.
            MitZaehler("Kundennummer", "K-17", () => Assert.Null(KundeDal.CreatePhysical()));
        }

        [Fact]
        public void ProdukteImport_GrossPrices_OnlyAPriceFromTheFileIsMadeNet()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            var vA = ProduktDal.CreatePhysical();
            var vB = ProduktDal.CreatePhysical();
            foreach (var vProdukt in new[] { vA, vB })
            {
                vProdukt.Nettopreis = 50m;
                vProdukt.Ust = 0.2m;
                ProduktDal.Update(vProdukt);
            }

            // The first array is the header row, and each further array is one data row.
            void Import(params string[][] pZeilen)
            {
                var vTable = new DataTable();
                foreach (var vSpalte in pZeilen[0])
                    vTable.Columns.Add(vSpalte);
                foreach (var vZeile in pZeilen.Skip(1))
                    vTable.Rows.Add(vZeile.Cast<object>().ToArray());
                // Every Produkt property whose name matches a column header is mapped to that
                // column.
                var vMapping = ImportHelper.GetProperties(typeof(Produkt), ProdukteResource.ResourceManager);
                foreach (var vItem in vMapping.Where(pX => vTable.Columns.Contains(pX.Name)))
                    vItem.Field = vItem.Name;
                var vWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
                // Gross prices are switched on and saved for the import alone, then restored and
                // saved in finally.
                var vBrutto = AppSettings.PreiseSindBrutto;
                AppSettings.PreiseSindBrutto = true;
                AppSettings.Save();
                try
                {
                    ProduktDal.CreateAndUpdateProdukts(new DoWorkEventArgs(null), vTable, vWorker, true, vMapping, false, false);
                }
                finally
                {
                    AppSettings.PreiseSindBrutto = vBrutto;
                    AppSettings.Save();
                }
            }
            // Reads the stored net price with a fresh context.
            decimal? Preis(Produkt pProdukt) { using (var vCtx = new DbDal("DbDal")) return vCtx.Produkte.Single(pX => pX.ID == pProdukt.ID).Nettopreis; }

            // A file without a price column only renames; each import keeps the net price.
            Import(new[] { "Nummer", "Name" }, new[] { vA.Nummer.ToString(), "Umbenannt" });
            // Importing twice shows the stored price is never treated as gross. Otherwise 50 would
            // become 50 / 1.2 ≈ 41.67 after the first run.
            Import(new[] { "Nummer", "Name" }, new[] { vA.Nummer.ToString(), "Umbenannt" });
            Assert.Equal(50m, Preis(vA));

            // With a price column, a gross 120 is stored as 100 net; an empty cell keeps the price.
            Import(new[] { "Nummer", "Name", "Nettopreis" }, new[] { vA.Nummer.ToString(), "A", "120" }, new[] { vB.Nummer.ToString(), "B", "" });
            // With a 20 % rate, the gross 120 in the file is stored as 120 / 1.2 = 100 net. B's
            // empty cell leaves its 50.
            Assert.Equal(100m, Preis(vA));
            Assert.Equal(50m, Preis(vB));
        }
    }
}
