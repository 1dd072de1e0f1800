// Stand-in for the Jet/ACE OLE DB provider used where Windows' OleDb is absent, over SQLite:
// the data reader returns the CLR types Jet returns (Int32 for LONG and COUNT(*), DateTime for
// DATETIME, Decimal for CURRENCY ...), taken from the declared column types or, for expressions,
// from the type the rewriter inferred; unaliased expressions are named Expr1000, Expr1001 ...
// The rows are read at once and the SQLite statement is released: a reader the program never
// closes then holds no statement that the finalizer would release on another thread.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly List<object[]> rows = new List<object[]>();
        private readonly OleDbConnection closeWith;
        private readonly Type[] types;
        private readonly string[] names, decls, baseTables, baseColumns;
        private readonly int recordsAffected;
        private object[] row;
        private int next;
        private bool closed;

        internal OleDbDataReader(SqliteDataReader inner, SqliteCommand command, List<ItemInfo> items,
            List<Tuple<string, string, string, string>> info, OleDbConnection closeWith)
        {
            this.closeWith = closeWith;
            int n = inner.FieldCount;
            types = new Type[n];
            names = new string[n];
            decls = new string[n];
            baseTables = new string[n];
            baseColumns = new string[n];
            for (int i = 0; i < n; i++) names[i] = inner.GetName(i);
            try
            {
                while (inner.Read())
                {
                    object[] values = new object[n];
                    for (int i = 0; i < n; i++) values[i] = inner.IsDBNull(i) ? DBNull.Value : inner.GetValue(i);
                    rows.Add(values);
                }
                recordsAffected = inner.RecordsAffected;
            }
            finally
            {
                inner.Dispose();
                command.Dispose();
            }
            for (int i = 0; i < n; i++)
            {
                ItemInfo item = items != null && i < items.Count ? items[i] : null;
                decls[i] = info?[i].Item2;
                baseTables[i] = info?[i].Item3;
                baseColumns[i] = info?[i].Item4;
                names[i] = item != null && item.ExprName ? "Expr" + (1000 + i) : names[i];
                Type declared = JetTypes.ClrType(decls[i]);
                types[i] = item?.Hint != null && (item.ExprName || declared == null) ? item.Hint : declared ?? item?.Hint ?? FromValue(i);
            }
        }

        // The first row tells the type of columns nothing else tells
        private Type FromValue(int i)
        {
            if (rows.Count == 0 || rows[0][i] == DBNull.Value) return typeof(string);
            object v = rows[0][i];
            if (v is long l) return l >= int.MinValue && l <= int.MaxValue ? typeof(int) : typeof(long);
            return v.GetType();
        }

        public override bool Read()
        {
            if (closed) throw new InvalidOperationException("Invalid attempt to call Read when reader is closed.");
            row = next < rows.Count ? rows[next++] : null;
            return row != null;
        }

        public override bool NextResult() => false;
        public override bool HasRows => rows.Count > 0;
        public override int Depth => 0;
        public override int FieldCount => types.Length;
        public override bool IsClosed => closed;
        public override int RecordsAffected => recordsAffected;

        public override void Close()
        {
            if (closed) return;
            closed = true;
            closeWith?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override string GetName(int ordinal) => names[ordinal];
        public override Type GetFieldType(int ordinal) => types[ordinal];
        /// <summary>
        /// Returns the name of the OleDbType member, such as Integer, whereas the real reader
        /// returns the OLE DB type name, such as DBTYPE_I4.
        /// </summary>
        public override string GetDataTypeName(int ordinal) => ((OleDbType)JetTypes.OleDbCode(types[ordinal])).ToString();

        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < names.Length; i++)
                if (string.Equals(names[i], name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException(name);
        }

        public override object GetValue(int ordinal)
        {
            if (closed) throw new InvalidOperationException("Invalid attempt to read when reader is closed.");
            try
            {
                // Before the first Read, or after Read has returned false, row is null and this
                // throws NullReferenceException, whereas the real reader throws
                // InvalidOperationException when there is no current row.
                return JetTypes.ToJet(row[ordinal], types[ordinal]);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                throw new InvalidCastException("Column '" + names[ordinal] + "': " + ex.Message, ex);
            }
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override bool IsDBNull(int ordinal) => row[ordinal] == DBNull.Value;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));

        private T Get<T>(int ordinal) => (T)Convert.ChangeType(GetValue(ordinal), typeof(T), CultureInfo.InvariantCulture);
        public override bool GetBoolean(int ordinal) => Get<bool>(ordinal);
        public override byte GetByte(int ordinal) => Get<byte>(ordinal);
        public override char GetChar(int ordinal) => Get<string>(ordinal)[0];
        public override DateTime GetDateTime(int ordinal) => Get<DateTime>(ordinal);
        public override decimal GetDecimal(int ordinal) => Get<decimal>(ordinal);
        public override double GetDouble(int ordinal) => Get<double>(ordinal);
        public override float GetFloat(int ordinal) => Get<float>(ordinal);
        public override Guid GetGuid(int ordinal) => Guid.Parse(Get<string>(ordinal));
        public override short GetInt16(int ordinal) => Get<short>(ordinal);
        public override int GetInt32(int ordinal) => Get<int>(ordinal);
        public override long GetInt64(int ordinal) => Get<long>(ordinal);
        public override string GetString(int ordinal) => Get<string>(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => Copy((byte[])row[ordinal], dataOffset, buffer, bufferOffset, length);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => Copy(GetString(ordinal).ToCharArray(), dataOffset, buffer, bufferOffset, length);

        private static long Copy<T>(T[] source, long offset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null) return source.Length;
            int n = (int)Math.Max(0, Math.Min(length, source.Length - offset));
            Array.Copy(source, offset, buffer, bufferOffset, n);
            return n;
        }
        public override IEnumerator GetEnumerator() => new DbEnumerator(this, false);

        /// <summary>Column metadata in the OleDb layout (ColumnName first, DataType sixth).</summary>
        public override DataTable GetSchemaTable()
        {
            var t = new DataTable("SchemaTable");
            t.Columns.Add("ColumnName", typeof(string));
            t.Columns.Add("ColumnOrdinal", typeof(int));
            t.Columns.Add("ColumnSize", typeof(int));
            t.Columns.Add("NumericPrecision", typeof(short));
            t.Columns.Add("NumericScale", typeof(short));
            t.Columns.Add("DataType", typeof(Type));
            t.Columns.Add("ProviderType", typeof(int));
            foreach (string b in new[] { "IsLong", "AllowDBNull", "IsReadOnly", "IsRowVersion", "IsUnique", "IsKey", "IsAutoIncrement" })
                t.Columns.Add(b, typeof(bool));
            foreach (string s in new[] { "BaseSchemaName", "BaseCatalogName", "BaseTableName", "BaseColumnName" })
                t.Columns.Add(s, typeof(string));
            for (int i = 0; i < FieldCount; i++)
            {
                Type ty = types[i];
                bool text = ty == typeof(string), plain = baseColumns[i] != null && JetTypes.ClrType(decls[i]) == ty;
                int size = text ? (plain ? JetTypes.TextLength(decls[i]) : -1)
                    : ty == typeof(DateTime) || ty == typeof(double) || ty == typeof(long) ? 8 : ty == typeof(short) ? 2 : ty == typeof(byte) || ty == typeof(bool) ? 1 : ty == typeof(decimal) ? 16 : 4;
                // AllowDBNull is always true; IsReadOnly, IsRowVersion, IsUnique and IsKey are
                // always false; and NumericPrecision and NumericScale are fixed at 255. The real
                // provider takes these from each column's metadata.
                t.Rows.Add(names[i], i, size, (short)255, (short)255, ty, JetTypes.OleDbCode(ty), size > 255 || size < 0, true, false, false, false, false,
                    plain && JetTypes.BaseName(decls[i]) == "INTEGER", null, null, baseTables[i], baseColumns[i]);
            }
            return t;
        }
    }
}
