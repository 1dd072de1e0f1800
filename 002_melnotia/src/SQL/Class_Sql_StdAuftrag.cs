/*
 * Supplies the select and delete statements for the timesheet detail table TStdZtlD. The plain
 * column names stay private and only their table-qualified forms are public. getSqlQry reads all
 * eight columns, and getSqlDelete empties the table.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;

namespace melnotia.SQL
{
    /// <summary>
    /// Class_Sql_StdAuftrag liefert die Abfragen für die Stundenzettel-Positionen.
    /// </summary>
    class Class_Sql_StdAuftrag
    {
        #region Klassen-Variable

        /// <summary>
        /// Table name used both in the qualified column names and in the FROM and DELETE clauses.
        /// </summary>
        public const String kTAB_STD_AUFTRAG = "TStdZtlD";                  // Tabellenname der Stundenauftragsdetaildateien in dallaBex

        /// <summary>
        /// Plain column names, kept private; the public kFLD_ constants below are built from them.
        /// </summary>
        const String kID = "ID";                                            // ID - Feld in Std_D
        const String kDZtNr = "DZtNr";                                      // Std_D-Zettelnummer in dallaBex
        const String kDZtAftNr = "DZtAftNr";                                // Std_D_Auftrag
        const String kDZtKstNr = "DZtKstNr";                                // Std_D_Tkstnr
        const String kDZtNtz = "DZtNtz";                                    // Std_D_ntz
        const String kDZtStd = "DZtStd";                                    // Std_D_Stunden
        const String kDZtStdB = "DZtStdB";                                  // Std_D_Stunden bewertet
        const String kAenderungAm = "AenderungAm";                          // Std_D_Änderungsdatum

        /// <summary>
        /// Each qualified name joins table and column, e.g. "TStdZtlD.DZtAftNr".
        /// </summary>
        public const String kFLD_ID = kTAB_STD_AUFTRAG + "." + kID;
        public const String kFLD_DZtNr = kTAB_STD_AUFTRAG + "." + kDZtNr;
        public const String kFLD_DZtAftNr = kTAB_STD_AUFTRAG + "." + kDZtAftNr;
        public const String kFLD_DZtKstNr = kTAB_STD_AUFTRAG + "." + kDZtKstNr;
        public const String kFLD_DZtNtz = kTAB_STD_AUFTRAG + "." + kDZtNtz;
        public const String kFLD_DZtStd = kTAB_STD_AUFTRAG + "." + kDZtStd;
        public const String kFLD_DZtStdB = kTAB_STD_AUFTRAG + "." + kDZtStdB;
        public const String kFLD_AenderungAm = kTAB_STD_AUFTRAG + "." + kAenderungAm;

        #endregion
        #region Klassen-Enumeration
        /// <summary>
        /// Private constructor: the class offers only static members.
        /// </summary>
        private Class_Sql_StdAuftrag()
        { }

        #endregion
        #region Klassen Abfragen


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlQry
             * 
             * Beschreibung:    Abfrage der Stundenzettel-Positionen (Detail)
             * Parameter:       Keine
             * Erstellt am:     25.07.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlQry()
        {
            // Selects ID, DZtNr, DZtAftNr, DZtKstNr, DZtNtz, DZtStd, DZtStdB and AenderungAm, all
            // qualified with TStdZtlD, in that order.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("select ");

            bld.Append(Class_Sql_StdAuftrag.kFLD_ID);
            bld.Append(", ").Append(Class_Sql_StdAuftrag.kFLD_DZtNr);
            bld.Append(", ").Append(Class_Sql_StdAuftrag.kFLD_DZtAftNr);
            bld.Append(", ").Append(Class_Sql_StdAuftrag.kFLD_DZtKstNr);
            bld.Append(", ").Append(Class_Sql_StdAuftrag.kFLD_DZtNtz);
            bld.Append(", ").Append(Class_Sql_StdAuftrag.kFLD_DZtStd);
            bld.Append(", ").Append(Class_Sql_StdAuftrag.kFLD_DZtStdB);
            bld.Append(", ").Append(Class_Sql_StdAuftrag.kFLD_AenderungAm);

            bld.Append(" from ").Append(kTAB_STD_AUFTRAG);
            return bld.ToString();
        }


        /*---------------------------------------------------------------------------------------
     * Funktion:        getSqlDelete
     * 
     * Beschreibung:    Liefert den SQL-String, der alle Datensätze aus der Stundenzettel-Positions-Tabelle löscht.
     * Parameter:       Keine
     * Erstellt am:     28.03.2007
     *-------------------------------------------------------------------------------------*/

        public static String getSqlDelete()
        {
            // No WHERE clause: every row of TStdZtlD is removed, unlike the customer and employee
            // deletes, which keep numbers of 0 or below.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("DELETE FROM ");
            bld.Append(Class_Sql_StdAuftrag.kTAB_STD_AUFTRAG);

            return bld.ToString();
        }
        #endregion
    }
}
