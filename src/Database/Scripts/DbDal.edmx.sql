-- --------------------------------------------------
-- DDL script of the DbDal model (SQL Server Compact 4.0)
-- --------------------------------------------------

-- --------------------------------------------------
-- Creating all tables
-- --------------------------------------------------

-- Creating table 'Buchungen'
CREATE TABLE [Buchungen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [DokumentID] int NULL,
    [Typ] int NULL,
    [Nummer] int NULL,
    [Ust] numeric(18,4) NULL,
    [Netto] numeric(18,4) NULL,
    [Text] nvarchar(4000) NULL,
    [Konto] nvarchar(4000) NULL,
    [GKonto] nvarchar(4000) NULL,
    [Datum] datetime NULL,
    [Feld1] nvarchar(4000) NULL,
    [Feld2] nvarchar(4000) NULL,
    [Feld3] nvarchar(4000) NULL,
    [Feld4] nvarchar(4000) NULL,
    [Feld5] nvarchar(4000) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [Beleg] nvarchar(4000) NULL,
    [Kommentar] ntext NULL,
    [BelegDatum] datetime NULL,
    [Status] int NULL,
    [Feld6] nvarchar(4000) NULL,
    [Feld7] nvarchar(4000) NULL,
    [Feld8] nvarchar(4000) NULL,
    [UstCodeStatus] nvarchar(4000) NULL,
    [UstLand] nvarchar(4000) NULL,
    [Historie] ntext NULL,
    [DatevDokID] nvarchar(4000) NULL
);
GO

-- Creating table 'DokTexte'
CREATE TABLE [DokTexte] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [DokumentTyp] int NOT NULL,
    [TextTyp] int NOT NULL,
    [Name] nvarchar(4000) NULL,
    [Standard] bit NULL,
    [RtfTextID] int NULL
);
GO

