/*
 * Builds a WPF flow-document Table that reports booked hours for one order: a title row, order and
 * customer details, a bordered column header, detail rows read from one or two SQL queries, group
 * subtotals, a grand total and a footer with the print time. myFillTable is the entry point and
 * calls the other builders in that order. They all read the report parameters in sParam and the
 * brushes and font sizes in myBrush, both set by the constructor. Detail rows are grouped by the
 * sort mode in the parameters, and each change of group key emits a subtotal row for the group
 * that just ended. The table has at most five columns, and the detail and subtotal builders emit
 * at most five cells per row to match.
 */
using QuadaRix.Container;
using QuadaRix.db;
using QuadaRix.SQL;
using gh_lib;
using melnotia;
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Documents;

namespace QuadaRix.Berichte
{
    class ClassBericht_RegieNachweis : ClassNachweis
    {
        /// <summary>
        /// Hour totals for a row, a group or the whole report. Only mStdNetto is assigned from data
        /// and printed; mStdBrutto is summed alongside it but nothing here gives it a value, so it
        /// stays 0.
        /// </summary>
        private struct s_summe
        {
            public decimal mStdNetto;
            public decimal mStdBrutto;
        }

        /// <summary>
        /// Stores the parameters and creates the brush set before any builder runs, since every
        /// builder reads sParam and myBrush.sB.
        /// </summary>
        public ClassBericht_RegieNachweis(ClassBericht_Parameter.s_paramBericht sParameter)
        {
            sParam = sParameter;
            myBrush = new ClassBrushes();
        }

        /// <summary>
        /// Assembles the report top to bottom and returns the finished table. The row groups are
        /// added in display order, so reordering these calls reorders the printed report.
        /// </summary>
        public Table myFillTable()
        {
            Table b = new Table();

            // Columns for Row Daten
            string[] strNames_Spalten = ClassTexte.getHdrNamen_RegieNachweis();
            // iNrSpalten is the number of header names, not the number of columns created below;
            // it is used as the column span for full-width rows.
            int iNrSpalten = strNames_Spalten.Length;
            for (int iLoop = 0; iLoop < iNrSpalten; iLoop++)
            {
                TableColumn col = new TableColumn();
                long lWidth = 0;

                // Only indices 0 to 4 get a column, with star widths 13:25:30:20:11, which add up
                // to 99 parts. Any further header name is skipped with continue, so no column is
                // created for it.
                switch (iLoop)
                {
                    case 0: lWidth = 13; break;
                    case 1: lWidth = 25; break;
                    case 2: lWidth = 30; break;
                    case 3: lWidth = 20; break;
                    case 4: lWidth = 11; break;
                    default: continue;
                }

                // Star units share the available width in proportion, so column 2 gets 30/99 of
                // the table width.
                col.Width = new GridLength(lWidth, GridUnitType.Star);
                b.Columns.Add(col);
            }

            TableRowGroup trg = new TableRowGroup();
            // The title row and an empty spacer row share one group at the top.
            trg.Rows.Add(myGetRow_BerichtHeader(iNrSpalten));
            trg.Rows.Add(myGetRow_Empty(iNrSpalten));
            b.RowGroups.Add(trg);

            b.RowGroups.Add(myGetRow_BerichtAuftragsdaten(iNrSpalten));

            // The header group holds one row of column names; a spacer row is added so the data
            // does not touch the header.
            TableRowGroup rg_hdr = myGetRow_Header(ref strNames_Spalten);
            rg_hdr.Rows.Add(myGetRow_Empty(iNrSpalten));
            b.RowGroups.Add(rg_hdr);

            // Without the main query no data can be loaded, so a message is shown and the returned
            // table has only the header parts, with no detail rows and no footer.
            if (string.IsNullOrEmpty(sParam.StrQryBericht_TAft))
            {
                ClassStaticMsg.doMessage("Bericht nicht implementiert", "SQL-Anweisung fehlt");
            }
            else
            {
                // Detail rows, subtotals and the grand total all come back in this one group.
                TableRowGroup trg_main = myGetRowDetails(iNrSpalten);
                b.RowGroups.Add(trg_main);

                TableRowGroup trg_Footer = getRowWithParameters(iNrSpalten);
                trg_Footer.Rows.Add(myGetRow_Empty(iNrSpalten));
                trg_Footer.Rows.Add(getRowFooter(iNrSpalten));
                b.RowGroups.Add(trg_Footer);
            }

            return b;
        }

