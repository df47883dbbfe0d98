/*
 * Hosts the product editor control, saves its mapped product and the application settings, and
 * tracks edits through a dirty flag that the control's change event sets. The document, customer
 * and custom-field handlers follow one order: offer to save pending edits through AskSaveIfDirty,
 * raise the static ShowControl request so a listener can open the target view, then close this
 * window. IsSaved becomes true only after the product update and both settings calls complete.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DAL.ViewItems;
using SelteFen.Konfig;
using SelteFen.Reports.EventArgsHelpers;
using SelteFen.UserControls;

namespace SelteFen.Windows
{
    /// <summary>
    ///     Interaction logic for ProduktEditWindow.xaml
    /// </summary>
    public partial class ProduktEditWindow
    {
        /// <summary>
        /// Public so callers can check after the window closes whether a save went through; nothing
        /// here sets it back to false.
        /// </summary>
        public bool IsSaved = false;

        /// <summary>
        /// Set on any edit in the hosted control and cleared only by AskSaveIfDirty, whatever the
        /// user answers.
        /// </summary>
        private bool _isDirty;

        public ProduktEditWindow()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the named control exists only once the XAML
            // has been loaded.
            ProduktEditControl.NeedKundeListReload = true;
        }

        public void SetDataContext(Produkt pProdukt)
        {
            // The hosted control inherits this DataContext through the WPF element tree.
            DataContext = pProdukt;
        }

        private void BtnCancelClick(object pSender, RoutedEventArgs pE)
        {
            Close();
        }

        private async Task SaveAsync()
        {
            try
            {
                // The product is mapped first, then stored, then settings are saved and the
                // list-box settings refreshed; an exception at any step skips the rest and leaves
                // IsSaved unchanged.
                var dbProdukt = ProduktEditControl.MapProdukt();
                await ProduktDal.UpdateAsync(dbProdukt, null);
               
                await AppSettings.SaveAsync(null);
                await AppSettingsListBoxes.RefreshAsync(true);

                IsSaved = true;

            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private async void BtnExitClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The wait cursor covers the whole save, and the finally block restores it even
                // when saving throws.
                Mouse.OverrideCursor = Cursors.Wait;
                await SaveAsync();
                // Setting DialogResult closes the dialog and makes ShowDialog return true.
                if (IsSaved)
                {
                    DialogResult = true;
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

        private async void OnFreieFelderClicked(object pSender, RoutedEventArgs pE)
        {
            try
            {
                await AskSaveIfDirty();

                var routedEvt = new ShowEventsArgs()
                {
                    ControlType = ControlType.SettingsControl,
                    Action = ControlAction.SettingsFreieFelder
                };
                // Raised before Close so that listeners handle the request while this window is
                // still open.
                ShowControl?.Invoke(pSender, routedEvt);

                Close();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        /// <summary>
        /// Static, so one subscription receives navigation requests from every instance of this
        /// window.
        /// </summary>
        public static event EventHandler<ShowEventsArgs>? ShowControl;
        private async void OnOpenDokumentClicked(object pSender, KundePositionHistorieRoutedEventArgs pE)
        {
            try
            {
                await AskSaveIfDirty();

                KundePositionHistorieViewItem? historieEntry = pE.KundePositionHistorieViewItem;
                // Matches only when the entry and its Dokument are non-null and Typ has a value,
                // so the cast below cannot meet a null; otherwise the window just closes.
                if (historieEntry is { Dokument: { Typ: not null } })
                {
                    var routedEvt = new ShowEventsArgs()
                    {
                        ControlType = Helpers.GetUserControlName((DokumentTyp)historieEntry.Dokument.Typ!),
                        Action = ControlAction.ActionOpen,
                        OpenId = historieEntry.Dokument.ID
                    };
                    ShowControl?.Invoke(pSender, routedEvt);
                }

                Close();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private async void OnOpenKundeClicked(object pSender, KundePositionHistorieRoutedEventArgs pE)
        {
            try
            {
                await AskSaveIfDirty();

                // Null-conditional access means a missing argument, history item or customer falls
                // through to Close without raising ShowControl.
                Kunde? kunde = pE?.KundePositionHistorieViewItem?.Kunde;
                if (kunde != null)
                {
                    var routedEvt = new ShowEventsArgs()
                    {
                        ControlType = ControlType.KundeControl,
                        Action = ControlAction.ActionOpen,
                        OpenId = kunde.ID
                    };
                    ShowControl?.Invoke(pSender, routedEvt);
                }

                Close();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void ProduktEditControl_OnEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
        {
            _isDirty = true;
        }

        internal async Task AskSaveIfDirty()
        {
            if (!_isDirty)
            {
                return; // no need to ask
            }

            // The question is shown without a cancel option, and any answer other than Yes skips
            // saving.
            if (await Task.Run(() => Helpers.GetQuestionSaveResult(showCancel: false)) == MessageBoxResult.Yes)
            {
                await SaveAsync();
            }

            // Cleared after a No as well, so a later call does not ask again about the same edits.
            _isDirty = false;
        }
    }
}
