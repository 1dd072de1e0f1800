/*
 * Builds a flowing-document table comparing productive, unproductive and presence hours with
 * target ("Soll") hours, per day for the report month and per month for the months before it.
 * myFillTable sets up the columns and header rows, then myGetRowDetails queries TAft and TUnterAft
 * over the whole window, merges and sorts the rows, and walks them with a cursor (myReadDataTable)
 * in nested loops that sum by order number, day and month. Per-day totals go to myMonatAusgeben,
 * which spreads earlier days into per-month slots, prints those months, then the report month's
 * days, the month total and a grand total. The constructor must run first, because it builds the
 * month slots and their index map that later lookups rely on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using gh_lib;
using QuadaRix.SQL;
using QuadaRix.db;

namespace QuadaRix.Berichte
{
  class ClassBericht_Leistung
  {
    /// <summary>
    /// Report window settings; DtDatumVon gives the report month, IPeriodenVorher how many earlier
    /// months are included, DtDatumBis the query end.
    /// </summary>
    ClassBericht_Parameter.s_paramBericht sParam;
    ClassMyLib myLib = new ClassMyLib();
    ClassBrushes myBrush;

    /// <summary>
    /// Maps a year+month key, built as Year.ToString() + Month.ToString() without padding, to its
    /// slot index in listStdSummeMonat; a month missing from this map makes every lookup for it
    /// throw KeyNotFoundException.
    /// </summary>
    Dictionary<string, UInt16> htMonatIdx;
    /// <summary>
    /// Last productive hours seen per order number within the current month; cleared at each month
    /// start in myGetRowDetails.
    /// </summary>
    Dictionary<string, decimal> htAuftStd;
    /// <summary>
    /// Display target hours per short date + order number for the month being read; cleared after
    /// each month is summed into htSollStdSumMonat.
    /// </summary>
    Dictionary<string, decimal> htSollStd;
    /// <summary>
    /// Summed display target hours per year+month key. It is never cleared, so a second myFillTable
    /// on the same instance would Add existing month keys again, which Dictionary.Add rejects with
    /// an exception.
    /// </summary>
    Dictionary<string, decimal> htSollStdSumMonat = new Dictionary<string, decimal>();
    /// <summary>
    /// Slot index of the grand-total entry, the last one in listStdSummeMonat.
    /// </summary>
    UInt16 idxEndSumme;
    /// <summary>
    /// Slot index of the report month (DtDatumVon); that slot is skipped when earlier months are
    /// printed because its days are shown individually.
    /// </summary>
    UInt16 idxSummeAktuellerMonat;
    /// <summary>
    /// Read cursor into the sorted DataTable; reset to 0 in myGetRowDetails and advanced only by
    /// myReadDataTable.
    /// </summary>
    int iRowDataTable;
    DateTime dtDatumBis;

    /// <summary>
    /// One accumulator per earlier month plus the report month, followed by the grand-total entry;
    /// order matches htMonatIdx.
    /// </summary>
    List<s_StundenPeriode> listStdSummeMonat;

    /// <summary>
    /// Column positions in the DataTable from myCreateDataTable; positions 0 to 7 come from the
    /// query and 8 to 11 are added afterwards.
    /// </summary>
    public const short K_TAG = 0;
    public const short K_ANWESENHEIT = 1;
    public const short K_KST_NR = 2;
    public const short K_AFT_NR = 3;
    public const short K_SOLL_STD = 4;
    public const short K_STD_LOHN = 5;
    private const short K_DATUM_AUFT = 6;
    private const short K_DATUM_ABGERECHNET = 7;
    public const short K_PROD_STD = 8;
    public const short K_PROD_AW_MINUTEN = 9;
    public const short K_UNPROD_STD = 10;
    public const short K_UNPROD_AW_MINUTEN = 11;

    /// <summary>
    /// kBER_DATATABLE_COLS bounds the column loop in myFillTable; the other kBER values carry the
    /// same positions as the K_ constants.
    /// </summary>
    public const short kBER_TAG = 0;
    public const short kBER_ANWESENHEIT = 1;
    public const short kBER_KST = 2;
    public const short kBER_AFT = 3;
    public const short kBER_SOLL_STD = 4;
    private const short kBER_DATUM_AUFT = 6;
    private const short kBER_DATUM_ABG_FUER_BERICHT = 7;
    public const short kBER_PROD_STD = 8;
    public const short kBER_PROD_AW_MINUTEN = 9;
    public const short kBER_UNPROD_STD = 10;
    public const short kBER_UNPROD_AW_MINUTEN = 11;
    public const short kBER_DATATABLE_COLS = 12;

    /// <summary>
    /// Hour totals used at three levels: one order on one day, one whole day, and one month slot.
    /// myAddSummierenStd adds the hour fields and copies the remaining fields from the added value.
    /// </summary>
    struct s_StundenPeriode
    {
      public DateTime dtDatumVon;
      public DateTime dtDatumDatensatz;
      public decimal mProdIstStd;
      public decimal mUnprodIstStd;
      public decimal mAnwesenheitStd;
      public string strStundenLohn;
      public decimal mSollStdAnzeige;
      public decimal mSollStd_ImAuft;
      public decimal mProdAWMinuten;
      public decimal mAWMinuten;
      public DateTime dtDatumAbgBericht;
    }

    /// <summary>
    /// One row read by myReadDataTable; bEofData is true once the cursor is past the last row and
    /// the other fields are then defaults.
    /// </summary>
    struct s_rowData
    {
      public DateTime dtDatumAuftAuktuell;
      public string strAuftNrAktuell;
      public s_StundenPeriode sStdAktuell;
      public bool bEofData;
    }

    /// <summary>
    /// Builds the month slots and their index map, and stores the grand-total and report-month
    /// indices used by myMonatAusgeben.
    /// </summary>
    public ClassBericht_Leistung(ClassBericht_Parameter.s_paramBericht sParameter)
    {
      listStdSummeMonat = new List<s_StundenPeriode>();
      try
      {
        sParam = sParameter;
        myBrush = new ClassBrushes();

        // MonatsArray fuer die Summierung setzen
        DateTime dt = sParam.DtDatumVon;
        // Trace with IPeriodenVorher 2 and DtDatumVon on the first of month M: i runs 2, 1, 0,
        // AddMonths gives M-1, M, M+1, one day back gives the last days of M-2, M-1, M, so the
        // slots are M-2, M-1 and M. If DtDatumVon is later than the first, going one day back
        // stays in the same month and the slots shift one month forward.
        int i = sParameter.IPeriodenVorher + 1;

        while (i-- > 0)
        {
          s_StundenPeriode sStundenPeriode = new s_StundenPeriode();
          dt = sParam.DtDatumVon.AddMonths(0 - i + 1);

          dtDatumBis = dt.AddDays(-1);
          sStundenPeriode.dtDatumVon = new DateTime(dtDatumBis.Year, dtDatumBis.Month, 1);
          listStdSummeMonat.Add(sStundenPeriode);
        }

        // Letzten Satz wird die Summierung verwendet
        s_StundenPeriode sStundenPeriodeSumme = new s_StundenPeriode();
        sStundenPeriodeSumme.dtDatumVon = new DateTime(1899, 12, 01);  // Letzter Satz ist die Summation, dieser wird auf den 01.12.1899 gesezt.
        listStdSummeMonat.Add(sStundenPeriodeSumme);

        // The key lookups below need the map to exist, so it is filled only after every slot,
        // including the grand total, has been added.
        htMonatIdx = myFillHashTable_Monate();
        // Index des letzten Elements
        idxEndSumme = htMonatIdx[sStundenPeriodeSumme.dtDatumVon.Year.ToString() + sStundenPeriodeSumme.dtDatumVon.Month.ToString()];
        idxSummeAktuellerMonat = htMonatIdx[sParam.DtDatumVon.Year.ToString() + sParam.DtDatumVon.Month.ToString()];

      }
      catch (Exception e)
      {
        ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
        throw;
      }
    }

    /// <summary>
    /// Assigns consecutive indices starting at 0 in list order; a duplicate month in the list makes
    /// Add throw.
    /// </summary>
    private Dictionary<string, UInt16> myFillHashTable_Monate()
    {
      UInt16 idx = 0;
      Dictionary<string, UInt16> htMonatIdx = new Dictionary<string, UInt16>();

      foreach (s_StundenPeriode a in listStdSummeMonat)
      {
        // Keys are unpadded, for example year 2015 and month 3 give "20153" and month 11 gives
        // "201511"; every other lookup in the class builds keys the same way.
        string key = a.dtDatumVon.Year.ToString() + a.dtDatumVon.Month.ToString();

        htMonatIdx.Add(key, idx);
        idx++;
      }
      return htMonatIdx;
    }
    /// <summary>
    /// Swaps the stored hours of an order for mIstStd and returns the earlier value. When the order
    /// has no entry this month it returns 0 and sets bErsterTagImMonat; order "0" always returns
    /// mIstStd with the flag cleared.
    /// </summary>
    private decimal myGetStdVortagAuftrag(string strAuftNr, decimal mIstStd, out bool bErsterTagImMonat)
    {
      try
      {
        decimal vorTagIstStd = 0.00M; // Die Vortagsstd des Auftrags
        bErsterTagImMonat = false;

        try
        {
          // A missing key throws here, and the catch below treats that as the first day of the
          // order in this month.
          vorTagIstStd = htAuftStd[strAuftNr];
          htAuftStd.Remove(strAuftNr);
        }
        catch (Exception)
        {
          vorTagIstStd = 0.00M;
          bErsterTagImMonat = true;
        }
        htAuftStd.Add(strAuftNr, mIstStd);

        if (strAuftNr.Equals("0"))    // Monatssummierung zeigt immer die Monats Std, keine Vortagsstd von den Monatsauftrags-Nr "0".
        {
          bErsterTagImMonat = false;
          return mIstStd;
        }
        else
          return vorTagIstStd;
      }
      catch (Exception e)
      {
        ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
        throw;
      }
    }

    /// <summary>
    /// Builds the grouped query for one order table (TAft or TUnterAft) from dtDatumVon to
    /// sParam.DtDatumBis, ordered by date and then order number.
    /// </summary>
    private string myGetSql_String(string strAftTabName, DateTime dtDatumVon)
    {
      StringBuilder sDB = new StringBuilder(Class_Sql_Bericht_Leistung.get_Select_Leistungsberechnung(strAftTabName));

      sDB.Append(" WHERE ");
      sDB.Append(Class_Sql_Bericht_Leistung.getSqlWhereVonBisProduktiv(dtDatumVon, sParam.DtDatumBis));
      sDB.Append(Class_Sql_common.get_group_by("StdZtl.HZtDt", "TKst.KstNr", strAftTabName + ".AftNr", strAftTabName + ".AftSSt", strAftTabName + ".AftStL", strAftTabName + ".AftDt", strAftTabName + ".AftAbgBericht"));
      sDB.Append(Class_Sql_common.getSqlAscendingOrder("StdZtl.HZtDt", strAftTabName + ".AftNr"));

      return sDB.ToString();
    }

    /// <summary>
    /// Loads the query result and appends four decimal columns. These get positions 8 to 11 only if
    /// the query returns exactly the eight K_ columns 0 to 7 in that order, which myReadDataTable
    /// also relies on.
    /// </summary>
    private DataTable myCreateDataTable(string strQry)
    {
      DataTable dt;

      dt = myLib.doFillDataTable(ClassStaticDB.getConnection(), strQry);
      dt.Columns.Add(new DataColumn("prod_std", typeof(decimal)));
      dt.Columns.Add(new DataColumn("aw_prod_minuten", typeof(decimal)));
      dt.Columns.Add(new DataColumn("unprod_std", typeof(decimal)));
      dt.Columns.Add(new DataColumn("aw_unprod_minuten", typeof(decimal)));

      Class_Sql_Kostenstelle.s_key key = new Class_Sql_Kostenstelle.s_key();
      foreach (DataRow dr in dt.Rows)
      {
        try
        {
          // A missing or non-numeric cost center number becomes 0 and so falls into the
          // unproductive branch below.
          key.lKstNr = Convert.ToInt64(dr[2]);
        }
        catch (Exception)
        {
          key.lKstNr = 0;
        }
        // Cost centers below 100 count all presence hours (column 1) as unproductive; from 100 up
        // they count as productive. For example, 7.5 hours on cost center 50 give prod 0 and
        // unprod 7.5.
        if (key.lKstNr < 100)
        {
          dr[8] = 0;   //Prod
          dr[10] = dr[1];  //Unprod
        }
        else
        {
          dr[8] = dr[1];       //Prod
          dr[10] = 0; //Unprod
        }

        // The minute columns start at zero; the real ratios are computed later by
        // myAWMinutenBerechnen on the summed values.
        dr[9] = 0.00M;  // Arbeitsminuten Prod
        dr[11] = 0.00M;  // Arbeitsminuten Unprod
      }
      return dt;
    }
    /// <summary>
    /// Assembles the report: fixed columns, a title group, a column-header group, and the detail
    /// group that does all the querying and summing.
    /// </summary>
    public Table myFillTable()
    {
      try
      {
        Table tableBericht = new Table();

        /// Gesamtanzahl der Spalten fuer die nachfolgenden Methode.
        string[] strColumns = ClassTexte.getHdrNamen_Leistungskontrolle();
        int nrColumns = strColumns.Length;

        // Only positions 0, 1, 4, 8, 9, 10 and 11 get a column (the default case skips the rest),
        // giving seven star-sized columns with the first at weight 6 and the others at 8, matching
        // the seven cells per row from myPutRowDetail.
        for (short i = 0; i < kBER_DATATABLE_COLS; i++)
        {
          TableColumn tableColumn = new TableColumn();

          switch (i)        // Breite der Spalten
          {
            case 0:
              tableColumn.Width = new GridLength(6, GridUnitType.Star);
              break;
            case 8:
              tableColumn.Width = new GridLength(8, GridUnitType.Star);
              break;
            case 4:
              tableColumn.Width = new GridLength(8, GridUnitType.Star);
              break;
            case 9:
              tableColumn.Width = new GridLength(8, GridUnitType.Star);
              break;
            case 10:
              tableColumn.Width = new GridLength(8, GridUnitType.Star);
              break;
            case 1:
              tableColumn.Width = new GridLength(8, GridUnitType.Star);
              break;
            case 11:
              tableColumn.Width = new GridLength(8, GridUnitType.Star);
              break;

            default:
              continue;
          }

          tableBericht.Columns.Add(tableColumn);
        }

        // Spans use the number of header names, not the seven created columns.
        TableRowGroup tableMonatsBericht = myGetRow_BerichtHeader(nrColumns);
        tableMonatsBericht.Rows.Add(myGetRow_Empty(nrColumns));
        tableBericht.RowGroups.Add(tableMonatsBericht);

        TableRowGroup tableRowGroupColumn = myGetRow_Header(ref strColumns);
        tableRowGroupColumn.Rows.Add(myGetRow_Empty(nrColumns));
        tableBericht.RowGroups.Add(tableRowGroupColumn);

        tableBericht.RowGroups.Add(myGetRowDetails(nrColumns));

        return tableBericht;
      }
      catch (Exception e)
      {
        ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
        throw;
      }
    }
    private TableRowGroup myGetRow_BerichtHeader(int nrColumns)
    {
      TableRowGroup rowGroup = new TableRowGroup();
      TableRow rowOben = new TableRow();

      rowOben.Foreground = myBrush.sB.mainHeader_Foreground;
      rowOben.Background = myBrush.sB.mainHeader_Background;
      rowOben.FontSize = myBrush.sB.dFontSizeMainHdr;
      rowOben.FontWeight = FontWeights.Bold;

      TableCell cellZeile = new TableCell();
      cellZeile.ColumnSpan = Convert.ToInt32(nrColumns);
      cellZeile.BorderBrush = myBrush.sB.cell_Border;
      cellZeile.BorderThickness = myBrush.sB.tMainThickness;
      // The "y" format adds the culture's year-month pattern of the report month to the title.
      cellZeile.Blocks.Add(new Paragraph(new Run("Leistungsberechnung " + $"{sParam.DtDatumVon:y}")));
      cellZeile.TextAlignment = TextAlignment.Center;
      rowOben.Cells.Add(cellZeile);

      rowGroup.Rows.Add(rowOben);

      return rowGroup;
    }
    /// <summary>
    /// One bold bordered cell per header name, all in a single row.
    /// </summary>
    private TableRowGroup myGetRow_Header(ref string[] strColumnNames)
    {
      TableRow rowHeader = new TableRow();
      TableRowGroup rowGrpHeader = new TableRowGroup();

      rowHeader.Background = myBrush.sB.main_Background;
      rowHeader.Foreground = myBrush.sB.main_Foreground;
      rowHeader.FontWeight = FontWeights.Bold;

      for (short i = 0; i < strColumnNames.Length; i++)
      {
        TableCell tableHeaderCell = new TableCell(new Paragraph(new Run(strColumnNames[i])));
        tableHeaderCell.BorderBrush = myBrush.sB.cell_Border;
        tableHeaderCell.BorderThickness = myBrush.sB.tMainThickness;

        rowHeader.Cells.Add(tableHeaderCell);
      }
      rowGrpHeader.Rows.Add(rowHeader);

      return rowGrpHeader;
    }
    private TableRow myGetRow_Empty(int nrColumns)
    {
      TableRow rowEmpty = new TableRow();
      TableCell emptyCell = new TableCell();

      emptyCell.ColumnSpan = Convert.ToInt32(nrColumns);

      rowEmpty.Cells.Add(emptyCell);

      return rowEmpty;
    }
    /// <summary>
    /// Reads the data and runs the sums in four nested loops (month, day, order, rows of one
    /// order). It fills alleMonate with one total per day and htSollStdSumMonat with one target sum
    /// per month, then hands both to myMonatAusgeben for output.
    /// </summary>
    private TableRowGroup myGetRowDetails(int nrColumns)
    {
      bool bErrFlag = false;
      OleDbConnection objConn = ClassStaticDB.getConnection();
      List<s_StundenPeriode> alleMonate = new List<s_StundenPeriode>();

      htAuftStd = new Dictionary<string, decimal>();
      htSollStd = new Dictionary<string, decimal>();

      try
      {
        TableRowGroup tableRowGroup = new TableRowGroup();
        tableRowGroup.Background = myBrush.sB.main_Background;
        tableRowGroup.Foreground = myBrush.sB.main_Foreground;
        tableRowGroup.FontWeight = myBrush.sB.fontWeight;

        /// Sql abfrage und erstes Objekt erstellen
        DateTime dtVon = sParam.DtDatumVon.AddMonths(0 - sParam.IPeriodenVorher);
        dtDatumBis = sParam.DtDatumVon.AddMonths(1);
        dtDatumBis = dtDatumBis.AddDays(-1);

        string strQry = myGetSql_String("TAft", dtVon);

        // Hier wird der DataTable erstellt.
        DataTable dataTable = myCreateDataTable(strQry);
        // Rows from both order tables are merged into one table before sorting, so main orders and
        // sub-orders are summed together.
        strQry = myGetSql_String("TUnterAft", dtVon);
        dataTable.Merge(myCreateDataTable(strQry));

        // With no rows, a single "Keine Daten" row is returned and no sums are built.
        if (dataTable.Rows.Count == 0)
        {
          TableRow tableRowKeineDaten = new TableRow();
          TableCell modelCell = new TableCell(new Paragraph(new Run("Keine Daten")));
          modelCell.RowSpan = 2;
          tableRowKeineDaten.Cells.Add(modelCell);
          tableRowGroup.Rows.Add(tableRowKeineDaten);
          dataTable.Dispose();

          return tableRowGroup;
        }

        // Re-sorts by date and order number because Merge appends the second table's rows after
        // the first, and the loops below detect group changes only between adjacent rows.
        DataView dataView = new DataView(dataTable);
        dataView.Sort = "HZtDt, AftNr";
        DataTable sortedDtData = dataView.ToTable();

        s_StundenPeriode sAddedStdAktuell = new s_StundenPeriode();
        s_StundenPeriode sStdAktuell = new s_StundenPeriode();
        bool bFirstTime = true;
        s_rowData sRowData = new s_rowData();
        iRowDataTable = 0;

        // Primes the loop with the first row; every later read happens at the end of the innermost
        // loop.
        sRowData = myReadDataTable(ref sortedDtData, bFirstTime);
        bFirstTime = false;

        DateTime dtDatumAlt = sRowData.sStdAktuell.dtDatumDatensatz;
        string strAuftNrAlt = sRowData.strAuftNrAktuell;

        // Each pass of this loop handles one calendar month of data.
        while (!sRowData.bEofData)
        {
          bool bNextMonth = false;

          // Clearing at each month start is what makes myGetStdVortagAuftrag report the first day
          // of an order within the month.
          htAuftStd.Clear();

          while (!bNextMonth)    // Monatssummierung
          {
            bool bNextDay = false;

            while (!bNextDay)  // Wieviele Datensaetze gibt es pro Tag und AuftNr
            {
              bool bNextAuftrag = false;
              bool bAuftragGeschlossen;
              string strSqlFctabsolut;
              decimal mIstStdAbsolut;
              decimal mSollStdAbsolut;
              bool bErsterTagImMonat;

              // Adds consecutive rows with the same date and order number into sAddedStdAktuell,
              // then reads ahead to decide which group level has ended.
              while (!bNextAuftrag)    // Zeilen solange summieren bis AuftragsNr wechselt.
              {
                // Warns when the order date lies after the booked hours date. Cancel stops the
                // report with a correction row, while OK sets bErrFlag so no further warnings
                // appear for the rest of this run.
                if (sRowData.dtDatumAuftAuktuell.CompareTo(sRowData.sStdAktuell.dtDatumDatensatz) > 0 && !bErrFlag)
                {
                  ClassFm clFM = new ClassFm();

                  if (MessageBox.Show(clFM.myGetMsg(ClassFm.enumMsg.AuftDatumGroesserStdDatum) + " - Auftrags-Nr. " + sRowData.strAuftNrAktuell, "Frage", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
                  {
                    ClassStaticMsg.doMessage(clFM.myGetMsg(ClassFm.enumMsg.DatumKorrigieren));

                    TableRow rowDatumAuftStdDatum = new TableRow();
                    TableCell cellDatumAuftStdDatum = new TableCell(new Paragraph(new Run(clFM.myGetMsg(ClassFm.enumMsg.DatumKorrigieren) + " - Auftrags-Nr. " + sRowData.strAuftNrAktuell)));
                    cellDatumAuftStdDatum.ColumnSpan = nrColumns;
                    rowDatumAuftStdDatum.Cells.Add(cellDatumAuftStdDatum);
                    tableRowGroup.Rows.Add(rowDatumAuftStdDatum);

                    return tableRowGroup;
                  }
                  else
                  {
                    // Weitermachen
                    bErrFlag = true;
                  }
                }

                // Adds the current row before reading the next one; the group checks below compare
                // the row just added (dtDatumAlt, strAuftNrAlt) with the new row.
                myAddSummierenStd(ref sRowData.sStdAktuell, ref sAddedStdAktuell);

                strAuftNrAlt = sRowData.strAuftNrAktuell;
                dtDatumAlt = sRowData.sStdAktuell.dtDatumDatensatz;
                sRowData = myReadDataTable(ref sortedDtData, bFirstTime);
                bFirstTime = false;

                // A month change or the end of data closes all three inner loops at once. At the
                // end, the new row's date is a default value, so the bEofData check is needed as
                // well as the month comparison.
                if ((dtDatumAlt.Month != sRowData.sStdAktuell.dtDatumDatensatz.Month) || sRowData.bEofData)
                {
                  // Abschluss oder Monat gewechselt.
                  bNextMonth = true;
                  bNextDay = true;
                  bNextAuftrag = true;
                  bFirstTime = true;
                }
                else if (!dtDatumAlt.Equals(sRowData.sStdAktuell.dtDatumDatensatz))
                {
                  // Datum wechselte
                  bNextDay = true;
                  bNextAuftrag = true;
                }
                else if (!sRowData.strAuftNrAktuell.Equals(strAuftNrAlt))
                {
                  // AuftragsNr wechselt
                  bNextAuftrag = true;
                }
              }

              /// Sollsunden (Verkaufsstunden) berechnen
              /// Pruefeung ob Auftrag geschlossen:
              /// -- Wenn, wird Datum des Abchluss mit dem aktuellen Datensatz Datum verglichen
              /// -- Wen, wird Flag "bAuftragGeschlossen" gesetzt.

              bAuftragGeschlossen = ClassAuftrag.istAuftragGeschlossen_vorDatum(sAddedStdAktuell.dtDatumAbgBericht, sAddedStdAktuell.dtDatumDatensatz);
              // Fetches the scalar total for this order up to the group's date; it is subtracted
              // from the order's target hours below.
              strSqlFctabsolut = Class_Sql_Bericht_StdNachweis.get_Select_SummeBruttoStd(strAuftNrAlt, myLib.doGetDbDate(sAddedStdAktuell.dtDatumDatensatz));
              mIstStdAbsolut = myLib.doGetScalarDecimal(objConn, null, strSqlFctabsolut);


              mSollStdAbsolut = 0;  // Nur, damit die Warninfg verschwindet
              // Only the table update inside matters here; the returned value and
              // bErsterTagImMonat do not feed into the calculation that follows.
              myGetStdVortagAuftrag(strAuftNrAlt, sAddedStdAktuell.mProdIstStd, out bErsterTagImMonat);

              // Pruefung ob Auftrag nach Stunden im Bericht berrechnet wird
              if (sAddedStdAktuell.strStundenLohn.Equals("1"))
              {
                // When strStundenLohn is "1", closed and open orders alike show their actual
                // productive hours as the target.
                if (bAuftragGeschlossen)
                {
                  sAddedStdAktuell.mSollStdAnzeige = sAddedStdAktuell.mProdIstStd;
                }
                else
                {
                  // Auftraege die lfd bearbeitet werden, in der monatlichen Lohnliste, zeige Sie die realen Monatsstd
                  sAddedStdAktuell.mSollStdAnzeige = sAddedStdAktuell.mProdIstStd;
                }
              }
              else  // Nach Auftraggeberstd, im Bericht
              {
                // Otherwise the remaining target is the order's target minus the absolute total,
                // floored at 0. For example, target 10 and total 7 leave 3, while total 12 leaves
                // 0.
                try
                {
                  if (sAddedStdAktuell.mSollStd_ImAuft > mIstStdAbsolut)
                  {
                    mSollStdAbsolut = sAddedStdAktuell.mSollStd_ImAuft - mIstStdAbsolut;
                  }
                  else
                  {
                    mSollStdAbsolut = 0.00M;
                  }

                }
                catch (Exception e)
                {
                  ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
                  mSollStdAbsolut = 0.00M;
                }

                // A closed order shows the full remainder (3 in the example above).
                if (bAuftragGeschlossen)
                {
                  if (sAddedStdAktuell.mSollStd_ImAuft > mIstStdAbsolut)
                  {
                    sAddedStdAktuell.mSollStdAnzeige = sAddedStdAktuell.mSollStd_ImAuft - mIstStdAbsolut;
                  }
                  else
                  {
                    sAddedStdAktuell.mSollStdAnzeige = 0.00M;
                  }
                }
                else
                {
                  // An open order shows the smaller of its productive hours and the remainder:
                  // with a remainder of 3, 5 productive hours show 3 and 2 productive hours show
                  // 2.
                  if (sAddedStdAktuell.mProdIstStd < mSollStdAbsolut)
                  {
                    sAddedStdAktuell.mSollStdAnzeige = sAddedStdAktuell.mProdIstStd;
                  }
                  else
                  {
                    sAddedStdAktuell.mSollStdAnzeige = mSollStdAbsolut;
                  }
                }
              }

              // Order "0" is kept out of the month target sum; for other orders, a repeated date +
              // order key keeps only the latest value.
              if (!strAuftNrAlt.Equals("0"))      // "0" = Monatsabrechnung
              {
                string sNr = dtDatumAlt.ToShortDateString() + strAuftNrAlt;
                if (htSollStd.ContainsKey(sNr))
                {
                  htSollStd.Remove(sNr);
                }
                htSollStd.Add(sNr, sAddedStdAktuell.mSollStdAnzeige);
              }

              // Adds this order's total into the day total, then resets the order accumulator for
              // the next order group.
              myAddSummierenStd(ref sAddedStdAktuell, ref sStdAktuell);
              sAddedStdAktuell = default(s_StundenPeriode); // neu intialisieren

            }

            if (bNextDay)
            {
              // The day loop only exits with bNextDay set, so each finished day is appended once
              // and the day accumulator is reset.
              alleMonate.Add(sStdAktuell);
              sStdAktuell = default(s_StundenPeriode);
            }

          } // Monatssummierung

          // Sums the target hours of all date + order entries of the month just finished.
          decimal mSollStdSumme = 0.00M;
          foreach (KeyValuePair<string, decimal> kvp in htSollStd)    // hash Tabelle fuer die Sollstd(Verkaufs std)(absolut, z.b Bis letzten tag im gleichen Monat) bilden.
          {
            mSollStdSumme = mSollStdSumme + kvp.Value;
          }
          // dtDatumAlt is the last row of the finished month, so the key names that month; each
          // month occurs once because the data is sorted by date.
          string strKey = dtDatumAlt.Year.ToString() + dtDatumAlt.Month.ToString();
          htSollStdSumMonat.Add(strKey, mSollStdSumme);

          htSollStd.Clear();
        }

        // Connection and tables are released only after output is built. The early returns above
        // (no data, cancelled warning) exit before this point.
        tableRowGroup = myMonatAusgeben(ref tableRowGroup, ref alleMonate, nrColumns);

        sortedDtData.Dispose();
        dataView.Dispose();
        dataTable.Dispose();
        ClassStaticDB.closeConnection();

        return tableRowGroup;
      }
      catch (Exception e)
      {
        ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
        throw;
      }
    }
    /// <summary>
    /// Reads the row at iRowDataTable into an s_rowData and advances the cursor; past the end it
    /// returns only bEofData true. bMonatsAnfang does not affect the result.
    /// </summary>
    private s_rowData myReadDataTable(ref DataTable dt, bool bMonatsAnfang)
    {
      bool bFehler = false;

      s_rowData sRowData = new s_rowData();

      sRowData.sStdAktuell = new s_StundenPeriode();

      if (iRowDataTable < dt.Rows.Count)
      {
        sRowData.bEofData = false;
        DataRow dr = dt.Rows[iRowDataTable];

        // ToString on a DBNull value gives an empty string, so the "1" test later sees "" rather
        // than null.
        sRowData.sStdAktuell.strStundenLohn = dr[5].ToString();

        try
        {
          sRowData.sStdAktuell.dtDatumDatensatz = Convert.ToDateTime(dr[0]);
        }
        catch (Exception)
        {
          sRowData.sStdAktuell.dtDatumDatensatz = new DateTime();
        }

        DateTime dtDatumAbgeschlossen;  // Datum, ab den Auftrag abgeschlossen

        try
        {
          dtDatumAbgeschlossen = Convert.ToDateTime(dr[7]);
        }
        catch (Exception)
        {
          dtDatumAbgeschlossen = new DateTime();
        }


        // The shared bFehler flag means only the first unparsable number in this row is logged;
        // every failed value becomes 0.
        sRowData.sStdAktuell.mProdIstStd = myGetDecimal(ref bFehler, dr[8].ToString());
        sRowData.sStdAktuell.mUnprodIstStd = myGetDecimal(ref bFehler, dr[10].ToString());
        sRowData.sStdAktuell.mAnwesenheitStd = myGetDecimal(ref bFehler, dr[1].ToString());

        sRowData.sStdAktuell.mSollStd_ImAuft = myGetDecimal(ref bFehler, dr[4].ToString());
        sRowData.sStdAktuell.mSollStdAnzeige = 0M;  // Wird an anderer Stelle berechnet.

        // For an order closed before this row's date, the stored closing date is replaced by the
        // date that ClassAuftrag derives for the report.
        if (ClassAuftrag.istAuftragGeschlossen_vorDatum(dtDatumAbgeschlossen, sRowData.sStdAktuell.dtDatumDatensatz))
        {
          // Fallunterscheidung, im Bericht zu brechnen ist: "Abgerechnet FUER BERICHT" oder "Abgerechnet AM", siehe dazu die Abgerechnet ComboBox.
          dtDatumAbgeschlossen = ClassAuftrag.doErm_DatumAbgerechnetBericht(dtDatumAbgeschlossen, sRowData.sStdAktuell.dtDatumDatensatz);
        }

        sRowData.sStdAktuell.dtDatumAbgBericht = dtDatumAbgeschlossen;

        try
        {
          sRowData.dtDatumAuftAuktuell = Convert.ToDateTime(dr[6]);
        }
        catch (Exception)
        {
          sRowData.dtDatumAuftAuktuell = new DateTime();
        }
        // Date, closing date and order date are converted separately, and a failed conversion
        // gives DateTime's default value instead of stopping the read.
        sRowData.strAuftNrAktuell = dr[K_AFT_NR].ToString();
        iRowDataTable++;
      }
      else
      {
        sRowData.bEofData = true;
      }

      return sRowData;
    }
    /// <summary>
    /// Needs listStdTagImMonat in date order. Days before the report month go into their month
    /// slots, those months are printed, then each report-month day is printed and summed, followed
    /// by the month row, the grand total and the footer.
    /// </summary>
    private TableRowGroup myMonatAusgeben(ref TableRowGroup rowGroupZeilen,
                                          ref List<s_StundenPeriode> listStdTagImMonat,
                                          int nrColumns)
    {
      s_StundenPeriode sStdArraySumme;

      s_StundenPeriode sInfoHelp;

      UInt16 idxArray = 0;
      string Key = "";

      try
      {
        int j = 0;
        // Stops at the first day belonging to the report month (or the total slot); j keeps that
        // position for the second loop.
        for (; j < listStdTagImMonat.Count(); j++)
        {
          Key = listStdTagImMonat[j].dtDatumDatensatz.Year.ToString() + listStdTagImMonat[j].dtDatumDatensatz.Month.ToString();
          idxArray = htMonatIdx[Key];

          // Every day's month must exist in htMonatIdx, otherwise the lookup throws and the
          // exception is logged and rethrown.
          if ((idxArray == idxEndSumme) || (idxArray == idxSummeAktuellerMonat))
          {
            break;
          }
          else
          {
            sStdArraySumme = listStdSummeMonat[idxArray];
            s_StundenPeriode sStdTag = listStdTagImMonat[j];
            myAddSummierenStd(ref sStdTag, ref sStdArraySumme);
            listStdSummeMonat[idxArray] = sStdArraySumme;
          }
        }
        // Vormonate ausgeben und in die Endsumme uebernehmen.
        myVormonateNachEndsummeUndDrucken(ref rowGroupZeilen, nrColumns);
        // Rest auslesen und ausgeben.
        sInfoHelp = new s_StundenPeriode();
        
        // Continues from the break position; only days of the report month produce rows, and any
        // other day is skipped.
        for (; j < listStdTagImMonat.Count(); j++)
        {
          Key = listStdTagImMonat[j].dtDatumDatensatz.Year.ToString() + listStdTagImMonat[j].dtDatumDatensatz.Month.ToString();
          idxArray = htMonatIdx[Key];

          if (idxArray == idxSummeAktuellerMonat)
          {
            s_StundenPeriode stdSumme = listStdTagImMonat[j];
            myAddSummierenStd(ref stdSumme, ref sInfoHelp);

            // The label is the first two letters of the culture's weekday name, then the day of
            // the month.
            string strHelp = stdSumme.dtDatumDatensatz.ToString("dddd").Substring(0, 2) + " " + stdSumme.dtDatumDatensatz.Day;

            rowGroupZeilen.Rows.Add(myPutRowDetail(strHelp, ref stdSumme, myBrush.sB.tMainThickness));
          }
        }

        // Jetzt den aktullen Monat ausgeben
        try
        {
          // The month row's target is replaced by the stored month sum, discarding the per-day
          // target totals; a missing month gives 0.
          Key = sParam.DtDatumVon.Year.ToString() + sParam.DtDatumVon.Month.ToString();
          decimal nSoll1 = htSollStdSumMonat[Key];
          sInfoHelp.mSollStdAnzeige = nSoll1;
        }
        catch (Exception)
        {
          sInfoHelp.mSollStdAnzeige = 0.00M;
        }

        // Works on a copy of the grand total, which already holds the earlier months from
        // myVormonateNachEndsummeUndDrucken; adding the report month here completes it.
        s_StundenPeriode sStundenPeriodeEndSumme = listStdSummeMonat[idxEndSumme];
        myAddSummierenStd(ref sInfoHelp, ref sStundenPeriodeEndSumme);

        rowGroupZeilen.Rows.Add(myGetRow_Empty(nrColumns));
        // The "MMMM" format gives the full month name of the report month as the row label.
        Key = string.Format("{0:MMMM}", sParam.DtDatumVon).ToString();
        myAWMinutenBerechnen(ref sInfoHelp);
        rowGroupZeilen.Rows.Add(myPutRowDetail(Key, ref sInfoHelp, myBrush.sB.tGrpThickness));

        rowGroupZeilen.Rows.Add(myGetRow_Empty(nrColumns));
        myAWMinutenBerechnen(ref sStundenPeriodeEndSumme);
        rowGroupZeilen.Rows.Add(myPutRowDetail("Gesamt", ref sStundenPeriodeEndSumme, myBrush.sB.tGrpThickness));

        rowGroupZeilen.Rows.Add(myGetRow_Empty(nrColumns));
        rowGroupZeilen.Rows.Add(getRowFooter(nrColumns));

        return rowGroupZeilen;
      }
      catch (Exception e)
      {
        ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
        throw;
      }
    }
    /// <summary>
    /// Prints one row per earlier month slot and adds each into the grand-total slot, which is
    /// written back afterwards. It has to run before the report month is added to the total in
    /// myMonatAusgeben.
    /// </summary>
    private TableRowGroup myVormonateNachEndsummeUndDrucken(ref TableRowGroup rowGroupZeilen, int nrColumns)
    {
      try
      {
        s_StundenPeriode sStundenPeriodeEndSumme = listStdSummeMonat[idxEndSumme];

        for (int i1 = 0; i1 < listStdSummeMonat.Count(); i1++)
        {
          if ((i1 != idxEndSumme) && (i1 != idxSummeAktuellerMonat))
          {
            s_StundenPeriode sPeriode = listStdSummeMonat[i1];

            string dtMonatString = string.Format("{0:MMMM}", sPeriode.dtDatumVon).ToString();

            try
            {
              string Key = sPeriode.dtDatumVon.Year.ToString() + sPeriode.dtDatumVon.Month.ToString();
              // Like the report month, each earlier month shows its stored target sum instead of
              // the summed day values, or 0 if none was stored.
              decimal nSoll = htSollStdSumMonat[Key];
              sPeriode.mSollStdAnzeige = nSoll;


            }
            catch (Exception)
            {
              sPeriode.mSollStdAnzeige = 0.00M;
            }

            // The target is set before adding, so the grand total's target is the sum of the
            // monthly stored sums.
            myAddSummierenStd(ref sPeriode, ref sStundenPeriodeEndSumme);
            myAWMinutenBerechnen(ref sPeriode);
            rowGroupZeilen.Rows.Add(myPutRowDetail(dtMonatString, ref sPeriode, myBrush.sB.tGrpThickness));
          }
        }

        // Writing back the struct copy is what makes the earlier months visible to
        // myMonatAusgeben.
        listStdSummeMonat[idxEndSumme] = sStundenPeriodeEndSumme;
        rowGroupZeilen.Rows.Add(myGetRow_Empty(nrColumns));

        return rowGroupZeilen;
      }
      catch (Exception e)
      {
        ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
        throw;
      }
    }
    /// <summary>
    /// Adds presence, productive, unproductive and display target hours into sStdSumme. Date,
    /// closing date, order target and wage flag are overwritten with the added value's, so an order
    /// group keeps its last row's target rather than a sum.
    /// </summary>
    private void myAddSummierenStd(ref s_StundenPeriode sStdAktuell, ref s_StundenPeriode sStdSumme)
    {
      try
      {
        sStdSumme.dtDatumDatensatz = sStdAktuell.dtDatumDatensatz;
        sStdSumme.mAnwesenheitStd = sStdSumme.mAnwesenheitStd + sStdAktuell.mAnwesenheitStd;

        sStdSumme.mProdIstStd = sStdSumme.mProdIstStd + sStdAktuell.mProdIstStd;
        sStdSumme.mUnprodIstStd = sStdSumme.mUnprodIstStd + sStdAktuell.mUnprodIstStd;
        // Minute values are ratios and cannot be added, so they are zeroed here and recomputed
        // before printing.
        sStdSumme.mProdAWMinuten = 0;
        sStdSumme.mAWMinuten = 0;
        sStdSumme.mSollStdAnzeige = sStdSumme.mSollStdAnzeige + sStdAktuell.mSollStdAnzeige;
        sStdSumme.mSollStd_ImAuft = sStdAktuell.mSollStd_ImAuft;
        sStdSumme.dtDatumAbgBericht = sStdAktuell.dtDatumAbgBericht;
        sStdSumme.strStundenLohn = sStdAktuell.strStundenLohn;
      }
      catch (Exception e)
      {
        ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
        throw;
      }

    }
    /// <summary>
    /// Recomputes the minute ratios on the caller's struct (passed by ref) and emits seven cells in
    /// the column order set up in myFillTable.
    /// </summary>
    private TableRow myPutRowDetail(string strDatum, ref s_StundenPeriode sStdAktuell, Thickness tThickness)
    {
      try
      {
        TableRow rowDetail = new TableRow();

        myAWMinutenBerechnen(ref sStdAktuell);

        rowDetail.Cells.Add(myGetCell(strDatum, tThickness));                         //Tag
        rowDetail.Cells.Add(myGetCell($"{sStdAktuell.mProdIstStd:N2}", tThickness));       // Prod IstStd
        rowDetail.Cells.Add(myGetCell($"{sStdAktuell.mSollStdAnzeige:N2}", tThickness));     // SollStd
        rowDetail.Cells.Add(myGetCell($"{sStdAktuell.mProdAWMinuten:N2}", tThickness));      // Prod AW-Minuten
        rowDetail.Cells.Add(myGetCell($"{sStdAktuell.mUnprodIstStd:N2}", tThickness));     // Unproduktiv
        rowDetail.Cells.Add(myGetCell($"{sStdAktuell.mAnwesenheitStd:N2}", tThickness));     // Anwesenheit Std
        rowDetail.Cells.Add(myGetCell($"{sStdAktuell.mAWMinuten:N2}", tThickness));          // AW-Minuten

        return rowDetail;
      }
      catch (Exception e)
      {
        ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
        throw;
      }
    }

    // Die Arbeitsminuten werden bezogen auf die Anwesenheitszeit(AW) und der Prod-Zeit(Prod)
    private void myAWMinutenBerechnen(ref s_StundenPeriode sStdDetailRow)
    {
      try
      {
        // Target hours as minutes per productive hour: target 6 and productive 8 give 6 × 60 / 8 =
        // 45. Decimal division by zero throws and is caught, giving 0.
        sStdDetailRow.mProdAWMinuten = sStdDetailRow.mSollStdAnzeige * 60.00M / sStdDetailRow.mProdIstStd;
      }
      catch (Exception)
      {
        sStdDetailRow.mProdAWMinuten = 0.0M;
      }
      try
      {
        // The same ratio against presence hours: target 6 and presence 10 give 36.
        sStdDetailRow.mAWMinuten = sStdDetailRow.mSollStdAnzeige * 60.00M / sStdDetailRow.mAnwesenheitStd;
      }
      catch (Exception)
      {
        sStdDetailRow.mAWMinuten = 0.0M;
      }
    }

    private TableCell myGetCell(string strCell, Thickness tThickness)
    {
      TableCell cell = new TableCell(new Paragraph(new Run(strCell)));
      cell.BorderBrush = myBrush.sB.cell_Border;
      cell.BorderThickness = tThickness;
      return cell;
    }
    /// <summary>
    /// Parses with Convert.ToDecimal under the current culture. An empty or invalid string gives 0,
    /// and only the first failure per flag is logged.
    /// </summary>
    private decimal myGetDecimal(ref bool bFehler, string strStd)
    {
      decimal mDecimal;
      try
      {
        mDecimal = Convert.ToDecimal(strStd);
      }
      catch (Exception e)
      {
        mDecimal = 0;
        if (bFehler == false)
        {
          bFehler = true;
          ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, e.Message);
        }
      }
      return mDecimal;
    }

    /// <summary>
    /// One full-width light row with a fixed text followed by the current date and time of
    /// printing.
    /// </summary>
    private TableRow getRowFooter(int nrColumns)
    {
      TableRow rowFooter = new TableRow();
      TableCell cellFooter = new TableCell();
      cellFooter.ColumnSpan = nrColumns;
      Paragraph pFooter = new Paragraph(new Run("V60-08 150922 - Gedruckt am " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()));
      cellFooter.Blocks.Add(pFooter);
      rowFooter.Cells.Add(cellFooter);
      rowFooter.Foreground = myBrush.sB.main_Foreground;
      rowFooter.Background = myBrush.sB.main_Background;
      rowFooter.FontWeight = FontWeights.Light;
      rowFooter.FontSize = myBrush.sB.dFontSizeGedrucktAm;

      return rowFooter;
    }
  }
}
