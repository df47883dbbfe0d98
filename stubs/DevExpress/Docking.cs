// Stand-in for DevExpress.Xpf.Docking (DevExpress is not served by any package registry). Layout
// groups arrange their items in rows or columns (a WPF Grid), in a group box or as tabs (a WPF
// TabControl); layout control items show a caption beside their control. There is no docking,
// floating or splitting: a saved layout is the selected tab of each named group.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking.Base
{
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        internal SelectedItemChangedEventArgs(BaseLayoutItem pItem, BaseLayoutItem pOldItem)
        {
            Item = pItem;
            OldItem = pOldItem;
        }

        public BaseLayoutItem Item { get; }
        public BaseLayoutItem OldItem { get; }
    }
}

namespace DevExpress.Xpf.Docking
{
    using Grid = System.Windows.Controls.Grid;

    public enum GroupBorderStyle { NoBorder, GroupBox, Tabbed }

    /// <summary>An item of a layout: a caption, its size in the group and whether it is the active one.</summary>
    public class BaseLayoutItem : ContentControl
    {
        static BaseLayoutItem()
        {
            // Layout items only arrange; the keyboard goes to the controls they hold.
            FocusableProperty.OverrideMetadata(typeof(BaseLayoutItem), new FrameworkPropertyMetadata(false));
        }

        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(BaseLayoutItem));

        public static readonly DependencyProperty ShowCaptionProperty =
            DependencyProperty.Register(nameof(ShowCaption), typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(true));

        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register(nameof(ItemHeight), typeof(GridLength), typeof(BaseLayoutItem), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register(nameof(ItemWidth), typeof(GridLength), typeof(BaseLayoutItem), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(BaseLayoutItem),
                new PropertyMetadata(false, (d, e) => ((BaseLayoutItem)d).OnIsActiveChanged((bool)e.NewValue)));

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public bool ShowCaption
        {
            get => (bool)GetValue(ShowCaptionProperty);
            set => SetValue(ShowCaptionProperty, value);
        }

        /// <summary>
        /// In this stub, AllowClose, AllowFloat and AllowHide are plain properties that nothing
        /// reads, so setting them changes nothing; in DevExpress they decide whether the user may
        /// close, float or hide the item.
        /// </summary>
        public bool AllowClose { get; set; } = true;

        public bool AllowFloat { get; set; } = true;

        public bool AllowHide { get; set; } = true;

        public GridLength ItemHeight
        {
            get => (GridLength)GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        public GridLength ItemWidth
        {
            get => (GridLength)GetValue(ItemWidthProperty);
            set => SetValue(ItemWidthProperty, value);
        }

        /// <summary>Activating an item selects it in its tabbed group.</summary>
        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        internal LayoutGroup ParentGroup { get; set; }

        private void OnIsActiveChanged(bool pActive)
        {
            if (pActive && ParentGroup != null) ParentGroup.SelectedTabIndex = ParentGroup.Items.IndexOf(this);
        }
    }

    /// <summary>
    /// A group of layout items: side by side (Orientation), in a group box, or as tabs. The
    /// selected tab is SelectedTabIndex; changing it raises SelectedItemChanged, and so does the
    /// first selection once the group's items are in (old item null).
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class LayoutGroup : BaseLayoutItem
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(LayoutGroup),
                new PropertyMetadata(Orientation.Horizontal, (d, e) => ((LayoutGroup)d).Arrange()));

        public static readonly DependencyProperty GroupBorderStyleProperty =
            DependencyProperty.Register(nameof(GroupBorderStyle), typeof(GroupBorderStyle), typeof(LayoutGroup),
                new PropertyMetadata(GroupBorderStyle.NoBorder, (d, e) => ((LayoutGroup)d).Arrange()));

