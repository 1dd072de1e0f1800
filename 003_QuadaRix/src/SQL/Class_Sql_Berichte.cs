/*
 * Builds SQL for reports over the time table StdZtl, the cost centre table TKst, the group table
 * TGrp, the employee table TMa and an order table whose name the caller passes in. The monthly
 * report is split into a select and a where part that also carries ORDER BY, so the where part
 * must be appended last. The overtime query is complete and groups hours per employee and calendar
 * week. Order-related methods return bare conditions with a leading space, which the caller
 * combines with WHERE or AND. Dates are formatted through doGetDbDate.
 */
using System;
using QuadaRix.Berichte;

namespace QuadaRix.SQL
{
    class Class_Sql_Berichte
    {

        /// <summary>
        /// One row of the monthly report, with fields in the same order as the columns of
        /// get_Select_Monatsbericht.
        /// </summary>
        public struct s_Monatsbericht
        {
            public long lKstNr;
            public string strKstBez;
            public long lGrpNr;
            public string strGrpBez;
            public DateTime dtHZtDt;
            public byte BtKstEinzeln;
            public Decimal mDZtStd;
        }

        /// <summary>
        /// These column indexes match the select order of get_Select_Monatsbericht, from HZtDt at 0
        /// to GrpNr at 6. K_MB_LETZTE, with value 7, equals the column count.
        /// </summary>
        public const Int16 K_MB_DATUM           = 0;
        public const Int16 K_MB_EINZELN         = 1;
        public const Int16 K_MB_STD_NETTO       = 2;
        public const Int16 K_MB_KST_BEZ         = 3;
        public const Int16 K_MB_GRP_BEZ         = 4;
        public const Int16 K_MB_KST_NR          = 5;
        public const Int16 K_MB_GRP_NR          = 6;
        public const Int16 K_MB_LETZTE          = 7;

        public const Int16 K_STDNW_LISTE_AUFTNR = 0;


        public static string get_Select_Monatsbericht()
        {
            var sbAus = new System.Text.StringBuilder("SELECT ");
            sbAus.Append("StdZtl.HZtDt");
            sbAus.Append(", " + "TKst.KstEinzeln");
            sbAus.Append(", " + "StdZtl.DZtStd");
            sbAus.Append(", " + "TKst.KstBez");
            sbAus.Append(", " + "TGrp.GrpBez");
            sbAus.Append(", " + "StdZtl.DZtKstNr");
            sbAus.Append(", " + "TGrp.GrpNr");
            // The parentheses nest the TGrp–TKst join before StdZtl is joined on the cost centre
            // number.
            sbAus.Append(" FROM (");
            sbAus.Append("TGrp");
            sbAus.Append(" INNER JOIN ");
            sbAus.Append("TKst");
            sbAus.Append(" ON ");
            sbAus.Append("TGrp.GrpNr");
            sbAus.Append("=");
            sbAus.Append("TKst.KstGrp");
            sbAus.Append(") INNER JOIN ");
            sbAus.Append("StdZtl");
            sbAus.Append(" ON ");
            sbAus.Append("TKst.KstNr");
            sbAus.Append("=");
            sbAus.Append("StdZtl.DZtKstNr");
            return sbAus.ToString();
        }


        /// <summary>
        /// Only the year and month of DtDatumVon are used, so a date in March keeps rows whose
        /// month is 3 in that year, for the single employee LMaNr. The result ends with ORDER BY,
        /// so nothing may follow it.
        /// </summary>
        public static string get_Where_Monatsbericht(ClassBericht_Parameter.s_paramBericht sParam)
        {
            var myLib = new gh_lib.ClassMyLib();
            var strDatum = myLib.doGetDbDate(sParam.DtDatumVon);
            var strSql = new System.Text.StringBuilder(" WHERE ");
            strSql.Append("DatePart('yyyy',[" + "StdZtl.HZtDt" + "])=" + sParam.DtDatumVon.Year);
            strSql.Append(" and DatePart('m',[" + "StdZtl.HZtDt" + "])=" + sParam.DtDatumVon.Month);
            strSql.Append(" and " + "StdZtl.HZtMaNr" + "=" + sParam.LMaNr);
            strSql.Append(" ORDER BY ");
            strSql.Append("TGrp.GrpBez" + ", ");
            strSql.Append("TKst.KstBez" + ", ");
            strSql.Append("TKst.KstEinzeln");
            return strSql.ToString();
        }


