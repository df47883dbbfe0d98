/*
 * Provides static data access for Dokument entities: loading changed documents, deriving their
 * open or due status from the next reminder date, and building new documents with default values.
 * Read queries the documents changed since a given time through a DbDal context. It either uses
 * the caller's context or creates and disposes its own, then adjusts each loaded document's status
 * in memory. ReadAsync runs the same work on a thread-pool task. CreateDefault fills a new
 * Dokument and can call SetZugferdMandantFields to copy the sender profile matching its invoice
 * type. It then calls SetDokTexteNameBetreff to add texts, name and subject; the result still has
 * to be added to the data layer by the caller.
 */
namespace SelteFen.DAL
{
    using SelteFen.AppDataSettings;
    using SelteFen.Konfig;
    using System;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Enthält alle Methoden zum Speichern, Lesen und Löschen der in der Datenbank gespeicherten Dokument-Objekte.
    /// </summary>
    public static partial class DokumentDal
    {
        /// <summary>
        /// Holt die Dokumente, welche seit dem Zeitpunkt LastDateRefreshed geändert wurden aus der Datenbank. Außerdem wird der Status evtl. auf fällig/offen gesetzt.
        /// </summary>      
        public static System.Collections.Generic.List<Dokument> Read(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            // Debug marker paired with the one before the return, so the log shows where a read
            // started and whether it got through the query and the status pass.
            Konfig.Common.Dbg("DokumentDal Read 1");
            // Starts as an empty list, so a null refresh time or a failed query returns an empty
            // list and the status loop below does nothing.
            System.Collections.Generic.List<Dokument> list = new System.Collections.Generic.List<Dokument>();
            // Declared outside the try block so the finally block can still reach it for disposal
            // when the query throws.
            DbDal ctx = null;
            try
            {
                // Reuses the caller's context when one is given; otherwise it opens a new DbDal
                // with the connection name passed to its constructor.
                ctx = pCtx ?? new DbDal("DbDal");
                // The filter uses >= and so is inclusive: a document whose LastDateChanged equals
                // the refresh time exactly is returned again on the next read. ToList runs the
                // query now, before a locally created context is disposed in the finally block.
                if (pLastDateRefreshed != null) // Wird beim ersten laden der Grid bzw beim Neustart der Anwendung gesetzt.
                    list = ctx.Dokumente.Where(pX => pX.LastDateChanged >= pLastDateRefreshed).ToList();
            }
            catch (Exception e) { Konfig.Common.LogException(e); }
            finally
            {
                // Ownership rule: only a context created in this method is disposed, and a
                // caller-supplied context stays open for further use. The null-conditional call
                // covers a DbDal constructor that threw before ctx was assigned.
                if (pCtx == null)
                    ctx?.Dispose();
            }

            // Runs after the try block, so with a locally created context the status changes below
            // are made on objects whose context is already disposed. Nothing in this method saves
            // them.
            foreach (var dok in list) // Hier wird der Status des Dokuments gesetzt. Ab dem nächsten Datum wird das Dokument konkret auf fällig gesetzt. In diesem Zuge wird dann auch dir Historie geschrieben.
            {
                // Taking only the date part makes the check day-based. A reminder set for today at
                // 18:00 becomes today at 00:00 and already counts as due this morning. Null means
                // the document has no reminder date.
                var nextMahnung = dok.Nextmahnung?.Date;
                var now = DateTime.Now.Date;
                // Example: a reminder date of yesterday or today satisfies the condition, while
                // tomorrow does not. A missing reminder date always falls into the open branch.
                if (nextMahnung != null && nextMahnung <= now) // Dokument gilt als fällig
                {
                    // Only the two open states are moved to due, and the locked variant stays
                    // locked. Documents in any other state, for example ones already due, are left
                    // unchanged.
                    if (dok.Status == (int)DokumentStatus.Offen)
                        dok.SetStatus(DokumentStatus.Fällig);
                    else if (dok.Status == (int)DokumentStatus.GesperrtOffen)
                        dok.SetStatus(DokumentStatus.GesperrtFällig);
                }
                else // Dokument gilt als offen
                {
                    // Reverses the due state when the reminder date was removed or moved into the
                    // future. A locked due document becomes locked open, so the lock survives the
                    // change.
                    if (dok.Status == (int)DokumentStatus.Fällig)
                        dok.SetStatus(DokumentStatus.Offen);
                    else if (dok.Status == (int)DokumentStatus.GesperrtFällig)
                        dok.SetStatus(DokumentStatus.GesperrtOffen);
                }
            }
            // Closing debug marker. It is only reached after the status pass has finished for
            // every document in the list.
            Konfig.Common.Dbg("DokumentDal Read 2");
            // Returns the list in the order the query produced, which may be empty. Read errors
            // have already been logged, so callers never see the exception.
            return list;
        }

