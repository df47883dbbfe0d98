/*
 * Keeps every program setting as a named text entry in AppData.EinstellungList and exposes each
 * one as a static property whose name is the entry's key. Getters look up the newest entry with
 * that name and convert its text back to bool, int, decimal, DateTime, string or Base64-decoded
 * bytes, falling back to a default when no entry exists. Setters write the converted text through
 * GetOrCreateEinstellungen, which also stamps LastDateChanged. Save then pushes new entries, and
 * entries changed since AppData.LastDateRefreshedEinstellung, to the database through DbDal.
 * Setters, collection changes and Save all raise StaticPropertyChanged so WPF bindings to these
 * static properties re-read them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using SelteFen.DAL;
using SelteFen;
using SelteFen.Konfig;

namespace SelteFen.AppDataSettings
{
    public partial class AppSettings
    {
        // ReSharper disable once InconsistentNaming
        internal static bool IsAwsMode = false;

        // ReSharper disable once InconsistentNaming
        internal static bool IsAwsModeBuilder = false;

        /// <summary>
        /// Folder of the running assembly, resolved once when the class is first used; it does not
        /// depend on any stored setting.
        /// </summary>
        internal static readonly string AssemblyPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

        private static readonly object EinstellungListLock = new object();

        #region constructor

        /// <summary>
        /// Runs once before the first use of any static member, so the collection-change
        /// subscription is in place before any setting is read or written.
        /// </summary>
        static AppSettings()
        {
            AppData.EinstellungList.CollectionChanged += EinstellungList_CollectionChanged;
        }

        /// <summary>
        /// Turns any change to the settings collection into property notices. When the sender
        /// enumerates Einstellung entries, a notice is raised for the name of every entry it
        /// currently holds, not just the added or removed one, so each bound property that has a
        /// stored entry re-reads. Any other sender falls back to a single notice with an empty
        /// name.
        /// </summary>
        private static void EinstellungList_CollectionChanged(object? pSender, System.Collections.Specialized.NotifyCollectionChangedEventArgs pE)
        {
            if (pSender is IEnumerable<Einstellung> einstellungen)
            {
                foreach (var x in einstellungen)
                {
                    NotifyStaticPropertyChanged(x.Name);
                }
            }
            else
            {
                // An empty property name tells WPF bindings that all properties of the source may
                // have changed.
                NotifyStaticPropertyChanged(string.Empty);
            }
        }

        #endregion

        /// <summary>
        /// WPF looks for a static event with this name and signature to refresh bindings to static
        /// properties; the sender is always null because there is no instance.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs>? StaticPropertyChanged;

        /// <summary>
        /// Called with no argument from inside a property, CallerMemberName supplies that
        /// property's name; the setters below pass nameof explicitly, and Save passes an empty
        /// string to refresh everything.
        /// </summary>
        public static void NotifyStaticPropertyChanged([CallerMemberName] string? pPropertyName = null)
        {
            // The null-conditional call skips raising when nobody has subscribed.
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(pPropertyName));
        }

        /// <summary>
        /// Delegates to AppData to refetch the stored settings; the getters read whatever
        /// AppData.EinstellungList holds after that.
        /// </summary>
        public static void Reload()
        {
            AppData.ReloadEinstellungen(true);
        }

        /// <summary>
        /// Only in data-norm mode: switches off the fill-from-database flags for Einheit, Kategorie
        /// and ProdFeld1 to ProdFeld20, then writes them all with one Save instead of one save per
        /// flag. Outside that mode nothing changes and nothing is saved.
        /// </summary>
        public static void UpdateDatanormListboxValuesWorking()
        {
            // da wir hier neue Sachen einfüllen wollen muss das DataNormMode auf TRUE gestellt sein
            if (UserSettings.IsDataNormMode)
            {
                EinheitListFillFromDb = false;
                KategorieListFillFromDb = false;

                ProdFeld1ListFillFromDb = false;
                ProdFeld2ListFillFromDb = false;
                ProdFeld3ListFillFromDb = false;
                ProdFeld4ListFillFromDb = false;
                ProdFeld5ListFillFromDb = false;
                ProdFeld6ListFillFromDb = false;
                ProdFeld7ListFillFromDb = false;
                ProdFeld8ListFillFromDb = false;
                ProdFeld9ListFillFromDb = false;
                ProdFeld10ListFillFromDb = false;

                ProdFeld11ListFillFromDb = false;
                ProdFeld12ListFillFromDb = false;
                ProdFeld13ListFillFromDb = false;
                ProdFeld14ListFillFromDb = false;
                ProdFeld15ListFillFromDb = false;
                ProdFeld16ListFillFromDb = false;
                ProdFeld17ListFillFromDb = false;
                ProdFeld18ListFillFromDb = false;
                ProdFeld19ListFillFromDb = false;
                ProdFeld20ListFillFromDb = false;

                // No context is passed, so Save opens and disposes its own DbDal and raises the
                // empty-name notice afterwards.
                Save();
            }
        }

        #region GetValue

        /// <summary>
        /// Reads a flag. It is true only when the stored text equals bool's "True" text, as written
        /// by SetValue(bool); "False", a null value, or any other text such as "true" gives false.
        /// The default is used only when no entry with this name exists.
        /// </summary>
        private static bool GetValue(bool pDefaultValue, [CallerMemberName] string? pPropertyName = null)
        {
            var einstellung = GetValueOrdered(pPropertyName);
            if (einstellung != null)
            {
                return einstellung.Value == true.ToString();
            }

            return pDefaultValue;
        }

        /// <summary>
        /// Parses with the invariant culture, matching SetValue(DateTime?). A missing entry, the
        /// stored text "null", or any text that does not parse all return the default.
        /// </summary>
        private static DateTime? GetValue(DateTime? pDefaultValue, [CallerMemberName] string? pPropertyName = null)
        {
            var einstellung = GetValueOrdered(pPropertyName);
            if (einstellung != null && DateTime.TryParse(einstellung.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
                return result;

            return pDefaultValue;
        }

        /// <summary>
        /// Returns the stored text as is, including null or an empty string. The default applies
        /// only when no entry with this name exists, so a setting once saved as empty no longer
        /// falls back.
        /// </summary>
        private static string? GetValue(string? pDefaultValue, [CallerMemberName] string? pPropertyName = null)
        {
            var einstellung = GetValueOrdered(pPropertyName);
            if (einstellung != null)
                return einstellung.Value;

            return pDefaultValue;
        }

        /// <summary>
        /// Stored bytes are Base64 text; a missing entry or a null value gives the default.
        /// </summary>
        private static byte[]? GetValue(byte[]? pDefaultValue, [CallerMemberName] string? pPropertyName = null)
        {
            Einstellung einstellung = null;
            try
            {
                einstellung = GetValueOrdered(pPropertyName);
                if (einstellung?.Value != null)
                {
                    return Convert.FromBase64String(einstellung.Value);
                }

                return pDefaultValue;
            }
            catch (Exception ex)
            {
                // Text that is not valid Base64 lands here. The error goes to the common handler,
                // and the in-memory value is set to null so later reads take the default path.
                // This call itself returns null rather than the default.
                SelteFen.Konfig.Common.HandleException(ex);
                if (einstellung != null)
                    einstellung.Value = null;
                return null;
            }
        }

        /// <summary>
        /// Three outcomes: no entry gives the default; blank text or the literal "null" written by
        /// SetValue(decimal?) gives null even when the default is not null; otherwise the text is
        /// parsed, and a parse failure gives the default. For example, stored "0.07" returns 0.07m.
        /// </summary>
        private static decimal? GetValue(decimal? pDefaultValue, [CallerMemberName] string? pPropertyName = null)
        {
            var einstellung = GetValueOrdered(pPropertyName);
            if (einstellung == null)
            {
                return pDefaultValue;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(einstellung.Value) || einstellung.Value == "null")
                {
                    return null;
                }
                else
                {
                    decimal? value = null;
                    try
                    {
                        // The invariant culture keeps the decimal point independent of the user's
                        // regional settings, matching how SetValue(decimal?) writes it.
                        value = decimal.Parse(einstellung.Value, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        // ignored
                    }

                    // A successful parse of 0 still returns 0, because only a null value falls
                    // through to the default.
                    return value ?? pDefaultValue;
                }
            }
        }

        /// <summary>
        /// Same scheme as the decimal reader: no entry gives the default, blank or "null" gives
        /// null, and unparsable text gives the default.
        /// </summary>
        private static int? GetValue(int? pDefaultValue, [CallerMemberName] string? pPropertyName = null)
        {
            var einstellung = GetValueOrdered(pPropertyName);
            if (einstellung == null)
            {
                return pDefaultValue;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(einstellung.Value) || einstellung.Value == "null")
                {
                    return null;
                }
                else
                {
                    // int.TryParse here uses the current culture, while the writer uses invariant
                    // digits; plain digits such as "42" read the same under either.
                    if (int.TryParse(einstellung.Value, out int value))
                    {
                        return value;
                    }
                    else
                    {
                        return pDefaultValue;
                    }
                }
            }
        }

        /// <summary>
        /// Non-nullable variant: every case without a usable number, including blank or "null"
        /// text, returns the default, so callers always get a value. For example, a missing
        /// Kundennummer entry reads as 1.
        /// </summary>
        private static int GetValue(int pDefaultValue, [CallerMemberName] string? pPropertyName = null)
        {
            var einstellung = GetValueOrdered(pPropertyName);
            if (einstellung == null)
            {
                return pDefaultValue;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(einstellung.Value) || einstellung.Value == "null")
                {
                    return pDefaultValue;
                }
                else
                {
                    if (int.TryParse(einstellung.Value, out int value))
                    {
                        return value;
                    }
                    else
                    {
                        return pDefaultValue;
                    }
                }
            }
        }

        /// <summary>
        /// Typed form used by the designer-style properties: hands on to the reader for T, so the
        /// stored text is read exactly as by the non-generic readers.
        /// </summary>
        private static T GetValue<T>(T pDefaultValue, [CallerMemberName] string? pPropertyName = null)
        {
            var vType = typeof(T);
            object? vDefault = pDefaultValue;
            object? vValue;

            if (vType == typeof(bool)) vValue = GetValue((bool)vDefault!, pPropertyName);
            else if (vType == typeof(int)) vValue = GetValue((int)vDefault!, pPropertyName);
            else if (vType == typeof(int?)) vValue = GetValue((int?)vDefault, pPropertyName);
            else if (vType == typeof(DateTime?)) vValue = GetValue((DateTime?)vDefault, pPropertyName);
            else vValue = GetValue((string?)vDefault, pPropertyName);

            // A stored null for a non-nullable T gives the default.
            return vValue is T vResult ? vResult : (vValue == null && default(T) == null ? default! : pDefaultValue);
        }

        #endregion

        #region SetValue

        /// <summary>
        /// Typed form of the writers; the value is stored as the non-generic writer for T stores it.
        /// </summary>
        private static void SetValue<T>(T pValue, [CallerMemberName] string? pPropertyName = null)
        {
            switch (pValue)
            {
                case bool vBool: SetValue(vBool, pPropertyName); break;
                case int vInt: SetValue(vInt, pPropertyName); break;
                case DateTime vDate: SetValue((DateTime?)vDate, pPropertyName); break;
                default:
                    if (typeof(T) == typeof(DateTime?)) SetValue((DateTime?)null, pPropertyName);
                    else if (typeof(T) == typeof(int?)) SetValue((decimal?)null, pPropertyName);
                    else SetValue(pValue?.ToString(), pPropertyName);
                    break;
            }
        }

        /// <summary>
        /// Stores bytes as Base64 text, or a null value for null; the byte reader turns a null
        /// value back into its default.
        /// </summary>
        private static void SetValue(byte[]? pValue, [CallerMemberName] string? pPropertyName = null)
        {
            GetOrCreateEinstellungen(pPropertyName).Value = pValue != null ? Convert.ToBase64String(pValue) : null;
        }

        /// <summary>
        /// Writes "True" or "False", the exact texts the bool reader compares against.
        /// </summary>
        private static void SetValue(bool pValue, [CallerMemberName] string? pPropertyName = null)
        {
            GetOrCreateEinstellungen(pPropertyName).Value = pValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stores null as null; the string reader then returns null, not the default, because the
        /// entry now exists.
        /// </summary>
        private static void SetValue(string? pValue, [CallerMemberName] string? pPropertyName = null)
        {
            GetOrCreateEinstellungen(pPropertyName).Value = pValue;
        }

        /// <summary>
        /// Writes invariant digits, which int.TryParse reads back.
        /// </summary>
        private static void SetValue(int pValue, [CallerMemberName] string? pPropertyName = null)
        {
            GetOrCreateEinstellungen(pPropertyName).Value = pValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This orders the '<see cref="Einstellung.LastDateChanged"/>' descended is there is a duplicate in the DB
        /// </summary>
        /// <param name="pPropertyName"></param>
        /// <returns></returns>
        private static Einstellung? GetValueOrdered(string pPropertyName)
        {
            // Name matching is exact and case-sensitive, so the name passed by CallerMemberName
            // must equal the stored Name character for character. A null result means no entry
            // exists yet, which makes getters fall back and GetOrCreateEinstellungen add one.
            return AppData.EinstellungList

                // erstellen Kopie der Liste zu der noch neue Sätze hinzugefügt werden können
                // unabhängig von der aktuellen Datenbankbelegung
                .ToList()
                
                .Where(pX => pX.Name == pPropertyName)
                .OrderByDescending(pX => pX.LastDateChanged)
                .FirstOrDefault();
        }

        /// <summary>
        /// Null is stored as the text "null". The DateTime reader fails to parse that text and so
        /// returns the default.
        /// </summary>
        private static void SetValue(DateTime? pValue, [CallerMemberName] string? pPropertyName = null)
        {
            GetOrCreateEinstellungen(pPropertyName).Value = pValue?.ToString(CultureInfo.InvariantCulture) ?? "null";
        }

        /// <summary>
        /// Null is stored as the text "null", which the decimal reader maps back to null rather
        /// than to the default, so a cleared value stays cleared.
        /// </summary>
        private static void SetValue(decimal? pValue, [CallerMemberName] string? pPropertyName = null)
        {
            GetOrCreateEinstellungen(pPropertyName).Value = pValue?.ToString(CultureInfo.InvariantCulture) ?? "null";
        }

        /// <summary>
        /// Every setter goes through here. An existing entry (the newest one if there are
        /// duplicates) is reused; otherwise a new one is added to AppData.EinstellungList. Adding
        /// can raise the list's CollectionChanged and with it the notices from
        /// EinstellungList_CollectionChanged.
        /// </summary>
        private static Einstellung GetOrCreateEinstellungen(string? pPropertyName)
        {
            var einstellungen = GetValueOrdered(pPropertyName);
            if (einstellungen == null)
            {
                // Name is the property name supplied by the setter's CallerMemberName; ID keeps
                // its default of 0 until Save inserts the row.
                einstellungen = new Einstellung() { Name = pPropertyName };
                lock (EinstellungListLock)
                {
                    AppData.EinstellungList.Add(einstellungen);
                }
            }

            // Save compares this stamp with AppData.LastDateRefreshedEinstellung to decide whether
            // an existing row must be written, and GetValueOrdered uses it to pick the newest of
            // duplicate entries.
            einstellungen.LastDateChanged = DateTime.Now;

            return einstellungen;
        }

        #endregion

        /// <summary>
        /// Runs Save on a thread-pool thread with the given context, or a fresh one. Its closing
        /// notice is then raised on that worker thread.
        /// </summary>
        public static async Task SaveAsync(DbDal? pContext = null)
        {
            await Task.Run(() => { Save(pContext); });
        }

        /// <summary>
        /// Writes the in-memory settings to the database in one SaveChanges. A passed context is
        /// used and left open for the caller; otherwise one is created and disposed here. With
        /// pNeedUiUpdate false, the closing refresh notice is left out.
        /// </summary>
        public static void Save(DbDal? pCtx = null, bool pNeedUiUpdate = true)
        {
            Common.Dbg("AppSettings Save Start");
            DbDal? ctx = null;

            try
            {
                // A caller-supplied context is used as is, so any changes it already tracks are
                // saved by the same SaveChanges.
                ctx = pCtx ?? new DbDal("DbDal");

                // Iterates a copy taken under the list lock, so entries added meanwhile do not
                // disturb this loop.
                List<Einstellung> items;
                lock (EinstellungListLock)
                {
                    items = AppData.EinstellungList.ToList();
                }

                foreach (var item in items)
                {
                    // ID 0 marks an entry created by GetOrCreateEinstellungen that has no row yet,
                    // so it is inserted.
                    if (item.ID == 0)
                    {
                        ctx.Einstellungen.Add(item);
                    }
                    else
                    {
                        // Existing rows are only marked modified when changed at or after the last
                        // refresh of the settings, so untouched rows are not written back. For
                        // example, after a refresh at 10:00, a setting changed at 10:05 is updated
                        // while one last changed at 9:00 is left alone.
                        if (item.LastDateChanged >= AppData.LastDateRefreshedEinstellung)
                        {
                            ctx.Entry(item).State = System.Data.Entity.EntityState.Modified;
                        }
                    }
                }

                // A database error propagates to the caller after the finally block, and the UI
                // notice below is then not raised.
                ctx.SaveChanges();
            }
            finally
            {
                // Only a context created by this method is disposed.
                if (pCtx == null)
                    ctx?.Dispose();
            }

            Common.Dbg("AppSettings Save 1");

            // An empty name makes every binding to these static properties re-read.
            if (pNeedUiUpdate)
                NotifyStaticPropertyChanged(string.Empty);

            Common.Dbg("AppSettings Save End");
        }

        #region Properties

        /// <summary>
        /// This default applies until an entry named UpdateDBVersion exists.
        /// </summary>
        public static string? UpdateDBVersion
        {
            get
            {
                return GetValue("4.0.0");
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(UpdateDBVersion));
            }
        }


        /// <summary>
        /// The default comes from the Localization.AppSettings resources until an own text is
        /// stored. Angebot, Auftragsbestätigung and Gutschrift share GültigBis, and Rechnung and
        /// Mahnung share FälligAm.
        /// </summary>
        public static string? AddtionalDateTextAngebot
        {
            get { return GetValue(Localization.AppSettings.GültigBis); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(AddtionalDateTextAngebot));
            }
        }

        public static string? AddtionalDateTextRechnung
        {
            get { return GetValue(Localization.AppSettings.FälligAm); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(AddtionalDateTextRechnung));
            }
        }

        public static string? AddtionalDateTextAuftragsbestätigung
        {
            get { return GetValue(Localization.AppSettings.GültigBis); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(AddtionalDateTextAuftragsbestätigung));
            }
        }

        public static string? AddtionalDateTextLieferschein
        {
            get { return GetValue(Localization.AppSettings.ErledigenBis); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(AddtionalDateTextLieferschein));
            }
        }

        public static string? AddtionalDateTextGutschrift
        {
            get { return GetValue(Localization.AppSettings.GültigBis); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(AddtionalDateTextGutschrift));
            }
        }

        public static string? AddtionalDateTextMahnung
        {
            get { return GetValue(Localization.AppSettings.FälligAm); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(AddtionalDateTextMahnung));
            }
        }

        public static string? AddtionalDateTextBestellung
        {
            get { return GetValue(Localization.AppSettings.LieferungBis); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(AddtionalDateTextBestellung));
            }
        }

        public static string? SachbearbeiterFortmatText
        {
            get { return GetValue(Localization.AppSettings.Sachbearbeite); }

            set
            {
                SetValue(value);
                // bei Änderung einstellung keine refresh von Absender/Absender2-10
                NotifyStaticPropertyChanged(nameof(SachbearbeiterFortmatText));
            }
        }


        /// <summary>
        /// Anzahl Nachkommastellen auf Rechnung - Preis Text Display
        /// </summary>
        public static int NachkommastellenPreis
        {
            get
            {
                // Gives 2 digits when no usable number is stored.
                return GetValue(2);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(NachkommastellenPreis));
                // PreisMask is derived from this value and has no setter, so its notice must be
                // raised here for bound displays to change.
                NotifyStaticPropertyChanged(nameof(PreisMask));
            }
        }

        /// <summary>
        /// Anzahl Nachkommastellen im ZUGFeRD XML
        /// </summary>
        public static string ZugferdDecimalRoundingMask
        {
            get
            {
                // Builds a .NET standard numeric format string. For example, 4 gives "n4", which
                // formats 1234.5 as 1,234.5000 in the invariant culture.
                return "n" + ZugferdDecimalRounding.ToString();
            }
        }


        /// <summary>
        /// Anzahl Nachkommastellen im ZUGFeRD XML
        /// </summary>
        public static int ZugferdDecimalRounding
        {
            get
            {
                // Gives 4 digits when no usable number is stored.
                return GetValue(4);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(ZugferdDecimalRounding));
            }
        }


        /// <summary>
        /// Anzahl Nachkommastellen auf Rechnung - Preis Text Display
        /// </summary>
        public static string PreisMask
        {
            get
            {
                // Same scheme as ZugferdDecimalRoundingMask: 2 digits give "n2".
                return "n" + NachkommastellenPreis.ToString();
            }
        }

        /// <summary>
        /// Datum Format Display
        /// </summary>
        public static string DatumMask
        {
            get
            {
                // A fixed format, not a stored setting; it has no setter and no entry.
                return "dd.MM.yyyy";
            }
        }



            /// <summary>
    /// Anzahl Nachkommastellen auf Rechnung - PDF Display
    /// </summary>
    public static int NachkommastellenMenge
        {
            get
            {
                // Gives 2 digits when no usable number is stored. The setter also notifies
                // MengeMask, which is derived from this value.
                return GetValue(2);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(NachkommastellenMenge));
                NotifyStaticPropertyChanged(nameof(MengeMask));
            }
        }

        public static string MengeMask
        {
            get
            {
                return "n" + NachkommastellenMenge.ToString();
            }
        }



        public static int Auftragnummer
        {
            get
            {
                // Number ranges start at 1 when no entry exists or when the stored text is blank
                // or not a number. The same rule holds for the other -nummer properties below.
                return GetValue(1);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Auftragnummer));
            }
        }
        public static int Produktnummer
        {
            get
            {
                return GetValue(1);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Produktnummer));
            }
        }
        public static int Kundennummer
        {
            get
            {
                return GetValue(1);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kundennummer));
            }
        }


        public static int Ausgabennummer
        {
            get
            {
                return GetValue(1);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Ausgabennummer));
            }
        }

        public static int Angebotnummer
        {
            get
            {
                return GetValue(1);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Angebotnummer));
            }
        }


        #region Prop Anlagenbuchhaltungnummer

        public static int Anlagenbuchhaltungnummer
        {
            get
            {
                return GetValue(1);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Anlagenbuchhaltungnummer));
            }
        }

        #endregion




        public static bool RunsInNetwork
        {
            get
            {
                // Defaults to false, and any stored text other than "True" also reads as false.
                return GetValue(false);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(RunsInNetwork));
            }
        }


        public static string? Kundetext
        {

            get
            {
                // The default puts a {0} composite-format placeholder after the localized word.
                return GetValue(Localization.AppSettings.Customer + " {0}");
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kundetext));
            }
        }


        public static string? Produkttext
        {
            get
            {
                return GetValue(Localization.AppSettings.Product + " {0}");
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Produkttext));
            }
        }


        public static bool UsesLager
        {

            get
            {
                // Defaults to true only while no entry exists. Any existing entry other than
                // "True", even one with a null value, reads as false.
                return GetValue(true);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(UsesLager));
            }
        }

        /// <summary>
        /// Einstellung soll beim setzen eines Produktes den Wert im Produkt setzen
        /// </summary>
        public static decimal? BestandDefault
        {

            get
            {
                // There is no default: a missing entry, blank text and "null" all read as null.
                // The cast selects the decimal? overload of GetValue; the two stock defaults below
                // work the same way.
                return GetValue((decimal?)null);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(BestandDefault));
            }
        }


        /// <summary>
        /// Einstellung soll beim setzen eines Produktes den Wert im Produkt setzen
        /// </summary>
        public static decimal? MinimalbestandDefault
        {

            get
            {
                return GetValue((decimal?)null);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(MinimalbestandDefault));
            }
        }

        /// <summary>
        /// Einstellung soll beim setzen eines Produktes den Wert im Produkt setzen
        /// </summary>
        public static decimal? MaximalbestandDefault
        {

            get
            {
                return GetValue((decimal?)null);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(MaximalbestandDefault));
            }
        }



        public static decimal? StandardUst
        {

            get
            {
                // Gives 0.19 only when no entry exists. After the setter stores null, the entry
                // holds "null" and the getter returns null instead.
                return GetValue((decimal?)0.19m);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(StandardUst));
                // Also raises a notice for StandardUstIndex, so bindings to it re-read after a
                // rate change.
                NotifyStaticPropertyChanged(nameof(StandardUstIndex));
            }
        }



        public static string? BelegeVerzeichnis
        {
            // Empty string when no entry exists; the folder settings below follow the same rule.
            get { return GetValue(string.Empty); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(BelegeVerzeichnis));
            }
        }

        /// <summary>
        /// Arbeitsverzeichnis wenn z.B. die Includes zum erzeugen des ZUGFeRD Projektes abgelegt werden müssen
        /// WIRD EIGENTLICH NICHT ÜBER EINSTELLUNGEN GESETZT, da es ein AppData Local ist, das auch nicht gebraucht wird
        /// </summary>
        public static string? WorkingPath
        {
            get { return GetValue(string.Empty); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(WorkingPath));
            }
        }


        public static string? ERechnungFolder
        {
            get { return GetValue(string.Empty); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(ERechnungFolder));
            }
        }


        public static string? AttachmentsFolder
        {
            get { return GetValue(string.Empty); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(AttachmentsFolder));
            }
        }




        public static bool UseSpecialSort
        {
            get
            {
                return GetValue(false);
            }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(UseSpecialSort));
            }
        }
        public static string? Fusszeile
        {
            get
            {
                // The base footer. Fusszeile2 to Fusszeile10 fall back to it while they have no
                // entry of their own.
                return GetValue(string.Empty);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile));
            }
        }
        public static string? Kopfzeile
        {
            get
            {
                return GetValue(string.Empty);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile));
            }
        }
        public static string? Absender
        {
            get
            {
                return GetValue(string.Empty);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender));
            }
        }

        public static byte[]? Logo
        {
            get
            {
                // The base logo, with no default; Logo2 to Logo10 fall back to it.
                return GetValue((byte[]?)null);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo));
            }
        }



        public static string? Fusszeile2
        {
            get
            {
                // The fallback reads Fusszeile first, so this variant shows the base footer until
                // an entry named Fusszeile2 exists. After that, even a stored null is returned as
                // is. Variants 3 to 10 and the Kopfzeile and Absender variants work the same way.
                return GetValue(Fusszeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile2));
            }
        }
        public static string? Kopfzeile2
        {
            get
            {
                return GetValue(Kopfzeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile2));
            }
        }
        public static string? Absender2
        {
            get
            {
                return GetValue(Absender);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender2));
            }
        }

        public static byte[]? Logo2
        {
            get
            {
                // Reads and decodes the base logo before looking at Logo2, so two entries are
                // decoded on every access. An own entry with a null value still falls back to
                // Logo, unlike the string variants.
                return GetValue(Logo);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo2));
            }
        }


        public static string? Fusszeile3
        {
            get
            {
                return GetValue(Fusszeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile3));
            }
        }
        public static string? Kopfzeile3
        {
            get
            {
                return GetValue(Kopfzeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile3));
            }
        }
        public static string? Absender3
        {
            get
            {
                return GetValue(Absender);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender3));
            }
        }

        public static byte[]? Logo3
        {
            get
            {
                return GetValue(Logo);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo3));
            }
        }



        public static string? Fusszeile4
        {
            get
            {
                return GetValue(Fusszeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile4));
            }
        }
        public static string? Kopfzeile4
        {
            get
            {
                return GetValue(Kopfzeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile4));
            }
        }
        public static string? Absender4
        {
            get
            {
                return GetValue(Absender);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender4));
            }
        }

        public static byte[]? Logo4
        {
            get
            {
                return GetValue(Logo);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo4));
            }
        }



        public static string? Fusszeile5
        {
            get
            {
                return GetValue(Fusszeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile5));
            }
        }
        public static string? Kopfzeile5
        {
            get
            {
                return GetValue(Kopfzeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile5));
            }
        }
        public static string? Absender5
        {
            get
            {
                return GetValue(Absender);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender5));
            }
        }

        public static byte[]? Logo5
        {
            get
            {
                return GetValue(Logo);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo5));
            }
        }



        public static string? Fusszeile6
        {
            get
            {
                return GetValue(Fusszeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile6));
            }
        }
        public static string? Kopfzeile6
        {
            get
            {
                return GetValue(Kopfzeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile6));
            }
        }
        public static string? Absender6
        {
            get
            {
                return GetValue(Absender);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender6));
            }
        }

        public static byte[]? Logo6
        {
            get
            {
                return GetValue(Logo);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo6));
            }
        }



        public static string? Fusszeile7
        {
            get
            {
                return GetValue(Fusszeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile7));
            }
        }
        public static string? Kopfzeile7
        {
            get
            {
                return GetValue(Kopfzeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile7));
            }
        }
        public static string? Absender7
        {
            get
            {
                return GetValue(Absender);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender7));
            }
        }

        public static byte[]? Logo7
        {
            get
            {
                return GetValue(Logo);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo7));
            }
        }



        public static string? Fusszeile8
        {
            get
            {
                return GetValue(Fusszeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile8));
            }
        }
        public static string? Kopfzeile8
        {
            get
            {
                return GetValue(Kopfzeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile8));
            }
        }
        public static string? Absender8
        {
            get
            {
                return GetValue(Absender);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender8));
            }
        }

        public static byte[]? Logo8
        {
            get
            {
                return GetValue(Logo);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo8));
            }
        }



        public static string? Fusszeile9
        {
            get
            {
                return GetValue(Fusszeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile9));
            }
        }
        public static string? Kopfzeile9
        {
            get
            {
                return GetValue(Kopfzeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile9));
            }
        }
        public static string? Absender9
        {
            get
            {
                return GetValue(Absender);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender9));
            }
        }

        public static byte[]? Logo9
        {
            get
            {
                return GetValue(Logo);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo9));
            }
        }



        public static string? Fusszeile10
        {
            get
            {
                return GetValue(Fusszeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Fusszeile10));
            }
        }
        public static string? Kopfzeile10
        {
            get
            {
                return GetValue(Kopfzeile);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Kopfzeile10));
            }
        }
        public static string? Absender10
        {
            get
            {
                return GetValue(Absender);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Absender10));
            }
        }

        public static byte[]? Logo10
        {
            get
            {
                return GetValue(Logo);
            }
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Logo10));
            }
        }




        public static string? VorlagenVerzeichnisPfad
        {
            // Empty when no entry exists.
            get { return GetValue(string.Empty); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(VorlagenVerzeichnisPfad));
            }
        }




        public static string? AngebotVorlagePfad
        {
            // The default is a bare report template file name, not a full path. Rechnung,
            // Rechnung2 and Rechnung3 share it, while ERechnungVorlagePfad defaults to its own
            // template.
            get { return GetValue("Vorlage-Gruppiert.repx"); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(AngebotVorlagePfad));
            }
        }
        public static string? ERechnungVorlagePfad
        {
            get { return GetValue("Vorlage-ERechnung.repx"); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(ERechnungVorlagePfad));
            }
        }
        public static string? RechnungVorlagePfad
        {
            get { return GetValue("Vorlage-Gruppiert.repx"); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(RechnungVorlagePfad));
            }
        }
        public static string? Rechnung2VorlagePfad
        {
            get { return GetValue("Vorlage-Gruppiert.repx"); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Rechnung2VorlagePfad));
            }
        }
        public static string? Rechnung3VorlagePfad
        {
            get { return GetValue("Vorlage-Gruppiert.repx"); }

            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged(nameof(Rechnung3VorlagePfad));
            }
        }
        #endregion
    }



}
