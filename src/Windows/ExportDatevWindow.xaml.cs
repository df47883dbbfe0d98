/*
 * Shows bookings as the lines of a DATEV booking batch (DatevExtfMapper) and writes the batch to an
 * EXTF file. The upload window creates it without showing it, binds its bookings and calls
 * GenerateExtfFile; ExtfID then names consultant, client and period of the written file. The
 * period is the one given, else the first and last booking date.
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
   public partial class ExportDatevWindow : DXWindow
   {
      private readonly DateTime? _datumVon;
      private readonly DateTime? _datumBis;
      private IList<Buchung> _buchungen = new List<Buchung>();
      private DatevExtfFile _extfFile = new DatevExtfFile();

      public string ExtfID => _extfFile.ExtfID;

      /// <summary>
      /// pExtfUpload is true when the upload window builds the file it sends; the file is the same.
      /// </summary>
      public ExportDatevWindow(DateTime? pDatumVon, DateTime? pDatumBis, bool pExtfUpload = false)
      {
         _datumVon = pDatumVon;
         _datumBis = pDatumBis;
         InitializeComponent();
      }

      internal void DataBind(IList<Buchung> pBuchungen)
      {
         _buchungen = pBuchungen;
         Refresh();
      }

      private void Refresh()
      {
         _extfFile = DatevExtfMapper.MakeFile(_buchungen, _datumVon, _datumBis);
         mainDataGrid.ItemsSource = _extfFile.Buchungen;
         TbZeitraum.Text = $"{_extfFile.DatumVon:d} - {_extfFile.DatumBis:d}";
      }

      /// <summary>
      /// Writes the batch as bound; the settings are read again only by Refresh.
      /// </summary>
      public void GenerateExtfFile(string pPath)
      {
         _extfFile.Write(pPath);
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
               FileName = "EXTF_" + Helpers.GetFileNameDate("DATEV-Export") + ".csv",
               Title    = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
               Filter   = "Csv |*.csv"
            };

            if (vDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
               GenerateExtfFile(vDialog.FileName);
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
