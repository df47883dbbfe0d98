/*
 * Builds, searches, edits and deletes recurring contracts, each stored as a Dokument of type
 * Vertrag with at least one Wiederholung that holds its billing schedule. Create and Search
 * combine the two records into a flat VertragViewItem through Merge. Update writes a view item
 * back through FillItems and SetRtfText, and rebuilds every item line from scratch. Delete and
 * RestoreAsync only change the status, which decides whether Search lists a contract in the
 * recycle bin. DeletePhysicallyAsync removes the rows for good. Search and
 * ReloadPositionsForVertags read and refresh the shared AppData caches.
 */
using DevExpress.Utils.Extensions;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DAL.ViewItems;
using SelteFen.Konfig;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Threading.Tasks;

namespace SelteFen.DAL
{
    internal class VertragsDal
    {
        /// <summary>
        /// Creates the Dokument first so its ID can be stored on the new Wiederholung, then merges
        /// both into a view item for the editor; the new Dokument has no positions yet.
        /// </summary>
        public static async Task<VertragViewItem> Create()
        {
            // Create Dokument
            Dokument vDokument = await DokumentDal.CreatePhysicalAsync(DokumentTyp.Vertrag);

            // Create Wiederholung
            Wiederholung vWiederholung = WiederholungDal.CreateDefault(true);
            // The schedule starts today at midnight and repeats every 1 Monat. IntervalTyp holds
            // the enum member's name as a string, and Typ holds the number 2, which Merge later
            // reads back as a VertragAbbrechnungStatus.
            vWiederholung.DokumentID = vDokument.ID;
            vWiederholung.Betreff = "Vertrag";
            vWiederholung.IstAktiv = true;
            vWiederholung.Von = DateTime.Now.Date;
            vWiederholung.LetzteBisAnzahl = 0;
            vWiederholung.BisAnzahl = 1;
            vWiederholung.Typ = (int)VertragAbbrechnungStatus.Monatsbeginn;
            vWiederholung.IntervalTyp = Enum.GetName(typeof(WiederholungIntervalTyp), WiederholungIntervalTyp.Monat);
            vWiederholung.Interval = 1;

            // The schedule is only handed to WiederholungDal after every field is set, so it is
            // stored with the contract defaults above.
            WiederholungDal.CreateFrom(vWiederholung);

            // Create ViewModel Vertrag
            VertragViewItem vVertragViewItem = Merge(vDokument, vWiederholung);

            return vVertragViewItem;
        }

