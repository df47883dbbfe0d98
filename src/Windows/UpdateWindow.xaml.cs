/*
 * Checks for and installs a newer version of the application. On load it shows the installed
 * version, starts a background lookup of the online version, and creates a WebClient whose events
 * drive the download progress display and the completion step. The button enable states encode the
 * flow. Starting the update stays disabled until the backup dialog finishes, Cancel is pressed, or
 * a download fails. Starting it deletes any earlier setup file and downloads a language-specific
 * installer to the download path. A successful download makes an automatic backup, launches the
 * installer and exits the process.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;

namespace SelteFen.Windows
{
    public partial class UpdateWindow : IDisposable
    {

        /// <summary>
        /// Created only in PageLoaded, so Cancel, Update and Dispose depend on the window having
        /// loaded first.
        /// </summary>
        private WebClient _downloader;
        /// <summary>
        /// Written on the worker thread in WorkerDoWork and read on the UI thread in
        /// WorkerCompleted; null means the lookup produced no version.
        /// </summary>
        private Version _internetVersion;
        private Version _assemblyVersion;

        #region ====== Constructor ======

        public UpdateWindow()
        {
            InitializeComponent();
            // The owner is only set when a main window exists and is not this dialog itself, since
            // a window cannot own itself.
            var vMainWindow = Application.Current?.MainWindow;
            if (vMainWindow != null && vMainWindow != this)
            {
                Owner = GetWindow(vMainWindow);
            }
        }

        #endregion

        #region ====== Xaml methods =======
        private void PageLoaded(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Returns early in the designer so no settings or network access happens there.
                if (DesignerProperties.GetIsInDesignMode(this))
                {
                    return;
                }
                _assemblyVersion = VersionSettings.GetAssemblyVersion();
                tbAssemblyVersion.Text = string.Format(AppDataSettings.Localization.AppSettings.Installierte0, Konfig.Helpers.MakeVersionString(_assemblyVersion));
                RunVersionBackgroundWorker();
                _downloader = new WebClient();
                _downloader.DownloadFileCompleted += ClientDownloadFileCompleted;
                _downloader.DownloadProgressChanged += ClientDownloadProgressChanged;
                // Initial state: Finish and update start are disabled until a backup or a cancel
                // enables them.
                btnCancel.IsEnabled = true;
                btnFinish.IsEnabled = false;
                btnUpdateStart.IsEnabled = false;
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
                Konfig.Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnAbbrechenClick(object pSender, RoutedEventArgs pE)
        {
            // The previous cursor is kept so the finally block restores it even when saving or
            // cancelling throws.
            var vOldCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                btnUpdateStart.IsEnabled = true;
                AppSettings.Save();

                // While downloading, CancelAsync leaves the window open, and
                // ClientDownloadFileCompleted later resets the UI with Cancelled set. Otherwise
                // DialogResult false closes the dialog.
                if (_downloader.IsBusy)
                {
                    _downloader.CancelAsync();
                }
                else
                {
                    DialogResult = false;
                }                
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
                Konfig.Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                 Mouse.OverrideCursor = vOldCursor;
            }
        }

        private void BtnWeiterClick(object pSender, RoutedEventArgs pE)
        {
            AppSettings.Save();
            DialogResult = true;
        }
       
        private void BtnDownloadUrlClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                System.Diagnostics.Process.Start("https://product-site.example/download/");
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
                Konfig.Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnUpdateClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                btnCancel.IsEnabled = true;
                btnFinish.IsEnabled = false;
                btnUpdateStart.IsEnabled = false;
                tbProgressInfo.Text = AppDataSettings.Localization.AppSettings.UpdateWirdGestartet;

                // Opening the blog is optional, and any failure there is only logged, so the
                // download still starts. A Win32Exception, raised when the address cannot be
                // opened by the shell, is retried by starting a browser executable with the
                // address as argument.
                if (AppSettings.OpenBlog)
                {


                    try
                    {
                        System.Diagnostics.Process.Start("https://product-site.example/blog");
                    }
                    catch (Win32Exception)
                    {
                        try
                        {
                            System.Diagnostics.Process.Start("IExplore.exe", "https://product-site.example/blog");
                        }
                        catch (Exception vE)
                        {
                            Konfig.Common.HandleException(vE);
                        }
                    }
                    catch (Exception vE)
                    {
                        Konfig.Common.HandleException(vE);
                    }
                    
                }

                // File.Delete does not throw for a missing file, so this clears a leftover
                // installer at the same path the download writes to.
                File.Delete(Extensions.GetDownloadPath("SelteFen_setup.exe"));
                Uri vDownloadUri;
                // Only "es-ES" selects the Spanish installer; every other language gets the
                // default one.
                if (UserSettings.CurrentLanguage == "es-ES")
                {
                    vDownloadUri = new Uri("https://product-site.example/wp-content/uploads/SelteFen_setup-es.exe");
                }
                else
                {
                    vDownloadUri = new Uri("https://product-site.example/wp-content/uploads/seltefen_setup.exe");
                }
                // Returns immediately; progress and completion arrive through the handlers
                // attached in PageLoaded, raised on the UI thread because the client was created
                // there.
                _downloader.DownloadFileAsync(vDownloadUri, Extensions.GetDownloadPath("SelteFen_setup.exe"));
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
                Konfig.Common.ShowExceptionMessageBox(ex);
            }
        }

        private async void BtnBackupClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Update start is enabled only if the backup dialog completes without throwing.
                await Konfig.ZipHelper.MakeBackupDialog();

                btnUpdateStart.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
                Konfig.Common.ShowExceptionMessageBox(ex);
            }
        }



        

        #endregion

        #region ====== Private methods =======

        /// <summary>
        /// Versions-Abfrage über Background-Worker, der prüft, ob eine aktuellere Version im Internet liegt.
        /// </summary>
        private void RunVersionBackgroundWorker()
        {
            try
            {
                var vWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true};
                vWorker.DoWork += WorkerDoWork;
                vWorker.RunWorkerCompleted += WorkerCompleted;


                // DoWork runs on a pool thread, while RunWorkerCompleted comes back on the UI
                // thread, so WorkerCompleted may set text blocks directly.
                vWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn der hintergrund-worker vollständig abgeschlossen wurde. Dabei wird die gefundene Internet-Version angezeigt.
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void WorkerCompleted(object pSender, RunWorkerCompletedEventArgs pE)
        {
            try
            {
                if (_internetVersion != null)
                {
                    tbInternetVersion.Text = (string.Format(AppDataSettings.Localization.AppSettings.DownloadVersion0, _internetVersion));
                }
                else
                {
                    // With no version found, a message with the download page address formatted
                    // into it is shown instead.
                    tbInternetVersion.Text = (string.Format(Konfig.Helpers.ToStringWithNewLine(AppDataSettings.Localization.AppSettings.EsKonnteKeineInternetverbindung), @"https://product-site.example/download/"));
                }
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Wird vom Hintergrund-Worker aufgerufen. Damit die GUI reaktiv bleibt.
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void WorkerDoWork(object pSender, DoWorkEventArgs pE)
        {
            // An exception here is captured by the worker rather than thrown. WorkerCompleted does
            // not read pE.Error, so a failed lookup just leaves the field null.
            _internetVersion = VersionSettings.GetInternetVersion();
        }

        /// <summary>
        /// Wird während des Downloads von der Datei aus dem Internet aufgerufen um den Downloadstatus anzuzeigen.
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void ClientDownloadProgressChanged(object pSender, DownloadProgressChangedEventArgs pE)
        {
            // Bytes are divided by 1048576 (1024 × 1024), so 5242880 bytes shows as 5.00 MB with
            // n2 formatting.
            pBDownloadStatus.Value = pE.ProgressPercentage;
            tbProgressInfo.Text = string.Format("{0:n2} " + Windows.Localization.ProvisionWindowRes.Von + @" {1:n2} MB " + AppDataSettings.Localization.AppSettings.Heruntergeladen + @".", pE.BytesReceived / 1048576.0, // convert byte to mb
                pE.TotalBytesToReceive / 1048576.0);
        }

        /// <summary>
        /// WIrd ausgeführt, wenn der Download von der Datei aus dem Internet abgeschlossen ist 
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private async void ClientDownloadFileCompleted(Object pSender, AsyncCompletedEventArgs pE)
        {
            // These are the defaults after any completion; the cancelled branch reverts them so
            // Cancel stays usable.
            btnCancel.IsEnabled = false;
            btnFinish.IsEnabled = true;

            if (pE.Cancelled)
            {
                tbProgressInfo.Text = AppDataSettings.Localization.AppSettings.AbbruchDurchBenutzer;
                pBDownloadStatus.Value = 0;
                btnCancel.IsEnabled = true;
                btnFinish.IsEnabled = false;
                return;
            }

            if (pE.Error != null)
            {
                Konfig.Common.HandleException(pE.Error);
                Konfig.Common.ShowExceptionMessageBox(pE.Error);
                tbProgressInfo.Text = pE.Error.Message;
                pBDownloadStatus.Value = 0;
                // After an error, update start is enabled again so the download can be retried.
                btnUpdateStart.IsEnabled = true;
                return;
            }
            
            tbProgressInfo.Text = AppDataSettings.Localization.AppSettings.SetupErfolgreichHeruntergeladen;
            btnUpdateStart.IsEnabled = false;
            try
            {
                // The automatic backup is awaited before the installer starts. If the backup or
                // the start throws, the error is only logged and the application keeps running.
                await Konfig.ZipHelper.MakeAutoBackup();
                
                Process vUpdateExe = new Process { StartInfo = { FileName = Extensions.GetDownloadPath("SelteFen_setup.exe") } };
                
                vUpdateExe.Start();
                // Ends this process right after launching the installer.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
            }

        }

        /// <summary>
        /// Klick auf den Link zum Blog, öffnet den Browser und zeigt die URL
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void HyperlinkBlog_Click(object pSender, RoutedEventArgs pE)
        {
            try
            {
                System.Diagnostics.Process.Start("https://product-site.example/blog");
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
                Konfig.Common.ShowExceptionMessageBox(ex);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Releases the WebClient created in PageLoaded.
            _downloader.Dispose();
        }

        #endregion

        #endregion
    }
}
