/*
 * A WPF page for creating or editing cost-centre records ("Kostenstelle"/"Arbeitsgang") held in an
 * OLE DB database. The constructor flag fixes whether saving inserts or updates. On load, all
 * records joined with their groups are filled into a DataTable shown in a sorted grid; in new mode
 * the next key is proposed. Clicking a grid row or leaving the key box loads that record into the
 * form. Saving, by button or Ctrl+Enter, validates and copies the form into an s_satz struct,
 * checks the key, writes through ClassKostenstelle, and then mirrors the change into the grid's
 * table in memory instead of reloading it.
 */
using gh_lib;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuadaRix.db;
using QuadaRix.SQL;
using System.Data;
using System.Windows.Navigation;
using System.Reflection;
using static gh_lib.ClassMyLib;

namespace QuadaRix.Pages
{
    public partial class PageKostenstellen : Page
    {
		/// <summary>
		/// Group box headers; Kostenstellen_Loaded picks one according to bParamKstNeu.
		/// </summary>
		private const string kKOSTENSTELLE_NEU = "Arbeitsgang und Kostenstelle - neu";
		private const string kKOSTENSTELLE_AENDERN = "Arbeitsgang und Kostenstelle - ändern";

		#region Variable

		ClassMyLib myLib = new ClassMyLib();
		DataTable dtKostenstelle;
		DataTable dtGruppe;
		ClassFm myMsg = new ClassFm();

		/// <summary>
		/// Set once by the constructor: true means saving inserts a new record, false means it
		/// updates an existing one; it also selects the header and button text.
		/// </summary>
		private bool bParamKstNeu = true;

		/// <summary>
		/// This instance becomes the page DataContext, so the page's XAML bindings resolve against
		/// it.
		/// </summary>
		private ValidateKst validKst = new ValidateKst();

		#endregion

		#region Constructors
		public PageKostenstellen(bool bKstNeu)
        {
			bParamKstNeu = bKstNeu;

            // InitializeComponent must run before the next lines, because cbGruppe and
            // LinkGruppenAnlegen only exist after it.
            InitializeComponent();
			DataContext = validKst;
			// hier die Combobox befüllen mit den möglichen Gruppen lt. Tab in DB
			BindComboBox(cbGruppe);
			LinkGruppenAnlegen.Click += LinkGruppenAnlegen_Click;
        }

		/// <summary>
		/// Disables the ribbon while the group page function is shown; pageFunction_Return turns it
		/// back on when that page returns.
		/// </summary>
		private void LinkGruppenAnlegen_Click(object sender, RoutedEventArgs e)
		{
			((MainWindow)Window.GetWindow(this)).Ribbon.IsEnabled = false;

			PageFuncGruppen page = new PageFuncGruppen("Initial Data Item Value");
			page.Return += new ReturnEventHandler<string>(pageFunction_Return);
			NavigationService.Navigate(page);
		}

		private void pageFunction_Return(object sender, ReturnEventArgs<string> e)
		{
			((MainWindow)Window.GetWindow(this)).Ribbon.IsEnabled = true;

			// return null means cancel
			if (e.Result == null)
				return;

            // myMessages
            String kostenstelleGeaendert = myMsg.myGetMsg(ClassFm.enumMsg.Kostenstelle_geaendert);
            String kostenstelleAngelegt = myMsg.myGetMsg(ClassFm.enumMsg.Kostenstelle_angelegt);

            String _retValue = e.Result;

            // The status bar is filled only when the returned text equals one of these two
            // messages; any other non-null result only triggers the combo refresh below.
            if (_retValue.Equals(kostenstelleGeaendert) || _retValue.Equals(kostenstelleAngelegt))
            {
                this.statusbar_left.Text = "OK";
                this.statusbar_middle.Text = _retValue;
            }

			// Reloads the groups, so that groups added on the group page appear in the combo.
			BindComboBox(cbGruppe);
        }


