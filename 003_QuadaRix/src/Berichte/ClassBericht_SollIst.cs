/*
 * Builds a WPF flow-document Table for a target-versus-actual hours report. myFillTable is the
 * entry point. It sets up to seven star-sized columns, then adds a title group, a column-header
 * group and the detail group from myGetRowDetails. That method loads a System.Data.DataTable
 * chosen by the report type, turns each data row into a table row and returns the target, actual
 * and difference sums through out parameters. Those sums feed a total row, which is appended with
 * a blank row and a footer only when the detail step reports a nonzero column count.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using QuadaRix.db;

namespace QuadaRix.Berichte
{
    class ClassBericht_SollIst
    {
        // ++++++++++++++++++++++++++++
        // Tabellenblätter
        // ++++++++++++++++++++++++++++
        private static ClassBericht_Parameter.s_paramBericht sParam;
        private ClassBrushes myBrush;
        /// <summary>
        /// Set from the header name count in myFillTable and reused for the spans of the blank,
        /// title, footer and remark rows, so myFillTable must run before those helpers.
        /// </summary>
        private int nrColsBericht = 0;
        /// <summary>
        /// Must run before myFillTable, because the static report parameters stored here are read
        /// by the title and detail builders.
        /// </summary>
        public ClassBericht_SollIst(ClassBericht_Parameter.s_paramBericht sParameter)
        {
            // Soll vs. Ist
            sParam = sParameter;
            myBrush = new ClassBrushes();
        }

        /// <summary>
        /// The order of row groups added to the Table is the order they render: title, header,
        /// details.
        /// </summary>
        public Table myFillTable(ClassBericht_Parameter.s_paramBericht sParam)
        {

            // Only for this sort mode, doSetDatumLetzteStdZettel runs on a new order object before
            // any data is read. The same mode later makes column 3 show the start date plus the
            // date from data column 11.
            if (sParam.ESollIst_Sortierung == ClassBericht_Parameter.e_sort_soll_ist.enu_sort_ruhende_auft)
            {
                ClassAuftrag oAuftrag = new ClassAuftrag();
                oAuftrag.doSetDatumLetzteStdZettel();
            }

            Table mSollIst = new Table();
            
            string[] strHdrName = ClassTexte.getHdrNamen_SollIst(sParam);
            // The header texts decide the column count used for spans, but only indices 0 to 6 get
            // a TableColumn below.
            nrColsBericht = strHdrName.Length;
            
            for (int i = 0; i < nrColsBericht; i++)
            {
                TableColumn tc = new TableColumn();
                long width = 0;

                // Case 5 is listed before case 4 only in text order, and each case sets its own
                // width. Any index above 6 hits default and continues, so no column is added for
                // it.
                switch (i)
                {
                    case 0:
                        width = 6; break;     // Auftragsnummer
                    case 1:
                        width = 11; break;     // Bezeichnung
                    case 2:
                        width = 9; break;     // Tätigkeit
                    case 3:
                        width = 14; break;     // Zeitraum / Ende
                    case 5:
                        width = 5; break;     // Ist
                    case 4:
                        width = 5; break;     // Soll
                    case 6:
                        width = 6; break;     // Soll < 100
                    default:
                        continue;
                }

                // Star units are proportional. The seven widths add up to 56, so Bezeichnung (11)
                // gets about 11/56, roughly 20 percent, of the table width.
                tc.Width = new GridLength(width, GridUnitType.Star);
                mSollIst.Columns.Add(tc);
            }

            // Hauptteil vor Header
            TableRowGroup tgMain = new TableRowGroup();
            mSollIst.RowGroups.Add(tgMain);
            // The title row and the blank row each hold a single cell spanning all header columns.
            tgMain.Rows.Add(myGetRow_BerichtHeader(nrColsBericht));
            tgMain.Rows.Add(mGetRow_Empty(nrColsBericht));
            // Erst Header
            TableRowGroup tgHeader = myGetRow_Header(ref strHdrName);
            // dann Empty-Row
            tgHeader.Rows.Add(mGetRow_Empty(nrColsBericht));
            mSollIst.RowGroups.Add(tgHeader);


            // Report-Rows: von .DataTable klönen
            decimal mSummeSollStd, mSummeIstStd, mSummeDiffStd;
            int iColsDataTable;
            // The three sums and the column count come back through out parameters. A column count
            // of zero means no data or no rows, and the summary rows are then skipped.
            TableRowGroup tgReportRows = myGetRowDetails(out mSummeSollStd, out mSummeIstStd, out mSummeDiffStd, out iColsDataTable);

            // With no data only the "Keine Daten" row shows, with no total row and no footer.
            if (iColsDataTable > 0)
            {

                // Leere Zeile
                tgReportRows.Rows.Add(mGetRow_Empty(nrColsBericht));

                // Summen von Stunden
                tgReportRows.Rows.Add(myGetTotalRow(mSummeSollStd, mSummeIstStd, mSummeDiffStd, iColsDataTable));

                // Leere Zeile
                tgReportRows.Rows.Add(mGetRow_Empty(nrColsBericht));
                // Footer
                tgReportRows.Rows.Add(getRowFooter(nrColsBericht));
            }

            mSollIst.RowGroups.Add(tgReportRows);

            return mSollIst;
        }

        /// <summary>
        /// Title row with one centred, bold cell spanning iColumns. It shows the report's end date
        /// from the static parameters in the short date format of the current culture.
        /// </summary>
        private TableRow myGetRow_BerichtHeader(int iColumns)
        {
            TableRow tr = new TableRow()
            {
                Foreground = myBrush.sB.mainHeader_Foreground,
                Background = myBrush.sB.mainHeader_Background,
                FontSize = myBrush.sB.dFontSizeMainHdr,
                FontWeight = FontWeights.Bold
            };

            TableCell tc = new TableCell();
            {
                // The value is already an int. Convert.ToInt32 leaves it unchanged.
                tc.ColumnSpan = Convert.ToInt32(iColumns);
                tc.BorderBrush = myBrush.sB.cell_Border;
                tc.BorderThickness = myBrush.sB.tMainThickness;
                tc.Blocks.Add(new Paragraph(new Run("Soll-Ist-Vergleich am  " + sParam.DtDatumBis.ToShortDateString())));
                tc.TextAlignment = TextAlignment.Center;
            }

            tr.Cells.Add(tc);

            return tr;
        }

        /// <summary>
        /// Spacer row with one empty cell across iColumns. It is used between title, header,
        /// details, totals and footer.
        /// </summary>
        private TableRow mGetRow_Empty(int iColumns)
        {
            TableRow tr = new TableRow();
            TableCell tc = new TableCell();
            tc.ColumnSpan = Convert.ToInt32(iColumns);
            tr.Cells.Add(tc);
            return tr;
        }

        /// <summary>
        /// One bold row with one bordered cell per header name, in array order. The ref modifier
        /// does not change the array here.
        /// </summary>
        private TableRowGroup myGetRow_Header(ref string[] strColumnNames)
        {
            TableRowGroup reportRow_Header = new TableRowGroup();

            // Hdr mit Columns-Namen
            TableRow hdrRow_ColumnNames = new TableRow();
            hdrRow_ColumnNames.Background = myBrush.sB.main_Background;
            hdrRow_ColumnNames.Foreground = myBrush.sB.main_Foreground;
            hdrRow_ColumnNames.FontSize = myBrush.sB.dFontSizeHdr;
            hdrRow_ColumnNames.FontWeight = FontWeights.Bold;

            for (short i = 0; i < strColumnNames.Length; i++)
            {
                TableCell tc = new TableCell(new Paragraph(new Run(strColumnNames[i])));
                tc.BorderBrush = myBrush.sB.cell_Border;
                tc.BorderThickness = myBrush.sB.tMainThickness;
                hdrRow_ColumnNames.Cells.Add(tc);
            }

            reportRow_Header.Rows.Add(hdrRow_ColumnNames);

            return reportRow_Header;
        }

        // Detail-Daten
        private TableRowGroup myGetRowDetails(out decimal mSummeSollStd, out decimal mSummeIstStd, out decimal mSummeDiffStd, out int iColsDataTable)
        {
            // All out parameters are set first, so callers get zeros if the method returns early
            // through the default branch of the report type switch.
            mSummeSollStd = 0.0M;  // decimal mit Genauigkeit
            mSummeIstStd = 0.0M;
            mSummeDiffStd = 0.0M;
            iColsDataTable = 0;

            var tgReportRows = new TableRowGroup();

            try
            {
                // Which data source fills this table depends on ETypSollIst.
                System.Data.DataTable dt_Soll_Ist = null;

                switch (sParam.ETypSollIst)
                {
                    case ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_normal:
                        System.Data.DataTable temp = null;
                        // The normal report gets two tables. Merge copies the second table's rows
                        // into the first, after which the second is disposed and only dt_Soll_Ist
                        // is used.
                        ClassBericht_SollIst_DataTable_Aft oDT = new ClassBericht_SollIst_DataTable_Aft(sParam);
                        oDT.doGetDataTables(out dt_Soll_Ist, out temp);
                        dt_Soll_Ist.Merge(temp);
                        temp.Dispose();
                        break;

                    case ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_oberauftrag:
                        // The parent-order variant fills dt_Soll_Ist with a single call.
                        ClassBericht_SollIst_DataTable_OberAft oDTOAft = new ClassBericht_SollIst_DataTable_OberAft(sParam);
                        oDTOAft.doGetDtOberAft(out dt_Soll_Ist);
                        break;

                    case ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_mitarbeiter:
                        break;

                    default:
                        return tgReportRows;
                }

                // Runs after loading and before rendering, so the rows are built from the
                // in-memory DataTable only.
                ClassStaticDB.closeConnection();
                        
                // One less than the data column count. myGetTotalRow loops up to this bound, so a
                // 13-column table gives indices 0 to 11 in the total row.
                iColsDataTable = dt_Soll_Ist.Columns.Count - 1;

                // detail-body-rows in die table
                tgReportRows.Background = myBrush.sB.main_Background;
                tgReportRows.Foreground = myBrush.sB.main_Foreground;
                tgReportRows.FontWeight = myBrush.sB.fontWeight;
                int counter = 0;

                // An empty result becomes a single "Keine Daten" row. Resetting iColsDataTable to
                // 0 then tells myFillTable to leave out totals and footer.
                if(dt_Soll_Ist.Rows.Count == 0)
                {
                    TableRow trOhneErgebnis = new TableRow();
                    
                    TableCell tcOhne = new TableCell(new Paragraph(new Run("Keine Daten")));
                    tcOhne.RowSpan = 3;
                    trOhneErgebnis.Cells.Add(tcOhne);
                    tgReportRows.Rows.Add(trOhneErgebnis);

                    iColsDataTable = 0;
                }
                else
                { 
                    foreach (System.Data.DataRow dtRow in dt_Soll_Ist.Rows)
                    {
                        TableRow trReportRowItem = new TableRow();

                        // The Bezeichnung cell joins data columns 1 and 2 with a space and is
                        // shown at column 2. Column 1 itself gets no cell.
                        System.Text.StringBuilder strBez = new System.Text.StringBuilder(dtRow[1].ToString());
                        strBez.Append(" ").Append(dtRow[2].ToString());

                        String sN    = dtRow[0].ToString();
                        String strAnBez = dtRow[4].ToString();
                        Decimal dbSoll;
                        // A null (DBNull) or non-numeric Soll value makes Convert throw, and the
                        // value then counts as 0 in both the cell and the sum.
                        try
                        {
                            dbSoll = Convert.ToDecimal(dtRow[6]);
                        }
                        catch(Exception)
                        {
                            dbSoll = 0.0M;
                        }

                        Decimal dbSt = 0.0M;
                        try
                        {
                            // Ist comes from column 5 and Soll from column 6, with the same
                            // fallback to 0.
                            dbSt = Convert.ToDecimal(dtRow[5]);
                        }
                        catch (Exception) 
                        {
                            dbSt = 0.0M;
                        }

                        // Column 8 is compared to "1" when the Diff cell is built.
                        string sb = dtRow[8].ToString();
                        string dtStart;
                        try
                        {
                            // A missing or unparsable start date becomes an empty string, not an
                            // error.
                            dtStart = Convert.ToDateTime(dtRow[3]).ToShortDateString();
                        }
                        catch(Exception) 
                        {
                            dtStart = String.Empty;
                        }
                        string strDatumLetzteStd;      // Datum, wann letzte Stunden auf diesen Auftrag gebucht sind
                        try
                        {
                            // Column 11 is used only in the ruhende_auft sort mode, for the date
                            // after the slash in column 3. It falls back to empty the same way.
                            strDatumLetzteStd = Convert.ToDateTime(dtRow[11]).ToShortDateString();
                        }
                        catch(Exception)
                        {
                            strDatumLetzteStd = String.Empty;
                        }
                        string strBemerkung = dtRow[9].ToString();

                        // Spalten der Berichtszeile
                        for (int iBerichtColTabelle = 0; iBerichtColTabelle < dt_Soll_Ist.Columns.Count; iBerichtColTabelle++)
                        {
                            // Bericht
                            string cellValue = String.Empty;

                            // Each data row gives cells for indices 0, 2, 3, 4, 5, 6 and 7, which
                            // is seven cells, matching the seven defined columns. Index 1 and
                            // anything above 12 fall to default and are skipped.
                            switch(iBerichtColTabelle) 
                            {
                                case 8:
                                case 9:       // Bemerkung
                                case 10:
                                case 11:
                                // Columns 8 to 12 feed other cells or the remark row and get no
                                // cell of their own.
                                case 12: continue;

                                case 2:     cellValue = strBez.ToString(); break;
                                case 0:     cellValue = sN; break;     // Auftrags-Nr
                                case 4:     cellValue = strAnBez; break;  // Anlage-Bez
                                case 6:     // Soll
                                    cellValue = dbSoll.ToString("N2");
                                    mSummeSollStd += dbSoll;
                                    break;

                                case 5:     // Ist
                                    cellValue = dbSt.ToString("N2");
                                    mSummeIstStd += dbSt;
                                    break;

                                case 7:     // Diff
                                    // When column 8 is "1", the cell shows "Nachweis" and nothing
                                    // is added to the difference sum, though Soll and Ist still
                                    // are. Otherwise Soll 8 and Ist 5.5 show "2.50" and add 2.50
                                    // to the sum.
                                    if (sb.Equals("1"))
                                    {
                                        cellValue = "Nachweis";
                                    }
                                    else
                                    {
                                        decimal summeT = dbSoll - dbSt;
                                        cellValue = summeT.ToString("N2");
                                        mSummeDiffStd += summeT;
                                    }
                                    break;

                                case 3:     // Beginn / ggfs Ende
                                    // Example: start 03.01 with last booking 17.02 shows as "03.01
                                    // / 17.02", or "03.01 / " when the booking date is missing.
                                    if (sParam.ESollIst_Sortierung == ClassBericht_Parameter.e_sort_soll_ist.enu_sort_ruhende_auft)
                                    {
                                        // Beginn und neu Datum von letzter Buchung
                                        cellValue = dtStart + " / " + strDatumLetzteStd;
                                    }
                                    else
                                    { 
                                        cellValue = dtStart;
                                    }
                                    break;

                                default: continue;
                            }

                            TableCell tc = new TableCell(new Paragraph(new Run(cellValue)));
                            tc.BorderBrush = myBrush.sB.cell_Border;
                            tc.BorderThickness = myBrush.sB.tMainThickness;

                            trReportRowItem.Cells.Add(tc);
                        }
                        
                        // Zebrastreifen
                        if (counter % 2 == 0)
                        {
                            // counter starts at 0, so the first, third and every other
                            // odd-numbered data row get the alternate background.
                            trReportRowItem.Background = myBrush.sB.row_Alternate;
                        }

                        tgReportRows.Rows.Add(trReportRowItem);

                        // Wenn es auch Memos gibt, die Bemerkung in die nächste Zeile
                        if (sParam.BemerkungsFeldAnzeigen && (!string.IsNullOrWhiteSpace(strBemerkung)))
                        {
                            // Built only when remarks are switched on and the remark is not blank.
                            // The row goes directly under its data row.
                            TableRow trBemerkungsFeld = new TableRow();

                            TableCell tmpBericht0 = new TableCell();
                            tmpBericht0.ColumnSpan = 3;
                            Paragraph para = new Paragraph(new Run(string.Empty));
                            tmpBericht0.BorderBrush = myBrush.sB.cell_Border;
                            tmpBericht0.BorderThickness = myBrush.sB.tMainThickness;
                            tmpBericht0.Blocks.Add(para);
                            trBemerkungsFeld.Cells.Add(tmpBericht0);

                            tmpBericht0 = new TableCell();
                            // The first cell is an empty spacer over three columns. The remark
                            // fills the remaining nrColsBericht minus 3 columns, so the row spans
                            // the full header width.
                            tmpBericht0.ColumnSpan = nrColsBericht - 3;
                            para = new Paragraph(new Run(strBemerkung));
                            tmpBericht0.BorderBrush = myBrush.sB.cell_Border;
                            tmpBericht0.BorderThickness = myBrush.sB.tMainThickness;
                            tmpBericht0.Blocks.Add(para);
                            trBemerkungsFeld.Cells.Add(tmpBericht0);

                            // The same counter test as the data row keeps the remark in the same
                            // stripe as its record, because counter only increments after both
                            // rows.
                            if (counter % 2 == 0)
                            {
                                trBemerkungsFeld.Background = myBrush.sB.row_Alternate;
                            }

                            tgReportRows.Rows.Add(trBemerkungsFeld);
                        }
                        
                        counter++;
                    }
                }

                // wieder aufräumen
                dt_Soll_Ist.Dispose();
                // The DataTable has been disposed by this point, and the caller uses only the
                // returned row group.
                return tgReportRows;
            }
            catch (Exception ex)
            {
                // Any failure is logged with the method name, shown to the user and rethrown, so
                // myFillTable does not return a partial table.
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                throw;
            }
        }


        private TableRow myGetTotalRow(decimal mSummeSollStd, decimal mSummeIstStd, decimal mSummeDiffStd, int iColsDataTable)
        {
            TableRow row = new TableRow();

            // The bound is the data column count minus 1, not the report column count. With 13
            // data columns the loop covers indices 0 to 11.
            for (int i = 0; i < iColsDataTable; i++)
            {
                string cellValue = String.Empty;

                // Cells are made for 0, 2 to 7, the same indices as the detail rows, so the totals
                // line up under Soll (6), Ist (5) and Diff (7). Indices 2 to 4 get empty cells.
                switch (i)
                {
                    case 0: cellValue = "Summe"; break;  // Auftragsnr
                    case 6: cellValue = mSummeSollStd.ToString("N2"); break;
                    case 5: cellValue = mSummeIstStd.ToString("N2"); break;
                    case 7: cellValue = mSummeDiffStd.ToString("N2"); break;
                    case 2: // Bezeichnung
                    case 3: // Beginn
                    case 4: // Anlagen-Beztg
                        break;
                    // Index 1 and indices above 7 add no cell, just as the detail rows skip index
                    // 1 and 8 to 12.
                    default: continue;
                }

                TableCell tc = new TableCell(new Paragraph(new Run(cellValue)));
                tc.BorderBrush = myBrush.sB.cell_Border;
                tc.BorderThickness = myBrush.sB.tMainThickness;

                row.Cells.Add(tc);
            }

            return row;
        }

        /// <summary>
        /// erzeugt einen Footer für die Tables
        /// </summary>
        /// <param name="iColumns">Anzahl der Spalten</param>
        /// <returns></returns>
        private TableRow getRowFooter(int iColumns) 
        {
            TableRow footerReport = new TableRow();

            TableCell cell = new TableCell();
            cell.ColumnSpan = iColumns;
            // The timestamp is taken when the table is built, not when it is printed, in the short
            // date and time formats of the current culture.
            Paragraph para = new Paragraph(new Run("V60-08 150922 - Gedruckt am " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()));
            cell.Blocks.Add(para);
            footerReport.Cells.Add(cell);

            footerReport.Foreground = myBrush.sB.main_Foreground;
            footerReport.Background = myBrush.sB.main_Background;

            footerReport.FontWeight = FontWeights.Light;
            footerReport.FontSize = myBrush.sB.dFontSizeGedrucktAm;

            return footerReport;
        }
    }
}
