/*
 * Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe), which no registry serves; the
 * work goes to SQLite. This file: the data reader. SQLite keeps a value in one of five storage
 * classes; the reader gives each column the .NET type of its declared engine type (datetime ->
 * DateTime, bit -> bool, money/numeric -> decimal, uniqueidentifier -> Guid ...), as the engine
 * does, so DataTable.Load and the program's casts see the same types.
 */
using System.Collections;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataReader : DbDataReader
    {
        private readonly SqliteCommand mCommand;
        private readonly SqliteDataReader mInner;

        internal SqlCeDataReader(SqliteCommand pCommand, SqliteDataReader pInner)
        {
            mCommand = pCommand;
            mInner = pInner;
        }

        public override int Depth => mInner.Depth;
        public override int FieldCount => mInner.FieldCount;
        public override bool HasRows => mInner.HasRows;
        public override bool IsClosed => mInner.IsClosed;
        public override int RecordsAffected => mInner.RecordsAffected;
        public override object this[int pOrdinal] => GetValue(pOrdinal);
        public override object this[string pName] => GetValue(GetOrdinal(pName));

        public override bool Read()
        {
            try
            {
                return mInner.Read();
            }
            catch (SqliteException vEx)
            {
                throw SqlCeException.From(vEx);
            }
        }

        public override bool NextResult()
        {
            try
            {
                return mInner.NextResult();
            }
            catch (SqliteException vEx)
            {
                throw SqlCeException.From(vEx);
            }
        }

        public override void Close()
        {
            mInner.Close();
            mCommand.Dispose();
        }

        protected override void Dispose(bool pDisposing)
        {
            if (pDisposing)
                Close();
            base.Dispose(pDisposing);
        }

        public override string GetName(int pOrdinal) => mInner.GetName(pOrdinal);
        public override int GetOrdinal(string pName) => mInner.GetOrdinal(pName);
        public override string GetDataTypeName(int pOrdinal) => mInner.GetDataTypeName(pOrdinal);
        public override bool IsDBNull(int pOrdinal) => mInner.IsDBNull(pOrdinal);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        /// <summary>The .NET type of the declared column type; expressions keep SQLite's own type.</summary>
        public override Type GetFieldType(int pOrdinal)
        {
            switch (DeclaredType(pOrdinal))
            {
                case "int": case "integer": return typeof(int);
                case "bigint": return typeof(long);
                case "smallint": return typeof(short);
                case "tinyint": return typeof(byte);
                case "bit": return typeof(bool);
                case "money": case "numeric": case "decimal": return typeof(decimal);
                case "float": return typeof(double);
                case "real": return typeof(float);
                case "datetime": return typeof(DateTime);
                case "uniqueidentifier": return typeof(Guid);
                case "image": case "varbinary": case "binary": case "rowversion": return typeof(byte[]);
                case "nvarchar": case "nchar": case "ntext": case "varchar": case "char": case "text": return typeof(string);
                default: return mInner.GetFieldType(pOrdinal);
            }
        }

        private string DeclaredType(int pOrdinal)
        {
            var vType = (mInner.GetDataTypeName(pOrdinal) ?? string.Empty).Trim().ToLowerInvariant();
            var vParenthesis = vType.IndexOf('(');
            return (vParenthesis >= 0 ? vType.Substring(0, vParenthesis) : vType).Trim();
        }

        public override object GetValue(int pOrdinal)
        {
            if (mInner.IsDBNull(pOrdinal))
                return DBNull.Value;
            var vType = GetFieldType(pOrdinal);
            if (vType == typeof(int)) return mInner.GetInt32(pOrdinal);
            if (vType == typeof(long)) return mInner.GetInt64(pOrdinal);
            if (vType == typeof(short)) return mInner.GetInt16(pOrdinal);
            if (vType == typeof(byte)) return mInner.GetByte(pOrdinal);
            if (vType == typeof(bool)) return mInner.GetBoolean(pOrdinal);
            if (vType == typeof(decimal)) return mInner.GetDecimal(pOrdinal);
            if (vType == typeof(double)) return mInner.GetDouble(pOrdinal);
            if (vType == typeof(float)) return mInner.GetFloat(pOrdinal);
            if (vType == typeof(DateTime)) return mInner.GetDateTime(pOrdinal);
            if (vType == typeof(Guid)) return mInner.GetGuid(pOrdinal);
            if (vType == typeof(byte[])) return mInner.GetFieldValue<byte[]>(pOrdinal);
            if (vType == typeof(string)) return mInner.GetString(pOrdinal);
            return mInner.GetValue(pOrdinal);
        }

        public override int GetValues(object[] pValues)
        {
            var vCount = Math.Min(pValues.Length, FieldCount);
            for (var vI = 0; vI < vCount; vI++)
                pValues[vI] = GetValue(vI);
            return vCount;
        }

        /// <summary>
        /// SQLite's schema table with DataType set to the declared engine type's .NET type and no
        /// key columns (the program's queries ask for no key information), so DataTable.Load
        /// builds no key constraints.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            var vSchema = mInner.GetSchemaTable();
            if (vSchema == null)
                return null;
            foreach (DataColumn vColumn in vSchema.Columns)
                vColumn.ReadOnly = false;
            for (var vI = 0; vI < vSchema.Rows.Count && vI < FieldCount; vI++)
            {
                var vRow = vSchema.Rows[vI];
                vRow[SchemaTableColumn.DataType] = GetFieldType(vI);
                // Every column is reported as neither key nor unique, whatever command behavior
                // was asked; the engine's reader fills these from the table's keys when
                // CommandBehavior.KeyInfo is passed.
                vRow[SchemaTableColumn.IsKey] = false;
                vRow[SchemaTableColumn.IsUnique] = false;
            }
            return vSchema;
        }

        /// <summary>
        /// The typed getters pass the ordinal straight to SQLite, which converts between its
        /// storage classes (GetString on an integer column gives its digits). The engine's reader
        /// throws InvalidCastException when a getter does not match the column's type.
        /// </summary>
        public override bool GetBoolean(int pOrdinal) => mInner.GetBoolean(pOrdinal);
        public override byte GetByte(int pOrdinal) => mInner.GetByte(pOrdinal);
        public override long GetBytes(int pOrdinal, long pDataOffset, byte[] pBuffer, int pBufferOffset, int pLength) => mInner.GetBytes(pOrdinal, pDataOffset, pBuffer, pBufferOffset, pLength);
        public override char GetChar(int pOrdinal) => mInner.GetChar(pOrdinal);
        public override long GetChars(int pOrdinal, long pDataOffset, char[] pBuffer, int pBufferOffset, int pLength) => mInner.GetChars(pOrdinal, pDataOffset, pBuffer, pBufferOffset, pLength);
        public override DateTime GetDateTime(int pOrdinal) => mInner.GetDateTime(pOrdinal);
        public override decimal GetDecimal(int pOrdinal) => mInner.GetDecimal(pOrdinal);
        public override double GetDouble(int pOrdinal) => mInner.GetDouble(pOrdinal);
        public override float GetFloat(int pOrdinal) => mInner.GetFloat(pOrdinal);
        public override Guid GetGuid(int pOrdinal) => mInner.GetGuid(pOrdinal);
        public override short GetInt16(int pOrdinal) => mInner.GetInt16(pOrdinal);
        public override int GetInt32(int pOrdinal) => mInner.GetInt32(pOrdinal);
        public override long GetInt64(int pOrdinal) => mInner.GetInt64(pOrdinal);
        public override string GetString(int pOrdinal) => mInner.GetString(pOrdinal);
    }
}
