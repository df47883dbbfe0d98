#pragma warning disable 1591

namespace SelteFen.AppDataSettings {
    
    
    /// <summary>
    /// Eine Klasse mit stark typisierter Einstellung.
    /// </summary>
    public partial class AppSettings {
        
        /// <summary>
        /// Unternehmensberater-Nr.
        /// </summary>
        /// <summary>
        /// Unternehmensberater-Nr.
        /// </summary>
        public static string DatevBerater {
            get {
                return GetValue<string>("", "DatevBerater");
            }
            set {
                SetValue<string>(value, "DatevBerater");
                NotifyStaticPropertyChanged("DatevBerater");
            }
        }
        
        /// <summary>
        /// Mandanten-Nr.
        /// </summary>
        /// <summary>
        /// Mandanten-Nr.
        /// </summary>
        public static string DatevMandant {
            get {
                return GetValue<string>("", "DatevMandant");
            }
            set {
                SetValue<string>(value, "DatevMandant");
                NotifyStaticPropertyChanged("DatevMandant");
            }
        }
        
        /// <summary>
        /// Anmerkungen beim Mandanten hinterlegen
        /// </summary>
        /// <summary>
        /// Anmerkungen beim Mandanten hinterlegen
        /// </summary>
        public static string MandantIncludeNote {
            get {
                return GetValue<string>(string.Empty, "MandantIncludeNote");
            }
            set {
                SetValue<string>(value, "MandantIncludeNote");
                NotifyStaticPropertyChanged("MandantIncludeNote");
            }
        }
        
        /// <summary>
        /// Zahlungs-Typ des Mandanten
        /// </summary>
        /// <summary>
        /// Zahlungs-Typ des Mandanten
        /// </summary>
        public static string MandantZahlungTyp {
            get {
                return GetValue<string>("58", "MandantZahlungTyp");
            }
            set {
                SetValue<string>(value, "MandantZahlungTyp");
                NotifyStaticPropertyChanged("MandantZahlungTyp");
            }
        }
        
        /// <summary>
        /// BBG-Partnernummer des Mandanten
        /// </summary>
        /// <summary>
        /// BBG-Partnernummer des Mandanten
        /// </summary>
        public static string MandantBBGPartnernummer {
            get {
                return GetValue<string>(string.Empty, "MandantBBGPartnernummer");
            }
            set {
                SetValue<string>(value, "MandantBBGPartnernummer");
                NotifyStaticPropertyChanged("MandantBBGPartnernummer");
            }
        }
        
        /// <summary>
        /// Filiale des Mandanten
        /// </summary>
        /// <summary>
        /// Filiale des Mandanten
        /// </summary>
        public static string MandantFiliale {
            get {
                return GetValue<string>(string.Empty, "MandantFiliale");
            }
            set {
                SetValue<string>(value, "MandantFiliale");
                NotifyStaticPropertyChanged("MandantFiliale");
            }
        }
        
        /// <summary>
        /// Registrierkasse Type ausgewählt
        /// </summary>
        /// <summary>
        /// Registrierkasse Type ausgewählt
        /// </summary>
        public static string RegKasseTypeSelected {
            get {
                return GetValue<string>(SelteFen.Konfig.RegKassaType.Austria.ToString(), "RegKasseTypeSelected");
            }
            set {
                SetValue<string>(value, "RegKasseTypeSelected");
                NotifyStaticPropertyChanged("RegKasseTypeSelected");
            }
        }
        
        /// <summary>
        /// Client ID
        /// </summary>
        /// <summary>
        /// Client ID
        /// </summary>
        public static string RegistrierkasseGermanClientId {
            get {
                return GetValue<string>("Kasse1", "RegistrierkasseGermanClientId");
            }
            set {
                SetValue<string>(value, "RegistrierkasseGermanClientId");
                NotifyStaticPropertyChanged("RegistrierkasseGermanClientId");
            }
        }
        
        /// <summary>
        /// Lagerbestand verändert sich beim jedem Artikel von der Rechnung mit Einbeziehung der Stückliste.
        /// </summary>
        /// <summary>
        /// Lagerbestand verändert sich beim jedem Artikel von der Rechnung mit Einbeziehung der Stückliste.
        /// </summary>
        public static bool LagerFromStueckliste {
            get {
                return GetValue<bool>(true, "LagerFromStueckliste");
            }
            set {
                SetValue<bool>(value, "LagerFromStueckliste");
                NotifyStaticPropertyChanged("LagerFromStueckliste");
            }
        }
        
