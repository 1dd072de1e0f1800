/*
 * Builds SQL text for the Benutzer table, where each row holds a number key, a name and a
 * password. Selects and where fragments use table-qualified column names, while insert, update and
 * delete use bare ones. A caller joins a select from getSqlQry or getSqlQryName to one of the
 * where fragments, which begin with " where ". Text values pass through doMaskSqlText before they
 * are placed between single quotes, and numbers are appended as they are.
 */
using System;

namespace QuadaRix.SQL
{
    class Class_Sql_Benutzer
    {
        /// <summary>
        /// Key of one row: lNr is the Nr column, which getSqlUpdate and getSqlDelete match in their
        /// WHERE clause.
        /// </summary>
        public struct s_key
        {
            public long lNr;
        }

        /// <summary>
        /// One full row. getSqlInsert writes all three values, but getSqlUpdate writes only strPw.
        /// </summary>
        public struct s_satz
        {
            public s_key key;
            public string strName;
            public string strPw;
        }
        public const string kTAB_BENUTZER   = "Benutzer";
        public const string kNR             = "Nr";
        public const string kBENUTZER_NAME  = "Name";
        public const string kPASSWORT       = "Passwort";

        /// <summary>
        /// The qualified forms, such as "Benutzer.Nr", are used only in the select list and the
        /// where fragments.
        /// </summary>
        private const string kFLD_NR            = kTAB_BENUTZER + "." + kNR;
        private const string kFLD_NAME          = kTAB_BENUTZER + "." + kBENUTZER_NAME;
        private const string kFLD_PASSWORT      = kTAB_BENUTZER + "." + kPASSWORT;


        public static string getSqlQry()
        {
            var b = new System.Text.StringBuilder("select ");
            b.Append(kFLD_NR);
            b.Append(", " + kFLD_NAME);
            b.Append(", " + kFLD_PASSWORT);
            b.Append(" from " + kTAB_BENUTZER);
            return b.ToString();
        }

        /// <summary>
        /// The column is unqualified here, unlike in getSqlQry.
        /// </summary>
        public static string getSqlQryName()
        {
            var b = new System.Text.StringBuilder("select ");
            b.Append(kBENUTZER_NAME);
            b.Append(" from " + kTAB_BENUTZER);
            return b.ToString();
        }


        /// <summary>
        /// Both values are masked. For example, a name O'Neil becomes Benutzer.Name = 'O''Neil'.
        /// </summary>
        public static string getWhereBenutzerPasswort(string strName, string strPasswort)
        {
            var b = new System.Text.StringBuilder(" where ");
            b.Append(kFLD_NAME + " = '" + doMaskSqlText(strName) + "' and ");
            b.Append(kFLD_PASSWORT + " = '" + doMaskSqlText(strPasswort) + "'");
            return b.ToString();
        }


        public static string getWhereBenutzer(string strName)
        {
            var b = new System.Text.StringBuilder(" where ");
            b.Append(kFLD_NAME + " = '" + doMaskSqlText(strName) + "'");
            return b.ToString();
        }

        /// <summary>
        /// The ref struct is only read. For lNr 7, name "Ann" and password "x" the result is INSERT
        /// INTO Benutzer (Nr, Name, Passwort) VALUES (7, 'Ann', 'x') with a trailing space. A null
        /// name becomes '' because concatenating null adds nothing.
        /// </summary>
        public static string getSqlInsert(ref s_satz satz)
        {
            var b = new System.Text.StringBuilder("INSERT INTO ");
            b.Append(kTAB_BENUTZER);
            b.Append(" (" + kNR + ", ");
            b.Append(kBENUTZER_NAME + ", ");
            b.Append(kPASSWORT + ") VALUES (");
            b.Append(satz.key.lNr);
            b.Append(", '" + doMaskSqlText(satz.strName) + "'");
            b.Append(", '" + doMaskSqlText(satz.strPw) + "') ");
            return b.ToString();
        }

        /// <summary>
        /// Only the password changes, and the row is found by Nr, so strName is ignored.
        /// </summary>
        public static string getSqlUpdate(ref s_satz satz)
        {
            var b = new System.Text.StringBuilder("UPDATE ");
            b.Append(kTAB_BENUTZER);
            b.Append(" SET " + kPASSWORT + " = '" + doMaskSqlText(satz.strPw) + "'");
            b.Append(" WHERE " + kNR + " = " + satz.key.lNr);
            return b.ToString();
        }

        public static string getSqlDelete(s_key key)
        {
            var b = new System.Text.StringBuilder("DELETE FROM ");
            b.Append(kTAB_BENUTZER);
            b.Append(" WHERE " + kNR + " = " + key.lNr);
            return b.ToString();
        }

        public static string getQryCount()
        {
            var strSql = "select count(*) from Benutzer";
            return strSql;
        }

        /// <summary>
        /// In SQL, MAX over an empty table returns NULL rather than a number.
        /// </summary>
        public static string getQryMax()
        {
            var strSql = "select max(Nr) from Benutzer";
            return strSql;
        }

        /// <summary>
        /// This filters on Name, not on a number, and gives the same text as getWhereBenutzer.
        /// </summary>
        public static string getSqlWhere(string strWhere)
        {
            var b = new System.Text.StringBuilder(" where ");
            b.Append(kFLD_NAME + " = '" + doMaskSqlText(strWhere) + "'");
            return b.ToString();
        }

        /// <summary>
        /// For lWhere 3 the result is " where Benutzer.Nr = 3".
        /// </summary>
        public static string getSqlWhere(long lWhere)
        {
            var b = new System.Text.StringBuilder(" where ");
            b.Append(kFLD_NR + " = " + lWhere);
            return b.ToString();
        }

        /// <summary>
        /// Doubling each single quote keeps the value inside its quoted literal. A null input is
        /// returned as null.
        /// </summary>
        private static string doMaskSqlText(string strText)
        {
            return strText == null ? null : strText.Replace("'", "''");
        }

    }
}
