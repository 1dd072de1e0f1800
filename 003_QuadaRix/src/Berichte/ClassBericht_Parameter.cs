/*
 * Holds the settings that a report page collects before a report is built. One class wraps a
 * mutable struct whose private fields are exposed through pass-through properties. Alongside it
 * sit enums for the selection key, sort orders and report type, plus an employee number/name pair.
 * The constructor stores the report name and sets a few defaults; callers then assign further
 * values through the public satz field. Because satz is a field and not a property, an assignment
 * such as paramBericht.satz.DtDatumVon changes the stored struct itself, whereas copying satz into
 * a local variable produces an independent copy.
 */
using System;
using System.Collections.Generic;

namespace QuadaRix.Berichte
{
    public class ClassBericht_Parameter
    {
        /// <summary>
        /// Public field rather than property, so member assignments through it reach the stored
        /// struct instead of a temporary copy.
        /// </summary>
        public s_paramBericht satz;

        /// <summary>
        /// A freshly zeroed struct holds the first member here (enu_key_kd_nr), since enum fields
        /// start at 0.
        /// </summary>
        public enum e_key
        {
            enu_key_kd_nr,
            enu_key_auft_nr,
            enu_key_alles,
            enu_key_ma_nr
        }

        /// <summary>
        /// A new parameter set defaults to enu_sort_auftnr, the member with value 0.
        /// </summary>
        public enum e_sort_soll_ist
        {
            enu_sort_auftnr,
            enu_sort_auftbez,
            enu_sort_kd_nname,
            enu_sort_ruhende_auft
        }

        /// <summary>
        /// A new parameter set defaults to enu_bericht_normal, the member with value 0.
        /// </summary>
        public enum e_typ_soll_ist
        {
            enu_bericht_normal,
            enu_bericht_oberauftrag,
            enu_bericht_beide,
            enu_bericht_mitarbeiter
        }

        /// <summary>
        /// A new parameter set defaults to enu_sort_datum, the member with value 0.
        /// </summary>
        public enum e_sort_std_nachweis
        {
            enu_sort_datum,
            enu_sort_monat,
            enu_sort_arbgang,
            enu_sort_kostenstelle,
            enu_sort_mitarbeiter
        }

        /// <summary>
        /// Plain value pair of employee number and name, used as the element type of
        /// lstMitarbeiterListe.
        /// </summary>
        public struct s_Mitarbeiter_Nr_Name
        {
            public long lMaNr;
            public string strName;
        }

        /// <summary>
        /// The report name passed in becomes StrNameBericht; every other value not set here keeps
        /// its struct default until the caller assigns it.
        /// </summary>
        public ClassBericht_Parameter(string strBericht)
        {
            // Zeroes every field: strings and lists null, numbers 0, dates DateTime.MinValue,
            // bools false, enums their first member.
            satz = new s_paramBericht();
            satz.StrNameBericht = strBericht;
            // Already null after the line above; written out to show that no employee list is
            // preset.
            satz.lstMitarbeiterListe = null;
            // Only these two flags start as true; every other bool in the struct starts as false.
            satz.BSummePerAuftrag = true;
            satz.BStdBewertet = true; // Soll/Ist-bewertete Std.
        }

