/*
 * Decides whether a newer program version exists by comparing an integer downloaded over FTP with
 * one read from pc_version.txt in the "updater" folder directly under the current directory. It
 * returns true only when the server number is greater. Any exception is logged together with both
 * values and gives false.
 */
using System;
using System.IO;
using QuadaRix.Allgemein;
using QuadaRix.Datensicherung;

namespace QuadaRix.Container {
    internal class ClassVersionCheck : ClassAbstract {
        /// <summary>
        /// Server file name, local folder name and local file name; the folder is searched only at
        /// the top level of the current directory.
        /// </summary>
        private const string kFileNameOnServer = "update_version.txt";
        private const string kFolderLocal = "updater";
        private const string kFileNameLocal = "pc_version.txt";

        public ClassVersionCheck() {
            }

        public bool doIsNewVersionAvaiable() {
            // Both versions start at -1. If the local folder is not found, the local value stays
            // -1, so a server value of 12 gives 12 > -1 and reports a new version.
            int iVersion_Local = -1;
            int iVersion_Server = -1;
            try {
                ClassFTP fFTP = new ClassFTP();
                // The downloaded version file goes into a new temporary file that is deleted
                // further down.
                string strTmpFile = Path.GetTempFileName();
                string strRemoteFileName = fFTP.getHostFTP() + "/" + kFileNameOnServer;

                //Versions-Nr von Server auslesen (Versionsdatei)
                fFTP.download(fFTP.getVersionChkPath("QuadaRix_Startseite"), kFileNameOnServer, strTmpFile, e_remote_path.eVersionChkOrdner);
                string strTemp = File.ReadAllText(strTmpFile).Trim();
                // int.Parse throws on non-numeric text; the outer catch then returns false.
                iVersion_Server = int.Parse(strTemp);

                //von lokalen PC auslesen
                string[] directories = System.IO.Directory.GetDirectories(Environment.CurrentDirectory, kFolderLocal, System.IO.SearchOption.TopDirectoryOnly);
                // Only exactly one match is read; zero or several matches are logged and leave the
                // local value at -1.
                if (directories.Length == 1) {
                    strTemp = File.ReadAllText(Path.Combine(directories[0], kFileNameLocal)).Trim();
                    iVersion_Local = int.Parse(strTemp);
                } else if (directories.Length < 1) {
                    ClassFm myFM = new ClassFm();
                    ClassLogger.Log(this.ToString(), myFM.myGetMsg(ClassFm.enumMsg.VersionsOrdnerFehlt));
                } else {
                    ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "Falsche Anzahl lokale Ordner:" + directories.Length.ToString() + " (Ordner erwartet:" + kFolderLocal);
                    for (int i = 0; i < directories.Length; i++) {
                        ClassLogger.Log("Ordner " + (i + 1).ToString(), directories[i]);
                    }
                }

                //temporäre Datei löschen
                try {
                    // A failed delete of the temporary file is only logged and does not change the
                    // result.
                    File.Delete(strTmpFile);
                } catch (Exception ex) {
                    ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                }

                if (iVersion_Server > iVersion_Local) {
                    return true;
                }
                return false;
            } catch (Exception ex) {
                // Logs the error and then both version values as read so far, with -1 meaning not
                // read.
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "Versions-Nr konnte nicht ermittelt werden", "Server-Version:" + iVersion_Server.ToString() + " / Pc-Version:" + iVersion_Local.ToString());
                return false;
            }
        }
    }
}
