/*
 * Builds the select and condition fragments for a per-order time-entry report, with the order
 * table name passed in. get_Select_RegieNachweis returns only the select and join part, without
 * WHERE. Callers add WHERE and combine the two condition helpers, which return bare conditions
 * starting with a space. The K_RNW_* constants are result column positions in that select list.
 */
using gh_lib;
using System;
using System.Text;

namespace QuadaRix.SQL
{
  
    class Class_Sql_Bericht_RegieNachweis
    {
        #region CONST

        public const short K_RNW_STDZTL_DATUM = 0;
        public const short K_RNW_MA_NACHNAME = 1;
        public const short K_RNW_MA_VORNAME = 2;
        public const short K_RNW_KST_BEZ = 3;
        public const short K_RNW_STDZTL_NOTIZ = 4;
        public const short K_RNW_STDZTL_STD_NETTO = 5;
        /// <summary>
        /// Index 6 of the select list is StdZtl.DZtStdB, so the numbering continues at 7.
        /// </summary>
        public const short K_RNW_AUFTNR = 7;
        public const short K_RNW_AUFT_DATUM = 8;
        public const short K_RNW_KDNR = 9;

        #endregion CONST

        #region Methoden


        public static string get_Select_RegieNachweis(string strAftTabName, bool bIstOberAuftrag)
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
            // Every join is inner, so only time entries with a matching employee, cost centre and
            // order row are returned.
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
            // This inner join keeps only orders listed in TOberAuftragDtl. An order listed there
            // more than once returns its time rows once per listing.
            if (bIstOberAuftrag)
            {
                sb.Append("INNER JOIN ");
                sb.Append("TOberAuftragDtl");
                sb.Append(" ON ");
                sb.Append(strAftTabName).Append(".").Append("AftNr");
                sb.Append(" = ").Append("TOberAuftragDtl.AftNr");
            }

            return sb.ToString();
        }

        public static string get_Where_AuftDatum(string strAftTabName, DateTime dtDatumVon)
        {
            // The DateTime is turned into a literal by doGetDbDate, and the bound is inclusive.
            string strDatumVon = new ClassMyLib().doGetDbDate(dtDatumVon);
            StringBuilder sbWhere = new StringBuilder(" ");
            sbWhere.Append(strAftTabName).Append(".").Append("AftDt");
            sbWhere.Append(" >= ").Append(strDatumVon);

            return sbWhere.ToString();
        }
        /// <summary>
        /// The order number is appended unquoted as a number; for table TAft and 1234 the result is
        /// " TAft.AftNr = 1234".
        /// </summary>
        public static string get_StdNachweis_where_auftNr(string strAftTabName, long lAuftNr)
        {
            StringBuilder sbWhere = new StringBuilder(" ");
            sbWhere.Append(strAftTabName).Append(".").Append("AftNr");
            sbWhere.Append(" = ").Append(lAuftNr);
            return sbWhere.ToString();
        }

        #endregion
    }
}
