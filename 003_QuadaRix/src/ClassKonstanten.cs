/*
 * Holds the program's shared fixed values: user-facing German texts and report headings,
 * start-argument switches, file names and extensions, sort and selection keys, one-character flag
 * values and numeric limits for work time and printing. Most members are const, so their values
 * are copied into the compiled callers. The few static fields are read at run time and can be
 * reassigned. ClassLogger, for example, compares the second start argument with
 * strArgumentLogdatei to decide whether logging stays visible.
 */
using System;



namespace QuadaRix
{
    /// <summary>
    /// Holds values only and has no methods or instance state; callers read the members through the
    /// class name.
    /// </summary>
    class ClassKonstanten
    {
        // Konstanten
        public const string kDOWNLOAD_INFO = @"Eine neue Version der Zeitwirtschaft ist verfügbar !!!";

        public const string kPC_ML = "PCXA";            // dient als Merker für die Aktivierung von localhost als Datenbankserver
        public const string kPC_LENOVO = "THINKPAD-ENTW";            // dient als Merker für die Aktivierung von localhost als Datenbankserver
        public const string kPC_DG = "PCXB";
        /// <summary>
        /// Starts with a backslash, so plain concatenation onto a folder path keeps the parent
        /// folder, whereas Path.Combine would treat this argument as rooted and drop the first
        /// part.
        /// </summary>
        public const string kPATH_TALRIBEX = @"\Litus_Zeitwirtschaft";
 
        public const string kURI_TALRIBEX = @"anbieter-it.example";

        public const string kDALLABEX_ZIP = @"DallaBex-Datenbanken.zip";

        public const string kUriAngebot = @"https://anbieter-it.example/neue-auswertung-fuer-die-zeitwirtschaft-mitarbeiter-stunden-je-arbeitsgang/";

        public const string kMainWindowTitleText = "Zeitwirtschaft - Test-Zugang ist aktiv";

        public const string kGRP_HDR_WEB_STD = "Stundenzettel vom Web einspielen";

        public const string kDefaultTestDatenbank = "TestZwV2.mdb";
        public const string kTestDbSicherungsOrdner = "TestDatenbank";

        /// <summary>
        /// Windows line break (carriage return plus line feed) used for multi-line text inside a
        /// table cell.
        /// </summary>
        public const string kNEW_LINE_TABLECELL = "\r\n";

        public const string kPLATZHALTER = "$";

        public const string kINI_DATEI = "Zeitwirtschaft-ini.xml";

        public const string kIniAttributAllgemein = "quadarix";

        /// <summary>
        /// Yes/no values are one-letter strings, not bool, and string comparison is case-sensitive
        /// by default, so callers must use exactly these uppercase letters.
        /// </summary>
        public const string kJA = "J";  
        public const string kNEIN = "N";

        /// <summary>
        /// "1" is also the value of kSTUNDENLOHN_JA and strSollIst_KzNachweis, so the meaning of a
        /// "1" depends on which field it is compared against.
        /// </summary>
        public const string kGESEHEN = "1";
        public const string kFRAGE = "Frage";


        public const string kKOMMA = ",";
        public const string kSEMIKOLON = ";"; // Trenner Mitarbeiter aus Sammeleingabe

        /// <summary>
        /// A one-character string, so it can be concatenated into text or passed to string.Split.
        /// </summary>
        public const string kTRENNZ_UNTERAUFT = "#";

        public const string kPRFX_OBERAUFTRAG = "O-";
 
        /// <summary>
        /// The day count is stored as text, so arithmetic needs parsing first; for example,
        /// int.Parse turns "28" into 28.
        /// </summary>
        public const string kANZ_TAGE_VOR_AUSSCHEIDUNG = "28";

        // MySQL für Stundenzettel-Webservice
        public const string kDATENBANK_SERVER_NAME = "mysql.anbieter-db.example";
        public const string kMASTER_DB_NAME = "<DB_NAME>";		
        public const string kMASTER_DB_BENUTZER = "<DB_BENUTZER>";		
        public const string kMASTER_DB_PASSWORT = "<DB_PASSWORT>";		

        public const char kSATZART_2 = '2';                         // nur Briefscan
        public const long kMATRIGGER = 30;
        public const string kSPEICHERN = "Speichern";
        public const string kUEBERNEHMEN = "Übernehmen";

        public const string kUNTER_AUFTRAG_ANLEGEN = "Unterauftrag anlegen";
        public const string kUNTER_AUFTRAG_TEXT_DATAGRID = "Bitte wählen Sie den, zu Ihrem neuen Unterauftrag, passenden Auftrag aus.";

        /// <summary>
        /// kANMELDEN1 ends with a space and kANMELDEN3 begins with one, so kANMELDEN1 + x +
        /// kANMELDEN3 reads "Zeitwirtschaft x - Anmelden".
        /// </summary>
        public const string kANMELDEN1 = "Zeitwirtschaft "; 
        public const string kANMELDEN3 = " - Anmelden";

