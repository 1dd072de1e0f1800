#region Using
using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Reflection;
#endregion Using

namespace drarorel {
	/// <summary>
	/// Down up loads all liz files from the ftp folder QuadaRix_Verwaltung
	/// </summary>
	public class ClassLizMan {
		private ClassFTP myFtp;
		private string strQuellOrdner;
		private string strSubFolder1 = "Lizenzverwaltung";
		private string strSubFolder2 = "Lizenzen";

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="strSourceFolder">Folder with all the XML Files and db file</param>
		public ClassLizMan(string strSourceFolder) {
			try {
				strQuellOrdner = strSourceFolder;

				myFtp = new ClassFTP();
				// On these machine names the licences go to "test_ordner" instead of
				// "Lizenzverwaltung".
				if (Environment.MachineName.Equals("THINKPAD-DEV") ||
					Environment.MachineName.StartsWith("PCML") ||
					Environment.MachineName.Equals("PCDG")
					) {
					strSubFolder1 = "test_ordner";
				}
				// Must follow the machine-name check. ClassFTP keeps the values passed here.
				myFtp.setSicherungsPath(strSubFolder1,strSubFolder2);
			} catch (Exception) {
				#region Methoden-Fehler
				throw;
				#endregion Methoden-Fehler
			}
		}//Ctor

		/// <summary>
		/// Save all liz/type file from source folder in ftp folder: /QuadaRix_Verwaltung/.../Lizenzen
		/// </summary>
		/// <param name="strDbFullname">
		/// full name of db to be uploaded.
		/// </param>
		/// <param name="strFehlerMsg">Error msg. If empty no error.</param>
		public void doSaveOnServer(string strDbFullname, out string strFehlerMsg) {
			// check for /QuadaRix_Verwaltung
			// check for /QuadaRix_Verwaltung/.../Lizenzen -->leeren, wenn vorhanden
			// upload alle Dateien
			// upload db-file
			//
			// check existance of directories
			strFehlerMsg = string.Empty;
			// The folders are ensured top down. Each check lists the parent, so the parent has to
			// exist first.
			try {
				//check for /QuadaRix_Verwaltung on ftp-server
				string strPath = myFtp.getHostFTP();
				myDirectoryAnlegen(strPath, ClassFTP.strMainServerPath);

				//check for /QuadaRix_Verwaltung/Lizenzverwaltung
				strPath = myFtp.getMainPath();
				myDirectoryAnlegen(strPath, strSubFolder1);

				//check for /QuadaRix_Verwaltung/Lizenzverwaltung/Lizenzen
				strPath = myFtp.getFolder1Path();
				myDirectoryAnlegen(strPath, strSubFolder2);

				//Directory Lizenzen leeren
				try {
					myDirectoryLeeren(strPath, strSubFolder2);
				} catch (Exception ex) {
					//störung nicht bearbeiten
					strFehlerMsg = ex.Message;
				}
				//
				//upload all files from local hard drive
				try {
					DirectoryInfo folder = new DirectoryInfo(strQuellOrdner);
					// Top-level files only. The first failed upload stops the rest, and files
					// already sent stay on the server.
					foreach (FileInfo fInfo in folder.EnumerateFiles()) {
						//Directory: getSaveFolderPath()
						myFtp.UploadToFTP(Path.Combine(strQuellOrdner, fInfo.Name));
					}
					//upload db
					myFtp.UploadToFTP(strDbFullname);
				} catch (Exception ex) {
					#region Methoden-Fehler
					throw new Exception("Beim Versuch, einen Ordner zu lesen, ist ein Fehler aufgetreten: " + ex.Message);
					#endregion Methoden-Fehler
				}
			} catch (Exception ex) {
				#region Methoden-Fehler
				throw new Exception(ToString() + MethodBase.GetCurrentMethod().Name + ex.Message);
				#endregion Methoden-Fehler
			}
		}

		#region Methoden - Hilfs

