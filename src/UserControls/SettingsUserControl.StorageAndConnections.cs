/*
 * Event handlers for the settings screen that change where receipts, templates, backups and the
 * SQL Compact database live, and that import, export, back up and e-mail data. Most handlers
 * follow one pattern: set the wait cursor, change a setting on AppSettings or UserSettings, then
 * either call SetDirty(true) or save and call Init(null) to redraw the screen. Errors go to
 * Common.HandleException and usually also to Common.ShowExceptionMessageBox, and the cursor is
 * reset in finally. The database handlers share one sequence: change the connection string, update
 * and reload the data, and put the old connection string back if any of that throws. Navigation to
 * another control happens by raising the LoadControl routed event.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.XtraReports.UI;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.UserControls
{
    public partial class SettingsUserControl : UserControl
    {
        /// <summary>
        /// Exports the report shown on the selected panel to a PDF, builds a MAPI message with that
        /// PDF and an optional terms file, and shows it. There is no catch here, so any failure
        /// (export, cast, dialog) reaches the caller, and only the cursor reset in finally runs.
        /// </summary>
        private void SendMailClick(object pSender, SendMailRoutedEventArgs pE)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                // The reminder report replaces the default report only when the reminder panel is
                // the selected document group item.
                XtraReport vReport = _currentReport;

                if (Equals(panelsDocumentGroup.SelectedItem, dpMahnungen))
                {
                    vReport = _currentReportMahnung;
                }

                if (vReport == null)
                {
                    // Returning inside try still runs the finally block, so the wait cursor is
                    // cleared even when there is nothing to send.
                    return;
                }

                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // The template extension is stripped to get a readable name, e.g. DisplayName
                // "Rechnung.repx" gives "Rechnung", which becomes both the subject and the base of
                // "Rechnung.pdf".
                var vDokumentName = vReport.DisplayName.Replace(".repx", "");
                var vPdfName = Extensions.GetWorkPath(Extensions.MakePathName(vDokumentName + ".pdf"), true);
                vReport.ExportToPdf(vPdfName);

                var vMsg = new Konfig.MapiMailMessage(vDokumentName);
                vMsg.Subject = vDokumentName;

                if (vReport.DataSource != null)
                {
                    // The data source must be an IEnumerable<ReportDokument>, otherwise this cast
                    // throws; only the first document is used for the salutation and text
                    // placeholders, and an empty source yields null, which skips both blocks
                    // below.
                    var vReportDokument = ((IEnumerable<ReportDokument>)vReport.DataSource).FirstOrDefault();

                    if (AppSettings.MailPersoenlicheAnrede && vReportDokument != null)
                    {
                        // The salutation is written first with two line breaks, and the replaced
                        // text is then appended after it with +=, so the order of these two blocks
                        // sets the body layout.
                        vMsg.Body = $"{vReportDokument.Kunde.PersönlicheAnrede}\n\n";
                    }

                    if (pE.Text != null && vReportDokument != null)
                    {
                        var vText = Helpers.ReplaceText(pE.Text, vReportDokument, vReportDokument.Dokument, vReportDokument.Kunde);

                        vMsg.Body += vText;
                    }
                }
                else
                {
                    // Without a data source no placeholders can be filled, so the text is taken as
                    // it is, with ToNullString guarding against a null text.
                    vMsg.Body += Extensions.ToNullString(pE.Text);
                }

                vMsg.Recipients.Add(" ");

                vMsg.Files.Add(vPdfName);

                // The terms file is attached only when a text was chosen, the file exists and the
                // text's name ends in "agb" in any casing, e.g. Name "RechnungAGB" becomes
                // "rechnungagb" and matches.
                if (pE.Text != null && File.Exists(AppSettings.AgbPath) && pE.Name.ToLower().EndsWith("agb"))
                {
                    vMsg.Files.Add(AppSettings.AgbPath);
                }

                vMsg.ShowDialog();
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Empties the receipts folder setting and only flags the screen as changed through
        /// SetDirty; nothing is saved here, unlike the template and backup handlers.
        /// </summary>
        private void BtnClearBelegeVerzeichnisPfadClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                AppSettings.BelegeVerzeichnis = string.Empty;

                SetDirty(true);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Same as the application-level clear, but for the per-user receipts folder in
        /// UserSettings.
        /// </summary>
        private void BtnClearBelegeVerzeichnisPfadUserSettingsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                UserSettings.BelegeVerzeichnis = string.Empty;

                SetDirty(true);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Lets the user pick the receipts folder, starting the dialog at the current setting, and
        /// flags the change with SetDirty instead of saving.
        /// </summary>
        private void BtnSelectBelegeVerzeichnisPfadClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vPath = AppSettings.BelegeVerzeichnis;

                var vVerzeichnisBelege = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = vPath,
                    Description = SettingsUserControlResource.BitteWählenSieDenPfadZumVerzeichnisIhrerBelege
                };

                if (vVerzeichnisBelege.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var vNewPath = vVerzeichnisBelege.SelectedPath;
                    // Picking the folder that Helpers.GetBelegePfad returns is stored as an empty
                    // string, the same value the clear button writes, so both ways end in one
                    // stored value.
                    if (vNewPath == Helpers.GetBelegePfad())
                    {
                        vNewPath = string.Empty;
                    }
                    AppSettings.BelegeVerzeichnis = vNewPath;
                    SetDirty(true);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Per-user variant of the receipts folder picker; here the chosen path is stored as it is,
        /// without the comparison against the standard path.
        /// </summary>
        private void BtnSelectBelegeVerzeichnisPfadUserSettingsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vPath = UserSettings.BelegeVerzeichnis;

                var vVerzeichnisBelege = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = vPath,
                    Description = SettingsUserControlResource.BitteWählenSieDenPfadZumVerzeichnisIhrerBelege
                };

                if (vVerzeichnisBelege.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    UserSettings.BelegeVerzeichnis = vVerzeichnisBelege.SelectedPath;
                    SetDirty(true);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Imports chart-of-accounts data according to the type combo box: index 0 fills everything
        /// from a zip, indexes 1 to 3 fill one text edit each from a single file. Any other index,
        /// such as -1 with nothing selected, imports nothing, but Save still runs.
        /// </summary>
        private async void BtnImportKontenplanClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (cbImportKontenplanTyp.SelectedIndex == 0)
                {
                    FillWithValuesFromZip();
                }

                if (cbImportKontenplanTyp.SelectedIndex == 1)
                {
                    FillTextEditWithValuesFromSingleFile(tbKontenplaZahlungsmittel);
                }

                if (cbImportKontenplanTyp.SelectedIndex == 2)
                {
                    FillTextEditWithValuesFromSingleFile(tbKontenplanBuchungen);
                }

                if (cbImportKontenplanTyp.SelectedIndex == 3)
                {
                    FillTextEditWithValuesFromSingleFile(tbKontenplanAusgaben);
                }

                // Save is awaited inside the try, so a failure while saving is caught and reported
                // like an import failure.
                await Save();
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Saves first and then exports the whole chart of accounts to a zip for each type of the
        /// import combo box (there is no single-file export; the zip holds the single files too);
        /// because Save runs before the branches, the current field values are stored before the
        /// export reads them.
        /// </summary>
        private async void BtnExportKontenplanClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                await Save();

                if (cbImportKontenplanTyp.SelectedIndex == 0)
                {
                    ExportGesamtKontenplanToZip();
                }

                if (cbImportKontenplanTyp.SelectedIndex == 1)
                {
                    ExportGesamtKontenplanToZip();
                }

                if (cbImportKontenplanTyp.SelectedIndex == 2)
                {
                    ExportGesamtKontenplanToZip();
                }

                if (cbImportKontenplanTyp.SelectedIndex == 3)
                {
                    ExportGesamtKontenplanToZip();
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Saves all settings and then asks a parent control, through the bubbling LoadControl
        /// event, to show the expenses control with all entries, naming this settings control as
        /// the caller.
        /// </summary>
        private async void BtnGoToEaClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                //Save all settings so they are saved on a shutdown on the settings page
                await Save();

                // RoutedEvent must be set to LoadControl so that RaiseEvent routes these arguments
                // as that event; the handler upstream reads ControlType, CallingControl and Action
                // from them.
                var vShowEventsArgs = new ShowEventsArgs
                {
                    ControlType = ControlType.AusgabenControl,
                    RoutedEvent = LoadControl,
                    CallingControl = ControlType.SettingsControl,
                    Action = ControlAction.ActionAlle
                };

                RaiseEvent(vShowEventsArgs);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Switches the app to another .sdf database chosen by the user. The file must exist and
        /// pass the SelteFen version check before the connection string is changed; if updating or
        /// loading the new database throws, the old connection string is restored and an error with
        /// the exception text is shown.
        /// </summary>
        private async void BtnSelectSqlCeConnectionClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vOldPath = AppSettings.SqlCePath;
                var vNewPath = "";

                string vStartFileName = null;

                // The dialog starts in the current database's folder only when that file still
                // exists; otherwise InitialDirectory stays null and the dialog picks its own start
                // folder.
                if (File.Exists(vOldPath))
                {
                    vStartFileName = Path.GetDirectoryName(vOldPath);
                }

                var vFileDialog = new OpenFileDialog
                {
                    InitialDirectory = vStartFileName,
                    Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheDatabase,
                    Filter = "SQL Compact (SelteFen) |*.sdf"
                };

                if (vFileDialog.ShowDialog() == true)
                {
                    vNewPath = vFileDialog.FileName;
                }
                else
                {
                    // A cancelled dialog leaves every setting unchanged; the finally block still
                    // clears the cursor.
                    return;
                }

                if (!File.Exists(vNewPath))
                {
                    MessageBox.ShowError($"{SettingsUserControlResource.FehlerBeiZugriffAuf}{vNewPath}" +
                                         $"\n\n{SettingsUserControlResource.StellenSieSicherDassDieDatenbankExistiertUndSieDieVolleSchreibUndLeseRechteBesitzen}" +
                                         $"\n\n{SettingsUserControlResource.FallsSieProblemHabenIhrNetzwerkEinzurichtenKontakt}", SettingsUserControlResource.FehlerBeiZugriff);
                    return;
                }

                // A file that exists but is not recognised as a SelteFen database is rejected
                // here, before the connection string is touched.
                if (DbHelpers.CheckEasyFirmaVersion(vNewPath) != DbHelpers.EasyFirmaVersion.SelteFen)
                {
                    MessageBox.ShowWarning($"{SettingsUserControlResource.AusgewDatenbankIstNichtSelteFen}".ToStringWithNewLine());
                    return;
                }

                try
                {
                    // The new path is set and the settings are saved before the database update,
                    // so the steps in this try run against the new file.
                    DbHelpers.SetEF3SqlCeConnectionString(vNewPath);

                    await AppSettings.SaveAsync();

                    MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.DataLoaded);

                    // The wait cursor is set again after the modal information box so that the
                    // database update and data reload that follow show it.
                    Mouse.OverrideCursor = Cursors.Wait;

                    DbHelpers.UpdateEf3Db();

                    //Lade AppData damit die ersten Werte dargestellt werden.
                    AppData.LoadAllDataAndNotify();

                    // Init runs after both success and failure, so the screen always shows the
                    // connection that is in effect afterwards.
                    ResetNotfallModus();
                }
                catch (Exception vE)
                {
                    //Restore the previous connection string if loading the new database failed.
                    DbHelpers.SetEF3SqlCeConnectionString(vOldPath);
                    MessageBox.ShowError($"{SettingsUserControlResource.FehlerBeiZugriffAuf}{vNewPath}" +
                                         $"\n\n{SettingsUserControlResource.StellenSieSicherDassDieDatenbankExistiertUndSieDieVolleSchreibUndLeseRechteBesitzen}" +
                                         $"\n\n{vE.Message}" +
                                         $"\n\n{SettingsUserControlResource.FallsSieProblemHabenIhrNetzwerkEinzurichtenKontakt}", SettingsUserControlResource.FehlerBeiZugriff);
                }

                await Init(null);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Moves the current database and templates onto a mapped network drive. It builds a
        /// SelteFen folder with Datenbank and Vorlagen subfolders under the chosen folder, copies
        /// the .sdf file and the templates there, and points the connection string and template
        /// path at the new location. Without a mapped drive it only shows a warning.
        /// </summary>
        private async void BtnSelectNetzwerkClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // WMI lists the mapped network drives; the loop keeps only the DeviceID of the
                // last drive returned, e.g. "Z:", and uses it as the dialog's starting folder.
                string vLocDbPath = null;

                using (var vSearcher = new ManagementObjectSearcher("root\\CIMV2",
                                                                    "SELECT * FROM Win32_MappedLogicalDisk"))
                using (var vResults = vSearcher.Get())
                {
                    foreach (var vFoundPath in vResults)
                    {
                        vLocDbPath = ((ManagementObject)vFoundPath)["DeviceID"].ToNullString();
                    }
                }

                if (vLocDbPath != null && !string.IsNullOrWhiteSpace(vLocDbPath))
                {
                    var vVerzeichnisDbSharedFolder = new System.Windows.Forms.FolderBrowserDialog();
                    vVerzeichnisDbSharedFolder.SelectedPath = vLocDbPath;

                    if (vVerzeichnisDbSharedFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        //Create the folder in the choosen directory
                        var vCyriVelPath = vVerzeichnisDbSharedFolder.SelectedPath + "\\SelteFen\\";
                        // Collapses the doubled separator that appears when a drive root is
                        // chosen, e.g. "Z:\" plus "\SelteFen\" gives "Z:\\SelteFen\", which
                        // becomes "Z:\SelteFen\"; a path like "Z:\Share" already yields
                        // "Z:\Share\SelteFen\" and stays as it is.
                        vCyriVelPath = vCyriVelPath.Substring(0, 1) + vCyriVelPath.Substring(1).Replace(@"\\", @"\");
                        CreateDirectory(vCyriVelPath);

                        //Create the folder directory path in the created directory
                        var vCyriVelDbPath = vCyriVelPath + @"Datenbank\";
                        CreateDirectory(vCyriVelDbPath);

                        // The database keeps its current file name at the new location, e.g.
                        // ...\SelteFen\Datenbank\ followed by the existing .sdf name.
                        var vDbFileName = Path.GetFileName(DbHelpers.GetAbsoluteConnectionStringPath());

                        //and the sdf file to the new location
                        var vEasyDbFile = vCyriVelDbPath + vDbFileName;

                        // The overwrite question comes before the same-path check, so a user who
                        // declines stops here even when the target is the current database itself.
                        if (File.Exists(vEasyDbFile))
                        {
                            if (MessageBox.ShowQuestion(SettingsUserControlResource.EsExistiertBereitsEineDatenbankÜberschreiben, SettingsUserControlResource.DBÜberschreiben) !=
                                MessageBoxResult.Yes)
                            {
                                return;
                            }
                        }

                        // Copying a file onto itself is refused, so a target equal to the current
                        // database ends the move with a warning.
                        if (DbHelpers.GetAbsoluteConnectionStringPath() == vEasyDbFile)
                        {
                            MessageBox.ShowWarning(SettingsUserControlResource.SelberPfadWählenSieEinenAnderenPfad, SettingsUserControlResource.SelberPfad);
                            return;
                        }

                        // The wait cursor is set only now, so the folder dialog and questions
                        // above run with the normal cursor.
                        Mouse.OverrideCursor = Cursors.Wait;

                        // The copy overwrites an existing target, which the user has just
                        // confirmed above.
                        File.Copy(DbHelpers.GetAbsoluteConnectionStringPath(), vEasyDbFile, true);

                        //Create the vorlagen folder
                        var vTempVorlagenPath = vCyriVelPath + @"Vorlagen\";
                        CreateDirectory(vTempVorlagenPath);
                        DbHelpers.DirectoryCopy(Extensions.GetVorlagenPath(""), vTempVorlagenPath, false);

                        // The old path is read before the connection string changes, so it can be
                        // restored if the update below fails.
                        var vOldCs = DbHelpers.GetAbsoluteConnectionStringPath();

                        DbHelpers.SetEF3SqlCeConnectionString(vEasyDbFile);

                        try
                        {
                            DbHelpers.UpdateEf3Db();

                            // The template path and settings are changed only after the database
                            // update succeeds; on failure only the connection string is restored,
                            // while the copied files stay in place.
                            AppSettings.VorlagenVerzeichnisPfad = vTempVorlagenPath;

                            AppSettings.Save();

                            //Lade AppData damit die ersten Werte dargestellt werden.
                            AppData.LoadAllDataAndNotify();

                            ResetNotfallModus();
                        }
                        catch (Exception vE)
                        {
                            //Restore the previous connection string if loading the new database failed.
                            DbHelpers.SetEF3SqlCeConnectionString(vOldCs);
                            MessageBox.ShowError($"{SettingsUserControlResource.FehlerBeiZugriffAuf}{vEasyDbFile}" +
                                                 $"\n\n{SettingsUserControlResource.StellenSieSicherDassDieDatenbankExistiertUndSieDieVolleSchreibUndLeseRechteBesitzen}" +
                                                 $"\n\n{vE.Message}" +
                                                 $"\n\n{SettingsUserControlResource.FallsSieProblemHabenIhrNetzwerkEinzurichtenKontakt}", SettingsUserControlResource.FehlerBeiZugriff);
                        }

                        await Init(null);
                    }
                }
                else
                {
                    MessageBox.ShowWarning(SettingsUserControlResource.EsWurdeKeinNetzwerklaufwerkGefundenZBSXY, SettingsUserControlResource.KeinNetzwerklaufwerk);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Resets the application template folder to empty, saves at once and redraws the screen
        /// through Init.
        /// </summary>
        private async void BtnClearVorlagenVerzeichnisPfadClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                AppSettings.VorlagenVerzeichnisPfad = string.Empty;
                AppSettings.Save();

                await Init(null);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Per-user variant that empties the template folder in UserSettings, saves at once and
        /// redraws.
        /// </summary>
        private async void BtnClearVorlagenVerzeichnisPfadUserSettingsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                UserSettings.VorlagenVerzeichnisPfad = string.Empty;
                UserSettings.Save();

                await Init(null);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Lets the user pick the template folder, saves immediately and redraws through Init; a
        /// cancelled dialog changes nothing.
        /// </summary>
        private async void BtnSelectVorlagenVerzeichnisPfadClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vPath = AppSettings.VorlagenVerzeichnisPfad;

                var vVorlagenverzeichnis = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = vPath,
                    Description = SettingsUserControlResource.BitteWählenSieDenPfadZumVorlagenverzeichnis
                };

                if (vVorlagenverzeichnis.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var vNewPath = vVorlagenverzeichnis.SelectedPath;
                    // Choosing the standard template folder is stored as empty, matching what the
                    // clear button writes.
                    if (vNewPath == Helpers.GetStandardVorlagenVerzeichnisPfad())
                    {
                        vNewPath = string.Empty;
                    }
                    AppSettings.VorlagenVerzeichnisPfad = vNewPath;
                    AppSettings.Save();
                    await Init(null);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Per-user template folder picker; the chosen path is stored without comparing it to the
        /// standard folder.
        /// </summary>
        private async void BtnSelectVorlagenVerzeichnisPfadUserSettingsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vPath = UserSettings.VorlagenVerzeichnisPfad;

                var vVorlagenverzeichnis = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = vPath,
                    Description = SettingsUserControlResource.BitteWählenSieDenPfadZumVorlagenverzeichnis
                };

                if (vVorlagenverzeichnis.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    UserSettings.VorlagenVerzeichnisPfad = vVorlagenverzeichnis.SelectedPath;
                    UserSettings.Save();
                    await Init(null);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Picks the application backup folder, saves at once and redraws; the chosen path is
        /// stored without comparing it to any standard folder.
        /// </summary>
        private async void BtnSelectSicherungVerzeichnisPfadClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vPath = AppSettings.SicherungVerzeichnisPfad;

                var vVorlagenverzeichnis = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = vPath,
                    Description = SettingsUserControlResource.BitteWählenSieDenPfadZumSicherungsVerzeichnis
                };

                if (vVorlagenverzeichnis.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    AppSettings.SicherungVerzeichnisPfad = vVorlagenverzeichnis.SelectedPath;
                    AppSettings.Save();
                    await Init(null);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Per-user backup folder picker, saved at once in UserSettings and followed by Init.
        /// </summary>
        private async void BtnSelectSicherungVerzeichnisPfadUserSettingsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var vPath = UserSettings.SicherungVerzeichnisPfad;

                var vVorlagenverzeichnis = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = vPath,
                    Description = SettingsUserControlResource.BitteWählenSieDenPfadZumSicherungsVerzeichnis
                };

                if (vVorlagenverzeichnis.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    UserSettings.SicherungVerzeichnisPfad = vVorlagenverzeichnis.SelectedPath;
                    UserSettings.Save();
                    await Init(null);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Empties the application backup folder setting, saves and redraws.
        /// </summary>
        private async void BtnClearSicherungVerzeichnisPfadClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                AppSettings.SicherungVerzeichnisPfad = string.Empty;

                AppSettings.Save();

                await Init(null);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Empties the per-user backup folder setting, saves and redraws.
        /// </summary>
        private async void BtnClearSicherungVerzeichnisPfadUserSettingsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                UserSettings.SicherungVerzeichnisPfad = string.Empty;

                UserSettings.Save();

                await Init(null);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Flags the screen as changed only when the radio button, or something inside it, has
        /// keyboard focus, so checked changes made while it is not focused, such as values set in
        /// code, do not mark it dirty.
        /// </summary>
        private void RadioButtonMarkDirty(object pSender, RoutedEventArgs pE)
        {
            if (!(pSender is UIElement vUiElement) || !vUiElement.IsKeyboardFocusWithin)
            {
                return;
            }

            SetDirty(true);
        }

        /// <summary>
        /// Runs the template restore dialog and reloads the current report for the current document
        /// type so the preview uses the restored templates. The result is a nullable bool, so only
        /// true triggers the reload; errors are only passed to HandleException, without a message
        /// box.
        /// </summary>
        private async void BtnRestoreVorlagenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vSuccess = ZipHelper.RestoreVorlagenDialog(Window.GetWindow(this));

                if (vSuccess == true)
                {
                    //The Report should be reloaded when the restore of templates is complete
                    _currentReport = await RefreshReport(_currentDokumentTyp);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
            }
        }

        /// <summary>
        /// Runs the template backup dialog and, only when it returns true, reloads the report for
        /// the current document type; like the restore, errors are only passed to HandleException.
        /// </summary>
        private async void BtnSaveVorlageClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var success = ZipHelper.BackupVorlagenDialog(Window.GetWindow(this));
                {
                    if (success == true)
                    {
                        //The Report should be reloaded when the backup of templates is complete
                        _currentReport = await RefreshReport(_currentDokumentTyp);
                    }
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
            }
        }

        /// <summary>
        /// Points the connection back at the default database resolved from the fixed connection
        /// string and reloads the app data. If the resolved file does not exist, the connection
        /// stays as it is and a warning shows the missing path.
        /// </summary>
        private void BtnRestoreDefaultDatenbankPfad(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vAbsPath = DbHelpers.GetAbsoluteConnectionStringPath("Data Source=|DataDirectory|\\Database\\SelteFenDatabase.sdf;Max Database Size=4000");

                if (File.Exists(vAbsPath))
                {
                    DbHelpers.SetEF3SqlCeConnectionString(vAbsPath);
                    AppData.LoadAllDataAndNotify();
                }
                else
                {
                    MessageBox.ShowWarning(SettingsUserControlResource.DateiNichtGefunden + vAbsPath);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
        }

        /// <summary>
        /// Regenerates the header, footer and sender data and then awaits the refresh of the report
        /// texts, so the refresh runs only after the generation has finished; a failure in either
        /// step is reported.
        /// </summary>
        private async void BtnRegenerateKopfFubzAbsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Common.Generate_Kopf_Fubz_Absender();
                await RefreshReportWithTexts();
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
        }
    }
}
