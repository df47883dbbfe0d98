/*
 * Keeps a docking layout group visible only while at least one of its child items is visible. Each
 * time the item collection changes, the group's Visibility is bound to a multi-binding over every
 * child's Visibility. The converter folds those values into a single result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Docking;

namespace SelteFen.SubControls
{
    public class HideIfEmptyLayoutGroup : LayoutGroup
    {
        public HideIfEmptyLayoutGroup()
        {
            // The binding is rebuilt from scratch on every add, remove or reset, so its sources
            // always match Items. Until the first change no binding exists, and the group keeps
            // its own Visibility.
            Items.CollectionChanged += (d, e) => UpdateBinding();
        }
        protected virtual void UpdateBinding()
        {
            MultiBinding vBinding = new MultiBinding()
            {
                Converter = new GenericConverter<Visibility>((values) =>
                {
                    // OfType skips values that are not Visibility, such as unset values. Example:
                    // Collapsed, Hidden, Visible gives Visible; Collapsed, Hidden gives Collapsed.
                    return values.OfType<Visibility>().Any(x => x == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
                })
            };
            foreach (BaseLayoutItem item in Items)
                vBinding.Bindings.Add(new Binding() { Source = item, Path = new PropertyPath(VisibilityProperty) });
            this.SetBinding(VisibilityProperty, vBinding);
        }
    }
    class GenericConverter<T> : IMultiValueConverter
    {
        Func<object[], T> ConvertFunction;
        public GenericConverter(Func<object[], T> convertFunction)
        {
            ConvertFunction = convertFunction;
        }
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            return ConvertFunction(values);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Used only in one-way bindings; a two-way binding through this converter would throw
            // here.
            throw new NotSupportedException();
        }

    }
}
