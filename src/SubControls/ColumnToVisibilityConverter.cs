/*
 * A multi-value converter that also serves as its own markup extension, turning a flag and a
 * column field name into a Visibility.
 */
namespace SelteFen.SubControls
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;
    using DevExpress.Xpf.Grid;

    public class ColumnToVisibilityConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible when values[0] is true or values[1] names the checkbox selector column;
            // otherwise Hidden, so the element still keeps its layout space.
            return (bool)values[0] || (string)values[1] == "DX$CheckboxSelectorColumn" ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
