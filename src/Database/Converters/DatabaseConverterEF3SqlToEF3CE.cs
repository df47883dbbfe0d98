/*
 * Copies a SQL Server company database into a SQL Server Compact store. DoConvert runs
 * DbHelpers.UpdateEf3Db on the server database and runs the embedded DbDal.edmx.sql script on the
 * CE connection. It then opens both connections and passes fifteen tables to CopySqlToCeTableData
 * in a fixed order. Each table is read with a server reader, mapped by column name and written
 * through SqlCeBulkCopy, with a progress event after every row. Per-table failures are logged and
 * reported without stopping the run, and the CE file is repaired and verified once both
 * connections are closed.
 */
#region

using System;
using System.Data.SqlClient;
using System.Threading;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;
using ErikEJ.SqlCe;

#endregion

namespace SelteFen.Database.Converters
{
    public static class DatabaseConverterEF3SQLToEF3Ce
    {
        /// <summary>
        /// One progress step per finished table; IncreasePercentageWithDefinedAbove clamps the
        /// total, e.g. from 98 the next step sets exactly 100.
        /// </summary>
        private static decimal LoadingIncreaseValue = 6.66666m;

        /// <summary>
        /// Lets the row-count handler name the table being copied; it is set before each copy, and
        /// being static, every run shares it.
        /// </summary>
        private static string _tableName;

        public static void DoConvert(string pEF3CeConnString, string pSqlConnectionString,
            CancellationTokenSource pCts, ConverterLoadingWindow pLoadingWindow)
        {
            System.Data.SqlServerCe.SqlCeConnection CeCon = null;
            SqlConnection SqlCon = null;

            DatabaseConverterCommon.SetWindow(pLoadingWindow);

            DatabaseConverterCommon.ResetLoadingValue();

            try
            {
                // Runs DbHelpers.UpdateEf3Db against the source server database before any of its
                // tables are read.
                DbHelpers.UpdateEf3Db(new DbDal(DbHelpers.GetConnStringSql(pSqlConnectionString), true), false);

                CeCon = new System.Data.SqlServerCe.SqlCeConnection(pEF3CeConnString);
                    //Connection for SqlCeBulkCopy needs to be at least 4.x
                    DbHelpers.ExecuteBatchNonQuerySQLCE(Extensions.ReadAllEmbeddedResource(@"DbDal.edmx.sql"),
                        CeCon);

                // Opened only after the script above has run against the same connection object.
                CeCon.Open();
                
                SqlCon = new SqlConnection(pSqlConnectionString);
                SqlCon.Open();

                // The copy order is fixed: Kunden and Produkte come before ProduktKunde, and
                // Dokumente before Positionen. A failed table is reported and the next one still
                // runs.
                CopySqlToCeTableData(CeCon, SqlCon, "Texte", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "DokTexte", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "Einstellungen", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "Kunden", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "Produkte", pCts);
                // ProduktKunde alone is copied without KeepIdentity, so the CE store assigns its
                // identity values instead of taking the server's.
                CopySqlToCeTableData(CeCon, SqlCon, "ProduktKunde", pCts, false);
                CopySqlToCeTableData(CeCon, SqlCon, "Dokumente", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "Positionen", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "Wiederholungen", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "Buchungen", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "Zeiterfassungen", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "LicenseKeys", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "Anlagenbuchhaltung", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "UserPassData", pCts);
                CopySqlToCeTableData(CeCon, SqlCon, "Anhaenge", pCts);

                // The null-conditional makes a missing window count as no errors, which selects
                // the success message.
                ReportProgress(pLoadingWindow?.NoOfErrors > 0
                    ? AppSettings.DerImportWurdeMitEinigenFehlernAbgeschlossen
                    : AppSettings.ImportErfolgreich);
            }
            finally
            {
                CeCon?.Close();
                SqlCon?.Close();
                // Runs on every exit, after both connections are closed, so the CE file is
                // repaired and verified even when setup or a copy threw.
                DbHelpers.RepairAndVerifyCeDb(pEF3CeConnString);
            }
        }

