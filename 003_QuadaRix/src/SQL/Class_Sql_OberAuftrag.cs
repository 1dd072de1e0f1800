/*
 * Builds SQL text for the TOberAuftrag table, which stores an order number (OberAftNr) with a
 * description and a customer number. Every member is a static helper that returns a string for a
 * caller to execute; none opens a connection. Text values pass through sqlStr before they are
 * placed between single quotes. The insert and update stamp AenderungAm with the database's Now()
 * instead of the struct's dtAenderungAm. Some helpers return only fragments, such as a where
 * clause or a bare DELETE, which callers join with other strings.
 */
using System;
using System.Text;

namespace QuadaRix.SQL {
    class Class_Sql_OberAuftrag {
        public const string kTAB_OBER_AUFTRAG = "TOberAuftrag";
        protected const string kLNG_AUFT_NR = " VARCHAR (50)";

        public const string kOberAftNr = "OberAftNr";
        public const string kAftBz = "AftBz";
        public const string kAftKndNr = "AftKndNr";
        public const string kAenderungAm = "AenderungAm";

        /// <summary>
        /// Table-qualified forms of the column names, used where another table takes part in the
        /// same statement so that each column reference names its table.
        /// </summary>
        public const string kFLD_OberAftNr = kTAB_OBER_AUFTRAG + ".OberAftNr";
        public const string kFLD_AftBz = kTAB_OBER_AUFTRAG + ".AftBz";
        public const string kFLD_AftKndNr = kTAB_OBER_AUFTRAG + ".AftKndNr";

        /// <summary>
        /// Zero-based positions in the result of getSqlQry, which selects OberAftNr, AftBz,
        /// AftKndNr and AenderungAm in that order; if that select order changes, these indices must
        /// change with it.
        /// </summary>
        public const short KCOL_kOberAftNr = 0;
        public const short KCOL_kAftBz = 1;
        public const short KCOL_kAftKndNr = 2;
        public const short KCOL_kAenAm = 3;

        /// <summary>
        /// Private constructor: the class holds only constants and static methods and is never
        /// instantiated.
        /// </summary>
        private Class_Sql_OberAuftrag() { }

        /// <summary>
        /// Value type that carries one TOberAuftrag row into getSqlInsert and getSqlUpdate; neither
        /// reads dtAenderungAm, since both write Now().
        /// </summary>
        public struct s_satz {
            private string strOberAftNr;
            private string strAftBz;
            private long lAftKndNr;
            public DateTime dtAenderungAm;

            public string StrOberAftNr {
                get {
                    // Null and empty both read as "", so SQL built from this property gets an
                    // empty literal, never a null.
                    if (string.IsNullOrEmpty(this.strOberAftNr)) {
                        return "";
                    }
                    return this.strOberAftNr;
                }
                set {
                    this.strOberAftNr = value;
                }
            }

            public string StrAftBz {
                get {
                    if (string.IsNullOrEmpty(this.strAftBz)) {
                        return "";
                    }
                    return this.strAftBz;
                }
                set {
                    this.strAftBz = value;
                }
            }

            public long LAftKndNr {
                get {
                    return this.lAftKndNr;
                }
                set {
                    this.lAftKndNr = value;
                }
            }
        }  //  ende s_satz

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null is returned unchanged, and "'" + null + "'" then yields the empty
        /// literal ''.
        /// </summary>
        private static string sqlStr(string str) {
            return str == null ? str : str.Replace("'", "''");
        }

        public static string getSqlQry() {
            StringBuilder qry = new StringBuilder("select ");
            qry.Append(kOberAftNr);
            qry.Append(", " + kAftBz);
            qry.Append(", " + kAftKndNr);
            qry.Append(", " + kAenderungAm);
            qry.Append(" from " + kTAB_OBER_AUFTRAG);
            return qry.ToString();
        }

        /// <summary>
        /// Once the unique index from getSqlAlterAddPrimaryKeyOberAft exists, at most one row
        /// matches the quoted OberAftNr, so the result has zero or one customer number.
        /// </summary>
        public static string getSqlQry_KdNr(string strOberAftNr) {
            StringBuilder qry = new StringBuilder("select ");
            qry.Append(kAftKndNr);
            qry.Append(" from " + kTAB_OBER_AUFTRAG);
            qry.Append(" where " + kOberAftNr + "='" + sqlStr(strOberAftNr) + "'");
            return qry.ToString();
        }

        public static string getSqlQry_Bez(string strOberAftNr) {
            StringBuilder qry = new StringBuilder("select ");
            qry.Append(kAftBz);
            qry.Append(" from " + kTAB_OBER_AUFTRAG);
            qry.Append(" where " + kOberAftNr + "='" + sqlStr(strOberAftNr) + "'");
            return qry.ToString();
        }

        /// <summary>
        /// The inner join starts from the customer table, so entries whose AftKndNr has no matching
        /// customer are left out, and so are customers without entries. Result columns in order:
        /// number, description, customer number, then the two name columns of the customer table.
        /// </summary>
        public static string getSqlQry_MitKdName() {
            StringBuilder qry = new StringBuilder("select ");
            qry.Append(kFLD_OberAftNr);
            qry.Append(", " + kFLD_AftBz);
            qry.Append(", " + kFLD_AftKndNr);
            qry.Append(", " + Class_Sql_Kunde.kFLD_KndNNm);
            qry.Append(", " + Class_Sql_Kunde.kFLD_KndVNm);
            qry.Append(" from " + Class_Sql_Kunde.kTAB_KUNDE);
            qry.Append(" INNER JOIN " + kTAB_OBER_AUFTRAG);
            qry.Append(" ON " + Class_Sql_Kunde.kFLD_KndNr + "=" + kFLD_AftKndNr);
            return qry.ToString();
        }