        /// <summary>
        /// Builds view items from the cached lists, then runs two searches at once: one over the
        /// contract fields and one over the item lines. The result is the union of both, sorted by
        /// Nummer from highest to lowest.
        /// </summary>
        public static async Task<List<VertragViewItem>> Search(string pSearch, bool pShowRecycleBin)
        {
            List<VertragViewItem> vResult = new List<VertragViewItem>();
            List<VertragViewItem> vList = new();

            // Awaited before any filtering so that the DokumentList, WiederholungList and
            // PositionDict caches read below are current.
            await AppData.RefreshAll();

            var vDokumentList = AppData.DokumentList
                .Where(pX => pX.Typ == (int)DokumentTyp.Vertrag).ToList();

            // Recycle bin mode shows only contracts with status Deleted; normal mode shows every
            // other status, so a contract appears in exactly one of the two views.
            vDokumentList = pShowRecycleBin
                ? vDokumentList.Where(pX => pX.Status == (int)DokumentStatus.Deleted).ToList()
                : vDokumentList.Where(pX => pX.Status != (int)DokumentStatus.Deleted).ToList();

            // One view item is made per Wiederholung, so a Dokument with two schedules gives two
            // rows with the same ID, and a Dokument with none gives no row at all.
            foreach (var vDokument in vDokumentList)
            {
                List<Wiederholung> vWiederholungen = AppData.WiederholungList.Where(x => x.DokumentID == vDokument.ID).ToList();

                foreach (var vWiederholung in vWiederholungen)
                {
                    VertragViewItem vVertragViewItem = Merge(vDokument, vWiederholung);
                    vList.Add(vVertragViewItem);
                }
            }

            // Create Search Task 
            Task vFindInList = Task.Run(() =>
            {
                // The lambda assigns the outer vResult, which is read only after Task.WhenAll, so
                // both tasks have finished writing by then.
                vResult = Helpers.SearchInVerträge(pSearch, vList).ToList();
            });


            // Create Search in Positions Task
            List<VertragViewItem> vResultdoks = new List<VertragViewItem>();
            // Matches the search text against a position's name, description, unit, categories and
            // Feld1 to Feld20 in the cache, then keeps the contracts that own a matching position.
            Task vFindInPosition = Task.Run(() =>
            {
                var vPosList = AppData.PositionDict.GetAll()
                                                   .Where(vX =>
                                                         Common.SearchFields(pSearch, vX.Name)
                                                      || Common.SearchFields(pSearch, vX.Beschreibung)
                                                      || Common.SearchFields(pSearch, vX.Einheit)
                                                      || Common.SearchFields(pSearch, vX.Kategorie)
                                                      || Common.SearchFields(pSearch, vX.Subkategorie)
                                                      || Common.SearchFields(pSearch, vX.Feld1)
                                                      || Common.SearchFields(pSearch, vX.Feld2)
                                                      || Common.SearchFields(pSearch, vX.Feld3)
                                                      || Common.SearchFields(pSearch, vX.Feld4)
                                                      || Common.SearchFields(pSearch, vX.Feld5)
                                                      || Common.SearchFields(pSearch, vX.Feld6)
                                                      || Common.SearchFields(pSearch, vX.Feld7)
                                                      || Common.SearchFields(pSearch, vX.Feld8)
                                                      || Common.SearchFields(pSearch, vX.Feld9)
                                                      || Common.SearchFields(pSearch, vX.Feld10)
                                                      || Common.SearchFields(pSearch, vX.Feld11)
                                                      || Common.SearchFields(pSearch, vX.Feld12)
                                                      || Common.SearchFields(pSearch, vX.Feld13)
                                                      || Common.SearchFields(pSearch, vX.Feld14)
                                                      || Common.SearchFields(pSearch, vX.Feld15)
                                                      || Common.SearchFields(pSearch, vX.Feld16)
                                                      || Common.SearchFields(pSearch, vX.Feld17)
                                                      || Common.SearchFields(pSearch, vX.Feld18)
                                                      || Common.SearchFields(pSearch, vX.Feld19)
                                                      || Common.SearchFields(pSearch, vX.Feld20)).ToList();

                // Joining against vList keeps only contracts that passed the type and recycle bin
                // filters. A contract with three matching positions appears three times here. It
                // also returns the same instances held in vList, which lets the Union below drop
                // such repeats and overlaps with the header search.
                vResultdoks = vList.Join(vPosList, vDok => vDok.ID, vX => vX.DokumentID, (vDok, vX) => vDok).ToList();

            });

            // run all Searches in parallel
            await Task.WhenAll(vFindInList, vFindInPosition);

            // remove duplicates and sort
            vResult = vResult.Union(vResultdoks).OrderByDescending(pX => pX.Nummer).ToList();

            return vResult;
        }

        /// <summary>
        /// Returns the first Wiederholung of the Dokument with this ID. The result is null when no
        /// such Dokument exists or it has no Wiederholung. The navigation is loaded lazily while
        /// the context is still open.
        /// </summary>
        public static Wiederholung Read(int? pId)
        {
            Wiederholung vWiederholung = null;

            using (DbDal vDbDal = new DbDal("DbDal"))
            {
                vDbDal.Configuration.ProxyCreationEnabled = true;
                vDbDal.Configuration.LazyLoadingEnabled = true;

                vWiederholung = vDbDal.Dokumente.FirstOrDefault(pX => pX.ID == pId)?.Wiederholungen.FirstOrDefault();
            }
            return vWiederholung;
        }

