/*
 * Writes a Datanorm file set into a fresh temporary folder and checks the records
 * DataNormParser.ParseFiles returns. The field initializer names the folder, the constructor
 * creates it and Dispose removes it, so Write only works between those steps. The first test
 * covers each record kind and passes the parsed records to the helpers that build category and
 * description text. The other two cover lines without a processing flag and a folder without any
 * Datanorm file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SelteFen.Datanorm;
using SelteFen.Datanorm.Enum;
using SelteFen.Datanorm.Satz;
using Xunit;

namespace SelteFen.Tests.ApiData
{
    /// <summary>
    /// A Datanorm file set as a supplier ships it (articles, goods groups, prices in their own
    /// files), parsed by DataNormParser.ParseFiles the way the Datanorm import page loads it.
    /// </summary>
    public class DatanormParserTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test writes into its own uniquely
        /// named folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dn-" + Guid.NewGuid().ToString("N"));

        public DatanormParserTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private void Write(string pName, params string[] pLines)
        {
            // Writes in code page 437, so the assertions on texts with umlauts also show that the
            // parser decodes the files with that code page.
            File.WriteAllLines(Path.Combine(_folder, pName), pLines, Encoding.GetEncoding(437));
        }

        [Fact]
        public void ParseFiles_ReadsAllRecordKindsOfAFileSet()
        {
            // The header is fixed width. The 8 characters of record type and six-digit date, two
            // 40-character texts and 35 blanks put the version 04 at offset 123 and the currency
            // at offset 125.
            var vHeader = "V 010124" + "Lieferant Müller".PadRight(40) + "Preisliste".PadRight(40) + "".PadRight(35) + "04" + "EUR";
            // The two T lines come in reverse order of their line numbers 2 and 1, which the
            // description check at the end needs in order to show sorting.
            Write("DATANORM.001",
                vHeader,
                "A;N;4711;;Kupferrohr;15 mm;1;2;M;12345;R1;10;LT1",
                "A;X;4712;;Ungültig;;1;0;St;100;;;",
                "B;N;4711;KUPFER;;K12;;;;4006381333931;;WG5;7;100;;",
                "T;N;LT1;;2;0;Zweite Zeile;;;",
                "T;N;LT1;;1;0;Erste Zeile;;;",
                "D;N;4711;1;1;;Länge 5 m;",
                "D;N;4711;2;E;LT1;;0",
                "R;N;R1;10");
            Write("DATANORM.WRG",
                "S;N;10;Rohre;WG5;Kupferrohre",
                "S;N;10;Rohre;WG5;Kupferrohre");
            // The P line holds two price groups, each with a price code and an amount with two
            // implied decimals: 850 gives 8.50 and 14000 gives 140.
            Write("DATPREIS.001",
                "P;A;4711;2;850;;;;;;;4711;1;14000;;;;;;");
            Write("README.TXT", "A;N;9999;;nicht lesen");

            var vSaetze = DataNormParser.ParseFiles(_folder).ToList();

            var vHeaderSatz = Assert.Single(vSaetze.OfType<DataNormHeader>());
            Assert.Equal(new DateTime(2024, 1, 1), vHeaderSatz.Datum);
            Assert.Equal("Lieferant Müller", vHeaderSatz.InformationsText1.Trim());
            Assert.Equal(4, vHeaderSatz.Version);
            Assert.Equal("EUR", vHeaderSatz.Währung);

            // The line with processing flag X is dropped, README.TXT is not read.
            var vArtikel = Assert.Single(vSaetze.OfType<DataNormHauptSatz1>());
            Assert.Equal(DataNormVerarbeitung.Neuanlage, vArtikel.Verarbeitung);
            Assert.Equal("4711", vArtikel.ArtikelNummer);
            Assert.Equal(PreisKennzeichen.Listenpreis, vArtikel.Preiskennzeichen);
            Assert.Equal(DataNormMengenEinheit.Per100, vArtikel.Preiseinheit);
            // The field 12345 is read with two implied decimals.
            Assert.Equal(123.45m, vArtikel.Preis);
            Assert.Equal("LT1", vArtikel.LangtextbausteinNummer);

            var vArtikel2 = Assert.Single(vSaetze.OfType<DataNormHauptSatz2>());
            Assert.Equal("4006381333931", vArtikel2.EAN);
            Assert.Equal("WG5", vArtikel2.Warengruppe);
            Assert.Equal(7, vArtikel2.Kostenart);

            // One P line with two price groups gives two price records.
            var vPreise = vSaetze.OfType<DataNormPreisSatz>().ToList();
            // The comparison is ordered, so the price records must follow the order of the groups
            // on the line.
            Assert.Equal(new[] { (PreisKennzeichen.Einkaufspreis, 8.50m), (PreisKennzeichen.Listenpreis, 140m) },
                vPreise.Select(pX => (pX.Preiskennzeichen, pX.Preis)));
            Assert.All(vPreise, pX => Assert.Equal("4711", pX.ArtikelNummer));

            // Goods groups: repeats are equal, so the page's Distinct keeps one; the category
            // joins both names.
            var vGruppe = Assert.Single(vSaetze.OfType<DataNormWarengruppeSatz>().Distinct());
            // The main group name and the sub group name are joined by " / ".
            Assert.Equal("Rohre / Kupferrohre", DataNormWarengruppeSatz.MakeKategorieTextFromWarengruppe(vGruppe));

            // Description: dimension line, then the inserted long text sorted by line number.
            var vTexte = vSaetze.OfType<DataNormTextSatz>().GroupBy(pX => pX.Langtextnummer).ToDictionary(pX => pX.Key, pX => pX.ToList());
            // Long texts are grouped by their number, so the second D line, which references LT1,
            // can pull in both T lines.
            var vBeschreibung = DataNormDimensionsSatz.MakeDimensionTextFromDimensionAndDimText(
                vSaetze.OfType<DataNormDimensionsSatz>().ToList(), vTexte);
            Assert.Equal(string.Join(Environment.NewLine, "Länge 5 m", "Erste Zeile", "Zweite Zeile"), vBeschreibung);
        }

        [Fact]
        public void ParseFiles_LinesWithEmptyProcessingFlag_AreSkipped()
        {
            // The B and D lines have an empty second field. Only the A line, with flag N, is
            // expected back.
            Write("DATANORM.001",
                "B;;4711;KUPFER;;K12;;;;4006381333931;;WG5;7;100;;",
                "D;;4711;1;1;;Länge 5 m;",
                "A;N;4711;;Kupferrohr;15 mm;1;2;M;12345;R1;10;LT1");

            var vSaetze = DataNormParser.ParseFiles(_folder).ToList();

            Assert.Equal("4711", Assert.Single(vSaetze.OfType<DataNormHauptSatz1>()).ArtikelNummer);
            Assert.Empty(vSaetze.OfType<DataNormHauptSatz2>());
            Assert.Empty(vSaetze.OfType<DataNormDimensionsSatz>());
        }

        [Fact]
        public void ParseFiles_FolderWithoutDatanormFiles_Throws()
        {
            Write("ARTIKEL.CSV", "A;N;1;;x");

            // ToList enumerates inside the lambda, so the exception is caught whether ParseFiles
            // throws on the call or while its records are iterated.
            Assert.Throws<DataNormParseException>(() => DataNormParser.ParseFiles(_folder).ToList());
        }
    }
}
