/*
 * Lets the user pick an employee who has not left and a date range, then loads that employee's
 * hour rows from the order table and the sub-order table into one DataTable shown in an editable
 * grid. Committed cell edits set the shared ClassStaticValues.BDataChanged flag. Saving turns only
 * rows whose RowState is Modified into records, recomputes gross hours where net hours changed,
 * and passes them to Class_Sql_update.myUpdate_StdZtl. Save depends on a prior load: it uses
 * dtStdZettel, lMaNrAngezeigt and mMaFaktor from the last load, not the current combo box or date
 * pickers. A successful save reloads the page, which clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace QuadaRix.Pages {
  using QuadaRix.SQL;
  using QuadaRix.db;

  /// <summary>
  /// Gebuchte Stunden eines Mitarbeiters in einem Zeitraum ändern: Stunden und Notiz je Zeile.
  /// Gespeichert wird über Class_Sql_update.myUpdate_StdZtl (Summen je Auftrag werden
  /// nachgeführt, Zeilen mit 0 Stunden gelöscht).
  /// </summary>
  public partial class PageStdZettelBearbeiten : Page {
    #region Variablen
    private gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();
    private ClassFm myMsg = new ClassFm();
    /// <summary>
    /// Table bound to the grid. Each load replaces it and disposes the previous one. It stays null
    /// until the first load, and while it is null mySpeichern returns at once.
    /// </summary>
    private DataTable dtStdZettel;
    /// <summary>
    /// Employee number of the rows on screen. Save writes this number, so picking another name in
    /// the combo box after loading does not move rows to that employee.
    /// </summary>
    private long lMaNrAngezeigt;
    /// <summary>
    /// Multiplier from net to gross hours for the shown employee, read from the employee record on
    /// each load and 1 before any load. Example: factor 1.25 and 8 net hours give 10 gross hours.
    /// </summary>
    private decimal mMaFaktor = 1;
    #endregion Variablen

    public PageStdZettelBearbeiten() {
      try {
        InitializeComponent();
        // Zahlen und Datum im Grid in der Sprache des Anwenders
        this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
        myBindComboBoxMa();
      } catch (Exception ex) {
        // Constructor errors are logged and shown but not rethrown, so the page still opens,
        // possibly with an empty employee list.
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
      }
    }

    #region Init
    private void StdZettelBearbeiten_Loaded(object sender, RoutedEventArgs e) {
      this.btnSpeichern.Content = ClassTool.doGetButtonTxt(false);
      // The default range runs from ClassTool.doGetYesterDay to today's date with no time part.
      this.dpDatumVon.SelectedDate = ClassTool.doGetYesterDay();
      this.dpDatumBis.SelectedDate = DateTime.Now.Date;
      this.cbMaName.Focus();
    }

    private void myBindComboBoxMa() {
      // Lists only employees not marked as left, ordered by surname. The combo box shows kMaNNm
      // and yields kMaNr, which btnAnzeigen_Click converts to long.
      string strQry = Class_Sql_Mitarbeiter.getSqlQry_ConcatName()
                      + Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden()
                      + Class_Sql_common.getSqlAscendingOrder(Class_Sql_Mitarbeiter.kMaNNm);
      DataTable dt = myLib.doFillDataTable(ClassStaticDB.getConnection(), strQry);
      ClassStaticDB.closeConnection();
      this.cbMaName.ItemsSource = dt.DefaultView;
      this.cbMaName.DisplayMemberPath = Class_Sql_Mitarbeiter.kMaNNm;
      this.cbMaName.SelectedValuePath = Class_Sql_Mitarbeiter.kMaNr;
    }
    #endregion Init

    #region Events
    private void btnAnzeigen_Click(object sender, RoutedEventArgs e) {
      if (this.cbMaName.SelectedValue == null) {
        ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Mitarbeiter");
        this.cbMaName.Focus();
        return;
      }
      // Both dates are required because myLoadStdZettel reads SelectedDate.Value without checking
      // it.
      if (!this.dpDatumVon.SelectedDate.HasValue || !this.dpDatumBis.SelectedDate.HasValue) {
        ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Datum");
        return;
      }
      this.myLoadStdZettel(Convert.ToInt64(this.cbMaName.SelectedValue));
    }

    private void dataGridStdZettel_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e) {
      // Only committed edits set the flag. An edit cancelled with Escape leaves it unchanged.
      if (e.EditAction == DataGridEditAction.Commit) {
        ClassStaticValues.BDataChanged = true;
      }
    }

    private void btnSpeichern_Click(object sender, RoutedEventArgs e) {
      // Commits a pending row edit first. Otherwise a value still sitting in an edit cell would
      // not reach the DataTable, and its row would not be Modified when mySpeichern scans.
      this.dataGridStdZettel.CommitEdit(DataGridEditingUnit.Row, true);
      this.mySpeichern();
    }
    #endregion Events

    #region Laden und Speichern
    /// <summary>
    /// Zeilen des Mitarbeiters aus Aufträgen und Unteraufträgen, die nicht abgerechnet sind.
    /// </summary>
    private void myLoadStdZettel(long lMaNr) {
      try {
        this.mainGrid.Cursor = Cursors.Wait;
        string strVon = myLib.doGetDbDate(this.dpDatumVon.SelectedDate.Value);
        string strBis = myLib.doGetDbDate(this.dpDatumBis.SelectedDate.Value);

        OleDbConnection myConn = ClassStaticDB.getConnection();
        DataTable dt = myLib.doFillDataTable(myConn,
                          Class_SQL_Join.get_Select_StdZtl(Class_Sql_AuftragAllg.kTAB_AUFTRAG, lMaNr, strVon, strBis, DateTime.Now, false));
        // Merge appends the sub-order rows to the order rows, so one grid and one save loop handle
        // both tables.
        dt.Merge(myLib.doFillDataTable(myConn,
                          Class_SQL_Join.get_Select_StdZtl(Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG, lMaNr, strVon, strBis, DateTime.Now, false)));
        // Marks every loaded row Unchanged so its Original version holds the loaded value. After
        // this, Modified and the Original comparison in mySpeichern reflect only user edits.
        dt.AcceptChanges();

        ClassMitarbeiter myMitarbeiter = new ClassMitarbeiter();
        Class_Sql_Mitarbeiter.s_key keyMa = new Class_Sql_Mitarbeiter.s_key();
        keyMa.lMaNr = lMaNr;
        myMitarbeiter.myLoadRecord_UniqeKey(keyMa);
        this.mMaFaktor = myMitarbeiter.myGetMaFaktor();
        ClassStaticDB.closeConnection();

        if (this.dtStdZettel != null) {
          this.dtStdZettel.Dispose();
        }
        this.dtStdZettel = dt;
        this.lMaNrAngezeigt = lMaNr;
        // The sort affects only the view: by date, then by order number. Rows keeps load order,
        // and save iterates Rows.
        this.dtStdZettel.DefaultView.Sort = dt.Columns[Class_SQL_Join.kCOL_StdDatum].ColumnName + ", "
                                          + dt.Columns[Class_SQL_Join.kCOL_StdAftNr].ColumnName;
        this.dataGridStdZettel.ItemsSource = this.dtStdZettel.DefaultView;
        this.btnSpeichern.IsEnabled = this.dtStdZettel.Rows.Count > 0;
        this.statusbar_left.Text = this.dtStdZettel.Rows.Count > 0 ? string.Empty : this.myMsg.myGetMsg(ClassFm.enumMsg.Keine_Daten);
        this.statusbar_right.Text = string.Empty;
        // Sums net hours and skips nulls. Rows of 7.5 and 0.5 show "8.00" in the current culture's
        // format. The sum is computed only on load, so it shows edits only after a save has
        // reloaded the page.
        this.lblStunden.Content = "Summe Arbeitszeit: "
                                  + this.dtStdZettel.Rows.Cast<DataRow>().Where(r => !r.IsNull(Class_SQL_Join.kCOL_StdStdNetto))
                                    .Sum(r => Convert.ToDecimal(r[Class_SQL_Join.kCOL_StdStdNetto])).ToString("N2") + " Stunden";
        ClassStaticValues.BDataChanged = false;
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
      } finally {
        ClassStaticDB.closeAllConnections();
        this.mainGrid.Cursor = Cursors.Arrow;
      }
    }

    private void mySpeichern() {
      if (this.dtStdZettel == null) {
        return;
      }
      try {
        this.mainGrid.Cursor = Cursors.Wait;
        List<Class_Sql_StdZtl_Columns.s_satz> listAendern = new List<Class_Sql_StdZtl_Columns.s_satz>();
        List<Class_Sql_StdZtl_Columns.s_satz> listAnlegen = new List<Class_Sql_StdZtl_Columns.s_satz>();

        foreach (DataRow row in this.dtStdZettel.Rows) {
          // Unchanged rows are not sent, so only rows the user edited are written.
          if (row.RowState != DataRowState.Modified) {
            continue;
          }
          Class_Sql_StdZtl_Columns.s_satz satz = new Class_Sql_StdZtl_Columns.s_satz();
          satz.keyID.lID = Convert.ToInt64(row[Class_SQL_Join.kCOL_StdID]);
          satz.keyAuft.lHZtMaNr = this.lMaNrAngezeigt;
          satz.keyAuft.strDZtAftNr = row[Class_SQL_Join.kCOL_StdAftNr].ToString();
          satz.keyAuft.lDZtKstNr = Convert.ToInt64(row[Class_SQL_Join.kCOL_StdKstNr]);
          satz.keyAuft.dtHZtDt = Convert.ToDateTime(row[Class_SQL_Join.kCOL_StdDatum]);
          satz.StrDZtNtz = row[Class_SQL_Join.kCOL_StdNtz].ToString();
          // A null hours cell is sent as 0.
          satz.sDZtStd.mDZtStd = row.IsNull(Class_SQL_Join.kCOL_StdStdNetto) ? 0 : Convert.ToDecimal(row[Class_SQL_Join.kCOL_StdStdNetto]);
          satz.sDZtStd.mDZtStdB = row.IsNull(Class_SQL_Join.kCOL_StdStdBrutto) ? 0 : Convert.ToDecimal(row[Class_SQL_Join.kCOL_StdStdBrutto]);
          satz.dtAuftAbgBericht = row.IsNull(Class_SQL_Join.kCOL_AuftAbgBericht) ? ClassTool.doGetEmptyDate()
                                                                                 : Convert.ToDateTime(row[Class_SQL_Join.kCOL_AuftAbgBericht]);
          // More than 24 net hours in any row ends the whole save before anything is written, and
          // rows already collected are dropped too. For example, 25 hours on one row shows a
          // message naming its order and date.
          if (satz.sDZtStd.mDZtStd > 24) {
            ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch) + " Arbeitszeit ",
                                     "Auftrag " + satz.keyAuft.strDZtAftNr + " " + satz.keyAuft.dtHZtDt.ToShortDateString());
            return;
          }
          // geänderte Stunden: brutto wie bei der Erfassung mit dem Faktor des Mitarbeiters
          if (!row[Class_SQL_Join.kCOL_StdStdNetto].Equals(row[Class_SQL_Join.kCOL_StdStdNetto, DataRowVersion.Original])) {
            satz.sDZtStd.mDZtStdB = satz.sDZtStd.mDZtStd * this.mMaFaktor;
          }
          listAendern.Add(satz);
        }

        if (listAendern.Count == 0) {
          return;
        }

        // Placeholder that myUpdate_StdZtl fills through ref with the error to show when it fails.
        Exception ex = new Exception();
        Class_Sql_update sqlUpdate = new Class_Sql_update();
        // Success is reported as myRC.newMaster. listAnlegen is always empty here. The reload
        // replaces the edited table with fresh database values.
        if (sqlUpdate.myUpdate_StdZtl(ref listAendern, ref listAnlegen, ref ex) == gh_lib.ClassMyLib.myRC.newMaster) {
          this.myLoadStdZettel(this.lMaNrAngezeigt);
          this.statusbar_left.Text = "OK";
          this.statusbar_right.Text = this.myMsg.myGetMsg(ClassFm.enumMsg.Satz_geaendert_anzahl) + listAendern.Count;
        } else {
          ClassStaticMsg.doMessage(ex.Message, "Fehler beim Ändern");
          ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        }
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
      } finally {
        ClassStaticDB.closeAllConnections();
        this.mainGrid.Cursor = Cursors.Arrow;
      }
    }
    #endregion Laden und Speichern
  }
}