        /// <summary>
        /// Writes an edited contract back in one SaveChanges. It deletes all existing positions,
        /// lets FillItems rebuild them and the texts, and then prunes the deleted position IDs from
        /// the cached PositionDict. Each changed flag tells SetRtfText whether the matching text
        /// must be stored anew.
        /// </summary>
        public static void Update(VertragViewItem pVertrag, bool pKopftextChanged, bool pHaupttextChanged, bool pExtratextChanged, bool pSchlusstextChanged)
        {
            using (DbDal vDbDal = new DbDal("DbDal"))
            {
                vDbDal.Configuration.ProxyCreationEnabled = true;
                vDbDal.Configuration.LazyLoadingEnabled = true;

                Dokument vDokument = vDbDal.Dokumente.FirstOrDefault(pX => pX.ID == pVertrag.ID);
                // The old position IDs are collected before RemoveRange, because afterwards the
                // navigation no longer lists them; they are needed to clean the cache once the
                // save has succeeded.
                var vPositionsIdToDelete = new System.Collections.Generic.HashSet<int>();

                // If the Dokument is gone, nothing is changed, SaveChanges has nothing to write,
                // and the empty ID set leaves the cache untouched.
                if (vDokument != null)
                {
                    var positionsToDelete = vDokument.Position.ToList();
                    vPositionsIdToDelete.AddRange(positionsToDelete.Select(x => x.ID));

                    // remove all Positions
                    vDbDal.Positionen.RemoveRange(vDokument.Position);

                    // Requires at least one Wiederholung: First throws otherwise. Only the first
                    // schedule is updated, which matches the view item built from it.
                    Wiederholung vWiederholung = vDokument.Wiederholungen.First();

                    FillItems(pVertrag, vDokument, vWiederholung, pKopftextChanged, pHaupttextChanged, pExtratextChanged, pSchlusstextChanged);

                    vDokument.LastDateChanged = DateTime.Now;
                    vWiederholung.LastDateChanged = DateTime.Now;

                    // Marking both entities Modified makes Entity Framework write all their scalar
                    // columns, not only the ones it detected as changed.
                    vDbDal.Entry(vDokument).State = System.Data.Entity.EntityState.Modified;
                    vDbDal.Entry(vWiederholung).State = System.Data.Entity.EntityState.Modified;
                }

                vDbDal.SaveChanges();

                // Runs after SaveChanges, so if the save throws, the cached positions are kept.
                // Only entries whose ID was in the old set are removed.
                AppData.PositionDict.GetPositionsToDocument(pVertrag.ID).RemoveAll(p => vPositionsIdToDelete.Contains(p.ID));
            }
        }

        /// <summary>
        /// Removes the contract and its rows permanently on a worker thread. Wiederholungen and
        /// positions are removed before the Dokument, all in one SaveChanges, and the entry is then
        /// dropped from the cached DokumentList.
        /// </summary>
        public static async Task DeletePhysicallyAsync(VertragViewItem pVertrag)
        {
            // delete Vertrag
            await Task.Run(() =>
            {
                // Datenbank
                using (DbDal vDbDal = new DbDal("DbDal"))
                {
                    vDbDal.Configuration.ProxyCreationEnabled = true;
                    vDbDal.Configuration.LazyLoadingEnabled = true;

                    Dokument vDokument = vDbDal.Dokumente.FirstOrDefault(pX => pX.ID == pVertrag.ID);

                    if (vDokument != null)
                    {
                        // remove Wiederholungen
                        foreach (Wiederholung vWiederholung in vDokument.Wiederholungen.ToList())
                        {
                            // The loop runs over a ToList copy, because removing entities changes
                            // the navigation collection, and enumerating it directly would fail
                            // once it is modified.
                            vDbDal.Wiederholungen.Remove(vWiederholung);
                        }

                        // remove Positions
                        foreach (Position vPosition in vDokument.Position.ToList())
                        {
                            vDbDal.Positionen.Remove(vPosition);
                        }

                        vDbDal.Dokumente.Remove(vDokument);

                    }
                    vDbDal.SaveChanges();
                }

                // Liste
                AppData.DokumentList.Remove(pVertrag.ID);
            });
        }

        /// <summary>
        /// Moves the contract to the recycle bin by setting its status to Deleted; no rows are
        /// removed, and RestoreAsync can bring it back.
        /// </summary>
        public static async Task Delete(VertragViewItem pVertrag)
        {
            // delete Vertrag
            await Task.Run(() =>
            {
                // Datenbank
                using (DbDal vDbDal = new DbDal("DbDal"))
                {
                    vDbDal.Configuration.LazyLoadingEnabled = true;

                    Dokument vDokument = vDbDal.Dokumente.FirstOrDefault(pX => pX.ID == pVertrag.ID);

                    if (vDokument != null)
                    {
                        // The schedules and positions are stamped with the change time too, so
                        // their rows also show a newer LastDateChanged when only the Dokument
                        // status changes.
                        foreach (Wiederholung vWiederholung in vDokument.Wiederholungen.ToList())
                        {
                            vWiederholung.LastDateChanged = DateTime.Now;
                        }

                        foreach (Position vPosition in vDokument.Position.ToList())
                        {
                            vPosition.LastDateChanged = DateTime.Now;
                        }

                        vDokument.SetStatus(DokumentStatus.Deleted);
                        vDokument.LastDateChanged = DateTime.Now;

                        // SaveChanges is only called when the Dokument was found, so an unknown ID
                        // writes nothing.
                        vDbDal.SaveChanges();
                    }
                }
            });
        }

