/*
 * Holds the database settings (folder, main and test database file names, postal-code file name,
 * SQL connection string and ODBC flag) and saves them to an XML ini file. The constructor loads
 * values from ClassStaticDB only when the ini file already exists, and works out validity and
 * existence flags from them. The getters return these cached values. The setters change only the
 * in-memory copy until doWriteIni rewrites the file. myGetIniPfad picks the ini folder: first the
 * CommonApplicationData subfolder, then the current directory, and otherwise it creates that
 * subfolder.
 */
using System;
using System.Windows;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Text;
using QuadaRix.Allgemein;
using QuadaRix.db;

namespace QuadaRix.Container
{
    class ClassEinstellungen : ClassAbstract
    {

        /// <summary>
        /// These names give the XML layout built by myCreateIni: a workstations root holding one pc
        /// element with an id attribute, then one child element per setting.
        /// </summary>
        public const string k_workstations = "workstations";
        public const string k_pc = "pc";
        public const string k_id = "id";
        public const string k_db_pfad = "db_pfad";
        public const string k_db_dateiname = "db_dateiname";
        public const string k_db_testdatenbank = "db_testdatenbank";
        public const string k_db_plz = "db_plz";
        public const string k_connection_string = "connection_string";
        public const string k_odbc_connection_flag = "odbc_connection_flag";

        // ---- Attribute:
        private bool bOdbcJa = false;
        /// <summary>
        /// This is the in-memory copy of the settings. myValidateDbName fills it, the setters
        /// change it, and doWriteIni writes it out.
        /// </summary>
        private ClassAbstract.s_db_dateien sDbDateien = new ClassAbstract.s_db_dateien();

        /// <summary>
        /// This is set only in myValidateDbName. It stays false when the ini is missing, when a
        /// required name is empty, or when an exception is thrown there.
        /// </summary>
        private bool bIsDbNameValid = false;            // Die AccessDB  kann existieren oder noch nicht
        private bool bIsTestDatenbankNameValid = false;
        /// <summary>
        /// This is true only when the combined main database path is rooted and File.Exists finds
        /// it at construction time.
        /// </summary>
        private bool bIsDbFileExisting = false;         // Die AccessDB  kann existieren oder noch nicht
        private bool bIsTestDatenbankExisting = false;

        /// <summary>
        /// Both doIniExists calls pass this field as their out argument, so each call overwrites
        /// it. doWriteIni then uses it for the backup, the delete and its error message.
        /// </summary>
        private string strIniNameUndPath = string.Empty; // "Zeitwirtschaft-ini.xml"


        // ---- Methoden:
        public ClassEinstellungen()
        {
            //// Lesen:
            if (doIniExists(out strIniNameUndPath))
            {
                // Without an ini file nothing is loaded: sDbDateien keeps its newly constructed
                // values and every flag stays false.
                myValidateDbName();
            }
        }

        public bool doAreDbNamesValid()
        {
            // This is the result cached at construction and covers only the main database name.
            // The setters do not recompute it.
            return bIsDbNameValid;
        }

        public bool doDbFileExist()
        {
            return bIsDbFileExisting;
        }

        public bool doTestDatenbankeExist()
        {
            return bIsTestDatenbankExisting;
        }

        public string doGetDBName()
        {
            return sDbDateien.strAccessDatei;
        }

        public string doGetTestDatenbank()
        {
            return sDbDateien.strTestDatenbank;
        }

        public string doGetDbPlzName()
        {
            return sDbDateien.strPlzDatei;
        }

        public string doGetDbPath()
        {
            return sDbDateien.strPath;
        }

        public string doGetSqlConnectionString()
        {
            return sDbDateien.strSqlConnectionString;
        }

        public bool doGetOdbcConnection()
        {
            return bOdbcJa;
        }

        /// <summary>
        /// Like every setter here, this changes only sDbDateien. The validity flags are not
        /// recalculated, and nothing is saved until doWriteIni runs.
        /// </summary>
        public void doSetDbName(string strDbName)
        {
            sDbDateien.strAccessDatei = strDbName;
        }

        public void doSetTestdatenbank(string strTestDatenbank)
        {
            sDbDateien.strTestDatenbank = strTestDatenbank;
        }

        public void doSetDbPlzName(string strDbPlzName)
        {
            sDbDateien.strPlzDatei = strDbPlzName;
        }

        public void doSetDbPath(string strDbPath)
        {
            sDbDateien.strPath = strDbPath;
        }

        public void doSetSqlConnectionString(string strSqlConnectionString)
        {
            sDbDateien.strSqlConnectionString = strSqlConnectionString;
        }

