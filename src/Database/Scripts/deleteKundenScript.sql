UPDATE [Dokumente] SET [KundeID] = NULL WHERE [KundeID] IS NOT NULL
DELETE FROM [Anhaenge] WHERE [KundeID] IS NOT NULL
DELETE FROM [ProduktKunde]
DELETE FROM [Kunden]
