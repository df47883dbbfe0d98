/*
 * Lists the worksheet names of the Excel file chosen on the start page. The selected name is
 * stored in the shared WizardParameters, and the page then navigates to the data preview with
 * those parameters.
 */
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings.Localization;
using SelteFen.Konfig;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelteFen.Import
{
    public partial class SelectExcelTabPage
    {
        /// <summary>
        /// Shared with the other wizard pages. FilePath is set before this page is created, and
        /// ExcelTabName is written here.
        /// </summary>
        private readonly WizardParameters _parameters;

        public SelectExcelTabPage(WizardParameters pParameters)
        {
            Title = Localization.ImportPagesResource.ImportWizard;
            InitializeComponent();
            _parameters = pParameters;
        }

        //in Datei auswählen.
        private void PageLoaded(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                lbTables.Items.Clear();

                // GemBox requires a license to be set before any workbook is loaded.
                GemBox.Spreadsheet.SpreadsheetInfo.SetLicense("GEMBOX-LICENSE-KEY");
                // The whole workbook is loaded only to read the sheet names, and the first sheet
                // is then preselected.
                var excelTabelle = GemBox.Spreadsheet.ExcelFile.Load(_parameters.FilePath).Worksheets;
                excelTabelle.ToList().ForEach(pX => lbTables.Items.Add(pX.Name));

                lbTables.SelectedIndex = 0;
            }
            catch (Exception exception)
            {
                // On failure the list stays empty, and the error box names the file and includes
                // the full exception text.
                Common.HandleException(exception, true);
                string kommentar = string.Empty;
                if (_parameters != null)
                    kommentar += string.Format(AppSettings.FehlerBeiZugriffAuf0, _parameters.FilePath);
                kommentar += "\n\n";
                kommentar += exception.ToString();
                Windows.MessageBox.ShowError(kommentar, AppSettings.FehlerBeimLesen);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void CancelButtonClick(object pSender, RoutedEventArgs pE)
        {
            var window = Window.GetWindow(this);
            window?.Close();
        }

        private void NextButtonClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // An empty list, for example after a failed load, leaves nothing selected; the
                // user is warned and the page stays open.
                if (lbTables.SelectedItem == null)
                {
                    Windows.MessageBox.ShowWarning(AppSettings.KeineTabelleAusgewählt + "!" + Environment.NewLine +
                        AppSettings.BitteWählenSieEineTabelleOderBenutzenSieDenCsvImport, AppSettings.KeineTabelleAusgewählt);
                    return;
                }
                Mouse.OverrideCursor = Cursors.Wait;

                // The sheet name is stored on the parameters that are then passed to
                // PreviewDataPage.
                _parameters.ExcelTabName = lbTables.SelectedItem.ToString();

                var preview = new PreviewDataPage(_parameters);
                NavigationService?.Navigate(preview);
                if (NavigationService == null) Mouse.OverrideCursor = null;
            }
            catch (Exception exception)
            {
                // On failure the wait cursor set above is reset here.
                Common.HandleException(exception, true);
                Mouse.OverrideCursor = null;
            }
        }

        private void BackButtonClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Navigates back only when history exists; otherwise the click does nothing.
                if (NavigationService != null && NavigationService.CanGoBack)
                    NavigationService.GoBack();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception, true);
            }
        }
    }
}
