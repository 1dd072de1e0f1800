/*
 * Shows open web-entered hours grouped per employee and day in the upper grid. Selecting a row
 * loads that day's detail rows and filters them in memory to open statuses entered under the
 * current Windows user name. Taking over builds one time-sheet record per visible detail row,
 * inserts them with myInsert_StdZtl, then sets the status of those web rows to Erledigt_2 and
 * reloads. dtDetails links selection and take-over: myUebernehmen books exactly the rows left
 * visible by the filter set in myLoadDetails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace QuadaRix.Pages {
  using QuadaRix.Container;
  using QuadaRix.SQL;
  using QuadaRix.db;

  /// <summary>
  /// Im Web erfasste Stunden (Tabelle StdWeb) je Mitarbeiter und Tag anzeigen und in die
  /// Stundenzettel übernehmen; übernommene Zeilen erhalten den Status Erledigt_2.
  /// </summary>
  public partial class PageStdZettel_Import : Page {
    #region Variablen
    private gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();
    private ClassFm myMsg = new ClassFm();
    /// <summary>
    /// Detail rows of the selected summary row. It is replaced, and the old table disposed, on each
    /// selection, and myUebernehmen reads its filtered DefaultView.
    /// </summary>
    private DataTable dtDetails;
    #endregion Variablen

    public PageStdZettel_Import() {
      InitializeComponent();
      this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
      this.lblHeader.Text = ClassKonstanten.kGRP_HDR_WEB_STD;
    }

    #region Events
    private void StdZettelImport_Loaded(object sender, RoutedEventArgs e) {
      this.myLoadWebStd();
    }

    private void btnAktualisieren_Click(object sender, RoutedEventArgs e) {
      this.myLoadWebStd();
    }

    private void dataGridWebStd_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      // The selection is null after a reload replaces the list, which disables the take-over
      // button.
      DtoRowWebStd rowWebStd = this.dataGridWebStd.SelectedItem as DtoRowWebStd;
      this.btnUebernehmen.IsEnabled = rowWebStd != null;
      if (rowWebStd != null) {
        this.myLoadDetails(rowWebStd);
      }
    }

    private void btnUebernehmen_Click(object sender, RoutedEventArgs e) {
      DtoRowWebStd rowWebStd = this.dataGridWebStd.SelectedItem as DtoRowWebStd;
      if (rowWebStd != null) {
        this.myUebernehmen(rowWebStd);
      }
    }
    #endregion Events

    #region Laden
    /// <summary>
    /// Offene Web-Einträge (Status Neu_0 oder Bearbeitung_1) je Mitarbeiter und Tag.
    /// </summary>
    private void myLoadWebStd() {
      try {
        this.mainGrid.Cursor = Cursors.Wait;
        OleDbConnection myConn = ClassStaticDB.getConnection();
        // Copies each joined row into a DtoRowWebStd, with null hours becoming 0. The grid then
        // binds to the list, so the table can be disposed right after.
        DataTable dt = myLib.doFillDataTable(myConn, Class_Sql_Mitarbeiter.getSqlJoinStdWebQry());
        List<DtoRowWebStd> listWebStd = new List<DtoRowWebStd>();
        foreach (DataRow row in dt.Rows) {
          listWebStd.Add(new DtoRowWebStd() {
            LMaNr = Convert.ToInt64(row[Class_Sql_Mitarbeiter.kMaNr]),
            StrMaNNm = row[Class_Sql_Mitarbeiter.kMaNNm].ToString(),
            StrMaVNm = row[Class_Sql_Mitarbeiter.kMaVNm].ToString(),
            StrMaMailadrHandwerker = row[Class_Sql_Mitarbeiter.kMaMailadrHandwerker].ToString(),
            StrMaWebBenutzer = row[Class_Sql_Mitarbeiter.kMaWebBenutzer].ToString(),
            DtHZtDt = Convert.ToDateTime(row[Class_Sql_StdWeb.kHZtDt]),
            MDZtStd = row.IsNull(Class_Sql_StdWeb.kDZtStd) ? 0 : Convert.ToDecimal(row[Class_Sql_StdWeb.kDZtStd]),
            StrEintraege = row[Class_Sql_StdWeb.kEINTRAEGE].ToString()
          });
        }
        dt.Dispose();
        this.dataGridWebStd.ItemsSource = listWebStd;
        // Clears the detail grid and disables take-over, because the new list has no selection
        // yet.
        this.dataGridDetails.ItemsSource = null;
        this.btnUebernehmen.IsEnabled = false;

        // Counts new entries over the same open connection, before the finally block closes it.
        int iNeu = myLib.doGetCount(myConn, null, Class_Sql_StdWeb.getQryCount() + Class_Sql_StdWeb.getWhereWebNeu());
        this.statusbar_left.Text = "Neue Einträge: " + iNeu;
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
      } finally {
        ClassStaticDB.closeConnection();
        this.mainGrid.Cursor = Cursors.Arrow;
      }
    }

    /// <summary>
    /// Die noch offenen Zeilen des Tages, die dieser Windows-Benutzer eingespielt hat: nur deren
    /// Status setzt getSqlUpdStatusForWinUser.
    /// </summary>
    private void myLoadDetails(DtoRowWebStd rowWebStd) {
      try {
        // Reads the web rows that belong to the selected summary row.
        DataTable dt = myLib.doFillDataTable(ClassStaticDB.getConnection(),
                                             Class_Sql_StdWeb.getSqlQry() + Class_Sql_StdWeb.getWhereZuUebernahme(rowWebStd));
        ClassStaticDB.closeConnection();
        // The filter runs in memory. It keeps status Neu_0 or Bearbeitung_1, compared as enum
        // names, and entries whose Windows user equals the current one. Apostrophes are doubled so
        // a user name containing one does not break the filter expression.
        dt.DefaultView.RowFilter = "(" + Class_Sql_StdWeb.kSTATUS + " = '" + Class_Sql_StdWeb.enumStatus.Neu_0 + "' OR "
                                 + Class_Sql_StdWeb.kSTATUS + " = '" + Class_Sql_StdWeb.enumStatus.Bearbeitung_1 + "') AND "
                                 + Class_Sql_StdWeb.kWINDOWSBENUTZER + " = '" + Environment.UserName.Replace("'", "''") + "'";
        if (this.dtDetails != null) {
          this.dtDetails.Dispose();
        }
        this.dtDetails = dt;
        this.dataGridDetails.ItemsSource = dt.DefaultView;
        this.statusbar_right.Text = string.Empty;
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
      }
    }
    #endregion Laden

    #region Übernehmen
    /// <summary>
    /// Bucht die angezeigten Zeilen in einer Transaktion (StdZtl, TStdZtlH, TStdZtlD) und setzt
    /// danach ihren Status auf Erledigt_2.
    /// </summary>
    private void myUebernehmen(DtoRowWebStd rowWebStd) {
      try {
        this.mainGrid.Cursor = Cursors.Wait;
        // With no visible detail rows nothing is written. The return still passes through finally,
        // which resets the cursor.
        if (this.dtDetails == null || this.dtDetails.DefaultView.Count == 0) {
          ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Keine_Daten), "Web-Stundenzettel");
          return;
        }

        List<Class_Sql_StdZtl_Columns.s_satz> listStdZettel = new List<Class_Sql_StdZtl_Columns.s_satz>();
        // Iterates the filtered view, not the table, so rows of other users or of closed status
        // are never booked.
        foreach (DataRowView row in this.dtDetails.DefaultView) {
          Class_Sql_StdZtl_Columns.s_satz satz = new Class_Sql_StdZtl_Columns.s_satz();
          // Employee and date come from the selected summary row, not from the detail row.
          satz.keyAuft.lHZtMaNr = rowWebStd.LMaNr;
          satz.keyAuft.dtHZtDt = rowWebStd.DtHZtDt;
          satz.keyAuft.strDZtAftNr = row[Class_Sql_StdWeb.kDZtAftNr].ToString();
          satz.keyAuft.lDZtKstNr = Convert.ToInt64(row[Class_Sql_StdWeb.kDZtKstNr]);
          satz.StrDZtNtz = row[Class_Sql_StdWeb.kDZtNtz].ToString();
          satz.sDZtStd.mDZtStd = row.Row.IsNull(Class_Sql_StdWeb.kDZtStd) ? 0 : Convert.ToDecimal(row[Class_Sql_StdWeb.kDZtStd]);
          satz.sDZtStd.mDZtStdB = row.Row.IsNull(Class_Sql_StdWeb.kDZtStdB) ? 0 : Convert.ToDecimal(row[Class_Sql_StdWeb.kDZtStdB]);

          // Abrechnungsdatum für Berichte des Auftrags, wie bei der Erfassung
          ClassAuftrag myAuft = new ClassAuftrag();
          Class_Sql_AuftragAllg.s_key keyAft = new Class_Sql_AuftragAllg.s_key();
          keyAft.strAftNr = satz.keyAuft.strDZtAftNr;
          // Looks up the order once per detail row. If the order is not found, the billing date is
          // ClassTool.doGetEmptyDate().
          satz.dtAuftAbgBericht = myAuft.myLoadRecord_UniqeKey(keyAft) ? myAuft.myGetCurrentRecord().dtAftAbgBericht
                                                                         : ClassTool.doGetEmptyDate();
          listStdZettel.Add(satz);
        }

        Exception ex = new Exception();
        Class_Sql_update sqlUpdate = new Class_Sql_update();
        // Insert success is reported as myRC.newMaster. On failure the statuses are not touched,
        // so the web rows stay open and appear again.
        if (sqlUpdate.myInsert_StdZtl(ref listStdZettel, ref ex) != gh_lib.ClassMyLib.myRC.newMaster) {
          ClassStaticMsg.doMessage(ex.Message, "Fehler beim Anlegen");
          ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
          return;
        }

        // Runs only after the insert succeeded. If this update fails, the message and log entry do
        // not undo the insert, and the list is reloaded either way.
        string strSqlUpd = Class_Sql_StdWeb.getSqlUpdStatusForWinUser(ref rowWebStd, Class_Sql_StdWeb.enumStatus.Erledigt_2.ToString());
        if (sqlUpdate.myUpdate(Class_Sql_StdWeb.getSqlQry(), strSqlUpd, ref ex) != gh_lib.ClassMyLib.myRC.ok) {
          ClassStaticMsg.doMessage(ex.Message, "Status Web-Stundenzettel");
          ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        }

        this.myLoadWebStd();
        // Counts the records handed to the insert, not the web rows whose status changed.
        this.statusbar_right.Text = this.myMsg.myGetMsg(ClassFm.enumMsg.Satz_angelegt_anzahl) + listStdZettel.Count;
      } catch (Exception ex) {
        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
        ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
      } finally {
        ClassStaticDB.closeAllConnections();
        this.mainGrid.Cursor = Cursors.Arrow;
      }
    }
    #endregion Übernehmen
  }
}
