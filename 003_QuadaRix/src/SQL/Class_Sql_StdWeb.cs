/*
 * Builds SQL text for the StdWeb table, whose hour entries share the base columns of
 * Class_Sql_StdZtl_Columns and add WindowsBenutzer and Status. The inherited constants supply the
 * column names, and rows travel in the inherited s_satz into getSqlInsert. A DtoRowWebStd is
 * matched by HZtMaNr and date. getSqlUpdStatusForWinUser narrows that match to the logged-on
 * Windows user, and getWhereWebNeu picks rows whose status text is Neu_0. The two ALTER statements
 * add the WindowsBenutzer and Status columns.
 */
using System.Text;
using QuadaRix.Container;
using gh_lib;

namespace QuadaRix.SQL {
    public class Class_Sql_StdWeb : Class_Sql_StdZtl_Columns {
        public const string kTAB_STD_ZETTEL_WEB = "StdWeb";

        /// <summary>
        /// Table-qualified forms of the inherited column names; the statements in this class use
        /// the bare names.
        /// </summary>
        public const string kFLD_ID = kTAB_STD_ZETTEL_WEB + "." + kID;
        public const string kFLD_HZtMaNr = kTAB_STD_ZETTEL_WEB + "." + kHZtMaNr;
        public const string kFLD_DZtAftNr = kTAB_STD_ZETTEL_WEB + "." + kDZtAftNr;
        public const string kFLD_DZtKstNr = kTAB_STD_ZETTEL_WEB + "." + kDZtKstNr;
        public const string kFLD_DZtNtz = kTAB_STD_ZETTEL_WEB + "." + kDZtNtz;
        public const string kFLD_DZtStd = kTAB_STD_ZETTEL_WEB + "." + kDZtStd;
        public const string kFLD_DZtStdB = kTAB_STD_ZETTEL_WEB + "." + kDZtStdB;
        public const string kFLD_HZtDt = kTAB_STD_ZETTEL_WEB + "." + kHZtDt;
        public const string kFLD_AenderungAm = kTAB_STD_ZETTEL_WEB + "." + kAenderungAm;
        public const string kFLD_kDZtabgerufen = kTAB_STD_ZETTEL_WEB + "." + kDZtabgerufen;
        public const string kFLD_kDnameErfasser = kTAB_STD_ZETTEL_WEB + "." + kDZnameErfasser;
        public const string kFLD_kDZtneu= kTAB_STD_ZETTEL_WEB + "." + kDZtneu;

        public const string kEINTRAEGE = "Eintraege";
        public const string kWINDOWSBENUTZER = "WindowsBenutzer";
        public const string kSTATUS = "Status";

        private Class_Sql_StdWeb() { }

        /// <summary>
        /// Doubles single quotes; null passes through and ends up as the empty literal ''.
        /// </summary>
        private static string sqlStr(string str) {
            return str == null ? str : str.Replace("'", "''");
        }

        /// <summary>
        /// This column order fixes the read positions: 14 columns, ID first and Status last.
        /// </summary>
        public static string getSqlQry() {
            StringBuilder qry = new StringBuilder("select ");
            qry.Append(kID);
            qry.Append(", " + kHZtMaNr);
            qry.Append(", " + kDZtAftNr);
            qry.Append(", " + kDZtKstNr);
            qry.Append(", " + kDZtNtz);
            qry.Append(", " + kDZtStd);
            qry.Append(", " + kDZtStdB);
            qry.Append(", " + kDZtabgerufen);
            qry.Append(", " + kDZnameErfasser);
            qry.Append(", " + kDZtneu);
            qry.Append(", " + kHZtDt);
            qry.Append(", " + kAenderungAm);
            qry.Append(", " + kWINDOWSBENUTZER);
            qry.Append(", " + kSTATUS);
            qry.Append(" from " + kTAB_STD_ZETTEL_WEB);
            return qry.ToString();
        }  //  ende sqlQry

        /// <summary>
        /// The date is rendered by ClassMyLib.doGetDbDate, the same call getSqlInsert uses when
        /// writing HZtDt. There is no filter on user or status here.
        /// </summary>
        public static string getWhereZuUebernahme(DtoRowWebStd rowWebStd) {
            string strPhpDat = new ClassMyLib().doGetDbDate(rowWebStd.DtHZtDt);
            StringBuilder qry = new StringBuilder(" WHERE ");
            qry.Append(kHZtMaNr + " = " + rowWebStd.LMaNr);
            qry.Append(" AND " + kHZtDt + " = " + strPhpDat);
            return qry.ToString();
        }

        public static string getQryCount() {
            return "select count(*) from " + kTAB_STD_ZETTEL_WEB;
        }

        public static string getWhereWebNeu() {
            // The capacity argument only presizes the buffer. enumStatus.Neu_0.ToString() yields
            // the member name, so Status is compared as text against "Neu_0".
            StringBuilder qry = new StringBuilder(" WHERE ", 5);
            qry.Append(kSTATUS + " = '" + enumStatus.Neu_0.ToString() + "'");
            return qry.ToString();
        }

