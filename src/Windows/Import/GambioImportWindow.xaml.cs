/*
 * Fetches orders, customers and products from a Gambio shop for a chosen date range, shows the
 * orders in a grid and turns the selected ones into invoices through
 * DokumentDal.ImportRechnungFromGambioAPI. A fetch fills the _customers and _products fields, and
 * the import reads both, so an import has its full lookup data only after a fetch has finished.
 * Each fetch and each import replaces _cancellationTokenSource, and closing the window cancels
 * whichever one is running. Progress text from background work reaches the log box through
 * Progress<string> and UpdateUi. The chosen document texts are restored from AppSettings and
 * written back to it.
 */
using DevExpress.Xpf.Grid;
using SelteFen.API.GambioAPI;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using SelteFen.UserControls;
using Gambio;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SelteFen.UserControls.Localization;
using LocalizedAppSettings = SelteFen.AppDataSettings.Localization.AppSettings;

namespace SelteFen.Windows.Import
{
    /// <summary>
    /// Interaction logic for GambioImportWindow.xaml
    /// </summary>
    public partial class GambioImportWindow
    {
        /// <summary>
        /// Filled by the last fetch; the import builds its product-by-Id lookup from this list.
        /// </summary>
        private List<GXProduct> _products;
        /// <summary>
        /// Replaced by an empty list at the start of every fetch, then filled with the customers of
        /// the fetched orders; the double-click view and the import both read it.
        /// </summary>
        private List<GXCustomer> _customers;
        /// <summary>
        /// Recreated at the start of each fetch and each import, so a cancel from an earlier run
        /// does not stop the new one; Closing cancels the current instance.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public GambioImportWindow()
        {
            // The XAML sets no Title, so this localized value is not overwritten by
            // InitializeComponent.
            Title = LocalizedAppSettings.GambioBestellungenImportieren;

            InitializeComponent();
            // Has to run after InitializeComponent, because it fills the combo boxes created
            // there.
            SetTexteValues();
            Closing += GambioImportWindow_Closing;
        }

        /// <summary>
        /// Stores the IDs of the selected texts so that SetTexteValues can select them again next
        /// time. A selected placeholder's ID is stored too, so the placeholder comes back, and an
        /// empty selection stores null. The cancel at the end stops a running fetch or import, and
        /// the fetch's catch then shows no error.
        /// </summary>
        private void GambioImportWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            AppSettings.GambioSelectedExtratexId = (cbListExtraText.SelectedItem as DokText)?.ID;
            AppSettings.GambioSelectedHaupttextId = (cbListHaupttext.SelectedItem as DokText)?.ID;
            AppSettings.GambioSelectedKopftextId = (cbListKopftext.SelectedItem as DokText)?.ID;
            AppSettings.GambioSelectedSchlusstextId = (cbListSchlusstext.SelectedItem as DokText)?.ID;
            AppSettings.Save();
            _cancellationTokenSource.Cancel();
        }

        private void ImportGambioCredentials(object sender, RoutedEventArgs e)
        {
            try
            {
                // Expects a text file with three lines in the order website, username, password,
                // which is the order ExportGambioCredentials writes.
                OpenFileDialog fileDialog = new OpenFileDialog
                {
                    Title = SettingsUserControlResource.BitteWählenSieEineZugangsdatenDatei,
                    Filter = "Txt |*.txt"
                };
                bool? result = fileDialog.ShowDialog();

                if (result != null && (bool)result)
                {
                    if (File.Exists(fileDialog.FileName))
                    {
                        // Encoding.Default is the system ANSI code page, the same encoding the
                        // export uses, so special characters come back unchanged.
                        string[] file = File.ReadAllLines(fileDialog.FileName, Encoding.Default);

                        AppSettings.GambioWebsiteUrl = file[0];
                        AppSettings.GambioUsername = file[1];
                        AppSettings.GambioPassword = file[2];
                        AppSettings.Save();
                    }
                    else
                    {
                        MessageBox.ShowInformation(SettingsUserControlResource.DieZugangsdatenDateiExistiertNicht, "");
                    }
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                ex.ShowExceptionMessageBox();
            }
        }

        private void ExportGambioCredentials(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog
                {
                    FileName = "Gambio Zugangsdaten",
                    Title = LocalizedAppSettings.PleaseSelectTheExportPath,
                    Filter = "Txt |*.txt"
                };


                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Stores the current box contents first, so the file holds what is on screen
                    // and not older saved values.
                    SaveGambioUserData();

                    // The line order must match the indexes that ImportGambioCredentials reads
                    // back.
                    string fileContent = AppSettings.GambioWebsiteUrl + Environment.NewLine
                                                                      + AppSettings.GambioUsername + Environment.NewLine
                                                                      + AppSettings.GambioPassword + Environment.NewLine;

                    File.WriteAllText(fileDialog.FileName, fileContent, Encoding.Default);
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                ex.ShowExceptionMessageBox();
            }
        }