        public static string getSqlQryOberAftNr() {
            StringBuilder qry = new StringBuilder("select ");
            qry.Append(kOberAftNr);
            qry.Append(" from " + kTAB_OBER_AUFTRAG);
            return qry.ToString();
        }

        /// <summary>
        /// The customer number goes in as an unquoted numeric literal, and the text fields go
        /// through sqlStr. With a default struct the row gets '' for both texts and 0 as customer
        /// number, because the properties turn null into "".
        /// </summary>
        public static string getSqlInsert(ref s_satz satz) {
            StringBuilder qry = new StringBuilder("INSERT INTO " + kTAB_OBER_AUFTRAG);
            qry.Append(" (" + kOberAftNr + ", ");
            qry.Append(kAftBz + ", ");
            qry.Append(kAftKndNr + ", ");
            qry.Append(kAenderungAm + ") VALUES (");
            qry.Append("'" + sqlStr(satz.StrOberAftNr) + "', ");
            qry.Append("'" + sqlStr(satz.StrAftBz) + "', ");
            qry.Append(satz.LAftKndNr + ", ");
            qry.Append("Now())");
            return qry.ToString();
        }

        /// <summary>
        /// OberAftNr only selects the row, so this statement cannot change the number itself; if no
        /// row has that number, nothing is updated.
        /// </summary>
        public static string getSqlUpdate(ref s_satz satz) {
            StringBuilder qry = new StringBuilder("UPDATE " + kTAB_OBER_AUFTRAG);
            qry.Append(" SET " + kAftKndNr + " = " + satz.LAftKndNr);
            qry.Append(", " + kAftBz + " = " + "'" + sqlStr(satz.StrAftBz) + "'");
            qry.Append(", " + kAenderungAm + " = Now()");
            qry.Append(" WHERE " + kFLD_OberAftNr + " = '" + sqlStr(satz.StrOberAftNr) + "'");
            return qry.ToString();
        }

        public static string getQryCount() {
            return "select count(*) from " + kTAB_OBER_AUFTRAG;
        }

        /// <summary>
        /// Moves every entry from one customer number to another; for example (17, 42) gives UPDATE
        /// TOberAuftrag SET AftKndNr = 42 WHERE AftKndNr = 17.
        /// </summary>
        public static string getSqlRenameKunde(long lKdNr_oldValue, long lKdNr_newValue) {
            StringBuilder qry = new StringBuilder("UPDATE " + kTAB_OBER_AUFTRAG);
            qry.Append(" SET " + kAftKndNr + " = " + lKdNr_newValue);
            qry.Append(" WHERE " + kAftKndNr + " = " + lKdNr_oldValue);
            return qry.ToString();
        }

        /// <summary>
        /// The trailing space lets a caller append a where fragment directly; run as is, the
        /// statement deletes every row of the table.
        /// </summary>
        public static string getSqlDelete() {
            StringBuilder qry = new StringBuilder("DELETE FROM " + kTAB_OBER_AUFTRAG + " ");
            return qry.ToString();
        }

        /// <summary>
        /// Returns the condition without the WHERE keyword, unlike getSqlWhereKdNr, so the caller
        /// must supply it. The capacity argument only sets the initial buffer size, and the builder
        /// grows as needed.
        /// </summary>
        public static string getSqlWhereOberAft(string strOberAuftNr) {
            StringBuilder sb = new StringBuilder(kOberAftNr, 4);
            sb.Append(" = '" + sqlStr(strOberAuftNr) + "'");
            return sb.ToString();
        }

        public static string getSqlWhereKdNr(long lKdNr) {
            StringBuilder qry = new StringBuilder(" where ");
            qry.Append(kAftKndNr + " = " + lKdNr);
            return qry.ToString();
        }

        /// <summary>
        /// OberAftNr has no key in this statement; its uniqueness comes only from the separate
        /// index that getSqlAlterAddPrimaryKeyOberAft creates.
        /// </summary>
        public static string getSqlCreateTableOberAft() {
            StringBuilder qry = new StringBuilder("CREATE TABLE " + kTAB_OBER_AUFTRAG + "(");
            qry.Append(kOberAftNr + " VARCHAR(50),");
            qry.Append(kAftBz + " VARCHAR(255),");
            qry.Append(kAftKndNr + " LONG,");
            qry.Append(kAenderungAm + " datetime)");
            return qry.ToString();
        }

        public static string getSqlAlterAddPrimaryKeyOberAft() {
            StringBuilder qry = new StringBuilder("CREATE UNIQUE INDEX primKey ON ");
            qry.Append(kTAB_OBER_AUFTRAG + " (");
            qry.Append(kOberAftNr + ")");
            return qry.ToString();
        }

        /// <summary>
        /// References KndNr of the customer table, so both tables must exist before this statement
        /// runs.
        /// </summary>
        public static string getSqlAlterAddForeignKeyKdNr() {
            StringBuilder qry = new StringBuilder("ALTER TABLE " + kTAB_OBER_AUFTRAG);
            qry.Append(" ADD CONSTRAINT fkKunde FOREIGN KEY (" + kAftKndNr);
            qry.Append(") REFERENCES " + Class_Sql_Kunde.kTAB_KUNDE);
            qry.Append(" (" + "KndNr" + ")");
            return qry.ToString();
        }
    }  //  ende class
}
