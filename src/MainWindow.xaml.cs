/*
 * Hosts one content area and swaps the visible business control into it when a menu item, a
 * status-bar link or a hosted control asks for navigation. Every request, whether from the menu
 * through NavigateToControl or from a ShowControl event raised by a hosted control or edit window,
 * ends in HandleEvents, which creates each control once, keeps it in a property for reuse and
 * initializes it with the request arguments. Theme and font size are written to UserSettings and
 * saved at once, and closing saves the grid layouts of created controls and both settings stores
 * before the process ends. After the first render an optional background version check fills a
 * shared field that the automatic prompt and the manual update item both read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.SubControls;
using SelteFen.UserControls;
using SelteFen.Windows;


namespace SelteFen
{

    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Cached hosted controls: each stays null until its first navigation, is then created once
        /// by HandleEvents with its ShowControl event wired back to HandleEvents, and is reused
        /// afterwards, so it keeps its state between visits and never gets a second handler.
        /// </summary>
        public DokumentUserControl DokumentUserControl { get; set; }
        public ProduktUserControl ProduktUserControl { get; set; }
        public SettingsUserControl SettingsUserControl { get; set; }
        public KundeUserControl KundeUserControl { get; set; }
        public ReportsUserControl ReportsUserControl { get; set; }
        public VertragUserControl VertragUserControl { get; set; }
        public AusgabenUserControl AusgabenUserControl { get; set; }
        public KassaUserControl KassaUserControl { get; set; }
        public ZeiterfassungUserControl ZeiterfassungUserControl { get; set; }
        public AnhaengeUserControl AnhaengeUserControl { get; set; }
        public ERechnungUserControl ERechnungUserControl { get; set; }

        /// <summary>
        /// Version found by the background check; it stays null until WorkerDoWork completes
        /// successfully, and it stays null for the whole session when automatic updates are off or
        /// the lookup throws.
        /// </summary>
        private Version _internetVersion;

        /// <summary>
        /// Handlers are attached before InitializeComponent, and the font radio buttons are set
        /// after it because they exist only once the XAML has been loaded.
        /// </summary>
        public MainWindow()
        {
            // The culture is switched only when the saved language differs from the thread's
            // current culture, and it happens before the window is built and before the localized
            // title is read.
            if (UserSettings.CurrentLanguage != System.Threading.Thread.CurrentThread.CurrentCulture.Name)
            {
                Common.SetCulture(UserSettings.CurrentLanguage);
            }

            ContentRendered += MainWindow_ContentRendered;
            Loaded += MainWindow_Loaded;

            InitializeComponent();

            Title = AppDataSettings.Localization.AppSettings.MainWindowTitle;

            // Marks the status-bar radio button matching the stored font size; the stored text is
            // compared with the enum names, so an unknown or empty value leaves all three
            // unchecked.
            SetCurrentFontSize();
            // Static ShowControl events of edit windows and controls are routed here, so those
            // types can request navigation without holding a reference to this window.
            InitStaticRoutedEvents();

            SetVersion();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)

        {
        }

        private void SetVersion()
        {
            tbVersionInfo.Text = Helpers.GetVersion().ToString();
        }

        /// <summary>
        /// Runs after the window content has rendered, so the version lookup starts only once the
        /// window is already visible.
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // The check runs only when automatic updates are enabled and IsAwsMode is false;
                // any failure while starting the worker is logged without a message box.
                if (AppSettings.AutoUpdates && !AppSettings.IsAwsMode)
                {

                    RunVersionBackgroundWorker();

                }

            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
            }
        }

        /// <summary>
        /// Static events keep a reference to this window for as long as the subscription lasts,
        /// which for the main window is the whole run.
        /// </summary>
        private void InitStaticRoutedEvents()
        {
            ProduktEditWindow.ShowControl += HandleEvents;
            KundeEditWindow.ShowControl += HandleEvents;
            ProduktEditControl.ShowControl += HandleEvents;

        }
        /// <summary>
        /// Only one radio button is set; the other two are cleared by WPF because all three share
        /// the FontSizeGroup group name.
        /// </summary>
        private void SetCurrentFontSize()
        {
            if (UserSettings.FontSize == Konfig.FontSize.Small.ToString())
            {
                rbSmall.IsChecked = true;
            }
            else if (UserSettings.FontSize == Konfig.FontSize.Middle.ToString())
            {
                rbMiddle.IsChecked = true;
            }
            else if (UserSettings.FontSize == Konfig.FontSize.Big.ToString())
            {
                rbBig.IsChecked = true;
            }
        }

        /// <summary>
        /// Central navigation switch: for each ControlType it creates the cached control on first
        /// use, subscribes HandleEvents to its ShowControl so the control can navigate onward, puts
        /// it into mainContentControl and calls its Init with the request. Being async void, it
        /// cannot be awaited by callers, so all failures are caught here, logged and shown, and the
        /// finally block resets the cursor only after the awaited Init has finished or failed.
        /// </summary>
        public async void HandleEvents(object pSender, ShowEventsArgs pE)
        {
            try
            {
                Common.Dbg("StartControlShowControl 1");

                // The wait cursor covers the creation and the Init of the target control and is
                // cleared in the finally block on every path.
                Mouse.OverrideCursor = Cursors.Wait;

                switch (pE.ControlType)
                {
                    case ControlType.KundeControl:
                        if (KundeUserControl == null)
                        {
                            Common.DbgTimerStart("new KundeUserControl");
                            KundeUserControl = new KundeUserControl();
                            KundeUserControl.ShowControl += HandleEvents;
                            Common.DbgTimerStart("new KundeUserControl end");
                        }

                        // The control is shown before its Init is awaited, so the view switches at
                        // once and fills in while its data loads.
                        Common.DbgTimerStart("KundeUserControl Content start");
                        mainContentControl.Content = KundeUserControl;

                        await KundeUserControl.Init(pE);
                        Common.DbgTimerStart("KundeUserControl Content end");
                        break;

                    // The start control comes from the XAML and is never null; it is initialized
                    // first and only then shown, so the previous view stays visible while it
                    // loads.
                    case ControlType.StartControl:
                        await startUserControl.Init();
                        mainContentControl.Content = startUserControl;
                        break;
                    case ControlType.ProduktControl:
                        if (ProduktUserControl == null)
                        {
                            ProduktUserControl = new ProduktUserControl();
                            ProduktUserControl.ShowControl += HandleEvents;
                        }

                        mainContentControl.Content = ProduktUserControl;

                        await ProduktUserControl.Init(pE);
                        break;
                    case ControlType.SettingsControl:
                        if (SettingsUserControl == null)
                        {
                            SettingsUserControl = new SettingsUserControl();
                            SettingsUserControl.ShowControl += HandleEvents;
                        }

                        mainContentControl.Content = SettingsUserControl;
                        // The settings control takes two extra flags besides the request; both are
                        // passed as true from this path.
                        await SettingsUserControl.Init(pE, true, true);
                        break;
                    case ControlType.ReportsControl:
                        if (ReportsUserControl == null)
                        {
                            ReportsUserControl = new ReportsUserControl();
                            ReportsUserControl.ShowControl += HandleEvents;
                        }

                        // Here Init runs before the control becomes the content, and its call is
                        // not awaited.
                        ReportsUserControl.Init(pE);
                        mainContentControl.Content = ReportsUserControl;

                        break;
                    case ControlType.VertragControl:
                        if (VertragUserControl == null)
                        {
                            VertragUserControl = new VertragUserControl();
                            VertragUserControl.ShowControl += HandleEvents;
                        }

                        // For contracts, cash book and e-invoice import, Init is awaited before
                        // the content switch, so the old view stays until the new data is ready.
                        await VertragUserControl.Init(pE);
                        mainContentControl.Content = VertragUserControl;
                        break;

                    case ControlType.AngeboteControl:
                    case ControlType.AufträgeControl:
                    case ControlType.LieferscheineControl:
                    case ControlType.RechnungenControl:
                    case ControlType.Rechnungen2Control:
                    case ControlType.Rechnungen3Control:
                    case ControlType.Rechnungen4Control:
                    case ControlType.Rechnungen5Control:
                    case ControlType.Rechnungen6Control:
                    case ControlType.Rechnungen7Control:
                    case ControlType.Rechnungen8Control:
                    case ControlType.Rechnungen9Control:
                    case ControlType.Rechnungen10Control:
                    case ControlType.GutschriftenControl:
                    case ControlType.BestellungControl:
                    case ControlType.MahnungenControl:
                    case ControlType.BriefControl:
                    case ControlType.WareneingangControl:
                    case ControlType.OffenerAuftragControl:
                    case ControlType.ERechnungDokControl:

                        // One DokumentUserControl instance serves every document kind and invoice
                        // series listed above; the ControlType in the request tells Init which
                        // documents to load.
                        if (DokumentUserControl == null)
                        {

                            CreateDokumentControl();

                            Common.Dbg("DokumentUserControl CreateDokumentControl");

                        }

                        // Clearing the list before the control is shown keeps rows of the
                        // previously shown document kind from appearing while the new kind loads.
                        DokumentUserControl.LoadDokList(new List<Dokument>());
                        Common.Dbg("DokumentUserControl LoadEmpty List");

                        mainContentControl.Content = DokumentUserControl;
                        Common.Dbg("DokumentUserControl SetContent");
                        await DokumentUserControl.Init(pE);

                        Common.Dbg("DokumentUserControl Init");

                        break;

                    case ControlType.AusgabenControl:

                        if (AusgabenUserControl == null)
                        {
                            AusgabenUserControl = new AusgabenUserControl();
                            AusgabenUserControl.ShowControl += HandleEvents;
                        }

                        mainContentControl.Content = AusgabenUserControl;
                        // Expenses are shown first and then initialized, without awaiting the
                        // call.
                        AusgabenUserControl.Init(pE);

                        break;

                    case ControlType.KassaControl:

                        if (KassaUserControl == null)
                        {
                            KassaUserControl = new KassaUserControl();
                            KassaUserControl.ShowControl += HandleEvents;
                        }

                        await KassaUserControl.Init(pE);
                        mainContentControl.Content = KassaUserControl;
                        break;

                    case ControlType.ZeiterfassungControl:
                        if (ZeiterfassungUserControl == null)
                        {
                            ZeiterfassungUserControl = new ZeiterfassungUserControl();
                            ZeiterfassungUserControl.ShowControl += HandleEvents;
                        }

                        ZeiterfassungUserControl.Init(pE);
                        mainContentControl.Content = ZeiterfassungUserControl;

                        break;
                    case ControlType.AnhaengeControl:
                        if (AnhaengeUserControl == null)
                        {
                            AnhaengeUserControl = new AnhaengeUserControl();
                            AnhaengeUserControl.ShowControl += HandleEvents;
                        }

                        // The attachments control is only placed into the content area; this path
                        // calls no Init on it.
                        mainContentControl.Content = AnhaengeUserControl;

                        break;
                    case ControlType.ERechnungControl:
                        if (ERechnungUserControl == null)
                        {
                            ERechnungUserControl = new ERechnungUserControl();
                            ERechnungUserControl.ShowControl += HandleEvents;
                        }

                        await ERechnungUserControl.Init(pE);
                        mainContentControl.Content = ERechnungUserControl;

                        break;
                }

                Common.Dbg("StartControlShowControl 2");
            }

            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Kept separate so the debug markers around the constructor time the creation of the
        /// document control, which is the one shared by all document kinds.
        /// </summary>
        private void CreateDokumentControl()
        {
            Common.Dbg("DokumentUserControl constructor 1");
            DokumentUserControl = new DokumentUserControl();
            Common.Dbg("DokumentUserControl constructor 2");
            DokumentUserControl.ShowControl += HandleEvents;

        }

        /// <summary>
        /// Saves the grid layouts of the listed controls that were ever created, since null ones
        /// are skipped, and then both settings stores. Every exception is swallowed, so a failing
        /// save never stops the window from closing.
        /// </summary>
        private void Window_Closing(object pSender, CancelEventArgs pE)
        {
            try
            {
                DokumentUserControl?.SaveLayout();
                KundeUserControl?.SaveLayout();
                ProduktUserControl?.SaveLayout();
                AusgabenUserControl?.SaveLayout();
                KassaUserControl?.SaveLayout();
                VertragUserControl?.SaveLayout();

                UserSettings.Save();
                AppSettings.Save();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Environment.Exit ends the whole process with exit code 0 once the window has closed,
        /// which also stops any background work still running.
        /// </summary>
        private void Window_Closed(object pSender, EventArgs pE)
        {

            try
            {
                Environment.Exit(0);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Re-initializes only the control that is currently visible, passing null arguments (a
        /// plain ActionAlle request to the controls whose Init reads it); hidden cached controls
        /// are not touched here and get their Init call when HandleEvents next shows them.
        /// </summary>
        public async Task RefreshControlsData()
        {

            // A separate if rather than part of the chain below; since content can be only one of
            // these types, at most one branch runs.
            if (mainContentControl.Content is StartUserControl)
            {
                await startUserControl.Init();
            }

            if (mainContentControl.Content is DokumentUserControl)
            {
                await DokumentUserControl.Init(null);
            }
            else if (mainContentControl.Content is KundeUserControl)
            {
                await KundeUserControl.Init(null);
            }
            else if (mainContentControl.Content is ProduktUserControl)
            {
                await ProduktUserControl.Init(null);
            }
            else if (mainContentControl.Content is AusgabenUserControl)
            {
                AusgabenUserControl.Init(null);
            }
            else if (mainContentControl.Content is VertragUserControl)
            {
                await VertragUserControl.Init(null);
            }
            else if (mainContentControl.Content is KassaUserControl)
            {
                await KassaUserControl.Init(new ShowEventsArgs { Action = ControlAction.ActionAlle });
            }
            else if (mainContentControl.Content is ReportsUserControl)
            {
                ReportsUserControl.Init(new ShowEventsArgs { Action = ControlAction.ActionAlle });
            }
            else if (mainContentControl.Content is ZeiterfassungUserControl)
            {
                ZeiterfassungUserControl.Init(null);
            }
            else if (mainContentControl.Content is ERechnungUserControl)
            {
                await ERechnungUserControl.Init(new ShowEventsArgs { Action = ControlAction.ActionAlle });
            }
        }


        /// <summary>
        /// Menu handlers below only map their item to a ControlType and go through
        /// NavigateToControl with the default action ActionAlle.
        /// </summary>
        private void KundeClick(object pSender, RoutedEventArgs pE)
        {
            NavigateToControl(ControlType.KundeControl);
        }

        private void ProduktClick(object pSender, RoutedEventArgs pE)
        {
            NavigateToControl(ControlType.ProduktControl);
        }

        private void AngebotClick(object pSender, RoutedEventArgs pE)
        {
            NavigateToControl(ControlType.AngeboteControl);
        }

        private void RechnungClick(object pSender, RoutedEventArgs pE)
        {
            NavigateToControl(ControlType.RechnungenControl);
        }

        private void BriefeClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.BriefControl);
        }

        private void EinstellungClick(object pSender, RoutedEventArgs pE)
        {
            NavigateToControl(ControlType.SettingsControl);
        }

        private void AuftragsbestClick(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.AufträgeControl);
        }

        private void LieferscheineClick(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.LieferscheineControl);
        }

        private void GutschriftenClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.GutschriftenControl);
        }

        private void BestellungenClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.BestellungControl);
        }

        private void WareneingangClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.WareneingangControl);
        }

        private void OffeneAufClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.OffenerAuftragControl);
        }

        private void AusgabenClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.AusgabenControl);
        }

        private void ReportsClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.ReportsControl);
        }

        private void VerträgeClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.VertragControl);
        }

        private void MahnungenClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.MahnungenControl);
        }

        private void Rechnungen2Click(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.Rechnungen2Control);
        }

        private void Rechnungen3Click(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.Rechnungen3Control);
        }

        private void Rechnungen4Click(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.Rechnungen4Control);
        }

        private void Rechnungen5Click(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.Rechnungen5Control);
        }

        private void Rechnungen6Click(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.Rechnungen6Control);
        }

        private void Rechnungen7Click(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.Rechnungen7Control);
        }

        private void Rechnungen8Click(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.Rechnungen8Control);
        }

        private void Rechnungen9Click(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.Rechnungen9Control);
        }

        private void Rechnungen10Click(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.Rechnungen10Control);
        }
        /// <summary>
        /// Builds the request arguments and hands them to HandleEvents with this window as sender.
        /// HandleEvents catches its own failures, so the catch here covers building the arguments
        /// and the synchronous start of the call.
        /// </summary>
        private void NavigateToControl(ControlType pControl, ControlAction pControlAction = ControlAction.ActionAlle)
        {
            try
            {
                ShowEventsArgs args = new ShowEventsArgs
                {
                    ControlType = pControl,
                    Action = pControlAction
                };

                HandleEvents(this, args);
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
            }

        }

        /// <summary>
        /// Opens the online help page with the system's default handler; on failure the error box
        /// shows the URL and the exception message.
        /// </summary>
        private void HilfeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Process.Start("https://vendor.example/support");
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                // In string.Format the URL is argument 0 for the localized text, and the exception
                // message is argument 1, appended after a blank line and the localized error
                // label.
                SelteFen.Windows.MessageBox.ShowError(
                    string.Format(
                        AppDataSettings.Localization.AppSettings.LeiderKonnte0NichtFürWeiterHilfeGeöffnetWerden + Environment.NewLine + Environment.NewLine + AppDataSettings.Localization.AppSettings.Fehlermeldung + Environment.NewLine + "{1}",
                        "https://vendor.example/support", exception.Message), "", AppDataSettings.Localization.AppSettings.FehlerBeimÖffnenDerOnlineHilfe);
            }
        }

        /// <summary>
        /// Manual update check: passes the cached version, which is still null when the background
        /// check is disabled, unfinished or failed, and the flag true, whereas the automatic path
        /// passes false.
        /// </summary>
        private void UpdateClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                VersionSettings.ShowUpdateWindow(_internetVersion, true);
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }
        /// <summary>
        /// Starts a mailto link, so the system's default mail client opens a new message with a
        /// preset subject.
        /// </summary>
        private void DemoMailClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Process.Start("mailto:office@vendor.example?subject=SelteFen");
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        private void TeamViewerClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The support executable is expected in the same folder as the running assembly;
                // if it is missing, Process.Start throws and the error is logged and shown.
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\TeamViewerQS.exe";
                Process.Start(path);
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        /// <summary>
        /// Opens the vendor site shown in the status bar with the default browser.
        /// </summary>
        private void TornevioHyperlinkClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Process.Start("https://vendor.example/");
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }
        private void ItemZeiterFassung_OnItemClick(object pSender, ItemClickEventArgs pE)
        {
            NavigateToControl(ControlType.ZeiterfassungControl);
        }
        /// <summary>
        /// Backup restore and creation are carried out by the start control; these menu handlers
        /// only await it and report any failure.
        /// </summary>
        private async void BtnRestoreBackupClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                await startUserControl.RestoreBackup();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }
        private async void BtnMakeBackupClick(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                await startUserControl.MakeBackupWithDialog();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }
        /// <summary>
        /// Opens the Mandanten dialog modally; after it closes, whatever its result, all cached
        /// data is reloaded and then the visible control is re-initialized so it shows that data.
        /// </summary>
        private async void ItemCompanies_OnItemClick(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Window mandantWindow = new MandantWindow();
                mandantWindow.Owner = this;

                // The wait cursor covers only building the window and is cleared before
                // ShowDialog, so the modal dialog is used with the normal cursor.
                Mouse.OverrideCursor = null;
                mandantWindow.ShowDialog();

                await AppData.RefreshAll();

                await RefreshControlsData();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }
        /// <summary>
        /// Same sequence as the Mandanten item: a modal dialog, then a full data refresh, then a
        /// refresh of the visible control.
        /// </summary>
        private async void BtnReloadDataClick(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                Window reloadDataWindow = new ReloadDataWindow();
                reloadDataWindow.Owner = this;
                reloadDataWindow.ShowDialog();

                // The order matters: the shared data must be reloaded before RefreshControlsData
                // re-initializes the visible control from it.
                await AppData.RefreshAll();
                await RefreshControlsData();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        /// <summary>
        /// Maps the clicked menu button to a theme name stored in UserSettings, applies it and
        /// saves the settings. If the sender matches none of the four buttons, the previously
        /// stored theme is applied and saved again.
        /// </summary>
        private void ChangeThemeClick(object pSender, ItemClickEventArgs pE)
        {
            try
            {
                if (pSender is BarButtonItem btn)
                {
                    if (btn.Equals(ThemeBlack))
                    {
                        UserSettings.CurrentTheme = "MetropolisDark";
                    }
                    else if (btn.Equals(ThemeBlue))
                    {
                        UserSettings.CurrentTheme = "DeepBlue";
                    }
                    else if (btn.Equals(ThemeGrey))
                    {
                        UserSettings.CurrentTheme = "Office2016Colorful";
                    }
                    else if (btn.Equals(ThemeWhite))
                    {
                        UserSettings.CurrentTheme = "Office2016White";
                    }
                }

                // An empty theme name is never passed on, so an unset setting leaves the current
                // theme in place.
                if (!string.IsNullOrEmpty(UserSettings.CurrentTheme))
                {
                    Common.ChangeCurrentTheme(UserSettings.CurrentTheme);
                }
                UserSettings.Save();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        /// <summary>
        /// Handles the status-bar radio buttons. Small is the default, so rbSmall and any other
        /// sender both end up as Small; WPF has already updated the radio group itself.
        /// </summary>
        private void BtnFontSizeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                FontSize selectedFontSize = Konfig.FontSize.Small;
                if (pSender.Equals(rbMiddle))
                {
                    selectedFontSize = Konfig.FontSize.Middle;
                }
                else if (pSender.Equals(rbBig))
                {
                    selectedFontSize = Konfig.FontSize.Big;
                }

                ChangeFontSize(selectedFontSize);
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        /// <summary>
        /// Handles the font menu items, whose CommandParameter holds a FontSize value; any other
        /// sender or parameter type is ignored.
        /// </summary>
        private void FontSizeChangeClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                BarButtonItem barButton = sender as BarButtonItem;
                if (barButton?.CommandParameter is FontSize vSelectedFontSize)
                {
                    ChangeFontSize(vSelectedFontSize);

                    // The radio buttons are synced only on this path, because a menu click does
                    // not touch the status-bar group the way a radio click does.
                    SetSelectedFontSizeRadioButton(vSelectedFontSize);
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Stores the enum name as text, applies the same stored text and saves at once;
        /// SetCurrentFontSize reads this text back on the next start.
        /// </summary>
        private static void ChangeFontSize(FontSize vSelectedFontSize)
        {
            UserSettings.FontSize = vSelectedFontSize.ToString();
            Common.ChangeFontSize(UserSettings.FontSize);

            UserSettings.Save();
        }

        /// <summary>
        /// Sets all three buttons explicitly, so the group shows exactly one selection whichever
        /// was checked before.
        /// </summary>
        private void SetSelectedFontSizeRadioButton(FontSize commandParameter)
        {
            switch (commandParameter)
            {
                case Konfig.FontSize.Big:
                    rbBig.IsChecked = true;
                    rbMiddle.IsChecked = false;
                    rbSmall.IsChecked = false;
                    break;
                case Konfig.FontSize.Middle:
                    rbBig.IsChecked = false;
                    rbMiddle.IsChecked = true;
                    rbSmall.IsChecked = false;
                    break;
                case Konfig.FontSize.Small:
                    rbBig.IsChecked = false;
                    rbMiddle.IsChecked = false;
                    rbSmall.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// DoWork runs on a thread-pool thread, and RunWorkerCompleted is raised back on the UI
        /// thread because the worker is started from it, so the result can be shown there.
        /// </summary>
        private void RunVersionBackgroundWorker()
        {
            BackgroundWorker versionWorker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            versionWorker.DoWork += WorkerDoWork;
            versionWorker.RunWorkerCompleted += WorkerCompleted;
            versionWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Shows the update prompt, with the flag false for the automatic path, only when the
        /// lookup produced a version; a null field means no prompt.
        /// </summary>
        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            try
            {
                if (_internetVersion != null)
                {
                    //update version
                    VersionSettings.ShowUpdateWindow(_internetVersion, false);

                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        /// <summary>
        /// Only the field assignment happens here; if the lookup throws, the field keeps its
        /// previous value, null on first run, so no prompt follows.
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _internetVersion = VersionSettings.GetInternetVersion();
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }

        /// <summary>
        /// Raised by OnPropertyChanged, which uses the calling member's name when no name is given.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string pPropertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }

        /// <summary>
        /// The attachment and e-invoice items navigate like the other menu items; the e-invoice
        /// document list goes through the shared document control.
        /// </summary>
        private void ItemAnhaenge_OnItemClick(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.AnhaengeControl);
        }
        private void ItemERechnungImportClick(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.ERechnungControl);
        }
        private void ItemERechnungDokumenteClick(object sender, ItemClickEventArgs e)
        {
            NavigateToControl(ControlType.ERechnungDokControl);
        }
    }
}
