/*
 * Loads one hours row per key inside a transaction that the caller owns, and builds the order
 * reports as FlowDocuments. Each report class in Berichte fills a Table. doGetFlowDocument puts
 * the tables into one document, using the font from ClassBrushes and ClassSettings.
 * ClassMitarbeiter also builds its reports through that method. The print header takes the report
 * name from ClassStaticParam and is laid out by ClassKunde.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Documents;
using System.Windows.Media;

using gh_lib;
using QuadaRix.Berichte;
using QuadaRix.SQL;

namespace QuadaRix
{
    /// <summary>
    /// Hours per sheet, order and cost centre (TStdZtlD), and the entry point of the order
    /// reports.
    /// </summary>
    internal class ClassStdAuftrag
    {
        private Class_Sql_StdAuftrag.s_satz satz;
        private ClassMyLib myLib = new ClassMyLib();

        public ClassStdAuftrag()
        {
            satz = new Class_Sql_StdAuftrag.s_satz();
        }

        /// <summary>
        /// Reads inside the caller's transaction. Without a row satz is empty, so keyID.lID is 0.
        /// </summary>
        public bool myLoadRecord_UniqeKey(OleDbConnection fCon, OleDbTransaction tran, Class_Sql_StdAuftrag.s_key_Auft key)
        {
            // Connection and transaction belong to the caller; nothing is closed here.
            string strSql = Class_Sql_StdAuftrag.getSqlQry() + Class_Sql_StdAuftrag.getSqlWhere(key);
            satz = new Class_Sql_StdAuftrag.s_satz();
            using (DataTable dTab = myLib.doFillDataTable(fCon, tran, strSql, 1))
            {
                if (dTab.Rows.Count == 0)
                    return false;
                DataRow row = dTab.Rows[0];
                // The ID comes from the row, while the key is copied from the argument used in the
                // filter.
                satz.keyID.lID = Convert.ToInt64(row[Class_Sql_StdAuftrag.KCOL_ID]);
                satz.key = key;
                satz.StrDZtNtz = row[Class_Sql_StdAuftrag.KCOL_DZTNTZ].ToString();
                // NULL hours, plain or B, become 0 so that sums over loaded records keep working.
                satz.mDZtStd = row.IsNull(Class_Sql_StdAuftrag.KCOL_DZTSTD) ? 0M : Convert.ToDecimal(row[Class_Sql_StdAuftrag.KCOL_DZTSTD]);
                satz.mDZtStdB = row.IsNull(Class_Sql_StdAuftrag.KCOL_DZTSTDB) ? 0M : Convert.ToDecimal(row[Class_Sql_StdAuftrag.KCOL_DZTSTDB]);
            }
            return true;
        }

        public Class_Sql_StdAuftrag.s_satz myGetCurrentRecord()
        {
            return satz;
        }

        #region Berichte
        /// <summary>
        /// The report tables in one FlowDocument with the report font and background; each further
        /// table starts on a new page.
        /// </summary>
        public static FlowDocument doGetFlowDocument(params Table[] tablesBericht)
        {
            FlowDocument flowDoc = new FlowDocument();
            ClassBrushes clBru = new ClassBrushes();

            flowDoc.FontSize = clBru.sB.dFontSizeBericht;
            flowDoc.FontWeight = clBru.sB.fontWeight;
            flowDoc.FontFamily = new FontFamily(ClassSettings.doGetSchriftart());

            foreach (Table tableBericht in tablesBericht)
            {
                // Overwrites the flag on the tables passed in. For three tables the flags become
                // false, true, true, so only the first table shares a page with nothing before it.
                tableBericht.BreakPageBefore = flowDoc.Blocks.Count > 0;
                flowDoc.Blocks.Add(tableBericht);
            }

            // The background comes from the same ClassBrushes instance as the font settings.
            flowDoc.Background = clBru.sB.flowDoc_Background;
            return flowDoc;
        }

        /// <summary>
        /// Mitarbeiter: hours per employee and order; Beide: the normal report followed by the
        /// parent-order report.
        /// </summary>
        public FlowDocument myGetFlowDocument_SollIst(ClassBericht_Parameter.s_paramBericht sParam)
        {
            if (sParam.ETypSollIst == ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_mitarbeiter)
                return doGetFlowDocument(new ClassBericht_SollIst_Ma(sParam).myFillTable());

            if (sParam.ETypSollIst == ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_beide)
            {
                // Both parameter sets start from the caller's sParam. One is set to normal and the
                // other to parent order, and each report gets its own set.
                ClassBericht_Parameter.s_paramBericht sParamOberAft = sParam;
                sParam.ETypSollIst = ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_normal;
                sParamOberAft.ETypSollIst = ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_oberauftrag;
                Table tableNormal = new ClassBericht_SollIst(sParam).myFillTable(sParam);
                return doGetFlowDocument(tableNormal, new ClassBericht_SollIst(sParamOberAft).myFillTable(sParamOberAft));
            }
            // Every other type, including normal and parent order on their own, builds a single
            // table.
            return doGetFlowDocument(new ClassBericht_SollIst(sParam).myFillTable(sParam));
        }

        public FlowDocument myGetFlowDocument_AuftragsListe(ClassBericht_Parameter.s_paramBericht sParam)
        {
            return doGetFlowDocument(new ClassBericht_AuftragsListe(sParam).myFillTable());
        }

        public FlowDocument myGetFlowDocument_StdNachweis(ClassBericht_Parameter.s_paramBericht sParam)
        {
            return doGetFlowDocument(new ClassBericht_StdNachweis(sParam).myFillTable());
        }

        public FlowDocument myGetFlowDocument_RegieNachweis(ClassBericht_Parameter.s_paramBericht sParam)
        {
            return doGetFlowDocument(new ClassBericht_RegieNachweis(sParam).myFillTable());
        }

        public FlowDocument myGetFlowDocument_Leistungskontrolle(ClassBericht_Parameter.s_paramBericht sParam)
        {
            return doGetFlowDocument(new ClassBericht_Leistung(sParam).myFillTable());
        }

        /// <summary>
        /// Page header for printing: the page number and the name of the current report.
        /// </summary>
        public static DrawingVisual myGetHeader(bool bShowPageNr, int pageNumber, int PageCount)
        {
            // The report name is read when this method is called, so it names the report that
            // ClassStaticParam holds at that moment.
            return ClassKunde.myGetHeader(bShowPageNr, pageNumber, ClassStaticParam.getNameBericht());
        }
        #endregion
    }
}
