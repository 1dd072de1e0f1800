/*
 * Writes to the database inside OleDb transactions on the shared ClassStaticDB connection. It
 * handles single insert and update statements, and batches of Class_Sql_StdZtl_Columns.s_satz
 * records that also keep matching Class_Sql_StdAuftrag rows up to date. The public methods open a
 * transaction, pass it to private workers that share it, commit only when the worker reports
 * success, and then close the connection. The workers write each record, add its hours (or its
 * change in hours) to the matching Class_Sql_StdAuftrag row or insert one, and adjust the order's
 * report date through myUpdateAuftAbgerechnetFuerBericht. Success uses ClassMyLib.myRC codes:
 * newDs for an insert, ok for an update, delDs for a delete and newMaster for a whole batch.
 */
using gh_lib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using QuadaRix.db;

namespace QuadaRix.SQL
{
    class Class_Sql_update
    {
        /// <summary>
        /// Every method uses this instance to execute statements and fill tables.
        /// </summary>
        ClassMyLib myLib = new ClassMyLib();

        public Class_Sql_update()
        {
            myLib = new ClassMyLib();
        }

        /// <summary>
        /// Commits only when doDbUpdate returns newDs; every other code rolls back. The connection
        /// is then closed, and ex is passed through to doDbUpdate by reference.
        /// </summary>
        public ClassMyLib.myRC myInsert(string strSqlQry, string strSqlInsert, ref Exception ex)
        {
            OleDbConnection fCon = ClassStaticDB.getConnection();
            OleDbTransaction tran = fCon.BeginTransaction();

            ClassMyLib.myRC RC = myLib.doDbUpdate(fCon, tran, strSqlQry, strSqlInsert, ClassMyLib.mySQLfunction.insert, ref ex);

            if (RC == ClassMyLib.myRC.newDs)
                tran.Commit();
            else
                tran.Rollback();

            ClassStaticDB.closeConnection();

            return RC;
        }

        /// <summary>
        /// Follows the same pattern as myInsert, except that ok is the success code for an update.
        /// </summary>
        public ClassMyLib.myRC myUpdate(string strSqlQry, string strSqlUpd, ref Exception ex)
        {
            OleDbConnection fCon = ClassStaticDB.getConnection();
            OleDbTransaction tran = fCon.BeginTransaction();

            ClassMyLib.myRC RC = myLib.doDbUpdate(fCon, tran, strSqlQry, strSqlUpd, ClassMyLib.mySQLfunction.update, ref ex);

            if (RC == ClassMyLib.myRC.ok)
                tran.Commit();
            else
                tran.Rollback();

            ClassStaticDB.closeConnection();

            return RC;
        }

        /// <summary>
        /// Changed records and new records share one transaction, and records whose hours are now
        /// zero are deleted afterwards in a second one. RC starts at newMaster so the inserts still
        /// run when there are no changed records. With both lists empty, an empty transaction is
        /// committed and newMaster is returned.
        /// </summary>
        public ClassMyLib.myRC myUpdate_StdZtl(ref List<Class_Sql_StdZtl_Columns.s_satz> listStdZettelAendern,
                                               ref List<Class_Sql_StdZtl_Columns.s_satz> listStdZettelAnlegen,
                                               ref Exception ex)
        {
            string strSql = string.Empty;

            try
            {
                OleDbConnection fCon = ClassStaticDB.getConnection();

                OleDbTransaction tran = fCon.BeginTransaction();
                List<Class_Sql_StdZtl_Columns.s_key_id> delList = new List<Class_Sql_StdZtl_Columns.s_key_id>();

                ClassMyLib.myRC RC = ClassMyLib.myRC.newMaster;

                if (listStdZettelAendern.Count > 0)
                    RC = myUpdate_StdZtl2(fCon, tran, ref listStdZettelAendern, out delList);

                // Inserts run only after the updates succeed, so a failed update skips them and
                // the whole shared transaction is rolled back.
                if (RC == ClassMyLib.myRC.newMaster && listStdZettelAnlegen.Count > 0)
                    RC = myInsert_StdZtl2(fCon, tran, ref listStdZettelAnlegen, ref ex);

                if (RC == ClassMyLib.myRC.newMaster)
                    tran.Commit();
                else
                {
                    tran.Rollback();
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, "Rollback");

                }

                // Deletes start only after the first commit, in a new transaction on the same
                // connection. A failed delete therefore rolls back only the deletes, and the
                // committed updates and inserts remain.
                if (RC == ClassMyLib.myRC.newMaster && delList.Count > 0)
                {
                    // RC is set to newMaster after each delDs result. The first other result ends
                    // the loop and leaves that code in RC, which causes the rollback.
                    RC = ClassMyLib.myRC.dbError;
                    tran = fCon.BeginTransaction();
                    foreach (Class_Sql_StdZtl_Columns.s_key_id keyID in delList)
                    {
                        strSql = Class_Sql_StdZettel.getSqlDelete(keyID);
                        RC = myLib.doDbUpdate(fCon, tran, Class_Sql_StdZettel.getSqlQry(), strSql, ClassMyLib.mySQLfunction.delete, ref ex);
                        if (RC == ClassMyLib.myRC.delDs)
                            RC = ClassMyLib.myRC.newMaster;
                        else
                            break;
                    }
                    if (RC == ClassMyLib.myRC.newMaster)
                        tran.Commit();
                    else
                    {
                        tran.Rollback();
                        // strSql still holds the statement of the delete that failed.
                        ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, $"Rollback (loeschen)", strSql);
                    }
                }

