// Stand-in for DevExpress.Xpf.Bars and DevExpress.Xpf.Office.UI (DevExpress is not served by any
// package registry). Bar items are shown as WPF menu items: main menus and toolbars are WPF Menus,
// popup menus are WPF ContextMenus; clicking an item raises its ItemClick. A bar manager keeps the
// items of its bars; the bars themselves are not drawn.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    public enum BarContainerType { Top }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : RoutedEventArgs
    {
    }

    /// <summary>A command item of a menu or bar.</summary>
    public class BarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object), typeof(BarItem));

        public event ItemClickEventHandler ItemClick;

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(BarItem), new PropertyMetadata(true));

        /// <summary>Whether the item is shown in its menu or bar.</summary>
        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public string BarItemName { get; set; }

        public object CommandParameter { get; set; }

        /// <summary>The items shown in this item's submenu, or null.</summary>
        internal virtual IEnumerable SubItems => null;

        internal void PerformClick() => ItemClick?.Invoke(this, new ItemClickEventArgs());

        /// <summary>Shows this item in a menu item: its content as header, its sub items as submenu.</summary>
        internal void Prepare(MenuItem pMenuItem)
        {
            pMenuItem.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = this, Path = new PropertyPath(ContentProperty) });
            pMenuItem.Tag = this;
            pMenuItem.IsCheckable = this is BarCheckItem;
            pMenuItem.SetBinding(UIElement.VisibilityProperty, new Binding { Source = this, Path = new PropertyPath(IsVisibleProperty), Converter = new BooleanToVisibilityConverter() });
            pMenuItem.ItemsSource = SubItems;
            pMenuItem.Click -= OnMenuItemClick;
            pMenuItem.Click += OnMenuItemClick;
        }

        private static void OnMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Clicks of submenu items bubble through their parents; each item handles its own.
            if (ReferenceEquals(e.OriginalSource, sender) && ((MenuItem)sender).Tag is BarItem vItem)
                vItem.PerformClick();
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarButtonItem
    {
    }

    public class BarEditItem : BarItem
    {
    }

    /// <summary>A button with a drop-down: its popup menu's items form its submenu.</summary>
    public class BarSplitButtonItem : BarButtonItem
    {
        public bool ActAsDropDown { get; set; }

        public object PopupControl { get; set; }

        internal override IEnumerable SubItems => (PopupControl as ItemsControl)?.Items;
    }

    [ContentProperty(nameof(Items))]
    public class BarSubItem : BarItem
    {
        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        internal override IEnumerable SubItems => Items;
    }

    /// <summary>The menu item that shows a bar item, and likewise its sub items.</summary>
    internal sealed class BarMenuItem : MenuItem
    {
        internal static DependencyObject CreateContainer() => new BarMenuItem();

        internal static void PrepareContainer(DependencyObject pElement, object pItem)
        {
            if (pItem is BarItem vBarItem && pElement is MenuItem vMenuItem) vBarItem.Prepare(vMenuItem);
        }

        protected override DependencyObject GetContainerForItemOverride() => CreateContainer();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is MenuItem || item is Separator;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            PrepareContainer(element, item);
        }
    }

    /// <summary>A row of bar items (a WPF Menu).</summary>
    public class ToolBarControl : Menu
    {
        public ToolBarControl()
        {
            // Only the main menu takes the Alt key.
            IsMainMenu = this is MainMenuControl;
        }

        public bool AllowCustomizationMenu { get; set; }

        public bool ShowDragWidget { get; set; }

        protected override DependencyObject GetContainerForItemOverride() => BarMenuItem.CreateContainer();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is MenuItem || item is Separator;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            BarMenuItem.PrepareContainer(element, item);
        }
    }

    public class MainMenuControl : ToolBarControl
    {
    }

    /// <summary>A context menu of bar items.</summary>
    public class PopupMenu : ContextMenu
    {
        protected override DependencyObject GetContainerForItemOverride() => BarMenuItem.CreateContainer();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is MenuItem || item is Separator;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            BarMenuItem.PrepareContainer(element, item);
        }
    }

    public class BarDockInfo : DependencyObject
    {
        public BarContainerType ContainerType { get; set; }
    }

    [ContentProperty(nameof(Items))]
    public class Bar : FrameworkContentElement
    {
        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        public BarDockInfo DockInfo { get; set; }
    }

    /// <summary>Holds bars around its content; Items are the items of all its bars.</summary>
    public class BarManager : ContentControl
    {
        public BarManager()
        {
            Bars.CollectionChanged += (s, e) =>
            {
                if (e.NewItems == null) return;
                foreach (Bar vBar in e.NewItems)
                {
                    foreach (var vItem in vBar.Items) Items.Add(vItem);
                    vBar.Items.CollectionChanged += (s2, e2) =>
                    {
                        if (e2.NewItems != null)
                            foreach (BarItem vItem in e2.NewItems) Items.Add(vItem);
                    };
                }
            };
        }

        public ObservableCollection<Bar> Bars { get; } = new ObservableCollection<Bar>();

        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        public bool CreateStandardLayout { get; set; }
    }

    /// <summary>A shown link of a bar item.</summary>
    public class BarItemLinkInfo : ContentControl
    {
        public BarItem Item { get; internal set; }

        public BarItemLinkControlBase LinkControl { get; internal set; }
    }

    public class BarItemLinkControlBase : Control
    {
        /// <summary>Opens the submenu of the linked item below this control.</summary>
        internal void OpenPopup(BarItem pItem)
        {
            if (pItem?.SubItems == null) return;
            new PopupMenu { ItemsSource = pItem.SubItems, PlacementTarget = this, Placement = PlacementMode.Bottom, IsOpen = true };
        }
    }

    public class BarSubItemLinkControl : BarItemLinkControlBase
    {
        internal BarItem Item { get; set; }

        public void ShowPopup() => OpenPopup(Item);
    }

    public class LightweightBarItemLinkControl : BarItemLinkControlBase
    {
        public BarItemLinkInfo LinkInfo { get; internal set; }

        public void ShowPopup() => OpenPopup(LinkInfo?.Item);
    }
}

namespace DevExpress.Xpf.Office.UI
{
    public class BarSplitButtonColorEditItem : DevExpress.Xpf.Bars.BarSplitButtonItem
    {
    }
}
