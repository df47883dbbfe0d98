/*
 * Data access for time entries (Zeiterfassungen): creating, saving, deleting and unlinking entries
 * from document positions that are deleted.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.DAL
{
    public static class ZeiterfassungDal
    {
        /// <summary>
        /// A new entry for the current hour; it is not saved.
        /// </summary>
        public static Zeiterfassung CreateDefault()
        {
            var vVon = DateTime.Now.Date.AddHours(DateTime.Now.Hour);
            return new Zeiterfassung
            {
                Datum = DateTime.Now.Date,
                Von = vVon,
                Bis = vVon.AddHours(1),
                LastDateChanged = DateTime.Now
            };
        }

        /// <summary>
        /// Inserts the entry and returns it with its new ID.
        /// </summary>
        public static Zeiterfassung Create(Zeiterfassung pZeiterfassung)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                pZeiterfassung.LastDateChanged = DateTime.Now;
                vCtx.Zeiterfassungen.Add(pZeiterfassung);
                vCtx.SaveChanges();
            }

            return pZeiterfassung;
        }

        /// <summary>
        /// Inserts or updates the entry by its ID. A failure is logged and passed on to the caller.
        /// </summary>
        public static void Update(Zeiterfassung pZeiterfassung)
        {
            try
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    pZeiterfassung.LastDateChanged = DateTime.Now;
                    vCtx.Zeiterfassungen.AddOrUpdate(pZeiterfassung);
                    vCtx.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
                throw;
            }
        }

        public static async Task UpdateAsync(Zeiterfassung pZeiterfassung)
        {
            await Task.Run(() => Update(pZeiterfassung));
        }

        /// <summary>
        /// Deletes the stored rows of the entries and takes them out of the cache.
        /// </summary>
        public static void DeletePhysically(IEnumerable<Zeiterfassung> pZeiterfassungen)
        {
            var vList = pZeiterfassungen.ToList();
            var vIds = vList.Select(pX => pX.ID).ToList();
            using (var vCtx = new DbDal("DbDal"))
            {
                vCtx.Zeiterfassungen.RemoveRange(vCtx.Zeiterfassungen.Where(pX => vIds.Contains(pX.ID)));
                vCtx.SaveChanges();
            }

            foreach (var vZeiterfassung in vList)
                AppData.ZeiterFassungList.Remove(vZeiterfassung);
        }

        /// <summary>
        /// Clears the position link of the given entries in the caller's context, before their
        /// positions are deleted.
        /// </summary>
        public static void BulkDeletePosAssignments(List<int> pZeiterfassungIds, DbDal pCtx)
        {
            if (!pZeiterfassungIds.Any()) return;

            Common.Dbg("Start update zeiterfassungen");
            var vParameters = new List<object> { DateTime.Now };
            vParameters.AddRange(pZeiterfassungIds.Cast<object>());
            var vIdNames = string.Join(",", pZeiterfassungIds.Select((pX, pI) => "@p" + (pI + 1)));
            pCtx.Database.ExecuteSqlCommand($"UPDATE [Zeiterfassungen] SET [PositionID] = null, [LastDateChanged] = @p0 WHERE [ID] IN ({vIdNames})", vParameters.ToArray());
            Common.Dbg("End update zeiterfassungen");
        }
    }
}
