/*
 * Runs a dialog that either creates a new user or changes a password, depending on the flag given
 * to the constructor. On load it reads the active user and the minimum password length setting,
 * then myEnableFields shows either a name text box or, for the user "Admin" changing passwords, a
 * combo box listing all users. btnOK_Click takes the name from whichever control is visible, runs
 * the matching validation and, only if that passes, calls myAnlegen or myAendern, which hand the
 * work to the shared ClassBenutzer instance. myValidateBeforeUpdate calls
 * benutzer.myLoadRecord_UniqeKey with the entered name before myAendern calls myUpdatePasswort on
 * the same instance, and that update is passed no name. Each click ends by closing all database
 * connections.
 */
using System;
using System.Windows;
using System.Data;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Controls;
using QuadaRix.db;

namespace QuadaRix
{
    /// <summary>
    /// Interaktionslogik für BenutzerWindow.xaml
    /// </summary>
    public partial class BenutzerWindow : Window
    {
        #region Komponenten und Felder
        
        /// <summary>
        /// True selects create mode and false selects password-change mode; it is set once in the
        /// constructor and read on load and on every OK click.
        /// </summary>
        private bool bAnlegen;
        /// <summary>
        /// Refilled from the visible name control on each OK click; the validation methods and
        /// myAnlegen read it from here.
        /// </summary>
        private String strBenutzerEingegeben = String.Empty;
        /// <summary>
        /// Minimum length for the new password; when the setting does not parse as an Int16 it
        /// becomes 0, so a password of any length, even an empty one, passes the length check.
        /// </summary>
        private short iPasswortLng;
        /// <summary>
        /// One ClassBenutzer instance serves every lookup, insert and update in this window.
        /// </summary>
        ClassBenutzer benutzer = new ClassBenutzer();
        /// <summary>
        /// Filled on Loaded and compared with "Admin" to decide whether the combo box is used and
        /// whether the old password is checked.
        /// </summary>
        String strActiveUser = String.Empty;
        #endregion

        public BenutzerWindow(bool bAnlegen)
        {
            InitializeComponent();
            this.bAnlegen = bAnlegen;

        }

        /******************************** EVENTS *************************************************/

        private void BenutzerWindow_Loaded(object sender, RoutedEventArgs e)
        {            
            // This must run before myEnableFields, which reads strActiveUser to choose the layout.
            strActiveUser = benutzer.myGetActiverUser();

            myEnableFields(bAnlegen);

            //Passwortlänge
            if (!Int16.TryParse(ClassSettings.doGetValue(ClassSettings.enumSetting.PasswortLaenge), out iPasswortLng))
                iPasswortLng = 0;
        }

