/*
 * Runs the first setup window, where the user picks a country, three VAT rates, a currency, a
 * default rate, the small-business exemption, gross or net prices and optional sample data. Once
 * the window has loaded, PageLoaded preselects a country from the UI culture. Each country change
 * or exemption toggle then reruns RbLandChecked, which enables only the editors in the chosen
 * country's row. On "Weiter", BtnWeiterClick writes country-specific settings and unpacks a chart
 * of accounts. It then calls SetCulture to derive rates and currency, saves, and opens
 * Konfig2Page. Closing the window in any way other than the two buttons ends the process.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.LicenseForms
{
    public partial class KonfigPage : DXWindow
    { 
        /// <summary>
        /// Stays false until the window has loaded, so RbLandChecked does nothing while the
        /// controls are still being built.
        /// </summary>
        internal bool IsReady = false;
        /// <summary>
        /// Only the two buttons set this, just before they close the window themselves. Any other
        /// close therefore counts as an abort.
        /// </summary>
        bool _ClosedFine = false;

        internal KonfigPage()
        {
            InitializeComponent();
            Closed += StartPage_Closed;
        }

        /// <summary>
        /// Without a next window, closing here would leave the application with no visible window,
        /// so the process is ended with exit code 0.
        /// </summary>
        private void StartPage_Closed(object pSender, EventArgs pE)
        {
            if (! _ClosedFine)
            {
                Environment.Exit(0);
            }
        }

        private void PageLoaded(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Set before the preselection below, so the Checked event raised by setting a
                // country radio already reaches RbLandChecked.
                IsReady = true;
                
                var culture = CultureInfo.CurrentUICulture;
                // Prefix test on the culture name: "de-AT" selects Austria and "de-CH" selects
                // Switzerland. Every other culture, including "en-US", falls back to Germany, so
                // "Andere" is never preselected.
                if (culture.Name.StartsWith("de-AT"))
                {
                    rbAustria.IsChecked = true;
                }
                else if (culture.Name.StartsWith("de-CH"))
                {
                    rbSchweiz.IsChecked = true;
                }
                else
                {
                    rbDeutschland.IsChecked = true;
                }

                // Runs the enabling logic directly as well, so the editors match the preselected
                // country even when no Checked event ran it.
                RbLandChecked(pSender, pE);
                
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                // Clears any wait cursor even when preselection threw.
                Mouse.OverrideCursor = null;
            }

        }

        async void BtnWeiterClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Set first so the Close() at the end does not exit the process. Once set, it
                // stays true even if a later step throws, so closing the window by hand afterwards
                // will not exit either.
                _ClosedFine = true;
                Mouse.OverrideCursor = Cursors.Wait;
                
                // The backup is restored before any setting below is written, so the choices made
                // in this window are applied on top of the restored data.
                if (rbBeispieldaten.IsChecked.GetValueOrDefault(false))
                {
                    await ZipHelper.ExtractZipFromBackup("Sicherung Mustermann.zip");
                }
                
                // True here means setup already ran once before, so an automatic backup of the
                // existing data is made before it is reconfigured.
                if (AppDataSettings.AppSettings.StartedFirstTime)
                {
                    await ZipHelper.MakeAutoBackup(true, true);
                }

                AppDataSettings.AppSettings.StartedFirstTime = true;
                
                // Exempt businesses charge no VAT. The exemption text set here is only a default:
                // the Germany and Switzerland branches below overwrite it, while Austria and
                // "Andere" keep it.
                if (chkKleinunternehmer.IsChecked.GetValueOrDefault(false))
                {
                    AppDataSettings.AppSettings.VerrechneUst = false;  
                    AppDataSettings.AppSettings.UStBefreiungText = "Umsatzsteuerbefreiung gemäß §6 UStG.";
                }
                else
                {
                    
                    AppDataSettings.AppSettings.UStBefreiungText = "Umsatzsteuerbefreiung gemäß §7 UStG."; 
                    AppDataSettings.AppSettings.VerrechneUst = true; 
                }

                // Switzerland gets fixed Swiss report templates. Any other country strips
                // "-Schweiz" from the current template names, so "Vorlage-Schweiz.repx" becomes
                // "Vorlage.repx".
                if (rbSchweiz.IsChecked.GetValueOrDefault(false))
                {
                    AppDataSettings.AppSettings.AngebotVorlagePfad = @"Vorlage-Schweiz.repx";
                    AppDataSettings.AppSettings.RechnungVorlagePfad = @"Vorlage-Gruppiert-QR-Swiss.repx";
                    AppDataSettings.AppSettings.AuftragVorlagePfad = @"Vorlage-Schweiz.repx";
                    AppDataSettings.AppSettings.GutschriftVorlagePfad = @"Vorlage-Schweiz.repx";

                    // Only Switzerland changes the language. Other countries keep the stored
                    // CurrentLanguage, which SetCulture applies later.
                    AppDataSettings.UserSettings.CurrentLanguage = @"de-CH";
                }
                else
                {
                    AppDataSettings.AppSettings.AngebotVorlagePfad = AppDataSettings.AppSettings.AngebotVorlagePfad.Replace("-Schweiz", "");
                    AppDataSettings.AppSettings.RechnungVorlagePfad = AppDataSettings.AppSettings.RechnungVorlagePfad.Replace("-Schweiz", "");
                    AppDataSettings.AppSettings.AuftragVorlagePfad = AppDataSettings.AppSettings.AuftragVorlagePfad.Replace("-Schweiz", "");
                    AppDataSettings.AppSettings.GutschriftVorlagePfad = AppDataSettings.AppSettings.GutschriftVorlagePfad.Replace("-Schweiz", "");
                    
                    try
                    {
                        // Removes the Swiss template from the templates folder. A failure is
                        // reported but does not stop the setup.
                        File.Delete(Extensions.GetVorlagenPath(@"Vorlage-Schweiz.repx", true));
                    }
                    catch (Exception ex)
                    {
                        Common.HandleException(ex);
                    }
                }
                
                if (rbDeutschland.IsChecked.GetValueOrDefault(false))
                {
                    // Unpacks the German chart of accounts synchronously from the import sample
                    // folder. Switzerland and "Andere" unpack no chart.
                    ZipHelper.ExtractZip(Extensions.GetImportBeispielPath("") + "Kontenplan-Deutschland.zip");
                    AppDataSettings.AppSettings.UStBefreiungText = chkKleinunternehmer.IsChecked.GetValueOrDefault(false) ? "Umsatzsteuerbefreiung gemäß §19 UStG." : "Umsatzsteuerbefreiung gemäß §4 UStG.";
                    AppDataSettings.AppSettings.MandantLand = "Deutschland";
                    // Ust12 and Ust13 are fixed values, independent of what the user typed into
                    // the rate editors.
                    AppDataSettings.AppSettings.Ust12 = 0.19M;
                    AppDataSettings.AppSettings.Ust13 = 0.07M;
                }
                else if (rbAustria.IsChecked.GetValueOrDefault(false))
                {
                    ZipHelper.ExtractZip(Extensions.GetImportBeispielPath("") + "Kontenplan-Österreich.zip");
                }
                
                // Writes fixed company country, UID, postcode, city, phone and IBAN values for
                // Germany. The two Kontenplan settings are ';'-separated lists of three account
                // names, each made from a prefix plus the percent text the editor currently
                // displays.
                if (rbDeutschland.IsChecked.GetValueOrDefault(false))
                {
                    AppDataSettings.AppSettings.StandardLand = "Deutschland";
                    AppDataSettings.AppSettings.MandantUid = "DE123456789";
                    AppDataSettings.AppSettings.MandantPlz = "10115";
                    AppDataSettings.AppSettings.MandantOrt = "Berlin";
                    AppDataSettings.AppSettings.MandantLand = "Deutschland";
                    AppDataSettings.AppSettings.MandantTelefon = "+49 1234 456789";
                    AppDataSettings.AppSettings.MandantIban = "DE491700000122001632";
                    AppDataSettings.AppSettings.KontenplanUmsatzsteuer = "Umsatzsteuer " + rbDe0.DisplayText + ";Umsatzsteuer " + rbDe1.DisplayText + ";Umsatzsteuer " + rbDe2.DisplayText;
                    AppDataSettings.AppSettings.KontenplanErtragskonto = "Umsatzerlöse " + rbDe0.DisplayText + ";Umsatzerlöse " + rbDe1.DisplayText + ";Umsatzerlöse " + rbDe2.DisplayText;
                }
                
                if (rbAustria.IsChecked.GetValueOrDefault(false))
                {
                    AppDataSettings.AppSettings.StandardLand = "Österreich";
                    AppDataSettings.AppSettings.MandantUid = "ATU12345678";
                    AppDataSettings.AppSettings.MandantPlz = "5020";
                    AppDataSettings.AppSettings.MandantOrt = "Salzburg";
                    AppDataSettings.AppSettings.MandantLand = "Österreich";
                    AppDataSettings.AppSettings.MandantTelefon = "+43 1234 123456";
                    AppDataSettings.AppSettings.MandantIban = "AT491700000122001632";
                    AppDataSettings.AppSettings.KontenplanUmsatzsteuer = "Umsatzsteuer " + rbAt0.DisplayText + ";Umsatzsteuer " + rbAt1.DisplayText + ";Umsatzsteuer " + rbAt2.DisplayText;
                    AppDataSettings.AppSettings.KontenplanErtragskonto = "Umsatzerlöse " + rbAt0.DisplayText + ";Umsatzerlöse " + rbAt1.DisplayText + ";Umsatzerlöse " + rbAt2.DisplayText;
                }
                
                // Switzerland always gets its own exemption text, whatever the exemption box says.
                // Rounding to Rappen is switched on only here.
                if (rbSchweiz.IsChecked.GetValueOrDefault(false))
                {
                    AppDataSettings.AppSettings.StandardLand = "Schweiz";
                    AppDataSettings.AppSettings.MandantUid = "CHE-999.999.998";
                    AppDataSettings.AppSettings.MandantPlz = "8027";
                    AppDataSettings.AppSettings.MandantOrt = "Zürich";
                    AppDataSettings.AppSettings.MandantLand = "Schweiz";
                    AppDataSettings.AppSettings.MandantTelefon = "+41 1234 123456";
                    AppDataSettings.AppSettings.MandantIban = "CH491700000122001632";
                    AppDataSettings.AppSettings.UStBefreiungText = "Umsatzsteuerbefreiung gem. Art. 23 Zollgesetz.";
                    AppDataSettings.AppSettings.RappenRundung = true;
                    AppDataSettings.AppSettings.KontenplanUmsatzsteuer = "Umsatzsteuer " + rbSw0.DisplayText + ";Umsatzsteuer " + rbSw1.DisplayText + ";Umsatzsteuer " + rbSw2.DisplayText;
                    AppDataSettings.AppSettings.KontenplanErtragskonto = "Umsatzerlöse " + rbSw0.DisplayText + ";Umsatzerlöse " + rbSw1.DisplayText + ";Umsatzerlöse " + rbSw2.DisplayText;
                }
                
                // "Andere" sets only the account name lists. The company fields and the chart of
                // accounts keep whatever they held before.
                if (rbAndere.IsChecked.GetValueOrDefault(false))
                {
                    AppDataSettings.AppSettings.KontenplanUmsatzsteuer = "Umsatzsteuer " + rbAn0.DisplayText + ";Umsatzsteuer " + rbAn1.DisplayText + ";Umsatzsteuer " + rbAn2.DisplayText;
                    AppDataSettings.AppSettings.KontenplanErtragskonto = "Umsatzerlöse " + rbAn0.DisplayText + ";Umsatzerlöse " + rbAn1.DisplayText + ";Umsatzerlöse " + rbAn2.DisplayText;
                }
                
                AppSettings.StartedFirstTime = true;
                
       
                // Copies MandantLand, which for "Andere" is the previously stored country.
                AppSettings.LandRichtAdr = AppSettings.MandantLand;
                AppSettings.PreiseSindBrutto = rbPreiseBrutto.IsChecked.GetValueOrDefault(false);
                // First save. SetCulture saves both settings objects again once the rates and
                // currency have been set.
                AppSettings.Save(null, true);
                UserSettings.Save();
                
                // Builds a " - "-joined line of domain, user name, OS version, thread culture and
                // "64" or "32" bitness. The line is passed to LogInfoAsync without awaiting it.
                var userInfo = Environment.UserDomainName + " - " + Environment.UserName + " - ";
                userInfo += Environment.OSVersion?.ToString() + " - " + System.Threading.Thread.CurrentThread.CurrentCulture.Name + " - " + (Environment.Is64BitOperatingSystem ? "64" : "32");
                
                UsageReporter.LogInfoAsync("UserData", userInfo, UsageReporter.LogType.I);

                // Must run before the window is hidden: if the currency is rejected, SetCulture
                // throws, the catch below reports it, and the window stays open.
                SetCulture();

                // The next window is shown before this one closes, so the application never runs
                // without a window. Close raises Closed, but _ClosedFine prevents the exit.
                Hide();
        
                var konfigPage2 = new Konfig2Page(false);
                konfigPage2.Show();
                Close();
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
        /// Returns to StartPage. Because this class is itself a Window, GetWindow returns this
        /// window.
        /// </summary>
        void BtnBackClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                _ClosedFine = true;
                var window = Window.GetWindow(this);
               
                window?.Hide();
                
                var startPage = new StartPage();
                startPage.Show();
                
                window?.Close();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            
            
        }

        /// <summary>
        /// Ticking the box forces net prices and rate 1 as the default rate, then locks both
        /// choices. Unticking unlocks them. RbLandChecked then reruns to zero or unlock rate 1.
        /// </summary>
        void KleinunternehmerClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                if (chkKleinunternehmer.IsChecked.GetValueOrDefault(false))
                {
                    rbPreiseNetto.IsChecked = true;
                    // In SetCulture, rbSt0 makes Ust1 the default rate. For Germany and Austria,
                    // RbLandChecked sets that rate to 0 while the exemption is ticked.
                    rbSt0.IsChecked = true;

                    rbSt0.IsEnabled = false;
                    rbSt1.IsEnabled = false;
                    rbSt2.IsEnabled = false;
                }
                else
                {
                    rbSt0.IsEnabled = true;
                    rbSt1.IsEnabled = true;
                    rbSt2.IsEnabled = true;
                }
                
                var preisEnabled = !chkKleinunternehmer.IsChecked.GetValueOrDefault(false);
                rbPreiseBrutto.IsEnabled = preisEnabled;
                rbPreiseNetto.IsEnabled = preisEnabled;
                
                RbLandChecked(pSender, pE);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }

        /// <summary>
        /// Disables all sixteen rate and currency editors, then re-enables the chosen country's
        /// row. For Germany and Austria with the exemption ticked, only the currency stays editable
        /// and rate 1 is forced to 0. Unticking later re-enables the rate but keeps the 0.
        /// Switzerland and "Andere" ignore the exemption.
        /// </summary>
        private void RbLandChecked(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Returns early while the window is still loading.
                if (! IsReady)
                {
                    return;
                }

                SetEnableAll(false);

                if (rbDeutschland.IsChecked.GetValueOrDefault(false))
                {
                    rbDe3.IsEnabled = true;
                    if (chkKleinunternehmer.IsChecked.GetValueOrDefault(false))
                    {
                        rbDe0.EditValue = 0M;
                    }
                    else
                    {
                        rbDe0.IsEnabled = true;
                        rbDe1.IsEnabled = true;
                        rbDe2.IsEnabled = true;
                       
                    }   
                }
                else if (rbAustria.IsChecked.GetValueOrDefault(false))
                {
                    rbAt3.IsEnabled = true;
                    if (chkKleinunternehmer.IsChecked.GetValueOrDefault(false))
                    {
                        rbAt0.EditValue = 0M;
                    }
                    else
                    {
                        rbAt0.IsEnabled = true;
                        rbAt1.IsEnabled = true;
                        rbAt2.IsEnabled = true;
                    } 
                }
                else if (rbSchweiz.IsChecked.GetValueOrDefault(false))
                {
                    rbSw3.IsEnabled = true;
                    rbSw0.IsEnabled = true;
                    rbSw1.IsEnabled = true;
                    rbSw2.IsEnabled = true;
                }
                else if (rbAndere.IsChecked.GetValueOrDefault(false))
                {
                    rbAn3.IsEnabled = true;
                    rbAn0.IsEnabled = true;
                    rbAn1.IsEnabled = true;
                    rbAn2.IsEnabled = true; 
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
        }
        
        /// <summary>
        /// Reads the three rates from the chosen country's row. A fallback applies whenever
        /// GetDecimalFromPercent returns null: for example, a Swiss rate 2 that cannot be read
        /// becomes 0.038. If no country is checked, the currency stays "€" and the rates are left
        /// untouched.
        /// </summary>
        private void SetCulture()
        {
            var currency = "€";
            if (rbDeutschland.IsChecked.GetValueOrDefault(false))
            {
                currency = rbDe3.Text;
                
                AppSettings.Ust1 = Common.GetDecimalFromPercent(rbDe0.DisplayText) ?? 0;
                AppSettings.Ust2 = Common.GetDecimalFromPercent(rbDe1.DisplayText) ?? 0.07M;
                AppSettings.Ust3 = Common.GetDecimalFromPercent(rbDe2.DisplayText) ?? 0.19M;
            }
            else if (rbAustria.IsChecked.GetValueOrDefault(false))
            {
                currency = rbAt3.Text;
                AppSettings.Ust1 = Common.GetDecimalFromPercent(rbAt0.DisplayText) ?? 0;
                AppSettings.Ust2 = Common.GetDecimalFromPercent(rbAt1.DisplayText) ?? 0.10M;
                AppSettings.Ust3 = Common.GetDecimalFromPercent(rbAt2.DisplayText) ?? 0.20M;
            }
            else if (rbSchweiz.IsChecked.GetValueOrDefault(false))
            {
                currency = rbSw3.Text;
                AppSettings.Ust1 = Common.GetDecimalFromPercent(rbSw0.DisplayText) ?? 0.025M;
                AppSettings.Ust2 = Common.GetDecimalFromPercent(rbSw1.DisplayText) ?? 0.038M ;
                AppSettings.Ust3 = Common.GetDecimalFromPercent(rbSw2.DisplayText) ?? 0.08M;
            }
            else if (rbAndere.IsChecked.GetValueOrDefault(false))
            {
                currency = rbAn3.Text;
                AppSettings.Ust1 = Common.GetDecimalFromPercent(rbAn0.DisplayText) ?? 0.00M;
                AppSettings.Ust2 = Common.GetDecimalFromPercent(rbAn1.DisplayText) ?? 0.05M;
                AppSettings.Ust3 = Common.GetDecimalFromPercent(rbAn2.DisplayText) ?? 0.10M;
            }

            // A currency the culture setup rejects is wrapped in a German message naming the
            // currency, logged, shown, and rethrown. BtnWeiterClick's catch then handles it again,
            // so setup stops before the next window opens.
            try
            {
                AppSettings.Waehrung = currency;
                Common.SetCulture(UserSettings.CurrentLanguage);
            }
            catch (Exception ex)
            {
                var e = new Exception("Die  Währung " + currency + " wird nicht unterstützt.", ex);
                Common.HandleException(e);
                Common.ShowExceptionMessageBox(e);
                throw e;
            }

            // If no default-rate radio is checked, StandardUst keeps its stored value. The XAML
            // checks rate 3 initially.
            if (rbSt0.IsChecked.GetValueOrDefault(false))
            {
                AppSettings.StandardUst = AppSettings.Ust1;
            }
            else if (rbSt1.IsChecked.GetValueOrDefault(false))
            {
                AppSettings.StandardUst = AppSettings.Ust2;
            }
            else if (rbSt2.IsChecked.GetValueOrDefault(false))
            {
                AppSettings.StandardUst = AppSettings.Ust3;
            }

            // Mirrors the gross/net choice into the statistics view, then saves and reapplies the
            // culture with the final values.
            UserSettings.ShowStatistikBruttoPreise = rbPreiseBrutto.IsChecked.GetValueOrDefault(false);
            AppSettings.Save(null, true);
            UserSettings.Save();
            Common.SetCulture(UserSettings.CurrentLanguage);
        }
        
        /// <summary>
        /// Sets the enabled state of all four rows in one place, including the currency editors.
        /// The only caller passes false before enabling a single row.
        /// </summary>
        private void SetEnableAll(bool pIsEnabled)
        {
            rbDe0.IsEnabled = pIsEnabled;
            rbDe1.IsEnabled = pIsEnabled;
            rbDe2.IsEnabled = pIsEnabled;
            rbDe3.IsEnabled = pIsEnabled;
            rbAt0.IsEnabled = pIsEnabled;
            rbAt1.IsEnabled = pIsEnabled;
            rbAt2.IsEnabled = pIsEnabled;
            rbAt3.IsEnabled = pIsEnabled;
            rbSw0.IsEnabled = pIsEnabled;
            rbSw1.IsEnabled = pIsEnabled;
            rbSw2.IsEnabled = pIsEnabled;
            rbSw3.IsEnabled = pIsEnabled;
            rbAn0.IsEnabled = pIsEnabled;
            rbAn1.IsEnabled = pIsEnabled;
            rbAn2.IsEnabled = pIsEnabled;
            rbAn3.IsEnabled = pIsEnabled;
        }
    }
}
