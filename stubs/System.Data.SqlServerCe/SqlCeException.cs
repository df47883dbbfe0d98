/*
 * Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe), which no registry serves; the
 * work goes to SQLite. This file: the engine's exception with its error list. SQLite errors are
 * handed on with the engine's native error numbers where the program tests them (25025 for a
 * foreign key conflict, 25017 and its message for a damaged file).
 */
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeException : DbException
    {
        internal const int ForeignKeyConflict = 25025;
        internal const int DatabaseCorrupted = 25017;
        internal const string CorruptedMessage = "The database file may be corrupted. Run the repair utility to check the database file.";

        internal SqlCeException(string pMessage, int pNativeError, Exception pInner = null)
            : base(pMessage, pInner)
        {
            Errors = new List<SqlCeError> { new SqlCeError(pNativeError) };
        }

        public IReadOnlyList<SqlCeError> Errors { get; }

        internal static SqlCeException From(SqliteException pEx)
        {
            switch (pEx.SqliteExtendedErrorCode)
            {
                case 787: // SQLITE_CONSTRAINT_FOREIGNKEY
                    return new SqlCeException("A foreign key constraint was violated. [ " + pEx.Message + " ]", ForeignKeyConflict, pEx);
            }
            switch (pEx.SqliteErrorCode)
            {
                case 11: // SQLITE_CORRUPT
                case 26: // SQLITE_NOTADB
                    return new SqlCeException(CorruptedMessage + " [ " + pEx.Message + " ]", DatabaseCorrupted, pEx);
                default:
                    return new SqlCeException(pEx.Message, pEx.SqliteErrorCode, pEx);
            }
        }
    }

    public sealed class SqlCeError
    {
        internal SqlCeError(int pNativeError)
        {
            NativeError = pNativeError;
        }

        public int NativeError { get; }
    }
}
