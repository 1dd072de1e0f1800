// Stand-in for ClassKorfhageLib of gh_korfhage, the connector to the Korfhage/Solteria SQL Server
// database, which cannot be had. The connection test opens the given connection string for real
// (SqlClient, or ODBC when the ini asks for it). The import needs the layout of the source
// program's database, which no file describes, so it logs that the source program is not
// available and imports nothing.
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace gh_korfhage
{
    public class ClassKorfhageLib
    {
        #region Deklarationen
        private readonly bool bOdbcConnectionFlag;
        private readonly List<string> lstLog = new List<string>();
        #endregion Deklarationen

        /// <param name="bOdbcConnectionFlag">true: ODBC (slower), false: SqlClient</param>
        public ClassKorfhageLib(bool bOdbcConnectionFlag)
        {
            this.bOdbcConnectionFlag = bOdbcConnectionFlag;
        }

        /// <summary>
        /// Opens and closes a connection with strConnectionString; the outcome goes to the log.
        /// </summary>
        public bool doConnectionTest(string strConnectionString)
        {
            try
            {
                if (bOdbcConnectionFlag)
                {
                    using (OdbcConnection con = new OdbcConnection(strConnectionString))
                    {
                        con.Open();
                        lstLog.Add("ODBC-Verbindung geöffnet: " + con.DataSource + " " + con.Database);
                    }
                }
                else
                {
                    using (SqlConnection con = new SqlConnection(strConnectionString))
                    {
                        con.Open();
                        lstLog.Add("Verbindung geöffnet: " + con.DataSource + " " + con.Database);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                lstLog.Add("Verbindung fehlgeschlagen: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Would take the customers and all orders into the open database fconZiel.
        /// </summary>
        public bool doImportKdUndAuft(OleDbConnection fconZiel, string strConnectionString)
        {
            lstLog.Add("Das Quellprogramm Korfhage/Solteria ist nicht verfügbar; es wurden keine Kunden und Aufträge übernommen.");
            return false;
        }

        public List<string> doGetLog()
        {
            return lstLog;
        }
    }
}