                // An exception skips this step; the catch below only logs and rethrows.
                ClassStaticDB.closeConnection();

                return RC;
            }
            catch (Exception ex2)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex2.Message);
                throw;
            }
        }

        /// <summary>
        /// Changes nothing unless ClassAuftrag.istAuftragGeschlossen_vorDatum holds for the
        /// record's stored report date and dtHZtDt. The new date comes from
        /// doErm_DatumAbgerechnetBericht and is written only if it differs. On a failed update, the
        /// ex object passed to doDbUpdate is thrown, and the callers' catch blocks turn this into a
        /// failed batch.
        /// </summary>
        private void myUpdateAuftAbgerechnetFuerBericht(OleDbConnection fCon, OleDbTransaction tran, ref Class_Sql_StdZtl_Columns.s_satz satzStdZtl)
        {
            if (!ClassAuftrag.istAuftragGeschlossen_vorDatum(satzStdZtl.dtAuftAbgBericht, satzStdZtl.keyAuft.dtHZtDt))
                return;
            Exception ex = new Exception();
            DateTime dtNeu = ClassAuftrag.doErm_DatumAbgerechnetBericht(satzStdZtl.dtAuftAbgBericht, satzStdZtl.keyAuft.dtHZtDt);
            if (satzStdZtl.dtAuftAbgBericht.CompareTo(dtNeu) != 0)
            {
                string strSqlUpd = Class_Sql_Auftrag.getSqlUpdate_AbgBericht(satzStdZtl.keyAuft.strDZtAftNr, dtNeu);
                if (myLib.doDbUpdate(fCon, tran, Class_Sql_AuftragAllg.getSqlQry(Class_Sql_AuftragAllg.e_QryTable.select_Aft), strSqlUpd, ClassMyLib.mySQLfunction.update, ref ex) != ClassMyLib.myRC.ok)
                    throw ex;
            }

        }

        /// <summary>
        /// For each changed record, this gets or creates the number for lHZtMaNr and dtHZtDt, reads
        /// the old hours, and updates the record. It queues the record for deletion when both hour
        /// values are zero, adjusts the report date, and applies the hour difference to the
        /// Class_Sql_StdAuftrag row. The first failure stops the loop and gives dbError; a full
        /// pass gives newMaster.
        /// </summary>
        private ClassMyLib.myRC myUpdate_StdZtl2(OleDbConnection fCon, OleDbTransaction tran, ref List<Class_Sql_StdZtl_Columns.s_satz> listStdZettel, out List<Class_Sql_StdZtl_Columns.s_key_id> delList_StdZtl)
        {
            Exception ex = new Exception();
            // The out list is assigned before any work, so the caller has a list even after a
            // failure.
            delList_StdZtl = new List<Class_Sql_StdZtl_Columns.s_key_id>();

            ClassStdMitarbeiter mit = new ClassStdMitarbeiter();

            try
            {
                Class_Sql_StdAuftrag.s_satz stdAuft;

                stdAuft = new Class_Sql_StdAuftrag.s_satz();

                ClassStdAuftrag table_StdZtlD = new ClassStdAuftrag();

                bool bOK = true;

                try
                {

                    foreach (Class_Sql_StdZtl_Columns.s_satz satzStdZtlNeu in listStdZettel)
                    {
                        Class_Sql_StdZtl_Columns.s_satz satz = satzStdZtlNeu;

                        Class_Sql_StdZtl_Columns.s_satz satzStdZtl = satz;

                        long lStdZtlNr = mit.myGetOrSetStdZtlNr(fCon, tran, satz.keyAuft.lHZtMaNr, satz.keyAuft.dtHZtDt);

                        // The old hours must be read before the update below overwrites them,
                        // because the Class_Sql_StdAuftrag row is adjusted by the difference.
                        Class_Sql_StdZtl_Columns.s_stunden satzAlteStunden = myReadStunden(fCon, tran, satzStdZtl.keyID);

                        string strSqlQry = Class_Sql_StdZettel.getSqlQry();
                        string strSqlUpd = Class_Sql_StdZettel.getSqlUpdate(ref satzStdZtl);

                        if (myLib.doDbUpdate(fCon, tran, strSqlQry, strSqlUpd, ClassMyLib.mySQLfunction.update, ref ex) != ClassMyLib.myRC.ok)
                        {
                            bOK = false;
                            ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                            ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                            break;
                        }

                        // Records with zero hours are still updated here; the caller deletes them
                        // only after the commit.
                        if (satzStdZtl.sDZtStd.mDZtStd == 0 && satzStdZtl.sDZtStd.mDZtStdB == 0)
                            delList_StdZtl.Add(satzStdZtl.keyID);

                        myUpdateAuftAbgerechnetFuerBericht(fCon, tran, ref satzStdZtl);

                        if (bOK)
                        {
                            // The Class_Sql_StdAuftrag row is found by its unique key: the number
                            // lStdZtlNr plus the record's strDZtAftNr and lDZtKstNr.
                            stdAuft.key.lDZtNr = lStdZtlNr;
                            stdAuft.key.strDZtAftNr = satz.keyAuft.strDZtAftNr;
                            stdAuft.key.lDZtKstNr = satz.keyAuft.lDZtKstNr;
                            table_StdZtlD.myLoadRecord_UniqeKey(fCon, tran, stdAuft.key);
                            stdAuft = table_StdZtlD.myGetCurrentRecord();
                            // Example: the row holds mDZtStd 10, the old record had 3 and the new
                            // one has 5, so 10 + (5 - 3) = 12. The mDZtStdB value is adjusted the
                            // same way. The record's note is copied only when the row has none.
                            if (stdAuft.keyID.lID > 0)
                            {
                                stdAuft.mDZtStd = stdAuft.mDZtStd + (satz.sDZtStd.mDZtStd - satzAlteStunden.mDZtStd);
                                stdAuft.mDZtStdB = stdAuft.mDZtStdB + (satz.sDZtStd.mDZtStdB - satzAlteStunden.mDZtStdB);
                                if (string.IsNullOrWhiteSpace(stdAuft.StrDZtNtz))
                                    stdAuft.StrDZtNtz = satzStdZtl.StrDZtNtz;
                                strSqlQry = Class_Sql_StdAuftrag.getSqlQry();
                                strSqlUpd = Class_Sql_StdAuftrag.getSqlUpdate(ref stdAuft);
                                if (myLib.doDbUpdate(fCon, tran, strSqlQry, strSqlUpd, ClassMyLib.mySQLfunction.update, ref ex) != ClassMyLib.myRC.ok)
                                {
                                    bOK = false;
                                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, "TStdZtlD", ex.Message);
                                    ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                                    break;
                                }
                            }
                            else
                            {
                                // When no row exists (lID is not positive), one is inserted with
                                // lID 0 and the record's full hours.
                                stdAuft.key.lDZtNr = lStdZtlNr;
                                stdAuft.key.strDZtAftNr = satz.keyAuft.strDZtAftNr;
                                stdAuft.key.lDZtKstNr = satz.keyAuft.lDZtKstNr;
                                stdAuft.keyID.lID = 0;
                                stdAuft.StrDZtNtz = satzStdZtl.StrDZtNtz;
                                stdAuft.mDZtStd = satzStdZtl.sDZtStd.mDZtStd;
                                stdAuft.mDZtStdB = satzStdZtl.sDZtStd.mDZtStdB;
                                strSqlQry = Class_Sql_StdAuftrag.getSqlQry();
                                strSqlUpd = Class_Sql_StdAuftrag.getSqlInsert(ref stdAuft);
                                if (myLib.doDbUpdate(fCon, tran, strSqlQry, strSqlUpd, ClassMyLib.mySQLfunction.insert, ref ex) != ClassMyLib.myRC.newDs)
                                {
                                    bOK = false;
                                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, "TStdZtlD", ex.Message);
                                    ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                                    break;
                                }
                            }
                        }

                    }
                }
                catch (Exception)
                {
                    // An exception from any step, including the throw in
                    // myUpdateAuftAbgerechnetFuerBericht, ends the loop here and becomes dbError
                    // instead of propagating.
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    bOK = false;
                    ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                }

                if (bOK)
                    return ClassMyLib.myRC.newMaster;
                else
                    return ClassMyLib.myRC.dbError;
            }
            catch (Exception ex2)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex2.Message);
                throw;
            }

        }

        /// <summary>
        /// Returns the stored hours for lID from columns 5 and 6 of the getSqlQry result. If the
        /// query does not return exactly one row, both values stay zero, and the caller then
        /// applies the full new hours. A parse failure is shown and logged, and the values set so
        /// far are returned.
        /// </summary>
        private Class_Sql_StdZtl_Columns.s_stunden myReadStunden(OleDbConnection fcon, OleDbTransaction tran, Class_Sql_StdZtl_Columns.s_key_id lID)
        {
            Class_Sql_StdZtl_Columns.s_stunden satz = new Class_Sql_StdZtl_Columns.s_stunden();

            string strSqlQry = Class_Sql_StdZettel.getSqlQry() + Class_Sql_StdZettel.getSqlWhere(lID);
            DataTable dtTab = myLib.doFillDataTable(fcon, tran, strSqlQry, 1);

            if (dtTab.Rows.Count == 1)
            {
                try
                {
                    satz.mDZtStd = decimal.Parse(dtTab.Rows[0][5].ToString());
                    satz.mDZtStdB = decimal.Parse(dtTab.Rows[0][6].ToString());
                }
                catch (Exception ex)
                {
                    ClassStaticMsg.doMessage(ex.Message);
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            }
            dtTab.Dispose();
            return satz;

        }


       
        /// <summary>
        /// Handles new records on their own: it opens one transaction and commits on newMaster. Any
        /// other result is rolled back and returned as dbError.
        /// </summary>
        public ClassMyLib.myRC myInsert_StdZtl(ref List<Class_Sql_StdZtl_Columns.s_satz> listStdZettel, ref Exception ex)
        {
            OleDbConnection fCon = ClassStaticDB.getConnection();

            OleDbTransaction tran = fCon.BeginTransaction();

            ClassMyLib.myRC RC = myInsert_StdZtl2(fCon, tran,ref listStdZettel, ref ex);

            if (RC == ClassMyLib.myRC.newMaster)
                tran.Commit();
            else
            {
                RC = ClassMyLib.myRC.dbError;
                tran.Rollback();
            }

            ClassStaticDB.closeConnection();

            return RC;
        }
       

        /// <summary>
        /// Inserts each record, adjusts the report date and adds the hours to the matching
        /// Class_Sql_StdAuftrag row, or inserts that row. A failed insert does not end the loop:
        /// later records are still inserted, but bOK stays false, so no more aggregate work is
        /// done. The returned dbError then makes the caller roll back. An exception is stored in ex
        /// and also gives dbError.
        /// </summary>
        private ClassMyLib.myRC myInsert_StdZtl2(OleDbConnection fCon, OleDbTransaction tran, ref List<Class_Sql_StdZtl_Columns.s_satz> listStdZettel, ref Exception ex)
        {
            bool bOK = true;
            bool bAenderung = false;

            long lStdZtlNr = 0L;

            long lLastM = 0L;
            DateTime dtAltMontag = new DateTime();

            try
            {
                foreach (Class_Sql_StdZtl_Columns.s_satz satz in listStdZettel)
                {

                    Class_Sql_StdZtl_Columns.s_satz stdZettel = satz;

                    // bAenderung is reset whenever lHZtMaNr or dtHZtDt differs from the previous
                    // record.
                    if (stdZettel.keyAuft.lHZtMaNr != lLastM)
                    {
                        lLastM = stdZettel.keyAuft.lHZtMaNr;
                        bAenderung = false;
                    }

                    if (!stdZettel.keyAuft.dtHZtDt.Equals(dtAltMontag))
                    {
                        dtAltMontag = stdZettel.keyAuft.dtHZtDt;
                        bAenderung = false;
                    }

                    string strSqlQry = Class_Sql_StdZettel.getSqlQry();
                    string strSqlInsert = Class_Sql_StdZettel.getSqlInsert(ref stdZettel);

                    if (myLib.doDbUpdate(fCon, tran, strSqlQry, strSqlInsert, ClassMyLib.mySQLfunction.insert, ref ex) != ClassMyLib.myRC.newDs)
                        bOK=false;
                    else
                    {
                        myUpdateAuftAbgerechnetFuerBericht(fCon, tran, ref stdZettel);
                    }

                    // lStdZtlNr is refreshed from myGetOrSetStdZtlNr. A result that is not
                    // positive keeps the number from the previous record, which starts at 0L.
                    if (bOK && !bAenderung)
                    {
                        ClassStdMitarbeiter mit = new ClassStdMitarbeiter();

                        long lStdZtlNrTmp = mit.myGetOrSetStdZtlNr(fCon, tran, satz.keyAuft.lHZtMaNr, satz.keyAuft.dtHZtDt);
                        if (lStdZtlNrTmp > 0)
                            lStdZtlNr = lStdZtlNrTmp;
                    }

                    if (bOK)
                    {
                        Class_Sql_StdAuftrag.s_satz stdAuft;

                        stdAuft = new Class_Sql_StdAuftrag.s_satz();
                        stdAuft.keyID.lID = 0;

                        stdAuft.key.lDZtNr = lStdZtlNr;
                        stdAuft.key.strDZtAftNr = stdZettel.keyAuft.strDZtAftNr;
                        stdAuft.key.lDZtKstNr = stdZettel.keyAuft.lDZtKstNr;

                        ClassStdAuftrag table_StdZtlD = new ClassStdAuftrag();
                        // myLoadRecord_UniqeKey reports whether a row with this key exists.
                        // Example: an existing mDZtStd of 4 plus a record with 2.5 gives 6.5. The
                        // record's note is used only if the row has none.
                        if (table_StdZtlD.myLoadRecord_UniqeKey(fCon, tran, stdAuft.key))
                        {
                            stdAuft = table_StdZtlD.myGetCurrentRecord();
                            stdAuft.mDZtStd = stdAuft.mDZtStd + satz.sDZtStd.mDZtStd;
                            stdAuft.mDZtStdB = stdAuft.mDZtStdB + satz.sDZtStd.mDZtStdB;
                            if (string.IsNullOrWhiteSpace(stdAuft.StrDZtNtz))
                                stdAuft.StrDZtNtz = stdZettel.StrDZtNtz;

                            strSqlQry = Class_Sql_StdAuftrag.getSqlQry();
                            string strSqlUpd = Class_Sql_StdAuftrag.getSqlUpdate(ref stdAuft);
                            if (myLib.doDbUpdate(fCon, tran, strSqlQry, strSqlUpd, ClassMyLib.mySQLfunction.update, ref ex) != ClassMyLib.myRC.ok)
                            {
                                bOK = false;
                                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, "TStdZtlD", ex.Message);
                            }
                        }
                        else
                        {
                            // For a new row, lID stays 0, the key fields set above are kept, and
                            // the record's hours become the starting values.
                            stdAuft.key.lDZtNr = lStdZtlNr;
                            stdAuft.StrDZtNtz = stdZettel.StrDZtNtz;
                            stdAuft.mDZtStd = stdZettel.sDZtStd.mDZtStd;
                            stdAuft.mDZtStdB = stdZettel.sDZtStd.mDZtStdB;

                            strSqlQry = Class_Sql_StdAuftrag.getSqlQry();
                            strSqlInsert = Class_Sql_StdAuftrag.getSqlInsert(ref stdAuft);
                            if (myLib.doDbUpdate(fCon, tran, strSqlQry, strSqlInsert, ClassMyLib.mySQLfunction.insert, ref ex) != ClassMyLib.myRC.newDs)
                                bOK = false;
                        }
                    }
                }
            }
            catch (Exception exError)
            {
                // The exception is handed back to the caller through ex.
                ex = exError;
                bOK = false;
            }

            if (bOK)
                return ClassMyLib.myRC.newMaster;
            else
                return ClassMyLib.myRC.dbError;
        }
    }
}