-- Creating table 'Dokumente'
CREATE TABLE [Dokumente] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [KundeID] int NULL,
    [Typ] int NULL,
    [Name] nvarchar(4000) NULL,
    [Datum] datetime NULL,
    [Status] int NULL,
    [Betreff] nvarchar(4000) NULL,
    [Anrede] nvarchar(4000) NULL,
    [Titel] nvarchar(4000) NULL,
    [Vorname] nvarchar(4000) NULL,
    [Nachname] nvarchar(4000) NULL,
    [Ansprechpartner] nvarchar(4000) NULL,
    [Firma] nvarchar(4000) NULL,
    [AdrStrasse] nvarchar(4000) NULL,
    [AdrPlz] nvarchar(4000) NULL,
    [AdrOrt] nvarchar(4000) NULL,
    [AdrLand] nvarchar(4000) NULL,
    [Brutto] numeric(18,4) NULL,
    [Ust] numeric(18,4) NULL,
    [Netto] numeric(18,4) NULL,
    [Rabatt] numeric(18,4) NULL,
    [Offen] numeric(18,4) NULL,
    [Waehrung] nvarchar(4000) NULL,
    [Mahnstatus] int NULL,
    [Nextmahnung] datetime NULL,
    [Reporttemplate] nvarchar(4000) NULL,
    [LiefStrasse] nvarchar(4000) NULL,
    [LiefPlz] nvarchar(4000) NULL,
    [LiefOrt] nvarchar(4000) NULL,
    [LiefLand] nvarchar(4000) NULL,
    [Nummer] int NULL,
    [Uid] nvarchar(4000) NULL,
    [Sachbearbeiter] nvarchar(4000) NULL,
    [Steuernummer] nvarchar(4000) NULL,
    [Referenz] ntext NULL,
    [LiefIstAdr] bit NULL,
    [Abteilung] nvarchar(4000) NULL,
    [Kundenreferenz] nvarchar(4000) NULL,
    [AdrPostfach] nvarchar(4000) NULL,
    [LiefPostfach] nvarchar(4000) NULL,
    [ZuAbSchlagText1] nvarchar(4000) NULL,
    [ZuAbSchlagBetrag1] numeric(18,4) NULL,
    [ZuAbSchlagText2] nvarchar(4000) NULL,
    [ZuAbSchlagBetrag2] numeric(18,4) NULL,
    [ZuAbSchlagText3] nvarchar(4000) NULL,
    [ZuAbSchlagBetrag3] numeric(18,4) NULL,
    [ZuAbSchlagText4] nvarchar(4000) NULL,
    [ZuAbSchlagBetrag4] numeric(18,4) NULL,
    [KeineUSt] bit NULL,
    [Leistungsdatum] datetime NULL,
    [Zahldatum] datetime NULL,
    [Anhang] nvarchar(4000) NULL,
    [LeistungsdatumBis] datetime NULL,
    [IstBrutto] bit NULL,
    [Kommentar] ntext NULL,
    [Historie] ntext NULL,
    [Feld1] nvarchar(4000) NULL,
    [Feld2] nvarchar(4000) NULL,
    [Feld3] nvarchar(4000) NULL,
    [Feld4] nvarchar(4000) NULL,
    [Feld5] nvarchar(4000) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [KundeFeld1] nvarchar(4000) NULL,
    [KundeFeld2] nvarchar(4000) NULL,
    [KundeFeld3] nvarchar(4000) NULL,
    [KundeFeld4] nvarchar(4000) NULL,
    [KundeFeld5] nvarchar(4000) NULL,
    [KundeZahl1] numeric(18,4) NULL,
    [KundeZahl2] numeric(18,4) NULL,
    [KundeZahl3] numeric(18,4) NULL,
    [KundeZahl4] numeric(18,4) NULL,
    [KundeZahl5] numeric(18,4) NULL,
    [KundeDatum1] datetime NULL,
    [KundeDatum2] datetime NULL,
    [KundeDatum3] datetime NULL,
    [Feld6] nvarchar(4000) NULL,
    [Feld7] nvarchar(4000) NULL,
    [Feld8] nvarchar(4000) NULL,
    [KundeFeld6] nvarchar(4000) NULL,
    [KundeFeld7] nvarchar(4000) NULL,
    [KundeFeld8] nvarchar(4000) NULL,
    [AmazonXML] ntext NULL,
    [NettoAbSchlagText1] nvarchar(4000) NULL,
    [NettoAbschlagBetrag] numeric(18,4) NULL,
    [ZfIncludeNote] nvarchar(4000) NULL,
    [ZfName] nvarchar(4000) NULL,
    [ZfLieferantennummer] nvarchar(4000) NULL,
    [ZfOrt] nvarchar(4000) NULL,
    [ZfLand] nvarchar(4000) NULL,
    [ZfAnschrift] nvarchar(4000) NULL,
    [ZfPostfach] nvarchar(4000) NULL,
    [ZfPlz] nvarchar(4000) NULL,
    [ZfTelefon] nvarchar(4000) NULL,
    [ZfEmail] nvarchar(4000) NULL,
    [ZfKontakt] nvarchar(4000) NULL,
    [ZfKontoInhaber] nvarchar(4000) NULL,
    [ZfKuerzel] nvarchar(4000) NULL,
    [ZfIban] nvarchar(4000) NULL,
    [ZfBankName] nvarchar(4000) NULL,
    [ZfBic] nvarchar(4000) NULL,
    [ZfLeitwegId] nvarchar(4000) NULL,
    [ZfBestellnummer] nvarchar(4000) NULL,
    [ZfSteuernummer] nvarchar(4000) NULL,
    [ZfUid] nvarchar(4000) NULL,
    [ZfSkonto1Text] nvarchar(4000) NULL,
    [ZfSkonto1Betrag] numeric(18,4) NULL,
    [ZfSkonto2Betrag] numeric(18,4) NULL,
    [ZfSkonto2Text] nvarchar(4000) NULL,
    [ZfProjektnummer] nvarchar(4000) NULL,
    [ZfVertragsnummer] nvarchar(4000) NULL,
    [ZfAuftragsnummer] nvarchar(4000) NULL,
    [ZfVergabenummer] nvarchar(4000) NULL,
    [ZfObjektkennung] nvarchar(4000) NULL,
    [ZfZahlungsbedingungen] nvarchar(4000) NULL,
    [ZfZahlungTyp] nvarchar(4000) NULL,
    [ZfFeld1] nvarchar(4000) NULL,
    [ZfFeld2] nvarchar(4000) NULL,
    [ZfFeld3] nvarchar(4000) NULL,
    [ZfFeld4] nvarchar(4000) NULL,
    [ZfFeld5] nvarchar(4000) NULL,
    [UstBefreiungText] nvarchar(4000) NULL,
    [Color] int NULL,
    [Feld9] nvarchar(4000) NULL,
    [Feld10] nvarchar(4000) NULL,
    [Feld11] nvarchar(4000) NULL,
    [Feld12] nvarchar(4000) NULL,
    [Feld13] nvarchar(4000) NULL,
    [Feld14] nvarchar(4000) NULL,
    [Feld15] nvarchar(4000) NULL,
    [Feld16] nvarchar(4000) NULL,
    [Feld17] nvarchar(4000) NULL,
    [Feld18] nvarchar(4000) NULL,
    [Feld19] nvarchar(4000) NULL,
    [Feld20] nvarchar(4000) NULL,
    [Zahl6] numeric(18,4) NULL,
    [Zahl7] numeric(18,4) NULL,
    [Zahl8] numeric(18,4) NULL,
    [Zahl9] numeric(18,4) NULL,
    [Zahl10] numeric(18,4) NULL,
    [Datum4] datetime NULL,
    [Datum5] datetime NULL,
    [Datum6] datetime NULL,
    [KundeZahl6] numeric(18,4) NULL,
    [KundeZahl7] numeric(18,4) NULL,
    [KundeZahl8] numeric(18,4) NULL,
    [KundeZahl9] numeric(18,4) NULL,
    [KundeZahl10] numeric(18,4) NULL,
    [KundeFeld9] nvarchar(4000) NULL,
    [KundeFeld10] nvarchar(4000) NULL,
    [KundeFeld11] nvarchar(4000) NULL,
    [KundeFeld12] nvarchar(4000) NULL,
    [KundeFeld13] nvarchar(4000) NULL,
    [KundeFeld14] nvarchar(4000) NULL,
    [KundeFeld15] nvarchar(4000) NULL,
    [KundeFeld16] nvarchar(4000) NULL,
    [KundeFeld17] nvarchar(4000) NULL,
    [KundeFeld18] nvarchar(4000) NULL,
    [KundeFeld19] nvarchar(4000) NULL,
    [KundeFeld20] nvarchar(4000) NULL,
    [KundeDatum4] datetime NULL,
    [KundeDatum5] datetime NULL,
    [KundeDatum6] datetime NULL,
    [KopftextID] int NULL,
    [HaupttextID] int NULL,
    [ExtratextID] int NULL,
    [SchlusstextID] int NULL,
    [ZfElectronicAddress] nvarchar(4000) NULL,
    [ZfElectronicAddressScheme] nvarchar(4000) NULL,
    [LiefName] nvarchar(4000) NULL,
    [LiefID] nvarchar(4000) NULL,
    [LiefGlobalID] nvarchar(4000) NULL,
    [LiefGlobalIDSchema] nvarchar(4000) NULL,
    [Email] nvarchar(4000) NULL,
    [ElectronicAddress] nvarchar(4000) NULL,
    [ElectronicAddressScheme] nvarchar(4000) NULL,
    [DatevDokID] nvarchar(4000) NULL,
    [DatevFeld1] nvarchar(4000) NULL,
    [DatevFeld2] nvarchar(4000) NULL,
    [DatevFeld3] nvarchar(4000) NULL,
    [DatevDatum1] datetime NULL,
    [Telefon] nvarchar(4000) NULL,
    [ZfFeld6] nvarchar(4000) NULL,
    [ZfFeld7] nvarchar(4000) NULL,
    [ZfFeld8] nvarchar(4000) NULL,
    [ZfFeld9] nvarchar(4000) NULL,
    [ZfFeld10] nvarchar(4000) NULL,
    [ZfDatum1] datetime NULL,
    [ZfDatum2] datetime NULL,
    [ZfDatum3] datetime NULL,
    [ZfZahl1] numeric(18,4) NULL,
    [ZfZahl2] numeric(18,4) NULL,
    [ZfZahl3] numeric(18,4) NULL,
    [KundeZfNameBT44] nvarchar(4000) NULL,
    [KundeZfFeld1] nvarchar(4000) NULL,
    [KundeZfFeld2] nvarchar(4000) NULL,
    [KundeZfFeld3] nvarchar(4000) NULL,
    [KundeZfFeld4] nvarchar(4000) NULL,
    [KundeZfFeld5] nvarchar(4000) NULL,
    [KundeZfFeld6] nvarchar(4000) NULL,
    [KundeZfFeld7] nvarchar(4000) NULL,
    [KundeZfFeld8] nvarchar(4000) NULL,
    [KundeZfFeld9] nvarchar(4000) NULL,
    [KundeZfFeld10] nvarchar(4000) NULL,
    [KundeZfDatum1] datetime NULL,
    [KundeZfDatum2] datetime NULL,
    [KundeZfDatum3] datetime NULL,
    [KundeZfZahl1] numeric(18,4) NULL,
    [KundeZfZahl2] numeric(18,4) NULL,
    [KundeZfZahl3] numeric(18,4) NULL,
    [ZfGlobalID] nvarchar(4000) NULL,
    [ZfGlobalIDSchema] nvarchar(4000) NULL,
    [GlobalID] nvarchar(4000) NULL,
    [GlobalIDSchema] nvarchar(4000) NULL,
    [KundeZfID] nvarchar(4000) NULL
);
GO

