/*
 * Builds queries for a weekly hours report: a list of employees and per-day hour sums for one
 * employee. myGetSql_String_Ma_Std composes the base select, the employee and date conditions, and
 * then GROUP BY and ORDER BY on HZtDt, in that order.
 */
using System;
using System.Text;
using gh_lib;


namespace QuadaRix.SQL {
	class Class_Sql_Bericht_WochenStd {
		/// <summary>
		/// Positions of the five columns of get_Select_Bericht_WochenTage_Ma.
		/// </summary>
		public const short K_WTAGE_MA_NNAME = 0;
		public const short K_WTAGE_MA_VNAME = 1;
		public const short K_WTAGE_WAZ = 2;
		public const short K_WTAGE_MA_NR = 3;
		public const short K_WTAGE_MA_AUSTRITT = 4;


		public static string get_Select_Bericht_WochenTage_Ma() {
			StringBuilder sb = new StringBuilder("SELECT ");
			sb.Append("TMa.MaNNm");
			sb.Append(", ").Append("TMa.MaVNm");
			sb.Append(", ").Append("TMa.MaWAZ");
			sb.Append(", ").Append("TMa.MaNr");
			sb.Append(", ").Append("TMa.MaAusDt");
			sb.Append(" FROM ");
			sb.Append("TMa");
			// Grouping by every selected column collapses identical employee rows into one.
			sb.Append(Class_Sql_common.get_group_by(
				"TMa.MaNNm", "TMa.MaVNm", "TMa.MaNr",
				"TMa.MaWAZ", "TMa.MaAusDt"));
			sb.Append(Class_Sql_common.getSqlAscendingOrder(
				"TMa.MaNNm", "TMa.MaVNm", "TMa.MaNr",
				"TMa.MaWAZ", "TMa.MaAusDt"));
			return sb.ToString();
		}

		public static string get_where_WochenTage_Ma() {
			StringBuilder sb = new StringBuilder("SELECT ");

			return sb.ToString();
		}


		public static string get_Select_Bericht_WochenTage_Ma_Std() {
			StringBuilder sb = new StringBuilder("SELECT ");
			sb.Append(" SUM (").Append("StdZtl.DZtStd");
			sb.Append(") AS ").Append("DZtStd");
			sb.Append(", ").Append("StdZtl.HZtDt");
			sb.Append(" FROM ");
			sb.Append("StdZtl");
			return sb.ToString();
		}

		/// <summary>
		/// For employee 5 this gives SELECT SUM(DZtStd) AS DZtStd, HZtDt FROM StdZtl WHERE
		/// StdZtl.HZtMaNr = 5 AND (date range) GROUP BY and order by StdZtl.HZtDt. The result has
		/// one summed row per date that has entries.
		/// </summary>
		public static string myGetSql_String_Ma_Std(long maKey, DateTime dtDatumVon, DateTime dtDatumBis) {
			try{			
				StringBuilder sb = new StringBuilder(get_Select_Bericht_WochenTage_Ma_Std());
				sb.Append(" WHERE ");
				sb.Append(get_where_MaNr(maKey));
				sb.Append(" AND ").Append(get_where_Datum_von_bis(dtDatumVon, dtDatumBis));
				sb.Append(Class_Sql_common.get_group_by("StdZtl.HZtDt"));
				sb.Append(Class_Sql_common.getSqlAscendingOrder("StdZtl.HZtDt"));
				return sb.ToString();
			}
			catch(Exception ex){
				// Logs the message with the class and method name, then "throw;" rethrows the
				// exception with its original stack trace.
				ClassLogger.Log(CLASS_NAME, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
				throw;
			}

		}

		private const string CLASS_NAME = "Class_Sql_Bericht_WochenStd()";


		/// <summary>
		/// Both bounds are inclusive; doGetDbDate turns each DateTime into a literal.
		/// </summary>
		public static string get_where_Datum_von_bis(DateTime dtDatumVon, DateTime dtDatumBis) {
			ClassMyLib myLib = new ClassMyLib();
			StringBuilder sb = new StringBuilder(" (");
			sb.Append("StdZtl.HZtDt").Append(" >= ").Append(myLib.doGetDbDate(dtDatumVon)).Append(" AND ");
			sb.Append("StdZtl.HZtDt").Append(" <= ").Append(myLib.doGetDbDate(dtDatumBis)).Append(") ");
			return sb.ToString();
		}

		public static string get_where_MaNr(long lMaNr) {
			return "StdZtl.HZtMaNr = " + lMaNr.ToString();
		}
	}
}
