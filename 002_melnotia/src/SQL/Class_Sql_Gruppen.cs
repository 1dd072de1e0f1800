/*
 * Builds the SQL text for the group table TGrp. One query reads groups out of the cost-centre
 * table TKst by renaming its columns. Further statements delete, select and count rows of TGrp,
 * and two structs hold one group row and its key. All methods are static and only join constants,
 * so the column names here must match those in Class_Sql_Kostenstelle and in the target table.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;

namespace melnotia.SQL
{
    /// <summary>
    /// Class_Sql_Gruppen liefert die Abfragen für das Holen der Gruppen.
    /// </summary>
    class Class_Sql_Gruppen
    {
        public const String kTAB_GRUPPE = "TGrp";
        public const String kGrpNr = "GrpNr";
        public const String kGrpBez = "GrpBez";
        public const String kGrpBsch = "GrpBsch";

        /// <summary>
        /// Table-qualified names, e.g. kFLD_GrpNr becomes "TGrp.GrpNr"; getSqlQry selects these.
        /// </summary>
        public const String kFLD_GrpNr = kTAB_GRUPPE + "." + kGrpNr;
        public const String kFLD_GrpBez = kTAB_GRUPPE + "." + kGrpBez;
        const String kFLD_GrpBsch = kTAB_GRUPPE + "." + kGrpBsch;

        /// <summary>
        /// Column indexes follow the select order of getSqlQry: GrpNr 0, GrpBez 1, GrpBsch 2;
        /// changing that order means changing these values.
        /// </summary>
        public const short KCOL_GRPNR = 0;          // spalte für Gruppennummer
        public const short KCOL_GRPBEZ = 1;         // Spalte für Gruppenbezeichnung
        public const short KCOL_GRPBSCH = 2;        // Spalte für Gruppenbeschreibung

        #region Klassen-Enumeration
        /// <summary>
        /// The private constructor keeps the class from being instantiated; every member is static
        /// or const.
        /// </summary>
        private Class_Sql_Gruppen()
        { }

        #endregion
        #region Klassen Abfragen


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlGruppen
             * 
             * Beschreibung:    Abfrage, um die Gruppen aus der Kostenstellen-Tabelle in dallaBex
             *                  zu lesen.
             * Parameter:       Keine
             * Erstellt am:     23.03.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlGruppen()
        {
            // Yields "SELECT KstNr AS GrpNr, KstBez AS GrpBez, KstBsch AS GrpBsch  FROM TKst", so
            // each cost centre becomes one row shaped like TGrp.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("SELECT ");
            bld.Append(Class_Sql_Kostenstelle.kKSTNR).Append(" AS ").Append(kGrpNr).Append(", ");
            // The aliases GrpBez and GrpBsch are written out here rather than taken from kGrpBez
            // and kGrpBsch, so renaming those constants does not change this query.
            bld.Append(Class_Sql_Kostenstelle.kKSTBEZ).Append(" AS GrpBez, ");
            bld.Append(Class_Sql_Kostenstelle.kKSTBSCH).Append(" AS GrpBsch ");

            bld.Append(" FROM ").Append(Class_Sql_Kostenstelle.kTAB_KOSTENSTELLE);
            return bld.ToString();
        }


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlDelete
             * 
             * Beschreibung:    Liefert den SQL-String, der alle Datensätze aus der Gruppentabelle löscht.
             * Parameter:       Keine
             * Erstellt am:     1.04.2007
             *-------------------------------------------------------------------------------------*/

        public static String getSqlDelete()
        {
            // No WHERE clause: the statement removes every row of TGrp.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("DELETE FROM ");
            bld.Append(Class_Sql_Gruppen.kTAB_GRUPPE);

            return bld.ToString();
        }


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlQry
             * 
             * Beschreibung:    Abfrage der Gruppen (dallaBex-Tabelle)
             * Parameter:       Keine
             * Erstellt am:     12.03.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlQry()
        {
            // Produces "select TGrp.GrpNr, TGrp.GrpBez, TGrp.GrpBsch from TGrp", matching the
            // KCOL_ indexes.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("select ");
            bld.Append(Class_Sql_Gruppen.kFLD_GrpNr);
            bld.Append(", ").Append(Class_Sql_Gruppen.kFLD_GrpBez);
            bld.Append(", ").Append(Class_Sql_Gruppen.kFLD_GrpBsch);

            bld.Append(" from ").Append(kTAB_GRUPPE);

            return bld.ToString();
        }

        /*------------------------------------------------------------------------------------
         * Funktion:        getSqlCount
         * 
         * Beschreibung:    SQL-Count-Abfrage aller Gruppen
         * Parameter:       Keine
         * Erstellt am:     23.07.2009
         *------------------------------------------------------------------------------------*/
        public static String getSqlCount()
        {
            // Counts all rows of TGrp, with no filter.
            String strSql = "select count(*) from " + Class_Sql_Gruppen.kTAB_GRUPPE;
            return strSql;
        }
        #endregion
        #region Strukturen


        /*---------------------------------------------------------------------------------------
             * Struktur:        s_satz
             * 
             * Beschreibung:    Struktur der Datenbank-Zeile
             * Erstellt am:     12.03.2007
             *-------------------------------------------------------------------------------------*/
        public struct s_satz
        {
            /// <summary>
            /// The group number is kept in the nested s_key struct rather than as a field of its
            /// own.
            /// </summary>
            public s_key keyGrp;
            private string strGrpBez;

            public String StrGrpBez
            {
                get
                {
                    // A null or empty description is returned as a single space, so readers never
                    // get null or an empty string; the setter stores the value unchanged, so
                    // assigning "" and reading it back yields " ".
                    if (String.IsNullOrEmpty(strGrpBez))
                    {
                        return " ";
                    }
                    else
                    {
                        return strGrpBez;
                    }
                }
                set
                {
                    strGrpBez = value;
                }
            }
            private string strGrpBsch;

            public String StrGrpBsch
            {
                get
                {
                    // Same rule as StrGrpBez: null or empty reads back as a single space.
                    if (String.IsNullOrEmpty(strGrpBsch))
                    {
                        return " ";
                    }
                    else
                    {
                        return strGrpBsch;
                    }
                }
                set
                {
                    strGrpBsch = value;
                }
            }
        }

        /*---------------------------------------------------------------------------------------
             * Struktur:        s_key
             * 
             * Beschreibung:    Schlüsselstruktur in der dallaBex-Datenbank
             * Erstellt am:     12.03.2007
             *-------------------------------------------------------------------------------------*/
        public struct s_key
        {
            /// <summary>
            /// Held as a long; GrpNr is filled from KstNr in getSqlGruppen.
            /// </summary>
            public long lGrpNr;
        } 
        #endregion
    }
}