-- Creating table 'Einstellungen'
CREATE TABLE [Einstellungen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [Name] nvarchar(4000) NULL,
    [Value] ntext NULL
);
GO

-- Creating table 'Kunden'
CREATE TABLE [Kunden] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [Typ] nvarchar(4000) NULL,
    [Nummer] int NULL,
    [Anrede] nvarchar(4000) NULL,
    [Titel] nvarchar(4000) NULL,
    [Vorname] nvarchar(4000) NULL,
    [Nachname] nvarchar(4000) NULL,
    [Email] nvarchar(4000) NULL,
    [Email2] nvarchar(4000) NULL,
    [Homepage] nvarchar(4000) NULL,
    [Telefon] nvarchar(4000) NULL,
    [Mobil] nvarchar(4000) NULL,
    [Fax] nvarchar(4000) NULL,
    [Uid] nvarchar(4000) NULL,
    [MwstProzent] numeric(18,4) NULL,
    [RabattProzent] numeric(18,4) NULL,
    [Ansprechpartner] nvarchar(4000) NULL,
    [AdrStrasse] nvarchar(4000) NULL,
    [AdrPlz] nvarchar(4000) NULL,
    [AdrOrt] nvarchar(4000) NULL,
    [AdrLand] nvarchar(4000) NULL,
    [AdrPostfach] nvarchar(4000) NULL,
    [LiefStrasse] nvarchar(4000) NULL,
    [LiefPlz] nvarchar(4000) NULL,
    [LiefOrt] nvarchar(4000) NULL,
    [LiefLand] nvarchar(4000) NULL,
    [LiefPostfach] nvarchar(4000) NULL,
    [Kommentar] ntext NULL,
    [Zahlungsbedingungen] nvarchar(4000) NULL,
    [Lieferbedingungen] nvarchar(4000) NULL,
    [Firma] nvarchar(4000) NULL,
    [Registerdatum] datetime NOT NULL,
    [LiefIstAdr] bit NULL,
    [Name] nvarchar(4000) NULL,
    [Gruppe] nvarchar(4000) NULL,
    [Steuernummer] nvarchar(4000) NULL,
    [Abteilung] nvarchar(4000) NULL,
    [Kundenreferenz] nvarchar(4000) NULL,
    [Zahlungsziel] nvarchar(4000) NULL,
    [Iban] nvarchar(4000) NULL,
    [Bic] nvarchar(4000) NULL,
    [Feld1] nvarchar(4000) NULL,
    [Feld2] nvarchar(4000) NULL,
    [Feld3] nvarchar(4000) NULL,
    [Feld4] nvarchar(4000) NULL,
    [Feld5] nvarchar(4000) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [Wiedervorlagedatum] datetime NULL,
    [Wiedervorlagetext] nvarchar(4000) NULL,
    [Status] int NULL,
    [Feld6] nvarchar(4000) NULL,
    [Feld7] nvarchar(4000) NULL,
    [DSGVO] nvarchar(4000) NULL,
    [Feld8] nvarchar(4000) NULL,
    [Feld9] nvarchar(4000) NULL,
    [Feld10] nvarchar(4000) NULL,
    [Feld11] nvarchar(4000) NULL,
    [Feld12] nvarchar(4000) NULL,
    [Feld13] nvarchar(4000) NULL,
    [Feld14] nvarchar(4000) NULL,
    [Feld15] nvarchar(4000) NULL,
    [Feld16] nvarchar(4000) NULL,
    [Feld17] nvarchar(4000) NULL,
    [Feld18] nvarchar(4000) NULL,
    [Feld19] nvarchar(4000) NULL,
    [Feld20] nvarchar(4000) NULL,
    [Zahl6] numeric(18,4) NULL,
    [Zahl7] numeric(18,4) NULL,
    [Zahl8] numeric(18,4) NULL,
    [Zahl9] numeric(18,4) NULL,
    [Zahl10] numeric(18,4) NULL,
    [Datum4] datetime NULL,
    [Datum5] datetime NULL,
    [Datum6] datetime NULL,
    [KeineUSt] bit NULL,
    [Anhang] nvarchar(4000) NULL,
    [Newsletter] int NULL,
    [UstBefreiungText] nvarchar(4000) NULL,
    [Kontonummer] nvarchar(4000) NULL,
    [LiefName] nvarchar(4000) NULL,
    [LiefID] nvarchar(4000) NULL,
    [LiefGlobalID] nvarchar(4000) NULL,
    [LiefGlobalIDSchema] nvarchar(4000) NULL,
    [ZfFeld1] nvarchar(4000) NULL,
    [ZfFeld2] nvarchar(4000) NULL,
    [ZfFeld3] nvarchar(4000) NULL,
    [ZfFeld4] nvarchar(4000) NULL,
    [ZfFeld5] nvarchar(4000) NULL,
    [ZfFeld6] nvarchar(4000) NULL,
    [ZfFeld7] nvarchar(4000) NULL,
    [ZfFeld8] nvarchar(4000) NULL,
    [ZfFeld9] nvarchar(4000) NULL,
    [ZfFeld10] nvarchar(4000) NULL,
    [ZfDatum1] datetime NULL,
    [ZfDatum2] datetime NULL,
    [ZfDatum3] datetime NULL,
    [ZfZahl1] numeric(18,4) NULL,
    [ZfZahl2] numeric(18,4) NULL,
    [ZfZahl3] numeric(18,4) NULL,
    [GlobalID] nvarchar(4000) NULL,
    [GlobalIDSchema] nvarchar(4000) NULL,
    [ZfID] nvarchar(4000) NULL
);
GO

