namespace SelteFen.SubControls.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um een Mitglied hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MandantControl {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MandantControl() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.SubControls.Localization.MandantControl", typeof(MandantControl).Assembly);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-35 ähnelt.
        /// </summary>
        public static string AnschriftBT35 {
            get {
                return ResourceManager.GetString("AnschriftBT35", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-86 ähnelt.
        /// </summary>
        public static string BICBT86 {
            get {
                return ResourceManager.GetString("BICBT86", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-34 ähnelt.
        /// </summary>
        public static string ElectronicAddressEmailBT34 {
            get {
                return ResourceManager.GetString("ElectronicAddressEmailBT34", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-34-1 ähnelt.
        /// </summary>
        public static string ElektronischeAdresseSchemaBT341 {
            get {
                return ResourceManager.GetString("ElektronischeAdresseSchemaBT341", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-27 ähnelt.
        /// </summary>
        public static string FirmaBT27 {
            get {
                return ResourceManager.GetString("FirmaBT27", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-90 ähnelt.
        /// </summary>
        public static string GlobalIDBT290 {
            get {
                return ResourceManager.GetString("GlobalIDBT290", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-90-1 ähnelt.
        /// </summary>
        public static string GlobalIDSchemaBT291 {
            get {
                return ResourceManager.GetString("GlobalIDSchemaBT291", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-84 ähnelt.
        /// </summary>
        public static string IBANBT84 {
            get {
                return ResourceManager.GetString("IBANBT84", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-29 ähnelt.
        /// </summary>
        public static string IDLieferantennummerBT29 {
            get {
                return ResourceManager.GetString("IDLieferantennummerBT29", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-41 ähnelt.
        /// </summary>
        public static string KontaktBT41 {
            get {
                return ResourceManager.GetString("KontaktBT41", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-43 ähnelt.
        /// </summary>
        public static string KontaktEMailBT43 {
            get {
                return ResourceManager.GetString("KontaktEMailBT43", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-85 ähnelt.
        /// </summary>
        public static string KontoinhaberBT85 {
            get {
                return ResourceManager.GetString("KontoinhaberBT85", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kürzel des OUTPUT-Feldes: ähnelt.
        /// </summary>
        public static string Kürzel {
            get {
                return ResourceManager.GetString("Kürzel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-40 ähnelt.
        /// </summary>
        public static string LandBT40 {
            get {
                return ResourceManager.GetString("LandBT40", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-37 ähnelt.
        /// </summary>
        public static string OrtBT37 {
            get {
                return ResourceManager.GetString("OrtBT37", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-38 ähnelt.
        /// </summary>
        public static string PLZBT38 {
            get {
                return ResourceManager.GetString("PLZBT38", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-36 ähnelt.
        /// </summary>
        public static string PostfachAbteilungBT36 {
            get {
                return ResourceManager.GetString("PostfachAbteilungBT36", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-32 ähnelt.
        /// </summary>
        public static string SteuernummerBT32 {
            get {
                return ResourceManager.GetString("SteuernummerBT32", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-42 ähnelt.
        /// </summary>
        public static string TelefonBT42 {
            get {
                return ResourceManager.GetString("TelefonBT42", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-81 ähnelt.
        /// </summary>
        public static string TypBT81 {
            get {
                return ResourceManager.GetString("TypBT81", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-31-ATU-DE ähnelt.
        /// </summary>
        public static string UStIDBT31ATUDE {
            get {
                return ResourceManager.GetString("UStIDBT31ATUDE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BusinessTerm des OUTPUT-Feldes: BT-31 ähnelt.
        /// </summary>
        public static string UStIDSchemaBT31 {
            get {
                return ResourceManager.GetString("UStIDSchemaBT31", resourceCulture);
            }
        }
    }
}
