/*
 * A WPF page function for maintaining group records that returns a status string to the page that
 * navigated to it. On load it fills dtGruppen with all groups, sets its first column as primary
 * key and shows it in a grid sorted ascending by its first column. A group is picked by typing its
 * number and leaving the field, or by clicking a grid row; the record is then loaded through
 * ClassGruppen, shown in the text boxes, and either the create or the change button is enabled.
 * Create and change copy the text boxes into a record, check whether the key exists, then insert
 * or update. Both then dispose the table and return a message through OnReturn.
 */
using gh_lib;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Pages
{
	public partial class PageFuncGruppen : PageFunction<string>
	{
		private ClassMyLib myLib = new ClassMyLib();

		private ClassFm myMsg = new ClassFm();

		private DataTable dtGruppen;

		/// <summary>
		/// Validation object used as the page's DataContext, so bindings in the markup resolve
		/// against it.
		/// </summary>
		private ValidateGruppe grp = new ValidateGruppe();

		public PageFuncGruppen(string strParameter)
		{
			InitializeComponent();
			base.DataContext = grp;
		}

		private void btnAnlegen_Click(object sender, RoutedEventArgs e)
		{
			// An empty description stops here, before any record is built or the database is
			// touched.
			if (!myValidateBeforeUpdate())
			{
				return;
			}
			Exception ex = new Exception();
			// ex is passed by reference through myAnlegen to myInsert, and its Message becomes the
			// return text in one branch of the choice below.
			ClassMyLib.myRC num = myAnlegen(ref ex);
			string text = "";
			text = ((num != ClassMyLib.myRC.fehler) ? ex.Message : myMsg.myGetMsg(ClassFm.enumMsg.Kostenstelle_angelegt));
			myReturnToCaller(text);
		}

		private void myReturnToCaller(string strReturnMsg)
		{
			// The table is disposed before OnReturn, because returning ends this page function.
			myDispose();
			OnReturn(new ReturnEventArgs<string>(strReturnMsg));
		}

		private ClassMyLib.myRC myAendern(ref Exception ex)
		{
			Class_Sql_Gruppen.s_satz sZeilen = default(Class_Sql_Gruppen.s_satz);
			if (!myCopyWindowToSatz(ref sZeilen))
			{
				ClassStaticMsg.doMessage("Fehler beim Lesen User-Eingabe");
				return ClassMyLib.myRC.nichts_gefunden;
			}
			ClassGruppen classGruppen = new ClassGruppen();
			// Changing needs an existing key: a duplicate count of 0 means there is nothing to
			// update.
			if (classGruppen.myChkDuplicateKey(ref sZeilen) == 0)
			{
				ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Satz_nicht_vorhanden));
				return ClassMyLib.myRC.nichts_gefunden;
			}
			return classGruppen.myUpdate(ref sZeilen, ref ex);
		}

		private ClassMyLib.myRC myAnlegen(ref Exception ex)
		{
			Class_Sql_Gruppen.s_satz sZeilen = default(Class_Sql_Gruppen.s_satz);
			if (!myCopyWindowToSatz(ref sZeilen))
			{
				return ClassMyLib.myRC.nichts_gefunden;
			}
			ClassGruppen classGruppen = new ClassGruppen();
			// Creating is the reverse: any count above 0 means the number is taken, so the insert
			// is refused.
			if (classGruppen.myChkDuplicateKey(ref sZeilen) > 0)
			{
				ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Satz_vorhanden), "Gruppen " + sZeilen.keyGrp.lGrpNr);
				return ClassMyLib.myRC.nichts_gefunden;
			}
			return classGruppen.myInsert(ref sZeilen, ref ex);
		}

		private void myInsertDataGrid(ref Class_Sql_Gruppen.s_satz satz)
		{
			// Reads just the row for this key. It is imported only if exactly one row comes back,
			// and import errors are logged rather than shown.
			string sqlQry_ = Class_Sql_Gruppen.getSqlQry() + Class_Sql_Gruppen.getSqlWhere(satz.keyGrp);
			DataTable dataTable = myLib.doFillDataTable(ClassStaticDB.getConnection(), sqlQry_);
			ClassStaticDB.closeConnection();
			try
			{
				if (dataTable.Rows.Count == 1)
				{
					dtGruppen.ImportRow(dataTable.Rows[0]);
				}
			}
			catch (Exception ex)
			{
				ClassLogger.Log(MethodBase.GetCurrentMethod().Name, "Fehler beim Insert DataGrid" + satz.keyGrp.lGrpNr, ex.Message);
			}
			dataTable.Dispose();
		}

		private bool myCopyWindowToSatz(ref Class_Sql_Gruppen.s_satz grp)
		{
			try
			{
				// int.Parse throws on empty, non-numeric or out-of-range text, for example "12a".
				// The message is shown and false makes the caller abort.
				grp.keyGrp.lGrpNr = int.Parse(tbGruppe.Text);
			}
			catch (Exception ex)
			{
				ClassStaticMsg.doMessage(ex.Message);
				return false;
			}
			grp.StrGrpBez = tbBezeichung.Text;
			grp.StrGrpBsch = tbText.Text;
			return true;
		}

		private void btnAendern_Click(object sender, RoutedEventArgs e)
		{
			mySpeichern();
		}

		private void mySpeichern()
		{
			if (!myValidateBeforeUpdate())
			{
				return;
			}
			Exception ex = new Exception();
			ClassMyLib.myRC num = myAendern(ref ex);
			string text = "";
			text = ((num != 0) ? ex.Message : myMsg.myGetMsg(ClassFm.enumMsg.Kostenstelle_geaendert));
			myReturnToCaller(text);
		}

		private void btnZurueck_Click(object sender, RoutedEventArgs e)
		{
			// A null result tells the caller that nothing was saved.
			myReturnToCaller(null);
		}

		private void PageFunctionGruppen_Loaded(object sender, RoutedEventArgs e)
		{
			OleDbConnection connection = ClassStaticDB.getConnection();
			dtGruppen = myLib.doFillDataTable(connection, Class_Sql_Gruppen.getSqlQry());
			ClassStaticDB.closeConnection();
			// Keys the in-memory table on its first column, so each group number can appear only
			// once.
			dtGruppen.PrimaryKey = new DataColumn[1]
			{
				dtGruppen.Columns[0]
			};
			DataGridColumn dataGridColumn = dataGridGruppe.Columns[0];
			dataGridGruppe.Items.SortDescriptions.Add(new SortDescription(dataGridColumn.SortMemberPath, ListSortDirection.Ascending));
			dataGridGruppe.DataContext = dtGruppen;
		}

		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			// A blank number is ignored, so leaving the field empty keeps whatever the page shows.
			if (string.IsNullOrEmpty(tbGruppe.Text))
			{
				return;
			}
			Class_Sql_Gruppen.s_satz keyGrp_ = default(Class_Sql_Gruppen.s_satz);
			ClassGruppen classGruppen = new ClassGruppen();
			try
			{
				keyGrp_.keyGrp.lGrpNr = myLib.doStringToInt32(tbGruppe.Text);
			}
			catch (Exception ex)
			{
				ClassStaticMsg.doMessage(ex.Message, "Gruppe falsch");
				return;
			}
			try
			{
				// If found, the stored values replace the inputs and only changing is allowed. If
				// not, only creating is allowed, and the description fields are cleared while the
				// typed number stays.
				if (classGruppen.myLoadRecord_UniqeKey(keyGrp_.keyGrp))
				{
					keyGrp_ = classGruppen.myGetCurrentRecord();
					myPageShow(ref keyGrp_);
					myButtonEnable(btnAendern);
				}
				else
				{
					myButtonEnable(btnAnlegen);
					myClearPage();
				}
			}
			catch (Exception ex2)
			{
				ClassStaticMsg.doMessage(ex2.Message, "Daten-Fehler");
			}
		}

		private void myButtonEnable(Button btn)
		{
			// Buttons are matched by Name, and exactly one of the two ends up enabled.
			if (btn.Name.Equals(btnAnlegen.Name))
			{
				btnAnlegen.IsEnabled = true;
				btnAendern.IsEnabled = false;
			}
			else
			{
				btnAnlegen.IsEnabled = false;
				btnAendern.IsEnabled = true;
			}
		}

		private void myPageShow(ref Class_Sql_Gruppen.s_satz kst)
		{
			tbGruppe.Text = kst.keyGrp.lGrpNr.ToString();
			tbBezeichung.Text = kst.StrGrpBez;
			tbText.Text = kst.StrGrpBsch;
		}

		private void myClearPage()
		{
			tbBezeichung.Clear();
			tbText.Clear();
		}

		private bool myValidateBeforeUpdate()
		{
			// Whitespace-only text such as "   " counts as missing.
			if (string.IsNullOrWhiteSpace(tbBezeichung.Text))
			{
				ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Bezeichnung");
				tbBezeichung.Focus();
				return false;
			}
			return true;
		}

		private void dataGridGruppe_MouseDown(object sender, MouseButtonEventArgs e)
		{
			Class_Sql_Gruppen.s_satz keyGrp_ = default(Class_Sql_Gruppen.s_satz);
			if (sender == null)
			{
				return;
			}
			DataGrid dataGrid = sender as DataGrid;
			// Acts only when exactly one row is selected.
			if (dataGrid != null && dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count == 1)
			{
				DataRowView obj = (DataRowView)dataGrid.SelectedItem;
				try
				{
					// The first cell holds the group number. If it cannot be converted, 0 is
					// looked up instead and normally ends in the not-found branch.
					keyGrp_.keyGrp.lGrpNr = Convert.ToInt64(obj.Row.ItemArray[0]);
				}
				catch (Exception)
				{
					keyGrp_.keyGrp.lGrpNr = 0L;
				}
				try
				{
					ClassGruppen classGruppen = new ClassGruppen();
					if (classGruppen.myLoadRecord_UniqeKey(keyGrp_.keyGrp))
					{
						keyGrp_ = classGruppen.myGetCurrentRecord();
						myPageShow(ref keyGrp_);
						myButtonEnable(btnAendern);
					}
					else
					{
						ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Satz_nicht_vorhanden));
						myButtonEnable(btnAnlegen);
					}
				}
				catch (Exception ex)
				{
					ClassStaticMsg.doMessage(ex.Message, "Fehler beim Lesen Key: " + keyGrp_.keyGrp.lGrpNr);
				}
			}
		}

		private void myDispose()
		{
			dtGruppen.Dispose();
		}

		private void PageFunctionGruppen_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+Enter runs the same save path as the change button, and Handled stops the key
			// from being processed further.
			if (e.Key == Key.Return && e.Key == Key.Return && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
			{
				mySpeichern();
				e.Handled = true;
			}
		}
	}
}
