/*
 * Runs a WPF dialog that imports the customer master and all orders through a ClassKorfhageLib
 * instance and lets the user test the connection first. The Loaded handler creates the shared
 * library object with the ODBC flag passed to the constructor. The connection test uses its own
 * instance and enables the buttons only when it succeeds. The import disables the buttons while it
 * runs, then shows the result and the library's log lines. The close button returns bDlgResult as
 * the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using QuadaRix.db;
using gh_korfhage;

namespace QuadaRix {

    public partial class ImportKorfhage : Window {
        #region Deklarationen
        /// <summary>
        /// Created in the Loaded handler rather than the constructor, so myImport relies on Loaded
        /// having run first.
        /// </summary>
        ClassKorfhageLib myKorfhage;
        bool bOdbcConnectionFlag;
        ClassFm myMsg = new ClassFm();
        /// <summary>
        /// Starts true and turns false once myVerbindungTesten finishes without an exception;
        /// btnAbbrechen_Click hands it back as DialogResult.
        /// </summary>
        bool bDlgResult = true;

        readonly string kGrussText = @"Mit diesem Dialog wird der Kundenstamm und alle Aufträge" + 
                                      Environment.NewLine +  
                                     @"in die Zeitwirtschaft übernommen.";
        #endregion Deklarationen
        public ImportKorfhage(bool bOdbcJa) {
            this.bOdbcConnectionFlag = bOdbcJa;
            InitializeComponent();
        }
        private void winImportKorfhage_Loaded(object sender, RoutedEventArgs e) {
            this.myKorfhage = new ClassKorfhageLib(bOdbcConnectionFlag);
            this.lbMeldungen.Items.Add(this.kGrussText);
        }
        /// <summary>
        /// The false case disables Import, relabels the close button "Beenden" and keeps it
        /// enabled; the true case leaves the close button's enabled state unchanged.
        /// </summary>
        private void myActivateButtonImport(bool bAktivate) {
            if (bAktivate) {
                this.btnAbbrechen.Content = "Abbrechen";
                this.btnImport.IsEnabled = true;
            } else {
                this.btnAbbrechen.Content = "Beenden";
                this.btnImport.IsEnabled = false;
                this.btnAbbrechen.IsEnabled = true;
            }
        }
        /// <summary>
        /// Both buttons are disabled for the duration of the import so neither can be clicked again
        /// meanwhile.
        /// </summary>
        private void myActivateAllButtons(bool bAktivate) {
            if (bAktivate) {
                this.btnImport.IsEnabled = true;
                this.btnAbbrechen.IsEnabled = true;
                } else {
                this.btnImport.IsEnabled = false;
                this.btnAbbrechen.IsEnabled = false;
                };
        }
        private void myImport() {
        try{
            System.Data.OleDb.OleDbConnection sqlCon = ClassStaticDB.getConnection();
            this.lbMeldungen.Items.Clear();
            this.myActivateAllButtons(false);
            // Import gets both the OleDb connection and the SQL connection string; afterwards the
            // Import button is switched off whatever the result.
            bool okFlag =
            this.myKorfhage.doImportKdUndAuft(sqlCon,ClassStaticDB.doGetSqlConnectionString());
            this.myActivateButtonImport(false);
            // Zeige die interne Log-Liste
            List<string> log = myKorfhage.doGetLog(); 
                if (okFlag) {
                    this.lbMeldungen.Items.Add(string.Empty);
                    this.lbMeldungen.Items.Add(this.myMsg.myGetMsg(ClassFm.enumMsg.Import_ok));
                    this.lbMeldungen.Items.Add(string.Empty);
                    // kurze Messagebox mit Erfolgsmeldung
                    ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Import_ok),"");
                    } else {
                    this.lbMeldungen.Items.Add(this.myMsg.myGetMsg(ClassFm.enumMsg.Import_nicht_ok));
                    // Foreground applies to the whole list box, so every entry turns red, not only
                    // this message.
                    this.lbMeldungen.Foreground = Brushes.Red;
                    };
                // On success the log lines are listed under the success message; on failure they
                // go only to ClassLogger and do not appear in the list.
                for (int i = 0; i < log.Count; i++) {
                    if (okFlag) {
                        this.lbMeldungen.Items.Add(log[i]); 
                        } else {
                        ClassLogger.Log(log[i]); // bei Fehlern speicher im Log
                        };
                    };
        } catch(Exception ex) {
            ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            ClassStaticMsg.doMessage(ex.Message,"Fehler beim Daten-Import");
          };
        }

        private void btnImport_Click(object sender, RoutedEventArgs e) {
            // The import runs synchronously on the UI thread, so the wait cursor stays until
            // myImport returns.
            this.Cursor = Cursors.Wait;
            this.myImport();
            this.Cursor = Cursors.Arrow;
        }

        private void btnVerbindungTesten_Click(object sender,RoutedEventArgs e) {
            this.Cursor = Cursors.Wait;
                this.myVerbindungTesten();
            this.Cursor = Cursors.Arrow;
        }

        private void btnAbbrechen_Click(object sender, RoutedEventArgs e) {
            // Assigning DialogResult closes a window opened with ShowDialog and passes bDlgResult
            // to the caller.
            this.DialogResult = this.bDlgResult;
        }

        private void myVerbindungTesten() {
        try {
            this.lbMeldungen.Items.Clear();
            // Uses a fresh instance with the same ODBC flag instead of myKorfhage, which stays
            // reserved for the import.
            ClassKorfhageLib lKorfhage = new ClassKorfhageLib(this.bOdbcConnectionFlag);
            bool okFlag =
            lKorfhage.doConnectionTest(ClassStaticDB.doGetSqlConnectionString());
                if (okFlag) {
                    this.myActivateAllButtons(true); // wenn Test ok, aktiviere alle Buttons
                    this.lbMeldungen.Items.Add(this.myMsg.myGetMsg(ClassFm.enumMsg.Verbindung_ok));
                    this.lbMeldungen.Items.Add(string.Empty);
                    } else {
                    this.myActivateButtonImport(false);
                    this.lbMeldungen.Foreground = Brushes.Red;
                    ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Verbindung_nicht_ok));
                    };
            // Zeige die interne Log-Liste
            List<string> log = lKorfhage.doGetLog(); 
                // Log lines are always listed here; on a failed test each one is also written to
                // ClassLogger.
                for (int i = 0; i < log.Count; i++) {
                    this.lbMeldungen.Items.Add(log[i]);
                    if (!okFlag) {
                        ClassLogger.Log(log[i]);
                        };
                    };
            // Reached after both outcomes of the test, so any completed test makes the dialog
            // return false.
            this.bDlgResult = false; // wenn false, dann exit mit "Verbindung testen".
        } catch(Exception ex) {
            ClassLogger.Log(this.ToString(),MethodBase.GetCurrentMethod().Name,ex.Message);
            ClassStaticMsg.doMessage(ex.Message,"Verbindung testen");
            }
        }

    } // endof class ImportKorfhage
} // endof namespace QuadaRix
