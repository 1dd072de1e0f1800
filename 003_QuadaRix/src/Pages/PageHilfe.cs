using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace QuadaRix.Pages {
    /// <summary>
    /// Interaction logic for PageHilfe.xaml
    /// </summary>
    public partial class PageHilfe : Page {
        public PageHilfe() {
            InitializeComponent();
            // The handler is empty. Loading is started from PageHilfe_Loaded.
            WebBrowser1.LoadCompleted += new LoadCompletedEventHandler(WebBrowser1_LoadCompleted);
        }

        private void WebBrowser1_LoadCompleted(object sender, NavigationEventArgs e) {
        }

        private void myLoadHilfe() {
            try {
                Int16 i = 0;
                WebBrowser1.Navigate("https://help.example/Kategorie:Zeitwirtschaft");
                // Polls IsLoaded up to 8 times at 500 ms, about 4 seconds, on the calling thread
                // before the else branch runs.
                while (! WebBrowser1.IsLoaded) {
                    if (i < 8) {
                        System.Threading.Thread.Sleep(500);
                        i ++;
                    } else {
                        myLoadHilfe();
                        break;
                    }
                }
            } catch (Exception ex) {
                string strMsg = "Fehler beim Laden der HilfeSeite ";
                ClassLogger.Log(this.ToString(), (System.Reflection.MethodBase.GetCurrentMethod()).Name, strMsg, ex.Message);
                ClassStaticMsg.doMessage(strMsg, "Unkritischer Hinweis");
            }
        }

        private void PageHilfe_Loaded(object sender, RoutedEventArgs e) {
            myLoadHilfe();
        }
    }
}
