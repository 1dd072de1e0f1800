using System;

namespace QuadaRix.SQL
{

    class Class_Sql_Bericht_Leistung
    {
        // fuer die Spatten im Ausgabe und Sortierdialog:
        public const Int16 K_TAG                    = 0;
        public const Int16 K_BRUTTO_STD             = 1;
        public const Int16 K_KST_NR                 = 2;
        public const Int16 K_AFT_NR                 = 3;
        public const Int16 K_SOLL_STD               = 4;
        public const Int16 K_STD_LOHN               = 5;
        public const Int16 K_DATUM_AUFT             = 6;
        public const Int16 K_DATUM_ABG_FUER_BERICHT = 7;
        public const Int16 K_LETZTE                 = 7;


        /// <summary>
        /// Holt Datum als Stric (von der Tabelle StdZtl)
        /// summiert Stunden (von Tabell StdZtl)
        /// summiert die Stundenze.
        /// AFTNr/Kostenstelle (von der TKst
        /// StdZtl.DZtStdB von der Tabelle StdZtl
        /// </summary>
        /// <returns></returns>
        public static string get_Select_Leistungsberechnung(string strAftTabName)
        {
            var b = new System.Text.StringBuilder("SELECT ");
            b.Append("StdZtl.HZtDt");
            // Sums the gross hours DZtStdB, but under the alias DZtStd.
            b.Append(", SUM(" + "StdZtl.DZtStdB" + ")");
            b.Append(" AS " + "DZtStd");
            b.Append(", " + "TKst.KstNr");

            // strAftTabName is the order table and is written into the SQL as given.
            b.Append(", " + strAftTabName + "." + "AftNr");
            b.Append(", " + strAftTabName + "." + "AftSSt");
            b.Append(", " + strAftTabName + "." + "AftStL");
            b.Append(", " + strAftTabName + "." + "AftDt");
            b.Append(", " + strAftTabName + "." + "AftAbgBericht");

            b.Append(" FROM " + "TKst");
            b.Append(" INNER JOIN (" + strAftTabName);
            b.Append(" INNER JOIN " + "StdZtl");
            b.Append(" ON " + strAftTabName + "." + "AftNr" + "=" + "StdZtl.DZtAftNr");
            b.Append(") ON " + "TKst.KstNr" + "=" + "StdZtl.DZtKstNr");
            return b.ToString();
        }


        /// <summary>
        /// StdZtl.HZtDt > parameter.DatumVon and StdZtl.HZtDt < parameter.DatumBis
        /// indirekt werden ungleich verglichen, das liegt an der grossen Menge 
        /// der Produktivstunden (Kst Nr < 30), sp wird bei Bedarf deutlich weniger Daten 
        /// in der Tabelle StdZtl geholt.
        /// Früher wurde gleich verglichen, vie ein vergl. eine Minute ist schon ein zu enger Zeitbereich?
        /// </summary>
        public static string getSqlWhereVonBisProduktiv(DateTime dtDatumVon, DateTime dtDatumBis)
        {
            var myLib = new gh_lib.ClassMyLib();
            var strWhere = new System.Text.StringBuilder("StdZtl.HZtDt");
            // Each bound is widened by one day and compared strictly. For the 1st to the 31st of a
            // month, this means after the last day of the previous month and before the 1st of the
            // next month.
            strWhere.Append(" > " + myLib.doGetDbDate(dtDatumVon.AddDays(-1))); 
            strWhere.Append(" AND " + "StdZtl.HZtDt" + " < " + myLib.doGetDbDate(dtDatumBis.AddDays(1)));
            // Keeps only cost centers 30 and above. There is no where keyword and no leading
            // space.
            strWhere.Append(" AND " + "StdZtl.DZtKstNr" + " > " + 29L);
            return strWhere.ToString();
        }
    }
}
