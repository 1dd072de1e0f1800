using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;

using QuadaRix.Allgemein;
using QuadaRix.db;
using QuadaRix.WPF_Komponenten;
using QuadaRix.SQL;
using System.Data.OleDb;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Builds the monthly hours report as one FlowDocument table. It has one label column, one
    /// column per day of the month and a final total column.
    /// </summary>
    internal class ClassBericht_Monatsbericht
    {
        private ClassBrushes myBrush;

        private const short iDummy = 99;
        /// <summary>
        /// Holds up to ten 1-based cell indexes of Saturday/Sunday columns, and iDummy marks an
        /// unused slot. A month has at most ten weekend days (31 days starting on Saturday gives 5
        /// Saturdays and 5 Sundays), so ten slots always suffice.
        /// </summary>
        private short[] idxWochenende = { iDummy, iDummy, iDummy, iDummy, iDummy, iDummy, iDummy, iDummy, iDummy, iDummy };
        private Thickness thicknessRahmen = new Thickness(1.0);
        private Thickness thicknessGrpRahmen = new Thickness(1.0, 2.0, 1.0, 2.0);

        public ClassBericht_Monatsbericht()
        {
            myBrush = new ClassBrushes();
        }

        /// <summary>
        /// Row order is report header, blank row, weekday row, day-number row, one row group per
        /// group/cost-centre line, a sum row after each group, then the grand total with the
        /// footer.
        /// </summary>
        public Table myFillTable(ClassBericht_Parameter.s_paramBericht sParam)
        {
            Table basisTable = new Table();

            //Ermitteln Monatstage

            string[] strWochentag = myGetDayOfMonth(sParam.DtDatumVon);
            // One slot longer than the day list so the last entry can hold the total column
            // caption. Example: 30 days give 31 entries and nrColumns = 31.
            string[] strDayOfMonth = new string[strWochentag.Length + 1];

            short iWeekend = 0;

            int nrColumns = strDayOfMonth.Length;

            strDayOfMonth[strDayOfMonth.Length - 1] = "Σ";

            //Ermitteln Wochenende

            for (short idx = 0; idx < strWochentag.Length; idx++)
            {
                strDayOfMonth[idx] = (idx + 1).ToString();

                // Assumes the day abbreviations from myGetDayOfMonth are German ("Sa", "So").
                // Other names would leave weekends uncoloured.
                if (string.Compare(strWochentag[idx].Substring(0, 2), "Sa", true) == 0 ||
                    string.Compare(strWochentag[idx].Substring(0, 2), "So", true) == 0)
                {
                    // Stored as idx + 1 because cell 0 of every data and header row is the label
                    // cell. Example: day index 5 (the 6th) becomes cell 6.
                    idxWochenende[iWeekend] = idx;
                    idxWochenende[iWeekend]++;

                    iWeekend++;
                }
            }

            //Spalten hinzufügen

            for (long idx = 0; idx < nrColumns; idx++)
            {
                TableColumn tableColumn = new TableColumn();

                if (idx == 0)
                {
                    // The first column holds labels and gets 9 star units against 2.8 for each day
                    // or total column, so it stays wider on paper.
                    tableColumn.Width = new GridLength(9.0, GridUnitType.Star);
                }
                else
                {
                    tableColumn.Width = new GridLength(2.8, GridUnitType.Star);
                }

                basisTable.Columns.Add(tableColumn);
            }

            TableRowGroup grp = new TableRowGroup();
            basisTable.RowGroups.Add(grp);

            grp.Rows.Add(myGetRow_BerichtHeader(sParam, nrColumns));
            grp.Rows.Add(myGetRow_Empty(nrColumns));

            TableRow rowHeader_Weekday = myGetRow_Header(ref strWochentag);
            grp.Rows.Add(rowHeader_Weekday);

            TableRow rowHeader_DoM = myGetRow_Header(ref strDayOfMonth);
            grp.Rows.Add(rowHeader_DoM);

            ClassArray_InZeile arrKstSum = new ClassArray_InZeile("Gesamt", string.Empty, nrColumns);                   //summierter Bericht
            ClassArray_InZeile arrZeile = new ClassArray_InZeile("Summe", string.Empty, nrColumns);                     //Stunden aus Bericht für jede Zeit

            List<QuadaRix.SQL.Class_Sql_Berichte.s_Monatsbericht> MyBericht = myReadBericht_into_List(sParam);

            // Depends on the query returning rows ordered by group and cost centre.
            // myStundenSummieren starts a new line only when the key changes from the previous
            // row.
            List<ClassArray_InZeile> BerichtMitStunden = myStundenSummieren(ref MyBericht, nrColumns);
            MyBericht.Clear();

            string str_SummenZeilen_Beschriftung = string.Empty;

            foreach (ClassArray_InZeile ReihenRow in BerichtMitStunden)
            {
                ClassArray_InZeile ReihenZeile = ReihenRow;

                string strGrpBez_fuerBericht;

                //Gruppe (Mitarbeiter) wechsel
                if (str_SummenZeilen_Beschriftung.Equals(ReihenZeile.StrGrpBez))
                {
                    strGrpBez_fuerBericht = string.Empty;
                }
                else
                {
                    // The empty check skips the sum row before the very first group, since no
                    // hours have been collected yet.
                    if (!str_SummenZeilen_Beschriftung.Equals(string.Empty))
                    {
                        TableRowGroup tableSummenRow_wechsel = myCopyStundenToRow(ref arrZeile, "Summe", nrColumns, myBrush.sB.tGrpThickness);

                        tableSummenRow_wechsel.Foreground = myBrush.sB.grp_Foreground;
                        tableSummenRow_wechsel.Background = myBrush.sB.grp_Background;

                        tableSummenRow_wechsel.Rows.Add(myGetRow_Empty(nrColumns));     //Neue Zeile nach Gruppen-Wechsel

                        basisTable.RowGroups.Add(tableSummenRow_wechsel);

                        // Reset must come after the sum row is built. The current line is added
                        // below, so it counts towards the new group.
                        for (short idx = 0; idx < arrZeile.MStunden.Length; idx++)      //Summenzeile nach Gruppenwechsel auf NULL stellen
                        {
                            arrZeile.MStunden[idx] = 0;
                        }
                    }

                    strGrpBez_fuerBericht = ReihenZeile.StrGrpBez;

                    str_SummenZeilen_Beschriftung = ReihenZeile.StrGrpBez;
                }

                TableRowGroup itemOK = myCopyStundenToRow(ref ReihenZeile, strGrpBez_fuerBericht, nrColumns, thicknessRahmen);

                basisTable.RowGroups.Add(itemOK);

                for (short idx = 0; idx < arrZeile.MStunden.Length; idx++)      //Summenzeile für Gruppe pflegen
                {
                    arrZeile.MStunden[idx] = arrZeile.MStunden[idx] + ReihenRow.MStunden[idx];
                }

                for (short idx = 0; idx < arrKstSum.MStunden.Length; idx++)     //Summenzeile alle Kosten-Stellen
                {
                    arrKstSum.MStunden[idx] = arrKstSum.MStunden[idx] + ReihenRow.MStunden[idx];
                }
            }

            //Summenzeile letzte Gruppe, da in der Schleife nur beim Gruppenwechsel hinzugefügt wird

            TableRowGroup tableSummenRow_grp = myCopyStundenToRow(ref arrZeile, "Summe", nrColumns, thicknessGrpRahmen);

            tableSummenRow_grp.Foreground = myBrush.sB.grp_Foreground;
            tableSummenRow_grp.Background = myBrush.sB.grp_Background;
            tableSummenRow_grp.Rows.Add(myGetRow_Empty(nrColumns));

            basisTable.RowGroups.Add(tableSummenRow_grp);

            //Summenzeile

            TableRowGroup tableSummenRow = myCopyStundenToRow(ref arrKstSum, arrKstSum.StrGrpBez, nrColumns, thicknessGrpRahmen);

            tableSummenRow.Foreground = myBrush.sB.gesamt_Foreground;
            tableSummenRow.Background = myBrush.sB.gesamt_Background;
            tableSummenRow.Rows.Add(myGetRow_Empty(nrColumns));
            tableSummenRow.Rows.Add(getRowFooter(nrColumns));

            basisTable.RowGroups.Add(tableSummenRow);

            return basisTable;
        }

        /// <summary>
        /// SQL-Rückgabe Bericht in List<s_Monatsbericht> schreiben
        /// </summary>
        /// <param name="sParam"></param>
        /// <returns>List<s_Monatsbericht></returns>
        private List<Class_Sql_Berichte.s_Monatsbericht> myReadBericht_into_List(ClassBericht_Parameter.s_paramBericht sParam)
        {
            OleDbCommand cmdAbfrage = new OleDbCommand();
            cmdAbfrage.Connection = ClassStaticDB.getConnection();
            cmdAbfrage.CommandType = CommandType.Text;

            cmdAbfrage.CommandText = Class_Sql_Berichte.get_Select_Monatsbericht()
                                    + Class_Sql_Berichte.get_Where_Monatsbericht(sParam);

            // If ExecuteReader throws, nothing here closes the command or the connection, because
            // the try block starts after it.
            OleDbDataReader readerAbfrage = cmdAbfrage.ExecuteReader();

            Class_Sql_Berichte.s_Monatsbericht myBerichtObjekt;
            myBerichtObjekt = new Class_Sql_Berichte.s_Monatsbericht();

            List<Class_Sql_Berichte.s_Monatsbericht> listBericht = new List<Class_Sql_Berichte.s_Monatsbericht>();

            try
            {
                while (readerAbfrage.Read())
                {
                    // An empty column 1 (including DBNull) is read as 0, meaning the "Sonstige"
                    // case.
                    if (string.IsNullOrEmpty(readerAbfrage[1].ToString())) { myBerichtObjekt.BtKstEinzeln = 0; }
                    else { myBerichtObjekt.BtKstEinzeln = Convert.ToByte(readerAbfrage[1]); }

                    myBerichtObjekt.dtHZtDt = Convert.ToDateTime(readerAbfrage[0]);
                    myBerichtObjekt.lKstNr = Convert.ToInt64(readerAbfrage[5]);
                    myBerichtObjekt.strKstBez = readerAbfrage[3].ToString();
                    myBerichtObjekt.lGrpNr = Convert.ToInt64(readerAbfrage[6]);
                    myBerichtObjekt.strGrpBez = readerAbfrage[4].ToString();
                    myBerichtObjekt.mDZtStd = Convert.ToDecimal(readerAbfrage[2]);

                    // s_Monatsbericht is a struct, so each Add stores a copy. Reusing the one
                    // variable across rows does not alias the list entries.
                    listBericht.Add(myBerichtObjekt);
                }
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler beim Lesen der Datenbank");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                readerAbfrage.Dispose();
                cmdAbfrage.Dispose();
                ClassStaticDB.closeConnection();
            }

            return listBericht;
        }

        /// <summary>
        /// Für jede Zeiterfassung Stunden aus der Liste in ein Array schreiben, grpNr+KstNr feststellen
        /// </summary>
        /// <param name="listBericht"></param>
        /// <returns>List<ClassArray_InZeile></returns>
        private List<ClassArray_InZeile> myStundenSummieren(ref List<Class_Sql_Berichte.s_Monatsbericht> listBericht, int nrColumns)

        {
            s_Bericht_GruppenWechsel bericht_vorher = new s_Bericht_GruppenWechsel();
            int iColumns = nrColumns;

            List<ClassArray_InZeile> itemOK = new List<ClassArray_InZeile>();

            ClassArray_InZeile items = null;

            /*****************************************************************
             * Neue Kombi KstNr + GrpNr führt zu einer neuen Zeile.
             * Kombi muss am Tabellenabschnitt ebenfalls neu gerechnet werden.
             *****************************************************************/

            try
            {
                foreach (Class_Sql_Berichte.s_Monatsbericht DashboardItem in listBericht)
                {
                    s_Bericht_GruppenWechsel bericht_ForEach = new s_Bericht_GruppenWechsel();

                    //Felder für Gruppe füllen

                    bericht_ForEach.lGrpNr = DashboardItem.lGrpNr;

                    // For rows not flagged 1, the cost-centre number is zeroed in the key. All
                    // such rows of a group then merge into one "Sonstige" line.
                    if (DashboardItem.BtKstEinzeln.ToString().Equals("1"))      //0:Sonstige, 1:Gruppe
                    {
                        bericht_ForEach.btKstEinzeln = 1;
                        bericht_ForEach.lKstNr = DashboardItem.lKstNr;
                    }
                    else
                    {
                        bericht_ForEach.btKstEinzeln = 0;
                        bericht_ForEach.lKstNr = 0;
                    }

                    // Struct Equals compares all three key fields by value. The null check forces
                    // a first line even when the first key equals the default key (0, 0, 0).
                    if (!bericht_ForEach.Equals(bericht_vorher) || items == null)
                    {
                        if (DashboardItem.BtKstEinzeln.ToString().Equals("1"))          // Gruppe
                        {
                            // Example label: cost centre 7 named "Lager" in group 3 "Team" gives
                            // "Lager (007)" and "Team (03)".
                            items = new ClassArray_InZeile(
                                                DashboardItem.strKstBez + " (" + DashboardItem.lKstNr.ToString("000") + ")",
                                                DashboardItem.strGrpBez + " (" + DashboardItem.lGrpNr.ToString("00") + ")",
                                                nrColumns);
                        }
                        else            // Sonstige
                        {
                            items = new ClassArray_InZeile("Sonstige",
                                                            DashboardItem.strGrpBez + " (" + DashboardItem.lGrpNr.ToString("00") + ")",
                                                            nrColumns);
                        }

                        itemOK.Add(items);
                        bericht_vorher = bericht_ForEach;
                    }

                    // The day index comes from the booking date alone. Bookings outside the month
                    // of DtDatumVon land on the wrong day, or on an index beyond the day columns.
                    items.MStunden[DashboardItem.dtHZtDt.Day - 1] = items.MStunden[DashboardItem.dtHZtDt.Day - 1] + DashboardItem.mDZtStd;
                    items.MStunden[iColumns - 1] = items.MStunden[iColumns - 1] + DashboardItem.mDZtStd;
                }
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message);
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                // Rethrown after logging, unlike the database read, so the report build stops.
                throw;
            }

            return itemOK;
        }

        public TableRow getRowFooter(int nrColumns)
        {
            TableRow rowFooter;
            TableCell cellFooter;
            Paragraph para_Footer;

            rowFooter = new TableRow();

            cellFooter = new TableCell();
            // Spans all nrColumns columns, but the table has nrColumns + 1 cells per data row
            // because of the label cell.
            cellFooter.ColumnSpan = nrColumns - 0;

            para_Footer = new Paragraph(new Run("V60-08 150922 - Gedruckt am " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()));

            cellFooter.Blocks.Add(para_Footer);

            rowFooter.Cells.Add(cellFooter);

            rowFooter.Foreground = myBrush.sB.main_Foreground;
            rowFooter.Background = myBrush.sB.main_Background;
            rowFooter.FontWeight = FontWeights.Light;
            rowFooter.FontSize = myBrush.sB.dFontSizeGedrucktAm;

            return rowFooter;
        }

        private TableRow myGetRow_Empty(int nrColumns)
        {
            TableRow rowEmpty;
            TableCell cellEmpty;

            rowEmpty = new TableRow();
            rowEmpty.Foreground = myBrush.sB.grp_Foreground;
            rowEmpty.Background = myBrush.sB.grp_Background;

            cellEmpty = new TableCell();
            cellEmpty.ColumnSpan = Convert.ToInt32(nrColumns - 0);
            rowEmpty.Cells.Add(cellEmpty);

            return rowEmpty;
        }

        private TableRow myGetRow_BerichtHeader(ClassBericht_Parameter.s_paramBericht sParam, int nrColumns)
        {
            TableRow rowMainHeader;
            TableCell cellMainHeader;

            string strMonatName = sParam.DtDatumVon.ToString("MMMM");

            // Splits the title row into three cells: month title, separator and the name from
            // sParam.LMaName. Example: 31 columns give 15 + 1 + 15.
            int MntHdr = nrColumns / 2;
            int Vbstrch = 1;
            int MaName = nrColumns - MntHdr - Vbstrch;

            rowMainHeader = new TableRow();
            rowMainHeader.Foreground = myBrush.sB.mainHeader_Foreground;
            rowMainHeader.Background = myBrush.sB.mainHeader_Background;
            rowMainHeader.FontSize = myBrush.sB.dFontSizeMainHdr;
            rowMainHeader.FontWeight = FontWeights.Bold;

            cellMainHeader = new TableCell();
            cellMainHeader.ColumnSpan = Convert.ToInt32(MntHdr + 0);
            cellMainHeader.Blocks.Add(new Paragraph(new Run("Monatsbericht " + strMonatName + " " + sParam.DtDatumVon.Year.ToString())));
            cellMainHeader.TextAlignment = TextAlignment.Right;
            rowMainHeader.Cells.Add(cellMainHeader);

            cellMainHeader = new TableCell();
            cellMainHeader.ColumnSpan = Convert.ToInt32(Vbstrch + 0);
            cellMainHeader.Blocks.Add(new Paragraph(new Run("-")));
            cellMainHeader.TextAlignment = TextAlignment.Center;
            rowMainHeader.Cells.Add(cellMainHeader);

            cellMainHeader = new TableCell();
            cellMainHeader.ColumnSpan = Convert.ToInt32(MaName + 0);
            cellMainHeader.Blocks.Add(new Paragraph(new Run(sParam.LMaName)));
            cellMainHeader.TextAlignment = TextAlignment.Left;
            rowMainHeader.Cells.Add(cellMainHeader);

            return rowMainHeader;
        }

        /// <summary>
        /// Produces one label cell plus one cell per array entry. With strDayOfMonth the last cell
        /// is the total caption.
        /// </summary>
        private TableRow myGetRow_Header(ref string[] strWochentag)
        {
            int nrColumns = strWochentag.Length + 1;

            TableRow rowHeader;
            TableCell cellHeader;

            rowHeader = new TableRow();
            rowHeader.Background = myBrush.sB.main_Background;
            rowHeader.Foreground = myBrush.sB.main_Foreground;
            rowHeader.FontSize = myBrush.sB.dFontSizeHdr;
            rowHeader.FontWeight = FontWeights.Bold;

            cellHeader = new TableCell(new Paragraph(new Run(string.Empty)));
            rowHeader.Cells.Add(cellHeader);

            for (short idx = 1; idx < nrColumns; idx++)
            {
                cellHeader = new TableCell(new Paragraph(new Run(strWochentag[idx - 1])));

                cellHeader.BorderBrush = myBrush.sB.cell_Border;
                cellHeader.BorderThickness = thicknessRahmen;

                rowHeader.Cells.Add(cellHeader);
            }

            return rowHeader;
        }

        private TableRowGroup myCopyStundenToRow(ref ClassArray_InZeile zeile, string strGrpBez_fuerBericht, int nrColumns, Thickness tThickness)
        {
            TableRowGroup grp_temp = new TableRowGroup();
            grp_temp.Background = myBrush.sB.main_Background;
            grp_temp.Foreground = myBrush.sB.main_Foreground;
            grp_temp.FontWeight = myBrush.sB.fontWeight;


            // The caption row is added only when the caller passes a caption and the line has a
            // non-blank group name. Sum rows are built from arrays whose group name is empty, so
            // they never get this row.
            if (!string.IsNullOrEmpty(strGrpBez_fuerBericht) && !string.IsNullOrWhiteSpace(zeile.StrGrpBez))
            {
                TableRow rowGrp;

                rowGrp = new TableRow();
                rowGrp.Foreground = myBrush.sB.grp_Foreground;
                rowGrp.Background = myBrush.sB.grp_Background;

                TableCell cellGrp;

                cellGrp = new TableCell();
                cellGrp.ColumnSpan = Convert.ToInt32(nrColumns - 0);
                cellGrp.Blocks.Add(new Paragraph(new Run(zeile.StrGrpBez)));

                rowGrp.Cells.Add(cellGrp);

                grp_temp.Rows.Add(rowGrp);
            }

            TableRow row_temp = new TableRow();

            TableCell cell_leer = new TableCell(new Paragraph(new Run(zeile.StrKstBez)));

            cell_leer.BorderBrush = myBrush.sB.cell_Border;
            cell_leer.BorderThickness = tThickness;
            row_temp.Cells.Add(cell_leer);

            // Cells 1..nrColumns carry day hours and the total. Zero values print blank rather
            // than 0.00.
            for (short idx = 0; idx < nrColumns; idx++)
            {
                string str;

                if (zeile.MStunden[idx] == 0)
                {
                    str = string.Empty;
                }
                else
                {
                    str = zeile.MStunden[idx].ToString("N2");
                }

                TableCell cell_stunden = new TableCell(new Paragraph(new Run(str)));

                cell_stunden.BorderBrush = myBrush.sB.cell_Border;
                cell_stunden.BorderThickness = tThickness;

                row_temp.Cells.Add(cell_stunden);
            }

            // Runs on the finished row, because idxWochenende holds cell indexes that count the
            // label cell.
            mySetCell_Weekend_red(ref row_temp);

            grp_temp.Rows.Add(row_temp);

            return grp_temp;
        }

        /// <summary>
        /// Wochenendtage red anfärben
        /// </summary>
        /// <param name="rowHeader"></param>
        private void mySetCell_Weekend_red(ref TableRow rowHeader)
        {
            for (short idx = 0; idx < idxWochenende.Length; idx++)
            {
                // Skips iDummy slots. Entries persist on the instance, so a reused instance keeps
                // weekend indexes from earlier calls.
                if (idxWochenende[idx] != iDummy)
                {
                    rowHeader.Cells[idxWochenende[idx]].Foreground = myBrush.sB.cell_Foreground_Weekend;
                }
            }
        }


        /// <summary>
        /// Ermittelt alle Tage eines Monats und gibt diese als zweistellige Abkürzung aus, z. Bsp "Di"
        /// </summary>
        /// <param name="paramDatum">Datum im gewünschten Monat</param>
        /// <returns>Array</returns>
        private string[] myGetDayOfMonth(DateTime paramDatum)
        {
            DateTime firstDay = new DateTime(paramDatum.Year, paramDatum.Month, 1);

            string[] itemOK = new string[DateTime.DaysInMonth(paramDatum.Year, paramDatum.Month)];

            for (int idx = 0; idx < itemOK.Length; idx++)
            {
                DateTime tempDatum = firstDay.AddDays(idx);
                string strDayName = ClassDateUtil.GetDayName(tempDatum.DayOfWeek);

                // Takes the first two characters, so GetDayName must return names at least two
                // characters long.
                itemOK[idx] = strDayName.Substring(0, 2);
            }

            return itemOK;
        }

        // Sonstiges

        private struct s_Bericht_GruppenWechsel
        {
            public long lGrpNr;
            public long lKstNr;
            public byte btKstEinzeln;
        }
    }
}
