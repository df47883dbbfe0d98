/*
 * Loads Strato order XML files into a grid, lets the user tick orders and turns the ticked ones
 * into documents of the type passed to the constructor. Reading and importing both run inside
 * Task.Run, so the window stays responsive. Progress text flows back through a Progress<string>
 * into UpdateUi and AppendText. The Orders field is filled by the read and then becomes the grid's
 * item source, so an import works only on orders that the last read loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Grid;
using SelteFen.API.StratoXML;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using Microsoft.Win32;
using AppSettings = SelteFen.AppDataSettings.Localization.AppSettings;

namespace SelteFen.Windows.Import
{
    /// <summary>
    /// Interaktionslogik für StratoImportWindow.xaml
    /// </summary>
    public partial class StratoImportWindow
    {
        private DokumentTyp _dokumentTyp;
        /// <summary>
        /// Replaced as a whole by every successful read, never appended to.
        /// </summary>
        public List<Order> Orders = new List<Order>();

        public StratoImportWindow(DokumentTyp pDokumentTyp)
        {
            Title = "Strato-Bestellungen importieren";
            this._dokumentTyp = pDokumentTyp;
            this.InitializeComponent();
        }
        /// <summary>
        /// Eine oder mehrere XML-Dateien werden in Bestellungen eingelesen.
        /// Die Bestellungen dienen als Datenquelle zum Anzeigen in einer Tabelle.
        /// Der User kann auswählen welche Datensätze importiert werden sollen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnSelectXmlOrdersClick(object sender, RoutedEventArgs e)
        {
            try
            {
                GridOrders.ShowLoadingPanel = true;
                Clear();
                // Created on the UI thread, so Report calls from the background task run UpdateUi
                // on the UI thread, where the text box may be touched.
                IProgress<string> vProgress = new Progress<string>(UpdateUi);

                OpenFileDialog vOfd = new OpenFileDialog
                {
                    Title = "Bitte wählen Sie XML-Bestellungen",
                    Filter = "XML |*.xml",
                    Multiselect = true
                };

                // On cancel, nothing is read and the method returns with the grid left empty.
                if (vOfd.ShowDialog() == true)
                {
                    await Task.Run(() => 
                    {
                        Orders = StratoDAL.ReadXML(vOfd.FileNames, vProgress);
                    });
                }
                else
                {
                    return;
                }
               
                AppendText("Die XML-Bestellungen wurden erfolgreich eingelesen!", false);
                GridOrders.ItemsSource = Orders;
                // Ticks every row, so by default all loaded orders are imported.
                GridOrders.SelectAll();
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true); 
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                // Runs on success and on failure, so the loading panel never stays visible.
                GridOrders.ShowLoadingPanel = false;
            }
        }

        /// <summary>
        /// Importiert die ausgewählten Bestellungen als Dokumente.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnImportClick(object sender, RoutedEventArgs e)
        {
            GridOrders.ShowLoadingPanel = true;
            IProgress<string> vProgress =
                    new Progress<string>(UpdateUi);

            // Sorting by CreationDate imports the oldest order first; for example, an order from
            // the 3rd is imported before one from the 5th, whatever their grid order.
            List<Order> vOrderToBeTaken = GetSelectedOrders().OrderBy(p => p.CreationDate).ToList();
            // The check boxes are read here on the UI thread, because WPF controls cannot be read
            // from inside Task.Run.
            bool vImportCustomers = CbImportCustomers.IsChecked.GetValueOrDefault(false); ;
            bool vImportProdukts= CbImportProducts.IsChecked.GetValueOrDefault(false); ;
            // Counted up inside the background loop and read after the await, so the final message
            // shows how many orders got through.
            int vNoOfOrdersProcessed = 0;
            //Bestellung in die DB schreiben
            try
            {
                string vText = string.Format(AppSettings.StartImporting0Orders, vOrderToBeTaken.Count);
                AppendText(vText);
                
                AppData.ReloadEinstellungen(false);//refresh Nummernkreise
                
                await Task.Run(() =>
                {
                    // With nothing ticked, no caches are loaded and the final message reports 0.
                    if (vOrderToBeTaken.Count > 0)
                    {
                         //Kunden mit e-Mail
                        Dictionary<string, Kunde> vCustomersDict = KundeDal.GetCustomerDictCacheByEmail();
                         //Produkt mit Artikelnummer
                        Dictionary<string, Produkt> vProductDict = ProduktDal.GetProductDictCacheByArtikelnummer();
                        foreach (Order vOrder in vOrderToBeTaken)
                        {
                            // An exception here ends the loop at this order and goes to the catch,
                            // so the closing ready message is not appended.
                            DokumentDal.ImportOrdersFromStrato(vOrder, false, vCustomersDict, vProductDict,vImportCustomers,vImportProdukts,_dokumentTyp);
                            // The prefix increment makes the first report read "1".
                            vProgress.Report($"{++vNoOfOrdersProcessed} {AppSettings.OrdersWereSuccessfullyImported}");
                        }
                    }
                });
                // Runs only after the whole import has finished, so the changed customers are
                // reloaded once.
                await AppData.ReadChangedKundeAsync(pForceReload: false);
                string vText2 = string.Format(AppSettings.Importing0OrdersReady, vNoOfOrdersProcessed);
                AppendText(vText2);
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true); 
                Common.ShowExceptionMessageBox(vEx);
            }
            finally
            {
                GridOrders.ShowLoadingPanel = false;
            }
        }

        /// <summary>
        /// The button is IsCancel, so Esc also runs this and saves the user settings before
        /// closing.
        /// </summary>
        private void BtnAbbruchClick(object sender, RoutedEventArgs e)
        {
            SaveUserData();
            Close();
        }

        /// <summary>
        /// Empties the log and unbinds the grid before a new read fills them again.
        /// </summary>
        private void Clear()
        {
            this.tEResults.Text = string.Empty;
            this.GridOrders.ItemsSource = null;
        }

        /// <summary>
        /// Used as the progress callback for both the read and the import.
        /// </summary>
        public void UpdateUi(string pText)
        {
            AppendText(pText);
        }

        private void AppendText(string pText, bool pNeedNewLine = true)
        {
            // A line break goes before the text unless pNeedNewLine is false; ScrollToEnd keeps
            // the newest line visible.
            if (pNeedNewLine) this.tEResults.Text += Environment.NewLine;
            this.tEResults.Text += pText;
            this.tEResults.ScrollToEnd();
        }

        private List<Order> GetSelectedOrders()
        {
            // The rows all come from Orders, so the Cast<Order> holds for every selected item.
            return GridOrders.SelectedItems.Cast<Order>().ToList();
        }

        private void SaveUserData()
        {
            UserSettings.Save();
        }
    }
}