        /// <summary>
        /// Sets every given contract back to Offen and stamps it and its children with the current
        /// time. All contracts share one context and one SaveChanges, and IDs that no longer exist
        /// are skipped.
        /// </summary>
        public static async Task RestoreAsync(IEnumerable<VertragViewItem> pVertrage)
        {
            // restore dokument
            await Task.Run(() =>
            {
                // Datenbank
                using (DbDal vDbDal = new DbDal("DbDal"))
                {
                    vDbDal.Configuration.LazyLoadingEnabled = true;

                    foreach (var vVertrag in pVertrage)
                    {
                        Dokument vDokument = vDbDal.Dokumente.FirstOrDefault(pX => pX.ID == vVertrag.ID);

                        if (vDokument != null)
                        {
                            // Offen maps to VertragStatus.Aktiv in Merge, so a restored contract
                            // shows as active, whatever status it had before deletion.
                            vDokument.SetStatus(DokumentStatus.Offen);
                            vDokument.LastDateChanged = DateTime.Now;

                            foreach (Position vPosition in vDokument.Position.ToList())
                            {
                                vPosition.LastDateChanged = DateTime.Now;
                            }

                            foreach (Wiederholung vWiederholung in vDokument.Wiederholungen.ToList())
                            {
                                vWiederholung.LastDateChanged = DateTime.Now;
                            }
                        }
                    }

                    vDbDal.SaveChanges();
                }
            });
        }