        // Firmen-Konstanten
        public const string kTALRIBEX_TELEFON = @"01234-5678900";
        public const string kTALRIBEX_EMAIL = @"zeitwirtschaft@anbieter-it.example";
        public const string kTALRIBEX_FIRMEN_NAME = "Beispiel IT & Service, Erika Muster";
        public const string kDUMMY_NAME_FIRMA = "Firmennamen,";

        public const string strFtpToServer = "Datenübertragung PC -> Server";
        public const string strFtpFromServer = "Datenübertragung Server -> PC";


        /// <summary>
        /// Static rather than const, so any code can change it at run time; strProbeLizenzTxt below
        /// keeps its first value after such a change.
        /// </summary>
        public static int iLizenzMonateFrei = 6;
  
        /// <summary>
        /// Static initializers run in declaration order, so iLizenzMonateFrei must stay above this
        /// line or it would be read as 0; with 6 the text is "eine Probelizenz für 6 Monate
        /// kostenlos testen".
        /// </summary>
        public static string strProbeLizenzTxt = "eine Probelizenz für " + iLizenzMonateFrei + " Monate kostenlos testen";

         /// <summary>
         /// The trial length in days is kept as a short, separate from the month count used in
         /// strProbeLizenzTxt.
         /// </summary>
         public static short  iTalribexLizenzTageFrei = 30;

        public const string strLizenzGueltig = "Die Lizenz für die Zeitwirtschaft ist gültig";
        public const string strLizenzEinschraenkung = "Lizenz-Einschränkung";

        public const string strProbeLizenzGueltigBis = "Probelizenz gültig bis ";
        public const string kPrfx_Datenbank = @"Z";
        public const string kPrfx_PLZ_Datenbank = @"PLZ";
        public const string kRahmenJa = "RahmenJa";
        public const string kRahmenUnten = "RahmenUnten";
        public const string kRahmenNein = "RahmenNein";
        public const string strAdmin = "Admin";

        public const string strBenutezrAnlegen = "Benutzer anlegen";
        public const string strPasswortAendern = "Passwort ändern";


        public const long lKeyTestLizenz = 0;

        /// <summary>
        /// These switches are compared literally with command-line arguments; ClassLogger checks
        /// strArgumentLogdatei against position 1 of the parameter array.
        /// </summary>
        public const string strArgumentNichtLaden = "-n";
        public const string strArgumentPLZ = "-plz";
        public const string strArgumentLogdatei = "-L";
        public const string strArgumentTalribex = "-talribex";
        /// <summary>
        /// An int joined to a string is not a compile-time constant, so these two are static
        /// fields; they evaluate to "-80007" and "-80008".
        /// </summary>
        public static string strArgumentBerichtMaStunden = "-" + 80007;
        public static string strArgumentMonatsBerichtMaAuswahl = "-" + 80008;
        public const string strArgumentTest = "-test";
        


        public const string strBackupOrdner = @"Zeitwirtschaft_DatenSicherung";
        /// <summary>
        /// Each extension includes its leading dot, so it can be appended to a base file name or
        /// compared directly with the result of Path.GetExtension.
        /// </summary>
        public const string strExtensionBackup = ".BAK";
        public const string strExtensionDB = ".mdb";
        public const string strExtensionDBaccdb = ".accdb";
        public const string strExtensionCrypto = ".crypto";
        public const string strExtensionZip = ".zip";

        /// <summary>
        /// With an upper bound of 29 here and a lower bound of 100 below, the values 30 to 99 fall
        /// under neither constant.
        /// </summary>
        public const long lKstUnproduktivAbwesendBis = 29;
        public const long lKstProduktivAb = 100;

        /// <summary>
        /// Order numbers are strings: "1" for the first order and "0" for the order whose name and
        /// remark follow.
        /// </summary>
        public const string strAuftragErste = "1";
        public const string strAuftragsNr_Unproduktiv = "0";
        public const string strAuftrag_Unproduktiv = "Unproduktive Zeiten";
        public const string strAuftrag_Bemerkung = "Erfassung aller nicht auftragsbezogenen Anwesenheits- und Abwesenheitsstunden";

        /// <summary>
        /// The hourly-wage flag uses "1"/"0", unlike the "J"/"N" flags above.
        /// </summary>
        public const string kSTUNDENLOHN_JA = "1";
        public const string kSTUNDENLOHN_NEIN = "0";

        public const short iSeitMonate = 1;

        public const short i24Stunden = 24;

        /// <summary>
        /// The leading and trailing spaces let these pieces be joined around numbers, e.g.
        /// strAnzahlStd + 38 + strStunden + strVerteiltAuf + 5 + strArbeitstage gives "Summe
        /// Arbeitszeit: 38 Stunden - verteilt auf 5 Arbeitstage".
        /// </summary>
        public const string strVerteiltAuf = " - verteilt auf ";
        public const string strArbeitstage = " Arbeitstage";
        public const string strAnzahlStd = "Summe Arbeitszeit: ";
        public const string strStunden = " Stunden";

        public const string strUnbekannt = "Unbekannt";

        public const string strNiedersachsen = "radioNiedersachsen";