		/// <summary>
		/// myLoadDataTableGruppe replaces dtGruppe with a new table, so ItemsSource must be
		/// reassigned each time. With these paths, cbGruppe shows GrpBez, and SelectedValue holds
		/// the group number GrpNr.
		/// </summary>
		public void BindComboBox(ComboBox comboBoxName)
		{
			// Load the list of Items from the DataTable / Database
			myLoadDataTableGruppe();

			comboBoxName.ItemsSource = dtGruppe.DefaultView;
			comboBoxName.DisplayMemberPath = dtGruppe.Columns["GrpBez"].ToString();
			comboBoxName.SelectedValuePath = dtGruppe.Columns["GrpNr"].ToString();
		}

		#endregion


			#region Events

		private void Kostenstellen_Loaded(object sender, RoutedEventArgs e)
        {
			// beim Laden der Page die Kostenstellen einlesen
			System.Data.OleDb.OleDbConnection myCon = ClassStaticDB.getConnection();
			dtKostenstelle = myLib.doFillDataTable(myCon, 
				Class_Sql_Kostenstelle.getSqlQry_Join_TGrp() + Class_Sql_Kostenstelle.getSqlAscendingOrder("TKst.KstNr"));
			ClassStaticDB.closeConnection();

			//// hier den Primary-Key für das DataTable setzen
			dtKostenstelle.PrimaryKey = new DataColumn[]{
				dtKostenstelle.Columns[0] };

			// sortieren
			DataGridColumn _Spalte = this.dataGridKostenstelle.Columns[0];
			// The primary key on the first column lets myUpdateDataGrid find rows by KstNr with
			// Rows.Find. The grid view is sorted ascending by the first grid column's sort member.
			this.dataGridKostenstelle.Items.SortDescriptions.Add(
				new System.ComponentModel.SortDescription(_Spalte.SortMemberPath, System.ComponentModel.ListSortDirection.Ascending));
			// hier die Gesamtliste anzeigen im Data-Grid
			this.dataGridKostenstelle.DataContext = dtKostenstelle;

			if (bParamKstNeu)
            {
				this.grpKst.Header = kKOSTENSTELLE_NEU;
				// get Max-Key und aufaddieren
				ClassKostenstelle myKst = new ClassKostenstelle();
				// Proposes the next free key as the highest key plus one, e.g. 17 becomes 18.
				// Focus then goes to the description, since the key is already filled.
				long _l = myKst.myGetMaxKey() + 1;
				tbKostenstelle.Text = _l.ToString();
				tbBezeichnung.Focus();
			}
			else
            {
				this.grpKst.Header = kKOSTENSTELLE_AENDERN;
				tbKostenstelle.Focus();
			}

			btnSpeichern.Content = ClassTool.doGetButtonTxt(bParamKstNeu);
		}

        private void myLoadDataTableGruppe()
        {
			// hier die eindeutige Gruppen einlesen
			System.Data.OleDb.OleDbConnection myCon = ClassStaticDB.getConnection();
			// evtl. vorher löschen
			if (dtGruppe != null)
				dtGruppe.Clear();
			// The old table's rows are cleared, and then the field points to a new table from
			// doFillDataTable.
			dtGruppe = myLib.doFillDataTable(myCon, Class_Sql_Gruppen.getSqlQry());
			ClassStaticDB.closeConnection();
		}