        /// <summary>
        /// Flattens a Dokument and one of its Wiederholungen into a view item: header fields, texts
        /// and the schedule are copied, and each position becomes a VertragsPositionViewItem.
        /// </summary>
        private static VertragViewItem Merge(Dokument pDokument, Wiederholung pWiederholung)
        {
            VertragViewItem vVertragViewItem = new()
            {
                ID = pDokument.ID,
                Nummer = pDokument.Nummer
            };

            // Maps the document status to a contract status. Offen gives Aktiv, Bezahlt gives
            // Beendet, Storniert gives Storniert. A null status, Deleted and any other value all
            // give Aktiv.
            if (pDokument.Status != null)
            {
                switch ((DokumentStatus)pDokument.Status.Value)
                {
                    case DokumentStatus.Offen:
                        vVertragViewItem.Status = VertragStatus.Aktiv;
                        break;
                    case DokumentStatus.Bezahlt:
                        vVertragViewItem.Status = VertragStatus.Beendet;
                        break;
                    case DokumentStatus.Storniert:
                        vVertragViewItem.Status = VertragStatus.Storniert;
                        break;
                    default:
                        vVertragViewItem.Status = VertragStatus.Aktiv;
                        break;
                }
            }
            else
            {
                vVertragViewItem.Status = VertragStatus.Aktiv;
            }

            // StatusWert holds the numeric value of the mapped VertragStatus, not of the original
            // DokumentStatus.
            vVertragViewItem.StatusWert = (int)vVertragViewItem.Status;
            vVertragViewItem.Datum = pDokument.Datum;
            vVertragViewItem.Name = pDokument.Name;
            vVertragViewItem.Kunde = pDokument.KundenBezeichnung;
            vVertragViewItem.KundeId = pDokument.KundeID;
            vVertragViewItem.Referenz = pDokument.Referenz;
            vVertragViewItem.Kundenreferenz = pDokument.Kundenreferenz;
            vVertragViewItem.Objekt = pDokument.ZfObjektkennung;
            vVertragViewItem.LeitwegId = pDokument.ZfLeitwegId;
            vVertragViewItem.IncludeNote = pDokument.ZfIncludeNote;
            vVertragViewItem.Projektnummer = pDokument.ZfProjektnummer;
            vVertragViewItem.Auftragsnummer = pDokument.ZfAuftragsnummer;
            vVertragViewItem.Vertragsnummer = pDokument.ZfVertragsnummer;
            vVertragViewItem.Vergabenummer = pDokument.ZfVergabenummer;


            // A text and its ID are copied only when the text has visible content, so a
            // whitespace-only text leaves both the text and the ID unset in the view item.
            string vExtratextText = pDokument.ExtratextMem?.TextVal;

            if (!string.IsNullOrWhiteSpace(vExtratextText))
            {
                vVertragViewItem.Extratext = vExtratextText;
                vVertragViewItem.ExtratextID = pDokument.ExtratextID;
            }

            string vKopftextText = pDokument.KopftextMem?.TextVal;

            if (!string.IsNullOrWhiteSpace(vKopftextText))
            {
                vVertragViewItem.Kopftext = vKopftextText;
                vVertragViewItem.KopftextID = pDokument.KopftextID;
            }

            string vHaupttextText = pDokument.HaupttextMem?.TextVal;

            if (!string.IsNullOrWhiteSpace(vHaupttextText))
            {
                vVertragViewItem.Haupttext = vHaupttextText;
                vVertragViewItem.HaupttextID = pDokument.HaupttextID;
            }

            string vSchlusstextText = pDokument.SchlusstextMem?.TextVal;

            if (!string.IsNullOrWhiteSpace(vSchlusstextText))
            {
                vVertragViewItem.Schlusstext = vSchlusstextText;
                vVertragViewItem.SchlusstextID = pDokument.SchlusstextID;
            }

            vVertragViewItem.Zahlungsbedingungen = pDokument.ZfZahlungsbedingungen;
            vVertragViewItem.VonDatum = pWiederholung.Von;
            vVertragViewItem.BisDatum = pWiederholung.BisDatum;
            vVertragViewItem.AutoWiederholung = pWiederholung.IstAktiv;
            vVertragViewItem.VerrechnetBis = pWiederholung.LetzteBisDatum;

            // A null Typ leaves VerrechnungsTyp at the view item's default value.
            if (pWiederholung.Typ != null)
            {
                vVertragViewItem.VerrechnungsTyp = (VertragAbbrechnungStatus)pWiederholung.Typ.Value;
            }

            vVertragViewItem.Interval = pWiederholung.Interval;
            vVertragViewItem.IntervalTyp = pWiederholung.IntervalTyp;

            // Fill Positions
            if (pDokument.PositionList != null)
            {
                foreach (var vPosition in pDokument.PositionList)
                {
                    VertragsPositionViewItem vVertragsPos = new()
                    {
                        ID = vPosition.ID,
                        Name = vPosition.Name,
                        Beschreibung = vPosition.Beschreibung,
                        Preis = vPosition.Netto,
                        Menge = vPosition.Menge,
                        SortId = vPosition.Index,
                        Ustprozent = vPosition.Ustprozent,
                        ProduktID = vPosition.ProduktID
                    };

                    vVertragViewItem.VertragsPosition.Add(vVertragsPos);
                }
            }

            return vVertragViewItem;
        }