        public void doSetOdbcConnection(bool bOdbcConnection)
        {
            bOdbcJa = bOdbcConnection;
        }

        /// <summary>
        /// An existing directory returns true at once. Any other case returns false, usually after
        /// a message chosen by the kind of path.
        /// </summary>
        public bool doVerifyDbPath()
        {
            if (Directory.Exists(sDbDateien.strPath))
            {
                return true;
            }

            // ---- hier nur falls der Pfad doch nicht verfügbar ist:
            try
            {
                ClassFm itsMsg = new ClassFm();
                string strMsg = string.Empty;

                // An empty or null path fails Directory.Exists above and ends here without a
                // message or log entry.
                if (string.IsNullOrEmpty(sDbDateien.strPath))
                {
                    return false;
                }

                // ---- Ist das ein Netzlaufwerk? dann ist die Host-Eigenschaft belegt
                Uri uri = new Uri(sDbDateien.strPath);
                if (!string.IsNullOrEmpty(uri.Host))
                {
                    // ---- Der Pfad ist möglicherweise nicht verfügbar, also auch nochmal prüfen:
                    if (Directory.Exists(sDbDateien.strPath))
                    {
                        return true;
                    }

                    strMsg = itsMsg.myGetMsg(ClassFm.enumMsg.Netzlaufwerk_offline) + sDbDateien.strPath;
                    ClassStaticMsg.doMessage(strMsg, sDbDateien.strPath);
                }
                else
                {
                    // For drive-letter paths, the drive type of the root picks the message. A
                    // network-mapped drive gets the offline text plus the path; any other drive
                    // gets the wrong-path text.
                    DriveInfo di = new DriveInfo(Path.GetPathRoot(sDbDateien.strPath));
                    if (string.Compare(di.DriveType.ToString(), "Network") == 0)
                    {
                        strMsg = itsMsg.myGetMsg(ClassFm.enumMsg.Netzlaufwerk_offline) + sDbDateien.strPath;
                        ClassStaticMsg.doMessage(strMsg, sDbDateien.strPath);
                    }
                    else
                    {
                        strMsg = itsMsg.myGetMsg(ClassFm.enumMsg.Pfad_falsch);
                        ClassStaticMsg.doMessage(strMsg, sDbDateien.strPath);
                    }
                }

                // Every non-exception failure branch reaches this line, logging the message it
                // built.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
                return false;
            }
            catch (Exception exp)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Dateinamen der DB prüfen:
        /// </summary>
        private void myValidateDbName()
        {
            try
            {
                // Only the bare file names are kept for the three database files. For example, a
                // full path ending in \Daten\zeit.mdb becomes zeit.mdb, and it is joined to
                // strPath again below.
                sDbDateien.strPath = ClassStaticDB.doGetDbPath();
                sDbDateien.strAccessDatei = Path.GetFileName(ClassStaticDB.doGetDbDatei());
                sDbDateien.strTestDatenbank = Path.GetFileName(ClassStaticDB.doGetTestDatenbank());
                sDbDateien.strPlzDatei = Path.GetFileName(ClassStaticDB.doGetDbPlzDatei());
                sDbDateien.strSqlConnectionString = ClassStaticDB.doGetSqlConnectionString();

                // The folder, main database and postal-code file are required; the test database
                // is not. Returning here leaves bOdbcJa and both existence flags false.
                if (string.IsNullOrEmpty(sDbDateien.strPath) || string.IsNullOrEmpty(sDbDateien.strAccessDatei) || string.IsNullOrEmpty(sDbDateien.strPlzDatei))
                {
                    bIsDbNameValid = false;
                    return;
                }

                bOdbcJa = ClassStaticDB.doGetOdbcConnectionFlag();

                // ---- DbName
                string strDbName = System.IO.Path.Combine(sDbDateien.strPath, sDbDateien.strAccessDatei);

                // Path.GetFileName removed any root from the file name, so this is true only when
                // strPath is absolute. For example, C:\Daten plus zeit.mdb is rooted and gets a
                // File.Exists check, while Daten plus zeit.mdb is not and counts as missing.
                bIsDbNameValid = System.IO.Path.IsPathRooted(strDbName);
                if (bIsDbNameValid)
                {
                    bIsDbFileExisting = File.Exists(strDbName);
                }
                else
                {
                    bIsDbFileExisting = false;
                }

                // ---- Testdatenbank
                strDbName = System.IO.Path.Combine(sDbDateien.strPath, sDbDateien.strTestDatenbank);

                bIsTestDatenbankNameValid = System.IO.Path.IsPathRooted(strDbName);
                if (bIsTestDatenbankNameValid)
                {
                    bIsTestDatenbankExisting = File.Exists(strDbName);
                }
                else
                {
                    bIsTestDatenbankExisting = false;
                }
            }
            catch (Exception exp)
            {
                // Exceptions are only logged. Flags set before the failing step keep their new
                // values.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
            }
        }

        #region ---- ini-Datei:
        /// <summary>
        /// Gibt es die xml-Datei mit den aktuellen DB-Pfaden?
        /// </summary>
        public bool doIniExists(out string strIniNameUndPath)
        {
            // myGetIniPfad may create the CommonApplicationData folder, so even this existence
            // check can change the file system.
            strIniNameUndPath = System.IO.Path.Combine(myGetIniPfad(), "Zeitwirtschaft-ini.xml");
            return File.Exists(strIniNameUndPath);
        }

        public bool doWriteIni()
        {
            try
            {
                //// ---- veraltete ini-Datei sichern
                if (this.doIniExists(out strIniNameUndPath))
                {
                    try
                    {
                        // The backup name appends a dash, the year, the two-digit month and day,
                        // another dash, then hour, minute and second without padding, so 9:05:07
                        // gives 957. File.Copy throws if that name already exists. The catch logs
                        // it, and the rewrite continues without a backup.
                        StringBuilder DateiNameImIniOrdner = new StringBuilder(strIniNameUndPath);

                        DateiNameImIniOrdner.Append("-");
                        DateiNameImIniOrdner.Append(DateTime.Now.Year);
                        DateiNameImIniOrdner.Append(DateTime.Now.Month.ToString("00"));
                        DateiNameImIniOrdner.Append(DateTime.Now.Day.ToString("00"));
                        DateiNameImIniOrdner.Append("-");
                        DateiNameImIniOrdner.Append(DateTime.Now.Hour);
                        DateiNameImIniOrdner.Append(DateTime.Now.Minute);
                        DateiNameImIniOrdner.Append(DateTime.Now.Second);
                        DateiNameImIniOrdner.Append(".alt");

                        File.Copy(strIniNameUndPath, DateiNameImIniOrdner.ToString());
                    }
                    catch (Exception exp)
                    {
                        ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                    }
                }

                // Once the copy in the current directory is gone, the path lookup below can no
                // longer choose that directory. It then falls back to the CommonApplicationData
                // folder, creating it if needed.
                myDeleteIni_inBinOrdner();

                strIniNameUndPath = System.IO.Path.Combine(myGetIniPfad(), "Zeitwirtschaft-ini.xml");
                try
                {
                    // The owner change is tried only for administrators. Any failure is logged and
                    // the rewrite goes on.
                    if (QuadaRix.Security.ClassSecurity.isAnAdministrator())
                    {
                        // ---- bisherigen Ini-owner weg, neuer QuadaRix-Administrator als owner
                        QuadaRix.Security.ClassSecurityOwner.ChangeOwnerOfFile(strIniNameUndPath, Environment.UserName, Environment.UserDomainName);
                    }
                }
                catch (Exception exp)
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                }

                try
                {
                    // A failed delete is only logged. myCreateIni then tries to overwrite the file
                    // anyway.
                    File.Delete(strIniNameUndPath);
                }
                catch (Exception exp)
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                }

                // ---- ini-Datei mit QuadaRix-Administrator-Rechten neu anlegen
                myCreateIni(strIniNameUndPath,
                    sDbDateien.strPath,
                    sDbDateien.strAccessDatei,
                    sDbDateien.strPlzDatei,
                    sDbDateien.strSqlConnectionString,
                    bOdbcJa,
                    sDbDateien.strTestDatenbank);

                // ---- für alle Anwender den read/write zur ini-Datei setzen
                QuadaRix.Security.ClassSecurity.mySetBerechtigungIniDatei(strIniNameUndPath);
                // The return value reports whether the ini file exists after writing and setting
                // permissions.
                return doIniExists(out strIniNameUndPath);
            }
            catch (UnauthorizedAccessException noAuthExp)
            {
                // Permission errors show instructions for a manual delete and are rethrown, so
                // callers must handle them. Other exceptions are also logged and rethrown.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, noAuthExp.Message);
                ClassStaticMsg.doMessage("Wegen ein Berechtigungsproblem, bitte löschen Sie bitte manuell die ini-Datei " + strIniNameUndPath + ", oder melden Sie sich als Administrator an. Danach nochmals übernehmen bzw. speichern.");
                throw;
            }
            catch (Exception exp)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                throw;
            }
        }

        /// <summary>
        /// Das Ini-Datei-Verzeichnis:
        /// Im CommonApplicationData Ordner
        /// Da die Entwicklungsumgebung im Programs Ordner arbeitet oder Programme anderer Anbieter den Zugriff auf den Ordner sperren können
        /// Die Ini-Datei liegt dann im aktuellen Ordner des Programms
        /// </summary>
        public static string myGetIniPfad()
        {
            try
            {
                // The search order is the CommonApplicationData subfolder, then the current
                // directory. If neither holds the ini, the subfolder is created and returned.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Litus_Zeitwirtschaft";
                //// --- Ist die Ini im Verzeichnis 'Talribex_Zeitwirtschaft':
                if (File.Exists(Path.Combine(path, "Zeitwirtschaft-ini.xml")))
                {
                    return path;
                }
                else
                {
                    //// --- Ist die Ini im Verzeichnis 'Zeitwirtschaft.exe':
                    if (File.Exists(Path.Combine(Environment.CurrentDirectory, "Zeitwirtschaft-ini.xml")))
                    {
                        return Environment.CurrentDirectory;
                    }
                    else
                    {
                        //// --- Folgt das neue Verzeichnis erst noch ???:
                        if (Path.IsPathRooted(path))
                        {
                            DirectoryInfo dirInfo = new DirectoryInfo(path);
                            if (!dirInfo.Exists)
                            {
                                dirInfo.Create();
                            }
                        }
                    }
                }
                // This line is also reached when no ini exists anywhere, so a new file is created
                // in the CommonApplicationData folder.
                return path;
            }
            catch (Exception exp)
            {
                // Any exception here shows a message and shuts the application down. The current
                // directory returned afterwards is only a fallback value.
                string strMsg = "Zeitwirtschaft-ini.xml wurde nich gefunden";
                ClassLogger.Log("myGetIniPfad()", MethodBase.GetCurrentMethod().Name, exp.Message, strMsg);
                ClassStaticMsg.doMessage(strMsg, "Unerwarteter Fehler");
                ClassStaticMsg.doAppShutDown();
                return Environment.CurrentDirectory;
            }
        }

        /// <summary>
        /// Only the copy in the current directory is removed. A backup made there by doWriteIni
        /// beforehand stays in place.
        /// </summary>
        private void myDeleteIni_inBinOrdner()
        {
            try
            {
                string strIniNameUndPath = System.IO.Path.Combine(Environment.CurrentDirectory, "Zeitwirtschaft-ini.xml");
                if (File.Exists(strIniNameUndPath))
                {
                    File.Delete(strIniNameUndPath);
                }
            }
            catch (Exception exp)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
            }
        }

        /// <summary>
        /// Verzeichnis und XML-File anlegen:
        /// </summary>
        private void myCreateIni(string strXmlFullFileName, string strPfadDB, string strDB, string strPLZ_Db, string strSqlConnectionString, bool bOdbcConnection, string strTestDatenbank)
        {
            // The file is written with three-space indentation.
            XmlWriterSettings setIni = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "   "
            };
            // XmlWriter.Create needs the target folder to exist. doWriteIni gets its path from
            // myGetIniPfad, which creates the CommonApplicationData folder when it returns it.
            using (XmlWriter objXmlWriter = XmlWriter.Create(strXmlFullFileName, setIni))
            {
                // Passing true writes standalone="yes" in the XML declaration.
                objXmlWriter.WriteStartDocument(true); //---- Start document.
                objXmlWriter.WriteStartElement(k_workstations);
                objXmlWriter.WriteComment("ini-Datei fuer QuadaRix");

                //// ---- für hier
                objXmlWriter.WriteStartElement(k_pc); //------ Nodes.
                // The single pc element always gets the fixed id quadarix, whatever machine writes
                // the file.
                objXmlWriter.WriteAttributeString(k_id, "quadarix");

                //// ---- Dateinamen etc.
                objXmlWriter.WriteElementString(k_db_pfad, strPfadDB);
                objXmlWriter.WriteElementString(k_db_dateiname, strDB);
                objXmlWriter.WriteElementString(k_db_testdatenbank, strTestDatenbank);
                objXmlWriter.WriteElementString(k_db_plz, strPLZ_Db);
                objXmlWriter.WriteElementString(k_connection_string, strSqlConnectionString);

                // The ODBC setting is stored as the letter J or N, not as a boolean literal.
                if (bOdbcConnection)
                {
                    objXmlWriter.WriteElementString(k_odbc_connection_flag, "J");
                }
                else
                {
                    objXmlWriter.WriteElementString(k_odbc_connection_flag, "N");
                }

                objXmlWriter.WriteEndElement(); //-- k_pc
                objXmlWriter.WriteEndElement(); //-- k_workstations
                objXmlWriter.WriteEndDocument();

                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, @"Erfolgreich erstellt:" + strXmlFullFileName);
            }
        }
        #endregion
    }
}
