/*
 * Builds the SQL text for the timesheet table StdZtl. getSqlStunden reads booked hours from an
 * order table joined with a time-card table kept in another Access file, getSqlQry reads StdZtl
 * back, and getSqlDelete empties it. getSqlStunden returns rows under StdZtl's column names but
 * without ID, and the one KCOL_ constant indexes its result rather than getSqlQry's.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;

namespace melnotia.SQL
{
    /// <summary>
    /// Class_Sql_StdZettel liefert die Abfragen für die Stundenzettel.
    /// </summary>
    class Class_Sql_StdZettel
    {
        #region Klassen-Variable

        public const String kTAB_STD_ZETTEL = "StdZtl";                     // Tabellenname der Stundenzettel in dallaBex

        const String kID = "ID";                                            // ID - Feld in Std_D
        const String kHZtMaNr = "HZtMaNr";                                  // Mitarbeiternummer
        const String kDZtAftNr = "DZtAftNr";                                // Std_D_Auftrag
        const String kDZtKstNr = "DZtKstNr";                                // Std_D_Tkstnr
        const String kDZtNtz = "DZtNtz";                                    // Std_D_ntz
        /// <summary>
        /// The hour and day column names are public, unlike the others here.
        /// </summary>
        public const String kDZtStd = "DZtStd";                                    // Std_D_Stunden
        public const String kDZtStdB = "DZtStdB";                                  // Std_D_Stunden bewertet
        public const String kHZtDt = "HZtDt";                                      // Diensttag
        const String kAenderungAm = "AenderungAm";                          // Std_D_Änderungsdatum

        public const String kFLD_ID = kTAB_STD_ZETTEL + "." + kID;
        public const String kFLD_HZtMaNr = kTAB_STD_ZETTEL + "." + kHZtMaNr;
        public const String kFLD_DZtAftNr = kTAB_STD_ZETTEL + "." + kDZtAftNr;
        public const String kFLD_DZtKstNr = kTAB_STD_ZETTEL + "." + kDZtKstNr;
        public const String kFLD_DZtNtz = kTAB_STD_ZETTEL + "." + kDZtNtz;
        public const String kFLD_DZtStd = kTAB_STD_ZETTEL + "." + kDZtStd;
        public const String kFLD_DZtStdB = kTAB_STD_ZETTEL + "." + kDZtStdB;
        public const String kFLD_HZtDt = kTAB_STD_ZETTEL + "." + kHZtDt;
        public const String kFLD_AenderungAm = kTAB_STD_ZETTEL + "." + kAenderungAm;

        /// <summary>
        /// Index 2 is DZtKstNr in getSqlStunden's order (HZtMaNr 0, DZtAftNr 1, DZtKstNr 2); in
        /// getSqlQry the same column sits at 3 because ID comes first.
        /// </summary>
        public const short KCOL_kDZtKstNr = 2;
        #endregion
        #region Klassen-Enumeration
        private Class_Sql_StdZettel()
        { }

        #endregion
        #region Klassen Abfragen



        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlStunden
             * 
             * Beschreibung:    Mit dieser Funktion wird der SQL-String für die Abfrage der Stunden
             *                  aus der Biber-Datenbank geholt.
             *                  Die Zeitkarten werden aus der Zeitkartendatenbank hinzugezogen.
             * Parameter:       strTabAuftrag ->     Name der Auftragstabelle
             *                  strTabZeitkarten ->     Name der Zeitkartentabelle 
             *                  strPfadZeitkartenDb -> Datenbankpfad der Zeitkarten
             *                  strPfadMitarbeiterDb -> Datenbankpfad der Mitarbeiter
             * Erstellt am:     28.03.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlStunden(String strTabAuftrag, String strTabZeitkarten, String strPfadZeitkartenDb, String strPfadMitarbeiterDb)
        {
            // All time-card columns are read through the alias ZeitkartenX, which the join below
            // gives to the subquery.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("select ").Append("ZeitkartenX");
            bld.Append(".PersonalNummer AS HZtMaNr,");
            // The order number combines object and order numbers with a hyphen, e.g. object 12 and
            // order 7 give "12-7".
            bld.Append("Auftrag.ObjektNummer ").Append('&').Append("'-'").Append('&');
            bld.Append(" Auftrag.AuftragsNummer AS DZtAftNr,");

            bld.Append("ZeitkartenX").Append(".Kostenstelle AS DZtKstNr, ' ' AS DZtNtz,");
            // DZtStdB scales the hours by the percentage factor, e.g. 8 * 90 / 100 = 7.2; DZtNtz
            // is a single space for every row.
            bld.Append("ZeitkartenX").Append(".Wert AS DZtStd, (");
            bld.Append("ZeitkartenX").Append(".Wert * ");
            bld.Append("ZeitkartenX").Append(".NK_Bewertungsfaktor) / 100 AS DZtStdB, ");
            bld.Append("ZeitkartenX").Append(".Datum AS HZtDt,");
            // AenderungAm takes Now() when the query runs.
            bld.Append("Now() AS AenderungAm");

            // The order columns are qualified with Auftrag, so strTabAuftrag must carry that name.
            bld.Append(" FROM ").Append(strTabAuftrag);
            // The Jet IN clause reads the time-card table from the file at strPfadZeitkartenDb,
            // with the path wrapped in single quotes. The inner join keeps only time cards whose
            // order and object numbers both match an order row.
            bld.Append(" INNER JOIN (SELECT * FROM ").Append(strTabZeitkarten).Append(" IN '" + strPfadZeitkartenDb + "')");
            bld.Append(" AS ZeitkartenX ON (Auftrag.AuftragsNummer = ZeitkartenX.Auftrag) AND (Auftrag.ObjektNummer = ZeitkartenX.Objekt)");

            return bld.ToString();

        }



        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlQry
             * 
             * Beschreibung:    dallaBex-Abfrage der Stundenzettel-Positionen (Detail)
             * Parameter:       Keine
             * Erstellt am:     28.03.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlQry()
        {
            // Plain names in the order ID, HZtMaNr, DZtAftNr, DZtKstNr, DZtNtz, DZtStd, DZtStdB,
            // HZtDt, AenderungAm.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("select ");

            bld.Append(Class_Sql_StdZettel.kID);
            bld.Append(", ").Append(Class_Sql_StdZettel.kHZtMaNr);
            bld.Append(", ").Append(Class_Sql_StdZettel.kDZtAftNr);
            bld.Append(", ").Append(Class_Sql_StdZettel.kDZtKstNr);
            bld.Append(", ").Append(Class_Sql_StdZettel.kDZtNtz);
            bld.Append(", ").Append(Class_Sql_StdZettel.kDZtStd);
            bld.Append(", ").Append(Class_Sql_StdZettel.kDZtStdB);
            bld.Append(", ").Append(Class_Sql_StdZettel.kHZtDt);
            bld.Append(", ").Append(Class_Sql_StdZettel.kAenderungAm);

            bld.Append(" from ").Append(kTAB_STD_ZETTEL);

            return bld.ToString();
        }


        /*---------------------------------------------------------------------------------------
     * Funktion:        getSqlDelete
     * 
     * Beschreibung:    Liefert den SQL-String, der alle Datensätze aus der Stundenzettel-Tabelle löscht.
     * Parameter:       Keine
     * Erstellt am:     28.03.2007
     *-------------------------------------------------------------------------------------*/

        public static String getSqlDelete()
        {
            // No WHERE clause: every row of StdZtl is removed.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("DELETE FROM ");
            bld.Append(Class_Sql_StdZettel.kTAB_STD_ZETTEL);

            return bld.ToString();
        }
        
        #endregion
    }
}
