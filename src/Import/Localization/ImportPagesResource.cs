/*
 * Provides the texts of the import wizard pages as public static string properties, each reading a
 * fixed key from the embedded resource set SelteFen.Import.Localization.ImportPagesResource. One
 * ResourceManager, built on first use, serves all properties. The shared Culture value picks the
 * language for every thread at once; when it is null, the reading thread's CurrentUICulture
 * decides. Texts with a {0} slot are returned unformatted, so the caller must pass them through
 * string.Format before display.
 */
namespace SelteFen.Import.Localization {
    using System.Reflection;
    
    
    /// <summary>
    ///  Der serverseitige Ressourcen-Datentyp
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ImportPagesResource {
        /// <summary>
        /// Set lazily by the ResourceManager getter and never replaced afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// One culture for all threads; it is null until set, which makes GetString use the current
        /// UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot create instances,
        /// though it can read every public static property.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ImportPagesResource() {
        }
        /// <summary>
        ///  Die zwischengespeicherte ResourceManager-Instanz.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Only the first access builds the manager; later accesses return the same
                // instance and its already loaded resource sets.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's name; a mismatch makes
                    // every getter throw MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.Import.Localization.ImportPagesResource", typeof(ImportPagesResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///  Überschreibt die CurrentUICulture-Eigenschaft des aktuellen
        ///  Threads für alle Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // The setter is public, so any assembly can switch the language of every text in
                // this class with one assignment.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Üblicherweise stehen in der ersten Zeile der Importdateien die Feldnamen.  gesucht wird.
        /// </summary>
        public static string AchtungBestehende {
            get {
                // Every getter passes a key identical to its property name; the lookup is
                // case-sensitive, and a key absent from all cultures returns null.
                return ResourceManager.GetString("AchtungBestehende", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Achtung:  Es werden alle gelöscht. gesucht wird.
        /// </summary>
        public static string AchtungEsWerdenAlle {
            get {
                // Key AchtungEsWerdenAlle; returned as stored, with no formatting applied.
                return ResourceManager.GetString("AchtungEsWerdenAlle", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Als Datenquelle stehen Textdateien (z.B. aus einem MDB- oder EXCEL-Programm), die mit einem bestimmten Trennzeichen gespeichert wurden, zur Verfügung.  gesucht wird.
        /// </summary>
        public static string AlsDatenquelleStehenTextdateien {
            get {
                // Key AlsDatenquelleStehenTextdateien; the manager keeps loaded resource sets, so
                // the text is not reread from the assembly on each access.
                return ResourceManager.GetString("AlsDatenquelleStehenTextdateien", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Auto gesucht wird.
        /// </summary>
        public static string Auto {
            get {
                // Key Auto; even a short key needs an exact-case match.
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Vor dem Import löschen gesucht wird.
        /// </summary>
        public static string BestehendeDatensätzeLöschen {
            get {
                // Key BestehendeDatensätzeLöschen includes non-ASCII letters, which must match the
                // resource entry character for character.
                return ResourceManager.GetString("BestehendeDatensätzeLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Vor dem Import überschreiben gesucht wird.
        /// </summary>
        public static string BestehendeDatensätzeÜberschreiben {
            get {
                // Key BestehendeDatensätzeÜberschreiben; it is a separate entry from
                // DatensätzeÜberschreiben, so the two can differ per culture.
                return ResourceManager.GetString("BestehendeDatensätzeÜberschreiben", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Bitte wählen Sie einen Importtyp aus der Liste gesucht wird.
        /// </summary>
        public static string BitteWählenSieEinenImportTypAusDerListe {
            get {
                // Key BitteWählenSieEinenImportTypAusDerListe; it is read fresh each time, so a
                // Culture change shows up on the next access.
                return ResourceManager.GetString("BitteWählenSieEinenImportTypAusDerListe", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie DATANORM-Importeinstellungen gesucht wird.
        /// </summary>
        public static string DATANORMImport {
            get {
                // Key DATANORMImport; the upper-case letters in the key must be kept as they are.
                return ResourceManager.GetString("DATANORMImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Wählen Sie bitte das Verzeichnis in dem sich die Datanormdateien befinden gesucht wird.
        /// </summary>
        public static string DATANORMVerzeichnisAuswählen {
            get {
                // Key DATANORMVerzeichnisAuswählen; the culture passed is resourceCulture at the
                // time of the call.
                return ResourceManager.GetString("DATANORMVerzeichnisAuswählen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Datenquelle auswählen gesucht wird.
        /// </summary>
        public static string DatenquelleWählen {
            get {
                // Key DatenquelleWählen; a culture without this entry falls back to the neutral
                // resources.
                return ResourceManager.GetString("DatenquelleWählen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Datensätze importieren gesucht wird.
        /// </summary>
        public static string DatensätzeImportieren {
            get {
                // Key DatensätzeImportieren; the getter returns text only and starts nothing.
                return ResourceManager.GetString("DatensätzeImportieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Datensätze löschen gesucht wird.
        /// </summary>
        public static string DatensätzeLöschen {
            get {
                // Key DatensätzeLöschen; reading it deletes nothing, since getters here have no
                // side effects.
                return ResourceManager.GetString("DatensätzeLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Datensätze überschreiben gesucht wird.
        /// </summary>
        public static string DatensätzeÜberschreiben {
            get {
                return ResourceManager.GetString("DatensätzeÜberschreiben", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Die Daten werden neu geladen. gesucht wird.
        /// </summary>
        public static string DatenWerdenNeuGeladen {
            get {
                // Key DatenWerdenNeuGeladen; reading the text does not itself reload any data.
                return ResourceManager.GetString("DatenWerdenNeuGeladen", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Den Wizard beenden gesucht wird.
        /// </summary>
        public static string DenWizardBeenden {
            get {
                // Key DenWizardBeenden; the getter performs no wizard action.
                return ResourceManager.GetString("DenWizardBeenden", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Die Datei entspricht nicht dem Datanormformat. gesucht wird.
        /// </summary>
        public static string DieDateiEntspricht {
            get {
                // Key DieDateiEntspricht; the getter does no checking of any file.
                return ResourceManager.GetString("DieDateiEntspricht", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Die Datenquelle &quot;{0}&quot; konnte nicht verarbeitet werden. gesucht wird.
        /// </summary>
        public static string DieDatenquelle0KonnteNichtVerarbeitetWerden {
            get {
                // This text holds a {0} slot, and the caller must fill it with string.Format and
                // one argument. For example,
                // string.Format(DieDatenquelle0KonnteNichtVerarbeitetWerden, "daten.csv") puts
                // daten.csv in place of {0}; shown raw, the braces appear literally.
                return ResourceManager.GetString("DieDatenquelle0KonnteNichtVerarbeitetWerden", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Einen Schritt zurück gesucht wird.
        /// </summary>
        public static string EinenSchrittZurück {
            get {
                // Key EinenSchrittZurück; the getter only returns text and does not move the
                // wizard.
                return ResourceManager.GetString("EinenSchrittZurück", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Es sind {0} Dimensionssätze vorhanden gesucht wird.
        /// </summary>
        public static string EsSind0DimensionssätzeVorhanden {
            get {
                // Another {0} text. string.Format(text, 12) yields the sentence with 12 in place
                // of {0}; without a format specifier, an integer is written with no group
                // separators.
                return ResourceManager.GetString("EsSind0DimensionssätzeVorhanden", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Es sind {0} Hauptsätze2 vorhanden gesucht wird.
        /// </summary>
        public static string EsSind0Hauptsätze2Vorhanden {
            get {
                // Key EsSind0Hauptsätze2Vorhanden also has a {0} slot; the digit 2 is part of the
                // key and cannot be dropped.
                return ResourceManager.GetString("EsSind0Hauptsätze2Vorhanden", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Es sind {0} Hauptsätze zur Änderung vorhanden gesucht wird.
        /// </summary>
        public static string EsSind0HauptsätzeZurÄnderungVorhanden {
            get {
                // Key EsSind0HauptsätzeZurÄnderungVorhanden; formatting it with an empty argument
                // list throws FormatException because of the {0} slot.
                return ResourceManager.GetString("EsSind0HauptsätzeZurÄnderungVorhanden", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Es sind {0} Hauptsätze zur Löschung vorhanden gesucht wird.
        /// </summary>
        public static string EsSind0HauptsätzeZurLöschungVorhanden {
            get {
                // Key EsSind0HauptsätzeZurLöschungVorhanden; string.Format ignores any arguments
                // beyond the first.
                return ResourceManager.GetString("EsSind0HauptsätzeZurLöschungVorhanden", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Es sind {0} Hauptsätze zur Neuanlage vorhanden gesucht wird.
        /// </summary>
        public static string EsSind0HauptsätzeZurNeuanlageVorhanden {
            get {
                // Key EsSind0HauptsätzeZurNeuanlageVorhanden; a null argument formats as an empty
                // string in the {0} slot.
                return ResourceManager.GetString("EsSind0HauptsätzeZurNeuanlageVorhanden", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Es sind {0} Preissätze vorhanden gesucht wird.
        /// </summary>
        public static string EsSind0PreissätzeVorhanden {
            get {
                // Key EsSind0PreissätzeVorhanden, the last of the texts with a {0} slot.
                return ResourceManager.GetString("EsSind0PreissätzeVorhanden", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Es werden nur jene Felder der Zieltabelle gezeigt, denen eine Spalte der Datenquelle zugeordnet wurde. gesucht wird.
        /// </summary>
        public static string EsWerdenNurJeneFelder {
            get {
                // Key EsWerdenNurJeneFelder; it is returned in the language chosen by Culture or,
                // if that is null, the thread's UI culture.
                return ResourceManager.GetString("EsWerdenNurJeneFelder", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Falls es Fehler gibt beim Import, z.B. falsche Zahlen oder falsches Datum, soll der gesamte Vorgang dennoch fortgeführt werden. gesucht wird.
        /// </summary>
        public static string FallsFehlerZBFalscheZahlen {
            get {
                // Key FallsFehlerZBFalscheZahlen; this is text only, and the getter has no bearing
                // on how import errors are handled.
                return ResourceManager.GetString("FallsFehlerZBFalscheZahlen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Fehler ignorieren gesucht wird.
        /// </summary>
        public static string FehlerBeimImportIgnorieren {
            get {
                // Key FehlerBeimImportIgnorieren; the property name and the key must stay
                // identical.
                return ResourceManager.GetString("FehlerBeimImportIgnorieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Felder gesucht wird.
        /// </summary>
        public static string Felder {
            get {
                // Key Felder; a missing entry here gives null rather than an empty string.
                return ResourceManager.GetString("Felder", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Felder zuordnen gesucht wird.
        /// </summary>
        public static string FelderZuordnen {
            get {
                // Key FelderZuordnen; it is looked up independently of the Felder key.
                return ResourceManager.GetString("FelderZuordnen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Finden Sie eine Beispieldatei im CyriVel-Installationsverzeichnis im Unterverzeichnis &quot;../Beispieldateien&quot; gesucht wird.
        /// </summary>
        public static string FindenSieBeispieldateien {
            get {
                // Key FindenSieBeispieldateien; the getter does no file system access, whatever
                // path the text mentions.
                return ResourceManager.GetString("FindenSieBeispieldateien", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Heben Sie die Zuordnung wieder auf gesucht wird.
        /// </summary>
        public static string HebenSieDieZuordnungWiederAuf {
            get {
                // Key HebenSieDieZuordnungWiederAuf; the getter only supplies text and changes no
                // assignment.
                return ResourceManager.GetString("HebenSieDieZuordnungWiederAuf", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Hier werden die Felder aus der zugeordneten Zieltabelle gezeigt. gesucht wird.
        /// </summary>
        public static string HierWerdenDieFelder {
            get {
                // Key HierWerdenDieFelder; it follows the same culture fallback as every other
                // getter.
                return ResourceManager.GetString("HierWerdenDieFelder", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Import abbrechen gesucht wird.
        /// </summary>
        public static string ImportAbbrechen {
            get {
                // Key ImportAbbrechen; reading it has no effect on a running import.
                return ResourceManager.GetString("ImportAbbrechen", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Der Import der Änderungsdatensätze wurde beendet. gesucht wird.
        /// </summary>
        public static string ImportÄnderungenBeendet {
            get {
                // Key ImportÄnderungenBeendet begins with a non-ASCII capital letter, which must
                // appear the same way in the resource entry.
                return ResourceManager.GetString("ImportÄnderungenBeendet", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Das Importieren der Änderungsdatensätze wurde gestartet gesucht wird.
        /// </summary>
        public static string ImportÄnderungenGestartet {
            get {
                // Key ImportÄnderungenGestartet; it is read separately from its Beendet
                // counterpart, and each can be missing on its own.
                return ResourceManager.GetString("ImportÄnderungenGestartet", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Der Import der Neuanlagedatensätze wurde beendet. gesucht wird.
        /// </summary>
        public static string ImportNeuanlageBeendet {
            get {
                // Key ImportNeuanlageBeendet; it is paired with ImportNeuanlageGestartet by name
                // only.
                return ResourceManager.GetString("ImportNeuanlageBeendet", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Das Importieren der Neuanlagedatensätze wurde gestartet gesucht wird.
        /// </summary>
        public static string ImportNeuanlageGestartet {
            get {
                // Key ImportNeuanlageGestartet; a Culture change between the start and end
                // messages can show them in different languages.
                return ResourceManager.GetString("ImportNeuanlageGestartet", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Importieren gesucht wird.
        /// </summary>
        public static string ImportStarten {
            get {
                // Key ImportStarten; it is distinct from ImportStarten2, which is looked up under
                // its own key with the digit.
                return ResourceManager.GetString("ImportStarten", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Importvorgang starten gesucht wird.
        /// </summary>
        public static string ImportStarten2 {
            get {
                // Key ImportStarten2; the digit belongs to the key, so both entries must exist in
                // the resources.
                return ResourceManager.GetString("ImportStarten2", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Importwizard gesucht wird.
        /// </summary>
        public static string ImportWizard {
            get {
                // Key ImportWizard; the getter returns the stored text unchanged.
                return ResourceManager.GetString("ImportWizard", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie ...im Verzeichnis... gesucht wird.
        /// </summary>
        public static string ImVerzeichnis {
            get {
                // Key ImVerzeichnis; the text is returned whole, including any leading or trailing
                // dots the resource holds.
                return ResourceManager.GetString("ImVerzeichnis", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Kunden importieren gesucht wird.
        /// </summary>
        public static string KundenImportieren {
            get {
                // Key KundenImportieren; only the ResourceManager caches anything, not this
                // property.
                return ResourceManager.GetString("KundenImportieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie MS Excel Datenquelle auswählen gesucht wird.
        /// </summary>
        public static string MSExcelDatenquelleAuswählen {
            get {
                // Key MSExcelDatenquelleAuswählen; the key starts with two capitals, kept exactly
                // for the case-sensitive lookup.
                return ResourceManager.GetString("MSExcelDatenquelleAuswählen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Ordnen Sie das Feld aus der Datenquelle links diesem Zielfeld zu. gesucht wird.
        /// </summary>
        public static string OrdnenSieDasFeldAusDerDatenquelleLinks {
            get {
                // Key OrdnenSieDasFeldAusDerDatenquelleLinks; it is a separate entry from
                // OrdnenSieDieFelder despite the shared prefix.
                return ResourceManager.GetString("OrdnenSieDasFeldAusDerDatenquelleLinks", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Ordnen Sie die Felder gesucht wird.
        /// </summary>
        public static string OrdnenSieDieFelder {
            get {
                // Key OrdnenSieDieFelder; it is looked up only when the property is read.
                return ResourceManager.GetString("OrdnenSieDieFelder", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Produkte importieren gesucht wird.
        /// </summary>
        public static string ProdukteImportieren {
            get {
                // Key ProdukteImportieren; it is separate from the product sample texts, which
                // come from a different resource set.
                return ResourceManager.GetString("ProdukteImportieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Datenquelltabelle auswählen gesucht wird.
        /// </summary>
        public static string TabelleWählen {
            get {
                // Key TabelleWählen; a lookup in a culture lacking this entry falls back to the
                // neutral one.
                return ResourceManager.GetString("TabelleWählen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Textdatei auswählen gesucht wird.
        /// </summary>
        public static string TextDateiAuswählen {
            get {
                // Key TextDateiAuswählen; the getter does not open or pick any file.
                return ResourceManager.GetString("TextDateiAuswählen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Tipp: verwenden Sie die Schaltfläche &quot;Datenquellen prüfen&quot; um schnell einen Überblick über vorhandene Spalten der ausgewählten Datenquelle zu bekommen. gesucht wird.
        /// </summary>
        public static string TippVerwenden {
            get {
                // Key TippVerwenden; the text is not formatted, so any quote characters in it
                // reach the screen as stored.
                return ResourceManager.GetString("TippVerwenden", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Vorschau der Daten gesucht wird.
        /// </summary>
        public static string VorschauDerDaten {
            get {
                // Key VorschauDerDaten; the getter returns text only and loads no data.
                return ResourceManager.GetString("VorschauDerDaten", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Wählen Sie das Trennzeichen (z.B. Semikolon ; oder Komma , oder Tabulator/Tab &apos;t&apos;) gesucht wird.
        /// </summary>
        public static string WählenSieDasTrennzeichenZBT {
            get {
                // Key WählenSieDasTrennzeichenZBT; the getter supplies only the prompt and holds
                // no delimiter value itself.
                return ResourceManager.GetString("WählenSieDasTrennzeichenZBT", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Wählen Sie diese Option. gesucht wird.
        /// </summary>
        public static string WählenSieDieseOption {
            get {
                // Key WählenSieDieseOption; it is read fresh, so it follows the current Culture
                // value.
                return ResourceManager.GetString("WählenSieDieseOption", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Weiter mit dem nächsten Schritt gesucht wird.
        /// </summary>
        public static string WeiterMitDemNächstenSchritt {
            get {
                // Key WeiterMitDemNächstenSchritt, the last property; a new wizard text needs both
                // a resource entry and a getter of this form.
                return ResourceManager.GetString("WeiterMitDemNächstenSchritt", resourceCulture);
            }
        }
    }
}
