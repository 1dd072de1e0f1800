#region Using
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using gh_lib;
using MySqlConnector;
#endregion Using

namespace drarorel
{
    /// <summary>
    /// Datenaustausch mit der MySQL-Datenbank der Web-Zeitwirtschaft: Verbindungstest, Export der
    /// lokalen Tabellen, Import der im Web erfassten Zeilen, Version und Aufbau der Web-Datenbank,
    /// Übertragung der Web-Lizenzen in die Master-Datenbank und die lokale Tabelle WebLizenz.
    /// </summary>
    public class ClassWebImportExport
    {
        #region Deklarationen
        private const string kPROVIDER = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
        /// <summary>
        /// Kennwort der Zeitwirtschaft-Datenbank (wie ClassStaticDB.StrDbPW im Programm)
        /// </summary>
        private const string kDB_PASSWORT = ";Jet OLEDB:Database Password=<db-password>";
        private const string kTAB_WEB_LIZENZ = "WebLizenz";
        private const string kTAB_BERECHTIGUNG = "Berechtigung";
        private const long kID_DB_VERSION = 80006;

        private readonly ClassDtoWeb dtoWeb;
        /// <summary>
        /// Von DoImportMySqlTable(..., true) offen gelassen, bis DoUpdateAbgerufen sie beendet.
        /// </summary>
        private MySqlConnection conAbruf;
        private MySqlTransaction tranAbruf;
        #endregion Deklarationen

        /// <summary>
        /// Merkt sich nur die Anmeldedaten; verbunden wird erst in den Methoden.
        /// </summary>
        public ClassWebImportExport(ClassDtoWeb dtoWeb)
        {
            this.dtoWeb = dtoWeb;
        }

