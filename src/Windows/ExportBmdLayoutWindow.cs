/*
 * What the two BMD layout windows share (ExportBmdWindow2: the ten-column layout, ExportBmdWindowNTCS:
 * the NTCS layout): DataBind keeps the bookings, Refresh builds the layout's rows from them (BmdExport)
 * and shows them through the DataContext, and the export writes those rows to a CSV file the user
 * picks. Like the BMD export window, Refresh rereads the account settings and every button saves
 * the settings first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
   public class ExportBmdLayoutWindow<T> : DXWindow
   {
      private readonly string _dateiName;
      private readonly Func<IList<Buchung>, List<T>> _makeItems;
      private readonly Action<string, IEnumerable<T>> _write;
      private IList<Buchung> _buchungen = new List<Buchung>();
      private List<T> _items = new List<T>();

      protected ExportBmdLayoutWindow(string pDateiName, Func<IList<Buchung>, List<T>> pMakeItems, Action<string, IEnumerable<T>> pWrite)
      {
         _dateiName = pDateiName;
         _makeItems = pMakeItems;
         _write = pWrite;
      }

      internal void DataBind(IList<Buchung> pBuchungen)
      {
         _buchungen = pBuchungen;
         Refresh();
      }

      private void Refresh()
      {
         _items = _makeItems(_buchungen);
         DataContext = _items;
      }

      protected void BtnExitClick(object pSender, RoutedEventArgs pE)
      {
         AppSettings.Save();
         DialogResult = true;
      }

      protected void BtnRefreshClick(object pSender, RoutedEventArgs pE)
      {
         AppSettings.Save();
         Refresh();
      }

      protected void BtnExportClick(object pSender, RoutedEventArgs pE)
      {
         try
         {
            AppSettings.Save();

            var vDialog = new System.Windows.Forms.SaveFileDialog
            {
               FileName = Helpers.GetFileNameDate(_dateiName),
               Title    = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
               Filter   = "Csv |*.csv"
            };

            if (vDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
               _write(vDialog.FileName, _items);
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
