/*
 * Acts as a report menu page: each click handler builds the matching report or selection page and
 * hands it to the hosting NavigationService. Some handlers pass a title string made from a
 * ClassTexte.enumTitle member, so one page type such as PageBericht or PageSelectAuftrag can serve
 * several reports. All handlers share one error path: any exception while building or navigating
 * is written to ClassLogger, and a message naming the log file is shown instead of letting the
 * exception escape the click event.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using QuadaRix.Berichte;

namespace QuadaRix.Pages
{
    /// <summary>
    /// Interaction logic for PageBerichtsAuswahl.xaml
    /// </summary>
    public partial class PageBerichtsAuswahl : Page
    {
        public PageBerichtsAuswahl()
        {
            // InitializeComponent must run first because it loads the XAML and assigns named
            // elements such as linkAuftragsliste, which would otherwise still be null on the next
            // line.
            InitializeComponent();
            // Gives the order-list link keyboard focus so the page opens with that entry selected.
            linkAuftragsliste.Focus();
        }

        /// <summary>
        /// Arbeitsgang
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bericht_arbeitsgang_Click(object sender, RoutedEventArgs e)
        {
            // NavigationService is null when the page is not hosted in a navigation container, so
            // the Navigate call would throw here and end up in the catch below.
            try
            {
                // The enum member's name becomes the title string, e.g. enumTitle.Arbeitsgänge
                // turns into "Arbeitsgänge", which PageBericht receives to pick its report.
                NavigationService.Navigate(new PageBericht(ClassTexte.enumTitle.Arbeitsgänge.ToString()));
            }
            catch (Exception ex)
            {
                // Logs the page's ToString() as the source, the running handler's name (here
                // "bericht_arbeitsgang_Click") and only the exception message, so the stack trace
                // is not kept.
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                // Shows the user where the log was written; the handler then returns normally and
                // the current page stays shown.
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Kapazität
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void kapasitaetsAuslastung_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The capacity report gets its own page type and takes no title string.
                NavigationService.Navigate(new PageBerichtKapazitaet());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Leistungsberechnung
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void leistungsBerechnung_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NavigationService.Navigate(new PageBerichtLeistung());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Regienachweis
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void regieNachweis_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Regienachweis goes through PageSelectAuftrag rather than straight to a report
                // page, so an order is chosen first and the title tells that page which report to
                // continue with.
                NavigationService.Navigate(new PageSelectAuftrag(ClassTexte.enumTitle.Regienachweis.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Monatsbericht
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void monatsBericht_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same PageBericht type as the Arbeitsgänge handler; only the title string
                // "MonatsBericht" differs.
                NavigationService.Navigate(new PageBericht(ClassTexte.enumTitle.MonatsBericht.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Soll-Ist
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void soll_ist_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Third use of PageBericht, here with the title string "SollIst".
                NavigationService.Navigate(new PageBericht(ClassTexte.enumTitle.SollIst.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Stundennachweis
        /// </summary>
        /// <param name="sender"></param>       
        /// <param name="e"></param>
        private void stdNachweis_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shares PageSelectAuftrag with the Regienachweis handler, told apart only by the
                // "StundenNachweis" title.
                NavigationService.Navigate(new PageSelectAuftrag(ClassTexte.enumTitle.StundenNachweis.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Mitabeiter Stunden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mitarbeiterStunden_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // PageBerichtStdAuftragMa is constructed with the title string from
                // enumTitle.SollIst.
                NavigationService.Navigate(new PageBerichtStdAuftragMa(ClassTexte.enumTitle.SollIst.ToString()));
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        /// <summary>
        /// Wochenstunden ermitteln
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wochenStd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The weekly-hours entry opens a selection page with no title argument.
                NavigationService.Navigate(new PageSelectWochenStd());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        private void auftragsliste_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Handler for the link that the constructor focuses, so pressing Enter right after
                // the page opens is likely to land here.
                NavigationService.Navigate(new PageAuftragsListe());
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim Seite laden. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }
    }
}
