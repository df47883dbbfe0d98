/*
 * Shows one order in a window: the order is the data context, so the title binds to its ID, and
 * its items fill a grid with generated columns.
 */
using System.Collections.Generic;
using System.Windows;
using static SelteFen.AppDataSettings.Localization.AppSettings;

namespace SelteFen.Windows.Import;

using SellingPartnerAPI.OrderAPI.Model;

public partial class AmazonOrderItemsWindow
{
    public AmazonOrderItemsWindow(Order pOrder, IEnumerable<OrderItem> pOrderItems)
    {
        Title = AmazonOrderDetails;
        InitializeComponent();

        DockLayoutManager.DataContext = pOrder;
        mainDataGrid.ItemsSource = pOrderItems;
    }

    private void BtnAbbruchClick(object pSender, RoutedEventArgs e) => Close();

}
