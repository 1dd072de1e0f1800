/*
 * Copies cost centres from the configured source database into table TKst of the target database.
 * doUpdate reads the source rows and passes them to ClassTool.myUpdGrp with the ClassGrpMapping
 * dictionary. It then passes column 0 and htKstMap to ClassTool.myUpdKst and drops duplicate rows
 * on column 0. Next it empties TKst in a transaction and, after the commit, bulk-exports the
 * table.
 */
namespace melnotia.Container
{
    using System;
	using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using melnotia.SQL;


    class ClassKostenstelle : ClassListLog
    {
        public ClassKostenstelle()
            : base()
        { }

		public void doUpdate(
			String strDbDateiQuadarix,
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

				// The setting named "Kostenstellen" supplies the source table name, and its
				// strDbName selects the database file whose path is opened.
				ClassEinstellungen.s_tabelle_in_db tabelle_in_db =
					list_tabelle_in_db.Find(item => item.strNameTabelle == "Kostenstellen");
				gh_lib.ClassMyLib.myRC rc;

				ClassEinstellungen.s_db_datei db_datei =
					list_db_dateien.Find(item => item.strDbName == tabelle_in_db.strDbName);
				OleDbConnection con = ClassCreateConnections.doCreateConnDbAccess(db_datei.strPathAndDbName, ClassCreateConnections.myEnumProvider.ole_db_4);
				String strSql = Class_Sql_Kostenstelle.getSqlKostenstellen(tabelle_in_db.strNameTabelle);

				// The rows come from the source connection con, not from the target connection de.
				dt = myLib.doFillDataTable(con, strSql);

				ClassGrpMapping mapping = new ClassGrpMapping();
				ClassTool.myUpdGrp(ref dt, mapping.doGetFillHashTableGrp());

				ClassTool.myUpdKst(ref dt, ref htKstMap, 0, false);
				// The returned table replaces dt, so the finally block disposes the de-duplicated
				// table.
				dt = ClassTool.myRemoveDuplicateRows(dt, 0);

				// Delete Kostenstellen
				String strSqlDelSatz = Class_Sql_Kostenstelle.getSqlDelete();
				// The delete is committed before the bulk export, so an export failure leaves TKst
				// emptied.
				rc = myLib.doDbUpdate(de, tran, Class_Sql_Kostenstelle.getSqlQry(), strSqlDelSatz,
					gh_lib.ClassMyLib.mySQLfunction.INSERT_AFTER_DEL);

				if (rc != gh_lib.ClassMyLib.myRC.SQL_SUCCESS)
				{
					tran.Rollback();

					String strMsg = "TKst konnte nicht geladen werden.";
					throw new Exception(strMsg);
				}
				tran.Commit();
				tran = null;

				ClassCreateConnections.doCloseConnection(ref de);

				bulk.doBulkExportToAccess(dt, strDbDateiQuadarix, "TKst");

				listLog.Add("Kostenstellen: " + dt.Rows.Count.ToString());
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
		}
    }
}
