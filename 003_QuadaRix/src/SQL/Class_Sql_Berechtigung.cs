/*
 * Builds SQL for the Berechtigung table, where the ID column selects an entry and the Passwort
 * column holds its text value. Session rows use IDs from lID_WINDOWS_USER to lID_WINDOWS_USER_MAX,
 * and getSqlWhereBereichUser supplies the shared range condition for every session query. Session
 * methods take a key string and use only its part before the first ';' to match Passwort by
 * prefix. Where fragments begin with " where " and can be appended to getSqlQry or passed to
 * getQryCount. Text values are quote-doubled by doMaskSqlText.
 */
using System;
using System.Collections.Generic;

namespace QuadaRix.SQL
{
    class Class_Sql_Berechtigung
    {

        /// <summary>
        /// IDs für die Berechtigung
        /// </summary>
        public const long lID_DATENBANK         = 0L;
        public const long lID_MAIL_ADRESSE      = 99999L;
        public const string kDB_VERSION_0        = "";
        public const string kDB_VERSION_1        = "DB_V1_AuftAlpha";
        public const string kDB_VERSION_2        = "DB_V2";
        public const string kDB_VERSION_3        = "DB_V3";
        public const string kDB_VERSION_4        = "DB_V4";
        public const string kDB_VERSION_5        = "DB_V5";
        public const string kDB_VERSION_6        = "DB_V6";
        /// <summary>
        /// Session IDs run from this value to lID_WINDOWS_USER_MAX, both inclusive, as
        /// getSqlWhereBereichUser compares with &gt;= and &lt;=.
        /// </summary>
        public const long lID_WINDOWS_USER      = 10000L;
        public const long lID_WINDOWS_USER_MAX  = 10050L;
        public const long lID_IMPORT_EXTERN     = 70001L;
        public const long lID_TESTDATENBANK_MONATE_BIS_2021 = 70002L;
        public const long lID_LIZENZ_AB         = 80001L;
        public const long lID_LIZENZ_BIS        = 80002L;
        public const long lID_LIZENZ_UPGRADE    = 80003L;
        public const long lID_LIZENZ_ANZ_USER   = 80004L;
        public const long lID_LIZENZ_RUECK_SICHERUNG = 80005L;
        public const long lID_DB_VERSION        = 80006L;
        public const long lID_LIZENZ_BERICHT_MA_STUNDEN = 80007L;
        public const long lID_LIZENZ_MONATSBERICHT_MA_AUSWAHL = 80008L;
        public const long lID_KNDNR             = 810001L;
        public const long lID_MYSQL_SERVERNAME  = 810002L;
        public const long lID_MYSQL_DATENBANKNAME = 810003L;
        public const long lID_MYSQL_DATENBANKBENUTZER = 810004L;
        public const long lID_MYSQL_ANZBENUTZER = 810005L;
        public const long lID_MYSQL_DBANGELEGT  = 810006L;
        public const long lID_MYSQL_DATENBANKPASSWORT = 810007L;
        public const long lID_MYSQL_KarenzZeitErledigteAuft = 810008L;

        /// <summary>
        /// The list holds the version constants in numeric order, so kDB_VERSION_3 sits at index 3
        /// and kDB_VERSION_6 at index 6.
        /// </summary>
        public static readonly List<string> list_DB_VERSIONS = new List<string> { kDB_VERSION_0 , kDB_VERSION_1, kDB_VERSION_2, kDB_VERSION_3, kDB_VERSION_4, kDB_VERSION_5, kDB_VERSION_6 };


        public const string kTAB_BERECHTIGUNG   = "Berechtigung";
        public const string kID                 = "ID";
        public const string kIDD                = "IDD";
        public const string kPASSWORT           = "Passwort";
        public const string kANLAGE             = "Anlage";

        /// <summary>
        /// These qualified names are used in selects, where clauses and updates, while getSqlInsert
        /// uses the bare constants.
        /// </summary>
        private const string kFLD_ID            = kTAB_BERECHTIGUNG + "."+ kID;
        private const string kFLD_IDD           = kTAB_BERECHTIGUNG + "."+ kIDD;
        private const string kFLD_PASSWORT      = kTAB_BERECHTIGUNG + "."+ kPASSWORT;
        private const string kFLD_ANLAGE_DATUM  = kTAB_BERECHTIGUNG + "."+ kANLAGE;
        // Spaltennummer in der Ausgabedatentablle, des Dialoges fBericht
        public const short KCOL_ID            = 0;
        public const short KCOL_IDD           = 1;
        public const short KCOL_PASSWORT      = 2;
        public const short KCOL_ANLAGE_DATUM  = 3;
        // the same positions as an enum; nameof(s_satz_Berechtigung.Passwort) is the column name kPASSWORT
        public enum s_satz_Berechtigung { ID = KCOL_ID, IDD = KCOL_IDD, Passwort = KCOL_PASSWORT, dtAnlageDatum = KCOL_ANLAGE_DATUM }


