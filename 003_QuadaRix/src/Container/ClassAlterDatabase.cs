/*
 * Migrates the order tables to schema version 1 and/or version 2 inside one transaction that the
 * two update steps share. doChkAndUpdateDbVersion_1_und_2 first reads the TAft column layout
 * through myChkDbVersion. After the user confirms and a backup is made, it runs
 * myUpdateToDbVersion1 and/or myUpdateToDbVersion2 on the fcon/tran pair held in fields. Both
 * update methods either return true or throw, so a false flag only means that step was skipped.
 * The changes are committed once at the end, rolled back on any exception, and all connections are
 * closed afterwards.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using QuadaRix.db;
using QuadaRix.Datensicherung;
using gh_lib;
using QuadaRix.SQL;

namespace QuadaRix.Container
{
    internal class ClassAlterDatabase
    {
        ClassMyLib myLib = new ClassMyLib();
        ClassFm myMsg = new ClassFm();
        /// <summary>
        /// Connection shared by both update steps. It stays null until the first branch that needs
        /// it opens it, and the null check before the version-2 step relies on that.
        /// </summary>
        private OleDbConnection fcon;
        /// <summary>
        /// Single transaction spanning both steps, so the version-1 and version-2 changes are
        /// committed or rolled back together.
        /// </summary>
        private OleDbTransaction tran;

        /// <summary>
        /// Returns false when the user cancels or when neither step ran. Returns true after a
        /// commit. Rethrows after a rollback on error.
        /// </summary>
        public bool doChkAndUpdateDbVersion_1_und_2()
        {
            try
            {
                ClassStaticDB.closeAllConnections();

                // Prüfung, ob Alter Tabellenkatalog (DB Version 1) oder neue Strategie
                bool bUnterAuftrag = false;

                // True means AftNr is not stored as an integer, which indicates that version 1 was
                // already applied. bUnterAuftrag becomes true when TAft already has a HauptAftNr
                // column.
                bool bUpdateDbVersion = myChkDbVersion(out bUnterAuftrag);

                bool bVorab = false;
                bool bDbVersion1 = false;
                bool bDbVersion2 = false;

                // AftNr is still an integer column, so version 1 has to run. The version-2 block
                // below then reuses this backup and this transaction.
                if (!bUpdateDbVersion)
                {
                    if (System.Windows.MessageBox.Show(myMsg.myGetMsg(ClassFm.enumMsg.AlterTabelleAuftrag), "Hinweis", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Information)
                        == System.Windows.MessageBoxResult.Cancel)
                    {
                        // Cancel ends the application and does not continue with the unmigrated
                        // database.
                        ClassStaticMsg.doAppShutDown();
                        return false;
                    }
                    // The backup is made before the transaction starts and before any ALTER
                    // statement runs.
                    mydatenSicherung();
                    bVorab = true;
                    // schliesse vorhandene Verbindungen
                    ClassStaticDB.closeAllConnections();
                    // baue Connection und Transaktion auf
                    fcon = ClassStaticDB.getConnection();
                    tran = fcon.BeginTransaction();
                    bDbVersion1 = myUpdateToDbVersion1();
                    // Marks version 1 as applied so that the version-2 block below also runs when
                    // HauptAftNr is missing.
                    bUpdateDbVersion = true;
                }
                // Version 2 runs only when the HauptAftNr column is absent. Example: integer AftNr
                // and no HauptAftNr runs both steps with one prompt and one backup. Text AftNr and
                // no HauptAftNr runs only version 2, with the second prompt.
                if ((!bUnterAuftrag) && (bUpdateDbVersion))
                {
                    // bVorab prevents a second prompt and a second backup when the version-1 block
                    // has already done both.
                    if (!bVorab)
                    {
                        if (System.Windows.MessageBox.Show(myMsg.myGetMsg(ClassFm.enumMsg.AlterTabelleAuftrag_2), "Hinweis", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Information)
                            == System.Windows.MessageBoxResult.Cancel)
                        {
                            ClassStaticMsg.doAppShutDown();
                            return false;
                        }
                        mydatenSicherung();
                        bVorab = true;
                    }
                    // Opened here only when version 1 was skipped; otherwise the existing
                    // transaction is reused.
                    if (fcon == null)
                    {
                        // schliesse vorhandene Verbindungen
                        ClassStaticDB.closeAllConnections();
                        // baue Connection und Transaktion auf
                        fcon = ClassStaticDB.getConnection();
                        tran = fcon.BeginTransaction();
                    }

                    bDbVersion2 = myUpdateToDbVersion2();
                }

                // Both update methods return true or throw, so this is false only when neither
                // step ran, for example text AftNr with HauptAftNr present. In that case nothing
                // is committed and false is returned.
                if ((bDbVersion1) || bDbVersion2)
                {
                    tran.Commit();
                }
                else
                {
                    // tran is still null when no step ran, which is why it is checked before the
                    // rollback.
                    if (tran != null)
                    {
                        tran.Rollback();
                    }
                    return false;
                }
                if (bDbVersion1)
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.TabelleAuftragAltered), "Hinweis");
                }
                if (bDbVersion2)
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.TabelleUnterAuftragAltered), "Hinweis");
                    try
                    {
                        // Only the version-2 path records "DB_V2". A failure to store it is only
                        // logged and does not undo the schema change that was already committed.
                        ClassBerechtigung clsB = new ClassBerechtigung();
                        clsB.setDB_Version("DB_V2");
                    }
                    catch (Exception ex)
                    {
                        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Undoes the ALTER statements of every step that ran in this transaction before
                // the exception is rethrown to the caller.
                if (tran != null)
                {
                    tran.Rollback();
                }

                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
            finally
            {
                // Runs on every exit, including the early returns after Cancel.
                ClassStaticDB.closeAllConnections();
            }

            return true;
        }

        private void mydatenSicherung()
        {
            ClassDatensicherung dbSave = new ClassDatensicherung(ClassStaticDB.doGetDbDatei());
            // Shows the text returned by doSaveAndCompactDatabase, with the Datensicherung_OK
            // message passed as the second argument. The backup works on the file path returned by
            // ClassStaticDB.doGetDbDatei.
            ClassStaticMsg.doMessage(dbSave.doSaveAndCompactDatabase(), myMsg.myGetMsg(ClassFm.enumMsg.Datensicherung_OK));
        }

        /// <summary>
        /// Version 1 = Auftrag soll keinen redundanten Speicher des zuletzt An/Abgekommenen mehr enthalten
        /// Berechnung des letzten StdZettel
        /// </summary>
        private bool myUpdateToDbVersion1()
        {
            try
            {
                // TAft: Alter Auftragsnummer von int in String
                string strSql = Class_Sql_Auftrag.getSqlAlterAuftNr();
                // Every statement in this method goes through the shared connection and
                // transaction, so a later failure also undoes the earlier ALTERs.
                myLib.doGetScalarString(fcon, tran, strSql);

                // TAft: add column AbgDatumBericht
                strSql = Class_Sql_Auftrag.getSqlAlterAddColumns();
                // The new columns must exist before the initialising update below writes into
                // them.
                myLib.doGetScalarString(fcon, tran, strSql);

                // default AbgBerichtDatum
                strSql = Class_Sql_Auftrag.getSql_Init_DatumAbgBericht();
                // Placeholder passed by ref to doDbUpdate. Whatever it holds after a non-OK result
                // is thrown, so the caller's catch rolls the transaction back.
                Exception ex = new Exception();
                if (myLib.doDbUpdate(fcon, tran, Class_Sql_AuftragAllg.getSqlQry(Class_Sql_AuftragAllg.e_QryTable.select_Aft), strSql, ClassMyLib.mySQLfunction.update, ref ex)
                    != ClassMyLib.myRC.OK)
                {
                    throw ex;
                }

                // TStdAuftrag: alter Auftragsnummer, Änderungsdatum hinzufügen
                strSql = Class_Sql_StdAuftrag.getSqlAlterAuftNr();
                myLib.doGetScalarString(fcon, tran, strSql);
                strSql = Class_Sql_StdAuftrag.getSqlAlterAddAenderungsDatum();
                myLib.doGetScalarString(fcon, tran, strSql);

                // TStdZettel: alter Auftragsnummer, Änderungsdatum hinzufügen
                strSql = Class_Sql_StdZettel.getSqlAlterAuftNr();
                myLib.doGetScalarString(fcon, tran, strSql);
                strSql = Class_Sql_StdZettel.getSqlAlterAddAenderungsDatum();
                myLib.doGetScalarString(fcon, tran, strSql);

                // This method never returns false; it either reaches this point or throws.
                return true;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                // Rethrown so that doChkAndUpdateDbVersion_1_und_2 rolls back and logs again.
                throw;
            }
        }

        /// <summary>
        /// Prüfe, ob DB von Version 1 = Alt
        /// Prüft auch, ob AuftrageProg schon vorhanden (DB Version2)
        /// </summary>
        private bool myChkDbVersion(out bool bUnterAuftrag)
        {
            try
            {
                bool bVorhanden = false;
                bool bTextType = false;
                bUnterAuftrag = false;

                // Reads one row of TAft only to get the column schema from the reader.
                OleDbCommand cmd = new OleDbCommand("select top 1 * from TAft", ClassStaticDB.getConnection());
                OleDbDataReader dr = cmd.ExecuteReader();

                DataTable schemaTable = dr.GetSchemaTable();
                foreach (DataRow myField in schemaTable.Rows)
                {
                    // myField[0] holds the column name of each schema row.
                    if (myField[0].ToString().Equals("AftNr"))
                    {
                        // type feststellen
                        int iTest = 0;
                        string strTyp = iTest.GetType().ToString();
                        // The AftNr type is taken from column 5 of the schema row and compared as
                        // text with the Int32 type name, "System.Int32". Any other type counts as
                        // text and means version 1 is in place.
                        if (myField[5].ToString().Equals(strTyp))
                        {
                            bTextType = false;
                        }
                        else
                        {
                            bTextType = true;
                        }
                        bVorhanden = true;
                    }
                    if (myField[0].ToString().Equals("HauptAftNr"))
                    {
                        // A HauptAftNr column shows that the version-2 columns are already there.
                        bUnterAuftrag = true;
                    }
                }
                if (!bVorhanden)
                {
                    // Without an AftNr column no version can be determined, so the check throws
                    // and the caller's catch takes over.
                    throw new Exception("Feld nicht gefunden: TAft/AftNr");
                }
                dr.Close();
                cmd.Dispose();
                schemaTable.Dispose();

                // Closes the connection opened above before the caller opens its own connection
                // and transaction.
                ClassStaticDB.closeConnection();

                // bei Text Wert: Änderung notwendig
                return bTextType;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Version 2 = Unterauftrag
        /// </summary>
        private bool myUpdateToDbVersion2()
        {
            try
            {
                // TAft: add Col: HauptAuftrag, UnterAuftNr
                string strSql = Class_Sql_Auftrag.getSqlAlterAddColUnterAuft();
                // The main-order columns are added to TAft and initialised before the new tables
                // are created.
                myLib.doGetScalarString(fcon, tran, strSql);

                // init HauptAuftrag und UntrAuftragsnr
                strSql = Class_Sql_Auftrag.getSql_Init_HauptAuft();
                myLib.doGetScalarString(fcon, tran, strSql);

                //TUnterAft //create table_hin_Schema
                strSql = Class_Sql_UnterAuftrag.getSqlCreateTableUnterAft();
                // Each new table is created first, then its primary key, indexes and foreign keys
                // are added, since those ALTER statements need the table to exist.
                myLib.doGetScalarString(fcon, tran, strSql);

                // alter table
                strSql = Class_Sql_UnterAuftrag.getSqlAlterAddPrimaryKeyUnterAft();
                myLib.doGetScalarString(fcon, tran, strSql);

                strSql = Class_Sql_UnterAuftrag.getSqlAlterAddIndexUnterAft();
                myLib.doGetScalarString(fcon, tran, strSql);

                strSql = Class_Sql_UnterAuftrag.getSqlAlterAddForeignKeyUnterAft();
                myLib.doGetScalarString(fcon, tran, strSql);


                // TOberAft //create table_hin_Schema
                strSql = Class_Sql_OberAuftrag.getSqlCreateTableOberAft();
                myLib.doGetScalarString(fcon, tran, strSql);

                // alter table
                strSql = Class_Sql_OberAuftrag.getSqlAlterAddPrimaryKeyOberAft();
                myLib.doGetScalarString(fcon, tran, strSql);

                strSql = Class_Sql_OberAuftrag.getSqlAlterAddForeignKeyKdNr();
                myLib.doGetScalarString(fcon, tran, strSql);


                //TOberArbDtl //create table_hin_Schema
                strSql = Class_Sql_OberAuftragDtl.getSqlCreateTableOberAftDtl();
                // All three new tables are created in the same transaction as the TAft changes, so
                // a failure here also undoes those changes.
                myLib.doGetScalarString(fcon, tran, strSql);

                // alter table
                strSql = Class_Sql_OberAuftragDtl.getSqlAlterAddIndexOberAft();
                myLib.doGetScalarString(fcon, tran, strSql);
                strSql = Class_Sql_OberAuftragDtl.getSqlAlterAddIndexAft();
                myLib.doGetScalarString(fcon, tran, strSql);
                strSql = Class_Sql_OberAuftragDtl.getSqlAlterAddForeignKeyAftDtl();
                myLib.doGetScalarString(fcon, tran, strSql);

                return true;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }
    }
}