        public static readonly DependencyProperty SelectedTabIndexProperty =
            DependencyProperty.Register(nameof(SelectedTabIndex), typeof(int), typeof(LayoutGroup),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((LayoutGroup)d).OnSelectedTabIndexChanged()));

        private BaseLayoutItem _lastSelected;

        public LayoutGroup()
        {
            Items.CollectionChanged += (s, e) =>
            {
                foreach (var vItem in Items) vItem.ParentGroup = this;
                _lastSelected = SelectedItem;
                Arrange();
            };
            Arrange();
        }

        public event SelectedItemChangedEventHandler SelectedItemChanged;

        public ObservableCollection<BaseLayoutItem> Items { get; } = new ObservableCollection<BaseLayoutItem>();

        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public GroupBorderStyle GroupBorderStyle
        {
            get => (GroupBorderStyle)GetValue(GroupBorderStyleProperty);
            set => SetValue(GroupBorderStyleProperty, value);
        }

        public int SelectedTabIndex
        {
            get => (int)GetValue(SelectedTabIndexProperty);
            set => SetValue(SelectedTabIndexProperty, value);
        }

        public BaseLayoutItem SelectedItem => SelectedTabIndex >= 0 && SelectedTabIndex < Items.Count ? Items[SelectedTabIndex] : null;

        internal virtual bool IsTabbed => GroupBorderStyle == GroupBorderStyle.Tabbed;

        public override void EndInit()
        {
            base.EndInit();
            if (SelectedItem != null) SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(SelectedItem, null));
        }

        private void OnSelectedTabIndexChanged()
        {
            var vOld = _lastSelected;
            var vNew = SelectedItem;
            if (ReferenceEquals(vOld, vNew)) return;
            _lastSelected = vNew;
            MarkActive();
            SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(vNew, vOld));
        }

        /// <summary>In tabs, the selected item is the active one.</summary>
        private void MarkActive()
        {
            if (!IsTabbed) return;
            var vSelected = SelectedItem;
            foreach (var vItem in Items) vItem.SetCurrentValue(IsActiveProperty, ReferenceEquals(vItem, vSelected));
        }

        /// <summary>Builds the visual of the group anew from its items.</summary>
        private void Arrange()
        {
            MarkActive();
            // Each item can have one visual parent: release them from the previous arrangement.
            switch (Content)
            {
                case TabControl vOldTabs:
                    foreach (var vTab in vOldTabs.Items.OfType<TabItem>()) vTab.Content = null;
                    break;
                case GroupBox vOldBox when vOldBox.Content is Panel vOldPanel:
                    vOldPanel.Children.Clear();
                    break;
                case Panel vOldPanel:
                    vOldPanel.Children.Clear();
                    break;
            }

            if (IsTabbed)
            {
                var vTabs = new TabControl();
                foreach (var vItem in Items)
                {
                    var vTab = new TabItem { Content = vItem };
                    vTab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding { Source = vItem, Path = new PropertyPath(CaptionProperty) });
                    vTab.SetBinding(VisibilityProperty, new Binding { Source = vItem, Path = new PropertyPath(VisibilityProperty) });
                    vTabs.Items.Add(vTab);
                }

                vTabs.SetBinding(Selector.SelectedIndexProperty, new Binding { Source = this, Path = new PropertyPath(SelectedTabIndexProperty), Mode = BindingMode.TwoWay });
                Content = vTabs;
                return;
            }

            var vGrid = new Grid();
            Grid.SetIsSharedSizeScope(vGrid, true);
            var vVertical = Orientation == Orientation.Vertical;
            foreach (var vItem in Items)
            {
                var vSize = new MultiBinding { Converter = SizeConverter.Instance };
                vSize.Bindings.Add(new Binding { Source = vItem, Path = new PropertyPath(VisibilityProperty) });
                vSize.Bindings.Add(new Binding { Source = vItem, Path = new PropertyPath(vVertical ? ItemHeightProperty : ItemWidthProperty) });
                if (vVertical)
                {
                    var vRow = new RowDefinition();
                    BindingOperations.SetBinding(vRow, RowDefinition.HeightProperty, vSize);
                    Grid.SetRow(vItem, vGrid.RowDefinitions.Count);
                    vGrid.RowDefinitions.Add(vRow);
                }
                else
                {
                    var vColumn = new ColumnDefinition();
                    BindingOperations.SetBinding(vColumn, ColumnDefinition.WidthProperty, vSize);
                    Grid.SetColumn(vItem, vGrid.ColumnDefinitions.Count);
                    vGrid.ColumnDefinitions.Add(vColumn);
                }

                vGrid.Children.Add(vItem);
            }

            if (GroupBorderStyle == GroupBorderStyle.GroupBox)
            {
                var vBox = new GroupBox { Content = vGrid };
                vBox.SetBinding(HeaderedContentControl.HeaderProperty, new Binding { Source = this, Path = new PropertyPath(CaptionProperty) });
                Content = vBox;
            }
            else
                Content = vGrid;
        }

        /// <summary>A collapsed item takes no room; a visible one takes its ItemHeight or ItemWidth.</summary>
        private sealed class SizeConverter : IMultiValueConverter
        {
            internal static readonly SizeConverter Instance = new SizeConverter();

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
                values[0] is Visibility vVisibility && vVisibility == Visibility.Collapsed ? new GridLength(0)
                    : values[1] is GridLength vLength ? vLength : GridLength.Auto;

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }
    }

    public class LayoutControlGroup : LayoutGroup
    {
    }

    /// <summary>A group of document panels, always shown as tabs.</summary>
    public class DocumentGroup : LayoutGroup
    {
        internal override bool IsTabbed => true;
    }

    public class LayoutPanel : BaseLayoutItem
    {
    }

    public class DocumentPanel : LayoutPanel
    {
    }

    /// <summary>A control with its caption beside it; captions of one group share a column.</summary>
    [ContentProperty(nameof(Control))]
    public class LayoutControlItem : BaseLayoutItem
    {
        private static readonly ControlTemplate CaptionTemplate = CreateTemplate();

        static LayoutControlItem()
        {
            ItemHeightProperty.OverrideMetadata(typeof(LayoutControlItem), new PropertyMetadata(GridLength.Auto));
        }

        public LayoutControlItem()
        {
            Template = CaptionTemplate;
        }

        public UIElement Control
        {
            get => Content as UIElement;
            set => Content = value;
        }

        public bool HasControl => Control != null;

        private static ControlTemplate CreateTemplate()
        {
            var vRoot = new FrameworkElementFactory(typeof(CaptionGrid));
            var vCaption = new FrameworkElementFactory(typeof(ContentPresenter));
            vCaption.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(CaptionProperty));
            vCaption.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            vCaption.SetValue(MarginProperty, new Thickness(0, 0, 6, 0));
            vCaption.SetBinding(VisibilityProperty, new Binding(nameof(ShowCaption)) { RelativeSource = RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter() });
            var vContent = new FrameworkElementFactory(typeof(ContentPresenter));
            vContent.SetValue(Grid.ColumnProperty, 1);
            vRoot.AppendChild(vCaption);
            vRoot.AppendChild(vContent);
            var vTemplate = new ControlTemplate(typeof(LayoutControlItem)) { VisualTree = vRoot };
            vTemplate.Seal();
            return vTemplate;
        }

        /// <summary>Two columns: the caption (width shared across the group) and the control.</summary>
        internal sealed class CaptionGrid : Grid
        {
            public CaptionGrid()
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "Caption" });
                ColumnDefinitions.Add(new ColumnDefinition());
            }
        }
    }

    /// <summary>Hosts the root layout group. A saved layout holds the selected tab of each named group.</summary>
    [ContentProperty(nameof(LayoutRoot))]
    public class DockLayoutManager : Control
    {
        public static readonly DependencyProperty LayoutRootProperty =
            DependencyProperty.Register(nameof(LayoutRoot), typeof(LayoutGroup), typeof(DockLayoutManager),
                new PropertyMetadata(null, (d, e) => ((DockLayoutManager)d).OnLayoutRootChanged((LayoutGroup)e.OldValue, (LayoutGroup)e.NewValue)));

        static DockLayoutManager()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DockLayoutManager), new FrameworkPropertyMetadata(typeof(DockLayoutManager)));
            IsTabStopProperty.OverrideMetadata(typeof(DockLayoutManager), new FrameworkPropertyMetadata(false));
        }

        public LayoutGroup LayoutRoot
        {
            get => (LayoutGroup)GetValue(LayoutRootProperty);
            set => SetValue(LayoutRootProperty, value);
        }

        protected override int VisualChildrenCount => LayoutRoot == null ? 0 : 1;

        protected override Visual GetVisualChild(int index) => LayoutRoot;

        protected override System.Collections.IEnumerator LogicalChildren =>
            (LayoutRoot == null ? Enumerable.Empty<object>() : new object[] { LayoutRoot }).GetEnumerator();

        private void OnLayoutRootChanged(LayoutGroup pOld, LayoutGroup pNew)
        {
            if (pOld != null)
            {
                RemoveVisualChild(pOld);
                RemoveLogicalChild(pOld);
            }

            if (pNew != null)
            {
                AddLogicalChild(pNew);
                AddVisualChild(pNew);
            }

            InvalidateMeasure();
        }

        private static System.Collections.Generic.IEnumerable<LayoutGroup> Groups(LayoutGroup pGroup) =>
            pGroup == null ? Enumerable.Empty<LayoutGroup>()
                : new[] { pGroup }.Concat(pGroup.Items.OfType<LayoutGroup>().SelectMany(Groups));

        /// <summary>
        /// In this stub, the saved file holds one Group element per group that has a non-empty
        /// Name, with only its SelectedTabIndex. DevExpress instead saves the arrangement of the
        /// layout items, so files from either one do not carry the same content.
        /// </summary>
        public void SaveLayoutToXml(string path) =>
            new XDocument(new XElement("DockLayout", Groups(LayoutRoot).Where(pX => !string.IsNullOrEmpty(pX.Name))
                .Select(pX => new XElement("Group", new XAttribute("Name", pX.Name), new XAttribute("SelectedTabIndex", pX.SelectedTabIndex))))).Save(path);

        /// <summary>
        /// In this stub, restoring matches Group elements to named groups by Name and sets only
        /// SelectedTabIndex. A name with no group is skipped, and a missing index keeps the current
        /// one. Two groups with the same name make ToDictionary throw before anything is applied.
        /// DevExpress instead rebuilds the saved arrangement of the items.
        /// </summary>
        public void RestoreLayoutFromXml(string path)
        {
            var vGroups = Groups(LayoutRoot).Where(pX => !string.IsNullOrEmpty(pX.Name)).ToDictionary(pX => pX.Name);
            foreach (var vElement in XDocument.Load(path).Root?.Elements("Group") ?? Enumerable.Empty<XElement>())
            {
                if (vGroups.TryGetValue((string)vElement.Attribute("Name") ?? string.Empty, out var vGroup))
                    vGroup.SelectedTabIndex = (int?)vElement.Attribute("SelectedTabIndex") ?? vGroup.SelectedTabIndex;
            }
        }
    }
}
