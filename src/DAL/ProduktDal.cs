/*
 * Reads, writes, numbers and imports catalogue products through DbDal Entity Framework contexts.
 * Each method either reuses a caller's context or opens its own and disposes it. Soft deletion
 * sets Status to 200 and restore sets it back to 1, while physical deletion removes the row
 * together with its attachments, its relations and any license keys tied to it. Spreadsheet import
 * walks the DataTable rows, updates matched products in place through a tracked context and
 * collects new ones for one bulk copy. The static counters and Worker are shared between that row
 * loop and the bulk-copy callbacks. Every created product takes AppSettings.Produktnummer and
 * advances it, and the number is handed back when the product is dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using ErikEJ.SqlCe;
using SelteFen.AppDataSettings;
using SelteFen.DataAccessLogic;
using SelteFen.Import;
using SelteFen.Konfig;
using System.Data.SqlClient;
using WooCommerceNET.WooCommerce.v3;

namespace SelteFen.DAL
{
    /// <summary>
    /// All members are static, and the four fields below hold the state of the import that is
    /// currently running, so two imports must not run at the same time or their counters and worker
    /// would mix.
    /// </summary>
    public static class ProduktDal
    {
        /// <summary>
        /// Rows written by the bulk copy. It is reset to 0 when an import starts, follows the
        /// running count from the copy callbacks, and ends as the full table row count on success
        /// or 0 on failure.
        /// </summary>
        private static int _bulkImportedRowCount;
        /// <summary>
        /// Row count of the source DataTable, used as the denominator in every progress message of
        /// an import.
        /// </summary>
        private static int _totalRowCount;
        /// <summary>
        /// Rows that updated an existing product. New rows are counted up and then straight back
        /// down, so they are only counted once the bulk copy reports them.
        /// </summary>
        private static int _importedRowCount; 
        /// <summary>
        /// Worker of the running import, kept here because the static bulk-copy event handlers
        /// receive no worker of their own but must still report progress.
        /// </summary>
        private static BackgroundWorker Worker;   

        #region Produkt
        #region CRUD
        /// <summary>
        /// Returns every product, or with a date only those changed at or after it, for incremental
        /// cache refreshes. Failures are logged and give null, not an empty list. A passed context
        /// is used and left open; a context created here is disposed before returning.
        /// </summary>
        public static List<Produkt> Read(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            Common.Dbg("ProduktDal Read 1");

            List<Produkt> vSortList = null;
            DbDal vDb = null;

            try
            {
                vDb = pCtx ?? new DbDal("DbDal");
                // Plain Produkt objects come back instead of proxies; on a passed context this
                // setting stays in force for the rest of that context's life.
                vDb.Configuration.ProxyCreationEnabled = false;

                var vHelpList = vDb.Produkte as IQueryable<Produkt>;

                if (pLastDateRefreshed != null)
                {
                    // The comparison is >=, so a product changed exactly at the last refresh time
                    // is returned again rather than missed.
                    vHelpList = vHelpList.Where(pX => pX.LastDateChanged >= pLastDateRefreshed);
                }

                vSortList = vHelpList.ToList();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null)
                {
                    vDb?.Dispose();
                }
            }

            Common.Dbg("ProduktDal Read 2");
            return vSortList;
        }

        /// <summary>
        /// Runs the synchronous Read on a thread-pool thread; a passed context is then used from
        /// that thread.
        /// </summary>
        public static async Task<List<Produkt>> ReadAsync(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            return await Task.Run(() => Read(pLastDateRefreshed, pCtx));
        }

        /// <summary>
        /// Stamps the product with the current time, then inserts it when no row with its key
        /// exists or copies all its values onto the stored row. Errors are logged and passed on
        /// to the caller.
        /// </summary>
        public static void Update(Produkt pProdukt, DbDal pCtx = null)
        {
            Common.Dbg("ProduktDal Update 1");

            DbDal vDb = null;

            try
            {
                vDb = pCtx ?? new DbDal("DbDal");

                // The stamp is set on the caller's object before saving, so it stays changed in
                // memory even when SaveChanges fails.
                pProdukt.LastDateChanged = DateTime.Now;

                vDb.Produkte.AddOrUpdate(pProdukt);

                vDb.SaveChanges();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
                throw;
            }
            finally
            {
                if (pCtx == null)
                {
                    vDb?.Dispose();
                }
            }

            Common.Dbg("ProduktDal Update 2");
        }

        public static async Task UpdateAsync(Produkt pProdukt, DbDal pCtx = null)
        {
            await Task.Run(() => Update(pProdukt, pCtx));
        }

        public static async Task UpdateAsync(IEnumerable<Produkt> pProdukt, DbDal pCtx = null, params Expression<Func<Produkt, object>>[] pProperties)
        {
            await Task.Run(() => Update(pProdukt, pCtx, pProperties));
        }

        /// <summary>
        /// All products are written with one SaveChanges. With selectors given, each product is
        /// attached and only the named columns plus LastDateChanged go into the UPDATE, so the rows
        /// must already exist and no other instance with the same key may be tracked by the
        /// context. Without selectors each product gets a full AddOrUpdate.
        /// </summary>
        public static void Update(IEnumerable<Produkt> pProdukts, DbDal pCtx = null, params Expression<Func<Produkt, object>>[] pProperties)
        {
            Common.Dbg("ProduktDal Update 1");

            DbDal vDb = null;

            try
            {
                vDb = pCtx ?? new DbDal("DbDal");

                foreach (Produkt vProdukt in pProdukts)
                {
                    vProdukt.LastDateChanged = DateTime.Now;

                    if (pProperties != null && pProperties.Any())
                    {
                        vDb.Produkte.Attach(vProdukt);

                        // LastDateChanged is always marked as modified, so the fresh stamp is
                        // written even when the selector list leaves it out.
                        vDb.Entry(vProdukt).Property(x => x.LastDateChanged).IsModified = true;

                        foreach (var vProperty in pProperties)
                        {
                            // The property name is taken from the selector expression and then
                            // marked as modified by that name on the entry.
                            var vPropertyName = vProperty.GetMemberInfo().Member.Name;

                            vDb.Entry(vProdukt).Property(vPropertyName).IsModified = true;
                        }
                    }
                    else
                    {
                        vDb.Produkte.AddOrUpdate(vProdukt);
                    }
                }

                vDb.SaveChanges();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);

                if (pCtx == null)
                {
                    vDb?.Dispose();
                }
            }

            Common.Dbg("ProduktDal Update 2");
        }

        //Mark as deleted
        public static void Delete(DbDal pCtx, Produkt pProdukt)
        {
            //RecordCount anpassen zurück aber nur bei letzter
            if (pProdukt.Nummer - 1 == AppSettings.Produktnummer)
            {
                // Lowers the number counter only when the product's Nummer is exactly one above
                // it. For example, Nummer 43 with Produktnummer 42 sets the counter to 41. A null
                // Nummer makes the comparison false and leaves the counter unchanged.
                AppSettings.Produktnummer--;
            }

            Common.Dbg("Delete 1");

            // The row stays in the table. Queries elsewhere in this class skip Status 200, for
            // example the counter recount in DeleteAsync and the lookup of existing products
            // during import.
            pProdukt.Status = (int)DokumentStatus.Deleted; //Gelöscht
            // Update saves at once on the caller's context, so every deleted product is its own
            // SaveChanges.
            Update(pProdukt, pCtx);

            Common.Dbg("Delete 2");
        }

        public static async Task DeleteAsync(IEnumerable<Produkt> pProduktList)
        {
            await Task.Run(() =>
            {
                using (DbDal vDb = new DbDal("DbDal"))
                {
                    // Turns off Entity Framework's automatic change scan, which would otherwise
                    // run again on every AddOrUpdate and SaveChanges in the loop below.
                    vDb.Configuration.AutoDetectChangesEnabled = false;
                    foreach (Produkt vProdukt in pProduktList)
                    {
                        Delete(vDb, vProdukt);
                    }

                    vDb.SaveChanges();

                    // Recounts the next number as the highest Nummer among non-deleted products
                    // plus one, replacing whatever Delete did to the counter. With products 1 to 7
                    // left this gives 8; with none left, FirstOrDefault yields null, which becomes
                    // 0 and then 1.
                    AppSettings.Produktnummer = vDb.Produkte.Where(pX => pX.Status != (int)DokumentStatus.Deleted).OrderByDescending(pX => pX.Nummer).Select(y => y.Nummer).FirstOrDefault().GetValueOrDefault() + 1;
                    AppSettings.Save(vDb, true);
                }
            });
        }

        //DANGER: deletes permanently!
        public static async Task DeletePhysicalAsync(IEnumerable<Produkt> pProdukts)
        {
            await Task.Run(() =>
            {
                using (DbDal vDb = new DbDal("DbDal"))
                {
                    // Lazy loading and proxies are turned on so the Anhaenge, Position and
                    // Lieferanten collections of the reloaded product load when touched below.
                    vDb.Configuration.LazyLoadingEnabled = true;
                    vDb.Configuration.ProxyCreationEnabled = true;

                    // The input is materialized once because it is walked three times: for
                    // deletion, for the license-key ids and for the cache cleanup.
                    var vProduktList = pProdukts as IList<Produkt> ?? pProdukts.ToList();
                    foreach (var vProd in vProduktList)
                    {
                        // The product is reloaded by ID into this context, since the passed
                        // objects are not tracked here. IDs with no row are skipped.
                        var vProdFromDb = vDb.Produkte.FirstOrDefault(pX => pX.ID == vProd.ID);
                        // The attachments are copied to a list before the collection is cleared,
                        // because Clear empties the navigation and the copy is still needed to
                        // remove the attachment entities themselves.
                        var vAnhaenge = vProdFromDb?.Anhaenge.ToList();

                        if (vProdFromDb != null)
                        {
                            // Relations to positions, suppliers and attachments are broken on the
                            // Entity Framework side before the product itself is marked for
                            // removal.
                            vProdFromDb.Position.Clear();
                            vProdFromDb.Lieferanten.Clear();
                            vProdFromDb.Anhaenge.Clear();

                            vDb.Anhaenge.RemoveRange(vAnhaenge);

                            vDb.Produkte.Remove(vProdFromDb);
                        }
                    }


                    //Löschen auch license keys die mit den Produkten verknüpft sind
                    Common.Dbg("Start delete connected license keys");
                    var vProdIds = vProduktList.Select(pX => pX.ID).ToList();

                    // Connected license keys are looked up in the in-memory AppData list, not in
                    // the database, and only those whose ProduktID is one of the deleted IDs are
                    // removed.
                    List<LicenseKey> vLicenseKeyList = AppData.LicenseKeyList.GetAll().Where(pX => pX.ProduktID != null && vProdIds.Contains(pX.ProduktID.Value)).ToList();

                    if (vLicenseKeyList.Any())
                        LicenseKeyDal.RemoveBulk(vLicenseKeyList);
                    Common.Dbg("End delete connected license keys");
                    
                    // One SaveChanges commits all product and attachment removals together. The
                    // license keys were already removed through LicenseKeyDal before this point.
                    vDb.SaveChanges();

                    // The cache is cleaned only after the save; if the save throws, the cached
                    // products stay.
                    foreach (var vProdukt in vProduktList)
                    {
                        AppData.ProduktList.Remove(vProdukt.ID);
                    }
                }
            });
        }

        public static async Task DeleteAllProduktsAsync()
        {
            await Task.Run(() =>
                {
                    DeleteAllProdukts();
                }
            );
        }

        /// <summary>
        /// Runs the embedded SQL script as one command per line. The script is split only on CRLF
        /// with empty lines dropped, so each statement must fit on one line, and a script using
        /// bare LF endings would be sent as a single command.
        /// </summary>
        public static void DeleteAllProdukts()
        {
            var vCommands = Extensions.ReadAllEmbeddedResource("deleteProduktScript.sql").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            using (var vDb = new DbDal("DbDal"))
            {
                // A timeout of 0 lets each script command run without a time limit.
                vDb.Database.CommandTimeout = 0;

                foreach (var vCommand in vCommands)
                {
                    vDb.Database.ExecuteSqlCommand(vCommand);
                }
            }

            // The cache is emptied and the counter reset, so the next product created gets number
            // 1.
            AppData.ProduktList.Load(new List<Produkt>());

            AppSettings.Produktnummer = 1;
            AppSettings.Save(null, true);
        }

        /// <summary>
        /// Reserves a number by advancing the counter stored in the database, builds a default
        /// product with it, and inserts it. The number is saved before the insert, so a failed
        /// insert still uses it up. Errors are logged and return null.
        /// </summary>
        public static Produkt CreatePhysical()
        {
            Common.Dbg("ProduktDal CreatePhysical 1");

            Produkt vReturn = null;
            var vHighestProdNumber = 1;

            try
            {
                using (var vDb = new DbDal("DbDal"))
                {
                    vHighestProdNumber = GetLatestProdNumberAndIncreaseInDb(true, vDb);

                    vReturn = CreateDefault(vHighestProdNumber);
                    vDb.Produkte.Add(vReturn);

                    vDb.SaveChanges();
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }

            Common.Dbg("ProduktDal CreatePhysical 2");

            return vReturn;
        }

        public static async Task<Produkt> CreatePhysicalAsync()
        {
            return await Task.Run(() => CreatePhysical());
        }

        /// <summary>
        /// Builds an unsaved product from the AppSettings defaults and attaches it to no context.
        /// Its name is made by DalHelpers.MakeName from Produkttext, the number and the current
        /// time.
        /// </summary>
        public static Produkt CreateDefault(int pProduktNumber)
        {
            var vNow = DateTime.Now;

            var vProdukt = new Produkt
            {
                Gesperrt = false,

                Ust = AppSettings.StandardUst,

                Lager = AppSettings.UsesLager,
                Bestand = AppSettings.BestandDefault,
                Minimalbestand = AppSettings.MinimalbestandDefault,
                Maximalbestand = AppSettings.MaximalbestandDefault,

                LastDateChanged = vNow,
                Registerdatum = vNow,
                Nummer = pProduktNumber,
                Name = DalHelpers.MakeName(AppSettings.Produkttext, pProduktNumber, DateTime.Now),
                IstLohn = false
            };

            return vProdukt;
        }

        /// <summary>
        /// Queries without tracking, filters by the predicate, optionally sorts by Nummer in either
        /// direction, and takes at most pRowsTaken rows. Errors are logged and give an empty list.
        /// </summary>
        public static List<Produkt> GetAll(int pRowsTaken, Expression<Func<Produkt, bool>> pRedicate = null, bool pProduktSortDescending = false, bool pNeedOrdering = true)
        {
            Common.Dbg("ProduktDal GetAll 1");

            List<Produkt> vProduktList = new List<Produkt>();

            try
            {
                using (var vDb = new DbDal("DbDal"))
                {
                    IQueryable<Produkt> vProdukts = vDb.Produkte.AsNoTracking().Where(pRedicate);
                    if (pNeedOrdering)
                    {
                        if (pProduktSortDescending)
                        {
                            vProdukts = vProdukts.OrderByDescending(y => y.Nummer);
                        }
                        else
                        {
                            vProdukts = vProdukts.OrderBy(y => y.Nummer);
                        }
                    }

                    // Without ordering, the query does not define which rows Take returns.
                    vProduktList = vProdukts.Take(pRowsTaken).ToList();
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }

            Common.Dbg("ProduktDal GetAll 2");
            return vProduktList;
        }

        /// <summary>
        /// Counts matching rows in the database. An error also gives 0, so 0 does not prove that
        /// there are no matches.
        /// </summary>
        public static int GetCount(Expression<Func<Produkt, bool>> pRedicate = null)
        {
            Common.Dbg("ProduktDal GetCount 1");

            var vProduktCount = 0;

            try
            {
                using (var vDb = new DbDal("DbDal"))
                {
                    vProduktCount = vDb.Produkte.Count(pRedicate);
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }

            Common.Dbg("ProduktDal GetCount 2");
            return vProduktCount;
        }

        /// <summary>
        /// Returns the first match in no defined order, so with several matches any one of them may
        /// come back. It returns null when nothing matches or the query fails.
        /// </summary>
        public static Produkt Get(Expression<Func<Produkt, bool>> pRedicate = null)
        {
            Common.Dbg("ProduktDal Get 1");

            Produkt vProdukt = null;

            try
            {
                using (var vDb = new DbDal("DbDal"))
                {
                    vProdukt = vDb.Produkte.FirstOrDefault(pRedicate);
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }

            Common.Dbg("ProduktDal Get 2");
            return vProdukt;
        }

        /// <summary>
        /// Projects one string column, drops nulls and optionally removes duplicates. A failure
        /// gives null, while no rows give an empty list.
        /// </summary>
        public static List<string> GetColumnValues(Expression<Func<Produkt, string>> pRedicate, bool pNeedDistinct = false)
        {
            Common.Dbg("ProduktDal GetColumnValues 1");

            List<string> vProduktList = null;

            try
            {
                using (var vDb = new DbDal("DbDal"))
                {
                    IQueryable<string> vProdukt = vDb.Produkte.Select(pRedicate).Where(y => y != null);
                    if (pNeedDistinct)
                    {
                        vProdukt = vProdukt.Distinct();
                    }

                    vProduktList = vProdukt.ToList();
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }

            Common.Dbg("ProduktDal GetColumnValues 2");
            return vProduktList;
        }

        public static ProduktListHelper GetProduktLists(int pColumnValuesTaken)
        {
            Common.Dbg("ProduktDal GetProduktLists 1");

            ProduktListHelper vReturn = new ProduktListHelper();

            try
            {
                List<Produkt> vProduktList = new List<Produkt>();

                using (var vDb = new DbDal("DbDal"))
                {
                    // Take comes before Where, so the filter looks only at the first
                    // pColumnValuesTaken rows and can return fewer. Only these ten columns are
                    // read from the database.
                    var vMyProduktList = vDb.Produkte
                        .Take(pColumnValuesTaken)
                        .Where(prod =>
                            prod.Feld1 != null ||
                            prod.Feld2 != null ||
                            prod.Feld3 != null ||
                            prod.Feld4 != null ||
                            prod.Feld5 != null ||
                            prod.Feld6 != null ||
                            prod.Feld7 != null ||
                            prod.Feld8 != null ||
                            prod.Einheit != null ||
                            prod.Kategorie != null
                        )
                        .Select(prod => new
                        {
                            Feld1 = prod.Feld1,
                            Feld2 = prod.Feld2,
                            Feld3 = prod.Feld3,
                            Feld4 = prod.Feld4,
                            Feld5 = prod.Feld5,
                            Feld6 = prod.Feld6,
                            Feld7 = prod.Feld7,
                            Feld8 = prod.Feld8,
                            Einheit = prod.Einheit,
                            Kategorie = prod.Kategorie
                        }).ToList();

                    foreach (var vVmProdukt in vMyProduktList)
                    {
                        // The projected values are wrapped in lightweight Produkt objects carrying
                        // only those ten fields, which is the shape AddProduktListToResultLists
                        // accepts.
                        vProduktList.Add(new Produkt
                        {
                            Feld1 = vVmProdukt.Feld1,
                            Feld2 = vVmProdukt.Feld2,
                            Feld3 = vVmProdukt.Feld3,
                            Feld4 = vVmProdukt.Feld4,
                            Feld5 = vVmProdukt.Feld5,
                            Feld6 = vVmProdukt.Feld6,
                            Feld7 = vVmProdukt.Feld7,
                            Feld8 = vVmProdukt.Feld8,
                            Einheit = vVmProdukt.Einheit,
                            Kategorie = vVmProdukt.Kategorie,
                        });
                    }
                }

                vReturn.AddProduktListToResultLists(vProduktList);

                return vReturn;
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }

            Common.Dbg("ProduktDal GetProduktLists 2");
            return vReturn;
        }

        /// <summary>
        /// Sets each non-null product back to Status 1 and saves it through the shared context,
        /// then reloads the product cache and sets the next product number past the highest active one.
        /// </summary>
        public static async Task RestoreAsync(IEnumerable<Produkt> pProdukts)
        {
            await Task.Run(() =>
            {
                using (DbDal vDb = new DbDal("DbDal"))
                {
                    vDb.Configuration.AutoDetectChangesEnabled = false;

                    foreach (var viewProdukt in pProdukts)
                    {
                        if (viewProdukt != null)
                        {
                            // The caller's object itself is changed, not a copy taken from the
                            // database.
                            viewProdukt.Status = 1;

                            Update(viewProdukt, vDb);
                        }
                    }

                    vDb.SaveChanges();
                }
            });

            // The cache refresh waits until the context above is disposed and the restores are
            // saved.
            await AppData.RefreshAsync(AppData.CacheToRefresh.Produkt);

            var vMaxProduktNummer = AppData.ProduktList.Where(pX => pX.Status != (int)DokumentStatus.Deleted).OrderByDescending(pX => pX.Nummer).FirstOrDefault()?.Nummer;

            AppSettings.Produktnummer = vMaxProduktNummer.GetValueOrDefault() + 1;
            AppSettings.Save(null, true);
        }

        public static Produkt Copy(Produkt pOriginal)
        {
            Common.Dbg("ProduktDal Copy 1");

            // The copy first gets its own number and row from CreatePhysical in a separate
            // context. Attaching it here lets the name, field and supplier changes be picked up by
            // SaveChanges below.
            var vNewProdukt = CreatePhysical();

            using (var vDb = new DbDal("DbDal"))
            {
                vDb.Produkte.Attach(vNewProdukt);

                // The name is the localized KopieVon text followed by the original name; the
                // number and registration date stay those of the new product.
                vNewProdukt.Name = AppDataSettings.Localization.AppSettings.KopieVon + pOriginal.Name;
                CopyFields(pOriginal, vNewProdukt);

                if (pOriginal.AnhaengeList != null)
                {
                    foreach (var vAnhang in pOriginal.AnhaengeList)
                    {
                        // Attachments are added through AnhangDal for every entry in the
                        // original's AnhaengeList; a null list adds none.
                        AnhangDal.AddAnhang(vNewProdukt, vAnhang);
                    }
                }

                //To populate Lieferanten
                var vProdukt = vDb.Produkte.Find(pOriginal.ID);

                // The original is found and its suppliers loaded explicitly in this context, so
                // the same supplier entities can be added to the copy and their links saved.
                vDb.Entry(vProdukt).Collection(x => x.Lieferanten).Load();

                foreach (var vKunde in vProdukt.Lieferanten)
                {
                    vNewProdukt.Lieferanten?.Add(vKunde);
                }

                vDb.SaveChanges();
            }

            Common.Dbg("ProduktDal Copy 2");
            return vNewProdukt;
        }

        /// <summary>
        /// Copies the value fields, Status included, so copying a soft-deleted product gives a copy
        /// with Status 200 as well. ID, Nummer, Name, Registerdatum, LastDateChanged and the
        /// navigation collections are not copied.
        /// </summary>
        internal static void CopyFields(Produkt pFrom, Produkt pTo)
        {
            pTo.Kategorie = pFrom.Kategorie;
            pTo.Gruppe = pFrom.Gruppe;
            pTo.Einheit = pFrom.Einheit;
            pTo.Nettopreis = pFrom.Nettopreis;
            pTo.Ust = pFrom.Ust;
            pTo.Barcode = pFrom.Barcode;
            pTo.Kommentar = pFrom.Kommentar;

            pTo.Beschreibung = pFrom.Beschreibung;

            //Lager
            pTo.Lager = pFrom.Lager;
            pTo.Bestand = pFrom.Bestand;
            pTo.Minimalbestand = pFrom.Minimalbestand;
            pTo.Maximalbestand = pFrom.Maximalbestand;

            pTo.Minimalpreis = pFrom.Minimalpreis;
            pTo.Maximalpreis = pFrom.Maximalpreis;

            pTo.Maximalerrabatt = pFrom.Maximalerrabatt;
            pTo.Einkaufspreis = pFrom.Einkaufspreis;

            pTo.Bild = pFrom.Bild;

            pTo.Artikelnummer = pFrom.Artikelnummer;
            pTo.Anhang = pFrom.Anhang;
            pTo.StueckListe = pFrom.StueckListe;
            pTo.RtfText = pFrom.RtfText;
            pTo.Gesperrt = pFrom.Gesperrt;

            //Staffelpreise
            pTo.Staffelpreise = pFrom.Staffelpreise;
            pTo.Status = pFrom.Status;
            pTo.ASIN = pFrom.ASIN;
            pTo.Preiseinheit = pFrom.Preiseinheit;
            pTo.IstLohn = pFrom.IstLohn;

            CopyProdFreeFields(pFrom, pTo);
            CopyZfFields(pFrom, pTo);

        }

        /// <summary>
        /// Called only from CopyFields, for the Zf text, date and number fields.
        /// </summary>
        private static void CopyZfFields(Produkt pFrom, Produkt pTo)
        {
            pTo.ZfFeld1 = pFrom.ZfFeld1;
            pTo.ZfFeld2 = pFrom.ZfFeld2;
            pTo.ZfFeld3 = pFrom.ZfFeld3;
            pTo.ZfFeld4 = pFrom.ZfFeld4;
            pTo.ZfFeld5 = pFrom.ZfFeld5;
            pTo.ZfFeld6 = pFrom.ZfFeld6;
            pTo.ZfFeld7 = pFrom.ZfFeld7;
            pTo.ZfFeld8 = pFrom.ZfFeld8;
            pTo.ZfFeld9 = pFrom.ZfFeld9;
            pTo.ZfFeld10 = pFrom.ZfFeld10;
            pTo.ZfDatum1 = pFrom.ZfDatum1;
            pTo.ZfDatum2 = pFrom.ZfDatum2;
            pTo.ZfDatum3 = pFrom.ZfDatum3;
            pTo.ZfZahl1 = pFrom.ZfZahl1;
            pTo.ZfZahl2 = pFrom.ZfZahl2;
            pTo.ZfZahl3 = pFrom.ZfZahl3;
        }

        /// <summary>
        /// Called only from CopyFields, for the free text, number and date fields.
        /// </summary>
        private static void CopyProdFreeFields(Produkt pFrom, Produkt pTo)
        {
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
        }

        public static async Task<Produkt> CopyAsync(Produkt pProduktFrom)
        {
            return await Task.Run(() => Copy(pProduktFrom));
        }

        /// <summary>
        /// Loads the product's suppliers eagerly with Include and returns them as a list. An
        /// unknown product ID gives an empty list.
        /// </summary>
        public static List<Kunde> LoadProduktKunden(Produkt pProdukt)
        {
            Common.Dbg("ProduktDal LoadProduktKunden 1");

            List<Kunde> vKundenList = new List<Kunde>();

            using (var vDb = new DbDal("DbDal"))
            {
                var vProdukt = vDb.Produkte
                    .Include("Lieferanten")
                    .FirstOrDefault(pX => pX.ID == pProdukt.ID);

                if (vProdukt?.Lieferanten != null)
                {
                    vKundenList = vProdukt.Lieferanten.ToList();
                }
            }

            return vKundenList;
        }

        #endregion CRUD

        #region DOUBLE

        /// <summary>
        /// Wipes the whole catalogue through the SQL script, including the cache and counter reset,
        /// before an import that replaces everything.
        /// </summary>
        public static void RemoveOldValues()
        {
            DeleteAllProdukts();
        }

        /// <summary>
        /// Runs on a BackgroundWorker. With pUpdateOld, rows whose number column matches a
        /// non-deleted product update that product in place, saved in batches. All other rows
        /// become new products with fresh numbers and are bulk-inserted at the end. pIgnoreErrors
        /// turns an unparsable number into a new product instead of an exception.
        /// </summary>
        public static void CreateAndUpdateProdukts(DoWorkEventArgs pE, DataTable pData, BackgroundWorker pWorker, bool pUpdateOld, List<ImportFieldsMappingItem> pMappingList, bool pIgnoreErrors, bool? pOverwriteWithEmptyValues)
        {
            var vNewProdukts = new List<Produkt>();
            bool vAddToDataContext = false;

            // Settings are reloaded before AppSettings.Produktnummer and CommitRowCount are read
            // below.
            AppData.ReloadEinstellungen(false);

            // The mapping named Nummer tells which source column holds the product number; its
            // Field is the column assigned to it, used to index each row.
            var vNummerMappingItem = pMappingList.FirstOrDefault(pX => pX.Name == "Nummer" && !string.IsNullOrEmpty(pX.Field));
            var vPreisMappingItem = pMappingList.FirstOrDefault(pX => pX.Name == "Nettopreis" && !string.IsNullOrEmpty(pX.Field));

            HashSet<int?> vNummers = new HashSet<int?>();

            // The shared counters and worker are reset before any row is read, because the
            // bulk-copy callbacks read them later.
            _bulkImportedRowCount = 0;
            _importedRowCount = 0;
            _totalRowCount = pData.Rows.Count;
            Worker = pWorker;

            // This first pass collects only the numbers that appear in the file, so later only
            // those products need to be matched.
            if (pUpdateOld && vNummerMappingItem != null)
            {
                foreach (DataRow vRow in pData.Rows)
                {
                    string vField = vNummerMappingItem.Field;
                    var vNummerObject = vRow[vField];

                    //leere Nummer, wird neu eingetragen
                    if (vNummerObject != DBNull.Value && vNummerObject.ToNullString() != string.Empty && int.TryParse(vNummerObject.ToNullString(), out var vNummer))
                    {
                        // TryParse on the text has already ensured an integer; a cell such as 17.5
                        // fails there and is skipped, while "17" is converted to 17.
                        vNummer = Convert.ToInt32(vNummerObject);
                        vNummers.Add(vNummer);
                    }
                }
            }

            using (var vDb = new DbDal("DbDal"))
            {
                Dictionary<int?, Produkt> vExistingProdukts = new Dictionary<int?, Produkt>();

                if (pUpdateOld)
                {
                    // All non-deleted products are loaded, and the filtering by the collected
                    // numbers then happens in memory. Where a number occurs twice, the first
                    // product found is kept.
                    foreach (var vProduktFromDb in vDb.Produkte
                        .Where(pX => pX.Status != (int)DokumentStatus.Deleted)
                        .ToList()
                        .Where(pX => vNummers.Contains(pX.Nummer))
                        .ToList())
                    {
                        if (!vExistingProdukts.ContainsKey(vProduktFromDb.Nummer))
                        {
                            vExistingProdukts.Add(vProduktFromDb.Nummer, vProduktFromDb);
                        }
                    }
                }

                //Neue raus filtern und eigendlichen Import (dauert am längsten)
                foreach (DataRow vRow in pData.Rows)
                {
                    if (pWorker.CancellationPending)
                    {
                        // On cancel the method returns before the bulk insert and the settings
                        // save. New rows collected so far are not written, and the counter
                        // advanced in memory is not saved, while batches already saved stay.
                        pWorker.ReportProgress(0, new ImportExportStatus(0, 0, AppDataSettings.Localization.AppSettings.AbbruchDurchBenutzer2));
                        pE.Cancel = true;
                        return;
                    }

                    Produkt vExistingProdukt = null;

                    if (pUpdateOld && vNummerMappingItem != null && vRow[vNummerMappingItem.Field] != DBNull.Value &&
                        vRow[vNummerMappingItem.Field].ToNullString() != string.Empty)
                    {
                        var vNummerString = vRow[vNummerMappingItem.Field].ToNullString();

                        //Nummer muss gesetzt sein
                        if (int.TryParse(vNummerString, out var vNummer))
                        {
                            vNummer = Convert.ToInt32(vRow[vNummerMappingItem.Field]);
                            // With no match, vExistingProdukt stays null and the row becomes a new
                            // product below.
                            vExistingProdukts.TryGetValue(vNummer, out vExistingProdukt);
                        }
                        else
                        {
                            if (!pIgnoreErrors)
                            {
                                // Only without pIgnoreErrors does bad number text abort the
                                // import; otherwise the row falls through as a new product.
                                throw new Exception(string.Format(AppDataSettings.Localization.AppSettings.DerText0KannNichtInEineNummerKonvertiertWerden, vNummerString));
                            }
                        }
                    }

                    //neu
                    if (vExistingProdukt == null)
                    {
                        var vNewProduktNummer = AppSettings.Produktnummer; // numeric wird jedes import eins dazu gezählt
                        // The counter advances in memory for every new row and is saved once at
                        // the end. For example, starting at 100, three new rows get 100, 101 and
                        // 102 and leave the counter at 103.
                        AppSettings.Produktnummer = vNewProduktNummer + 1;

                        vExistingProdukt = CreateDefault(vNewProduktNummer);
                        vAddToDataContext = true;
                    }

                    // The number is kept across SetProperties and written back, so a mapped Nummer
                    // column can never renumber a product.
                    var vSave = vExistingProdukt?.Nummer;

                    //Excelfelder mappen
                    SetProperties(pMappingList, pIgnoreErrors, vRow, vExistingProdukt, pOverwriteWithEmptyValues);

                    vExistingProdukt.Nummer = vSave;

                    if (AppSettings.PreiseSindBrutto && vPreisMappingItem != null && !string.IsNullOrWhiteSpace(vRow[vPreisMappingItem.Field].ToNullString()))
                    {
                        // Only a price taken from this row is gross; a stored net price is kept.
                        // Gross prices become net by dividing by 1 + Ust, so Ust must be a
                        // fraction: 119 with Ust 0.19 gives 100. A null Ust makes the divisor
                        // null, and ?? falls back to 1.
                        vExistingProdukt.Nettopreis /= ((decimal)1 + vExistingProdukt.Ust) ?? (decimal)1;
                    }

                    _importedRowCount++;

                    //spezial BulkInsert - Auslagern für PhysikalischeDB
                    if (vAddToDataContext)
                    {
                        vNewProdukts.Add(vExistingProdukt);
                        vAddToDataContext = false;
                        // New rows undo the increment above, so _importedRowCount counts updated
                        // rows only.
                        _importedRowCount--;
                    }

                    // Progress is reported and changes are saved every CommitRowCount updated
                    // rows, and again once updated plus collected new rows reach the table's row
                    // count, which is the last row.
                    if (_importedRowCount % AppSettings.CommitRowCount == 0 || (_importedRowCount + vNewProdukts.Count) == pData.Rows.Count)
                    {
                        string vText = string.Format(AppDataSettings.Localization.AppSettings.EsWurden0Von1DatensätzenImportiert, _importedRowCount, _totalRowCount);

                        pWorker.ReportProgress(0, new ImportExportStatus(_importedRowCount, _totalRowCount, vText));

                        // This saves only changes to tracked existing products; new products are
                        // not in the context and are written by the bulk copy.
                        vDb.SaveChanges();
                    }
                }
            }

            //spezial BulkInsert - Auslagern für PhysikalischeDB
            if (vNewProdukts.Any())
            {
                var vNewProdukteTable = new DataTable();
                // The columns of the DataTable mirror Produkt's scalar properties, so the bulk
                // copy can map them to the Produkte columns by name.
                FillDataTable(vNewProdukteTable, vNewProdukts);

                BulkInsertProdukte(vNewProdukteTable, pWorker, OnSqlToCeRowsCopied, OnSqlRowsCopied);
            }


            // Saves the number counter as advanced by the new rows.
            AppSettings.Save(null, true);

            // The final figure adds updated rows to rows written by the bulk copy; the latter is 0
            // when the copy failed.
            int vImportRowCount = _importedRowCount + _bulkImportedRowCount;
            string vTextAfter = string.Format(AppDataSettings.Localization.AppSettings.EsWurden0Von1DatensätzenImportiert, vImportRowCount, _totalRowCount);
            PrintMessage(pWorker, vImportRowCount, _totalRowCount, vTextAfter);
        }

        /// <summary>
        /// Picks the SQL Server Compact or the SQL Server bulk copy from DbHelpers.RunSqlCompact.
        /// Columns are mapped by identical names, so every DataTable column must exist in Produkte.
        /// Failures set the count to 0 and are reported as worker text, or passed on when no worker
        /// is given.
        /// </summary>
        public static void BulkInsertProdukte(DataTable pTable, BackgroundWorker pWorker = null, EventHandler<SqlCeRowsCopiedEventArgs> pHandler = null, SqlRowsCopiedEventHandler pOnSqlRowsCopied = null)
        {
            if (DbHelpers.RunSqlCompact)
            {
                using (DbDal vDb = new DbDal("DbDal"))
                {
                    using (var vBulkInsert = new SqlCeBulkCopy(vDb.Database.Connection.ConnectionString))
                    {
                        vBulkInsert.DestinationTableName = "Produkte";
                        foreach (DataColumn vCol in pTable.Columns)
                        {
                            SqlCeBulkCopyColumnMapping vMapping = new SqlCeBulkCopyColumnMapping(vCol.ColumnName, vCol.ColumnName);
                            vBulkInsert.ColumnMappings.Add(vMapping);
                        }

                        if (pHandler != null)
                        {
                            vBulkInsert.RowsCopied += pHandler;
                            // With NotifyAfter set to 1, the handler runs after every copied row.
                            vBulkInsert.NotifyAfter = 1;
                        }

                        try
                        {
                            vBulkInsert.WriteToServer(pTable);
                            // After success, the full row count replaces the last running value
                            // the callback left.
                            _bulkImportedRowCount = pTable.Rows.Count;
                        }
                        catch (Exception vEx)
                        {
                            _bulkImportedRowCount = 0;
                            if (pWorker == null) throw;
                            pWorker.ReportProgress(0, new ImportExportStatus { Text = vEx.Message });
                        }
                    }
                }
            }
            else
            {
                using (DbDal vDb = new DbDal("DbDal"))
                {
                    var vConnectionString = vDb.Database.Connection.ConnectionString;
                    // Both replacements are exact, case-sensitive text matches and change nothing
                    // if the connection string words the settings differently.
                    vConnectionString = vConnectionString.Replace("connection timeout=15;", "connection timeout=60;");
                    vConnectionString = vConnectionString.Replace("MultipleActiveResultSets=True", "MultipleActiveResultSets=False");

                    using (var vBulkInsert = new SqlBulkCopy(vConnectionString))
                    {
                        vBulkInsert.DestinationTableName = "Produkte";
                        vBulkInsert.BatchSize = 1000;

                        foreach (DataColumn vCol in pTable.Columns)
                        {
                            SqlBulkCopyColumnMapping vMapping = new SqlBulkCopyColumnMapping(vCol.ColumnName, vCol.ColumnName);
                            vBulkInsert.ColumnMappings.Add(vMapping);
                        }

                        if (pHandler != null)
                        {
                            vBulkInsert.SqlRowsCopied += pOnSqlRowsCopied;
                            // Progress is raised after every 100 copied rows.
                            vBulkInsert.NotifyAfter = 100;
                        }

                        try
                        {
                            vBulkInsert.WriteToServer(pTable);
                            _bulkImportedRowCount = pTable.Rows.Count;
                        }
                        catch (Exception vEx)
                        {
                            _bulkImportedRowCount = 0;
                            if (pWorker == null) throw;
                            pWorker.ReportProgress(0, new ImportExportStatus { Text = vEx.Message });
                        }
                    }
                }
            }


        }

        private static void PrintMessage(BackgroundWorker pWorker, int vImportRowCount, int vTotalRowCount, string pMessage)
        {
            pWorker.ReportProgress(0, new ImportExportStatus(vImportRowCount, vTotalRowCount, pMessage));
        }

        /// <summary>
        /// For each mapping with a source column and a non-DBNull cell, the value is applied to the
        /// property named by the mapping through SetPropertyWert. Cells recognized as RTF are
        /// converted to plain text first.
        /// </summary>
        private static void SetProperties(List<ImportFieldsMappingItem> pMappingList, bool pIgnoreErrors, DataRow pRow, Produkt pProdukt, bool? pOverwriteWithEmptyValues)
        {
            foreach (var vMappingItem in pMappingList)
            {
                if (!string.IsNullOrEmpty(vMappingItem.Field) && pRow[vMappingItem.Field] != DBNull.Value)
                {
                    string vFieldString = pRow[vMappingItem.Field].ToString();
                    if (RtfHelpers.IsRtfText(vFieldString))
                    {
                        pProdukt.SetPropertyWert(vMappingItem.Name, RtfHelpers.GetPlainTextFromRtf(vFieldString), pIgnoreErrors, pOverwriteWithEmptyValues);
                    }
                    else
                    {
                        pProdukt.SetPropertyWert(vMappingItem.Name, pRow[vMappingItem.Field], pIgnoreErrors, pOverwriteWithEmptyValues);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a column for each public value-type or string property except the computed ones,
        /// then fills the rows using the same filter and property order, so values line up with
        /// columns by position.
        /// </summary>
        private static void FillDataTable(DataTable pDatatable, List<Produkt> pNewProdukts)
        {
            string[] vCalculatedProperties = { "Bezeichnung", "Bruttopreis", "Preis" };

            IEnumerable<PropertyInfo> vProps = typeof(Produkt).GetProperties().Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string));
            PropertyInfo[] vProps2 = vProps as PropertyInfo[] ?? vProps.ToArray();

            foreach (PropertyInfo vProp in vProps2)
            {
                if (!vCalculatedProperties.Contains(vProp.Name))
                {
                    Type colType = vProp.PropertyType;
                    if (colType.IsGenericType && colType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        // Nullable<T> is unwrapped because DataColumn does not accept a Nullable
                        // type; nulls are stored as DBNull instead.
                        colType = colType.GetGenericArguments()[0];
                    }

                    pDatatable.Columns.Add(new DataColumn(vProp.Name, colType));
                }
            }

            foreach (var itemProdukt in pNewProdukts)
            {
                // Name is shortened with Truncate(850) on the product itself before it is copied
                // into the row.
                itemProdukt.Name = itemProdukt.Name.Truncate(850);

                var newRow = new List<object>();
                foreach (var colPropertyInfo in vProps2)
                {
                    if (!vCalculatedProperties.Contains(colPropertyInfo.Name))
                    {
                        newRow.Add(colPropertyInfo.GetValue(itemProdukt, null) ?? DBNull.Value);
                    }
                }

                pDatatable.Rows.Add(newRow.ToArray());
            }
        }

        private static void OnSqlToCeRowsCopied(object sender, SqlCeRowsCopiedEventArgs e)
        {
            // Converts the long row count of the Compact event arguments into the shared int
            // notifier.
            NotifyRowsCopied((int)e.RowsCopied);
        }

        private static void OnSqlRowsCopied(object sender, SqlRowsCopiedEventArgs e)
        {
            // Converts the long row count of the SQL Server event arguments into the same shared
            // notifier.
            NotifyRowsCopied((int)e.RowsCopied);
        }

        /// <summary>
        /// The running total is updated rows plus rows copied so far. For example, 200 updated and
        /// 300 copied give "500 of" the total. The static Worker is used because the event handlers
        /// carry no worker.
        /// </summary>
        private static void NotifyRowsCopied(int vNoOfRowsCopied)
        {
            int vImportRowCount = _importedRowCount + vNoOfRowsCopied;
            _bulkImportedRowCount = vNoOfRowsCopied;

            string vText = string.Format(AppDataSettings.Localization.AppSettings._0Von1ProdukteWurdenImportiert, vImportRowCount, _totalRowCount);
            PrintMessage(Worker, vImportRowCount, _totalRowCount, vText);
        }

        #endregion DOUBLE

        /// <summary>
        /// Reads the newest Einstellung named Produktnummer, returns its value as the number to
        /// use, and optionally stores value + 1; for example, a stored "42" returns 42 and stores
        /// "43". When no row exists it returns 1 and creates the row with "2". A non-numeric value
        /// fails in int.Parse and is logged; a pure read then gives 1, an increasing call passes
        /// the error on.
        /// </summary>
        public static int GetLatestProdNumberAndIncreaseInDb(bool pIncreaseInDb = true, DbDal pCtx = null)
        {
            //das erste mal (beim erstellen des ersten produktes) gibt NULL, gibt 1 zurück
            DbDal vDb = pCtx ?? new DbDal("DbDal");
            var vHighestProduktNumber = 1;

            try
            {
                var vEinstellung = vDb.Einstellungen.Where(x => x.Name == "Produktnummer").OrderByDescending(y => y.LastDateChanged).FirstOrDefault();
                if (vEinstellung != null)
                {
                    vHighestProduktNumber = int.Parse(vEinstellung.Value);

                    if (pIncreaseInDb)
                    {
                        vEinstellung.Value = (vHighestProduktNumber + 1).ToString();
                        vEinstellung.LastDateChanged = DateTime.Now;

                        vDb.SaveChanges();
                    }
                }
                else
                {
                    if (pIncreaseInDb)
                    {
                        vDb.Einstellungen.Add(new Einstellung { Value = "2", LastDateChanged = DateTime.Now, Name = "Produktnummer" });

                        vDb.SaveChanges();
                    }
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
                if (pIncreaseInDb) throw;
            }
            finally
            {
                if (pCtx == null)
                {
                    vDb?.Dispose();
                }
            }

            if (pIncreaseInDb)
            {
                // After a write, AppData re-reads the changed setting.
                AppData.ReadChangedEinstellung(null, false);
            }

            return vHighestProduktNumber;
        }

        /// <summary>
        /// Builds the dictionary of known keys once, maps every shop product to new products, then
        /// bulk-inserts them all at once without progress callbacks. When nothing is new, neither
        /// the settings nor the cache are touched and no message is reported.
        /// </summary>
        public static void ImportProductsFromWooCommerce(List<KeyValuePair<Product, List<Variation>>> pProducts, IProgress<string> pProgress)
        {
            List<Produkt> vNewProdukts = new List<Produkt>();
            Dictionary<string, Produkt> vExistingProducts = GetProductDictCacheWoocommerce();

            //nur neue Produkte importieren
            foreach (var vProduct in pProducts)
            {
                List<Produkt> vNewProduktsFromWoo = MapProduktFromWooCommerce(vProduct.Key, vProduct.Value, vExistingProducts);

                vNewProdukts.AddRange(vNewProduktsFromWoo);
            }

            if (vNewProdukts.Count > 0)
            {
                //BulkInsert
                DataTable vProduktTable = vNewProdukts.ToDataTable("Produkte");
                BulkInsertProdukte(vProduktTable);

                AppSettings.Save(null, true);
                //Required
                AppData.ReadChangedProdukt(null, false);

                pProgress.Report(vNewProdukts.Count.ToString() + " Produkte wurden erfolgreich importiert!");
            }
        }

        private static List<Produkt> MapProduktFromWooCommerce(Product pProduct, List<Variation> pVariations, Dictionary<string, Produkt> pExistingProducts)
        {
            List<Produkt> vNewProdukts = new List<Produkt>();

            // A product with variations yields one Produkt per variation; otherwise the product
            // yields one Produkt.
            if (pVariations.Count > 0)
            {
                foreach (var vVariation in pVariations)
                {
                    int vNewProduktNummer = AppSettings.Produktnummer;
                    AppSettings.Produktnummer = vNewProduktNummer + 1;

                    Produkt vNewProdukt = CreateDefault(vNewProduktNummer);
                    SetCommonProperties(vNewProdukt, pProduct);
                    vNewProdukt.Datum1 = vVariation.date_modified;

                    // Zahl4 keeps the parent id and Zahl5 the variation id. Feld8 joins both into
                    // the key used for duplicate detection, for example product 15 with variation
                    // 42 gives "15 - 42".
                    vNewProdukt.Zahl4 = pProduct.id != null ? (decimal?)pProduct.id.Value : null;
                    vNewProdukt.Zahl5 = vVariation.id != null ? (decimal?)vVariation.id.Value : null;
                    //Id mit aufnehmen, damit exportiert werden kann
                    vNewProdukt.Feld8 = pProduct.id + " - " + vVariation.id;

                    // The variation's price replaces the parent price set in SetCommonProperties.
                    vNewProdukt.Nettopreis = vVariation.price;

                    vNewProdukt.Barcode = vVariation.sku;

                    //Artikelnummer der Variation wird in das Feld 'ASIN' auf der Position geschrieben
                    if (!string.IsNullOrWhiteSpace(vVariation.sku) && vVariation.sku != vNewProdukt.Artikelnummer)
                    {
                        // The variation's sku becomes the article number when it is not blank and
                        // differs from the parent's; for example, parent "TS" and variation
                        // "TS-RED" give "TS-RED". Otherwise the sku goes to ASIN.
                        vNewProdukt.Artikelnummer = vVariation.sku;
                    }
                    else
                    {
                        vNewProdukt.ASIN = vVariation.sku;
                    }

                    //Die Eigenschaften der Variation werden in die Beschreibung und in den Namen geschrieben
                    vNewProdukt.Beschreibung = "";

                    var vAttributes = vVariation.attributes;
                    if (vAttributes != null && vAttributes.Count > 0)
                    {
                        foreach (var vAttribute in vAttributes)
                        {
                            //In der Beschreibung jede einzelne Eigenschaft (Attribut);
                            string vVariationsProperty = vAttribute.name + ": " + vAttribute.option;
                            // Each attribute adds a "name: option" line and extends the name;
                            // Color Black and Size L turn "Shirt" into "Shirt - Black - L".
                            vNewProdukt.Beschreibung = vNewProdukt.Beschreibung + vVariationsProperty + Environment.NewLine;

                            //Die Eigenschaft in den Namen: z.B. - Black
                            vNewProdukt.Name = vNewProdukt.Name + " - " + vAttribute.option;
                        }

                        if (!string.IsNullOrWhiteSpace(vNewProdukt.Beschreibung))
                        {
                            // TrimEnd removes every trailing CR and LF character, dropping the
                            // newline after the last attribute.
                            vNewProdukt.Beschreibung = vNewProdukt.Beschreibung.TrimEnd("\r\n".ToCharArray());
                        }
                    }

                    if (!string.IsNullOrEmpty(vNewProdukt.Beschreibung))
                    {
                        // A non-empty description ends with one newline, so the metadata lines
                        // below start on a new line.
                        vNewProdukt.Beschreibung += Environment.NewLine;
                    }

                    // Only when the user setting is on are the metadata lines, then the variation
                    // description and then the parent description appended, each on a new line;
                    // the two descriptions are appended unchanged.
                    if (UserSettings.WooCommerceImportMetadata)
                    {
                        var vMetadata = vVariation.meta_data;
                        if (vMetadata != null && vMetadata.Count > 0)
                        {
                            foreach (var vMetaData in vMetadata)
                            {
                                //In der Beschreibung jede einzelne Eigenschaft (Attribut);
                                string vVariationsProperty = vMetaData.key + ": " + vMetaData.value;
                                vNewProdukt.Beschreibung = vNewProdukt.Beschreibung + vVariationsProperty + Environment.NewLine;
                            }

                            if (!string.IsNullOrWhiteSpace(vNewProdukt.Beschreibung))
                            {
                                vNewProdukt.Beschreibung = vNewProdukt.Beschreibung.TrimEnd("\r\n".ToCharArray());
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(vVariation.description))
                        {
                            vNewProdukt.Beschreibung = vNewProdukt.Beschreibung + Environment.NewLine + vVariation.description;
                        }

                        if (!string.IsNullOrWhiteSpace(pProduct.description))
                        {
                            vNewProdukt.Beschreibung = vNewProdukt.Beschreibung + Environment.NewLine + pProduct.description;
                        }
                    }

                    AddNewProductsIfNotExists(pExistingProducts, vNewProdukts, vNewProdukt);
                }
            }
            else
            {
                int vNewProduktNummer = AppSettings.Produktnummer;
                AppSettings.Produktnummer = vNewProduktNummer + 1;

                Produkt vNewProdukt = CreateDefault(vNewProduktNummer);
                SetCommonProperties(vNewProdukt, pProduct);

                // For a simple product Zahl5 holds the product id, Zahl4 stays empty, and Feld8 is
                // the bare id text.
                vNewProdukt.Zahl5 = pProduct.id != null ? (decimal?)pProduct.id.Value : null;
                vNewProdukt.Feld8 = pProduct.id.ToString(); //Id mit aufnehmen, damit exportiert werden kann

                AddNewProductsIfNotExists(pExistingProducts, vNewProdukts, vNewProdukt);
            }

            return vNewProdukts;
        }

        /// <summary>
        /// Keeps the product only when neither its Feld8 nor its article number is already a key; a
        /// null dictionary also drops it. A dropped product gives its number back, which works
        /// because every caller reserves the number just before this call.
        /// </summary>
        private static void AddNewProductsIfNotExists(Dictionary<string, Produkt> pExistingProducts, List<Produkt> pNewProdukts, Produkt pProdukt)
        {
            if (pExistingProducts != null && !pExistingProducts.ContainsKey(pProdukt.Feld8) &&
                                              !pExistingProducts.ContainsKey(pProdukt.Artikelnummer))
            {
                pNewProdukts.Add(pProdukt);
            }
            else
            {
                AppSettings.Produktnummer--;
            }
        }

        private static void SetCommonProperties(Produkt pProdukt, Product pProduct)
        {
            // Without a shop creation date the registration date is the current time; Datum1 takes
            // the shop's modification date.
            pProdukt.Registerdatum = pProduct.date_created ?? DateTime.Now;
            pProdukt.Datum1 = pProduct.date_modified;

            try
            {
                pProdukt.Name = HttpUtility.HtmlDecode(pProduct.name);
                pProdukt.Name = Helpers.HtmlToPlainText(pProduct.name);
            }
            catch (Exception)
            {
                // On any conversion error the raw shop name is kept.
                pProdukt.Name = pProduct.name;
            }

            try
            {
                pProdukt.Beschreibung = HttpUtility.HtmlDecode(pProduct.description);
                pProdukt.Beschreibung = Helpers.HtmlToPlainText(pProduct.description);
            }
            catch (Exception)
            {
                pProdukt.Beschreibung = pProduct.description;
            }

            pProdukt.Kategorie = UserSettings.WooCommerceArtikelText;
            // The fixed group WooCommerce is the marker that GetProductDictCacheWoocommerce
            // filters on when later imports look for known products.
            pProdukt.Gruppe = "WooCommerce";

            pProdukt.Nettopreis = pProduct.price;

            pProdukt.Artikelnummer = pProduct.sku;

            // Tax status none or shipping gives 0 VAT; every other status uses the standard rate.
            if (pProduct.tax_status == "none" || pProduct.tax_status == "shipping")
            {
                pProdukt.Ust = 0;
            }
            else
            {
                pProdukt.Ust = AppSettings.StandardUst;
            }
        }

        /// <summary>
        /// One dictionary holds two kinds of keys: the Feld8 ids of WooCommerce-group products and
        /// the article numbers of all products. Feld8 keys are added first, so they win when a key
        /// collides, and on duplicate keys the first product found is kept.
        /// </summary>
        public static Dictionary<string, Produkt> GetProductDictCacheWoocommerce()
        {
            var vExistingProducts = new Dictionary<string, Produkt>();

            var vProduktListWoo = ProduktDataAccess.GetAll(vProdukt => vProdukt.Gruppe == "WooCommerce" && !String.IsNullOrEmpty(vProdukt.Feld8), true, false, null, true);

            foreach (var vProduktWoo in vProduktListWoo)
            {
                if (!vExistingProducts.ContainsKey(vProduktWoo.Feld8))
                {
                    vExistingProducts.Add(vProduktWoo.Feld8, vProduktWoo);
                }
            }

            var vProduktListArtNo = ProduktDataAccess.GetAll(vProdukt => !String.IsNullOrEmpty(vProdukt.Artikelnummer), true, false, null, true);

            foreach (var vProduktArtNo in vProduktListArtNo)
            {
                if (!vExistingProducts.ContainsKey(vProduktArtNo.Artikelnummer))
                {
                    vExistingProducts.Add(vProduktArtNo.Artikelnummer, vProduktArtNo);
                }
            }

            return vExistingProducts;
        }

        /// <summary>
        /// Maps article numbers to products, keeping the first product returned for each number.
        /// </summary>
        public static Dictionary<string, Produkt> GetProductDictCacheByArtikelnummer()
        {
            var vExistingProducts = new Dictionary<string, Produkt>();

            var vProduktListArtNo = ProduktDataAccess.GetAll(vProdukt => !String.IsNullOrEmpty(vProdukt.Artikelnummer), true, false, null, true);

            foreach (var vProduktArtNo in vProduktListArtNo)
            {
                if (!vExistingProducts.ContainsKey(vProduktArtNo.Artikelnummer))
                {
                    vExistingProducts.Add(vProduktArtNo.Artikelnummer, vProduktArtNo);
                }
            }

            return vExistingProducts;
        }

        public static Dictionary<string, Produkt> GetProductDictCacheByName()
        {
            var vExistingProducts = new Dictionary<string, Produkt>();

            // Products are sorted by newest change first, so for duplicate names the most recently
            // changed product is the one kept.
            var vProduktListName = ProduktDataAccess.GetAll(vProdukt => !String.IsNullOrWhiteSpace(vProdukt.Name), true, false, null, true)
                                                        .OrderByDescending(x => x.LastDateChanged)
                                                        .ToList();

            foreach (var vProdukt in vProduktListName)
            {
                var vName = vProdukt.Name;

                if (!vExistingProducts.ContainsKey(vName))
                {
                    vExistingProducts.Add(vName, vProdukt);
                }
            }

            return vExistingProducts;
        }

        public static void Add(Produkt pProdukt, DbDal pCtx = null)
        {
            Add(new List<Produkt> { pProdukt });
        }

        /// <summary>
        /// All products are inserted with one SaveChanges, and numbers and defaults are taken as
        /// given. Errors are logged and not rethrown.
        /// </summary>
        public static void Add(IEnumerable<Produkt> pProdukts, DbDal pCtx = null)
        {
            Common.Dbg("ProduktDAL Add 1");

            DbDal vDb = null;

            try
            {
                vDb = pCtx ?? new DbDal("DbDal");

                vDb.Produkte.AddRange(pProdukts);

                vDb.SaveChanges();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
                if (pCtx == null)
                {
                    vDb?.Dispose();
                }
            }

            Common.Dbg("ProduktDAL Add 2");
        }
        #endregion Produkt
    }
}
