/*
 * Reads, creates, updates and deletes LicenseKey rows through the Entity Framework context DbDal,
 * and the async variants run the synchronous methods on a thread-pool task. When a caller passes a
 * context, a method uses it and leaves its disposal to the caller; otherwise the method creates
 * its own context and disposes it in finally. Most methods log and swallow failures, so the caller
 * gets null or an unchanged database instead of an exception. Deletions also prune
 * AppData.LicenseKeyList so the cached keys follow the database.
 */
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Windows;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Threading.Tasks;

namespace SelteFen.DAL
{

    public class LicenseKeyDal
    {
        /// <summary>
        /// Returns every key, or only those changed at or after pLastDateRefreshed, for incremental
        /// refreshes. It returns null when the query fails, because the exception is only logged.
        /// </summary>
        public static List<LicenseKey> Read(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            Common.Dbg("LicenseKeyDAL Read 1");
            List<LicenseKey> funcResult = null;
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                // Without proxies the entities come back as plain LicenseKey objects, so the
                // virtual Produkt and Position are not lazily loaded after the context is gone.
                vCtx.Configuration.ProxyCreationEnabled = false;
                IQueryable<LicenseKey> vLicenceKeys = vCtx.LicenseKeys;
                if (pLastDateRefreshed.HasValue)
                {
                    // The >= comparison means a key stamped exactly at the last refresh time is
                    // read again rather than missed.
                    vLicenceKeys = vLicenceKeys.Where(pX => pX.LastDateChanged >= pLastDateRefreshed);
                }

                funcResult = vLicenceKeys.ToList();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                // A context passed in by the caller stays open; only a context created here is
                // disposed.
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("LicenseKeyDAL Read 2");
            return funcResult;
        }
        public static async Task<List<LicenseKey>> ReadAsync(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
             return await Task.Run(() =>

             {
                 return Read(pLastDateRefreshed, pCtx);
            });
        }

        public static void Update(LicenseKey pLicenceKey, DbDal pCtx = null)
        {
            Common.Dbg("LicenseKeyDAL Update 1");
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                // Stamping LastDateChanged here is what lets a later Read with a refresh date pick
                // up this change.
                pLicenceKey.LastDateChanged = DateTime.Now;
                // AddOrUpdate matches on the primary key ID: a key whose ID has no row is
                // inserted, otherwise its values overwrite the existing row.
                vCtx.LicenseKeys.AddOrUpdate(pLicenceKey);
                vCtx.SaveChanges();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("LicenseKeyDAL Update 2");
        }
        public static async Task UpdateAsync(LicenseKey pLicenceKey, DbDal pCtx = null)
        {
             await Task.Run(() =>

             {
                 Update(pLicenceKey,pCtx);
            });
        }
        public static async Task DeletePhysicalAsync(IEnumerable<LicenseKey> pLicenceKeys)
        {
            await Task.Run(() =>

            {
                // The keys are materialized once because they are enumerated twice, once for
                // removal and once for the cache update.
                var vLicenceKeys = pLicenceKeys as IList<LicenseKey> ?? pLicenceKeys.ToList();
                using (var vCtx = new DbDal("DbDal"))
                {
                    vCtx.LicenseKeys.RemoveRange(vLicenceKeys);
                    vCtx.SaveChanges();
                    // The cached list is pruned by ID only after SaveChanges succeeds. This method
                    // has no catch, so a failure surfaces through the returned task.
                    foreach (var vLicenceToDelete in vLicenceKeys)
                        AppData.LicenseKeyList.Remove(vLicenceToDelete.ID);
                }

            });
        }


        /// <summary>
        /// Inserts a fresh default key and saves it, and returns null when anything fails because
        /// the exception is only logged.
        /// </summary>
        public static LicenseKey Create(DbDal pCtx = null)
        {
            Common.Dbg("LicenseKeyDAL Create 1");

            LicenseKey funcResult = null;
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");

                funcResult = CreateDefault();
                vCtx.LicenseKeys.Add(funcResult);
                AppSettings.Save(vCtx, true);
  
                vCtx.SaveChanges();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("LicenseKeyDAL Create 2");

            return funcResult;
        }
        public static async Task<LicenseKey> CreateAsync(DbDal pCtx = null)
        {
            return await Task.Run(() =>
            {
                return Create(pCtx);
            });
        }
        /// <summary>
        /// Only LastDateChanged is set; every other field keeps its type default, so the new key
        /// has no text, product or position.
        /// </summary>
        public static LicenseKey CreateDefault()
        {
            return new LicenseKey()
            {
                LastDateChanged = DateTime.Now
            };
        }

