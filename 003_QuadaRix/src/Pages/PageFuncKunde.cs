/*
 * Lets the user pick one customer from a grid of all customers and hands that customer number back
 * to the calling page as the page-function result. On load, the customer query sorted descending
 * by KndNr fills dtKnd, and a DataView over it is bound to the grid. The filter fields then narrow
 * that view without querying again. A click on a grid row reloads the full record by key and shows
 * it in the detail boxes, and taking it over returns the number shown in tbKdNr. Both return paths
 * dispose the table and view first, so the page's data is gone after returning.
 */
using gh_lib;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuadaRix.SQL;

namespace QuadaRix.Pages {
    public partial class PageFuncKunde {

        /// <summary>
        /// Library helper used here to fill the customer table.
        /// </summary>
        ClassMyLib myLib = new ClassMyLib();
        /// <summary>
        /// Supplies message texts by enum key.
        /// </summary>
        ClassFm myMsg = new ClassFm();
        
        /// <summary>
        /// Customer rows filled in Kundenstamm_Loaded; the first column becomes the primary key.
        /// </summary>
        private DataTable dtKnd;
        /// <summary>
        /// View over dtKnd that the grid is bound to; mySetFilter changes only its RowFilter, never
        /// the table.
        /// </summary>
        private DataView dvKnd;

        public PageFuncKunde() {
            try {
                InitializeComponent();
            } catch (Exception ex) {
                ClassLogger.Log(this.ToString(), (MethodBase.GetCurrentMethod()).Name, ex.Message);
            }
        }

