/*
 * Loads, checks and writes one record of the TOberAuftrag table along with its detail rows in the
 * OberAuftragDtl table. SQL text comes from the Class_Sql_OberAuftrag, Class_Sql_OberAuftragDtl
 * and Class_Sql_AuftragAllg helpers and runs through ClassMyLib on connections from ClassStaticDB.
 * The current record is kept in satz and the detail rows in listSatzDtl. myInsert, myAendern and
 * myLoeschen work on these fields, so they must be filled first, by the reference constructor or
 * by myLoadRecord_UniqeKey. Each write runs in one transaction and is rolled back on the first
 * unexpected return code: header before details for insert and change, details before header for
 * delete.
 */
using gh_lib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using QuadaRix.Allgemein;
using QuadaRix.db;
using QuadaRix.SQL;
using static gh_lib.ClassMyLib;

namespace QuadaRix.Container {
    //Objektklasse der TabelleTOberAuftrag
    internal class ClassOberAuftrag
        {
        /// <summary>
        /// Record that the check, write and load methods read and fill.
        /// </summary>
        private QuadaRix.SQL.Class_Sql_OberAuftrag.s_satz satz;//aktueller Datensatz
        /// <summary>
        /// Detail rows written by myInsert and myAendern after the old rows for the same number are
        /// deleted.
        /// </summary>
        private List<QuadaRix.SQL.Class_Sql_OberAuftragDtl.s_satz> listSatzDtl;
        private ClassMyLib myLib = new ClassMyLib();
        /// <summary>
        /// Connection taken at construction and used by most queries; myLoeschen assigns it again.
        /// </summary>
        private System.Data.OleDb.OleDbConnection fcon;
        private ClassFm myMsg = new ClassFm();

        /// <summary>
        /// The list is a reference type, so rows the caller adds to it later are still seen by
        /// myInsert and myAendern.
        /// </summary>
        public ClassOberAuftrag(ref QuadaRix.SQL.Class_Sql_OberAuftrag.s_satz satz, ref List<QuadaRix.SQL.Class_Sql_OberAuftragDtl.s_satz> listSatzDtl)
            {
            this.satz = satz;
            this.listSatzDtl = listSatzDtl;
            fcon = ClassStaticDB.getConnection();
            }

        /// <summary>
        /// Starts from an empty record; listSatzDtl is not assigned here.
        /// </summary>
        public ClassOberAuftrag()
            {
            myInitSatz();
            fcon = ClassStaticDB.getConnection();
            }

        /// <summary>
        /// Runs when the garbage collector finalizes the instance, so the point at which the shared
        /// connection gets closed cannot be predicted.
        /// </summary>
        ~ClassOberAuftrag()
            {
            ClassStaticDB.closeConnection();
            }

        /// <summary>
        /// Reads a single scalar for the given number without a transaction.
        /// </summary>
        public long doGetKundeNr(string strOberAftNr)
            {
            string strSql = Class_Sql_OberAuftrag.getSqlQry_KdNr(strOberAftNr);

            return myLib.doGetScalarLong(fcon, null, strSql);
            }

        /// <summary>
        /// Takes the running transaction so that the count can run on fcon while that transaction
        /// is open; errors are logged and rethrown.
        /// </summary>
        private bool myExistsOberAuft(System.Data.OleDb.OleDbTransaction tran, string strOberauft)
            {
            try
                {
                string strSql = Class_Sql_OberAuftrag.getQryCount() + " where " + Class_Sql_OberAuftrag.getSqlWhereOberAft(strOberauft);

                if (myLib.doGetCount(fcon, tran, strSql) > 0)
                    {
                    return true;
                    }
                return false;
                }
            catch (Exception ex)
                {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
                }
            }

        //Checken ob schon ein Datensatz mit den gleichen Key angelegt wurde(Dublette)
        public int myChkDuplicateKey()
            {
            try
                {
                // Returns the raw count, not a flag: myInsert treats any value above 0 as "already
                // there", while myAendern and myLoeschen treat 0 as "missing".
                String strSql = Class_Sql_OberAuftrag.getQryCount() + " where " + Class_Sql_OberAuftrag.getSqlWhereOberAft(satz.StrOberAftNr);

                return myLib.doGetCount(fcon, null, strSql);
                }
            catch (Exception ex)
                {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
                }
            }

