-- --------------------------------------------------
-- DDL script of the DbDal model (SQL Server)
-- --------------------------------------------------

-- --------------------------------------------------
-- Creating all tables
-- --------------------------------------------------

-- Creating table 'Buchungen'
CREATE TABLE [dbo].[Buchungen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [DokumentID] int NULL,
    [Typ] int NULL,
    [Nummer] int NULL,
    [Ust] numeric(18,4) NULL,
    [Netto] numeric(18,4) NULL,
    [Text] nvarchar(max) NULL,
    [Konto] nvarchar(max) NULL,
    [GKonto] nvarchar(max) NULL,
    [Datum] datetime NULL,
    [Feld1] nvarchar(max) NULL,
    [Feld2] nvarchar(max) NULL,
    [Feld3] nvarchar(max) NULL,
    [Feld4] nvarchar(max) NULL,
    [Feld5] nvarchar(max) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [Beleg] nvarchar(max) NULL,
    [Kommentar] nvarchar(max) NULL,
    [BelegDatum] datetime NULL,
    [Status] int NULL,
    [Feld6] nvarchar(max) NULL,
    [Feld7] nvarchar(max) NULL,
    [Feld8] nvarchar(max) NULL,
    [UstCodeStatus] nvarchar(max) NULL,
    [UstLand] nvarchar(max) NULL,
    [Historie] nvarchar(max) NULL,
    [DatevDokID] nvarchar(max) NULL
);

-- Creating table 'DokTexte'
CREATE TABLE [dbo].[DokTexte] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [DokumentTyp] int NOT NULL,
    [TextTyp] int NOT NULL,
    [Name] nvarchar(max) NULL,
    [Standard] bit NULL,
    [RtfTextID] int NULL
);

