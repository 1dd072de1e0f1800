/*
 * Builds a WPF flow-document table for one seven-day week starting at the start date. For each
 * employee it compares the hours booked per day with a regular daily working time. myFillTable
 * derives the day headers and the map from day of month to column. myReadBericht_into_Queue then
 * runs an employee query, plus an hours query per employee, and queues one s_Zeile per employee.
 * myCopyStundenToRow turns each queued value into a row group, followed by a summed total group
 * and a footer. The row builders read instance state that myFillTable sets, so it must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Documents;

using gh_lib;

using QuadaRix.Allgemein;
using QuadaRix.db;


namespace QuadaRix.Berichte {
    #region<<< Summenbericht über alle Mitarbeiter >>> 

    //Der Bericht listet je Mitarbeiter auf: Nachname, tägliche Wochenstunden, Summe der Wochenstunden.



    internal class ClassBericht_WochenTage {
        const short iDummy = 99;
        /// <summary>
        /// Used only as the minimum capacity of the per-employee DataTable.
        /// </summary>
        const int iDaysInWeek = 7;
        /// <summary>
        /// Divisor that turns the weekly working time read from the database into a daily value,
        /// e.g. 40 / 5 = 8.
        /// </summary>
        const int iWorkDaysInWeek = 5;
        /// <summary>
        /// Cell index of the Saturday column inside a data row. It is the day index plus one
        /// because cell 0 holds the row label.
        /// </summary>
        int idxSamstag;
        /// <summary>
        /// Label column plus seven day columns plus the sum column, i.e. 9; used as the column span
        /// of full-width rows.
        /// </summary>
        int iNrOfCols;

        /// <summary>
        /// Maps day of month to day column index 0–6 for the report week. Seven consecutive dates
        /// always have distinct days of month, so the keys of one week are unique.
        /// </summary>
        Dictionary<int, int> htWochenTag = new Dictionary<int, int>();

        ClassBrushes myBrush;
        /// <summary>
        /// Two-letter day names and day-of-month texts, both in column order, read by the
        /// per-employee header rows.
        /// </summary>
        string[] strNameTage;
        string[] strDatumTage;

        /// <summary>
        /// Copy of the constructor argument. The caption row reads week number and year from this
        /// field, not from myFillTable's argument.
        /// </summary>
        ClassBericht_Parameter.s_paramBericht sParam;

        gh_lib.ClassMyLib myLib = new ClassMyLib();

        /// <summary>
        /// One employee's week. mArbeitsZeit holds the daily regular time, already divided by five.
        /// mStdTag holds seven booked-hour values aligned with the day columns, and mStdSummeWoche
        /// is their running total.
        /// </summary>
        public struct s_Zeile {
            public string strNName;
            public string strVName;
            public decimal mArbeitsZeit;
            public decimal mStdSummeWoche;
            public decimal[] mStdTag;
            public long lMaNr;
        }

        public ClassBericht_WochenTage(ClassBericht_Parameter.s_paramBericht param) {
            sParam = param;
            myBrush = new ClassBrushes();
        }

        /// <summary>
        /// Returns the employee query text; any failure is logged and rethrown.
        /// </summary>
        private string myGetSql_String_Ma() {

            try {
                return QuadaRix.SQL.Class_Sql_Bericht_WochenStd.get_Select_Bericht_WochenTage_Ma();
            }
            catch (Exception exMyGetReport) {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, exMyGetReport.Message);
                throw;
            }
        }

        /// <summary>
        /// Reads all employee rows, then adds one row group per employee, a total group and a
        /// footer. It must run before the private row builders, which depend on the headers, column
        /// map, column count and Saturday index it sets.
        /// </summary>
        public Table myFillTable(ClassBericht_Parameter.s_paramBericht sParam) {

            try {

                Table myTable = new Table();
                strNameTage = this.myGetDayOfWeek(sParam.DtDatumVon);
                strDatumTage = new string[strNameTage.Length];
                int iDayDiff = 0;
                iNrOfCols = strDatumTage.Length + 2;
                DateTime testDate;

                // For a Monday-the-14th start, dates 14–20 map to columns 0–6. If GetDayName
                // yields a name starting with "Sa" for the sixth date, idxSamstag becomes 6.
                for (short i = 0; i < strNameTage.Length; i++) {
                    testDate = sParam.DtDatumVon.AddDays(iDayDiff);
                    strDatumTage[i] = testDate.Day.ToString();

                    htWochenTag.Add(testDate.Day, i);

                    // Case-insensitive match on the two-letter abbreviation, so the result depends
                    // on the names ClassDateUtil returns.
                    if (String.Compare(strNameTage[iDayDiff].Substring(0, 2), "Sa", true) == 0) {
                        this.idxSamstag = i + 1;
                    }
                    iDayDiff++;
                }

                // The label column is 160 px; the seven day columns and the sum column are 70 px
                // each.
                for (long colCount = 0; colCount < iNrOfCols; colCount++) {
                    TableColumn tc = new TableColumn();
                    if (colCount == 0) {
                        tc.Width = new GridLength(160, GridUnitType.Pixel);
                    }
                    else {
                        tc.Width = new GridLength(70, GridUnitType.Pixel);
                    }
                    myTable.Columns.Add(tc);
                }

                // The first row group holds the caption and a spacer; employee groups are added
                // after it as separate row groups.
                TableRowGroup trg = new TableRowGroup();
                myTable.RowGroups.Add(trg);
                trg.Rows.Add(this.myGetRow_BerichtHeader(sParam));
                trg.Rows.Add(this.myGetRow_Empty());

                Queue myQueue = this.myReadBericht_into_Queue(sParam);

                // Accumulator for the "Gesamt" group. It adds up the daily regular times, weekly
                // totals and per-day hours of all employees, so its regular-time rows show the sum
                // over everyone.
                ClassBericht_WochenTage.s_Zeile sZeileTotal = new ClassBericht_WochenTage.s_Zeile();
                sZeileTotal.mStdTag = new decimal[7];
                sZeileTotal.strNName = "Gesamt";

                while (myQueue.Count > 0) {
                    ClassBericht_WochenTage.s_Zeile sZeile = (ClassBericht_WochenTage.s_Zeile)myQueue.Dequeue();
                    sZeileTotal.mArbeitsZeit += sZeile.mArbeitsZeit;
                    sZeileTotal.mStdSummeWoche += sZeile.mStdSummeWoche;

                    // Every queued row carries a seven-element mStdTag, matching the accumulator's
                    // array.
                    for (int i = 0; i < sZeile.mStdTag.Length; i++) {
                        sZeileTotal.mStdTag[i] += sZeile.mStdTag[i];
                    }
                    myTable.RowGroups.Add(this.myCopyStundenToRow(ref sZeile));
                }
                trg.Rows.Add(this.myGetRow_Empty());
                myTable.RowGroups.Add(this.myCopyStundenToRow(ref sZeileTotal));

                TableRowGroup trg2 = new TableRowGroup();
                trg2.Rows.Add(this.getRowFooter(iNrOfCols));
                myTable.RowGroups.Add(trg2);

                return myTable;
            }
            catch (Exception exFillTable) {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, exFillTable.Message);
                throw;
            }
        }
        /// <summary>
        /// Reads the employee list and skips anyone the ClassMitarbeiter check places as having
        /// left before the start date. It loads each remaining employee's hours for the date range
        /// and returns one s_Zeile per employee in read order. A read or conversion error is shown
        /// and logged but not rethrown, so the caller gets whatever was queued until then. The
        /// shared connection is closed in every case.
        /// </summary>
        private Queue myReadBericht_into_Queue(ClassBericht_Parameter.s_paramBericht sParam) {
                  
            DateTime emptyDateTime = ClassTool.doGetEmptyDate();
            
            Queue myQueue = new Queue(50);

            OleDbCommand myCommand1 = new OleDbCommand();
            myCommand1.Connection = ClassStaticDB.getConnection();
            myCommand1.CommandType = CommandType.Text;
            myCommand1.CommandText = this.myGetSql_String_Ma();

            ClassBericht_WochenTage.s_Zeile sZeile = new ClassBericht_WochenTage.s_Zeile();
            sZeile.mStdTag = new decimal[7];
            bool iAnzeigeNullStunden = false;
            // Only the setting value "1" makes employees without booked hours appear, with blank
            // day cells.
            if (ClassSettings.doGetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen).Equals("1")) {
                iAnzeigeNullStunden = true;
            }

            OleDbDataReader myReader1 = myCommand1.ExecuteReader();
            try {
                if (myReader1.HasRows) {
                    DataTable dataTMa = new DataTable();
                    dataTMa.MinimumCapacity = iDaysInWeek;

                    while (myReader1.Read()) {

                        DateTime dtMaAusgeschieden;
                        // Column 4 is the leaving date. DBNull is replaced by the application's
                        // empty date before the check.
                        if (myReader1[4] == System.DBNull.Value) {
                            dtMaAusgeschieden = emptyDateTime;
                        }
                        else {
                            dtMaAusgeschieden = Convert.ToDateTime(myReader1[4]);
                        }
                        if (ClassMitarbeiter.istMaAusgeschiedenVorDatum(sParam.DtDatumVon, dtMaAusgeschieden)) { continue; }

                        // Columns 0–3 are last name, first name, weekly working time and employee
                        // number.
                        sZeile.lMaNr = Convert.ToInt64(myReader1[3]);
                        sZeile.strNName = myReader1[0].ToString();
                        sZeile.strVName = myReader1[1].ToString();
                        if (myReader1[2] == System.DBNull.Value) {
                            sZeile.mArbeitsZeit = Convert.ToDecimal("0.00");
                        }
                        else {
                            sZeile.mArbeitsZeit = Convert.ToDecimal(myReader1[2]);
                        }
                        // The weekly time becomes a daily figure, e.g. 38.5 / 5 = 7.7; a missing
                        // or zero value stays 0.
                        if (sZeile.mArbeitsZeit > 0) { sZeile.mArbeitsZeit = sZeile.mArbeitsZeit / iWorkDaysInWeek; }
                        // When both names are blank the employee number becomes the label, e.g.
                        // "Mitarbeiter-Nr. 17".
                        if (sZeile.strNName.Trim().Equals(string.Empty) && sZeile.strVName.Trim().Equals(string.Empty)) {
                            sZeile.strNName = "Mitarbeiter-Nr. " + sZeile.lMaNr.ToString();
                        }
                        // Second query for this employee, run on the same connection while the
                        // employee reader is still open.
                        dataTMa = this.myLib.doFillDataTable(myCommand1.Connection, QuadaRix.SQL.Class_Sql_Bericht_WochenStd.myGetSql_String_Ma_Std(sZeile.lMaNr, sParam.DtDatumVon, sParam.DtDatumBis));

                        if (iAnzeigeNullStunden || (dataTMa.Rows.Count != 0)) {

                            for (int iT = 0; iT < dataTMa.Rows.Count; iT++) {
                                DataRow dr = dataTMa.Rows[iT];


                                decimal dStd = Convert.ToDecimal("0.00");
                                DateTime myDatum = default(DateTime);
                                // An unreadable hours value counts as zero; an unreadable date
                                // falls back to the empty date.
                                try { dStd = Convert.ToDecimal(dr["DZtStd"]); }
                                catch (Exception) { dStd = Convert.ToDecimal("0.00");  };
                                try { myDatum = Convert.ToDateTime(dr["HZtDt"]); }
                                catch (Exception) { myDatum = emptyDateTime;  };   
                                   
                                // A date whose day of month is not among the seven columns throws
                                // KeyNotFoundException, which ends reading via the outer catch.
                                // The cell is assigned, not added to, so with two rows for one day
                                // the cell shows the last value while the weekly sum includes
                                // both.
                                int idx = htWochenTag[myDatum.Day];
                                sZeile.mStdTag[idx] = dStd;
                                sZeile.mStdSummeWoche = sZeile.mStdSummeWoche + dStd;
                            }
                            dataTMa.Clear();
                            // Enqueueing boxes a copy of the struct, but mStdTag is an array
                            // reference. A fresh struct and array are therefore created next, so
                            // queued employees do not share one hours array.
                            myQueue.Enqueue(sZeile);
                            sZeile = new ClassBericht_WochenTage.s_Zeile();
                            sZeile.mStdTag = new decimal[7];
                        }
                    } // while lese db
                    dataTMa.Dispose();
                }   // if myReader
            }
            catch (Exception exConvDec) {
                // The error is shown to the user here, and the partially filled queue is still
                // returned.
                ClassStaticMsg.doMessage(exConvDec.Message, "Unerwarteter Fehler beim Lesen der Datenbank");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, exConvDec.Message);
            }
            finally {
                // Reader and command are released and the shared connection closed whether or not
                // reading failed.
                myReader1.Dispose();
                myCommand1.Dispose();

                ClassStaticDB.closeConnection();
            }


            return myQueue;
        }


        /// <summary>
        /// Single full-width row with a fixed prefix and the current local print date and time.
        /// </summary>
        public TableRow getRowFooter(int nrColumns) {

            TableRow myLastRow = new TableRow();
            TableCell myColFooter = new TableCell();
            myColFooter.ColumnSpan = nrColumns;
            Paragraph myPara = new Paragraph(new Run("V60-08 150922 - Gedruckt am " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()));
            myColFooter.Blocks.Add(myPara);
            myLastRow.Cells.Add(myColFooter);

            myLastRow.Foreground = myBrush.sB.main_Foreground;
            myLastRow.Background = myBrush.sB.main_Background;
            myLastRow.FontWeight = FontWeights.Light;
            myLastRow.FontSize = myBrush.sB.dFontSizeGedrucktAm;

            return myLastRow;
        }

        /// <summary>
        /// Spacer row in the group colours spanning iNrOfCols, which myFillTable must have set.
        /// </summary>
        private TableRow myGetRow_Empty() {
            TableRow myRowEmpty = new TableRow();
            myRowEmpty.Foreground = myBrush.sB.grp_Foreground;
            myRowEmpty.Background = myBrush.sB.grp_Background;
            TableCell myCell1 = new TableCell();
            myCell1.ColumnSpan = Convert.ToInt32(iNrOfCols);
            myRowEmpty.Cells.Add(myCell1);
            return myRowEmpty;
        }
        /// <summary>
        /// Caption "Wochenstunden &lt;week&gt;. Woche &lt;year&gt;" spanning all columns. The year
        /// comes from the start date, so a week crossing New Year shows the starting year.
        /// </summary>
        private TableRow myGetRow_BerichtHeader(ClassBericht_Parameter.s_paramBericht sParam) {

            TableRow myRow = new TableRow();
            myRow.Foreground = myBrush.sB.mainHeader_Foreground;
            myRow.Background = myBrush.sB.mainHeader_Background;
            myRow.FontSize = myBrush.sB.dFontSizeMainHdr;
            myRow.FontWeight = FontWeights.Bold;
            TableCell myCell = new TableCell();
            myCell.ColumnSpan = Convert.ToInt32(iNrOfCols);
            myCell.BorderBrush = myBrush.sB.cell_Border;
            myCell.BorderThickness = myBrush.sB.tMainThickness;
            StringBuilder sbMldCaption = new StringBuilder("Wochenstunden ");
            sbMldCaption.Append(this.sParam.StrWocheNr);
            sbMldCaption.Append(". Woche ");
            sbMldCaption.Append(this.sParam.DtDatumVon.Year.ToString());
            myCell.Blocks.Add(new Paragraph(new Run(sbMldCaption.ToString())));
            myCell.TextAlignment = TextAlignment.Center;
            myRow.Cells.Add(myCell);
            return myRow;
        }
        /// <summary>
        /// Per-employee header: the name in the first cell, then e.g. "Mo 14" for each day and a Σ
        /// cell, giving the same nine cells as the data rows.
        /// </summary>
        private TableRow myGetRow_Header(string strFirstCol) {
            TableRow myRow = new TableRow();
            myRow.Background = myBrush.sB.main_Background;
            myRow.Foreground = myBrush.sB.main_Foreground;
            myRow.FontSize = myBrush.sB.dFontSizeHdr;
            myRow.FontWeight = FontWeights.Bold;

            TableCell myCell = new TableCell(new Paragraph(new Run(strFirstCol.Trim())));
            myCell.Foreground = myBrush.sB.grp_Foreground;
            myRow.Cells.Add(myCell);

            for (short i = 1; i <= strNameTage.Length; i++) {
                myCell = new TableCell(new Paragraph(new Run(this.strNameTage[i - 1] + " " + this.strDatumTage[i - 1].ToString())));
                myCell.BorderBrush = myBrush.sB.cell_Border;
                myCell.BorderThickness = myBrush.sB.tMainThickness;
                myRow.Cells.Add(myCell);
            }

            myCell = new TableCell(new Paragraph(new Run("Σ")));
            myCell.BorderBrush = myBrush.sB.cell_Border;
            myCell.BorderThickness = myBrush.sB.tMainThickness;
            myRow.Cells.Add(myCell);

            return myRow;
        }


        /// <summary>
        /// Builds one employee's group of five rows: name header, booked hours, regular time,
        /// difference and spacer. Errors are logged, shown and rethrown to myFillTable, which logs
        /// them again.
        /// </summary>
        private TableRowGroup myCopyStundenToRow(ref ClassBericht_WochenTage.s_Zeile sZeile) {

            try {
                TableRowGroup myGroupRow = new TableRowGroup();
                myGroupRow.Background = myBrush.sB.main_Background;
                myGroupRow.Foreground = myBrush.sB.main_Foreground;
                myGroupRow.FontWeight = myBrush.sB.fontWeight;

                TableRow myWeekRowHeader1 = new TableRow();
                myWeekRowHeader1 = this.myGetRow_Header(sZeile.strVName + " " + sZeile.strNName);
                myGroupRow.Rows.Add(myWeekRowHeader1);

                TableRow myRow1 = new TableRow();

                TableCell myCell = new TableCell(new Paragraph(new Run("Erfaßte Stunden")));
                myRow1.Cells.Add(myCell);


                string strText;

                // Zero hours stay blank; other values use N2 with the current culture's
                // separators.
                for (short i = 0; i < sZeile.mStdTag.Length; i++) {
                    if (sZeile.mStdTag[i] != Convert.ToDecimal("0.00")) {
                        strText = sZeile.mStdTag[i].ToString("N2");
                    }
                    else {
                        strText = string.Empty;
                    }
                    myCell = new TableCell(new Paragraph(new Run(strText)));
                    myCell.BorderBrush = myBrush.sB.cell_Border;
                    myCell.BorderThickness = myBrush.sB.tMainThickness;
                    myRow1.Cells.Add(myCell);
                }
                // Colours the Saturday cell and the one after it; for a Monday start these are
                // cells 6 and 7, the Saturday and Sunday columns. The sum cell is not yet added at
                // this point.
                myRow1.Cells[this.idxSamstag].Foreground = myBrush.sB.cell_Foreground_Weekend;
                myRow1.Cells[this.idxSamstag + 1].Foreground = myBrush.sB.cell_Foreground_Weekend;
                strText = sZeile.mStdSummeWoche.ToString("N2");
                myCell = new TableCell(new Paragraph(new Run(strText)));
                myCell.BorderBrush = myBrush.sB.cell_Border;
                myCell.BorderThickness = myBrush.sB.tMainThickness;
                myRow1.Cells.Add(myCell);
                myGroupRow.Rows.Add(myRow1);

                strText = (sZeile.mArbeitsZeit).ToString("N2");
                myRow1 = new TableRow();
                myCell = new TableCell(new Paragraph(new Run("Regel-Arbeitszeit")));
                myRow1.Cells.Add(myCell);

                // The daily regular time fills the first five columns by position, whatever
                // weekday they fall on; the last two stay blank.
                for (short i = 0; i < sZeile.mStdTag.Length; i++) {

                    if (i < 5) {
                        myCell = new TableCell(new Paragraph(new Run(strText)));
                    }
                    else {
                        myCell = new TableCell(new Paragraph(new Run(string.Empty)));
                    }
                    myCell.BorderBrush = myBrush.sB.cell_Border;
                    myCell.BorderThickness = myBrush.sB.tMainThickness;
                    myRow1.Cells.Add(myCell);
                }
                // Weekly regular time, e.g. 8.00 × 5 = 40.00.
                decimal decSumme = sZeile.mArbeitsZeit * 5;
                strText = (decSumme).ToString("N2");
                myCell = new TableCell(new Paragraph(new Run(strText)));
                myCell.BorderBrush = myBrush.sB.cell_Border;
                myCell.BorderThickness = myBrush.sB.tMainThickness;
                myRow1.Cells.Add(myCell);
                myGroupRow.Rows.Add(myRow1);

                myRow1 = new TableRow();
                myCell = new TableCell(new Paragraph(new Run("Differenz")));
                myRow1.Cells.Add(myCell);

                // The first five columns show booked minus regular, e.g. 7.50 − 8.00 = −0,50. The
                // last two show the negated booked hours, so 3.00 worked there appears as −3,00.
                // Zero is blank; negatives are bold in the weekend colour.
                for (short i = 0; i < sZeile.mStdTag.Length; i++) {
                    if (i < 5) {
                        decSumme = sZeile.mStdTag[i] - sZeile.mArbeitsZeit;
                    }
                    else {
                        decSumme = Convert.ToDecimal("0.00") - sZeile.mStdTag[i];
                    }
                    if (decSumme != Convert.ToDecimal("0.00")) {
                        strText = decSumme.ToString("N2");
                    }
                    else {
                        strText = string.Empty;
                    }
                    myCell = new TableCell(new Paragraph(new Run(strText)));
                    if (decSumme < Convert.ToDecimal("0.00")) {
                        myCell.Foreground = myBrush.sB.cell_Foreground_Weekend;
                        myCell.FontWeight = FontWeights.Bold;
                    }
                    myCell.BorderBrush = myBrush.sB.cell_Border;
                    myCell.BorderThickness = myBrush.sB.tMainThickness;
                    myRow1.Cells.Add(myCell);
                }
                // The sum column uses the same sign as the daily cells: booked minus regular.
                // For 5 × 8.00 = 40.00 regular and 42.00 booked it shows 2,00.
                decSumme = sZeile.mStdSummeWoche - sZeile.mArbeitsZeit * 5;
                strText = (decSumme).ToString("N2");
                myCell = new TableCell(new Paragraph(new Run(strText)));
                if (decSumme < Convert.ToDecimal("0.00")) {
                    myCell.Foreground = myBrush.sB.cell_Foreground_Weekend;
                    myCell.FontWeight = FontWeights.Bold;
                }
                myCell.BorderBrush = myBrush.sB.cell_Border;
                myCell.BorderThickness = myBrush.sB.tMainThickness;
                myRow1.Cells.Add(myCell);
                myGroupRow.Rows.Add(myRow1);



                // Spacer that separates this employee's group from the next.
                myGroupRow.Rows.Add(myGetRow_Empty());

                return myGroupRow;
            }
            catch (Exception exCopyStd) {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, exCopyStd.Message);
                ClassStaticMsg.doMessage(exCopyStd.Message, "Unerwarteter Fehler");
                throw;
            }

        }
        /// <summary>
        /// Returns the first two letters of the day names of the seven dates from paramDatum
        /// onward, in order. Every name from GetDayName must have at least two characters.
        /// </summary>
        private string[] myGetDayOfWeek(DateTime paramDatum) {
            string[] myTage = new string[7];
            for (int i = 0; i < 7; i++) {
                DateTime intermDt = paramDatum.AddDays(i);
                string dayOfWeek = ClassDateUtil.GetDayName(intermDt.DayOfWeek);

                myTage[i] = dayOfWeek.Substring(0, 2);
            }
            return myTage;
        }
    }
    #endregion
}
