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
    public class MonatsStatistik {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MonatsStatistik() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.SubControls.Localization.MonatsStatistik", typeof(MonatsStatistik).Assembly);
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
        
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        public static string April {
            get {
                return ResourceManager.GetString("April", resourceCulture);
            }
        }
        
        public static string August {
            get {
                return ResourceManager.GetString("August", resourceCulture);
            }
        }
        
        public static string December {
            get {
                return ResourceManager.GetString("December", resourceCulture);
            }
        }
        
        public static string Due {
            get {
                return ResourceManager.GetString("Due", resourceCulture);
            }
        }
        
        public static string February {
            get {
                return ResourceManager.GetString("February", resourceCulture);
            }
        }
        
        public static string Gross {
            get {
                return ResourceManager.GetString("Gross", resourceCulture);
            }
        }
        
        public static string Inv2 {
            get {
                return ResourceManager.GetString("Inv2", resourceCulture);
            }
        }
        
        public static string Inv3 {
            get {
                return ResourceManager.GetString("Inv3", resourceCulture);
            }
        }
        
        public static string Inv4 {
            get {
                return ResourceManager.GetString("Inv4", resourceCulture);
            }
        }
        
        public static string Januar {
            get {
                return ResourceManager.GetString("Januar", resourceCulture);
            }
        }
        
        public static string July {
            get {
                return ResourceManager.GetString("July", resourceCulture);
            }
        }
        
        public static string June {
            get {
                return ResourceManager.GetString("June", resourceCulture);
            }
        }
        
        public static string Kasse {
            get {
                return ResourceManager.GetString("Kasse", resourceCulture);
            }
        }
        
        public static string March {
            get {
                return ResourceManager.GetString("March", resourceCulture);
            }
        }
        
        public static string May {
            get {
                return ResourceManager.GetString("May", resourceCulture);
            }
        }
        
        public static string Net {
            get {
                return ResourceManager.GetString("Net", resourceCulture);
            }
        }
        
        public static string November {
            get {
                return ResourceManager.GetString("November", resourceCulture);
            }
        }
        
        public static string October {
            get {
                return ResourceManager.GetString("October", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string Paid {
            get {
                return ResourceManager.GetString("Paid", resourceCulture);
            }
        }
        
        public static string September {
            get {
                return ResourceManager.GetString("September", resourceCulture);
            }
        }
        
        public static string Storno {
            get {
                return ResourceManager.GetString("Storno", resourceCulture);
            }
        }
        
        public static string Summary {
            get {
                return ResourceManager.GetString("Summary", resourceCulture);
            }
        }
        
        public static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }
    }
}