		/// <summary>
		/// Directory leeren
		/// </summary>
		/// <param name="strFTP_Adresse"></param>
		/// <param name="strPath2"></param>
		private void myDirectoryLeeren(string strFTP_Adresse, string strPath2) {
			try {
				string completeDiectory = strFTP_Adresse + "/" + strPath2;
				// A failed listing returns { "" }, so nothing is deleted and no error is raised.
				string[] directory = myFtp.directoryListSimple(completeDiectory);
				foreach (string fileString in directory) {
					try {
						// Skips empty entries (the trailing split entry and the error result) and
						// names such as "." and "..". The first failed delete stops the loop.
						if (string.IsNullOrEmpty(fileString) || fileString.StartsWith(".")) continue;

						myFtp.delete(strFTP_Adresse + "/" + strPath2 + "/" + fileString);
					} catch (Exception ex) {
						#region Methoden-Fehler
						throw new Exception("Aufräumung: Konnte nicht gelöscht werden. Datei:" + fileString + ex.Message);
						#endregion Methoden-Fehler
					}
				}
			} catch (Exception ex) {
				#region Methoden-Fehler
				throw new Exception(ToString() + MethodBase.GetCurrentMethod().Name + ex.Message);
				#endregion Methoden-Fehler
			}
		}//myDirectoryLeeren

		/// <summary>
		/// Check ein FTP-Verzeichnis. Wenn nicht da, erstelle anlegen
		/// </summary>
		/// <param name="strFTP_Adresse"></param>
		/// <param name="strPathToCheck"></param>
		private void myDirectoryAnlegen(string strFTP_Adresse, string strPathToCheck) {
			try {
				bool bIsOnServer = false;//is path already av?
				string[] directory = myFtp.directoryListSimple(strFTP_Adresse);
				foreach (string fileString in directory) {
					// Exact, case-sensitive match. When the listing fails it returns { "" }, so
					// creation is attempted anyway.
					if (fileString.Equals(strPathToCheck)) {
						bIsOnServer = true;
						break;
					}
				}
				//if not create directory
				if (!bIsOnServer) {
					myFtp.createDirectory(strFTP_Adresse, strPathToCheck);
				}
			} catch (Exception ex) {
				#region Methoden-Fehler
				throw new Exception(ToString() + MethodBase.GetCurrentMethod().Name + ex.Message);
				#endregion Methoden-Fehler
			}
		}//myDirectoryAnlegen
		#endregion Methoden - Hilfs

		/// <summary>
		/// Hole eine .xml-Datei vom Server.
		/// </summary>
		/// <param name="strLizenzXmlDatei">z.B. 1_2014_2015.lizenz.xml</param>
		/// <param name="strTargetFolder">Bsp-Ordner D:\ProgrammFiles\dotnet\CYMEMEXLizenzverwaltungServerKopie</param>
		/// <param name="sbMsg">ist false, so ist eine Fehlermeldung da</param>
		/// <returns>true wenn ohne Fehler, sonst false mit Msg in Stringbuilder</returns>
		public bool doGetFileFromServer(string strLizenzXmlDatei, string strTargetFolder, out StringBuilder sbMsg) {
			sbMsg = new StringBuilder(10);
			//delete local file if exist
			try {
				string strLocalFullName = Path.Combine(strTargetFolder, strLizenzXmlDatei);

				if (File.Exists(strLocalFullName)) {
					File.Delete(strLocalFullName);
				}
			} catch (Exception ex) {
				// A failed delete is recorded, but the download is still tried. The method can
				// return true with text in sbMsg.
				sbMsg.Append("delete:").Append(ex.Message);
			}
			//download from Server
			string strLocalFullName1 = Path.Combine(strTargetFolder, strLizenzXmlDatei);
			// One retry after 400 ms. Only the second failure's text is appended, and false is
			// returned only if both attempts fail.
			string retString=doFtp_From_Server(ref strLocalFullName1);
			//it could be that the file just has been moved; so nu just try again
			if(!string.IsNullOrEmpty(retString)) {
				// let's rest for a moment....
				Thread.Sleep(400);
				retString=doFtp_From_Server(ref strLocalFullName1);
				if(!string.IsNullOrEmpty(retString)) {
					//record the error and return
					sbMsg.Append(retString);
					return false;
				}
			}
			return true;
		}//doGetFileFromServer
		#region Methoden - Hilfs
		/// <summary>
		/// Returns string.Empty on success, otherwise the error text. The ref argument is not
		/// changed.
		/// </summary>
		private string doFtp_From_Server(ref string strPathAndFileName) {
			try {
				myFtp.download(strPathAndFileName);
			} catch (Exception ex) {
				#region Methoden-Fehler
				StringBuilder sbX_ret = new StringBuilder(" myFtp.download: ");
				sbX_ret.Append("Beim Versuch, einen Ordner zu lesen, ist ein Fehler aufgetreten: ").Append(ex.Message)
					.Append(" Datei:").Append(strPathAndFileName);
				return sbX_ret.ToString();
				#endregion Methoden-Fehler
			}
			return string.Empty;
		}//doFtp_From_Server
		#endregion Methoden - Hilfs
	}//end class
}//ns