        /// <summary>
        /// Copies the edited view item onto the tracked Dokument and Wiederholung. Texts are
        /// handled first, while the current text IDs and Mem objects are still the stored ones. The
        /// positions are then rebuilt from the view item.
        /// </summary>
        private static void FillItems(VertragViewItem pVertragViewItem, Dokument pDokument, Wiederholung pWiederholung, bool pKopftextChanged, bool pHaupttextChanged, bool pExtratextChanged, bool pSchlusstextChanged)
        {
            pDokument.KopftextID = SetRtfText(pDokument, pKopftextChanged, pVertragViewItem.Kopftext, pDokument.KopftextID, pDokument.KopftextMem, DokumentTextTyp.Kopftext);
            pDokument.HaupttextID = SetRtfText(pDokument, pHaupttextChanged, pVertragViewItem.Haupttext, pDokument.HaupttextID, pDokument.HaupttextMem, DokumentTextTyp.Haupttext);
            pDokument.SchlusstextID = SetRtfText(pDokument, pSchlusstextChanged, pVertragViewItem.Schlusstext, pDokument.SchlusstextID, pDokument.SchlusstextMem, DokumentTextTyp.Schlusstext);
            pDokument.ExtratextID = SetRtfText(pDokument, pExtratextChanged, pVertragViewItem.Extratext, pDokument.ExtratextID, pDokument.ExtratextMem, DokumentTextTyp.Extratext);

            pDokument.ID = pVertragViewItem.ID;
            pDokument.Nummer = pVertragViewItem.Nummer;
            pDokument.SetStatus((DokumentStatus)pVertragViewItem.Status);
            pDokument.Datum = pVertragViewItem.Datum;
            pDokument.Name = pVertragViewItem.Name;
            pDokument.KundeID = pVertragViewItem.KundeId;
            pDokument.Nachname = pVertragViewItem.Kunde;
            pDokument.Kundenreferenz = pVertragViewItem.Kundenreferenz;
            pDokument.Referenz = pVertragViewItem.Referenz;


            pDokument.ZfObjektkennung = pVertragViewItem.Objekt;
            pDokument.ZfLeitwegId = pVertragViewItem.LeitwegId;
            pDokument.ZfIncludeNote = pVertragViewItem.IncludeNote;
            pDokument.ZfProjektnummer = pVertragViewItem.Projektnummer;
            pDokument.ZfAuftragsnummer = pVertragViewItem.Auftragsnummer;
            pDokument.ZfVertragsnummer = pVertragViewItem.Vertragsnummer;
            pDokument.ZfVergabenummer = pVertragViewItem.Vergabenummer;

            pDokument.ZfZahlungsbedingungen = pVertragViewItem.Zahlungsbedingungen;

            pWiederholung.Von = pVertragViewItem.VonDatum;
            pWiederholung.BisDatum = pVertragViewItem.BisDatum;
            // A null AutoWiederholung is stored as false, so an unset checkbox turns the schedule
            // off.
            pWiederholung.IstAktiv = pVertragViewItem.AutoWiederholung.GetValueOrDefault(false);
            pWiederholung.LetzteBisDatum = pVertragViewItem.VerrechnetBis;

            if (pWiederholung.LetzteBisDatum != null)
            {
                // The billed-until value is cut to midnight, so a value that carries a time of day
                // is stored as that date alone.
                pWiederholung.LetzteBisDatum = pWiederholung.LetzteBisDatum.Value.Date;
            }

            pWiederholung.Typ = (int)pVertragViewItem.VerrechnungsTyp;
            pWiederholung.Interval = pVertragViewItem.Interval;
            pWiederholung.IntervalTyp = pVertragViewItem.IntervalTyp;

            // Positionen entfernen und neu anlegen
            pDokument.Position = new List<Position>();
            // New positions are numbered 0, 1, 2 in the order of the view item list; for example,
            // after the second line is moved to the top, it is saved with index 0.
            int vIndex = 0;

            foreach (VertragsPositionViewItem vVertragPos in pVertragViewItem.VertragsPosition)
            {
                Position vPosition = PositionDal.CreateDefault(pDokument, vIndex);
                vPosition.Menge = vVertragPos.Menge;
                vPosition.Name = vVertragPos.Name;
                vPosition.ProduktID = vVertragPos.ProduktID;
                vPosition.Netto = vVertragPos.Preis;
                vPosition.Ustprozent = vVertragPos.Ustprozent;
                vPosition.Beschreibung = vVertragPos.Beschreibung;
                // Every rebuilt position gets the contract name as its Kategorie, so the position
                // search in Search also finds a contract through its own name.
                vPosition.Kategorie = pVertragViewItem.Name;
                pDokument.Position.Add(vPosition);
                vIndex++;
            }
        }

        /// <summary>
        /// Returns the text ID the Dokument should point to. If the new text has content and was
        /// changed, it is stored anew and the old one may be deleted. If it has content but was not
        /// changed, the current ID is kept. If it is empty, the old text is deleted and null is
        /// returned.
        /// </summary>
        private static int? SetRtfText(Dokument pDokument, bool pChanged, string pNewText, int? pCurrentTextId, Text pDokumentCurrentText, DokumentTextTyp pDokumentTextTyp)
        {
            int? vTextID = pCurrentTextId;

            if (!TexteDal.TextIsNullOrWhitespace(pNewText))
            {
                // wenn Text geänert wurde
                if (pChanged)
                {
                    // neuen Text anlegen (DokumentEditor)
                    vTextID = TexteDal.CreateNewAndTryToDeleteOldTextForDokument(pNewText, pDokumentCurrentText, pDokument, pDokumentTextTyp)?.ID;
                }
            }
            else
            {
                // alten Text löschen
                vTextID = null;
                // Clearing a text therefore deletes its stored record rather than just detaching
                // it from the Dokument.
                TexteDal.DeleteTexteDok(pDokumentCurrentText, pDokument, pDokumentTextTyp);
            }

            return vTextID;
        }

