/*
 * Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): no package registry serves it and
 * it runs on Windows only. The program creates, fills, converts and repairs its embedded database
 * files through these types; this stand-in keeps their names and hands the work on to SQLite
 * (Microsoft.Data.Sqlite). A file written here is an SQLite database, not an .sdf of the original
 * engine. This file: the connection, its connection string builder and transaction, and the
 * choice of the native SQLite library.
 */
using System.Data.Common;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private SqliteConnection mInner;
        private string mConnectionString = string.Empty;

        static SqlCeConnection()
        {
            SqliteNative.Init();
        }

        public SqlCeConnection(string pConnectionString)
        {
            ConnectionString = pConnectionString;
        }

        public override string ConnectionString
        {
            get => mConnectionString;
            set => mConnectionString = value ?? string.Empty;
        }

        public override string Database => string.Empty;

        public override string DataSource => new SqlCeConnectionStringBuilder(mConnectionString).DataSource;

        public override string ServerVersion => "4.0 (SQLite " + (mInner?.ServerVersion ?? string.Empty) + ")";

        public override ConnectionState State => mInner?.State ?? ConnectionState.Closed;

        /// <summary>The file the connection string names, with |DataDirectory| resolved.</summary>
        internal string FilePath => new SqlCeConnectionStringBuilder(mConnectionString).FilePath;

        internal SqliteConnection Inner => mInner ?? throw new InvalidOperationException("The connection is not open.");

        internal SqlCeTransaction ActiveTransaction { get; set; }

        public override void Open()
        {
            if (mInner != null)
                return;

            var vPath = FilePath;
            if (!File.Exists(vPath))
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + vPath + " ]", 25046);

            mInner = OpenFile(vPath, SqliteOpenMode.ReadWrite);
        }

        /// <summary>Opens an SQLite file without pooling (so it can be copied or deleted once closed) and with foreign keys enforced.</summary>
        internal static SqliteConnection OpenFile(string pPath, SqliteOpenMode pMode)
        {
            SqliteNative.Init();
            var vBuilder = new SqliteConnectionStringBuilder { DataSource = pPath, Mode = pMode, Pooling = false, ForeignKeys = true };
            var vConnection = new SqliteConnection(vBuilder.ToString());
            try
            {
                vConnection.Open();
            }
            catch (SqliteException vEx)
            {
                vConnection.Dispose();
                throw SqlCeException.From(vEx);
            }
            return vConnection;
        }

        public override void Close()
        {
            ActiveTransaction = null;
            mInner?.Dispose();
            mInner = null;
        }

        protected override void Dispose(bool pDisposing)
        {
            if (pDisposing)
                Close();
            base.Dispose(pDisposing);
        }

        public override void ChangeDatabase(string pDatabaseName) => throw new NotSupportedException();

        public new SqlCeCommand CreateCommand() => new SqlCeCommand(string.Empty, this);

        protected override DbCommand CreateDbCommand() => CreateCommand();

        protected override DbTransaction BeginDbTransaction(IsolationLevel pIsolationLevel)
        {
            ActiveTransaction = new SqlCeTransaction(this, Inner.BeginTransaction());
            return ActiveTransaction;
        }

        /// <summary>
        /// Only the "Tables" collection: one row per user table, with the table name in column 2
        /// (TABLE_NAME), as the engine lays it out.
        /// </summary>
        public override DataTable GetSchema(string pCollectionName)
        {
            if (!string.Equals(pCollectionName, "Tables", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The requested collection (" + pCollectionName + ") is not defined.");

            var vTable = new DataTable("Tables");
            vTable.Columns.Add("TABLE_CATALOG");
            vTable.Columns.Add("TABLE_SCHEMA");
            vTable.Columns.Add("TABLE_NAME");
            vTable.Columns.Add("TABLE_TYPE");
            using (var vCmd = Inner.CreateCommand())
            {
                vCmd.Transaction = ActiveTransaction?.Inner;
                vCmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\' ORDER BY name";
                using (var vReader = vCmd.ExecuteReader())
                {
                    while (vReader.Read())
                        vTable.Rows.Add(null, null, vReader.GetString(0), "TABLE");
                }
            }
            return vTable;
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection mConnection;

        internal SqlCeTransaction(SqlCeConnection pConnection, SqliteTransaction pInner)
        {
            mConnection = pConnection;
            Inner = pInner;
        }

        internal SqliteTransaction Inner { get; }

        protected override DbConnection DbConnection => mConnection;

        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;

        public override void Commit()
        {
            Inner.Commit();
            mConnection.ActiveTransaction = null;
        }

        public override void Rollback()
        {
            Inner.Rollback();
            mConnection.ActiveTransaction = null;
        }

        protected override void Dispose(bool pDisposing)
        {
            if (pDisposing)
            {
                Inner.Dispose();
                if (mConnection.ActiveTransaction == this)
                    mConnection.ActiveTransaction = null;
            }
            base.Dispose(pDisposing);
        }
    }

    /// <summary>
    /// Reads "Data Source" (also written "DataSource"); the other keys of the engine (size,
    /// password...) are kept in the string but have no effect on SQLite.
    /// </summary>
    public sealed class SqlCeConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SqlCeConnectionStringBuilder(string pConnectionString)
        {
            ConnectionString = pConnectionString;
        }

        public string DataSource
        {
            get
            {
                if (TryGetValue("Data Source", out var vValue) || TryGetValue("DataSource", out vValue))
                    return vValue as string;
                return null;
            }
            set
            {
                Remove("DataSource");
                this["Data Source"] = value;
            }
        }

        /// <summary>
        /// DataSource as a file path: |DataDirectory| becomes the AppDomain's data directory (or its
        /// base directory), and on Linux the Windows separators become '/'.
        /// </summary>
        internal string FilePath
        {
            get
            {
                var vPath = (DataSource ?? string.Empty).Trim();
                const string vDataDirectory = "|DataDirectory|";
                if (vPath.StartsWith(vDataDirectory, StringComparison.OrdinalIgnoreCase))
                {
                    var vDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
                    vPath = vDirectory.TrimEnd('\\', '/') + Path.DirectorySeparatorChar + vPath.Substring(vDataDirectory.Length).TrimStart('\\', '/');
                }
                if (Path.DirectorySeparatorChar == '/')
                    vPath = vPath.Replace('\\', '/');
                return vPath;
            }
        }
    }

    /// <summary>
    /// Picks the native SQLite once per process: on Windows the e_sqlite3.dll that the package
    /// copies to runtimes\win-*\native, loaded for the process architecture; elsewhere (Mono on
    /// Linux, x64 and arm64) the system libsqlite3, which mono-complete brings and Mono maps.
    /// </summary>
    internal static class SqliteNative
    {
        private static readonly object Lock = new object();
        private static bool sDone;

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string pFileName);

        internal static void Init()
        {
            lock (Lock)
            {
                if (sDone)
                    return;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    var vArchitecture = RuntimeInformation.ProcessArchitecture == Architecture.Arm64 ? "arm64"
                        : Environment.Is64BitProcess ? "x64" : "x86";
                    var vDirectory = Path.GetDirectoryName(typeof(SqliteNative).Assembly.Location) ?? AppDomain.CurrentDomain.BaseDirectory;
                    var vLibrary = Path.Combine(vDirectory, "runtimes", "win-" + vArchitecture, "native", "e_sqlite3.dll");
                    if (File.Exists(vLibrary))
                        LoadLibrary(vLibrary);
                    SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
                }
                else
                    SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
                sDone = true;
            }
        }
    }
}
