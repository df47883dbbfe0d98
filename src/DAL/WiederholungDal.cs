/*
 * Data access for the recurrence rules of contracts (Wiederholungen): creating, saving and bulk
 * deletion by document, and the step from one billing date to the next by interval type.
 */
using System;
using System.Data.Entity.Migrations;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.DAL
{
    public static class WiederholungDal
    {
        /// <summary>
        /// A new rule, active or not, repeating once a month from today; it is not saved.
        /// </summary>
        public static Wiederholung CreateDefault(bool pIstAktiv)
        {
            return new Wiederholung
            {
                IstAktiv = pIstAktiv,
                Von = DateTime.Now.Date,
                Interval = 1,
                IntervalTyp = WiederholungIntervalTyp.Monat.ToString(),
                LastDateChanged = DateTime.Now
            };
        }

        /// <summary>
        /// Inserts the rule, which then carries its new ID, and adds it to the cache.
        /// </summary>
        public static Wiederholung CreateFrom(Wiederholung pWiederholung)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                pWiederholung.LastDateChanged = DateTime.Now;
                vCtx.Wiederholungen.Add(pWiederholung);
                vCtx.SaveChanges();
            }

            AppData.WiederholungList.Add(pWiederholung);
            return pWiederholung;
        }

        /// <summary>
        /// Inserts or updates the rule by its ID. A failure is only logged.
        /// </summary>
        public static void Update(Wiederholung pWiederholung)
        {
            try
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    pWiederholung.LastDateChanged = DateTime.Now;
                    vCtx.Wiederholungen.AddOrUpdate(pWiederholung);
                    vCtx.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
        }

        /// <summary>
        /// Deletes the rules of the documents in pFormattedDokIds (as DbHelpers.GetIdsFormatted
        /// writes them, e.g. "'1','2'") in the caller's context.
        /// </summary>
        public static void DeleteBulkForDok(string pFormattedDokIds, DbDal pCtx)
        {
            Common.Dbg("Start delete wiederholungen");
            var vIds = pFormattedDokIds.Split(',').Select(pX => (object)int.Parse(pX.Trim(' ', '\''))).ToArray();
            var vParameters = string.Join(",", vIds.Select((pX, pI) => "@p" + pI));
            pCtx.Database.ExecuteSqlCommand($"DELETE [Wiederholungen] WHERE [DokumentID] IN ({vParameters})", vIds);
            Common.Dbg("End delete wiederholungen");
        }

        /// <summary>
        /// Moves pDate on by pCount intervals of pIntervalTyp (a WiederholungIntervalTyp name), each
        /// pInterval units long: 1 interval of 3 Monat from 15 Jan gives 15 Apr.
        /// </summary>
        public static DateTime AddInterval(int pCount, DateTime pDate, string pIntervalTyp, int? pInterval)
        {
            var vSteps = pCount * (pInterval ?? 1);
            switch ((WiederholungIntervalTyp)Enum.Parse(typeof(WiederholungIntervalTyp), pIntervalTyp))
            {
                case WiederholungIntervalTyp.Tag:
                    return pDate.AddDays(vSteps);
                case WiederholungIntervalTyp.Woche:
                    return pDate.AddDays(7 * vSteps);
                case WiederholungIntervalTyp.Quartal:
                    return pDate.AddMonths(3 * vSteps);
                case WiederholungIntervalTyp.Jahr:
                    return pDate.AddYears(vSteps);
                default:
                    return pDate.AddMonths(vSteps);
            }
        }
    }
}