-- Creating table 'Dokumente'
CREATE TABLE [dbo].[Dokumente] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [KundeID] int NULL,
    [Typ] int NULL,
    [Name] nvarchar(max) NULL,
    [Datum] datetime NULL,
    [Status] int NULL,
    [Betreff] nvarchar(max) NULL,
    [Anrede] nvarchar(max) NULL,
    [Titel] nvarchar(max) NULL,
    [Vorname] nvarchar(max) NULL,
    [Nachname] nvarchar(max) NULL,
    [Ansprechpartner] nvarchar(max) NULL,
    [Firma] nvarchar(max) NULL,
    [AdrStrasse] nvarchar(max) NULL,
    [AdrPlz] nvarchar(max) NULL,
    [AdrOrt] nvarchar(max) NULL,
    [AdrLand] nvarchar(max) NULL,
    [Brutto] numeric(18,4) NULL,
    [Ust] numeric(18,4) NULL,
    [Netto] numeric(18,4) NULL,
    [Rabatt] numeric(18,4) NULL,
    [Offen] numeric(18,4) NULL,
    [Waehrung] nvarchar(max) NULL,
    [Mahnstatus] int NULL,
    [Nextmahnung] datetime NULL,
    [Reporttemplate] nvarchar(max) NULL,
    [LiefStrasse] nvarchar(max) NULL,
    [LiefPlz] nvarchar(max) NULL,
    [LiefOrt] nvarchar(max) NULL,
    [LiefLand] nvarchar(max) NULL,
    [Nummer] int NULL,
    [Uid] nvarchar(max) NULL,
    [Sachbearbeiter] nvarchar(max) NULL,
    [Steuernummer] nvarchar(max) NULL,
    [Referenz] nvarchar(max) NULL,
    [LiefIstAdr] bit NULL,
    [Abteilung] nvarchar(max) NULL,
    [Kundenreferenz] nvarchar(max) NULL,
    [AdrPostfach] nvarchar(max) NULL,
    [LiefPostfach] nvarchar(max) NULL,
    [ZuAbSchlagText1] nvarchar(max) NULL,
    [ZuAbSchlagBetrag1] numeric(18,4) NULL,
    [ZuAbSchlagText2] nvarchar(max) NULL,
    [ZuAbSchlagBetrag2] numeric(18,4) NULL,
    [ZuAbSchlagText3] nvarchar(max) NULL,
    [ZuAbSchlagBetrag3] numeric(18,4) NULL,
    [ZuAbSchlagText4] nvarchar(max) NULL,
    [ZuAbSchlagBetrag4] numeric(18,4) NULL,
    [KeineUSt] bit NULL,
    [Leistungsdatum] datetime NULL,
    [Zahldatum] datetime NULL,
    [Anhang] nvarchar(max) NULL,
    [LeistungsdatumBis] datetime NULL,
    [IstBrutto] bit NULL,
    [Kommentar] nvarchar(max) NULL,
    [Historie] nvarchar(max) NULL,
    [Feld1] nvarchar(max) NULL,
    [Feld2] nvarchar(max) NULL,
    [Feld3] nvarchar(max) NULL,
    [Feld4] nvarchar(max) NULL,
    [Feld5] nvarchar(max) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [KundeFeld1] nvarchar(max) NULL,
    [KundeFeld2] nvarchar(max) NULL,
    [KundeFeld3] nvarchar(max) NULL,
    [KundeFeld4] nvarchar(max) NULL,
    [KundeFeld5] nvarchar(max) NULL,
    [KundeZahl1] numeric(18,4) NULL,
    [KundeZahl2] numeric(18,4) NULL,
    [KundeZahl3] numeric(18,4) NULL,
    [KundeZahl4] numeric(18,4) NULL,
    [KundeZahl5] numeric(18,4) NULL,
    [KundeDatum1] datetime NULL,
    [KundeDatum2] datetime NULL,
    [KundeDatum3] datetime NULL,
    [Feld6] nvarchar(max) NULL,
    [Feld7] nvarchar(max) NULL,
    [Feld8] nvarchar(max) NULL,
    [KundeFeld6] nvarchar(max) NULL,
    [KundeFeld7] nvarchar(max) NULL,
    [KundeFeld8] nvarchar(max) NULL,
    [AmazonXML] nvarchar(max) NULL,
    [NettoAbSchlagText1] nvarchar(max) NULL,
    [NettoAbschlagBetrag] numeric(18,4) NULL,
    [ZfIncludeNote] nvarchar(max) NULL,
    [ZfName] nvarchar(max) NULL,
    [ZfLieferantennummer] nvarchar(max) NULL,
    [ZfOrt] nvarchar(max) NULL,
    [ZfLand] nvarchar(max) NULL,
    [ZfAnschrift] nvarchar(max) NULL,
    [ZfPostfach] nvarchar(max) NULL,
    [ZfPlz] nvarchar(max) NULL,
    [ZfTelefon] nvarchar(max) NULL,
    [ZfEmail] nvarchar(max) NULL,
    [ZfKontakt] nvarchar(max) NULL,
    [ZfKontoInhaber] nvarchar(max) NULL,
    [ZfKuerzel] nvarchar(max) NULL,
    [ZfIban] nvarchar(max) NULL,
    [ZfBankName] nvarchar(max) NULL,
    [ZfBic] nvarchar(max) NULL,
    [ZfLeitwegId] nvarchar(max) NULL,
    [ZfBestellnummer] nvarchar(max) NULL,
    [ZfSteuernummer] nvarchar(max) NULL,
    [ZfUid] nvarchar(max) NULL,
    [ZfSkonto1Text] nvarchar(max) NULL,
    [ZfSkonto1Betrag] numeric(18,4) NULL,
    [ZfSkonto2Betrag] numeric(18,4) NULL,
    [ZfSkonto2Text] nvarchar(max) NULL,
    [ZfProjektnummer] nvarchar(max) NULL,
    [ZfVertragsnummer] nvarchar(max) NULL,
    [ZfAuftragsnummer] nvarchar(max) NULL,
    [ZfVergabenummer] nvarchar(max) NULL,
    [ZfObjektkennung] nvarchar(max) NULL,
    [ZfZahlungsbedingungen] nvarchar(max) NULL,
    [ZfZahlungTyp] nvarchar(max) NULL,
    [ZfFeld1] nvarchar(max) NULL,
    [ZfFeld2] nvarchar(max) NULL,
    [ZfFeld3] nvarchar(max) NULL,
    [ZfFeld4] nvarchar(max) NULL,
    [ZfFeld5] nvarchar(max) NULL,
    [UstBefreiungText] nvarchar(max) NULL,
    [Color] int NULL,
    [Feld9] nvarchar(max) NULL,
    [Feld10] nvarchar(max) NULL,
    [Feld11] nvarchar(max) NULL,
    [Feld12] nvarchar(max) NULL,
    [Feld13] nvarchar(max) NULL,
    [Feld14] nvarchar(max) NULL,
    [Feld15] nvarchar(max) NULL,
    [Feld16] nvarchar(max) NULL,
    [Feld17] nvarchar(max) NULL,
    [Feld18] nvarchar(max) NULL,
    [Feld19] nvarchar(max) NULL,
    [Feld20] nvarchar(max) NULL,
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
    [KundeFeld9] nvarchar(max) NULL,
    [KundeFeld10] nvarchar(max) NULL,
    [KundeFeld11] nvarchar(max) NULL,
    [KundeFeld12] nvarchar(max) NULL,
    [KundeFeld13] nvarchar(max) NULL,
    [KundeFeld14] nvarchar(max) NULL,
    [KundeFeld15] nvarchar(max) NULL,
    [KundeFeld16] nvarchar(max) NULL,
    [KundeFeld17] nvarchar(max) NULL,
    [KundeFeld18] nvarchar(max) NULL,
    [KundeFeld19] nvarchar(max) NULL,
    [KundeFeld20] nvarchar(max) NULL,
    [KundeDatum4] datetime NULL,
    [KundeDatum5] datetime NULL,
    [KundeDatum6] datetime NULL,
    [KopftextID] int NULL,
    [HaupttextID] int NULL,
    [ExtratextID] int NULL,
    [SchlusstextID] int NULL,
    [ZfElectronicAddress] nvarchar(max) NULL,
    [ZfElectronicAddressScheme] nvarchar(max) NULL,
    [LiefName] nvarchar(max) NULL,
    [LiefID] nvarchar(max) NULL,
    [LiefGlobalID] nvarchar(max) NULL,
    [LiefGlobalIDSchema] nvarchar(max) NULL,
    [Email] nvarchar(max) NULL,
    [ElectronicAddress] nvarchar(max) NULL,
    [ElectronicAddressScheme] nvarchar(max) NULL,
    [DatevDokID] nvarchar(max) NULL,
    [DatevFeld1] nvarchar(max) NULL,
    [DatevFeld2] nvarchar(max) NULL,
    [DatevFeld3] nvarchar(max) NULL,
    [DatevDatum1] datetime NULL,
    [Telefon] nvarchar(max) NULL,
    [ZfFeld6] nvarchar(max) NULL,
    [ZfFeld7] nvarchar(max) NULL,
    [ZfFeld8] nvarchar(max) NULL,
    [ZfFeld9] nvarchar(max) NULL,
    [ZfFeld10] nvarchar(max) NULL,
    [ZfDatum1] datetime NULL,
    [ZfDatum2] datetime NULL,
    [ZfDatum3] datetime NULL,
    [ZfZahl1] numeric(18,4) NULL,
    [ZfZahl2] numeric(18,4) NULL,
    [ZfZahl3] numeric(18,4) NULL,
    [KundeZfNameBT44] nvarchar(max) NULL,
    [KundeZfFeld1] nvarchar(max) NULL,
    [KundeZfFeld2] nvarchar(max) NULL,
    [KundeZfFeld3] nvarchar(max) NULL,
    [KundeZfFeld4] nvarchar(max) NULL,
    [KundeZfFeld5] nvarchar(max) NULL,
    [KundeZfFeld6] nvarchar(max) NULL,
    [KundeZfFeld7] nvarchar(max) NULL,
    [KundeZfFeld8] nvarchar(max) NULL,
    [KundeZfFeld9] nvarchar(max) NULL,
    [KundeZfFeld10] nvarchar(max) NULL,
    [KundeZfDatum1] datetime NULL,
    [KundeZfDatum2] datetime NULL,
    [KundeZfDatum3] datetime NULL,
    [KundeZfZahl1] numeric(18,4) NULL,
    [KundeZfZahl2] numeric(18,4) NULL,
    [KundeZfZahl3] numeric(18,4) NULL,
    [ZfGlobalID] nvarchar(max) NULL,
    [ZfGlobalIDSchema] nvarchar(max) NULL,
    [GlobalID] nvarchar(max) NULL,
    [GlobalIDSchema] nvarchar(max) NULL,
    [KundeZfID] nvarchar(max) NULL
);

