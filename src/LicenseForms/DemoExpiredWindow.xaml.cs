/*
 * Shows the expired-demo window, and closing it ends the whole process unless a valid licence key
 * was entered. Entering a key disables the button, shows a progress message and validates the key
 * through EnterLicenceControl. On success it marks the close as regular, opens MainWindow and
 * closes itself. The other buttons open the shop page in the default browser or quit.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using SelteFen.Konfig;
using SelteFen.LicenseForms.Localization;
using SelteFen.SubControls;

namespace SelteFen.LicenseForms
{
    /// <summary>
    /// Interaktionslogik für DemoExpiredWindow.xaml
    /// </summary>
    public partial class DemoExpiredWindow : DXWindow
    {
        #region props

        /// <summary>
        /// Set only after a successful key check; while false, closing the window in any way
        /// terminates the application.
        /// </summary>
        private bool _closedFine;

        #endregion

        public DemoExpiredWindow()
        {
            InitializeComponent();

            Closed += StartPage_Closed;
        }


        #region Events

        private void StartPage_Closed(object sender, EventArgs e)
        {
            // Exit code 0 is used for every unplanned close, including the title bar close button.
            if (!_closedFine) Environment.Exit(0);
        }

        private void BtnWeiterClick(object pSender, RoutedEventArgs pE)
        {
            Close();
            Environment.Exit(0);
        }

        private async void BtnKeyEingebenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                btnKeyEingeben.IsEnabled = false;

                tbErrorMsg.Text = StartPageResource.ÜberprüfungDesKeyIstGestartet;

                // Yields once so the dispatcher can draw the wait cursor, the disabled button and
                // the message before the synchronous validation blocks the UI thread.
                await Task.Delay(1);

                // The validator writes its outcome into tbErrorMsg; on failure the window stays
                // open and finally re-enables the button for another try.
                if (EnterLicenceControl.ValidateLicence(tbLizenzKey.Text, string.Empty, tbErrorMsg))
                {
                    // Must come before Close, or the Closed handler would end the process together
                    // with the new main window.
                    _closedFine = true;

                    var window = new MainWindow();

                    Hide();

                    window.Show();

                    Close();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
            finally
            {
                btnKeyEingeben.IsEnabled = true;
                Mouse.OverrideCursor = null;
            }
        }

        private void BtnKeyKaufenClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Process.Start with a URL opens it in the default browser; a failure is reported
                // in a message box.
                System.Diagnostics.Process.Start(@"https://vendor.example/shop?utm_source=SelteFen&utm_medium=exe&utm_campaign=shop");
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

        private void BtnCopyKey(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                tbLizenzKey.Text = "XXXXX-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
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
        ///     ContentRendered Event
        /// </summary>
        private void DemoExpiredWindow_OnContentRendered(object pSender, EventArgs pE)
        {
            Mouse.OverrideCursor = null;
        }

        #endregion
    }
}
