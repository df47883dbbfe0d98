/*
 * Runs the product import on a BackgroundWorker that PageLoaded creates and starts, so importing
 * begins as soon as the page is shown. DoWork can first delete the existing products, then passes
 * the table, mapping and flags to ProduktDal. Each progress report carries an ImportExportStatus,
 * which the UI-thread handler turns into a percentage and a message. When the worker ends,
 * application data is reloaded and the buttons are switched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.Import
{
    public partial class ProdukteImportPage
    {
        private BackgroundWorker _worker;
        private readonly DataTable _data;
        private readonly List<ImportFieldsMappingItem> _mappingList;
        /// <summary>
        /// A null value in either nullable flag is treated as false when the import runs.
        /// </summary>
        private bool? _clearOld;
        private bool? _updateOld;
        private readonly bool? _overwriteWithEmptyValues;
        private readonly bool _ignoreErrors;

        public ProdukteImportPage(DataTable pData, List<ImportFieldsMappingItem> pMappingList, bool? pClearOld, bool pIgnoreErrors, bool? pUpdateOld, bool? pOverwriteWithEmptyValues)
        {
            Title = Localization.ImportPagesResource.ProdukteImportieren;
            WindowTitle = Localization.ImportPagesResource.ProdukteImportieren;
            InitializeComponent();
            _data = pData;
            _mappingList = pMappingList;
            _clearOld = pClearOld;
            _updateOld = pUpdateOld;
            _overwriteWithEmptyValues = pOverwriteWithEmptyValues;
            _ignoreErrors = pIgnoreErrors;
        }

        private void NextButtonClick(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            window?.Close();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // _worker is created in PageLoaded. While it runs, Cancel only requests cancellation;
            // once it has stopped, the same button closes the window.
            if (_worker.IsBusy)
            {
                _worker.CancelAsync();
            }
            else
            {
                var window = Window.GetWindow(this);
                window?.Close();
            }
        }

        private void BackButtonClick(object sender, RoutedEventArgs e)
        {
            if (NavigationService != null && NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        private void PageLoaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Height = 350;
                window.Width = 600;
            }

            // The worker is created on the UI thread, so ProgressChanged and RunWorkerCompleted
            // are raised there and may touch controls directly.
            _worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            _worker.DoWork += WorkerDoWork;
            _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
            _worker.ProgressChanged += WorkerProgressChanged;

            Mouse.OverrideCursor = Cursors.Wait;

            // Finish and Back stay hidden for the whole run, so the user cannot finish or navigate
            // back mid-import.
            btnFinish.Visibility = Visibility.Hidden;
            btnBack.Visibility = Visibility.Hidden;

            _worker.RunWorkerAsync();

            Mouse.OverrideCursor = null;
        }

        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Every ReportProgress call must pass an ImportExportStatus as user state, otherwise
            // this cast throws.
            var status = (ImportExportStatus)e.UserState;

            // Reports with a total of 0, such as the deletion and error messages, show 0 instead
            // of dividing by zero. Example: 25 of 200 gives 25 / 200 * 100 = 12.5. A null operand
            // yields 0 through GetValueOrDefault.
            if (status.Anzahl > 0)
            {
                ImportedRowsProgressBar.Value = (((double?)status.Aktueller / (double?)status.Anzahl) * 100).GetValueOrDefault();
            }
            else
            {
                ImportedRowsProgressBar.Value = 0;
            }

            lblFortschritt.Text = status.Text;
        }

        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                //falls das Klickhaken in der Oberfläche gesetzt ist dann alle Daten in der Datenbank löschen
                if (_clearOld ?? false)
                {
                    ProduktDal.RemoveOldValues();
                    _worker.ReportProgress(0, new ImportExportStatus(0, 0, AppDataSettings.Localization.AppSettings.DieDatensätzeWurdenErfolgreichGelöscht));
                }
                // The worker and the event args are handed over; this method itself never checks
                // CancellationPending.
                ProduktDal.CreateAndUpdateProdukts(e, _data, _worker, _updateOld ?? false, _mappingList, _ignoreErrors,
                    _overwriteWithEmptyValues);
            }
            catch (Exception exception)
            {
                // The inner exception's message is shown when there is one. Because the exception
                // is caught here, the completed handler sees a normal, non-cancelled run and
                // offers Finish.
                var msg = exception.InnerException != null ? exception.InnerException.Message : exception.Message;
                _worker.ReportProgress(0, new ImportExportStatus(0, 0, msg));
                Common.HandleException(exception, false, "Produkt import");
            }
        }

        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            // Reloads application data whether the import finished, was cancelled or failed, so
            // other views reflect any changes.
            AppData.LoadAllDataAndNotify();
            btnBack.Visibility = Visibility.Visible;

            // After a cancel, Finish stays hidden and Cancel stays visible. Since the worker is no
            // longer busy, Cancel then closes the window.
            if (e.Cancelled)
            {
                btnFinish.Visibility = Visibility.Hidden;
                btnCancel.Visibility = Visibility.Visible;
            }
            else
            {
                btnFinish.Visibility = Visibility.Visible;
                btnCancel.Visibility = Visibility.Hidden;
            }
            Mouse.OverrideCursor = null;
        }
    }
}
