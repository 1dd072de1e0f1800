#region Using
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
#endregion Using

namespace gh_lib
{
    /// <summary>
    /// Hilfsfunktionen für den Datenzugriff über OleDb (Jet/Access), Datumsliterale,
    /// Zahlenumwandlung, Mutex und Framework-Prüfung. Zustandslos: keine Methode öffnet,
    /// schließt oder verwirft die übergebene Verbindung.
    /// </summary>
    public class ClassMyLib
    {
        #region Enums
        /// <summary>
        /// Ergebniscodes. Alle Erfolgsnamen haben den Wert 0, weil die Codes unter
        /// verschiedenen Namen zwischen den Schichten weitergereicht werden.
        /// </summary>
        public enum myRC
        {
            OK = 0, Ok = 0, ok = 0, myOK = 0, myRCOK = 0, Updated = 0, Update = 0, DatensatzUpdate = 0,
            nachAenderungOhneFehler = 0, eOk = 0, e_OK = 0, newDs = 0, Inserted = 0, DatensatzInsert = 0,
            RowAdded = 0, eOk_3_rows_changed = 0, nachAendernEingefuegt = 0, myInsertOK = 0, myRCInsertOK = 0,
            Success = 0, fehler = 0, delDs = 0, Deleted = 0, ZeilenModifiziert = 0, eOk_1_rows_deleted = 0,
            newMaster = 0, SQL_SUCCESS = 0, SQL_INSERTED = 0,
            NOK = 1,
            Error = 2,
            dbError = 3,
            eCopyFail = 4,
            nichts_gefunden = 5
        }

        /// <summary>
        /// Art der Änderung für doDbUpdate
        /// </summary>
        public enum mySQLfunction
        {
            insert, Insert, eInsert, e_DINSERT, add_row, INSERT_DEFAULT,
            update, Update, eUpdate, e_DUPDATE, edit_row,
            delete, Delete, eDelete, delete_row,
            eDelete_all_rows, BULK_LOAD_FROM, INSERT_AFTER_DEL
        }
        #endregion Enums

        private const string kDB_DATUM_FORMAT = "MM/dd/yyyy";

        private static Mutex myStaticMutex;

        public ClassMyLib()
        {
        }

        #region Datenzugriff
        /// <summary>aWerte: die Werte der ?-Parameter in ihrer Reihenfolge</summary>
        private OleDbCommand myGetCommand(OleDbConnection con, OleDbTransaction tran, string strSql, params object[] aWerte)
        {
            OleDbCommand cmd = new OleDbCommand(strSql, con);
            if (tran != null)
            {
                cmd.Transaction = tran;
            }
            foreach (object oWert in aWerte)
            {
                cmd.Parameters.AddWithValue("?", oWert);
            }
            return cmd;
        }

        public DataTable doFillDataTable(OleDbConnection con, string strSql)
        {
            return doFillDataTable(con, null, strSql, 0);
        }

        public DataTable doFillDataTable(OleDbConnection con, string strSql, int iMaxRows)
        {
            return doFillDataTable(con, null, strSql, iMaxRows);
        }

        public DataTable doFillDataTable(OleDbConnection con, OleDbTransaction tran, string strSql)
        {
            return doFillDataTable(con, tran, strSql, 0);
        }

        /// <summary>
        /// Liest ein SELECT in eine neue Tabelle; iMaxRows > 0 begrenzt die Zeilenzahl,
        /// aWerte sind die Werte der ?-Parameter.
        /// </summary>
        public DataTable doFillDataTable(OleDbConnection con, OleDbTransaction tran, string strSql, int iMaxRows, params object[] aWerte)
        {
            DataTable dt = new DataTable();
            using (OleDbCommand cmd = myGetCommand(con, tran, strSql, aWerte))
            using (OleDbDataReader dr = cmd.ExecuteReader())
            {
                for (int i = 0; i < dr.FieldCount; i++)
                {
                    string strName = dr.GetName(i);
                    while (dt.Columns.Contains(strName))
                    {
                        strName += "1";
                    }
                    dt.Columns.Add(strName, dr.GetFieldType(i));
                }
                object[] values = new object[dr.FieldCount];
                dt.BeginLoadData();
                while ((iMaxRows <= 0 || dt.Rows.Count < iMaxRows) && dr.Read())
                {
                    dr.GetValues(values);
                    dt.Rows.Add(values);
                }
                dt.EndLoadData();
            }
            dt.AcceptChanges();
            return dt;
        }

        public myRC doDbUpdate(OleDbConnection con, OleDbTransaction tran, string strSqlSelect, string strSqlDml, mySQLfunction eFunction)
        {
            Exception ex = null;
            return doDbUpdate(con, tran, strSqlSelect, strSqlDml, eFunction, ref ex);
        }

