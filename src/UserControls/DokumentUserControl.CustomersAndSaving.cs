/*
 * Holds the document screen's code-behind for handling customers, saving, creating and deleting
 * documents, and copying an item line's input fields into a Position. Button handlers are thin
 * async void wrappers. They show the wait indicator, await a Task-returning worker such as
 * DoSaveAndReload, DoDelete, DoNew or KundeEdit, and report exceptions through Common before
 * hiding the indicator in finally. Workers write through the Dal classes and then rebind the grid
 * and product list, so the screen shows the stored state after a change. The customer, document
 * and product lists are shared field instances bound to list boxes, and the report data source
 * holds the customer assigned to the current document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraRichEdit;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using AppSettings = SelteFen.AppDataSettings.AppSettings;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace SelteFen.UserControls
{
    /// <summary>
    ///     Interaktionslogik für DokumentUserControl.xaml
    /// </summary>
    public partial class DokumentUserControl : UserControl, INotifyPropertyChanged
    {

        #region Properties

        /// <summary>
        /// Backed by the IsWaitIndicatorVisibleProperty dependency property, so XAML bindings see
        /// every change. ShowLoadingPanel sets it to true and HideLoadingPanel sets it to false.
        /// </summary>
        public bool IsWaitIndicatorVisible
        {
            get { return (bool)GetValue(IsWaitIndicatorVisibleProperty); }
            set { SetValue(IsWaitIndicatorVisibleProperty, value); }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification, so the constructor assigns it
        /// before InitializeComponent runs.
        /// </summary>
        public DelegateCommand<DokumentTyp> KopierenCommand { get; set; }

        #endregion

        #region Fields

        private bool _allowReportRefresh = true;

        /// <summary>
        /// A single instance is created per control and kept for the control's lifetime.
        /// </summary>
        private PositionCommandManager _positionCommandManager = new PositionCommandManager();

        /// <summary>
        /// The customer and product list instances below are set as the list boxes' DataContext in
        /// the constructor. If one of these fields were assigned a new list, the boxes would keep
        /// showing the old one.
        /// </summary>
        private SolmeRelList<Dokument> _dokumenteList = new SolmeRelList<Dokument>();
        private SolmeRelList<Kunde> _kundenList = new SolmeRelList<Kunde>();
        private SolmeRelList<Produkt> _produkteListe = new SolmeRelList<Produkt>();
        /// <summary>
        /// The export dialogs are built once per control and reused, so a file name or folder
        /// chosen in one export is still set on the dialog the next time. PDF is the first filter
        /// entry and all files the second.
        /// </summary>
        private readonly SaveFileDialog _saveFileDialog = new SaveFileDialog
        {
            Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
            Filter = $".PDF |*.pdf|{AppDataSettings.Localization.AppSettings.AlleDateien}|*.*"
        };

        private readonly FolderBrowserDialog _zugferdFolderBrowserDialog = new FolderBrowserDialog
        {
            Description = AppDataSettings.Localization.AppSettings.PleaseSelectTheFolder 
        };
        /// <summary>
        /// The filter order makes FilterIndex 1 the PDF variant and FilterIndex 2 the XML variant.
        /// </summary>
        private readonly SaveFileDialog _zugferdFileDialog = new SaveFileDialog
        {
            Title = AppDataSettings.Localization.AppSettings.PleaseSelectAName,
            Filter = "ZUGFeRD (PDF)|*.pdf|ZUGFeRD (XML)|*.xml|*.*|*.*"
        };

        private readonly FolderBrowserDialog _EbInterfaceFolderBrowserDialog = new FolderBrowserDialog
        {
            Description = AppDataSettings.Localization.AppSettings.PleaseSelectTheFolder 
        };
        /// <summary>
        /// Offers one XML entry followed by a catch-all entry.
        /// </summary>
        private readonly SaveFileDialog _ebInterfaceFileDialog = new SaveFileDialog
        {
            Title = AppDataSettings.Localization.AppSettings.PleaseSelectAName,
            Filter = "ebInteface 5.0 (XML)|*.xml|*.*|*.*"
        };

        /// <summary>
        /// Holds the customer assigned to the current document. OverwriteKunde sets it and reads
        /// CurrentKunde back from it.
        /// </summary>
        private readonly Reports.DataSources.ReportDokumentDataSource _reportDataSource = new Reports.DataSources.ReportDokumentDataSource();
        private bool _previewDokument = true;

        private bool _needSearchProdukteInContext = true;
        private readonly HashSet<int> _selectedKeyFieldValues = new HashSet<int>();

        #endregion

        /// <summary>
        /// The command is assigned first so that it already has a value when the XAML created by
        /// InitializeComponent binds to it. The list boxes can only be reached after
        /// InitializeComponent has created them.
        /// </summary>
        public DokumentUserControl()
        {
            KopierenCommand = 
                new DelegateCommand<DokumentTyp>(OnKopierenCommandExecute);

            InitializeComponent();

            KundeListBox.DataContext = _kundenList;

            ProduktLB.DataContext = _produkteListe;

            Loaded += DokumentUserControl_Loaded;

            Unloaded += DokumentUserControl_Unloaded;

            AddHandler(AddAdressVonKunde, new RoutedEventHandler(DokumentUserControl_AddAdressVonKunde));
        }

        #region load und unload

        /// <summary>
        /// Each focus flag applies once: it is cleared after use, so only the next load acts on it.
        /// If several flags are set, all three Focus calls run in order, and the last one (product
        /// search) keeps the focus.
        /// </summary>
        private void DokumentUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (SetKundeSearchFocus)
            {
                Keyboard.Focus(tbKundeSearch);
                SetKundeSearchFocus = false;
            }

            if (SetSearchFieldFocus)
            {
                Keyboard.Focus(tbSearch);
                SetSearchFieldFocus = false;
            }

            if (SetProduktFieldFocus)
            {
                Keyboard.Focus(tbProduktSearch);
                SetProduktFieldFocus = false;
            }
        }

        /// <summary>
        /// Runs as async void. The recycle bin is closed first, and the date filter values are only
        /// stored once that await has finished.
        /// </summary>
        private async void DokumentUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (IsRecycleBinActive)
            {
                await CloseRecycleBinClick();
            }
            SaveSelectedDatumValues();
        }

        /// <summary>
        /// The "as DateTime?" casts store null when an editor holds no DateTime, so an empty field
        /// is remembered as empty.
        /// </summary>
        private void SaveSelectedDatumValues()
        {
            cbDatumFilterLastSelectedIndex = cbDatumFilter.SelectedIndex;
            tbDatumVonLastSelectedValue = tbDatumVon.EditValue as DateTime?;
            tbDatumBisLastSelectedValue = tbDatumBis.EditValue as DateTime?;
        }

        /// <summary>
        /// Restores the remembered date filter only when the ResetDateFilter setting is on.
        /// Otherwise the current filter stays as it is.
        /// </summary>
        private void ResetSelectedDates()
        {
            if (AppSettings.ResetDateFilter)
            {
                SetDatum(tbDatumVonLastSelectedValue, tbDatumBisLastSelectedValue, cbDatumFilterLastSelectedIndex);
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string pInfo)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pInfo));
        }

        #region Events

        /// <summary>
        /// Wraps the routed event LoadControl, so callers can subscribe with ordinary += and -=.
        /// The ShowEventsArgs raised below reach these handlers.
        /// </summary>
        public event ShowEventHandler ShowControl
        {
            add { AddHandler(LoadControl, value); }
            remove { RemoveHandler(LoadControl, value); }
        }

        /// <summary>
        /// Creates a customer with the next number from the database and opens the edit dialog. If
        /// the user cancels, nothing else happens. After a save, the customer cache is reread and
        /// rebound, and the new customer is selected, assigned to the current document and shown.
        /// Only then is the number method called again with true. HideLoadingPanel in finally also
        /// runs when the panel was never shown, which only clears the cursor and the indicator.
        /// </summary>
        private async void BtnKundeNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vNew = KundeDal.CreateDefault(KundeDal.GetLatestKundeNumberAndIncreaseInDb());

                MapKunde(vNew);

                var vKundeEditWindow = new KundeEditWindow
                {
                    Owner = Window.GetWindow(this)
                };

                vKundeEditWindow.SetDataContext(vNew);
                vKundeEditWindow.ShowDialog();

                if (vKundeEditWindow.IsSaved)
                {
                    ShowLoadingPanel();

                    GetCurrentItem();

                    var vInsideKunde = vKundeEditWindow.DataContext as Kunde;

                    await AppData.ReadChangedKundeAsync(null, true);
                    DataBindKunde();

                    SetSelectedKunde(vInsideKunde?.ID);
                    await OverwriteKunde(vInsideKunde);

                    await MapKundeToControl();

                    KundeDal.GetLatestKundeNumberAndIncreaseInDb(true);
                }
                
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        private async void BtnKundeEditClick(object pSender, RoutedEventArgs pE)
        {
            await KundeEdit();
        }

        /// <summary>
        /// The customer is reloaded by ID rather than taken from the list item, so the dialog edits
        /// the latest stored state. After a save, RoutedActionChanged chooses between raising
        /// AddAdressVonKunde with the customer and asking the host to load the customer control. On
        /// an exception the error is logged but not shown to the user, and the customer control is
        /// still requested, so the host navigates either way.
        /// </summary>
        private async Task KundeEdit()
        {
            try
            {
                if (KundeListBox.SelectedItem is Kunde vCurrent)
                {
                    // Suche den aktuellsten Kunden
                    var vCurrentKunde = await KundeDal.GetItemAsync(vCurrent.ID);

                    vCurrentKunde.NeedSchemaTest = false;

                    var vKundeEditWindow = new KundeEditWindow
                                                {
                                                    Owner = Window.GetWindow(this)
                                                };


                    vKundeEditWindow.SetDataContext(vCurrentKunde);

                    vKundeEditWindow.ShowDialog();

                    if (vKundeEditWindow.IsSaved)
                    {

                        await AppData.ReadChangedKundeAsync(null, true);

                        DataBindKunde();

                        await OverwriteKunde(vCurrentKunde);

                        this.RaiseEvent(vKundeEditWindow.RoutedActionChanged
                            ? new AddAdressEventArgs { Value = vCurrentKunde, RoutedEvent = AddAdressVonKunde }
                            : new ShowEventsArgs
                            {
                                ControlType = ControlType.KundeControl,
                                CallingControl = Helpers.GetUserControlName(_currentDokumentTyp),
                                Action = ControlAction.ActionNothingSave,
                                RoutedEvent = LoadControl
                            });
                    }
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);

                this.RaiseEvent(new ShowEventsArgs
                {
                    ControlType = ControlType.KundeControl,
                    CallingControl = Helpers.GetUserControlName(_currentDokumentTyp),
                    Action = ControlAction.ActionNothingSave,
                    RoutedEvent = LoadControl
                });
            }
        }

        /// <summary>
        /// Takes the customer edited through "Kunde bearbeiten" into the current document as the
        /// customer step does for a chosen customer: selected in the list, CheckOverwriteKunde asks
        /// before another customer's data replaces the document's, MapKundeToControl fills the
        /// editors bound to the document.
        /// </summary>
        private async void DokumentUserControl_AddAdressVonKunde(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vKunde = ((AddAdressEventArgs)pE).Value;
                KundeListBox.SelectedItem = vKunde;
                if (CheckOverwriteKunde(vKunde))
                {
                    await MapKundeToControl();
                    SetKundenlisteDirty(true);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
            }
        }

        /// <summary>
        /// AskSaveIfDirty runs before navigation, so pending document changes are dealt with before
        /// the customer control opens. OpenId is set only when a customer is selected; otherwise
        /// the control opens without a target.
        /// </summary>
        private async void BtnKundeOpenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await AskSaveIfDirty();

                var vValue = KundeListBox.SelectedItem as Kunde;
                var vArgs = new ShowEventsArgs
                {
                    ControlType = ControlType.KundeControl,
                    CallingControl = Helpers.GetUserControlName(_currentDokumentTyp),
                    Action = ControlAction.ActionOpen,
                    RoutedEvent = LoadControl
                };
                if (vValue != null)
                {
                    vArgs.OpenId = vValue.ID;
                }
                RaiseEvent(vArgs);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
            }
            finally
            {
                SetMouseNull();
            }
        }

        private async void BtnKundeUebernahmeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();
                await TakeKunde();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// CheckOverwriteKunde decides whether the selected customer may replace the current one.
        /// The wait cursor set here is cleared by the caller's HideLoadingPanel in finally.
        /// </summary>
        private async Task TakeKunde()
        {
            var vKunde = GetCurrentKunde();
            if (CheckOverwriteKunde(vKunde))
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await OverwriteKunde(vKunde);
            }
        }

        /// <summary>
        /// The customer goes to the report data source only when a document is current and has no
        /// KundeID yet. In every other case SetKundeAsync receives null. The controls and the
        /// current-customer property are updated only if the data source reports a customer
        /// afterwards. The customer list is marked dirty and the automatic-assignment hint is
        /// hidden.
        /// </summary>
        private async Task OverwriteKunde(Kunde vCurrentKunde)
        {
            GetCurrentItem();
            if (vCurrentKunde != null)
            {
                var vValue = ((CurrentItem != null) && !CurrentItem.KundeID.HasValue) ? _reportDataSource.SetKundeAsync(vCurrentKunde) : _reportDataSource.SetKundeAsync(null);

                await vValue;

                if (_reportDataSource.CurrentKunde != null)
                {
                    await MapKundeToControl();
                    SetKundenlisteDirty(true);
                    tbKundeAutomatischDazugeholt.Visibility = Visibility.Collapsed;
                    CurrentDokumentAktuellerKunde = _reportDataSource.CurrentKunde;
                }
            }
        }

        /// <summary>
        /// Acts only when a document is current and has no customer yet. A document that already
        /// has one is left unchanged, without any message. If no customer is selected in the list,
        /// the method returns before saving; finally still hides the panel. Otherwise the
        /// customer's ID is written to the document and the document is saved and reloaded.
        /// </summary>
        private async void BtnKundeZuordnungAddClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                var vCurrent = GetCurrentItem();
                if (vCurrent == null)
                {
                    return;
                }

                if (!vCurrent.KundeID.HasValue)
                {
                    ShowLoadingPanel();

                    if (!(KundeListBox.SelectedItem is Kunde vKunde))
                    {
                        return;
                    }

                    vCurrent.KundeID = vKunde.ID;

                    await DoSaveAndReload();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        private async void BtnSaveClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();
                await DoSaveAndReload();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Saves the document first, then rebinds the document list, then rebinds the product list
        /// with the product selected at that moment. Position saving is off unless pNeedPosSave is
        /// passed as true.
        /// </summary>
        private async Task DoSaveAndReload(bool pNeedPosSave = false)
        {
            await DoSave(InsiderSource.Save, pNeedPosSave);
            await DataBindAsync();
            await DataBindProdukt(ProduktLB.SelectedItem as Produkt);
        }

        private async void BtnDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                ShowLoadingPanel();
                await DoDelete();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                HideLoadingPanel();
            }
        }

        /// <summary>
        /// Locked documents (IstGesperrt) are dropped without notice. If none are left, no question
        /// is shown. The answer must be Yes, otherwise nothing is deleted. The stock checkbox
        /// starts from AppSettings.ChangeStock, and its state is saved to the settings before
        /// DeleteAsync runs. After deleting, the list and products are rebound and the grid
        /// selection is cleared.
        /// </summary>
        private async Task DoDelete(bool pNeedJustCurrentItem = false)
        {
            var items = GetSelectedItems(pNeedJustCurrentItem).ToArray();
            items = items.Where(x => !x.IstGesperrt).ToArray();

            if (!items.Any())
            {
                return;
            }

            var message = CreateDeleteQuestionString(items);

            var vMessageBox = new Windows.MessageBox(Window.GetWindow(this), message, DokumentUserControlResource.DeleteDokuments, "", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

            if (vMessageBox.ShowQuestionWithCheckBox(DokumentUserControlResource.LagerVerändern, AppSettings.ChangeStock, true, _currentDokumentTyp) != MessageBoxResult.Yes)
            {
                return;
            }

            if (vMessageBox.CbxIsChecked != null)
            {
                AppSettings.ChangeStock = vMessageBox.CbxIsChecked.Value;
                AppSettings.Save();
            }
            Common.Dbg("BtnDeleteClick Start");
            Mouse.OverrideCursor = Cursors.Wait;
            await DokumentDal.DeleteAsync(items);

            await DataBindAsync(true);
            var vSelectedProdukt = ProduktLB.SelectedItem as Produkt;
            await DataBindProdukt(vSelectedProdukt);

            mainDataGrid.UnselectAll();
            Common.Dbg("BtnDeleteClick End");
        }
        
        private async void BtnNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DoNew();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Both "new" buttons stay disabled until finally, so a second click cannot create another
        /// document while this one is being created. Exceptions are passed on to BtnNewClick, which
        /// shows them.
        /// </summary>
        private async Task DoNew()
        {
            try
            {
                BtnNewDok.IsEnabled = false;
                BtnNewDok2.IsEnabled = false;

                ShowLoadingPanel();

                ClearPositionControls();

                // The document is created in the database with the current type, and its ID is
                // passed on so the rebind can select it.
                var vDokument = await DokumentDal.CreatePhysicalAsync(_currentDokumentTyp);

                // Whether the panel group shows tab index 2 is passed as the first DataBindAsync
                // argument. After binding, SetPanel(2) switches to that panel in every case.
                var isAuftrag = panelsDocumentGroup.SelectedTabIndex == 2;

                await DataBindAsync(isAuftrag, vDokument.ID);

                SetPanel(2);
            }
            finally
            {
                HideLoadingPanel();
                BtnNewDok.IsEnabled = true;
                BtnNewDok2.IsEnabled = true;
            }

        }

        /// <summary>
        /// Löschen 200
        /// </summary>
        private void RefreshItems(List<Dokument> pDoks)
        {
            Common.Dbg("RefreshItems 1");
            // The grid and view handlers are detached while the list changes, so removing or
            // renewing items does not fire selection and current-item logic once per item. They
            // are attached again afterwards in the same order.
            mainDataGrid.SelectionChanged -= MainDataGrid_OnSelectionChanged;

            _view.CurrentChanging -= ViewCurrentChanging;

            _view.CurrentChanged -= ViewCurrentChanged;

            ReNewOrDeleteItems(pDoks);

            _view.CurrentChanging += ViewCurrentChanging;

            _view.CurrentChanged += ViewCurrentChanged;

            mainDataGrid.SelectionChanged += MainDataGrid_OnSelectionChanged;
            Common.Dbg("RefreshItems 2");
        }

        /// <summary>
        /// Löschen 200
        /// </summary>
        private void ReNewOrDeleteItems(List<Dokument> changedItems)
        {
            // Only changed documents of the current document type are considered, and a null list
            // changes nothing. Example: if the current type is invoices and the incoming list
            // holds two invoices with status 200 and 100 and one offer, the first invoice is
            // removed, the second is renewed, and the offer is ignored.
            Common.Dbg("ReNewOrDeleteItems 1");
            var deleteDoks = new List<Dokument>();
            var otherDoks = new List<Dokument>();


            if (changedItems != null)
            {
                var changedTypItems = changedItems.Where(x => x.Typ == (int)_currentDokumentTyp).ToList();
                if (changedTypItems != null)
                {
                    foreach (var dok in changedTypItems)
                    {
                        if (dok.Status == (int)DokumentStatus.Deleted)
                        {
                            deleteDoks.Add(dok);
                        }
                        else
                        {
                            otherDoks.Add(dok);
                        }
                    }
                }
            }

            if (deleteDoks.Any())
            {
                Common.Dbg("ReNewOrDeleteItems Delete 1");
                _dokumenteList.RemoveItems(deleteDoks, true);
                Common.Dbg("ReNewOrDeleteItems Delete 2");
            }

            if (otherDoks.Any())
            {
                _dokumenteList.ReNewItems(otherDoks, true);
            }
            
            Common.Dbg("ReNewOrDeleteItems 2");
        }

        #endregion

        #region Control Driven

        #region Updater

        /// <summary>
        /// The wait cursor and the indicator are always set together, and HideLoadingPanel undoes
        /// both.
        /// </summary>
        private void ShowLoadingPanel()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            IsWaitIndicatorVisible = true;
        }

        private void HideLoadingPanel()
        {
            IsWaitIndicatorVisible = false;
            SetMouseNull();
        }

        #endregion

        #endregion

        #region Helpers

        /// <summary>
        /// Copies every position input into pPosition. The product ID comes from
        /// _tmpPositionProduktId rather than from a control. Combo fields take DisplayText, so text
        /// the user typed is stored even when no list item matches it.
        /// </summary>
        private void MapPositionFromControls(Position pPosition, bool pCopyLicenseKey = false, Position pCurrentPos = null)
        {
            pPosition.ProduktID = _tmpPositionProduktId;
            pPosition.Feld1 = cbFeldPos1.DisplayText;
            pPosition.Feld2 = cbFeldPos2.DisplayText;
            pPosition.Feld3 = cbFeldPos3.DisplayText;
            pPosition.Feld4 = cbFeldPos4.DisplayText;
            pPosition.Feld5 = cbFeldPos5.DisplayText;
            pPosition.Feld6 = cbFeldPos6.DisplayText;
            pPosition.Feld7 = cbFeldPos7.DisplayText;
            pPosition.Feld8 = cbFeldPos8.DisplayText;
            pPosition.Feld9 = cbFeldPos9.DisplayText;
            pPosition.Feld10 = cbFeldPos10.DisplayText;

            pPosition.Feld11 = cbFeldPos11.DisplayText;
            pPosition.Feld12 = cbFeldPos12.DisplayText;
            pPosition.Feld13 = cbFeldPos13.DisplayText;
            pPosition.Feld14 = cbFeldPos14.DisplayText;
            pPosition.Feld15 = cbFeldPos15.DisplayText;
            pPosition.Feld16 = cbFeldPos16.DisplayText;
            pPosition.Feld17 = cbFeldPos17.DisplayText;
            pPosition.Feld18 = cbFeldPos18.DisplayText;
            pPosition.Feld19 = cbFeldPos19.DisplayText;
            pPosition.Feld20 = cbFeldPos20.DisplayText;

            pPosition.Zahl1 = tbZahlPos1.EditValue.ToDecimal();
            pPosition.Zahl2 = tbZahlPos2.EditValue.ToDecimal();
            pPosition.Zahl3 = tbZahlPos3.EditValue.ToDecimal();
            pPosition.Zahl4 = tbZahlPos4.EditValue.ToDecimal();
            pPosition.Zahl5 = tbZahlPos5.EditValue.ToDecimal();
            pPosition.Zahl6 = tbZahlPos6.EditValue.ToDecimal();
            pPosition.Zahl7 = tbZahlPos7.EditValue.ToDecimal();
            pPosition.Zahl8 = tbZahlPos8.EditValue.ToDecimal();
            pPosition.Zahl9 = tbZahlPos9.EditValue.ToDecimal();
            pPosition.Zahl10 = tbZahlPos10.EditValue.ToDecimal();

            pPosition.Datum1 = tbPosDatum1.EditValue.ToDateTime();
            pPosition.Datum2 = tbPosDatum2.EditValue.ToDateTime();
            pPosition.Datum3 = tbPosDatum3.EditValue.ToDateTime();
            pPosition.Datum4 = tbPosDatum4.EditValue.ToDateTime();
            pPosition.Datum5 = tbPosDatum5.EditValue.ToDateTime();
            pPosition.Datum6 = tbPosDatum6.EditValue.ToDateTime();

            pPosition.Kategorie = tbHauptgruppe.Text;
            pPosition.Name = tbPositionName.Text;
            pPosition.Menge = tbMenge.EditValue.ToDecimal();
            pPosition.Einheit = tbEinheit.Text;
            pPosition.Aufmass = tbAufmasz.Text;
            pPosition.Beschreibung = rtfProdukt.Text;
            pPosition.Rabattprozent = tbRabatt.EditValue.ToDecimal();
            // The alternative flag keeps null when the checkbox is undecided, whereas the wage
            // flag turns null into false.
            pPosition.IstAlternativ = ckAlternativ.IsChecked;
            pPosition.IstLohn = ckIstLohn.IsChecked ?? false;
            pPosition.Einkaufspreis = tbEinkaufspreis.EditValue.ToDecimal();
            pPosition.GlobalID = tbPosGlobalID.Text;
            pPosition.GlobalIDSchema = cbPosGlobalIDSchema.EditValue?.ToString();

            // When the product in memory has a price unit, the purchase price typed into the field
            // is replaced by the result of Helpers.Divide on the product's purchase price and
            // price unit.
            if (pPosition.ProduktMem != null)
            {
                if (pPosition.ProduktMem.Preiseinheit.HasValue)
                {
                    pPosition.Einkaufspreis =
                        Helpers.Divide(pPosition.ProduktMem.Einkaufspreis, pPosition.ProduktMem.Preiseinheit.Value, pPosition.ProduktMem.Einkaufspreis);
                }
            }

            // The sign is removed, so an entry of -10 or 10 is stored as 10, and an empty discount
            // stays null.
            if (pPosition.Rabattprozent.HasValue)
            {
                // Ist immer negativ.
                pPosition.Rabattprozent = Math.Abs(pPosition.Rabattprozent.Value);
            }


            // With VAT billing on, the rate is 0 under the no-VAT toggle; otherwise it comes from
            // the selected Ust and falls back to StandardUst when nothing is selected. With VAT
            // billing off, the rate is always 0.
            if (AppSettings.VerrechneUst)
            {
                var vUst = cbUst.SelectedItem as Ust;

                pPosition.Ustprozent = tbKeineUSt.IsChecked == true ? 0 : (vUst != null ? vUst.Prozent : AppSettings.StandardUst);
            }
            else
            {
                pPosition.Ustprozent = 0;
            }

            // The link to the rich-text record is taken from the existing position, so editing
            // keeps the stored description text.
            if (pCurrentPos != null)
            {
                pPosition.RtfTextID = pCurrentPos?.RtfTextID;
            }

            // These calls come after all fields are set, so they work on the final quantity,
            // normalized discount, purchase price and tax rate.
            CalcBruttoOrNetto(pPosition);
            pPosition.RenewPreise();

            // The license key is copied only on request. Otherwise whatever LicenseKey pPosition
            // already had is kept.
            if (pCopyLicenseKey)
            {
                pPosition.LicenseKey = teLicenseKey.Text;
            }
        }
        
        #endregion

    }
}
