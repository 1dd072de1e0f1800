/*
 * Holds a fourteen-column record for table TKnd (a numeric key plus thirteen text fields), with
 * column-name constants and column positions, and builds SQL statement text from them. The static
 * builders join the bare column constants with record values. Text values go inside single quotes
 * after sqlText doubles any embedded quote, and numbers go in unquoted. The select builders list
 * columns in the order the KCOL constants number. getSqlWhere, getSqlWhereKdNr and
 * getSqlWhereKdName begin with a space and "where", so their text can be appended directly to a
 * select.
 */
using System;

namespace QuadaRix.SQL
{
    class Class_Sql_Kunde
    {
        #region ==================================================  Data  ==========================================================================

        /// <summary>
        /// The key sits in keyKnd and the thirteen text values sit in private fields behind
        /// properties. Every getter returns a single space " " when its field is null or empty. So
        /// a default s_satz reads back " " for every text field, and the insert and update builders
        /// write ' ' rather than '' for any blank value.
        /// </summary>
        public struct s_satz
        {
            /// <summary>
            /// Public key field. Because s_key is a struct, lKndNr is 0 until it is assigned.
            /// </summary>
            public s_key keyKnd;
            private string strKndNNm;
            private string strKndVNm;
            private string strKndStr;
            private string strKndHsNr;
            private string strKndPlz;
            private string strKndOrt;
            private string strKndTel1;
            private string strKndTel2;
            private string strKndFax;
            private string strKndAnr;
            private string strKndBAnr;
            private string strKndBmk;
            private string strKndZHd;


            /// <summary>
            /// All thirteen properties follow this pattern: the setter stores the value unchanged,
            /// null included, and the getter substitutes " " for null or "".
            /// </summary>
            public string StrKndNNm
            {
                get
                {
                    if(string.IsNullOrEmpty(this.strKndNNm))
                        return " ";
                    return this.strKndNNm;
                }
                set { this.strKndNNm = value; }
            }

            public string StrKndVNm
            {
                get
                {
                    if(string.IsNullOrEmpty(this.strKndVNm))
                        return " ";
                    return this.strKndVNm;
                }
                set { this.strKndVNm = value; }
            }

