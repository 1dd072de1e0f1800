/*
 * Copies time-sheet rows fetched from MySQL into the local web time-sheet table inside one OleDb
 * transaction. Each row with an order number is mapped into a reused record and turned into an
 * insert statement through Class_Sql_StdWeb. The first insert that does not report RowAdded ends
 * the loop. The finally block commits or rolls back the whole batch and closes the shared
 * connection.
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
    class ClassInsertStdWeb
    {
        public ClassInsertStdWeb() { }
        /// <summary>
        /// Returns true only if every row with an order number was inserted; the table is passed by
        /// ref but is only read here.
        /// </summary>
        public bool DoInsert(ref DataTable dtWeb)
        {
            bool bResult = true;

            OleDbTransaction oleTransaction = null;

            try
            {
                ClassMyLib myLib = new ClassMyLib();

                OleDbConnection oleConnection = ClassStaticDB.getConnection();

                oleTransaction = oleConnection.BeginTransaction();

                Exception myEx = new Exception();

                // A single record is reused for all rows, and each row with an order number
                // overwrites the fields set below before the insert is built.
                Class_Sql_StdZtl_Columns.s_satz sSatz = default(Class_Sql_StdZtl_Columns.s_satz);

                string strSqlQry = Class_Sql_StdWeb.getSqlQry();

                string strSql;

                foreach (DataRow drWeb in dtWeb.Rows)
                {
                    sSatz.keyAuft.strDZtAftNr = drWeb["DZtAftNr"].ToString();
                    // A row with an empty order number is skipped without counting as a failure.
                    if (!string.IsNullOrEmpty(sSatz.keyAuft.strDZtAftNr))
                    {
                        sSatz.keyID.lID = Convert.ToInt64(drWeb["ID"]);
                        sSatz.keyAuft.lHZtMaNr = Convert.ToInt64(drWeb["HZtMaNr"]);
                        sSatz.keyAuft.lDZtKstNr = Convert.ToInt64(drWeb["DZtKstNr"]);
                        sSatz.keyAuft.dtHZtDt = Convert.ToDateTime(drWeb["HZtDt"]);

                        sSatz.sWeb.dtHZtDtVon = Convert.ToDateTime(drWeb["HZtDtVon"]);
                        sSatz.sWeb.dtHZtDtBis = Convert.ToDateTime(drWeb["HZtDtBis"]);

                        // A DBNull hour value is stored as 0. Other values pass through double
                        // before the decimal cast, so 7.5 becomes 7.5m.
                        if (drWeb["DZtStd"] == DBNull.Value)
                        {
                            sSatz.sDZtStd.mDZtStd = 0;
                        } else
                        {
                            sSatz.sDZtStd.mDZtStd = (decimal) Convert.ToDouble(drWeb["DZtStd"]);
                        }

                        if (drWeb["DZtStdB"] == DBNull.Value)
                        {
                            sSatz.sDZtStd.mDZtStdB = 0;
                        }
                        else
                        {
                            sSatz.sDZtStd.mDZtStdB = (decimal)Convert.ToDouble(drWeb["DZtStdB"]);
                        }

                        sSatz.StrDZtNtz = drWeb["DZtNtz"].ToString();

                        // The report date always gets ClassTool's empty date, because imported
                        // rows have no report yet.
                        sSatz.dtAuftAbgBericht = ClassTool.doGetEmptyDate();

                        sSatz.sWeb.lDZtabgerufen = Convert.ToInt64(drWeb["DZtabgerufen"]);
                        sSatz.sWeb.strDZtNameErfasser = drWeb["DZtNameErfasser"].ToString();


                        // Each inserted row records the local Windows user and starts with the
                        // status Neu_0.
                        sSatz.sWeb.strWindowsBenutzer = Environment.UserName;
                        sSatz.sWeb.strStatus = Class_Sql_StdWeb.enumStatus.Neu_0.ToString();

                        if (drWeb["DZtneu"] == DBNull.Value)
                        {
                            sSatz.sWeb.lDZtneu = 0;
                        }
                        else
                        {
                            sSatz.sWeb.lDZtneu = 0;
                        }


                        strSql = Class_Sql_StdWeb.getSqlInsert(ref sSatz);
                        // The first row that does not report RowAdded sets false and stops the
                        // loop, so the finally block rolls back all earlier inserts.
                        if (myLib.doDbUpdate(oleConnection, oleTransaction, strSqlQry,
                                         strSql, ClassMyLib.mySQLfunction.add_row, ref myEx) != ClassMyLib.myRC.RowAdded)
                        {
                            bResult = false;
                            break;
                        }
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
                // This runs after the return value is fixed. If BeginTransaction itself threw, the
                // transaction is still null and only the connection is closed.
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
