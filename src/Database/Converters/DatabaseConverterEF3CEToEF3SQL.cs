/*
 * Copies an embedded SQL Server Compact company database into a newly created SQL Server database,
 * one table at a time. DoConvert points the shared progress helper at the loading window and
 * resets the progress value. It then runs DbHelpers.UpdateEf3Db on the CE file, creates the server
 * database, opens both connections and hands each table to CopyCeToSqlTableData in a fixed order.
 * Each copy reads all rows with a CE reader, maps columns by name and streams them through
 * SqlBulkCopy, reporting start, row counts and completion. A failure in one table is reported and
 * the run goes on, so the closing message depends on the window's error count.
 */
#region

using System;
using System.Data.SqlClient;
using System.Threading;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;

#endregion

namespace SelteFen.Database.Converters
{
    public static class DatabaseConverterEF3CeToEF3SQL
    {
        /// <summary>
        /// Added to the shared progress value once per finished table;
        /// IncreasePercentageWithDefinedAbove keeps the total at or below 100.
        /// </summary>
        private static decimal LoadingIncreaseValue = 6.66666m;

        /// <summary>
        /// Holds the table of the copy in progress for OnCeToSqlRowsCopied, because the row-count
        /// event carries no table name; being static, every run in the process shares it.
        /// </summary>
        private static string tableName;