-- Creating table 'Einstellungen'
CREATE TABLE [dbo].[Einstellungen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [Name] nvarchar(max) NULL,
    [Value] nvarchar(max) NULL
);

-- Creating table 'Kunden'
CREATE TABLE [dbo].[Kunden] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [Typ] nvarchar(max) NULL,
    [Nummer] int NULL,
    [Anrede] nvarchar(max) NULL,
    [Titel] nvarchar(max) NULL,
    [Vorname] nvarchar(max) NULL,
    [Nachname] nvarchar(max) NULL,
    [Email] nvarchar(max) NULL,
    [Email2] nvarchar(max) NULL,
    [Homepage] nvarchar(max) NULL,
    [Telefon] nvarchar(max) NULL,
    [Mobil] nvarchar(max) NULL,
    [Fax] nvarchar(max) NULL,
    [Uid] nvarchar(max) NULL,
    [MwstProzent] numeric(18,4) NULL,
    [RabattProzent] numeric(18,4) NULL,
    [Ansprechpartner] nvarchar(max) NULL,
    [AdrStrasse] nvarchar(max) NULL,
    [AdrPlz] nvarchar(max) NULL,
    [AdrOrt] nvarchar(max) NULL,
    [AdrLand] nvarchar(max) NULL,
    [AdrPostfach] nvarchar(max) NULL,
    [LiefStrasse] nvarchar(max) NULL,
    [LiefPlz] nvarchar(max) NULL,
    [LiefOrt] nvarchar(max) NULL,
    [LiefLand] nvarchar(max) NULL,
    [LiefPostfach] nvarchar(max) NULL,
    [Kommentar] nvarchar(max) NULL,
    [Zahlungsbedingungen] nvarchar(max) NULL,
    [Lieferbedingungen] nvarchar(max) NULL,
    [Firma] nvarchar(max) NULL,
    [Registerdatum] datetime NOT NULL,
    [LiefIstAdr] bit NULL,
    [Name] nvarchar(max) NULL,
    [Gruppe] nvarchar(max) NULL,
    [Steuernummer] nvarchar(max) NULL,
    [Abteilung] nvarchar(max) NULL,
    [Kundenreferenz] nvarchar(max) NULL,
    [Zahlungsziel] nvarchar(max) NULL,
    [Iban] nvarchar(max) NULL,
    [Bic] nvarchar(max) NULL,
    [Feld1] nvarchar(max) NULL,
    [Feld2] nvarchar(max) NULL,
    [Feld3] nvarchar(max) NULL,
    [Feld4] nvarchar(max) NULL,
    [Feld5] nvarchar(max) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [Wiedervorlagedatum] datetime NULL,
    [Wiedervorlagetext] nvarchar(max) NULL,
    [Status] int NULL,
    [Feld6] nvarchar(max) NULL,
    [Feld7] nvarchar(max) NULL,
    [DSGVO] nvarchar(max) NULL,
    [Feld8] nvarchar(max) NULL,
    [Feld9] nvarchar(max) NULL,
    [Feld10] nvarchar(max) NULL,
    [Feld11] nvarchar(max) NULL,
    [Feld12] nvarchar(max) NULL,
    [Feld13] nvarchar(max) NULL,
    [Feld14] nvarchar(max) NULL,
    [Feld15] nvarchar(max) NULL,
    [Feld16] nvarchar(max) NULL,
    [Feld17] nvarchar(max) NULL,
    [Feld18] nvarchar(max) NULL,
    [Feld19] nvarchar(max) NULL,
    [Feld20] nvarchar(max) NULL,
    [Zahl6] numeric(18,4) NULL,
    [Zahl7] numeric(18,4) NULL,
    [Zahl8] numeric(18,4) NULL,
    [Zahl9] numeric(18,4) NULL,
    [Zahl10] numeric(18,4) NULL,
    [Datum4] datetime NULL,
    [Datum5] datetime NULL,
    [Datum6] datetime NULL,
    [KeineUSt] bit NULL,
    [Anhang] nvarchar(max) NULL,
    [Newsletter] int NULL,
    [UstBefreiungText] nvarchar(max) NULL,
    [Kontonummer] nvarchar(max) NULL,
    [LiefName] nvarchar(max) NULL,
    [LiefID] nvarchar(max) NULL,
    [LiefGlobalID] nvarchar(max) NULL,
    [LiefGlobalIDSchema] nvarchar(max) NULL,
    [ZfFeld1] nvarchar(max) NULL,
    [ZfFeld2] nvarchar(max) NULL,
    [ZfFeld3] nvarchar(max) NULL,
    [ZfFeld4] nvarchar(max) NULL,
    [ZfFeld5] nvarchar(max) NULL,
    [ZfFeld6] nvarchar(max) NULL,
    [ZfFeld7] nvarchar(max) NULL,
    [ZfFeld8] nvarchar(max) NULL,
    [ZfFeld9] nvarchar(max) NULL,
    [ZfFeld10] nvarchar(max) NULL,
    [ZfDatum1] datetime NULL,
    [ZfDatum2] datetime NULL,
    [ZfDatum3] datetime NULL,
    [ZfZahl1] numeric(18,4) NULL,
    [ZfZahl2] numeric(18,4) NULL,
    [ZfZahl3] numeric(18,4) NULL,
    [GlobalID] nvarchar(max) NULL,
    [GlobalIDSchema] nvarchar(max) NULL,
    [ZfID] nvarchar(max) NULL
);

