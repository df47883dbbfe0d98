/*
 * Stand-in for ErikEJ.SqlCe (the SqlCeBulkCopy library for SQL Server Compact), which no registry
 * serves. It writes the rows of a DataTable or a data reader into a table of the
 * System.Data.SqlServerCe stand-in (SQLite) with parameterised INSERTs, in one transaction per
 * batch, and reports progress through RowsCopied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;

namespace ErikEJ.SqlCe
{
    public enum SqlCeBulkCopyOptions
    {
        KeepIdentity = 1
    }

    public sealed class SqlCeBulkCopy : IDisposable
    {
        private readonly SqlCeConnection mConnection;
        private readonly bool mOwnsConnection;
        private readonly SqlCeBulkCopyOptions mOptions;

        public SqlCeBulkCopy(SqlCeConnection pConnection)
            : this(pConnection, 0)
        {
        }

        public SqlCeBulkCopy(SqlCeConnection pConnection, SqlCeBulkCopyOptions pOptions)
        {
            mConnection = pConnection;
            mOptions = pOptions;
        }

        public SqlCeBulkCopy(string pConnectionString)
        {
            mConnection = new SqlCeConnection(pConnectionString);
            mOwnsConnection = true;
        }

        public string DestinationTableName { get; set; }

        /// <summary>Rows per transaction; 0 writes all rows in one.</summary>
        public int BatchSize { get; set; }

        /// <summary>Seconds each INSERT may wait for a locked file.</summary>
        public int BulkCopyTimeout { get; set; }

        /// <summary>RowsCopied is raised after each this many rows; 0 raises it never.</summary>
        public int NotifyAfter { get; set; }

        public List<SqlCeBulkCopyColumnMapping> ColumnMappings { get; } = new List<SqlCeBulkCopyColumnMapping>();

        public event EventHandler<SqlCeRowsCopiedEventArgs> RowsCopied;

        public void WriteToServer(DataTable pTable)
        {
            var vColumns = pTable.Columns.Cast<DataColumn>().Select(vC => vC.ColumnName).ToList();
            Write(vColumns, pTable.Rows.Cast<DataRow>().Where(vR => vR.RowState != DataRowState.Deleted).Select(vR => vR.ItemArray));
        }

        public void WriteToServer(IDataReader pReader)
        {
            var vColumns = Enumerable.Range(0, pReader.FieldCount).Select(pReader.GetName).ToList();
            Write(vColumns, ReadRows(pReader));
        }

        private static IEnumerable<object[]> ReadRows(IDataReader pReader)
        {
            while (pReader.Read())
            {
                var vValues = new object[pReader.FieldCount];
                pReader.GetValues(vValues);
                yield return vValues;
            }
        }

        /// <summary>
        /// Without mappings every source column that the table has (by name) is written. The
        /// table's identity column is left to SQLite unless KeepIdentity is set.
        /// </summary>
        private void Write(IList<string> pSourceColumns, IEnumerable<object[]> pRows)
        {
            var vOpened = mConnection.State != ConnectionState.Open;
            if (vOpened)
                mConnection.Open();
            try
            {
                var vTarget = ReadTargetColumns(out var vIdentity);
                var vMappings = ColumnMappings.Count > 0
                    ? ColumnMappings.ToList()
                    : pSourceColumns.Where(vC => vTarget.Contains(vC, StringComparer.OrdinalIgnoreCase)).Select(vC => new SqlCeBulkCopyColumnMapping(vC, vC)).ToList();
                if ((mOptions & SqlCeBulkCopyOptions.KeepIdentity) == 0)
                    vMappings.RemoveAll(vM => string.Equals(vM.DestinationColumn, vIdentity, StringComparison.OrdinalIgnoreCase));

                var vOrdinals = vMappings.Select(vM =>
                {
                    var vOrdinal = pSourceColumns.ToList().FindIndex(vC => string.Equals(vC, vM.SourceColumn, StringComparison.OrdinalIgnoreCase));
                    if (vOrdinal < 0)
                        throw new InvalidOperationException("The given ColumnMapping does not match up with any column in the source: " + vM.SourceColumn);
                    return vOrdinal;
                }).ToArray();

                var vCmd = mConnection.CreateCommand();
                vCmd.CommandText = "INSERT INTO [" + DestinationTableName + "] (" + string.Join(", ", vMappings.Select(vM => "[" + vM.DestinationColumn + "]")) +
                                   ") VALUES (" + string.Join(", ", vMappings.Select((vM, vI) => "@p" + vI)) + ")";
                vCmd.CommandTimeout = BulkCopyTimeout;
                for (var vI = 0; vI < vOrdinals.Length; vI++)
                    vCmd.Parameters.AddWithValue("@p" + vI, DBNull.Value);

                long vCopied = 0;
                var vTransaction = mConnection.BeginTransaction();
                try
                {
                    foreach (var vRow in pRows)
                    {
                        for (var vI = 0; vI < vOrdinals.Length; vI++)
                            vCmd.Parameters[vI].Value = vRow[vOrdinals[vI]] ?? DBNull.Value;
                        vCmd.ExecuteNonQuery();
                        vCopied++;

                        if (BatchSize > 0 && vCopied % BatchSize == 0)
                        {
                            vTransaction.Commit();
                            vTransaction = mConnection.BeginTransaction();
                        }
                        if (NotifyAfter > 0 && vCopied % NotifyAfter == 0)
                            RowsCopied?.Invoke(this, new SqlCeRowsCopiedEventArgs(vCopied));
                    }
                    vTransaction.Commit();
                }
                catch
                {
                    vTransaction.Rollback();
                    throw;
                }
            }
            finally
            {
                if (vOpened)
                    mConnection.Close();
            }
        }

        /// <summary>The destination's column names and its identity column (an INTEGER primary key, as the stand-in makes IDENTITY).</summary>
        private List<string> ReadTargetColumns(out string pIdentity)
        {
            var vColumns = new List<string>();
            pIdentity = null;
            var vCmd = mConnection.CreateCommand();
            vCmd.CommandText = "SELECT name, type, pk, (SELECT COUNT(*) FROM pragma_table_info(@table) WHERE pk > 0) FROM pragma_table_info(@table)";
            vCmd.Parameters.AddWithValue("@table", DestinationTableName);
            using (var vReader = vCmd.ExecuteReader())
            {
                while (vReader.Read())
                {
                    vColumns.Add(vReader.GetString(0));
                    if (vReader.GetInt64(2) == 1 && vReader.GetInt64(3) == 1 && string.Equals(vReader.GetString(1), "INTEGER", StringComparison.OrdinalIgnoreCase))
                        pIdentity = vReader.GetString(0);
                }
            }
            if (vColumns.Count == 0)
                throw new InvalidOperationException("The destination table does not exist: " + DestinationTableName);
            return vColumns;
        }

        public void Dispose()
        {
            if (mOwnsConnection)
                mConnection.Dispose();
        }
    }

    public sealed class SqlCeBulkCopyColumnMapping
    {
        public SqlCeBulkCopyColumnMapping(string pSourceColumn, string pDestinationColumn)
        {
            SourceColumn = pSourceColumn;
            DestinationColumn = pDestinationColumn;
        }

        public string SourceColumn { get; }

        public string DestinationColumn { get; }
    }

    public sealed class SqlCeRowsCopiedEventArgs : EventArgs
    {
        public SqlCeRowsCopiedEventArgs(long pRowsCopied)
        {
            RowsCopied = pRowsCopied;
        }

        public long RowsCopied { get; }
    }
}
