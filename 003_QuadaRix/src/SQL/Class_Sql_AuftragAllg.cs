/*
 * Builds SQL text for the order table TAft and for the sub-order table named by
 * Class_Sql_UnterAuftrag: full and partial selects, insert, update, delete, count and alter
 * statements, plus filter fragments on settlement date, customer number and order number. Every
 * method only returns a string built by concatenation and runs nothing, so callers execute the
 * text or splice fragments into their own statements. Text values pass through sqlEsc and numbers
 * are appended unquoted. Dates go either through DateTime's default string form in quotes or
 * through ClassMyLib.doGetDbDate. Key-based methods take the table name from
 * Class_Sql_set_Table.myGetAuftTableName for the order number, the others take it from the caller.
 */
using gh_lib;
using System;
using System.Text;

namespace QuadaRix.SQL
{
    internal class Class_Sql_AuftragAllg
    {

        /// <summary>
        /// The kFLD_ constants below repeat this table name as literal text, so renaming the table
        /// means changing both places.
        /// </summary>
        public const string kTAB_AUFTRAG = "TAft";

        // Felder
        protected const string kLNG_AUFT_NR = " VARCHAR (50)";
        /// <summary>
        /// Bare column names, used unqualified in select lists, SET and WHERE clauses; the kFLD_
        /// forms qualify them with the table name for queries where the column would be ambiguous.
        /// </summary>
        public const string kAftNr = "AftNr";
        public const string kAftDt = "AftDt";
        public const string kAftKndNr = "AftKndNr";
        public const string kAftBz = "AftBz";
        public const string kAftSm = "AftSm";
        public const string kAftAbg = "AftAbg";
        public const string kAftBmk = "AftBmk";
        public const string kAftSSt = "AftSSt";
        public const string kAftPro = "AftPro";
        public const string kAftStL = "AftStL";
        public const string kAftAbgBericht = "AftAbgBericht";
        public const string kAenderungAm = "AenderungAm";
        public const string kHauptAftNr = "HauptAftNr";
        public const string kJuengsteStdZtlDatum = "JuengsteStdZtlDatum";
        //
        public const string kFLD_AftNr = "TAft" + "." + kAftNr;
        public const string kFLD_AftDt = "TAft" + "." + kAftDt;
        public const string kFLD_AftKndNr = "TAft" + "." + kAftKndNr;
        public const string kFLD_AftBz = "TAft" + "." + kAftBz;
        public const string kFLD_AftSm = "TAft" + "." + kAftSm;
        public const string kFLD_AftAbg = "TAft" + "." + kAftAbg;
        public const string kFLD_AftBmk = "TAft" + "." + kAftBmk;
        public const string kFLD_AftSSt = "TAft" + "." + kAftSSt;
        public const string kFLD_AftPro = "TAft" + "." + kAftPro;
        public const string kFLD_AftStL = "TAft" + "." + kAftStL;
        public const string kFLD_AftAbgBericht = "TAft" + "." + kAftAbgBericht;
        public const string kFLD_AenderungAm = "TAft" + "." + kAenderungAm;
        public const string kFLD_HauptAftNr = "TAft" + "." + kHauptAftNr;
        public const string kFLD_JuengsteStdZtlDatum = "TAft" + "." + kJuengsteStdZtlDatum;

