/*
 * Builds the SQL text for the customer table TKnd. getSqlKdStamm maps address rows of a source
 * table onto TKnd's fourteen columns, getSqlQry reads them back, and getSqlDelete clears the range
 * that the import fills. Both the import filter and the delete require a number greater than 0, so
 * rows numbered 0 or less stay in TKnd across a reload.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;

namespace melnotia.SQL
{
    /// <summary>
    /// Class_Sql_Kunde liefert die Abfragen für das Holen der Kunden.
    /// </summary>
    class Class_Sql_Kunde
    {
        #region Klassen-Variable

        /// <summary>
        /// Column names of TKnd; getSqlQry selects these plain names in this order.
        /// </summary>
        public const String kTAB_KUNDE = "TKnd";                     // Tabellenname der Kunden in dallaBex
        public const String kKndNr = "KndNr";                         // Kundennummer Feldname in dallaBex
        public const String kKndNNm = "KndNNm";                       // Kundenbezeichnungsfeldname in dallaBex
        public const String kKndVNm = "KndVNm";                       // Kundenvornamenfeldname in dallaBex
        public const String kKndStr = "KndStr";                       // Kundenstraße
        public const String kKndHsNr = "KndHsNr";                     // Hausnummer
        public const String kKndPlz = "KndPlz";                       // Postleitzahl
        public const String kKndOrt = "KndOrt";                       // Ort
        public const String kKndTel1 = "KndTel1";                     // Telefon 1
        public const String kKndTel2 = "KndTel2";                     // Telefon 2
        public const String kKndFax = "KndFax";                       // Faxnummer
        public const String kKndAnr = "KndAnr";                       // Anrede
        public const String kKndBAnr = "KndBAnr";                     // Briefanrede
        public const String kKndBmk = "KndBmk";                       // Bemerkung
        public const String kKndZHd = "KndZHd";                       // Zu Händen


        /// <summary>
        /// Table-qualified forms of the names above, e.g. "TKnd.KndPlz".
        /// </summary>
        public const String kFLD_KndNr = kTAB_KUNDE + "." + kKndNr;
        public const String kFLD_KndNNm = kTAB_KUNDE + "." + kKndNNm;
        public const String kFLD_KndVNm = kTAB_KUNDE + "." + kKndVNm;
        public const String kFLD_KndStr = kTAB_KUNDE + "." + kKndStr;
        public const String kFLD_KndHsNr = kTAB_KUNDE + "." + kKndHsNr;
        public const String kFLD_KndPlz = kTAB_KUNDE + "." + kKndPlz;
        public const String kFLD_KndOrt = kTAB_KUNDE + "." + kKndOrt;
        public const String kFLD_KndTel1 = kTAB_KUNDE + "." + kKndTel1;
        public const String kFLD_KndTel2 = kTAB_KUNDE + "." + kKndTel2;
        public const String kFLD_KndFax = kTAB_KUNDE + "." + kKndFax;
        public const String kFLD_KndAnr = kTAB_KUNDE + "." + kKndAnr;
        public const String kFLD_KndBAnr = kTAB_KUNDE + "." + kKndBAnr;
        public const String kFLD_KndBmk = kTAB_KUNDE + "." + kKndBmk;
        public const String kFLD_KndZHd = kTAB_KUNDE + "." + kKndZHd;

        /// <summary>
        /// Indexes 0 to 13 follow getSqlQry's select order, from KndNr to KndZHd; a column added or
        /// moved there must be mirrored here.
        /// </summary>
        public const short KCOL_KndNr = 0;          // spalte für Kundennummer
        public const short KCOL_KndNNm = 1;         //Spalte für Kundenbezeichnung
        public const short KCOL_KndVNm = 2;        // Spalte für Vorname
        public const short KCOL_KndStr = 3;
        public const short KCOL_KndHsNr = 4;
        public const short KCOL_KndPlz = 5;
        public const short KCOL_KndOrt = 6;
        public const short KCOL_KndTel1 = 7;
        public const short KCOL_KndTel2 = 8;
        public const short KCOL_KndFax = 9;
        public const short KCOL_KndAnr = 10;
        public const short KCOL_KndBAnr = 11;
        public const short KCOL_KndBmk = 12;
        public const short KCOL_KndZHd = 13;

        #endregion
        #region Klassen-Enumeration
        /// <summary>
        /// Private constructor: the class offers only static members.
        /// </summary>
        private Class_Sql_Kunde()
        { }

        #endregion
        #region Klassen Abfragen


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlKdStamm
             * 
             * Beschreibung:    SQL-String für die Abfrage einer Biber-Kundenstamm
             * Parameter:       strTabAdressen -> Name der Adressen-Tabelle
             * Erstellt am:     25.07.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlKdStamm(String strTabAdressen)
        {
            // Every selected column is qualified with Adressen, so the table passed in must carry
            // that name. First name, house number, second phone and the attention line have no
            // source and are filled with empty strings.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("SELECT ");
            bld.Append(" Adressen.SBGNummer AS KndNr, Adressen.SBGName AS KndNNm, '' AS KndVNm, Adressen.Straße AS KndStr, '' AS KndHsNr, Adressen.PLZ AS KndPlz");
            bld.Append(", Adressen.Ort AS KndOrt, Adressen.Telefon AS KndTel1, '' AS KndTel2, Adressen.Telefax AS KndFax, Adressen.Anrede AS KndAnr");
            // The & operator joins Anrede1 and Anrede2 into KndBAnr and the five Anmerkung fields
            // into KndBmk. In Access SQL, & treats a null operand as an empty string, so one
            // missing part does not blank the whole result.
            bld.Append(",Adressen.Anrede1 & Adressen.Anrede2 AS KndBAnr, Adressen.Anmerkung1 & Adressen.Anmerkung2 & Adressen.Anmerkung3 & Adressen.Anmerkung4 & Adressen.Anmerkung5 AS KndBmk, '' AS KndZHd");
            bld.Append(" FROM ").Append(strTabAdressen);
            // Append(0L) writes "0", giving "WHERE  Adressen.SBGNummer  > 0"; addresses numbered 0
            // or below are not imported.
            bld.Append(" WHERE ").Append(" Adressen.SBGNummer ").Append(" > ").Append(0L);

            return bld.ToString();

        }


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlQry
             * 
             * Beschreibung:    Abfrage der Kunden (dallaBex-Tabelle)
             * Parameter:       Keine
             * Erstellt am:     25.07.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlQry()
        {
            // Unlike most select builders here, the column names are not table-qualified; the
            // order matches the KCOL_ indexes.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("select ");
            bld.Append(Class_Sql_Kunde.kKndNr);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndNNm);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndVNm);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndStr);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndHsNr);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndPlz);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndOrt);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndTel1);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndTel2);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndFax);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndAnr);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndBAnr);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndBmk);
            bld.Append(", ").Append(Class_Sql_Kunde.kKndZHd);

            bld.Append(" from ").Append(kTAB_KUNDE);

            return bld.ToString();
        }


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlDelete
             * 
             * Beschreibung:    Liefert den SQL-String, der alle Datensätze aus der Kundentabelle löscht.
             *                  Es werden nur die Datensätze gelöscht, deren Nummer größer 0.
             * Parameter:       Keine
             * Erstellt am:     25.07.2007
             *-------------------------------------------------------------------------------------*/

        public static String getSqlDelete()
        {
            // Yields "DELETE FROM TKnd WHERE KndNr > 0", the same range getSqlKdStamm loads, so a
            // reload replaces the imported customers and leaves the rest.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("DELETE FROM ");
            bld.Append(Class_Sql_Kunde.kTAB_KUNDE).Append(" WHERE ");
            bld.Append(Class_Sql_Kunde.kKndNr).Append(" > ").Append(0L);
            
            return bld.ToString();
        }
        #endregion
    }
}
