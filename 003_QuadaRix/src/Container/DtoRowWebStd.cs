namespace QuadaRix.Container
{
    /// <summary>
    /// Plain data holder for one row that joins employee fields with a date, a decimal value and a
    /// text of entries. Several of these fields match columns that the version 5 upgrade adds to
    /// Mitarbeiter. Each property passes straight through to its backing field.
    /// </summary>
    public class DtoRowWebStd
    {
        private long lMaNr;
        private string strMaNNm;
        private string strMaVNm;
        private string strMaMailadrHandwerker;
        private string strMaWebBenutzer;
        /// <summary>
        /// Stays DateTime.MinValue until it is set, because DateTime is a value type.
        /// </summary>
        private System.DateTime dtHZtDt;
        /// <summary>
        /// Decimal value that defaults to 0 when it is not set.
        /// </summary>
        private decimal mDZtStd;
        private string strEintraege;

        public long LMaNr
        {
            get { return this.lMaNr; }
            set { this.lMaNr = value; }
        }

        public string StrMaNNm
        {
            get { return this.strMaNNm; }
            set { this.strMaNNm = value; }
        }

        public string StrMaVNm
        {
            get { return this.strMaVNm; }
            set { this.strMaVNm = value; }
        }

        public string StrMaMailadrHandwerker
        {
            get { return this.strMaMailadrHandwerker; }
            set { this.strMaMailadrHandwerker = value; }
        }

        public string StrMaWebBenutzer
        {
            get { return this.strMaWebBenutzer; }
            set { this.strMaWebBenutzer = value; }
        }

        public System.DateTime DtHZtDt
        {
            get { return this.dtHZtDt; }
            set { this.dtHZtDt = value; }
        }

        public decimal MDZtStd
        {
            get { return this.mDZtStd; }
            set { this.mDZtStd = value; }
        }

        public string StrEintraege
        {
            get { return this.strEintraege; }
            set { this.strEintraege = value; }
        }
    }
}
