/*
 * Builds a WPF page for creating an order, changing an existing one, or creating a sub-order under
 * a selected order. The constructor fixes the mode, and myInit (on Initialized) and mySpeichern
 * (on save) both switch on it. Save runs through validation helpers, copies the form into an
 * s_satz record, then writes it through ClassAuftrag and updates the in-memory grid. The grid is
 * one DataTable merged from the TAft and TUnterAft queries, keyed and searched by AftNr, and
 * narrowed by the filter handlers. The customer search navigates to a page function, and its
 * Return handler refreshes the grid and combo boxes.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;
using QuadaRix.Container;
using QuadaRix.Allgemein;

namespace QuadaRix.Pages
{
	public partial class PageAuftrag : Page
	{
		#region member

		ClassMyLib myLib = new ClassMyLib();
		ClassFm myMsg = new ClassFm();
		/// <summary>
		/// Rebuilt by each myLoadDataGrid call from the TAft and TUnterAft rows. Its AftNr primary
		/// key is what lets myUpdateDataGrid use Rows.Find.
		/// </summary>
		DataTable dtAuft;
		/// <summary>
		/// View over dtAuft that the DataGrid binds to. It is sorted by AftNr descending, so
		/// dvAuft.Find in myInsertDataGrid searches by order number while that sort is in place.
		/// </summary>
		DataView dvAuft;
		/// <summary>
		/// Shared helper for order numbers: it proposes the next one and, after each successful
		/// insert, stores the newest one.
		/// </summary>
		private ClassAuftNrErmitteln cAuftNrErmitteln = new ClassAuftNrErmitteln();

		/// <summary>
		/// Page mode passed to the constructor. myInit uses it to set up the controls and
		/// mySpeichern uses it to pick the save path.
		/// </summary>
		public enum e_funktion_PageAuftrag
		{
			pageNeu = 0,
			pageAendern = 1,
			pageNeuUnterAuftrag = 2
		}

		/// <summary>
		/// Starts at the enum default (pageNeu) and is overwritten in the constructor before
		/// anything reads it.
		/// </summary>
		private e_funktion_PageAuftrag eFunk = new e_funktion_PageAuftrag();
		/// <summary>
		/// Placeholder date stored whenever a date picker is empty. Compared with Equals to decide
		/// when a date is shown as blank or treated as "not billed".
		/// </summary>
		private DateTime myEmptyDate = ClassTool.doGetEmptyDate();

		/// <summary>
		/// True only in pageNeu mode. ClassTool.doGetButtonTxt receives it to choose the save
		/// button caption.
		/// </summary>
		private bool bParamAuftNeu = true;

		private const string kAUFTRAG_NEU = "Auftrag neu";
		private const string kAUFTRAG_AENDERN = "Auftrag ändern";
		private const string kAUFTRAG_UNTERAUFTRAG = "Unterauftrag neu";

		/// <summary>
		/// Only the value "1" makes myGetNewAftNr propose a number. In pageNeu mode, myInit
		/// replaces it with the stored setting.
		/// </summary>
		private string strAuftragsNrVorschlagen = "1";

		// Merkt sich die eingegebene Auftragsnummer für den Fall dass der Kunde neu angelegt wird
		private string strAuftragsNrSave = String.Empty;

		// Validation
		private ValidateAuftrag validAuft = new ValidateAuftrag();

		#endregion

		#region Konstruktor

		/// <summary>
		/// Stores the mode and its derived new/change flag before InitializeComponent, so code that
		/// runs while the XAML loads already sees the right mode.
		/// </summary>
		public PageAuftrag( e_funktion_PageAuftrag eFunktion )
		{
			this.eFunk = eFunktion;

			if( eFunktion == e_funktion_PageAuftrag.pageNeu )
				this.bParamAuftNeu = true;
			else
				this.bParamAuftNeu = false;

			// The XAML controls exist only after this call, so the DataContext and the click
			// handler are attached afterwards.
			this.InitializeComponent();

			// Binding Window
			this.DataContext = this.validAuft;

			// Event Handlers
			this.LinkKndSuche.Click += LinkKndSuche_Click;
		}
		#endregion

		/// <summary>
		/// Saves the typed order number first, because tbAftNr can be cleared during the round trip
		/// and Auftrag_Loaded writes strAuftragsNrSave back into it. The ribbon stays disabled
		/// until pageFunction_Return turns it on again.
		/// </summary>
		private void LinkKndSuche_Click( object sender, RoutedEventArgs e )
		{
			this.strAuftragsNrSave = tbAftNr.Text;
			this.cbKdName.SelectedItem = null;

			// MainWindows' Ribbon ausschalten
			( (MainWindow)Window.GetWindow( this ) ).Ribbon.IsEnabled = false;

			PageFuncKunde pageFunctionKunde = new PageFuncKunde();
			// The Return handler is attached before navigating, so the customer page's result
			// always reaches pageFunction_Return.
			pageFunctionKunde.Return += new ReturnEventHandler<string>( pageFunction_Return );
			this.NavigationService.Navigate( pageFunctionKunde );
		}

		/// <summary>
		/// Runs when the customer page function returns. It re-enables the ribbon and reloads the
		/// grid, including billed orders only if cbFilterAbgerechnet is checked. It rebinds both
		/// customer combos, and if there is a result, selects that customer.
		/// </summary>
		private void pageFunction_Return( object sender, ReturnEventArgs<string> e )
		{
			// Ribbon-Toolbar wieder einschalten
			( (MainWindow)Window.GetWindow( this ) ).Ribbon.IsEnabled = true;

			if( this.cbFilterAbgerechnet.IsChecked == true )
			{
				this.myLoadDataGrid( true );
			}
			else
			{
				this.myLoadDataGrid( false );
			}

			// Die ComboBoxen müssen immer neu geladen werden, weil es jederzeit eine neue Kundennr.(ComboBox-Item) geben kann
			myBindComboBoxKnd();

			// A null result skips the selection, so only the refresh above takes effect.
			if( e.Result == null )
				return;

			char cSeparator = ';';
			// The result is split on semicolons and only the first part is used as the customer
			// number. For example, "4711;x" puts "4711" into cbKndNr, and myReadAndShowKd then
			// fills in the name.
			string[] strArray = e.Result.Split(cSeparator);

			cbKndNr.SelectedValue = strArray[0];
			cbKndNr.SelectedValuePath = strArray[0];
			cbKndNr.Text = strArray[0];

			this.myReadAndShowKd();
		}

		/// <summary>
		/// Binds both customer combos from two queries on the same connection. The number combo
		/// shows KndNr with KndNNm as its value. The name combo shows KndNNm with KndNr as its
		/// value, and cbKdName_LostFocus copies that value into cbKndNr. Errors are logged, shown,
		/// and rethrown.
		/// </summary>
		public void myBindComboBoxKnd()
		{
			OleDbConnection conn = ClassStaticDB.getConnection();

			try
			{
				// KundenNr
				string strSqlKndNr = Class_Sql_Kunde.getSqlQry_Small_KdNr() + Class_Sql_common.getSqlAscendingOrder("KndNr");
				// Customer numbers are sorted ascending by KndNr. The second query sorts names
				// ascending by KndNNm.
				DataTable dtKndNr = myLib.doFillDataTable(conn, strSqlKndNr);
				cbKndNr.ItemsSource = dtKndNr.DefaultView;
				cbKndNr.DisplayMemberPath = dtKndNr.Columns["KndNr"].ToString();
				cbKndNr.SelectedValuePath = dtKndNr.Columns["KndNNm"].ToString();
				dtKndNr.Dispose();

				// KundenName
				string strSqlKndName = Class_Sql_Kunde.getSqlQry_NName() + Class_Sql_common.getSqlAscendingOrder("KndNNm");
				DataTable dtKndName = myLib.doFillDataTable(conn, strSqlKndName);
				cbKdName.ItemsSource = dtKndName.DefaultView;
				cbKdName.DisplayMemberPath = dtKndName.Columns["KndNNm"].ToString();
				cbKdName.SelectedValuePath = dtKndName.Columns["KndNr"].ToString();
				dtKndName.Dispose();
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				ClassStaticMsg.doMessage( exce.Message, "Unerwarteter Fehler" );
				throw;
			}

			ClassStaticDB.closeConnection();
		}

		/// <summary>
		/// Creates a sub-order for the order whose number is in tbAftNr. Steps in order: general
		/// field checks, sub-order rules (returns sInfo), number replacement, form copy, forced
		/// open state, insert. Finally, the "O-" parent order is generated from the new record. If
		/// that last step does not return nachAendernEingefuegt, only a notice is shown.
		/// </summary>
		private void myAnlegenUnterauftrag()
		{
			try
			{
				if( !myValidateBeforeUpdate() )
					return;

				// Prüft, ob der Unter-Auftrag anlegt werden kann.
				ClassAuftrag.sInfoUnterAuftrag sInfo;
				// tbAftNr still holds the selected parent order here. sInfo supplies the main
				// order number and the next free sub-order number, which then replaces the text on
				// screen.
				if( !myValidateUnterAuftragBeforeAnlegen( this.tbAftNr.Text, out sInfo ) )
					return;
				string strHauptAuftragNr = sInfo.strHauptAuftNr;

				// Die Auftrags-Nr. wird vom Zukunftsinfo übernommen und auf dem Bildschirm angezeigt.
				this.tbAftNr.Text = sInfo.strNaechsteFreieUnterAftNr;

				// Eingabe auf dem Bildschirm auslesen
				Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();
				Exception exce = new Exception();
				if( !this.myCopyWindowToSatz( ref satz ) )
					return;
				satz.StrHauptAftNr = strHauptAuftragNr;			// Ausschlaggebend: Aller Unteraufträge haben dieselbe HauptAuftragNr.
				// Both billed dates are set to the empty date, so every new sub-order starts open,
				// whatever tbDpAbg showed.
				satz.dtAftAbg = myEmptyDate;
				satz.dtAftAbgBericht = myEmptyDate;

				myAnlegenInsert( ref satz );

				// Überprüfen, ob es einen Oberauftrag gibt und erstelle gegebenenfalls einen neuen Oberauftrag.
				string strOberAuftragNeu = "O-" + satz.StrHauptAftNr;
				ClassOberAuftrag cOberAft = new ClassOberAuftrag();
				ClassMyLib.myRC erg = cOberAft.myGenerierenOberAuft_Von_UnterAuft( strOberAuftragNeu, ref satz );
				if( !(erg == ClassMyLib.myRC.nachAendernEingefuegt) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.OberAuftrag_fehler ), "Hinweis" );
				}
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				throw;
			}
		}

		/// <summary>
		/// Creates an independent order. Steps in order: '#' check, field checks, form copy, then a
		/// duplicate-key check. Any count above zero blocks the insert with a message, so an
		/// existing number is never inserted twice from here.
		/// </summary>
		private void myAnlegen()
		{
			try
			{
				if( !this.myValidateTrennzeichenBeforeUpdate() )
					return;

				if( !this.myValidateBeforeUpdate() )
					return;

				Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();
				Exception exce = new Exception();

				if( !this.myCopyWindowToSatz( ref satz ) )
					return;
				// A standalone order is its own main order, so its main number equals its order
				// number.
				satz.StrHauptAftNr = satz.keyAft.strAftNr;		// Ausschlaggebend: Aufträge haben dieselbe HauptAuftragsNr. wie die AftNr.

				ClassAuftrag cAft = new ClassAuftrag();
				if( cAft.myChkDuplicateKey( ref satz.keyAft ) > 0 )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Auftrag_vorhanden ), "Auftrag " + satz.keyAft.strAftNr );
					return;
				}

				this.myAnlegenInsert( ref satz );
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				throw;
			}
		}
		
		/// <summary>
		/// Inserts the record. On any result other than nachAendernEingefuegt, it shows and logs
		/// the error and leaves the form unchanged. On success, it stores the number as the newest
		/// one before myPageNeu asks cAuftNrErmitteln for the next proposal. It then adds the row
		/// to the grid and reports on the status bar.
		/// </summary>
		private void myAnlegenInsert( ref Class_Sql_AuftragAllg.s_satz satz )
		{
			try
			{
				Exception exce = new Exception();
				ClassAuftrag cAft = new ClassAuftrag();

				if( cAft.myInsert( ref satz, ref exce ) != ClassMyLib.myRC.nachAendernEingefuegt )
				{
					ClassStaticMsg.doMessage( exce.Message, "Fehler beim Anlegen" );
					ClassLogger.Log( MethodBase.GetCurrentMethod().Name, "Fehler beim Insert " + satz.keyAft.strAftNr, exce.Message );
					return;
				}

				// Die AuftragsNr. wird in den Einstellungen als AuftragsNr. hinterlegt.
				this.cAuftNrErmitteln.SetJuengsteAuftNr( satz.keyAft.strAftNr );

				// myPageNeu clears the view's RowFilter among other fields, so the new row can be
				// found in dvAuft afterwards.
				this.myPageNeu();

				this.myInsertDataGrid( ref satz );

				this.statusbar_left.Text = "OK";
				this.statusbar_middle.Text = this.myMsg.myGetMsg( ClassFm.enumMsg.Satz_angelegt );
				this.statusbar_right.Text = "- Auftrags-Nr. " + satz.keyAft.strAftNr;
			}

			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				throw;
			}
		}

		/// <summary>
		/// Rejects any order number containing '#', since that character is reserved. It focuses
		/// the field and returns false.
		/// </summary>
		private bool myValidateTrennzeichenBeforeUpdate()
		{
			try
			{
				// Sonderzeichen Reserviert!!
				if( this.tbAftNr.Text.IndexOf( "#" ) > -1 )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.TrennzReserviert ), "Auftrags-Nr. " + this.tbAftNr.Text );
					this.tbAftNr.Focus();
					return false;
				}

				return true;
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				throw;
			}
		}

		/// <summary>
		/// Checks the form in screen order. The first failure shows a message, focuses the field,
		/// and returns false. Zero order sum and zero target hours are allowed only after a Yes in
		/// a confirmation box. An empty target-hours box is rewritten to "0" so later parsing
		/// succeeds.
		/// </summary>
		private bool myValidateBeforeUpdate()
		{
			try
			{
				// Mussfeld: Auftrag
				if( string.IsNullOrWhiteSpace( this.tbAftNr.Text ) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Mussfeld ), "Auftrags-Nr." );
					this.tbAftNr.Focus();
					return false;
				}

				// Gültige Auftragsnummer
				if( !this.myValidateAuftNr() )
					return false;

				if( this.tbDpAftDt.SelectedDate == null )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Mussfeld ), "Datum" );
					this.tbDpAftDt.Focus();
					return false;
				}

				// Mussfeld: Kundennr
				if( string.IsNullOrWhiteSpace( this.cbKndNr.Text ) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Mussfeld ), "Kunden-Nr" );
					this.cbKndNr.Focus();
					return false;
				}

				// Kundennr numerisch?
				long lvalKunde = 0;
				try
				{
					lvalKunde = long.Parse( this.cbKndNr.Text );
				}
				catch( Exception )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Feld_nicht_numerisch ), "Kunden-Nr" );
					this.cbKndNr.Focus();
					return false;
				}

				// Kunde in TKunde?
				string strSql = Class_Sql_Kunde.getQryCount() + Class_Sql_Kunde.getSqlWhereKdNr( lvalKunde );
				// A count below one means the customer does not exist. The connection is closed on
				// both branches.
				if( this.myLib.doGetCount( ClassStaticDB.getConnection(), null, strSql ) < 1 )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Kunde_nicht_vorhanden ), "Kunden-Nr" );
					this.cbKndNr.Focus();
					ClassStaticDB.closeConnection();
					return false;
				}
				ClassStaticDB.closeConnection();

				// Mussfeld: Bezeichnung
				if( string.IsNullOrWhiteSpace( this.tbBez.Text ) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Mussfeld ), "Bezeichnung" );
					this.tbBez.Focus();
					return false;
				}

				// Zahl: Auftragssumme (mAftSm)
				decimal decValAftSumme = 0.0M;
				if( !string.IsNullOrWhiteSpace( this.tbSm.Text ) )
				{
					if( !ClassTool.doBetragPruefen( this.tbSm.Text ) )
					{
						ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Betrag_keineZahl ), "Auftragssumme" );
						this.tbSm.Focus();
						return false;
					}
					try
					{
						decValAftSumme = Convert.ToDecimal( this.tbSm.Text );
					}
					catch( Exception conExc )
					{
						ClassStaticMsg.doMessage( conExc.Message, "Auftragssumme" );
						this.tbSm.Focus();
						return false;
					}
				}

				// Auftragssumme fehlt!
				if( decValAftSumme == decimal.Zero )
				{
					if( MessageBox.Show( myMsg.myGetMsg( ClassFm.enumMsg.auftragsSumme_fehlt ), "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning ) == MessageBoxResult.No )
					{
						this.tbSm.Focus();
						this.tbSm.SelectAll();
						return false;
					}
				}

				// Wertebereich der Auftragssumme.
				if( decValAftSumme > decimal.Parse( "9999999" ) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Feld_zu_lang ), "Auftragssumme" );
					this.tbSm.Focus();
					return false;
				}

				// Zahl: Soll-Stunden (mAftSSt)
				if( string.IsNullOrEmpty( this.tbSst.Text ) == true )
					this.tbSst.Text = "0";
				else if( !ClassTool.doBetragPruefen( this.tbSst.Text ) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Betrag_keineZahl ), "Soll-Stunden" );
					this.tbSst.Focus();
					return false;
				}

				// Sollstunden sind numerisch?
				decimal decValSstunden = 0.0M;
				try
				{
					decValSstunden = Convert.ToDecimal( this.tbSst.Text );
				}
				catch( Exception )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Feld_nicht_numerisch ), "Sollstunden" );
					this.tbSst.Focus();
					return false;
				}

				// Sonderfall Sollstunden fehlt!
				if( decValSstunden == 0.0M )
				{
					if( MessageBox.Show( myMsg.myGetMsg( ClassFm.enumMsg.sollStd_fehlen ), "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning ) == MessageBoxResult.No )
					{
						this.tbSst.Focus();
						this.tbSst.SelectAll();
						return false;
					}
				}

				// Wertebereich Sollstunden
				if( decValSstunden > decimal.Parse( "9999999" ) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Feld_zu_lang ), "Sollstunden" );
					this.tbSst.Focus();
					return false;
				}

				// Datum - Auftrag muss nicht abgerechnet werden.
				if( this.tbDpAbg.SelectedDate != null && this.tbAftNr.Text == "0" )
				{
					if( this.tbDpAbg.SelectedDate != this.myEmptyDate )
					{
						ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.auftragMussOffenBleiben ), "Abgerechnet am" );
						this.tbDpAbg.Focus();
						return false;
					}
				}

				return true;
			}

			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				throw;
			}
		}

		/// <summary>
		/// Uses istAendernDatumAbgerechnetErlaubt to load sInfo for the selected order. It refuses
		/// when the stored billed date in sInfo is the empty date or DateTime.MinValue, meaning the
		/// latest sub-order is still open. Finally, the customer number must match the database for
		/// dependent orders.
		/// </summary>
		private bool myValidateUnterAuftragBeforeAnlegen( string strHauptAftNr, out ClassAuftrag.sInfoUnterAuftrag sInfo )
		{
			try
			{
				// Wenn bereits ein Auftrag identifiziert wurde habe ich alle Kunden-Auftrags Informationen.
				if( !this.istAendernDatumAbgerechnetErlaubt( this.tbAftNr.Text, out sInfo ) )
					return false;

				// Der neue Unterauftrag kann nur generiert werden, wenn der zuletzt erstellte Unterauftrag geschlossen ist.
				if( sInfo.dtAftAbg.Equals( this.myEmptyDate ) || sInfo.dtAftAbg.Equals( DateTime.MinValue ) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Auftrag_nicht_geschlossen ), "Hinweis" );
					return false;
				}

				// Die Kundennr darf nicht geändert werden.
				if( !this.isKundenNrAendernErlaubt( ref sInfo ) )
					return false;

				return true;
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				throw;
			}
		}

		/// <summary>
		/// Extra checks for change mode, after myValidateBeforeUpdate. If a non-empty billed date
		/// is entered and it differs from the database value, the user must confirm closing the
		/// order. Cancel is the default button and aborts the save.
		/// </summary>
		private bool myValidateAendernBeforeUpdate()
		{
			try
			{
				// Wenn bereits ein Auftrag identifiziert wurde habe ich alle Kunden-Auftrags Informationen.
				ClassAuftrag.sInfoUnterAuftrag sInfo;
				if( !this.istAendernDatumAbgerechnetErlaubt( this.tbAftNr.Text, out sInfo ) )
					return false;

				// Die Kundennr darf nicht geändert werden.
				if( !this.isKundenNrAendernErlaubt( ref sInfo ) )
					return false;

				// Wurde der bave vorhanden Auftrag geschlossen?
				if( this.tbDpAbg.SelectedDate != null )
				{
					if( !(this.tbDpAbg.SelectedDate.Equals( this.myEmptyDate )) )
					{
						if( !(this.tbDpAbg.SelectedDate.Equals( this.myEmptyDate )) )
						{
							// Auftrag aus der DB lesen.
							ClassAuftrag cAufg = new ClassAuftrag();
							cAufg.myLoadRecord_UniqeKey( new Class_Sql_AuftragAllg.s_key() { strAftNr = this.tbAftNr.Text } );
							{
								// Abgerechnet-Datum der DB ist unterschiedlich zur eingegebenen Abgabedatum.
								DateTime myOrder = cAufg.getDatumAbgerechnet();
								if( !(this.tbDpAbg.SelectedDate.Equals( myOrder )) )
								{
									MessageBoxResult nextStep = MessageBox.Show( myMsg.myGetMsg( ClassFm.enumMsg.Auftrag_abgerechnet ), "Auftrag wirklich schliessen?", MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel );
									if( nextStep == MessageBoxResult.Cancel )
									{
										return false;
									}
								}
							}
						}
					}
				}

				return true;
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				throw;
			}
		}

		/// <summary>
		/// Reads sub-order info for tbAftNr and decides whether the billed date may be left empty.
		/// That is allowed when the order has no sub-orders, or when the number is the current
		/// sub-order. For any other order in a chain, an empty billed date shows a message and
		/// returns false, so its date cannot be cleared.
		/// </summary>
		private bool istAendernDatumAbgerechnetErlaubt(string strAftNr, out ClassAuftrag.sInfoUnterAuftrag sInfo)
		{
			// Information des Kunden-Auftrags auslesen
			sInfo = ClassAuftrag.doGetUnterAuftragInfo( ClassStaticDB.getConnection(), null, this.tbAftNr.Text );
			ClassStaticDB.closeConnection();

			// Erlaube den Auftrag zu schließen, wenn es nur einen gibt.
			if( sInfo.bUnterAftVorhanden==false )
				return true;

			// Erlaube den Auftrag zu schließen, wenn es sich um den aktuellen Unterauftrag handelt.
			if( strAftNr.Equals( sInfo.strAktuelleUnterAftNr ) )
				return true;

			// Das Löschen des Abgerechnet-Datums ist nicht erlaubt.
			if( this.tbDpAbg.SelectedDate == null
				|| this.tbDpAbg.SelectedDate.Equals( DateTime.MinValue ) || this.tbDpAbg.SelectedDate.Equals( this.myEmptyDate ) )
			{
				ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.LoeschenAbgDatumNichtErlaubt ), "Hinweis" );
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Orders whose main number equals their own number may change customer. For dependent
		/// orders, the customer number from the database is compared as a string with the trimmed
		/// combo text. On mismatch, the combo is reset to the database value and false is returned.
		/// </summary>
		private bool isKundenNrAendernErlaubt( ref ClassAuftrag.sInfoUnterAuftrag sInfo )
		{
			// Unabhängige Aufträge dürfen die Kundennr ändern.
			if( sInfo.strHauptAuftNr.Equals(this.tbAftNr.Text) )
				return true;

			// Abhängige Aufträge dürfen die Kundennr nicht ändern.
			ClassAuftrag cAuft = new ClassAuftrag();
			cAuft.myLoadRecord_UniqeKey( new Class_Sql_AuftragAllg.s_key() { strAftNr = this.tbAftNr.Text } );
			{
				string strKdnrInDb = cAuft.myGetKdNr().ToString();

				if( ! strKdnrInDb.Equals(this.cbKndNr.Text.Trim()) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.KdNrDarfNichtGeaendertWerden ), "Kunden-Nr" );
					this.cbKndNr.Text = strKdnrInDb; 
					return false;
				}

				return true;
			}
		}
		
		/// <summary>
		/// Numeric order numbers always pass. A non-numeric one passes only if
		/// ClassBerechtigung.istWartungJa returns true; otherwise two messages are shown and the
		/// field is focused.
		/// </summary>
		private bool myValidateAuftNr()
		{
			// Nicht numerische Auftragsnummern sind nur mit Wartungsvertrag erlaubt.
			try
			{
				long.Parse( this.tbAftNr.Text );
			}
			catch( Exception )
			{
				ClassBerechtigung cBerechtigung = new ClassBerechtigung();
				if( !cBerechtigung.istWartungJa() )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Feld_nicht_numerisch ), "Auftrags-Nr." );
					ClassStaticMsg.doMessage( cBerechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung" );

					this.tbAftNr.Focus();
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Copies the form into the record. Empty date pickers become myEmptyDate. Single quotes in
		/// the description and remark become double-quote characters, so O'Neil is stored as
		/// O"Neil. It returns false after showing a message when a number cannot be converted.
		/// </summary>
		private bool myCopyWindowToSatz( ref Class_Sql_AuftragAllg.s_satz satz )
		{
			try
			{
				// Key
				satz.keyAft.strAftNr = tbAftNr.Text;

				// Datum
				if( this.tbDpAftDt.SelectedDate == null )
					satz.dtAftDt = myEmptyDate;
				else
					satz.dtAftDt = (DateTime)this.tbDpAftDt.SelectedDate;

				// Bezeichnung, mit 2 Hochkommas bzw. 2 Anführungszeichen
				satz.StrAftBz = this.tbBez.Text.Replace( "'", "\"" );

				// Bemerkung, mit 2 Hochkommas bzw. 2 Anführungszeichen
				satz.StrAftBmk = this.tbBem.Text.Replace( "'", "\"" );


				// Kundennr
				try
				{
					satz.lAftKndNr = long.Parse( this.cbKndNr.Text );
				}
				catch( Exception exce )
				{
					ClassStaticMsg.doMessage( exce.Message, "Kunden-Nr" );
					return false;
				}

				// Soll-Summe Auftrag ist Zahl, mit Sonderfall leer, dann wird sie auf null gesetzt.
				if( string.IsNullOrWhiteSpace( this.tbSm.Text ) )
					satz.mAftSm = 0.00M;
				else
				{
					try
					{
						satz.mAftSm = Convert.ToDecimal( this.tbSm.Text );
					}
					catch( Exception exce )
					{
						ClassStaticMsg.doMessage( exce.Message, "Auftragssumme" );
						return false;
					}
				}

				// Soll-Stunden Auftrag ist Zahl
				try
				{
					satz.mAftSSt = decimal.Parse( this.tbSst.Text );
				}
				catch( Exception exce )
				{
					// A target-hours parse failure is tolerated, and stored as 0, when the box is
					// empty or the hourly-wage box is checked. Only non-empty text with an
					// unchecked box aborts.
					if( !string.IsNullOrEmpty( this.tbSst.Text ) && this.chkStdLohn.IsChecked == false )
					{
						ClassStaticMsg.doMessage( exce.Message, "Sollstunden" );
						return false;
					}
					satz.mAftSSt = 0.00M;
				}

				// Datum abgerechnet
				if( this.tbDpAbg.SelectedDate == null )
				{
					satz.dtAftAbg = this.myEmptyDate;
				}
				else
				{
					satz.dtAftAbg = (DateTime)this.tbDpAbg.SelectedDate;
				}

				// Datum Abgerechnet im Bericht,nicht vorher geändert als Abgabe
				if( satz.dtAftAbgBericht.CompareTo( satz.dtAftAbg ) < 0 )
					satz.dtAftAbgBericht = satz.dtAftAbg;

				// Stundenlohn oder Festpreis
				if( this.chkStdLohn.IsChecked == true )
					satz.StrAftStL = "1";
				else
					satz.StrAftStL = "0";

				return true;
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				throw;
			}
		}

		/// <summary>
		/// Does nothing before the grid has been loaded. It fetches the new record through the join
		/// query, first from TAft and, if no row comes back, from TUnterAft. Only an exact single
		/// row is imported into dtAuft; other counts are logged. Errors here are logged only, so a
		/// failed grid update never undoes the insert.
		/// </summary>
		private void myInsertDataGrid( ref Class_Sql_AuftragAllg.s_satz satz )
		{
			if( this.dvAuft == null )
				return;

			// DataGrid aktualisieren: 
			// Vom Datenbanksatz in die DataTable übernehmen.
			string strSql = Class_SQL_Join.getSqlQry_AuftKunde( "TAft" )
							+ Class_Sql_AuftragAllg.getSqlWhere( satz.keyAft );

			OleDbConnection conn = ClassStaticDB.getConnection();
			DataTable dtValue = myLib.doFillDataTable( conn, null, strSql, 1 );
			if( dtValue.Rows.Count == 0 )
			{
				strSql = Class_SQL_Join.getSqlQry_AuftKunde( "TUnterAft" )
						+ Class_Sql_AuftragAllg.getSqlWhere( satz.keyAft );

				dtValue.Merge(myLib.doFillDataTable( conn, null, strSql, 1 ));
			}
			ClassStaticDB.closeConnection();

			try
			{
				if( dtValue.Rows.Count == 1 )
					dtAuft.ImportRow( dtValue.Rows[0] );
				else
					ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, "DataTable enthält " + dtValue.Rows.Count + " Zeilen anstatt nur eine Zeile. Auftrag: " + satz.keyAft.strAftNr );

				if( this.dvAuft != null )
				{
					ClassDataGridTool dgTool = new ClassDataGridTool( ref this.dataGridAuftrag );

					// Datenzeile finden und highlight
					int iPos = this.dvAuft.Find( satz.keyAft.strAftNr );
					if( iPos != -1 )
					{
						dgTool.doDataGridHighlight( iPos );
					}
				}
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name,"Fehler beim Insert DataGrid. Auftrag: " + satz.keyAft.strAftNr, exce.Message );
			}
			finally
			{
				dtValue.Dispose();
			}
		}

		private void Auftrag_Loaded( object sender, RoutedEventArgs e )
		{
			// Restores the number saved in strAuftragsNrSave: the proposal from myInit, or the
			// text saved before the customer search navigation.
			tbAftNr.Text = strAuftragsNrSave;
		}

		private void Auftrag_Initialized( object sender, EventArgs e )
		{
			myInit();
		}

		/// <summary>
		/// Binds the customer combos, then configures the controls for the mode. In pageNeu the
		/// proposed number goes into strAuftragsNrSave, and Auftrag_Loaded shows it. Exceptions are
		/// only logged, so the page may still open partly set up.
		/// </summary>
		private void myInit()
		{
			try
			{
				ClassStaticDB.getConnection();
				this.myBindComboBoxKnd();

				switch( this.eFunk )
				{
					case e_funktion_PageAuftrag.pageNeu:
						this.myLoadDataGrid( false );
						this.grpAuftrag.Header = kAUFTRAG_NEU;

						this.strAuftragsNrVorschlagen = ClassSettings.doGetValue( ClassSettings.enumSetting.AuftragsNrVorschlagen );

						// Neue Auftragsnr: Vorschlag machen lassen und in der Textbox anzeigen 
						// Den Vorschlag merken, falls das entsprechende Feld per LinkKndSuche_Click gecleared wird
						this.strAuftragsNrSave = this.myGetNewAftNr();

						this.tbDpAftDt.Focus();
						// In new-order mode the billed date cannot be entered, so a new order
						// always starts unbilled.
						this.tbDpAbg.IsEnabled = false;

						this.btnSpeichern.Content = ClassTool.doGetButtonTxt( this.bParamAuftNeu );

						// Infotext über der DatenGrid
						this.lblHeaderTextDataGrid.Visibility = Visibility.Collapsed;
						break;

					case e_funktion_PageAuftrag.pageAendern:
						this.myLoadDataGrid( false );
						this.grpAuftrag.Header = kAUFTRAG_AENDERN;
						this.btnSpeichern.Content = ClassTool.doGetButtonTxt( this.bParamAuftNeu );

						// Infotext über der DatenGrid
						this.lblHeaderTextDataGrid.Visibility = Visibility.Collapsed;
						break;

					case e_funktion_PageAuftrag.pageNeuUnterAuftrag:
						// Alle Aufträge
						this.myLoadDataGrid( true );

						// Bei unterauftrag wird die Abgerechneten Aufträge vom Assistanten übergeben
						this.cbFilterAbgerechnet.IsChecked = true;

						// Label im Pagetitel
						this.grpAuftrag.Header = PageAuftrag.kAUFTRAG_UNTERAUFTRAG;

						// Der Kunde und der Auftrag können nicht geändert werden.
						this.LinkKndSuche.IsEnabled = false;
						// The customer cannot be chosen here. It comes from the order picked in
						// the grid, and isKundenNrAendernErlaubt checks it again on save.
						this.cbKndNr.IsEnabled = false;
						this.cbKdName.IsEnabled = false;

						// Der Unterauftrag muss unvollständig sein.
						this.tbDpAbg.IsEnabled = false;

						// Button als Unterauftrag anlegen - Dialogfenster 
						this.btnSpeichern.Content = "Unterauftrag anlegen";

						// Infotext über der DatenGrid
						this.lblHeaderTextDataGrid.Content = "Bitte wählen Sie den, zu Ihrem neuen Unterauftrag, passenden Auftrag aus.";
						break;
				}

				this.tbAftNr.Focus();
				ClassStaticDB.closeConnection();

			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
			}
		}

		/// <summary>
		/// Proposes a number only when strAuftragsNrVorschlagen is "1". A number held by
		/// cAuftNrErmitteln takes priority; otherwise one is computed from the order table. Any
		/// other setting value, or an exception, yields an empty string.
		/// </summary>
		private string myGetNewAftNr()
		{
			try
			{
				// Client nimmt die ältere Auftragsnummer aus den Einstellungen.
				// Dann macht es einen Vorschlag und erhöht intern den letzten Zähler.
				if( this.strAuftragsNrVorschlagen.Equals( "1" ) )
				{
					string strAftNr;

					// Hole AuftragsNr aus den Einstellungen
					if( this.cAuftNrErmitteln.GetJuengsteAuftNr( out strAftNr ) == true )
						return strAftNr;

					// Client berechnet die nächste Auftragsnummer aus der Tabelle TAuftrag.
					strAftNr = this.cAuftNrErmitteln.DoGetFreieAuftNr_neueMethode();
					return strAftNr;
				}
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				return String.Empty;
			}

			return String.Empty;
		}

		/// <summary>
		/// Loads both order tables (all orders, or unbilled only), merges them, and rebinds the
		/// customer combos. It then keys the table on AftNr and publishes a new view sorted by
		/// AftNr descending. If the same AftNr appears in both tables, setting the primary key
		/// throws, and the error is shown and rethrown. The wait cursor is always reset.
		/// </summary>
		private void myLoadDataGrid( bool bAbgerechneteAnzeigen )
		{
			try
			{
				this.mainGrid.Cursor = System.Windows.Input.Cursors.Wait;
				this.dtAuft = this.myGetDataTableAuft( "TAft", bAbgerechneteAnzeigen );
				this.dtAuft.Merge( myGetDataTableAuft( "TUnterAft", bAbgerechneteAnzeigen ) );

				// Components myBindComboBoxKnd
				this.myBindComboBoxKnd();
				ClassStaticDB.closeConnection();

				this.dtAuft.PrimaryKey = new DataColumn[] { this.dtAuft.Columns["AftNr"] };
				this.dvAuft = new DataView( this.dtAuft );
				this.dvAuft.Sort = "AftNr DESC";
				this.dataGridAuftrag.DataContext = this.dvAuft;
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				ClassStaticMsg.doMessage( exce.Message, "Unerwarteter Fehler" );
				throw;
			}
			finally
			{
				this.mainGrid.Cursor = System.Windows.Input.Cursors.Arrow;
			}
		}

		/// <summary>
		/// Builds the join query for the named order table. When bAbgerechneteAnzeigen is false it
		/// adds the not-billed condition, and it always sorts by that table's AftNr descending. For
		/// example, ("TUnterAft", false) filters and orders on TUnterAft.AftNr. On error, an empty
		/// DataTable is returned.
		/// </summary>
		public DataTable myGetDataTableAuft( string strNameTableAuft, bool bAbgerechneteAnzeigen )
		{
			try
			{
				string strSql = Class_SQL_Join.getSqlQry_AuftKunde( strNameTableAuft );
				if( bAbgerechneteAnzeigen == false )
				{
					strSql = strSql + Class_Sql_AuftragAllg.getSqlWhereAuftragNichtAbgerechnet( strNameTableAuft );
				}
				strSql = strSql + Class_Sql_common.getSqlDescendingOrder( strNameTableAuft + ".AftNr" );

				return myLib.doFillDataTable( ClassStaticDB.getConnection(), strSql );
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				return new DataTable();
			}
		}
		
		/// <summary>
		/// Finds the grid row by primary key and overwrites it by column position. The positions
		/// assume this join column order: order number, date, description, customer number, last
		/// name, first name, sum, billed date, remark, target hours, wage flag. Customer names are
		/// re-read by number. A missing row is left alone, and errors are logged or shown, never
		/// thrown.
		/// </summary>
		private void myUpdateDataGrid( ref Class_Sql_AuftragAllg.s_satz satz )
		{
			try
			{
				DataRow drowFound = dtAuft.Rows.Find( satz.keyAft.strAftNr );
				if( drowFound != null )
				{
					try
					{
						ClassKunde cKunde = new ClassKunde();
						Class_Sql_Kunde.s_key keyKunde = new Class_Sql_Kunde.s_key();
						keyKunde.lKndNr = satz.lAftKndNr;
						cKunde.myLoadRecord_UniqeKey( keyKunde );

						drowFound[0] = satz.keyAft.strAftNr;
						drowFound[1] = satz.dtAftDt.ToShortDateString();
						drowFound[3] = satz.lAftKndNr.ToString();
						drowFound[4] = cKunde.myGetNachName();
						drowFound[5] = cKunde.myGetVorName();
						drowFound[2] = satz.StrAftBz;
						drowFound[6] = satz.mAftSm;
						drowFound[7] = satz.dtAftAbg.ToShortDateString();
						drowFound[8] = satz.StrAftBmk;
						drowFound[9] = satz.mAftSSt.ToString();
						drowFound[10] = satz.StrAftStL.ToString();
					}
					catch( Exception exce )
					{
						ClassStaticMsg.doMessage( "Daten-Fehler beim Liste aktualieren", "Fehler-Log" );
						ClassLogger.Log( MethodBase.GetCurrentMethod().Name, "Fehler beim Update DataGrid" + satz.keyAft.strAftNr, exce.Message );
					}

				}
			}
			catch( Exception )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, "Fehler beim Aktualisieren DataGrid" + satz.keyAft.strAftNr );
			}
		}
		
		private void btnSpeichern_Click( object sender, RoutedEventArgs e )
		{
			this.mySpeichern();
		}

		/// <summary>
		/// Dispatches save by mode. The three save methods log and rethrow, so their exceptions are
		/// shown here as a message and do not leave the page. Every connection is closed
		/// afterwards.
		/// </summary>
		private void mySpeichern()
		{
			try
			{
				switch( this.eFunk )
				{
					case e_funktion_PageAuftrag.pageNeu:
						myAnlegen();
						break;
					case e_funktion_PageAuftrag.pageAendern:
						myAendern();
						break;
					case e_funktion_PageAuftrag.pageNeuUnterAuftrag:
						myAnlegenUnterauftrag();
						break;
				}
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				ClassStaticMsg.doMessage( exce.Message, "Unerwarteter Fehler" );
			}
			finally
			{
				ClassStaticDB.closeAllConnections();
			}
		}

		private void btnClear_Click( object sender, RoutedEventArgs e )
		{
			this.myPageClear();
		}

		/// <summary>
		/// Order of steps: general checks, change-mode checks, form copy, then an existence check
		/// (count 0 means the order is missing). myUpdate must return nachAenderungOhneFehler. Only
		/// then is the form cleared, the status shown, and the grid row refreshed from the same
		/// record.
		/// </summary>
		private void myAendern()
		{
			try
			{
				ClassStaticDB.getConnection(); 

				// Mussfeld, Zahl
				if( !this.myValidateBeforeUpdate() )
					return;

				if( !this.myValidateAendernBeforeUpdate() )
					return;

				Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();
				Exception exceUpd = new Exception();
				
				if( !this.myCopyWindowToSatz( ref satz ) )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.keine_Aenderung ) + satz.keyAft.strAftNr, myMsg.myGetMsg( ClassFm.enumMsg.Eingabe_falsch ) );
					return;
				}

				ClassAuftrag cAuft = new ClassAuftrag();
				// Despite the method name, here a count of zero means the order does not exist, so
				// there is nothing to change.
				if( cAuft.myChkDuplicateKey( ref satz.keyAft ) == 0 )
				{
					ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Auftrag_nicht_vorhanden ), "Auftrags-Nr" );
					return;
				}

				// Das aktualisiert den Satz in der Datenbank.
				if( cAuft.myUpdate( ref satz, ref exceUpd ) != ClassMyLib.myRC.nachAenderungOhneFehler )
				{
					string strErrormsg = "Fehler beim Ändern der SQL-Tabelle TAft";
					ClassStaticMsg.doMessage( exceUpd.Message, strErrormsg );
					ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, strErrormsg, exceUpd.Message );
					return;
				}

				this.myPageClear();
				this.statusbar_left.Text = "OK";
				this.statusbar_middle.Text = this.myMsg.myGetMsg( ClassFm.enumMsg.Satz_geaendert );
				this.statusbar_right.Text = "- Auftrags-Nr. " + satz.keyAft.strAftNr;

				// Das aktualisiert das Datagrid.
				this.myUpdateDataGrid( ref satz );
			}
			catch( Exception exce )
			{
				ClassLogger.Log( this.ToString(), MethodBase.GetCurrentMethod().Name, exce.Message );
				throw;
			}
			finally
			{
				ClassStaticDB.closeConnection();
			}
		}

		/// <summary>
		/// With exactly one selected row, it takes the first column as the order number and reloads
		/// the whole record from the database. It shows the record only if found; otherwise it
		/// shows "not present". The grid row itself is not used for the field values.
		/// </summary>
		private void dataGridAuftrag_MouseDown( object sender, MouseButtonEventArgs e )
		{
			Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();

			if( sender != null )
			{
				DataGrid grid = sender as DataGrid;
				if( grid != null && grid.SelectedItems != null && grid.SelectedItems.Count == 1 )
				{
					DataRowView rowView = (DataRowView)grid.SelectedItem;

					satz.keyAft.strAftNr = rowView.Row.ItemArray[0].ToString();
					try
					{
						ClassAuftrag cAuft = new ClassAuftrag();
						if( cAuft.myLoadRecord_UniqeKey( satz.keyAft ) == true )
						{
							satz = cAuft.myGetCurrentRecord();

							this.myPageShow( ref satz );
						}
						else
						{
							ClassStaticMsg.doMessage( myMsg.myGetMsg( ClassFm.enumMsg.Auftrag_nicht_vorhanden ), "Auftrags-Nr" );
							return;
						}
						
					}
					catch( Exception exce )
					{
						ClassStaticMsg.doMessage( exce.Message, "Fehler beim Lesen Key: " + satz.keyAft.strAftNr );
					}
				}
			}
		}

		// Benutzt die Datenansicht, zeigt den Record in der Maske
		private void myPageShow( ref Class_Sql_AuftragAllg.s_satz satz )
		{
			// Fills every field from the record. Sum and hours use "####0.00", so 1234.5 shows as
			// "1234.50" and 0 as "0.00". Dates equal to myEmptyDate are blanked afterwards. In
			// sub-order mode, picking a non-sub-order clears date, sum, and hours for the new
			// entry.
			this.tbAftNr.Text = satz.keyAft.strAftNr;
			this.tbDpAftDt.Text = satz.dtAftDt.ToShortDateString();
			this.cbKndNr.Text = satz.lAftKndNr.ToString();
			this.tbBez.Text = satz.StrAftBz;
			this.tbSm.Text = satz.mAftSm.ToString( "####0.00" );
			this.tbSst.Text = satz.mAftSSt.ToString( "####0.00" );
			this.tbDpAbg.Text = satz.dtAftAbg.ToShortDateString();
			this.tbBem.Text = satz.StrAftBmk;

			if( satz.dtAftDt.Equals( this.myEmptyDate ) == true )
				this.tbDpAftDt.Text = String.Empty;
			if( satz.dtAftAbg.Equals( this.myEmptyDate ) == true )
				this.tbDpAbg.Text = String.Empty;

			// Kunden-Nr mit Kundennamen ersetzen
			myReadAndShowKd();

			// Stundenlohn oder Festpreis
			if( satz.StrAftStL.Equals( "1" ) )
				this.chkStdLohn.IsChecked = true;
			else
				this.chkStdLohn.IsChecked = false;


			// Unterauftrage generieren: Werte übernehmen
			if( this.eFunk == e_funktion_PageAuftrag.pageNeuUnterAuftrag && (!ClassAuftrag.isUnterAuftragNr( satz.keyAft.strAftNr )) )
			{
				tbDpAftDt.SelectedDate = null;
				this.tbSm.Clear();
				this.tbSst.Clear();
			}

			// A billed order gets a status-bar hint; any other order clears the status bar.
			if( satz.dtAftAbg != myEmptyDate )
			{
				statusbar_left.Text = "Hinweis";
				statusbar_middle.Text = myMsg.myGetMsg( ClassFm.enumMsg.Auftrag_bereits_abgerechnet );
				statusbar_right.Text = "- Auftrags-Nr. " + satz.keyAft.strAftNr;
			}
			else
				this.myClearStatusbar();
		}

		/// <summary>
		/// Clears the form. In pageNeu mode it also fetches a fresh proposal into both tbAftNr and
		/// strAuftragsNrSave, so a later customer search keeps it.
		/// </summary>
		private void myPageNeu()
		{
			myPageClear();
			ClassAuftrag cAft = new ClassAuftrag();

			if( this.eFunk == e_funktion_PageAuftrag.pageNeu )
			{
				this.tbAftNr.Text = strAuftragsNrSave = this.myGetNewAftNr(); 
			}

			this.myClearStatusbar();
		}

		/// <summary>
		/// Resets the grid filter and every input field. The status bar is left for the caller to
		/// set or clear.
		/// </summary>
		private void myPageClear()
		{
			if( dvAuft != null )
				dvAuft.RowFilter = "";

			this.tbAftNr.Clear();
			this.tbDpAftDt.SelectedDate = null;
			this.cbKndNr.Text = "";
			this.cbKndNr.ToolTip = "";
			this.cbKndNr.SelectedItem = null;
			this.cbKdName.Text = "";
			this.tbBez.Clear();
			this.tbSm.Clear();
			this.tbSst.Clear();
			this.tbDpAbg.SelectedDate = null;
			this.tbBem.Clear();
			this.chkStdLohn.IsChecked = false;
		}

		private void myClearStatusbar()
		{
			this.statusbar_left.Text = "";
			this.statusbar_middle.Text = "";
			this.statusbar_right.Text = "";

		}

		/// <summary>
		/// Leaving the order-number box saves its text for the customer search round trip. If the
		/// number exists, its record is loaded into the form, so typing an existing number brings
		/// up that order in any mode.
		/// </summary>
		private void tbAftNr_LostFocus( object sender, RoutedEventArgs e )
		{
			// Merken falls das Feld per LinkKndSuche_Click gecleared wird
			this.strAuftragsNrSave = tbAftNr.Text;

			if( String.IsNullOrEmpty( tbAftNr.Text ) )
				return;

			Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();
			ClassAuftrag cAuft = new ClassAuftrag();
			try
			{
				satz.keyAft.strAftNr = tbAftNr.Text;
			}
			catch( Exception exce )
			{
				ClassStaticMsg.doMessage( exce.Message, "Auftrags-Nr falsch" );
				return;
			}

			try
			{
				// Auftrag kann so gesucht werden, weil im Konstruktor Auftrag() setInitWert aufgerufen wird.
				if( cAuft.myLoadRecord_UniqeKey( satz.keyAft ) == true )
				{
					satz = cAuft.myGetCurrentRecord();
					this.myPageShow( ref satz );
				}
			}
			catch( Exception exce )
			{
				ClassStaticMsg.doMessage( exce.Message, "Daten-Fehler" );
			}
		}

		/// <summary>
		/// Frees the grid data. pageFunction_Return calls myLoadDataGrid, which builds new table
		/// and view objects.
		/// </summary>
		private void Auftrag_Unloaded( object sender, RoutedEventArgs e )
		{
			if( this.dvAuft != null )
				this.dvAuft.Dispose();
			if( this.dtAuft != null )
				this.dtAuft.Dispose();
		}

		/// <summary>
		/// Looks up the customer number typed in cbKndNr. When exactly one row comes back, it sets
		/// the name combo to "last name, first name" from columns 1 and 2 and rewrites the number
		/// from column 0. Non-numeric input or query errors are swallowed, leaving both combos
		/// unchanged.
		/// </summary>
		private void myReadAndShowKd()
		{
			if( String.IsNullOrEmpty( this.cbKndNr.Text ) )
				return;

			try
			{
				// long bringt eine Ausnahme, wenn man Buchstaben eingibt => Test zweckmäßig
				string strSql = Class_Sql_Kunde.getSqlQry_Small_KdNr() + Class_Sql_Kunde.getSqlWhereKdNr( long.Parse( this.cbKndNr.Text ) );
				DataTable dtKnd = myLib.doFillDataTable( ClassStaticDB.getConnection(), strSql, 1 );

				if( dtKnd.Rows.Count == 1 )
				{
					// Kunden-Nr.: cbKndNr.Text enthält den KundennNamen komma getrennt Vorname!
					this.cbKdName.Text = dtKnd.Rows[0][1].ToString() + ", " + dtKnd.Rows[0][2].ToString();

					// Sonderfall: die Kundennr. besteht aus einem alphanum. Zeichen und einer Zahl!
					this.cbKndNr.Text = dtKnd.Rows[0][0].ToString();
				}

				dtKnd.Dispose();
				ClassStaticDB.closeConnection();
			}
			catch( Exception )
			{
				// lasse ich bewusst weiter laufen ohne Message.
			}
		}

		#region Filter

		private void tbFilterKdname_TextChanged( object sender, TextChangedEventArgs e )
		{
			myRowFilter();
		}

		// Füllt den Textbox mit dem DataGrid.
		private void cbFilterKdName_Click( object sender, RoutedEventArgs e )
		{
			// Checking the name filter sorts the view by KndNNm and applies the text filter.
			// Unchecking it switches to the order-number filter.
			if( this.cbFilterKdName.IsChecked == true )
			{
				this.dvAuft.Sort = "KndNNm";
				this.tbFilter.Focus();

				// Erweiterung: füllt die Datengrid mit dem Inhalt von Auftragsnr
				this.myRowFilter();
				return;
			}

			// Erweiterung: füllt die Datengrid mit dem Inhalt von Auftragsnr
			// Setzt das Datagrid aus dem zum Kunde-Inhalt zurück
			this.myRowFilterAftragsNr();
		}

		// Füllt den Textbox mit dem DataGrid.
		private void myRowFilterAftragsNr()
		{
			// Wenn Auftragsnr keine Inhalt hat.
			if( string.IsNullOrWhiteSpace( this.tbAftNr.Text ) )
			{
				this.dvAuft.RowFilter = "";
				return;
			}

			// Wenn Auftragsnr Inhalt hat nimmt er den Inhalt des Auftragsnr und filtert damit.
			this.cbFilterKdName.IsChecked = false;
			try
			{
				string strRowfilter = "AftNr <= '" + this.tbAftNr.Text.Trim().Replace( "'", "''" ) + "'"; 
				dvAuft.RowFilter = strRowfilter;
			}
			catch( Exception )
			{
			}
		}

		// Füllt den Textbox mit dem DataGrid.
		private void myRowFilter()
		{
			if( this.cbFilterKdName.IsChecked == false )
				return;

			if( string.IsNullOrWhiteSpace( this.tbFilter.Text ) )
			{
				dvAuft.RowFilter = "";
			}
			else
			{
				try
				{
					string strFilterText = this.tbFilter.Text.Replace( "'", "''" );
					string conStrFltr = "KndNNm" + " like \'%" + strFilterText + "%\'" + " or " +
											"KndVNm" + " like \'%" + strFilterText + "%\'" + " or " +
											"AftBz" + " like \'%" + strFilterText + "%\'" + " or " +
											"AftNr" + " like \'%" + strFilterText + "%\'";
					dvAuft.RowFilter = conStrFltr;
				}
				catch( Exception conExc )
				{
					ClassStaticMsg.doMessage( conExc.Message, "Hinweis - RowFilter ungültig!" );
				}
			}
		}

		private void tbFilterKdname_GotFocus( object sender, RoutedEventArgs e )
		{
			// Focusing the filter box checks the name filter without raising Click, so the view's
			// sort is unchanged and later typing goes through myRowFilter.
			this.cbFilterKdName.IsChecked = true;
		}

		// Zeigt auch die abgerechnete Aufträge an.
		private void cbFilterAbgerechnet_Click( object sender, RoutedEventArgs e )
		{
			// Abfrage nach allen Aufträge
			if( this.cbFilterAbgerechnet.IsChecked == true )
			{
				myLoadDataGrid( true );
			}
			// Abfrage nach nicht abgerchnete Aufträge
			else
			{
				myLoadDataGrid( false );
			}
			// myLoadDataGrid creates a new view without a row filter, so the text filter is
			// applied again after the reload.
			myRowFilter();
		}
		
		// Überträgt die Kunden-Nr. des gewählten Kundennamens in die Kunden-Nr.-ComboBox
		private void cbKdName_LostFocus( object sender, RoutedEventArgs e )
		{
			// The name combo's SelectedValuePath is KndNr, so its selected value is the customer
			// number copied here.
			if( this.cbKdName.SelectedValue == null )
				return;
			this.cbKndNr.Text = this.cbKdName.SelectedValue.ToString();
		}

		// Die Kundennamen werden, je nach Eingabe der Kunden-Nr., in der Combobox angezeigt.
		private void cbKndNr_LostFocus( object sender, RoutedEventArgs e )
		{
			myReadAndShowKd();

			// Damit der gelesen Kundenname auch in der Dropdown-Liste erscheint als Markierung.
			// Wenn der gelesene Kunde nicht in der Dropdown-Liste existiert wird hier auch der Kundenname gelesen (per selectedValue)
			this.cbKdName.SelectedItem = this.cbKdName.Text;
		}

		#endregion

		#region KeyPressEvent

		/// <summary>
		/// Ctrl+Enter saves through the same path as the save button; plain Enter is not handled.
		/// F5 is marked handled and does nothing else.
		/// </summary>
		private void Auftrag_KeyDown( object sender, KeyEventArgs e )
		{
			switch( e.Key )
			{
				case Key.Return:
					if( (e.Key == Key.Return) && (Keyboard.IsKeyDown( Key.LeftCtrl ) || Keyboard.IsKeyDown( Key.RightCtrl )) )
					{
						this.mySpeichern();
						e.Handled = true;
					}
					break;
				case Key.F5:
					e.Handled = true;
					break;
			}

		}
		#endregion
	}
}
