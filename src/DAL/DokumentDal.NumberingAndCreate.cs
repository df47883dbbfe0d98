/*
 * Builds, numbers and stores invoicing documents. Each document type has a running counter kept as
 * a named Einstellung row, which GetLatestDokNumberForDokTypeAndIncreaseInDb either only reads or
 * reads and advances. SetDokumentNameAndBetreff turns that number into a name and subject from
 * per-type templates in AppSettings. SetTextsAndZahlungsziel fills the four text slots from the
 * caller or from the default texts, and can derive a payment due date. Creation paths advance the
 * counter before inserting, and Delete soft-deletes documents by status, optionally puts their
 * stock back, then lets the counters be reset.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using LogicNP.CryptoLicensing;
using Action = System.Action;
using ThreadState = System.Threading.ThreadState;

namespace SelteFen.DAL
{
    public static partial class DokumentDal
    {
        private static readonly object DokNummerSyncRoot = new object();

        /// <summary>
        /// With no number given, the type's counter is only read, not advanced, so repeated calls
        /// for a preview show the same number; Nummer, Typ and Datum are set only in that case, and
        /// a passed number leaves them untouched.
        /// </summary>
        public static void SetDokumentNameAndBetreff(DokumentTyp  pDokumentTyp, Dokument pDok, int? pDokNummer = null)
        {
            int? vNummer = pDokNummer;

            if (pDokNummer == null) {
                vNummer = GetLatestDokNumberForDokTypeAndIncreaseInDb(pDokumentTyp, false);
                pDok.Nummer = vNummer;
                pDok.Typ = (int) pDokumentTyp;
                pDok.Datum = DateTime.Now;
            }


            // Name is always assigned before MakeBetreff is called, so the subject is built from a
            // document that already carries its new name; types without a case here keep their
            // existing Name and Betreff.
            switch (pDokumentTyp)
            {
                case DokumentTyp.Angebot:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Angebottext, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffAngebot);
                    break;
                case DokumentTyp.Rechnung:
                // Alle is treated as a normal invoice, matching its shared counter in
                // GetDokNummerText.
                case DokumentTyp.Alle:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnungtext, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung);
                    break;
                case DokumentTyp.Rechnung2:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnung2text, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung2);
                    // The numbered invoice variants also take their own currency from settings;
                    // Rechnung3 sets it before MakeBetreff, the others after.
                    pDok.Waehrung = AppSettings.Waehrung2;
                    break;
                case DokumentTyp.Rechnung3:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnung3text, vNummer, DateTime.Now);
                    pDok.Waehrung = AppSettings.Waehrung3;
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung3);
                    break;
                case DokumentTyp.Rechnung4:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnung4text, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung4);
                    pDok.Waehrung = AppSettings.Waehrung4;
                    break;
                case DokumentTyp.Rechnung5:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnung5text, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung5);
                    pDok.Waehrung = AppSettings.Waehrung5;
                    break;
                case DokumentTyp.Rechnung6:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnung6text, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung6);
                    pDok.Waehrung = AppSettings.Waehrung6;
                    break;
                case DokumentTyp.Rechnung7:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnung7text, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung7);
                    pDok.Waehrung = AppSettings.Waehrung7;
                    break;
                case DokumentTyp.Rechnung8:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnung8text, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung8);
                    pDok.Waehrung = AppSettings.Waehrung8;
                    break;
                case DokumentTyp.Rechnung9:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnung9text, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung9);
                    pDok.Waehrung = AppSettings.Waehrung9;
                    break;
                case DokumentTyp.Rechnung10:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Rechnung10text, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRechnung10);
                    pDok.Waehrung = AppSettings.Waehrung10;
                    break;
                case DokumentTyp.Auftragsbestätigung:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Auftragtext, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffAuftrag);
                    break;
                case DokumentTyp.Lieferschein:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Lieferscheintext, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffLieferschein);
                    break;
                case DokumentTyp.Gutschrift:
                    pDok.Name = DalHelpers.MakeName(AppSettings.Gutschrifttext, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffGutschrift);
                    break;
                case DokumentTyp.Bestellung:
                    pDok.Name = DalHelpers.MakeName(AppSettings.BestellungNameVorlage, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffBestellung);
                    break;
                case DokumentTyp.Zahlungserinnerung:
                // All three reminder levels share one name template and subject.
                case DokumentTyp.ErsteMahnung:
                case DokumentTyp.LetzteMahnung:
                    pDok.Name = DalHelpers.MakeName(AppSettings.MahnungNameVorlage, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffMahnung);
                    break;
                case DokumentTyp.Brief:
                    pDok.Name = DalHelpers.MakeName(AppSettings.BriefNameVorlage, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffBrief);
                    break;
                case DokumentTyp.Wareneingang:
                    pDok.Name = DalHelpers.MakeName(AppSettings.WareneingangNameVorlage, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffWareneingang);
                    break;
                case DokumentTyp.OffenerAuftrag:
                    pDok.Name = DalHelpers.MakeName(AppSettings.OffenerAuftragNameVorlage, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffOffenerAuftrag);
                    break;
                case DokumentTyp.Registrierkasse:
                    pDok.Name = DalHelpers.MakeName(AppSettings.RegistrierkasseNameVorlage, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffRegistrierkasse);
                    // Cash register documents also record the register number in Feld5.
                    pDok.Feld5 = AppSettings.RegKassennummer;
                    break;
                case DokumentTyp.Vertrag:
                    // Contracts ignore the counter value and use AppSettings.VertragsNummer
                    // instead, with the built name passed through CleanUp.
                    pDok.Name = DalHelpers.MakeName(AppSettings.VertragsNameVorlage, AppSettings.VertragsNummer, DateTime.Now).CleanUp();
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.VertragsBetreff);
                    break;
                case DokumentTyp.ERechnung:
                    pDok.Name = DalHelpers.MakeName(AppSettings.ERechnungtext, vNummer, DateTime.Now);
                    pDok.Betreff = MakeBetreff(pDok, AppSettings.BetreffERechnung);
                    break;
            }
        }

        /// <summary>
        /// Runs the naming on a throwaway document with no number, so the counter is only peeked at
        /// and nothing is saved; only the subject is returned.
        /// </summary>
        public static string GetNewDokBetreff(DokumentTyp pDokumentTyp)
        {
            var cDokument = new Dokument();
            SetDokumentNameAndBetreff( pDokumentTyp, cDokument);
            return cDokument.Betreff;
        }

        /// <summary>
        /// Returns the number to use now and, when pIncreaseInDb is set, stores the next one. For
        /// example, a stored "17" returns 17 and leaves "18". If no row exists, 1 is returned and a
        /// row holding "2" is created, so the next caller gets 2. With pIncreaseInDb false it is a
        /// pure read that still returns 1 for a missing row.
        /// </summary>
        public static int GetLatestDokNumberForDokTypeAndIncreaseInDb(DokumentTyp pDokumentTyp, bool pIncreaseInDb = true, DbDal pCtx = null)
        {
            var vDokNummerName = GetDokNummerText(pDokumentTyp);

            var vReturn = 1;
            // A caller-supplied context is reused and left open; only a context created here is
            // disposed in finally.
            var ctx = pCtx ?? new DbDal("DbDal");
            try
            {
                lock (DokNummerSyncRoot)
                {
                // If several rows share the name, the one changed most recently wins.
                var vEinstellung = ctx.Einstellungen.Where(x => x.Name == vDokNummerName).OrderByDescending(y => y.LastDateChanged).FirstOrDefault();
                if (vEinstellung != null)
                {
                    // A value that int.Parse rejects throws and is logged below; a pure read
                    // then gets 1, an increasing call passes the error on.
                    vReturn = int.Parse(vEinstellung.Value);
                    if (pIncreaseInDb)
                    {

                        vEinstellung.Value = (vReturn + 1).ToString();
                        vEinstellung.LastDateChanged = DateTime.Now;
                        ctx.SaveChanges();
                    }


                }
                else {
                    if (pIncreaseInDb) {
                        ctx.Einstellungen.Add(new Einstellung {
                            Value = "2",
                            LastDateChanged = DateTime.Now,
                            Name = vDokNummerName
                        });
                        ctx.SaveChanges();
                    }
                }

                }
            }
            catch (Exception e)
            {
                // Errors are logged; a call that hands out a number passes them on, so no number
                // is handed out twice, while a pure read falls back to 1.
                Common.LogException(e);
                if (pIncreaseInDb) throw;
            }
            finally
            {
                if (pCtx == null)
                    ctx?.Dispose();
            }

            if (pIncreaseInDb) {
                // The settings are re-read after every increasing call that succeeded, so the
                // in-memory copy follows the stored counter.
                AppData.ReadChangedEinstellung(saveAsXml:false);
            }

            return vReturn;
        }

        /// <summary>
        /// Maps a document type to the Einstellung name holding its counter. Alle shares the
        /// invoice counter and all reminder levels share MahnungNummer. Unlisted types return null.
        /// </summary>
        private static string GetDokNummerText(DokumentTyp pDokumentTyp)
        {
            string vDokNummerName = null;
            switch (pDokumentTyp)
            {
                case DokumentTyp.Angebot:
                    vDokNummerName = "Angebotnummer";
                    break;
                case DokumentTyp.Rechnung:
                case DokumentTyp.Alle:
                    vDokNummerName = "Rechnungnummer";
                    break;
                case DokumentTyp.Rechnung2:
                    vDokNummerName = "Rechnung2nummer";
                    break;
                case DokumentTyp.Rechnung3:
                    vDokNummerName = "Rechnung3nummer";
                    break;
                case DokumentTyp.Rechnung4:
                    vDokNummerName = "Rechnung4nummer";
                    break;
                case DokumentTyp.Rechnung5:
                    vDokNummerName = "Rechnung5nummer";
                    break;
                case DokumentTyp.Rechnung6:
                    vDokNummerName = "Rechnung6nummer";
                    break;
                case DokumentTyp.Rechnung7:
                    vDokNummerName = "Rechnung7nummer";
                    break;
                case DokumentTyp.Rechnung8:
                    vDokNummerName = "Rechnung8nummer";
                    break;
                case DokumentTyp.Rechnung9:
                    vDokNummerName = "Rechnung9nummer";
                    break;
                case DokumentTyp.Rechnung10:
                    vDokNummerName = "Rechnung10nummer";
                    break;
                case DokumentTyp.Auftragsbestätigung:
                    vDokNummerName = "Auftragnummer";
                    break;
                case DokumentTyp.Lieferschein:
                    vDokNummerName = "Lieferscheinnummer";
                    break;
                case DokumentTyp.Gutschrift:
                    vDokNummerName = "Gutschriftnummer";
                    break;
                case DokumentTyp.Bestellung:
                    vDokNummerName = "BestellungNummer";
                    break;
                case DokumentTyp.Zahlungserinnerung:
                case DokumentTyp.ErsteMahnung:
                case DokumentTyp.LetzteMahnung:
                    vDokNummerName = "MahnungNummer";
                    break;
                case DokumentTyp.Brief:
                    vDokNummerName = "BriefNummer";
                    break;
                case DokumentTyp.Wareneingang:
                    vDokNummerName = "WareneingangNummer";
                    break;
                case DokumentTyp.OffenerAuftrag:
                    vDokNummerName = "OffenerAuftragNummer";
                    break;
                case DokumentTyp.Registrierkasse:
                    vDokNummerName = "RegistrierkasseNummer";
                    break;
                case DokumentTyp.Vertrag:
                    vDokNummerName = "VertragsNummer";
                    break;
                case DokumentTyp.ERechnung:
                    vDokNummerName = "ERechnungnummer";
                    break;
            }

            return vDokNummerName;
        }

        /// <summary>
        /// Each of the four text slots follows the same rule: a non-blank caller text wins,
        /// otherwise the default text for this document type and text kind is used. With
        /// pNeedTexteSaveToDb a caller text becomes a new stored text referenced by ID, while a
        /// default is referenced through its existing RtfTextID. Without it, unsaved Text objects
        /// carry the content directly.
        /// </summary>
        public static void SetTextsAndZahlungsziel(DokumentTyp pDokumentTyp, string pHaupttext, string pKopftext, string pExtratext, string pSchlusstext, Dokument pDok, bool pNeedTexteSaveToDb = true)
        {
            var cTextList = AppData.DokTextList;

            if (!string.IsNullOrWhiteSpace(pKopftext))
            {
                if (pNeedTexteSaveToDb) {
                    var vTextInstance   = TexteDal.Create(pKopftext);
                    pDok.KopftextID = vTextInstance?.ID;
                }
                else {
                    pDok.Kopftext = new Text { TextVal = pKopftext };
                }
            }
            else
            {
                // The default must be marked Standard and match both the document type and the
                // text kind; GetAlleDokumentText then gets a chance to replace it, with 1 to 4
                // passed in head, main, payment and closing order.
                var vKopftext = cTextList.Find(pX => pX.Standard.GetValueOrDefault() && pX.DokumentTyp == (int)pDokumentTyp && pX.TextTyp == (int)DokTextTyp.Kopftext);
                vKopftext = GetAlleDokumentText(vKopftext, cTextList, 1);
                if (pNeedTexteSaveToDb)
                    pDok.KopftextID = vKopftext?.RtfTextID;
                else
                    pDok.Kopftext = new Text { TextVal = vKopftext?.Text };
            }

            if (!string.IsNullOrWhiteSpace(pHaupttext))
            {
                if (pNeedTexteSaveToDb) {
                    var vTextInstance = TexteDal.Create(pHaupttext);
                    pDok.HaupttextID = vTextInstance?.ID;
                }
                else {
                    pDok.Haupttext = new Text { TextVal = pHaupttext };
                }
            }
            else
            {
                var vHaupttext = cTextList.Find(pX => pX.Standard.GetValueOrDefault() && pX.DokumentTyp == (int)pDokumentTyp && pX.TextTyp == (int)DokTextTyp.Haupttext);
                vHaupttext = GetAlleDokumentText(vHaupttext, cTextList, 2);
                if (pNeedTexteSaveToDb)
                    pDok.HaupttextID = vHaupttext?.RtfTextID;
                else
                    pDok.Haupttext = new Text { TextVal = vHaupttext?.Text };
            }

            // Stays null whenever the caller supplies an extra text, so a due date below is only
            // derived from a default payment text.
            DokText vZahlungsziel = null;

            if (!string.IsNullOrWhiteSpace(pExtratext))
            {
                if (pNeedTexteSaveToDb)
                {
                    var vTextInstance = TexteDal.Create(pExtratext);
                    pDok.ExtratextID = vTextInstance?.ID;
                }
                else
                {
                    pDok.Extratext = new Text { TextVal = pExtratext };
                }
            }
            else
            {
                // The payment-terms default fills the Extratext slot, and its Name is kept for the
                // due-date check at the end.
                vZahlungsziel = cTextList.Find(pX => pX.Standard.GetValueOrDefault() && pX.DokumentTyp == (int)pDokumentTyp && pX.TextTyp == (int)DokTextTyp.Zahlungsziel);
                vZahlungsziel = GetAlleDokumentText(vZahlungsziel, cTextList, 3);
                if (pNeedTexteSaveToDb)
                    pDok.ExtratextID = vZahlungsziel?.RtfTextID;
                else
                    pDok.Extratext = new Text { TextVal = vZahlungsziel?.Text };
            }
            

            if (!string.IsNullOrWhiteSpace(pSchlusstext))
            {
                if (pNeedTexteSaveToDb) {
                    var vTextInstance = TexteDal.Create(pSchlusstext);
                    pDok.SchlusstextID = vTextInstance?.ID;
                }
                else {
                    pDok.Schlusstext = new Text {TextVal = pSchlusstext};
                }
            }
            else
            {
                var vSchlussText = cTextList.Find(pX => pX.Standard.GetValueOrDefault() && pX.DokumentTyp == (int)pDokumentTyp && pX.TextTyp == (int)DokTextTyp.Schlusstext);
                vSchlussText = GetAlleDokumentText(vSchlussText, cTextList, 4);
                if (pNeedTexteSaveToDb)
                    pDok.SchlusstextID = vSchlussText?.RtfTextID;
                else
                    pDok.Schlusstext = new Text { TextVal = vSchlussText?.Text };
            }

            // The name must start with a two-digit day count, one separator character, then
            // "Tage". For example, "14 Tage netto" gives 14. "7 Tage" fails because Substring(3)
            // is "age", and "100 Tage" fails because Substring(3) is " Tage".
            if (
                vZahlungsziel?.Name != null && 
                vZahlungsziel.Name.Length > 3 &&
                vZahlungsziel.Name.Substring(3).StartsWith("Tage") && 
                int.TryParse(vZahlungsziel.Name.Substring(0, 2), out var vTage))
            {
                // The due date counts from today's date at midnight, not from the document date.
                pDok.Nextmahnung = DateTime.Now.Date.AddDays(vTage);
            }
        }

        /// <summary>
        /// Advances the counter and inserts the new document through the same context. Each step
        /// saves on its own, so a failed insert still consumes the number. Errors are logged, not
        /// thrown, and vDok stays null if the failure comes before CreateDefault returns.
        /// </summary>
        public static Dokument CreatePhysical(DokumentTyp pDokumentTyp)
        {
            Common.Dbg("DokumentDal CreatePhysical 1");

            Dokument vDok = null;

            try {
                using var vCtx = new DbDal("DbDal"); 
                var vNummer = GetLatestDokNumberForDokTypeAndIncreaseInDb(pDokumentTyp, true, vCtx);
                vDok = CreateDefault(pDokumentTyp, vNummer);
                vCtx.Dokumente.Add(vDok);
                vCtx.SaveChanges();
            }
            catch (Exception e)
            {
                Common.LogException(e);
            }
            Common.Dbg("DokumentDal CreatePhysical 2");
            return vDok;
        }

        /// <summary>
        /// Only moves the synchronous CreatePhysical onto a thread-pool thread; no database call
        /// inside is asynchronous.
        /// </summary>
        public static async Task<Dokument> CreatePhysicalAsync(DokumentTyp pDokumentTyp)
        {
            return await Task.Run(() => CreatePhysical(pDokumentTyp));
        }

        /// <summary>
        /// Gives the passed document a fresh, advanced number from its type's counter before
        /// inserting it, then records an "Erstellt" history entry. The counter call gets no
        /// context, so it opens its own rather than using pCtx. A failure is logged and passed on
        /// to the caller.
        /// </summary>
        public static async Task<Dokument> CreateFromAsync(Dokument  pDokument, DbDal pCtx = null )
        {
            Common.Dbg("DokumentDal CreateFromAsync 1");

            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal"); 
                pDokument.LastDateChanged = DateTime.Now;
                // The counter is advanced before the insert, so a failed save still uses up this
                // number.
                pDokument.Nummer = GetLatestDokNumberForDokTypeAndIncreaseInDb(pDokument.DokumentTyp);
                vCtx.Dokumente.Add(pDokument);
                await vCtx.SaveChangesAsync();
                await WriteHistorieAsync(pDokument, AppDataSettings.Localization.AppSettings.Erstellt);
            }
            catch (Exception e)
            {
                Common.LogException(e);
                throw;
            }
            finally
            {
                if (pCtx == null)
                    vCtx?.Dispose();
            }

            Common.Dbg("DokumentDal CreateFromAsync 2");
            return pDokument;
        }

        /// <summary>
        /// Inserts the document with whatever Nummer it already has, since no counter is touched
        /// here. The history entry can be skipped with pWriteHistorieNeed, and a context passed in
        /// is left open for the caller.
        /// </summary>
        public static Dokument Add(Dokument pDokument, DbDal pCtx = null, bool pWriteHistorieNeed = true)
        {
            Common.Dbg("DokumentDal Add 1");

            DbDal vCtx = null;
            try {
                vCtx = pCtx ?? new DbDal("DbDal"); 
                pDokument.LastDateChanged = DateTime.Now;
                vCtx.Dokumente.Add(pDokument);
                vCtx.SaveChanges();
                if (pWriteHistorieNeed) {
                    WriteHistorie(pDokument, AppDataSettings.Localization.AppSettings.Erstellt);
                }
            }
            catch (Exception e)
            {
                Common.LogException(e);
            }
            finally
            {
                if (pCtx == null)
                    vCtx?.Dispose();
            }
            Common.Dbg("DokumentDal Add 2");
            return pDokument;
        }

        /// <summary>
        /// Soft-deletes the selected documents by setting their status to Gelöscht instead of
        /// removing rows. Only the first document's type is used for the final counter update, so
        /// callers pass documents of one type.
        /// </summary>
        public static void Delete(Dokument[] pSelectedDoks)
        {
            Common.Dbg("Delete 1");

            var vDokItems = new List<Dokument>();
            foreach (var cItem in pSelectedDoks)
            {
                // Lightweight stubs carrying only the key, new timestamp, status and type are
                // attached instead of the loaded entities, so no other column is written.
                vDokItems.Add(new Dokument {
                    ID              = cItem.ID,
                    LastDateChanged = DateTime.Now,
                    Status          = (int) DokumentStatus.Gelöscht,
                    Typ             = cItem.Typ
                });
            }

            using (var ctx = new DbDal("DbDal"))
            {
                // Change detection is off while attaching, and only Status and LastDateChanged are
                // flagged as modified, so the update touches just those two columns.
                ctx.Configuration.AutoDetectChangesEnabled = false;
                foreach (var item in vDokItems) {
                    ctx.Dokumente.Attach(item);
                    ctx.Entry(item).Property(pX => pX.Status).IsModified = true;
                    ctx.Entry(item).Property(pX => pX.LastDateChanged).IsModified = true;
                }

                ctx.SaveChanges();

                Common.Dbg("dokument deletes part1:");

                // Re-enabled before the stock step so that the changes MakeLager makes are picked
                // up by the following SaveChanges.
                ctx.Configuration.AutoDetectChangesEnabled = true;

                // With stock tracking on, each position's quantity is booked back with
                // LagerMode.Add, undoing the stock change the document caused.
                if( AppSettings.ChangeStock )
                    foreach (var cDok in vDokItems) {
                        foreach (var cPosi in cDok.PositionList)
                            MakeLager(cPosi, ctx, LagerMode.Add, cDok.DokumentTyp);
                    }

                ctx.SaveChanges();

                Common.Dbg("dokument deletes part2");

                // Only the first selected document's type is passed on; an empty selection skips
                // the counter update.
                var vNummern = pSelectedDoks.FirstOrDefault()?.DokumentTyp;
                Common.Dbg("SetDokumentNummer start");
                if (vNummern != null)
                    SetDokumentNummer(ctx, vNummern);
                Common.Dbg("SetDokumentNummer end");

                // Settings are saved after the counter step, even when no counter was updated.
                AppSettings.Save();
            }
            Common.Dbg("Delete 2");
        }
    }
}
