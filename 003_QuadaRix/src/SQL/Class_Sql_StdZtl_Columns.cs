/*
 * Holds the bare column names and row structs shared by the time sheet table and StdWeb; no method
 * here builds SQL. Class_Sql_StdWeb inherits from this class, puts its own table name in front of
 * these names, and fills s_satz for its insert.
 */
using System;

namespace QuadaRix.SQL {
    /// <summary>
    /// Nur für die Basisfelder von TStdZtl und StdWeb
    /// </summary>
    public class Class_Sql_StdZtl_Columns {
        public const string kID = "ID";
        public const string kHZtMaNr = "HZtMaNr";
        public const string kDZtAftNr = "DZtAftNr";
        public const string kDZtKstNr = "DZtKstNr";
        public const string kDZtNtz = "DZtNtz";
        public const string kDZtStd = "DZtStd";
        public const string kDZtStdB = "DZtStdB";
        public const string kHZtDt = "HZtDt";
        /// <summary>
        /// Class_Sql_StdWeb neither selects nor inserts HZtDtVon or HZtDtBis; they match the
        /// dtHZtDtVon and dtHZtDtBis fields of s_web.
        /// </summary>
        public const string kHZtDtVon = "HZtDtVon";
        public const string kHZtDtBis = "HZtDtBis";
        public const string kAenderungAm = "AenderungAm";
        public const string kDZtabgerufen = "DZtabgerufen";
        public const string kDZnameErfasser = "DZtNameErfasser";
        public const string kDZtneu = "DZtneu";

        /// <summary>
        /// Ist für TStdZtl und StdWeb
        /// </summary>
        public struct s_satz {
            /// <summary>
            /// Class_Sql_StdWeb.getSqlInsert reads keyID, keyAuft, StrDZtNtz, sDZtStd and sWeb; it
            /// does not read keyBisher, dtAuftAbgBericht or dtAenderungAm, and it writes Now() as
            /// the change time.
            /// </summary>
            public s_key_id keyID;
            public s_key_auft keyAuft;
            private string strDZtNtz;
            public s_stunden sDZtStd;
            public s_key_auft_bisher keyBisher;
            public DateTime dtAuftAbgBericht;
            public s_web sWeb;
            public DateTime dtAenderungAm;

            /// <summary>
            /// M-Feld/Ntz
            /// </summary>
            public string StrDZtNtz {
                get {
                    // Null or empty reads as a single blank, unlike the "" of
                    // Class_Sql_OberAuftrag.s_satz, so an inserted row never has an empty DZtNtz.
                    if (string.IsNullOrEmpty(strDZtNtz)) {
                        return " ";
                    } else {
                        return strDZtNtz;
                    }
                }
                set {
                    strDZtNtz = value;
                }
            }
        }

        public struct s_key_auft {
            public long lHZtMaNr;
            public string strDZtAftNr;
            public long lDZtKstNr;
            public DateTime dtHZtDt;
        }

        /// <summary>
        /// Same fields as s_key_auft without lHZtMaNr.
        /// </summary>
        public struct s_key_auft_bisher {
            public string strDZtAftNr;
            public long lDZtKstNr;
            public DateTime dtHZtDt;
        }

        public struct s_key_id {
            public long lID;
        }

        public struct s_stunden {
            /// <summary>
            /// Für Ntz-Spalte
            /// </summary>
            public decimal mDZtStd;
            /// <summary>
            /// Für Sum-Anzeige
            /// </summary>
            public decimal mDZtStdB;
        }

        /// <summary>
        /// getSqlInsert writes every field of this struct except dtHZtDtVon and dtHZtDtBis.
        /// </summary>
        public struct s_web {
            public long lDZtabgerufen;
            public string strDZtNameErfasser;
            public long lDZtneu;
            /// <summary>
            /// Domäne\MaId:Schlüssel für den ZtenWeb-Editor, ist bei DtoRow-Zeilen noch der Windows-Fake-Name
            /// </summary>
            public string strWindowsBenutzer;
            public string strStatus;
            public DateTime dtHZtDtVon;
            public DateTime dtHZtDtBis;
        }
    }
}
