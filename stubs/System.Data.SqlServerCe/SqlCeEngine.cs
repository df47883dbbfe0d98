/*
 * Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe), which no registry serves; the
 * work goes to SQLite. This file: the engine that creates, repairs, verifies and shrinks database
 * files, each with what SQLite offers (an empty database file, REINDEX, integrity_check, VACUUM).
 */
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum RepairOption
    {
        RecoverCorruptedRows
    }

    public enum VerifyOption
    {
        Enhanced
    }

    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string mConnectionString;

        public SqlCeEngine(string pConnectionString)
        {
            mConnectionString = pConnectionString;
        }

        private string FilePath => new SqlCeConnectionStringBuilder(mConnectionString).FilePath;

        /// <summary>Creates the file as an empty database; an existing file is an error, as with the engine.</summary>
        public void CreateDatabase()
        {
            var vPath = FilePath;
            if (File.Exists(vPath))
                throw new SqlCeException("The database file already exists. [ " + vPath + " ]", 0);
            using (var vConnection = SqlCeConnection.OpenFile(vPath, SqliteOpenMode.ReadWriteCreate))
                Run(vConnection, "PRAGMA user_version = 0");
        }

        /// <summary>
        /// Rebuilds the indexes and the file of the database that pConnectionString names (or the
        /// engine's own when it is null), then checks it; a file SQLite can't make whole again
        /// throws the engine's corruption error.
        /// </summary>
        public void Repair(string pConnectionString, RepairOption pOption)
        {
            var vPath = new SqlCeConnectionStringBuilder(pConnectionString ?? mConnectionString).FilePath;
            using (var vConnection = OpenExisting(vPath))
            {
                try
                {
                    Run(vConnection, "REINDEX");
                    Run(vConnection, "VACUUM");
                }
                catch (SqliteException vEx)
                {
                    throw SqlCeException.From(vEx);
                }
                if (!IntegrityOk(vConnection))
                    throw new SqlCeException(SqlCeException.CorruptedMessage, SqlCeException.DatabaseCorrupted);
            }
        }

        /// <summary>True when SQLite's integrity check finds nothing wrong.</summary>
        public bool Verify(VerifyOption pOption)
        {
            using (var vConnection = OpenExisting(FilePath))
                return IntegrityOk(vConnection);
        }

        /// <summary>Gives the free pages back to the file system.</summary>
        public void Shrink()
        {
            using (var vConnection = OpenExisting(FilePath))
            {
                try
                {
                    Run(vConnection, "VACUUM");
                }
                catch (SqliteException vEx)
                {
                    throw SqlCeException.From(vEx);
                }
            }
        }

        public void Dispose()
        {
        }

        private static SqliteConnection OpenExisting(string pPath)
        {
            if (!File.Exists(pPath))
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + pPath + " ]", 25046);
            return SqlCeConnection.OpenFile(pPath, SqliteOpenMode.ReadWrite);
        }

        private static bool IntegrityOk(SqliteConnection pConnection)
        {
            try
            {
                using (var vCmd = pConnection.CreateCommand())
                {
                    vCmd.CommandText = "PRAGMA integrity_check";
                    return string.Equals(vCmd.ExecuteScalar() as string, "ok", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (SqliteException)
            {
                return false;
            }
        }

        private static void Run(SqliteConnection pConnection, string pSql)
        {
            using (var vCmd = pConnection.CreateCommand())
            {
                vCmd.CommandText = pSql;
                vCmd.ExecuteNonQuery();
            }
        }
    }
}
