/*
 * Opens and closes OLE DB connections to Access database files. doCreateConnDbAccess builds a
 * connection string from the file path and the chosen provider, opens the connection and hands the
 * open connection to the caller. Any failure is rethrown as a new exception whose message starts
 * with the method name. doCloseConnection releases a connection that is open and clears the
 * caller's variable through its ref parameter. The enums declared at the end are nested here so
 * that other classes refer to them through ClassCreateConnections.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;

namespace melnotia
{
    /// <summary>
    /// Stellt statische Methoden bereit für 
    /// - Herstellen von Connections zu Datenbanken
    /// - Schliessen der Connection
    /// </summary>
    static class ClassCreateConnections
    {
        private const string kADR = "ADR.MDB";
        private const string kBDE = "BDE.MDB";
        private const string kMBWIMEX = "MBWIMEX.MDB";
        private const string kOBJ = "OBJ.MDB";
        private const string kPER = "PER.MDB";
        private const string kTAT = "TAT.MDB";

        /// <summary>
        /// stellt Verbindung zur MS Access-Datenbankdatei her (static - Methode)
        /// </summary>
        /// <param name="strDbDatei"></param>
        /// <param name="provider"></param>
        /// <returns>Connection-Objekt</returns>
        public static OleDbConnection doCreateConnDbAccess(string strDbDatei, myEnumProvider provider)
        {
            OleDbConnection objNodeCon = null;
            string strConnOledb12 = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=";
            string strConnOledb4 = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
            string strPWD = @"; Jet OlEDB:Database Password=";
            string strRefPwd = "<db-password>";
            string strCon = string.Empty;

            // Every failure inside this block is caught below and rethrown with only its message
            // text, prefixed by the method name. This covers an unknown provider, a failing Open
            // and a connection that is not open afterwards.
            try
            {
                switch (provider)
                {
                    case myEnumProvider.ole_db_4:
                        // Example: for path C:\Daten\ADR.MDB the result is the Jet prefix, then
                        // the path, then the password clause, then the password value,
                        // concatenated with no separators beyond those in the constants.
                        strCon = strConnOledb4 + strDbDatei + strPWD + strRefPwd;
                        break;
                    case myEnumProvider.ole_db_12:
                        // The ole_db_4 case builds the Jet 4.0 string and appends the password;
                        // ole_db_12 builds the ACE 12.0 string without one.
                        strCon = strConnOledb12 + strDbDatei;
                        break;
				// Only the two declared enum members are handled; any other value cast to
				// myEnumProvider ends up here.
				default:
					throw new Exception("Fehler beim Connect-String ermitteln für " + strDbDatei);

                }//switch

                objNodeCon = new OleDbConnection(strCon);

                // Open throws on its own when the file or provider cannot be used, so the State
                // check is a second guard.
                objNodeCon.Open();
                if (objNodeCon.State != ConnectionState.Open)
                {
                    string strErr = strDbDatei + " konnte nicht geöffnet werden";
                    throw new Exception(strErr);
                }
            }
            catch (Exception e1)
            {
                // Example message: "doCreateConnDbAccess / " followed by the original text.
                // Callers only see this combined string.
                string strError = MethodBase.GetCurrentMethod().Name + " / " + e1.Message;
                throw new Exception(strError);
            }

            // The caller owns the open connection and releases it through doCloseConnection.
            return objNodeCon;
        }

        /// <summary>
        /// Gibt connection wieder frei
        /// </summary>
        /// <param name="fcon"></param>
        public static void doCloseConnection(ref OleDbConnection fcon)
        {
            try
            {
                // A null reference, or a connection in any state other than Open, is left
                // untouched. In those cases the caller's variable keeps its value.
                if (fcon != null)
                {
                    if (fcon.State == ConnectionState.Open)
                    {
                        fcon.Close();
                        fcon.Dispose();
                        // Because fcon is passed by ref, this clears the caller's own variable,
                        // not just a local copy.
                        fcon = null;
                    }
                    else
                        return;
                }
            }
            catch (Exception e1)
            {
                string strError = MethodBase.GetCurrentMethod().Name + " / " + e1.Message;
                throw new Exception(strError);
            }
        }

        #region enums

        /// <summary>
        /// Chooses the connection-string prefix in doCreateConnDbAccess; only ole_db_4 adds the
        /// password clause.
        /// </summary>
        public enum myEnumProvider
        {
            ole_db_4,
            ole_db_12
        }

        public enum myEnumRC
        {
            db_changed,
            db_deleted,
            db_error,
            db_inserted,
            db_ok
        }

        public enum myEnumSQLfunction
        {
            qry_insert,
            qry_delete,
            qry_update
        }
        #endregion

    }//class
}//namespace
