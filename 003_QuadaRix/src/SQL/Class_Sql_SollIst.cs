/*
 * Builds SQL that lists orders with their customer names, the hours recorded up to a cut-off date,
 * and the order's AftSSt and AftStL values. get_Select_ohne_from produces the shared column list
 * in two modes: one takes every column from a given order table, the other takes number and
 * description from TOberAuftrag and uses the cut-off date as the date. get_Select_SollIst adds a
 * plain customer join for the first mode. get_Select_Create_Table adds a four-table join with date
 * filters for the second. getSqlSelectAndGroup merges two such selects, and the where_ and
 * order_by helpers return fragments for callers to append.
 */
using System;
using System.Text;
using gh_lib;

namespace QuadaRix.SQL {
    class Class_Sql_SollIst {
        /// <summary>
        /// Zero-based positions of the columns built by get_Select_ohne_from, from the order number
        /// at 0 to kJuengsteStdZtlDatum at 11; the hour-sum subquery is at 5 and the Diff
        /// placeholder at 7.
        /// </summary>
        public const short K_SOLLIST_AUFTR_NR = 0;
        public const short K_SOLLIST_KD_NNAME = 1;
        public const short K_SOLLIST_KD_VNAME = 2;
        public const short K_SOLLIST_AUFTR_DATUM = 3;
        public const short K_SOLLIST_BEZ = 4;
        public const short K_SOLLIST_STD_IST = 5;
        public const short K_SOLLIST_STD_SOLL = 6;
        public const short K_SOLLIST_STD_DIFF = 7;
        public const short K_SOLLIST_STD_LOHN = 8;
        public const short K_SOLLIST_BEMERKUNG = 9;
        public const short K_SOLLIST_KD_NR = 10;
        public const short K_SOLLIST_JUENGSTES_STD_DATUM = 11;
        public const short K_SOLLIST_OBER_AFT = 12;

        /// <summary>
        /// bOberAuft switches only the number, date, description and remark columns. The rest,
        /// including the hour sum, always come from strAftTabName, so both modes give the same
        /// column count and names and can be joined by UNION ALL.
        /// </summary>
        static string get_Select_ohne_from(bool bOberAuft, string strAftTabName, DateTime dtDatumBis) {
            ClassMyLib myLib = new ClassMyLib();
            string strFld_AuftNr, strFld_AuftDatum, strAuftBz, strAuftBmk;
            if (bOberAuft) {
                strFld_AuftNr = Class_Sql_OberAuftragDtl.kTAB_OBER_AUFTRAG_DTL + "." + Class_Sql_OberAuftrag.kOberAftNr + " AS " + Class_Sql_AuftragAllg.kAftNr;
                // In this mode the date column is the cut-off date itself, written as a quoted
                // string from ToShortDateString, so its format follows the current culture.
                strFld_AuftDatum = "'" + dtDatumBis.ToShortDateString() + "' AS " + Class_Sql_AuftragAllg.kAftDt;
                strAuftBz = Class_Sql_OberAuftrag.kTAB_OBER_AUFTRAG + "." + Class_Sql_OberAuftrag.kAftBz + " AS " + Class_Sql_AuftragAllg.kAftBz;
                // A single-blank literal stands in for the remark, because TOberAuftrag as created
                // in Class_Sql_OberAuftrag has no remark column.
                strAuftBmk = " ' ' AS " + Class_Sql_AuftragAllg.kAftBmk;
            }
            else {
                strFld_AuftNr = strAftTabName + "." + Class_Sql_AuftragAllg.kAftNr;
                strFld_AuftDatum = strAftTabName + "." + Class_Sql_AuftragAllg.kAftDt;
                strAuftBz = strAftTabName + "." + Class_Sql_AuftragAllg.kAftBz;
                strAuftBmk = strAftTabName + "." + Class_Sql_AuftragAllg.kAftBmk;
            }
            StringBuilder qry = new StringBuilder("SELECT ");
            qry.Append(strFld_AuftNr + ", ");
            qry.Append(Class_Sql_Kunde.kFLD_KndNNm + ", ");
            qry.Append(Class_Sql_Kunde.kFLD_KndVNm + ", ");
            qry.Append(strFld_AuftDatum + ", ");
            qry.Append(strAuftBz + ", ");
            // Correlated subquery, evaluated per result row. It matches on strAftTabName's order
            // number even in TOberAuftrag mode, so hours are counted per underlying order. An
            // order without matching hour rows gets NULL from sum(), not 0.
            qry.Append("(SELECT  sum(" + Class_Sql_StdZettel.kFLD_DZtStdB + ") "); //  summierte Std
            qry.Append(" FROM " + Class_Sql_StdZettel.kTAB_STD_ZETTEL);                           //  sum der Std, die zu dem Auftrag erfasst wurden
            qry.Append(" where " + Class_Sql_StdZettel.kFLD_DZtAftNr + " = " + strAftTabName + "." + Class_Sql_AuftragAllg.kAftNr);
            qry.Append(" and " + Class_Sql_StdZettel.kFLD_HZtDt + " <= " + myLib.doGetDbDate(dtDatumBis));
            qry.Append(") AS " + Class_Sql_StdZtl_Columns.kDZtStdB + ", ");
            qry.Append(strAftTabName + "." + Class_Sql_AuftragAllg.kAftSSt + ", ");
            qry.Append("0 AS Diff, ");  //  für Differenz, ist erst nach Abfrage verfügbar
            qry.Append(strAftTabName + "." + Class_Sql_AuftragAllg.kAftStL);
            qry.Append(", " + strAuftBmk);
            qry.Append(", " + Class_Sql_Kunde.kFLD_KndNr);
            qry.Append(", " + strAftTabName + "." + Class_Sql_AuftragAllg.kJuengsteStdZtlDatum);
            return qry.ToString();
        }  //  ende getSelect_ohne_from