        #region Web-Datenbank
        public bool DoTest_mySqlConnection()
        {
            try
            {
                using (MySqlConnection con = myOpenMySql())
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Liest strSql aus der Web-Datenbank in dt. Mit bAbruf bleibt die Lesetransaktion offen
        /// (serialisierbar, sperrt also die gelesenen Zeilen), bis DoUpdateAbgerufen sie als abgerufen
        /// markiert: so wird keine im Web inzwischen erfasste Zeile markiert, ohne gelesen zu sein.
        /// </summary>
        public bool DoImportMySqlTable(string strTabelle, string strSql, ref DataTable dt, bool bAbruf)
        {
            MySqlConnection con = null;
            try
            {
                con = myOpenMySql();
                MySqlTransaction tran = bAbruf ? con.BeginTransaction(IsolationLevel.Serializable) : null;
                using (MySqlCommand cmd = new MySqlCommand(strSql, con, tran))
                using (MySqlDataAdapter da = new MySqlDataAdapter(cmd))
                {
                    dt.TableName = strTabelle;
                    da.Fill(dt);
                }
                if (bAbruf)
                {
                    conAbruf = con;
                    tranAbruf = tran;
                    con = null;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                con?.Dispose();
            }
        }

        /// <summary>
        /// Führt das UPDATE strSql (abgerufen = 1) in der von DoImportMySqlTable offen gelassenen
        /// Transaktion aus und schreibt sie fest. Mit bPendingError (die lokale Übernahme ist
        /// gescheitert) wird nichts markiert; die Zeilen werden beim nächsten Mal erneut abgerufen.
        /// </summary>
        public bool DoUpdateAbgerufen(string strSql, bool bPendingError)
        {
            MySqlConnection con = conAbruf;
            MySqlTransaction tran = tranAbruf;
            conAbruf = null;
            tranAbruf = null;
            try
            {
                if (bPendingError)
                {
                    return false;
                }
                con = con ?? myOpenMySql();
                myExecuteMySql(con, tran, strSql);
                tran?.Commit();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // ohne Commit verwirft das Schließen die Transaktion
                con?.Dispose();
            }
        }

        /// <summary>
        /// Leert die Tabellen der Web-Datenbank und füllt sie aus der lokalen Datenbank
        /// strFileQuadarix, ausgewählt nach dtoWeb.DtoWebImportExport; alles in einer Transaktion.
        /// </summary>
        public bool DoEmptyAndFillMySqlTables(string strFileQuadarix, long lKndNr, ref List<string> lstLog)
        {
            ClassDtoWebImportExport dtoAuswahl = dtoWeb.DtoWebImportExport;
            // Tabelle, Join, Bedingung (Access-SQL, ausgewertet auf der lokalen Datenbank)
            string[,] aTabellen = {
                { "TKnd", string.Empty, dtoAuswahl.StrWhere_TKnd },
                { "TAft", string.Empty, dtoAuswahl.StrWhere_TAft },
                { "TMa", string.Empty, dtoAuswahl.StrWhere_TMa },
                { "TGrp", string.Empty, string.Empty },
                { "TKst", string.Empty, string.Empty },
                { "StdZtl", dtoAuswahl.StrJoin_TStdZtl, dtoAuswahl.StrWhere_TAft }
            };
            try
            {
                ClassMyLib myLib = new ClassMyLib();
                using (OleDbConnection fcon = new OleDbConnection(kPROVIDER + strFileQuadarix + kDB_PASSWORT))
                using (MySqlConnection con = myOpenMySql())
                {
                    fcon.Open();
                    MySqlTransaction tran = con.BeginTransaction();
                    // erst alle leeren, abhängige Tabellen zuerst; dann füllen, übergeordnete zuerst
                    for (int i = aTabellen.GetLength(0) - 1; i >= 0; i--)
                    {
                        myExecuteMySql(con, tran, "DELETE FROM `" + aTabellen[i, 0] + "`");
                    }
                    for (int i = 0; i < aTabellen.GetLength(0); i++)
                    {
                        string strTabelle = aTabellen[i, 0];
                        StringBuilder sbSql = new StringBuilder("select ").Append(strTabelle).Append(".* from ").Append(strTabelle);
                        sbSql.Append(aTabellen[i, 1]);
                        if (!string.IsNullOrEmpty(aTabellen[i, 2]))
                        {
                            sbSql.Append(" where (").Append(aTabellen[i, 2]).Append(")");
                        }
                        using (DataTable dt = myLib.doFillDataTable(fcon, sbSql.ToString()))
                        {
                            myInsertMySql(con, tran, strTabelle, dt);
                            lstLog.Add(strTabelle + ": " + dt.Rows.Count + " Zeilen übertragen (Kunde " + lKndNr + ")");
                        }
                    }
                    tran.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                lstLog.Add("DoEmptyAndFillMySqlTables: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Ersetzt in der Master-Datenbank die Web-Lizenzen des Kunden lKdNr durch die Zeilen der
        /// lokalen Tabelle WebLizenz; strWhere schränkt diese weiter ein (leer: alle des Kunden).
        /// </summary>
        public bool DoMasterInsertMySqlTable(string strFileQuadarix, long lKdNr, string strWhere, ref List<string> lstLog)
        {
            try
            {
                StringBuilder sbSql = new StringBuilder("select * from ").Append(kTAB_WEB_LIZENZ);
                sbSql.Append(" where KndNr = ?");
                if (!string.IsNullOrEmpty(strWhere))
                {
                    sbSql.Append(" and (").Append(strWhere).Append(")");
                }
                using (OleDbConnection fcon = new OleDbConnection(kPROVIDER + strFileQuadarix + kDB_PASSWORT))
                using (MySqlConnection con = myOpenMySql())
                {
                    fcon.Open();
                    using (DataTable dt = new ClassMyLib().doFillDataTable(fcon, null, sbSql.ToString(), 0, Convert.ToInt32(lKdNr)))
                    using (MySqlTransaction tran = con.BeginTransaction())
                    using (MySqlCommand cmd = new MySqlCommand("DELETE FROM `" + kTAB_WEB_LIZENZ + "` WHERE KndNr = @KndNr", con, tran))
                    {
                        cmd.Parameters.AddWithValue("@KndNr", lKdNr);
                        cmd.ExecuteNonQuery();
                        myInsertMySql(con, tran, kTAB_WEB_LIZENZ, dt);
                        tran.Commit();
                        lstLog.Add(kTAB_WEB_LIZENZ + ": " + dt.Rows.Count + " Zeilen übertragen (Kunde " + lKdNr + ")");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                lstLog.Add("DoMasterInsertMySqlTable: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Version der Web-Datenbank (Berechtigung 80006); "" bei einem Fehler, der Grund steht dann
        /// in strErrMsg.
        /// </summary>
        public string DoGetMySql_DbVersion(ref string strErrMsg)
        {
            try
            {
                using (MySqlConnection con = myOpenMySql())
                using (MySqlCommand cmd = new MySqlCommand("SELECT Passwort FROM " + kTAB_BERECHTIGUNG + " WHERE ID = @ID", con))
                {
                    cmd.Parameters.AddWithValue("@ID", kID_DB_VERSION);
                    string strVersion = Convert.ToString(cmd.ExecuteScalar());
                    if (string.IsNullOrEmpty(strVersion))
                    {
                        strErrMsg = "Keine Datenbankversion (" + kTAB_BERECHTIGUNG + " " + kID_DB_VERSION + ") in der Web-Datenbank";
                    }
                    return strVersion;
                }
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Bringt StdZtl der Web-Datenbank auf strDbVersion: führt die ALTER-Anweisungen und das
        /// UPDATE der Version aus. Hat die Web-Datenbank diese Version schon, bleibt sie unverändert.
        /// </summary>
        public bool DoAlter_StdZtl_To_V6(string strDbVersion, List<string> sqlListAlter, string sqlUpdate, out string strErr)
        {
            strErr = string.Empty;
            try
            {
                if (DoGetMySql_DbVersion(ref strErr).Equals(strDbVersion))
                {
                    return true;
                }
                using (MySqlConnection con = myOpenMySql())
                {
                    foreach (string strSql in sqlListAlter)
                    {
                        myExecuteMySql(con, null, strSql);
                    }
                    myExecuteMySql(con, null, sqlUpdate);
                }
                strErr = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                strErr = ex.Message;
                return false;
            }
        }
        #endregion Web-Datenbank

        #region lokale Datenbank
        /// <summary>
        /// Legt in der lokalen Datenbank die Tabelle WebLizenz an, in der Transaktion des Aufrufers.
        /// </summary>
        public bool DoCreateMsTableWebLizenz(OleDbConnection fcon, OleDbTransaction ftran, out Exception exc)
        {
            exc = null;
            try
            {
                StringBuilder sbSql = new StringBuilder("CREATE TABLE ").Append(kTAB_WEB_LIZENZ).Append(" (");
                sbSql.Append("KndNr LONG, ");
                sbSql.Append("DBName TEXT(255), ");
                sbSql.Append("EmailHandwerker TEXT(255), ");
                sbSql.Append("SatzArt TEXT(1), ");
                sbSql.Append("DBBenutzer TEXT(255), ");
                sbSql.Append("DBPasswort TEXT(255), ");
                sbSql.Append("DBServerName TEXT(255), ");
                sbSql.Append("MaTrigger LONG, ");
                sbSql.Append("AenderungAm DATETIME)");
                new ClassMyLib().doExecuteNonQuery(fcon, ftran, sbSql.ToString());
                return true;
            }
            catch (Exception ex)
            {
                exc = ex;
                return false;
            }
        }
        #endregion lokale Datenbank

        #region Methoden - Hilfs
        private MySqlConnection myOpenMySql()
        {
            MySqlConnectionStringBuilder sbCon = new MySqlConnectionStringBuilder();
            sbCon.Server = dtoWeb.StrDatenbankServerName;
            sbCon.Database = dtoWeb.StrDatenBankName;
            sbCon.UserID = dtoWeb.StrDatenbankNutzer;
            sbCon.Password = dtoWeb.StrDatenbankPasswort;
            // ein Datum 0000-00-00 in der Web-Datenbank wird als DateTime.MinValue gelesen
            sbCon.ConvertZeroDateTime = true;
            MySqlConnection con = new MySqlConnection(sbCon.ConnectionString);
            try
            {
                con.Open();
            }
            catch (Exception)
            {
                con.Dispose();
                throw;
            }
            return con;
        }

        private static void myExecuteMySql(MySqlConnection con, MySqlTransaction tran, string strSql)
        {
            using (MySqlCommand cmd = new MySqlCommand(strSql, con, tran))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Schreibt alle Zeilen von dt in die gleichnamigen Spalten der Tabelle strTabelle.
        /// </summary>
        private static void myInsertMySql(MySqlConnection con, MySqlTransaction tran, string strTabelle, DataTable dt)
        {
            StringBuilder sbSpalten = new StringBuilder();
            StringBuilder sbWerte = new StringBuilder();
            using (MySqlCommand cmd = new MySqlCommand())
            {
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    sbSpalten.Append(i > 0 ? ", " : string.Empty).Append('`').Append(dt.Columns[i].ColumnName).Append('`');
                    sbWerte.Append(i > 0 ? ", " : string.Empty).Append("@p").Append(i);
                    cmd.Parameters.AddWithValue("@p" + i, DBNull.Value);
                }
                cmd.Connection = con;
                cmd.Transaction = tran;
                cmd.CommandText = "INSERT INTO `" + strTabelle + "` (" + sbSpalten + ") VALUES (" + sbWerte + ")";
                foreach (DataRow dr in dt.Rows)
                {
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        cmd.Parameters[i].Value = dr[i];
                    }
                    cmd.ExecuteNonQuery();
                }
            }
        }
        #endregion Methoden - Hilfs
    }
}