-- Creating table 'Positionen'
CREATE TABLE [Positionen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [DokumentID] int NOT NULL,
    [ProduktID] int NULL,
    [Name] nvarchar(4000) NULL,
    [Menge] numeric(18,4) NULL,
    [Netto] numeric(18,4) NULL,
    [Ustprozent] numeric(18,4) NULL,
    [Ustbetrag] numeric(18,4) NULL,
    [Brutto] numeric(18,4) NULL,
    [Beschreibung] ntext NULL,
    [Rabatt] numeric(18,4) NULL,
    [Rabattprozent] numeric(18,4) NULL,
    [Index] int NOT NULL,
    [Kategorie] nvarchar(4000) NULL,
    [Subkategorie] nvarchar(4000) NULL,
    [Einheit] nvarchar(4000) NULL,
    [PositionIndex] nvarchar(4000) NULL,
    [IstExtraPosition] bit NULL,
    [IstPreisBrutto] bit NULL,
    [Feld1] nvarchar(4000) NULL,
    [Feld2] nvarchar(4000) NULL,
    [Feld3] nvarchar(4000) NULL,
    [Feld4] nvarchar(4000) NULL,
    [Feld5] nvarchar(4000) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [Aufmass] ntext NULL,
    [Anhang] nvarchar(4000) NULL,
    [IstAlternativ] bit NULL,
    [Status] int NULL,
    [Feld6] nvarchar(4000) NULL,
    [Feld7] nvarchar(4000) NULL,
    [Feld8] nvarchar(4000) NULL,
    [LicenseKey] nvarchar(4000) NULL,
    [IstLohn] bit NULL,
    [Preiseinheit] numeric(18,4) NULL,
    [HiddenInfo] ntext NULL,
    [Einkaufspreis] numeric(18,4) NULL,
    [Feld9] nvarchar(4000) NULL,
    [Feld10] nvarchar(4000) NULL,
    [Feld11] nvarchar(4000) NULL,
    [Feld12] nvarchar(4000) NULL,
    [Feld13] nvarchar(4000) NULL,
    [Feld14] nvarchar(4000) NULL,
    [Feld15] nvarchar(4000) NULL,
    [Feld16] nvarchar(4000) NULL,
    [Feld17] nvarchar(4000) NULL,
    [Feld18] nvarchar(4000) NULL,
    [Feld19] nvarchar(4000) NULL,
    [Feld20] nvarchar(4000) NULL,
    [Zahl6] numeric(18,4) NULL,
    [Zahl7] numeric(18,4) NULL,
    [Zahl8] numeric(18,4) NULL,
    [Zahl9] numeric(18,4) NULL,
    [Zahl10] numeric(18,4) NULL,
    [Datum4] datetime NULL,
    [Datum5] datetime NULL,
    [Datum6] datetime NULL,
    [RtfTextID] int NULL,
    [ZfFeld1] nvarchar(4000) NULL,
    [ZfFeld2] nvarchar(4000) NULL,
    [ZfFeld3] nvarchar(4000) NULL,
    [ZfFeld4] nvarchar(4000) NULL,
    [ZfFeld5] nvarchar(4000) NULL,
    [ZfFeld6] nvarchar(4000) NULL,
    [ZfFeld7] nvarchar(4000) NULL,
    [ZfFeld8] nvarchar(4000) NULL,
    [ZfFeld9] nvarchar(4000) NULL,
    [ZfFeld10] nvarchar(4000) NULL,
    [ZfDatum1] datetime NULL,
    [ZfDatum2] datetime NULL,
    [ZfDatum3] datetime NULL,
    [ZfZahl1] numeric(18,4) NULL,
    [ZfZahl2] numeric(18,4) NULL,
    [ZfZahl3] numeric(18,4) NULL,
    [GlobalID] nvarchar(4000) NULL,
    [GlobalIDSchema] nvarchar(4000) NULL
);
GO

