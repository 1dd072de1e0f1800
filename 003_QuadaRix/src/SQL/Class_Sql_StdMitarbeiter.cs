using System;
using System.Collections.Generic;
using System.Text;
using gh_lib;

namespace QuadaRix.SQL
{
    /// <summary>
    /// Klasse Standardzettel für Mitarbeiter. (Der gleiche Name wegen Pflege in der Datenbank)
    /// </summary>
    class Class_Sql_StdMitarbeiter
    {
        /// <summary>
        /// Struktur des Schlüssels
        /// </summary>
        public struct s_key
        {
            /// <summary>
            /// Key für Tabelle oder vergleichbares (Ergebnis von Subselect)
            /// </summary>
            public long lHZtNr;
        } // Ende Schlüssel

        /// <summary>
        /// Struktur des Selekt-Ergebnis für einen Standardauftrag
        /// </summary>
        public struct s_satz
        {
            /// <summary>
            /// Struktur Kopf
            /// </summary>
            public s_key key;
            /// <summary>
            /// MaNr
            /// </summary>
            public long lHZtMaNr;
            /// <summary>
            /// Datum des Standardzettel
            /// </summary>
            public DateTime dtHZtDt;
            /// <summary>
            /// Datum der Anlage
            /// </summary>
            public DateTime dtDatumDerAnlage;
        }
        // Ende Satz

        /// <summary>
        /// Name Tabelle
        /// </summary>
        public const string kTAB_STD_MITARBEITER = "TStdZtlH";
        /// <summary>
        /// Spalten der Tabelle
        /// </summary>
        /// 
        private const string kHZtNr = "HZtNr";
        /// <summary>
        /// Bare column names; getSqlQry and the statements below use them without the table prefix.
        /// </summary>
        private const string kHZtMaNr = "HZtMaNr";
        private const string kHZtDt = "HZtDt";
        private const string kDatumDerAnlage = "DatumDerAnlage";
        // Ende Felder

        /// <summary>
        /// VollName im Query
        /// </summary>
        /// 
        public const string kFLD_HZtNr = kTAB_STD_MITARBEITER + "." + kHZtNr;
        /// <summary>
        /// Table-qualified names, used by the WHERE builders that take a key.
        /// </summary>
        public const string kFLD_HZtMaNr = kTAB_STD_MITARBEITER + "." + kHZtMaNr;
        public const string kFLD_HZtDt = kTAB_STD_MITARBEITER + "." + kHZtDt;
        public const string kFLD_DatumDerAnlage = kTAB_STD_MITARBEITER + "." + kDatumDerAnlage;
        // Ende Namen komplett

        /// <summary>
        /// Nr der Spalte
        /// </summary>
        public const short KCOL_NR = 0;
        /// <summary>
        /// Positions match the select list order of getSqlQry.
        /// </summary>
        public const short KCOL_MANR = 1;
        public const short KCOL_DATUM = 2;
        public const short KCOL_DATUM_ANLAGE = 3;

        // Ende Nr der Spalte


        /// <summary>
        /// Query-String
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlQry()
        {
            // The column order must stay in line with KCOL_NR..KCOL_DATUM_ANLAGE.
            StringBuilder sbQry = new StringBuilder("select ");
            sbQry.Append(kHZtNr);
            sbQry.Append(", ").Append(kHZtMaNr);
            sbQry.Append(", ").Append(kHZtDt);
            sbQry.Append(", ").Append(kDatumDerAnlage);
            sbQry.Append(" from ").Append(kTAB_STD_MITARBEITER);
            return sbQry.ToString();
        } // Ende get getSqlQry


        /// <summary>
        /// Query-String: HZtNR
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getSqlQry_HZtNR()
        {
            StringBuilder sbQry = new StringBuilder("select ");
            sbQry.Append(kHZtNr);
            sbQry.Append(" from ").Append(kTAB_STD_MITARBEITER);
            return sbQry.ToString();
        } // Ende Methode

        #region INSERT UPDATE

        /// <summary>
        /// Erstelle INSERT-String
        /// </summary>
        /// <param name="satzMa">Satzstruktur</param>
        /// <param name="satzStdZtl">Satz Standardzettel</param>
        /// <returns>String</returns>
        public static string getSqlInsert(ref s_satz satzMa, 
                                          ref Class_Sql_StdZtl_Columns.s_satz satzStdZtl)
        {

            // The date for the new header comes from the sheet record, not from satzMa.dtHZtDt.
            ClassMyLib myLib = new ClassMyLib();
            // doGetDbDate supplies the complete date literal, so no quotes are added around it
            // here.
            string strDate = myLib.doGetDbDate(satzStdZtl.keyAuft.dtHZtDt);

            StringBuilder sbIns = new StringBuilder("INSERT INTO ");

            sbIns.Append(kTAB_STD_MITARBEITER);
            // HZtNr is left out; the database is expected to assign the header number.
            sbIns.Append(" (").Append(kHZtMaNr).Append(", ");
            sbIns.Append(kHZtDt).Append(", ");
            sbIns.Append(kDatumDerAnlage).Append(") VALUES (");

            sbIns.Append(satzMa.lHZtMaNr).Append(", ");
            
            sbIns.Append(strDate);
            // The creation date is always set to the database's current time, never to
            // satzMa.dtDatumDerAnlage.
            sbIns.Append(", Now()");
            
            sbIns.Append(")");

            return sbIns.ToString();
        } // Ende Methode getSqlInsert

