/*
 * Builds a WPF flow-document table that lists the booked hours for one order. It starts with a
 * title row, order and customer data, and column headings, then has one row per time record with
 * subtotals and a grand total, then parameter rows and a print footer. myFillTable adds the row
 * groups in the order they print. Every builder reads the report settings in sParam and the
 * colours and font sizes in myBrush, so the constructor must run first. Detail rows come from one
 * or two SQL queries merged into a single DataTable. A subtotal is emitted whenever the grouping
 * key picked by the sort setting changes between consecutive rows.
 */
using System;
using System.Windows.Documents;
using System.Windows;
using gh_lib;

using QuadaRix.db;
using QuadaRix.SQL;

using System.Text;
using System.Windows.Media;
using System.Data;
using System.Data.OleDb;

using System.Reflection;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Report class for the hours report; each row builder below reads the sParam and myBrush
    /// fields that the constructor assigns.
    /// </summary>
    class ClassBericht_StdNachweis: ClassNachweis
    {
        /// <summary>
        /// Pair of net and gross hour amounts used in three roles: the current record's values, the
        /// running subtotal of the current group, and the grand total. As a struct it is copied
        /// when passed to myGetSummenRow.
        /// </summary>
        struct s_summe
        {
            public decimal mStdNetto;
            public decimal mStdBrutto;
        }

        //----------------------------------------------------------------------
        public ClassBericht_StdNachweis(ClassBericht_Parameter.s_paramBericht sParameter)
        {
            // The settings hold the order number, the SQL text for both queries and the chosen
            // sort. They are stored before any table is built because every builder reads them.
            sParam = sParameter;

            // One brush set supplies colours, borders and font sizes for all rows, so the whole
            // report is styled consistently.
            myBrush = new ClassBrushes();
        }

        //----------------------------------------------------------------------
        public Table myFillTable()
        {
            Table myTable = new Table();

            // The number of heading names sets the column count passed to every builder, so spans
            // and footer widths follow this array.
            string[] StrColumnNames = ClassTexte.getHdrNamen_StdNachweis();
            int     lColumns = StrColumnNames.Length;

            for (int i = 0; i < lColumns; i++)
            {
                TableColumn myColumn = new TableColumn();

                // Star widths are relative shares. With six columns the shares sum to
                // 8+15+15+45+8+8 = 99, so the description column gets about 45% of the width.
                // Indices above 5 hit continue and get no TableColumn.
                switch (i)
                {
                    case 0: myColumn.Width = new GridLength(8, GridUnitType.Star); break;
                    case 1: myColumn.Width = new GridLength(15, GridUnitType.Star); break;
                    case 2: myColumn.Width = new GridLength(15, GridUnitType.Star); break;
                    case 3: myColumn.Width = new GridLength(45, GridUnitType.Star); break; //bezeichnung
                    case 4: myColumn.Width = new GridLength(8, GridUnitType.Star); break;  //Netto
                    case 5: myColumn.Width = new GridLength(8, GridUnitType.Star); break;  //Brutto

                    default:
                        continue;
                }

                myTable.Columns.Add(myColumn);
            } //for-er

            TableRowGroup myRowGroupHeader = new TableRowGroup();
            // The title row spans all columns and is followed by a blank spacer row.
            myRowGroupHeader.Rows.Add(myGetRow_BerichtHeader(lColumns));
            myRowGroupHeader.Rows.Add(myGetRow_Empty(lColumns));
            myTable.RowGroups.Add(myRowGroupHeader);

            myTable.RowGroups.Add(myGetRow_BerichtAuftragsdaten(lColumns));

            TableRowGroup rowGroupHeader;
            // StrColumnNames is passed by ref but only read; one bordered heading cell is made per
            // name.
            rowGroupHeader = myGetRow_Header(ref StrColumnNames);
            rowGroupHeader.Rows.Add(myGetRow_Empty(lColumns));
            myTable.RowGroups.Add(rowGroupHeader);

            // Without the main order query, only a message is shown. The returned table then holds
            // just the title, order data and headings, with no details, parameters or footer.
            if (string.IsNullOrEmpty(sParam.StrQryBericht_TAft) )
            {
                ClassStaticMsg.doMessage("Bericht nicht implementiert", "SQL-Anweisung fehlt");
            }
            else
            {
                // Detail rows, subtotals and the grand total all come from this call. The
                // parameter rows and footer follow them.
                rowGroupHeader = myGetRowDetails(lColumns);
                myTable.RowGroups.Add(rowGroupHeader);

                TableRowGroup rowGroupReportParameter = getRowWithParameters(lColumns);
                rowGroupReportParameter.Rows.Add(myGetRow_Empty(lColumns));
                rowGroupReportParameter.Rows.Add(getRowFooter(lColumns));

                myTable.RowGroups.Add(rowGroupReportParameter);
            }

            return myTable;
        }
        //----------------------------------------------------------------------
        private TableRow myGetRow_BerichtHeader(int nrColumns)
        {
            TableRow row = new TableRow();

            row.Foreground = (SolidColorBrush)myBrush.sB.mainHeader_Foreground;
            row.Background = (SolidColorBrush)myBrush.sB.mainHeader_Background;
            row.FontSize = myBrush.sB.dFontSizeMainHdr;

            TableCell c = new TableCell();

            // nrColumns is already an int, so the conversion keeps the value and the cell spans
            // the full width.
            c.ColumnSpan = System.Convert.ToInt32(nrColumns);

            c.Blocks.Add(new Paragraph(new Run("Stundennachweis für Auftrag Nr.  " + sParam.StrAuftNr.ToString())));
            c.TextAlignment = TextAlignment.Center;

            row.Cells.Add(c);

            return row;
        }

        //----------------------------------------------------------------------
        private TableRowGroup myGetRow_BerichtAuftragsdaten(int nrColumns)
        {
            // Loads the order by its number. If the load fails, sAuftrag keeps the default struct
            // with only the key set, so the dates, texts and target hours shown below come from
            // default values.
            ClassAuftrag myAufData = new ClassAuftrag();
            QuadaRix.SQL.Class_Sql_AuftragAllg.s_satz sAuftrag = new Class_Sql_AuftragAllg.s_satz();

            sAuftrag.keyAft.strAftNr = sParam.StrAuftNr;
            if (myAufData.myLoadRecord_UniqeKey(sAuftrag.keyAft))
            {
                sAuftrag = myAufData.myGetCurrentRecord();
            }

            ClassKunde myClassKunde = new ClassKunde();
            Class_Sql_Kunde.s_key sKunde = new Class_Sql_Kunde.s_key();

            // Orders that isOberAuftragNr accepts get their customer number through
            // ClassOberAuftrag. Other orders take it from the customer field stored in the order
            // record.
            if (ClassAuftrag.isOberAuftragNr(sAuftrag.keyAft.strAftNr))
            {
                Container.ClassOberAuftrag classOberAuftrag = new Container.ClassOberAuftrag();
                sKunde.lKndNr = classOberAuftrag.doGetKundeNr(sAuftrag.keyAft.strAftNr);
            }
            else
            {
                sKunde.lKndNr = sAuftrag.lAftKndNr;
            }

            myClassKunde.myLoadRecord_UniqeKey(sKunde);

            //--- Erstelle TioelÜberschrift
            TableRowGroup rowGroup = new TableRowGroup();
            rowGroup.Background = (SolidColorBrush)myBrush.sB.main_Background;
            rowGroup.Foreground = (SolidColorBrush)myBrush.sB.main_Foreground;
            rowGroup.FontWeight = myBrush.sB.fontWeight;
            rowGroup.FontSize = myBrush.sB.dFontSizeBericht;

            // With six columns the spans are 1, 3 and 6-1-3 = 2. Row 1 then uses 1 + (2-1) + 1 + 3
            // = 6 cells wide, and row 2 uses 1 + 2 + 3 = 6, so both rows fill the table exactly.
            int iColumnSpan1 = 1, iColumnSpan2 = 3;
            int iColumnSpan3 = nrColumns - iColumnSpan1 - iColumnSpan2;

            TableRow row1 = new TableRow();
            row1.Foreground = (SolidColorBrush)myBrush.sB.mainHeader_Foreground;
            row1.Background = (SolidColorBrush)myBrush.sB.mainHeader_Background;
            row1.FontSize = myBrush.sB.dFontSizeBericht;

            TableCell datum = new TableCell(new Paragraph(new Run("Datum: ")));
            datum.ColumnSpan = iColumnSpan1;
            row1.Cells.Add(datum);

            StringBuilder strBld = new StringBuilder(sAuftrag.dtAftDt.ToShortDateString());
            // A completion date equal to ClassTool.doGetEmptyDate counts as not set, so the text
            // says the order is unfinished.
            if (!sAuftrag.dtAftAbg.Equals(ClassTool.doGetEmptyDate()))
            {
                strBld.Append(" fertiggestellt am: ");
                strBld.Append(sAuftrag.dtAftAbg.ToShortDateString() );
            }
            else
            {
                strBld.Append(" nicht fertiggestellt");
            }

            datum = new TableCell(new Paragraph(new Run(strBld.ToString())));
            // One column less than iColumnSpan3 leaves room for the single-column target-hours
            // cell that follows.
            datum.ColumnSpan = iColumnSpan3 - 1;
            row1.Cells.Add(datum);

            strBld = new StringBuilder(" Sollstunden: ");
            // Format "####0.00" always gives two decimals and at least one integer digit, e.g. 7.5
            // becomes "7.50".
            strBld.Append(sAuftrag.mAftSSt.ToString("####0.00"));
            datum = new TableCell(new Paragraph(new Run(strBld.ToString())));
            datum.ColumnSpan = 1;
            row1.Cells.Add(datum);

            datum = new TableCell(new Paragraph(new Run("Firma")));
            datum.Padding = new Thickness(1, 0, 0, 0);
            // The customer block takes the last three columns in rows 1 and 2, so the label, name
            // and address line up on the right.
            datum.ColumnSpan = iColumnSpan2;

            row1.Cells.Add(datum);
            rowGroup.Rows.Add(row1);

            //--- Zweite Zeile 
            TableRow row2 = new TableRow();
            row2.Foreground = (SolidColorBrush)myBrush.sB.mainHeader_Foreground;
            row2.Background = (SolidColorBrush)myBrush.sB.mainHeader_Background;
            row2.FontSize = myBrush.sB.dFontSizeBericht;

            TableCell cellHeaderBezeich = new TableCell(new Paragraph(new Run("Bezeichnung: ")));
            cellHeaderBezeich.ColumnSpan = iColumnSpan1;
            row2.Cells.Add(cellHeaderBezeich);

            TableCell cellBezeichn = new TableCell(new Paragraph(new Run(sAuftrag.StrAftBz)));
            cellBezeichn.ColumnSpan = iColumnSpan3;
            row2.Cells.Add(cellBezeichn);

            cellBezeichn = new TableCell(new Paragraph(new Run(myClassKunde.myGetName() )));
            cellBezeichn.Padding = new Thickness(1, 0, 0, 0);
            cellBezeichn.ColumnSpan = iColumnSpan2;

            row2.Cells.Add(cellBezeichn);
            rowGroup.Rows.Add(row2);

            //--- dritte Zeile ----
            iColumnSpan1 = 4;
            // Row 3 gives the remark four columns and the address the rest; with six columns that
            // is 4 + 2.
            iColumnSpan2 = nrColumns - iColumnSpan1;

            TableRow row3 = new TableRow();
            row3.Foreground = (SolidColorBrush)myBrush.sB.mainHeader_Foreground;
            row3.Background = (SolidColorBrush)myBrush.sB.mainHeader_Background;
            row3.FontSize = myBrush.sB.dFontSizeBericht;

            TableCell cellBemerkung = new TableCell(new Paragraph(new Run(sAuftrag.StrAftBmk)));
            cellBemerkung.ColumnSpan = iColumnSpan1;
            row3.Cells.Add(cellBemerkung);

            cellBemerkung = new TableCell(new Paragraph(new Run(myClassKunde.myGetAdresse())));
            cellBemerkung.Padding = new Thickness(1, 0, 0, 0);
            cellBemerkung.ColumnSpan = iColumnSpan2;
            row3.Cells.Add(cellBemerkung);

            rowGroup.Rows.Add(row3);

            //--- Zeile 4
            rowGroup.Rows.Add(myGetRow_Empty(nrColumns));

            return rowGroup;
        }
        //----------------------------------------------------------------------
        private TableRowGroup myGetRow_Header(ref string[] strColumnNames)
        {
            TableRowGroup rowGroup = new TableRowGroup();
            TableRow row = new TableRow();

            row.Background = (SolidColorBrush)myBrush.sB.main_Background;
            row.Foreground = (SolidColorBrush)myBrush.sB.main_Foreground;
            row.FontSize = myBrush.sB.dFontSizeHdr;
            row.FontWeight =  FontWeights.Bold;

            // One cell per heading name, including names past index 5 that have no TableColumn
            // defined.
            for (short i = 0; i < strColumnNames.Length; i++)
            {
                TableCell cell = new TableCell(new Paragraph(new Run(strColumnNames[i])));

                cell.BorderBrush = (SolidColorBrush)myBrush.sB.cell_Border;
                cell.BorderThickness = myBrush.sB.tMainThickness;

                row.Cells.Add(cell);
            } //for-er

            rowGroup.Rows.Add(row);
            return rowGroup;
        }

        //----------------------------------------------------------------------
        private TableRowGroup myGetRowDetails(int nrColumns)
        {
            TableRowGroup rowGroup = new TableRowGroup();

            try
            {
                ClassMyLib myLib = new ClassMyLib();
                OleDbConnection objConn = ClassStaticDB.getConnection();

                // The optional second query's rows are merged into the same DataTable. With no
                // primary key, Merge appends them after the main rows, and grouping below follows
                // that row order.
                DataTable table = myLib.doFillDataTable(objConn, sParam.StrQryBericht_TAft);
                if (!string.IsNullOrEmpty(sParam.StrQryBericht_TUnterAft))
                {
                    table.Merge(myLib.doFillDataTable(objConn, sParam.StrQryBericht_TUnterAft));
                }

                // The connection is closed before any rows are built; from here on only the
                // in-memory table is used.
                ClassStaticDB.closeConnection();

                rowGroup.Background = (SolidColorBrush)myBrush.sB.main_Background;
                rowGroup.Foreground = (SolidColorBrush)myBrush.sB.main_Foreground;
                rowGroup.FontWeight = myBrush.sB.fontWeight;
                rowGroup.FontSize = myBrush.sB.dFontSizeBericht;


                int count = 0;

                // With no records there is a single "Keine Daten" row and no subtotal or total
                // rows, and the method returns early.
                if (table.Rows.Count == 0)
                {
                    TableRow row;
                    TableCell cell;

                    row = new TableRow();
                    cell = new TableCell(new Paragraph(new Run("Keine Daten")));
                    cell.RowSpan = 3;
                    row.Cells.Add(cell);
                    rowGroup.Rows.Add(row);

                    table.Dispose();
                    return rowGroup;
                }
                // strSummenGrp is the key of the group being summed. strSummenFilter is the key of
                // the current record, and a difference between the two marks a group break.
                string strSummenGrp = string.Empty;
                string strSummenFilter = string.Empty;

                s_summe sGrpStd = new s_summe();
                s_summe sFltStd = new s_summe();
                s_summe sAllStd = new s_summe();

                foreach (DataRow rowDataSet in table.Rows)
                {
                    TableRow row = new TableRow();

                    row.Background = (SolidColorBrush)myBrush.sB.main_Background;
                    row.Foreground = (SolidColorBrush)myBrush.sB.main_Foreground;
                    row.FontWeight =  myBrush.sB.fontWeight;
                    row.FontSize = myBrush.sB.dFontSizeBericht;

                    // Reset for every record and cleared after the first conversion message. A
                    // record with both hour values unreadable therefore shows only one message.
                    bool bExeptionOccurred = true;

                    StringBuilder strMitarbeiter = new StringBuilder();

                    // Source columns are 0 date, 1 surname, 2 first name, 3 activity, 4 order, 5
                    // net, 6 gross. Column 1 emits no cell and column 2 emits the combined name,
                    // so each record yields six cells matching the six table columns.
                    for (int lColumn = 0; lColumn < table.Columns.Count; lColumn++)
                    {
                        string strValue = string.Empty;

                        switch (lColumn)
                        {
                            case 1:     //Nachname
                                strMitarbeiter.Append(rowDataSet[lColumn].ToString().Trim() );
                                continue;
                            case 2:     //Vorname
                                // The comma goes in only after a non-empty surname: "Surname" plus
                                // "First" gives "Surname, First", while an empty surname gives
                                // just "First".
                                if (strMitarbeiter.Length > 0)
                                {
                                    strMitarbeiter.Append(", ");
                                }
                                strMitarbeiter.Append(rowDataSet[lColumn].ToString().Trim());
                                strValue = strMitarbeiter.ToString(); break;
                            case 3: strValue = rowDataSet[lColumn].ToString().Trim(); break; //Tätigkeit
                            case 4: strValue = rowDataSet[lColumn].ToString().Trim(); break; //Auftrag
                            case 5:
                                try
                                {
                                    // Convert.ToDecimal throws on DBNull or on non-numeric text.
                                    // The catch then sets 0.00 so the record still prints and adds
                                    // nothing to the sums.
                                    sFltStd.mStdNetto = System.Convert.ToDecimal(rowDataSet[lColumn]);
                                }
                                catch (Exception exp)
                                {
                                    sFltStd.mStdNetto = 0.00m;
                                    if (bExeptionOccurred == true)
                                    {
                                        ClassStaticMsg.doMessage(exp.Message, "Fehler beim Stunden formatieren");
                                        bExeptionOccurred = false;
                                    }
                                }
                                // "N2" uses the current culture's group and decimal separators and
                                // two decimals.
                                strValue = sFltStd.mStdNetto.ToString("N2");
                                break; //Netto

                            case 6:
                                try
                                {
                                    sFltStd.mStdBrutto = System.Convert.ToDecimal(rowDataSet[lColumn]);
                                }
                                catch (Exception exp)
                                {
                                    sFltStd.mStdBrutto = 0.00m;
                                    if (bExeptionOccurred == true)
                                    {
                                        ClassStaticMsg.doMessage(exp.Message, "Fehler beim Brutto-Stunden formatieren");
                                        bExeptionOccurred = false;
                                    }

                                }

                                strValue = sFltStd.mStdBrutto.ToString("N2");
                                break; //Brutto
                            case 0:
                                // The date conversion has no local catch. A failure goes to the
                                // outer catch, which ends the loop and returns the rows built so
                                // far.
                                DateTime date = System.Convert.ToDateTime(rowDataSet[lColumn]);
                                strValue = date.ToShortDateString();
                                break;

                            default:
                                continue;
                        } //switch

                        TableCell cellText = new TableCell(new Paragraph(new Run(strValue)));

                        cellText.BorderBrush = (SolidColorBrush)myBrush.sB.cell_Border;
                        cellText.BorderThickness = myBrush.sB.tMainThickness;
                        row.Cells.Add(cellText);
                    } //for-er

                    strMitarbeiter.ToString();

                    // The grand total adds every record's net and gross values, independent of any
                    // grouping.
                    sAllStd.mStdNetto += sFltStd.mStdNetto;
                    sAllStd.mStdBrutto += sFltStd.mStdBrutto;

                    // count starts at 0, so the first, third, fifth and further odd-numbered
                    // records get the alternate background.
                    if ((count % 2) == 0)
                    {
                        row.Background = (SolidColorBrush)myBrush.sB.row_Alternate;
                    }
                    count++;

                    //---- Sortierung und Summen
                    switch (sParam.EStdNachweis_Sortierung)
                    {
                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_arbgang:
                            strSummenFilter = rowDataSet[3].ToString();
                            break;

                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_datum:
                            try
                            {
                                // An unreadable date falls back to the fixed key "Datum" and is
                                // logged. Consecutive unreadable dates therefore form one group.
                                strSummenFilter = System.Convert.ToDateTime(rowDataSet[0]).ToShortDateString();
                            }
                            catch (Exception exp)
                            {
                                strSummenFilter = "Datum";
                                ClassLogger.Log(MethodInfo.GetCurrentMethod().Name, "Unerwarteter Fehler", exp.Message);
                            }
                            break;

                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_monat:
                            try
                            {
                                DateTime dtMonth = System.Convert.ToDateTime(rowDataSet[0]);
                                 strSummenFilter = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dtMonth.Month) + " " + dtMonth.Year.ToString();
                            }
                            catch (Exception exp)
                            {
                                strSummenFilter = "Monat";
                                ClassLogger.Log(MethodInfo.GetCurrentMethod().Name, "Unerwarteter Fehler", exp.Message);
                            }
                            break;

                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_mitarbeiter:
                            strSummenFilter = rowDataSet[1].ToString() + ", " + rowDataSet[2].ToString();
                            break;
                    } //switch

                    // Worked trace with keys A, A, B. The first A differs from the empty group
                    // key, so the group starts with its values. The second A adds to the group. B
                    // emits the subtotal for A, a blank row, and restarts the group with B's
                    // values.
                    if (strSummenGrp.Equals(strSummenFilter))
                    {
                        sGrpStd.mStdNetto += sFltStd.mStdNetto;
                        sGrpStd.mStdBrutto += sFltStd.mStdBrutto;
                    }
                    else
                    {
                        // Only the very first key change, from the initial empty string, starts a
                        // group without emitting a subtotal row.
                        if (string.IsNullOrEmpty(strSummenGrp))
                        {
                            sGrpStd.mStdNetto = sFltStd.mStdNetto;
                            sGrpStd.mStdBrutto = sFltStd.mStdBrutto;
                        }
                        else
                        {
                            // The subtotal is added before the current detail row, so it appears
                            // directly under the last row of its own group.
                            TableRow rowSumme = myGetSummenRow("Summe", strSummenGrp, sGrpStd, nrColumns);

                            if (rowSumme != null)
                            {
                                rowSumme.Background = (SolidColorBrush)myBrush.sB.grp_Background;
                                rowSumme.Foreground = (SolidColorBrush)myBrush.sB.grp_Foreground;
                                rowSumme.FontWeight = FontWeights.Heavy;
                                rowGroup.Rows.Add(rowSumme);
                            }
                          
                            rowGroup.Rows.Add(myGetRow_Empty(nrColumns));

                            sGrpStd.mStdNetto = sFltStd.mStdNetto;
                            sGrpStd.mStdBrutto = sFltStd.mStdBrutto;
                        }

                        strSummenGrp = strSummenFilter;
                    } //if

                    rowGroup.Rows.Add(row);
                } //foreach

                //---- Summen
                TableRow rowSummenGrp = myGetSummenRow("Summe", strSummenFilter, sGrpStd, nrColumns);

                if (rowSummenGrp != null)
                {
                    rowSummenGrp.Background = (SolidColorBrush)myBrush.sB.grp_Background;
                    rowSummenGrp.Foreground = (SolidColorBrush)myBrush.sB.grp_Foreground;
                    rowSummenGrp.FontWeight = FontWeights.Heavy;
                    rowGroup.Rows.Add(rowSummenGrp);
                }

                rowGroup.Rows.Add(myGetRow_Empty(nrColumns));

                // The grand-total row has an empty text and a larger font taken from
                // dFontSizeGesamtSumme.
                TableRow rowSummenAll = myGetSummenRow("Gesamt", string.Empty, sAllStd, nrColumns);
                if (rowSummenAll != null)
                {
                    rowSummenAll.Background = (SolidColorBrush)myBrush.sB.grp_Background;
                    rowSummenAll.Foreground = (SolidColorBrush)myBrush.sB.grp_Foreground;
                    rowSummenAll.FontWeight = FontWeights.Heavy;
                    rowSummenAll.FontSize = myBrush.sB.dFontSizeGesamtSumme;
                }
                rowGroup.Rows.Add(rowSummenAll);


                table.Dispose();

            }
            catch (Exception exp)
            {
                ClassStaticMsg.doMessage(exp.Message, "Unerwarteter Fehler");
                ClassLogger.Log(MethodInfo.GetCurrentMethod().Name, "Unerwarteter Fehler", exp.Message);
            }

            return rowGroup;
        }
        //-------------------------------------
        private TableRow myGetSummenRow(string strSumme, string strText, s_summe sStd, int nrColumns)
        {
            // Builds a sum row under the detail columns: the label in column 0, the group key in
            // column 3, net in column 4 and gross in column 5. Cells are added in loop order, so
            // the case order in the switch does not change the layout.
            TableRow row = new TableRow();

            for (int lColumn = 0; lColumn < nrColumns; lColumn++)
            {
                string strValue = string.Empty;

                switch (lColumn)
                {
                    case 0: strValue = strSumme; break;
                    case 1: strValue = string.Empty; break;
                    case 2: strValue = string.Empty; break;
                    case 3: strValue = strText; break;
                    case 5: strValue = sStd.mStdBrutto.ToString("N2"); break;
                    case 4: strValue = sStd.mStdNetto.ToString("N2"); break;

                    default:
                        continue;
                } //switch


                TableCell cellText = new TableCell(new Paragraph(new Run(strValue)));
                cellText.BorderBrush = (SolidColorBrush)myBrush.sB.cell_Border;
                // Sum rows use tGrpThickness rather than the detail rows' tMainThickness, so their
                // borders can differ from those of the detail rows.
                cellText.BorderThickness = myBrush.sB.tGrpThickness;
                row.Cells.Add(cellText);
            } //for-er

            return row;
        }
        //----------------------------------------------------------------------
        private TableRow getRowFooter(int nrColumns)
        {
            // The footer cell spans all columns and shows the print time, taken from DateTime.Now
            // in the current culture's short date and time formats.
            TableRow row = new TableRow();

            TableCell cell = new TableCell();
            cell.ColumnSpan = nrColumns;

            Paragraph par = new Paragraph(new Run("V60-08 150922 - Gedruckt am " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()));

            cell.Blocks.Add(par);
            row.Cells.Add(cell);

            row.Foreground = (SolidColorBrush)myBrush.sB.main_Foreground;
            row.Background = (SolidColorBrush)myBrush.sB.main_Background;
            row.FontWeight = FontWeights.Light;
            row.FontSize = myBrush.sB.dFontSizeGedrucktAm;

            return row;
        }

    }
}