-- Creating table 'Produkte'
CREATE TABLE [Produkte] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [Nummer] int NULL,
    [Name] nvarchar(4000) NULL,
    [Kategorie] nvarchar(4000) NULL,
    [Gruppe] nvarchar(4000) NULL,
    [Einheit] nvarchar(4000) NULL,
    [Nettopreis] numeric(18,4) NULL,
    [Ust] numeric(18,4) NULL,
    [Barcode] nvarchar(4000) NULL,
    [Minimalpreis] numeric(18,4) NULL,
    [Maximalpreis] numeric(18,4) NULL,
    [Einkaufspreis] numeric(18,4) NULL,
    [Maximalerrabatt] numeric(18,4) NULL,
    [Gesperrt] bit NULL,
    [Lager] bit NULL,
    [Bestand] numeric(18,4) NULL,
    [Minimalbestand] numeric(18,4) NULL,
    [Maximalbestand] numeric(18,4) NULL,
    [Beschreibung] ntext NULL,
    [Kommentar] ntext NULL,
    [Bild] image NULL,
    [Registerdatum] datetime NOT NULL,
    [Fee] numeric(18,4) NULL,
    [Artikelnummer] nvarchar(4000) NULL,
    [StueckListe] ntext NULL,
    [Anhang] nvarchar(4000) NULL,
    [Staffelpreise] ntext NULL,
    [Feld1] nvarchar(4000) NULL,
    [Feld2] nvarchar(4000) NULL,
    [Feld3] nvarchar(4000) NULL,
    [Feld4] nvarchar(4000) NULL,
    [Feld5] nvarchar(4000) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [Status] int NULL,
    [Feld6] nvarchar(4000) NULL,
    [Feld7] nvarchar(4000) NULL,
    [Feld8] nvarchar(4000) NULL,
    [ASIN] nvarchar(4000) NULL,
    [Preiseinheit] numeric(18,4) NULL,
    [IstLohn] bit NULL,
    [Feld9] nvarchar(4000) NULL,
    [Feld10] nvarchar(4000) NULL,
    [Feld11] nvarchar(4000) NULL,
    [Feld12] nvarchar(4000) NULL,
    [Feld13] nvarchar(4000) NULL,
    [Feld14] nvarchar(4000) NULL,
    [Feld15] nvarchar(4000) NULL,
    [Feld16] nvarchar(4000) NULL,
    [Feld17] nvarchar(4000) NULL,
    [Feld18] nvarchar(4000) NULL,
    [Feld19] nvarchar(4000) NULL,
    [Feld20] nvarchar(4000) NULL,
    [Zahl6] numeric(18,4) NULL,
    [Zahl7] numeric(18,4) NULL,
    [Zahl8] numeric(18,4) NULL,
    [Zahl9] numeric(18,4) NULL,
    [Zahl10] numeric(18,4) NULL,
    [Datum4] datetime NULL,
    [Datum5] datetime NULL,
    [Datum6] datetime NULL,
    [RtfTextID] int NULL,
    [ZfFeld1] nvarchar(4000) NULL,
    [ZfFeld2] nvarchar(4000) NULL,
    [ZfFeld3] nvarchar(4000) NULL,
    [ZfFeld4] nvarchar(4000) NULL,
    [ZfFeld5] nvarchar(4000) NULL,
    [ZfFeld6] nvarchar(4000) NULL,
    [ZfFeld7] nvarchar(4000) NULL,
    [ZfFeld8] nvarchar(4000) NULL,
    [ZfFeld9] nvarchar(4000) NULL,
    [ZfFeld10] nvarchar(4000) NULL,
    [ZfDatum1] datetime NULL,
    [ZfDatum2] datetime NULL,
    [ZfDatum3] datetime NULL,
    [ZfZahl1] numeric(18,4) NULL,
    [ZfZahl2] numeric(18,4) NULL,
    [ZfZahl3] numeric(18,4) NULL,
    [GlobalID] nvarchar(4000) NULL,
    [GlobalIDSchema] nvarchar(4000) NULL
);
GO

