/*
 * Adds an "open" context action to a plain ListBox of products. Clicking the menu item re-raises
 * the click as the bubbling OpenProdukt routed event, with the list as source, so any container up
 * the tree can handle it. Exceptions while raising are passed to Common.HandleException instead of
 * escaping the click handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.SubControls
{
    public partial class ProduktListBox : ListBox
    {
        #region Dependency Properties

        /// <summary>
        /// Defaults to false and has no change callback, so setting it only stores a value for
        /// bindings to read.
        /// </summary>
        public static readonly DependencyProperty IsWaitIndicatorVisibleProperty
            = DependencyProperty.Register("IsWaitIndicatorVisible", typeof(bool), typeof(ProduktListBox),
                new PropertyMetadata(false));

        #endregion

        #region Initialisation

        public ProduktListBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public bool IsWaitIndicatorVisible
        {
            get => (bool)GetValue(IsWaitIndicatorVisibleProperty);
            set => SetValue(IsWaitIndicatorVisibleProperty, value);
        }

        #endregion

        #region RoutedEvent

        public delegate void OpenProduktEventHandler(object sender, RoutedEventArgs e);


        // Create a custom routed event by first registering a RoutedEventID
        // This event uses the bubbling routing strategy
        public static readonly RoutedEvent OpenProduktEvent = EventManager.RegisterRoutedEvent(
            "OpenProduktventSolmeRel", RoutingStrategy.Bubble, typeof(OpenProduktEventHandler), typeof(ProduktListBox));

        // Provide CLR accessors for the event
        public event OpenProduktEventHandler OpenProdukt
        {
            add => AddHandler(OpenProduktEvent, value);
            remove => RemoveHandler(OpenProduktEvent, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Wired to the "Öffnen" menu item; sender is that item, but the new event is raised on the
        /// list itself.
        /// </summary>
        private void OpenProduktClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The arguments carry only the event identity, so the item to open is not passed
                // along with it.
                RoutedEventArgs newEventArgs = new RoutedEventArgs(OpenProduktEvent);

                RaiseEvent(newEventArgs);
            }
            catch (Exception ex)
            {
                // An exception thrown by a handler up the route lands here and is not rethrown.
                Common.HandleException(ex);
            }
        }

        #endregion
    }
}
