/*
 * Turns booking entries into preformatted export rows, shows them in a read-only grid, and writes
 * them to a folder the user picks. DataBind stores a sorted copy of the bookings and calls
 * Refresh, which rebuilds every row from that stored list and the current account settings. The
 * Refresh button runs it again after saving settings. Export writes the grid contents as the
 * booking file, then writes three files that hold only a header line, so the main file always
 * reflects the last Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Import;

namespace SelteFen.Windows
{
    /// <summary>
    /// Interaktionslogik für ExportMesonicWindow.xaml
    /// </summary>
    public partial class ExportMesonicWindow
    {
        #region Property's
        /// <summary>
        /// Created on the first export and reused afterwards, so later exports open the same dialog
        /// instance with its last selected path.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog _folderDialog;
        /// <summary>
        /// Refresh reads only this list, and the row numbers it assigns follow this list's order.
        /// </summary>
        private IList<Buchung> _buchungen = new List<Buchung>();
        #endregion Propertys

        #region ExportMesonicWindow(pIds)
        public ExportMesonicWindow()
        {
            InitializeComponent();
        }
        #endregion ExportMesonicWindow(pIds)

        #region DataBind(pDokuments)
        internal void DataBind(IList<Buchung> pBuchungen)
        {
            // Bookings are sorted by date, then by document number, so the sequential
            // Buchungsnummer in Refresh runs in date order.
            this._buchungen = pBuchungen.OrderBy(x => x?.Datum.ToNullDate()).ThenBy(x => x?.Beleg).ToList();
            Refresh();
        }
        #endregion DataBind(pDokuments)

        #region Refresh()
        private void Refresh()
        {
            List<ExportMesonicItem>     lExportItems = new List<ExportMesonicItem>();
            List<string>                lExportAusgabenskontenList;
            List<string>                lExportErtragskontenList;

            // ToList makes a new list, so adding the credit-note and fee accounts leaves the
            // settings list unchanged; a debit account found here gets tax code 2.
            lExportAusgabenskontenList = AppSettings.KontenplanAusgabenList.ToList();
            lExportAusgabenskontenList.Add(AppSettings.KontenplanGutschrift);
            lExportAusgabenskontenList.Add(AppSettings.KontenplanGebühr);

            // Union drops accounts that appear in both revenue lists before the two zero-percent
            // revenue accounts are appended; a contra account found here gets tax code 1.
            lExportErtragskontenList = AppSettings.KontenplanErtragskontoList.Union(AppSettings.KontenplanSonstigeErtragskontoList).ToList();
            lExportErtragskontenList.Add(AppSettings.KontenplanErtragskontoAusland0Prozent);
            lExportErtragskontenList.Add(AppSettings.KontenplanErtragskontoEu0Prozent);

            //ExportItems befüllen
            for (int i = 0; i < this._buchungen.Count; i++)
            {
                Buchung lBuchung = this._buchungen[i];
                // Buchungsnummer is the 1-based position, so the third booking gets "3". Datum
                // pads the day and month to two digits and the year to four, separated by dots.
                ExportMesonicItem lExportMesonicItem = new ExportMesonicItem
                {
                    Buchungsart = "DF",
                    KontoSoll = lBuchung.Konto.GetKontoNummer(),
                    KontoHaben = lBuchung.GKonto.GetKontoNummer(),
                    Buchungsnummer = (i + 1).ToString(),
                    Zeilennummer = "1",
                    Datum = (lBuchung.Datum != null) ? $@"{lBuchung.Datum.Value.Day:d2}.{lBuchung.Datum.Value.Month:d2}.{lBuchung.Datum.Value.Year:d4}" : null,
                    Buchungstext = lBuchung.Text.Truncate(50)
                };

                if (lBuchung.BelegDatum != null)
                {
                    // The document date is appended as year, month and day with no separators,
                    // followed by a space. The result is cut to 50 characters again, so a long
                    // text can lose part or all of the date.
                    lExportMesonicItem.Buchungstext = (lExportMesonicItem.Buchungstext + " " + $@"{lBuchung.BelegDatum.Value.Year:d4}{lBuchung.BelegDatum.Value.Month:d2}{lBuchung.BelegDatum.Value.Day:d2}" + " ").Truncate(50);
                }

                Dokument lDokument = AppData.DokumentList.GetById(lBuchung.DokumentID);
                Kunde lKunde = AppData.KundeList.GetById(lDokument?.KundeID);

                // When the document has a customer, the whole text is replaced by customer number
                // and name, which drops the booking text and date; this value is not cut to 50
                // characters.
                if (lKunde != null)
                {
                    lExportMesonicItem.Buchungstext = lKunde.Nummer + " - " + lKunde.Name;
                }

                lExportMesonicItem.Belegnummer = lBuchung.Beleg.Truncate(20);
                // The n2 format uses the current culture's separators, and a missing amount is
                // exported as zero with two decimals.
                lExportMesonicItem.Betrag = $"{lBuchung.Brutto ?? 0:n2}";
                lExportMesonicItem.Steuerbetrag = $"{lBuchung.UstBetrag ?? 0:n2}";
                lExportMesonicItem.BruttoNettoFW = "B";
                lExportMesonicItem.KOREKennzeichen = "0";

                // Both checks run in order, so when the debit account is an expense account and
                // the contra account is a revenue account, code 1 wins; if neither matches,
                // Steuercode stays null.
                if (SelteFen.UserControls.AusgabenUserControl.CheckKontoNummer(lBuchung.Konto, lExportAusgabenskontenList))
                {
                    lExportMesonicItem.Steuercode = "2";
                }

                if (SelteFen.UserControls.AusgabenUserControl.CheckKontoNummer(lBuchung.GKonto, lExportErtragskontenList))
                {
                    lExportMesonicItem.Steuercode = "1";
                }

                if (lBuchung.Ust == 0.1M)
                {
                    lExportMesonicItem.Steuerzeile = "1";
                }

                if (lBuchung.Ust == 0.2M)
                {
                    lExportMesonicItem.Steuerzeile = "2";
                }

                // For the foreign zero-percent account, the tax line is the two characters of the
                // account number starting at the setting's length minus 2; with a setting of
                // length 5, that means characters at index 3 and 4. Otherwise it falls back to
                // "11".
                if (lBuchung.GKonto == AppSettings.KontenplanErtragskontoAusland0Prozent)
                {
                    string lKtoNr = lBuchung.GKonto.GetKontoNummer();

                    lExportMesonicItem.Steuerzeile = AppSettings.KontenplanErtragskontoAusland0Prozent.Length - 2 >= 0 && lKtoNr.Length > AppSettings.KontenplanErtragskontoAusland0Prozent.Length - 2 ? lKtoNr.Substring(AppSettings.KontenplanErtragskontoAusland0Prozent.Length - 2, 2) : "11";
                }

                // Same rule for the EU zero-percent account with fallback "7"; because it runs
                // later, it overrides the previous result if both settings are equal.
                if (lBuchung.GKonto == AppSettings.KontenplanErtragskontoEu0Prozent)
                {
                    string lKtoNr = lBuchung.GKonto.GetKontoNummer();

                    lExportMesonicItem.Steuerzeile = AppSettings.KontenplanErtragskontoEu0Prozent.Length - 2 >= 0 && lKtoNr.Length > AppSettings.KontenplanErtragskontoEu0Prozent.Length - 2 ? lKtoNr.Substring(AppSettings.KontenplanErtragskontoEu0Prozent.Length - 2, 2) : "7";
                }

                lExportItems.Add(lExportMesonicItem);
            }

            // A new list replaces the grid's content each time, and the export reads from the
            // grid.
            mainDataGrid.ItemsSource = lExportItems;
        }
        #endregion Refresh()

        #region Event's
        #region BtnExitClick(pSender, pE)
        private void BtnExitClick(object pSender, System.Windows.RoutedEventArgs pE)
        {
            // Settings are saved before closing; setting DialogResult closes a window shown with
            // ShowDialog.
            AppSettings.Save(null, true);
            this.DialogResult = true;
        }
        #endregion BtnExitClick(pSender, pE)

        #region BtnRefreshClick(pSender, pE)
        private void BtnRefreshClick(object pSender, System.Windows.RoutedEventArgs pE)
        {
            // Settings are saved, then all rows are rebuilt from the stored bookings.
            AppSettings.Save(null, true);
            Refresh();
        }
        #endregion BtnRefreshClick(pSender, pE)

        #region BtnExportClick(pSender, pE)
        private void BtnExportClick(object pSender, System.Windows.RoutedEventArgs pE)
        {
            if (this._folderDialog == null)
            {
                this._folderDialog = new System.Windows.Forms.FolderBrowserDialog { Description = AppDataSettings.Localization.AppSettings.PleaseSelectTheFolder };
            }

            try
            {
                AppSettings.Save(null, true);

                // Cancelling leaves without writing any file.
                if (this._folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                var lPath = this._folderDialog.SelectedPath;

                try
                {
                    // If this write throws, the inner catch reports it and none of the three
                    // companion files is written.
                    Helpers.CsvExporter(lPath + @"\BUCHUNGEN.TXT", this.mainDataGrid, WizardExportTarget.MesonicExport, true);

                    WriteFile(lPath + @"\BUCHUNGEN1.TXT",
                        @"Rechnungsnummer;Betrag;Buchungsnummer;Skonto1;SkontoFrist;Skonto2;SkontoFrist2;Zahlungsfrist;Rechnungsdatum;Steuerzeile 1;Bemessung 1;Steuerzeile 2;Bemessung 2;Steuerzeile 3;Bemessung 3;OPKennzeichen");
                    WriteFile(lPath + @"\BUCHUNGEN2.TXT",
                        @"Rechnungsnummer;ZahlungBetrag;ZahlungSkonto");
                    WriteFile(lPath + @"\BUCHUNGEN3.TXT",
                        @"Kostenstelle;Kostentraeger;Kostenart;Betrag;Buchungsnummer;KontoHaben;Zeilennummer;KOREText;Datum;BelegNr");
                }
                catch (Exception lEx)
                {
                    Common.HandleException(lEx);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }
        #endregion BtnExportClick(pSender, pE)

        #region private static void WriteFile(vPath, pHeader)
        /// <summary>
        /// Any existing file is overwritten with the header plus a line break, in the system's
        /// default ANSI code page; disposing the writer flushes it.
        /// </summary>
        private static void WriteFile(string vPath, string pHeader)
        {
            using (var lTw = new System.IO.StreamWriter(vPath, false, System.Text.Encoding.Default))
            {
                lTw.WriteLine(pHeader);
            }
        }
        #endregion private static void WriteFile(vPath, pHeader)
        #endregion Event's
    }

    #region ExportItems
    /// <summary>
    /// One export row, with every value already formatted as a string. Property names must match
    /// the grid columns' FieldName values, and Referenznummer is never set here.
    /// </summary>
    internal class ExportMesonicItem
    {
        public string Buchungsart { get; set; }
        public string Datum { get; set; }
        public string KontoSoll { get; set; }
        public string KontoHaben { get; set; }
        public string Betrag { get; set; }
        public string Buchungsnummer { get; set; }
        public string BruttoNettoFW { get; set; }
        public string KOREKennzeichen { get; set; }
        public string Zeilennummer { get; set; }
        public string Belegnummer { get; set; }
        public string Buchungstext { get; set; }
        public string Steuercode { get; set; }
        public string Steuerzeile { get; set; }
        public string Steuerbetrag { get; set; }
        public string Referenznummer { get; set; }
    }
    #endregion ExportItems
}
