/*
 * Builds SQL text for one employee's time entries, joined to an order table whose name the caller
 * passes in. It also builds a join fragment to TAft and an order-with-customer query.
 * get_Select_StdZtl appends the select list, the nested joins, the text from
 * get_Select_StdZt_where and the sort, in that order, which yields a complete statement. The
 * kCOL_Std* and KCOL_k* constants are column positions in the result rows of get_Select_StdZtl and
 * getSqlQry_AuftKunde, so any change to a select list must be made there too.
 */
using gh_lib;
using System;
using System.Text;

namespace QuadaRix.SQL
{
	internal class Class_SQL_Join
	{

		/// <summary>
		/// Positions 0 to 12 match the select list of get_Select_StdZtl one to one; for example,
		/// index 3 is AftBz of the passed order table.
		/// </summary>
		public const short kCOL_StdID = 0;
		public const short kCOL_StdMaNr = 1;
		public const short kCOL_StdAftNr = 2;
		public const short kCOL_StdAftBez = 3;
		public const short kCOL_StdKstNr = 4;
		public const short kCOL_StdKstBez = 5;
		public const short kCOL_StdNtz = 6;
		public const short kCOL_StdStdNetto = 7;
		public const short kCOL_StdStdBrutto = 8;
		public const short kCOL_StdDatum = 9;
		public const short kCOL_StdMaAustritt = 10;
		public const short kCOL_KdName = 11;
		public const short kCOL_AuftAbgBericht = 12;


		/// <summary>
		/// Positions 0 to 10 match the select list of getSqlQry_AuftKunde; indexes 4 and 5 are the
		/// customer name columns from TKnd.
		/// </summary>
		public const short KCOL_kAftNr = 0;
		public const short KCOL_kAftDt = 1;
		public const short KCOL_kAftBz = 2;
		public const short KCOL_kAftKndNr = 3;
		public const short KCOL_kAftNName = 4;
		public const short KCOL_kAftVName = 5;
		public const short KCOL_kAftSm = 6;
		public const short KCOL_kAftAbg = 7;
		public const short KCOL_kAftBmk = 8;
		public const short KCOL_kAftSSt = 9;
		public const short KCOL_kAftStl = 10;

		#region StdZettel

		public static string get_Select_StdZtl(string strTabName, long lMaNr, string strDateStdZtlVon,
											string strDateStdZtlBis, DateTime dtAbfrageAuftragAbgerechnet, bool bAusgeschiedeneMaAnzeigen)
		{
			StringBuilder sb = new StringBuilder("select ");
			sb.Append("StdZtl.ID");
			sb.Append(", ").Append("StdZtl.HZtMaNr");
			sb.Append(", ").Append("StdZtl.DZtAftNr");
			sb.Append(", ").Append(strTabName).Append(".").Append("AftBz");
			sb.Append(", ").Append("StdZtl.DZtKstNr");
			sb.Append(", ").Append("TKst.KstBez");
			sb.Append(", ").Append("StdZtl.DZtNtz");
			sb.Append(", ").Append("StdZtl.DZtStd");
			sb.Append(", ").Append("StdZtl.DZtStdB");
			sb.Append(", ").Append("StdZtl.HZtDt");
			sb.Append(", ").Append("TMa.MaAusDt");
			sb.Append(", ").Append("TKnd.KndNNm");
			sb.Append(", ").Append(strTabName).Append(".").Append("AftAbgBericht");

			sb.Append(" from ");
			sb.Append("TKnd");
			// TKnd is on the kept side of a RIGHT JOIN, so a time row whose order has no matching
			// customer is still returned, with KndNNm null. The inner joins drop any time row that
			// has no matching employee, cost centre or order.
			sb.Append(" RIGHT JOIN (");
			sb.Append("TKst");
			sb.Append(" INNER JOIN  (").Append(strTabName);
			sb.Append(" INNER JOIN  (").Append("TMa");
			sb.Append(" INNER JOIN  ").Append("StdZtl");
			sb.Append(" ON ").Append("TMa.MaNr").Append(" = ");
			sb.Append("StdZtl.HZtMaNr").Append(")");
			sb.Append(" ON ").Append(strTabName).Append(".").Append("AftNr").Append(" = ").Append("StdZtl.DZtAftNr");
			sb.Append(") ON ").Append("TKst.KstNr").Append(" = ").Append("StdZtl.DZtKstNr");
			sb.Append(") ON ").Append("TKnd.KndNr").Append(" = ").Append(strTabName).Append(".").Append("AftKndNr");
			sb.Append(get_Select_StdZt_where(strTabName, lMaNr, strDateStdZtlVon, strDateStdZtlBis, dtAbfrageAuftragAbgerechnet,
																				bAusgeschiedeneMaAnzeigen));
			// Bitte - nicht ändern 
			sb.Append(Class_Sql_common.getSqlAscendingOrder(
				"StdZtl.HZtDt", "StdZtl.DZtAftNr"));
			return sb.ToString();
		}