        public static async Task AddBulkAsync(List<LicenseKey> pLicenceKeys, DbDal pCtx = null)
        {
            await Task.Run(() =>
            {
                AddBulk(pLicenceKeys, pCtx);
            });
        }

        /// <summary>
        /// Inserts all keys with one SaveChanges. Unlike UpdateBulk, it leaves LastDateChanged as
        /// each key already carries it.
        /// </summary>
        private static void AddBulk(List<LicenseKey> pLicenceKeys, DbDal pCtx)
        {
            Common.Dbg("LicenseKeyDAL AddBulk 1");
            DbDal vCtx = null;
            try
            {

                vCtx = pCtx ?? new DbDal("DbDal");
                vCtx.LicenseKeys.AddRange(pLicenceKeys);
                vCtx.SaveChanges();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("LicenseKeyDAL AddBulk 2");
        }

        public static void RemoveBulk(List<LicenseKey> pLicenceKeys, DbDal pCtx = null)
        {
            Common.Dbg("LicenseKeyDAL RemoveBulk 1");

            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                foreach (var vLicenceKey in pLicenceKeys)
                {
                    // A stub holding only the ID is marked Deleted, so each row is removed by its
                    // key without being loaded first.
                    var vLK = new LicenseKey() {ID = vLicenceKey.ID};
                    vCtx.Entry(vLK).State = EntityState.Deleted;
                }
                vCtx.SaveChanges();
                // This is reached only when SaveChanges succeeded, so the in-memory list is left
                // untouched if the delete fails.
                foreach (var vLicenceKey in pLicenceKeys)
                {
                    AppData.LicenseKeyList.Remove(vLicenceKey);
                }
                

            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("LicenseKeyDAL RemoveBulk 2");
        }

        /// <summary>
        /// Each key gets its own DateTime.Now stamp before AddOrUpdate, and all changes go out in
        /// one SaveChanges. If that call fails, the error is logged and none of the batch is
        /// written.
        /// </summary>
        public static void UpdateBulk(List<LicenseKey> pLicenceKeys, DbDal pCtx = null)
        {
            Common.Dbg("LicenseKeyDAL UpdateBulk 1");
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                foreach (var vLicenceKey in pLicenceKeys)
                {
                    vLicenceKey.LastDateChanged = DateTime.Now;
                    vCtx.LicenseKeys.AddOrUpdate(vLicenceKey);
                }
                vCtx.SaveChanges();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("LicenseKeyDAL UpdateBulk 2");
        }

        public static async Task RemoveBulkAsync(List<LicenseKey> pLicenceKeys, DbDal pCtx = null)
        {
            await Task.Run(() =>
            {
                RemoveBulk(pLicenceKeys, pCtx);
            });
        }

        /// <summary>
        /// Releases the given keys from their document positions with one raw UPDATE. An empty list
        /// sends nothing, which also avoids an empty IN list. The context is required and there is
        /// no catch, so errors reach the caller.
        /// </summary>
        public static void BulkDeletePosAssignments(List<int> vLicencesToModifyIds, DbDal vCtx)
        {
            if (vLicencesToModifyIds.Any())
            {
                String vLicencesToModifyIdsFormatted = DbHelpers.GetIdsFormatted(vLicencesToModifyIds);

                Common.Dbg("Start update licencekeys");
                // The statement bypasses change tracking: LicenseKey objects already tracked by
                // vCtx or held in memory keep their old PositionID until they are reloaded.
                var vUpdClause = $@"UPDATE [LicenseKeys] SET [PositionID] = null,[LastDateChanged]='{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}'  WHERE [ID] IN ({vLicencesToModifyIdsFormatted})";
                vCtx.Database.ExecuteSqlCommand(vUpdClause);
                Common.Dbg("End update licencekeys");
            }
        }
    }
}
