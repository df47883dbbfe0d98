/*
 * Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe), which no registry serves; the
 * work goes to SQLite. This file: command, parameters and data adapter. SQLite takes the
 * engine's SQL as it is ([brackets], nvarchar/ntext/datetime/money types, several statements in a
 * batch); the command translates only what SQLite can't take: IDENTITY columns, TOP n,
 * INFORMATION_SCHEMA.COLUMNS and ALTER TABLE ADD CONSTRAINT.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private SqlCeConnection mConnection;
        private string mCommandText = string.Empty;
        private readonly SqlCeParameterCollection mParameters = new SqlCeParameterCollection();

        public SqlCeCommand(string pCommandText, SqlCeConnection pConnection)
        {
            CommandText = pCommandText;
            mConnection = pConnection;
        }

        public override string CommandText
        {
            get => mCommandText;
            set => mCommandText = value ?? string.Empty;
        }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get => mConnection;
            set => mConnection = (SqlCeConnection)value;
        }

        public new SqlCeParameterCollection Parameters => mParameters;

        protected override DbParameterCollection DbParameterCollection => mParameters;

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        /// <summary>
        /// Does nothing; SqlCe's Prepare builds a prepared form of the command, while here each
        /// Execute call builds the SQLite command anew.
        /// </summary>
        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter() => new SqlCeParameter();

        public override int ExecuteNonQuery()
        {
            // Unlike SqlCe, which runs the text in its own engine, the text is first rewritten for
            // SQLite; for ALTER TABLE ... ADD CONSTRAINT the change is already made during that
            // rewrite and 0 is returned.
            var vInner = CreateInner();
            if (vInner == null)
                return 0;
            using (vInner)
            {
                try
                {
                    return vInner.ExecuteNonQuery();
                }
                catch (SqliteException vEx)
                {
                    throw SqlCeException.From(vEx);
                }
            }
        }

        public override object ExecuteScalar()
        {
            using (var vReader = ExecuteReader())
                return vReader.Read() ? vReader.GetValue(0) : null;
        }

        public new SqlCeDataReader ExecuteReader() => (SqlCeDataReader)ExecuteDbDataReader(CommandBehavior.Default);

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior pBehavior)
        {
            // A statement already carried out by translation still yields a reader, with one
            // column and no rows.
            var vInner = CreateInner() ?? CreateInner("SELECT 0 WHERE 0");
            try
            {
                return new SqlCeDataReader(vInner, vInner.ExecuteReader(pBehavior));
            }
            catch (SqliteException vEx)
            {
                vInner.Dispose();
                throw SqlCeException.From(vEx);
            }
        }

        /// <summary>
        /// The SQLite command for CommandText with the parameters; null when the statement was
        /// already carried out while translating it (a constraint change).
        /// </summary>
        private SqliteCommand CreateInner(string pSql = null)
        {
            if (mConnection == null)
                throw new InvalidOperationException("ExecuteReader: Connection property has not been initialized.");
            try
            {
                var vSql = pSql ?? SqlTranslator.Translate(mCommandText, mConnection);
                if (vSql == null)
                    return null;
                var vInner = mConnection.Inner.CreateCommand();
                vInner.CommandText = vSql;
                vInner.Transaction = mConnection.ActiveTransaction?.Inner;
                if (CommandTimeout > 0)
                    vInner.CommandTimeout = CommandTimeout;
                foreach (SqlCeParameter vParameter in mParameters)
                {
                    var vName = vParameter.ParameterName.StartsWith("@") ? vParameter.ParameterName : "@" + vParameter.ParameterName;
                    vInner.Parameters.AddWithValue(vName, vParameter.Value ?? DBNull.Value);
                }
                return vInner;
            }
            catch (SqliteException vEx)
            {
                throw SqlCeException.From(vEx);
            }
        }
    }

    public sealed class SqlCeParameter : DbParameter
    {
        private string mParameterName = string.Empty;
        private string mSourceColumn = string.Empty;

        public SqlCeParameter()
        {
        }

        public SqlCeParameter(string pParameterName, object pValue)
        {
            ParameterName = pParameterName;
            Value = pValue;
        }

        public override DbType DbType { get; set; }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName
        {
            get => mParameterName;
            set => mParameterName = value ?? string.Empty;
        }

        public override int Size { get; set; }

        public override string SourceColumn
        {
            get => mSourceColumn;
            set => mSourceColumn = value ?? string.Empty;
        }

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }

        /// <summary>
        /// Empty: DbType keeps whatever was set, whereas SqlCe's ResetDbType lets the type be
        /// inferred again from Value.
        /// </summary>
        public override void ResetDbType()
        {
        }
    }

    public sealed class SqlCeParameterCollection : DbParameterCollection
    {
        private readonly List<SqlCeParameter> mItems = new List<SqlCeParameter>();

        public SqlCeParameter AddWithValue(string pParameterName, object pValue)
        {
            var vParameter = new SqlCeParameter(pParameterName, pValue);
            mItems.Add(vParameter);
            return vParameter;
        }

        /// <summary>A parameter of the engine type pType; SQLite takes the value's own type, so the type is not kept.</summary>
        public SqlCeParameter Add(string pParameterName, SqlDbType pType)
        {
            var vParameter = new SqlCeParameter { ParameterName = pParameterName };
            mItems.Add(vParameter);
            return vParameter;
        }

        public override int Count => mItems.Count;

        public override object SyncRoot => ((ICollection)mItems).SyncRoot;

        public override int Add(object pValue)
        {
            mItems.Add((SqlCeParameter)pValue);
            return mItems.Count - 1;
        }

        public override void AddRange(Array pValues)
        {
            foreach (var vValue in pValues)
                Add(vValue);
        }

        public override void Clear() => mItems.Clear();

        public override bool Contains(object pValue) => mItems.Contains(pValue as SqlCeParameter);

        public override bool Contains(string pValue) => IndexOf(pValue) >= 0;

        public override void CopyTo(Array pArray, int pIndex) => ((ICollection)mItems).CopyTo(pArray, pIndex);

        public override IEnumerator GetEnumerator() => mItems.GetEnumerator();

        protected override DbParameter GetParameter(int pIndex) => mItems[pIndex];

        protected override DbParameter GetParameter(string pParameterName) => mItems[IndexOf(pParameterName)];

        public override int IndexOf(object pValue) => mItems.IndexOf(pValue as SqlCeParameter);

        public override int IndexOf(string pParameterName) => mItems.FindIndex(vP => string.Equals(vP.ParameterName, pParameterName, StringComparison.OrdinalIgnoreCase));

        public override void Insert(int pIndex, object pValue) => mItems.Insert(pIndex, (SqlCeParameter)pValue);

        public override void Remove(object pValue) => mItems.Remove(pValue as SqlCeParameter);

        public override void RemoveAt(int pIndex) => mItems.RemoveAt(pIndex);

        public override void RemoveAt(string pParameterName) => mItems.RemoveAt(IndexOf(pParameterName));

        protected override void SetParameter(int pIndex, DbParameter pValue) => mItems[pIndex] = (SqlCeParameter)pValue;

        protected override void SetParameter(string pParameterName, DbParameter pValue) => mItems[IndexOf(pParameterName)] = (SqlCeParameter)pValue;
    }

    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter(string pSelectCommandText, string pConnectionString)
        {
            SelectCommand = new SqlCeCommand(pSelectCommandText, new SqlCeConnection(pConnectionString));
        }
    }

    /// <summary>
    /// Rewrites the engine's statements that SQLite can't take; an added constraint is carried out
    /// here, on the connection, and gives null.
    /// </summary>
    internal static class SqlTranslator
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant;
        private const string Name = @"(?:\[[^\]]+\]|""[^""]+""|[\w$]+)";

        private static readonly Regex AddConstraint = new Regex(
            @"^\s*ALTER\s+TABLE\s+(?<table>" + Name + @")\s+ADD\s+(?<clause>CONSTRAINT\s+(?<name>" + Name + @")\s+(?<kind>PRIMARY\s+KEY|UNIQUE|FOREIGN\s+KEY)\s*(?:NONCLUSTERED|CLUSTERED)?\s*\((?<columns>[^)]*)\).*?)\s*;?\s*$", Options);

        private static readonly Regex Identity = new Regex(@"\b(?:int|integer|bigint)\s+IDENTITY\s*(?:\(\s*\d+\s*,\s*\d+\s*\))?", Options);

        /// <summary>
        /// Given "Id int IDENTITY(1,1) PRIMARY KEY", Identity makes "Id INTEGER PRIMARY KEY
        /// AUTOINCREMENT PRIMARY KEY", and this keeps only the first key clause.
        /// </summary>
        private static readonly Regex IdentityKey = new Regex(@"(INTEGER PRIMARY KEY AUTOINCREMENT[^,]*?)\s+PRIMARY\s+KEY", Options);

        private static readonly Regex Top = new Regex(@"^(?<lead>\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*(?:\(\s*(?<n>\d+)\s*\)|(?<n>\d+))\s+(?<rest>.*?)\s*;?\s*$", Options);

        private static readonly Regex InformationSchemaColumns = new Regex(@"\bINFORMATION_SCHEMA\s*\.\s*COLUMNS\b", Options);

        internal static string Translate(string pSql, SqlCeConnection pConnection)
        {
            var vMatch = AddConstraint.Match(pSql);
            if (vMatch.Success)
            {
                AddTableConstraint(pConnection, vMatch);
                return null;
            }

            // An IDENTITY column becomes SQLite's auto-increment key; a PRIMARY KEY written on the
            // same column is then already there.
            var vSql = IdentityKey.Replace(Identity.Replace(pSql, "INTEGER PRIMARY KEY AUTOINCREMENT"), "$1");
            // Example: "SELECT TOP (5) Name FROM [Customer];" becomes "SELECT Name FROM [Customer]
            // LIMIT 5"; only a TOP right after the leading SELECT or SELECT DISTINCT is matched.
            vSql = Top.Replace(vSql, "${lead}${rest} LIMIT ${n}");
            // The view given here has only TABLE_NAME and COLUMN_NAME, one row per column of each
            // table in sqlite_master, while the engine's INFORMATION_SCHEMA.COLUMNS also has data
            // type, ordinal position and more.
            return InformationSchemaColumns.Replace(vSql,
                "(SELECT vM.name AS TABLE_NAME, vC.name AS COLUMN_NAME FROM sqlite_master AS vM JOIN pragma_table_info(vM.name) AS vC WHERE vM.type = 'table')");
        }

        private static string Unquote(string pName) => pName.Trim('[', ']', '"');

        /// <summary>
        /// A primary key on the IDENTITY column is already there; another primary key or a unique
        /// constraint becomes a unique index of that name; a foreign key is written into the
        /// table's definition, which SQLite enforces from then on.
        /// </summary>
        private static void AddTableConstraint(SqlCeConnection pConnection, Match pMatch)
        {
            var vTable = Unquote(pMatch.Groups["table"].Value);
            var vColumns = pMatch.Groups["columns"].Value.Split(',').Select(vC => Unquote(vC.Trim())).ToList();
            var vKind = pMatch.Groups["kind"].Value.ToUpperInvariant();

            if (vKind.StartsWith("FOREIGN"))
            {
                AddToTableDefinition(pConnection, vTable, Regex.Replace(pMatch.Groups["clause"].Value.Trim(), @"\s+", " "));
                return;
            }

            if (vKind.StartsWith("PRIMARY"))
            {
                var vKeyColumns = Query(pConnection, "SELECT name FROM pragma_table_info(@p0) WHERE pk > 0 ORDER BY pk", vTable);
                if (vKeyColumns.Count > 0 && vKeyColumns.SequenceEqual(vColumns, StringComparer.OrdinalIgnoreCase))
                    return;
            }
            // Unlike an engine primary key, this unique index leaves the columns nullable.
            Execute(pConnection, "CREATE UNIQUE INDEX " + pMatch.Groups["name"].Value + " ON [" + vTable + "] (" + pMatch.Groups["columns"].Value + ")");
        }

        /// <summary>
        /// SQLite has no ALTER TABLE for constraints; a foreign key changes no stored data, so the
        /// clause is appended to the table's CREATE text in the schema (SQLite's documented way for
        /// such changes), and the existing rows are checked against the new definition.
        /// </summary>
        private static void AddToTableDefinition(SqlCeConnection pConnection, string pTable, string pClause)
        {
            var vDefinition = Query(pConnection, "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @p0", pTable).FirstOrDefault()
                ?? throw new SqlCeException("The specified table does not exist. [ " + pTable + " ]", 0);
            // Example: "CREATE TABLE [Order] (Id INTEGER, CustomerId int)" gets the clause added
            // after a comma and a new closing parenthesis; any text after the last ')' is dropped.
            var vNew = vDefinition.Substring(0, vDefinition.LastIndexOf(')')).TrimEnd() + ",\n    " + pClause + "\n)";
            var vVersion = Convert.ToInt64(Query(pConnection, "PRAGMA schema_version").First());

            Execute(pConnection, "SAVEPOINT SqlCeConstraint");
            try
            {
                Execute(pConnection, "PRAGMA writable_schema = ON");
                Execute(pConnection, "UPDATE sqlite_master SET sql = @p0 WHERE type = 'table' AND name = @p1", vNew, pTable);
                // Raising schema_version makes SQLite reread the edited CREATE text instead of
                // keeping its parsed copy.
                Execute(pConnection, "PRAGMA schema_version = " + (vVersion + 1));
                Execute(pConnection, "PRAGMA writable_schema = OFF");
                if (Query(pConnection, "SELECT * FROM pragma_foreign_key_check(@p0)", pTable).Count > 0)
                    throw new SqlCeException("The constraint cannot be added because existing rows of [" + pTable + "] do not satisfy it.", SqlCeException.ForeignKeyConflict);
                Execute(pConnection, "RELEASE SqlCeConstraint");
            }
            catch
            {
                // writable_schema is switched off before rolling back to the savepoint, which
                // restores the old CREATE text.
                Execute(pConnection, "PRAGMA writable_schema = OFF");
                Execute(pConnection, "ROLLBACK TO SqlCeConstraint");
                Execute(pConnection, "RELEASE SqlCeConstraint");
                throw;
            }
        }

        private static SqliteCommand Command(SqlCeConnection pConnection, string pSql, object[] pValues)
        {
            var vCmd = pConnection.Inner.CreateCommand();
            vCmd.CommandText = pSql;
            vCmd.Transaction = pConnection.ActiveTransaction?.Inner;
            for (var vI = 0; vI < pValues.Length; vI++)
                vCmd.Parameters.AddWithValue("@p" + vI, pValues[vI]);
            return vCmd;
        }

        private static void Execute(SqlCeConnection pConnection, string pSql, params object[] pValues)
        {
            using (var vCmd = Command(pConnection, pSql, pValues))
                vCmd.ExecuteNonQuery();
        }

        private static List<string> Query(SqlCeConnection pConnection, string pSql, params object[] pValues)
        {
            var vResult = new List<string>();
            using (var vCmd = Command(pConnection, pSql, pValues))
            using (var vReader = vCmd.ExecuteReader())
            {
                while (vReader.Read())
                    vResult.Add(vReader.IsDBNull(0) ? null : Convert.ToString(vReader.GetValue(0), Globalization.CultureInfo.InvariantCulture));
            }
            return vResult;
        }
    }
}
