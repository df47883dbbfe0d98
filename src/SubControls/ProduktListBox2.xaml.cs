/*
 * A list box whose context menu item raises the bubbling OpenProdukt routed event, so an ancestor
 * element can react to a request to open a product; the list box does no opening itself.
 */
namespace SelteFen.SubControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Konfig;

    /// <summary>
    /// Interaction logic for ProduktListBox2.xaml
    /// </summary>
    public partial class ProduktListBox2
    {
        public static readonly RoutedEvent OpenProduktEvent = EventManager.RegisterRoutedEvent("OpenProduktEventSolmeRel2", RoutingStrategy.Bubble, typeof(OpenProduktEventHandler), typeof(ProduktListBox2));

        public delegate void OpenProduktEventHandler(object sender, RoutedEventArgs e);

        public ProduktListBox2()
        {
            this.InitializeComponent();
        }

        private void OpenProduktClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var eventArg = new RoutedEventArgs
                                   {
                                       RoutedEvent = OpenProduktEvent
                                   };
                // The event is raised from the list box rather than from the menu item, so it
                // bubbles up through the list box's ancestors.
                this.RaiseEvent(eventArg);
            }
            catch (Exception ex)
            {
                // An exception thrown by any handler of the event is passed to
                // Common.HandleException instead of escaping the click.
                Common.HandleException(ex);
            }
        }
    }
}
