/*
 * Handles the settings page's buttons: picking document template files, moving the company data
 * between a SQL Server Compact file, a local server and a network SQL Server, and maintaining the
 * Compact file. Each copy handler follows the same order: check the connection settings, ask the
 * user to confirm overwriting the target, show a ConverterLoadingWindow that shares a
 * CancellationTokenSource with the converter, run the conversion on a worker thread, then offer to
 * switch to the new database through AskToChangeConnectionString. The switch handlers set the
 * connection string, reload all data and clear the emergency-mode flag. Every handler clears the
 * wait cursor in its finally block, so an early return or an exception never leaves it set.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.Database.Converters;
using SelteFen.Konfig;
using SelteFen.Windows;
using Microsoft.Win32;
using Mouse = System.Windows.Input.Mouse;
using SqlConnection = System.Data.SqlClient.SqlConnection;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaktionslogik für SettingsUserControl.xaml
    /// </summary>
    public partial class SettingsUserControl : UserControl
    {
        #region properties

        #region irrelevant

        /// <summary>
        /// Each import handler passes its document type and the matching path editor to
        /// ImportVorlageClick; only the type and the editor differ between them.
        /// </summary>
        private async void AuftragImportClick(object pSender, RoutedEventArgs pE)
        {
            await ImportVorlageClick(DokumentTyp.Auftragsbestätigung, tbAuftragVorlagenPfad);
        }

        private async void LieferscheinImportClick(object pSender, RoutedEventArgs pE)
        {
            await ImportVorlageClick(DokumentTyp.Lieferschein, tbLieferscheinVorlagenPfad);
        }

        private async void GutschriftImportClick(object pSender, RoutedEventArgs pE)
        {
            await ImportVorlageClick(DokumentTyp.Gutschrift, tbGutschriftVorlagenPfad);
        }

        private async void BestellungImportClick(object pSender, RoutedEventArgs pE)
        {
            await ImportVorlageClick(DokumentTyp.Bestellung, tbBestellungVorlagenPfad);
        }

        private async void BriefImportClick(object pSender, RoutedEventArgs pE)
        {
            await ImportVorlageClick(DokumentTyp.Brief, tbBriefVorlagenPfad);
        }

        private async void WareneingangImportClick(object pSender, RoutedEventArgs pE)
        {
            await ImportVorlageClick(DokumentTyp.Wareneingang, tbWareneingangVorlagenPfad);
        }

        private async void OffenerAuftragImportClick(object pSender, RoutedEventArgs pE)
        {
            await ImportVorlageClick(DokumentTyp.OffenerAuftrag, tbOffenerAuftragVorlagenPfad);
        }

        /// <summary>
        /// Lets the user pick a .repx template and writes the chosen path into the given editor,
        /// stored relative to the templates folder when the file lies inside it.
        /// </summary>
        private static void OpenVorlagePfad(TextEdit pTextEdit)
        {
            var pOpenFileDialog = new OpenFileDialog
            {
                Title = Localization.StartUserControlResource.PleaseSelectATemplate,
                Filter = AppDataSettings.Localization.AppSettings.Vorlage + " |*.repx| " + AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*"
            };

            var vPath = string.Empty;
            // If the editor's text cannot be split into a directory, the exception is logged and
            // vPath keeps its initial value, so the dialog falls through to the templates folder
            // below.
            try
            {
                vPath = Path.GetDirectoryName(pTextEdit.Text);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
            }

            // GetDirectoryName returns null for a root path, which is why null is tested before
            // Directory.Exists.
            if (vPath != null && Directory.Exists(vPath))
            {
                pOpenFileDialog.InitialDirectory = vPath;
            }
            else
            {
                vPath = Extensions.GetVorlagenPath("", true);
                if (Directory.Exists(vPath))
                {
                    pOpenFileDialog.InitialDirectory = vPath;
                }
            }

            // Anything other than true (Cancel or closing the dialog) leaves the editor unchanged.
            if (pOpenFileDialog.ShowDialog() != true) return;
            var vFilepath = pOpenFileDialog.FileName;
            var vVorlagenDir = Extensions.GetVorlagenPath("", true);
            string vPathToSave;
            // Example: if GetVorlagenPath returns D:\Vorlagen\ and the user picks
            // D:\Vorlagen\Brief.repx, the editor gets Brief.repx; a file elsewhere keeps its full
            // path. StartsWith is case-sensitive here, so a prefix that differs only in letter
            // case keeps the absolute path.
            if (vFilepath.StartsWith(vVorlagenDir))
                vPathToSave = vFilepath.Replace(vVorlagenDir, "");
            else
                vPathToSave = vFilepath;
            // SetCurrentValue changes the value without replacing a binding on EditValue, so the
            // bound setting still receives the new path.
            pTextEdit.SetCurrentValue(BaseEdit.EditValueProperty, vPathToSave);
        }

        #endregion irrelevant

        /// <summary>
        /// Copies the Compact file named by AppSettings.SqlCePath into the local-server database
        /// named by AppSettings.SqlLocalDbPath.
        /// </summary>
        private async void BtnCopyEF3CeToEF3LocalSql(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vCts = new CancellationTokenSource();

                // The window is created before the checks, but it is only shown after the user has
                // confirmed, so an early return never displays it.
                var vLoadingWindow = new Windows.ConverterLoadingWindow
                {
                    Owner = Window.GetWindow(this),
                    CancellationTokenSource = vCts
                };

                // CheckLocalDbConnectionData returns true when the setting is missing; it has
                // already warned the user, so the handler just stops.
                if (CheckLocalDbConnectionData()) return;

                var vDatasourcePathTo = DbHelpers.GetAbsoluteConnectionStringPathLocalDb(AppSettings.SqlLocalDbPath);

                if (Windows.MessageBox.ShowQuestion(Helpers.ToStringWithNewLine(Localization.SettingsUserControlResource.WollenSieBestehendeDatenbankÜberschreibenRNRNPfadRN) + vDatasourcePathTo) !=
                    MessageBoxResult.Yes) return;

                Mouse.OverrideCursor = Cursors.Wait;

                vLoadingWindow.Show();
                // Passing vCts.Token to Task.Run only stops the task from starting if it is
                // already cancelled; cancelling during the copy relies on the converter, which
                // receives vCts itself.
                await Task.Run(() =>
                {
                    DatabaseConverterEF3CeToEF3SQL.DoConvert(AppSettings.SqlCePath, AppSettings.SqlLocalDbPath, vCts, vLoadingWindow);
                }, vCts.Token);

                // After the await, execution is back on the UI thread, so the cursor and the
                // loading window can be touched directly.
                Mouse.OverrideCursor = null;
                vLoadingWindow.CloseWindowOrHideIfErrors();

                // The user is asked about switching even when the converter reported errors; only
                // the success message depends on NoOfErrors being zero.
                AskToChangeConnectionString(vDatasourcePathTo);

                if (vLoadingWindow.NoOfErrors == 0)
                    Windows.MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.CopySuccessful);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Asks whether to work with the new database, sets a Compact connection string when
        /// pIsCeConnection is true or a server connection string otherwise, and reloads all data in
        /// either case.
        /// </summary>
        private void AskToChangeConnectionString(string pDatasourcePathTo, bool pIsCeConnection = false)
        {
            var vResult = Windows.MessageBox.ShowQuestion(Window.GetWindow(this), Localization.SettingsUserControlResource.WollenSieMitDerNeuenDatenbankArbeiten);
            Mouse.OverrideCursor = Cursors.Wait;
            if (vResult == MessageBoxResult.Yes)
            {
                if (pIsCeConnection)
                {
                    DbHelpers.SetEF3SqlCeConnectionString(pDatasourcePathTo);
                }
                else
                {
                    DbHelpers.SetConnStringSql(pDatasourcePathTo);
                }
            }

            // The reload also runs when the user answers No. The wait cursor is set before it; if
            // the reload throws, the calling handler's finally clears the cursor.
            AppData.LoadAllDataAndNotify();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Copies from the local server (AppSettings.SqlLocalDbPath) into the Compact file at
        /// AppSettings.SqlCePath, overwriting it after confirmation.
        /// </summary>
        private async void BtnCopyEF3LocalSqlToEF3Ce(object pSender, RoutedEventArgs pE)
        {
            var vCts = new CancellationTokenSource();
            var vLoadingWindow = new Windows.ConverterLoadingWindow
            {
                Owner = Window.GetWindow(this),
                CancellationTokenSource = vCts
            };
            try
            {
                // Saving first makes the stored user settings match what is on screen before the
                // copy reads them.
                UserSettings.Save();
                if (CheckLocalDbConnectionData()) return;
                var vPathToSqlCe = AppSettings.SqlCePath;

                if (Windows.MessageBox.ShowQuestion(Helpers.ToStringWithNewLine(Localization.SettingsUserControlResource.WollenSieBestehendeDatenbankÜberschreibenRNRNPfadRN) + vPathToSqlCe) !=
                    MessageBoxResult.Yes) return;
                Mouse.OverrideCursor = Cursors.Wait;

                vLoadingWindow.Show();
                await Task.Run(() =>
                {
                    const int vPercent = 100;

                    // The first argument is the Compact connection string built from the file
                    // path, the second the local-server setting.
                    DatabaseConverterEF3SQLToEF3Ce.DoConvert(DbHelpers.GetCeConnectionStringFromPath(AppSettings.SqlCePath), AppSettings.SqlLocalDbPath, vCts, vLoadingWindow);

                    // Runs on the worker thread after the converter returns and sets the window to
                    // 100 percent, with the success text only when no errors were counted.
                    vLoadingWindow?.UpdateParameters(vLoadingWindow?.NoOfErrors == 0 ? AppDataSettings.Localization.AppSettings.CopySuccessful : "Fehler beim Kopieren!", vPercent);
                }, vCts.Token);

                Mouse.OverrideCursor = null;
                vLoadingWindow.CloseWindowOrHideIfErrors();

                // Passes the file path with pIsCeConnection true, so a Yes answer switches to the
                // Compact setter.
                AskToChangeConnectionString(vPathToSqlCe, true);
                if (vLoadingWindow.NoOfErrors == 0)
                    Windows.MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.CopySuccessful);
            }
            catch (Exception vEx)
            {
                // This handler only logs through HandleException and shows no separate message
                // box, unlike the other copy handlers.
                Common.HandleException(vEx, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                // The window is created outside the try, so it is closed on every path, including
                // the early returns before it was shown.
                vLoadingWindow?.Close();
            }
        }

        /// <summary>
        /// Copies the Compact file into the network SQL Server database described by the saved user
        /// settings.
        /// </summary>
        private async void BtnCopyEF3SqlCeToEF3SqlServer(object pSender, RoutedEventArgs pE)
        {
            var vCts = new CancellationTokenSource();
            var vLoadingWindow = new Windows.ConverterLoadingWindow
            {
                Owner = Window.GetWindow(this),
                CancellationTokenSource = vCts
            };
            try
            {
                UserSettings.Save();

                // CheckSqlServerConnectionData follows the same convention as
                // CheckLocalDbConnectionData: true means the data is incomplete and the handler
                // stops.
                if (DbHelpers.CheckSqlServerConnectionData(UserSettings.DatenbankSqlServerAddress, UserSettings.DatenbankSqlServerDbName, UserSettings.DatenbankSqlServerPwd, UserSettings.DatenbankSqlServerUserId, UserSettings.SqlServerAuth)) return;

                // The same connection string is used as the copy target, in the confirmation text
                // and, after a Yes, as the new working connection.
                var vDbConnStringTo = DbHelpers.GetSqlServerConnectionString(UserSettings.DatenbankSqlServerUserId, UserSettings.DatenbankSqlServerPwd, UserSettings.DatenbankSqlServerAddress, UserSettings.DatenbankSqlServerDbName, UserSettings.SqlServerAuth, UserSettings.SqlServerConnTimeout, UserSettings.SqlActiveMultipleResultSet);

                if (Windows.MessageBox.ShowQuestion(Helpers.ToStringWithNewLine(Localization.SettingsUserControlResource.WollenSieDieBestehendeDatenbankÜberscheibenRN) + vDbConnStringTo) !=
                    MessageBoxResult.Yes) return;

                Mouse.OverrideCursor = Cursors.Wait;

                vLoadingWindow.Show();
                await Task.Run(() =>
                {
                    DatabaseConverterEF3CeToEF3SQL.DoConvert(AppSettings.SqlCePath, vDbConnStringTo, vCts, vLoadingWindow);
                }, vCts.Token);

                Mouse.OverrideCursor = null;
                vLoadingWindow.CloseWindowOrHideIfErrors();

                AskToChangeConnectionString(vDbConnStringTo);

                if (vLoadingWindow.NoOfErrors == 0)
                    Windows.MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.CopySuccessful);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                vLoadingWindow?.Close();
            }
        }

        /// <summary>
        /// Copies from the network SQL Server into the Compact file at AppSettings.SqlCePath.
        /// Unlike the other copy handlers, it does not save the user settings first.
        /// </summary>
        private async void BtnCopyEF3SqlToEF3SqlCe(object pSender, RoutedEventArgs pE)
        {
            var vCts = new CancellationTokenSource();
            var vLoadingWindow = new Windows.ConverterLoadingWindow
            {
                Owner = Window.GetWindow(this),
                CancellationTokenSource = vCts
            };
            try
            {
                if (DbHelpers.CheckSqlServerConnectionData(UserSettings.DatenbankSqlServerAddress, UserSettings.DatenbankSqlServerDbName, UserSettings.DatenbankSqlServerPwd, UserSettings.DatenbankSqlServerUserId, UserSettings.SqlServerAuth)) return;
                var vFromSqlConnectionString = DbHelpers.GetSqlServerConnectionString(UserSettings.DatenbankSqlServerUserId, UserSettings.DatenbankSqlServerPwd, UserSettings.DatenbankSqlServerAddress, UserSettings.DatenbankSqlServerDbName, UserSettings.SqlServerAuth, UserSettings.SqlServerConnTimeout, UserSettings.SqlActiveMultipleResultSet);

                var vPathToSqlCe = AppSettings.SqlCePath;
                if (Windows.MessageBox.ShowQuestion(Helpers.ToStringWithNewLine(Localization.SettingsUserControlResource.WollenSieBestehendeDatenbankÜberschreibenRNRNPfadRN) + vPathToSqlCe) !=
                    MessageBoxResult.Yes) return;

                Mouse.OverrideCursor = Cursors.Wait;

                vLoadingWindow.Show();
                await Task.Run(() =>
                {
                    const int vPercent = 100;

                    // Same converter as the local-server copy; only the source connection string
                    // differs.
                    DatabaseConverterEF3SQLToEF3Ce.DoConvert(DbHelpers.GetCeConnectionStringFromPath(AppSettings.SqlCePath), vFromSqlConnectionString, vCts, vLoadingWindow);

                    vLoadingWindow?.UpdateParameters(vLoadingWindow?.NoOfErrors == 0 ? AppDataSettings.Localization.AppSettings.CopySuccessful : "Fehler beim Kopieren!", vPercent);

                }, vCts.Token);
                // _isDirty is cleared as soon as the conversion returns, whatever NoOfErrors is.
                _isDirty = false;

                Mouse.OverrideCursor = null;
                vLoadingWindow.CloseWindowOrHideIfErrors();
                AskToChangeConnectionString(vPathToSqlCe, true);
                if (vLoadingWindow.NoOfErrors == 0)
                    Windows.MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.CopySuccessful);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                // The window is closed here before the message box and again in finally; the
                // second Close acts on a window that is already closed.
                vLoadingWindow?.Close();
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                vLoadingWindow?.Close();
            }
        }

        /// <summary>
        /// Tests a connection to the configured SQL Server and switches to it only if it opens;
        /// otherwise the exception from the test is logged and its message shown.
        /// </summary>
        private async void BtnUseSqlServer(object pSender, RoutedEventArgs pE)
        {
            try
            {
                UserSettings.Save();
                if (DbHelpers.CheckSqlServerConnectionData(UserSettings.DatenbankSqlServerAddress, UserSettings.DatenbankSqlServerDbName, UserSettings.DatenbankSqlServerPwd, UserSettings.DatenbankSqlServerUserId, UserSettings.SqlServerAuth)) return;
                Mouse.OverrideCursor = Cursors.Wait;
                // IsLoading is set only after the checks; finally resets it to false on every path
                // anyway.
                IsLoading = true;
                var vDbConnString = DbHelpers.GetSqlServerConnectionString(UserSettings.DatenbankSqlServerUserId, UserSettings.DatenbankSqlServerPwd, UserSettings.DatenbankSqlServerAddress, UserSettings.DatenbankSqlServerDbName, UserSettings.SqlServerAuth, UserSettings.SqlServerConnTimeout, UserSettings.SqlActiveMultipleResultSet);

                Exception vException = null;
                SqlConnection vConn = new SqlConnection(vDbConnString);
                // IsConnOpened reports failure through its return value and hands the cause back
                // in vException instead of throwing.
                if (vConn.IsConnOpened(ref vException))
                {
                    DbHelpers.SetConnStringSql(vDbConnString);
                    // UpdateEf3Db runs on the UI thread here before the asynchronous reload,
                    // whereas the local-server handler runs both on a worker thread.
                    DbHelpers.UpdateEf3Db();
                    await AppData.LoadAllDataAndNotifyAsync();
                    // Clearing the emergency mode comes after a successful reload, so a failure
                    // leaves the flag as it was.
                    ResetNotfallModus();
                    Windows.MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.DataLoaded);
                }
                else
                {
                    Common.LogException(vException);
                    Common.ShowExceptionMessageBox(vException.Message);
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Saves only when the flag was actually set, so switching databases in normal mode writes
        /// no settings.
        /// </summary>
        private void ResetNotfallModus()
        {
            if (UserSettings.NotfallModus)
            {
                UserSettings.NotfallModus = false;
                UserSettings.Save();
            }
        }

        /// <summary>
        /// Takes the local-server connection text from the editor, tests it and switches to it.
        /// </summary>
        private async void BtnUseLocalDbConnString(object sender, RoutedEventArgs e)
        {
            try
            {
                // The editor text is stored and saved before the check, so
                // CheckLocalDbConnectionData judges what the user just typed.
                AppSettings.SqlLocalDbPath = TeSqlLocalDConnString.Text;
                AppSettings.Save();
                if (CheckLocalDbConnectionData()) return;
                IsLoading = true;
                Mouse.OverrideCursor = Cursors.Wait;

                var vDbConnString = DbHelpers.GetAbsoluteConnectionStringPathLocalDb(AppSettings.SqlLocalDbPath);

                Exception vException = null;
                // The resolved value is a file path or server name, not a connection string, so the
                // test opens the provider string that SetConnStringSql builds from it.
                SqlConnection vConn = new SqlConnection(new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder(DbHelpers.GetConnStringSql(vDbConnString)).ProviderConnectionString);

                if (vConn.IsConnOpened(ref vException))
                {
                    DbHelpers.SetConnStringSql(vDbConnString);
                    // The schema update and the full reload run on a worker thread; the message
                    // box after the await is back on the UI thread.
                    await Task.Run(() =>
                    {
                        DbHelpers.UpdateEf3Db();
                        AppData.LoadAllDataAndNotify();
                    });
                    ResetNotfallModus();
                    Windows.MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.DataLoaded);
                }
                else
                {
                    Common.LogException(vException);
                    Common.ShowExceptionMessageBox(vException.Message);
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Switches to the Compact file at AppSettings.SqlCePath without testing a connection
        /// first; a failure surfaces from the reload and is caught below.
        /// </summary>
        private async void BtnUseCeConnString(object pSender, RoutedEventArgs pE)
        {
            try
            {
                IsLoading = true;
                Mouse.OverrideCursor = Cursors.Wait;
                AppSettings.Save();
                DbHelpers.SetEF3SqlCeConnectionString(AppSettings.SqlCePath);
                await Task.Run(() =>
                {
                    AppData.LoadAllDataAndNotify();
                });
                ResetNotfallModus();
                Windows.MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.DataLoaded);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Compacts the Compact database with SqlCeEngine.Shrink, which reclaims empty pages in the
        /// file.
        /// </summary>
        private async void BtnDbOptimizeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                IsLoading = true;
                Mouse.OverrideCursor = Cursors.Wait;
                AppSettings.Save();
                // When RunSqlCompact is false, the button only saves the app settings and does
                // nothing else.
                if (DbHelpers.RunSqlCompact)
                {
                    await Task.Run(() =>
                    {
                        // The engine is built from GetEntityConnectionStringConnectionString, that
                        // is from the active connection rather than from the path editor, and
                        // disposed once the shrink finishes.
                        using (var vEngine = new SqlCeEngine(DbHelpers.GetEntityConnectionStringConnectionString()))
                        {
                            vEngine.Shrink();
                        }
                    });
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Repairs and verifies the Compact file named in the path editor, then saves the app
        /// settings.
        /// </summary>
        private async void BtnDbVerifyClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                IsLoading = true;
                Mouse.OverrideCursor = Cursors.Wait;
                await DbHelpers.RepairAndVerifyCeDbAsync(tbDatabasePath.Text);
                // The settings are saved only after the repair completes; an exception skips the
                // save.
                AppSettings.Save();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Creates a new database on the configured SQL Server after confirmation. It runs
        /// synchronously on the UI thread, so the window does not respond until the call returns.
        /// </summary>
        private void BtnCreateSqlServerDb(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (DbHelpers.CheckSqlServerConnectionData(UserSettings.DatenbankSqlServerAddress, UserSettings.DatenbankSqlServerDbName, UserSettings.DatenbankSqlServerPwd, UserSettings.DatenbankSqlServerUserId, UserSettings.SqlServerAuth)) return;

                if (Windows.MessageBox.ShowQuestion(AppDataSettings.Localization.AppSettings.AreYouSureCreateANewDb) != MessageBoxResult.Yes) return;
                Mouse.OverrideCursor = Cursors.Wait;
                DbHelpers.CreateNewDatabaseSqlServer(DbHelpers.GetSqlServerConnectionString(UserSettings.DatenbankSqlServerUserId, UserSettings.DatenbankSqlServerPwd, UserSettings.DatenbankSqlServerAddress, UserSettings.DatenbankSqlServerDbName, UserSettings.SqlServerAuth, UserSettings.SqlServerConnTimeout, UserSettings.SqlActiveMultipleResultSet), true, true, true);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Returns true when the local-server setting is null, empty or only whitespace, after
        /// warning the user; callers treat true as "stop".
        /// </summary>
        private static bool CheckLocalDbConnectionData()
        {
            if (string.IsNullOrWhiteSpace(AppSettings.SqlLocalDbPath))
            {
                Windows.MessageBox.ShowWarning(AppDataSettings.Localization.AppSettings.PleaseEnterYourSQLLocalDBConnectionData);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads a text file of four lines into the SQL Server settings: address, database name,
        /// user id and password, in that order.
        /// </summary>
        private void ImportSqlServerCredentials(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var pOpenFileDialog = new OpenFileDialog { Title = Localization.SettingsUserControlResource.BitteWählenSieEineZugangsdatenDatei, Filter = "Txt |*.txt" };

                if (pOpenFileDialog.ShowDialog() != true) return;
                if (File.Exists(pOpenFileDialog.FileName))
                {
                    // A file with fewer than four lines throws IndexOutOfRangeException before any
                    // setting is assigned, which is caught below, so no setting is changed or
                    // saved; lines after the fourth are ignored.
                    var vLines = File.ReadAllLines(pOpenFileDialog.FileName);
                    if (vLines.Length < 4) throw new IndexOutOfRangeException();

                    UserSettings.DatenbankSqlServerAddress = vLines[0];
                    UserSettings.DatenbankSqlServerDbName = vLines[1];
                    UserSettings.DatenbankSqlServerUserId = vLines[2];
                    UserSettings.DatenbankSqlServerPwd = vLines[3];
                    // Only the saved settings change; the active connection stays the same until a
                    // switch button is used.
                    UserSettings.Save();
                }
                else
                {
                    Windows.MessageBox.ShowInformation(Localization.SettingsUserControlResource.DieZugangsdatenDateiExistiertNicht);
                }
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
        }

        /// <summary>
        /// Writes the four SQL Server settings in the order ImportSqlServerCredentials reads them.
        /// The authentication mode and timeouts are not included.
        /// </summary>
        private void ExportSqlServerCredentials(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vSaveFileDialog = new System.Windows.Forms.SaveFileDialog { FileName = Localization.SettingsUserControlResource.SqlServerZugangsdatenDatei, Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath, Filter = "Txt |*.txt" };

                // This is the Windows Forms dialog, so the result is compared with DialogResult.OK
                // rather than a nullable bool.
                if (vSaveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                // The trailing NewLine after the password does not add a fifth line when the file
                // is read back with File.ReadAllLines, so an exported file imports cleanly.
                string vStr = UserSettings.DatenbankSqlServerAddress + Environment.NewLine
                                                                     + UserSettings.DatenbankSqlServerDbName + Environment.NewLine
                                                                     + UserSettings.DatenbankSqlServerUserId + Environment.NewLine
                                                                     + UserSettings.DatenbankSqlServerPwd + Environment.NewLine;
                System.IO.File.WriteAllText(vSaveFileDialog.FileName, vStr, System.Text.Encoding.Default);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true);
                Common.ShowExceptionMessageBox(vEx);
            }
        }
    }

    #endregion properties
}
