#pragma warning disable 1591

namespace SelteFen.UserControls.Localization {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // StronglyTypedResourceBuilder erstellte automatisch diese Klasse
    // -Klasse über ein Tool wie ResGen oder Visual Studio.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AusgabenUserControlResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AusgabenUserControlResource() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.UserControls.Localization.AusgabenUserControlResource", typeof(AusgabenUserControlResource).Assembly);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Abgang ähnelt.
        /// </summary>
        public static string Abgang {
            get {
                return ResourceManager.GetString("Abgang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AfA einbuchen ähnelt.
        /// </summary>
        public static string AfAEinbuchen {
            get {
                return ResourceManager.GetString("AfAEinbuchen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AfA-Satz ähnelt.
        /// </summary>
        public static string AfaSatz {
            get {
                return ResourceManager.GetString("AfaSatz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AfA {0} ähnelt.
        /// </summary>
        public static string AfaUStBuchungstext {
            get {
                return ResourceManager.GetString("AfaUStBuchungstext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle ähnelt.
        /// </summary>
        public static string Alle {
            get {
                return ResourceManager.GetString("Alle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anlagen ähnelt.
        /// </summary>
        public static string Anlagen {
            get {
                return ResourceManager.GetString("Anlagen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anschaffung ähnelt.
        /// </summary>
        public static string Anschaffung {
            get {
                return ResourceManager.GetString("Anschaffung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anschaffungswert ähnelt.
        /// </summary>
        public static string Anschaffungswert {
            get {
                return ResourceManager.GetString("Anschaffungswert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anteilig ähnelt.
        /// </summary>
        public static string Anteilig {
            get {
                return ResourceManager.GetString("Anteilig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;Anz=0&gt; ähnelt.
        /// </summary>
        public static string Anz0 {
            get {
                return ResourceManager.GetString("Anz0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausgabe ähnelt.
        /// </summary>
        public static string Ausgabe {
            get {
                return ResourceManager.GetString("Ausgabe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll die Ausgabe mit Nr. &apos;{0}&apos; wirklich gelöscht werden? ähnelt.
        /// </summary>
        public static string AusgabeNLöschen {
            get {
                return ResourceManager.GetString("AusgabeNLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bareinnahmen ähnelt.
        /// </summary>
        public static string Bareinnahmen {
            get {
                return ResourceManager.GetString("Bareinnahmen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beleg ähnelt.
        /// </summary>
        public static string Beleg {
            get {
                return ResourceManager.GetString("Beleg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beleg anzeigen ähnelt.
        /// </summary>
        public static string BelegAnzeigen {
            get {
                return ResourceManager.GetString("BelegAnzeigen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Belegdatum ähnelt.
        /// </summary>
        public static string BelegDatum {
            get {
                return ResourceManager.GetString("BelegDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beleg hinzufügen ähnelt.
        /// </summary>
        public static string BelegHinzufügen {
            get {
                return ResourceManager.GetString("BelegHinzufügen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;Betrag&gt; ähnelt.
        /// </summary>
        public static string Betrag {
            get {
                return ResourceManager.GetString("Betrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Betrag ähnelt.
        /// </summary>
        public static string Betrag1 {
            get {
                return ResourceManager.GetString("Betrag1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis ähnelt.
        /// </summary>
        public static string Bis {
            get {
                return ResourceManager.GetString("Bis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie den Beleg aus. ähnelt.
        /// </summary>
        public static string BitteWählenSieDenBeleg {
            get {
                return ResourceManager.GetString("BitteWählenSieDenBeleg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie mind. eine Rechnung aus! ähnelt.
        /// </summary>
        public static string BitteWählenSieRechnung {
            get {
                return ResourceManager.GetString("BitteWählenSieRechnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BMD Export 2 ähnelt.
        /// </summary>
        public static string BMDExport2 {
            get {
                return ResourceManager.GetString("BMDExport2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BMD Export NTCS ähnelt.
        /// </summary>
        public static string BMDExportNTCS {
            get {
                return ResourceManager.GetString("BMDExportNTCS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Brutto (=Sa+St-AusSt) ähnelt.
        /// </summary>
        public static string Brutto {
            get {
                return ResourceManager.GetString("Brutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Buchung ähnelt.
        /// </summary>
        public static string Buchung {
            get {
                return ResourceManager.GetString("Buchung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Buchungen ähnelt.
        /// </summary>
        public static string Buchungen {
            get {
                return ResourceManager.GetString("Buchungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll die Buchung mit Nr. &apos;{0}&apos; wirklich gelöscht werden? ähnelt.
        /// </summary>
        public static string BuchungLöschen {
            get {
                return ResourceManager.GetString("BuchungLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Buchwert ähnelt.
        /// </summary>
        public static string Buchwert {
            get {
                return ResourceManager.GetString("Buchwert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Charts ähnelt.
        /// </summary>
        public static string Charts {
            get {
                return ResourceManager.GetString("Charts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datei ähnelt.
        /// </summary>
        public static string Datei {
            get {
                return ResourceManager.GetString("Datei", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;dazu:&gt; ähnelt.
        /// </summary>
        public static string Dazu {
            get {
                return ResourceManager.GetString("Dazu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die E/A Übersicht ähnelt.
        /// </summary>
        public static string EAÜbersicht {
            get {
                return ResourceManager.GetString("EAÜbersicht", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einnahmen/Aubsaben ähnelt.
        /// </summary>
        public static string EinahmenAusgaben {
            get {
                return ResourceManager.GetString("EinahmenAusgaben", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einlage ähnelt.
        /// </summary>
        public static string Einlage {
            get {
                return ResourceManager.GetString("Einlage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einlage Registrierkasse ähnelt.
        /// </summary>
        public static string EinlageRegistrierkasse {
            get {
                return ResourceManager.GetString("EinlageRegistrierkasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einnahme ähnelt.
        /// </summary>
        public static string Einnahme {
            get {
                return ResourceManager.GetString("Einnahme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einnahmenjournal ähnelt.
        /// </summary>
        public static string Einnahmen {
            get {
                return ResourceManager.GetString("Einnahmen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einnahmenjournal/Ausgabenliste &amp; Kalkulation ähnelt.
        /// </summary>
        public static string EinnahmenAusgaben {
            get {
                return ResourceManager.GetString("EinnahmenAusgaben", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die E/A-Gewinn ähnelt.
        /// </summary>
        public static string EinnahmenAusgabenGewinn {
            get {
                return ResourceManager.GetString("EinnahmenAusgabenGewinn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einnahmen und Ausgaben ähnelt.
        /// </summary>
        public static string EinnahmenUndAusgaben {
            get {
                return ResourceManager.GetString("EinnahmenUndAusgaben", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Entnahme ähnelt.
        /// </summary>
        public static string Entnahme {
            get {
                return ResourceManager.GetString("Entnahme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Entnahme Registrierkasse ähnelt.
        /// </summary>
        public static string EntnahmeRegistrierkasse {
            get {
                return ResourceManager.GetString("EntnahmeRegistrierkasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eröffnung ähnelt.
        /// </summary>
        public static string Eröffnung {
            get {
                return ResourceManager.GetString("Eröffnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eröffnungsbilanz ähnelt.
        /// </summary>
        public static string Eröffnungsbilanz {
            get {
                return ResourceManager.GetString("Eröffnungsbilanz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportassistenten ähnelt.
        /// </summary>
        public static string ExportAssisten {
            get {
                return ResourceManager.GetString("ExportAssisten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausgabenbuchungen exportieren ähnelt.
        /// </summary>
        public static string ExportAusgabenBuchungen {
            get {
                return ResourceManager.GetString("ExportAusgabenBuchungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportieren als BMD ähnelt.
        /// </summary>
        public static string ExportBMD {
            get {
                return ResourceManager.GetString("ExportBMD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportieren als Csv ähnelt.
        /// </summary>
        public static string ExportCsv {
            get {
                return ResourceManager.GetString("ExportCsv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportieren als DATEV ähnelt.
        /// </summary>
        public static string ExportDATEV {
            get {
                return ResourceManager.GetString("ExportDATEV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportieren als Excel ähnelt.
        /// </summary>
        public static string ExportExcel {
            get {
                return ResourceManager.GetString("ExportExcel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportiert die gesamte Tabelle als Excel-Datei ähnelt.
        /// </summary>
        public static string ExportExcelAll {
            get {
                return ResourceManager.GetString("ExportExcelAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportieren als Mesonic ähnelt.
        /// </summary>
        public static string ExportMesonic {
            get {
                return ResourceManager.GetString("ExportMesonic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OSS-Export ähnelt.
        /// </summary>
        public static string ExportOSS {
            get {
                return ResourceManager.GetString("ExportOSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die zusätzliche USt? ähnelt.
        /// </summary>
        public static string ExtraUSt {
            get {
                return ResourceManager.GetString("ExtraUSt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Forderung ähnelt.
        /// </summary>
        public static string Forderung {
            get {
                return ResourceManager.GetString("Forderung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für diese Buchung wurde kein Beleg gefunden ähnelt.
        /// </summary>
        public static string FürDieseBuchungWurdeKeinBelegGefunden {
            get {
                return ResourceManager.GetString("FürDieseBuchungWurdeKeinBelegGefunden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gegenkonto ähnelt.
        /// </summary>
        public static string GegenKonto {
            get {
                return ResourceManager.GetString("GegenKonto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gewinn ähnelt.
        /// </summary>
        public static string Gewinn {
            get {
                return ResourceManager.GetString("Gewinn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gewinn (laufend) ähnelt.
        /// </summary>
        public static string GewinnLaufend {
            get {
                return ResourceManager.GetString("GewinnLaufend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gutschrift ähnelt.
        /// </summary>
        public static string Gutschrift {
            get {
                return ResourceManager.GetString("Gutschrift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Haben ähnelt.
        /// </summary>
        public static string Haben {
            get {
                return ResourceManager.GetString("Haben", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hier können Sie Buchungen exportieren ähnelt.
        /// </summary>
        public static string HierKönnenSieBuchungenExportieren {
            get {
                return ResourceManager.GetString("HierKönnenSieBuchungenExportieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hier können Sie die Suchfilter zurücksetzen ähnelt.
        /// </summary>
        public static string HierKönnenSieDieSuchfilterZurücksetzen {
            get {
                return ResourceManager.GetString("HierKönnenSieDieSuchfilterZurücksetzen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IFB-Betrag ähnelt.
        /// </summary>
        public static string IFBBetrag {
            get {
                return ResourceManager.GetString("IFBBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Importassistenten ähnelt.
        /// </summary>
        public static string ImportAusgabenBuchungen {
            get {
                return ResourceManager.GetString("ImportAusgabenBuchungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Importieren Csv ähnelt.
        /// </summary>
        public static string ImportCsv {
            get {
                return ResourceManager.GetString("ImportCsv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Inbetriebnahme ähnelt.
        /// </summary>
        public static string Inbetriebnahme {
            get {
                return ResourceManager.GetString("Inbetriebnahme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ist ähnelt.
        /// </summary>
        public static string Ist {
            get {
                return ResourceManager.GetString("Ist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Jahres-AfA &amp; Restwert ähnelt.
        /// </summary>
        public static string JahresAfA {
            get {
                return ResourceManager.GetString("JahresAfA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die kein Beleg ähnelt.
        /// </summary>
        public static string KeinBeleg {
            get {
                return ResourceManager.GetString("KeinBeleg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Konten ähnelt.
        /// </summary>
        public static string Konten {
            get {
                return ResourceManager.GetString("Konten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kontenauswahl ähnelt.
        /// </summary>
        public static string KontenAuswahl {
            get {
                return ResourceManager.GetString("KontenAuswahl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kontenplansuche ähnelt.
        /// </summary>
        public static string Kontenplan {
            get {
                return ResourceManager.GetString("Kontenplan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;Konten tauschen...&gt; ähnelt.
        /// </summary>
        public static string KontenTauschen {
            get {
                return ResourceManager.GetString("KontenTauschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Konto ähnelt.
        /// </summary>
        public static string Konto {
            get {
                return ResourceManager.GetString("Konto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Leistungsdatum ähnelt.
        /// </summary>
        public static string Leistungsdatum {
            get {
                return ResourceManager.GetString("Leistungsdatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Netto ähnelt.
        /// </summary>
        public static string Netto {
            get {
                return ResourceManager.GetString("Netto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nutzungsdauer (Jahre) ähnelt.
        /// </summary>
        public static string NutzungsdauerJahr {
            get {
                return ResourceManager.GetString("NutzungsdauerJahr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pivot-Tabelle ähnelt.
        /// </summary>
        public static string Pivot {
            get {
                return ResourceManager.GetString("Pivot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Privat ähnelt.
        /// </summary>
        public static string PrivatKonto {
            get {
                return ResourceManager.GetString("PrivatKonto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Restjahre ähnelt.
        /// </summary>
        public static string Restjahre {
            get {
                return ResourceManager.GetString("Restjahre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Saldo ähnelt.
        /// </summary>
        public static string Saldo {
            get {
                return ResourceManager.GetString("Saldo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sind Sie sich sicher, die Beträge in diesem Bereich mit 1 zu multiplizieren? ähnelt.
        /// </summary>
        public static string SindSieSicherDenBetragMit1ZuMultiplizieren {
            get {
                return ResourceManager.GetString("SindSieSicherDenBetragMit1ZuMultiplizieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sind Sie sich sicher, SOLL mit HABEN zu tauschen? ähnelt.
        /// </summary>
        public static string SindSieSicherSollMitHabenZuTauschen {
            get {
                return ResourceManager.GetString("SindSieSicherSollMitHabenZuTauschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll ähnelt.
        /// </summary>
        public static string Soll {
            get {
                return ResourceManager.GetString("Soll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sollen die Belege der Registrierkassa übernommen werden? ähnelt.
        /// </summary>
        public static string SollenDieBelegeDerRegistrierkassaÜbernommenWerden {
            get {
                return ResourceManager.GetString("SollenDieBelegeDerRegistrierkassaÜbernommenWerden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sollen die Daten jetzt einmalig rechnungskreisen? ähnelt.
        /// </summary>
        public static string SollenDieDatenRechnungskreisen {
            get {
                return ResourceManager.GetString("SollenDieDatenRechnungskreisen", resourceCulture);
            }
        }
        
        public static string SollHaben {
            get {
                return ResourceManager.GetString("SollHaben", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll/Ist-Besteuerung ähnelt.
        /// </summary>
        public static string SollIstBesteuerung {
            get {
                return ResourceManager.GetString("SollIstBesteuerung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &lt;Soll und Haben tauschen...&gt; ähnelt.
        /// </summary>
        public static string SollUndHabenTauschen {
            get {
                return ResourceManager.GetString("SollUndHabenTauschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sonstige Einnahme ähnelt.
        /// </summary>
        public static string SonstEinnahme {
            get {
                return ResourceManager.GetString("SonstEinnahme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sonstige Einnahmen ähnelt.
        /// </summary>
        public static string SonstigeEinnahmen {
            get {
                return ResourceManager.GetString("SonstigeEinnahmen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Suche... ähnelt.
        /// </summary>
        public static string Suchfeld {
            get {
                return ResourceManager.GetString("Suchfeld", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text ähnelt.
        /// </summary>
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tools ähnelt.
        /// </summary>
        public static string Tools {
            get {
                return ResourceManager.GetString("Tools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        public static string Typ {
            get {
                return ResourceManager.GetString("Typ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UID ähnelt.
        /// </summary>
        public static string UID {
            get {
                return ResourceManager.GetString("UID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umbennen ähnelt.
        /// </summary>
        public static string Umbennen {
            get {
                return ResourceManager.GetString("Umbennen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umbuchung ähnelt.
        /// </summary>
        public static string Umbuchung {
            get {
                return ResourceManager.GetString("Umbuchung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umsatz ähnelt.
        /// </summary>
        public static string Umsatz {
            get {
                return ResourceManager.GetString("Umsatz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umsatzerlös ähnelt.
        /// </summary>
        public static string Umsatzerlös {
            get {
                return ResourceManager.GetString("Umsatzerlös", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umsatzerlös ähnelt.
        /// </summary>
        public static string Umsatzerlös2 {
            get {
                return ResourceManager.GetString("Umsatzerlös2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umsatzsteuer ähnelt.
        /// </summary>
        public static string Umsatzsteuer {
            get {
                return ResourceManager.GetString("Umsatzsteuer", resourceCulture);
            }
        }
        
        public static string UmsatzsteuerNachRechnungsdatumSoll {
            get {
                return ResourceManager.GetString("UmsatzsteuerNachRechnungsdatumSoll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die USt. ähnelt.
        /// </summary>
        public static string USt {
            get {
                return ResourceManager.GetString("USt", resourceCulture);
            }
        }
        
        public static string USt1 {
            get {
                return ResourceManager.GetString("USt1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStCode ähnelt.
        /// </summary>
        public static string UstCode {
            get {
                return ResourceManager.GetString("UstCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die USt% ähnelt.
        /// </summary>
        public static string UStperc {
            get {
                return ResourceManager.GetString("UStperc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die verwenden ähnelt.
        /// </summary>
        public static string Verwenden {
            get {
                return ResourceManager.GetString("Verwenden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Von ähnelt.
        /// </summary>
        public static string Von {
            get {
                return ResourceManager.GetString("Von", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorzeitige Afa ähnelt.
        /// </summary>
        public static string VorzeitigeAfa {
            get {
                return ResourceManager.GetString("VorzeitigeAfa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Woche ähnelt.
        /// </summary>
        public static string Woche {
            get {
                return ResourceManager.GetString("Woche", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlung bearbeiten ähnelt.
        /// </summary>
        public static string ZahlungBearbeiten {
            get {
                return ResourceManager.GetString("ZahlungBearbeiten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlungsmittel ähnelt.
        /// </summary>
        public static string Zahlungsmittel {
            get {
                return ResourceManager.GetString("Zahlungsmittel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitraum ähnelt.
        /// </summary>
        public static string Zeitraum {
            get {
                return ResourceManager.GetString("Zeitraum", resourceCulture);
            }
        }
    }
}
