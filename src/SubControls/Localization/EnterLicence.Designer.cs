namespace SelteFen.SubControls.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Wird von der StronglyTypedResourceBuilder-Klasse
    // über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class EnterLicence {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EnterLicence() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.SubControls.Localization.EnterLicence", typeof(EnterLicence).Assembly);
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
        
        public static string BitteGebenSieEinenGültigenLizenzcodeEin {
            get {
                return ResourceManager.GetString("BitteGebenSieEinenGültigenLizenzcodeEin", resourceCulture);
            }
        }
        
        public static string BitteGebenSieIhrenNamenUndLizenzcodeEin {
            get {
                return ResourceManager.GetString("BitteGebenSieIhrenNamenUndLizenzcodeEin", resourceCulture);
            }
        }
        
        public static string Dazu {
            get {
                return ResourceManager.GetString("Dazu", resourceCulture);
            }
        }
        
        public static string DieLizenzWirdOnlineValidiert {
            get {
                return ResourceManager.GetString("DieLizenzWirdOnlineValidiert", resourceCulture);
            }
        }
        
        public static string DieLizenzWurdeBereits {
            get {
                return ResourceManager.GetString("DieLizenzWurdeBereits", resourceCulture);
            }
        }
        
        public static string DieserKeyHatDasFalscheFormat {
            get {
                return ResourceManager.GetString("DieserKeyHatDasFalscheFormat", resourceCulture);
            }
        }
        
        public static string DieserKeyIstNichtGültig {
            get {
                return ResourceManager.GetString("DieserKeyIstNichtGültig", resourceCulture);
            }
        }
        
        public static string DieserKeyWurdeBereitsVerwendet {
            get {
                return ResourceManager.GetString("DieserKeyWurdeBereitsVerwendet", resourceCulture);
            }
        }
        
        public static string FalschesSerialValidationResult {
            get {
                return ResourceManager.GetString("FalschesSerialValidationResult", resourceCulture);
            }
        }
        
        public static string FehlerBeiAktivierungStatus0Exception1 {
            get {
                return ResourceManager.GetString("FehlerBeiAktivierungStatus0Exception1", resourceCulture);
            }
        }
        
        public static string FehlerhafterKeyGrund {
            get {
                return ResourceManager.GetString("FehlerhafterKeyGrund", resourceCulture);
            }
        }
        
        public static string GebenSieDenNamenIhrerFirmaEin {
            get {
                return ResourceManager.GetString("GebenSieDenNamenIhrerFirmaEin", resourceCulture);
            }
        }
        
        public static string GebenSieHierDenLizenzcodeDenSieVonTorneVioErhaltenHabenEin {
            get {
                return ResourceManager.GetString("GebenSieHierDenLizenzcodeDenSieVonTorneVioErhaltenHabenEin", resourceCulture);
            }
        }
        
        public static string HierSelteFenFreischalten {
            get {
                return ResourceManager.GetString("HierSelteFenFreischalten", resourceCulture);
            }
        }
        
        public static string HierKönnenSieEasyFirmaZurVollversion {
            get {
                return ResourceManager.GetString("HierKönnenSieEasyFirmaZurVollversion", resourceCulture);
            }
        }
        
        public static string IstEineFunktionierendeInternetverbindung {
            get {
                return ResourceManager.GetString("IstEineFunktionierendeInternetverbindung", resourceCulture);
            }
        }
        
        public static string KeineVerbindungZumLizenzserver {
            get {
                return ResourceManager.GetString("KeineVerbindungZumLizenzserver", resourceCulture);
            }
        }
        
        public static string KlickenSieHierUmEineLizenz {
            get {
                return ResourceManager.GetString("KlickenSieHierUmEineLizenz", resourceCulture);
            }
        }
        
        public static string Lizenzcode {
            get {
                return ResourceManager.GetString("Lizenzcode", resourceCulture);
            }
        }
        
        public static string LizenzErfolgreichFreigeschalten {
            get {
                return ResourceManager.GetString("LizenzErfolgreichFreigeschalten", resourceCulture);
            }
        }
        
        public static string LizenzErwerben {
            get {
                return ResourceManager.GetString("LizenzErwerben", resourceCulture);
            }
        }
        
        public static string LizenzWurdeErfolgreichValidiert {
            get {
                return ResourceManager.GetString("LizenzWurdeErfolgreichValidiert", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string Nutzen {
            get {
                return ResourceManager.GetString("Nutzen", resourceCulture);
            }
        }
        
        public static string SieGelangenZumVorherigenFensterZurück {
            get {
                return ResourceManager.GetString("SieGelangenZumVorherigenFensterZurück", resourceCulture);
            }
        }
        
        public static string TestzeitraumAbgelaufen {
            get {
                return ResourceManager.GetString("TestzeitraumAbgelaufen", resourceCulture);
            }
        }
        
        public static string UngültigeLizenz {
            get {
                return ResourceManager.GetString("UngültigeLizenz", resourceCulture);
            }
        }
        
        public static string ValidierungFehlgeschlagen {
            get {
                return ResourceManager.GetString("ValidierungFehlgeschlagen", resourceCulture);
            }
        }
        
        public static string Zurück {
            get {
                return ResourceManager.GetString("Zurück", resourceCulture);
            }
        }
    }
}