        private static void CopySqlToCeTableData(System.Data.SqlServerCe.SqlCeConnection pCe, SqlConnection pSql,
            string pTableName, CancellationTokenSource pCts, bool pKeepIdentity = true)
        {
            var vStatus = AppSettings.Table + ": " + pTableName;

            ReportProgress(AppSettings.Start + ": " + vStatus);

            // Shared by the two identity branches below, which differ only in the SqlCeBulkCopy
            // options. It sets up the column mappings and the row event, then streams a full
            // SELECT of the server table.
            void PerformBulkCopy(SqlCeBulkCopy vBulkCopy)
            {
                vBulkCopy.DestinationTableName = pTableName;
                HandleColumnMappings(pTableName, vBulkCopy, pSql);
                vBulkCopy.RowsCopied += OnSqlToCeRowsCopied;
                // The event fires after every row, so each copied row produces one status line
                // naming _tableName.
                vBulkCopy.NotifyAfter = 1;

                using var vCommandSql = pSql.CreateCommand();
                vCommandSql.CommandText = "SELECT * FROM " + pTableName;
                var vReader = vCommandSql.ExecuteReader();
                try
                {
                    // A write failure is handled and reported here without rethrowing, so the
                    // caller still reports the table as finished and advances the progress value.
                    vBulkCopy.WriteToServer(vReader);
                }
                catch (Exception ex)
                {
                    Common.HandleException(ex, true, vCommandSql?.CommandText);
                    ReportProgressException(ex);
                }
                finally
                {
                    vReader.Close();
                }
            }

            // Assigned before the copy starts so OnSqlToCeRowsCopied reports this table.
            _tableName = pTableName;

            try
            {
                // Cancellation is checked before the reader opens. The exception is logged and
                // reported by the catch below like any failure, and DoConvert moves on to the next
                // table, which checks again.
                pCts.Token.ThrowIfCancellationRequested();

                if (pKeepIdentity)
                {
                    using (var vBulkCopy = new SqlCeBulkCopy(pCe,
                               SqlCeBulkCopyOptions.KeepIdentity))
                    {
                        PerformBulkCopy(vBulkCopy);
                    }
                }
                else
                {
                    using (var vBulkCopy = new SqlCeBulkCopy(pCe))
                    {
                        PerformBulkCopy(vBulkCopy);
                    }
                }

                ReportProgress(AppSettings.Beendet + ": " + vStatus + "\n");

                IncreasePercentageWithDefinedAbove();
            }
            catch (Exception ex)
            {
                Common.LogException(ex);
                ReportProgressException(ex);
            }
            finally
            {
                // Always reports the end line: after the finished line on success, or after the
                // error report on failure.
                ReportProgress(AppSettings.Ende + ": " + vStatus);
            }
        }

        private static void IncreasePercentageWithDefinedAbove()
        {
            if (DatabaseConverterCommon.LoadingValue + LoadingIncreaseValue > 100)
            {
                DatabaseConverterCommon.LoadingValue = 100;
            }
            else
            {
                DatabaseConverterCommon.AddPercentage(LoadingIncreaseValue);
            }
        }

        private static void HandleColumnMappings(string pTableName, SqlCeBulkCopy pBulkCopy, SqlConnection pConnection)
        {
            // The column list is read from the server source's INFORMATION_SCHEMA, so every source
            // column is mapped; only DatevDokId gets a destination name that differs in case.
            var vColumnNamesSql =
                "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.Columns WHERE (TABLE_NAME = @pTableName)";
            var vCommand = pConnection.CreateCommand();
            vCommand.CommandText = vColumnNamesSql;
            vCommand.Parameters.AddWithValue("@pTableName", pTableName);
            var vReader = vCommand.ExecuteReader();
            while (vReader.Read())
            {
                var vColumnName = vReader.GetString(0);

                var vBulkMap = new SqlCeBulkCopyColumnMapping(vColumnName, vColumnName);
                if (vColumnName == "DatevDokId")
                {
                    vBulkMap = new SqlCeBulkCopyColumnMapping("DatevDokId", "DatevDokID");
                }

                pBulkCopy.ColumnMappings.Add(vBulkMap);
            }

            vReader.Close();
            vCommand.Dispose();
        }

        public static void ReportProgress(string pFormat, decimal? pPercentage = null)
        {
            DatabaseConverterCommon.UpdateStatusAndPercentage(pFormat, pPercentage);
        }

        public static void ReportProgressException(Exception ex = null, string callingPlace = null)
        {
            DatabaseConverterCommon.ReportProgressExceptionSelteFen(ex, callingPlace);
        }

        private static void OnSqlToCeRowsCopied(object pSender, SqlCeRowsCopiedEventArgs pE)
        {
            // The running row count is the first format argument and the table name the second.
            ReportProgress(string.Format(AppSettings.Table1RNCopied0RecordsSoFar.ToStringWithNewLine(),
                pE.RowsCopied,
                _tableName));
        }
    }
}
