/*
 * Provides protected table helpers for report classes: a white spacer row and a row group listing
 * the report's parameter texts. Both span a given number of columns.
 */
using System;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using gh_lib;

using QuadaRix.Allgemein;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Berichte {
    #region Nachweise Ärzte, VDC
    internal class ClassNachweis {
        /// <summary>
        /// Both fields must be set before getRowWithParameters runs. It reads the parameter list
        /// and, when that list is not null, the brushes.
        /// </summary>
        protected ClassBericht_Parameter.s_paramBericht sParam;
        protected ClassBrushes myBrush;


        /// <summary>
        /// The background is always white rather than taken from the brushes.
        /// </summary>
        protected TableRow myGetRow_Empty(int nrColumns) {
            TableRow myRowEmpty = new TableRow();
            myRowEmpty.Background = new SolidColorBrush(Colors.White);
            TableCell myCell1 = new TableCell();
            myCell1.ColumnSpan = Convert.ToInt32(nrColumns);
            myRowEmpty.Cells.Add(myCell1);
            return myRowEmpty;
        }


        /// <summary>
        /// Returns an empty group when the parameter list is null. Otherwise it returns a spacer
        /// row followed by one full-width row per text, in list order, in the print-date font size.
        /// </summary>
        protected TableRowGroup getRowWithParameters(int nrColumns) {
            TableRowGroup myGroupRow = new TableRowGroup();
            if (this.sParam.listStrParamListe != null) {
                myGroupRow.Rows.Add(myGetRow_Empty(nrColumns));

                foreach (string strParam in this.sParam.listStrParamListe) {
                    TableRow myLastRow = new TableRow();
                    TableCell myColFooter = new TableCell();
                    myColFooter.ColumnSpan = nrColumns;
                    Paragraph myPara = new Paragraph(new Run(strParam));
                    myColFooter.Blocks.Add(myPara);
                    myLastRow.Cells.Add(myColFooter);

                    myLastRow.Foreground = myBrush.sB.main_Foreground;
                    myLastRow.Background = myBrush.sB.main_Background;
                    myLastRow.FontWeight = FontWeights.Normal;
                    myLastRow.FontSize = myBrush.sB.dFontSizeGedrucktAm;

                    myGroupRow.Rows.Add(myLastRow);
                }
            }
            return myGroupRow;
        }
    }
    #endregion

}
