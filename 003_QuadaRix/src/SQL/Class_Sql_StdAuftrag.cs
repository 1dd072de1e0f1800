/*
 * Builds SQL text for the TStdZtlD table of standard orders but never runs it: a select of all
 * eight columns, insert and update statements filled from an s_satz record, a rename of an order
 * number across all rows, WHERE fragments by ID, by the three-part key or by order number, a row
 * count, and two schema changes. Each WHERE fragment starts with " where ", so a caller appends it
 * to the output of getSqlQry or getQryCount. Read results are addressed with the KCOL_* indices,
 * which follow the column order of getSqlQry. Text values pass through doEscapeSql before being
 * quoted, while numbers and IDs are appended as bare literals.
 */
using System.Text;
using QuadaRix.Berichte;

namespace QuadaRix.SQL
{
    /// <summary>
    /// Klasse Standardauftrag mit bestimmter Kostenstellennummer
    /// </summary>
    class Class_Sql_StdAuftrag
    {
        /// <summary>
        /// Name Tabelle
        /// </summary>
        public const string kTAB_STD_AUFTRAG = "TStdZtlD";
        /// <summary>
        /// Spalten der Tabelle
        /// </summary>
        /// 

        private const string kID = "ID";
        /// <summary>
        /// Bare column names are used in INSERT, UPDATE and the key WHERE; the kFLD_ forms below
        /// prefix them with the table name for queries where a name could be ambiguous.
        /// </summary>
        private const string kDZtNr = "DZtNr";
        private const string kDZtAftNr = "DZtAftNr";
        private const string kDZtKstNr = "DZtKstNr";
        private const string kDZtNtz = "DZtNtz";
        private const string kDZtStd = "DZtStd";
        private const string kDZtStdB = "DZtStdB";
        /// <summary>
        /// Feld Änderungsdatum/-ansicht 
        /// </summary>
        private const string kAenderungAm = "AenderungAm";

        // Ende Felder


        /// <summary>
        /// VollName im Query
        /// </summary>
        /// 
        public const string kFLD_ID = kTAB_STD_AUFTRAG + "." + kID;
        public const string kFLD_DZtNr = kTAB_STD_AUFTRAG + "." + kDZtNr;
        public const string kFLD_DZtAftNr = kTAB_STD_AUFTRAG + "." + kDZtAftNr;
        public const string kFLD_DZtKstNr = kTAB_STD_AUFTRAG + "." + kDZtKstNr;
        public const string kFLD_DZtNtz = kTAB_STD_AUFTRAG + "." + kDZtNtz;
        public const string kFLD_DZtStd = kTAB_STD_AUFTRAG + "." + kDZtStd;
        public const string kFLD_DZtStdB = kTAB_STD_AUFTRAG + "." + kDZtStdB;
        public const string kFLD_AenderungAm = kTAB_STD_AUFTRAG + "." + kAenderungAm;

        // Ende Namen komplett

        /// <summary>
        /// Nr der Spalte
        /// </summary>
        public const short KCOL_ID = 0;
        /// <summary>
        /// Each index is the position of the column in the select list of getSqlQry, with ID at 0;
        /// reordering one side without the other makes a reader take the wrong column.
        /// </summary>
        public const short KCOL_DZTNR = 1;
        public const short KCOL_DZTAFTNR = 2;
        public const short KCOL_DZTKSTNR = 3;
        public const short KCOL_DZTNTZ = 4;
        public const short KCOL_DZTSTD = 5;
        public const short KCOL_DZTSTDB = 6;
        /// <summary>
        /// Spalte Änderungsdatum/-ansicht 
        /// </summary>
        public const short KCOL_AEND_AM = 7;
        // Ende Nr der Spalte


