/*
 * Builds SQL text for the StdZtl table of standard sheet rows, using column names, record and key
 * structs inherited from Class_Sql_StdZtl_Columns. Select, insert, update and delete work on
 * single rows addressed by the ID in keyID. WHERE fragments by ID, by the four-part key or by
 * order number begin with " where ", while the date and cost-centre ranges return bare
 * parenthesized conditions for joining with and. Two aggregate queries join StdZtl to a
 * caller-named order table, one also to TKst; the rest handles the retrieved flag, schema changes
 * and date shifting for a test database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using gh_lib;
using QuadaRix.Berichte;

namespace QuadaRix.SQL
{
    /// <summary>
    /// Klasse Standardzettel
    /// </summary>
    class Class_Sql_StdZettel : Class_Sql_StdZtl_Columns
    {
        /// <summary>
        /// Name Tabelle
        /// </summary>
        public const string kTAB_STD_ZETTEL = "StdZtl";


        // Ende Spalten


        /// <summary>
        /// VollName im Query
        /// </summary>
        /// 
        public const string kFLD_ID = kTAB_STD_ZETTEL + "." + kID;
        /// <summary>
        /// Table-qualified names are needed where StdZtl is joined with tables that have columns of
        /// the same name, as in getSqlDatumJuengsteStdZtl, which compares kFLD_AenderungAm with the
        /// order table's column of the same name.
        /// </summary>
        public const string kFLD_HZtMaNr = kTAB_STD_ZETTEL + "." + kHZtMaNr;
        public const string kFLD_DZtAftNr = kTAB_STD_ZETTEL + "." + kDZtAftNr;
        public const string kFLD_DZtKstNr = kTAB_STD_ZETTEL + "." + kDZtKstNr;
        public const string kFLD_DZtNtz = kTAB_STD_ZETTEL + "." + kDZtNtz;
        public const string kFLD_DZtStd = kTAB_STD_ZETTEL + "." + kDZtStd;
        public const string kFLD_DZtStdB = kTAB_STD_ZETTEL + "." + kDZtStdB;
        public const string kFLD_HZtDt = kTAB_STD_ZETTEL + "." + kHZtDt;
        public const string kFLD_AenderungAm = kTAB_STD_ZETTEL + "." + kAenderungAm;

        public const string kFLD_kDZtabgerufen = kTAB_STD_ZETTEL + "." + kDZtabgerufen;
        /// <summary>
        /// This name is spelled as a literal rather than built from a column constant, so renaming
        /// the column means editing it here by hand.
        /// </summary>
        public const string kFLD_kDnameErfasser = kTAB_STD_ZETTEL + "." + "DZtNameErfasser";
        public const string kFLD_kDZtneu = kTAB_STD_ZETTEL + "." + kDZtneu;

        /// <summary>
        /// Nr der Spalte
        /// </summary>
        public const short KCOL_kID = 0;
        /// <summary>
        /// The indices follow the select list of getSqlQry, ID first and the change date last at 8;
        /// the select * of getMySql_StdZettel is not tied to them.
        /// </summary>
        public const short KCOL_kHZtMaNr = 1;
        public const short KCOL_kDZtAftNr = 2;
        public const short KCOL_kDZtKstNr = 3;
        public const short KCOL_kDZtNtz = 4;
        public const short KCOL_kDZtStd = 5;
        public const short KCOL_kDZtStdB = 6;
        public const short KCOL_kHZtDt = 7;
        /// <summary>
        /// Spalte Änderungsdatum/-ansicht 
        /// </summary>
        public const short KCOL_kAEND_AM = 8;

        // Ende Nr der Spalte

        public const short K_SOLLIST_MA_NR = 0;
        /// <summary>
        /// These index the result of get_Select_MaStunden: employee, order number, order
        /// description, the hour sum, and at 4 the cost-centre description, which exists only when
        /// bSummePerAuftrag is false.
        /// </summary>
        public const short K_SOLLIST_MA_AFTNR = 1;
        public const short K_SOLLIST_MA_AFTBEZ = 2;
        public const short K_SOLLIST_MA_STDB = 3;
        public const short K_SOLLIST_MA_KSTBEZ = 4;
        /// <summary>
        /// Konstruktor
        /// </summary>
        private Class_Sql_StdZettel()
        {
        } // Ende Konstruktur

        /// <summary>
        /// Verdoppelt Apostrophe für SQL-Textwerte
        /// </summary>
        /// <param name="strWert">Textwert</param>
        /// <returns>Textwert für SQL</returns>
        private static string doEscapeSql(string strWert)
        {
            if (strWert == null)
            {
                return null;
            } // Ende if
            // Doubles each apostrophe, so A'1 is written as 'A''1' inside the literal; null gives
            // null, which StringBuilder.Append adds as nothing.
            return strWert.Replace("'", "''");
        } // Ende Methode doEscapeSql


        /// <summary>
        /// Query-String
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlQry()
        {
            StringBuilder sbQry = new StringBuilder("select ");
            // Unqualified names are enough here because only StdZtl is read; this list order
            // defines the KCOL_k* indices.
            sbQry.Append(kID);
            sbQry.Append(", ").Append(kHZtMaNr);
            sbQry.Append(", ").Append(kDZtAftNr);
            sbQry.Append(", ").Append(kDZtKstNr);
            sbQry.Append(", ").Append(kDZtNtz);
            sbQry.Append(", ").Append(kDZtStd);
            sbQry.Append(", ").Append(kDZtStdB);
            sbQry.Append(", ").Append(kHZtDt);
            sbQry.Append(", ").Append(kAenderungAm);
            // From
            sbQry.Append(" from ").Append(kTAB_STD_ZETTEL);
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
            // Hours come from the nested sDZtStd struct and are formatted with two decimals and no
            // grouping; 7.25 under a decimal-comma culture gives 7,25, which the Replace turns
            // into the SQL number 7.25.
            string strDZtStd = satz.sDZtStd.mDZtStd.ToString("####0.00").Replace(",", ".");
            string strDZtStdB = satz.sDZtStd.mDZtStdB.ToString("####0.00").Replace(",", ".");

            StringBuilder sbIns = new StringBuilder("INSERT INTO ");
            sbIns.Append(kTAB_STD_ZETTEL);
            sbIns.Append(" (");
            // ID is left out of the column list, so the insert never sets it, and the values below
            // must track this list one for one.
            sbIns.Append(kHZtMaNr).Append(", ");
            sbIns.Append(kDZtAftNr).Append(", ");
            sbIns.Append(kDZtKstNr).Append(", ");
            sbIns.Append(kDZtNtz).Append(", ");
            sbIns.Append(kDZtStd).Append(", ");
            sbIns.Append(kDZtStdB).Append(", ");
            sbIns.Append(kHZtDt).Append(", ");
            sbIns.Append(kAenderungAm).Append(") VALUES ( ");

            sbIns.Append(satz.keyAuft.lHZtMaNr).Append(", ");
            sbIns.Append("'").Append(doEscapeSql(satz.keyAuft.strDZtAftNr)).Append("', ");
            sbIns.Append(satz.keyAuft.lDZtKstNr).Append(", ");
            // Only the order number and the note are quoted and escaped; the key numbers and the
            // formatted hours go in as bare literals.
            sbIns.Append("'").Append(doEscapeSql(satz.StrDZtNtz)).Append("', ");
            sbIns.Append(strDZtStd).Append(", ");
            sbIns.Append(strDZtStdB).Append(", ");

            // The sheet date is written with ToShortDateString inside quotes, so its text follows
            // the current culture's short date pattern, while the WHERE fragments format dates
            // with doGetDbDate.
            sbIns.Append("'").Append(satz.keyAuft.dtHZtDt.ToShortDateString()).Append("', ");

            // Now() is evaluated by the database when the statement runs and becomes the change
            // date.
            sbIns.Append("Now()"); 
            sbIns.Append(" )");
            sbIns.Append(" ");
            return sbIns.ToString();
        } // Ende Methode getSqlInsert

        /// <summary>
        /// Erstelle UPDATE-String
        /// </summary>
        /// <param name="satz">Satzstruktur</param>
        /// <returns>String</returns>
        public static string getSqlUpdate(ref s_satz satz)
        {
            string strDZtStd = satz.sDZtStd.mDZtStd.ToString("####0.00").Replace(",", ".");
            string strDZtStdB = satz.sDZtStd.mDZtStdB.ToString("####0.00").Replace(",", ".");

            StringBuilder sbQryUpd = new StringBuilder("UPDATE ");
            sbQryUpd.Append(kTAB_STD_ZETTEL);


            sbQryUpd.Append(" SET ").Append(kHZtMaNr).Append(" = ");
            sbQryUpd.Append(satz.keyAuft.lHZtMaNr).Append(", ");
            sbQryUpd.Append(kDZtAftNr).Append(" = '");
            sbQryUpd.Append(doEscapeSql(satz.keyAuft.strDZtAftNr)).Append("', ");
            sbQryUpd.Append(kDZtKstNr).Append(" = ");
            sbQryUpd.Append(satz.keyAuft.lDZtKstNr).Append(", ");
            sbQryUpd.Append(kDZtNtz).Append(" = '");
            sbQryUpd.Append(doEscapeSql(satz.StrDZtNtz)).Append("', ");
            sbQryUpd.Append(kDZtStd).Append(" = ");
            sbQryUpd.Append(strDZtStd).Append(", ");
            // The sheet date is set only when it differs from the empty date of
            // ClassTool.doGetEmptyDate; an empty date leaves the stored date unchanged.
            if (satz.keyAuft.dtHZtDt != ClassTool.doGetEmptyDate())
            {
                sbQryUpd.Append(kHZtDt).Append(" = '");
                // The DateTime goes through StringBuilder's default conversion, so its text
                // follows the current culture and includes the time of day.
                sbQryUpd.Append(satz.keyAuft.dtHZtDt).Append("', ");
            }

            // The optional date clause ends in a comma and DZtStdB always follows, so the SET list
            // stays well-formed whether or not the date was added.
            sbQryUpd.Append(kDZtStdB).Append(" = ");
            sbQryUpd.Append(strDZtStdB).Append(", ");

            sbQryUpd.Append(kAenderungAm).Append(" = ");
            sbQryUpd.Append("Now()");

            // The row is found only by keyID.lID; the key columns from keyAuft are overwritten,
            // not matched.
            sbQryUpd.Append(" WHERE ").Append(kID).Append(" = ");
            sbQryUpd.Append(satz.keyID.lID);

            return sbQryUpd.ToString();
        } // Ende Methode getSqlUpdate

        #endregion// INSERT UPDATE


        #region SpecialInsert


        /// <summary>
        /// Query-String: jüngstes Datum der Standardzettel je Auftrag
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlDatumJuengsteStdZtl(string strTabAuftrag)
        {

            // Returns one row per order number with the latest sheet date, aliased back to the
            // date column's name, among the StdZtl rows whose order number equals AftNr in the
            // order table named by strTabAuftrag.
            StringBuilder sbQry = new StringBuilder("SELECT ");
            sbQry.Append(kDZtAftNr).Append(", MAX(");
            sbQry.Append(kFLD_HZtDt).Append(") AS ").Append(kHZtDt).Append(" FROM ");
            sbQry.Append(kTAB_STD_ZETTEL).Append(" INNER JOIN ").Append(strTabAuftrag).Append(" ON(");
            sbQry.Append(kFLD_DZtAftNr).Append(" = ").Append(strTabAuftrag).Append(".");
            sbQry.Append("AftNr").Append(")");

            // AND sits inside the parentheses and OR outside: a row counts when its date differs
            // from the order's JuengsteStdZtlDatum and it was changed at or after the order's
            // change date, or whenever that JuengsteStdZtlDatum is NULL, so an order with no
            // stored date has all its rows considered.
            sbQry.Append(" WHERE (").Append(kFLD_HZtDt).Append(" <> ");
            sbQry.Append(strTabAuftrag).Append(".").Append("JuengsteStdZtlDatum");
            sbQry.Append(" AND ").Append(kFLD_AenderungAm).Append(" >= ");
            sbQry.Append(strTabAuftrag).Append(".").Append(kAenderungAm);
            sbQry.Append(") OR ").Append(strTabAuftrag).Append(".")
                .Append("JuengsteStdZtlDatum");
            sbQry.Append(" IS NULL ");

            // Grouping by the order number makes MAX work per order, and sorting by the same
            // column returns the orders in ascending order.
            sbQry.Append(" GROUP BY ").Append(kDZtAftNr);
            sbQry.Append(" ORDER BY ").Append(kDZtAftNr);
            return sbQry.ToString();
        } // Ende get getSqlQry


        /// <summary>
        /// getSelectMaStunden gib den SQL-Select-String zurück
        /// </summary>
        /// <param name="strAftTabName">Tabelle Auftrag</param>
        /// <param name="bSummePerAuftrag">Summe pro Auftrag?</param>
        /// <param name="bBruttoStd">Brutto Stunden?</param>
        /// <returns></returns>
        public static string get_Select_MaStunden(string strAftTabName,
                                                  bool bSummePerAuftrag, bool bBruttoStd)
        {
            // Builds only SELECT and FROM with joins; the SUM beside ungrouped columns needs a
            // GROUP BY over employee, order, description and, when present, KstBez, which the
            // caller appends along with any WHERE.
            StringBuilder sbQry = new StringBuilder("SELECT ");
            sbQry.Append(kFLD_HZtMaNr).Append(", ");
            sbQry.Append(kDZtAftNr).Append(", ");
            sbQry.Append(strAftTabName).Append(".").Append("AftBz").Append(", ");
            // bBruttoStd picks the gross column DZtStdB over DZtStd, so one call sums only one of
            // the two hour columns.
            if (bBruttoStd)
            {
                sbQry.Append(" SUM(").Append(kDZtStdB).Append(") ");
            }
            else
            {
                sbQry.Append(" SUM(").Append(kDZtStd).Append(") ");
            }
            // KstBez is added only for the detail variant, which turns four result columns into
            // five, as the K_SOLLIST_MA_ indices expect.
            if (!bSummePerAuftrag)
            {
                sbQry.Append(", ").Append("TKst.KstBez");
            } // Ende Details

            // The nested join reads TKst INNER JOIN (StdZtl INNER JOIN order table ON AftNr =
            // order number) ON KstNr = cost centre, the parenthesized form Jet/Access SQL needs
            // for more than one join; rows without a matching order or cost centre drop out.
            sbQry.Append(" FROM ").Append("TKst");
            sbQry.Append(" INNER JOIN (").Append(kTAB_STD_ZETTEL);
            sbQry.Append(" INNER JOIN ").Append(strAftTabName);
            sbQry.Append(" ON ").Append(strAftTabName).Append(".").Append("AftNr");
            sbQry.Append(" = ").Append(kFLD_DZtAftNr);
            sbQry.Append(") ON ").Append("TKst.KstNr");
            sbQry.Append(" = ");
            sbQry.Append(kFLD_DZtKstNr);
            return sbQry.ToString();
        } // Ende Methode
        
        #endregion SpecialInsert


        #region Umbenennung

        /// <summary>
        /// Ändert den Auftragsnamen 
        /// </summary>
        /// <param name="strDZtAftNr_oldValue">Old Value </param>
        /// <param name="strDZtAftNr_newValue">new Value </param>
        /// <returns>Sql-Statement</returns>
        public static string getSqlRenameAuftrag(string strDZtAftNr_oldValue, string strDZtAftNr_newValue)
        {
            // Every row with the old order number gets the new one; for example A1 to A2 gives
            // UPDATE StdZtl SET with the new value 'A2' WHERE the old value is 'A1'.
            StringBuilder sbQryUpdRename = new StringBuilder("UPDATE ");
            sbQryUpdRename.Append(kTAB_STD_ZETTEL);
            sbQryUpdRename.Append(" SET ").Append(kDZtAftNr).Append(" ");
            sbQryUpdRename.Append("= '").Append(doEscapeSql(strDZtAftNr_newValue)).Append("'");
            sbQryUpdRename.Append(" WHERE ").Append(kDZtAftNr).Append(" ");
            sbQryUpdRename.Append("= '").Append(doEscapeSql(strDZtAftNr_oldValue)).Append("'");

            return sbQryUpdRename.ToString();
        } // Ende Methode getSqlRenameAuftrag

        #endregion Umbenennung


        #region DELETE

        /// <summary>
        /// Erstelle DELETE-String
        /// </summary>
        /// <returns>String</returns>
        public static string getSqlDelete(s_key_id keyId)
        {
            // Deletes by ID alone; no other key part is checked.
            StringBuilder sbDel = new StringBuilder("DELETE FROM ");
            sbDel.Append(kTAB_STD_ZETTEL);
            sbDel.Append(" WHERE ").Append(kID).Append(" = ");
            sbDel.Append(keyId.lID);

            return sbDel.ToString();
        } // Ende Methode getSqlDelete

        #endregion// DELETE

        #region Query-String


        /// <summary>
        /// Query-String: MAX
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getQryMax()
        {
            // MAX over an empty table yields NULL, so whoever reads this result must handle a
            // missing value.
            string strQry = "select max(ID) from " + kTAB_STD_ZETTEL;
            return strQry;
        } // Ende Methode getQryMax

        /// <summary>
        /// Query-String Count
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getQryCount()
        {
            StringBuilder sbQry = new StringBuilder("select count(*) from ");
            sbQry.Append(kTAB_STD_ZETTEL);
            return sbQry.ToString();
        } // Ende get getSqlQry


        /// <summary>
        /// Query-String
        /// </summary>
        /// <param name="keyID">Schlüssel</param>
        /// <returns>Ergebnis </returns>
        public static string getSqlWhere(s_key_id keyID)
        {
            // Matches one row by its ID, the same address that getSqlUpdate and getSqlDelete use.
            StringBuilder sbWhere = new StringBuilder(" where ");
            sbWhere.Append(kID).Append(" = ");
            sbWhere.Append(keyID.lID);
            return sbWhere.ToString();
        } // Ende getSqlWhere

        /// <summary>
        /// Query-String
        /// </summary>
        /// <param name="key">Schlüssel</param>
        /// <returns>Ergebnis </returns>
        public static string getSqlWhere(s_key_auft key)
        {
            // All four key parts must match: employee, escaped and quoted order number, cost
            // centre, and the sheet date as formatted by doGetDbDate.
            ClassMyLib myLib = new ClassMyLib();
            string strDate = myLib.doGetDbDate(key.dtHZtDt);

            StringBuilder sbWhere = new StringBuilder(" where ");
            sbWhere.Append(kHZtMaNr).Append(" = ");
            sbWhere.Append(key.lHZtMaNr);
            sbWhere.Append(" and ").Append(kDZtAftNr).Append(" = ");
            sbWhere.Append("'").Append(doEscapeSql(key.strDZtAftNr)).Append("'");
            sbWhere.Append(" and ").Append(kDZtKstNr).Append(" = ");
            sbWhere.Append(key.lDZtKstNr);
            sbWhere.Append(" and ").Append(kFLD_HZtDt).Append(" = ");
            sbWhere.Append(strDate);
            return sbWhere.ToString();
        } // Ende getSqlWhere

        /// <summary>
        /// Query-String für kNtz
        /// </summary>
        /// <param name="dtVon">Datum von</param>
        /// <param name="dtBis">Datum bis</param>
        /// <returns>Ergebnis </returns>
        public static string getSqlWhereStdDatum(DateTime dtVon, DateTime dtBis)
        {
            // Both ends are inclusive; the fragment has no where keyword and starts with " (", so
            // callers place it after where or and, and 150 is only the builder's starting
            // capacity.
            ClassMyLib myLib = new ClassMyLib();
            String strDatumVon = myLib.doGetDbDate(dtVon);
            String strDatumBis = myLib.doGetDbDate(dtBis);

            StringBuilder sbWhere = new StringBuilder(" (", 150);
            sbWhere.Append(kFLD_HZtDt).Append(" ");
            sbWhere.Append(">=").Append(" ");
            sbWhere.Append(strDatumVon).Append(" and ");
            sbWhere.Append(kFLD_HZtDt).Append(" ").Append("<=").Append(" ");
            sbWhere.Append(strDatumBis).Append(")").Append(" ");
            return sbWhere.ToString();
        } // Ende Methode doGetWhereDatum


        /// <summary>
        /// Erzeuge SQL-String
        /// </summary>
        /// <param name="lVonBis">struct Arbeitsgang_von_bis</param>
        /// <returns></returns>
        public static string getSqlWhereArbeitsgangVonBis(ClassKostenstelle.Abeitsgang_von_bis lVonBis)
        {
            // Inclusive cost-centre range from the struct; with von 100 and bis 199 the result is
            // (StdZtl column >= 100 and column <= 199) followed by a space.
            StringBuilder sbWhere = new StringBuilder(" (", 120);
            sbWhere.Append(kFLD_DZtKstNr).Append(" ");
            sbWhere.Append(">=").Append(" ");
            sbWhere.Append(lVonBis.lKstNr_von).Append(" and ");
            sbWhere.Append(kFLD_DZtKstNr).Append(" ").Append("<=").Append(" ");
            sbWhere.Append(lVonBis.lKstNr_bis).Append(")").Append(" ");
            return sbWhere.ToString();
        } // Ende getSqlWhere


        /// <summary>
        /// Abrufen nach Auftragsnummer
        /// </summary>
        /// <param name="strAftNr">Auftragsnummer</param>
        /// <returns></returns>
        public static string getSqlWhereAuftNr(string strAftNr)
        {
            // Matches all sheet rows of one order number, regardless of employee, cost centre or
            // date.
            StringBuilder sbWhere = new StringBuilder(" where ");
            sbWhere.Append(kDZtAftNr).Append(" = ");
            sbWhere.Append("'").Append(doEscapeSql(strAftNr)).Append("'");
            return sbWhere.ToString();
        } // Ende Methode getSqlWhere


        /// <summary>
        /// Select alle Standardzettel
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getMySql_StdZettel()
        {
            // Selects every column in the table's own order, so the result is not tied to the
            // KCOL_k* indices that follow getSqlQry.
            StringBuilder sbQry = new StringBuilder("select ");
            sbQry.Append("*");
            sbQry.Append(" from  ").Append(kTAB_STD_ZETTEL);
            return sbQry.ToString();
        } // Ende Methode getMySql_StdZettel

        /// <summary>
        /// Query-String:Update - Abgerufen. Setze DZtabgerufen = 1 
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getMySql_UpdStdZettel()
        {
            // There is no WHERE, so on its own this sets the kDZtabgerufen column to 1 in every
            // row; appending getMySql_Std_WhereNichtAbgerufen limits it to rows still at 0.
            StringBuilder sbQry = new StringBuilder("UPDATE ");
            sbQry.Append(kTAB_STD_ZETTEL);
            sbQry.Append(" SET ").Append(kDZtabgerufen).Append(" = 1 ");
            return sbQry.ToString();
        } // Ende Methode getMySql_UpdStd


        /// <summary>
        /// Query-String:where Abgerufen. nichtSuche nach neuen Std-Zetteln
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getMySql_Std_WhereNichtAbgerufen()
        {
            // Already begins with " where ", so it can follow getMySql_StdZettel or
            // getMySql_UpdStdZettel directly; the column name is written out as a literal here.
            return " where DZtabgerufen = 0";
        } // Ende Methode getMySql_UpdStd

        /// <summary>
        /// Query-String
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlAlterAuftNr()
        {
            // Sets the order-number column type to TEXT(50), the same change this namespace makes
            // for TStdZtlD.
            StringBuilder sbQry = new StringBuilder("ALTER TABLE ").Append(kTAB_STD_ZETTEL);
            sbQry.Append(" ALTER COLUMN ").Append(kDZtAftNr).Append(" TEXT(50)");
            return sbQry.ToString();
        } // Ende get getSqlQry


        /// <summary>
        /// Query-String für Feld Änderungsdatum/-ansicht 
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlAlterAddAenderungsDatum()
        {
            // Adds the change-date column that insert and update stamp with Now(); on a table that
            // already has it, the database rejects the statement.
            StringBuilder sbQry = new StringBuilder("ALTER TABLE ").Append(kTAB_STD_ZETTEL);
            sbQry.Append(" ADD");
            sbQry.Append(" COLUMN ").Append(kAenderungAm).Append(" datetime");
            return sbQry.ToString();
        } // Ende get getSqlQry

        /// <summary>
        /// Query-String:Übernehme Initialwerte. 
        /// Versetze Datum in den Vergangenheit 
        /// gleicher Wert wird aber  erst zugewiesen bei normale Rückgabe
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static void getSql_Init_TestDB_Init_Datum(out List<string> listSQLs, int iAddMonate)
        {
            // The out list is created first and always holds exactly two statements, kHZtDt before
            // kAenderungAm.
            listSQLs = new List<string>();
            // Shifts the sheet date and the change date, each by iAddMonate months.
            string strSQLs = getSql_Init_TestDB_Init_AftDt(Class_Sql_StdZettel.kHZtDt, iAddMonate);
            listSQLs.Add(strSQLs);
            strSQLs = getSql_Init_TestDB_Init_AftDt(Class_Sql_StdZettel.kAenderungAm, iAddMonate);
            listSQLs.Add(strSQLs);
        } // Ende get getSqlQry

        /// <summary>
        /// getSql_Init_TestDB_Init_AftDt
        /// </summary>
        private static string getSql_Init_TestDB_Init_AftDt(string strFeldName, int iMonate)
        {
            // There is no WHERE, so every row is shifted; for kHZtDt with iMonate 2 the SET reads
            // DateAdd('m',+2, column), and a negative value such as -3 yields +-3, which is a
            // backward shift.
            System.Text.StringBuilder sbQry = new System.Text.StringBuilder("UPDATE ");
            sbQry.Append(kTAB_STD_ZETTEL).Append(" SET ");
            // 'm' in DateAdd means months.
            sbQry.Append(strFeldName).Append(" = DateAdd('m',+").Append(iMonate).Append(",");
            sbQry.Append(strFeldName).Append(")");

            return sbQry.ToString();
        } // Ende Methode getSql_Init_TestDB_Init_AftDt

        /// <summary>
        /// Query-String für Feld Std abgerufen 
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlAlterAdd_DZtabgerufen()
        {
            // Adds the flag column that getMySql_Std_WhereNichtAbgerufen compares with 0 and
            // getMySql_UpdStdZettel sets to 1.
            StringBuilder sbQry = new StringBuilder("ALTER TABLE ").Append(kTAB_STD_ZETTEL);
            sbQry.Append(" ADD");
            sbQry.Append(" COLUMN ").Append(kDZtabgerufen).Append(" INTEGER 1 ");
            return sbQry.ToString();
        } // Ende get getSqlQry

        /// <summary>
        /// Query-String für Feld Std Erfasser  
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlAlterAdd_DZnameErfasser()
        {
            // The column is NOT NULL with a default, so rows already in the table take the default
            // when it is added.
            StringBuilder sbQry = new StringBuilder("ALTER TABLE ").Append(kTAB_STD_ZETTEL);
            sbQry.Append(" ADD");
            sbQry.Append(" COLUMN ").Append(kDZnameErfasser).Append(
                " VARCHAR(50) NOT NULL default ''");
            return sbQry.ToString();
        } // Ende get getSqlQry


        /// <summary>
        /// Query-String für Feld Std Neu
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlAlterAdd_DZtneu()
        {
            // Adds the kDZtneu flag column to StdZtl with the same type text as the retrieved
            // flag.
            StringBuilder sbQry = new StringBuilder("ALTER TABLE ").Append(kTAB_STD_ZETTEL);
            sbQry.Append(" ADD");
            sbQry.Append(" COLUMN ").Append(kDZtneu).Append(" INTEGER 1 ");
            return sbQry.ToString();
        } // Ende get getSqlQry

        /// <summary>
        /// Query-String für Feld Std HZtDtVon
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlAlterAdd_HZtDtVon(string strTabelle)
        {
            // Unlike the other ALTER builders, the target table comes from the caller, so the same
            // column can be added to any table named in strTabelle.
            StringBuilder sbQry = new StringBuilder("ALTER TABLE ").Append(strTabelle);
            sbQry.Append(" ADD");
            sbQry.Append(" COLUMN ").Append(kHZtDtVon).Append(" DATETIME ");
            return sbQry.ToString();
        } // Ende get getSqlQry

        /// <summary>
        /// Query-String für Feld Std HZtDtBis
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlAlterAdd_HZtDtBis(string strTabelle)
        {
            // Counterpart of getSqlAlterAdd_HZtDtVon for the end-of-range column kHZtDtBis.
            StringBuilder sbQry = new StringBuilder("ALTER TABLE ").Append(strTabelle);
            sbQry.Append(" ADD");
            sbQry.Append(" COLUMN ").Append(kHZtDtBis).Append(" DATETIME ");
            return sbQry.ToString();
        } // Ende get getSqlQry

        #endregion// Query-String
    } // Ende Klasse
} // Ende namespace
