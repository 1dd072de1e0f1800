/*
 * Builds a WPF flow-document Table that lists time records between the report's start and end
 * dates, with subtotals per group and a grand total. A caller constructs it with the report
 * parameters and calls myFillTable. That method creates the columns and header rows, then calls
 * myGetRowDetails, which builds the SQL in myGetSql_String, loads the rows into a DataTable and
 * turns each one into a table row. myGruppenWechsel compares each row's group key with the
 * previous one and emits a subtotal row when it changes. All rows take their colours, fonts and
 * borders from one ClassBrushes instance, and row_index carries the alternating-background parity
 * across every subtotal and total row this instance builds.
 */
using System;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Berichte {

    /// <summary>
    /// Produces a single Table per myFillTable call; the caller places it in a document.
    /// </summary>
    internal class ClassBericht_Einzelnachweis {

        /// <summary>
        /// Report parameters: the date range used in the query and title, and the sort choice that
        /// sets both the SQL ordering and the grouping key.
        /// </summary>
        private ClassBericht_Parameter.s_paramBericht sParam;
        private ClassBrushes myBrush;
        /// <summary>
        /// Counts the rows built by myGetDetailRow; it is never reset, so a second myFillTable call
        /// continues the same even/odd pattern.
        /// </summary>
        private int row_index;


        public ClassBericht_Einzelnachweis(ClassBericht_Parameter.s_paramBericht param) {
            this.sParam = param;
            myBrush = new ClassBrushes();
        }


        /// <summary>
        /// Builds the query from the base select, " WHERE ", the date-range condition and an
        /// ordering clause. The rows must arrive ordered by the grouping key, because group breaks
        /// are detected only between consecutive rows.
        /// </summary>
        private string myGetSql_String() {
            StringBuilder sb = new StringBuilder(Class_Sql_Bericht_Einzelnachweis.get_Select_Einzelnachweis());
            sb.Append(" WHERE ");
            sb.Append(Class_Sql_Bericht_Einzelnachweis.get_where_Datum_von_bis(this.sParam.DtDatumVon, this.sParam.DtDatumBis));

            // Each sort choice orders first by the field that myGetRowDetails uses as the group
            // key and then by date. An unknown value falls back to the same ordering as
            // enu_sort_arbgang.
            switch (this.sParam.EStdNachweis_Sortierung) {
                case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_arbgang:
                    sb.Append(Class_Sql_common.getSqlAscendingOrder("TKst.KstBez", "StdZtl.HZtDt"));
                    break;
                case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_kostenstelle:
                    sb.Append(Class_Sql_common.getSqlAscendingOrder("TGrp.GrpBez", "StdZtl.HZtDt"));
                    break;
                case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_datum:
                    sb.Append(Class_Sql_common.getSqlAscendingOrder("StdZtl.HZtDt"));
                    break;
                // Month grouping orders by the full date, which keeps each month's rows together
                // because dates within one month are consecutive.
                case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_monat:
                    sb.Append(Class_Sql_common.getSqlAscendingOrder("StdZtl.HZtDt"));
                    break;
                case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_mitarbeiter:
                    sb.Append(Class_Sql_common.getSqlAscendingOrder("StdZtl.HZtMaNr", "StdZtl.HZtDt"));
                    break;
                default:
                    sb.Append(Class_Sql_common.getSqlAscendingOrder("TKst.KstBez", "StdZtl.HZtDt"));
                    break;
            }

            return sb.ToString();
        }


        /// <summary>
        /// Builds the complete report table: columns, a title row, the column headers with empty
        /// spacer rows, and then a body with detail rows, subtotals, a grand total and a footer.
        /// The number of header names sets the column count used everywhere else.
        /// </summary>
        public Table myFillTable() {
            Table table = new Table();

            // alle Spalten der Tabelle anlegen
            string[] strColumnNames = ClassTexte.getHdrNamen_ArbGang_EinzelNachweis();
            int nrColumns = strColumnNames.Length;

            // Widths are relative star weights. The first six columns get 5, 10, 15, 20, 5 and 5,
            // which total 60, so column 3 takes 20/60, one third of the width. Any further column
            // gets weight 0.
            for (int i = 0; i < nrColumns; i++) {
                TableColumn column = new TableColumn();
                long calcColWidth = 0;

                switch (i) {
                    case 0:
                        calcColWidth = 5;
                        break;
                    case 1:
                        calcColWidth = 10;
                        break;
                    case 2:
                        calcColWidth = 15;
                        break;
                    case 3:
                        calcColWidth = 20;
                        break;
                    case 4:
                        calcColWidth = 5;
                        break;
                    case 5:
                        calcColWidth = 5;
                        break;
                    default:
                        break;
                }

                column.Width = new GridLength(calcColWidth, GridUnitType.Star);
                table.Columns.Add(column);
            }

            // Abschnitt 1 /Header im Kopf
            TableRowGroup headerGroup = new TableRowGroup();
            table.RowGroups.Add(headerGroup);

            // Header mit dem Bericht
            headerGroup.Rows.Add(myGetRow_BerichtHeader(nrColumns));

            // leere Reihe
            headerGroup.Rows.Add(this.mGetRow_Empty(nrColumns));

            // Headers 2. Reihe
            TableRow HeaderRow_2 = myGetRow_Header(ref strColumnNames);
            headerGroup.Rows.Add(HeaderRow_2);

            // leere Reihe
            headerGroup.Rows.Add(this.mGetRow_Empty(nrColumns));

            // Abschnitt 2 / Details / Summen
            TableRowGroup BodyGroup = this.myGetRowDetails(nrColumns);
            // The body is built last; its query runs here, and any database error is rethrown out
            // of this method.
            table.RowGroups.Add(BodyGroup);
            return table;
        }


        /// <summary>
        /// Title row holding a single cell that spans all columns and shows the date range in the
        /// current culture's short date format.
        /// </summary>
        private TableRow myGetRow_BerichtHeader(int nrColumns) {
            TableRow BerichtHeaderRow = new TableRow {

                Foreground = myBrush.sB.mainHeader_Foreground,
                Background = myBrush.sB.mainHeader_Background,
                FontSize = myBrush.sB.dFontSizeMainHdr,
                FontWeight = FontWeights.Bold
            };

            TableCell cell = new TableCell {
                ColumnSpan = Convert.ToInt32(nrColumns),
                BorderBrush = myBrush.sB.cell_Border,
                BorderThickness = myBrush.sB.tMainThickness
            };

            cell.Blocks.Add(new Paragraph(new Run("Einzelnachweis vom  " + sParam.DtDatumVon.ToShortDateString() + " bis " + this.sParam.DtDatumBis.ToShortDateString())));
            cell.TextAlignment = TextAlignment.Center;
            BerichtHeaderRow.Cells.Add(cell);

            return BerichtHeaderRow;
        }


        /// <summary>
        /// Spacer row with one cell spanning all columns. It differs from myGetRow_Empty only in
        /// not setting a white background.
        /// </summary>
        private TableRow mGetRow_Empty(int nrColumns) {
            TableRow row = new TableRow();
            TableCell cell = new TableCell();
            cell.ColumnSpan = Convert.ToInt32(nrColumns);
            row.Cells.Add(cell);
            return row;
        }


        /// <summary>
        /// Pair of hour totals, net and gross. As a struct it is copied when passed by value, so
        /// myGruppenWechsel receives the current row's values as a copy and the running subtotal by
        /// ref.
        /// </summary>
        struct s_summe {
            public decimal dStdNetto;
            public decimal dStdBrutto;
        }


        /// <summary>
        /// One bold cell per header name, in array order, matching the column order of the detail
        /// rows.
        /// </summary>
        private TableRow myGetRow_Header(ref string[] strColumnNames) {
            TableRow headerRow = new TableRow {
                Background = myBrush.sB.main_Background,
                Foreground = myBrush.sB.main_Foreground,
                FontWeight = FontWeights.Bold
            };

            // next create the data in the header row but add a number to match the number of columns which was created above
            for (short i = 0; i < strColumnNames.Length; i++) {
                TableCell headerCell = new TableCell(new Paragraph(new Run(strColumnNames[i])));

                headerCell.BorderBrush = myBrush.sB.cell_Border;
                headerCell.BorderThickness = myBrush.sB.tMainThickness;
                headerRow.Cells.Add(headerCell);
            }
            return headerRow;
        }


        /// <summary>
        /// Loads the data and builds the body rows. Each row is added as a detail row, preceded by
        /// a subtotal row whenever its group key differs from the previous row's. After the loop it
        /// appends the last group's subtotal, the grand total and the footer.
        /// </summary>
        private TableRowGroup myGetRowDetails(int nrColumns) {
            TableRowGroup rowsGroup;

            rowsGroup = new TableRowGroup() {
                Background = myBrush.sB.main_Background,
                Foreground = myBrush.sB.main_Foreground,
                FontWeight = myBrush.sB.fontWeight,
            };

            DataTable dtDaten;
            try {
                ClassMyLib myLib = new ClassMyLib();
                // The connection is closed right after the fill, so all later work runs on the
                // in-memory DataTable.
                dtDaten = myLib.doFillDataTable(ClassStaticDB.getConnection(), myGetSql_String());
                ClassStaticDB.closeConnection();
                // With no rows, the body holds only a "Keine Daten" row and returns early, with no
                // totals and no footer.
                if (dtDaten.Rows.Count == 0) {
                    TableRow dataRow = new TableRow();
                    TableCell cell = new TableCell(new Paragraph(new Run("Keine Daten")));
                    cell.RowSpan = 2;
                    dataRow.Cells.Add(cell);
                    rowsGroup.Rows.Add(dataRow);
                    dtDaten.Dispose();
                    return rowsGroup;
                }
                // Holds the key of the group currently being summed. Empty means no group has
                // started yet.
                string strVorher = string.Empty;
                string strX;

                // Running subtotal of the current group, updated by myGruppenWechsel.
                s_summe sSum2 = new s_summe {
                    dStdNetto = 0.00M,
                    dStdBrutto = 0.00M
                };

                // Grand total over every row, independent of grouping.
                s_summe sSummeGesamt = new s_summe {
                    dStdNetto = 0.00M,
                    dStdBrutto = 0.00M
                };

                s_summe Std = new s_summe() {
                    dStdNetto = 0.00M,
                    dStdBrutto = 0.00M
                };
                // Makes sure a decimal conversion failure is logged and shown to the user only
                // once per report, even if many cells fail.
                bool blDecimalError = false;

                TableRow row;
                foreach (DataRow dr in dtDaten.Rows) {
                    row = new TableRow();
                    // Reset for each row, so a value that fails conversion contributes 0 to both
                    // the subtotal and the grand total.
                    Std = new s_summe() {
                        dStdNetto = 0.00M,
                        dStdBrutto = 0.00M
                    };

                    // The column index doubles as the DataRow field index: field 0 is a date,
                    // fields 1–3 are text, field 4 is gross hours and field 5 is net hours.
                    for (int i = 0; i < nrColumns; i++) {
                        string strX2 = string.Empty;
                        switch (i) {
                            case 0:
                                // Shown in the current culture's short date format. A value that
                                // cannot be converted to a date throws, and the outer catch logs
                                // it and rethrows.
                                strX2 = Convert.ToDateTime(dr[i]).ToShortDateString();
                                break;
                            // ArbGang Bezeichnung
                            case 1:
                            case 2:
                            case 3:
                                strX2 = dr[i].ToString();
                                break;
                            // Net hours. Failed conversion yields 0 and the cell shows "0.00" or
                            // the culture's equivalent; for example, a value of 7.5 is shown as
                            // "7.50" with two decimals.
                            case 5:
                                //netto Std. Arbeitsplatz
                                try { Std.dStdNetto = Convert.ToDecimal(dr[i]); } catch (Exception ex) {
                                    Std.dStdNetto = 0.00M;
                                    if (!blDecimalError) {
                                        blDecimalError = true;
                                        ClassLogger.Log(this.ToString(),
                                                MethodBase.GetCurrentMethod().Name,
                                                ex.Message);
                                        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                                    }
                                }
                                strX2 = Std.dStdNetto.ToString("N2");
                                //netto Std. Arbeitsplatz
                                break;
                            // brutto Std. Arbeitsplatz
                            case 4:
                                // Gross hours, handled in the same way as net hours and sharing
                                // the same once-only error flag.
                                try { Std.dStdBrutto = Convert.ToDecimal(dr[i]); } catch (Exception ex) {
                                    Std.dStdBrutto = 0.00M;
                                    if (!blDecimalError) {
                                        blDecimalError = true;
                                        ClassLogger.Log(this.ToString(),
                                                MethodBase.GetCurrentMethod().Name,
                                                ex.Message);
                                        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                                    }
                                }
                                strX2 = Std.dStdBrutto.ToString("N2");
                                //brutto Std. Arbeitsplatz
                                break;
                            // Indexes above 5 create no cell, so such a row has fewer cells than
                            // there are columns.
                            default:
                                continue;
                        }
                        // hier die Eintragung der Werte

                        TableCell cell = new TableCell(new Paragraph(new Run(strX2)));

                        cell.BorderBrush = myBrush.sB.cell_Border;
                        cell.BorderThickness = myBrush.sB.tMainThickness;
                        row.Cells.Add(cell);
                    }

                    // Derives the group key from the sort choice: the short date, the month name
                    // plus the year, field 1, field 6, or field 2 for every other choice,
                    // including enu_sort_arbgang. Date conversion failures fall back to the fixed
                    // keys "Datum" or "Monat".
                    switch (this.sParam.EStdNachweis_Sortierung) {
                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_datum:
                            try { strX = Convert.ToDateTime(dr[0]).ToShortDateString(); } catch (Exception ex) {
                                strX = "Datum";
                                ClassLogger.Log(MethodBase.GetCurrentMethod().Name,
                                        "Unerwarteter Fehler",
                                        ex.Message);
                            }
                            break;

                        // The month name comes from the current culture, so all rows from the same
                        // month and year share one key and form one group.
                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_monat:
                            try {
                                DateTime x = Convert.ToDateTime(dr[0]);
                                strX = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(x.Month) + " " + x.Year.ToString();
                            } catch (Exception ex) {
                                strX = "Monat";
                                ClassLogger.Log(MethodBase.GetCurrentMethod().Name,
                                        "Unerwarteter Fehler",
                                        ex.Message);
                            }

                            break;

                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_mitarbeiter:
                            strX = dr[1].ToString();
                            break;

                        // Uses field 6, which is not shown as a column, so the query must return
                        // at least seven fields.
                        case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_kostenstelle:
                            strX = dr[6].ToString();
                            break;
                        default:
                            strX = dr[2].ToString();
                            break;
                    }
                    // The grand total is added before the group check so that every row counts,
                    // including the first row of a new group.
                    sSummeGesamt.dStdNetto += Std.dStdNetto;
                    sSummeGesamt.dStdBrutto += Std.dStdBrutto;

                    // The subtotal row returned here belongs to the previous group, so it is added
                    // before the current detail row, which already starts the new group.
                    TableRow rowSummeGeschnitten = this.myGruppenWechsel("Summe", strX, ref strVorher, Std, ref sSum2, nrColumns, this.myBrush.sB.tGrpThickness);

                    if (rowSummeGeschnitten != null) {
                        rowSummeGeschnitten.Background = myBrush.sB.grp_Background;
                        rowSummeGeschnitten.Foreground = myBrush.sB.grp_Foreground;
                        rowSummeGeschnitten.FontWeight = myBrush.sB.fontWeight;
                        rowSummeGeschnitten.FontWeight = FontWeights.Heavy;
                        rowsGroup.Rows.Add(rowSummeGeschnitten);
                        rowsGroup.Rows.Add(this.myGetRow_Empty(nrColumns));
                    }
                    //fontBrush
                    row.FontWeight = this.myBrush.sB.fontWeight;
                    rowsGroup.Rows.Add(row);
                }

                // After the loop, sSum2 still holds the last group's sum, which has not been
                // emitted yet. strVorher supplies that group's label.
                TableRow row_letzter = new TableRow();
                if (row_letzter != null) {
                    row_letzter = this.myGetDetailRow("Summe", strVorher, sSum2, nrColumns, myBrush.sB.tGrpThickness);
                    row_letzter.Foreground = myBrush.sB.grp_Foreground;
                    row_letzter.Background = myBrush.sB.grp_Background;
                    row_letzter.FontWeight = FontWeights.Heavy;

                    rowsGroup.Rows.Add(row_letzter);
                } else {
                    ClassStaticMsg.doMessage("Letzte Gruppen-Wechsel-Summe fehlt", "Hinweis");
                }

                rowsGroup.Rows.Add(this.myGetRow_Empty(nrColumns));

                // Grand total row. Column 1 is empty because it covers all groups.
                rowsGroup.Rows.Add(this.myGetDetailRow("Gesamt", string.Empty, sSummeGesamt, nrColumns, myBrush.sB.tGrpThickness));
                rowsGroup.Rows.Add(this.myGetRow_Empty(nrColumns));
                // The footer carries the time the table was built, not the time of actual
                // printing.
                rowsGroup.Rows.Add(getRowFooter(nrColumns));
                dtDaten.Dispose();
                return rowsGroup;
            } catch (Exception Ex) {
                ClassLogger.Log(this.ToString(),
                        MethodBase.GetCurrentMethod().Name,
                        Ex.Message);

                // Rethrows after logging, so callers see the original exception.
                throw;
            }
        }
        /// <summary>
        /// Group-break logic. With an empty strVorher it starts a group with the current values.
        /// With an equal key it adds them to the sum. With a different key it returns a row for the
        /// old group, then restarts the sum with the current values. For example, keys A, A, B with
        /// net hours 1, 2 and 4 give sums 1 and then 3; at B it returns an "A 3.00" row and the sum
        /// becomes 4.
        /// </summary>
        private TableRow myGruppenWechsel(string strSumme, string strFeldFuerGw, ref string strVorher, s_summe sStd, ref s_summe sSum, int nrColumns, Thickness tThickness) {
            if (string.IsNullOrEmpty(strVorher)) {
                sSum.dStdNetto = sStd.dStdNetto;
                sSum.dStdBrutto = sStd.dStdBrutto;
                strVorher = strFeldFuerGw;
                return null;
            } else if (strVorher.Equals(strFeldFuerGw)) {
                // Same group: accumulate, with no row to emit.
                sSum.dStdNetto += sStd.dStdNetto;
                sSum.dStdBrutto += sStd.dStdBrutto;
                return null;
            } else {
                // The row must be built before the sum is overwritten, or the previous group's
                // total would be lost.
                TableRow rTmp = this.myGetDetailRow(strSumme, strVorher, sSum, nrColumns, tThickness);
                sSum.dStdNetto = sStd.dStdNetto;
                sSum.dStdBrutto = sStd.dStdBrutto;
                // der erste neue Wert
                strVorher = strFeldFuerGw;
                return rTmp;
            }
        }


        /// <summary>
        /// Builds a subtotal or total row: the label goes in column 0, the group text in column 1,
        /// gross hours in column 4 and net hours in column 5, with every other cell empty. The
        /// border thickness comes from the caller.
        /// </summary>
        private TableRow myGetDetailRow(string strSumme, string strText, s_summe mStd, int nrColumns, Thickness tThickness) {
            TableRow row = new TableRow();
            for (int i = 0; i < nrColumns; i++) {
                string tmpStr = string.Empty;
                switch (i) {
                    case 0:
                        tmpStr = strSumme;
                        break;
                    case 1:
                        tmpStr = strText;
                        break;
                    case 5:
                        tmpStr = mStd.dStdNetto.ToString("N2");
                        break;
                    case 4:
                        tmpStr = mStd.dStdBrutto.ToString("N2");
                        break;
                }

                TableCell cell = new TableCell(new Paragraph(new Run(tmpStr)));
                cell.BorderBrush = this.myBrush.sB.cell_Border;
                cell.BorderThickness = tThickness;
                row.Cells.Add(cell);
            }
            // Every even-numbered call gets the alternate background, counted across all rows this
            // instance has built.
            if (row_index % 2 == 0) {
                row.Background = myBrush.sB.row_Alternate;
            }
            row_index++;


            return row;
        }


        /// <summary>
        /// Spacer row with a white background, used after subtotal rows and around the totals.
        /// </summary>
        public TableRow myGetRow_Empty(int nrColumns) {
            TableRow row = new TableRow {
                Background = new SolidColorBrush(Colors.White)
            };
            TableCell cell = new TableCell {
                ColumnSpan = Convert.ToInt32(nrColumns)
            };
            row.Cells.Add(cell);
            return row;
        }
        /// <summary>
        /// Footer row with one cell spanning all columns, in light weight and the dedicated footer
        /// font size.
        /// </summary>
        TableRow getRowFooter(int nrColumns) {
            TableRow wtRecord = new TableRow();

            TableCell cell = new TableCell() {
                ColumnSpan = nrColumns
            };

            // The date and time are the current culture's short formats at the moment this row is
            // built.
            Paragraph pFooter = new Paragraph(new Run("V60-08 150922 - Gedruckt am "
                + DateTime.Now.ToShortDateString() + " "
                + DateTime.Now.ToShortTimeString()));

            cell.Blocks.Add(pFooter);
            wtRecord.Cells.Add(cell);
            wtRecord.Foreground = myBrush.sB.main_Foreground;
            wtRecord.Background = myBrush.sB.main_Background;
            wtRecord.FontWeight = FontWeights.Light;
            wtRecord.FontSize = myBrush.sB.dFontSizeGedrucktAm;

            return wtRecord;
        }
    }
}
