namespace QuadaRix.Container
{
    /// <summary>
    /// Plain data holder for MySQL database settings: a number (LKdNr), server name, database name,
    /// user, password, a count of web users, and a flag for no web use. Each property reads and
    /// writes its backing field directly, with no checks.
    /// </summary>
    public class DtoMySql
    {
        private long lKdNr;
        private string strDatenbankServerName;
        private string strDatenbankName;
        private string strDatenbankNutzer;
        private string strDatenbankPasswort;
        /// <summary>
        /// Declared as int despite its 'l' prefix, and the LAnzWebBenutzer property is int as well.
        /// </summary>
        private int lAnzWebBenutzer;
        /// <summary>
        /// Defaults to false until it is set.
        /// </summary>
        private bool bKeineWebBenutzung;

        public long LKdNr
        {
            get { return this.lKdNr; }
            set { this.lKdNr = value; }
        }

        public string StrDatenbankServerName
        {
            get { return this.strDatenbankServerName; }
            set { this.strDatenbankServerName = value; }
        }

        public string StrDatenbankName
        {
            get { return this.strDatenbankName; }
            set { this.strDatenbankName = value; }
        }

        public string StrDatenbankNutzer
        {
            get { return this.strDatenbankNutzer; }
            set { this.strDatenbankNutzer = value; }
        }

        public string StrDatenbankPasswort
        {
            get { return this.strDatenbankPasswort; }
            set { this.strDatenbankPasswort = value; }
        }

        public int LAnzWebBenutzer
        {
            get { return this.lAnzWebBenutzer; }
            set { this.lAnzWebBenutzer = value; }
        }

        public bool BKeineWebBenutzung
        {
            get { return this.bKeineWebBenutzung; }
            set { this.bKeineWebBenutzung = value; }
        }
    }
}