        /// <summary>
        /// Adds no where clause; callers append one built from the get_SollIst_where_ helpers,
        /// which leave out the WHERE keyword.
        /// </summary>
        public static string get_Select_SollIst(string strAftTabName, DateTime dtDatumBis) {
            StringBuilder qry = new StringBuilder(get_Select_ohne_from(false, strAftTabName, dtDatumBis));
            qry.Append(" FROM " + Class_Sql_Kunde.kTAB_KUNDE);
            qry.Append(" INNER JOIN " + strAftTabName + " ON ");
            qry.Append(Class_Sql_Kunde.kFLD_KndNr + " = ");
            qry.Append(strAftTabName + "." + Class_Sql_AuftragAllg.kAftKndNr);
            return qry.ToString();
        }  //  ende get_Select_SollIst

        /// <summary>
        /// Any table name other than kTAB_AUFTRAG selects Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG
        /// for the join, while the column list is still built from strAftTabName.
        /// </summary>
        public static string get_Select_Create_Table(string strAftTabName, DateTime dtDatumBis) {
            StringBuilder qry = new StringBuilder(get_Select_ohne_from(true, strAftTabName, dtDatumBis));
            if (strAftTabName.Equals(Class_Sql_AuftragAllg.kTAB_AUFTRAG)) {
                qry.Append(getSqlJoin(Class_Sql_AuftragAllg.kTAB_AUFTRAG, dtDatumBis));
            }
            else {
                qry.Append(getSqlJoin(Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG, dtDatumBis));
            }
            return qry.ToString();
        }  //  ende get_Select_Create_Table

        /// <summary>
        /// Parentheses nest the joins two at a time: customer with order table, then TOberAuftrag
        /// on the customer number, then the detail table on both the order number and OberAftNr. An
        /// order therefore appears once for each detail row that links it to a TOberAuftrag entry
        /// of the same customer, and orders without such a row drop out.
        /// </summary>
        static string getSqlJoin(string strAftTabName, DateTime dtDatumBis) {
            StringBuilder qry = new StringBuilder(" FROM((" + Class_Sql_Kunde.kTAB_KUNDE);
            qry.Append(" INNER JOIN " + strAftTabName + " ON ");
            qry.Append(Class_Sql_Kunde.kFLD_KndNr + " = ");
            qry.Append(strAftTabName + "." + Class_Sql_AuftragAllg.kAftKndNr + ")");

            qry.Append(" INNER JOIN " + Class_Sql_OberAuftrag.kTAB_OBER_AUFTRAG+ " ON ");

            qry.Append(Class_Sql_Kunde.kFLD_KndNr);
            qry.Append(" = " + Class_Sql_OberAuftrag.kTAB_OBER_AUFTRAG + "." + Class_Sql_OberAuftrag.kAftKndNr);
            qry.Append(") INNER JOIN " + Class_Sql_OberAuftragDtl.kTAB_OBER_AUFTRAG_DTL + " ON (");
            qry.Append(strAftTabName + "." + Class_Sql_AuftragAllg.kAftNr);
            qry.Append(" = " + Class_Sql_OberAuftragDtl.kFLD_AftNr);
            qry.Append(")");
            qry.Append(" AND (" + Class_Sql_OberAuftrag.kFLD_OberAftNr + " = ");
            qry.Append(Class_Sql_OberAuftragDtl.kFLD_OberAftNr);
            qry.Append(")");
            // Keeps orders dated up to dtDatumBis that also meet
            // Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet for the same table and date.
            qry.Append(" where " + get_SollIst_where_auftDatum(strAftTabName, dtDatumBis));
            qry.Append(" AND ");
            qry.Append(Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strAftTabName, dtDatumBis));
            return qry.ToString();
        }

