/*
 * Reads four kinds of attachment into a bound collection once the control is loaded, then
 * activates the attachment panel. The collection is the DataContext, so the grid's {Binding} shows
 * whatever Load puts into it. Selecting the home panel raises a bubbling routed event asking an
 * ancestor to show the start control, with a wait cursor set around it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.UserControls
{
    // ReSharper disable once UnusedMember.Global
    public partial class AnhaengeUserControl
    {
        /// <summary>
        /// The constructor passes this instance to DataContext once, so assigning a new list to
        /// this property later does not rebind the grid.
        /// </summary>
        public SolmeRelList<Anhang> Anhangs { get; set; } = new SolmeRelList<Anhang>();
        
        // ReSharper disable once AssignNullToNotNullAttribute
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent(nameof(LoadControl), RoutingStrategy.Bubble, typeof(ShowEventHandler), typeof(AnhaengeUserControl));

        
        /// <summary>
        /// Handlers attach to the routed event rather than a delegate field, so any ancestor can
        /// handle it as it bubbles.
        /// </summary>
        public event ShowEventHandler ShowControl {add => AddHandler(LoadControl, value); remove => RemoveHandler(LoadControl, value); }

        public AnhaengeUserControl()
        {
            // ReSharper disable once MemberCanBePrivate.Global
            InitializeComponent();
            DataContext = Anhangs;

            Loaded += AnhaengeUserControl_Loaded;
        }
        
        private async void AnhaengeUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added to the visual tree, which reads
            // and loads the list again.
            try
            {
                var x = await ReadAllAnhaenge();
                Anhangs.Load(x);
                anhaengePanel.IsActive = true;
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
            }
        }
        
        private async Task<List<Anhang>> ReadAllAnhaenge()
        {
            // Only these four attachment kinds are requested.
            return await AnhangDal.ReadAsync(null, false, AnhangTyp.Buchung, AnhangTyp.Dokument, 
                AnhangTyp.Kunde, AnhangTyp.Produkt);
        }

        private async void PanelsDocumentGroupSelectedItemChanged(object pSender, DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs e)
        {
            // Without this check, the designer would try to navigate when the panel selection
            // changes.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            try
            {
                // The outer handler shows a message box as well, and only runs if the inner
                // handler's own call throws.
                try
                {
                    var panelDocumentGroup = pSender as DevExpress.Xpf.Docking.DocumentGroup;
                    if (panelDocumentGroup != null)
                        if (Equals(panelDocumentGroup.SelectedItem, homePanel))
                        {
                            Mouse.OverrideCursor = Cursors.Wait;
                            try
                            {
                                NavigateHome();
                            }
                            finally
                            {
                                SetMouseNull();
                            }
                        }
                }
                catch (Exception exception)
                {
                    Common.HandleException(exception);
                }
            }
            catch (Exception exception)
            {
                Common.HandleException(exception);
                Common.ShowExceptionMessageBox(exception);
            }
        }
        
        private void NavigateHome()
        {
            var startEvent = new ShowEventsArgs
            {
                ControlType = ControlType.StartControl,
                RoutedEvent = LoadControl
            };
            // The handlers run before this returns, so the cursor is cleared only after the host
            // has responded.
            RaiseEvent(startEvent);
        }
        
        private static void SetMouseNull()
        {
            Mouse.OverrideCursor = null;
        }
    }
}