        /// <summary>
        /// Gives back the record held in satz, for example after myLoadRecord_UniqeKey has filled
        /// it.
        /// </summary>
        public QuadaRix.SQL.Class_Sql_OberAuftrag.s_satz myGetCurrentRecord()
            {
            return this.satz;
            }

        /// <summary>
        /// Collects the AftNr column of every detail row for the given number; on error the failure
        /// is only logged and the list gathered so far (possibly empty) is returned.
        /// </summary>
        public List<string> doGetAuftragsListe(string strOberAft)
            {
            DataTable dTab = null;
            List<string> listAftNr = new List<string>();

            try
                {
                string strSql = Class_Sql_OberAuftragDtl.getSqlQry() +
                       " WHERE " + Class_Sql_OberAuftragDtl.getSqlWhereOberAft(strOberAft);
                // Uses a connection from ClassStaticDB here rather than fcon.
                dTab = myLib.doFillDataTable(ClassStaticDB.getConnection(), strSql);
                foreach (DataRow item in dTab.Rows)
                    {
                    listAftNr.Add(item[Class_Sql_OberAuftragDtl.kCOL_AFTNR].ToString());
                    }
                }
            catch (Exception ex)
                {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            finally
                {
                if (dTab != null)
                    {
                    dTab.Dispose();
                    }
                }
            return listAftNr;
            }

        /// <summary>
        /// Returns true only when all three checks pass in this order. For example, counts 0, 3, 0
        /// give true; counts 0, 0 stop at the second check with false, even though nothing unbilled
        /// was found.
        /// </summary>
        public bool isAlleUnterAftAbgerechnet(string strOberAftNr)
            {
            //Checken, ob die AufträgenNr. NichtAbgerechnet in AufnahmeAllg gibt
            try
                {
                // First count: matches of the "TAft" variant for this number; any hit means
                // something is not yet billed.
                string strSql = Class_Sql_AuftragAllg.getQryCount_AftInOberAft_NichtAbgerechnet("TAft", strOberAftNr);
                long lCount = myLib.doGetCount(fcon, null, strSql);
                if (lCount > 0)
                    {
                    return false;
                    }
                //Checken, ob alle Aufträge oberAft abgerechnet wurden
                strSql = Class_Sql_OberAuftragDtl.getQryCount() + " WHERE " +
                         Class_Sql_OberAuftragDtl.getSqlWhereOberAft(strOberAftNr);
                lCount = myLib.doGetCount(fcon, null, strSql);
                // With no detail rows the combined order counts as not billed, so an empty
                // combined order never returns true.
                if (lCount < 1)//Keine UnterAuftrag-Datensätze gefunden
                    {
                    return false;
                    }
                //Checken, ob die UnterAufträgen NichtAbgerechnet in AftAllg gibt
                strSql = Class_Sql_AuftragAllg.getQryCount_AftInOberAft_NichtAbgerechnet("TUnterAft", strOberAftNr);
                // Third count: the "TUnterAft" variant, evaluated only once detail rows are known
                // to exist.
                lCount = myLib.doGetCount(fcon, null, strSql);
                if (lCount > 0)
                    {
                    return false;
                    }
                return true;//wenn es keine Datensätze NichtAbgerechnet gibt
                }
            catch (Exception ex)
                {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
                }
            }

        //---------------------------------------------------------------
        public void myInitSatz()
            {
            // Replaces the current record with a new empty one.
            satz = new QuadaRix.SQL.Class_Sql_OberAuftrag.s_satz();
            }

        //Insert + Update sind fast identisch
        //Exception: Rollback, Throw

        public string myInsert()
            {
            try
                {
                // An existing number returns a user message and writes nothing; callers read an
                // empty string as success.
                if (myChkDuplicateKey() > 0)
                    {
                    return myMsg.myGetMsg(ClassFm.enumMsg.OberAuftrag_vorhanden);
                    }

                //--------- Tabelle OberAuftrag
                string strSql = Class_Sql_OberAuftrag.getSqlInsert(ref satz);
                // The transaction is opened on the connection from ClassStaticDB, and every
                // following statement must use this same connection and transaction.
                System.Data.OleDb.OleDbConnection fDbCon = ClassStaticDB.getConnection();
                System.Data.OleDb.OleDbTransaction fTran = fDbCon.BeginTransaction();
                // Passed by ref to each doDbUpdate call; whatever it holds after a failing call is
                // the exception thrown.
                System.Exception exRC = new Exception();
                // An insert counts as successful only when doDbUpdate returns eOk_3_rows_changed;
                // any other code rolls back the header as well.
                if (myLib.doDbUpdate(fDbCon, fTran, Class_Sql_OberAuftrag.getSqlQry(), strSql,
                                                    ClassMyLib.mySQLfunction.eInsert, ref exRC) != ClassMyLib.myRC.eOk_3_rows_changed)
                    {
                    fTran.Rollback();
                    throw exRC;
                    }
                //--------- Tabelle OberAuftragDtl
                //zuerst alle evtl. vorhandenen löschen
                strSql = Class_Sql_OberAuftragDtl.getSqlDelete(satz.StrOberAftNr);
                // The delete of old detail rows must report eOk_1_rows_deleted before new rows are
                // inserted, so the stored details end up matching listSatzDtl exactly.
                if (myLib.doDbUpdate(fDbCon, fTran, Class_Sql_OberAuftragDtl.getSqlQry(), strSql,
                                                    ClassMyLib.mySQLfunction.eDelete_all_rows, ref exRC) != ClassMyLib.myRC.eOk_1_rows_deleted)
                    {
                    fTran.Rollback();
                    throw exRC;
                    }
                foreach (QuadaRix.SQL.Class_Sql_OberAuftragDtl.s_satz item in listSatzDtl)
                    {
                    // A foreach iteration variable cannot be passed by ref, so each row is copied
                    // into a local before getSqlInsert.
                    QuadaRix.SQL.Class_Sql_OberAuftragDtl.s_satz satz_dtl = item;
                    strSql = Class_Sql_OberAuftragDtl.getSqlInsert(ref satz_dtl);
                    if (myLib.doDbUpdate(fDbCon, fTran, Class_Sql_OberAuftragDtl.getSqlQry(), strSql,
                                                        ClassMyLib.mySQLfunction.eInsert, ref exRC) != ClassMyLib.myRC.eOk_3_rows_changed)
                        {
                        fTran.Rollback();
                        throw exRC;
                        }
                    }

                // Commit only after the header and all detail rows succeeded; the connection is
                // closed afterwards.
                fTran.Commit();
                ClassStaticDB.closeConnection();
                }
            catch (Exception)
                {
                throw;
                }

            return string.Empty;
            }

        /// <summary>
        /// Ensures a combined order exists for strOberAftNr and links the sub order to it. If the
        /// header is missing, it is created from the sub order's customer number plus a detail row
        /// for the main order number. The sub order's own number is then added as a further detail
        /// row. Returns a myRC code instead of throwing.
        /// </summary>
        public myRC myGenerierenOberAuft_Von_UnterAuft(string strOberAftNr, ref QuadaRix.SQL.Class_Sql_AuftragAllg.s_satz satzUnterAuft)
            {
            // Starts as a failure code, so an exception before any insert still ends in rollback.
            myRC rc = myRC.eCopyFail;
            // Transaction on fcon that every insert below and myExistsOberAuft share.
            System.Data.OleDb.OleDbTransaction fTran = fcon.BeginTransaction();
            System.Exception exRC = new Exception();
            try
                {
                string strSql = string.Empty;
                //---------Wenn OberAuft nicht existiert, dann OberAuft anlegen
                if (!myExistsOberAuft(fTran, strOberAftNr))
                    {
                    // The header takes the number from the parameter and the customer from the sub
                    // order; its description names the main order.
                    satz.StrOberAftNr = strOberAftNr;
                    satz.LAftKndNr = satzUnterAuft.lAftKndNr;
                    satz.StrAftBz = "Oberauftrag zum Auftrag Nr. " + satzUnterAuft.StrHauptAftNr;
                    //----hier die Datensätze ohne Rueckgabe einfuegen
                    strSql = Class_Sql_OberAuftrag.getSqlInsert(ref satz);
                    rc = myLib.doDbUpdate(fcon, fTran, Class_Sql_OberAuftrag.getSqlQry(), strSql, mySQLfunction.eInsert, ref exRC);
                    if (rc != ClassMyLib.myRC.eOk_3_rows_changed)
                        {
                        ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, exRC.Message);
                        return rc;
                        }
                    rc = myAnlegenOberAuftDtl(ref fTran, strOberAftNr, satzUnterAuft.StrHauptAftNr);
                    if (rc != myRC.eOk_3_rows_changed)
                        {
                        return rc;
                        }
                    }
                // Runs in both cases: when the header already existed, this is the only insert, so
                // the method adds one detail row.
                rc = myAnlegenOberAuftDtl(ref fTran, strOberAftNr, satzUnterAuft.keyAft.strAftNr);
                if (rc != myRC.eOk_3_rows_changed)
                    {
                    return rc;
                    }
                }
            catch (Exception ex)
                {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                rc = myRC.eCopyFail;
                }
            finally
                {
                // Reached on every path, including the early returns: commit only when the last
                // step reported eOk_3_rows_changed, otherwise roll back and report eCopyFail.
                if (rc == ClassMyLib.myRC.eOk_3_rows_changed)
                    {
                    fTran.Commit();
                    }
                else
                    {
                    rc = myRC.eCopyFail;
                    fTran.Rollback();
                    }
                }

            return rc;
            }