        /// <summary>
        /// Struktur des Selekt-Ergebnis
        /// </summary>
        public struct s_satz
        {
            /// <summary>
            /// keyID is used only by the WHERE of getSqlUpdate, while key carries the three columns
            /// that insert and update write and that getSqlWhere(s_key_Auft) matches.
            /// </summary>
            public s_key_ID keyID;
            public s_key_Auft key;
            private string strDZtNtz;
            public decimal mDZtStd;
            public decimal mDZtStdB;
            public string StrDZtNtz
            {
                get
                {
                    // A null or empty note reads back as a single space, so insert and update
                    // write ' ' instead of an empty literal; the backing field keeps whatever was
                    // set.
                    if (string.IsNullOrEmpty(strDZtNtz))
                    {
                        return " ";
                    }
                    else
                    {
                        return strDZtNtz;
                    } // Ende if
                }
                set { strDZtNtz = value; }
            }

        } // Ende Satz

        /// <summary>
        /// Struktur des Keys
        /// </summary>
        public struct s_key_Auft
        {
            /// <summary>
            /// The three fields together form the lookup key of getSqlWhere(s_key_Auft); the two
            /// numbers are written unquoted, the order number in quotes.
            /// </summary>
            public long lDZtNr;
            public string strDZtAftNr;
            public long lDZtKstNr;
        } // Ende Key


        /// <summary>
        /// Struktur des Keys ID
        /// </summary>
        public struct s_key_ID
        {
            public long lID;
        } // Ende Key ID

        /// <summary>
        /// Verdoppelt Apostrophe für SQL-Textwerte
        /// </summary>
        /// <param name="strWert">Textwert</param>
        /// <returns>Textwert für SQL</returns>
        private static string doEscapeSql(string strWert)
        {
            // Null stays null, and StringBuilder.Append adds nothing for a null string, so a null
            // order number ends up as '' between the quotes.
            if (strWert == null)
            {
                return null;
            } // Ende if
            // Each apostrophe is doubled so it stays inside the quoted literal; for example A'1
            // becomes A''1.
            return strWert.Replace("'", "''");
        } // Ende Methode doEscapeSql

        /// <summary>
        /// Query-String
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlQry()
        {
            // This select list order defines the KCOL_* indices; the statement has no WHERE until
            // a fragment from this class is appended.
            StringBuilder sbQry = new StringBuilder("select ");
            sbQry.Append(kFLD_ID);
            sbQry.Append(", ").Append(kFLD_DZtNr);
            sbQry.Append(", ").Append(kFLD_DZtAftNr);
            sbQry.Append(", ").Append(kFLD_DZtKstNr);
            sbQry.Append(", ").Append(kFLD_DZtNtz);
            sbQry.Append(", ").Append(kFLD_DZtStd);
            sbQry.Append(", ").Append(kFLD_DZtStdB);
            sbQry.Append(", ").Append(kFLD_AenderungAm);
            // From
            sbQry.Append(" from ").Append(kTAB_STD_AUFTRAG);
            return sbQry.ToString();
        } // Ende get getSqlQry

        #region INSERT UPDATE

        /// <summary>
        /// Erstelle INSERT-String
        /// </summary>
        /// <param name="satz">Satzstruktur</param>
        /// <returns>String</returns>
        public static string getSqlInsert(ref s_satz satz)
        {
            // The custom format gives at least one integer digit, exactly two decimals and no
            // group separator; under a decimal-comma culture 12.5 becomes 12,50, and the Replace
            // turns it into 12.50, which SQL reads as a number.
            string strDZtStd = satz.mDZtStd.ToString("####0.00").Replace(",", ".");
            string strDZtStdB = satz.mDZtStdB.ToString("####0.00").Replace(",", ".");

            StringBuilder sbIns = new StringBuilder("INSERT INTO ");

            sbIns.Append(kTAB_STD_AUFTRAG).Append(" (");
            // ID is left out of the column list, so the insert never sets it, and the values below
            // must follow this list one for one.
            sbIns.Append(kDZtNr).Append(", ");
            sbIns.Append(kDZtAftNr).Append(", ");
            sbIns.Append(kDZtKstNr).Append(", ");
            sbIns.Append(kDZtNtz).Append(", ");
            sbIns.Append(kDZtStd).Append(", ");
            sbIns.Append(kDZtStdB).Append(", ");

            sbIns.Append(kAenderungAm).Append(") VALUES (");           
            
            sbIns.Append(satz.key.lDZtNr).Append(", ");
            // Only the order number and the note are quoted and escaped; the key numbers and the
            // formatted hours go in as bare literals.
            sbIns.Append("'").Append(doEscapeSql(satz.key.strDZtAftNr)).Append("', ");
            sbIns.Append(satz.key.lDZtKstNr).Append(", ");
            sbIns.Append("'").Append(doEscapeSql(satz.StrDZtNtz)).Append("', ");
            sbIns.Append(strDZtStd).Append(", ");
            sbIns.Append(strDZtStdB).Append(", ");

            // Now() is evaluated by the database when the statement runs and becomes the change
            // date.
            sbIns.Append("Now()");

            sbIns.Append(" )").Append(" ");

            return sbIns.ToString();
        } // Ende Methode getSqlInsert

