/*
 * Drives the start page. On first load, and again after each import, backup or restore, it reloads
 * the shared AppData cache and counts customers, products and every document kind. It writes those
 * counts as localized sentences into the tiles and enables each "recent" link only when its count
 * is above zero. The navigation links do no work themselves: each raises the bubbling LoadControl
 * routed event with a ControlType and a ControlAction, and an ancestor subscribed through
 * ShowControl shows the matching view. In the demo the edition radio buttons rewrite the
 * UserSettings visibility flags and remember the edition. Restore reads a zip or sdf file,
 * restores it and reloads all data, while exit may make an automatic backup before closing the
 * host window.
 */
using SelteFen.AppDataSettings;
using AppSettings = SelteFen.AppDataSettings.Localization.AppSettings;
using SelteFen.Import;
using SelteFen.UserControls.Localization;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.Windows;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelteFen.DAL;
using MessageBox = SelteFen.Windows.MessageBox;
using System.Threading.Tasks;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaktionslogik für StartUserControl.xaml
    /// </summary>
    public partial class StartUserControl
    {
        #region ========== Felder ==========
        /// <summary>
        /// Bubbling routed event through which every tile link asks an ancestor to show another
        /// view. The arguments raised here are always ShowEventsArgs, built by the RaiseEvent
        /// overloads further down.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent("LoadControl", RoutingStrategy.Bubble, typeof(ShowEventHandler), typeof(StartUserControl));


        /// <summary>
        /// vermeidet doppeltes Laden der OnLoad()
        /// </summary>
        private bool _isInit;
        #endregion

        /// <summary>
        /// CLR wrapper over LoadControl that attaches handlers to this control's routed-event
        /// store. Because the event bubbles, a parent can also listen for LoadControl anywhere
        /// above this control.
        /// </summary>
        public event ShowEventHandler ShowControl
        {
            add => AddHandler(LoadControl, value);

            remove => RemoveHandler(LoadControl, value);
        }

        /// <summary>
        /// Public entry for callers that need fresh numbers. Unlike the Loaded path it first
        /// reloads AppData and then rebinds. Errors are shown to the user as well as logged.
        /// </summary>
        public async Task Init()
        {
            await RefreshAndDatabindUI();
        }

        /// <summary>
        /// Loaded fires again each time the control re-enters the visual tree. The _isInit guard
        /// limits this handler to the first binding, so later refreshes must come through Init or
        /// the import, backup and restore handlers. A failure here is only logged, never shown.
        /// </summary>
        private async void UserControlLoaded(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (!_isInit)
                {
                    // The flag is set only after binding succeeds, so if DataBindUi throws, the
                    // next Loaded tries again.
                    await DataBindUi();
                    _isInit = true;
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                // Clears any wait cursor left by the link that navigated away, whether or not
                // binding worked.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Setzt beim Anzeigen der Form den Cursor auf normal
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void OnIsVisibleChanged(object pSender, DependencyPropertyChangedEventArgs pE)
        {
            // NewValue holds the new IsVisible value, and only becoming visible resets the cursor.
            // This is needed because the RaiseEvent helpers leave the wait cursor on after a
            // successful navigation.
            if ((bool)pE.NewValue)
            {
                Mouse.OverrideCursor = null;
            }
        }
        #region ========== Konstruktor ==========
        /// <summary>
        /// Konstruktor
        /// </summary>
        public StartUserControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent because it sets radio buttons declared in XAML.
            // It only marks a button and does not apply that edition's visibility flags.
            SetSelectedVersion();
        }


        #endregion
        #region Versionsfunktionen


        /// <summary>
        /// Die Radiobuttons entsprechend der ausgewählten Version setzen
        /// </summary>
        private void SetSelectedVersion()
        {
            // Outside the demo no button is ever checked.
            if (VersionSettings.IsDemo)
            {
                // Only the stored values 2, 4 and 6 map to Standard, Premium and Ultimate; any
                // other value leaves all three buttons unchecked.
                if (UserSettings.SelectedVersion == 2)
                {
                    rbStandard.IsChecked = true;
                }
                else if (UserSettings.SelectedVersion == 4)
                {
                    rbPremium.IsChecked = true;
                }
                else if (UserSettings.SelectedVersion == 6)
                {
                    rbUltimate.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Die ausgewählte Version beim Klicken eines Radiobuttons speichern.
        /// </summary>
        public void SaveSelectedVersion()
        {
            if (VersionSettings.IsDemo)
            {
                // Checked in the order Standard, Premium, Ultimate, and the inverse of the mapping
                // in SetSelectedVersion. IsChecked is nullable, so null counts as unchecked. With
                // no button checked, the stored edition stays unchanged.
                if (rbStandard.IsChecked.GetValueOrDefault(false))
                {
                    UserSettings.SelectedVersion = 2;
                }
                else if (rbPremium.IsChecked.GetValueOrDefault(false))
                {
                    UserSettings.SelectedVersion = 4;
                }
                else if (rbUltimate.IsChecked.GetValueOrDefault(false))
                {
                    UserSettings.SelectedVersion = 6;
                }
            }
        }
        #endregion

        #region Restore backup and close Programm
        private void RestoreBackup2Click(object pSender, RoutedEventArgs pE)
        {
        }

        /// <summary>
        /// Öffnet den VerträgeUserControl
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void VerträgeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The finally block clears this wait cursor right after the raise. The plain tile
                // links instead leave it on for the opened view.
                Mouse.OverrideCursor = Cursors.Wait;
                //Aktuellen UserControl "Verbergen" und den gerichten "Laden"
                RaiseEvent(ControlType.VertragControl, ControlAction.ActionOpen);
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

        /// <summary>
        /// The register is opened with ControlAction.ActionAlle, not ActionNeu, and without a try
        /// block of its own beyond the one inside RaiseEvent.
        /// </summary>
        private void NeueKasseClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ControlType.KassaControl, ControlAction.ActionAlle);
        }


        private async void ImportKundeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The wizard is told to target customers. The product import further down repeats
                // this flow with WizardExportTarget.Produkte.
                var vWindow = new ImportWizard(WizardExportTarget.Kunden);
                var vMainWindow = Window.GetWindow(this);
                // Window.GetWindow returns null when the control is not hosted in a window; the
                // dialog then simply has no owner.
                if (vMainWindow != null)
                {
                    vWindow.Owner = vMainWindow;
                }

                // ShowDialog blocks until the wizard closes and its result is ignored, so the
                // reload below also runs when the user cancels.
                vWindow.ShowDialog();
                // RefreshAndDatabindUI reloads AppData before recounting, so the customer tile
                // reflects what the wizard imported.
                await RefreshAndDatabindUI();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }


        /// <summary>
        /// Click Event der RadioButtons
        /// für die Versionsauswahl
        /// </summary>
        private void RefreshVersionClick(object pSender, RoutedEventArgs pE)
        {
            // The editions build on each other. Standard turns all ten optional module flags off,
            // Premium turns on only letters, order confirmations, delivery notes and credit notes,
            // and Ultimate turns all ten on. No branch runs when no button is checked.
            if (rbStandard.IsChecked.GetValueOrDefault(false))
            {
                UserSettings.ShowBriefe = false;
                UserSettings.ShowAuftrag = false;
                UserSettings.ShowLieferschein = false;
                UserSettings.ShowGutschrift = false;
                UserSettings.ShowBestellungen = false;
                UserSettings.ShowWareneingang = false;
                UserSettings.ShowOffenerAuftrag = false;
                UserSettings.ShowVertrage = false;
                UserSettings.ShowMahnung = false;
                UserSettings.ShowAusgaben = false;
            }
            else if (rbPremium.IsChecked.GetValueOrDefault(false))
            {
                UserSettings.ShowBriefe = true;
                UserSettings.ShowAuftrag = true;
                UserSettings.ShowLieferschein = true;
                UserSettings.ShowGutschrift = true;
                UserSettings.ShowBestellungen = false;
                UserSettings.ShowWareneingang = false;
                UserSettings.ShowOffenerAuftrag = false;
                UserSettings.ShowVertrage = false;
                UserSettings.ShowMahnung = false;
                UserSettings.ShowAusgaben = false;
            }
            else if (rbUltimate.IsChecked.GetValueOrDefault(false))
            {
                UserSettings.ShowBriefe = true;
                UserSettings.ShowAuftrag = true;
                UserSettings.ShowLieferschein = true;
                UserSettings.ShowGutschrift = true;
                UserSettings.ShowBestellungen = true;
                UserSettings.ShowWareneingang = true;
                UserSettings.ShowOffenerAuftrag = true;
                UserSettings.ShowVertrage = true;
                UserSettings.ShowMahnung = true;
                UserSettings.ShowAusgaben = true;
            }
            // Runs after the flags so the chosen edition is stored with them. SaveSelectedVersion
            // does nothing outside the demo, while the flag writes above run in any build. Nothing
            // here calls UserSettings.Save; the demo branch of Close is the one shown place that
            // does.
            SaveSelectedVersion();
        }

        private void HlVersionsübersichtClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Process.Start with a web address goes through the shell, which on .NET Framework
                // opens the default browser. A failure is only logged, without a message box.
                Process.Start("https://www.vendor.example/versionen?utm_source=SelteFen&utm_medium=exe&utm_campaign=versionen");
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

        /// <summary>
        /// Öffnet den Online-Shop
        /// </summary>
        private void HlZumShopClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Same pattern as the version overview link: the cursor is reset in finally and a
                // failure is only logged.
                Process.Start("https://www.vendor.example/shop?utm_source=SelteFen&utm_medium=exe&utm_campaign=shop");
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
        #endregion
        #region ========== Methoden ==========
        #region ========== Hyperlink ==========

        #region ========== Methoden Rechnung==========
        /// <summary>
        /// Neue Rechnung
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void NeueRechnungClick(object pSender, RoutedEventArgs pE)
        {
            // Each document tile maps its New, All and Recent links to ActionNeu, ActionAlle and
            // ActionLetzte for one ControlType. What happens next is up to the ancestor that
            // handles LoadControl.
            RaiseEvent(ControlType.RechnungenControl, ControlAction.ActionNeu);
        }

        /// <summary>
        /// Rechnungen2Control backs the second invoice tile inside spRechnungskreise, whose count
        /// comes from DokumentTyp.Rechnung2.
        /// </summary>
        private void NeueRechnung2Click(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.Rechnungen2Control, ControlAction.ActionNeu);
        }

        private void NeueRechnung3Click(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.Rechnungen3Control, ControlAction.ActionNeu);
        }

        private void NeueRechnung4Click(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.Rechnungen4Control, ControlAction.ActionNeu);
        }

        /// <summary>
        /// Alle Rechnungen
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void AlleRechnungenClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.RechnungenControl, ControlAction.ActionAlle);
        }

        private void AlleRechnungen2Click(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.Rechnungen2Control, ControlAction.ActionAlle);
        }
        private void AlleRechnungen3Click(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.Rechnungen3Control, ControlAction.ActionAlle);
        }

        private void AlleRechnungen4Click(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.Rechnungen4Control, ControlAction.ActionAlle);
        }
        #endregion

        #region ========== Methoden Produkt==========
        /// <summary>
        /// Click Event des Hyperlinks
        /// für den Produktimport
        /// </summary>
        private async void ImportProduktClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Same flow as the customer import, targeted at products. A cancelled wizard still
                // triggers the reload of data and tiles.
                var vWindow = new ImportWizard(WizardExportTarget.Produkte);
                var vMainWindow = Window.GetWindow(this);
                if (vMainWindow != null)
                {
                    vWindow.Owner = vMainWindow;
                }

                vWindow.ShowDialog();
                await RefreshAndDatabindUI();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        #endregion

        #region ========== Methoden Angebot==========
        private void AlleAngeboteClick(object pSender, RoutedEventArgs pE)
        {
            // Unlike the Recent link, this one stays enabled even when there are no offers.
            RaiseEvent(ControlType.AngeboteControl, ControlAction.ActionAlle);
        }

        /// <summary>
        /// Neues Angebot
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void NeuesAngebotClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.AngeboteControl, ControlAction.ActionNeu);
        }

        #endregion

        #region ========== Methoden Einstellung==========
        private void EinstellungClick(object pSender, RoutedEventArgs pE)
        {
            // The only link that uses the one-argument RaiseEvent, so ShowEventsArgs.Action keeps
            // its default value.
            RaiseEvent(ControlType.SettingsControl);
        }

        #endregion

        #region ========== Methoden Produkt==========
        private void NeuesProduktClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.ProduktControl, ControlAction.ActionNeu);
        }

        private void AlleProduktClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.ProduktControl, ControlAction.ActionAlle);
        }
        #endregion

        #region ========== Methoden Kunde==========
        private void NeueKundeClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.KundeControl, ControlAction.ActionNeu);
        }

        private void AlleKundeClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.KundeControl, ControlAction.ActionAlle);
        }

        private void ErinnerungenClick(object pSender, RoutedEventArgs pE)
        {
            // Opens the customer view with ActionErinnerungen. The link is only visible when
            // DataBindUi found a customer whose follow-up date is today or earlier.
            RaiseEvent(ControlType.KundeControl, ControlAction.ActionErinnerungen);
        }

        private void AlleLieferantenClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.KundeControl, ControlAction.ActionAlleLieferanten);
        }
        #endregion

        #region ========== Methoden LetztenAngebotRechnung==========
        private void LetzteAngebotClick(object pSender, RoutedEventArgs pE)
        {
            // DataBindUi disables this link when the offer count is zero, so it only fires with at
            // least one offer on file.
            RaiseEvent(ControlType.AngeboteControl, ControlAction.ActionLetzte);
        }

        private void LetzteRechnungenClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.RechnungenControl, ControlAction.ActionLetzte);
        }
        private void LetzteRechnungen2Click(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.Rechnungen2Control, ControlAction.ActionLetzte);
        }

        private void LetzteRechnungen3Click(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.Rechnungen3Control, ControlAction.ActionLetzte);
        }
        private void LetzteRechnungen4Click(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.Rechnungen4Control, ControlAction.ActionLetzte);
        }


        /// <summary>
        /// async void because it is an event handler. The try block catches anything Close throws,
        /// since an exception escaping an async void handler would reach the dispatcher instead.
        /// </summary>
        private async void BeendenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // By the time this returns the host window has been asked to close; the finally
                // still resets the cursor.
                await Close();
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
        #endregion

        #region ========== Methoden Sicherungen ==========
        private void ReportsClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                //Aktuellen UserControl "Verbergen" und den gerichten "Laden"
                RaiseEvent(ControlType.ReportsControl, ControlAction.ActionOpen);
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

        /// <summary>
        /// Backup auf laufendem Programm machen
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private async void MakeBackupClick(object pSender, RoutedEventArgs pE)
        {
            // MakeBackupWithDialog already catches and shows its own errors, so this catch only
            // sees failures outside that method.
            try
            {
                await MakeBackupWithDialog();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Public, so the same dialog backup can also be started from outside this control. Errors
        /// are handled inside, so an awaiting caller never sees them.
        /// </summary>
        public async Task MakeBackupWithDialog()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // MakeBackupDialog reports success as a bool. Data and tiles are reloaded only on
                // success, so a cancelled or failed backup leaves the page as it was.
                if (await ZipHelper.MakeBackupDialog(true, true))
                {
                    await RefreshAndDatabindUI();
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

        /// <summary>
        /// Sicherung wieder herstellen
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private async void RestoreBackupClick(object pSender, RoutedEventArgs pE)
        {
            await RestoreBackup();
        }

        /// <summary>
        /// Restores a database from a file the user picks. A zip is first unpacked into the
        /// executable's folder. The extracted or chosen file is classified by
        /// DbHelpers.CheckCyriVelVersion and restored by the matching routine. Duplicate setting
        /// keys are then removed, AppData is reloaded and the tiles are rebound.
        /// </summary>
        public async Task RestoreBackup()
        {
            // Created before the try so the finally can close it on every path: cancel, an empty
            // extraction result, an unsupported database or an exception.
            LoadingWindow vLoadingWindow = new LoadingWindow();
            vLoadingWindow.Owner = Window.GetWindow(this);

            // Collects the source and destination paths so that, if anything throws,
            // HandleException receives them as extra context.
            var vStatus = "";
            try
            {
                //Dialog zur Dateiauswahl
                var vDialog = new OpenFileDialog();
                vDialog.Title = StartUserControlResource.PleaseSelectATemplate;
                // A single filter entry offers both .zip archives and bare .sdf database files.
                vDialog.Filter = "CyriVel 3 Sicherung |*.zip;*.sdf";
                // ShowDialog returns bool?, so comparing with true treats both Cancel (false) and
                // null as no selection.
                var result = vDialog.ShowDialog();
                if (result == true)
                {
                    //und bei Auswahl starten
                    vLoadingWindow.Show();
                    Mouse.OverrideCursor = Cursors.Wait;
                    var vSourcePath = vDialog.FileName;
                    // The extraction target is the folder returned by
                    // Extensions.GetExecutingAssemblyPath.
                    var vDestinationPath = Extensions.GetExecutingAssemblyPath();
                    
                    vStatus += $"vSourcePath: {vSourcePath}\r\n";
                    vStatus += $"vDestinationPath: {vDestinationPath}\r\n";

                    var vSavePath = vSourcePath;
                    // EndsWith with one string argument is case-sensitive, so only a lower-case
                    // .zip ending is extracted. Any other file goes on unchanged as vSavePath.
                    if (vSourcePath.EndsWith(".zip"))
                    {
                        // ExtractZip runs on a thread-pool thread so the UI thread and the loading
                        // window are not blocked. The check below treats an empty or whitespace
                        // result as no database found.
                        vSavePath = await Task.Run(() =>
                            ZipHelper.ExtractZip(vSourcePath, vDestinationPath));
                    }

                    if (string.IsNullOrWhiteSpace(vSavePath))
                    {
                        MessageBox.ShowInformation(AppSettings.DatabaseNotFound);
                        return;
                    }

                    // The detected kind selects one of three restore routines. Each is awaited
                    // before the cleanup and reload below, so those steps work on the restored
                    // data.
                    switch (DbHelpers.CheckEasyFirmaVersion(vSavePath))
                    {
                        case DbHelpers.EasyFirmaVersion.SelteFen:
                            await DbHelpers.RestoreSelteFenDb(vSavePath);
                            break;
                        case DbHelpers.EasyFirmaVersion.EasyFirma2:
                            await DbHelpers.RestoreEasyFirma2Db(vSavePath);
                            break;
                        case DbHelpers.EasyFirmaVersion.EasyFirma1:
                            await DbHelpers.RestoreEasyFirma1Db(vSavePath);
                            break;
                        // Any other kind ends here with a message. Returning skips the cleanup and
                        // reload, and the finally still closes the loading window and resets the
                        // cursor.
                        default:
                            MessageBox.ShowInformation(
                                $"Es wird nur die Datenbank CyriVel2 oder SelteFen unterstützt!");

                            return;
                    }

                    //nach datenbankupdate aeu doppelteschlüssel löschen
                    EinstellungDal.DeleteDuplicateEinstellungenKeys();

                    // FillAllData runs on the thread pool. NotifyStaticPropertyChanged then
                    // signals AppData's static properties so bound views pick up the new lists.
                    // Only after that are the tiles recounted from the refreshed cache.
                    await Task.Run(AppData.FillAllData);
                    AppData.NotifyStaticPropertyChanged();
                    await RefreshAndDatabindUI();
                    // The loading window is closed before the main window is focused, so the main
                    // window can take focus.
                    vLoadingWindow.Close();
                    var vMainWindow = Window.GetWindow(this);
                    vMainWindow?.Focus();
                }
            }
            catch (Exception ex)
            {
                // vStatus is passed as context for the log entry; the message box is shown as a
                // separate step.
                Common.HandleException(ex, true, vStatus);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                vLoadingWindow?.Close();
                Mouse.OverrideCursor = null;
            }
        }
        #endregion

        #endregion



        #region ==========Hyperlink Auftrag Methoden ==========
        private void NeuerAuftragClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.AufträgeControl, ControlAction.ActionNeu);
        }

        private void AlleAuftrageClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.AufträgeControl, ControlAction.ActionAlle);
        }

        private void LetzteAuftragClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.AufträgeControl, ControlAction.ActionLetzte);
        }
        #endregion
        #region ==========Hyperlink Lieferschein Methoden ==========
        private void LetzteLieferscheinClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.LieferscheineControl, ControlAction.ActionLetzte);
        }

        private void NeueLieferscheinClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.LieferscheineControl, ControlAction.ActionNeu);
        }

        private void AlleLieferscheinClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.LieferscheineControl, ControlAction.ActionAlle);
        }
        #endregion

        #region ========== Hyperlink Gutschrift Methoden ==========
        private void NeueGutschriftClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.GutschriftenControl, ControlAction.ActionNeu);
        }

        private void AlleGutschriftClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.GutschriftenControl, ControlAction.ActionAlle);
        }

        private void LetzteGutschriftClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.GutschriftenControl, ControlAction.ActionLetzte);
        }
        #endregion

        #region ==========Hyperlink Bestellung Methoden ==========
        private void NeueBestellungClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.BestellungControl, ControlAction.ActionNeu);
        }

        private void AlleBestellungenClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.BestellungControl, ControlAction.ActionAlle);
        }

        private void LetzteBestellungClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.BestellungControl, ControlAction.ActionLetzte);
        }
        #endregion

        #region ==========Hyperlink Wareneingang Methoden ==========
        private void NeuerWareneingangClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.WareneingangControl, ControlAction.ActionNeu);
        }

        private void AlleWareneingangClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.WareneingangControl, ControlAction.ActionAlle);
        }

        private void LetzterWareneingangClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.WareneingangControl, ControlAction.ActionLetzte);
        }
        #endregion

        #region ==========Hyperlink offeneAuftrag Methoden ==========
        private void NeuerOffenerAuftragClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.OffenerAuftragControl, ControlAction.ActionNeu);
        }

        private void AlleOffenerAuftragClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.OffenerAuftragControl, ControlAction.ActionAlle);
        }

        private void LetzteOffenerAuftragClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.OffenerAuftragControl, ControlAction.ActionLetzte);
        }
        #endregion

        #region ==========Hyperlink EinahmenAusgaben Methoden ==========
        private void NeueEinahmenAusgabenClick(object pSender, RoutedEventArgs pE)
        {
            // Income and expenses open with ActionNeu; this tile has no count, list or recent
            // link.
            RaiseEvent(ControlType.AusgabenControl, ControlAction.ActionNeu);
        }
        #endregion

        #region ==========Hyperlink Brief Methoden ==========
        private void NeuerBriefClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.BriefControl, ControlAction.ActionNeu);
        }

        private void LetzteBriefClick(object pSender, RoutedEventArgs pE)
        {
            RaiseEvent(ControlType.BriefControl, ControlAction.ActionLetzte);
        }

        private void AlleBriefeClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ControlType.BriefControl, ControlAction.ActionAlle);
        }
        #endregion

        #region ========== Methoden Umschalter ==========
        private void AlleMahnungenAnzeigen(object sender, RoutedEventArgs e)
        {
            // Reminders have no New link, and the tile's count covers only
            // DokumentTyp.ErsteMahnung documents.
            RaiseEvent(ControlType.MahnungenControl, ControlAction.ActionAlle);
        }

        private void LetzteMahnungClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ControlType.MahnungenControl, ControlAction.ActionLetzte);
        }
        #endregion

        #region ========== private Methoden ========[
        /// <summary>
        /// Used only by the settings link. It leaves the wait cursor on after raising; the cursor
        /// is cleared once this control is loaded or becomes visible again. On error it logs
        /// without a message box and does not reset the cursor.
        /// </summary>
        private void RaiseEvent(ControlType pUserControlName)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // RoutedEvent must be set on the args for UIElement.RaiseEvent to know which event
                // to route; LoadControl then bubbles upward from this control.
                ShowEventsArgs vShowEvents = new ShowEventsArgs { ControlType = pUserControlName, RoutedEvent = LoadControl };
                RaiseEvent(vShowEvents);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }
        /// <summary>
        /// Overload used by all tile links. Like the one above, it leaves the wait cursor on after
        /// a successful raise. It resets the cursor only when raising throws, and logs without
        /// showing a message.
        /// </summary>
        private void RaiseEvent(ControlType pUserControlName, ControlAction pAction)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ShowEventsArgs vShowEvents = new ShowEventsArgs { ControlType = pUserControlName, Action = pAction, RoutedEvent = LoadControl };
                RaiseEvent(vShowEvents);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Mouse.OverrideCursor = null;
            }
        }

        #region ========== Data Bind UI ==========
        /// <summary>
        /// UI neu laden und die Werte binden
        /// </summary>
        /// <returns></returns>
        private async Task RefreshAndDatabindUI()
        {
            // Called after import, backup and restore. AppData.RefreshAsync must come first
            // because DataBindUi counts from that cache.
            try
            {
                await AppData.RefreshAsync();
                await DataBindUi();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Recounts every tile and rewrites its text, enables the recent links, refreshes the
        /// monthly statistics and toggles the reminder link. It has no try/catch, so callers
        /// receive its exceptions: the Loaded handler only logs them, while RefreshAndDatabindUI
        /// also shows them.
        /// </summary>
        public async Task DataBindUi()
        {
            // Customers are counted from the filtered list, while the reminder check at the end
            // scans the full KundeList. Products are the only count read straight from
            // ProduktDataAccess rather than from AppData.
            int vKundeCount = AppData.KundeListFilterd.Count();
            int vProduktCount = ProduktDataAccess.GetCount();
            // The document counts are awaited one after another, with one GetDokument call per
            // DokumentTyp.
            int vAngebotCount = (await AppData.GetDokument(DokumentTyp.Angebot)).Count();
            int vRechnungCount = (await AppData.GetDokument(DokumentTyp.Rechnung)).Count();
            int vRechnung2Count = (await AppData.GetDokument(DokumentTyp.Rechnung2)).Count();
            int vLieferscheinCount = (await AppData.GetDokument(DokumentTyp.Lieferschein)).Count();
            int vGutschriftCount = (await AppData.GetDokument(DokumentTyp.Gutschrift)).Count();
            int vAuftragCount = (await AppData.GetDokument(DokumentTyp.Auftragsbestätigung)).Count();
            int vBestellungenCount = (await AppData.GetDokument(DokumentTyp.Bestellung)).Count();
            int vWareneingangCount = (await AppData.GetDokument(DokumentTyp.Wareneingang)).Count();
            int vOffenAuftragCount = (await AppData.GetDokument(DokumentTyp.OffenerAuftrag)).Count();
            // Only DokumentTyp.ErsteMahnung documents feed the reminder tile.
            int vMahnungenCount = (await AppData.GetDokument(DokumentTyp.ErsteMahnung)).Count();
            int vBriefeCount = (await AppData.GetDokument(DokumentTyp.Brief)).Count();
            int vVertraegeCount = (await AppData.GetDokument(DokumentTyp.Vertrag)).Count();

            // Spanish gets fixed sentences built here with the number written out. Every other
            // language goes through GetText with localized resource words.
            if (UserSettings.CurrentLanguage == "es-ES")
            {
                // The test is != 1, so 0 and 2 both take the plural form: 0 gives Hay 0 clientes,
                // 1 gives Hay 1 cliente.
                KundeTb.Text = vKundeCount != 1
                    ? $"Hay {vKundeCount} clientes"
                    : "Hay 1 cliente";

                ProduktTb.Text = vProduktCount != 1
                    ? $"Hay {vProduktCount} productos"
                    : "Hay 1 producto";

                angebotTb.Text = vAngebotCount != 1
                    ? $"Hay {vAngebotCount} ofertas"
                    : "Hay 1 oferta";

                rechnungenTb.Text = vRechnungCount != 1
                    ? $"Hay {vRechnungCount} facturas"
                    : "Hay 1 factura";


                // Same wording as the first invoice tile; only the number, from
                // DokumentTyp.Rechnung2, differs.
                rechnungen2Tb.Text = vRechnung2Count != 1
                    ? $"Hay {vRechnung2Count} facturas"
                    : "Hay 1 factura";

                //** Hier wird das Text-Element mit der Anzahl von Lieferscheinen aktualisiert
                lieferscheinTb.Text = vLieferscheinCount != 1
                    ? $"Hay {vLieferscheinCount} acuses"
                    : "Hay 1 acuse";

                //** Hier wird das Text-Element mit der Anzahl von Gutschriften aktualisiert.
                gutschriftTb.Text = vGutschriftCount != 1
                    ? $"Hay {vGutschriftCount} créditos"
                    : "Hay 1 crédito";

                //** Hier wird das Text-Element mit der Anzahl von Auftragsbestätigungen aktualisiert.
                auftragTb.Text = vAuftragCount != 1
                    ? $"Hay {vAuftragCount} encargos"
                    : "Hay 1 encargo";

                //** Hier wird das Text-Element mit der Anzahl von Dokumenten aktualisiert.
                bestellungTb.Text = vBestellungenCount != 1
                    ? $"Hay {vBestellungenCount} pedidos"
                    : "Hay 1 pedido";

                //** Hier wird das Text-Element mit der Anzahl von Dokumenten aktualisiert.
                wareneingangTb.Text = vWareneingangCount != 1
                    ? $"Hay {vWareneingangCount} llegadas"
                    : "Hay 1 llegada";

                offenerAuftragTb.Text = vOffenAuftragCount != 1
                    ? $"Hay {vOffenAuftragCount} encargos pend."
                    : "Hay 1 encargo pend.";

                mahnungenTb.Text = vMahnungenCount != 1
                    ? $"Hay {vMahnungenCount} avisos"
                    : "Hay 1 aviso";

                BriefeTB.Text = vBriefeCount != 1
                    ? $"Hay {vBriefeCount} cartas"
                    : "Hay 1 carta";

                VerträgeTB.Text = vVertraegeCount != 1
                    ? $"Hay {vVertraegeCount} contratos"
                    : "Hay 1 contrato";
            }
            else
            {

                // The last argument is the German word for none that fits the noun, and it is used
                // only in the German zero sentence. Customers pass the same resource word as
                // singular and plural, so that noun never changes form.
                KundeTb.Text = GetText(AppSettings.Partners, AppSettings.Partners, vKundeCount, "keinen");

                ProduktTb.Text = GetText(AppSettings.Product, AppSettings.Products, vProduktCount, "kein");

                angebotTb.Text = GetText(AppSettings.Offer, AppSettings.Offers, vAngebotCount, "kein");

                rechnungenTb.Text = GetText(AppSettings.Invoice, AppSettings.Invoices, vRechnungCount, "keine");


                // Both invoice tiles share the Invoice and Invoices resources and differ only in
                // their count.
                rechnungen2Tb.Text = GetText(AppSettings.Invoice, AppSettings.Invoices, vRechnung2Count, "keine");

                //** Hier wird das Text-Element mit der Anzahl von Lieferscheinen aktualisiert
                lieferscheinTb.Text = GetText(AppSettings.DeliveryNote, AppSettings.DeliveryNotes, vLieferscheinCount, "keinen");

                //** Hier wird das Text-Element mit der Anzahl von Gutschriften aktualisiert.
                gutschriftTb.Text = GetText(AppSettings.Credit, AppSettings.Credits, vGutschriftCount, "keine");

                //** Hier wird das Text-Element mit der Anzahl von Auftragsbestätigungen aktualisiert.
                auftragTb.Text = GetText(AppSettings.OrderConfirmation, AppSettings.OrderConfirmations, vAuftragCount, "keine");

                //** Hier wird das Text-Element mit der Anzahl von Dokumenten aktualisiert.
                bestellungTb.Text = GetText(AppSettings.Order, AppSettings.Orders, vBestellungenCount, "keine");

                //** Hier wird das Text-Element mit der Anzahl von Dokumenten aktualisiert.
                wareneingangTb.Text = GetText(AppSettings.IncomingGoods, AppSettings.IncomingGoods, vWareneingangCount, "keinen");

                //** Hier wird das Text-Element mit der Anzahl von Dokumenten aktualisiert.
                offenerAuftragTb.Text = GetText("offenen Auftrag", "offene Aufträge", vOffenAuftragCount, "keinen");


                //** Hier wird das Text-Element mit der Anzahl von Mahnungen aktualisiert.
                mahnungenTb.Text = GetText(AppSettings.Warning, AppSettings.Reminders, vMahnungenCount, "keine");

                //** Hier wird das Text-Element mit der Anzahl von Briefen aktualisiert.
                BriefeTB.Text = GetText(AppSettings.Letter, AppSettings.Letters, vBriefeCount, "keinen");


                //** Hier wird das Text Element mit der Anzahl von Verträgen aktualisiert.
                VerträgeTB.Text = GetText(AppSettings.Agreement, AppSettings.Contracts, vVertraegeCount, "keinen");

            }


            //** Hyperlinks werden nur dann eingeschalten, wenn Daten vorhanden sind
            hlAngebot.IsEnabled = vAngebotCount > 0;
            // Only the Recent links are switched; the New and All links stay enabled at zero. For
            // example, zero offers disables Letzte Angebote while Alle Angebote stays clickable.
            hlRechnung.IsEnabled = vRechnungCount > 0;
            hlLieferschein.IsEnabled = vLieferscheinCount > 0;
            hlGutschrift.IsEnabled = vGutschriftCount > 0;
            hlAuftrag.IsEnabled = vAuftragCount > 0;
            hlBestellung.IsEnabled = vBestellungenCount > 0;
            hlWareneingang.IsEnabled = vWareneingangCount > 0;
            hlOffenerAuftrag.IsEnabled = vOffenAuftragCount > 0;
            hlBrief.IsEnabled = vBriefeCount > 0;
            hlMahnungen.IsEnabled = vMahnungenCount > 0;
            hlRechnung2.IsEnabled = vRechnung2Count > 0;

            // The monthly statistics control is refreshed each time the tiles are rebound.
            ucMonatsStatistik.Refresh();

            //** die Erinnerung einschalten wenn für heute kontakte anstehen
            var vEinstellungen = await Task.Run(() => AppData.KundeList.Any(x => x.Wiedervorlagedatum.HasValue && x.Wiedervorlagedatum.Value.Date <= DateTime.Now.Date));

            // The scan above runs on the thread pool and compares only the date part of each
            // Wiedervorlagedatum with today. A follow-up set for yesterday, or for any time today,
            // shows the link; one set for tomorrow does not. Customers without a date are skipped.
            hlErinnerungen.Visibility = vEinstellungen ? Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// Sicherung beim beenden machen wenn im Setup Punkt "Automatisches Backup" aktiviert ist
        /// oder falls DEMOS dann alle Anzeigen auf TRUE für das nächste Beispiel
        /// </summary>
        private async Task Close()
        {
            // Everything inside, including the demo reset, happens only when automatic backup is
            // enabled; with it off the window closes at once.
            if (UserSettings.AutoBackupEnabled)
            {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        //zur Sicherheit alle anzeigen einschalten wenn DEMO
                        if (VersionSettings.IsDemo)
                        {
                            // Turns all ten module flags on and saves them, so the next demo
                            // session starts with every tile shown, whatever edition was picked in
                            // this one.
                            UserSettings.ShowBriefe = true;
                            UserSettings.ShowAuftrag = true;
                            UserSettings.ShowLieferschein = true;
                            UserSettings.ShowGutschrift = true;
                            UserSettings.ShowBestellungen = true;
                            UserSettings.ShowWareneingang = true;
                            UserSettings.ShowOffenerAuftrag = true;
                            UserSettings.ShowVertrage = true;
                            UserSettings.ShowMahnung = true;
                            UserSettings.ShowAusgaben = true;
                            UserSettings.Save();
                        }
                        // A backup failure is logged and swallowed by the catch, so the window
                        // close below still follows.
                        await ZipHelper.MakeAutoBackup(true, true);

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

            // Closes the window hosting this control; the null-conditional call does nothing when
            // there is none.
            Window vGetWindow = System.Windows.Window.GetWindow(this); vGetWindow?.Close();
        }

        /// <summary>
        /// Builds a count sentence for the current language, choosing singular or plural by count;
        /// pKeine appears only in the German zero sentence. Example with German and the open-order
        /// words: 0 gives Es gibt keinen offenen Auftrag, 1 gives Es gibt 1 offenen Auftrag, 3
        /// gives Es gibt 3 offene Aufträge.
        /// </summary>
        private static string GetText(string pSingular, string pPlural, int pCount, string pKeine)
        {
            // Zero uses the singular word in every language, so English reads There is no followed
            // by the singular resource word.
            if (pCount == 0)
            {
                switch (UserSettings.CurrentLanguage)
                {
                    case "en-GB":

                        return "There is no " + pSingular;

                    case "hu-HU":
                        return "Nincs " + pSingular;

                    case "es-ES":
                        return "Hay 0 " + pSingular;

                    default:
                        return "Es gibt " + pKeine + " " + pSingular;
                }
            }

            if (pCount == 1)
            {
                switch (UserSettings.CurrentLanguage)
                {
                    case "en-GB":
                        return string.Format("There is {0} {1}", pCount, pSingular);

                    case "hu-HU":
                        return string.Format("{0} {1} van", pCount, pSingular);

                    case "es-ES":
                        // For Spanish a count of one leaves out the number and uses only the
                        // singular word after Hay.
                        return "Hay " + pSingular;

                    default:
                        return string.Format("Es gibt {0} {1}", pCount, pSingular);
                }
            }
            else
            {
                // Any count other than 0 and 1 lands here.
                switch (UserSettings.CurrentLanguage)
                {
                    case "en-GB":
                        return string.Format("There are {0} {1}", pCount, pPlural);

                    case "hu-HU":
                        // Hungarian puts the count first and keeps the singular word for every
                        // count. For example, 3 gives the number, then the singular word, then
                        // van.
                        return string.Format("{0} {1} van", pCount, pSingular);

                    case "es-ES":
                        return string.Format("Hay {0} {1}", pCount, pPlural);

                    default:
                        return string.Format("Es gibt {0} {1}", pCount, pPlural);
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Reads the chosen document type, date range and statuses from the monthly statistics
        /// control and raises LoadControl to open that list.
        /// </summary>
        private void UcMonatsStatistikOpenDokuments(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender must be the MonatsStatistik itself; any other sender is ignored.
                var vMonatsStatistik = sender as SubControls.MonatsStatistik;
                if (vMonatsStatistik == null)
                {
                    return;
                }

                // An empty status selection is sent as null rather than an empty list. A non-empty
                // one is copied into a new List, so the event args do not share the control's
                // collection.
                RaiseEvent(
                    vMonatsStatistik.SelectedControlType,
                    ControlAction.ActionAlle,
                    vMonatsStatistik.SelectedStartDate,
                    vMonatsStatistik.SelectedEndDate,
                    vMonatsStatistik.SelectedDokumentStatuses.Any() ? new List<DokumentStatus>(vMonatsStatistik.SelectedDokumentStatuses) : null);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Filtered variant of the navigation event that carries a date range and status list
        /// besides type and action. Unlike the other overloads it resets the cursor in finally, so
        /// the wait cursor lasts only while the event is being handled.
        /// </summary>
        private void RaiseEvent(ControlType pUserControlName, ControlAction pActionAlle, DateTime? pSelectedStartDate,
            DateTime? pSelectedEndDate, List<DokumentStatus> pDokumentStatus)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ShowEventsArgs vShowEvents = new ShowEventsArgs
                {
                    ControlType = pUserControlName,
                    Action = pActionAlle,
                    RoutedEvent = LoadControl,
                    SelectedEndDate = pSelectedEndDate,
                    SelectedStartDate = pSelectedStartDate,
                    DokumentStatuses = pDokumentStatus
                };
                RaiseEvent(vShowEvents);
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
    }// ende class
    #endregion
}// ende namespace
