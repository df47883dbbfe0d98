/*
 * Writes the sales ledger (Rechnungsausgangsbuch) of the document screen's DATEV menu item: one
 * semicolon-separated line per document with date, number, customer number and name, VAT ID and
 * the net, VAT and gross totals. Dates use the short date and amounts two decimals of the current
 * culture, like the position export ExportArCsvFile.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using SelteFen.AppDataSettings;
using SelteFen.DAL;

namespace SelteFen.UserControls
{
    internal static class DatevRechnungsausgangsbuch
    {
        internal static void WriteToFile(string pFileName, List<Dokument> pDokumente)
        {
            const string vDelimiter = ";";
            StringBuilder vBuilder = new StringBuilder();
            vBuilder.AppendLine("Belegdatum" + vDelimiter + "Belegnummer" + vDelimiter + "Kundennummer" + vDelimiter + "Kunde" + vDelimiter
                + "UID" + vDelimiter + "Nettobetrag" + vDelimiter + "Steuer" + vDelimiter + "Bruttobetrag");

            foreach (Dokument vDokument in pDokumente)
            {
                Kunde vKunde = AppData.KundeList.GetById(vDokument.KundeID);
                // Delimiters inside names become commas, so a name cannot add columns.
                string vKundenBezeichnung = (vKunde?.Name ?? vDokument.KundenBezeichnung)?.Replace(vDelimiter, ",");

                vBuilder.AppendLine($"{vDokument.Datum:d}" + vDelimiter
                                    + vDokument.Name?.Replace(vDelimiter, ",") + vDelimiter
                                    + vKunde?.Nummer + vDelimiter
                                    + vKundenBezeichnung + vDelimiter
                                    + vDokument.Uid + vDelimiter
                                    + $"{vDokument.GesamtPreisNetto:N2}" + vDelimiter
                                    + $"{vDokument.GesamtUst:N2}" + vDelimiter
                                    + $"{vDokument.GesamtPreisBrutto:N2}");
            }

            File.WriteAllText(pFileName, vBuilder.ToString(), Encoding.Default);
        }
    }
}