-- Creating table 'Positionen'
CREATE TABLE [dbo].[Positionen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [DokumentID] int NOT NULL,
    [ProduktID] int NULL,
    [Name] nvarchar(max) NULL,
    [Menge] numeric(18,4) NULL,
    [Netto] numeric(18,4) NULL,
    [Ustprozent] numeric(18,4) NULL,
    [Ustbetrag] numeric(18,4) NULL,
    [Brutto] numeric(18,4) NULL,
    [Beschreibung] nvarchar(max) NULL,
    [Rabatt] numeric(18,4) NULL,
    [Rabattprozent] numeric(18,4) NULL,
    [Index] int NOT NULL,
    [Kategorie] nvarchar(max) NULL,
    [Subkategorie] nvarchar(max) NULL,
    [Einheit] nvarchar(max) NULL,
    [PositionIndex] nvarchar(max) NULL,
    [IstExtraPosition] bit NULL,
    [IstPreisBrutto] bit NULL,
    [Feld1] nvarchar(max) NULL,
    [Feld2] nvarchar(max) NULL,
    [Feld3] nvarchar(max) NULL,
    [Feld4] nvarchar(max) NULL,
    [Feld5] nvarchar(max) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [Aufmass] nvarchar(max) NULL,
    [Anhang] nvarchar(max) NULL,
    [IstAlternativ] bit NULL,
    [Status] int NULL,
    [Feld6] nvarchar(max) NULL,
    [Feld7] nvarchar(max) NULL,
    [Feld8] nvarchar(max) NULL,
    [LicenseKey] nvarchar(max) NULL,
    [IstLohn] bit NULL,
    [Preiseinheit] numeric(18,4) NULL,
    [HiddenInfo] nvarchar(max) NULL,
    [Einkaufspreis] numeric(18,4) NULL,
    [Feld9] nvarchar(max) NULL,
    [Feld10] nvarchar(max) NULL,
    [Feld11] nvarchar(max) NULL,
    [Feld12] nvarchar(max) NULL,
    [Feld13] nvarchar(max) NULL,
    [Feld14] nvarchar(max) NULL,
    [Feld15] nvarchar(max) NULL,
    [Feld16] nvarchar(max) NULL,
    [Feld17] nvarchar(max) NULL,
    [Feld18] nvarchar(max) NULL,
    [Feld19] nvarchar(max) NULL,
    [Feld20] nvarchar(max) NULL,
    [Zahl6] numeric(18,4) NULL,
    [Zahl7] numeric(18,4) NULL,
    [Zahl8] numeric(18,4) NULL,
    [Zahl9] numeric(18,4) NULL,
    [Zahl10] numeric(18,4) NULL,
    [Datum4] datetime NULL,
    [Datum5] datetime NULL,
    [Datum6] datetime NULL,
    [RtfTextID] int NULL,
    [ZfFeld1] nvarchar(max) NULL,
    [ZfFeld2] nvarchar(max) NULL,
    [ZfFeld3] nvarchar(max) NULL,
    [ZfFeld4] nvarchar(max) NULL,
    [ZfFeld5] nvarchar(max) NULL,
    [ZfFeld6] nvarchar(max) NULL,
    [ZfFeld7] nvarchar(max) NULL,
    [ZfFeld8] nvarchar(max) NULL,
    [ZfFeld9] nvarchar(max) NULL,
    [ZfFeld10] nvarchar(max) NULL,
    [ZfDatum1] datetime NULL,
    [ZfDatum2] datetime NULL,
    [ZfDatum3] datetime NULL,
    [ZfZahl1] numeric(18,4) NULL,
    [ZfZahl2] numeric(18,4) NULL,
    [ZfZahl3] numeric(18,4) NULL,
    [GlobalID] nvarchar(max) NULL,
    [GlobalIDSchema] nvarchar(max) NULL
);