        /// <summary>
        /// Fenster für Lagerverwaltung bei jeden Rechnung öffnen anzeigen (z.B. um ins Lager zu legen).
        /// </summary>
        /// <summary>
        /// Fenster für Lagerverwaltung bei jeden Rechnung öffnen anzeigen (z.B. um ins Lager zu legen).
        /// </summary>
        public static bool ShowLagerWindowInSammelrechnung {
            get {
                return GetValue<bool>(false, "ShowLagerWindowInSammelrechnung");
            }
            set {
                SetValue<bool>(value, "ShowLagerWindowInSammelrechnung");
                NotifyStaticPropertyChanged("ShowLagerWindowInSammelrechnung");
            }
        }
        
        /// <summary>
        /// Regex-Pattern für E-Mail-Validierung im Firmen-Dialog
        /// </summary>
        /// <summary>
        /// Regex-Pattern für E-Mail-Validierung im Firmen-Dialog
        /// </summary>
        public static string EmailMask {
            get {
                return GetValue<string>("[a-zA-Z0-9öäüÖÄÜ._%+-]+@[a-zA-Z0-9öäüÖÄÜ._-]+\\.[a-zA-Z]{2,18}", "EmailMask");
            }
            set {
                SetValue<string>(value, "EmailMask");
                NotifyStaticPropertyChanged("EmailMask");
            }
        }
        
        /// <summary>
        /// Zeigt die Spalten DB-Menge, DB-Gesamt und DB% in Rechnungsdetails und Sammelrechnung an
        /// </summary>
        /// <summary>
        /// Zeigt die Spalten DB-Menge, DB-Gesamt und DB% in Rechnungsdetails und Sammelrechnung an
        /// </summary>
        public static bool ShowDeckungsbeitrag {
            get {
                return GetValue<bool>(true, "ShowDeckungsbeitrag");
            }
            set {
                SetValue<bool>(value, "ShowDeckungsbeitrag");
                NotifyStaticPropertyChanged("ShowDeckungsbeitrag");
            }
        }
        
        /// <summary>
        /// Save attachments (PDFs) to the database instead of the filesystem
        /// </summary>
        /// <summary>
        /// Save attachments (PDFs) to the database instead of the filesystem
        /// </summary>
        public static bool SaveAttachmentsToDb {
            get {
                return GetValue<bool>(false, "SaveAttachmentsToDb");
            }
            set {
                SetValue<bool>(value, "SaveAttachmentsToDb");
                NotifyStaticPropertyChanged("SaveAttachmentsToDb");
            }
        }

        /// <summary>
        /// Save e-Rechnung PDF (with attachments) to the database
        /// </summary>
        /// <summary>
        /// Save e-Rechnung PDF (with attachments) to the database
        /// </summary>
        public static bool SaveAttachmentsToDbERechnung {
            get {
                return GetValue<bool>(false, "SaveAttachmentsToDbERechnung");
            }
            set {
                SetValue<bool>(value, "SaveAttachmentsToDbERechnung");
                NotifyStaticPropertyChanged("SaveAttachmentsToDbERechnung");
            }
        }
        
        /// <summary>
        /// Sachkontennummernlänge
        /// </summary>
        /// <summary>
        /// Sachkontennummernlänge
        /// </summary>
        public static string DatevSachkontennummernlänge {
            get {
                return GetValue<string>("4", "DatevSachkontennummernlänge");
            }
            set {
                SetValue<string>(value, "DatevSachkontennummernlänge");
                NotifyStaticPropertyChanged("DatevSachkontennummernlänge");
            }
        }
        
        /// <summary>
        /// Wirtschaftsjahr-Beginn
        /// </summary>
        /// <summary>
        /// Wirtschaftsjahr-Beginn
        /// </summary>
        public static System.Nullable<System.DateTime> DatevWjBeginn {
            get {
                return GetValue<System.Nullable<System.DateTime>>(default(System.Nullable<System.DateTime>), "DatevWjBeginn");
            }
            set {
                SetValue<System.Nullable<System.DateTime>>(value, "DatevWjBeginn");
                NotifyStaticPropertyChanged("DatevWjBeginn");
            }
        }
        
        /// <summary>
        /// Datev EXTF Transactions
        /// </summary>
        /// <summary>
        /// Datev EXTF Transactions
        /// </summary>
        public static string DatevExtfTransactions {
            get {
                return GetValue<string>("", "DatevExtfTransactions");
            }
            set {
                SetValue<string>(value, "DatevExtfTransactions");
                NotifyStaticPropertyChanged("DatevExtfTransactions");
            }
        }
        
