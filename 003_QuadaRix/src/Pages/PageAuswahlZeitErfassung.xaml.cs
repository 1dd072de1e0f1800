/*
 * A selection page for hour sheets. Each row has a button and an image, and both call the same
 * loader: edit existing sheets, mass entry, or web import. Mass entry and import first check a
 * licence flag through ClassBerechtigung. A missing licence only shows a hint, and navigation goes
 * ahead anyway. If page creation or navigation fails, the error is logged and the user is pointed
 * to the log file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadaRix.Pages {
    /// <summary>
    /// Interaktionslogik für PageAuswahlZeitErfassung.xaml
    /// </summary>
    public partial class PageAuswahlZeitErfassung : Page {
        /// <summary>
        /// Selection page for the hour sheets (F3): edit, mass entry and web import, with the same
        /// licence hints as the ribbon buttons.
        /// </summary>
        public PageAuswahlZeitErfassung() {
            InitializeComponent();

            // Mass entry gets the focus, so it is the default action when the page opens.
            btnMassenerfassung.Focus();
        }

        private void btnStdZettelBearbeiten_Click(object sender, RoutedEventArgs e) {
            myLoadStdZettelBearbeiten();
        }

        private void imgStdZettelBearbeiten_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadStdZettelBearbeiten();
        }

        private void btnMassenerfassung_Click(object sender, RoutedEventArgs e) {
            myLoadMassenerfassung();
        }

        private void imgMassenerfassung_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadMassenerfassung();
        }

        private void btnImport_Click(object sender, RoutedEventArgs e) {
            myLoadImport();
        }

        private void imgImport_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadImport();
        }

        private void myLoadStdZettelBearbeiten()
        {
            try
            {
                // Editing existing sheets has no licence check.
                NavigationService.Navigate(new PageStdZettelBearbeiten());
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Without maintenance licence the page opens after the hint, as from the ribbon.
        /// </summary>
        private void myLoadMassenerfassung()
        {
            try
            {
                ClassBerechtigung berechtigung = new ClassBerechtigung();
                // The check only informs the user. It returns nothing and blocks nothing, and
                // PageStdZettelNeu opens in both cases.
                if (!berechtigung.istWartungJa())
                {
                    ClassStaticMsg.doMessage(berechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                }
                // The page is created before navigation, so an exception in its constructor is
                // caught and logged here too.
                NavigationService.Navigate(new PageStdZettelNeu());
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        private void myLoadImport()
        {
            try
            {
                ClassBerechtigung berechtigung = new ClassBerechtigung();
                // The import checks the web licence instead of the maintenance licence. Again the
                // hint does not stop the navigation.
                if (!berechtigung.istWebQuadarixAktiv())
                {
                    ClassStaticMsg.doMessage(berechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                }
                NavigationService.Navigate(new PageStdZettel_Import());
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }
    }
}
