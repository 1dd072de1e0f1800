/*
 * Loads hour records into table StdZtl of the target database. doUpdate resolves three configured
 * source tables, "Mitarbeiter", "Auftrag" and "[@VERBZeitkarten]", together with the database
 * files that hold them. It opens the order database and builds one query from Class_Sql_StdZettel.
 * In the target, it deletes employees and then hour records in one transaction, committing only if
 * both succeed. It then passes column 2 and htKstMap to ClassTool.myUpdKst and bulk-exports the
 * table into StdZtl.
 */
namespace melnotia.Container
{
    using System;
	using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using melnotia.SQL;


    class ClassStdAuftrag : ClassListLog
    {

        #region Constructor
        public ClassStdAuftrag() : base()
        { }
        #endregion

		public void doUpdate(String strDbDateiQuadarix,
			ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
			ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db,
			ref Dictionary<string, uint> htKstMap)
		{
			OleDbConnection de = null;
			OleDbTransaction tran = null;
			DataTable dt = null;
			ClassBulkImport bulk = new ClassBulkImport();
			try
			{
				gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();

				de = ClassCreateConnections.doCreateConnDbAccess(strDbDateiQuadarix,
					ClassCreateConnections.myEnumProvider.ole_db_4);
				tran = de.BeginTransaction();

				ClassEinstellungen.s_tabelle_in_db other_tabelle_in_db =
					list_tabelle_in_db.Find(item => item.strNameTabelle == "Mitarbeiter");

				ClassEinstellungen.s_db_datei db_datei =
					list_db_dateien.Find(item => item.strDbName == other_tabelle_in_db.strDbName);


				String strTabelleMa = other_tabelle_in_db.strNameTabelle;

				// The employee file path must be read before db_datei is reused further down for
				// the hours file.
				String strDbMaDatei = db_datei.strPathAndDbName;


				ClassEinstellungen.s_tabelle_in_db other_auftrag_in_db =
					list_tabelle_in_db.Find(item => item.strNameTabelle == "Auftrag");

				ClassEinstellungen.s_db_datei other_db_datei =
					list_db_dateien.Find(item => item.strDbName == other_auftrag_in_db.strDbName);

				String strTabelleAuftrag = other_auftrag_in_db.strNameTabelle;

				String strDbAuftragDatei = other_db_datei.strPathAndDbName;

				ClassEinstellungen.s_tabelle_in_db other_stunden_in_db =
					list_tabelle_in_db.Find(item => item.strNameTabelle == "[@VERBZeitkarten]");
				// db_datei now points to the file that holds the hours table. The employee path
				// was already copied into strDbMaDatei.
				db_datei = list_db_dateien.Find(item => item.strDbName == other_stunden_in_db.strDbName);
				String strTabelleStunden = other_stunden_in_db.strNameTabelle;

				String strDbStundenDatei = db_datei.strPathAndDbName;

                OleDbConnection con = ClassCreateConnections.doCreateConnDbAccess(strDbAuftragDatei, ClassCreateConnections.myEnumProvider.ole_db_4);
				// The query gets the order and hours table names together with the file paths of
				// the hours and employee databases, so a single connection to the order file reads
				// data from all three.
				String strSql = Class_Sql_StdZettel.getSqlStunden(strTabelleAuftrag, strTabelleStunden, strDbStundenDatei, strDbMaDatei);
				dt = myLib.doFillDataTable(con, strSql);

				gh_lib.ClassMyLib.myRC rc;
				// Delete Mitarbeiter
				String strSqlDelSatz = Class_Sql_Mitarbeiter.getSqlDelete();
				// The employee delete comes first, and the hour delete runs only if it returned
				// SQL_SUCCESS.
				rc = myLib.doDbUpdate(de, tran, Class_Sql_Mitarbeiter.getSqlQry(), strSqlDelSatz,
					gh_lib.ClassMyLib.mySQLfunction.INSERT_AFTER_DEL);

				// Delete Stunden von Mitarbeiter
				if (rc == gh_lib.ClassMyLib.myRC.SQL_SUCCESS)
				{
					strSqlDelSatz = Class_Sql_StdZettel.getSqlDelete();
					rc = myLib.doDbUpdate(de, tran, Class_Sql_StdZettel.getSqlQry(), strSqlDelSatz,
						gh_lib.ClassMyLib.mySQLfunction.INSERT_AFTER_DEL);
					if (rc == gh_lib.ClassMyLib.myRC.SQL_SUCCESS)
					{
						// The commit happens inside the nested check, so it needs both deletes to
						// succeed. After it rc equals SQL_SUCCESS, and the rollback branch below
						// is skipped.
						tran.Commit();
					}
				}

				// Either failed delete leaves rc at its failure code, which leads to the rollback
				// and exception here.
				if (rc != gh_lib.ClassMyLib.myRC.SQL_SUCCESS)
				{
					tran.Rollback();

					String strMsg = "TMa konnte nicht geladen werden.";
					throw new Exception(strMsg);
				}
				tran = null;


				ClassCreateConnections.doCloseConnection(ref de);
				// Runs on the in-memory table after the commit. It uses column 2 with the flag
				// true, whereas ClassKostenstelle passes column 0 and false.
				ClassTool.myUpdKst(ref dt, ref htKstMap, 2, true);

				bulk.doBulkExportToAccess(dt, strDbDateiQuadarix, "StdZtl");

				listLog.Add("Stunden-Sätze: " + dt.Rows.Count.ToString());
  			}
			catch (Exception se)
			{
				errLog.Add(this.ToString());
				errLog.Add(se.Message);
				if (se.InnerException != null)
					errLog.Add(se.InnerException.Message);
				errLog.AddRange(bulk.doGetErrLog());

				throw;
			}
			finally
			{
                // Runs on both the success and the failure path.
                if (dt != null)
                {
                    dt.Dispose();
                }
			}

		}  // doUpdate 

    } //class ClassStdAuftrag 
}
