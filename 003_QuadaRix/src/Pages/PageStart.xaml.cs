/*
 * Start page that shows a web page in a WPF WebBrowser, or a local HTML file when a host cannot be
 * pinged, and can show a banner when a newer version exists. PageStart_Loaded picks the page by
 * bAngebot and, for the default page, starts the version check. Script errors are suppressed in
 * two ways: each navigation sets the underlying COM browser to Silent through reflection, and each
 * completed load injects a window.onerror handler. The version check runs on a thread pool task,
 * and the banner is set after the await returns.
 */
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuadaRix.Container;
using QuadaRix.Allgemein;
using System.Threading;
using System;
using System.IO;

namespace QuadaRix.Pages
{
    /// <summary>
    /// Interaction logic for PageStart.xaml
    /// </summary>
    public partial class PageStart : Page
    {
        /// <summary>
        /// Default start page, loaded when bAngebot is false.
        /// </summary>
        const string strUriStart = "http://zeitwirtschaft.vendor.example";
        /// <summary>
        /// Read in PageStart_Loaded, so assigning it after PageStarter still takes effect.
        /// </summary>
        bool bAngebot = false;
        //**********************************************

        public PageStart()
        {
            PageStarter();
        }
        //**********************************************

        public PageStart(bool bAngebot)
        {
            PageStarter();
            // Set after initialization; the Loaded event that reads it fires later.
            this.bAngebot = bAngebot;
        }
        //*****************************************************************

        private void PageStarter()
        {
            InitializeComponent();

            this.WebBrowser1.LoadCompleted += WebBrowser1_LoadCompleted;
            this.WebBrowser1.Navigated += WebBrowser1_Navigated;
        }
        //**********************************************

        void WebBrowser1_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            WebBrowser b = sender as WebBrowser;
            // The event can fire before a document exists, so nothing is injected then.
            if (b == null || b.Document == null) return;
            
            dynamic doc = b.Document;
            // make sure the document has fully loaded - this event may be fired for each frame

            if (doc.readyState != "complete") return;

            // insert script element into the document head
            var script = doc.createElement("script");
            script.type = "text/javascript";
            // Returning true from window.onerror suppresses the browser's own handling of script
            // errors on this page.
            script.text = "window.onerror = function(msg,url,line){return true;}";
            doc.head.appendChild(script);
        }
        //**********************************************

        void WebBrowser1_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Repeated on each navigation so the new page's errors stay silent as well.
            this.myHideJsScriptErrors((WebBrowser)sender);
        }
        //************************************************

        private void PageStart_Loaded(object sender, RoutedEventArgs e)
        {
            // The offer page skips the version check.
            if (bAngebot)
                this.myLoadStartPage("https://vendor.example/neue-auswertung-fuer-die-zeitwirtschaft-mitarbeiter-stunden-je-arbeitsgang/");
            else
            {
                this.myLoadStartPage(strUriStart);
                this.myShowNewVersionInfo();
            }
        }
        //**********************************************

        private async void myLoadStartPage(string strUriStartPage)
        {
            try
            {
                // If the host does not answer the ping, whichever URL was requested is replaced by
                // gh_start.html from the executable's directory.
                if (!ClassSystemTool.doPing(strTestUriHost))
                {
                    //Startseite nicht erreichbar -> Starseite von interner Datei
                    string strStartPage = "gh_start.html";
                    string strPath = System.IO.Path.GetDirectoryName((Assembly.GetExecutingAssembly()).Location);
                    string strUriString = "file://" + System.IO.Path.Combine(strPath, strStartPage);
                    strUriStartPage = strUriString;
                }
                // This method is async void, so exceptions are caught and logged here; the caller
                // cannot observe them.
                await myLoadHttpPageAsync(strUriStartPage);

            }
            catch (Exception ex)
            {
                string strMessage = "Fehler beim Laden der StartSeite " + strUriStartPage;
                // The URL in the message is the one actually tried, which may already be the local
                // fallback.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, strMessage, ex.Message);
            }
        }
        //**********************************************

        private async void myShowNewVersionInfo()
        {
            try
            {
                //Zeitwirtschaft auf neue Version prüfen
                bool bNeueVersion = false;
                // The lambda captures the local and assigns it through the out parameter; it is
                // read only after the await completes.
                await Task.Run(() =>
                {
                    myTaskShowNewVersionInfo(out bNeueVersion);
                });

                // After the await, execution resumes on the UI thread's context, so the text block
                // can be changed directly.
                if (bNeueVersion)
                {
                    //Infotext anzeigen
                    tbDownloadInfo.Text = "Eine neue Version der Zeitwirtschaft ist verfügbar !!!";
                    tbDownloadInfo.Foreground = new SolidColorBrush(Colors.DarkRed);
                    tbDownloadInfo.Background = new SolidColorBrush(Colors.Gold);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //**********************************************

        private void myTaskShowNewVersionInfo(out bool bNeueVersion)
        {
            //Klasse mit zeitaufwändigem Code ausführen

            ClassVersionCheck version = new ClassVersionCheck();
            bNeueVersion = version.doIsNewVersionAvaiable();
        }
        //********************************************************

        /// <summary>
        /// hide script errors
        /// </summary>
        /// <param name="wb"></param>
        private void myHideJsScriptErrors(WebBrowser wb)
        {
            // _axIWebBrowser2 is a non-public field of the WPF WebBrowser that holds the
            // underlying COM browser; both null checks return quietly if it is not found or not
            // yet created.
            var fiComWebBrowser = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2",
                                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;

            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null) return;

            // Sets the COM browser's Silent property through late binding, which suppresses script
            // error dialogs.
            objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objComWebBrowser, new object[] { true });
        }
        //****************************************************

        private async Task myLoadHttpPageAsync(string strUriStartPage, int timeOutInSeconds = 10)
        {
            try
            {
                // Created with count 0 and maximum 1, so WaitAsync waits until a release or the
                // timeout.
                using (SemaphoreSlim semaphore = new SemaphoreSlim(0, 1))
                {
                    try
                    {
                        WebBrowser1.LoadCompleted += (s, e) =>
                        {
                            if (semaphore != null && semaphore.CurrentCount > 0)
                                semaphore.Release();
                        };

                        // Navigate returns immediately, and the load continues asynchronously.
                        WebBrowser1.Navigate(strUriStartPage);

                        // On timeout WaitAsync returns false instead of throwing; the result is
                        // ignored, so the method returns after at most timeOutInSeconds, 10 by
                        // default.
                        await semaphore.WaitAsync(TimeSpan.FromSeconds(timeOutInSeconds));
                    }
                    catch (ObjectDisposedException ex)
                    {
                        // Logged and swallowed, so the load counts as finished.
                        ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    }
                    catch(SemaphoreFullException ex)
                    {
                        ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                        // Rethrown, so the outer catch logs it again and passes it to
                        // myLoadStartPage, which logs it a third time.
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }
        //*********************************************************
        #region Fields

        const string strTestUriHost = "vendor.example";
        #endregion Fields
    }
}
