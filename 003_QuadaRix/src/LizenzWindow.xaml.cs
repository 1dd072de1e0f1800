/*
 * Lets the user license the program in one of four ways: ask for a key by e-mail, enter a six-part
 * key, request a trial license, or switch to a test access. Each input event calls
 * myButtonActivate, which first disables the register, request-mail and trial buttons and then
 * enables only the one whose inputs are currently valid. The typed key is gathered into strLizenz
 * by myBuildLicenseKey and checked by myValidateRegistryKey against a license generated from the
 * database ID before it is written to the registry. Handlers end the dialog by setting
 * DialogResult, and every exit path closes the database connections.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using gh_lib;
using gh_liz;

using QuadaRix.SQL;
using QuadaRix.db;
using QuadaRix.Allgemein;
using QuadaRix.Container;

namespace QuadaRix
{
    /// <summary>
    /// Interaction logic for LizenzWindow.xaml
    /// </summary>
    public partial class LizenzWindow : Window
    {
        /// <summary>
        /// Last complete key built from the six parts, upper-cased and dash-joined; it keeps its
        /// old value while any part is incomplete.
        /// </summary>
        private string strLizenz = string.Empty;
        /// <summary>
        /// Value passed by the caller; winLizenz_Loaded compares it with
        /// enuLizenzOderProbeAnfordern to decide whether the trial panel is usable.
        /// </summary>
        byte btProbelizenzMoeglich;
        /// <summary>
        /// Supplies the message texts, looked up by ClassFm.enumMsg, for every prompt and label in
        /// this window.
        /// </summary>
        ClassFm myMsg = new ClassFm();

        public LizenzWindow(byte btProbelizenzMoeglich)
        {
            this.btProbelizenzMoeglich = btProbelizenzMoeglich;
            InitializeComponent();
        }

        #region private 

        private void tbAnfordern_LostFocus(object sender, RoutedEventArgs e)
        {
            myButtonActivate(ref btnMailAnfordern);
        }

        private void tbProbe_LostFocus(object sender, RoutedEventArgs e)
        {
            myButtonActivate(ref btnProbe);
        }

        private void rdTestZugang_Checked(object sender, RoutedEventArgs e)
        {
            myButtonActivate(ref btnTestZugang);
        }

        private void tbMailAdr_TextChanged(object sender, TextChangedEventArgs e)
        {
            myButtonActivate(ref btnMailAnfordern);
        }

        private void tbProbeMailAdr_TextChanged(object sender, TextChangedEventArgs e)
        {
           
           myButtonActivate(ref btnProbe);
        }

        /// <summary>
        /// Looks up the town for the entered postal code and fills tbOrt from the first matching
        /// row, then moves focus to the phone field; with no match tbOrt is left unchanged.
        /// </summary>
        private void tbPLZ_LostFocus(object sender, RoutedEventArgs e)
        {
            ClassMyLib objMyLib = new ClassMyLib();
            DataTable dt;
            String sqlQry;

            try
            {
                sqlQry = Class_Sql_Plz.getSqlQry_PlzOrt() +
                    Class_Sql_Plz.getSqlWhere(this.tbPLZ.Text);
                dt = objMyLib.doFillDataTable(ClassStaticDB.getConnectionPlz(),
                    sqlQry, 5);
                // The postal code connection is closed right after the read, whether or not a row
                // came back.
                ClassStaticDB.closeConnectionPlz();

                if (dt.Rows.Count > 0)
                {
                    this.tbOrt.Text = dt.Rows[0]["Ort"].ToString();
                    tbTelefon.Focus();
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(),
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }
            finally
            {
                // Runs even after a failed lookup, because a filled-in town can make the trial
                // inputs complete and so enable btnProbe.
                myButtonActivate(ref btnProbe);
            }
        }

        /// <summary>
        /// Also switches the radio choice to registration, so any key typing selects that mode.
        /// Only when all six parts have exactly five characters is strLizenz replaced and true
        /// returned, e.g. six parts "ab12c" give "AB12C-AB12C-AB12C-AB12C-AB12C-AB12C", 35
        /// characters.
        /// </summary>
        private bool myBuildLicenseKey()
        {
            rdRegistrieren.IsChecked = true;

            if(tbTeil1.Text.Length == 5 &&
               tbTeil2.Text.Length == 5 &&
               tbTeil3.Text.Length == 5 &&
               tbTeil4.Text.Length == 5 &&
               tbTeil5.Text.Length == 5 &&
               tbTeil6.Text.Length == 5)
            {
                StringBuilder sbFieldValue;
                sbFieldValue = new StringBuilder(tbTeil1.Text).Append("-");
                sbFieldValue
                    .Append(tbTeil2.Text).Append("-")
                    .Append(tbTeil3.Text).Append("-")
                    .Append(tbTeil4.Text).Append("-")
                    .Append(tbTeil5.Text).Append("-")
                    .Append(tbTeil6.Text);
                strLizenz = sbFieldValue.ToString().ToUpper();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the key and jumps to the next part once five characters are present; the first
        /// five parts never enable the register button, only the sixth does.
        /// </summary>
        private void tbTeil1_KeyUp(object sender, KeyEventArgs e)
        {
            myBuildLicenseKey();
            if(tbTeil1.Text.Length == 5)
            {
                tbTeil2.Focus();
            }
        }

        private void tbTeil2_KeyUp(object sender, KeyEventArgs e)
        {
            myBuildLicenseKey();
            if (tbTeil2.Text.Length == 5)
            {
                tbTeil3.Focus();
            }
        }

        private void tbTeil3_KeyUp(object sender, KeyEventArgs e)
        {
            myBuildLicenseKey();
            if (tbTeil3.Text.Length == 5)
            {
                tbTeil4.Focus();
            }
        }

        private void tbTeil4_KeyUp(object sender, KeyEventArgs e)
        {
            myBuildLicenseKey();
            if (tbTeil4.Text.Length == 5)
            {
                tbTeil5.Focus();
            }
        }

        private void tbTeil5_KeyUp(object sender, KeyEventArgs e)
        {
            myBuildLicenseKey();
            if (tbTeil5.Text.Length == 5)
            {
                tbTeil6.Focus();
            }
        }

        /// <summary>
        /// The register button is only reconsidered after the last part is typed and all six parts
        /// are complete.
        /// </summary>
        private void tbTeil6_KeyUp(object sender, KeyEventArgs e)
        {
            if(myBuildLicenseKey())
            {
                myButtonActivate(ref btnRegistrieren);
            }
        }

        /// <summary>
        /// Sends a key request mail that carries the database ID and the entered address. An
        /// invalid address or a successful send both end the dialog with a false result; a send
        /// that returns false leaves the window open.
        /// </summary>
        private void btnAnfordern_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ClassTool.doIsEmailAddressValid(tbMailAdr.Text))
                {
                    ClassStaticMsg.doMessage( myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "EMail");
                    this.DialogResult = false;
                    return;
                }
                StringBuilder sb;

                ClassBerechtigung objBerechtigung = new ClassBerechtigung();
                // The database ID is set before it is read for the mail text.
                objBerechtigung.setDatenbankID();

                ClassSendMail objSendMail = new ClassSendMail();
                sb = new StringBuilder("Anforderung Lizenzschluessel").Append(" für Datenbank-ID: ")
                    .Append(objBerechtigung.getDatenbankID());
                sb.Append(Environment.NewLine)
                    .Append("EMail: ").Append(tbMailAdr.Text);

                ClassSendMail.enumMailAdr strMailAdressat = ClassSendMail.enumMailAdr.Anforderung_Lizenz;
                if (objSendMail.SendMail("Anforderung Lizenzschluessel", sb.ToString(), null, strMailAdressat, null))
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Email_versandt), "Anforderung Lizenzschluessel");
                    this.DialogResult = false;

                    // After a successful request the address is stored and any license already in
                    // the registry is removed, so the program stays unlicensed until the new key
                    // is entered.
                    mySetMailAdr(tbMailAdr.Text);

                    ClassRegistry objRegistry = new ClassRegistry();
                    objRegistry.doDeleteRegistryLizenz();
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(),
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }
        }

        /// <summary>
        /// Stores the address through ClassMandant; an empty or null address is skipped and errors
        /// are only logged.
        /// </summary>
        private void mySetMailAdr(string strEmail)
        {
            try
            {
                ClassMandant objMandant = new ClassMandant();
                if (!string.IsNullOrEmpty(strEmail))
                {
                    objMandant.mySetMailAdresse(strEmail);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(),
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }
        }

        /// <summary>
        /// Writes the key to the registry only if it matches the one generated for this database,
        /// and then closes the dialog with true. A mismatch or any exception shows a message and
        /// closes it with false.
        /// </summary>
        private void btnRegistrieren_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(myValidateRegistryKey())
                {
                    ClassRegistry objRegistry = new ClassRegistry();
                    objRegistry.doWriteRegistryLizenz(this.strLizenz);

                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Lizens_ok), "Registrieren Lizenzschlüssel");
                }
                else
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Lizenz_passt_nicht_zur_DB), "Fehler beim Registrieren");
                    this.DialogResult = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(),
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Fehler beim Registrieren");
                this.DialogResult = false;
                return;
            }
            this.DialogResult = true;

        }


        /// <summary>
        /// Generates the expected license from the current database ID and compares it with
        /// strLizenz by ordinal, case-sensitive equality; strLizenz is already upper-cased.
        /// Exceptions are logged and rethrown to the caller.
        /// </summary>
        private bool myValidateRegistryKey()
        {
            try
            {
                ClassBerechtigung objBerechtigung = new ClassBerechtigung();

                string strDatenbankID = objBerechtigung.getDatenbankID();
                gh_liz.ClassLicense objLicense = new ClassLicense(strDatenbankID);

                string strSolution = objLicense.getCreateLicense();
                if (strSolution.Equals(this.strLizenz ))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(),
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Choosing key entry re-checks the parts at once, so a key typed earlier can enable the
        /// button without further typing.
        /// </summary>
        private void rdSchluesselEingabe_Checked(object sender, RoutedEventArgs e)
        {
            if(myBuildLicenseKey())
            {
                myButtonActivate(ref btnRegistrieren);
            }
        }


        /// <summary>
        /// Takes a button reference that is only compared, never reassigned. It also moves the
        /// matching radio button to the chosen mode.
        /// </summary>
        private void myButtonActivate(ref Button btnButton)
        {
            btnRegistrieren.IsEnabled = false;
            btnMailAnfordern.IsEnabled = false;
            btnProbe.IsEnabled = false;


            if (btnButton == btnMailAnfordern)
            {
                rdEmail.IsChecked = true;
                if (ClassTool.doIsEmailAddressValid(tbMailAdr.Text))
                {
                    btnMailAnfordern.IsEnabled = true;
                }
                return;
            }

            // Calls myValidateRegistryKey, so an exception there reaches the calling event
            // handler. A mismatch leaves the button disabled and shows the mismatch text in
            // lblRegistrieren.
            if (btnButton == btnRegistrieren)
            {
                rdRegistrieren.IsChecked = true;
                if (myValidateRegistryKey())
                {
                    btnRegistrieren.Foreground = new SolidColorBrush(Colors.Green);
                    lblRegistrieren.Content = string.Empty;
                    btnRegistrieren.IsEnabled = true;
                    return;
                }
                lblRegistrieren.Content = this.myMsg.myGetMsg(ClassFm.enumMsg.Lizenz_passt_nicht_zur_DB);
                return;
            }

            if (btnButton == btnProbe)
            {
                rdProbeEmail.IsChecked = true;
            }

            // Reached for the trial and test-access buttons; the trial button needs a valid
            // address and more than two characters in company, street, postal code and town.
            if (ClassTool.doIsEmailAddressValid(tbProbeMailAdr.Text) 
                && tbProbeFirma.Text.Length > 2
                && tbStr.Text.Length > 2
                && tbPLZ.Text.Length > 2
                && tbOrt.Text.Length > 2)
            {
                btnProbe.IsEnabled = true;
            }

            // The test-access button is never disabled here; this only turns it on.
            if (btnButton == btnTestZugang)
            {
                btnTestZugang.IsEnabled = true;
            }
        }

        /// <summary>
        /// The trial panel is enabled only when the constructor value equals the
        /// request-license-or-trial enum value converted to a byte; any other value disables it.
        /// </summary>
        private void winLizenz_Loaded(object sender, RoutedEventArgs e)
        {
            byte btLizenzOderProbeAnforderung =
                Convert.ToByte(ClassLizenzVerwaltung.enumLizenzInfo.enuLizenzOderProbeAnfordern);

            this.rdProbeEmail.Content = ClassKonstanten.strProbeLizenzTxt;

            if (btProbelizenzMoeglich == btLizenzOderProbeAnforderung)
            {
                this.panelProbeLizenz.IsEnabled = true;
                return;
            }
            this.panelProbeLizenz.IsEnabled = false;
        }

        /// <summary>
        /// Requests a trial license. Master data are created first, then the database ID is set and
        /// the trial license applied, and only after that is the notification mail sent.
        /// </summary>
        private void btnProbe_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder sb;

            // Obtains the main database connection before the master data are written.
            ClassStaticDB.getConnection();

            if (!ClassTool.doIsEmailAddressValid(tbProbeMailAdr.Text))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "EMail");
                this.DialogResult = false;
                return;
            }

            // Only checks that the company is not blank; the longer-than-two-characters rule comes
            // from the button enabling in myButtonActivate.
            if (string.IsNullOrWhiteSpace(tbProbeFirma.Text))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Firma");
                this.DialogResult = false;
                return;
            }

            ClassSendMail objSendMail = new ClassSendMail();

            sb = new StringBuilder("Probelizenz").Append(" für: ");
            sb.Append(tbProbeFirma.Text);
            sb.Append(Environment.NewLine).Append(" Straße / Haus-Nr.: ").Append(this.tbStr.Text);
            sb.Append(" ").Append(this.tbHsNr.Text);
            sb.Append(Environment.NewLine).Append(" Plz / Ort: ").Append(this.tbPLZ.Text);
            sb.Append(" ").Append(this.tbOrt.Text);
            sb.Append(Environment.NewLine).Append(" Telefon: ").Append(this.tbTelefon.Text);
            sb.Append(Environment.NewLine).Append(" Email: ").Append(this.tbProbeMailAdr.Text);

            //Aber vor Erstellung des Lizenzschlüssels werden Stammdaten erstellt
            this.myStammdatenErstellen();

            ClassBerechtigung objBerechtigung = new ClassBerechtigung();
            objBerechtigung.setDatenbankID();

            ClassLizenzVerwaltung objLizenz = new ClassLizenzVerwaltung();

            // The trial license is already in place when the mail goes out, so a failed send only
            // turns the dialog result into false.
            if (objLizenz.setProbeLizenz())
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Probelizenzierung_erfolgreich), "Probe-Lizenz");
                this.DialogResult = true;
                

                ClassSendMail.enumMailAdr strMailAdressat = ClassSendMail.enumMailAdr.ProbeLizenz;
                if(!objSendMail.SendMail("Probelizenz", sb.ToString(), null, strMailAdressat, null))
                {
                    this.DialogResult = false;
                    return;
                }
            }
            else
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Probelizenzierung_fehlgeschlagen), "Probe-Lizenz");
                this.DialogResult = false;
            }
            
        }

        /// <summary>
        /// Closes all database connections before setting the static test-access flag and closing
        /// the dialog with true.
        /// </summary>
        private void btnTestZugang_Click(object sender, RoutedEventArgs e)
        {
            ClassStaticDB.closeAllConnections();
            ClassStaticStatusTestDb.BAktiviereTestZugang = true;

            this.DialogResult = true;
        }

        /// <summary>
        /// Creates the customer record from the trimmed trial inputs, stores the mail address for
        /// the client, and adds order "0" for non-productive times. Exceptions are logged and
        /// thrown again, so they reach btnProbe_Click.
        /// </summary>
        private void myStammdatenErstellen()
        {

            try
            {
                ClassMandant objMandant = new ClassMandant();
                Class_Sql_Kunde.s_satz s_Kdsatz;

                #region Kundendaten
                s_Kdsatz = new Class_Sql_Kunde.s_satz();
                s_Kdsatz.StrKndNNm  = this.tbProbeFirma.Text.Trim();
                s_Kdsatz.StrKndStr  = this.tbStr.Text.Trim();
                s_Kdsatz.StrKndHsNr = this.tbHsNr.Text.Trim();
                s_Kdsatz.StrKndPlz  = this.tbPLZ.Text.Trim();
                s_Kdsatz.StrKndOrt  = this.tbOrt.Text.Trim();
                s_Kdsatz.StrKndTel1 = this.tbTelefon.Text.Trim();
                // Passed by ref; the order below takes its customer number from
                // s_Kdsatz.keyKnd.lKndNr after this call.
                objMandant.mySetKdData(ref s_Kdsatz);

                #endregion

                #region Mail-Adresse Mandantendatei

                objMandant.mySetMailAdresse(tbProbeMailAdr.Text);

                #endregion Mail-Adresse Mandantendatei

                #region Auftrag

                ClassAuftrag objAuftrag = new ClassAuftrag();
                Class_Sql_AuftragAllg.s_satz tAuftragsdaten;

                tAuftragsdaten = new Class_Sql_AuftragAllg.s_satz();

                tAuftragsdaten.keyAft.strAftNr = "0";
                // The order is inserted only when myChkDuplicateKey returns 0 for number "0", so
                // repeating a trial request adds no second order.
                if (objAuftrag.myChkDuplicateKey(ref tAuftragsdaten.keyAft) == 0)
                {
                    ClassMyLib MyLib = new ClassMyLib();
                    Exception e = new Exception();

                    tAuftragsdaten.keyAft.strAftNr = "0";
                    tAuftragsdaten.lAftKndNr  =   s_Kdsatz.keyKnd.lKndNr;   
                    tAuftragsdaten.StrAftBz   = "Unproduktive Zeiten";      
                    tAuftragsdaten.StrAftBmk  = "Erfassung aller nicht auftragsbezogenen Anwesenheits- und Abwesenheitsstunden";
                    tAuftragsdaten.dtAftDt    = ClassTool.doGetEmptyDate(); 
                    tAuftragsdaten.dtAftAbg   = ClassTool.doGetEmptyDate();
                    // A failed insert is shown and logged, but the trial request still goes on.
                    if (objAuftrag.myInsert(ref tAuftragsdaten, ref e) != gh_lib.ClassMyLib.myRC.OK)
                    {
                        ClassStaticMsg.doMessage(e.Message, "Hinweis");
                        ClassLogger.Log(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            "Fehler beim Insert AuftragsNr " + tAuftragsdaten.keyAft.strAftNr, e.Message);
                    }
                }
                #endregion Auftrag
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(),
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Closes all database connections whichever way the dialog ends.
        /// </summary>
        private void winLizenz_Closed(object sender, EventArgs e)
        {
            ClassStaticDB.closeAllConnections();
        }


      

        #endregion private





    }
}
