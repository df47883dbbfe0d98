/*
 * The start window of the demo: it shows the edition with the days left, lets the user go on
 * testing (into the first-run setup while it has not run yet, else into the main window), enter a
 * licence key in the licence window, or open the shop. Closing it any other way ends the program,
 * as the demo-expired window does.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.LicenseForms
{
    public partial class StartPage : Window
    {
        /// <summary>
        /// Set when another window takes over; while false, closing ends the program.
        /// </summary>
        private bool _closedFine;

        public StartPage()
        {
            InitializeComponent();

            tbVersion.Text = VersionSettings.VersionText;
            Closed += StartPage_Closed;
        }

        private void StartPage_Closed(object pSender, EventArgs pE)
        {
            if (!_closedFine) Environment.Exit(0);
        }

        private void BtnWeiterClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Window vWindow = AppSettings.StartedFirstTime ? new MainWindow() : new KonfigPage();
                ShowInstead(vWindow);
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnKeyEingebenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The licence window's back button returns to a new start page.
                ShowInstead(new EnterLicenceWindow());
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnKeyKaufenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                System.Diagnostics.Process.Start(@"https://vendor.example/shop?utm_source=SelteFen&utm_medium=exe&utm_campaign=shop");
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnBeendenClick(object pSender, RoutedEventArgs pE)
        {
            Close();
        }

        private void ShowInstead(Window pWindow)
        {
            // Set before Close, so the Closed handler does not end the program.
            _closedFine = true;
            Application.Current.MainWindow = pWindow;
            Hide();
            pWindow.Show();
            Close();
        }

        private void StartPage_OnContentRendered(object pSender, EventArgs pE)
        {
            Mouse.OverrideCursor = null;
        }
    }
}