        public static string getSqlInsert(ref s_satz satz) {
            // Two decimals, with any comma replaced by a point, so the literal stays valid SQL
            // under a decimal-comma culture: 7.5 formats as "7,50" there and becomes 7.50. The
            // format has no group separators, so 1234.5 stays 1234.50.
            string strDZtStd = satz.sDZtStd.mDZtStd.ToString("####0.00").Replace(",", ".");
            string strDZtStdB = satz.sDZtStd.mDZtStdB.ToString("####0.00").Replace(",", ".");
            StringBuilder qry = new StringBuilder("INSERT INTO " + kTAB_STD_ZETTEL_WEB);
            qry.Append(" (" + kID + ", ");
            qry.Append(kHZtMaNr + ", ");
            qry.Append(kDZtAftNr + ", ");
            qry.Append(kDZtKstNr + ", ");
            qry.Append(kDZtNtz + ", ");
            qry.Append(kDZtStd + ", ");
            qry.Append(kDZtStdB + ", ");
            qry.Append(kDZtabgerufen + ", ");
            qry.Append(kDZnameErfasser + ", ");
            qry.Append(kDZtneu + ", ");
            qry.Append(kHZtDt + ", ");
            qry.Append(kWINDOWSBENUTZER + ", ");
            qry.Append(kSTATUS + ", ");
            qry.Append(kAenderungAm + ") VALUES ( ");

            // The ID comes from the caller's struct; the statement does not generate one.
            qry.Append(satz.keyID.lID + ", ");
            qry.Append(satz.keyAuft.lHZtMaNr + ", ");
            qry.Append("'" + sqlStr(satz.keyAuft.strDZtAftNr) + "', ");
            qry.Append(satz.keyAuft.lDZtKstNr + ", ");
            // StrDZtNtz yields a single blank for null or empty, so the column receives ' ' rather
            // than ''.
            qry.Append("'" + sqlStr(satz.StrDZtNtz) + "', ");
            qry.Append(strDZtStd + ", ");
            qry.Append(strDZtStdB + ", ");
            qry.Append(satz.sWeb.lDZtabgerufen + ", ");
            qry.Append("'" + sqlStr(satz.sWeb.strDZtNameErfasser) + "', ");
            qry.Append(satz.sWeb.lDZtneu + ", ");
            // The date is written in the database date format.
            qry.Append(new ClassMyLib().doGetDbDate(satz.keyAuft.dtHZtDt) + ", ");
            qry.Append("'" + sqlStr(satz.sWeb.strWindowsBenutzer) + "', ");
            // The status string is written as given; getWhereWebNeu finds the row only if it
            // equals the text Neu_0.
            qry.Append("'" + sqlStr(satz.sWeb.strStatus) + "', ");
            qry.Append("Now() ) ");            
            return qry.ToString();
        }  //  ende sqlInsert

        /// <summary>
        /// Updates every row with the HZtMaNr and date of rowWebStd whose WindowsBenutzer equals
        /// the current Environment.UserName; rows of other users with the same key keep their
        /// status. The ref parameter is only read.
        /// </summary>
        public static string getSqlUpdStatusForWinUser(ref DtoRowWebStd rowWebStd, string strStatus) {
            StringBuilder qry = new StringBuilder("UPDATE " + kTAB_STD_ZETTEL_WEB);    
            qry.Append(" SET " + kSTATUS + " = '" + sqlStr(strStatus) + "', ");
            qry.Append(kAenderungAm + " = Now() ");
            qry.Append(getWhereZuUebernahme(rowWebStd));
            qry.Append(" AND ");
            qry.Append(kWINDOWSBENUTZER + " = '" + sqlStr(System.Environment.UserName) + "' ");
            return qry.ToString();
        }  //  ende getSqlUpdStatusForWinUser

        public static string getSqlAlterAdd_WindowsBenutzer() {
            StringBuilder qry = new StringBuilder("ALTER TABLE " + kTAB_STD_ZETTEL_WEB);            
            qry.Append(" ADD COLUMN " + kWINDOWSBENUTZER + " TEXT(50) ");
            return qry.ToString();
        }

        /// <summary>
        /// TEXT(15) fits the longest enum member name, Bearbeitung_1, at 13 characters.
        /// </summary>
        public static string getSqlAlterAdd_Status() {
            StringBuilder qry = new StringBuilder("ALTER TABLE " + kTAB_STD_ZETTEL_WEB);
            qry.Append(" ADD COLUMN " + kSTATUS + " TEXT(15) ");
            return qry.ToString();
        }

        /// <summary>
        /// Stored in Status as member-name text, as getWhereWebNeu's ToString call shows, so
        /// renaming a member changes the text that queries compare against.
        /// </summary>
        public enum enumStatus {            
            /// <summary>
            /// Grün, zum Uebernehmen
            /// </summary>
            Neu_0,
            /// <summary>
            /// Gelb, noch nicht alle Rows übernommen
            /// </summary>
            Bearbeitung_1,
            /// <summary>
            /// Rot, alles erledigt. wartet auf Erlaubnis zu löschen
            /// </summary>
            Erledigt_2,
            /// <summary>
            /// Durchgestrichen, Web ist gelöscht
            /// </summary>
            Geloescht_3            
        }
    }
}
