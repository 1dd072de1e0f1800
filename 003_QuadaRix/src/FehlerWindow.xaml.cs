/*
 * Runs a dialog that sends a free-text message through ClassSendMail, with an optional attached
 * file and an optional reply address. On load it creates the ClassMandant instance, fills
 * tbMailAdr with its stored address and remembers that value. btnSenden_Click checks the address,
 * builds the subject from the ClassMandant name, sends the rich-text content, sets DialogResult
 * from the send result and then saves the address if it changed. strAnlageDatei holds the
 * attachment path; the attach and remove handlers set and clear it and swap which of the two
 * buttons is visible.
 */
using System;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Documents;
using QuadaRix.Allgemein;

namespace QuadaRix
{
    /// <summary>
    /// Interaktionslogik für FehlerWindow.xaml
    /// </summary>
    public partial class FehlerWindow : Window
    {

        #region Komponenten und Felder

        /// <summary>
        /// The trimmed address from load time, compared with the edited text to decide whether to
        /// save it.
        /// </summary>
        string strMailAdresseBisher = string.Empty;
        /// <summary>
        /// Null when nothing is attached, and passed to SendMail unchanged.
        /// </summary>
        string strAnlageDatei;
        /// <summary>
        /// Stays null until Loaded runs; btnSenden_Click and myGetBetreff both rely on it.
        /// </summary>
        ClassMandant mand;
        #endregion

        public FehlerWindow()
        {
            InitializeComponent();
        }

        /******************************** EVENTS *************************************************/

        /// <summary>
        /// Mail versenden 
        /// </summary>
        private void btnSenden_Click(object sender, RoutedEventArgs e)
        {
            //Mailadresse prüfen
            if (!myValidateEmail())
                return;

            ClassSendMail mail = new ClassSendMail();

            //Richtextbox auslesen
            TextRange textRange = new TextRange(tbFehlerMelden.Document.ContentStart, tbFehlerMelden.Document.ContentEnd);
            //Empfänger-EmailAdresse
            ClassSendMail.enumMailAdr enumMAdr = ClassSendMail.enumMailAdr.Nachricht_vom_Kunde;

            // DialogResult is set before the address is saved; the rest of this handler still runs
            // after that assignment.
            if (mail.SendMail(myGetBetreff(), textRange.Text, strAnlageDatei, enumMAdr, tbMailAdr.Text))
                this.DialogResult = true;
            else
                this.DialogResult = false;

            // The comparison trims the text, but the untrimmed text is saved; an address that
            // differs only by surrounding spaces is not saved.
            if (!String.IsNullOrEmpty(tbMailAdr.Text) && !strMailAdresseBisher.Equals(tbMailAdr.Text.Trim()))
            {
                mand.mySetMailAdresse(tbMailAdr.Text);
            }

        }

        private void btnAnlage_Click(object sender, RoutedEventArgs e)
        {
            // If the file dialog is cancelled it returns null, which clears the label and leaves
            // the buttons unchanged.
            lblAnhang.Content = strAnlageDatei = this.myGetFileName();
            if (!string.IsNullOrEmpty(strAnlageDatei))
            {
                btnAnlage.Visibility = Visibility.Hidden;
                btnAnlageEntfernen.Visibility = Visibility.Visible;
            }
        }

        private void btnAnlageEntfernen_Click(object sender, RoutedEventArgs e)
        {
            strAnlageDatei = null;
            lblAnhang.Content = string.Empty;
            btnAnlage.Visibility = Visibility.Visible;
            btnAnlageEntfernen.Visibility = Visibility.Hidden;
        }

        private void windowFehlerMelden_Loaded(object sender, RoutedEventArgs routedEventArgs)
        {
            mand = new ClassMandant();
            tbFehlerMelden.Focus();
            tbFehlerMelden.SelectAll();
            strMailAdresseBisher = tbMailAdr.Text = mand.myGetMailAdresse().Trim();

        }


        /********************** allgemeine Methoden zur Datenhaltung ***********************************/

        private string myGetFileName()
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Filter = "Dateien (*.*)|*.*";
                // The dialog opens in the user's documents folder.
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                Nullable<bool> result = dlg.ShowDialog();

                if (result == true)
                {
                    return (dlg.FileName);
                }
                return null;
            }
            catch (Exception)
            {

                throw;
            }
        }
        private string myGetBetreff()
        {
            // If myGetName throws, the error is logged and the bare prefix is used as the subject,
            // so sending still goes ahead.
            string strReturnValue = "Nachricht vom Kunde ";
            //Namen hinzufügen
            try
            {
                strReturnValue += mand.myGetName();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

            return strReturnValue;
        }

        private void tbMailAdr_LostFocus(object sender, RoutedEventArgs e)
        {
            // The result is ignored here; this only warns the user, and btnSenden_Click checks the
            // address again.
            myValidateEmail();
        }

        private bool myValidateEmail()
        {
            //nichts zu prüfen, wenn leer
            if (String.IsNullOrEmpty(tbMailAdr.Text)) return true;
            //Mailaddy gültig
            if (!ClassTool.doIsEmailAddressValid(tbMailAdr.Text))
            {
                ClassFm cfm = new ClassFm();
                ClassStaticMsg.doMessage(cfm.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "EMail");
                return false;
            }

            return true;
        }

    }
}
