/*
 * Dialog that picks the customers of a serial letter from the cached customer list. The search box
 * filters the list with the customer search of the customer screen; "Alle" selects every listed
 * customer. OK hands the selection on in SelectedKunden and closes with true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
    public partial class KundeSelectWindow
    {
        public List<Kunde> SelectedKunden { get; private set; } = new List<Kunde>();

        public KundeSelectWindow()
        {
            InitializeComponent();

            lbKunden.ItemsSource = Helpers.SearchInKunde(null, AppData.KundeListFilterd, AppSettings.SortKundenAbsteigend).ToList();
        }

        private void TbSearchEditValueChanged(object pSender, EditValueChangedEventArgs pE)
        {
            lbKunden.ItemsSource = Helpers.SearchInKunde(tbSearch.Text, AppData.KundeListFilterd, AppSettings.SortKundenAbsteigend).ToList();
        }

        private void BtnAlleClick(object pSender, RoutedEventArgs pE)
        {
            lbKunden.SelectAll();
        }

        private void BtnExitClick(object pSender, RoutedEventArgs pE)
        {
            SelectedKunden = lbKunden.SelectedItems.Cast<Kunde>().ToList();
            DialogResult = true;
        }

        private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
        {
            DialogResult = false;
        }
    }
}
