namespace SelteFen.Import.Restext
{
    using System.Diagnostics;

    ///<summary>
    ///  Eine stark typisierte Ressourcenklasse, zum Suchen von lokalisierten Zeichenfolgen usw.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class KundenResource {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal KundenResource() {
        }

        ///<summary>
        ///  Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        ///</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    var temp = new global::System.Resources.ResourceManager("SelteFen.Import.Restext.KundenResource", typeof(KundenResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        ///<summary>
        ///  Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///  Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        ///</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abteilung ähnelt.
        /// </summary>
        internal static string Abteilung => ResourceManager.GetString("Abteilung", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AdrLand ähnelt.
        /// </summary>
        internal static string AdrLand => ResourceManager.GetString("AdrLand", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AdrOrt ähnelt.
        /// </summary>
        internal static string AdrOrt => ResourceManager.GetString("AdrOrt", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AdrPlz ähnelt.
        /// </summary>
        internal static string AdrPlz => ResourceManager.GetString("AdrPlz", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AdrPostfach ähnelt.
        /// </summary>
        internal static string AdrPostfach => ResourceManager.GetString("AdrPostfach", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AdrStrasse ähnelt.
        /// </summary>
        internal static string AdrStrasse => ResourceManager.GetString("AdrStrasse", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anrede ähnelt.
        /// </summary>
        internal static string Anrede => ResourceManager.GetString("Anrede", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansprechpartner ähnelt.
        /// </summary>
        internal static string Ansprechpartner => ResourceManager.GetString("Ansprechpartner", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bic ähnelt.
        /// </summary>
        internal static string Bic => ResourceManager.GetString("Bic", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum1 ähnelt.
        /// </summary>
        internal static string Datum1 => ResourceManager.GetString("Datum1", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum2 ähnelt.
        /// </summary>
        internal static string Datum2 => ResourceManager.GetString("Datum2", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum3 ähnelt.
        /// </summary>
        internal static string Datum3 => ResourceManager.GetString("Datum3", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum4 ähnelt.
        /// </summary>
        internal static string Datum4 => ResourceManager.GetString("Datum4", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum5 ähnelt.
        /// </summary>
        internal static string Datum5 => ResourceManager.GetString("Datum5", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum6 ähnelt.
        /// </summary>
        internal static string Datum6 => ResourceManager.GetString("Datum6", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Email ähnelt.
        /// </summary>
        internal static string Email => ResourceManager.GetString("Email", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Email2 ähnelt.
        /// </summary>
        internal static string Email2 => ResourceManager.GetString("Email2", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fax ähnelt.
        /// </summary>
        internal static string Fax => ResourceManager.GetString("Fax", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld1 ähnelt.
        /// </summary>
        internal static string Feld1 => ResourceManager.GetString("Feld1", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld10 ähnelt.
        /// </summary>
        internal static string Feld10 => ResourceManager.GetString("Feld10", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld11 ähnelt.
        /// </summary>
        internal static string Feld11 => ResourceManager.GetString("Feld11", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld12 ähnelt.
        /// </summary>
        internal static string Feld12 => ResourceManager.GetString("Feld12", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld13 ähnelt.
        /// </summary>
        internal static string Feld13 => ResourceManager.GetString("Feld13", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld14 ähnelt.
        /// </summary>
        internal static string Feld14 => ResourceManager.GetString("Feld14", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld15 ähnelt.
        /// </summary>
        internal static string Feld15 => ResourceManager.GetString("Feld15", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld16 ähnelt.
        /// </summary>
        internal static string Feld16 => ResourceManager.GetString("Feld16", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld17 ähnelt.
        /// </summary>
        internal static string Feld17 => ResourceManager.GetString("Feld17", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld18 ähnelt.
        /// </summary>
        internal static string Feld18 => ResourceManager.GetString("Feld18", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld19 ähnelt.
        /// </summary>
        internal static string Feld19 => ResourceManager.GetString("Feld19", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld2 ähnelt.
        /// </summary>
        internal static string Feld2 => ResourceManager.GetString("Feld2", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld20 ähnelt.
        /// </summary>
        internal static string Feld20 => ResourceManager.GetString("Feld20", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld3 ähnelt.
        /// </summary>
        internal static string Feld3 => ResourceManager.GetString("Feld3", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld4 ähnelt.
        /// </summary>
        internal static string Feld4 => ResourceManager.GetString("Feld4", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld5 ähnelt.
        /// </summary>
        internal static string Feld5 => ResourceManager.GetString("Feld5", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld6 ähnelt.
        /// </summary>
        internal static string Feld6 => ResourceManager.GetString("Feld6", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld7 ähnelt.
        /// </summary>
        internal static string Feld7 => ResourceManager.GetString("Feld7", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld8 ähnelt.
        /// </summary>
        internal static string Feld8 => ResourceManager.GetString("Feld8", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld9 ähnelt.
        /// </summary>
        internal static string Feld9 => ResourceManager.GetString("Feld9", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Firma ähnelt.
        /// </summary>
        internal static string Firma => ResourceManager.GetString("Firma", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gruppe ähnelt.
        /// </summary>
        internal static string Gruppe => ResourceManager.GetString("Gruppe", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Homepage ähnelt.
        /// </summary>
        internal static string Homepage => ResourceManager.GetString("Homepage", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Iban ähnelt.
        /// </summary>
        internal static string Iban => ResourceManager.GetString("Iban", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstLieferant ähnelt.
        /// </summary>
        internal static string IstLieferant => ResourceManager.GetString("IstLieferant", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KeineUst ähnelt.
        /// </summary>
        internal static string KeineUst => ResourceManager.GetString("KeineUst", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kommentar ähnelt.
        /// </summary>
        internal static string Kommentar => ResourceManager.GetString("Kommentar", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kundenreferenz ähnelt.
        /// </summary>
        internal static string Kundenreferenz => ResourceManager.GetString("Kundenreferenz", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefIstAdr ähnelt.
        /// </summary>
        internal static string LiefIstAdr => ResourceManager.GetString("LiefIstAdr", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefLand ähnelt.
        /// </summary>
        internal static string LiefLand => ResourceManager.GetString("LiefLand", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefOrt ähnelt.
        /// </summary>
        internal static string LiefOrt => ResourceManager.GetString("LiefOrt", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefPlz ähnelt.
        /// </summary>
        internal static string LiefPlz => ResourceManager.GetString("LiefPlz", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefPostfach ähnelt.
        /// </summary>
        internal static string LiefPostfach => ResourceManager.GetString("LiefPostfach", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefStrasse ähnelt.
        /// </summary>
        internal static string LiefStrasse => ResourceManager.GetString("LiefStrasse", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mobil ähnelt.
        /// </summary>
        internal static string Mobil => ResourceManager.GetString("Mobil", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nachname ähnelt.
        /// </summary>
        internal static string Nachname => ResourceManager.GetString("Nachname", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        internal static string Name => ResourceManager.GetString("Name", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nummer ähnelt.
        /// </summary>
        internal static string Nummer => ResourceManager.GetString("Nummer", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattProzent ähnelt.
        /// </summary>
        internal static string RabattProzent => ResourceManager.GetString("RabattProzent", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Steuernummer ähnelt.
        /// </summary>
        internal static string Steuernummer => ResourceManager.GetString("Steuernummer", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Telefon ähnelt.
        /// </summary>
        internal static string Telefon => ResourceManager.GetString("Telefon", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Titel ähnelt.
        /// </summary>
        internal static string Titel => ResourceManager.GetString("Titel", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string Typ => ResourceManager.GetString("Typ", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Uid ähnelt.
        /// </summary>
        internal static string Uid => ResourceManager.GetString("Uid", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VerrechneMwst ähnelt.
        /// </summary>
        internal static string VerrechneMwst => ResourceManager.GetString("VerrechneMwst", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorname ähnelt.
        /// </summary>
        internal static string Vorname => ResourceManager.GetString("Vorname", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl1 ähnelt.
        /// </summary>
        internal static string Zahl1 => ResourceManager.GetString("Zahl1", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl10 ähnelt.
        /// </summary>
        internal static string Zahl10 => ResourceManager.GetString("Zahl10", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl2 ähnelt.
        /// </summary>
        internal static string Zahl2 => ResourceManager.GetString("Zahl2", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl3 ähnelt.
        /// </summary>
        internal static string Zahl3 => ResourceManager.GetString("Zahl3", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl4 ähnelt.
        /// </summary>
        internal static string Zahl4 => ResourceManager.GetString("Zahl4", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl5 ähnelt.
        /// </summary>
        internal static string Zahl5 => ResourceManager.GetString("Zahl5", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl6 ähnelt.
        /// </summary>
        internal static string Zahl6 => ResourceManager.GetString("Zahl6", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl7 ähnelt.
        /// </summary>
        internal static string Zahl7 => ResourceManager.GetString("Zahl7", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl8 ähnelt.
        /// </summary>
        internal static string Zahl8 => ResourceManager.GetString("Zahl8", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl9 ähnelt.
        /// </summary>
        internal static string Zahl9 => ResourceManager.GetString("Zahl9", resourceCulture);

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlungsziel ähnelt.
        /// </summary>
        internal static string Zahlungsziel => ResourceManager.GetString("Zahlungsziel", resourceCulture);
    }
}
