/*
 * Keeps state shared by every instance of the settings control: the last selected layout item and
 * a bubbling routed event that asks ancestors to load a panel.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Docking;
using System.ComponentModel;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using System.Runtime.CompilerServices;
using DevExpress.Xpf.Printing;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;
using FontStyle = System.Windows.FontStyle;
using FontWeight = System.Windows.FontWeight;
using FontWeights = System.Windows.FontWeights;
using Orientation = System.Windows.Controls.Orientation;

namespace SelteFen.UserControls
{
    public partial class SettingsUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so the value outlives any one control instance; null until a tab is recorded.
        /// </summary>
        public static BaseLayoutItem LastSelectedTab = null;
        /// <summary>
        /// Bubble routing carries the event from its source up through ancestors; registering the
        /// same name and owner twice throws.
        /// </summary>
        public static RoutedEvent LoadControl = EventManager.RegisterRoutedEvent(
            name: "LoadControl",
            routingStrategy: RoutingStrategy.Bubble,
            handlerType: typeof(ShowEventHandler),
            ownerType: typeof(SettingsUserControl)
        );
    }
}
