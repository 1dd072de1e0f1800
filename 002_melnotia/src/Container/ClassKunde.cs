/*
 * Replaces the customer master table TKnd of the target database with rows read from the source
 * table configured as "Adressen". doUpdate reads the rows into a DataTable keyed on KndNr. It runs
 * the delete from Class_Sql_Kunde inside a transaction, commits, closes the target connection and
 * bulk-exports the table into TKnd. The row count goes to listLog, and errors go to errLog before
 * being rethrown.
 */
namespace melnotia.Container
{
    using System;
	using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using melnotia.SQL;

    class ClassKunde : ClassListLog
    {
        public ClassKunde() : base()
        { }

        #region Methods

		public void doUpdate(String strDbDateiQuadarix,
			ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
			ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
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

				ClassEinstellungen.s_tabelle_in_db tabelle_in_db =
					list_tabelle_in_db.Find(item => item.strNameTabelle == "Adressen");
				gh_lib.ClassMyLib.myRC rc;

				ClassEinstellungen.s_db_datei db_datei =
					list_db_dateien.Find(item => item.strDbName == tabelle_in_db.strDbName);
				OleDbConnection con = ClassCreateConnections.doCreateConnDbAccess(db_datei.strPathAndDbName, ClassCreateConnections.myEnumProvider.ole_db_4);
				String strSql = Class_Sql_Kunde.getSqlKdStamm(tabelle_in_db.strNameTabelle);
				dt = myLib.doFillDataTable(con, strSql);
				// Setting the key throws if the read rows contain a repeated or empty KndNr, so
				// the source must deliver unique customer numbers.
				dt.PrimaryKey = new DataColumn[] {dt.Columns["KndNr"]}; // primary key gesetzt

				// Delete Kundenstamm
				String strSqlDelSatz = Class_Sql_Kunde.getSqlDelete();
				// On a failed delete the transaction is rolled back and nothing is exported. On
				// success the commit comes before the export, so an export failure leaves TKnd
				// emptied.
				rc = myLib.doDbUpdate(de, tran, Class_Sql_Kunde.getSqlQry(), strSqlDelSatz,
					gh_lib.ClassMyLib.mySQLfunction.INSERT_AFTER_DEL);

				if (rc != gh_lib.ClassMyLib.myRC.SQL_SUCCESS)
				{
					tran.Rollback();

					String strMsg = "TKnd konnte nicht geladen werden.";
					throw new Exception(strMsg);
				}
				tran.Commit();
				tran = null;

				ClassCreateConnections.doCloseConnection(ref de);

				bulk.doBulkExportToAccess(dt, strDbDateiQuadarix, "TKnd");

				listLog.Add("Kundenstamm: " + dt.Rows.Count.ToString());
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
        #endregion
    }
}
