/*
 * Builds the list of label and value rows shown in the info view: program version, license and
 * client data, users, database, settings, runtime and hardware facts. getPC_Info starts a new list
 * on each call. When the database file is missing it returns only the version, machine name and
 * Windows user rows; otherwise it queries the client, permission, license, user, settings,
 * registry and hardware helpers in a fixed order. A failure in one of the two license blocks
 * becomes a row carrying the exception message, while any other failure is logged and closes the
 * list with an error row after whatever was collected so far.
 */
using System;
using System.Collections.Generic;
using gh_liz;
using QuadaRix.db;
using QuadaRix.Container;
using QuadaRix.Allgemein;

namespace QuadaRix.Info
{
    /// <summary>
    /// Informationen über den PC und die Datenbank werden zusammengestellt und wird dann im InfoControl angezeigt
    /// </summary>
    class ClassPC_Info
    {
        /// <summary>
        /// Length of the prefix of strProgrammVersion that doGetPgmVersionSmall returns. With the
        /// current constant, Substring(0, 6) gives "V60-08". It must not exceed the constant's
        /// length, or Substring throws.
        /// </summary>
        private const int kLNG_INFO = 6;
        /// <summary>
        /// One display row: a label that already carries its own tab padding and colon, plus the
        /// value text.
        /// </summary>
        public struct s_Pc_Info
        {
            public string strInfoName;
            public string strInfoText;
        }

        public const string strProgrammVersion = "V60-08 150922";
        /// <summary>
        /// Rebuilt on every getPC_Info call. The caller receives this field, so a later call
        /// replaces it rather than adding to the earlier list.
        /// </summary>
        private List<s_Pc_Info> listInfo;

        public ClassPC_Info()
        {
        }

