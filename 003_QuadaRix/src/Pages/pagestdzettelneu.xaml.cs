/*
 * Lets the user record working hours for one employee, or for a chosen set of employees, against
 * orders and cost centers on one date or on a range of dates. The constructor fills a twelve-row
 * entry grid and binds two employee combo boxes: one by name and one by number, kept in step by
 * their LostFocus handlers. Saving runs a fixed chain of steps: build the employee list, check the
 * header fields, read and validate the realized grid rows, then multiply employees by rows by
 * dates into records. Each new record key is checked against the database before the whole list is
 * inserted. Two page flags coordinate this: bWarningIsStdZettelVorhanden suspends the status-bar
 * hint while a save runs, and bFocusOk decides whether the next grid focus jumps to the first
 * order cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Text;
using System.Collections.ObjectModel;

namespace QuadaRix.Pages {
  using QuadaRix.SQL;
  using QuadaRix.db;

  /// <summary>
  /// Interaction logic for PageStdZettelNeu.xaml
  /// </summary>
  public partial class PageStdZettelNeu : Page {
    #region Variablen
    /// <summary>
    /// Gates isStdZettelVorhanden. mySpeichern sets it to false before inserting and back to true
    /// in its finally block, so focus-driven checks during a save do not write the "already
    /// present" hint into the status bar.
    /// </summary>
    Boolean bWarningIsStdZettelVorhanden = true;
    /// <summary>
    /// While false, the next GotFocus on the grid moves the current cell to the order column of row
    /// 0 and then sets it to true. myPageClear and cbMehrfach_Click reset it.
    /// </summary>
    private Boolean bFocusOk;
    private gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();
    //
    private ClassFm myMsg = new ClassFm();
    private DateTime myEmptyDate = ClassTool.doGetEmptyDate();
    private DateTime myDateFilter = DateTime.Now;
    /// <summary>
    /// Number of blank rows that myLoadEmptyDataGrid creates when the page starts and after a
    /// clear.
    /// </summary>
    private const short iGridRows = 12;

    /// <summary>
    /// Grid column indices as read in myGetAndValidateDataGrid. kCOL_ANZAHL is the column count the
    /// grid must have, and kCOL_ANZAHL-1 (6) is the last column, where Tab wraps back to the order
    /// column.
    /// </summary>
    private const short kCOL_ID = 0;
    private const short kCOL_AUFTRAG = 1;
    private const short kCOL_KOSTENSTELLE = 2;
    private const short kCOL_STD_NETTO = 3;
    private const short kCOL_STD_BRUTTO = 4;
    private const short kCOL_NOTIZ = 5;
    private const short kCOL_DUMMY = 6;
    private const short kCOL_ANZAHL = 7;

    // ---- Kunde der letztbearbeitet wurde ----
    private Class_Sql_Kunde.s_key kndKey;

    /// <summary>
    /// Item source of the cost-center combo column, filled from the cost-center query in
    /// myLoadCombBoxKst.
    /// </summary>
    public ObservableCollection<string> KostenstelleListe { get; set; }

    /// <summary>
    /// Item source of the order combo column, filled in myLoadCombBoxAuftrag.
    /// </summary>
    public List<string> AuftragListe { get; set; }

    /// <summary>
    /// Row of the employee last chosen in either combo box, reloaded by myReadAndShowMa and
    /// disposed on unload.
    /// </summary>
    private DataTable dtAktueller_Ma;
    /// <summary>
    /// All employees returned by the "not retired" query, ordered by number. It is the source of
    /// cbMaNr, the table searched with Rows.Find in single-employee mode, and the schema template
    /// that mySpeichern clones for the selected-employee table.
    /// </summary>
    private DataTable dtMaNr_Alle;
    #endregion Variablen

    /// <summary>
    /// If any step fails, the error is logged and shown, and the page is still constructed with
    /// whatever was bound up to that point.
    /// </summary>
    public PageStdZettelNeu() {
      try {
        this.InitializeComponent();
        // The grid needs its blank rows before the user can type, because rows are read back from
        // their visual containers.
        this.dataGridStdZettel.ItemsSource = myLoadEmptyDataGrid(iGridRows);
        ClassStaticDB.getConnection();
        this.myBindComboBoxMa();
        ClassStaticDB.closeConnection();
        this.cbMaName.Focus();
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
        return;
      }
    }


    #region Events
    /// <summary>
    /// Blank rows use "0" as ID and empty strings rather than nulls, so the validation's
    /// IsNullOrEmpty checks treat an untouched row as empty.
    /// </summary>
    private ObservableCollection<ClassRow_DataGrid> myLoadEmptyDataGrid(Int16 iRows) {
      ObservableCollection<ClassRow_DataGrid> eigeneSammlung = new ObservableCollection<ClassRow_DataGrid>();
      for (Int16 i = 0; i < iRows; i++) {
        eigeneSammlung.Add(new ClassRow_DataGrid() { strID = "0", DZtAftNr = string.Empty, DZtKstNr = string.Empty,
                                                     DZtNtz = string.Empty, DZtStd = string.Empty, DZtStdB = string.Empty
        });
      }
      return eigeneSammlung;
    }

    /// <summary>
    /// Runs two queries over the same employees. A name-sorted table feeds cbMaName with MaNr as
    /// its value, and a number-sorted table feeds cbMaNr with MaNNm as its value. The value paths
    /// are crossed on purpose: each LostFocus handler copies the selected value into the other
    /// box's text. After showing and logging an error, the exception is rethrown to the
    /// constructor's handler.
    /// </summary>
    public void myBindComboBoxMa() {
      try {
        OleDbConnection myConn = ClassStaticDB.getConnection();
        string strQry = Class_Sql_Mitarbeiter.getSqlQry_ConcatName()
                                  + Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden() +
                                  Class_Sql_common.getSqlAscendingOrder("MaNNm");

         DataTable dt = myLib.doFillDataTable(myConn, strQry);

        this.cbMaName.ItemsSource = dt.DefaultView;
        this.cbMaName.DisplayMemberPath = dt.Columns["MaNNm"].ToString();
        this.cbMaName.SelectedValuePath = dt.Columns["MaNr"].ToString();

        strQry = Class_Sql_Mitarbeiter.getSqlQry() + Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden()
                                                  + Class_Sql_common.getSqlAscendingOrder("MaNr");
        dtMaNr_Alle = myLib.doFillDataTable(myConn, strQry);
        // The key is set on the first column because myCopyWindowToSatz looks up the single chosen
        // employee with Rows.Find and the parsed employee number.
        dtMaNr_Alle.PrimaryKey = new DataColumn[] { dtMaNr_Alle.Columns[0] };
        this.cbMaNr.ItemsSource = dtMaNr_Alle.DefaultView;
        this.cbMaNr.DisplayMemberPath = dtMaNr_Alle.Columns["MaNr"].ToString();
        this.cbMaNr.SelectedValuePath = dtMaNr_Alle.Columns["MaNNm"].ToString();


        dt.Dispose();
        ClassStaticDB.closeConnection();
      } catch (Exception ex) {
        ClassStaticMsg.doMessage(ex.Message);
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        throw;
      }
    }

    /// <summary>
    /// The name box's selected value is the employee number. It is copied into cbMaNr.Text, and
    /// that text then drives the employee lookup and the existing-entry hint. When nothing is
    /// selected, neither box is changed.
    /// </summary>
    private void cbMaName_LostFocus(object sender, RoutedEventArgs e) {
      if (this.cbMaName.SelectedValue == null) {
        return;
      }
      this.cbMaNr.Text = this.cbMaName.SelectedValue.ToString();
      this.myReadAndShowMa(this.cbMaNr.Text);
      this.isStdZettelVorhanden();
    }
    /// <summary>
    /// The number box's selected value is the name, so the name box is synced by text. cbMaNr.Text
    /// still holds the number used for the lookup.
    /// </summary>
    private void cbMaNr_LostFocus(object sender, RoutedEventArgs e) {
      if (this.cbMaNr.SelectedValue == null) {
        return;
      }
      this.cbMaName.Text = this.cbMaNr.SelectedValue.ToString();
      this.myReadAndShowMa(this.cbMaNr.Text);
      this.isStdZettelVorhanden();
    }


    private void btnSpeichern_Click(object sender, RoutedEventArgs e) {
      this.mySpeichern();
    }
    /// <summary>
    /// Save pipeline. Every early return still passes through the finally block, which closes all
    /// connections, re-enables the button, restores the hint flag and disposes the employee table.
    /// The clone starts empty with the employee schema. In single mode myCopyWindowToSatz imports
    /// one row into it, and in multi-employee mode myMitarbeiterListeErstellen replaces it.
    /// </summary>
    private void mySpeichern() {
      this.mainGrid.Cursor = Cursors.Wait;
      this.btnSpeichern.IsEnabled = false;
      this.lblStunden.Content = string.Empty;
      DataTable dtAusgewaehlteMa = this.dtMaNr_Alle.Clone();

      try {
        string strMsg = string.Empty;
        myClearStatusbar();
        
        ClassStaticDB.getConnection();

        // The employee list must exist before validation, because the multi-employee confirmation
        // shows its row count.
        if (!this.myMitarbeiterListeErstellen(ref dtAusgewaehlteMa)) {
          return;
        }
        if (!this.myValidateBeforeUpdate(ref dtAusgewaehlteMa)) {
          return;
        }

        // A non-empty message means grid validation stopped at the first bad row and marked that
        // row red.
        List<ClassRow_DataGrid> gridList = this.myGetAndValidateDataGrid(ref strMsg);
        if (!string.IsNullOrEmpty(strMsg)) {
          ClassStaticMsg.doMessage(strMsg);
          return;
        }

        decimal mStdGesamt = 0.00M;
        Int32 iAnzahltage;

        // Produces one record per employee, per grid row with an order and per date. For example,
        // 3 employees, 2 rows and 5 working days give 30 records. mStdGesamt sums the net hours
        // parsed from the grid across all of those records.
        List<Class_Sql_StdZettel.s_satz> StdZettelList = myCopyWindowToSatz(ref gridList,
                                                       out iAnzahltage, out mStdGesamt, ref dtAusgewaehlteMa, ref strMsg);
        if (!string.IsNullOrEmpty(strMsg)) {
          ClassStaticMsg.doMessage(strMsg, "Stammdatenfehler");
          return;
        }

        // Null means the user answered No to the "too many hours" question; the explaining message
        // was already shown.
        if (StdZettelList == null) {
          return;
        }
        // An empty list results when no grid row carried an order or no employee row was found.
        if (StdZettelList.Count == 0) {
          ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Arbeitszeit");
          return;
        }
        // Suspends the status-bar hint while the records are inserted.
        this.bWarningIsStdZettelVorhanden = false;
        if (this.myAnlegen(ref StdZettelList)) {
          this.lblStunden.Content = "Summe Arbeitszeit: " + mStdGesamt.ToString("N2") + " Stunden";
          string strHiweisTage = string.Empty;
          // With a date range, the record count is shown together with the number of days. For
          // example, 2 rows over 3 days show "6 - verteilt auf 3 Arbeitstage".
          if (iAnzahltage > 1) {
            strHiweisTage = " - verteilt auf " + iAnzahltage.ToString() + " Arbeitstage";
          }
          this.statusbar_left.Text = "OK";
          this.statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Satz_angelegt_anzahl);
          this.statusbar_right.Text = StdZettelList.Count().ToString() + strHiweisTage;
          this.statusbar_left.Foreground = Brushes.Black;
          this.statusbar_middle.Foreground = Brushes.Black;
          this.statusbar_right.Foreground = Brushes.Black;
          // The grid is reset only when the "keep input" box is unchecked.
          if (this.cbEingabeBehalten.IsChecked == false) {
            this.myPageClear();
          }
        }
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        ClassStaticMsg.doMessage(ex.Message);
      } finally {
        ClassStaticDB.closeAllConnections();
        this.bWarningIsStdZettelVorhanden = true;
        btnSpeichern.IsEnabled = true;
        dtAusgewaehlteMa.Dispose();
        this.mainGrid.Cursor = Cursors.Arrow;
      }
}
    /// <summary>
    /// Clears the sum label before the page clear, which resets the grid only when rows are
    /// selected.
    /// </summary>
    private void btnClear_Click(object sender, RoutedEventArgs e) {
      this.lblStunden.Content = string.Empty;
      this.myPageClear();
    }
    #endregion Events


    /// <summary>
    /// Works in two phases. First, each record's key is looked up, and the method stops at the
    /// first record that already exists, naming its employee, order and operation in the message.
    /// Only when no key exists is the whole list passed to myInsert_StdZtl in one call. An empty
    /// list returns false without touching the database.
    /// </summary>
    private Boolean myAnlegen(ref List<Class_Sql_StdZettel.s_satz> listStdZettel) {

      if (listStdZettel.Count == 0) {
        return false;
      }

      Class_Sql_update myLuser = new Class_Sql_update();

      // Only a carrier for the error that myInsert_StdZtl reports through ref; its own
      // message is never shown.
      Exception ex = new Exception();
      OleDbConnection myConn = ClassStaticDB.getConnection();
      Boolean bOK = true;

      foreach (Class_Sql_StdZettel.s_satz item in listStdZettel) {
        Class_Sql_StdZettel.s_satz sAuftrag = item;

        string strQry = Class_Sql_StdZettel.getSqlQry() + Class_Sql_StdZettel.getSqlWhere(sAuftrag.keyAuft);
        // Only whether any row comes back matters here.
        DataTable dt = myLib.doFillDataTable(myConn, (OleDbTransaction)null, strQry,1);
        if (dt.Rows.Count > 0) {
          string strMsg = myMsg.myGetMsg(ClassFm.enumMsg.stdZettel_bereits_angelegt);
          ClassStaticMsg.doMessage(strMsg,
                                    "Stundenzettel Ma-Nr " + sAuftrag.keyAuft.lHZtMaNr 
                                                           + " Auftrag " + sAuftrag.keyAuft.strDZtAftNr.ToString() 
                                                           + " Arbeitsgang " + sAuftrag.keyAuft.lDZtKstNr);
          bOK = false;
        }
        dt.Dispose();
        if (!bOK) {
          ClassStaticDB.closeConnection();
          return bOK;
        }
      }

      // A non-Ok return code is reported with the exception that the insert call filled through
      // the ref parameter.
      if (myLuser.myInsert_StdZtl(ref listStdZettel, ref ex) != gh_lib.ClassMyLib.myRC.Ok) {
        ClassStaticMsg.doMessage(ex.Message, "Fehler beim Anlegen");
        ClassLogger.Log(MethodBase.GetCurrentMethod().Name, "Fehler beim Anlegen ", ex.Message);
        bOK = false;
      }
      ClassStaticDB.closeConnection();
      return bOK;
    }

    /// <summary>
    /// Builds the cross product of employees, grid rows and dates. In single mode the employee
    /// number comes from cbMaNr.Text, and a parse failure gives 0. In multi-employee mode it is
    /// read from column 0 of each selected employee row. The value at column index 18 of the
    /// employee row is the per-record hour maximum checked in multi-employee mode. Parse errors in
    /// a grid row are shown, logged and rethrown, which ends the whole save.
    /// </summary>
    private List<Class_Sql_StdZettel.s_satz> myCopyWindowToSatz(ref List<ClassRow_DataGrid> gridList, out Int32 iAnzahlTage,
                                                 out decimal mSummeStunden, ref DataTable dtAusgewaehlteMa, ref string strMsg) {
      try {
        strMsg = string.Empty;
        List<Class_Sql_StdZettel.s_satz> StdZettelList = new List<Class_Sql_StdZettel.s_satz>();
        Boolean bAlleMa = false;
        Boolean bAskStdMaxFrage = false;
        Boolean bMaxStdAbziehen = false;

        long lMaNr;

        try {
          lMaNr = long.Parse(this.cbMaNr.Text);
        } catch (Exception) {
          lMaNr = 0;
        }

        // A single date yields one entry; a range yields one entry per date returned by
        // myCreateDatumList.
        List<DateTime> lDatumList = myCreateDatumList();
        iAnzahlTage = lDatumList.Count();
        mSummeStunden = 0.00M;

        if (this.cbAlleMa.IsChecked == true) {
          bAlleMa = true;
        }
        else {
          DataRow Mitarbeiter = this.dtMaNr_Alle.Rows.Find(lMaNr);
          dtAusgewaehlteMa.ImportRow(Mitarbeiter);
          // The mismatch is only reported. If the import added no row, the loop below builds no
          // records and the caller reports the empty list.
          if (dtAusgewaehlteMa.Rows.Count != 1) {
            string meldung = "Ma unerwartet nicht gefunden";
            ClassStaticMsg.doMessage(meldung);
            ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, meldung);
          }
        }
        foreach (DataRow myMa in dtAusgewaehlteMa.Rows) {
          decimal mWazMax = 0.00M;
          try {
            mWazMax = Convert.ToDecimal(myMa[18]);
          } catch (Exception) {
            mWazMax = 0.00M;
          }

          // In multi-employee mode a missing or zero maximum stops building and names the
          // employee. The caller then shows that message before anything is saved. In single mode
          // the maximum is not used.
          if (mWazMax == 0) {
            if (this.cbAlleMa.IsChecked == true) {
              mWazMax = 0.00M;
              strMsg = this.myMsg.myGetMsg(ClassFm.enumMsg.WAZ_fehlt) + myMa["MaNNm"].ToString() +
                                           ", Ma-Nr. " + myMa["MaNr"].ToString();
              return StdZettelList;
            }
          }

          foreach (ClassRow_DataGrid row in gridList) {
            // Rows without an order number produce no records.
            if (string.IsNullOrEmpty(row.DZtAftNr)) {
              continue;
            }
            foreach (var hZtDat in lDatumList) {
              Class_Sql_StdZettel.s_satz StdZettelSatz;
              StdZettelSatz = new Class_Sql_StdZettel.s_satz();
              if (bAlleMa == true) {
                try {
                  lMaNr = Convert.ToUInt32(myMa[0]);
                } catch (Exception ex) {
                  strMsg = "Fehler beim Verarbeiten alle Mitarbeiter";
                  ClassStaticMsg.doMessage(ex.Message, strMsg);
                  ClassLogger.Log(MethodBase.GetCurrentMethod().Name, strMsg, ex.Message);
                  throw;
                }
              }
              StdZettelSatz.keyID.lID = 0;
              StdZettelSatz.keyAuft.lHZtMaNr = lMaNr;
              StdZettelSatz.keyAuft.dtHZtDt = hZtDat;
              try {
                StdZettelSatz.keyAuft.strDZtAftNr = row.DZtAftNr.ToString();
                StdZettelSatz.keyAuft.lDZtKstNr = long.Parse(row.DZtKstNr);
                StdZettelSatz.sDZtStd.mDZtStd = decimal.Parse(row.DZtStd);
                mSummeStunden = mSummeStunden + StdZettelSatz.sDZtStd.mDZtStd;
              } catch (Exception ex) {
                ClassStaticMsg.doMessage(ex.Message, "Programmabbruch");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
              }
              // The Yes/No question is asked at most once per call. No returns null. Yes is
              // remembered for the rest of the call, so further records over the maximum are
              // neither asked about nor changed here.
              if (bAlleMa == true && StdZettelSatz.sDZtStd.mDZtStd > mWazMax) {
                if (!bAskStdMaxFrage) {
                  if (MessageBox.Show(this.myMsg.myGetMsg(ClassFm.enumMsg.StundenZuViel), "Frage", MessageBoxButton.YesNo,
                                      MessageBoxImage.Warning) == MessageBoxResult.No) {
                    ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.StundenPassendEingeben),
                                             "Mitarbeiter-Nr. " + myMa["MaNr"].ToString());
                    return null;
                  }
                  else {
                    bMaxStdAbziehen = true;
                    bAskStdMaxFrage = true;
                  }
                }
                if (!bMaxStdAbziehen) {
                  StdZettelSatz.sDZtStd.mDZtStd = mWazMax;
                }
              }
              // Gross hours are derived from the record's employee through myCalcBrutto, which
              // loads that employee's factor.
              StdZettelSatz.sDZtStd.mDZtStdB = this.myCalcBrutto(StdZettelSatz.keyAuft.lHZtMaNr, StdZettelSatz.sDZtStd.mDZtStd);
              StdZettelSatz.StrDZtNtz = row.DZtNtz;
              // The settlement date was stored on the grid row by myValiDateRow.
              StdZettelSatz.dtAuftAbgBericht = row.HZtDt_abgerechnetBericht;

              StdZettelList.Add(StdZettelSatz);
            }
          }
        }
        return StdZettelList;
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        throw;
      }
    }

    /// <summary>
    /// In single mode this returns true and leaves the table untouched. In multi-employee mode it
    /// reads the employee numbers from the values of cbMehrereMa.SelectedItems, treated as a
    /// Dictionary&lt;string, Object&gt;. It then queries those employees who are not retired,
    /// ordered by number, and replaces the caller's table through the ref parameter. A null
    /// selection returns false silently, and an empty one shows a message. Any exception is only
    /// logged, and the caller receives an empty table and false.
    /// </summary>
    private Boolean myMitarbeiterListeErstellen(ref DataTable dtAusgewaehlteMa) {

      try {

        //---- Mitarbeiter-Filter steht auf einzeln ----
        if (this.cbAlleMa.IsChecked == false) {
          return true;
        }
        if ((Dictionary<string, Object>)cbMehrereMa.SelectedItems == null) {
          return false;
        }
        if (((Dictionary<string, Object>)cbMehrereMa.SelectedItems).Count == 0) {
          ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Mitarbeiter_nicht_ausgewaehlt), "Mitarbeiter");
          this.cbAlleMa.Focus();
          return false;
        }

        List<long> maNrList = new List<long>();

        foreach (KeyValuePair<string, Object> item in ((Dictionary<string, Object>)cbMehrereMa.SelectedItems).ToList()) {
          maNrList.Add(Convert.ToInt64(item.Value));
        }

        StringBuilder sbDt = new StringBuilder(Class_Sql_Mitarbeiter.getSqlQry());
        sbDt.Append(Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden());
        sbDt.Append(" AND ");
        sbDt.Append(Class_Sql_Mitarbeiter.getSqlWhere_MaNrList(ref maNrList));
        sbDt.Append(Class_Sql_common.getSqlAscendingOrder("MaNr"));
        dtAusgewaehlteMa = myLib.doFillDataTable(ClassStaticDB.getConnection(), sbDt.ToString());
        ClassStaticDB.closeConnection();
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        dtAusgewaehlteMa = new DataTable();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sums the net-hours column (index 3) of the realized grid rows for the label. Empty or
    /// unparsable cells are skipped. Any other error keeps the sum reached so far. For example,
    /// cells of 8 and 4 give 12, formatted with two decimals.
    /// </summary>
    private string myGetSummeStunden() {
      decimal mSummeStunden = 0.00M;
      try {
        foreach (DataGridRow dgRow in myGetDataGridRows(this.dataGridStdZettel)) {
          decimal dummy;
          try {
            dummy = decimal.Parse((myGetCell(ref this.dataGridStdZettel, dgRow, 3).Content as TextBlock).Text);
          } catch (Exception) {
            continue;
          }
          mSummeStunden = mSummeStunden + dummy;
        }
      } catch (Exception) {
      }
      return "Summe Arbeitszeit: " + mSummeStunden.ToString("N2") + " Stunden";
    }

    /// <summary>
    /// Needs a start date, which myValidateBeforeUpdate checks. Without "to date" the list holds
    /// only the start date. With a range, it starts one day before the start and collects each date
    /// from ClassTool.doGetNextWorkday up to and including the end date. The loop ends only once a
    /// returned date passes the end date.
    /// </summary>
    private List<DateTime> myCreateDatumList() {

      List<DateTime> lDatumList = new List<DateTime>();

      if (this.cbDatumBis.IsChecked == false) {
        lDatumList.Add(this.tbDpDatum.SelectedDate.Value);
        return lDatumList;
      }

      DateTime datum = this.tbDpDatum.SelectedDate.Value.AddDays(-1);

      while (true) {
        datum = ClassTool.doGetNextWorkday(datum);
        if (datum.CompareTo(this.tbDpDatumBis.SelectedDate.Value) > 0) {
          break;
        }
        lDatumList.Add(datum);
      }
      return lDatumList;
    }

    /// <summary>
    /// Checks run in order, and the first failure shows a message, focuses the field and returns
    /// false: employee number in single mode, start date, then the end date when a range is on. The
    /// end date must be strictly later than the start date, so equal dates fail. Multi-employee
    /// mode asks for confirmation with the employee count. Single mode asks before adding to
    /// entries that already exist for the employee on the start date. Early returns leave closing
    /// the connection to the caller's finally block.
    /// </summary>
    private bool myValidateBeforeUpdate(ref DataTable dtAusgewaehlteMa) {
      if (string.IsNullOrWhiteSpace(this.cbMaNr.Text) &&
                       this.cbAlleMa.IsChecked == false) {
        ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Mitarbeiter");
        this.cbMaName.Focus();
        return false;
      }

      if (this.tbDpDatum.SelectedDate.HasValue == false) {
        ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Datum");
        this.tbDpDatum.Focus();
        return false;
      }
      if (this.cbDatumBis.IsChecked == true) {
        if (this.tbDpDatumBis.SelectedDate.HasValue == false) {
          ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Datum bis");
          this.tbDpDatumBis.Focus();
          return false;
        }
        if (this.tbDpDatumBis.SelectedDate.Value.CompareTo(this.tbDpDatum.SelectedDate.Value) <= 0) {
          ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Datum bis");
          this.tbDpDatumBis.Focus();
          return false;
        }
      }
      if (this.cbAlleMa.IsChecked == true) {
        if (MessageBox.Show("Anlegen für " + dtAusgewaehlteMa.Rows.Count + " aktive Mitarbeiter?",
                     "Frage", MessageBoxButton.YesNo,
                      MessageBoxImage.Warning) == MessageBoxResult.No) {
          return false;
        }
      }
      if (this.cbAlleMa.IsChecked == false) {
        // A non-numeric number text throws here and ends up in mySpeichern's catch.
        long lMaNr = long.Parse(cbMaNr.Text);
        string strQry = Class_Sql_StdMitarbeiter.getQryCount() +
                        Class_Sql_StdMitarbeiter.getSqlWhere_MaNr_Datum(lMaNr, this.tbDpDatum.SelectedDate.Value);


        if (this.myLib.doGetCount(ClassStaticDB.getConnection(), (OleDbTransaction)null, strQry) > 0) {
          string strMsg = this.myMsg.myGetMsg(ClassFm.enumMsg.stdZettel_mehrfach_angelegen);
          if (MessageBox.Show(strMsg, "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No) {
            return false;
          }
        }
      }

      ClassStaticDB.closeConnection();
      return true;
    }


    /// <summary>
    /// Reads the grid through its realized row containers and cell contents, not through
    /// ItemsSource. The order and cost-center columns are read from ComboBox text, and the other
    /// columns from TextBlock text. Rows whose net-hours cell is empty are skipped. Validation
    /// stops at the first failing row: strMsg is set and the row turns red. When every row passes,
    /// rows with at least one of note, net or gross hours filled are returned.
    /// </summary>
    private List<ClassRow_DataGrid> myGetAndValidateDataGrid(ref string strMsg) {
      strMsg = string.Empty;

      List<ClassRow_DataGrid> gridList = new List<ClassRow_DataGrid>();

      string strType = typeof(DataGridComboBoxColumn).ToString();

      Dictionary<string, string> CheckList = new Dictionary<string, string>();
      IEnumerable<DataGridRow> DataGridRows = myGetDataGridRows(this.dataGridStdZettel);

      // A grid whose column count differs from kCOL_ANZAHL leads to an application shutdown,
      // because every column index below depends on that layout.
      if (kCOL_ANZAHL != dataGridStdZettel.Columns.Count) {
        strMsg = "Fehler beim Aufbereiten DataGrid im Speicher. StdZtl Neuanlage";
        ClassStaticMsg.doMessage(strMsg);
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
        ClassStaticMsg.doAppShutDown();
      }

      foreach (DataGridRow myrow in DataGridRows) {

        int i = DataGridRows.Count();

        if (myrow == null ||
             (myGetCell(ref dataGridStdZettel, myrow, 3).Content as TextBlock).Text.Length == 0) {
          continue;
        }
        ClassRow_DataGrid row = new ClassRow_DataGrid();

        char cTrenner = ' ';

        for (int iCol = 0; iCol < dataGridStdZettel.Columns.Count; iCol++) {
          string strVal = string.Empty;
          string strFirst = string.Empty;
          string strEdit;
          Type content;

          DataGridCell cell = myGetCell(ref dataGridStdZettel, myrow, iCol);
          if (cell == null) {
            strVal = string.Empty;
          }
          else {
            if (cell.Content != null) {
              content = cell.Content.GetType();
              strEdit = content.ToString();
            }

            if (cell.Content != null) {
              if (iCol == kCOL_AUFTRAG ||
                  iCol == kCOL_KOSTENSTELLE) {
                ComboBox cbCell = cell.Content as ComboBox;
                if (!string.IsNullOrEmpty(cbCell.Text)) {
                  strVal = cbCell.Text;
                }
              }
              else {
                TextBlock strCell = cell.Content as TextBlock;
                if (!string.IsNullOrEmpty(strCell.Text)) {
                  strVal = strCell.Text;
                }
              }
            }
          }
          switch (iCol) {
            case kCOL_ID:
              row.strID = strVal;
              break;
            case kCOL_AUFTRAG:
              // Only the first space-separated word is kept. For example, "1001 Montage" yields
              // "1001" as the order or cost-center number.
              string[] myWords = strVal.Split(cTrenner);
              row.DZtAftNr = myWords[0];
              break;
            case kCOL_KOSTENSTELLE:
              myWords = strVal.Split(cTrenner);
              row.DZtKstNr = myWords[0];
              break;
            case kCOL_NOTIZ:
              row.DZtNtz = strVal;
              break;
            case kCOL_STD_NETTO:
              row.DZtStd = strVal;
              break;
            case kCOL_STD_BRUTTO:
              row.DZtStdB = strVal;
              break;
            default:
              break;
          }
        }
        // Counts how many of note, net hours and gross hours are filled, to tell an empty row from
        // a partial one.
        Int16 iDefined = 0;
        if (!string.IsNullOrEmpty(row.DZtNtz)) {
          iDefined++;
        }
        if (!string.IsNullOrEmpty(row.DZtStd)) {
          iDefined++;
        }
        if (!string.IsNullOrEmpty(row.DZtStdB)) {
          iDefined++;
        }
        //---- Auftrag und Kost leer, aber arbeitszeit gefüllt ----
        if ((string.IsNullOrEmpty(row.DZtAftNr) || string.IsNullOrEmpty(row.DZtKstNr)) &&
            iDefined > 0) {
          strMsg = this.myMsg.myGetMsg(ClassFm.enumMsg.Auftrag_und_Kst_Mussfeld);
          myrow.Foreground = new SolidColorBrush(Colors.Red);
          this.dataGridStdZettel.Focus();
          break;
        }
        //---- Auftrag gefüllt, aber arbeitszeit leer ----
        if ((!string.IsNullOrEmpty(row.DZtAftNr) || !string.IsNullOrEmpty(row.DZtKstNr)) &&
            iDefined == 0) {
          strMsg = this.myMsg.myGetMsg(ClassFm.enumMsg.zeileUnvollstaendig);
          myrow.Foreground = new SolidColorBrush(Colors.Red);
          this.dataGridStdZettel.Focus();
          break;
        }
        // Resets a row that a previous save attempt marked red.
        myrow.Foreground = new SolidColorBrush(Colors.Black);
        string strValMsg;
        // myValiDateRow may replace the order number with "0" and sets the settlement date on the
        // row.
        if (iDefined > 0 && !myValiDateRow(ref row, out strValMsg)) {
          strMsg = strValMsg;
          myrow.Foreground = new SolidColorBrush(Colors.Red);
          break;
        }
        // Rows are compared by concatenating order, cost center and HZtDt. The second occurrence
        // of the same key stops validation.
        string doppelt = row.DZtAftNr + row.DZtKstNr + row.HZtDt;
        if (CheckList.ContainsKey(doppelt)) {
          strMsg = this.myMsg.myGetMsg(ClassFm.enumMsg.Doppelt_eingegeben);
          myrow.Foreground = new SolidColorBrush(Colors.Red);
          this.dataGridStdZettel.Focus();
          break;
        } else {
          CheckList.Add(doppelt, row.DZtAftNr);
        }
        if (iDefined > 0) {
          gridList.Add(row);
        }
      }
      return gridList;
    }

    /// <summary>
    /// Loads the order by its number, then runs myValidateAuftrag and myValidateKst, appending the
    /// number to their message. A productive order booked on a non-productive cost center asks
    /// OK/Cancel. Cancel fails the row, and OK keeps it with the order number set to "0". Net hours
    /// must then be present, convert to decimal and be at most 24: 24 passes and 25 fails. On
    /// success the order's settlement date is copied onto the row.
    /// </summary>
    private Boolean myValiDateRow(ref ClassRow_DataGrid row, out string msg) {
      msg = string.Empty;
      
      // ----  Standard-Auftrag  ----
      ClassAuftrag myAuft = new ClassAuftrag();
      Class_Sql_Auftrag.s_satz Auft_Satz = new Class_Sql_Auftrag.s_satz();
      Auft_Satz.keyAft = new Class_Sql_Auftrag.s_key();
      Auft_Satz.keyAft.strAftNr = row.DZtAftNr;
      myAuft.myLoadRecord_UniqeKey(Auft_Satz.keyAft);
      Auft_Satz = myAuft.myGetCurrentRecord();
      
      msg = myValidateAuftrag(ref myAuft, ref  Auft_Satz);
      if (!string.IsNullOrEmpty(msg)) {
        msg = msg + " Auftrags-Nr. " + Auft_Satz.keyAft.strAftNr;
        return false;
      }
      
      // ----  Standard-Kosten  ----
      ClassKostenstelle myKst = new ClassKostenstelle();
      
      msg = myValidateKst(ref myAuft, ref myKst, row.DZtKstNr);
      if (!string.IsNullOrEmpty(msg)) {
        msg = msg + " Kostenstelle " + row.DZtKstNr;
        return false;
      }
      
      if (myAuft.istAuftragProduktiv() && !myKst.istKstProduktiv()) {
        msg = this.myMsg.myGetMsg(ClassFm.enumMsg.Unproduktive_stunden);
        // The "$" placeholder in the message text is replaced by the order number.
        msg = msg.Replace("$", myAuft.myGetAftNr().ToString());
        if (MessageBox.Show(msg, "Hinweis", MessageBoxButton.OKCancel,
                                 MessageBoxImage.Exclamation) == MessageBoxResult.Cancel) {
          msg = this.myMsg.myGetMsg(ClassFm.enumMsg.Kostenstelle_nicht_produktiv);
          return false;
        }
        else {
          msg = string.Empty;
          row.DZtAftNr = "0";
        }
      }
      //---- Feld Stunden mussfeld ----
      if (string.IsNullOrWhiteSpace(row.DZtStd)) {
        msg = this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld) + " Arbeitszeit ";
        return false;
      }
      decimal mStunden = 0.00M;
      try {
        mStunden = Convert.ToDecimal(row.DZtStd);
      }
      catch (Exception ex) {
        msg = "Arbeitszeit - " + ex.Message;
        return false;
      }
      if (mStunden > 24) {
        msg = this.myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch) + " Arbeitszeit ";
        return false;
      }
      //----- Merke Abrechenbzeipunkt ----
      row.HZtDt_abgerechnetBericht = Auft_Satz.dtAftAbgBericht;
      return true;
    }
    /// <summary>
    /// Returns null when the order is acceptable, otherwise the message to show. An empty number
    /// fails, and so does a loaded record with an empty designation, both with the required-field
    /// message. A closed order fails outright. An order dated after the start date asks OK/Cancel,
    /// and Cancel fails with the "correct the date" message.
    /// </summary>
    private string myValidateAuftrag(ref ClassAuftrag myAuft, ref Class_Sql_Auftrag.s_satz auftSatz) {
      if (string.IsNullOrWhiteSpace(auftSatz.keyAft.strAftNr)) {
        return this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld);
      }
      //---- Gültiger Auftrag ----
      if (string.IsNullOrEmpty(auftSatz.StrAftBz)) {
        return this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld);
      }

      if (myAuft.istAuftragGeschlossen()) {
        return this.myMsg.myGetMsg(ClassFm.enumMsg.Auftrag_ist_geschlossen);
      }
      if (auftSatz.dtAftDt.CompareTo(this.tbDpDatum.SelectedDate.Value) > 0) {
        if (MessageBox.Show(this.myMsg.myGetMsg(ClassFm.enumMsg.AuftDatumGroesserStdDatum) + " - Auftrags-Nr. " + auftSatz.keyAft.strAftNr,
                            "Frage", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel) {
          return this.myMsg.myGetMsg(ClassFm.enumMsg.DatumKorrigieren);
        }
      }
      return null;
    }

    /// <summary>
    /// Returns null when the cost-center number parses and its record loads into myKst. A parse
    /// failure returns the exception text, and a missing record returns the "not present" message.
    /// </summary>
    private string myValidateKst(ref ClassAuftrag myAuft,
                                 ref ClassKostenstelle myKst, string strKstNr) {
      if (string.IsNullOrWhiteSpace(strKstNr)) {
        return this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld);
      }
      Class_Sql_Kostenstelle.s_key key = new Class_Sql_Kostenstelle.s_key();
      try {
        key.lKstNr = long.Parse(strKstNr);
      } catch (Exception e) {
        return e.Message;
      }
      if (!myKst.myLoadRecord_UniqeKey(key)) {
        return this.myMsg.myGetMsg(ClassFm.enumMsg.Arbeitsgang_nicht_vorhanden);
      }
      return null;
    }

    #region Init
    /// <summary>
    /// Sets the button text, preselects yesterday as the date and restores the "keep input" box
    /// from the setting, where "1" means checked. It loads both combo-column lists and hides the
    /// multi-employee selector until that mode is switched on.
    /// </summary>
    private void StundenZettel_Loaded(object sender, RoutedEventArgs e) {
      this.btnSpeichern.Content = ClassTool.doGetButtonTxt(true);
      this.tbDpDatum.SelectedDate = ClassTool.doGetYesterDay();
      this.cbEingabeBehalten.IsChecked = false;
      string strEingabeBehalten = ClassSettings.doGetValue(ClassSettings.enumSetting.StdEingabenBehalten);
      if (strEingabeBehalten.Length > 0 && strEingabeBehalten.Equals("1")) {
        this.cbEingabeBehalten.IsChecked = true;
      }
      myLoadCombBoxAuftrag();
      myLoadCombBoxKst();
      this.cbMehrereMa.Visibility = Visibility.Collapsed;
    }


    /// <summary>
    /// Reloads the current employee row from the number text. A parse or query error is shown and
    /// logged, and the previous row stays in place.
    /// </summary>
    private void myReadAndShowMa(string strMa) {
      try {
        Class_Sql_Mitarbeiter.s_key key = new Class_Sql_Mitarbeiter.s_key();
        key.lMaNr = long.Parse(strMa);
        string myQry = Class_Sql_Mitarbeiter.getSqlQry() + Class_Sql_Mitarbeiter.getSqlWhere(key);
        dtAktueller_Ma = myLib.doFillDataTable(ClassStaticDB.getConnection(), myQry, 1);
      } catch (Exception ex) {
        ClassStaticMsg.doMessage("Fehler beim Lesen Mitarbeiter", "ComboBox SelectionChanged");
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    private void StundenZettel_Unloaded(object sender, RoutedEventArgs e) {
      if (dtAktueller_Ma != null) {
        dtAktueller_Ma.Dispose();
      }
      if (dtMaNr_Alle != null) {
        dtMaNr_Alle.Dispose();
      }
    }
    #endregion Init

    #region Helper
    /// <summary>
    /// Gross hours are net hours times the employee's factor. For example, 8 hours with factor 1.25
    /// give 10. A decimal overflow during the multiplication yields 0, and so does a result above
    /// 32767, which also shows a message.
    /// </summary>
    private decimal myCalcBrutto(long lMaNr, decimal mNettoStd) {
      Class_Sql_Mitarbeiter.s_key keyMa = new Class_Sql_Mitarbeiter.s_key();
      ClassMitarbeiter myMitarbeiter = new ClassMitarbeiter();

      keyMa.lMaNr = lMaNr;
      myMitarbeiter.myLoadRecord_UniqeKey(keyMa);
      decimal mFaktor = myMitarbeiter.myGetMaFaktor();

      decimal mBruttoStd = 0;

      try {
        mBruttoStd = mNettoStd * mFaktor;
      } catch (Exception) {
        mBruttoStd = 0;
      }
      if (mBruttoStd > 32767) {
        ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Feld_zu_lang));
        mBruttoStd = 0;
      }

      return mBruttoStd;
    }
    /// <summary>
    /// Moves focus to the name box and rearms the jump to the first order cell. The grid is
    /// replaced with blank rows only when at least one row is selected.
    /// </summary>
    private void myPageClear() {
      this.cbMaName.Focus();
      bFocusOk = false;
      if (this.dataGridStdZettel.SelectedItems.Count == 0) {
        return;
      }
      this.dataGridStdZettel.ItemsSource = myLoadEmptyDataGrid(iGridRows);
    }


    private void myClearStatusbar() {
      this.statusbar_left.Text = string.Empty;
      this.statusbar_middle.Text = string.Empty;
      this.statusbar_right.Text = string.Empty;
      this.statusbar_left.Foreground = Brushes.Black;
      this.statusbar_middle.Foreground = Brushes.Black;
      this.statusbar_right.Foreground = Brushes.Black;
    }

    /// <summary>
    /// Depth-first search that returns the first visual of type T. It checks each child and then
    /// that child's descendants before moving on to the next sibling, and returns null when nothing
    /// matches.
    /// </summary>
    private static T myGetVisualChild<T>(Visual parent) where T : Visual {
      T child = default(T);

      for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++) {
        Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
        child = v as T;
        if (child == null) {
          child = myGetVisualChild<T>(v);
        }

        if (child != null) {
          break;
        }
      }
      return child;
    }
    //reference: http://www.codeproject.com/KB/grid/CustomPager_SL.aspx
    private static DataGridCell myGetCell(ref DataGrid grid, DataGridRow row, int column) {
      // A row whose cells presenter is not built yet is scrolled into view so WPF generates it,
      // and the search is retried. The cell is then the container at the given column index.
      if (row != null) {
        DataGridCellsPresenter presenter =
            myGetVisualChild<DataGridCellsPresenter>(row);

        if (presenter == null) {
          grid.ScrollIntoView(row, grid.Columns[column]);
          presenter = myGetVisualChild<DataGridCellsPresenter>(row);
        }

        return presenter.ItemContainerGenerator.ContainerFromIndex(column)
                   as DataGridCell;
      }
      else {
        return null;
      }
    }
    //reference: http://www.codeproject.com/KB/grid/CustomPager_SL.aspx
    public static IEnumerable<DataGridRow> myGetDataGridRows(DataGrid grid) {
      // Yields only rows that have a generated container. With row virtualization, rows that were
      // never realized are skipped, so callers see only rows that exist visually.
      var itemsSource = grid.ItemsSource as IEnumerable;

      if (itemsSource == null) {
        yield return null;
      }
      foreach (var item in itemsSource) {
        var row = grid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;

        if (row != null) {
          yield return row;
        }
      }
    }
    #endregion Helper

    #region DataGrid

    /// <summary>
    /// Tab pressed on the last column wraps to the order cell of the same row. Ctrl+Enter saves and
    /// marks the key handled. Plain Enter moves to the order cell of the selected row and refreshes
    /// the hours sum.
    /// </summary>
    private void dataGridStdZettel_KeyUp(object sender, KeyEventArgs e) {
      if (e.Key == Key.Tab) {
        int iRowIndex = dataGridStdZettel.SelectedIndex;
        if (dataGridStdZettel.CurrentCell.Column.DisplayIndex == kCOL_ANZAHL-1) {
          mySetFocusAuftrag(iRowIndex);
        }
        return;
      }
      if (e.Key == Key.Return) {
        if (e.Key == Key.Return &&
           (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))) {
          this.mySpeichern();
          e.Handled = true;
          return;
        }
        mySetFocusAuftrag(dataGridStdZettel.SelectedIndex);
        this.lblStunden.Content = this.myGetSummeStunden();
        return;
      }
    }
    /// <summary>
    /// Position Cursor to Auftrag.
    /// </summary>
    /// <param name="iRow"></param>
    private void mySetFocusAuftrag(int iRow) {
      // Setting the current cell and starting edit puts typing straight into the order combo of
      // that row.
      this.dataGridStdZettel.CurrentCell = new DataGridCellInfo(this.dataGridStdZettel.Items[iRow], dataGridStdZettel.Columns[kCOL_AUFTRAG]);
      this.dataGridStdZettel.BeginEdit();
    }
    /// <summary>
    /// Clears the sum label. On the first focus after load or clear, editing starts in the order
    /// cell of row 0.
    /// </summary>
    private void dataGridStdZettel_GotFocus(object sender, RoutedEventArgs e) {
      this.lblStunden.Content = string.Empty;
      if (bFocusOk == false) {
        this.mySetFocusAuftrag(0);
        bFocusOk = true;
      }
    }

    #endregion DataGrid


    #region ComboBox

    /// <summary>
    /// Errors are logged and shown, and the cost-center column keeps its previous items.
    /// </summary>
    private void myLoadCombBoxKst() {
      try {
        string strQry = this.myGetQryKst();
        KostenstelleListe = ClassTool.doLoadObservable(strQry);
        this.ComboBoxColumn_Kst.ItemsSource = KostenstelleListe;
      } catch (Exception ex) {
        ClassLogger.Log(MethodBase.GetCurrentMethod().Name,
                        "Unerwarteter Fehler", ex.Message);
        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
      }
    }

    /// <summary>
    /// Loads the order list used by the order column. An empty list shows a message with the
    /// customer number from kndKey but is still bound.
    /// </summary>
    private void myLoadCombBoxAuftrag() {
      try {
        StringBuilder strQry = this.myGetQryAuftraege();
        AuftragListe = ClassTool.doLoadListWithPipe(strQry.ToString());
        if (AuftragListe.Count == 0) {
          ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Kunde_ohne_Auftrage),
                                   "Kunden-Nr. " + kndKey.lKndNr);
        }
        this.ComboBoxColumn_Auft.ItemsSource = AuftragListe;
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name,
                                      "Unerwarteter Fehler", ex.Message);
        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
      }
    }

    /// <summary>
    /// Uses fixed filter flags and the customer number from kndKey, and sorts by order number.
    /// </summary>
    private StringBuilder myGetQryAuftraege() {
      ClassAuftrag myAuftrag = new ClassAuftrag();
      Boolean bAuftragsFilter = true;
      Boolean bKstAsItem = false;
      Boolean bKstAlsPrefix = false;

      StringBuilder myQry = myAuftrag.myGetQryAuftraegeNichtAbgerechnet(bAuftragsFilter, bKstAsItem,
                                                                        bKstAlsPrefix, kndKey.lKndNr);
        myQry.Append(Class_Sql_common.getSqlAscendingOrder("TAft.AftNr"));
      
      return myQry;
    }

    /// <summary>
    /// Cost-center keys, sorted by cost-center number.
    /// </summary>
    private string myGetQryKst() {
      string myQry = Class_Sql_Kostenstelle.getSqlQry_Key() +
                     Class_Sql_Kostenstelle.getSqlAscendingOrder("TKst.KstNr");
      return myQry;
    }
    #endregion ComboBox

    #region Kontrollen
    /// <summary>
    /// A new name selection clears any earlier save result or hint.
    /// </summary>
    private void cbMaName_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      this.myClearStatusbar();
    }
    private void tbDpDatum_LostFocus(object sender, RoutedEventArgs e) {
      this.isStdZettelVorhanden();
    }

    /// <summary>
    /// Shows a red hint in the status bar when entries already exist for the employee number and
    /// the start date, and clears the bar otherwise. It does nothing while a save has suspended it,
    /// or when the number or date is missing. Errors, including a non-numeric number, are only
    /// logged.
    /// </summary>
    private void isStdZettelVorhanden() {
      if (!this.bWarningIsStdZettelVorhanden) {
        return;
      }
      try {
        if (string.IsNullOrEmpty(this.cbMaNr.Text) ||
            this.tbDpDatum.SelectedDate.HasValue == false) {

          return;
        }
        long lMaNr = long.Parse(this.cbMaNr.Text);

        string strQry = Class_Sql_StdMitarbeiter.getQryCount() +
                        Class_Sql_StdMitarbeiter.getSqlWhere_MaNr_Datum(lMaNr, this.tbDpDatum.SelectedDate.Value);

        if (this.myLib.doGetCount(ClassStaticDB.getConnection(), (OleDbTransaction)null, strQry) > 0) {
          this.statusbar_left.Text = "Hinweis";
          this.statusbar_middle.Text = this.myMsg.myGetMsg(ClassFm.enumMsg.stdZettel_vorhanden);
          this.statusbar_right.Text = string.Empty;
          this.statusbar_left.Foreground = Brushes.Red;
          this.statusbar_middle.Foreground = Brushes.Red;
          this.statusbar_right.Foreground = Brushes.Red;
        }
        else {
          this.myClearStatusbar();
        }
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Enables saving only when the maintenance check passes. Otherwise saving is disabled and the
    /// license message is shown. cbAlleMa_Unchecked enables the button again without this check.
    /// </summary>
    private Boolean isBerechtigungOK() {
      ClassBerechtigung myLuser = new ClassBerechtigung();
      if (myLuser.istWartungJa()) {
        this.btnSpeichern.IsEnabled = true;
        return true;
      }
      this.btnSpeichern.IsEnabled = false;
      ClassStaticMsg.doMessage(myLuser.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
      return false;
    }

    /// <summary>
    /// Persists the "keep input" choice so StundenZettel_Loaded can restore it.
    /// </summary>
    private void cbEingabeBehalten_Checked(object sender, RoutedEventArgs e) {
      ClassSettings.doSetValue(ClassSettings.enumSetting.StdEingabenBehalten, "1");
    }
    private void cbEingabeBehalten_Unchecked(object sender, RoutedEventArgs e) {
      ClassSettings.doSetValue(ClassSettings.enumSetting.StdEingabenBehalten, "0");
    }

    private void cbDatumBis_Checked(object sender, RoutedEventArgs e) {
      this.tbDpDatumBis.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Clearing the end date as well makes a later range start from an empty end date.
    /// </summary>
    private void cbDatumBis_Unchecked(object sender, RoutedEventArgs e) {
      this.tbDpDatumBis.Visibility = Visibility.Hidden;
      this.tbDpDatumBis.SelectedDate = null;
    }
    #endregion Kontrollen

    #region Events und Helper Ma

        //---- easy hack / mehrfach in einem Click ----
    private void cbMehrfach_Click(object sender, RoutedEventArgs e) {
      // Rearms the jump to row 0's order cell for the next grid focus.
      bFocusOk = false;
    }
    /// <summary>
    /// Swaps the single-employee combo boxes for the multi-employee selector and runs the
    /// permission check, which may disable saving.
    /// </summary>
    private void cbAlleMa_Checked(object sender, RoutedEventArgs e) {
      this.cbMehrereMa.Visibility = Visibility.Visible;
      this.cbMaName.IsEnabled = false;
      this.cbMaNr.IsEnabled = false;
      this.cbMaName.Visibility = Visibility.Hidden;
      this.cbMaNr.Visibility = Visibility.Hidden;
      this.isBerechtigungOK();
    }
    private void cbAlleMa_Unchecked(object sender, RoutedEventArgs e) {
      this.cbMehrereMa.Visibility = Visibility.Collapsed;
      this.btnSpeichern.IsEnabled = true;
      this.cbMaName.IsEnabled = true;
      this.cbMaNr.IsEnabled = true;
      this.cbMaName.Visibility = Visibility.Visible;
      this.cbMaNr.Visibility = Visibility.Visible;
    }
    /// <summary>
    /// Delete is handled during tunneling, so no control on the page receives it, including the
    /// grid.
    /// </summary>
    private void StundenZettel_PreviewKeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Delete) {
        e.Handled = true;
      }
    }
    #endregion Events und Helper Ma
  }
}
