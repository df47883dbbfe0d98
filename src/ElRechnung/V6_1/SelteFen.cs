namespace SelteFen.ElRechnung.V6_1 {
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ebinterface.at/schema/6p1/")]
    [System.Xml.Serialization.XmlRootAttribute("DocumentType", Namespace="http://www.ebinterface.at/schema/6p1/", IsNullable=false)]
    public enum DocumentTypeType {
        
        CreditMemo,
        
        FinalSettlement,
        
        Invoice,
        
        InvoiceForAdvancePayment,
        
        InvoiceForPartialDelivery,
        
        SelfBilling,
        
        SubsequentCredit,
        
        SubsequentDebit,
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ebinterface.at/schema/6p1/", IncludeInSchema=false)]
    public enum ItemsChoiceType {
        
        OtherVATableTaxListLineItem,
        
        ReductionListLineItem,
        
        SurchargeListLineItem,
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ebinterface.at/schema/6p1/", IncludeInSchema=false)]
    public enum ItemsChoiceType1 {
        
        OtherVATableTax,
        
        Reduction,
        
        Surcharge,
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ebinterface.at/schema/6p1/")]
    [System.Xml.Serialization.XmlRootAttribute("Type", Namespace="http://www.ebinterface.at/schema/6p1/", IsNullable=false)]
    public enum SEPADirectDebitTypeType {
        
        B2C,
        
        B2B,
    }
}

namespace SelteFen.Import {
    /// <summary>Wizard-Ergebnis</summary>
    public enum WizardExportTarget {
        /// <summary>Importieren für Kunden</summary>
        Kunden,
        /// <summary>Import für Produkte</summary>
        Produkte,
        /// <summary>Import für Dokumente</summary>
        Dokumente,
        /// <summary>Export für BMD</summary>
        BMDExport,
        /// <summary>Export für Mesonic</summary>
        MesonicExport,
        /// <summary>Export für BMD NTCS</summary>
        BMDExportNTCS
    }
    
    
    /// <summary>Wizard-Ergebnis</summary>
    public enum WizardImportSource {
        /// <summary>Datenquelle CSV</summary>
        Csv,
        /// <summary>Datenquelle Excel</summary>
        Excel,
        /// <summary>Datenquelle Datanorm</summary>
        Datanorm
    }

    /// <summary>Wizard-Ergebnis</summary>
    public enum WizardResult {
        /// <summary>wizard normally succeeded</summary>
        Finished,
        /// <summary>wizard was canceled by the user</summary>
        Canceled,
        /// <summary>an error occurred</summary>
        Error
    }

    /// <summary>Methode zum Behandeln des Wizard-Returning-Events.</summary>
    /// <param name="sender">Die Quelle des Events</param>
    /// <param name="e">die Event-Argumente</param>
    public delegate void WizardReturnEventHandler(object sender, System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs> e);
}
namespace SelteFen.Konfig {
    using System;
    using System.Collections.Generic;

    /// <summary>Anlagen-Typ Descriptor</summary>
    public enum AnlagenTyp {
        /// <summary>Lineare AfA über die gewünschte Anzahl an Monaten</summary>
        LineareAfA = 0
    }

    /// <summary>Anhang-Typ Descriptor, gespeichert in Anhang.Typ</summary>
    public enum AnhangTyp {
        /// <summary>In der Datenbank gespeicherter Anhang eines Belegs</summary>
        DB = 0,
        /// <summary>Vorlage</summary>
        Vorlage = 1,
        /// <summary>Anhang einer Buchung</summary>
        Buchung = 2,
        /// <summary>Anhang eines Belegs, wie DB</summary>
        Dokument = DB,
        /// <summary>Anhang eines Kunden</summary>
        Kunde = 3,
        /// <summary>Anhang eines Produkts</summary>
        Produkt = 4,
        /// <summary>Beleg-Datei aus einem Ordner</summary>
        FileInFolder = 5,
        /// <summary>Informationen</summary>
        Informationen = 6
    }

    /// <summary>Buchungtyp Descriptor</summary>
    public enum BuchungTyp {
        /// <summary>Zahlung von normalen Belegen/Rechnungen aus der BelegAdresse Liste</summary>
        Zahlung = 0,
        /// <summary>Zahlung von SkontoFehlt aus der SkontoFehltAdresse Liste</summary>
        Skonto = 1, 
        /// <summary>Banküberweisungsgebühr</summary>
        Gebühr = 2, 
        /// <summary>Ausgabe (Manuelle Buchung)</summary>
        Ausgabe = 3, 
        /// <summary>Buchung (aus der Buchungsliste)</summary>
        Buchung = 4,
        /// <summary>Einnahme (Manuelle Buchung)</summary>
        Einnahme = 5,
        /// <summary>Neuer Ausgabe-Modus</summary>
        AusgabeNeu = 6,
        /// <summary>Einlage</summary>
        Einlage = 7,
        /// <summary>Entnahme</summary>
        Entnahme = 8,
        /// <summary>Neugründung</summary>
        Eröffnung = 9,
        /// <summary>Offene Forderungen</summary>
        OffeneForderung = 10,
        /// <summary>Sonstige Einnahme</summary>
        SonstigeEinnahme = 11,
        /// <summary>Zahlung aus dem Beleg/Gutschrift aus der BelegAdresse Liste</summary>
        ZahlungGutschrift = 12,
        /// <summary>Registrierkassabuchung für Betriebsnotwendiges Kapital</summary>
        Bareinnahme = 13,
        /// <summary>Entnahmebuchung aus der Kassabuchung auf Bank</summary>
        EntnahmeRegKasse = 14,
        /// <summary>Einlagebuchung aus der Kassabuchung auf Bank</summary>
        EinlageRegKasse = 15,
        /// <summary>Buchungsvorschlag aus einer RegKasse Datei importieren</summary>
        AusgabeRegKasse = 16,
        /// <summary>Buchungsvorschlag aus einer RegKasse Stornierungs Datei importieren</summary>
        AusgabeRegStorno = 17,
        /// <summary>ERechnung Ausgabebuchung</summary>
        ErechnungAusgabe = 18,
        /// <summary>ERechnung Einnahmebuchung</summary>
        ErechnungEinnahme = 19,
        /// <summary>Fahrzeugkosten</summary>
        Fahrzeug = 20,
        /// <summary>Rechnungszukauf</summary>
        Rechnungszukauf = 21,
        /// <summary>Handkasse</summary>
        Handkasse = 22,
        /// <summary>Abschreibung</summary>
        Abschreibung = 23,
        /// <summary>Privat</summary>
        Privat = 24,
        /// <summary>Mahnung</summary>
        Mahnung = 25,
        /// <summary>Umbuchung</summary>
        Umbuchung = 26,
        /// <summary>Übernahme</summary>
        Uebernahme = 27,
        /// <summary>Zahlungserinnerung</summary>
        Zahlungserinnerung = 28,
        /// <summary>Urlaubsantrag</summary>
        Urlaubsantrag = 29,
        /// <summary>Gutschrift auf der Ausgabenseite</summary>
        GutschriftAusgabe = 40,
        /// <summary>Anlage buchen (Ware)</summary>
        AnlageBuchenWare = 41,
        /// <summary>Neue Anlage buchen (Verschiedenes)</summary>
        NewAnlageBuchenVersch = 42,
        /// <summary>Anlage buchen (Verschiedenes)</summary>
        AnlageBuchenVersch = 43,
        /// <summary>Reisekosten mit USt</summary>
        ReisekostenUst = 44,
        /// <summary>Reisekosten mit USt (Fremdwährung)</summary>
        ReisekostenUstFefu = 45,
        /// <summary>Anlage buchen (netto)</summary>
        AnlageBuchenNetto = 46,
        /// <summary>Ausgabe neu (Einnahme)</summary>
        AusgabeNeuEinnahme = 47,
        /// <summary>Ausgabe Restbetrag netto</summary>
        AusgabeRestNetto = 48,
        /// <summary>Anlage buchen (Ware, Einnahme)</summary>
        AnlageBuchenWareEinnahme = 49,
        /// <summary>ausgehende Gutschrift</summary>
        GutschriftAusgang = 50,
        /// <summary>Ausgabe neu (Ausgabe)</summary>
        AusgabeNeuAusgabe = 51,
        /// <summary>Ausgabe neu aus E-Rechnung (Einnahme)</summary>
        AusgabeNeuAusgabeEinnahme = 52,
        /// <summary>Ausgabe neu aus E-Rechnung (Ausgabe)</summary>
        AusgabeNeuAusgabeAusgabe = 53,
        /// <summary>Storno einer Ausgabe</summary>
        AusgabeStorno = 54,
        /// <summary>Gutschrift, wie ZahlungGutschrift</summary>
        Gutschrift = ZahlungGutschrift,
        /// <summary>Forderung, wie OffeneForderung</summary>
        Forderung = OffeneForderung,
        /// <summary>Sonstige Einnahme, wie SonstigeEinnahme</summary>
        SonstEinnahme = SonstigeEinnahme,
        /// <summary>Entnahme aus der Registrierkasse, wie EntnahmeRegKasse</summary>
        EntnahmeRegistrierkasse = EntnahmeRegKasse,
        /// <summary>Einlage in die Registrierkasse, wie EinlageRegKasse</summary>
        EinlageRegistrierkasse = EinlageRegKasse,
        /// <summary>Eröffnungsbuchung, wie Eröffnung</summary>
        Eröffnungsbuchung = Eröffnung
    }
    
    /// <summary>Farben für die Benutzeroberfläche</summary>
    public enum ColorTyp {
        /// <summary>Setzt den ComboxBox Hintergrund auf hellblau</summary>
        LightBlue = 1,
        /// <summary>Setzt die ComboBox Hintergrundfarbe auf mediumpurple</summary>
        MediumPurple = 2,
        /// <summary>Setzt die ComboBox Hintergrundfarbe auf orange</summary>
        Orange = 3,
        /// <summary>Setzt die ComboBox Hintergrundfarbe auf IndianRed</summary>
        IndianRed = 4,
        /// <summary>Setzt die ComboBox Hintergrundfarbe auf BurlyWood</summary>
        BurlyWood = 5,
        /// <summary>Setzt die ComboBox Hintergrundfarbe auf LightGreen</summary>
        LightGreen = 6
    }
    
    /// <summary>Dokumenten-Status Descriptor</summary>
    public enum DokumentStatus {
        /// <summary>Beleg Status "Offen"</summary>
        Offen = 1,
        /// <summary>Beleg Status "Fällig"</summary>
        Fällig = 2,
        /// <summary>Beleg Status "Bezahlt"</summary>
        Bezahlt = 4,
        /// <summary>Beleg Status "Storniert"</summary>
        Storniert = 6,
        /// <summary>Beleg Status "Eröffnung" / "GesperrtOffen"</summary>
        GesperrtOffen = 11,
        /// <summary>Beleg Status "Restbetrag" / "GesperrtFällig"</summary>
        GesperrtFällig = 12,
        /// <summary>Beleg Status "DataGrid Farbe" / "GesperrtBezahlt"</summary>
        GesperrtBezahlt = 14,
        /// <summary>Beleg Status "GesperrtStorniert"</summary>
        GesperrtStorniert = 16,
        /// <summary>DataGrid Status Red </summary>
        Red = 100,
        /// <summary>DataGrid Status Yellow</summary>
        Yellow = 101,
        /// <summary>DataGrid Status Deleted</summary>
        Deleted = 200,
        /// <summary>Beleg Status "Gebucht" (in die Buchungen übernommen)</summary>
        Gebucht = 8,
        /// <summary>Beleg Status "TempAngelegt" (eingelesen, noch nicht gespeichert)</summary>
        TempAngelegt = 9,
        /// <summary>wie Offen</summary>
        Aktiv = Offen,
        /// <summary>wie Offen</summary>
        Angelegt = Offen,
        /// <summary>wie Offen</summary>
        Versendet = Offen,
        /// <summary>wie Bezahlt</summary>
        Geschlossen = Bezahlt,
        /// <summary>wie GesperrtOffen</summary>
        OffenGesperrt = GesperrtOffen,
        /// <summary>wie GesperrtFällig</summary>
        FälligGesperrt = GesperrtFällig,
        /// <summary>wie GesperrtBezahlt</summary>
        BezahltGesperrt = GesperrtBezahlt,
        /// <summary>wie GesperrtStorniert</summary>
        StorniertGesperrt = GesperrtStorniert,
        /// <summary>wie Deleted</summary>
        Gelöscht = Deleted,
        /// <summary>wie Deleted</summary>
        Geloescht = Deleted
    }
    
    /// <summary>Dokumenten-Typ Descriptor</summary>
    public enum DokumentTyp {
        /// <summary>Angebot</summary>
        Angebot = 1, // Angebot 
        /// <summary>Rechnung</summary>
        Rechnung = 2, // Rechnung
        /// <summary>Auftragsbestätigung</summary>
        Auftragsbestätigung = 3, // Auftragsbestätigung
        /// <summary>Lieferschein</summary>
        Lieferschein = 4, // Lieferschein
        /// <summary>Gutschrift</summary>
        Gutschrift = 5, // Gutschrift
        /// <summary>Vertrag</summary>
        Vertrag = 6, // Vertrag
        /// <summary>Bestellung</summary>
        Bestellung = 7, // Bestellung
        /// <summary>Zahlungserinnerung</summary>
        Zahlungserinnerung = 8, // Zahlungserinnerung (KEIN Drucktyp!)
        /// <summary>Erste Mahnung</summary>
        ErsteMahnung = 9, // Erste Mahnung (KEIN Drucktyp!)
        /// <summary>Letzte Mahnung</summary>
        LetzteMahnung = 10, // Letzte Mahnung (KEIN Drucktyp!)
        /// <summary>Freies Blatt</summary>
        Brief = 11, // Freies Blatt
        /// <summary>Alle Dokumenten-Typen</summary>
        Alle = 12, // Alle Dokumenten-Typen
        /// <summary>Wareneingang</summary>
        Wareneingang = 13,
        /// <summary>offener Auftrag</summary>
        OffenerAuftrag = 14,
        /// <summary>Registrierkasse</summary>
        Registrierkasse = 15,
        /// <summary>Rechnung2</summary>
        Rechnung2 = 16,
        /// <summary>Rechnung3</summary>
        Rechnung3 = 17,
        /// <summary>Rechnung4</summary>
        Rechnung4 = 18,
        /// <summary>Rechnung5</summary>
        Rechnung5 = 19,
        /// <summary>Rechnung6</summary>
        Rechnung6 = 20,
        /// <summary>Rechnung7</summary>
        Rechnung7 = 21,
        /// <summary>Rechnung8</summary>
        Rechnung8 = 22,
        /// <summary>Rechnung9</summary>
        Rechnung9 = 23,
        /// <summary>Rechnung10</summary>
        Rechnung10 = 24,
        /// <summary>eRechnung</summary>
        ERechnung = 25,
        /// <summary>Einkaufsliste</summary>
        Einkaufsliste = 26,
        /// <summary>Proformarechnung</summary>
        Proformarechnung = 27,
        /// <summary>Schlussrechnung</summary>
        Schlussrechnung = 28,
        /// <summary>Teilrechnung</summary>
        Teilrechnung = 29,
        /// <summary>Abschlagsrechnung</summary>
        Abschlagsrechnung = 30,
        /// <summary>Mahnung durch den Anwalt</summary>
        Mahnung_Anwalt = 31,
        /// <summary>Vollstreckungsbescheid</summary>
        Vollstreckungsbescheid = 32,
        /// <summary>Titel</summary>
        Titel = 33,
        /// <summary>Liefernachweis</summary>
        Liefernachweis = 34,
        /// <summary>Registrierkasse Bestellung</summary>
        KasseOrder = 35,
        /// <summary>Registrierkasse Kopie</summary>
        KasseCopy = 36,
        /// <summary>Registrierkasse Bar</summary>
        KasseCash = 37,
        /// <summary>Ausgangsrechnung</summary>
        AusgangsRechnung = 38,
        /// <summary>Auftrag</summary>
        Auftrag = 39,
        /// <summary>Auftrag auf der Ausgabenseite</summary>
        AusgabeAuftrag = 40,
        /// <summary>Angebot als Auftrag</summary>
        AngebotAuftrag = 41,
        /// <summary>Quittung</summary>
        Quittung = 42,
        /// <summary>Eingangsrechnung</summary>
        Eingangsrechnung = 43,
        /// <summary>wie Registrierkasse</summary>
        Registrierkassenbeleg = Registrierkasse
    }

   

    /// <summary>Datagrid Font-Größen Descriptor</summary>
    public enum FontSize {
        Big = 0,
        Middle = 1,
        Small = 2
    }

    #region Languages

    /// <summary>
    /// Provides a static collection of supported languages.
    /// 
    /// </summary>
    public static class Languages {
        /// <summary>
        /// Deutsch Constant
        /// </summary>
        public const String De = "de-DE";

        /// <summary>
        /// English Constant
        /// </summary>
        public const String En = "en-GB";

        /// <summary>
        /// Hungarian Constant
        /// </summary>
        public const String Hu = "hu-HU";

        /// <summary>
        /// Spanish Constant
        /// </summary>
        public const String Es = "es-ES";
    }

    #endregion

    #region MahnStatus

    /// <summary>
    /// Mahnstatus der Belege
    /// </summary>
    public enum MahnStatus {
        /// <summary>
        /// Zahlungserinnerung
        /// </summary>
        Zahlungserinnerung = 1,
        /// <summary>
        /// Erste Mahnung
        /// </summary>
        ErsteMahnung = 2,
        /// <summary>
        /// Zweite Mahnung
        /// </summary>
        LetzteMahnung = 4,
        /// <summary>
        /// Storniert
        /// </summary>
        Storniert = 6,
        /// <summary>
        /// Keine Mahnung
        /// </summary>
        KeineMahnung = 8,
        /// <summary>
        /// Mahnung durch den Anwalt
        /// </summary>
        Mahnanwalt = 10
    }

    #endregion
    
    /// <summary>
    /// StatusEnum als internes Enum. Wird benötigt um den Status einer CheckBox zu überprüfen
    /// </summary>
    internal enum StatusEnum {
        Old,
        Added,
        Modified
    }

    /// <summary>
    /// RegKassaType Registrierkassen-Typen
    /// </summary>
    public enum RegKassaType
    {
        Austria,
        Germany
    }

    /// <summary>
    /// Wiederholungs Typ Descriptor
    /// </summary>
    public enum WiederholungIntervalTyp
    {
        /// <summary>
        /// Wiederholung in Tagen
        /// </summary>
        Tag = 0,
        /// <summary>
        /// Wiederholung in Wochen
        /// </summary>
        Woche = 1,
        /// <summary>
        /// Wiederholung in Monaten
        /// </summary>
        Monat = 2,
        /// <summary>
        /// Wiederholung in Quartalen
        /// </summary>
        Quartal = 3,
        /// <summary>
        /// Wiederholung in Jahren
        /// </summary>
        Jahr = 4
    }

    /// <summary>
    /// Wiederholungs Typ Descriptor
    /// </summary>
    public enum WiederholungsTyp
    {
        /// <summary>
        /// Wiederholung bis zu einer best. Anzahl
        /// </summary>
        BisAnzahl = 0,
        /// <summary>
        /// Wiederholung bis zu einem best. Datum
        /// </summary>
        BisDatum = 1,
        /// <summary>
        /// Wiederholung bis zum Vertragsende
        /// </summary>
        Vertrag = 2
    }

}
namespace SelteFen.Nini.Config {
    using System;
    using System.Collections;
    using global::Nini.Config;


    [Serializable]
    public delegate void ConfigEventHandler(object pSender, ConfigEventArgs pE);

    [Serializable]
    public delegate void ConfigKeyEventHandler(object pSender, ConfigKeyEventArgs pE);

    public interface IConfigSource {
        ConfigCollection Configs { get; }

        bool AutoSave { get; set; }

        AliasText Alias { get; }

        void Merge(IConfigSource pSource);

        void Save();

        void Reload();

        IConfig AddConfig(string pName);

        string GetExpanded(IConfig pConfig, string pKey);

        void ExpandKeyValues();

        void ReplaceKeyValues();

        event EventHandler Reloaded;

        event EventHandler Saved;
    }

    /// <summary>
    /// Indicates how sections and keys should be retrieved from a registry source.
    /// </summary>
    public enum RegistryRecurse {
        /// <summary>
        /// Only the specified section or key will be touched, no recursion.
        /// 
        /// </summary>
        /// <remarks>For section this is a mere existance check.</remarks>
        None,

        /// <summary>
        /// Section recursion will get all keys and values recursively and make a
        ///             flat structure of them in the parent section using the subsection
        ///             path as part of the key name.
        /// </summary>
        Flattened,

        /// <summary>
        /// Section recursion will create sections and their subsections
        ///             mimicking the registry layout.
        /// 
        /// </summary>
        /// <remarks>This mostly affects the way alias lookup works.</remarks>
        Namespacing,
    }
}
namespace SelteFen.Nini.Ini {
    using System;


    public enum IniFileType {
        /// <summary>
        /// A standard .ini file, compatible with Nini.
        /// </summary>
        Standard,

        /// <summary>
        /// A Python ConfigParser compatible .ini file
        /// </summary>
        PythonStyle,

        /// <summary>
        /// A Samba .ini file, compatible with Nini
        /// </summary>
        SambaStyle,

        /// <summary>
        /// A MySQL my.cnf file, compatible with Nini
        /// </summary>
        MysqlStyle,

        /// <summary>
        /// A Windows .ini file, compatible with Nini
        /// </summary>
        WindowsStyle,
    }
    /// <summary>
    /// Indicates the current document state of the IniDocument object.
    /// </summary>
    public enum IniReadState {
        /// <summary>
        /// IniDocument.Location = null;
        /// IniDocument.SetNextNode = null;
        /// </summary>
        Closed,

        /// <summary>
        /// This XmlDocument.Location = null;
        /// `IniDocument.SetNextNode = null;
        /// </summary>
        EndOfFile,

        /// <summary>
        /// IniDocument.Location = Line that caused error;
        /// IniDocument.SetNextNode = Type that was being processed;
        /// This Error State is not reachable.  An IniException will
        ///                be thrown instead.
        /// </summary>
        Error,

        /// <summary>
        /// IniDocument.Location = null;
        /// IniDocument.SetNextNode = null;
        /// </summary>
        /// <remarks>
        /// This is the default value.
        /// </remarks>
        Initial,

        /// <summary>
        /// IniDocument.Location = Line that was just created;
        /// IniDocument.SetNextNode = Type that was just created;
        /// </summary>
        Interactive,
    }
    /// <summary>
    /// Type of node in the ini.
    /// </summary>
    public enum IniType {
        /// <summary>
        /// A header of a IniSection. [Section]
        /// </summary>
        Section,

        /// <summary>
        /// A key+value pair. Key = Value
        /// </summary>
        Key,

        /// <summary>
        /// A blank line.
        /// </summary>
        Empty,
    }

    /// <summary>
    /// Indicates the write state of the Ini stream.
    /// </summary>
    public enum IniWriteState {
        /// <summary>
        /// No write operation has started.
        /// </summary>
        Start,

        /// <summary>
        /// Writing in the global (undefined section) is not possible.
        /// </summary>
        BeforeFirstSection,

        /// <summary>
        /// In a section
        /// </summary>
        Section,

        /// <summary>
        /// Writer is closed.  No additional data can be written.
        /// </summary>
        Closed,
    }
}
namespace SelteFen.Reports.DataSources {
    using System;

    public interface IDateSource {
        DateTime? GetMaxDate();
        DateTime? GetMinDate();
    }

    public interface IReport {
        void LoadDataSource();
    }

    public interface IReportSetData {
        void SetData(DAL.Dokument pDokument, Konfig.DokumentTyp? pDokumentTyp);
    }
}
namespace SelteFen.UserControls {

    /// <summary>
    /// Control Action
    /// </summary>
    public enum ControlAction {
        /// <summary>
        /// Neue Eintrag
        /// </summary>
        ActionNeu,
        /// <summary>
        /// Zeigt alle Elemente
        /// </summary>
        ActionAlle,
        /// <summary>
        /// Eintrag öffnen
        /// </summary>
        ActionOpen,
        /// <summary>
        /// Kunde markieren und einen Eintrag öffnen
        /// </summary>
        ActionOpenWithSelectedKunde,
        /// <summary>
        /// Zeigt den letzten Eintrag
        /// </summary>
        ActionLetzte,
        /// <summary>
        /// Suche einen Kunden mit angegebenen Id-Wert
        /// </summary>
        ActionKundeId,
        /// <summary>
        /// Zurück
        /// </summary>
        ActionBackWithSelectedKunde,
        /// <summary>
        /// Zurück
        /// </summary>
        ActionBackWithSelectedProdukt,
        /// <summary>
        ///  Neu mit markierten Kunden 
        /// </summary>
        ActionNeuWithSelectedKunde,
        /// <summary>
        /// Zeigt alle Lieferanten
        /// </summary>
        ActionAlleLieferanten,
        /// <summary>
        /// Wiederholungen anzeigen
        /// </summary>
        ActionErinnerungen,
        /// <summary>
        /// Zeigt den letzten markierten Kunden
        /// </summary>
        ActionLetzteKunde,
        /// <summary>
        /// Zeigt den letzten markierten Kunden
        /// </summary>
        ActionLetzteKundeDruck,
        /// <summary>
        /// Die Freien Kunden Felder zeigen
        /// </summary>
        SettingsFreieFelder,
        /// <summary>
        /// Nach dem Speichern nichts weiter tun
        /// </summary>
        ActionNothingSave

    }

    /// <summary>
    /// Control Type
    /// </summary>
    public enum ControlType {
        /// <summary>
        /// Kunde Control
        /// </summary>
        KundeControl,
        /// <summary>
        ///  Start Control
        /// </summary>
        StartControl,
        /// <summary>
        /// Produkt Control
        /// </summary>
        ProduktControl,
        /// <summary>
        /// Einstellungen Control
        /// </summary>
        SettingsControl,
        /// <summary>
        /// Wiederholung Control
        /// </summary>
        WiederholungControl,
        /// <summary>
        /// Berichte Control
        /// </summary>
        ReportsControl,
        /// <summary>
        /// Verträge Control
        /// </summary>
        VertragControl,
        /// <summary>
        /// Angebote Control
        /// </summary>
        AngeboteControl,
        /// <summary>
        /// Aufträge Control
        /// </summary>
        AufträgeControl,
        /// <summary>
        /// Lieferscheine Control
        /// </summary>
        LieferscheineControl,
        /// <summary>
        /// Rechnungen Control
        /// </summary>
        RechnungenControl,
        /// <summary>
        /// Rechnungen2 Control
        /// </summary>
        Rechnungen2Control,
        /// <summary>
        /// Rechnungen3 Control
        /// </summary>
        Rechnungen3Control,
        /// <summary>
        /// Rechnungen4 Control
        /// </summary>
        Rechnungen4Control,
        /// <summary>
        /// Rechnungen5 Control
        /// </summary>
        Rechnungen5Control,
        /// <summary>
        /// Rechnungen6 Control
        /// </summary>
        Rechnungen6Control,
        /// <summary>
        /// Rechnungen7 Control
        /// </summary>
        Rechnungen7Control,
        /// <summary>
        /// Rechnungen8 Control
        /// </summary>
        Rechnungen8Control,
        /// <summary>
        /// Rechnungen9 Control
        /// </summary>
        Rechnungen9Control,
        /// <summary>
        /// Rechnungen10 Control
        /// </summary>
        Rechnungen10Control,
        /// <summary>
        /// Gutschrift Control
        /// </summary>
        GutschriftenControl,
        /// <summary>
        /// Bestellung Control
        /// </summary>
        BestellungControl,
        /// <summary>
        /// Ausgaben/Lieferanten Control
        /// </summary>
        AusgabenControl,
        /// <summary>
        /// Mahnung Control
        /// </summary>
        MahnungenControl,
        /// <summary>
        /// Brief Control
        /// </summary>
        BriefControl,
        /// <summary>
        /// Wareneingang Control
        /// </summary>
        WareneingangControl,
        /// <summary>
        /// offener Auftrag Control
        /// </summary>
        OffenerAuftragControl,
        /// <summary>
        /// Registrierkasse Control
        /// </summary>
        KassaControl,
        /// <summary>
        /// Zeiterfassung Control
        /// </summary>
        ZeiterfassungControl,
        /// <summary>
        /// Anhänge Control
        /// </summary>
        AnhaengeControl,
        /// <summary>
        /// E-Rechnung
        /// </summary>
        ERechnungControl,
        /// <summary>
        /// E-Rechnung dok-Datei
        /// </summary>
        ERechnungDokControl
    }

    public delegate void ShowEventHandler(object pSender, ShowEventsArgs pE);
}
namespace SelteFen.Windows {
    /// <summary>
    /// Entnahme Window Status
    /// </summary>
    public enum EntnahmeWindowStatus {
        /// <summary>
        /// Entnahme
        /// </summary>
        Entnahme,
        /// <summary>
        /// Einlage
        /// </summary>
        Einlage,
        /// <summary>
        /// Ausgabe
        /// </summary>
        Ausgabe
    }
}
namespace SelteFen.Windows.Import {
    public enum RbImportKundeSelection {
        Verkaufer = 0,
        Kaufer = 1,
        WederNoch = 2
    }
}
namespace SelteFen.Zugferd.XRechnung {
    public static class XRechnungKositTyp {

        public const string XRechnung3_0 = "urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0";
    }
}

namespace EuVatChecker {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:ec.europa.eu:taxud:vies:services:checkVat:types")]
    public enum matchCode {
        
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void checkVatCompletedEventHandler(object sender, checkVatCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void checkVatApproxCompletedEventHandler(object sender, checkVatApproxCompletedEventArgs e);
}

namespace Gambio {
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.0.19.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum CategorySettingsSortDirection
    {
        
        [System.Runtime.Serialization.EnumMember(Value = @"ASC")]
        ASC = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"DSC")]
        DSC = 1,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.0.19.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum GXAddressGender
    {
        
        [System.Runtime.Serialization.EnumMember(Value = @"m")]
        M = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"f")]
        F = 1,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.0.19.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum GXCustomerGender
    {
        
        [System.Runtime.Serialization.EnumMember(Value = @"m")]
        M = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"f")]
        F = 1,
    }
}
namespace SellingPartnerAPI.FinanceAPI.Api {
    using System;
    using SellingPartnerAPI.FinanceAPI.Client;
    using SellingPartnerAPI.FinanceAPI.Model;

    /// <summary>
    /// Represents a collection of functions to interact with the finance API endpoints
    /// </summary>
    public interface IDefaultApi : IApiAccessor
    {
        /// <summary>
        /// Lists the financial event groups
        /// </summary>
        ListFinancialEventGroupsResponse ListFinancialEventGroups(int? maxResultsPerPage = null, DateTime? financialEventGroupStartedBefore = null, DateTime? financialEventGroupStartedAfter = null, string nextToken = null);

        /// <summary>
        /// Lists the financial event groups
        /// </summary>
        ApiResponse<ListFinancialEventGroupsResponse> ListFinancialEventGroupsWithHttpInfo(int? maxResultsPerPage = null, DateTime? financialEventGroupStartedBefore = null, DateTime? financialEventGroupStartedAfter = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events
        /// </summary>
        ListFinancialEventsResponse ListFinancialEvents(int? maxResultsPerPage = null, DateTime? postedAfter = null, DateTime? postedBefore = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events
        /// </summary>
        ApiResponse<ListFinancialEventsResponse> ListFinancialEventsWithHttpInfo(int? maxResultsPerPage = null, DateTime? postedAfter = null, DateTime? postedBefore = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events of a group
        /// </summary>
        ListFinancialEventsResponse ListFinancialEventsByGroupId(string eventGroupId, int? maxResultsPerPage = null, DateTime? postedAfter = null, DateTime? postedBefore = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events of a group
        /// </summary>
        ApiResponse<ListFinancialEventsResponse> ListFinancialEventsByGroupIdWithHttpInfo(string eventGroupId, int? maxResultsPerPage = null, DateTime? postedAfter = null, DateTime? postedBefore = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events of an order
        /// </summary>
        ListFinancialEventsResponse ListFinancialEventsByOrderId(string orderId, int? maxResultsPerPage = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events of an order
        /// </summary>
        ApiResponse<ListFinancialEventsResponse> ListFinancialEventsByOrderIdWithHttpInfo(string orderId, int? maxResultsPerPage = null, string nextToken = null);

        /// <summary>
        /// Lists the financial event groups asynchronously
        /// </summary>
        System.Threading.Tasks.Task<ListFinancialEventGroupsResponse> ListFinancialEventGroupsAsync(int? maxResultsPerPage = null, DateTime? financialEventGroupStartedBefore = null, DateTime? financialEventGroupStartedAfter = null, string nextToken = null);

        /// <summary>
        /// Lists the financial event groups asynchronously
        /// </summary>
        System.Threading.Tasks.Task<ApiResponse<ListFinancialEventGroupsResponse>> ListFinancialEventGroupsAsyncWithHttpInfo(int? maxResultsPerPage = null, DateTime? financialEventGroupStartedBefore = null, DateTime? financialEventGroupStartedAfter = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events asynchronously
        /// </summary>
        System.Threading.Tasks.Task<ListFinancialEventsResponse> ListFinancialEventsAsync(int? maxResultsPerPage = null, DateTime? postedAfter = null, DateTime? postedBefore = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events asynchronously
        /// </summary>
        System.Threading.Tasks.Task<ApiResponse<ListFinancialEventsResponse>> ListFinancialEventsAsyncWithHttpInfo(int? maxResultsPerPage = null, DateTime? postedAfter = null, DateTime? postedBefore = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events of a group asynchronously
        /// </summary>
        System.Threading.Tasks.Task<ListFinancialEventsResponse> ListFinancialEventsByGroupIdAsync(string eventGroupId, int? maxResultsPerPage = null, DateTime? postedAfter = null, DateTime? postedBefore = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events of a group asynchronously
        /// </summary>
        System.Threading.Tasks.Task<ApiResponse<ListFinancialEventsResponse>> ListFinancialEventsByGroupIdAsyncWithHttpInfo(string eventGroupId, int? maxResultsPerPage = null, DateTime? postedAfter = null, DateTime? postedBefore = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events of an order asynchronously
        /// </summary>
        System.Threading.Tasks.Task<ListFinancialEventsResponse> ListFinancialEventsByOrderIdAsync(string orderId, int? maxResultsPerPage = null, string nextToken = null);

        /// <summary>
        /// Lists the financial events of an order asynchronously
        /// </summary>
        System.Threading.Tasks.Task<ApiResponse<ListFinancialEventsResponse>> ListFinancialEventsByOrderIdAsyncWithHttpInfo(string orderId, int? maxResultsPerPage = null, string nextToken = null);
    }
}
namespace SellingPartnerAPI.FinanceAPI.Client {
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using RestSharp;
    using CompressionMode = System.IO.Compression.CompressionMode;
    using SellingPartnerAPI.FinanceAPI.Model;
    using Amazon.SellingPartnerAPIAA;

    /// <summary>
    /// A delegate to ExceptionFactory method
    /// </summary>
    /// <param name="methodName">Method name</param>
    /// <param name="response">Response</param>
    /// <returns>Exceptions</returns>
    public delegate Exception ExceptionFactory(string methodName, IRestResponse response);

    /// <summary>
    /// Represents a set of configuration settings
    /// </summary>
    public interface IReadableConfiguration
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>Access token.</value>
        String AccessToken { get; }

        /// <summary>
        /// Gets the API key.
        /// </summary>
        /// <value>API key.</value>
        IDictionary<String, String> ApiKey { get; }

        /// <summary>
        /// Gets the API key prefix.
        /// </summary>
        /// <value>API key prefix.</value>
        IDictionary<String, String> ApiKeyPrefix { get; }

        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <value>Base path.</value>
        String BasePath { get; }

        /// <summary>
        /// Gets the date time foramt.
        /// </summary>
        /// <value>Date Time foramt.</value>
        String DateTimeFormat { get; }

        /// <summary>
        /// Gets the default header.
        /// </summary>
        /// <value>Default header.</value>
        IDictionary<String, String> DefaultHeader { get; }

        /// <summary>
        /// Gets the temp folder path.
        /// </summary>
        /// <value>Temp folder path.</value>
        String TempFolderPath { get; }

        /// <summary>
        /// Gets the HTTP connection timeout (in milliseconds)
        /// </summary>
        /// <value>HTTP connection timeout.</value>
        int Timeout { get; }

        /// <summary>
        /// Gets the user agent.
        /// </summary>
        /// <value>User agent.</value>
        String UserAgent { get; }

        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <value>Username.</value>
        String Username { get; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>Password.</value>
        String Password { get; }

        /// <summary>
        /// Gets the API key with prefix.
        /// </summary>
        /// <param name="apiKeyIdentifier">API key identifier (authentication scheme).</param>
        /// <returns>API key with prefix.</returns>
        string GetApiKeyWithPrefix(string apiKeyIdentifier);

        /// <summary>
        /// Gets the Login with Amazon (LWA) authorization credentials.
        /// </summary>
        LWAAuthorizationCredentials AuthorizationCredentials { get; }

        /// <summary>
        /// Gets the <see href="https://docs.aws.amazon.com/general/latest/gr/aws-security-credentials.html#access-keys-and-secret-access-keys">AWS security credentials.</see>.
        /// </summary>
        AWSAuthenticationCredentials AuthenticationCredentials { get; }

        /// <summary>
        /// Rate limit configuration
        /// </summary>
        RateLimitConfiguration RateLimitConfig{ get; }
    }

    /// <summary>
    /// Represents an instance of any class implementing this interface to have a common method which returns the BasePath
    /// </summary>
    public interface IApiAccessor
    {
        /// <summary>
        /// Configuration
        /// </summary>
        Configuration Configuration { get; set; }
        /// <summary>
        /// Gets the base path
        /// </summary>
        String GetBasePath();
        /// <summary>
        /// Gets ExceptionFactory
        /// </summary>
        ExceptionFactory ExceptionFactory { get; set; }
    }
}
namespace SellingPartnerAPI.OrderAPI.Client {
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using RestSharp;
    using CompressionMode = System.IO.Compression.CompressionMode;
    using SellingPartnerAPI.OrderAPI.Model;
    using Amazon.SellingPartnerAPIAA;

    /// <summary>
    /// A delegate to ExceptionFactory method
    /// </summary>
    /// <param name="methodName">Method name</param>
    /// <param name="response">Response</param>
    /// <returns>Exceptions</returns>
    public delegate Exception ExceptionFactory(string methodName, IRestResponse response);

    /// <summary>
    /// Represents a set of configuration settings
    /// </summary>
    public interface IReadableConfiguration
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>Access token.</value>
        String AccessToken { get; }

        /// <summary>
        /// Gets the API key.
        /// </summary>
        /// <value>API key.</value>
        IDictionary<String, String> ApiKey { get; }

        /// <summary>
        /// Gets the API key prefix.
        /// </summary>
        /// <value>API key prefix.</value>
        IDictionary<String, String> ApiKeyPrefix { get; }

        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <value>Base path.</value>
        String BasePath { get; }

        /// <summary>
        /// Gets the date time foramt.
        /// </summary>
        /// <value>Date Time foramt.</value>
        String DateTimeFormat { get; }

        /// <summary>
        /// Gets the default header.
        /// </summary>
        /// <value>Default header.</value>
        IDictionary<String, String> DefaultHeader { get; }

        /// <summary>
        /// Gets the temp folder path.
        /// </summary>
        /// <value>Temp folder path.</value>
        String TempFolderPath { get; }

        /// <summary>
        /// Gets the HTTP connection timeout (in milliseconds)
        /// </summary>
        /// <value>HTTP connection timeout.</value>
        int Timeout { get; }

        /// <summary>
        /// Gets the user agent.
        /// </summary>
        /// <value>User agent.</value>
        String UserAgent { get; }

        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <value>Username.</value>
        String Username { get; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>Password.</value>
        String Password { get; }

        /// <summary>
        /// Gets the API key with prefix.
        /// </summary>
        /// <param name="apiKeyIdentifier">API key identifier (authentication scheme).</param>
        /// <returns>API key with prefix.</returns>
        string GetApiKeyWithPrefix(string apiKeyIdentifier);

        /// <summary>
        /// Gets the Login with Amazon (LWA) authorization credentials.
        /// </summary>
        LWAAuthorizationCredentials AuthorizationCredentials { get; }

        /// <summary>
        /// Gets the <see href="https://docs.aws.amazon.com/general/latest/gr/aws-security-credentials.html#access-keys-and-secret-access-keys">AWS security credentials.</see>.
        /// </summary>
        AWSAuthenticationCredentials AuthenticationCredentials { get; }

        /// <summary>
        /// Rate limit configuration
        /// </summary>
        RateLimitConfiguration RateLimitConfig{ get; }
    }

    /// <summary>
    /// Represents an instance of any class implementing this interface to have a common method which returns the BasePath
    /// </summary>
    public interface IApiAccessor
    {
        /// <summary>
        /// Configuration
        /// </summary>
        Configuration Configuration { get; set; }
        /// <summary>
        /// Gets the base path
        /// </summary>
        String GetBasePath();
        /// <summary>
        /// Gets ExceptionFactory
        /// </summary>
        ExceptionFactory ExceptionFactory { get; set; }
    }
}
namespace SellingPartnerAPI.OrderAPI.Model {

    /// <summary>
    /// ElectronicInvoiceStatus enum values
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ElectronicInvoiceStatus {
        
        [System.Runtime.Serialization.EnumMember(Value = @"NotRequired")]
        NotRequired = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"NotFound")]
        NotFound = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Processing")]
        Processing = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Errored")]
        Errored = 4,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Accepted")]
        Accepted = 5,
    }

    /// <summary>
    /// OtherDeliveryAttributes enum values
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OtherDeliveryAttributes {
        
        [System.Runtime.Serialization.EnumMember(Value = @"HAS_ACCESS_POINT")]
        HASACCESSPOINT = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"PALLET_ENABLED")]
        PALLETENABLED = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"PALLET_DISABLED")]
        PALLETDISABLED = 3,
    }

    /// <summary>
    /// ShipmentStatus enum values
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ShipmentStatus {
        
        [System.Runtime.Serialization.EnumMember(Value = @"ReadyForPickup")]
        ReadyForPickup = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"PickedUp")]
        PickedUp = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"RefusedPickup")]
        RefusedPickup = 3,
    }

    /// <summary>
    /// VerificationStatus enum values
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum VerificationStatus {
        
        [System.Runtime.Serialization.EnumMember(Value = @"Pending")]
        Pending = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Approved")]
        Approved = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Rejected")]
        Rejected = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Expired")]
        Expired = 4,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Cancelled")]
        Cancelled = 5,
    }
}
namespace SellingPartnerAPI.TokenAPI.Client {
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using RestSharp;
    using CompressionMode = System.IO.Compression.CompressionMode;
    using SellingPartnerAPI.TokenAPI.Model;
    using Amazon.SellingPartnerAPIAA;

    /// <summary>
    /// A delegate to ExceptionFactory method
    /// </summary>
    /// <param name="methodName">Method name</param>
    /// <param name="response">Response</param>
    /// <returns>Exceptions</returns>
    public delegate Exception ExceptionFactory(string methodName, IRestResponse response);

    /// <summary>
    /// Represents a set of configuration settings
    /// </summary>
    public interface IReadableConfiguration
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>Access token.</value>
        String AccessToken { get; }

        /// <summary>
        /// Gets the API key.
        /// </summary>
        /// <value>API key.</value>
        IDictionary<String, String> ApiKey { get; }

        /// <summary>
        /// Gets the API key prefix.
        /// </summary>
        /// <value>API key prefix.</value>
        IDictionary<String, String> ApiKeyPrefix { get; }

        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <value>Base path.</value>
        String BasePath { get; }

        /// <summary>
        /// Gets the date time foramt.
        /// </summary>
        /// <value>Date Time foramt.</value>
        String DateTimeFormat { get; }

        /// <summary>
        /// Gets the default header.
        /// </summary>
        /// <value>Default header.</value>
        IDictionary<String, String> DefaultHeader { get; }

        /// <summary>
        /// Gets the temp folder path.
        /// </summary>
        /// <value>Temp folder path.</value>
        String TempFolderPath { get; }

        /// <summary>
        /// Gets the HTTP connection timeout (in milliseconds)
        /// </summary>
        /// <value>HTTP connection timeout.</value>
        int Timeout { get; }

        /// <summary>
        /// Gets the user agent.
        /// </summary>
        /// <value>User agent.</value>
        String UserAgent { get; }

        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <value>Username.</value>
        String Username { get; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>Password.</value>
        String Password { get; }

        /// <summary>
        /// Gets the API key with prefix.
        /// </summary>
        /// <param name="apiKeyIdentifier">API key identifier (authentication scheme).</param>
        /// <returns>API key with prefix.</returns>
        string GetApiKeyWithPrefix(string apiKeyIdentifier);

        /// <summary>
        /// Gets the Login with Amazon (LWA) authorization credentials.
        /// </summary>
        LWAAuthorizationCredentials AuthorizationCredentials { get; }

        /// <summary>
        /// Gets the <see href="https://docs.aws.amazon.com/general/latest/gr/aws-security-credentials.html#access-keys-and-secret-access-keys">AWS security credentials.</see>.
        /// </summary>
        AWSAuthenticationCredentials AuthenticationCredentials { get; }

        /// <summary>
        /// Rate limit configuration
        /// </summary>
        RateLimitConfiguration RateLimitConfig{ get; }
    }

    /// <summary>
    /// Represents an instance of any class implementing this interface to have a common method which returns the BasePath
    /// </summary>
    public interface IApiAccessor
    {
        /// <summary>
        /// Configuration
        /// </summary>
        Configuration Configuration { get; set; }
        /// <summary>
        /// Gets the base path
        /// </summary>
        String GetBasePath();
        /// <summary>
        /// Gets ExceptionFactory
        /// </summary>
        ExceptionFactory ExceptionFactory { get; set; }
    }
}
namespace SellingPartnerAPI.TokenAPI.Api {
    using System;
    using System.Collections.Generic;
    using RestSharp;
    using System.Linq;
    using SellingPartnerAPI.TokenAPI.Client;
    using SellingPartnerAPI.TokenAPI.Model;

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ITokensApi : IApiAccessor
    {
        /// <summary>
        /// Creates restricted data token
        /// </summary>
        /// <exception cref="SellingPartnerAPI.TokenAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>CreateRestrictedDataTokenResponse</returns>
        CreateRestrictedDataTokenResponse CreateRestrictedDataToken(CreateRestrictedDataTokenRequest body);

        /// <summary>
        /// Creates restricted data token
        /// </summary>
        /// <exception cref="SellingPartnerAPI.TokenAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>ApiResponse of CreateRestrictedDataTokenResponse</returns>
        ApiResponse<CreateRestrictedDataTokenResponse> CreateRestrictedDataTokenWithHttpInfo(CreateRestrictedDataTokenRequest body);
        /// <summary>
        /// Creates restricted data token
        /// </summary>
        /// <exception cref="SellingPartnerAPI.TokenAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>Task of CreateRestrictedDataTokenResponse</returns>
        System.Threading.Tasks.Task<CreateRestrictedDataTokenResponse> CreateRestrictedDataTokenAsync(CreateRestrictedDataTokenRequest body);

        /// <summary>
        /// Creates restricted data token
        /// </summary>
        /// <exception cref="SellingPartnerAPI.TokenAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse (CreateRestrictedDataTokenResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CreateRestrictedDataTokenResponse>> CreateRestrictedDataTokenAsyncWithHttpInfo(CreateRestrictedDataTokenRequest body);

    }
}
namespace WooCommerceNET {
    /// <summary>
    /// API versions Descriptor
    /// </summary>
    public enum APIVersion {
        /// <summary>
        /// Unknown API version or mixed
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Legacy API version 3 or lower
        /// </summary>
        Legacy = 1,
        /// <summary>
        /// Wordpress API v1
        /// </summary>
        Version1 = 2,
        /// <summary>
        /// Wordpress API v2
        /// </summary>
        Version2 = 3,
        /// <summary>
        /// Wordpress API v3
        /// </summary>
        Version3 = 4,
        /// <summary>
        /// Wordpress API
        /// </summary>
        WordPressAPI = 90,
        /// <summary>
        ///  JWT token based Wordpress API
        /// </summary>
        WordPressAPIJWT = 91,
        /// <summary>
        /// Method call of an WooCommerce API  third-party plugin
        /// </summary>
        ThirdPartyPlugins = 99
    }

    /// <summary>
    /// HTTP request methods Descriptor
    /// </summary>
    public enum RequestMethod {
        /// <summary>
        /// HEAD method 
        /// </summary>
        HEAD = 1,
        /// <summary>
        /// GET method
        /// </summary>
        GET = 2,
        /// <summary>
        /// POST method
        /// </summary>
        POST = 3,
        /// <summary>
        /// PUT method
        /// </summary>
        PUT = 4,
        /// <summary>
        /// PATCH method
        /// </summary>
        PATCH = 5,
        /// <summary>
        /// DELETE method
        /// </summary>
        DELETE = 6
    }
}
