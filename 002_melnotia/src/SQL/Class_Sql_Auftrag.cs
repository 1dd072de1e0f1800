/*
 * Builds Access SQL text for orders. getSqlAuftrage selects from the source Auftrag and Objekt
 * tables and joins Adressen read from a separate database file through an IN clause. It produces
 * the same thirteen columns, in the same order, as the base class's column list and KCOL
 * positions. getSqlQry delegates to the base class for a plain select of every column of TAft.
 * getSqlDelete removes every TAft row except the unproductive order number.
 */
using System;
using System.Text;

namespace melnotia.SQL
{
    #region class Class_Sql_Auftrag

    /// <summary>
    /// Auftragdatenquerys
    /// </summary>
    class Class_Sql_Auftrag : Class_Sql_AuftragAllg
    {
        /// <summary>
        /// The private constructor prevents instances; only the static methods are meant to be
        /// called.
        /// </summary>
        private Class_Sql_Auftrag()
        {
        }

        /// <summary>
        /// SQL-Programmtext zum Einlesen aller Daten der DallaBex-"Aufträge"-Tab
        /// </summary>
        /// <param name="strTabAuftrag"></param>
        /// <param name="strTabAdressen"></param>
        /// <param name="strPfadAdressen"></param>
        /// <returns></returns>
        public static string getSqlAuftrage(string strTabAuftrag, string strTabAdressen, string strPfadAdressen)
        {
            StringBuilder sb = new StringBuilder("SELECT Auftrag.ObjektNummer ");
            // The ampersand is Access's string concatenation, so the order key joins object
            // number, a dash and order number. Example: object 4711 and order 3 give "4711-3".
            sb.Append(ClassKonstanten.ampersand).Append("'-'").Append(ClassKonstanten.ampersand);
            sb.Append(" Auftrag.AuftragsNummer AS AftNr,");
            sb.Append(" Auftrag.Termin1 AS AftDt, Adressen.SBGNummer AS AftKndNr,");
            sb.Append(" Auftrag.Beschreibung1 AS AftBz, 0.00 AS AftSm, ");
            sb.Append(" Auftrag.Termin8 AS AftAbg, ' ' AS AftBmk, ");
            // SWITCH turns each null time into 0, so one missing value does not make the whole sum
            // null. Example: 2, null and 1.5 give 3.5.
            sb.Append(" SWITCH(Auftrag.AwKsVKMontZeit is null, 0, TRUE, Auftrag.AwKsVKMontZeit) +");
            sb.Append(" SWITCH(Auftrag.AwKsVKFertZeit is null, 0, TRUE, Auftrag.AwKsVKFertZeit) +");
            sb.Append(" SWITCH(Auftrag.AwKsVKAVZeit is null, 0, TRUE, Auftrag.AwKsVKAVZeit) as AftSst, ");
            sb.Append(" ' ' AS AftPro,");
            // Negative LohnAuftrag gives 1 and zero or positive gives 0. A null value matches
            // neither condition, so SWITCH returns Null.
            sb.Append(" SWITCH(Auftrag.LohnAuftrag < 0, 1, Auftrag.LohnAuftrag >= 0, 0) AS AftStl, ");
            sb.Append(" Auftrag.Termin8 AS AftAbgBericht, ");
            // The same key as AftNr is produced again as HauptAftNr, filling position 12 of the
            // column list.
            sb.Append("Now() AS AenderungAm, Auftrag.ObjektNummer ");
            sb.Append(ClassKonstanten.ampersand).Append("'-'").Append(ClassKonstanten.ampersand);
            sb.Append(" Auftrag.AuftragsNummer AS HauptAftNr ");
            sb.Append(" FROM(Auftrag INNER JOIN Objekt ON Auftrag.ObjektNummer = Objekt.SBGNummer) ");
            sb.Append("INNER JOIN ( SELECT * FROM Adressen IN '");
            // Single quotes in the path are doubled so the path stays one SQL string literal. A
            // null path appends nothing and leaves IN ''.
            sb.Append(strPfadAdressen == null ? null : strPfadAdressen.Replace("'", "''")).Append("')Adressen ON Objekt.SBGName = Adressen.SBGName");
            return sb.ToString();
        }

        /// <summary>
        /// liefert SQL-Text für den Gesamtabzug aller Aufträge
        /// </summary>
        /// <returns></returns>
        public static string getSqlQry()
        {
            Class_Sql_AuftragAllg.e_QryTable union = Class_Sql_AuftragAllg.e_QryTable.select_Aft;
            // Produces "select AftNr, AftDt, … HauptAftNr from TAft", with columns in the KCOL
            // order of the base class.
            return Class_Sql_AuftragAllg.getSqlQry(union);
        }

        /// <summary>
        /// Löscht TAuftrag
        /// </summary>
        /// <returns></returns>
        public static string getSqlDelete()
        {
            StringBuilder sb = new StringBuilder("DELETE FROM ");
            // Produces "DELETE FROM TAft where AftNr <> '0'", so the unproductive order row
            // survives the delete.
            sb.Append(kTAB_AUFTRAG).Append(" where ").Append(kAftNr).Append(" <> '").Append(ClassKonstanten.strAuftragsNr_Unproduktiv).Append("'");
            return sb.ToString();
        }

    }//class
    #endregion
}//namespace
