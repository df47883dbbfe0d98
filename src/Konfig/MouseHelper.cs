/*
 * A behavior for a DevExpress bar item link that opens its submenu popup when the mouse enters it,
 * rather than waiting for a click, while UseHoverOverOnMainMenu is true. Attaching hooks Loaded
 * and Unloaded. Loaded adds a MouseEnter handler, Unloaded removes it, and detaching unhooks
 * Loaded and Unloaded.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Bars;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelteFen.Konfig
{
    public class MouseHelper : Behavior<BarItemLinkInfo>
    {
        /// <summary>
        /// Defaults to false, so hover opening stays off unless the property is set.
        /// </summary>
        public static readonly DependencyProperty UseHoverOverOnMainMenuProperty =
            DependencyProperty.Register("UseHoverOverOnMainMenu", typeof(bool), typeof(MouseHelper), new PropertyMetadata(false));

        public bool UseHoverOverOnMainMenu
        {
            get { return (bool)GetValue(UseHoverOverOnMainMenuProperty); }
            set { SetValue(UseHoverOverOnMainMenuProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // LinkControl is checked when the element loads, not when the behavior attaches. Other
            // kinds of link control never get the MouseEnter handler.
            if (AssociatedObject.LinkControl is BarSubItemLinkControl || AssociatedObject.LinkControl is LightweightBarItemLinkControl)
            {
                AssociatedObject.MouseEnter += AssociatedObject_MouseEnter;
            }
        }

        void AssociatedObject_MouseEnter(object sender, MouseEventArgs e)
        {
            if (AssociatedObject != null)
            {
                BarSubItemLinkControl barSubItemLinkControl = AssociatedObject.LinkControl as BarSubItemLinkControl;
                // The flag is read on every mouse entry, so changing it at runtime applies from
                // the next hover.
                if (barSubItemLinkControl != null && UseHoverOverOnMainMenu)
                {
                    barSubItemLinkControl.ShowPopup();
                }
                LightweightBarItemLinkControl lightweightBarItemLinkControl = AssociatedObject.LinkControl as LightweightBarItemLinkControl;
                // A lightweight link control can hold any kind of item, so the item itself must be
                // a BarSubItem before a popup is shown.
                if (lightweightBarItemLinkControl != null && lightweightBarItemLinkControl.LinkInfo.Item is BarSubItem && UseHoverOverOnMainMenu)
                {
                    lightweightBarItemLinkControl.ShowPopup();
                }

            }
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a handler that was never added, as for other control kinds, has no effect.
            AssociatedObject.MouseEnter -= AssociatedObject_MouseEnter;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;

            base.OnDetaching();
        }
    }
}
