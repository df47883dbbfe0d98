/*
 * Shows the debit and credit entries of one account in a DevExpress grid and offers a print
 * preview and an Excel export of that grid. Both actions work on the grid view as displayed, and
 * SelectedItem exposes the current row.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Windows;
using DevExpress.XtraPrinting;
using Cursors = System.Windows.Input.Cursors;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.SubControls
{
    /// <summary>
    /// Interaktionslogik für KontoDetailControl.xaml
    /// </summary>
    public partial class KontoDetailControl
    {

        /// <summary>
        /// Null when no row is selected or the selected row is not a SollHabenViewItem.
        /// </summary>
        internal SollHabenViewItem SelectedItem => mainDataGrid.SelectedItem as SollHabenViewItem;

        public KontoDetailControl()
        {
            InitializeComponent();
        }

        public void ShowPrintPreview()
        {
            // The preview is owned by the window that hosts this control.
            mainDataGrid.View.ShowPrintPreview(Window.GetWindow(this));
        }

        /// <summary>
        /// Asks for a target file, writes the grid to XLSX with pName as the sheet name, and then
        /// offers to open the file. Cancelling the dialog leaves the success text null, so no
        /// question follows; export errors are handled and shown in a message box.
        /// </summary>
        public void ExportExcel(string pName)
        {
            try
            {
                var tmpFileExtension = "xlsx";
                // Produces " *.xlsx | *.xlsx ": the part before the pipe is the label and the part
                // after it is the pattern.
                var tmpFilter = " *." + tmpFileExtension + " | *." + tmpFileExtension + " "; //you can add multiple Formats seperated by ; *jpg*.png
                // The suggested name is pName, a hyphen and the current time as
                // yyyy-MM-dd_HH-mm-ss, plus the extension.
                var tmpSaveFileName = $"{pName}-{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.{tmpFileExtension}";
                string tmpExportSuccessString = null;

                // Create a new saveFileDialog and display it  
                var tmpSaveFileDialog = new SaveFileDialog
                {
                    FileName = tmpSaveFileName,
                    Filter = tmpFilter
                };
                var tmpResult = tmpSaveFileDialog.ShowDialog();
                if (tmpResult == DialogResult.OK && !string.IsNullOrEmpty(tmpSaveFileDialog.FileName))
                {
                    // The wait cursor is set only after the dialog closes, and finally resets it
                    // on every path.
                    Mouse.OverrideCursor = Cursors.Wait;

                    var tmpOpt = new XlsxExportOptions();
                    tmpOpt.SheetName = pName;
                    tmpOpt.ShowGridLines = true;
                    tmpOpt.DocumentOptions.Author = "Solmerel-IT EasyFirma 3";
                    tmpOpt.DocumentOptions.Company = "Solmerel-IT EasyFirma 3";

                    mainDataGrid.View.ExportToXlsx(tmpSaveFileDialog.FileName, tmpOpt);

                    tmpExportSuccessString = AppDataSettings.Localization.AppSettings.ExportSuccessful + ": " + tmpSaveFileDialog.FileName + " " + System.Environment.NewLine + System.Environment.NewLine + AppDataSettings.Localization.AppSettings.DoYouWantToOpen;
                }

                // Set only after ExportToXlsx returned, so a failed export never offers to open
                // the file.
                if (!string.IsNullOrEmpty(tmpExportSuccessString))
                {
                    var tmpRes = MessageBox.ShowQuestion(tmpExportSuccessString);

                    if (tmpRes == MessageBoxResult.Yes)
                    {
                        System.Diagnostics.Process.Start(tmpSaveFileDialog.FileName);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.HandleException();
                exception.ShowExceptionMessageBox();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
