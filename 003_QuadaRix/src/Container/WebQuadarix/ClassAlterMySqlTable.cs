/*
 * Adds two date-range columns to the StdZtl table in the MySQL database through one
 * ClassWebImportExport call, which also receives an update statement built from the current
 * database version. Errors are logged and returned as false.
 */
using drarorel;
using System;
using System.Collections.Generic;
using System.Reflection;
using QuadaRix.SQL;

namespace QuadaRix.Container.WebQuadarix
{
    public class ClassAlterMySqlTable
    {
        /// <summary>
        /// Erweitert die Tabelle StdZtl in der MySql Datenbank um zwei Datumsbereich Felder.
        /// </summary>
        public bool DoAlterMySqlTable6()
        {
            try
            {

                ClassBerechtigung myBerechtigung = new ClassBerechtigung();
                // When the web feature is inactive, the method returns true, so callers see the
                // skipped change as success.
                if (!myBerechtigung.istWebQuadarixAktiv())
                {
                    return true;
                }
                ClassExportToMySql cEx = new ClassExportToMySql();

                drarorel.ClassDtoWeb dtoWeb = cEx.MyGetMySqlLoginData();

                // On the three named machines the change is skipped with true unless LKndNr is
                // 77777.
                if (Environment.MachineName.Equals("DEVPC-A") || Environment.MachineName.Equals("DEVPC-B") || Environment.MachineName.Equals("DEVLAPTOP-C")) { if (dtoWeb.LKndNr != 77777) { return true; } }

                string DBVersion = myBerechtigung.getDB_Version();

                List<string> sqlListAlter = new List<string>();

                // The two statements go into the list in this order, both against the table name
                // StdZtl.
                sqlListAlter.Add(Class_Sql_StdZettel.getSqlAlterAdd_HZtDtVon("StdZtl"));
                sqlListAlter.Add(Class_Sql_StdZettel.getSqlAlterAdd_HZtDtBis("StdZtl"));

                string sqlUpdate = Class_Sql_Berechtigung.getSqlUpdate(80006, DBVersion);


                bool b = (new drarorel.ClassWebImportExport(dtoWeb)).DoAlter_StdZtl_To_V6(DBVersion, sqlListAlter, sqlUpdate, out string s);
                // The out text s is logged only when the call returns false.
                if (!b) { ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, s); }

                return b;
            }
            catch (System.Exception ex)
            {
                // Any exception here, including one from the web call, is logged by its message
                // and becomes false.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }

        }




    }
}