        /// <summary>
        /// Read Data in task
        /// </summary>
        public static async Task<System.Collections.Generic.List<Dokument>> ReadAsync(DateTime? pLastDateRefreshed, DbDal pCtx = null)
        {
            // Moves the whole synchronous Read, including the database query and the status pass,
            // onto a thread-pool thread. Because Read catches and logs its own exceptions, the
            // task completes with a list, possibly empty, rather than faulting on a query error.
            return await Task.Run(() => Read(pLastDateRefreshed, pCtx));
        }

        /// <summary>
        /// Erstellt standardisiert ein neues Dokument.
        /// </summary>
        /// <remarks>EinDok muss nach dem Erstellen noch zum DAL hinzugefügt werden.</remarks> 
        public static Dokument CreateDefault(DokumentTyp pDokumentTyp, int pNewNumber, string pHaupttext = null,
            string pKopftext = null, string pExtratext = null, string pSchlusstext = null, string pBetreff = null,
            bool pNeedTexteSaveToDb = true, bool pNeedSetZugferdMandantFields = true)
        {
            // Every new document starts as open with no tax exemption and with the currency and
            // clerk taken from the application settings. Datum, LastDateChanged and the history
            // stamp each read DateTime.Now separately, so they can differ by a few ticks.
            var dok = new Dokument
            {
                Typ = (int)pDokumentTyp,
                Status = (int)DokumentStatus.Offen,
                Datum = DateTime.Now,
                LastDateChanged = DateTime.Now, // Damit man neue Dokumente auch in der Übersicht sieht !!
                LiefIstAdr = false,
                KeineUSt = false,
                Waehrung = AppSettings.Waehrung,
                Sachbearbeiter = AppSettings.Sachbearbeiter,
                Nummer = pNewNumber,
                Historie = $"{DateTime.Now:G} - {SelteFen.AppDataSettings.Localization.AppSettings.Erstellt}"
            };
            // Lets callers skip copying the sender profile, for instance when they will fill the
            // Zf fields themselves. Without this call all Zf fields keep their initial values.
            if (pNeedSetZugferdMandantFields)
                SetZugferdMandantFields(dok);
            // Runs after Nummer has been assigned in the initializer, because
            // SetDokTexteNameBetreff passes the document's number on for building its name and
            // subject. The save flag is passed through unchanged.
            SetDokTexteNameBetreff(dok, pHaupttext, pKopftext, pExtratext, pSchlusstext, pBetreff, pNeedTexteSaveToDb);
            // The returned document is not yet tracked by any context; the caller must add it to
            // the data layer to persist it.
            return dok;
        }