        private void SaveGambioUserData()
        {
            AppSettings.GambioUsername = TeUsername.Text;
            AppSettings.GambioPassword = TePassword.Text;
            // Only one trailing slash is removed: "shop/" becomes "shop", but "shop//" becomes
            // "shop/".
            AppSettings.GambioWebsiteUrl = TeWebsiteURL.Text.EndsWith("/") ? TeWebsiteURL.Text.Substring(0, TeWebsiteURL.Text.Length - 1) : TeWebsiteURL.Text;
            AppSettings.Save();
        }

        private void MainDataGrid_OnMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
        {
            try
            {
                // Uses the focused row, not the selection, so with several rows selected the
                // details are shown for the row under focus.
                var row = GridOrders.GetFocusedRow();
                if (row is GXOrder vOrder)
                {
                    // Matched by email among the customers of the last fetch; this is null when
                    // nothing matches or no fetch has run yet, and the detail window then receives
                    // null.
                    GXCustomer vCustomer = _customers?.FirstOrDefault(pX => pX.Email == vOrder.Customer.Email);
                    Window vWindow = new GambioOrderItemsWindow(vOrder, vCustomer) { Owner = GetWindow(this) };
                    vWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                ex.ShowExceptionMessageBox();
            }
        }

        private async void BtnGetOrdersClick(object pSender, RoutedEventArgs pE)
        {
            _customers = new List<GXCustomer>();

            try
            {
                _cancellationTokenSource = new CancellationTokenSource();

                SaveGambioUserData();
                // Empties the log and the grid and resets the first-line flag, so the new log
                // starts without a leading line break.
                Clear();

                GridOrders.ShowLoadingPanel = true;

                DateTime vStartDatum = DateFrom.DateTime.Date;
                // Moves the end bound to midnight after the chosen day, e.g. a To value of the
                // 12th at 15:40 becomes the 13th at 00:00, so the whole last day lies below it.
                DateTime vBisDatum = DateTo.DateTime.Date.AddDays(1);

                // Created on the UI thread, so each report is posted back to that thread and
                // UpdateUi may touch the text box even when the DAL reports from other threads.
                IProgress<string> vProgress = new Progress<string>(UpdateUi);
                GambioDAL vGambioDal = new GambioDAL(AppSettings.GambioUsername,
                    AppSettings.GambioPassword,
                    AppSettings.GambioWebsiteUrl);

                AppendText(LocalizedAppSettings.StartToGettingOrders);

                List<GXOrder> vOrders =
                    await vGambioDal.GetOrdersAsyncv3_13_1_0(vStartDatum, vBisDatum, vProgress, _cancellationTokenSource);

                AppendText(LocalizedAppSettings.FinishedToRetrieveOrders);

                AppendText("Start requesting customers.. (GetCustomerAsync parallel- batch of 10)");

                // Customers are only requested when the order request returned a list.
                if (vOrders != null)
                {
                    _customers = await
                        vGambioDal.GetCustomerv3_13_1_0ByIdForOrdersAsync(vOrders, vProgress, _cancellationTokenSource);
                }

                AppendText("End requesting customers.. (GetCustomerAsync parallel- batch of 10)");

                AppendText(LocalizedAppSettings.StartingToRetrieveProducts);

                _products = await vGambioDal.GetProductsv3_13_1_0Async(_cancellationTokenSource);

                AppendText(LocalizedAppSettings.FinishedToRetrieveProducts);

                // Newest order numbers come first, e.g. Ids 7, 12, 9 are shown as 12, 9, 7.
                GridOrders.ItemsSource = vOrders?.OrderByDescending(pX => pX.Id);
            }
            catch (Exception ex)
            {
                // Once cancellation was requested, for instance by closing the window, any
                // exception is dropped without a message.
                if (!_cancellationTokenSource.IsCancellationRequested)
                {
                    // Es gibt keinen Zugriff auf die Gambio API für den eingestellten Cloud-Tarif.
                    if (ex.Message != null && ex.Message.Contains("Ein Zugang zur API ist in Ihre"))
                    {
                        // The match depends on the exact wording of the shop's reply; any other
                        // text falls through to the general handler below.
                        Common.HandleException(ex);
                        MessageBox.ShowError(
                            string.Format(LocalizedAppSettings.EsIstFolgendesProblemAufgetreten + Environment.NewLine + Environment.NewLine + "{0}",
                                "Gambio-Fehler: Der Zugriff auf die API ist in Ihrem Tarif nicht enthalten. Um die API nutzen zu können, müssen Sie einen anderen Cloud-Plan buchen"), "", ex.Message);
                        return;
                    }
                    Common.HandleException(ex);
                    ex.ShowExceptionMessageBox();
                }
            }
            finally
            {
                // Runs after success, error and cancel alike, so the grid is never left covered by
                // the loading panel.
                GridOrders.ShowLoadingPanel = false;
            }
        }

        private async void BtnImportClick(object pSender, RoutedEventArgs pE)
        {
            GridOrders.ShowLoadingPanel = true;

            IProgress<string> vProgress = new Progress<string>(UpdateUi);
            // The selection and the text choices are read here on the UI thread, because the loop
            // below runs inside Task.Run and must not touch the controls.
            List<GXOrder> vSelectedOrders = GetSelectedOrders();
            DokText vKopftext = cbListKopftext.SelectedItem as DokText;
            DokText vSchlusstext = cbListSchlusstext.SelectedItem as DokText;
            DokText vExtratext = cbListExtraText.SelectedItem as DokText;
            DokText vHaupttext = cbListHaupttext.SelectedItem as DokText;

            _cancellationTokenSource = new CancellationTokenSource();
            try
            {
                string vMessage = string.Format(LocalizedAppSettings.StartImporting0Orders, vSelectedOrders.Count);
                AppendText(vMessage);

                AppData.ReloadEinstellungen(false);
                var gambioDal = new GambioDAL(AppSettings.GambioUsername,
                    AppSettings.GambioPassword,
                    AppSettings.GambioWebsiteUrl);

                var vKundenByEmailCache =
                    new Dictionary<string, SelteFen.DAL.Kunde>();
                // Walking the list backwards while keeping the first key means the last entry per
                // email wins: for A and B both with email x, B is added and A is skipped. Null
                // entries and null emails are skipped, and keys compare case-sensitively.
                foreach (var vKunde in AppData.KundeList.Reverse())
                {
                    if (vKunde?.Email != null && !vKundenByEmailCache.ContainsKey(vKunde.Email))
                    {
                        vKundenByEmailCache.Add(vKunde.Email, vKunde);
                    }
                }

                var vApiKundenByEmailCache =
                    new Dictionary<string, GXCustomer>();
                // A reversed copy is walked, so with the keep-first rule the last fetched
                // customer per email wins, and the field keeps its order.
                var vCustomersReversed = _customers?.AsEnumerable().Reverse().ToList();
                if (vCustomersReversed != null)
                {
                    foreach (var vKunde in vCustomersReversed)
                    {
                        if (!vApiKundenByEmailCache.ContainsKey(vKunde.Email))
                        {
                            vApiKundenByEmailCache.Add(vKunde.Email, vKunde);
                        }
                    }
                }
                var vProduktsByNameCache =
                    new Dictionary<string, SelteFen.DAL.Produkt>();

                // Same last-entry-wins rule as for customers, here keyed by product name.
                var vProduktList = ProduktDataAccess.GetAll();
                vProduktList?.Reverse();

                if (vProduktList != null)
                {
                    foreach (var vProdukt in vProduktList)
                    {
                        if (!vProduktsByNameCache.ContainsKey(vProdukt.Name))
                        {
                            vProduktsByNameCache.Add(vProdukt.Name, vProdukt);
                        }
                    }
                }

                // Keyed by the shop's product Id, and products without an Id are left out; two
                // products with the same Id make ToDictionary throw before any order is imported.
                var vApiProduktsByIdCache = (_products ?? new List<GXProduct>())
                    .Where(pX => pX.Id.HasValue)
                    .ToDictionary(pX => pX.Id.Value, pY => pY);

                // These sets start empty for each import and are shared by every order of this
                // run.
                var vProductsAddedOrUpdated = new HashSet<string>();
                var vKundenAddedOrUpdated = new HashSet<string>();


                // Orders are imported one after another, each awaited before the next.
                // Cancellation is checked only between orders, so an order that has started is
                // finished.
                await Task.Run(async () =>
                {
                    for (int vIndex = 0; vIndex < vSelectedOrders.Count; vIndex++)
                    {
                        if (_cancellationTokenSource.IsCancellationRequested)
                        {
                            break;
                        }

                        // _countriesCache is a field, so countries gathered here carry over to
                        // later imports while the window is open.
                        await DokumentDal.ImportRechnungFromGambioAPI(vSelectedOrders[vIndex], vKopftext,
                            vSchlusstext, vExtratext, vHaupttext, gambioDal,
                            _countriesCache, vKundenByEmailCache, vApiKundenByEmailCache,
                            vProduktsByNameCache, vApiProduktsByIdCache,
                            vProductsAddedOrUpdated, vKundenAddedOrUpdated);

                        // The count is of finished orders, e.g. after the third order the report
                        // starts with "3".
                        vProgress.Report((vIndex + 1) + " " + LocalizedAppSettings.OrdersWereSuccessfullyImported);
                    }
                });

                // After the loop the settings are saved and the shared application data is
                // reloaded, so the rest of the program sees what the import wrote.
                AppSettings.Save();
                await AppData.RefreshAll();
                AppData.ProduktList.RaiseCollectionChanged();

                string vFinishMessage = string.Format(LocalizedAppSettings.Importing0OrdersReady, vSelectedOrders.Count);
                AppendText(vFinishMessage);
            }
            catch (Exception pEx)
            {
                Common.HandleException(pEx);
                pEx.ShowExceptionMessageBox();
            }
            finally
            {
                GridOrders.ShowLoadingPanel = false;
            }
        }

        /// <summary>
        /// Close raises Closing, which stores the text choices and cancels any running fetch or
        /// import.
        /// </summary>
        private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Close();
            }
            catch (Exception pEx)
            {
                Common.HandleException(pEx);
            }
        }

        /// <summary>
        /// Cast throws if a selected item is not a GXOrder; the grid is only filled with fetched
        /// GXOrder lists. An empty selection gives an empty list, and the import then reports zero
        /// orders.
        /// </summary>
        private List<GXOrder> GetSelectedOrders()
        {
            return GridOrders.SelectedItems.Cast<GXOrder>().ToList();
        }

        /// <summary>
        /// Binds each combo box to the invoice texts of one kind, then puts a placeholder with a
        /// fixed ID at the top. A text whose ID matches the saved setting is selected again;
        /// otherwise the placeholder is selected. The insert only happens when ItemsSource is a
        /// List&lt;DokText&gt;.
        /// </summary>
        private void SetTexteValues()
        {
            SettingsUserControl.DataBindTexte(null, cbListKopftext,
                DokumentTyp.Rechnung, DokumentTextTyp.Kopftext,
                AppData.DokTextList, false, false);

            SettingsUserControl.DataBindTexte(null, cbListExtraText,
                DokumentTyp.Rechnung, DokumentTextTyp.Extratext,
                AppData.DokTextList, false, false);

            SettingsUserControl.DataBindTexte(null, cbListHaupttext,
                DokumentTyp.Rechnung, DokumentTextTyp.Haupttext,
                AppData.DokTextList, false, false);

            SettingsUserControl.DataBindTexte(null, cbListSchlusstext,
                DokumentTyp.Rechnung, DokumentTextTyp.Schlusstext,
                AppData.DokTextList, false, false);

            // maual add for not config
            var vDokText = new DokText { ID = 30000 };
            (cbListKopftext.ItemsSource as List<DokText>)?.Insert(0, vDokText);
            cbListKopftext.SelectedItem = (cbListKopftext.ItemsSource as List<DokText>)?.FirstOrDefault(x => x.ID == AppSettings.GambioSelectedKopftextId) ?? vDokText;

            vDokText = new DokText { ID = 30001 };
            (cbListHaupttext.ItemsSource as List<DokText>)?.Insert(0, vDokText);
            cbListHaupttext.SelectedItem = (cbListHaupttext.ItemsSource as List<DokText>)?.FirstOrDefault(x => x.ID == AppSettings.GambioSelectedHaupttextId) ?? vDokText;

            vDokText = new DokText { ID = 30002 };
            (cbListExtraText.ItemsSource as List<DokText>)?.Insert(0, vDokText);
            cbListExtraText.SelectedItem = vDokText;
            cbListExtraText.SelectedItem = (cbListExtraText.ItemsSource as List<DokText>)?.FirstOrDefault(x => x.ID == AppSettings.GambioSelectedExtratexId) ?? vDokText;

            vDokText = new DokText { ID = 30003 };
            (cbListSchlusstext.ItemsSource as List<DokText>)?.Insert(0, vDokText);
            cbListSchlusstext.SelectedItem = vDokText;
            cbListSchlusstext.SelectedItem = (cbListSchlusstext.ItemsSource as List<DokText>)?.FirstOrDefault(x => x.ID == AppSettings.GambioSelectedSchlusstextId) ?? vDokText;
        }

        /// <summary>
        /// The first call after Clear or after the window opens writes no leading line break, even
        /// when one is asked for. Each entry is stamped with month/day/two-digit year and 24-hour
        /// time, and the caret and scroll position move to the end so the newest entry stays
        /// visible.
        /// </summary>
        private void AppendText(string pText, bool pNeedNewLine = true)
        {
            if (_firstLineInOutput)
            {
                pNeedNewLine = false;
                _firstLineInOutput = false;
            }

            if (pNeedNewLine)
            {
                tEResults.Text += Environment.NewLine;
            }

            tEResults.Text += $"{DateTime.Now:MM/dd/yy H:mm:ss}:  " + pText;
            tEResults.CaretIndex = tEResults.Text.Length;
            tEResults.ScrollToEnd();
        }

        private bool _firstLineInOutput = true;

        /// <summary>
        /// Lives as long as the window and is handed to every import call.
        /// </summary>
        private Dictionary<long, GXCountry> _countriesCache =
            new Dictionary<long, GXCountry>();

        /// <summary>
        /// Target of the Progress&lt;string&gt; objects, so it is called on the UI thread.
        /// </summary>
        public void UpdateUi(string pText)
        {
            AppendText(pText);
        }

        private void Clear()
        {
            tEResults.Text = string.Empty;
            GridOrders.ItemsSource = null;
            _firstLineInOutput = true;
        }

        /// <summary>
        /// Writes the boxes to the settings without fetching anything.
        /// </summary>
        private void BtnSaveUserDataClick(object pSender, RoutedEventArgs pE)
        {
            SaveGambioUserData();
        }
    }
}
