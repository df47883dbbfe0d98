/*
 * Exposes the product field texts of the import wizard as static string properties, each of which
 * looks up one fixed key in the embedded resource set SelteFen.Import.Restext.ProdukteResource.
 * All getters share one ResourceManager, which is created on first use and then kept. They also
 * all pass the shared resourceCulture, so setting Culture once changes the language of every later
 * read on every thread. When Culture is left null, each lookup follows the calling thread's
 * CurrentUICulture and falls back through the neutral culture to the default resources.
 */
namespace SelteFen.Import.Restext {
    using System.Reflection;
    
    
    /// <summary>
    ///  Der serverseitige Ressourcen-Datentyp
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ProdukteResource {
        /// <summary>
        /// Single manager for the whole class; it stays null until the ResourceManager getter first
        /// runs, and every property then reuses it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Static, so one value applies to all threads; null means each lookup uses the reading
        /// thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The class holds only static members, so this constructor has nothing to set up and no
        /// caller needs an instance.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ProdukteResource() {
        }
        /// <summary>
        ///  Die zwischengespeicherte ResourceManager-Instanz.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Only the first read creates the manager; every later read returns the stored
                // one, so resource sets it has already loaded are reused rather than read again.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the name under which the .resources data is
                    // embedded in this assembly; if the two drift apart, every property read fails
                    // with MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.Import.Restext.ProdukteResource", typeof(ProdukteResource).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns whatever was last assigned, which is null until some caller sets it.
                return resourceCulture;
            }
            set {
                // Takes effect on the very next property read, since every getter passes this
                // field to GetString; it does not change the thread's own CurrentUICulture.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///  Übersetzt wie 00000 gesucht wird.
        /// </summary>
        internal static string Artikelnummer {
            get {
                // Each getter calls GetString with a key spelled exactly like its property; the
                // match is case-sensitive, and a key missing from every culture yields null rather
                // than an exception.
                return ResourceManager.GetString("Artikelnummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie 04567 gesucht wird.
        /// </summary>
        internal static string Barcode {
            get {
                // Key Barcode; the result is text, so any leading zeros it holds survive, which
                // would not be the case after converting it to a number.
                return ResourceManager.GetString("Barcode", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Übersetzt wie Eine großer Tisch für 30 Personen gesucht wird.
        /// </summary>
        internal static string Beschreibung {
            get {
                return ResourceManager.GetString("Beschreibung", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1000 gesucht wird.
        /// </summary>
        internal static string Bestand {
            get {
                // Key Bestand; a caller that needs a number must parse the string itself, and the
                // parse result depends on the culture it passes to the parser.
                return ResourceManager.GetString("Bestand", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 2022-04-15 gesucht wird.
        /// </summary>
        internal static string Datum1 {
            get {
                // Datum1 through Datum6 are six separate keys, and each can be translated or
                // changed on its own even when their values are alike.
                return ResourceManager.GetString("Datum1", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 2022-04-15 gesucht wird.
        /// </summary>
        internal static string Datum2 {
            get {
                // Key Datum2; a caller that turns this into a DateTime must choose the format and
                // culture for parsing, because nothing here does so.
                return ResourceManager.GetString("Datum2", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 2022-04-15 gesucht wird.
        /// </summary>
        internal static string Datum3 {
            get {
                return ResourceManager.GetString("Datum3", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 2022-04-15 gesucht wird.
        /// </summary>
        internal static string Datum4 {
            get {
                // Key Datum4; a culture with no entry for this key falls back to the neutral
                // resources before null is returned.
                return ResourceManager.GetString("Datum4", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 2022-04-15 gesucht wird.
        /// </summary>
        internal static string Datum5 {
            get {
                // Key Datum5; the culture used is resourceCulture as it stands at the moment of
                // the read, not when the class was first touched.
                return ResourceManager.GetString("Datum5", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 2022-04-15 gesucht wird.
        /// </summary>
        internal static string Datum6 {
            get {
                // Key Datum6, the last of the numbered date keys; adding another one needs both a
                // new resource entry and a new property of this shape.
                return ResourceManager.GetString("Datum6", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Stück gesucht wird.
        /// </summary>
        internal static string Einheit {
            get {
                // Key Einheit; the text comes back in the language selected through Culture, or in
                // the thread's UI language when Culture is null.
                return ResourceManager.GetString("Einheit", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 12.99 gesucht wird.
        /// </summary>
        internal static string Einkaufspreis {
            get {
                // Key Einkaufspreis; parsing must use a matching culture: for a text such as
                // 12.99, decimal.Parse under a culture that uses the period as group separator
                // yields 1299.
                return ResourceManager.GetString("Einkaufspreis", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld1 {
            get {
                // Feld1 through Feld20 are twenty keys of identical form; the number in each
                // property name is also the number in its key.
                return ResourceManager.GetString("Feld1", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld10 {
            get {
                // Key Feld10; the members are ordered as strings, so Feld10 to Feld19 come before
                // Feld2, which has no effect on lookup.
                return ResourceManager.GetString("Feld10", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld11 {
            get {
                return ResourceManager.GetString("Feld11", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld12 {
            get {
                // Key Feld12; a missing key gives null, which string concatenation treats as empty
                // but a method call on the result would not.
                return ResourceManager.GetString("Feld12", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld13 {
            get {
                return ResourceManager.GetString("Feld13", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld14 {
            get {
                // Key Feld14; renaming the property leaves lookup working, but renaming the key
                // string breaks it unless the resource entry is renamed too.
                return ResourceManager.GetString("Feld14", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld15 {
            get {
                // Key Feld15; every read walks the culture fallback chain inside GetString rather
                // than returning a stored copy.
                return ResourceManager.GetString("Feld15", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld16 {
            get {
                return ResourceManager.GetString("Feld16", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld17 {
            get {
                // Key Feld17; changing Culture between two reads of this property can return two
                // different texts.
                return ResourceManager.GetString("Feld17", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld18 {
            get {
                // Key Feld18; GetString does not throw for an unknown key, only when no usable
                // resource set can be found at all.
                return ResourceManager.GetString("Feld18", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld19 {
            get {
                return ResourceManager.GetString("Feld19", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld2 {
            get {
                // Key Feld2; it sits after Feld19 only because of string ordering and is
                // independent of it.
                return ResourceManager.GetString("Feld2", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld20 {
            get {
                return ResourceManager.GetString("Feld20", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld3 {
            get {
                return ResourceManager.GetString("Feld3", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld4 {
            get {
                return ResourceManager.GetString("Feld4", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld5 {
            get {
                // Key Feld5; a null Culture here means the lookup follows whichever UI culture the
                // reading thread has.
                return ResourceManager.GetString("Feld5", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld6 {
            get {
                return ResourceManager.GetString("Feld6", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld7 {
            get {
                return ResourceManager.GetString("Feld7", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld8 {
            get {
                return ResourceManager.GetString("Feld8", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Wert 1 gesucht wird.
        /// </summary>
        internal static string Feld9 {
            get {
                return ResourceManager.GetString("Feld9", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Gesperrt {
            get {
                // Key Gesperrt; returned as text, so a caller that treats it as a flag must
                // convert it itself.
                return ResourceManager.GetString("Gesperrt", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Fischgerichte gesucht wird.
        /// </summary>
        internal static string Kategorie {
            get {
                // Key Kategorie; the getter only reads the resource and does not check the value
                // against anything.
                return ResourceManager.GetString("Kategorie", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Nur echt bei der Vegetarischen Einkaufsgemeinschaft gesucht wird.
        /// </summary>
        internal static string Kommentar {
            get {
                return ResourceManager.GetString("Kommentar", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Hauptlager gesucht wird.
        /// </summary>
        internal static string Lager {
            get {
                // Key Lager; like all getters, it reflects the Culture setting in force at the
                // moment of reading.
                return ResourceManager.GetString("Lager", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 100 gesucht wird.
        /// </summary>
        internal static string Maximalbestand {
            get {
                // Key Maximalbestand; it is read independently of Minimalbestand, so nothing here
                // ensures the minimum stays below the maximum.
                return ResourceManager.GetString("Maximalbestand", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 5.00 gesucht wird.
        /// </summary>
        internal static string Maximalerrabatt {
            get {
                // Key Maximalerrabatt; the property and the key are spelled as one word each and
                // must stay identical for the lookup to succeed.
                return ResourceManager.GetString("Maximalerrabatt", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 19.99 gesucht wird.
        /// </summary>
        internal static string Maximalpreis {
            get {
                return ResourceManager.GetString("Maximalpreis", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 10 gesucht wird.
        /// </summary>
        internal static string Minimalbestand {
            get {
                return ResourceManager.GetString("Minimalbestand", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 0 gesucht wird.
        /// </summary>
        internal static string Minimalpreis {
            get {
                // Key Minimalpreis; compared as text against another price, digits order wrongly
                // (the string 100 sorts before 20), so both must be parsed first.
                return ResourceManager.GetString("Minimalpreis", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie Heringe nach Hausfrauenart gesucht wird.
        /// </summary>
        internal static string Name {
            get {
                // Key Name; this static property does not clash with any instance member, because
                // the class has none.
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 45.00 gesucht wird.
        /// </summary>
        internal static string Nettopreis {
            get {
                // Key Nettopreis; as with the other price keys, the culture used for parsing
                // decides how any decimal separator in the text is read.
                return ResourceManager.GetString("Nettopreis", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Nummer {
            get {
                return ResourceManager.GetString("Nummer", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 20.00 gesucht wird.
        /// </summary>
        internal static string Ust {
            get {
                // Key Ust; the short key must match exactly, including its capital U, because the
                // lookup is case-sensitive.
                return ResourceManager.GetString("Ust", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 750 gesucht wird.
        /// </summary>
        internal static string Verfügbar {
            get {
                // Key Verfügbar contains a non-ASCII letter; the resource entry must carry the
                // same character for the lookup to find it.
                return ResourceManager.GetString("Verfügbar", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl1 {
            get {
                // Zahl1 to Zahl10 form another numbered series of keys, each looked up separately.
                return ResourceManager.GetString("Zahl1", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl10 {
            get {
                // Key Zahl10; it is ordered before Zahl2 only because the members are listed as
                // strings.
                return ResourceManager.GetString("Zahl10", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl2 {
            get {
                return ResourceManager.GetString("Zahl2", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl3 {
            get {
                return ResourceManager.GetString("Zahl3", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl4 {
            get {
                // Key Zahl4; no default is substituted when the key is missing, so the result can
                // be null.
                return ResourceManager.GetString("Zahl4", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl5 {
            get {
                return ResourceManager.GetString("Zahl5", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl6 {
            get {
                return ResourceManager.GetString("Zahl6", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl7 {
            get {
                return ResourceManager.GetString("Zahl7", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl8 {
            get {
                return ResourceManager.GetString("Zahl8", resourceCulture);
            }
        }

        /// <summary>
        ///  Übersetzt wie 1 gesucht wird.
        /// </summary>
        internal static string Zahl9 {
            get {
                // Key Zahl9, the last property; a new key needs both a resource entry and a getter
                // of this form.
                return ResourceManager.GetString("Zahl9", resourceCulture);
            }
        }
    }
}
