/*
 * Reloads the employee table TMa of the target database from the source table configured as
 * "Personal". Three deletes run in one transaction in a fixed order: hours per employee, then
 * hours per order, then employees. Each runs only if the previous one returned SQL_SUCCESS. The
 * transaction is committed only when all three succeed. After the commit the table is
 * bulk-exported into TMa and its row count is logged.
 */
namespace melnotia.Container
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using melnotia.SQL;

    class ClassMitarbeiter : ClassListLog
    {

        #region Constructor
        public ClassMitarbeiter() : base()
        { }
        #endregion

		public void doUpdate(string strDbDateiQuadarix,
			ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
			ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
		{
			// All three deletes share this variable, so it holds the error of whichever delete
			// failed.
			Exception last_error = new Exception();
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
					list_tabelle_in_db.Find(item => item.strNameTabelle == "Personal");
				gh_lib.ClassMyLib.myRC rc;

				ClassEinstellungen.s_db_datei db_datei =
					list_db_dateien.Find(item => item.strDbName == tabelle_in_db.strDbName);
				OleDbConnection con = ClassCreateConnections.doCreateConnDbAccess(db_datei.strPathAndDbName, ClassCreateConnections.myEnumProvider.ole_db_4);
				String strSql = Class_Sql_Mitarbeiter.getSqlMaStamm(tabelle_in_db.strNameTabelle);
				dt = myLib.doFillDataTable(con, strSql);
				// Setting the key throws if column 0 contains repeated or empty values.
				dt.PrimaryKey = new DataColumn[] {dt.Columns[0]}; // primary key gesetzt, 
				// siehe auch Fehlermeldung ctContainerRow.Add : This row already belongs to this table.


				// Delete Stunden je Mitarbeiter
				String strSqlDelSatz = Class_Sql_StdMitarbeiter.getSqlDelete();
				rc = myLib.doDbUpdate(de, tran, Class_Sql_StdMitarbeiter.getSqlQry(), strSqlDelSatz,
					gh_lib.ClassMyLib.mySQLfunction.INSERT_AFTER_DEL, ref last_error);

				// Delete Stunden je Auftrag
				if (rc == gh_lib.ClassMyLib.myRC.SQL_SUCCESS)
				{
					strSqlDelSatz = Class_Sql_StdAuftrag.getSqlDelete();
					rc = myLib.doDbUpdate(de, tran, Class_Sql_StdAuftrag.getSqlQry(), strSqlDelSatz,
						gh_lib.ClassMyLib.mySQLfunction.INSERT_AFTER_DEL, ref last_error);
				}


				// Delete Mitarbeiter
				if (rc == gh_lib.ClassMyLib.myRC.SQL_SUCCESS)
				{
					strSqlDelSatz = Class_Sql_Mitarbeiter.getSqlDelete();
					rc = myLib.doDbUpdate(de, tran, Class_Sql_Mitarbeiter.getSqlQry(), strSqlDelSatz,
						gh_lib.ClassMyLib.mySQLfunction.INSERT_AFTER_DEL, ref last_error);
				}
				else
				{
					// This else belongs only to the second check, so it runs when either the first
					// or the second delete failed.
					errLog.Add(last_error.Message);
				}


				if (rc == gh_lib.ClassMyLib.myRC.SQL_SUCCESS)
				{
					tran.Commit();
				}
				else
				{
					// The rollback undoes whichever deletes had already succeeded. The message
					// carries last_error, so a failure of the third delete also reports its text.
					tran.Rollback();

					String strMsg = "TMa konnte nicht geladen werden." + Environment.NewLine + last_error.Message;
					throw new Exception(strMsg);
				}
				tran = null;

				ClassCreateConnections.doCloseConnection(ref de);

				// The export runs only after the commit and after the target connection is closed.
				bulk.doBulkExportToAccess(dt, strDbDateiQuadarix, "TMa");

				listLog.Add("Mitarbeiter: " + dt.Rows.Count.ToString());
                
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
                if (dt != null)
                {
                    dt.Dispose();
                }
			}

		} //doUpdate 


    } //class ClassMitarbeiter 
}
