/*
 * Runs the customer import on a BackgroundWorker as soon as the page loads. It uses the source
 * table, the field mapping and the option flags collected on the mapping page. The worker thread
 * first empties the existing customers if requested, then hands the table, mapping and flags to
 * KundeDal. KundeDal receives the worker so it can report ImportExportStatus progress, which
 * updates the bar and label on the UI thread. When the worker finishes, application data is
 * reloaded and the buttons are switched to match a finished or cancelled run. The Cancel button
 * asks a running worker to stop, and otherwise closes the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Import.Localization;

namespace SelteFen.Import
{
    public partial class KundenImportPage
    {
        private BackgroundWorker _worker;
        private readonly DataTable _data;
        private readonly List<ImportFieldsMappingItem> _mappingList;
        /// <summary>
        /// Tri-state values from the mapping page's check boxes; only an explicit true clears or
        /// updates, and null behaves like false.
        /// </summary>
        private bool? _clearOld;
        private readonly bool _ignoreErrors;
        private bool? _updateOld;
        private readonly bool? _overwriteWithEmptyValues;

        public KundenImportPage(DataTable pData, List<ImportFieldsMappingItem> pMappingList, bool? pClearOld, bool pIgnoreErrors, bool? pUpdateOld, bool? pOverwriteWithEmptyValues)
        {
            Title = ImportPagesResource.KundenImportieren;
            InitializeComponent();

            _data = pData;
            _mappingList = pMappingList;
            _clearOld = pClearOld;
            _ignoreErrors = pIgnoreErrors;
            _updateOld = pUpdateOld;
            _overwriteWithEmptyValues = pOverwriteWithEmptyValues;
        }

        /// <summary>
        /// Finish is only made visible after the worker has completed, so closing here never
        /// interrupts an import.
        /// </summary>
        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this)?.Close();
        }

        /// <summary>
        /// Handles the Click event of the cancelButton control.
        /// </summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pE">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void cancelButton_Click(object pSender, RoutedEventArgs pE)
        {
            // While the import runs, Cancel only requests cancellation and leaves the window open;
            // the completed handler then updates the buttons.
            if (_worker.IsBusy)
            {
                _worker.CancelAsync();
                return;
            }

            Window.GetWindow(this)?.Close();
        }

        /// <summary>
        /// Handles the Click event of the backButton control.
        /// </summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pE">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void backButton_Click(object pSender, RoutedEventArgs pE)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (NavigationService != null && NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Handles the Loaded event of the Page control.
        /// </summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pE">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void PageLoaded(object pSender, RoutedEventArgs pE)
        {
            // ein wenig die Anzeigegröße schrumpfen
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Height = 350;
                window.Width = 600;
            }

            // The worker is created here rather than in the constructor, so the Cancel handler
            // relies on the page having loaded first.
            _worker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };

            _worker.DoWork += WorkerDoWork;
            _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
            _worker.ProgressChanged += WorkerProgressChanged;

            // RunWorkerAsync returns immediately, so the wait cursor is cleared right away and the
            // UI stays usable for Cancel during the import.
            Mouse.OverrideCursor = Cursors.Wait;
            // Finish and Back are hidden so the user can neither close normally nor leave the page
            // mid-import; WorkerRunWorkerCompleted shows Back again.
            btnFinish.Visibility = Visibility.Collapsed;
            btnBack.Visibility = Visibility.Collapsed;
            _worker.RunWorkerAsync();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Zeigt den Status im StatusProgressbar an.
        /// </summary>
        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var status = e.UserState as ImportExportStatus;
            if (status != null)
            {
                // The Anzahl check avoids dividing by zero. Status messages with zero counts, such
                // as the deletion notice, reset the bar to 0.
                if (status.Anzahl > 0)
                {
                    // The cast to double? forces floating-point division, e.g. Aktueller 25 of
                    // Anzahl 200 gives 100 * 0.125 = 12.5 instead of 0; a null result falls back
                    // to 0.
                    ImportedRowsProgressBar.Value = 100*((double?) status.Aktueller/status.Anzahl)?? default(int);
                }
                else
                {
                    ImportedRowsProgressBar.Value = 0;
                }
                lblFortschritt.Text = status.Text;
            }
        }

        /// <summary>
        /// Handles the DoWork event of the worker control.
        /// </summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pE">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void WorkerDoWork(object pSender, DoWorkEventArgs pE)
        {
            try
            {
                // Deletion runs before the import, so customers are already removed even if the
                // import later fails or is cancelled.
                if (_clearOld == true)
                {
                    KundeDal.RemoveOldValues();
                    _worker.ReportProgress(0, new ImportExportStatus(0, 0, AppDataSettings.Localization.AppSettings.DieDatensätzeWurdenErfolgreichGelöscht));
                }

                // The DoWork arguments and the worker are passed on so the DAL can report progress
                // and signal cancellation; _updateOld == true turns null into false.
                KundeDal.CreateAndUpdateKunden(pE, _data, _worker, _updateOld == true, _mappingList, _ignoreErrors, _overwriteWithEmptyValues);
            }
            catch (Exception vX)
            {
                // The inner exception's message is preferred as the more specific cause. Because
                // the exception is caught here, the worker completes normally and the Finish
                // button is shown.
                string vMessage = vX.InnerException?.Message ?? vX.Message;
                _worker.ReportProgress(0, new ImportExportStatus(0, 0, vMessage));
                Common.HandleException(vX, false, "Kunden import");
            }
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the worker control.
        /// </summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pE">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void WorkerRunWorkerCompleted(object pSender, RunWorkerCompletedEventArgs pE)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            // Data is reloaded in every outcome, because records may already have been deleted or
            // written before a cancel or error.
            AppData.LoadAllDataAndNotify();
            Mouse.OverrideCursor = null;

            // Cancelled reflects whether the DoWork arguments were marked as cancelled. Cancel
            // then stays visible and, with the worker idle, closes the window on click.
            if (pE.Cancelled)
            {
                btnFinish.Visibility = Visibility.Collapsed;
                btnCancel.Visibility = Visibility.Visible;
            }
            else
            {
                btnFinish.Visibility = Visibility.Visible;
                btnCancel.Visibility = Visibility.Collapsed;
            }

            btnBack.Visibility = Visibility.Visible;
        }
    }
}