-- Creating table 'Wiederholungen'
CREATE TABLE [Wiederholungen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [Von] datetime NULL,
    [BisDatum] datetime NULL,
    [BisAnzahl] int NULL,
    [Interval] int NULL,
    [IntervalTyp] nvarchar(4000) NULL,
    [LetzteBisDatum] datetime NULL,
    [LetzteBisAnzahl] int NULL,
    [KundenGruppe] nvarchar(4000) NULL,
    [IstAktiv] bit NOT NULL,
    [Betreff] nvarchar(4000) NULL,
    [Typ] int NULL,
    [DokumentID] int NOT NULL,
    [Status] int NULL
);
GO

-- Creating table 'Zeiterfassungen'
CREATE TABLE [Zeiterfassungen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Datum] datetime NULL,
    [LastDateChanged] datetime NOT NULL,
    [Beschreibung] ntext NULL,
    [Prio] nvarchar(4000) NULL,
    [Kategorie] nvarchar(4000) NULL,
    [Betreff] nvarchar(4000) NULL,
    [Ort_Location] nvarchar(4000) NULL,
    [Status] int NULL,
    [Referenz] ntext NULL,
    [Projekt] ntext NULL,
    [Von] datetime NULL,
    [Bis] datetime NULL,
    [RecurrenceInfo] ntext NULL,
    [ReminderInfo] ntext NULL,
    [Feld1] nvarchar(4000) NULL,
    [Feld2] nvarchar(4000) NULL,
    [Feld3] nvarchar(4000) NULL,
    [Feld4] nvarchar(4000) NULL,
    [Feld5] nvarchar(4000) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [StatusId] int NULL,
    [Type] int NULL,
    [AllDay] bit NULL,
    [PositionID] int NULL
);
GO

