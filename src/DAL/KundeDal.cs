/*
 * Provides static data access for customer records, which also serve as suppliers, on top of an
 * Entity Framework context. Each call creates a short-lived context unless the caller passes one
 * in, and a passed context is left for the caller to dispose. Customers are archived by setting
 * Status to 200 rather than removed, and the running customer number is kept in
 * AppSettings.Kundennummer and in the Einstellungen table. That number advances on create and
 * import and is recomputed after archive, restore and wipe. Spreadsheet imports update existing
 * rows through the context in batches, push new rows through a bulk copy and report progress
 * through a BackgroundWorker held in static fields. Most read and write methods log exceptions and
 * return empty or partial results instead of throwing.
 */
namespace SelteFen.DAL
{
    using DevExpress.Xpf.Core;
    using SelteFen.API.Wordpress_WoocommerceAPI;
    using SelteFen.AppDataSettings;
    using SelteFen.Import;
    using SelteFen.Konfig;
    using SelteFen.Windows.Import;
    using ErikEJ.SqlCe;
    using GemBox.Spreadsheet;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Threading.Tasks;
    using WooCommerceNET.WooCommerce.v3;

    public static class KundeDal
    {
        /// <summary>
        /// Set by CreateAndUpdateKunden so the bulk-copy progress handlers, which get no worker
        /// argument, can still report. This and the counters below are static, so only one import
        /// can run at a time without the counts mixing.
        /// </summary>
        private static BackgroundWorker Worker;
        /// <summary>
        /// Rows of the current import that updated an existing customer; rows that create new
        /// customers are not counted here.
        /// </summary>
        private static int _importedRowCount = 0;
        /// <summary>
        /// Rows written by the last bulk copy: set from progress events during the copy, then to
        /// the table's row count on success or to 0 on failure.
        /// </summary>
        private static int _bulkImportedRowCount = 0;
        /// <summary>
        /// Number of rows in the import table, used as the total in every progress message.
        /// </summary>
        private static int _totalRowCount = 0;

        #region Get

        /// <summary>
        /// Returns all customers, or with a date only those changed at or after it, so a cache can
        /// be refreshed by delta; archived rows with Status 200 are included. On any error the
        /// exception is logged and an empty list is returned.
        /// </summary>
        public static List<Kunde> Read(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            Common.Dbg("KundeDal Read 1");

            var returnValue = new List<Kunde>();

            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                // Proxy creation is switched off so plain Kunde objects come back, with no lazy
                // loading once the context is gone.
                vCtx.Configuration.ProxyCreationEnabled = false;

                var query = vCtx.Kunden.AsQueryable();

                if (pLastDateRefreshed.HasValue)
                {
                    query = query.Where(pX => pX.LastDateChanged >= pLastDateRefreshed);
                }

                returnValue = query.ToList();
            }
            catch (Exception e)
            {
                Common.LogException(e);
            }
            finally
            {
                // Only a context created here is disposed; a caller's context stays usable for
                // further work.
                if (pCtx == null)
                {
                    vCtx?.Dispose();
                }
            }

            Common.Dbg("KundeDal Read 2");

            return returnValue;
        }

        /// <summary>
        /// Runs Read on a thread-pool thread; the same context and error rules apply.
        /// </summary>
        public static async Task<List<Kunde>> ReadAsync(DateTime? pLastDateRefreshed, DbDal vCtx = null)
        {
            return await Task.Run(() => Read(pLastDateRefreshed, vCtx));
        }

