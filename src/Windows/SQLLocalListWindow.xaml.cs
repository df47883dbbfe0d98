/*
 * Lets the user pick a local SQL Server instance from the list returned by
 * DbHelpers.GetLocalSQLServers, with the first entry preselected once the window has loaded. On
 * every render the window is moved so its bottom-right corner sits at the mouse cursor. OK stores
 * the selected entry in SelectedSqlConnection and closes with a true result. Abbrechen closes
 * without a result, so ShowDialog returns false.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
    public partial class SQLLocalListWindow
    {
        public string SelectedSqlConnection { get; set; }

        public SQLLocalListWindow()
        {
            // Set in code because the XAML sets no Title.
            Title = AppDataSettings.Localization.AppSettings.SQLServerInstance;

            InitializeComponent();
            Loaded += SQLLocalListWindow_Loaded;
        }

        private void SQLLocalListWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var vSQLLocals = DbHelpers.GetLocalSQLServers();
            ListBox.ItemsSource = vSQLLocals;
            ListBox.SelectedIndex = 0;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            MoveBottomRightEdgeOfWindowToMousePosition();
        }

        private void MoveBottomRightEdgeOfWindowToMousePosition()
        {
            var source = PresentationSource.FromVisual(this);
            // Control.MousePosition is in screen pixels, so it is mapped to WPF units before
            // ActualWidth and ActualHeight are subtracted. Example: at 150% scaling, cursor pixel
            // (1500, 900) becomes (1000, 600), giving Left 650 and Top 300 for the 350 by 300
            // window.
            var transformToDevice = source.CompositionTarget.TransformFromDevice;
            var mouse = transformToDevice.Transform(GetMousePosition());
            Left = mouse.X - ActualWidth;
            Top = mouse.Y - ActualHeight;
        }

        public Point GetMousePosition()
        {
            var point = System.Windows.Forms.Control.MousePosition;
            return new System.Windows.Point(point.X, point.Y);
        }

        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                //Konfigurierten Server holen
                SelectedSqlConnection = ListBox.SelectedValue as string;

                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnAbbruchClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
    }
}