        /// <summary>
        /// UNION ALL keeps duplicate rows and needs equal column counts, which two outputs of
        /// get_Select_ohne_from have. ORDER BY uses the column named by
        /// Class_Sql_AuftragAllg.kAftNr, and the ref parameters are only read.
        /// </summary>
        public static string getSqlSelectAndGroup(ref string strQry1, ref string strQry2) {
            StringBuilder qry = new StringBuilder(strQry1);
            qry.Append(" UNION ALL ");
            qry.Append(strQry2);
            qry.Append(" ORDER BY " + Class_Sql_AuftragAllg.kAftNr);
            return qry.ToString();
        }

        /// <summary>
        /// Fragment without the WHERE keyword: the given customer's orders, leaving out the order
        /// number '0'.
        /// </summary>
        public static string get_SollIst_where_kdNr(string strAftTabName, long lKdNr) {
            StringBuilder qry = new StringBuilder(" ");
            qry.Append(strAftTabName + "." + Class_Sql_AuftragAllg.kAftKndNr);
            qry.Append(" = " + lKdNr + " AND ");
            qry.Append(strAftTabName + "." + Class_Sql_AuftragAllg.kAftNr + " <> '" + "0" + "'");
            return qry.ToString();
        }

        public static string get_SollIst_where_auftNr(string strAftTabName, string strAuftNr) {
            StringBuilder qry = new StringBuilder(" ");
            qry.Append(strAftTabName + "." + Class_Sql_AuftragAllg.kAftNr);
            // Quotes are doubled inline, e.g. 12'A becomes '12''A'; null gives the empty literal
            // ''.
            qry.Append(" = '" + (strAuftNr == null ? strAuftNr : strAuftNr.Replace("'", "''")) + "'");
            return qry.ToString();
        }

        public static string get_SollIst_where_produktiv(string strAftTabName) {
            // Unlike the other helpers this fragment has no leading space, so the caller must put
            // one before it.
            StringBuilder qry = new StringBuilder(strAftTabName + "." + Class_Sql_AuftragAllg.kAftNr);
            qry.Append(" <> '" + "0" + "'");
            return qry.ToString();
        }

        public static string get_SollIst_where_auftDatum(string strAftTabName, DateTime dtAuftDatum) {
            string strQryAuftDt = new ClassMyLib().doGetDbDate(dtAuftDatum);
            StringBuilder qry = new StringBuilder(" ");
            qry.Append(strAftTabName + "." + Class_Sql_AuftragAllg.kAftDt);
            qry.Append(" <= " + strQryAuftDt);
            return qry.ToString();
        }

        /// <summary>
        /// This overload sorts ascending explicitly; the two-column overload leaves direction to
        /// the database default, which is ascending. The column text is inserted as given.
        /// </summary>
        public static string get_SollIst_order_by(string strOrderBy) {
            StringBuilder qry = new StringBuilder(" ORDER BY ");
            qry.Append(strOrderBy + " ASC ");
            return qry.ToString();
        }

        public static string get_SollIst_order_by(string strOrderBy1, string strOrderBy2) {
            StringBuilder qry = new StringBuilder(" ORDER BY ");
            qry.Append(strOrderBy1 + ", " + strOrderBy2);
            return qry.ToString();
        }       
    }  //  ende class
}
