using System;

namespace QuadaRix.SQL
{

    class Class_Sql_Bericht_Einzelnachweis
    {
        // fuer die Spatten im Ausgabe und Sortierdialog:
        public const Int16 K_ENW_DATUM              = 0;
        public const Int16 K_ENW_MA_NAME            = 1;
        public const Int16 K_ENW_KST_BEZ            = 2;
        public const Int16 K_ENW_NOTIZ              = 3;
        public const Int16 K_ENW_STD_BRUTTO         = 4;
        public const Int16 K_ENW_STD_NETTO          = 5;
        public const Int16 K_ENW_GRP_BEZ            = 6;
        public const Int16 K_ENW_LETZTE             = 7;


        /// <summary>
        /// Holt Datum als Stric (von der Tabelle StdZtl)
        /// Mitarbeiter Name Strind (von Tabell TMaNNm)
        /// AFTNr/Kostenstelle (von der TKst
        /// StdZtl.DZtStdB von der Tabelle StdZtl
        /// StdZtl.DZtStd von der Tabelle StdZtl
        /// </summary>
        /// <returns></returns>
        public static string get_Select_Einzelnachweis()
        {
             var b = new System.Text.StringBuilder("SELECT ");
            b.Append("StdZtl.HZtDt");
            b.Append(", " + "TMa.MaNNm" );
            // Joins surname and first name into one column, e.g. "Nachname, Vorname", under the
            // alias MaNNm.
            b.Append(" + " + "', '" + " + " + "TMa.MaVNm");
            b.Append(" AS " + "MaNNm");
            b.Append(", " + "TKst.KstBez");
            b.Append(", " + "StdZtl.DZtNtz");
            b.Append(", " + "StdZtl.DZtStdB");
            b.Append(", " + "StdZtl.DZtStd");
            b.Append(", " + "TGrp.GrpBez");
            b.Append(" FROM " + "TGrp");
            // All joins are inner joins, so an hour row appears only if its employee, cost center
            // and group all exist.
            b.Append(" INNER JOIN (" + "TMa");
            b.Append(" INNER JOIN (" + "TKst");
            b.Append(" INNER JOIN " + "StdZtl");
            b.Append(" ON " + "TKst.KstNr" + "=" + "StdZtl.DZtKstNr");
            b.Append(") ON " + "TMa.MaNr" + "=" + "StdZtl.HZtMaNr");
            b.Append(") ON " + "TGrp.GrpNr" + "=" + "TKst.KstGrp");
            return b.ToString();
        }


        /// <summary>
        /// StdZtl.HZtDt >= parameter.dtDatumVon and StdZtl.HZtDt <= parameter.dtDatumBis
        /// </summary>
        public static string get_where_Datum_von_bis(
            DateTime dtDatumVon, DateTime  dtDatumBis)
        {
            var myLib = new gh_lib.ClassMyLib();
            var b = new System.Text.StringBuilder(" (");
            b.Append("StdZtl.HZtDt" + " >= ");
            b.Append(myLib.doGetDbDate(dtDatumVon));
            b.Append(" AND " + "StdZtl.HZtDt" + " <= ");
            b.Append(myLib.doGetDbDate(dtDatumBis));
            b.Append(") ");
            return b.ToString();
        }


        /// <summary>
        /// Sortiert auf GrpBez und KstGrp
        /// </summary>
        /// <returns></returns>
        public static string get_order_by()
        {
            // The second key is the group number, so rows sharing a group name have no further
            // fixed order.
            var b = new System.Text.StringBuilder(" ORDER BY ");
            b.Append("TGrp.GrpBez" + ", "); 
            b.Append("TKst.KstGrp");
            return b.ToString();
        }
    }
}