        /// <summary>
        /// setzt die Zugferd-Mandantenfelder im im Dokument
        /// </summary>
        public static void SetZugferdMandantFields(Dokument pDok)
        {
            // Each invoice type from Rechnung2 to Rechnung10 maps to the settings with the same
            // numeric suffix. The early return in each block keeps the later blocks and the
            // unnumbered fallback from overwriting the fields.
            if (pDok.DokumentTyp == DokumentTyp.Rechnung2)
            {
                pDok.ZfAnschrift = AppSettings.MandantAnschrift2;
                pDok.ZfBankName = AppSettings.MandantBankName2;
                pDok.ZfBic = AppSettings.MandantBic2;
                pDok.ZfEmail = AppSettings.MandantEmail2;
                pDok.ZfIban = AppSettings.MandantIban2;
                pDok.ZfName = AppSettings.MandantName2;
                pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer2;
                pDok.ZfOrt = AppSettings.MandantOrt2;
                pDok.ZfLand = AppSettings.MandantLand2;
                pDok.ZfPostfach = AppSettings.MandantPostfach2;
                pDok.ZfPlz = AppSettings.MandantPlz2;
                pDok.ZfTelefon = AppSettings.MandantTelefon2;
                pDok.ZfKontakt = AppSettings.MandantKontakt2;
                pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber2;
                pDok.ZfKuerzel = AppSettings.MandantKuerzel2;
                pDok.ZfUid = AppSettings.MandantUid2;
                pDok.ZfSteuernummer = AppSettings.MandantSteuernummer2;
                pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp2;
                pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress2;
                pDok.ZfGlobalID = AppSettings.MandantGlobalID2;
                pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema2;
                return;
            }

            // Same 21 fields as the other profiles, only in a different assignment order; the
            // order has no effect because the assignments are independent.
            if (pDok.DokumentTyp == DokumentTyp.Rechnung3)
            {
                pDok.ZfAnschrift = AppSettings.MandantAnschrift3;
                pDok.ZfBankName = AppSettings.MandantBankName3;
                pDok.ZfBic = AppSettings.MandantBic3;
                pDok.ZfEmail = AppSettings.MandantEmail3;
                pDok.ZfIban = AppSettings.MandantIban3;
                pDok.ZfName = AppSettings.MandantName3;
                pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer3;
                pDok.ZfOrt = AppSettings.MandantOrt3;
                pDok.ZfLand = AppSettings.MandantLand3;
                pDok.ZfPostfach = AppSettings.MandantPostfach3;
                pDok.ZfPlz = AppSettings.MandantPlz3;
                pDok.ZfTelefon = AppSettings.MandantTelefon3;
                pDok.ZfKontakt = AppSettings.MandantKontakt3;
                pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber3;
                pDok.ZfKuerzel = AppSettings.MandantKuerzel3;
                pDok.ZfUid = AppSettings.MandantUid3;
                pDok.ZfSteuernummer = AppSettings.MandantSteuernummer3;
                pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress3;
                pDok.ZfGlobalID = AppSettings.MandantGlobalID3;
                pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema3;
                pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp3;
                return;
            }

            // Profile 4, used for documents of type Rechnung4; it copies the same field set as the
            // other profiles.
            if (pDok.DokumentTyp == DokumentTyp.Rechnung4)
            {
                pDok.ZfAnschrift = AppSettings.MandantAnschrift4;
                pDok.ZfBankName = AppSettings.MandantBankName4;
                pDok.ZfBic = AppSettings.MandantBic4;
                pDok.ZfEmail = AppSettings.MandantEmail4;
                pDok.ZfIban = AppSettings.MandantIban4;
                pDok.ZfName = AppSettings.MandantName4;
                pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer4;
                pDok.ZfOrt = AppSettings.MandantOrt4;
                pDok.ZfLand = AppSettings.MandantLand4;
                pDok.ZfPostfach = AppSettings.MandantPostfach4;
                pDok.ZfPlz = AppSettings.MandantPlz4;
                pDok.ZfTelefon = AppSettings.MandantTelefon4;
                pDok.ZfKontakt = AppSettings.MandantKontakt4;
                pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber4;
                pDok.ZfKuerzel = AppSettings.MandantKuerzel4;
                pDok.ZfUid = AppSettings.MandantUid4;
                pDok.ZfSteuernummer = AppSettings.MandantSteuernummer4;
                pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp4;
                pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress4;
                pDok.ZfGlobalID = AppSettings.MandantGlobalID4;
                pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema4;
                return;
            }

            // Profile 5, used for documents of type Rechnung5.
            if (pDok.DokumentTyp == DokumentTyp.Rechnung5)
            {
                pDok.ZfAnschrift = AppSettings.MandantAnschrift5;
                pDok.ZfBankName = AppSettings.MandantBankName5;
                pDok.ZfBic = AppSettings.MandantBic5;
                pDok.ZfEmail = AppSettings.MandantEmail5;
                pDok.ZfIban = AppSettings.MandantIban5;
                pDok.ZfName = AppSettings.MandantName5;
                pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer5;
                pDok.ZfOrt = AppSettings.MandantOrt5;
                pDok.ZfLand = AppSettings.MandantLand5;
                pDok.ZfPostfach = AppSettings.MandantPostfach5;
                pDok.ZfPlz = AppSettings.MandantPlz5;
                pDok.ZfTelefon = AppSettings.MandantTelefon5;
                pDok.ZfKontakt = AppSettings.MandantKontakt5;
                pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber5;
                pDok.ZfKuerzel = AppSettings.MandantKuerzel5;
                pDok.ZfUid = AppSettings.MandantUid5;
                pDok.ZfSteuernummer = AppSettings.MandantSteuernummer5;
                pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp5;
                pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress5;
                pDok.ZfGlobalID = AppSettings.MandantGlobalID5;
                pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema5;
                return;
            }

            // Profile 6, used for documents of type Rechnung6.
            if (pDok.DokumentTyp == DokumentTyp.Rechnung6)
            {
                pDok.ZfAnschrift = AppSettings.MandantAnschrift6;
                pDok.ZfBankName = AppSettings.MandantBankName6;
                pDok.ZfBic = AppSettings.MandantBic6;
                pDok.ZfEmail = AppSettings.MandantEmail6;
                pDok.ZfIban = AppSettings.MandantIban6;
                pDok.ZfName = AppSettings.MandantName6;
                pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer6;
                pDok.ZfOrt = AppSettings.MandantOrt6;
                pDok.ZfLand = AppSettings.MandantLand6;
                pDok.ZfPostfach = AppSettings.MandantPostfach6;
                pDok.ZfPlz = AppSettings.MandantPlz6;
                pDok.ZfTelefon = AppSettings.MandantTelefon6;
                pDok.ZfKontakt = AppSettings.MandantKontakt6;
                pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber6;
                pDok.ZfKuerzel = AppSettings.MandantKuerzel6;
                pDok.ZfUid = AppSettings.MandantUid6;
                pDok.ZfSteuernummer = AppSettings.MandantSteuernummer6;
                pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp6;
                pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress6;
                pDok.ZfGlobalID = AppSettings.MandantGlobalID6;
                pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema6;
                return;
            }

            // Profile 7, used for documents of type Rechnung7.
            if (pDok.DokumentTyp == DokumentTyp.Rechnung7)
            {
                pDok.ZfAnschrift = AppSettings.MandantAnschrift7;
                pDok.ZfBankName = AppSettings.MandantBankName7;
                pDok.ZfBic = AppSettings.MandantBic7;
                pDok.ZfEmail = AppSettings.MandantEmail7;
                pDok.ZfIban = AppSettings.MandantIban7;
                pDok.ZfName = AppSettings.MandantName7;
                pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer7;
                pDok.ZfOrt = AppSettings.MandantOrt7;
                pDok.ZfLand = AppSettings.MandantLand7;
                pDok.ZfPostfach = AppSettings.MandantPostfach7;
                pDok.ZfPlz = AppSettings.MandantPlz7;
                pDok.ZfTelefon = AppSettings.MandantTelefon7;
                pDok.ZfKontakt = AppSettings.MandantKontakt7;
                pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber7;
                pDok.ZfKuerzel = AppSettings.MandantKuerzel7;
                pDok.ZfUid = AppSettings.MandantUid7;
                pDok.ZfSteuernummer = AppSettings.MandantSteuernummer7;
                pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp7;
                pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress7;
                pDok.ZfGlobalID = AppSettings.MandantGlobalID7;
                pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema7;
                return;
            }

            // Profile 8, used for documents of type Rechnung8; here too the payment type is
            // assigned last, which changes nothing.
            if (pDok.DokumentTyp == DokumentTyp.Rechnung8)
            {
                pDok.ZfAnschrift = AppSettings.MandantAnschrift8;
                pDok.ZfBankName = AppSettings.MandantBankName8;
                pDok.ZfBic = AppSettings.MandantBic8;
                pDok.ZfEmail = AppSettings.MandantEmail8;
                pDok.ZfIban = AppSettings.MandantIban8;
                pDok.ZfName = AppSettings.MandantName8;
                pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer8;
                pDok.ZfOrt = AppSettings.MandantOrt8;
                pDok.ZfLand = AppSettings.MandantLand8;
                pDok.ZfPostfach = AppSettings.MandantPostfach8;
                pDok.ZfPlz = AppSettings.MandantPlz8;
                pDok.ZfTelefon = AppSettings.MandantTelefon8;
                pDok.ZfKontakt = AppSettings.MandantKontakt8;
                pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber8;
                pDok.ZfKuerzel = AppSettings.MandantKuerzel8;
                pDok.ZfUid = AppSettings.MandantUid8;
                pDok.ZfSteuernummer = AppSettings.MandantSteuernummer8;
                pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress8;
                pDok.ZfGlobalID = AppSettings.MandantGlobalID8;
                pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema8;
                pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp8;
                return;
            }

            // Profile 9, used for documents of type Rechnung9.
            if (pDok.DokumentTyp == DokumentTyp.Rechnung9)
            {
                pDok.ZfAnschrift = AppSettings.MandantAnschrift9;
                pDok.ZfBankName = AppSettings.MandantBankName9;
                pDok.ZfBic = AppSettings.MandantBic9;
                pDok.ZfEmail = AppSettings.MandantEmail9;
                pDok.ZfIban = AppSettings.MandantIban9;
                pDok.ZfName = AppSettings.MandantName9;
                pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer9;
                pDok.ZfOrt = AppSettings.MandantOrt9;
                pDok.ZfLand = AppSettings.MandantLand9;
                pDok.ZfPostfach = AppSettings.MandantPostfach9;
                pDok.ZfPlz = AppSettings.MandantPlz9;
                pDok.ZfTelefon = AppSettings.MandantTelefon9;
                pDok.ZfKontakt = AppSettings.MandantKontakt9;
                pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber9;
                pDok.ZfKuerzel = AppSettings.MandantKuerzel9;
                pDok.ZfUid = AppSettings.MandantUid9;
                pDok.ZfSteuernummer = AppSettings.MandantSteuernummer9;
                pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp9;
                pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress9;
                pDok.ZfGlobalID = AppSettings.MandantGlobalID9;
                pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema9;
                return;
            }

            // Profile 10, used for documents of type Rechnung10. This is the last numbered profile
            // checked before the fallback.
            if (pDok.DokumentTyp == DokumentTyp.Rechnung10)
            {
                pDok.ZfAnschrift = AppSettings.MandantAnschrift10;
                pDok.ZfBankName = AppSettings.MandantBankName10;
                pDok.ZfBic = AppSettings.MandantBic10;
                pDok.ZfEmail = AppSettings.MandantEmail10;
                pDok.ZfIban = AppSettings.MandantIban10;
                pDok.ZfName = AppSettings.MandantName10;
                pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer10;
                pDok.ZfOrt = AppSettings.MandantOrt10;
                pDok.ZfLand = AppSettings.MandantLand10;
                pDok.ZfPostfach = AppSettings.MandantPostfach10;
                pDok.ZfPlz = AppSettings.MandantPlz10;
                pDok.ZfTelefon = AppSettings.MandantTelefon10;
                pDok.ZfKontakt = AppSettings.MandantKontakt10;
                pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber10;
                pDok.ZfKuerzel = AppSettings.MandantKuerzel10;
                pDok.ZfUid = AppSettings.MandantUid10;
                pDok.ZfSteuernummer = AppSettings.MandantSteuernummer10;
                pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp10;
                pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress10;
                pDok.ZfGlobalID = AppSettings.MandantGlobalID10;
                pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema10;
                return;
            }

            // Fallback for every other DokumentTyp value, including the plain invoice type and all
            // non-invoice types, which all get the unnumbered profile. Existing Zf values on the
            // document are always overwritten, so calling this again on an edited document
            // replaces manual changes.
            pDok.ZfAnschrift = AppSettings.MandantAnschrift;
            pDok.ZfBankName = AppSettings.MandantBankName;
            pDok.ZfBic = AppSettings.MandantBic;
            pDok.ZfEmail = AppSettings.MandantEmail;
            pDok.ZfIban = AppSettings.MandantIban;
            pDok.ZfName = AppSettings.MandantName;
            pDok.ZfLieferantennummer = AppSettings.MandantLieferantennummer;
            pDok.ZfOrt = AppSettings.MandantOrt;
            pDok.ZfLand = AppSettings.MandantLand;
            pDok.ZfPostfach = AppSettings.MandantPostfach;
            pDok.ZfPlz = AppSettings.MandantPlz;
            pDok.ZfTelefon = AppSettings.MandantTelefon;
            pDok.ZfKontakt = AppSettings.MandantKontakt;
            pDok.ZfKontoInhaber = AppSettings.MandantKontoInhaber;
            pDok.ZfKuerzel = AppSettings.MandantKuerzel;
            pDok.ZfUid = AppSettings.MandantUid;
            pDok.ZfSteuernummer = AppSettings.MandantSteuernummer;
            pDok.ZfElectronicAddress = AppSettings.MandantElectronicAddress;
            pDok.ZfGlobalID = AppSettings.MandantGlobalID;
            pDok.ZfGlobalIDSchema = AppSettings.MandantGlobalIDSchema;
            pDok.ZfZahlungTyp = AppSettings.MandantZahlungTyp;
        }

