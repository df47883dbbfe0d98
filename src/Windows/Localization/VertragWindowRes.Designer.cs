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
    public class VertragWindowRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal VertragWindowRes() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.Windows.Localization.VertragWindowRes", typeof(VertragWindowRes).Assembly);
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
        ///   Übersetzt Aktiv.
        /// </summary>
        public static string Aktiv {
            get {
                return ResourceManager.GetString("Aktiv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Aktualisert ausgewählten Verträge die Produktpreise.
        /// </summary>
        public static string AktualisertAusgewähltenVerträgeDieProduktpreise {
            get {
                return ResourceManager.GetString("AktualisertAusgewähltenVerträgeDieProduktpreise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Alter Preis.
        /// </summary>
        public static string AlterPreis {
            get {
                return ResourceManager.GetString("AlterPreis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Angebote.
        /// </summary>
        public static string Angebote {
            get {
                return ResourceManager.GetString("Angebote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Angebot(e) erstellt.
        /// </summary>
        public static string AngebotEErstellt {
            get {
                return ResourceManager.GetString("AngebotEErstellt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Angebot(e) wurden erfolgreich erstellt. Wollen Sie zur Angebote öffnen?.
        /// </summary>
        public static string AngebotEWurdeNErfolgreichErstellt {
            get {
                return ResourceManager.GetString("AngebotEWurdeNErfolgreichErstellt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Artikel.
        /// </summary>
        public static string Artikel {
            get {
                return ResourceManager.GetString("Artikel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Ausge Verträgen die Position verrechnen.
        /// </summary>
        public static string AusgeVerträgenDiePositionVerr {
            get {
                return ResourceManager.GetString("AusgeVerträgenDiePositionVerr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Automatisch.
        /// </summary>
        public static string Automatisch {
            get {
                return ResourceManager.GetString("Automatisch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Bearbeiten.
        /// </summary>
        public static string Bearbeiten {
            get {
                return ResourceManager.GetString("Bearbeiten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Beendet.
        /// </summary>
        public static string Beendet {
            get {
                return ResourceManager.GetString("Beendet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Beschreibung Position ist ein Pflichfeld.
        /// </summary>
        public static string BeschreibungPosition {
            get {
                return ResourceManager.GetString("BeschreibungPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Bis.
        /// </summary>
        public static string Bis {
            get {
                return ResourceManager.GetString("Bis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Buchen.
        /// </summary>
        public static string Buchen {
            get {
                return ResourceManager.GetString("Buchen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Damit erzeugen Sie den Vertragsnamen gemäß der im Programm hinterlegten Nummerierung [Typ][Jahr][Laufende Nummer]
        /// Dabei wird für das Jahr das Jahr aus dem Vertragsbeginn verwendet und die Laufnummer wird für alle Verträge innerhalb eines Jahres unabhängig vom Typ (e.g., V, A, R) fortgezählt..
        /// </summary>
        public static string DamitErzeugenSieDenVertragsnamenGemäß {
            get {
                return ResourceManager.GetString("DamitErzeugenSieDenVertragsnamenGemäß", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Datum.
        /// </summary>
        public static string Datum {
            get {
                return ResourceManager.GetString("Datum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Den gewählten Kunde bearbeiten.
        /// </summary>
        public static string DenGewähltenKundeBearbeiten {
            get {
                return ResourceManager.GetString("DenGewähltenKundeBearbeiten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Den gewählten Vertrag bearbeiten.
        /// </summary>
        public static string DenGewähltenVertragBearbeiten {
            get {
                return ResourceManager.GetString("DenGewähltenVertragBearbeiten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Der Vertrag wurde bis zu diesem Datum abgerechnet. Jemand anderes hat in der Zwischenzeit bereits was verrechnet!.
        /// </summary>
        public static string DerVertragWurdeBisZuDiesemDatumAbgerechnet {
            get {
                return ResourceManager.GetString("DerVertragWurdeBisZuDiesemDatumAbgerechnet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Die ausgewählten Position werden gelöscht?.
        /// </summary>
        public static string DieAusgewähltenPositionWerdenGelöscht {
            get {
                return ResourceManager.GetString("DieAusgewähltenPositionWerdenGelöscht", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Die gewählten Verträge löschen?.
        /// </summary>
        public static string DieGewähltenVerträgeLöschen {
            get {
                return ResourceManager.GetString("DieGewähltenVerträgeLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Einen neuen Vertrag erstellen.
        /// </summary>
        public static string EinenNeuenVertragErstellen {
            get {
                return ResourceManager.GetString("EinenNeuenVertragErstellen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Endfällig.
        /// </summary>
        public static string Endfällig {
            get {
                return ResourceManager.GetString("Endfällig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Es sind keine Position zum Angebot erstellen vorhanden. Fügen Sie weitere Vertragspositionen hinzu.
        /// </summary>
        public static string EsSindKeinePositionZumAngebotErstellenVorhanden {
            get {
                return ResourceManager.GetString("EsSindKeinePositionZumAngebotErstellenVorhanden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Generieren.
        /// </summary>
        public static string Generieren {
            get {
                return ResourceManager.GetString("Generieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Individuell.
        /// </summary>
        public static string Individuell {
            get {
                return ResourceManager.GetString("Individuell", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Kalkulieren.
        /// </summary>
        public static string Kalkulieren {
            get {
                return ResourceManager.GetString("Kalkulieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Keine Position.
        /// </summary>
        public static string KeinePosition {
            get {
                return ResourceManager.GetString("KeinePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Kunden suchen.
        /// </summary>
        public static string KundenSuchen {
            get {
                return ResourceManager.GetString("KundenSuchen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Leistungszeitraum.
        /// </summary>
        public static string Leistungszeitraum {
            get {
                return ResourceManager.GetString("Leistungszeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Name.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Namen.
        /// </summary>
        public static string Namen {
            get {
                return ResourceManager.GetString("Namen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Neue Position.
        /// </summary>
        public static string NeuePosition {
            get {
                return ResourceManager.GetString("NeuePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Neuer Preis.
        /// </summary>
        public static string NeuerPreis {
            get {
                return ResourceManager.GetString("NeuerPreis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Nummer.
        /// </summary>
        public static string Nummer {
            get {
                return ResourceManager.GetString("Nummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Objektkennung.
        /// </summary>
        public static string Objektkennung {
            get {
                return ResourceManager.GetString("Objektkennung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Peise anpassen.
        /// </summary>
        public static string PeiseAnpassen {
            get {
                return ResourceManager.GetString("PeiseAnpassen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Position.
        /// </summary>
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Position löschen.
        /// </summary>
        public static string PositionLöschen {
            get {
                return ResourceManager.GetString("PositionLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Position zum Vertrag hinzufügen.
        /// </summary>
        public static string PositionZumVertragHinzufügen {
            get {
                return ResourceManager.GetString("PositionZumVertragHinzufügen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Produktauswahl.
        /// </summary>
        public static string ProduktAuswahl {
            get {
                return ResourceManager.GetString("ProduktAuswahl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Produkte suchen.
        /// </summary>
        public static string ProduktSuche {
            get {
                return ResourceManager.GetString("ProduktSuche", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Rechnungen.
        /// </summary>
        public static string Rechnungen {
            get {
                return ResourceManager.GetString("Rechnungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Rechnung(en) erstellt.
        /// </summary>
        public static string RechnungEnErstellt {
            get {
                return ResourceManager.GetString("RechnungEnErstellt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Rechnung(en) wurde(n) erfolgreich erstellt. Wollen Sie zur Rechnungen öffnen?.
        /// </summary>
        public static string RechnungEnWurdeNErfolgreichErstellt {
            get {
                return ResourceManager.GetString("RechnungEnWurdeNErfolgreichErstellt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Sie haben dem Vertrag kein Kunde zugeordnet. Bitte fügen Sie den Kunden hinzu..
        /// </summary>
        public static string SieHabenDemVertragKeinenKundeZugeordnet {
            get {
                return ResourceManager.GetString("SieHabenDemVertragKeinenKundeZugeordnet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Sie haben dem Vertrag kein Produkt zugeordnet. Bitte fügen Sie das Produkt hinzu..
        /// </summary>
        public static string SieHabenDemVertragKeinProduktZugeordnet {
            get {
                return ResourceManager.GetString("SieHabenDemVertragKeinProduktZugeordnet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Sie können die Liste unter Einstellungen &gt; Punkt 10 bearbeiten.
        /// </summary>
        public static string SieKönnenDieListeUnterEinstellungenPunkt10Bearbeiten {
            get {
                return ResourceManager.GetString("SieKönnenDieListeUnterEinstellungenPunkt10Bearbeiten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Sind Sie sicher, dass Sie die Position &quot;{0}&quot; löschen wollen?.
        /// </summary>
        public static string SindSieSicher0ZuLöschen {
            get {
                return ResourceManager.GetString("SindSieSicher0ZuLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Sind Sie sicher, dass Sie die gewählten Position löschen wollen?.
        /// </summary>
        public static string SindSieSicherDieGewähltenPositionZuLöschen {
            get {
                return ResourceManager.GetString("SindSieSicherDieGewähltenPositionZuLöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Sollen folgende Vertragspreise angepasst werden?.
        /// </summary>
        public static string SollenFolgendeVertragspreiseAngepasstWerden {
            get {
                return ResourceManager.GetString("SollenFolgendeVertragspreiseAngepasstWerden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Status.
        /// </summary>
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Storniert.
        /// </summary>
        public static string Storniert {
            get {
                return ResourceManager.GetString("Storniert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Update Preise.
        /// </summary>
        public static string UpdatePreise {
            get {
                return ResourceManager.GetString("UpdatePreise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Verlängerung.
        /// </summary>
        public static string Verlängerung {
            get {
                return ResourceManager.GetString("Verlängerung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Verrechnen.
        /// </summary>
        public static string Verrechnen {
            get {
                return ResourceManager.GetString("Verrechnen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Verrechnet bis.
        /// </summary>
        public static string VerrechnetBis {
            get {
                return ResourceManager.GetString("VerrechnetBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Verrechnung.
        /// </summary>
        public static string Verrechnung {
            get {
                return ResourceManager.GetString("Verrechnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Verrechnung Leistungszeitraum.
        /// </summary>
        public static string VerrechnungLeistungszeitraum {
            get {
                return ResourceManager.GetString("VerrechnungLeistungszeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Verrechnungsoptionen.
        /// </summary>
        public static string VerrechnungTooltip {
            get {
                return ResourceManager.GetString("VerrechnungTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Vertragsbeschreibung.
        /// </summary>
        public static string VertragBeschreibung {
            get {
                return ResourceManager.GetString("VertragBeschreibung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Verträge Löschen.
        /// </summary>
        public static string VerträgeELöschen {
            get {
                return ResourceManager.GetString("VerträgeELöschen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Vertrag mit Speichern beenden.
        /// </summary>
        public static string VertragMitSpeichernBeenden {
            get {
                return ResourceManager.GetString("VertragMitSpeichernBeenden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Vertrag ohne Speichern beenden.
        /// </summary>
        public static string VertragOhneSpeichernBeenden {
            get {
                return ResourceManager.GetString("VertragOhneSpeichernBeenden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Vertragsbeginn.
        /// </summary>
        public static string Vertragsbeginn {
            get {
                return ResourceManager.GetString("Vertragsbeginn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Vertragsende.
        /// </summary>
        public static string Vertragsende {
            get {
                return ResourceManager.GetString("Vertragsende", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Ihr Vertrag enthält noch nicht alle nötigen Eingaben um gesichert zu werden.
        /// 
        ///Bitte prüfen Sie den Vertragsstart und Ende, ob Kunden und Produkte Ihrem Vertrag zugeordnet wurden!.
        /// </summary>
        public static string VertragUnvollständig {
            get {
                return ResourceManager.GetString("VertragUnvollständig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Von.
        /// </summary>
        public static string Von {
            get {
                return ResourceManager.GetString("Von", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Wollen Sie den Vertrag trotzdem speichern?.
        /// </summary>
        public static string WollenSieDenVertragTrotzdemSpeichern {
            get {
                return ResourceManager.GetString("WollenSieDenVertragTrotzdemSpeichern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Wollen Sie zur Angebote öffnen?.
        /// </summary>
        public static string WollenSieZurAngebotEÖffnen {
            get {
                return ResourceManager.GetString("WollenSieZurAngebotEÖffnen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übersetzt Wollen Sie zur Rechnungen öffnen?.
        /// </summary>
        public static string WollenSieZurRechnungEnÖffnen {
            get {
                return ResourceManager.GetString("WollenSieZurRechnungEnÖffnen", resourceCulture);
            }
        }
    }
}
