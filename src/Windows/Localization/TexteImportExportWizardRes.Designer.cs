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
    public class TexteImportExportWizardRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TexteImportExportWizardRes() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.Windows.Localization.TexteImportExportWizardRes", typeof(TexteImportExportWizardRes).Assembly);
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
        ///   Übersetzt Die Sicherung der Texte wurde erfolgreich erstellt..
        /// </summary>
        public static string DieSicherungDerTexteWurdeErfolgreichErstellt {
            get {
                return ResourceManager.GetString("DieSicherungDerTexteWurdeErfolgreichErstellt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Sicherung der Texte erfolgreich erstellt.
        /// </summary>
        public static string SicherungDerTexteErfolgreichErstellt {
            get {
                return ResourceManager.GetString("SicherungDerTexteErfolgreichErstellt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Sicherung Texte SelteFen.
        /// </summary>
        public static string SicherungTexteSelteFen {
            get {
                return ResourceManager.GetString("SicherungTexteSelteFen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Sind Sie sicher, die bestehenden Textvorlagen zu löschen?.
        /// </summary>
        public static string SindSieSicherDieBestehendenTextvorlagenZuLöschen {
            get {
                return ResourceManager.GetString("SindSieSicherDieBestehendenTextvorlagenZuLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Textvorlagen löschen.
        /// </summary>
        public static string TextvorlagenLöschen {
            get {
                return ResourceManager.GetString("TextvorlagenLöschen", resourceCulture);
            }
        }
    }
}
