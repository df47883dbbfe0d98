/*
 * Loads the chosen CSV file or Excel worksheet into a DataTable and shows it in a grid as a
 * preview. For Excel, the first row supplies the column names and the following rows become data.
 * Next passes the table and the wizard parameters to MapFieldsPage. If reading fails, the error is
 * logged with the file path, shown to the user, and the wizard goes back one page.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SelteFen.Konfig;
using GemBox.Spreadsheet;
using SelteFen.AppDataSettings.Localization;
using SelteFen.Import.Localization;
using SelteFen.Import.Providers;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.Import
{
    public partial class PreviewDataPage
    {
        private readonly WizardParameters _parameters;
        /// <summary>
        /// Starts empty. The CSV path replaces it with the reader's table, while the Excel path
        /// fills this same instance.
        /// </summary>
        private DataTable _dataTable = new DataTable();

        public PreviewDataPage(WizardParameters pParameters)
        {
            Title = ImportPagesResource.ImportWizard;
            InitializeComponent();

            // With null parameters, _parameters stays null and InitPage loads nothing, leaving an
            // empty table for the next page.
            if (pParameters != null)
            {
                _parameters = pParameters;
            }
        }

        private void NextButtonClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                MapFieldsPage vNextPage = new MapFieldsPage(_dataTable, _parameters);
                NavigationService?.Navigate(vNextPage);
                if (NavigationService == null) Mouse.OverrideCursor = null;
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
                Mouse.OverrideCursor = null;
                Common.ShowExceptionMessageBox(vX);
            }
        }

        private void CancelButtonClick(object pSender, RoutedEventArgs pE)
        {
            Window.GetWindow(this)?.Close();
        }

        private void BackButtonClick(object pSender, RoutedEventArgs pE)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (NavigationService != null && NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        ///     Datentabelle ausfüllen. Prüfen ob es auch Daten gibt.
        /// </summary>
        private void InitPage()
        {
            try
            {
                if (_parameters != null)
                {
                    switch (_parameters.ImportSource)
                    {
                        case WizardImportSource.Csv:
                            _dataTable = DelimitedTextReader.ReadFile(_parameters.FilePath, _parameters.Delimiter);
                            break;
                        case WizardImportSource.Excel:
                            // Excel-Worksheet auswählen
                            ExcelWorksheet vWorkSheet = ExcelFile.Load(_parameters.FilePath).Worksheets.FirstOrDefault(pX => pX.Name == _parameters.ExcelTabName);
                            if (vWorkSheet != null)
                            {
                                // The page can load again after Back, so the table is emptied
                                // first; otherwise the header columns would be added twice.
                                _dataTable.Columns.Clear();
                                _dataTable.Rows.Clear();

                                // erste Zeile mit Spalten belegen
                                foreach (var vCell in vWorkSheet.Rows[0].AllocatedCells)
                                {
                                    _dataTable.Columns.Add(vCell.Value.ToNullString());
                                }

                                // ohne erste Zeile mit Daten belegen
                                var vOptions = new ExtractToDataTableOptions(1, 0, vWorkSheet.Rows.Count - 1);
                                vWorkSheet.ExtractToDataTable(_dataTable, vOptions);
                            }
                            else
                            {
                                throw new Exception(String.Format(ImportPagesResource.DieDatenquelle0KonnteNichtVerarbeitetWerden, _parameters.FilePath));
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    // Guards against the CSV reader returning no table; the Excel path always
                    // leaves a table here.
                    if (_dataTable != null)
                    {
                        dataGrid.ItemsSource = _dataTable.DefaultView;
                    }
                    else
                    {
                        throw new Exception(String.Format(ImportPagesResource.DieDatenquelle0KonnteNichtVerarbeitetWerden, _parameters.FilePath));
                    }
                }
            }
            catch (Exception vX)
            {
                // The file path is added to the logged exception so the failing file can be
                // identified; the user gets a separate message that includes the original error
                // text.
                string vInfo = String.Empty;
                if (_parameters != null)
                {
                    vInfo = SettingsUserControlResource.Pfad + ": " + _parameters.FilePath;
                }
                Common.HandleException(new Exception(vInfo, vX), false);

                string vErrorMessage = ImportPagesResource.DieDateiEntspricht + Environment.NewLine +
                                       AppSettings.Fehlermeldung + Environment.NewLine + vX.Message;

                MessageBox.ShowError(vErrorMessage);
                // Going back returns the user to the previous page to pick another file or source
                // instead of staying on an empty preview.
                if (NavigationService != null && NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }

        /// <summary>
        /// Runs on every load of the page, so returning here reads the file again with the current
        /// parameters.
        /// </summary>
        private void PageLoaded(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                InitPage();
            }
            catch (Exception vX)
            {
                Common.HandleException(vX);
                Common.ShowExceptionMessageBox(vX);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
