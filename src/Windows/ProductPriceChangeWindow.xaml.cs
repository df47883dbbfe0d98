/*
 * Dialog that asks for a percentage price change, with the editor prefilled with 0.1. OK converts
 * the entry into Percentage and closes with a true result. Abbrechen closes with false and leaves
 * Percentage null, so callers read it only after ShowDialog returns true.
 */
using System;
using DevExpress.Xpf.Bars;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
    public partial class ProductPriceChangeWindow
    {
        public decimal? Percentage { get; set; }

        public ProductPriceChangeWindow()
        {
            // Initializespoint
            InitializeComponent();

            // UI initialisieren
            tbProzent.EditValue = 0.1;
        }

        // == Events ====================================================================
        private void BtnExitClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // If the conversion throws, the error is reported and DialogResult stays unset, so
                // the dialog remains open for another try.
                Percentage = tbProzent.EditValue.ToDecimal();

                // Bearbeitung starten 
                DialogResult = true;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnAbbruchClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Cancel
                DialogResult = false;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }
    }
}
