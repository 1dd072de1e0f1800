/*
 * Reads database file locations from an XML ini file and hands out two shared OLE DB connections,
 * one to the main data database and one to the postal-code database, each with a usage count. The
 * static constructor runs doInitDatenbank, which loads the ini through doLoadIni and myLoadIni
 * into sDbDateien and, when the ini exists, opens the main connection through getConnection. Each
 * getConnection or getConnectionPlz call should be paired with closeConnection or
 * closeConnectionPlz, so the physical connection closes only when the last user releases it.
 * closeAllConnections forces both connections shut at program end. Further helpers read a MAX
 * value inside the caller's transaction and increment numeric strings.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Data.OleDb;
using System.Reflection;
using System.Security;

using QuadaRix.Allgemein;
using QuadaRix.Container;

namespace QuadaRix.db
{
    /// <summary>
    /// All members are static, so every caller shares the same two connections, counters and
    /// configuration.
    /// </summary>
    internal class ClassStaticDB : ClassAbstract
    {
        /// <summary>
        /// Appended to the 4.0 provider connect string in myCreateConnection and returned through
        /// StrDbPW by myGetPasswortCmd.
        /// </summary>
        private static string strDbPW = "<db-password>";

        /// <summary>
        /// Dialog title used by the one-argument doMessage overload.
        /// </summary>
        public const string kFormName = "QuadaRix";
        public const string kFormNameNavi = "Navigation";

        /// <summary>
        /// Set by doLoadIni before it calls myLoadIni, which loads the XML from this path, so
        /// doLoadIni must run first.
        /// </summary>
        private static string xmlIniDateiPath;
        public static string StrDbPW
        {
            get
            {
                return strDbPW;
            }
        }
        /// <summary>
        /// While true, closeConnection closes a connection even if its usage counter is still above
        /// zero; closeAllConnections sets it only around its two forced closes.
        /// </summary>
        private static bool bProgramExits = false; /* #1/18 sonst Fehler beim Beenden des Programms */
        /// <summary>
        /// Makes a failed connect get logged, shown and end the application only once; later
        /// failures in myCreateConnection just return.
        /// </summary>
        private static bool bConnectionException_wurdeAngezeigt = false;
        /// <summary>
        /// Outstanding uses summed over both connections: each get call adds one, each close
        /// removes one, and closeAllConnections expects zero afterwards.
        /// </summary>
        private static int iCnt_openedConnections = 0;
        /// <summary>
        /// Outstanding getConnection uses of fconZeit; closeConnection leaves the connection open
        /// until this drops to zero.
        /// </summary>
        private static int iCnt_fcon = 0;
        private static OleDbConnection fconZeit = null;

        /// <summary>
        /// Counts outstanding getConnectionPlz uses of fconPlz, the same way iCnt_fcon does for
        /// fconZeit.
        /// </summary>
        private static int iCnt_fconPlz = 0;
        private static OleDbConnection fconPlz = null;
        /// <summary>
        /// Filled by doInitDatenbank and read by the doGet accessors, getConnection and
        /// getConnectionPlz.
        /// </summary>
        private static s_db_dateien sDbDateien;
        public enum myEnumProvider{ ole_db_4, ole_db_12 }
        public enum myEnumRC{ db_changed, db_deleted, db_error, db_inserted, db_ok}
        #region doInit
        /// <summary>
        /// Runs once, before the first use of any static member, so touching the class at all loads
        /// the ini and opens the main connection.
        /// </summary>
        static ClassStaticDB()
        {
            /* #1/18 static ClassStaticDB(), da manche Programmteile mehrere Instanzen der ClassStaticDB() anlegen --> Fehler: Datenbank ist exklusiv gesperrt */
            doInitDatenbank();
        }
        /// <summary>
        /// Counts doInitDatenbank calls; only the call that raises it to 1 does any work.
        /// </summary>
        private static short iStaticCnt = 0;
        /// <summary>
        /// Drops both connection references without closing them and zeroes all counters. Because
        /// iStaticCnt is reset first, the following doInitDatenbank call really reloads the ini and
        /// reconnects.
        /// </summary>
        public static void doInitDbCntAndConnect()
        {
            iStaticCnt = 0;

            iCnt_openedConnections = 0;
            iCnt_fcon = 0;
            fconZeit = null;
            iCnt_fconPlz = 0;
            fconPlz = null;
            doInitDatenbank();
        }
        private static void doInitDatenbank()
        {
            ClassStaticDB.iStaticCnt++;

            // Example: the static constructor raises the counter to 1 and loads; a later direct
            // call raises it to 2 and returns here without reloading.
            if (ClassStaticDB.iStaticCnt > 1)
                return; /* #1/18 */

            bool bIniDateiVorhanden;
            ClassStaticDB.sDbDateien = ClassStaticDB.doLoadIni(out bIniDateiVorhanden);
            // Without an ini file no connection is attempted, and sDbDateien keeps the empty value
            // doLoadIni returned.
            if (bIniDateiVorhanden)
            {
                ClassStaticDB.getConnection();
            }
        }
        #endregion

        #region DB-Connection
        #region myGetPasswortCmd
        /// <summary>
        /// Das Datenbankpaßwort wird im Connect-String mit übergeben
        /// #1/30
        /// </summary>
        public static string myGetPasswortCmd()
        {
            // Starts with a semicolon so it can be appended directly to a connect string that
            // already names the data source.
            return ";Jet OLEDB:Database Password=" + StrDbPW; /* OleDbConnection akzeptiert dieses Format , das anderswo nicht */
        }
        #endregion
        #region doGetDbDatei
        public static string doGetDbDatei()
        {
            return sDbDateien.strAccessDatei;
        }
        public static string doGetTestDatenbank()
        {
            return sDbDateien.strTestDatenbank;
        }
        public static string doGetDbPlzDatei()
        {
            return sDbDateien.strPlzDatei;
        }
        public static string doGetDbPath()
        {
            return sDbDateien.strPath;
        }
        public static string doGetSqlConnectionString()
        {
            return sDbDateien.strSqlConnectionString;
        }
        /// <summary>
        /// Obdc ist ein langsamer Connector, dessen Performance 2/3 des anderen ausmacht, daher ist er abzuschalten
        /// </summary>
        public static bool doGetOdbcConnectionFlag()
        {
            // A missing odbc_connection_flag element is stored as "N" by myLoadIni, so null means
            // the settings were never loaded.
            if (ClassStaticDB.sDbDateien.strOdbcConnectionFlag == null)
                return false;
            
            // Only the first character is compared, ignoring case: "Ja" or "j" give true, while
            // "N" or "nein" give false.
            if(ClassStaticDB.sDbDateien.strOdbcConnectionFlag.Substring(0, 1).ToUpper().Equals("J".Substring(0, 1).ToUpper()))
                return true;

            return false;
        }
        #endregion

        #region myCreateConnection
        //================================================================================
        private static OleDbConnection myCreateConnection(string strDbDatei)
        {
            // The 4.0 provider is the default, and it is the only branch that passes the database
            // password.
            return myCreateConnection(strDbDatei, myEnumProvider.ole_db_4); 
        }
        //#2085 letzte Methode
        private static OleDbConnection myCreateConnection(string strDbDatei, myEnumProvider provider)
        {
            // A missing file is logged and yields null, so every caller must cope with a null
            // connection.
            if (!File.Exists(strDbDatei))
            {
                ClassLogger.Log( MethodBase.GetCurrentMethod().Name, "Nicht gefunden:" + strDbDatei);  
                return null;
            }

            string strProvider12 = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=";
            string strProvider4 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
            string strPWD = "; Jet OlEDB:Database Password=";
    
            string strProvider = string.Empty;
            OleDbConnection fcon = null;
            try
            {
                switch(provider)
                {
                    case myEnumProvider.ole_db_4:
                        // Builds the connect string as provider, data source and database
                        // password, using the file path exactly as given.
                        strProvider = strProvider4 + strDbDatei + strPWD + StrDbPW;
                        break;
                    case myEnumProvider.ole_db_12:
                        // The 12.0 branch builds a connect string without any password part.
                        strProvider = strProvider12 + strDbDatei;
                        break;
                    default:
                        throw new Exception("Fehler beim Connect-String ermitteln für " + strDbDatei);
                }
                
                fcon = new OleDbConnection(strProvider);
                fcon.Open();
            }
            catch (Exception ex)
            {
                // On the first failure the error is logged and shown, the flag is set and the
                // application is killed. Any failure returns fcon as it stands: null if
                // construction failed, or an unopened connection if Open threw.
                if (!bConnectionException_wurdeAngezeigt)
                {
                    ClassLogger.Log( MethodBase.GetCurrentMethod().Name, ex.Message); 
                    ClassStaticMsg.doMessage("Fehler beim Verbinden mit der Datenbank!", ex.Message);
                    bConnectionException_wurdeAngezeigt = true;
                    ClassStaticMsg.doKillApplication();
                }
            }

            return fcon;
        }

        //============================================================================
        private static SecureString convertToSecureString(string strPassword)
        {
            // Copies the characters one by one; an empty password gives an empty SecureString.
            var secureStr = new SecureString();
            if (strPassword.Length > 0)
            {
                foreach (var c in strPassword.ToCharArray()) 
                    secureStr.AppendChar(c);
            }
            return secureStr;
        }
        #endregion
        
        #region myConnection
        #region myDbCnt
        /// <summary>
        /// Liefert das aktuelle Handle der QuadaRix-Datenbank
        /// und stellt ggf. eine Verbindung zur Datenbank her
        /// </summary>
        public static OleDbConnection getConnection()
        {
            try
            {
                // The target database is chosen only while fconZeit is null. Switching
                // BTestDatenbank_aktiv later has no effect until the connection is closed to null
                // or reset by doInitDbCntAndConnect.
                if (fconZeit == null) /* normalmässig Testdatenbank ausgeschaltet */
                {
                    if (!ClassStaticStatusTestDb.BTestDatenbank_aktiv)
                        fconZeit = myCreateConnection(sDbDateien.strAccessDatei); /* Daten-Datenbank */
                    else
                        fconZeit = myCreateConnection(ClassStaticStatusTestDb.StrTestTempDb); /* TestDatenbank */
                }
                /* etwaige Abfragen, die nachstehende Connections erforderlich machen
                iCnt_fcon merkt sich, wie oft connecion vergeben..
                 * wichtig beim Schliessen der Datenbank
                 */
                if (fconZeit != null)
                {
                    // Counters rise only when a connection exists, so a failed create leaves them
                    // unchanged and the method returns null.
                    iCnt_fcon++;
                    iCnt_openedConnections++;
                    // A handle that exists but was closed is reopened, so callers always receive
                    // the shared instance in an open state.
                    if (fconZeit.State == System.Data.ConnectionState.Closed)
                        fconZeit.Open(); 
                }

            }
            catch (Exception err)
            {
                ClassLogger.Log( MethodBase.GetCurrentMethod().Name, err.Message); 
                ClassStaticMsg.doMessage("Fehler beim Connection-Aufbau. Siehe logdatei: " +
                    ClassLogger.getLogDateiname()
                    + Environment.NewLine + err.Message);
            }
            // The result may be null, for example when the database file is missing.
            return fconZeit;
        }
        public static void closeConnection()
        {
            // Releases one getConnection use; the connection is actually closed only when the last
            // use is released.
            closeConnection(ref fconZeit, ref iCnt_fcon);
        }
        #endregion

        #region myDbPlzCnt
        /// <summary>
        /// Liefert das aktuelle Handle der QuadaRix-Datenbank
        /// und stellt ggf. eine Verbindung zur Datenbank her
        /// </summary>
        public static OleDbConnection getConnectionPlz()
        {
            // Both counters rise before the try block, so they are incremented even if creating
            // the connection fails.
            iCnt_fconPlz++;
            iCnt_openedConnections++;
            try
            {
                if (fconPlz == null)
                {
                    fconPlz = myCreateConnection(sDbDateien.strPlzDatei);
                }
                // If myCreateConnection returned null, reading State throws; the catch then shows
                // the error, shuts the application down and returns null.
                if (fconPlz.State == System.Data.ConnectionState.Closed)
                    fconPlz.Open(); 

            }
            catch (Exception err)
            {
                ClassLogger.Log( MethodBase.GetCurrentMethod().Name, err.Message); 
                ClassStaticMsg.doMessage("Fehler beim Connection-Aufbau Plz-Tabelle. Siehe logdatei: " +
                    ClassLogger.getLogDateiname() 
                    + Environment.NewLine  + err.Message);

                ClassStaticMsg.doAppShutDown();
                return null;
            }
            return fconPlz;
        }
        public static void closeConnectionPlz()
        {
            closeConnection(ref fconPlz, ref iCnt_fconPlz);
        }
        #endregion

        #region myClose
        /// <summary>
        /// Alle Datenbankverbindungen trennen
        /// </summary>
        public static void closeAllConnections()
        {
            try
            {
                // Makes the two closeConnection calls below close the connections regardless of
                // how many uses are still counted.
                bProgramExits = true;
                closeConnection(ref fconZeit, ref iCnt_fcon);
                closeConnection(ref fconPlz, ref iCnt_fconPlz);
                // After the forced closes the total should be zero. A positive value remains, for
                // example, when a connection was not in the Open state, because then its count is
                // not cleared.
                if (iCnt_openedConnections > 0)
                {
                    ClassLogger.Log( MethodBase.GetCurrentMethod().Name, "Connection-Zähler falsch!");
                }
                // Restores normal counted closing, in case connections are requested again after
                // this call.
                bProgramExits = false;
            }
            catch (Exception ex)
            {
                ClassLogger.Log("closeAllConnections()", MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }
        /// <summary>
        /// Example: two getConnection calls set iCount to 2. The first close lowers it to 1 and
        /// returns, and the second lowers it to 0 and really closes.
        /// </summary>
        private static void closeConnection(ref OleDbConnection fcon, ref int iCount)
        {
            // The counter never goes below zero; a close without a matching get finds 0 and goes
            // straight on to the closing step.
            if (iCount > 0)
            {
                iCount = iCount - 1; /* Zähler */
                iCnt_openedConnections--;  /* statischer Zähler über alle Connections */
            }
            // Returns early only if users remain and no forced shutdown is running.
            if ((iCount > 0) && (bProgramExits == false)) /* wichtig, da Programmbeendigung richtig arbeiten muss */
                return;

            try
            {
                // Only an open connection is closed and nulled; otherwise the field and counter
                // are left as they are.
                if ((fcon != null) && (fcon.State == System.Data.ConnectionState.Open))
                {
                    fcon.Close();
                    fcon.Dispose();
                    fcon = null;
                    // Uses that remain on a forced close are removed from the total. Example:
                    // iCount 3 drops to 2 above, the total then drops by another 2, and iCount
                    // ends at 0.
                    if (iCount > 0)
                        iCnt_openedConnections -= iCount;
                    iCount = 0;
                }
            }
            catch (Exception er)
            {
                doMessage(er.Message.ToString());
                ClassLogger.Log( MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }
        #endregion
        #endregion
        #endregion
        #region public
        /// <summary>
        /// Valid only after doLoadIni has run, which the static constructor ensures.
        /// </summary>
        public static string getIniDateiPfad()
        {
            return xmlIniDateiPath;
        }
        /// <summary>
        /// Returns the element's text. For a missing element an exception escapes, and the catch
        /// blocks in myLoadIni use this to handle absent optional elements.
        /// </summary>
        private static string xmlElementSuchen(XElement element)
        {
            string str = "";
            if (element != null)
            {
                str = element.Value;
            }
            else
            {
                ClassStaticMsg.doMessage("Es wurde kein Element mit dem Namen '" + element.Name + "' gefunden");
                throw new Exception("Es wurde kein Element mit dem Namen '" + element.Name + "' gefunden");
            }
            return str;
        }
        #endregion
        private static void doMessage(string strMsg)
        {
            ClassStaticMsg.doMessage(strMsg, kFormName);
        }

        private static void doMessage(string strMsg, string strDlgName)
        {
            ClassStaticMsg.doMessage(strMsg, strDlgName);
        }

        /// <summary>
        /// Prüft nach, ob ein Ordner angelegt werden kann
        /// </summary>
        public static void doFolderCheck(string strPath, string strAnwName)
        {
            // A relative path is rejected and the application is shut down before any folder is
            // touched.
            if (!Path.IsPathRooted(strPath))
            {
                ClassStaticMsg.doMessage("Pfadangabe " + strPath + " ungültig", strAnwName);
                ClassStaticMsg.doAppShutDown();
                return;
            }

            DirectoryInfo di = new DirectoryInfo(strPath);
            try
            {
                // An existing folder returns without any message; only a newly created one is
                // announced.
                if (di.Exists)
                    return;
                di.Create();
                ClassStaticMsg.doMessage("Ordner angelegt:" + Environment.NewLine + strPath, strAnwName);
            }
            catch (Exception)
            {
                // A creation failure is only reported, with no dialog name, and the caller
                // continues.
                ClassStaticMsg.doMessage("Ordner " + Environment.NewLine + strPath + Environment.NewLine + " konnte nicht angelegt werden!");
            }
        }

        #region IO
        public enum myEnumSQLfunction { qry_insert, qry_delete, qry_update };

        #region doLoadIni
        /// <summary>
        /// Konfigurationsdaten (Pfad und Datenbankdateien) aus config.xml Datei lesen
        /// </summary>
        public static s_db_dateien doLoadIni(out bool bIniDateiVorhanden)
        {
            string strDetails = "";

            s_db_dateien sDbDateien = new s_db_dateien();
            // The file name is fixed; only the folder comes from ClassEinstellungen.myGetIniPfad.
            xmlIniDateiPath = Path.Combine(ClassEinstellungen.myGetIniPfad(), "Zeitwirtschaft-ini.xml");
            string strMachineName = Environment.MachineName;

            if (!System.IO.File.Exists(xmlIniDateiPath))
            {
                // Without an ini file the caller gets an empty s_db_dateien and the flag false,
                // and doInitDatenbank then skips connecting.
                bIniDateiVorhanden = false;
                return sDbDateien;
            }

            bIniDateiVorhanden = true;
            // Looks first for the entry whose id equals this machine's name, then for the shared
            // id "quadarix".
            bool b = myLoadIni(strMachineName, out sDbDateien);
            if (!b)
                b = myLoadIni("quadarix", out sDbDateien); /* Zugriff auch, wenn Maschinenname unterschiedlich, jedoch Mandant gleich ist 
                Dies verbessert die User-Experience */

            if (b) /* Daten öffnen */
                return sDbDateien; /* success */

            // Reached only when neither entry could be loaded; the user is told, the error is
            // logged and shutdown is requested.
            strDetails = "Zeitwirtschaft-ini.xml fehlerhaft für diesen PC: " + strMachineName + ". Name Access-Tabelle nicht gefunden";
            doMessage(strDetails);
            QuadaRix.ClassStaticMsg.doAppShutDown();
            ClassLogger.Log( MethodBase.GetCurrentMethod().Name, strDetails);
            QuadaRix.ClassStaticMsg.doAppShutDown(); /* Beendet das Programm */
            return sDbDateien;
        }

        /// <summary>
        /// Fills sDbDateien from the first pc element whose id matches strKeyAttribute and returns
        /// true. It returns false if no element matches, a required name is empty, or reading the
        /// XML fails.
        /// </summary>
        private static bool myLoadIni(string strKeyAttribute, out s_db_dateien sDbDateien)
        {
            // The out value starts as a new s_db_dateien, so a failed lookup never hands back data
            // from an earlier call.
            sDbDateien = new s_db_dateien();
            try
            {
                XElement root = XElement.Load(xmlIniDateiPath);
                bool b = false;
                string strDetails = string.Empty;
                string strPath = string.Empty;

                // Elements are scanned in document order; the first match fills the settings and
                // returns at once.
                foreach (XElement el in root.Elements("pc"))
                {
                    XAttribute attrFolder = el.Attribute("id");
                    {
                        if (attrFolder != null)
                        {
                            if (attrFolder.Value.Equals(strKeyAttribute))
                                b = true;
                            else
                                b = false; 
                        }
                        else
                        {
                            // A pc element without an id attribute is reported, logged and leads
                            // to a shutdown request.
                            strDetails = "Es wurde kein Attribut mit dem Namen 'id' gefunden";
                            doMessage(strDetails);
                            ClassLogger.Log( MethodBase.GetCurrentMethod().Name, strDetails);
                            ClassStaticMsg.doAppShutDown();
                        }
                    }
                    if (b)
                    {
                        string strKey = "db_pfad";
                        try
                        {
                            // Environment variables in db_pfad are expanded, so
                            // "%PROGRAMDATA%\QuadaRix" becomes a full rooted path before the check
                            // below.
                            strPath = Environment.ExpandEnvironmentVariables(xmlElementSuchen(el.Element(strKey)));
                        }
                        catch (Exception ex)
                        {
                            strDetails = "Fehler beim Lesen der xml-ini-Datei (" + strKey + ")";
                            doMessage(ex.Message, strDetails);
                            ClassLogger.Log( MethodBase.GetCurrentMethod().Name, strDetails, ex.Message);
                            ClassStaticMsg.doAppShutDown();
                        }

                        // db_pfad must be rooted, because every file name below is combined with
                        // it.
                        if (!Path.IsPathRooted(strPath))
                        {
                            strDetails = "Pfadangabe " + strPath + " ist ungültig";
                            doMessage(strDetails);
                            ClassLogger.Log( MethodBase.GetCurrentMethod().Name, strDetails);
                            ClassStaticMsg.doAppShutDown();
                        }

                        strKey = "db_dateiname";
                        try
                        { sDbDateien.strAccessDatei = xmlElementSuchen(el.Element(strKey)); }
                        catch (Exception ex)
                        {
                            doMessage(ex.Message, "Fehler beim Lesen der xml-ini-Datei (" + strKey + ")");
                            ClassLogger.Log( MethodBase.GetCurrentMethod().Name, ex.Message);
                            ClassStaticMsg.doAppShutDown(); /* Beendet das Programm */
                        }

                        // db_dateiname is required; an empty value requests shutdown and returns
                        // false.
                        if (string.IsNullOrEmpty(sDbDateien.strAccessDatei))
                        {
                            strDetails = "Name Access-Tabelle fehlt in der Zeitwirtschaft-ini.xml";
                            doMessage(strDetails);
                            ClassLogger.Log( MethodBase.GetCurrentMethod().Name, strDetails);
                            ClassStaticMsg.doAppShutDown(); /* Beendet das Programm */
                            return false; /* die Anw. wird abrupt beendet aber die Methode soll auch false liefern */
                        }

                        strKey = "db_plz";
                        try
                        { sDbDateien.strPlzDatei = xmlElementSuchen(el.Element(strKey)); }
                        catch (Exception ex)
                        {
                            doMessage(ex.Message, "Fehler beim Lesen der xml-ini-Datei (" + strKey + ")");
                            ClassLogger.Log( MethodBase.GetCurrentMethod().Name, ex.Message);
                            ClassStaticMsg.doAppShutDown(); /* Beendet das Programm */
                        }

                        // db_plz is required in the same way as db_dateiname.
                        if (string.IsNullOrEmpty(sDbDateien.strPlzDatei))
                        {
                            strDetails = "Name PLZ-Access-Tabelle fehlt in der Zeitwirtschaft-ini.xml";
                            doMessage(strDetails);
                            ClassLogger.Log( MethodBase.GetCurrentMethod().Name, strDetails);
                            ClassStaticMsg.doAppShutDown(); /* Beendet das Programm */
                            return false; /* die Anw. wird abrupt beendet aber die Methode soll auch false liefern */
                        }

                        // db_testdatenbank is optional: if absent it stays empty, and if present
                        // but empty it falls back to ClassTestDbManager.doGetDefaultTestDb.
                        strKey = "db_testdatenbank";
                        try
                        {
                            XElement xel = el.Element(strKey);
                            if (xel == null)
                                sDbDateien.strTestDatenbank = string.Empty;/* der XElement db_testdatenbank muss nicht sein */
                            else
                            {
                                sDbDateien.strTestDatenbank = xmlElementSuchen(xel);
                                if (string.IsNullOrEmpty(sDbDateien.strTestDatenbank))
                                    sDbDateien.strTestDatenbank = ClassTestDbManager.doGetDefaultTestDb();
                            }
                        }
                        catch (Exception ex)
                        {
                            doMessage(ex.Message, "Fehler beim Lesen der xml-ini-Datei (" + strKey + ")");
                            ClassLogger.Log( MethodBase.GetCurrentMethod().Name, ex.Message);
                            ClassStaticMsg.doAppShutDown(); /* Beendet das Programm */
                        }

                        // The test database is combined with the folder only when a name exists,
                        // so an absent element stays an empty string.
                        if (!string.IsNullOrEmpty(sDbDateien.strTestDatenbank))
                        {
                            sDbDateien.strTestDatenbank = Path.Combine(strPath, sDbDateien.strTestDatenbank);
                        }

                        // Example: db_pfad "D:\Daten" and db_dateiname "zeit.mdb" give
                        // "D:\Daten\zeit.mdb". A rooted file name replaces the folder entirely, as
                        // Path.Combine does.
                        sDbDateien.strAccessDatei = Path.Combine(strPath, sDbDateien.strAccessDatei);
                        sDbDateien.strPlzDatei = Path.Combine(strPath, sDbDateien.strPlzDatei);

                        // strPath comes from the combined main file, so it can differ from db_pfad
                        // when db_dateiname carries its own folder.
                        sDbDateien.strPath = Path.GetDirectoryName(sDbDateien.strAccessDatei);
                        strKey = "connection_string";
                        try
                        { sDbDateien.strSqlConnectionString = xmlElementSuchen(el.Element(strKey)); }
                        catch (Exception)
                        {
                            // connection_string is optional; if it is missing, an empty string is
                            // stored.
                            sDbDateien.strSqlConnectionString = string.Empty; /* der XElement connection_string muss nicht sein */
                        }

                        strKey = "odbc_connection_flag";
                        try
                        { sDbDateien.strOdbcConnectionFlag = xmlElementSuchen(el.Element(strKey)); }
                        catch (Exception)
                        {
                            // If the flag is missing, "N" is stored, so doGetOdbcConnectionFlag
                            // returns false.
                            sDbDateien.strOdbcConnectionFlag = "N";
                        }
                        return true; /* success */
                    }
                }
                return false;
            }
            catch (Exception err)
            {
                // Load or parse errors are logged and shown, then false is returned. doLoadIni
                // then tries the "quadarix" entry, which hits the same error and shows it a second
                // time.
                ClassLogger.Log("myLoadIni()", MethodBase.GetCurrentMethod().Name, err.Message);
                ClassStaticMsg.doMessage(err.Message, "Zugriff auf Zeitwirtschaft-ini.xml");
                return false;
            }
        }
        #endregion

        #region doGetMaximumFromDb

        /// <summary>
        /// Es ist unbedingt zu beachten, dass der Qryect innerhalb ein UsingTransaction() ausgeführt wird
        /// e.g:
        /// using (OleDbTransaction trans = ClassStaticDB.getConnection().BeginTransaction(IsolationLevel.Serializable))
        /// {
        ///     long x = ClassStaticDB.doGetMax(ClassStaticDB.getConnection(), trans, sqlQry);
        /// }
        /// </summary>
        public static long doGetMax(OleDbConnection fcon, OleDbTransaction trans, string sqlQry)
        {
            // Returns the query's scalar result as a long. The command carries the caller's
            // transaction, because OLE DB refuses commands on a connection with a pending
            // transaction unless they are enlisted.
            long lngMaximum = 0;
            OleDbCommand oleCmd = new OleDbCommand(sqlQry, fcon);
            oleCmd.Transaction = trans;
            try
            {
                // A result of no rows (null) converts to 0 without a message. A DBNull from MAX
                // over an empty table cannot be converted, so it goes to the catch block.
                lngMaximum = Convert.ToInt64(oleCmd.ExecuteScalar());
            }
            catch (Exception)
            {
                ClassStaticMsg.doMessage("SQL-Tabelle wird zum 1. Mal befüllt", "Hinweis");
                // Any failure, including a failing query, is treated as a first fill of the table
                // and yields 0.
                return (long)0;
            }
            return lngMaximum;
        }
        /// <summary>
        /// Es ist unbedingt zu beachten, dass der Qry innerhalb ein UsingTransaction() ausgeführt wird
        /// e.g:
        /// using (OleDbTransaction trans = ClassStaticDB.getConnection().BeginTransaction(IsolationLevel.Serializable))
        /// {
        ///     long x = ClassStaticDB.doGetMaxValue(ClassStaticDB.getConnection(), trans, sqlQry);
        /// }
        /// </summary>
        public static string doGetMaxValue(OleDbConnection fcon, OleDbTransaction trans, string sqlQry)
        {
            // Works like doGetMax but returns the maximum as text and signals a first fill with
            // "1" rather than 0.
            string strMaximum;
            OleDbCommand oleCmd = new OleDbCommand(sqlQry, fcon);
            oleCmd.Transaction = trans;
            try
            {
                object oMaximum = oleCmd.ExecuteScalar();
                // MAX over an empty table yields DBNull: the table is filled for the first time.
                if (Convert.IsDBNull(oMaximum))
                {
                    ClassStaticMsg.doMessage("SQL-Tabelle wird zum 1. Mal befüllt", "Hinweis");
                    return "1";
                }
                strMaximum = oMaximum.ToString();
            }
            catch (Exception )
            {
                ClassStaticMsg.doMessage("SQL-Tabelle wird zum 1. Mal befüllt", "Hinweis");
                // Any other failure during execution also returns "1", with the same first-fill
                // message.
                return "1";
            }
            return strMaximum;
        }
        #endregion

        #region doGetNextHigherValue
        /// <summary>
        /// Parses the text as a long and adds one, for example "41" gives "42" and true.
        /// Non-numeric or out-of-range text returns false and leaves the value unchanged.
        /// </summary>
        public static bool doGetNextHigherValue(string strValue, out string strNextHigherValue)
        {
            long lngValue = 0;
            try
            {
                lngValue = Int64.Parse(strValue) + 1;
                strNextHigherValue = lngValue.ToString();
                return true;
            }
            catch (Exception)
            {
                strNextHigherValue = strValue; /* bei Fehler gibt er strValue zurück */
                return false;
            }
        }
        #endregion
        #endregion IO
    }

}