        /// <summary>
        /// Polling intervall für Datev EXTF Jobs in Sekunden
        /// </summary>
        /// <summary>
        /// Polling intervall für Datev EXTF Jobs in Sekunden
        /// </summary>
        public static int DatevExtfJobPollingSeconds {
            get {
                return GetValue<int>(1, "DatevExtfJobPollingSeconds");
            }
            set {
                SetValue<int>(value, "DatevExtfJobPollingSeconds");
                NotifyStaticPropertyChanged("DatevExtfJobPollingSeconds");
            }
        }
        
        /// <summary>
        /// Avoid opening the PDF viewer window after saving a PDF for dokuments and receipts
        /// </summary>
        /// <summary>
        /// Avoid opening the PDF viewer window after saving a PDF for dokuments and receipts
        /// </summary>
        public static bool AvoidOpenPdfWindowAfterSave {
            get {
                return GetValue<bool>(false, "AvoidOpenPdfWindowAfterSave");
            }
            set {
                SetValue<bool>(value, "AvoidOpenPdfWindowAfterSave");
                NotifyStaticPropertyChanged("AvoidOpenPdfWindowAfterSave");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 1)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 1)
        /// </summary>
        public static string DokumentZahl1Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl1Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl1Format");
                NotifyStaticPropertyChanged("DokumentZahl1Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 2)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 2)
        /// </summary>
        public static string DokumentZahl2Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl2Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl2Format");
                NotifyStaticPropertyChanged("DokumentZahl2Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 3)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 3)
        /// </summary>
        public static string DokumentZahl3Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl3Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl3Format");
                NotifyStaticPropertyChanged("DokumentZahl3Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 4)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 4)
        /// </summary>
        public static string DokumentZahl4Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl4Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl4Format");
                NotifyStaticPropertyChanged("DokumentZahl4Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 5)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 5)
        /// </summary>
        public static string DokumentZahl5Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl5Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl5Format");
                NotifyStaticPropertyChanged("DokumentZahl5Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 6)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 6)
        /// </summary>
        public static string DokumentZahl6Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl6Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl6Format");
                NotifyStaticPropertyChanged("DokumentZahl6Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 7)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 7)
        /// </summary>
        public static string DokumentZahl7Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl7Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl7Format");
                NotifyStaticPropertyChanged("DokumentZahl7Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 8)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 8)
        /// </summary>
        public static string DokumentZahl8Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl8Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl8Format");
                NotifyStaticPropertyChanged("DokumentZahl8Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 9)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 9)
        /// </summary>
        public static string DokumentZahl9Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl9Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl9Format");
                NotifyStaticPropertyChanged("DokumentZahl9Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 10)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Zahlenfeld 10)
        /// </summary>
        public static string DokumentZahl10Format {
            get {
                return GetValue<string>(PreisMask, "DokumentZahl10Format");
            }
            set {
                SetValue<string>(value, "DokumentZahl10Format");
                NotifyStaticPropertyChanged("DokumentZahl10Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 1)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 1)
        /// </summary>
        public static string DokumentDatum1Format {
            get {
                return GetValue<string>(DatumMask, "DokumentDatum1Format");
            }
            set {
                SetValue<string>(value, "DokumentDatum1Format");
                NotifyStaticPropertyChanged("DokumentDatum1Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 2)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 2)
        /// </summary>
        public static string DokumentDatum2Format {
            get {
                return GetValue<string>(DatumMask, "DokumentDatum2Format");
            }
            set {
                SetValue<string>(value, "DokumentDatum2Format");
                NotifyStaticPropertyChanged("DokumentDatum2Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 3)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 3)
        /// </summary>
        public static string DokumentDatum3Format {
            get {
                return GetValue<string>(DatumMask, "DokumentDatum3Format");
            }
            set {
                SetValue<string>(value, "DokumentDatum3Format");
                NotifyStaticPropertyChanged("DokumentDatum3Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 4)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 4)
        /// </summary>
        public static string DokumentDatum4Format {
            get {
                return GetValue<string>(DatumMask, "DokumentDatum4Format");
            }
            set {
                SetValue<string>(value, "DokumentDatum4Format");
                NotifyStaticPropertyChanged("DokumentDatum4Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 5)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 5)
        /// </summary>
        public static string DokumentDatum5Format {
            get {
                return GetValue<string>(DatumMask, "DokumentDatum5Format");
            }
            set {
                SetValue<string>(value, "DokumentDatum5Format");
                NotifyStaticPropertyChanged("DokumentDatum5Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 6)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Dokument: Datumsfeld 6)
        /// </summary>
        public static string DokumentDatum6Format {
            get {
                return GetValue<string>(DatumMask, "DokumentDatum6Format");
            }
            set {
                SetValue<string>(value, "DokumentDatum6Format");
                NotifyStaticPropertyChanged("DokumentDatum6Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 1)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 1)
        /// </summary>
        public static string ProduktZahl1Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl1Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl1Format");
                NotifyStaticPropertyChanged("ProduktZahl1Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 2)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 2)
        /// </summary>
        public static string ProduktZahl2Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl2Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl2Format");
                NotifyStaticPropertyChanged("ProduktZahl2Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 3)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 3)
        /// </summary>
        public static string ProduktZahl3Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl3Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl3Format");
                NotifyStaticPropertyChanged("ProduktZahl3Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 4)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 4)
        /// </summary>
        public static string ProduktZahl4Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl4Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl4Format");
                NotifyStaticPropertyChanged("ProduktZahl4Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 5)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 5)
        /// </summary>
        public static string ProduktZahl5Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl5Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl5Format");
                NotifyStaticPropertyChanged("ProduktZahl5Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 6)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 6)
        /// </summary>
        public static string ProduktZahl6Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl6Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl6Format");
                NotifyStaticPropertyChanged("ProduktZahl6Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 7)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 7)
        /// </summary>
        public static string ProduktZahl7Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl7Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl7Format");
                NotifyStaticPropertyChanged("ProduktZahl7Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 8)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 8)
        /// </summary>
        public static string ProduktZahl8Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl8Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl8Format");
                NotifyStaticPropertyChanged("ProduktZahl8Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 9)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 9)
        /// </summary>
        public static string ProduktZahl9Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl9Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl9Format");
                NotifyStaticPropertyChanged("ProduktZahl9Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 10)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Zahlenfeld 10)
        /// </summary>
        public static string ProduktZahl10Format {
            get {
                return GetValue<string>(PreisMask, "ProduktZahl10Format");
            }
            set {
                SetValue<string>(value, "ProduktZahl10Format");
                NotifyStaticPropertyChanged("ProduktZahl10Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 1)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 1)
        /// </summary>
        public static string ProduktDatum1Format {
            get {
                return GetValue<string>(DatumMask, "ProduktDatum1Format");
            }
            set {
                SetValue<string>(value, "ProduktDatum1Format");
                NotifyStaticPropertyChanged("ProduktDatum1Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 2)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 2)
        /// </summary>
        public static string ProduktDatum2Format {
            get {
                return GetValue<string>(DatumMask, "ProduktDatum2Format");
            }
            set {
                SetValue<string>(value, "ProduktDatum2Format");
                NotifyStaticPropertyChanged("ProduktDatum2Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 3)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 3)
        /// </summary>
        public static string ProduktDatum3Format {
            get {
                return GetValue<string>(DatumMask, "ProduktDatum3Format");
            }
            set {
                SetValue<string>(value, "ProduktDatum3Format");
                NotifyStaticPropertyChanged("ProduktDatum3Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 4)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 4)
        /// </summary>
        public static string ProduktDatum4Format {
            get {
                return GetValue<string>(DatumMask, "ProduktDatum4Format");
            }
            set {
                SetValue<string>(value, "ProduktDatum4Format");
                NotifyStaticPropertyChanged("ProduktDatum4Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 5)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 5)
        /// </summary>
        public static string ProduktDatum5Format {
            get {
                return GetValue<string>(DatumMask, "ProduktDatum5Format");
            }
            set {
                SetValue<string>(value, "ProduktDatum5Format");
                NotifyStaticPropertyChanged("ProduktDatum5Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 6)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Produkt: Datumsfeld 6)
        /// </summary>
        public static string ProduktDatum6Format {
            get {
                return GetValue<string>(DatumMask, "ProduktDatum6Format");
            }
            set {
                SetValue<string>(value, "ProduktDatum6Format");
                NotifyStaticPropertyChanged("ProduktDatum6Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 1)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 1)
        /// </summary>
        public static string KundeZahl1Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl1Format");
            }
            set {
                SetValue<string>(value, "KundeZahl1Format");
                NotifyStaticPropertyChanged("KundeZahl1Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 2)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 2)
        /// </summary>
        public static string KundeZahl2Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl2Format");
            }
            set {
                SetValue<string>(value, "KundeZahl2Format");
                NotifyStaticPropertyChanged("KundeZahl2Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 3)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 3)
        /// </summary>
        public static string KundeZahl3Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl3Format");
            }
            set {
                SetValue<string>(value, "KundeZahl3Format");
                NotifyStaticPropertyChanged("KundeZahl3Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 4)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 4)
        /// </summary>
        public static string KundeZahl4Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl4Format");
            }
            set {
                SetValue<string>(value, "KundeZahl4Format");
                NotifyStaticPropertyChanged("KundeZahl4Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 5)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 5)
        /// </summary>
        public static string KundeZahl5Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl5Format");
            }
            set {
                SetValue<string>(value, "KundeZahl5Format");
                NotifyStaticPropertyChanged("KundeZahl5Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 6)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 6)
        /// </summary>
        public static string KundeZahl6Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl6Format");
            }
            set {
                SetValue<string>(value, "KundeZahl6Format");
                NotifyStaticPropertyChanged("KundeZahl6Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 7)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 7)
        /// </summary>
        public static string KundeZahl7Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl7Format");
            }
            set {
                SetValue<string>(value, "KundeZahl7Format");
                NotifyStaticPropertyChanged("KundeZahl7Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 8)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 8)
        /// </summary>
        public static string KundeZahl8Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl8Format");
            }
            set {
                SetValue<string>(value, "KundeZahl8Format");
                NotifyStaticPropertyChanged("KundeZahl8Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 9)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 9)
        /// </summary>
        public static string KundeZahl9Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl9Format");
            }
            set {
                SetValue<string>(value, "KundeZahl9Format");
                NotifyStaticPropertyChanged("KundeZahl9Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 10)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Zahlenfeld 10)
        /// </summary>
        public static string KundeZahl10Format {
            get {
                return GetValue<string>(PreisMask, "KundeZahl10Format");
            }
            set {
                SetValue<string>(value, "KundeZahl10Format");
                NotifyStaticPropertyChanged("KundeZahl10Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 1)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 1)
        /// </summary>
        public static string KundeDatum1Format {
            get {
                return GetValue<string>(DatumMask, "KundeDatum1Format");
            }
            set {
                SetValue<string>(value, "KundeDatum1Format");
                NotifyStaticPropertyChanged("KundeDatum1Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 2)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 2)
        /// </summary>
        public static string KundeDatum2Format {
            get {
                return GetValue<string>(DatumMask, "KundeDatum2Format");
            }
            set {
                SetValue<string>(value, "KundeDatum2Format");
                NotifyStaticPropertyChanged("KundeDatum2Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 3)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 3)
        /// </summary>
        public static string KundeDatum3Format {
            get {
                return GetValue<string>(DatumMask, "KundeDatum3Format");
            }
            set {
                SetValue<string>(value, "KundeDatum3Format");
                NotifyStaticPropertyChanged("KundeDatum3Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 4)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 4)
        /// </summary>
        public static string KundeDatum4Format {
            get {
                return GetValue<string>(DatumMask, "KundeDatum4Format");
            }
            set {
                SetValue<string>(value, "KundeDatum4Format");
                NotifyStaticPropertyChanged("KundeDatum4Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 5)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 5)
        /// </summary>
        public static string KundeDatum5Format {
            get {
                return GetValue<string>(DatumMask, "KundeDatum5Format");
            }
            set {
                SetValue<string>(value, "KundeDatum5Format");
                NotifyStaticPropertyChanged("KundeDatum5Format");
            }
        }
        
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 6)
        /// </summary>
        /// <summary>
        /// Test (Nutzerdefiniertes Feld Kunde: Datumsfeld 6)
        /// </summary>
        public static string KundeDatum6Format {
            get {
                return GetValue<string>(DatumMask, "KundeDatum6Format");
            }
            set {
                SetValue<string>(value, "KundeDatum6Format");
                NotifyStaticPropertyChanged("KundeDatum6Format");
            }
        }
        
        /// <summary>
        /// ZF1: PDF-Anlagen einbetten (Attachments)
        /// </summary>
        /// <summary>
        /// ZF1: PDF-Anlagen einbetten (Attachments)
        /// </summary>
        public static bool ZugferdAddAttachments {
            get {
                return GetValue<bool>(false, "ZugferdAddAttachments");
            }
            set {
                SetValue<bool>(value, "ZugferdAddAttachments");
                NotifyStaticPropertyChanged("ZugferdAddAttachments");
            }
        }
        
        /// <summary>
        /// ZF2: KoSIT-Standard mitschreiben
        /// </summary>
        /// <summary>
        /// ZF2: KoSIT-Standard mitschreiben
        /// </summary>
        public static string ZugferdKositStandardNamespace {
            get {
                return GetValue<string>("urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0", "ZugferdKositStandardNamespace");
            }
            set {
                SetValue<string>(value, "ZugferdKositStandardNamespace");
                NotifyStaticPropertyChanged("ZugferdKositStandardNamespace");
            }
        }
    }
}
#pragma warning restore 1591
