/*
 * Holds the connection data for the MySQL database of the web time tracking, plus a caller tag, a
 * customer number and the export selection. Every member is a plain get/set property with no
 * checks. ClassWebImportExport reads the connection values each time it opens a connection, and
 * reads the selection when it exports.
 */
namespace drarorel
{
    /// <summary>
    /// Anmeldedaten der MySQL-Datenbank der Web-Zeitwirtschaft und die Auswahl für den Export.
    /// </summary>
    public class ClassDtoWeb
    {
        /// <summary>
        /// myOpenMySql copies these four values into a MySqlConnectionStringBuilder on every call.
        /// Nothing checks them here, so a missing value only shows up when con.Open fails.
        /// </summary>
        private string strDatenbankServerName;
        private string strDatenBankName;
        private string strDatenbankNutzer;
        private string strDatenbankPasswort;
        /// <summary>
        /// Kennung des Aufrufers, z.B. "AUFRUFER_QUADARIX".
        /// </summary>
        private string strAufrufendesProgramm;
        private long lKndNr;
        /// <summary>
        /// DoEmptyAndFillMySqlTables reads the Where and Join strings from this object without
        /// testing it first, so it must be set before an export.
        /// </summary>
        private ClassDtoWebImportExport dtoWebImportExport;

        public string StrDatenbankServerName
        {
            get { return this.strDatenbankServerName; }
            set { this.strDatenbankServerName = value; }
        }

        public string StrDatenBankName
        {
            get { return this.strDatenBankName; }
            set { this.strDatenBankName = value; }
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

        public string StrAufrufendesProgramm
        {
            get { return this.strAufrufendesProgramm; }
            set { this.strAufrufendesProgramm = value; }
        }

        public long LKndNr
        {
            get { return this.lKndNr; }
            set { this.lKndNr = value; }
        }

        public ClassDtoWebImportExport DtoWebImportExport
        {
            get { return this.dtoWebImportExport; }
            set { this.dtoWebImportExport = value; }
        }
    }
}
