/*
 * Main application window: it checks the single-instance and framework prerequisites, validates
 * the ini file and database locations, and upgrades the database schema before the first page
 * opens. When the hosted frame loads, it hides the window, runs the license check and the login
 * dialog, and shows the window again. After startup, each ribbon button, menu entry or F-key
 * either sends the central frame to one page or opens a modal dialog. myButtonDeaktivate keeps at
 * most one page button disabled to mark the page currently shown. Backups run locally, by FTP on a
 * worker thread behind a modal progress window, or on closing once the backup interval is due.
 * Shared state sits in static classes such as ClassStaticDB, ClassStaticStatusTestDb and
 * ClassStaticValues, so connections are closed again and again before dialogs and pages that work
 * on the database files.
 */
using gh_lib;
using gh_lib.text;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using QuadaRix.Berichte;
using QuadaRix.Container;
using QuadaRix.db;
using QuadaRix.Datensicherung;
using QuadaRix.DallaBex;
using QuadaRix.Pages;
using QuadaRix.Windows;
using static QuadaRix.Container.ClassLizenzVerwaltung;
using static QuadaRix.Pages.PageAuftrag;

namespace QuadaRix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Library helper created in myInit; myChkMutex and myChkFramework dereference it, so they
        /// may only run after myInit has assigned it.
        /// </summary>
        private gh_lib.ClassMyLib myLib;
        /// <summary>
        /// Set by myInit when the instance or framework check fails; frameMainWindow_Loaded then
        /// drops its own exceptions silently instead of reporting them, because shutdown is already
        /// requested.
        /// </summary>
        private bool bMutex_oder_Framewrk_Fehler = false;  //Abbruch Programm
        /// <summary>
        /// Progress window of the running FTP transfer, kept as a field because
        /// OnWorkerMethodComplete runs on the worker thread and must reach this window to close it.
        /// </summary>
        private ProgressBarWindow pbw;
        private const bool bDownload = false;      //FTP-Download mit true: auch L Drive kopieren   

        /// <summary>
        /// Starts true and is recomputed in myInit; when it is false at the time
        /// frameMainWindow_Loaded runs, license check and login are skipped and only the settings
        /// page is in use.
        /// </summary>
        private bool bIniDateiVorhanden = true;
        /// <summary>
        /// Current-user helper, used only by myBenutzerNeu to check admin rights.
        /// </summary>
        private ClassBenutzer myBenutzer = new ClassBenutzer();

        public MainWindow()
        {
            
            try
            {
                InitializeComponent();
                ClassSettings.doSetUpdateFlag();
                
                // Runs before the -n check below, so the defaults for installations without
                // maintenance permission are applied even when window preferences are skipped.
                mySetDefaultWerte_KdOhneWartung();

                // With the -n start argument the constructor stops here, and the window keeps the
                // size and position from its XAML.
                if (ClassTool.isParamterArgument("-n"))
                {
                    return;
                }

                UserPreferences userPrefs = new UserPreferences();

                if (userPrefs != null)
                {
                    // A saved Minimized state is not applied to the window: only the preference
                    // object is switched to Maximized, and size and position stay as in the XAML.
                    // Any other saved state restores height, width, top and left and opens the
                    // window in Normal state.
                    if (userPrefs.WindowState == WindowState.Minimized)
                    {
                        userPrefs.WindowState = WindowState.Maximized;    //Fenster wird falsch angezeigt bei Minimized
                    }
                    else
                    {
                        this.Height = userPrefs.WindowHeight;
                        this.Width = userPrefs.WindowWidth;
                        this.Top = userPrefs.WindowTop;
                        this.Left = userPrefs.WindowLeft;
                        this.WindowState = WindowState.Normal;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged, so a broken preference store still lets the window
                // open.
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Writes setting defaults through ClassSettings.doSetValueDefaults only when istWartungJa
        /// is false; with maintenance permission the stored values are left unchanged.
        /// </summary>
        private void mySetDefaultWerte_KdOhneWartung()
        {
            ClassBerechtigung berechtigung = new ClassBerechtigung();
            bool bIsWartung = berechtigung.istWartungJa();
            if (!bIsWartung)
            {
                ClassSettings.doSetValueDefaults();
            }
        }


        /// <summary>
        /// Order matters: the interval backup prompt runs while the database is still usable, then
        /// all connections are closed and the temporary test database is deleted, and only then are
        /// the window size, position and state stored for the next start.
        /// </summary>
        private void QuadaRix_Closing(object sender, CancelEventArgs e)
        {
            ClassBerechtigung berechtigung = new ClassBerechtigung();
            // The interval backup is offered only with the permission from istRuecksicherungJa,
            // which btnSichernFTP_Click also checks before a manual FTP upload.
            if (berechtigung.istRuecksicherungJa())
            {
                myIntervallSichern();
            }

            ClassStaticDB.closeAllConnections();
            ClassStaticStatusTestDb.doDeleteTestTempDb();

            UserPreferences userPrefs = new UserPreferences();
            if (userPrefs != null)
            {
                userPrefs.WindowHeight = this.Height;
                userPrefs.WindowWidth = this.Width;
                userPrefs.WindowTop = this.Top;
                userPrefs.WindowLeft = this.Left;
                userPrefs.WindowState = WindowState;
                userPrefs.Save();
            }
        }

        /// <summary>
        /// Asks only when istSicherungRatsam reports that a backup is due. Yes, the default button,
        /// starts the FTP upload with its modal progress window; No still calls setDatumSicherung.
        /// </summary>
        private void myIntervallSichern()
        {
            ClassIntervallDatensicherung classIntervallDatensicherung = new ClassIntervallDatensicherung();
            bool bIstZeit = classIntervallDatensicherung.istSicherungRatsam();
            if (bIstZeit)
            {
                ClassFm classFm = new ClassFm();
                if (MessageBox.Show(classFm.myGetMsg(ClassFm.enumMsg.FTP_sichern_fragen), "Frage",
                    MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    myFtpWorkerMethodStart();
                }
                else //kein Sichern
                {
                    classIntervallDatensicherung.setDatumSicherung();
                }
            }
        }

        /// <summary>
        /// The startup sequence runs here instead of in the constructor, so the window already
        /// exists as the owner of message boxes and dialogs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            myInit();
        }

        /// <summary>
        /// checkMutex, prüfe dbase und Lizenz.
        /// </summary>
        private void myInit()
        {
            myLib = new ClassMyLib();
            if (myLib == null)
            {
                string strMsg = "gh_lib fehlt";
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
                ClassStaticMsg.doMessage(strMsg);
                ClassStaticMsg.doAppShutDown();
                return;
            }
            // The || short-circuits, so myChkFramework runs only when the mutex check passes.
            // Either failure requests shutdown, sets the flag that frameMainWindow_Loaded reads,
            // and ends the sequence before any database work.
            if (myChkMutex() || myChkFramework())
            {
                ClassStaticMsg.doAppShutDown();
                bMutex_oder_Framewrk_Fehler = true;
                return;
            }

            ClassEinstellungen classEinstellungen = new ClassEinstellungen();
            // A missing database file only produces a message and a log entry here; the repair
            // through the configuration dialog follows in the next block.
            bool bDbOk = classEinstellungen.doDbFileExist();
            if (!bDbOk)
            {
                ClassFm classFm = new ClassFm();
                string strMsg = classFm.myGetMsg(ClassFm.enumMsg.Datenbank_Name_ungueltig);
                ClassStaticMsg.doMessage(strMsg);
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
            }

            // The database configuration dialog opens when the path check fails or the file is
            // missing. A missing ini file is announced first, but the dialog opens either way.
            if (!classEinstellungen.doVerifyDbPath() || !bDbOk)    //Check Ini-Datei in Pfad bin\db
            {
                if (!classEinstellungen.doIniExists(out _))
                {
                    ClassFm classFm = new ClassFm();
                    string strMsg = classFm.myGetMsg(ClassFm.enumMsg.IniDateiFehlt);
                    ClassStaticMsg.doMessage(strMsg, "Unerwarteter Fehler");
                }

                // A confirmed dialog recreates ClassEinstellungen so the checks below read the
                // newly saved values. A cancelled dialog keeps the old object; it kills the
                // application only if the database file is still missing, otherwise startup
                // continues with the old settings.
                if (myShowDbNamenWindow())
                {
                    classEinstellungen = new ClassEinstellungen();
                }
                else //close without save
                {
                    if (!classEinstellungen.doDbFileExist())
                    {
                        ClassFm classFm = new ClassFm();
                        string strMsg = classFm.myGetMsg(ClassFm.enumMsg.Datenbank_Name_ungueltig);
                        ClassStaticMsg.doMessage(strMsg);
                        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
                        ClassStaticMsg.doKillApplication();
                    }
                }
            }

            // DB infos valid
            bool bDbValid = classEinstellungen.doAreDbNamesValid();

            // The out parameter supplies the standard ini path that the File.Exists check below
            // uses when the ini file or the database names are not valid.
            bIniDateiVorhanden = classEinstellungen.doIniExists(out string strIniDAteiNameStandard);
            // Both flags are already computed, so & gives the same result as &&. The start page
            // loads only when the schema check and upgrade in myAlterTabelleTAft returns true;
            // otherwise no page is opened here.
            if (bIniDateiVorhanden & bDbValid)
            {
                if (myAlterTabelleTAft())
                {
                    myLoadPageStart();
                }
            }
            else
            {
                // The user is sent to the settings page to enter the database locations. An
                // existing standard ini file is removed first, so it is not read again at the next
                // start.
                ClassStaticMsg.doMessage("Ini-Datei fehlt oder Fehlerhaft. Bitte Ort der Datenbanken Zeitwirtschaft und PLZ eintragen", "Hinweis");

                if (File.Exists(strIniDAteiNameStandard))
                {
                    // No ends the program through doKillApplication. Yes, the default, copies the
                    // ini file to a backup name and then deletes the standard file.
                    if (MessageBox.Show("Darf die bisherige ini-Datei ersetzt werden? Dabei wird die bisherige ini-Datei umbenannt.", "Frage",
                           MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes) == MessageBoxResult.No)
                    {
                        ClassStaticMsg.doMessage("Falsche ini-Datei. Programm-Abbruch!", "Unerwarteter Fehler");
                        ClassStaticMsg.doKillApplication();
                        return;
                    }
                    else
                    {
                        try
                        {
                            string strIniDateipfad = ClassStaticDB.getIniDateiPfad();
                            // Backup name is the ini path, then "-" with the year and the
                            // two-digit month and day, then "-" with hour, minute and second
                            // without padding, then ".alt"; at 9:05:07 the time part is "-957". A
                            // failed copy is only logged, and the delete below still runs.
                            StringBuilder stringBuilder = new StringBuilder(strIniDateipfad);
                            stringBuilder.Append("-").Append(DateTime.Now.Year).Append(DateTime.Now.Month.ToString("00")).Append(DateTime.Now.Day.ToString("00"));
                            stringBuilder.Append("-").Append(DateTime.Now.Hour).Append(DateTime.Now.Minute).Append(DateTime.Now.Second);
                            stringBuilder.Append(".alt");

                            File.Copy(strIniDateipfad, stringBuilder.ToString());
                        }
                        catch (Exception ex)
                        {
                            ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                        }
                    }

                    File.Delete(strIniDAteiNameStandard);
                    // Marked as absent so that frameMainWindow_Loaded skips license check and
                    // login.
                    bIniDateiVorhanden = false;
                }

                // The return value is not used; this method always reports true.
                myLoadPageEinstellungen();
            }
        }

        /// <summary>
        /// Zeige Dialog für Einstellungen wenn ini nicht vorhanden.
        /// </summary>
        /// <returns></returns>
        private bool myShowDbNamenWindow()
        {
            // Returns the modal dialog result; true makes myInit reload the settings.
            // ribbonDatenbankKonfigurieren_Click also opens this dialog and ignores the result.
            DbNamenWindow dbNamenWindow = new DbNamenWindow();
            return (bool)dbNamenWindow.ShowDialog();
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageStart();
        }

        /// <summary>
        /// Frame wurde geladen: Login, ggf Testzugang aktivieren --> LizenzCheck Testzugang oder registriert,
        /// wenn nicht ausreichend >> Testeneubau nachfragen --> Lizenz eingeben, neu prüfen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frameMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without an ini file no license check or login runs, and the window keeps the
                // settings page that myInit opened.
                if (!bIniDateiVorhanden)
                {
                    return;
                }

                // The main window is hidden so only the license and login dialogs are visible; the
                // finally block shows it again on every path, including errors.
                ClassStaticDB.closeConnection();
                this.Hide();

                // A false result means only test access is possible, so test access is requested
                // before the login dialog opens.
                bool bLizenzOk = myLizenzCheck1();
                if (!bLizenzOk)
                {
                    ClassStaticStatusTestDb.BAktiviereTestZugang = true;    
                }

                LoginWindow loginWindow = new LoginWindow();
                bool? bLoginOk = loginWindow.ShowDialog();

                // Only an explicit false from the login dialog ends the application; a null dialog
                // result is treated like a successful login.
                if (bLoginOk != null)
                {
                    if (!(bool)bLoginOk)
                    {
                        myAppShutDown();
                        return;
                    }
                }

                // All connections are closed after login. When the test database is active, the
                // title shows that, and the test data are updated with the month count that
                // ClassBerechtigung supplies.
                ClassStaticDB.closeAllConnections();
                if (ClassStaticStatusTestDb.BTestDatenbank_aktiv)
                {
                    this.Title = "Zeitwirtschaft - Test-Zugang ist aktiv";
                    ClassBerechtigung berechtigung = new ClassBerechtigung();
                    ClassTestDbManager.doTestdatenbankAktualisieren(berechtigung.myGetAnzMonateBis2021());
                }

                _ = (string)(Application.Current.Properties["username"]);

                // Only the second start parameter is checked; -plz or -PLZ opens the postal-code
                // load dialog, and its result is discarded.
                string[] strParam = ClassTool.doReadStartParam();
                if (strParam.Length > 1)
                {
                    if (strParam[1].Equals("-plz") || strParam[1].Equals("-PLZ"))
                    {
                        LadenPlz ladenPlz = new LadenPlz();
                        _ = ladenPlz.ShowDialog().Value;
                    }
                }
            }
            catch (Exception ex)
            {
                // When myInit has already requested shutdown the error is dropped. Otherwise it is
                // logged and shown, including license errors rethrown by myLizenzCheck2.
                if (bMutex_oder_Framewrk_Fehler)
                { return; }
                ClassLogger.Log(this.ToString(), "frameMainWindow_Loaded()", ex.Message);
                ClassStaticMsg.doMessage(ex.Message);
            }
            finally
            {
                // Any exception from Show is ignored so that the finally block itself never
                // throws.
                try
                {
                    this.Show();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        ///Testzugang vorhanden ja/nein?
        /// </summary>
        /// <returns></returns>
        private bool myLizenzCheck1()
        {
            // The background license worker is started and not awaited; its completion handler
            // does nothing, so the check below does not wait for it.
            myLizenzWorkerMethodStart();    //Lizenz-Check auf die Datenbank bei bestehender Lizenz

            // Expired returns false, and the caller then turns on test access. A full or trial
            // license turns test access off and returns true. Any other value opens the license
            // entry dialog with that value passed as a byte.
            enumLizenzInfo lizenzyp = myLizenzCheck2();
            if (lizenzyp == enumLizenzInfo.enuLizenzAbgelaufen)
            {
                return false;
            }
            if (lizenzyp == enumLizenzInfo.enuLizenzOK || lizenzyp == enumLizenzInfo.enuProbeLizenzOK)
            {
                ClassStaticStatusTestDb.BAktiviereTestZugang = false;
                return true;
            }

            LizenzWindow rWindow = new LizenzWindow(Convert.ToByte(lizenzyp));
            bool? bDBLogin = rWindow.ShowDialog();
            // Cancelling the license dialog requests application shutdown and returns false.
            if (!bDBLogin.Value)
            {
                myAppShutDown();
                return false;
            }

            //LizenzCheck, da Lizenz eingetragen
            ClassLizenzVerwaltung classLizenzVerwaltung = new ClassLizenzVerwaltung();
            // After a license has been entered it is checked again and the ribbon text refreshed.
            // Here only a full license turns test access off; a trial result keeps test access on.
            // The method returns true in both cases because it has already set the flag itself.
            lizenzyp = classLizenzVerwaltung.doLizenzCheck(out _);
            this.myRibbonTxtLizenz.Text = classLizenzVerwaltung.doGetLizenzInfo();

            if (lizenzyp == enumLizenzInfo.enuLizenzOK)
            {
                ClassStaticStatusTestDb.BAktiviereTestZugang = false;
            }
            else
            {
                ClassStaticStatusTestDb.BAktiviereTestZugang = true;
            }
            return true;
        }

        /// <summary>
        /// Lizenz gültig ja/nein?
        /// </summary>
        /// <returns></returns>
        private enumLizenzInfo myLizenzCheck2()
        {
            try
            {
                // The -litus start argument returns a full license without asking license
                // management, and the ribbon license text is then not updated.
                if (ClassTool.isParamterArgument("-litus"))
                {
                    return enumLizenzInfo.enuLizenzOK;
                }

                ClassFm classFm = new ClassFm();
                ClassLizenzVerwaltung classLizenzVerwaltung = new ClassLizenzVerwaltung();
                enumLizenzInfo lizenzInfo = classLizenzVerwaltung.doLizenzCheck(out string strMeldung);
                this.myRibbonTxtLizenz.Text = classLizenzVerwaltung.doGetLizenzInfo();
                // A non-empty message from the check is shown before the result is returned.
                if (!string.IsNullOrEmpty(strMeldung))
                {
                    ClassStaticMsg.doMessage(strMeldung, "Lizenz-Prüfung");
                }
                return lizenzInfo;
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so frameMainWindow_Loaded shows it to the
                // user.
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Opens the settings page for the active user from a new ClassBenutzer and returns true
        /// even after a failed navigation, which is only logged and reported.
        /// </summary>
        private bool myLoadPageEinstellungen()
        {
            try
            {
                ClassBenutzer benutzer = new ClassBenutzer();
                frameMainWindow.Navigate(new PageEinstellungen(benutzer.myGetActiverUser()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite Einstellungen laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            return true;
        }

        private void btnRegistrieren_Click(object sender, RoutedEventArgs e)
        {
            ClassLizenzVerwaltung classLizenzVerwaltung = new ClassLizenzVerwaltung();
            // Both enum values are compared as bytes. Only a full active license triggers the
            // confirmation, and No leaves the current license untouched.
            if ((byte)classLizenzVerwaltung.doGetActiveLizenz() == (byte)enumLizenzInfo.enuLizenzOK)
            {
                ClassFm classFm = new ClassFm();
                if (MessageBox.Show(classFm.myGetMsg(ClassFm.enumMsg.Lizenz_bereits_vorhanden), "Frage",
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // The dialog opens as if no license were stored in the registry. Cancelling it shuts
            // down the whole application, not just the dialog.
            LizenzWindow rWindow = new LizenzWindow((byte)enumLizenzInfo.enuKeineLizenzInRegistry);
            bool? bLogin = rWindow.ShowDialog();
            if (!bLogin.Value)
            {
                myAppShutDown();
                return;
            }
        }

        /// <summary>
        /// Connections are closed before shutdown is requested.
        /// </summary>
        private void myAppShutDown()
        {
            ClassStaticDB.closeAllConnections();
            ClassStaticMsg.doAppShutDown();
        }

        private void kostenstellen_neu_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageKostenstellen(true);
        }

        private void kostenstellen_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageKostenstellen();
        }

        /// <summary>
        /// Pattern shared by the page loaders: navigate, log and report a failure with the log file
        /// name, then mark this page in the ribbon. The ribbon changes even when navigation failed,
        /// leaving the button of the chosen mode disabled and its sibling enabled.
        /// </summary>
        private void myLoadPageKostenstellen(bool bKstNeu = false)
        {
            try
            {
                frameMainWindow.Navigate(new PageKostenstellen(bKstNeu));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }

            if (bKstNeu)
            {
                myButtonDeaktivate(KstNeu);
                KstAen.IsEnabled = true;
            }
            else
            {
                KstNeu.IsEnabled = true;
                myButtonDeaktivate(KstAen);
            }
        }

        private void kundenstamm_neu_Click(object sender, RoutedEventArgs e)
        {
            myLoadKundenstamm(true);
        }

        private void kundenstamm_aendern_Click(object sender, RoutedEventArgs e)
        {
            myLoadKundenstamm();
        }

        /// <summary>
        /// bNeu opens the page for a new customer. bLadenKdNr_Mandant is passed to PageKunde and is
        /// set only by btnEigeneDaten_Click and myFTP_Sichern.
        /// </summary>
        private void myLoadKundenstamm(bool bNeu = false, bool bLadenKdNr_Mandant = false)
        {
            // Solteria: KDtabelle aktualisieren
            try
            {
                // For a new customer with the interface permission checked here, the import dialog
                // replaces the customer page. The method returns before the ribbon buttons change.
                if (bNeu)
                {
                    ClassBerechtigung berechtigung = new ClassBerechtigung();
                    if (berechtigung.istVaillantSchnittstelle())
                    {
                        myKorfhageImport();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failing permission check is only logged, and the normal customer page opens.
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            if (bNeu)
            {
                myButtonDeaktivate(KdNeu);
                KdAen.IsEnabled = true;
            }
            else
            {
                KdNeu.IsEnabled = true;
                myButtonDeaktivate(KdAen);
            }

            try
            {
                frameMainWindow.Navigate(new PageKunde(bNeu, bLadenKdNr_Mandant));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
        }

        private void mitarbeiter_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageMitarbeiter();
        }

        private void mitarbeiter_neu_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageMitarbeiter(true);
        }


        /// <summary>
        /// Same pattern as myLoadPageKostenstellen: true opens a new employee, false the change
        /// mode, and the matching button is disabled afterwards.
        /// </summary>
        private void myLoadPageMitarbeiter(bool bMaNeu = false)
        {
            try
            {
                frameMainWindow.Navigate(new PageMitarbeiter(bMaNeu));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }

            if (bMaNeu)
            {
                myButtonDeaktivate(MaNeu);
                MaAen.IsEnabled = true;
            }
            else
            {
                MaNeu.IsEnabled = true;
                myButtonDeaktivate(MaAen);
            }
        }

        private void auftrag_neu_Click(object sender, RoutedEventArgs e)
        {
            e_funktion_PageAuftrag ePage = e_funktion_PageAuftrag.pageNeu;
            myLoadPageAuftrag(ePage);
        }

        private void auftrag_Click(object sender, RoutedEventArgs e)
        {
            e_funktion_PageAuftrag ePage = e_funktion_PageAuftrag.pageAendern;
            myLoadPageAuftrag(ePage);
        }

        private void UnterAuftAnlegen_Click(object sender, RoutedEventArgs e)
        {
            ClassBerechtigung berechtigung = new ClassBerechtigung();
            // Sub-orders need maintenance permission; without it only the restriction message
            // appears, and neither page nor ribbon changes.
            if (!berechtigung.istWartungJa())
            {
                ClassStaticMsg.doMessage(berechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }

            e_funktion_PageAuftrag ePage = e_funktion_PageAuftrag.pageNeuUnterAuftrag;
            myLoadPageAuftrag(ePage);
        }

        private void OberAuftragNeu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // true opens the parent-order page for a new entry; OberAuftragAendern_Click
                // passes false for the change mode.
                frameMainWindow.Navigate(new PageOberauftrag(true));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonDeaktivate(OberAuftragNeu);
        }

        private void OberAuftragAendern_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frameMainWindow.Navigate(new PageOberauftrag(false));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonDeaktivate(OberAuftragAen);
        }

        /// <summary>
        /// The enum selects the page mode and the ribbon button to disable; any other value leaves
        /// the ribbon as it was.
        /// </summary>
        private void myLoadPageAuftrag(e_funktion_PageAuftrag eFunktion)
        {
            try
            {
                frameMainWindow.Navigate(new PageAuftrag(eFunktion));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }

            switch (eFunktion)
            {
                case e_funktion_PageAuftrag.pageNeu:
                    myButtonDeaktivate(AuftNeu);
                    break;
                case e_funktion_PageAuftrag.pageAendern:
                    myButtonDeaktivate(AuftAen);
                    break;
                case e_funktion_PageAuftrag.pageNeuUnterAuftrag:
                    myButtonDeaktivate(UnterAuftAnlegen);
                    break;
                default:
                    break;
            }
        }

        private void myLoadPageAuftragRename()
        {
            try
            {
                frameMainWindow.Navigate(new PageAuftragRename());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            // The rename pages follow the same pattern and disable their own ribbon button even
            // after a failed navigation.
            myButtonDeaktivate(AuftRename);
        }

        private void myLoadPageKundeRename()
        {
            try
            {
                frameMainWindow.Navigate(new PageKundeRename());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonDeaktivate(KundeRename);
        }

        private void auftrag_umbennen_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageAuftragRename();
        }

        private void kunde_umbennen_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageKundeRename();
        }

        private void stundenzettel_Massenerfassung_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageStdZtlMassenerfassung();
        }

        /// <summary>
        /// Mouse down and click both open the import page, so the page can be reached by either
        /// event.
        /// </summary>
        private void StdZtlImport_MouseDown(object sender, MouseButtonEventArgs e)
        {
            myLoadPageStdZtlImport();
        }

        private void StdZtlImport_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageStdZtlImport();
        }

        private void stundenzettel_bearbeiten_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageStdZettelBearbeiten();
        }

        /// <summary>
        /// The start page does not touch the ribbon buttons.
        /// </summary>
        private void myLoadPageStart()
        {
            try
            {
                frameMainWindow.Navigate(new PageStart());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
        }

        private void myLoadPageStdZtlMassenerfassung()
        {

            try
            {
                ClassBerechtigung berechtigung = new ClassBerechtigung();
                // Without maintenance permission the restriction message is only a warning: the
                // bulk-entry page still opens and its button is disabled.
                if (!berechtigung.istWartungJa())
                {
                    ClassStaticMsg.doMessage(berechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                }
                frameMainWindow.Navigate(new PageStdZettelNeu());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}", ex.Message);
            }
            myButtonDeaktivate(StdZtlMassenerfassung);
        }

        private void myLoadPageStdZettelBearbeiten()
        {
            try
            {
                frameMainWindow.Navigate(new PageStdZettelBearbeiten());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite Laden. Siehe logdatei: {ClassLogger.getLogDateiname()}", ex.Message);
            }
            myButtonDeaktivate(StdZtlBearbeiten);
        }

        private void myLoadPageStdZtlImport()
        {
            try
            {
                ClassBerechtigung berechtigung = new ClassBerechtigung();
                // Same as bulk entry: a missing web permission only shows the restriction message,
                // and the import page still opens.
                if (!berechtigung.istWebQuadarixAktiv())
                {
                    ClassStaticMsg.doMessage(berechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                }
                frameMainWindow.Navigate(new PageStdZettel_Import());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}", ex.Message);
            }
            myButtonDeaktivate(StdZtlImport);
        }

        private void myLoadPageBerichtStdAuftragMa()
        {
            try
            {
                // Opens the order-per-employee report with the SollIst title string; the ribbon
                // buttons stay as they were.
                frameMainWindow.Navigate(new PageBerichtStdAuftragMa(ClassTexte.enumTitle.SollIst.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite Laden. Siehe logdatei: {ClassLogger.getLogDateiname()}", ex.Message);
            }
        }

        private void btnBeenden_Click(object sender, RoutedEventArgs e)
        {
            ClassStaticMsg.doAppShutDown();
        }

        /// <summary>
        /// Enables all sixteen page buttons; report, help and settings actions call it directly
        /// because no page button stands for them.
        /// </summary>
        public void myButtonAktivate()
        {
            KdNeu.IsEnabled = true;
            KdAen.IsEnabled = true;
            KundeRename.IsEnabled = true;
            MaNeu.IsEnabled = true;
            MaAen.IsEnabled = true;
            StdZtlBearbeiten.IsEnabled = true;
            StdZtlImport.IsEnabled = true;
            StdZtlMassenerfassung.IsEnabled = true;
            KstNeu.IsEnabled = true;
            KstAen.IsEnabled = true;
            AuftNeu.IsEnabled = true;
            UnterAuftAnlegen.IsEnabled = true;
            OberAuftragNeu.IsEnabled = true;
            OberAuftragAen.IsEnabled = true;
            AuftAen.IsEnabled = true;
            AuftRename.IsEnabled = true;
        }

        /// <summary>
        /// Enables every page button first, then disables the one matching by reference. A null
        /// argument or a button outside this list leaves all enabled, so at most one button is ever
        /// disabled.
        /// </summary>
        public void myButtonDeaktivate(System.Windows.Controls.Ribbon.RibbonButton btnRibbon)
        {
            myButtonAktivate();
            if (btnRibbon == null)
            { return; }
            if (btnRibbon == KdNeu)
            {
                KdNeu.IsEnabled = false;
            }
            if (btnRibbon == KdAen)
            {
                KdAen.IsEnabled = false;
            }
            if (btnRibbon == KundeRename)
            {
                KundeRename.IsEnabled = false;
            }
            if (btnRibbon == MaNeu)
            {
                MaNeu.IsEnabled = false;
            }
            if (btnRibbon == MaAen)
            {
                MaAen.IsEnabled = false;
            }
            if (btnRibbon == StdZtlBearbeiten)
            {
                StdZtlBearbeiten.IsEnabled = false;
            }
            if (btnRibbon == StdZtlImport)
            {
                StdZtlImport.IsEnabled = false;
            }
            if (btnRibbon == StdZtlMassenerfassung)
            {
                StdZtlMassenerfassung.IsEnabled = false;
            }
            if (btnRibbon == KstNeu)
            {
                KstNeu.IsEnabled = false;
            }
            if (btnRibbon == KstAen)
            {
                KstAen.IsEnabled = false;
            }
            if (btnRibbon == AuftNeu)
            {
                AuftNeu.IsEnabled = false;
            }
            if (btnRibbon == UnterAuftAnlegen)
            {
                UnterAuftAnlegen.IsEnabled = false;
            }
            if (btnRibbon == OberAuftragNeu)
            {
                OberAuftragNeu.IsEnabled = false;
            }
            if (btnRibbon == OberAuftragAen)
            {
                OberAuftragAen.IsEnabled = false;
            }
            if (btnRibbon == AuftAen)
            {
                AuftAen.IsEnabled = false;
            }
            if (btnRibbon == AuftRename)
            {
                AuftRename.IsEnabled = false;
            }
        }

        private void monatsBericht_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frameMainWindow.Navigate(new PageBericht(ClassTexte.enumTitle.MonatsBericht.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            // Report pages have no ribbon button of their own, so all page buttons are enabled
            // again after navigating.
            myButtonAktivate();
        }

        private void soll_ist_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frameMainWindow.Navigate(new PageBericht(ClassTexte.enumTitle.SollIst.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonAktivate();
        }

        private void wochenStd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frameMainWindow.Navigate(new PageSelectWochenStd());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonAktivate();
        }

        private void stdNachweis_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frameMainWindow.Navigate(new PageSelectAuftrag(ClassTexte.enumTitle.StundenNachweis.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonAktivate();
        }

        private void regieNachweis_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frameMainWindow.Navigate(new PageSelectAuftrag(ClassTexte.enumTitle.Regienachweis.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonAktivate();
        }

        private void bericht_arbeitsgang_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frameMainWindow.Navigate(new PageBericht(ClassTexte.enumTitle.Arbeitsgänge.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonAktivate();
        }

        private void leistungsBerechnung_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frameMainWindow.Navigate(new PageBerichtLeistung());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonAktivate();
        }


        private void kapasitaetsAuslastung_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frameMainWindow.Navigate(new PageBerichtKapazitaet());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            myButtonAktivate();
        }

        private void btnFehlerMelden_Click(object sender, EventArgs e)
        {
            FehlerWindow rWindow = new FehlerWindow();
            // A true dialog result shows the "mail sent" message; a false result shows the failure
            // message.
            bool bFehlgeschlagen = rWindow.ShowDialog().Value;

            ClassFm classFm = new ClassFm();
            if (bFehlgeschlagen)
            {
                ClassStaticMsg.doMessage(classFm.myGetMsg(ClassFm.enumMsg.Email_versandt), "Nachricht");
            }
            else
            {
                ClassStaticMsg.doMessage(classFm.myGetMsg(ClassFm.enumMsg.Email_versand_fehlgeschlagen), "Mailversand");
            }
        }

        private void btnSichern_Click(object sender, EventArgs e)
        {
            MySichernLokal();
        }

        /// <summary>
        /// Backs up the database in use, which is the test database while test access is active.
        /// With bZeigenOkMeldung false the success message is suppressed, as MenuWebQuadarix_Click
        /// needs before its export. Errors are always shown and return false.
        /// </summary>
        private bool MySichernLokal(bool bZeigenOkMeldung = true)
        {
            try
            {
                string strDbDatei = ClassStaticDB.doGetDbDatei();
                if (ClassStaticStatusTestDb.BTestDatenbank_aktiv)
                {
                    strDbDatei = ClassTestDbManager.doGetDefaultTestDb();
                }
              
                ClassDatensicherung classDatensicherung = new ClassDatensicherung(strDbDatei);
                string strMsg = classDatensicherung.doSaveAndCompactDatabase();
                if (bZeigenOkMeldung)
                {
                    ClassFm classFm = new ClassFm();
                    // The text returned by doSaveAndCompactDatabase is the message body, and the
                    // success text is its title.
                    ClassStaticMsg.doMessage(strMsg, classFm.myGetMsg(ClassFm.enumMsg.Datensicherung_OK));
                }
            }
            catch (Exception ex)
            {              
                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Datensicherung");
                return false;
            }
            return true;
        }

        private void btnSichernFTP_Click(object sender, EventArgs e)
        {
            ClassBerechtigung berechtigung = new ClassBerechtigung();
            // FTP upload needs the same restore permission as the interval backup on closing.
            if (!berechtigung.istRuecksicherungJa())
            {
                ClassStaticMsg.doMessage(berechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }
            myFTP_Sichern();
        }

       private void myFTP_Sichern()
        { 
            try
            {
                ClassMandant classMandant = new ClassMandant();
                // Upload requires a valid client (Mandant) name; otherwise a hint appears and the
                // customer page opens in the mode btnEigeneDaten_Click uses, so the data can be
                // entered.
                if (classMandant.istNameMandGueltig())
                {
                    // myFtpWorkerMethodStart blocks on the modal progress window, so this cursor
                    // stays until the transfer has ended.
                    this.Cursor = Cursors.ArrowCD;

                    myFtpWorkerMethodStart();

                    this.Cursor = Cursors.Arrow;
                }
                else 
                {
                    ClassFm classFm = new ClassFm();
                    ClassStaticMsg.doMessage(classFm.myGetMsg(ClassFm.enumMsg.eigene_Daten_fehlen), "Hinweis");
                    myLoadKundenstamm(false, true);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }

        private void btnOptionen_Click(object sender, EventArgs e)
        {
            // Connections are closed before the settings page opens, and all page buttons are
            // enabled because settings have none.
            ClassStaticDB.closeAllConnections();
            myLoadPageEinstellungen();
            myButtonAktivate();
        }

        private void btnHilfe_Click(object sender, EventArgs e)
        {
            myLoadHilfe();
        }


        private void btnRestore_Click(object sender, EventArgs e)
        {
            try
            {
                ClassStaticDB.closeAllConnections();      //open connections müs ssein, für backup
                ClassDatensicherung classDatensicherung = new ClassDatensicherung(ClassStaticDB.doGetDbDatei());
                string strMsg = classDatensicherung.doRestoreDatabaseDlg();
                ClassFm classFm = new ClassFm();
                // An empty result means no file was restored and only a hint appears. After a
                // restore, myAlterTabelleTAft adapts the restored database to the current schema
                // version.
                if (string.IsNullOrEmpty(strMsg))
                {
                    ClassStaticMsg.doMessage(classFm.myGetMsg(ClassFm.enumMsg.keine_Datei), "Hinweis");
                }
                else
                {
                    ClassStaticMsg.doMessage(strMsg, classFm.myGetMsg(ClassFm.enumMsg.Ruecksicherung_OK));
                    myAlterTabelleTAft();
                }
            }
            catch (Exception ex)
            {
                
                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Rücksicherung");
            }
        }

        private void btnRestoreFromServer_Click(object sender, EventArgs e)
        {
            myLoadFromServer();
        }

        private void myLoadFromServer()
        {
            try
            {
                // The dialog result is discarded; the schema check below runs whether or not a
                // server restore took place.
                DbRestoreWindow window = new DbRestoreWindow();
                _ = window.ShowDialog().Value;

                myAlterTabelleTAft();
            }
            catch (Exception ex)
            {
              
                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Rücksicherung");
            }
        }

        private void QuadaRix_Closed(object sender, EventArgs e)
        {
            // Closing the window also requests application shutdown, after QuadaRix_Closing has
            // saved preferences.
            ClassStaticMsg.doAppShutDown();
        }

        #region Hotkeys

        private void QuadaRix_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // PreviewKeyDown reaches the window before the focused control. With unsaved
                // changes, F1 and F3 to F8 only show the save hint, clear the flag and return
                // without navigating. e.Handled stays false, so the focused control still gets the
                // key, and a second press then navigates.
                if (ClassStaticValues.BDataChanged)
                {
                    switch(e.Key)
                    {
                        case Key.F1:
                        case Key.F3:
                        case Key.F4:
                        case Key.F5:
                        case Key.F6:
                        case Key.F7:
                        case Key.F8:
                            if (ClassStaticValues.BDataChanged)
                            {
                                myAskToSave();
                            }
                            e.Handled = false;
                            return;     //while Button save
                    }
                }

                // F1 opens help; F3 to F8 go through myAuswahl and are marked handled. F12 starts
                // the import without marking the key, and other keys pass through untouched.
                switch (e.Key)
                {
                    case Key.F1:
                        myLoadHilfe();
                        e.Handled = true;
                        break;
                    case Key.F3:
                        myAuswahl(e);
                        e.Handled = true;
                        // F3 also selects the time-sheet ribbon tab.
                        this.RibbonTabStdZtl.IsSelected = true;      //disable false after stdZtlNeu = Save
                        break;
                    case Key.F4:
                        myAuswahl(e);
                        e.Handled = true;
                        break;
                    case Key.F5:
                        myAuswahl(e);
                        e.Handled = true;
                        break;
                    case Key.F6:
                        myAuswahl(e);
                        e.Handled = true;
                        break;
                    case Key.F7:
                        myAuswahl(e);
                        e.Handled = true;
                        break;
                    case Key.F8:
                        myAuswahl(e);
                        e.Handled = true;
                        break;
                    case Key.F12:
                        myImport();
                        break;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }

        /// <summary>
        /// Only informs the user: it shows the hint with the save button text, clears the changed
        /// flag and returns false. Nothing is saved here.
        /// </summary>
        private bool myAskToSave()
        {
            
                ClassFm classFm = new ClassFm();
                ClassStaticMsg.doMessage(classFm.myGetMsg(ClassFm.enumMsg.eingaben_speichern_3) + ClassTool.doGetButtonTxt(false), "Hinweis");
                ClassStaticValues.BDataChanged = false;
                return false;  //error
            
        }

        private void myImport()
        {
            try
            {
                ClassBerechtigung classBerechtigung = new ClassBerechtigung();
                // The first interface permission takes precedence: its import dialog is owned by
                // this window and kept on top. Otherwise the second interface opens its import.
                // Without either permission a hint appears. Errors are only logged, without a
                // message.
                if (classBerechtigung.istDallaBexSchnittstelle())
                {
                    ImportDallaBex importDallaBex = new ImportDallaBex()
                    {
                        Owner = this,
                        Topmost = true
                    };
                    if (!importDallaBex.ShowDialog().Value)
                    {
                        return;
                    }
                }
                else
                {
                    if (classBerechtigung.istVaillantSchnittstelle())
                    {
                        myKorfhageImport();
                        return;
                    }
                    else
                    {
                        ClassFm classFm = new ClassFm();
                        ClassStaticMsg.doMessage(classFm.myGetMsg(ClassFm.enumMsg.keine_Schnittstelle), "Hinweis");
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Erstmalig bei Updates alte Datenbanken anpassen.
        /// </summary>
        /// <returns></returns>
        private bool myAlterTabelleTAft()
        {
            // The result decides in myInit whether the start page loads; the restore paths ignore
            // it.
            ClassCheckAndSetNewDbVersion classCheckAndSetNewDbVersion = new ClassCheckAndSetNewDbVersion();
           return classCheckAndSetNewDbVersion.doChkAndUpdateDbVersion();
        }

        private void myKorfhageImport()
        {
            // All connections are closed before the import dialog gets the ODBC flag, and the
            // connection is closed again afterwards. Any false dialog result requests application
            // shutdown.
            ClassStaticDB.closeAllConnections();
            ImportKorfhage importKorfhage = new ImportKorfhage(ClassStaticDB.doGetOdbcConnectionFlag());
            bool bOk = importKorfhage.ShowDialog().Value;
            ClassStaticDB.closeConnection();
            if (!bOk)       //OK, abort, Error   
            {
                ClassStaticMsg.doAppShutDown();
            }
            return;
        }

        #endregion

        private bool myChkMutex()
        {
            // The identifier is a fixed constant, so every start of the program asks myLib.myMutex
            // about the same name.
            string strMutex = "{973D60EF-0AAF-4B23-8774-DD3EE66452E8}";

            strMutex = myLib.myMutex(strMutex);
            // A non-empty string from myLib.myMutex counts as failure and is shown as the message.
            // Null or empty lets this instance continue.
            if (!string.IsNullOrEmpty(strMutex))
            {
                ClassStaticMsg.doMessage(strMutex, "Programm-Instanz wird beendet");
                return true;
            }

            return false;
        }

        private bool myChkFramework()
        {
            // Only the exact string "v4" passes. Any other value shows the missing-framework
            // message and returns true, which stops startup.
            if (myLib.chkFrameworkVersionFromRegistry().Equals("v4"))
            {
                return false;
            }

            ClassFm classFm = new ClassFm();
            ClassStaticMsg.doMessage(classFm.myGetMsg(ClassFm.enumMsg.Framework4_fehlt), "Unvollständige Programminstallation!");
            return true;
        }

        #region Ribbon-Buttons

        private void Ribbon_Loaded(object sender, RoutedEventArgs e)
        {
            // The first visual child of the ribbon template is expected to be a Grid. If it is
            // not, nothing changes; otherwise its first row is collapsed to height zero.
            Grid grid = VisualTreeHelper.GetChild(sender as DependencyObject, 0) as Grid;
            if (grid != null)
            {
                grid.RowDefinitions[0].Height = new GridLength(0);   //QuickAccessToolbar entfernen, falls doch fehlerhaft, dann fehlt Offset im Text.
            }
        }

        #endregion

        #region Benutzer

        private void myBenutzerNeu()
        {
            try
            {
                // Only admins may create users; others get the no-permission message, and no
                // dialog opens.
                if (!myBenutzer.isUserAdmin())
                {
                    ClassFm classFm = new ClassFm();
                    ClassStaticMsg.doMessage(classFm.myGetMsg(ClassFm.enumMsg.Benutzer_nicht_admin), "Keine Berechtigung");
                    return;
                }

                // true opens the dialog for a new user; myPasswortAendern passes false. The dialog
                // is owned by this window and kept on top, and its result is discarded.
                BenutzerWindow window = new BenutzerWindow(true)
                {
                    Owner = this,
                    Topmost = true
                };

                _ = window.ShowDialog().Value;
            }
            catch (Exception ex)
            {
              
                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Benutzer anlegen");
            }
        }

        #endregion

        #region Help

        private void myLoadHilfe()
        {
            try
            {
                // All page buttons are enabled before help opens, because help has no button of
                // its own.
                myButtonDeaktivate(null);
                frameMainWindow.Navigate(new PageHilfe());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Hilfe-Seite laden.{ClassLogger.getLogDateiname()}");
            }
        }

        #endregion

        #region Menu (F1 - F8)

        private void btnEigeneDaten_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the customer page in change mode with bLadenKdNr_Mandant set, the same
                // view that myFTP_Sichern opens when the client name is missing.
                myLoadKundenstamm(false, true);
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
        }

        private void myAuswahl(KeyEventArgs e)
        {
            try
            {
                // F3 to F8 each open a selection page, and afterwards all page buttons are
                // enabled. Any other key returns without touching the ribbon.
                switch (e.Key)
                {
                    case Key.F3:
                        frameMainWindow.Navigate(new PageAuswahlZeitErfassung());
                        break;
                    case Key.F4:
                        frameMainWindow.Navigate(new PageAuswahlAuftraege());
                        break;
                    case Key.F5:
                        frameMainWindow.Navigate(new PageBerichtsAuswahl());
                        break;
                    case Key.F6:
                        ClassBerechtigung berechtigung = new ClassBerechtigung();
                        // With the interface permission, F6 opens the import dialog instead of the
                        // customer selection and returns before the ribbon changes.
                        if (berechtigung.istVaillantSchnittstelle())
                        {
                            myKorfhageImport();
                            return;
                        }
                        myButtonDeaktivate(null);
                        frameMainWindow.Navigate(new PageAuswahlKunde());
                        break;
                    case Key.F7:
                        frameMainWindow.Navigate(new PageAuswahlMitarbeiter());
                        break;
                    case Key.F8:
                        frameMainWindow.Navigate(new PageAuswahlKostenstellen());
                        break;
                    default:
                        return;
                }
                myButtonDeaktivate(null);
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
        }

        private void myAuftragsListe()
        {
            try
            {
                frameMainWindow.Navigate(new PageAuftragsListe());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage($"Fehler beim Seite laden. Siehe logdatei: {ClassLogger.getLogDateiname()}");
            }
            // The order list has no ribbon button, so all page buttons are enabled after
            // navigating.
            myButtonAktivate();
        }

        private void myPasswortAendern()
        {
            try
            {
                // false opens the user dialog in password-change mode; the result is discarded.
                BenutzerWindow window = new BenutzerWindow(false);
                _ = window.ShowDialog().Value;
            }
            catch (Exception ex)
            {
               
                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Passwort ändern");
            }
        }

        private void myShowInfo()
        {
            try
            {
                InfoWindow window = new InfoWindow();
                // Modal info dialog; its result is not used.
                _ = window.ShowDialog();
            }
            catch (Exception ex)
            {
              
                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }

        #endregion


        #region Events

        private void ribbonBenutzerNeu_Click(object sender, RoutedEventArgs e)
        {
            myBenutzerNeu();           
        }

        private void ribbonPwAendern_Click(object sender, RoutedEventArgs e)
        {
            myPasswortAendern();
        }

        private void btnInfo_Click(object sender, RoutedEventArgs e)
        {
            myShowInfo();
        }

        private void myFtpWorkerMethodStart()
        {
            try
            {
                try
                {
                    // The main window is hidden while the progress dialog runs; a failure to hide
                    // is ignored.
                    this.Hide();   //hide
                }
                catch (Exception)
                {
                }

                // The worker gets the test-database flag. The completion handler is attached and
                // pbw is assigned before the thread starts, because the handler reads pbw.
                ClassFTPWorker classFTPWorker = new ClassFTPWorker(ClassStaticStatusTestDb.BTestDatenbank_aktiv);
                classFTPWorker.OnWorkerComplete += new ClassFTPWorker.OnWorkerMethodCompleteDelegate(OnWorkerMethodComplete);

                pbw = new ProgressBarWindow("Datenübertragung PC -> Server");
                pbw.Owner = this;

                Thread worker = new Thread(new ThreadStart(classFTPWorker.WorkerMethod));
                worker.Start();

                // ShowDialog blocks this UI thread until OnWorkerMethodComplete closes the
                // progress window; the finally block then shows the main window again.
                pbw.ShowDialog();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                try
                {
                    this.Show();    //show
                }
                catch (Exception)
                {
                }
            }
        }

        private void OnWorkerMethodComplete(string message)
        {
            // INVOKE ON CORRECT UI THREAD
            pbw.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { pbw.Close(); }));
        }

        private void myLizenzWorkerMethodStart()
        {
            try
            {
                // Fire-and-forget: no progress window and no wait. Only an exception while
                // starting the thread is caught, and it is only logged.
                ClassLizenzWorker classLizenzWorker = new ClassLizenzWorker();
                classLizenzWorker.OnWorkerComplete += new ClassLizenzWorker.OnWorkerMethodCompleteDelegate(OnWorkerMethodComplete2);

                Thread worker = new Thread(new ThreadStart(classLizenzWorker.WorkerMethod));
                worker.Start();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void OnWorkerMethodComplete2(string message)
        {
            //nicht nötig
        }

        private void auftragsliste_Click(object sender, RoutedEventArgs e)
        {
            myAuftragsListe();
        }

        private void RibbonButtonImport_Click(object sender, RoutedEventArgs e)
        {
            myImport();
        }

        #endregion

        private void offene_AuftraegeMa_Click(object sender, RoutedEventArgs e)
        {
            myLoadPageBerichtStdAuftragMa();
        }

        private void ribbonDatenbankKonfigurieren_Click(object sender, RoutedEventArgs e)
        {
            myShowDbNamenWindow();
        }

        private void MenuWebQuadarix_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is set application-wide and reset in finally on every path.
            Mouse.OverrideCursor = Cursors.Wait; 
            try
            {
                bool bOk = true;
                // A silent local backup comes first, except with the test database. If the backup
                // fails, nothing is imported or exported.
                if (!ClassStaticStatusTestDb.BTestDatenbank_aktiv)
                {
                    bOk = MySichernLokal(false);            //save local, needed as save at export
                }
                if (bOk)
                {
                    // Web data are imported before the export. The import has no result to check,
                    // so only the export result chooses the success or failure message. Exceptions
                    // are only logged, without a message.
                    ClassImportFromMySql classImportFromMySql = new ClassImportFromMySql();
                    classImportFromMySql.DoImportFromWebAndInsert();   //auftragsnr von Web übernehmen
                    ClassExportToMySql classExportToMySql = new ClassExportToMySql();
                    bOk = classExportToMySql.DoExportToWeb();
                    ClassFm classFm = new ClassFm();
                    if (bOk)
                    {
                        ClassStaticMsg.doMessage(classFm.myGetMsg(ClassFm.enumMsg.WebAktualisiert), "Nachricht");
                    }
                    else
                    {
                        string strMsg = classFm.myGetMsg(ClassFm.enumMsg.WebExport_fehlerhaft);
                        ClassStaticMsg.doMessage(strMsg, "Unerwarteter Fehler");
                        ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }

}
