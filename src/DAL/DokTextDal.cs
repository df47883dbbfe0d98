/*
 * Stores and maintains the reusable texts attached to documents, each identified by a document
 * type and a text type, with its rich text held as a separate text record that is linked through
 * RtfTextID. Read loads everything or only rows changed since a given time. Create gives a new
 * text a unique name and makes it the default if it is the first of its kind. The Update paths
 * stamp LastDateChanged so that incremental reads pick up the changed rows. Methods with an
 * optional context dispose only a context they opened themselves, never one passed in by the
 * caller. The Async variants run the same code on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.Konfig;
using SelteFen.AppDataSettings;


namespace SelteFen.DAL
{
    public static class DokTextDal
    {
        /// <summary>
        /// Returns null rather than an empty list when the query fails, because the exception is
        /// only logged; callers must handle null.
        /// </summary>
        public static List<DokText> Read(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            Common.Dbg("DokTextDal Read 1");

            List<DokText> list = null;
            DbDal ctx = null;

            try
            {
                ctx = pCtx ?? new DbDal("DbDal");

                IQueryable<DokText> query = ctx.DokTexte;

                if (pLastDateRefreshed != null)
                {
                    // Uses an inclusive bound, so a row stamped exactly at the last refresh time
                    // is loaded again and not missed.
                    query = query.Where(pX => pX.LastDateChanged >= pLastDateRefreshed);
                }

                list = query.ToList();
            }
            catch (Exception e)
            {
                Common.LogException(e);
            }
            finally
            {
                // A caller-supplied context stays open for the caller's further use; only a
                // context created here is disposed.
                if (pCtx == null)
                {
                    ctx?.Dispose();
                }
            }
            Common.Dbg("DokTextDal Read 2");
            return list;
        }


        /// <summary>
        /// Any context passed in is used on a thread-pool thread, so the caller must not use it
        /// concurrently.
        /// </summary>
        public static async Task<List<DokText>> ReadAsync(DateTime? pLastDateRefreshed, DbDal vCtx = null)
        {
            return await Task.Run(() => Read(pLastDateRefreshed, vCtx));
        }



        /// <summary>
        /// Has no try/catch, unlike Read and Update, so database errors reach the caller.
        /// </summary>
        public static DokText Create(string pTextName, DokumentTyp pDokumentTyp, DokumentTextTyp pDokTextTyp, string pText)
        {
            var vDokText = CreateDefault(pDokumentTyp, pDokTextTyp);

            using (var vDbDal = new DbDal("DbDal"))
            {
                vDokText.Name = pTextName;
                vDokText.LastDateChanged = DateTime.Now;

                // Loads the siblings sharing the document type and text type; this set drives both
                // the name suffix and the default flag.
                var vVorherigeVorhanden = vDbDal.DokTexte.Where(x => x.DokumentTyp == (int)pDokumentTyp && x.TextTyp == (int)pDokTextTyp).ToList();
                vDokText.Standard = false;

                // This is a prefix match. For example, with "Kopf" and "Kopf(2)" already present,
                // a new "Kopf" counts 2 and becomes "Kopf(3)". A sibling named "Kopfzeile" also
                // counts.
                var vAnzahl = vVorherigeVorhanden.Count(x => x.Name.StartsWith(vDokText.Name));
                while (vAnzahl >= 1 && vVorherigeVorhanden.Any(x => x.Name == string.Format(@"{0}({1})", pTextName, vAnzahl + 1)))
                {
                    vAnzahl++;
                }

                if (vAnzahl >= 1)
                {
                    vDokText.Name = string.Format(@"{0}({1})", vDokText.Name, vAnzahl + 1);
                }

                // The first text of its document type and text type becomes the default
                // automatically.
                if (vVorherigeVorhanden.Any() == false)
                {
                    vDokText.Standard = true;
                }

                // The rich text is saved through the same context; RtfTextID stays null when
                // TexteDal.Create returns null.
                vDokText.RtfTextID = TexteDal.Create(pText, vDbDal)?.ID;
                vDbDal.DokTexte.Add(vDokText);
                vDbDal.SaveChanges();
            }

            return vDokText;
        }

        /// <summary>
        /// Only sets the type keys and timestamp; Name, Standard and RtfTextID are filled in by
        /// Create.
        /// </summary>
        private static DokText CreateDefault(DokumentTyp pDokumentTyp, DokumentTextTyp pTextTyp)
        {
            return new DokText
            {
                DokumentTyp = (int)pDokumentTyp,
                TextTyp = (int)pTextTyp,
                LastDateChanged = DateTime.Now,
            };


        }

        public static async Task<DokText> CreateAsync(string pTextName, DokumentTyp pDokumentTyp, DokumentTextTyp pDokTextTyp, string pText)
        {
            return await Task.Run(() => Create(pTextName, pDokumentTyp, pDokTextTyp, pText));
        }


        public static void Update(IEnumerable<DokText> pDokTexts, DbDal pCtx = null)
        {
            Common.Dbg("DokTextDAL UpdateDokTexte 1");

            DbDal ctx = null;

            try
            {
                ctx = pCtx ?? new DbDal("DbDal");

                foreach (var vDokText in pDokTexts)
                {
                    vDokText.LastDateChanged = DateTime.Now;
                    // AddOrUpdate matches on the entity key, so an entity whose key is not in the
                    // table is inserted instead of updated.
                    ctx.DokTexte.AddOrUpdate(vDokText);
                }
                // One SaveChanges for the whole batch; after a failure it is logged and passed on
                // to the caller.
                ctx.SaveChanges();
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
                    ctx?.Dispose();
                }
            }

            Common.Dbg("DokTextDAL UpdateDokTexte 2");
        }


        public static void UpdateAndCreateNewTexteAndRemoveOldTexte(IEnumerable<DokText> pDokTexts,
            DbDal pCtx = null)
        {
            Common.Dbg("DokTextDAL UpdateAllTexte 1");

            DbDal ctx = null;

            try
            {
                ctx = pCtx ?? new DbDal("DbDal");

                foreach (var vDokText in pDokTexts)
                {
                    // The old text is kept so it can be removed once the row points at its
                    // replacement.
                    var vOldText = vDokText.RtfTextMem;
                    var vNewText = TexteDal.Create(vDokText.Text, pCtx);
                    ctx.Entry(vDokText).State = System.Data.Entity.EntityState.Modified;
                    vDokText.LastDateChanged = DateTime.Now;
                    vDokText.RtfTextID = vNewText?.ID;
                    // Saving before the delete below means the row already references the new text
                    // when the old one is removed.
                    ctx.SaveChanges();

                    if (vOldText != null)
                    {
                        TexteDal.Delete(vOldText, ctx);
                    }
                }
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
                    ctx?.Dispose();
                }
            }

            Common.Dbg("DokTextDAL UpdateAllTexte 2");
        }



        public static void UpdateAndCreateNewTexteAndRemoveOldTexte(DokText pDokText, DbDal pCtx = null)
        {
            UpdateAndCreateNewTexteAndRemoveOldTexte(new List<DokText> { pDokText }, pCtx);
        }

        public static async Task UpdateAsync(DokText pDokText, DbDal vCtx = null)
        {
            await Task.Run(() => { Update(new List<DokText> { pDokText }, vCtx); });
        }


        /// <summary>
        /// Has no try/catch; each row is reloaded by ID in this context so that Remove operates on
        /// a tracked entity.
        /// </summary>
        public static void PhysicalDelete(List<DokText> pDokTexts)
        {
            Common.Dbg("DokTexte and Texte Delete Start");
            using (var vCtx = new DbDal("DbDal"))
            {
                foreach (var vDokText in pDokTexts)
                {
                    var vDokTextDb = vCtx.DokTexte.FirstOrDefault(x => x.ID == vDokText.ID);
                    if (vDokTextDb == null)
                    {
                        continue;
                    }
                    // The linked text is read before the row is removed, because it is deleted
                    // only after the row is gone.
                    var vText = vDokTextDb.RtfTextMem;

                    vCtx.DokTexte.Remove(vDokTextDb);
                    vCtx.SaveChanges();

                    if (vText != null)
                    {
                        TexteDal.Delete(vText, vCtx);
                    }
                }

                // After the database work, the same instances are also dropped from the in-memory
                // list in AppData, if that list exists.
                foreach (var vDokText in pDokTexts)
                {
                    AppData.DokTextList?.Remove(vDokText);
                }

            }


            Common.Dbg("DokTexte and Texte Delete End");
        }

        public static async Task DeleteAsync(List<DokText> pDokTexts)
        {
            await Task.Run(() => { PhysicalDelete(pDokTexts); });
        }


        /// <summary>
        /// If pSetAsStandard is true, SetDefault runs even when nothing else changed, so the
        /// default flag is corrected in every case.
        /// </summary>
        public static void Update(DokText pDokText, string pNewName, string pNewText, bool pSetAsStandard,
            DokumentTyp pDokumentTyp, DokumentTextTyp pDokumentTextTyp, bool pRtfChanged)
        {
            // nothing changed
            var vNothingChanged = pDokText.Name == pNewName && pDokText.Standard == pSetAsStandard && pRtfChanged == false;

            if (vNothingChanged == false)
            {
                using (var vDbDal = new DbDal("DbDal"))
                {
                    var vOldText = pDokText.Text;

                    pDokText.Name = pNewName;
                    pDokText.Text = pNewText;

                    pDokText.Standard = pSetAsStandard;

                    // A new text record is created only when the RTF changed and the text differs;
                    // otherwise the existing text record is kept and only the row is updated.
                    if (pNewText == vOldText || pRtfChanged == false)
                    {
                        // nur Text angepasst
                        Update(new List<DokText> { pDokText });
                    }
                    else
                    {
                        // create new text and remove old text
                        UpdateAndCreateNewTexteAndRemoveOldTexte(pDokText, vDbDal);
                    }
                }
            }


            // set as standard
            if (pSetAsStandard)
            {
                //  anderer DokText muss false gesetzt werden!
                SetDefault(pDokText, pDokumentTyp, pDokumentTextTyp);
            }
        }

        public static async Task UpdateAsync(DokText pDokText, string pNewName, string pNewText,
            bool pSetAsStandard, DokumentTyp pDokumentTyp, DokumentTextTyp pDokumentTextTyp,
            bool pRtfChanged)
        {
            await Task.Run(() => Update(pDokText, pNewName, pNewText, pSetAsStandard, pDokumentTyp,
                pDokumentTextTyp, pRtfChanged));
        }

        /// <summary>
        /// Keeps at most one default per document type and text type by clearing Standard on every
        /// sibling and setting it on the stored copy of pDokText.
        /// </summary>
        public static void SetDefault(DokText pDokText, DokumentTyp pDokumentTyp, DokumentTextTyp pDokumentTextTyp,
            DbDal pCtx = null)
        {
            if (pDokText == null)
            {
                return;
            }

            DbDal ctx = null;

            try
            {
                ctx = pCtx ?? new DbDal("DbDal");

                var vDokTextNew = ctx.DokTexte.FirstOrDefault(x => x.ID == pDokText.ID);

                // Excluding the ID keeps the chosen text out of the set that is reset to false.
                var vAlleDokTexte = ctx.DokTexte.Where(x => x.DokumentTyp == (int)pDokumentTyp && x.TextTyp == (int)pDokumentTextTyp && x.ID != pDokText.ID).ToList();

                foreach (var vDokTextContext in vAlleDokTexte)
                {
                    // Remove old
                    vDokTextContext.Standard = false;
                }

                if (vDokTextNew != null)
                {
                    // Add new
                    vDokTextNew.Standard = true;
                }

                var vHelp = new List<DokText>();
                if (vDokTextNew != null)
                {
                    vHelp.Add(vDokTextNew);
                }

                // Passing ctx lets Update save the tracked entities without disposing the context.
                // Update also stamps every sibling, so incremental reads deliver their cleared
                // flag.
                Update(vHelp.Union(vAlleDokTexte), ctx);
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
                    ctx?.Dispose();
                }
            }
        }
    }
}
