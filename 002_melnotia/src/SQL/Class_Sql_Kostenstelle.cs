/*
 * Builds the SQL text for cost centres. getSqlKostenstellen reads K and H cost centres from a
 * source table in the shape of TKst, and getSqlFuerKostenstelleMapping pairs each such number with
 * its last two characters. getSqlDelete and getSqlQry clear and read TKst. The K and H filters
 * come from two private helpers shared by both source queries, so a change there affects both.
 * Several names are public because Class_Sql_Gruppen builds its query from them.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;

namespace melnotia.SQL
{
    /// <summary>
    /// Class_Sql_Kostenstelle liefert die Abfragen für das Holen der Kostenstellen.
    /// </summary>
    class Class_Sql_Kostenstelle
    {
        #region Klassen-Variable

        /// <summary>
        /// Contains its own single quotes so it can be joined straight into the SQL as a string
        /// literal.
        /// </summary>
        const String kOHNE_BEZ = "'Keine Bezeichnung'";
        public const String kTAB_KOSTENSTELLE = "TKst";         // Tabellenname der Kostenstellen in dallaBex
        public const String kKSTNR = "KstNr";                   // Kostenstellennummer Feldname in dallaBex
        public const String kKSTBEZ = "KstBez";                 // Kostenstellenbezeichnungsfeldname in dallaBex
        public const String kKSTBSCH = "KstBsch";               // Kostenstellenbeschreibungsfeldname in dallaBex
        const String kKSTGRP = "KstGrp";                        // Kostenstellengruppenfeldname in dallaBex
        const String kKSTEINZELN = "KstEinzeln";                // Kostenstelle-Einzelnfeldname in dallaBex

        /// <summary>
        /// Table-qualified names, e.g. "TKst.KstNr", used by getSqlQry.
        /// </summary>
        public const string kFLD_KstNr = kTAB_KOSTENSTELLE + "." + kKSTNR;
        public const string kFLD_KstBez = kTAB_KOSTENSTELLE + "." + kKSTBEZ;
        const string kFLD_KstBsch = kTAB_KOSTENSTELLE + "." + kKSTBSCH;
        public const string kFLD_KstGrp = kTAB_KOSTENSTELLE + "." + kKSTGRP;
        public const string kFLD_KstEinzeln = kTAB_KOSTENSTELLE + "." + kKSTEINZELN;

        /// <summary>
        /// Indexes follow getSqlQry's select order: KstNr 0, KstBez 1, KstBsch 2, KstGrp 3,
        /// KstEinzeln 4.
        /// </summary>
        public const short KCOL_KSTNR = 0;                      // spalte für Kostenstellennummer
        public const short KCOL_KSTGRP = 3;                     // Gruppenspalte zwecks Filterung

        #endregion
        #region Klassen-Enumeration
        private Class_Sql_Kostenstelle()
        { }

        #endregion
        #region Klassen Abfragen


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlKostenstellen
             * 
             * Beschreibung:    SQL-String für die Abfrage einer Biber-Kostenstelle
             * Parameter:      strTabKostenstellen -> Name der Kostenstellen-Tabelle
             * Erstellt am:     12.03.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlKostenstellen(String strTabKostenstellen)
        {
            // The first branch takes rows whose description is above a blank and labels each as
            // the number in parentheses, a space and the description, e.g. K12 with Lager gives
            // "(K12) Lager". All other column references are qualified with Kostenstellen, so the
            // table passed in must carry that name.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("SELECT ");
            bld.Append("Nummer AS ").Append(Class_Sql_Kostenstelle.kKSTNR).Append(", ");
            bld.Append(" '(' & Nummer & ') ' & Kostenstellen.Beschreibung as KstBez, ");
            bld.Append("Kostenstellen.Zuordnung as KstBsch, ");
            // Every row gets the constant group 1 and KstEinzeln 0.
            bld.Append("1 as KstGrp, 0 as KstEinzeln"); 
            bld.Append(" FROM ").Append(strTabKostenstellen);
            bld.Append(" WHERE (Kostenstellen.Beschreibung > ' ' and Kostenstellen.Beschreibung is not null) AND (");
            // The parentheses written around the two fragments keep the OR from overriding the
            // description test.
            bld.Append(getSqlWhereKst_K()).Append(" OR ");
            bld.Append(getSqlWhereKst_H()).Append(") ");

            // The second branch takes the opposite rows, whose description is null or at most a
            // blank, and puts the fixed text after the parentheses without a space, e.g.
            // "(K12)Keine Bezeichnung". Since the two conditions exclude each other, UNION ALL
            // lists each cost centre once.
            bld.Append(" UNION ALL SELECT ");
            bld.Append("Nummer AS ").Append(Class_Sql_Kostenstelle.kKSTNR).Append(", ");
            bld.Append(" '(' & Nummer & ')' & ").Append(Class_Sql_Kostenstelle.kOHNE_BEZ).Append(" as KstBez, ");
            bld.Append("Kostenstellen.Zuordnung as KstBsch, ");
            bld.Append("1 as KstGrp, 0 as KstEinzeln");
            bld.Append(" FROM ").Append(strTabKostenstellen);
            bld.Append(" WHERE (Kostenstellen.Beschreibung <= ' ' OR Kostenstellen.Beschreibung is null) AND (");
            bld.Append(getSqlWhereKst_K()).Append(" OR ");
            bld.Append(getSqlWhereKst_H()).Append(") ");

            return bld.ToString();

        }

        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlFuerKostenstelleMapping
             * 
             * Beschreibung:    SQL-Abfrage für das Laden der Kostenstelle in die Kostenstellenzuordnungstabelle.
             *                  Diese Tabelle wird gebraucht, um Kostenstellen zwischen Arbeitszeitabfragen
             *                   und dem neuen StdZettel abzugleichen.
             * Parameter:      strTabKostenstellen -> Name der Kostenstellen-Tabelle
             * Erstellt am:     11.11.2012
             *-------------------------------------------------------------------------------------*/
        public static String getSqlFuerKostenstelleMapping(String strTabKostenstellen)
        {
            // Returns each K or H number with its last two characters as KstNrNeu, e.g. K1234
            // gives 34; the two conditions are joined by OR with no other filter.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("SELECT ");
            bld.Append("Nummer AS ").Append(Class_Sql_Kostenstelle.kKSTNR).Append(", ");
            bld.Append("Right(Nummer,2) AS KstNrNeu ");
            bld.Append(" FROM ").Append(strTabKostenstellen);
            bld.Append(" WHERE ").Append(getSqlWhereKst_K()).Append(" OR ");
            bld.Append( getSqlWhereKst_H());

            return bld.ToString();

        }

        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlWhereKst_K
             * 
             * Beschreibung:    Liefert dia Where-Sql-Teilanweisung für die Kostenstellenbereich K.
             * Erstellt am:     11.11.2012
             *-------------------------------------------------------------------------------------*/
        static private String getSqlWhereKst_K()
        {
            // The leading and trailing spaces let the fragment be joined without extra separators;
            // Left(Nummer,1) compares only the first character.
            return " Left(Nummer,1) = 'K' ";
        }


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlWhereKst_H
             * 
             * Beschreibung:    Liefert dia Where-Sql-Teilanweisung für die Kostenstellenbereich H.
             * Erstellt am:     11.11.2012
             *-------------------------------------------------------------------------------------*/
        static private String getSqlWhereKst_H()
        {
            // Same form as the K fragment, for numbers starting with H.
            return " Left(Nummer,1) = 'H' ";
        }

        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlDelete
             * 
             * Beschreibung:    Liefert den SQL-String, der alle Datensätze aus der Kostenstellentabelle löscht.
             * Parameter:       Keine
             * Erstellt am:     1.04.2007
             *-------------------------------------------------------------------------------------*/

        public static String getSqlDelete()
        {
            // No WHERE clause: every row of TKst is removed.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("DELETE FROM ");
            bld.Append(Class_Sql_Kostenstelle.kTAB_KOSTENSTELLE);

            return bld.ToString();
        }


        /*---------------------------------------------------------------------------------------
             * Funktion:        getSqlQry
             * 
             * Beschreibung:    Abfrage der Kostenstellen (dallaBex-Tabelle)
             * Parameter:       Keine
             * Erstellt am:     12.03.2007
             *-------------------------------------------------------------------------------------*/
        public static String getSqlQry()
        {
            // Produces the five table-qualified columns of TKst in the order the KCOL_ indexes
            // assume.
            System.Text.StringBuilder bld = new System.Text.StringBuilder("select ");
            bld.Append(Class_Sql_Kostenstelle.kFLD_KstNr);
            bld.Append(", ").Append(Class_Sql_Kostenstelle.kFLD_KstBez);
            bld.Append(", ").Append(Class_Sql_Kostenstelle.kFLD_KstBsch);
            bld.Append(", ").Append(Class_Sql_Kostenstelle.kFLD_KstGrp);
            bld.Append(", ").Append(Class_Sql_Kostenstelle.kFLD_KstEinzeln);

            bld.Append(" from ").Append(kTAB_KOSTENSTELLE);

            return bld.ToString();
        }
        #endregion
    }
}