        /// <summary>
        /// One table row, where dtAnlageDatum maps to the Anlage column.
        /// </summary>
        public struct s_satz
        {
            public long lID;
            public long lIDD;
            public string strPw;
            public DateTime dtAnlageDatum;
        }


        public struct s_lizenzDaten
        {
            public string strLizenzAb;
            public string strLizenzBis;
            public string strUpgrade;
            public string strRueckSicherung;
            public string strAnzUser;
            public string strEmail;
            public string strKndNr;
            public string strMysql_Server_Name;
            public string strMysql_Datenbank_Name;
            public string strMysql_Datenbank_Benutzer;
            public string strMysql_Datenbank_Passwort;
            public string strMysql_Anz_Benutzer;
            public string strMysql_DbAngelegt;
        }


        public static string getSqlQry()
        {
            var b = new System.Text.StringBuilder("select ");
            b.Append(kFLD_ID);
            b.Append(", " + kFLD_IDD);
            b.Append(", " + kFLD_PASSWORT);
            b.Append(", " + kFLD_ANLAGE_DATUM);
            b.Append(" from " + kTAB_BERECHTIGUNG);
            return b.ToString();
        }

        /// <summary>
        /// strFeldName is inserted verbatim. For example, getSqlQry(kPASSWORT) yields "select
        /// Passwort from Berechtigung".
        /// </summary>
        public static string getSqlQry(string strFeldName)
        {
            var b = new System.Text.StringBuilder("select ");
            b.Append(strFeldName);
            b.Append(" from " + kTAB_BERECHTIGUNG);
            return b.ToString();
        }

        /// <summary>
        /// Query, alle Einträge im Bereich der VmSta-user User
        /// mit der gleichen Programmversion                    
        /// </summary>
        /// <param name="strKeyUser_and_ProgVersion"></param>
        /// <returns></returns>
        public static string getSqlWhereUserAngemeldet(string strKeyUser_and_ProgVersion)
        {
            // The split is made at every ';', and only astrKey[0], the text before the first ';',
            // is used. A key without ';' is used whole, and a null key throws a
            // NullReferenceException.
            string[] astrKey = strKeyUser_and_ProgVersion.Split(";".ToCharArray(0, 1));
            var myLib = new gh_lib.ClassMyLib();
            var b = new System.Text.StringBuilder(" where ").Append(getSqlWhereBereichUser()).Append(" AND ");
            // Only session rows whose Anlage equals today's value, as formatted by doGetDbDate,
            // are selected.
            b.Append(kFLD_ANLAGE_DATUM +" = "+ myLib.doGetDbDate(DateTime.Now)).Append(" AND ");
            // This leaves out the caller's own sessions. For a key "PC1;V2", rows whose Passwort
            // starts with PC1;V do not match.
            b.Append(kFLD_PASSWORT + " NOT LIKE '" + doMaskSqlText(astrKey[0]) + ";V" + "%'");
            // A row must contain ";V" somewhere. The pattern is given with both % and * so it
            // matches whichever LIKE wildcard the engine uses.
            b.Append(" AND (" + kFLD_PASSWORT + " LIKE '%" + ";V" + "%'");
            b.Append(" OR " + kFLD_PASSWORT + " LIKE '*" + ";V" + "*')");
            return b.ToString();
        }

        /// <summary>
        /// QryDeleteDoubleUser
        /// Löscht alle Benutzeranmeldungen im Bereich der VmSta-user,
        /// die vor dem heutigen Tag angelegt wurden
        /// oder kein Anlagedatum haben
        /// </summary>
        /// <param name="strKeyUser_and_ProgVersion"></param>
        /// <returns></returns>
        public static string getSqlDeleteAlteAnmeldung(string strKeyUser_and_ProgVersion)
        {
            string[] astrKey = strKeyUser_and_ProgVersion.Split(";".ToCharArray(0, 1));
            var myLib = new gh_lib.ClassMyLib();
            // This is a complete statement, unlike the where fragments, and it starts with "
            // DELETE".
            var b = new System.Text.StringBuilder(" DELETE FROM ").Append(kTAB_BERECHTIGUNG);
            b.Append(" where ").Append(getSqlWhereBereichUser()).Append(" AND (");
            // Rows with a NULL Anlage need their own branch, because the < comparison is never
            // true for NULL.
            b.Append(kFLD_ANLAGE_DATUM + " < " + myLib.doGetDbDate(DateTime.Now) + " OR ");
            b.Append(kFLD_ANLAGE_DATUM + " is null)");
            return b.ToString();
        }

        /// <summary>
        /// Query: gedibt die maximale Nr. für die VmSta-User
        /// siehe lID_WINDOWS_USER und lID_WINDOWS_USER_MAX
        /// </summary>
        public static string getSqlMaxAnmeldungID()
        {
            // The result is the largest session ID in use, or NULL when no session row exists.
            var b = new System.Text.StringBuilder(" SELECT MAX (",5);
            b.Append(kFLD_ID).Append(") FROM " + kTAB_BERECHTIGUNG);
            b.Append(" where " + getSqlWhereBereichUser());
            return b.ToString();
        }

