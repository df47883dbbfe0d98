/*
 * Routed event arguments carrying one ProduktPositionHistorieViewItem to the event's handlers.
 */
namespace SelteFen.Reports.EventArgsHelpers;

public class ProduktPositionHistorieRoutedEventArgs : System.Windows.RoutedEventArgs
{
    public DAL.ViewItems.ProduktPositionHistorieViewItem ProduktPositionHistorieViewItem { get; set; }
}
