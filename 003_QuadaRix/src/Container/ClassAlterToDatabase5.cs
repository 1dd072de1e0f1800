/*
 * Brings the OLE DB database schema up to version 5. It adds columns to Gruppen, Kostenstelle,
 * StdZtl and Mitarbeiter, and creates the table handled by DoCreateMsTableWebLizenz. It then
 * creates StdWeb from the column layout of StdZtl and adds two more columns to StdWeb. All steps
 * share one connection and one transaction. The version marker "DB_V5" is written only after the
 * commit. Any exception rolls the transaction back, is logged, and makes the method return false;
 * the connection is closed on both outcomes.
 */
namespace QuadaRix.Container
{
    using System;
    using System.Data.OleDb;
    using System.Reflection;
    using QuadaRix;
    using QuadaRix.Container.WebQuadarix;
    using QuadaRix.db;
    using QuadaRix.SQL;

    /// <summary>
    /// Up to Version 5, namely Stundenzettel and Web.
    /// </summary>
    internal class ClassAlterToDatabase5
    {
        /// <summary>
        /// Alter up to Version 5, namely Stundenzettel and Web.
        /// </summary>
        /// <returns>boolean</returns>
        public bool doUpdateToDbVersion5()
        {
            OleDbConnection fconQuadarix = null;
            OleDbTransaction ftran = null;

            try
            {
                // Closes all connections before the upgrade starts, so the schema changes run on
                // the connection obtained below.
                ClassStaticDB.closeAllConnections();
                gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();
                ClassFm myFm = new ClassFm();

                fconQuadarix = ClassStaticDB.getConnection();
                // Every statement below is passed ftran, so all of the alterations commit together
                // or roll back together.
                ftran = fconQuadarix.BeginTransaction();

                // Table Gruppen
                var dbSqlString = Class_Sql_Gruppen.getSqlAlterAdd_DZtabgerufen();
                // doGetScalarString is used here to execute DDL, and its scalar result is
                // discarded.
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                // Table Kostenstelle
                dbSqlString = Class_Sql_Kostenstelle.getSqlAlterAdd_DZtabgerufen();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                // Table StdZtl
                dbSqlString = Class_Sql_StdZettel.getSqlAlterAdd_DZtabgerufen();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                dbSqlString = Class_Sql_StdZettel.getSqlAlterAdd_DZnameErfasser();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                dbSqlString = Class_Sql_StdZettel.getSqlAlterAdd_DZtneu();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                // Table Mitarbeiter
                dbSqlString = Class_Sql_Mitarbeiter.getSqlAlterAdd_MailadrHandwerker();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                dbSqlString = Class_Sql_Mitarbeiter.getSqlAlterAdd_WebBenutzer();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                dbSqlString = Class_Sql_Mitarbeiter.getSqlAlterAdd_MaWebPasswort();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                dbSqlString = Class_Sql_Mitarbeiter.getSqlAlterAdd_WebAdminKz();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                // Create Table StdWeb (Lizenz)
                drarorel.ClassWebImportExport myWebImExport = new drarorel.ClassWebImportExport(new drarorel.ClassDtoWeb());
                // A false return hands back the exception through exc, and rethrowing it sends
                // control to the catch block, which rolls back everything done so far.
                if (!myWebImExport.DoCreateMsTableWebLizenz(fconQuadarix, ftran, out Exception exc))
                {
                    throw exc;
                }

                ClassCopyTableFormat myTabFormat = new ClassCopyTableFormat();
                // Runs after the three StdZtl columns have been added. StdWeb gets the column
                // names and types read from StdZtl's schema, and this call also builds the IdxID
                // index on StdWeb(ID).
                myTabFormat.DoCopyTableDefStdZtl(fconQuadarix, ftran, "StdZtl", "StdWeb");

                // These two ALTER statements target StdWeb, so they depend on the copy step above
                // having created that table.
                dbSqlString = Class_Sql_StdWeb.getSqlAlterAdd_WindowsBenutzer();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                dbSqlString = Class_Sql_StdWeb.getSqlAlterAdd_Status();
                myLib.doGetScalarString(fconQuadarix, ftran, dbSqlString);

                ftran.Commit();
                // ftran is cleared after the commit so that, if setDB_Version throws, the catch
                // block does not call Rollback on a transaction that has already been committed.
                ftran = null;

                ClassBerechtigung myBerecht = new ClassBerechtigung();
                // Reached only after a successful commit. If any earlier step fails, the stored
                // version keeps its previous value.
                myBerecht.setDB_Version("DB_V5");

                return true;
            }
            catch (Exception e)
            {
                // ftran is null when getConnection or BeginTransaction failed, or when the commit
                // has already happened.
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
