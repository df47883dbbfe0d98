/*
 * Reloads all application data on request and reports how long it took and how large the database
 * now is. The start handler puts the progress bar into indeterminate mode, runs the load on a
 * thread-pool task, then formats the stopwatch time and asks GetDatabaseSize for the size. That
 * size comes either from the SQL Server Compact file on disk or from the server's sp_spaceused
 * result.
 */
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SelteFen.Windows
{
   public partial class ReloadDataWindow
   {
      public ReloadDataWindow()
      {
         InitializeComponent();
      }


      //***********************************************************
      #region Nested classes
      #endregion


      //***********************************************************
      #region Constructors
      #endregion


      //***********************************************************
      #region Properties
      #endregion


      //***********************************************************
      #region Public method(s)
      #endregion


      //***********************************************************
      #region Event-Handler
      //***********************************************************
      private async void BtnStartClick(object sender, RoutedEventArgs e)
      {
         try
         {
            progressBar.IsIndeterminate = true;

            var vSw = Stopwatch.StartNew();

            // Awaiting keeps the window responsive, and the continuation returns to the UI thread,
            // so the text blocks below can be set directly.
            await Task.Run(() => { AppData.LoadAllDataAndNotify(); });

            vSw.Stop();

            TbElapsedTime.Text = GetElapsedTimeFormatted(vSw.Elapsed);
            GetDatabaseSize();
         }
         catch (Exception vEx)
         {
            // Failures of the load or of the size query land here, and the progress bar is
            // still reset below.
            vEx.HandleException();
            vEx.ShowExceptionMessageBox();
         }
         finally
         {
            progressBar.IsIndeterminate = false;
         }
      }


      //***********************************************************
      private void BtnAbbruchClick(object sender, RoutedEventArgs e)
      {
         Close();
      }


      //***********************************************************
      #endregion


      //***********************************************************
      #region Private method(s)
      #endregion


      //***********************************************************
      #region Static method(s)
      //***********************************************************
      private string GetElapsedTimeFormatted(TimeSpan pSwElapsed)
      {
         // Minutes are truncated and the seconds come from the fractional rest: 125.7 s is 2.095
         // minutes, giving 2 and (int)(60 × 0.095) = 5, shown as 2:05; longer runs keep counting
         // minutes, e.g. 75:00.
         var vMins    = (int)pSwElapsed.TotalMinutes;
         var vSeconds = (int)(60 * (pSwElapsed.TotalMinutes - vMins));
         return string.Format("{0}:{1:D2} (min:sec)", vMins, vSeconds);
      }


      //***********************************************************
      private void GetDatabaseSize()
      {
         string vSize;

         if (DbHelpers.RunSqlCompact)
         {
            // Bytes times 10^-6 give decimal megabytes, so a 2,500,000-byte file shows as 2.50 MB.
            vSize = (new FileInfo(DbHelpers.GetAbsoluteConnectionStringPath()).Length * (Math.Pow(10, -6)))
                  .ToString("F2", System.Globalization.CultureInfo.CurrentCulture) + " MB";
         }
         else
         {
            using (var vDbDal = new DAL.DbDal("DbDal"))
            {
               var sqlConnection = vDbDal.Database.Connection as System.Data.SqlClient.SqlConnection;
               // The second result set of sp_spaceused holds the database-wide sizes; column 1 of
               // its single row is the data size, as text such as '10240 KB'.
               var da            = new System.Data.SqlClient.SqlDataAdapter(new System.Data.SqlClient.SqlCommand("sp_spaceused") { CommandType = CommandType.StoredProcedure, Connection = sqlConnection });
               var ds            = new System.Data.DataSet();

               sqlConnection?.Open();
               da.Fill(ds);
               sqlConnection?.Close();

               vSize = ds.Tables[1].Rows[0][1].ToString();

               // Drops the ' KB' suffix and divides by 1000, so '10240 KB' becomes 10.24 MB.
               vSize = (decimal.Parse(vSize.Replace(" KB", "")) / 1000).ToString("F2", System.Globalization.CultureInfo.CurrentCulture) + " MB";
            }
         }

         TbDbSize.Text = vSize;
      }
      #endregion
   }
}
