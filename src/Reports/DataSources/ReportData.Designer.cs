namespace SelteFen.Reports.DataSources
{
    using System;
    using System.Resources;
    
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie dann ResGen
    // erneut aus (mit der /str-Option) oder erstellen Sie Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ReportData {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ReportData() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelteFen.Reports.DataSources.ReportData", typeof(ReportData).Assembly);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Abteilung ähnelt.
        /// </summary>
        public static string Abteilung {
            get {
                return ResourceManager.GetString("Abteilung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Account ähnelt.
        /// </summary>
        public static string Account {
            get {
                return ResourceManager.GetString("Account", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zusätzliche Informationen ähnelt.
        /// </summary>
        public static string AdditionalInformation {
            get {
                return ResourceManager.GetString("AdditionalInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Land ähnelt.
        /// </summary>
        public static string AdLand {
            get {
                return ResourceManager.GetString("AdLand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adresse ähnelt.
        /// </summary>
        public static string Adresse {
            get {
                return ResourceManager.GetString("Adresse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adresse Komplett ähnelt.
        /// </summary>
        public static string AdresseGesamt {
            get {
                return ResourceManager.GetString("AdresseGesamt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ort ähnelt.
        /// </summary>
        public static string AdrOrt {
            get {
                return ResourceManager.GetString("AdrOrt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Plz ähnelt.
        /// </summary>
        public static string AdrPlz {
            get {
                return ResourceManager.GetString("AdrPlz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Postfach ähnelt.
        /// </summary>
        public static string AdrPostfach {
            get {
                return ResourceManager.GetString("AdrPostfach", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AdrStrasse ähnelt.
        /// </summary>
        public static string AdrStrasse {
            get {
                return ResourceManager.GetString("AdrStrasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AllDay ähnelt.
        /// </summary>
        public static string AllDay {
            get {
                return ResourceManager.GetString("AllDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Amount ähnelt.
        /// </summary>
        public static string Amount {
            get {
                return ResourceManager.GetString("Amount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dateianhang ähnelt.
        /// </summary>
        public static string Anhang {
            get {
                return ResourceManager.GetString("Anhang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anrede ähnelt.
        /// </summary>
        public static string Anrede {
            get {
                return ResourceManager.GetString("Anrede", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AnredeName ähnelt.
        /// </summary>
        public static string AnredeNameTitel {
            get {
                return ResourceManager.GetString("AnredeNameTitel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AnredeTitelName ähnelt.
        /// </summary>
        public static string AnredeTitleName {
            get {
                return ResourceManager.GetString("AnredeTitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anschrift ähnelt.
        /// </summary>
        public static string Anschrift {
            get {
                return ResourceManager.GetString("Anschrift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ansprechpartner ähnelt.
        /// </summary>
        public static string Ansprechpartner {
            get {
                return ResourceManager.GetString("Ansprechpartner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelBrutto ähnelt.
        /// </summary>
        public static string ArtikelBrutto {
            get {
                return ResourceManager.GetString("ArtikelBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelBruttoBetrag ähnelt.
        /// </summary>
        public static string ArtikelBruttoBetrag {
            get {
                return ResourceManager.GetString("ArtikelBruttoBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelMwStBetrag ähnelt.
        /// </summary>
        public static string ArtikelMwStBetrag {
            get {
                return ResourceManager.GetString("ArtikelMwStBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelNetto ähnelt.
        /// </summary>
        public static string ArtikelNetto {
            get {
                return ResourceManager.GetString("ArtikelNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelMwStProzent ähnelt.
        /// </summary>
        public static string ArtikelNettoBetrag {
            get {
                return ResourceManager.GetString("ArtikelNettoBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Artikelnummer ähnelt.
        /// </summary>
        public static string Artikelnummer {
            get {
                return ResourceManager.GetString("Artikelnummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelPositionen ähnelt.
        /// </summary>
        public static string ArtikelPositionen {
            get {
                return ResourceManager.GetString("ArtikelPositionen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelRabatt ähnelt.
        /// </summary>
        public static string ArtikelRabatt {
            get {
                return ResourceManager.GetString("ArtikelRabatt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelRabattBetrag ähnelt.
        /// </summary>
        public static string ArtikelRabattBetrag {
            get {
                return ResourceManager.GetString("ArtikelRabattBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelRabattBetragBrutto ähnelt.
        /// </summary>
        public static string ArtikelRabattBetragBrutto {
            get {
                return ResourceManager.GetString("ArtikelRabattBetragBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelRabattBetragNetto ähnelt.
        /// </summary>
        public static string ArtikelRabattBetragNetto {
            get {
                return ResourceManager.GetString("ArtikelRabattBetragNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelRabattBrutto ähnelt.
        /// </summary>
        public static string ArtikelRabattBrutto {
            get {
                return ResourceManager.GetString("ArtikelRabattBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelRabattNetto ähnelt.
        /// </summary>
        public static string ArtikelRabattNetto {
            get {
                return ResourceManager.GetString("ArtikelRabattNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelRabattProzent ähnelt.
        /// </summary>
        public static string ArtikelRabattProzent {
            get {
                return ResourceManager.GetString("ArtikelRabattProzent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelRabattMwSt ähnelt.
        /// </summary>
        public static string ArtikelRabattUst {
            get {
                return ResourceManager.GetString("ArtikelRabattUst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ArtikelMwSt ähnelt.
        /// </summary>
        public static string ArtikelUst {
            get {
                return ResourceManager.GetString("ArtikelUst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aufmass ähnelt.
        /// </summary>
        public static string Aufmass {
            get {
                return ResourceManager.GetString("Aufmass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aufmaß ähnelt.
        /// </summary>
        public static string Aufmasz {
            get {
                return ResourceManager.GetString("Aufmasz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Barcode ähnelt.
        /// </summary>
        public static string Barcode {
            get {
                return ResourceManager.GetString("Barcode", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die BelegDateiname ähnelt.
        /// </summary>
        public static string BelegDateiname {
            get {
                return ResourceManager.GetString("BelegDateiname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BelegDatum ähnelt.
        /// </summary>
        public static string BelegDatum {
            get {
                return ResourceManager.GetString("BelegDatum", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die BeschreibungRft ähnelt.
        /// </summary>
        public static string BeschreibungRft {
            get {
                return ResourceManager.GetString("BeschreibungRft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Betrag ähnelt.
        /// </summary>
        public static string Betrag {
            get {
                return ResourceManager.GetString("Betrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Betreff ähnelt.
        /// </summary>
        public static string Betreff {
            get {
                return ResourceManager.GetString("Betreff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bezeichnung ähnelt.
        /// </summary>
        public static string Bezeichnung {
            get {
                return ResourceManager.GetString("Bezeichnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BezeichnungNummer ähnelt.
        /// </summary>
        public static string BezeichnungNummer {
            get {
                return ResourceManager.GetString("BezeichnungNummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BIC des Bankkontos ähnelt.
        /// </summary>
        public static string Bic {
            get {
                return ResourceManager.GetString("Bic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bild ähnelt.
        /// </summary>
        public static string Bild {
            get {
                return ResourceManager.GetString("Bild", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Brutto ähnelt.
        /// </summary>
        public static string Brutto {
            get {
                return ResourceManager.GetString("Brutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BruttoBetrag ähnelt.
        /// </summary>
        public static string BruttoBetrag {
            get {
                return ResourceManager.GetString("BruttoBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BruttoForPivot ähnelt.
        /// </summary>
        public static string BruttoForPivot {
            get {
                return ResourceManager.GetString("BruttoForPivot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BruttoGesamt ähnelt.
        /// </summary>
        public static string BruttoGesamt {
            get {
                return ResourceManager.GetString("BruttoGesamt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BruttoGesamtUngerundet ähnelt.
        /// </summary>
        public static string BruttoGesamtUngerundet {
            get {
                return ResourceManager.GetString("BruttoGesamtUngerundet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BruttoPreis ähnelt.
        /// </summary>
        public static string BruttoPreis {
            get {
                return ResourceManager.GetString("BruttoPreis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BruttoPreisUnrabbatiert ähnelt.
        /// </summary>
        public static string BruttoPreisUnrabbatiert {
            get {
                return ResourceManager.GetString("BruttoPreisUnrabbatiert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BruttoRabattiert ähnelt.
        /// </summary>
        public static string BruttoRabattiert {
            get {
                return ResourceManager.GetString("BruttoRabattiert", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Creditor ähnelt.
        /// </summary>
        public static string Creditor {
            get {
                return ResourceManager.GetString("Creditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Currency ähnelt.
        /// </summary>
        public static string Currency {
            get {
                return ResourceManager.GetString("Currency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum ähnelt.
        /// </summary>
        public static string Datum {
            get {
                return ResourceManager.GetString("Datum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum1 ähnelt.
        /// </summary>
        public static string Datum1 {
            get {
                return ResourceManager.GetString("Datum1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum2 ähnelt.
        /// </summary>
        public static string Datum2 {
            get {
                return ResourceManager.GetString("Datum2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum3 ähnelt.
        /// </summary>
        public static string Datum3 {
            get {
                return ResourceManager.GetString("Datum3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Debtor ähnelt.
        /// </summary>
        public static string Debtor {
            get {
                return ResourceManager.GetString("Debtor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deckungsbeitrag ähnelt.
        /// </summary>
        public static string Deckungsbeitrag {
            get {
                return ResourceManager.GetString("Deckungsbeitrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument ähnelt.
        /// </summary>
        public static string Dokument {
            get {
                return ResourceManager.GetString("Dokument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument_ID ähnelt.
        /// </summary>
        public static string Dokument_ID {
            get {
                return ResourceManager.GetString("Dokument_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokumente ähnelt.
        /// </summary>
        public static string Dokumente {
            get {
                return ResourceManager.GetString("Dokumente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DokumentID ähnelt.
        /// </summary>
        public static string DokumentID {
            get {
                return ResourceManager.GetString("DokumentID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DokumentList ähnelt.
        /// </summary>
        public static string DokumentList {
            get {
                return ResourceManager.GetString("DokumentList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DokumentListe ähnelt.
        /// </summary>
        public static string DokumentListe {
            get {
                return ResourceManager.GetString("DokumentListe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DokumentRabattBrutto ähnelt.
        /// </summary>
        public static string DokumentRabattBrutto {
            get {
                return ResourceManager.GetString("DokumentRabattBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DokumentRabattNetto ähnelt.
        /// </summary>
        public static string DokumentRabattNetto {
            get {
                return ResourceManager.GetString("DokumentRabattNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DokumentRabattUst ähnelt.
        /// </summary>
        public static string DokumentRabattUst {
            get {
                return ResourceManager.GetString("DokumentRabattUst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DokumentTyp ähnelt.
        /// </summary>
        public static string DokumentTyp {
            get {
                return ResourceManager.GetString("DokumentTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fällig ähnelt.
        /// </summary>
        public static string DueDate {
            get {
                return ResourceManager.GetString("DueDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Duplikat ähnelt.
        /// </summary>
        public static string DuplikatText {
            get {
                return ResourceManager.GetString("DuplikatText", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Einkaufpreis ähnelt.
        /// </summary>
        public static string Einkaufpreis {
            get {
                return ResourceManager.GetString("Einkaufpreis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einkaufspreis ähnelt.
        /// </summary>
        public static string Einkaufspreis {
            get {
                return ResourceManager.GetString("Einkaufspreis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einzelpreis ähnelt.
        /// </summary>
        public static string Einzelpreis {
            get {
                return ResourceManager.GetString("Einzelpreis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die E-Mail ähnelt.
        /// </summary>
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die E-Mail versandt ähnelt.
        /// </summary>
        public static string EmailVersandt {
            get {
                return ResourceManager.GetString("EmailVersandt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AusweisUSt ähnelt.
        /// </summary>
        public static string ExtraAusweisUSt {
            get {
                return ResourceManager.GetString("ExtraAusweisUSt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extratext ähnelt.
        /// </summary>
        public static string Extratext {
            get {
                return ResourceManager.GetString("Extratext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Faellig ähnelt.
        /// </summary>
        public static string Faellig {
            get {
                return ResourceManager.GetString("Faellig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld1 ähnelt.
        /// </summary>
        public static string Feld1 {
            get {
                return ResourceManager.GetString("Feld1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld2 ähnelt.
        /// </summary>
        public static string Feld2 {
            get {
                return ResourceManager.GetString("Feld2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld3 ähnelt.
        /// </summary>
        public static string Feld3 {
            get {
                return ResourceManager.GetString("Feld3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld4 ähnelt.
        /// </summary>
        public static string Feld4 {
            get {
                return ResourceManager.GetString("Feld4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld5 ähnelt.
        /// </summary>
        public static string Feld5 {
            get {
                return ResourceManager.GetString("Feld5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld6 ähnelt.
        /// </summary>
        public static string Feld6 {
            get {
                return ResourceManager.GetString("Feld6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld7 ähnelt.
        /// </summary>
        public static string Feld7 {
            get {
                return ResourceManager.GetString("Feld7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld8 ähnelt.
        /// </summary>
        public static string Feld8 {
            get {
                return ResourceManager.GetString("Feld8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Firma ähnelt.
        /// </summary>
        public static string Firma {
            get {
                return ResourceManager.GetString("Firma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FirmaName ähnelt.
        /// </summary>
        public static string FirmaName {
            get {
                return ResourceManager.GetString("FirmaName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gedruckt ähnelt.
        /// </summary>
        public static string Gedruckt {
            get {
                return ResourceManager.GetString("Gedruckt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtBetrag ähnelt.
        /// </summary>
        public static string GesamtBetrag {
            get {
                return ResourceManager.GetString("GesamtBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtBetragAlternativ ähnelt.
        /// </summary>
        public static string GesamtBetragAlternativ {
            get {
                return ResourceManager.GetString("GesamtBetragAlternativ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtBruttoBetrag ähnelt.
        /// </summary>
        public static string GesamtBruttoBetrag {
            get {
                return ResourceManager.GetString("GesamtBruttoBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt1Betrag ähnelt.
        /// </summary>
        public static string GesamtMwSt1Betrag {
            get {
                return ResourceManager.GetString("GesamtMwSt1Betrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt1Prozent ähnelt.
        /// </summary>
        public static string GesamtMwSt1Prozent {
            get {
                return ResourceManager.GetString("GesamtMwSt1Prozent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt1Summe ähnelt.
        /// </summary>
        public static string GesamtMwSt1Summe {
            get {
                return ResourceManager.GetString("GesamtMwSt1Summe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt2Betrag ähnelt.
        /// </summary>
        public static string GesamtMwSt2Betrag {
            get {
                return ResourceManager.GetString("GesamtMwSt2Betrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt2Prozent ähnelt.
        /// </summary>
        public static string GesamtMwSt2Prozent {
            get {
                return ResourceManager.GetString("GesamtMwSt2Prozent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt2Summe ähnelt.
        /// </summary>
        public static string GesamtMwSt2Summe {
            get {
                return ResourceManager.GetString("GesamtMwSt2Summe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt3Betrag ähnelt.
        /// </summary>
        public static string GesamtMwSt3Betrag {
            get {
                return ResourceManager.GetString("GesamtMwSt3Betrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt3Prozent ähnelt.
        /// </summary>
        public static string GesamtMwSt3Prozent {
            get {
                return ResourceManager.GetString("GesamtMwSt3Prozent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt3Summe ähnelt.
        /// </summary>
        public static string GesamtMwSt3Summe {
            get {
                return ResourceManager.GetString("GesamtMwSt3Summe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwStBetrag ähnelt.
        /// </summary>
        public static string GesamtMwStBetrag {
            get {
                return ResourceManager.GetString("GesamtMwStBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwStProzent ähnelt.
        /// </summary>
        public static string GesamtMwStProzent {
            get {
                return ResourceManager.GetString("GesamtMwStProzent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwStSumme ähnelt.
        /// </summary>
        public static string GesamtMwStSumme {
            get {
                return ResourceManager.GetString("GesamtMwStSumme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtNettoBetrag ähnelt.
        /// </summary>
        public static string GesamtNettoBetrag {
            get {
                return ResourceManager.GetString("GesamtNettoBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtPreisBrutto ähnelt.
        /// </summary>
        public static string GesamtPreisBrutto {
            get {
                return ResourceManager.GetString("GesamtPreisBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtRabattBetrag ähnelt.
        /// </summary>
        public static string GesamtRabattBetrag {
            get {
                return ResourceManager.GetString("GesamtRabattBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtRabattBetragBrutto ähnelt.
        /// </summary>
        public static string GesamtRabattBetragBrutto {
            get {
                return ResourceManager.GetString("GesamtRabattBetragBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtRabattBetragNetto ähnelt.
        /// </summary>
        public static string GesamtRabattBetragNetto {
            get {
                return ResourceManager.GetString("GesamtRabattBetragNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtRabattProzent ähnelt.
        /// </summary>
        public static string GesamtRabattProzent {
            get {
                return ResourceManager.GetString("GesamtRabattProzent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtSumme ähnelt.
        /// </summary>
        public static string GesamtSumme {
            get {
                return ResourceManager.GetString("GesamtSumme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GesamtMwSt ähnelt.
        /// </summary>
        public static string GesamtUst {
            get {
                return ResourceManager.GetString("GesamtUst", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die GKonto ähnelt.
        /// </summary>
        public static string GKonto {
            get {
                return ResourceManager.GetString("GKonto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GoBGeperrt ähnelt.
        /// </summary>
        public static string GoBGeperrt {
            get {
                return ResourceManager.GetString("GoBGeperrt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gruppe ähnelt.
        /// </summary>
        public static string Gruppe {
            get {
                return ResourceManager.GetString("Gruppe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HatRabatt ähnelt.
        /// </summary>
        public static string HatRabatt {
            get {
                return ResourceManager.GetString("HatRabatt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HatUid ähnelt.
        /// </summary>
        public static string HatUid {
            get {
                return ResourceManager.GetString("HatUid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UID vorhanden und keine Ust ähnelt.
        /// </summary>
        public static string HatUidUndUSt {
            get {
                return ResourceManager.GetString("HatUidUndUSt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HatUSt ähnelt.
        /// </summary>
        public static string HatUSt {
            get {
                return ResourceManager.GetString("HatUSt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlung vorhanden ähnelt.
        /// </summary>
        public static string HatZahlungen {
            get {
                return ResourceManager.GetString("HatZahlungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HatZuoder Abschlag ähnelt.
        /// </summary>
        public static string HatZuOderAbschlag {
            get {
                return ResourceManager.GetString("HatZuOderAbschlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HatZwischenSummen ähnelt.
        /// </summary>
        public static string HatZwischenSummen {
            get {
                return ResourceManager.GetString("HatZwischenSummen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Haupttext ähnelt.
        /// </summary>
        public static string Haupttext {
            get {
                return ResourceManager.GetString("Haupttext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Historie ähnelt.
        /// </summary>
        public static string Historie {
            get {
                return ResourceManager.GetString("Historie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IBAN des Bankkontos ähnelt.
        /// </summary>
        public static string Iban {
            get {
                return ResourceManager.GetString("Iban", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ID ähnelt.
        /// </summary>
        public static string Id {
            get {
                return ResourceManager.GetString("Id", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Index ähnelt.
        /// </summary>
        public static string Index {
            get {
                return ResourceManager.GetString("Index", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IsRecurring ähnelt.
        /// </summary>
        public static string IsRecurring {
            get {
                return ResourceManager.GetString("IsRecurring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IsRed ähnelt.
        /// </summary>
        public static string IsRed {
            get {
                return ResourceManager.GetString("IsRed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstAlternativ ähnelt.
        /// </summary>
        public static string IstAlternativ {
            get {
                return ResourceManager.GetString("IstAlternativ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstBrutto ist ähnelt.
        /// </summary>
        public static string IstBrutto {
            get {
                return ResourceManager.GetString("IstBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Duplikat ist ähnelt.
        /// </summary>
        public static string IstDuplikat {
            get {
                return ResourceManager.GetString("IstDuplikat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstExtraPosition ist ähnelt.
        /// </summary>
        public static string IstExtraPosition {
            get {
                return ResourceManager.GetString("IstExtraPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstFirma ist ähnelt.
        /// </summary>
        public static string IstFirma {
            get {
                return ResourceManager.GetString("IstFirma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstGesperrt ist ähnelt.
        /// </summary>
        public static string IstGesperrt {
            get {
                return ResourceManager.GetString("IstGesperrt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstKopie ist ähnelt.
        /// </summary>
        public static string IstKopie {
            get {
                return ResourceManager.GetString("IstKopie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstLieferant ist ähnelt.
        /// </summary>
        public static string IstLieferant {
            get {
                return ResourceManager.GetString("IstLieferant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstLohn ist ähnelt.
        /// </summary>
        public static string IstLohn {
            get {
                return ResourceManager.GetString("IstLohn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstOffen ist? ähnelt.
        /// </summary>
        public static string IstOffen {
            get {
                return ResourceManager.GetString("IstOffen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstPreisBrutto ist ähnelt.
        /// </summary>
        public static string IstPreisBrutto {
            get {
                return ResourceManager.GetString("IstPreisBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IstPrivat ist ähnelt.
        /// </summary>
        public static string IstPrivat {
            get {
                return ResourceManager.GetString("IstPrivat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IsYellow ähnelt.
        /// </summary>
        public static string IsYellow {
            get {
                return ResourceManager.GetString("IsYellow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Jahr ähnelt.
        /// </summary>
        public static string Jahr {
            get {
                return ResourceManager.GetString("Jahr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kategorie ähnelt.
        /// </summary>
        public static string Kategorie {
            get {
                return ResourceManager.GetString("Kategorie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KategorieIndex ähnelt.
        /// </summary>
        public static string KategorieIndex {
            get {
                return ResourceManager.GetString("KategorieIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Keine Ust ähnelt.
        /// </summary>
        public static string KeineUst {
            get {
                return ResourceManager.GetString("KeineUst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kommentar ähnelt.
        /// </summary>
        public static string Kommentar {
            get {
                return ResourceManager.GetString("Kommentar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kontakt ähnelt.
        /// </summary>
        public static string Kontakt {
            get {
                return ResourceManager.GetString("Kontakt", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Kontoinhaber ähnelt.
        /// </summary>
        public static string Kontoinhaber {
            get {
                return ResourceManager.GetString("Kontoinhaber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kopftext ähnelt.
        /// </summary>
        public static string Kopftext {
            get {
                return ResourceManager.GetString("Kopftext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kuerzel ähnelt.
        /// </summary>
        public static string Kuerzel {
            get {
                return ResourceManager.GetString("Kuerzel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kunde ähnelt.
        /// </summary>
        public static string Kunde {
            get {
                return ResourceManager.GetString("Kunde", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeDatum1 ähnelt.
        /// </summary>
        public static string KundeDatum1 {
            get {
                return ResourceManager.GetString("KundeDatum1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeDatum2 ähnelt.
        /// </summary>
        public static string KundeDatum2 {
            get {
                return ResourceManager.GetString("KundeDatum2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeDatum3 ähnelt.
        /// </summary>
        public static string KundeDatum3 {
            get {
                return ResourceManager.GetString("KundeDatum3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeFeld1 ähnelt.
        /// </summary>
        public static string KundeFeld1 {
            get {
                return ResourceManager.GetString("KundeFeld1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeFeld2 ähnelt.
        /// </summary>
        public static string KundeFeld2 {
            get {
                return ResourceManager.GetString("KundeFeld2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeFeld3 ähnelt.
        /// </summary>
        public static string KundeFeld3 {
            get {
                return ResourceManager.GetString("KundeFeld3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeFeld4 ähnelt.
        /// </summary>
        public static string KundeFeld4 {
            get {
                return ResourceManager.GetString("KundeFeld4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeFeld5 ähnelt.
        /// </summary>
        public static string KundeFeld5 {
            get {
                return ResourceManager.GetString("KundeFeld5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeFeld6 ähnelt.
        /// </summary>
        public static string KundeFeld6 {
            get {
                return ResourceManager.GetString("KundeFeld6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeFeld7 ähnelt.
        /// </summary>
        public static string KundeFeld7 {
            get {
                return ResourceManager.GetString("KundeFeld7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeFeld8 ähnelt.
        /// </summary>
        public static string KundeFeld8 {
            get {
                return ResourceManager.GetString("KundeFeld8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeHistorie ähnelt.
        /// </summary>
        public static string KundeHistorie {
            get {
                return ResourceManager.GetString("KundeHistorie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeHistorieList ähnelt.
        /// </summary>
        public static string KundeHistorieList {
            get {
                return ResourceManager.GetString("KundeHistorieList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kundenakte ähnelt.
        /// </summary>
        public static string KundeMem {
            get {
                return ResourceManager.GetString("KundeMem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundenBezeichnung ähnelt.
        /// </summary>
        public static string KundenBezeichnung {
            get {
                return ResourceManager.GetString("KundenBezeichnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kundennummer ähnelt.
        /// </summary>
        public static string Kundennummer {
            get {
                return ResourceManager.GetString("Kundennummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kundenreferenz ähnelt.
        /// </summary>
        public static string Kundenreferenz {
            get {
                return ResourceManager.GetString("Kundenreferenz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeZahl1 ähnelt.
        /// </summary>
        public static string KundeZahl1 {
            get {
                return ResourceManager.GetString("KundeZahl1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeZahl2 ähnelt.
        /// </summary>
        public static string KundeZahl2 {
            get {
                return ResourceManager.GetString("KundeZahl2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeZahl3 ähnelt.
        /// </summary>
        public static string KundeZahl3 {
            get {
                return ResourceManager.GetString("KundeZahl3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeZahl4 ähnelt.
        /// </summary>
        public static string KundeZahl4 {
            get {
                return ResourceManager.GetString("KundeZahl4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die KundeZahl5 ähnelt.
        /// </summary>
        public static string KundeZahl5 {
            get {
                return ResourceManager.GetString("KundeZahl5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Land ähnelt.
        /// </summary>
        public static string Land {
            get {
                return ResourceManager.GetString("Land", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LastDateChanged ähnelt.
        /// </summary>
        public static string LastDateChanged {
            get {
                return ResourceManager.GetString("LastDateChanged", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die LeistungsdatumBis ähnelt.
        /// </summary>
        public static string LeistungsdatumBis {
            get {
                return ResourceManager.GetString("LeistungsdatumBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Leistungstext ähnelt.
        /// </summary>
        public static string LeistungsdatumText {
            get {
                return ResourceManager.GetString("LeistungsdatumText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LeistungsZeitraumText ähnelt.
        /// </summary>
        public static string LeistungsZeitraumText {
            get {
                return ResourceManager.GetString("LeistungsZeitraumText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiAd ähnelt.
        /// </summary>
        public static string LiAd {
            get {
                return ResourceManager.GetString("LiAd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Orientation ähnelt.
        /// </summary>
        public static string LicenseKey {
            get {
                return ResourceManager.GetString("LicenseKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefAd ähnelt.
        /// </summary>
        public static string LiefAd {
            get {
                return ResourceManager.GetString("LiefAd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Orientation ähnelt.
        /// </summary>
        public static string LiefAdresseGesamt {
            get {
                return ResourceManager.GetString("LiefAdresseGesamt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Lieferantennummer ähnelt.
        /// </summary>
        public static string Lieferantennummer {
            get {
                return ResourceManager.GetString("Lieferantennummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Lieferbedingungen ähnelt.
        /// </summary>
        public static string Lieferbedingungen {
            get {
                return ResourceManager.GetString("Lieferbedingungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefIstAdr ähnelt.
        /// </summary>
        public static string LiefIstAdr {
            get {
                return ResourceManager.GetString("LiefIstAdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefLand ähnelt.
        /// </summary>
        public static string LiefLand {
            get {
                return ResourceManager.GetString("LiefLand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefOrt ähnelt.
        /// </summary>
        public static string LiefOrt {
            get {
                return ResourceManager.GetString("LiefOrt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefPlz ähnelt.
        /// </summary>
        public static string LiefPlz {
            get {
                return ResourceManager.GetString("LiefPlz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefPostfach ähnelt.
        /// </summary>
        public static string LiefPostfach {
            get {
                return ResourceManager.GetString("LiefPostfach", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LiefStrasse ähnelt.
        /// </summary>
        public static string LiefStrasse {
            get {
                return ResourceManager.GetString("LiefStrasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mahnkosten ähnelt.
        /// </summary>
        public static string Mahnkosten {
            get {
                return ResourceManager.GetString("Mahnkosten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mahnstatus ähnelt.
        /// </summary>
        public static string Mahnstatus {
            get {
                return ResourceManager.GetString("Mahnstatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MahnstatusText ähnelt.
        /// </summary>
        public static string MahnstatusText {
            get {
                return ResourceManager.GetString("MahnstatusText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mahnung ähnelt.
        /// </summary>
        public static string Mahnung {
            get {
                return ResourceManager.GetString("Mahnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mahnzinsen ähnelt.
        /// </summary>
        public static string Mahnzinsen {
            get {
                return ResourceManager.GetString("Mahnzinsen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MahnzinsenProzent ähnelt.
        /// </summary>
        public static string MahnzinsenProzent {
            get {
                return ResourceManager.GetString("MahnzinsenProzent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mandant ähnelt.
        /// </summary>
        public static string Mandant {
            get {
                return ResourceManager.GetString("Mandant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge ähnelt.
        /// </summary>
        public static string Menge {
            get {
                return ResourceManager.GetString("Menge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mobil ähnelt.
        /// </summary>
        public static string Mobil {
            get {
                return ResourceManager.GetString("Mobil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Monat ähnelt.
        /// </summary>
        public static string Monat {
            get {
                return ResourceManager.GetString("Monat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MwStBetrag ähnelt.
        /// </summary>
        public static string MwStBetrag {
            get {
                return ResourceManager.GetString("MwStBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MwStProzent ähnelt.
        /// </summary>
        public static string MwStProzent {
            get {
                return ResourceManager.GetString("MwStProzent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nachname ähnelt.
        /// </summary>
        public static string Nachname {
            get {
                return ResourceManager.GetString("Nachname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NameText ähnelt.
        /// </summary>
        public static string NameText {
            get {
                return ResourceManager.GetString("NameText", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die NettoAbschlagBetrag ähnelt.
        /// </summary>
        public static string NettoAbschlagBetrag {
            get {
                return ResourceManager.GetString("NettoAbschlagBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NettoAbschlagBetragCalc ähnelt.
        /// </summary>
        public static string NettoAbschlagBetragCalc {
            get {
                return ResourceManager.GetString("NettoAbschlagBetragCalc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NettoAbschlagText1 ähnelt.
        /// </summary>
        public static string NettoAbschlagText1 {
            get {
                return ResourceManager.GetString("NettoAbschlagText1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NettoGesamt ähnelt.
        /// </summary>
        public static string NettoGesamt {
            get {
                return ResourceManager.GetString("NettoGesamt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NettoGesamtUngerundet ähnelt.
        /// </summary>
        public static string NettoGesamtUngerundet {
            get {
                return ResourceManager.GetString("NettoGesamtUngerundet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NettoPreis ähnelt.
        /// </summary>
        public static string NettoPreis {
            get {
                return ResourceManager.GetString("NettoPreis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NettoPreisUnrabbatiert ähnelt.
        /// </summary>
        public static string NettoPreisUnrabbatiert {
            get {
                return ResourceManager.GetString("NettoPreisUnrabbatiert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NettoUnrabattiert ähnelt.
        /// </summary>
        public static string NettoUnrabattiert {
            get {
                return ResourceManager.GetString("NettoUnrabattiert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nextmahnung ähnelt.
        /// </summary>
        public static string Nextmahnung {
            get {
                return ResourceManager.GetString("Nextmahnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nummer ähnelt.
        /// </summary>
        public static string Nummer {
            get {
                return ResourceManager.GetString("Nummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Offen ähnelt.
        /// </summary>
        public static string Offen {
            get {
                return ResourceManager.GetString("Offen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OffenBetrag ähnelt.
        /// </summary>
        public static string OffenBetrag {
            get {
                return ResourceManager.GetString("OffenBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OffenerBetrag ähnelt.
        /// </summary>
        public static string OffenerBetrag {
            get {
                return ResourceManager.GetString("OffenerBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OffeneSumme ähnelt.
        /// </summary>
        public static string OffeneSumme {
            get {
                return ResourceManager.GetString("OffeneSumme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ort ähnelt.
        /// </summary>
        public static string Ort {
            get {
                return ResourceManager.GetString("Ort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anfangsort ähnelt.
        /// </summary>
        public static string Ort_Location {
            get {
                return ResourceManager.GetString("Ort_Location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PaymentQrCode ähnelt.
        /// </summary>
        public static string PaymentQrCode {
            get {
                return ResourceManager.GetString("PaymentQrCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erstellt ähnelt.
        /// </summary>
        public static string PdfErstellt {
            get {
                return ResourceManager.GetString("PdfErstellt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PersoenlicheAnrede ähnelt.
        /// </summary>
        public static string PersönlicheAnrede {
            get {
                return ResourceManager.GetString("PersönlicheAnrede", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Plz ähnelt.
        /// </summary>
        public static string Plz {
            get {
                return ResourceManager.GetString("Plz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PlzOrt ähnelt.
        /// </summary>
        public static string PlzOrt {
            get {
                return ResourceManager.GetString("PlzOrt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PlzOrtLand ähnelt.
        /// </summary>
        public static string PlzOrtLand {
            get {
                return ResourceManager.GetString("PlzOrtLand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Position ähnelt.
        /// </summary>
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Positionen ähnelt.
        /// </summary>
        public static string Positionen {
            get {
                return ResourceManager.GetString("Positionen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PositionID ähnelt.
        /// </summary>
        public static string PositionID {
            get {
                return ResourceManager.GetString("PositionID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PositionIndex ähnelt.
        /// </summary>
        public static string PositionIndex {
            get {
                return ResourceManager.GetString("PositionIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PositionList ähnelt.
        /// </summary>
        public static string PositionList {
            get {
                return ResourceManager.GetString("PositionList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PositionListAll ähnelt.
        /// </summary>
        public static string PositionListAll {
            get {
                return ResourceManager.GetString("PositionListAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PositonIndex ähnelt.
        /// </summary>
        public static string PositonIndex {
            get {
                return ResourceManager.GetString("PositonIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Postfach ähnelt.
        /// </summary>
        public static string Postfach {
            get {
                return ResourceManager.GetString("Postfach", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Preis ähnelt.
        /// </summary>
        public static string Preis {
            get {
                return ResourceManager.GetString("Preis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Preiseinheit ähnelt.
        /// </summary>
        public static string Preiseinheit {
            get {
                return ResourceManager.GetString("Preiseinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PreisFirma ähnelt.
        /// </summary>
        public static string PreisFirma {
            get {
                return ResourceManager.GetString("PreisFirma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PreisMenge ähnelt.
        /// </summary>
        public static string PreisMenge {
            get {
                return ResourceManager.GetString("PreisMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PreisPrivate ähnelt.
        /// </summary>
        public static string PreisPrivate {
            get {
                return ResourceManager.GetString("PreisPrivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PreisRabattiet ähnelt.
        /// </summary>
        public static string PreisRabattiet {
            get {
                return ResourceManager.GetString("PreisRabattiet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Produkte ähnelt.
        /// </summary>
        public static string Produkte {
            get {
                return ResourceManager.GetString("Produkte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ProduktId ähnelt.
        /// </summary>
        public static string ProduktId {
            get {
                return ResourceManager.GetString("ProduktId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ProduktLieferant ähnelt.
        /// </summary>
        public static string ProduktLieferanteList {
            get {
                return ResourceManager.GetString("ProduktLieferanteList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ProduktMem ähnelt.
        /// </summary>
        public static string ProduktMem {
            get {
                return ResourceManager.GetString("ProduktMem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Projekt ähnelt.
        /// </summary>
        public static string Projekt {
            get {
                return ResourceManager.GetString("Projekt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Prozent ähnelt.
        /// </summary>
        public static string Prozent {
            get {
                return ResourceManager.GetString("Prozent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PaymentInformation ähnelt.
        /// </summary>
        public static string QRBillPaymentPartData {
            get {
                return ResourceManager.GetString("QRBillPaymentPartData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die QRCodeData ähnelt.
        /// </summary>
        public static string QRCodeData {
            get {
                return ResourceManager.GetString("QRCodeData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rabatt ähnelt.
        /// </summary>
        public static string Rabatt {
            get {
                return ResourceManager.GetString("Rabatt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattBetrag ähnelt.
        /// </summary>
        public static string RabattBetrag {
            get {
                return ResourceManager.GetString("RabattBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattBrutto ähnelt.
        /// </summary>
        public static string RabattBrutto {
            get {
                return ResourceManager.GetString("RabattBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattFixBetrag2Brutto ähnelt.
        /// </summary>
        public static string RabattFixBetrag2Brutto {
            get {
                return ResourceManager.GetString("RabattFixBetrag2Brutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattFixBetrag2Netto ähnelt.
        /// </summary>
        public static string RabattFixBetrag2Netto {
            get {
                return ResourceManager.GetString("RabattFixBetrag2Netto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattFixBetrag2Ust ähnelt.
        /// </summary>
        public static string RabattFixBetrag2Ust {
            get {
                return ResourceManager.GetString("RabattFixBetrag2Ust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattFixBetragBrutto ähnelt.
        /// </summary>
        public static string RabattFixBetragBrutto {
            get {
                return ResourceManager.GetString("RabattFixBetragBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattFixBetragNetto ähnelt.
        /// </summary>
        public static string RabattFixBetragNetto {
            get {
                return ResourceManager.GetString("RabattFixBetragNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattFixBetragUst ähnelt.
        /// </summary>
        public static string RabattFixBetragUst {
            get {
                return ResourceManager.GetString("RabattFixBetragUst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattGesamt ähnelt.
        /// </summary>
        public static string RabattGesamt {
            get {
                return ResourceManager.GetString("RabattGesamt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattGesamtUngerundet ähnelt.
        /// </summary>
        public static string RabattGesamUngerundet {
            get {
                return ResourceManager.GetString("RabattGesamUngerundet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattNetto ähnelt.
        /// </summary>
        public static string RabattNetto {
            get {
                return ResourceManager.GetString("RabattNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattProzent ähnelt.
        /// </summary>
        public static string RabattProzent {
            get {
                return ResourceManager.GetString("RabattProzent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattProzentBetrag2Brutto ähnelt.
        /// </summary>
        public static string RabattProzentBetrag2Brutto {
            get {
                return ResourceManager.GetString("RabattProzentBetrag2Brutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattProzentBetrag2Netto ähnelt.
        /// </summary>
        public static string RabattProzentBetrag2Netto {
            get {
                return ResourceManager.GetString("RabattProzentBetrag2Netto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattProzentBetrag2Ust ähnelt.
        /// </summary>
        public static string RabattProzentBetrag2Ust {
            get {
                return ResourceManager.GetString("RabattProzentBetrag2Ust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattProzentBetragBrutto ähnelt.
        /// </summary>
        public static string RabattProzentBetragBrutto {
            get {
                return ResourceManager.GetString("RabattProzentBetragBrutto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattProzentBetragNetto ähnelt.
        /// </summary>
        public static string RabattProzentBetragNetto {
            get {
                return ResourceManager.GetString("RabattProzentBetragNetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattProzentBetragUst ähnelt.
        /// </summary>
        public static string RabattProzentBetragUst {
            get {
                return ResourceManager.GetString("RabattProzentBetragUst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RabattUst ähnelt.
        /// </summary>
        public static string RabattUst {
            get {
                return ResourceManager.GetString("RabattUst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ReAd ähnelt.
        /// </summary>
        public static string ReAd {
            get {
                return ResourceManager.GetString("ReAd", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die RecurrenceInfo ähnelt.
        /// </summary>
        public static string RecurrenceInfo {
            get {
                return ResourceManager.GetString("RecurrenceInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ReferenzNummer für QR-Rechnung ähnelt.
        /// </summary>
        public static string ReferenceNumber {
            get {
                return ResourceManager.GetString("ReferenceNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Referenz ähnelt.
        /// </summary>
        public static string Referenz {
            get {
                return ResourceManager.GetString("Referenz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Registerdatum ähnelt.
        /// </summary>
        public static string Registerdatum {
            get {
                return ResourceManager.GetString("Registerdatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RegKasaenNr ähnelt.
        /// </summary>
        public static string RegKassennummer {
            get {
                return ResourceManager.GetString("RegKassennummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ReminderInfo ähnelt.
        /// </summary>
        public static string ReminderInfo {
            get {
                return ResourceManager.GetString("ReminderInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reporttemplate ähnelt.
        /// </summary>
        public static string Reporttemplate {
            get {
                return ResourceManager.GetString("Reporttemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RtfText ähnelt.
        /// </summary>
        public static string RtfText {
            get {
                return ResourceManager.GetString("RtfText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sachbearbeiter ähnelt.
        /// </summary>
        public static string Sachbearbeiter {
            get {
                return ResourceManager.GetString("Sachbearbeiter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SachbearbeiterText ähnelt.
        /// </summary>
        public static string SachbearbeiterText {
            get {
                return ResourceManager.GetString("SachbearbeiterText", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die SaldoRK ähnelt.
        /// </summary>
        public static string SaldoRK {
            get {
                return ResourceManager.GetString("SaldoRK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schlusstext ähnelt.
        /// </summary>
        public static string Schlusstext {
            get {
                return ResourceManager.GetString("Schlusstext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SortId ähnelt.
        /// </summary>
        public static string SortId {
            get {
                return ResourceManager.GetString("SortId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Status ähnelt.
        /// </summary>
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StatusCode ähnelt.
        /// </summary>
        public static string StatusCode {
            get {
                return ResourceManager.GetString("StatusCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StatusId ähnelt.
        /// </summary>
        public static string StatusId {
            get {
                return ResourceManager.GetString("StatusId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StatusText ähnelt.
        /// </summary>
        public static string StatusText {
            get {
                return ResourceManager.GetString("StatusText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Steuernummer ähnelt.
        /// </summary>
        public static string Steuernummer {
            get {
                return ResourceManager.GetString("Steuernummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stichtag ähnelt.
        /// </summary>
        public static string Stichtag {
            get {
                return ResourceManager.GetString("Stichtag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Strasse ähnelt.
        /// </summary>
        public static string Strasse {
            get {
                return ResourceManager.GetString("Strasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SubKategorie ähnelt.
        /// </summary>
        public static string SubKategorie {
            get {
                return ResourceManager.GetString("SubKategorie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Summen ähnelt.
        /// </summary>
        public static string Summen {
            get {
                return ResourceManager.GetString("Summen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Support ähnelt.
        /// </summary>
        public static string Support {
            get {
                return ResourceManager.GetString("Support", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tag ähnelt.
        /// </summary>
        public static string Tag {
            get {
                return ResourceManager.GetString("Tag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Telefon ähnelt.
        /// </summary>
        public static string Telefon {
            get {
                return ResourceManager.GetString("Telefon", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Titel ähnelt.
        /// </summary>
        public static string Titel {
            get {
                return ResourceManager.GetString("Titel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TitelName ähnelt.
        /// </summary>
        public static string TitelName {
            get {
                return ResourceManager.GetString("TitelName", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Type ähnelt.
        /// </summary>
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TypText ähnelt.
        /// </summary>
        public static string TypText {
            get {
                return ResourceManager.GetString("TypText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TypTextEA ähnelt.
        /// </summary>
        public static string TypTextEA {
            get {
                return ResourceManager.GetString("TypTextEA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Uid ähnelt.
        /// </summary>
        public static string Uid {
            get {
                return ResourceManager.GetString("Uid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UltimateCreditor ähnelt.
        /// </summary>
        public static string UltimateCreditor {
            get {
                return ResourceManager.GetString("UltimateCreditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umsatzsteuerbefreiung ähnelt.
        /// </summary>
        public static string Umsatzsteuerbefreiung {
            get {
                return ResourceManager.GetString("Umsatzsteuerbefreiung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ust ähnelt.
        /// </summary>
        public static string Ust {
            get {
                return ResourceManager.GetString("Ust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStBetrag ähnelt.
        /// </summary>
        public static string USt1Betrag {
            get {
                return ResourceManager.GetString("USt1Betrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStProzent ähnelt.
        /// </summary>
        public static string USt1Prozent {
            get {
                return ResourceManager.GetString("USt1Prozent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStSumme ähnelt.
        /// </summary>
        public static string USt1Summe {
            get {
                return ResourceManager.GetString("USt1Summe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStBetrag ähnelt.
        /// </summary>
        public static string USt2Betrag {
            get {
                return ResourceManager.GetString("USt2Betrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStProzent ähnelt.
        /// </summary>
        public static string USt2Prozent {
            get {
                return ResourceManager.GetString("USt2Prozent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStSumme ähnelt.
        /// </summary>
        public static string USt2Summe {
            get {
                return ResourceManager.GetString("USt2Summe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStBetrag ähnelt.
        /// </summary>
        public static string USt3Betrag {
            get {
                return ResourceManager.GetString("USt3Betrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStProzent ähnelt.
        /// </summary>
        public static string USt3Prozent {
            get {
                return ResourceManager.GetString("USt3Prozent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStSumme ähnelt.
        /// </summary>
        public static string USt3Summe {
            get {
                return ResourceManager.GetString("USt3Summe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStBetrag ähnelt.
        /// </summary>
        public static string UstBetrag {
            get {
                return ResourceManager.GetString("UstBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UstCode ähnelt.
        /// </summary>
        public static string UstCode {
            get {
                return ResourceManager.GetString("UstCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die USt ähnelt.
        /// </summary>
        public static string UstGesamt {
            get {
                return ResourceManager.GetString("UstGesamt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStGesamtUngerundet ähnelt.
        /// </summary>
        public static string UstGesamtUngerundet {
            get {
                return ResourceManager.GetString("UstGesamtUngerundet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die USt ähnelt.
        /// </summary>
        public static string UStItemList {
            get {
                return ResourceManager.GetString("UStItemList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UStListe ähnelt.
        /// </summary>
        public static string UStListe {
            get {
                return ResourceManager.GetString("UStListe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ustprozent ähnelt.
        /// </summary>
        public static string Ustprozent {
            get {
                return ResourceManager.GetString("Ustprozent", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorname ähnelt.
        /// </summary>
        public static string Vorname {
            get {
                return ResourceManager.GetString("Vorname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waehrung ähnelt.
        /// </summary>
        public static string Waehrung {
            get {
                return ResourceManager.GetString("Waehrung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waehrungsymbol ähnelt.
        /// </summary>
        public static string Waehrungsymbol {
            get {
                return ResourceManager.GetString("Waehrungsymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Widerholungen ähnelt.
        /// </summary>
        public static string Widerholungen {
            get {
                return ResourceManager.GetString("Widerholungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wiedervorlage ähnelt.
        /// </summary>
        public static string Wiedervorlagedatum {
            get {
                return ResourceManager.GetString("Wiedervorlagedatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wiedervorlage ähnelt.
        /// </summary>
        public static string Wiedervorlagetext {
            get {
                return ResourceManager.GetString("Wiedervorlagetext", resourceCulture);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl1 ähnelt.
        /// </summary>
        public static string Zahl1 {
            get {
                return ResourceManager.GetString("Zahl1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl2 ähnelt.
        /// </summary>
        public static string Zahl2 {
            get {
                return ResourceManager.GetString("Zahl2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl3 ähnelt.
        /// </summary>
        public static string Zahl3 {
            get {
                return ResourceManager.GetString("Zahl3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl4 ähnelt.
        /// </summary>
        public static string Zahl4 {
            get {
                return ResourceManager.GetString("Zahl4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl5 ähnelt.
        /// </summary>
        public static string Zahl5 {
            get {
                return ResourceManager.GetString("Zahl5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahldatum ähnelt.
        /// </summary>
        public static string Zahldatum {
            get {
                return ResourceManager.GetString("Zahldatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlungen ähnelt.
        /// </summary>
        public static string Zahlungen {
            get {
                return ResourceManager.GetString("Zahlungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlungsbedingungen ähnelt.
        /// </summary>
        public static string Zahlungsbedingungen {
            get {
                return ResourceManager.GetString("Zahlungsbedingungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlungsverzug in Tage ähnelt).
        /// </summary>
        public static string ZahlungsverzugTage {
            get {
                return ResourceManager.GetString("ZahlungsverzugTage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlungsziel ähnelt.
        /// </summary>
        public static string Zahlungsziel {
            get {
                return ResourceManager.GetString("Zahlungsziel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahlungsziel in Tage ähnelt).
        /// </summary>
        public static string ZahlungszielTage {
            get {
                return ResourceManager.GetString("ZahlungszielTage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeiterfassung ähnelt.
        /// </summary>
        public static string Zeiterfassung {
            get {
                return ResourceManager.GetString("Zeiterfassung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZeiterfassungID ähnelt.
        /// </summary>
        public static string ZeiterfassungID {
            get {
                return ResourceManager.GetString("ZeiterfassungID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagBetrag1 ähnelt.
        /// </summary>
        public static string ZuAbschlagBetrag1 {
            get {
                return ResourceManager.GetString("ZuAbschlagBetrag1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagBetrag2 ähnelt.
        /// </summary>
        public static string ZuAbschlagBetrag2 {
            get {
                return ResourceManager.GetString("ZuAbschlagBetrag2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagBetrag3 ähnelt.
        /// </summary>
        public static string ZuAbschlagBetrag3 {
            get {
                return ResourceManager.GetString("ZuAbschlagBetrag3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagBetrag4 ähnelt.
        /// </summary>
        public static string ZuAbschlagBetrag4 {
            get {
                return ResourceManager.GetString("ZuAbschlagBetrag4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagBetrag5 ähnelt.
        /// </summary>
        public static string ZuAbschlagBetrag5 {
            get {
                return ResourceManager.GetString("ZuAbschlagBetrag5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagProzent1 ähnelt.
        /// </summary>
        public static string ZuAbschlagProzent1 {
            get {
                return ResourceManager.GetString("ZuAbschlagProzent1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagProzent2 ähnelt.
        /// </summary>
        public static string ZuAbschlagProzent2 {
            get {
                return ResourceManager.GetString("ZuAbschlagProzent2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagProzent5 ähnelt.
        /// </summary>
        public static string ZuAbschlagProzent5 {
            get {
                return ResourceManager.GetString("ZuAbschlagProzent5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagSummeBetrag ähnelt.
        /// </summary>
        public static string ZuAbschlagSummeBetrag {
            get {
                return ResourceManager.GetString("ZuAbschlagSummeBetrag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagSummeText ähnelt.
        /// </summary>
        public static string ZuAbschlagSummeText {
            get {
                return ResourceManager.GetString("ZuAbschlagSummeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagText1 ähnelt.
        /// </summary>
        public static string ZuAbschlagText1 {
            get {
                return ResourceManager.GetString("ZuAbschlagText1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagText2 ähnelt.
        /// </summary>
        public static string ZuAbschlagText2 {
            get {
                return ResourceManager.GetString("ZuAbschlagText2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagText3 ähnelt.
        /// </summary>
        public static string ZuAbschlagText3 {
            get {
                return ResourceManager.GetString("ZuAbschlagText3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagText4 ähnelt.
        /// </summary>
        public static string ZuAbschlagText4 {
            get {
                return ResourceManager.GetString("ZuAbschlagText4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagText5 ähnelt.
        /// </summary>
        public static string ZuAbschlagText5 {
            get {
                return ResourceManager.GetString("ZuAbschlagText5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagUstBetrag1 ähnelt.
        /// </summary>
        public static string ZuAbschlagUStBetrag1 {
            get {
                return ResourceManager.GetString("ZuAbschlagUStBetrag1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagUstBetrag2 ähnelt.
        /// </summary>
        public static string ZuAbschlagUStBetrag2 {
            get {
                return ResourceManager.GetString("ZuAbschlagUStBetrag2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagUstBetrag3 ähnelt.
        /// </summary>
        public static string ZuAbschlagUStBetrag3 {
            get {
                return ResourceManager.GetString("ZuAbschlagUStBetrag3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZuAbschlagUstBetrag4 ähnelt.
        /// </summary>
        public static string ZuAbschlagUStBetrag4 {
            get {
                return ResourceManager.GetString("ZuAbschlagUStBetrag4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ZusatzDatumText ähnelt.
        /// </summary>
        public static string ZusatzDatumText {
            get {
                return ResourceManager.GetString("ZusatzDatumText", resourceCulture);
            }
        }
    }
}
