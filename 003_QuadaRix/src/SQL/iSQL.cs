/*
 * Contract for SQL-backed record classes: list rows, initialise, check duplicates, insert or
 * update a record passed by ref, load by key and render as a flow document.
 */
using System;
using System.Data;
using System.Windows.Documents;
using gh_lib;

namespace QuadaRix.SQL
{
	internal interface iSQL
	{
        DataTable myListTable();

        void myInitSatz();

        int myChkDuplicateKey(ref object satz);
        ClassMyLib.myRC myInsert(ref object satz, ref Exception ex);
        ClassMyLib.myRC myUpdate(ref object satz, ref Exception ex);

        /// <summary>
        /// The key is typed as Class_Sql_AuftragAllg.s_key rather than object.
        /// </summary>
        bool myLoadRecord_UniqeKey(Class_Sql_AuftragAllg.s_key key);

        string getQryCount();

        string getQryMax();

        string getSqlWhere(string strWhere);

        object myGetCurrentRecord();

        FlowDocument myGetFlowDocument();

        Paragraph myGetParagraph(string strFeld);

        TableRow myTableRowHeader(ref DataTable tbl);

        void myTableChgHeader(ref DataTable tbl);

    }
}
