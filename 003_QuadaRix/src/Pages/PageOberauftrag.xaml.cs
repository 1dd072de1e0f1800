/*
 * Runs a WPF page for creating or editing an "Oberauftrag", a header record that groups a
 * customer's individual orders. The bool passed to the constructor fixes the mode for the page's
 * lifetime, and most handlers branch on it. On load, the page fills the customer combo and a grid
 * listing all Oberaufträge. Entering or choosing a customer and an Oberauftrag number fills two
 * DataTables: orders not yet assigned and orders assigned. Buttons move rows between these tables.
 * Saving validates the fields, copies the form and the assigned rows into record structs, and
 * passes them to ClassOberAuftrag to insert or update. A global changed flag in ClassStaticValues
 * tracks unsaved edits and drives a reminder on function keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using gh_lib;

using QuadaRix.Allgemein;
using QuadaRix.Container;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Pages
{
    public partial class PageOberauftrag : Page
    {
        /// <summary>
        /// Group box headers, picked in myInit according to whether the page creates or edits a
        /// record.
        /// </summary>
        const String kAUFTRAG_NEU   = "Oberauftrag neu";
        const String kAUFTRAG_AENDERN = "Oberauftrag ändern";

        /// <summary>
        /// Message helper whose myGetMsg maps ClassFm.enumMsg values to the texts shown in message
        /// boxes and the status bar.
        /// </summary>
        ClassMyLib myLib = new ClassMyLib();
        ClassFm myMsg = new ClassFm();
        /// <summary>
        /// True for create mode, false for edit mode. It is set once in the constructor and decides
        /// which SQL queries, labels, focus moves and button visibility apply.
        /// </summary>
        bool bParamNeu = true;

        //Muster mit ReadOnly-Error 
        DataTable dtOberAft;    // die Datatable muss auf Klassen-Ebene angelegt sein, sonst beim Beenden der Page ein Fehler  => System.Data.ReadOnlyException 
        /// <summary>
        /// View over dtOberAft. It is the grid's DataContext, and it carries the sort and the
        /// customer-name RowFilter. It stays null until myLoadDataGridOberAft has run, so several
        /// methods test it first.
        /// </summary>
        DataView dvOberAft;

        /// <summary>
        /// Orders of the current customer that are not assigned to the Oberauftrag, keyed on the
        /// "AftNr" column so rows can be found with Rows.Find.
        /// </summary>
        DataTable dtAuftUnselected;
        /// <summary>
        /// Orders assigned to the Oberauftrag. Rows that are not in the Deleted state become the
        /// detail records when saving.
        /// </summary>
        DataTable dtAuftSelected;

        /// <summary>
        /// Row counts taken right after both tables are loaded, and reset to zero by myPageClear.
        /// </summary>
        long lSavedUnselectedCount = 0;
        long lSavedSelectedCount = 0;

        #region Events

        #region constructor

        /// <summary>
        /// Clears the global changed flag so the new page starts with no pending edits, then stores
        /// the mode and wires the customer-search link.
        /// </summary>
        public PageOberauftrag(bool bNeu)
        {
            ClassStaticValues.BDataChanged = false;
            InitializeComponent();
            bParamNeu = bNeu;
            LinkKndSuche.Click += new RoutedEventHandler(LinkKndSuche_Click);
        }

        #endregion     

        #region Speichern

        /// <summary>
        /// Dispatches to create or update by mode. In every case the finally block closes all
        /// connections and clears the changed flag, even when validation stopped the save or an
        /// exception was shown.
        /// </summary>
        void mySpeichern()
        {
            try
            {
                // an neuen Datensatz
                if (bParamNeu)
                {
                    myAnlegen();
                }
                else  // Datensatz ändern
                {
                   myAendern();
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                ClassStaticMsg.doMessage(err.Message, "Unerwarteter Fehler");
            }
            finally
            {
                ClassStaticDB.closeAllConnections();
                ClassStaticValues.BDataChanged = false;
            }
        }

        /// <summary>
        /// Checks in a fixed order: customer present, customer numeric, customer exists in the
        /// database, Oberauftrag number present, Bezeichnung present. The first failure shows a
        /// message, moves focus to that field and returns false. Exceptions are logged and rethrown
        /// to the caller.
        /// </summary>
        private bool myValidateBeforeUpdate()
        {
            try
            {
                if (String.IsNullOrWhiteSpace(cbKndNr.Text))
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Kunden-Nr");
                    cbKndNr.Focus();
                    return false;
                }
                // Only the first space-separated token counts, so "1234 plus name" gives 1234. A
                // value that parses to 0 takes the same path as a parse error.
                long lKndNr = myFormatKdNr(cbKndNr.Text);
                if (lKndNr == 0) // fehler in der Methode! => messagebox ist schon ausgegeben
                {
                    cbKndNr.Focus();
                    return false;
                }

                // A count query on the customer table is used as the existence check. The
                // connection is closed on both branches because the method returns early on
                // failure.
                String statement = Class_Sql_Kunde.getQryCount() + Class_Sql_Kunde.getSqlWhereKdNr(lKndNr);
                long count = myLib.doGetCount(ClassStaticDB.getConnection(), (OleDbTransaction)null, statement);
                if (count < 1)
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Kunde_nicht_vorhanden), "Kunden-Nr");
                    cbKndNr.Focus();
                    ClassStaticDB.closeConnection();
                    return false;
                }
                ClassStaticDB.closeConnection();

                if (String.IsNullOrWhiteSpace(cbOberauftrag.Text))
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Oberauftrags-Nr.");
                    cbOberauftrag.Focus();
                    return false;
                }

                if (String.IsNullOrWhiteSpace(tbBz.Text))
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Bezeichnung");
                    tbBz.Focus();
                    return false;
                }

                return true;
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                throw;
            }
        }
        #endregion Speichern

        #region Löschen

        /// <summary>
        /// Deletes by number only. The record struct gets just the trimmed Oberauftrag number, and
        /// no detail list is passed. On an error message from ClassOberAuftrag, the form is left as
        /// it was. On success, the form is cleared and the status bar reports the number.
        /// </summary>
        void myLoeschen()
        {
            Class_Sql_OberAuftrag.s_satz satz = new Class_Sql_OberAuftrag.s_satz();
            List<Class_Sql_OberAuftragDtl.s_satz> listSatzDtl = null;

            satz.StrOberAftNr = cbOberauftrag.Text.Trim();

            ClassOberAuftrag oberauftrag = new ClassOberAuftrag(ref satz, ref listSatzDtl);
            String strmsg = oberauftrag.myLoeschen();
            if (!String.IsNullOrEmpty(strmsg))
            {
                ClassStaticMsg.doMessage(strmsg, "Unerwarteter Fehler");
                return;
            }
            myPageClear();
            statusbar_left.Text = "OK";
            statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.OberAuftrag_geloescht);
            statusbar_right.Text = "- Oberauftrags-Nr. " + satz.StrOberAftNr;
        }

        #endregion Löschen

        #region Anlegen

        /// <summary>
        /// Create path: validate, copy the form into structs, insert through ClassOberAuftrag, then
        /// clear the form and add the new row to the list grid. Validation or copy failures return
        /// quietly because those steps have already shown their own message.
        /// </summary>
        void myAnlegen()
        {
            try
            {
                // Validate
                if (!myValidateBeforeUpdate())
                {
                    return;
                }

                // Satz aus Fenster lesen ...
                Class_Sql_OberAuftrag.s_satz satz = new Class_Sql_OberAuftrag.s_satz();
                List<Class_Sql_OberAuftragDtl.s_satz> listSatzDtl;
                if (!myCopyWindowToSatz(ref satz, out listSatzDtl))
                {
                    return;
                }
                ClassOberAuftrag oberauftrag = new ClassOberAuftrag(ref satz, ref listSatzDtl);
                String strmsg = oberauftrag.myInsert();
                if (!String.IsNullOrEmpty(strmsg))
                {
                    ClassStaticMsg.doMessage(strmsg, "Oberauftrags-Nr. " + cbOberauftrag.Text);
                    return;
                }

                // Bildschirm löschen
                myPageClear();
                // Restores the number prefix that myInit puts into an empty field in create mode,
                // ready for the next record.
                cbOberauftrag.Text = "O-";

                // Runs after myPageClear, so satz still holds the saved number while the form
                // fields are already empty.
                myInsertDataGrid(ref satz);
                statusbar_left.Text = "OK";
                statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Satz_angelegt);
                statusbar_right.Text = "- Oberauftrags-Nr. " + satz.StrOberAftNr;

            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                throw;
            }
        }

        /// <summary>
        /// Re-reads the saved record through the query that joins the customer name, then appends
        /// it to dtOberAft so the grid shows the database view of it. Exactly one returned row is
        /// expected. Any other count is only logged. Errors are logged and not rethrown, because
        /// the insert itself has already succeeded.
        /// </summary>
        void myInsertDataGrid(ref Class_Sql_OberAuftrag.s_satz satz)
        {
            if (dvOberAft == null)
            {
                return;
            }
            // Aus DB abfragen, damit auch angezeigt wird, dass der Auftrag im Release ist
            String statement = Class_Sql_OberAuftrag.getSqlQry_MitKdName() + " where " + Class_Sql_OberAuftrag.getSqlWhereOberAft(satz.StrOberAftNr);
            DataTable dtOberAftWithName = myLib.doFillDataTable(ClassStaticDB.getConnection(), (OleDbTransaction)null, statement, 1);
            ClassStaticDB.closeConnection();
            try
            {
                if (dtOberAftWithName.Rows.Count == 1) // es muss genau einen Datensatz geben, sonst Fehler!
                {
                    dtOberAft.ImportRow(dtOberAftWithName.Rows[0]);   // neuen Datensatz (Zeile) übernehmen
                }
                else
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, "DataTable enthält " + dtOberAftWithName.Rows.Count.ToString() + " Zeilen anstatt nur eine Zeile. Auftrag: " + satz.StrOberAftNr);
                }
                // Focus auf neue Zeile setzen
                if (dvOberAft != null) // wenn keine Liste angezeigt wird => gibt es ein DataView nicht
                {
                    ClassDataGridTool tool = new ClassDataGridTool(ref dataGridOberAuftrag);
                    // DataView.Find searches on the view's current sort key. myLoadDataGridOberAft
                    // sets that key to OberAftNr, and it returns -1 when no row matches, in which
                    // case nothing is highlighted.
                    int index = dvOberAft.Find(satz.StrOberAftNr);
                    if (index != -1)
                    {
                        tool.doDataGridHighlight(index);
                    }
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, "Fehler beim Insert DataGrid. OberAuftrag: " + satz.StrOberAftNr, err.Message);
            }
            finally
            {
                dtOberAftWithName.Dispose();
            }
        }

        /// <summary>
        /// Resets the form to empty: it drops the list filter, empties both combos and the
        /// Bezeichnung, and clears the rows of both order tables while keeping their schemas and
        /// grid bindings. It also zeroes the saved counts, clears the changed flag and updates the
        /// move buttons.
        /// </summary>
        void myPageClear()
        {
            if (dvOberAft != null)
            {
                dvOberAft.RowFilter = "";
            }

            cbOberauftrag.Text = "";
            cbOberauftrag.SelectedItem = null;
            cbKndNr.Text = "";
            cbKndNr.SelectedItem = null;
            tbBz.Text = "";

            if (dtAuftSelected != null)
            {
                dtAuftSelected.Clear();
            }
            if (dtAuftUnselected != null)
            {
                dtAuftUnselected.Clear();
            }

            lSavedSelectedCount = 0;
            lSavedUnselectedCount = 0;

            ClassStaticValues.BDataChanged = false;
            mySetButtonsEditable();
        }

        #endregion Anlegen
        #region Ändern  


        /// <summary>
        /// Fills the header struct from the form and builds one detail struct per assigned order.
        /// The out list is created before the try, so callers always get a list, possibly empty. On
        /// an exception, it shows the message and returns false.
        /// </summary>
        bool myCopyWindowToSatz(ref Class_Sql_OberAuftrag.s_satz satz, out List<Class_Sql_OberAuftragDtl.s_satz> listSatzDtl)
        {
            listSatzDtl = new List<Class_Sql_OberAuftragDtl.s_satz>();
            try
            {
                // Auftrag ...
                satz.LAftKndNr = myFormatKdNr(cbKndNr.Text);
                satz.StrOberAftNr = cbOberauftrag.Text;
                satz.StrAftBz = tbBz.Text;

                // Auftrag-Details ... 
                foreach (DataRow row in dtAuftSelected.Rows)
                {
                    // Rows moved out of the assigned table are marked Deleted rather than removed
                    // when they were loaded from the database, so they must be skipped here. Rows
                    // added in this session are removed outright by Delete.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Class_Sql_OberAuftragDtl.s_satz dtlSatz = new Class_Sql_OberAuftragDtl.s_satz();
                        dtlSatz.strOberAftNr = cbOberauftrag.Text;
                        // Column 0 of the assigned table is taken as the order number. The same
                        // table also uses the "AftNr" column as its primary key.
                        dtlSatz.strAftNr = row[0].ToString();
                        listSatzDtl.Add(dtlSatz);
                    }
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                ClassStaticMsg.doMessage(err.Message, "Unerwarteter Fehler");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update path, with the same steps as myAnlegen but calling myAendern on ClassOberAuftrag.
        /// Unlike the create path, exceptions are not caught here and reach mySpeichern's handler.
        /// </summary>
        void myAendern()
        {
            if (!myValidateBeforeUpdate())
            {
                return;
            }

            // Satz aus Fenster lesen ...
            Class_Sql_OberAuftrag.s_satz satz = new Class_Sql_OberAuftrag.s_satz();
            List<Class_Sql_OberAuftragDtl.s_satz> listSatzDtl;
            if (!myCopyWindowToSatz(ref satz, out listSatzDtl))
            {
                return;
            }

            // Record ändern ...
            ClassOberAuftrag oberauftrag = new ClassOberAuftrag(ref satz, ref listSatzDtl);
            String strmsg = oberauftrag.myAendern();
            if (!String.IsNullOrEmpty(strmsg))
            {
                ClassStaticMsg.doMessage(strmsg, "Unerwarteter Fehler");
                return;
            }

            myPageClear();
            statusbar_left.Text = "OK";
            statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Satz_geaendert);
            statusbar_right.Text = "- Oberauftrags-Nr. " + satz.StrOberAftNr;
        }
        #endregion Ändern  

        #region Suche nach Kunden

        /// <summary>
        /// Opens the customer search as a WPF PageFunction. The ribbon is disabled so the user
        /// cannot navigate away while searching. pageFunction_Return enables it again.
        /// </summary>
        void LinkKndSuche_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainwin = (MainWindow)Window.GetWindow(this);
            mainwin.Ribbon.IsEnabled = false;

            PageFuncKunde pageFunction = new PageFuncKunde();
            pageFunction.Return += new System.Windows.Navigation.ReturnEventHandler<String>(pageFunction_Return);
            NavigationService.Navigate(pageFunction);
        }

        /// <summary>
        /// Takes the search result as a ';'-separated string and uses its first field as the
        /// customer number. A null result means the search was cancelled, and only the ribbon is
        /// restored.
        /// </summary>
        void pageFunction_Return(object sender, System.Windows.Navigation.ReturnEventArgs<String> e)
        {
            try
            {
                MainWindow mainwin = (MainWindow)Window.GetWindow(this);
                mainwin.Ribbon.IsEnabled = true;
                if (e.Result == null)
                {
                    return;
                }
                char cDel = ';';
                String[] arrStr;
                arrStr = e.Result.Split(cDel);
                // The combo's value, value path and text are all set to the raw number, so the
                // field holds "1234" without the name part.
                cbKndNr.SelectedValue = arrStr[0];
                cbKndNr.SelectedValuePath = arrStr[0];
                cbKndNr.Text = arrStr[0];

                // Wenn ein Oberauftrag ausgewählt ist, holen wir den Auftrag und zeigen die zum Kunde gehörenden Aufträge an 
                // (kann sich ein anderer Kunde sein, als der der im Oberauftrag gespeichert ist)
                if (!String.IsNullOrEmpty(cbOberauftrag.Text))
                {
                    Class_Sql_OberAuftrag.s_satz satz;
                    // When the Oberauftrag is not found, the typed number is still kept so
                    // myPageShow can load the order grids for it.
                    if (!myReadSatzOberAft(cbOberauftrag.Text, out satz))
                    {
                        satz.StrOberAftNr = cbOberauftrag.Text; 
                    }

                    // The chosen customer overrides the stored one before display, so the grids
                    // list that customer's orders. Convert.ToInt64 throws on a non-numeric first
                    // field, and the handler rethrows that.
                    satz.LAftKndNr = Convert.ToInt64(arrStr[0]);
                    myPageShow(ref satz);
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads a customer by number and returns its name. Any failure, including a non-numeric
        /// argument, yields an empty string instead of an exception.
        /// </summary>
        String myReadKdName(String strKdNr)
        {
            try
            {
                ClassKunde kunde = new ClassKunde();
                kunde.myLoadRecord_UniqeKey(new Class_Sql_Kunde.s_key { lKndNr = Convert.ToInt64(strKdNr) });
                return kunde.myGetName();
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        #endregion Kunden-Suche


        #region Init

        void Oberauftrag_Loaded(object sender, RoutedEventArgs e)
        {
            myInit();
        }

        /// <summary>
        /// Sets the mode-specific header, the number prefix and the save button caption. It then
        /// binds the customer combo, loads the Oberauftrag list and sets button states. Finally, it
        /// disables saving when the license check fails. Exceptions are only logged, so a failed
        /// load leaves a partly filled page.
        /// </summary>
        void myInit()
        {
            try
            {
                // Label
                if (bParamNeu)
                {
                    grpAuftrag.Header = kAUFTRAG_NEU;
                    cbOberauftrag.Text = "O-";
                }
                else
                {
                    grpAuftrag.Header = kAUFTRAG_AENDERN;
                }
                btnSpeichern.Content = ClassTool.doGetButtonTxt(bParamNeu);

                // Kombofeld mit Kunden-Nr füllen
                myBindComboBoxKnd();

                // DataGrid mit Aufträgen füllen
                myLoadDataGridOberAft();
                mySetButtonsEditable();

                // Lizenz-Berechtigung prüfen
                ClassBerechtigung berech = new ClassBerechtigung();
                if (!berech.istWartungJa())
                {
                    btnSpeichern.IsEnabled = false;
                    ClassStaticMsg.doMessage(berech.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                }

            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Loads the customer combo items, excluding the Mandant customer, and binds them only when
        /// at least one row came back. Otherwise the previous ItemsSource stays. The connection is
        /// opened before the try and closed in finally.
        /// </summary>
        public void myBindComboBoxKnd()
        {
            ClassStaticDB.getConnection();
            try
            {
                ObservableCollection<String> combosource = ClassTool.doLoadObservable(Class_Sql_Kunde.getSqlQry_Small_KdNr() + " where " + Class_Sql_Kunde.getSqlWhereKdNrNotMandant());
                if (combosource.Count > 0)
                {
                    cbKndNr.ItemsSource = combosource;
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                ClassStaticMsg.doMessage(err.Message, "Unerwarteter Fehler");
                throw;
            }
            finally
            {
                ClassStaticDB.closeConnection();
            }
        }

        /// <summary>
        /// Same pattern as myBindComboBoxKnd for the list of Oberauftrag numbers. It is called each
        /// time the combo gets focus in edit mode, so new records appear.
        /// </summary>
        private void myBindComboOberAuftrag()
        {
            ClassStaticDB.getConnection();
            try
            {
                ObservableCollection<String> combosource = ClassTool.doLoadObservable(Class_Sql_OberAuftrag.getSqlQryOberAftNr());
                if (combosource.Count > 0)
                {
                    cbOberauftrag.ItemsSource = combosource;
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                ClassStaticMsg.doMessage(err.Message, "Unerwarteter Fehler");
                throw;
            }
            finally
            {
                ClassStaticDB.closeConnection();
            }
        }


        #region Kunde-Nr

        /// <summary>
        /// Leaving the customer field with text reloads both order grids for that customer. Errors,
        /// such as a non-numeric entry, are shown as a message instead of being rethrown.
        /// </summary>
        void cbKndNr_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(cbKndNr.Text))
                {
                    return;
                }
                myLoadDataGrids_for_selection();
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                ClassStaticMsg.doMessage(err.Message);
            }
        }

        #endregion Kunde-Nr

        /// <summary>
        /// Returns the leading number of a "number name" string, for example "1234 name" gives 1234
        /// and "abc" gives 0 plus a not-numeric message. Callers treat 0 as "message already
        /// shown".
        /// </summary>
        long myFormatKdNr(String strKdNr)
        {
            try
            {
                char cDel = ' ';
                String[] arrStr;
                arrStr = strKdNr.Split(cDel);
                return (long)Int64.Parse(arrStr[0]);
            }
            catch (Exception)
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch), "Kunden-Nr");
                return 0;
            }
        }

        #endregion  

        #region DataGrid-Selected/Unselected

        /// <summary>
        /// Moves the selected unassigned orders to the assigned table, then refreshes the move
        /// buttons and the delete button visibility.
        /// </summary>
        void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (dataGridUnselected.SelectedItems.Count < 1)
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Nichts_selektiert), "Hinweis");
                return;
            }
            myMoveSelectedItems(ref dataGridUnselected, ref dtAuftUnselected, ref dataGridSelected, ref dtAuftSelected);
            mySetButtonsEditable();
            mySetButtonTextDelete();
        }

        /// <summary>
        /// Selektierte Zeilen aus der einen in die andere Datatable verschieben
        /// </summary>
        /// <param name="dgFrom"></param>
        /// <param name="tableFrom"></param>
        /// <param name="dgTo"></param>
        /// <param name="tableTo"></param>
        void myMoveSelectedItems(ref DataGrid dgFrom, ref DataTable tableFrom, ref DataGrid dgTo, ref DataTable tableTo)
        {
            // Marks the form as changed before validating, so the flag is set even when the move
            // is refused. Validation runs on every move, so a missing customer or Bezeichnung
            // blocks moving rows.
            ClassStaticValues.BDataChanged = true;
            if (!myValidateBeforeUpdate())
            {
                return;
            }
            // Deleting the row view removes it from the grid and from SelectedItems, which is what
            // lets this loop end. Each pass copies the values of the first selected row, found by
            // key in the source table, into a new row of the target table.
            while (dgFrom.SelectedItems.Count > 0)
            {
                DataRowView selRow = (DataRowView)dgFrom.SelectedItems[0];
                String mystr = selRow["AftNr"].ToString();              // Keys prüfen
                DataRow rowFrom = tableFrom.Rows.Find(selRow["AftNr"]);
                if (selRow != null)
                {
                    DataRow row1 = tableTo.NewRow();
                    row1.ItemArray = rowFrom.ItemArray;
                    tableTo.Rows.Add(row1);
                }
                selRow.Delete();
            }
        }

        /// <summary>
        /// Selects every row of the unassigned grid first, so the shared move routine transfers all
        /// of them.
        /// </summary>
        void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            dataGridUnselected.SelectAll();
            myMoveSelectedItems(ref dataGridUnselected, ref dtAuftUnselected, ref dataGridSelected, ref dtAuftSelected);
            mySetButtonsEditable();
            mySetButtonTextDelete();
        }

        /// <summary>
        /// Each move button is enabled only while its source grid has rows.
        /// </summary>
        void mySetButtonsEditable()
        {
            btnSelect.IsEnabled = dataGridUnselected.Items.Count > 0;
            btnSelectAll.IsEnabled = dataGridUnselected.Items.Count > 0;
            btnDeselect.IsEnabled = dataGridSelected.Items.Count > 0;
            btnDeselectAll.IsEnabled = dataGridSelected.Items.Count > 0;
        }

        /// <summary>
        /// Only applies in edit mode. The delete button is shown only when no orders are assigned,
        /// so an Oberauftrag can be deleted only after all its orders have been moved out.
        /// </summary>
        void mySetButtonTextDelete()
        {
            if (bParamNeu)
            {
                return;
            }
            if (dataGridSelected.Items.Count < 1)
            {
                btnLoeschen.Visibility = Visibility.Visible;
            }
            else
            {
                btnLoeschen.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reverse of btnSelect_Click: moves the selected assigned orders back to the unassigned
        /// table.
        /// </summary>
        void btnDeselect_Click(object sender, RoutedEventArgs e)
        {
            if (dataGridSelected.SelectedItems.Count < 1)
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Nichts_selektiert), "Hinweis");
                return;
            }
            myMoveSelectedItems(ref dataGridSelected, ref dtAuftSelected, ref dataGridUnselected, ref dtAuftUnselected);
            mySetButtonsEditable();
            mySetButtonTextDelete();
        }

        /// <summary>
        /// Selects all assigned rows and moves them back, which empties the assigned table and, in
        /// edit mode, shows the delete button.
        /// </summary>
        void btnDeselectAll_Click(object sender, RoutedEventArgs e)
        {
            dataGridSelected.SelectAll();
            myMoveSelectedItems(ref dataGridSelected, ref dtAuftSelected, ref dataGridUnselected, ref dtAuftUnselected);
            mySetButtonsEditable();
            mySetButtonTextDelete();

        }

        /// <summary>
        /// Needs both an Oberauftrag number and a customer. With no number, it returns without
        /// loading. Both texts are cut at the first space. Int64.Parse throws on a non-numeric
        /// customer, and that is logged and rethrown.
        /// </summary>
        void myLoadDataGrids_for_selection()
        {
            try
            {
                if (String.IsNullOrEmpty(cbOberauftrag.Text))
                {
                    return;
                }
                char cDel = ' ';
                String[] arrStr;
                arrStr = cbKndNr.Text.Split(cDel);
                Class_Sql_Kunde.s_key kndKey = new Class_Sql_Kunde.s_key();
                kndKey.lKndNr = (long)Int64.Parse(arrStr[0]);
                arrStr = cbOberauftrag.Text.Split(cDel);
                myLoadDataGridUnselected(kndKey, arrStr[0]);
                mySetButtonsEditable();
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                throw;
            }
        }


        /// <summary>
        /// alle nicht ausgewählten Aufträge in dataTable speichern
        /// </summary>
        void myLoadDataGridUnselected(Class_Sql_Kunde.s_key kndKey, String strParamOberAuftragNr)
        {
            try
            {
                // Create mode loads only the unassigned orders, and the assigned table is an empty
                // clone with the same columns and key. Edit mode runs the same query twice, with
                // the flag true for unassigned and false for assigned orders of this Oberauftrag.
                // The primary key on "AftNr" is required by Rows.Find in myMoveSelectedItems.
                OleDbConnection conn = ClassStaticDB.getConnection();
                String statement;
                if (bParamNeu)
                {
                    statement = Class_Sql_AuftragAllg.getSqlQry_DataGrid_OberAftDtl_NEU(kndKey, true);
                }
                else
                {
                    statement = Class_Sql_AuftragAllg.getSqlQry_DataGrid_OberAftDtl(kndKey, true, strParamOberAuftragNr);
                }

                dtAuftUnselected = myLib.doFillDataTable(conn, statement);
                dtAuftUnselected.PrimaryKey = new DataColumn[] { dtAuftUnselected.Columns["AftNr"] };
                dataGridUnselected.DataContext = dtAuftUnselected;

                if (!bParamNeu)
                {
                    statement = Class_Sql_AuftragAllg.getSqlQry_DataGrid_OberAftDtl(kndKey, false, strParamOberAuftragNr);
                    dtAuftSelected = myLib.doFillDataTable(conn, statement);
                    dtAuftSelected.PrimaryKey = new DataColumn[] { dtAuftSelected.Columns["AftNr"] };
                }
                else    // neuer Auftrag => kein select  aus Datenbank
                {
                    dtAuftSelected = dtAuftUnselected.Clone();
                }
                dataGridSelected.DataContext = dtAuftSelected;
                lSavedUnselectedCount = dtAuftUnselected.Rows.Count;
                lSavedSelectedCount = dtAuftSelected.Rows.Count;
                ClassStaticDB.closeConnection();
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads all Oberaufträge with customer names into dtOberAft and shows them through a view
        /// sorted by number descending, so the newest numbers come first.
        /// </summary>
        void myLoadDataGridOberAft()
        {
            try
            {
                OleDbConnection conn = ClassStaticDB.getConnection();
                string statement = Class_Sql_OberAuftrag.getSqlQry_MitKdName();
                dtOberAft = myLib.doFillDataTable(conn, statement);

                // DataView erzeugen ... (ist die Voraussetzung, um den Suchg-Row-Filter zu nutzen)
                dvOberAft = new DataView(dtOberAft);
                dvOberAft.Sort = "OberAftNr DESC";
                dataGridOberAuftrag.DataContext = dvOberAft;

                ClassStaticDB.closeConnection();

            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                throw;
            }
        }


        #endregion DataGrid-Selected/Unselected

        void btnSpeichern_Click(object sender, RoutedEventArgs e)
        {
            mySpeichern();
        }

        void btnLoeschen_Click(object sender, RoutedEventArgs e)
        {
            myLoeschen();
        }

        /// <summary>
        /// Disposes the page's tables and view when the page unloads. Each one is null-checked
        /// because the order tables only exist after a customer has been chosen.
        /// </summary>
        void Oberauftrag_Unloaded(object sender, RoutedEventArgs e)
        {
            if (dtAuftSelected != null)
            {
                dtAuftSelected.Dispose();
            }
            if (dtAuftUnselected != null)
            {
                dtAuftUnselected.Dispose();
            }
            if (dvOberAft != null)
            {
                dvOberAft.Dispose();
            }
            if (dtOberAft != null)
            {
                dtOberAft.Dispose();
            }
        }

        #region Ereignisse Filter KundenName

        // Suche nach kundenname...
        void cbFilterKdName_Click(object sender, RoutedEventArgs e)
        {
            // Checking the box sorts the list by customer surname and applies any text already
            // typed. Unchecking only clears the filter and keeps the surname sort.
            if (cbFilterKdName.IsChecked == true)
            {
                dvOberAft.Sort = "KndNNm"; // "sort in die dataview
                tbFilterKdname.Focus();                
                myRowFilterKdName();    // den bisher bereits eingetragenen Filter ausführen
            }
            else
            {
                dvOberAft.RowFilter = ""; // den filter löschen
            }
        }

        void tbFilterKdname_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Filters on every keystroke. myRowFilterKdName returns at once while the checkbox is
            // unchecked.
            myRowFilterKdName();
        }

        void tbFilterKdname_GotFocus(object sender, RoutedEventArgs e)
        {
            // Setting IsChecked in code does not raise the checkbox's Click event, so focusing the
            // text box enables filtering without switching the sort to surname.
            cbFilterKdName.IsChecked = true;
        }

        private void myRowFilterKdName()
        {
            // Blank input clears the filter rather than matching everything with '%%'.
            if (cbFilterKdName.IsChecked == false)
            {
                return;
            }
            if (String.IsNullOrWhiteSpace(tbFilterKdname.Text))
            {
                dvOberAft.RowFilter = "";
                return;
            }
            try
            {
                // Matches the text anywhere in surname or first name. For input "an", the filter
                // is "KndNNm like '%an%' or KndVNm like '%an%'". An expression the DataView
                // rejects is reported in a message box instead of being thrown.
                String strFilter = myEscapeLike(tbFilterKdname.Text);
                StringBuilder buffer = new StringBuilder("KndNNm");
                buffer.Append(" like '%").Append(strFilter).Append("%' or ");
                buffer.Append("KndVNm").Append(" like '%").Append(strFilter).Append("%'");
                dvOberAft.RowFilter = buffer.ToString();
            }
            catch (Exception err)
            {
                ClassStaticMsg.doMessage(err.Message, "Hinweis - RowFilter ungültig!"); 
            }
        }

        // Sonderzeichen für den LIKE-Ausdruck im RowFilter maskieren
        private static String myEscapeLike(String strValue)
        {
            // Escapes the text for a DataView LIKE expression. The wildcards * and %, and the
            // brackets, are wrapped in brackets, and a quote is doubled so it cannot end the
            // string literal. For example, "50%" becomes "50[%]" and "O'B" becomes "O''B".
            StringBuilder buffer = new StringBuilder(strValue.Length);
            foreach (char c in strValue)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                {
                    buffer.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    buffer.Append("''");
                }
                else
                {
                    buffer.Append(c);
                }
            }
            return buffer.ToString();
        }

        #endregion Ereignisse Filter KundenName
        #endregion DataTable

        void cbKndNr_GotFocus(object sender, RoutedEventArgs e)
        {
            // In create mode the customer list opens at once when the field gets focus.
            if (bParamNeu)
            {
                cbKndNr.IsDropDownOpen = true;
            }
        }

        void cbOberauftrag_GotFocus(object sender, RoutedEventArgs e)
        {
            // In create mode the number is typed freely, so no list of existing Oberaufträge is
            // offered.
            if (bParamNeu)
            {
                return;
            }
            // bei bestehendem DS kann man den Auftrag ändern => Kombo mit Oberaufträgen füllen
            try
            {
                myBindComboOberAuftrag();
                if (this.cbOberauftrag.Items.Count > 0)
                {
                    this.cbOberauftrag.IsDropDownOpen = true;
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        void btnClear_Click(object sender, RoutedEventArgs e)
        {
            myPageClear();
        }

        /// <summary>
        /// In create mode, leaving the number field just moves on to the customer. In edit mode, it
        /// loads the typed Oberauftrag and fills the form, or shows a not-found message and leaves
        /// focus where the user put it.
        /// </summary>
        void cbOberauftrag_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(cbOberauftrag.Text))
                {
                    return;
                }
                if (bParamNeu)
                {
                    cbKndNr.Focus();
                }
                else
                {
                    Class_Sql_OberAuftrag.s_satz satz;
                    if (myReadSatzOberAft(cbOberauftrag.Text, out satz))
                    {
                        myPageShow(ref satz);
                    }
                    else
                    {
                        ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Auftrag_nicht_vorhanden), "Auftrags-Nr");
                        return;
                    }
                    tbBz.Focus();
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        // anzeigen des ausgewähten Datensatzes aus der DataGrid-Liste (mit Bindung)
        void dataGridOberAuftrag_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Acts only when exactly one row is selected. The key is read from the first column of
            // the underlying row. The form is cleared before the record is shown, so no rows from
            // the previous customer remain.
            if (sender == null)
            {
                return;
            }
            DataGrid dg = sender as DataGrid;
            if (dg == null || dg.SelectedItems == null ||dg.SelectedItems.Count != 1)
            {
                return;
            }

            DataRowView rowview = (DataRowView)dg.SelectedItem;
            try
            {
                Class_Sql_OberAuftrag.s_satz satz;
                if (myReadSatzOberAft(rowview.Row.ItemArray[0].ToString(), out satz))
                {
                    myPageClear();
                    myPageShow(ref satz);
                }
                else
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.OberAuftrag_nicht_vorhanden), "Oberauftrags-Nr");
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// The out struct is always assigned, and it takes the loader's current record even when
        /// nothing was found. Callers therefore use the return value, not the struct, to tell
        /// whether the record exists. Exceptions are logged and rethrown.
        /// </summary>
        bool myReadSatzOberAft(String strOberAftNr, out Class_Sql_OberAuftrag.s_satz satz)
        {
            satz = new Class_Sql_OberAuftrag.s_satz();
            try
            {
                ClassOberAuftrag oberauftrag = new ClassOberAuftrag();
                bool bSatzGef = oberauftrag.myLoadRecord_UniqeKey(strOberAftNr);
                satz = oberauftrag.myGetCurrentRecord();
                return bSatzGef;
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes the record into the form, with the customer shown as "number name" so
        /// myFormatKdNr can take it apart again. It then reloads both order grids and sets the
        /// delete button visibility. Errors are only logged.
        /// </summary>
        void myPageShow(ref Class_Sql_OberAuftrag.s_satz satz)
        {
            try
            {
                cbOberauftrag.Text = satz.StrOberAftNr;
                cbKndNr.Text = satz.LAftKndNr + " " + myReadKdName(satz.LAftKndNr.ToString());
                tbBz.Text = satz.StrAftBz;
                myLoadDataGrids_for_selection();
                mySetButtonTextDelete();
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Points the user to the save button once. Clearing the changed flag means later function
        /// keys stay silent until another edit sets it again.
        /// </summary>
        void myAskToSave()
        {
            ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.eingaben_speichern_3) + ClassTool.doGetButtonTxt(false), "Hinweis");
            btnSpeichern.Focus();
            ClassStaticValues.BDataChanged = false; // nur einmalig auf den Button hinweisen ...
        }

        #region Änderungsprüfung

        void tbBz_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Any text change in Bezeichnung counts as an unsaved edit, including changes made in
            // code by myPageShow or myPageClear.
            ClassStaticValues.BDataChanged = true;
        }

        void cbKndNr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ClassStaticValues.BDataChanged = true;
        }

        void Oberauftrag_KeyUp(object sender, KeyEventArgs e)
        {
            // F1 and F3 to F8 trigger the unsaved-changes reminder, while F2 and other keys do
            // not.
            switch (e.Key)
            {
                case Key.F1:
                case Key.F3:
                case Key.F4:
                case Key.F5:
                case Key.F6:
                case Key.F7:
                case Key.F8:
                    if (ClassStaticValues.BDataChanged)
                    {
                        myAskToSave();
                    }
                    break;
            }
        }

        #endregion Änderungsprüfung
    }
}
