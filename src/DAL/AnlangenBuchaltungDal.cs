/*
 * Reads, writes, soft-deletes, restores and removes asset records through DbDal contexts, and
 * keeps the next asset number in AppSettings and in an Einstellungen row. Most methods take an
 * optional context: when none is passed they open and dispose their own, and a passed one is left
 * open for the caller. Soft delete and restore go through Update, which stamps LastDateChanged, so
 * incremental reads pick up those changes. Most database errors are logged and swallowed, so
 * callers get an empty list, a null or silent inaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.DAL;

public static class AnlangenBuchaltungDal
{
    /// <summary>
    /// A null pLastDateRefreshed reads every row. Otherwise only rows changed at or after that time
    /// are read, for incremental refresh. On an exception the list stays empty. Proxy creation is
    /// turned off so plain entity objects come back.
    /// </summary>
    public static List<Anlagenbuchhaltung> Read(DateTime? pLastDateRefreshed, DbDal pCtx = null)
    {
        Common.Dbg("AnlagenbuchhaltungDal Read 1");
        var vList = new List<Anlagenbuchhaltung>();

        DbDal vCtx = null;
        try
        {
            vCtx = pCtx ?? new DbDal("DbDal");

            vCtx.Configuration.ProxyCreationEnabled = false;

            IQueryable<Anlagenbuchhaltung> vQuery = vCtx.Anlagenbuchhaltung;

            if (pLastDateRefreshed.HasValue) vQuery = vQuery.Where(pX => pX.LastDateChanged >= pLastDateRefreshed);

            vList = vQuery.ToList();
        }
        catch (Exception ex)
        {
            Common.LogException(ex);
        }
        finally
        {
            if (pCtx == null) vCtx?.Dispose();
        }

        Common.Dbg("AnlagenbuchhaltungDal Read 2");
        return vList;
    }

    /// <summary>
    /// A passed context is used on a thread-pool thread.
    /// </summary>
    public static async Task<List<Anlagenbuchhaltung>> ReadAsync(DateTime? pLastDateRefreshed, DbDal vCtx = null)
    {
        return await Task.Run(() => Read(pLastDateRefreshed, vCtx));
    }

    /// <summary>
    /// Inserts or updates by primary key and saves at once. LastDateChanged is set first so Read's
    /// date filter returns this row. A failure is only logged.
    /// </summary>
    public static void Update(Anlagenbuchhaltung pAnlagenbuchhaltung, DbDal pCtx = null)
    {
        Common.Dbg("AnlagenbuchhaltungDal Update 1");

        DbDal vCtx = null;
        try
        {
            vCtx = pCtx ?? new DbDal("DbDal");

            pAnlagenbuchhaltung.LastDateChanged = DateTime.Now;

            vCtx.Anlagenbuchhaltung.AddOrUpdate(pAnlagenbuchhaltung);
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

        Common.Dbg("AnlagenbuchhaltungDal Update 2");
    }

    public static async Task UpdateAsync(Anlagenbuchhaltung pAnlagenbuchhaltung)
    {
        await Task.Run(() => Update(pAnlagenbuchhaltung));
    }


    /// <summary>
    /// Sets Status to 200, the value that SetAndSaveNummer leaves out of its count. Each call saves
    /// through Update.
    /// </summary>
    private static void Delete(DbDal pCtx, Anlagenbuchhaltung pAnlagenbuchhaltung)
    {
        if (pAnlagenbuchhaltung.Nummer == AppSettings.Kundennummer) AppSettings.Anlagenbuchhaltungnummer--;
        pAnlagenbuchhaltung.Status = (int)DokumentStatus.Deleted;
        Update(pAnlagenbuchhaltung, pCtx);
    }

    /// <summary>
    /// Uses one shared context for all items. Afterwards the next number is the highest Nummer in
    /// AppData.AnlagenBuchaltungListFilterd plus 1, or 1 when that list is empty: a highest Nummer
    /// of 7 gives 8. Errors outside Update reach the awaiting caller.
    /// </summary>
    public static async Task DeleteAsync(IEnumerable<Anlagenbuchhaltung> pAnlagenbuchhaltungs)
    {
        await Task.Run(() =>
        {
            using var vCtx = new DbDal("DbDal");

            vCtx.Configuration.AutoDetectChangesEnabled = false;


            foreach (var vAnlagenbuchhaltung in pAnlagenbuchhaltungs) Delete(vCtx, vAnlagenbuchhaltung);

            AppSettings.Anlagenbuchhaltungnummer =
                (AppData.AnlagenBuchaltungListFilterd.OrderByDescending(pX => pX.Nummer).FirstOrDefault()?.Nummer ??
                 0) + 1;

            AppSettings.Save(vCtx, true);
            vCtx.SaveChanges();
        });
    }

    /// <summary>
    /// The input is copied to a list because it is walked twice. IDs not found in the database are
    /// skipped. The in-memory list is trimmed only after SaveChanges succeeds, and its Remove
    /// matches by ID through Equals.
    /// </summary>
    public static async Task DeletePhysicalAsync(IEnumerable<Anlagenbuchhaltung> pKundeList)
    {
        await Task.Run(() =>
        {
            using var vCtx = new DbDal("DbDal");

            var vList = pKundeList.ToList();

            foreach (var vAnlagenbuchhaltung in vList)
            {
                var vAnlagenbuchhaltungFound = vCtx.Anlagenbuchhaltung.FirstOrDefault(x => x.ID == vAnlagenbuchhaltung.ID);
                if (vAnlagenbuchhaltungFound != null) vCtx.Anlagenbuchhaltung.Remove(vAnlagenbuchhaltungFound);
            }

            vCtx.SaveChanges();

            foreach (var vAnlagenbuchhaltung in vList)
                AppData.AnlagenBuchaltungList.Remove(vAnlagenbuchhaltung);
        });
    }

    /// <summary>
    /// Takes the next number from the settings counter, which also advances it, and inserts a
    /// default record under that number. Returns null when anything throws.
    /// </summary>
    public static Anlagenbuchhaltung CreatePhysical()
    {
        Common.Dbg("AnlagenbuchhaltungDal CreatePhysical 1");
        Anlagenbuchhaltung vAnlagenbuchhaltung = null;
        try
        {
            using var vCtx = new DbDal("DbDal");
            var vNummer = GetLatestAnlageBuchaltungNumberAndIncreaseInDb(true, vCtx);

            vAnlagenbuchhaltung = CreateDefault(vNummer);

            vCtx.Anlagenbuchhaltung.Add(vAnlagenbuchhaltung);
            vCtx.SaveChanges();
        }
        catch (Exception ex)
        {
            Common.LogException(ex);
        }
        Common.Dbg("AnlagenbuchhaltungDal CreatePhysical 2");
        return vAnlagenbuchhaltung;
    }

    public static async Task<Anlagenbuchhaltung> CreatePhysicalAsync()
    {
        return await Task.Run(CreatePhysical);
    }

    /// <summary>
    /// Status 1 is the value CreateDefault gives new records. The app data is refreshed only after
    /// the save, and the number is recomputed afterwards.
    /// </summary>
    public static async Task RestoreAsync(IEnumerable<Anlagenbuchhaltung> pBuchung)
    {
        await Task.Run(() =>
        {
            using var vCtx = new DbDal("DbDal");

            vCtx.Configuration.AutoDetectChangesEnabled = false;

            foreach (var vAnlagenbuchhaltung in pBuchung as IList<Anlagenbuchhaltung> ?? pBuchung.ToList())
            {
                vAnlagenbuchhaltung.Status = 1;
                Update(vAnlagenbuchhaltung, vCtx);
            }

            vCtx.SaveChanges();
        });

        await AppData.RefreshAll();

        SetAndSaveNummer();
    }

    /// <summary>
    /// The next number is the count of rows whose Status is not 200, plus 1: five such rows give 6.
    /// Existing Nummer values are not consulted.
    /// </summary>
    private static void SetAndSaveNummer()
    {
        Common.Dbg("AnlagenbuchhaltungDal SetAndSaveNummer 1");
        try
        {
            using var vCtx = new DbDal("DbDal");

            AppSettings.Anlagenbuchhaltungnummer = vCtx.Anlagenbuchhaltung
                .Where(vX => vX.Status != (int)DokumentStatus.Deleted)
                .Select(pX => new { pX.Datum, pX.Nummer })
                .OrderByDescending(pX => pX.Datum)
                .ToList()
                .Count + 1;

            AppSettings.Save(null, true);
        }
        catch (Exception ex)
        {
            Common.LogException(ex);
        }
        Common.Dbg("AnlagenbuchhaltungDal SetAndSaveNummer 2");
    }


    #region Helper

    /// <summary>
    /// Datum and LastDateChanged share one instant, and Inbetriebnahme is today at midnight. A
    /// number of 12 gives the name "Anlagen 12".
    /// </summary>
    public static Anlagenbuchhaltung CreateDefault(int pNummer)
    {
        var vNow = DateTime.Now;

        return new Anlagenbuchhaltung
        {
            LastDateChanged = vNow,
            Datum = vNow,
            Inbetriebnahme = DateTime.Today,
            Status = 1,
            AbschreibungType = 0,
            Nummer = pNummer,
            Name = "Anlagen " + pNummer
        };
    }

    /// <summary>
    /// Returns the stored counter and, when asked, writes the counter plus 1 back. With no setting
    /// row, it returns 1 and creates a row holding "2", so the first two calls yield 1 and then 2.
    /// If the value cannot be parsed, the exception is logged and 1 is returned.
    /// </summary>
    public static int GetLatestAnlageBuchaltungNumberAndIncreaseInDb(bool pIncreaseInDb = true, DbDal pCtx = null)
    {
        var vAnlBuchNr = 1;

        var vCtx = pCtx ?? new DbDal("DbDal");
        try
        {
            var vDbSetting = vCtx.Einstellungen.Where(x => x.Name == "Anlagenbuchhaltungnummer")
                .OrderByDescending(y => y.LastDateChanged).FirstOrDefault();
            if (vDbSetting != null)
            {
                vAnlBuchNr = int.Parse(vDbSetting.Value);
                if (pIncreaseInDb)
                {
                    vDbSetting.Value = (vAnlBuchNr + 1).ToString();
                    vDbSetting.LastDateChanged = DateTime.Now;
                    vCtx.SaveChanges();
                }
            }
            else if (pIncreaseInDb)
            {
                vCtx.Einstellungen.Add(new Einstellung
                {
                    Value = "2",
                    LastDateChanged = DateTime.Now,
                    Name = "Anlagenbuchhaltungnummer"
                });
                vCtx.SaveChanges();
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

        // Runs even after a logged failure, so the cached settings reload whenever an increase was
        // requested.
        if (pIncreaseInDb) AppData.ReadChangedEinstellung(null, false);

        return vAnlBuchNr;
    }

    #endregion
}
