/*
 * Holds the table and column names of TOberAuftragDtl and builds its SQL: select, insert, rename,
 * delete, condition fragments and schema statements. The private constructor prevents instances,
 * so callers use only the static and const members. The schema statements depend on order: the
 * table must exist before its indexes and foreign key are added. The foreign key also needs
 * TOberAuftrag with an OberAftNr column.
 */
using gh_lib;
using System.Text;

namespace QuadaRix.SQL
{
	class Class_Sql_OberAuftragDtl
	{

		public const string kTAB_OBER_AUFTRAG_DTL = "TOberAuftragDtl";
		/// <summary>
		/// Positions of OberAftNr and AftNr in the rows of getSqlQry.
		/// </summary>
		public static int kCOL_OBER_AFTNR = 0;
		public static int kCOL_AFTNR = 1;
		
		protected const string kLNG_AUFT_NR = " VARCHAR (50)";
		public const string kOberAftNr = "OberAftNr";
		public const string kAftNr = "AftNr";
		public const string kAenderungAm = "AenderungAm";
		/// <summary>
		/// Qualified names for joins in other query classes; kFLD_AftNr is "TOberAuftragDtl.AftNr".
		/// </summary>
		public const string kFLD_OberAftNr = kTAB_OBER_AUFTRAG_DTL + "." + kOberAftNr;
		public const string kFLD_AftNr = kTAB_OBER_AUFTRAG_DTL + "." + kAftNr;

        private Class_Sql_OberAuftragDtl()
        {

        }

		public static string getSqlQry()
		{
			StringBuilder sb = new StringBuilder("select ");
			sb.Append(kOberAftNr);
			sb.Append(", ").Append(kAftNr);
			sb.Append(", ").Append(kAenderungAm);
			sb.Append(" from ");
			sb.Append(kTAB_OBER_AUFTRAG_DTL);

			return sb.ToString();

		}

		/// <summary>
		/// Both numbers are escaped and quoted, and AenderungAm comes from the database's Now(),
		/// not from the caller. The struct is passed by ref but is not changed.
		/// </summary>
		public static string getSqlInsert(ref s_satz satz)
		{
			StringBuilder sb = new StringBuilder("INSERT INTO ");
			sb.Append(kTAB_OBER_AUFTRAG_DTL).Append(" (").Append(kOberAftNr).Append(", ");
			sb.Append(kAftNr).Append(", ");
			sb.Append(kAenderungAm).Append(") VALUES (");

			sb.Append("'").Append(Class_Sql_common.doEscapeSqlText(satz.strOberAftNr)).Append("', ");
			sb.Append("'").Append(Class_Sql_common.doEscapeSqlText(satz.strAftNr)).Append("', ");
			sb.Append("Now())");
			return sb.ToString();
		}

		public static string getQryCount()
		{
			return "select count(*) from TOberAuftragDtl";
		}
		/// <summary>
		/// Moves every detail row from the old order number to the new one across all Oberauftrag
		/// groups; 'A1' becomes 'A2' wherever it appears.
		/// </summary>
		public static string getSqlRenameAuftragDtl(string strAftNr_oldValue, string strAftNr_newValue)
		{
			StringBuilder sb = new StringBuilder("UPDATE ");
			sb.Append(kTAB_OBER_AUFTRAG_DTL);
			sb.Append(" SET ").Append(kAftNr).Append(" = '").Append(Class_Sql_common.doEscapeSqlText(strAftNr_newValue)).Append("'");
			sb.Append(" WHERE ").Append(kAftNr).Append(" = '").Append(Class_Sql_common.doEscapeSqlText(strAftNr_oldValue)).Append("'");

			return sb.ToString();
		}
		/// <summary>
		/// Removes all detail rows of one Oberauftrag.
		/// </summary>
		public static string getSqlDelete(string strOberAftNr)
		{
			StringBuilder sb = new StringBuilder("DELETE FROM ");
			sb.Append(kTAB_OBER_AUFTRAG_DTL).Append(" where ");
			sb.Append(kOberAftNr).Append(" = '").Append(Class_Sql_common.doEscapeSqlText(strOberAftNr)).Append("'");

			return sb.ToString();
		}
		/// <summary>
		/// Returns a bare condition without WHERE, while getSqlWhereHauptAft includes the keyword.
		/// </summary>
		public static string getSqlWhereOberAft(string strOberAuftNr)
		{
			return new StringBuilder(kOberAftNr).Append(" = '").Append(Class_Sql_common.doEscapeSqlText(strOberAuftNr)).Append("'").ToString();
		}
		public static string getSqlWhereHauptAft(string strAuftNr)
		{
			StringBuilder sb = new StringBuilder(" where ");
			sb.Append(kAftNr).Append(" = '").Append(Class_Sql_common.doEscapeSqlText(strAuftNr)).Append("'");
			return sb.ToString();
		}


		public static string getSqlCreateTableOberAftDtl()
		{
			StringBuilder sb = new StringBuilder("CREATE TABLE ").Append(kTAB_OBER_AUFTRAG_DTL).Append("(");
			sb.Append(kOberAftNr).Append(" VARCHAR(50),");
			sb.Append(kAftNr).Append(" VARCHAR(50),");
			sb.Append(kAenderungAm).Append(" datetime)");
			return sb.ToString();
		}

		public static string getSqlAlterAddIndexOberAft()
		{
			StringBuilder sb = new StringBuilder("CREATE INDEX oberAFtIdx ON ");
			sb.Append(kTAB_OBER_AUFTRAG_DTL).Append(" (");
			sb.Append(kOberAftNr).Append(")");
			return sb.ToString();
		}

		public static string getSqlAlterAddIndexAft()
		{
			StringBuilder sb = new StringBuilder("CREATE INDEX auftIdx ON ");
			sb.Append(kTAB_OBER_AUFTRAG_DTL).Append(" (");
			sb.Append(kAftNr).Append(")");
			return sb.ToString();
		}

		/// <summary>
		/// fkOberAft ties each OberAftNr to a row of TOberAuftrag. Once it exists, inserting an
		/// unknown OberAftNr is rejected.
		/// </summary>
		public static string getSqlAlterAddForeignKeyAftDtl()
		{
			StringBuilder sb = new StringBuilder("ALTER TABLE ");
			sb.Append(kTAB_OBER_AUFTRAG_DTL).Append(" ADD CONSTRAINT fkOberAft FOREIGN KEY (");
			sb.Append(kOberAftNr).Append(") REFERENCES ").Append("TOberAuftrag");
			sb.Append(" (").Append(kOberAftNr).Append(")");
			return sb.ToString();
		}

		public struct s_satz
		{
			public string strOberAftNr;
			public string strAftNr;
		}

	}
}