        private void Kundenstamm_Loaded(object sender, RoutedEventArgs e) {
            try {
                // The connection is closed right after filling, so the table and view work
                // detached from the database.
                System.Data.OleDb.OleDbConnection conn = db.ClassStaticDB.getConnection();
                dtKnd = myLib.doFillDataTable(conn, Class_Sql_Kunde.getSqlQry()
                    + Class_Sql_common.getSqlDescendingOrder("KndNr"));
                db.ClassStaticDB.closeConnection();
                // The first result column is made the key; the row click handler reads the same
                // column as the customer number.
                dtKnd.PrimaryKey = new DataColumn[] { dtKnd.Columns[0] };
                dvKnd = new DataView(dtKnd);
                dataGridKunde.DataContext = dvKnd;
            } catch (Exception ex) {
                // On failure the message is shown and logged, and dtKnd and dvKnd stay unset.
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), (MethodBase.GetCurrentMethod()).Name, ex.Message);
            }
        }

        private void myReturnToCaller(string strReturnMsg) {
            // Table and view are released before OnReturn hands control back to the caller.
            myDispose();
            OnReturn(new System.Windows.Navigation.ReturnEventArgs<string>(strReturnMsg));
        }

        private void myDispose() {
            dvKnd.Dispose();
            dtKnd.Dispose();
        }

        private void btnUebernehmen_Click(object sender, RoutedEventArgs e) {
            // An empty tbKdNr means no customer record was shown yet, so a message is given and
            // the page stays open.
            if (String.IsNullOrEmpty(tbKdNr.Text)) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Satz_nicht_vorhanden), "Kunden-Nr.");
                return;
            }
            myReturnToCaller(tbKdNr.Text);
        }

        private void btnZurueck_Click(object sender, RoutedEventArgs e) {
            // Going back returns null as the result.
            myReturnToCaller(null);
        }

        private void dataGridKunde_MouseDown(object sender, MouseButtonEventArgs e) {
            Class_Sql_Kunde.s_satz s = new Class_Sql_Kunde.s_satz();
            if (sender != null) {
                // Acts only when exactly one row is selected.
                if (sender is System.Windows.Controls.DataGrid grid && grid.SelectedItems != null && grid.SelectedItems.Count == 1) {
                    DataRowView rowView = grid.SelectedItem as DataRowView;
                    try {
                        // A value that cannot convert to long leaves key 0, which is then passed
                        // to the lookup like any other key.
                        s.keyKnd.lKndNr = Convert.ToInt64(rowView.Row.ItemArray[0]);
                    } catch (Exception ) {
                        s.keyKnd.lKndNr = 0;
                    }
                    ClassKunde tAdr = new ClassKunde();
                    // The record is read again by key, so the detail boxes come from the stored
                    // record and not from the grid row.
                    if (tAdr.myLoadRecord_UniqeKey(s.keyKnd)) {
                        s = tAdr.myGetCurrentRecord();
                        myPageShow(ref s);
                    } else {
                        ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Satz_nicht_vorhanden));
                    }
                }
            }
        }

        private void mySetFilter(object sender, RoutedEventArgs e) {
            mySetFilter();
        }
        private void mySetFilter(object sender, TextChangedEventArgs e) {
            mySetFilter();
        }

        /// <summary>
        /// The number mode returns early; otherwise the last checked radio among the text columns
        /// sets column and search text. An empty search text leaves the current RowFilter as it is,
        /// rather than clearing it. An invalid filter expression is shown as a hint instead of
        /// thrown.
        /// </summary>
        private void mySetFilter() {            
            string strFind = null;
            string strString = null;
            string strColum = "";
            try {
                if (rbKdNr.IsChecked == true) {
                    if (String.IsNullOrEmpty(rdKdNr.Text)) return;
                    // Keeps rows whose KndNr compares at most the entered value; single quotes are
                    // doubled so the text stays inside the literal.
                    strString = "KndNr <= '" + rdKdNr.Text?.Trim().Replace("'", "''") + "'";
                    dvKnd.RowFilter = strString;
                    return;
                }
                if (rbVorname.IsChecked == true) { strColum = "KndVNm"; strFind = rdVorname.Text; }
                if (rbNachname.IsChecked == true) { strColum = "KndNNm"; strFind = rdNachname.Text; }
                if (rbStrasse.IsChecked == true) { strColum = "KndStr"; strFind = rdStrasse.Text; }
                if (rbHausNr.IsChecked == true) { strColum = "KndHsNr"; strFind = rdHausNr.Text; }
                if (rbPlz.IsChecked == true) { strColum = "KndPlz"; strFind = rdPLZ.Text; }
                if (rbOrt.IsChecked == true) { strColum = "KndOrt"; strFind = rdOrt.Text; }
                if (!String.IsNullOrEmpty(strColum) && !String.IsNullOrEmpty(strFind)) {
                    System.Text.StringBuilder tsb = new System.Text.StringBuilder(strColum);
                    // Substring match: for example, Nachname O'Neil gives "KndNNm like
                    // '%O''Neil%'".
                    tsb.Append(" like '%").Append(strFind.Replace("'", "''")).Append("%'");
                    dvKnd.RowFilter = tsb.ToString();
                }

            } catch (Exception ex) {
                ClassStaticMsg.doMessage(ex.Message, "Hinweis - Filter ungültig!");
            }
        }

        private void myPageShow(ref Class_Sql_Kunde.s_satz kd) {
            // Copies the loaded record into the detail boxes; tbKdNr is the value
            // btnUebernehmen_Click returns.
            tbKdNr.Text = kd.keyKnd.lKndNr.ToString();
            tbAnrede.Text = kd.StrKndAnr;
            tbVorname.Text = kd.StrKndVNm;
            tbNachname.Text = kd.StrKndNNm;
            tbStrasse.Text = kd.StrKndStr;
            tbHausNr.Text = kd.StrKndHsNr;
            tbPLZ.Text = kd.StrKndPlz;
            tbOrt.Text = kd.StrKndOrt;
        }

        /// <summary>
        /// Focusing a filter box checks its radio button, so typing there filters on that box's
        /// column.
        /// </summary>
        private void rdKdNr_GotFocus(object sender, RoutedEventArgs e) { rbKdNr.IsChecked = true; }
        private void rdVorname_GotFocus(object sender, RoutedEventArgs e) { rbVorname.IsChecked = true; }
        private void rdNachname_GotFocus(object sender, RoutedEventArgs e) { rbNachname.IsChecked = true; }
        private void rdStrasse_GotFocus(object sender, RoutedEventArgs e) { rbStrasse.IsChecked = true; }
        private void rdHausNr_GotFocus(object sender, RoutedEventArgs e) { rbHausNr.IsChecked = true; }
        private void rdPLZ_GotFocus(object sender, RoutedEventArgs e) { rbPlz.IsChecked = true; }
        private void rdOrt_GotFocus(object sender, RoutedEventArgs e) { rbOrt.IsChecked = true; }



    }
}
