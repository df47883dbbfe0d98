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
    public class ExportBMDWindowRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExportBMDWindowRes() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.Windows.Localization.ExportBMDWindowRes", typeof(ExportBMDWindowRes).Assembly);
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
        ///   Übersetzt Beenden.
        /// </summary>
        public static string Beenden {
            get {
                return ResourceManager.GetString("Beenden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Belegdat.
        /// </summary>
        public static string Belegdat {
            get {
                return ResourceManager.GetString("Belegdat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Belegnr.
        /// </summary>
        public static string Belegnr {
            get {
                return ResourceManager.GetString("Belegnr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Betrag.
        /// </summary>
        public static string Betrag {
            get {
                return ResourceManager.GetString("Betrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt BMD-Export.
        /// </summary>
        public static string BMDExport {
            get {
                return ResourceManager.GetString("BMDExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Buchdat.
        /// </summary>
        public static string Buchdat {
            get {
                return ResourceManager.GetString("Buchdat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Bucod.
        /// </summary>
        public static string Bucod {
            get {
                return ResourceManager.GetString("Bucod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Gkto.
        /// </summary>
        public static string Gkto {
            get {
                return ResourceManager.GetString("Gkto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Konto.
        /// </summary>
        public static string Konto {
            get {
                return ResourceManager.GetString("Konto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Mwst.
        /// </summary>
        public static string Mwst {
            get {
                return ResourceManager.GetString("Mwst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Refresh.
        /// </summary>
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Steucod.
        /// </summary>
        public static string Steucod {
            get {
                return ResourceManager.GetString("Steucod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Steuer.
        /// </summary>
        public static string Steuer {
            get {
                return ResourceManager.GetString("Steuer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Zu BMD.
        /// </summary>
        public static string ZuBMD {
            get {
                return ResourceManager.GetString("ZuBMD", resourceCulture);
            }
        }
    }
}
