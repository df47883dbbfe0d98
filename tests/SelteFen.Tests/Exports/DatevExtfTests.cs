using System;
using System.IO;
using System.Linq;
using System.Text;
using SelteFen.Konfig.Export;
using Xunit;

namespace SelteFen.Tests.Exports
{
    public class DatevExtfTests
    {
        [Fact]
        public void Write_HeaderColumnsAndBookingLines()
        {
            var vFile = new DatevExtfFile
            {
                Berater = "29098", Mandant = "55003", WjBeginn = new DateTime(2024, 1, 1), Sachkontenlaenge = 4,
                DatumVon = new DateTime(2024, 3, 1), DatumBis = new DateTime(2024, 3, 31), ErzeugtAm = new DateTime(2024, 4, 2, 10, 11, 12, 345)
            };
            vFile.Buchungen.Add(new DatevExtfBuchung
            {
                Umsatz = 1234.5m, SollHaben = "S", Konto = "4930", Gegenkonto = "1200", Belegdatum = new DateTime(2024, 3, 5),
                Belegfeld1 = "RE-2024-0001-ABCDEFGHIJKLMNOPQRSTUVWXYZ", Buchungstext = "Büro \"Papier\" " + new string('x', 70), BelegId = "6f1c0c4a"
            });
            vFile.Buchungen.Add(new DatevExtfBuchung { Umsatz = 0.1m, SollHaben = "H", Konto = "1400", Gegenkonto = "8400" });
            var vPath = Path.GetTempFileName();

            vFile.Write(vPath);
            var vLines = File.ReadAllLines(vPath, Encoding.GetEncoding(1252));

            Assert.Equal(4, vLines.Length);
            var vHeader = vLines[0].Split(';');
            Assert.Equal(31, vHeader.Length);
            Assert.Equal(new[] { "\"EXTF\"", "700", "21", "\"Buchungsstapel\"", "13", "20240402101112345" }, vHeader.Take(6));
            Assert.Equal(new[] { "29098", "55003", "20240101", "4", "20240301", "20240331", "\"29098_55003_20240301_20240331\"" }, vHeader.Skip(10).Take(7));
            Assert.Equal("\"EUR\"", vHeader[21]);
            Assert.Equal(vFile.ExtfID, "29098_55003_20240301_20240331");
            Assert.Equal(DatevExtfFile.Spalten, vLines[1].Split(';'));

            var vLine = vLines[2].Split(';');
            Assert.Equal(20, vLine.Length);
            Assert.Equal(new[] { "1234,50", "\"S\"", "\"EUR\"" }, vLine.Take(3));
            Assert.Equal(new[] { "4930", "1200", "\"\"", "0503", "\"RE-2024-0001-ABCDEFGHIJKLMNOPQRSTUVW\"" }, vLine.Skip(6).Take(5));
            Assert.Equal("\"Büro \"\"Papier\"\" " + new string('x', 46) + "\"", vLine[13]);
            Assert.Equal("\"BEDI \"\"6f1c0c4a\"\"\"", vLine[19]);
            Assert.Equal(new[] { "0,10", "\"H\"", "\"EUR\"", "", "", "\"\"", "1400", "8400", "\"\"", "" }, vLines[3].Split(';').Take(10));
            Assert.Equal("\"\"", vLines[3].Split(';')[19]);
        }

        [Fact]
        public void GetWjBeginn_TakesDayAndMonthInTheYearHoldingTheStart()
        {
            Assert.Equal(new DateTime(2024, 1, 1), DatevExtfFile.GetWjBeginn(null, new DateTime(2024, 3, 15)));
            Assert.Equal(new DateTime(2023, 7, 1), DatevExtfFile.GetWjBeginn(new DateTime(2019, 7, 1), new DateTime(2024, 3, 15)));
            Assert.Equal(new DateTime(2024, 7, 1), DatevExtfFile.GetWjBeginn(new DateTime(2019, 7, 1), new DateTime(2024, 7, 1)));
        }
    }
}
