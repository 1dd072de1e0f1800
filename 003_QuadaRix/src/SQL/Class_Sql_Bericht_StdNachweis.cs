/*
 * Builds the parts of a per-order time-entry report: the select with joins, condition fragments
 * and a sum of DZtStdB. The condition helpers return bare conditions without WHERE, so callers
 * join them with AND after their own WHERE. K_STDNW_* are positions 0 to 9 in the select list of
 * get_Select_StdNachweis.
 */
using System.Text;

namespace QuadaRix.SQL
{
	class Class_Sql_Bericht_StdNachweis
	{

		public const short K_STDNW_STDZTL_DATUM = 0;
		public const short K_STDNW_MA_NACHNAME = 1;
		public const short K_STDNW_MA_VORNAME = 2;
		public const short K_STDNW_KST_BEZ = 3;
		public const short K_STDNW_STDZTL_NOTIZ = 4;
		public const short K_STDNW_STDZTL_STD_NETTO = 5;
		public const short K_STDNW_STDZTL_STD_BRUTTO = 6;
		public const short K_STDNW_AUFTNR = 7;
		public const short K_STDNW_AUFT_DATUM = 8;
		public const short K_STDNW_KDNR = 9;


		public static string get_Select_StdNachweis(string strAftTabName, bool bIstOberAuftrag)
		{

			StringBuilder sb = new StringBuilder("SELECT ");
			sb.Append("StdZtl.HZtDt");
			sb.Append(", ").Append("TMa.MaNNm");
			sb.Append(", ").Append("TMa.MaVNm");
			sb.Append(", ").Append("TKst.KstBez");
			sb.Append(", ").Append("StdZtl.DZtNtz");
			sb.Append(", ").Append("StdZtl.DZtStd");
			sb.Append(", ").Append("StdZtl.DZtStdB").Append(", ");
			sb.Append(strAftTabName).Append(".").Append("AftNr").Append(", ");
			sb.Append(strAftTabName).Append(".").Append("AftDt").Append(", ");
			sb.Append(strAftTabName).Append(".").Append("AftKndNr");
			sb.Append(" FROM (").Append("TMa");
			sb.Append(" INNER JOIN (");
			sb.Append("TKst");
			sb.Append(" INNER JOIN (");
			sb.Append(strAftTabName);
			sb.Append(" INNER JOIN ");
			sb.Append("StdZtl");

			sb.Append(" ON ");
			sb.Append(strAftTabName).Append(".").Append("AftNr");
			sb.Append("=");
			sb.Append("StdZtl.DZtAftNr");

			sb.Append(") ON ");
			sb.Append("TKst.KstNr");
			sb.Append("=");
			sb.Append("StdZtl.DZtKstNr");
			sb.Append(") ON ");
			sb.Append("TMa.MaNr");
			sb.Append("=");
			sb.Append("StdZtl.HZtMaNr");
			sb.Append(") ");
			// The table and column come from Class_Sql_OberAuftragDtl and expand to
			// TOberAuftragDtl and TOberAuftragDtl.AftNr. Only orders listed there are kept.
			if (bIstOberAuftrag) {
				sb.Append("INNER JOIN ");
				sb.Append(Class_Sql_OberAuftragDtl.kTAB_OBER_AUFTRAG_DTL);
				sb.Append(" ON ");
				sb.Append(strAftTabName).Append(".").Append("AftNr");
				sb.Append(" = ").Append(Class_Sql_OberAuftragDtl.kFLD_AftNr);
			}

			return sb.ToString();
		}


		/// <summary>
		/// Sums DZtStdB of one order with dates before strDatumBis, which must already be a
		/// database date literal. This bound is exclusive, unlike the inclusive one in
		/// get_StdNachweis_where_DatumStdZtl. With no matching rows, SQL SUM yields NULL, not 0.
		/// </summary>
		public static string get_Select_SummeBruttoStd(string strAuftNr, string strDatumBis)
		{
			StringBuilder sb = new StringBuilder("select sum(");
			sb.Append("StdZtl.DZtStdB").Append(") from ").Append("StdZtl");
			sb.Append(" where ").Append("StdZtl.DZtAftNr").Append(" = '").Append(Class_Sql_common.doEscapeSqlText(strAuftNr));
			sb.Append("' and ").Append("StdZtl.HZtDt").Append(" < ");
			sb.Append(strDatumBis);
			return sb.ToString();
		}

		/// <summary>
		/// The first argument is a qualified column name: "TAft.AftNr" with "A'1" gives "TAft.AftNr
		/// = 'A''1'".
		/// </summary>
		public static string get_StdNachweis_where_auftNr(string strAftTabName_AftNr, string strAuftNr)
		{
			StringBuilder sb = new StringBuilder(strAftTabName_AftNr);
			sb.Append(" = '").Append(Class_Sql_common.doEscapeSqlText(strAuftNr)).Append("'");
			return sb.ToString();
		}

		/// <summary>
		/// Both bounds are inclusive and are inserted as given, so they must be database date
		/// literals.
		/// </summary>
		public static string get_StdNachweis_where_DatumStdZtl(string strDatumVon, string strDatumBis)
		{
			StringBuilder sb = new StringBuilder(" (");
			sb.Append("StdZtl.HZtDt");
			sb.Append(" >= ").Append(strDatumVon).Append(" AND ");
			sb.Append("StdZtl.HZtDt");
			sb.Append(" <= ").Append(strDatumBis).Append(")");
			return sb.ToString();
		}




	}
}