-- Creating table 'Produkte'
CREATE TABLE [dbo].[Produkte] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [Nummer] int NULL,
    [Name] nvarchar(max) NULL,
    [Kategorie] nvarchar(max) NULL,
    [Gruppe] nvarchar(max) NULL,
    [Einheit] nvarchar(max) NULL,
    [Nettopreis] numeric(18,4) NULL,
    [Ust] numeric(18,4) NULL,
    [Barcode] nvarchar(max) NULL,
    [Minimalpreis] numeric(18,4) NULL,
    [Maximalpreis] numeric(18,4) NULL,
    [Einkaufspreis] numeric(18,4) NULL,
    [Maximalerrabatt] numeric(18,4) NULL,
    [Gesperrt] bit NULL,
    [Lager] bit NULL,
    [Bestand] numeric(18,4) NULL,
    [Minimalbestand] numeric(18,4) NULL,
    [Maximalbestand] numeric(18,4) NULL,
    [Beschreibung] nvarchar(max) NULL,
    [Kommentar] nvarchar(max) NULL,
    [Bild] varbinary(max) NULL,
    [Registerdatum] datetime NOT NULL,
    [Fee] numeric(18,4) NULL,
    [Artikelnummer] nvarchar(max) NULL,
    [StueckListe] nvarchar(max) NULL,
    [Anhang] nvarchar(max) NULL,
    [Staffelpreise] nvarchar(max) NULL,
    [Feld1] nvarchar(max) NULL,
    [Feld2] nvarchar(max) NULL,
    [Feld3] nvarchar(max) NULL,
    [Feld4] nvarchar(max) NULL,
    [Feld5] nvarchar(max) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Zahl3] numeric(18,4) NULL,
    [Zahl4] numeric(18,4) NULL,
    [Zahl5] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL,
    [Datum3] datetime NULL,
    [Status] int NULL,
    [Feld6] nvarchar(max) NULL,
    [Feld7] nvarchar(max) NULL,
    [Feld8] nvarchar(max) NULL,
    [ASIN] nvarchar(max) NULL,
    [Preiseinheit] numeric(18,4) NULL,
    [IstLohn] bit NULL,
    [Feld9] nvarchar(max) NULL,
    [Feld10] nvarchar(max) NULL,
    [Feld11] nvarchar(max) NULL,
    [Feld12] nvarchar(max) NULL,
    [Feld13] nvarchar(max) NULL,
    [Feld14] nvarchar(max) NULL,
    [Feld15] nvarchar(max) NULL,
    [Feld16] nvarchar(max) NULL,
    [Feld17] nvarchar(max) NULL,
    [Feld18] nvarchar(max) NULL,
    [Feld19] nvarchar(max) NULL,
    [Feld20] nvarchar(max) NULL,
    [Zahl6] numeric(18,4) NULL,
    [Zahl7] numeric(18,4) NULL,
    [Zahl8] numeric(18,4) NULL,
    [Zahl9] numeric(18,4) NULL,
    [Zahl10] numeric(18,4) NULL,
    [Datum4] datetime NULL,
    [Datum5] datetime NULL,
    [Datum6] datetime NULL,
    [RtfTextID] int NULL,
    [ZfFeld1] nvarchar(max) NULL,
    [ZfFeld2] nvarchar(max) NULL,
    [ZfFeld3] nvarchar(max) NULL,
    [ZfFeld4] nvarchar(max) NULL,
    [ZfFeld5] nvarchar(max) NULL,
    [ZfFeld6] nvarchar(max) NULL,
    [ZfFeld7] nvarchar(max) NULL,
    [ZfFeld8] nvarchar(max) NULL,
    [ZfFeld9] nvarchar(max) NULL,
    [ZfFeld10] nvarchar(max) NULL,
    [ZfDatum1] datetime NULL,
    [ZfDatum2] datetime NULL,
    [ZfDatum3] datetime NULL,
    [ZfZahl1] numeric(18,4) NULL,
    [ZfZahl2] numeric(18,4) NULL,
    [ZfZahl3] numeric(18,4) NULL,
    [GlobalID] nvarchar(max) NULL,
    [GlobalIDSchema] nvarchar(max) NULL
);

