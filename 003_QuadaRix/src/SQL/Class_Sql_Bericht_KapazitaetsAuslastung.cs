using System;

namespace QuadaRix.SQL
{
    class Class_Sql_Bericht_KapazitaetsAuslastung
    {
        private const string kDZtStdB           = "StdZtl.DZtStdB";

        /// <summary>
        /// Column positions per result set. kSUMIST_* follows get_SQL_StundenOffeneAuftraege,
        /// kCOL_PRODSTD_* follows get_SQL_StundenSeitDatumVon, and kCOL_BESTAND_* follows
        /// get_SQL_Auftragsbestand.
        /// </summary>
        public const short kCOL_SOLLIST_AFTSST  = 0;
        public const short kCOL_SOLLIST_SUMME_STD = 1;
        public const short kCOL_SOLLIST_DIFF    = 2;
        public const short kCOL_SOLLIST_AUFTNR  = 3;

        public const short kSUMIST_COL_AFTNR    = 0;
        public const short kSUMIST_COL_AFTSST   = 1;
        public const short kSUMIST_COL_AFT_STDLOHN = 2;
        public const short kSUMIST_COL_STDZTL_IST = 3;

        public const short kCOL_PRODSTD_STDBRUTTO = 0;
        public const short kCOL_PRODSTD_KSTNR   = 0+1;

        public const short kCOL_BESTAND_ANZAHL  = 0;
        public const short kCOL_BESTAND_WERT    = 1;


        /// <summary>
        /// Gibt ztwischen Stunden, aus der Tabelle StdZtl,
        /// der Offenen Aufträge gruppiert auf die Auftrgsnummern.
        /// </summary>
        /// <param name="strAftTabName">der Tabellenname</param>
        /// <returns>Query string</returns>
        public static string get_SQL_StundenOffeneAuftraege(string strAftTabName)
        {

            var b = new System.Text.StringBuilder("SELECT ");
            b.Append("AftNr");
            b.Append(", " + "AftSSt");
            b.Append(", " + "AftStL");
            // Correlated subquery: the sum of DZtStd for each order. An order without hours gets
            // NULL here, not 0.
            b.Append(", (select sum(" + "StdZtl.DZtStd" + ") from " + "StdZtl");
            b.Append(" where "  + "StdZtl.DZtAftNr" + "=" + "AftNr");
            b.Append(" ) as "+ "ISTSTD" +" from " + strAftTabName);
            b.Append(Class_Sql_AuftragAllg.getSqlWhereAuftragNichtAbgerechnet(strAftTabName));
            b.Append(" group by " + "AftNr");
            b.Append(", " + "AftSSt");
            b.Append(", " + "AftStL");
            // Drops order number '0', which is compared as text.
            b.Append(" having " + "AftNr" + " <> '" + "0" + "'");
            return b.ToString();
        }



        /// <summary>
        /// Gibt die Brutto-Stunden mit der Kostenstelle, aus der Tabelle StdZtl,
        /// ab dem von Datum zurück.
        /// </summary>
        /// <param name="dtDatumVon">das von Datum</param>
        /// <returns>Query string</returns>
        public static string get_SQL_StundenSeitDatumVon(DateTime dtDatumVon)
        {
            var myLib = new gh_lib.ClassMyLib();
            var b = new System.Text.StringBuilder("SELECT ");
            b.Append(kDZtStdB);
            b.Append(", "+ "StdZtl.DZtKstNr");
            b.Append(" FROM " + "StdZtl");
            b.Append(" WHERE " + "StdZtl.HZtDt" + " >= " + myLib.doGetDbDate(dtDatumVon));
            return b.ToString();
        }


        /// <summary>
        /// Auftragsbestand kumulative Anzahl offenerAufträge mit kumulativem Wert
        /// von der Tabelle strAftTabName
        /// </summary>
        /// <param name="strAftTabName">der Tabellenname</param>
        /// <returns>Query</returns>
        public static string get_SQL_Auftragsbestand(string strAftTabName)
        {
            // Returns one row. On an empty table COUNT is 0 while SUM is NULL.
            var b = new System.Text.StringBuilder("SELECT ");
            b.Append("COUNT(*), "+" SUM(" + "AftSm" + ")");
            b.Append(" AS " + "AftSm");
            b.Append(" FROM " + strAftTabName);
            return b.ToString();
        }
    }
}