        /// <summary>
        /// Inserts one detail row in the caller's transaction and logs the exception text when the
        /// return code is not eOk_3_rows_changed.
        /// </summary>
        private myRC myAnlegenOberAuftDtl(ref System.Data.OleDb.OleDbTransaction tran, string strOberAuftNr, string strAuftNr)
            {
            System.Exception exRC = new Exception();
            // The local satz hides the field of the same name; only the detail row is built here.
            QuadaRix.SQL.Class_Sql_OberAuftragDtl.s_satz satz = new QuadaRix.SQL.Class_Sql_OberAuftragDtl.s_satz();
            satz.strOberAftNr = strOberAuftNr;
            satz.strAftNr = strAuftNr;
            string strSql = Class_Sql_OberAuftragDtl.getSqlInsert(ref satz);
            myRC rc = myLib.doDbUpdate(fcon, tran, Class_Sql_OberAuftragDtl.getSqlQry(), strSql, mySQLfunction.eInsert, ref exRC);
            if (rc != ClassMyLib.myRC.eOk_3_rows_changed)
                {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, exRC.Message);
                }

            return rc;
            }

        public string myAendern()
            {
            try
                {
                // Changing needs an existing record; a count of 0 returns the user message without
                // touching the database.
                if (myChkDuplicateKey() == 0)
                    {
                    return myMsg.myGetMsg(ClassFm.enumMsg.OberAuftrag_nicht_vorhanden);
                    }// Fehlerbehandlung

                //--------- Update Tabelle TOberAuftrag
                string strSql = Class_Sql_OberAuftrag.getSqlUpdate(ref satz);
                System.Data.OleDb.OleDbConnection fDbCon = ClassStaticDB.getConnection();
                System.Data.OleDb.OleDbTransaction fTran = fDbCon.BeginTransaction();
                System.Exception exRC = new Exception();
                // The header update is checked against eOk, not eOk_3_rows_changed as in the
                // inserts.
                if (myLib.doDbUpdate(fDbCon, fTran, Class_Sql_OberAuftrag.getSqlQry(), strSql,
                                                    ClassMyLib.mySQLfunction.eUpdate, ref exRC) != ClassMyLib.myRC.eOk)
                    {
                    fTran.Rollback();
                    throw exRC;
                    }

                // Details are replaced the same way as in myInsert: delete all for the number,
                // then insert each row of listSatzDtl.
                strSql = Class_Sql_OberAuftragDtl.getSqlDelete(satz.StrOberAftNr);
                if (myLib.doDbUpdate(fDbCon, fTran, Class_Sql_OberAuftragDtl.getSqlQry(), strSql,
                                                        ClassMyLib.mySQLfunction.eDelete_all_rows, ref exRC) != ClassMyLib.myRC.eOk_1_rows_deleted)
                    {
                    fTran.Rollback();
                    throw exRC;
                    }
                foreach (QuadaRix.SQL.Class_Sql_OberAuftragDtl.s_satz item in listSatzDtl)
                    {
                    QuadaRix.SQL.Class_Sql_OberAuftragDtl.s_satz satz_dtl = item;
                    strSql = Class_Sql_OberAuftragDtl.getSqlInsert(ref satz_dtl);
                    if (myLib.doDbUpdate(fDbCon, fTran, Class_Sql_OberAuftragDtl.getSqlQry(), strSql,
                                                        ClassMyLib.mySQLfunction.eInsert, ref exRC) != ClassMyLib.myRC.eOk_3_rows_changed)
                        {
                        fTran.Rollback();
                        throw exRC;
                        }
                    }

                // Commit only after the header and all detail rows succeeded, then close the
                // connection.
                fTran.Commit();
                ClassStaticDB.closeConnection();
                }
            catch (Exception)
                {
                throw;
                }

            return string.Empty;
            }

