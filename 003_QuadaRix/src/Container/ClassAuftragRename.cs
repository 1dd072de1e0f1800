/*
 * Renames a main order in TAft by copying it and its sub-orders in TUnterAft under new numbers and
 * then deleting the old rows, all in one transaction held in the fCon/tran fields. doRename
 * inserts the main order under the new number and lets myRenameUnterauftrag copy each sub-order.
 * It then deletes the old sub-orders and the old main order. myRenameSatz does the per-record
 * work: it inserts the record under the new key and moves references in the StdAuftrag, StdZettel
 * and OberAuftragDtl tables from the old number to the new one. The transaction commits only when
 * doRename completes its last step.
 */
using System;
using System.Data.OleDb;
using System.Reflection;
using QuadaRix.db;
using QuadaRix.SQL;
using gh_lib;

namespace QuadaRix.Container
{
    /// <summary>
    /// Renames the auftragsnummer of the HauptAuftrag
    /// </summary>
    internal class ClassAuftragRename
    {
        /// <summary>
        /// Record given to the constructor. doRename sets its StrHauptAftNr, and through
        /// myRenameSatz its keyAft, to the new number.
        /// </summary>
        private Class_Sql_AuftragAllg.s_satz satzHauptAft;
        ClassMyLib myLib = new ClassMyLib();

        private string strAftNrOld = string.Empty;
        /// <summary>
        /// Connection and transaction opened by doRename and used by both helper methods, which
        /// must not run before doRename has set them.
        /// </summary>
        private OleDbConnection fCon;
        private OleDbTransaction tran;

        public ClassAuftragRename(ref Class_Sql_AuftragAllg.s_satz satz)
        {
            satzHauptAft = satz;
        }

        /// <summary>
        /// benennt den Auftragsnummerschlüssel
        /// update aller Tabellen, Zeiten
        /// </summary>
        public ClassMyLib.myRC doRename(Class_Sql_AuftragAllg.s_key kNeueAftNrVomUser)
        {
            // rc starts as NOK, and only the final DatensatzUpdate value makes the finally block
            // commit. An early return or an exception leaves another value, and the work is rolled
            // back.
            var rc = ClassMyLib.myRC.NOK;
            try
            {
                // Captured before myRenameSatz overwrites satzHauptAft.keyAft, because the
                // sub-order lookup and both deletes need the old number.
                string strAltAftNr = satzHauptAft.keyAft.strAftNr;

                DateTime dtEmpty = ClassTool.doGetEmptyDate();
                Exception ex = new Exception();


                fCon = ClassStaticDB.getConnection();
                tran = fCon.BeginTransaction();

                Class_Sql_AuftragAllg.e_QryTable eSelectAft = Class_Sql_AuftragAllg.e_QryTable.select_Aft;

                // Hauptauftrag
                satzHauptAft.StrHauptAftNr = (kNeueAftNrVomUser).strAftNr;
                // Inserts the new TAft row while the old one still exists; the old row is deleted
                // only at the end.
                rc = myRenameSatz(kNeueAftNrVomUser, satzHauptAft.keyAft.strAftNr, ref satzHauptAft, eSelectAft, "TAft");
                if (rc != ClassMyLib.myRC.OK)
                {
                    return rc;
                }

                // Unteraufträge
                rc = myRenameUnterauftrag(strAltAftNr, kNeueAftNrVomUser);
                if (rc != ClassMyLib.myRC.OK)
                {
                    return rc;
                }

                // Old rows are deleted only after all the new copies are inserted, so the old
                // numbers remain available for lookups until then.
                string strSql;
                // delete AlteUnterAufträge
                strSql = Class_Sql_UnterAuftrag.getSqlDelete() + Class_Sql_UnterAuftrag.getSqlWhereHauptAft(strAltAftNr);
                // A main order may have no sub-orders, so the delete may touch no rows.
                rc = myLib.doDbUpdate(fCon, tran, Class_Sql_UnterAuftrag.getSqlQry(), strSql, ClassMyLib.mySQLfunction.eDelete_all_rows, ref ex);
                // Any other result leads to NOK and therefore to a rollback in the finally block.
                if (rc != ClassMyLib.myRC.ZeilenModifiziert)
                {
                    // Fehler
                    return ClassMyLib.myRC.NOK;
                }

                // delete AlterAuftrag
                strSql = Class_Sql_AuftragAllg.getSqlDelete(strAltAftNr);
                rc = myLib.doDbUpdate(fCon, tran, Class_Sql_Auftrag.getSqlQry(), strSql, ClassMyLib.mySQLfunction.delete, ref ex);
                if (rc != ClassMyLib.myRC.ZeilenModifiziert)
                {
                    // Fehler
                    return ClassMyLib.myRC.NOK;
                }

                // Success path: OK, OK, ZeilenModifiziert, ZeilenModifiziert, then this value,
                // which is the only one that commits.
                rc = ClassMyLib.myRC.DatensatzUpdate;
            }
            finally
            {
                if (rc == ClassMyLib.myRC.DatensatzUpdate)
                {
                    tran.Commit();
                }
                else if (tran != null)
                {
                    tran.Rollback();
                }
                // Closed on every exit, after the commit or the rollback.
                ClassStaticDB.closeConnection();
            }

            return rc;
        }

