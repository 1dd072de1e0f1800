/*
 * Copies the order records of the OBJ.MDB source, read together with the address table, into table
 * TAft of the target Access file. doUpdate looks up both source tables and their file paths in the
 * two settings lists and fills a DataTable from the OBJ.MDB connection. It then runs the delete
 * and query step inside a transaction on the target. Only after a commit does it close that
 * connection and hand the rows to ClassBulkImport, which inserts them one row at a time. Row
 * counts go to listLog and failures to errLog, both inherited from ClassListLog.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using gh_lib;
using melnotia.SQL;
using System.Data.OleDb;
using melnotia.Container;


namespace melnotia.Container
{
    /// <summary>
    /// ClassAuftrag liest die Aufträge aus der Objektdatenbank (mit den Adressen)
    /// und schreibt sie in die Auftragstabelle der Quadarix-Datenbank.
    /// </summary>
    class ClassAuftrag : ClassListLog
    {

        /*---------------------------------------------------------------------------------------
         * Konstruktor
         * Erstellt :   03.04.09
         *-------------------------------------------------------------------------------------*/
        public ClassAuftrag()
        {

        }


        /*---------------------------------------------------------------------
         * Funktion:    doUpdate
         *
         * Beschreibung:
         * Liest die Aufträge aus der OBJ.MDB zusammen mit der Adressen-Tabelle in eine DataTable.
         * Die vorhandenen Datensätze der Tabelle TAft in der Quadarix-Datenbank werden vorher
         * gelöscht, danach werden die Datensätze per BulkCopy in TAft geschrieben.
         *
         * übergabeparameter: strDbDateiQuadarix -> Quadarix-Datenbankdatei mit Pfad
         *                    list_db_dateien -> Liste der Dateien
         *                    list_tabelle_in_db -> Liste der Tabellen in den Datenbanken
         *
         * Erstellt am: 03.04.09
         *---------------------------------------------------------------------*/
        public void doUpdate (String strDbDateiQuadarix, ref List<ClassEinstellungen.s_db_datei> list_db_dateien, ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
        {
            OleDbConnection conn = null;
            OleDbTransaction ma_transaction = null;
            // Declared before the try so the finally block can dispose it whether the load
            // succeeds or fails.
            DataTable dtTAft = null;
            // Created before the try so the catch block can still collect the importer's own error
            // lines.
            ClassBulkImport classBulkImport = new ClassBulkImport();

            try
            {

                #region Löschen und neue Datensätze einlesen

                ClassMyLib clsLib = new ClassMyLib();

                //------------------------------------
                // Öffne Quadarix-DB
                //------------------------------------
                conn = ClassCreateConnections.doCreateConnDbAccess(strDbDateiQuadarix, ClassCreateConnections.myEnumProvider.ole_db_4);
                // The transaction covers only the doDbUpdate step; it is committed or rolled back
                // below depending on that call's return code.
                ma_transaction = conn.BeginTransaction();


                //----------------------------------
                // Quelle der Aufträge ist OBJ.MDB
                //---------------------------------
                ClassEinstellungen.s_tabelle_in_db tabelleInDb = list_tabelle_in_db.Find(item => item.strDbName == "OBJ.MDB");
                // The database name of the OBJ.MDB entry selects the file entry, whose full path
                // is used to open the source connection.
                ClassEinstellungen.s_db_datei db_datei = list_db_dateien.Find(item => item.strDbName == tabelleInDb.strDbName);
                String strOBJTab = tabelleInDb.strNameTabelle;
                String strOBJPath = db_datei.strPathAndDbName;

                //------------------------------------
                // Adressen-DB
                //-----------------------------------
                tabelleInDb = list_tabelle_in_db.Find(item => item.strNameTabelle == "Adressen");
                // The address table is found by table name, whatever database holds it; its path
                // is passed to the query builder together with both table names.
                db_datei = list_db_dateien.Find(item => item.strDbName == tabelleInDb.strDbName);
                String strAdrTab = tabelleInDb.strNameTabelle;
                String strAdrPath = db_datei.strPathAndDbName;


                //------------------------------------
                // Öffne Quell-DB
                //------------------------------------
                OleDbConnection conn_Mahn = ClassCreateConnections.doCreateConnDbAccess(strOBJPath, ClassCreateConnections.myEnumProvider.ole_db_4);


                String strMaFrom = Class_Sql_Auftrag.getSqlAuftrage(strOBJTab, strAdrTab, strAdrPath);
                // The order query runs on the OBJ.MDB connection, so all rows are read before
                // anything in the target is changed.
                dtTAft = clsLib.doFillDataTable(conn_Mahn, strMaFrom);



                //-------------------------
                // Abfrage SQL-Clean
                //-------------------------
                String strMaClean = Class_Sql_Auftrag.getSqlDelete();

                // The delete statement and the target query go through doDbUpdate in
                // BULK_LOAD_FROM mode on the open transaction.
                ClassMyLib.myRC rc = clsLib.doDbUpdate(conn, ma_transaction, Class_Sql_Auftrag.getSqlQry(), strMaClean, ClassMyLib.mySQLfunction.BULK_LOAD_FROM);

                if (rc == ClassMyLib.myRC.OK)
                {
                    ma_transaction.Commit();
                }
                // Any code other than OK rolls back and throws, so the bulk export below never
                // runs after a failed step, and the catch block logs the message.
                if (rc != ClassMyLib.myRC.OK)
                {
                    ma_transaction.Rollback();
                    String strErrMa = "TAft konnte nicht geladen werden.";
                    throw new Exception(strErrMa);
                }

                ma_transaction = null;
                // The OLE DB connection is closed before the export, which opens the same file
                // separately through DAO.
                ClassCreateConnections.doCloseConnection(ref conn);
                classBulkImport.doBulkExportToAccess(dtTAft, strDbDateiQuadarix, "TAft");

                // Rows.Count is read here, before the finally block disposes the table.
                listLog.Add("Aufträge: " + dtTAft.Rows.Count.ToString());

                #endregion
            }
            catch (Exception e)
            {
                errLog.Add(this.ToString());
                errLog.Add(e.Message);
                if (e.InnerException != null)
                {
                    errLog.Add(e.InnerException.Message);
                }
                // The importer's error lines are moved into this log; doGetErrLog also clears them
                // from the importer.
                errLog.AddRange(classBulkImport.doGetErrLog());
                throw;
            }
            finally
            {
                if (dtTAft != null)
                {
                    dtTAft.Dispose();
                }
            }
        }
    }
}
