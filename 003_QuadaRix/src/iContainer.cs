/*
 * Contract for record containers: list rows as a DataTable, check duplicate keys, get the highest
 * key, insert or update, load by key, and render a flow document with a page header.
 */
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using gh_lib;

namespace QuadaRix 
{
	internal interface iContainer
	{
        void myInitSatz();

        Paragraph myGetParagraph(string strFeld);
        TableRow myTableRowHeader(ref DataTable tbl);

        void myTableChgHeader(ref DataTable tbl);

        DataTable myListTable();

        int myChkDuplicateKey(ref object satz);        
        long myGetMaxKey();
        
        ClassMyLib.myRC myInsert(ref object satz, ref Exception ex);
        ClassMyLib.myRC myUpdate(ref object satz, ref Exception ex);

        /// <summary>
        /// The key is typed as object, so each implementation has to cast it to its own key type.
        /// </summary>
        bool myLoadRecord_UniqeKey(object key);
                
        object myGetCurrentRecord();

        FlowDocument myGetFlowDocument();

        DrawingVisual myGetHeader(bool bShowPageNr, int pageNumber);
    }
}
