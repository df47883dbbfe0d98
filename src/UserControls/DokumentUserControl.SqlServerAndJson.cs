/*
 * Runs the actions behind this document control's buttons and menu items, each as an event handler
 * wrapped in try/catch that passes any failure to HandleException and then
 * ShowExceptionMessageBox, so no exception escapes to the UI thread. The server handlers build a
 * connection string from text box values plus UserSettings, or fill UserSettings from a four-line
 * text file and save them. The other handlers work on the documents returned by GetSelectedItems
 * or GetCurrentItem and use the report that ReportHelper.ReadReport returns for
 * _currentDokumentTyp. After a JSON import, AppData, the data sources and the bindings are
 * reloaded in sequence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows.Import;
using Newtonsoft.Json;
using Cursors = System.Windows.Input.Cursors;
using Window = System.Windows.Window;
using MessageBox = SelteFen.Windows.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using static SelteFen.Konfig.Common;

namespace SelteFen.UserControls;

public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
{
    #region Server

    /// <summary>
    /// Reads the licence key and the four connection fields with the Ef2 suffix, builds a
    /// connection string with the authentication, timeout and multiple-result-set settings, and
    /// reports the count returned by LicenseDal.DeleteEf2License.
    /// </summary>
    private void BtnDeleteEf2LicClick(object sender, RoutedEventArgs e)
    {
        try
        {
            // Saving comes before the delete, so the save has already happened even if the
            // connection or delete then throws.
            UserSettings.Save();

            var lic = tELicenseEf2.Text;

            var sqlServerAddress = TbLicSqlServerAddressEf2.Text;
            var sqlDatabase = TbLicSqlDatabaseEf2.Text;
            var sqlUserId = TbLicSqlUserIdEf2.Text;
            var sqlPassword = TbLicSqlPasswordEf2.Text;

            var rowCount = LicenseDal.DeleteEf2License(DbHelpers.GetSqlServerConnectionString(
                sqlUserId, sqlPassword, sqlServerAddress, sqlDatabase,
                UserSettings.SqlServerAuth,
                UserSettings.SqlServerConnTimeout,
                UserSettings.SqlActiveMultipleResultSet), lic);

            // A count of zero is still reported as success, for example "Successful: 0 rows
            // deleted!", and not as an error.
            MessageBox.ShowInformation($"Successful: {rowCount} rows deleted!");
        }
        catch (Exception exception)
        {
            // Every failure, including a bad connection string or an unreachable server, is first
            // handled and then shown in a message box.
            Common.HandleException(exception);
            Common.ShowExceptionMessageBox(exception);
        }
    }

    /// <summary>
    /// Same flow as the Ef2 handler, but it uses the text boxes without the Ef2 suffix and
    /// LicenseDal.DeleteEf3License.
    /// </summary>
    private void BtnDeleteEf3LicClick(object sender, RoutedEventArgs e)
    {
        try
        {
            UserSettings.Save();

            var lic = tELicenseEf3.Text;

            var sqlServerAddress = TbLicSqlServerAddress.Text;
            var sqlDatabase = TbLicSqlDatabase.Text;
            var sqlUserId = TbLicSqlUserId.Text;
            var sqlPassword = TbLicSqlPassword.Text;

            var rowCount = LicenseDal.DeleteEf3License(DbHelpers.GetSqlServerConnectionString(
                sqlUserId, sqlPassword, sqlServerAddress, sqlDatabase,
                UserSettings.SqlServerAuth,
                UserSettings.SqlServerConnTimeout,
                UserSettings.SqlActiveMultipleResultSet), lic);

            MessageBox.ShowInformation($"Successful: {rowCount} rows deleted!");
        }
        catch (Exception exception)
        {
            Common.HandleException(exception);
            Common.ShowExceptionMessageBox(exception);
        }
    }

    /// <summary>
    /// Expects a text file whose first four lines are, in order, the server address, database, user
    /// id and password for the Ef2 settings. Lines beyond the fourth are ignored, and values are
    /// stored untrimmed.
    /// </summary>
    private void BtnImportSqlEF2Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var ofd = new OpenFileDialog
            {
                Title = SettingsUserControlResource.BitteWählenSieEineZugangsdatenDatei,
                Filter = "Txt |*.txt"
            };

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Covers a file that no longer exists after the dialog closed; in that case only
                // an information message is shown.
                if (File.Exists(ofd.FileName))
                {
                    var lines = File.ReadAllLines(ofd.FileName);

                    // With fewer than four lines, IndexOutOfRangeException is thrown before any
                    // setting is assigned, and Save is never reached.
                    if (lines.Length < 4)
                    {
                        throw new IndexOutOfRangeException();
                    }

                    UserSettings.SqlServerAddressEf2 = lines[0];
                    UserSettings.SqlDatabaseEf2 = lines[1];
                    UserSettings.SqlUserIdEf2 = lines[2];
                    UserSettings.SqlPasswordEf2 = lines[3];

                    UserSettings.Save();
                }
                else
                {
                    MessageBox.ShowInformation(SettingsUserControlResource.DieZugangsdatenDateiExistiertNicht);
                }
            }
        }
        catch (Exception exception)
        {
            Common.HandleException(exception);
            Common.ShowExceptionMessageBox(exception);
        }
    }

    /// <summary>
    /// Same import as the Ef2 variant, but the four lines go into the settings without the Ef2
    /// suffix.
    /// </summary>
    private void BtnImportSqlEF3Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var ofd = new OpenFileDialog
            {
                Title = SettingsUserControlResource.BitteWählenSieEineZugangsdatenDatei,
                Filter = "Txt |*.txt"
            };

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (File.Exists(ofd.FileName))
                {
                    var lines = File.ReadAllLines(ofd.FileName);

                    if (lines.Length < 4)
                    {
                        throw new IndexOutOfRangeException();
                    }

                    UserSettings.SqlServerAddress = lines[0];
                    UserSettings.SqlDatabase = lines[1];
                    UserSettings.SqlUserId = lines[2];
                    UserSettings.SqlPassword = lines[3];

                    UserSettings.Save();
                }
                else
                {
                    MessageBox.ShowInformation(SettingsUserControlResource.DieZugangsdatenDateiExistiertNicht);
                }
            }
        }
        catch (Exception exception)
        {
            Common.HandleException(exception);
            Common.ShowExceptionMessageBox(exception);
        }
    }

    #endregion
    
    #region Versand

    /// <summary>
    /// Async void handler: because the send is awaited inside the try, its exceptions are caught
    /// here. With no selection nothing happens and no message is shown; otherwise one report is
    /// read and used for every selected document.
    /// </summary>
    private async void BtnSendMailOneToOneClick(object sender, ItemClickEventArgs e)
    {
        try
        {
            var selectedItems = GetSelectedItems();
            if (selectedItems.Any())
            {
                var report = ReportHelper.ReadReport(_currentDokumentTyp);
                await GenerateAndSendEmailOneToOne(report, selectedItems, new SendMailRoutedEventArgs());
            }
        }
        catch (Exception exception)
        {
            Common.HandleException(exception);
            Common.ShowExceptionMessageBox(exception);
        }
    }

    #endregion

    #region Json

    private void miRechnungExportJsonClick(object sender, ItemClickEventArgs e)
    {
        try
        {
            var items = GetSelectedItems();

            // The loading panel appears before the save dialog and is hidden in finally, so it
            // also disappears on cancel or on a write error.
            ShowLoadingPanel();
            
            var sfd = new SaveFileDialog();
            sfd.Title = AppDataSettings.Localization.AppSettings.PleaseSelectAName;
            sfd.Filter = "JSON files (*.json)|*.json|All files (*.*)|*.*";
            sfd.FileName = Helpers.GetFileNameDate("JSON Export");

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Each document is prepared in place before serialization, so the selected objects
                // themselves keep whatever SetJsonPropertiesForExport changes.
                foreach (var dokument in items)
                {
                    dokument.SetJsonPropertiesForExport();
                }

                // ReferenceLoopHandling.Ignore skips a property that would point back to an object
                // already being written, so cyclic references do not throw; the output is
                // indented.
                var jsonText = JsonConvert.SerializeObject(items, Formatting.Indented,
                    new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                File.WriteAllText(sfd.FileName, jsonText);
            }
        }
        catch (Exception exception)
        {
            Common.HandleException(exception);
            Common.ShowExceptionMessageBox(exception);
        }
        finally
        {
            HideLoadingPanel();
        }
    }

    private async void miRechnungImportJsonClick(object sender, ItemClickEventArgs e)
    {
        try
        {
            // The options dialog comes first; if it is cancelled, no file dialog opens. Its
            // OverwriteKunde, OverwriteProdukt and DokumentTyp values are passed to the import.
            var aWindow = new ImportJSONWindow { Owner = Window.GetWindow(this) };

            if (aWindow.ShowDialog() == true)
            {
                using (var ofd = new OpenFileDialog())
                {
                    ofd.Filter = "JSON files (*.json)|*.json|All files (*.*)|*.*";

                    if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        ShowLoadingPanel();
                        
                        // A file whose whole content is the JSON literal null deserializes to
                        // null, and the following loop then throws into the catch block below.
                        var items = JsonConvert.DeserializeObject<List<Dokument>>(File.ReadAllText(ofd.FileName));

                        foreach (var dokument in items)
                        {
                            dokument.SetJsonPropertiesAfterImportAndCalc();
                        }

                        // Three name- or text-keyed lookup caches are built once, before the
                        // import, and all documents of the file share them.
                        var kundenDict = KundeDal.GetCustomerDictCacheByName();
                        var produktDict = ProduktDal.GetProductDictCacheByName();
                        var textDict = TexteDal.GetDictCacheByTextValue();

                        DokumentDal.ImportJson(items, kundenDict, produktDict, textDict, aWindow.OverwriteKunde, aWindow.OverwriteProdukt, aWindow.DokumentTyp);

                        // Reload order matters: app data first, then data sources, then binding,
                        // so the grid binds to the freshly loaded data.
                        await AppData.LoadAllDataAndNotifyAsync();
                        await InitDatasources();
                        await DataBindAsync();
                    }
                }
            }
        }
        catch (Exception exception)
        {
            Common.HandleException(exception);
            Common.ShowExceptionMessageBox(exception);
        }
        finally
        {
            HideLoadingPanel();
        }
    }

    #endregion

    #region ZUGFeRD

    private void MiZugferd232Click(object sender, ItemClickEventArgs e)
    {
        try
        {
            var report = ReportHelper.ReadReport(_currentDokumentTyp);
            var dokumentList = GetSelectedItems();

            // With more than one selected document, one PDF per document is written into the
            // chosen folder, each named from item.Name through MakePathName plus ".pdf".
            if(dokumentList.Count > 1)
            {
                if (_zugferdFolderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // The wait cursor is set only after the dialog is confirmed; SetMouseNull in
                // finally resets it on every path.
                Mouse.OverrideCursor = Cursors.Wait;

                var selectedFolder = _zugferdFolderBrowserDialog.SelectedPath;

                foreach (var item in dokumentList)
                {
                    // The same report instance is reused, so it is bound to each document before
                    // that document is written.
                    SetReportDataSource(item, report);

                    var pdfFileName = item.Name.MakePathName() + ".pdf";
                    var fileName = Path.Combine(selectedFolder, pdfFileName);

                    Zugferd.Zugferd232.ZugferdHelperV232.WriteZugferdPdf(item, fileName, report);
                }
            }
            else
            {
                //Ich brauche hier keine Selection beim DataGridControl nehmen, da ich mir einfach shon ein Item geholt habe
                var item = GetCurrentItem();

                // With zero or one selected document, the current item is used; if there is none,
                // the handler returns without a dialog.
                if (item == null)
                {
                    return;
                }

                // Prefills the dialog with the sanitized document name; the user decides the
                // extension.
                _zugferdFileDialog.FileName = item.Name.MakePathName();

                if (_zugferdFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                SetReportDataSource(item, report);

                var fileName = _zugferdFileDialog.FileName;

                // The check is case-insensitive: "Rechnung.XML" writes XML only, while ".pdf", any
                // other extension or none writes a PDF through the report.
                if (fileName.ToLower().EndsWith(".xml"))
                {
                    Zugferd.Zugferd232.ZugferdHelperV232.WriteZugferdXml(item, fileName);
                }
                else
                {
                    Zugferd.Zugferd232.ZugferdHelperV232.WriteZugferdPdf(item, fileName, report);
                }
            }
        }
        catch (Exception exception)
        {
            Common.HandleException(exception);
            Common.ShowExceptionMessageBox(exception);
        }
        finally
        {
            // Runs after every path, including the early returns and exceptions, so the wait
            // cursor never stays set.
            SetMouseNull();
        }
    }

    #endregion
}
