UPDATE [Positionen] SET [ProduktID] = NULL WHERE [ProduktID] IS NOT NULL
UPDATE [LicenseKeys] SET [ProduktID] = NULL WHERE [ProduktID] IS NOT NULL
DELETE FROM [Anhaenge] WHERE [ProduktID] IS NOT NULL
DELETE FROM [ProduktKunde]
DELETE FROM [Produkte]
