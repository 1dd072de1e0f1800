/*
 * Builds a WPF flow-document Table for the order list report from the shared report parameters.
 * myFillTable drives the build: it sets the column layout, then adds the title row, the
 * column-name row, the data rows with a totals row, and finally the parameter lines and a footer.
 * The data rows come from one or two stored queries. The Soll, Ist and Diff sums gathered while
 * the data rows are built are passed back through out parameters to the totals row. nrColsBericht
 * is set at the start of myFillTable and read by every later builder, so myFillTable must run
 * before the other methods. The static myFormatDataTableAuftliste is separate: it rounds and
 * recalculates the same column positions in a DataTable.
 */
using gh_lib;
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using QuadaRix.db;

namespace QuadaRix.Berichte
    {
    internal class ClassBericht_AuftragsListe
        {
        /// <summary>
        /// Static field, so every instance reads the parameters passed to the most recently
        /// constructed instance, not the ones it was created with.
        /// </summary>
        private static ClassBericht_Parameter.s_paramBericht sParam;
        private ClassBrushes myBrush;
        /// <summary>
        /// Count of header names; used as the column span for full-width rows and to size the
        /// remark cell, so it is valid only after myFillTable has assigned it.
        /// </summary>
        private int nrColsBericht;

        public ClassBericht_AuftragsListe(ClassBericht_Parameter.s_paramBericht sParameter)
            {
            sParam = sParameter;
            myBrush = new ClassBrushes();
            }

        /// <summary>
        /// Each call builds a new Table and queries the database through myGetRowDetails, so the
        /// call can throw when that query fails.
        /// </summary>
        public Table myFillTable()
            {
            Table table = new System.Windows.Documents.Table();
            // Kopf-Zeile
            string[] strTableHeaderNames = ClassTexte.getHdrNamen_AuftragsListe();
            // Every full-width row built below spans this many columns.
            nrColsBericht = strTableHeaderNames.Length;

            // Table Columns 
            int iColumnCount = nrColsBericht + 3;
            // The loop runs over nrColsBericht + 3 indices, but the switch adds a column only for
            // indices 0, 1, 3, 4, 5, 6, 7 and 10. Any other index adds none.
            for (int iCol = 0; iCol < iColumnCount; iCol++)
                {
                TableColumn tableColumn = new System.Windows.Documents.TableColumn();
                long lColWidth = 0;
                // Widths are star units and relative to each other. If all eight cases are
                // reached, the units total 56, and the column at index 4 gets 13/56 of the table
                // width.
                switch (iCol)
                    {
                    case 0:
                        {
                        lColWidth = 5;
                        break;
                        }
                    case 1:
                        {
                        lColWidth = 10;
                        break;
                        }
                    case 3:
                        {
                        lColWidth = 7;
                        break;
                        }
                    case 4:
                        {
                        lColWidth = 13;
                        break;
                        }
                    case 6:
                        {
                        lColWidth = 4;
                        break;
                        }
                    case 5:
                        {
                        lColWidth = 4;
                        break;
                        }
                    case 7:
                        {
                        lColWidth = 5;
                        break;
                        }
                    case 10:
                        {
                        lColWidth = 8;
                        break;
                        }
                    // continue skips the Add below, so no column is created for this index.
                    default:
                        continue;
                    }
                // GridUnitType.Star divides the available width in proportion to lColWidth rather
                // than using fixed device units.
                tableColumn.Width = new System.Windows.GridLength(lColWidth, System.Windows.GridUnitType.Star);
                table.Columns.Add(tableColumn);
                }

            // Berichtskopf
            TableRowGroup mTableRowGroup_Kopf = new System.Windows.Documents.TableRowGroup();
            table.RowGroups.Add(mTableRowGroup_Kopf);
            // The title row is followed by an empty spacer row. Both span nrColsBericht columns.
            mTableRowGroup_Kopf.Rows.Add(myGetRow_BerichtHeader(nrColsBericht));
            mTableRowGroup_Kopf.Rows.Add(mGetRow_Empty(nrColsBericht));

            // Column Names
            TableRowGroup tableRowGroupCellNames = myGetRow_Header(ref strTableHeaderNames);
            // A spacer row is appended to the same group, directly under the column names.
            tableRowGroupCellNames.Rows.Add(mGetRow_Empty(nrColsBericht));
            table.RowGroups.Add(tableRowGroupCellNames);

            // Daten
            // Summe Std und ...
            TableRowGroup tableRowGroupData = myGetRowDetails(
                out decimal mSummeSollStd,
                out decimal mSummeIstStd,
                out decimal mSummeDiffStd,
                out int iColsDataTable);
            // Summenzeile
            tableRowGroupData.Rows.Add(mGetRow_Empty(nrColsBericht));
            // The totals row receives the sums accumulated while the data rows were built. If
            // there was no data, the sums and iColsDataTable are all 0, and the totals row has no
            // cells.
            tableRowGroupData.Rows.Add(myGetTotalRow(mSummeSollStd, mSummeIstStd, mSummeDiffStd, iColsDataTable));
            table.RowGroups.Add(tableRowGroupData);

            // Footer / Fussleiste
            TableRowGroup mTableRowGroup_Parameter = getRowWithParameters();
            // getRowWithParameters already starts with a spacer row, so one spacer separates the
            // totals from the parameter lines and another separates the parameter lines from the
            // footer.
            mTableRowGroup_Parameter.Rows.Add(mGetRow_Empty(nrColsBericht));
            mTableRowGroup_Parameter.Rows.Add(getRowFooter(nrColsBericht));
            table.RowGroups.Add(mTableRowGroup_Parameter);

            return table;
            }

        /// <summary>
        /// The title row reads "Auftragsliste" followed by the end date in short date format.
        /// Convert.ToDateTime throws if DtDatumBis cannot be converted.
        /// </summary>
        private TableRow myGetRow_BerichtHeader(int iColumns)
            {
            // Zeile
            TableRow tableRow_Header_01 = new System.Windows.Documents.TableRow();
            tableRow_Header_01.Foreground = myBrush.sB.mainHeader_Foreground;
            tableRow_Header_01.Background = myBrush.sB.mainHeader_Background;
            tableRow_Header_01.FontSize = myBrush.sB.dFontSizeMainHdr;
            tableRow_Header_01.FontWeight = System.Windows.FontWeights.Bold;
            // Zelle
            TableCell tableCell_Header_01 = new System.Windows.Documents.TableCell();
            // A single cell spans the whole report width and carries the title.
            tableCell_Header_01.ColumnSpan = System.Convert.ToInt32(iColumns);
            tableCell_Header_01.BorderBrush = myBrush.sB.cell_Border;
            tableCell_Header_01.BorderThickness = myBrush.sB.tMainThickness;
            // Settings
            System.Text.StringBuilder builder = new System.Text.StringBuilder("Auftragsliste ");
            builder.Append(Convert.ToDateTime(sParam.DtDatumBis).ToShortDateString());
            // Aktionen
            tableCell_Header_01.Blocks.Add(new Paragraph(new Run(builder.ToString())));
            tableCell_Header_01.TextAlignment = System.Windows.TextAlignment.Center;
            // Zuweisen
            tableRow_Header_01.Cells.Add(tableCell_Header_01);
            return tableRow_Header_01;
            }

        /// <summary>
        /// Builds a spacer row made of one empty cell that spans iColumns columns.
        /// </summary>
        private TableRow mGetRow_Empty(int iColumns)
            {
            // Zeile (Leere Zeile)
            TableRow tableRow_empty_2 = new System.Windows.Documents.TableRow();
            // Zelle ( Leere Zelle )
            TableCell tableCell_empty = new System.Windows.Documents.TableCell();
            tableCell_empty.ColumnSpan = Convert.ToInt32(iColumns);
            // Zuweisen
            tableRow_empty_2.Cells.Add(tableCell_empty);
            return tableRow_empty_2;
            }

        /// <summary>
        /// Builds a row group with a single bold row holding one bordered cell per header name, in
        /// array order. No column span is set, so cell i falls into table column i.
        /// </summary>
        private TableRowGroup myGetRow_Header(ref string[] strColumnNames)
            {
            // Zeile ( Spalten Überschriften )
            TableRowGroup tableRowGroup = new System.Windows.Documents.TableRowGroup();
            TableRow tableRow_Col_Header = new System.Windows.Documents.TableRow();
            tableRow_Col_Header.Background = myBrush.sB.main_Background;
            tableRow_Col_Header.Foreground = myBrush.sB.main_Foreground;
            tableRow_Col_Header.FontSize = myBrush.sB.dFontSizeHdr;
            tableRow_Col_Header.FontWeight = System.Windows.FontWeights.Bold;
            // Zellen
            for (short i = 0; i < strColumnNames.Length; i++)
                {
                TableCell tableCell_ColName = new System.Windows.Documents.TableCell(new Paragraph(new Run(strColumnNames[i])));
                tableCell_ColName.BorderBrush = myBrush.sB.cell_Border;
                tableCell_ColName.BorderThickness = myBrush.sB.tMainThickness;
                tableRow_Col_Header.Cells.Add(tableCell_ColName);
                }
            // Zuweisen
            tableRowGroup.Rows.Add(tableRow_Col_Header);
            return tableRowGroup;
            }

        /// <summary>
        /// Loads the order rows and turns each into a table row. It also accumulates the totals,
        /// which start at 0 and stay 0 when there is no data. Any exception is logged, shown to the
        /// user and then rethrown to myFillTable.
        /// </summary>
        private TableRowGroup myGetRowDetails(
            out decimal mSummeSollStd,
            out decimal mSummeIstStd,
            out decimal mSummeDiffStd,
            out int iColsDataTable)
            {
            mSummeSollStd = 0;
            mSummeIstStd = 0;
            mSummeDiffStd = 0;
            iColsDataTable = 0;
            try
                {
                ClassMyLib myLib = new ClassMyLib();
                DateTime dtDateEmpty = ClassTool.doGetEmptyDate();
                // Soll und Ist - Aufträge
                OleDbConnection myCon = ClassStaticDB.getConnection();
                // StrQryBericht_TAft is run as given. Column positions 0 to 10 used below assume
                // that query's column order.
                DataTable dtTableDaten = myLib.doFillDataTable(myCon, sParam.StrQryBericht_TAft);
                // Sollte TUnterAft einbeziehen können
                if (!string.IsNullOrEmpty(sParam.StrQryBericht_TUnterAft))
                    {
                    // Rows from the sub-order query are merged into the same table, so that query
                    // must return compatible columns.
                    dtTableDaten.Merge( myLib.doFillDataTable( myCon, sParam.StrQryBericht_TUnterAft ) );
                    }
                    
                // The connection is closed once both queries have run. Everything after this point
                // works on the in-memory tables.
                ClassStaticDB.closeConnection();

                // SOLL und IST - Zeilen  
                TableRowGroup tableRowGroupData = new System.Windows.Documents.TableRowGroup();
                // With no rows, an empty group is returned, and the totals and iColsDataTable stay
                // 0.
                if (dtTableDaten.Rows.Count == 0)// Leere Zeileneintrag ?
                    {
                    dtTableDaten.Dispose();
                    return tableRowGroupData;
                    }

                // Sortieren nach AuftNr
                // Wegen TUnterAft diese Sortierung
                DataView dv = new DataView(dtTableDaten);
                // After the merge, sub-order rows sit behind the main order rows. Sorting by the
                // column named "Auftrag" interleaves them, and ToTable copies the rows in that
                // sorted order.
                dv.Sort = "Auftrag";
                DataTable dtSortiert = dv.ToTable();
                // The last column is excluded. The totals row uses this count as its loop bound.
                iColsDataTable = dtSortiert.Columns.Count - 1;// nur bis Bemerkung
                tableRowGroupData.Background = myBrush.sB.main_Background;
                tableRowGroupData.Foreground = myBrush.sB.main_Foreground;
                tableRowGroupData.FontWeight = myBrush.sB.fontWeight;
                int iCount = 0;
                // iCount counts data rows only, not remark rows, so shading alternates per order
                // even when remark rows are inserted.
                foreach (DataRow drDataRow in dtSortiert.Rows)
                    {
                    TableRow tableRow = new System.Windows.Documents.TableRow();
                    // Vorbereitung
                    StringBuilder strAuftragName_01_02 = new StringBuilder(drDataRow[1].ToString());
                    // The order name shown is columns 1 and 2 joined by a space.
                    strAuftragName_01_02.Append(" ").Append(drDataRow[2].ToString());
                    string strAuftragsNr = drDataRow[0].ToString();
                    string strKundenName = drDataRow[4].ToString();
                    decimal decAuftrag_SollZeit;
                    try
                        {
                        // A value that cannot be converted, such as DBNull, counts as 0 hours.
                        // That keeps the row printable and leaves the sums unaffected.
                        decAuftrag_SollZeit = Convert.ToDecimal(drDataRow[6]);
                        }
                    catch (Exception)
                        {
                        decAuftrag_SollZeit = 0;
                        }
                    decimal decAuftrag_IstZeit;
                    try
                        {
                        decAuftrag_IstZeit = Convert.ToDecimal(drDataRow[5]);
                        }
                    catch (Exception)
                        {
                        decAuftrag_IstZeit = 0;
                        }
                    // When this column holds "1", the Diff cell shows "Nachweis" instead of a
                    // number.
                    string strNachweis = drDataRow[8].ToString();
                    string strDatum;
                    try
                        {
                        // An unconvertible date is shown as an empty cell rather than aborting the
                        // report.
                        DateTime datum = Convert.ToDateTime(drDataRow[3]);
                        strDatum = datum.ToShortDateString();
                        }
                    catch (Exception)
                        {
                        strDatum = string.Empty;
                        }
                    string strBemerkung = drDataRow[9].ToString();
                    string strDtJuengstZtl;
                    DateTime dtJuengstZtl;
                    try
                        {
                        dtJuengstZtl = Convert.ToDateTime(drDataRow[10]);
                        // A date equal to the application's empty-date value is shown as blank.
                        if (dtJuengstZtl.CompareTo(dtDateEmpty) == 0)
                            {
                            strDtJuengstZtl = string.Empty;
                            }
                        else
                            {
                            strDtJuengstZtl = dtJuengstZtl.ToShortDateString();
                            }
                        }
                    catch (Exception)
                        {
                        strDtJuengstZtl = string.Empty;
                        }

                    // Zeilendaten hinzufügen
                    for (int iCol = 0; iCol < dtSortiert.Columns.Count; iCol++)
                        {
                        string strTableCellContent = string.Empty;
                        // Cells are added in ascending data-column order for indices 0, 2, 3, 4,
                        // 5, 6, 7 and 10. Other indices produce no cell, so the displayed order is
                        // No, Auftrag, Datum, Kunde, Ist, Soll, Diff, and then the latest booking
                        // date.
                        switch (iCol)
                            {
                            case 2:// Auftrag                            
                                {
                                strTableCellContent = strAuftragName_01_02.ToString();
                                break;
                                }
                            case 0:// No                            
                                {
                                strTableCellContent = strAuftragsNr;
                                break;
                                }
                            case 4:// Kunde                            
                                {
                                strTableCellContent = strKundenName;
                                break;
                                }
                            case 6:// Soll                            
                                {
                                strTableCellContent = decAuftrag_SollZeit.ToString("N2");
                                // Sums are added only when the loop reaches this column index, so
                                // a result table with seven or fewer columns leaves the sum at 0.
                                mSummeSollStd += decAuftrag_SollZeit;
                                break;
                                }
                            case 5:// Ist                            
                                {
                                strTableCellContent = decAuftrag_IstZeit.ToString("N2");
                                mSummeIstStd += decAuftrag_IstZeit;
                                break;
                                }
                            case 7:// Diff                            
                                {
                                // Rows marked "1" are left out of the Diff total.
                                if (strNachweis.Equals("1"))
                                    {
                                    strTableCellContent = "Nachweis";
                                    }
                                else
                                    {
                                    // Example: Soll 12.5 and Ist 10 give a Diff of 2.50 ("N2"
                                    // format), and 2.5 is added to mSummeDiffStd. Overbooked
                                    // orders give negative values.
                                    decimal decSollIstDiff = decAuftrag_SollZeit - decAuftrag_IstZeit;
                                    strTableCellContent = decSollIstDiff.ToString("N2");
                                    mSummeDiffStd += decSollIstDiff;
                                    }
                                break;
                                }
                            case 3:// Datum                            
                                {
                                strTableCellContent = strDatum;
                                break;
                                }
                            case 10:
                                {
                                strTableCellContent = strDtJuengstZtl;
                                break;
                                }
                            // continue skips the cell creation below, so no empty cell is added
                            // for ignored columns.
                            default:// Ignorieren                            
                                continue;
                            }

                        // Zeilenzellendaten setzen
                        TableCell tableCellRowData = new System.Windows.Documents.TableCell(
                            new Paragraph(new Run(strTableCellContent)));
                        tableCellRowData.BorderBrush = myBrush.sB.cell_Border;
                        tableCellRowData.BorderThickness = myBrush.sB.tMainThickness;

                        // Ende - Zeilenzellenzeiten elemente hinzufügen                        
                        tableRow.Cells.Add(tableCellRowData);
                        }

                    // Jede zweite Zeile
                    if ((iCount % 2) == 0)
                        {
                        // Shading applies when iCount is even, so the first, third, fifth and
                        // later odd-numbered rows are shaded.
                        tableRow.Background = myBrush.sB.row_Alternate;
                        }
                    tableRowGroupData.Rows.Add(tableRow);

                    // zusatzzeile
                    // mit Bemerkung
                    if ((sParam.BemerkungsFeldAnzeigen) && (!string.IsNullOrWhiteSpace(strBemerkung)))
                        {
                        // The optional remark row has an empty cell spanning 3 columns followed by
                        // the remark spanning nrColsBericht - 3 columns. It uses the same iCount
                        // as its data row, so both rows share the same shading.
                        TableRow tableRowInfo = new TableRow();
                        TableCell tableCellInfo = new TableCell();
                        tableCellInfo.ColumnSpan = 3;
                        Paragraph pInfoText = new Paragraph(new Run(string.Empty));
                        tableCellInfo.BorderBrush = myBrush.sB.cell_Border;
                        tableCellInfo.BorderThickness = myBrush.sB.tMainThickness;
                        tableCellInfo.Blocks.Add(pInfoText);
                        tableRowInfo.Cells.Add(tableCellInfo);
                        tableCellInfo = new TableCell();
                        tableCellInfo.ColumnSpan = nrColsBericht - 3;
                        pInfoText = new Paragraph(new Run(strBemerkung));
                        tableCellInfo.BorderBrush = myBrush.sB.cell_Border;
                        tableCellInfo.BorderThickness = myBrush.sB.tMainThickness;
                        tableCellInfo.Blocks.Add(pInfoText);
                        tableRowInfo.Cells.Add(tableCellInfo);

                        // Jede zweite Zeile
                        if (iCount % 2 == 0)
                            {
                            tableRowInfo.Background = myBrush.sB.row_Alternate;
                            }
                        tableRowGroupData.Rows.Add(tableRowInfo);
                        }
                    // Incremented only after the optional remark row, so both rows of one order
                    // use the same parity.
                    iCount++;
                    }
                // The sorted copy, the view and the merged source table are disposed. The returned
                // row group holds only strings, not references to them.
                dtSortiert.Dispose();
                dv.Dispose();
                dtTableDaten.Dispose();
                return tableRowGroupData;
                }
            catch (Exception ex)
                {
                // The message is logged under this object's ToString() and the method name, shown
                // to the user, and then rethrown.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                throw;
                }
            }

        // Werte in DataTable anpassen - bearbeiten          
        public static void myFormatDataTableAuftliste(ref DataTable dtAuftListe)
            {
            // Rewrites each row in place: Soll (column 6) and Ist (column 5) are rounded to 2
            // decimals, Diff (column 7) is recalculated, and the latest booking date (column 10)
            // is normalised. Unconvertible numbers become 0.
            try                
                {
                DateTime dtDateEmpty = ClassTool.doGetEmptyDate();
                foreach (DataRow dr in dtAuftListe.Rows)
                    {
                    // When this column holds "1", Diff is forced to 0 rather than calculated.
                    string lBerechneNeuSollStd = dr[8].ToString();
                    decimal decSollZtStd;
                    try
                        {
                        // Math.Round on a decimal rounds midpoints to even. For example, 3.456
                        // becomes 3.46, but 2.345 becomes 2.34.
                        decSollZtStd = Math.Round(Convert.ToDecimal(dr[6]), 2);
                        }
                    catch (Exception)
                        {
                        decSollZtStd = 0;
                        }
                    decimal decIstZtStd;
                    try
                        {
                        decIstZtStd = Math.Round(Convert.ToDecimal(dr[5]), 2);
                        }
                    catch (Exception)
                        {
                        decIstZtStd = 0;
                        }

                    DateTime dtJuengstZtl;
                    try
                        {
                        dtJuengstZtl = Convert.ToDateTime(dr[10]);
                        // Both the empty-date value and an unconvertible value become
                        // default(DateTime), so later readers need to check only for that single
                        // value.
                        if (dtJuengstZtl.CompareTo(dtDateEmpty) == 0)
                            {
                            dtJuengstZtl = default;
                            }

                        }
                    catch (Exception)
                        {
                        dtJuengstZtl = default;
                        }


                    // Example: Soll 8.00 and Ist 5.50 give Diff 2.50, but a row whose column 8 is
                    // "1" gets Diff 0.
                    if (lBerechneNeuSollStd.Equals("1"))
                        {
                        dr[7] = 0m;
                        }
                    else
                        {
                        decimal decDiffNeu;
                        decDiffNeu = decSollZtStd - decIstZtStd;
                        dr[7] = decDiffNeu;
                        }
                    // The rounded values are written back only after Diff has been calculated from
                    // them, so Diff always equals the difference of the stored, rounded values.
                    dr[6] = decSollZtStd;
                    dr[5] = decIstZtStd;
                    dr[10] = dtJuengstZtl;
                    }
                }
            catch (Exception mExc) // for errors
                {
                // The exception is only logged and not rethrown. Rows processed before the failure
                // keep their changes, and later rows stay unchanged.
                ClassLogger.Log("ClassBericht_AuftragsListe.mySetDiffStd()", MethodBase.GetCurrentMethod().Name, mExc.Message);
                }
            }

        /// <summary>
        /// Builds the totals row. Columns 0, 5, 6 and 7 get "Summe" and the three sums, indices 2,
        /// 3, 4, 8 and 10 get empty bordered cells, and any other index gets no cell.
        /// </summary>
        private TableRow myGetTotalRow(
            decimal mSummeSollStd,
            decimal mSummeIstStd,
            decimal mSummeDiffStd, int iColsDataTable)
            {
            // Zeile
            TableRow tableRow_Total_2 = new System.Windows.Documents.TableRow();
            // Total
            string strTableCellContent;
            // The bound is the data column count minus one, so index 10 gets a cell only when the
            // data table has at least 12 columns.
            for (int iCol = 0; iCol < iColsDataTable; iCol++)
                {
                strTableCellContent = String.Empty;
                switch (iCol)
                    {
                    case 0:  // Titelspalte                            
                        strTableCellContent = "Summe";
                        break;
                    case 6:// Soll                            
                        strTableCellContent = mSummeSollStd.ToString("N2");
                        break;
                    case 5:// Ist                            
                        strTableCellContent = mSummeIstStd.ToString("N2");
                        break;
                    case 7:// Diff                            
                        strTableCellContent = mSummeDiffStd.ToString("N2");
                        break;
                    case 2:
                    case 3:
                    case 4:
                    case 8:
                    case 10:// Leere Zelle
                        break;
                    default:// Ignorieren                            
                        continue;
                    }
                TableCell tableCell_empty = new System.Windows.Documents.TableCell(new Paragraph(new Run(strTableCellContent)));
                tableCell_empty.BorderBrush = myBrush.sB.cell_Border;
                tableCell_empty.BorderThickness = myBrush.sB.tMainThickness;
                tableRow_Total_2.Cells.Add(tableCell_empty);
                }
            return tableRow_Total_2;
            }

        /// <summary>
        /// Returns a group that starts with a spacer row, followed by one full-width row per string
        /// in listStrParamListe. With an empty list, only the spacer remains.
        /// </summary>
        private TableRowGroup getRowWithParameters()
            {
            TableRowGroup tableRowGroupParameter = new System.Windows.Documents.TableRowGroup();
            tableRowGroupParameter.Rows.Add(mGetRow_Empty(nrColsBericht));
            foreach (string strParam in sParam.listStrParamListe)
                {
                // Zeile (Spalten Überschriften)
                TableRow tableRow = new System.Windows.Documents.TableRow();
                TableCell tableCellParameters = new System.Windows.Documents.TableCell();
                tableCellParameters.ColumnSpan = nrColsBericht;
                Paragraph pParemeter = new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(strParam));
                tableCellParameters.Blocks.Add(pParemeter);
                tableRow.Cells.Add(tableCellParameters);
                tableRow.Foreground = myBrush.sB.main_Foreground;
                tableRow.Background = myBrush.sB.main_Background;
                tableRow.FontWeight = FontWeights.Normal;
                tableRow.FontSize = myBrush.sB.dFontSizeGedrucktAm;
                // Zuweisen
                tableRowGroupParameter.Rows.Add(tableRow);
                }

            return tableRowGroupParameter;
            }


        /// <summary>
        /// The footer text includes the current date and time of the build, taken from
        /// DateTime.Now, so it changes each time the report is produced.
        /// </summary>
        private TableRow getRowFooter(int iColumns)
            {
            // Zeile (FussZeile - Letzte Zeile) 
            TableRow tableRowFooter = new System.Windows.Documents.TableRow();
            // Zelle ( Leere Zelle )
            TableCell tableCellFooter = new System.Windows.Documents.TableCell();
            tableCellFooter.ColumnSpan = iColumns;
            // Absatz mit Inhalt füllen
            Paragraph pFooter = new System.Windows.Documents.Paragraph(new Run(
                string.Concat(
                    "V60-08 150922 - Gedruckt am ",
                    DateTime.Now.ToShortDateString(),
                    " ", DateTime.Now.ToShortTimeString())));
            tableCellFooter.Blocks.Add(pFooter);
            tableRowFooter.Cells.Add(tableCellFooter);
            tableRowFooter.Foreground = myBrush.sB.main_Foreground;
            tableRowFooter.Background = myBrush.sB.main_Background;
            tableRowFooter.FontWeight = FontWeights.Light;
            tableRowFooter.FontSize = myBrush.sB.dFontSizeGedrucktAm;
            return tableRowFooter;
            }


        }
    }