        /// <summary>
        /// Erstelle UPDATE-String
        /// </summary>
        /// <param name="satz">Satzstruktur</param>
        /// <returns>String</returns>
        public static string getSqlUpdate(ref s_satz satz)
        {
            string strDZtStd = satz.mDZtStd.ToString("####0.00").Replace(",", ".");
            string strDZtStdB = satz.mDZtStdB.ToString("####0.00").Replace(",", ".");

            StringBuilder sbQryUpd = new StringBuilder("UPDATE ");
            sbQryUpd.Append(kTAB_STD_AUFTRAG);

            // Every column is rewritten, including the three key columns, so a changed satz.key
            // moves the row to another key instead of being matched.
            sbQryUpd.Append(" SET ").Append(kDZtNr).Append(" = ");
            sbQryUpd.Append(satz.key.lDZtNr).Append(", ");
            sbQryUpd.Append(kDZtAftNr).Append(" = '");
            sbQryUpd.Append(doEscapeSql(satz.key.strDZtAftNr)).Append("', ");
            sbQryUpd.Append(kDZtKstNr).Append(" = ");
            sbQryUpd.Append(satz.key.lDZtKstNr).Append(", ");
            sbQryUpd.Append(kDZtNtz).Append(" = '");
            sbQryUpd.Append(doEscapeSql(satz.StrDZtNtz)).Append("', ");
            sbQryUpd.Append(kDZtStd).Append(" = ");
            sbQryUpd.Append(strDZtStd).Append(", ");

            sbQryUpd.Append(kDZtStdB).Append(" = ");
            sbQryUpd.Append(strDZtStdB).Append(", ");

            sbQryUpd.Append(kAenderungAm).Append(" = ");
            sbQryUpd.Append("Now()");

            // The row is found only by keyID.lID, so satz must carry the ID read back through
            // KCOL_ID; a default keyID aims the update at ID 0.
            sbQryUpd.Append(" WHERE ").Append(kID).Append(" = ");
            sbQryUpd.Append(satz.keyID.lID);

            return sbQryUpd.ToString();
        } // Ende Methode getSqlUpdate


        #endregion// INSERT UPDATE

        #region Umbenennung

        /// <summary>
        /// Ändert den Auftragsnamen 
        /// </summary>
        /// <param name="strDZtAftNr_oldValue">Old Value </param>
        /// <param name="strDZtAftNr_newValue">new Value </param>
        /// <returns>Sql-Statement</returns>
        public static string getSqlRenameAuftrag(string strDZtAftNr_oldValue, string strDZtAftNr_newValue)
        {
            // Renames the order number in every row that has the old value; for example A1 to A2
            // gives UPDATE TStdZtlD SET DZtAftNr = 'A2' WHERE DZtAftNr = 'A1', with both values
            // escaped.
            StringBuilder sbQryUpdRename = new StringBuilder("UPDATE ");
            sbQryUpdRename.Append(kTAB_STD_AUFTRAG);
            sbQryUpdRename.Append(" SET ").Append(kDZtAftNr).Append(" ");
            sbQryUpdRename.Append("= '").Append(doEscapeSql(strDZtAftNr_newValue)).Append("'");
            sbQryUpdRename.Append(" WHERE ").Append(kDZtAftNr).Append(" ");
            sbQryUpdRename.Append("= '").Append(doEscapeSql(strDZtAftNr_oldValue)).Append("'");
            return sbQryUpdRename.ToString();
        } // Ende Methode getSqlRenameAuftrag