        /// <summary>
        /// Builds one full-width row with the client name and address joined by a comma, in a light
        /// font weight.
        /// </summary>
        private TableRow myGetRow_NameMandant(int nrColumns)
        {
            QuadaRix.ClassMandant cMandant = new QuadaRix.ClassMandant();
            string strName = cMandant.myGetName() + ", " +  cMandant.myGetAdresse();

            TableRow row = new TableRow()
            {
                Foreground = myBrush.sB.mainHeader_Foreground,
                Background = myBrush.sB.mainHeader_Background,
                FontSize = myBrush.sB.dFontSizeRowMandant,
                FontWeight = FontWeights.ExtraLight
            };

            TableCell cell = new TableCell();
            // Spanning all columns makes the single cell take the whole width.
            cell.ColumnSpan = Convert.ToInt32(nrColumns);
            cell.Blocks.Add((new Paragraph(new Run(strName))));
            cell.TextAlignment = TextAlignment.Left;
            row.Cells.Add(cell);

            return row;
        }

        /// <summary>
        /// Centred full-width title row that includes the order number from the parameters.
        /// </summary>
        private TableRow myGetRow_BerichtHeader(int nrColumns)
        {
            TableRow row = new TableRow()
            {
                Foreground = myBrush.sB.mainHeader_Foreground,
                Background = myBrush.sB.mainHeader_Background,
                FontSize = myBrush.sB.dFontSizeMainHdr
            };

            TableCell cell = new TableCell();
            cell.ColumnSpan = Convert.ToInt32(nrColumns);
            cell.Blocks.Add((new Paragraph(new Run("Regienachweis für Auftrag Nr.  " + sParam.StrAuftNr.ToString()))));
            cell.TextAlignment = TextAlignment.Center;
            row.Cells.Add(cell);

            return row;
        }

