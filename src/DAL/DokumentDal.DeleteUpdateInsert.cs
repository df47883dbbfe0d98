/*
 * Reads and writes Dokumente rows through DbDal contexts and keeps the in-memory AppData lists in
 * step with what was deleted. SetDokumentNummer works out the next number for a document type from
 * the stored documents and writes it into the matching AppSettings counter. Deletion starts from a
 * document selection, bulk-deletes the dependent rows, then the documents and finally their texts,
 * and then drops the same objects from the AppData caches. Update, Insert and ImportJson stamp
 * LastDateChanged and save with SaveChanges. ImportJson uses caller-owned dictionaries, keyed by
 * name or text content, to reuse customers, products and texts across the whole batch. Failures
 * are logged and not rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using GemBox.Spreadsheet;


namespace SelteFen.DAL
{

    public static partial class DokumentDal
    {
        /// <summary>
        /// Takes the number of the newest document of the given type, not the highest number, and
        /// stores that number plus one in AppSettings. Documents with a null Typ or Status, or with
        /// Status 200, never count.
        /// </summary>
        private static void SetDokumentNummer(DbDal pDal, Konfig.DokumentTyp? pDokTyp)
        {
            Common.Dbg("Filtered list query start");
            int? vNummer = null;

            IQueryable<Dokument> vTempFilteredList;

            // For the three reminder kinds the filter ignores the requested type and takes Typ 8,
            // 9 or 10 together. All three therefore continue one shared sequence, matching the
            // single MahnungNummer counter set in the switch below.
            if (pDokTyp is DokumentTyp.Zahlungserinnerung or DokumentTyp.ErsteMahnung or DokumentTyp.LetzteMahnung)
            {
                vTempFilteredList =
                    pDal.Dokumente.Where(vX =>
                        vX.Typ != null && vX.Status != null && vX.Status != (int)DokumentStatus.Deleted &&
                        (vX.Typ == (int)DokumentTyp.Zahlungserinnerung || vX.Typ == (int)DokumentTyp.ErsteMahnung || vX.Typ == (int)DokumentTyp.LetzteMahnung));
            }
            else
            {
                vTempFilteredList = pDal.Dokumente.Where(vX => vX.Typ != null && vX.Status != null && vX.Status != (int)DokumentStatus.Deleted && vX.Typ == (int)pDokTyp);
            }

            // Only Nummer and Datum are loaded; the ordering below runs in memory on these pairs.
            var vLast = vTempFilteredList
                .Select(x => new { x.Nummer, x.Datum })
                .ToList();

            if (AppSettings.UseSpecialSort)
            {
                // Sorting is by what ToNullYear and ToNullMonth return for Datum, then by Nummer
                // within that group. Example: number 5 in a later month beats number 9 in an
                // earlier month, so the next number becomes 6.
                var vMax = vLast.OrderByDescending(pX => pX.Datum.ToNullYear())
                    .ThenByDescending(pX => pX.Datum.ToNullMonth())
                    .ThenByDescending(pX => pX.Nummer)
                    .FirstOrDefault();
                if (vMax != null)
                {
                    vNummer = vMax.Nummer;
                }
            }
            else
            {
                // Here the full value from ToNullDate decides, and Nummer only breaks ties between
                // documents with the same date.
                var vMax = vLast.OrderByDescending(pX => pX.Datum.ToNullDate())
                    .ThenByDescending(pX => pX.Nummer)
                    .FirstOrDefault();
                if (vMax != null)
                {
                    vNummer = vMax.Nummer;
                }
            }

            Common.Dbg("Filtered list query end");

            // If no document matched, vNummer stays null, ++ on a null int? yields null, and ??
            // turns that into 1. Otherwise, for example, 41 becomes 42. Types with no case here
            // leave every counter unchanged.
            switch (pDokTyp)
            {
                case Konfig.DokumentTyp.Angebot:
                    AppSettings.Angebotnummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung:
                    AppSettings.Rechnungnummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung2:
                    AppSettings.Rechnung2nummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung3:
                    AppSettings.Rechnung3nummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung4:
                    AppSettings.Rechnung4nummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung5:
                    AppSettings.Rechnung5nummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung6:
                    AppSettings.Rechnung6nummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung7:
                    AppSettings.Rechnung7nummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung8:
                    AppSettings.Rechnung8nummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung9:
                    AppSettings.Rechnung9nummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Rechnung10:
                    AppSettings.Rechnung10nummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Auftragsbestätigung:
                    AppSettings.Auftragnummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Lieferschein:
                    AppSettings.Lieferscheinnummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Gutschrift:
                    AppSettings.Gutschriftnummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Bestellung:
                    AppSettings.BestellungNummer = ++vNummer ?? 1;
                    break;

                // All three reminder kinds write the same counter, in line with the shared filter
                // above.
                case Konfig.DokumentTyp.Zahlungserinnerung:
                case Konfig.DokumentTyp.ErsteMahnung:
                case Konfig.DokumentTyp.LetzteMahnung:
                    AppSettings.MahnungNummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.Brief:
                    AppSettings.BriefNummer = ++vNummer ?? 1;
                    break;


                case Konfig.DokumentTyp.Wareneingang:
                    AppSettings.WareneingangNummer = ++vNummer ?? 1;
                    break;

                case Konfig.DokumentTyp.OffenerAuftrag:
                    AppSettings.OffenerAuftragNummer = ++vNummer ?? 1;
                    break;
                case Konfig.DokumentTyp.Registrierkasse:
                    AppSettings.RegistrierkasseNummer = ++vNummer ?? 1;
                    break;
                case Konfig.DokumentTyp.ERechnung:
                    AppSettings.ERechnungnummer = ++vNummer ?? 1;
                    break;
            }
        }

        /// <summary>
        /// Runs the synchronous Delete on a thread-pool thread so the caller can await it.
        /// </summary>
        public static async Task DeleteAsync(Dokument[] pSelectedDoks)
        {
            await Task.Run(() =>
            {
                Delete(pSelectedDoks);
            });
        }

        /// <summary>
        /// Removes the selected documents and everything hanging off them from the database in one
        /// fresh context, then removes the same objects from the AppData caches. An empty selection
        /// does nothing.
        /// </summary>
        public static async Task DeletePhysicalAsync(Dokument[] pSelectedDoks)
        {
            Common.Dbg("Start DeletePhysicalAsync");

            await Task.Run(() =>
            {
                using var vDbDal = new DbDal();
                vDbDal.Configuration.ProxyCreationEnabled = true;
                vDbDal.Configuration.LazyLoadingEnabled = true;

                List<int> vAllDokumentenIds = pSelectedDoks.Select(pX => pX.ID).ToList();
                if (vAllDokumentenIds.Any())
                {
                    // Position IDs are taken from the in-memory documents before any rows go,
                    // because they are needed to find the time and license-key assignments.
                    List<int> vAllPositionsIds = pSelectedDoks.SelectMany(pX => pX.PositionList).Select(y => y.ID).ToList();

                    string vFormattedDokIds = Konfig.DbHelpers.GetIdsFormatted(vAllDokumentenIds);

                    // The assignments to clear are found in the cached AppData lists, not by a
                    // database query, so entries missing from those caches are not included.
                    ZeiterfassungDal.BulkDeletePosAssignments(AppData.ZeiterFassungList
                        .Where(pX => pX.PositionID.HasValue && vAllPositionsIds.Contains(pX.PositionID.Value)).Select(x => x.ID)
                        .ToList(), vDbDal);

                    LicenseKeyDal.BulkDeletePosAssignments(AppData.LicenseKeyList.GetAll().Where(pX => pX.PositionID.HasValue && vAllPositionsIds.Contains(pX.PositionID.Value)).Select(x => x.ID)
                        .ToList(), vDbDal);

                    // Order matters: rows that refer to a document go before the Dokumente rows.
                    // The texts go after the documents that point at them through KopftextID,
                    // HaupttextID, ExtratextID and SchlusstextID.
                    PositionDal.DeleteBulkForDok(vAllDokumentenIds, vFormattedDokIds, vDbDal);
                    BuchungDal.DeleteBulkForDok(vFormattedDokIds, vDbDal);
                    WiederholungDal.DeleteBulkForDok(vFormattedDokIds, vDbDal);
                    AnhangDal.DeleteBulkForDok(vFormattedDokIds, vDbDal);
                    DeleteBulkByID(vFormattedDokIds, vDbDal);

                    var vKopftextIDs = pSelectedDoks.Where(x => x.KopftextID != null).Select(x => x.KopftextID.Value);
                    var vHaupttextIDs = pSelectedDoks.Where(x => x.HaupttextID != null).Select(x => x.HaupttextID.Value);
                    var vExtratextIDs = pSelectedDoks.Where(x => x.ExtratextID != null).Select(x => x.ExtratextID.Value);
                    var vSchlusstextIDs = pSelectedDoks.Where(x => x.SchlusstextID != null).Select(x => x.SchlusstextID.Value);

                    // Union already drops duplicates, so a text shared by several documents or
                    // slots is passed only once.
                    TexteDal.DeleteBulk(vKopftextIDs.Union(vHaupttextIDs).Union(vExtratextIDs).Union(vSchlusstextIDs).Distinct(), vDbDal);

                    // The database work above uses raw SQL, so the app-wide caches would still
                    // hold the deleted objects without this cleanup.
                    foreach (var vCurrentDok in pSelectedDoks)
                    {
                        //cleanup for positions in dictionary
                        foreach (Position vCurPos in vCurrentDok.PositionList)
                        {
                            AppData.PositionDict.Remove(vCurPos);
                        }

                        //cleanup for buchungen
                        foreach (Buchung vCurBuchung in vCurrentDok.GetBuchungen())
                        {
                            AppData.BuchungList.Remove(vCurBuchung);
                        }

                        //cleanup for wiederholungen
                        foreach (Wiederholung vCurRepeat in AppData.WiederholungList
                            .Where(x => x.DokumentID == vCurrentDok.ID)
                            .ToList())
                        {
                            AppData.WiederholungList.Remove(vCurRepeat);
                        }

                        AppData.DokumentList.Remove(vCurrentDok);
                    }
                }
            });

            Common.Dbg("End DeletePhysicalAsync");
        }

        /// <summary>
        /// Runs two raw DELETE statements straight away, outside change tracking. The IN list is
        /// the comma-formatted ID string built by the caller. UserPassData rows with a matching
        /// DokumentID are removed before the Dokumente rows themselves.
        /// </summary>
        private static void DeleteBulkByID(string vFormattedDokIds, DbDal vCtx)
        {
            Common.Dbg("Start delete dokuments");

            string vCmdLoesche = $"DELETE [UserPassData] WHERE [DokumentID] IN ({vFormattedDokIds})";
            vCtx.Database.ExecuteSqlCommand(vCmdLoesche);

            string vCmdLoesche2 = $"DELETE [Dokumente] WHERE [ID] IN ({vFormattedDokIds})";
            vCtx.Database.ExecuteSqlCommand(vCmdLoesche2);

            Common.Dbg("End delete dokuments");
        }


        /// <summary>
        /// AddOrUpdate matches each document by key, inserting it if missing and overwriting the
        /// stored row otherwise. All changes go out in one SaveChanges. A passed context is used as
        /// is; without one a new context is created.
        /// </summary>
        public static void Update(IEnumerable<Dokument> pDokuments, DbDal pCtx = null)
        {
            Common.Dbg("DokumentDal Update 1");

            DbDal vDbDal = null;
            try
            {
                vDbDal = pCtx ?? new DbDal();

                foreach (Dokument vNextDok in pDokuments)
                {
                    vNextDok.LastDateChanged = DateTime.Now;
                    vDbDal.Dokumente.AddOrUpdate(vNextDok);
                }

                vDbDal.SaveChanges();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null)
                {
                    vDbDal?.Dispose();
                }
            }

            Common.Dbg("DokumentDal Update 2");
        }

        /// <summary>
        /// Stamps every document and then adds them all, so one SaveChanges inserts the whole
        /// batch, together with any related objects reachable from them.
        /// </summary>
        public static void Insert(IEnumerable<Dokument> pDokuments, DbDal pCtx = null)
        {
            Common.Dbg("DokumentDal Insert 1");

            DbDal vDbDal = null;
            try
            {
                vDbDal = pCtx ?? new DbDal();

                foreach (Dokument vNextDok in pDokuments)
                {
                    vNextDok.LastDateChanged = DateTime.Now;
                }

                vDbDal.Dokumente.AddRange(pDokuments);
                vDbDal.SaveChanges();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null)
                {
                    vDbDal?.Dispose();
                }
            }

            Common.Dbg("DokumentDal Insert 2");
        }

        /// <summary>
        /// Turns deserialized documents into new Dokumente rows of type pDokumentTyp. Customers,
        /// products and texts are looked up by name or text in the caller's dictionaries, and new
        /// entries are added to them, so the caches grow across calls. A hit links by ID instead of
        /// inserting a duplicate. With the overwrite flags, the imported fields are copied onto the
        /// cached customer or product, which is then saved in a second pass.
        /// </summary>
        public static void ImportJson(IEnumerable<Dokument> pDokuments, Dictionary<string, Kunde> pCustomerCache, Dictionary<string, Produkt> pProductCache, Dictionary<string, Text> pTexteDictCache,
            bool pOverwriteKunde, bool pOverwriteProduct, Konfig.DokumentTyp pDokumentTyp, DbDal pCtx= null)
        {
            Common.Dbg("DokumentDal ImportJson 1");

            DbDal vDb = null;
            try
            {
                vDb = pCtx ?? new DbDal();

                List<Kunde> vAlreadyCachedCustomerList = new();
                List<Produkt> vAlreadyCachedProductsList = new();

                // One rich-edit control is created once and reused for every blank-text check in
                // the loop.
                using DevExpress.XtraRichEdit.RichEditControl vTempEditControl = new();
                foreach (Dokument vCurDoc in pDokuments.ToList())
                {
                    vCurDoc.LastDateChanged = DateTime.Now;
                    // The imported Typ is always replaced by the type chosen for the import.
                    vCurDoc.Typ = (int)pDokumentTyp;

                    if (vCurDoc.KundeJson != null)
                    {
                        string vCustomerKey = vCurDoc.KundeJson.Name;
                        if (!string.IsNullOrWhiteSpace(vCustomerKey))
                        {
                            if (pCustomerCache.TryGetValue(vCustomerKey, out Kunde vFoundCustomer))
                            {
                                // A known customer is linked by KundeID, or by reference while it is
                                // still unsaved, so the imported copy is not inserted again.
                                if (vFoundCustomer != null && vFoundCustomer.ID == 0)
                                {
                                    vCurDoc.Kunde = vFoundCustomer;
                                }
                                else
                                {
                                    vCurDoc.KundeID = vFoundCustomer?.ID;
                                }

                                if (pOverwriteKunde)
                                {
                                    KundeDal.CopyFields(vCurDoc.KundeJson, vFoundCustomer, true);
                                   

                                    // Each cached customer is queued only once, however many
                                    // documents name it.
                                    if (!vAlreadyCachedCustomerList.Contains(vFoundCustomer))
                                    {
                                        vAlreadyCachedCustomerList.Add(vFoundCustomer);
                                    }
                                }
                            }
                            else
                            {
                                // An unknown name inserts the imported customer through the
                                // navigation property. It is cached at once, so later documents
                                // with the same name reuse this same object.
                                vCurDoc.Kunde = vCurDoc.KundeJson;
                                pCustomerCache.Add(vCustomerKey, vCurDoc.KundeJson);
                            }
                        }
                        else
                        {
                            // A customer without a name is always inserted as new and never
                            // cached, so two nameless customers never merge.
                            vCurDoc.Kunde = vCurDoc.KundeJson;
                        }
                    }

                    // Products on the positions follow the same name-keyed reuse, overwrite and
                    // insert rules as customers.
                    foreach (Position vCurPos in vCurDoc.PositionsJson)
                    {
                        if (vCurPos.ProduktJson != null)
                        {
                            var vProductKey = vCurPos.ProduktJson.Name;
                            if (!string.IsNullOrWhiteSpace(vProductKey))
                            {
                                if (pProductCache.TryGetValue(vProductKey, out Produkt vFoundProduct))
                                {
                                    if (vFoundProduct != null && vFoundProduct.ID == 0)
                                    {
                                        vCurPos.Produkt = vFoundProduct;
                                    }
                                    else
                                    {
                                        vCurPos.ProduktID = vFoundProduct?.ID;
                                    }

                                    if (pOverwriteProduct)
                                    {
                                        ProduktDal.CopyFields(vCurPos.ProduktJson, vFoundProduct);
                                        
                                        if (!vAlreadyCachedProductsList.Contains(vFoundProduct))
                                        {
                                            vAlreadyCachedProductsList.Add(vFoundProduct);
                                        }
                                    }
                                }
                                else
                                {
                                    vCurPos.Produkt = vCurPos.ProduktJson;
                                    pProductCache.Add(vProductKey, vCurPos.ProduktJson);
                                }
                            }
                            else
                            {
                                vCurPos.Produkt = vCurPos.ProduktJson;
                            }
                        }
                    }

                    // Each of the four text slots is keyed by its full text content. Texts the
                    // rich-edit check counts as blank are left unset. Equal texts across documents
                    // or slots share one Text row through the cache.
                    var vKtext = vCurDoc.KopftextJson;
                    if (!TexteDal.TextIsNullOrWhitespace(vKtext, vTempEditControl))
                    {
                        if (pTexteDictCache.TryGetValue(vKtext, out Text vFoundText))
                        {
                            if (vFoundText != null && vFoundText.ID == 0)
                            {
                                vCurDoc.Kopftext = vFoundText;
                            }
                            else
                            {
                                vCurDoc.KopftextID = vFoundText?.ID;
                            }
                        }
                        else
                        {
                            vCurDoc.Kopftext = new Text { TextVal = vCurDoc.KopftextJson, LastDateChanged = DateTime.Now };
                            pTexteDictCache.Add(vKtext, vCurDoc.Kopftext);
                        }
                    }

                    var vHText = vCurDoc.HaupttextJson;
                    if (!TexteDal.TextIsNullOrWhitespace(vHText, vTempEditControl))
                    {
                        if (pTexteDictCache.TryGetValue(vHText, out Text vFoundText))
                        {
                            if (vFoundText != null && vFoundText.ID == 0)
                            {
                                vCurDoc.Haupttext = vFoundText;
                            }
                            else
                            {
                                vCurDoc.HaupttextID = vFoundText?.ID;
                            }
                        }
                        else
                        {
                            vCurDoc.Haupttext = new Text { TextVal = vCurDoc.HaupttextJson, LastDateChanged = DateTime.Now };
                            pTexteDictCache.Add(vHText, vCurDoc.Haupttext);
                        }
                    }

                    var vEText = vCurDoc.ExtratextJson;
                    if (!TexteDal.TextIsNullOrWhitespace(vEText, vTempEditControl))
                    {
                        if (pTexteDictCache.TryGetValue(vEText, out Text vFoundText))
                        {
                            if (vFoundText != null && vFoundText.ID == 0)
                            {
                                vCurDoc.Extratext = vFoundText;
                            }
                            else
                            {
                                vCurDoc.ExtratextID = vFoundText?.ID;
                            }
                        }
                        else
                        {
                            vCurDoc.Extratext = new Text { TextVal = vCurDoc.ExtratextJson, LastDateChanged = DateTime.Now };
                            pTexteDictCache.Add(vEText, vCurDoc.Extratext);
                        }
                    }

                    var vStText = vCurDoc.SchlusstextJson;
                    if (!TexteDal.TextIsNullOrWhitespace(vStText, vTempEditControl))
                    {
                        if (pTexteDictCache.TryGetValue(vStText, out Text vFoundText))
                        {
                            if (vFoundText != null && vFoundText.ID == 0)
                            {
                                vCurDoc.Schlusstext = vFoundText;
                            }
                            else
                            {
                                vCurDoc.SchlusstextID = vFoundText?.ID;
                            }
                        }
                        else
                        {
                            vCurDoc.Schlusstext = new Text { TextVal = vCurDoc.SchlusstextJson, LastDateChanged = DateTime.Now };
                            pTexteDictCache.Add(vStText, vCurDoc.Schlusstext);
                        }
                    }


                    // Bookings carried in the import data are attached as they are and inserted
                    // with the document.
                    vCurDoc.Buchung = vCurDoc.BuchungenJson;
                    vDb.Dokumente.Add(vCurDoc);
                }

                // The first SaveChanges inserts the documents and every new customer, product,
                // text and booking reachable from them.
                vDb.SaveChanges();

                // Setting the state to Modified attaches each overwritten customer and product and
                // marks all of its properties for update. The second SaveChanges then writes the
                // copied fields.
                foreach (var vCurCus in vAlreadyCachedCustomerList)
                {
                     vDb.Entry(vCurCus).State = EntityState.Modified;
                }

                foreach (var vCurProd in vAlreadyCachedProductsList)
                {
                    vDb.Entry(vCurProd).State = EntityState.Modified;
                }

                vDb.SaveChanges();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null)
                {
                    vDb?.Dispose();
                }
            }

            Common.Dbg("DokumentDal ImportJson 2");
        }


        /// <summary>
        /// Runs Update on a thread-pool thread. Update is called without a context, so it always
        /// creates its own.
        /// </summary>
        public static async Task UpdateAsync(IEnumerable<Dokument> pDokuments, DbDal pCtx = null)
        {
            await Task.Run(() =>
            {
                Update(pDokuments);
            });
        }
    }
}