        public string myLoeschen()
            {
            try
                {
                // Deleting needs an existing record; a count of 0 returns the user message.
                if (myChkDuplicateKey() == 0)
                    {
                    return myMsg.myGetMsg(ClassFm.enumMsg.OberAuftrag_nicht_vorhanden);
                    }// Fehlerbehandlung

                // Replaces fcon with a connection from ClassStaticDB before opening the
                // transaction on it.
                fcon = ClassStaticDB.getConnection();
                System.Data.OleDb.OleDbTransaction fTran = fcon.BeginTransaction();
                System.Exception exRC = new Exception();

                // Detail rows are removed before the header, both inside the one transaction.
                string strSql = Class_Sql_OberAuftragDtl.getSqlDelete(satz.StrOberAftNr);
                if (myLib.doDbUpdate(fcon, fTran, Class_Sql_OberAuftragDtl.getSqlQry(), strSql,
                                                    ClassMyLib.mySQLfunction.eDelete_all_rows, ref exRC) != ClassMyLib.myRC.eOk_1_rows_deleted)
                    {
                    fTran.Rollback();
                    throw exRC;
                    }

                strSql = Class_Sql_OberAuftrag.getSqlDelete() + " WHERE " + Class_Sql_OberAuftrag.getSqlWhereOberAft(satz.StrOberAftNr);
                // The header delete must also report eOk_1_rows_deleted, or the detail delete is
                // rolled back too.
                if (myLib.doDbUpdate(fcon, fTran, Class_Sql_OberAuftrag.getSqlQry(), strSql,
                                                    ClassMyLib.mySQLfunction.eDelete, ref exRC) != ClassMyLib.myRC.eOk_1_rows_deleted)
                    {
                    fTran.Rollback();
                    throw exRC;
                    }

                // The connection stays open here, unlike in myInsert and myAendern.
                fTran.Commit();
                }
            catch (Exception)
                {
                throw;
                }

            return string.Empty;
            }

