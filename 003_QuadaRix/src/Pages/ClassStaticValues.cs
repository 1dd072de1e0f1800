namespace QuadaRix.Pages
{
    /// <summary>
    /// Zustände, die für die ganze Sitzung über die Seiten hinweg gelten
    /// </summary>
    static class ClassStaticValues
    {
        /// <summary>
        /// true, solange eine Seite ungespeicherte Änderungen hat; MainWindow zeigt dann nur den Speicher-Hinweis
        /// </summary>
        static bool bDataChanged = false;
        public static bool BDataChanged
        {
            get { return bDataChanged; }
            set { bDataChanged = value; }
        }

        /// <summary>
        /// true, sobald die Outlook-Kontakte in dieser Sitzung einmal geladen wurden
        /// </summary>
        static bool bOutlookKontakteLoaded = false;
        public static bool BOutlookKontakteLoaded
        {
            get { return bOutlookKontakteLoaded; }
            set { bOutlookKontakteLoaded = value; }
        }
    }
}
