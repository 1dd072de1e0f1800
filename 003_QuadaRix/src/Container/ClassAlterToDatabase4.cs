/*
 * Adds the JuengestesDatumStdZtl column to TAft and TUnterAft in one transaction, records "DB_V4",
 * then calls ClassAuftrag.doSetDatumLetzteStdZettel. On error the transaction is rolled back if it
 * is still open, and the exception is logged and rethrown.
 */
using System;
using System.Data.OleDb;
using System.Reflection;
using QuadaRix.db;
using QuadaRix.SQL;
using gh_lib;

namespace QuadaRix.Container
{
    internal class ClassAlterToDatabase4
    {
        public bool doUpdateToDbVersion4()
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
                tran = fcon.BeginTransaction();

                //TUnterAft JuengesteStdZettel
                string strSql = Class_Sql_AuftragAllg.getSqlAlterAddCol_JuengestesDatumStdZtl("TAft");
                myLib.doGetScalarString(fcon, tran, strSql);
                strSql = Class_Sql_AuftragAllg.getSqlAlterAddCol_JuengestesDatumStdZtl("TUnterAft");
                myLib.doGetScalarString(fcon, tran, strSql);

                tran.Commit();
                // Cleared after the commit so that the catch block does not try to roll back a
                // committed transaction, for example when doSetDatumLetzteStdZettel fails.
                tran = null;

                ClassBerechtigung clsB = new ClassBerechtigung();
                clsB.setDB_Version("DB_V4");

                ClassAuftrag clsA = new ClassAuftrag();
                // Runs after the new columns are committed and the version is stored. If it
                // throws, the version stays "DB_V4".
                clsA.doSetDatumLetzteStdZettel();

                ClassStaticDB.closeConnection();

                return true;
            }
            catch (Exception ex)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }

                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }
    }
}
