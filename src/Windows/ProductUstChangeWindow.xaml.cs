/*
 * Dialog that asks for a new VAT rate and whether prices should be adjusted with it. The editor
 * starts at the application's standard rate. OK copies the entry and the checkbox into NewUst and
 * PreiseAnpassen and closes with a true result, so callers read those properties only after
 * ShowDialog returns true.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Bars;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
    public partial class ProductUstChangeWindow
    {
        /// <summary>
        /// Stays null until OK succeeds, so a cancelled dialog leaves it unset.
        /// </summary>
        public decimal? NewUst { get; set; }
        public bool PreiseAnpassen { get; set; }

        public ProductUstChangeWindow()
        {
            // Initializespoint
            InitializeComponent();

            // UI initialisieren
            tbUst.EditValue = AppSettings.StandardUst;
        }

        // == Events ====================================================================
        private void BtnExitClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                NewUst          = tbUst.EditValue.ToDecimal();
                // An indeterminate checkbox (null) counts as not checked.
                PreiseAnpassen  = cbPriceAnpassen.IsChecked.GetValueOrDefault(false);
                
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
