/*
 * Pulls data entered on the web back into the local database. After the same permission,
 * customer-number and connection checks as the export, it reads web users that have a password
 * from MySQL and updates their local password and admin flag. It then reads the time-sheet rows
 * not yet fetched and inserts them through ClassInsertStdWeb. Finally it calls DoUpdateAbgerufen
 * on those rows and passes along whether the insert failed. It returns -1 on any early exit or
 * exception.
 */
using gh_lib;
using drarorel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Container
{
    public class ClassImportFromMySql
    {
        public Int32 DoImportFromWebAndInsert()
        {
            Int32 iRowsInsertedInTempFileStd = -1;
            bool bResult = false;


            List<string> lstLog = new List<string>();

            try
            {

                ClassBerechtigung myBerechtigung = new ClassBerechtigung();

                if (!myBerechtigung.istWebQuadarixAktiv())
                {
                    ClassFm myFm = new ClassFm();
                    ClassStaticMsg.doMessage(myFm.myGetMsg(ClassFm.enumMsg.WebQuadaRixInaktiv), "Hinweis");

                    return iRowsInsertedInTempFileStd;
                }


                Int64 lKndNr;
                if (!Int64.TryParse(myBerechtigung.getKeyData(810001), out lKndNr))
                {
                    lKndNr = 0;
                    ClassFm myFm = new ClassFm();
                    ClassStaticMsg.doMessage(myFm.myGetMsg(ClassFm.enumMsg.KdNr_keineZahl), "Web-QuadaRix");
                    return iRowsInsertedInTempFileStd;
                }

                ClassDtoWeb dtoData = new ClassDtoWeb();

                dtoData.StrDatenbankServerName = myBerechtigung.getKeyData(810002);
                dtoData.StrDatenBankName = myBerechtigung.getKeyData(810003);
                dtoData.StrDatenbankNutzer = myBerechtigung.getKeyData(810004);
                dtoData.StrDatenbankPasswort = myBerechtigung.getKeyData(810007);

                dtoData.StrAufrufendesProgramm = "AUFRUFER_QUADARIX";
                dtoData.LKndNr = lKndNr;

                ClassWebImportExport webExport = new ClassWebImportExport(dtoData);

                if (!webExport.DoTest_mySqlConnection())
                {
                    ClassFm myFm = new ClassFm();
                    ClassStaticMsg.doMessage(myFm.myGetMsg(ClassFm.enumMsg.Datenbank_open_fehler) + dtoData.StrDatenBankName, "Web-QuadaRix");
                    return iRowsInsertedInTempFileStd;
                }


                DataTable dtWeb = new DataTable();
                // Only employee rows matching the web-user-with-password condition are fetched.
                string strSqlMySq2 = Class_Sql_Mitarbeiter.getSqlQryAll_for_mySQL() +" WHERE " + Class_Sql_Mitarbeiter.getSqlWhere_WebUser_MitPasswort();

                bResult = webExport.DoImportMySqlTable("TMa", strSqlMySq2, ref dtWeb, false);


                if (bResult && dtWeb.Rows.Count > 0)
                {
                    ClassMitarbeiterPW myMaPw = new ClassMitarbeiterPW();


                    // The password update's result is overwritten by the time-sheet import below
                    // and does not affect the return value.
                    bResult = myMaPw.DoUpdateMaPwUndWebAdmin(ref dtWeb);


                }

                // This count is replaced below, so the value returned is the number of time-sheet
                // rows fetched, not the number of employees.
                iRowsInsertedInTempFileStd = dtWeb.Rows.Count;
                dtWeb.Dispose();
                dtWeb = null;


                bool bPendingError = false;


                DataTable dtWebStdZettel = new DataTable();


                // The same not-yet-fetched condition is reused in the update below, so both
                // statements target the same set of rows.
                string strSqlMySql = Class_Sql_StdZettel.getMySql_StdZettel() + Class_Sql_StdZettel.getMySql_Std_WhereNichtAbgerufen();

                bResult = webExport.DoImportMySqlTable("StdZtl", strSqlMySql, ref dtWebStdZettel, true);


                if (bResult && dtWebStdZettel.Rows.Count > 0)
                {
                    ClassInsertStdWeb myWebStdZettel = new ClassInsertStdWeb();


                    bResult = myWebStdZettel.DoInsert(ref dtWebStdZettel);


                }

                // The count is taken whether or not the insert succeeded; for example, 12 fetched
                // rows return 12 even after a rollback.
                iRowsInsertedInTempFileStd = dtWebStdZettel.Rows.Count;
                dtWebStdZettel.Dispose();
                dtWebStdZettel = null;


                
                if(!bResult)
                {
                    bPendingError = true;
                }

                // The update runs even after a failed insert; only the bPendingError flag tells it
                // about the failure.
                webExport.DoUpdateAbgerufen(Class_Sql_StdZettel.getMySql_UpdStdZettel() + Class_Sql_StdZettel.getMySql_Std_WhereNichtAbgerufen(), bPendingError);

 

                if (!bResult)
                {
                    foreach (string str in lstLog)
                    {
                        ClassLogger.Log(MethodBase.GetCurrentMethod().Name + " webExport", str);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception shows the message, logs it and returns -1, the same value as an
                // early exit.
                ClassStaticMsg.doMessage(ex.Message);
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                return -1;
            }


            return iRowsInsertedInTempFileStd;
        }


        
    }
}
