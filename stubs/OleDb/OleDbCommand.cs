// Stand-in for the Jet/ACE OLE DB provider used where Windows' OleDb is absent, over SQLite:
// commands (the Access SQL is rewritten by JetSql, then run by Microsoft.Data.Sqlite),
// parameters (positional ? markers as with OleDb).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand
    {
        private OleDbConnection connection;
        private OleDbTransaction transaction;
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand() { }
        public OleDbCommand(string cmdText, OleDbConnection connection) { CommandText = cmdText; this.connection = connection; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        /// <summary>
        /// DesignTimeVisible defaults to false and UpdatedRowSource to None here, while
        /// OleDbCommand defaults them to true and Both.
        /// </summary>
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OleDbConnection Connection { get => connection; set => connection = value; }
        protected override DbConnection DbConnection { get => connection; set => connection = (OleDbConnection)value; }
        public new OleDbTransaction Transaction { get => transaction; set => transaction = value; }
        protected override DbTransaction DbTransaction { get => transaction; set => transaction = (OleDbTransaction)value; }
        public new OleDbParameterCollection Parameters => parameters;
        protected override DbParameterCollection DbParameterCollection => parameters;

        /// <summary>
        /// Cancel and Prepare do nothing in this stub; OleDb's Cancel tries to stop a running
        /// command and its Prepare builds a prepared version of the command on the data source.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new OleDbParameter();

        /// <summary>Checks connection and transaction as OleDb does, and rewrites the text.</summary>
        private Translated Start(string method)
        {
            if (connection == null) throw new InvalidOperationException(method + ": Connection property has not been initialized.");
            if (connection.State != ConnectionState.Open) throw new InvalidOperationException(method + " requires an open and available Connection. The connection's current state is closed.");
            if (transaction != null && transaction.Connection == null) transaction = null;   // completed
            if (transaction != connection.CurrentTransaction)
                throw new InvalidOperationException(transaction == null
                    ? method + " requires the command to have a transaction when the connection assigned to the command is in a pending local transaction.  The Transaction property of the command has not been initialized."
                    : "The transaction is either not associated with the current connection or has been completed.");
            // Only text commands run here, whereas OleDb also accepts StoredProcedure and
            // TableDirect.
            if (CommandType != CommandType.Text) throw new NotSupportedException("Only CommandType.Text is supported.");
            if (string.IsNullOrWhiteSpace(CommandText)) throw new InvalidOperationException(method + ": CommandText property has not been initialized");
            return new JetSql(connection).Translate(CommandText);
        }

        private SqliteCommand Sqlite(string sql, Translated t)
        {
            SqliteCommand c = connection.Sqlite.CreateCommand();
            c.CommandText = sql;
            c.CommandTimeout = CommandTimeout;
            c.Transaction = transaction?.Inner;
            for (int i = 0; i < t.ParamOrder.Count; i++)
            {
                int p = t.ParamOrder[i];
                if (p >= parameters.Count) throw new OleDbException("No value given for one or more required parameters.");
                c.Parameters.AddWithValue("@p" + (i + 1), JetTypes.ToSqlite(parameters[p].Value, t.DateParams.Contains(i)));
            }
            return c;
        }

        /// <summary>Runs the statements before the main one; the caller then runs the main one.</summary>
        private Translated Run(string method)
        {
            Translated t = Start(method);
            try
            {
                foreach (string sql in t.Pre)
                    using (SqliteCommand c = Sqlite(sql, t)) c.ExecuteNonQuery();
            }
            catch (SqliteException ex) { throw new OleDbException(ex.Message, ex); }
            finally { if (t.SchemaChanged) connection.SchemaChanged(); }
            return t;
        }

        public override int ExecuteNonQuery()
        {
            Translated t = Run("ExecuteNonQuery");
            if (t.Main == null) return 0;
            try
            {
                using (SqliteCommand c = Sqlite(t.Main, t)) return Math.Max(0, c.ExecuteNonQuery());
            }
            catch (SqliteException ex) { throw new OleDbException(ex.Message, ex); }
            finally { if (t.SchemaChanged) connection.SchemaChanged(); }
        }

        public override object ExecuteScalar()
        {
            using (OleDbDataReader r = ExecuteReader())
                return r.Read() && r.FieldCount > 0 ? r.GetValue(0) : null;
        }

        public new OleDbDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);
        public new OleDbDataReader ExecuteReader(CommandBehavior behavior) => (OleDbDataReader)ExecuteDbDataReader(behavior);

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Translated t = Run("ExecuteReader");
            SqliteCommand c = null;
            try
            {
                var info = t.Main != null && t.IsQuery ? connection.Describe(t.Main) : null;
                c = Sqlite(t.Main ?? "SELECT 1 WHERE 0", t);
                SqliteDataReader inner = c.ExecuteReader();
                return new OleDbDataReader(inner, c, t.Items, info, (behavior & CommandBehavior.CloseConnection) != 0 ? connection : null);
            }
            catch (SqliteException ex) { c?.Dispose(); throw new OleDbException(ex.Message, ex); }
            finally { if (t.SchemaChanged) connection.SchemaChanged(); }
        }
    }

    public enum OleDbType
    {
        Empty = 0, SmallInt = 2, Integer = 3, Single = 4, Double = 5, Currency = 6, Date = 7, BSTR = 8, IDispatch = 9,
        Error = 10, Boolean = 11, Variant = 12, IUnknown = 13, Decimal = 14, TinyInt = 16, UnsignedTinyInt = 17,
        UnsignedSmallInt = 18, UnsignedInt = 19, BigInt = 20, UnsignedBigInt = 21, Filetime = 64, Guid = 72,
        Binary = 128, Char = 129, WChar = 130, Numeric = 131, DBDate = 133, DBTime = 134, DBTimeStamp = 135,
        PropVariant = 138, VarNumeric = 139, VarChar = 200, LongVarChar = 201, VarWChar = 202, LongVarWChar = 203,
        VarBinary = 204, LongVarBinary = 205,
    }

    public sealed class OleDbParameter : DbParameter
    {
        public OleDbParameter() { }
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }

        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> list = new List<OleDbParameter>();

        public new OleDbParameter this[int index] { get => list[index]; set => list[index] = value; }

        public OleDbParameter AddWithValue(string name, object value) { OleDbParameter p = new OleDbParameter(name, value); list.Add(p); return p; }

        /// <summary>
        /// Null, or a parameter that already belongs to another collection, is added here without
        /// complaint, whereas OleDbParameterCollection throws ArgumentNullException and
        /// ArgumentException for them.
        /// </summary>
        public override int Add(object value) { list.Add((OleDbParameter)value); return list.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() => list.Clear();
        public override bool Contains(object value) => list.Contains(value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)list).CopyTo(array, index);
        public override int Count => list.Count;
        public override IEnumerator GetEnumerator() => list.GetEnumerator();
        public override int IndexOf(object value) => list.IndexOf((OleDbParameter)value);
        public override int IndexOf(string name) => list.FindIndex(p => string.Equals(p.ParameterName, name, StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => list.Insert(index, (OleDbParameter)value);
        public override void Remove(object value) => list.Remove((OleDbParameter)value);
        public override void RemoveAt(int index) => list.RemoveAt(index);
        /// <summary>
        /// An unknown name gives ArgumentOutOfRangeException from the list here, whereas
        /// OleDbParameterCollection throws IndexOutOfRangeException naming the parameter.
        /// </summary>
        public override void RemoveAt(string name) => list.RemoveAt(IndexOf(name));
        public override object SyncRoot => ((ICollection)list).SyncRoot;
        protected override DbParameter GetParameter(int index) => list[index];
        protected override DbParameter GetParameter(string name) => list[IndexOf(name)];
        protected override void SetParameter(int index, DbParameter value) => list[index] = (OleDbParameter)value;
        protected override void SetParameter(string name, DbParameter value) => list[IndexOf(name)] = (OleDbParameter)value;
    }
}
