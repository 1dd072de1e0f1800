/*
 * Exports local office data to the customer's MySQL web database, then writes the web license
 * rows. DoExportToWeb checks the web permission and reads the customer number and connection data
 * from ClassBerechtigung. It builds the row filters through MySetSelectionForMySql and tests the
 * MySQL connection. It then refills the web tables from the local database file, which is either
 * the temporary test copy or the regular file. After that it hands the customer's connection data
 * to ClassExportWebLizenz. MyGetMySqlLoginData assembles the same connection data on its own, for
 * callers that only need the login.
 */
using gh_lib;
using drarorel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Container
{
    public class ClassExportToMySql
    {

        public bool DoExportToWeb()
        {
            bool bResult = false;

            List<string> lstLog = new List<string>();

            try
            {
                ClassBerechtigung myBerechtigung = new ClassBerechtigung();

                // A disabled web module and a non-numeric customer number both end the export with
                // a message and false, before any connection is opened.
                if (!myBerechtigung.istWebQuadarixAktiv())
                {
                    ClassFm myFm = new ClassFm();
                    ClassStaticMsg.doMessage(myFm.myGetMsg(ClassFm.enumMsg.WebQuadaRixInaktiv), "Hinweis");
                    return false;
                }


                long lKndNr;
                if (!long.TryParse(myBerechtigung.getKeyData(810001), out lKndNr))
                {
                    lKndNr = 0;
                    ClassFm myFm = new ClassFm();
                    ClassStaticMsg.doMessage(myFm.myGetMsg(ClassFm.enumMsg.KdNr_keineZahl), "Web-QuadaRix");
                    return false;
                }

                short iAnzWebBenutzer;
                // An unparseable web user count falls back to 0. The license step then shows its
                // limit message at the first flagged employee, because 1 > 0, and inserts no
                // license rows.
                if (!short.TryParse(myBerechtigung.getKeyData(810005), out iAnzWebBenutzer))
                {
                    iAnzWebBenutzer = 0;
                }

                myBerechtigung.setKarenzZeitErledigteAuft();

                ClassDtoWeb dtoData = new ClassDtoWeb();

                dtoData.StrDatenbankServerName = myBerechtigung.getKeyData(810002);
                dtoData.StrDatenBankName = myBerechtigung.getKeyData(810003);
                dtoData.StrDatenbankNutzer = myBerechtigung.getKeyData(810004);
                dtoData.StrDatenbankPasswort = myBerechtigung.getKeyData(810007);

                

                dtoData.StrAufrufendesProgramm = "AUFRUFER_QUADARIX";
                dtoData.LKndNr = lKndNr;


                ClassDtoWebImportExport dtoWebImportExport = new ClassDtoWebImportExport();
                // The text returned here is parsed as a month count in MySetSelectionForMySql,
                // which sets the start date of the order filter.
                string strMonateKarenz = myBerechtigung.setKarenzZeitErledigteAuft();
                MySetSelectionForMySql(ref dtoWebImportExport, strMonateKarenz);
                dtoWebImportExport.LKndNr = lKndNr;
                dtoData.DtoWebImportExport = dtoWebImportExport;


                ClassWebImportExport webExport = new ClassWebImportExport(dtoData);
                // The connection is tested before any table is emptied, so an unreachable server
                // leaves the web data untouched.
                if (!webExport.DoTest_mySqlConnection())
                {
                    ClassFm myFm = new ClassFm();
                    ClassStaticMsg.doMessage(myFm.myGetMsg(ClassFm.enumMsg.Datenbank_open_fehler) + dtoData.StrDatenBankName, "Web-QuadaRix");
                    return false;
                }

                string strFileQuadarix = string.Empty;

                // The test-database flag decides which local file is exported; the temporary
                // copy's path is set by ClassTestDbManager.doCreateTempDb.
                if (ClassStaticStatusTestDb.BTestDatenbank_aktiv)
                {
                    strFileQuadarix = ClassStaticStatusTestDb.StrTestTempDb;
                }
                else
                {
                    strFileQuadarix = ClassStaticDB.doGetDbDatei();
                }

                // lstLog collects messages from the fill, and they are written to the log only
                // when the fill fails.
                bResult = webExport.DoEmptyAndFillMySqlTables(strFileQuadarix, lKndNr, ref lstLog);
                if (!bResult)
                {
                    foreach (string str in lstLog)
                    {
                        ClassLogger.Log(MethodBase.GetCurrentMethod().Name + " webExport", str);
                    }
                    ClassStaticMsg.doMessage("Fehler beim Importieren", "Fehlgeschlagen !!!!");

                    return bResult;
                }

                // The local connections are closed here; the license step then gets its connection
                // again through ClassStaticDB.getConnection.
                ClassStaticDB.closeAllConnections();

                DtoMySql dtoBerechtigungKunde = new DtoMySql();

                // The constructor connects to the separate license database and throws if it
                // cannot. The catch below rethrows, so that exception reaches the caller of
                // DoExportToWeb.
                ClassExportWebLizenz myLicHandler = new ClassExportWebLizenz(lKndNr);

                dtoBerechtigungKunde.StrDatenbankServerName = myBerechtigung.getKeyData(810002);
                dtoBerechtigungKunde.StrDatenbankName = myBerechtigung.getKeyData(810003);
                dtoBerechtigungKunde.StrDatenbankNutzer = myBerechtigung.getKeyData(810004);
                dtoBerechtigungKunde.StrDatenbankPasswort = myBerechtigung.getKeyData(810007);
                dtoBerechtigungKunde.LKdNr = lKndNr;
                dtoBerechtigungKunde.LAnzWebBenutzer = iAnzWebBenutzer;
                dtoBerechtigungKunde.BKeineWebBenutzung = false;

                // The out parameter replaces lstLog with the license step's messages. The method's
                // return value is not used, so bResult still reflects only the table fill.
                myLicHandler.DoInsertWebHandwerker(dtoBerechtigungKunde, out lstLog);
                foreach (string str in lstLog)
                {
                    ClassLogger.Log(MethodBase.GetCurrentMethod().Name + " exportWebLizenz", str);
                }
            }
            catch (Exception)
            {
                throw;
            }


            return bResult;
        }



        /// <summary>
        /// Builds the MySQL login from the same key data as the export, without checking permission
        /// or testing the connection; returns null after logging and showing any exception.
        /// </summary>
        public ClassDtoWeb MyGetMySqlLoginData()
        {
            try
            {
                ClassBerechtigung myBe = new ClassBerechtigung();

                ClassDtoWeb dtoData = new ClassDtoWeb();

                dtoData.StrDatenbankServerName = myBe.getKeyData(810002);
                dtoData.StrDatenBankName = myBe.getKeyData(810003);
                dtoData.StrDatenbankNutzer = myBe.getKeyData(810004);
                dtoData.StrDatenbankPasswort = myBe.getKeyData(810007);
                dtoData.StrAufrufendesProgramm = "AUFRUFER_QUADARIX";

                Int64 lKndNr;
                // Unlike DoExportToWeb, which aborts here, an unparseable customer number simply
                // becomes 0.
                if (!Int64.TryParse(myBe.getKeyData(810001), out lKndNr))
                {
                    lKndNr = 0;
                }
                dtoData.LKndNr = lKndNr;

                return dtoData;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Fills the WHERE and JOIN parts that limit which orders, customers, employees and
        /// time-sheet rows are exported.
        /// </summary>
        void MySetSelectionForMySql(ref ClassDtoWebImportExport dtoWebImportExport, string strMonateKarenz)
        {
            short iMonateKarenz;


            if (!short.TryParse(strMonateKarenz, out iMonateKarenz))
            {
                // Non-numeric text falls back to one month. For example, "3" gives a start date
                // three months before now, "x" gives one month, and "-2" gives a date two months
                // ahead.
                iMonateKarenz = 1;
            }

            DateTime datVon = DateTime.Now.AddMonths(0 - iMonateKarenz);


            dtoWebImportExport.StrWhere_TAft = Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnetMySql(datVon);
            dtoWebImportExport.StrWhere_TKnd = Class_Sql_Kunde.getSqlWhereKdNrNotMandant();
            dtoWebImportExport.StrWhere_TMa = Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschiedenFuerBericht_WebUser();
            dtoWebImportExport.StrJoin_TStdZtl = Class_SQL_Join.get_Select_Join_StdZtl_Auft();
        }
    }
}
