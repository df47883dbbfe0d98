// Stand-in for DevExpress.Xpf.Core (DevExpress is not served by any package registry): the themed
// window, drop-down button, wait indicator and tab control, each on the closest WPF type.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Core
{
    /// <summary>The program's window base: a plain WPF window.</summary>
    public class DXWindow : Window
    {
    }

    /// <summary>A button that opens its popup content (a menu or any element) below itself when clicked.</summary>
    public class DropDownButton : Button
    {
        public object PopupContent { get; set; }

        public object PopupControl { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            var vContent = PopupControl ?? PopupContent;
            if (vContent is ContextMenu vMenu)
            {
                vMenu.PlacementTarget = this;
                vMenu.Placement = PlacementMode.Bottom;
                vMenu.IsOpen = true;
            }
            else if (vContent is UIElement vElement)
            {
                new Popup { Child = vElement, PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false, IsOpen = true };
            }
        }
    }

    /// <summary>Shows its content while DeferedVisibility is true.</summary>
    public class WaitIndicator : ContentControl
    {
        public static readonly DependencyProperty DeferedVisibilityProperty =
            DependencyProperty.Register(nameof(DeferedVisibility), typeof(bool), typeof(WaitIndicator),
                new PropertyMetadata(false, (d, e) => ((WaitIndicator)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public WaitIndicator()
        {
            Visibility = Visibility.Collapsed;
        }

        public bool DeferedVisibility
        {
            get => (bool)GetValue(DeferedVisibilityProperty);
            set => SetValue(DeferedVisibilityProperty, value);
        }
    }

    public class DXTabControl : TabControl
    {
        public DXTabItem SelectedContainer =>
            SelectedItem as DXTabItem ?? ItemContainerGenerator.ContainerFromItem(SelectedItem) as DXTabItem;
    }

    public class DXTabItem : TabItem
    {
    }
}
