/*
 * Turns a list of bookings into rows for a tax accountant's CSV import, shows them in a grid and
 * writes the grid to a file. DataBind stores the bookings and calls Refresh, which builds one
 * ExportBmdItem per booking and replaces the grid's source. Refresh rereads the account lists from
 * AppSettings each time, and the export writes whatever the grid currently holds. Every button
 * saves the application settings first.
 */
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.UserControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using SelteFen.AppDataSettings;


namespace SelteFen.Windows
{
   public partial class ExportBmdWindow
   {
      /// <summary>
      /// Starts empty, so Refresh before DataBind yields an empty grid; DataBind swaps in the
      /// caller's list itself.
      /// </summary>
      private IList<Buchung> _buchungen = new List<Buchung>();

      //***********************************************************
      #region Constructors
      //***********************************************************
      public ExportBmdWindow()
      {
         InitializeComponent();
      }
      #endregion


      //***********************************************************
      #region Public method(s)
      //***********************************************************
      internal void DataBind(IList<Buchung> pObjectList)
      {
         _buchungen = pObjectList;
         Refresh();
      }
      #endregion


      //***********************************************************
      #region Private method(s)
      //***********************************************************
      private void Refresh()
      {
         // Rates become whole numbers for Mwst: a rate of 0.2 is exported as '20'.
         const int vBmdUStFactor = 100;

         var vExportList = new List<ExportBmdItem>();

         // An account found in this list switches the row to symbol ER and booking code 2.
         var vExpensesList = AppSettings.KontenplanAusgabenList.ToList();
         vExpensesList.Add(AppSettings.KontenplanGutschrift);
         vExpensesList.Add(AppSettings.KontenplanGebühr);

         // Union merges the two revenue lists without duplicates; two more configured accounts are
         // then appended.
         var vEinnahmenAccountsList = AppSettings.KontenplanErtragskontoList.Union(AppSettings.KontenplanSonstigeErtragskontoList).ToList();
         vEinnahmenAccountsList.Add(AppSettings.KontenplanErtragskontoAusland0Prozent);
         vEinnahmenAccountsList.Add(AppSettings.KontenplanErtragskontoEu0Prozent);

         for (var i = 0; i < _buchungen.Count; i++)
         {
            var vBuchung = _buchungen[i];
            var vItem = new ExportBmdItem();
            vItem.Konto  = Helpers.GetKontoNummer(vBuchung.Konto);
            vItem.Gkto   = Helpers.GetKontoNummer(vBuchung.GKonto);
            // The document number is the 1-based list position, so reordering the input renumbers
            // the export.
            vItem.Belegnr = i + 1;

            if (vBuchung.Datum != null)
               vItem.Buchdat = string.Format("{0:d4}{1:d2}{2:d2}", vBuchung.Datum.Value.Year, vBuchung.Datum.Value.Month, vBuchung.Datum.Value.Day);

            vItem.Belegdat = vItem.Buchdat;  // default
            if (vBuchung.BelegDatum != null)
               vItem.Belegdat = string.Format("{0:d4}{1:d2}{2:d2}", vBuchung.BelegDatum.Value.Year, vBuchung.BelegDatum.Value.Month, vBuchung.BelegDatum.Value.Day);

            // A null Text or Beleg concatenates as empty, leaving the ' / ' in place.
            vItem.Text      = vBuchung.Text + " / " + vBuchung.Beleg;
            vItem.Betrag    = vBuchung.Netto.GetValueOrDefault();
            vItem.Steuer    = vBuchung.UstBetrag.GetValueOrDefault();
            vItem.Mwst      = string.Format("{0:n0}", vBuchung.Ust * vBmdUStFactor);

            // These are defaults that the two checks below may override. When both checks match,
            // the second wins for Symbol, while Bucod keeps 2 from the first.
            vItem.Symbol    = "BU";
            vItem.Gegenbuchkz = "E";
            vItem.Verbuchkz = "A";
            vItem.Bucod     = "1";
            vItem.Steucod   = "00";

            if (AusgabenUserControl.CheckKontoNummer(vBuchung.Konto, vExpensesList))
            {
               vItem.Symbol = "ER";
               vItem.Bucod  = "2";
            }

            if (AusgabenUserControl.CheckKontoNummer(vBuchung.GKonto, vEinnahmenAccountsList))
            {
               vItem.Symbol = "AR";

               // With tax, account and counter-account are swapped and both values negated: net
               // 100 and tax 20 export as Betrag -100 and Steuer -20. A null or zero tax keeps the
               // signs and uses code 07.
               if (vBuchung.UstBetrag > 0)
               {
                  vItem.Steucod = "03";
                  var vKontoTemp = vItem.Konto;
                  vItem.Konto    = vItem.Gkto;
                  vItem.Gkto     = vKontoTemp;
                  vItem.Steuer   = -vBuchung.UstBetrag.GetValueOrDefault();
                  vItem.Betrag   = -1 * vItem.Betrag;
               }
               else
               {
                  vItem.Steucod = "07";
               }
            }

            vExportList.Add(vItem);
         }

         mainDataGrid.ItemsSource = vExportList;
      }


      /// <summary>
      /// Handles the Click event of the BtnExit control.
      /// </summary>
      /// <param name="pSender">The source of the event.</param>
      /// <param name="pE">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
      private void BtnExitClick(object pSender, RoutedEventArgs pE)
      {
         AppSettings.Save();
         DialogResult = true;
      }


      //***********************************************************
      private void BtnRefreshClick(object pSender, RoutedEventArgs pE)
      {
         AppSettings.Save();
         Refresh();
      }


      //***********************************************************
      private void BtnExportClick(object pSender, RoutedEventArgs pE)
      {
         try
         {
            AppSettings.Save();

            var saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
               FileName = Helpers.GetFileNameDate("BMD-Export"),
               Title    = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
               Filter   = "Csv |*.csv"
            };

            // The Windows Forms dialog is used from WPF; after writing, Process.Start opens the
            // file with the program associated with .csv.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
               Helpers.CsvExporter(saveFileDialog.FileName, mainDataGrid, SelteFen.Import.WizardExportTarget.BMDExport);
               Process.Start(saveFileDialog.FileName);
            }
         }
         catch (Exception vEx)
         {
            // Errors are only passed to HandleException here, with no message box.
            vEx.HandleException();
         }
      }
      #endregion
   }


   /// <summary>
   /// The property names are the grid columns' FieldName bindings, so renaming one empties that
   /// column.
   /// </summary>
   internal class ExportBmdItem
   {
      public string Konto    { get; set; }
      public string Gkto     { get; set; }
      public int    Belegnr  { get; set; }
      public string Buchdat  { get; set; }
      public string Belegdat { get; set; }
      public string Bucod    { get; set; }
      public string Steucod  { get; set; }
      public decimal Betrag  { get; set; }
      public string Mwst     { get; set; }
      public decimal Steuer  { get; set; }
      public string Text     { get; set; }
      public string Symbol   { get; set; }
      public string Gegenbuchkz { get; set; }
      public string Verbuchkz   { get; set; }
   }
}