        /// <summary>
        /// Loads the order and its customer and returns three rows in a 5-column grid, followed by
        /// a spacer. If the order is not found, sSatzAuft keeps only the key set above, so the date
        /// and description cells show default values.
        /// </summary>
        private TableRowGroup myGetRow_BerichtAuftragsdaten(int nrColumns)
        {
            ClassAuftrag cAuft = new ClassAuftrag();
            Class_Sql_AuftragAllg.s_satz sSatzAuft = new Class_Sql_AuftragAllg.s_satz();
            sSatzAuft.keyAft.strAftNr = sParam.StrAuftNr;
            if (cAuft.myLoadRecord_UniqeKey(sSatzAuft.keyAft))
            {
                sSatzAuft = cAuft.myGetCurrentRecord();
            }

            ClassKunde cKunde = new ClassKunde();
            Class_Sql_Kunde.s_key sKey = new Class_Sql_Kunde.s_key();
            // For a top-level order number the customer number comes from ClassOberAuftrag; for
            // any other order it is read from the order record itself.
            if (ClassAuftrag.isOberAuftragNr(sSatzAuft.keyAft.strAftNr))
            {
                QuadaRix.Container.ClassOberAuftrag cOberAuft = new QuadaRix.Container.ClassOberAuftrag();
                sKey.lKndNr = cOberAuft.doGetKundeNr(sSatzAuft.keyAft.strAftNr);
            }
            else
            {
                sKey.lKndNr = sSatzAuft.lAftKndNr;
            }
            // The return value is not checked; the name and address cells below show whatever the
            // customer object returns after the load.
            cKunde.myLoadRecord_UniqeKey(sKey);


            TableRowGroup trg  = new TableRowGroup()
            {
                Background = myBrush.sB.main_Background,
                Foreground = myBrush.sB.main_Foreground,
                FontWeight = myBrush.sB.fontWeight,
                FontSize = myBrush.sB.dFontSizeBericht
            };

            // Spans for the first two rows: label 1, company 2, value gets the rest. With 5
            // columns the value cell spans 5 - 1 - 2 = 2, so each row fills exactly 5 columns.
            int iSpalteBez = 1;
            int iSpalteAdr = 2;
            int iSpalteVal = nrColumns - iSpalteBez - iSpalteAdr;

            TableRow row = new TableRow()
            {
                Foreground = myBrush.sB.mainHeader_Foreground,
                Background = myBrush.sB.mainHeader_Background,
                FontSize = myBrush.sB.dFontSizeBericht
            };
            TableCell cell = new TableCell(new Paragraph(new Run("Datum: ")));
            cell.ColumnSpan = iSpalteBez;
            row.Cells.Add(cell);

            StringBuilder sbTemp = new StringBuilder(sSatzAuft.dtAftDt.ToShortDateString());
            // A completion date equal to the empty-date marker means the order is still open, so a
            // not-finished note replaces the date.
            if (!sSatzAuft.dtAftAbg.Equals(ClassTool.doGetEmptyDate()))
            {
                sbTemp.Append(" fertiggestellt am: ");
                sbTemp.Append(sSatzAuft.dtAftAbg.ToShortDateString());
            }
            else
            {
                sbTemp.Append(" nicht fertiggestellt");
            }


            cell = new TableCell(new Paragraph(new Run(sbTemp.ToString())));
            cell.ColumnSpan = iSpalteVal;
            row.Cells.Add(cell);
            cell = new TableCell(new Paragraph(new Run("Firma")));
            cell.ColumnSpan = iSpalteAdr;
            row.Cells.Add(cell);

            trg.Rows.Add(row);

            row = new TableRow()
            {
                Foreground = myBrush.sB.mainHeader_Foreground,
                Background = myBrush.sB.mainHeader_Background,
                FontSize = myBrush.sB.dFontSizeBericht
            };
            // Second row: the order description in the value span and the customer name under the
            // company heading, which aligns it with "Firma" above.
            cell = new TableCell(new Paragraph(new Run("Bezeichnung: ")));
            cell.ColumnSpan = iSpalteBez;
            row.Cells.Add(cell);

            cell = new TableCell(new Paragraph(new Run(sSatzAuft.StrAftBz)));
            cell.ColumnSpan = iSpalteVal;
            row.Cells.Add(cell);

            cell = new TableCell(new Paragraph(new Run(cKunde.myGetName())));
            // A 1-unit left padding sets the customer text slightly in from the cell edge.
            cell.Padding = new Thickness(1, 0, 0, 0);
            cell.ColumnSpan = iSpalteAdr;
            row.Cells.Add(cell);

            trg.Rows.Add(row);

            // Third row: an empty cell spans the first 4 columns, so the address lands under the
            // name. With 5 columns the address spans 5 - 4 = 1.
            iSpalteBez = 4;
            iSpalteAdr = nrColumns - iSpalteBez;
            row = new TableRow()
            {
                Foreground = myBrush.sB.mainHeader_Foreground,
                Background = myBrush.sB.mainHeader_Background,
                FontSize = myBrush.sB.dFontSizeBericht
            };

            cell = new TableCell();
            cell.ColumnSpan = iSpalteBez;
            row.Cells.Add(cell);

            cell = new TableCell(new Paragraph(new Run(cKunde.myGetAdresse())));
            cell.Padding = new Thickness(1, 0, 0, 0);
            cell.ColumnSpan = iSpalteAdr;
            row.Cells.Add(cell);

            trg.Rows.Add(row);

            trg.Rows.Add(myGetRow_Empty(nrColumns));

            return trg;

        }
        /// <summary>
        /// One bold row with a bordered cell per header name, in the same order as the detail
        /// cells.
        /// </summary>
        private TableRowGroup myGetRow_Header(ref string[] strColumnNames)
        {
            TableRowGroup rg = new TableRowGroup();

            TableRow row = new TableRow()
            {
                Background = myBrush.sB.main_Background,
                Foreground = myBrush.sB.main_Foreground,
                FontSize = myBrush.sB.dFontSizeHdr,
                FontWeight = FontWeights.Bold
            };
            for (short iLoop = 0; iLoop < strColumnNames.Length; iLoop++)
            {
                TableCell cell = new TableCell(new Paragraph(new Run(strColumnNames[iLoop])));
                cell.BorderBrush = myBrush.sB.cell_Border;
                cell.BorderThickness = myBrush.sB.tMainThickness;
                row.Cells.Add(cell);
            }
            rg.Rows.Add(row);


            return rg;
        }
        /// <summary>
        /// Reads the detail data and turns it into report rows with group subtotals and a grand
        /// total. Any exception is shown and logged, and the group is returned with the rows built
        /// so far.
        /// </summary>
        private TableRowGroup myGetRowDetails(int nrColumns)
        {

            TableRowGroup trg = new TableRowGroup();

            try
            {
                ClassMyLib cMyLib = new ClassMyLib();
                OleDbConnection DbConn = ClassStaticDB.getConnection();
                // The first query is required. The optional second query has its result merged
                // into the same DataTable, so its rows are appended after the first set's rows
                // before grouping.
                System.Data.DataTable dtStdNachweis = cMyLib.doFillDataTable(DbConn, sParam.StrQryBericht_TAft);
                if (!string.IsNullOrEmpty(sParam.StrQryBericht_TUnterAft))
                {
                    dtStdNachweis.Merge(cMyLib.doFillDataTable(DbConn, sParam.StrQryBericht_TUnterAft));
                }

                // The connection is closed before any rows are built, since all data is already in
                // memory.
                ClassStaticDB.closeConnection();

                trg.Background = myBrush.sB.main_Background;
                trg.Foreground = myBrush.sB.main_Foreground;
                trg.FontWeight = myBrush.sB.fontWeight;
                trg.FontSize = myBrush.sB.dFontSizeBericht;

                int iCounterRow = 0;
                // With no data a single "Keine Daten" row is returned. No subtotal or grand-total
                // rows are produced in this case.
                if (dtStdNachweis.Rows.Count == 0)
                {
                    TableRow row1 = new TableRow();
                    TableCell cellZ1 = new TableCell(new Paragraph(new Run("Keine Daten")));
                    cellZ1.RowSpan = 3;
                    row1.Cells.Add(cellZ1);

                    trg.Rows.Add(row1);

                    dtStdNachweis.Dispose();
                    return trg;
                }




                // strOldSortPos holds the key of the group being summed; an empty value means no
                // group has started yet.
                string strOldSortPos = "";
                string strSortPos = "";
                // sSummeSort holds the hours of the current row only; sSummePos sums the current
                // group and sSummeGesamt sums all rows.
                s_summe sSummeSort = new s_summe();
                s_summe sSummePos = new s_summe();
                s_summe sSummeGesamt = new s_summe();
                foreach (DataRow dr in dtStdNachweis.Rows)
                {

                    TableRow row = new TableRow();
                    row.Background = myBrush.sB.main_Background;
                    row.Foreground = myBrush.sB.main_Foreground;
                    row.FontWeight = myBrush.sB.fontWeight;
                    row.FontSize = myBrush.sB.dFontSizeBericht;
                    // bFirst is reset for every data row, so a failing hours value shows its
                    // message at most once for that row.
                    bool bFirst = true;
                    StringBuilder sb = new StringBuilder();
                    for (int iLoopCol = 0; iLoopCol < dtStdNachweis.Columns.Count; iLoopCol++)
                    {
                        string strTemp = "";

                        // Source columns map to five cells: 0 date, 1 and 2 joined into one name
                        // cell, 3 and 4 as text, 5 as hours. Other columns are skipped.
                        switch (iLoopCol)
                        {
                            // Column 1 only fills the buffer and adds no cell; column 2 then emits
                            // the joined text, e.g. "Meier" and "Hans" give "Meier, Hans".
                            case 1:
                                sb.Append(dr[iLoopCol].ToString().Trim());
                                continue;
                            case 2:
                                // The comma goes in only when column 1 had text, so an empty
                                // column 1 yields just the column 2 value.
                                if (sb.Length > 0) { sb.Append(", "); }
                                sb.Append(dr[iLoopCol].ToString().Trim());
                                strTemp = sb.ToString();
                                break;
                            case 3: strTemp = dr[iLoopCol].ToString().Trim(); break;
                            case 4: strTemp = dr[iLoopCol].ToString().Trim(); break;
                            case 5:
                                // Hours that cannot be converted count as 0 for this row and for
                                // every total, so the report still completes.
                                try
                                {
                                    sSummeSort.mStdNetto = System.Convert.ToDecimal(dr[iLoopCol]);
                                }
                                catch (Exception ex)
                                {
                                    sSummeSort.mStdNetto = 0.00M;
                                    if (bFirst)
                                    {
                                        ClassStaticMsg.doMessage(ex.Message, "Fehler beim Stunden formatieren");
                                        bFirst = false;
                                    }
                                }
                                // N2 formats with the current culture, two decimals and group
                                // separators, e.g. 1234.5 under en-US becomes "1,234.50".
                                strTemp = sSummeSort.mStdNetto.ToString("N2"); break;
                            case 0:
                                // A null date shows an empty cell instead of failing in the
                                // conversion below.
                                if (dr.IsNull(iLoopCol)) { strTemp = string.Empty; break; }
                                DateTime dtTemp = System.Convert.ToDateTime(dr[iLoopCol]);
                                strTemp = dtTemp.ToShortDateString();
                                break;
                            default: continue;
                        }
                        TableCell cell = new TableCell(new Paragraph(new Run(strTemp)));
                        cell.BorderBrush = myBrush.sB.cell_Border;
                        cell.BorderThickness = myBrush.sB.tMainThickness;
                        row.Cells.Add(cell);
                    }
                    // The grand total is updated before the grouping logic, so every row counts
                    // even when its group key falls back to a placeholder.
                    sSummeGesamt.mStdNetto += sSummeSort.mStdNetto;
                    sSummeGesamt.mStdBrutto += sSummeSort.mStdBrutto;

                    // The first row (counter 0) and every second row after it get the alternate
                    // background.
                    if (iCounterRow % 2 == 0)
                    {
                        row.Background = myBrush.sB.row_Alternate;
                    }
                    iCounterRow++;



                    // The group key follows the chosen sort mode: the column 3 text, the short
                    // date, the month name plus year, or the two name columns. This code only
                    // detects a change of key, so the query must already return rows ordered by
                    // that key for the groups to be contiguous.
                    switch (sParam.EStdNachweis_Sortierung)
                    {
                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_arbgang:
                            strSortPos = dr[3].ToString();
                            break;

                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_datum:
                            {
                                try // Parsing goes wrong if date is empty
                                {
                                    strSortPos = System.Convert.ToDateTime(dr[0]).ToShortDateString();
                                }
                                catch (Exception ex)
                                {
                                    // An unparsable date puts the row under the fixed key "Datum",
                                    // and the error is logged instead of shown.
                                    strSortPos = "Datum";
                                    ClassLogger.Log(MethodBase.GetCurrentMethod().Name, "Unerwarteter Fehler", ex.Message);
                                }
                            }
                            break;
                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_monat:
                            try // Parsing goes wrong if date is empty
                            {
                                DateTime dtTemp = Convert.ToDateTime(dr[0]);
                                // The month name comes from the current culture, e.g. March 2023
                                // gives "March 2023" under en-US.
                                strSortPos = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dtTemp.Month) + " " + dtTemp.Year.ToString();
                            }
                            catch (Exception ex)
                            {
                                strSortPos = "Monat";
                                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, "Unerwarteter Fehler", ex.Message);
                            }
                            break;
                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_mitarbeiter:
                            strSortPos = dr[1].ToString() + ", " + dr[2].ToString();
                            break;
                    }
                    // Same key: add this row's hours to the running group total.
                    if (strOldSortPos.Equals(strSortPos))
                    {
                        sSummePos.mStdNetto += sSummeSort.mStdNetto;
                        sSummePos.mStdBrutto += sSummeSort.mStdBrutto;
                    }
                    else
                    {
                        // First row: start the group total from this row without emitting a
                        // subtotal.
                        if (string.IsNullOrEmpty(strOldSortPos))
                        {
                            sSummePos.mStdNetto = sSummeSort.mStdNetto;
                            sSummePos.mStdBrutto = sSummeSort.mStdBrutto;
                        }
                        else
                        {
                            // Sortmerkmal summieren
                            TableRow rowSum = myGetSummenRow("Summe", strOldSortPos, sSummePos, nrColumns); if (rowSum != null) { trg.Rows.Add(rowSum); }

                            // Abstandszeile
                            trg.Background = myBrush.sB.grp_Background;
                            trg.Foreground = myBrush.sB.grp_Foreground;
                            trg.FontWeight = FontWeights.Heavy;

                            trg.Rows.Add(myGetRow_Empty(nrColumns));

                            // The new group total starts with this row's hours.
                            sSummePos.mStdNetto = sSummeSort.mStdNetto;
                            sSummePos.mStdBrutto = sSummeSort.mStdBrutto;

                        }
                        // sortierungsmerkmal speichern
                        strOldSortPos = strSortPos;

                    }

                    // The data row is added after any subtotal, which keeps the subtotal above the
                    // first row of the next group.
                    trg.Rows.Add(row);

                }