        /// <summary>
        /// Erstelle INSERT-String
        /// </summary>
        /// <param name="satzMa">Satzstruktur</param>
        /// <returns>String</returns>
        public static string getSqlInsert(ref s_satz satzMa)
        {

            ClassMyLib myLib = new ClassMyLib();
            // Same as the overload above, but the date is taken from the header record itself.
            string strDate = myLib.doGetDbDate(satzMa.dtHZtDt);

            StringBuilder sbIns = new StringBuilder("INSERT INTO ");

            sbIns.Append(kTAB_STD_MITARBEITER);
            sbIns.Append(" (").Append(kHZtMaNr).Append(", ");
            sbIns.Append(kHZtDt).Append(", ");
            sbIns.Append(kDatumDerAnlage).Append(") VALUES (");

            sbIns.Append(satzMa.lHZtMaNr).Append(", ");

            sbIns.Append(strDate);
            sbIns.Append(", Now()");

            sbIns.Append(")");

            return sbIns.ToString();
        } // Ende Methode getSqlInsert

        /// <summary>
        /// Erstelle UPDATE-String
        /// </summary>
        /// <param name="satz">Satzstruktur</param>
        /// <returns>String</returns>
        public static string getSqlUpdate(ref s_satz satz)
        {
            ClassMyLib myLib = new ClassMyLib();

            StringBuilder sbQryUpd = new StringBuilder("UPDATE ");
            sbQryUpd.Append(kTAB_STD_MITARBEITER);

            sbQryUpd.Append(" SET ").Append(kHZtMaNr).Append(" = ");
            sbQryUpd.Append(satz.lHZtMaNr);

            // Unlike the inserts, the update writes the creation date back from the record instead
            // of using Now().
            string strDate = myLib.doGetDbDate(satz.dtHZtDt);
            sbQryUpd.Append(", ").Append(kHZtDt).Append(" = ");
            sbQryUpd.Append(strDate);
            string strDatumDerAnlage = myLib.doGetDbDate(satz.dtDatumDerAnlage);
            sbQryUpd.Append(", ").Append(kDatumDerAnlage).Append(" = ");
            sbQryUpd.Append(strDatumDerAnlage);

            sbQryUpd.Append(" WHERE ").Append(kHZtNr).Append(" = ").Append(satz.key.lHZtNr);
            return sbQryUpd.ToString();
        } // Ende Methode getSqlUpdate(ref satz)

        /// <summary>
        /// Changes only the sheet date of the header with the given number; all other fields stay
        /// as they are.
        /// </summary>
        public static string getSqlUpdateDatum(s_key key, DateTime dtHZtDt)
        {
            ClassMyLib myLib = new ClassMyLib();

            StringBuilder sbQryUpd = new StringBuilder("UPDATE ");
            sbQryUpd.Append(kTAB_STD_MITARBEITER);

            sbQryUpd.Append(" SET ");
            

            string strDate = myLib.doGetDbDate(dtHZtDt);
            sbQryUpd.Append(kHZtDt).Append(" = ");
            sbQryUpd.Append(strDate);

            sbQryUpd.Append(" WHERE ").Append(kHZtNr).Append(" = ").Append(key.lHZtNr);
            return sbQryUpd.ToString();
        } // Ende Methode getSqlUpdate(ref satz)

        #endregion// INSERT UPDATE


        #region Query-String


        /// <summary>
        /// Query-String Count
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static string getQryCount()
        {
            StringBuilder sbQry = new StringBuilder("select count(*) from ");
            sbQry.Append(kTAB_STD_MITARBEITER);
            return sbQry.ToString();
        } // Ende get getSqlQry

        /// <summary>
        /// Query-String
        /// </summary>
        /// <param name="key">HZtNr</param>
        /// <returns>Ergebnis </returns>
        public static string getSqlWhere(s_key key)
        {
            StringBuilder sbWhere = new StringBuilder(" where ");
            sbWhere.Append(kFLD_HZtNr).Append(" = ");
            sbWhere.Append(key.lHZtNr);

            return sbWhere.ToString();
        } // Ende getSqlWhere

