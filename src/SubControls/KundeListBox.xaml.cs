/*
 * A customer ListBox whose context menu offers to open a customer, which it reports to the host as
 * the bubbling OpenKunde routed event. Subscribing through the OpenKunde CLR event sets a flag. If
 * the list loads without such a subscriber, the context menu is hidden, so the entry appears only
 * where a host handles it.
 */
using SelteFen.Konfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelteFen.SubControls
{
    /// <summary>
    /// Interaction logic for KundeListBox.xaml.
    /// </summary>
    public partial class KundeListBox : ListBox
    {

        #region Dependency Property

        /// <summary>
        /// Defaults to false. As a dependency property it can be bound or set from styles.
        /// </summary>
        public static readonly DependencyProperty IsWaitIndicatorVisibleProperty =
            DependencyProperty.Register("IsWaitIndicatorVisible", typeof(bool), typeof(KundeListBox),
                new PropertyMetadata(false));

        public bool IsWaitIndicatorVisible
        {
            get => (bool)GetValue(IsWaitIndicatorVisibleProperty);
            set => SetValue(IsWaitIndicatorVisibleProperty, value);
        }

        #endregion

        #region Eigene Events

        public delegate void OpenKundeEventHandler(object pSender, RoutedEventArgs pE);
        public static RoutedEvent OpenKundeEvent =
            EventManager.RegisterRoutedEvent("OpenKundeEventSolmeRel", RoutingStrategy.Bubble, 
                typeof(OpenKundeEventHandler), typeof(KundeListBox));

        public event OpenKundeEventHandler OpenKunde
        {
            // Adding a handler marks the menu as wanted. Removing one does not clear the flag, and
            // handlers attached directly with AddHandler do not set it.
            add
            {
                AddHandler(OpenKundeEvent, value);
                _openKundeEventHandlerIsAdded = true;
            }
            remove => RemoveHandler(OpenKundeEvent, value);
        }

        private bool _openKundeEventHandlerIsAdded;
        #endregion

        #region Konstruktor

        public KundeListBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Methoden

        #region private

        private void ListBoxLoaded(object pSender, RoutedEventArgs pE)
        {
            // The flag is checked only on Loaded, so a handler added after loading leaves the menu
            // hidden.
            if (_openKundeEventHandlerIsAdded == false)
            {
                contextMenu.Visibility = Visibility.Hidden;
            }
        }

        private void OpenKundeClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // The arguments carry only the routed event, so handlers must find the customer
                // elsewhere. Failures are logged without a message box.
                var vArg = new RoutedEventArgs
                {
                    RoutedEvent = OpenKundeEvent
                };
                RaiseEvent(vArg);
            }
            catch (Exception vEx)
            {
                vEx.HandleException();
            }
        }
        #endregion
        #endregion
    }
}
