/*
 * Wraps the application's Settings.Default store behind one enum, so callers read and write
 * options as strings through doSetValue and doGetValue. Two parallel switch statements map each
 * handled enum member to a settings property. Most map one to one, but a few are renamed, get a
 * default or are held constant along the way. Flags are stored as "1" for on. doGetBooleanValue,
 * doGetValueJaNein and getOptionen all build on doGetValue, so changing one mapping there reaches
 * every one of those callers. Failures are logged through ClassLogger and turned into false or an
 * empty string instead of being thrown; getOptionen assembles the read-only list of current
 * options for display.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using QuadaRix.db;
using QuadaRix.Properties;

namespace QuadaRix
{
    /// <summary>
    /// All members are static and the constructor is private, so the class is used only through its
    /// static methods and cannot be instantiated from outside.
    /// </summary>
    class ClassSettings
    {
        /// <summary>
        /// Keys for the stored options. SollIstUnprodNicht, StdErfassenNeu, KdAendern,
        /// AuftragAendern and BerichtMaStd_SortArbGang have no case in doSetValue or doGetValue, so
        /// setting them returns false and reading them returns an empty string. A new member needs
        /// a case in both switches before it can be stored and read.
        /// </summary>
        public enum enumSetting
        {
            BerLeistung ,
            SollIstSortierung ,
            SollIstUnprodNicht ,
            SollIst_BerichtsTyp ,

            LastUser ,
            PlzLand ,

            StdErfassen ,
            StdEingabenBehalten ,
            StdErfassenAktualisieren ,

            KdTabelleLaden ,

            OrdnerDatensicherung ,

            AuftragsNrVorschlagen ,
            StdAuftragGeschlossenSeit ,

            PasswortLaenge ,

            DruckSchwarzWeiss ,

            ErfassungAusgeschiedeneMa ,

            LetzteSicherungAm ,
            SicherungsIntervall ,

            StdDatumswechsel ,
            WochenStdTageAnzeigen ,

            BemerkungsFeldAnzeigen ,

            KdAendern ,
            AuftragAendern ,
            
            StdErfassenNeu ,

            DruckenRahmen ,

            Schriftart ,

            NichtErfasstAnzeigen ,

            OrdnerCsvExport ,
            Trennzeichen ,
            Schriftgroesse ,
            OutlookSchnittstelle ,
            EinzelnachweisSortierung ,  // enthält Arbeitsgang oder Taetigkeitsbereich

            BerichtOffeneAftAbDatum ,
            BerichtMaStdOffeneAftSummeAFtNr,
            MaMultipleAuswahlAbDatum ,
            BerichtMaStd_SortArbGang,
            BerichtMaStd_SelektionAuft,
            BerichtMaStd_StdBewertet,

            AnzTageVorAusscheidung ,
            AusgeschiedeneMaInBerichtAnzeigen ,


            Hinweis_Gesehen_MitarbeiterStunden ,
            Hinweis_Gesehen_Monatsbericht ,
            Hinweis_Gesehen_Multiple_Auswahl ,

            AuftragsNrJuengste,
            StdTagesarbeitszeit
        }

        // ***************************************************************


        /// <summary>
        /// Constructors
        /// </summary>

        private ClassSettings()
        {
        }


        /// <summary>
        /// Update-FLAG auf true bzw. false setzen
        /// </summary>

        public static void doSetUpdateFlag()
        {
            // UpdateSettings acts as a one-shot flag. While it is true, Upgrade from
            // ApplicationSettingsBase carries earlier stored values into the current settings. The
            // flag is then cleared and saved so later calls skip the block. Without the Save, the
            // cleared flag would not persist.
            if (Settings.Default.UpdateSettings)
            {
                Settings.Default.Upgrade();
                Settings.Default.UpdateSettings = false;
                Settings.Default.Save();
            }
        }




        /// <summary>
        /// Daten in der Konfdatei ändern
        /// </summary>
        /// <returns></returns>

        public static bool doSetValue( enumSetting param, string strValue )
        {
            // Null and empty values are refused before any mapping, so no setting can be cleared
            // through this method; the caller gets false.
            if ( string.IsNullOrEmpty( strValue ) )
            {
                return false;
            }

            try
            {
                short iDummy;
                bool bIstZahl = true;
                string strDummy = string.Empty;

                // The parse result is only consulted for BerLeistung. TryParse accepts whole
                // numbers in the short range, so "6" passes, while "abc", "1.5" or "40000" leave
                // bIstZahl false and the value is refused.
                if ( !short.TryParse( strValue, out iDummy ) )
                {
                    bIstZahl = false;
                    iDummy = 0;
                }

                switch ( param )
                {
                    case enumSetting.BerLeistung:
                        if ( !bIstZahl )
                        {
                            return false;
                        }

                        // Stored under MonateLeistungsbericht. This is the only key whose value is
                        // checked; every other key accepts any non-empty text.
                        Settings.Default.MonateLeistungsbericht = strValue;
                        break;

                    
                    case enumSetting.LastUser:
                        Settings.Default.LastUser = strValue;
                        break;
                    

                    case enumSetting.SollIstSortierung:
                        Settings.Default.SollIstSortierung = strValue;
                        break;

                    case enumSetting.SollIst_BerichtsTyp:
                        Settings.Default.SollIst_BerichtsTyp = strValue;
                        break;


                    case enumSetting.PlzLand:
                        Settings.Default.PlzLand = strValue;
                        break;


                    case enumSetting.StdErfassen:
                        Settings.Default.StdErfassen = strValue;
                        break;

                    case enumSetting.KdTabelleLaden:
                        Settings.Default.KdTabelleLaden = strValue;
                        break;

                    case enumSetting.StdEingabenBehalten:
                        Settings.Default.StdEingabenBehalten = strValue;
                        break;

                    case enumSetting.StdErfassenAktualisieren:
                        Settings.Default.StdErfassenAktualisieren = strValue;
                        break;


                    case enumSetting.AuftragsNrVorschlagen:
                        Settings.Default.AuftragsNrVorschlagen = strValue;
                        break;
                        
                        
                    case enumSetting.AuftragsNrJuengste:
                        Settings.Default.AuftragsNrJuengste = strValue;
                        break;


                    case enumSetting.StdAuftragGeschlossenSeit:
                        Settings.Default.StdAuftragGeschlossenSeit = strValue;
                        break;


                    case enumSetting.PasswortLaenge:
                        Settings.Default.PasswortLaenge = strValue;
                        break;


                    case enumSetting.OrdnerDatensicherung:
                        Settings.Default.OrdnerDatensicherung = strValue;
                        break;


                    case enumSetting.DruckSchwarzWeiss:
                        Settings.Default.DruckSchwarzWeiss = strValue;
                        break;


                    case enumSetting.ErfassungAusgeschiedeneMa:
                        Settings.Default.ErfassungAusgeschiedeneMa = strValue;
                        break;


                    case enumSetting.LetzteSicherungAm:
                        Settings.Default.LetzteSicherungAm = strValue;
                        break;


                    case enumSetting.SicherungsIntervall:
                        Settings.Default.SicherungsIntervall = strValue;
                        break;


                    case enumSetting.StdDatumswechsel:
                        Settings.Default.StdDatumswechsel = strValue;
                        break;
                    

                    case enumSetting.WochenStdTageAnzeigen:
                        Settings.Default.WochenStdTageAnzeigen = strValue;
                        break;


                    case enumSetting.BemerkungsFeldAnzeigen:
                        // BemerkungsFeldAnzeigen is stored in the SollIstBemerkung property, and
                        // doGetValue reads that same property, so both switches must change
                        // together.
                        Settings.Default.SollIstBemerkung = strValue;
                        break;


                    case enumSetting.OutlookSchnittstelle:
                        Settings.Default.OutlookSchnittstelle = strValue;
                        break;


                    case enumSetting.DruckenRahmen:
                        Settings.Default.DruckenRahmen = strValue;
                        break;


                    case enumSetting.Schriftart:
                        Settings.Default.Schriftart = strValue;
                        break;


                    case enumSetting.Schriftgroesse:
                        Settings.Default.Schriftgroesse = strValue;
                        break;


                    case enumSetting.NichtErfasstAnzeigen:
                        Settings.Default.NichtErfasstAnzeigen = strValue;
                        break;


                    case enumSetting.OrdnerCsvExport:
                        Settings.Default.OrdnerCsvExport = strValue;
                        break;


                    case enumSetting.Trennzeichen:
                        Settings.Default.Trennzeichen = strValue;
                        break;

                    case enumSetting.EinzelnachweisSortierung:
                        Settings.Default.EinzelnachweisSortierung = strValue;
                        break;

                    // Write-once rule: the date is stored only while the setting is still empty,
                    // so a later call keeps the first start date. The method still saves and
                    // returns true in that case, so true does not mean the value changed.
                    case enumSetting.BerichtOffeneAftAbDatum:

                        // ist bereits ein eintrag vorhanden und versucht der user einen Änderung des zeitstempels?
                        // dann nicht erlauben

                        string strInfo = doGetValue( enumSetting.BerichtOffeneAftAbDatum );

                        if ( string.IsNullOrEmpty( strInfo ) )
                        {
                            Settings.Default.BerichtOffeneAftAbDatum = strValue;
                        }
                        break;

                    // Same write-once rule as BerichtOffeneAftAbDatum; getOptionen later passes
                    // this key to ClassTool.doRestTageLizenzVorhanden.
                    case enumSetting.MaMultipleAuswahlAbDatum:

                        // ist bereits ein eintrag vorhanden und versucht der user einen Änderung des zeitstempels?
                        // dann nicht erlauben

                        string strInfo2 = doGetValue( enumSetting.MaMultipleAuswahlAbDatum );

                        if ( string.IsNullOrEmpty( strInfo2 ) )
                        {
                            Settings.Default.MaMultipleAuswahlAbDatum = strValue;
                        }
                        break;

                    case enumSetting.BerichtMaStdOffeneAftSummeAFtNr:
                        Settings.Default.BerichtMaStdOffeneAftSummeAFtNr = strValue;
                        break;

                    case enumSetting.BerichtMaStd_StdBewertet:
                        Settings.Default.BerichtMaStd_StdBewertet = strValue;
                        break;
                    
                    case enumSetting.BerichtMaStd_SelektionAuft:
                        Settings.Default.BerichtMaStd_SelektionAuft = strValue;
                        break;

                    case enumSetting.AnzTageVorAusscheidung:
                        Settings.Default.AnzTageVorAusscheidung = strValue;
                        break;

                    case enumSetting.AusgeschiedeneMaInBerichtAnzeigen:
                        Settings.Default.AusgeschiedeneMaInBerichtAnzeigen = strValue;
                        break;

                    case enumSetting.Hinweis_Gesehen_MitarbeiterStunden:
                        Settings.Default.Hinweis_Gesehen_MitarbeiterStunden = strValue;
                        break;

                    case enumSetting.Hinweis_Gesehen_Monatsbericht:
                        Settings.Default.Hinweis_Gesehen_Monatsbericht = strValue;
                        break;

                    case enumSetting.Hinweis_Gesehen_Multiple_Auswahl:
                        Settings.Default.Hinweis_Gesehen_Multiple_Auswahl = strValue;
                        break;

                    case enumSetting.StdTagesarbeitszeit:
                        Settings.Default.StdTagesarbeitszeit = strValue;
                        break;



                    // Keys without a case land here and return false before Save, so nothing is
                    // written.
                    default:
                        return false;
                }

                // One Save after the switch persists whichever property was set. The write-once
                // cases reach it too, even when they assigned nothing.
                Settings.Default.Save();
            }
            catch ( Exception ex )
            {
                // Any failure while assigning or saving is logged and reported as false. An
                // assignment made before a failing Save remains in memory on Settings.Default.
                ClassLogger.Log( "ClassSettings.doSetValue()", MethodBase.GetCurrentMethod().Name, ex.Message );
                return false;
            }

            return true;
        }


        /// <summary>
        /// Standardwerte
        /// </summary>
        /// <returns></returns>

        public static void doSetValueDefaults()
        {
            try
            {
                // Overwrites the print and display options with fixed values, whatever was stored
                // before. The font values match the fallbacks in doGetSchriftart and
                // doGetSchriftgroesse.
                Settings.Default.Schriftart = "Verdana";
                Settings.Default.Schriftgroesse = "12";
                Settings.Default.DruckenRahmen = "RahmenJa";

                // Flags use "0" for off. Readers treat only "1" as on, so any other text would
                // also read as off.
                Settings.Default.DruckSchwarzWeiss = "0";   // false
                Settings.Default.KdTabelleLaden = "0";      // false
                Settings.Default.OutlookSchnittstelle = "0";
                Settings.Default.EinzelnachweisSortierung = "Arbeitsgang";

                // Saved once at the end. If an assignment or the Save throws, the error is only
                // logged and the caller is not told.
                Settings.Default.Save();
            }
            catch ( Exception ex )
            {
                ClassLogger.Log( "ClassSettings.doSetValueDefaults()", MethodBase.GetCurrentMethod().Name, ex.Message );
            }
        }


        /// <summary>
        /// BooleanWert zurückgeben
        /// </summary>
        /// <returns></returns>

        public static bool doGetBooleanValue( enumSetting param )
        {
            try
            {
                // doGetValue returns an empty string for unmapped keys and after its own errors,
                // which falls through to false. Only the exact text "1" is true; "true", " 1" or
                // "J" all give false.
                string strValue = doGetValue( param );

                if ( strValue.Length > 0 )
                {
                    if ( strValue.Equals( "1" ) )
                    {
                        return true;
                    }
                }
            }
            catch ( Exception ex )
            {
                // An exception here, such as a null value reaching Length, is logged and also
                // shown in a modal message box before false is returned.
                ClassLogger.Log( "doGetBooleanValue()", MethodBase.GetCurrentMethod().Name, ex.Message );
                ClassStaticMsg.doMessage( ex.Message, "Unerwarteter Fehler" );
            }

            return false;
        }



        /// <summary>
        /// StringWert zurückgeben
        /// </summary>

        public static string doGetSchriftart()
        {
            // Falls back to "Verdana" when the stored value is empty, which also covers doGetValue
            // returning an empty string after an error.
            string strKey = doGetValue( enumSetting.Schriftart );

            if ( string.IsNullOrEmpty( strKey ) )
            {
                return "Verdana";
            }

            return strKey;
        }

        public static string doGetSchriftgroesse()
        {
            // Same fallback pattern as doGetSchriftart, with "12". The size is returned as a
            // string.
            string strKey = doGetValue( enumSetting.Schriftgroesse );

            if ( string.IsNullOrEmpty( strKey ) )
            {
                return "12";
            }

            return strKey;
        }


        /// <summary>
        /// Sonderfall
        /// Ma-Stunden-Bericht / Litus-Lizenz
        /// </summary>
        /// <returns></returns>

        public static string doGetAnzTageVorAusscheidung()
        {
            // The stored AnzTageVorAusscheidung setting is not read here; the day count depends
            // only on this license check and the AusgeschiedeneMaInBerichtAnzeigen flag.
            bool bIstErlaubt = MultiSelect.ClassViewComboBox_Parameter.isMitarbeiterAnzeigenFuerBericht();
            string strDummy;

            // Both conditions must hold for the long window. Licensed with the flag exactly "1"
            // gives "3650"; licensed with "0", or unlicensed with "1", gives "28".
            string strAusgeschiedeneMitarbeiterAnzeigen = doGetValue( enumSetting.AusgeschiedeneMaInBerichtAnzeigen );

            // sonderfall
            // nur wenn mitarbeiter anzeigen für den ma-stundenbericht lizenziert ist
            // alle ma lesen
            if ( bIstErlaubt && strAusgeschiedeneMitarbeiterAnzeigen.Equals( "1" ) )
            {
                // alle Ma lesen
                strDummy = "3650";      // macht 10 Jahre. denn: 365 x 10
            }
            else
            {
                // letzten 28 Tage lesen
                strDummy = "28";
            }

            if ( string.IsNullOrEmpty( strDummy ) )
            {
                ClassLogger.Log( "ClassSettings.doGetAnzTageVorAusscheidung()", MethodBase.GetCurrentMethod().Name, "Fehler in Settings. (Mitarbeiter ausgeschieden)" );
                return "28";
            }

            return strDummy;
        }


        public static string doGetValueJaNein( enumSetting param )
        {
            // Turns a stored flag into the one-letter form used by getOptionen: "1" gives "J", and
            // anything else, including an empty or unmapped value, gives "N".
            if ( doGetValue( param ).Equals( "1" ) )
            {
                return "J";
            }
            else
            {
                return "N";
            }
        }


        /// <summary>
        /// String
        /// </summary>
        /// <returns></returns>

        public static string doGetValue( enumSetting param )
        {
            // Starts empty, so keys without a case fall through the switch, which has no default
            // branch, and return an empty string.
            string strReturnValue = string.Empty;

            try
            {
                switch ( param )
                {
                    case enumSetting.BerLeistung:
                        strReturnValue = Settings.Default.MonateLeistungsbericht;
                        break;

                    
                    case enumSetting.LastUser:
                        strReturnValue = Settings.Default.LastUser;
                        break;
                    

                    case enumSetting.SollIstSortierung:
                        strReturnValue = Settings.Default.SollIstSortierung;
                        break;

                    case enumSetting.SollIst_BerichtsTyp:
                        strReturnValue = Settings.Default.SollIst_BerichtsTyp;
                        break;

                    case enumSetting.PlzLand:
                        strReturnValue = Settings.Default.PlzLand;
                        break;


                    case enumSetting.StdErfassen:
                        strReturnValue = Settings.Default.StdErfassen;
                        break;

                    case enumSetting.StdEingabenBehalten:
                        strReturnValue = Settings.Default.StdEingabenBehalten;
                        break;

                    case enumSetting.StdErfassenAktualisieren:
                        strReturnValue = Settings.Default.StdErfassenAktualisieren;
                        break;

                    case enumSetting.KdTabelleLaden:
                        strReturnValue = Settings.Default.KdTabelleLaden;
                        break;

                    case enumSetting.AuftragsNrVorschlagen:
                        strReturnValue = Settings.Default.AuftragsNrVorschlagen;
                        break;

                    case enumSetting.AuftragsNrJuengste:
                        strReturnValue = Settings.Default.AuftragsNrJuengste;
                        break;

                    case enumSetting.StdAuftragGeschlossenSeit:
                        // Always returns "1" and does not read
                        // Settings.Default.StdAuftragGeschlossenSeit, so a value written by
                        // doSetValue for this key is never seen by readers such as getOptionen.
                        strReturnValue = "1";
                        break;


                    case enumSetting.PasswortLaenge:
                        strReturnValue = Settings.Default.PasswortLaenge;
                        break;


                    case enumSetting.OrdnerDatensicherung:
                        strReturnValue = Settings.Default.OrdnerDatensicherung;
                        break;


                    case enumSetting.DruckSchwarzWeiss:
                        strReturnValue = Settings.Default.DruckSchwarzWeiss;
                        break;


                    case enumSetting.ErfassungAusgeschiedeneMa:
                        strReturnValue = Settings.Default.ErfassungAusgeschiedeneMa;
                        break;


                    case enumSetting.LetzteSicherungAm:
                        strReturnValue = Settings.Default.LetzteSicherungAm;
                        break;


                    case enumSetting.SicherungsIntervall:
                        strReturnValue = Settings.Default.SicherungsIntervall;
                        break;


                    case enumSetting.StdDatumswechsel:
                        strReturnValue = Settings.Default.StdDatumswechsel;
                        break;


                    case enumSetting.WochenStdTageAnzeigen:
                        strReturnValue = Settings.Default.WochenStdTageAnzeigen;
                        break;


                    case enumSetting.BemerkungsFeldAnzeigen:
                        strReturnValue = Settings.Default.SollIstBemerkung;
                        break;


                    case enumSetting.OutlookSchnittstelle:
                        strReturnValue = Settings.Default.OutlookSchnittstelle;
                        break;


                    case enumSetting.DruckenRahmen:
                        strReturnValue = Settings.Default.DruckenRahmen;
                        break;


                    case enumSetting.Schriftart:
                        strReturnValue = Settings.Default.Schriftart;
                        break;


                    case enumSetting.Schriftgroesse:
                        strReturnValue = Settings.Default.Schriftgroesse;
                        break;


                    case enumSetting.NichtErfasstAnzeigen:
                        strReturnValue = Settings.Default.NichtErfasstAnzeigen;
                        break;


                    case enumSetting.OrdnerCsvExport:
                        strReturnValue = Settings.Default.OrdnerCsvExport;

                        // A blank or whitespace-only path falls back to the user's personal
                        // documents folder from Environment.SpecialFolder.Personal. The fallback
                        // is only returned, not saved, so the stored value stays blank.
                        if ( string.IsNullOrWhiteSpace( strReturnValue ) )
                        {
                            strReturnValue = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
                        }
                        break;


                    case enumSetting.Trennzeichen:
                        strReturnValue = Settings.Default.Trennzeichen;

                        // A blank separator becomes ";" when read, and the default is not written
                        // back. Because IsNullOrWhiteSpace also matches a single space or a tab,
                        // neither can take effect as the separator.
                        if ( string.IsNullOrWhiteSpace( strReturnValue ) )
                        {
                            strReturnValue = ";";
                        }
                        break;

                    case enumSetting.EinzelnachweisSortierung:
                        strReturnValue = Settings.Default.EinzelnachweisSortierung;
                        break;

                    case enumSetting.BerichtOffeneAftAbDatum:
                        strReturnValue = Settings.Default.BerichtOffeneAftAbDatum;
                        break;

                    case enumSetting.MaMultipleAuswahlAbDatum:
                        strReturnValue = Settings.Default.MaMultipleAuswahlAbDatum;
                        break;

                    case enumSetting.BerichtMaStd_StdBewertet:
                        strReturnValue = Settings.Default.BerichtMaStd_StdBewertet;
                        break;

                    case enumSetting.BerichtMaStdOffeneAftSummeAFtNr:
                        strReturnValue = Settings.Default.BerichtMaStdOffeneAftSummeAFtNr;
                        break;
                    
                    case enumSetting.BerichtMaStd_SelektionAuft:
                        strReturnValue = Settings.Default.BerichtMaStd_SelektionAuft;
                        break;

                    case enumSetting.AnzTageVorAusscheidung:
                        strReturnValue = Settings.Default.AnzTageVorAusscheidung;
                        break;

                    case enumSetting.AusgeschiedeneMaInBerichtAnzeigen:
                        strReturnValue = Settings.Default.AusgeschiedeneMaInBerichtAnzeigen;
                        break;

                    case enumSetting.Hinweis_Gesehen_MitarbeiterStunden:
                        strReturnValue = Settings.Default.Hinweis_Gesehen_MitarbeiterStunden;
                        break;

                    case enumSetting.Hinweis_Gesehen_Monatsbericht:
                        strReturnValue = Settings.Default.Hinweis_Gesehen_Monatsbericht;
                        break;

                    case enumSetting.Hinweis_Gesehen_Multiple_Auswahl:
                        strReturnValue = Settings.Default.Hinweis_Gesehen_Multiple_Auswahl;
                        break;

                    case enumSetting.StdTagesarbeitszeit:
                        strReturnValue = Settings.Default.StdTagesarbeitszeit;
                        break;

            }
            }
            catch ( Exception ex )
            {
                // Errors while reading a property are logged and turned into an empty string,
                // which callers such as doGetSchriftart treat like an unset value.
                ClassLogger.Log( "ClassSettings.doGetValue()", MethodBase.GetCurrentMethod().Name, ex.Message );
                return string.Empty;
            }

            return strReturnValue;
        }




        // ********************************************************


        /// <summary>
        /// Optionenliste für die Anzeige zusammenstellen
        /// </summary>

        public static List<s_Optionen> getOptionen()
        {
            // Builds the display rows in a fixed order. Each row is a label padded with tabs plus
            // a value read through doGetValue or doGetValueJaNein. Flag rows show "J" or "N", and
            // the rest show the stored text unchanged.
            List<s_Optionen> liOptionen = new List<s_Optionen>();

            s_Optionen stOption;
            // Both fields are assigned before the try because the catch block adds the struct. C#
            // requires a local struct to be fully assigned before it is used.
            stOption.strInfoName = string.Empty;
            stOption.strInfoText = string.Empty;

            try
            {
                stOption.strInfoName = "Passwortlänge\t\t: ";
                stOption.strInfoText = doGetValue( enumSetting.PasswortLaenge );
                // s_Optionen is a struct, so Add stores a copy. Reusing stOption for the next row
                // leaves rows already in the list unchanged.
                liOptionen.Add( stOption );


                stOption.strInfoName = "Auftrags-Nr. automatisch vorgeben\t: ";
                stOption.strInfoText = doGetValueJaNein( enumSetting.AuftragsNrVorschlagen );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Auftrags-Nr. jüngste\t: ";
                stOption.strInfoText = doGetValue( enumSetting.AuftragsNrJuengste );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Drucken in schwarz-weiß\t: ";
                stOption.strInfoText = doGetValueJaNein( enumSetting.DruckSchwarzWeiss );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Schriftart\t: ";
                stOption.strInfoText = doGetValue( enumSetting.Schriftart );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Schriftgröße\t: ";
                stOption.strInfoText = doGetValue( enumSetting.Schriftgroesse );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Drucken mit Rahmen/Unterstrich/ohne\t: ";
                stOption.strInfoText = doGetValue( enumSetting.DruckenRahmen );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Kunden-Tabelle beim Start laden\t: ";
                stOption.strInfoText = doGetValueJaNein( enumSetting.KdTabelleLaden );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Bericht Ma-Stunden offene Aufträge gültig bis\t: ";

                // One ClassBerechtigung instance answers both license checks below.
                ClassBerechtigung db = new ClassBerechtigung();

                // When the report is licensed, a fixed text replaces the date. Otherwise the row
                // shows the end of the free period counted from the first stored start date, or
                // stays empty if no start date has been recorded yet.
                if (db.istTalribexLizenzBerichtMaStundenJa())
                {
                    stOption.strInfoText = "Unbegrenzt. Der Bericht ist Lizenziert.";
                }
                else
                {
                    string strInfo = doGetValue (enumSetting.BerichtOffeneAftAbDatum);

                    if ( string.IsNullOrEmpty( strInfo ) )
                    {
                        stOption.strInfoText = string.Empty;
                    }
                    else 
                    {
                        // DateTime.Parse uses the current culture; a stored date written under a
                        // different culture can throw here, and the catch then adds an error row
                        // instead of the remaining options. Example: a start of 01.03. plus
                        // iTalribexLizenzTageFrei days gives the shown end date.
                        DateTime dDummy = DateTime.Parse(strInfo).AddDays(ClassKonstanten.iTalribexLizenzTageFrei);
                        stOption.strInfoText = dDummy.ToShortDateString();
                    }
                }

                // Added after the branches, so exactly one row is added, whichever branch set the
                // text.
                liOptionen.Add( stOption );

                stOption.strInfoName = "Monatsbericht - Funktion zur Auswahl mehrere Mitarbeiter ist lizenziert\t: ";

                // Licensed shows "J", and unlicensed with no recorded start date shows empty.
                // Otherwise doRestTageLizenzVorhanden returns the remaining days and, through its
                // out parameter, the date to show. A result of 5 shows "Bis" followed by that
                // date, while 0 or less shows "N".
                if ( db.istTalribexLizenzMonatsberichtMaMultipleAuswahlJa() )
                {
                    stOption.strInfoText = "J";
                }
                else
                {
                    string strInfo = doGetValue( enumSetting.MaMultipleAuswahlAbDatum );

                    if ( string.IsNullOrEmpty( strInfo ) )
                    {
                        stOption.strInfoText = string.Empty;
                    }
                    else
                    {
                        DateTime dLetztesLitusLadeDatum;

                        int iRestTage = ClassTool.doRestTageLizenzVorhanden( out dLetztesLitusLadeDatum, enumSetting.MaMultipleAuswahlAbDatum );

                        // noch gültig
                        if ( iRestTage > 0 )
                        {
                            stOption.strInfoText = $"Bis {dLetztesLitusLadeDatum.ToShortDateString()}";
                        }
                        else
                        {
                            stOption.strInfoText = "N";
                        }
                    }
                }

                liOptionen.Add( stOption );


                stOption.strInfoName = "Einzelnachweis - Sortierung\t: ";
                stOption.strInfoText = doGetValue( enumSetting.EinzelnachweisSortierung );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Leistungsbericht - Anzahl vormonate bewerten\t: ";
                stOption.strInfoText = doGetValue( enumSetting.BerLeistung );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Soll-Ist vergleich - Sortierung\t: ";
                stOption.strInfoText = doGetValue( enumSetting.SollIstSortierung );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Soll-Ist vergleich - Bemerkungsfeld drucken\t: ";
                stOption.strInfoText = doGetValueJaNein( enumSetting.BemerkungsFeldAnzeigen );
                liOptionen.Add( stOption );


                stOption.strInfoName = "Zeiten erfassen - Eingaben behalten\t: ";
                stOption.strInfoText = doGetValueJaNein( enumSetting.StdEingabenBehalten );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Zeiten erfassen - Bearbeitung ausgeschiedenen Ma. erlauben\t: ";
                stOption.strInfoText = doGetValueJaNein( enumSetting.ErfassungAusgeschiedeneMa );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Zeiten erfassen - Beim Ändern Datum Std.Zettel fragen ob sichern?\t: ";
                stOption.strInfoText = doGetValueJaNein( enumSetting.StdDatumswechsel );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Zeiten erfassen für erledigte Aufträge möglich innerhalb Monate\t: ";
                // Shows "1" in every case, because doGetValue returns a constant for
                // StdAuftragGeschlossenSeit.
                stOption.strInfoText = doGetValue( enumSetting.StdAuftragGeschlossenSeit );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Tagesarbeitszeit automatisch einsetzen für Urlaub und Krankheit\t: ";
                stOption.strInfoText = doGetValueJaNein( enumSetting.StdTagesarbeitszeit );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Ein Mitarbeiter gilt als ausgeschieden, sobald er vor mindestens XX Wochen austrat: \t: ";
                // Shows the stored AnzTageVorAusscheidung setting, not the 28 or 3650 days that
                // doGetAnzTageVorAusscheidung returns.
                stOption.strInfoText = doGetValue( enumSetting.AnzTageVorAusscheidung );
                liOptionen.Add( stOption );


                stOption.strInfoName = "Sichern nach Tage\t: ";
                // The backup interval and the last backup date are shown as stored strings,
                // without parsing or formatting.
                stOption.strInfoText = doGetValue( enumSetting.SicherungsIntervall );
                liOptionen.Add( stOption );

                stOption.strInfoName = "Zuletzt gesichert\t: ";
                stOption.strInfoText = doGetValue( enumSetting.LetzteSicherungAm );
                liOptionen.Add( stOption );
            }
            catch ( Exception ex )
            {
                // A failure ends the list early. Rows added before it remain, followed by one
                // error row whose text is the exception message.
                ClassLogger.Log( "ClassSettings.getOptionen()", ex.Message );
                stOption.strInfoName = "Unerwarteter Fehler";
                stOption.strInfoText = ex.Message;
                liOptionen.Add( stOption );
            }

            return liOptionen;
        }


        /// <summary>
        /// Strukturelement für die Optionsausgabe
        /// </summary>

        public struct s_Optionen
        {
            /// <summary>
            /// Label text, including the tab padding and trailing colon set in getOptionen.
            /// </summary>
            public string strInfoName;
            /// <summary>
            /// Value shown after the label: "J" or "N" for flags, otherwise the stored text, which
            /// can be empty.
            /// </summary>
            public string strInfoText;
        }
    }
}
