/*
 * Exposes the program's adjustable defaults as static properties of the partial AppSettings class.
 * Each property is backed by the GetValue and SetValue pair and, on assignment, by
 * NotifyStaticPropertyChanged. Every getter hands GetValue the value to fall back on, so each
 * default is decided right here: a literal, a localized resource entry, or a database path
 * computed from the program's location. Every setter stores first and notifies second, so code
 * reacting to the change can read back the value just written. ConnectionString alone bypasses
 * this store and reads the application configuration file instead.
 */
using System.Configuration;
using System.Runtime.CompilerServices;
using SelteFen.AppDataSettings.Localization;
using SelteFen.UserControls.Localization;

namespace SelteFen.AppDataSettings
{
    public partial class AppSettings
    {
        /// <summary>
        /// Falls back to false when nothing is stored, unlike LagerRegistrierkasse below, which
        /// falls back to true. The two flags are read and written through separate properties, and
        /// neither getter nor setter touches the other.
        /// </summary>
        public static bool LagerOffenerAuftrag
        {
            get => GetValue(false);
            set
            {
                // The order of these two calls matters. If the notification came first, a listener
                // that reads LagerOffenerAuftrag inside its handler would still get the old value.
                // Nothing here compares old and new, so the notification is raised on every
                // assignment, even one that repeats the current value; the same holds for every
                // setter in this class.
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Falls back to true, so until a user stores false, readers see this option as switched
        /// on.
        /// </summary>
        public static bool LagerRegistrierkasse
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Falls back to true. A fresh setup with nothing stored therefore reports automatic
        /// updates as enabled until false is assigned through the setter.
        /// </summary>
        public static bool AutoUpdates
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Also true when unset. Only an explicit false assigned here changes what readers see.
        /// </summary>
        public static bool OpenBlog
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Falls back to false. It sits with InvoiceRecipientsBillerID_BBG and EMailBBG below, but
        /// no shown code links their values.
        /// </summary>
        public static bool MakeebInterfaceBbgFormat
        {
            get => GetValue(false);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The fallback is a fixed literal passed straight to GetValue. Unlike the import-account
        /// defaults further down, it is not taken from localization resources, so it is the same
        /// under every UI language.
        /// </summary>
        public static string ConsolidatorsBillerID
        {
            get => GetValue("123456");
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Like ConsolidatorsBillerID, this is a plain literal fallback. The setter passes any
        /// assigned string, including null or empty, to SetValue without a check of its own.
        /// </summary>
        public static string InvoiceRecipientsBillerID_BBG
        {
            get => GetValue("ES00047941");
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// String setters in this class never validate before SetValue. A malformed or empty
        /// address is stored and notified the same way as a well-formed one.
        /// </summary>
        public static string EMailBBG
        {
            get => GetValue("bbg-invoice@erelation.at");
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The second argument, nameof(AusgabenImportKonto), becomes the property's own name as
        /// literal text at compile time. Renaming the property therefore changes what this getter
        /// passes to GetValue. Only the four import getters and nothing else in this file pass such
        /// a second argument.
        /// </summary>
        public static string AusgabenImportKonto
        {
            // The full qualification is required because, inside this class, the bare name
            // AppSettings means this class itself. Writing it out selects the localization class
            // of the same name, whose AusgabenImportKonto entry supplies the fallback.
            get => GetValue(SelteFen.AppDataSettings.Localization.AppSettings.AusgabenImportKonto, nameof(AusgabenImportKonto));
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The fallback comes from the resource entry AusgabenImportGKonto, while the name passed
        /// to GetValue is AusgabenImportKategorie. So the default's resource name and the passed
        /// name differ here, unlike the other three import getters.
        /// </summary>
        public static string AusgabenImportKategorie
        {
            get => GetValue(
                SelteFen.AppDataSettings.Localization.AppSettings.AusgabenImportGKonto, nameof(AusgabenImportKategorie));
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Companion of AusgabenImportKonto for the Erl side. Its fallback entry and its nameof
        /// argument both carry the property's own name.
        /// </summary>
        public static string AusgabenImportKontoErl
        {
            get => GetValue(
                SelteFen.AppDataSettings.Localization.AppSettings.AusgabenImportKontoErl, nameof(AusgabenImportKontoErl));
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Follows the same pattern as AusgabenImportKontoErl. The localized fallback is read on
        /// every get, so until a value is stored, the result follows whatever the resource class
        /// returns at that moment.
        /// </summary>
        public static string AusgabenImportKategorieErl
        {
            get => GetValue(
                SelteFen.AppDataSettings.Localization.AppSettings.AusgabenImportKategorieErl, nameof(AusgabenImportKategorieErl));
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The fallback is a fixed literal rather than a localized entry. The assigned text goes to
        /// SetValue exactly as given; this file applies no transformation to it.
        /// </summary>
        public static string MandantERBUsername
        {
            get => GetValue("YOUR_ERB_USERNAME");
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string MandantERBPassword
        {
            get => GetValue("YOUR_ERB_PASSWORD");
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Falls back to false. Nothing in this file links this flag to the endpoint property
        /// below, so changing one leaves the other's value as it was.
        /// </summary>
        public static bool MandantERBUseTestflag
        {
            get => GetValue(false);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The fallback is a fixed endpoint literal, returned whenever nothing has been stored. Any
        /// stored string replaces it, with no format check here.
        /// </summary>
        public static string MandanERBWebserviceEndpoint
        {
            get =>
                GetValue("https://txm.portal.at/at.gv.bmf.erb.test/V1");
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
        /// <summary>
        /// Falls back to false. The setter accepts either value at any time.
        /// </summary>
        public static bool OverwriteOldVorlagen
        {
            get => GetValue(false);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as false when unset. The setter accepts true and false alike, so nothing here
        /// prevents the flag from being set back after it was turned on.
        /// </summary>
        public static bool RegKasseJahreswechsel2017
        {
            get => GetValue(false);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The fallback is a bare file name with no folder. Whichever code opens it decides which
        /// directory the name is resolved against.
        /// </summary>
        public static string RegistrierkasseVorlagePfadEntnahme
        {
            get => GetValue("Vorlage-RegistrierkasseEntnahme-A4.repx");
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Falls back to false, so readers see this option as off until it is switched on.
        /// </summary>
        public static bool RegKassenUseBarcode
        {
            get => GetValue(false);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string RegKassenKontonummerEntnahme
        {
            // Uses the same qualified localization class as the import getters, but passes only
            // the fallback and no nameof argument.
            get => GetValue(SelteFen.AppDataSettings.Localization.AppSettings.RegKassenKontonummerEntnahme);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string SqlLocalDbPath
        {
            // The argument GetLocalSqlPath() is evaluated before GetValue is called. The path is
            // therefore rebuilt on every read, even when a stored value exists. Because the
            // fallback depends on where the executable runs, moving the installation changes the
            // fallback but not any value already stored.
            get => GetValue(GetLocalSqlPath());
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Read-only, and separate from SqlLocalDbPath: it comes from the entry named DbDal in the
        /// configuration file, and changing SqlLocalDbPath has no effect on it. If no entry of that
        /// name exists, the indexer returns null and reading .ConnectionString throws a
        /// NullReferenceException.
        /// </summary>
        public static string ConnectionString =>
            ConfigurationManager.ConnectionStrings["DbDal"].ConnectionString;

        /// <summary>
        /// Builds a LocalDB connection string that attaches a database file under the executable's
        /// folder. For example, an appPath of C:\Prog yields
        /// attachdbfilename=C:\Prog\Database\SelteFenDatabase.mdf.
        /// </summary>
        private static string GetLocalSqlPath()
        {
            var appPath = Extensions.GetExecutingAssemblyPath();
            // The $@ verbatim interpolation keeps each backslash literal, which both
            // (LocalDB)\MSSQLLocalDB and the file path need. Integrated security signs in as the
            // current Windows account. Connection Timeout=10 gives up after ten seconds, and
            // MultipleActiveResultSets=False allows one open reader per connection at a time.
            return
                $@"data source=(LocalDB)\MSSQLLocalDB;attachdbfilename={appPath}\Database\SelteFenDatabase.mdf;integrated security=True;MultipleActiveResultSets=False;Connection Timeout=10";
        }

        public static string KundenRabattText
        {
            // The fallback comes from DokumentUserControlResource.Discount, a different resource
            // class from the one the import getters use. An unset discount text therefore follows
            // that control's localization.
            get => GetValue(DokumentUserControlResource.Discount);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Each DokFeldNList has a matching DokFeldNListFillFromDb flag of the same number,
        /// numbered 1 to 20. Every list falls back to an empty string, and every flag falls back to
        /// true.
        /// </summary>
        public static string DokFeld1List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Because every fill flag defaults to true while every list defaults to empty, a fresh
        /// setup has all twenty flags on and all twenty lists blank.
        /// </summary>
        public static bool DokFeld1ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld2List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld2ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Same shape as fields 1 and 2. The number in the property name is the only thing that
        /// tells the twenty pairs apart.
        /// </summary>
        public static string DokFeld3List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld3ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld4List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld4ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld5List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld5ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld6List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld6ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// This flag is declared before its list, the reverse of the other pairs. Declaration order
        /// has no effect on how either property reads or writes.
        /// </summary>
        public static bool DokFeld7ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld7List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld8List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld8ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld9List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld9ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Field 10 follows the same defaults: empty string for the list, true for the flag.
        /// </summary>
        public static string DokFeld10List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld10ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld11List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld11ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld12List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld12ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld13List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld13ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld14List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld14ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The setter calls SetValue and then NotifyStaticPropertyChanged, the same as every other
        /// pair; no field in the series behaves differently.
        /// </summary>
        public static string DokFeld15List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld15ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld16List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld16ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld17List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld17ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld18List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld18ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string DokFeld19List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld19ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The document series ends at 20. Adding a 21st field needs both a List property and a
        /// ListFillFromDb property in this same shape.
        /// </summary>
        public static string DokFeld20List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool DokFeld20ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The product series mirrors the document series property for property, with the same
        /// fallbacks: an empty list and a fill flag of true.
        /// </summary>
        public static string ProdFeld1List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Like its document counterpart, this flag is true until a user stores false.
        /// </summary>
        public static bool ProdFeld1ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld2List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld2ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld3List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld3ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld4List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld4ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld5List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld5ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld6List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld6ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld7List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld7ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld8List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld8ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld9List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld9ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Product field 10 shares the defaults of document field 10. The two pairs are still
        /// separate properties with separate getters and setters.
        /// </summary>
        public static string ProdFeld10List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld10ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld11List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld11ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld12List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld12ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld13List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld13ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld14List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld14ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld15List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld15ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld16List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld16ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld17List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld17ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld18List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld18ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld19List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool ProdFeld19ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string ProdFeld20List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The product series also stops at 20, matching the document series in length.
        /// </summary>
        public static bool ProdFeld20ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The customer series has only six pairs, not twenty. Its fallbacks match the other two
        /// series: an empty list and a fill flag of true.
        /// </summary>
        public static string KundeFeld1List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool KundeFeld1ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Field 2 repeats field 1's shape with its own number in the name.
        /// </summary>
        public static string KundeFeld2List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool KundeFeld2ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string KundeFeld3List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool KundeFeld3ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string KundeFeld4List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool KundeFeld4ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// Field 5 follows the same pattern; an unset list still reads as empty.
        /// </summary>
        public static string KundeFeld5List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static bool KundeFeld5ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        public static string KundeFeld6List
        {
            get => GetValue(string.Empty);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }

        /// <summary>
        /// The last customer flag and the last property of this class; it falls back to true like
        /// every other fill flag.
        /// </summary>
        public static bool KundeFeld6ListFillFromDb
        {
            get => GetValue(true);
            set
            {
                SetValue(value);
                NotifyStaticPropertyChanged();
            }
        }
    }
}