        /// <summary>
        /// Refreshes the price of each selected position from its Produkt in one context and one
        /// SaveChanges. Positions whose ID is not found are skipped silently.
        /// </summary>
        public static void UpdateVertragsPositions(List<KeyValuePair<VertragsPositionViewItem, Produkt>> pSelectedItems)
        {
            using (DbDal vDbDal = new DbDal("DbDal"))
            {
                foreach (KeyValuePair<VertragsPositionViewItem, Produkt> vSelectedItem in pSelectedItems)
                {
                    VertragsPositionViewItem vPosition = vSelectedItem.Key;
                    Produkt vProdukt = vSelectedItem.Value;

                    Position vVerPosition = vDbDal.Positionen.FirstOrDefault(pX => pX.ID == vPosition.ID);

                    if (vVerPosition != null)
                    {
                        // IstPreisBrutto
                        if (vVerPosition.IstPreisBrutto.GetValueOrDefault())
                        {
                            vVerPosition.Brutto = (vProdukt.Bruttopreis ?? vProdukt.Nettopreis).GetValueOrDefault();
                        }
                        else
                        {
                            vVerPosition.Netto = vProdukt.Nettopreis.GetValueOrDefault();
                        }

                        // Called after the price is set so that RenewPreise works from the new
                        // value.
                        vVerPosition.RenewPreise();

                        vDbDal.Positionen.AddOrUpdate(vVerPosition);
                    }
                }

                vDbDal.SaveChanges();
            }
        }

        /// <summary>
        /// Stores only the text ID that belongs to the given text type from the view item; the
        /// other three IDs on the Dokument stay as they are.
        /// </summary>
        public static void UpdateTexte(VertragViewItem pVertrag, DokumentTextTyp pDokumentTextTyp)
        {
            // Datenbank
            using (DbDal vDbDal = new DbDal("DbDal"))
            {
                // Vertrag von Datenbank
                Dokument vDokument = vDbDal.Dokumente.FirstOrDefault(pX => pX.ID == pVertrag.ID);

                if (vDokument != null)
                {
                    if (pDokumentTextTyp == DokumentTextTyp.Kopftext)
                    {
                        vDokument.KopftextID = pVertrag.KopftextID;
                    }
                    else if (pDokumentTextTyp == DokumentTextTyp.Extratext)
                    {
                        vDokument.ExtratextID = pVertrag.ExtratextID;
                    }
                    else if (pDokumentTextTyp == DokumentTextTyp.Schlusstext)
                    {
                        vDokument.SchlusstextID = pVertrag.SchlusstextID;
                    }
                    else if (pDokumentTextTyp == DokumentTextTyp.Haupttext)
                    {
                        vDokument.HaupttextID = pVertrag.HaupttextID;
                    }

                    // Called in the same context that loaded the Dokument, and only when it was
                    // found.
                    DokumentDal.Update(vDokument, vDbDal);
                }
            }
        }
        /// <summary>
        /// Reloads the given contracts with their positions from the database and replaces them in
        /// the cached DokumentList. An empty selection does nothing.
        /// </summary>
        public static void ReloadPositionsForVertags(List<VertragViewItem> pSelectedItems)
        {
            var vDokIds = pSelectedItems.Select(x => x.ID).Distinct().ToHashSet();

            if(vDokIds.Any())
            {
                List<Dokument> vDokuments;
                using (DbDal vDbDal = new DbDal("DbDal"))
                {
                    // Include loads the positions eagerly, because the context is disposed before
                    // the cache uses these entities, and lazy loading is no longer possible after
                    // that.
                    vDokuments = vDbDal.Dokumente
                    	.Where(x => vDokIds.Contains(x.ID))
                    	.Include(x => x.Position)
                    	.ToList();
                }
                // The refresh time is recorded even when the cached DokumentList is null and the
                // null-conditional call skips the replacement.
                AppData.LastDateRefreshedDokument = DateTime.Now;
                AppData.DokumentList?.ReNewItems(vDokuments, true);
            }
        }
    }
}
