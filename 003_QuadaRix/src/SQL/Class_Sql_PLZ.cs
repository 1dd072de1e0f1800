/*
 * Builds SQL for the Postleitzahl table: queries, a postcode condition, a country filter, an
 * insert and a full delete. Every text value passes through doEscapeSqlText before it is put in
 * quotes.
 */
using System.Text;

namespace QuadaRix.SQL
{
	class Class_Sql_Plz
	{
		public const string kTAB_PLZ = "Postleitzahl";
		public const string kFLD_PLZ = "Plz";
		public const string kFLD_ORT = "Ort";
		public const string kFLD_LAND = "Land";
		public const string kFLD_KREIS = "Kreis";

		/// <summary>
		/// Positions in the rows of getSqlQry. getSqlQry_PlzOrt returns only the first two columns,
		/// so KCOL_LAND and KCOL_KREIS do not apply to its rows.
		/// </summary>
		public const short KCOL_PLZ = 0;
		public const short KCOL_ORT = 1;
		public const short KCOL_LAND = 2;
		public const short KCOL_KREIS = 3;

		public static string getSqlQry()
		{
			StringBuilder sb = new StringBuilder("select ");
			sb.Append(kFLD_PLZ);
			sb.Append(", ").Append(kFLD_ORT);
			sb.Append(", ").Append(kFLD_LAND);
			sb.Append(", ").Append(kFLD_KREIS);
			sb.Append(" from ").Append(kTAB_PLZ);
			return sb.ToString();
		}

        public static string getSqlQry_PlzOrt()
		{
			StringBuilder sb = new StringBuilder("select ");
			sb.Append(kFLD_PLZ);
			sb.Append(", ").Append(kFLD_ORT);
			sb.Append(" from ").Append(kTAB_PLZ);
			return sb.ToString();
		}
		public static string getSqlWhere(string strWhere)
		{
			StringBuilder sb = new StringBuilder(" where ");
			sb.Append(kFLD_PLZ).Append(" = '").Append(Class_Sql_common.doEscapeSqlText(strWhere)).Append("'");
			return sb.ToString();
		}
		/// <summary>
		/// Produces the same text as the string overload, using key.strPlz.
		/// </summary>
		public static string getSqlWhere(s_key key)
		{
			StringBuilder sb = new StringBuilder(" where ");
			sb.Append(kFLD_PLZ).Append(" = '").Append(Class_Sql_common.doEscapeSqlText(key.strPlz)).Append("'");
			return sb.ToString();
		}
		public static string getSqlWhereLand(string strWhere)
		{
			// An exact, case-sensitive "Deutschland" returns an empty string, meaning no filter
			// and no sort; any other country filters by Land and sorts by Ort. A null argument
			// throws NullReferenceException here.
			if (strWhere.Equals("Deutschland")) {
				return "";
			}
			StringBuilder sb = new StringBuilder(" where ");
			sb.Append(kFLD_LAND).Append(" = '").Append(Class_Sql_common.doEscapeSqlText(strWhere)).Append("'");
			// Sortierung noch hinzugeügen 
			sb.Append(" order by ").Append(kFLD_ORT);
			return sb.ToString();
		}


		public struct s_key
		{
			public string strPlz;
		}

		public struct s_satz
		{
			public s_key keyPlz;
			public string strOrt;
			public string strLand;
			public string strKreis;
		}

		/// <summary>
		/// A null field becomes '' because doEscapeSqlText returns null unchanged and
		/// StringBuilder.Append adds nothing for a null string.
		/// </summary>
		public static string getSqlInsert(ref s_satz satz)
		{
			StringBuilder sb = new StringBuilder("INSERT INTO ");
			sb.Append(kTAB_PLZ);
			sb.Append(" (").Append(kFLD_PLZ).Append(", ");
			sb.Append(kFLD_ORT).Append(", ");
			sb.Append(kFLD_LAND).Append(", ");
			sb.Append(kFLD_KREIS).Append(") VALUES (");
			sb.Append("'").Append(Class_Sql_common.doEscapeSqlText(satz.keyPlz.strPlz)).Append("', ");
			sb.Append("'").Append(Class_Sql_common.doEscapeSqlText(satz.strOrt)).Append("', ");
			sb.Append("'").Append(Class_Sql_common.doEscapeSqlText(satz.strLand)).Append("', ");
			sb.Append("'").Append(Class_Sql_common.doEscapeSqlText(satz.strKreis)).Append("')");
			return sb.ToString();
		}


		public static string getSqlDelete()
		{
			// Removes every row of the table.
			return "delete * from Postleitzahl";
		}

		public static string getQryCount(s_key ky)
		{
            // Builds only a WHERE clause on the postcode, the same text as getSqlWhere(s_key).
            StringBuilder sb = new StringBuilder(" where ");
			sb.Append(kFLD_PLZ).Append(" = '").Append(Class_Sql_common.doEscapeSqlText(ky.strPlz)).Append("'");
			return sb.ToString();
		}
	}
}
