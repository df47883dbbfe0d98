/*
 * Backs a WPF screen with three list views: expenses (_ausgabenList behind a custom-sorted view
 * that serves as the control's DataContext), all bookings (shown in mainDataGridEinnahmeAusgaben)
 * and the fixed-asset register (the DataContext of anlagenPanel). The constructor only builds the
 * views; Init must then run to fill the VAT and report combos, restore the layout and set the
 * defaults. DataBind reloads the expense list from the refreshed cache and reads
 * IsRecycleBinActive to decide what GetBuchungen returns. Whenever the selected asset changes,
 * CalcAnlagen recomputes its depreciation fields, and unloading closes any open recycle bin.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.PivotGrid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraRichEdit.API.Native;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using Microsoft.Win32;

#pragma warning disable 1591

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for AusgabenUserControl.xaml
    /// </summary>
    public partial class AusgabenUserControl : UserControl
    {
        public const string AusgabenBuchPageSettingsK = "AusgabenBuchPageSettingsK.xml";
        public const string AusgabenEinnahmenSettingsK = "AusgabenEinnahmenSettingsK.xml";

        private const string Sollhaben = "SollHaben";

        /// <summary>
        /// Read again on every access, so it always follows the report currently chosen in
        /// cbReportName.
        /// </summary>
        private string CurrentReportFullName => AppSettings.FilterAusgaben + CurrentReportName + ".repx";
        private string CurrentReportName => cbReportName.SelectedItem.ToNullString();

        /// <summary>
        /// These lists are refilled through Load rather than reassigned, so the collection views
        /// built over them in the constructor keep working.
        /// </summary>
        private SolmeRelList<Buchung> _ausgabenList = new SolmeRelList<Buchung>();
        private SolmeRelList<Buchung> _buchungenList = new SolmeRelList<Buchung>();
        private SolmeRelList<Buchung> _buchungenComputedList = new SolmeRelList<Buchung>();
        private SolmeRelList<Anlagenbuchhaltung> _anlagenbuchhaltungList = new SolmeRelList<Anlagenbuchhaltung>();

        private ListCollectionView _viewAusgabenList;
        private ListCollectionView _viewBuchungenList;
        private ListCollectionView _viewAnlagenList;
        private static PrintableControlLink _printableControlLink;
        private int _panelsCounter;
        private bool _isReverse = true;

        private readonly OpenFileDialog _openFileDialogAddBeleg = new OpenFileDialog()
        {
            Title = AusgabenUserControlResource.BitteWählenSieDenBeleg,
            // ReSharper disable once LocalizableElement
            Filter = $"{AppDataSettings.Localization.AppSettings.AlleDateien}|*.*"
        };

        private readonly SaveFileDialog _saveFileDialog = new SaveFileDialog()
        {
            Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportFile,
            // ReSharper disable once LocalizableElement
            Filter = $"CSV|*.csv|{AppDataSettings.Localization.AppSettings.AlleDateien}|*.*"
        };

        private readonly OpenFileDialog _openFileDialog = new OpenFileDialog()
        {
            Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheImportFile,
              // ReSharper disable once LocalizableElement
            Filter = $"CSV|*.csv|{AppDataSettings.Localization.AppSettings.AlleDateien}|*.*"
        };

        /// <summary>
        /// Multiselect allows several invoice files to be chosen at once.
        /// </summary>
        private readonly OpenFileDialog _openFileDialog4Pdf = new OpenFileDialog()
        {
            Title = AusgabenUserControlResource.BitteWählenSieRechnung,
            // ReSharper disable once LocalizableElement
            Filter = $"{AppDataSettings.Localization.AppSettings.AlleDateien}|*.*",
            Multiselect = true
        };

        /// <summary>
        /// True when either the booking or the asset recycle panel is visible; DataBind passes this
        /// to GetBuchungen, so which entries get loaded depends on the panels' visibility.
        /// </summary>
        public bool IsRecycleBinActive => RecyclePanelBuchung.Visibility == Visibility.Visible || RecyclePanelAnlagen.Visibility == Visibility.Visible;

        public AusgabenUserControl()
        {
            InitializeComponent();

            Unloaded += AusgabenUserControl_Unloaded;
            // BuchungSorter sets the order of the expense view, independent of the list's own
            // order.
            _viewAusgabenList = new ListCollectionView(_ausgabenList)
            {
                CustomSort = new BuchungSorter()
            };

            _viewBuchungenList = new ListCollectionView(_buchungenList);
            mainDataGridEinnahmeAusgaben.ItemsSource = _viewBuchungenList;

            _viewAnlagenList = new ListCollectionView(_anlagenbuchhaltungList);
            // Each change of the selected asset recalculates the derived depreciation fields.
            _viewAnlagenList.CurrentChanged += AnlagenViewCurrentChanged;
            
            anlagenPanel.DataContext = _viewAnlagenList;

            DataContext = _viewAusgabenList;
            // Sets up the date filter combo and its from/to pickers, with
            // DatumVonBis_EditValueChanged attached as their change handler.
            Helpers.ComputeDateValues(cbDatumBuchungFilter, cbDatumVonBuchung, cbDatumBisBuchung,
                DatumVonBis_EditValueChanged);
        }
        #region AnlagenBuch
        #region Calc

        /// <summary>
        ///  CalcAnlagen
        /// </summary>
        private void AnlagenViewCurrentChanged(object pSender, EventArgs pE)
        {
            CalcAnlagen();
        }

        private void CalcAnlagen()
        {
            // Cleared first so that no values from the previously selected asset remain when the
            // inputs below are incomplete.
            tbAfASatz.Clear();
            tbRestjahre.Clear();
            tbJahresAfA.Clear();
            tbBuchwert.Clear();
            decimal? lAnschaffungswert = tbAnschaffungswert.EditValue.ToDecimal();
            decimal? lNutzungsdauer = tbNutzungsdauerJahr.EditValue.ToDecimal();
            DateTime lAbgangsDatum = tbAbgang.DateTime;
            DateTime lInbetriebnahme = tbInbetriebnahme.DateTime;
            // Needs a cost and a positive useful life, which also rules out division by zero
            // below.
            if (lAnschaffungswert != null && lNutzungsdauer != null && lNutzungsdauer > 0)
            {
                // Both dates must be set; a default DateTime counts as empty and leaves the fields
                // blank.
                if (lAbgangsDatum != default &&
                    lInbetriebnahme != default)
                {
                    // 100 / N / 100 equals 1 / N, rounded to four places; a useful life of 3 gives
                    // 0.3333.
                    tbAfASatz.EditValue = Math.Round(100 / lNutzungsdauer.Value / 100, 4);

                    // Remaining years are the useful life minus the calendar years between the
                    // commissioning date's year and the current year; 5 years with commissioning two years
                    // back gives 3.
                    decimal lRestjahre = Math.Round(lNutzungsdauer.Value - (decimal)(DateTime.Now.Year - lInbetriebnahme.Year), 2);
                    tbRestjahre.EditValue = lRestjahre;

                    // Straight-line yearly depreciation rounded to two places: a cost of 1000 over
                    // 3 years gives 333.33.
                    decimal lJahresAfA = (lAnschaffungswert / lNutzungsdauer).GetRounded2();
                    tbJahresAfA.EditValue = lJahresAfA;

                    // Book value is the cost minus the years already used times the yearly amount:
                    // cost 1000, life 5, 3 remaining gives 1000 − 2 × 200 = 600.
                    tbBuchwert.EditValue = lAnschaffungswert - ((lNutzungsdauer.Value - lRestjahre) * (lJahresAfA));
                }
            }
        }

        #endregion
        #endregion
        #region Loaded Unloaded Active
        private void AusgabenUserControl_Unloaded(object pSender, RoutedEventArgs pE)
        {
            // If either bin is open when the control unloads, both close handlers run, with null
            // sender and args.
            if (IsRecycleBinActive)
            {
                BtnCloseRecycleBinClick(null, null);
                BtnCloseAnlagenBuchRecycleBinClick(null, null);
            }
        }

        // Provide CLR accessors for the event
        // ReSharper disable once UnusedMember.Global
        public event ShowEventHandler ShowControl
        {
            // Maps the CLR event onto the routed event LoadControl, so handlers can also be
            // attached further up the element tree.
            add => AddHandler(LoadControl, value);
            remove => RemoveHandler(LoadControl, value);
        }

        private void AusgabenUserControl_OnLoaded(object pSender, RoutedEventArgs pE)
        {
        }

        public void Init(ShowEventsArgs pShowEventsArgs)
        {
            // Removing a handler that is not attached has no effect, so this line is harmless on a
            // first call.
            cbBuchungTyp.SelectedIndexChanged -= CbBuchungTyp_OnSelectedIndexChanged;

            //setting standard datepicker values
            tbDatum.EditValue = DateTime.Now.Date;
            // ReSharper disable once RedundantDelegateCreation
            _viewBuchungenList.CurrentChanged += ViewBuchungenOnCurrentChanged;

            cbUst.ItemsSource = AppSettings.UstListe;
            cbUst.SelectedIndex = AppSettings.StandardUstIndex;

            InitReportCb();
            RestoreLayout();
            Common.Dbg("RestoreLayout ");
            // Opens the second tab of the document group.
            panelsDocumentGroup.SelectedTabIndex = 1;

            reportsVorschau.RefreshEmail();

            // These run at Loaded priority, after DataBindComboBoxes below has finished, so the
            // focus, booking-type and VAT defaults are set once the visual tree is ready.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => Keyboard.Focus(cbKonto)));
            // ReSharper disable once RedundantDelegateCreation
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => cbBuchungTyp.SelectedIndex = 0));
            
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                new Action(() => cbUst.SelectedIndex = AppSettings.StandardUstIndex));
            DataBindComboBoxes(cbBuchungTyp.Text);
        }

        private void ViewBuchungenOnCurrentChanged(object pSender, EventArgs pEventArgs)
        {
        }

        /// <summary>
        /// Optionally refreshes the booking and document caches, reloads the expense list, selects
        /// pItemToSet and rebuilds the autocomplete sources for text and receipt.
        /// </summary>
        private async Task DataBind(Buchung pItemToSet = null, bool pNeedRefresh = true)
        {
            if (pNeedRefresh)
                // hardcoded no buchungscomputed
                await AppData.RefreshAsync(AppData.CacheToRefresh.Buchung, AppData.CacheToRefresh.Dokument);
            // Loads the list that matches the current recycle-bin state.
            _ausgabenList.Load(GetBuchungen(IsRecycleBinActive));

            SetCurrentItem(pItemToSet);

            // Distinct and sorted, so each text or receipt value appears only once in the
            // suggestion lists.
            cbText.ItemsSource = _ausgabenList.Select(pX => pX.Text).Distinct().OrderBy(pX => pX);
            cbBeleg.ItemsSource = _ausgabenList.Select(pX => pX.Beleg).Distinct().OrderBy(pX => pX);

            // With no item to select (null), the filters go back to their defaults: booking type
            // set to all, VAT set to the standard rate.
            if (pItemToSet == default(Buchung))
            {
                cbBuchungTyp.EditValue = AusgabenUserControlResource.Alle;
                cbUst.SelectedIndex = AppSettings.StandardUstIndex;
            }
        }
        
        #endregion
    }
}
