// Stand-in for the DAO database engine (COM class DAO.DBEngine), used where Windows' DAO is absent.
// Compiled into the assembly that declares the DAO interfaces (see Directory.Build.targets).
// It offers the members the code calls: OpenDatabase, OpenRecordset, Fields[name].Value,
// AddNew, Update and Close, and writes each new row with an INSERT through the OleDb stand-in.
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace DAO
{
    public class DBEngineClass : DBEngine
    {
        /// <summary>
        /// Workspaces gives null in this stub, unlike DAO, where it returns the engine's
        /// workspaces.
        /// </summary>
        public Workspaces Workspaces => null;

        public Database OpenDatabase(string Name, object Options, object ReadOnly, object Connect)
        {
            OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Name);
            con.Open();
            return new DatabaseStandIn(con);
        }

        private class DatabaseStandIn : Database
        {
            private readonly OleDbConnection con;

            public DatabaseStandIn(OleDbConnection con)
            {
                this.con = con;
            }

            public TableDefs TableDefs => null;

            public void Close()
            {
                con.Close();
            }

            /// <summary>
            /// Type, Options and LockEdit are ignored and no rows are read, unlike DAO, which opens
            /// a recordset over the table's records.
            /// </summary>
            public Recordset OpenRecordset(string Name, object Type, object Options, object LockEdit)
            {
                return new RecordsetStandIn(con, Name);
            }
        }

        private class RecordsetStandIn : Recordset, Fields
        {
            private readonly OleDbConnection con;
            private readonly string strTabelle;
            private Dictionary<string, object> neueZeile;

            public RecordsetStandIn(OleDbConnection con, string strTabelle)
            {
                this.con = con;
                this.strTabelle = strTabelle;
            }

            public Fields Fields => this;

            public Field this[object Item] => new FieldStandIn(this, Convert.ToString(Item));

            public void AddNew()
            {
                neueZeile = new Dictionary<string, object>();
            }

            public void Update(int UpdateType = 1, bool Force = false)
            {
                if (neueZeile == null)
                {
                    throw new InvalidOperationException("Update ohne AddNew");
                }
                List<string> spalten = neueZeile.Keys.ToList();
                string strSql = "INSERT INTO [" + strTabelle + "] (" + string.Join(", ", spalten.Select(s => "[" + s + "]"))
                    + ") VALUES (" + string.Join(", ", spalten.Select(s => "?")) + ")";
                using (OleDbCommand cmd = new OleDbCommand(strSql, con))
                {
                    foreach (string strSpalte in spalten)
                    {
                        cmd.Parameters.AddWithValue("@" + strSpalte, neueZeile[strSpalte] ?? DBNull.Value);
                    }
                    cmd.ExecuteNonQuery();
                }
                neueZeile = null;
            }

            public void Close()
            {
                neueZeile = null;
            }

            private class FieldStandIn : Field
            {
                private readonly RecordsetStandIn rs;
                private readonly string strName;

                public FieldStandIn(RecordsetStandIn rs, string strName)
                {
                    this.rs = rs;
                    this.strName = strName;
                }

                public object Value
                {
                    // Reading gives only a value set since AddNew, else null, where DAO returns
                    // the current record's value.
                    get { return rs.neueZeile != null && rs.neueZeile.TryGetValue(strName, out object o) ? o : null; }
                    set { rs.neueZeile[strName] = value; }
                }
            }
        }
    }
}
