/*
 * Holds one OLE DB connection in the Conn field for running SQL text. The caller constructs it
 * with a connection string, calls OpenConnection, runs GetDataSet, GetDataTable or
 * ExecuteNonQuery, and then calls CloseConnection. Each method throws a new plain Exception
 * carrying only the original message, so the original type and stack trace do not reach callers.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace SelteFen.Import.Providers
{
    /// <summary>
    /// Opens, closes and queries a database through an OLE DB provider.
    /// </summary>
    public class OleDbDataAccess
    {
        /// <summary>
        /// Null until OpenConnection runs; all the query methods use whatever connection it holds.
        /// </summary>
        private OleDbConnection Conn;
        private readonly string ConnectionString;

        public OleDbDataAccess(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Returns a DataSet (Container of DataTables) of SELECT SQL statements.
        /// </summary>
        /// <param name="Query">The SQL SELECT statement</param>
        /// <returns>The DataSet filled by the SELECT statement</returns>
        public DataSet GetDataSet(string Query)
        {
            DataSet ocurrentDs = new DataSet();

            try
            {
                OleDbDataAdapter odat = new OleDbDataAdapter(Query, Conn);
                // Fill opens the connection itself if it is closed and closes it again afterwards;
                // with Conn null it throws instead.
                odat.Fill(ocurrentDs);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return ocurrentDs;
        }
        /// <summary>
        /// Returns a DataTable of SELECT SQL statements.
        /// </summary>
        /// <param name="Query">The SQL SELECT statement</param>
        /// <returns>The first DataTable from the SELECT statement</returns>
        public DataTable GetDataTable(string Query)
        {
            DataTable ocurrentDT;
            try
            {
                // A query that yields no result set leaves Tables empty, so index 0 throws and is
                // rethrown as a plain Exception.
                ocurrentDT = GetDataSet(Query).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return ocurrentDT;
        }
        /// <summary>
        /// Executes non query SQL statements using ADO.NET
        /// </summary>
        /// <param name="Query">The SQL statement to execute</param>
        /// <returns>The value returned by the command's ExecuteNonQuery</returns>
        public int ExecuteNonQuery(string Query)
        {
            int RowsAffected = 0;
            try
            {
                OleDbCommand Command = new OleDbCommand(Query, Conn);
                // Unlike Fill, ExecuteNonQuery needs the connection to be open already, so
                // OpenConnection must come first.
                RowsAffected = Command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return RowsAffected;
        }

        /// <summary>
        /// Creates the connection from the connection string and opens it.
        /// </summary>
        public void OpenConnection()
        {
            // Conn is assigned before Open, so after a failed Open it still holds the unopened
            // connection for CloseConnection to dispose.
            Conn = new OleDbConnection(ConnectionString);
            try
            {
                Conn.Open();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Closes the connection if it is not closed yet and disposes it.
        /// </summary>
        public void CloseConnection()
        {
            // The null check lets this run without error when OpenConnection was never called.
            if (Conn != null)
            {
                if (Conn.State != ConnectionState.Closed)
                    Conn.Close();
                Conn.Dispose();
            }
        }
    }
}