        /// <summary>
        /// Fills satz from the row with this number and returns whether it was found. More than one
        /// row throws; no row resets satz and returns false.
        /// </summary>
        public bool myLoadRecord_UniqeKey(string strOberAftNr)
            {
            string strSql = Class_Sql_OberAuftrag.getSqlQry() + " where " + Class_Sql_OberAuftrag.getSqlWhereOberAft(strOberAftNr);
            DataTable dTab = null;
            bool bFound = false;
            try
                {
                // The table is filled first, then the connection is closed at once; the fields
                // below read only the DataTable.
                dTab = myLib.doFillDataTable(ClassStaticDB.getConnection(), strSql);
                ClassStaticDB.closeConnection();
                if (dTab.Rows.Count > 1)
                    {
                    // Caught by the outer catch, logged and rethrown to the caller.
                    throw new System.Exception("Duplicate Key:" + strOberAftNr.ToString());
                    }
                else if (dTab.Rows.Count == 1)
                    {
                    try
                        {
                        #region lese die Daten in die Felder

                        satz.StrOberAftNr = strOberAftNr;
                        try
                            {
                            // Columns are read by position: 1 description, 2 customer number, 3
                            // change date. A value that cannot be converted falls back to 0 or the
                            // empty date.
                            satz.LAftKndNr = Convert.ToInt64(dTab.Rows[0][2]);
                            }
                        catch (Exception)
                            {
                            satz.LAftKndNr = 0;
                            }
                        satz.StrAftBz = dTab.Rows[0][1].ToString();
                        try
                            {
                            satz.dtAenderungAm = Convert.ToDateTime(dTab.Rows[0][3]);
                            }
                        catch (Exception)
                            {
                            satz.dtAenderungAm = ClassTool.doGetEmptyDate();
                            }
                        bFound = true;
                        #endregion
                        }
                    catch (System.Exception ex)
                        {
                        // A failure while copying fields shows a notice and leaves bFound false,
                        // so the caller gets false instead of an exception.
                        ClassStaticMsg.doMessage("Datensatz konnte nicht angezeigt werden: " + strOberAftNr, "Hinweis");
                        ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                        }
                    }
                else
                    {
                    // No match: the record is reset to empty so no data from an earlier load is
                    // left in satz.
                    satz = new QuadaRix.SQL.Class_Sql_OberAuftrag.s_satz();
                    }
                }
            catch (Exception ex)
                {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
                }
            finally
                {
                dTab.Dispose();
                }

            return bFound;
            }
        }
}