		/// <summary>
		/// Acts only when exactly one row is selected. The key is read from the row's first column;
		/// a value that cannot be converted becomes 0 and is looked up like any other key.
		/// </summary>
		private void dataGridKostenstelle_MouseDown(object sender, MouseButtonEventArgs e)
		{
			Class_Sql_Kostenstelle.s_satz mySatz = new Class_Sql_Kostenstelle.s_satz();

			if (sender != null)
			{
				DataGrid _grid = sender as DataGrid;
				if (_grid != null && _grid.SelectedItems != null && _grid.SelectedItems.Count == 1)
				{

					// eine Zeile ist selektiert
					System.Data.DataRowView _rowView = (System.Data.DataRowView)_grid.SelectedItem;

					#region Get Key
					try
					{
						mySatz.keyKst.lKstNr = Convert.ToInt64(_rowView.Row.ItemArray[0]);
					}
					catch (Exception )
					{
						mySatz.keyKst.lKstNr = 0;
					}

					#endregion

					try
					{
						ClassKostenstelle myKst = new ClassKostenstelle();
						// The record is reloaded from the database rather than taken from the grid
						// row, so the form shows the stored values.
						if (myKst.myLoadRecord_UniqeKey(mySatz.keyKst))
						{
							mySatz = myKst.myGetCurrentRecord();

							myPageShow(ref mySatz);
						}
						else
						{
							ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Arbeitsgang_nicht_vorhanden));
							return;
						}
					}
					catch (Exception ex)
					{
						ClassStaticMsg.doMessage(ex.Message, "Fehler beim Lesen Key: " + mySatz.keyKst.lKstNr.ToString());
					}

					return;
				}
			}
		}

		/// <summary>
		/// Copies the struct into the controls. BtKstEinzeln 1 checks the box; any other value
		/// unchecks it. The status bar is blanked because it no longer refers to the shown record.
		/// </summary>
		private void myPageShow(ref Class_Sql_Kostenstelle.s_satz kst)
		{
			tbKostenstelle.Text = kst.keyKst.lKstNr.ToString();
			tbBezeichnung.Text = kst.StrKstBez;
			tbText.Text = kst.StrKstBsch;
			cbGruppe.SelectedValue = kst.lKstGrp;
			if (kst.BtKstEinzeln == 1)
				chkEinzelAuflisten.IsChecked = true;
			else
				chkEinzelAuflisten.IsChecked = false;

			myClearStatusbar();
		}

		private void myClearPage()
        {
			tbKostenstelle.Clear();
			tbBezeichnung.Clear();
			tbText.Clear();
			// Setting SelectedValue to 0 leaves the combo without a selection unless a group
			// numbered 0 exists.
			cbGruppe.SelectedValue = 0;
			chkEinzelAuflisten.IsChecked = false;

			myClearStatusbar();
		}

		private void myClearStatusbar()
        {
			this.statusbar_left.Text = "";
			this.statusbar_middle.Text = "";
			this.statusbar_right.Text = "";
		}

        /// <summary>
        /// Checks only that key, description and group text are non-empty. The number format is
        /// checked later by myCopyWindowToSatz. Focus moves to the first failing field.
        /// </summary>
        private bool myValidateBeforeUpdate()
        {
			// hier müssen Validierungen vorgenommen werden
			if (string.IsNullOrWhiteSpace(tbKostenstelle.Text))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Arbeitsgang");
                tbKostenstelle.Focus();
                return false;
            }
			if (string.IsNullOrWhiteSpace(tbBezeichnung.Text))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Bezeichnung");
                tbBezeichnung.Focus();
                return false;
            }

			if (String.IsNullOrEmpty(cbGruppe.Text))
            {
				ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Kostenstelle");
                cbGruppe.Focus();
                return false;
            }
			return true;
        }

		/// <summary>
		/// Overwrites the grid's in-memory row by column position 0 to 4, so the join query's first
		/// five columns must be in this order. If no row has the key, nothing changes; exceptions
		/// are only logged.
		/// </summary>
		private void myUpdateDataGrid(ref Class_Sql_Kostenstelle.s_satz satz)
		{
			DataRow _row = null;

			// hier muss nur die komplette Zeile aktualisiert werden
			try
			{
				_row = dtKostenstelle.Rows.Find(satz.keyKst.lKstNr);

				if (_row != null)
				{
					_row[0] = satz.keyKst.lKstNr;
					_row[1] = satz.StrKstBez;
					_row[2] = satz.StrKstBsch;
					_row[3] = satz.lKstGrp;
					_row[4] = satz.BtKstEinzeln;
				}
			}
			catch (Exception)
			{
				ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, "Fehler beim Update DataGrid" + satz.keyKst.lKstNr.ToString());
			}
		}

		/// <summary>
		/// Rereads the stored record by its key and appends it to dtKostenstelle with ImportRow.
		/// Only a result of exactly one row is imported; zero or several rows leave the grid
		/// unchanged.
		/// </summary>
		private void myInsertDataGrid(ref Class_Sql_Kostenstelle.s_satz satz)
		{
			// nur ein Datensatz lt. Key selektieren und in Datagrid einfügen
			String _sql = Class_Sql_Kostenstelle.getSqlQry() +
				Class_Sql_Kostenstelle.getSqlWhere(satz.keyKst);

			DataTable _dt = myLib.doFillDataTable(ClassStaticDB.getConnection(), _sql, 2);
			ClassStaticDB.closeConnection();
			try
			{
				// OK, ein Satz gefunden
				if (_dt.Rows.Count == 1)
				{
					dtKostenstelle.ImportRow(_dt.Rows[0]);
				}
			}
			catch (Exception ex)
			{
				ClassLogger.Log(MethodBase.GetCurrentMethod().Name, "Fehler beim Insert DataGrid" + satz.keyKst.lKstNr.ToString(), ex.Message);
			}
			_dt.Dispose();
		}

		/// <summary>
		/// kopiert die Window-Felder in die Datenstruktur zum Insert/Update
		/// </summary>
		/// <returns></returns>
		private bool myCopyWindowToSatz(ref Class_Sql_Kostenstelle.s_satz kst)
		{
			// Arbeitsgang
			try
			{
				// int.Parse throws on empty text, on text that is not a number such as "12a", or
				// on values outside Int32. The message is shown, and false aborts the save.
				kst.keyKst.lKstNr = int.Parse(tbKostenstelle.Text);
			}
			catch (Exception ex)
			{
				ClassStaticMsg.doMessage(ex.Message, "Kostenstelle");
				return false;
			}

			kst.StrKstBez = tbBezeichnung.Text;
			kst.StrKstBsch = tbText.Text;

			// Gruppe laden
			try
			{
				// With no group selected, lKstGrp keeps the struct's default value.
				if (cbGruppe.SelectedValue != null)
					kst.lKstGrp = myLib.doStringToInt32(cbGruppe.SelectedValue.ToString());
			}
			catch (Exception ex)
			{
				ClassStaticMsg.doMessage(ex.Message, "Gruppe");
				return false;
			}

			if (chkEinzelAuflisten.IsChecked.Value)
				kst.BtKstEinzeln = 1;
			else
				kst.BtKstEinzeln = 0;

			return true;
		}


		#endregion

		private void btnKstAnlegen_Click(object sender, RoutedEventArgs e)
		{
			myAnlegen();
		}

		/// <summary>
		///  Methode Anlegen eines neuen Arbeitsgangs
		/// </summary>
		private void myAnlegen()
        {
			// The order is validate, copy the form, reject a key that already exists (count > 0),
			// insert, clear the form, set the status, then append to the grid.
			if (! myValidateBeforeUpdate())
				return;

			Class_Sql_Kostenstelle.s_satz s_Satz = new Class_Sql_Kostenstelle.s_satz();
			Exception myEx = new Exception();

			if (!myCopyWindowToSatz(ref s_Satz))
				return;

			ClassKostenstelle myKst = new ClassKostenstelle();
			
			// prüfen ob Schlüssel schon vorhanden ist
			if (myKst.myChkDuplicateKey(ref s_Satz.keyKst) > 0)
			{
				// Arbeitsgang schon vorhanden => Abbruch
				ClassStaticMsg.doMessage(
					myMsg.myGetMsg(ClassFm.enumMsg.Arbeitsgang_vorhanden), 
					"Arbeitsgang " + s_Satz.keyKst.lKstNr.ToString());
				return;
			}

			// The insert counts as done only when it returns myRC.Success; myEx is passed by ref
			// so its message can be shown.
			if (myKst.myInsert(ref s_Satz, ref myEx) != myRC.Success)
            {
				ClassStaticMsg.doMessage(myEx.Message, "Fehler beim Insert");
				return;
			}

			// The form is cleared before the status text is written, because myClearPage also
			// blanks the status bar.
			myClearPage();
			this.statusbar_left.Text = "OK";
			this.statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Satz_angelegt);
			this.statusbar_right.Text = s_Satz.keyKst.lKstNr.ToString();

			myInsertDataGrid(ref s_Satz);
		}

		/// <summary>
		/// The change path: the key must already exist (a count of 0 aborts), and myUpdate must
		/// return myRC.OK. Unlike myAnlegen, the form stays filled afterwards.
		/// </summary>
		private void myAendern()
        {
			if (!myValidateBeforeUpdate())
				return;

			Class_Sql_Kostenstelle.s_satz s_Satz = new Class_Sql_Kostenstelle.s_satz();
			Exception myEx = new Exception();

			if (!myCopyWindowToSatz(ref s_Satz))
            {
				ClassStaticMsg.doMessage("Fehler beim Lesen User-Eingabe");
				return;
			}

			ClassKostenstelle myKst = new ClassKostenstelle();
			// prüfen ob Schlüssel vorhanden ist
			if (myKst.myChkDuplicateKey(ref s_Satz.keyKst) == 0)
			{
				// Arbeitsgang nicht vorhanden => Abbruch
				ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Arbeitsgang_nicht_vorhanden));
				return;
			}

			if (myKst.myUpdate(ref s_Satz, ref myEx) != myRC.OK)
			{
				ClassStaticMsg.doMessage(myEx.Message, "Fehler beim Ändern");
				return;
			}

			this.statusbar_left.Text = "OK";
			this.statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Satz_geaendert);
			this.statusbar_right.Text = s_Satz.keyKst.lKstNr.ToString();

			myUpdateDataGrid(ref s_Satz);
		}

		/// <summary>
		/// Fills the form when a typed key matches a stored record; an unknown key leaves the
		/// fields as they are.
		/// </summary>
		private void tbKostenstelle_LostFocus(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(tbKostenstelle.Text))
				return;

			Class_Sql_Kostenstelle.s_satz mySatz = new Class_Sql_Kostenstelle.s_satz();
			ClassKostenstelle myKst = new ClassKostenstelle();

			try
			{
				mySatz.keyKst.lKstNr = myLib.doStringToInt32(tbKostenstelle.Text);
			}
			catch (Exception ex)
			{
				ClassStaticMsg.doMessage(ex.Message, "Kostenstelle falsch");
				return;
			}

			try
			{
				if (myKst.myLoadRecord_UniqeKey(mySatz.keyKst))
				{
					mySatz = myKst.myGetCurrentRecord();
					myPageShow(ref mySatz);
				}
			}
			catch (Exception ex)
			{
				ClassStaticMsg.doMessage(ex.Message, "Daten-Fehler");
			}


			return;
		}

		private void cbGruppe_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// Frees both tables when the page unloads.
		/// </summary>
		private void Kostenstellen_Unloaded(object sender, RoutedEventArgs e)
		{
			// hier die Tabellen freigeben
			dtKostenstelle.Dispose();
			dtGruppe.Dispose();
		}

		private void btnKstSpeichern_Click(object sender, RoutedEventArgs e)
		{
			mySpeichern();

		}

		/// <summary>
		/// Sends the save to myAnlegen or myAendern according to the mode. Any exception escaping
		/// them is logged and shown. The finally block closes all database connections whatever the
		/// outcome.
		/// </summary>
		private void mySpeichern()
		{
			try
			{
				if (bParamKstNeu)
					myAnlegen();
				else
					myAendern();
			}
			catch (Exception ex)
			{
				ClassLogger.Log(this.ToString(),
					MethodBase.GetCurrentMethod().Name,
					ex.Message);
				ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
			}
			finally
			{
				ClassStaticDB.closeAllConnections();
			}
		}

        /// <summary>
        /// Ctrl+Enter saves and marks the key as handled; a plain Enter does nothing here.
        /// </summary>
        private void Kostenstellen_KeyDown(object sender, KeyEventArgs e)
        {
			if (e.Key == Key.Return)
				if (e.Key == Key.Return)
				{
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						mySpeichern();
						e.Handled = true;
					}
				}
		}
	}
}