        /// <summary>
        /// Stunden je Mitarbeiter und Kalenderwoche gegen die Wochenarbeitszeit, Spalten wie
        /// ClassTexte.getHdrNamen_UeberStd: Nummer, Mitarbeiter, erster Tag, Stunden, WAZ, Differenz
        /// </summary>
        public static string get_Select_Ueberstunden()
        {
            // The week key is the year plus the week number, where DatePart's argument 2 makes
            // Monday the first day of the week. This same expression both groups and orders the
            // rows.
            string strWoche = "DatePart('yyyy',[StdZtl.HZtDt]), DatePart('ww',[StdZtl.HZtDt],2)";
            var sbAus = new System.Text.StringBuilder("SELECT ");
            sbAus.Append("TMa.MaNr");
            sbAus.Append(", " + "TMa.MaNNm");
            sbAus.Append(", MIN(" + "StdZtl.HZtDt" + ")");
            sbAus.Append(", SUM(" + "StdZtl.DZtStd" + ")");
            sbAus.Append(", " + "TMa.MaWAZ");
            // MaWAZ is in the GROUP BY list, so it can sit beside the sums. For 42 hours against a
            // MaWAZ of 40, the last column is 2.
            sbAus.Append(", SUM(" + "StdZtl.DZtStd" + ") - " + "TMa.MaWAZ");
            sbAus.Append(" FROM " + "TMa");
            sbAus.Append(" INNER JOIN " + "StdZtl");
            sbAus.Append(" ON " + "TMa.MaNr" + "=" + "StdZtl.HZtMaNr");
            sbAus.Append(" GROUP BY " + "TMa.MaNr, TMa.MaNNm, TMa.MaWAZ, " + strWoche);
            sbAus.Append(" ORDER BY " + "TMa.MaNr, " + strWoche);
            return sbAus.ToString();
        }


        /// <summary>
        /// This is a bare condition with no WHERE, keeping orders dated on or before dtAuftDatum.
        /// </summary>
        public static string get_SollIst_where_auftDatum(string strAftTabName, DateTime dtAuftDatum)
        {
            var myLib = new gh_lib.ClassMyLib();
            string strDtAuftDatum = myLib.doGetDbDate(dtAuftDatum);
            var strSq = new System.Text.StringBuilder(" ");
            strSq.Append(strAftTabName + "." + "AftDt" + " <= " + strDtAuftDatum);
            return strSq.ToString();
        }


        /// <summary>
        /// Each order row is joined to its customer through AftKndNr, and strAftTabName is used
        /// both as the table and as the column prefix.
        /// </summary>
        public static string get_Select_AuftragsListe(string strAftTabName)
        {
            var strSql = new System.Text.StringBuilder("SELECT ");
            strSql.Append(strAftTabName + "." + "AftNr");
            strSql.Append(", " + strAftTabName + "." + "AftDt");
            strSql.Append(", " + "TKnd.KndNr");
            strSql.Append(", " + "TKnd.KndNNm");
            strSql.Append(", " + "TKnd.KndVNm");
            strSql.Append(", " + "TKnd.KndStr");
            strSql.Append(", " + "TKnd.KndPlz");
            strSql.Append(", " + "TKnd.KndOrt");
            strSql.Append(" FROM " + "TKnd");
            strSql.Append(" INNER JOIN " + strAftTabName);
            strSql.Append(" ON " + strAftTabName + "." + "AftKndNr");
            strSql.Append("=" + "TKnd.KndNr");
            return strSql.ToString();
        }


        /// <summary>
        /// This is a bare condition, keeping orders dated on or after dtDatumVon.
        /// </summary>
        public static string get_Where_AuftDatum(string strAftTabName,DateTime dtDatumVon)
        {
            var myLib = new gh_lib.ClassMyLib();
            var strDatum = myLib.doGetDbDate(dtDatumVon);
            var strPa = new System.Text.StringBuilder(" ");
            strPa.Append(strAftTabName + "." + "AftDt");
            strPa.Append(" >= " + strDatum);
            return strPa.ToString();
        }


        /// <summary>
        /// An order counts as open when AftAbg is NULL or equals the empty date from
        /// ClassTool.doGetEmptyDate. The parentheses let it be joined with AND.
        /// </summary>
        public static string getSqlWhereAuftragNichtAbgerechnet(string strAftTabName)
        {
            var datEmpty = ClassTool.doGetEmptyDate();
            var myLib = new gh_lib.ClassMyLib();
            var strQry = new System.Text.StringBuilder(" (");
            strQry.Append(strAftTabName + "." + "AftAbg" + " is null or ");
            strQry.Append(strAftTabName + "." + "AftAbg" + " = " + myLib.doGetDbDate(datEmpty) + ")");
            return strQry.ToString();
        }

        /// <summary>
        /// Rows with a NULL AftAbg are excluded, because the &gt; comparison is never true for
        /// NULL, and rows holding the empty date are excluded as well.
        /// </summary>
        public static string getSqlWhereAuftragAbgerechnet(string strAftTabName)
        {
            var datEmpty = ClassTool.doGetEmptyDate();
            var myLib = new gh_lib.ClassMyLib();
            var strQry = new System.Text.StringBuilder(strAftTabName + ".");
            strQry.Append("AftAbg" + " > ");
            strQry.Append(myLib.doGetDbDate(datEmpty));
            return strQry.ToString();
        }

    }
}