        /// <summary>
        /// Eine TUnterAft wird mit neuer Bezeichnung gespeichert
        /// dann wird die alte gelöscht
        /// </summary>
        private ClassMyLib.myRC myRenameUnterauftrag(string strAftNrALt, Class_Sql_AuftragAllg.s_key kNeueAftNrVomUser)
        {
            var rc = ClassMyLib.myRC.NOK;
            Class_Sql_AuftragAllg.e_QryTable eSelectAftUnter = Class_Sql_AuftragAllg.e_QryTable.select_UnterAuft;
            // Selects the sub-orders still linked to the old main number.
            string strSqlUnterAft = Class_Sql_UnterAuftrag.getSqlQry() + Class_Sql_AuftragAllg.getSqlWhereHauptAuft("TUnterAft", strAftNrALt);
            DateTime dtEmpty = ClassTool.doGetEmptyDate();

            try
            {
                // UnterAuftragsNr aktuell
                Class_Sql_AuftragAllg.s_key kAftNrUnter = new Class_Sql_AuftragAllg.s_key();

                // Counter for the new sub-order numbers. It becomes 1 for the first row read, so
                // sub-orders are renumbered 1, 2, 3 in the order the query returns them, whatever
                // their old numbers were.
                int iLfdFuerUnterauftrag = 0;
                var cmd = new OleDbCommand();
                cmd.Connection = fCon;
                cmd.Transaction = tran;
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = strSqlUnterAft;
                // The reader runs on the same connection and transaction as the inserts made
                // inside the loop.
                OleDbDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    try
                    {
                        //UnterAuftrag speichern
                        Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();
                        // Column 0 is the old sub-order number, which is kept to move its
                        // references. Column 1 is not read, because the main-order number is set
                        // from the new key below.
                        string strAftNrAlt = satz.keyAft.strAftNr = reader[0].ToString();
                        satz.lAftKndNr = System.Convert.ToInt64(reader[2]);
                        satz.StrAftBz = reader[3].ToString();
                        satz.mAftSm = System.Convert.ToDecimal(reader[4]);
                        // Convert.ToDateTime throws on DBNull, so a NULL date becomes the empty
                        // date from ClassTool.doGetEmptyDate.
                        if (reader[5] == System.DBNull.Value)
                        {
                            satz.dtAftAbg = dtEmpty;
                        }
                        else
                        {
                            satz.dtAftAbg = System.Convert.ToDateTime(reader[5]);
                        }
                        satz.StrAftBmk = reader[6].ToString();
                        satz.mAftSSt = System.Convert.ToDecimal(reader[7]);
                        satz.StrAftPro = reader[8].ToString();
                        satz.StrAftStL = reader[9].ToString();
                        if (reader[10] == System.DBNull.Value)
                        {
                            satz.dtAftAbgBericht = dtEmpty;
                        }
                        else
                        {
                            satz.dtAftAbgBericht = System.Convert.ToDateTime(reader[10]);
                        }
                        // neuen Hauptauftrag setzen
                        satz.StrHauptAftNr = kNeueAftNrVomUser.strAftNr;

                        // neue UnterAuftnr bilden
                        iLfdFuerUnterauftrag++;
                        // Example: for a new main number N, the first row gets
                        // doBuildUnterAftNr(N, 1) and the second gets doBuildUnterAftNr(N, 2).
                        kAftNrUnter.strAftNr = ClassAuftrag.doBuildUnterAftNr(kNeueAftNrVomUser.strAftNr, iLfdFuerUnterauftrag);

                        // Stops at the first sub-order that fails; doRename then rolls back every
                        // row already copied.
                        rc = myRenameSatz(kAftNrUnter, strAftNrAlt, ref satz, eSelectAftUnter, "TUnterAft");
                        if (rc != ClassMyLib.myRC.OK)
                        {
                            // Fehler, raus hier
                            return rc;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from one row, including one rethrown by myRenameSatz, ends
                        // the loop with NOK instead of propagating.
                        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                        return ClassMyLib.myRC.NOK;
                    }
                }
                reader.Close();
                reader.Dispose();
                cmd.Dispose();
                return ClassMyLib.myRC.OK;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);

                ClassFm clsFm = new ClassFm();
                // satzHauptAft.keyAft already holds the new number here, because myRenameSatz
                // changed it before this method was called.
                ClassStaticMsg.doMessage(clsFm.myGetMsg(ClassFm.enumMsg.Datenfehler), "Auftrag " + satzHauptAft.keyAft.strAftNr);

                return ClassMyLib.myRC.NOK;
            }
        }

