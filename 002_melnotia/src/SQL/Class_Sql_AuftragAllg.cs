using System;
using System.Text;

namespace melnotia.SQL
{
    #region class Class_Sql_AuftragAllg

    /// <summary>
    /// Auftragdatenquerys
    /// </summary>
    class Class_Sql_AuftragAllg
    {
        /// <summary>
        /// Tabellenname - Aufträge Zeitwirtschaft
        /// </summary>
        public const string kTAB_AUFTRAG = "TAft";

        /// <summary>
        /// Spaltenname (OLE-db) des TAuftrag-Primärschlüssels - VARCHAR auf 50 Zeichen festgelegt
        /// </summary>
        protected const string kLNG_AUFT_NR = " VARCHAR (50)";

        #region Spalten-Attribute

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftNr = "AftNr";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftDt = "AftDt";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftKndNr = "AftKndNr";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftBz = "AftBz";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftSm = "AftSm";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftAbg = "AftAbg";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftBmk = "AftBmk";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftSSt = "AftSSt";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftPro = "AftPro";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftStL = "AftStL";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAftAbgBericht = "AftAbgBericht";

        /// <summary>
        /// Spaltenname (OLE-db)
        /// </summary>
        public const string kAenderungAm = "AenderungAm";

        public const string kHauptAftNr = "HauptAftNr";
        #endregion

        #region Feldnamen - Field

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftNr = "TAft." + kAftNr;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftDt = "TAft." + kAftDt;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftKndNr = "TAft." + kAftKndNr;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftBz = "TAft." + kAftBz;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftSm = "TAft." + kAftSm;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftAbg = "TAft." + kAftAbg;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftBmk = "TAft." + kAftBmk;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftSSt = "TAft." + kAftSSt;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftPro = "TAft." + kAftPro;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftStL = "TAft." + kAftStL;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AftAbgBericht = "TAft." + kAftAbgBericht;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_AenderungAm = "TAft." + kAenderungAm;

        /// <summary>
        /// Spalten-Tabellenname-Kombination
        /// </summary>
        public const string kFLD_HauptAftNr = "TAft." + kHauptAftNr;
        #endregion

        #region Spaltennummer - Col

        /// <summary>
        /// Aftnr ist Pos. 0 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftNr = 0;
        /// <summary>
        /// Aftdt ist Pos. 1 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftDt = 1;
        /// <summary>
        /// AftKndNr ist Pos. 2 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftKndNr = 2;
        /// <summary>
        /// AftBz ist Pos. 3 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftBz = 3;
        /// <summary>
        /// AftSm ist Pos. 4 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftSm = 4;
        /// <summary>
        /// AftAbg ist Pos. 5 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftAbg = 5;
        /// <summary>
        /// AftBmk ist Pos. 6 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftBmk = 6;
        /// <summary>
        /// AftSSt ist Pos. 7 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftSSt = 7;
        /// <summary>
        /// AftPro ist Pos. 8 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftPro = 8;
        /// <summary>
        /// AftStL ist Pos. 9 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftStL = 9;
        /// <summary>
        /// AftAbgBericht ist Pos. 10 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAftAbgBericht = 10;
        /// <summary>
        /// AenderungAm ist Pos. 11 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kAenderungAm = 11;

        /// <summary>
        /// HauptAftNr ist Pos. 12 in Spaltenliste die aus SqlAuftrag kommt
        /// </summary>
        public const short KCOL_kUnterAft = 12;

        #endregion
        /// <summary>
        /// liefert die Abfrage aller Spalten der Auftragstabelle
        /// </summary>
        public static string getSqlQry(e_QryTable eQryUnion)
        {
            // eQryUnion is not used; every value produces the same select over TAft.
            StringBuilder sbFld = new StringBuilder (getSqlQryFelder());
            sbFld.Append(" from ");
            sbFld.Append(kTAB_AUFTRAG);
            return sbFld.ToString();
        }

        private static string getSqlQryFelder()
        {
            // The order of the columns fixes the KCOL_ indexes above; adding or moving one shifts
            // every later index.
            StringBuilder sbFld = new StringBuilder("select ");
            sbFld.Append(kAftNr);
            sbFld.Append(", ").Append(kAftDt);
            sbFld.Append(", ").Append(kAftKndNr);
            sbFld.Append(", ").Append(kAftBz);
            sbFld.Append(", ").Append(kAftSm);
            sbFld.Append(", ").Append(kAftAbg);
            sbFld.Append(", ").Append(kAftBmk);
            sbFld.Append(", ").Append(kAftSSt);
            sbFld.Append(", ").Append(kAftPro);
            sbFld.Append(", ").Append(kAftStL);
            sbFld.Append(", ").Append(kAftAbgBericht);
            sbFld.Append(", ").Append(kAenderungAm);
            sbFld.Append(", ").Append(kHauptAftNr);
            return sbFld.ToString();
        }

        #region enum e_QryTable

        public enum e_QryTable
        {
            select_Aft,
            select_UnterAuft,
            select_AftUnion
        }
        #endregion

    }//class
    #endregion
}//namespace
