/*
 * Builds SQL statement text for orders, sub-orders, a web licence table, groups and cost centers,
 * and returns it as plain strings for callers to run. Each class holds its table and column names
 * as constants and offers static builders for select, insert, update, delete, count and schema
 * changes. Where-clause and order-by fragments begin with a space, so they can be appended
 * directly to a base query. Text values go through Class_Sql_Text.escape before being wrapped in
 * single quotes, while numbers are appended bare. The order classes inherit column names and
 * shared builders from Class_Sql_AuftragAllg, and the schema helpers have to run in order: create
 * or add a table or column first, then fill or index it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Data.SqlClient;

using gh_lib;
using melnotia;

namespace QuadaRix.SQL
{
    static class Class_Sql_Text
    {
        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s. A null input returns null, and StringBuilder.Append then adds nothing, so
        /// callers emit '' for a null value.
        /// </summary>
        public static string escape(string strValue)
        {
            if (strValue == null) return null;
            return strValue.Replace("'", "''");
        }
    }
    /// <summary>
    /// Statement builders for the sub-order table. The table gets its columns by copying the
    /// structure of the main order table. Unqualified column names such as kAftNr and kHauptAftNr
    /// come from the base class.
    /// </summary>
    class Class_Sql_UnterAuftrag : Class_Sql_AuftragAllg
    {
        /// <summary>
        /// Every kFLD_ constant below is qualified with this table name, e.g. TUnterAft.AftNr, so
        /// it stays unambiguous in joins.
        /// </summary>
        public const string kTAB_UNTER_AUFTRAG = "TUnterAft";

        public const string kFLD_AftNr = kTAB_UNTER_AUFTRAG + ".AftNr";
        public const string kFLD_AftDt = kTAB_UNTER_AUFTRAG + ".AftDt";
        public const string kFLD_AftKndNr = kTAB_UNTER_AUFTRAG + ".AftKndNr";
        public const string kFLD_AftBz = kTAB_UNTER_AUFTRAG + ".AftBz";
        public const string kFLD_AftSm = kTAB_UNTER_AUFTRAG + ".AftSm";
        public const string kFLD_AftAbg = kTAB_UNTER_AUFTRAG + ".AftAbg";
        public const string kFLD_AftBmk = kTAB_UNTER_AUFTRAG + ".AftBmk";
        public const string kFLD_AftSSt = kTAB_UNTER_AUFTRAG + ".AftSSt";
        public const string kFLD_AftPro = kTAB_UNTER_AUFTRAG + ".AftPro";
        public const string kFLD_AftStL = "TAft.AftStL";
        public const string kFLD_AftAbgBericht = kTAB_UNTER_AUFTRAG + ".AftAbgBericht";
        public const string kFLD_AenderungAm = kTAB_UNTER_AUFTRAG + ".AenderungAm";
        public const string kFLD_HauptAftNr = kTAB_UNTER_AUFTRAG + ".HauptAftNr";

        private Class_Sql_UnterAuftrag() : base() { }

        /// <summary>
        /// Hides the base getSqlQry and asks the shared builder for the select_UnterAuft variant of
        /// the select.
        /// </summary>
        public new static string getSqlQry()
        {
            return Class_Sql_AuftragAllg.getSqlQry(e_QryTable.select_UnterAuft);
        }
        /// <summary>
        /// Reads the settled date of one sub-order. The order number is compared as a quoted text
        /// literal, e.g. 4711 gives where &lt;AftNr&gt; = '4711'.
        /// </summary>
        public static string getSqlQry_DatumAbg(string strAuftNr)
        {
            StringBuilder sbInsert = new StringBuilder("select ");
            sbInsert.Append(kAftAbg);
            sbInsert.Append(" from ").Append(kTAB_UNTER_AUFTRAG);
            sbInsert.Append(" where ");
            sbInsert.Append(kAftNr).Append(" = '").Append(Class_Sql_Text.escape(strAuftNr)).Append("'");
            return sbInsert.ToString();
        }
        /// <summary>
        /// Moves every sub-order row from one customer number to another. Both numbers are written
        /// unquoted, e.g. 1005 to 2005 gives SET &lt;AftKndNr&gt; = 2005 WHERE &lt;AftKndNr&gt; =
        /// 1005.
        /// </summary>
        public static string getSqlRenameKunde(long lKdNr_oldValue, long lKdNr_newValue)
        {
            StringBuilder sbInsert = new StringBuilder("UPDATE ");
            sbInsert.Append(kTAB_UNTER_AUFTRAG);
            sbInsert.Append(" SET ").Append(kAftKndNr).Append(" = ").Append(lKdNr_newValue);
            sbInsert.Append(" WHERE ").Append(kAftKndNr).Append(" = ").Append(lKdNr_oldValue);
            return sbInsert.ToString();
        }
        /// <summary>
        /// Returns only the DELETE FROM part with a trailing space, so a fragment such as
        /// getSqlWhereHauptAft can be appended. Run on its own, it deletes every row in the table.
        /// </summary>
        public static string getSqlDelete()
        {
            StringBuilder sbDelete = new StringBuilder("DELETE FROM ");
            sbDelete.Append(kTAB_UNTER_AUFTRAG).Append(" ");

            return sbDelete.ToString();
        }
        /// <summary>
        /// Counts rows in the sub-order table through the shared count builder in the base class.
        /// </summary>
        public new static string getQryCount()
        {
            return Class_Sql_AuftragAllg.getQryCount(kTAB_UNTER_AUFTRAG);
        }
        /// <summary>
        /// Selects all sub-orders of one main order. The result starts with " where ", ready to
        /// append to getSqlQry or getSqlDelete.
        /// </summary>
        public static string getSqlWhereHauptAft(string strAuftNr)
        {
            StringBuilder sbWhere = new StringBuilder(" where ");
            sbWhere.Append(kHauptAftNr).Append(" = '").Append(Class_Sql_Text.escape(strAuftNr)).Append("'");
            return sbWhere.ToString();
        }
        /// <summary>
        /// Gives every sub-order of one main order the new customer number. It is run alongside a
        /// customer change on the main order, so both tables stay on the same customer.
        /// </summary>
        public static string getSqlAendernKundeInUnterauft(string strHauptAuftNr, long lKdNr_newValue)
        {
            StringBuilder sbUpdate = new StringBuilder("UPDATE ");
            sbUpdate.Append(kTAB_UNTER_AUFTRAG);
            sbUpdate.Append(" SET ").Append(kAftKndNr).Append(" = ").Append(lKdNr_newValue);
            sbUpdate.Append(" WHERE ").Append(kHauptAftNr).Append(" = '").Append(Class_Sql_Text.escape(strHauptAuftNr)).Append("'");

            return sbUpdate.ToString();
        }
        /// <summary>
        /// SELECT * INTO with WHERE 1=2 copies the column layout of the main order table but no
        /// rows, because the condition is never true. This must run before the index and
        /// foreign-key statements below, which need the table to exist.
        /// </summary>
        public static string getSqlCreateTableUnterAft()
        {
            StringBuilder sbCreateTable = new StringBuilder("(SELECT * INTO ").Append(kTAB_UNTER_AUFTRAG);
            sbCreateTable.Append(" FROM ").Append(kTAB_AUFTRAG).Append(" WHERE 1=2)");
            return sbCreateTable.ToString();
        }
        /// <summary>
        /// Unique index on the order number, so no two sub-orders can share an AftNr.
        /// </summary>
        public static string getSqlAlterAddPrimaryKeyUnterAft()
        {
            StringBuilder sbAlter = new StringBuilder("CREATE UNIQUE INDEX primKey ON ");
            sbAlter.Append(kTAB_UNTER_AUFTRAG).Append(" (");
            sbAlter.Append(kAftNr).Append(")");
            return sbAlter.ToString();
        }
        /// <summary>
        /// Non-unique index on the main order number, used by lookups through getSqlWhereHauptAft.
        /// </summary>
        public static string getSqlAlterAddIndexUnterAft()
        {
            StringBuilder sbAlter = new StringBuilder("CREATE INDEX auftIdx ON ");
            sbAlter.Append(kTAB_UNTER_AUFTRAG).Append(" (");
            sbAlter.Append(kHauptAftNr).Append(")");
            return sbAlter.ToString();
        }
        /// <summary>
        /// Links each sub-order's main order number to an order number in the main order table.
        /// After this, inserting a sub-order whose main order does not exist fails in the database.
        /// </summary>
        public static string getSqlAlterAddForeignKeyUnterAft()
        {
            StringBuilder sbAlter = new StringBuilder("ALTER TABLE ");
            sbAlter.Append(kTAB_UNTER_AUFTRAG).Append(" ADD CONSTRAINT fkAFtNr FOREIGN KEY (");
            sbAlter.Append(kHauptAftNr).Append(") REFERENCES ").Append(kTAB_AUFTRAG).Append(" (").Append(kAftNr).Append(")");
            return sbAlter.ToString();
        }
    }
    /// <summary>
    /// Statement builders for the web licence table. Column names are unqualified, so these
    /// statements are meant for this single table, without joins.
    /// </summary>
    class Class_SQL_WebLizenz
    {
        public const string kTAB_WEB_LIZENZ = "WebLizenz";
        public const string kKNDNR = "KndNr";
        public const string kDBNAME = "DBName";
        public const string kEMAILHANDWERKER = "EmailHandwerker";
        public const string kSATZART = "SatzArt";
        public const string kDBBENUTZER = "DBBenutzer";
        public const string kDBPASSWORT = "DBPasswort";
        public const string kDBSERVERNAME = "DBServerName";
        public const string kMATRIGGER = "MaTrigger";
        public const string kAENDERUNGAM = "AenderungAm";
        /// <summary>
        /// One licence row as a mutable value type, filled by the caller and passed by ref to
        /// getSqlInsert.
        /// </summary>
        public struct s_satz
        {
            private long lKndNr;
            private string strDbName;
            private string strEmailHandwerker;
            private char cSatzArt;
            private string strDbBenutzer;
            private string strDbPasswort;
            private string strDbServername;
            private long lMaTrigger;
            private DateTime dtAenderungAm;
            public long LKndNr
            {
                get { return lKndNr; }
                set { lKndNr = value; }
            }
            public string StrDbName
            {
                get { return strDbName; }
                set { strDbName = value; }
            }
            public string StrEmailHandwerker
            {
                get { return strEmailHandwerker; }
                set { strEmailHandwerker = value; }
            }
            public string StrDbBenutzer
            {
                get { return strDbBenutzer; }
                set { strDbBenutzer = value; }
            }
            public string StrDbPasswort
            {
                get { return strDbPasswort; }
                set { strDbPasswort = value; }
            }
            public string StrDbServername
            {
                get { return strDbServername; }
                set { strDbServername = value; }
            }
            public char CSatzArt
            {
                get { return cSatzArt; }
                set { cSatzArt = value; }
            }
            public long LMaTrigger
            {
                get { return lMaTrigger; }
                set { lMaTrigger = value; }
            }
            public DateTime DtAenderungAm
            {
                get { return dtAenderungAm; }
                set { dtAenderungAm = value; }
            }
        }
        /// <summary>
        /// Selects eight of the nine columns and leaves out SatzArt, so readers of this result get
        /// no SatzArt value.
        /// </summary>
        public static string getSqlQry()
        {
            StringBuilder sbSqlQry = new StringBuilder("select ");
            sbSqlQry.Append(kKNDNR);
            sbSqlQry.Append(", ").Append(kDBNAME);
            sbSqlQry.Append(", ").Append(kEMAILHANDWERKER);
            sbSqlQry.Append(", ").Append(kDBBENUTZER);
            sbSqlQry.Append(", ").Append(kDBPASSWORT);
            sbSqlQry.Append(", ").Append(kDBSERVERNAME);
            sbSqlQry.Append(", ").Append(kMATRIGGER);
            sbSqlQry.Append(", ").Append(kAENDERUNGAM);
            sbSqlQry.Append(" from ").Append(kTAB_WEB_LIZENZ);
            return sbSqlQry.ToString();
        }
        /// <summary>
        /// Counts all rows in the table, with no filter on the customer number.
        /// </summary>
        public static string getSqlCountKndNr()
        {
            StringBuilder sb = new StringBuilder("select count(*) from ");
            sb.Append(kTAB_WEB_LIZENZ);
            return sb.ToString();
        }
        /// <summary>
        /// Has no where clause of its own. Appending getSqlWhereWebLizenz narrows it, and run alone
        /// it empties the table.
        /// </summary>
        public static string getSqlDeleteWebLizenz()
        {
            return new StringBuilder("delete  from ").Append(kTAB_WEB_LIZENZ).ToString();
        }
        public static string getSqlWhereWebLizenz(long lKndNr, string strDbName)
        {
            StringBuilder sb = new StringBuilder(" where ");
            sb.Append(kKNDNR).Append(" = ").Append(lKndNr).Append(" AND ");
            sb.Append(kDBNAME).Append(" = '").Append(Class_Sql_Text.escape(strDbName)).Append("' AND ");
            sb.Append(kEMAILHANDWERKER).Append(" = '").Append(lKndNr.ToString()).Append("'");

            return sb.ToString();
        }
        /// <summary>
        /// The column list and the VALUES list follow the same order: number, five quoted texts
        /// (SatzArt sixth), the server name, then MaTrigger. AenderungAm is filled by the
        /// database's Now(), not by the struct field, so DtAenderungAm is ignored here.
        /// </summary>
        public static string getSqlInsert(ref s_satz satz)
        {
            StringBuilder sb = new StringBuilder("INSERT INTO ").Append(kTAB_WEB_LIZENZ);
            sb.Append(" (").Append(kKNDNR).Append(", ");
            sb.Append(kDBNAME).Append(", ");
            sb.Append(kEMAILHANDWERKER).Append(", ");
            sb.Append(kDBBENUTZER).Append(", ");
            sb.Append(kDBPASSWORT).Append(", ");
            sb.Append(kSATZART).Append(", ");
            sb.Append(kDBSERVERNAME).Append(", ");
            sb.Append(kMATRIGGER).Append(", ");
            sb.Append(kAENDERUNGAM).Append(") VALUES (");

            sb.Append(satz.LKndNr.ToString()).Append(", ");
            sb.Append("'").Append(Class_Sql_Text.escape(satz.StrDbName)).Append("', ");
            sb.Append("'").Append(Class_Sql_Text.escape(satz.StrEmailHandwerker)).Append("', ");
            sb.Append("'").Append(Class_Sql_Text.escape(satz.StrDbBenutzer)).Append("', ");
            sb.Append("'").Append(Class_Sql_Text.escape(satz.StrDbPasswort)).Append("', ");
            // The one-character SatzArt is turned into a string so it can be escaped and quoted
            // like the other text columns, e.g. 'A'.
            sb.Append("'").Append(Class_Sql_Text.escape(satz.CSatzArt.ToString())).Append("', ");
            sb.Append("'").Append(Class_Sql_Text.escape(satz.StrDbServername)).Append("', ");
            sb.Append(satz.LMaTrigger).Append(", ");
            sb.Append("Now())");
            return sb.ToString();
        }
    }
    /// <summary>
    /// Statement builders for main orders. Some operations first choose a table from the order
    /// number, while others always target kTAB_AUFTRAG.
    /// </summary>
    class Class_Sql_Auftrag : Class_Sql_AuftragAllg
    {
        private Class_Sql_Auftrag() : base() { }

        public new static string getSqlQry()
        {
            return Class_Sql_AuftragAllg.getSqlQry(e_QryTable.select_Aft);
        }
        /// <summary>
        /// Class_Sql_set_Table.myGetAuftTableName picks the target table from the order number. The
        /// shared base builder then writes the insert for that table.
        /// </summary>
        public static string getSqlInsert(ref Class_Sql_AuftragAllg.s_satz satz)
        {
            string strTable = Class_Sql_set_Table.myGetAuftTableName(satz.keyAft.strAftNr);
            return Class_Sql_AuftragAllg.getSqlInsert(ref satz, strTable);
        }
        /// <summary>
        /// Sets the settled-report date on one order and stamps AenderungAm with the database's
        /// Now(). The table is chosen from the order number, the same way getSqlInsert chooses it.
        /// </summary>
        public static string getSqlUpdate_AbgBericht(string strAftNr, DateTime dtAbgerechnetDatumNeu)
        {
            string strTable = Class_Sql_set_Table.myGetAuftTableName(strAftNr);
            StringBuilder sbUpdate = new StringBuilder("UPDATE ");

            sbUpdate.Append(strTable);
            // The DateTime goes through its default ToString, so the literal's text follows the
            // current culture of the running program.
            sbUpdate.Append(" SET ").Append(kAftAbgBericht).Append(" = '").Append(dtAbgerechnetDatumNeu).Append("'");
            sbUpdate.Append(", ").Append(kAenderungAm).Append(" = Now()");
            sbUpdate.Append(" WHERE ").Append(kAftNr).Append(" = '").Append(Class_Sql_Text.escape(strAftNr)).Append("'");

            return sbUpdate.ToString();
        }
        /// <summary>
        /// Same customer renumbering as for sub-orders, applied to the main order table. Callers
        /// that renumber a customer run both statements.
        /// </summary>
        public static string getSqlRenameKunde(long lKdNr_oldValue, long lKdNr_newValue)
        {
            StringBuilder sbInsert = new StringBuilder("UPDATE ");
            sbInsert.Append(kTAB_AUFTRAG);
            sbInsert.Append(" SET ").Append(kAftKndNr).Append(" = ").Append(lKdNr_newValue);
            sbInsert.Append(" WHERE ").Append(kAftKndNr).Append(" = ").Append(lKdNr_oldValue);
            return sbInsert.ToString();
        }
        public new static string getQryCount()
        {
            return Class_Sql_AuftragAllg.getQryCount(kTAB_AUFTRAG);
        }
        /// <summary>
        /// IsNumeric restricts the max to order numbers that read as numbers, so text order numbers
        /// are not considered.
        /// </summary>
        public static string getQryMaxAftNr()
        {
            StringBuilder sbQuery = new StringBuilder("select max(");
            sbQuery.Append(kAftNr).Append(") from ").Append(kTAB_AUFTRAG).Append(" where IsNumeric(").Append(kAftNr).Append(")");
            return sbQuery.ToString();
        }
        /// <summary>
        /// Changes the type of the order number column. The type clause comes from kLNG_AUFT_NR in
        /// the base class.
        /// </summary>
        public static string getSqlAlterAuftNr()
        {
            StringBuilder sbInsert = new StringBuilder("ALTER TABLE ").Append(kTAB_AUFTRAG);
            sbInsert.Append(" ALTER COLUMN ").Append(kAftNr).Append(kLNG_AUFT_NR);
            return sbInsert.ToString();
        }
        /// <summary>
        /// Adds both date columns in one statement. It must run before getSql_Init_DatumAbgBericht,
        /// which writes into the first of them.
        /// </summary>
        public static string getSqlAlterAddColumns()
        {
            StringBuilder sbInsert = new StringBuilder("ALTER TABLE ").Append(kTAB_AUFTRAG).Append(" ADD COLUMN ").Append(kAftAbgBericht).Append(" datetime");
            sbInsert.Append(", ").Append(kAenderungAm).Append(" datetime");
            return sbInsert.ToString();
        }
        /// <summary>
        /// Fills the new report date from the existing settled date on every row, so older orders
        /// start with matching values.
        /// </summary>
        public static string getSql_Init_DatumAbgBericht()
        {
            StringBuilder sbInsert = new StringBuilder("UPDATE ");
            sbInsert.Append(kTAB_AUFTRAG).Append(" SET ");
            sbInsert.Append(kAftAbgBericht).Append(" = ").Append(kAftAbg);
            return sbInsert.ToString();
        }
        /// <summary>
        /// Adds the main order number column, using the same type clause as the order number so the
        /// two can be compared and linked.
        /// </summary>
        public static string getSqlAlterAddColUnterAuft()
        {
            StringBuilder sbInsert = new StringBuilder("ALTER TABLE ").Append(kTAB_AUFTRAG).Append(" ADD COLUMN ").Append(kHauptAftNr).Append(kLNG_AUFT_NR);
            return sbInsert.ToString();
        }
        /// <summary>
        /// Makes every existing order its own main order by copying AftNr into HauptAftNr. This run
        /// before the sub-order foreign key, so current rows have a main order number.
        /// </summary>
        public static string getSql_Init_HauptAuft()
        {
            StringBuilder sbInsert = new StringBuilder("UPDATE ");
            sbInsert.Append(kTAB_AUFTRAG).Append(" SET ");
            sbInsert.Append(kHauptAftNr).Append(" = ").Append(kAftNr);
            return sbInsert.ToString();
        }
        /// <summary>
        /// Returns four updates, one each for AftDt, AftAbg, AftAbgBericht and
        /// kJuengsteStdZtlDatum, each shifting that date by iAddMonate months across the whole
        /// table. The caller runs them in the list's order.
        /// </summary>
        public static void getSql_Init_TestDB_Init_Datum(out List<string> listSQLs, int iAddMonate)
        {
            listSQLs = new List<string>();
            string strSql = getSql_Init_TestDB_Init_AftDt(kAftDt, iAddMonate);
            listSQLs.Add(strSql);
            strSql = getSql_Init_TestDB_Init_AftDt(kAftAbg, iAddMonate);
            listSQLs.Add(strSql);
            strSql = getSql_Init_TestDB_Init_AftDt(kAftAbgBericht, iAddMonate);
            listSQLs.Add(strSql);
            strSql = getSql_Init_TestDB_Init_AftDt(kJuengsteStdZtlDatum, iAddMonate);
            listSQLs.Add(strSql);
        }
        /// <summary>
        /// With iMonate = 2 and a column X, the builder yields UPDATE &lt;table&gt; SET X =
        /// DateAdd('m',+2,X), &lt;AenderungAm&gt; = Now(). The statement has no where clause, so
        /// every row is shifted.
        /// </summary>
        private static string getSql_Init_TestDB_Init_AftDt(string strFeldName, int iMonate)
        {
            StringBuilder sbSqlUpdate = new StringBuilder("UPDATE ");
            sbSqlUpdate.Append(kTAB_AUFTRAG).Append(" SET ");
            // DateAdd is called with the interval 'm' and the amount written as "+n". A negative
            // iMonate gives "+-3", which still evaluates to a negative amount and moves dates
            // backwards. Rows where the column is Null stay Null.
            sbSqlUpdate.Append(strFeldName).Append(" = DateAdd('m',+").Append(iMonate).Append(",");
            sbSqlUpdate.Append(strFeldName).Append("), ").Append(kAenderungAm).Append(" = Now()");

            return sbSqlUpdate.ToString();
        }
    }
    /// <summary>
    /// Statement builders and row types for the group table, referenced by cost centers through
    /// their group number.
    /// </summary>
    class Class_Sql_Gruppen
    {
        public const string kTAB_GRUPPE = "TGrp";

        public const string kGrpNr = "GrpNr";
        public const string kGrpBez = "GrpBez";
        /// <summary>
        /// Kept private, so outside code reads the description column only through getSqlQry and
        /// the KCOL_/enum positions.
        /// </summary>
        const string kGrpBsch = "GrpBsch";
        const string kDZtabgerufen = "DZtabgerufen";

        public const string kFLD_GrpNr = kTAB_GRUPPE + "." + kGrpNr;
        public const string kFLD_GrpBez = kTAB_GRUPPE + "." + kGrpBez;
        const string kFLD_GrpBsch = kTAB_GRUPPE + "." + kGrpBsch;

        /// <summary>
        /// Column positions in the result of getSqlQry: number, name, description.
        /// </summary>
        public const short KCOL_GRPNR = 0;
        public const short KCOL_GRPBEZ = 1;
        public const short KCOL_GRPBSCH = 2;
        /// <summary>
        /// the same column positions as an enum, for reading a loaded row
        /// </summary>
        public enum s_satz_Gruppen { sv_lGrpNr = KCOL_GRPNR, sv_strGrpBez = KCOL_GRPBEZ, sv_strGrpBsch = KCOL_GRPBSCH }
        /// <summary>
        /// One group row. The text getters return a single space for null or empty text, so inserts
        /// and updates write ' ' rather than '' or a missing value.
        /// </summary>
        public struct s_satz
        {
            public s_key keyGrp;
            private string strGrpBez;
            private string strGrpBsch;
            public string StrGrpBez
            {
                get 
                {
                    if (string.IsNullOrEmpty(strGrpBez)) return " "; 
                    return strGrpBez;
                }
                set { strGrpBez = value; }
            }
            public string StrGrpBsch
            {
                get
                {
                    if (string.IsNullOrEmpty(strGrpBsch)) return " ";
                    return strGrpBsch;
                }
                set { strGrpBsch = value; }
            }
        }
        public struct s_key
        {
            public long lGrpNr;
        }
        public Class_Sql_Gruppen() { }
        public static string getSqlQry()
        {
            StringBuilder sbSqlQry = new StringBuilder("select ");
            sbSqlQry.Append(kFLD_GrpNr);
            sbSqlQry.Append(", ").Append(kFLD_GrpBez);
            sbSqlQry.Append(", ").Append(kFLD_GrpBsch);
            sbSqlQry.Append(" from ").Append(kTAB_GRUPPE);

            return sbSqlQry.ToString();
        }
        /// <summary>
        /// Produces, for example, INSERT INTO TGrp (GrpNr, GrpBez, GrpBsch) VALUES (3, 'Name', ' ')
        /// when the description is empty.
        /// </summary>
        public static string getSqlInsert(ref s_satz satz)
        {
            StringBuilder sbInsert = new StringBuilder("INSERT INTO ");
            sbInsert.Append(kTAB_GRUPPE);
            sbInsert.Append(" (").Append(kGrpNr).Append(", ");
            sbInsert.Append(kGrpBez).Append(", ");
            sbInsert.Append(kGrpBsch).Append(") VALUES (");

            sbInsert.Append(satz.keyGrp.lGrpNr).Append(", ");
            sbInsert.Append("'").Append(Class_Sql_Text.escape(satz.StrGrpBez)).Append("', ");
            sbInsert.Append("'").Append(Class_Sql_Text.escape(satz.StrGrpBsch)).Append("') ");

            return sbInsert.ToString();
        }
        /// <summary>
        /// Rewrites the name and description of the group whose number matches the key. The group
        /// number itself is not changed.
        /// </summary>
        public static string getSqlUpdate(ref s_satz satz)
        {
            StringBuilder sbUpdate = new StringBuilder("UPDATE ");
            sbUpdate.Append(kTAB_GRUPPE);
            sbUpdate.Append(" SET ").Append(kGrpBez).Append(" = '").Append(Class_Sql_Text.escape(satz.StrGrpBez)).Append("', ");
            sbUpdate.Append(kGrpBsch).Append(" = '").Append(Class_Sql_Text.escape(satz.StrGrpBsch)).Append("' ");
            sbUpdate.Append(" WHERE ").Append(kGrpNr).Append(" = ").Append(satz.keyGrp.lGrpNr);

            return sbUpdate.ToString();
        }
        /// <summary>
        /// Table name is written out here and has to stay equal to kTAB_GRUPPE.
        /// </summary>
        public static string getQryCount()
        {
            return "select count(*) from TGrp";
        }
        /// <summary>
        /// String overload: the number is compared as a quoted literal. The s_key overload below
        /// writes it as a bare number.
        /// </summary>
        public static string getSqlWhere(string strWhere)
        {
            StringBuilder sbSqlWhere = new StringBuilder(" where ");
            sbSqlWhere.Append(kFLD_GrpNr).Append(" = '").Append(Class_Sql_Text.escape(strWhere)).Append("'");
            return sbSqlWhere.ToString();
        }
        public static string getSqlWhere(s_key key)
        {
            StringBuilder sbSqlWhere = new StringBuilder(" where ");
            sbSqlWhere.Append(kFLD_GrpNr).Append(" = ").Append(key.lGrpNr);

            return sbSqlWhere.ToString();
        }
        public static string getSqlAlterAdd_DZtabgerufen()
        {
            StringBuilder sbSql = new StringBuilder("ALTER TABLE ").Append(kTAB_GRUPPE);
            sbSql.Append(" ADD COLUMN ").Append(kDZtabgerufen).Append(" INTEGER 1 ");

            return sbSql.ToString();
        }
    }
    /// <summary>
    /// Statement builders and row types for the cost center table, with a join to groups for
    /// display.
    /// </summary>
    class Class_Sql_Kostenstelle
    {
        public const string kTAB_KOSTENSTELLE = "TKst";

        public const string kKSTNR = "KstNr";
        public const string kKSTBEZ = "KstBez";
        const string kKSTBSCH = "KstBsch";
        const string kKSTGRP = "KstGrp";
        const string kKSTEINZELN = "KstEinzeln";
        const string kDZtabgerufen = "DZtabgerufen";

        public const string kFLD_KstNr = kTAB_KOSTENSTELLE + "." + kKSTNR;
        public const string kFLD_KstBez = kTAB_KOSTENSTELLE + "." + kKSTBEZ;
        const string kFLD_KstBsch = kTAB_KOSTENSTELLE + "." + kKSTBSCH;
        public const string kFLD_KstGrp = kTAB_KOSTENSTELLE + "." + kKSTGRP;
        public const string kFLD_KstEinzeln = kTAB_KOSTENSTELLE + "." + kKSTEINZELN;
        /// <summary>
        /// Public constant with the value 100. It is not used by any builder here.
        /// </summary>
        public const short iKstProduktivAb = 100;

        /// <summary>
        /// Instance copy of a row, set to neutral values by the constructor. The static builders
        /// take their row through a parameter and do not read this field.
        /// </summary>
        private s_satz satz;
        /// <summary>
        /// One cost center row. lKstGrp holds the number of the group it belongs to, and the text
        /// getters return a single space for null or empty, the same way group rows do.
        /// </summary>
        public struct s_satz
        {
            public s_key keyKst;
            private string strKstBez;
            private string strKstBsch;
            public long lKstGrp;
            private byte btKstEinzeln;
            public string StrKstBez
            {
                get 
                {
                    if (string.IsNullOrEmpty(strKstBez)) return " "; 
                    return strKstBez;
                }
                set { strKstBez = value; }
            }
            public string StrKstBsch
            {
                get 
                {
                    if (string.IsNullOrEmpty(strKstBsch)) return " "; 
                    return strKstBsch;
                }
                set { strKstBsch = value; }
            }
            public byte BtKstEinzeln
            {
                get { return btKstEinzeln; }
                set { btKstEinzeln = value; }
            }
        }

        public struct s_key
        {
            public long lKstNr;
        }
        /// <summary>
        /// Column positions in the results of getSqlQry and getSqlQry_Join_TGrp, which list their
        /// columns in the same order.
        /// </summary>
        public const short KCOL_KSTNR = 0;
        public const short KCOL_KSTBEZ = 1;
        public const short KCOL_KSTBSCH = 2;
        public const short KCOL_KSTGRP = 3;
        public const short KCOL_KSTEINZELN = 4;
        /// <summary>
        /// the same column positions as an enum, for reading a loaded row
        /// </summary>
        public enum s_satz_Kst { sv_lKstNr = KCOL_KSTNR, sv_strKstBez = KCOL_KSTBEZ, sv_strKstBsch = KCOL_KSTBSCH, sv_lKstGrp = KCOL_KSTGRP, sv_BtKstEinzeln = KCOL_KSTEINZELN }
        public Class_Sql_Kostenstelle()
        {
            satz = new s_satz();

            satz.keyKst = new s_key();
            satz.keyKst.lKstNr = 0;
            satz.lKstGrp = 0;
            // The empty strings assigned here still read back as a single space through the
            // getters.
            satz.StrKstBez = "";
            satz.StrKstBsch = "";
            satz.BtKstEinzeln = 0;
        }
        public static string getSqlQry()
        {
            StringBuilder sbSqlQry = new StringBuilder("select ");
            sbSqlQry.Append(kFLD_KstNr);
            sbSqlQry.Append(", ").Append(kFLD_KstBez);
            sbSqlQry.Append(", ").Append(kFLD_KstBsch);
            sbSqlQry.Append(", ").Append(kFLD_KstGrp);
            sbSqlQry.Append(", ").Append(kFLD_KstEinzeln);
            sbSqlQry.Append(" from ").Append(kTAB_KOSTENSTELLE);

            return sbSqlQry.ToString();
        }
        /// <summary>
        /// The RIGHT JOIN keeps every cost center, even one whose group number has no row in TGrp.
        /// The group column is replaced by number, space and group name under the alias KstGrp,
        /// e.g. 4 and Montage give 4 Montage, so readers at KCOL_KSTGRP get text rather than a
        /// number.
        /// </summary>
        public static string getSqlQry_Join_TGrp()
        {
            StringBuilder sbQry = new StringBuilder("select ");
            sbQry.Append(kFLD_KstNr);
            sbQry.Append(", ").Append(kFLD_KstBez);
            sbQry.Append(", ").Append(kFLD_KstBsch);
            sbQry.Append(", (").Append(kFLD_KstGrp).Append(" & ' ' & ").Append(Class_Sql_Gruppen.kFLD_GrpBez).Append(") as ").Append(kKSTGRP);
            sbQry.Append(", ").Append(kFLD_KstEinzeln);
            sbQry.Append(" from ").Append(Class_Sql_Gruppen.kTAB_GRUPPE).Append(" RIGHT JOIN ").Append(kTAB_KOSTENSTELLE);
            sbQry.Append(" ON ").Append(Class_Sql_Gruppen.kFLD_GrpNr).Append(" = ").Append(Class_Sql_Kostenstelle.kFLD_KstGrp);
            return sbQry.ToString();
        }
        /// <summary>
        /// Returns only number and name, for lists where the user picks a cost center.
        /// </summary>
        public static string getSqlQry_Key()
        {
            StringBuilder sbSqlQry = new StringBuilder("select ");
            sbSqlQry.Append(kFLD_KstNr);
            sbSqlQry.Append(", ").Append(kFLD_KstBez);
            sbSqlQry.Append(" from ").Append(kTAB_KOSTENSTELLE);

            return sbSqlQry.ToString();
        }
        /// <summary>
        /// Produces, for example, INSERT INTO TKst (KstNr, KstBez, KstBsch, KstGrp, KstEinzeln)
        /// VALUES (120, 'Name', ' ', 4, 1).
        /// </summary>
        public static string getSqlInsert(ref s_satz satz)
        {
            StringBuilder sbInsert = new StringBuilder("INSERT INTO ");
            sbInsert.Append(kTAB_KOSTENSTELLE);
            sbInsert.Append(" (").Append(kKSTNR).Append(", ");
            sbInsert.Append(kKSTBEZ).Append(", ");
            sbInsert.Append(kKSTBSCH).Append(", ");
            sbInsert.Append(kKSTGRP).Append(", ");
            sbInsert.Append(kKSTEINZELN).Append(") VALUES (");

            sbInsert.Append(satz.keyKst.lKstNr).Append(", ");
            sbInsert.Append("'").Append(Class_Sql_Text.escape(satz.StrKstBez)).Append("', ");
            sbInsert.Append("'").Append(Class_Sql_Text.escape(satz.StrKstBsch)).Append("', ");
            sbInsert.Append(satz.lKstGrp).Append(", ");
            sbInsert.Append(satz.BtKstEinzeln).Append(")");

            return sbInsert.ToString();
        }
        /// <summary>
        /// Updates every column except the number, which identifies the row in the WHERE clause.
        /// </summary>
        public static string getSqlUpdate(ref s_satz satz)
        {
            StringBuilder sbInsert = new StringBuilder("UPDATE ");
            sbInsert.Append(kTAB_KOSTENSTELLE);
            sbInsert.Append(" SET ").Append(kKSTBEZ).Append(" = '").Append(Class_Sql_Text.escape(satz.StrKstBez)).Append("'");
            sbInsert.Append(", ").Append(kKSTBSCH).Append(" = '").Append(Class_Sql_Text.escape(satz.StrKstBsch)).Append("'");
            sbInsert.Append(", ").Append(kKSTGRP).Append(" = ").Append(satz.lKstGrp);
            sbInsert.Append(", ").Append(kKSTEINZELN).Append(" = '").Append(satz.BtKstEinzeln).Append("'");
            sbInsert.Append(" WHERE ").Append(kKSTNR).Append(" = ").Append(satz.keyKst.lKstNr);

            return sbInsert.ToString();

        }
        public static string getQryCount()
        {
            return "select count(*) from TKst";
        }
        /// <summary>
        /// Table and column names are written out here and have to stay equal to kTAB_KOSTENSTELLE
        /// and kKSTNR.
        /// </summary>
        public static string getQryMax()
        {
            return "select max(KstNr) from TKst";
        }
        public static string getSqlWhere(string strWhere)
        {
            StringBuilder sbSqlWhere = new StringBuilder(" where ");
            sbSqlWhere.Append(kFLD_KstNr).Append(" = '").Append(Class_Sql_Text.escape(strWhere)).Append("'");
            return sbSqlWhere.ToString();
        }
        public static string getSqlWhere(s_key ky)
        {
            StringBuilder sbSqlWhere = new StringBuilder(" where ");
            sbSqlWhere.Append(kFLD_KstNr).Append(" = ").Append(ky.lKstNr);

            return sbSqlWhere.ToString();
        }
        /// <summary>
        /// Needs an array with at least two elements: index 0 is the lower bound and index 1 the
        /// upper bound, both inclusive. {100, 199} gives ( TKst.KstNr &gt;= 100 AND TKst.KstNr
        /// &lt;= 199). The fragment has no where keyword, so the caller joins it with where or AND.
        /// </summary>
        public static string get_where_Kst_von_bis(int[] iKstVonBis)
        {
            StringBuilder sbSqlWhere = new StringBuilder(" (");

            sbSqlWhere.Append(kFLD_KstNr).Append(" >= ").Append(iKstVonBis[0]).Append(" AND ");
            sbSqlWhere.Append(kFLD_KstNr).Append(" <= ").Append(iKstVonBis[1]).Append(") ");

            return sbSqlWhere.ToString();
        }
        /// <summary>
        /// The argument is inserted as written, so it must be a column list such as kFLD_KstNr. No
        /// ASC keyword is added, so ascending order comes from the SQL default.
        /// </summary>
        public static string getSqlAscendingOrder(string strOrderBy)
        {
            StringBuilder sbOrderBy = new StringBuilder(" order by ");
            sbOrderBy.Append(strOrderBy);
            return sbOrderBy.ToString();
        }
        /// <summary>
        /// Adds the DZtabgerufen column to the cost center table, the same way the group class adds
        /// it to the group table.
        /// </summary>
        public static string getSqlAlterAdd_DZtabgerufen()
        {
            StringBuilder sbSql = new StringBuilder("ALTER TABLE ").Append(kTAB_KOSTENSTELLE);
            sbSql.Append(" ADD COLUMN ").Append(kDZtabgerufen).Append(" INTEGER 1 ");

            return sbSql.ToString();
        }
    }
}
