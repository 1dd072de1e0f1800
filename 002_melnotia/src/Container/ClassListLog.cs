using System;
using System.Collections.Generic;
using System.Data.OleDb;


namespace melnotia.Container
{
    /// <summary>
    /// Base class that keeps a progress log and an error log. Subclasses add to the protected lists
    /// directly.
    /// </summary>
    public class ClassListLog
    {
        protected List<String> listLog = null;
        protected List<String> errLog = null;

        /*---------------------------------------------------------------------
         * Funktion:    public ClassListLog()
         *
         * Beschreibung: Konstruktor
         *
         * Erstellt am  03.04.09
         *---------------------------------------------------------------------*/
        public ClassListLog()
        {
            this.listLog = new List<string>();
            this.errLog = new List<string>();
        }

        /*---------------------------------------------------------------------
         * Funktion:    public List<string> doGetLog()
         *
         * Beschreibung: Liefert die Liste mit dem Inhalt des Loggings.
         *
         * Erstellt am  03.04.09
         *---------------------------------------------------------------------*/
        public List<String> doGetLog()
        {
            // The caller gets a copy, and then the internal list is cleared, so every entry is
            // returned only once.
            List<String> listReturn = new List<string>();
            foreach (String strLog in this.listLog)
            {
                listReturn.Add(strLog);
            }
            this.listLog.Clear();

            return listReturn;
        }


        /*---------------------------------------------------------------------
         * Funktion:    public List<string> doGetErrLog()
         *
         * Beschreibung: Liefert die Liste mit dem Inhalt des Error-Loggings.
         *
         * Erstellt am  03.04.09
         *---------------------------------------------------------------------*/
        public List<String> doGetErrLog()
        {
            // Same rule as doGetLog: copy the entries, then clear. A second call returns an empty
            // list.
            List<String> listReturn = new List<string>();
            foreach (String strLog in this.errLog)
            {
                listReturn.Add(strLog);
            }
            this.errLog.Clear();

            return listReturn;
        }
    }
}
