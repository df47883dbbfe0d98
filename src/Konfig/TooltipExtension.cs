/*
 * Copies a layout item's tooltip onto the input control it hosts. Setting the attached flag on a
 * LayoutControlItem runs the change callback, which subscribes to the item's Loaded event, and the
 * copy happens when that event fires.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using System.Windows;

namespace SelteFen.Konfig
{
    public class TooltipExtension
    {
        /// <summary>
        /// Defaults to false, and any change of the value, from XAML or
        /// SetUseCaptionTooltipInControl, runs UseCaptionTooltipInControl.
        /// </summary>
        public static readonly DependencyProperty UseCaptionTooltipInControlProperty =
            DependencyProperty.RegisterAttached("UseCaptionTooltipInControl", typeof(bool), typeof(TooltipExtension), new PropertyMetadata(false,
            new PropertyChangedCallback(UseCaptionTooltipInControl)));

        public static bool GetUseCaptionTooltipInControl(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseCaptionTooltipInControlProperty);
        }

        public static void SetUseCaptionTooltipInControl(DependencyObject obj, bool value)
        {
            obj.SetValue(UseCaptionTooltipInControlProperty, value);
        }
        private static void UseCaptionTooltipInControl(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Objects other than a LayoutControlItem are ignored.
            var vLci = d as LayoutControlItem;

            if (vLci != null && (bool)e.NewValue)
            {
                // Waiting for Loaded reads ToolTip and Control as they stand after loading, not as
                // they were when the flag was applied.
                vLci.Loaded += (pS, pArg) =>
                {
                    if (GetUseCaptionTooltipInControl(vLci) && vLci.ToolTip != null && vLci.HasControl)
                    {
                        if (vLci.Control is BaseEdit)
                        {
                            var vEdit = vLci.Control as BaseEdit;
                            if (vEdit != null)
                                vEdit.SetToolTip(vLci.ToolTip);
                        }
                        else
                        {
                            // A control that is neither a BaseEdit nor a FrameworkElement keeps
                            // its own tooltip.
                            var vContent = vLci.Control as FrameworkElement;
                            if (vContent != null)
                                vContent.SetToolTip(vLci.ToolTip);
                        }
                    };
                };
            }
        }
    }
}
