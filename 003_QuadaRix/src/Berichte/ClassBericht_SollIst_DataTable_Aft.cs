/*
 * Builds the SQL for the target-versus-actual hours report and loads the result for main orders
 * and for sub-orders into two separate DataTables. doGetDataTables runs the same builder twice,
 * once with the TAft table name and once with TUnterAft, so both results share the same filters
 * and ordering. Parameters come from the static sParam set in the constructor. Errors are logged,
 * shown to the user and rethrown.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Text;
using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Berichte
    {
    internal class ClassBericht_SollIst_DataTable_Aft
        {
        /// <summary>
        /// Static, so a later instance's constructor replaces the parameters for every instance.
        /// </summary>
        private static ClassBericht_Parameter.s_paramBericht sParam;

        public ClassBericht_SollIst_DataTable_Aft(ClassBericht_Parameter.s_paramBericht sParameter)
            {
            sParam = sParameter;
            }

        public void doGetDataTables(out DataTable dtSollIst, out DataTable dtSollIst_UnterAft)
            {
            try
                {
                ClassMyLib myLib = new gh_lib.ClassMyLib();
                OleDbConnection myCon = ClassStaticDB.getConnection();
                // Both queries run on the connection returned by getConnection. This method does
                // not close it.
                dtSollIst = myLib.doFillDataTable(myCon, myGetSql_String("TAft"));
                dtSollIst_UnterAft = myLib.doFillDataTable(myCon, myGetSql_String("TUnterAft"));
                }
            catch (Exception ex)
                {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                throw;
                }
            }

        /// <summary>
        /// Assembles the statement as the select part, then " WHERE ", an optional order-number or
        /// customer-number filter followed by " AND ", then the date filter, the not-yet-billed
        /// filter and the productive filter, all joined by " AND ". Only an ORDER BY clause
        /// matching the chosen sort option is appended, and with any other option no ORDER BY is
        /// added.
        /// </summary>
        private string myGetSql_String(string strAftTabName)
            {
            // Auftrag-Ist/Soll - Sql-String
            // Von
            StringBuilder strSql = new StringBuilder(
                Class_Sql_SollIst.get_Select_SollIst(strAftTabName, sParam.DtDatumBis));
            strSql.Append(" WHERE ");

            if (sParam.EKey == ClassBericht_Parameter.e_key.enu_key_auft_nr)
                {
                strSql.Append(Class_Sql_SollIst.get_SollIst_where_auftNr(strAftTabName, sParam.StrAuftNr));
                strSql.Append(" AND ");
                }
            else if (sParam.EKey == ClassBericht_Parameter.e_key.enu_key_kd_nr)
                {
                strSql.Append(Class_Sql_SollIst.get_SollIst_where_kdNr(strAftTabName, sParam.LKdNr));
                strSql.Append(" AND ");
                }
            strSql.Append(Class_Sql_SollIst.get_SollIst_where_auftDatum(strAftTabName, sParam.DtDatumBis));

            strSql.Append(" AND ");// AND
            strSql.Append(Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strAftTabName, sParam.DtDatumBis));
            strSql.Append(" AND ");// AND
            strSql.Append(Class_Sql_SollIst.get_SollIst_where_produktiv(strAftTabName));
            // Sortierung
            if (sParam.ESollIst_Sortierung == ClassBericht_Parameter.e_sort_soll_ist.enu_sort_auftnr)
                {
                strSql.Append(Class_Sql_SollIst.get_SollIst_order_by(strAftTabName + ".AftNr"));
                }
            else if (sParam.ESollIst_Sortierung == ClassBericht_Parameter.e_sort_soll_ist.enu_sort_kd_nname)
                {
                strSql.Append(Class_Sql_SollIst.get_SollIst_order_by("TKnd.KndNNm"));
                }
            else if (sParam.ESollIst_Sortierung == ClassBericht_Parameter.e_sort_soll_ist.enu_sort_auftbez)
                {
                strSql.Append(Class_Sql_SollIst.get_SollIst_order_by(strAftTabName + ".AftBz"));
                }
            else if (sParam.ESollIst_Sortierung == ClassBericht_Parameter.e_sort_soll_ist.enu_sort_ruhende_auft)
                {
                // For dormant orders the rows are sorted by the latest booking date ascending,
                // which puts orders with the oldest bookings first, and then by order date.
                strSql.Append(Class_Sql_SollIst.get_SollIst_order_by(strAftTabName + ".JuengsteStdZtlDatum ASC ", strAftTabName + ".AftDt"));
                }

            return strSql.ToString();
            }

        }
    }
