/*
 * Manages stored rich-text blocks (Text rows). It loads them fully or by change time, and creates,
 * updates and deletes them. It also releases the text that a document slot or a position points to
 * when that content changes or is cleared. Each database method makes and disposes its own DbDal
 * only when no context is passed, and most methods log exceptions instead of throwing. The
 * document and position helpers unlink the old text from its owner before deleting it, so the
 * delete is not refused as still referenced.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraRichEdit;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.DAL
{
    public static class TexteDal
    {
        /// <summary>
        /// With pLastDateRefreshed set, only texts with LastDateChanged at or after it are
        /// returned, so a text changed at exactly that moment is fetched again. If the query fails,
        /// null is returned because the exception is only logged.
        /// </summary>
        public static List<Text> Read(System.DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            Common.Dbg("TexteDal Read 1");
            List<Text> vTexts = null;
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                // Makes the results plain Text instances rather than proxy subclasses; this also
                // changes the setting on a context passed in by the caller.
                vCtx.Configuration.ProxyCreationEnabled = false;

                var vTextsQuery = vCtx.Texte.AsQueryable();

                if (pLastDateRefreshed.HasValue)
                {
                    vTextsQuery = vTextsQuery.Where(pX => pX.LastDateChanged >= pLastDateRefreshed);
                }

                vTexts = vTextsQuery.ToList();
            }
            catch (System.Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                // A context passed in by the caller stays open because the caller owns it; only a
                // context created here is disposed.
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("TexteDal Read 2");

            return vTexts;
        }
        public static async Task<List<Text>> ReadAsync(System.DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            // Runs the synchronous Read on a thread-pool thread.
            return await Task.Run(() => Read(pLastDateRefreshed, pCtx));
        }

        /// <summary>
        /// Returns the added entity, or null if saving failed. AppData.ReadChangedTexte gets the
        /// same context, so it must run before a locally created context is disposed.
        /// </summary>
        public static Text Create(string pText, DbDal pCtx = null)
        {
            Common.Dbg("TexteDal Create 1");
            DbDal vCtx = null;
            Text vText = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                Text vNew = CreateDefault(pText);
                vText = vCtx.Texte.Add(vNew);
                vCtx.SaveChanges();
                AppData.ReadChangedTexte(vCtx);
            }
            catch (System.Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("TexteDal Create 2");
            return vText;
        }

        static Text CreateDefault(string pText)
        {
            var vText = new Text
            {
                TextVal = pText,
                LastDateChanged = System.DateTime.Now
            };
            return vText;
        }

        public static void Delete(Text pText, DbDal pCtx = null)
        {
            if (pText != null)
            {
                Common.Dbg("TexteDal Delete 1");
                DbDal vCtx = null;
                try
                {
                    vCtx = pCtx ?? new DbDal("DbDal");
                    // Marking the entry Deleted attaches a detached instance, such as one from
                    // Read, without loading it first.
                    vCtx.Entry(pText).State = EntityState.Deleted;
                    vCtx.SaveChanges();
                    // The cache entry is removed only after SaveChanges succeeds.
                    AppData.TexteList?.Remove(pText.ID);
                }
                catch (DbUpdateException vExU)
                {
                    // If the delete is refused because the text is still referenced, the entry
                    // goes back to Unchanged so a caller-owned context won't retry it on its next
                    // SaveChanges, and the text stays. Any other update error is rethrown past the
                    // sibling catch to the caller.
                    var vBase1 = vExU.GetBaseException();
                    if (vBase1 is System.Data.SqlClient.SqlException vSqlEx)
                    {
                        if (vSqlEx.Errors.Count > 0)
                        {
                            if (vSqlEx.Errors[0].Number == 547) // DELETE-Anweisung steht in Konflikt mit der REFERENCE...
                            {
                                vCtx.Entry(pText).State = EntityState.Unchanged;
                            }
                            else throw;
                        }
                    }
                    else if (vBase1 is SqlCeException vSqlCeEx)
                    {
                        if (vSqlCeEx.Errors.Count > 0)
                        {
                            if (vSqlCeEx.Errors[0].NativeError == 25025) // DELETE-Anweisung steht in Konflikt mit der REFERENCE...
                            {
                                vCtx.Entry(pText).State = EntityState.Unchanged;
                            }
                            else throw;
                        }
                    }
                    else throw;
                }
                catch (System.Exception vEx)
                {
                    Common.LogException(vEx);
                }
                finally
                {
                    if (pCtx == null) vCtx?.Dispose();
                }
                Common.Dbg("TexteDal Delete 2");
            }
        }

        /// <summary>
        /// Marks every text Modified, so all columns are written, and saves them in one
        /// SaveChanges. LastDateChanged is not changed here, so an incremental Read only finds
        /// these texts if the caller set it.
        /// </summary>
        public static void Update(IEnumerable<Text> pTexts, DbDal pCtx = null)
        {
            Common.Dbg("TexteDal Update 1");
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");

                if (pTexts != null)
                    foreach (var vText in pTexts)
                    {
                        vCtx.Entry(vText).State = EntityState.Modified;
                    }
                vCtx.SaveChanges();
            }
            catch (System.Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("TexteDal Update 2");
        }

        /// <summary>
        /// Handles a document's text slot when its content is edited. If the old text and new text
        /// are both "A", the old object is returned and nothing is deleted. For new text "B", the
        /// slot named by pTextTyp is cleared, the old text is deleted and a new one is created. For
        /// a blank RTF, the slot is cleared and deleted, and null is returned.
        /// </summary>
        public static Text CreateNewAndTryToDeleteOldTextForDokument(string pNewText, Text pOldText = null,
            Dokument pDok = null, DokumentTextTyp? pTextTyp = null)
        {
            Text vResult = null;
            if (!TextIsNullOrWhitespace(pNewText))
            {
                if (pOldText != null)
                {
                    if (pOldText.TextVal == pNewText)
                    {
                        vResult = pOldText;
                        return vResult;
                    }
                }

                // The old text is released before the new one is created; it survives if another
                // row still references it.
                DeleteTexteDok(pOldText, pDok, pTextTyp);               
                vResult = Create(pNewText);
            }
            else // DESCRIPTION NULL ODER LEER --> TEXT auf NULL setzen
            {
                DeleteTexteDok(pOldText, pDok, pTextTyp);
            }
            return vResult;
        }

        /// <summary>
        /// Works like the document variant, but deletes the text the position currently holds, not
        /// pOldText.
        /// </summary>
        public static Text CreateNewAndTryToDeleteOldTextForPosition(string pNewText, Text pOldText = null,
            Position pPos = null)
        {
            Text vResult = null;
            if (!TextIsNullOrWhitespace(pNewText))
            {
                if (pOldText != null)
                {
                    // wichtig, wenn das Text-Objekt geändert wurde, Änderung übernehmen aber altes nicht löschen...
                    if (pOldText.TextVal == pNewText)
                    {
                        vResult = pOldText;
                        return vResult;
                    }
                }
                DeleteTextPos(pPos);
                vResult = Create(pNewText);
            }
            else
            {
                DeleteTextPos(pPos);
            }
            return vResult;
        }        

        /// <summary>
        /// Saves the document with the slot's key cleared before deleting the text, so the document
        /// itself no longer blocks the delete. With a null or unmatched pTextTyp no key is cleared,
        /// but the document is still saved and the delete still attempted.
        /// </summary>
        public static void DeleteTexteDok(Text pOldText, Dokument pDok, DokumentTextTyp? pTextTyp)
        {
            if (pDok != null && pOldText != null)
            {
                if (pTextTyp == DokumentTextTyp.Kopftext)
                {
                    pDok.KopftextID = null;
                }
                else if (pTextTyp == DokumentTextTyp.Haupttext)
                {
                    pDok.HaupttextID = null;
                }
                else if (pTextTyp == DokumentTextTyp.Extratext)
                {
                    pDok.ExtratextID = null;
                }
                else if (pTextTyp == DokumentTextTyp.Schlusstext)
                {
                    pDok.SchlusstextID = null;
                }

                DokumentDal.Update(pDok);
                Delete(pOldText);

            }
        }

        internal static void DeleteTextPos(Position pPos)
        {
            if (pPos != null && pPos.RtfTextID != null)
            {
                var vOldText = pPos.RtfTextMem;
                // Both the key and the navigation property are cleared so neither still links the
                // position to the text when PositionDal.Update saves it.
                pPos.RtfTextID = null; // !WICHTIG!
                pPos.RtfText = null; // !WICHTIG!
                PositionDal.Update(pPos);
                Delete(vOldText);
            }
        }

        /// <summary>
        /// Deletes the given IDs with one raw SQL command, skipping IDs still used by a document
        /// slot or a DokTexte row. For example, IDs 3, 5 and 7, with 5 used as a Haupttext, delete
        /// only 3 and 7. Neither change tracking nor AppData.TexteList is updated.
        /// </summary>
        public static void DeleteBulk(IEnumerable<int> pTextIds, DbDal pCtx = null)
        {
            if (pTextIds.Any())
            {
                Common.Dbg("TexteDal DeleteBulk 1");
                DbDal vCtx = null;
                try
                {
                    vCtx = pCtx ?? new DbDal("DbDal");

                    var vDokTextIds = vCtx.Dokumente
                        .Where(x => x.SchlusstextID != null)
                        .Select(x => x.SchlusstextID.Value)
                        .Distinct();

                    var vHaupttextIds = vCtx.Dokumente
                        .Where(x => x.HaupttextID != null)
                        .Select(x => x.HaupttextID.Value)
                        .Distinct();

                    var vKopftextIds = vCtx.Dokumente
                        .Where(x => x.KopftextID != null)
                        .Select(x => x.KopftextID.Value)
                        .Distinct();

                    var vExtratextIds = vCtx.Dokumente
                        .Where(x => x.ExtratextID != null)
                        .Select(x => x.ExtratextID.Value)
                        .Distinct();

                    var vNeuerfassungRtfTextIds = vCtx.DokTexte
                        .Where(x => x.RtfTextID != null)
                        .Select(x => x.RtfTextID.Value)
                        .Distinct();

                    // The unions stay IQueryable and run as a single database query at ToList;
                    // vDeletableTextIds holds the IDs still referenced.
                    List<int> vDeletableTextIds = vDokTextIds
                        .Union(vHaupttextIds)
                        .Union(vKopftextIds)
                        .Union(vExtratextIds)
                        .Union(vNeuerfassungRtfTextIds)
                        .Distinct()
                        .ToList();

                    // Except runs in memory and drops duplicates; if every ID is still referenced,
                    // no command is sent.
                    var vIdsWithout = pTextIds.Except(vDeletableTextIds).Distinct().ToList();
                    if (vIdsWithout.Any())
                    {
                        string vInListIds = DbHelpers.GetIdsFormatted(vIdsWithout);
                        string vCmd = $"DELETE [Texte] WHERE [ID] IN ({vInListIds})";
                        vCtx.Database.ExecuteSqlCommand(vCmd);
                    }
                }
                catch (System.Exception vEx)
                {
                    Common.LogException(vEx);
                }
                finally
                {
                    if (pCtx == null) vCtx?.Dispose();
                }

                Common.Dbg("TexteDal DeleteBulk 2");
            }
        }

        static bool OldTextIsTemplate(Text pOldText)
        {
            bool vResult = false;
            if (pOldText != null)
            {
                var vUsedTexts = AppData.DokTextList
                    .Select(x => x.RtfTextID).ToHashSet();
                vResult = vUsedTexts.Contains(pOldText.ID);
            }
            return vResult;
        }

        /// <summary>
        /// A text counts as blank when the string is blank, or when its RTF has no visible text and
        /// no picture; an image-only RTF is therefore kept.
        /// </summary>
        public static bool TextIsNullOrWhitespace(string pNewText, RichEditControl pRce = null)
        {
            if (string.IsNullOrWhiteSpace(pNewText)) return true;
            return string.IsNullOrWhiteSpace(RtfHelpers.GetPlainTextFromRtf(pNewText, pRce)) && !RtfContainsImg(pNewText);
        }

        public static bool RtfContainsImg(string pRtfText)
        {
            if (string.IsNullOrWhiteSpace(pRtfText)) return false;
            // \pict is the RTF control word for an embedded picture.
            return pRtfText.Contains("\\pict");
        }

        /// <summary>
        /// Sorting by LastDateChanged descending makes the most recently changed text win when
        /// several share the same content.
        /// </summary>
        public static Dictionary<string, Text> GetDictCacheByTextValue()
        {
            var vDict = new Dictionary<string, Text>();
            var vTexts = AppData.TexteList
                .OrderByDescending(x => x.LastDateChanged)
                .ToList();
            foreach (var vText in vTexts)
            {
                var vKey = vText.TextVal;
                if (!vDict.ContainsKey(vKey))
                {
                    vDict.Add(vKey, vText);
                }
            }
            return vDict;
        }
    }
}
