/*
 * Static data-access methods for attachments, each working on a DbDal context that it opens itself
 * or, where offered, takes from the caller. Reads filter by type or by owning document, product or
 * customer, log any exception and return an empty list or null instead of throwing. Adding and
 * removing go through the owner's tracked entity, so the owner's LastDateChanged is stamped in the
 * same save. AddAttachment decides from the settings whether a file's bytes become a database row
 * or the file is recorded in the document's Anhang text.
 */
namespace SelteFen.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Data.Entity.Migrations;
    using Common = SelteFen.Konfig.Common;
    using AnhangTyp = SelteFen.Konfig.AnhangTyp;
    using System.Data.Entity;
    using System.IO;
    using SelteFen;
    using SelteFen.SubControls;

    /// <summary>
    /// Klasse für DB-Zugriffe auf Anhang
    /// </summary>
    public static class AnhangDal
    {
        /// <summary>
        /// Returns attachments whose Typ is one of pAnhangTyps; with no types given, the filter
        /// matches nothing and the list is empty. With pNeedValue false, a projection leaves out
        /// Value, so the byte content is never loaded and the returned objects are new, untracked
        /// instances. On error the exception is logged and an empty list is returned.
        /// </summary>
        public static async Task<List<Anhang>> ReadAsync(DbDal pCtx = null, bool pNeedValue = true, params AnhangTyp[] pAnhangTyps)
        {
            Common.Dbg("AnhangDal ReadAsync 1");
            List<Anhang> vReturn = new List<Anhang>();
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal(nameof(DbDal));
                // Types are compared as int against the cast Typ column, so a row with a null Typ
                // never matches.
                var vTyps = pAnhangTyps.Select(x => (int)x).ToList();
                var vQuery = vCtx.Anhaenge.Where(pX => vTyps.Contains((int)pX.Typ));

                if (pNeedValue)
                {
                    vReturn = await vQuery.ToListAsync();
                }
                else
                {
                    var vReducedList = await vQuery.Select(x => new
                    {
                        x.ID,
                        x.Name,
                        x.Datum,
                        x.Typ,
                        x.AttachToEmail,
                        x.DokumentID,
                        x.KundeID,
                        x.ProduktID,
                        BuchungID = (int?)x.Buchung.ID
                    }).ToListAsync();
                    foreach (var vItem in vReducedList)
                    {
                        vReturn.Add(new Anhang
                        {
                            ID = vItem.ID,
                            Name = vItem.Name,
                            Datum = vItem.Datum,
                            Typ = vItem.Typ,
                            AttachToEmail = vItem.AttachToEmail,
                            DokumentID = vItem.DokumentID,
                            KundeID = vItem.KundeID,
                            ProduktID = vItem.ProduktID,
                            BuchungID = vItem.BuchungID
                        });
                    }
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                // A caller-supplied context stays open for the caller; only a context created here
                // is disposed.
                if (pCtx == null)
                {
                    vCtx?.Dispose();
                }
            }
            Common.Dbg("AnhangDal ReadAsync 2");
            return vReturn;
        }

        /// <summary>
        /// The Migrations AddOrUpdate matches on the key ID, inserting when no row has that ID and
        /// overwriting the row when one does. Exceptions are logged and not rethrown, so the caller
        /// cannot tell that the save failed.
        /// </summary>
        public static void AddOrUpdate(Anhang pAnhang, DbDal vCtx = null)
        {
            Common.Dbg("AnhangDAL AddOrUpdate 1");

            DbDal vDAL = null;
            try
            {
                vDAL = vCtx ?? new DbDal(nameof(DbDal));
                vDAL.Anhaenge.AddOrUpdate(pAnhang);
                vDAL.SaveChanges();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (vCtx == null)
                {
                    vDAL?.Dispose();
                }
            }

            Common.Dbg("AnhangDAL AddOrUpdate 2");
        }

        public static void Add(Anhang pAnhang, DbDal pCtx = null)
        {
            // Wraps the single attachment in a one-element list and delegates to the list
            // overload.
            Add(new List<Anhang> { pAnhang }, pCtx);
        }

        /// <summary>
        /// All attachments are queued with AddRange and written by one SaveChanges. Exceptions are
        /// logged, not rethrown.
        /// </summary>
        public static void Add(IEnumerable<Anhang> pAnhangs, DbDal pCtx = null)
        {
            Common.Dbg("AnhangDAL Add 1");
            DbDal vDAL = null;
            try
            {
                vDAL = pCtx ?? new DbDal(nameof(DbDal));
                vDAL.Anhaenge.AddRange(pAnhangs);
                vDAL.SaveChanges();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null)
                {
                    vDAL?.Dispose();
                }
            }
            Common.Dbg("AnhangDAL Add 2");

        }

        /// <summary>
        /// Looks up each attachment by ID in a new context and skips IDs that no longer exist, then
        /// deletes all found rows in one save. The input is copied with ToList before the loop, and
        /// exceptions reach the caller.
        /// </summary>
        public static void Delete(IEnumerable<Anhang> pAnhangs)
        {
            using (DbDal vDAL = new DbDal(nameof(DbDal)))
            {
                foreach (var vItem in pAnhangs.ToList())
                {
                    var vFindRef = vDAL.Anhaenge.FirstOrDefault(pX => pX.ID == vItem.ID);
                    if (vFindRef != null)
                    {
                        vDAL.Anhaenge.Remove(vFindRef);
                    }
                }
                vDAL.SaveChanges();
            }
        }

        /// <summary>
        /// For a booking that has an OriginalBuchungId, the attachment comes from that original
        /// booking: booking 12 with OriginalBuchungId 5 returns the attachment of booking 5. The
        /// Anhang reference is loaded explicitly. The result is null when the booking is not found
        /// or an error is logged.
        /// </summary>
        public static Anhang ReadBuchAnhang(Buchung pBuchung)
        {
            Common.Dbg("AnhangDal ReadBuchAnhang 1");

            Anhang vReturn = null;
            try
            {
                using (var vDbDal = new DbDal(nameof(DbDal)))
                {
                    var vId = pBuchung.ID;
                    if (pBuchung.OriginalBuchungId.HasValue)
                    {
                        vId = pBuchung.OriginalBuchungId.Value;
                    }
                    var vBuchung = vDbDal.Buchungen.FirstOrDefault(pX => pX.ID == vId);
                    if (vBuchung != null)
                    {
                        vDbDal.Entry(vBuchung).Reference(x => x.Anhang).Load();
                        vReturn = vBuchung.Anhang;
                    }
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            Common.Dbg("AnhangDal ReadBuchAnhang 2");
            return vReturn;
        }

        /// <summary>
        /// Sets the attachment on the tracked booking with the same ID and stamps LastDateChanged;
        /// for an unknown ID nothing is saved. Exceptions reach the caller.
        /// </summary>
        public static void AddAnhang(Buchung pBuchung, Anhang pAnhang)
        {
            using (DbDal vDAL = new DbDal(nameof(DbDal)))
            {
                var vBuchung = vDAL.Buchungen.FirstOrDefault(pX => pX.ID == pBuchung.ID);
                if (vBuchung != null)
                {
                    vBuchung.Anhang = pAnhang;
                    vBuchung.LastDateChanged = DateTime.Now;
                    vDAL.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The booking with this ID must exist. Lazy loading and proxies are switched on so that
        /// reading vBuchung.Anhang loads the attachment, whose row is then deleted together with
        /// the date stamp.
        /// </summary>
        public static void RemoveAnhang(Buchung pBuchung)
        {
            using (DbDal vDAL = new DbDal(nameof(DbDal)))
            {
                vDAL.Configuration.LazyLoadingEnabled = true;
                vDAL.Configuration.ProxyCreationEnabled = true;
                var vBuchung = vDAL.Buchungen.FirstOrDefault(pX => pX.ID == pBuchung.ID);
                var vItem = vBuchung.Anhang;
                if (vItem != null)
                {
                    vDAL.Anhaenge.Remove(vItem);
                    vBuchung.LastDateChanged = DateTime.Now;
                    vDAL.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Returns the attachments of one document, or an empty list after a logged error.
        /// </summary>
        public static List<Anhang> ReadDokAnhang(int pDokId)
        {
            Common.Dbg("AnhangDal ReadDokAnhang 1");

            List<Anhang> vReturn = new List<Anhang>();
            try
            {
                using (var vDAL = new DbDal(nameof(DbDal)))
                {
                    vReturn = vDAL.Anhaenge.Where(x => x.DokumentID.HasValue && x.DokumentID.Value == pDokId).ToList();
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            Common.Dbg("AnhangDal ReadDokAnhang 2");
            return vReturn;
        }

        /// <summary>
        /// Appends the attachment to the document's collection so that the save sets the foreign
        /// key from the tracked document. Dokument and DokumentID on pAnhang are cleared first,
        /// even when no document is found; in that case nothing is saved.
        /// </summary>
        public static async Task AddAnhangAsync(Dokument pDok, Anhang pAnhang)
        {
            using (DbDal vDAL = new DbDal(nameof(DbDal)))
            {
                Dokument vDokument = await vDAL.Dokumente.FirstOrDefaultAsync(pX => pX.ID == pDok.ID);

                pAnhang.Dokument = null;
                pAnhang.DokumentID = null;

                if (vDokument != null)
                {
                    vDokument.Anhaenge.Add(pAnhang);
                    vDokument.LastDateChanged = DateTime.Now;
                    await vDAL.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// Acts only when both rows exist and the attachment belongs to this document; it is then
        /// unlinked, its row deleted and the document stamped in one save.
        /// </summary>
        public static void RemoveAnhang(Dokument pDok, Anhang pAnhang)
        {
            using (DbDal vDAL = new DbDal(nameof(DbDal)))
            {
                vDAL.Configuration.LazyLoadingEnabled = true;
                vDAL.Configuration.ProxyCreationEnabled = true;
                var vDokument = vDAL.Dokumente.FirstOrDefault(pX => pX.ID == pDok.ID);
                var vItem = vDAL.Anhaenge.FirstOrDefault(y => y.ID == pAnhang.ID);
                if (vDokument != null && vItem != null && vDokument.Anhaenge.Contains(vItem))
                {
                    vDokument.Anhaenge.Remove(vItem);
                    vDAL.Anhaenge.Remove(vItem);
                    vDokument.LastDateChanged = DateTime.Now;
                    vDAL.SaveChanges();
                }
            }
        }

        /// <summary>
        /// pERechnung picks which setting decides database storage. In the database branch, the
        /// file's name without its folder is passed through AppendTimestampAndCustomerFolder, the
        /// file's bytes are stored as a DB-type attachment, and the stored name is returned.
        /// Otherwise the document's Anhang text is rebuilt by AppendAttachmentAnhangProperty and
        /// returned, and pNeedSave only controls whether the document is saved in this branch. File
        /// read errors reach the caller.
        /// </summary>
        public static async Task<string> AddAttachment(string pFileName, Dokument pCurrentDok, bool pNeedAttachmentsFolderByCustomer = false, bool pERechnung = false, bool pNeedSave = true)
        {
            string vFileNameOrAnhangNewText;
            if (pERechnung ? AppDataSettings.AppSettings.SaveAttachmentsToDbERechnung : AppDataSettings.AppSettings.SaveAttachmentsToDb)
            {
                string vShortFileName = Path.GetFileName(pFileName);
                vShortFileName = AttachmentControl.AppendTimestampAndCustomerFolder(pNeedAttachmentsFolderByCustomer, pCurrentDok.KundeName, vShortFileName);

                Anhang vAnhang = new Anhang { Datum = DateTime.Now, Name = vShortFileName, Value = File.ReadAllBytes(pFileName), Typ = (short)AnhangTyp.DB };
                await AddAnhangAsync(pCurrentDok, vAnhang);
                vFileNameOrAnhangNewText = vShortFileName;
            }
            else
            {
                vFileNameOrAnhangNewText = AttachmentControl.AppendAttachmentAnhangProperty(pFileName, pCurrentDok.Anhang, pNeedAttachmentsFolderByCustomer, pCurrentDok.KundeName, pERechnung);
                pCurrentDok.Anhang = vFileNameOrAnhangNewText;

                if (pNeedSave)
                {
                    await DokumentDal.UpdateAsync(pCurrentDok);
                }
            }

            return vFileNameOrAnhangNewText;
        }

        /// <summary>
        /// Returns the attachments of one product, or an empty list after a logged error.
        /// </summary>
        public static List<Anhang> ReadProdAnhang(int pProdId)
        {
            Common.Dbg("AnhangDal ReadProdAnhang 1");

            List<Anhang> vReturn = new List<Anhang>();
            try
            {
                using (var vDAL = new DbDal(nameof(DbDal)))
                {
                    vReturn = vDAL.Anhaenge.Where(x => x.ProduktID.HasValue && x.ProduktID.Value == pProdId).ToList();
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            Common.Dbg("AnhangDal ReadProdAnhang 2");
            return vReturn;
        }

        /// <summary>
        /// Follows the document version: it clears the product links on pAnhang, adds the
        /// attachment to the tracked product's collection and saves only when the product exists.
        /// </summary>
        public static void AddAnhang(Produkt pProdukt, Anhang pAnhang)
        {
            using (DbDal vDAL = new DbDal(nameof(DbDal)))
            {
                var vProdukt = vDAL.Produkte.FirstOrDefault(pX => pX.ID == pProdukt.ID);

                pAnhang.Produkt = null;
                pAnhang.ProduktID = null;

                if (vProdukt != null)
                {
                    vProdukt.Anhaenge.Add(pAnhang);
                    vProdukt.LastDateChanged = DateTime.Now;
                    vDAL.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Acts only when the product and the attachment exist and are linked; it then unlinks the
        /// attachment, deletes the row and stamps the product.
        /// </summary>
        public static void RemoveAnhang(Produkt pDok, Anhang pAnhang)
        {
            using (DbDal vDAL = new DbDal(nameof(DbDal)))
            {
                vDAL.Configuration.LazyLoadingEnabled = true;
                vDAL.Configuration.ProxyCreationEnabled = true;
                var vProdukt = vDAL.Produkte.FirstOrDefault(pX => pX.ID == pDok.ID);
                var vItem = vDAL.Anhaenge.FirstOrDefault(y => y.ID == pAnhang.ID);
                if (vProdukt != null && vItem != null && vProdukt.Anhaenge.Contains(vItem))
                {
                    vProdukt.Anhaenge.Remove(vItem);
                    vDAL.Anhaenge.Remove(vItem);
                    vProdukt.LastDateChanged = DateTime.Now;
                    vDAL.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Returns the attachments of one customer, or an empty list after a logged error.
        /// </summary>
        public static List<Anhang> ReadKundeAnhang(int pId)
        {
            Common.Dbg("AnhangDal ReadKundeAnhang 1");

            List<Anhang> vReturn = new List<Anhang>();
            try
            {
                using (var vDAL = new DbDal(nameof(DbDal)))
                {
                    vReturn = vDAL.Anhaenge.Where(x => x.KundeID.HasValue && x.KundeID.Value == pId).ToList();
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            Common.Dbg("AnhangDal ReadKundeAnhang 2");
            return vReturn;
        }

        /// <summary>
        /// Clears the customer links on pAnhang, then adds the attachment through the tracked
        /// customer's collection and saves only if the customer exists.
        /// </summary>
        public static async Task AddAnhangAsync(Kunde pKunde, Anhang pAnhang)
        {
            using (DbDal vDAL = new DbDal(nameof(DbDal)))
            {
                var vKunde = await vDAL.Kunden.FirstOrDefaultAsync(pX => pX.ID == pKunde.ID);

                pAnhang.Kunde = null;
                pAnhang.KundeID = null;

                if (vKunde != null)
                {
                    vKunde.Anhaenge.Add(pAnhang);
                    vKunde.LastDateChanged = DateTime.Now;
                    await vDAL.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// Acts only when the customer and the attachment exist and are linked; it then unlinks the
        /// attachment, deletes the row and stamps the customer.
        /// </summary>
        public static void RemoveAnhang(Kunde pKunde, Anhang pAnhang)
        {
            using (DbDal vDAL = new DbDal(nameof(DbDal)))
            {
                vDAL.Configuration.LazyLoadingEnabled = true;
                vDAL.Configuration.ProxyCreationEnabled = true;
                var vKunde = vDAL.Kunden.FirstOrDefault(pX => pX.ID == pKunde.ID);
                var vItem = vDAL.Anhaenge.FirstOrDefault(y => y.ID == pAnhang.ID);
                if (vKunde != null && vItem != null && vKunde.Anhaenge.Contains(vItem))
                {
                    vKunde.Anhaenge.Remove(vItem);
                    vDAL.Anhaenge.Remove(vItem);
                    vKunde.LastDateChanged = DateTime.Now;
                    vDAL.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Deletes every attachment of the listed documents with one raw SQL statement on the
        /// caller's context, so entities already tracked there are not updated. The list is put
        /// into the SQL text as is, so it must be null-free and hold only digits, quotes, commas,
        /// spaces and minus signs; otherwise the method returns without deleting. For example,
        /// "'3','7'" as DbHelpers.GetIdsFormatted writes it gives DELETE [Anhaenge] WHERE
        /// [DokumentID] IN ('3','7').
        /// </summary>
        internal static void DeleteBulkForDok(string vFormattedDokIds, DbDal vCtx)
        {
            Common.Dbg("DeleteBulkForDok 1");
            if (vFormattedDokIds == null || vFormattedDokIds.Any(pC => (pC < '0' || pC > '9') && pC != '\'' && pC != ',' && pC != ' ' && pC != '-'))
            {
                return;
            }
            string vSql = $"DELETE [Anhaenge] WHERE [DokumentID] IN ({vFormattedDokIds})";
            vCtx.Database.ExecuteSqlCommand(vSql);
            Common.Dbg("DeleteBulkForDok 2");
        }
    }
}
