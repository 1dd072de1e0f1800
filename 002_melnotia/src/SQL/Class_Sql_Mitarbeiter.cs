/*
 * Builds the SQL text for the employee table TMa. getSqlMaStamm maps a personnel table onto TMa's
 * columns, and getSqlQry reads TMa back with one derived column for daily working time.
 * getSqlDelete removes the rows with positive numbers. The KCOL_ indexes give the column positions
 * of getSqlQry's result, including the derived column at 18. Columns the source does not supply
 * are filled with a single space rather than left empty.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;

namespace melnotia.SQL
{
    /// <summary>
    /// Class_Sql_Mitarbeiter liefert die SQL-Anweisungen für die Mitarbeiter in dallaBex.
    /// </summary>
    class Class_Sql_Mitarbeiter
    {
        #region Klassen-Variable

        public const String kTAB_MITARBEITER = "TMa";                    // Tabellenname der Mitarbeiter in dallaBex
        public const String kMaNr = "MaNr";                                  // Mitarbeiternummer Feldname in dallaBex
        public const String kMaAnr = "MaAnr";                                // Anrede
        public const String kMaNNm = "MaNNm";                                // Nachname
        public const String kMaVNm = "MaVNm";                                // Vorname
        public const String kMaStr = "MaStr";                                // Straße
        public const String kMaHsNr = "MaHsNr";                              // Hausnummer
        public const String kMaPlz = "MaPlz";                                // Postleitzahl
        public const String kMaOrt = "MaOrt";                                // Ort
        public const String kMaTel1 = "MaTel1";                              // Telefon 1
        public const String kMaTel2 = "MaTel2";                              // Telefon 2
        public const String kMaFax = "MaFax";                                // Fax
        public const String kMaGebDt = "MaGebDt";                            // Geburtsdatum
        public const String kMaEinDt = "MaEinDt";                            // Einstellungsdatum
        public const String kMaAusDt = "MaAusDt";                            // Austrittsdatum
        public const String kMaFkt = "MaFkt";                                // Bewertungsfaktor
        /// <summary>
        /// The field name itself contains an umlaut, so the SQL text carries it unchanged.
        /// </summary>
        public const String kMaAendDt = "MaÄndDt";                           // Änderungsdatum
        public const String kMaStt = "MaStt";                                // Statistik
        public const String kMaWAZ = "MaWAZ";                                // Wochenarbeitzeit

        /// <summary>
        /// Table-qualified forms; getSqlQry uses only kFLD_MaNr and the plain names for the rest.
        /// </summary>
        public const String kFLD_MaNr = kTAB_MITARBEITER + "." + kMaNr;
        public const String kFLD_MaAnr = kTAB_MITARBEITER + "." + kMaAnr;
        public const String kFLD_MaNNm = kTAB_MITARBEITER + "." + kMaNNm;
        public const String kFLD_MaVNm = kTAB_MITARBEITER + "." + kMaVNm;
        public const String kFLD_MaStr = kTAB_MITARBEITER + "." + kMaStr;
        public const String kFLD_MaHsNr = kTAB_MITARBEITER + "." + kMaHsNr;
        public const String kFLD_MaPlz = kTAB_MITARBEITER + "." + kMaPlz;
        public const String kFLD_MaOrt = kTAB_MITARBEITER + "." + kMaOrt;
        public const String kFLD_MaTel1 = kTAB_MITARBEITER + "." + kMaTel1;
        public const String kFLD_MaTel2 = kTAB_MITARBEITER + "." + kMaTel2;
        public const String kFLD_MaFax = kTAB_MITARBEITER + "." + kMaFax;
        public const String kFLD_MaGebDt = kTAB_MITARBEITER + "." + kMaGebDt;
        public const String kFLD_MaEinDt = kTAB_MITARBEITER + "." + kMaEinDt;
        public const String kFLD_MaAusDt = kTAB_MITARBEITER + "." + kMaAusDt;
        public const String kFLD_MaFkt = kTAB_MITARBEITER + "." + kMaFkt;
        public const String kFLD_MaAendDt = kTAB_MITARBEITER + "." + kMaAendDt;
        public const String kFLD_MaStt = kTAB_MITARBEITER + "." + kMaStt;
        public const String kFLD_MaWAZ = kTAB_MITARBEITER + "." + kMaWAZ;

        /// <summary>
        /// Positions 0 to 17 follow the TMa columns in getSqlQry's order; 18 is the computed
        /// ArbZeit column added last.
        /// </summary>
        public const short KCOL_MANR = 0;
        public const short KCOL_MAANR = 1;
        public const short KCOL_MANNM = 2;
        public const short KCOL_MAVNM = 3;
        public const short KCOL_MASTR = 4;
        public const short KCOL_MAHSNR = 5;
        public const short KCOL_MAPLZ = 6;
        public const short KCOL_MAORT = 7;
        public const short KCOL_MATEL1 = 8;
        public const short KCOL_MATEL2 = 9;
        public const short KCOL_MAFAX = 10;
        public const short KCOL_MAGEBDT = 11;
        public const short KCOL_MAEINDT = 12;
        public const short KCOL_MAAUSDT = 13;
        public const short KCOL_MAFKT = 14;
        public const short KCOL_MAAENDDT = 15;
        public const short KCOL_MASTT = 16;
        public const short KCOL_MAWAZ = 17;
        public const short KCOL_ARBZEIT_AM_TAG = 18;

        #endregion
        #region Klassen-Enumeration
        /// <summary>
        /// Private constructor: the class offers only static members.
        /// </summary>
        private Class_Sql_Mitarbeiter()
        { }

        #endregion


        #region Klassen Abfragen


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlMaStamm
             * 
             * Beschreibung:    Biber-Abfrage der Mitarbeiter
             * Parameter:      strTabPersonal -> Name der Personal-Tabelle
             * Erstellt am:     28.03.2007
             * Änderung am:     18.07.2007, Feldinhalt muss eindeutig sein.
             *-------------------------------------------------------------------------------------*/
        public static String getSqlMaStamm(String strTabPersonal)
        {
            
            // Apart from Nummer, the columns are qualified with Personal, so the table passed in
            // must carry that name.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("SELECT ");
            // Salutation, first name, address and phone columns have no source here and are set to
            // a single space; MaNNm takes ADRName.
            bld.Append(" Nummer AS MaNr, ' ' AS MaAnr, Personal.ADRName AS MaNNm, ' ' AS MaVNm, ' ' AS MaStr, ' ' AS MaHsNr, ");
            bld.Append(" ' ' AS MaPlz, ' ' AS MaOrt, ' ' AS MaTel1, ' ' AS MaTel2, ' ' AS MaFax, Personal.Geburtsdatum AS MaGebDt, ");
            // MaFkt divides the percentage factor by 100, e.g. 85 becomes 0.85; the date columns
            // are copied unchanged.
            bld.Append(" Personal.Eintrittsdatum AS MaEinDt, Personal.Austrittsdatum AS MaAusDt, (Personal.Bewertungsfaktor / 100) AS MaFkt, Personal.LetzteÄnderung AS MaÄndDt,");
            bld.Append(" ' ' AS MaStt");
            // Every employee gets a weekly working time of 40, which getSqlQry later divides by 5.
            bld.Append(" , 40 AS MaWAZ");
            bld.Append(" FROM ").Append(strTabPersonal);
            // Rows whose name or BDENummer is null or not above a blank are left out; Nummer is
            // imported as MaNr, while the sort uses BDENummer.
            bld.Append(" WHERE Personal.ADRName > ' ' AND Personal.BDENummer > ' '");
            bld.Append(" ORDER BY Personal.BDENummer");

            return bld.ToString();

        }


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlQry
             * 
             * Beschreibung:    Abfrage der Mitarbeiter (dallaBex-Tabelle)
             * Parameter:       Keine
             * Erstellt am:     28.03.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlQry()
        {
            System.Text.StringBuilder bld = new System.Text.StringBuilder("select ");
            
            // Only the first column is table-qualified; the rest use plain names, which resolve
            // because TMa is the only table in FROM.
            bld.Append(Class_Sql_Mitarbeiter.kFLD_MaNr);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaAnr);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaNNm);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaVNm);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaStr);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaHsNr);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaPlz);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaOrt);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaTel1);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaTel2);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaFax);

            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaGebDt);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaEinDt);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaAusDt);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaFkt);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaAendDt);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaStt);
            bld.Append(", ").Append(Class_Sql_Mitarbeiter.kMaWAZ);
            // ArbZeit is the daily time derived from the weekly value, e.g. 40 / 5 = 8; it lands
            // at index 18, KCOL_ARBZEIT_AM_TAG.
            bld.Append(", (").Append(Class_Sql_Mitarbeiter.kMaWAZ).Append("/5) as ArbZeit");

            bld.Append(" from ").Append(kTAB_MITARBEITER);

            return bld.ToString();
        }

        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlDelete
             * 
             * Beschreibung:    Liefert den SQL-String, der alle Datensätze aus der Mitarbeitertabelle löscht.
             * Parameter:       Keine
             * Erstellt am:     12.03.2007
             *-------------------------------------------------------------------------------------*/

        public static String getSqlDelete()
        {
            System.Text.StringBuilder bld = new System.Text.StringBuilder("DELETE FROM ");
            bld.Append(Class_Sql_Mitarbeiter.kTAB_MITARBEITER).Append(" WHERE ");
            // Yields "DELETE FROM TMa WHERE MaNr > 0"; rows numbered 0 or below survive a reload.
            bld.Append(Class_Sql_Mitarbeiter.kMaNr).Append(" > 0");

            return bld.ToString();
        }
        #endregion
    }
}
