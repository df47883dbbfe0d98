/*
 * Asks for the DHL package that the document screen's DHL export writes into every shipment line.
 * OK closes with DialogResult true and the chosen or typed package in SelectedPackage.
 */
using System.Windows;

namespace SelteFen.Windows
{
    public partial class DHLDefaultPackageSelector : Window
    {
        public DHLDefaultPackageSelector()
        {
            InitializeComponent();
        }

        public string SelectedPackage { get; private set; }

        private void BtnOkClick(object pSender, RoutedEventArgs pE)
        {
            SelectedPackage = cbPackage.Text;
            DialogResult = true;
        }
    }
}