        public List<s_Pc_Info> getPC_Info()
        {
            this.listInfo = new List<s_Pc_Info>();

            // One struct is reused for every row. Because s_Pc_Info is a value type, each Add
            // stores a copy, so later changes to the fields do not alter rows already in the list.
            s_Pc_Info sInfo = new s_Pc_Info();
            try
            {
                ClassEinstellungen classPath = new ClassEinstellungen();
                // Without a database file, only the three rows that need no database are produced
                // and the method returns early.
                if (!classPath.doDbFileExist())
                {                    
                    sInfo.strInfoName = "Programmversion\t\t: ";
                    sInfo.strInfoText = strProgrammVersion;
                    listInfo.Add(sInfo);
                    sInfo.strInfoName = "PC-Name\t\t: ";
                    sInfo.strInfoText = global::System.Environment.MachineName;
                    listInfo.Add(sInfo);
                    sInfo.strInfoName = "Windows-Benutzer\t: ";
                    sInfo.strInfoText = global::System.Environment.UserName;
                    listInfo.Add(sInfo);

                    return listInfo;
                }

                ClassMandant clMand = new ClassMandant();
                ClassBerechtigung classBerechtigung = new ClassBerechtigung();
                sInfo.strInfoName = "Programmversion\t\t: ";
                sInfo.strInfoText = ClassPC_Info.strProgrammVersion;
                listInfo.Add(sInfo);

                // If myGetName throws, the catch adds a row that still has the company label and
                // shows the message as text, and the customer number row is skipped. If only the
                // customer number call fails, the error row carries that label instead.
                try
                { /* die Lizenz ist möglicherweise nicht auf dem PC vorhanden */
                    sInfo.strInfoName = "Lizenz für Firma\t\t: ";
                    sInfo.strInfoText = clMand.myGetName();
                    listInfo.Add(sInfo);

                    sInfo.strInfoName = "Kunden-Nr.\t\t: ";
                    sInfo.strInfoText = classBerechtigung.getKndNrBeiTalribex();
                    listInfo.Add(sInfo);
                }
                catch (Exception ex)
                {
                    sInfo.strInfoText = ex.Message;
                    listInfo.Add(sInfo);
                }

                #region Lizenz-Gültigkeit
                try
                { /* die Lizenz ist möglicherweise nicht auf dem PC vorhanden */
                    sInfo.strInfoName = "Gültigkeit\t\t: ";
                    ClassLizenzVerwaltung cLiz = new ClassLizenzVerwaltung();
                    // A validity row appears only when the key check returns enuLizenzOK and
                    // isProbeLizenz writes non-empty text; the out argument fills the struct field
                    // directly. In every other case nothing is added for this label, unless an
                    // exception produces a row with the message.
                    if (cLiz.isLizenKeyGueltig() == ClassLizenzVerwaltung.enumLizenzInfo.enuLizenzOK)
                    {
                        cLiz.isProbeLizenz(out sInfo.strInfoText);
                        if (!string.IsNullOrEmpty(sInfo.strInfoText))
                            listInfo.Add(sInfo);
                    }
                }
                catch (Exception ex)
                {
                    sInfo.strInfoText = ex.Message;
                    listInfo.Add(sInfo);
                }
                #endregion Lizenz-Gültigkeit

                sInfo.strInfoName = "Adresse\t\t\t: ";
                sInfo.strInfoText = clMand.myGetAdresse();
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Telefon\t\t\t: ";
                sInfo.strInfoText = clMand.myGetTelefon();
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Weiterentwicklungen\t: ";
                // Boolean permissions are shown as "J" or "N".
                sInfo.strInfoText = (classBerechtigung.istWartungJa())? "J": "N";
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Rücksicherung vom Server\t: ";
                sInfo.strInfoText = (classBerechtigung.istRuecksicherungJa())? "J" : "N";
                listInfo.Add(sInfo);

                ClassBenutzer clBenutzer = new ClassBenutzer();
                sInfo.strInfoName = "QuadaRix-Benutzer\t\t: ";
                sInfo.strInfoText = clBenutzer.myGetActiverUser();
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Windows-Benutzer\t: ";
                sInfo.strInfoText = global::System.Environment.UserName;
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Max Anzahl Benutzer\t: ";
                sInfo.strInfoText = classBerechtigung.myGetMaxAnzUser().ToString();
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Max Anzahl Web-QuadaRix Benutzer\t: ";
                sInfo.strInfoText = classBerechtigung.getAnzWebQuadarixBenutzer_Alpha();
                listInfo.Add(sInfo);

                sInfo.strInfoName = "PC-Name\t\t: ";
                sInfo.strInfoText = global::System.Environment.MachineName;
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Datenbank-ID\t\t: ";
                sInfo.strInfoText = classBerechtigung.getDatenbankID();
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Datenbank\t\t: ";
                sInfo.strInfoText = ClassStaticDB.doGetDbDatei();
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Datenbank-Version\t: ";
                sInfo.strInfoText = classBerechtigung.getDB_Version();
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Outlook-Schnittstelle aktiv\t: ";
                // Only the stored value "1" counts as active; any other string gives "N".
                sInfo.strInfoText = (ClassSettings.doGetValue(ClassSettings.enumSetting.OutlookSchnittstelle).Equals("1")) ? "J" : "N";
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Programm-Ordner\t: ";
                // CurrentDirectory is the process working directory, which need not be the folder
                // of the executable.
                sInfo.strInfoText = global::System.Environment.CurrentDirectory;
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Sicherungs-Ordner\t: ";
                sInfo.strInfoText = ClassSettings.doGetValue(ClassSettings.enumSetting.OrdnerDatensicherung);
                listInfo.Add(sInfo);

                sInfo.strInfoName = "OperatingSystem\t\t: ";
                // Is64BitOperatingSystem reports the bitness of Windows, not of this process, so a
                // 32-bit process on a 64-bit system still gets the 64-bit text.
                if (global::System.Environment.Is64BitOperatingSystem)
                    sInfo.strInfoText = "Die Anwendung wird auf einem 64-Bit-System ausgeführt";
                else
                    sInfo.strInfoText = "Die Anwendung wird auf einem 32-Bit-System ausgeführt";
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Framework Laufzeitversion\t: ";
                // Environment.Version is the version of the common language runtime. It can differ
                // from the installed framework versions listed on the next row.
                sInfo.strInfoText = global::System.Environment.Version.ToString();
                listInfo.Add(sInfo);

                sInfo.strInfoName = "Framework Versionen\t: ";
                sInfo.strInfoText = ClassSystemTool.Get45or451FromRegistry();
                listInfo.Add(sInfo);

                ClassRegistry classRegistry = new ClassRegistry();
                sInfo.strInfoName = "Windows Produkt-ID\t: ";
                sInfo.strInfoText = classRegistry.doGetWindowsProduktKey();
                listInfo.Add(sInfo);

                // Constructing HardwareIDs queries nothing; the WMI lookup runs only when
                // BiosSerialNumber is read.
                QuadaRix.Info.System.HardwareIDs hID = new QuadaRix.Info.System.HardwareIDs();

                sInfo.strInfoName = "BIOS-Seriennummer\t: ";
                sInfo.strInfoText = hID.BiosSerialNumber;
                listInfo.Add(sInfo);
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the list, and the error row is appended
                // after them. If the database file check itself throws, the list holds only this
                // row.
                ClassLogger.Log( this.ToString(), "getPC_Info()", ex.Message);

                sInfo.strInfoName = "Unerwarteter Fehler";
                sInfo.strInfoText = ex.Message;
                listInfo.Add(sInfo);
            }
            return listInfo;
        }

        public string doGetPgmVersionSmall()
        {
            return strProgrammVersion.Substring(0, kLNG_INFO).Trim();
        }
    }
}
