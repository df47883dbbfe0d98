/*
 * Progress message that the customer, product and Datanorm imports hand to their
 * BackgroundWorker: rows done, rows in all, and a text.
 */
namespace SelteFen.Import
{
    public class ImportExportStatus
    {
        public ImportExportStatus()
        {
        }

        public ImportExportStatus(int pAktueller, int pAnzahl, string pText)
        {
            Aktueller = pAktueller;
            Anzahl = pAnzahl;
            Text = pText;
        }

        public long? Aktueller { get; set; }
        public int? Anzahl { get; set; }
        public string Text { get; set; }
    }
}
