/*
 * A selection page for customers. The new, edit and rename rows each have a button and an image,
 * and both handlers of a row call the same loader. myLoadKunde opens the customer page either for
 * a new entry or for editing. myLoadKundeRename opens the rename page. If navigation fails, the
 * error is logged and the user is told the name of the log file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadaRix.Pages {
    /// <summary>
    /// Interaktionslogik für PageAuswahlKunde.xaml
    /// </summary>
    public partial class PageAuswahlKunde : Page {
        /// <summary>
        /// Selection page for customers (F6); icon and button of each row call the same loader.
        /// </summary>
        public PageAuswahlKunde() {
            InitializeComponent();

            btnKundeNeu.Focus();  // erstmal den Neu-Button einen Focus geben
        }

        private void btnKundeNeu_Click(object sender, RoutedEventArgs e) {
            myLoadKunde(true);
        }

        private void imgKundeNeu_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadKunde(true);
        }

        private void btnKundeAendern_Click(object sender, RoutedEventArgs e) {
            myLoadKunde(false);
        }

        private void imgKundeAendern_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadKunde(false);
        }

        private void btnKundeUmbenennen_Click(object sender, RoutedEventArgs e) {
            myLoadKundeRename();
        }

        private void imgKundeUmbenennen_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadKundeRename();
        }

        /// <summary>
        /// true opens the customer screen for a new entry, false for editing.
        /// </summary>
        private void myLoadKunde(bool bKdNeu)
        {
            try
            {
                // The second argument to PageKunde is always false here. NavigationService is null
                // when the page is not hosted in a navigating frame; that error then lands in the
                // catch block.
                NavigationService.Navigate(new PageKunde(bKdNeu, false));
            }
            catch (System.Exception ex)
            {
                // The log entry names the page and the method, so the user message only needs to
                // point to the log file.
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        private void myLoadKundeRename()
        {
            try
            {
                // Renaming has its own page, not a mode of PageKunde.
                NavigationService.Navigate(new PageKundeRename());
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }
    }
}
