/*
 * A list box for documents that adds no behaviour beyond what its XAML declares.
 */
namespace SelteFen.SubControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DokumentListBox.xaml
    /// </summary>
    public partial class DokumentListBox
    {
        public DokumentListBox()
        {
            this.InitializeComponent();
        }
    }
}
