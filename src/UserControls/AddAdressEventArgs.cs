/*
 * Event data of DokumentUserControl.AddAdressVonKunde: the customer whose address is to be taken
 * over.
 */
using System.Windows;
using SelteFen.DAL;

namespace SelteFen.UserControls
{
    public class AddAdressEventArgs : RoutedEventArgs
    {
        public Kunde Value { get; set; }
    }
}
