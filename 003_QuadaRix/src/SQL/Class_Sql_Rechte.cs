/*
 * Builds SQL text for the Rechte table, whose rows hold a numeric key Nr and the values of the
 * columns Ben and Rechte. s_satz carries one row into getSqlInsert. getSqlUpdate, however, finds
 * rows by the Rechte column and not by the Nr key. getQryMax returns the highest Nr in use.
 */
using System.Text;

namespace QuadaRix.SQL
{
    class Class_Sql_Rechte
    {
        private const string kTAB_RECHTE = "Rechte";

        private const string kNR = "Nr";

        private const string kDATUM_PROBE_LIZENZ = "Ben";

        private const string kBENUTZER_ID = "Rechte";

        private const string kFLD_NR = kTAB_RECHTE + "." + kNR;

        private const string kFLD_DATUM_PROBE_LIZENZ = kTAB_RECHTE + "." + kDATUM_PROBE_LIZENZ;

        private const string kFLD_BENUTZER_ID = kTAB_RECHTE + "." + kBENUTZER_ID;

        /// <summary>
        /// Zero-based positions that match the select order of getSqlQry: Nr, Ben, Rechte.
        /// </summary>
        public const short KCOL_NR = 0;
        public const short KCOL_BENUTZER = 1;
        public const short KCOL_RECHTE = 2;
        public struct s_key
        {
            public long lNr;
        }
        public struct s_satz
        {
            public s_key key;
            public long lDatumAbProbeLizenz;
            public long lRechte_ID_von_Benutzer;
        }

        public static string getSqlQry()
        {
            StringBuilder qry = new StringBuilder("select ");
            qry.Append(kNR);
            qry.Append(", " + kDATUM_PROBE_LIZENZ);
            qry.Append(", " + kBENUTZER_ID);
            qry.Append(" from " + kTAB_RECHTE);
            return qry.ToString();
        }

        /// <summary>
        /// Both where helpers begin with " where " so they can be appended straight to getSqlQry;
        /// the number is written unquoted.
        /// </summary>
        public static string getWhereKey(s_key key)
        {
            StringBuilder qry = new StringBuilder(" where ");
            qry.Append(kFLD_NR + " = " + key.lNr);
            return qry.ToString();
        }

        public static string getWhereBenutzer(long lBen)
        {
            StringBuilder qry = new StringBuilder(" where ");
            qry.Append(kFLD_BENUTZER_ID + " = " + lBen);
            return qry.ToString();
        }

        public static string getSqlInsert(ref s_satz satz)
        {
            StringBuilder qry = new StringBuilder("INSERT INTO " + kTAB_RECHTE);
            qry.Append(" (" + kNR + ", ");
            qry.Append(kDATUM_PROBE_LIZENZ + ", ");
            qry.Append(kBENUTZER_ID + ") VALUES (");
            qry.Append(satz.key.lNr);
            qry.Append(", " + satz.lDatumAbProbeLizenz);
            qry.Append(", " + satz.lRechte_ID_von_Benutzer + ") ");
            return qry.ToString();
        }

        /// <summary>
        /// Only the Ben column changes, and every row whose Rechte column equals the given value is
        /// updated, not just the row with the struct's key.
        /// </summary>
        public static string getSqlUpdate(ref s_satz satz)
        {
            StringBuilder qry = new StringBuilder("UPDATE " + kTAB_RECHTE);
            qry.Append(" SET " + kDATUM_PROBE_LIZENZ + " = " + satz.lDatumAbProbeLizenz);
            qry.Append(" WHERE " + kBENUTZER_ID + " = " + satz.lRechte_ID_von_Benutzer);
            return qry.ToString();
        }

        public static string getQryCount()
        {
            return "select count(*) from " + kTAB_RECHTE;
        }

        /// <summary>
        /// On an empty table max() returns NULL rather than 0, so the caller must handle that case.
        /// </summary>
        public static string getQryMax()
        {
            return "select max(" + kNR + ") from " + kTAB_RECHTE;
        }
    }
}
