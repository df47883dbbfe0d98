/*
 * Routed event arguments that carry an optional text and name for a mail-sending event.
 */
using System.Windows;

namespace SelteFen.SubControls
{
    public class SendMailRoutedEventArgs : RoutedEventArgs
    {
        #region Properties

        public string? Text { get; set; }

        public string? Name { get; set; }
        #endregion
    }
}