        /// <summary>
        /// Value type: assigning it to another variable or passing it by value copies all fields,
        /// so changes to the copy do not reach satz.
        /// </summary>
        public struct s_paramBericht
        {
            /// <summary>
            /// Exposed through listStrParamListe; stays null until a caller assigns a list.
            /// </summary>
            List<string> paramListe;
            bool bDrucken_in_Hochformat;          // Satein Hochformat/Querformat
            string strNameBericht;                // Dateiname des Berichtes
            string strQryBericht_TAft;            // Abfragetext für den Bericht oder bei Berichtstyp MITARBEITER: es wird der Monat übergeben
            string strQryBericht_TUnterAft;       // Abfragetext für den Bericht zu einem Unterauftrag
            long lKdNr;                           // Kundennummer
            string strAuftNr;                     // AuftragsNummer
            long lMaNr;                           // DB-Mitarbeiter-Nr
            string lMaName;                       // Auswertung für 1 o. mehrere Mitarbeiter
            short iPeriodenVorher;                // 0=aktventzeiten, > 0 ist die Anzahl der Perioden die vor den aktuellen Berientszeitraum betrachtet werden
            DateTime dtDatumVon;                  // Soll von
            DateTime dtDatumBis;                  // Soll bis
            e_key eKey;                           // nach welchem Schlüssel soll selektiert werden
            e_sort_soll_ist eSollIst_Sortierung;  // wonach soll die Sortierung stattfinden
            bool bBemerkungsFeldAnzeigen;         // ja oder nein
            e_typ_soll_ist eTypSollIst;           // Normalbericht, Oberauftrag oder beide
            bool bEinzelnachweis;                 // true = ja, pro Auft. soll Std-Nachw. ausgedruckt werden
            string strWocheNr;                    // bei Std-Nachweis, Bericht per Woche

            bool bSummePerAuftrag;                // Soll/Ist: Summe per Oberauftrag
            bool bStdBewertet;                    // Nachweis: Soll/Ist-bewertete Std.

            e_sort_std_nachweis eStdNachweis_Sortierung;
            /// <summary>
            /// Public field with no property; null after construction, so readers must handle the
            /// null case.
            /// </summary>
            public List<s_Mitarbeiter_Nr_Name> lstMitarbeiterListe;

            /// <summary>
            /// Public field with no property; false unless a caller sets it.
            /// </summary>
            public bool bBerichtAlsDiagram;

            /// <summary>
            /// Like every property below, this only reads or writes its field; nothing checks
            /// values, so for example a DtDatumBis earlier than DtDatumVon is accepted.
            /// </summary>
            public bool BDrucken_in_Hochformat
            {
                get => bDrucken_in_Hochformat;
                set => bDrucken_in_Hochformat = value;
            }

            public string StrNameBericht
            {
                get => strNameBericht;
                set => strNameBericht = value;
            }

            public string StrQryBericht_TAft { get => strQryBericht_TAft; set => strQryBericht_TAft = value; }
            public long LKdNr { get => lKdNr; set => lKdNr = value; }
            public string StrAuftNr { get => strAuftNr; set => strAuftNr = value; }
            public long LMaNr { get => lMaNr; set => lMaNr = value; }
            public string LMaName { get => lMaName; set => lMaName = value; }
            public short IPeriodenVorher { get => iPeriodenVorher; set => iPeriodenVorher = value; }
            public DateTime DtDatumVon { get => dtDatumVon; set => dtDatumVon = value; }
            public DateTime DtDatumBis { get => dtDatumBis; set => dtDatumBis = value; }
            public e_key EKey { get => eKey; set => eKey = value; }
            public e_sort_soll_ist ESollIst_Sortierung { get => eSollIst_Sortierung; set => eSollIst_Sortierung = value; }
            public e_sort_std_nachweis EStdNachweis_Sortierung { get => eStdNachweis_Sortierung; set => eStdNachweis_Sortierung = value; }
            public bool BemerkungsFeldAnzeigen { get => bBemerkungsFeldAnzeigen; set => bBemerkungsFeldAnzeigen = value; }
            public bool BEinzelnachweis { get => bEinzelnachweis; set => bEinzelnachweis = value; }
            public string StrWocheNr { get => strWocheNr; set => strWocheNr = value; }
            /// <summary>
            /// Returns and stores the list reference itself, so changes made through the returned
            /// list show up in the struct.
            /// </summary>
            public List<string> listStrParamListe { get => paramListe; set => paramListe = value; }
            public e_typ_soll_ist ETypSollIst { get => eTypSollIst; set => eTypSollIst = value; }
            public bool BSummePerAuftrag { get => bSummePerAuftrag; set => bSummePerAuftrag = value; }
            public bool BStdBewertet { get => bStdBewertet; set => bStdBewertet = value; }
            public string StrQryBericht_TUnterAft { get => strQryBericht_TUnterAft; set => strQryBericht_TUnterAft = value; }
        }
    }
}
