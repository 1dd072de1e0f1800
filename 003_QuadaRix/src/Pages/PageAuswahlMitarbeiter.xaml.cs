using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadaRix.Pages {
    /// <summary>
    /// Interaktionslogik für PageAuswahlMitarbeiter.xaml
    /// </summary>
    public partial class PageAuswahlMitarbeiter : Page {
        /// <summary>
        /// Selection page for employees (F7); icon and button of each row call the same loader.
        /// </summary>
        public PageAuswahlMitarbeiter() {
            InitializeComponent();

            btnMitarbeiterNeu.Focus();  // erstmal den Neu-Button einen Focus geben
        }

        private void btnMitarbeiterNeu_Click(object sender, RoutedEventArgs e) {
            myLoadMitarbeiter(true);
        }

        private void imgMitarbeiterNeu_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadMitarbeiter(true);
        }

        private void btnMitarbeiterAendern_Click(object sender, RoutedEventArgs e) {
            myLoadMitarbeiter(false);
        }

        private void imgMitarbeiterAendern_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadMitarbeiter(false);
        }

        /// <summary>
        /// true opens the employee screen for a new entry, false for editing.
        /// </summary>
        private void myLoadMitarbeiter(bool bMaNeu)
        {
            try
            {
                NavigationService.Navigate(new PageMitarbeiter(bMaNeu));
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }
    }
}
