/*
 * Fetches shop orders for a date range through WooCommerceDAL, shows them in a grid and imports
 * the selected ones as documents of the type passed to the constructor. Each remote call runs
 * inside Task.Run and reports progress lines to the results box through a Progress<string> created
 * on the UI thread. Customers and products are loaded once per window and kept in public fields,
 * while orders are reloaded on every fetch. The import reads those cached lists, so it only finds
 * customers and products once a fetch has filled them. Shop access data lives in UserSettings,
 * bound two-way to the text boxes, and can be written to or read from a three-line text file.
 */
using DevExpress.Data;
using DevExpress.Xpf.Core;
using SelteFen.API.Wordpress_WoocommerceAPI;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using SelteFen.Windows.Import;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WooCommerceNET;
using WooCommerceNET.Base;
using WooCommerceNET.WooCommerce.v3;
using AppSettings = SelteFen.AppDataSettings.Localization.AppSettings;

namespace SelteFen.Windows.Import
{
    /// <summary>
    /// Interaktionslogik für WooCommerceImportWindow.xaml
    /// </summary>
    public partial class WooCommerceImportWindow : DXWindow
    {
        /// <summary>
        /// Document type handed to DokumentDal for every imported order.
        /// </summary>
        private Konfig.DokumentTyp _dokumentTyp;


        /// <summary>
        /// Filled on the first fetch only and reused by later imports; each key is a shop product
        /// and its value holds that product's variations.
        /// </summary>
        public Dictionary<Product, List<Variation>> WooCommerceProductsWithVariationsInMemory = new Dictionary<Product, List<Variation>>();
        public List<Order> Orders = new List<Order>();
        public List<Customer> WooCommerceCustomersInMemory = new List<Customer>();

        #region GeneratedMtehods
        /// <summary>
        /// Title is set from the localized text here because the window's XAML does not set one.
        /// </summary>
        public WooCommerceImportWindow(Konfig.DokumentTyp pDokumentTyp)
        {
            _dokumentTyp = pDokumentTyp;
            Title = AppSettings.WordpressWooCommerceBestellungenImportieren;

            InitializeComponent();
        }
        #endregion

