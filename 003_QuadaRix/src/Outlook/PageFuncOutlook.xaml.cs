namespace QuadaRix.Outlook
{
	using gh_lib;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.OleDb;
	using System.Management;
	using System.Reflection;
	using System.Runtime.InteropServices;	// ReleaseComObject
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media.Effects;


	/// <summary>
	/// Interaction logic for PageFuncOutlook.xaml
	/// </summary>
	public partial class PageFuncOutlook : System.Windows.Navigation.PageFunction<string>
	{
		private ClassMyLib myLib = new ClassMyLib();
		private ClassFm myMsg = new ClassFm();				// Message-Fenster

		private DataView dvKontakte;
		private DataTable dtKontakte;

		private bool bOutlookLoaded = Pages.ClassStaticValues.BOutlookKontakteLoaded;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public PageFuncOutlook()
		{
			try
			{
				InitializeComponent();
			}
			catch (Exception exp)
			{
				ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
			}
		}


		#region "Methoden"
		private void Kundenstamm_Loaded(object sender, RoutedEventArgs e)
		{
			myInit();
		}

		/// <summary>
		/// Load Contacts
		/// </summary>
		private void myInit()
		{
			try
			{
				bool bLoadWithKdNr = true;			// true: colKdNr wird mit Dateninhalt 0 oder gültiger Nr. gefüllt
				ClassOutlookSqlTabelle outlTable = new ClassOutlookSqlTabelle();		// erstellt Mailtable (wenn mail-Access-Table noch nicht exist.)
				dtKontakte = null;

				if (!Pages.ClassStaticValues.BOutlookKontakteLoaded)
				{
					// Load Contacts from Outlook
					bool bNoContact;
					ClassOutlookSchnittstelle intKontakte = new ClassOutlookSchnittstelle();

					bLoadWithKdNr = true;
					// Access rows are loaded before the Outlook rows are merged, so in the
					// duplicate removal below the Access copy, which carries the customer number,
					// comes first and is kept.
					dtKontakte = outlTable.doLoadAccessKontakte(bLoadWithKdNr);		// lädt DatatableKontakten: ohne + mit KdNr.
					dtKontakte.Merge(intKontakte.doLoadKontakteInterop(out bNoContact));

					// No contacts from the mail client closes the page with a null result even
					// though Access rows were already loaded.
					if (bNoContact == true)
					{
						myReturnToCaller(null);
						return;
					}
					// Doubletten entfernen
					dtKontakte = myRemoveDuplicateRows(dtKontakte, ClassSqlOutlook.kCOL_EMAIL1ADDRESS, ClassSqlOutlook.kCOL_EMAIL2ADDRESS, ClassSqlOutlook.kCOL_EMAIL3ADDRESS);

					// Mail-Access-Table soll alle Daten bekommen - damit Outlook nur einmal abgefragt werden muß. Anschliessend werden nur die KdNr. gefüllt !!
					ClassSqlOutlook cSql = new ClassSqlOutlook();
					// The table is emptied and refilled from the merged, deduplicated set, so it
					// always ends up holding each address triple once.
					string strSqlDelete = cSql.getSqlDeleteKontakte();      // Access-Table löschen
					myLib.doExecuteNonQuery(QuadaRix.db.ClassStaticDB.getConnection(), null, strSqlDelete);
					// The OleDb connection is closed before DAO opens the same file; an open
					// connection would conflict with the DAO access.
					QuadaRix.db.ClassStaticDB.closeConnection();                // ist notwendig wegen DAO.-Zugriff

					string dbFile = QuadaRix.db.ClassStaticDB.doGetDbDatei();           // DatenbankName 
					string strTable = cSql.getTableName();                  // Kontakte
					myBulkExportToAccess(dtKontakte, dbFile, strTable);         // TabellenDaten in Outl-Table

					// After the first load in this session the mail client is not queried again;
					// later opens read only from Access.
					Pages.ClassStaticValues.BOutlookKontakteLoaded = true;
				}
				else // Outlook-Daten von AccessDb holen
				{
					bLoadWithKdNr = false;                              //colKdNr wird NICHT mit Daten gefüllt
					dtKontakte = outlTable.doLoadAccessKontakte(bLoadWithKdNr);      // lädt DatatableKontakten:mit oder ohne KdNr.
				}
				dvKontakte = new DataView(dtKontakte);
				dataGridKontakte.DataContext = dvKontakte;
			}
			catch (Exception exp)
			{
				ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
				ClassStaticMsg.doMessage(exp.Message, "Unerwarteter Fehler");
			}
		}


		/// <summary>
		/// Füllt Database-Acess-Tab. Kontakte mit Outlook-Kontakten (incl.Kundennr.)
		/// </summary>
		/// <param name="dtOutData">DataTable - Outlook-Kontakte</param>
		/// <param name="DBPath">Aktuelle Quadarix-DB</param>
		/// <param name="TableNm">TableName - Kontakte</param>
		private void myBulkExportToAccess(DataTable dtOutData, string DBPath, string TableNm)
		{
			// Description: Bulk add contents to Access Table | Connfiguration: .NET 2010, DAO.DBEngine.36 2010

			// === Hiltsklasse für COM-Instanz ======
			DAO.DBEngine MyDBWrapped = (DAO.DBEngine)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00000100-0000-0010-8000-00AA006D2EA4")));

			bool bFirstLoop = false;                                            // weil AddNew nur beim 1.Mal
			string pw = QuadaRix.db.ClassStaticDB.StrDbPW;
			try
			{
				// Opened with exclusive=false and readOnly=false; the password goes in the connect
				// string because the database is protected.
				DAO.Database MainDB = MyDBWrapped.OpenDatabase(DBPath, false, false,
															string.Format("MS Access;PWD={0}", pw));  // Zugriff auf PwD-DB DAO!!
				DAO.Recordset Rst;

				Rst = MainDB.OpenRecordset(TableNm, Type.Missing, Type.Missing, Type.Missing);  // Tabelle
				// Field objects are resolved once on the first row and reused, which assumes every
				// DataTable column name also exists in the Access table.
				DAO.Field[] rstField = new DAO.Field[dtOutData.Columns.Count];      // COM-Array benötigt => ist Fieldliste

				Boolean ShowMsg = false;
				for (int i = 0; i < dtOutData.Rows.Count; i++) // Loop Datatable
				{
					Rst.AddNew();
					for (int j = 0; j < dtOutData.Columns.Count; j++)    // Loop Columns
					{
						// NUR beim 1. Mal die Felder der outTable den Feldern Access-Tabelle zuordnen
						// weil bei .NET AddNew und recordSet.FldName in Schleife jeweils neu hinzugefügt wird!
						if (!bFirstLoop)
						{
							rstField[j] = Rst.Fields[dtOutData.Columns[j].ColumnName];  // Fields of Access
						} // ist aber NUR 1. mal bei beginn dieser Schleife

						// ------ Added for No of Column mismatch ----- 
						try
						{
							// A value that cannot be assigned is skipped and the row is still
							// saved with that field left empty; only the first such failure is
							// shown to the user.
							rstField[j].Value = dtOutData.Rows[i][j];             // Recordset - füllen
						}
						catch (Exception ex)
						{
							if (ShowMsg == false)
							{
								ClassStaticMsg.doMessage(ex.Message + " " + dtOutData.Rows[i][j].ToString(), "Unerwarteter Fehler");
								ShowMsg = true;
							}
						}
						// ------- Added for No of Column mismatch ----- 
					}
					// Saves the new record; bFirstLoop is set only after the first row so field
					// lookup happens once.
					Rst.Update(1, false);                               // Update-Aktion von Rst auf MainDB
					bFirstLoop = true;                                  // damit RecordFieldList nur beim 1.Mal zugeordnet
				}
				Rst.Close();
				MainDB.Close();
			}
			catch (Exception ex)
			{
				string strErrorInf = "Fehler beim Laden " + TableNm;
				ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, strErrorInf, ex.Message);
				ClassStaticMsg.doMessage(strErrorInf + " - " + ex.Message, "Unerwarteter Fehler");
				throw;
			}
			finally
			{
				// Releases the DAO engine even when the export throws, so the database file is not
				// kept locked.
				Marshal.ReleaseComObject(MyDBWrapped);		// from Interop.Marshal
				MyDBWrapped = null;
			}
		}


		/// <summary>
		/// Löscht Doubletten in Datatable.
		/// </summary>
		/// <param name="dTable"></param>
		/// <param name="colNr1">DataColumn Index</param>
		/// <param name="colNr2">DataColumn Index</param>
		/// <param name="colNr3">DataColumn Index</param>
		/// <returns></returns>
		private DataTable myRemoveDuplicateRows(DataTable dTable, short colNr1, short colNr2, short colNr3)
		{
			// unnötige Dublett-Kontakte löschen

			Hashtable hTable = new Hashtable();
			ArrayList duplicateList = new ArrayList();

			// Add list of all the unique item value to hashtable, which stores combination of key, "Value1 + Value2 + Value3".
			foreach (DataRow drow in dTable.Rows)
			{
				// Key is the three trimmed addresses joined with no separator, so "ab"+""+"c" and
				// "a"+"bc"+"" collide and count as duplicates; the first row seen wins.
				string key = drow[colNr1].ToString().Trim() + drow[colNr2].ToString().Trim() + drow[colNr3].ToString().Trim();
				if (hTable.Contains(key))
					duplicateList.Add(drow);
				else
					hTable.Add(key, string.Empty);
			}

			// Loop list of all the duplicate items, which stores in above foreach loop and remove all the rows one by one.
			foreach (DataRow dRow in duplicateList)
			{
				// Rows are removed after the scan because removing them from Rows during the
				// foreach would invalidate the enumeration.
				dTable.Rows.Remove(dRow);
			}
			// Datatable which does not contain any duplicate items.
			return dTable;
		}


		#endregion "Methoden"


		#region "ButtonClick"

		/// <summary>
		/// Zurück zum AufrufErstellungsfenster,
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnZurueck_Click(object sender, RoutedEventArgs e)
		{
			// rückgabe leer für  >kein neuer Kunde gewünscht<
			myReturnToCaller(null);
		}
		#endregion "ButtonClick"


		private void myDispose()
		{
			if (dvKontakte != null)
				dvKontakte.Dispose();
			if (dtKontakte != null)
				dtKontakte.Dispose();
		}

		/// <summary>
		/// Filter Row nach Mailadresse.
		/// </summary>
		private void myRowFilter()
		{
			try
			{
				// With no text and the checkbox cleared this returns early and the earlier filter
				// stays in place; "Kein Filter" is what clears it.
				if (dvKontakte == null || (string.IsNullOrWhiteSpace(tbFilter.Text) && chkAusblendenKdNr.IsChecked == false))
					// filter wirkt nur bei Eingabe von Text oder gesetzter Checkbox
					return;

				dvKontakte.RowFilter = "";
				string strFilter = string.Empty;

				if (!string.IsNullOrWhiteSpace(tbFilter.Text))
				{
					// set Filter
					StringBuilder sbCom = new StringBuilder("(");
					// The text is inserted into the RowFilter expression unescaped, so a quote in
					// it makes the expression invalid and ends up in the catch below.
					sbCom.Append("FirstName").Append(" like '%").Append(tbFilter.Text).Append("%' or ");
					sbCom.Append("LastName").Append(" like '%").Append(tbFilter.Text).Append("%' or ");
					sbCom.Append("MiddleName").Append(" like '%").Append(tbFilter.Text).Append("%' or ");
					sbCom.Append("Email1Address").Append(" like '%").Append(tbFilter.Text).Append("%' or ");
					sbCom.Append("Email2Address").Append(" like '%").Append(tbFilter.Text).Append("%' or ");
					sbCom.Append("Email3Address").Append(" like '%").Append(tbFilter.Text).Append("%')");
					strFilter = sbCom.ToString();
				}

				if (chkAusblendenKdNr.IsChecked == true)
				{
					if (!string.IsNullOrEmpty(strFilter))
					{
						strFilter += " AND ";
					}
					// Hides contacts that already have a customer number; works only where
					// unassigned rows hold NULL rather than "0".
					strFilter += "KndNr is null ";
				}
				dvKontakte.RowFilter = strFilter;
			}
			catch (Exception exp)
			{
				ClassStaticMsg.doMessage(exp.Message, "Hinweis - Filter ungültig!");
			}
		}

		#region "Events"
		/// <summary>
		/// Filter Kontakte anhand TextBoxinput..
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tbFilter_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			myRowFilter();
		}

		private void chkAusblendenKdNr_Click(object sender, RoutedEventArgs e)
		{
			myRowFilter();
		}

		private void chkKeinFilter_Checked(object sender, RoutedEventArgs e)
		{
			// rücksetzen
			chkAusblendenKdNr.IsChecked = false;
			tbFilter.Clear();
			// dvKontakte is null if loading failed; then there is no filter to reset.
			if (dvKontakte != null)
				dvKontakte.RowFilter = "";
			chkAusblendenKdNr.IsChecked = false;
		}

		private void tbFilter_GotFocus(object sender, RoutedEventArgs e)
		{
			chkKeinFilter.IsChecked = false;
		}

		/// <summary>
		/// Übernahme KundenName und Anschrift
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnUbernehmen_Click(object sender, RoutedEventArgs e)
		{
			// The licence is checked again at selection time, so a licence that expires while the
			// page is open still blocks the takeover.
			ClassBerechtigung cKontakte = new ClassBerechtigung();
			// verhindern, daß  im Verlauf der Eingabe die Lizenz abläuft !
			if (!cKontakte.istProbelizenzJa() && !cKontakte.istWartungJa())
			{
				ClassStaticMsg.doMessage(cKontakte.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
				myReturnToCaller(null);
				return;
			}

			try
			{
				// Kontaktdaten zurück
				System.Data.DataRowView dRowV = (System.Data.DataRowView)((Button)e.Source).DataContext;
				// Result format is "col0;col1;col2" read by position from the bound row; the
				// caller splits on ';', so a value containing ';' shifts the fields.
				StringBuilder sbRet = new StringBuilder(dRowV[0].ToString().Trim(), 5); //..Return = KdNr;
				sbRet.Append(";");
				sbRet.Append(dRowV[1].ToString().Trim());                           // 1.Email
				sbRet.Append(";");                                                  // 1.Email
				sbRet.Append(dRowV[2].ToString().Trim());                           // 2.Email
				myReturnToCaller(sbRet.ToString());
			}
			catch (Exception exp)
			{
				ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, exp.Message, "Letzte Zeile ?");
			}
		}
		#endregion "Events"


		private void myReturnToCaller(string strReturnMsg)
		{
			myDispose();
			// Both tables are disposed before returning; the page must not be used again after
			// this.
			OnReturn(new System.Windows.Navigation.ReturnEventArgs<string>(strReturnMsg));
		}
	}
}
