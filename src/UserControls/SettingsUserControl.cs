/*
 * Drives the settings screen. Init builds the preview report for the current document type, binds
 * the text pickers, fonts and database version, attaches the module checkbox handlers and then
 * clears the dirty flag. Each text section (Kopf, Haupt, Extra, Schluss) has handlers that call
 * the shared NewText, DeleteText or SaveText and then rebuild the preview through
 * RefreshReportWithTexts, which passes the editors' current RTF into RefreshReport. RefreshReport
 * builds a generated sample Dokument, computes its totals, loads the template and hands it to the
 * Vorschau control. Document texts and dunning texts follow separate types, _currentDokumentTyp
 * and _currentDokumentTypMahnung, and a tab change rebuilds whichever preview becomes visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.XtraRichEdit;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DAL.TestData;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Reports.DataSources;
using SelteFen.SubControls;
using SelteFen.UserControls.Localization;
using SelteFen.Windows.Import;
using Microsoft.Win32;
using Newtonsoft.Json;
using ItemClickEventArgs = DevExpress.Xpf.Bars.ItemClickEventArgs;
using XmlWriter = System.Xml.XmlWriter;
using XmlWriterSettings = System.Xml.XmlWriterSettings;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
using System.Net.NetworkInformation;
using IdentityModel;
using RestSharp;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsUserControl.xaml
    /// </summary>
    public partial class SettingsUserControl : INotifyPropertyChanged
    {
        #region Attribute, Properties, Delegates, Konstruktor

        private XtraReport _currentReport;
        private XtraReport _currentReportMahnung;
        private bool _isDirty;
        private bool isDataNormModePreviousValue;
        /// <summary>
        /// A new dialog is created on every text-import click and kept in this field, so after the
        /// dialog closes it still holds the last chosen file name.
        /// </summary>
        private OpenFileDialog vOfdImportTexte;
        // Kontentplan
        private OpenFileDialog _ofdImportKonten;
        /// <summary>
        /// Replaced on every export click, like _ofdImportKonten on every import click; only the
        /// FileName of a confirmed dialog is used.
        /// </summary>
        private SaveFileDialog _sfdExportKonten;
        // Load Flag
        private bool _isLoading;

        /// <summary>
        /// Type whose texts and template are shown on the document tabs. It starts at Rechnung, and
        /// EditReport overwrites it with the type it edits, so later refreshes follow that type.
        /// </summary>
        private Konfig.DokumentTyp _currentDokumentTyp = Konfig.DokumentTyp.Rechnung;

        /// <summary>
        /// Separate type for the dunning tab, so the dunning preview and the document preview each
        /// keep their own type. It starts at Zahlungserinnerung.
        /// </summary>
        private Konfig.DokumentTyp _currentDokumentTypMahnung =
            Konfig.DokumentTyp.Zahlungserinnerung;

        /// <summary>
        /// Routed-event wrapper over LoadControl. NavigateHome raises LoadControl with
        /// ControlType.StartControl, so a handler added through ShowControl receives the request to
        /// switch to the start screen.
        /// </summary>
        public event ShowEventHandler ShowControl
        {
            add { AddHandler(LoadControl, value); }
            remove { RemoveHandler(LoadControl, value); }
        }

        /// <summary>
        /// Bindable busy flag. The setter raises PropertyChanged on every assignment, even when the
        /// value does not change.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public SettingsUserControl() { InitializeComponent(); }

        #endregion Attribute, Properties, Delegates, Konstruktor

        #region Methoden

        /// <summary>
        /// Must run before the screen is used, and the order of steps matters: the preview needs
        /// _currentDokumentTyp, the pickers read AppData.DokTextList, and the checkbox handlers are
        /// attached only after the settings reload. Each call with
        /// pSubscribeToPanelsDocumentGroupSelectedItemChanged true adds one more
        /// SelectedItemChanged handler. The home-tab branch of
        /// PanelsDocumentGroupSelectedItemChanged detaches that handler and the three edition
        /// checkbox handlers again.
        /// </summary>
        public async Task Init(
            ShowEventsArgs pShowEventsArgs = null, bool pSubscribeToPanelsDocumentGroupSelectedItemChanged = false
            ,bool pNeedNavigation = false)
        {
            Common.Dbg("SettingsUserControl Init Start");
            // A module password being set hides the licence-modules group; otherwise its
            // visibility is left as it is.
            if(!string.IsNullOrEmpty(UserSettings.PasswordShowModules))
                LgLicenseModules.Visibility = Visibility.Collapsed;
            // Snapshot of IsDataNormMode, taken on entry before any edit on this screen can change
            // it.
            isDataNormModePreviousValue = UserSettings.IsDataNormMode;
            // No texts are passed, so the sample document is built with null for all four texts.
            _currentReport = await RefreshReport(_currentDokumentTyp);
            InitRichTextEditorListsAndUserControl();
            SetFonts();
            InitDbVersionText();

            if(pSubscribeToPanelsDocumentGroupSelectedItemChanged)
                panelsDocumentGroup.SelectedItemChanged += PanelsDocumentGroupSelectedItemChanged;

            // Tab selection happens only when navigation is requested. A SettingsFreieFelder
            // action opens the free-fields panel. Otherwise the tab remembered in LastSelectedTab
            // is used, and the document tab is the fallback, including when no args are given.
            if (pNeedNavigation)
            {
                if (pShowEventsArgs != null)
                {
                    if (pShowEventsArgs.Action == ControlAction.SettingsFreieFelder)
                        dpFreieFelder.IsActive = true;
                    else if (LastSelectedTab != null)
                        LastSelectedTab.IsActive = true;
                    else
                        dpDokument.IsActive = true;
                }
                else
                    dpDokument.IsActive = true;
            }
            SetVersionStatus(false);

            // Entity-Objekt mit ID-1 aus App-Data holen, falls sich etwas geändert haben sollte.
            await AppData.ReloadEinstellungenAsync();
            // The editors show the reloaded settings, so a later Save writes them back unchanged.
            FillFromSettings();
            // This code only ever makes the register-cash group visible and never collapses it.
            ShowAustriaOrGermanRegisterKasse();

            // Every Init call attaches these five handlers again. Only the first three are
            // removed, in the home-tab branch of the tab-change handler.
            chkEasyFirmaStandard.EditValueChanged += chkEasyFirmaStandard_EditValueChanged;
            chkEasyFirmaPremium.EditValueChanged += chkEasyFirmaPremium_EditValueChanged;
            chkEasyFirmaUltimate.EditValueChanged += chkEasyFirmaUltimate_EditValueChanged;
            chkShowERechnung.EditValueChanged += ChkShowERechnung_EditValueChanged;
            chkShowDatev.EditValueChanged += ChkShowDatev_EditValueChanged;

            await ReloadDokumentYears();
            // Reset last, after every load step, so anything marked dirty while initialising does
            // not count as a user edit and AskSaveChanges will not prompt for it.
            _isDirty = false;
            Common.Dbg("SettingsUserControl Init Ende");
        }

        /// <summary>
        /// Writes the checkbox state straight to UserSettings; an indeterminate (null) state counts
        /// as false.
        /// </summary>
        private void ChkShowDatev_EditValueChanged(object sender,
            EditValueChangedEventArgs e)
        {
            UserSettings.ShowDatev = chkShowDatev.IsChecked.GetValueOrDefault(false);
        }

        /// <summary>
        /// Same pattern as the DATEV toggle, applied to UserSettings.ShowERechnung.
        /// </summary>
        private void ChkShowERechnung_EditValueChanged(object sender,
            EditValueChangedEventArgs e)
        {
            UserSettings.ShowERechnung = chkShowERechnung.IsChecked.GetValueOrDefault(false);
        }

        /// <summary>
        /// Shows the register-cash settings only when VersionSettings.HasKasse is true.
        /// </summary>
        private void ShowAustriaOrGermanRegisterKasse()
        {
            if (VersionSettings.HasKasse)
            {
                LGRegKasseAustriaSettings.Visibility = Visibility.Visible;
            }
        }

        #region Dokumentenliste

        /// <summary>
        /// Groups all documents by Datum.ToNullYear and keeps the distinct keys, newest first, on a
        /// worker thread. The ItemsSource is then set back on the UI thread after the await. For
        /// example, three documents from two different years give two entries, with the later year
        /// first.
        /// </summary>
        private async Task ReloadDokumentYears()
        {
            var vYearList = await Task.Run(() =>
                AppData.DokumentList.GroupBy(vX => vX.Datum.ToNullYear()).Select(vG => vG.Key)
                    .OrderByDescending(vG => vG).ToList());
            ComboBoxDokumentsYears.ItemsSource = vYearList;
        }
        

        #endregion

        #region Buttons

        #region Import/Export
        /// <summary>
        /// Reuses one open-file dialog across clicks. The first use creates it on the desktop with
        /// a zip filter. Later uses clear InitialDirectory and FileName before it is shown again.
        /// </summary>
        private async void BtnImportTexte_OnClick(object sender,
            RoutedEventArgs e)
        {
            try
            {
                if (vOfdImportTexte == null)
                {
                    vOfdImportTexte = new OpenFileDialog
                    {
                        InitialDirectory = Environment.GetFolderPath(Environment
                            .SpecialFolder.Desktop),
                        Title = SettingsUserControlResource
                            .BitteWählenSieEineTexteZipDatei,
                        Filter =
                            $@"*.zip|*.zip|{AppDataSettings.Localization.AppSettings.AlleDateien}|*.*"
                    };
                }
                else
                {
                    vOfdImportTexte.InitialDirectory = string.Empty;
                    vOfdImportTexte.FileName = string.Empty;
                }

                // A cancelled dialog does nothing. Otherwise the wizard runs modally with the
                // chosen file, and afterwards the pickers are rebound and the preview rebuilt, so
                // texts the wizard added or changed appear.
                if (vOfdImportTexte.ShowDialog().GetValueOrDefault(false))
                {
                    // The wait cursor stays set while the modal wizard is open. The finally block
                    // clears it even when the wizard or the refresh throws.
                    Mouse.OverrideCursor = Cursors.Wait;
                    Window wizard =
                        new TexteImportExportWizard(false, vOfdImportTexte.FileName)
                        {
                            Owner = Window.GetWindow(this)
                        };
                    wizard.ShowDialog();
                    InitRichTextEditorListsAndUserControl();
                    await RefreshReportWithTexts();
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// Runs the same wizard in export mode (first argument true) with no file, then refreshes
        /// the lists and the preview exactly as after an import.
        /// </summary>
        private async void BtnExportTexte_OnClick(object sender,
            RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Window wizard = new TexteImportExportWizard(true)
                    { Owner = Window.GetWindow(this) };
                wizard.ShowDialog();
                InitRichTextEditorListsAndUserControl();
                await RefreshReportWithTexts();
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally { Mouse.OverrideCursor = null; }
        }
        #endregion

        #endregion
        #region Vorschau
        /// <summary>
        /// Rebinds the five text pickers (head, main, extra, closing, e-mail) from
        /// AppData.DokTextList, then resets the preview control to the chosen type. Without
        /// pMahnung it uses the current document type; with pMahnung it uses the current dunning
        /// type. The two sets of pickers are separate controls, so refreshing one set leaves the
        /// other untouched. UpdateAmazonSelectedTexte runs in both cases.
        /// </summary>
        private void InitRichTextEditorListsAndUserControl(bool pMahnung = false)
        {
            if (pMahnung == false)
            {
                DataBindTexte(null, KopftextUc.cbList, _currentDokumentTyp,
                    DokumentTextTyp.Kopftext, AppData.DokTextList, true, false, KopftextUc);
                DataBindTexte(null, HaupttextUc.cbList, _currentDokumentTyp,
                    DokumentTextTyp.Haupttext, AppData.DokTextList, true, false, HaupttextUc);
                DataBindTexte(null, ExtratextUc.cbList, _currentDokumentTyp,
                    DokumentTextTyp.Extratext, AppData.DokTextList, true, false, ExtratextUc);
                DataBindTexte(null, SchlusstextUc.cbList, _currentDokumentTyp,
                    DokumentTextTyp.Schlusstext, AppData.DokTextList, true, false, SchlusstextUc);
                DataBindTexte(null, EmailUc.cbList, _currentDokumentTyp,
                    DokumentTextTyp.EMail, AppData.DokTextList, true, false, EmailUc);
                Vorschau.Init(_currentDokumentTyp);
            }
            else
            {
                DataBindTexte(null, MahnungKopftextUc.cbList, _currentDokumentTypMahnung,
                    DokumentTextTyp.Kopftext, AppData.DokTextList, true, false, MahnungKopftextUc);
                DataBindTexte(null, MahnungHaupttextUc.cbList, _currentDokumentTypMahnung,
                    DokumentTextTyp.Haupttext, AppData.DokTextList, true, false, MahnungHaupttextUc);
                DataBindTexte(null, MahnungExtratextUc.cbList, _currentDokumentTypMahnung,
                    DokumentTextTyp.Extratext, AppData.DokTextList, true, false, MahnungExtratextUc);
                DataBindTexte(null, MahnungSchlusstexUc.cbList, _currentDokumentTypMahnung,
                    DokumentTextTyp.Schlusstext, AppData.DokTextList, true, false, MahnungSchlusstexUc);
                DataBindTexte(null, MahnungEmailUc.cbList, _currentDokumentTypMahnung,
                    DokumentTextTyp.EMail, AppData.DokTextList, true, false, MahnungEmailUc);
                Vorschau.Init(_currentDokumentTypMahnung);
            }
            UpdateAmazonSelectedTexte();
        }

        /// <summary>
        /// Builds a fresh preview report. A generated sample document for pDokumentTyp carries the
        /// four given texts. The template for its type is loaded and bound to a one-item
        /// ReportDokumentDataSource, and the display name comes from LanguageHelper. The report is
        /// returned even when Vorschau is null, so the callers' _currentReport fields are always
        /// replaced.
        /// </summary>
        private async Task<XtraReport> RefreshReport(Konfig.DokumentTyp pDokumentTyp,
            string pKopftext = null, string pHaupttext = null, string pExtratext = null,
            string pSchlusstext = null)
        {
            Common.Dbg("RefreshReport Start");
           
            Dokument vDokument = TestDataGenerator.GetDokument(pDokumentTyp, pKopftext,
                    pHaupttext, pExtratext, pSchlusstext);
            // Totals and VAT lines are computed before GenerateReportDokument reads the document,
            // so the report shows calculated amounts.
            vDokument.Calc(false);
            vDokument.CalcUStItemList(false);
            if (pDokumentTyp == Konfig.DokumentTyp.Registrierkasse
                && !string.IsNullOrWhiteSpace(RKHelper.DEPLastLine))
            {
                vDokument.Feld4 =
                    RKWrapper.DecodeDEPLineForQR(RKHelper.DEPLastLine,
                        RKHelper.RegKassenAes);
                vDokument.Feld2 =
                    RKWrapper.DecodeDEPLineForOCR(RKHelper.DEPLastLine,
                        RKHelper.RegKassenAes);
            }
            XtraReport vNewReport = ReportHelper.ReadReport(vDokument.DokumentTyp, true);
            vNewReport.DataSource = new ReportDokumentDataSource
                { vDokument.GenerateReportDokument(true, true, null, true) };

            vNewReport.DisplayName =
                LanguageHelper.GetDokumentName(pDokumentTyp, false);
            ReportHelper.SetReportData(vDokument, vNewReport);

            // Without a Vorschau control the report is only built and returned. With one, the
            // control shows it and refreshes the e-mail text for the same type.
            if (Vorschau != null)
            {
                await Vorschau.CreateReport(vNewReport);
                Vorschau.RefreshEmail(vDokument.DokumentTyp);
            }

            Common.Dbg("RefreshReport End");
            return vNewReport;
        }

        /// <summary>
        /// Handles tab changes in the settings document group. Leaving for dpHome detaches the
        /// edition checkbox handlers and this handler, so a later Init can attach them again
        /// without duplicates. It then stores the tab left in LastSelectedTab for that Init, asks
        /// to save, reloads AppData and navigates to the start control.
        /// </summary>
        private async void PanelsDocumentGroupSelectedItemChanged(object pSender,
            SelectedItemChangedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (pSender is DocumentGroup)
                {
                    if (Equals(pE.Item, dpHome))
                    {
                        chkEasyFirmaStandard.EditValueChanged -=
                            chkEasyFirmaStandard_EditValueChanged;
                        chkEasyFirmaPremium.EditValueChanged -=
                            chkEasyFirmaPremium_EditValueChanged;
                        chkEasyFirmaUltimate.EditValueChanged -=
                            chkEasyFirmaUltimate_EditValueChanged;
                        panelsDocumentGroup.SelectedItemChanged -=
                            PanelsDocumentGroupSelectedItemChanged;
                        LastSelectedTab = pE.OldItem;
                        await AskSaveChanges();
                        await AppData.RefreshAll();
                        NavigateHome();
                    }
                    else if (Equals(pE.Item, dpMahnungen))
                    {
                        // Entering the dunning tab rebuilds its preview. If no dunning level is
                        // checked, Zahlungserinnerung is selected and its click handler is called
                        // directly, because setting IsChecked in code raises no Click event.
                        await RefreshReportWithTextsMahnung();

                        if (!rbErsteMahnung.IsChecked.GetValueOrDefault(false) &&
                            !rbLetzteMahnung.IsChecked.GetValueOrDefault(false) &&
                            !rbZahlungserinnerung.IsChecked.GetValueOrDefault(false))
                        {
                            rbZahlungserinnerung.IsChecked = true;
                            RbZahlungserinnerung_OnClick(this, null);
                        }
                    }

                    // Leaving the dunning tab rebuilds the document preview, because the shared
                    // Vorschau control last showed a dunning report.
                    if (Equals(pE.OldItem, dpMahnungen))
                    {
                        await RefreshReportWithTexts();
                    }

                    // UpdateAmazonSelectedTexte runs again on entering dpAmazonAPI, so texts
                    // edited on other tabs are reflected there.
                    if (Equals(pE.Item, dpAmazonAPI))
                    {
                        UpdateAmazonSelectedTexte();
                    }


                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
            finally { Mouse.OverrideCursor = null; }
        }
        /// <summary>
        /// Fills the font picker with all installed font family names, sorted alphabetically, and
        /// selects the saved AppSettings.FontName by its text. Errors are only logged: the picker
        /// may stay empty, or filled without a selection.
        /// </summary>
        private void SetFonts()
        {
            try
            {
                List<string> vFonts = Fonts.SystemFontFamilies.Select(vX => vX.Source).OrderBy(pX=>pX).ToList();
                cbFontName.ItemsSource = vFonts;
              
                cbFontName.Text = AppSettings.FontName;
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
            }
        }


        private void InitDbVersionText()
        { tbDatenbankVersion.Text = AppSettings.UpdateDBVersion; }
        #endregion vorschau
     #region Rtf Text Dokument

        #region Kopf
        /// <summary>
        /// The New button stays disabled while NewText runs, so a second click cannot start a
        /// second new text. The finally block enables it again even after an error. The other New
        /// handlers follow the same pattern.
        /// </summary>
        private async void KopftextNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                KopftextUc.NewBtnEnabled = false;
                await NewText(_currentDokumentTyp, DokumentTextTyp.Kopftext,
                    KopftextUc.cbList,
                    SettingsUserControlResource.NeuerKopftext,
                    SettingsUserControlResource.KopftextKopftextKopftext);
                await RefreshReportWithTexts();
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally
            {
                Mouse.OverrideCursor = null;
                KopftextUc.NewBtnEnabled = true;
            }
        }

        /// <summary>
        /// Unlike the New handler, this sets no wait cursor, yet finally still clears
        /// Mouse.OverrideCursor.
        /// </summary>
        private async void KopftextDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DeleteText(KopftextUc.cbList, _currentDokumentTyp,
                    DokumentTextTyp.Kopftext, KopftextUc.tbName, KopftextUc);
                await RefreshReportWithTexts();
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// Saves the head text that is open in the editor. The name, the Standard flag and the RTF
        /// go to SaveText together with _kopftextRtfChanged. That flag is cleared only after
        /// SaveText returns, so a save that throws leaves the change pending. pRefreshReport false
        /// lets a caller skip the preview rebuild.
        /// </summary>
        private async Task KopftextSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                RtfTextControl vUc =
                    KopftextUc.rtfTextControl;

                await SaveText(KopftextUc.cbList, DokumentTextTyp.Kopftext,
                    KopftextUc.tbName, _currentDokumentTyp,
                    KopftextUc.CbStandard.IsChecked.GetValueOrDefault(false),
                    vUc.Text, _kopftextRtfChanged);
                _kopftextRtfChanged = false;
                if (pRefreshReport)
                {
                    await RefreshReportWithTexts();
                }
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// The Standard checkbox goes through the full save, so toggling it also stores the current
        /// editor text and name.
        /// </summary>
        private async void KopftextStandardClick(object pSender, RoutedEventArgs pE)
        {
           await KopftextSaveAndStandard();
        }
        #endregion
        #region Haupt
        /// <summary>
        /// Same flow as KopftextNewClick, for main texts.
        /// </summary>
        private async void HaupttextNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                HaupttextUc.NewBtnEnabled = false;

                await NewText(_currentDokumentTyp, DokumentTextTyp.Haupttext,
                    HaupttextUc.cbList,
                    SettingsUserControlResource.NeuerHaupttext,
                    SettingsUserControlResource.HaupttextHaupttextHaupttext);
                await RefreshReportWithTexts();
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally
            {
                Mouse.OverrideCursor = null;
                HaupttextUc.NewBtnEnabled = true;
            }
        }

        private async void HaupttextDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DeleteText(HaupttextUc.cbList, _currentDokumentTyp,
                    DokumentTextTyp.Haupttext, HaupttextUc.tbName, HaupttextUc);
                await RefreshReportWithTexts();
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally { Mouse.OverrideCursor = null; }
        }

        private async void HaupttextStandardClick(object pSender, RoutedEventArgs pE)
        {
            await HaupttextSaveAndStandard();
        }
        /// <summary>
        /// Haupttext counterpart of KopftextSaveAndStandard, tracked by its own
        /// _haupttextRtfChanged flag.
        /// </summary>
        private async Task HaupttextSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await SaveText(HaupttextUc.cbList, DokumentTextTyp.Haupttext,
                    HaupttextUc.tbName, _currentDokumentTyp,
                    HaupttextUc.CbStandard.IsChecked.GetValueOrDefault(false),
                    HaupttextUc.rtfTextControl.Text, _haupttextRtfChanged);
                _haupttextRtfChanged = false;
                if (pRefreshReport)
                {
                    await RefreshReportWithTexts();
                }
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally { Mouse.OverrideCursor = null; }
        }
        #endregion
        #region Extra
        /// <summary>
        /// Extratext counterpart of KopftextSaveAndStandard, tracked by _extratextRtfChanged.
        /// </summary>
        private async Task ExtraTextSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                await SaveText(ExtratextUc.cbList, DokumentTextTyp.Extratext,
                    ExtratextUc.tbName, _currentDokumentTyp,
                    ExtratextUc.CbStandard.IsChecked.GetValueOrDefault(false),
                    ExtratextUc.rtfTextControl.Text, _extratextRtfChanged);
                _extratextRtfChanged = false;
                if (pRefreshReport)
                {
                    await RefreshReportWithTexts();
                }
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally { Mouse.OverrideCursor = null; }
        }

        private async void ExtratextNewClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ExtratextUc.NewBtnEnabled = false;

                await NewText(_currentDokumentTyp, DokumentTextTyp.Extratext,
                    ExtratextUc.cbList,
                    SettingsUserControlResource.NeuerExtratext,
                    SettingsUserControlResource.ExtratextExtratextExtratext);
                await RefreshReportWithTexts();
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally
            {
                Mouse.OverrideCursor = null;
                ExtratextUc.NewBtnEnabled = true;
            }
        }

        private async void ExtratextDeleteClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await DeleteText(ExtratextUc.cbList, _currentDokumentTyp,
                    DokumentTextTyp.Extratext, ExtratextUc.tbName, ExtratextUc);
                await RefreshReportWithTexts();
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally { Mouse.OverrideCursor = null; }
        }

        private async void ExtratextStandardClick(object pSender, RoutedEventArgs pE)
        {
            await ExtraTextSaveAndStandard();
        }
        #endregion
        #region Schluss

        /// <summary>
        /// Schlusstext counterpart of KopftextSaveAndStandard, tracked by _schlusstextRtfChanged.
        /// </summary>
        private async Task SchlusstextSaveAndStandard(bool pRefreshReport = true)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                await SaveText(SchlusstextUc.cbList, DokumentTextTyp.Schlusstext,
                    SchlusstextUc.tbName, _currentDokumentTyp,
                    SchlusstextUc.CbStandard.IsChecked.GetValueOrDefault(false),
                    SchlusstextUc.rtfTextControl.Text, _schlusstextRtfChanged);
                _schlusstextRtfChanged = false;
                if (pRefreshReport)
                {
                    await RefreshReportWithTexts();
                }
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally { Mouse.OverrideCursor = null; }
        }
        #endregion
        #endregion
        #region Vorlagen bearbeiten
        /// <summary>
        /// Opens the template designer for the tab in view. The dunning tab hands off to
        /// MahnungEditClick. The register-cash tab loads the designer with a sample register-cash
        /// document and then calls RefreshRegistrierkasseReport. Every other tab edits the template
        /// of _currentDokumentTyp.
        /// </summary>
        private async void VorschauEditVorlage(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (Equals(panelsDocumentGroup.SelectedItem, dpMahnungen))
                {
                    MahnungEditClick(pSender, pE);
                }
                else if (Equals(panelsDocumentGroup.SelectedItem, dpRegistrierkasse))
                {
                    // The last GenerateReportDokument argument is false here, as in EditReport,
                    // while RefreshReport passes true.
                    ReportDokument vReportData = TestDataGenerator
                        .GetDokument(Konfig.DokumentTyp.Registrierkasse, null, null, null,
                            null).GenerateReportDokument(true, true, null, false);
                    ReportDokumentDataSource dataSource =
                        new ReportDokumentDataSource() { vReportData };

                    ReportHelper.LoadReportDesigner(
                        Konfig.DokumentTyp.Registrierkasse, dataSource);
                    RefreshRegistrierkasseReport();
                }
                else
                {
                    await EditReport(_currentDokumentTyp);
                }
            }
            catch (Exception vE) { Common.HandleException(vE); }
            finally { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// Sets the current type first, so the final RefreshReport uses it. It opens the designer
        /// with a sample data source, rereads the stored template into _currentReport and shows it.
        /// It then rebuilds the preview with no texts passed, unlike RefreshReportWithTexts.
        /// </summary>
        private async Task EditReport(Konfig.DokumentTyp pDokumentTyp)
        {
            _currentDokumentTyp = pDokumentTyp;
            Dokument vDokument =
                TestDataGenerator.GetDokument(pDokumentTyp, null, null, null, null);
            ReportDokumentDataSource vReportDataSource =
                new ReportDokumentDataSource()
                    { vDokument.GenerateReportDokument(true, true, null, false) };
          
            ReportHelper.LoadReportDesigner(pDokumentTyp, vReportDataSource);

            _currentReport = ReportHelper.ReadReport(pDokumentTyp, true);

            await Vorschau?.CreateReport(_currentReport);
            _currentReport = await RefreshReport(_currentDokumentTyp);
        }
        #endregion
        #region Klicks

        /// <summary>
        /// Raises LoadControl from this control with ControlType.StartControl. Handlers added
        /// through ShowControl receive it.
        /// </summary>
        private void NavigateHome()
        {
            ShowEventsArgs vArgs = new ShowEventsArgs
            {
                ControlType = ControlType.StartControl,
                RoutedEvent = LoadControl
            };
            RaiseEvent(vArgs);
        }

        /// <summary>
        /// Prompts only when _isDirty is set. Yes awaits Save. No discards the edits by reloading
        /// UserSettings and AppSettings and clears the flag. Any other answer leaves settings and
        /// flag unchanged. The wait cursor is cleared first so the question is not shown with a
        /// busy cursor.
        /// </summary>
        private async Task AskSaveChanges()
        {
            if (_isDirty)
            {
                Mouse.OverrideCursor = null;
                MessageBoxResult vResult = Helpers.GetQuestionSaveResult();
                if (vResult == MessageBoxResult.Yes)
                {
                    await Save();
                }

                if (vResult == MessageBoxResult.No)
                {
                    UserSettings.Load();
                    AppSettings.Reload();
                    _isDirty = false;
                }
            }
        }
        #endregion


        /// <summary>
        /// Rebuilds the document preview for _currentDokumentTyp from the current contents of the
        /// head, main, extra and closing editors. The e-mail editor is not passed, since
        /// RefreshReport takes only these four texts.
        /// </summary>
        private async Task RefreshReportWithTexts()
        {
           _currentReport = await RefreshReport(_currentDokumentTyp,
                KopftextUc.rtfTextControl.Text, HaupttextUc.rtfTextControl.Text,
                ExtratextUc.rtfTextControl.Text, SchlusstextUc.rtfTextControl.Text);
        }

        /// <summary>
        /// Dunning counterpart that stores its result in _currentReportMahnung. It drives the same
        /// Vorschau control, so it replaces whatever preview is on screen.
        /// </summary>
        private async Task RefreshReportWithTextsMahnung()
        {
            _currentReportMahnung = await RefreshReport(_currentDokumentTypMahnung,
                MahnungKopftextUc.rtfTextControl.Text,
                MahnungHaupttextUc.rtfTextControl.Text,
                MahnungExtratextUc.rtfTextControl.Text,
                MahnungSchlusstexUc.rtfTextControl.Text);
        }

        #endregion Methoden
    }
}
