/*
 * Shows one imported order read-only: the constructor binds the order to the layout, fills total,
 * customer name and item grid, and the button closes the window.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelteFen.AppDataSettings.Localization;

namespace SelteFen.Windows.Import
{
    /// <summary>
    /// Interaktionslogik für GambioOrderItemsWindow.xaml
    /// </summary>
    public partial class GambioOrderItemsWindow
    {
        public GambioOrderItemsWindow(Gambio.GXOrder pOrder, Gambio.GXCustomer pCustomer)
        {
            Title = AppSettings.AmazonOrderDetails;
            InitializeComponent();
            DockLayoutManager.DataContext = pOrder;
            // The last entry of Totals is used as the order sum; a null Totals leaves the text
            // empty, an empty one makes Last() throw.
            Total.Text = pOrder.Totals?.Last()?.Value.ToString();

            mainDataGrid.ItemsSource = pOrder.Items;

            // Without a customer the name label stays blank.
            if (pCustomer != null)
            {
                CustomerName.Content = pCustomer.Firstname + " " + pCustomer.Lastname;
            }
        }

        /// <summary>
        /// Also runs on Escape, since the button is marked IsCancel.
        /// </summary>
        private void BtnAbbruchClick(object pSender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
