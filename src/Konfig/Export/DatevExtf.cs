/*
 * A booking batch in the DATEV format (EXTF, header version 700, category 21 "Buchungsstapel",
 * format version 13): the header line with consultant, client, fiscal year start, account length
 * and period, the line of column names, then one line per booking. Texts are quoted, amounts have
 * a decimal comma and no group separators, the voucher date is day and month (TTMM), and the file
 * is written in code page 1252. ExtfID names the consultant, client and period, so two exports of
 * the same period get the same ID; the upload window keys its import history by it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SelteFen.Konfig.Export
{
    /// <summary>
    /// One booking line. The property names are the export grid's FieldName bindings.
    /// </summary>
    public class DatevExtfBuchung
    {
        /// <summary>Amount without sign; the sign is in SollHaben.</summary>
        public decimal Umsatz { get; set; }
        /// <summary>"S" when Konto is debited, "H" when it is credited.</summary>
        public string SollHaben { get; set; }
        public string Konto { get; set; }
        public string Gegenkonto { get; set; }
        public DateTime? Belegdatum { get; set; }
        public string Belegfeld1 { get; set; }
        public string Buchungstext { get; set; }
        /// <summary>ID of the receipt uploaded to the service; written as a BEDI link.</summary>
        public string BelegId { get; set; }
    }

    public class DatevExtfFile
    {
        /// <summary>
        /// Columns 1 to 20 of the booking batch; the format allows the later columns to be left out.
        /// </summary>
        public static readonly string[] Spalten =
        {
            "Umsatz (ohne Soll/Haben-Kz)", "Soll/Haben-Kennzeichen", "WKZ Umsatz", "Kurs", "Basis-Umsatz", "WKZ Basis-Umsatz",
            "Konto", "Gegenkonto (ohne BU-Schlüssel)", "BU-Schlüssel", "Belegdatum", "Belegfeld 1", "Belegfeld 2", "Skonto",
            "Buchungstext", "Postensperre", "Diverse Adressnummer", "Geschäftspartnerbank", "Sachverhalt", "Zinssperre", "Beleglink"
        };

        public string Berater { get; set; }
        public string Mandant { get; set; }
        public DateTime WjBeginn { get; set; }
        public int Sachkontenlaenge { get; set; } = 4;
        public DateTime DatumVon { get; set; }
        public DateTime DatumBis { get; set; }
        public DateTime ErzeugtAm { get; set; } = DateTime.Now;
        public List<DatevExtfBuchung> Buchungen { get; set; } = new List<DatevExtfBuchung>();

        /// <summary>
        /// Consultant, client and period, e.g. "29098_55003_20240101_20240331".
        /// </summary>
        public string ExtfID => $"{Berater?.Trim()}_{Mandant?.Trim()}_{DatumVon:yyyyMMdd}_{DatumBis:yyyyMMdd}";

        /// <summary>
        /// The fiscal year start for the period: day and month of pWjBeginn (1 January when unset)
        /// in the year that holds pVon.
        /// </summary>
        public static DateTime GetWjBeginn(DateTime? pWjBeginn, DateTime pVon)
        {
            var vBeginn = new DateTime(pVon.Year, pWjBeginn?.Month ?? 1, pWjBeginn?.Day ?? 1);
            return vBeginn > pVon ? vBeginn.AddYears(-1) : vBeginn;
        }

        public string GetHeaderLine()
        {
            var vFields = new object[]
            {
                Text("EXTF"), 700, 21, Text("Buchungsstapel"), 13, ErzeugtAm.ToString("yyyyMMddHHmmssfff"), "", Text(""), Text("SelteFen"), Text(""),
                Berater?.Trim(), Mandant?.Trim(), WjBeginn.ToString("yyyyMMdd"), Sachkontenlaenge, DatumVon.ToString("yyyyMMdd"), DatumBis.ToString("yyyyMMdd"),
                Text(Cut(ExtfID, 30)), Text(""), 1, 0, 0, Text("EUR"), "", Text(""), "", "", Text(""), "", "", Text(""), Text("")
            };
            return string.Join(";", vFields);
        }

        public string GetLine(DatevExtfBuchung pBuchung)
        {
            var vFields = new[]
            {
                pBuchung.Umsatz.ToString("0.00", CultureInfo.GetCultureInfo("de-DE")), Text(pBuchung.SollHaben), Text("EUR"), "", "", Text(""),
                pBuchung.Konto, pBuchung.Gegenkonto, Text(""), pBuchung.Belegdatum?.ToString("ddMM"), Text(Cut(pBuchung.Belegfeld1, 36)), Text(""), "",
                Text(Cut(pBuchung.Buchungstext, 60)), "", Text(""), "", "", "", Text(string.IsNullOrEmpty(pBuchung.BelegId) ? "" : $"BEDI \"{pBuchung.BelegId}\"")
            };
            return string.Join(";", vFields);
        }

        public IEnumerable<string> GetLines()
        {
            yield return GetHeaderLine();
            yield return string.Join(";", Spalten);
            foreach (var vBuchung in Buchungen)
                yield return GetLine(vBuchung);
        }

        /// <summary>
        /// Overwrites pPath in code page 1252, without byte order mark.
        /// </summary>
        public void Write(string pPath)
        {
            File.WriteAllLines(pPath, GetLines(), Encoding.GetEncoding(1252));
        }

        private static string Text(string pText)
        {
            return "\"" + (pText ?? "").Replace("\"", "\"\"") + "\"";
        }

        private static string Cut(string pText, int pLength)
        {
            return pText != null && pText.Length > pLength ? pText.Substring(0, pLength) : pText;
        }
    }
}
