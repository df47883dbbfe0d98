/*
 * Builds a sample document for the given type and returns it. It picks the document number from
 * AppSettings, creates a default document and fills in an example address and five sample
 * positions. For payment reminders and dunning letters it replaces those positions with one open
 * invoice, the configured fee lines and an interest line. Totals are computed once before the
 * interest is added, because the interest is taken from the gross total, and again at the end so
 * they include it. All final positions are also added to AppData.PositionDict.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects.DataClasses;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.DAL.TestData
{
    public static class TestDataGenerator
    {
        /// <summary>
        /// The optional texts are handed unchanged to DokumentDal.CreateDefault, so a null text
        /// reaches that method as null.
        /// </summary>
        public static Dokument GetDokument(DokumentTyp pDokumentTyp, string pKopftext = null, string pHaupttext = null,
            string pExtratext = null, string pSchlusstext = null)
        {
            // zahl and zahl2 are the quantities 1 and 2. betr is the net price 100 of the ordinary
            // sample lines, and betr2 is the gross amount 2500 of the open invoice in reminders
            // and dunning letters.
            var zahl = 1;
            var betr = 100;
            var zahl2 = 2;
            var betr2 = 2500;
            // Rechnungnummer is the fallback for every type not listed in the switch, including
            // the reminder and dunning types. Rechnung2 to Rechnung10 and ERechnung each take
            // their own configured number.
            var rn = AppSettings.Rechnungnummer;
            switch (pDokumentTyp)
            {
                case DokumentTyp.Rechnung2:
                    rn = AppSettings.Rechnung2nummer;
                    break;
                case DokumentTyp.Rechnung3:
                    rn = AppSettings.Rechnung3nummer;
                    break;
                case DokumentTyp.Rechnung4:
                    rn = AppSettings.Rechnung4nummer;
                    break;
                case DokumentTyp.Rechnung5:
                    rn = AppSettings.Rechnung5nummer;
                    break;
                case DokumentTyp.Rechnung6:
                    rn = AppSettings.Rechnung6nummer;
                    break;
                case DokumentTyp.Rechnung7:
                    rn = AppSettings.Rechnung7nummer;
                    break;
                case DokumentTyp.Rechnung8:
                    rn = AppSettings.Rechnung8nummer;
                    break;
                case DokumentTyp.Rechnung9:
                    rn = AppSettings.Rechnung9nummer;
                    break;
                case DokumentTyp.Rechnung10:
                    rn = AppSettings.Rechnung10nummer;
                    break;
                case DokumentTyp.ERechnung:
                    rn = AppSettings.ERechnungnummer;
                    break;
            }

            // The chosen number and the optional texts go into the default document. The address,
            // salutation, name and company set next are fixed example values.
            var dok = DokumentDal.CreateDefault(pDokumentTyp, rn, pHaupttext, pKopftext, pExtratext, pSchlusstext, null, false, true);
                dok.AdrLand = "Deutschland";
                dok.AdrOrt = "Berlin";
                dok.AdrPlz = "12345";
                dok.AdrStrasse = "Hauptstraße 123/1";
                dok.Anrede = AppDataSettings.Localization.AppSettings.Frau;
                dok.Vorname ="Sabine";
                dok.Nachname = "Maier";
                dok.Firma = "Kunde GmbH.";
                // Assigning a new EntityCollection replaces any positions the default document
                // holds. Indexes run 1 to 5, quantities are 1, 2, 1, 1, 1, and every line is
                // entered as net (IstPreisBrutto false) at 100. The first two lines use
                // StandardUst. The last three use Ust1, Ust2 and Ust3 when VerrechneUst is set,
                // and StandardUst otherwise.
                dok.Position = new EntityCollection<Position>
                {
                   new Position
                    {
                        DokumentID = dok.ID,
                        Index = 1,
                        Name = "Produkt A (Beispiel)",
                        Beschreibung = "Dieses Produkt dient als Beispiel um die richtigen Einstellungen zu setzen.",
                        Kategorie = "Produkt",
                        Subkategorie = string.Empty,
                        Menge = zahl,
                        Einheit = "Stk.",
                        IstPreisBrutto = false,
                        Netto = betr,
                        Ustprozent = AppSettings.StandardUst
                    },
                    new Position
                    {
                        DokumentID = dok.ID,
                        Index = 2,
                        Name = "Produkt B",
                        Beschreibung = "Beschreibung von Produkt B. Text Text Text",
                        Kategorie = "Produkt",
                        Subkategorie = string.Empty,
                        Menge = zahl2,
                        Einheit = "Stk.",
                        IstPreisBrutto = false,
                        Netto = betr,
                        Ustprozent = AppSettings.StandardUst
                    },
                    new Position
                    {
                        DokumentID = dok.ID,
                        Index = 3,
                        Name = "Produkt mit Umsatzsteuer USt./MwSt. Satz 1",
                        Beschreibung = "Beschreibung Produkt mit Umsatzsteuer USt./MwSt. Satz 1.",
                        Kategorie = "USt. Sätze",
                        Subkategorie = string.Empty,
                        IstPreisBrutto = false,
                        Menge = zahl,
                        Netto = betr,
                        Ustprozent = AppSettings.VerrechneUst ? AppSettings.Ust1 : AppSettings.StandardUst
                    },
                    new Position
                    {
                        DokumentID = dok.ID,
                        Index = 4,
                        Name = "Produkt mit Umsatzsteuer USt./MwSt. Satz 2",
                        Beschreibung = "Beschreibung Produkt mit Umsatzsteuer USt./MwSt. Satz 2.",
                        Kategorie = "USt. Sätze",
                        Subkategorie = string.Empty,
                        IstPreisBrutto = false,
                        Menge = zahl,
                        Netto = betr,
                        Ustprozent = AppSettings.VerrechneUst ? AppSettings.Ust2: AppSettings.StandardUst
                    },
                    new Position
                    {
                        DokumentID = dok.ID,
                        Index = 5,
                        Name = "Produkt mit Umsatzsteuer USt./MwSt. Satz 3",
                        Beschreibung = "Beschreibung Produkt mit Umsatzsteuer USt./MwSt. Satz 3.",
                        Kategorie = "USt. Sätze",
                        Subkategorie = string.Empty,
                        IstPreisBrutto = false,
                        Menge = zahl,
                        Netto = betr,
                        Ustprozent = AppSettings.VerrechneUst ? AppSettings.Ust3 : AppSettings.StandardUst
                    }
                };

                // Reminder and dunning types drop the sample products and instead list one open
                // invoice, the fee lines and the interest line.
                if (pDokumentTyp == DokumentTyp.Zahlungserinnerung || pDokumentTyp == DokumentTyp.ErsteMahnung || pDokumentTyp == DokumentTyp.LetzteMahnung )
                {
                    dok.Referenz = "Re 2/2013";
                    // The service date is one day before the document date, or one day before now
                    // when the document has no date.
                    dok.Leistungsdatum = dok.Datum.GetValueOrDefault(DateTime.Now).AddDays(-1);
                    // The collection object is kept but emptied, so the numbering below restarts
                    // at 1.
                    dok.Position.Clear();
                    var labelIndex = 1;
                    // The open invoice is entered as a gross amount of 2500 with Ustprozent 0.
                    dok.Position.Add(new Position()
                    {
                        DokumentID = dok.ID,
                        Index = labelIndex,
                        Name = "Offene Rechnung: Re 2/2013 - Sanierung Wohnzimmer",
                        Beschreibung = "Betreff, Lieferung oder Dienstleistung z.B. Sanierung Wohnzimmer",
                        Subkategorie = string.Empty,
                        Menge = zahl,
                        Ustprozent = 0,
                         
                        IstPreisBrutto = true,
                        Brutto = betr2
                    });

                    // Fee lines accumulate by stage. This reminder fee line is added for all three
                    // types, so a first dunning letter can show two fee lines and a last dunning
                    // letter three. Each line appears only when the fee setting it checks is not
                    // null.
                    if ((pDokumentTyp == DokumentTyp.Zahlungserinnerung || pDokumentTyp == DokumentTyp.ErsteMahnung || pDokumentTyp == DokumentTyp.LetzteMahnung ) && AppSettings.MahnungZahlungserinnerungGebühr != null)
                    { 
                        dok.Position.Add(new Position
                        {
                            DokumentID = dok.ID,
                            Index = ++labelIndex,
                            Name = "Mahnkosten " + AppSettings.MahnungZahlungserinnerungBez,
                            Beschreibung = "Mahnkosten und Gebühren",
                            Subkategorie = string.Empty,
                            Menge = zahl,
                            IstPreisBrutto = true,
                            Brutto = AppSettings.MahnungZahlungserinnerungGebühr,
                            Ustprozent = 0
                        });
                    }

                    // The second fee line, named with MahnungErsteMahnungBez, is added only for
                    // the first and last dunning letters.
                    if (( pDokumentTyp == DokumentTyp.ErsteMahnung || pDokumentTyp == DokumentTyp.LetzteMahnung ) && AppSettings.MahnungErsteMahnungGebühr != null)
                    {
                        dok.Position.Add(new Position
                        {
                            DokumentID = dok.ID,
                            Index = ++labelIndex,
                            Name = "Mahnkosten " + AppSettings.MahnungErsteMahnungBez,
                            Beschreibung = "Mahnkosten und Gebühren",
                            Subkategorie = string.Empty,
                            Menge = zahl,
                            IstPreisBrutto = true,
                            Brutto = AppSettings.MahnungErsteMahnungGebühr,
                            Ustprozent = 0
                        });
                    }

                    // The third fee line is added only for the last dunning letter and uses
                    // MahnungLetzteMahnungGebühr as its gross amount.
                    if (pDokumentTyp == DokumentTyp.LetzteMahnung && AppSettings.MahnungLetzteMahnungGebühr != null)
                    {
                        dok.Position.Add(new Position
                        {
                            DokumentID = dok.ID,
                            Index = ++labelIndex,
                            Name = "Mahnkosten " + AppSettings.MahnungLetzteMahnungBez,
                            Beschreibung = "Mahnkosten und Gebühren",
                            Subkategorie = string.Empty,
                            Menge = zahl,
                            IstPreisBrutto = true,
                            Brutto = AppSettings.MahnungLetzteMahnungGebühr,
                            Ustprozent = 0
                        });
                    }

                    // Totals must be computed here, while only the open invoice and fee lines
                    // exist, because each interest block below reads GesamtPreisBrutto as its
                    // base.
                    dok.Calc();

                    var zaehl = AppSettings.MahnungZahlungserinnerungFrist;
                    var z = AppSettings.MahnungZahlungserinnerungZinsen;
                    // Only the block matching the document type runs, and only when both the rate
                    // and the period are set. Otherwise no interest line is added and Nextmahnung
                    // is not set here.
                    if (pDokumentTyp == DokumentTyp.Zahlungserinnerung && (z != null && zaehl != null))
                    {
                        // After the null check, ?? 0 only unwraps the nullable period into a plain
                        // value for CalculateZinsen, AddDays and the text.
                        var zaehl2 = zaehl ?? 0;
                        var zz = Helpers.CalculateZinsen(dok.GesamtPreisBrutto, z, zaehl2);

                        // The next reminder falls the period's number of days after the document
                        // date, or after now when there is no date. For example, a period of 14
                        // gives 14 days later.
                        dok.Nextmahnung = dok.Datum.GetValueOrDefault(DateTime.Now).AddDays(Convert.ToDouble(zaehl2));
                        // The p2 format multiplies the rate by 100 and shows two decimals, so a
                        // rate of 0.05 reads as 5.00 % (separator and spacing follow the current
                        // culture), followed by the day count.
                        var zh = $"Mahnzinsen in der Höhe von {z:p2} für {zaehl2} Tage Zahlungsverzug";

                        dok.Position.Add(new Position
                        {
                            DokumentID = dok.ID,
                            Index = ++labelIndex,
                            Name = "Mahnzinsen",
                            Beschreibung = zh,
                            Subkategorie = string.Empty,
                            Menge = zahl,
                            IstPreisBrutto = true,
                            Brutto = zz,
                            Ustprozent = 0
                        });
                    }

                    var z1 = AppSettings.MahnungErsteMahnungZinsen;
                    var z1zaehl = AppSettings.MahnungErsteMahnungFrist;
                    // This block repeats the reminder logic using the first-dunning rate and
                    // period.
                    if (pDokumentTyp == DokumentTyp.ErsteMahnung && (z1 != null && z1zaehl != null))
                    {
                        var zaehl2 = z1zaehl ?? 0;
                        var zz2 = Helpers.CalculateZinsen(dok.GesamtPreisBrutto, z1, zaehl2);

                        dok.Nextmahnung = dok.Datum.GetValueOrDefault(DateTime.Now).AddDays(Convert.ToDouble(zaehl2));
                        var zh = $"Mahnzinsen in der Höhe von {z1:p2} für {zaehl2} Tage Zahlungsverzug";

                        dok.Position.Add(new Position
                        {
                            DokumentID = dok.ID,
                            Index = ++labelIndex,
                            Name = "Mahnzinsen",
                            Beschreibung = zh,
                            Subkategorie = string.Empty,
                            Menge = zahl,
                            IstPreisBrutto = true,
                            Brutto = zz2,
                            Ustprozent = 0
                        });
                    }

                    var l = AppSettings.MahnungLetzteMahnungZinsen;
                    var lzaehl = AppSettings.MahnungLetzteMahnungFrist;
                    // This block repeats the reminder logic using the last-dunning rate and
                    // period.
                    if (pDokumentTyp == DokumentTyp.LetzteMahnung && (l != null && lzaehl != null ))
                    {
                        var zaehl3 = lzaehl ?? 0;
                        var zz3 = Helpers.CalculateZinsen(dok.GesamtPreisBrutto, l, zaehl3);

                        dok.Nextmahnung = dok.Datum.GetValueOrDefault(DateTime.Now).AddDays(Convert.ToDouble(zaehl3));
                        var zh = $"Mahnzinsen in der Höhe von {l:p2} für {zaehl3} Tage Zahlungsverzug";

                        dok.Position.Add(new Position
                        {
                            DokumentID = dok.ID,
                            Index = ++labelIndex,
                            Name = "Mahnzinsen",
                            Beschreibung = zh,
                            Subkategorie = string.Empty,
                            Menge = zahl,
                            IstPreisBrutto = true,
                            Brutto = zz3,
                            Ustprozent = 0
                        });
                    }
                }

            // All final positions are added to the shared AppData.PositionDict: the five sample
            // products, or the invoice, fee and interest lines for reminder and dunning types.
            AppData.PositionDict.AddRange(dok.Position);
            // Totals are recomputed so they include any interest line added after the first Calc.
            // For the non-dunning types this is the only Calc. The VAT item list is built
            // afterwards with recalc false.
            dok.Calc();
            dok.CalcUStItemList(pPosAttached: false);
            return dok;

        }
    }
}
