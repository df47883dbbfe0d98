namespace SelteFen.Windows.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ImportEbInterfacWindowRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ImportEbInterfacWindowRes() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.Windows.Localization.ImportEbInterfacWindowRes", typeof(ImportEbInterfacWindowRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Übersetzt Einbringung beendet..
        /// </summary>
        public static string EinbringungBeendet {
            get {
                return ResourceManager.GetString("EinbringungBeendet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Erlöskonto.
        /// </summary>
        public static string Erlöskonto {
            get {
                return ResourceManager.GetString("Erlöskonto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Import abbrechen.
        /// </summary>
        public static string ImportAbbrechen {
            get {
                return ResourceManager.GetString("ImportAbbrechen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Import abgebrochen..
        /// </summary>
        public static string ImportAbgebrochen {
            get {
                return ResourceManager.GetString("ImportAbgebrochen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Import erfolgreich..
        /// </summary>
        public static string ImportErfolgreich {
            get {
                return ResourceManager.GetString("ImportErfolgreich", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Import erfolgreich beendet..
        /// </summary>
        public static string ImportErfolgreichBeendet {
            get {
                return ResourceManager.GetString("ImportErfolgreichBeendet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Import gestartet ....
        /// </summary>
        public static string ImportGestartet {
            get {
                return ResourceManager.GetString("ImportGestartet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Import starten.
        /// </summary>
        public static string ImportStarten {
            get {
                return ResourceManager.GetString("ImportStarten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Import wegen schwerwiegendem Fehler abgebrochen..
        /// </summary>
        public static string ImportWegenSchwerwiegendem {
            get {
                return ResourceManager.GetString("ImportWegenSchwerwiegendem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Import wird abgebrochen ....
        /// </summary>
        public static string ImportWirdAbgrochen {
            get {
                return ResourceManager.GetString("ImportWirdAbgrochen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Schwerwiegender Fehler bei {0}:\n{1}.
        /// </summary>
        public static string SchwerwiegenderFehlerBei0N1 {
            get {
                return ResourceManager.GetString("SchwerwiegenderFehlerBei0N1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt {0} wurde verbucht..
        /// </summary>
        public static string WurdeVerbucht {
            get {
                return ResourceManager.GetString("WurdeVerbucht", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Zahlungsmittel.
        /// </summary>
        public static string Zahlungsmittel {
            get {
                return ResourceManager.GetString("Zahlungsmittel", resourceCulture);
            }
        }
    }
}
