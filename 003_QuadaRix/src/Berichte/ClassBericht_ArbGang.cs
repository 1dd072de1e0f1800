/*
 * Builds the hours report for the period in sParam as a WPF flow-document Table, with one row per
 * cost centre, a sum row after each group and a grand total. It also returns label/value pairs for
 * a chart. Both outputs read their data through myReadDaten with the same date WHERE clause. The
 * table code finds group changes by comparing each row with the one before it, so it depends on
 * the query's ORDER BY keeping the rows of a group together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Documents;

using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Hours per work step (cost centre) and group in the chosen period, as a report table or as
    /// the values of the pie chart.
    /// </summary>
    internal class ClassBericht_ArbGang
    {
        /// <summary>
        /// Only DtDatumVon and DtDatumBis are read from it: for the title and for the WHERE clause.
        /// </summary>
        private ClassBericht_Parameter.s_paramBericht sParam;
        /// <summary>
        /// Supplies every colour, font size, weight and border used for the rows and cells.
        /// </summary>
        private ClassBrushes myBrush;

        public ClassBericht_ArbGang(ClassBericht_Parameter.s_paramBericht param)
        {
            this.sParam = param;
            myBrush = new ClassBrushes();
        }

        /// <summary>
        /// Starts with " WHERE " so it can be placed straight between the SELECT and the GROUP BY
        /// of both queries.
        /// </summary>
        private string myGetSql_Where()
        {
            return " WHERE " + Class_Sql_Bericht_Arbeitsgang.get_where_Datum_von_bis(sParam.DtDatumVon, sParam.DtDatumBis);
        }

        /// <summary>
        /// Uses the shared static connection and closes it again right after the fill.
        /// </summary>
        private DataTable myReadDaten(string strSql)
        {
            DataTable dtDaten = new ClassMyLib().doFillDataTable(ClassStaticDB.getConnection(), strSql);
            ClassStaticDB.closeConnection();
            return dtDaten;
        }

        /// <summary>
        /// A NULL hour sum becomes 0, so the running totals keep adding up.
        /// </summary>
        private static decimal myGetDecimal(object oWert)
        {
            return oWert == DBNull.Value ? 0M : Convert.ToDecimal(oWert);
        }

        /// <summary>
        /// Columns group ("Kostenstelle"), work step, rated and unrated hours; a sum row after each
        /// group and the total at the end.
        /// </summary>
        public Table myFillTable()
        {
            Table table = new Table();
            string[] strColumnNames = ClassTexte.getHdrNamen_ArbGang();
            int nrColumns = strColumnNames.Length;
            for (int i = 0; i < nrColumns; i++)
            {
                // The first two columns hold text and get 20 star units; the rest get 8. With four
                // headers the widths are 20:20:8:8.
                table.Columns.Add(new TableColumn() { Width = new GridLength(i < 2 ? 20 : 8, GridUnitType.Star) });
            }

            TableRowGroup headerGroup = new TableRowGroup();
            table.RowGroups.Add(headerGroup);
            TableRow rowTitel = new TableRow {
                Foreground = myBrush.sB.mainHeader_Foreground,
                Background = myBrush.sB.mainHeader_Background,
                FontSize = myBrush.sB.dFontSizeMainHdr,
                FontWeight = FontWeights.Bold
            };
            TableCell cellTitel = new TableCell(new Paragraph(new Run("Arbeitsgänge vom " + sParam.DtDatumVon.ToShortDateString() + " bis " + sParam.DtDatumBis.ToShortDateString()))) {
                // The title spans every column, however many headers ClassTexte returns.
                ColumnSpan = nrColumns,
                TextAlignment = TextAlignment.Center
            };
            rowTitel.Cells.Add(cellTitel);
            headerGroup.Rows.Add(rowTitel);

            TableRow rowHeader = new TableRow {
                Background = myBrush.sB.main_Background,
                Foreground = myBrush.sB.main_Foreground,
                FontWeight = FontWeights.Bold
            };
            foreach (string strName in strColumnNames)
            {
                rowHeader.Cells.Add(myGetCell(strName));
            }
            headerGroup.Rows.Add(rowHeader);

            TableRowGroup bodyGroup = new TableRowGroup {
                Background = myBrush.sB.main_Background,
                Foreground = myBrush.sB.main_Foreground,
                FontWeight = myBrush.sB.fontWeight
            };
            table.RowGroups.Add(bodyGroup);

            // SELECT, date WHERE, GROUP BY and ORDER BY are joined in that order. If a group
            // showed up again later in the sort order, it would get a second sum row.
            DataTable dtDaten = myReadDaten(Class_Sql_Bericht_Arbeitsgang.get_Select_Arbeitsgang() + myGetSql_Where()
                                            + Class_Sql_Bericht_Arbeitsgang.get_group_by() + Class_Sql_Bericht_Arbeitsgang.get_order_by());
            // Still null after the loop means the query returned no rows.
            string strGrpVorher = null;
            decimal mGrpBrutto = 0M, mGrpNetto = 0M, mSumBrutto = 0M, mSumNetto = 0M;
            // For example, rows A/x 2.50, A/y 1.00 and B/z 3.00 give: A x, A y, Summe A 3.50, B z,
            // Summe B 3.00, Gesamt 6.50.
            foreach (DataRow dr in dtDaten.Rows)
            {
                string strGrp = dr[Class_Sql_Bericht_Arbeitsgang.K_KST_GRP_BEZ].ToString();
                // Gruppenwechsel: Summe der vorigen Gruppe
                if (strGrpVorher != null && !strGrp.Equals(strGrpVorher))
                {
                    // Only the group totals are reset; mSumBrutto and mSumNetto keep running
                    // across all groups.
                    bodyGroup.Rows.Add(myGetSummenRow("Summe", strGrpVorher, mGrpBrutto, mGrpNetto));
                    mGrpBrutto = mGrpNetto = 0M;
                }
                strGrpVorher = strGrp;

                decimal mBrutto = myGetDecimal(dr[Class_Sql_Bericht_Arbeitsgang.K_KST_BRUTTO_STD]);
                decimal mNetto = myGetDecimal(dr[Class_Sql_Bericht_Arbeitsgang.K_KST_NETTO_STD]);
                mGrpBrutto += mBrutto;
                mGrpNetto += mNetto;
                mSumBrutto += mBrutto;
                mSumNetto += mNetto;
                bodyGroup.Rows.Add(myGetRow(strGrp, dr[Class_Sql_Bericht_Arbeitsgang.K_KST_BEZ].ToString(), mBrutto, mNetto));
            }
            dtDaten.Dispose();

            // With no rows, a single "Keine Daten" row spanning all columns is added and there are
            // no sum rows.
            if (strGrpVorher == null)
            {
                TableRow rowOhne = new TableRow();
                rowOhne.Cells.Add(new TableCell(new Paragraph(new Run("Keine Daten"))) { ColumnSpan = nrColumns });
                bodyGroup.Rows.Add(rowOhne);
                return table;
            }
            // The loop writes a group's sum only when the next group starts, so the last group's
            // sum is added here, followed by the grand total with an empty group cell.
            bodyGroup.Rows.Add(myGetSummenRow("Summe", strGrpVorher, mGrpBrutto, mGrpNetto));
            bodyGroup.Rows.Add(myGetSummenRow("Gesamt", string.Empty, mSumBrutto, mSumNetto));
            return table;
        }

        private TableCell myGetCell(string strText)
        {
            return new TableCell(new Paragraph(new Run(strText))) {
                BorderBrush = myBrush.sB.cell_Border,
                BorderThickness = myBrush.sB.tMainThickness
            };
        }

        private TableRow myGetRow(string strGrp, string strKst, decimal mBrutto, decimal mNetto)
        {
            TableRow row = new TableRow();
            row.Cells.Add(myGetCell(strGrp));
            row.Cells.Add(myGetCell(strKst));
            // "N2" formats with two decimal places in the current culture.
            row.Cells.Add(myGetCell(mBrutto.ToString("N2")));
            row.Cells.Add(myGetCell(mNetto.ToString("N2")));
            return row;
        }

        /// <summary>
        /// Puts the label ("Summe"/"Gesamt") in the group column and the group name in the
        /// work-step column, then restyles the row.
        /// </summary>
        private TableRow myGetSummenRow(string strSumme, string strGrp, decimal mBrutto, decimal mNetto)
        {
            TableRow row = myGetRow(strSumme, strGrp, mBrutto, mNetto);
            row.Background = myBrush.sB.grp_Background;
            row.Foreground = myBrush.sB.grp_Foreground;
            row.FontWeight = FontWeights.Heavy;
            return row;
        }

        /// <summary>
        /// Label (work step) and its hours, net with bSumNetto, else rated.
        /// </summary>
        public List<KeyValuePair<string, decimal>> myFillChartValues1(bool bSumNetto)
        {
            List<KeyValuePair<string, decimal>> listWerte = new List<KeyValuePair<string, decimal>>();
            // The query is grouped and sorted by TKst.KstBez. The rows are read by position:
            // column 0 is the hours and column 1 the label, so changing the column order in
            // get_Select_Arbgang_Diagramm2 would swap them.
            DataTable dtDaten = myReadDaten(Class_Sql_Bericht_Arbeitsgang.get_Select_Arbgang_Diagramm2(bSumNetto) + myGetSql_Where()
                                            + Class_Sql_common.get_group_by("TKst.KstBez") + Class_Sql_common.getSqlAscendingOrder("TKst.KstBez"));
            foreach (DataRow dr in dtDaten.Rows)
            {
                listWerte.Add(new KeyValuePair<string, decimal>(dr[1].ToString(), myGetDecimal(dr[0])));
            }
            dtDaten.Dispose();
            return listWerte;
        }
    }
}
