/*
 * Backs up, compacts and restores a local Access database file, both locally and over FTP. The
 * constructor closes all database connections and makes sure a backup folder exists, taking it
 * from the settings or storing a default under local application data. doSichernFTP copies the
 * database into that folder and compacts the live file. It then zips and encrypts the copy,
 * uploads it into the client folder below the FTP backup root and records the backup date. The
 * restore methods turn a chosen local or downloaded file into an .mdb through
 * ClassConvertFileType. They then copy it over the live database, after keeping the old file as a
 * timestamped .BAK.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using QuadaRix.Allgemein;
using QuadaRix.Container;
using QuadaRix.Info;
using QuadaRix.db;

namespace QuadaRix.Datensicherung
{
    internal class ClassDatensicherung : ClassAbstract
    {
        /// <summary>
        /// One backup found on the server: its file name and the third hyphen-separated part of
        /// that name, which holds the date in names built by doSaveAndCompactDatabase.
        /// </summary>
        public struct s_serverData
        {
            public string strFileName;
            public string strDatum;
        };

        /// <summary>
        /// Path of the live database; every copy, compaction and replacement in this class works on
        /// this file.
        /// </summary>
        private string strDBFullName;
        private string strDBFolder;
        private string strBackupFolder;

        public ClassDatensicherung(string strDB)
        {
            try
            {
                // Connections are closed first so that the other methods can copy, compact and
                // replace the database file.
                ClassStaticDB.closeAllConnections();
                strDBFullName = strDB;

                strDBFolder = Path.GetDirectoryName(strDB);
                strBackupFolder = ClassSettings.doGetValue(ClassSettings.enumSetting.OrdnerDatensicherung);
                if (string.IsNullOrEmpty(strBackupFolder))
                {
                    string myLocAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    strBackupFolder = myLocAppData + @"\Zeitwirtschaft_DatenSicherung";

                    // The default folder is stored in the settings, so later runs use the same
                    // folder.
                    ClassSettings.doSetValue(ClassSettings.enumSetting.OrdnerDatensicherung, strBackupFolder);
                }
                if (!Directory.Exists(strBackupFolder))
                {
                    Directory.CreateDirectory(strBackupFolder);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        public string doSichernFTP()
        {
            // This check runs before the try, so its exception is thrown without being logged.
            if (string.IsNullOrEmpty(strDBFullName)) throw new Exception("DB-Dateiname fehlt");

            try
            {
                string strCryptFile = string.Empty;
                // Compacts the live database and returns the path of the uncompacted copy placed
                // in the backup folder.
                string strBackupFullFileName = doSaveAndCompactDatabase();
                string strZipFile = strBackupFullFileName + ".zip";

                ClassZipFiles myZip = new ClassZipFiles();
                List<string> lXFiles = new List<string>();
                lXFiles.Add(strBackupFullFileName);
                // The zip takes the name of the copy plus .zip and is protected with the database
                // password.
                myZip.doZipFile(ref lXFiles, ref strZipFile);

                Crypto.ClassCrypto myCrypto = new Crypto.ClassCrypto();
                // When encryption fails it returns false, and the unencrypted zip is uploaded
                // instead. The temp .crypto file is deleted only after a successful upload,
                // because an upload error leaves through the catch.
                if (myCrypto.doVerschluesseln(strZipFile, out strCryptFile))
                {
                    doSaveOnServer(strCryptFile);
                    File.Delete(strCryptFile);
                }
                else
                {
                    doSaveOnServer(strZipFile);
                }

                // The zip is removed in both cases; the .mdb copy stays in the backup folder, and
                // its path is the return value.
                if (File.Exists(strZipFile)) File.Delete(strZipFile);

                ClassIntervallDatensicherung myInterVall = new ClassIntervallDatensicherung();
                // Stores today as the last backup day, which istSicherungRatsam counts its
                // interval from.
                myInterVall.setDatumSicherung();
                return strBackupFullFileName;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        public string doRestoreDatabaseDlg()
        {
            try
            {
                OpenFileDialog myFileOpen = new OpenFileDialog
                {
                    Filter = "Verschlüsselte Dateien (*.crypto)|*.crypto|MS Access Dateien (*.mdb)|*.mdb|Zip Dateien (*.zip)|*.zip|Backup Dateien (*.BAK)|*.BAK",
                    InitialDirectory = strBackupFolder
                };

                // ShowDialog returns a nullable bool; only an explicit true restores, and any
                // other result returns null.
                if (myFileOpen.ShowDialog() == true)
                {
                    Datensicherung.ClassConvertFileType myConvert = new Datensicherung.ClassConvertFileType(myFileOpen.FileName);
                    // The chosen file (.crypto, .zip, .BAK or .mdb) is first turned into an .mdb,
                    // then copied over the live database.
                    string strDbToUse = myConvert.doConvertToMdb();
                    return doReplaceDatabase(strDbToUse);
                }
                return null;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        public string doRestoreDatabase(string strMdbFile)
        {
            try
            {
                // Unlike the exceptions elsewhere, a missing file only shows a message, logs it
                // and returns an empty string.
                if (!File.Exists(strMdbFile))
                {
                    ClassFm myFm = new ClassFm();
                    string strMsg = myFm.myGetMsg(ClassFm.enumMsg.keine_Datei);
                    ClassStaticMsg.doMessage(strMsg, "Unerwarteter Fehler");
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
                    return string.Empty;
                }

                return doReplaceDatabase(strMdbFile);
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        private string doReplaceDatabase(string strDbToUse)
        {
            try
            {
                // The old database is kept beside itself as <name>.<stamp>.BAK, with the stamp
                // ordered year, day, month and then a 12-hour time. A .BAK of the same name is
                // deleted first because File.Copy does not overwrite.
                string strDbAlt = strDBFullName + "." + DateTime.Now.ToString("yyyyddMM'-'hhmmss").ToString() + ".BAK";
                if (File.Exists(strDbAlt))
                    File.Delete(strDbAlt);
                // This copy needs the live file to exist; if it is missing, File.Copy throws and
                // nothing is replaced.
                File.Copy(strDBFullName, strDbAlt);
                if (File.Exists(strDBFullName))
                    File.Delete(strDBFullName);
                // The chosen file is copied, not moved, so it stays where it was.
                File.Copy(strDbToUse, strDBFullName);
                return strDBFullName;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        public string doSaveAndCompactDatabase()
        {
            try
            {
                // While the test database is active, nothing is copied or compacted, and the fixed
                // string "Dummy" is returned as the path.
                if (ClassStaticStatusTestDb.BTestDatenbank_aktiv)
                    return "Dummy";

                ClassPC_Info myPC = new ClassPC_Info();
                ClassBenutzer myBet = new ClassBenutzer();
                string strName = Path.GetFileNameWithoutExtension(strDBFullName);
                string strExt = Path.GetExtension(strDBFullName);
                // The name is built as <db name>-<user>-<yyyyMMdd>-<hour><minute><second>-<program
                // version><ext>; doGetFilenamesOnServer takes the date from the third
                // hyphen-separated part.
                StringBuilder myStrBuilderFilename = new StringBuilder(strName);
                _ = myStrBuilderFilename.Append("-").Append(myBet.myGetActiverUser_OhneUmlaut());
                _ = myStrBuilderFilename.Append("-").Append(DateTime.Now.Year).Append(DateTime.Now.Month.ToString("00")).Append(DateTime.Now.Day.ToString("00"));
                _ = myStrBuilderFilename.Append("-").Append(DateTime.Now.Hour).Append(DateTime.Now.Minute).Append(DateTime.Now.Second);
                _ = myStrBuilderFilename.Append("-").Append(myPC.doGetPgmVersionSmall());
                _ = myStrBuilderFilename.Append(strExt);

                string strBackupFullFileName = Path.Combine(strBackupFolder, myStrBuilderFilename.ToString());

                // Copies the live file to this path, then compacts the live file in place.
                doRepairAndCompact(strBackupFullFileName);

                return strBackupFullFileName;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Uploads the file into &lt;server&gt;/&lt;backup root&gt;/&lt;client folder&gt;. The root
        /// is created first when missing, because the client folder is created inside it.
        /// </summary>
        private void doSaveOnServer(string strBackupFullFileName)
        {
            try
            {
                ClassFTP myFTP = new ClassFTP();
                string strFtpServerPath = myFTP.getHostFTP();
                // The root folder name must equal ClassFTP.kMainPath, because getSicherungsPath
                // builds its path from that constant.
                doDirectoryAnlegen(ref myFTP, strFtpServerPath, "QuadaRix_Sicherung");

                ClassMandant myMandant = new ClassMandant();
                string strPathMandant = myMandant.myGet_FTP_Folder();
                strFtpServerPath = myFTP.getSicherungsPath();
                // The client folder is looked up and created inside the backup root.
                doDirectoryAnlegen(ref myFTP, strFtpServerPath, strPathMandant);

                myFTP.UploadToFTP(strBackupFullFileName, strPathMandant);
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same steps as doSaveOnServer, but public, so any local file can be uploaded into the
        /// client backup folder.
        /// </summary>
        public void doCopyToServer(string strFullName)
        {
            try
            {
                ClassFTP myFTP = new ClassFTP();
                string strFtpServerPath = myFTP.getHostFTP();
                doDirectoryAnlegen(ref myFTP, strFtpServerPath, "QuadaRix_Sicherung");

                ClassMandant myMandant = new ClassMandant();
                string strPathMandant = myMandant.myGet_FTP_Folder();
                strFtpServerPath = myFTP.getSicherungsPath();
                doDirectoryAnlegen(ref myFTP, strFtpServerPath, strPathMandant);

                myFTP.UploadToFTP(strFullName, strPathMandant);
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Creates strPathToCheck in hostAndPath unless the name listing of hostAndPath
        /// already holds it. A failed listing returns a single empty entry, so a directory create
        /// is then tried and may fail if the folder exists.
        /// </summary>
        private void doDirectoryAnlegen(ref ClassFTP myFtp, string hostAndPath, string strPathToCheck)
        {
            try
            {
                bool bIsPathOnServer = false;
                string[] strServerList = myFtp.directoryListSimple(hostAndPath);
                foreach (string item in strServerList)
                {
                    // Each listed name must match the folder name exactly, including case.
                    if (item.Equals(strPathToCheck))
                    {
                        bIsPathOnServer = true;
                        break;
                    }
                }
                if (!bIsPathOnServer)
                    myFtp.createDirectory(hostAndPath + "/" + strPathToCheck);
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        public List<s_serverData> doGetFilenamesOnServer()
        {
            try
            {
                ClassMandant myMandant = new ClassMandant();
                ClassFTP myFtp = new ClassFTP();
                List<s_serverData> lFilesOnServer = new List<s_serverData>();
                s_serverData serverData;

                // Lists <server>/<backup root>/<client folder> in detail, one line per entry.
                string strHostAndPath = myFtp.getMandantPath(myMandant.myGet_FTP_Folder());
                foreach (string strServerData in myFtp.directoryListDetailed(strHostAndPath))
                {
                    char[] cSeperator = new char[] { ' ' };
                    // The last space-separated token is taken as the file name. The empty entry
                    // left after the final separator has fewer than two tokens and is skipped.
                    string[] strServerList = strServerData.Split(cSeperator);
                    if (strServerList.Length >= 2)
                    {
                        string strFileName = strServerList[strServerList.Length - 1];
                        if (strFileName.Equals("DallaBex-Datenbanken.zip")) continue;
                        // Only names that contain .mdb or .accdb together with .zip are kept, as
                        // in <db>.mdb.zip and <db>.mdb.zip.crypto.
                        if (strFileName.Contains(".mdb") || strFileName.Contains(".accdb"))
                        {
                            if (strFileName.Contains(".zip"))
                            {
                                cSeperator = new char[] { '-' };
                                strServerList = strFileName.Split(cSeperator);
                                serverData.strFileName = strFileName;
                                // For example, db-user-YYYYMMDD-hms-ver.mdb.zip.crypto gives
                                // YYYYMMDD. A name with fewer than three hyphen parts throws here,
                                // and the error is logged and rethrown.
                                serverData.strDatum = strServerList[2];
                                // s_serverData is a struct, so Add stores a copy and the same
                                // variable can be refilled for the next entry.
                                lFilesOnServer.Add(serverData);
                            }
                        }
                    }
                }

                return lFilesOnServer;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        public string doRestoreFromServer(string strLocalPath, string strFileNameOnServer)
        {
            try
            {
                ClassFTP myFtp = new ClassFTP();
                string strLocalFileName = Path.Combine(strLocalPath, strFileNameOnServer);

                string hostAndPath = myFtp.getHostFTP();
                ClassMandant myMandant = new ClassMandant();

                string myMandantFtpDir = myMandant.myGet_FTP_Folder();
                hostAndPath = myFtp.getSicherungsPath();
                myFtp.download(myMandantFtpDir, strFileNameOnServer, strLocalFileName, ClassAbstract.e_remote_path.eSicherungsOrdner);
                ClassConvertFileType myConvert = new ClassConvertFileType(strLocalFileName);
                return myConvert.doConvertToMdb();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        private void doRepairAndCompact(string strFullFileNameNewSaveFile)
        {
            try
            {
                // GetTempFileName creates an empty file at a new temp path; it is deleted below so
                // the compaction can write its output there.
                string strTest = Path.GetTempFileName();
                // Creates the Jet Replication Objects engine: the CoClass of JRO.JetEngine is the
                // COM class DE88C160-FF2C-11D1-BB6F-00C04FAE22DA, or its stand-in where JRO is absent.
                JRO.JetEngine jro = new JRO.JetEngine();
                if (File.Exists(strFullFileNameNewSaveFile))
                    File.Delete(strFullFileNameNewSaveFile);
                // The backup copy is taken from the live file before compaction, so the backup
                // holds the uncompacted state.
                File.Copy(strDBFullName, strFullFileNameNewSaveFile);

                if (File.Exists(strTest))
                    File.Delete(strTest);
                jro.CompactDatabase("Data Source=" + strDBFullName + ClassStaticDB.myGetPasswortCmd(), "Data Source=" + strTest + ClassStaticDB.myGetPasswortCmd());

                // The live file is replaced only when the compacted output exists; otherwise it
                // stays untouched and the failure is logged and thrown.
                if (File.Exists(strTest))
                {
                    File.Delete(strDBFullName);
                    File.Move(strTest, strDBFullName);
                }
                else
                {
                    string strMsg = ToString() + " " + MethodBase.GetCurrentMethod().Name + " Sicherung fehlgeschlagen";
                    ClassLogger.Log(strMsg);
                    throw new Exception(strMsg);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

    }

}