        /// <summary>
        /// Reads the customer with the given ID fresh from the database (no proxy), or null when
        /// there is none; errors are logged and give null.
        /// </summary>
        public static async Task<Kunde> GetItemAsync(int pId)
        {
            try
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    vCtx.Configuration.ProxyCreationEnabled = false;
                    return await vCtx.Kunden.FirstOrDefaultAsync(pX => pX.ID == pId);
                }
            }
            catch (Exception e)
            {
                Common.LogException(e);
                return null;
            }
        }

        #endregion Get

        #region Update

        /// <summary>
        /// Stamps LastDateChanged so delta reads pick up the change, then writes the customer and
        /// saves at once. Errors are logged and passed on to the caller.
        /// </summary>
        public static void Update(Kunde pKunde, DbDal pCtx = null)
        {
            Common.Dbg("KundeDAL Update 1");

            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                pKunde.LastDateChanged = DateTime.Now;
                // AddOrUpdate looks the row up by key and inserts it when absent, so an unsaved
                // customer is added rather than rejected.
                vCtx.Kunden.AddOrUpdate(pKunde);
                vCtx.SaveChanges();
            }
            catch (Exception e)
            {
                Common.LogException(e);
                throw;
            }
            finally
            {
                if (pCtx == null)
                {
                    vCtx?.Dispose();
                }
            }

            Common.Dbg("KundeDAL Update 2");
        }

        /// <summary>
        /// Runs Update with its own context on a thread-pool thread.
        /// </summary>
        public static async Task UpdateAsync(Kunde pKunde)
        {
            await Task.Run(() => Update(pKunde));
        }

        #endregion Update

        #region Delete

        /// <summary>
        /// Archives rather than deletes: each customer gets Status 200 and is saved through Update
        /// on one shared context. Afterwards the next customer number is recomputed from the
        /// remaining active rows and stored in the settings.
        /// </summary>
        public static async Task DeleteAsync(IEnumerable<Kunde> pKundeList)
        {
            await Task.Run(() =>
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    // Change detection is off for the loop; each Update call still saves on the
                    // shared context.
                    vCtx.Configuration.AutoDetectChangesEnabled = false;

                    foreach (var vKunde in pKundeList)
                    {
                        // Status 200 is the archived marker that numbering, the import cache and
                        // RestoreAsync rely on.
                        vKunde.Status = (int)DokumentStatus.Deleted;
                        Update(vKunde, vCtx);
                    }

                    vCtx.SaveChanges();

                    var query = vCtx.Kunden.AsQueryable();

                    // Takes the highest Nummer among non-archived rows plus one. With no such
                    // rows, FirstOrDefault yields null, null + 1 stays null and ?? gives 1.
                    // Example: active numbers 3, 17 and 41 give 42.
                    AppSettings.Kundennummer = query?.Select(x => new { x.Nummer, x.Status }).Where(x => x.Status != (int)DokumentStatus.Deleted).ToList().OrderByDescending(pX => pX.Nummer).Select(x => x.Nummer).FirstOrDefault() + 1 ?? 1;

                    // Writes the recomputed number through this context; the SaveChanges below
                    // commits it.
                    AppSettings.Save(vCtx);

                    vCtx.SaveChanges();
                }
            });
        }

        /// <summary>
        /// Reverses DeleteAsync by setting Status back to 1 and saving. It then refreshes the
        /// customer cache before recomputing the next number from it.
        /// </summary>
        public static async Task RestoreAsync(IEnumerable<Kunde> pKundeList)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                vCtx.Configuration.AutoDetectChangesEnabled = false;

                foreach (var vKunde in pKundeList)
                {
                    vKunde.Status = 1;
                    Update(vKunde, vCtx);
                }

                await vCtx.SaveChangesAsync();
            }

            // The refresh has to come first so the restored customers are already in
            // KundeListFilterd when the highest number is read.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Kunde);

            // Highest cached number plus one, or 1 when the list is empty (0 + 1). Example:
            // highest 58 gives 59.
            AppSettings.Kundennummer = (AppData.KundeListFilterd.OrderByDescending(pX => pX.Nummer).FirstOrDefault()?.Nummer ?? 0) + 1;

            await AppSettings.SaveAsync();
        }

        /// <summary>
        /// Removes customers for good. Each one is reloaded by ID in a fresh context, its links to
        /// documents and products are cleared and its attachments are deleted. One SaveChanges then
        /// commits everything before the in-memory cache drops the IDs.
        /// </summary>
        public static async Task DeletePhysicalAsync(IEnumerable<Kunde> pKundeList)
        {
            await Task.Run(() =>
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    // Proxies and lazy loading are switched on so Anhaenge, Dokument and Produkte
                    // load from the database when touched below.
                    vCtx.Configuration.ProxyCreationEnabled = true;
                    vCtx.Configuration.LazyLoadingEnabled = true;

                    // Materialised once so the caller's sequence is not enumerated again for the
                    // cache removal after the save.
                    var lKundeList = pKundeList as IList<Kunde> ?? pKundeList.ToList();

                    foreach (var vKunde in lKundeList.ToList())
                    {
                        var toDelete = vCtx.Kunden.FirstOrDefault(x => x.ID == vKunde.ID);
                        // Copied before Clear, which empties the navigation collection, so the
                        // attachment entities can still be removed afterwards.
                        var lKundenAnhaenge = toDelete?.Anhaenge.ToList();

                        // A customer that is no longer in the database is skipped without error.
                        if (toDelete != null)
                        {
                            toDelete.Dokument.Clear();
                            toDelete.Produkte.Clear();
                            toDelete.Anhaenge.Clear();
                            vCtx.Anhaenge.RemoveRange(lKundenAnhaenge);
                            vCtx.Kunden.Remove(toDelete);
                        }
                    }

                    vCtx.SaveChanges();

                    // Only reached after the save succeeded; if SaveChanges throws, the cache
                    // keeps its entries.
                    foreach (var lKunde in lKundeList)
                    {
                        AppData.KundeList.Remove(lKunde.ID);
                    }
                }
            });
        }

        /// <summary>
        /// Wipes all customers by running an embedded SQL script one line at a time, so every
        /// statement in the script has to sit on a single line; blank lines are dropped by
        /// RemoveEmptyEntries. Afterwards the cache is emptied and numbering restarts at 1.
        /// </summary>
        public static void DeleteAllKunden()
        {
            var deletescript = Extensions.ReadAllEmbeddedResource("deleteKundenScript.sql");

            var deletescriptSplit = deletescript.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            using (var dbDal = new DbDal("DbDal"))
            {
                // A timeout of 0 removes the command time limit, so long deletes are not cut off.
                dbDal.Database.CommandTimeout = 0;
                foreach (var sql in deletescriptSplit)
                {
                    dbDal.Database.ExecuteSqlCommand(sql);
                }
            }

            AppData.KundeList.Load(new List<Kunde>());
            AppSettings.Kundennummer = 1;
            AppSettings.Save();
        }

        #endregion Delete

        /// <summary>
        /// Runs CreatePhysical on a thread-pool thread and returns null if creation failed.
        /// </summary>
        public static async Task<Kunde> CreatePhysicalAsync()
        {
            return await Task.Run(CreatePhysical);
        }

        /// <summary>
        /// Reserves the next number in the settings table, builds a default customer with it,
        /// copies the type from the customer with the previous number and inserts it, all in one
        /// context. On error it logs the exception and returns null.
        /// </summary>
        public static Kunde CreatePhysical()
        {
            Common.Dbg("KundeDal CreatePhysical 1");

            Kunde kunde = null;

            try
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    int kundenNummer = GetLatestKundeNumberAndIncreaseInDb(true, vCtx);
                    kunde = CreateDefault(kundenNummer);
                    // Example: reserving number 57 looks up customer 56 and reuses its Typ.
                    kunde.Typ = GetLastUsedKundeTyp(vCtx, kundenNummer - 1);
                    vCtx.Kunden.Add(kunde);
                    vCtx.SaveChanges();
                }
            }
            catch (Exception e)
            {
                Common.LogException(e);
            }

            Common.Dbg("KundeDal CreatePhysical 2");

            return kunde;
        }

        /// <summary>
        /// Searches the in-memory cache, not the database, for customers with pNumber and takes the
        /// Typ of the most recently changed one. With no match, or a null Typ, it returns the name
        /// of KundeTyp.Firma.
        /// </summary>
        private static string GetLastUsedKundeTyp(DbDal pDbDal, int pNumber)
        {
            var typ = Enum.GetName(typeof(KundeTyp), KundeTyp.Firma);

            var lLast = AppData.KundeList?.Where(x => x.Nummer == pNumber).OrderByDescending(x => x.LastDateChanged).FirstOrDefault();
            if (lLast?.Typ != null)
            {
                typ = lLast.Typ;
            }

            return typ;
        }

        /// <summary>
        /// Builds an unsaved customer with the given number, the default country from settings,
        /// type Firma, active status 1 and a generated name. LastDateChanged and Registerdatum
        /// share one timestamp.
        /// </summary>
        public static Kunde CreateDefault(int pKundeNummer)
        {
            var t = DateTime.Now;

            return new Kunde
            {
                LiefIstAdr = false,
                LastDateChanged = t,
                Registerdatum = t,
                KeineUSt = false,
                AdrLand = AppSettings.StandardLand,
                Typ = Enum.GetName(typeof(KundeTyp), KundeTyp.Firma),
                Status = 1,
                Nummer = pKundeNummer,
                Name = DalHelpers.MakeName(AppSettings.Kundetext, pKundeNummer, DateTime.Now),
            };
        }

        /// <summary>
        /// Creates a new saved customer with a fresh number, copies the source's fields,
        /// attachments and product links into it and saves again. The copy's name is the localized
        /// copy prefix followed by the source name.
        /// </summary>
        public static async Task<Kunde> CopyAsync(Kunde pFrom)
        {
            Common.Dbg("KundeDal CopyAsync 1");

            var vKunde = await CreatePhysicalAsync();

            using (var vContext = new DbDal("DbDal"))
            {
                // Attached so the field changes below are tracked and saved by this context.
                vContext.Kunden.Attach(vKunde);

                // Kundennummer wird von Createphysical() gesetzt
                var lKundetextVonLocalization = AppDataSettings.Localization.AppSettings.KopieVon;
                vKunde.Name = lKundetextVonLocalization + pFrom.Name;

                // Passing false keeps the prefixed name and the number from CreatePhysical; Status
                // is copied from the source along with the other fields.
                CopyFields(pFrom, vKunde, false);

                if (pFrom.AnhaengeList != null)
                {
                    foreach (var anhang in pFrom.AnhaengeList)
                    {
                        // Each attachment is added through AnhangDal, outside this context.
                        await AnhangDal.AddAnhangAsync(vKunde, anhang);
                    }
                }

                // The source is attached only to load its Produkte from the database; adding them
                // to the copy creates the many-to-many link rows on save.
                vContext.Kunden.Attach(pFrom);
                await vContext.Entry(pFrom).Collection(p => p.Produkte).LoadAsync();
                pFrom.Produkte.ToList().ForEach(pX => vKunde.Produkte.Add(pX));
                await vContext.SaveChangesAsync();
            }

            Common.Dbg("KundeDal CopyAsync 2");

            return vKunde;
        }

        /// <summary>
        /// Copies the scalar customer fields from pFrom to pTo and does nothing if either is null.
        /// Name and Nummer are copied only on request, and ID, LastDateChanged, Registerdatum and
        /// the navigation collections are never touched.
        /// </summary>
        internal static void CopyFields(Kunde pFrom, Kunde pTo, bool pCopyNameAndNummer)
        {
            if (pFrom == null)
            {
                return;
            }

            if (pTo == null)
            {
                return;
            }

            pTo.Typ = pFrom.Typ;
            if (pCopyNameAndNummer)
            {
                pTo.Name = pFrom.Name;
                pTo.Nummer = pFrom.Nummer;
            }
            pTo.Ansprechpartner = pFrom.Ansprechpartner;
            pTo.Gruppe = pFrom.Gruppe;
            pTo.Firma = pFrom.Firma;
            pTo.Abteilung = pFrom.Abteilung;
            pTo.KeineUSt = pFrom.KeineUSt;
            pTo.Uid = pFrom.Uid;
            pTo.Kundenreferenz = pFrom.Kundenreferenz;
            pTo.Steuernummer = pFrom.Steuernummer;
            pTo.RabattProzent = pFrom.RabattProzent;
            pTo.MwstProzent = pFrom.MwstProzent;
            pTo.Anrede = pFrom.Anrede;
            pTo.Vorname = pFrom.Vorname;
            pTo.Nachname = pFrom.Nachname;
            pTo.Titel = pFrom.Titel;
            pTo.Email = pFrom.Email;
            pTo.Email2 = pFrom.Email2;
            pTo.Telefon = pFrom.Telefon;
            pTo.Mobil = pFrom.Mobil;
            pTo.Fax = pFrom.Fax;
            pTo.Uid = pFrom.Uid;
            pTo.Homepage = pFrom.Homepage;
            pTo.LiefIstAdr = pFrom.LiefIstAdr;
            pTo.AdrStrasse = pFrom.AdrStrasse;
            pTo.AdrPostfach = pFrom.AdrPostfach;
            pTo.AdrPlz = pFrom.AdrPlz;
            pTo.AdrOrt = pFrom.AdrOrt;
            pTo.AdrLand = pFrom.AdrLand;
            pTo.LiefName = pFrom.LiefName;
            pTo.LiefStrasse = pFrom.LiefStrasse;
            pTo.LiefPostfach = pFrom.LiefPostfach;
            pTo.LiefPlz = pFrom.LiefPlz;
            pTo.LiefOrt = pFrom.LiefOrt;
            pTo.LiefLand = pFrom.LiefLand;
            pTo.LiefID = pFrom.LiefID;
            pTo.LiefGlobalID = pFrom.LiefGlobalID;
            pTo.LiefGlobalIDSchema = pFrom.LiefGlobalIDSchema;
            pTo.Lieferbedingungen = pFrom.Lieferbedingungen;
            pTo.Zahlungsbedingungen = pFrom.Zahlungsbedingungen;
            pTo.Zahlungsziel = pFrom.Zahlungsziel;
            pTo.DSGVO = pFrom.DSGVO;
            pTo.UstBefreiungText = pFrom.UstBefreiungText;
            pTo.Kommentar = pFrom.Kommentar;
            pTo.Feld1 = pFrom.Feld1;
            pTo.Feld2 = pFrom.Feld2;
            pTo.Feld3 = pFrom.Feld3;
            pTo.Feld4 = pFrom.Feld4;
            pTo.Feld5 = pFrom.Feld5;
            pTo.Feld6 = pFrom.Feld6;
            pTo.Feld7 = pFrom.Feld7;
            pTo.Feld8 = pFrom.Feld8;
            pTo.Feld9 = pFrom.Feld9;
            pTo.Feld10 = pFrom.Feld10;
            pTo.Feld11 = pFrom.Feld11;
            pTo.Feld12 = pFrom.Feld12;
            pTo.Feld13 = pFrom.Feld13;
            pTo.Feld14 = pFrom.Feld14;
            pTo.Feld15 = pFrom.Feld15;
            pTo.Feld16 = pFrom.Feld16;
            pTo.Feld17 = pFrom.Feld17;
            pTo.Feld18 = pFrom.Feld18;
            pTo.Feld19 = pFrom.Feld19;
            pTo.Feld20 = pFrom.Feld20;
            pTo.Zahl1 = pFrom.Zahl1;
            pTo.Zahl2 = pFrom.Zahl2;
            pTo.Zahl3 = pFrom.Zahl3;
            pTo.Zahl4 = pFrom.Zahl4;
            pTo.Zahl5 = pFrom.Zahl5;
            pTo.Zahl6 = pFrom.Zahl6;
            pTo.Zahl7 = pFrom.Zahl7;
            pTo.Zahl8 = pFrom.Zahl8;
            pTo.Zahl9 = pFrom.Zahl9;
            pTo.Zahl10 = pFrom.Zahl10;
            pTo.Datum1 = pFrom.Datum1;
            pTo.Datum2 = pFrom.Datum2;
            pTo.Datum3 = pFrom.Datum3;
            pTo.Datum4 = pFrom.Datum4;
            pTo.Datum5 = pFrom.Datum5;
            pTo.Datum6 = pFrom.Datum6;
            pTo.Iban = pFrom.Iban;
            pTo.Bic = pFrom.Bic;
            pTo.Status = pFrom.Status;
            pTo.KeineUSt = pFrom.KeineUSt;
            pTo.Anhang = pFrom.Anhang;
            pTo.Wiedervorlagedatum = pFrom.Wiedervorlagedatum;
            pTo.Wiedervorlagetext = pFrom.Wiedervorlagetext;
            pTo.Newsletter = pFrom.Newsletter;
            pTo.ZfFeld1 = pFrom.ZfFeld1;
            pTo.ZfFeld2 = pFrom.ZfFeld2;
            pTo.ZfFeld3 = pFrom.ZfFeld3;
            pTo.ZfFeld4 = pFrom.ZfFeld4;
            pTo.ZfFeld5 = pFrom.ZfFeld5;
            pTo.ZfID = pFrom.ZfID;
            pTo.GlobalID = pFrom.GlobalID;
            pTo.GlobalIDSchema = pFrom.GlobalIDSchema;
        }

        /// <summary>
        /// Links a product to a supplier from the customer side. Both entities are loaded in one
        /// context so EF tracks the new link. An existing link, or a missing customer or product,
        /// leaves everything unchanged.
        /// </summary>
        public static void AddProduktToLieferant(Kunde pKunde, Produkt pSelectedProdukt)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                var lKunde = vCtx.Kunden.Include("Produkte")
                    .FirstOrDefault(x => x.ID == pKunde.ID);
                var lProdukt = vCtx.Produkte
                    .FirstOrDefault(x => x.ID == pSelectedProdukt.ID);

                if (lKunde != null && lProdukt != null)

                {
                    if (!lKunde.Produkte.Contains(lProdukt))
                    {
                        lKunde.Produkte.Add(lProdukt);
                        // Both timestamps are bumped so delta reads of either list notice the new
                        // link.
                        lProdukt.LastDateChanged = DateTime.Now;
                        lKunde.LastDateChanged = DateTime.Now;
                        vCtx.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Unlinks the product. When it was not linked, Remove changes nothing, but the timestamps
        /// are still updated and saved.
        /// </summary>
        public static void RemoveProduktFromLieferant(Kunde pKunde, Produkt pSelectedProdukt)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                var lKunde = vCtx.Kunden.Include("Produkte")
                    .FirstOrDefault(x => x.ID == pKunde.ID);
                var lProdukt = vCtx.Produkte
                    .FirstOrDefault(x => x.ID == pSelectedProdukt.ID);

                if (lProdukt != null && lKunde != null)
                {
                    lKunde.Produkte.Remove(lProdukt);
                    lProdukt.LastDateChanged = DateTime.Now;
                    lKunde.LastDateChanged = DateTime.Now;
                    vCtx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Makes the same link as AddProduktToLieferant through the product's Lieferanten
        /// collection, which is loaded with Include so the Contains check sees existing suppliers.
        /// </summary>
        public static void AddLieferantToProdukt(Kunde pKunde, Produkt pSelectedProdukt)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                var lProdukt = vCtx.Produkte.Include("Lieferanten").FirstOrDefault(pX => pX.ID == pSelectedProdukt.ID);
                var lKunde = vCtx.Kunden.FirstOrDefault(pX => pX.ID == pKunde.ID);

                if (lKunde != null && lProdukt != null)
                {
                    if (!lProdukt.Lieferanten.Contains(lKunde))
                    {
                        lProdukt.Lieferanten.Add(lKunde);
                        lProdukt.LastDateChanged = DateTime.Now;
                        lKunde.LastDateChanged = DateTime.Now;
                        vCtx.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the customer with its products in a short-lived context and returns them as a
        /// list; an unknown ID gives an empty list.
        /// </summary>
        public static List<Produkt> LoadKundeProdukt(Kunde pKunde)
        {
            Common.Dbg("KundenDal LoadKundeProdukt 1");

            var returnValue = new List<Produkt>();

            using (var vCtx = new DbDal("DbDal"))
            {
                var lKunde = vCtx.Kunden.Include("Produkte").FirstOrDefault(pX => pX.ID == pKunde.ID);
                if (lKunde != null)
                {
                    if (lKunde?.Produkte != null)
                    {
                        returnValue = lKunde.Produkte.ToList();
                    }
                }
            }

            Common.Dbg("KundenDal LoadKundeProdukt 2");

            return returnValue;
        }

        /// <summary>
        /// Delegates to DeleteAllKunden, so it also resets the numbering and the cache.
        /// </summary>
        public static void RemoveOldValues()
        {
            DeleteAllKunden();
        }

        /// <summary>
        /// Imports spreadsheet rows. With pUpdateOld, a row whose mapped Nummer matches an active
        /// customer updates that customer through the context, saved in batches of
        /// AppSettings.CommitRowCount. Every other row becomes a new customer with the next number
        /// from settings, and all new customers are written at the end by one bulk copy. Progress
        /// goes to pWorker, and cancellation stops the import before the bulk copy.
        /// </summary>
        public static void CreateAndUpdateKunden(DoWorkEventArgs pE, DataTable pData, BackgroundWorker pWorker, bool pUpdateOld, List<ImportFieldsMappingItem> pMappingList, bool pIgnoreErrors, bool? pOverwriteWithEmptyValues)
        {
            var lNewKundenList = new List<Kunde>();
            var lBulkImport = false;
            _importedRowCount = 0;
            _bulkImportedRowCount = 0;
            _totalRowCount = pData.Rows.Count;
            Worker = pWorker;

            // Settings are reloaded before AppSettings.Kundennummer is read for new rows below.
            AppData.ReloadEinstellungen(false);

            // Load All Nummers from Import Table
            var lNummers = new HashSet<int?>();
            // The mapping entry named Nummer gives, through its DisplayName, the spreadsheet
            // column that holds the customer number.
            var importNummerList = pMappingList.FirstOrDefault(pX => pX.Name == "Nummer");

            // Collects the parsable numbers from the sheet so only matching customers are cached
            // below; blank and non-numeric cells are skipped here.
            if (pUpdateOld && importNummerList != null)
            {
                foreach (DataRow vRow in pData.Rows)
                {
                    var lName = importNummerList.DisplayName;

                    if (vRow[lName] != DBNull.Value && vRow[lName].ToNullString() != String.Empty)
                    {
                        int nummer;
                        if (int.TryParse(vRow[lName].ToNullString(), out nummer))
                        {
                            nummer = Convert.ToInt32(vRow[lName]);
                            lNummers.Add(nummer);
                        }
                    }
                }
            }

            using (var vCtx = new DbDal("DbDal"))
            {
                var vKundenDictCacheByNummer = new Dictionary<int?, Kunde>();

                if (pUpdateOld)
                {
                    // Archived customers are left out, so a row carrying an archived number
                    // becomes a new customer. If two active customers share a number, the first
                    // one loaded is the one updated.
                    var kundenList = vCtx.Kunden.Where(x => x.Status != (int)DokumentStatus.Deleted).ToList();
                    foreach (var lKunde in kundenList.Where(x => lNummers.Contains(x.Nummer)).ToList())
                    {
                        if (!vKundenDictCacheByNummer.ContainsKey(lKunde.Nummer))
                        {
                            vKundenDictCacheByNummer.Add(lKunde.Nummer, lKunde);
                        }
                    }
                }

                foreach (DataRow vRow in pData.Rows)
                {
                    // Cancellation returns at once. Changes since the last batch are not saved,
                    // new customers are not bulk-inserted and the settings are not saved; earlier
                    // batches stay in the database.
                    if (pWorker.CancellationPending)
                    {
                        pWorker.ReportProgress(0, new ImportExportStatus(0, 0, AppDataSettings.Localization.AppSettings.AbbruchDurchBenutzer));
                        pE.Cancel = true;
                        return;
                    }

                    Kunde lKundenTemp = null;
                    if (pUpdateOld && importNummerList != null && vRow[importNummerList.DisplayName] != DBNull.Value && vRow[importNummerList.DisplayName].ToNullString() != String.Empty)
                    {
                        var lNummerTogetoverwriteString = vRow[importNummerList.DisplayName].ToNullString();
                        int lNummerToGetoverwrite;
                        // A non-numeric number stops the import with an exception unless errors
                        // are ignored, in which case the row falls through and becomes a new
                        // customer.
                        if (int.TryParse(lNummerTogetoverwriteString, out lNummerToGetoverwrite))
                        {
                            lNummerToGetoverwrite = Convert.ToInt32(vRow[importNummerList.DisplayName]);
                            vKundenDictCacheByNummer.TryGetValue(lNummerToGetoverwrite, out lKundenTemp);
                        }
                        else if (!pIgnoreErrors)
                        {
                            throw new Exception(string.Format(AppDataSettings.Localization.AppSettings.DerText0KannNichtInEineNummerKonvertiertWerden, lNummerTogetoverwriteString));
                        }
                    }

                    // With no existing match, the next number is taken from settings and advanced
                    // in memory; it is persisted with the settings after the loop.
                    if (lKundenTemp == null)
                    {
                        // Kundennummer von Einstellungen holen
                        var lNummer = AppSettings.Kundennummer;
                        AppSettings.Kundennummer += 1;
                        lKundenTemp = CreateDefault(lNummer);
                        lBulkImport = true;
                    }

                    // The number is remembered and written back after mapping, so a mapped Nummer
                    // column can never change it.
                    var lEntNummer = lKundenTemp?.Nummer;
                    SetProperties(pMappingList, pIgnoreErrors, vRow, lKundenTemp, pOverwriteWithEmptyValues);
                    lKundenTemp.Nummer = lEntNummer;

                    // The counter is incremented here and decremented again for new customers, so
                    // in the end it counts only updated rows.
                    _importedRowCount += 1;

                    // Insert New Kunden
                    if (lBulkImport)
                    {
                        lNewKundenList.Add(lKundenTemp);
                        lBulkImport = false;
                        _importedRowCount -= 1;
                    }

                    // Save After Every x Imports
                    if ((_importedRowCount > 0 && (_importedRowCount % AppSettings.CommitRowCount == 0)) || _importedRowCount + lNewKundenList.Count == pData.Rows.Count)
                    {
                        // Saves every CommitRowCount updated rows and again when updated plus new
                        // rows reach the table size, which happens at the last row. Example:
                        // CommitRowCount 100 and 250 updates save at 100, 200 and 250. With 250
                        // new rows only the last row passes, and that save writes nothing because
                        // new customers are not in the context.
                        var lMessage = string.Format(AppDataSettings.Localization.AppSettings._0Von1KundenWurdenImportiert, _importedRowCount, _totalRowCount);
                        PrintMessage(pWorker, _importedRowCount, _totalRowCount, lMessage);
                        vCtx.SaveChanges();
                    }
                }

                // New customers go in through one bulk copy built from the mapped columns,
                // bypassing the context.
                if (lNewKundenList.Any())
                {
                    BulkInsertKunden(CreateDataTable(lNewKundenList, pMappingList), pWorker, OnSqlToCeRowsCopied, OnSqlRowsCopied);
                }

                // Saves the settings through this context after all numbers have been advanced.
                AppSettings.Save(vCtx);

                // No Need to Save Changes for Bulk Insert
                var vCount = _importedRowCount + _bulkImportedRowCount;
                // The final total is updated rows plus the rows the bulk copy reported; a failed
                // bulk copy counts as 0.
                var vMessage = string.Format(AppDataSettings.Localization.AppSettings._0Von1KundenWurdenImportiert, vCount, _totalRowCount);
                PrintMessage(pWorker, vCount, _totalRowCount, vMessage);
            }
        }

        /// <summary>
        /// Sends a status with counts and text through ReportProgress; the percentage argument is
        /// always 0.
        /// </summary>
        private static void PrintMessage(BackgroundWorker pWorker, int vImportRowCount, int vTotalRowCount, string pMessage)
        {
            pWorker.ReportProgress(0, new ImportExportStatus(vImportRowCount, vTotalRowCount, pMessage));
        }

        /// <summary>
        /// Builds a DataTable for bulk copy whose column names match the Kunden table. It has one
        /// column per mapping item that names a Kunde property, typed with the non-nullable
        /// underlying type, and LastDateChanged, ID and Registerdatum as the last three columns.
        /// </summary>
        public static DataTable CreateDataTable(IEnumerable<Kunde> pList, List<ImportFieldsMappingItem> pMappingList)
        {
            var properties = typeof(Kunde).GetProperties();

            var table = new DataTable();

            // Create Table Columns
            foreach (var vItem in pMappingList)
            {
                var prop = properties.FirstOrDefault(x => x.Name == vItem.Name);
                if (prop != null)
                {
                    table.Columns.Add(new DataColumn(vItem.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
                }
            }

            table.Columns.Add(new DataColumn("LastDateChanged", typeof(DateTime)));
            table.Columns.Add(new DataColumn("ID", typeof(int)));
            table.Columns.Add(new DataColumn("Registerdatum", typeof(DateTime)));

            foreach (var vKunde in pList)
            {
                // Each row buffer is filled by mapping position; slots left unfilled stay null and
                // are stored as database nulls.
                var buffer = new object[table.Columns.Count];

                // Fill Table
                for (int i = 0; i < pMappingList.Count; i++)
                {
                    var vItem = pMappingList[i];
                    // Only mapped items with a non-empty Field are copied, except Nummer, which is
                    // always taken so the numbers assigned during import reach the table.
                    if (!String.IsNullOrEmpty(vItem.Field) || vItem.Name == "Nummer")
                    {
                        var prop = properties.FirstOrDefault(x => x.Name == vItem.Name);
                        if (prop != null)
                        {
                            buffer[i] = prop.GetValue(vKunde);
                        }
                    }
                }

                buffer[table.Columns.Count - 3] = vKunde.LastDateChanged;
                buffer[table.Columns.Count - 2] = vKunde.ID;
                buffer[table.Columns.Count - 1] = vKunde.Registerdatum;

                table.Rows.Add(buffer);
            }

            return table;
        }

        /// <summary>
        /// Writes each mapped cell into the customer through SetPropertyWert, passes null for empty
        /// cells and leaves items with a null Field alone. The flags passed through decide how
        /// empty values and conversion errors are handled. Afterwards LastDateChanged is set and a
        /// missing Typ is filled in.
        /// </summary>
        private static void SetProperties(List<ImportFieldsMappingItem> pMappingList, bool pIgnoreErrors, DataRow vRow, Kunde vKunde, bool? pOverwriteWithEmptyValues)
        {
            foreach (var vItem in pMappingList)
            {
                if (vItem.Field != null)
                {
                    if (vRow[vItem.Field] != DBNull.Value)
                    {
                        // The test is on the source column name Feld8, not the target property,
                        // and the cast requires that column to hold strings. Its hyphens become
                        // semicolons, so a-b-c turns into a;b;c.
                        if (vItem.Field == "Feld8")
                        {
                            string zfTemp = ((string)vRow[vItem.Field]).Replace("-", ";");
                            vKunde.SetPropertyWert(vItem.Name, zfTemp, pIgnoreErrors, pOverwriteWithEmptyValues);
                        }
                        else
                        {
                            vKunde.SetPropertyWert(vItem.Name, vRow[vItem.Field], pIgnoreErrors, pOverwriteWithEmptyValues);
                        }
                    }
                    else
                    {
                        vKunde.SetPropertyWert(vItem.Name, null, pIgnoreErrors, pOverwriteWithEmptyValues);
                    }
                }
            }

            vKunde.LastDateChanged = DateTime.Now;

            vKunde.KeineUSt = vKunde.KeineUSt;

            if (string.IsNullOrEmpty(vKunde.Typ))
            {
                // An empty Firma gives Privatperson; otherwise the type is Firma.
                vKunde.Typ = Enum.GetName(typeof(KundeTyp), string.IsNullOrEmpty(vKunde.Firma) ? KundeTyp.Privatperson : KundeTyp.Firma);
            }
        }

        /// <summary>
        /// Writes the table into Kunden with the bulk copy that suits the active database:
        /// SqlCeBulkCopy for SQL Server Compact and SqlBulkCopy otherwise. Columns are mapped by
        /// name, so every DataTable column has to exist in Kunden. Errors are not thrown:
        /// _bulkImportedRowCount drops to 0 and the message goes to the worker if one was given.
        /// </summary>
        public static void BulkInsertKunden(DataTable pTable, BackgroundWorker pWorker = null, EventHandler<SqlCeRowsCopiedEventArgs> pSqlCeRowsCopiedHandler = null, SqlRowsCopiedEventHandler pSqlRowsCopiedHandler = null)
        {
            if (DbHelpers.RunSqlCompact)
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    using (var bulkCopy = new SqlCeBulkCopy(vCtx.Database.Connection.ConnectionString))
                    {
                        bulkCopy.DestinationTableName = "Kunden";

                        foreach (DataColumn column in pTable.Columns)
                        {
                            var col = new SqlCeBulkCopyColumnMapping(column.ColumnName, column.ColumnName);
                            bulkCopy.ColumnMappings.Add(col);
                        }

                        if (pSqlCeRowsCopiedHandler != null)
                        {
                            bulkCopy.RowsCopied += pSqlCeRowsCopiedHandler;
                            // With a handler, progress fires every 500 rows.
                            bulkCopy.NotifyAfter = 500;
                        }
                        try
                        {
                            bulkCopy.WriteToServer(pTable);
                            // Only on success does the count become the full row count of the
                            // table.
                            _bulkImportedRowCount = pTable.Rows.Count;
                        }
                        catch (Exception e)
                        {
                            _bulkImportedRowCount = 0;
                            Common.LogException(e);
                            pWorker?.ReportProgress(0, new ImportExportStatus { Text = e.Message });
                        }
                    }
                }
            }
            else
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    using (var bulkCopy = new SqlBulkCopy(vCtx.Database.Connection.ConnectionString))
                    {
                        bulkCopy.DestinationTableName = "Kunden";

                        foreach (DataColumn column in pTable.Columns)
                        {
                            var col = new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName);
                            bulkCopy.ColumnMappings.Add(col);
                        }

                        if (pSqlRowsCopiedHandler != null)
                        {
                            bulkCopy.SqlRowsCopied += pSqlRowsCopiedHandler;
                            // With a handler, progress fires after every row and the timeout is
                            // raised to 1000 seconds; without a handler the default timeout
                            // applies.
                            bulkCopy.NotifyAfter = 1;
                            bulkCopy.BulkCopyTimeout = 1000;
                        }

                        try
                        {
                            bulkCopy.WriteToServer(pTable);
                            _bulkImportedRowCount = pTable.Rows.Count;
                        }
                        catch (Exception e)
                        {
                            _bulkImportedRowCount = 0;
                            Common.LogException(e);
                            pWorker?.ReportProgress(0, new ImportExportStatus { Text = e.Message });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both handlers forward the running copied count to NotifyRowsCopied.
        /// </summary>
        private static void OnSqlToCeRowsCopied(object sender, SqlCeRowsCopiedEventArgs e)
        {
            NotifyRowsCopied((int)e.RowsCopied);
        }

        private static void OnSqlRowsCopied(object sender, SqlRowsCopiedEventArgs e)
        {
            NotifyRowsCopied((int)e.RowsCopied);
        }

        /// <summary>
        /// Reports updated rows plus rows copied so far, against the total, through the static
        /// Worker. Example: 40 updated and 500 copied are shown as 540 of the total. It relies on
        /// CreateAndUpdateKunden having set Worker and the counters.
        /// </summary>
        private static void NotifyRowsCopied(int vNoOfRowsCopied)
        {
            var vImportedRowCount = _importedRowCount + vNoOfRowsCopied;

            _bulkImportedRowCount = vNoOfRowsCopied;
            var lMessage = string.Format(AppDataSettings.Localization.AppSettings._0Von1KundenWurdenImportiert, vImportedRowCount, _totalRowCount);
            PrintMessage(Worker, vImportedRowCount, _totalRowCount, lMessage);
        }

        /// <summary>
        /// Reads the newest Kundennummer setting row and returns its value as the number to use;
        /// with pIncreaseInDb the stored value is advanced by one and saved. Example: a stored 57
        /// returns 57 and stores 58. Without a row it returns 1 and, when increasing, creates the
        /// row with 2. On an error it logs; a pure read then returns 1, or the parsed value if the
        /// failure came after parsing, and an increasing call passes the error on.
        /// </summary>
        public static int GetLatestKundeNumberAndIncreaseInDb(bool pIncreaseInDb = true, DbDal pCtx = null)
        {
            int number = 1;

            var vCtx = pCtx ?? new DbDal("DbDal");
            try
            {
                // Several rows may exist; the one changed last wins.
                var latestNumber = vCtx.Einstellungen.Where(x => x.Name == "Kundennummer").OrderByDescending(y => y.LastDateChanged).FirstOrDefault();

                if (latestNumber != null)
                {
                    number = int.Parse(latestNumber.Value);

                    if (pIncreaseInDb)
                    {
                        latestNumber.Value = (number + 1).ToString();
                        latestNumber.LastDateChanged = DateTime.Now;
                        vCtx.SaveChanges();
                    }
                }
                else if (pIncreaseInDb)
                {
                    vCtx.Einstellungen.Add(new Einstellung { Value = "2", LastDateChanged = DateTime.Now, Name = "Kundennummer" });
                    vCtx.SaveChanges();
                }
            }
            catch (Exception e)
            {
                Common.LogException(e);
                if (pIncreaseInDb) throw;
            }
            finally
            {
                if (pCtx == null)
                {
                    vCtx?.Dispose();
                }
            }

            // After a write, changed settings are read back into AppData so in-memory values
            // follow the database.
            if (pIncreaseInDb)
            {
                AppData.ReadChangedEinstellung();
            }

            return number;
        }

        #region Import WooCommerce

        /// <summary>
        /// Adds shop customers whose e-mail is not already held by an active cached customer;
        /// existing customers are left unchanged. New customers get consecutive numbers from
        /// settings and are written in one bulk copy. Settings are then saved, the cache is
        /// refreshed and the count is reported. Null or empty input does nothing.
        /// </summary>
        public static void ImportCustomersFromWooCommerce(List<Customer> pCustomers, IProgress<string> pProgress)
        {
            if (pCustomers != null && pCustomers.Any())
            {
                // vKundenDictCacheByEmail
                var lCustomersByEmail = GetCustomerDictCacheByEmail();

                var lNewKunden = new List<Kunde>();

                foreach (var vWooKunde in pCustomers)
                {
                    if (lCustomersByEmail != null && !lCustomersByEmail.ContainsKey(vWooKunde.email))
                    {
                        // Kundennummer von Einstellungen holen
                        var lNummer = AppSettings.Kundennummer;
                        AppSettings.Kundennummer += 1;
                        var lNewKundeTemp = CreateDefault(lNummer);
                        MapCustomerFromWooCommerce(vWooKunde, lNewKundeTemp);
                        lNewKunden.Add(lNewKundeTemp);
                    }
                }

                if (lNewKunden.Count > 0)
                {
                    // No worker or handlers are passed; a copy error is detected through the
                    // copied count below.
                    BulkInsertKunden(lNewKunden.ToDataTable("Kunden"));
                    if (_bulkImportedRowCount == 0)
                    {
                        AppSettings.Kundennummer -= lNewKunden.Count;
                        pProgress.Report("Kunden konnten nicht importiert werden!");
                        return;
                    }
                    AppSettings.Save();
                    AppData.ReadChangedKunde();

                    pProgress.Report(lNewKunden.Count.ToString() + " Kunden wurden erfolgreich importiert!");
                }
            }
        }

        /// <summary>
        /// Copies a shop customer onto a new Kunde: the shop ID goes into Zahl5, the creation date
        /// into Datum1 and the group becomes WooCommerce. The VAT id comes from the _billing_vat_id
        /// meta entry or, if that is blank, from VAT Number.
        /// </summary>
        private static void MapCustomerFromWooCommerce(Customer pWooCustomer, Kunde pNewCustomer)
        {
            pNewCustomer.Email = pWooCustomer.email;
            pNewCustomer.Nachname = pWooCustomer.last_name;
            pNewCustomer.Vorname = pWooCustomer.first_name;
            pNewCustomer.Zahl5 = pWooCustomer.id != null ? (decimal?)pWooCustomer.id : null;
            pNewCustomer.Datum1 = pWooCustomer.date_created;
            pNewCustomer.Gruppe = "WooCommerce";
            pNewCustomer.Uid = WooCommerceDAL.GetCustomerMetaIfExists(pWooCustomer.meta_data, "_billing_vat_id");

            if (String.IsNullOrWhiteSpace(pNewCustomer.Uid))
            {
                pNewCustomer.Uid = WooCommerceDAL.GetCustomerMetaIfExists(pWooCustomer.meta_data, "VAT Number");
            }

            if (pWooCustomer.billing != null)
            {
                pNewCustomer.AdrLand = IsoCodeHelper.GetGermanCountryFromISO2(pWooCustomer.billing.country);
                pNewCustomer.AdrOrt = pWooCustomer.billing.city;
                pNewCustomer.AdrPlz = pWooCustomer.billing.postcode;
                pNewCustomer.AdrStrasse = pWooCustomer.billing.address_1;

                // The second address line is appended to the street with one space between, or
                // stands alone if the street is blank. Example: Hauptstr. 1 and Top 3 give
                // Hauptstr. 1 Top 3.
                if (!String.IsNullOrWhiteSpace(pWooCustomer.billing.address_2))
                {
                    if (!String.IsNullOrWhiteSpace(pNewCustomer.AdrStrasse))
                    {
                        pNewCustomer.AdrStrasse += " ";
                    }
                    pNewCustomer.AdrStrasse += pWooCustomer.billing.address_2;
                }

                // Email2 gets the billing address only when it differs from the account e-mail.
                if (pWooCustomer.billing.email != pWooCustomer.email)
                {
                    pNewCustomer.Email2 = pWooCustomer.billing.email;
                }

                pNewCustomer.Telefon = pWooCustomer.billing.phone;

                pNewCustomer.Firma = pWooCustomer.billing.company;
            }

            // A separate delivery address is set only when some non-blank shipping part differs
            // from billing. Example: shipping city Graz against billing city Wien sets LiefIstAdr
            // and copies the shipping fields, while an all-blank shipping block changes nothing.
            var lShipping = pWooCustomer.shipping;
            if (lShipping != null)
            {
                // Wenn Lieferadresse nicht gleich Rechnungsadresse, dann
                // Lieferadresse setzen
                if ((!String.IsNullOrWhiteSpace(lShipping.country) && lShipping.country != pWooCustomer?.billing?.country) ||
                (!String.IsNullOrWhiteSpace(lShipping.city) && lShipping.city != pWooCustomer?.billing?.city) ||
                (!String.IsNullOrWhiteSpace(lShipping.postcode) && lShipping.postcode != pWooCustomer?.billing?.postcode) ||
                (!String.IsNullOrWhiteSpace(lShipping.address_1) && lShipping.address_1 != pWooCustomer?.billing?.address_1) ||
                (!String.IsNullOrWhiteSpace(lShipping.address_2) && lShipping.address_2 != pWooCustomer?.billing?.address_2))
                {
                    pNewCustomer.LiefIstAdr = true;
                    pNewCustomer.LiefName = lShipping.first_name + " " + lShipping.last_name;
                    pNewCustomer.LiefLand = IsoCodeHelper.GetGermanCountryFromISO2(lShipping.country);
                    pNewCustomer.LiefOrt = lShipping.city;
                    pNewCustomer.LiefPlz = lShipping.postcode;
                    pNewCustomer.LiefStrasse = lShipping.address_1;

                    if (!String.IsNullOrWhiteSpace(lShipping.address_2))
                    {
                        if (!String.IsNullOrWhiteSpace(pNewCustomer.LiefStrasse))
                        {
                            pNewCustomer.LiefStrasse += " ";
                        }
                        pNewCustomer.LiefStrasse += lShipping.address_2;
                    }

                    // The shipping company name is stored in LiefPostfach.
                    pNewCustomer.LiefPostfach = lShipping.company;
                }
            }
        }

        /// <summary>
        /// Builds a customer from an order's billing data and, if it differs, its shipping data. A
        /// number is taken from settings up front. With pImportCustomers the customer is saved
        /// through Update; otherwise the counter is stepped back so the same number is handed out
        /// again.
        /// </summary>
        public static Kunde MapCustomerFromWooCommerce2BillingData(Order pOrder, bool pImportCustomers)
        {
            // Kundennummer von Einstellungen holen
            var lNummer = AppSettings.Kundennummer;
            AppSettings.Kundennummer += 1;
            var lKundeTemp = CreateDefault(lNummer);

            // Mapp Billingdata
            if (pOrder.billing != null)
            {
                var lBillingData = pOrder.billing;
                lKundeTemp.Vorname = lBillingData.first_name;
                lKundeTemp.Nachname = lBillingData.last_name;
                lKundeTemp.Email = lBillingData.email;
                lKundeTemp.Telefon = lBillingData.phone;
                var lAnredeRaw = WooCommerceDAL.GetOrderMetaIfExists(pOrder.meta_data, "_billing_title");
                // The salutation comes from the _billing_title meta entry, converted by
                // WooCommerceDAL.MapAnrede.
                lKundeTemp.Anrede = WooCommerceDAL.MapAnrede(lAnredeRaw);
                lKundeTemp.Uid = WooCommerceDAL.GetOrderMetaIfExists(pOrder.meta_data, "_billing_vat_id");

                if (String.IsNullOrWhiteSpace(lKundeTemp.Uid))
                {
                    lKundeTemp.Uid = WooCommerceDAL.GetOrderMetaIfExists(pOrder.meta_data, "VAT Number");
                }

                lKundeTemp.Gruppe = "WooCommerce";
                // The billing company goes into both AdrPostfach and Firma.
                lKundeTemp.AdrPostfach = lBillingData.company;
                lKundeTemp.Firma = lBillingData.company;
                lKundeTemp.AdrLand = IsoCodeHelper.GetGermanCountryFromISO2(lBillingData.country);
                lKundeTemp.AdrOrt = lBillingData.city;
                lKundeTemp.AdrPlz = lBillingData.postcode;
                lKundeTemp.AdrStrasse = lBillingData.address_1;

                if (!String.IsNullOrWhiteSpace(lBillingData.address_2))
                {
                    if (!String.IsNullOrWhiteSpace(lKundeTemp.AdrStrasse))
                    {
                        lKundeTemp.AdrStrasse += " ";
                    }

                    lKundeTemp.AdrStrasse += lBillingData.address_2;
                }
            }

            // Mapp Shipping, wenn abweichend
            var lShippingData = pOrder.shipping;
            if (lShippingData != null)
            {
                // Uses the same shipping-differs test as for shop customers, here against the
                // order's billing block.
                if ((!String.IsNullOrWhiteSpace(lShippingData.country) && lShippingData.country != pOrder.billing?.country) ||
                (!String.IsNullOrWhiteSpace(lShippingData.city) && lShippingData.city != pOrder.billing?.city) ||
                (!String.IsNullOrWhiteSpace(lShippingData.postcode) && lShippingData.postcode != pOrder.billing?.postcode) ||
                (!String.IsNullOrWhiteSpace(lShippingData.address_1) && lShippingData.address_1 != pOrder.billing?.address_1) ||
                (!String.IsNullOrWhiteSpace(lShippingData.address_2) && lShippingData.address_2 != pOrder.billing?.address_2))
                {
                    lKundeTemp.LiefIstAdr = true;
                    lKundeTemp.LiefName = lShippingData.first_name + " " + lShippingData.last_name;
                    lKundeTemp.LiefLand = IsoCodeHelper.GetGermanCountryFromISO2(lShippingData.country);
                    lKundeTemp.LiefOrt = lShippingData.city;
                    lKundeTemp.LiefPlz = lShippingData.postcode;
                    lKundeTemp.LiefStrasse = lShippingData.address_1;

                    if (!String.IsNullOrWhiteSpace(lShippingData.address_2))
                    {
                        if (!String.IsNullOrWhiteSpace(lKundeTemp.LiefStrasse))
                        {
                            lKundeTemp.LiefStrasse += " ";
                        }

                        lKundeTemp.LiefStrasse += lShippingData.address_2;
                    }

                    lKundeTemp.LiefPostfach = lShippingData.company;
                }
            }

            if (pImportCustomers)
            {
                // Update stamps LastDateChanged and saves in its own context; AppSettings is not
                // saved here.
                KundeDal.Update(lKundeTemp);
            }
            else
            {
                AppSettings.Kundennummer -= 1;
            }

            return lKundeTemp;
        }

        /// <summary>
        /// Indexes the active cached customers by e-mail for duplicate checks. Blank e-mails are
        /// skipped, and the first customer per address wins. Keys are compared case-sensitively
        /// because the dictionary uses the default comparer.
        /// </summary>
        public static Dictionary<string, Kunde> GetCustomerDictCacheByEmail()
        {
            var result = new Dictionary<string, Kunde>();

            foreach (var vKunde in AppData.KundeListFilterd.ToList())
            {
                var lKey = vKunde.Email;
                if (!String.IsNullOrEmpty(lKey) && !result.ContainsKey(lKey))
                {
                    result.Add(lKey, vKunde);
                }
            }

            return result;
        }

        /// <summary>
        /// Indexes cached customers by name with the newest change first, so the most recently
        /// changed customer wins when names repeat.
        /// </summary>
        public static Dictionary<string, Kunde> GetCustomerDictCacheByName()
        {
            var result = new Dictionary<string, Kunde>();

            foreach (var vKunde in AppData.KundeListFilterd.OrderByDescending(x => x.LastDateChanged).ToList())
            {
                var lKey = vKunde.Name;
                if (!String.IsNullOrEmpty(lKey) && !result.ContainsKey(lKey))
                {
                    result.Add(lKey, vKunde);
                }
            }

            return result;
        }

        #endregion Import WooCommerce

        /// <summary>
        /// Reads a comma-separated file and returns the non-blank values of the column headed Email
        /// Address from every row after the first. Numbers are kept as text, and the system default
        /// encoding is used.
        /// </summary>
        public static async Task<List<string>> ReadNewsletterCsv(string pPath)
        {
            List<string> lEmails = new List<string>();

            await Task.Run(() =>
            {
                SpreadsheetInfo.SetLicense("GEMBOX-LICENSE-KEY");

                // Only the first worksheet is read; a file that yields no worksheet gives an empty
                // list.
                var worksheet = ExcelFile.Load(pPath, new CsvLoadOptions(CsvType.CommaDelimited)
                {
                    Encoding = System.Text.Encoding.Default,
                    ParseNumbers = false
                }).Worksheets.FirstOrDefault();

                if (worksheet != null)
                {
                    //Read Headers
                    var lHeaders = new List<string>();
                    foreach (var vHeader in worksheet.Rows[0].AllocatedCells)
                    {
                        var lValue = vHeader.Value.ToNullString();
                        if (!string.IsNullOrWhiteSpace(lValue))
                        {
                            lHeaders.Add(lValue);
                        }
                        else
                        {
                            lHeaders.Add(string.Empty);
                        }
                    }

                    var lEmailIndex = lHeaders.IndexOf("Email Address");

                    // Read All Rows
                    foreach (var vRow in worksheet.Rows.Skip(1))
                    {
                        if (vRow?.Cells != null && lEmailIndex >= 0)
                        {
                            // The column index comes from the header row, so the heading has to
                            // read exactly Email Address.
                            var lEmail = vRow?.Cells[lEmailIndex]?.Value?.ToString();
                            if (!string.IsNullOrWhiteSpace(lEmail))
                            {
                                lEmails.Add(lEmail);
                            }
                        }
                    }
                }
            });
            return lEmails;
        }

        /// <summary>
        /// Sets the newsletter value on every cached customer whose e-mail is in the list, with
        /// null clearing it. It then writes the same value and a new timestamp into the matching
        /// database rows in one save. Addresses that are not found are ignored, and any error is
        /// logged and shown in a message box instead of thrown.
        /// </summary>
        public static async Task UpdateNewsletter(List<string> pEmails, NewsletterTyp? pNewsletterTyp)
        {
            Common.Dbg("KundeDal UpdateNewsletter 1");
            try
            {
                await Task.Run(() =>
                {
                    // The cached customers are changed in place here, before and independently of
                    // the database save.
                    var dict = AppData.KundeList.GetDictionaryByEmail(false);
                    var lKundenForUpdate = new List<Kunde>();

                    foreach (var vEmail in pEmails)
                    {
                        if (dict != null && dict.TryGetValue(vEmail, out var lKunde))
                        {
                            lKunde.Newsletter = pNewsletterTyp.HasValue ? (int?)pNewsletterTyp.Value : null;
                            lKundenForUpdate.Add(lKunde);
                        }
                    }

                    if (lKundenForUpdate.Any())
                    {
                        using (var vCtx = new DbDal("DbDal"))
                        {
                            // All customers are loaded once and indexed by ID instead of being
                            // queried one by one.
                            var dictFromDb = vCtx.Kunden.ToDictionary(x => x.ID, x => x);

                            foreach (var vKunde in lKundenForUpdate)
                            {
                                if (dictFromDb.TryGetValue(vKunde.ID, out var lKundeFromDb))
                                {
                                    lKundeFromDb.LastDateChanged = DateTime.Now;
                                    lKundeFromDb.Newsletter = vKunde.Newsletter;
                                }
                            }
                            vCtx.SaveChanges();
                        }
                    }

                    Common.Dbg("KundeDal Update 2");
                });
            }
            catch (Exception e)
            {
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
            }
        }

        /// <summary>
        /// Copies the properties named by the selector expressions from source to destination
        /// through reflection, looking them up on the source's runtime type. Null objects throw,
        /// and a null selector array copies nothing.
        /// </summary>
        private static void CopyProperties<T>(Expression<Func<T, object>>[] pProperties, T pSource, T pDestination)
        {
            if (pSource == null || pDestination == null)
            {
                throw new Exception("Source or/and Destination Objects are null");
            }
            var typeDest = pSource.GetType();

            if (pProperties != null)
            {
                // Iterate the Properties, and Copy Values
                for (int i = 0; i < pProperties.Length; i++)
                {
                    var prop = pProperties[i];

                    var vName = prop.GetMemberInfo().Member.Name;

                    var vPropertyInfo = typeDest.GetProperty(vName);

                    vPropertyInfo.SetValue(pDestination, vPropertyInfo.GetValue(pSource, null), null);
                }
            }
        }

        /// <summary>
        /// Marks the selected properties as modified so a save writes those columns of an attached
        /// customer.
        /// </summary>
        private static void SetPropertyModifiedInContext(Expression<Func<Kunde, object>>[] properties, DbDal pCtx, Kunde pKunde)
        {
            foreach (Expression<Func<Kunde, object>> selector in properties)
            {
                var vName = selector.GetMemberInfo().Member.Name;
                pCtx.Entry(pKunde).Property(vName).IsModified = true;
            }
        }

        /// <summary>
        /// Stamps each customer and adds all of them in one save. Errors are logged and not
        /// rethrown, and a caller's context is not disposed.
        /// </summary>
        public static void Insert(IEnumerable<Kunde> pKunden, DbDal pCtx = null)
        {
            Common.Dbg("KundenDal Insert 1");

            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");

                foreach (var vKunde in pKunden)
                {
                    vKunde.LastDateChanged = DateTime.Now;
                }

                vCtx.Kunden.AddRange(pKunden);
                vCtx.SaveChanges();
            }
            catch (Exception e)
            {
                Common.LogException(e);
            }
            finally
            {
                if (pCtx == null)
                {
                    vCtx?.Dispose();
                }
            }

            Common.Dbg("KundenDal Insert 2");

            return;
        }

        /// <summary>
        /// Single-customer form of Insert, with the same timestamp, save and disposal rules.
        /// </summary>
        public static void Insert(Kunde pKunde, DbDal pCtx = null)
        {
            Common.Dbg("KundenDal Insert 1");

            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");

                pKunde.LastDateChanged = DateTime.Now;

                vCtx.Kunden.Add(pKunde);
                vCtx.SaveChanges();
            }
            catch (Exception e)
            {
                Common.LogException(e);
            }
            finally
            {
                if (pCtx == null)
                {
                    vCtx?.Dispose();
                }
            }

            Common.Dbg("KundenDal Insert 2");

            return;
        }
    }
}