        // db-Spalten-Index
        public const short KCOL_kAftNr = 0;
        /// <summary>
        /// Indices 0 to 12 follow the column order produced by getSqlQryFelder, e.g. index 4 is
        /// AftSm as the fifth selected column; JuengsteStdZtlDatum is not in that list and has no
        /// index.
        /// </summary>
        public const short KCOL_kAftDt = 1;
        public const short KCOL_kAftKndNr = 2;
        public const short KCOL_kAftBz = 3;
        public const short KCOL_kAftSm = 4;
        public const short KCOL_kAftAbg = 5;
        public const short KCOL_kAftBmk = 6;
        public const short KCOL_kAftSSt = 7;
        public const short KCOL_kAftPro = 8;
        public const short KCOL_kAftStL = 9;
        public const short KCOL_kAftAbgBericht = 10;
        public const short KCOL_kAenderungAm = 11;
        public const short KCOL_kHauptAftNr = 12;
        // Select-Spalten-Index
        public const short KCOL_kAftNr_Selektion = 0;
        //
        public enum e_QryTable : int
        {
            /// <summary>
            /// getSqlQry(e_QryTable) maps each member to its FROM part: only TAft, only the
            /// sub-order table, or both joined by UNION ALL.
            /// </summary>
            select_Aft,
            select_UnterAuft,
            select_AftUnion
        }
        //
        public struct s_satz
        {
            /// <summary>
            /// One order row in memory; getSqlInsert and getSqlUpdate read its texts through the
            /// properties below, so that null or empty values become a single space.
            /// </summary>
            public Class_Sql_AuftragAllg.s_key keyAft;
            public DateTime dtAftDt;
            public long lAftKndNr;
            string strAftBz;
            public decimal mAftSm;
            public DateTime dtAftAbg;
            string strAftBmk;
            public DateTime dtAftAbgBericht;
            public decimal mAftSSt;
            string strAftPro;
            string strAftStL;
            string strHauptAftNr;
            //
            public string StrAftBz
            {
                // Null or empty text comes back as one space, so the generated statements store '
                // ' rather than an empty string; the same holds for the next three properties.
                get { return string.IsNullOrEmpty(strAftBz) ? " " : strAftBz; }
                set { strAftBz = value; }
            }
            public string StrAftBmk
            {
                get { return string.IsNullOrEmpty(strAftBmk) ? " " : strAftBmk; }
                set { strAftBmk = value; }
            }
            public string StrAftPro
            {
                get { return string.IsNullOrEmpty(strAftPro) ? " " : strAftPro; }
                set { strAftPro = value; }
            }
            public string StrAftStL
            {
                get { return string.IsNullOrEmpty(strAftStL) ? " " : strAftStL; }
                set { strAftStL = value; }
            }
            public string StrHauptAftNr
            {
                // Unlike the other text properties this one passes null through; sqlEsc then
                // returns null, StringBuilder.Append adds nothing, and getSqlInsert writes ''.
                get { return strHauptAftNr; }
                set { strHauptAftNr = value; }
            }
        }
        //
        public struct s_key
        {
            /// <summary>
            /// Order number identifying a row; the key-based methods also pass it to
            /// myGetAuftTableName to choose the table.
            /// </summary>
            public string strAftNr;
        }

