// Stand-in for the Jet Replication Objects engine (COM class JRO.JetEngine), used where Windows' JRO
// is absent. Compiled into the assembly that declares the JRO interfaces (see
// Directory.Build.targets). CompactDatabase copies the source database to the destination and
// compacts the copy with VACUUM through the OleDb stand-in.
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;

namespace JRO
{
    public class JetEngineClass : JetEngine
    {
        /// <summary>
        /// Both arguments are connection strings with "Data Source=&lt;file&gt;"; like Jet, it
        /// fails when the destination file already exists.
        /// </summary>
        public void CompactDatabase(string SourceConnection, string Destconnection)
        {
            File.Copy(myGetDatei(SourceConnection), myGetDatei(Destconnection));
            using (OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;" + Destconnection))
            {
                con.Open();
                using (OleDbCommand cmd = new OleDbCommand("VACUUM", con))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private static string myGetDatei(string strConnection)
        {
            DbConnectionStringBuilder sbConnection = new DbConnectionStringBuilder { ConnectionString = strConnection };
            return Convert.ToString(sbConnection["Data Source"]);
        }
    }
}
