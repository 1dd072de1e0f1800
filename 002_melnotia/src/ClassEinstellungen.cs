/*
 * Keeps the settings needed to reach the six Access source files. It writes and reads an XML ini
 * file holding their full paths, and holds a fixed mapping of table names to file names. The
 * constructor fixes the ini path in the current working directory and fills the table mapping.
 * doCreateIni writes the paths under a pc element carrying a marker id attribute. doReadIni reads
 * them back, expands environment variables and checks each path. doVerbindungTesten chains the
 * file-existence check, doReadIni, doValidatePath and a test connection to the target file and
 * each source file. Messages collect in errLog and listLog, and doGetLog and doGetErrLog hand out
 * copies and then clear them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

using melnotia.Container;
using System.Data.OleDb;

namespace melnotia
{
    /// <summary>
    /// Klasse liest aus und schreibt XMLIni-File + Initialisierung 
    /// </summary>
    public class ClassEinstellungen : ClassListLog
    {
        /// <summary>
        /// Returned unchanged by doGetVersionText.
        /// </summary>
        private const string kVERSION = "V1.01 - Schnittstelle zur Datenbank DallaBex";
        /// <summary>
        /// Dateiname für XML-Datei, die alle DB-Pfadangaben beinhalten.
        /// </summary>
        private const string kXMLFileName = "Dallabex-ini.xml"; 
        /// <summary>
        /// Kennzeichen, das innerhalb von xml-Ini-Datei gesetzt wird, sobald Datei angelegt wird.
        /// </summary>
        private const string kIniAttributAllgemein = "dallabex-schnittstelle";

        /// <summary>
        /// root-Element, möglichst nie ändern, bei der Ausgabe oben eingetragen
        /// </summary>
        private const string kStartElement = "DB-Dateien";

        /// <summary>
        /// Dient dazu, die Pfadangaben zu allen DBs abzufragen und abzuspeichern
        /// </summary>
        private const string kChildElementNamePC = "pc";
        /// <summary>
        /// Attribute on the pc element. doReadIni accepts the element only when this attribute's
        /// value equals kIniAttributAllgemein exactly.
        /// </summary>
        private const string kAttributeNameID = "id";
        /// <summary>
        /// Anzahl der zu überprüfenden Datenbanken
        /// </summary>
        public const int kANZ_DB = 6;
        /// <summary>
        /// These file names also serve as XML element names in the ini file. doValidatePath
        /// compares them with the file-name part of each configured path.
        /// </summary>
        public const string kDB_ADR = "ADR.MDB";
        public const string kDB_BDE = "BDE.MDB";
        public const string kDB_MBWSFW = "MBWSFW.MDB";
        public const string kDB_MZK = "MZK.MDB";
        public const string kDB_OBJ = "OBJ.MDB";
        public const string kDB_PER = "PER.MDB";
        public const string kTabAdressen = "Adressen";
        public const string kTabAuftrag = "Auftrag";
        public const string kTabObjekt = "Objekt";
        public const string kTabPersonal = "Personal";
        public const string kTabMitarbeiter = "Mitarbeiter";
        public const string kTabAUFKostenstellen = "AUFKostenstellen";
        public const string kTabKostenstellen = "Kostenstellen";
        /// <summary>
        /// The square brackets are part of the constant, so the name can be placed directly into
        /// Access SQL as a delimited identifier.
        /// </summary>
        public const string kTabZeitkarten = "[@VERBZeitkarten]";

        #region Instanzattribute

        /// <summary>
        /// Set once in the constructor from Environment.CurrentDirectory at that moment. Changing
        /// the working directory before construction changes which ini file is read and written.
        /// </summary>
        private string strXMLFullFilename = string.Empty;
        /// <summary>
        /// enthält die Dateinamen der MSAccess-Datenbankdateien
        /// </summary>
        private System.Collections.Generic.List<s_db_datei> list_db_dateien = 
            new List<s_db_datei>();
        /// <summary>
        /// Zuordnung der Tabellen zu den Datenbankdateien
        /// </summary>
        private System.Collections.Generic.List<s_tabelle_in_db> list_tabelle_zu_db = 
            new List<s_tabelle_in_db>();
        #endregion

        #region Instanzmethoden

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ClassEinstellungen() : base()
        {
            // Dateiname der XML-Datei mit dem Pfadinfod für die Ini-Datei wird gesetzt
            this.strXMLFullFilename = Path.Combine(Environment.CurrentDirectory, ClassEinstellungen.kXMLFileName);

            // Tabellen-Datenbank-Relation wird intern verwaltet
            myTabellenVerknuepfung();
        }//ct

        /// <summary>
        /// Gives the caller the fixed version text from kVERSION.
        /// </summary>
        public string doGetVersionText()
        {
            return ClassEinstellungen.kVERSION;
        }

        /// <summary>
        /// Empties both log lists without returning their contents.
        /// </summary>
        public void doInitLog()
        {
            errLog.Clear();
            listLog.Clear();
        }

        /// <summary>
        /// True only for exactly kANZ_DB, which is six; the six entries of doGetEmptyFileList match
        /// that count.
        /// </summary>
        public bool isAnzahlDatenbankenOK(int iAnz)
        {
            if (ClassEinstellungen.kANZ_DB == iAnz)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Fills the fixed table-to-file list used by the import classes through doGetMdb2Tab. It
        /// is called once from the constructor, so calling it again would add every pair a second
        /// time.
        /// </summary>
        private void myTabellenVerknuepfung()
        {
            // s_tabelle_in_db is a struct, so each Add stores a copy. Reusing one variable with
            // new field values therefore yields eight separate entries, for example Adressen to
            // ADR.MDB and Zeitkarten to MZK.MDB.
            s_tabelle_in_db struct_tab_db = new s_tabelle_in_db();

            struct_tab_db.strNameTabelle = ClassEinstellungen.kTabAdressen;
            struct_tab_db.strDbName = ClassEinstellungen.kDB_ADR;
            list_tabelle_zu_db.Add(struct_tab_db);

            struct_tab_db.strNameTabelle = ClassEinstellungen.kTabAUFKostenstellen;
            struct_tab_db.strDbName = ClassEinstellungen.kDB_OBJ;
            list_tabelle_zu_db.Add(struct_tab_db);

            struct_tab_db.strNameTabelle = ClassEinstellungen.kTabAuftrag;
            struct_tab_db.strDbName = ClassEinstellungen.kDB_OBJ;
            list_tabelle_zu_db.Add(struct_tab_db);

            struct_tab_db.strNameTabelle = ClassEinstellungen.kTabKostenstellen;
            struct_tab_db.strDbName = ClassEinstellungen.kDB_MBWSFW;
            list_tabelle_zu_db.Add(struct_tab_db);

            struct_tab_db.strNameTabelle = ClassEinstellungen.kTabMitarbeiter;
            struct_tab_db.strDbName = ClassEinstellungen.kDB_BDE;
            list_tabelle_zu_db.Add(struct_tab_db);

            struct_tab_db.strNameTabelle = ClassEinstellungen.kTabObjekt;
            struct_tab_db.strDbName = ClassEinstellungen.kDB_OBJ;
            list_tabelle_zu_db.Add(struct_tab_db);

            struct_tab_db.strNameTabelle = ClassEinstellungen.kTabPersonal;
            struct_tab_db.strDbName = ClassEinstellungen.kDB_PER;
            list_tabelle_zu_db.Add(struct_tab_db);

            struct_tab_db.strNameTabelle = ClassEinstellungen.kTabZeitkarten;
            struct_tab_db.strDbName = ClassEinstellungen.kDB_MZK;
            list_tabelle_zu_db.Add(struct_tab_db);
        }

        public List<s_tabelle_in_db> doGetMdb2Tab()
        {
            // Returns the internal list itself, not a copy, so changes by the caller affect this
            // instance.
            return list_tabelle_zu_db;
        }

        public List<string> doGetLog()
        {
            // The caller gets a copy and the internal list is cleared, so a second call with no
            // new messages returns an empty list.
            List<string> liste = new List<string>();
            liste.AddRange(listLog);
            listLog.Clear();
            return liste;
        }

        public List<string> doGetErrLog()
        {
            List<string> liste = new List<string>();
            liste.AddRange(errLog);
            errLog.Clear();
            return liste;
        }


        public bool isXmlFileExisting()
        {
            // Checks only that the file exists at the fixed path; its content is checked later by
            // doReadIni.
            if (File.Exists(strXMLFullFilename))
            {
                return true;
            }
            return false;
        }

        public List<s_db_datei> doGetEmptyFileList()
        {
            // This local list shadows the field of the same name; the field is not touched here.
            List<s_db_datei> list_db_dateien = new List<s_db_datei>();
            s_db_datei struct_db_dateien = new s_db_datei();

            // The path is set once and stays empty for all six entries, because each Add copies
            // the struct with only strDbName changed.
            struct_db_dateien.strPathAndDbName = string.Empty;

            struct_db_dateien.strDbName = kDB_ADR;
            list_db_dateien.Add(struct_db_dateien);

            struct_db_dateien.strDbName = kDB_BDE;
            list_db_dateien.Add(struct_db_dateien);

            struct_db_dateien.strDbName = kDB_MBWSFW;
            list_db_dateien.Add(struct_db_dateien);

            struct_db_dateien.strDbName = kDB_OBJ;
            list_db_dateien.Add(struct_db_dateien);

            struct_db_dateien.strDbName = kDB_PER;
            list_db_dateien.Add(struct_db_dateien);

            struct_db_dateien.strDbName = kDB_MZK;
            list_db_dateien.Add(struct_db_dateien);

            // The order ADR, BDE, MBWSFW, OBJ, PER, MZK becomes the element order in a new ini
            // file and the order of doReadIni's output list.
            return list_db_dateien;
        }

        /// <summary>
        /// Erstellt die ini-Datei neu
        /// Die Datei enthält die Pfadangaben zu den Datenbanken
        /// </summary>
        /// <param name="list_db_dateien">Liste der Pfadangaben zu allen DB</param>
        /// <returns></returns>
        public bool doCreateIni(ref List<s_db_datei> list_db_dateien)
        {
            try
            {
                // Xml-Writer wird instanziiert
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = ("   ");

                // Creating the writer on the path replaces any existing ini file.
                using (XmlWriter writer = XmlWriter.Create(strXMLFullFilename, settings))
                {
                    // Write XML data.
                    writer.WriteStartDocument(true);
                    writer.WriteStartElement(ClassEinstellungen.kStartElement);
                    writer.WriteComment("ini-Datei fuer die DallaBex-Schnittstelle");

                    // 1.Abschnitt - DB - Folgendes ist wichtig für den Zugriff von .net auf die mdb-Dateien
                    // Das Attribut "id" kennzeichnet die ini-Datei, darauf wird später geprüft
                    writer.WriteStartElement(ClassEinstellungen.kChildElementNamePC);
                    // doReadIni looks for this attribute value to recognise the file, so it must
                    // stay in step with the reading side.
                    writer.WriteAttributeString(ClassEinstellungen.kAttributeNameID,
                                                ClassEinstellungen.kIniAttributAllgemein);

                    foreach (s_db_datei item in list_db_dateien)
                    {
                        // One element per entry, named after the file with the path as text, e.g.
                        // an ADR.MDB element containing C:\Daten\ADR.MDB. A name that is not a
                        // valid XML name makes the writer throw, and the method then returns
                        // false.
                        writer.WriteElementString(item.strDbName, item.strPathAndDbName);
                    }
                    writer.WriteEndElement();// end:pc

                    writer.WriteEndElement();// end root
                    writer.WriteEndDocument();
                }

                // Returns true only after the writer has been disposed by the using block.
                return true;
            }
            catch (Exception ex)
            {
                // Only the message is logged, and nothing is rethrown.
                this.errLog.Add(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Liest die Datenbankpfade und Filenames für die mdb-Dateien aus der ini-xml-Datei
        /// </summary>
        /// <param name="out_list_db_dateien"></param>
        /// <returns></returns>
        public bool doReadIni(out List<s_db_datei> out_list_db_dateien)
        {
            // Drives the expected file names from doGetEmptyFileList, not from the file. As a
            // result, element order in the ini does not matter, extra elements are ignored and
            // missing ones are reported.
            bool bIsOK = true;
            // liefert alle Pfadangaben - alle auf leere Strings gesetzt
            List<s_db_datei> list_db_dateien = doGetEmptyFileList();
            // The out list is created before the try, so after an exception the caller still
            // receives a list holding whatever was added before it.
            out_list_db_dateien = new List<s_db_datei>();

            try
            {
                bool bool_ini_datei = false;
                string strError = string.Empty;

                // Datei einlesen
                XElement rootElements = XElement.Load(strXMLFullFilename);

                // Einlesen, nachdem das Attribut gefunden wurde
                IEnumerable<XElement> xElements = rootElements.Elements(ClassEinstellungen.kChildElementNamePC);

                // Every pc element under the root is processed. With no pc element the marker flag
                // stays false and the method returns false at the end.
                foreach (XElement xElement in xElements)
                {
                    // es wird gesucht nach dem Attribut namens id
                    XAttribute xAttribs = xElement.Attribute(ClassEinstellungen.kAttributeNameID);

                    // falls das Attribut existiert, muss es auch das Kennzeichen der ini-Datei haben
                    if (xAttribs != null)
                    {
                        string strAttribVal = xAttribs.Value;

                        if (strAttribVal.Equals(ClassEinstellungen.kIniAttributAllgemein))
                        {
                            bool_ini_datei = true;
                        }
                        else
                        {
                            bool_ini_datei = false;
                        }
                    }//else
                    else
                    {
                        // The marker flag keeps its previous value here. For the first pc element
                        // that value is false, so reading stops at the check below.
                        strError = "Es wurde kein Attribut mit dem Namen 'id' gefunden";
                        this.errLog.Add(strError);
                    }

                    // A pc element without the marker ends reading and returns false.
                    if (!bool_ini_datei)
                    {
                        return false;
                    }

                    // korrekte Datei wurde gefunden
                    foreach (s_db_datei item in list_db_dateien)
                    {
                        // A new struct for each file name, so a failed lookup leaves strDbName
                        // empty or set and the path null.
                        s_db_datei tempStruct = new s_db_datei();

                        try
                        {
                            tempStruct.strDbName = item.strDbName;
                            // If the element is missing, myXmlElementSuchen returns null and
                            // ExpandEnvironmentVariables throws, so the catch logs it and the
                            // entry is not added. The checks below then log two more messages for
                            // the same file. A value such as %USERPROFILE%\ADR.MDB is expanded
                            // before it is checked.
                            tempStruct.strPathAndDbName = Environment.ExpandEnvironmentVariables(
                                                            myXmlElementSuchen(xElement.Element(item.strDbName), item.strDbName));

                            out_list_db_dateien.Add(tempStruct);
                        }
                        catch (Exception e2)
                        {
                            strError = "Fehler beim Lesen der xml-ini-Datei (" + item.strDbName + ") " + e2.Message;
                            this.errLog.Add(strError);
                            bIsOK = false;
                        }//catch

                        // Path.IsPathRooted is false for a relative path such as Daten\ADR.MDB and
                        // for a null path. The entry has already been added, but the overall
                        // result becomes false.
                        if (!Path.IsPathRooted(tempStruct.strPathAndDbName))
                        {
                            strError = @"Pfadangabe für " + tempStruct.strDbName + " ist ungültig" + Environment.NewLine 
                                        + tempStruct.strPathAndDbName;
                            this.errLog.Add(strError);
                            bIsOK = false;
                        }

                        // Runs even after the rooted check failed, so a bad path can produce two
                        // messages.
                        if (!File.Exists(tempStruct.strPathAndDbName))
                        {
                            strError = "Die MS Access-Datei " + tempStruct.strDbName + " existiert nicht" 
                                        + Environment.NewLine
                                        + tempStruct.strPathAndDbName;
                            this.errLog.Add(strError);
                            bIsOK = false;
                        }
                    }//foreach innen

                }//foreach

                // True only if a marked pc element was read and every path passed both checks.
                return bIsOK && bool_ini_datei;
            }//try
            catch (Exception e1)
            {
                // Covers a missing or malformed XML file, because XElement.Load throws in both
                // cases.
                this.errLog.Add(e1.Message);
                return false;
            }
        }

        /// <summary>
        /// strAccessDatei is the target database file; it is opened first, then each source file.
        /// </summary>
        public bool doVerbindungTesten(string strAccessDatei)
        {
            string strError = string.Empty;
            List<s_db_datei> list_db_dateien;

            // Xml-Datei drinnen?
            bool bIsOK = isXmlFileExisting();
            if (!bIsOK)
            {
                // A missing ini file ends the test at once, with this single message in errLog.
                strError = "FEHLER - Datei fehlt: " + this.strXMLFullFilename;
                this.errLog.Add(strError);
                // Datenbankattribute auf leere String ändern
                list_db_dateien = doGetEmptyFileList();
                return bIsOK;
            }

            // Verbindungstest
            bIsOK = doReadIni(out list_db_dateien);

            // ist Pfadangabe richtig?
            if (bIsOK)
                bIsOK = doValidatePath(ref list_db_dateien);
           
            // Abbruch: falls irgendwelche Datenbankpfade falsch sind
            if (!bIsOK)
                return bIsOK;

            // Testen, ob die Datenbank tatsächlich benutzt werden kann
            bIsOK = myTestConnection(strAccessDatei);
            // The target file is tested before the loop. The loop stops at the first failed
            // connection, so at most one connection error is logged.
            foreach (s_db_datei item in list_db_dateien)
            {
                //Abbruch, sobald ein Fehler auftritt
                if (!bIsOK)
                  break;
                // The source files are opened in the order of the list read from the ini.
                bIsOK = myTestConnection(item.strPathAndDbName);
            }

            // Abschlussmeldung, wenn alles OK
            if (bIsOK)
            {
                // The success message is also added to errLog, so the caller shows it in the same
                // place as the errors.
                strError = Environment.NewLine + "OK - Die Verbindung konnte hergestellt werden.";
                this.errLog.Add(strError);
            }

            return bIsOK;
        }

        /// <param name="strDbPathAndname"></param>
        /// <returns></returns>
        private bool myTestConnection(string strDbPathAndname)
        {
            // Verbindung kreieren + anshcliessend schliessen
            try
            {
                // Connection tests always use the ole_db_4 provider, which includes the password
                // clause.
                OleDbConnection conTest = ClassCreateConnections.doCreateConnDbAccess(strDbPathAndname,
                                        ClassCreateConnections.myEnumProvider.ole_db_4);
                if (conTest == null)
                {
                    errLog.Add("Connection zur Access-Datenbank " + strDbPathAndname + " konnte nicht erstellt werden");
                    return false;
                }

                // Closes and disposes the test connection; conTest is null afterwards if it was
                // open.
                ClassCreateConnections.doCloseConnection(ref conTest);
            }
            catch (Exception e1)
            {
                this.errLog.Add(e1.Message);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Prüft, ob alle Dateien auch tatsächlich am Pfad liegen und ob der Pfad überhaupt gültig ist<s.1>
        /// </summary>
        /// <param name="list_db_dateien"></param>
        /// <returns></returns>
        public bool doValidatePath(ref List<s_db_datei> list_db_dateien)
        {
            // For each entry, a path that is not rooted gives one message. Otherwise the existence
            // check and the name check both run, giving up to two messages. The loop does not stop
            // at the first failure.
            bool bIsOK = true;

            try
            {
                foreach (ClassEinstellungen.s_db_datei item in list_db_dateien)
                {
                    if (!Path.IsPathRooted(item.strPathAndDbName))
                    {
                        string strError = "Pfadangabe für " + item.strDbName + " ist ungültig" + Environment.NewLine
                                        + item.strPathAndDbName;
                        this.errLog.Add(strError);
                        bIsOK = false;
                    }
                    // enthält der Pfad die richtige Info
                    else
                    {
                        if (!File.Exists(item.strPathAndDbName))
                        {
                            string strError = "Die Datei " + Environment.NewLine + item.strPathAndDbName
                                            + Environment.NewLine + "existiert nicht.";
                            this.errLog.Add(strError);
                            bIsOK = false;
                        }

                        // Extrahiert den Dateinamen aus dem Pfad
                        string strFile = Path.GetFileName(item.strPathAndDbName);
                        // The comparison is case-sensitive. Example: an existing C:\Daten\adr.mdb
                        // for entry ADR.MDB fails here because "adr.mdb" differs from "ADR.MDB".
                        if (!strFile.Equals(item.strDbName))
                        {
                            string strError = "Pfad von " + item.strDbName + " ist nicht " + Environment.NewLine
                                            + item.strPathAndDbName;
                            this.errLog.Add(strError);
                            bIsOK = false;
                        }
                    }
                }

                // zum Abschluss für Tabellen-Datenbanken-Paare
                if (bIsOK)
                {
                    // The table-to-file pairs are listed in listLog only when every path passed,
                    // e.g. "ADR.MDB -> Adressen".
                    foreach (ClassEinstellungen.s_tabelle_in_db item in list_tabelle_zu_db)
                    {
                        string strHelp = item.strDbName + " -> " + item.strNameTabelle;
                        this.listLog.Add(strHelp);
                    }
                }
                return bIsOK;
            }
            catch (Exception e1)
            {
                this.errLog.Add(e1.Message);
                // Returns the flag as it stood when the exception occurred.
                return bIsOK;
            }
        }

        /// <param name="element"></param>
        /// <param name="strElementName"></param>
        /// <returns></returns>
        private string myXmlElementSuchen(XElement element, string strElementName)
        {
            // A missing element is logged and gives null. An element that is present but empty
            // gives an empty string, which then fails the rooted-path check in doReadIni.
            string strTemp = "";

            if (element != null)
            {
                // tatsächlicher Pfad aus Ini wird gelesen
                strTemp = element.Value;
            }
            else
            {
                this.errLog.Add("Es wurde kein Element mit dem Namen '" + strElementName + "' gefunden in Dallabex-ini.xml");
                return null;
            }
            return strTemp;
        }
        #endregion

        #region struct
        /// <summary>
        /// File name paired with its full path. As a struct it is copied on assignment and on
        /// List.Add.
        /// </summary>
        public struct s_db_datei
        {
            public string strDbName;
            public string strPathAndDbName;
        }

        /// <summary>
        /// Table name paired with the file name of the database that holds it.
        /// </summary>
        public struct s_tabelle_in_db
        {
            public string strNameTabelle;
            public string strDbName;
        }
        #endregion
    }//class
}//namespace
