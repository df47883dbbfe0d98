/*
 * Loads marketplace orders for a date range and shows each one in a grid together with the
 * shipment fees charged for it. The order list, the financial events and then the details of each
 * order are fetched on a worker thread. Progress messages reach the log box on the UI thread. The
 * orders are then left-joined to the fee records by order ID and sorted by purchase date. The
 * status checkboxes keep an In filter on the status column up to date, and the import button
 * passes the selected rows one by one to the document import.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data.Filtering;
using System.Windows.Input;
using SelteFen.DAL;
using SelteFen.API.AmazonAPI;
using SelteFen.API.AmazonAPI.SP_API;
using SelteFen.AppDataSettings.Localization;
using SelteFen.Konfig;
using Order = SellingPartnerAPI.OrderAPI.Model.Order;
using static SelteFen.AppDataSettings.Localization.AppSettings;

namespace SelteFen.Windows.Import;

public partial class AmazonImportWindow
{
    /// <summary>
    /// Passed unchanged to every import call, so the caller has to set it before the user imports.
    /// </summary>
    public SelteFen.Konfig.DokumentTyp _DokumentTyp { get; set; }


    /// <summary>
    /// These are the operands of the In filter on the status column, so they must match the
    /// OrderStatus values shown in that column.
    /// </summary>
    internal const string ShippedK = "Shipped";
    internal const string CanceledK = "Canceled";
    internal const string PendingK = "Pending";
    
    /// <summary>
    /// Checked and Unchecked share one handler per checkbox, so toggling in either direction
    /// rebuilds the status filter.
    /// </summary>
    public AmazonImportWindow()
    {
        Title = AppSettings.ImportAmazonOrders;
        InitializeComponent();
        CbShipped.Checked   += CbShipped_OnChecked;
        CbShipped.Unchecked += CbShipped_OnChecked;
        
        CbCanceled.Checked   += CbCanceled_Checked;
        CbCanceled.Unchecked += CbCanceled_Checked;

        CbPending.Checked += CbPending_Checked;
        CbPending.Unchecked += CbPending_Checked;
    }

    private async void BtnGetOrdersClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            // Settings are saved first, then the log and the grid are emptied, so a failed fetch
            // never leaves the previous results on screen.
            SaveUserData();
            Clear();
            AppendText(AppSettings.StartToGettingOrders, false);
            mainDataGrid.ShowLoadingPanel = true;
            
            var vMarketPlaceIdList = new List<string>();

            // The marketplace setting holds IDs separated by semicolons, e.g. "A;B" gives
            // ["A","B"]. A blank setting gives an empty list.
            if (!string.IsNullOrWhiteSpace( AppDataSettings.AppSettings.AmazonMarketplaceID))
            {
                vMarketPlaceIdList = AppDataSettings.AppSettings.AmazonMarketplaceID.Split(';').ToList();
            }
            
            var vDateFrom = DateFrom.DateTime;
            var vDateTo = DateTo.DateTime;
            
            // The limit compares fractional days: a span of 180.5 days is rejected and one of
            // exactly 180.0 passes. The early return still runs finally, so the loading panel is
            // hidden again.
            var vDateRangeDays = (vDateTo - vDateFrom).TotalDays;

            if (vDateRangeDays > 180)
            {
                MessageBox.ShowInformation(AppSettings.DerDatumsbereichKannMaximal180TageBetragen, "");
                return;
            }
            
            List<Order>? vOrders = null;
            List<AmazonOrderMerged> vOrdersWithDetails = new();
            List<SellingPartnerAPI.FinanceAPI.Model.FinancialEvents>? vEvents = null; 

            // Progress is created here on the UI thread, so Report calls from the worker are
            // posted back to that thread, where UpdateUi writes to the text box.
            IProgress<string> vProgress = new Progress<string>(UpdateUi);
            // These flags are set through out parameters inside the worker lambda and read after
            // the await completes.
            bool vIsThrottleReached = false;
            bool vIsThrottleReachedFinancialApi = false;
            bool vIsThrottleReachedOrderItems = false;
            
            await Task.Run(() =>
            {
                
                vOrders = AmazonSPApiDAL.GetOrders(vDateFrom, vDateTo, vProgress, out vIsThrottleReached,vMarketPlaceIdList);
                
                vEvents = AmazonSPApiDAL.GetFinancialEvents(vDateFrom, vDateTo, vProgress, out vIsThrottleReachedFinancialApi);
                vProgress.Report(AppSettings.StartToRetrieveOrderItems);
                
                if (vOrders != null)
                {
                    for (var vIndex = 0; vIndex < vOrders.Count; vIndex++)
                    {
                        var vOrder = vOrders[vIndex];

                        // Retries the same order after every throttled attempt, waiting 10 seconds
                        // each time, so the loop moves on only after an unthrottled result.
                        do
                        {
                            vIsThrottleReachedOrderItems = false;
                            
                            var vOrderMerged = AmazonSPApiDAL.GetOrderDetails(vOrder.AmazonOrderId, vOrder, vProgress, out vIsThrottleReachedOrderItems);
                            
                            // When there are more than 30 orders, every attempt from the 26th
                            // order onward is followed by a 1.4 s pause. With 40 orders, 15 orders
                            // are paced, adding at least 21 seconds.
                            if (vOrders.Count > 30 && vIndex > 24)
                            {
                                System.Threading.Thread.Sleep(1400);
                            }
                            
                            // The result of a throttled attempt is thrown away and never added to
                            // the list.
                            if (vIsThrottleReachedOrderItems)
                            {
                                const int vMilliseconds = 10000;
                                
                                vProgress.Report($"Throttle limit reached... Waiting {vMilliseconds /1000 } seconds...");
                                System.Threading.Thread.Sleep(vMilliseconds);
                            }
                            else
                            {
                                vOrdersWithDetails.Add(vOrderMerged);
                                // The count shown is vIndex + 1, so the first order reports 1.
                                vProgress.Report(string.Format(AppSettings.OrdersAndItemsAreRetrievedSuccessfully, vIndex + 1));
                            }
                        
                        } while (vIsThrottleReachedOrderItems);

                    }
                }
            });

            if (vIsThrottleReached)
            {
                AppendText(AppSettings.NotAllOrdersFetchedThrottLimitReached);
            }
            
            if (vIsThrottleReachedFinancialApi)
            {
                AppendText(AppSettings.NotFetchedThrottleLimitReached);
            }
            
            if (vIsThrottleReachedOrderItems)
            {
                AppendText(AppSettings.NotAllOrderItemsFetchedThrottLimitReached);
            }

            var vShipmentOrderFees = MappingShipmentOrderFees(vEvents);
            
            var vOrdersAndShipmentFees = JoinOrdersAndTransactions(vOrdersWithDetails, vShipmentOrderFees);
            
            // The final order is ascending by purchase date, which replaces the descending order
            // used inside the join.
            mainDataGrid.ItemsSource = vOrdersAndShipmentFees.OrderBy(x => x.OrderWithOrderItems.Order.PurchaseDate).ToList();
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
        finally
        {
            mainDataGrid.ShowLoadingPanel = false;
        }
    }
 
    /// <summary>
    /// Left outer join on AmazonOrderId. An order with two matching shipment events yields two
    /// rows, and an order with no match yields one row whose Fee is null.
    /// </summary>
    private static IEnumerable<OrderAndShipmentFee> JoinOrdersAndTransactions(List<AmazonOrderMerged> pOrders, List<ShipmentOrderFee> pShipmentOrderFees)
    {
        //join OrdersWithDetails AmazonOrderMerged on AmazonOrderId with ShipmentOrderFees on AmazonOrderId
        return from vOrder in pOrders.OrderByDescending(pX => pX.Order.PurchaseDate)
            join vShipmentOrderFee in pShipmentOrderFees on vOrder.Order.AmazonOrderId equals vShipmentOrderFee.AmazonOrderId into
                vJoined
            from vRow in vJoined.DefaultIfEmpty()
            select new OrderAndShipmentFee
            {
                OrderWithOrderItems = vOrder,
                Fee = vRow
            };
    }

    /// <summary>
    /// Flattens the shipment events of all returned event groups and builds one fee record per
    /// shipment event, including events that have no fee list. Only the first shipment item's fee
    /// list is read. A repeated fee type overwrites the earlier amount, and unknown types are
    /// ignored.
    /// </summary>
    private static List<ShipmentOrderFee> MappingShipmentOrderFees(IEnumerable<SellingPartnerAPI.FinanceAPI.Model.FinancialEvents> pEvents)
    {
        var vResult = new List<ShipmentOrderFee>();
               
        foreach (var vEvent in pEvents.SelectMany(pX => pX.ShipmentEventList))
        {
            var vOrderFee = new ShipmentOrderFee();
            vOrderFee.AmazonOrderId = vEvent.AmazonOrderId;
        
            var vFeeList = vEvent.ShipmentItemList.FirstOrDefault()?.ItemFeeList;
        
            if (vFeeList != null)
            {
                foreach (var vFee in vFeeList)
                {
                    switch (vFee.FeeType)
                    {
                        case "FBAPerUnitFulfillmentFee":
                            vOrderFee.FBAPerUnitFulfillmentFeeAmount = vFee.FeeAmount.CurrencyAmount;
                            break;
                        case "Commission":
                            vOrderFee.CommissionAmount = vFee.FeeAmount.CurrencyAmount;
                            break;
                        case "FixedClosingFee":
                            vOrderFee.FixedClosingFeeAmount = vFee.FeeAmount.CurrencyAmount;
                            break;
                        case "GiftwrapChargeback":
                            vOrderFee.GiftwrapChargebackAmount = vFee.FeeAmount.CurrencyAmount;
                            break;
                        case "ShippingChargeback":
                            vOrderFee.ShippingChargebackAmount = vFee.FeeAmount.CurrencyAmount;
                            break;
                        case "VariableClosingFee":
                            vOrderFee.VariableClosingFeeAmount = vFee.FeeAmount.CurrencyAmount;
                            break;
                    }
                }
            }
        
            vResult.Add(vOrderFee);
        }
        
        return vResult;
    }
  
    
    /// <summary>
    /// The selection and the payment checkbox are read on the UI thread before the worker starts,
    /// because the worker cannot access controls.
    /// </summary>
    private async void BtnImportClick(object pSender, RoutedEventArgs pE)
    {
        mainDataGrid.ShowLoadingPanel = true;
        
        var vOrderAndShipmentFees = GetSelectedOrdersAndShipmentFees();
        var vZahlung = CbZahlung.IsChecked ?? false;
        
        try
        {
            
            var vTxt = string.Format(AppSettings.StartImporting0Orders, vOrderAndShipmentFees.Count);
            AppendText(vTxt);

            // Settings are reloaded before the batch and saved after it succeeds.
            AppDataSettings.AppData.ReloadEinstellungen();
            
            await Task.Run(() =>
            {
                // Both dictionaries start empty for each import and are the same instances for
                // every row, so entries added while importing one order are visible to the later
                // ones.
                Dictionary<string, Kunde> vKundenList = [];
                Dictionary<string, Produkt> vProdukte = [];
                
                foreach (var vData in vOrderAndShipmentFees)
                {
                    // An exception on any row ends the loop, skips the remaining rows and reaches
                    // the catch below through the await.
                    DokumentDal.ImportRechnungFromAmazonMarketplaceAPI(vData, vKundenList, vProdukte, vZahlung, _DokumentTyp);
                }
                      
            });
            
            AppDataSettings.AppSettings.Save();
            
            var vSuccessTxt = string.Format(AppSettings.Importing0OrdersReady, vOrderAndShipmentFees.Count);
            AppendText(vSuccessTxt);
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
        finally
        {
            mainDataGrid.ShowLoadingPanel = false;
        }
    }

    private void MainDataGrid_OnMouseDoubleClick(object pSender, MouseButtonEventArgs pE)
    {
        try
        {
            // Shows the items of the focused order, as the Gambio import does.
            if (mainDataGrid.GetFocusedRow() is OrderAndShipmentFee vRow)
            {
                Window vWindow = new AmazonOrderItemsWindow(vRow.OrderWithOrderItems.Order, vRow.OrderWithOrderItems.OrderItems) { Owner = GetWindow(this) };
                vWindow.ShowDialog();
            }
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
    }

    private void SaveUserData()
    {
        AppDataSettings.AppSettings.Save();
    }

    
    /// <summary>
    /// Saves the settings before closing, the same as the fetch does. A failure to save keeps the
    /// window open and shows the error.
    /// </summary>
    private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            SaveUserData();
            Close();
        }
        catch (Exception vEx)
        {
            Common.HandleException(vEx);
            Common.ShowExceptionMessageBox(vEx);
        }
    }
    
    
    /// <summary>
    /// If all three status boxes are now unchecked, the whole status filter is cleared and every
    /// status is shown; otherwise only this status is added or removed.
    /// </summary>
    private void CbShipped_OnChecked(object pSender, RoutedEventArgs pE)
    {
        if (CheckIfAllUnchecked())
        {
            return;
        }
        
        AddOrRemoveFilter(ShippedK, CbShipped);
    }
    
    private void CbPending_Checked(object pSender, RoutedEventArgs pE)
    {
        if (CheckIfAllUnchecked())
        {
            return;
        }
        
        AddOrRemoveFilter(PendingK, CbPending);
    }
    
    private void CbCanceled_Checked(object pSender, RoutedEventArgs pE)
    {
        if (CheckIfAllUnchecked())
        {
            return;
        }
        
        AddOrRemoveFilter(CanceledK, CbCanceled);
    }

    /// <summary>
    /// Copies the grid selection into a new list, casting each item to the row type, so later
    /// selection changes do not affect an import already running.
    /// </summary>
    private List<OrderAndShipmentFee> GetSelectedOrdersAndShipmentFees()
    {
        var vResult = new List<OrderAndShipmentFee>();
        
        foreach (OrderAndShipmentFee vSelectedItem in mainDataGrid.SelectedItems)
        {
            vResult.Add(vSelectedItem);
        }

        return vResult;
    }
    
    public void UpdateUi(string pText) => AppendText(pText);
    /// <summary>
    /// The newline is written before the text, so a message passed with false starts the log
    /// without a blank first line.
    /// </summary>
    private void AppendText(string pText, bool pNeedNewLine = true)
    {
        if (pNeedNewLine)
        {
            tEResults.Text += Environment.NewLine;    
        }
        
        tEResults.Text += pText;
        tEResults.ScrollToEnd();
    }
    
    private void Clear()
    {
        tEResults.Text = string.Empty;
        mainDataGrid.ItemsSource = null;
    }

    /// <summary>
    /// Edits the existing In operator in place, or creates one, then clears the column filter and
    /// merges the operator back. For example, checking Shipped gives In('Shipped'), checking
    /// Pending next gives In('Shipped','Pending'), and then unchecking Shipped leaves
    /// In('Pending').
    /// </summary>
    private void AddOrRemoveFilter(string pCurrentStatus, CheckBox pCb)
    {
        var vFilterCriteria = mainDataGrid.GetColumnFilterCriteria(colOrderStatus) as InOperator;

        if (pCb.IsChecked ?? false)
        {
            if (vFilterCriteria != null)
            {
                vFilterCriteria.Operands.Add(pCurrentStatus);
            }
            else
            {
                vFilterCriteria = new InOperator(colOrderStatus.FieldName, new List<string> { pCurrentStatus });
            }
        }
        else
        {
            if (vFilterCriteria != null)
            {
                vFilterCriteria.Operands.Remove(pCurrentStatus);
            }
        }

        mainDataGrid.ClearColumnFilter(colOrderStatus);
        mainDataGrid.MergeColumnFilters(vFilterCriteria);
    }

    /// <summary>
    /// Clears the status filter as a side effect whenever it returns true.
    /// </summary>
    private bool CheckIfAllUnchecked()
    {
        if ((CbCanceled.IsChecked ?? false) == false && (CbPending.IsChecked ?? false) == false &&
            (CbShipped.IsChecked ?? false) == false)
        {
            mainDataGrid.ClearColumnFilter(colOrderStatus);
            return true;
        }

        return false;
    }
}
