/*
 * Shows the online help page in a WebBrowser control, navigating when the page loads. If the
 * control itself is not loaded yet, myLoadHilfe hooks a one-time Loaded handler and runs again
 * then. Errors are logged and reported as a non-critical notice.
 */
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
            WebBrowser1.LoadCompleted += new LoadCompletedEventHandler(WebBrowser1_LoadCompleted);
        }

        private void WebBrowser1_LoadCompleted(object sender, NavigationEventArgs e) {
        }

        private void myLoadHilfe() {
            try {
                WebBrowser1.Navigate("https://help.example/Kategorie:Zeitwirtschaft");
                // If the browser control is not loaded yet, loads again once it reports Loaded,
                // without blocking the calling thread.
                if (! WebBrowser1.IsLoaded) {
                    // Declared as null first so the lambda can refer to itself and unsubscribe,
                    // which keeps it from running on later Loaded events.
                    RoutedEventHandler onLoaded = null;
                    onLoaded = (s, args) => {
                        WebBrowser1.Loaded -= onLoaded;
                        myLoadHilfe();
                    };
                    WebBrowser1.Loaded += onLoaded;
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
