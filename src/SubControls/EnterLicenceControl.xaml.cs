/*
 * Lets the user enter an owner name and a product key, and checks that key against the
 * CryptoLicensing service. On success it saves the licence, stores serial and owner in the user
 * settings and raises LicenceValidated. The button handlers wrap the static ValidateLicence, which
 * writes every outcome into the text block it is given and returns true only when all steps pass.
 * While the register is still in demo mode and the register feature is available, a successful
 * activation also deletes all register documents and bookings and switches the app settings to
 * production. ClosedFine records that the control was left through the back or validate path.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using static SelteFen.Extensions;
using SelteFen.Konfig;
using SelteFen.Windows;
using LogicNP.CryptoLicensing;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.SubControls
{
    /// <summary>
    /// Interaktionslogik für EnterLicenceControl.xaml
    /// </summary>
    public partial class EnterLicenceControl
    {
        /// <summary>
        /// Set to true before the window is left through the back button or after a successful
        /// validation; it is never reset to false here.
        /// </summary>
        public bool ClosedFine;

        /// <summary>
        /// Raised with null event args after ValidateLicence returns true, before any main window
        /// is opened.
        /// </summary>
        public event PropertyChangedEventHandler LicenceValidated;

        /// <summary>
        /// When true, the back button shows and a successful validation opens a new MainWindow and
        /// closes the window hosting this control; defaults to false.
        /// </summary>
        public bool ShowBackButtonVis
        {
            get { return (bool)GetValue(ShowBackButtonVisProperty); }
            set { SetValue(ShowBackButtonVisProperty, value); }
        }

        public static readonly DependencyProperty ShowBackButtonVisProperty =
            DependencyProperty.Register("ShowBackButtonVis", typeof(bool), typeof(EnterLicenceControl), new PropertyMetadata(false));

        public EnterLicenceControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pE">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControlLoaded(object pSender, RoutedEventArgs pE)
        {
            // Prefills the name box with the stored owner, which ValidateLicence writes back after
            // a successful activation.
            tbName.Text = AppDataSettings.UserSettings.OwnerName;
            btnBack.Visibility = ShowBackButtonVis ? Visibility.Visible : Visibility.Collapsed;
        }

        protected virtual void OnLicenceValidated(PropertyChangedEventArgs pE)
        {
            LicenceValidated?.Invoke(this, pE);
        }

        private void PurchaseLicenceClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The wait cursor is reset in finally even when starting the browser throws.
                Mouse.OverrideCursor = Cursors.Wait;

                System.Diagnostics.Process.Start(@"https://shop.example/shop?utm_source=SelteFen&utm_medium=exe&utm_campaign=shop");
            }
            catch (Exception exception)
            {
                exception.HandleException();
                exception.ShowExceptionMessageBox();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }



        private void BtnBackClick(object pSender, RoutedEventArgs pE)
        {
            ClosedFine = true;
            // Hides the current window, shows the start page and only then closes the old window,
            // so one window stays open throughout the switch.
            var tmpWindow = Window.GetWindow(this);
            tmpWindow?.Hide();
            var tmpStartPage = new LicenseForms.StartPage();
            tmpStartPage.Show();
            tmpWindow?.Close();
        }

        private void BtnValidateClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Both failure and success messages go into tbErrorMsg; exceptions inside
                // ValidateLicence are handled there and come back as false.
                var tmpLicValiRes = ValidateLicence(tbLizenz.Text, tbName.Text, tbErrorMsg);
                if (tmpLicValiRes)
                {
                    ClosedFine = true;

                    OnLicenceValidated(null);
                    // Without ShowBackButtonVis the control stays open, and only subscribers of
                    // LicenceValidated react.
                    if (ShowBackButtonVis)
                    {
                        var tmpMainWindow = new MainWindow();
                        tmpMainWindow.Show();
                        Window.GetWindow(this)?.Close();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.HandleException();
                exception.ShowExceptionMessageBox();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }


        /// <summary>
        /// Returns true only when the key is accepted, the status is Valid and the activation limit
        /// is not exceeded; every other outcome sets a message on pTbErrorMsg and returns false.
        /// Exceptions are handled and also give false, even after the licence and settings were
        /// already saved. The CryptoLicense instance is always disposed in finally.
        /// </summary>
        internal static bool ValidateLicence(string pLizenz, string pLizenzOwnerName, System.Windows.Controls.TextBlock pTbErrorMsg)
        {
            var tmpLicense = new CryptoLicense();
            try
            {
                var tmpLizenzNummer = pLizenz.CleanUp();
                // An input that cleans up to an empty string gets its own prompt before anything
                // is sent to the licence service.
                if (tmpLizenzNummer == string.Empty)
                {
                    pTbErrorMsg.Text = Localization.EnterLicence.BitteGebenSieEinenGültigenLizenzcodeEin;
                    return false;
                }
                // Clears the message left by an earlier attempt.
                pTbErrorMsg.Text = "";

                tmpLicense.ValidationKey = "YOUR_VALIDATION_KEY";
                tmpLicense.LicenseServiceURL = "http://license.example/service.asmx";
                // The storage mode is set before the serial is checked and set again before Save
                // below.
                tmpLicense.StorageMode = LicenseStorageMode.UseIsolatedStorageWithRoaming;

                // Keys shorter than five characters are refused without contacting the service; a
                // four-character input ends here.
                if (tmpLizenzNummer == null || tmpLizenzNummer.Length < 5)
                {
                    pTbErrorMsg.Text = Localization.EnterLicence.UngültigeLizenz;
                    return false;
                }

                string tmpLog = "Serial: " + tmpLizenzNummer + " # "
                                + "OwnerName: " + pLizenzOwnerName + " # "
                                + "RemainingDay: " + VersionSettings.RemainingDay;

                UsageReporter.LogInfoAsync("SEVA", tmpLog); //Lizenzvalidierung gestartet


                // Contacts the licence service; MaxActivations is read right after this call and
                // later compared with the live activation count.
                var tmpSerial = tmpLicense.GetLicenseFromSerial(tmpLizenzNummer);

                var tmpMaxActivations = tmpLicense.MaxActivations;

                // Only Success falls through to the status checks below; every other result sets a
                // message and returns false.
                switch (tmpSerial)
                {
                    case SerialValidationResult.Success:
                        pTbErrorMsg.Text = Localization.EnterLicence.LizenzErfolgreichFreigeschalten;
                        break;
                    case SerialValidationResult.Failed:
                        // Within Failed the reasons are tried in a fixed order: SerialCodeInvalid
                        // first, then SignatureInvalid. Only when neither has an exception is the
                        // full list of status exceptions shown and logged.
                        var tmpSerialNoInstallationExc = tmpLicense.GetStatusException(LicenseStatus.SerialCodeInvalid);
                        if (tmpSerialNoInstallationExc != null)
                        {
                            pTbErrorMsg.Text = Localization.EnterLicence.ValidierungFehlgeschlagen + "\n" +
                                              "Der Key wurde nicht gefunden (Tippfehler). Bitte den Key kopieren, (Strg-C, Strg-V) und nicht tippen." + "\n" +
                                              tmpSerialNoInstallationExc.Message;
                            return false;
                        }

                        var tmpInvalidExc = tmpLicense.GetStatusException(LicenseStatus.SignatureInvalid);
                        if (tmpInvalidExc != null)
                        {
                            pTbErrorMsg.Text = Localization.EnterLicence.DieserKeyIstNichtGültig + "\n" +
                                               tmpInvalidExc.Message;
                            return false;
                        }

                        var tmpAllExcStr = GetAllStatusExceptions(tmpLicense);
                        pTbErrorMsg.Text = Localization.EnterLicence.FehlerhafterKeyGrund + "\n" + tmpAllExcStr;
                        UsageReporter.LogInfoAsync("SEFA", tmpAllExcStr); //Fehlerhafter Key Grund
                        return false;
                    case SerialValidationResult.NotASerial:
                        pTbErrorMsg.Text = Localization.EnterLicence.DieserKeyHatDasFalscheFormat;
                        return false;
                    default:
                        pTbErrorMsg.Text = Localization.EnterLicence.FalschesSerialValidationResult;
                        return false;
                }



                // From here on the serial lookup succeeded, so the licence status decides the
                // result.
                if (tmpLicense.Status == LicenseStatus.UniqueUsageDaysExceeded)
                {
                    var tmpStr = Localization.EnterLicence.TestzeitraumAbgelaufen;
                    pTbErrorMsg.Text = tmpStr;
                    UsageReporter.LogLicenseInfo("SEUA", tmpLicense); //Testzeitraum Abgelaufen
                    return false;
                }

                if (tmpLicense.Status != LicenseStatus.Valid)
                {
                    // Since only Success reaches this point, the second condition always holds,
                    // and a SignatureInvalid status is shown as the KeineVerbindungZumLizenzserver
                    // message.
                    if (tmpLicense.Status == LicenseStatus.SignatureInvalid && tmpSerial != SerialValidationResult.Failed)
                    {
                        pTbErrorMsg.Text = Localization.EnterLicence.KeineVerbindungZumLizenzserver;
                        return false;
                    }
                    if (tmpLicense.Status == LicenseStatus.UsageDaysExceeded)
                    {
                        pTbErrorMsg.Text = Localization.EnterLicence.DieserKeyWurdeBereitsVerwendet;
                        return false;
                    }

                    // Any other status that is not valid is shown with its name and exception text
                    // and logged together with the licence.
                    var tmpLicenseStatuException = tmpLicense.GetStatusException(tmpLicense.Status);
                    var tmpMessage = string.Format(Localization.EnterLicence.FehlerBeiAktivierungStatus0Exception1,
                        tmpLicense.Status.ToNullString(), tmpLicenseStatuException.ToNullString());
                    pTbErrorMsg.Text = tmpMessage;
                    UsageReporter.LogLicenseInfo("SENV", tmpLicense, tmpLicenseStatuException); //Status Nicht Valid
                    return false;
                }

                var count = tmpLicense.GetCurrentActivationCount();
                // Fails only when the count exceeds the maximum: with MaxActivations 3, a count of
                // 3 gives 0 and passes, while a count of 4 gives -1 and is refused.
                if (tmpMaxActivations - count < 0)
                {
                    var tmpStr = string.Format(Localization.EnterLicence.DieLizenzWurdeBereits,
                                                     count, tmpMaxActivations);
                    pTbErrorMsg.Text = tmpStr;
                    UsageReporter.LogInfoAsync("SEMA", tmpStr); //SerialException Max Activ
                    return false;
                }

                tmpLicense.StorageMode = LicenseStorageMode.UseIsolatedStorageWithRoaming;
                // The licence is saved before serial and owner are written to the user settings,
                // so the settings change only after a successful save.
                tmpLicense.Save();


                AppDataSettings.UserSettings.Serial = tmpLizenzNummer;
                AppDataSettings.UserSettings.OwnerName = pLizenzOwnerName;
                AppDataSettings.UserSettings.Save();

                tmpLog = "Serial: " + tmpLizenzNummer + " # "
                         + "OwnerName: " + pLizenzOwnerName + " # "
                         + "RemainingDay: " + VersionSettings.RemainingDay;
                UsageReporter.LogInfoAsync("SESA", tmpLog); //Serial Aktiviert


                // Runs before the HasKasse test below, which reads VersionSettings.
                VersionSettings.CheckFeatures(tmpLicense);
                pTbErrorMsg.Text = Localization.EnterLicence.LizenzWurdeErfolgreichValidiert;



                // Runs only while RegKassenInProduction is false; setting it to true below makes
                // later activations skip this block. All register documents and bookings are
                // removed, so the production register starts at number 1.
                if (!AppDataSettings.AppSettings.RegKassenInProduction && VersionSettings.HasKasse)
                {
                    //Auto-Umstellung von Demo auf Production
                    var tmpList = new System.Collections.Generic.List<Dokument>();
                    using (var tmpDbContext = new DbDal("DbDal"))
                    {
                        // Register documents are only collected here and are deleted through
                        // DokumentDal after this context is disposed; bookings are removed within
                        // the context.
                        foreach (var tmpDokument in tmpDbContext.Dokumente.Where(x => x.Typ == (int)DokumentTyp.Registrierkasse))
                        {
                            tmpList.Add(tmpDokument);
                        }

                        // Bookings of all four register types are removed, not only
                        // Registrierkasse, and SaveChanges commits this before the documents are
                        // deleted.
                        foreach (var tmpBuchung in tmpDbContext.Buchungen.Where(x =>
                            x.Typ == (int)DokumentTyp.Registrierkasse ||
                            x.Typ == (int)DokumentTyp.KasseOrder ||
                            x.Typ == (int)DokumentTyp.KasseCopy ||
                            x.Typ == (int)DokumentTyp.KasseCash))
                        {
                            tmpDbContext.Buchungen.Remove(tmpBuchung);
                        }

                        tmpDbContext.SaveChanges();
                    }
                    DokumentDal.Delete(tmpList.ToArray());

                    // Register numbering restarts at 1, and it is saved together with the
                    // production flag before all data is reloaded.
                    AppDataSettings.AppSettings.RegistrierkasseNummer = 1;
                    AppDataSettings.AppSettings.RegKassenInProduction = true;
                    AppDataSettings.AppSettings.Save(null, true);

                    AppData.LoadAllDataAndNotify();
                }
            }
            catch (Exception ex)
            {
                ex.HandleException();
                return false;
            }
            finally
            {
                tmpLicense.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Walks every LicenseStatus value and appends each non-null status exception as a newline,
        /// the status name, a newline and the message. It returns an empty string when no status
        /// has an exception, and the caller then shows only the heading text.
        /// </summary>
        private static string GetAllStatusExceptions(CryptoLicense pLicense)
        {
            var retStr = string.Empty;
            var tmpEnums = Enum.GetValues(typeof(LicenseStatus));
            foreach (LicenseStatus tmpEnum in tmpEnums)
            {
                var tmpException = pLicense.GetStatusException(tmpEnum);
                if (tmpException != null)
                {
                    retStr += "\n" + tmpEnum + ":\n" + tmpException.Message;
                }
            }
            return retStr;
        }

    }
}
