/*
 * Implements a WPF page that creates a new customer record or shows and changes an existing one,
 * with the mode fixed by the constructor's bNeu argument. On Loaded, myInit reads the stored
 * settings, may load the customer grid, and then fills in either a customer number from
 * myGetMaxKey or the current record. Saving runs the validation methods, then myCopyWindowToSatz,
 * then ClassKunde insert or update. After that it patches the in-memory DataTable so the grid
 * shows the change without a full reload. The PLZ search and the Outlook contact search are page
 * functions that this page navigates to. Their Return handlers write into the fields and set
 * bZurueckVomUpro, which later affects tbKdNr_LostFocus and the checkbox Unchecked handler.
 * dtKunde and dvKunde are shared state that stays null until the grid is loaded, and several
 * methods use that null as the "not loaded" test.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;

//SQL
using System.Data.SqlTypes;

namespace QuadaRix.Pages
{
    /// <summary>
    /// Interaktionslogik für Kundenstamm.xaml
    /// </summary>
    public partial class PageKunde : Page
    {
        #region Attribute
        /// <summary>
        /// Database helper that every query on this page goes through: filling DataTables, scalar
        /// reads and non-queries against a connection from ClassStaticDB.
        /// </summary>
        private gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();
        /// <summary>
        /// Supplies the user message texts, looked up by ClassFm.enumMsg key.
        /// </summary>
        private ClassFm myMsg = new ClassFm();
        /// <summary>
        /// Group box headers; myInit picks one by mode.
        /// </summary>
        private const string kKUNDE_NEU = "Kunde neu";
        private const string kKUNDE_AENDERN = "Kunde ändern";

        /// <summary>
        /// True means insert mode and false means change mode. It decides the path in myInit, the
        /// branch in mySpeichern and the save button text.
        /// </summary>
        private bool bParamKdNeu = true;
        /// <summary>
        /// Holds every customer row once myFillDataGrid has run, with KndNr as primary key; stays
        /// null until then. myUpdateDataGrid and myInsertDataGrid edit it in place so the bound
        /// grid refreshes.
        /// </summary>
        private System.Data.DataTable dtKunde = null;
        
        /// <summary>
        /// Sorted view over dtKunde that is bound to the grid. Its RowFilter carries the name
        /// filter; myInsertDataGrid and myRowFilterKdname use its null check to tell whether the
        /// grid is loaded.
        /// </summary>
        private System.Data.DataView dvKunde = null;

        // Validierung
        private ValidateKunde validateKd = new ValidateKunde();

        /// <summary>
        /// Used only in change mode: when true, myInit shows the record returned by ClassMandant
        /// instead of waiting for a number to be typed.
        /// </summary>
        private bool bLadenKdNr_Mandant;
        /// <summary>
        /// Set when a PLZ or Outlook page function returns a result; cleared by myPageShow and
        /// mySpeichern. While set, tbKdNr_LostFocus keeps the PLZ/Ort just chosen, and unchecking
        /// the grid-load checkbox does not write the setting.
        /// </summary>
        private bool bZurueckVomUpro;
        #endregion


        #region Constructor
        /// <summary>
        /// The mode flags are stored before InitializeComponent, and DataContext is set to
        /// validateKd so the XAML bindings resolve against that validation object.
        /// </summary>
        public PageKunde(bool bNeu, bool bLadenKdNr_Mandant)
        {
            // Statuswerte 
            this.bLadenKdNr_Mandant = bLadenKdNr_Mandant;

            // Parameter
            bParamKdNeu = bNeu;
            
            // The link controls exist only after InitializeComponent, so the handler subscriptions
            // below must follow it.
            InitializeComponent();
            
            // Validierungs-Pfad 
            this.DataContext = validateKd;
            
            // Event-Handler anmelden
            LinkPlzSuche.Click += new RoutedEventHandler(LinkPlzSuche_Click);
            this.LinkOutlookKontakte.Click += new RoutedEventHandler(LinkOutlookKontakte_Click);
        }
        #endregion

        #region Method Eventhandler LinkPlzSuche
        /// <summary>
        /// Opens the PLZ search page function. The ribbon stays disabled until
        /// pageFunction_ReturnPlz runs.
        /// </summary>
        private void LinkPlzSuche_Click(object sender, RoutedEventArgs e)
        {
            // The cast requires the page to be hosted inside a MainWindow; otherwise the cast or
            // the Ribbon access throws.
            MainWindow mainWindow = (MainWindow)System.Windows.Window.GetWindow(this);
            mainWindow.Ribbon.IsEnabled = false;

            PageFuncPlz page = new PageFuncPlz();

            // Subscribed before navigating, so the result reaches this page when the page function
            // returns.
            page.Return += new ReturnEventHandler<string>(pageFunction_ReturnPlz);
            this.NavigationService.Navigate(page);
        }
        #endregion

        #region Method Eventhandler LinkOutlookKontakte
        /// <summary>
        /// Opens the Outlook contact search only when ClassBerechtigung reports istWartungJa;
        /// otherwise it shows the licence message and does nothing else.
        /// </summary>
        private void LinkOutlookKontakte_Click(object sender, RoutedEventArgs e)
        {
            ClassBerechtigung b = new ClassBerechtigung();
            if(!b.istWartungJa())
            {
                ClassStaticMsg.doMessage(b.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }

            myOpenOutlookKontakte();
        }

        /// <summary>
        /// Same navigation pattern as the PLZ link: ribbon disabled here, re-enabled in
        /// pageFunction_ReturnOutlook.
        /// </summary>
        private void myOpenOutlookKontakte()
        {
            MainWindow mainWindow = (MainWindow)System.Windows.Window.GetWindow(this);
            mainWindow.Ribbon.IsEnabled = false;

            QuadaRix.Outlook.PageFuncOutlook page = new QuadaRix.Outlook.PageFuncOutlook();

            page.Return += new ReturnEventHandler<string>(pageFunction_ReturnOutlook);
            this.NavigationService.Navigate(page);
        }
        #endregion

        #region Method Pagefunction Return PLZ
        /// <summary>
        /// Receives "PLZ*Ort" from the PLZ page, or null when the user cancelled.
        /// </summary>
        private void pageFunction_ReturnPlz(object sender, ReturnEventArgs<string> e)
        {
            MainWindow mainWindow = (MainWindow)System.Windows.Window.GetWindow(this);
            // The ribbon is re-enabled before the null check, so a cancelled search also unlocks
            // it.
            mainWindow.Ribbon.IsEnabled = true;

            // User-Break
            if (e.Result == null)
                return;
           
            char cTrennZeichen2 = '*';
            string[] strZeilen = new string[2];

            // Example: "12345*Musterstadt" splits into two parts, so PLZ and Ort are both set.
            // "12345" without '*' gives one part and sets only the PLZ. A result with two '*'
            // gives three parts and also leaves Ort untouched.
            strZeilen = e.Result.Split(cTrennZeichen2);

            tbPLZ.Text = strZeilen[0];
            if (strZeilen.Length == 2)
                tbOrt.Text = strZeilen[1];

            tbPLZ.Focus();

            // Marks the PLZ/Ort as freshly chosen so a later tbKdNr_LostFocus load does not
            // overwrite them with the stored address.
            bZurueckVomUpro = true;
        }
        #endregion

        #region Method Pagefunction Return Outlook
        /// <summary>
        /// Receives up to three e-mail addresses separated by ';' from the Outlook page; null means
        /// cancel and also clears the three e-mail labels.
        /// </summary>
        private void pageFunction_ReturnOutlook(object sender, ReturnEventArgs<string> e)
        {
            MainWindow mainWindow = (MainWindow)System.Windows.Window.GetWindow(this);
            mainWindow.Ribbon.IsEnabled = true;

            // User-Break
            if (e.Result == null)
            {
                lblEmail1.Content = string.Empty;
                lblEmail2.Content = string.Empty;
                lblEmail3.Content = string.Empty;
                return;
            }
            char[] cTrennZeichen2 = ";".ToCharArray();
            string[] strZeilen = new string[3];

            // Example: "a@x;b@y;c@z" fills all three keys. "a@x" fills only email1. Two addresses
            // also fill only email1, because the second and third are copied only when exactly
            // three parts exist.
            strZeilen = e.Result.Split(cTrennZeichen2);

            QuadaRix.Outlook.ClassOutlookSatz oKontakt = new QuadaRix.Outlook.ClassOutlookSatz();
            
            oKontakt.key.email1Address = strZeilen[0];
            
            if (strZeilen.Length == 3)
            {
                oKontakt.key.email2Address = strZeilen[1];
                oKontakt.key.email3Address = strZeilen[2];
            }

            // Looks the contact up by its e-mail key in the contact table. Fields are filled only
            // when doLoadKontakteFromAccess returns true.
            QuadaRix.Outlook.ClassOutlookSqlTabelle oKontaktSelect = new QuadaRix.Outlook.ClassOutlookSqlTabelle();
            
            if (oKontaktSelect.doLoadKontakteFromAccess(ref oKontakt))
                myShowOutlookFelder(ref oKontakt);

            tbKdNr.Focus();

            bZurueckVomUpro = true;
        }

        /// <summary>
        /// Parts are joined with a space and then trimmed, so a missing middle name or company
        /// leaves no stray blank. The company name ends up in the last-name field.
        /// </summary>
        private void myShowOutlookFelder(ref QuadaRix.Outlook.ClassOutlookSatz oKontakt)
        {
            // Vor- und Nachname
            tbVorname.Text = oKontakt.FirstName + " " + oKontakt.MiddleName;
            tbVorname.Text = tbVorname.Text.Trim();
            
            tbNachname.Text = oKontakt.LastName + " " + oKontakt.CompanyName;
            tbNachname.Text = tbNachname.Text.Trim();

            // Adresse ermitteln - wenn gefüllt, geschäftliche Adresse sonst private
            if (string.IsNullOrEmpty(oKontakt.HomeAddressStreet) == true)
            {
                tbStrasse.Text = oKontakt.BusinessAddressStreet;
                tbPLZ.Text = oKontakt.BusinessAddressPostalCode;
                tbOrt.Text = oKontakt.BusinessAddressCity;

                tbTelefon.Text = oKontakt.BusinessTelephoneNumber;
            }
            else
            {
                tbStrasse.Text = oKontakt.HomeAddressStreet;
                tbPLZ.Text = oKontakt.HomeAddressPostalCode;
                tbOrt.Text = oKontakt.HomeAddressCity;

                tbTelefon.Text = oKontakt.HomeTelephoneNumber;
            }
            // The addresses go into the remark and also into the labels. myUpdateKontakte later
            // reads the labels to link the contact to the new customer number.
            tbBemerkung.Text = oKontakt.key.email1Address + " " + oKontakt.key.email2Address + " " + oKontakt.key.email3Address;
            tbBemerkung.Text = tbBemerkung.Text.Trim();
            
            lblEmail1.Content = oKontakt.key.email1Address;
            lblEmail2.Content = oKontakt.key.email2Address;
            lblEmail3.Content = oKontakt.key.email3Address;
        }

        /// <summary>
        /// After an insert, builds an update through getSqlUpdateKdNr that writes the customer
        /// number from tbKdNr into the contact identified by the three label addresses. It returns
        /// without a query when every label is null or empty. Any exception, including a
        /// non-numeric tbKdNr, is only logged.
        /// </summary>
        private void myUpdateKontakte()
        {
            QuadaRix.Outlook.ClassOutlookSatz.s_key key;
            key = new QuadaRix.Outlook.ClassOutlookSatz.s_key();
   
            string str;
            long lKndNr;

            QuadaRix.Outlook.ClassSqlOutlook oOutlook;

            try
            {
                oOutlook = new QuadaRix.Outlook.ClassSqlOutlook();

                 // E-Mails holen und prüfen
                if (this.lblEmail1.Content == null && this.lblEmail2.Content == null && this.lblEmail3.Content == null)
                    return;
              
                key.email1Address = Convert.ToString(this.lblEmail1.Content);
                key.email2Address = Convert.ToString(this.lblEmail2.Content);
                key.email3Address = Convert.ToString(this.lblEmail3.Content);
                
                if (String.IsNullOrEmpty(key.email1Address) && String.IsNullOrEmpty(key.email2Address) && String.IsNullOrEmpty(key.email3Address))
                    return;

                // Kd.-Nr.
                lKndNr = Int64.Parse(tbKdNr.Text);

                // Query bauen
                str = oOutlook.getSqlUpdateKdNr(key, lKndNr);

                // Opens the shared connection, runs the update, and closes it straight away.
                myLib.doExecuteNonQuery(db.ClassStaticDB.getConnection(), null, str);
                db.ClassStaticDB.closeConnection();  
                
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        #endregion

        #region Eventhandler Loaded

        private void PageKunde_Loaded(object sender, RoutedEventArgs e)
        {
            myInit();
        }


        /// <summary>
        /// Settings are read first so the grid may already be loaded; the mode-specific setup
        /// follows, and any exception is only logged.
        /// </summary>
        private void myInit()
        {
            try
            {
                ClassKunde kd = new ClassKunde();

                // seinstellungen für DataGridLaden und bei Check DataGridTabelle automatisch laden 

                this.cbLoadKdDataGridStart.IsChecked = false; //die Grundeinstellung auf false 
                // A stored value of "1" checks the box, loads the grid and disables the Laden
                // button. Any other value, including an empty one, leaves the button enabled for
                // loading by hand.
                string strSetting = ClassSettings.doGetValue(ClassSettings.enumSetting.KdTabelleLaden);

                // Länge beachten sonst problem mit der Format-Ausnahme 
                if (strSetting.Length > 0)
                {
                    // Wenn DB-Eintrag "1" dann Checkbox auf true und die KundenTabelle füllen mit unserer Methode 
                    if (strSetting.Equals("1"))
                    {
                        this.cbLoadKdDataGridStart.IsChecked = true;
                        myFillDataGrid();
                        this.btnLaden.IsEnabled = false;
                    }
                    else
                        this.btnLaden.IsEnabled = true;
                }
                else
                    this.btnLaden.IsEnabled = true;

                // Insert mode shows the value from myGetMaxKey as the customer number. The Outlook
                // link stays visible only when isOutlookActive returns true.
                if (bParamKdNeu)
                {
                    // Page Kunde neu:    
                    grpKunde.Header = kKUNDE_NEU;

                    // letzte Nr holen und anzeigen
                    long l = kd.myGetMaxKey();
                    tbKdNr.Text = l.ToString();

                    // Focus auf Name setzen
                    cbAnrede.Focus();

                    //Kontaktsuche
                    if (this.isOutlookActive() == false)
                    {
                        this.LinkOutlook.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    // Page Kunde zeigen-ändern-löschen:
                    this.LinkOutlook.Visibility = System.Windows.Visibility.Collapsed;
                    // Change mode always hides the Outlook link, so contact import is only offered
                    // for new customers.
                    grpKunde.Header = kKUNDE_AENDERN;

                    // Either shows the current record from ClassMandant right away, or puts focus
                    // on the number field so that leaving it triggers tbKdNr_LostFocus.
                    if (bLadenKdNr_Mandant)
                    {
                        ClassMandant mandant = new ClassMandant();
                        QuadaRix.SQL.Class_Sql_Kunde.s_satz satz = mandant.myGetCurrentRecord();
                        myPageShow(ref satz);
                        cbAnrede.Focus();
                    } else
                        tbKdNr.Focus();
                }

                // Button caption chosen by ClassTool from the mode flag.
                btnSpeichern.Content = ClassTool.doGetButtonTxt(bParamKdNeu);
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when the OutlookSchnittstelle setting is exactly "1".
        /// </summary>
        private bool isOutlookActive()
        {
            // DB aktive?
            string strSetting = ClassSettings.doGetValue(ClassSettings.enumSetting.OutlookSchnittstelle);
            if(strSetting.Length > 0 && strSetting.Equals("1"))
                return true;

            return false;
        }
        #endregion

        #region Method myFillDataGrid
        /// <summary>
        /// Loads all customers in descending KndNr order into dtKunde and binds a view of them to
        /// the grid. Errors are logged and shown, and the finally block restores the cursor in
        /// every case.
        /// </summary>
        private void myFillDataGrid()
        {
            try
            {
                mainGrid.Cursor = Cursors.Wait;
                string strSql = QuadaRix.SQL.Class_Sql_Kunde.getSqlQry() + QuadaRix.SQL.Class_Sql_common.getSqlDescendingOrder("KndNr");
                dtKunde = myLib.doFillDataTable(QuadaRix.db.ClassStaticDB.getConnection(), strSql);
                QuadaRix.db.ClassStaticDB.closeConnection();

                // The primary key is what lets myUpdateDataGrid find a row with Rows.Find by
                // customer number.
                dtKunde.PrimaryKey = new DataColumn[] { dtKunde.Columns["KndNr"] };

                // DataView mit Filter
                dvKunde = new System.Data.DataView(dtKunde);
                // The view sorts again by KndNr DESC, so rows added later by myInsertDataGrid also
                // appear in that order.
                dvKunde.Sort = "KndNr DESC";
                // dataBinding(haus)
                dataGridKunde.DataContext = dvKunde;
            }
            catch (System.Exception objErr)
            {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, objErr.Message);
                ClassStaticMsg.doMessage(objErr.Message, "Unerwarteter Fehler");
            }
            finally {
                mainGrid.Cursor = Cursors.Arrow;
            }
        }
        #endregion

        #region Eventhandler KndNr
        /// <summary>
        /// Leaving the number field loads that customer. Empty text does nothing, non-numeric text
        /// shows a message, and an unknown number leaves the fields as they are.
        /// </summary>
        private void tbKdNr_LostFocus(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(tbKdNr.Text))
                return;
            
            QuadaRix.SQL.Class_Sql_Kunde.s_satz satz;
            satz = new QuadaRix.SQL.Class_Sql_Kunde.s_satz();

            ClassKunde tknd = new ClassKunde();
           
            try
            {
                 satz.keyKnd.lKndNr = Int64.Parse(tbKdNr.Text);
            } catch (Exception exKunde) {
                ClassStaticMsg.doMessage(exKunde.Message, "Kunden-Nr. falsch");
                return;
            }

            if (tknd.myLoadRecord_UniqeKey(satz.keyKnd))
            {
                satz = tknd.myGetCurrentRecord();
                // After a PLZ or Outlook return, the PLZ/Ort just chosen win over the stored
                // values.
                if (bZurueckVomUpro)
                {
                    satz.StrKndPlz = tbPLZ.Text;
                    satz.StrKndOrt = tbOrt.Text;
                }
                myPageShow(ref satz);
            }
            return;
        }
        #endregion

        #region Method myPageShow
        /// <summary>
        /// Copies a record into the controls and clears bZurueckVomUpro; the e-mail labels are not
        /// touched.
        /// </summary>
        private void myPageShow(ref QuadaRix.SQL.Class_Sql_Kunde.s_satz kd)
        {
            tbKdNr.Text = kd.keyKnd.lKndNr.ToString();
            cbAnrede.Text = kd.StrKndAnr;
            tbVorname.Text = kd.StrKndVNm;
            tbNachname.Text = kd.StrKndNNm;
            tbStrasse.Text = kd.StrKndStr;
            tbHausNr.Text = kd.StrKndHsNr;
            tbPLZ.Text = kd.StrKndPlz;
            tbOrt.Text = kd.StrKndOrt;
            tbTelefon.Text = kd.StrKndTel1;
            tbTelefon2.Text = kd.StrKndTel2;
            tbFax.Text = kd.StrKndFax;
            tbBriefanrede.Text = kd.StrKndBAnr;
            tbBemerkung.Text= kd.StrKndBmk;
            tbZuHaenden.Text = kd.StrKndZHd;

            bZurueckVomUpro = false;
        }
        #endregion

        #region Method myPageNeu
        /// <summary>
        /// Prepares the page for the next insert: clears all fields, shows a new number from
        /// myGetMaxKey, removes the name filter and empties the status bar.
        /// </summary>
        private void myPageNeu()
        {
            myPageClear();

            // neue Nr holen und anzeigen
            ClassKunde kdLeer = new ClassKunde();
            tbKdNr.Text = kdLeer.myGetMaxKey().ToString();

            // Filter in DataView löschen.
            if (dvKunde != null)
                dvKunde.RowFilter = String.Empty;

            myClearStatusbar();       
        }
        #endregion

        #region Method myPageClear
        /// <summary>
        /// Also clears the customer number and the e-mail labels, so myUpdateKontakte has nothing
        /// to do until new addresses are set.
        /// </summary>
        private void myPageClear()
        {
            tbKdNr.Clear();
            cbAnrede.Text = "";
            tbVorname.Clear();
            tbNachname.Clear();
            tbStrasse.Clear();
            tbHausNr.Clear();
            tbPLZ.Clear();
            tbOrt.Clear();
            tbTelefon.Clear();
            tbTelefon2.Clear();
            tbFax.Clear();
            tbBriefanrede.Clear();
            tbBemerkung.Clear();
            tbZuHaenden.Clear();

            lblEmail1.Content = string.Empty;
            lblEmail2.Content = string.Empty;
            lblEmail3.Content = string.Empty;
        }
        #endregion

        #region Method myClearStatusbar
        private void myClearStatusbar()
        {
            this.statusbar_left.Text = "";
            this.statusbar_middle.Text = "";
            this.statusbar_right.Text = "";
        }
        #endregion

        #region Method Validate
        /// <summary>
        /// Hard errors reject at once: an empty number, both names empty, or a phone that fails
        /// doTelefonPruefen. An incomplete address or a missing first phone only leads to a Yes/No
        /// question, where No aborts. The hard checks come first, so the user is never asked a
        /// question and then rejected anyway.
        /// </summary>
        private bool myValidateBeforeUpdate()
        {   
            // These stay true only while the address is complete and the first phone is filled.
            // Example: a street without a house number sets blUpdateOhneAdresse to false, which
            // leads to the address question.
            bool blUpdateOhneAdresse = true;
            bool blUpdateOhneTelefon = true;

            // Prüfung: Kd.-Nr.
            if (string.IsNullOrWhiteSpace(tbKdNr.Text))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Kunden-Nr.");
                tbKdNr.Focus();
                return false;
            }

            // Prüfung: Vor- oder Nachname müssen gfüllt sein.
            if (string.IsNullOrWhiteSpace(tbVorname.Text) && string.IsNullOrWhiteSpace(tbNachname.Text))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Name_fehlt), "Vorname oder Nachname");
                tbNachname.Focus();
                return false;
            }

            // Prüfung: Straße 
            if (string.IsNullOrWhiteSpace(tbStrasse.Text))
                blUpdateOhneAdresse = false;

            // Prüfung: HausNr
            if (string.IsNullOrWhiteSpace(tbHausNr.Text))
                blUpdateOhneAdresse = false;

            // Prüfung: PLZ
            if (string.IsNullOrWhiteSpace(tbPLZ.Text) || !ClassTool.doPlzPruefen(tbPLZ.Text.Trim()))
                blUpdateOhneAdresse = false;

            // Prüfung: Ort 
            if (string.IsNullOrWhiteSpace(tbOrt.Text))
                blUpdateOhneAdresse = false;
            
            // Prüfung: Telefon1
            if (string.IsNullOrWhiteSpace(tbTelefon.Text))
                blUpdateOhneTelefon = false;
            
            // Prüfung: Telefonnummer muss numerisch
            if(tbTelefon.Text.Trim().Length > 0 && !ClassTool.doTelefonPruefen(tbTelefon.Text) )
            {
                tbTelefon.Focus();
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch),"Telefon");
                return false;
            }

            // Prüfung: Telefonnummer2 muss numerisch
            if (tbTelefon2.Text.Trim().Length > 0 && !ClassTool.doTelefonPruefen(tbTelefon2.Text))
            {
                tbTelefon2.Focus();
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch), "Telefon 2");
                return false;
            }

            if (!blUpdateOhneAdresse && System.Windows.MessageBox.Show(myMsg.myGetMsg(ClassFm.enumMsg.adresse_unvollstaendig), "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
            {
                tbStrasse.Focus();
                return false;
            }

            if (!blUpdateOhneTelefon && System.Windows.MessageBox.Show(myMsg.myGetMsg(ClassFm.enumMsg.telefondaten_fehlen), "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
            {
                tbTelefon.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks for an existing customer number with the same first and last name. When one is
        /// found (greater than 0), it asks with No as the default answer, and No aborts. A query
        /// error is logged and the check passes.
        /// </summary>
        private bool myValidateNeuBeforeInsert()
        {
            // Pruefen, ob schon ein Kunde mit diesem Namen vorhanden ist
            try
            {
                // direkt DB-Abfrage
                string s = QuadaRix.SQL.Class_Sql_Kunde.getQryKdNr() + QuadaRix.SQL.Class_Sql_Kunde.getSqlWhereKdName(tbVorname.Text, tbNachname.Text);

                long lKundenNr = myLib.doGetScalarLong(QuadaRix.db.ClassStaticDB.getConnection(), null, s);
                if (lKundenNr > 0)
                {
                    // Fehlermeldung 
                    if (System.Windows.MessageBox.Show(myMsg.myGetMsg(ClassFm.enumMsg.kunde_bereits_angelegt) + lKundenNr.ToString(), "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.No)
                    {
                        tbVorname.Focus();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

            return true;
        }
        #endregion

        #region Method DataGrid
        /// <summary>
        /// Acts only when exactly one row is selected. It reads the first column of that row as the
        /// customer number and reloads the full record through ClassKunde.
        /// </summary>
        private void dataGridKunde_MouseDown(object sender, MouseButtonEventArgs e)
        {
            QuadaRix.SQL.Class_Sql_Kunde.s_satz kd;
            kd = new QuadaRix.SQL.Class_Sql_Kunde.s_satz();

            if (sender != null)
            {
                DataGrid d = sender as DataGrid;
                if (d != null && d.SelectedItems != null && d.SelectedItems.Count == 1)
                {
                    // Datenbankkunde mit Kunden-Nr. holen? ID in der Zeile
                    DataRowView dataRow = (DataRowView)d.SelectedItem;
                    try
                    {
                        kd.keyKnd.lKndNr = System.Convert.ToInt64(dataRow.Row.ItemArray[0]);
                    }
                    catch (Exception)
                    {
                        // An unreadable value becomes 0, which then goes through the normal lookup
                        // and ends in the "not present" message when no record is found.
                        kd.keyKnd.lKndNr = 0;
                    }

                    ClassKunde tblEinsatz = new ClassKunde();
                    if (tblEinsatz.myLoadRecord_UniqeKey(kd.keyKnd))
                    {
                        kd = tblEinsatz.myGetCurrentRecord();
                        myPageShow(ref kd);
                    }
                    else
                    {
                        ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Kunde_nicht_vorhanden), "Kunden-Nr. " + kd.keyKnd.lKndNr.ToString());
                    }
                }
            }
        }
        #endregion

        #region Method Einfuegen
        /// <summary>
        /// Order: field validation, duplicate-name question, copying the fields, duplicate-number
        /// check, insert, then grid refresh and contact link.
        /// </summary>
        private void myAnlegen()
        {
            // Pflichtfelder prüfen
            if (!myValidateBeforeUpdate()) return;
            
            // Pflichtfelder prüfen
            if (!myValidateNeuBeforeInsert()) return;        
            
            QuadaRix.SQL.Class_Sql_Kunde.s_satz kd;
            kd = new QuadaRix.SQL.Class_Sql_Kunde.s_satz();

            // Passed by ref so myInsert can hand back the error whose message is shown on failure.
            Exception ex = new Exception();

            if (!myCopyWindowToSatz(ref kd))
            {
                string str = "Fehler beim Lesen User-Eingabe. Key: " + kd.keyKnd.lKndNr.ToString();
                ClassStaticMsg.doMessage(str);
                ClassLogger.Log(ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, str);
                return;
            }

            ClassKunde tblEinsatz = new ClassKunde();

            // Pruefen, ob Key vorhanden
            if (tblEinsatz.myChkDuplicateKey(ref kd.keyKnd) > 0)
            {
                // Fehlermeldung 
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Kunde_vorhanden), "Kunden-Nr.");
                return;
            }

            // Insert
            if (tblEinsatz.myInsert(ref kd, ref ex) != gh_lib.ClassMyLib.myRC.myInsertOK)
            {
                string strMsg = "Fehler beim Insert in der Tabelle TKnd";
                ClassStaticMsg.doMessage(ex.Message, strMsg);
                ClassLogger.Log(ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return;
            } else {
                // DataGrid auffrischen
                myInsertDataGrid(ref kd);
                myUpdateKontakte();
                myPageNeu();
                // Set after myPageNeu, since myPageNeu empties the status bar.
                statusbar_left.Text = "OK";
                statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Satz_angelegt);
                statusbar_right.Text = "- Kunden-Nr. " + kd.keyKnd.lKndNr.ToString();
            }
        }
        /// <summary>
        /// Writes the saved values into the grid row found by primary key. Indexes 1 to 13 assume
        /// the column order of getSqlQry, with KndNr at 0. It does nothing when the grid is not
        /// loaded or the row is missing.
        /// </summary>
        private void myUpdateDataGrid(ref QuadaRix.SQL.Class_Sql_Kunde.s_satz satz)
        {
            // Tabelle noch gar nicht geladen.
            if (dtKunde == null)
                return;

            // DataTable aktualisiet, damit die Grid-Anzeige auffrischt.
            try
            {
                DataRow dr = dtKunde.Rows.Find(satz.keyKnd.lKndNr);

                if (dr != null)
                {
                    dr[1] = satz.StrKndNNm;
                    dr[2] = satz.StrKndVNm;
                    dr[3] = satz.StrKndStr;
                    dr[4] = satz.StrKndHsNr;
                    dr[5] = satz.StrKndPlz;
                    dr[6] = satz.StrKndOrt;
                    dr[7] = satz.StrKndTel1;
                    dr[8] = satz.StrKndTel2;
                    dr[9] = satz.StrKndFax;
                    dr[10] = satz.StrKndAnr;
                    dr[11] = satz.StrKndBAnr;
                    dr[12] = satz.StrKndBmk;
                    dr[13] = satz.StrKndZHd;
                }
            }
            catch (Exception)
            {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, "Fehler beim Update DataGrid. Tknd prüfen. Kd-Nr.: " + satz.keyKnd.lKndNr.ToString());
            }
        }

        /// <summary>
        /// Reads the newly inserted customer back with the grid query and imports that single row
        /// into dtKunde. A result that is not exactly one row is ignored.
        /// </summary>
        private void myInsertDataGrid(ref QuadaRix.SQL.Class_Sql_Kunde.s_satz satz)
        {
            // Tabelle noch gar nicht geladen.
            if (dvKunde == null)
                return;

            // Daten gelesen. Normale Abfrage möglich, da jetzt alle Grid-Felder notwendig.
            string str = QuadaRix.SQL.Class_Sql_Kunde.getSqlQry() + QuadaRix.SQL.Class_Sql_Kunde.getSqlWhere(satz.keyKnd);
            DataTable dt = myLib.doFillDataTable(QuadaRix.db.ClassStaticDB.getConnection(), str, 2);
            QuadaRix.db.ClassStaticDB.closeConnection();

            // DataTable aktualisiet, damit die Grid-Anzeige auffrischt.
            try
            {
                if (dt.Rows.Count == 1)
                {
                    dtKunde.ImportRow(dt.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, "Fehler beim Insert DataGrid. Kd-Nr.: " + satz.keyKnd.lKndNr.ToString(), ex.Message);
            }

            // The temporary table is only a carrier; ImportRow has already copied its row into
            // dtKunde.
            dt.Dispose();
        }

        #endregion

        #region Method myCopyWindowToSatz
        /// <summary>
        /// Only the number conversion can make this return false. All texts are trimmed, and in
        /// street, house number, city and remark a single quote is replaced by a double quote; for
        /// example O'Brien becomes O"Brien. Only FormatException is caught here, so a number too
        /// large for Int64 raises OverflowException, which reaches the catch in mySpeichern.
        /// </summary>
        private bool myCopyWindowToSatz(ref QuadaRix.SQL.Class_Sql_Kunde.s_satz satz)
        {
            try {
                 satz.keyKnd.lKndNr = Int64.Parse(tbKdNr.Text);
            } catch (FormatException exKd) {
                ClassStaticMsg.doMessage(exKd.Message);
                return false;
            }
            satz.StrKndAnr = cbAnrede.Text.Trim();
            satz.StrKndVNm = tbVorname.Text.Trim();
            satz.StrKndNNm = tbNachname.Text.Trim();
            satz.StrKndStr = tbStrasse.Text.Trim().Replace("'","\"");
            satz.StrKndHsNr = tbHausNr.Text.Trim().Replace("'", "\"");
            satz.StrKndPlz = tbPLZ.Text.Trim();
            satz.StrKndOrt = tbOrt.Text.Trim().Replace("'", "\"");
            satz.StrKndTel1 = tbTelefon.Text.Trim();
            satz.StrKndTel2 = tbTelefon2.Text.Trim();
            satz.StrKndFax = tbFax.Text.Trim();
            satz.StrKndBAnr = tbBriefanrede.Text.Trim();
            satz.StrKndBmk = tbBemerkung.Text.Trim().Replace("'", "\"");
            satz.StrKndZHd = tbZuHaenden.Text.Trim();

            return true;
        }
        #endregion

        #region Method Aendern
        /// <summary>
        /// Validates, copies the fields, requires that the number exists (a count of 0 means not
        /// found), updates, then clears the page and patches the grid row.
        /// </summary>
        private void myAendern()
        {
            // Pflichtfelder prüfen
            if (!myValidateBeforeUpdate()) return;

            QuadaRix.SQL.Class_Sql_Kunde.s_satz kd;
            kd = new QuadaRix.SQL.Class_Sql_Kunde.s_satz();

            Exception ex = new Exception();

            if (!myCopyWindowToSatz(ref kd))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.keine_Aenderung) + kd.keyKnd.lKndNr.ToString());
                return;
            }

            ClassKunde tblEinsatz = new ClassKunde();
            // Pruefen, ob Key vorhanden
            if (tblEinsatz.myChkDuplicateKey(ref kd.keyKnd) == 0)
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Kunde_nicht_vorhanden), "Kunden-Nr. " + kd.keyKnd.lKndNr.ToString());
                return;
            }

            // ändern
            if (tblEinsatz.myUpdate(ref kd, ref ex) != gh_lib.ClassMyLib.myRC.myOK)
            {
                ClassStaticMsg.doMessage(ex.Message, "Fehler beim Ändern der SQL-Tabelle TKnd");
                return;
            } else {

                // The page is cleared before the status bar is written; kd keeps the values used
                // for the status text and the grid update.
                myPageClear();
                statusbar_left.Text = "OK";
                statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Satz_geaendert);
                statusbar_right.Text = "- Kunden-Nr. " + kd.keyKnd.lKndNr.ToString();
                // DataGrid auffrischen
                myUpdateDataGrid(ref kd);
            }
        }
        #endregion

        #region Method RowFilter

        /// <summary>
        /// Looks up the city for the entered PLZ in the separate PLZ database and takes the first
        /// match. More than one match only adds a hint, and the first city stays in the field.
        /// </summary>
        private void tbPLZ_LostFocus(object sender, RoutedEventArgs e)
        {
            string strSql = QuadaRix.SQL.Class_Sql_Plz.getSqlQry_PlzOrt() + QuadaRix.SQL.Class_Sql_Plz.getSqlWhere(tbPLZ.Text.Trim());

            System.Data.DataTable dt = myLib.doFillDataTable(QuadaRix.db.ClassStaticDB.getConnectionPlz(), strSql, 5);
            QuadaRix.db.ClassStaticDB.closeConnectionPlz();

            if(dt.Rows.Count>0)
            {
                this.tbOrt.Text = dt.Rows[0]["Ort"].ToString();

                if (dt.Rows.Count>1)
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.mehr_als_1_ort), "Hinweis");
                }
            }
        }
        #endregion
        
        #region Eventhandler Unloaded
        /// <summary>
        /// Releases the view and the table when the page unloads; both may still be null if the
        /// grid was never loaded.
        /// </summary>
        private void Kundenstamm_Unloaded(object sender, RoutedEventArgs e)
        {
            if (dvKunde != null)
                dvKunde.Dispose();
            if (dtKunde != null)
                dtKunde.Dispose();
        }
        #endregion

        #region Buttons
        //
        // Button Clear
        //
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            myPageClear();
        }
        //
        // Button Filter
        //
        private void myRowFilterKdname()
        {
            if (dvKunde == null)
                myFillDataGrid();

            // Wenn leer, dann Filter aufheben   
            if (String.IsNullOrWhiteSpace(tbFilterKdname.Text))
            {
                dvKunde.RowFilter = "";
            }
            else
            {
                try
                {
                    string strFilterText = tbFilterKdname.Text.Replace("'", "''");
                    System.Text.StringBuilder strFilter = new System.Text.StringBuilder("KndVNm");
                    strFilter.Append(" like '%").Append(strFilterText).Append("%' or ");
                    strFilter.Append("KndNNm").Append(" like '%").Append(strFilterText).Append("%'");

                    // Filter
                    dvKunde.RowFilter = strFilter.ToString();
                }
                catch (System.Exception ex)
                {
                    ClassStaticMsg.doMessage(ex.Message, "Hinweis - RowFilter ungültig!");
                }
            }
        }
        //
        // Speichern
        //
        private void btnSpeichern_Click(object sender, RoutedEventArgs e)
        {
            mySpeichern();
        }

        /// <summary>
        /// Clears bZurueckVomUpro first, then inserts or changes depending on the mode. Unexpected
        /// errors are logged and shown, and the finally block closes every database connection.
        /// </summary>
        private void mySpeichern()
        {
            bZurueckVomUpro = false;
            try
            {
                if (bParamKdNeu)
                    myAnlegen();
                else
                    myAendern();
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
            finally
            {
                db.ClassStaticDB.closeAllConnections();
            }
        }

        /// <summary>
        /// Runs on every keystroke, so the filter follows the text as it is typed.
        /// </summary>
        private void tbFilterKdname_TextChanged(object sender, TextChangedEventArgs e)
        {
            myRowFilterKdname();
        }

        private void btnLaden_Click(object sender, RoutedEventArgs e)
        {
            myFillDataGrid();
        }
        #endregion

        #region Myhandler for Settings

        /// <summary>
        /// Without a maintenance licence, the box is unchecked and disabled and nothing is stored.
        /// Otherwise the setting is stored as "1", and the grid is loaded if it is not loaded yet.
        /// </summary>
        private void cbLoadKdDataGridStart_Checked(object sender, RoutedEventArgs e)
        {
            // in der DB einstellungen für Tabelle Kdstamm ladne auf DB-Wert 1 setzen 

            // Berechtigung prüfen
            ClassBerechtigung oBerechtigung = new ClassBerechtigung();
            if(!oBerechtigung.istWartungJa())
            {
                ClassStaticMsg.doMessage(oBerechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                this.cbLoadKdDataGridStart.IsChecked = false;
                this.cbLoadKdDataGridStart.IsEnabled = false;
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.KdTabelleLaden, "1");
            
            if (dvKunde == null)
                myFillDataGrid();
        }


        /// <summary>
        /// Writes "0" to the setting unless the page has just returned from a PLZ or Outlook page
        /// function.
        /// </summary>
        private void cbLoadKdDataGridStart_Unchecked(object sender, RoutedEventArgs e)
        {
            if (bZurueckVomUpro)
                return;

            ClassSettings.doSetValue(ClassSettings.enumSetting.KdTabelleLaden, "0");
        }




        #endregion

        #region EventHandler KeyDown

        /// <summary>
        /// Ctrl+Enter saves from anywhere on the page and marks the key as handled.
        /// </summary>
        private void Kundenstamm_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return && e.Key == Key.Return) // if enter was pressed
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    this.mySpeichern();
                    e.Handled = true;

                }
            }
        }

        #endregion

        }
}
