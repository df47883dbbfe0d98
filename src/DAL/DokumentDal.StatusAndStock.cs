/*
 * Saves and maintains Dokument records through DbDal contexts. The async wrappers run the
 * list-based Insert and Update on a thread-pool task, while the status, history and restore
 * operations each open their own context and save it. Copying a line item happens in stages: the
 * async CopyPosition creates a new position, the sync overload copies the field values and, for
 * reversals, flips the sign of quantity or prices, and then the stock booking runs. MakeLager is
 * the shared stock routine; it changes a product only when the settings flag for the document type
 * is on and the product tracks stock. All settings are read from the shared
 * AppDataSettings.AppSettings object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.Konfig;

namespace SelteFen.DAL
{
    public static partial class DokumentDal
    {
        /// <summary>
        /// Puts the single document into a one-item list and runs the list-based Update on the
        /// thread pool, so the caller's thread is not blocked; any exception from Update is raised
        /// when the task is awaited.
        /// </summary>
        public static async Task UpdateAsync(Dokument pDokument, DbDal pCtx = null)
        {
            await Task.Run(() =>
            {
                Update(new List<Dokument> { pDokument });
            });
        }

        /// <summary>
        /// Runs the list-based Insert on a thread-pool task; the returned task completes only after
        /// Insert has returned.
        /// </summary>
        public static async Task InsertAsync(IEnumerable<Dokument> pDokuments, DbDal pCtx = null)
        {
            await Task.Run(() =>
            {
                Insert(pDokuments);
            });
        }

        public static async Task InsertAsync(Dokument pDokument, DbDal pCtx = null)
        {
            await Task.Run(() =>
            {
                Insert(new List<Dokument> { pDokument });
            });
        }

        /// <summary>
        /// The sync single-item overloads pass their document on to the list-based Insert and
        /// Update, so single and bulk calls go through the same code.
        /// </summary>
        public static void Insert(Dokument pDokument, DbDal pCtx = null)
        {
            Insert(new List<Dokument> { pDokument });
        }

        public static void Update(Dokument pDokument, DbDal pCtx = null)
        {
            Update(new List<Dokument> { pDokument });
        }

        /// <summary>
        /// restore Dokument from Papierkorb (recovery)
        /// </summary>
        public static async Task RestoreAsync(IEnumerable<Dokument> pDokuments)
        {
            await Task.Run(() =>
            {
                // Builds detached stub entities that carry only the ID, the Aktiv status, a fresh
                // timestamp and the type for the stock step, so the update can write the status
                // and timestamp columns without loading the full rows.
                var vToUpdate = new List<Dokument>();
                // Reuses the sequence if it is already an array, so it is not enumerated an extra
                // time here.
                foreach (var pDok in pDokuments as Dokument[] ?? pDokuments.ToArray())
                {
                    vToUpdate.Add(new Dokument
                                  {
                                      ID = pDok.ID,
                                      LastDateChanged = DateTime.Now,
                                      Status = (int)DokumentStatus.Aktiv,
                                      Typ = pDok.Typ,
                                  });
                }

                using (var vCtx = new DbDal())
                {
                    // With automatic change detection off, the explicit IsModified flags below are
                    // what tell Entity Framework which columns go into the UPDATE; the other stub
                    // properties, which hold default values, are not written.
                    vCtx.Configuration.AutoDetectChangesEnabled = false;

                    foreach (var vDok in vToUpdate)
                    {
                        vCtx.Dokumente.Attach(vDok);
                        vCtx.Entry(vDok).Property(x => x.Status).IsModified = true;
                        vCtx.Entry(vDok).Property(x => x.LastDateChanged).IsModified = true;

                        // MakeLager checks the per-type stock settings again. PositionList and the
                        // type are read from the attached stub, not from the caller's document.
                        if (AppDataSettings.AppSettings.ChangeStock)  // stock change?
                        {
                            foreach (var vOldPos in vDok.PositionList)
                                DokumentDal.MakeLager(vOldPos, vCtx, LagerMode.Subtract, vDok.DokumentTyp);
                        }
                    }

                    // A single SaveChanges commits every status change together with any stock
                    // changes made in the loop.
                    vCtx.ChangeTracker.DetectChanges();
                    vCtx.SaveChanges();

                    // Only the first document's type is used; an empty input gives null here.
                    var vType = pDokuments.ToArray().FirstOrDefault()?.DokumentTyp;

                    // Numbering for that type and the saving of the settings both use the same
                    // context, after the restored rows have been saved.
                    SetDokumentNummer(vCtx, vType);

                    AppDataSettings.AppSettings.Save(vCtx);
                }
            });
        }

        /// <summary>
        /// Loads a fresh copy by ID in its own context, so the caller's instance keeps its old
        /// status. A null document or a null Status returns before any database access. If no row
        /// matches, SaveChanges runs with nothing to write. Errors go to Common.HandleException and
        /// are not rethrown.
        /// </summary>
        internal static void SetStatus(Dokument pDok, DokumentStatus pStatus, DokumentTyp pDokumentTyp)
        {
            try
            {
                if (pDok?.Status == null)
                    return;

                using var vCtx = new DbDal();
                var vDokFromContext = vCtx.Dokumente.FirstOrDefault(pX => pX.ID == pDok.ID);

                if (vDokFromContext != null)
                {
                    vDokFromContext.SetStatus(pStatus);

                    // A paid document clears its dunning state.
                    if (pStatus == DokumentStatus.Bezahlt)
                    {
                        vDokFromContext.Mahnstatus = null;
                    }

                    vDokFromContext.LastDateChanged = DateTime.Now;
                }

                vCtx.SaveChanges();
            }
            catch (Exception e)
            {
                Common.HandleException(e);
            }
        }

        /// <summary>
        /// Fills the format with {0} the localized document name, {1} Name, {2} Nummer and {3}
        /// Datum. For example, the format "{0} {2}" with Nummer 17 gives the type name followed by
        /// " 17".
        /// </summary>
        internal static string MakeBetreff(Dokument pDokument, string pBetreffFormat)
        {
            try
            {
                // An empty or whitespace format falls back to the plain document name.
                if (string.IsNullOrWhiteSpace(pBetreffFormat))
                    return pDokument.Name;

                var vBetreff = string.Format(pBetreffFormat,
                    /*{0}*/ LanguageHelper.GetDokumentName(pDokument.Typ, true),
                    /*{1}*/ pDokument.Name,
                    /*{2}*/ pDokument.Nummer,
                    /*{3}*/ pDokument.Datum);

                return vBetreff;
            }
            catch
            {
                return pDokument.Name;
            }
        }

        /// <summary>
        /// Changes the caller's own instances and then saves them all with a single Update call on
        /// one context.
        /// </summary>
        public static void SetDokumentStatus(DokumentStatus pStatus, Dokument[] pSelectedDoks)
        {
            using var vDbDal = new DbDal();

            foreach (var vDok in pSelectedDoks)
            {
                if (vDok?.Status == null)
                    continue;

                vDok.SetStatus(pStatus);

                // Paying clears the dunning state and stamps today as the payment date.
                if (pStatus == DokumentStatus.Bezahlt)
                {
                    vDok.Mahnstatus = null;
                    vDok.Zahldatum = DateTime.Now;
                }

                // Reopening removes the payment date; other statuses leave Zahldatum as it is.
                if (pStatus == DokumentStatus.Offen)
                    vDok.Zahldatum = null;
            }

            Update(pSelectedDoks, vDbDal);
        }

        public static async Task WriteHistorieAsync(Dokument pCurrentDokument, string pText)
        {
            await Task.Run(() =>
            {
                WriteHistorie(pCurrentDokument, pText);
            });
        }

        /// <summary>
        /// Appends an entry as the current time in the culture's general date/time ("G") format,
        /// then " - ", the text and a trailing space. The first entry has no leading newline; later
        /// entries start on a new line.
        /// </summary>
        public static void WriteHistorie(Dokument pCurrentDokument, string pText, bool pNeedDokUpdate = true)
        {
            using var vCtx = new DbDal();

            if (pCurrentDokument.Historie == null)
            {
                pCurrentDokument.Historie = $"{DateTime.Now:G} - {pText} ";
            }
            else
            {
                pCurrentDokument.Historie += $"{Environment.NewLine}{DateTime.Now:G} - {pText} ";
            }

            // With pNeedDokUpdate false, only the in-memory Historie changes and the caller must
            // save it.
            if (pNeedDokUpdate)
                Update(new List<Dokument> { pCurrentDokument }, vCtx);
        }

        /// <summary>
        /// Same entry format as WriteHistorie but never touches the database; the caller is
        /// responsible for saving.
        /// </summary>
        public static void MakeWriteHistorie(Dokument pCurrentDokument, string pText)
        {
            if (pCurrentDokument.Historie == null)
            {
                pCurrentDokument.Historie = $"{DateTime.Now:G} - {pText} ";
            }
            else
            {
                pCurrentDokument.Historie += $"{Environment.NewLine}{DateTime.Now:G} - {pText} ";
            }
        }

        /// <summary>
        /// Removes VAT from every position by setting the rate to 0 and making the gross equal to
        /// the net, rounded to the configured price decimals. For example, Netto 12.3456 with 2
        /// decimals gives Brutto 12.35; a null Netto gives 0.
        /// </summary>
        internal static async Task RemoveUStFromPosition(Dokument pDokument)
        {
            await Task.Run(() =>
            {
                using var vDbDal = new DbDal();
                foreach (var vPos in pDokument.PositionList)
                {
                    vPos.Ustprozent = 0;
                    var vPreis = vPos.Netto ?? 0;
                    vPos.Brutto = Math.Round(vPreis, AppDataSettings.AppSettings.NachkommastellenPreis);
                }
                // Positions are saved first, then Calc(true) recomputes the document from them,
                // and then the document is saved; all three steps share one context.
                PositionDal.UpdateBulk(pDokument.PositionList, vDbDal);
                pDokument.Calc(true);
                DokumentDal.Update(new List<Dokument> { pDokument }, vDbDal);
            });
        }

        /// <summary>
        /// Copies the customer's identity, tax, contact, address, delivery and free fields onto the
        /// document. A null customer leaves the document unchanged, and no database call is made
        /// here.
        /// </summary>
        public static void InsertKundeValuesToDokument(Kunde pKunde, Dokument pDok)
        {
            if (pKunde != null)
            {
                pDok.KundeID = pKunde.ID;
                pDok.Anrede = pKunde.Anrede;
                pDok.Titel = pKunde.Titel;
                pDok.Vorname = pKunde.Vorname;
                pDok.Nachname = pKunde.Nachname;
                pDok.Firma = pKunde.Firma;
                pDok.Abteilung = pKunde.Abteilung;
                pDok.Uid = pKunde.Uid;
                pDok.KeineUSt = pKunde.KeineUSt;
                pDok.Steuernummer = pKunde.Steuernummer;
                pDok.Telefon = pKunde.Telefon;
                pDok.Email = pKunde.Email;
                // The customer's second e-mail becomes the document's electronic address.
                pDok.ElectronicAddress = pKunde.Email2;
                pDok.KundeZfID = pKunde.ZfID;
                pDok.GlobalID = pKunde.GlobalID;
                pDok.GlobalIDSchema = pKunde.GlobalIDSchema;
                pDok.AdrStrasse = pKunde.AdrStrasse;
                pDok.AdrPlz = pKunde.AdrPlz;
                pDok.AdrOrt = pKunde.AdrOrt;
                pDok.AdrLand = pKunde.AdrLand;
                pDok.AdrPostfach = pKunde.AdrPostfach;
                pDok.LiefStrasse = pKunde.LiefStrasse;
                pDok.LiefName = pKunde.LiefName;
                pDok.LiefPlz = pKunde.LiefPlz;
                pDok.LiefOrt = pKunde.LiefOrt;
                pDok.LiefLand = pKunde.LiefLand;
                pDok.LiefPostfach = pKunde.LiefPostfach;
                pDok.LiefIstAdr = pKunde.LiefIstAdr;
                pDok.LiefID = pKunde.LiefID;
                pDok.LiefGlobalID = pKunde.LiefGlobalID;
                pDok.LiefGlobalIDSchema = pKunde.LiefGlobalIDSchema;
                pDok.UstBefreiungText = pKunde.UstBefreiungText;
                pDok.Kundenreferenz = pKunde.Kundenreferenz;
                pDok.KundeFeld1 = pKunde.Feld1;
                pDok.KundeFeld2 = pKunde.Feld2;
                pDok.KundeFeld3 = pKunde.Feld3;
                pDok.KundeFeld4 = pKunde.Feld4;
                pDok.KundeFeld5 = pKunde.Feld5;
                pDok.KundeFeld6 = pKunde.Feld6;
                pDok.KundeFeld7 = pKunde.Feld7;
                pDok.KundeFeld8 = pKunde.Feld8;
                pDok.KundeFeld9 = pKunde.Feld9;
                pDok.KundeFeld10 = pKunde.Feld10;
                pDok.KundeFeld11 = pKunde.Feld11;
                pDok.KundeFeld12 = pKunde.Feld12;
                pDok.KundeFeld13 = pKunde.Feld13;
                pDok.KundeFeld14 = pKunde.Feld14;
                pDok.KundeFeld15 = pKunde.Feld15;
                pDok.KundeFeld16 = pKunde.Feld16;
                pDok.KundeFeld17 = pKunde.Feld17;
                pDok.KundeFeld18 = pKunde.Feld18;
                pDok.KundeFeld19 = pKunde.Feld19;
                pDok.KundeFeld20 = pKunde.Feld20;
                pDok.KundeZahl1 = pKunde.Zahl1;
                pDok.KundeZahl2 = pKunde.Zahl2;
                pDok.KundeZahl3 = pKunde.Zahl3;
                pDok.KundeZahl4 = pKunde.Zahl4;
                pDok.KundeZahl5 = pKunde.Zahl5;
                pDok.KundeZahl6 = pKunde.Zahl6;
                pDok.KundeZahl7 = pKunde.Zahl7;
                pDok.KundeZahl8 = pKunde.Zahl8;
                pDok.KundeZahl9 = pKunde.Zahl9;
                pDok.KundeZahl10 = pKunde.Zahl10;
                pDok.KundeDatum1 = pKunde.Datum1;
                pDok.KundeDatum2 = pKunde.Datum2;
                pDok.KundeDatum3 = pKunde.Datum3;
                pDok.KundeDatum4 = pKunde.Datum4;
                pDok.KundeDatum5 = pKunde.Datum5;
                pDok.KundeDatum6 = pKunde.Datum6;

                // A non-zero customer discount is stored negated as the first surcharge/discount
                // amount, so 5 becomes -5, and it is labelled with the configured discount text.
                if (pKunde?.RabattProzent != null && pKunde?.RabattProzent != 0)
                {
                    pDok.ZuAbSchlagBetrag1 = pKunde.RabattProzent == null ? null : -pKunde.RabattProzent;
                    pDok.ZuAbSchlagText1 = AppDataSettings.AppSettings.KundenRabattText;
                }

                // When days can be read from the payment term, the next dunning date is that many
                // days from now; for example, 14 gives a date two weeks ahead. Otherwise
                // Nextmahnung is left unchanged.
                var vTage = Common.GetTageFromRegEx(pKunde.Zahlungsziel);

                if (vTage != null)
                {
                    pDok.Nextmahnung = DateTime.Now.AddDays(vTage ?? 0);
                }

                // extratext
                if (AppDataSettings.AppSettings.UseAutoZahlungsziel)
                {
                    // Takes the first extra text whose name starts with the customer's payment
                    // term, ignoring case, and that belongs to this document type. For example,
                    // the term "14 Tage" matches a text named "14 tage netto".
                    var vEtext = AppDataSettings.AppData.DokTextList.Find(pX =>
                        pKunde.Zahlungsziel != null
                        && pX.Name.ToLower().StartsWith(pKunde.Zahlungsziel.ToLower())
                        && pX.DokumentTyp == (int)pDok.DokumentTyp
                        && pX.TextTyp == (int)TextTyp.ExtraText);

                    // If there is no match, the existing ExtratextID is kept.
                    if (vEtext != null)
                        pDok.ExtratextID = vEtext.RtfTextID;
                }

                pDok.LastDateChanged = DateTime.Now;
            }
        }

        /// <summary>
        /// Returns silently when either the source position or the target document is null.
        /// </summary>
        public static async Task CopyPosition(Dokument pTargetDokument, DokumentTyp pTargetDokumentTyp, Position pOs, bool pNeedStockHandling = true,
            bool pDokumentIsStorno = false, int? pIdx = null)
        {
            if (pOs == null) return;
            if (pTargetDokument == null) return;

            // The new position takes pIdx when it is given, otherwise the source position's Index.
            var vNeuePosition = await PositionDal.CreateAsync(pTargetDokument, pIdx ?? pOs.Index, null, null, true);

            CopyPosition(pTargetDokument, pOs, vNeuePosition, pDokumentIsStorno);

            // Produkt an Lager auf- or abbuchen:
            await PositionDal.UpdateWithLagerAsync(vNeuePosition,
                pTargetDokument.DokumentTyp, pNeedStockHandling);

            // The position is added to the in-memory collection only after the copy and the stock
            // booking have finished.
            pTargetDokument.Position.Add(vNeuePosition);
        }

        /// <summary>
        /// Copies the value fields from the source position onto an already created position and
        /// links it to the target document by ID; nothing is saved here.
        /// </summary>
        public static void CopyPosition(Dokument pTargetDokument, Position pOriginalPos,
            Position vNeuePosition, bool pDokumentIsStorno = false)
        {
            const int vMyCorrectionFactor = -1;

            vNeuePosition.DokumentID = pTargetDokument.ID;
            vNeuePosition.Name = pOriginalPos.Name;
            vNeuePosition.Menge = pOriginalPos.Menge;
            vNeuePosition.Netto = pOriginalPos.Netto;
            vNeuePosition.Ustbetrag = pOriginalPos.Ustbetrag;
            vNeuePosition.Ustprozent = pOriginalPos.Ustprozent;
            vNeuePosition.Brutto = pOriginalPos.Brutto;
            vNeuePosition.IstPreisBrutto = pOriginalPos.IstPreisBrutto;
            vNeuePosition.Beschreibung = pOriginalPos.Beschreibung;
            vNeuePosition.IstLohn = pOriginalPos.IstLohn;
            vNeuePosition.RtfTextID = pOriginalPos.RtfTextID; // watchout! link als guid ist nicht von position zu position, auftrag-rechnung ist anderes thema!

            vNeuePosition.Rabatt = pOriginalPos.Rabatt;
            vNeuePosition.Rabattprozent = pOriginalPos.Rabattprozent;

            vNeuePosition.Kategorie = pOriginalPos.Kategorie;
            vNeuePosition.Subkategorie = pOriginalPos.Subkategorie;

            vNeuePosition.ProduktID = pOriginalPos.ProduktID;
            vNeuePosition.PositionIndex = pOriginalPos.PositionIndex;
            vNeuePosition.Einheit = pOriginalPos.Einheit;
            vNeuePosition.Aufmass = pOriginalPos.Aufmass;
            vNeuePosition.IstLohn = pOriginalPos.IstLohn;
            vNeuePosition.Einkaufspreis = pOriginalPos.Einkaufspreis;

            vNeuePosition.GlobalID = pOriginalPos.GlobalID;
            vNeuePosition.GlobalIDSchema = pOriginalPos.GlobalIDSchema;

            // The alternative flag is carried over only when the target is an offer; on other
            // document types the new position keeps its own value.
            if (pTargetDokument.Typ == (int)DokumentTyp.Angebot)
            {
                vNeuePosition.IstAlternativ = pOriginalPos.IstAlternativ;
            }

            PositionDal.CopyFreeFieldsPos(pOriginalPos, vNeuePosition);

            vNeuePosition.LicenseKey = pOriginalPos.LicenseKey;

            // A reversal negates the quantity when there is one, so 3 becomes -3. Without a
            // quantity, it negates the net and gross prices instead, so Netto 50 becomes -50;
            // negating both quantity and prices would cancel out.
            if (pDokumentIsStorno)
            {
                // negative menge, or negative preise if there is no menge
                if (vNeuePosition.Menge != null)
                {
                    vNeuePosition.Menge = vNeuePosition.Menge == null ? null : vMyCorrectionFactor * vNeuePosition.Menge;
                }
                else
                {
                    vNeuePosition.Netto = vNeuePosition.Netto == null ? null : vMyCorrectionFactor * vNeuePosition.Netto;
                    vNeuePosition.Brutto = vNeuePosition.Brutto == null ? null : vMyCorrectionFactor * vNeuePosition.Brutto;
                }
            }

            // RenewPreise runs after the sign change, so it works on the final quantity and
            // prices.
            vNeuePosition.RenewPreise();
        }

        /// <summary>
        /// Changes product stock in the given context without saving; the caller's SaveChanges
        /// commits the change. Steps: check the per-type setting, check the bill-of-materials
        /// markers, load the product, adjust the sign of the quantity, then apply the mode.
        /// </summary>
        public static void MakeLager(Position pPosition, DbDal pDal, LagerMode pLagerMode, DokumentTyp pTargetDokumentTyp)
        {
            // is true if mode is active in settings
            var vLagerModeCorrect =
                pTargetDokumentTyp == DokumentTyp.Angebot && AppDataSettings.AppSettings.LagerAngebot ||
                pTargetDokumentTyp == DokumentTyp.Rechnung && AppDataSettings.AppSettings.LagerRechnung ||
                pTargetDokumentTyp == DokumentTyp.Rechnung2 && AppDataSettings.AppSettings.LagerRechnung2 ||
                pTargetDokumentTyp == DokumentTyp.Rechnung3 && AppDataSettings.AppSettings.LagerRechnung3 ||
                pTargetDokumentTyp == DokumentTyp.Rechnung4 && AppDataSettings.AppSettings.LagerRechnung4 ||
                pTargetDokumentTyp == DokumentTyp.Rechnung5 && AppDataSettings.AppSettings.LagerRechnung5 ||
                pTargetDokumentTyp == DokumentTyp.Rechnung6 && AppDataSettings.AppSettings.LagerRechnung6 ||
                pTargetDokumentTyp == DokumentTyp.Rechnung7 && AppDataSettings.AppSettings.LagerRechnung7 ||
                pTargetDokumentTyp == DokumentTyp.Rechnung8 && AppDataSettings.AppSettings.LagerRechnung8 ||
                pTargetDokumentTyp == DokumentTyp.Rechnung9 && AppDataSettings.AppSettings.LagerRechnung9 ||
                pTargetDokumentTyp == DokumentTyp.Rechnung10 && AppDataSettings.AppSettings.LagerRechnung10 ||
                pTargetDokumentTyp == DokumentTyp.Auftragsbestätigung && AppDataSettings.AppSettings.LagerAuftrag ||
                pTargetDokumentTyp == DokumentTyp.Gutschrift && AppDataSettings.AppSettings.LagerGutschrift ||
                pTargetDokumentTyp == DokumentTyp.Lieferschein && AppDataSettings.AppSettings.LagerLieferschein ||
                pTargetDokumentTyp == DokumentTyp.Bestellung && AppDataSettings.AppSettings.LagerBestellung ||
                pTargetDokumentTyp == DokumentTyp.Wareneingang && AppDataSettings.AppSettings.LagerWareneingang ||
                pTargetDokumentTyp == DokumentTyp.OffenerAuftrag && AppDataSettings.AppSettings.LagerOffenerAuftrag ||
                pTargetDokumentTyp == DokumentTyp.Registrierkasse && AppDataSettings.AppSettings.LagerRegistrierkasse;

            // A document type whose stock setting is off, or any type not listed, never changes
            // stock.
            if (!vLagerModeCorrect)
                return;

            // wenn lager via HiddenInfo 'per Stückliste' und per Stückliste aktiv: return
            // Position Betrag ohne Änderung des LAgerbestand (weil Stückliste oder bereits gemacht)
            if (pPosition.HiddenInfo != null && pPosition.HiddenInfo.Contains("#ST_") && AppDataSettings.AppSettings.LagerFromStueckliste)
                return;

            // The two HiddenInfo markers work in opposite ways: "#ST_" positions are skipped when
            // LagerFromStueckliste is on, and "#STPARID_" positions are skipped when it is off.
            if (pPosition.HiddenInfo != null && pPosition.HiddenInfo.Contains("#STPARID_") && !AppDataSettings.AppSettings.LagerFromStueckliste)
                return;

            if (pPosition.ProduktID == null)
                return;

            // The product is loaded through the caller's context, so the tracked change is saved
            // together with the caller's other changes.
            var vProdukt = pDal.Produkte.Where(vX => vX.ID == pPosition.ProduktID).FirstOrDefault();

            if (vProdukt == null)
                return;

            // Products not marked as stock-tracked stop here, so the (bool) casts of Lager below
            // cannot fail on null.
            if (!(vProdukt.Lager ?? false))
                return;

            var vMenge = pPosition.Menge ?? 0;

            // Goods receipts and orders reverse the direction. For example, Wareneingang with
            // Menge 5 in Subtract mode raises Bestand by 5. A null Menge counts as 0.
            if (pTargetDokumentTyp == DokumentTyp.Wareneingang || pTargetDokumentTyp == DokumentTyp.Bestellung)
                vMenge *= -1;

            switch (pLagerMode)
            {
                case LagerMode.Add:
                    // =>> Lagerbestand += Menge
                    if ((bool)vProdukt.Lager)
                    {
                        // A null Bestand counts as 0.
                        vProdukt.Bestand = (vProdukt.Bestand ?? 0) + vMenge;
                        vProdukt.LastDateChanged = DateTime.Now;
                    }
                    break;
                case LagerMode.Subtract:
                    // =>> Lagerbestand -= Menge
                    if ((bool)vProdukt.Lager)
                    {
                        vProdukt.Bestand = (vProdukt.Bestand ?? 0) - vMenge;
                        vProdukt.LastDateChanged = DateTime.Now;
                    }
                    break;
                case LagerMode.Renew:
                    // get orignal position
                    var vOldPos = pDal.Positionen.Cast<Position>().Where(vX => vX.ID == pPosition.ID).FirstOrDefault();

                    if (vOldPos != null)
                    {
                        var vOldMenge = vOldPos.Menge ?? 0;

                        if ((pTargetDokumentTyp == DokumentTyp.Wareneingang || pTargetDokumentTyp == DokumentTyp.Bestellung))
                            vOldMenge *= -1;

                        // When the product has changed, the new product loses the new quantity and
                        // the old product gets its old quantity back, if it still exists and
                        // tracks stock. For example, a stored row with 3 of A now holding 5 of B
                        // gives A +3 and B -5.
                        if (vOldPos.ProduktID != vProdukt.ID)
                        {
                            // sonst verbuche beides
                            if ((bool)vProdukt.Lager)
                            {
                                vProdukt.Bestand = (vProdukt.Bestand ?? 0) - vMenge;
                                vProdukt.LastDateChanged = DateTime.Now;
                            }

                            // und
                            var vOrigin = pDal.Produkte.Where(vX => vX.ID == vOldPos.ProduktID).FirstOrDefault();

                            if (vOrigin != null)
                            {
                                if (vOrigin.Lager ?? false)
                                {
                                    vOrigin.Bestand = (vOrigin.Bestand ?? 0) + vOldMenge;
                                    vOrigin.LastDateChanged = DateTime.Now;
                                }
                            }
                        }
                        else // wenn selbes Produkt
                        {
                            // Wenn FK gleich: um den Unterschied korrigieren:
                            // bestand = alter bestand + original lagerzugang - geänderter Lagerzugang
                            if ((bool)vProdukt.Lager)
                            {
                                // Same product: only the difference is booked. For example,
                                // Bestand 10 with a stored Menge of 3 and a new Menge of 5 gives
                                // 10 + 3 - 5 = 8.
                                vProdukt.Bestand = (vProdukt.Bestand ?? 0) + vOldMenge - vMenge;
                                vProdukt.LastDateChanged = DateTime.Now;
                            }
                        }
                    }

                    break;
                default:
                    // Any other LagerMode value is rejected.
                    throw new ArgumentOutOfRangeException(nameof(pLagerMode));
            }
        }

        /// <summary>
        /// Books every position of the cash-register reversal document with LagerMode.Add and its
        /// own document type, then commits all of them with one SaveChanges.
        /// </summary>
        public static void ChangeLagerForKassaDok(Dokument pStornoDokKassa)
        {
            try
            {
                using (var vDbDal = new DbDal())
                {
                    foreach (var vPos in pStornoDokKassa.Position)
                    {
                        DokumentDal.MakeLager(vPos, vDbDal, LagerMode.Add, pStornoDokKassa.DokumentTyp);
                    }
                    vDbDal.SaveChanges();
                }
            }
            catch (Exception e)
            {
                // Errors are only logged and not rethrown, so the caller is not told when the
                // stock change fails.
                Common.LogException(e);
            }
        }
    }
}
