using System;

namespace QuadaRix.SQL
{

    /// <summary>
    /// Query parts for hours per cost center (Kst) and group. Callers combine the select, a where,
    /// get_group_by and get_order_by.
    /// </summary>
    class Class_Sql_Bericht_Arbeitsgang
    {
        /// <summary>
        /// Passed as bSumNetto: true sums DZtStd, false sums DZtStdB.
        /// </summary>
        public const bool kSUMME_NETTO      = true;
        public const bool kSUMME_BRUTTO     = false;
        // fuer die Spatten im Ausgabe und Sortierdialog:
        public const Int16 K_KST_BEZ        = 0;
        public const Int16 K_KST_GRP_BEZ    = 1;
        public const Int16 K_KST_BRUTTO_STD = 2;
        public const Int16 K_KST_NETTO_STD  = 3;
        public const Int16 K_KST_LETZTE     = 4;


        /// <summary>
        /// Holt KstBez von der Tabelle TKst
        /// Holt GrpBez von der Tabelle TGrp
        /// summiert DZtStdB von der Tabelle StdZtl
        /// summiert DZtStd von der Tabelle StdZtl
        /// </summary>
        /// <returns></returns>
        public static string get_Select_Arbeitsgang()
        {
            // The select mixes plain columns with SUM, so get_group_by has to be appended.
            var b = new System.Text.StringBuilder("SELECT ");
            b.Append("TKst.KstBez");
            b.Append(", " + "TGrp.GrpBez");
            b.Append(", SUM (" + "StdZtl.DZtStdB" + ")");
            b.Append(", SUM (" + "StdZtl.DZtStd" + ")");
            b.Append(" FROM " + "TGrp");
            // Access SQL needs the parentheses when more than two tables are joined.
            b.Append(" INNER JOIN (");
            b.Append("TKst");
            b.Append(" INNER JOIN ");
            b.Append("StdZtl");
            b.Append(" ON ");
            b.Append("TKst.KstNr");
            b.Append("=");
            b.Append("StdZtl.DZtKstNr");
            b.Append(") ON ");
            b.Append("TGrp.GrpNr");
            b.Append("=");
            b.Append("TKst.KstGrp");
            return b.ToString();
        }


        /// <summary>
        /// Wenn bSumNetto dann
        /// SUM (DZtStd)
        /// else
        /// SUM (DZtStdB)
        /// Von der Tabelle StdZtl
        /// 
        /// TKst INNER JOIN StdZtl ON TKst.KstNr = StdZtl.DZtKstNr
        /// </summary>
        /// <param name="bSumNetto"></param>
        public static string get_Select_Arbgang_Diagramm1(bool bSumNetto)
        {
            var b = new System.Text.StringBuilder("SELECT SUM (");
            if(bSumNetto)
            {
                b.Append("StdZtl.DZtStd" + ")");
            }
            else
            {
                b.Append("StdZtl.DZtStdB" + ")");
            }
            b.Append(" FROM " + "TKst");
            b.Append(" INNER JOIN " + "StdZtl");
            b.Append(" ON ");
            b.Append("TKst.KstNr");
            b.Append("=");
            b.Append("StdZtl.DZtKstNr");
            return b.ToString();
        }


        /// <summary>
        /// Summe Stunde wir unterschiedlich mit i f der Nachfolgenden Query
        /// get_Select_Arbgang_Diagramm2 zurückgegeben:
        /// Wenn bSumNetto dann
        /// SUM (DZtStd)
        /// else
        /// SUM (DZtStdB)
        /// 
        /// Und KstBez von TKst
        /// 
        /// Von der Tabelle StdZtl
        /// 
        /// TKst INNER JOIN StdZtl ON TKst.KstNr = StdZtl.DZtKstNr
        /// </summary>
        /// <param name="bSumNetto"></param>
        /// <returns></returns>
        public static string get_Select_Arbgang_Diagramm2(bool bSumNetto)
        {
            // KstBez next to SUM requires a GROUP BY on TKst.KstBez to be appended.
            var b = new System.Text.StringBuilder("SELECT SUM (");
            if (bSumNetto)
            {
                b.Append("StdZtl.DZtStd" + ")");
            }
            else
            {
                b.Append("StdZtl.DZtStdB" + ")");
            }
            b.Append(", " + "TKst.KstBez");
            b.Append(" FROM " + "TKst");
            b.Append(" INNER JOIN " + "StdZtl");
            b.Append(" ON ");
            b.Append("TKst.KstNr");
            b.Append("=");
            b.Append("StdZtl.DZtKstNr");
            return b.ToString();
        }


        /// <summary>
        /// A parenthesized condition without a where, inclusive at both ends.
        /// </summary>
        public static string get_where_Datum_von_bis(
            DateTime dtDatumVon,DateTime dtDatumBis)
        {
            var myLib = new gh_lib.ClassMyLib();
            var b = new System.Text.StringBuilder(" (");
            b.Append("StdZtl.HZtDt" + " >= ");
            b.Append(myLib.doGetDbDate(dtDatumVon));
            b.Append(" AND " + "StdZtl.HZtDt" + " <= " );
            b.Append(myLib.doGetDbDate(dtDatumBis));
            b.Append(") ");
            return b.ToString();
        }


        /// <summary>
        /// Sortiert auf GrpBez und KstBez
        /// </summary>
        /// <returns></returns>
        public static string get_group_by()
        {
            // Must list both non-aggregated columns of get_Select_Arbeitsgang.
            var b = new System.Text.StringBuilder(" GROUP BY ");
            b.Append("TGrp.GrpBez" + ", "); 
            b.Append("TKst.KstBez");
            return  b.ToString();
        }

        /// <summary>
        /// Sortiert auf GrpBez und KstBez
        /// </summary>
        /// <returns></returns>
        public static string get_order_by()
        {
            var b = new System.Text.StringBuilder(" ORDER BY ");
            b.Append("TGrp.GrpBez" + ", ");
            b.Append("TKst.KstBez");
            return b.ToString();
        }

    }
}