        #region Events
        /// <summary>
        /// Saves the typed access data, then loads customers (first time only), the orders in the
        /// range, and products (first time only). The grid is filled as soon as orders arrive,
        /// before products are loaded.
        /// </summary>
        private async void BtnGetOrdersClick(object sender, RoutedEventArgs e)
        {
            try
            {
                GridOrders.ShowLoadingPanel = true;

                // Persists the values bound to the access-data text boxes so the fetch and later
                // sessions use what was just typed.
                SaveUserData();



                // Empties only the log and the grid; the customer and product caches survive, so a
                // second fetch skips those downloads.
                Clear();


                var vDateFrom = DateFrom.DateTime;
                // One day is added so that orders placed during the chosen end day fall before the
                // upper bound: 1–31 March becomes 1 March to 1 April.
                var vDateTo = DateTo.DateTime.AddDays(1);




                // Created on the UI thread, so UpdateUi callbacks raised from the background tasks
                // run back on the UI thread and can touch tEResults.
                var vProgress = new Progress<string>(UpdateUi);

                // An empty result also counts as not loaded, so a shop with no customers is asked
                // again on every fetch.
                if (!WooCommerceCustomersInMemory.Any())
                {
                    // No leading newline because Clear has just emptied the log.
                    AppendText(AppSettings.StartingToRetrieveCustomers, false);

                    await Task.Run(async () =>
                    {
                        WooCommerceCustomersInMemory = await WooCommerceDAL.GetCustomers(vProgress);
                    });

                    AppendText(AppSettings.FinishedToRetrieveCustomers, true);
                }

                AppendText(AppSettings.StartToGettingOrders, true);

                await Task.Run(async () =>
                {
                    Orders = await WooCommerceDAL.GetOrders(vDateFrom, vDateTo, vProgress);
                });

                AppendText(AppSettings.FinishedToRetrieveOrders, true);

                GridOrders.ItemsSource = Orders;

                if (!WooCommerceProductsWithVariationsInMemory.Any())
                {
                    AppendText(AppSettings.StartingToRetrieveProducts, true);

                    await Task.Run(async () =>
                    {
                        WooCommerceProductsWithVariationsInMemory = await WooCommerceDAL.GetProductsWithVariations(vProgress);
                    });

                    AppendText(AppSettings.FinishedToRetrieveProducts, true);
                }

            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
            finally
            {
                GridOrders.ShowLoadingPanel = false;
            }
        }

        /// <summary>
        /// Imports the selected orders oldest first, optionally with their customers and products.
        /// Customers and products are written before any order, so the lookup caches built
        /// afterwards already contain them.
        /// </summary>
        private async void BtnImportClick(object sender, RoutedEventArgs e)
        {

            GridOrders.ShowLoadingPanel = true;

            IProgress<string> vProgress = new Progress<string>(UpdateUi);
            var vImportCustomers = CbImportCustomers.IsChecked.GetValueOrDefault(false);
            var vOrderToBeTaken = GetSelectedOrders().OrderBy(p => p.date_created).ToList();

            var vImportProdukts = CbImportProducts.IsChecked.GetValueOrDefault(false);

            var vZahlung = CbZahlung.IsChecked.GetValueOrDefault(false);


            var vStatusCompleted = CbStatusCompleted.IsChecked.GetValueOrDefault(false);

            if (vStatusCompleted)
            {
                // With "Nur abgeschlossene Bestellungen" checked, selected orders in any other
                // status are silently dropped and not counted.
                vOrderToBeTaken = vOrderToBeTaken.Where(x => x.status == "completed").ToList();
            }

            var vNoOfOrdersProcessed = 0;

            try
            {
                var vInfoText = string.Format(AppSettings.StartImporting0Orders , vOrderToBeTaken.Count);

                AppendText(vInfoText);

                AppDataSettings.AppData.ReloadEinstellungen();

                await Task.Run(() =>
                {


                    if (vImportCustomers)
                    {
                        // Orders with customer_id 0 or null are skipped, and the HashSet removes
                        // duplicates when one customer has several orders.
                        var vOrderCustomersKeys = vOrderToBeTaken.Where(x => x.customer_id > 0).Select(y => y.customer_id.Value).ToHashSet();
                        KundeDal.ImportCustomersFromWooCommerce(WooCommerceCustomersInMemory.Where(x => vOrderCustomersKeys.Contains(x.id.Value)).ToList(), vProgress);
                    }

                    if (vImportProdukts)
                    {
                        var vOrderProduktKeys = GetLineItemKeys(vOrderToBeTaken);
                        // A cached product is taken when its SKU or id matches a line-item key, or
                        // when "productId - variationId" for one of its variations does. Example:
                        // product 42 with variations 7 and 8 matches a line item keyed "42 - 7".
                        var vFiltered = WooCommerceProductsWithVariationsInMemory.Where(x => vOrderProduktKeys.Contains(x.Key.sku) || vOrderProduktKeys.Contains(x.Key.id.ToString()) || (x.Key.variations.Any() && vOrderProduktKeys.Overlaps(x.Key.variations.Select(y => x.Key.id + " - " + y)))).ToList();
                        ProduktDal.ImportProductsFromWooCommerce(vFiltered, vProgress);
                    }


                    if (vOrderToBeTaken.Count > 0)
                    {

                        // Both lookup dictionaries are built once and shared by every order in the
                        // loop, not rebuilt per order.
                        var vKundeBestehendDictionary = KundeDal.GetCustomerDictCacheByEmail();
                        var vProduktBestehendDictionary = ProduktDal.GetProductDictCacheWoocommerce();


                        foreach (var vItem in vOrderToBeTaken)
                        {
                            DokumentDal.ImportOrdersFromWooCommerce(vItem, vZahlung, vKundeBestehendDictionary, vProduktBestehendDictionary, vImportCustomers, _dokumentTyp);

                            // If one order throws, the loop stops, earlier orders stay imported,
                            // and the catch block shows the error instead of the finish text.
                            vProgress.Report(++vNoOfOrdersProcessed + " " + AppSettings.OrdersWereSuccessfullyImported);
                        }

                    }

                });

                // Runs only after every order was imported without an exception.
                AppDataSettings.AppData.ReadChangedKunde();

                var vFinishText = string.Format(AppSettings.Importing0OrdersReady, vNoOfOrdersProcessed);

                AppendText(vFinishText);

            }

            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
            finally
            {
                GridOrders.ShowLoadingPanel = false;
            }


        }

        /// <summary>
        /// Collects, for every line item, its SKU when not blank plus an id key: "42" for product
        /// 42 without a variation, or "42 - 7" when variation_id is 7. A variation_id of 0 counts
        /// as no variation.
        /// </summary>
        private HashSet<string> GetLineItemKeys(List<Order> pOrderToBeTaken)
        {
            var vProduktKeys = new HashSet<string>();
            foreach (var vLineItem in pOrderToBeTaken.SelectMany(x => x.line_items))
            {
                var vSku = vLineItem.sku;

                if (!string.IsNullOrWhiteSpace(vSku))
                    vProduktKeys.Add(vSku);

                // The ternary yields null when there is no variation, and concatenating null
                // leaves just the product id, e.g. "42".
                var vProductVariationId = vLineItem.product_id + (vLineItem.variation_id != null && vLineItem.variation_id != 0 ? " - " + vLineItem.variation_id : null);

                if (!string.IsNullOrWhiteSpace(vProductVariationId))
                    vProduktKeys.Add(vProductVariationId);
            }

            return vProduktKeys;
        }


        /// <summary>
        /// Saves the access data before closing so edits made without fetching are kept.
        /// </summary>
        private void BtnAbbruchClick(object sender, RoutedEventArgs e)
        {
            SaveUserData();
            Close();
        }


        #endregion

        #region Methods
        private void Clear()
        {
            tEResults.Text = string.Empty;

            GridOrders.ItemsSource = null;
        }

        /// <summary>
        /// Target of every Progress&lt;string&gt; in this window; each report becomes a new line in
        /// the log.
        /// </summary>
        public void UpdateUi(string pText)
        {
            AppendText(pText);
        }

        /// <summary>
        /// Zum Control den Text anhängen mit einem neuen Absatz
        /// </summary>
        /// <param name="pText"></param>
        private void AppendText(string pText, bool pNeedNewLine = true)
        {
            // Callers pass false for the first line after the log was cleared, so it does not
            // start with an empty line.
            if (pNeedNewLine)
                tEResults.Text += Environment.NewLine;

            tEResults.Text += pText;

            tEResults.ScrollToEnd();
        }

        private List<Order> GetSelectedOrders()
        {
            // The grid is bound to Orders, so every selected row is an Order.
            return GridOrders.SelectedItems.Cast<Order>().ToList();
        }

        private void SaveUserData()
        {
            UserSettings.Save();
        }

        #endregion

        #region Credentials Methods

        /// <summary>
        /// Reads a text file whose first three lines are URL, consumer key and consumer secret, in
        /// that order, and stores them in UserSettings. A file with fewer lines throws an
        /// IndexOutOfRangeException, which the catch block reports.
        /// </summary>
        private void ImportCredentials(object sender, RoutedEventArgs e)
        {
            try
            {
                var vOpenFileDialog = new OpenFileDialog
                {
                    Title = SettingsUserControlResource.BitteWählenSieEineZugangsdatenDatei,
                    Filter = "Txt |*.txt"
                };


                if (vOpenFileDialog.ShowDialog() == true)
                {
                    if (File.Exists(vOpenFileDialog.FileName))
                    {
                        var vAllLines = File.ReadAllLines(vOpenFileDialog.FileName);

                        UserSettings.WooCommerceWebsiteUrl = vAllLines[0];
                        UserSettings.WooCommerceUserKey = vAllLines[1];
                        UserSettings.WooCommerceUserSecret = vAllLines[2];
                        UserSettings.Save();
                    }
                    else
                    {
                        MessageBox.ShowInformation(SettingsUserControlResource.DieZugangsdatenDateiExistiertNicht, "");
                    }
                }

            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
        }

        /// <summary>
        /// Writes URL, key and secret each on its own line, the layout that ImportCredentials reads
        /// back.
        /// </summary>
        private void ExportCredentials(object sender, RoutedEventArgs e)
        {

            try
            {
                var vSaveFileDialog = new System.Windows.Forms.SaveFileDialog
                {
                    FileName = "WooCommerce Zugangsdaten Datei",
                    Title = AppSettings.PleaseSelectTheExportPath,
                    Filter = "Txt |*.txt"
                };

                if (vSaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var vValidationText = UserSettings.WooCommerceWebsiteUrl + Environment.NewLine +
                                          UserSettings.WooCommerceUserKey + Environment.NewLine +
                                          UserSettings.WooCommerceUserSecret + Environment.NewLine;


                    File.WriteAllText(vSaveFileDialog.FileName, vValidationText, System.Text.Encoding.Default);
                }

            }
            catch (Exception ex)
            {
                ex.HandleException();
                ex.ShowExceptionMessageBox();
            }
        }
        #endregion
    }
}
