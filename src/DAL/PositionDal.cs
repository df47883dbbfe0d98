/*
 * Reads, inserts, updates and deletes document line items (Position) through the DbDal Entity
 * Framework context, and keeps stock and order numbers in step with those changes. Most methods
 * accept an optional context: a passed one is used and left open, while one created inside the
 * method is disposed in its finally block. Writes that touch stock call DokumentDal.MakeLager
 * before saving the position, with Subtract on insert, Renew on update and Add on delete.
 * Exceptions are logged via Common.LogException and swallowed, so callers get null or a silent
 * no-op instead of an error. The Async variants only wrap the synchronous methods in Task.Run.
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
    public static class PositionDal
    {
        /// <summary>
        /// Returns all positions, or with a date only those whose LastDateChanged is at or after
        /// it, so a caller can fetch just what changed since its last refresh; on any exception it
        /// logs and returns null rather than an empty list.
        /// </summary>
        public static List<Position> Read(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            Common.Dbg("PositionDal Read 1");
            List<Position> lPosList = null;
            DbDal lCtx = null;
            try
            {
                // A passed context is reused and left open; only a context created here is
                // disposed in finally.
                lCtx = pCtx ?? new DbDal();
                IQueryable<Position> lP = lCtx.Positionen;
                if (pLastDateRefreshed.HasValue)
                {
                    lP = lP.Where(pX => pX.LastDateChanged >= pLastDateRefreshed);
                }

                lPosList = lP.ToList();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                if (pCtx == null)
                {
                    lCtx?.Dispose();
                }
            }

            Common.Dbg("PositionDal Read 2");
            return lPosList;
        }

        public static async Task<List<Position>> ReadAsync(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
           // Runs Read on a thread pool thread; a passed context is then used from that thread.
           return await Task.Run(() => Read(pLastDateRefreshed, pCtx));
        }
        
        
        /// <summary>
        /// Inserts a position at order number pIdx into pDok and moves the later positions up by
        /// one. Either a fresh default or pCopyFromPosition is used; with a copy, the passed object
        /// itself is changed and inserted, not a clone of it. Stock is reduced through Add unless
        /// pProduktIsNeedLagerHandling is false.
        /// </summary>
        public static Position Create(Dokument pDok, int pIdx, decimal? pUstProzent = null, Position pCopyFromPosition = null, bool pProduktIsNeedLagerHandling = true)
        {
            Position lPos;
            using (var lCtx = new DbDal())
            {
                lPos = pCopyFromPosition ?? CreateDefault(pDok, pIdx);
                // ID is reset to 0 so that a copied position is inserted as a new row instead of
                // reusing the source's key.
                lPos.ID = 0;
                lPos.Index = pIdx;
                lPos.DokumentID = pDok.ID;
                // A null pUstProzent falls back to the standard VAT rate from AppSettings.
                lPos.Ustprozent = pUstProzent ?? AppSettings.StandardUst;
                
                
                
                // Add saves in its own context; if it fails, the error is only logged and the
                // reindexing below still runs.
                Add(lPos, pDok.DokumentTyp, pProduktIsNeedLagerHandling);
                // Every position in the document's list whose Index is at least the new one's is
                // shifted up by one, e.g. with existing positions 1, 2 and 3 and pIdx 2, the old 2
                // and 3 become 3 and 4.
                ReIndexWhenAddPositions(pDok.PositionList.Where(x => x.Index >= lPos.Index).ToArray(), lCtx);

                AppSettings.Save(lCtx, true);
            }

            return lPos;
        }


        public static async Task<Position> CreateAsync(Dokument pDok, int pIdx, decimal? pUst = null, Position pCopyFromPosition = null, bool pProduktIsNeedLagerHandling = true)
        {
            return await Task.Run(() => Create(pDok, pIdx, pUst, pCopyFromPosition, pProduktIsNeedLagerHandling));
        }


        /// <summary>
        /// Builds an unsaved position stamped with the current time; Create then sets ID, VAT and
        /// the rest before inserting it.
        /// </summary>
        public static Position CreateDefault(Dokument pDok, int pIdx)
        {
            return new Position
            {
                Index = pIdx,
                LastDateChanged = DateTime.Now,
                DokumentID = pDok.ID
            };
        }



        public static async Task DeletePhysicalAsync(List<Position> pPositions, Dokument pDok)
        {
            await Task.Run(() => DeletePhysical(pPositions, pDok));
        }


        /// <summary>
        /// Physische Löschung in DB.
        /// Alle rtfTexte der Positionen werdn auch gelöscht.
        /// </summary>
        /// <param name="pPositions"></param>
        public static void DeletePhysical(List<Position> pPositions, Dokument pDok)
        {
            Common.Dbg("PositionDal DeletePhysical 1");
            try
            {
                // All deletions share one context, but each position is saved on its own, so an
                // exception part-way stops the loop and leaves the earlier positions already
                // deleted.
                using (var lCtx = new DbDal())
                {
                    foreach (var lPos in pPositions)
                    {
                        // The RTF text reference is read before the row is deleted so it can still
                        // be removed afterwards.
                        var lRtfText = lPos.RtfTextMem;

                        // 1. add products back 
                        // we don't want to substract when we need to delete a position
                        DokumentDal.MakeLager(lPos, lCtx, DAL.LagerMode.Add, pDok.DokumentTyp); // NOTE: need stock handling cause user wants to delete the position

                        // 2. Delete position
                        var lDeletePos = new Position { ID = lPos.ID };
                        // A stub carrying only the key is marked Deleted, so the row is removed
                        // without loading the full entity first.
                        lCtx.Entry(lDeletePos).State = System.Data.Entity.EntityState.Deleted;
                        lCtx.SaveChanges();
                        // Also drops the position from the in-memory AppData.PositionDict.
                        AppData.PositionDict.Remove(lPos);

                        // 3. Delete Rtf
                        if (lRtfText != null)
                        {
                            TexteDal.Delete(lRtfText, lCtx);
                        }
                    }

                    // NOTE: for refresh UI
                    if (pDok.PositionList.Any())
                    {
                        // Renumbers the document's remaining positions from 1 in list order,
                        // closing the gap left by the deleted ones; ReIndexAllList opens its own
                        // context here.
                        ReIndexAllList(pDok.PositionList.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            
                        
            Common.Dbg("PositionDal DeletePhysical 2");
        }


        /// <summary>
        /// Increments each given position's Index by one and saves them with the caller's context
        /// via UpdateBulk; Create uses this to make room for an inserted position.
        /// </summary>
        public static void ReIndexWhenAddPositions(Position[] pPosList, DbDal pDal)
        {
            foreach (var lPos in pPosList)
            {
                lPos.Index += 1;
                lPos.LastDateChanged = DateTime.Now;
            }

            UpdateBulk(pPosList, pDal);
        }

        
        /// <summary>
        /// Writes Index = array slot + 1 for every non-null entry, so the list order becomes the
        /// 1-based order in the database, e.g. three items get 1, 2 and 3. A null slot is skipped
        /// but still counted, which leaves a gap in the numbering.
        /// </summary>
        public static void ReIndexAllList(Position[] pPosList, DbDal pCtx = null)
        {
            Common.Dbg("PositionDal ReIndexAllList 1");
            
            DbDal lCtx = null;
            try
            {
                lCtx = pCtx ?? new DbDal();
                // Change detection is switched off because only explicitly marked properties are
                // saved; on a passed-in context the setting stays off after this method returns.
                lCtx.Configuration.AutoDetectChangesEnabled = false;

                for (var i = 0; i < pPosList.Length; i++)
                {
                    var lPos = pPosList[i];
                    if (lPos != null)
                    {
                        // Only the database rows are renumbered, through detached stubs; the
                        // Position objects in pPosList keep their previous Index values.
                        var lUpdatePos = new Position
                        {
                            ID = lPos.ID,
                            Index = i + 1,
                            LastDateChanged = DateTime.Now
                        };

                        lCtx.Positionen.Attach(lUpdatePos);
                        // Marking just Index and LastDateChanged as modified makes the UPDATE
                        // touch only these two columns, so the stub's other default values are not
                        // written.
                        lCtx.Entry(lUpdatePos).Property(x => x.Index).IsModified = true;
                        lCtx.Entry(lUpdatePos).Property(x => x.LastDateChanged).IsModified = true;
                    }
                }

                lCtx.SaveChanges();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                if (pCtx == null)
                {
                    lCtx?.Dispose();
                }
            }

            Common.Dbg("PositionDal ReIndexAllList 2");
        }


        /// <summary>
        /// Overload that creates and disposes its own context.
        /// </summary>
        internal static void UpdateBulk(ICollection<Position> pOsition)
        {
            using (var lCtx = new DbDal())
            {
                UpdateBulk(pOsition, lCtx);
            }
        }
        public static void UpdateBulk(IEnumerable<Position> pDokumentPosition, DbDal pCtx)
        {
            Common.Dbg("PositionDal UpdateBulk Start");
            try
            {
                // The input is materialised once so the objects stamped with the new time are the
                // same ones handed to AddOrUpdate; a lazily built sequence would otherwise be
                // enumerated twice and could yield new objects.
                var lDokPositions = pDokumentPosition as Position[] ?? pDokumentPosition.ToArray();
                foreach (var lPos in lDokPositions)
                {
                    lPos.LastDateChanged = DateTime.Now;
                }

                // AddOrUpdate matches each position by its primary key, inserting those without a
                // matching row and overwriting all columns of those with one.
                pCtx.Positionen.AddOrUpdate(lDokPositions);
                pCtx.SaveChanges();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }

            Common.Dbg("PositionDal UpdateBulk End");
        }


        /// <summary>
        /// Unlike the synchronous overload, this one always uses a fresh context created inside the
        /// background task.
        /// </summary>
        public static async Task UpdateBulkAsync(IEnumerable<Position> pDokumentPosition)
        {
            await Task.Run(() =>
            {
                using (var lCtx = new DbDal())
                {
                    UpdateBulk(pDokumentPosition, lCtx);
                }
            });
        }


        /// <summary>
        /// Saves a single position with AddOrUpdate after stamping LastDateChanged; the context
        /// handling is the same as in Read.
        /// </summary>
        public static void Update(Position pPosition, DbDal pDal = null)
        {
            Common.Dbg("PositionDal Update Start");

            DbDal lCtx = null;
            try
            {
                lCtx = pDal ?? new DbDal();

                pPosition.LastDateChanged = DateTime.Now;
                lCtx.Positionen.AddOrUpdate(pPosition);
                lCtx.SaveChanges();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            finally
            {
                if (pDal == null)
                {
                    lCtx?.Dispose();
                }
            }

            Common.Dbg("PositionDal Update End");
        }



        public static async Task UpdateWithLagerAsync(Position pPosition, DokumentTyp pCurrentDokumentTyp, bool pNeedStockHandling = true)
        {
            await Task.Run(() => UpdateWithLager(pPosition, pCurrentDokumentTyp, pNeedStockHandling));
        }
        /// <summary>
        /// Adjusts stock for the changed position and then saves it, both in one context; Update is
        /// given that context, so it does not dispose it.
        /// </summary>
        public static void UpdateWithLager(Position pPosition, DokumentTyp pCurrentDokumentTyp, bool pNeedStockHandling = true)
        {
            Common.Dbg("PositionDal Update Start");

            try
            {
                using (var lCtx = new DbDal())
                {
                    // With pNeedStockHandling false only the position is saved and stock is left
                    // as it is.
                    if (pNeedStockHandling)
                    {
                        // 1. NOTE: we need first add to lager cause we casn not make minues lager if where is need => -1 is invalid
                        DokumentDal.MakeLager(pPosition, lCtx, DAL.LagerMode.Renew, pCurrentDokumentTyp);
                    }

                    // 2. Update Position
                    Update(pPosition, lCtx);
                }
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }
            
            Common.Dbg("PositionDal Update End");
        }


        /// <summary>
        /// Inserts the position after adjusting stock for it in Subtract mode; both steps share one
        /// context, and the position is stamped with the current time before either step.
        /// </summary>
        public static void Add(Position pPosition, DokumentTyp pCurrentDokumentTyp, bool pNeedStockHandling = true)
        {
            Common.Dbg("PositionDal Insert Start");

            try
            {
                using (var lCtx = new DbDal())
                {                    
                    pPosition.LastDateChanged = DateTime.Now;

                    if (pNeedStockHandling)
                    {
                        // 1. NOTE: we need first add to lager cause we casn not make minues lager if where is need => -1 is invalid
                        DokumentDal.MakeLager(pPosition, lCtx, DAL.LagerMode.Subtract, pCurrentDokumentTyp);
                    }

                    // 2. Add position to doc               
                    lCtx.Positionen.Add(pPosition);
                    lCtx.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
            }

            Common.Dbg("PositionDal Insert End");
        }



        /// <summary>
        /// Same as UpdateWithLagerAsync.
        /// </summary>
        public static async Task UpdateAsync(Position pDokumentPosition, DokumentTyp pCurrentDokumentTyp, bool pNeedStockHandling = true)
        {
            
            await Task.Run(() => UpdateWithLager(pDokumentPosition, pCurrentDokumentTyp, pNeedStockHandling));
        }



        /// <summary>
        /// Detaches the product from a position: stock is renewed first, while ProduktID is still
        /// set, and only then are the product references cleared, the owning document recalculated
        /// and both the position and the document saved.
        /// </summary>
        public static async Task RemoveProduktFromPosition(Position pPosition, Dokument pCurrentItem)
        {
            await Task.Run(() =>
            {
                using (DbDal lCtx = new DbDal())
                {
                    // 1. add product back to lager
                    DokumentDal.MakeLager(pPosition, lCtx, LagerMode.Renew, pCurrentItem.DokumentTyp);

                    // 2. Remove product from position
                    pPosition.Produkt = null;
                    pPosition.ProduktID = null;
                    // Recalculates the owning document, if there is one, now that the product is
                    // gone.
                    pPosition.GetDokument()?.Calc(true);

                    // Stock handling is off here because it was already done above; this call
                    // saves the position in its own separate context.
                    UpdateWithLager(pPosition, pCurrentItem.DokumentTyp, false);
                    DokumentDal.Update(new List<Dokument> {pCurrentItem}, lCtx);

                    lCtx.SaveChanges();
                }
            });
        }



        /// <summary>
        /// Builds a DokumentTyp.Registrierkasse document from text lines of the form
        /// Name;Menge;Brutto;Rabatt;Ust;Beschreibung, one position per line. Trailing fields may be
        /// missing and then keep their defaults, e.g. the line Brot;2;3 sets Name, Menge and Brutto
        /// from Brot, 2 and 3, while VAT stays at the AppSettings.StandardUst set by Create.
        /// </summary>
        internal static void CreatePositionsFromArray(string[] pLines)
        {
            var lDok = DokumentDal.CreatePhysical(DokumentTyp.Registrierkasse);
            using (var lCtx = new DbDal())
            {
                // The document is attached so that changes to it and its Position collection are
                // tracked by this context and written by the final SaveChanges.
                lCtx.Dokumente.Attach(lDok);
                for (var i = 0; i < pLines.Length; i++)
                {
                    var lPartArray = pLines[i].Split(';');

                    // Create already inserts a bare position with Index i, counting from 0, and
                    // saves it in separate contexts; the parsed values below are set on the
                    // returned object.
                    var lPos = Create(lDok, i);
                    lCtx.Positionen.Attach(lPos);

                    if (lPartArray.Length >= 1)
                    {
                        lPos.Name = lPartArray[0].ToNullString();
                    }

                    if (lPartArray.Length >= 2)
                    {
                        lPos.Menge = (lPartArray[1].ToNullString()).ToDecimal();
                    }

                    if (lPartArray.Length >= 3)
                    {
                        lPos.Brutto = (lPartArray[2].ToNullString()).ToDecimal();
                    }

                    // Prices from the text are always treated as gross.
                    lPos.IstPreisBrutto = true;

                    if (lPartArray.Length >= 4)
                    {
                        lPos.Rabatt = Common.GetDecimalFromPercent(lPartArray[3].ToNullString());
                    }

                    if (lPartArray.Length >= 5)
                    {
                        lPos.Ustprozent = Common.GetDecimalFromPercent(lPartArray[4].ToNullString());
                    }

                    if (lPartArray.Length >= 6)
                    {
                        lPos.Beschreibung = lPartArray[5].ToNullString();
                    }


                    lPos.LastDateChanged = DateTime.Now;

                    lDok.Position.Add(lPos);
                }
                
                // Totals, payments and the VAT breakdown are computed once, after all lines have
                // been added.
                lDok.Calc(true);
                lDok.CalcZahlungen();
                lDok.CalcUStItemList(false);

                lCtx.SaveChanges();
            }
        }

        /// <summary>
        /// Fills a position from a product without saving it. Only one price is copied, gross or
        /// net depending on AppSettings.PreiseSindBrutto, and RenewPreise derives the other price
        /// values from it. ProduktID is set, but the Produkt navigation property is not.
        /// </summary>
        public static void CopyFromProdukt(Position pPosition, Produkt pProdukt)
        {
            pPosition.Name = pProdukt.Name;
            pPosition.Ustprozent = pProdukt.Ust;
            if (AppSettings.PreiseSindBrutto)
            {
                pPosition.IstPreisBrutto = true;
                pPosition.Brutto = pProdukt.Bruttopreis ?? pProdukt.Nettopreis;
            }
            else
            {
                pPosition.IstPreisBrutto = false;
                pPosition.Netto = pProdukt.Nettopreis;
            }

            pPosition.Beschreibung = pProdukt.Beschreibung;
            pPosition.ProduktID = pProdukt.ID;
            pPosition.Einheit = pProdukt.Einheit;

            // NOTE: we need to refersh Brutto, Netto, NettoUst, ....
            pPosition.RenewPreise();

            CopyFreeFieldsFromProdukt(pPosition, pProdukt);
            CopyZfFieldsFromProdukt(pPosition, pProdukt);
        }

        /// <summary>
        /// Copies the ten ZfFeld texts, the three ZfDatum dates and the three ZfZahl numbers from
        /// the product onto the position.
        /// </summary>
        public static void CopyZfFieldsFromProdukt(Position position, Produkt produkt)
        {
            position.ZfFeld1 = produkt.ZfFeld1;
            position.ZfFeld2 = produkt.ZfFeld2;
            position.ZfFeld3 = produkt.ZfFeld3;
            position.ZfFeld4 = produkt.ZfFeld4;
            position.ZfFeld5 = produkt.ZfFeld5;
            position.ZfFeld6 = produkt.ZfFeld6;
            position.ZfFeld7 = produkt.ZfFeld7;
            position.ZfFeld8 = produkt.ZfFeld8;
            position.ZfFeld9 = produkt.ZfFeld9;
            position.ZfFeld10 = produkt.ZfFeld10;

            position.ZfDatum1 = produkt.ZfDatum1;
            position.ZfDatum2 = produkt.ZfDatum2;
            position.ZfDatum3 = produkt.ZfDatum3;

            position.ZfZahl1 = produkt.ZfZahl1;
            position.ZfZahl2 = produkt.ZfZahl2;
            position.ZfZahl3 = produkt.ZfZahl3;
        }

            /// <summary>
            /// Copies Feld1 to Feld20, Zahl1 to Zahl10 and Datum1 to Datum6 from the product to the
            /// position; the Zf fields are handled separately by CopyZfFieldsFromProdukt.
            /// </summary>
            public static void CopyFreeFieldsFromProdukt(Position pPosition, Produkt pProdukt)
        
            {
                
                        pPosition.Feld1 = pProdukt.Feld1;
                        pPosition.Feld2 = pProdukt.Feld2;
                        pPosition.Feld3 = pProdukt.Feld3;
                        pPosition.Feld4 = pProdukt.Feld4;
                        pPosition.Feld5 = pProdukt.Feld5;
                        pPosition.Feld6 = pProdukt.Feld6;
                        pPosition.Feld7 = pProdukt.Feld7;
                        pPosition.Feld8 = pProdukt.Feld8;
                        pPosition.Feld9 = pProdukt.Feld9;
                        pPosition.Feld10 = pProdukt.Feld10;
                        pPosition.Feld11 = pProdukt.Feld11;
                        pPosition.Feld12 = pProdukt.Feld12;
                        pPosition.Feld13 = pProdukt.Feld13;
                        pPosition.Feld14 = pProdukt.Feld14;
                        pPosition.Feld15 = pProdukt.Feld15;
                        pPosition.Feld16 = pProdukt.Feld16;
                        pPosition.Feld17 = pProdukt.Feld17;
                        pPosition.Feld18 = pProdukt.Feld18;
                        pPosition.Feld19 = pProdukt.Feld19;
                        pPosition.Feld20 = pProdukt.Feld20;
                        
                        pPosition.Zahl1 = pProdukt.Zahl1;
                        pPosition.Zahl2 = pProdukt.Zahl2;
                        pPosition.Zahl3 = pProdukt.Zahl3;
                        pPosition.Zahl4 = pProdukt.Zahl4;
                        pPosition.Zahl5 = pProdukt.Zahl5;
                        pPosition.Zahl6 = pProdukt.Zahl6;
                        pPosition.Zahl7 = pProdukt.Zahl7;
                        pPosition.Zahl8 = pProdukt.Zahl8;
                        pPosition.Zahl9 = pProdukt.Zahl9;
                        pPosition.Zahl10 = pProdukt.Zahl10; 
                        
                        pPosition.Datum1 = pProdukt.Datum1;
                        pPosition.Datum2 = pProdukt.Datum2;
                        pPosition.Datum3 = pProdukt.Datum3;
                        pPosition.Datum4 = pProdukt.Datum4;
                        pPosition.Datum5 = pProdukt.Datum5;
                        pPosition.Datum6 = pProdukt.Datum6;
                   
            }
        

        /// <summary>
        /// Copies the same Feld, Zahl and Datum fields from the first position to the second; the
        /// Zf fields are not included.
        /// </summary>
        public static void CopyFreeFieldsPos(Position pOriginalPos, Position vNeuePosition)
        {
            vNeuePosition.Feld1 = pOriginalPos.Feld1;
            vNeuePosition.Feld2 = pOriginalPos.Feld2;
            vNeuePosition.Feld3 = pOriginalPos.Feld3;
            vNeuePosition.Feld4 = pOriginalPos.Feld4;
            vNeuePosition.Feld5 = pOriginalPos.Feld5;
            vNeuePosition.Feld6 = pOriginalPos.Feld6;
            vNeuePosition.Feld7 = pOriginalPos.Feld7;
            vNeuePosition.Feld8 = pOriginalPos.Feld8;
            vNeuePosition.Feld9 = pOriginalPos.Feld9;
            vNeuePosition.Feld10 = pOriginalPos.Feld10;
            vNeuePosition.Feld11 = pOriginalPos.Feld11;
            vNeuePosition.Feld12 = pOriginalPos.Feld12;
            vNeuePosition.Feld13 = pOriginalPos.Feld13;
            vNeuePosition.Feld14 = pOriginalPos.Feld14;
            vNeuePosition.Feld15 = pOriginalPos.Feld15;
            vNeuePosition.Feld16 = pOriginalPos.Feld16;
            vNeuePosition.Feld17 = pOriginalPos.Feld17;
            vNeuePosition.Feld18 = pOriginalPos.Feld18;
            vNeuePosition.Feld19 = pOriginalPos.Feld19;
            vNeuePosition.Feld20 = pOriginalPos.Feld20;
            
            
            vNeuePosition.Zahl1 = pOriginalPos.Zahl1;
            vNeuePosition.Zahl2 = pOriginalPos.Zahl2;
            vNeuePosition.Zahl3 = pOriginalPos.Zahl3;
            vNeuePosition.Zahl4 = pOriginalPos.Zahl4;
            vNeuePosition.Zahl5 = pOriginalPos.Zahl5;
            vNeuePosition.Zahl6 = pOriginalPos.Zahl6;
            vNeuePosition.Zahl7 = pOriginalPos.Zahl7;
            vNeuePosition.Zahl8 = pOriginalPos.Zahl8;
            vNeuePosition.Zahl9 = pOriginalPos.Zahl9;
            vNeuePosition.Zahl10 = pOriginalPos.Zahl10;

            vNeuePosition.Datum1 = pOriginalPos.Datum1;
            vNeuePosition.Datum2 = pOriginalPos.Datum2;
            vNeuePosition.Datum3 = pOriginalPos.Datum3;
            vNeuePosition.Datum4 = pOriginalPos.Datum4;
            vNeuePosition.Datum5 = pOriginalPos.Datum5;
            vNeuePosition.Datum6 = pOriginalPos.Datum6;
        }

        /// <summary>
        /// Deletes all positions of the given documents with one SQL statement run directly on the
        /// database, e.g. IDs 3 and 7 give DELETE [Positionen] WHERE [DokumentID] IN (3,7). This
        /// bypasses change tracking, so position entities already loaded in vCtx are not updated.
        /// An empty list sends no statement.
        /// </summary>
        public static void DeleteBulkForDok(List<int> vDokIds, string vFormattedDokIds, DbDal vCtx)
        {
            Common.Dbg("Start delete positions");
            if (vDokIds.Any())
            {
                //NOTE: we need string.Format cause where in "Any()" is not implemented
                var lSqlPositionenDelete = string.Format("DELETE [Positionen] WHERE [DokumentID] IN ({0})", string.Join(",", vDokIds));
                vCtx.Database.ExecuteSqlCommand(lSqlPositionenDelete);
            }
            Common.Dbg("End delete positions");
        }
    }
}
