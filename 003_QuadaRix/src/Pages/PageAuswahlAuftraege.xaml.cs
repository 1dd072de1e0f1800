/*
 * Turns the entries of an order-selection menu into page navigation. Each entry has a Click
 * handler and a MouseDown handler, and both make the same call. The calls lead to PageAuftrag in a
 * chosen mode, to PageAuftragRename, or to PageOberauftrag with a new/change flag. Creating a
 * sub-order first runs a ClassBerechtigung check. Every navigation helper catches exceptions, logs
 * them and shows a message with the log file name, so a failed load leaves the user on this page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadaRix.Pages {
    /// <summary>
    /// Interaktionslogik für PageAuswahlAuftraege.xaml
    /// </summary>
    public partial class PageAuswahlAuftraege : Page {
        public PageAuswahlAuftraege() {
            // InitializeComponent creates the XAML controls, so it has to run before linkNeu is
            // used in the next step.
            InitializeComponent();

            linkNeu.Focus();  // erstmal den Neu-Button einen Focus geben
        }

        /// <summary>
        /// Passes eFunktion unchanged to the PageAuftrag constructor. An exception from building
        /// the page or from navigating is logged with this page's ToString and the method name,
        /// then reported to the user.
        /// </summary>
        private void myLoadPageAuftrag(PageAuftrag.e_funktion_PageAuftrag eFunktion)
        {
            try
            {
                // NavigationService is null when the page is not hosted in a navigating frame or
                // window. The exception that follows is handled by the catch below.
                NavigationService.Navigate(new PageAuftrag(eFunktion));
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: "	 + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Same error handling as myLoadPageAuftrag, but the target page takes no mode argument.
        /// </summary>
        private void myLoadPageAuftragRename()
        {
            try
            {
                NavigationService.Navigate(new PageAuftragRename());
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: "	 + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// The Neu handlers pass true and the Aendern handlers pass false.
        /// </summary>
        private void myLoadPageOberAuftragNeu(bool bNeu)
        {
            try
            {
                NavigationService.Navigate(new PageOberauftrag(bNeu));
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: "	 + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Opens PageAuftrag in pageNeuUnterAuftrag mode, but only if the permission check allows
        /// it.
        /// </summary>
        private void myLoadPageUnterAftrag()
        {
            try
            {
                ClassBerechtigung oBerechtigung = new ClassBerechtigung();
                // If istWartungJa returns false, the license message is shown with the title
                // "Lizenz-Einschränkung" and there is no navigation.
                if (!oBerechtigung.istWartungJa())
                {
                    ClassStaticMsg.doMessage(oBerechtigung.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                    return;
                }

                PageAuftrag.e_funktion_PageAuftrag eFunktion = PageAuftrag.e_funktion_PageAuftrag.pageNeuUnterAuftrag;

                // myLoadPageAuftrag catches its own errors, so the outer catch only sees failures
                // from creating or querying ClassBerechtigung.
                myLoadPageAuftrag(eFunktion);
            }
            catch (System.Exception ex)
            {
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: "	 + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Keyboard or button clicks and mouse-downs on the entry's image both lead to the same
        /// mode.
        /// </summary>
        private void ButtonAuftragNeu_Click(object sender, RoutedEventArgs e) {
            PageAuftrag.e_funktion_PageAuftrag eFunktion = PageAuftrag.e_funktion_PageAuftrag.pageNeu;

            myLoadPageAuftrag(eFunktion);
        }

        private void auftragNeu_MouseDown(object sender, MouseButtonEventArgs e) {
            PageAuftrag.e_funktion_PageAuftrag eFunktion = PageAuftrag.e_funktion_PageAuftrag.pageNeu;
            myLoadPageAuftrag(eFunktion);
        }

        private void auftragAendern_Click(object sender, RoutedEventArgs e) {
            PageAuftrag.e_funktion_PageAuftrag eFunktion = PageAuftrag.e_funktion_PageAuftrag.pageAendern;
            myLoadPageAuftrag(eFunktion);
        }

        private void auftragAendern_MouseDown(object sender, MouseButtonEventArgs e) {
            PageAuftrag.e_funktion_PageAuftrag eFunktion = PageAuftrag.e_funktion_PageAuftrag.pageAendern;
            myLoadPageAuftrag(eFunktion);
        }

        private void auftragsNrAendern_Click(object sender, RoutedEventArgs e) {
            myLoadPageAuftragRename();
        }

        private void auftragsNrAendern_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadPageAuftragRename();
        }

        private void oberauftragNeu_Click(object sender, RoutedEventArgs e) {
            myLoadPageOberAuftragNeu(true);
        }

        private void oberauftragNeu_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadPageOberAuftragNeu(true);
        }

        private void oberauftragAendern_Click(object sender, RoutedEventArgs e) {
            myLoadPageOberAuftragNeu(false);
        }

        private void oberauftragAendern_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadPageOberAuftragNeu(false);
        }

        private void unterauftragNeu_Click(object sender, RoutedEventArgs e) {
            myLoadPageUnterAftrag();
        }

        private void unterauftragNeu_MouseDown(object sender, MouseButtonEventArgs e) {
            myLoadPageUnterAftrag();
        }
    }
}