        public const long l_KDNR_MANDANT = 0; // Kontonummer in Kunden für den Zeitwirtschaftsmandanten

        /// <summary>
        /// Has the same value "J" as kJA.
        /// </summary>
        public const string kSOLTERIA = "J";
        public const string kDALLABEX = "DallaBex";

        public const byte btDefaultZeitFaktor = 1;  //Faktor für Zeitberechnung

        public const byte btWochenArbZeit = 40; //Normale Arbeitszeit
        public const byte btMaxWochenStunden = 168;     // maximale Arbeitzeit/Woche: 7 Tage x 24 Std

        public const string kMITARBEITER_NR = "Mitarbeiter-Nr. "; // wird in Excel-Stundenzettel gebraucht
        
        public const string kSCHRIFTART_DEFAULT = "Verdana";
        /// <summary>
        /// The font size is kept as the text "12", not as a number.
        /// </summary>
        public const string kSchriftgroesse_DEFAULT = "12";

        public const string strKeineDaten = "Keine Daten";
        public const string strSonst = "Sonstige";
        

        public const string strMonatsberichtHdr = "Monatsbericht";


        public const string strGesamtSumme = "Gesamt";
        public const string strSumme = "Summe";
        public const string strSummenZeichen = "Σ";

        public const string strSollIst_Hdr_Ma = "Mitarbeiter-Stunden";
        public const string strSollIst_Hdr = "Soll-Ist-Vergleich am ";

        public const string strAuftragsListe_Hdr = "Auftragsliste";
        public const string strSollIst_Nachweis = "Nachweis";
        public const string strSollIst_KzNachweis = "1";

        /// <summary>
        /// Keys mix lowercase ("auftrag", "kunde") and capitalised ("Arbeitsgang", "Tag")
        /// spellings, so lookups must match the exact case.
        /// </summary>
        public const string strKeySortAuftrag = "auftrag";
        public const string strKeySortAufBez = "bezeichnung";
        public const string strKeySortKd = "kunde";

        public const string strKeyRuhendeAuft = "ruhende";
        public const string strKeySortArbeitsgang = "Arbeitsgang";
        public const string strKeySortKostenstelle = "Kostenstelle";
        public const string strKeySortMitarbeiter = "Mitarbeiter";
        public const string strKeySortTag = "Tag";
        public const string strKeySortMonat = "Monat";

        public const string kSollIst_BerichtNormal = "normal";
        public const string kSollIst_BerichtOberAft = "oberauftrag";
        public const string kSollIst_BerichtBeide = "beide";


        public const string kBerichtMaStd_SelAftAlle = "alle";
        public const string kBerichtMaStd_SelAftOffene = "offene";
        public const string kBerichtMaStd_SelAftAbgerechnet = "abgerechnet";

        public const string strRadioProduktiv = "rdProduktiv";

        public const string strStdNachweis_Hdr = "Stundennachweis für Auftrag Nr. ";
        public const string strStdNachweis = "Stundennachweis";
        public const string strBerichtStdNachweis = "Bericht Stundennachweis";

        public const string strTxtDatum = "Datum: ";
        public const string strTxtFirma = "Firma";
        public const string strTxtFertiggestellt = " fertiggestellt am: ";
        public const string strTxtNichtFertiggestellt = " nicht fertiggestellt";
        public const string strTxtSollStd = " Sollstunden: ";

        public const string strTxtBezeichnung = "Bezeichnung: ";

        public const string strRegieNachweis_Hdr = "Regienachweis für Auftrag Nr. ";
        public const string strBerichtRegieNachweis = "Bericht Regienachweis";
        public const string strRegieNachweis = "Regienachweis";

        public const string strArbGang_Hdr = "Arbeitsgänge vom ";
        public const string strEinzelnachweis_Hdr = "Einzelnachweis vom ";
        public const string strWochenstunden_Hdr = "Wochenstunden ";
        public const string strTxtWoche = ". Woche ";

        public const string kERFASSTE_STD = "Erfaßte Stunden";
        public const string kDIFFERENZ = "Differenz";
        public const string kREGEL_ARBZEIT = "Regel-Arbeitszeit";

        public const string strLeistungsBerechnung_Hdr = "Leistungsberechnung ";
        public const string strKapazitaet_NameBericht = "Kapazitätsauslastung";

        public const long lLimitFor_myDocScrollViewer_3090 = 3090; //eigentlich 3100, aber ab 3090 werden Warnungen ausgegeben (akt. 3090 -> 60.8.0.26954)

        public const short kMaxAnzahlMa = 10;
        public const short kMaxColsDruckbar = 13;

        public const string strUnerwartet = @"Unerwarteter Fehler";
        public const string strHinweis = @"Hinweis";
        public const string strNachricht = @"Nachricht";

        /// <summary>
        /// Seven nines, 9,999,999, which is one below ten million rather than nine million.
        /// </summary>
        public static readonly decimal m9Millionen = 9999999;

        /// <summary>
        /// Ends with a space, so text appended to it stays separated.
        /// </summary>
        public const string strGedrucktAm = "V60-08 150922 - Gedruckt am ";
    }
}
