/*
 * Runs the customer and product imports end to end on CSV files. Each test inserts two records
 * with new numbers and writes a semicolon file whose rows carry those numbers. It reads the file
 * into a DataTable, maps each column to the property with the same name, and passes table and
 * mapping to the data layer's import method with a BackgroundWorker whose progress texts are
 * collected. A new DbDal context then reads the records back and compares them field by field, and
 * the last status text is compared with the localized count message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using SelteFen.DAL;
using SelteFen.Import;
using SelteFen.Import.Providers;
using SelteFen.Import.Restext;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Import
{
    /// <summary>
    /// The import wizard's data path without its pages: the source read as PreviewDataPage reads
    /// it, the field list MapFieldsPage offers, and the import KundenImportPage/ProdukteImportPage
    /// run on their worker, with "update existing records" checked. New records go in through the
    /// database engine's bulk copy (SqlBulkCopy or SqlCeBulkCopy), which the in-memory test
    /// database does not take, so the rows here update records made through the data layer.
    /// </summary>
    public class ImportWizardTests
    {
        /// <summary>
        /// Both tests share this counter and each takes two numbers, for example 870001 and 870002,
        /// so the CSV rows match only the records that test inserted.
        /// </summary>
        private static int _nummer = 870000;

        /// <summary>
        /// The GUID prefix gives every call its own file in the temp folder.
        /// </summary>
        private static string TempFile(string pName) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-" + pName);

        /// <summary>
        /// pImport runs on the calling thread and RunWorkerAsync is never used, so the import is
        /// finished when Run returns. WorkerReportsProgress must be true, or ReportProgress throws.
        /// A status whose UserState is not an ImportExportStatus is added as null.
        /// </summary>
        private static List<string> Run(Action<DoWorkEventArgs, BackgroundWorker> pImport)
        {
            var vStatus = new List<string>();
            var vWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            vWorker.ProgressChanged += (pS, pE) => { lock (vStatus) vStatus.Add((pE.UserState as ImportExportStatus)?.Text); };
            pImport(new DoWorkEventArgs(null), vWorker);
            return vStatus;
        }

        [Fact]
        public void CustomersFromCsv_UpdateTheCustomersWithTheirNumbers()
        {
            TestDatabase.EnsureCreated();
            var vNummern = new[] { ++_nummer, ++_nummer };
            foreach (var vNummer in vNummern)
            {
                var vKunde = KundeDal.CreateDefault(vNummer);
                vKunde.Firma = "Alt " + vNummer;
                vKunde.AdrOrt = "Altstadt";
                KundeDal.Insert(vKunde);
            }
            var vPath = TempFile("kunden.csv");
            // The file holds a header, a full row for the first number, an empty line, a row with
            // only three cells, and a row for the second number with empty Email and Uid.
            File.WriteAllText(vPath, "Nummer;Firma;Vorname;Nachname;AdrOrt;Email;Uid\r\n"
                                     + vNummern[0] + ";Berg GmbH;Eva;Berg;Linz;eva@berg.example;ATU11111111\r\n"
                                     + "\r\n"
                                     + "nur;drei;Spalten\r\n"
                                     + vNummern[1] + ";Tal KG;Max;Tal;Graz;;\r\n", Encoding.Default);

            // PreviewDataPage (CSV source, the wizard's ";" delimiter), then MapFieldsPage's field
            // list, where the user assigns the columns to the fields.
            DataTable vTable = DelimitedTextReader.ReadFile(vPath, ";");
            var vMapping = ImportHelper.GetProperties(typeof(Kunde), KundenResource.ResourceManager);
            foreach (var vItem in vMapping.Where(pX => vTable.Columns.Contains(pX.Name)))
                vItem.Field = vItem.Name;
            // Only two rows remain, so the reader dropped the empty line and the three-cell row
            // before the import sees them.
            Assert.Equal(2, vTable.Rows.Count);

            // The true argument is the checked update option, so rows whose Nummer matches an
            // existing customer change that customer and avoid the bulk copy.
            var vStatus = Run((pE, pWorker) => KundeDal.CreateAndUpdateKunden(pE, vTable, pWorker, true, vMapping, false, false));

            List<Kunde> vKunden;
            // A new context reads the stored rows, not any list cached in memory.
            using (var vCtx = new DbDal("DbDal"))
                vKunden = vCtx.Kunden.Where(pX => vNummern.Contains(pX.Nummer.Value)).OrderBy(pX => pX.Nummer).ToList();
            Assert.Equal(new[] { "Berg GmbH", "Tal KG" }, vKunden.Select(pX => pX.Firma));
            Assert.Equal(new[] { "Linz", "Graz" }, vKunden.Select(pX => pX.AdrOrt));
            Assert.Equal(new[] { "Eva", "Max" }, vKunden.Select(pX => pX.Vorname));
            Assert.Equal("ATU11111111", vKunden[0].Uid);
            Assert.Equal("eva@berg.example", vKunden[0].Email);
            Assert.Equal(KundeTyp.Firma.ToString(), vKunden[1].Typ);
            Assert.Equal(string.Format(AppDataSettings.Localization.AppSettings._0Von1KundenWurdenImportiert, 2, 2), vStatus.Last());
        }

        [Fact]
        public void ProductsFromCsv_WithGrossPrices_UpdateTheProductsWithNetPrices()
        {
            TestDatabase.EnsureCreated();
            var vNummern = new[] { ++_nummer, ++_nummer };
            foreach (var vNummer in vNummern)
            {
                var vProdukt = ProduktDal.CreateDefault(vNummer);
                vProdukt.Name = "Alt " + vNummer;
                ProduktDal.Add(vProdukt);
            }
            var vPath = TempFile("artikel.csv");
            File.WriteAllText(vPath, "Nummer;Name;Nettopreis;Ust;Einheit\r\n"
                                     + vNummern[0] + ";Schraube M4;0.25;0.2;Stück\r\n"
                                     + vNummern[1] + ";Dübel;1.5;0.1;Packung\r\n", Encoding.Default);
            DataTable vTable = DelimitedTextReader.ReadFile(vPath, ";");

            // The user assigns the columns to the fields MapFieldsPage lists.
            var vMapping = ImportHelper.GetProperties(typeof(Produkt), ProdukteResource.ResourceManager);
            foreach (var vItem in vMapping.Where(pX => vTable.Columns.Contains(pX.Name)))
                vItem.Field = vItem.Name;

            // Prices count as gross (the setting saved for the import, which reloads the settings,
            // and restored after it), and are stored net.
            var vBrutto = AppDataSettings.AppSettings.PreiseSindBrutto;
            AppDataSettings.AppSettings.PreiseSindBrutto = true;
            // The finally block below restores and saves the old value even if the import throws,
            // so later tests see the original setting.
            AppDataSettings.AppSettings.Save();
            List<string> vStatus;
            try
            {
                vStatus = Run((pE, pWorker) => ProduktDal.CreateAndUpdateProdukts(pE, vTable, pWorker, true, vMapping, false, false));
            }
            finally
            {
                AppDataSettings.AppSettings.PreiseSindBrutto = vBrutto;
                AppDataSettings.AppSettings.Save();
            }

            List<Produkt> vProdukte;
            using (var vCtx = new DbDal("DbDal"))
                vProdukte = vCtx.Produkte.Where(pX => vNummern.Contains(pX.Nummer.Value)).OrderBy(pX => pX.Nummer).ToList();
            Assert.Equal(new[] { "Schraube M4", "Dübel" }, vProdukte.Select(pX => pX.Name));
            // Gross 0.25 at 20 % becomes 0.25 / 1.2 ≈ 0.2083, and 1.50 at 10 % becomes 1.5 / 1.1 ≈
            // 1.3636. The exact equality needs the unrounded quotients to survive storage.
            Assert.Equal(new decimal?[] { 0.25m / 1.2m, 1.5m / 1.1m }, vProdukte.Select(pX => pX.Nettopreis));
            Assert.Equal(new decimal?[] { 0.2m, 0.1m }, vProdukte.Select(pX => pX.Ust));
            Assert.Equal(new[] { "Stück", "Packung" }, vProdukte.Select(pX => pX.Einheit));
            Assert.Equal(string.Format(AppDataSettings.Localization.AppSettings.EsWurden0Von1DatensätzenImportiert, 2, 2), vStatus.Last());
        }
    }
}
