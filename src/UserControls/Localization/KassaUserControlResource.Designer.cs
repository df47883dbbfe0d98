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
    public class KassaUserControlResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal KassaUserControlResource() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.UserControls.Localization.KassaUserControlResource", typeof(KassaUserControlResource).Assembly);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Abschließen und drucken ähnelt.
        /// </summary>
        public static string AbschließenUndDrucken {
            get {
                return ResourceManager.GetString("AbschließenUndDrucken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abteilung (Zusatz) ähnelt.
        /// </summary>
        public static string AbteilungZusatz {
            get {
                return ResourceManager.GetString("AbteilungZusatz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adressen ähnelt.
        /// </summary>
        public static string Adressen {
            get {
                return ResourceManager.GetString("Adressen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle Daten ähnelt.
        /// </summary>
        public static string AllData {
            get {
                return ResourceManager.GetString("AllData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle anzeigen ähnelt.
        /// </summary>
        public static string AlleAnzeigen {
            get {
                return ResourceManager.GetString("AlleAnzeigen", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Auswahl ähnelt.
        /// </summary>
        public static string Auswahl {
            get {
                return ResourceManager.GetString("Auswahl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bareinnahme ähnelt.
        /// </summary>
        public static string Bareinnahme {
            get {
                return ResourceManager.GetString("Bareinnahme", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Beleg gemäß Easyfirma-Spezifikation importieren ähnelt.
        /// </summary>
        public static string BelegGemäßEasyFirmaSpezifikationImportieren {
            get {
                return ResourceManager.GetString("BelegGemäßEasyFirmaSpezifikationImportieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Belegnummer ähnelt.
        /// </summary>
        public static string Belegnummer {
            get {
                return ResourceManager.GetString("Belegnummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bericht ähnelt.
        /// </summary>
        public static string Bericht {
            get {
                return ResourceManager.GetString("Bericht", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Berichte ähnelt.
        /// </summary>
        public static string Berichte {
            get {
                return ResourceManager.GetString("Berichte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beschreibung ähnelt.
        /// </summary>
        public static string Beschreibung {
            get {
                return ResourceManager.GetString("Beschreibung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BMF ähnelt.
        /// </summary>
        public static string BMF {
            get {
                return ResourceManager.GetString("BMF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bon0 stornieren ähnelt.
        /// </summary>
        public static string Bon0Stornieren {
            get {
                return ResourceManager.GetString("Bon0Stornieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bon importieren ähnelt.
        /// </summary>
        public static string BonImportieren {
            get {
                return ResourceManager.GetString("BonImportieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Datenerfassungsprotokoll für BMF drucken ähnelt.
        /// </summary>
        public static string DasDatenerfassungsprotokollFürBMFDrucken {
            get {
                return ResourceManager.GetString("DasDatenerfassungsprotokollFürBMFDrucken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Den gewählten Kassenbon &amp;abschließen und drucken ähnelt.
        /// </summary>
        public static string DenGewähltenKassenbonAbschließen {
            get {
                return ResourceManager.GetString("DenGewähltenKassenbonAbschließen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kassen&amp;beleg in eine Rechnung kopieren ähnelt.
        /// </summary>
        public static string DenGewähltenKassenbonInEineRechnungKopieren {
            get {
                return ResourceManager.GetString("DenGewähltenKassenbonInEineRechnungKopieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Den gewählten Kassenbon s&amp;toernieren ähnelt.
        /// </summary>
        public static string DenGewähltenKassenbonStornieren {
            get {
                return ResourceManager.GetString("DenGewähltenKassenbonStornieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Den Kunden zum weiteren bearbeiten in der Kundenverwaltung öffnen? ähnelt.
        /// </summary>
        public static string DenKundenZumWeiterenBearbeiten {
            get {
                return ResourceManager.GetString("DenKundenZumWeiterenBearbeiten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DEP ähnelt.
        /// </summary>
        public static string DEP {
            get {
                return ResourceManager.GetString("DEP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Startbeleg kann nicht storniert werden ähnelt.
        /// </summary>
        public static string DerStartbelegKannNichtStorniertWerden {
            get {
                return ResourceManager.GetString("DerStartbelegKannNichtStorniertWerden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Duplikat im Sinne des UstG ähnelt.
        /// </summary>
        public static string DuplikatImSinneDesUSt {
            get {
                return ResourceManager.GetString("DuplikatImSinneDesUSt", resourceCulture);
            }
        }
        
        public static string EineAusgabeZBTankrechnungBarza {
            get {
                return ResourceManager.GetString("EineAusgabeZBTankrechnungBarza", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einlagebeleg ähnelt.
        /// </summary>
        public static string EineEinlageInDieRegistrierkasseTätigen {
            get {
                return ResourceManager.GetString("EineEinlageInDieRegistrierkasseTätigen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Entnahmebeleg ähnelt.
        /// </summary>
        public static string EineEntnahmeAusDerRegistrierkasseVerbuchen {
            get {
                return ResourceManager.GetString("EineEntnahmeAusDerRegistrierkasseVerbuchen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einen neuen Kassenbeleg erstellen ähnelt.
        /// </summary>
        public static string EinenNeuenKassenbonErstellen {
            get {
                return ResourceManager.GetString("EinenNeuenKassenbonErstellen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einheit ähnelt.
        /// </summary>
        public static string Einheit {
            get {
                return ResourceManager.GetString("Einheit", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Einlagen/Entnahmen-Belege können nicht storniert werden. ähnelt.
        /// </summary>
        public static string EinlagEntnaAusgabenNichtStoriert {
            get {
                return ResourceManager.GetString("EinlagEntnaAusgabenNichtStoriert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einlagen und Entnahmen können nicht kopiert werden! ähnelt.
        /// </summary>
        public static string EinlagenUndEntnahmenKönnenNichtKopiert {
            get {
                return ResourceManager.GetString("EinlagenUndEntnahmenKönnenNichtKopiert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ElktrKasse ähnelt.
        /// </summary>
        public static string ElktrKasse {
            get {
                return ResourceManager.GetString("ElktrKasse", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die &amp;Exportieren ähnelt.
        /// </summary>
        public static string ExportBMF {
            get {
                return ResourceManager.GetString("ExportBMF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Export erfolgreich ähnelt.
        /// </summary>
        public static string ExportWarErfolgreich {
            get {
                return ResourceManager.GetString("ExportWarErfolgreich", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gedruckt am ähnelt.
        /// </summary>
        public static string GedrucktAm {
            get {
                return ResourceManager.GetString("GedrucktAm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die German RK-Export ähnelt.
        /// </summary>
        public static string GermanRKExport {
            get {
                return ResourceManager.GetString("GermanRKExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die in Rechnung kopiert ähnelt.
        /// </summary>
        public static string InRechnungKopiert {
            get {
                return ResourceManager.GetString("InRechnungKopiert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kassenname ähnelt.
        /// </summary>
        public static string KassenName {
            get {
                return ResourceManager.GetString("KassenName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kopieren nicht möglich ähnelt.
        /// </summary>
        public static string KeinKopierenMöglich {
            get {
                return ResourceManager.GetString("KeinKopierenMöglich", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Storno nicht möglich ähnelt.
        /// </summary>
        public static string KeinStornoMöglich {
            get {
                return ResourceManager.GetString("KeinStornoMöglich", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Klassik ähnelt.
        /// </summary>
        public static string Klassik {
            get {
                return ResourceManager.GetString("Klassik", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kundendaten ähnelt.
        /// </summary>
        public static string Kundendaten {
            get {
                return ResourceManager.GetString("Kundendaten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kunden &amp;öffnen ähnelt.
        /// </summary>
        public static string KundenÖffnen {
            get {
                return ResourceManager.GetString("KundenÖffnen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &amp;Kundensuche ähnelt.
        /// </summary>
        public static string KundenSuche {
            get {
                return ResourceManager.GetString("KundenSuche", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kunden überschreiben ähnelt.
        /// </summary>
        public static string KundenÜberschreiben {
            get {
                return ResourceManager.GetString("KundenÜberschreiben", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Löscht die Suche und alle Kunden werden angezeigt) ähnelt.
        /// </summary>
        public static string LöschtDieSucheUndAlleKundenWerdenAngezeigt {
            get {
                return ResourceManager.GetString("LöschtDieSucheUndAlleKundenWerdenAngezeigt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge &amp; Preise ähnelt.
        /// </summary>
        public static string MengeUndPreise {
            get {
                return ResourceManager.GetString("MengeUndPreise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Möchten Sie den Ordner der komprimierten Datei öffnen? ähnelt.
        /// </summary>
        public static string MöchtenSieDenOrdnerDerKomprimiertenDateiÖffnen {
            get {
                return ResourceManager.GetString("MöchtenSieDenOrdnerDerKomprimiertenDateiÖffnen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nur Verbuchte Kassenbelege in eine Rechnung kopieren ähnelt.
        /// </summary>
        public static string NurVerbucOderStorniBonsInEineRechnungKopi {
            get {
                return ResourceManager.GetString("NurVerbucOderStorniBonsInEineRechnungKopi", resourceCulture);
            }
        }
        
        public static string Produkte {
            get {
                return ResourceManager.GetString("Produkte", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rechnung ähnelt.
        /// </summary>
        public static string Rechnung {
            get {
                return ResourceManager.GetString("Rechnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Registerkasse  Hauptdaten  Registrieren ähnelt.
        /// </summary>
        public static string RegisterkasseHauptdatenRegistrieren {
            get {
                return ResourceManager.GetString("RegisterkasseHauptdatenRegistrieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RKSV Cryptical ähnelt.
        /// </summary>
        public static string RKSVCryptical {
            get {
                return ResourceManager.GetString("RKSVCryptical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RKSV-Cryptical-Container exportieren ähnelt.
        /// </summary>
        public static string RKSVCrypticalContainerExportieren {
            get {
                return ResourceManager.GetString("RKSVCrypticalContainerExportieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RKSV-Datenerfassungsprotokoll exportieren ähnelt.
        /// </summary>
        public static string RKSVDatenerfassungsprotokollExportieren {
            get {
                return ResourceManager.GetString("RKSVDatenerfassungsprotokollExportieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RKSV DEP ähnelt.
        /// </summary>
        public static string RKSVDEP {
            get {
                return ResourceManager.GetString("RKSVDEP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sind Sie sicher, den bestehenden Kunden zu überschreiben? ähnelt.
        /// </summary>
        public static string SindSieSicherDenBestehendenKundenZuÜberschreiben {
            get {
                return ResourceManager.GetString("SindSieSicherDenBestehendenKundenZuÜberschreiben", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Startbeleg ähnelt.
        /// </summary>
        public static string Startbeleg {
            get {
                return ResourceManager.GetString("Startbeleg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Storno ähnelt.
        /// </summary>
        public static string Storno {
            get {
                return ResourceManager.GetString("Storno", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Storno Ausgabe ähnelt.
        /// </summary>
        public static string StornoAusgabe {
            get {
                return ResourceManager.GetString("StornoAusgabe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stornobeleg ähnelt.
        /// </summary>
        public static string Stornobeleg {
            get {
                return ResourceManager.GetString("Stornobeleg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Storno von ähnelt.
        /// </summary>
        public static string StornoVon {
            get {
                return ResourceManager.GetString("StornoVon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Storno von Ausgabe ähnelt.
        /// </summary>
        public static string StornoVonAusgabe {
            get {
                return ResourceManager.GetString("StornoVonAusgabe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Storno von Bon ähnelt.
        /// </summary>
        public static string StornoVonBon {
            get {
                return ResourceManager.GetString("StornoVonBon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TESTModus dieses Registrierkassenmoduls ähnelt.
        /// </summary>
        public static string TESTModusDiesesRegistrierkassenmodul {
            get {
                return ResourceManager.GetString("TESTModusDiesesRegistrierkassenmodul", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Touch ähnelt.
        /// </summary>
        public static string Touch {
            get {
                return ResourceManager.GetString("Touch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umsatzzähler #CPU ähnelt.
        /// </summary>
        public static string Umsatzzähler {
            get {
                return ResourceManager.GetString("Umsatzzähler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umsatzzähler #PTR_ID ähnelt.
        /// </summary>
        public static string Umsatzzähler2 {
            get {
                return ResourceManager.GetString("Umsatzzähler2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlart ähnelt.
        /// </summary>
        public static string Zahlart {
            get {
                return ResourceManager.GetString("Zahlart", resourceCulture);
            }
        }
    }
}