-- Creating table 'Wiederholungen'
CREATE TABLE [dbo].[Wiederholungen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [Von] datetime NULL,
    [BisDatum] datetime NULL,
    [BisAnzahl] int NULL,
    [Interval] int NULL,
    [IntervalTyp] nvarchar(max) NULL,
    [LetzteBisDatum] datetime NULL,
    [LetzteBisAnzahl] int NULL,
    [KundenGruppe] nvarchar(max) NULL,
    [IstAktiv] bit NOT NULL,
    [Betreff] nvarchar(max) NULL,
    [Typ] int NULL,
    [DokumentID] int NOT NULL,
    [Status] int NULL
);

-- Creating table 'Zeiterfassungen'
CREATE TABLE [dbo].[Zeiterfassungen] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Datum] datetime NULL,
    [LastDateChanged] datetime NOT NULL,
    [Beschreibung] nvarchar(max) NULL,
    [Prio] nvarchar(max) NULL,
    [Kategorie] nvarchar(max) NULL,
    [Betreff] nvarchar(max) NULL,
    [Ort_Location] nvarchar(max) NULL,
    [Status] int NULL,
    [Referenz] nvarchar(max) NULL,
    [Projekt] nvarchar(max) NULL,
    [Von] datetime NULL,
    [Bis] datetime NULL,
    [RecurrenceInfo] nvarchar(max) NULL,
    [ReminderInfo] nvarchar(max) NULL,
    [Feld1] nvarchar(max) NULL,
    [Feld2] nvarchar(max) NULL,
    [Feld3] nvarchar(max) NULL,
    [Feld4] nvarchar(max) NULL,
    [Feld5] nvarchar(max) NULL,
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

