/*
 * Rebuilds the TGrp table of the target Access database. doUpdate opens an OLE DB connection and
 * transaction and runs the delete statement from Class_Sql_Gruppen. myCreate_TGrp then inserts
 * five fixed group rows through the same transaction, which is committed only if the delete and
 * every insert succeed and is rolled back otherwise. After the commit the row count is read and
 * added to listLog. Failures add messages to errLog and are rethrown to the caller.
 */
namespace melnotia.Container
{
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Text;
    using melnotia.SQL;

    class ClassGruppen : ClassListLog
    {
        /// <summary>
        /// Shared by both methods: myCreate_TGrp uses it for the inserts, and doUpdate uses it for
        /// the delete and the count query.
        /// </summary>
        private gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();
        public ClassGruppen() : base()
        {
 
        }


        /// <summary>
        /// Returns false at the first insert whose result is not SQL_INSERTED. Earlier inserts stay
        /// in the uncommitted transaction, so the rollback in doUpdate removes them as well.
        /// </summary>
        private bool myCreate_TGrp(ref OleDbConnection fcon, ref OleDbTransaction tran)
        {
            Exception LastError = new Exception();
            try
            {
                Class_Sql_Gruppen.s_satz satz = default(Class_Sql_Gruppen.s_satz);
                List<Class_Sql_Gruppen.s_satz> list_satz = new List<Class_Sql_Gruppen.s_satz>();



					// Five rows are added: 0, 1, 2, 3 and 99. Each GrpBsch copies GrpBez, so both
					// columns hold the same text.
					satz.keyGrp.lGrpNr = 0;
					satz.StrGrpBez = "unprod. Abwesend";
					satz.StrGrpBsch = satz.StrGrpBez;
					list_satz.Add(satz);

					satz.keyGrp.lGrpNr = 1;
					satz.StrGrpBez = "administr. Tätigkeiten";
					satz.StrGrpBsch = satz.StrGrpBez;
					list_satz.Add(satz);

					satz.keyGrp.lGrpNr = 2;
					satz.StrGrpBez = "unprod. Anwesend";
					satz.StrGrpBsch = satz.StrGrpBez;
					list_satz.Add(satz);

					satz.keyGrp.lGrpNr = 3;
					satz.StrGrpBez = "prod. Auftragbezogen";
					satz.StrGrpBsch = satz.StrGrpBez;
					list_satz.Add(satz);

					satz.keyGrp.lGrpNr = 99;
					satz.StrGrpBez = "diverse";
					satz.StrGrpBsch = satz.StrGrpBez;
					list_satz.Add(satz);


                foreach (Class_Sql_Gruppen.s_satz samlungSatz in list_satz)
                {
                    // The foreach iteration variable is read-only and cannot be passed by ref, so
                    // a local copy is made first.
                    Class_Sql_Gruppen.s_satz s1 = samlungSatz;

                    String strSql = this.mySqlInsert(ref s1);


                    // Any result other than SQL_INSERTED from an INSERT_DEFAULT call counts as
                    // failure.
                    if (gh_lib.ClassMyLib.myRC.SQL_INSERTED != (
                        this.myLib.doDbUpdate(fcon, tran, Class_Sql_Gruppen.getSqlQry(), strSql,
                            gh_lib.ClassMyLib.mySQLfunction.INSERT_DEFAULT, ref LastError)))
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            return true;
        }


       

        /// <summary>
        /// Builds a literal INSERT statement. Null texts become empty strings, and single quotes
        /// are doubled, so O'Neil is written as 'O''Neil'. For group 2 the result is INSERT INTO
        /// TGrp (GrpNr, GrpBez, GrpBsch) VALUES (2, 'unprod. Anwesend', 'unprod. Anwesend').
        /// </summary>
        private string mySqlInsert(ref Class_Sql_Gruppen.s_satz satz)
        {
            StringBuilder sb = new StringBuilder("INSERT INTO ");

            sb.Append("TGrp");
            sb.Append(" (").Append("GrpNr").Append(", ");
            sb.Append("GrpBez").Append(", ");
            sb.Append("GrpBsch").Append(") VALUES (");
            sb.Append(satz.keyGrp.lGrpNr).Append(", ");
            sb.Append('\'').Append((satz.StrGrpBez ?? String.Empty).Replace("'", "''")).Append("', ");
            sb.Append('\'').Append((satz.StrGrpBsch ?? String.Empty).Replace("'", "''")).Append("') ");

            return sb.ToString();
        }


        public void doUpdate(String strDbDateiQuadarix, ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
				ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
        {
            OleDbConnection fcon = null;
            OleDbTransaction tran = null;



            ClassBulkImport bulk = new ClassBulkImport();
            try
            {
				fcon = ClassCreateConnections.doCreateConnDbAccess(strDbDateiQuadarix,
					ClassCreateConnections.myEnumProvider.ole_db_4);
				tran = fcon.BeginTransaction();

				ClassEinstellungen.s_tabelle_in_db other_tabelle_in_db =
					list_tabelle_in_db.Find(item => item.strNameTabelle == "Kostenstellen");
				ClassEinstellungen.s_db_datei db_datei =
					list_db_dateien.Find(item => item.strDbName == other_tabelle_in_db.strDbName);

				String strSqlDel = Class_Sql_Gruppen.getSqlDelete();
				Exception last_error = new Exception();

				// The delete must return SQL_SUCCESS. Otherwise the transaction is rolled back,
				// the delete's error text is logged, and an exception is thrown.
				if (gh_lib.ClassMyLib.myRC.SQL_SUCCESS != (
					this.myLib.doDbUpdate(fcon, tran, Class_Sql_Gruppen.getSqlQry(), strSqlDel,
						gh_lib.ClassMyLib.mySQLfunction.INSERT_AFTER_DEL, ref last_error)))
				{
					tran.Rollback();

					String strMsg = "TGrp konnte nicht geladen werden.";
					errLog.Add(last_error.Message);
					throw new Exception(strMsg);
				}
                    
                    // The inserts run in the same transaction as the delete, so TGrp is either
                    // replaced completely or left as it was.
                    if (this.myCreate_TGrp(ref fcon, ref tran))
                    {
                        tran.Commit();
                    }
                    else
                    {
                        tran.Rollback();

                        String strMsg = "TGrp konnte nicht geladen werden.";
                        errLog.Add(last_error.Message);
                        throw new Exception(strMsg);

                    }
                
                // After the commit, tran is cleared and the count query runs with a null
                // transaction.
                tran = null;
                String strSqlCount = Class_Sql_Gruppen.getSqlCount();
                Int64 anzDatensaetze = this.myLib.doGetScalarLong(fcon, null, strSqlCount);

                ClassCreateConnections.doCloseConnection(ref fcon);

                listLog.Add("Hilfs-Kostenstellen: " + anzDatensaetze.ToString());

            }
            catch (Exception se)
            {
                // Records the class, the message, any inner message and the bulk helper's errors.
                // The bare throw then rethrows the exception with its stack trace unchanged.
                errLog.Add(this.ToString());
                errLog.Add(se.Message);
                if (se.InnerException != null)
                    errLog.Add(se.InnerException.Message);
                
                errLog.AddRange(bulk.doGetErrLog());

                throw;
            }
        }
    }
}
