/*
 * Collects the document type and the customer and product overwrite choices for a JSON import, and
 * exposes them as properties that the caller reads after the dialog returns true. The constructor
 * fills the type list, and the OK handler copies the control states into the properties before
 * closing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.Windows.Import
{
    /// <summary>
    /// Interaktionslogik für ImportJSONWindow.xaml
    /// </summary>
    public partial class ImportJSONWindow
    { 
       public DokumentTyp DokumentTyp { get; set; }

       /// <summary>
       /// Both flags start false and are only ever set to true, so leaving "Nein" or neither radio
       /// button checked keeps them false.
       /// </summary>
       public bool OverwriteKunde { get; set; } = false;
       public bool OverwriteProdukt { get; set; } = false;

        public ImportJSONWindow()
        {
            InitializeComponent();
            this.cbDokumentFilter.ItemsSource = AppData.GetDokumentTypen();
            // Preselects the second entry of the type list, so OK without a choice still yields a
            // type.
            this.cbDokumentFilter.SelectedIndex = 1;
        }

        private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
        {
            DialogResult = false;
        }

        private void BtnExitClick(object pSender, RoutedEventArgs pE)
        {
            // The previous cursor is saved here and restored in finally, so the wait cursor cannot
            // stay active after an exception.
            Cursor vMouseCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // IsChecked is a nullable bool; GetValueOrDefault(false) treats an unset state as
                // unchecked.
                if (this.RbOverwriteProduktYa.IsChecked.GetValueOrDefault(false)) this.OverwriteProdukt = true;
                if (this.RbOverwriteKundeYa.IsChecked.GetValueOrDefault(false)) this.OverwriteKunde = true;
                // With no selection, DokumentTyp keeps whatever value it held before.
                if (this.cbDokumentFilter?.SelectedItem != null)
                    this.DokumentTyp = ((AppData.DokumentFilter)this.cbDokumentFilter.SelectedItem).Typ;
                DialogResult = true;
            }
            catch (Exception vEx)
            {
                Common.HandleException(vEx, true); 
                Common.ShowExceptionMessageBox(vEx);
            }
            finally 
            {
                Mouse.OverrideCursor = vMouseCursor;
            }
        }
    }
}
