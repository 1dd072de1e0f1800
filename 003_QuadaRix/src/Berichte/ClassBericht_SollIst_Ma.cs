/*
 * Builds a WPF flow-document table of hours per order and per employee for the report period. The
 * columns are the order number, the description, the row total, and then one column per employee.
 * myFillTable sets up the columns and adds row groups in this order: title, column headers,
 * details, parameter lines and footer. myGetRowDetails loads the records and merges runs of
 * consecutive records that share an order (and cost center) into one table row through
 * myFillTableCells. It then adds a totals row built from the sums it accumulated. The report
 * parameters sit in a static field that the constructor sets, so every instance shares them.
 */
using gh_lib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;

namespace QuadaRix.Berichte
{
    class ClassBericht_SollIst_Ma
    {
        /// <summary>
        /// Static, so constructing another instance replaces the parameters that every existing
        /// instance reads.
        /// </summary>
        private static ClassBericht_Parameter.s_paramBericht sParam;
        # region Konstanten

        /// <summary>
        /// Offset of the first employee column: employee index 0 goes to column 3, index 1 to
        /// column 4, and so on.
        /// </summary>
        public const short c_iAnzTxtSpalten = 3;
        /// <summary>
        /// Index of the row-total column; the same slot in mSummeStdB holds the running total of
        /// the current table row and, after the last group, the grand total.
        /// </summary>
        public const short c_iSpaltenNr_ZeilenSumme = 2;
		/// <summary>
		/// Maximum characters kept from both the order description and the cost-center text when
		/// both are shown together.
		/// </summary>
		private const Int32 iMaxLngBez = 20;
		private const String c_strSumme = "Summe";
		private const String c_strStunden = "Stunden";

        #endregion Konstanten

        #region Members

        private ClassBrushes myBrush;
        /// <summary>
        /// Counts every detail row this instance has produced and is never reset; it drives the
        /// alternating background.
        /// </summary>
        private Int16 row_idx;
        #endregion Members

