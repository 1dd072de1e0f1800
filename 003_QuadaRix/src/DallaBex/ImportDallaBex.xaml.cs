/*
 * Imports data from the DallaBex databases into the time-tracking database through the
 * ClassEinstellungen settings helper and the melnotia ClassDallaBexLib. On load the dialog shows a
 * greeting and the version, and writes an empty ini file if none exists. A connection test enables
 * or disables the import button. The import reads the ini file, checks how many databases it
 * lists, closes the application's own connections, runs the import and shows its logs. Every
 * message goes to lbMeldungen through myZeigeLog. bDlgResult carries the import result to the
 * caller when the dialog is closed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using QuadaRix.db;
using melnotia;

namespace QuadaRix.DallaBex {

    /// <summary>
    /// Import aus den DallaBex-Datenbanken (Pfade in Dallabex-ini.xml) über melnotia.
    /// DialogResult true nach einem erfolgreichen Import.
    /// </summary>
    public partial class ImportDallaBex : Window {
        #region Deklarationen
        /// <summary>
        /// Holds the ini file handling and the logs of the connection test. The logs are shown and
        /// then read again by myZeigeLog.
        /// </summary>
        ClassEinstellungen myEinstellungen = new ClassEinstellungen();
        ClassFm myMsg = new ClassFm();
        /// <summary>
        /// Stays false until an import in this dialog succeeds. btnAbbrechen_Click returns it as
        /// the DialogResult.
        /// </summary>
        bool bDlgResult = false;

        readonly string kGrussText = @"Mit diesem Dialog werden Gruppen, Kostenstellen, Kunden, Aufträge," +
                                      Environment.NewLine +
                                     @"Stunden und Mitarbeiter aus DallaBex in die Zeitwirtschaft übernommen.";
        #endregion Deklarationen

        public ImportDallaBex() {
            InitializeComponent();
        }

        private void winImportDallaBex_Loaded(object sender, RoutedEventArgs e) {
            this.lbMeldungen.Items.Add(this.kGrussText);
            this.lbMeldungen.Items.Add(this.myEinstellungen.doGetVersionText());
            // ohne ini-Datei wird eine leere angelegt, in die die Pfade einzutragen sind
            if (!this.myEinstellungen.isXmlFileExisting()) {
                List<ClassEinstellungen.s_db_datei> listDateien = this.myEinstellungen.doGetEmptyFileList();
                if (this.myEinstellungen.doCreateIni(ref listDateien)) {
                    this.lbMeldungen.Items.Add("Dallabex-ini.xml wurde im Programmordner angelegt: bitte die Pfade der DallaBex-Datenbanken eintragen.");
                }
                // Error lines from creating the ini file are shown and also written to the log
                // file.
                this.myZeigeLog(this.myEinstellungen.doGetErrLog(), true);
            }
        }

        private void btnVerbindungTesten_Click(object sender, RoutedEventArgs e) {
            // myVerbindungTesten catches its own exceptions, so the arrow cursor is restored after
            // a failed test as well.
            this.Cursor = Cursors.Wait;
            this.myVerbindungTesten();
            this.Cursor = Cursors.Arrow;
        }

        private void btnImport_Click(object sender, RoutedEventArgs e) {
            this.Cursor = Cursors.Wait;
            this.myImport();
            this.Cursor = Cursors.Arrow;
        }

        private void btnAbbrechen_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes the dialog. The caller gets true only when the import
            // succeeded.
            this.DialogResult = this.bDlgResult;
        }

        private void myVerbindungTesten() {
            try {
                this.lbMeldungen.Items.Clear();
                this.lbMeldungen.Foreground = Brushes.Black;
                this.myEinstellungen.doInitLog();
                // The test runs against the application's own database file, as named by
                // ClassStaticDB.
                bool okFlag = this.myEinstellungen.doVerbindungTesten(ClassStaticDB.doGetDbDatei());
                // The import can only be started after a test that succeeded.
                this.btnImport.IsEnabled = okFlag;
                this.lbMeldungen.Items.Add(this.myMsg.myGetMsg(okFlag ? ClassFm.enumMsg.Verbindung_ok : ClassFm.enumMsg.Verbindung_nicht_ok));
                this.myZeigeLog(this.myEinstellungen.doGetLog(), false);
                // die Erfolgsmeldung steht ebenfalls im Fehler-Log
                this.myZeigeLog(this.myEinstellungen.doGetErrLog(), !okFlag);
                if (!okFlag) {
                    // The whole message list turns red, not only the failing lines.
                    this.lbMeldungen.Foreground = Brushes.Red;
                }
            } catch (Exception ex) {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Verbindung testen");
            }
        }

        private void myImport() {
            try {
                this.lbMeldungen.Items.Clear();
                // Both buttons stay disabled while the import runs. The finally block re-enables
                // only the close button, and the import button stays off.
                this.btnImport.IsEnabled = false;
                this.btnAbbrechen.IsEnabled = false;

                List<ClassEinstellungen.s_db_datei> listDateien;
                // The `&&` means the database count is checked only after the ini file was read
                // successfully.
                bool okFlag = this.myEinstellungen.doReadIni(out listDateien)
                              && this.myEinstellungen.isAnzahlDatenbankenOK(listDateien.Count);
                // Error lines from reading the ini file are shown and logged whether or not the
                // check passed.
                this.myZeigeLog(this.myEinstellungen.doGetErrLog(), true);

                if (okFlag) {
                    List<ClassEinstellungen.s_tabelle_in_db> listTabellen = this.myEinstellungen.doGetMdb2Tab();
                    // die Zeitwirtschaft-Datenbank wird von melnotia selbst geöffnet
                    ClassStaticDB.closeAllConnections();
                    ClassDallaBexLib dallaBexLib = new ClassDallaBexLib();
                    // The file and table lists are passed by ref. The import result replaces the
                    // earlier okFlag.
                    okFlag = dallaBexLib.doImport(ClassStaticDB.doGetDbDatei(), ref listDateien, ref listTabellen);
                    this.myZeigeLog(dallaBexLib.doGetLog(), false);
                    this.myZeigeLog(dallaBexLib.doGetErrLog(), true);
                }

                this.lbMeldungen.Items.Add(string.Empty);
                if (okFlag) {
                    this.lbMeldungen.Items.Add(this.myMsg.myGetMsg(ClassFm.enumMsg.Import_ok));
                    ClassStaticMsg.doMessage(this.myMsg.myGetMsg(ClassFm.enumMsg.Import_ok), "");
                } else {
                    this.lbMeldungen.Items.Add(this.myMsg.myGetMsg(ClassFm.enumMsg.Import_nicht_ok));
                    this.lbMeldungen.Foreground = Brushes.Red;
                }
                // This line is reached only without an exception. An exception leaves bDlgResult
                // at its earlier value.
                this.bDlgResult = okFlag;
            } catch (Exception ex) {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Fehler beim Daten-Import");
            } finally {
                // ein Import je Dialog: danach nur noch Beenden
                this.btnAbbrechen.Content = "Beenden";
                this.btnAbbrechen.IsEnabled = true;
            }
        }

        /// <summary>
        /// Zeigt die Log-Zeilen; Fehlerzeilen gehen zusätzlich in die Log-Datei.
        /// </summary>
        private void myZeigeLog(List<string> listLog, bool bFehler) {
            foreach (string strZeile in listLog) {
                this.lbMeldungen.Items.Add(strZeile);
                if (bFehler) {
                    // Only lists passed with bFehler true reach the log file. Normal log lines are
                    // shown but not written.
                    ClassLogger.Log(strZeile);
                }
            }
        }
    } // endof class ImportDallaBex
} // endof namespace QuadaRix.DallaBex
