/*
 * Code-behind for a placeholder control whose layout holds a report preview panel; it only loads
 * that layout and offers one method that sets the tooltip.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.PivotGrid;
using SelteFen.UserControls;

namespace SelteFen.UserControls
{
    /// <summary>
    /// Interaktionslogik für DummyUserControl.xaml
    /// </summary>
    public partial class DummyUserControl : UserControl
    {
        public DummyUserControl()
        {
            InitializeComponent();
        }


        public void DoNothing()
        {
            ToolTip = "asdqwe";
        }
    }
}