        #endregion Umbenennung
        // Ende # region

        #region Query-String


        /// <summary>
        /// Query-String Count
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getQryCount()
        {
            StringBuilder sbQry = new StringBuilder("select count(*) from ");
            sbQry.Append(kTAB_STD_AUFTRAG);
            return sbQry.ToString();
        } // Ende get getSqlQry

        /// <summary>
        /// Query-String ID
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlWhere(string strWhere)
        {
            // The ID string is parsed and compared as a number, like the numeric overload below.
            StringBuilder sbWhere = new StringBuilder(" where ");
            sbWhere.Append(kFLD_ID).Append(" = ");
            // long.Parse throws for null, non-numeric or out-of-range text, so a bad ID stops
            // before any SQL is built; surrounding spaces, as in " 42 ", are accepted and written
            // as 42.
            sbWhere.Append(long.Parse(strWhere));
            return sbWhere.ToString();
        } // Ende get getSqlQry

        /// <summary>
        /// Abrufen wenn Schlüssel bekannt
        /// </summary>
        /// <param name="key">Schlüssel</param>
        /// <returns></returns>
        public static string getSqlWhere(s_key_ID key)
        {
            StringBuilder sbWhere = new StringBuilder(" where ");
            // The table-qualified ID matches the qualified column that getSqlQry selects.
            sbWhere.Append(kFLD_ID).Append(" = ");
            sbWhere.Append(key.lID);

            return sbWhere.ToString();
        }

        /// <summary>
        /// Query-String
        /// </summary>
        /// <param name="key">Standard-Auftrag
        /// Datum,KstNr und Auftrag</param>
        /// <returns>Ergebnis </returns>
        public static string getSqlWhere(s_key_Auft key)
        {
            StringBuilder sbWhere = new StringBuilder(" where ");
            // All three key parts must match; unlike the ID fragments, the column names here are
            // unqualified.
            sbWhere.Append(kDZtNr).Append(" = ");
            sbWhere.Append(key.lDZtNr);
            sbWhere.Append(" and ").Append(kDZtAftNr).Append(" = ");
            sbWhere.Append("'").Append(doEscapeSql(key.strDZtAftNr)).Append("'");
            sbWhere.Append(" and ").Append(kDZtKstNr).Append(" = ");
            sbWhere.Append(key.lDZtKstNr);
            return sbWhere.ToString();
        } // Ende getSqlWhere

        /// <summary>
        /// Abrufen nach Auftragsnummer
        /// </summary>
        /// <param name="strAftNr">Auftragsnummer</param>
        /// <returns></returns>
        public static string getSqlWhereAuftNr(string strAftNr)
        {
            StringBuilder sbWhere = new StringBuilder(" where ");
            // Matches every row with that order number, whatever its DZtNr or cost centre.
            sbWhere.Append(kDZtAftNr).Append(" = ");
            sbWhere.Append("'").Append(doEscapeSql(strAftNr)).Append("'");
            return sbWhere.ToString();
        } // Ende Methode getSqlWhere

        /// <summary>
        /// Query-String
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlAlterAuftNr()
        {
            StringBuilder sbQry = new StringBuilder("ALTER TABLE ").Append(kTAB_STD_AUFTRAG);
            sbQry.Append(" ALTER COLUMN ").Append(kDZtAftNr).Append(" TEXT(50)");
            return sbQry.ToString();
        } // Ende get getSqlQry

        /// <summary>
        /// Query-String für Feld Änderungsdatum/-ansicht 
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlAlterAddAenderungsDatum()
        {

            StringBuilder sbQry = new StringBuilder("ALTER TABLE ").Append(kTAB_STD_AUFTRAG);
            sbQry.Append(" ADD");
            // Adds the change-date column that insert and update fill with Now(); on a table that
            // already has it, the database rejects the ALTER.
            sbQry.Append(" COLUMN ").Append(kAenderungAm).Append(" datetime");
            return sbQry.ToString();
        } // Ende get getSqlQry

        #endregion// Query-String

    } // Ende Klasse
} // Ende namespace
