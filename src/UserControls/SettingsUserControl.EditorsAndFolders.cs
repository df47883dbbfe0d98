/*
 * Handles the settings screen's buttons, checkboxes and editor events, mostly reading a dialog or
 * control and writing the result into AppSettings or UserSettings. Most handlers then persist with
 * Save and either re-run Init(null) or rebuild the text editors and report preview. Nearly every
 * handler follows one pattern: set the wait cursor, do the work, pass any exception to
 * Common.HandleException (most also show it), and clear Mouse.OverrideCursor in finally. Changes
 * count as user edits only when the sending element holds keyboard focus; that check drives
 * SetDirty and the per-editor change flags. The fields _currentDokumentTyp and
 * _currentDokumentTypMahnung decide which document or reminder texts the refresh calls work on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DAL.TestData;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using MessageBox = SelteFen.Windows.MessageBox;
using Microsoft.Win32;

namespace SelteFen.UserControls
{
    public partial class SettingsUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Each flag turns true when OnRichTextOrTextBoxContentChanged sees its editor change while
        /// that editor holds keyboard focus; nothing here sets them back to false.
        /// </summary>
        private bool _haupttextRtfChanged;
        private bool _kopftextRtfChanged;
        private bool _extratextRtfChanged;
        private bool _schlusstextRtfChanged;
        private bool _emailtbChanged;
        /// <summary>
        /// The same five flags for the reminder-letter editors (the Mahnung…Uc controls), set the
        /// same way.
        /// </summary>
        private bool _haupttextMahnungRtfChanged;
        private bool _kopftextMahnungRtfChanged;
        private bool _extratextMahnungRtfChanged;
        private bool _schlusstextMahnungRtfChanged;
        private bool _emailMahnungtbChanged;

        #region ExportAWSSPAPICredentials...

        /// <summary>
        /// Writes the eight marketplace credential settings to a text file, one value per line in a
        /// fixed order with no trailing newline. ImportAWSSPAPICredentials reads them back by the
        /// same line index, so both lists must change together.
        /// </summary>
        private void ExportAWSSPAPICredentials(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the Windows Forms SaveFileDialog, whose ShowDialog returns a DialogResult,
                // unlike the WPF OpenFileDialog used for import.
                System.Windows.Forms.SaveFileDialog tDialog = new System.Windows.Forms.SaveFileDialog() { FileName = "AWSCredentials", Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath, Filter = "Txt |*.txt" };
                // Cancelling writes nothing; any exception from the dialog or the write is logged
                // and shown by the catch.
                if (tDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string tExport =
                        AppSettings.AmazonAwsAccessKey + System.Environment.NewLine +
                        AppSettings.AmazonAwsSecretKey + System.Environment.NewLine +
                        AppSettings.AmazonAwsRegion + System.Environment.NewLine +
                        AppSettings.AmazonLWAClientID + System.Environment.NewLine +
                        AppSettings.AmazonLWAClientSecret + System.Environment.NewLine +
                        AppSettings.AmazonLWARefreshToken + System.Environment.NewLine +
                        AppSettings.AmazonEndpoint + System.Environment.NewLine +
                        AppSettings.AmazonMarketplaceID;
                    // On .NET Framework, Encoding.Default is the system's ANSI code page; an
                    // existing file at the chosen path is overwritten.
                    File.WriteAllText(tDialog.FileName, tExport, Encoding.Default);
                }

            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
        private void ImportAWSSPAPICredentials(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog tDialog = new OpenFileDialog() { Title = "Bitte wählen Sie eine Datei", Filter = "Txt |*.txt" };
                // ShowDialog returns bool?, so comparing with true treats both cancel (false) and
                // null as no selection.
                if (tDialog.ShowDialog() == true)
                {
                    // Lines after the eighth are ignored. With fewer than eight lines,
                    // IndexOutOfRangeException is thrown before any setting is assigned, Save is
                    // never reached, and the catch shows the error.
                    string[] tLines = File.ReadAllLines(tDialog.FileName);
                    if (tLines.Length < 8) throw new IndexOutOfRangeException();
                    AppSettings.AmazonAwsAccessKey = tLines[0];
                    AppSettings.AmazonAwsSecretKey = tLines[1];
                    AppSettings.AmazonAwsRegion = tLines[2];
                    AppSettings.AmazonLWAClientID = tLines[3];
                    AppSettings.AmazonLWAClientSecret = tLines[4];
                    AppSettings.AmazonLWARefreshToken = tLines[5];
                    AppSettings.AmazonEndpoint = tLines[6];
                    AppSettings.AmazonMarketplaceID = tLines[7];
                    // Persists only after all eight assignments have succeeded.
                    AppSettings.Save();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
        #endregion ExportAWSSPAPICredentials...

        #region BtnRunScriptClick...

        /// <summary>
        /// Sends the text box content unchanged to DbHelpers.RunScriptOnCurrentDatabase; the
        /// success box appears only if that call returns without throwing.
        /// </summary>
        private void BtnRunScriptClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string tScript = TbScriptToRun.Text;
                
                DbHelpers.RunScriptOnCurrentDatabase(tScript);

                MessageBox.ShowInformation(
                    SettingsUserControlResource.DasSkriptWarErfolgreich,
                    "", "");
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
        #endregion BtnRunScriptClick...

        #region BtnDeleteClick...

        /// <summary>
        /// Deletes all documents of the year chosen in ComboBoxDokumentsYears after a confirmation,
        /// then refreshes the list of years.
        /// </summary>
        private async void BtnDeleteClick(object sender, RoutedEventArgs e)
        {
            try
            {

                // A null selection yields a null string through ?., which TryParse rejects, as it
                // rejects any item text that is not a whole number; in both cases the click does
                // nothing.
                if (int.TryParse(ComboBoxDokumentsYears.SelectedItem?.ToString(), out int tYear))
                {
                    if (MessageBox.ShowQuestion(string.Format(AppDataSettings.Localization.AppSettings.SindSieSicher0ZuLöschen, tYear), "", "") == MessageBoxResult.Yes)
                    {
                        // The wait cursor is set only after the user confirms, so the question box
                        // shows the normal cursor; finally clears it on every path.
                        Mouse.OverrideCursor = Cursors.Wait;
                        await DokumentDal.DeleteDokuments(tYear);

                        // Reloaded after the deletion, so the emptied year leaves the combo box
                        // before the success message appears.
                        await ReloadDokumentYears();

                        MessageBox.ShowInformation(
                           SettingsUserControlResource.DokumenteWurdenErfolgreichGelöscht,
                           "", "");
                    }

                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion BtnDeleteClick...

        #region DokumentZeilenSelectControl_OnSelectionChanged...

        /// <summary>
        /// Runs when another document type is picked in the line selector; errors here are only
        /// logged, with no message box.
        /// </summary>
        private async void DokumentZeilenSelectControl_OnSelectionChanged(
            object pSender, DokumentTyp pE)
        {

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Stored before the editors are rebuilt and the preview is refreshed, so both
                // calls run against the newly chosen type. This path passes false to
                // InitRichTextEditorListsAndUserControl; MahnungChanged passes true.
                _currentDokumentTyp = pE;

                this.InitRichTextEditorListsAndUserControl(false);
                await this.RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion DokumentZeilenSelectControl_OnSelectionChanged...

        /// <summary>
        /// DevExpress editor value changes go through the same keyboard-focus check as
        /// RtfControlMarkDirty.
        /// </summary>
        private void TextEditMarkDirty(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            CheckIfMarkDirty(pSender);
        }

        #region OnRichTextOrTextBoxContentChanged...

        /// <summary>
        /// Only changes from an element holding keyboard focus count, so content set from code
        /// while focus is elsewhere neither marks the screen dirty nor sets a flag.
        /// </summary>
        private void OnRichTextOrTextBoxContentChanged(object pSender, EventArgs pE)
        {
            if (
                pSender is UIElement tElement &&
                tElement.IsKeyboardFocusWithin)
            {
                SetDirty();

                // These are independent ifs rather than else-if. The sender matches at most one
                // editor, so at most one flag is set per event, and a focused sender that is none
                // of these editors only calls SetDirty.
                if (tElement.Equals(EmailUc))
                {
                    _emailtbChanged = true;
                }
                if (tElement.Equals(HaupttextUc))
                {
                    _haupttextRtfChanged = true;
                }
                if (tElement.Equals(KopftextUc))
                {
                    _kopftextRtfChanged = true;
                }
                if (tElement.Equals(ExtratextUc))
                {
                    _extratextRtfChanged = true;
                }
                if (tElement.Equals(SchlusstextUc))
                {
                    _schlusstextRtfChanged = true;
                }

                if (tElement.Equals(MahnungEmailUc))
                {
                    _emailMahnungtbChanged = true;
                }
                if (tElement.Equals(MahnungHaupttextUc))
                {
                    _haupttextMahnungRtfChanged = true;
                }
                if (tElement.Equals(MahnungKopftextUc))
                {
                    _kopftextMahnungRtfChanged = true;
                }
                if (tElement.Equals(MahnungExtratextUc))
                {
                    _extratextMahnungRtfChanged = true;
                }
                if (tElement.Equals(MahnungSchlusstexUc))
                {
                    _schlusstextMahnungRtfChanged = true;
                }
            }
        }
        #endregion OnRichTextOrTextBoxContentChanged...

        #region BtnRechnung1PreviewClick...

        /// <summary>
        /// Overwrites _currentDokumentTyp with Rechnung regardless of the selector; the field keeps
        /// that value until the selector changes it again.
        /// </summary>
        private async void BtnRechnung1PreviewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                _currentDokumentTyp = DokumentTyp.Rechnung;
                await this.RefreshReportWithTexts();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
        #endregion BtnRechnung1PreviewClick...

        #region BtnDeleteDatabaseDataClick...

        /// <summary>
        /// Clears the chosen groups of tables, but only when the demo build runs on SQL Server
        /// Compact; otherwise an information box is all that appears.
        /// </summary>
        private async void BtnDeleteDatabaseDataClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (VersionSettings.IsDemo &&
                    DbHelpers.RunSqlCompact)
                {
                    if (MessageBox.ShowQuestion(
                        SettingsUserControlResource.AreYouSureToDeleteTheExistingData.ToStringWithNewLine(),
                        "", "") == MessageBoxResult.Yes)
                    {
                        {
                            // The cursor is set only after the confirmation. Each checked box adds
                            // its DELETE statements; with no box checked the list is empty, yet
                            // the connection is still opened and the reload still runs.
                            Mouse.OverrideCursor = Cursors.Wait;
                            List<string> tDeleteScripts = new List<string>();
                            if (CeDemoDeleteDokTexte.IsChecked == true)
                            {
                                tDeleteScripts.Add("DELETE FROM DokTexte");
                            }

                            if (CeDemoDeleteData.IsChecked == true)
                            {
                                // Keep this order when editing: tables such as ProduktKunde,
                                // Positionen and Buchungen are emptied before Produkte, Dokumente
                                // and Kunden. That way, if foreign keys link them, rows that
                                // reference others are gone before the rows they point to.
                                tDeleteScripts.Add("DELETE FROM ProduktKunde");
                                tDeleteScripts.Add("DELETE FROM Zeiterfassungen");
                                tDeleteScripts.Add("DELETE FROM Positionen");
                                tDeleteScripts.Add("DELETE FROM LicenseKeys");
                                tDeleteScripts.Add("DELETE FROM Produkte");
                                tDeleteScripts.Add("DELETE FROM Buchungen");
                                tDeleteScripts.Add("DELETE FROM Wiederholungen");
                                tDeleteScripts.Add("DELETE FROM Dokumente");
                                tDeleteScripts.Add("DELETE FROM Kunden");
                            }
                            if (CeDemoDeleteEinstellungen.IsChecked == true)
                            {
                                tDeleteScripts.Add("DELETE FROM Einstellungen");
                            }
                           
                            // The connection string is built from AppSettings.SqlCePath, and the
                            // using block disposes the connection once the scripts have run.
                            using (var tConn = new System.Data.SqlServerCe.SqlCeConnection(
                                DbHelpers.GetCeConnectionStringFromPath(AppSettings.SqlCePath)))
                            {
                                tConn.Open();
                                DbHelpers.RunScripts_SQLCE(tConn, tDeleteScripts);
                            }
                            // Data is reloaded first, then the text editors are rebuilt and the
                            // preview refreshed, in that order, after the tables have changed.
                            AppData.LoadAllDataAndNotify();
                            this.InitRichTextEditorListsAndUserControl(false);
                            await this.RefreshReportWithTexts();
                        }
                    }
                }
                else
                {
                    MessageBox.ShowInformation(
                        SettingsUserControlResource.SorryRNThisFunctionJustAvailableForSQLCEDatabaseInDemoVersion.ToStringWithNewLine(), "", "");
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion BtnDeleteDatabaseDataClick...

        #region BtnClearAttachmentsVerzeichnisPfad*...

        /// <summary>
        /// Empties the AppSettings attachments folder, saves it, and re-runs Init(null) so the
        /// control is initialised again from the stored value. The UserSettings variant below does
        /// the same for the UserSettings value.
        /// </summary>
        private async void BtnClearAttachmentsVerzeichnisPfadClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                AppSettings.AttachmentsFolder = string.Empty;
                AppSettings.Save();
                await Init(null);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnClearAttachmentsVerzeichnisPfadUserSettingsClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                UserSettings.AttachmentsFolder = string.Empty;
                UserSettings.Save();
                await Init(null);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion BtnClearAttachmentsVerzeichnisPfad*...

        #region BtnSelectAttachmentsVerzeichnisPfad*...

        /// <summary>
        /// The dialog opens at the current AppSettings value.
        /// </summary>
        private async void BtnSelectAttachmentsVerzeichnisPfadClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                string tPath = AppSettings.AttachmentsFolder;

                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = tPath,
                    Description = SettingsUserControlResource.BitteWählenSieDenPfadZumAnhangsverzeichnis
                };

                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string tPathToLogic = folderBrowserDialog.SelectedPath;
                    // Choosing exactly the folder that Helpers.GetAttachmentsPfad returns stores
                    // an empty string, the same value the clear button writes. The comparison is
                    // ordinal, so a folder differing only in letter case or a trailing backslash
                    // is stored as chosen.
                    if (tPathToLogic == Helpers.GetAttachmentsPfad())
                    {
                        tPathToLogic = string.Empty;
                    }
                    AppSettings.AttachmentsFolder = tPathToLogic;
                    AppSettings.Save();
                    await Init(null);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Unlike the AppSettings variant, the chosen folder is stored as is, with no comparison to
        /// Helpers.GetAttachmentsPfad.
        /// </summary>
        private async void BtnSelectAttachmentsVerzeichnisPfadUserSettingsClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                string tPath = UserSettings.AttachmentsFolder;

                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = tPath,
                    Description = SettingsUserControlResource.BitteWählenSieDenPfadZumAnhangsverzeichnis
                };

                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    UserSettings.AttachmentsFolder =
                    folderBrowserDialog.SelectedPath;
                    UserSettings.Save();
                    await Init(null);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion BtnSelectAttachmentsVerzeichnisPfad*...

        #region BtnClearWorkingPfad*

        /// <summary>
        /// Both clear handlers write an empty string to WorkingPath in their own store, save it and
        /// re-run Init(null).
        /// </summary>
        private async void BtnClearUserSettingsWorkingPfadClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                UserSettings.WorkingPath = string.Empty;
                UserSettings.Save();
                await Init(null);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnClearAppSettingsWorkingPfadClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                AppSettings.WorkingPath = string.Empty;
                AppSettings.Save();
                await Init(null);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion BtnClearWorkingPfad*

        #region BtnSelectWorkingPfad*...

        /// <summary>
        /// The dialog starts at the stored UserSettings working path; cancelling leaves both the
        /// setting and the screen untouched.
        /// </summary>
        private async void BtnSelectUserSettingsWorkingPfadClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                string tPath = UserSettings.WorkingPath;

                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = tPath
                };

                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    UserSettings.WorkingPath =
                    folderBrowserDialog.SelectedPath;
                    UserSettings.Save();
                    await Init(null);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Same flow as the UserSettings handler, but it reads and writes AppSettings.WorkingPath.
        /// </summary>
        private async void BtnSelectAppSettingsWorkingPfadClick(
            object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                string tPath = AppSettings.WorkingPath;

                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = tPath
                };

                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    AppSettings.WorkingPath =
                    folderBrowserDialog.SelectedPath;
                    AppSettings.Save();
                    await Init(null);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion BtnSelectWorkingPfad*...

        /// <summary>
        /// Returns early when the sender lacks keyboard focus, so a value set from code while focus
        /// is elsewhere asks nothing; a sender that is not a UIElement passes this check.
        /// </summary>
        private async void ShowGobLockChecked(object pSender, RoutedEventArgs e)
        {
            try
            {
                if (pSender is UIElement tElement &&
                    tElement.IsKeyboardFocusWithin == false)
                {
                    return;
                }
                // A null IsChecked counts as checked. Only confirming saves right away; declining
                // sets ShowGobLock to false without calling Save, and unchecking the box does
                // nothing here.
                if (chkGobSperre.IsChecked ?? true)
                {
                    if (MessageBox.ShowQuestion(
                        SettingsUserControlResource.StrengenGoBModusZuAktivieren.ToStringWithNewLine(),
                    "", "") == MessageBoxResult.Yes)
                    {
                        AppSettings.ShowGobLock = true;
                        await Save();
                    }
                    else
                    {
                        AppSettings.ShowGobLock = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Turns the five standard modules on or off together, with a null IsChecked counting as
        /// off. Only the UserSettings properties change; nothing here calls UserSettings.Save.
        /// </summary>
        private void chkEasyFirmaStandard_EditValueChanged(
            object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            if (chkEasyFirmaStandard.IsChecked ?? false)
            {
                UserSettings.ShowAngebote = true;
                UserSettings.ShowProdukt = true;
                UserSettings.ShowRechnungen = true;
                UserSettings.ShowKunde = true;
                UserSettings.ShowUmsatz = true;
            }
            else
            {
                UserSettings.ShowAngebote = false;
                UserSettings.ShowProdukt = false;
                UserSettings.ShowRechnungen = false;
                UserSettings.ShowKunde = false;
                UserSettings.ShowUmsatz = false;
            }
        }

        /// <summary>
        /// Same pattern for the four premium modules: each flag follows the box, null means off,
        /// and nothing is saved here.
        /// </summary>
        private void chkEasyFirmaPremium_EditValueChanged(
            object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            if (chkEasyFirmaPremium.IsChecked ?? false)
            {
                UserSettings.ShowAuftrag = true;
                UserSettings.ShowLieferschein = true;
                UserSettings.ShowGutschrift = true;
                UserSettings.ShowBriefe = true;
            }
            else
            {
                UserSettings.ShowAuftrag = false;
                UserSettings.ShowLieferschein = false;
                UserSettings.ShowGutschrift = false;
                UserSettings.ShowBriefe = false;
            }
        }

        /// <summary>
        /// Same pattern for the six ultimate modules: null means off, and nothing is saved here.
        /// </summary>
        private void chkEasyFirmaUltimate_EditValueChanged(
            object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            if (chkEasyFirmaUltimate.IsChecked ?? false)
            {
                UserSettings.ShowVertrage = true;
                UserSettings.ShowMahnung = true;
                UserSettings.ShowAusgaben = true;
                UserSettings.ShowBestellungen = true;
                UserSettings.ShowWareneingang = true;
                UserSettings.ShowOffenerAuftrag = true;
            }
            else
            {
                UserSettings.ShowVertrage = false;
                UserSettings.ShowMahnung = false;
                UserSettings.ShowAusgaben = false;
                UserSettings.ShowBestellungen = false;
                UserSettings.ShowWareneingang = false;
                UserSettings.ShowOffenerAuftrag = false;
            }
        }

        /// <summary>
        /// Stores only the chosen file's full path in AppSettings.AgbPath, not its content, and
        /// saves at once; errors are logged without a message box.
        /// </summary>
        private async void SelectAgbClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var tDialog = new OpenFileDialog
                {
                    Title = SettingsUserControlResource.BitteWählenSieIhreABGs,
                    Filter = "PDF |*.pdf| " + AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*"
                };
                if (tDialog.ShowDialog() == true)
                {
                    AppSettings.AgbPath = tDialog.FileName;
                    await Save();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #region MahnungChanged...

        /// <summary>
        /// Returns Task rather than void so the three radio-button handlers can await it. The wait
        /// cursor is set before the focus check, and an early return still passes through finally,
        /// which clears it.
        /// </summary>
        private async Task MahnungChanged(object pSender, DokumentTyp pMahnung)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (pSender is UIElement tGb &&
                    tGb.IsKeyboardFocusWithin == false)
                {
                    return;
                }

                // The new type is stored first and then passed to SetMahnungData. The editors are
                // rebuilt next with true, and the settings and preview are refreshed last.
                _currentDokumentTypMahnung = pMahnung;
                SetMahnungData(_currentDokumentTypMahnung);
                InitRichTextEditorListsAndUserControl(true);
                await RefreshEinstellungenAndReport();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion MahnungChanged...

        #region BtnSaveClick...

        /// <summary>
        /// Delegates to Save; failures are only logged, with no message box.
        /// </summary>
        private async void BtnSaveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await Save();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion BtnSaveClick...

        #region SetBild...

        /// <summary>
        /// SetBild receives the destination as a delegate, so this handler writes the chosen file's
        /// bytes into AppSettings.Logo.
        /// </summary>
        private void BtnAddBildClick(object pSender, RoutedEventArgs pE)
        {
            SetBild(pValue => AppSettings.Logo = pValue);
        }

        /// <summary>
        /// Reads the chosen file whole into a byte array and passes it to setOutput; the bytes are
        /// not checked as an image here. Any exception, such as a read failure, is logged and shown
        /// as the product bad-format message.
        /// </summary>
        private void SetBild(Action<byte[]> setOutput)
        {
            try
            {
                var tDialog = new OpenFileDialog
                {
                    Title = SettingsUserControlResource.BitteWählenSieEinBild,
                    Filter = SettingsUserControlResource.Bilder + " |*.jpg;*.jpeg;*.bmp;*.png;|" + AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*"
                };
                if (tDialog.ShowDialog() == true)
                {
                    setOutput(File.ReadAllBytes(tDialog.FileName));
                }
                SetDirty();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                MessageBox.ShowError(ProduktResource.BadFormatLong, ProduktResource.BadFormat);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void BtnDeleteBildClick(object pSender, RoutedEventArgs pE)
        {
            this.DeleteBild();
        }

        private void DeleteBild()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                SetDirty();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion SetBild...

        /// <summary>
        /// Routed events from the rich text controls use the same focus check as TextEditMarkDirty.
        /// </summary>
        private void RtfControlMarkDirty(object pSender, RoutedEventArgs pE)
        {
            CheckIfMarkDirty(pSender);
        }

        /// <summary>
        /// Marks the screen dirty only when the sender is a UIElement holding keyboard focus, so
        /// changes made from code do not count as edits.
        /// </summary>
        private void CheckIfMarkDirty(object pSender)
        {
            if (
                pSender is UIElement tElement &&
                tElement.IsKeyboardFocusWithin)
            {
                SetDirty();
            }
        }


        /// <summary>
        /// Each radio button maps to one reminder level. MahnungChanged catches its own exceptions,
        /// so these async void handlers do not rethrow.
        /// </summary>
        private async void RbZahlungserinnerung_OnClick(object pSender, RoutedEventArgs pE)
        {
            await this.MahnungChanged(pSender, DokumentTyp.Zahlungserinnerung);
        }

        private async void RbErsteMahnung_OnClick(object pSender, RoutedEventArgs pE)
        {
            await this.MahnungChanged(pSender, DokumentTyp.ErsteMahnung);
        }

        private async void RbLetzteMahnung_OnClick(object pSender, RoutedEventArgs pE)
        {
            await this.MahnungChanged(pSender, DokumentTyp.LetzteMahnung);
        }

        #region MahnungEditClick...

        /// <summary>
        /// Builds a sample document for the current reminder level from TestDataGenerator and wraps
        /// it in a one-item ReportDokumentDataSource through the collection initializer. It then
        /// opens the report designer with that data and afterwards refreshes the reminder preview.
        /// </summary>
        private async void MahnungEditClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var tDokument = TestDataGenerator.GetDokument(_currentDokumentTypMahnung).GenerateReportDokument();
                var tDataSource = new ReportDokumentDataSource() { tDokument };
                ReportHelper.LoadReportDesigner(_currentDokumentTypMahnung, tDataSource);
                await this.RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion MahnungEditClick...

        /// <summary>
        /// Passes tbMahnungVorlagenPfad to OpenVorlagePfad, then saves and refreshes the reminder
        /// preview; errors are only logged.
        /// </summary>
        private async void MahnungVorlageClick(object pSender, RoutedEventArgs pE)
        {

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                OpenVorlagePfad(tbMahnungVorlagenPfad);
                await this.Save();
                await this.RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Same sequence as MahnungVorlageClick, but with ImportVorlage: import, save, refresh.
        /// </summary>
        private async void MahnungImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ImportVorlage(tbMahnungVorlagenPfad);
                await this.Save();
                await this.RefreshReportWithTextsMahnung();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