        public ClassBericht_SollIst_Ma(ClassBericht_Parameter.s_paramBericht sParameter)
        {
            sParam = sParameter;
            myBrush = new ClassBrushes();
        }
        public System.Windows.Documents.Table myFillTable()
        {
            System.Windows.Documents.Table tableNew = new System.Windows.Documents.Table();

			// The length of this array sets the column count for the whole report, so it must be
			// at least 3 plus the number of employees, or myFillTableCells indexes past the cell
			// array.
			String[] strColumnNames = ClassTexte.getHdrNamen_MaStunden(ref sParam);

			int iMaxColsBericht = strColumnNames.Length;

			Dictionary<String, Int16> htCelle = new Dictionary<String, Int16>();
			// Maps the employee number as text to its position; a duplicate number makes Add
			// throw.
			for (Int16 i = 0; i < sParam.lstMitarbeiterListe.Count; i++)
			{
				// als Key die Mitarbeiter Nr 
				htCelle.Add(sParam.lstMitarbeiterListe[i].lMaNr.ToString(), i);
			}

			// Erstellen der Spalten im Table
			int j = iMaxColsBericht;
			for (int i = 0; i < j; i++)
			{
				TableColumn tableColumn = new TableColumn();

				long lTableColumnWidth;
				// Fixed pixel widths: order number 80, description 130, row total 95, each
				// employee column 70.
				switch (i)
				{
					case 0:
						lTableColumnWidth = 80;
						break;
					case 1:
						lTableColumnWidth = 130;
						break;
					case 2:
						lTableColumnWidth = 95;
						break;
					default:
						lTableColumnWidth = 70;
						break;
				}
				tableColumn.Width = new GridLength(lTableColumnWidth, GridUnitType.Pixel);

				tableNew.Columns.Add(tableColumn);
			}

			TableRowGroup myTableRowGroup = new TableRowGroup();
			tableNew.RowGroups.Add(myTableRowGroup);
			myTableRowGroup.Rows.Add(myGetRow_BerichtHeader(iMaxColsBericht));
			myTableRowGroup.Rows.Add(myGetRow_Empty(j));

			TableRowGroup myTableRowGroupHdr = myGetRow_Header(ref strColumnNames, iMaxColsBericht);
			myTableRowGroupHdr.Rows.Add(myGetRow_Empty(j));
			tableNew.RowGroups.Add(myTableRowGroupHdr);

			TableRowGroup myTableRowGroupDet = myGetRowDetails(j, ref htCelle, iMaxColsBericht);
			myTableRowGroupDet.Rows.Add(myGetRow_Empty(iMaxColsBericht));
			tableNew.RowGroups.Add(myTableRowGroupDet);

			TableRowGroup myTableRowGroupParam = getRowWithParameters(iMaxColsBericht);
			myTableRowGroupParam.Rows.Add(myGetRow_Empty(iMaxColsBericht));
			myTableRowGroupParam.Rows.Add(getRowFooter(iMaxColsBericht));
			tableNew.RowGroups.Add(myTableRowGroupParam);

            return tableNew;
        }
        #region Detail
        /// <summary>
        /// Returns the detail rows plus a totals row. For example, with employees 7→0 and 9→1 and
        /// records (7, A1, 2.5), (9, A1, 1.0), (7, A2, 3.0), row A1 shows 2.50 in column 3, 1.00 in
        /// column 4 and 3.50 as its total. Row A2 shows 3.00 and 3.00. The totals row shows 5.50,
        /// 1.00 and 6.50.
        /// </summary>
        private TableRowGroup myGetRowDetails(Int32 nrColsBericht, ref Dictionary<String, Int16> htCelle, Int32 iMaxColsAnzeigen)
        {
            DataTable dt = null;
            TableRowGroup myTableRowGroupDet = new TableRowGroup();

			Decimal[] mSummeStdB = new Decimal[nrColsBericht];
			Decimal mSummeStdB_Gesamt = 0.00M;

            try
            {
                ClassMyLib myLib = new ClassMyLib();
                System.Data.OleDb.OleDbConnection myConnection = QuadaRix.db.ClassStaticDB.getConnection();
                // The second query's rows are merged into the first table; grouping later compares
                // only adjacent rows, so the row order decides which records share a table row.
                dt = myLib.doFillDataTable(myConnection, sParam.StrQryBericht_TAft);
                dt.Merge(myLib.doFillDataTable(myConnection, sParam.StrQryBericht_TUnterAft));
                // The connection is closed as soon as both queries are loaded; the rest works only
                // on the DataTable.
                QuadaRix.db.ClassStaticDB.closeConnection();

                myTableRowGroupDet.Background = myBrush.sB.main_Background;
                myTableRowGroupDet.Foreground = myBrush.sB.main_Foreground;
				myTableRowGroupDet.FontWeight = myBrush.sB.fontWeight;
                
				satz_bericht satz = new satz_bericht();
				TableCell[] tTableCellen = myGetNewFormatedTableCells(iMaxColsAnzeigen);
				
				long lMax = dt.Rows.Count;
				// With no records the group is returned without rows and without a totals row.
				if (lMax > 0)
				{
					DataRow row = dt.Rows[0];
					satz = myGetSatzBericht(ref row);
                    for (Int32 i = 1; i < lMax; i++)
                    {
                        // Cells are filled one step behind the read, so the previous record is
                        // already written into the current cells when a change of order or cost
                        // center is detected.
                        myFillTableCells(ref tTableCellen, ref satz, ref htCelle, ref mSummeStdB);
						row = dt.Rows[i];
						satz_bericht satzNew = myGetSatzBericht(ref row);
						// nächster Auftrag, nächste Kostenstelle --> neue Tabellenzeile
						if (!satzNew.strAuftNr.Equals(satz.strAuftNr) ||
							!satzNew.strKstBez.Equals(satz.strKstBez))
						{
							myTableRowGroupDet.Rows.Add(myGetEmptyFormatedTableRow(ref tTableCellen));
							// Moves the finished row total into the grand total and resets it so
							// the next row starts at zero; the per-employee column sums keep
							// accumulating.
							mSummeStdB_Gesamt += mSummeStdB[c_iSpaltenNr_ZeilenSumme];
							mSummeStdB[c_iSpaltenNr_ZeilenSumme] = 0.00M;

							tTableCellen = myGetNewFormatedTableCells(iMaxColsAnzeigen);
						}
						satz = satzNew;
					}
					myFillTableCells(ref tTableCellen, ref satz, ref htCelle, ref mSummeStdB);
					mSummeStdB_Gesamt += mSummeStdB[c_iSpaltenNr_ZeilenSumme];
					myTableRowGroupDet.Rows.Add(myGetEmptyFormatedTableRow(ref tTableCellen));

					// der letzte Auftrag
					mSummeStdB[c_iSpaltenNr_ZeilenSumme] = mSummeStdB_Gesamt;
					myTableRowGroupDet.Rows.Add(this.myGetRow_Empty(iMaxColsAnzeigen));
					myTableRowGroupDet.Rows.Add(this.myGetSummenRow(ref mSummeStdB));
                }
                return myTableRowGroupDet;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                throw;
            }
            finally
            {
                if (dt != null)
                {
                    dt.Dispose();
                }
            }
        }
        #region Tableeinträge
        /// <summary>
        /// Expected column layout: 0 employee number, 1 order number, 2 order description, 3 hours,
        /// 4 cost center.
        /// </summary>
        private satz_bericht myGetSatzBericht(ref DataRow row)
        {
            satz_bericht satz = new satz_bericht();

            satz.strMaNr = row[0].ToString();
            satz.strAuftNr = row[1].ToString().Trim();
			satz.strAuftBez = row[2].ToString().Trim();
			// With per-order totals the cost center is blanked, so only the order number separates
			// groups and the description is shown alone.
			if (sParam.BSummePerAuftrag)
			{
				satz.strKstBez = String.Empty;
			}
			else
			{
				satz.strKstBez = row[4].ToString().Trim();	
			}

			// Missing hours count as 0 and still produce a "0.00" entry for that employee.
			if (row[3] == System.DBNull.Value)
			{
				satz.mSollStdB = 0.00M;
			}
			else
			{
				satz.mSollStdB = Convert.ToDecimal(row[3]);
			}

			return satz;
        }
		/// <summary>
		/// Every cell gets a border but no content, so employee columns without an entry in the row
		/// stay blank but framed.
		/// </summary>
		private TableCell[] myGetNewFormatedTableCells(Int32 nrColsBericht)
		{
			// leere Tabellenzeile bis Soll-Stunden
			var tataleCells = new TableCell[nrColsBericht];
			for (int i = 0; i < tataleCells.Length; i++)
			{
				tataleCells[i] = new TableCell();
				tataleCells[i].BorderBrush = myBrush.sB.cell_Border;
				tataleCells[i].BorderThickness = myBrush.sB.tMainThickness;
			}
			return tataleCells;			
		}
		/// <summary>
		/// Writes one record into the cells of the current row and adds its hours to both the
		/// employee's column sum and the running row total.
		/// </summary>
		private void myFillTableCells(ref TableCell[] tTableCellen, ref satz_bericht satz, ref Dictionary<String, Int16> htCelle, ref Decimal[] mSummeStdB)
        {
            try
            {       // Auftragsnummer und Auftragsbezeichnung und Kostenstelle

                // Auftragsnummer     
                tTableCellen[0] = new TableCell(new Paragraph(new Run(satz.strAuftNr)));
                tTableCellen[0].BorderBrush = myBrush.sB.cell_Border;
                tTableCellen[0].BorderThickness = myBrush.sB.tMainThickness;

                // Auftragsbezeichnung, und ggf Kostenstelle
                if (String.IsNullOrEmpty(satz.strKstBez))
				{
					tTableCellen[1] = new TableCell(new Paragraph(new Run(satz.strAuftBez)));
				}
				else
				{
					// Each text is cut to at most 20 characters; for example, "Montage Halle Nord
					// West" becomes "Montage Halle Nord W", and the two parts are joined with a
					// comma and a line break.
					Int32 iMaxLngBez_Auftrag = iMaxLngBez;
					if (satz.strAuftBez.Length < iMaxLngBez)
					{
						iMaxLngBez_Auftrag = satz.strAuftBez.Length;
					}
					Int32 iMaxLngBez_Kostenstelle = iMaxLngBez;
					if (satz.strKstBez.Length < iMaxLngBez)
					{
						iMaxLngBez_Kostenstelle = satz.strKstBez.Length;
					}

					string strColumnContent = string.Format("{0},{1}"
								, satz.strAuftBez.Substring(0, iMaxLngBez_Auftrag)
								, "\r\n" + satz.strKstBez.Substring(0, iMaxLngBez_Kostenstelle));

					tTableCellen[1] = new TableCell(new Paragraph(new Run(strColumnContent)));
				}
				
				tTableCellen[1].BorderBrush = myBrush.sB.cell_Border;
				tTableCellen[1].BorderThickness = myBrush.sB.tMainThickness;

				// Eintragung in der Spalte des Mitarbeiters
				Int16 iColNrInTableCellen = htCelle[satz.strMaNr];
				iColNrInTableCellen = (Int16)(iColNrInTableCellen + c_iAnzTxtSpalten);

				// If one group holds two records for the same employee, the cell shows the later
				// value while both values go into the sums.
				tTableCellen[iColNrInTableCellen] = new TableCell(new Paragraph(new Run(satz.mSollStdB.ToString("N2"))));
				tTableCellen[iColNrInTableCellen].BorderBrush = myBrush.sB.cell_Border;
				tTableCellen[iColNrInTableCellen].BorderThickness = myBrush.sB.tMainThickness;
				// Summe Stunden per Spalte
				mSummeStdB[iColNrInTableCellen] += satz.mSollStdB;

				// in der Zeilensumme in iSpaltenNr_ZeilenSumme
				mSummeStdB[c_iSpaltenNr_ZeilenSumme] += satz.mSollStdB;
				// Rewritten for every record, so after the group's last record this cell shows the
				// full row total.
				tTableCellen[c_iSpaltenNr_ZeilenSumme] = new TableCell(new Paragraph(new Run(mSummeStdB[c_iSpaltenNr_ZeilenSumme].ToString("N2"))));
				tTableCellen[c_iSpaltenNr_ZeilenSumme].BorderBrush = myBrush.sB.cell_Border;
				tTableCellen[c_iSpaltenNr_ZeilenSumme].BorderThickness = myBrush.sB.tMainThickness;
			}
			catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }
		private TableRow myGetEmptyFormatedTableRow(ref TableCell[] tTableCellen)
		{
			TableRow row = new TableRow();
			// The cells are added as they are; myGetRowDetails takes a fresh array for each
			// following row.
			foreach (TableCell cell in tTableCellen)
			{
				row.Cells.Add(cell);
			}
			row_idx++;
			// The first row (counter 1) keeps the group background and the second gets the
			// alternate one, continuing in turn.
			if ((row_idx % 2) == 0)
			{
				row.Background = myBrush.sB.row_Alternate;
			}
			return row;
		}
		/// <summary>
		/// One blank row, then each parameter text as its own row spanning all columns in the small
		/// print size.
		/// </summary>
		private TableRowGroup getRowWithParameters(Int32 iMaxColsAnzeigen)
        {
            TableRowGroup myTableRowGroupParam = new TableRowGroup();
            
			// eine leere Zeile
			myTableRowGroupParam.Rows.Add(myGetRow_Empty(iMaxColsAnzeigen));

            foreach (string strParameter in sParam.listStrParamListe)
            {
                TableRow tableRowParameter = new TableRow();
                TableCell tableCellParam = new TableCell();
                tableCellParam.ColumnSpan = iMaxColsAnzeigen;
                Paragraph p = new Paragraph(new Run(strParameter));
                tableCellParam.Blocks.Add(p);
                tableRowParameter.Cells.Add(tableCellParam);

				tableRowParameter.Foreground = myBrush.sB.main_Foreground;
				tableRowParameter.Background = myBrush.sB.main_Background;
				tableRowParameter.FontWeight = FontWeights.Normal;
				tableRowParameter.FontSize = myBrush.sB.dFontSizeGedrucktAm;
				myTableRowGroupParam.Rows.Add(tableRowParameter);
            }
            return myTableRowGroupParam;
        }
        private TableRow getRowFooter(Int32 iColumns)
        {
            TableRow tableRow = new TableRow();
            TableCell tableCell = new TableCell();
            tableCell.ColumnSpan = iColumns;
            // Fixed prefix text followed by the current local date and time in the current
            // culture's short formats.
            Paragraph p = new Paragraph(new Run("V60-08 150922 - Gedruckt am " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()));
            tableCell.Blocks.Add(p);
            tableRow.Cells.Add(tableCell);

			tableRow.Foreground = myBrush.sB.main_Foreground;
			tableRow.Background = myBrush.sB.main_Background;
			tableRow.FontWeight = FontWeights.Light;
			tableRow.FontSize = myBrush.sB.dFontSizeGedrucktAm;
			return tableRow;
        }
        #endregion Tableeinträge
        #endregion Detail
        #region Header
        /// <summary>
        /// Title row spanning all columns with the period from DtDatumVon to DtDatumBis.
        /// </summary>
        private TableRow myGetRow_BerichtHeader(Int32 nrColumns)
		{
			TableRow row = new TableRow();
			row.Foreground = myBrush.sB.mainHeader_Foreground;
			row.Background = myBrush.sB.mainHeader_Background;
			row.FontSize = myBrush.sB.dFontSizeMainHdr;
			row.FontWeight = FontWeights.Bold;
			TableCell cell = new TableCell();
			cell.ColumnSpan = Convert.ToInt32(nrColumns);
			cell.BorderBrush = myBrush.sB.cell_Border;
			cell.BorderThickness = myBrush.sB.tMainThickness;

			cell.Blocks.Add(new Paragraph(new Run("Mitarbeiter-Stunden von " + sParam.DtDatumVon.ToShortDateString() + " bis "
				+ sParam.DtDatumBis.ToShortDateString())));
			cell.TextAlignment = TextAlignment.Center;
			row.Cells.Add(cell);
			return row;
		}
		/// <summary>
		/// Spacer row made of a single empty cell spanning the given number of columns.
		/// </summary>
		private TableRow myGetRow_Empty(Int32 nrColumns)
		{
			TableRow row = new TableRow();
			TableCell cell = new TableCell();
			cell.ColumnSpan = Convert.ToInt32(nrColumns);
			row.Cells.Add(cell);
			return row;
		}
		private TableRowGroup myGetRow_Header(ref String[] strColumnNames, Int32 iMaxColsAnzeigen)
        {
            TableRowGroup myTableRowGroup = new TableRowGroup();

            TableRow rowHdr = new TableRow();
            rowHdr.Background = myBrush.sB.main_Background;
            rowHdr.Foreground = myBrush.sB.main_Foreground;
			rowHdr.FontSize = myBrush.sB.dFontSizeHdr;
            rowHdr.FontWeight = FontWeights.Bold;

            for (Int16 i = 0; i < iMaxColsAnzeigen; i++)
            {
                String strHeader;
                // Columns beyond the supplied names get a blank header; in the call from
                // myFillTable both counts are equal.
                if (i < strColumnNames.Length)
                {
                    strHeader = strColumnNames[i];
                }
                else
                {
                    strHeader = " ";
                }

                // Breaks the header into lines at spaces, commas and parentheses; for example,
                // "Soll (Std)" becomes "Soll" and "Std" on two lines, and empty fragments are
                // dropped.
                string[] split = strHeader.Split(new char[] { ' ', ',', '(', ')' });
                string strHeader_2br = split[0];
                for (int j = 1; j < split.Length; j++)
                {
                    if (!String.IsNullOrWhiteSpace(split[j]))
					{
						strHeader_2br +="\r\n";
						strHeader_2br +=split[j];
					}
                }
                TableCell cell = new TableCell(new Paragraph(new Run(strHeader_2br)));
                cell.BorderBrush = myBrush.sB.cell_Border;
                cell.BorderThickness = myBrush.sB.tMainThickness;

                rowHdr.Cells.Add(cell);
            }
            myTableRowGroup.Rows.Add(rowHdr);
            return myTableRowGroup;
        }
		/// <summary>
		/// Builds the totals row from the sums array, one cell per column except where the label
		/// spans several.
		/// </summary>
		private TableRow myGetSummenRow(ref Decimal[] mSummeStdB)
        {
            TableRow tRow = new TableRow();

			tRow.Background = myBrush.sB.main_Background;
			tRow.Foreground = myBrush.sB.main_Foreground;
			tRow.FontWeight = FontWeights.Bold;

            for (short i = 0; i < mSummeStdB.Length; i++)
            {
                switch (i)
                {
                    case 0:
						// Bezeichnung 'Summe Stunden'
						TableCell cellSummeBez = new TableCell(new Paragraph(new Run(c_strSumme + " " + c_strStunden ))); 
                        // The label spans 2 columns, so index 1 adds no cell; slots 0 and 1 of the
                        // sums array are never shown.
                        cellSummeBez.ColumnSpan = c_iAnzTxtSpalten - 1;
						tRow.Cells.Add(cellSummeBez);
                        break;

                    case 1:
                        break;

                    // Slot 2 holds the grand total at this point, not a row total.
                    case c_iSpaltenNr_ZeilenSumme:
                        // Summe im Gesamten
                        TableCell tableCell = new TableCell(new Paragraph(new Run(mSummeStdB[c_iSpaltenNr_ZeilenSumme].ToString("N2"))));
                        tableCell.BorderBrush = myBrush.sB.cell_Border;
                        tableCell.BorderThickness = myBrush.sB.tMainThickness;
						tRow.Cells.Add(tableCell);
                        break;
                    default:
                        TableCell tableCellSpalte = new TableCell(new Paragraph(new Run(mSummeStdB[i].ToString("N2"))));
                        tableCellSpalte.BorderBrush = myBrush.sB.cell_Border;
                        tableCellSpalte.BorderThickness = myBrush.sB.tMainThickness;
						tRow.Cells.Add(tableCellSpalte);
						break;
                }
            }
            return tRow;
        }
        #endregion Header

        /// <summary>
        /// One record read from the query result: employee number, order number and description,
        /// cost center and hours.
        /// </summary>
        private struct satz_bericht
        {
            public string strMaNr;
            public string strAuftNr;
            public string strAuftBez;
            public string strKstBez;
            public decimal mSollStdB;
        }
    }
}
