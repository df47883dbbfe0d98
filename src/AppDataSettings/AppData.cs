/*
 * The in-memory cache of the database that screens, reports and the data layer read from: one
 * collection per table (customers, products, documents, line items, bookings, texts, licence keys,
 * time entries, repetitions, fixed assets, settings). LoadAllDataAndNotify (and FillAllData,
 * silently) reads every table in full; the ReadChanged* methods and RefreshAsync read only the
 * rows changed since the last read of that table (the *Dal.Read(lastRefreshed) methods) and merge
 * them by ID. Rows deleted in the database are taken out of the collections by the code that
 * deletes them. The Get* lookups build the distinct values that the option lists offer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.AppDataSettings
{
    public static class AppData
    {
        #region Typen

        /// <summary>
        /// The caches RefreshAsync can read anew.
        /// </summary>
        public enum CacheToRefresh
        {
            Produkt,
            Position,
            Dokument,
            Kunde,
            Einstellung,
            Buchung,
            LicenceKeys,
            Text,
            ZeiterFassung,
            AnlagenBuchaltung,
            DokumentTexte,
            Wiederholung
        }

        /// <summary>
        /// A document type as offered in a type selection.
        /// </summary>
        public class DokumentFilter
        {
            public DokumentTyp Typ { get; set; }

            public string Name { get; set; }

            public override string ToString() => Name;
        }

        #endregion

        #region Collections

        public static SolmeRelKeyedKundeCollection KundeList { get; } = new SolmeRelKeyedKundeCollection();
        public static SolmeRelKeyedProductCollection ProduktList { get; } = new SolmeRelKeyedProductCollection();
        public static SolmeRelKeyedDokumentCollection DokumentList { get; } = new SolmeRelKeyedDokumentCollection();
        public static SolmeRelKeyedBuchungCollection BuchungList { get; } = new SolmeRelKeyedBuchungCollection();
        public static SolmeRelKeyedTexteCollection TexteList { get; } = new SolmeRelKeyedTexteCollection();
        public static SolmeRelPosDictionary PositionDict { get; } = new SolmeRelPosDictionary();
        public static SolmeRelLicenceDictionary LicenseKeyList { get; } = new SolmeRelLicenceDictionary();
        public static ViewableCollection<Zeiterfassung> ZeiterFassungList { get; } = new ViewableCollection<Zeiterfassung>();

        /// <summary>
        /// The settings behind AppSettings; created here first, so AppSettings' static
        /// constructor finds it.
        /// </summary>
        public static SolmeRelList<Einstellung> EinstellungList { get; } = new SolmeRelList<Einstellung>();

        public static SolmeRelList<DokText> DokTextList { get; } = new SolmeRelList<DokText>();
        public static SolmeRelList<Wiederholung> WiederholungList { get; } = new SolmeRelList<Wiederholung>();
        public static SolmeRelList<Anlagenbuchhaltung> AnlagenBuchaltungList { get; } = new SolmeRelList<Anlagenbuchhaltung>();

        /// <summary>
        /// Second spelling of AnlagenBuchaltungList, the same collection.
        /// </summary>
        public static SolmeRelList<Anlagenbuchhaltung> AnlagenbuchhaltungList => AnlagenBuchaltungList;

        /// <summary>
        /// Customers that are not in the recycle bin (Status 200).
        /// </summary>
        public static IEnumerable<Kunde> KundeListFilterd => KundeList.Where(pX => pX.Status != (int)DokumentStatus.Deleted);

        /// <summary>
        /// Fixed assets that are not in the recycle bin (Status 200).
        /// </summary>
        public static IEnumerable<Anlagenbuchhaltung> AnlagenBuchaltungListFilterd => AnlagenBuchaltungList.Where(pX => pX.Status != (int)DokumentStatus.Deleted);

        #endregion

        #region Zeitpunkte

        /// <summary>
        /// Lower bound of a full read: DokumentDal.Read reads nothing without a date.
        /// </summary>
        private static readonly DateTime FullReadDate = SqlDateTime.MinValue.Value;

        /// <summary>
        /// Time of the last read of the settings; AppSettings.Save writes the entries changed since.
        /// </summary>
        public static DateTime LastDateRefreshedEinstellung { get; set; } = DateTime.MinValue;

        public static DateTime? LastDateRefreshedDokument { get; set; }
        public static DateTime? LastDateRefreshedKunde { get; set; }
        public static DateTime? LastDateRefreshedProdukt { get; set; }
        public static DateTime? LastDateRefreshedPosition { get; set; }
        public static DateTime? LastDateRefreshedBuchung { get; set; }
        public static DateTime? LastDateRefreshedText { get; set; }
        public static DateTime? LastDateRefreshedDokText { get; set; }
        public static DateTime? LastDateRefreshedLicenseKey { get; set; }
        public static DateTime? LastDateRefreshedZeiterfassung { get; set; }
        public static DateTime? LastDateRefreshedWiederholung { get; set; }
        public static DateTime? LastDateRefreshedAnlagenbuchhaltung { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// WPF bindings to the static collections listen to this event.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        /// <summary>
        /// Without a name every binding to AppData reads again.
        /// </summary>
        public static void NotifyStaticPropertyChanged(string pPropertyName = null)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(pPropertyName));
        }

        #endregion

        #region Laden

        /// <summary>
        /// Reads every table in full into the collections and tells the bound views.
        /// </summary>
        public static void LoadAllDataAndNotify()
        {
            LoadAll(true);
            NotifyStaticPropertyChanged(null);
        }

        public static async Task LoadAllDataAndNotifyAsync()
        {
            await Task.Run(LoadAllDataAndNotify);
        }

        /// <summary>
        /// Reads every table in full into the collections without telling the views; callers
        /// follow with NotifyStaticPropertyChanged.
        /// </summary>
        public static void FillAllData()
        {
            LoadAll(false);
        }

        private static void LoadAll(bool pNotify)
        {
            Common.Dbg("AppData LoadAll Start");

            ReloadEinstellungen(true);

            // Each table is read with a context of its own, as the data layer does by default, so the
            // cached entities are not linked into one graph; LinkPositionen hands each document its
            // positions.
            LastDateRefreshedKunde = DateTime.Now;
            var vKunden = KundeDal.Read(null) ?? new List<Kunde>();
            LastDateRefreshedProdukt = DateTime.Now;
            var vProdukte = ProduktDal.Read(null) ?? new List<Produkt>();
            LastDateRefreshedDokument = DateTime.Now;
            var vDokumente = DokumentDal.Read(FullReadDate) ?? new List<Dokument>();
            LastDateRefreshedPosition = DateTime.Now;
            var vPositionen = PositionDal.Read(null) ?? new List<Position>();
            LastDateRefreshedBuchung = DateTime.Now;
            var vBuchungen = BuchungDal.Read(null) ?? new List<Buchung>();
            LastDateRefreshedText = DateTime.Now;
            var vTexte = TexteDal.Read(null) ?? new List<Text>();
            LastDateRefreshedDokText = DateTime.Now;
            var vDokTexte = DokTextDal.Read(null) ?? new List<DokText>();
            LastDateRefreshedLicenseKey = DateTime.Now;
            var vLicenseKeys = LicenseKeyDal.Read(null) ?? new List<LicenseKey>();
            LastDateRefreshedAnlagenbuchhaltung = DateTime.Now;
            var vAnlagen = AnlangenBuchaltungDal.Read(null) ?? new List<Anlagenbuchhaltung>();
            LastDateRefreshedZeiterfassung = DateTime.Now;
            var vZeiten = ReadZeiterfassungen(null, null);
            LastDateRefreshedWiederholung = DateTime.Now;
            var vWiederholungen = ReadWiederholungen(null, null);

            if (pNotify)
            {
                KundeList.Load(vKunden);
                ProduktList.Load(vProdukte);
                DokumentList.Load(vDokumente);
                PositionDict.Load(vPositionen);
                BuchungList.Load(vBuchungen);
                TexteList.Load(vTexte);
                DokTextList.Load(vDokTexte);
                LicenseKeyList.Load(vLicenseKeys);
                AnlagenBuchaltungList.Load(vAnlagen);
                ZeiterFassungList.Load(vZeiten);
                WiederholungList.Load(vWiederholungen);
            }
            else
            {
                KundeList.Fill(vKunden);
                ProduktList.Fill(vProdukte);
                DokumentList.Fill(vDokumente);
                PositionDict.Fill(vPositionen);
                BuchungList.Fill(vBuchungen);
                TexteList.Fill(vTexte);
                DokTextList.Fill(vDokTexte);
                LicenseKeyList.Fill(vLicenseKeys);
                AnlagenBuchaltungList.Fill(vAnlagen);
                ZeiterFassungList.Fill(vZeiten);
                WiederholungList.Fill(vWiederholungen);
            }

            LinkPositionen(DokumentList);

            Common.Dbg("AppData LoadAll End");
        }

        /// <summary>
        /// Reads the changed rows of the given caches, of all caches when none is given.
        /// </summary>
        public static async Task RefreshAsync(params CacheToRefresh[] pCaches)
        {
            var vCaches = pCaches == null || pCaches.Length == 0
                ? (CacheToRefresh[])Enum.GetValues(typeof(CacheToRefresh))
                : pCaches.Distinct().ToArray();

            await Task.Run(() =>
            {
                foreach (var vCache in vCaches)
                {
                    Refresh(vCache, null);
                }
            });
        }

        /// <summary>
        /// Reads the changed rows of every cache.
        /// </summary>
        public static Task RefreshAll()
        {
            return RefreshAsync();
        }

        private static void Refresh(CacheToRefresh pCache, DbDal pCtx)
        {
            switch (pCache)
            {
                case CacheToRefresh.Produkt:
                    ReadChangedProdukt(pCtx);
                    break;
                case CacheToRefresh.Position:
                    ReadChangedPosition(pCtx);
                    break;
                case CacheToRefresh.Dokument:
                    ReadChangedDokument(pCtx);
                    break;
                case CacheToRefresh.Kunde:
                    ReadChangedKunde(pCtx);
                    break;
                case CacheToRefresh.Einstellung:
                    ReadChangedEinstellung(pCtx);
                    break;
                case CacheToRefresh.Buchung:
                    ReadChangedBuchung(pCtx);
                    break;
                case CacheToRefresh.LicenceKeys:
                    ReadChangedLicenseKey(pCtx);
                    break;
                case CacheToRefresh.Text:
                    ReadChangedTexte(pCtx);
                    break;
                case CacheToRefresh.ZeiterFassung:
                    ReadChangedZeiterfassung(pCtx);
                    break;
                case CacheToRefresh.AnlagenBuchaltung:
                    ReadChangedAnlagenbuchhaltung(pCtx);
                    break;
                case CacheToRefresh.DokumentTexte:
                    ReadChangedDokText(pCtx);
                    break;
                case CacheToRefresh.Wiederholung:
                    ReadChangedWiederholung(pCtx);
                    break;
            }
        }

        #endregion

        #region Einstellungen

        /// <summary>
        /// Reads the settings, in full with pForceReload, else the changed ones.
        /// </summary>
        public static void ReloadEinstellungen(bool pForceReload = false)
        {
            if (!pForceReload)
            {
                ReadChangedEinstellung();
                return;
            }

            var vNow = DateTime.Now;
            var vEinstellungen = EinstellungDal.Read(null);
            if (vEinstellungen == null)
                return;

            LastDateRefreshedEinstellung = vNow;
            EinstellungList.Load(vEinstellungen);
        }

        public static async Task ReloadEinstellungenAsync()
        {
            await Task.Run(() => ReloadEinstellungen(true));
        }

        /// <summary>
        /// Merges the settings changed since the last read. saveAsXml is accepted for the callers;
        /// no XML copy of the settings is read anywhere, so none is written.
        /// </summary>
        public static void ReadChangedEinstellung(DbDal pCtx = null, bool saveAsXml = true)
        {
            var vNow = DateTime.Now;
            var vChanged = EinstellungDal.Read(LastDateRefreshedEinstellung, pCtx);
            if (vChanged == null)
                return;

            LastDateRefreshedEinstellung = vNow;
            EinstellungList.ReNewItems(vChanged, true);
        }

        #endregion

        #region Kunden, Produkte, Dokumente

        public static void ReadChangedKunde()
        {
            ReadChangedKunde(null);
        }

        private static List<Kunde> ReadChangedKunde(DbDal pCtx, bool pForceReload = false)
        {
            var vNow = DateTime.Now;
            var vChanged = KundeDal.Read(pForceReload ? null : LastDateRefreshedKunde, pCtx);
            if (vChanged == null)
                return new List<Kunde>();

            LastDateRefreshedKunde = vNow;

            if (pForceReload)
                KundeList.Load(vChanged);
            else
                KundeList.ReNewItems(vChanged, true);

            return vChanged;
        }

        /// <summary>
        /// Merges the customers changed since the last read (all with pForceReload) and returns
        /// the ones read.
        /// </summary>
        public static async Task<List<Kunde>> ReadChangedKundeAsync(DbDal pCtx = null, bool pForceReload = false)
        {
            return await Task.Run(() => ReadChangedKunde(pCtx, pForceReload));
        }

        /// <summary>
        /// Merges the products changed since the last read; pNotifyUi redraws the bound lists.
        /// </summary>
        public static void ReadChangedProdukt(DbDal pCtx = null, bool pNotifyUi = true)
        {
            var vNow = DateTime.Now;
            var vChanged = ProduktDal.Read(LastDateRefreshedProdukt, pCtx);
            if (vChanged == null)
                return;

            LastDateRefreshedProdukt = vNow;
            ProduktList.ReNewItems(vChanged, pNotifyUi);
        }

        public static async Task ReadChangedProduktAsync(DbDal pCtx = null, bool neuZeichnen = true)
        {
            await Task.Run(() => ReadChangedProdukt(pCtx, neuZeichnen));
        }

        /// <summary>
        /// In Datanorm mode the product search reads the rest from the database, so the cache only
        /// takes the changed products, without redrawing.
        /// </summary>
        public static void ReadChangedProduktAndUpdateDatanorm()
        {
            ReadChangedProdukt(null, false);
        }

        private static List<Dokument> ReadChangedDokument(DbDal pCtx, bool pForceReload = false)
        {
            var vNow = DateTime.Now;
            var vChanged = DokumentDal.Read(pForceReload ? FullReadDate : LastDateRefreshedDokument ?? FullReadDate, pCtx);
            if (vChanged == null)
                return new List<Dokument>();

            LastDateRefreshedDokument = vNow;

            if (pForceReload)
                DokumentList.Load(vChanged);
            else
                DokumentList.ReNewItems(vChanged, true);

            LinkPositionen(vChanged);
            return vChanged;
        }

        /// <summary>
        /// Calc, the preview and the print paths read a cached document's positions from
        /// Dokument.Position: each cached document holds its list of PositionDict there, so the
        /// positions read later show in it as well. Calc then computes its totals: the bookings
        /// made from it and the DATEV ledger read GesamtUst, which only Calc sets.
        /// </summary>
        private static void LinkPositionen(IEnumerable<Dokument> pDokumente)
        {
            foreach (var vDokument in pDokumente)
            {
                if (!PositionDict.TryGetValue(vDokument.ID, out var vPositionen))
                    PositionDict.Add(vDokument.ID, vPositionen = new List<Position>());
                vDokument.Position = vPositionen;
                vDokument.Calc();
            }
        }

        /// <summary>
        /// Merges the documents changed since the last read (all with pForceReload) and returns
        /// the ones read.
        /// </summary>
        public static async Task<List<Dokument>> ReadChangedDokumentAsync(DbDal pCtx = null, bool pForceReload = false)
        {
            return await Task.Run(() => ReadChangedDokument(pCtx, pForceReload));
        }

        /// <summary>
        /// The documents of one type (all types for Alle), from the recycle bin (Status 200) or
        /// not. pReadChanged reads the changed documents first; pVersionFilter keeps only the
        /// types the user shows.
        /// </summary>
        public static async Task<IEnumerable<Dokument>> GetDokument(DokumentTyp pDokumentTyp, bool pRecycleBin = false, bool pReadChanged = false, bool pVersionFilter = false)
        {
            if (pReadChanged)
                await ReadChangedDokumentAsync();

            return await Task.Run(() =>
            {
                IEnumerable<Dokument> vList = DokumentList.ToList()
                    .Where(pX => pDokumentTyp == DokumentTyp.Alle || pX.Typ == (int)pDokumentTyp)
                    .Where(pX => (pX.Status == (int)DokumentStatus.Deleted) == pRecycleBin);

                return pVersionFilter ? vList.ToVersionFilters() : vList.ToList();
            });
        }

        /// <summary>
        /// The document types a selection offers, in the order of DokumentTyp; reminders and Alle
        /// are no document types of their own.
        /// </summary>
        public static IEnumerable<DokumentFilter> GetDokumentTypen()
        {
            return Enum.GetValues(typeof(DokumentTyp)).Cast<DokumentTyp>()
                .Where(pX => pX != DokumentTyp.Alle && pX != DokumentTyp.Zahlungserinnerung
                             && pX != DokumentTyp.ErsteMahnung && pX != DokumentTyp.LetzteMahnung)
                .Select(pX => new DokumentFilter { Typ = pX, Name = LanguageHelper.GetDokumentName(pX, true) })
                .ToList();
        }

        #endregion

        #region Weitere Tabellen

        private static void ReadChangedPosition(DbDal pCtx)
        {
            var vNow = DateTime.Now;
            var vChanged = PositionDal.Read(LastDateRefreshedPosition, pCtx);
            if (vChanged == null)
                return;

            LastDateRefreshedPosition = vNow;
            PositionDict.ReNewItems(vChanged, true);
        }

        private static void ReadChangedBuchung(DbDal pCtx)
        {
            var vNow = DateTime.Now;
            var vChanged = BuchungDal.Read(LastDateRefreshedBuchung, pCtx);
            if (vChanged == null)
                return;

            LastDateRefreshedBuchung = vNow;
            BuchungList.ReNewItems(vChanged, true);
        }

        /// <summary>
        /// Merges the RTF texts changed since the last read.
        /// </summary>
        public static void ReadChangedTexte(DbDal pCtx)
        {
            var vNow = DateTime.Now;
            var vChanged = TexteDal.Read(LastDateRefreshedText, pCtx);
            if (vChanged == null)
                return;

            LastDateRefreshedText = vNow;
            TexteList.ReNewItems(vChanged, true);
        }

        private static void ReadChangedDokText(DbDal pCtx, bool pForceReload = false)
        {
            var vNow = DateTime.Now;
            var vChanged = DokTextDal.Read(pForceReload ? null : LastDateRefreshedDokText, pCtx);
            if (vChanged == null)
                return;

            LastDateRefreshedDokText = vNow;

            if (pForceReload)
                DokTextList.Load(vChanged);
            else
                DokTextList.ReNewItems(vChanged, true);
        }

        /// <summary>
        /// Merges the document texts changed since the last read; pForceReload reads them all,
        /// which also drops deleted ones.
        /// </summary>
        public static async Task ReadChangedDokTextAsync(DbDal pCtx, bool pForceReload)
        {
            await Task.Run(() => ReadChangedDokText(pCtx, pForceReload));
        }

        private static void ReadChangedLicenseKey(DbDal pCtx)
        {
            var vNow = DateTime.Now;
            var vChanged = LicenseKeyDal.Read(LastDateRefreshedLicenseKey, pCtx);
            if (vChanged == null)
                return;

            LastDateRefreshedLicenseKey = vNow;
            LicenseKeyList.ReNewItems(vChanged, true);
        }

        private static void ReadChangedAnlagenbuchhaltung(DbDal pCtx)
        {
            var vNow = DateTime.Now;
            var vChanged = AnlangenBuchaltungDal.Read(LastDateRefreshedAnlagenbuchhaltung, pCtx);
            if (vChanged == null)
                return;

            LastDateRefreshedAnlagenbuchhaltung = vNow;
            AnlagenBuchaltungList.ReNewItems(vChanged, true);
        }

        private static void ReadChangedZeiterfassung(DbDal pCtx)
        {
            var vNow = DateTime.Now;
            var vChanged = ReadZeiterfassungen(LastDateRefreshedZeiterfassung, pCtx);
            LastDateRefreshedZeiterfassung = vNow;
            ZeiterFassungList.ReNewItems(vChanged, true);
        }

        private static void ReadChangedWiederholung(DbDal pCtx)
        {
            var vNow = DateTime.Now;
            var vChanged = ReadWiederholungen(LastDateRefreshedWiederholung, pCtx);
            LastDateRefreshedWiederholung = vNow;
            WiederholungList.ReNewItems(vChanged, true);
        }

        /// <summary>
        /// Time entries changed since the date (all without one); no data layer class reads them.
        /// A given context stays open, one made here is disposed.
        /// </summary>
        private static List<Zeiterfassung> ReadZeiterfassungen(DateTime? pLastDateRefreshed, DbDal pCtx)
        {
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                IQueryable<Zeiterfassung> vQuery = vCtx.Zeiterfassungen.AsNoTracking();
                if (pLastDateRefreshed.HasValue)
                    vQuery = vQuery.Where(pX => pX.LastDateChanged >= pLastDateRefreshed.Value);
                return vQuery.ToList();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
                return new List<Zeiterfassung>();
            }
            finally
            {
                if (pCtx == null)
                    vCtx?.Dispose();
            }
        }

        /// <summary>
        /// Repetitions changed since the date (all without one); no data layer class reads them.
        /// A given context stays open, one made here is disposed.
        /// </summary>
        private static List<Wiederholung> ReadWiederholungen(DateTime? pLastDateRefreshed, DbDal pCtx)
        {
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");
                IQueryable<Wiederholung> vQuery = vCtx.Wiederholungen.AsNoTracking();
                if (pLastDateRefreshed.HasValue)
                    vQuery = vQuery.Where(pX => pX.LastDateChanged >= pLastDateRefreshed);
                return vQuery.ToList();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
                return new List<Wiederholung>();
            }
            finally
            {
                if (pCtx == null)
                    vCtx?.Dispose();
            }
        }

        #endregion

        #region Auswahllisten

        public static List<string> GetAnreden() => Distinct(KundeList.Select(pX => pX.Anrede));
        public static List<string> GetTitel() => Distinct(KundeList.Select(pX => pX.Titel));
        public static List<string> GetOrt() => Distinct(KundeList.Select(pX => pX.AdrOrt));
        public static List<string> GetPlz() => Distinct(KundeList.Select(pX => pX.AdrPlz));
        public static List<string> GetLand() => Distinct(KundeList.Select(pX => pX.AdrLand));
        public static List<string> GetGruppen() => Distinct(KundeList.Select(pX => pX.Gruppe));
        public static List<string> GetLieferbedingungen() => Distinct(KundeList.Select(pX => pX.Lieferbedingungen));
        public static List<string> GetKontonummer() => Distinct(KundeList.Select(pX => pX.Kontonummer));
        public static List<string> GetSachbearbeiter() => Distinct(DokumentList.Select(pX => pX.Sachbearbeiter));
        public static List<string> GetZeiterfassungOrt() => Distinct(ZeiterFassungList.Select(pX => pX.Ort_Location));
        public static List<string> GetZeiterfassungBetreff() => Distinct(ZeiterFassungList.Select(pX => pX.Betreff));
        public static List<string> GetZeiterfassungBeschreibung() => Distinct(ZeiterFassungList.Select(pX => pX.Beschreibung));

        public static List<string> GetZahlungziel(IEnumerable<Kunde> pKunden) => Distinct(pKunden.Select(pX => pX.Zahlungsziel));

        /// <summary>
        /// Units of the products (given) and of the line items.
        /// </summary>
        public static List<string> GetEinheiten(HashSet<string> pProduktEinheiten) =>
            Distinct(pProduktEinheiten.Concat(PositionDict.GetAll().Select(pX => pX.Einheit)));

        public static List<string> GetKategorien(HashSet<string> pProduktKategorien, IEnumerable<Position> pPositionen) =>
            Distinct(pProduktKategorien.Concat(pPositionen.Select(pX => pX.Kategorie)));

        public static List<string> GetProduktFeld(HashSet<string> pProduktWerte, Func<Position, string> pPositionFeld) =>
            Distinct(pProduktWerte.Concat(PositionDict.GetAll().Select(pPositionFeld)));

        /// <summary>
        /// Values of a customer field in the customers and in the customer fields of the documents.
        /// </summary>
        public static List<string> GetKundeFeld(Func<Kunde, string> pKundeFeld, Func<Dokument, string> pDokumentKundeFeld) =>
            Distinct(KundeList.Select(pKundeFeld).Concat(DokumentList.Select(pDokumentKundeFeld)));

        public static List<string> GetDokFeld(Func<Dokument, string> pDokumentFeld) => Distinct(DokumentList.Select(pDokumentFeld));

        /// <summary>
        /// Captions of the first percent discount (ZuAbSchlagText1).
        /// </summary>
        public static List<string> GetZuAbSchlagProzent(IEnumerable<Dokument> pDokumente) => Distinct(pDokumente.Select(pX => pX.ZuAbSchlagText1));

        /// <summary>
        /// Captions of the first fixed discount (ZuAbSchlagText2).
        /// </summary>
        public static List<string> GetZuAbSchlagBetrag(IEnumerable<Dokument> pDokumente) => Distinct(pDokumente.Select(pX => pX.ZuAbSchlagText2));

        /// <summary>
        /// Captions of the second percent discount (ZuAbSchlagText3).
        /// </summary>
        public static List<string> GetZuAbSchlagProzent2(IEnumerable<Dokument> pDokumente) => Distinct(pDokumente.Select(pX => pX.ZuAbSchlagText3));

        /// <summary>
        /// Captions of the second fixed discount (ZuAbSchlagText4).
        /// </summary>
        public static List<string> GetZuAbSchlagBetrag2(IEnumerable<Dokument> pDokumente) => Distinct(pDokumente.Select(pX => pX.ZuAbSchlagText4));

        /// <summary>
        /// Captions of the deduction from the net amount (NettoAbSchlagText1).
        /// </summary>
        public static List<string> GetNettoAbschlagBetrag(IEnumerable<Dokument> pDokumente) => Distinct(pDokumente.Select(pX => pX.NettoAbSchlagText1));

        /// <summary>
        /// Accounts (Konto) of the bookings.
        /// </summary>
        public static IEnumerable<string> GetAusgabenKonto(IEnumerable<Buchung> pBuchungen) => Distinct(pBuchungen.Select(pX => pX.Konto));

        /// <summary>
        /// Counter accounts (GKonto) of the bookings.
        /// </summary>
        public static IEnumerable<string> GetAusgabenKategorie(IEnumerable<Buchung> pBuchungen) => Distinct(pBuchungen.Select(pX => pX.GKonto));

        private static List<string> Distinct(IEnumerable<string> pValues)
        {
            return pValues.Where(pX => !string.IsNullOrWhiteSpace(pX)).Distinct().OrderBy(pX => pX).ToList();
        }

        #endregion
    }
}