        #region SQL-Queries
        //
        // Text-Wert fuer SQL-Literal in Hochkommas maskieren
        private static string sqlEsc(string strWert)
        {
            // Doubles each single quote so the value can sit inside '...' literals, e.g. it's
            // becomes it''s; null stays null and is then appended as nothing.
            return strWert == null ? null : strWert.Replace("'", "''");
        }
        //
        public static string getSqlQry(e_QryTable eQryUnion)
        {
            // Every branch starts from the same thirteen-column select list, so in the union case
            // both halves have matching columns as UNION ALL requires.
            StringBuilder sb = new StringBuilder(getSqlQryFelder());

            sb.Append(" from ");
            switch (eQryUnion)
            {
                case e_QryTable.select_Aft:
                    sb.Append(kTAB_AUFTRAG);
                    break;
                case e_QryTable.select_UnterAuft:
                    sb.Append(Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG);
                    break;
                case e_QryTable.select_AftUnion:
                    sb.Append(kTAB_AUFTRAG);
                    // UNION ALL keeps duplicates, so an order number present in both tables
                    // appears twice in the result.
                    sb.Append(" UNION ALL ").Append(getSqlQryFelder());
                    sb.Append(" from ").Append(Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG);
                    break;
                default:
                    // Reached only when an integer outside the three members is cast to
                    // e_QryTable.
                    throw (new Exception("getSqlQry() Unerwarteter Fehler"));
            }
            return sb.ToString();
        }
        //
        public static string getSqlQry_AlleAuft()
        {
            // Selects only the order number of every TAft row with no filter; the 4 is just the
            // builder's initial capacity.
            StringBuilder sb = new StringBuilder("select ", 4);
            sb.Append(kAftNr);
            sb.Append(" from ").Append(Class_Sql_AuftragAllg.kTAB_AUFTRAG);
            // Selektion (Where) nicht realisiert
            return sb.ToString();
        }
        //
        public static string getSqlQry(s_key keyAft)
        {
            // Produces the same text as getSqlQry(string); the caller appends any WHERE, for
            // example from getSqlWhere.
            string strAftTabName = Class_Sql_set_Table.myGetAuftTableName(keyAft.strAftNr);
            StringBuilder sb = new StringBuilder(getSqlQryFelder(), 3);
            sb.Append(" from ").Append(strAftTabName);
            return sb.ToString();
        }
        //
        public static string getSqlQry(string strAftNr)
        {
            string strAftTabName = Class_Sql_set_Table.myGetAuftTableName(strAftNr);
            StringBuilder sb = new StringBuilder(getSqlQryFelder(), 3);
            sb.Append(" from ").Append(strAftTabName);
            return sb.ToString();
        }
        //
        private static string getSqlQryFelder()
        {
            // This column order defines the KCOL_ indices: a reader fetching column 5 gets AftAbg.
            // Inserting or reordering a column shifts every later index.
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(kAftNr);
            sb.Append(", ").Append(kAftDt);
            sb.Append(", ").Append(kAftKndNr);
            sb.Append(", ").Append(kAftBz);
            sb.Append(", ").Append(kAftSm);
            sb.Append(", ").Append(kAftAbg);
            sb.Append(", ").Append(kAftBmk);
            sb.Append(", ").Append(kAftSSt);
            sb.Append(", ").Append(kAftPro);
            sb.Append(", ").Append(kAftStL);
            sb.Append(", ").Append(kAftAbgBericht);
            sb.Append(", ").Append(kAenderungAm);
            sb.Append(", ").Append(kHauptAftNr);
            return sb.ToString();
        }
        //
        public static string getSqlQry_DataGrid_OberAftDtl_NEU(Class_Sql_Kunde.s_key kndKey, bool bSelectUnselected)
        {
            // Lists AftNr, AftBz, AftDt and AftAbg of the customer's rows in both tables; the
            // customer number is a long and goes in unquoted, e.g. 4711 gives AftKndNr = 4711.
            StringBuilder sbSql = new StringBuilder(getSqlQry_fuer_Selektion());
            sbSql.Append(" from ").Append(Class_Sql_AuftragAllg.kTAB_AUFTRAG);
            //
            sbSql.Append(" WHERE ").Append(Class_Sql_AuftragAllg.kAftKndNr).Append(" = ").Append(kndKey.lKndNr);
            //
            sbSql.Append(" UNION ALL ");
            //
            sbSql.Append(getSqlQry_fuer_Selektion());
            sbSql.Append(" from ").Append(Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG);
            //
            sbSql.Append(" WHERE ").Append(Class_Sql_AuftragAllg.kAftKndNr).Append(" = ").Append(kndKey.lKndNr);
            //
            return sbSql.ToString();
        }
        //
        /// <summary>
        /// Ermittelt die Aufträge des Kunden für die Ober-Auftrags-Detail-Tabelle.
        /// </summary>
        /// <param name="bSelectUnselected">Aufträge des Kunden die NICHT hinzugefügt wurden?</param>
        public static string getSqlQry_DataGrid_OberAftDtl(Class_Sql_Kunde.s_key kndKey, bool bSelectUnselected, string strOberAuftragNr )
        {
            // Two halves joined by UNION ALL, each filtered by a correlated EXISTS subquery on the
            // detail table for the given parent order number and by the customer number.
            StringBuilder sbSql = new StringBuilder( getSqlQry_fuer_Selektion() );
            sbSql.Append(" from ").Append( Class_Sql_AuftragAllg.kTAB_AUFTRAG );
            sbSql.Append(" where ");
            // With bSelectUnselected true the text reads where not exists and returns the
            // customer's orders not yet linked to strOberAuftragNr; with false it returns those
            // already linked.
            if (bSelectUnselected)
            {
                sbSql.Append("not");
            }
            sbSql.Append(" exists (SELECT 1 FROM " + Class_Sql_OberAuftragDtl.kTAB_OBER_AUFTRAG_DTL);
            // The parent order number is escaped and quoted as a text literal.
            sbSql.Append(" WHERE " + "OberAftNr" + " = '" + sqlEsc(strOberAuftragNr) + "'" );
            // Ties the subquery to the outer row through kFLD_AftNr, that is TAft.AftNr.
            sbSql.Append(" AND " + Class_Sql_OberAuftragDtl.kTAB_OBER_AUFTRAG_DTL + "." + Class_Sql_AuftragAllg.kAftNr + " = " + Class_Sql_AuftragAllg.kFLD_AftNr + ")");
            //
            sbSql.Append(" AND " +  Class_Sql_AuftragAllg.kFLD_AftKndNr + " = " + kndKey.lKndNr);

            // UNIONaller ist erforderlich, da in den Unter-Aufträgen ebenfalls Pauschale-Sätze
            // zugeordnet sein können.

            sbSql.Append(" UNION ALL ");
            sbSql.Append(getSqlQry_fuer_Selektion());
            sbSql.Append(" from ").Append(Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG);
            sbSql.Append(" where ");
            if (bSelectUnselected)
            {
                sbSql.Append("not");
            }
            sbSql.Append(" exists (SELECT 1 FROM " + Class_Sql_OberAuftragDtl.kTAB_OBER_AUFTRAG_DTL);
            sbSql.Append(" WHERE " + "OberAftNr" + " = '" + sqlEsc(strOberAuftragNr) + "'" );
            // Same correlation for the sub-order half, qualified by the sub-order table name
            // because kFLD_AftNr would refer to TAft.
            sbSql.Append(" AND " + Class_Sql_OberAuftragDtl.kTAB_OBER_AUFTRAG_DTL + "." + Class_Sql_AuftragAllg.kAftNr + " = " + Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG + "." + Class_Sql_AuftragAllg.kAftNr + ")");
            //
            sbSql.Append(" AND " + Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG + "." + Class_Sql_AuftragAllg.kAftKndNr + " = " + kndKey.lKndNr);

            return sbSql.ToString();
        }
        //
        private static string getSqlQry_fuer_Selektion()
        {
            // Shared four-column list, so both halves of the detail-table queries line up under
            // UNION ALL.
            StringBuilder sb = new StringBuilder("select ");

            sb.Append(kAftNr);
            sb.Append(", ").Append(kAftBz);
            sb.Append(", ").Append(kAftDt);
            sb.Append(", ").Append(kAftAbg);

            return sb.ToString();
        }
        //
        public static string getSqlQry_Key(string strTabName)
        {
            // Joins the customer table to the given order table on customer number and returns
            // order number, the customer column kKndNNm and the description, in that order;
            // strTabName lets the same text serve either order table.
            StringBuilder sb = new StringBuilder("select ");

            sb.Append(strTabName).Append(".").Append(kAftNr);
            sb.Append(", ").Append(Class_Sql_Kunde.kTAB_KUNDE + "." + Class_Sql_Kunde.kKndNNm);
            sb.Append(", ").Append(strTabName).Append(".").Append(kAftBz);
            sb.Append(" from ").Append(Class_Sql_Kunde.kTAB_KUNDE);
            sb.Append(" INNER JOIN " + strTabName);
            sb.Append(" ON " + Class_Sql_Kunde.kTAB_KUNDE + "." + Class_Sql_Kunde.kKndNr + " = " + strTabName + "." + kAftKndNr);
            return sb.ToString();
        }
        //
        public static string getSqlQry_DatumAbg(s_key key)
        {
            // Reads only AftAbg from the table chosen by the key; no WHERE is added, so the caller
            // must append one, e.g. from getSqlWhere, to target a single order.
            string strAftTabName = Class_Sql_set_Table.myGetAuftTableName(key.strAftNr);
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(kAftAbg);
            sb.Append(" from ").Append(strAftTabName);
            return sb.ToString();
        }
        //
        public static string getSqlInsert(ref s_satz satz, string strTabName)
        {
            // The format has no group separator, so replacing the comma only swaps a decimal
            // comma: 1234.5 becomes 1234,50 under a comma culture and then 1234.50; under a dot
            // culture it is already 1234.50.
            string strAftSm = satz.mAftSm.ToString("####0.00").Replace(",", ".");
            string strAftSSt = satz.mAftSSt.ToString("####0.00").Replace(",", ".");
            Boolean bDatLeer = true;     // Datum für "Aktuell" muss leer sein

            // bDatLeer stays true when AftAbg equals the empty date; then both AftAbg and
            // AftAbgBericht are left out, so the database fills them with their default or NULL.
            // AftAbgBericht is dropped on AftAbg's test even if it holds its own value.
            if (satz.dtAftAbg.Equals(ClassTool.doGetEmptyDate()) == false)
            {
                bDatLeer = false;
            }

            StringBuilder sb = new StringBuilder("INSERT INTO ");
            sb.Append(strTabName).Append(" (").Append(kAftNr).Append(", ");
            sb.Append(kAftDt).Append(", ");
            sb.Append(kAftKndNr).Append(", ");
            sb.Append(kAftBz).Append(", ");
            sb.Append(kAftSm).Append(", ");
            // Each optional column here has a matching optional value further down under the same
            // flag; both sequences must keep the same order, or values land in the wrong columns.
            if (!bDatLeer)
            {
                sb.Append(kAftAbg).Append(", ");
            }
            sb.Append(kAftBmk).Append(", ");
            sb.Append(kAftSSt).Append(", ");
            sb.Append(kAftPro).Append(", ");
            sb.Append(kAftStL).Append(", ");
            if (!bDatLeer)
            {
                sb.Append(kAftAbgBericht).Append(", ");
            }
            sb.Append(kAenderungAm).Append(", ");
            sb.Append(kHauptAftNr).Append(") VALUES (");
            sb.Append("'").Append(sqlEsc(satz.keyAft.strAftNr)).Append("', ");
            // Dates are written in quotes with DateTime's default ToString in the current culture,
            // so the database has to accept that form.
            sb.Append("'").Append(satz.dtAftDt).Append("', ");
            sb.Append(satz.lAftKndNr).Append(", ");
            sb.Append("'").Append(sqlEsc(satz.StrAftBz)).Append("', ");
            sb.Append(strAftSm).Append(", ");
            if (!bDatLeer)
            {
                sb.Append("'").Append(satz.dtAftAbg).Append("', ");
            }
            sb.Append("'").Append(sqlEsc(satz.StrAftBmk)).Append("', ");
            sb.Append(strAftSSt).Append(", ");
            sb.Append("'").Append(sqlEsc(satz.StrAftPro)).Append("', ");
            sb.Append("'").Append(sqlEsc(satz.StrAftStL)).Append("', ");
            if (!bDatLeer)
            {
                sb.Append("'").Append(satz.dtAftAbgBericht).Append("', ");
            }
            // AenderungAm is set by the database's Now() when the statement runs, not by the
            // client clock.
            sb.Append("Now(), ");
            sb.Append("'").Append(sqlEsc(satz.StrHauptAftNr)).Append("')");
            return sb.ToString();
        }
        //
        public static string getSqlUpdate(ref s_satz satz)
        {
            // Unlike getSqlInsert, the update always writes AftAbg and AftAbgBericht, the empty
            // date included; HauptAftNr and JuengsteStdZtlDatum are left unchanged.
            string strAftTabName = Class_Sql_set_Table.myGetAuftTableName(satz.keyAft.strAftNr);
            string strAftSm = satz.mAftSm.ToString("####0.00").Replace(",", ".");
            string strAftSSt = satz.mAftSSt.ToString("####0.00").Replace(",", ".");
            StringBuilder sb = new StringBuilder("UPDATE ");
            sb.Append(strAftTabName).Append(" SET ").Append(kAftDt).Append(" = '").Append(satz.dtAftDt).Append("'");
            sb.Append(", ").Append(kAftKndNr).Append(" = ").Append(satz.lAftKndNr);
            sb.Append(", ").Append(kAftBz).Append(" = '").Append(sqlEsc(satz.StrAftBz)).Append("'");
            sb.Append(", ").Append(kAftSm).Append(" = ").Append(strAftSm);
            sb.Append(", ").Append(kAftAbg).Append(" = '").Append(satz.dtAftAbg).Append("'");
            sb.Append(", ").Append(kAftBmk).Append(" = '").Append(sqlEsc(satz.StrAftBmk)).Append("'");
            sb.Append(", ").Append(kAftSSt).Append(" = ").Append(strAftSSt);
            sb.Append(", ").Append(kAftPro).Append(" = '").Append(sqlEsc(satz.StrAftPro)).Append("'");
            sb.Append(", ").Append(kAftStL).Append(" = '").Append(sqlEsc(satz.StrAftStL)).Append("'");
            sb.Append(", ").Append(kAftAbgBericht).Append(" = '").Append(satz.dtAftAbgBericht).Append("'");
            sb.Append(", ").Append(kAenderungAm).Append(" = Now()");
            // Only the row whose AftNr matches is changed; the key itself is not in the SET list.
            sb.Append(" WHERE ").Append(kAftNr).Append(" = '").Append(sqlEsc(satz.keyAft.strAftNr)).Append("'");
            return sb.ToString();
        }


