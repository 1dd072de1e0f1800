/*
 * Renames an order (Auftrag) number from a WPF page. On load it fills a grid of orders from TAft,
 * keyed by AftNr. The user picks an order by clicking a grid row or typing its number, which loads
 * the record and shows its description and remark. Saving validates the form, copies the window
 * into a record plus a new key, checks that the new key is unused and hands the rename to
 * ClassAuftragRename; on success the form is cleared and the old grid row is replaced by a freshly
 * queried one. Checkboxes and text boxes drive row filters on the shared dtAuft/dvAuft pair, which
 * myLoadDataGrid rebuilds.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using QuadaRix.Container;
using QuadaRix.db;
using QuadaRix.SQL;

using gh_lib;

namespace QuadaRix.Pages {
	public partial class PageAuftragRename : Page {

		ClassMyLib myLib = new ClassMyLib();
		ClassFm myMsg = new ClassFm();
		ClassAuftrag myAuft = new ClassAuftrag();
		DateTime myEmptyDate = ClassTool.doGetEmptyDate();
		/// <summary>
		/// Rebuilt by every myLoadDataGrid call; its primary key on AftNr lets myInsertDataGrid
		/// find and remove the row with the old number.
		/// </summary>
		private DataTable dtAuft;
		/// <summary>
		/// View over dtAuft and DataContext of the grid; it stays null until the first load, which
		/// is why several methods test it.
		/// </summary>
		private DataView dvAuft;
		/// <summary>
		/// Set as the page's DataContext in the constructor, so XAML bindings without their own
		/// source resolve against it.
		/// </summary>
		ValidateAuftrag validAuft = new ValidateAuftrag();

		public PageAuftragRename() {
			InitializeComponent();
			DataContext = validAuft;
		}
		/// <summary>
		/// Checks the header fields in a fixed order and stops at the first failure, showing a
		/// message and focusing that box: old number present, old number without '#', new number
		/// present, new number numeric or permitted otherwise, description present. Returns true
		/// only when all checks pass.
		/// </summary>
		bool myValidateBeforeUpdate() {
			try {
				#region kopf
				if (string.IsNullOrWhiteSpace(tbAftNr.Text)) {
					// Pflichtfeld muss beschrieben sein //
					ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Auftrags-Nr.");
					tbAftNr.Focus();
					return false;
				}
				if (myValidateTrennzeichenBeforeUpdate() == false) {
					return false;
				}
				if (string.IsNullOrWhiteSpace(tbAftNrNeu.Text)) {
					// Pflichtfeld muss beschrieben sein //
					ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Auftrags-Nr. neu");
					tbAftNrNeu.Focus();
					return false;
				}
				if (myValidateAuftNrNeu() == false) {
					return false;
				}
				if (string.IsNullOrWhiteSpace(tbBez.Text)) {
					// Pflichtfeld muss beschrieben sein //
					ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Bezeichnung");
					tbBez.Focus();
					return false;
				}
				#endregion
			} catch (Exception ex) {
				#region catch
				ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
				throw;
				#endregion
			}
			return true;
		}
		/// <summary>
		/// Accepts any text that parses as a long, e.g. "1042"; "A-12" fails parsing, and so does a
		/// number too large for a long. A failing value is still accepted when istWartungJa returns
		/// true; otherwise two messages are shown and false is returned.
		/// </summary>
		bool myValidateAuftNrNeu() {
			// Neue Aufrtags-Nr. muss numerisch sein for Normalo user.
			try {
				long.Parse(tbAftNrNeu.Text);
				return true;
			} catch (Exception) {
				ClassBerechtigung myBerechtigung = new ClassBerechtigung();
				if (!myBerechtigung.istWartungJa()) {
					ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch), "Auftrags-Nr. neu");
					ClassStaticMsg.doMessage(myBerechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
					tbAftNrNeu.Focus();
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Rejects '#' in the old number because it is reserved as a separator.
		/// </summary>
		private bool myValidateTrennzeichenBeforeUpdate() {
			try {
				#region kopf
				if (tbAftNr.Text.IndexOf("#") > -1) {
					// Trennzeichen reserviert //
					ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.TrennzReserviert), "Auftrags-Nr. " + tbAftNr.Text);
					tbAftNr.Focus();
					return false;
				}
				return true;
				#endregion
			} catch (Exception ex) {
				#region catch
				ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
				throw;
				#endregion
			}
		}
		/// <summary>
		/// Sets the old and new keys from the trimmed text, then loads the stored record for the
		/// old key. Any exception while assigning the key fields is shown to the user as an input
		/// error and returns false instead of being logged and rethrown.
		/// </summary>
		private Boolean myCopyWindowToSatz(ref Class_Sql_AuftragAllg.s_satz satz, ref Class_Sql_AuftragAllg.s_key newKey) {
			try {
				try {
					satz.keyAft.strAftNr = tbAftNr.Text.Trim();
					newKey.strAftNr = tbAftNrNeu.Text.Trim();
				} catch (Exception ex) {
					// Prüfung Key Eingabe //
					ClassStaticMsg.doMessage(ex.Message, "Auftrags-Nr.");
					return false;
				}
				if (myAuft.myLoadRecord_UniqeKey(satz.keyAft) == false) {
					ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Auftrag_nicht_vorhanden), "Auftrags-Nr. " + satz.keyAft.strAftNr);
					tbAftNr.Focus();
					return false;
				}
				// satz is replaced by the stored record, so only the description and remark typed
				// in the window overwrite stored values, and the "0" check tests the loaded key.
				satz = myAuft.myGetCurrentRecord();
				if (satz.keyAft.strAftNr == "0") {
					ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Auftrag_0_nicht_umbenennen), "Auftrags-Nr. " + satz.keyAft.strAftNr);
					tbAftNr.Focus();
					return false;
				}

				/* Bezeichnung */
				satz.StrAftBz = tbBez.Text;

				/* Bemerkung */
				satz.StrAftBmk = tbBem.Text;

			} catch (Exception ex) {
				#region catch
				ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
				throw;
				#endregion
			}
			return true;
		}
		/// <summary>
		/// Refreshes the grid after a rename without a full reload: queries the order by the new
		/// key in TAft, falls back to TUnterAft when nothing is found, and only when exactly one
		/// row returns imports it and removes the old-number row via the primary key. Errors are
		/// logged and swallowed, so a failed grid refresh leaves the reported rename standing.
		/// </summary>
		private void myInsertDataGrid(ref Class_Sql_AuftragAllg.s_satz satz, string strOldAuftNr) {
			if (dvAuft == null) {
				return;
			}
			try {
				var conn = ClassStaticDB.getConnection();

				string qry = Class_SQL_Join.getSqlQry_AuftKunde("TAft") + Class_Sql_AuftragAllg.getSqlWhere(satz.keyAft);

				DataTable tmpdt = myLib.doFillDataTable(conn, null, qry, 1);
				if (tmpdt.Rows.Count == 0) {
					qry = Class_SQL_Join.getSqlQry_AuftKunde("TUnterAft") + Class_Sql_AuftragAllg.getSqlWhere(satz.keyAft);
					tmpdt.Merge(myLib.doFillDataTable(conn, null, qry, 1));
				}
				ClassStaticDB.closeConnection();
				if (tmpdt.Rows.Count == 1) {
					dtAuft.ImportRow(tmpdt.Rows[0]);
					DataRow existingRow = dtAuft.Rows.Find(strOldAuftNr);
					if (existingRow != null) {
						dtAuft.Rows.Remove(existingRow);
					}
				}
				tmpdt.Dispose();
			} catch (Exception ex) {
				ClassLogger.Log(ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, "Fehler beim Insert DataGrid. Auftrag: " + satz.keyAft.strAftNr, ex.Message);
			}

		}

		#region Events

		/// <summary>
		/// Loads the grid with settled orders hidden. When istWartungJa returns false, a license
		/// message is shown and the save button disabled.
		/// </summary>
		private void Auftrag_Loaded(object sender, RoutedEventArgs e) {
			try {
				myLoadDataGrid(false);
				tbAftNr.Focus();
				// Lizenz-Einschränkung //
				ClassBerechtigung myBerechtigung = new ClassBerechtigung();
				if (!myBerechtigung.istWartungJa()) {
					ClassStaticMsg.doMessage(myBerechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
					btnSpeichern.IsEnabled = false;
				}
			} catch (Exception ex) {
				ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
			}

		}
		/// <summary>
		/// Builds the TAft join query, optionally limited to orders not yet settled, sorted by
		/// AftNr descending. Creates new dtAuft and dvAuft objects, so a RowFilter or Sort on the
		/// previous view does not carry over. The wait cursor is reset in finally even when loading
		/// fails and rethrows.
		/// </summary>
		private void myLoadDataGrid(bool bAbgerechneteAnzeigen) {
			try {
				mainGrid.Cursor = System.Windows.Input.Cursors.Wait;
				string qry = Class_SQL_Join.getSqlQry_AuftKunde("TAft");
				if (!bAbgerechneteAnzeigen) {
					qry += Class_Sql_AuftragAllg.getSqlWhereAuftragNichtAbgerechnet("TAft");
				}
				qry += Class_Sql_common.getSqlDescendingOrder("TAft.AftNr");

				dtAuft = myLib.doFillDataTable(ClassStaticDB.getConnection(), qry);
				ClassStaticDB.closeConnection();

				dtAuft.PrimaryKey = new DataColumn[] { dtAuft.Columns["AftNr"] };
				dvAuft = new DataView(dtAuft);
				dataGridAuftrag.DataContext = dvAuft;
			} catch (Exception ex) {
				ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
				throw;
			} finally {
				mainGrid.Cursor = System.Windows.Input.Cursors.Arrow;
			}

		}

		/// <summary>
		/// Logs and shows any exception from the rename; finally closes all connections whichever
		/// way myUmbenennen returned.
		/// </summary>
		private void btnSpeichern_Click(object sender, RoutedEventArgs e) {

			try {
				myUmbenennen();
			} catch (Exception ex) {
				#region catch
				ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
				ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
				#endregion
			} finally {
				ClassStaticDB.closeAllConnections();
			}
		}
		/// <summary>
		/// Runs validate, copy window to record, duplicate check, rename, then clears the form,
		/// reports in the status bar and patches the grid. strOldKey is taken before satz.keyAft is
		/// replaced, because myInsertDataGrid needs the new key for its query and the old one to
		/// remove the grid row.
		/// </summary>
		private void myUmbenennen() {
			try {
				#region main
				ClassStaticDB.getConnection();

				if (!myValidateBeforeUpdate()) {
					return;
				}

				Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();
				Class_Sql_AuftragAllg.s_key newKey = new Class_Sql_AuftragAllg.s_key();
				Exception error = new Exception();
				if (!myCopyWindowToSatz(ref satz, ref newKey)) {
					return;
				}
				string strOldKey = satz.keyAft.strAftNr;
				if (myAuft.myChkDuplicateKey(ref newKey) > 0) {
					ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Auftrag_vorhanden), "Auftrags-Nr. neu " + newKey.strAftNr);
					tbAftNrNeu.Focus();
					return;
				}

				ClassAuftragRename myRen = new ClassAuftragRename(ref satz);
				ClassMyLib.myRC rc = myRen.doRename(newKey);

				// Any result other than Update counts as failure; the form keeps its contents.
				if (rc != ClassMyLib.myRC.Update) {
					string errorText = "Fehler beim Ändern der SQL-Tabelle TAft";
					ClassStaticMsg.doMessage(error.Message, errorText);
					ClassLogger.Log(ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, errorText, error.Message);
					return;
				}
				myPageClear();
				statusbar_left.Text = "OK";
				statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Auftrag_umbenannt);
				// Built before satz.keyAft is replaced, so it reads old -> new, e.g. "-
				// Auftrags-Nr. 1041 -> 1042".
				statusbar_right.Text = "- Auftrags-Nr. " + satz.keyAft.strAftNr + " -> " + newKey.strAftNr;
				satz.keyAft = newKey;
				myInsertDataGrid(ref satz, strOldKey);
				#endregion
			} catch (Exception ex) {
				#region catch
				ClassLogger.Log(ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
				throw;
				#endregion
			}
			ClassStaticDB.closeConnection();
		}

		/// <summary>
		/// Acts only when exactly one row is selected: reloads the full record by the row's order
		/// number and shows it.
		/// </summary>
		private void dataGridAuftrag_MouseDown(object sender, MouseButtonEventArgs e) {
			#region main
			Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();
			if (sender != null) {
				DataGrid dg = sender as DataGrid;
				if (dg == null) {
					return;
				}
				if (dg.SelectedItems != null && dg.SelectedItems.Count == 1) {
					DataRowView item = (DataRowView)dg.SelectedItem;
					// Takes the key from the row's first column, so this depends on the column
					// order of the join query.
					satz.keyAft.strAftNr = item.Row.ItemArray[0].ToString();
					try {
						if (myAuft.myLoadRecord_UniqeKey(satz.keyAft)) {
							satz = myAuft.myGetCurrentRecord();
							myPageShow(ref satz);
						} else {
							ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Auftrag_nicht_vorhanden), "Auftrags-Nr. " + satz.keyAft.strAftNr);
							return;
						}
					} catch (Exception ex) {
						ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
						ClassStaticMsg.doMessage(ex.Message, "Fehler beim Lesen Key: " + satz.keyAft.strAftNr);
						return;
					}
				}
			}
			#endregion
		}
		/// <summary>
		/// Fills only old number, description and remark, leaving the new-number box as it is, and
		/// clears the status bar so an earlier rename message disappears.
		/// </summary>
		private void myPageShow(ref Class_Sql_AuftragAllg.s_satz satz) {
			tbAftNr.Text = satz.keyAft.strAftNr;
			tbBez.Text = satz.StrAftBz;
			tbBem.Text = satz.StrAftBmk;

			myClearStatusbar();
		}
		/// <summary>
		/// Resets the view filter and all four boxes; the colour goes back to black because
		/// tbAftNrNeu_LostFocus may have turned it red.
		/// </summary>
		private void myPageClear() {
			if (dvAuft != null) {
				dvAuft.RowFilter = "";
			}
			tbAftNr.Clear();
			tbAftNrNeu.Clear();
			tbBez.Clear();
			tbBem.Clear();
			tbAftNrNeu.Foreground = new SolidColorBrush(Colors.Black);
		}
		private void myClearStatusbar() {
			statusbar_left.Text = "";
			statusbar_middle.Text = "";
			statusbar_right.Text = "";
		}

		/// <summary>
		/// Looks up the typed number when leaving the box and fills the form if found; an unknown
		/// number leaves the form unchanged without a message.
		/// </summary>
		private void tbAftNr_LostFocus(object sender, RoutedEventArgs e) {
			if (string.IsNullOrEmpty(tbAftNr.Text)) { return; }
			Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();
			try {
				satz.keyAft.strAftNr = tbAftNr.Text.Trim();
			} catch (Exception ex) {
				ClassStaticMsg.doMessage(ex.Message, "Auftrags-Nr falsch");
				return;
			}
			try {
				if (myAuft.myLoadRecord_UniqeKey(satz.keyAft)) {
					satz = myAuft.myGetCurrentRecord();
					myPageShow(ref satz);
				}
			} catch (Exception ex) {
				ClassStaticMsg.doMessage(ex.Message, "Daten-Fehler");
			}

		}
		/// <summary>
		/// Disposes the view and table; myLoadDataGrid creates new ones if the page loads again.
		/// </summary>
		private void Auftrag_Unloaded(object sender, RoutedEventArgs e) {
			if (dvAuft != null) {
				dvAuft.Dispose();
			}
			if (dtAuft != null) {
				dtAuft.Dispose();
			}
		}
		private void tbFilterKdname_TextChanged(object sender, TextChangedEventArgs e) {
			myRowFilterKdName();
		}

		/// <summary>
		/// Checked: sorts by customer last name and applies the name filter; unchecked: filters by
		/// order number instead.
		/// </summary>
		private void cbFilterKdName_Click(object sender, RoutedEventArgs e) {
			bool nullable = (bool)cbFilterKdName.IsChecked;
			if (nullable == true) {
				dvAuft.Sort = "KndNNm";
				tbFilterKdname.Focus();
				myRowFilterKdName();
			} else {
				myRowFilterAftragsNr();
			}
		}
		/// <summary>
		/// Shows rows with AftNr less than or equal to the typed value and unchecks the name
		/// filter. Single quotes are doubled so they stay inside the filter literal; an invalid
		/// expression is ignored.
		/// </summary>
		private void myRowFilterAftragsNr() {
			if (string.IsNullOrWhiteSpace(tbAftNr.Text)) {
				dvAuft.RowFilter = "";
			} else {
				cbFilterKdName.IsChecked = false;
				try {
					string whereFilter = "AftNr <= '" + tbAftNr.Text.Trim().Replace("'", "''") + "'";
					dvAuft.RowFilter = whereFilter;
				} catch (Exception) {
				}
			}
		}
		/// <summary>
		/// Acts only while the name checkbox is checked. For text "mei" the filter becomes KndNNm
		/// like '%mei%' or KndVNm like '%mei%', matching last or first names containing it; blank
		/// text removes the filter.
		/// </summary>
		private void myRowFilterKdName() {
			bool nullable = (bool)cbFilterKdName.IsChecked;
			if (nullable == false) {
				return;
			}
			if (string.IsNullOrWhiteSpace(tbFilterKdname.Text)) {
				dvAuft.RowFilter = "";
			} else {
				try {
					string filterText = tbFilterKdname.Text.Replace("'", "''");
					StringBuilder whereFilter = new StringBuilder("KndNNm");
					whereFilter.Append(" like '%").Append(filterText).Append("%' or ");
					whereFilter.Append("KndVNm").Append(" like '%").Append(filterText).Append("%'");
					dvAuft.RowFilter = whereFilter.ToString();
				} catch (Exception ex) {
					ClassStaticMsg.doMessage(ex.Message, "Hinweis - RowFilter ungültig!");
				}
			}
		}

		/// <summary>
		/// Focusing the name box switches name filtering on.
		/// </summary>
		private void tbFilterKdname_GotFocus(object sender, RoutedEventArgs e) {
			cbFilterKdName.IsChecked = true;
		}

		/// <summary>
		/// Reloads from the database, including settled orders while checked.
		/// </summary>
		private void cbFilterAbgerechnet_Click(object sender, RoutedEventArgs e) {
			bool nullable = (bool)cbFilterAbgerechnet.IsChecked;
			if (nullable == true) {
				myLoadDataGrid(true);
			} else {
				myLoadDataGrid(false);
			}
		}

		/// <summary>
		/// Colours the new number red when it already exists and black otherwise; this is only a
		/// hint, as myUmbenennen checks for duplicates again before renaming. The text is used here
		/// without trimming.
		/// </summary>
		private void tbAftNrNeu_LostFocus(object sender, RoutedEventArgs e) {
			if (string.IsNullOrEmpty(tbAftNrNeu.Text)) {
				return;
			}

			Class_Sql_AuftragAllg.s_key newKey = new Class_Sql_AuftragAllg.s_key();
			newKey.strAftNr = tbAftNrNeu.Text;
			if (myAuft.myChkDuplicateKey(ref newKey) > 0) {
				tbAftNrNeu.Foreground = new SolidColorBrush(Colors.Red);
				return;
			}
			tbAftNrNeu.Foreground = new SolidColorBrush(Colors.Black);

		}

		#endregion events

	}
}
