// Stand-in for the Jet/ACE OLE DB provider used where Windows' OleDb is absent, over SQLite:
// the connection opens the file named by "Data Source=" as a SQLite database (a zero-byte file
// is an empty database; the Jet password is ignored) and keeps the schema the rewriter needs.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace System.Data.OleDb
{
    internal sealed class JetColumn
    {
        public string Name, Decl, Default;
        public bool NotNull;
        public int Pk;
        public Type Type => JetTypes.ClrType(Decl);
    }

    internal sealed class JetTable
    {
        public string Name;
        public bool Counter;   // its INTEGER PRIMARY KEY is an AutoNumber
        public List<JetColumn> Columns = new List<JetColumn>();
        public JetColumn Find(string name) => Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    public sealed class OleDbConnection : DbConnection
    {
        private string connectionString = "";
        private string dataSource = "";
        private SqliteConnection db;
        private Dictionary<string, JetTable> tables;
        private string schemaVersion;
        private readonly Dictionary<string, string> attached = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal OleDbTransaction CurrentTransaction;

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get => connectionString;
            set
            {
                if (State == ConnectionState.Open) throw new InvalidOperationException("The connection is open.");
                connectionString = value ?? "";
                var b = new DbConnectionStringBuilder { ConnectionString = connectionString };
                // Only Data Source is read from the string; the Provider keyword, which the real
                // OleDbConnection requires, is neither demanded nor checked, and every other
                // keyword is ignored.
                dataSource = b.TryGetValue("Data Source", out object ds) ? Convert.ToString(ds) : "";
            }
        }

        public override string DataSource => dataSource;
        public override string Database => "";
        /// <summary>
        /// This is a fixed version string, returned even while the connection is closed, whereas
        /// the real class asks the open provider and throws InvalidOperationException on a closed
        /// connection.
        /// </summary>
        public override string ServerVersion => "04.00.0000";
        public override ConnectionState State => db == null ? ConnectionState.Closed : ConnectionState.Open;
        internal SqliteConnection Sqlite => db ?? throw new InvalidOperationException("The connection is closed.");

        public override void Open()
        {
            if (db != null) throw new InvalidOperationException("The connection is already open.");
            string path = dataSource.Replace('\\', '/');
            if (path.Length == 0) throw new OleDbException("No Data Source given in the connection string.");
            if (!File.Exists(path)) throw new OleDbException("Could not find file '" + dataSource + "'.");
            var c = new SqliteConnection(new SqliteConnectionStringBuilder
            { DataSource = path, Mode = SqliteOpenMode.ReadWrite, Pooling = false, DefaultTimeout = 10 }.ToString());
            try
            {
                c.Open();
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = "PRAGMA schema_version";
                    cmd.ExecuteScalar();
                    // Access' system table: Type 1 = local table, 5 = query
                    cmd.CommandText = "CREATE TEMP VIEW MSysObjects AS SELECT name AS Name, CASE type WHEN 'table' THEN 1 ELSE 5 END AS Type, "
                        + "0 AS Flags, rootpage AS Id, 0 AS ParentId, NULL AS Connect, NULL AS ForeignName, NULL AS \"Database\" "
                        + "FROM main.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%'";
                    cmd.ExecuteNonQuery();
                }
                JetTypes.Register(c);
            }
            catch (SqliteException ex)
            {
                c.Dispose();
                throw new OleDbException("Unrecognized database format '" + dataSource + "'. (" + ex.Message + ")", ex);
            }
            db = c;
            tables = null;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (db == null) return;
            CurrentTransaction?.Rollback();
            db.Dispose();
            db = null;
            attached.Clear();
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

        public new OleDbTransaction BeginTransaction() => BeginTransaction(IsolationLevel.ReadCommitted);
        public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel) => (OleDbTransaction)BeginDbTransaction(isolationLevel);

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (CurrentTransaction != null) throw new InvalidOperationException("OleDbConnection does not support parallel transactions.");
            // The isolation level is only stored so that IsolationLevel can report it; the SQLite
            // transaction is begun without it, so every level behaves alike.
            CurrentTransaction = new OleDbTransaction(this, Sqlite.BeginTransaction(), isolationLevel);
            return CurrentTransaction;
        }

        public new OleDbCommand CreateCommand() => new OleDbCommand(null, this);
        protected override DbCommand CreateDbCommand() => CreateCommand();

        #region schema
        internal void SchemaChanged() => tables = null;

        /// <summary>Drops the cached schema when another connection has changed it.</summary>
        internal void CheckSchemaVersion()
        {
            string v = Rows("PRAGMA schema_version")[0][0];
            if (v != schemaVersion) { tables = null; schemaVersion = v; }
        }

        internal JetTable Table(string name)
        {
            if (tables == null)
            {
                var t = new Dictionary<string, JetTable>(StringComparer.OrdinalIgnoreCase);
                foreach (string[] row in Rows("SELECT name, sql FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'"))
                {
                    var jt = new JetTable { Name = row[0], Counter = row[1]?.IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0 };
                    foreach (string[] c in Rows("SELECT name, type, \"notnull\", dflt_value, pk FROM pragma_table_info(" + Lit(row[0]) + ")"))
                        jt.Columns.Add(new JetColumn { Name = c[0], Decl = c[1], NotNull = c[2] == "1", Default = c[3], Pk = int.Parse(c[4]) });
                    t[jt.Name] = jt;
                }
                tables = t;
            }
            return name != null && tables.TryGetValue(name, out JetTable r) ? r : null;
        }

        private List<string[]> Rows(string sql)
        {
            var l = new List<string[]>();
            using (var cmd = Sqlite.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Transaction = CurrentTransaction?.Inner;
                using (var rd = cmd.ExecuteReader())
                    while (rd.Read())
                        l.Add(Enumerable.Range(0, rd.FieldCount).Select(i => rd.IsDBNull(i) ? null : Convert.ToString(rd.GetValue(i), Globalization.CultureInfo.InvariantCulture)).ToArray());
            }
            return l;
        }

        private static string Lit(string s) => "'" + s.Replace("'", "''") + "'";

        /// <summary>Attaches another Access file (Jet's IN '&lt;file&gt;') once and returns its schema name.</summary>
        internal string Attach(string file)
        {
            string path = file.Replace('\\', '/');
            if (attached.TryGetValue(path, out string schema)) return schema;
            if (!File.Exists(path)) throw new OleDbException("Could not find file '" + file + "'.");
            schema = "ext" + (attached.Count + 1);
            Rows("ATTACH DATABASE " + Lit(path) + " AS " + schema);
            attached[path] = schema;
            return schema;
        }

        /// <summary>Name, declared type, origin table and column of each result column of a query.</summary>
        internal List<Tuple<string, string, string, string>> Describe(string sql)
        {
            var l = new List<Tuple<string, string, string, string>>();
            int rc = raw.sqlite3_prepare_v2(Sqlite.Handle, sql, out sqlite3_stmt stmt);
            try
            {
                if (rc != raw.SQLITE_OK) throw new OleDbException(raw.sqlite3_errmsg(Sqlite.Handle).utf8_to_string());
                for (int i = 0; i < raw.sqlite3_column_count(stmt); i++)
                    l.Add(Tuple.Create(raw.sqlite3_column_name(stmt, i).utf8_to_string(), raw.sqlite3_column_decltype(stmt, i).utf8_to_string(),
                        raw.sqlite3_column_table_name(stmt, i).utf8_to_string(), raw.sqlite3_column_origin_name(stmt, i).utf8_to_string()));
            }
            finally { stmt?.Dispose(); }
            return l;
        }

        /// <summary>ALTER COLUMN: SQLite can not change a column's type, so the table is built anew.</summary>
        internal List<string> Rebuild(JetTable t, string column, string newDef)
        {
            string Q(string n) => "\"" + n.Replace("\"", "\"\"") + "\"";
            var defs = new List<string>();
            var pk = t.Columns.Where(c => c.Pk > 0).OrderBy(c => c.Pk).ToList();
            foreach (JetColumn c in t.Columns)
            {
                if (string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase)) { defs.Add(newDef + (pk.Count == 1 && pk[0] == c ? " PRIMARY KEY" : "")); continue; }
                if (pk.Count == 1 && pk[0] == c && t.Counter) { defs.Add(Q(c.Name) + " INTEGER PRIMARY KEY AUTOINCREMENT"); continue; }
                defs.Add(Q(c.Name) + " " + c.Decl + (c.NotNull ? " NOT NULL" : "") + (c.Default != null ? " DEFAULT " + c.Default : "")
                    + (pk.Count == 1 && pk[0] == c ? " PRIMARY KEY" : "") + (JetTypes.IsText(c.Decl) ? " COLLATE NOCASE" : ""));
            }
            if (pk.Count > 1) defs.Add("PRIMARY KEY (" + string.Join(", ", pk.Select(c => Q(c.Name))) + ")");
            string cols = string.Join(", ", t.Columns.Select(c => Q(c.Name)));
            var l = new List<string>
            {
                "CREATE TABLE " + Q(t.Name + "_neu") + " (" + string.Join(", ", defs) + ")",
                "INSERT INTO " + Q(t.Name + "_neu") + " (" + cols + ") SELECT " + cols + " FROM " + Q(t.Name),
                "DROP TABLE " + Q(t.Name),
                "ALTER TABLE " + Q(t.Name + "_neu") + " RENAME TO " + Q(t.Name),
            };
            l.AddRange(Rows("SELECT sql FROM main.sqlite_master WHERE type = 'index' AND sql IS NOT NULL AND tbl_name = " + Lit(t.Name)).Select(x => x[0]));
            return l;
        }

        /// <summary>The "Columns" and "Indexes" collections as the Jet provider reports them.</summary>
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            string R(int i) => restrictionValues != null && restrictionValues.Length > i ? restrictionValues[i] : null;
            bool Match(string v, string r) => r == null || string.Equals(v, r, StringComparison.OrdinalIgnoreCase);
            Table(null);
            // Only the Columns and Indexes collections exist here. Any other name, including those
            // the real class serves such as Tables and MetaDataCollections, throws
            // ArgumentException.
            var dt = new DataTable(collectionName);
            if (string.Equals(collectionName, "Columns", StringComparison.OrdinalIgnoreCase))
            {
                // Only these columns of the OLE DB COLUMNS rowset are built; the provider's table
                // has more, such as NUMERIC_PRECISION and DESCRIPTION. The catalog and schema
                // restrictions (indexes 0 and 1) are ignored.
                foreach (string c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME", "COLUMN_DEFAULT" }) dt.Columns.Add(c, typeof(string));
                dt.Columns.Add("ORDINAL_POSITION", typeof(long));
                dt.Columns.Add("COLUMN_HASDEFAULT", typeof(bool));
                dt.Columns.Add("IS_NULLABLE", typeof(bool));
                dt.Columns.Add("DATA_TYPE", typeof(int));
                dt.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(long));
                // Jet lists the columns of a table in name order, not in the design's order
                foreach (JetTable t in tables.Values.Where(t => Match(t.Name, R(2))).OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase))
                    foreach (JetColumn c in t.Columns.Where(c => Match(c.Name, R(3))).OrderBy(c => c.Name, StringComparer.OrdinalIgnoreCase))
                    {
                        Type ty = c.Type ?? typeof(string);
                        dt.Rows.Add(null, null, t.Name, c.Name, c.Default, t.Columns.IndexOf(c) + 1, c.Default != null, !c.NotNull && c.Pk == 0,
                            JetTypes.OleDbCode(ty), ty == typeof(string) ? (object)(long)JetTypes.TextLength(c.Decl) : DBNull.Value);
                    }
            }
            else if (string.Equals(collectionName, "Indexes", StringComparison.OrdinalIgnoreCase))
            {
                // Only these columns of the OLE DB INDEXES rowset are built; the provider's table
                // has more, such as NULLS and CARDINALITY.
                foreach (string c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "INDEX_CATALOG", "INDEX_SCHEMA", "INDEX_NAME" }) dt.Columns.Add(c, typeof(string));
                dt.Columns.Add("PRIMARY_KEY", typeof(bool));
                dt.Columns.Add("UNIQUE", typeof(bool));
                dt.Columns.Add("ORDINAL_POSITION", typeof(long));
                dt.Columns.Add("COLUMN_NAME", typeof(string));
                foreach (JetTable t in tables.Values.Where(t => Match(t.Name, R(4))).OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase))
                {
                    var pk = t.Columns.Where(c => c.Pk > 0).OrderBy(c => c.Pk).Select(c => c.Name).ToList();
                    if (pk.Count > 0 && Match("PrimaryKey", R(2)))
                        for (int i = 0; i < pk.Count; i++) dt.Rows.Add(null, null, t.Name, null, null, "PrimaryKey", true, true, i + 1, pk[i]);
                    foreach (string[] ix in Rows("SELECT name, \"unique\", origin FROM pragma_index_list(" + Lit(t.Name) + ")"))
                    {
                        if (ix[2] == "pk") continue;
                        // stored as "Table.Index" (index names are per table in Jet)
                        string name = ix[0].StartsWith(t.Name + ".", StringComparison.OrdinalIgnoreCase) ? ix[0].Substring(t.Name.Length + 1) : ix[0];
                        if (!Match(name, R(2))) continue;
                        foreach (string[] col in Rows("SELECT seqno, name FROM pragma_index_info(" + Lit(ix[0]) + ")"))
                            dt.Rows.Add(null, null, t.Name, null, null, name, false, ix[1] == "1", long.Parse(col[0]) + 1, col[1]);
                    }
                }
            }
            else throw new ArgumentException("The requested collection (" + collectionName + ") is not defined.");
            return dt;
        }

        #endregion
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        private OleDbConnection connection;
        private readonly IsolationLevel isolationLevel;
        internal SqliteTransaction Inner;

        internal OleDbTransaction(OleDbConnection c, SqliteTransaction inner, IsolationLevel level)
        { connection = c; Inner = inner; isolationLevel = level; }

        public new OleDbConnection Connection => connection;
        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => isolationLevel;

        public override void Commit() => End(true);
        public override void Rollback() => End(false);

        private void End(bool commit)
        {
            if (connection == null) throw new InvalidOperationException("This OleDbTransaction has completed; it is no longer usable.");
            try
            {
                if (commit) Inner.Commit(); else Inner.Rollback();
            }
            catch (SqliteException ex) when (commit) { throw new OleDbException(ex.Message, ex); }
            catch (SqliteException) { }   // SQLite already rolled back after a severe error
            finally
            {
                Inner.Dispose();
                connection.CurrentTransaction = null;
                // DDL inside a rolled back transaction is undone too
                if (!commit) connection.SchemaChanged();
                connection = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && connection != null) Rollback();
            base.Dispose(disposing);
        }
    }

    public sealed class OleDbException : DbException
    {
        /// <summary>
        /// Every exception here carries this one fixed error code and the fixed Source below, and
        /// the class has public constructors and no Errors collection. The real class takes its
        /// code and Source from the provider's errors.
        /// </summary>
        public OleDbException(string message) : base(message, -2147217900) { }
        public OleDbException(string message, Exception inner) : base(message, inner) { HResult = -2147217900; }
        public override string Source => "Microsoft JET Database Engine";
    }
}
