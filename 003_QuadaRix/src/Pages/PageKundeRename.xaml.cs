/*
 * Renames a customer number from a WPF page. The user enters the current number, a new number and
 * at least a first or last name, and saving loads the stored record, refuses a new number that is
 * already used, and calls the rename. An optional grid lists all customers by number, descending.
 * Picking a row or leaving the number box loads that customer into the fields. The grid is loaded
 * at page load when the stored setting is "1", and otherwise on demand by the load button, the
 * checkbox or the name filter; after a rename it is patched in place rather than reloaded.
 */
using gh_lib;
using System;
using System.Data;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Pages
{
    public partial class PageKundeRename : Page
    {
        private ClassMyLib myLib = new ClassMyLib();
        private ClassFm myMsg = new ClassFm();
        /// <summary>
        /// Used by the lookups, the duplicate checks and the rename; myLoadRecord_UniqeKey loads a
        /// record into it and myGetCurrentRecord reads that record back, so the two are always
        /// called in that order.
        /// </summary>
        private ClassKunde myKunde = new ClassKunde();
        private DateTime myEmptyDate = ClassTool.doGetEmptyDate();
        /// <summary>
        /// Whole customer table behind the grid. It stays null until myFillDataGrid succeeds, which
        /// gives it KndNr as primary key so rows can be found by number.
        /// </summary>
        private DataTable dtKunde = null;
        /// <summary>
        /// A null view means the grid was never loaded; myInsertDataGrid, myPageClear and
        /// myRowFilterKdname check this before touching it.
        /// </summary>
        private DataView dvKunde = null;
        private ValidateKunde validKunde = new ValidateKunde();

        public PageKundeRename()
        {
            InitializeComponent();

            // Bindings in the page's XAML resolve against validKunde.
            this.DataContext = validKunde;
        }

        /// <summary>
        /// Checks only that fields are filled, in order: old number, new number, then a name. The
        /// first failure shows its message, focuses that box and returns false. Whether the numbers
        /// parse is checked later in myCopyWindowToSatz.
        /// </summary>
        private bool myValidateBeforeUpdate()
        {
            if (string.IsNullOrWhiteSpace(tbKdNr.Text))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Kunden-Nr.");
                tbKdNr.Focus();
                return false;
            }

            if (string.IsNullOrWhiteSpace(tbKdNrNeu.Text))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Kunden-Nr. neu");
                tbKdNrNeu.Focus();
                return false;
            }

            // The check fails only when both names are blank; either one alone is enough.
            if (string.IsNullOrWhiteSpace(tbVorname.Text) && string.IsNullOrWhiteSpace(tbNachname.Text))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Name_fehlt), "Vorname oder Nachname");
                tbNachname.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses both numbers, loads the stored record by the old number, and then overwrites its
        /// names and remark with the window's text. It returns false after a message for an
        /// unparsable number, a customer that is not found, or customer 0. Any other exception is
        /// logged and rethrown to myUmbenennen.
        /// </summary>
        private bool myCopyWindowToSatz(ref Class_Sql_Kunde.s_satz satz, ref Class_Sql_Kunde.s_key newKey)
        {
            try
            {
                try
                {
                    // long.Parse throws on input such as "12a" or on a value beyond the long
                    // range; the catch turns either case into a message and false.
                    satz.keyKnd.lKndNr = long.Parse(tbKdNr.Text);
                    newKey.lKndNr = long.Parse(tbKdNrNeu.Text);
                }
                catch (Exception e1)
                {
                    ClassStaticMsg.doMessage(e1.Message, "Kunden-Nr.");
                    return false;
                }
                if (!myKunde.myLoadRecord_UniqeKey(satz.keyKnd))
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Kunde_nicht_vorhanden), "Kunden-Nr. " + satz.keyKnd.lKndNr);
                    tbKdNr.Focus();
                    return false;
                }
                // satz is replaced whole by the stored record, so only the three fields set below
                // come from the window, and its key stays the old number.
                satz = myKunde.myGetCurrentRecord();
                // Customer number 0 may not be renamed.
                if (satz.keyKnd.lKndNr == 0)
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Kunde_0_nicht_umbenennen), "Kunden-Nr. " + satz.keyKnd.lKndNr);
                    tbKdNr.Focus();
                    return false;
                }
                satz.StrKndVNm = tbVorname.Text;
                satz.StrKndNNm = tbNachname.Text;
                satz.StrKndBmk = tbBem.Text;

                return true;
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                throw;
            }
        }

        /// <summary>
        /// Patches the grid after a rename. It queries the row for the key now in satz, imports it
        /// into dtKunde and removes the row for lOldKdNr. When the grid was never loaded it does
        /// nothing, and unless exactly one row comes back the table is left unchanged.
        /// </summary>
        private void myInsertDataGrid(ref Class_Sql_Kunde.s_satz satz, long lOldKdNr)
        {
            try
            {
                if (dvKunde == null)
                {
                    return;
                }
                string strSql = Class_Sql_Kunde.getSqlQry() + Class_Sql_Kunde.getSqlWhere(satz.keyKnd);
                DataTable dtTmp = myLib.doFillDataTable(ClassStaticDB.getConnection(), null, strSql, 1);
                ClassStaticDB.closeConnection();
                try
                {
                    if (dtTmp.Rows.Count == 1)
                    {
                        // The new row is imported before the old one is removed. The view sorts by
                        // KndNr DESC, so the imported row shows up at its number's place.
                        dtKunde.ImportRow(dtTmp.Rows[0]);
                        // Rows.Find searches by the primary key set in myFillDataGrid. Errors here
                        // are only logged, so a failed patch never undoes the rename.
                        DataRow dr = dtKunde.Rows.Find(lOldKdNr);
                        if (dr != null)
                        {
                            dtKunde.Rows.Remove(dr);
                        }
                    }
                }
                catch (Exception e2)
                {
                    ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, "Fehler beim Insert DataGrid. Kunde: " + satz.keyKnd.lKndNr, e2.Message);
                }
                dtTmp.Dispose();

                return;
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                throw;
            }
        }

        /// <summary>
        /// The checkbox is cleared first, so any setting other than "1", including an empty one,
        /// leaves it unchecked with the load button enabled. With "1" the grid is loaded at once
        /// and the load button is disabled.
        /// </summary>
        private void KundeRename_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ClassKunde myKunde = new ClassKunde();

                cbLoadKdDataGridStart.IsChecked = false;
                string strKdTb = ClassSettings.doGetValue(ClassSettings.enumSetting.KdTabelleLaden);
                if (strKdTb.Length > 0)
                {
                    if (strKdTb.Equals("1"))
                    {
                        cbLoadKdDataGridStart.IsChecked = true;
                        myFillDataGrid();
                        btnLaden.IsEnabled = false;
                    }
                    else
                    {
                        btnLaden.IsEnabled = true;
                    }
                }
                else
                {
                    btnLaden.IsEnabled = true;
                }
                tbKdNr.Focus();
            }
            catch (Exception e1)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e1.Message);
            }
        }

        /// <summary>
        /// Loads all customers by descending KndNr, sets KndNr as the primary key for
        /// myInsertDataGrid, wraps the table in a view sorted the same way and binds the grid.
        /// Errors are logged and shown. When the load itself fails, dvKunde keeps its previous
        /// value, which is null on a first load.
        /// </summary>
        private void myFillDataGrid()
        {
            try
            {
                mainGrid.Cursor = Cursors.Wait;

                string sqlQry = Class_Sql_Kunde.getSqlQry() + Class_Sql_common.getSqlDescendingOrder("KndNr");
                dtKunde = myLib.doFillDataTable(ClassStaticDB.getConnection(), sqlQry);
                ClassStaticDB.closeConnection();
                // zum suchen in der Tabelle
                dtKunde.PrimaryKey = new DataColumn[] { dtKunde.Columns["KndNr"] };

                dvKunde = new DataView(dtKunde);
                dvKunde.Sort = "KndNr DESC";
                dataGridKunde.DataContext = dvKunde;

            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                ClassStaticMsg.doMessage(e.Message, "Unerwarteter Fehler");
            }
            finally
            {
                mainGrid.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Every exception from the rename ends here as a message. The finally block closes all
        /// connections, whichever path was taken.
        /// </summary>
        private void btnSpeichern_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                myUmbenennen();
            }
            catch (Exception e1)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e1.Message);
                ClassStaticMsg.doMessage(e1.Message, "Unerwarteter Fehler");
            }
            finally
            {
                ClassStaticDB.closeAllConnections();
            }
        }

        /// <summary>
        /// Runs the rename in steps: validate, read the window into a record, check the new number,
        /// rename, clear the page, report, patch the grid. Each early return leaves the entered
        /// values in place for correction. The connection opened first is closed in the finally
        /// block.
        /// </summary>
        private void myUmbenennen()
        {
            try
            {
                ClassStaticDB.getConnection();

                if (!myValidateBeforeUpdate())
                {
                    return;
                }
                Class_Sql_Kunde.s_satz satz = new Class_Sql_Kunde.s_satz();
                Class_Sql_Kunde.s_key newKey = new Class_Sql_Kunde.s_key();
                Exception e1 = new Exception();
                if (!myCopyWindowToSatz(ref satz, ref newKey))
                {
                    return;
                }
                // The old number is saved before myRename, which receives satz by ref, so the
                // status bar and the grid patch can still use it.
                long oldKdNr = satz.keyKnd.lKndNr;

                // A count above zero means the new number already belongs to a customer, so the
                // rename is refused.
                if (myKunde.myChkDuplicateKey(ref newKey) > 0)
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Kunde_vorhanden), "Kunden-Nr. neu " + newKey.lKndNr.ToString());
                    tbKdNrNeu.Focus();
                    return;
                }

                if (myKunde.myRename(ref satz, newKey) != ClassMyLib.myRC.Ok)
                {
                    string strMsg = "Fehler beim Ändern der SQL-Tabelle TKnd";
                    ClassStaticMsg.doMessage(e1.Message, strMsg);
                    ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, strMsg, e1.Message);
                    return;
                }
                // Clearing also resets the view's row filter, so a renamed customer hidden by the
                // name filter can be seen again.
                myPageClear();

                statusbar_left.Text = "OK";
                statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Kunde_umbenannt);
                // For a rename from 17 to 42 this shows "- Kunden-Nr. 17 -> 42".
                statusbar_right.Text = "- Kunden-Nr. " + oldKdNr + " -> " + satz.keyKnd.lKndNr;

                // datagrid anpassen
                myInsertDataGrid(ref satz, oldKdNr);
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                throw;
            }
            finally
            {
                ClassStaticDB.closeConnection();
            }
        }

        /// <summary>
        /// Reacts only when exactly one row is selected. The first column of that row is taken as
        /// the customer number; if it is not a number, 0 is looked up instead. A found record fills
        /// the fields, and a missing one gives a message.
        /// </summary>
        private void dataGridAuftrag_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Class_Sql_Kunde.s_satz satz = new Class_Sql_Kunde.s_satz();

            if (sender == null)
            {
                return;
            }
            DataGrid datagrid = sender as DataGrid;
            if (datagrid == null)
            {
                return;
            }

            if (datagrid.SelectedItems == null || datagrid.SelectedItems.Count != 1)
            {
                return;
            }
            // The selected item is read directly, so a row that is not generated, for example
            // one scrolled out of view, still yields its data.
            DataRowView drv = (DataRowView)datagrid.SelectedItem;

            try
            {
                satz.keyKnd.lKndNr = Convert.ToInt64(drv.Row.ItemArray[0]);
            }
            catch (Exception)
            {
                satz.keyKnd.lKndNr = 0;
            }
            try
            {
                if (myKunde.myLoadRecord_UniqeKey(satz.keyKnd))
                {
                    satz = myKunde.myGetCurrentRecord();
                    myPageShow(ref satz);
                }
                else
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Kunde_nicht_vorhanden), "Kunden-Nr. " + satz.keyKnd.lKndNr);
                }
            }
            catch (Exception eFrage)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, eFrage.Message);
                ClassStaticMsg.doMessage(eFrage.Message, "Fehler beim Lesen Key: " + satz.keyKnd.lKndNr);
            }
        }

        /// <summary>
        /// Fills the old number, names and remark, and clears the status bar. The new-number box is
        /// left as it was.
        /// </summary>
        private void myPageShow(ref Class_Sql_Kunde.s_satz satz)
        {
            tbKdNr.Text = satz.keyKnd.lKndNr.ToString();
            tbVorname.Text = satz.StrKndVNm;
            tbNachname.Text = satz.StrKndNNm;
            tbBem.Text = satz.StrKndBmk;

            myClearStatusbar();
        }

        /// <summary>
        /// Clears every input box and sets the new-number box back to black, undoing the red set by
        /// tbKdNrNeu_LostFocus.
        /// </summary>
        private void myPageClear()
        {
            if (dvKunde != null)
            {
                // zuletzt eingetragenen Datensatz wieder sichtbar machen
                dvKunde.RowFilter = "";
            }
            tbKdNr.Clear();
            tbKdNrNeu.Clear();
            tbVorname.Clear();
            tbNachname.Clear();
            tbBem.Clear();
            tbKdNrNeu.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void myClearStatusbar()
        {
            statusbar_left.Text = "";
            statusbar_middle.Text = "";
            statusbar_right.Text = "";
        }

        /// <summary>
        /// A blank box is ignored, and an unparsable number gives a message. A found customer fills
        /// the fields; an unknown number changes nothing and shows no message.
        /// </summary>
        private void tbKdNr_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbKdNr.Text))
            {
                return;
            }
            Class_Sql_Kunde.s_satz satz = new Class_Sql_Kunde.s_satz();

            try
            {
                satz.keyKnd.lKndNr = long.Parse(tbKdNr.Text);
            }
            catch (Exception e1)
            {
                ClassStaticMsg.doMessage(e1.Message, "Kunden-Nr falsch");
                return;
            }

            try
            {
                if (myKunde.myLoadRecord_UniqeKey(satz.keyKnd))
                {
                    satz = myKunde.myGetCurrentRecord();
                    myPageShow(ref satz);
                }
            }
            catch (Exception eFrage)
            {
                ClassStaticMsg.doMessage(eFrage.Message, "Daten-Fehler");
            }
        }

        /// <summary>
        /// Releases the view and table when the page unloads.
        /// </summary>
        private void KundeRename_Unloaded(object sender, RoutedEventArgs e)
        {
            if (dvKunde != null)
            {
                dvKunde.Dispose();
            }
            if (dtKunde != null)
            {
                dtKunde.Dispose();
            }
        }

        private void tbFilterKdname_TextChanged(object sender, TextChangedEventArgs e)
        {
            myRowFilterKdname();
        }

        /// <summary>
        /// Filters on first or last name containing the text. For O'Neil the single quote is
        /// doubled, giving KndVNm like '%O''Neil%' or KndNNm like '%O''Neil%'. Text that still
        /// makes an invalid expression, such as one with "[", shows a message and keeps the
        /// previous filter.
        /// </summary>
        private void myRowFilterKdname()
        {
            // Typing in the filter loads the table when it was not loaded. If that load fails,
            // dvKunde stays null and the filter is not applied.
            if (dvKunde == null)
            {
                myFillDataGrid();
            }
            if (dvKunde == null)
            {
                return;
            }

            // A blank filter shows all rows again.
            if (string.IsNullOrWhiteSpace(tbFilterKdname.Text))
            {
                dvKunde.RowFilter = "";
                return;
            }

            try
            {
                string strFilter = tbFilterKdname.Text.Replace("'", "''");
                StringBuilder strbldr = new StringBuilder("KndVNm");
                strbldr.Append(" like '%").Append(strFilter).Append("%' or ");
                strbldr.Append("KndNNm").Append(" like '%").Append(strFilter).Append("%'");

                dvKunde.RowFilter = strbldr.ToString();
            }
            catch (Exception e)
            {
                ClassStaticMsg.doMessage(e.Message, "Hinweis - RowFilter ungültig!");
                return;
            }
        }

        /// <summary>
        /// Colours the new number red when it is already used and black otherwise. Text that does
        /// not parse is checked as number 0.
        /// </summary>
        private void tbKdNrNeu_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbKdNrNeu.Text))
            {
                return;
            }
            Class_Sql_Kunde.s_key neuerSchlüssel = new Class_Sql_Kunde.s_key();

            if (!long.TryParse(tbKdNrNeu.Text, out neuerSchlüssel.lKndNr))
            {
                neuerSchlüssel.lKndNr = 0;
            }

            if (myKunde.myChkDuplicateKey(ref neuerSchlüssel) > 0)
            {
                tbKdNrNeu.Foreground = new SolidColorBrush(Colors.Red);
            }
            else
            {
                tbKdNrNeu.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Loads the table again from the database, replacing the grid's view.
        /// </summary>
        private void btnLaden_Click(object sender, RoutedEventArgs e)
        {
            myFillDataGrid();
        }

        /// <summary>
        /// Stores "1" so the grid loads at the next page load, and loads it now if that has not
        /// happened yet.
        /// </summary>
        private void cbLoadKdDataGridStart_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.KdTabelleLaden, "1");
            if (dvKunde == null)
            {
                myFillDataGrid();
            }
        }

        /// <summary>
        /// Stores "0" for the next page load; a grid that is already loaded stays shown.
        /// </summary>
        private void cbLoadKdDataGridStart_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.KdTabelleLaden, "0");
        }
    }
}