            public string StrKndStr
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndStr))
                        return " ";
                    return this.strKndStr;
                }
                set { this.strKndStr = value; }
            }

            public string StrKndHsNr
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndHsNr))
                        return " ";
                    return this.strKndHsNr;
                }
                set { this.strKndHsNr = value; }
            }

            public string StrKndPlz
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndPlz))
                        return " ";
                    return this.strKndPlz;
                }
                set { this.strKndPlz = value; }
            }

            public string StrKndOrt
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndOrt))
                        return " ";
                    return this.strKndOrt;
                }
                set { this.strKndOrt = value; }
            }

            public string StrKndTel1
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndTel1))
                        return " ";
                    return this.strKndTel1;
                }
                set { this.strKndTel1 = value; }
            }

            public string StrKndTel2
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndTel2))
                        return " ";
                    return this.strKndTel2;
                }
                set { this.strKndTel2 = value; }
            }

            public string StrKndFax
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndFax))
                        return " ";
                    return this.strKndFax;
                }
                set { this.strKndFax = value; }
            }

            public string StrKndAnr
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndAnr))
                        return " ";
                    return this.strKndAnr;
                }
                set { this.strKndAnr = value; }
            }

            public string StrKndBAnr
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndBAnr))
                        return " ";
                    return this.strKndBAnr;
                }
                set { this.strKndBAnr = value; }
            }

            public string StrKndBmk
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndBmk))
                        return " ";
                    return this.strKndBmk;
                }
                set { this.strKndBmk = value; }
            }

            public string StrKndZHd
            {
                get
                {
                    if (string.IsNullOrEmpty(this.strKndZHd))
                        return " ";
                    return this.strKndZHd;
                }
                set { this.strKndZHd = value; }
            }
        }

        /// <summary>
        /// Wraps the key value alone. getSqlWhere takes this struct and getSqlWhereKdNr takes a
        /// long, and both produce the same text.
        /// </summary>
        public struct s_key
        {
            public Int64 lKndNr;
        }

        #region Table: TKnd
        /// <summary>
        /// Table and bare column names. Every statement built in this class uses these unqualified
        /// names.
        /// </summary>
        public const string kTAB_KUNDE = "TKnd";
        public const string kKndNr = "KndNr";
        public const string kKndNNm = "KndNNm";
        public const string kKndVNm = "KndVNm";
        public const string kKndStr = "KndStr";
        public const string kKndHsNr = "KndHsNr";
        public const string kKndPlz = "KndPlz";
        public const string kKndOrt = "KndOrt";
        public const string kKndTel1 = "KndTel1";
        public const string kKndTel2 = "KndTel2";
        public const string kKndFax = "KndFax";
        public const string kKndAnr = "KndAnr";
        public const string kKndBAnr = "KndBAnr";
        public const string kKndBmk = "KndBmk";
        public const string kKndZHd = "KndZHd";

        /// <summary>
        /// Table-qualified forms built at compile time; for example, kFLD_KndOrt is "TKnd.KndOrt".
        /// </summary>
        public const string kFLD_KndNr = kTAB_KUNDE + "." + kKndNr;
        public const string kFLD_KndNNm = kTAB_KUNDE + "." + kKndNNm;
        public const string kFLD_KndVNm = kTAB_KUNDE + "." + kKndVNm;
        public const string kFLD_KndStr = kTAB_KUNDE + "." + kKndStr;
        public const string kFLD_KndHsNr = kTAB_KUNDE + "." + kKndHsNr;
        public const string kFLD_KndPlz = kTAB_KUNDE + "." + kKndPlz;
        public const string kFLD_KndOrt = kTAB_KUNDE + "." + kKndOrt;
        public const string kFLD_KndTel1 = kTAB_KUNDE + "." + kKndTel1;
        public const string kFLD_KndTel2 = kTAB_KUNDE + "." + kKndTel2;
        public const string kFLD_KndFax = kTAB_KUNDE + "." + kKndFax;
        public const string kFLD_KndAnr = kTAB_KUNDE + "." + kKndAnr;
        public const string kFLD_KndBAnr = kTAB_KUNDE + "." + kKndBAnr;
        public const string kFLD_KndBmk = kTAB_KUNDE + "." + kKndBmk;
        public const string kFLD_KndZHd = kTAB_KUNDE + "." + kKndZHd;

        private s_satz satz;

        // Ausgelesene Spalten !
        public const Int16 KCOL_KndNr = 0;
        /// <summary>
        /// Zero-based position of each column in the select list of getSqlQry, from KndNr at 0 to
        /// KndZHd at 13. Reordering that select list means renumbering these. The first three
        /// positions also hold for getSqlQry_Small_KdNr, and the first two hold for
        /// getSqlQry_NName.
        /// </summary>
        public const Int16 KCOL_KndNNm = 1;
        public const Int16 KCOL_KndVNm = 2;
        public const Int16 KCOL_KndStr = 3;
        public const Int16 KCOL_KndHsNr = 4;
        public const Int16 KCOL_KndPlz = 5;
        public const Int16 KCOL_KndOrt = 6;
        public const Int16 KCOL_KndTel1 = 7;
        public const Int16 KCOL_KndTel2 = 8;
        public const Int16 KCOL_KndFax = 9;
        public const Int16 KCOL_KndAnr = 10;
        public const Int16 KCOL_KndBAnr = 11;
        public const Int16 KCOL_KndBmk = 12;
        public const Int16 KCOL_KndZHd = 13;


        public Class_Sql_Kunde() {

            // new s_satz() already gives key 0 and null strings. Whether the fields hold null or
            // the "" assigned below, the getters report " " for each text field.
            this.satz = new s_satz();
            this.satz.keyKnd.lKndNr = 0;
            this.satz.StrKndNNm     = "";
            this.satz.StrKndVNm     = "";
            this.satz.StrKndStr     = "";
            this.satz.StrKndHsNr    = "";
            this.satz.StrKndPlz     = "";
            this.satz.StrKndOrt     = "";
            this.satz.StrKndTel1    = "";
            this.satz.StrKndTel2    = "";
            this.satz.StrKndFax     = "";
            this.satz.StrKndAnr     = "";
            this.satz.StrKndBAnr    = "";
            this.satz.StrKndBmk     = "";
            this.satz.StrKndZHd     = "";
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal; for example, a'b
        /// becomes a''b. A null returns null, and StringBuilder.Append of a null string appends
        /// nothing, so the literal becomes ''. Values taken from s_satz properties are never null,
        /// because the getters substitute " ".
        /// </summary>
        private static string sqlText(string strValue) {
            if (strValue == null)
                return strValue;
            return strValue.Replace("'", "''");
        }

        /// <summary>
        /// Selects all fourteen columns from TKnd with no filter, giving "select KndNr, KndNNm,
        /// ..., KndZHd from TKnd". The column order here defines the KCOL positions.
        /// </summary>
        public static string getSqlQry() {

            System.Text.StringBuilder strBuilder  = new System.Text.StringBuilder("select ");

            strBuilder.Append(kKndNr);      strBuilder.Append(", ");
            strBuilder.Append(kKndNNm);     strBuilder.Append(", ");
            strBuilder.Append(kKndVNm);     strBuilder.Append(", ");
            strBuilder.Append(kKndStr);     strBuilder.Append(", ");
            strBuilder.Append(kKndHsNr);    strBuilder.Append(", ");
            strBuilder.Append(kKndPlz);     strBuilder.Append(", ");
            strBuilder.Append(kKndOrt);     strBuilder.Append(", ");
            strBuilder.Append(kKndTel1);    strBuilder.Append(", ");
            strBuilder.Append(kKndTel2);    strBuilder.Append(", ");
            strBuilder.Append(kKndFax);     strBuilder.Append(", ");
            strBuilder.Append(kKndAnr);     strBuilder.Append(", ");
            strBuilder.Append(kKndBAnr);    strBuilder.Append(", ");
            strBuilder.Append(kKndBmk);     strBuilder.Append(", ");
            strBuilder.Append(kKndZHd);


            strBuilder.Append(" from ");    strBuilder.Append(kTAB_KUNDE);

            return strBuilder.ToString();
        }

        /// <summary>
        /// Selects only the key and the two name columns, at positions 0, 1 and 2.
        /// </summary>
        public static string getSqlQry_Small_KdNr() {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder("select ");

            strBuilder.Append(kKndNr);          strBuilder.Append(", ");
            strBuilder.Append(kKndNNm);         strBuilder.Append(", ");
            strBuilder.Append(kKndVNm);

            strBuilder.Append(" from ");        strBuilder.Append(kTAB_KUNDE);

            return strBuilder.ToString();
        }

        /// <summary>
        /// The condition KndNNm &gt; '' drops rows whose KndNNm is NULL, because any comparison
        /// with NULL is unknown in SQL. It also drops rows holding an empty string, since '' is not
        /// greater than ''.
        /// </summary>
        public static string getSqlQry_NName() {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder("select ");

            strBuilder.Append(kKndNr);      strBuilder.Append(", ");
            strBuilder.Append(kKndNNm);

            strBuilder.Append(" from ");    strBuilder.Append(kTAB_KUNDE);

            strBuilder.Append(" where ");   strBuilder.Append(kKndNNm); strBuilder.Append(" > ''");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Selects the key column alone, with no filter.
        /// </summary>
        public static string getQryKdNr() {

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder("select ");

            strBuilder.Append(kKndNr);

            strBuilder.Append(" from ");    strBuilder.Append(kTAB_KUNDE);

            return strBuilder.ToString();
        }

        /// <summary>
        /// The column list and the VALUES list must keep the same fourteen entries in the same
        /// order. The key goes in as a bare number and each text value is quoted after sqlText. For
        /// example, key 5 with no text set gives "VALUES (5, ' ', ' ', ...)". The ref parameter
        /// requires a variable argument, and the struct is only read.
        /// </summary>
        public static string getSqlInsert(ref s_satz satz) {

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            strBuilder.Append("INSERT INTO ");     strBuilder.Append(kTAB_KUNDE);                  strBuilder.Append(" (");
            strBuilder.Append(kKndNr);             strBuilder.Append(", ");
            strBuilder.Append(kKndNNm);            strBuilder.Append(", ");
            strBuilder.Append(kKndVNm);            strBuilder.Append(", ");
        strBuilder.Append(kKndStr);            strBuilder.Append(", ");
        strBuilder.Append(kKndHsNr);           strBuilder.Append(", ");
            strBuilder.Append(kKndPlz);            strBuilder.Append(", ");
            strBuilder.Append(kKndOrt);            strBuilder.Append(", ");
            strBuilder.Append(kKndTel1);           strBuilder.Append(", ");
            strBuilder.Append(kKndTel2);           strBuilder.Append(", ");
            strBuilder.Append(kKndFax);            strBuilder.Append(", ");
            strBuilder.Append(kKndAnr);            strBuilder.Append(", ");
            strBuilder.Append(kKndBAnr);           strBuilder.Append(", ");
            strBuilder.Append(kKndBmk);            strBuilder.Append(", ");
            strBuilder.Append(kKndZHd);            strBuilder.Append(") ");

            strBuilder.Append("VALUES (");
            // Appended through StringBuilder.Append(long), so the key appears as digits without
            // quotes.
            strBuilder.Append(satz.keyKnd.lKndNr); strBuilder.Append(", ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndNNm));      strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndVNm));      strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndStr));      strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndHsNr));     strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndPlz));      strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndOrt));      strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndTel1));     strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndTel2));     strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndFax));      strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndAnr));      strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndBAnr));     strBuilder.Append("', ");
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndBmk));      strBuilder.Append("', ");
            // The last value closes with "') " instead of a comma.
            strBuilder.Append("'");                strBuilder.Append(sqlText(satz.StrKndZHd));      strBuilder.Append("') ");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Sets all thirteen text columns and never changes KndNr; the key appears only in the
        /// WHERE part. For key 42 the statement ends "WHERE KndNr = 42". If no row has that key,
        /// the statement affects zero rows.
        /// </summary>
        public static string getSqlUpdate(ref s_satz satz) {

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            strBuilder.Append("UPDATE ");       strBuilder.Append(kTAB_KUNDE);
            strBuilder.Append(" SET ");         strBuilder.Append(kKndNNm);         strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndNNm));      strBuilder.Append("', ");
            // Append("") adds nothing; these calls only keep the columns aligned.
            strBuilder.Append("");              strBuilder.Append(kKndVNm);         strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndVNm));      strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndStr);         strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndStr));      strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndHsNr);        strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndHsNr));     strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndPlz);         strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndPlz));      strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndOrt);         strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndOrt));      strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndTel1);        strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndTel1));     strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndTel2);        strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndTel2));     strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndFax);         strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndFax));      strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndAnr);         strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndAnr));      strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndBAnr);        strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndBAnr));     strBuilder.Append("', ");
            strBuilder.Append("");              strBuilder.Append(kKndBmk);         strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndBmk));      strBuilder.Append("', ");
            // The last assignment has no trailing comma, and the following " WHERE" supplies the
            // separating space.
            strBuilder.Append("");              strBuilder.Append(kKndZHd);         strBuilder.Append(" = '");      strBuilder.Append(sqlText(satz.StrKndZHd));      strBuilder.Append("' ");

            // The key is compared as a bare number, matching the unquoted key written by
            // getSqlInsert.
            strBuilder.Append("");              strBuilder.Append(" WHERE ");       strBuilder.Append(kKndNr);      strBuilder.Append(" = ");           strBuilder.Append(satz.keyKnd.lKndNr);

            return strBuilder.ToString();
        }

        /// <summary>
        /// Returns a complete statement rather than a clause; for example, 7 gives "DELETE FROM
        /// TKnd WHERE KndNr = 7".
        /// </summary>
        public static string getSqlDelete(long lKdNr) {

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder("DELETE FROM ");

            strBuilder.Append(kTAB_KUNDE);
            strBuilder.Append(" WHERE ");
            strBuilder.Append(kKndNr);
            strBuilder.Append(" = ");

            strBuilder.Append(lKdNr);

            return strBuilder.ToString() ;
        }

        /// <summary>
        /// The table name is written literally rather than taken from kTAB_KUNDE, so changing that
        /// constant does not change this text.
        /// </summary>
        public static string getQryCount() {
            return "select count(*) from TKnd";
        }

        /// <summary>
        /// The table and column names are literal here as well. The single result value is NULL
        /// when TKnd has no rows.
        /// </summary>
        public static string getQryMax() {
            return "select max(KndNr) from TKnd";
        }

        /// <summary>
        /// The leading space lets the text be appended to a select, so getSqlQry() +
        /// getSqlWhereKdNr(7) gives "... from TKnd where KndNr = 7".
        /// </summary>
        public static string getSqlWhereKdNr(long lWhere) {

            System.Text.StringBuilder strBuilder  = new System.Text.StringBuilder(" where ");

            strBuilder.Append(kKndNr);  strBuilder.Append(" = ");   strBuilder.Append(lWhere);

            return strBuilder.ToString();
        }


        /// <summary>
        /// Unlike the other clause builders, this one has no leading space or "where" keyword and
        /// yields just "KndNr &lt;&gt; 0". The caller adds whatever joins it to a statement.
        /// Append(0L) writes the digit 0.
        /// </summary>
        public static string getSqlWhereKdNrNotMandant() {

            return new System.Text.StringBuilder(kKndNr).Append(" <> ").Append(0L).ToString();
        }

        /// <summary>
        /// Both names must match exactly, KndVNm first and KndNNm second, joined by "and". For
        /// example, ("A", "B") gives " where KndVNm = 'A' and KndNNm = 'B'". These arguments do not
        /// get the " " substitution: null or empty yields ''. A blank value stored through s_satz,
        /// by contrast, was written as ' '.
        /// </summary>
        public static string getSqlWhereKdName(string strVName, string strNName) {

            System.Text.StringBuilder strBuilder  = new System.Text.StringBuilder(" where ");

            strBuilder.Append(kKndVNm); strBuilder.Append(" = '");  strBuilder.Append(sqlText(strVName)); strBuilder.Append("' and ");
            strBuilder.Append(kKndNNm);strBuilder.Append(" = '");   strBuilder.Append(sqlText(strNName)); strBuilder.Append("'");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Produces the same text as getSqlWhereKdNr, but reads the number from the key struct.
        /// </summary>
        public static string getSqlWhere(s_key keyKd) {

            System.Text.StringBuilder strBuilder  = new System.Text.StringBuilder(" where ");

            strBuilder.Append(kKndNr);  strBuilder.Append(" = ");   strBuilder.Append(keyKd.lKndNr);

            return strBuilder.ToString();
        }

        #endregion
        #endregion
    }
}
