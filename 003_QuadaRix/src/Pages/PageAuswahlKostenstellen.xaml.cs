/*
 * Offers a new and a change entry for cost centres, each reachable by Click and by MouseDown. Both
 * lead to PageKostenstellen with a flag: true for new, false for change. A failure while loading
 * the page is logged and reported, not propagated.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadaRix.Pages {
    /// <summary>
    /// Interaktionslogik für PageAuswahlKostenstellen.xaml
    /// </summary>
    public partial class PageAuswahlKostenstellen : Page {
        public PageAuswahlKostenstellen() {
            InitializeComponent();

            // Requires InitializeComponent to have run first, since btnKostenstelleNeu comes from
            // the XAML.
            btnKostenstelleNeu.Focus();  // erstmal den Neu-Button einen Focus geben
        }

        private void btnKostenstelleNeu_Click(object sender, RoutedEventArgs e) {
            myLoadKostenstelle(true);
        }

        private void imgKostenstelleNeu_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadKostenstelle(true);
        }

        private void btnKostenstelleAendern_Click(object sender, RoutedEventArgs e) {
            myLoadKostenstelle(false);
        }

        private void kostenstelleAendern_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadKostenstelle(false);
        }

        /// <summary>
        /// Passes bKstNeu unchanged to the PageKostenstellen constructor. If building the page
        /// fails, or NavigationService is null, the error is logged with the method name and the
        /// user stays on this page.
        /// </summary>
        private void myLoadKostenstelle(bool bKstNeu)
        {
            try
            {
                NavigationService.Navigate(new PageKostenstellen(bKstNeu));
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: "	 + ClassLogger.getLogDateiname());
            }
        }
    }
}