		/// <summary>
		/// strDateStdZtlVon and strDateStdZtlBis are inserted as given, so they must already be
		/// database date literals; both bounds are inclusive.
		/// </summary>
		private static string get_Select_StdZt_where(string strTabName, long lMaNr, string strDateStdZtlVon,
				string strDateStdZtlBis, DateTime dtAbfrageAuftragAbgerechnet, bool bAusgeschiedeneMaAnzeigen)
		{
			ClassMyLib myLib = new ClassMyLib();
			DateTime dtEmptyDate = ClassTool.doGetEmptyDate();
			StringBuilder strBuilWhere = new StringBuilder("  WHERE (");
			// An order passes when AftAbg is null, later than dtAbfrageAuftragAbgerechnet, or
			// equal to the doGetEmptyDate value. The parentheses make the following ANDs apply to
			// all three alternatives.
			strBuilWhere.Append(strTabName).Append(".").Append("AftAbg").Append(" is null or ");
			strBuilWhere.Append(strTabName).Append(".").Append("AftAbg").Append(" > ").Append(myLib.doGetDbDate(dtAbfrageAuftragAbgerechnet)).Append(" OR ");
			strBuilWhere.Append(strTabName).Append(".").Append("AftAbg").Append(" = ").Append(myLib.doGetDbDate(dtEmptyDate)).Append(") AND ");

			strBuilWhere.Append("StdZtl.HZtMaNr").Append("=").Append(lMaNr).Append(" AND ");
			strBuilWhere.Append("StdZtl.HZtDt").Append(">=").Append(strDateStdZtlVon);
			strBuilWhere.Append(" AND ").Append("StdZtl.HZtDt").Append("<=").Append(strDateStdZtlBis);
			// The settings value is appended as text after "Now()-", so it must be a bare number;
			// with "30" the test reads TMa.MaAusDt >(Now()-30). Employees with no leaving date, or
			// with the empty-date value, still pass.
			if (!bAusgeschiedeneMaAnzeigen) {
				string strAnzTageMaBeruecksichtigt = ClassSettings.doGetAnzTageVorAusscheidung();
				strBuilWhere.Append(" AND (").Append("TMa.MaAusDt").Append(" >(Now()-").Append(strAnzTageMaBeruecksichtigt).Append(") OR ");
				strBuilWhere.Append("TMa.MaAusDt").Append(" Is Null Or ");
				strBuilWhere.Append("TMa.MaAusDt");
				strBuilWhere.Append("=").Append(myLib.doGetDbDate(ClassTool.doGetEmptyDate())).Append(")");
			}
			return strBuilWhere.ToString();
		}

		#endregion StdZettel


		public static string get_Select_Join_StdZtl_Auft()
		{
			// The fragment starts with a space and is meant to follow a FROM that already names
			// StdZtl. It yields " INNER JOIN TAft ON StdZtl.DZtAftNr = TAft.AftNr".
			StringBuilder sb = new StringBuilder(" INNER JOIN ");
			sb.Append("TAft").Append(" ON "); ;
			sb.Append("StdZtl").Append(".").Append("DZtAftNr").Append(" = ");
			sb.Append("TAft").Append(".").Append("AftNr");
			return sb.ToString();
		}



		public static string getSqlQry_AuftKunde(string strNameTabelleAuft)
		{
			// The Aft* columns are unqualified, so no TKnd column may share their names. No WHERE
			// or ORDER BY is added.
			StringBuilder sb = new StringBuilder("select ");
			sb.Append("AftNr");
			sb.Append(", ").Append("AftDt");
			sb.Append(", ").Append("AftBz");
			sb.Append(", ").Append("AftKndNr");
			sb.Append(", ").Append("TKnd.KndNNm");
			// hier müssen Namen von der Tab.Column im Join benutzt werden
			sb.Append(", ").Append("TKnd.KndVNm");
			sb.Append(", ").Append("AftSm");
			sb.Append(", ").Append("AftAbg");
			sb.Append(", ").Append("AftBmk");
			sb.Append(", ").Append("AftSSt");
			sb.Append(", ").Append("AftStL");
			sb.Append(" from ").Append("TKnd");
			sb.Append(" INNER JOIN ");
			sb.Append(strNameTabelleAuft);
			sb.Append(" ON ");
			sb.Append(strNameTabelleAuft).Append(".");
			sb.Append("AftKndNr").Append(" = ").Append("TKnd.KndNr");
			return sb.ToString();

		}





	}
}