        public static string getSqlUpdate_JuengsteStdZtlDatum(string strAftNr, string strDatumJuengste)
        {
            // strDatumJuengste is appended without quotes or escaping, so the caller must pass a
            // complete SQL date literal or expression.
            StringBuilder sb = new StringBuilder("UPDATE ",12);
            sb.Append(Class_Sql_set_Table.myGetAuftTableName(strAftNr));
            sb.Append(" SET ").Append(Class_Sql_AuftragAllg.kJuengsteStdZtlDatum).Append(" = ").Append(strDatumJuengste);
            sb.Append(" WHERE ").Append(kAftNr).Append(" = '").Append(sqlEsc(strAftNr)).Append("'");
            return sb.ToString();
        }
        //
        public static string getSqlDelete(string strAftNr)
        {
            // Deletes by order number from the table chosen for that number; when no row matches,
            // the statement affects nothing.
            string strAftTabName = Class_Sql_set_Table.myGetAuftTableName(strAftNr);
            StringBuilder sb = new StringBuilder("DELETE FROM ");
            sb.Append(strAftTabName).Append(" WHERE ");
            sb.Append(Class_Sql_AuftragAllg.kAftNr).Append(" = '").Append(sqlEsc(strAftNr)).Append("'");
            return sb.ToString();
        }
        //
        public static string getQryCount(string strTabName)
        {
            // Counts every row of the given table with no filter.
            return ("select count(*) from " + strTabName);
        }
        //
        public static string getQryCount(s_key key)
        {
            string strAftTabName = Class_Sql_set_Table.myGetAuftTableName(key.strAftNr);
            return ("select count(*) from " + strAftTabName);
        }
        //
        public static string getQryCount_AftInOberAft_NichtAbgerechnet(string strTabName, string strOberAftNr)
        {
            // Joins the detail table with the given order table on AftNr, so only orders linked to
            // some parent are counted.
            StringBuilder sb = new StringBuilder("select count(*) from  ");
            sb.Append(Class_Sql_OberAuftragDtl.kTAB_OBER_AUFTRAG_DTL);
            sb.Append("  INNER JOIN " + strTabName + " ON ");
            sb.Append(Class_Sql_OberAuftragDtl.kTAB_OBER_AUFTRAG_DTL + "." + kAftNr + " = " + strTabName + "." + kAftNr);

            // This fragment supplies the WHERE keyword and keeps rows whose AftAbg is NULL or the
            // empty date.
            sb.Append(getSqlWhereAuftragNichtAbgerechnet(strTabName));

            // AND is right here because the fragment above already opened the WHERE clause.
            sb.Append(" AND " + Class_Sql_OberAuftragDtl.kOberAftNr + " = '");
            sb.Append(sqlEsc(strOberAftNr)).Append("'");
            return sb.ToString();
        }
        //
        public static string getSqlWhere(s_key ky)
        {
            // Begins with a space and WHERE, so it can be appended directly after a FROM clause.
            StringBuilder sb = new StringBuilder(" where ");
            sb.Append(kAftNr).Append(" = '").Append(sqlEsc(ky.strAftNr)).Append("'");
            return sb.ToString();
        }
        //
        public static string getSqlWhereHauptAuft(string strAftTabName, string strAftNr)
        {
            StringBuilder sb = new StringBuilder(" where ");
            // Matches rows whose HauptAftNr equals strAftNr, qualified by the given table name.
            sb.Append(strAftTabName).Append(".").Append(kHauptAftNr).Append(" = '").Append(sqlEsc(strAftNr)).Append("'");
            return sb.ToString();
        }
        //
        public static string getSqlWhereAuftragsDatum(string strAftTabName, DateTime dtDatumVon, DateTime dtDatumBis)
        {
            ClassMyLib MyLib = new ClassMyLib();
            StringBuilder sb = new StringBuilder(" (");
            // Both bounds are inclusive, so a from date equal to the to date selects that single
            // day; the dates come from doGetDbDate and are appended unquoted.
            sb.Append(strAftTabName).Append(".").Append(kAftDt).Append(" >= ").Append(MyLib.doGetDbDate(dtDatumVon)).Append(" AND ");
            sb.Append(strAftTabName).Append(".").Append(kAftDt).Append(" <= ").Append(MyLib.doGetDbDate(dtDatumBis)).Append(")");
            return sb.ToString();
        }
        //
        public static string getSqlWhereKdNr(string strAftTabName, string strKdNr)
        {
            // long.Parse throws FormatException on non-numeric or empty text, OverflowException
            // when the value is out of range, and ArgumentNullException for null, before any SQL
            // is built; the number goes in unquoted.
            return (new StringBuilder(strAftTabName).Append(".").Append(kAftKndNr).Append("=").Append(long.Parse(strKdNr))).ToString();
        }
        //
        public static string getSqlWhereAuftragNichtAbgerechnet(string strAftTabName)
        {
            // An open order has AftAbg NULL or equal to the empty date; both forms must be tested,
            // because getSqlUpdate stores the empty date while getSqlInsert may leave the column
            // out.
            DateTime EmptyDate = ClassTool.doGetEmptyDate();
            ClassMyLib MyLib = new ClassMyLib();
            //
            StringBuilder sb = new StringBuilder(" where (");
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" is null or ");
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" = ").Append(MyLib.doGetDbDate(EmptyDate)).Append(")");
            return sb.ToString();
        }
        //
        public static string getSqlAuftragNichtAbgerechnet(string strAftTabName, DateTime dtDatumBis)
        {
            DateTime EmptyDate = ClassTool.doGetEmptyDate();
            ClassMyLib MyLib = new ClassMyLib();
            //
            StringBuilder sb = new StringBuilder(" (");
            // Adds a third case: an order settled after dtDatumBis still counts as open at that
            // cutoff, e.g. one settled a day later appears in a list for the cutoff day.
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" is null or ");
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" > ").Append(MyLib.doGetDbDate(dtDatumBis)).Append(" or ");
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" = ").Append(MyLib.doGetDbDate(EmptyDate)).Append(")");
            //
            return sb.ToString();
        }
        //
        public static string getSqlAuftragNichtAbgerechnetMySql( DateTime dtAbfrageDatumAbgerechnet   )
        {
            // This variant uses the fixed date built here instead of ClassTool.doGetEmptyDate and
            // tests <=, so any settlement date up to that day counts as empty.
            DateTime EmptyDate =  new DateTime( 2000, 1, 1 );   // 2000.01.01 immer leer
            ClassMyLib MyLib = new ClassMyLib();
            //
            StringBuilder sb = new StringBuilder( kAftAbg ).Append(" is null or ");
            sb.Append( kAftAbg ).Append(" <= ").Append(MyLib.doGetDbDate(EmptyDate)).Append(" or ");
            sb.Append( kAftAbg ).Append(" > ").Append(MyLib.doGetDbDate(dtAbfrageDatumAbgerechnet)); 
            //
            return sb.ToString();
        }
        //
        public static string getSqlAuftragAbgerechnetVonBis(string strAftTabName, DateTime dtDatumVon, DateTime dtDatumBis)
        {            
            ClassMyLib MyLib = new ClassMyLib();
            StringBuilder sb = new StringBuilder(" (", 10);
            // Inclusive range on the settlement date; rows with NULL AftAbg never match, because a
            // comparison with NULL is not true.
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" >= ").Append(MyLib.doGetDbDate(dtDatumVon)).Append(" AND ");
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" <= ").Append(MyLib.doGetDbDate(dtDatumBis)).Append(")");
            return sb.ToString();
        }
        //
        public static string getSqlAuftragNichtAbgerechnet(string strAftTabName)
        {
            DateTime EmptyDate = ClassTool.doGetEmptyDate();
            ClassMyLib MyLib = new ClassMyLib();
            //
            StringBuilder sb = new StringBuilder(" (",10);
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" is null or ");
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" = ").Append(MyLib.doGetDbDate(EmptyDate)).Append(")");
            return sb.ToString();
        }
        //
        public static string getSqlAuftragAbgerechnet(string strAftTabName)
        {
            DateTime EmptyDate = ClassTool.doGetEmptyDate();
            ClassMyLib MyLib = new ClassMyLib();
            //
            StringBuilder sb = new StringBuilder(" (",10);
            // The complement of getSqlAuftragNichtAbgerechnet(string): not NULL and not the empty
            // date.
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" is not null and not ");
            sb.Append(strAftTabName).Append(".").Append(kAftAbg).Append(" = ").Append(MyLib.doGetDbDate(EmptyDate)).Append(")");
            return sb.ToString();
        }
        //
        public static string getSqlNichtAbgerechnetVorMonate(string strTabName, DateTime dtSeitMonate)
        {
            // Same three cases as the cutoff variant of getSqlAuftragNichtAbgerechnet: NULL, the
            // empty date, or settled after dtSeitMonate.
            DateTime EmptyDate = ClassTool.doGetEmptyDate();
            ClassMyLib MyLib = new ClassMyLib();
            StringBuilder sb = new StringBuilder(" (");
            sb.Append(strTabName).Append(".").Append(kAftAbg).Append(" is null or ");
            sb.Append(strTabName).Append(".").Append(kAftAbg).Append(" = ").Append(MyLib.doGetDbDate(EmptyDate)).Append(" or ");
            sb.Append(strTabName).Append(".").Append(kAftAbg).Append(" > ").Append(MyLib.doGetDbDate(dtSeitMonate)).Append(")");
            return sb.ToString();
        }
        //
        public static string getSqlWhereUnproduktiv(string strTabName)
        {
            StringBuilder sb = new StringBuilder(" where ");
            // Matches only rows whose AftNr is the text '0'; getSqlWhereProduktiv gives the
            // negation without the WHERE keyword.
            sb.Append(strTabName).Append(".").Append(kAftNr).Append(" = '").Append("0").Append("'");
            return sb.ToString();
        }
        //
        public static string getSqlWhereProduktiv(string strAftTabName)
        {
            StringBuilder sb = new StringBuilder(strAftTabName).Append(".");
            sb.Append(kAftNr).Append(" <> '");
            sb.Append("0").Append("'");
            return sb.ToString();
        }
        //
        public static string getSqlWhereKdNr(Class_Sql_Kunde.s_key kndKey)
        {
            // AftKndNr is unqualified, so this is usable only where that column name is
            // unambiguous in the FROM list.
            StringBuilder sb = new StringBuilder( kAftKndNr ).Append(" = ");
            sb.Append(kndKey.lKndNr);            
            return sb.ToString();
        }

        // Alter Table add col m/d
        public static string getSqlAlterAddCol_JuengestesDatumStdZtl(string strAftTabName)
        {
            // Adds JuengsteStdZtlDatum as a datetime column; running it on a table that already
            // has the column makes the database reject the statement.
            return new StringBuilder("ALTER TABLE ").Append(strAftTabName).Append(" ADD COLUMN ").Append(kJuengsteStdZtlDatum).Append(" datetime").ToString();
        }
        #endregion
    }   // class Class_Sql_AuftragAllg
}       // namespace QuadaRix.SQL