        public static void DoConvert(string pCePath, string pSqlConnectionString, CancellationTokenSource pCts,
            ConverterLoadingWindow pLoadingWindow)
        {
            System.Data.SqlServerCe.SqlCeConnection CeCon = null;
            SqlConnection SqlCon = null;

            DatabaseConverterCommon.SetWindow(pLoadingWindow);

            DatabaseConverterCommon.ResetLoadingValue();

            try
            {
                // Runs DbHelpers.UpdateEf3Db against the CE file before the CE connection below is
                // opened and any of its tables are read.
                DbHelpers.UpdateEf3Db(new DbDal(DbHelpers.GetEF3SqlCeConnectionString(pCePath), true), false);

                var vSqLCeConnString = DbHelpers.GetCeConnectionStringFromPath(pCePath);

                // The server database is created before SqlCon opens; the copies below write into
                // its tables under the same names as the CE tables.
                DbHelpers.CreateNewDatabaseSqlServer(pSqlConnectionString, false, false, true);

                SqlCon = new SqlConnection(pSqlConnectionString);
                SqlCon.Open();

                CeCon = new System.Data.SqlServerCe.SqlCeConnection(vSqLCeConnString);
                CeCon.Open();

                // Tables are copied in this order over the same two open connections; a failing
                // table is reported inside CopyCeToSqlTableData and does not stop the tables after
                // it.
                CopyCeToSqlTableData(CeCon, SqlCon, "Einstellungen", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Buchungen", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "DokTexte", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Dokumente", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Kunden", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Positionen", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Produkte", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "ProduktKunde", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Wiederholungen", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "LicenseKeys", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Zeiterfassungen", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Anlagenbuchhaltung", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "UserPassData", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Texte", pCts);
                CopyCeToSqlTableData(CeCon, SqlCon, "Anhaenge", pCts);

                // NoOfErrors is read without a null check, so a window must be supplied; any error
                // reported during the copies selects the partial-success message.
                ReportProgress(pLoadingWindow.NoOfErrors > 0
                    ? AppSettings.DerImportWurdeMitEinigenFehlernAbgeschlossen
                    : AppSettings.ImportErfolgreich);
            }
            finally
            {
                // Both connections are closed on every exit, also when creating the server
                // database or opening a connection throws; the null-conditional calls cover a
                // connection that was never created.
                CeCon?.Close();
                SqlCon?.Close();
            }
        }

        private static void CopyCeToSqlTableData(System.Data.SqlServerCe.SqlCeConnection pCe, SqlConnection pSql,
            string pTableName, CancellationTokenSource pCts)
        {
            var vStatus = AppSettings.Table + ": " + pTableName;

            // Set before any reporting so the row-count handler names this table.
            tableName = pTableName;
            ReportProgress(AppSettings.Start + ": " + vStatus);
            System.Data.SqlServerCe.SqlCeCommand vCommandCe = null;
            System.Data.SqlServerCe.SqlCeDataReader vReader = null;
            try
            {
                vCommandCe = pCe.CreateCommand();
                vCommandCe.CommandText = "SELECT * FROM " + pTableName;
                vReader = vCommandCe.ExecuteReader();

                // Cancellation is checked once per table, after the reader is open. The exception
                // lands in the outer catch and is reported like any failure, and DoConvert then
                // moves to the next table, where the same check throws again.
                pCts.Token.ThrowIfCancellationRequested();

                // KeepIdentity writes the source identity values instead of letting SQL Server
                // assign new ones, so IDs referenced by other tables still match after the copy.
                using (var vBulkCopy = new SqlBulkCopy(pSql, SqlBulkCopyOptions.KeepIdentity, null))
                {
                    // The timeout is in seconds. The row event fires every 100 rows and rows go
                    // out in batches of 1000, e.g. 2,350 rows give events at 100 through 2,300 and
                    // three batches.
                    vBulkCopy.BulkCopyTimeout = 1000;
                    vBulkCopy.NotifyAfter = 100;
                    vBulkCopy.BatchSize = 1000;
                    vBulkCopy.DestinationTableName = pTableName;
                    HandleColumnMappingsCe(pCe, pTableName, vBulkCopy);
                    vBulkCopy.SqlRowsCopied += OnCeToSqlRowsCopied;
                    try
                    {
                        // A write failure is reported under the table name but not rethrown, so
                        // the table is still marked finished and the progress value still
                        // advances.
                        vBulkCopy.WriteToServer(vReader);
                    }
                    catch (Exception ex)
                    {
                        ReportProgressException(ex, pTableName);
                    }
                    finally
                    {
                        vReader.Close();
                    }
                }

                ReportProgress(AppSettings.Beendet + ": " + vStatus + "\n");
                IncreasePercentageWithDefinedAbove();
            }
            catch (Exception ex)
            {
                ReportProgressException(ex, pTableName);
            }
            finally
            {
                vReader?.Close();
                vCommandCe?.Dispose();
            }
        }

        private static void IncreasePercentageWithDefinedAbove()
        {
            // Example of the clamp: at 96, adding 6.66666 would give 102.66666, so the value is
            // set to 100 instead.
            if (DatabaseConverterCommon.LoadingValue + LoadingIncreaseValue > 100)
            {
                DatabaseConverterCommon.LoadingValue = 100;
            }
            else
            {
                DatabaseConverterCommon.AddPercentage(LoadingIncreaseValue);
            }
        }


        private static void HandleColumnMappingsCe(System.Data.SqlServerCe.SqlCeConnection pCe, string pTableName,
            SqlBulkCopy pBulkCopy)
        {
            // Column names come from the CE source's INFORMATION_SCHEMA, so every source column
            // gets a mapping; a source column with no server counterpart makes WriteToServer fail
            // for that table.
            var vColumnNamesSql =
                "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.Columns WHERE (TABLE_NAME = @pTableName)";
            var vCommandCe = pCe.CreateCommand();
            vCommandCe.CommandText = vColumnNamesSql;
            vCommandCe.Parameters.AddWithValue("@pTableName", pTableName);
            var vReaderCe = vCommandCe.ExecuteReader();
            while (vReaderCe.Read())
            {
                var vColumnName = vReaderCe.GetString(0);

                var vBulkMap = new SqlBulkCopyColumnMapping(vColumnName, vColumnName);

                // SqlBulkCopy matches mapped names case-sensitively, so these source columns are
                // mapped to server names that differ only in case; all other columns map to
                // themselves.
                if (vColumnName == "nettoabschlagtext1")
                {
                    vBulkMap = new SqlBulkCopyColumnMapping("nettoabschlagtext1", "NettoAbSchlagText1");
                }
                else if (vColumnName == "nettoabschlagbetrag")
                {
                    vBulkMap = new SqlBulkCopyColumnMapping("nettoabschlagbetrag", "NettoAbschlagBetrag");
                }
                else if (vColumnName == "ZFZahlungTyp")
                {
                    vBulkMap = new SqlBulkCopyColumnMapping("ZFZahlungTyp", "ZfZahlungTyp");
                }
                else if (vColumnName == "DatevDokId")
                {
                    vBulkMap = new SqlBulkCopyColumnMapping("DatevDokId", "DatevDokID");
                }

                pBulkCopy.ColumnMappings.Add(vBulkMap);
            }

            vReaderCe.Close();
            vCommandCe.Dispose();
        }

        /// <summary>
        /// Pass-through to DatabaseConverterCommon, which holds the window and progress value set
        /// in DoConvert.
        /// </summary>
        public static void ReportProgress(string pFormat, decimal? pPercentage = null)
        {
            DatabaseConverterCommon.UpdateStatusAndPercentage(pFormat, pPercentage);
        }

        public static void ReportProgressException(Exception ex = null, string callingPlace = null)
        {
            DatabaseConverterCommon.ReportProgressExceptionSelteFen(ex, callingPlace);
        }

        private static void OnCeToSqlRowsCopied(object pSender, SqlRowsCopiedEventArgs pE)
        {
            // RowsCopied is the running total for the current table, passed as the first format
            // argument, with the table name as the second.
            ReportProgress(string.Format(AppSettings.Table1RNCopied0RecordsSoFar.ToStringWithNewLine(),
                pE.RowsCopied,
                tableName));
        }
    }
}
