/*
 * Drives one bookkeeping screen that is built entirely in code. InitializeComponent and the
 * Create*Layout helpers construct the docked panels, assign every control field and wire each
 * event to a handler in this class. Booking handlers read the date pickers of their panel and load
 * income and expense records for that period through _persistenceBuchung. They hand those records
 * to export, report or chart code, and show a message box when dates are unset or nothing is
 * found. Double-clicking a record copies it into the entry form as a new booking, and the
 * fixed-asset panel recomputes its depreciation fields whenever its inputs change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.PivotGrid;
using DevExpress.Xpf.Printing;
using SelteFen.DB;
using SelteFen.Handler;
using SelteFen.Migrations;
using SelteFen.Properties;
using SelteFen.Reports;
using SelteFen.Reports.New;
using SelteFen.SubControls;
using static SelteFen.Handler.PersistenceFileHandler;
using static SelteFen.Views.ExportView;
using static SelteFen.Help.Python;
using static SelteFen.Handler.OssHandler;
using static SelteFen.Handler.Data;
using static SelteFen.Reports.ErklärungData;
using Data = SelteFen.Handler.Data;

namespace SelteFen.UserControls


{
	public partial class AusgabenUserControl : UserControl
    {

        #region Default
        #region Selected Buchhaltung
        /// <summary>
        /// The first event after loading only finishes setup: it sets _isInitialized, closes the
        /// _tcZeitraum tab, makes it closeable and skips drawing. The flag is shared with the two
        /// checkbox handlers below, so whichever of the three fires first does this step. Later
        /// changes redraw the chart only while the first account tab is selected.
        /// </summary>
        private void CbKontoSelect_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
	        if (!_isInitialized)
			{
		        _isInitialized = true;
				_tcZeitraum.Close();
				_tcZeitraum.IsCloseable = true;
				return;
			}
			if (kontenTabControl.SelectedTabIndex == 0)
			{
				ShowChart();
			}
		}

		/// <summary>
		/// Same one-time setup gate as the account combo; after it, every click redraws the chart
		/// so the brutto/netto switch takes effect at once.
		/// </summary>
		private void ChkSaldoWithUst_Click(object sender, RoutedEventArgs e)
		{
			if (!_isInitialized)
			{
				_isInitialized = true;
				_tcZeitraum.Close();
				_tcZeitraum.IsCloseable = true;
				return;
			}
			ShowChart();
		}

		/// <summary>
		/// Wired to both the income and the expense checkbox; after the shared one-time setup gate,
		/// each click redraws the chart.
		/// </summary>
		private void chkSelectEinnahmen_Click(object sender, RoutedEventArgs e)
		{
			if (!_isInitialized)
			{
				_isInitialized = true;
				_tcZeitraum.Close();
				_tcZeitraum.IsCloseable = true;
				return;
			}
			ShowChart();
		}

        #endregion Selected Buchhaltung
        #region Selected Anlagen

		#endregion Selected Anlagen
		#endregion Default

		#region Ausgaben
		#region Ea
		/// <summary>
		/// Turns a double-clicked row of the income/expense grid into a prefilled new booking. The
		/// row's ID loads the combined record, whose FremdID then loads the linked booking whose
		/// fields are copied into the form. Typ 0 maps to an expense and any other value to income.
		/// </summary>
		private void MainDataGridTableViewEA_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Clicks that hit no data row, such as the header or empty grid area, carry no
            // DataRowView and are ignored.
            if (e.OriginalSource is not FrameworkElement frameworkElement) return;
            if (frameworkElement.DataContext is not DataRowView dataRowView) return;

            // Field<int> throws when the ID cell holds DBNull, so every row shown here must carry
            // an ID.
            var id = dataRowView.Row.Field<int>("ID");
            var persEA = _persistenceBuchung.EinnahmeAusgabeGetById(id);
            var einnahmen = _persistenceBuchung.AusgabenGetById(persEA.FremdID);

            var typView = persEA.Typ == 0 ? Data.BuchungTyp.Ausgabe : Data.BuchungTyp.Einnahme;

            var id1 = einnahmen.Id;
            // The type is set first and the selection handler then runs explicitly after
            // BtnNewClick, so all field assignments below happen after both calls have acted on
            // the chosen type.
            cbBuchungTyp.EditValue = typView;
            tbHerkunft.Visibility = Visibility.Collapsed;
            liZugeordnet.Visibility = Visibility.Collapsed;
            BtnNewClick(sender, e);
            CbBuchungTyp_OnSelectedIndexChanged(sender, e);
            // The ten most recent bookings of the matching type plus the opened one feed the
            // combos, so the opened booking is offered even when it is older than those ten.
            var results =
                typView == Data.BuchungTyp.Ausgabe
                    ? _persistenceBuchung.AusgabenGetTop10ByIndex()
                    : _persistenceBuchung.EinnahmenGetTop10ByIndex();

            results.Add(einnahmen);
            // OrderBy followed by Reverse gives the ids in descending order; for example ids 7,
            // 12, 3 become 12, 7, 3. When the opened booking is already among the ten, its id
            // appears twice.
            var orderdByResults = results.OrderBy(x => x.Id).Reverse().Select(x => x.Id).ToList();
            UpdateConteoComboByTyp(orderdByResults);
            SwitchComboboxRows(orderdByResults);


            // A second lookup by the same id decides the VAT switch; when it returns null the
            // switch keeps its current state.
            var einnahmenFrom = _persistenceBuchung.EinnahmenGetById(id1);
            if (einnahmenFrom != null) materialDesignSwitch.IsChecked = einnahmenFrom.MitUst == 1;
            chkUseKontenplan.IsChecked = true;
            cbKonto.Text = einnahmen.Konto;
            cbGKonto.Text = einnahmen.GKonto;
            tbUst.Visibility = Visibility.Visible;
            // Invariant culture writes the amount with a decimal point, for example 119.5,
            // whatever the user's culture is.
            tbBetragBrutto.Text = einnahmen.Brutto.ToString(CultureInfo.InvariantCulture);

            cbText.Text = einnahmen.Text;
            tbUid.Text = einnahmen.Uid;

            // Any other stored value, including null, leaves the Brutto radio unchecked.
            rbBrutto.IsChecked = string.Equals(einnahmen.Rechnungsart, "Brutto", StringComparison.CurrentCultureIgnoreCase);

            // Runs after the amount and the Brutto/Netto mode are in place.
            CbUstOnSelectionChanged(sender, e);

            tbSkonto.Text = einnahmen.Skonto.ToString(CultureInfo.InvariantCulture);


            // The receipt date becomes today, while the booking date is taken over from the
            // record.
            tbBelegDatum.DateTime = DateTime.Now;
            tbDatum.DateTime = einnahmen.Datum;
        }
        #region Buttons Ea

        /// <summary>
        /// Exports the bookings of the chosen period that carry a transfer code for the OSS report.
        /// An unset date picker reports DateTime.MinValue, which is treated as missing.
        /// </summary>
        private void BtnExportOSSÖsterreichClick(object sender, ItemClickEventArgs e)
        {
            if (tbDatumVon.DateTime == DateTime.MinValue || tbDatumBis.DateTime == DateTime.MinValue)
            {
                MessageBox.Show(@"Bitte überprüfen Sie den Zeitraum (Von/Bis).");
                return;
            }

            var ea = _persistenceBuchung.EinnahmeAusgabeGetByPeriod(tbDatumVon.DateTime, tbDatumBis.DateTime);
            if (ea == null)
            {
                MessageBox.Show(@"Es wurde kein einträge gefunden.");
                return;
            }

            // Only records with a non-empty UbertragungsCode are exported. A period that has
            // bookings but none with a code ends with the same "nothing found" message as an empty
            // result.
            var exportData = ea.Where(w => !string.IsNullOrEmpty(w.UbertragungsCode)).ToList();

            if (exportData.Count == 0)
            {
                MessageBox.Show(@"Es wurde kein einträge gefunden.");
                return;
            }

            // An empty or cancelled choice stops here. The file itself is written to the chosen
            // path, using the company entry whose ID is 1.
            var dia = DataHandler.SaveDialogCsv("OSS_Oesterreich" + fangDatum, true, false);

            if (string.IsNullOrEmpty(dia)) return;

            var osHandler = new OssHandler();
            osHandler.ExportOssOesterreich(_persistenceCompany.CompanyGetAll().FirstOrDefault(f => f.ID == 1),
                exportData, dia);
        }
        /// <summary>
        /// Collects the declaration data for the chosen period and hands it to the static overload,
        /// which writes into the base export folder. The extra true flag in the period query and
        /// the capital-gains tax lookup with a null argument are passed through unchanged.
        /// </summary>
        private void BtnExportErklarungClick(object sender, ItemClickEventArgs e)
        {
	        if (tbDatumVon.DateTime == DateTime.MinValue || tbDatumBis.DateTime == DateTime.MinValue)
	        {
		        MessageBox.Show("Bitte überprüfen Sie den Zeitraum (Von/Bis).");
		        return;
	        }

	        // Daten abrufen
	        var ea = _persistenceBuchung.EinnahmeAusgabeGetByPeriod(tbDatumVon.DateTime, tbDatumBis.DateTime, true);
			// Both null and an empty list stop here, while the OSS and Excel exports only stop on
			// null.
			if (ea == null || ea.Count == 0)
			{
				MessageBox.Show("Es wurde kein Datensätze gefunden.");
				return;
			}
            var kSt = _persistenceEndCalculation.GetKapitalertragsteuer(null);
			MessageBox.Show("Bitte wählen Sie einen Ordner oder Datei zum Speichern.");
	        // Exportpath with an empty name yields the base export folder, which becomes the
	        // target directory.
	        var folderDia = DataHandler.Exportpath("");
			BtnExportErklarungClick(tbDatumVon.DateTime, tbDatumBis.DateTime, folderDia, ea, kSt);
        }
        /// <summary>
        /// Static, so it can run without this control. It writes the declaration XML together with
        /// the xsd and xslt files next to it. The two source files come from an Erklaerung folder
        /// under the process's current directory, so the working directory must be the program
        /// folder.
        /// </summary>
        public static void BtnExportErklarungClick(DateTime start, DateTime end, string folderDia, List<EinnahmeAusgabe> ea, Kapitalertragsteuer? kSt)
        {
	        // Dateipfade definieren
	        var sourcePath = Path.Combine(Environment.CurrentDirectory, "Erklaerung", "Erklaerung.xsd");
	        var targetPath = Path.Combine(folderDia, "Erklaerung.xsd");
	        var sourcePath2 = Path.Combine(Environment.CurrentDirectory, "Erklaerung", "Erklaerung.xslt");
	        var targetPath2 = Path.Combine(folderDia, "Erklaerung.xslt");

	        // Directory creation, conversion, copying and writing share one try: any failure,
	        // including a missing source file, is logged and shown to the user.
	        try
	        {
		        // Sicherstellen, dass der Zielordner existiert
		        Directory.CreateDirectory(folderDia);

		        // Daten in XML konvertieren
		        var xmlContent = ConvertForErklärung(start, end, ea, kSt);

		        // Dateien kopieren
		        File.Copy(sourcePath, targetPath, true);
		        // Both copies overwrite existing files. The conversion runs before them, so a
		        // conversion error leaves no copied files behind.
		        File.Copy(sourcePath2, targetPath2, true);

		        // XML-Datei schreiben
		        var filePathXml = Path.Combine(folderDia, $"Erklaerung_{fangDatum}.xml");
				// WriteAllLines writes each returned string as its own line. The name carries
				// fangDatum, so repeated exports with the same value overwrite one another.
				File.WriteAllLines(filePathXml, xmlContent);

		        // Erfolgsnachricht anzeigen
		        MessageBox.Show($"Daten in der Datei {filePathXml} exportiert.");
			}
	        catch (Exception ex)
	        {
		        // Fehlerbehandlung
		        LoggingHandler.LoggingWriting(ex);
		        MessageBox.Show($"Ein Fehler ist aufgetreten: {ex.Message}");
	        }
        }

        #region Export Formats
        /// <summary>
        /// Exports all bookings of the income/expense panel's period to an XLSX report sorted by
        /// booking date.
        /// </summary>
        private void BtnExportExcelEaClick(object sender, ItemClickEventArgs e)
        {
            // The account warning appears only when GetKontoBetragsart fails and the Kontenplan
            // checkbox is checked or unchecked. In the indeterminate state a failed lookup passes
            // silently.
            if (!GetKontoBetragsart(out var search) && chkUseKontenplan.IsChecked != null)
            {
                MessageBox.Show(@"Bitte überprüfen Sie die Eingabe des Kontos.");
                return;
            }

            var startDate = tbDatumVon.DateTime;
            var endDate = tbDatumBis.DateTime;

            if (startDate == DateTime.MinValue || endDate == DateTime.MinValue)
            {
                MessageBox.Show(@"Bitte überprüfen Sie den Zeitraum (Von/Bis).");
                return;
            }

            var results = _persistenceBuchung.EinnahmeAusgabeGetByPeriod(startDate, endDate);

            // Only null stops here; an empty list still opens the save dialog and produces a
            // report.
            if (results == null)
            {
                MessageBox.Show(@"Es wurde kein einträge gefunden.");
                return;
            }

            // ToShortDateString follows the current culture, so the suggested file name carries
            // the local date format.
            var prString = $@"Report_Einnahmen_Ausgaben_von_{startDate.ToShortDateString()}_bis_{endDate.ToShortDateString()}.XLSX";

            var dia = DataHandler.SaveDialog("XLSX", prString);

            if (string.IsNullOrEmpty(dia)) return;

            ReportHandler.CreateReportEaCalc(dia,
				startDate, endDate, results.OrderBy(x => x.Datum).ToList());
        }
        /// <summary>
        /// Account-sheet export over the report panel's date range. It filters the period's
        /// bookings to one account and writes them to XLSX with a caption naming the date filter
        /// and the search text. It also passes a derived total to the export.
        /// </summary>
        private void BtnExportExcelKontenClick(object sender, RoutedEventArgs e)
        {
            if (!GetKontoBetragsart(out var search) && chkUseKontenplan.IsChecked != null)
            {
                MessageBox.Show(@"Bitte überprüfen Sie die Eingabe des Kontos.");
                return;
            }
            var startDate = cbDatumVon.DateTime;
            var endDate = cbDatumBis.DateTime;

            if (startDate == DateTime.MinValue || endDate == DateTime.MinValue)
            {
                MessageBox.Show(@"Bitte überprüfen Sie den Zeitraum (Von/Bis).");
                return;
            }

            var results = _persistenceBuchung.EinnahmeAusgabeGetByPeriod(startDate, endDate);

            if (results == null)
            {
                MessageBox.Show(@"Es wurde kein einträge gefunden.");
                return;
            }

            var prString = $@"Report_Einnahmen_Ausgaben_von_{startDate.ToShortDateString()}_bis_{endDate.ToShortDateString()}.XLSX";

            var dia = DataHandler.SaveDialog("XLSX", prString);

            if (string.IsNullOrEmpty(dia)) return;

            // The period is queried a second time here to build the sorted working list.
            var sortData = _persistenceBuchung.EinnahmeAusgabeGetByPeriod(startDate, endDate).OrderBy(x => x.Datum).ToList();
            // With the expense checkbox ticked and a resolved account, rows must match that
            // account exactly. Otherwise the search text is compared case-insensitively against
            // the whole account name.
            var transactions = chkSelectAusgaben.IsChecked == true && search != null
				? sortData.Where(w => w.Konto == search).ToList()
				: sortData.Where(w => w.Konto?.Equals(tbSucheEinnahmen.Text, StringComparison.OrdinalIgnoreCase) == true).OrderBy(x => x.Datum).ToList();

			// The VAT subset makes the same choice but keeps only rows with MitUst == 1. In the
			// search-text branch it uses a case-sensitive substring match instead of equality, so
			// it can hold rows that are not in transactions.
			var sortData2 = chkSelectAusgaben.IsChecked == true && search != null 
	            ? sortData.Where(w => w.Konto == search && w.MitUst == 1).ToList()
	            : sortData.Where(w => w.Konto?.Contains(tbSucheEinnahmen.Text) == true && w.MitUst == 1).OrderBy(x => x.Datum).ToList();
	        
	        var sumWithoutTax = transactions.Sum(x => x.Netto);
	        var sumWithTax = sortData2.Sum(x => x.UstBetrag);
	        // Example: transactions with Netto 100 and 50 and a VAT subset whose UstBetrag sums to
	        // 30 give 30 − 150 = −120. That is the value passed to ExportToXlsx.
	        var result = sumWithTax - sumWithoutTax;
			ReportHandler.ExportToXlsx(dia, startDate, endDate, transactions, $"Konten Grunddatum: {cbDatumFilter.SelectedItem}" +
	            $", Suchfilter: {tbSucheEinnahmen.Text}", result);

            // _superStatus is raised only for the duration of GetKontoVatList and reset right
            // after it returns.
            _superStatus = true;
            GetKontoVatList();
            _superStatus = false;
        }
        /// <summary>
        /// The file name is the title plus fangDatum. For example, with the saldo checkbox ticked
        /// it starts with "Einnahmen (Brutto)_".
        /// </summary>
        private void BtnExportXlsxEinnahmenChartClick(object sender, RoutedEventArgs e)
        {
            var titel = @"Einnahmen" + (chkSaldoWithUst.IsChecked == true ? " (Brutto)" : " (Netto)");
            DataHandler.SaveDialogChartXlsxExportViewModel(chartControlEinnahmen, titel + "_" + fangDatum, true, false);
        }
        private void BtnExportXlsxAusgabenChartClick(object sender, RoutedEventArgs e)
        {
            var titel = @"Ausgaben" + (chkSaldoWithUst.IsChecked == true ? " (Brutto)" : " (Netto)");
            DataHandler.SaveDialogChartXlsxExportViewModel(chartControlAusgaben, titel + "_" + fangDatum, true, false);
        }
        /// <summary>
        /// Uses the income chart control, which holds the saldo series, and the same naming scheme
        /// as the other chart exports, with a Gewinn title.
        /// </summary>
        private void BtnExportXlsxSaldoChartClick(object sender, RoutedEventArgs e)
        {
            var titel = @"Gewinn" + (chkSaldoWithUst.IsChecked == true ? " (Brutto)" : " (Netto)");
            DataHandler.SaveDialogChartXlsxExportViewModel(chartControlEinnahmen, titel + "_" + fangDatum, true, false);
        }
        /// <summary>
        /// Exports every stored booking, not just one period, to an Excel sheet named
        /// Einnahmen_Ausgaben. The anonymous projection fixes which twelve columns appear and in
        /// what order, so a new column has to be added here.
        /// </summary>
        private void ExportExcelPivot(object sender, RoutedEventArgs e)
        {
	        var dia = DataHandler.SaveDialog("xlsx", @"Einnahmen_Ausgaben_Export");

			if (string.IsNullOrEmpty(dia)) return;

            var he = _persistenceBuchung.EinnahmeAusgabeGetAll();

            var heDict = he.Select(x => new
            {
                x.GKonto,
                x.Konto,
                x.Brutto,
                x.Datum,
                x.Typ,
                x.Text,
                x.Uid,
                x.Rueckerstattung,
                x.Skonto,
                x.Beleg,
                x.BelegDatum,
                x.LKonto
            }).ToList();

            ExcelHandler.ExportExcelEa(dia, heDict, "Einnahmen_Ausgaben");

            MessageBox.Show(string.Format(@"Einnahmen-Ausgaben-Liste wurde unter {0} erstellt.", dia
            ));
        }

        /// <summary>
        /// These export menu items reuse the print-preview handlers. They pass this control and a
        /// fresh RoutedEventArgs, because those handlers take routed arguments rather than
        /// item-click arguments.
        /// </summary>
        private void BtnExportCsv_OnClick(object sender, ItemClickEventArgs e)
        {
	        BtnPrintPreview2Click(this, new RoutedEventArgs());
        }
        private void BtnExportDatevClick(object sender, ItemClickEventArgs e)
        {
			BtnPrintPreviewDatevClick(this, new RoutedEventArgs());
        }


		private void BtnExportBmdClick(object sender, ItemClickEventArgs e)
        {
            BtnPrintPreviewBmdClick(this, new RoutedEventArgs());
        }
        private void BtnExportBmd2Click(object sender, ItemClickEventArgs e)
        {
            BtnPrintPreviewBmd2Click(this, new RoutedEventArgs());
        }
        private void BtnExportBmdNTCSClick(object sender, ItemClickEventArgs e)
        {
            BtnPrintPreviewBmdNTCSClick(this, new RoutedEventArgs());
        }

        private void BtnExportMesonicClick(object sender, ItemClickEventArgs e)
        {
            BtnPrintPreviewMesonicClick(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Writes the period's bookings as a semicolon-separated CSV under the export path, strips
        /// rows through UseStreamReader1 and opens the file. It then offers to show the path named
        /// by histel in Explorer. fileName is only checked for existence; the CSV's own name is
        /// built from today's date.
        /// </summary>
        private void CallPrint(string fileName, string histel)
        {
            var make = true;
            if (File.Exists(DataHandler.Exportpath($@"{fileName}")))
            {
                // The export is skipped when the dialog returns Cancel or No; any other result
                // keeps make true.
                var result = MessageBox.Show(@"Datei exestiert bereits - überschreiben!", @"Frage?", MessageBoxButton.YesNo, MessageBoxImage.Information);

                if (result == MessageBoxResult.Cancel) make = false;
                if (result == MessageBoxResult.No) make = false;
            }

            if (make)
            {
                var ea = _persistenceBuchung.EinnahmeAusgabeGetByPeriod(tbDatumVon.DateTime, tbDatumBis.DateTime);

                // Ausgaben (Typ 0) and Einnahmen (Typ 1) are stored on the control, so other
                // members see this period's split afterwards. A record with any other Typ lands in
                // neither list but is still written below as "E".
                Ausgaben = ea.Where(x => x.Typ == 0).ToList();
                Einnahmen = ea.Where(x => x.Typ == 1).ToList();
                
                // The export stops only when both lists are empty; one non-empty side is enough.
                if (Ausgaben.Count <= 0 && Einnahmen.Count <= 0)
                {
                    MessageBox.Show(@"Es wurde keine einträge in diesem Zeitraum gefunden.");
                    return;
                }

                // There are seventeen header names. Kategorie appears twice and both of those
                // columns are filled from GKonto, and Zusatz is always written empty.
                var itemsField = new List<string>();
                var sb = new StringBuilder();
                itemsField.Add(@"Art");
                itemsField.Add(@"Datum");
                itemsField.Add(@"Konto");
                itemsField.Add(@"Kategorie");
                itemsField.Add(@"Text");
                itemsField.Add(@"Brutto");
                itemsField.Add(@"Netto");
                itemsField.Add(@"USt");
                itemsField.Add(@"USt €");
                itemsField.Add(@"Gewinn");
                itemsField.Add(@"Beleg");
                itemsField.Add(@"Week");
                itemsField.Add(@"Monat");
                itemsField.Add(@"Jahr");
                itemsField.Add(@"Uid");
                itemsField.Add(@"Kategorie");
                itemsField.Add(@"Zusatz");
                sb.AppendLine(string.Join(";", itemsField));

				foreach (var einnahmeAusgabe in ea)
                {
                    var items = new List<string>();
                    if (einnahmeAusgabe == null) continue;
                    // Every value is wrapped in double quotes; the first column is A for Typ 0 and
                    // E for anything else.
                    items.Add(@"""" + (einnahmeAusgabe.Typ == 0 ? "A" : "E") + @"""");
                    // Dates and the N2 and #,##0.00 amounts follow the current culture. Under a
                    // comma-decimal culture a zero amount reads "0,00".
                    items.Add(@"""" + einnahmeAusgabe.Datum.ToString(CultureInfo.CurrentCulture) + @"""");
                    items.Add(@"""" + einnahmeAusgabe.Konto + @"""");
                    items.Add(@"""" + einnahmeAusgabe.GKonto + @"""");
                    items.Add(@"""" + einnahmeAusgabe.Text + @"""");
                    items.Add(@"""" + einnahmeAusgabe.Brutto.ToString("N2") + @"""");
                    items.Add(string.Format(@"""{0:#,##0.00}""", einnahmeAusgabe.Netto));
                    // A booking without Ust gets an empty quoted code.
                    items.Add(@"""" + (einnahmeAusgabe.Ust == null ? "" : einnahmeAusgabe.Ust.Code + "") + @"""");
                    items.Add(@"""" + einnahmeAusgabe.UstBetrag + @"""");
                    items.Add(@"""" + einnahmeAusgabe.Gewinn + @"""");
                    items.Add(@"""" + einnahmeAusgabe.Beleg + @"""");
                    items.Add(@"""" + einnahmeAusgabe.Woche + @"""");
                    items.Add(@"""" + einnahmeAusgabe.Monat + @"""");
                    items.Add(@"""" + einnahmeAusgabe.Jahr + @"""");
                    items.Add(@"""" + einnahmeAusgabe.Uid + @"""");
                    items.Add(@"""" + einnahmeAusgabe.GKonto + @"""");
                    items.Add(@"""""");
                    sb.AppendLine(string.Join(";", items));
                }

                // The name holds today's short date in the current culture, so a second export on
                // the same day overwrites the first.
                var filepath = DataHandler.Exportpath($@"Einnahmen&Ausgaben_{DateTime.Now.Date.ToShortDateString()}_.csv");
                File.WriteAllText(filepath, sb.ToString());

                // Filtering rewrites the file before it is opened, so the user sees only the rows
                // that were kept.
                UseStreamReader1(filepath);

                DataHandler.FileOpenDirect(filepath);
            }

            // Runs even when the export was skipped. It only asks when the histel path exists, and
            // opens Explorer on that path when the answer is Yes.
            if (!File.Exists(DataHandler.Exportpath($@"{histel}"))) return;
            if (MessageBox.Show(string.Format(@"Daten als Datei[""{0}""] exportiert." + Environment.NewLine + "Möchten Sie den Ordner öffnen?", DataHandler.Exportpath($@"{histel}")), @"Frage?",
	                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                Process.Start("explorer", DataHandler.Exportpath($@"{histel}"));
        }

        /// <summary>
        /// Rewrites the CSV in place, dropping only a line of sixteen empty quoted fields. The
        /// header and every booking row pass, including rows with empty fields or zero amounts.
        /// </summary>
        private static void UseStreamReader1(string filepath)
        {
            try
            {
                var sorted = new List<string>();

                using (var reader = new StreamReader(filepath))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        try
                        {
                            if (string.Equals(line, "\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\"", StringComparison.CurrentCultureIgnoreCase) == true) continue;
                            sorted.Add(line);
                        }
                        catch(Exception ex)
                        {
                            // A failure on one line is logged, and only that line is missing from
                            // the output.
                            LoggingHandler.LoggingWriting(ex);
                        }
                    }
                }

                // The original file is replaced only after the whole read has finished; an error
                // while opening or reading leaves it unchanged.
                File.WriteAllLines(filepath, sorted);
            }
            catch (Exception ex)
            {
	            LoggingHandler.LoggingWriting(ex);
            }
        }

        #endregion Export Formats
        #endregion Buttons Ea
        #endregion Ea

      
		#region Calculation

		

		#endregion Calculation

		#region Pivot
        /// <summary>
        /// Does nothing without a pivot control. When no DataSource is set yet, ShowPivot runs
        /// before the print/export dialog, so printing does not depend on the pivot having been
        /// filled elsewhere.
        /// </summary>
        private void BtnPrintPivotClick(object sender, RoutedEventArgs e)
        {
            if (pivotGridControl == null) return;
            if (pivotGridControl.DataSource == null) ShowPivot();

			PivotGridPrintHelper.ShowPrintExportDialog(pivotGridControl);
		}
		private void BtnPrintPreviewPivotClick(object sender, RoutedEventArgs e)
        {
            DataHandler.PrintPivot(pivotGridControl);
		}

		/// <summary>
		/// Shares the Excel export with the pivot toolbar. It exports all bookings, not the current
		/// pivot layout.
		/// </summary>
		private void BtnExportExcelPivotClick(object sender, RoutedEventArgs e)
        {
            ExportExcelPivot(sender, e);
        }

        #endregion Pivot

        #region Reports
        /// <summary>
        /// Writes the report panel's date range into the model as short date strings, overwriting
        /// whatever the caller set, and shows the preview inside kontenPanel. Nothing happens when
        /// no report name is selected.
        /// </summary>
        private void BtnPrintPreviewReportsClick(object sender, DokuViewModel model)
        {
            if (cbReportName.SelectedItem == null) return;

			model.DateFirst = cbDatumVon.DateTime.ToShortDateString();
			model.DateLast = cbDatumBis.DateTime.ToShortDateString();

			ReportHandler reportHandler = new();
			reportHandler.CreateXrReportPrintPreview(model, kontenPanel);

		}

		/// <summary>
		/// Picks the report by comparing the selection with the combo items by position, so
		/// reordering the items changes which report each entry starts. Every entry after the fifth
		/// opens the account sheet.
		/// </summary>
		private void BtnGoClick(object sender, RoutedEventArgs e)
		{
			if (cbReportName.SelectedItem == null) return;

			if (cbReportName.SelectedItem == cbReportName.Items[0])
			{
				// The UVA model gets the range, the start year and a date two years after the
				// start.
				BtnPrintPreviewReportsClick(sender, new DokuViewModel(new BericthStVA(cbDatumVon.DateTime, cbDatumBis.DateTime, cbDatumVon.DateTime.Year, cbDatumVon.DateTime.AddYears(2)), "Report UVA"));
			}
			else
			if (cbReportName.SelectedItem == cbReportName.Items[1])
			{
				// Items 1 and 2 both call the email service with the current year and month; the
				// date pickers play no part in either.
				BtnEmailServicePdfClick(getSelectedRequestReportByCbReport(), DateTime.Now.Year, DateTime.Now.Month);
			}
			else
			if (cbReportName.SelectedItem == cbReportName.Items[2])
			{
				BtnEmailServicePdfClick(getSelectedRequestReportByCbReport(), DateTime.Now.Year, DateTime.Now.Month);
			}
			else
			if (cbReportName.SelectedItem == cbReportName.Items[3])
			{
				BtnPrintPreviewReportsClick(sender, new DokuViewModel(new BalanceSheet(cbDatumVon.DateTime, cbDatumBis.DateTime), "Bestandsverzeichnis"));
			}
			else
			if (cbReportName.SelectedItem == cbReportName.Items[4])
			{
				// This calculation model takes no dates; only the preview header gets the range.
				BtnPrintPreviewReportsClick(sender, new DokuViewModel(new KalkulationSteuerberater(), "Data Kalkulation Steuerberater"));
			}
			else
			{
				// The first account entry means all accounts and is passed as null. Any other
				// entry is looked up in _elementDictionary by its displayed text, and a text
				// missing from the dictionary throws KeyNotFoundException.
				BtnPrintPreviewReportsClick(sender, new DokuViewModel(new KontenReport(cbKontoSelect.SelectedIndex == 0 ? null : _elementDictionary[cbKontoSelect.Text], cbDatumVon.DateTime, cbDatumBis.DateTime), "Kontoblatt"));
			}
		}
		#endregion Reports
		#endregion Ausgaben

		#region Anlagen
		#region Anlage BuchhaltungAnlagen
		/// <summary>
		/// Recomputes the derived asset fields when the date in service, acquisition value, useful
		/// life or disposal date changes. The account choice is read on each run: a selection
		/// starting with "100" uses AfA100 and every other selection uses AfA20, both built from
		/// the parsed useful life.
		/// </summary>
		private void AnlageDataChanged(object sender, EditValueChangedEventArgs e)
        {
            try
            {
                var nd = TryParseUInt16(tbNutzungsdauerJahr.Text);
                INutzungsdauer nODauer;
                // With no account selected, SelectedItem is null and this call throws. The catch
                // only logs it, so all derived fields keep their previous values.
                if (cbAnlagenKontoSelect.SelectedItem.ToString()!.StartsWith(@"100"))
                    nODauer = new AfA100(nd);
                else
                    nODauer = new AfA20(nd);

                // tbAfASatz shows the rate reported by the chosen model.
                tbAfASatz.EditValue = nODauer.AfA;
                var output1 = TryParseDecimal(tbAnschaffungswert.Text);
                // A useful life of 0 forces an annual amount of 0; otherwise the model computes
                // the amount from the acquisition value.
                tbJahresAfA.EditValue = TryParseDecimal(tbNutzungsdauerJahr.Text) == 0 ? 0m : nODauer.AfABetrag(output1);

                var datum = tbInbetriebnahme.EditValue?.ToString();
                // Without a date in service, the remaining years come from the parameterless
                // overload. Otherwise the date text is converted back with Convert.ToDateTime
                // under the current culture.
                tbRestjahre.EditValue = datum == null ? nODauer.RestJahre() : nODauer.RestJahre(Convert.ToDateTime(datum));

                var buchwert = output1;
                for (var i = 1; i <= buchwert; i++) buchwert -= nODauer.AfABetrag(buchwert);

                tbBuchwert.EditValue = buchwert;
            }
            catch (Exception ex)
            {
                LoggingHandler.LoggingWriting(ex);
            }
        }
        #region Buttons Anlage
        #region Export Formats
        /// <summary>
        /// Exports the asset register to Anlagenverzeichnis.csv in the export folder and opens it.
        /// A failure is only logged, with no message to the user.
        /// </summary>
        private void BtnExportAnlagenCsv_OnItemClick(object sender, ItemClickEventArgs e)
        {
	        try
	        {
		        var csv = new Reports.New.ReportAnlageverzeichnisCsv();
		        var filepath = DataHandler.Exportpath("Anlagenverzeichnis.csv");
		        csv.Export(filepath); 
                DataHandler.FileOpenDirect(filepath);
			}
	        catch (Exception ex)
	        {
		        LoggingHandler.LoggingWriting(ex);
	        }
        }
        #endregion Export Formats
        #endregion Buttons Anlage
        #endregion Anlage BuchhaltungAnlagen

        #region Anlagen AnlagenTable
		#endregion Anlagen AnlagenTable

		#region Calculation

		#endregion Calculation
		#endregion Anlagen

		#region Layout
		/// <summary>
		/// Control fields assigned by InitializeComponent and the Create*Layout methods. The
		/// handlers above read them directly, so each must be created before its panel's events can
		/// fire.
		/// </summary>
		internal AusgabenUserControl ausgabenUserControlName;
		internal DockLayoutManager mainManger;
		internal LayoutGroup panelsLayoutGroup;
		internal DocumentGroup panelsDocumentGroup;
		internal DocumentPanel homePanel;
		internal DocumentPanel buchungPanel;
		internal LayoutControlItem lcSucheBuchungen;
		internal ComboBoxEdit cbDatumBuchungFilter;
		internal DateEdit cbDatumVonBuchung;
		internal DateEdit cbDatumBisBuchung;
		internal TextEdit tbSucheBuchung;
		internal Button BtnAlle;
		internal ComboBoxEdit cbBuchungTyp;
		internal DateEdit tbDatum;
		internal CheckBox chkUseKontenplan;
		internal LayoutControlItem liKonto;
		internal ComboBoxEdit cbKonto;
		internal LayoutControlItem liGKonto;
		internal ComboBoxEdit cbGKonto;
		internal LayoutControlItem liBetragBrutto;
		internal TextEdit tbBetragBrutto;
		internal LayoutControlItem liBetragNetto;
		internal TextEdit tbBetragNetto;
		internal LayoutControlItem liBruttoOderNette;
		internal RadioButton rbBrutto;
		internal RadioButton rbNetto;
		internal LayoutControlItem tbUst;
		internal ComboBoxEdit cbUst;
		internal ComboBoxEdit cbKeineUStReason;
		internal ComboBoxEdit cbText;
		internal TextEdit tbUid;
		internal ComboBoxEdit cbBeleg;
		internal DateEdit tbBelegDatum;
		internal ComboBoxEdit cbUstLand;
		internal WrapPanel BtnDefaultPanel;
		internal Button miImportAusgaben;
		internal Button BtnRecycleBuchung;
		internal WrapPanel RecyclePanelBuchung;
		internal Button BtnRestore;
		internal Button BtnDeletePhysically;
		internal GridControl mainDataGrid;
		internal TableView mainDataGridTableView;
		internal BarButtonItem cmOpenBeleg2;
		internal GridColumn colId;
		internal GridColumn colBuchungTyp;
		internal GridColumn colDatum;
		internal GridColumn colKonto;
		internal GridColumn colGKonto;
		internal GridColumn colText;
		internal GridColumn colNetto;
		internal GridColumn colBrutto;
		internal GridColumn colUst;
		internal GridColumn colUstBetrag;
		internal GridColumn colKeineUStReason;
		internal GridColumn colUstLand;
		internal GridColumn colBeleg;
		internal GridColumn colBelegDatum;
		internal GridColumn colPfad;
		internal GridColumn colUid;
		internal GridColumn colWeek;
		internal GridColumn colMonat;
		internal GridColumn colJahr;
		internal GridColumn colDatevIDEa;
		internal DocumentPanel einnahmenPanel;
		internal LayoutGroup lcEinnahmenAusgaben;
		internal LayoutControlItem lcSucheEinnahmen;
		internal ComboBoxEdit cbDatumEinnahmenFilter;
		internal DateEdit cbDatumVonEinnahmen;
		internal DateEdit cbDatumBisEinnahmen;
		internal TextEdit tbSucheEinnahmen;
		internal RadioButton rbDatum2;
		internal RadioButton rbLeistungdatum2;
		internal RadioButton chkSoll;
		internal RadioButton chkIst;
		internal ComboBoxEdit cbRkSelector;
		internal Button miImportCsv;
		internal DevExpress.Xpf.Core.DropDownButton ddImport;
		internal BarButtonItem BtnExportCsv;
		internal BarButtonItem BtnExportEa;
		internal BarButtonItem BtnExportDatev;
		internal BarButtonItem BtnExportBmd;
		internal BarButtonItem BtnExportBmd2;
		internal BarButtonItem BtnExportBmdNTCS;
		internal BarButtonItem BtnExportMesonic;
		internal BarButtonItem BtnExportOss;
		internal BarButtonItem BtnExportErklarung;
		internal Button BtnUmbenennen;
		internal Button btnUploadDatevExtf;
		internal Button BtnSwitch;
		internal GridControl mainDataGridEinnahmeAusgaben;
		internal TableView mainDataGridTableViewEa;
		internal BarButtonItem cmZahlungItem;
		internal BarButtonItem cmDeleteItem;
		internal BarButtonItem cmOpenBeleg;
		internal GridColumn colDatumEa;
		internal GridColumn colTypText;
		internal GridColumn colKontoEa;
		internal GridColumn colKategorieEa;
		internal GridColumn colTextEa;
		internal GridColumn colBruttoEa;
		internal GridColumn colGewinn;
		internal GridColumn colNettoEa;
		internal GridColumn colUstEa;
		internal GridColumn colUstBetragEa;
		internal GridColumn colBelegEa;
		internal GridColumn colWeekEa;
		internal GridColumn colMonatEa;
		internal GridColumn colJahrEa;
		internal GridColumn colUstCodeEa;
		internal GridColumn colLandEa;
		internal GridColumn colBelegDatum2;
		internal GridColumn colEaBelegDateiname;
		internal GridColumn colLeistungsdatum;
		internal GridColumn colUidField;
		internal GridColumn colKundeBezeichnung;
		internal GridColumn colDatevID;
		internal DocumentPanel kontenPanel;
		internal CheckBox chkSaldoWithUst;
		internal CheckBox chkSelectEinnahmen;
		internal CheckBox chkSelectAusgaben;
		internal ComboBoxEdit cbKontoSelect;
		internal DXTabControl kontenTabControl;
		internal DocumentPanel reportsPanel;
		internal ComboBoxEdit cbDatumFilter;
		internal DateEdit cbDatumVon;
		internal DateEdit cbDatumBis;
		internal ComboBoxEdit cbReportName;
		internal DokumentVorschauToolBar reportsVorschau;
		internal DocumentPanel chartPanel;
		internal ChartControl chartControlAusgaben;
		internal ChartControl chartControlEinnahmen;
		internal RadioButton rbDay;
		internal RadioButton rbWeek;
		internal RadioButton rbMonth;
		internal ManualDateTimeScaleOptions ManualDateTimeScaleOptions;
		internal AxisY2D axisYEinnahmen;
		internal SecondaryAxisY2D axisYGewinnLaufend;
		internal BarSideBySideSeries2D einnahmenSeries;
		internal BarSideBySideSeries2D ausgabenSeries;
		internal BarSideBySideSeries2D saldoSeries;
		internal LineSeries2D saldoSeriesSum;
		internal DocumentPanel pivotPanel;
		internal PivotGridControl pivotGridControl;
		internal PivotGridField fieldJahr;
		internal PivotGridField fieldMonat;
		internal PivotGridField fieldEaText;
		internal PivotGridField fieldKonto;
		internal PivotGridField fieldKategorie;
		internal PivotGridField fieldText;
		internal PivotGridField fieldBetrag;
		internal PivotGridGroup fieldDatum;
		internal DocumentPanel anlagenPanel;
		internal LayoutControlItem lcSucheAnlagen;
		internal ComboBoxEdit cbDatumAnlagenFilter;
		internal DateEdit cbDatumVonAnlagen;
		internal DateEdit cbDatumBisAnlagen;
		internal TextEdit tbSucheAnlagen;
		internal TextEdit tbName;
		internal DateEdit tbInbetriebnahme;
		internal TextEdit tbAnschaffungswert;
		internal TextEdit tbNutzungsdauerJahr;
		internal ComboBoxEdit cbAnlagenKontoSelect;
		internal TextEdit tbAfASatz;
		internal TextEdit tbRestjahre;
		internal TextEdit tbBuchwert;
		internal TextEdit tbJahresAfA;
		internal TextEdit tbBeschreibung;
		internal TextEdit tbOrt;
		internal LayoutControlItem liAnlangenVorzeitigeAfa;
		internal TextEdit tbVorzeitigeAfa;
		internal DateEdit tbAbgang;
		internal LayoutControlItem liAnlangenIFBBetrag;
		internal TextEdit tbIFBBetrag;
		internal WrapPanel BtnDefaultPanel2;
		internal DevExpress.Xpf.Core.DropDownButton ddAnlagenImportExport;
		internal BarButtonItem BtnExportAnlagenCsv;
		internal Button BtnRecycleAnlagen;
		internal WrapPanel RecyclePanelAnlagen;
		internal Button BtnRestore2;
		internal Button BtnDeletePhysically2;
		internal GridControl AnlagenGrid;
		internal TableView mainDataGridTableView2;
		internal GridColumn colAnlagenId;
		internal GridColumn colAnlagenNummer;
		internal GridColumn colAnlagenName;
		internal GridColumn colAnlagenAnschaffungswert;
		internal GridColumn colAnlagenInbetriebnahme;
		internal GridColumn colAnlagenNutzungsdauerJahr;
		internal GridColumn colAnlagenKonto;
		internal GridColumn colAnlagenRestjahre;
		internal GridColumn colAnlagenAfASatz;
		internal GridColumn colAnlagenJahresAfA;
		internal GridColumn colAnlagenBuchwert;
		internal GridColumn colAnlagenBeschreibung;
		internal GridColumn colAnlagenOrt;
		internal GridColumn colAnlagenVorzeitigeAfa;
		internal System.Windows.Controls.Image controlImage;
		internal TextBlock controlName;

		/// <summary>
		/// Builds the control tree in code. Each DocumentPanel gets its content from a
		/// Create*Layout helper, which also fills the matching fields and wires their handlers. The
		/// order in which panels are passed to AddItems is the tab order of the document group. The
		/// root grid holds the dock manager plus a row with controlImage and controlName, and
		/// Loaded is hooked on the control itself.
		/// </summary>
		private void InitializeComponent()
		{
			ausgabenUserControlName = this;
			ausgabenUserControlName.Loaded += AusgabenUserControl_OnLoaded;

			homePanel = new DocumentPanel();
			buchungPanel = new DocumentPanel { Content = CreateBuchungLayout() };
			einnahmenPanel = new DocumentPanel { Content = CreateEinnahmenLayout() };
			kontenPanel = new DocumentPanel { Content = CreateKontenLayout() };
			reportsPanel = new DocumentPanel { Content = CreateReportsLayout() };
			chartPanel = new DocumentPanel { Content = CreateChartLayout() };
			pivotPanel = new DocumentPanel { Content = CreatePivotLayout() };
			anlagenPanel = new DocumentPanel { Content = CreateAnlagenLayout() };

			panelsDocumentGroup = new DocumentGroup();
			panelsDocumentGroup.SelectedItemChanged += PanelsDocumentGroupSelectedItemChanged;
			AddItems(panelsDocumentGroup, homePanel, buchungPanel, einnahmenPanel, kontenPanel, reportsPanel, chartPanel, pivotPanel, anlagenPanel);

			panelsLayoutGroup = new LayoutGroup();
			AddItems(panelsLayoutGroup, panelsDocumentGroup);

			mainManger = new DockLayoutManager { LayoutRoot = panelsLayoutGroup };

			controlImage = new System.Windows.Controls.Image();
			controlName = new TextBlock();

			var root = new System.Windows.Controls.Grid();
			root.Children.Add(mainManger);
			root.Children.Add(CreateRow(controlImage, controlName));
			Content = root;
		}

		/// <summary>
		/// Builds the booking entry form: the search row, the entry fields, the action and
		/// recycle-bin button rows, and the booking grid. They are stacked top to bottom in the
		/// order of the AddItems call.
		/// </summary>
		private LayoutGroup CreateBuchungLayout()
		{
			var group = new LayoutGroup { Orientation = System.Windows.Controls.Orientation.Vertical };
			group.PreviewKeyDown += LcEinnahmenAusgaben_OnPreviewKeyDown;

			cbDatumBuchungFilter = new ComboBoxEdit();
			// The period combo, both date editors and the search box share their handlers with the
			// asset panel, so those handlers serve both search rows.
			cbDatumBuchungFilter.SelectedIndexChanged += DatumPeriod_SelectedIndexChanged;
			cbDatumVonBuchung = new DateEdit();
			cbDatumVonBuchung.EditValueChanged += DatumVonBis_EditValueChanged;
			cbDatumBisBuchung = new DateEdit();
			cbDatumBisBuchung.EditValueChanged += DatumVonBis_EditValueChanged;
			tbSucheBuchung = new TextEdit();
			tbSucheBuchung.EditValueChanged += TbSuche_EditValueChanged;
			BtnAlle = CreateButton(BtnSearchAlleClick);
			lcSucheBuchungen = CreateItem(CreateRow(cbDatumBuchungFilter, cbDatumVonBuchung, cbDatumBisBuchung, tbSucheBuchung, BtnAlle));

			cbBuchungTyp = new ComboBoxEdit();
			cbBuchungTyp.SelectedIndexChanged += CbBuchungTyp_OnSelectedIndexChanged;
			tbDatum = new DateEdit();
			chkUseKontenplan = new CheckBox();
			chkUseKontenplan.Click += ChkUseKontenplan_OnClick;
			// The assignment inside CreateItem fills the editor field and its layout item at once,
			// so both references exist for code that shows or hides the item.
			liKonto = CreateItem(cbKonto = new ComboBoxEdit());
			liGKonto = CreateItem(cbGKonto = new ComboBoxEdit());
			liBetragBrutto = CreateItem(tbBetragBrutto = new TextEdit());
			liBetragNetto = CreateItem(tbBetragNetto = new TextEdit());
			rbBrutto = new RadioButton();
			rbBrutto.Click += RbBrutto_OnClick;
			rbNetto = new RadioButton();
			rbNetto.Click += RbNetto_OnClick;
			liBruttoOderNette = CreateItem(CreateRow(rbBrutto, rbNetto));
			tbUst = CreateItem(cbUst = new ComboBoxEdit());
			cbKeineUStReason = new ComboBoxEdit();
			cbText = new ComboBoxEdit();
			tbUid = new TextEdit();
			cbBeleg = new ComboBoxEdit();
			tbBelegDatum = new DateEdit();
			cbUstLand = new ComboBoxEdit();

			// Only the import and recycle-bin buttons are kept in fields; the add, new, delete and
			// save buttons are reached only through their handlers.
			BtnDefaultPanel = CreateRow(CreateButton(BtnAddClick), CreateButton(BtnNewClick), CreateButton(BtnDeleteClick), CreateButton(BtnSaveClick),
				miImportAusgaben = CreateButton(BtnImportClick), BtnRecycleBuchung = CreateButton(BtnRecycleBinClick));
			RecyclePanelBuchung = CreateRow(BtnRestore = CreateButton(BtnRestoreClick), BtnDeletePhysically = CreateButton(BtnDeletePhysicallyClick));

			cmOpenBeleg2 = CreateBarButton(BtnCmOpenBelegByAusgabenClick);
			mainDataGridTableView = new TableView();
			// The open-receipt entry is added to this grid's row cell context menu.
			mainDataGridTableView.RowCellMenuCustomizations.Add(cmOpenBeleg2);
			mainDataGrid = new GridControl { View = mainDataGridTableView };
			AddColumns(mainDataGrid, colId = new GridColumn(), colBuchungTyp = new GridColumn(), colDatum = new GridColumn(), colKonto = new GridColumn(),
				colGKonto = new GridColumn(), colText = new GridColumn(), colNetto = new GridColumn(), colBrutto = new GridColumn(), colUst = new GridColumn(),
				colUstBetrag = new GridColumn(), colKeineUStReason = new GridColumn(), colUstLand = new GridColumn(), colBeleg = new GridColumn(),
				colBelegDatum = new GridColumn(), colPfad = new GridColumn(), colUid = new GridColumn(), colWeek = new GridColumn(), colMonat = new GridColumn(),
				colJahr = new GridColumn(), colDatevIDEa = new GridColumn());

			AddItems(group, lcSucheBuchungen, CreateItem(cbBuchungTyp), CreateItem(tbDatum), CreateItem(chkUseKontenplan), liKonto, liGKonto,
				liBetragBrutto, liBetragNetto, liBruttoOderNette, tbUst, CreateItem(cbKeineUStReason), CreateItem(cbText), CreateItem(tbUid),
				CreateItem(cbBeleg), CreateItem(tbBelegDatum), CreateItem(cbUstLand), CreateItem(BtnDefaultPanel), CreateItem(RecyclePanelBuchung),
				CreateItem(mainDataGrid));
			return group;
		}

		/// <summary>
		/// Builds the income/expense panel. It holds the search row, a tool row and the combined
		/// grid. The tool row has date mode, Soll/Ist, register selection, import, the export
		/// dropdown and further buttons.
		/// </summary>
		private LayoutGroup CreateEinnahmenLayout()
		{
			lcEinnahmenAusgaben = new LayoutGroup { Orientation = System.Windows.Controls.Orientation.Vertical };

			cbDatumEinnahmenFilter = new ComboBoxEdit();
			cbDatumVonEinnahmen = new DateEdit();
			cbDatumBisEinnahmen = new DateEdit();
			tbSucheEinnahmen = new TextEdit();
			// Its search button uses the same BtnSearchAlleClick as the booking panel.
			lcSucheEinnahmen = CreateItem(CreateRow(cbDatumEinnahmenFilter, cbDatumVonEinnahmen, cbDatumBisEinnahmen, tbSucheEinnahmen,
				CreateButton(BtnSearchAlleClick)));

			rbDatum2 = new RadioButton();
			// Both date-mode radios share one click handler.
			rbDatum2.Click += RbDatum_OnClick;
			rbLeistungdatum2 = new RadioButton();
			rbLeistungdatum2.Click += RbDatum_OnClick;
			chkSoll = new RadioButton();
			chkSoll.Click += ChkSoll_OnClick;
			chkIst = new RadioButton();
			chkIst.Click += ChkIst_OnClick;
			cbRkSelector = new ComboBoxEdit();
			// The selector combo and the four check edits from CreateRkCheckEdit all raise
			// RKsCheckEdit_OnChecked.
			cbRkSelector.EditValueChanged += RKsCheckEdit_OnChecked;
			var rkChecks = CreateRow(CreateRkCheckEdit(), CreateRkCheckEdit(), CreateRkCheckEdit(), CreateRkCheckEdit());
			miImportCsv = CreateButton(BtnImportCsv_OnClick);

			BtnExportCsv = CreateBarButton(BtnExportCsv_OnClick);
			BtnExportEa = CreateBarButton(BtnExportEaClick);
			BtnExportDatev = CreateBarButton(BtnExportDatevClick);
			BtnExportBmd = CreateBarButton(BtnExportBmdClick);
			BtnExportBmd2 = CreateBarButton(BtnExportBmd2Click);
			BtnExportBmdNTCS = CreateBarButton(BtnExportBmdNTCSClick);
			BtnExportMesonic = CreateBarButton(BtnExportMesonicClick);
			BtnExportOss = CreateBarButton(BtnExportOSSÖsterreichClick);
			BtnExportErklarung = CreateBarButton(BtnExportErklarungClick);
			// The export dropdown lists the items in this order, and each BarButtonItem is also
			// kept in its own field.
			ddImport = new DevExpress.Xpf.Core.DropDownButton
			{
				PopupContent = CreatePopupMenu(BtnExportCsv, BtnExportEa, BtnExportDatev, BtnExportBmd, BtnExportBmd2, BtnExportBmdNTCS,
					BtnExportMesonic, BtnExportOss, BtnExportErklarung)
			};

			BtnUmbenennen = CreateButton(BtnUmbenennenClick);
			btnUploadDatevExtf = CreateButton(BtnUploadDatevExtfClick);
			BtnSwitch = CreateButton(BtnSwitchClick);

			var toolRow = CreateRow(CreateRow(rbDatum2, rbLeistungdatum2), CreateRow(chkSoll, chkIst), cbRkSelector, rkChecks, miImportCsv, ddImport,
				BtnUmbenennen, btnUploadDatevExtf, BtnSwitch);

			mainDataGridTableViewEa = new TableView();
			// A double-click on this view opens the clicked row as a new booking through
			// MainDataGridTableViewEA_OnMouseDoubleClick.
			mainDataGridTableViewEa.MouseDoubleClick += MainDataGridTableViewEA_OnMouseDoubleClick;
			cmZahlungItem = CreateBarButton(BtnCmZahlungItemClick);
			cmDeleteItem = CreateBarButton(BtnCmDeleteItemClick);
			cmOpenBeleg = CreateBarButton(BtnCmOpenBelegClick);
			mainDataGridTableViewEa.RowCellMenuCustomizations.Add(cmZahlungItem);
			mainDataGridTableViewEa.RowCellMenuCustomizations.Add(cmDeleteItem);
			mainDataGridTableViewEa.RowCellMenuCustomizations.Add(cmOpenBeleg);
			mainDataGridEinnahmeAusgaben = new GridControl { View = mainDataGridTableViewEa };
			AddColumns(mainDataGridEinnahmeAusgaben, colDatumEa = new GridColumn(), colTypText = new GridColumn(), colKontoEa = new GridColumn(),
				colKategorieEa = new GridColumn(), colTextEa = new GridColumn(), colBruttoEa = new GridColumn(), colGewinn = new GridColumn(),
				colNettoEa = new GridColumn(), colUstEa = new GridColumn(), colUstBetragEa = new GridColumn(), colBelegEa = new GridColumn(),
				colWeekEa = new GridColumn(), colMonatEa = new GridColumn(), colJahrEa = new GridColumn(), colUstCodeEa = new GridColumn(),
				colLandEa = new GridColumn(), colBelegDatum2 = new GridColumn(), colEaBelegDateiname = new GridColumn(),
				colLeistungsdatum = new GridColumn(), colUidField = new GridColumn(), colKundeBezeichnung = new GridColumn(),
				colDatevID = new GridColumn());

			AddItems(lcEinnahmenAusgaben, lcSucheEinnahmen, CreateItem(toolRow), CreateItem(mainDataGridEinnahmeAusgaben));
			return lcEinnahmenAusgaben;
		}

		/// <summary>
		/// Account panel: the toolbar docks on top and the tab control takes the rest. Its first
		/// tab index gates chart redraws in CbKontoSelect_OnEditValueChanged.
		/// </summary>
		private UIElement CreateKontenLayout()
		{
			chkSaldoWithUst = new CheckBox();
			chkSaldoWithUst.Click += ChkSaldoWithUst_Click;
			chkSelectEinnahmen = new CheckBox();
			chkSelectEinnahmen.Click += chkSelectEinnahmen_Click;
			chkSelectAusgaben = new CheckBox();
			// The expense checkbox uses the same click handler as the income checkbox.
			chkSelectAusgaben.Click += chkSelectEinnahmen_Click;
			cbKontoSelect = new ComboBoxEdit();
			cbKontoSelect.EditValueChanged += CbKontoSelect_OnEditValueChanged;
			var toolRow = CreateRow(chkSaldoWithUst, chkSelectEinnahmen, chkSelectAusgaben, cbKontoSelect,
				CreateButton(BtnPrintPreviewKontenClick), CreateButton(BtnExportExcelKontenClick));

			kontenTabControl = new DXTabControl();
			return CreateDockLayout(toolRow, kontenTabControl);
		}

		/// <summary>
		/// Report panel. cbDatumVon and cbDatumBis created here are the range read by BtnGoClick,
		/// the report preview and the account export.
		/// </summary>
		private UIElement CreateReportsLayout()
		{
			cbDatumFilter = new ComboBoxEdit();
			cbDatumFilter.SelectedIndexChanged += DatumFilterSelectedIndexChanged;
			cbDatumVon = new DateEdit();
			cbDatumBis = new DateEdit();
			cbReportName = new ComboBoxEdit();
			var toolRow = CreateRow(cbDatumFilter, cbDatumVon, cbDatumBis, cbReportName, CreateButton(BtnGoClick));

			reportsVorschau = new DokumentVorschauToolBar();
			return CreateDockLayout(toolRow, reportsVorschau);
		}

		/// <summary>
		/// Stacks the expense and income charts in a one-column UniformGrid, each taking half the
		/// height.
		/// </summary>
		private UIElement CreateChartLayout()
		{
			chartControlAusgaben = new ChartControl();
			chartControlAusgaben.CustomDrawSeriesPoint += chartControl_CustomDrawSeriesPoint;
			var ausgabenRow = CreateRow(CreateButton(BtnPrintPreviewAusgabenChartClick), CreateButton(BtnExportXlsxAusgabenChartClick));

			chartControlEinnahmen = new ChartControl();
			chartControlEinnahmen.BoundDataChanged += ChartControlEinnahmen_OnBoundDataChanged;
			rbDay = new RadioButton();
			rbDay.Click += rbDayWeekMonth_Click;
			rbWeek = new RadioButton();
			rbWeek.Click += rbDayWeekMonth_Click;
			rbMonth = new RadioButton();
			rbMonth.Click += rbDayWeekMonth_Click;
			var einnahmenRow = CreateRow(CreateButton(BtnPrintPreviewEinnahmenChartClick), CreateButton(BtnExportXlsxEinnahmenChartClick),
				CreateRow(rbDay, rbWeek, rbMonth));

			ManualDateTimeScaleOptions = new ManualDateTimeScaleOptions();
			axisYEinnahmen = new AxisY2D();
			axisYGewinnLaufend = new SecondaryAxisY2D();
			einnahmenSeries = new BarSideBySideSeries2D();
			ausgabenSeries = new BarSideBySideSeries2D();
			saldoSeries = new BarSideBySideSeries2D();
			saldoSeriesSum = new LineSeries2D();

			// Only chartControlEinnahmen receives this diagram with all four series; the expense
			// chart gets only a custom draw handler here.
			var diagram = new XYDiagram2D
			{
				AxisX = new AxisX2D { DateTimeScaleOptions = ManualDateTimeScaleOptions },
				AxisY = axisYEinnahmen
			};
			diagram.SecondaryAxesY.Add(axisYGewinnLaufend);
			diagram.Series.Add(einnahmenSeries);
			diagram.Series.Add(ausgabenSeries);
			diagram.Series.Add(saldoSeries);
			diagram.Series.Add(saldoSeriesSum);
			// The running sum line is tied to the secondary axis, so its values are scaled
			// separately from the bars on the primary axis.
			XYDiagram2D.SetSeriesAxisY(saldoSeriesSum, axisYGewinnLaufend);
			chartControlEinnahmen.Diagram = diagram;

			var layout = new System.Windows.Controls.Primitives.UniformGrid { Columns = 1 };
			layout.Children.Add(CreateDockLayout(ausgabenRow, chartControlAusgaben));
			layout.Children.Add(CreateDockLayout(einnahmenRow, chartControlEinnahmen));
			return layout;
		}

		/// <summary>
		/// Pivot panel with print, preview and Excel buttons on top. Seven fields are added in
		/// order, plus one group that starts empty.
		/// </summary>
		private UIElement CreatePivotLayout()
		{
			var toolRow = CreateRow(CreateButton(BtnPrintPivotClick), CreateButton(BtnPrintPreviewPivotClick), CreateButton(BtnExportExcelPivotClick));

			pivotGridControl = new PivotGridControl();
			fieldJahr = new PivotGridField();
			fieldMonat = new PivotGridField();
			fieldEaText = new PivotGridField();
			fieldKonto = new PivotGridField();
			fieldKategorie = new PivotGridField();
			fieldText = new PivotGridField();
			fieldBetrag = new PivotGridField();
			foreach (var field in new[] { fieldJahr, fieldMonat, fieldEaText, fieldKonto, fieldKategorie, fieldText, fieldBetrag })
				pivotGridControl.Fields.Add(field);
			fieldDatum = new PivotGridGroup();
			pivotGridControl.Groups.Add(fieldDatum);

			return CreateDockLayout(toolRow, pivotGridControl);
		}

		/// <summary>
		/// Asset panel, built like the booking panel: search row, asset fields, button rows with an
		/// import/export dropdown, and the asset grid.
		/// </summary>
		private LayoutGroup CreateAnlagenLayout()
		{
			var group = new LayoutGroup { Orientation = System.Windows.Controls.Orientation.Vertical };

			cbDatumAnlagenFilter = new ComboBoxEdit();
			cbDatumAnlagenFilter.SelectedIndexChanged += DatumPeriodAnlagen_SelectedIndexChanged;
			cbDatumVonAnlagen = new DateEdit();
			cbDatumVonAnlagen.EditValueChanged += DatumVonBis_EditValueChanged;
			cbDatumBisAnlagen = new DateEdit();
			cbDatumBisAnlagen.EditValueChanged += DatumVonBis_EditValueChanged;
			tbSucheAnlagen = new TextEdit();
			tbSucheAnlagen.EditValueChanged += TbSuche_EditValueChanged;
			lcSucheAnlagen = CreateItem(CreateRow(cbDatumAnlagenFilter, cbDatumVonAnlagen, cbDatumBisAnlagen, tbSucheAnlagen,
				CreateButton(BtnSearchAlleAnlagenClick)));

			tbName = new TextEdit();
			tbInbetriebnahme = new DateEdit();
			// The date in service, acquisition value, useful life and disposal date editors
			// trigger AnlageDataChanged; the account combo has no handler here.
			tbInbetriebnahme.EditValueChanged += AnlageDataChanged;
			tbAnschaffungswert = new TextEdit();
			tbAnschaffungswert.EditValueChanged += AnlageDataChanged;
			tbNutzungsdauerJahr = new TextEdit();
			tbNutzungsdauerJahr.EditValueChanged += AnlageDataChanged;
			cbAnlagenKontoSelect = new ComboBoxEdit();
			tbAfASatz = new TextEdit();
			tbRestjahre = new TextEdit();
			tbBuchwert = new TextEdit();
			tbJahresAfA = new TextEdit();
			tbBeschreibung = new TextEdit();
			tbOrt = new TextEdit();
			liAnlangenVorzeitigeAfa = CreateItem(tbVorzeitigeAfa = new TextEdit());
			tbAbgang = new DateEdit();
			tbAbgang.EditValueChanged += AnlageDataChanged;
			liAnlangenIFBBetrag = CreateItem(tbIFBBetrag = new TextEdit());

			BtnExportAnlagenCsv = CreateBarButton(BtnExportAnlagenCsv_OnItemClick);
			ddAnlagenImportExport = new DevExpress.Xpf.Core.DropDownButton { PopupContent = CreatePopupMenu(BtnExportAnlagenCsv) };
			// Only the recycle-bin button and the dropdown are kept in fields; the add, new,
			// delete and save buttons are reached only through their handlers.
			BtnDefaultPanel2 = CreateRow(CreateButton(BtnAddAnlagenBuchClick), CreateButton(BtnNewAnlagenBuchClick), CreateButton(BtnDeleteAnlagenBuchClick),
				CreateButton(BtnSaveAnlagenBuchClick), ddAnlagenImportExport, BtnRecycleAnlagen = CreateButton(BtnRecycleBinAnlagenBuchClick));
			RecyclePanelAnlagen = CreateRow(BtnRestore2 = CreateButton(BtnRestoreAnlagenBuchClick),
				BtnDeletePhysically2 = CreateButton(BtnDeletePhysicallyAnlagenBuchClick));

			mainDataGridTableView2 = new TableView();
			AnlagenGrid = new GridControl { View = mainDataGridTableView2 };
			AddColumns(AnlagenGrid, colAnlagenId = new GridColumn(), colAnlagenNummer = new GridColumn(), colAnlagenName = new GridColumn(),
				colAnlagenAnschaffungswert = new GridColumn(), colAnlagenInbetriebnahme = new GridColumn(), colAnlagenNutzungsdauerJahr = new GridColumn(),
				colAnlagenKonto = new GridColumn(), colAnlagenRestjahre = new GridColumn(), colAnlagenAfASatz = new GridColumn(),
				colAnlagenJahresAfA = new GridColumn(), colAnlagenBuchwert = new GridColumn(), colAnlagenBeschreibung = new GridColumn(),
				colAnlagenOrt = new GridColumn(), colAnlagenVorzeitigeAfa = new GridColumn());

			AddItems(group, lcSucheAnlagen, CreateItem(tbName), CreateItem(tbInbetriebnahme), CreateItem(tbAnschaffungswert),
				CreateItem(tbNutzungsdauerJahr), CreateItem(cbAnlagenKontoSelect), CreateItem(tbAfASatz), CreateItem(tbRestjahre),
				CreateItem(tbBuchwert), CreateItem(tbJahresAfA), CreateItem(tbBeschreibung), CreateItem(tbOrt), liAnlangenVorzeitigeAfa,
				CreateItem(tbAbgang), liAnlangenIFBBetrag, CreateItem(BtnDefaultPanel2), CreateItem(RecyclePanelAnlagen), CreateItem(AnlagenGrid));
			return group;
		}

		/// <summary>
		/// Both Checked and Unchecked route to the same handler, so toggling either way reruns it.
		/// </summary>
		private CheckEdit CreateRkCheckEdit()
		{
			var checkEdit = new CheckEdit();
			checkEdit.Checked += RKsCheckEdit_OnChecked;
			checkEdit.Unchecked += RKsCheckEdit_OnChecked;
			return checkEdit;
		}

		/// <summary>
		/// Creates a bare button with only its click handler; content and styling are not set here.
		/// </summary>
		private static Button CreateButton(RoutedEventHandler handler)
		{
			var button = new Button();
			button.Click += handler;
			return button;
		}

		private static BarButtonItem CreateBarButton(ItemClickEventHandler handler)
		{
			var item = new BarButtonItem();
			item.ItemClick += handler;
			return item;
		}

		/// <summary>
		/// Items appear in the menu in argument order.
		/// </summary>
		private static PopupMenu CreatePopupMenu(params BarItem[] items)
		{
			var menu = new PopupMenu();
			foreach (var item in items) menu.Items.Add(item);
			return menu;
		}

		/// <summary>
		/// Children are added in argument order, and the WrapPanel moves them to a new line when
		/// the width runs out.
		/// </summary>
		private static WrapPanel CreateRow(params UIElement[] children)
		{
			var panel = new WrapPanel();
			foreach (var child in children) panel.Children.Add(child);
			return panel;
		}

		/// <summary>
		/// The header is docked to the top. The body, added last, fills the remaining space,
		/// because a DockPanel stretches its last child by default.
		/// </summary>
		private static System.Windows.Controls.DockPanel CreateDockLayout(UIElement header, UIElement body)
		{
			var panel = new System.Windows.Controls.DockPanel();
			System.Windows.Controls.DockPanel.SetDock(header, System.Windows.Controls.Dock.Top);
			panel.Children.Add(header);
			panel.Children.Add(body);
			return panel;
		}

		/// <summary>
		/// Wraps any content in a LayoutControlItem so it can be placed in the layout groups.
		/// </summary>
		private static LayoutControlItem CreateItem(object content)
		{
			return new LayoutControlItem { Content = content };
		}

		/// <summary>
		/// Items appear in the group in argument order.
		/// </summary>
		private static void AddItems(LayoutGroup group, params BaseLayoutItem[] items)
		{
			foreach (var item in items) group.Items.Add(item);
		}

		/// <summary>
		/// Columns are added in argument order, which sets their initial order in the grid.
		/// </summary>
		private static void AddColumns(GridControl grid, params GridColumn[] columns)
		{
			foreach (var column in columns) grid.Columns.Add(column);
		}
		#endregion Layout
	}
}
