/*
 * Runs the time-entry screen on one shared cached collection of Zeiterfassung records, set as
 * DataContext so the grid, the detail editors and the scheduler all bind to the same view and its
 * current item. The search text and date range feed the view's Filter predicate, and each change
 * refreshes the view and then reapplies the grid selection remembered by ID. Buttons and scheduler
 * events write through ZeiterfassungDal, reload the cache with DataBindAsync and reselect by ID,
 * because a reload can replace the cached objects. Scheduler edits span two events: the removing,
 * copy and new-appointment handlers set flags, and AppointmentsUpdated acts on those flags and
 * clears them. Init must run before the rest, since it wires the filter, the sorting and the
 * handler that fires when the current item changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.iCalendar;
using DevExpress.XtraPrinting;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;
using SelteFen.Windows.Localization;
using GemBox.Spreadsheet;
using Microsoft.Win32;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Editors;
using SelteFen.Import.Localization;
using SelteFen.UserControls.Localization;
using Application = System.Windows.Application;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for ZeiterfassungUserControl.xaml
    /// </summary>
    public partial class ZeiterfassungUserControl
    {
        #region Properties

        /// <summary>
        /// Lazily takes AppData.ZeiterFassungList on first read and keeps that reference, so every
        /// later read returns the same instance that Init bound.
        /// </summary>
        public ViewableCollection<Zeiterfassung> Zeiterfassungen
        {
            get
            {
                if (_zeiterfassungen == null)
                {
                    _zeiterfassungen = AppData.ZeiterFassungList;
                }

                return _zeiterfassungen;
            }
        }

        /// <summary>
        /// Lets a parent subscribe with ordinary event syntax while the event itself is the
        /// bubbling routed event LoadControl, raised by NavigateHome and after invoice creation.
        /// </summary>
        public event ShowEventHandler ShowControl
        {
            add => AddHandler(LoadControl, value);
            remove => RemoveHandler(LoadControl, value);
        }
        /// <summary>
        /// Init sets this as the scheduler's SelectedAppointmentsSource, so CheckPanelAndRefresh
        /// can set the calendar selection by replacing its contents.
        /// </summary>
        public ObservableCollection<Zeiterfassung> SelectedAppointmentsList { get; set; } = new ObservableCollection<Zeiterfassung>();

        #endregion

        #region Fields

        /// <summary>
        /// Read in ViewCurrentChanging to decide whether to ask about saving before the current
        /// entry changes; Init and SaveAsync clear it.
        /// </summary>
        bool _isDirty;
        /// <summary>
        /// Guards the one-time wiring in Init; without it each call would add another
        /// CurrentChanging handler and a duplicate sort description.
        /// </summary>
        bool _isInit;
        /// <summary>
        /// Last text taken from tbSuche by SearchZeiterfassungen; Filter passes it to
        /// Helpers.SearchInZeiterfassung on every refresh.
        /// </summary>
        string _searchString;
        ViewableCollection<Zeiterfassung> _zeiterfassungen;
        /// <summary>
        /// IDs of grid rows the user selected. They are kept across filtering and refreshes so
        /// RestoreSelection can select the same records again after the rows are rebuilt.
        /// </summary>
        private readonly List<object> _selectedKeyFieldValues = new List<object>();
        /// <summary>
        /// True only while RestoreSelection runs, so the selection events it causes do not prune
        /// _selectedKeyFieldValues.
        /// </summary>
        bool _stopCapturingSelection;
        /// <summary>
        /// Set by SchedulerControl1_OnInitNewAppointment and consumed by
        /// SchedulerControl1_OnAppointmentsUpdated, which looks up the entry with this ID and then
        /// resets it to null.
        /// </summary>
        int? _newItemId;
        /// <summary>
        /// _isDelete and _toDeleteItem are filled by SchedulerControl1_OnAppointmentRemoving and
        /// consumed by the next AppointmentsUpdated; _copyHappened is the same kind of hand-over
        /// for copies.
        /// </summary>
        bool _isDelete;
        List<Zeiterfassung> _toDeleteItem;
        bool _copyHappened;

        /// <summary>
        /// Bubbling routed event; whichever ancestor handles it reads ControlType, Action and
        /// OpenId from the ShowEventsArgs to switch screens.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent("LoadControlZeiterfassungUserControl", RoutingStrategy.Bubble, typeof(ShowEventHandler), typeof(KassaUserControl));

        #endregion
        /// <summary>
        /// Default-Konstruktor
        /// </summary>
        public ZeiterfassungUserControl()
        {
            // Only builds the XAML tree; nothing is bound until Init supplies the data context.
            InitializeComponent();
        }

        /// <summary>
        /// Initialisiert das UserControl mit gegebenen ShowEventsArgs
        /// </summary>
        /// <param name="pShowEventsArgs">EventsArgs</param>
        public void Init(ShowEventsArgs pShowEventsArgs)
        {
            // The data context, selection source, CurrentChanging handler, Filter and descending
            // sort by Von are attached only on the first call; later calls just reselect the list
            // tab and refresh.
            if (!_isInit)
            {
                DataContext = Zeiterfassungen;
                schedulerControl1.SelectedAppointmentsSource = SelectedAppointmentsList;
                Zeiterfassungen.View.CurrentChanging += ViewCurrentChanging;
                Zeiterfassungen.View.Filter = Filter;
                Zeiterfassungen.View.SortDescriptions.Add(new SortDescription(nameof(SelteFen.DAL.Zeiterfassung.Von), ListSortDirection.Descending));
                _isInit = true;
            }

            // Index 1 is listPanel, following the panel order in the XAML (Start, Liste,
            // Kalender), so every Init shows the list.
            panelsDocumentGroup.SelectedTabIndex = 1;

            // Any pending edit flag from an earlier use is dropped before the view is refreshed,
            // which re-runs Filter against the current search and date values.
            _isDirty = false;
            RefreshView();
        }

        /// <summary>
        /// Prüft einen SelteFen.DAL.Zeiterfassung anhand von Suchkriterien
        /// </summary>
        /// <param name="pZeiterFassung">Zu prüfender SelteFen.DAL.Zeiterfassung</param>
        /// <returns>
        /// True, SelteFen.DAL.Zeiterfassung entspricht den Kriterine
        /// False, SelteFen.DAL.Zeiterfassung nicht
        /// </returns>
        bool Filter(object pZeiterFassung)
        {
            // Objects that are not Zeiterfassung pass the filter. For entries, the end date is
            // moved one day forward before the call, so an end day picked as midnight becomes
            // midnight of the next day and entries later on that end day still count; a null or
            // non-date end value is passed as null.
            bool vFilteredResult = true;
            var vZeiterfassung = pZeiterFassung as Zeiterfassung;

            if (vZeiterfassung != null)
            {
                vFilteredResult = Helpers.SearchInZeiterfassung(_searchString, vZeiterfassung, cbDatumVon.EditValue as DateTime?, cbDatumBis.EditValue as DateTime? != null ? ((DateTime?)cbDatumBis.EditValue)?.AddDays(1) : null);
            }

            return vFilteredResult;
        }

        private void PanelsDocumentGroupSelectedItemChanged(object pSender, SelectedItemChangedEventArgs pE)
        {
            // The wait cursor covers the panel switch, and the finally block always clears it,
            // even when CheckPanelAndRefresh throws.
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                CheckPanelAndRefresh();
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

        private void CheckPanelAndRefresh()
        {
            // The home panel works as a navigation tab: settings are saved first, then the
            // bubbling event asks the host to show the start control.
            if (panelsDocumentGroup.SelectedItem.Equals(homePanel))
            {
                //first Save then Navigate Home
                AppSettings.Save(null, true);
                NavigateHome();
            }
            else if (panelsDocumentGroup.SelectedItem.Equals(listPanel))
            {
                // When switching to the list, the first appointment selected in the calendar
                // becomes the view's current item, so the detail editors show the same entry.
                var vSelectedItems = schedulerControl1.SelectedAppointments;
                if (vSelectedItems.Any()) SetCurrentItem((int?)vSelectedItems.First()?.Id);
            }
            else if (panelsDocumentGroup.SelectedItem.Equals(calendarPanel))
            {
                // When switching to the calendar, the list's current item is looked up again by ID
                // in the collection and becomes the only selected appointment.
                var vCurrItem = Zeiterfassungen.View.CurrentItem as Zeiterfassung;
                if (vCurrItem != null)
                {
                    var vFound = Zeiterfassungen.FirstOrDefault(pX => pX.ID == vCurrItem.ID);
                    SelectedAppointmentsList.Clear();
                    SelectedAppointmentsList.Add(vFound);
                }
            }
        }

        #region Button-Methods

        private void NavigateHome()
        {
            // The host handling LoadControl uses ControlType.StartControl to decide which screen
            // to show.
            ShowEventsArgs e = new ShowEventsArgs() { ControlType = ControlType.StartControl, RoutedEvent = LoadControl };
            RaiseEvent(e);
        }

        private void tbSuche_EditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                // Filtering runs on every edit of the search box, not on confirmation.
                SearchZeiterfassungen();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnAlleClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Emptying the search text raises tbSuche_EditValueChanged, which clears the
                // search filter; the previous current entry is then made current again by ID,
                // because the refresh can move currency.
                Mouse.OverrideCursor = Cursors.Wait;
                var vCurrItem = Zeiterfassungen.View.CurrentItem as Zeiterfassung;

                tbSuche.Text = string.Empty;
                if (vCurrItem != null)
                {
                    SetCurrentItem(vCurrItem.ID);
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

        private async void BtnAddClick(object pSender, RoutedEventArgs pE)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // With true, MapZeiterfassung copies the editor values into a fresh default
                // record, so the entry shown stays unchanged and a new record is created from the
                // form.
                var vOrgItem = MapZeiterfassung(true);
                var vNeues = ZeiterfassungDal.Create(vOrgItem);

                // The reload can replace cached objects, so the new record is located again by the
                // ID that Create returned.
                await DataBindAsync();
                SetCurrentItem(vNeues.ID);

                // Refreshes the Zeiterfassung data that AppSettingsListBoxes provides after a new
                // record is added.
                AppSettingsListBoxes.RefreshZeiterfassungen(true);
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

        private async void BtnNewClick(object pSender, RoutedEventArgs pE)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Unlike Add, this ignores the editors and stores a plain default record, then
                // makes it current so the user can fill it in.
                var vOrgItem = ZeiterfassungDal.CreateDefault();
                var vNew = ZeiterfassungDal.Create(vOrgItem);

                await DataBindAsync();
                SetCurrentItem(vNew.ID);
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

        private async void BtnDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Uses the grid selection, or the current item when no rows are selected; an empty
                // array makes DeletePhysically return without asking.
                var vSelectedItems = GetSelectedItems()?.ToArray();
                await DeletePhysically(vSelectedItems);

                // After the reload, RestoreSelection reselects the remaining remembered IDs; IDs
                // of deleted rows are no longer found and are skipped.
                RefreshView();
                RestoreSelection();
            }
            catch (Exception ex)
            {
                // Errors here are only logged and not shown to the user.
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void BtnSaveClick(object pSender, RoutedEventArgs pE)
        {
            // Passing true makes the saved entry current again after the cache reload.
            await SaveAsync(true);
        }

        private async void BtnImportClick(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                // The dialog accepts .xls and .xlsx, but only names ending in xlsx (checked
                // case-insensitively) are imported; anything else shows a warning.
                System.Windows.Forms.OpenFileDialog vUpdateFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheImportFile,
                    Filter = "Excel Files | *.xls; *.xlsx"
                };


                if (vUpdateFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    if (vUpdateFileDialog.FileName.ToLower().EndsWith("xlsx"))
                    {
                        ImportExcelFileToZeiterfassung(vUpdateFileDialog.FileName);
                    }
                    else
                    {
                        MessageBox.ShowWarning(AppDataSettings.Localization.AppSettings.DateitypWirdNichtUnterstützt);
                    }

                    // The cache is reloaded in both branches, so the grid shows any rows the
                    // importer created.
                    await DataBindAsync();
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

        private void BtnExportClick(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                // The dialog filter becomes " *.xlsx | *.xlsx ", and the default file name is the
                // localized title plus a timestamp accurate to the second.
                const string extension = "xlsx";
                var s = " *." + extension + " | *." + extension + " ";
                var vFileName = $"{AppDataSettings.Localization.AppSettings.Zeiterfassung}-{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.{extension}";

                string vMsg = null;
                var vDlg = new System.Windows.Forms.SaveFileDialog();
                vDlg.FileName = vFileName;
                vDlg.Filter = s;
                var vDialogResult = vDlg.ShowDialog();

                if (vDialogResult == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(vDlg.FileName))
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // Exports what the table view shows, so the current filter, the sort order and
                    // the computed Stunden column go into the sheet.
                    mainDataGridTableView.ExportToXlsx(vDlg.FileName, new XlsxExportOptions
                    {
                        SheetName = AppDataSettings.Localization.AppSettings.Zeiterfassung,
                        ShowGridLines = false,
                        DocumentOptions =
                        {
                            Author = "Northwind Software EasyFirma 3",
                            Company = "Northwind Software EasyFirma 3"
                        }
                    });
                    vMsg = AppDataSettings.Localization.AppSettings.ExportSuccessful + ": " + vDlg.FileName + " " + Environment.NewLine + Environment.NewLine + AppDataSettings.Localization.AppSettings.DoYouWantToOpen;
                }

                // vMsg is set only after a confirmed, successful export, so the open prompt
                // appears only then; Process.Start opens the file with its associated program.
                if (!string.IsNullOrEmpty(vMsg))
                {
                    if (MessageBox.ShowQuestion(vMsg) == MessageBoxResult.Yes)
                    {
                        System.Diagnostics.Process.Start(vDlg.FileName);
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

        private void BtnGenerateInvoiceClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Uses the selected rows, or the current entry when none are selected; with
                // neither, nothing happens.
                var vSelected = GetSelectedItems();
                if (vSelected?.Any() == true)
                {
                    var vSelectCustomerAndProduktWindow = new ZeiterfassungSelectCustomerAndProduktWindow();

                    if (vSelectCustomerAndProduktWindow.ShowDialog() == true)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;

                        // The dialog window builds the invoice from the chosen entries and returns
                        // it; its Name goes into the confirmation text and its ID into the
                        // navigation request.
                        var vErstelltRechnung = vSelectCustomerAndProduktWindow.GenerateInvoice(vSelected);
                        if (MessageBox.ShowQuestion(VertragWindowRes.RechnungEnWurdeNErfolgreichErstellt + Environment.NewLine +
                                                    Environment.NewLine +
                                                    vErstelltRechnung.Name + Environment.NewLine + Environment.NewLine +
                                                    VertragWindowRes.WollenSieZurRechnungEnÖffnen, VertragWindowRes.RechnungEnErstellt) == MessageBoxResult.Yes)
                        {
                            // Asks the host, through the bubbling LoadControl event, to open the
                            // invoices screen with the new invoice.
                            var e = new ShowEventsArgs()
                            {
                                ControlType = ControlType.RechnungenControl,
                                Action = ControlAction.ActionOpen,
                                OpenId = vErstelltRechnung.ID,
                                RoutedEvent = LoadControl
                            };
                            RaiseEvent(e);
                        }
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

        private void TbDatumSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Refresh re-runs Filter, which reads cbDatumVon and cbDatumBis directly, so no
                // date values need to be stored here.
                RefreshView();
                RestoreSelection();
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

        private void DatumFilterSelectedIndexChanged(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Passes the preset combo, both date editors and the date-change handler to
                // Helpers.ComputeDateValues, then refreshes and reselects.
                Helpers.ComputeDateValues(cbDatumFilter, cbDatumVon, cbDatumBis,
                    TbDatumSearchEditValueChanged);
                RefreshView();
                RestoreSelection();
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

        private void BtnCalendarExportIcal(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The exporter reads the appointments from the scheduler, which is bound to the
                // same view as the grid.
                var vExporter = new ICalendarExporter(schedulerControl1);
                var vSaveFileDialog = new SaveFileDialog() { FileName = $"{AppDataSettings.Localization.AppSettings.Zeiterfassung}_{DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss")}", Filter = "iCalendar files (*.ics)|*.ics", FilterIndex = 1 };
                if (vSaveFileDialog.ShowDialog() == true)
                {
                    using (Stream stream = vSaveFileDialog.OpenFile())
                    {
                        // Flushing inside the using block writes all buffered data before the
                        // stream is disposed.
                        vExporter.Export(stream);
                        stream.Flush();
                    }

                    MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.ExportSuccessful);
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

        private async void BtnIcalendarImport(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The importer adds the appointments to the scheduler, which passes them to its
                // bound source, the cached list.
                var vImporter = new ICalendarImporter(schedulerControl1);
                var vOpenFiledialog = new OpenFileDialog() { FileName = $"{AppDataSettings.Localization.AppSettings.Zeiterfassung}_{DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss")}", Filter = "iCalendar files (*.ics)|*.ics", FilterIndex = 1 };
                if (vOpenFiledialog.ShowDialog() == true)
                {
                    using (Stream stream = vOpenFiledialog.OpenFile())
                    {
                        vImporter.Import(stream);
                    }

                    foreach (var vItem in AppData.ZeiterFassungList.Where(pX => pX.ID == 0))
                    {
                        ZeiterfassungDal.Update(vItem);
                    }

                    // Reloads the cache so the grid and the calendar show the stored state.
                    await DataBindAsync();

                    MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.ImportErfolgreich);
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

        private void BtnPrintClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var vReport = new ZeiterfassungSchedulerReport();
                // The print range runs from the start of the first visible interval to the end of
                // the last; if there are no visible intervals, First throws and the error is shown
                // by the catch block.
                var vCurrentRange = schedulerControl1.VisibleIntervals;

                //filter SelteFen.DAL.Zeiterfassung by DevExpress Scheduler printDate. If not set Print crashes on export.
                DevExpress.Mvvm.DateTimeRange vRange = new DevExpress.Mvvm.DateTimeRange(vCurrentRange.First().Start, vCurrentRange.Last().End);
                schedulerControl1.SchedulerPrintAdapter.DateTimeRange = vRange;

                schedulerControl1.SchedulerPrintAdapter.AssignToReport(vReport);
                PrintHelper.ShowPrintPreview(this, vReport);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        #endregion

        #region Import

        /// <summary>
        /// Hilfsmethode zum Importieren einer Exceldatei in die SelteFen.DAL.Zeiterfassung
        /// </summary>
        /// <param name="pDialogFileName">File-Name</param>
        private void ImportExcelFileToZeiterfassung(string pDialogFileName)
        {
            SpreadsheetInfo.SetLicense("YOUR-GEMBOX-LICENSE-KEY");
            // Only the first worksheet is read; its first row holds the column headers and every
            // later row is one entry.
            var ef = ExcelFile.Load(pDialogFileName);
            ExcelWorksheet ws = ef.Worksheets.FirstOrDefault();

            if (ws != null)
            {
                //HeaderInfo
                List<string> vSpaltenIds = new List<string>();
                List<Zeiterfassung> vNeueZeiterfassungen = new List<Zeiterfassung>();
                // Header positions come from the order of the non-blank header cells, so the index
                // used for a data row matches the sheet column only when no blank header cell
                // comes before it.
                foreach (var vHeaderCell in ws.Rows[0].AllocatedCells)
                {
                    var vCell = vHeaderCell.Value.ToNullString();
                    if (!string.IsNullOrWhiteSpace(vCell))
                    {
                        vSpaltenIds.Add(vCell);
                    }
                }

                // Each row starts from a default record, and a field is set only when its header
                // exactly matches the localized resource text (or the literal "Pause"), so headers
                // in another language are ignored.
                foreach (var vRow in ws.Rows.Skip(1))
                {
                    try
                    {
                        var vNeueZeiterfassung = ZeiterfassungDal.CreateDefault();
                        string vVon = AusgabenUserControlResource.Von;
                        if (vSpaltenIds.IndexOf(vVon) != -1) vNeueZeiterfassung.Von = vRow.Cells[vSpaltenIds.IndexOf(vVon)].Value?.ToDateTime();
                        string vBis = AusgabenUserControlResource.Bis;
                        if (vSpaltenIds.IndexOf(vBis) != -1) vNeueZeiterfassung.Bis = vRow.Cells[vSpaltenIds.IndexOf(vBis)].Value?.ToDateTime();
                        string vBetreff = DokumentUserControlResource.Topic;
                        if (vSpaltenIds.IndexOf(vBetreff) != -1) vNeueZeiterfassung.Betreff = vRow.Cells[vSpaltenIds.IndexOf(vBetreff)].Value?.ToString();
                        string vLocation = DokumentUserControlResource.Place;
                        if (vSpaltenIds.IndexOf(vLocation) != -1) vNeueZeiterfassung.Ort_Location = vRow.Cells[vSpaltenIds.IndexOf(vLocation)].Value?.ToString();
                        string vBeschreibung = ProduktResource.Description;
                        if (vSpaltenIds.IndexOf(vBeschreibung) != -1) vNeueZeiterfassung.Beschreibung = vRow.Cells[vSpaltenIds.IndexOf(vBeschreibung)].Value?.ToString();
                        string vGanztägig = AppDataSettings.Localization.AppSettings.AllDay;
                        // AllDay becomes true only when the cell text parses as a boolean true; a
                        // blank or other text gives false.
                        if (vSpaltenIds.IndexOf(vGanztägig) != -1) vNeueZeiterfassung.AllDay = bool.TryParse(vRow.Cells[vSpaltenIds.IndexOf(vGanztägig)].Value?.ToString(), out var vAlways) && vAlways;
                        string vWiederholung = AppDataSettings.Localization.AppSettings.Recurring;
                        // The Recurring column maps to Type 1 when its text parses as true,
                        // otherwise 0.
                        if (vSpaltenIds.IndexOf(vWiederholung) != -1) vNeueZeiterfassung.Type = bool.TryParse(vRow.Cells[vSpaltenIds.IndexOf(vWiederholung)].Value?.ToString(), out bool vRecurring) && vRecurring ? 1 : 0;
                        string vPause = "Pause";
                        // The pause value goes to Zahl5, which the grid's Stunden expression
                        // subtracts as minutes.
                        if (vSpaltenIds.IndexOf(vPause) != -1) vNeueZeiterfassung.Zahl5 = vRow.Cells[vSpaltenIds.IndexOf(vPause)].Value?.ToDecimal();

                        // A row that throws while being read is skipped silently, and the
                        // remaining rows are still imported.
                        vNeueZeiterfassungen.Add(vNeueZeiterfassung);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Rows are stored only after the whole sheet has been read, one Create call per
                // entry.
                foreach (var vNeu in vNeueZeiterfassungen)
                {
                    var vOrgItem = ZeiterfassungDal.Create(vNeu);
                }
            }
            else
            {
                // A workbook without a worksheet ends in this exception, which BtnImportClick
                // catches and shows.
                throw new Exception(string.Format(ImportPagesResource.DieDatenquelle0KonnteNichtVerarbeitetWerden, pDialogFileName));
            }
        }

        #endregion

        #region Delete

        private async Task DeletePhysically(Zeiterfassung[] pSelectedItems)
        {
            // Null or empty input returns before any dialog is shown.
            if (pSelectedItems == null || pSelectedItems.Length == 0) return;

            var vMsg = CreateDeleteQuestionString(pSelectedItems);


            // Deletion, reload and clearing the grid selection happen only on Yes; the caller's
            // finally block resets the cursor.
            if (MessageBox.ShowQuestion(vMsg, AppDataSettings.Localization.AppSettings.DeleteCustomers) == MessageBoxResult.Yes)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Common.Dbg("Start DeletePhysical");
                ZeiterfassungDal.DeletePhysically(pSelectedItems);
                Common.Dbg("End DeletePhysical");

                await DataBindAsync();
                Common.Dbg("DataBindAsync");

                mainDataGrid.UnselectAll();
            }
        }

        private static string CreateDeleteQuestionString(Zeiterfassung[] pSelectedItems)
        {
            var vMsg = AppDataSettings.Localization.AppSettings.AreYouSure + Environment.NewLine + Environment.NewLine;
            // Lists at most ten subjects: with 25 entries it shows subjects 1–9, then "...", then
            // subject 25 and "Total: 25"; with ten or fewer, every subject is listed.
            if (pSelectedItems.Length > 10)
            {
                for (int i = 0; i < 9; i++)
                {
                    var vItem = pSelectedItems[i];
                    vMsg += vItem.Betreff + "\n";
                }

                vMsg += "...\n";
                vMsg += pSelectedItems[pSelectedItems.Length - 1].Betreff + "\n\n";
                vMsg += AppDataSettings.Localization.AppSettings.Total + ": " + pSelectedItems.Length;
            }
            else
            {
                foreach (var vItem in pSelectedItems)
                {
                    vMsg += vItem.Betreff + "\n";
                }
            }

            vMsg += Environment.NewLine + AppDataSettings.Localization.AppSettings.ToDelete;
            return vMsg;
        }

        #endregion Delete

        #region Methods

        private void MainDataGrid_OnSelectionChanged(object pSender, GridSelectionChangedEventArgs pE)
        {
            // Skipped while RestoreSelection is changing the selection, so its UnselectAll does
            // not erase the remembered IDs.
            if (_stopCapturingSelection) return;

            var vSelection = mainDataGrid.GetSelectedRowHandles();
            // Only visible rows are examined: visible selected IDs are added once, visible
            // unselected IDs are removed, and IDs of rows hidden by the filter stay, so their
            // selection returns when they reappear.
            for (int i = 0; i < mainDataGrid.VisibleRowCount; ++i)
            {
                var rowHandle = mainDataGrid.GetRowHandleByVisibleIndex(i);
                object keyFieldValue = mainDataGrid.GetCellValue(rowHandle, "ID");
                if (vSelection.Contains(rowHandle))
                {
                    if (!_selectedKeyFieldValues.Contains(keyFieldValue))
                    {
                        _selectedKeyFieldValues.Add(keyFieldValue);
                    }
                }
                else
                {
                    _selectedKeyFieldValues.Remove(keyFieldValue);
                }
            }
        }

        private void RestoreSelection()
        {
            // The flag blocks MainDataGrid_OnSelectionChanged during UnselectAll and the
            // SelectItem calls, then is cleared.
            _stopCapturingSelection = true;
            mainDataGrid.UnselectAll();

            foreach (object keyFieldValue in _selectedKeyFieldValues)
            {
                // IDs not found in the current rows, because they are filtered out or deleted, are
                // skipped but kept in the list.
                int rowHandle = mainDataGrid.FindRowByValue("ID", keyFieldValue);
                if (rowHandle != GridControl.InvalidRowHandle)
                {
                    mainDataGrid.SelectItem(rowHandle);
                }
            }

            _stopCapturingSelection = false;
        }

        /// <summary>
        /// Hilfsmethode zum Suchen nach SelteFen.DAL.Zeiterfassung basierend auf den Suchkriterien
        /// </summary>
        private void SearchZeiterfassungen()
        {
            // Stores the text for Filter, re-filters, and then reselects the remembered rows that
            // are still visible.
            _searchString = tbSuche.Text;
            RefreshView();
            RestoreSelection();
        }

        private async System.Threading.Tasks.Task DataBindAsync()
        {
            // Reloads only the time-entry cache; callers reselect by ID afterwards because object
            // references can change.
            await AppData.RefreshAsync(AppData.CacheToRefresh.ZeiterFassung);
        }

        private List<Zeiterfassung> GetSelectedItems()
        {
            // Falls back to the current item when the grid has no selected rows; returns an empty
            // list, never null, when there is neither.
            var vSelectedItems = mainDataGrid.SelectedItems.Cast<Zeiterfassung>().ToList();
            if (vSelectedItems.Count == 0)
            {
                var vCurrItem = GetCurrentItem();
                if (vCurrItem != null)
                {
                    return new List<Zeiterfassung> { vCurrItem };
                }
            }
            return vSelectedItems;
        }

        private void SetCurrentItem(int? pId)
        {
            if (pId != null)
            {
                // Searches only the filtered view, so an ID hidden by the filter or missing after
                // a reload leaves the current item unchanged.
                var vFoundItem = Zeiterfassungen.View.Cast<Zeiterfassung>().FirstOrDefault(pX => pX.ID == pId);

                if (vFoundItem != null)
                {
                    // Moving to null first means the view reports a change even when the found
                    // item was already current, so the bound editors update.
                    Zeiterfassungen.View.MoveCurrentTo(null);
                    Zeiterfassungen.View.MoveCurrentTo(vFoundItem);
                }
            }
        }

        private Zeiterfassung GetCurrentItem()
        {
            return Zeiterfassungen.View.CurrentItem as Zeiterfassung;
        }

        private void RefreshView()
        {
            // Reapplies Filter and the sort by Von to the whole collection.
            Zeiterfassungen.View.Refresh();
        }

        private async void ViewCurrentChanging(object pSender, CurrentChangingEventArgs pE)
        {
            try
            {
                // Runs before the current item moves. SaveAsync reads the current item and the
                // editors before its first await, so it saves the entry being left, not the one
                // being moved to.
                if (_isDirty)
                {
                    if (Helpers.GetQuestionSaveResult(false, true) == MessageBoxResult.Yes)
                    {
                        await SaveAsync();
                    }

                    // The flag is cleared whether the user saves or declines, so the question is
                    // asked only once per pending edit.
                    _isDirty = false;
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

        private async System.Threading.Tasks.Task SaveAsync(bool pSetCurrentItem = false)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Without a current item there is nothing to update, but the cache is still
                // reloaded.
                var vZeiterfassung = MapZeiterfassung();

                if (vZeiterfassung != null)
                {
                    await ZeiterfassungDal.UpdateAsync(vZeiterfassung);
                }

                // A failed write is shown and leaves _isDirty set; the cursor is reset in the
                // finally block.
                _isDirty = false;

                await DataBindAsync();

                if (pSetCurrentItem && vZeiterfassung != null)
                {
                    SetCurrentItem(vZeiterfassung.ID);
                }

                AppSettingsListBoxes.RefreshZeiterfassungen(true);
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

        public Zeiterfassung MapZeiterfassung(bool pNeedNew = false)
        {
            // By default the editor values are written into the current item itself, the same
            // object held in the cached list; with pNeedNew they go into a fresh default record.
            var vZeiterfassung = GetCurrentItem();

            if (pNeedNew)
            {
                vZeiterfassung = ZeiterfassungDal.CreateDefault();
            }

            if (vZeiterfassung == null) return null;

            // Text fields are passed through CleanUp, and the dates come from the two date
            // editors.
            vZeiterfassung.Betreff = cbBetreff.Text.CleanUp();
            vZeiterfassung.Von = tbDatumFrom.EditValue.ToDateTime();
            vZeiterfassung.Bis = tbDatumTo.EditValue.ToDateTime();
            vZeiterfassung.Beschreibung = cbBeschreibung.Text.CleanUp();
            vZeiterfassung.Ort_Location = cbLocation.Text.CleanUp();
            vZeiterfassung.AllDay = cbAllDay.IsChecked ?? false;

            // A pause of 0:45 is stored as 45 minutes, so 8:00–16:30 minus that pause gives the
            // grid (510 − 45) / 60 = 7.75 hours; a non-TimeSpan value leaves Zahl5 as it was.
            if (TePause.EditValue is TimeSpan)
            {
                var vTimeSpan = (TimeSpan)TePause.EditValue;
                vZeiterfassung.Zahl5 = vTimeSpan.TotalMinutes.ToDecimal();
            }


            return vZeiterfassung;
        }

        private void SchedulerControl1_OnInitNewAppointment(object pSender, AppointmentItemEventArgs pE)
        {
            // Every new appointment gets ID 0, and AppointmentsUpdated then looks up the entry
            // with that ID in the cached list.
            int vTempCandidate = 0;
            pE.Appointment.Id = vTempCandidate;
            _newItemId = vTempCandidate;
        }

        private async void SchedulerControl1_OnAppointmentsUpdated(object pSender, EventArgs pE)
        {
            try
            {
                // Handles at most one kind of change per event, checked in order: a new appointment,
                // then a removal, then a copy.
                if (_newItemId != null)
                {
                    #region Neuer Eintrag wurde angelegt NewItem

                    var vNeuerZeiterfassung = AppData.ZeiterFassungList.FirstOrDefault(pX => pX.ID == _newItemId);

                    if (vNeuerZeiterfassung != null)
                    {
                        // The new entry is stored through Update; the ID is cleared in both branches
                        // so a later update is not treated as new.
                        ZeiterfassungDal.Update(vNeuerZeiterfassung);
                        _newItemId = null;
                        await DataBindAsync();
                    }
                    else
                    {
                        _newItemId = null;
                    }

                    #endregion
                }
                else if (_isDelete)
                {
                    #region Eintrag wird gelöscht

                    // Deletes the appointments recorded in AppointmentRemoving, reloads, and then
                    // clears the flag and the stored items.
                    ZeiterfassungDal.DeletePhysically(_toDeleteItem);
                    await DataBindAsync();
                    _isDelete = false;
                    _toDeleteItem = null;

                    #endregion
                }
                #region Kopiert wird

                else if (_copyHappened)
                {
                    // A copied appointment is found by ID 0 and stored through Create; the flag is
                    // cleared whether or not one was found.
                    var vNeuerZeiterfassung = AppData.ZeiterFassungList.FirstOrDefault(pX => pX.ID == 0);

                    if (vNeuerZeiterfassung != null)
                    {
                        ZeiterfassungDal.Create(vNeuerZeiterfassung);
                        _copyHappened = false;
                        await DataBindAsync();
                    }
                    else
                    {
                        _copyHappened = false;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private async void SchedulerControl1_OnItemPropertyChanged(object pSender, ItemPropertyChangedEventArgs pE)
        {
            try
            {
                // Every appointment property change except ResourceIds is written through immediately,
                // and the cache is reloaded after each one.
                if (pE.ItemType == ItemType.AppointmentItem && pE.PropertyName != nameof(Zeiterfassung.ResourceIds))
                {
                    var vZeiterfassung = pE.Item.SourceObject as Zeiterfassung;

                    if (vZeiterfassung != null)
                    {
                        ZeiterfassungDal.Update(vZeiterfassung);
                        await DataBindAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void SchedulerControl1_OnCustomAllowAppointmentCopy(object sender, AppointmentItemOperationEventArgs e)
        {
            // Only records that a copy is under way; the handler leaves the event arguments
            // unchanged, so the scheduler's default decision stands.
            _copyHappened = true;
        }

        private void SchedulerControl1_OnAppointmentRemoving(object pSender, AppointmentRemovingEventArgs pE)
        {
            _isDelete = true;
            // Every appointment being removed is recorded for deletion.
            _toDeleteItem = pE.Appointments.Select(pX => pX.SourceObject).OfType<Zeiterfassung>().ToList();
        }
        #endregion
    }
}
