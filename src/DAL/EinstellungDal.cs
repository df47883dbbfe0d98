/*
 * Reads settings from the database, either all of them or only those changed since a given time.
 * It also deletes nameless settings and all but the newest setting per name, and stores the
 * database version text in AppSettings. Read and ReadAsync use a passed context or create and
 * dispose their own. The cleanup opens its own context and repairs the database file when the
 * error reports corruption.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.DAL
{
    public static class EinstellungDal
    {
        public static List<Einstellung> Read(DateTime? pLastDateRefreshed, DbDal vCtx = null)
        {
            Common.Dbg("EinstellungDal Read 1");

            // If the query throws, the exception is logged and null is returned, so callers must
            // handle null.
            List<Einstellung> xReturnList = null;
            DbDal dbCtx = null;

            try
            {
                dbCtx = vCtx ?? new DbDal();

                var xEinstellungQuery = dbCtx.Einstellungen.AsQueryable();
                // Only rows with LastDateChanged at or after the given time are returned, and rows
                // whose LastDateChanged is null are left out by this comparison.
                if (pLastDateRefreshed.HasValue)
                    xEinstellungQuery = xEinstellungQuery.Where(pX => pX.LastDateChanged >= pLastDateRefreshed);

                xReturnList = xEinstellungQuery.ToList();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                // A context passed in by the caller stays open, and only a context created here is
                // disposed.
                if (vCtx == null)
                    dbCtx?.Dispose();
            }

            Common.Dbg("EinstellungDAL Read 2");
            return xReturnList;
        }

        public static async Task<List<Einstellung>> ReadAsync(DateTime? pLastDateRefreshed, DbDal vCtx = null)
        {
            // Read runs on a thread-pool thread, so a context passed in is used from that thread.
            return await Task.Run(() => Read(pLastDateRefreshed, vCtx));
        }


        public static void DeleteDuplicateEinstellungenKeys()
        {
            try
            {
                using (var vContext = new DbDal())
                {
                    //first delete all duplicate keys except the most recently changed one
                    var xDuplicates2 = vContext.Einstellungen.GroupBy(pX => new { pX.Name })
                        .Where(pG => pG.Count() > 1)
                        .SelectMany(pX => pX.ToList())
                        .OrderBy(pD => pD.Name)
                        .ToList();

                    if (xDuplicates2.Any())
                    {
                        // For each duplicated name, this keeps the row with the latest
                        // LastDateChanged. If dates are equal, the row kept is whichever the query
                        // returns first.
                        var xDuplicates = vContext.Einstellungen.GroupBy((pEinstellung) => pEinstellung.Name)
                            .Where(pGroup => pGroup.Count() > 1)
                            .Select(pGrp =>
                                new
                                {
                                    pGrp.Key,
                                    Item = pGrp.OrderByDescending(pX => pX.LastDateChanged).FirstOrDefault()
                                })
                            .Select(pz => pz.Item).ToList();

                        // Except compares by ID through Einstellung.Equals. For rows "Theme" with
                        // IDs 4, 7 and 9, where 9 is newest, rows 4 and 7 are deleted.
                        var xToBeDeleted = xDuplicates2.Except(xDuplicates).ToList();

                        if (xToBeDeleted.Any())
                        {
                            foreach (var xItem in xToBeDeleted)
                            {
                                vContext.Einstellungen.Remove(xItem);
                            }

                            vContext.SaveChanges();
                        }
                    }

                    //get and delete all settings with null keys
                    var xDel = vContext.Einstellungen.Where(pX => pX.Name == null).ToList();
                    if (xDel.Any())
                    {
                        foreach (var xItem in xDel)
                        {
                            vContext.Einstellungen.Remove(xItem);
                        }

                        vContext.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                var xInner = ex.InnerException;

                // Only a corruption message on the exception or on its SqlCeException inner
                // exception starts a repair. Any other error is rethrown to the caller.
                if ((ex.Message != null && ex.Message.StartsWith("The database file may be corrupted.")) || (xInner != null && xInner.Message != null && xInner is SqlCeException && xInner.Message.StartsWith("The database file may be corrupted.")))
                {
                    DbHelpers.RepairAndVerifyCeDb(DbHelpers.GetEntityConnectionStringConnectionString());
                }
                else
                    throw;
            }
        }

        public static void SetVersionText(string pText, bool pNeedSave = true)
        {
            try
            {
                // The value is written to disk only when pNeedSave is true, and otherwise it stays
                // in memory until a later Save.
                AppSettings.UpdateDBVersion = pText;
                if (pNeedSave)
                    AppSettings.Save();
            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user but not rethrown, so the caller cannot
                // tell whether the save succeeded.
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
    }
}