        /// <summary>
        /// Die Texte zum Dokument werden aus DokumentTexte genommen und gesetzt
        /// </summary>
        public static void SetDokTexteNameBetreff(Dokument pDokument, string pHaupttext = null,
            string pKopftext = null, string pExtratext = null, string pSchlusstext = null, string pBetreff = null, bool pNeedTexteSaveToDb = true)
        {
            // The document is changed in place, so the caller's object gets the
            // new texts, name and subject.
            // An empty or whitespace subject leaves any existing Betreff untouched instead of
            // clearing it.
            if (!string.IsNullOrWhiteSpace(pBetreff))
                pDokument.Betreff = pBetreff; // Der Betreff muss von der Methode SetTextsAndZahlungsziel NICHT mehr gesetzt werden.
            // Receives the text arguments as given, including nulls, together with the
            // type-dependent document. Per the note above, it no longer has to set the subject.
            SetTextsAndZahlungsziel(pDokument.DokumentTyp, pHaupttext, pKopftext, pExtratext, pSchlusstext, pDokument, pNeedTexteSaveToDb);
            // Must run after the text step because it derives the name and subject from the type
            // and the number already stored on the document.
            SetDokumentNameAndBetreff(pDokument.DokumentTyp, pDokument, pDokument.Nummer);
        }
    }
}