-- Creating table 'LicenseKeys'
CREATE TABLE [dbo].[LicenseKeys] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Datum] datetime NULL,
    [LastDateChanged] datetime NOT NULL,
    [Key] nvarchar(max) NULL,
    [Data] nvarchar(max) NULL,
    [ProduktID] int NULL,
    [PositionID] int NULL,
    [Feld1] nvarchar(max) NULL,
    [Feld2] nvarchar(max) NULL,
    [Zahl1] numeric(18,4) NULL,
    [Zahl2] numeric(18,4) NULL,
    [Datum1] datetime NULL,
    [Datum2] datetime NULL
);

-- Creating table 'Anlagenbuchhaltung'
CREATE TABLE [dbo].[Anlagenbuchhaltung] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Datum] datetime NULL,
    [Anschaffung] datetime NULL,
    [Inbetriebnahme] datetime NULL,
    [LastDateChanged] datetime NOT NULL,
    [Beschreibung] nvarchar(max) NULL,
    [Feld1] nvarchar(max) NULL,
    [Feld2] nvarchar(max) NULL,
    [Feld3] nvarchar(max) NULL,
    [Feld4] nvarchar(max) NULL,
    [Feld5] nvarchar(max) NULL,
    [Name] nvarchar(max) NULL,
    [Nummer] int NULL,
    [NutzungsdauerJahr] numeric(18,4) NULL,
    [AbschreibungType] int NULL,
    [Anschaffungswert] numeric(18,4) NULL,
    [VorzeitigeAfa] numeric(18,4) NULL,
    [IFBBetrag] numeric(18,4) NULL,
    [Status] int NULL,
    [Ort] nvarchar(max) NULL,
    [NameIntern] nvarchar(max) NULL,
    [Konto] nvarchar(max) NULL,
    [Abgang] datetime NULL
);

-- Creating table 'UserPassData'
CREATE TABLE [dbo].[UserPassData] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Created] datetime NOT NULL,
    [DbName] nvarchar(max) NULL,
    [CompanyName] nvarchar(max) NULL,
    [Username] nvarchar(max) NULL,
    [Password] nvarchar(max) NULL,
    [DokumentID] int NULL
);

-- Creating table 'Texte'
CREATE TABLE [dbo].[Texte] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastDateChanged] datetime NULL,
    [TextVal] nvarchar(max) NULL
);

-- Creating table 'Anhaenge'
CREATE TABLE [dbo].[Anhaenge] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(max) NULL,
    [Value] varbinary(max) NULL,
    [Datum] datetime NULL,
    [Typ] smallint NULL,
    [DokumentID] int NULL,
    [AttachToEmail] bit NOT NULL,
    [KundeID] int NULL,
    [ProduktID] int NULL,
    [BuchungID] int  NULL
);

-- Creating table 'ProduktKunde'
CREATE TABLE [dbo].[ProduktKunde] (
    [Produkte_ID] int NOT NULL,
    [Lieferanten_ID] int NOT NULL
);

ALTER TABLE [dbo].[Buchungen]
ADD CONSTRAINT [PK_Buchungen]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[DokTexte]
ADD CONSTRAINT [PK_DokTexte]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Dokumente]
ADD CONSTRAINT [PK_Dokumente]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Einstellungen]
ADD CONSTRAINT [PK_Einstellungen]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Kunden]
ADD CONSTRAINT [PK_Kunden]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Positionen]
ADD CONSTRAINT [PK_Positionen]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Produkte]
ADD CONSTRAINT [PK_Produkte]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Wiederholungen]
ADD CONSTRAINT [PK_Wiederholungen]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Zeiterfassungen]
ADD CONSTRAINT [PK_Zeiterfassungen]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[LicenseKeys]
ADD CONSTRAINT [PK_LicenseKeys]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Anlagenbuchhaltung]
ADD CONSTRAINT [PK_Anlagenbuchhaltung]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[UserPassData]
ADD CONSTRAINT [PK_UserPassData]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Texte]
ADD CONSTRAINT [PK_Texte]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[Anhaenge]
ADD CONSTRAINT [PK_Anhaenge]
    PRIMARY KEY ([ID] );