-- Creating table 'LicenseKeys'
CREATE TABLE [LicenseKeys] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Datum] datetime NULL,
    [LastDateChanged] datetime NOT NULL,
    [Key] nvarchar(4000) NULL,
    [Data] ntext NULL,
    [ProduktID] int NULL,
    [PositionID] int NULL,
    [Feld1] nvarchar(4000) NULL,
    [Feld2] nvarchar(4000) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL
);
GO

-- Creating table 'Anlagenbuchhaltung'
CREATE TABLE [Anlagenbuchhaltung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Datum] datetime NULL,
    [Anschaffung] datetime NULL,
    [Inbetriebnahme] datetime NULL,
    [LastDateChanged] datetime NOT NULL,
    [Beschreibung] ntext NULL,
    [Feld1] nvarchar(4000) NULL,
    [Feld2] nvarchar(4000) NULL,
    [Feld3] nvarchar(4000) NULL,
    [Feld4] nvarchar(4000) NULL,
    [Feld5] nvarchar(4000) NULL,
    [Name] nvarchar(4000) NULL,
    [Nummer] int NULL,
    [NutzungsdauerJahr] numeric(18,4) NULL,
    [AbschreibungType] int NULL,
    [Anschaffungswert] numeric(18,4) NULL,
    [VorzeitigeAfa] numeric(18,4) NULL,
    [IFBBetrag] numeric(18,4) NULL,
    [Status] int NULL,
    [Ort] nvarchar(4000) NULL,
    [NameIntern] nvarchar(4000) NULL,
    [Konto] nvarchar(4000) NULL,
    [Abgang] datetime NULL
);
GO

-- Creating table 'UserPassData'
CREATE TABLE [UserPassData] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Created] datetime NOT NULL,
    [DbName] nvarchar(4000) NULL,
    [CompanyName] nvarchar(4000) NULL,
    [Username] nvarchar(4000) NULL,
    [Password] nvarchar(4000) NULL,
    [DokumentID] int NULL
);
GO

-- Creating table 'Texte'
CREATE TABLE [Texte] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [TextVal] ntext NULL
);
GO

-- Creating table 'Anhaenge'
CREATE TABLE [Anhaenge] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(4000) NULL,
    [Value] image NULL,
    [Datum] datetime NULL,
    [Typ] smallint NULL,
    [DokumentID] int NULL,
    [AttachToEmail] bit NOT NULL,
    [KundeID] int NULL,
    [ProduktID] int NULL,
    [BuchungID] int  NULL
);
GO

-- Creating table 'ProduktKunde'
CREATE TABLE [ProduktKunde] (
    [Produkte_ID] int NOT NULL,
    [Lieferanten_ID] int NOT NULL
);
GO