                // letzte Summenposition
                TableRow rowSum2 = myGetSummenRow("Summe", strSortPos, sSummePos, nrColumns); if (rowSum2 != null)
                {
                    rowSum2.Background = myBrush.sB.grp_Background;
                    rowSum2.Foreground = myBrush.sB.grp_Foreground;
                    rowSum2.FontWeight = FontWeights.Heavy;
                    trg.Rows.Add(rowSum2);
                }

                // Abstandszeile
                trg.Rows.Add(myGetRow_Empty(nrColumns));

                // Gesamt
                TableRow row2 = myGetSummenRow("Gesamt", string.Empty, sSummeGesamt, nrColumns);
                if (row2 != null)
                {

                    row2.Background = myBrush.sB.grp_Background;
                    row2.Foreground = myBrush.sB.grp_Foreground;
                    row2.FontWeight = FontWeights.Heavy;
                    row2.FontSize = myBrush.sB.dFontSizeGesamtSumme;
                }

                trg.Rows.Add(row2);

                dtStdNachweis.Dispose();

            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, "Unerwarteter Fehler", ex.Message);
            }

            return trg;
        }
        /// <summary>
        /// Builds a five-cell total row aligned with the detail columns: label, two blanks, group
        /// text under column 3, hours under column 4. It uses the group border thickness and always
        /// returns a row.
        /// </summary>
        private TableRow myGetSummenRow(string strSumme, string strText, s_summe sStd, int nrColumns)
        {
            TableRow row = new TableRow();


            for (int iLoop = 0; iLoop < nrColumns; iLoop++)
            {
                string strTemp = "";

                switch (iLoop)
                {
                    case 0: strTemp = strSumme; break;
                    case 1: strTemp = string.Empty; break;
                    case 2: strTemp = string.Empty; break;
                    case 3: strTemp = strText; break;
                    // Only the net hours are printed, with the same culture-dependent two-decimal
                    // format as the detail rows.
                    case 4: strTemp = sStd.mStdNetto.ToString("N2"); break;
                    default: continue;
                }
                TableCell cell = new TableCell(new Paragraph(new Run(strTemp)));
                cell.BorderBrush = myBrush.sB.cell_Border;
                cell.BorderThickness = myBrush.sB.tGrpThickness;
                row.Cells.Add(cell);
            }

            return row;

        }

        /// <summary>
        /// Full-width footer with a fixed prefix and the current date and time, both formatted in
        /// the current culture.
        /// </summary>
        private TableRow getRowFooter(int nrColumns)
        {
            TableRow row = new TableRow();

            TableCell cell = new TableCell();
            cell.ColumnSpan = nrColumns;
            Paragraph par = new Paragraph(new Run("V60-08 150922 - Gedruckt am " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()));
            cell.Blocks.Add(par);
            row.Cells.Add(cell);

            row.Foreground = myBrush.sB.main_Foreground;
            row.Background = myBrush.sB.main_Background;
            row.FontWeight = FontWeights.Light;
            row.FontSize = myBrush.sB.dFontSizeGedrucktAm;

            return row;
        }
    }
}