ALTER TABLE [dbo].[ProduktKunde]
ADD CONSTRAINT [PK_ProduktKunde]
    PRIMARY KEY ([Produkte_ID], [Lieferanten_ID] );

ALTER TABLE [dbo].[Dokumente]
ADD CONSTRAINT [FK_Dokument_Kunde]
    FOREIGN KEY ([KundeID])
    REFERENCES [dbo].[Kunden]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Positionen]
ADD CONSTRAINT [FK_Position_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [dbo].[Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Positionen]
ADD CONSTRAINT [FK_Position_Produkt]
    FOREIGN KEY ([ProduktID])
    REFERENCES [dbo].[Produkte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Buchungen]
ADD CONSTRAINT [FK_Buchung_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [dbo].[Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Wiederholungen]
ADD CONSTRAINT [FK_Wiederholung_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [dbo].[Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[UserPassData]
ADD CONSTRAINT [FK_UserPassData_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [dbo].[Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Dokumente]
ADD CONSTRAINT [FK_Dokument_Kopftext]
    FOREIGN KEY ([KopftextID])
    REFERENCES [dbo].[Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Dokumente]
ADD CONSTRAINT [FK_Dokument_Haupttext]
    FOREIGN KEY ([HaupttextID])
    REFERENCES [dbo].[Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Dokumente]
ADD CONSTRAINT [FK_Dokument_Extratext]
    FOREIGN KEY ([ExtratextID])
    REFERENCES [dbo].[Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Dokumente]
ADD CONSTRAINT [FK_Dokument_Schlusstext]
    FOREIGN KEY ([SchlusstextID])
    REFERENCES [dbo].[Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Positionen]
ADD CONSTRAINT [FK_Position_RtfText]
    FOREIGN KEY ([RtfTextID])
    REFERENCES [dbo].[Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Produkte]
ADD CONSTRAINT [FK_Produkt_RtfText]
    FOREIGN KEY ([RtfTextID])
    REFERENCES [dbo].[Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[DokTexte]
ADD CONSTRAINT [FK_DokText_RtfText]
    FOREIGN KEY ([RtfTextID])
    REFERENCES [dbo].[Texte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Anhaenge]
ADD CONSTRAINT [FK_Anhang_Dokument]
    FOREIGN KEY ([DokumentID])
    REFERENCES [dbo].[Dokumente]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Anhaenge]
ADD CONSTRAINT [FK_Anhang_Kunde]
    FOREIGN KEY ([KundeID])
    REFERENCES [dbo].[Kunden]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Anhaenge]
ADD CONSTRAINT [FK_Anhang_Produkt]
    FOREIGN KEY ([ProduktID])
    REFERENCES [dbo].[Produkte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[LicenseKeys]
ADD CONSTRAINT [FK_LicenseKey_Produkt]
    FOREIGN KEY ([ProduktID])
    REFERENCES [dbo].[Produkte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[LicenseKeys]
ADD CONSTRAINT [FK_LicenseKey_Position]
    FOREIGN KEY ([PositionID])
    REFERENCES [dbo].[Positionen]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Zeiterfassungen]
ADD CONSTRAINT [FK_Zeiterfassung_Position]
    FOREIGN KEY ([PositionID])
    REFERENCES [dbo].[Positionen]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[Anhaenge]
ADD CONSTRAINT [FK_Anhang_Buchung]
    FOREIGN KEY ([BuchungID])
    REFERENCES [dbo].[Buchungen]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[ProduktKunde]
ADD CONSTRAINT [FK_ProduktKunde_Produkt]
    FOREIGN KEY ([Produkte_ID])
    REFERENCES [dbo].[Produkte]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE [dbo].[ProduktKunde]
ADD CONSTRAINT [FK_ProduktKunde_Kunde]
    FOREIGN KEY ([Lieferanten_ID])
    REFERENCES [dbo].[Kunden]
        ([ID])
    ON DELETE NO ACTION ON UPDATE NO ACTION;

-- --------------------------------------------------
-- Script has ended
-- --------------------------------------------------