        /// <summary>
        /// Query-String
        /// </summary>
        /// <param name="lWhere">HZtNr</param>
        /// <returns>Ergebnis </returns>
        public static string getSqlWhere(long lWhere)
        {
            // Same as getSqlWhere(s_key) for a plain number.
            StringBuilder sbWhere = new StringBuilder(" where ");
            sbWhere.Append(kFLD_HZtNr).Append(" = ");
            sbWhere.Append(lWhere);

            return sbWhere.ToString();
        } // Ende getSqlWhere

        /// <summary>
        /// Query-String
        /// </summary>
        /// <param name="keyID">HZtNr</param>
        /// <param name="lMaNr">MaNr</param>
        /// <returns>Ergebnis </returns>
        public static string getSqlWhere_MaNr(s_key keyID, long lMaNr)
        {
            // Header number and employee must both match, so a header of another employee is not
            // found.
            StringBuilder sbWhere = new StringBuilder(" where ");
            sbWhere.Append(kHZtNr).Append(" = ");
            sbWhere.Append(keyID.lHZtNr);
            sbWhere.Append(" and ").Append(kHZtMaNr).Append(" = ");
            sbWhere.Append(lMaNr);

            return sbWhere.ToString();
        } // Ende Methode getSqlWhere(key)

        /// <summary>
        /// Finds the header of one employee for one date.
        /// </summary>
        public static string getSqlWhere_MaNr_Datum(long lMaNr, DateTime dtStdZtl)
        {
            ClassMyLib myLib = new ClassMyLib();
            string strDate = myLib.doGetDbDate(dtStdZtl);

            StringBuilder sbWhere = new StringBuilder(" where ");
            sbWhere.Append(kHZtDt).Append(" = ");
            sbWhere.Append(strDate);
            sbWhere.Append(" and ").Append(kHZtMaNr).Append(" = ");
            sbWhere.Append(lMaNr);

            return sbWhere.ToString();
        } // Ende Methode

        public static string getSqlWhere_MaNrList(
                       ref List<QuadaRix.Berichte.ClassBericht_Parameter.s_Mitarbeiter_Nr_Name> listMaNr)
        {
            // An empty list yields an empty string, so the caller must not join it with AND or OR.
            if (listMaNr.Count < 1)
            {
                return string.Empty;
            }

            int iAnzMaNr = listMaNr.Count;
            StringBuilder sbWhere = new StringBuilder(" (");
           
            for (int i = 0; i < iAnzMaNr; i++)
            {
                // OR only between conditions: three numbers give " (StdZtl.HZtMaNr = 1 OR
                // StdZtl.HZtMaNr = 2 OR StdZtl.HZtMaNr = 3)".
                if (i > 0) // !!! ... OR nach der ersten Where-Bedingung (natürlich ist groß geschrieben!!)
                {
                    sbWhere.Append(" OR ");
                } // Ende if ... OR wg. MaNumr

                // Qualified with the table name StdZtl, not this class's own table, so the result
                // only fits queries on StdZtl.
                sbWhere.Append("StdZtl.HZtMaNr").Append(" = ");
                sbWhere.Append(listMaNr[i].lMaNr);
            } // Ende for

            sbWhere.Append(")");

            return sbWhere.ToString();
        } // Ende Methode

      
        /// <summary>
        /// Query-String:Übernehme Initialwerte. 
        /// Versetze Datum in den Vergangenheit 
        /// gleicher Wert wird aber  erst zugewiesen bei normale Rückgabe
        /// </summary>
        /// <returns>Ergebnis</returns>
        public static void getSql_Init_TestDB_Init_Datum(out List<string> listSQLs, int iAddMonate)
        {
            // The out list is created here; one UPDATE per date column, sheet date first, then
            // creation date.
            listSQLs = new List<string>();
            string strSQLs = getSql_Init_TestDB_Init_AftDt(
                                   Class_Sql_StdMitarbeiter.kHZtDt, iAddMonate);
            listSQLs.Add(strSQLs);
            strSQLs = getSql_Init_TestDB_Init_AftDt(
                           Class_Sql_StdMitarbeiter.kDatumDerAnlage, iAddMonate);
            listSQLs.Add(strSQLs);
        } // Ende get getSqlQry

        /// <summary>
        /// getSql_Init_TestDB_Init_AftDt
        /// </summary>
        private static string getSql_Init_TestDB_Init_AftDt(string strFeldName, int iMonate)
        {
            System.Text.StringBuilder sbQry = new System.Text.StringBuilder("UPDATE ");
            sbQry.Append(kTAB_STD_MITARBEITER).Append(" SET ");
            // The interval 'm' shifts by months in Access DateAdd; a negative value gives "+-3",
            // which still shifts backwards.
            sbQry.Append(strFeldName).Append(" = DateAdd('m',+").Append(iMonate).Append(",");
            sbQry.Append(strFeldName).Append(")");

            return sbQry.ToString();
        } // Ende Methode getSql_Init_TestDB_Init_AftDt

        #endregion// Query-String

    } // Ende Klasse
} // Ende namespace
