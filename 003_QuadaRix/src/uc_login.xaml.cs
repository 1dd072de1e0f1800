/*
 * Runs the login dialog. Window_Loaded creates the user object, makes sure an Admin record exists,
 * loads the user names into a DataView and fills in the last user name. The name box then
 * autocompletes against that view as the user types. btnAnmelden_Click checks the credentials,
 * counts failed attempts and sets DialogResult, so it depends on Window_Loaded having assigned
 * benutzer first. The test-access checkbox toggles a static test-database flag that the login
 * check also reads.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using gh_lib;
using QuadaRix.Container;
using QuadaRix.db;

namespace QuadaRix
{
    /// <summary>
    /// Interaktionslogik für uc_login.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        private ValidatePerson pers = new ValidatePerson();
        private ClassBenutzer benutzer;
        private DataView dvUser;
        /// <summary>
        /// Static, so failed attempts add up across every LoginWindow instance for the whole
        /// application run. Nothing here resets it after a successful login.
        /// </summary>
        private static short iAnzFalsch = 0;

        public LoginWindow()
        {
            InitializeComponent();
            this.DataContext = pers;
        }

     

        private void btnAnmelden_Click(object sender, RoutedEventArgs e)
        {
            bool bAngemeldet = false;
            try
            {
                ClassFm fm = new ClassFm();
                if (string.IsNullOrEmpty(tbUser.Text))
                {
                    ClassStaticMsg.doMessage(fm.myGetMsg(ClassFm.enumMsg.Benutzer_unbekannt), "Anmelden");
                    this.DialogResult = false;
                    return;
                }
                ClassStaticDB.getConnection();
                bool w_schauVersion;
                // The login is refused only when all three conditions hold: the user check fails,
                // the test database is not active, and the input is not "Admin" with the database
                // password.
                if (!benutzer.myUserAnmelden(tbUser.Text, tbPassword.Password, out w_schauVersion) 
                    && !ClassStaticStatusTestDb.BTestDatenbank_aktiv
                    && !(tbUser.Text.Equals("Admin") && tbPassword.Password.Equals(ClassStaticDB.StrDbPW)))
                {
                    // If the user check returns w_schauVersion as false, the license-limit message
                    // is shown instead, and the attempt does not count as a wrong password.
                    if (!w_schauVersion)
                    { 
                        ClassStaticMsg.doMessage(fm.myGetMsg(ClassFm.enumMsg.Zu_viele_angemeldet), "Lizenz-Einschränkung");
                        this.DialogResult = false;
                        return;
                    }
                    iAnzFalsch += 1;
                    ClassStaticMsg.doMessage(fm.myGetMsg(ClassFm.enumMsg.Passwort_falsch), "Anmelden");
                    // Worked example: the fifth failure shows the "Letzer Versuch" warning and
                    // keeps the dialog open. The sixth failure closes it with false.
                    if (iAnzFalsch > 5)
                    {
                        this.DialogResult = false;
                    }
                    else if (iAnzFalsch == 5)
                    {
                        ClassStaticMsg.doMessage("Letzer Versuch", fm.myGetMsg(ClassFm.enumMsg.Passwort_falsch));
                    }

                    return;
                }
                bAngemeldet = true;
                // Clears the application-wide properties and stores the user name there for the
                // rest of the application to read.
                Application.Current.Properties.Clear();
                Application.Current.Properties.Add("username", tbUser.Text);
                ClassSettings.doSetValue(ClassSettings.enumSetting.LastUser, tbUser.Text);
                benutzer.mySindPgmVersionenUngleich();
                this.DialogResult = true;
                return;

            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                // If the exception happens after bAngemeldet was set to true, the dialog still
                // closes as a successful login.
                this.DialogResult = bAngemeldet;
                return;
            }
            finally
            {
                // Runs on every path, including the early returns, so each click closes the
                // connection it opened.
                ClassStaticDB.closeAllConnections();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ClassStaticDB.getConnection();
                ClassMyLib myLib = new ClassMyLib();
                // benutzer must be created here because both myAdminAnlegen and the login click
                // use it. Any exception in this method is logged and then rethrown.
                benutzer = new ClassBenutzer();
                myAdminAnlegen();
                DataTable loTable;
                benutzer.myListTableName(out loTable);
                this.dvUser = new DataView(loTable);
                loTable.Dispose();

                string username = ClassSettings.doGetValue(ClassSettings.enumSetting.LastUser);
                if (String.IsNullOrEmpty(username))
                {
                    tbUser.Text = "Admin";
                }
                else
                {
                    tbUser.Text = username;
                }
                ClassStaticDB.closeAllConnections();
                Login.Title = "Zeitwirtschaft V60-08 150922  - Anmelden";
                // When test access is forced, the test flag is set and the checkbox is locked in
                // the checked state, so the user cannot leave test mode.
                if (ClassStaticStatusTestDb.BAktiviereTestZugang)
                {
                    ClassStaticStatusTestDb.BTestDatenbank_aktiv = true;
                    cbTestZugang.Background = new SolidColorBrush(Colors.Yellow);
                    cbTestZugang.Foreground = new SolidColorBrush(Colors.Red);
                    cbTestZugang.IsChecked = true;
                    cbTestZugang.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Looks up "Admin" by its unique key and treats lNr &gt; 0 as "already exists". Otherwise
        /// it inserts a record with "Admin" for both arguments. Errors are logged and shown, not
        /// thrown.
        /// </summary>
        private void myAdminAnlegen()
        {
            if (benutzer == null) return;
            try
            {
                benutzer.myLoadRecord_UniqeKey("Admin");
                if (benutzer.myGetCurrentRecord().key.lNr > 0) return;
                benutzer.myInsertRecord("Admin", "Admin");
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            StringBuilder loRowfilter = new StringBuilder("Name");
            // Single quotes are doubled so the name stays a literal, e.g. typing O'B gives the
            // filter Name like 'O''B%'.
            loRowfilter.Append(" like '").Append(tbUser.Text.Replace("'", "''")).Append("%'");

            try
            {
                dvUser.RowFilter = loRowfilter.ToString();

            }
            catch (Exception)
            {
                // If the filter expression is rejected, the text is left as typed and no
                // autocompletion happens.
                return;
            }
            // Completes the name only when exactly one user matches the typed prefix.
            if (dvUser.Count == 1)
            {
                DataTable loTest = dvUser.ToTable();
                tbUser.Text = loTest.Rows[0]["Name"].ToString();
                loTest.Dispose();
            }
        }


        private void cbTestZugang_Checked(object sender, RoutedEventArgs e)
        {
            // Closes the connections before doCreateTempDb runs. If it fails, the flag is reset, a
            // message is shown and the box is unchecked.
            ClassStaticDB.closeAllConnections();
            ClassTestDbManager loManager = new ClassTestDbManager();
            if (loManager.doCreateTempDb())
            {
                ClassStaticStatusTestDb.BTestDatenbank_aktiv = true;
                return;
            }
            ClassStaticStatusTestDb.BTestDatenbank_aktiv = false;
            ClassFm fm = new ClassFm();
            ClassStaticMsg.doMessage(fm.myGetMsg(ClassFm.enumMsg.TestDatenbank_fehler), "Unerwarteter Fehler");
            cbTestZugang.IsChecked = false;
        }

        private void cbTestZugang_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassStaticStatusTestDb.BTestDatenbank_aktiv = false;
        }
    }
}
