/*
 * Shared SQL helpers: ORDER BY and GROUP BY clauses for fixed numbers of columns, two combo box
 * queries, and the quote escaping used by the other query classes. Each clause starts with a
 * space, so it can be appended directly to a statement. Column names are inserted as given. Text
 * values go through doEscapeSqlText before callers wrap them in quotes.
 */
using gh_lib;
using System;
using System.Text;

namespace QuadaRix.SQL
{
	class Class_Sql_common
	{
		// Spaltenkonstanten für Datagrid-Abfrage in User-Control-OberAt_Haupt_Datengrid
		public const short KCOL_STDNW_NNAME = 0;
		/// <summary>
		/// With KCOL_STDNW_NNAME these are positions in both combo box queries: last name, first
		/// name, order number.
		/// </summary>
		public const short KCOL_STDNW_VNAME = 1;
		public const short KCOL_STDNW_AFTNR = 2;
		// wird genutzt in der SQL-Abfrage-Klasse


		public static string getSqlAscendingOrder(string strOrderBy)
		{
			// No direction is written, so SQL sorts ascending. The overloads for two to five
			// columns join the names with ", ", so ("a", "b") gives " order by a, b".
			StringBuilder sb = new StringBuilder(" order by ");
			sb.Append(strOrderBy);
			return sb.ToString();
		}
		public static string getSqlAscendingOrder(string strOrderBy, string strOrderBy2)
		{
			StringBuilder sb = new StringBuilder(" order by ");
			sb.Append(strOrderBy).Append(", ");
			sb.Append(strOrderBy2);
			return sb.ToString();
		}
		public static string getSqlAscendingOrder(string strOrderBy, string strOrderBy2, string strOrderBy3)
		{
			StringBuilder sb = new StringBuilder(" order by ");
			sb.Append(strOrderBy);
			sb.Append(", ").Append(strOrderBy2);
			sb.Append(", ").Append(strOrderBy3);
			return sb.ToString();
		}
		public static string getSqlAscendingOrder(string strOrderBy, string strOrderBy2, string strOrderBy3, string strOrderBy4)
		{
			StringBuilder sb = new StringBuilder(" order by ");
			sb.Append(strOrderBy);
			sb.Append(", ").Append(strOrderBy2);
			sb.Append(", ").Append(strOrderBy3);
			sb.Append(", ").Append(strOrderBy4);
			return sb.ToString();
		}

		public static string getSqlAscendingOrder(string strOrderBy, string strOrderBy2, string strOrderBy3, string strOrderBy4, string strOrderBy5)
		{
			StringBuilder sb = new StringBuilder(" order by ");
			sb.Append(strOrderBy);
			sb.Append(", ").Append(strOrderBy2);
			sb.Append(", ").Append(strOrderBy3);
			sb.Append(", ").Append(strOrderBy4);
			sb.Append(", ").Append(strOrderBy5);
			return sb.ToString();
		}

		public static string getSqlDescendingOrder(string strOrderBy)
		{
			// Appends " desc " after the single column.
			StringBuilder sb = new StringBuilder(" order by ");
			sb.Append(strOrderBy).Append(" desc ");

			return sb.ToString();
		}



		public static string get_group_by(string strGroupBy)
		{
			// Overloads exist for 1, 2, 3, 4, 5 and 7 columns, and each produces " GROUP BY c1,
			// c2, ..." in argument order.
			StringBuilder sb = new StringBuilder(" GROUP BY ");
			sb.Append(strGroupBy);
			return sb.ToString();
		}
		public static string get_group_by(string strGroupBy, string strGroupBy2)
		{
			StringBuilder sb = new StringBuilder(" GROUP BY ");
			sb.Append(strGroupBy).Append(", ").Append(strGroupBy2);
			return sb.ToString();
		}
		public static string get_group_by(string strGrp1, string strGrp2, string strGrp3)
		{
			StringBuilder sb = new StringBuilder(" GROUP BY ");
			sb.Append(strGrp1);
			sb.Append(", ").Append(strGrp2);
			sb.Append(", ").Append(strGrp3);
			return sb.ToString();
		}
		public static string get_group_by(string strGrp1, string strGrp2, string strGrp3, string strGrp4)
		{
			StringBuilder sb = new StringBuilder(" GROUP BY ");
			sb.Append(strGrp1);
			sb.Append(", ").Append(strGrp2);
			sb.Append(", ").Append(strGrp3);
			sb.Append(", ").Append(strGrp4);
			return sb.ToString();
		}

		public static string get_group_by(string strGrp1, string strGrp2, string strGrp3, string strGrp4, string strGrp5)
		{
			StringBuilder sb = new StringBuilder(" GROUP BY ");
			sb.Append(strGrp1);
			sb.Append(", ").Append(strGrp2);
			sb.Append(", ").Append(strGrp3);
			sb.Append(", ").Append(strGrp4);
			sb.Append(", ").Append(strGrp5);
			return sb.ToString();
		}

		public static string get_group_by(string strGrp1, string strGrp2, string strGrp3, string strGrp4, string strGrp5, string strGrp6, string strGrp7)
		{
			StringBuilder sb = new StringBuilder(" GROUP BY ");
			sb.Append(strGrp1);
			sb.Append(", ").Append(strGrp2);
			sb.Append(", ").Append(strGrp3);
			sb.Append(", ").Append(strGrp4);
			sb.Append(", ").Append(strGrp5);
			sb.Append(", ").Append(strGrp6);
			sb.Append(", ").Append(strGrp7);
			return sb.ToString();
		}


		/// <summary>
		/// An inner join, so only orders with a matching customer appear.
		/// </summary>
		public static string get_qry_ComboBox_StdNachweis(string strAftTabName)
		{
			StringBuilder sb = new StringBuilder(" SELECT ");
			sb.Append("TKnd.KndNNm");
			sb.Append(", ").Append("TKnd.KndVNm");
			sb.Append(", ").Append(strAftTabName).Append(".").Append("AftNr");
			sb.Append(" FROM ").Append("TKnd");
			sb.Append(" INNER JOIN ").Append(strAftTabName);
			sb.Append(" ON ").Append("TKnd.KndNr");
			sb.Append(" = ").Append(strAftTabName).Append(".").Append("AftKndNr");

			return sb.ToString();
		}
		// Oberauftrag wird angezeigt, wenn der Gruppenauftrag eingeblendet wird
		public static string get_qry_ComboBox_StdNachweisOberAft()
		{
			// Aliasing OberAftNr AS AftNr gives this result the same column names and positions as
			// get_qry_ComboBox_StdNachweis.
			StringBuilder sb = new StringBuilder(" SELECT ");
			sb.Append("TKnd.KndNNm");
			sb.Append(", ").Append("TKnd.KndVNm");
			sb.Append(", ").Append("TOberAuftrag.OberAftNr").Append(" AS ").Append("AftNr");
			sb.Append(" FROM ").Append("TKnd");
			sb.Append(" INNER JOIN ").Append("TOberAuftrag");
			sb.Append(" ON ").Append("TKnd.KndNr");
			sb.Append(" = ").Append("TOberAuftrag.AftKndNr");

			return sb.ToString();
		}

		// Hochkommas in Textwerten für SQL-Literale verdoppeln
		public static string doEscapeSqlText(string strText)
		{
			// Doubles each single quote so the value can sit inside a '...' literal: it's becomes
			// it''s. Null is returned unchanged, and an empty string stays empty.
			return strText == null ? null : strText.Replace("'", "''");
		}

	}
}
