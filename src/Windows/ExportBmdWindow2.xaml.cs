/*
 * Shows bookings in the ten-column BMD layout (BmdExport.MakeBmd2Items) and writes them to a CSV
 * file the user picks. Like the BMD export window, Refresh rereads the account settings and every
 * button saves the settings first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Konfig.Export;

namespace SelteFen.Windows
{
   public partial class ExportBmdWindow2 : DXWindow
   {
      private IList<Buchung> _buchungen = new List<Buchung>();
      private List<ExportBmd2Item> _items = new List<ExportBmd2Item>();

      public ExportBmdWindow2()
      {
         InitializeComponent();
      }

      internal void DataBind(IList<Buchung> pBuchungen)
      {
         _buchungen = pBuchungen;
         Refresh();
      }

      private void Refresh()
      {
         _items = BmdExport.MakeBmd2Items(_buchungen);
         mainDataGrid.ItemsSource = _items;
      }

      private void BtnExitClick(object pSender, RoutedEventArgs pE)
      {
         AppSettings.Save();
         DialogResult = true;
      }

      private void BtnRefreshClick(object pSender, RoutedEventArgs pE)
      {
         AppSettings.Save();
         Refresh();
      }

      private void BtnExportClick(object pSender, RoutedEventArgs pE)
      {
         try
         {
            AppSettings.Save();

            var vDialog = new System.Windows.Forms.SaveFileDialog
            {
               FileName = Helpers.GetFileNameDate("BMD-Export"),
               Title    = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
               Filter   = "Csv |*.csv"
            };

            if (vDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
               BmdExport.WriteBmd2(vDialog.FileName, _items);
               Process.Start(vDialog.FileName);
            }
         }
         catch (Exception vEx)
         {
            vEx.HandleException();
         }
      }
   }
}