        /// <summary>
        /// Führt eine INSERT/UPDATE/DELETE-Anweisung aus. Fehler werfen nicht, sondern kommen
        /// als Code und in ex zurück. Änderungen und Löschungen, die keine Zeile treffen, sind
        /// kein Erfolg; nur das Leeren einer Tabelle vor dem Neuladen darf 0 Zeilen treffen.
        /// strSqlSelect beschreibt nur die Tabelle und steuert die Anweisung nicht.
        /// </summary>
        public myRC doDbUpdate(OleDbConnection con, OleDbTransaction tran, string strSqlSelect, string strSqlDml, mySQLfunction eFunction, ref Exception ex)
        {
            try
            {
                int iRows;
                using (OleDbCommand cmd = myGetCommand(con, tran, strSqlDml))
                {
                    iRows = cmd.ExecuteNonQuery();
                }
                switch (eFunction)
                {
                    case mySQLfunction.eDelete_all_rows:
                    case mySQLfunction.BULK_LOAD_FROM:
                    case mySQLfunction.INSERT_AFTER_DEL:
                    case mySQLfunction.delete_row:
                        return myRC.OK;
                    default:
                        if (iRows > 0)
                        {
                            return myRC.OK;
                        }
                        ex = new Exception("Keine Zeile geändert: " + strSqlDml);
                        return myRC.NOK;
                }
            }
            catch (Exception exSql)
            {
                ex = exSql;
                return myRC.dbError;
            }
        }

        /// <summary>
        /// Erste Spalte der ersten Zeile als Text; keine Zeile oder NULL ergibt "".
        /// Führt auch DDL und Änderungen aus und wirft bei SQL-Fehlern.
        /// </summary>
        public string doGetScalarString(OleDbConnection con, OleDbTransaction tran, string strSql)
        {
            object o = myGetScalar(con, tran, strSql);
            return (o == null || o == DBNull.Value) ? string.Empty : Convert.ToString(o);
        }

        public long doGetScalarLong(OleDbConnection con, OleDbTransaction tran, string strSql)
        {
            object o = myGetScalar(con, tran, strSql);
            return (o == null || o == DBNull.Value) ? 0L : Convert.ToInt64(o);
        }

        public decimal doGetScalarDecimal(OleDbConnection con, OleDbTransaction tran, string strSql)
        {
            object o = myGetScalar(con, tran, strSql);
            return (o == null || o == DBNull.Value) ? 0m : Convert.ToDecimal(o);
        }

        /// <summary>
        /// Ergebnis eines count(*); wirft, wenn die Abfrage scheitert (z.B. Tabelle fehlt).
        /// </summary>
        public int doGetCount(OleDbConnection con, OleDbTransaction tran, string strSql)
        {
            object o = myGetScalar(con, tran, strSql);
            return (o == null || o == DBNull.Value) ? 0 : Convert.ToInt32(o);
        }

        public long doGetMax(OleDbConnection con, OleDbTransaction tran, string strSql)
        {
            return doGetScalarLong(con, tran, strSql);
        }

        public int doExecuteNonQuery(OleDbConnection con, OleDbTransaction tran, string strSql)
        {
            using (OleDbCommand cmd = myGetCommand(con, tran, strSql))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        private object myGetScalar(OleDbConnection con, OleDbTransaction tran, string strSql)
        {
            using (OleDbCommand cmd = myGetCommand(con, tran, strSql))
            {
                return cmd.ExecuteScalar();
            }
        }
        #endregion Datenzugriff

        #region Umwandlungen
        /// <summary>
        /// Vollständiges Jet-Datumsliteral ohne Uhrzeit: #MM/dd/yyyy#
        /// </summary>
        public string doGetDbDate(DateTime dt)
        {
            return "#" + dt.ToString(kDB_DATUM_FORMAT, CultureInfo.InvariantCulture) + "#";
        }

        /// <summary>
        /// Wirft FormatException/OverflowException bei falscher Eingabe
        /// </summary>
        public int doStringToInt32(string str)
        {
            return int.Parse(str.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture);
        }

        public byte doStringToByte(string str)
        {
            return byte.Parse(str.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture);
        }
        #endregion Umwandlungen

        #region System
        /// <summary>
        /// Sperre gegen eine zweite Programm-Instanz. Leer für die erste Instanz (die Sperre
        /// bleibt bis zum Programmende), sonst der anzuzeigende Hinweis.
        /// </summary>
        public string myMutex(string strName)
        {
            bool bNeu;
            Mutex mutex = new Mutex(true, strName, out bNeu);
            if (bNeu)
            {
                myStaticMutex = mutex;
                return string.Empty;
            }
            mutex.Dispose();
            return "Das Programm läuft bereits.";
        }

        /// <summary>
        /// "v4", wenn das .NET Framework 4 laut Registry installiert ist
        /// </summary>
        public string chkFrameworkVersionFromRegistry()
        {
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4"))
            {
                return key != null ? "v4" : string.Empty;
            }
        }

        /// <summary>
        /// Ersatz für die Entschlüsselung des Web-Datenbank-Passworts aus der Lizenzdatei
        /// (classLizenzWorker.myReadXml). Schlüssel und Verfahren gehören zum Lizenz-Server des
        /// Herstellers, der hier nicht nachgebaut wird: die Antwort ist immer false, strKlar nennt
        /// den Grund. Eine Lizenzdatei mit Passwort speichert damit "Fehler beim Entschluesseln"
        /// als Web-Kennwort (Berechtigung 810007).
        /// </summary>
        public bool DoEntschluesseln(string strVerschluesselt, ref string strKlar)
        {
            strKlar = "Entschlüsselung nicht möglich: der Schlüssel des Lizenz-Servers liegt nicht vor.";
            return false;
        }
        #endregion System
    }
}