ALTER TABLE [Buchungen]
ADD CONSTRAINT [PK_Buchungen]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [DokTexte]
ADD CONSTRAINT [PK_DokTexte]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Dokumente]
ADD CONSTRAINT [PK_Dokumente]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Einstellungen]
ADD CONSTRAINT [PK_Einstellungen]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Kunden]
ADD CONSTRAINT [PK_Kunden]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Positionen]
ADD CONSTRAINT [PK_Positionen]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Produkte]
ADD CONSTRAINT [PK_Produkte]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Wiederholungen]
ADD CONSTRAINT [PK_Wiederholungen]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Zeiterfassungen]
ADD CONSTRAINT [PK_Zeiterfassungen]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [LicenseKeys]
ADD CONSTRAINT [PK_LicenseKeys]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Anlagenbuchhaltung]
ADD CONSTRAINT [PK_Anlagenbuchhaltung]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [UserPassData]
ADD CONSTRAINT [PK_UserPassData]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Texte]
ADD CONSTRAINT [PK_Texte]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [Anhaenge]
ADD CONSTRAINT [PK_Anhaenge]
    PRIMARY KEY ([ID] );
GO

ALTER TABLE [ProduktKunde]
ADD CONSTRAINT [PK_ProduktKunde]
    PRIMARY KEY ([Produkte_ID], [Lieferanten_ID] );
GO

ALTER TABLE [Dokumente]
ADD CONSTRAINT [FK_Dokument_Kunde]
    FOREIGN KEY ([KundeID])
    REFERENCES [Kunden]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Positionen]
ADD CONSTRAINT [FK_Position_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Positionen]
ADD CONSTRAINT [FK_Position_Produkt]
    FOREIGN KEY ([ProduktID])
    REFERENCES [Produkte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Buchungen]
ADD CONSTRAINT [FK_Buchung_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Wiederholungen]
ADD CONSTRAINT [FK_Wiederholung_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [UserPassData]
ADD CONSTRAINT [FK_UserPassData_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Dokumente]
ADD CONSTRAINT [FK_Dokument_Kopftext]
    FOREIGN KEY ([KopftextID])
    REFERENCES [Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Dokumente]
ADD CONSTRAINT [FK_Dokument_Haupttext]
    FOREIGN KEY ([HaupttextID])
    REFERENCES [Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Dokumente]
ADD CONSTRAINT [FK_Dokument_Extratext]
    FOREIGN KEY ([ExtratextID])
    REFERENCES [Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Dokumente]
ADD CONSTRAINT [FK_Dokument_Schlusstext]
    FOREIGN KEY ([SchlusstextID])
    REFERENCES [Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Positionen]
ADD CONSTRAINT [FK_Position_RtfText]
    FOREIGN KEY ([RtfTextID])
    REFERENCES [Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Produkte]
ADD CONSTRAINT [FK_Produkt_RtfText]
    FOREIGN KEY ([RtfTextID])
    REFERENCES [Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [DokTexte]
ADD CONSTRAINT [FK_DokText_RtfText]
    FOREIGN KEY ([RtfTextID])
    REFERENCES [Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Anhaenge]
ADD CONSTRAINT [FK_Anhang_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Anhaenge]
ADD CONSTRAINT [FK_Anhang_Kunde]
    FOREIGN KEY ([KundeID])
    REFERENCES [Kunden]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Anhaenge]
ADD CONSTRAINT [FK_Anhang_Produkt]
    FOREIGN KEY ([ProduktID])
    REFERENCES [Produkte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [LicenseKeys]
ADD CONSTRAINT [FK_LicenseKey_Produkt]
    FOREIGN KEY ([ProduktID])
    REFERENCES [Produkte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [LicenseKeys]
ADD CONSTRAINT [FK_LicenseKey_Position]
    FOREIGN KEY ([PositionID])
    REFERENCES [Positionen]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Zeiterfassungen]
ADD CONSTRAINT [FK_Zeiterfassung_Position]
    FOREIGN KEY ([PositionID])
    REFERENCES [Positionen]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [Anhaenge]
ADD CONSTRAINT [FK_Anhang_Buchung]
    FOREIGN KEY ([BuchungID])
    REFERENCES [Buchungen]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [ProduktKunde]
ADD CONSTRAINT [FK_ProduktKunde_Produkt]
    FOREIGN KEY ([Produkte_ID])
    REFERENCES [Produkte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

ALTER TABLE [ProduktKunde]
ADD CONSTRAINT [FK_ProduktKunde_Kunde]
    FOREIGN KEY ([Lieferanten_ID])
    REFERENCES [Kunden]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;
GO

-- --------------------------------------------------
-- Script has ended
-- --------------------------------------------------