        /// <summary>
        /// Exception wenn NOK
        /// </summary>
        private ClassMyLib.myRC myRenameSatz(Class_Sql_AuftragAllg.s_key kAftNrNeu, string strAftNrAlt, ref Class_Sql_AuftragAllg.s_satz satz, Class_Sql_AuftragAllg.e_QryTable eSelectAft, string strTabName)
        {
            try
            {
                Exception ex = new Exception();
                // The record is re-keyed through ref, so the caller's record ends up with the new
                // number.
                satz.keyAft = kAftNrNeu;

                // speichere neu
                string strSql = Class_Sql_AuftragAllg.getSqlInsert(ref satz, strTabName);
                // The copy under the new key must be inserted, with result DatensatzInsert, before
                // any references are moved to it.
                if (myLib.doDbUpdate(fCon, tran, Class_Sql_AuftragAllg.getSqlQry(eSelectAft), strSql, ClassMyLib.mySQLfunction.insert, ref ex) !=
                    ClassMyLib.myRC.DatensatzInsert)
                {
                    return ClassMyLib.myRC.NOK;
                }

                // ändere StdAuftrag
                strSql = Class_Sql_StdAuftrag.getQryCount() + Class_Sql_StdAuftrag.getSqlWhereAuftNr(strAftNrAlt);
                // Each dependent table is counted first and updated only when rows reference the
                // old number. That update must then return OK.
                if (myLib.doGetCount(fCon, tran, strSql) > 0)
                {
                    strSql = Class_Sql_StdAuftrag.getSqlRenameAuftrag(strAftNrAlt, kAftNrNeu.strAftNr);
                    if (myLib.doDbUpdate(fCon, tran, Class_Sql_StdAuftrag.getSqlQry(), strSql, ClassMyLib.mySQLfunction.update, ref ex) != ClassMyLib.myRC.OK)
                    {
                        // Fehler
                        return ClassMyLib.myRC.NOK;
                    }
                }

                // ändere StdZettel
                strSql = Class_Sql_StdZettel.getQryCount() + Class_Sql_StdZettel.getSqlWhereAuftNr(strAftNrAlt);
                if (myLib.doGetCount(fCon, tran, strSql) > 0)
                {
                    strSql = Class_Sql_StdZettel.getSqlRenameAuftrag(strAftNrAlt, kAftNrNeu.strAftNr);
                    if (myLib.doDbUpdate(fCon, tran, Class_Sql_StdZettel.getSqlQry(), strSql, ClassMyLib.mySQLfunction.update, ref ex) != ClassMyLib.myRC.OK)
                    {
                        // Fehler
                        return ClassMyLib.myRC.NOK;
                    }
                }

                // OberAufträge ändern (Zeiten): Haupt- und Unteraufträge bleiben ihrem Oberauftrag
                strSql = Class_Sql_OberAuftragDtl.getQryCount() + Class_Sql_OberAuftragDtl.getSqlWhereHauptAft(strAftNrAlt);
                // OberAuftragDtl rows are found with the old number in their main-order filter and
                // moved to the new number.
                if (myLib.doGetCount(fCon, tran, strSql) > 0)
                {
                    strSql = Class_Sql_OberAuftragDtl.getSqlRenameAuftragDtl(strAftNrAlt, kAftNrNeu.strAftNr);
                    if (myLib.doDbUpdate(fCon, tran, Class_Sql_OberAuftragDtl.getSqlQry(), strSql, ClassMyLib.mySQLfunction.update, ref ex) != ClassMyLib.myRC.OK)
                    {
                        // Fehler
                        return ClassMyLib.myRC.NOK;
                    }
                }

                return ClassMyLib.myRC.OK;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                // Rethrown after logging. In the sub-order loop it is caught and turned into NOK.
                // In doRename it passes through the finally block, which rolls back.
                throw ex;
            }

        }
    }
}
