/*
 * Writes web passwords and web admin flags from the MySQL employee rows into the local employee
 * table. All updates share one OleDb transaction, and a single failed update rolls back every row.
 * The shared connection is closed afterwards.
 */
using gh_lib;
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Container
{
    class ClassMitarbeiterPW
    {
        public ClassMitarbeiterPW() { }

        /// <summary>
        /// Reads the columns MaNr, MaWebPw and MaWebAdminKz from each row and returns true only if
        /// every update reported Ok. An empty table commits an empty transaction and returns true.
        /// </summary>
        public bool DoUpdateMaPwUndWebAdmin(ref DataTable dtWebPw)
        {
            bool bResult = true;

            OleDbTransaction oleTransaction = null;

            try
            {
                ClassMyLib myLib = new ClassMyLib();

                OleDbConnection oleConnection = ClassStaticDB.getConnection();

                oleTransaction = oleConnection.BeginTransaction();

                Exception myEx = new Exception();
                string strSqlPw;
                Class_Sql_Mitarbeiter.s_satz sSatz = default(Class_Sql_Mitarbeiter.s_satz);
                string strSqlQry = Class_Sql_Mitarbeiter.getSqlQryAll_for_mySQL();


                foreach (DataRow drPw in dtWebPw.Rows)
                {
                    sSatz.keyMa.lMaNr = Convert.ToInt64(drPw["MaNr"]);
                    sSatz.MaWebPw = drPw["MaWebPw"].ToString();
                    sSatz.MaWebAdminKz = drPw["MaWebAdminKz"].ToString();

                    strSqlPw = Class_Sql_Mitarbeiter.getSqlUpdateMaPw_und_WebAdmin(ref sSatz);
                    // Edits are expected to return Ok, while the inserts elsewhere check for
                    // RowAdded.
                    if (myLib.doDbUpdate(oleConnection, oleTransaction, strSqlQry,
                                     strSqlPw, ClassMyLib.mySQLfunction.edit_row, ref myEx) != ClassMyLib.myRC.Ok)
                    {
                        bResult = false;
                        break;
                    }
                }
                return bResult;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);

                bResult = false;
                return bResult;
            }
            finally
            {
                // Commit or rollback happens here, after the return value is set. If
                // BeginTransaction threw, nothing is rolled back and only the connection is
                // closed.
                if (bResult)
                {
                    oleTransaction.Commit();
                }
                else if (oleTransaction != null)
                {
                    oleTransaction.Rollback();
                }

                ClassStaticDB.closeConnection();
            }
        }
    }
}
