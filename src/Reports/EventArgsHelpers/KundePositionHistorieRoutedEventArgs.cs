/*
 * Routed event arguments whose only payload is one KundePositionHistorieViewItem, set by whoever
 * raises the event.
 */
namespace SelteFen.Reports.EventArgsHelpers;

/// <summary>
///     Wird für KundePositionHistorieDokumentListViews benutzt.
/// </summary>
public class KundePositionHistorieRoutedEventArgs : System.Windows.RoutedEventArgs
{
    public DAL.ViewItems.KundePositionHistorieViewItem KundePositionHistorieViewItem { get; set; }
}
