/*
 * Supplies the select and delete statements for the timesheet header table TStdZtlH, which holds a
 * sheet number, employee number, day and creation date in each row. getSqlQry reads the four
 * columns in the order given by the KCOL_ indexes, and getSqlDelete empties the table.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;

namespace melnotia.SQL
{
    /// <summary>
    /// Class_Sql_StdMitarbeiter liefert die Abfragen für die Stundenzettel-Köpfe der Mitarbeiter.
    /// </summary>
    class Class_Sql_StdMitarbeiter
    {
        #region Klassen-Variable

        public const String kTAB_STD_MITARBEITER = "TStdZtlH";                  // Tabellenname der Stundenzettelheaderdateien in dallaBex
        
        /// <summary>
        /// Private plain names; getSqlQry uses these rather than the public qualified kFLD_ forms.
        /// </summary>
        const String kHZtNr = "HZtNr";                                      // Std_H-Zettelnummer in dallaBex
        const String kHZtMaNr = "HZtMaNr";                                  // Std_H_MaNr Mitarbeiternummer
        const String kHZtDt = "HZtDt";                                      // Std_H_Datum
        const String kDatumDerAnlage = "DatumDerAnlage";                    // Std_H_Datum der Anlage

        /// <summary>
        /// Table-qualified forms, e.g. "TStdZtlH.HZtMaNr".
        /// </summary>
        public const String kFLD_HZtNr = kTAB_STD_MITARBEITER + "." + kHZtNr;
        public const String kFLD_HZtMaNr = kTAB_STD_MITARBEITER + "." + kHZtMaNr;
        public const String kFLD_HZtDt = kTAB_STD_MITARBEITER + "." + kHZtDt;
        public const String kFLD_DatumDerAnlage = kTAB_STD_MITARBEITER + "." + kDatumDerAnlage;

        /// <summary>
        /// Indexes match getSqlQry: HZtNr 0, HZtMaNr 1, HZtDt 2, DatumDerAnlage 3.
        /// </summary>
        public const short KCOL_NR = 0;
        public const short KCOL_MANR = 1;
        public const short KCOL_DATUM = 2;
        public const short KCOL_DATUM_ANLAGE = 3;

        #endregion
        #region Klassen Abfragen


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlQry
             * 
             * Beschreibung:    Abfrage der Stundenzettel der Mitarbeiter
             * Parameter:       Keine
             * Erstellt am:     25.07.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlQry()
        {
            // Yields "select HZtNr, HZtMaNr, HZtDt, DatumDerAnlage from TStdZtlH".
            System.Text.StringBuilder bld = new System.Text.StringBuilder("select ");

            bld.Append(Class_Sql_StdMitarbeiter.kHZtNr);
            bld.Append(", ").Append(Class_Sql_StdMitarbeiter.kHZtMaNr);
            bld.Append(", ").Append(Class_Sql_StdMitarbeiter.kHZtDt);
            bld.Append(", ").Append(Class_Sql_StdMitarbeiter.kDatumDerAnlage);

            bld.Append(" from ").Append(kTAB_STD_MITARBEITER);

            return bld.ToString();
        }


        /*---------------------------------------------------------------------------------------
     * Funktion:        getSqlDelete
     * 
     * Beschreibung:    Liefert den SQL-String, der alle Datensätze aus der Stundenzettel-Header-Tabelle löscht.
     * Parameter:       Keine
     * Erstellt am:     28.03.2007
     *-------------------------------------------------------------------------------------*/

        public static String getSqlDelete()
        {
            // No WHERE clause: every header row is removed.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("DELETE FROM ");
            bld.Append(Class_Sql_StdMitarbeiter.kTAB_STD_MITARBEITER);

            return bld.ToString();
        }
        #endregion
    }
}
