/*
 * What the two BMD layout windows share (ExportBmdWindow2: the ten-column layout, ExportBmdWindowNTCS:
 * the NTCS layout): DataBind keeps the bookings, Refresh builds the layout's rows from them (BmdExport)
 * and shows them through the DataContext, and the export writes the shown grid to a CSV file the
 * user picks (Helpers.CsvExporter with the layout's export target, as the BMD export window does). Like the BMD export window, Refresh rereads the account settings and every button saves
 * the settings first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Import;

namespace SelteFen.Windows
{
   public abstract class ExportBmdLayoutWindow<T> : DXWindow
   {
      private readonly string _dateiName;
      private readonly Func<IList<Buchung>, List<T>> _makeItems;
      private readonly WizardExportTarget _target;
      private IList<Buchung> _buchungen = new List<Buchung>();
      private List<T> _items = new List<T>();

      protected ExportBmdLayoutWindow(string pDateiName, Func<IList<Buchung>, List<T>> pMakeItems, WizardExportTarget pTarget)
      {
         _dateiName = pDateiName;
         _makeItems = pMakeItems;
         _target = pTarget;
      }

      /// <summary>The grid the window shows (named in its view).</summary>
      protected abstract GridControl Grid { get; }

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
               Helpers.CsvExporter(vDialog.FileName, Grid, _target);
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
