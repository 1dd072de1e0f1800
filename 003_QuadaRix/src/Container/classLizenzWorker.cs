/*
 * Downloads the license XML file for the current license number from a server into the temp
 * folder. It reads the entry whose id attribute matches that number and stores its values as a
 * list of keyed permission records. WorkerMethod and doFtpLizenzData both run myFtpLizenzData,
 * which picks the number, downloads the file and hands it to mySetLizenzData; that method parses
 * it through myReadXml and xmlElementSuchen. On a failed download or an exception,
 * myResetLizenzData writes the date one day before now under key 80002. The temp file is deleted
 * only after the data have been stored.
 */
using QuadaRix.db;
using drarorel;
using gh_lib;
using QuadaRix.SQL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Xml.Linq;
using System.Text;

#pragma warning disable CS8602 // Dereferenzierung eines möglichen Nullverweises.
#pragma warning disable CS8604 // Mögliches Nullverweisargument.

namespace QuadaRix.Container
{
    class ClassLizenzWorker
    {
        public ClassLizenzWorker()
        {

        }

        /* worker class to raise events to the main thread */
        public delegate void OnWorkerMethodCompleteDelegate(String message);

        /* event fired from other thread to main thread */
        public event OnWorkerMethodCompleteDelegate OnWorkerComplete;
        /// <summary>
        /// Background entry point: the bool from myFtpLizenzData is discarded, so OnWorkerComplete
        /// fires with the same message whether the fetch succeeded or not. Exceptions, including
        /// any thrown by event handlers, are only logged and not passed on.
        /// </summary>
        public void WorkerMethod()
        {
            try
            {
                /* do what ever on this thread */
                myFtpLizenzData();
                OnWorkerComplete("The processing is complete");
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Synchronous entry point that returns myFtpLizenzData's success flag to the caller
        /// instead of raising an event.
        /// </summary>
        public bool doFtpLizenzData()
        {
            return myFtpLizenzData();
        }

        /// <summary>
        /// Returns false when no license number is available, the number does not match, the
        /// download fails or an exception occurs. mySetLizenzData catches its own errors, so a
        /// parse or database failure inside it still ends in true here.
        /// </summary>
        private bool myFtpLizenzData()
        {
            String strLizKey;
            string lizKeyAsXml;
            try
            {
                strLizKey = String.Empty;
                lizKeyAsXml = String.Empty;
                // In test-database mode a fixed key is used and ClassLizenzVerwaltung is not
                // consulted at all.
                if (ClassStaticStatusTestDb.BTestDatenbank_aktiv)
                {
                    strLizKey = ClassStaticStatusTestDb.kLIZENZ_KEY_TEST_DB;
                }
                else
                {
                    ClassLizenzVerwaltung classLizenzMan = new ClassLizenzVerwaltung();

                    strLizKey = classLizenzMan.doGetLizenzNr();
                    // With no stored number, isLizenKeyGueltig is called and doGetLizenzNr is read
                    // a second time, so a number that is available only after the check is picked
                    // up. Only the result enuLizenzNrPasstNicht ends the method early.
                    if (String.IsNullOrEmpty(strLizKey))
                    {
                        if (classLizenzMan.isLizenKeyGueltig() == ClassLizenzVerwaltung.enumLizenzInfo.enuLizenzNrPasstNicht)
                        {
                            // Lizenznummer passt nicht
                            return false;
                        }
                        strLizKey = classLizenzMan.doGetLizenzNr();
                    }
                    // Both paths can still leave the key empty, and then no download is attempted.
                    if (String.IsNullOrEmpty(strLizKey)) return false;
                }
                // The same name is requested from the server and expected in the temp folder, e.g.
                // key "12345" gives "12345.xml" and fileFull "<temp>\12345.xml".
                // doGetFileFromServer must therefore write under exactly this name for
                // mySetLizenzData to find the file.
                lizKeyAsXml = strLizKey + ".xml";
                string tempPath = Path.GetTempPath();
                string fileFull = Path.Combine(tempPath, lizKeyAsXml);
                ClassLizMan classLizens = new ClassLizMan(String.Empty);
                StringBuilder outText;
                // outText is read only after a false return, where it carries the server-side
                // message that gets logged.
                if (!classLizens.doGetFileFromServer(lizKeyAsXml, tempPath, out outText))
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, outText.ToString());
                    // A failed download marks the license period as ended instead of keeping the
                    // previous values.
                    myResetLizenzData();
                    return false;
                }
                // The file is deleted only on this success path; the early returns above leave any
                // existing temp file in place.
                mySetLizenzData(strLizKey, fileFull);
                if (File.Exists(fileFull))
                    File.Delete(fileFull);

            }
            catch (System.Exception ex)
            {
                // Any exception here resets key 80002, including one thrown by File.Delete after
                // mySetLizenzData has already stored the new data.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                myResetLizenzData();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the static DB connection, turns the parsed license into a list of key/value
        /// records and writes them in one setKeyData call. If anything throws, the error is logged
        /// together with the file name, and closeConnection is skipped because it sits at the end
        /// of the try block.
        /// </summary>
        private void mySetLizenzData(String strLizenzNr, String xmlFileName)
        {
            try
            {
                ClassStaticDB.getConnection();

                // If no Lizenz-Nr entry matches strLizenzNr, every field comes back with its
                // default value, and those defaults are what get stored below.
                QuadaRix.SQL.Class_Sql_Berechtigung.s_lizenzDaten lizenzDaten = myReadXml(strLizenzNr, xmlFileName);


                // The list receives fifteen entries in the order written. The same keyBerechtigung
                // variable is reassigned before each Add.
                List<QuadaRix.ClassBerechtigung.s_KeyBerechtigung> keyBerechtigungListe = new List<ClassBerechtigung.s_KeyBerechtigung>();
                QuadaRix.ClassBerechtigung.s_KeyBerechtigung keyBerechtigung;
                keyBerechtigung = new ClassBerechtigung.s_KeyBerechtigung();

                keyBerechtigung.keyID = 80001;
                keyBerechtigung.strKeyData = lizenzDaten.strLizenzAb;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 80002;
                keyBerechtigung.strKeyData = lizenzDaten.strLizenzBis;
                keyBerechtigungListe.Add(keyBerechtigung);

                // strUpgrade is stored under three keys (80003, 80007 and 80008), so all three
                // always hold the same value.
                keyBerechtigung.keyID = 80003;
                keyBerechtigung.strKeyData = lizenzDaten.strUpgrade;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 80007;
                keyBerechtigung.strKeyData = lizenzDaten.strUpgrade;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 80008;
                keyBerechtigung.strKeyData = lizenzDaten.strUpgrade;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 80005;
                keyBerechtigung.strKeyData = lizenzDaten.strRueckSicherung;
                keyBerechtigungListe.Add(keyBerechtigung);

                // Keys are not added in ascending order: 80005 comes before 80004 here, and 810007
                // comes before 810005 further down.
                keyBerechtigung.keyID = 80004;
                keyBerechtigung.strKeyData = lizenzDaten.strAnzUser;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 99999;
                keyBerechtigung.strKeyData = lizenzDaten.strEmail;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 810001;
                keyBerechtigung.strKeyData = lizenzDaten.strKndNr;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 810002;
                keyBerechtigung.strKeyData = lizenzDaten.strMysql_Server_Name;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 810003;
                keyBerechtigung.strKeyData = lizenzDaten.strMysql_Datenbank_Name;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 810004;
                keyBerechtigung.strKeyData = lizenzDaten.strMysql_Datenbank_Benutzer;
                keyBerechtigungListe.Add(keyBerechtigung);

                // This holds the decrypted password from myReadXml, or the fixed error text set
                // there when decryption fails.
                keyBerechtigung.keyID = 810007;
                keyBerechtigung.strKeyData = lizenzDaten.strMysql_Datenbank_Passwort;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 810005;
                keyBerechtigung.strKeyData = lizenzDaten.strMysql_Anz_Benutzer;
                keyBerechtigungListe.Add(keyBerechtigung);

                keyBerechtigung.keyID = 810006;
                keyBerechtigung.strKeyData = lizenzDaten.strMysql_DbAngelegt;
                keyBerechtigungListe.Add(keyBerechtigung);

                ClassBerechtigung classBerechtigung = new ClassBerechtigung();
                // The whole list goes to setKeyData by reference in a single call, after all
                // fifteen fields have been set.
                classBerechtigung.setKeyData(ref keyBerechtigungListe);
                ClassStaticDB.closeConnection();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message, xmlFileName);
            }
        }

        /// <summary>
        /// Writes only key 80002, the key that mySetLizenzData fills from LizenzBis. Unlike
        /// mySetLizenzData, it does not open the static connection first and uses the single-key
        /// overload of setKeyData.
        /// </summary>
        private void myResetLizenzData()
        {
            try
            {
                QuadaRix.ClassBerechtigung.s_KeyBerechtigung keyBerechtigung;
                keyBerechtigung = new ClassBerechtigung.s_KeyBerechtigung();

                keyBerechtigung.keyID = 80002;
                DateTime today = DateTime.Now;
                today = today.AddDays(-1);
                // ToShortDateString formats the date one day before now using the current
                // culture's short date pattern.
                keyBerechtigung.strKeyData = today.ToShortDateString();

                ClassBerechtigung classBerechtigung = new ClassBerechtigung();
                classBerechtigung.setKeyData(keyBerechtigung.keyID, keyBerechtigung.strKeyData);
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        /// <summary>
        /// Scans the direct children of the root element named "Lizenz-Nr" and fills the struct
        /// from each child whose id matches. A child without an id attribute keeps the previous
        /// flag. For example, a matching id followed by an id-less entry means both are read, and
        /// the later entry's values overwrite the earlier ones.
        /// </summary>
        private QuadaRix.SQL.Class_Sql_Berechtigung.s_lizenzDaten myReadXml(String strLizenzNr, String xmlFileName)
        {
            QuadaRix.SQL.Class_Sql_Berechtigung.s_lizenzDaten lizenzDaten;
            lizenzDaten = new SQL.Class_Sql_Berechtigung.s_lizenzDaten();
            try
            {
                ClassMyLib classMyLib = new ClassMyLib();

                Boolean bLizenzNrGefunden = false;
                string debug = String.Empty;
                // A missing file or invalid XML throws here and goes to the outer catch, which
                // logs the error, shows a message and returns the still-empty struct.
                XElement bicycles = XElement.Load(xmlFileName);
                String strChildName = "Lizenz-Nr";
                IEnumerable<XElement> childElements = from element in bicycles.Elements(strChildName)
                                                      select element;
                String strID = "id";
                foreach (XElement childElement in childElements)
                {
                    XAttribute xAttribute = childElement.Attribute(strID);
                    if (xAttribute != null)
                    {
                        if (xAttribute.Value.Equals(strLizenzNr))
                        {
                            bLizenzNrGefunden = true;
                        }
                        else
                        {
                            bLizenzNrGefunden = false;
                        }
                    }
                    // Every matching entry is read in full, so with duplicate matching ids the
                    // last one wins.
                    if (bLizenzNrGefunden)
                    {
                        String strXmlChild = String.Empty;
                        // The first six fields each have their own try block. A missing child
                        // element therefore leaves only that field at its default and logs the
                        // error, and reading continues with the next field.
                        try
                        {
                            strXmlChild = "LizenzVon";
                            // Environment.ExpandEnvironmentVariables replaces %NAME% tokens in the
                            // element text with the values from the current process environment.
                            lizenzDaten.strLizenzAb = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                        }
                        catch (Exception ex)
                        {
                            ClassLogger.Log(MethodBase.GetCurrentMethod().Name, debug, ex.Message);
                        }
                        try
                        {
                            strXmlChild = "LizenzBis";
                            lizenzDaten.strLizenzBis = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                        }
                        catch (Exception ex)
                        {
                            ClassLogger.Log(MethodBase.GetCurrentMethod().Name, debug, ex.Message);
                        }
                        try
                        {
                            strXmlChild = "LizenzUpgrade";
                            lizenzDaten.strUpgrade = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                        }
                        catch (Exception ex)
                        {
                            ClassLogger.Log(MethodBase.GetCurrentMethod().Name, debug, ex.Message);
                        }
                        try
                        {
                            strXmlChild = "RueckSicherung";
                            lizenzDaten.strRueckSicherung = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                        }
                        catch (Exception ex)
                        {
                            ClassLogger.Log(MethodBase.GetCurrentMethod().Name, debug, ex.Message);
                        }
                        try
                        {
                            strXmlChild = "AnzBenutzer";
                            lizenzDaten.strAnzUser = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                        }
                        catch (Exception ex)
                        {
                            ClassLogger.Log(MethodBase.GetCurrentMethod().Name, debug, ex.Message);
                        }
                        try
                        {
                            strXmlChild = "EMail";
                            lizenzDaten.strEmail = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                        }
                        catch (Exception ex)
                        {
                            ClassLogger.Log(MethodBase.GetCurrentMethod().Name, debug, ex.Message);
                        }
                        try
                        {
                            // The remaining seven fields share one try block. The first missing
                            // element stops the rest of this group, while fields assigned before
                            // it keep their values.
                            strXmlChild = "KndNr";
                            lizenzDaten.strKndNr = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                            strXmlChild = "ServerName";
                            lizenzDaten.strMysql_Server_Name = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                            strXmlChild = "DatenbankName";
                            lizenzDaten.strMysql_Datenbank_Name = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                            strXmlChild = "DatenbankBenutzer";
                            lizenzDaten.strMysql_Datenbank_Benutzer = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                            strXmlChild = "DatenbankPasswort";
                            lizenzDaten.strMysql_Datenbank_Passwort = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                            // Decryption runs only on a non-empty value. On success the stored
                            // text is replaced by the plaintext; on failure both log entries are
                            // written and the field is set to the fixed error text.
                            if (!String.IsNullOrEmpty(lizenzDaten.strMysql_Datenbank_Passwort))
                            {
                                string outString = String.Empty;
                                if (classMyLib.DoEntschluesseln(lizenzDaten.strMysql_Datenbank_Passwort, ref outString))
                                {
                                    lizenzDaten.strMysql_Datenbank_Passwort = outString;
                                }
                                else
                                {
                                    ClassLogger.Log(MethodBase.GetCurrentMethod().Name, "Fehler beim Entschluesseln");
                                    ClassLogger.Log(MethodBase.GetCurrentMethod().Name, outString);
                                    lizenzDaten.strMysql_Datenbank_Passwort = "Fehler beim Entschluesseln";
                                }

                            }
                            strXmlChild = "MySqlAnzBenutzer";
                            lizenzDaten.strMysql_Anz_Benutzer = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                            strXmlChild = "MySqlDBAngelegt";
                            lizenzDaten.strMysql_DbAngelegt = Environment.ExpandEnvironmentVariables(xmlElementSuchen(childElement.Element(strXmlChild)));
                        }
                        catch (Exception ex)
                        {
                            ClassLogger.Log(MethodBase.GetCurrentMethod().Name, debug, ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log("myLoadIni()", MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Zugriff auf Zeitwirtschaft-ini.xml");
            }
            // Fields that were never assigned, because no id matched or an element was missing,
            // are returned with their default values.
            return lizenzDaten;
        }

        /// <summary>
        /// Returns XElement.Value, the concatenated text of the element and all its descendants. A
        /// null element first shows a message and then throws, and myReadXml's per-field try blocks
        /// catch that exception.
        /// </summary>
        private string xmlElementSuchen(XElement element)
        {
            {
                var Output = "";
                if (element != null)
                {
                    Output = element.Value;
                }
                else
                {
                    ClassStaticMsg.doMessage($"Es wurde kein Element mit dem Namen '{element?.Name}' gefunden");
                    throw new Exception($"Es wurde kein Element mit dem Namen '{element?.Name}' gefunden");
                }
                return Output;
            }
        }

    }
}
