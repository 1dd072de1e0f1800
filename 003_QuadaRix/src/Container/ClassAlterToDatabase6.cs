/*
 * Brings the database schema up to version 6. It adds the HZtDtVon and HZtDtBis columns to both
 * StdZtl and StdWeb in one OLE DB transaction, and records "DB_V6" after the commit. It then calls
 * DoAlterMySqlTable6. That MySQL step runs outside the transaction, and its failure only shows a
 * message, so the method still returns true. Exceptions before the commit roll everything back,
 * are logged and return false; the connection is closed in every case.
 */
namespace QuadaRix.Container
{
    using System;
    using System.Data.OleDb;
    using System.Reflection;
    using QuadaRix;
    using QuadaRix.Container.WebQuadarix;
    using QuadaRix.db;

    /// <summary>
    /// Up to Version 6, namely Stundenzettel and Web.
    /// </summary>
    internal class ClassAlterToDatabase6
    {
        /// <summary>
        /// Alter up to Version 6, namely Stundenzettel and Web.
        /// </summary>
        /// <returns>boolean</returns>
        public bool doUpdateToDbVersion6()
        {
            OleDbConnection fconQuadarix = null;
            OleDbTransaction ftran = null;

            try
            {
                ClassStaticDB.closeAllConnections();
                gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();

                fconQuadarix = ClassStaticDB.getConnection();
                // All four ALTER statements share this transaction, so the two tables gain the new
                // columns together or not at all.
                ftran = fconQuadarix.BeginTransaction();

                // HZtDtVon
                var dbSqlString = QuadaRix.SQL.Class_Sql_StdZettel.getSqlAlterAdd_HZtDtVon("StdZtl");
                // The SQL builders take the table name, so the same column definitions are applied
                // to StdZtl and then to StdWeb.
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                // HZtDtBis
                dbSqlString = QuadaRix.SQL.Class_Sql_StdZettel.getSqlAlterAdd_HZtDtBis("StdZtl");
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                // HZtDtVon
                dbSqlString = QuadaRix.SQL.Class_Sql_StdZettel.getSqlAlterAdd_HZtDtVon("StdWeb");
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                // HZtDtBis
                dbSqlString = QuadaRix.SQL.Class_Sql_StdZettel.getSqlAlterAdd_HZtDtBis("StdWeb");
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                ftran.Commit();
                // Cleared so that the catch block will not roll back a transaction that has
                // already been committed.
                ftran = null;

                ClassBerechtigung myBerecht = new ClassBerechtigung();
                myBerecht.setDB_Version("DB_V6");

                // MySql
                ClassAlterMySqlTable myAlterMySqlTable = new ClassAlterMySqlTable();
                // Runs after the local commit and the version marker. A false result leaves the
                // local database at DB_V6 and only shows a message, and the method still returns
                // true.
                if (!myAlterMySqlTable.DoAlterMySqlTable6())
                {
                    ClassFm myFm = new ClassFm();
                    ClassStaticMsg.doMessage(myFm.myGetMsg(ClassFm.enumMsg.WebDbNichtAktualisiert), "Unerwarteter Fehler");
                }

                return true;
            }
            catch (Exception e)
            {
                if (ftran != null)
                {
                    ftran.Rollback();
                }

                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
            finally
            {
                ClassStaticDB.closeConnection();
            }
        }
    }
}