        public static string getSqlGetUserKey(string strKeyUser_and_ProgVersion)
        {
            // Only the part of the key before the first ';' is matched, as a prefix of Passwort.
            string[] astrKey = strKeyUser_and_ProgVersion.Split(";".ToCharArray(0, 1));
            var b = new System.Text.StringBuilder(" SELECT " + kFLD_ID + " FROM " + kTAB_BERECHTIGUNG);
            b.Append(" where " + getSqlWhereBereichUser() + " AND ");
            b.Append(kFLD_PASSWORT + " like '" + doMaskSqlText(astrKey[0]) + "%'");
            return b.ToString();
        }

        /// <summary>
        /// Query: Liefert alle angemeldeten VmSta User
        /// </summary>
        /// <returns>String Query </returns>
        public static string getSqlAlleAngemeldet()
        {
                // getSqlWhereBereichUser returns no keyword, so " where " is added here.
                return getSqlQry() + " where " + getSqlWhereBereichUser();
        }

        /// <summary>
        /// Returns a bare condition without "where", so callers prefix " where " or " AND ". The
        /// output is "Berechtigung.ID &gt;= 10000 AND Berechtigung.ID &lt;= 10050".
        /// </summary>
        private static string getSqlWhereBereichUser()
        {
            var b = new System.Text.StringBuilder(kFLD_ID, 6);
            b.AppendFormat(" >= {0} AND ", lID_WINDOWS_USER);
            b.AppendFormat("{0} <= {1}", kFLD_ID, lID_WINDOWS_USER_MAX);
            return b.ToString();
        }


        public static string getSqlWhere(long l_ID)
        {
            var b = new System.Text.StringBuilder(" where ");
            b.Append(kFLD_ID + " = " + l_ID);
            return b.ToString();
        }


        /// <summary>
        /// The Anlage value is formatted by doGetDbDate and is not quoted here. Every other value
        /// is either a number or a masked, quoted text.
        /// </summary>
        public static string getSqlInsert(ref s_satz satz)
        {
            gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();
            var b = new System.Text.StringBuilder("INSERT INTO ");
            b.Append(kTAB_BERECHTIGUNG);
            b.Append(" (" + kID + ", ");
            b.Append(kIDD + ", ");
            b.Append(kPASSWORT + ", ");
            b.Append(kANLAGE + ") VALUES (");
            b.Append(satz.lID);
            b.Append(", " + satz.lIDD);
            b.Append(", '" + doMaskSqlText(satz.strPw) + "'");
            b.Append(", "+ myLib.doGetDbDate(satz.dtAnlageDatum)+ ") ");
            return b.ToString();
        }


        /// <summary>
        /// Sets Passwort and Anlage for the row with satz.lID, while lIDD is left unchanged. The
        /// date is written in DateTime's default text form inside quotes, not through doGetDbDate
        /// as in getSqlInsert.
        /// </summary>
        public static string getSqlUpdate(ref s_satz satz)
        {
            var b = new System.Text.StringBuilder("UPDATE ");
            b.Append(kTAB_BERECHTIGUNG);
            b.Append(" SET " + kFLD_PASSWORT + " = '" + doMaskSqlText(satz.strPw) + "'");
            b.Append(", " + kFLD_ANLAGE_DATUM + " = '" + satz.dtAnlageDatum + "'");
            b.Append(" WHERE " + kFLD_ID + " = " + satz.lID);
            return b.ToString();
        }

        /// <summary>
        /// Function um einen spezifischen Wert in der Datenbanktabelle
        /// zu verändern. 
        /// lID..der Wert von Feldname 'kID' 
        /// strWert ...der Wert an der Stelle von Feldname 'kPASSWORT'
        /// </summary>
        public static string getSqlUpdate(long lID, string strWert)
        {
            // For example, getSqlUpdate(lID_DB_VERSION, kDB_VERSION_6) yields UPDATE Berechtigung
            // SET Berechtigung.Passwort = 'DB_V6' WHERE Berechtigung.ID = 80006.
            var b = new System.Text.StringBuilder("UPDATE ");
            b.Append(kTAB_BERECHTIGUNG);
            b.Append(" SET " + kFLD_PASSWORT + " = '" + doMaskSqlText(strWert) + "'");
            b.Append(" WHERE " + kFLD_ID + " = " + lID);
            return b.ToString();
        }

        public static string getQryCount(string strWhere)
        {
            // strWhere is appended verbatim and must carry its own leading space and keyword. For
            // example, getSqlWhere(5) gives "select count(*) from Berechtigung where
            // Berechtigung.ID = 5".
            var b = new System.Text.StringBuilder("select count(*) from ");
            b.Append(kTAB_BERECHTIGUNG);
            b.Append(strWhere);
            return b.ToString();
        }

        /// <summary>
        /// This is the same quote doubling as in the Benutzer class, and a null input stays null.
        /// </summary>
        private static string doMaskSqlText(string strText)
        {
            return strText == null ? null : strText.Replace("'", "''");
        }
    }
}