        private void myEnableFields(bool bAnlegen)
        {
            // A new user has no old password, so that field is grayed out and disabled in create
            // mode.
            if (bAnlegen)
            {
                lblHeader.Text = "Benutzer anlegen";
                cbUserName.Visibility = System.Windows.Visibility.Hidden;
                tbUserName.Visibility = System.Windows.Visibility.Visible;
                tbUserName.Focus();
                lblPasswort.Foreground = new SolidColorBrush(Colors.Gray);
                tbPasswort.IsEnabled = false;
                btnOK.Content = "Anlegen";
            }
            else
            {
                lblHeader.Text = "Passwort ändern";
                // String.Equals is ordinal and case-sensitive, so a user named "admin" takes the
                // else branch and can only change their own password.
                if (strActiveUser.Equals("Admin"))
                {
                    cbUserName.Visibility = System.Windows.Visibility.Visible;
                    cbUserName.Focus();
                    tbUserName.Visibility = System.Windows.Visibility.Hidden;
                    tbUserName.IsEnabled = false;

                    //alle vorhandenen Benutzer bereitstellen
                    DataTable dt;
                    // The first column of the returned table supplies the display text of each
                    // combo box entry.
                    benutzer.myListTableName(out dt);
                    cbUserName.ItemsSource = dt.DefaultView;
                    cbUserName.DisplayMemberPath = dt.Columns[0].ToString();
                    // Admin may set any user's password without knowing the old one;
                    // myValidateBeforeUpdate also skips that check for Admin.
                    lblPasswort.Foreground = new SolidColorBrush(Colors.Gray);
                    tbPasswort.IsEnabled = false;

                    dt.Dispose();
                }
                else
                {
                    cbUserName.Visibility = System.Windows.Visibility.Hidden;
                    tbUserName.Visibility = System.Windows.Visibility.Visible;
                    tbUserName.IsEnabled = false;
                    // Other users are limited to their own account: the name is fixed to the
                    // active user and the box is locked.
                    tbUserName.Text = strActiveUser;
                    tbPasswort.Focus();
                }
                btnOK.Content = "Ändern";
            }

        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //nur prophylaktisch
                ClassStaticDB.getConnection();

                // The combo box is visible only in Admin password-change mode, so in every other
                // case the name comes from the text box.
                if ((cbUserName.Visibility == Visibility.Visible))
                    //aus der Combobox übernehmen
                    strBenutzerEingegeben = cbUserName.Text;
                else
                    strBenutzerEingegeben = tbUserName.Text;

                if (bAnlegen)
                {
                    if (myValidateBeforeInsert())
                    {
                        this.myAnlegen();
                        lblMeldung.Foreground = new SolidColorBrush(Colors.Green);
                        lblMeldung.Content = "OK - Benutzer angelegt";
                        // Password boxes are cleared after success, while the entered user name
                        // stays in place.
                        tbPasswortNeu.Clear();
                        tbWiederholen.Clear();
                    }
                }
                else
                {
                    if (myValidateBeforeUpdate())
                    {
                        this.myAendern();

                        lblMeldung.Foreground = new SolidColorBrush(Colors.Green);
                        lblMeldung.Content = "OK - Passwort geändert";
                        tbPasswort.Clear();
                        tbPasswortNeu.Clear();
                        tbWiederholen.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from validation, insert or update all arrive here; they are logged
                // with the window and method name and shown to the user, and the dialog stays
                // open.
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Benutzerverwaltung");
            }
            finally
            {
                // Runs after success, failed validation and exceptions alike.
                ClassStaticDB.closeAllConnections();
            }
        }


        /********************** allgemeine Methoden zur Datenhaltung ***********************************/

        /// <summary>
        /// Eingaben prüfen vor dem Ändern
        /// </summary>
        private bool myValidateBeforeUpdate()
        {
            // Clears the previous message so that only the result of this check is displayed.
            lblMeldung.Content = string.Empty;
            ClassFm cfm = new ClassFm();

            //Benutzer muss vorhanden sein
            if (!benutzer.myLoadRecord_UniqeKey(strBenutzerEingegeben))
            {
                lblMeldung.Content = (cfm.myGetMsg(ClassFm.enumMsg.Benutzer_unbekannt));
                return false;
            }

            // Non-admin users must confirm with their current password before it can be replaced.
            if (!strActiveUser.Equals("Admin"))
            {
                if (!benutzer.myPasswortPruefen(tbPasswort.Password))
                {
                    lblMeldung.Content = (cfm.myGetMsg(ClassFm.enumMsg.Passwort_falsch));
                    tbPasswort.Focus();
                    return false;
                }
            }
            // Example: with iPasswortLng 6, a 5-character password fails and the message ends with
            // "6".
            if (tbPasswortNeu.Password.Length < iPasswortLng)
            {
                lblMeldung.Content = (cfm.myGetMsg(ClassFm.enumMsg.Passwort_zu_kurz) + iPasswortLng.ToString());
                tbPasswortNeu.Focus();
                return false;
            }
            // The two new entries must match exactly; the comparison is ordinal and
            // case-sensitive.
            if (!tbPasswortNeu.Password.Equals(tbWiederholen.Password))
            {
                lblMeldung.Content = (cfm.myGetMsg(ClassFm.enumMsg.Passwort_falsch));
                tbWiederholen.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Eingaben prüfen vor dem  Insert
        /// </summary>
        private bool myValidateBeforeInsert()
        {
            // Clears the previous message so that only the result of this check is displayed.
            lblMeldung.Content = string.Empty;
            ClassFm cfm = new ClassFm();
            //Benutzername darf nicht leer sein
            if (String.IsNullOrEmpty(strBenutzerEingegeben))
            {
                lblMeldung.Content = (cfm.myGetMsg(ClassFm.enumMsg.Mussfeld));
                tbUserName.Focus();
                return false;
            }
            // The name is not trimmed, so a leading or trailing space is rejected just like an
            // inner one.
            if (strBenutzerEingegeben.IndexOf(" ") > -1)
            {
                lblMeldung.Content = (cfm.myGetMsg(ClassFm.enumMsg.Eingabe_falsch));
                tbUserName.Focus();
                return false;
            }

            // The reverse of the update check: finding a record here means the name is already
            // taken.
            if (benutzer.myLoadRecord_UniqeKey(strBenutzerEingegeben))
            {
                lblMeldung.Content = (cfm.myGetMsg(ClassFm.enumMsg.Benutzer_existiert));
                tbUserName.Focus();
                return false;
            }

            if (tbPasswortNeu.Password.Length < iPasswortLng)
            {
                lblMeldung.Content = (cfm.myGetMsg(ClassFm.enumMsg.Passwort_zu_kurz) + iPasswortLng.ToString());
                tbPasswortNeu.Focus();
                return false;
            }
            if (!tbPasswortNeu.Password.Equals(tbWiederholen.Password))
            {
                lblMeldung.Content = (cfm.myGetMsg(ClassFm.enumMsg.Passwort_falsch));
                tbWiederholen.Focus();
                return false;
            }

            return true;
        }

        private void myAendern()
        {
            // The rethrow passes failures on to btnOK_Click, which logs them and shows the
            // message.
            try
            {
                //Passwort ändern
                benutzer.myUpdatePasswort(tbPasswortNeu.Password);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void myAnlegen()
        {
            // As in myAendern, failures go back to btnOK_Click, so the success message is only set
            // after a completed insert.
            try
            {
                //Benutzer anlegen
                benutzer.myInsertRecord(strBenutzerEingegeben, tbPasswortNeu.Password);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void btnBeenden_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult closes a window that was opened with ShowDialog.
            this.DialogResult = false;
        }

        private void cbPaswortAnzeigen_Checked(object sender, RoutedEventArgs e)
        {
            // The tooltips get a snapshot of the passwords at the moment the box is checked;
            // anything typed later is not shown until the box is checked again.
            tbPasswort.ToolTip = tbPasswort.Password;
            tbPasswortNeu.ToolTip = tbPasswortNeu.Password;
            tbWiederholen.ToolTip = tbWiederholen.Password;
            cbPaswortAnzeigen.ToolTip = tbPasswort.Password;
        }

        private void cbPaswortAnzeigen_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking removes every copied password from the tooltips.
            tbPasswort.ToolTip = String.Empty;
            tbPasswortNeu.ToolTip = String.Empty;
            tbWiederholen.ToolTip = String.Empty;
            cbPaswortAnzeigen.ToolTip = String.Empty;
        }
    }
}
