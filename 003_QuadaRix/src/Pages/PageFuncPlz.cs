/*
 * Lets the user pick a postal code and place for one state and returns both to the calling page as
 * one string. On load, the last chosen state's radio button, stored by name in the settings, is
 * checked. That state's places are then loaded from the postal-code database into a view sorted by
 * Ort and bound to the grid. Switching the radio button reloads the places and saves the choice,
 * and typing in the filter box narrows them by place name.
 */
using gh_lib;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Pages
{
    /// <summary>
    /// Interaction logic for PageFuncPlz.xaml
    /// </summary>
    public partial class PageFuncPlz {

        ClassMyLib myLib = new ClassMyLib();
        /// <summary>
        /// Content text of the state whose places are in dtOrte; myLoadOrte compares against it to
        /// skip a repeat query.
        /// </summary>
        string strLand_vorher = "";
        private DataTable dtOrte;
        private DataView dvOrte;

        public PageFuncPlz() {
            InitializeComponent();
        }

        private void btnZurueck_Click(object sender, RoutedEventArgs e) {
            myReturnToCaller(null);
        }

        private void btnUebernehmen_Click(object sender, RoutedEventArgs e) {
            // Plz and Ort joined by an asterisk: "12345" and "Musterstadt" give
            // "12345*Musterstadt", and empty boxes give "*".
            string s = tbPlz.Text + "*" + tbOrt.Text; ;
            myReturnToCaller(s);
        }

        private void myReturnToCaller(string strReturnMsg) {
            myDispose();
            OnReturn(new System.Windows.Navigation.ReturnEventArgs<string>(strReturnMsg));
        }

        private void Postleitzahlen_Loaded(object sender, RoutedEventArgs e) {
            string strLand = ClassSettings.doGetValue(ClassSettings.enumSetting.PlzLand);
            // Falls back to the default button name when no setting is stored, and again below
            // when the stored name matches no element.
            if (String.IsNullOrEmpty(strLand))
                strLand = "radioNiedersachsen";
            RadioButton btn = (RadioButton)this.FindName(strLand);
            if (btn == null)
                btn = (RadioButton)this.FindName("radioNiedersachsen");
            if (btn != null) {
                btn.IsChecked = true;
                // The button's Content, not its Name, is the state value passed to the query.
                myLoadOrte(btn.Content.ToString());
            }
            tbFilterOrt.Focus();
        }

        private void myLoadOrte(string strLand) {
            try {
                // Queries only when nothing is loaded yet or the state changed. If a Checked
                // handler also runs for the button set in Loaded, the second call with the same
                // state reuses the table. A reload creates a new view, so earlier filter text is
                // not applied until it changes.
                if (dtOrte == null || !strLand.Equals(strLand_vorher)) {
                    string strQry = Class_Sql_Plz.getSqlQry()
                            + Class_Sql_Plz.getSqlWhereLand(strLand);
                    dtOrte = myLib.doFillDataTable(ClassStaticDB.getConnectionPlz(), strQry);
                    dvOrte = new DataView(dtOrte);
                    dvOrte.Sort = "Ort";
                    ClassStaticDB.closeConnectionPlz();
                }
                strLand_vorher = strLand;
                dtGridPlz.DataContext = dvOrte;
            } catch (Exception) {
                throw;
            }
        }

        private void radioButton_Checked(object sender, RoutedEventArgs e) {
            try {
                RadioButton btn = sender as RadioButton;
                myLoadOrte(btn.Content.ToString());
                // Stores the button's Name, which Loaded later looks up with FindName; any error
                // here, including one rethrown by myLoadOrte, is ignored.
                ClassSettings.doSetValue(ClassSettings.enumSetting.PlzLand, btn.Name);
            } catch (Exception) {
            }
        }

        private void dtGridPlz_MouseDown(object sender, MouseButtonEventArgs e) {
            if (sender != null) {
                if (sender is System.Windows.Controls.DataGrid grid && grid.SelectedItems != null && grid.SelectedItems.Count == 1) {
                    DataRowView rowView = grid.SelectedItem as DataRowView;
                    try {
                        // Columns 0 and 1 of the row are taken as Plz and Ort; a failure clears
                        // only that box.
                        tbPlz.Text = (rowView.Row.ItemArray[0]).ToString();
                    } catch (Exception ) { tbPlz.Clear(); }
                    try {
                        tbOrt.Text = (rowView.Row.ItemArray[1]).ToString();
                    } catch (Exception ) { tbOrt.Clear(); }
                }
            }
        }

        private void tbFilterOrt_TextChanged(object sender, TextChangedEventArgs e) {
            try {
                // Empty filter text gives the pattern '%%', matching any Ort text; errors, such as
                // no view loaded yet, are shown instead of thrown.
                dvOrte.RowFilter = "Ort like '%" + tbFilterOrt.Text.Replace("'", "''") + "%'";
            } catch (Exception ex) {
                ClassStaticMsg.doMessage(ex.Message, "RowFilter ungültig!");
            }
        }

        private void myDispose() {
            dvOrte.Dispose();
            dtOrte.Dispose();
        }
    }
}
