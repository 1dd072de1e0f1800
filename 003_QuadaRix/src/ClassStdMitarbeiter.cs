using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows.Documents;
using System.Windows.Media;

using gh_lib;
using QuadaRix.Berichte;
using QuadaRix.SQL;

namespace QuadaRix
{
    /// <summary>
    /// Sheet headers per employee and date (TStdZtlH), and the entry point of the employee
    /// reports.
    /// </summary>
    internal class ClassStdMitarbeiter
    {
        private ClassMyLib myLib = new ClassMyLib();

        /// <summary>
        /// Number (HZtNr) of the sheet header of the employee for that date, inside the caller's
        /// transaction. A missing header is inserted; the database assigns its number.
        /// </summary>
        public long myGetOrSetStdZtlNr(OleDbConnection fCon, OleDbTransaction tran, long lMaNr, DateTime dtHZtDt)
        {
            string strSql = Class_Sql_StdMitarbeiter.getSqlQry_HZtNR() + Class_Sql_StdMitarbeiter.getSqlWhere_MaNr_Datum(lMaNr, dtHZtDt);
            long lHZtNr = myLib.doGetScalarLong(fCon, tran, strSql);
            if (lHZtNr > 0)
                return lHZtNr;

            Class_Sql_StdMitarbeiter.s_satz satzKopf = new Class_Sql_StdMitarbeiter.s_satz();
            satzKopf.lHZtMaNr = lMaNr;
            satzKopf.dtHZtDt = dtHZtDt;
            Exception ex = new Exception();
            if (myLib.doDbUpdate(fCon, tran, Class_Sql_StdMitarbeiter.getSqlQry(), Class_Sql_StdMitarbeiter.getSqlInsert(ref satzKopf),
                                 ClassMyLib.mySQLfunction.insert, ref ex) != ClassMyLib.myRC.newDs)
                throw ex;
            return myLib.doGetScalarLong(fCon, tran, strSql);
        }

        /// <summary>
        /// One monthly report per selected employee, each on its own page.
        /// </summary>
        public FlowDocument myGetFlowDocument_MonatsBericht(ClassBericht_Parameter.s_paramBericht sParam)
        {
            List<Table> listTables = new List<Table>();
            foreach (ClassBericht_Parameter.s_Mitarbeiter_Nr_Name sMitarbeiter in sParam.lstMitarbeiterListe)
            {
                sParam.LMaNr = sMitarbeiter.lMaNr;
                sParam.LMaName = sMitarbeiter.strName;
                listTables.Add(new ClassBericht_Monatsbericht().myFillTable(sParam));
            }
            return ClassStdAuftrag.doGetFlowDocument(listTables.ToArray());
        }

        public static DrawingVisual myGetHeader(bool bShowPageNr, int pageNumber, int PageCount)
        {
            return ClassStdAuftrag.myGetHeader(bShowPageNr, pageNumber, PageCount);
        }
    }
}
