/*
 * Builds the weekly-hours report as a WPF flow-document Table: relative-width columns, banner rows
 * for the title and the date range, a column-header row, then one detail row per employee followed
 * by a total row and a print-stamp row. myFillTable is the entry point and calls the row builders
 * in a fixed order. myGetRowDetails reads the employee list with one query, then runs a second
 * query per employee for the period in sParam and sums its hour values. The parameter struct and
 * the ClassBrushes instance are set once in the constructor and shared by every builder, so all
 * rows use one palette, one font set and one frame thickness.
 */
using gh_lib;
using System;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Berichte
{
    // VTK-300 150922 neue Klasse fürn Bericht mit Arbeitstage inkl. Dienste

    class ClassBericht_WochenStd
    {
        /// <summary>
        /// Report parameters from the caller. The title uses StrWocheNr and the year of DtDatumVon;
        /// the date row and the per-employee query use DtDatumVon and DtDatumBis.
        /// </summary>
        private ClassBericht_Parameter.s_paramBericht sParam;
        /// <summary>
        /// Colours, font sizes and frame thicknesses, read from the settings when the report object
        /// is built.
        /// </summary>
        private ClassBrushes myBrush;

        private const int iWorkDaysInWeek = 5;
        private const int iDaysInWeek = 7;

        /// <summary>
        /// Construktor
        /// </summary>
        /// <param name="param"></param>
        public ClassBericht_WochenStd(ClassBericht_Parameter.s_paramBericht param)
        {
            // Every row builder reads its values from this field rather than from arguments.
            sParam = param;
            // The brushes read the print settings at this point, so a setting changed later only
            // affects reports built afterwards.
            myBrush = new ClassBrushes();
        } // end public ClassBericht_WochenStd(ClassBericht_Parameter.s_paramBericht param)



        /// <summary>
        /// 150922 Sql-String erstellen
        /// </summary>
        /// <returns></returns>
        private string myGetSql_String()
        {
            // The employee list comes from a query that takes no arguments; the report period is
            // applied only in the per-employee query built in myGetRowDetails.
            return Class_Sql_Bericht_WochenStd.get_Select_Bericht_WochenTage_Ma();
        } // end private string myGetSql_String()


        /// <summary>
        /// Tabelle des Berichts erstellen
        /// </summary>
        /// <returns></returns>
        public Table myFillTable()
        {
            // The table gets two row groups: the first holds the title, date and column headers,
            // the second comes from myGetRowDetails with the employee rows and totals.
            Table b = new Table();

            // Header abrufen
            string[] strColumnNames = ClassTexte.getHdrNamen_WochenStd();
            
            // Get Nr of Columns
            int iCols = strColumnNames.Length;

            // Set Spaltenbreite
            for (int i = 0; i < iCols; i++)
            {
                TableColumn tc = new TableColumn();
                long lValue = 0;
                // Star widths are relative. With five columns, 18:18:9:9:9 gives each name column
                // 18/63 (about 29 %) and each number column about 14 % of the width. A column at
                // index 5 or higher keeps lValue 0 and so gets zero width.
                switch (i)
                {
                    case 0:
                        lValue = 18;
                        break;

                    case 1:
                        lValue = 18;
                        break;

                    case 2:
                        lValue = 9;
                        break;

                    case 3:
                        lValue = 9;
                        break;

                    case 4:
                        lValue = 9;
                        break;
                }

                tc.Width = new GridLength(lValue, GridUnitType.Star);
                b.Columns.Add(tc);
            }

            // Row Group 1 - Header 1
            TableRowGroup g = new TableRowGroup();
            // The group is attached first; its rows then appear in the order they are added below.
            b.RowGroups.Add(g);

            // Header Row 0
            g.Rows.Add(myGetRow_BerichtHeader(iCols));

            // Header Row 1: Datum
            g.Rows.Add(myGetRow_BerichtHdrDatum(iCols));

            // Empty Row
            g.Rows.Add(myGetRow_Empty(iCols));

            // Header Row 2
            TableRow r = myGetRow_Header(ref strColumnNames);
            // The header row has one cell per name. It lines up with the columns defined above
            // because both come from the same array.
            g.Rows.Add(r);

            //// Empty Row
            g.Rows.Add(myGetRow_Empty(iCols));

            //// Details Row - Header 2
            TableRowGroup rg = myGetRowDetails(iCols);
            // Details, totals and the print stamp form a separate row group that uses the body
            // palette.
            b.RowGroups.Add(rg);

            return b;
        }


        /// <summary>
        /// 190617 übernommen fürn zweiten Report
        /// </summary>
        /// <param name="nrColumns"></param>
        /// <returns></returns>
        public TableRow myGetRow_BerichtHeader(int nrColumns)
        {
            TableRow r = new TableRow();

            r.Foreground = myBrush.sB.mainHeader_Foreground;
            r.Background = myBrush.sB.mainHeader_Background;
            r.FontSize = myBrush.sB.dFontSizeMainHdr;
            r.FontWeight = FontWeights.Bold;

            TableCell c = new TableCell();
            // Spanning all columns makes the title one centered banner across the full table
            // width.
            c.ColumnSpan = Convert.ToInt32(nrColumns);
            c.BorderBrush = myBrush.sB.cell_Border;
            c.BorderThickness = myBrush.sB.tMainThickness;

            // 190521 'event' in 'Bericht' geändert
            StringBuilder sb = new StringBuilder("Wochenstunden ");
            // With StrWocheNr "38" the text reads "Wochenstunden 38. Woche " followed by the year
            // of DtDatumVon. For a period that crosses a year boundary, the start year is shown.
            sb.Append(sParam.StrWocheNr);
            sb.Append(". Woche ");
            sb.Append(sParam.DtDatumVon.Year.ToString());
            Paragraph p = new Paragraph(new Run(sb.ToString()));
            c.Blocks.Add(p);

            c.TextAlignment = TextAlignment.Center;
            r.Cells.Add(c);

            return r;
        } // end public TableRow myGetRow_BerichtHeader()



        /// <summary>
        /// 190617 übernommen fürn zweiten Report
        /// </summary>
        /// <param name="nrColumns"></param>
        /// <returns></returns>
        public TableRow myGetRow_BerichtHdrDatum(int nrColumns)
        {
            TableRow r = new TableRow();
            r.Foreground = myBrush.sB.mainHeader_Foreground;
            r.Background = myBrush.sB.mainHeader_Background;
            r.FontSize = myBrush.sB.dFontSizeBericht;
            r.FontWeight = FontWeights.Light;

            TableCell c = new TableCell();
            c.ColumnSpan = Convert.ToInt32(nrColumns);
            c.BorderBrush = myBrush.sB.cell_Border;
            c.BorderThickness = myBrush.sB.tMainThickness;

            // ToShortDateString follows the current culture's short date pattern, so this text
            // depends on the machine's regional settings.
            StringBuilder sb = new StringBuilder(sParam.DtDatumVon.ToShortDateString());
            sb.Append(" - ");
            sb.Append(sParam.DtDatumBis.ToShortDateString());
            c.Blocks.Add(new Paragraph(new Run(sb.ToString())));

            c.TextAlignment = TextAlignment.Center;
            r.Cells.Add(c);

            return r;
        } // end public TableRow myGetRow_BerichtHdrDatum()


        /// <summary>
        /// 190617 übernommen fürn zweiten Report
        /// </summary>
        /// <param name="strColumnNames"></param>
        /// <returns></returns>      
        public TableRow myGetRow_Header(ref string[] strColumnNames)
        {
            TableRow r = new TableRow();
            r.Background = myBrush.sB.main_Background;
            r.Foreground = myBrush.sB.main_Foreground;
            r.FontWeight = FontWeights.Bold;

            // The cells have no ColumnSpan, so cell i falls into column i.
            for (short i = 0; i < strColumnNames.Length; i++)
            {
                string s = strColumnNames[i];
                TableCell c = new TableCell(new Paragraph(new Run(s)));
                c.BorderBrush = myBrush.sB.cell_Border;
                c.BorderThickness = myBrush.sB.tMainThickness;
                r.Cells.Add(c);
            } // end for (short i = 0; i < strColumnNames.Length; i++)

            return r;
        } // end public TableRow myGetRow_Header(ref string[] strColumnNames)



        /// <summary>
        /// Detailzeilen je Mitarbeiter und Gesamtsumme
        /// </summary>
        /// <param name="nrColumns"></param>
        /// <returns></returns>
        private TableRowGroup myGetRowDetails(int nrColumns)
        {
            // Empty date used for any employee whose leaving date is NULL;
            // istMaAusgeschiedenVorDatum decides how it compares.
            DateTime Dt = ClassTool.doGetEmptyDate();
            ClassMitarbeiter clsMa = new ClassMitarbeiter();

            // decGesamtSoll collects the column-2 values (decIst) and decGesamtIst collects the
            // column-3 values (decSoll), so each footer sum sits under the detail column it adds
            // up.
            decimal decGesamtIst = 0.00m;
            decimal decGesamtSoll = 0.00m;

            int iCollegePos = 0;
            ClassMyLib cLib = new ClassMyLib();
            string strSQL = myGetSql_String();
            // The columns are read by position: 0 surname, 1 first name, 2 the value shown in
            // column 2, 3 the employee number, 4 the leaving date.
            System.Data.DataTable tblMaStamm = cLib.doFillDataTable(ClassStaticDB.getConnection(), strSQL);
            // The connection is closed once the list is loaded; each per-employee query below
            // calls getConnection again.
            ClassStaticDB.closeConnection();

            System.Data.DataTable tblMaStunden = new System.Data.DataTable();
            // 190502 Default wären 16-Rows, es wäre aber in dieser Tabelle eine Zeile pro Tag angelegt
            tblMaStunden.MinimumCapacity = 7;

            // Properties der RowGroup setzen
            TableRowGroup rg = new TableRowGroup();
            rg.Background = myBrush.sB.main_Background;
            rg.Foreground = myBrush.sB.main_Foreground;
            rg.FontWeight = myBrush.sB.fontWeight;

            // With no employees, the group gets a single "Keine Daten" row and returns early, so
            // neither the total row nor the print stamp is produced.
            if (tblMaStamm.Rows.Count == 0)
            {
                TableRow myRow = new TableRow();
                TableCell myCellKeineDaten = new TableCell(new Paragraph(new Run("Keine Daten")));
                myCellKeineDaten.RowSpan = 2;
                myRow.Cells.Add(myCellKeineDaten);
                rg.Rows.Add(myRow);

                tblMaStamm.Dispose();

                return rg;
            } // end if (tbl.Rows.Count == 0)


            // 170907 [Nicht erfasst anzeigen]
            bool blnAnzeigen = false;
            // The setting counts as on only for the exact string "1". With any other value,
            // employees without hour rows are left out of the report.
            if (ClassSettings.doGetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen).Equals("1"))
            {
                blnAnzeigen = true;
            } // end if (clsSettings.doGetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen).Equals("1"))


            // durch jeden Mitarbeiter rasseln
            foreach (System.Data.DataRow row in tblMaStamm.Rows)
            {
                // 180114 übergebenen Wert aus der Kanne holen
                DateTime dtRef = sParam.DtDatumVon;

                // check ob MA ausgeschieden ist
                DateTime dtMaAusgesch;
                // A NULL leaving date becomes the empty date before the check, so
                // Convert.ToDateTime never receives DBNull.
                if (row[4] == DBNull.Value)
                {
                    dtMaAusgesch = Dt;
                }
                else
                {
                    dtMaAusgesch = Convert.ToDateTime(row[4]);
                } // end if (row[4] == DBNull.Value)

                // 180114 nur Mitarbeiter die nach dem RefDatum nicht ausgeschieden sind
                if (ClassMitarbeiter.istMaAusgeschiedenVorDatum(dtRef, dtMaAusgesch))
                {
                    continue;
                } // end if (ClassMitarbeiter.istMaAusgeschiedenVorDatum(dtRef, dtMaAusgesch))

                // The number must not be NULL: Convert.ToInt64 throws on DBNull, while columns 2
                // and 4 are checked first.
                long lNummer = Convert.ToInt64(row[3]);
                string strName = row[0].ToString();
                string strVorname = row[1].ToString();
                decimal decIst = new decimal(0.00);
                // A NULL value counts as 0.00, so such an employee's difference equals the summed
                // hours.
                if (row[2] == DBNull.Value)
                {
                    decIst = new decimal(0.00);
                }
                else
                {
                    decIst = Convert.ToDecimal(row[2]);
                }

                // Reset for each employee so hour sums never carry over from the previous one.
                decimal decSoll = new decimal(0.00);

                // 161115 17-kb bei leerem Namen und Vornamen
                if (String.IsNullOrWhiteSpace(strName) && String.IsNullOrWhiteSpace(strVorname))
                {
                    // An employee with both names blank is listed by number. For example, number
                    // 17 shows "Mitarbeiter-Nr. 17" in the surname column.
                    strName = "Mitarbeiter-Nr. " + lNummer.ToString();
                }


                // Second query, run per employee for the report period; its DZtStd column is
                // summed below.
                tblMaStunden = cLib.doFillDataTable(ClassStaticDB.getConnection(), Class_Sql_Bericht_WochenStd.myGetSql_String_Ma_Std(lNummer,
                    sParam.DtDatumVon,
                    sParam.DtDatumBis));

                // 190626 [Nicht erfasst anzeigen]
                if (blnAnzeigen || tblMaStunden.Rows.Count != 0)
                {
                    // Rows fuellen
                    for (int i = 0; i < tblMaStunden.Rows.Count; i++)
                    {
                        System.Data.DataRow myRow = tblMaStunden.Rows[i];
                        decimal decStd = new decimal(0.00);

                        try
                        {
                            // A NULL or non-numeric DZtStd makes Convert throw, and the catch
                            // counts that row as 0.00 instead of stopping the report.
                            decStd = Convert.ToDecimal(myRow["DZtStd"]);
                        }
                        catch (Exception)
                        {
                            decStd = new decimal(0.00);
                        } // end try-catch

                        try
                        {
                            Convert.ToDateTime(myRow["HZtDt"]);
                        }
                        catch (Exception)
                        {
                            ClassTool.doGetEmptyDate();
                        } // end try-catch

                        // Example: hour rows 8, 8, 8, 8 and 6 give decSoll 38.00; with a column-2
                        // value of 40.00 the difference column shows -2.00. With no hour rows
                        // decSoll stays 0.00, and such an employee reaches the report only when
                        // blnAnzeigen is set.
                        decSoll = decSoll + decStd;
                    } // end for (int i = 0; i < tbl.Rows.Count; i++)

                    tblMaStunden.Clear();

                    TableRow myRow2 = new TableRow();

                    // Cells are built per column index, so the row follows the header count. A
                    // total is collected only when its column exists: case 2 needs at least three
                    // columns, case 3 at least four.
                    for (int i = 0; i < nrColumns; i++)
                    {
                        // 190618 reset
                        string strValue = string.Empty;

                        switch (i)
                        {
                            case 0:
                                strValue = strName;
                                break;

                            case 1:
                                strValue = strVorname;
                                break;

                            case 2:
                                // "N2" gives two decimals with the current culture's separators.
                                // For example, 1234.5 becomes "1,234.50" under English settings.
                                strValue = decIst.ToString("N2");
                                decGesamtSoll = decGesamtSoll + decIst;
                                break;

                            case 3:
                                strValue = decSoll.ToString("N2");
                                decGesamtIst = decGesamtIst + decSoll;
                                break;

                            case 4:
                                // Summed hours from the second query minus the value from the
                                // employee list. The result is negative when fewer hours were
                                // found.
                                decimal decDiff = decSoll - decIst;
                                strValue = decDiff.ToString("N2");
                                break;

                            default:
                                // Indexes above 4 add no cell, so a wider table would get rows
                                // with fewer cells than columns.
                                continue;
                        } // end switch (i)

                        TableCell myCell = new TableCell(new Paragraph(new Run(strValue)));
                        myCell.BorderBrush = myBrush.sB.cell_Border;
                        myCell.BorderThickness = myBrush.sB.tMainThickness;
                        myRow2.Cells.Add(myCell);

                    } // end for (int i = 0; i < nrColumns; i++)

                    // iCollegePos counts only rows actually shown. The first shown employee (0)
                    // gets row_Alternate, and skipped employees do not break the alternation.
                    if ((iCollegePos % 2) == 0)
                    {
                        myRow2.Background = myBrush.sB.row_Alternate;
                    } // end if ((myPos % 2) == 0)

                    iCollegePos++;

                    rg.Rows.Add(myRow2);
                } // end if (blnAnzeigen || tblMaStd.Rows.Count != 0)
            } // end foreach (DataRow row in tbl.Rows)

            tblMaStamm.Dispose();
            tblMaStunden.Dispose();

            // Footer Gesamtsumme
            TableRow r = new TableRow();
            // The total row uses the same column layout: the label in column 0, the sum of column
            // 2 in column 2, and the sum of the summed hours in column 3.
            for (int i = 0; i < nrColumns; i++)
            {
                // 190618 reset
                string strValue = string.Empty;
                switch (i)
                {
                    case 0:
                        strValue = "Summe";
                        break;

                    case 1:
                        strValue = string.Empty;
                        break;

                    case 2:
                        strValue = decGesamtSoll.ToString("N2");
                        break;

                    case 3:
                        strValue = decGesamtIst.ToString("N2");
                        break;

                    case 4:
                        // Equals the sum of the per-row differences, since each row's difference
                        // is its column 3 minus its column 2.
                        strValue = (decGesamtIst - decGesamtSoll).ToString("N2");
                        break;

                    default:
                        continue;
                } // end switch (i)

                TableCell myCell = new TableCell(new Paragraph(new Run(strValue)));
                myCell.BorderBrush = myBrush.sB.cell_Border;
                // tGrpThickness gives the total row its own frame, for example 2 at top and bottom
                // when full frames are set.
                myCell.BorderThickness = myBrush.sB.tGrpThickness;
                r.Cells.Add(myCell);
            } // end for (int i = 0; i < nrColumns; i++)

            // Empty rows separate the totals from the details and from the print stamp.
            rg.Rows.Add(myGetRow_Empty(nrColumns));
            rg.Rows.Add(r);
            rg.Rows.Add(myGetRow_Empty(nrColumns));
            rg.Rows.Add(myGetRowFooter(nrColumns));

            return rg;
        } // end private TableRowGroup myGetRowDetails(int nrColumns)



        /// <summary>
        /// 190617 neue Zeile die übergeben Anzahl von Spalten hat
        /// </summary>
        /// <param name="nrColumns"></param>
        /// <returns></returns>
        private TableRow myGetRow_Empty(int nrColumns)
        {
            TableRow r = new TableRow();

            r.Foreground = myBrush.sB.grp_Foreground;
            r.Background = myBrush.sB.grp_Background;

            TableCell c = new TableCell();
            // A single cell spanning all columns keeps each spacer one blank band.
            c.ColumnSpan = Convert.ToInt32(nrColumns);
            r.Cells.Add(c);

            return r;
        } // end private TableRow myGetRow_Empty(int nrColumns)



        /// <summary>
        /// 190617 übernommen und überarbeitet fürn zweiten Report
        /// </summary>
        /// <param name="nrColumns"></param>
        /// <returns></returns>
        public TableRow myGetRowFooter(int nrColumns)
        {
            TableRow r = new TableRow();

            TableCell c = new TableCell();

            // Anzahl Columns in der Zelle
            c.ColumnSpan = nrColumns;

            // Versionsstring mit Druckdatum
            StringBuilder sb = new StringBuilder("V60-08 150922 - Gedruckt am ");
            // The stamp uses the local time when the table is built, not when it is printed or
            // saved.
            sb.Append(DateTime.Now.ToShortDateString());
            sb.Append(" ");
            sb.Append(DateTime.Now.ToShortTimeString());

            Paragraph p = new Paragraph(new Run(sb.ToString()));

            c.Blocks.Add(p);

            r.Cells.Add(c);

            r.Foreground = myBrush.sB.main_Foreground;
            r.Background = myBrush.sB.main_Background;
            r.FontWeight = FontWeights.Light;
            r.FontSize = myBrush.sB.dFontSizeGedrucktAm;

            return r;
        } // end public TableRow myGetRowFooter(int nrColumns)
    } // end class ClassBericht_WochenStd
} // end namespace QuadaRix.Berichte
