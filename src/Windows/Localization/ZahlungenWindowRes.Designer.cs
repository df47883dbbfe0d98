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
    public class ZahlungenWindowRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ZahlungenWindowRes() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.Windows.Localization.ZahlungenWindowRes", typeof(ZahlungenWindowRes).Assembly);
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
        ///   Übersetzt Es sollten nur Beträge &gt; 0 gebucht werden.\nTrotzdem buchen?.
        /// </summary>
        public static string EsSolltenNurBeträge0GebuchtWerdenNTrotzdemBuchen {
            get {
                return ResourceManager.GetString("EsSolltenNurBeträge0GebuchtWerdenNTrotzdemBuchen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Löschen Zahlung.
        /// </summary>
        public static string LöschenZahlung {
            get {
                return ResourceManager.GetString("LöschenZahlung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Skonto.
        /// </summary>
        public static string Skonto {
            get {
                return ResourceManager.GetString("Skonto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Ungültiger Betrag.
        /// </summary>
        public static string UngültigerBetrag {
            get {
                return ResourceManager.GetString("UngültigerBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Zahlung.
        /// </summary>
        public static string Zahlung {
            get {
                return ResourceManager.GetString("Zahlung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Zahlung Gebühr.
        /// </summary>
        public static string ZahlungGebühr {
            get {
                return ResourceManager.GetString("ZahlungGebühr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Zahlung mit Gebühr.
        /// </summary>
        public static string ZahlungMitGebühr {
            get {
                return ResourceManager.GetString("ZahlungMitGebühr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Änderung Zahlung.
        /// </summary>
        public static string ÄnderungZahlung {
            get {
                return ResourceManager.GetString("ÄnderungZahlung", resourceCulture);
            }
        }
    }
}
