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
    public class EntnahmeWindowRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EntnahmeWindowRes() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.Windows.Localization.EntnahmeWindowRes", typeof(EntnahmeWindowRes).Assembly);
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
        ///   Übersetzt Betrag Netto.
        /// </summary>
        public static string BetragNetto {
            get {
                return ResourceManager.GetString("BetragNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Der Kassenstand kann nicht negativ sein..
        /// </summary>
        public static string DerKassenstandNichtNegativ {
            get {
                return ResourceManager.GetString("DerKassenstandNichtNegativ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Einlagen / Entnahmen.
        /// </summary>
        public static string EinlagenEntnahmen {
            get {
                return ResourceManager.GetString("EinlagenEntnahmen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Entnahmen / Einlagen.
        /// </summary>
        public static string EntnahmenEinlagen {
            get {
                return ResourceManager.GetString("EntnahmenEinlagen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Kassenstand.
        /// </summary>
        public static string Kassenstand {
            get {
                return ResourceManager.GetString("Kassenstand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Kommentar zum Beleg.
        /// </summary>
        public static string KommentarBeleg {
            get {
                return ResourceManager.GetString("KommentarBeleg", resourceCulture);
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
        ///   Übersetzt Negativer Kassenstand&lt;br&gt;Ihnen fehlen {0}.
        /// </summary>
        public static string NegativerKassenstand {
            get {
                return ResourceManager.GetString("NegativerKassenstand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt USt.
        /// </summary>
        public static string USt {
            get {
                return ResourceManager.GetString("USt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Verbuchen.
        /// </summary>
        public static string Verbuchen {
            get {
                return ResourceManager.GetString("Verbuchen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Zahlart.
        /// </summary>
        public static string Zahlart {
            get {
                return ResourceManager.GetString("Zahlart", resourceCulture);
            }
        }
    }
}
