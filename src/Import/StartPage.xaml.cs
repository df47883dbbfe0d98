/*
 * First wizard page. The user picks Excel, CSV or DATANORM by combo index, and Next opens a file
 * or folder dialog. Once a choice is confirmed, the source type, the path and, for CSV, the
 * delimiter are written into the shared WizardParameters, and the page navigates to the page for
 * that source. The combo indices 0, 1 and 2 must match the order in which PageLoaded adds the
 * entries. The dialogs are static, so every StartPage instance reuses them and they reopen at the
 * last location.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using SelteFen.Konfig;
using Microsoft.Win32;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.Import
{
    public partial class StartPage
    {
        //Anders als die anderen soll OpenFiledialog für alle leben. Das so auswählen wo zuletzt die andere Quelle ausgewählt wurde.
        private static readonly OpenFileDialog _openFile = new OpenFileDialog();
        /// <summary>
        /// Also static; its starting folder is the import examples path, computed once when the
        /// type is first used.
        /// </summary>
        private static readonly System.Windows.Forms.FolderBrowserDialog _openDirectory = new System.Windows.Forms.FolderBrowserDialog()
        {
            SelectedPath = Extensions.GetImportBeispielPath(string.Empty)
        };
        private readonly WizardParameters _parameters;

        public StartPage(WizardParameters pParameters)
        {
            Title = Localization.ImportPagesResource.ImportWizard;
            InitializeComponent();
            _parameters = pParameters;
            // Hides the frame's navigation chrome, so the wizard moves only through its own
            // buttons.
            ShowsNavigationUI = false;
        }

        //Importtype
        private void PageLoaded(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps the entries from doubling when Loaded fires again, for instance
            // after navigating back to this page.
            cboImportType.Items.Clear();
            cboImportType.Items.Add("Excel *.xls, *.xlsx");
            cboImportType.Items.Add("Textfiles *.csv, *.txt");
            cboImportType.Items.Add("DATANORM datanorm.*");

            // Excel is the default choice; the visibility of the delimiter controls follows from
            // CboImportTypeSelectedIndexChanged.
            cboImportType.SelectedIndex = 0;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = Window.GetWindow(this);
                window?.Close();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception, true);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        private void NextButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // ImportSource is set before the dialog opens, so it keeps the new value even if
                // the user cancels and stays on this page.
                if (cboImportType.SelectedIndex == 0)
                {
                    _parameters.ImportSource = WizardImportSource.Excel;
                    _openFile.Title = Localization.ImportPagesResource.MSExcelDatenquelleAuswählen;
                    _openFile.Filter = "Microsoft Excel-Arbeitsblatt (*.xls;*.xlsx)|*.xls;*.xlsx";
                    if (_openFile.ShowDialog() == true)
                    {
                        _parameters.FilePath = _openFile.FileName;
                        var nextPage = new SelectExcelTabPage(_parameters);
                        NavigationService?.Navigate(nextPage);
                    }
                }

                if (cboImportType.SelectedIndex == 1)
                {
                    _parameters.ImportSource = WizardImportSource.Csv;
                    _openFile.Title = Localization.ImportPagesResource.TextDateiAuswählen;
                    _openFile.Filter = "Textdokument (*.txt;*.csv)|*.txt;*.csv";

                    if (_openFile.ShowDialog() == true)
                    {
                        _openFile.InitialDirectory = null; //nach dem auswählen, beim nächste mall direkt den standard Pfad
                        _parameters.FilePath = _openFile.FileName;
                        // The delimiter is taken as typed and is not validated here.
                        _parameters.Delimiter = tbTrennzeichen.Text;
                        
                        // CSV has no worksheets, so the sheet selection page is skipped.
                        var nextPage = new PreviewDataPage(_parameters);
                        NavigationService?.Navigate(nextPage);
                    }
                }

                if (cboImportType.SelectedIndex == 2)
                {
                    _parameters.ImportSource = WizardImportSource.Datanorm;
                    _openDirectory.Description = Localization.ImportPagesResource.DATANORMVerzeichnisAuswählen;
                    // Seeds the folder dialog with the folder of the file last returned by the shared file
                    // dialog, so DATANORM browsing starts near the previous source.
                    if (!string.IsNullOrEmpty(_openFile.FileName))
                        _openDirectory.SelectedPath = System.IO.Path.GetDirectoryName(_openFile.FileName);
                    if (_openDirectory.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // For DATANORM, FilePath holds a directory rather than a file.
                        _parameters.FilePath = _openDirectory.SelectedPath;
                        var nextPage = new DatanormImportPage(_parameters);
                        NavigationService?.Navigate(nextPage);
                    }
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception, true);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        private void HlOpenImportBeispielePath(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the examples folder in the shell. Failures are only logged, without a
                // message box.
                Process.Start(Extensions.GetImportBeispielPath(string.Empty));
            }
            catch (Exception exception)
            {
                Common.HandleException(exception, true);
            }
        }

        private void CboImportTypeSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // The delimiter applies only to CSV. Hidden rather than Collapsed keeps the layout
                // from shifting between types.
                if (cboImportType.SelectedIndex == 1)
                {
                    tbTrennzeichen.Visibility = Visibility.Visible;
                    tbTrennzeichenInfo.Visibility = Visibility.Visible;
                }
                else
                {
                    tbTrennzeichen.Visibility = Visibility.Hidden;
                    tbTrennzeichenInfo.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception, true);
            }
        }
    }
}
