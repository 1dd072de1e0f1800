/*
 * Loads the target-versus-actual data for main orders together with their sub-orders and collapses
 * it to one row per order number. doGetDtOberAft builds one select for TAft and one for TUnterAft,
 * lets getSqlSelectAndGroup combine them, and fills a DataTable with no transaction.
 * mySollIst_anpassen then sums the calculated and booked hours of each run of rows with the same
 * AftNr. Errors in doGetDtOberAft are logged and shown but not rethrown, so callers must handle a
 * null or unaggregated result.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Berichte
    {
    public class ClassBericht_SollIst_DataTable_OberAft
        {
        private static ClassBericht_Parameter.s_paramBericht sParam;
        private ClassBrushes myBrush;

        public ClassBericht_SollIst_DataTable_OberAft(ClassBericht_Parameter.s_paramBericht sParameter)
            {
            sParam = sParameter;
            myBrush = new ClassBrushes();
            }

        // SQl: Aufträge mit Unter-Aufträgen
        // Unter- Aufträgen werden ZeiteinHeiten zugeschlagen
        public void doGetDtOberAft( out DataTable dtSollIst )
            {
            // If filling the table fails, dtSollIst stays null. If only the aggregation fails, it
            // keeps the filled but unaggregated table, because the assignment on the next line is
            // never reached.
            dtSollIst = null;
            OleDbTransaction myTransAction = null;
            try
                {
                ClassMyLib mFillT = new ClassMyLib();
                OleDbConnection myCon = ClassStaticDB.getConnection();
                // SQL - Select
                string strAftTabName = "TAft";
                string strUnterAftTabName = "TUnterAft";
                string strSql1 = Class_Sql_SollIst.get_Select_Create_Table(strAftTabName, sParam.DtDatumBis);
                string strSql2 = Class_Sql_SollIst.get_Select_Create_Table(strUnterAftTabName, sParam.DtDatumBis);
                string strSql3 = Class_Sql_SollIst.getSqlSelectAndGroup(ref strSql1, ref strSql2);
                dtSollIst = mFillT.doFillDataTable(myCon, myTransAction, strSql3);

                ClassStaticDB.closeConnection();
                // The aggregation runs after the connection is closed and works only on the
                // in-memory table.
                dtSollIst = mySollIst_anpassen( dtSollIst );
                }
            catch (Exception ex)
                {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                }
            }

        /// <summary>
        /// Groups adjacent rows only: rows with the same AftNr that are not next to each other
        /// produce separate output rows. Each output row copies all values from the first row of
        /// its run and then replaces AftSSt and DZtStdB with the run's sums and sets AftStL to "0".
        /// An empty input table is returned as the same object.
        /// </summary>
        private DataTable mySollIst_anpassen(DataTable dt)
            {            
            try 
                {
                DataTable dtNew = dt.Clone();
                int iNrTableRows = dt.Rows.Count;                
                if(  iNrTableRows == 0)
                    {
                    return dt;
                    }
                int iTableRow = 0;
                DataRow drActRow = dt.Rows[ iTableRow ];
                DataRow drIterateRow = dtNew.NewRow();
                drIterateRow.ItemArray = drActRow.ItemArray;
                string strAftNrAlt = drActRow["AftNr"].ToString();
                string strKndNrAlt = drActRow["KndNr"].ToString();
                string strAftNrActIterate = strAftNrAlt;
                decimal decSummerKalkSt = 0;
                decimal decSummeZtlStdBuch = 0;
                while ( iTableRow < iNrTableRows )
                    {
                    strAftNrAlt = drActRow["AftNr"].ToString();
                    strKndNrAlt = drActRow["KndNr"].ToString();
                    // When AftStL is "1", the booked hours replace the calculated hours, and this
                    // is written into the input row itself.
                    if( drActRow["AftStL"].ToString().Equals("1") )
                        {
                        drActRow["AftSSt"] = drActRow["DZtStdB"];
                        }
                    decimal decZtlKalkStd;
                    try
                        {
                        decZtlKalkStd = Convert.ToDecimal(drActRow["AftSSt"]);
                        }
                    catch (Exception)
                        {
                        decZtlKalkStd = 0;
                        }
                    decimal decZtlStdBuch;
                    try
                        {
                        decZtlStdBuch = Convert.ToDecimal(drActRow["DZtStdB"]);
                        }
                    catch (Exception)
                        {
                        decZtlStdBuch = 0;
                        }
                    // Wenn gleiche AuftragNr.==>summieren 
                    if ( strAftNrAlt.Equals( strAftNrActIterate ) )
                        {
                        decSummerKalkSt += decZtlKalkStd;
                        decSummeZtlStdBuch += decZtlStdBuch;
                        }
                    // Wenn unterschiedliche AuftragNr.==>neu beginnen

                    else
                        {
                        drIterateRow["AftSSt"] = decSummerKalkSt;
                        drIterateRow["DZtStdB"] = decSummeZtlStdBuch;
                        drIterateRow["AftStL"] = "0";
                        dtNew.Rows.Add( drIterateRow );
                        decSummerKalkSt = decZtlKalkStd;
                        decSummeZtlStdBuch = decZtlStdBuch;
                        strAftNrActIterate = strAftNrAlt;
                        drIterateRow = dtNew.NewRow();
                        drIterateRow.ItemArray = drActRow.ItemArray;
                        }
                    // drActRow is not advanced after the last row. The loop ends on the index
                    // check, and the final run is written after the loop.
                    if( ++iTableRow < iNrTableRows )
                        {
                        drActRow = dt.Rows[ iTableRow ];
                        }
                    }
                // Letzte Zeile wiederum anhängen
                drIterateRow["AftSSt"] = decSummerKalkSt;
                drIterateRow["DZtStdB"] = decSummeZtlStdBuch;
                drIterateRow["AftStL"] = "0";
                dtNew.Rows.Add( drIterateRow );
                return dtNew;
                }
            catch ( Exception ex )
                {
                ClassLogger.Log( ToString(), MethodBase.GetCurrentMethod().Name, ex.Message );
                // Rethrown to doGetDtOberAft, which logs it again and shows it to the user.
                throw;
                }

            }
        }
    }
