/*
 * Chooses the total-summary cell template for each grid column, giving the checkbox selector
 * column its own template.
 */
namespace SelteFen.SubControls
{
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Grid;

    public class SummaryTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Template { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Every other column falls back to the view's own TotalSummaryItemTemplate.
            return ((GridColumnData)item).Column.FieldName == "DX$CheckboxSelectorColumn" ? this.Template : ((GridColumnData)item).View.TotalSummaryItemTemplate;
        }
    }
}
