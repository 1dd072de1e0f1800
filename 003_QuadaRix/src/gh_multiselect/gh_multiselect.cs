using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using QuadaRix;
using QuadaRix.db;
using QuadaRix.SQL;

namespace gh_multiselect
{
    /// <summary>
    /// Mehrfachauswahl der Mitarbeiter: eine ComboBox mit einer CheckBox je Mitarbeiter. Die
    /// Liste der aktiven Mitarbeiter wird beim Erzeugen gelesen; SelectedItems liefert die
    /// angehakten als Dictionary Anzeigename → Mitarbeiter-Nr.
    /// </summary>
    public class gh_multiselect : ComboBox
    {
        private readonly List<CheckBox> listCheckBoxen = new List<CheckBox>();

        public gh_multiselect()
        {
            IsEditable = true;
            IsReadOnly = true;
            IsTextSearchEnabled = false;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            myLoadMitarbeiter();
        }

        /// <summary>
        /// Angehakte Mitarbeiter: Schlüssel Anzeigename, Wert Mitarbeiter-Nr.
        /// </summary>
        public object SelectedItems
        {
            get
            {
                Dictionary<string, object> dictAuswahl = new Dictionary<string, object>();
                foreach (CheckBox cb in listCheckBoxen.Where(c => c.IsChecked == true))
                {
                    dictAuswahl[cb.Content.ToString()] = cb.Tag;
                }
                return dictAuswahl;
            }
        }

        #region Laden

        private void myLoadMitarbeiter()
        {
            try
            {
                string strQry = Class_Sql_Mitarbeiter.getSqlQry_ConcatName()
                                + Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden()
                                + Class_Sql_common.getSqlAscendingOrder(Class_Sql_Mitarbeiter.kMaNNm);
                DataTable dt = new gh_lib.ClassMyLib().doFillDataTable(ClassStaticDB.getConnection(), strQry);
                ClassStaticDB.closeConnection();

                foreach (DataRow row in dt.Rows)
                {
                    string strName = row[Class_Sql_Mitarbeiter.kMaNNm].ToString();
                    // gleiche Namen zweier Mitarbeiter: die Nummer macht den Schlüssel eindeutig
                    if (listCheckBoxen.Any(c => c.Content.ToString().Equals(strName)))
                    {
                        strName = strName + " (" + row[Class_Sql_Mitarbeiter.kMaNr] + ")";
                    }
                    CheckBox cb = new CheckBox() { Content = strName, Tag = row[Class_Sql_Mitarbeiter.kMaNr] };
                    cb.Checked += myCheckBox_Changed;
                    cb.Unchecked += myCheckBox_Changed;
                    listCheckBoxen.Add(cb);
                    Items.Add(cb);
                }
                dt.Dispose();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion Laden

        #region Events

        private void myCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            Text = string.Join("; ", listCheckBoxen.Where(c => c.IsChecked == true).Select(c => c.Content.ToString()));
        }

        /// <summary>
        /// Ein Klick neben die CheckBox wählt die Zeile: das schaltet die CheckBox um, die
        /// Auswahl der ComboBox selbst bleibt leer.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem is CheckBox cb)
            {
                cb.IsChecked = cb.IsChecked != true;
                SelectedIndex = -1;
            }
            myCheckBox_Changed(this, e);
        }

        #endregion Events
    }
}
