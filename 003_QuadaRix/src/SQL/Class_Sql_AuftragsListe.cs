/*
 * Builds the select for an order list: each row of the given order table joined to its customer,
 * with name columns, date, description, hours summed from the time sheet table up to a cutoff, the
 * SollStd, StdLohn, remark and settlement columns. The K_AUFTLISTE_ constants are positional
 * indices into that result.
 */
using System.Text;
using gh_lib;

namespace QuadaRix.SQL
{
    internal class Class_Sql_AuftragsListe
    {
        //
        public const string kAUFTRAG = "Auftrag";
        //
        public const short K_AUFTLISTE_AUFTR_NR = 0;      // Felder 
        /// <summary>
        /// Indices 0 to 10 follow the select order below, e.g. 5 is IstStd and 10 is Abgerechnet;
        /// reordering the select shifts them.
        /// </summary>
        public const short K_AUFTLISTE_KD_NNAME = 1;
        public const short K_AUFTLISTE_KD_VNAME = 2;
        public const short K_AUFTLISTE_AUFTR_DATUM = 3;
        public const short K_AUFTLISTE_BEZ = 4;
        public const short K_AUFTLISTE_STD_IST = 5;
        public const short K_AUFTLISTE_STD_SOLL = 6;
        public const short K_AUFTLISTE_STD_DIFF = 7;
        public const short K_AUFTLISTE_STD_LOHN = 8;
        public const short K_AUFTLISTE_BEMERKUNG = 9;
        public const short K_AUFTLISTE_ABGERECHNET_DATUM = 10;

        //
        public static string get_Select_AuftragsListe(string strAftTabName, System.DateTime dtDatumBis)
        {      
            ClassMyLib MyLib = new ClassMyLib();
            //
            System.Text.StringBuilder sb = new StringBuilder("SELECT ");
            sb.Append(strAftTabName).Append(".").Append(Class_Sql_AuftragAllg.kAftNr).Append(" AS ").Append(Class_Sql_AuftragsListe.kAUFTRAG).Append(", ");
            sb.Append(Class_Sql_Kunde.kTAB_KUNDE).Append(".").Append(Class_Sql_Kunde.kKndNNm).Append(" AS Nachname, ");
            sb.Append(Class_Sql_Kunde.kTAB_KUNDE).Append(".").Append(Class_Sql_Kunde.kKndVNm).Append(" AS Vorname, ");
            sb.Append(strAftTabName).Append(".").Append(Class_Sql_AuftragAllg.kAftDt).Append(" AS AuftragsDatum, ");
            sb.Append(strAftTabName).Append(".").Append(Class_Sql_AuftragAllg.kAftBz).Append(" AS Bezeichnung, ");
            // Correlated subquery summing kDZtStdB over every time sheet row with this order
            // number and kHZtDt on or before dtDatumBis; with no such rows SQL's sum yields NULL,
            // not 0.
            sb.Append("(SELECT  sum(").Append(Class_Sql_StdZettel.kTAB_STD_ZETTEL).Append(".").Append(Class_Sql_StdZtl_Columns.kDZtStdB).Append(") ");
            sb.Append(" FROM ").Append(Class_Sql_StdZettel.kTAB_STD_ZETTEL);
            sb.Append(" where ").Append(Class_Sql_StdZettel.kTAB_STD_ZETTEL).Append(".").Append(Class_Sql_StdZtl_Columns.kDZtAftNr).Append(" = ").Append(strAftTabName).Append(".").Append(Class_Sql_AuftragAllg.kAftNr);
            sb.Append(" and ").Append(Class_Sql_StdZettel.kTAB_STD_ZETTEL).Append(".").Append(Class_Sql_StdZtl_Columns.kHZtDt).Append(" <= ").Append(MyLib.doGetDbDate(dtDatumBis));
            sb.Append(") AS IstStd, ");
            sb.Append(strAftTabName).Append(".").Append(Class_Sql_AuftragAllg.kAftSSt).Append(" AS SollStd, ");
            // DiffStd is the constant 0.01 in every row; the query itself computes no difference
            // between IstStd and SollStd.
            sb.Append("0.01 AS DiffStd, ");
            sb.Append(strAftTabName).Append(".").Append(Class_Sql_AuftragAllg.kAftStL).Append(" AS StdLohn");
            sb.Append(", ").Append(strAftTabName).Append(".").Append(Class_Sql_AuftragAllg.kAftBmk).Append(" AS Bemerkung");
            sb.Append(", ").Append(strAftTabName).Append(".").Append(Class_Sql_AuftragAllg.kAftAbg).Append(" AS Abgerechnet ");
            //
            sb.Append(" FROM ").Append(Class_Sql_Kunde.kTAB_KUNDE);
            // The INNER JOIN drops orders whose customer number has no row in the customer table.
            sb.Append(" INNER JOIN ").Append(strAftTabName).Append(" ON ");
            sb.Append(Class_Sql_Kunde.kTAB_KUNDE).Append(".").Append(Class_Sql_Kunde.kKndNr).Append(" = ").Append(strAftTabName).Append(".").Append(Class_Sql_AuftragAllg.kAftKndNr);
            //
            return sb.ToString();            
        }
    }
}
