/*
 * Shows message boxes and ends the application, closing database connections and the logger before
 * either a WPF shutdown or an immediate process kill.
 */
using System.Diagnostics;
using System.Windows;
using QuadaRix.db;


namespace QuadaRix
{
    internal class ClassStaticMsg
    {
        /// <summary>
        /// Meldung in MessageBox ausgeben mit block
        /// </summary>
        /// <param name="strMsg"></param>

        public static void doMessage( string strMsg )
        {
            MessageBox.Show( strMsg, "Unerwarteter Fehler" );
        }


        public static void doMessage( string strMsg, string strDlgHeader )
        {
            MessageBox.Show( strMsg, strDlgHeader );
        }


        /// <summary>
        /// Methoden
        /// </summary>

        public static void doAppShutDown()
        {
            ClassStaticDB.closeAllConnections();
            ClassLogger.Close();

            // Application.Current is null when no WPF application is running; then only the
            // cleanup runs.
            if ( Application.Current != null )
            {
                Application.Current.Shutdown();
            }
        }

        public static void doKillApplication()
        {
            ClassLogger.Close();
            ClassStaticDB.closeAllConnections();
            // Kill stops the process at once and skips WPF shutdown handling, so the cleanup must
            // come first.
            Process.GetCurrentProcess().Kill();
        }
    }
}
