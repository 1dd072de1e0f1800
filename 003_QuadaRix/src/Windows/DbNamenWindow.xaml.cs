/*
 * Lets the user edit the database folder, the database and postal-code database names, the test
 * database, the SQL connection string and the ODBC flag, all held by one ClassEinstellungen
 * instance. On load the current values fill the fields. On save the three required fields are
 * checked, every value is stored trimmed and the folder is verified. Open connections are then
 * closed and the settings file is written; only if that succeeds does the program reconnect and
 * the dialog close with true. Cancel closes it with false.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using QuadaRix.Container;
using QuadaRix.db;

namespace QuadaRix.Windows
{
    /// <summary>
    /// Ordner und Namen der Datenbanken in die Zeitwirtschaft-ini.xml eintragen.
    /// DialogResult true: die ini-Datei wurde neu geschrieben und ist geladen.
    /// </summary>
    public partial class DbNamenWindow : Window
    {
        /// <summary>
        /// The same instance is read on load and written on save, so the save writes exactly the
        /// values edited here.
        /// </summary>
        private ClassEinstellungen classEinstellungen = new ClassEinstellungen();
        /// <summary>
        /// Supplies the message texts looked up by ClassFm.enumMsg.
        /// </summary>
        private ClassFm myMsg = new ClassFm();

        public DbNamenWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills every field from the current settings and puts the cursor on the folder, the first
        /// required field.
        /// </summary>
        private void DbNamen_Loaded(object sender, RoutedEventArgs e)
        {
            tbDbPfad.Text = classEinstellungen.doGetDbPath();
            tbDbName.Text = classEinstellungen.doGetDBName();
            tbDbPlz.Text = classEinstellungen.doGetDbPlzName();
            tbTestDatenbank.Text = classEinstellungen.doGetTestDatenbank();
            tbConnectionString.Text = classEinstellungen.doGetSqlConnectionString();
            cbOdbc.IsChecked = classEinstellungen.doGetOdbcConnection();
            tbDbPfad.Focus();
        }

        private void btnDbPfad_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new System.Windows.Forms.FolderBrowserDialog();
                // The dialog opens at the folder typed so far; on cancel the text stays as it was.
                dialog.SelectedPath = tbDbPfad.Text;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    tbDbPfad.Text = dialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btnSpeichern_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Short-circuit: only the first empty field is reported and focused. For example,
                // if the folder is filled but the database name is blank, the message names
                // Datenbank and Postleitzahlen is never checked. Whitespace-only text counts as
                // empty.
                if (!isMussfeld(tbDbPfad, "Ordner") || !isMussfeld(tbDbName, "Datenbank") || !isMussfeld(tbDbPlz, "Postleitzahlen"))
                {
                    return;
                }
                classEinstellungen.doSetDbPath(tbDbPfad.Text.Trim());
                classEinstellungen.doSetDbName(tbDbName.Text.Trim());
                classEinstellungen.doSetDbPlzName(tbDbPlz.Text.Trim());
                // Test database and connection string are optional and are stored even when empty.
                classEinstellungen.doSetTestdatenbank(tbTestDatenbank.Text.Trim());
                classEinstellungen.doSetSqlConnectionString(tbConnectionString.Text.Trim());
                // IsChecked is nullable, so an indeterminate box counts as false.
                classEinstellungen.doSetOdbcConnection(cbOdbc.IsChecked == true);

                // meldet selbst, warum der Ordner nicht erreichbar ist
                if (!classEinstellungen.doVerifyDbPath())
                {
                    // The values stay stored in classEinstellungen, but doWriteIni is not called.
                    // The user corrects the folder and saves again.
                    tbDbPfad.Focus();
                    return;
                }

                // Connections are closed before the ini file is rewritten. If doWriteIni returns
                // false, the dialog stays open and no reconnect is attempted.
                ClassStaticDB.closeAllConnections();
                if (classEinstellungen.doWriteIni())
                {
                    // neue ini-Datei laden und verbinden
                    ClassStaticDB.doInitDbCntAndConnect();
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Datenbank_konfiguriert), "Zeitwirtschaft-ini.xml");
                    // Setting DialogResult closes the modal window. It is set only after writing
                    // and reconnecting, so an exception from the reconnect leaves the dialog open
                    // with the message shown.
                    this.DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Zeitwirtschaft-ini.xml");
            }
        }

        private void btnAbbrechen_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private bool isMussfeld(TextBox tb, string strFeld)
        {
            if (!string.IsNullOrWhiteSpace(tb.Text))
            {
                return true;
            }
            ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), strFeld);
            tb.Focus();
            return false;
        }
    }
}
