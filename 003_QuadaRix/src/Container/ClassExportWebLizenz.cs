/*
 * Rebuilds the web license entries for one customer. The constructor opens a connection to a fixed
 * license database, whose values come from environment variables with placeholder fallbacks, and
 * throws if that connection fails. DoInsertWebHandwerker reads the active employees from the local
 * database. In one local transaction it deletes the existing license rows and inserts one row per
 * employee flagged for web use, up to the licensed count. Afterwards it passes the local database
 * file to DoMasterInsertMySqlTable, which uses the connection opened in the constructor.
 */
using gh_lib;
using drarorel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Container
{
    public class ClassExportWebLizenz
    {

        /// <summary>
        /// Holds the connection to the license database from construction; it is used only for the
        /// final master insert.
        /// </summary>
        ClassWebImportExport webExport;
        const string kMSG_CONNECTION_FEHLER = "Es konnte keine Verbindung zur mySQL-Datenbank hergestellt werden";
        /// <summary>
        /// A failed connection test both shows a message and throws, so no half-built instance is
        /// ever returned.
        /// </summary>
        public ClassExportWebLizenz(long lKndNr)
        {
            ClassDtoWeb dtoData = new ClassDtoWeb();

            // The vendor's master database; a local run sets it through the environment.
            dtoData.StrDatenbankServerName = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_WEBLIZENZ_MYSQL_SERVER") ?? "mysql.quadarix-web.example";
            dtoData.StrDatenBankName = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_WEBLIZENZ_MYSQL_DATABASE") ?? "<WEB_LICENSE_DB_NAME>";
            dtoData.StrDatenbankNutzer = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_WEBLIZENZ_MYSQL_USER") ?? "<WEB_LICENSE_DB_USER>";
            dtoData.StrDatenbankPasswort = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_WEBLIZENZ_MYSQL_PASSWORD") ?? "<WEB_LICENSE_DB_PASSWORD>";
           

            dtoData.StrAufrufendesProgramm = "AUFRUFER_QUADARIX_BERE";
            dtoData.LKndNr = lKndNr;

            webExport = new ClassWebImportExport(dtoData);
            if(!webExport.DoTest_mySqlConnection())
            {
                ClassStaticMsg.doMessage(kMSG_CONNECTION_FEHLER);
                throw new Exception(kMSG_CONNECTION_FEHLER);
            }
        }

        /// <summary>
        /// Returns false if a license insert fails or an exception occurs; otherwise it returns the
        /// result of the master insert. lstLog is always created new here, so earlier messages from
        /// the caller are dropped.
        /// </summary>
        public bool DoInsertWebHandwerker(DtoMySql dtoBerechtigungKunde, out List<string> lstLog)
        {
            lstLog = new List<string>();
            bool bResult = false;
            try
            {
                ClassMyLib myLib = new ClassMyLib();

                OleDbConnection oleConnection = ClassStaticDB.getConnection();

                Exception myEx = new Exception();
                
                System.Text.StringBuilder sbSql = new System.Text.StringBuilder(Class_Sql_Mitarbeiter.getSqlQry());
                sbSql.Append(Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden());

                // The employee list is read before the transaction begins, through the same shared
                // connection.
                DataTable dtMa = myLib.doFillDataTable(oleConnection,sbSql.ToString());

                int iAnzWebUser = 0;

                OleDbTransaction oleTransaction = oleConnection.BeginTransaction();

                // The delete runs inside the transaction, so a later failed insert rolls back the
                // delete as well.
                myLib.doDbUpdate(oleConnection, oleTransaction, Class_SQL_WebLizenz.getSqlQry(), Class_SQL_WebLizenz.getSqlDeleteWebLizenz(), ClassMyLib.mySQLfunction.delete_row, ref myEx);

                foreach (DataRow drMa in dtMa.Rows)
                {
                    // Column 18 flags web use, and only "J" counts. For example, with
                    // LAnzWebBenutzer 3 and five flagged employees, three rows are inserted, the
                    // fourth shows the limit message and ends the loop, and the three rows are
                    // committed.
                    if (drMa[18].ToString().Equals("J"))
                    {
                        iAnzWebUser++;
                        if(iAnzWebUser > dtoBerechtigungKunde.LAnzWebBenutzer)
                        {
                            ClassFm myFm = new ClassFm();
                            ClassStaticMsg.doMessage(myFm.myGetMsg(ClassFm.enumMsg.WebUserAnzahlZuHoch), "Hinweis");
                            break;
                        }

                        // Column 21 supplies the e-mail address stored in the license row.
                        string strEmail = drMa[21].ToString();
 
                        Class_SQL_WebLizenz.s_satz sSatz= new Class_SQL_WebLizenz.s_satz()
                        {
                            LKndNr = dtoBerechtigungKunde.LKdNr,
                            StrDbServername = dtoBerechtigungKunde.StrDatenbankServerName,
                            StrDbName = dtoBerechtigungKunde.StrDatenbankName,
                            StrDbBenutzer = dtoBerechtigungKunde.StrDatenbankNutzer,
                            StrDbPasswort = dtoBerechtigungKunde.StrDatenbankPasswort,
                            StrEmailHandwerker = strEmail,
                            CSatzArt = '2',
                            LMaTrigger = 30,
                        };


                        string strSql = Class_SQL_WebLizenz.getSqlInsert(ref sSatz);

                        if (myLib.doDbUpdate(oleConnection, oleTransaction, Class_SQL_WebLizenz.getSqlQry(),
                                         strSql, ClassMyLib.mySQLfunction.add_row, ref myEx) != ClassMyLib.myRC.RowAdded)
                        {
                            // Here bResult marks a failed insert. The rollback and the null
                            // reference keep the commit below from running.
                            bResult = true;
                            oleTransaction.Rollback();
                            oleTransaction = null;
                            break;
                        }
                        
                    }
                }
                // The null-conditional call commits only when the loop did not roll back, whether
                // it finished or stopped at the user limit.
                oleTransaction?.Commit();
                oleTransaction = null;

                ClassStaticDB.closeAllConnections();

                dtMa.Dispose();

                // After a rollback the method returns false before the master insert.
                if (bResult)
                    return false;

                string strFileQuadarix = string.Empty;

                if (ClassStaticStatusTestDb.BTestDatenbank_aktiv)
                {
                    strFileQuadarix = ClassStaticStatusTestDb.StrTestTempDb;
                }
                else
                {
                    strFileQuadarix = ClassStaticDB.doGetDbDatei();
                }

                // The master insert gets the same local file choice as the export: the temporary
                // test copy or the regular database file.
                return webExport.DoMasterInsertMySqlTable(strFileQuadarix, dtoBerechtigungKunde.LKdNr, string.Empty, ref lstLog);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and appended to lstLog, so the caller can log them as
                // well.
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                lstLog.Add(ex.Message);
                return false;
            }

        }
    }
}
