namespace drarorel
{
    /// <summary>
    /// Auswahl der Zeilen, die in die Web-Datenbank exportiert werden. Die Bedingungen sind
    /// Access-SQL und werden auf der lokalen Datenbank ausgewertet.
    /// </summary>
    public class ClassDtoWebImportExport
    {
        private long lKndNr;
        private string strWhere_TAft;
        private string strWhere_TKnd;
        private string strWhere_TMa;
        /// <summary>
        /// Join von StdZtl auf TAft: nur Stunden zu exportierten Aufträgen.
        /// </summary>
        private string strJoin_TStdZtl;

        public long LKndNr
        {
            get { return this.lKndNr; }
            set { this.lKndNr = value; }
        }

        public string StrWhere_TAft
        {
            get { return this.strWhere_TAft; }
            set { this.strWhere_TAft = value; }
        }

        public string StrWhere_TKnd
        {
            get { return this.strWhere_TKnd; }
            set { this.strWhere_TKnd = value; }
        }

        public string StrWhere_TMa
        {
            get { return this.strWhere_TMa; }
            set { this.strWhere_TMa = value; }
        }

        public string StrJoin_TStdZtl
        {
            get { return this.strJoin_TStdZtl; }
            set { this.strJoin_TStdZtl = value; }
        }
    }
}
