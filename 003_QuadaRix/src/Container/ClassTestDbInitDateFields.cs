/*
 * Shifts the date fields in the test database forward by a given number of months. SQL statements
 * for orders, employees, time sheets and employee hours are gathered in that order and run in one
 * OleDb transaction. The first statement that does not report Ok stops the batch and rolls it
 * back.
 */
using gh_lib;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Reflection;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Container
{
    public class ClassTestDbInitDateFields
    {
        int iMonthToAdd = 0;

        /// <summary>
        /// The month offset is fixed at construction and used for every statement list.
        /// </summary>
        public ClassTestDbInitDateFields(int iMonthToAdd)
        {
            this.iMonthToAdd = iMonthToAdd;
        }

        public bool doUpdateDateFields()
        {
            OleDbTransaction oleTransaction = null;
            bool bResult = true;
            try
            {
                List<string> lstSql;
                // The first call creates the list and the later calls append to it, so the
                // statements run in the order collected here.
                Class_Sql_Auftrag.getSql_Init_TestDB_Init_Datum(out lstSql, iMonthToAdd);

                List<string> lstSqlTemp;
                Class_Sql_Mitarbeiter.getSql_Init_TestDB_Init_Datum(out lstSqlTemp, iMonthToAdd);
                lstSql.AddRange(lstSqlTemp);

                Class_Sql_StdZettel.getSql_Init_TestDB_Init_Datum(out lstSqlTemp, iMonthToAdd);
                lstSql.AddRange(lstSqlTemp);

                Class_Sql_StdMitarbeiter.getSql_Init_TestDB_Init_Datum(out lstSqlTemp, iMonthToAdd);
                lstSql.AddRange(lstSqlTemp);


                ClassMyLib myLib = new ClassMyLib();

                OleDbConnection oleConn = ClassStaticDB.getConnection();

                // All statements share one transaction, so either every date shift is kept or none
                // is.
                oleTransaction = oleConn.BeginTransaction();

                Exception myEx = new Exception();

                foreach (var sql in lstSql)
                {
                    // Class_Sql_Auftrag's query is passed for every statement, including the
                    // employee and time-sheet updates.
                    if (myLib.doDbUpdate(oleConn, oleTransaction, Class_Sql_Auftrag.getSqlQry(),
                                     sql, ClassMyLib.mySQLfunction.edit_row, ref myEx) != ClassMyLib.myRC.Ok)
                    {
                        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, "Fehler beim Update Testdatenbank aktualisieren.");
                        ClassStaticMsg.doMessage(myEx.Message, "Unerwarteter Fehler");

                        bResult = false;
                        break;
                    }
                }
                if(bResult)
                    oleTransaction.Commit();
                else 
                    oleTransaction.Rollback(); 



                // True is returned even when the loop rolled back; only an exception produces
                // false.
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions thrown after BeginTransaction roll back; earlier ones find the
                // transaction still null.
                if (oleTransaction != null)
                    oleTransaction.Rollback();
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
    }
}
