/*
 * Reads, creates, changes and removes Buchung rows through DbDal contexts, with async wrappers
 * that only run the same work on a pool thread via Task.Run. Methods that take an optional DbDal
 * use the caller's context when one is given, and otherwise create and dispose their own. This
 * lets RestoreAsync and WriteHistorie run Update on a context they own. The shared
 * AppSettings.Ausgabennummer counter advances as numbers are handed out and is recomputed from the
 * row count after physical deletion or restore. Status 200 marks a soft-deleted row, which listing
 * and renumbering skip.
 */
namespace SelteFen.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Migrations;
    using System.Linq;
    using System.Threading.Tasks;
    using AppDataSettings;
    using Konfig;

    public static class BuchungDal
    {
        /// <summary>
        /// Returns every booking, or with pLastDateRefreshed only those changed at or after that
        /// moment, for incremental refreshes. Any exception is logged and null is returned instead
        /// of a list, so callers must handle null.
        /// </summary>
        public static List<Buchung> Read(DateTime? pLastDateRefreshed, DbDal pCtx=null)
        {
            Common.Dbg("BuchungDal Read 1");
            List<Buchung> vBuchungen=null;
            DbDal vCtx = null;
            try
            {
                vCtx=pCtx ?? new DbDal("DbDal");

                var vQuery=vCtx.Buchungen.AsQueryable();
                if (pLastDateRefreshed.HasValue)
                {
                    vQuery=vQuery.Where(pX=>pX.LastDateChanged>=pLastDateRefreshed);
                }

                vBuchungen=vQuery.ToList();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx==null) vCtx?.Dispose();
            }
            Common.Dbg("BuchungDal Read 2");
            return vBuchungen;
        }

        public static async Task<List<Buchung>> ReadAsync(DateTime? pLastDateRefreshed, DbDal pCtx=null)
        {
            return await Task.Run(() => Read(pLastDateRefreshed, pCtx));
        }

        /// <summary>
        /// Returns non-deleted bookings whose Datum falls within the day range, always including
        /// bookings without a Datum. Filtering happens twice: the database query uses a coarse
        /// upper bound, then the in-memory pass compares calendar days only.
        /// </summary>
        public static List<Buchung> ReadBuchungenAll(DateTime? pDatumVon, DateTime? pDatumBis)
        {
            using (var vCtx=new DbDal("DbDal"))
            {
                DateTime? vBisDatum=null;

                // The end bound moves one day ahead, so the database keeps rows up to the same
                // clock time on the next day. For example, with pDatumBis at 14:00 a next-day
                // booking at 09:00 passes, and the Date comparison below then drops it.
                if (pDatumBis!=null) vBisDatum=((DateTime)pDatumBis).AddDays(1);

                var vQuery=vCtx.Buchungen.Select(vBuchung => new
                {
                    vBuchung,
                    vBuchungDatum=vBuchung.Datum
                }).Where(h => h.vBuchung.Status!=(int)DokumentStatus.Deleted&&
                              (pDatumVon==null||h.vBuchungDatum==null||pDatumVon<=h.vBuchungDatum)&&
                              (vBisDatum==null||h.vBuchungDatum==null||vBisDatum>=h.vBuchungDatum)).Select(h => h.vBuchung);
                var vBuchungen=vQuery.ToList();
                return vBuchungen.Where(pX =>
                {
                    if (pDatumVon != null && pX.Datum!=null && ((DateTime)pDatumVon).Date>((DateTime)pX.Datum).Date) return false;

                    if (pDatumBis != null && pX.Datum!=null && ((DateTime)pDatumBis).Date<((DateTime)pX.Datum).Date) return false;

                    return true;
                }).ToList();
            }
        }

        /// <summary>
        /// Builds a numbered default booking of the given type, stores it together with the
        /// settings and returns it.
        /// </summary>
        public static Buchung Create(BuchungTyp pTyp)
        {
            Buchung vBuchung;

            using (var vCtx = new DbDal("DbDal"))
            {
                vBuchung = CreateDefault(pTyp);

                // Expense types start with the standard VAT rate, and every other type starts at
                // zero.
                if (pTyp == BuchungTyp.Ausgabe || pTyp == BuchungTyp.AusgabeNeu)
                    vBuchung.Ust = AppSettings.StandardUst;
                else
                    vBuchung.Ust = 0;

                vCtx.Buchungen.Add(vBuchung);
                AppSettings.Save(vCtx);

                vCtx.SaveChanges();
            }

            return vBuchung;
        }

        /// <summary>
        /// Stores a prepared booking, by default marking it active with Status 1; a booking without
        /// a Nummer takes the next expense number.
        /// </summary>
        public static Buchung Create(Buchung pBuchung, bool pNeedStatus=true)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                if (pNeedStatus) pBuchung.Status = 1;

                // Post-increment: with the counter at 7 the booking gets 7 and the counter moves
                // to 8, while an existing Nummer leaves the counter untouched.
                pBuchung.Nummer = pBuchung.Nummer ?? AppSettings.Ausgabennummer++;
                pBuchung.LastDateChanged = DateTime.Now;

                vCtx.Buchungen.Add(pBuchung);
                AppSettings.Save(vCtx);

                vCtx.SaveChanges();
            }

            return pBuchung;
        }

        public static async Task<Buchung> CreateAsync(Buchung pBuchung, bool pNeedStatus=true)
        {
            return await Task.Run(() => Create(pBuchung, pNeedStatus));
        }

        public static Buchung CreateDefault(BuchungTyp pTyp, bool pNeedNumber=true)
        {
            var vBuchung = new Buchung
            {
                Nummer=pNeedNumber
                    ? AppSettings.Ausgabennummer++
                    : 0,
                LastDateChanged=DateTime.Now,
                Typ=(int)pTyp,
                Datum=DateTime.Now
            };

            return vBuchung;
        }

        /// <summary>
        /// Inserts or updates the booking by key after stamping LastDateChanged; failures are
        /// logged, not thrown.
        /// </summary>
        public static void Update(Buchung pBuchung, DbDal pCtx=null)
        {
            Common.Dbg("BuchungDal Update 1");
            DbDal vCtx = null;

            try
            {
                vCtx=pCtx ?? new DbDal("DbDal");
                pBuchung.LastDateChanged=DateTime.Now;

                int vId = pBuchung.ID;
                // A booking carrying OriginalBuchungId is written onto that original row. Its ID
                // is swapped in for the AddOrUpdate key match and put back after saving, so the
                // in-memory object keeps its own ID.
                if (pBuchung.OriginalBuchungId != null) pBuchung.ID = (int)pBuchung.OriginalBuchungId;

                try
                {
                    vCtx.Buchungen.AddOrUpdate(pBuchung);
                    vCtx.SaveChanges();
                }
                finally
                {
                    if (pBuchung.OriginalBuchungId != null) pBuchung.ID = vId;
                }

            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx==null) vCtx?.Dispose();
            }
            Common.Dbg("BuchungDal Update 2");
        }

        /// <summary>
        /// Writes back each listed booking that still exists in the database, in ascending ID
        /// order, with one SaveChanges for all of them; bookings whose ID is not found are skipped
        /// rather than inserted.
        /// </summary>
        public static void UpdateBulk(List<Buchung> pBuchungList, DbDal pCtx=null,
                                     params System.Linq.Expressions.Expression<Func<Buchung, object>>[]
                                         pUpdatedProperties)
        {
            Common.Dbg("BuchungDal Update 1");
            DbDal vCtx = null;

            try
            {
                vCtx=pCtx ?? new DbDal("DbDal");

                foreach (var vBuchung in pBuchungList.OrderBy(x => x.ID).ToList())
                {
                    var vCur = vCtx.Buchungen.FirstOrDefault(x => x.ID == vBuchung.ID);
                    if (vCur != null) vCtx.Buchungen.AddOrUpdate(vBuchung);
                }

                vCtx.SaveChanges();

            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }

            Common.Dbg("BuchungDal Update 2");
        }

        public static async Task AddOrUpdateAsync(Buchung pBuchung)
        {
            await Task.Run(() => Update(pBuchung));
        }

        public static async Task UpdateBulkAsync(List<Buchung> pBuchungList, DbDal pCtx=null,
                                                params System.Linq.Expressions.Expression<Func<Buchung, object>>[]
                                                    pUpdatedProperties)
        {
            await Task.Run(() => UpdateBulk(pBuchungList, pCtx, pUpdatedProperties));
        }

        /// <summary>
        /// Removes bookings and their attachments from the database, reopens any linked document,
        /// drops the bookings from the cached AppData.BuchungList and recomputes the expense
        /// counter.
        /// </summary>
        public static void DeletePhysically(IEnumerable<Buchung> pBuchungen)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                // The named-connection constructor turns lazy loading and proxies off, so they are
                // switched back on here to let Dokument and Anhang load when read below.
                vCtx.Configuration.LazyLoadingEnabled = true;
                vCtx.Configuration.ProxyCreationEnabled = true;

                var tmp = pBuchungen.ToList();

                foreach (var vItem in tmp)
                {
                    var vCur = vCtx.Buchungen.FirstOrDefault(pX => pX.ID == vItem.ID);
                    if (vCur != null)
                    {
                        var vDok = vCur.Dokument;

                        var vAnhang = vCur.Anhang;
                        if (vAnhang!=null) vCtx.Anhaenge.Remove(vAnhang);

                        vCtx.Buchungen.Remove(vCur);

                        if (vDok != null)
                        {
                            // Losing a booking changes the document's payments, so they are
                            // recomputed and the document is set back to Offen.
                            vDok.CalcZahlungen();
                            vDok.SetStatus(DokumentStatus.Offen);
                        }
                    }
                }

                vCtx.SaveChanges();

                foreach (var vItem in tmp)
                {
                    AppData.BuchungList.Remove(vItem);
                }

                SetAndSaveAusgabenNummer();
            }
        }

        /// <summary>
        /// Sets the expense counter to one more than the number of non-deleted bookings that have a
        /// type other than Urlaubsantrag; for example, 5 such rows give 6. A failing query is
        /// logged and leaves the counter unchanged.
        /// </summary>
        private static void SetAndSaveAusgabenNummer()
        {
            Common.Dbg("BuchungDal SetAndSaveNummer 1");
            try
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    var pQuery = vCtx.Buchungen.Where(vX => vX.Status != (int)DokumentStatus.Deleted && vX.Typ != null&&
                                                               (BuchungTyp) vX.Typ!=BuchungTyp.Urlaubsantrag);
                    AppSettings.Ausgabennummer = pQuery.Select(pX => new {pX.Datum, pX.Nummer}).OrderByDescending(pX => pX.Datum).ToList().Count + 1;

                    AppSettings.Save();
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            Common.Dbg("BuchungDal SetAndSaveNummer 2");
        }

        public static async Task DeletePhysicallyAsync(IEnumerable<Buchung> pBuchung)
        {
            await Task.Run(() => DeletePhysically(pBuchung));
        }

        public static void Delete(Buchung pBuchung) => Delete(new[] { pBuchung });

        /// <summary>
        /// Soft-deletes bookings by setting Status 200, which the list and numbering queries filter
        /// out; a null sequence does nothing and unknown IDs are skipped.
        /// </summary>
        public static void Delete(IEnumerable<Buchung> pBuchungen)
        {
            if (pBuchungen == null) return;

            using (var vCtx = new DbDal("DbDal"))
            {
                foreach (var vItem in pBuchungen)
                {
                    var vCur = vCtx.Buchungen.FirstOrDefault(pX => pX.ID == vItem.ID);
                    if (vCur != null)
                    {
                        var vDok=vCur.Dokument;

                        vCur.Status=(int)DokumentStatus.Deleted;
                        vCur.LastDateChanged=DateTime.Now;

                        if (vDok != null)
                        {
                            vDok.CalcZahlungen();
                            vDok.SetStatus(DokumentStatus.Offen);
                            vDok.LastDateChanged=DateTime.Now;
                        }
                    }
                }

                vCtx.SaveChanges();
            }
        }

        public static async Task DeleteAsync(IEnumerable<Buchung> pBuchung)
        {
            await Task.Run(() => Delete(pBuchung));
        }

        /// <summary>
        /// Reactivates bookings with Status 1 through Update on one shared context. It then reloads
        /// the cached data and recomputes the expense counter, because restored rows count again.
        /// </summary>
        public static async Task RestoreAsync(IEnumerable<Buchung> pBuchung)
        {
            await Task.Run(() =>
            {
                using (var vCtx = new DbDal("DbDal"))
                {
                    vCtx.Configuration.AutoDetectChangesEnabled=false;

                    foreach (var vBuchung in pBuchung)
                    {
                        vBuchung.Status = 1;
                        Update(vBuchung, vCtx);
                    }
                    vCtx.SaveChanges();
                }
            });

            await AppData.RefreshAll();
            SetAndSaveAusgabenNummer();
        }

        /// <summary>
        /// Imports semicolon-separated lines in one SaveChanges at the end. The first line is
        /// treated as a header and skipped, and lines with fewer than 10 fields are ignored.
        /// </summary>
        public static void ImportBuchungen(string[] pTextLines)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                for (var i = 0; i < pTextLines.Length; i++)
                {
                    if (i != 0)
                    {
                        var vLines = pTextLines[i].Split(';');
                        if (vLines.Count() >= 10)
                        {
                            // Field 9 holds the booking ID: a match updates that row, otherwise a
                            // new booking is added. Fields 0 to 8 map in order to Typ, Datum,
                            // Konto, GKonto, Netto, Ust, Text, Beleg and BelegDatum.
                            var vId = vLines[9].GetInteger();
                            var vBuchung = vCtx.Buchungen.FirstOrDefault(pX => pX.ID == vId);
                            if (vBuchung == null)
                            {
                                vBuchung = new Buchung();
                                vCtx.Buchungen.Add(vBuchung);
                            }
                            else
                            {
                                vCtx.Entry(vBuchung).State=System.Data.Entity.EntityState.Modified;
                            }

                            vBuchung.Typ = vLines[0].GetInteger();
                            vBuchung.Datum = vLines[1].ToDateTime();
                            vBuchung.Konto = vLines[2];
                            vBuchung.GKonto = vLines[3];
                            vBuchung.Netto = vLines[4].ToDecimal();
                            vBuchung.Ust = vLines[5].ToDecimal();
                            vBuchung.Text = vLines[6];
                            vBuchung.Beleg = vLines[7];
                            vBuchung.BelegDatum = vLines[8].ToDateTime();
                            vBuchung.LastDateChanged = DateTime.Now;
                        }
                    }
                }
                vCtx.SaveChanges();
            }
        }

        /// <summary>
        /// Swaps Konto and GKonto on the given object. The change is saved only when
        /// OriginalBuchungId is set, and then the object's ID is left at the original ID.
        /// </summary>
        public static async Task SwitchKonto(Buchung pBuchung)
        {
            if (pBuchung == null) return;

            var vKonto = pBuchung.Konto;
            pBuchung.Konto = pBuchung.GKonto;
            pBuchung.GKonto = vKonto;

            if(pBuchung.OriginalBuchungId!=null)
            {
                pBuchung.ID = (int)pBuchung.OriginalBuchungId;
                await AddOrUpdateAsync(pBuchung);
            }
        }

        /// <summary>
        /// Appends a timestamped line in the current culture's general date format to Historie and,
        /// by default, saves the booking through Update on a context this method owns and disposes.
        /// </summary>
        public static void WriteHistorie(Buchung pCurrentBuchung, string pText, bool pNeedUpdate=true)
        {
            using (var vCtx = new DbDal("DbDal"))
            {
                if(pCurrentBuchung.Historie==null)
                    pCurrentBuchung.Historie=$@"{DateTime.Now:G} - {pText} ";
                else
                    pCurrentBuchung.Historie=pCurrentBuchung.Historie + Environment.NewLine + $@"{DateTime.Now:G} - {pText} ";

                if(pNeedUpdate) Update(pCurrentBuchung, vCtx);
            }
        }

        /// <summary>
        /// Hard-deletes all bookings of the given documents with raw SQL on the caller's context,
        /// bypassing tracked entities.
        /// </summary>
        public static void DeleteBulkForDok(string vFormattedDokIds, DbDal vCtx)
        {
            Common.Dbg("Start delete buchungen");
            // Each comma-separated part is parsed as an integer and rejoined, so only numbers
            // reach the IN list; a part that is not an integer throws FormatException before any
            // SQL runs.
            var vIds = string.Join(",", vFormattedDokIds.Split(',').Select(pX => int.Parse(pX.Trim(' ', '\''))));
            var vSql = $"DELETE [Buchungen] WHERE [DokumentID] IN ({vIds})";
            vCtx.Database.ExecuteSqlCommand(vSql);
            Common.Dbg("End delete buchungen");

        }
    }
}
