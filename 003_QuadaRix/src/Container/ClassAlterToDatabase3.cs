/*
 * Creates the Kontakte table with its two indexes and records database version "DB_V3" after first
 * checking whether the table already exists. The existence check is expected to throw when the
 * table is missing, and that is accepted only when the stored version is "DB_V2". Any failure is
 * logged and the Outlook interface setting is switched off. The method still returns true, so
 * startup continues.
 */
using System;
using System.Data.OleDb;
using System.Reflection;
using QuadaRix.Outlook;
using QuadaRix.db;
using QuadaRix.SQL;
using gh_lib;

namespace QuadaRix.Container
{
    internal class ClassAlterToDatabase3
    {
        /// <summary>
        /// Create Table Kontakte
        /// Add Index
        /// </summary>
        public bool doUpdateToDbVersion3(string strDB_VersionAktuell)
        {
            OleDbConnection fcon = null;
            OleDbTransaction tran = null;

            try
            {
                // schliesse vorhandene Verbindungen
                ClassStaticDB.closeAllConnections();

                ClassMyLib myLib = new ClassMyLib();
                ClassFm myMsg = new ClassFm();
                // baue Connection und Transaktion auf
                fcon = ClassStaticDB.getConnection();

                // prüfe, ob Tabelle schon vorhanden
                ClassSqlOutlook myOl = new ClassSqlOutlook();
                string strSql = myOl.getSqlTableDoesKontakteExist();
                int icount = 0;
                try
                {
                    // ist eine Exception, wenn Tabelle nicht vorhanden
                    icount = myLib.doGetCount(fcon, null, strSql);
                }
                catch (Exception ex)
                {
                    // A missing table is expected on a database still at DB_V2. For any other
                    // version the exception goes to the outer catch.
                    if (strDB_VersionAktuell.Equals("DB_V2"))
                    {
                        icount = 0;
                        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message, "DB_V3");
                    }
                    else
                    {
                        throw;
                    }
                }
                // A non-zero count leaves the table as it is and the stored version unchanged.
                if (icount == 0)
                {
                    // baue Connection und Transaktion auf
                    tran = fcon.BeginTransaction();

                    //create table Kontakte
                    strSql = myOl.getSqlCreateKontakte();
                    myLib.doGetScalarString(fcon, tran, strSql);

                    // add Index auf MailADresse
                    strSql = myOl.getSqlAddIndexMailAdr();
                    myLib.doGetScalarString(fcon, tran, strSql);

                    strSql = myOl.getSqlAddIndexKdNr();
                    myLib.doGetScalarString(fcon, tran, strSql);

                    tran.Commit();

                    ClassBerechtigung clsB = new ClassBerechtigung();
                    // The version is written only after the commit has succeeded.
                    clsB.setDB_Version("DB_V3");
                }

                tran = null;

                //schliesse alle Verbindungen
                ClassStaticDB.closeConnection();

                return true;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message, "DB_V3");

                // Einstellung: Outlook setzen
                ClassSettings.doSetValue(ClassSettings.enumSetting.OutlookSchnittstelle, "0");

                // Returns true even on failure, after turning the Outlook setting off, so the
                // caller goes on to the next version step.
                return true;
            }
        }
    }
}
