using System;

namespace melnotia
{
    static class ClassKonstanten
    {
        public const char ampersand = '&';
        /// <summary>
        /// Order number kept when TAft is cleared by Class_Sql_Auftrag.getSqlDelete.
        /// </summary>
        public const string strAuftragsNr_Unproduktiv = "0";
        /// <summary>
        /// Kundennummer für Mandanten eigene Dummy-Kunden
        /// </summary>
        public const long l_KDNR_MANDANT = 0;
        /// <summary>
        /// suffix, zu dem immer "Bst" (oder eine andere in Abhängikeit von Bst-Nummer) 
        /// angehängt werden muss ->
        /// Bauseitig: Verschnitt = 1001Bst10 
        /// Fremdmaterial: 0/9001030400
        /// </summary>
        public static readonly UInt32 lKST_SUFFIX = 1000;
        /// <summary>
        /// suffix, zu dem immer "Bst" (oder eine andere in Abhängikeit von Bst-Nummer) 
        /// angehängt werden muss ->
        /// Bauseitig: Verschnitt = 1001Bst10 
        /// Fremdmaterial: 0/9001030400
        /// </summary>
        public static readonly UInt32 lKST_SUFFIX_M = 9000;
    }//class
}//namespace
