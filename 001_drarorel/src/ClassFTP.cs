/*
 * Wraps FtpWebRequest calls against one FTP server whose address and login come from environment
 * variables read once when the type is first used. A caller first sets two subfolder names with
 * setSicherungsPath. getMainPath, getFolder1Path and getSaveFolderPath then build nested URLs from
 * the server, the fixed main path and those names. UploadToFTP and download address files inside
 * that save folder by file name alone, while the other operations take a full URL or a path
 * relative to the server root. Upload, download, delete, rename and createDirectory rethrow
 * failures; the size, date and listing queries return empty results instead.
 */
#region Using
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Security;
using System.Reflection;
#endregion Using

namespace drarorel {
    class ClassFTP {

        /// <summary>
        /// Fixed first folder under the server root; getMainPath, getFolder1Path and
        /// getSaveFolderPath all start with it.
        /// </summary>
        public const string strMainServerPath = "QuadaRix_Verwaltung";
        // Server and login of the licence files; a local run sets them through the environment.
        private static readonly string ftpServer = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_LIZENZ_FTP_SERVER") ?? "ftp://files.example";

		/// <summary>
		/// Read once at type initialization together with the password, so later changes to the
		/// environment are not seen by this class.
		/// </summary>
		private static readonly string user = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_LIZENZ_FTP_USER") ?? "FTP_USER";
		private static readonly string pass = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_LIZENZ_FTP_PASSWORD") ?? "FTP_PASSWORD";

        /// <summary>
        /// Chunk size for the upload writes and the download reads.
        /// </summary>
        private const int bufferSize = 2048;

        /// <summary>
        /// Copy of the server URL set in the constructor; rename, getFileCreatedDateTime and
        /// getFileSize put it plus "/" in front of the relative path they receive.
        /// </summary>
        private string host = string.Empty;
        /// <summary>
        /// für die Sicherungsdatei im Backup-Verzeichnisse
        /// </summary>
        private string strSubFolder1 = string.Empty;
        /// <summary>
        /// für die Sicherungsdatei im Backup-Unter-Verzeichnissen
        /// </summary>
        private string strSubFolder2 = string.Empty;

        public ClassFTP() {
            this.host = ClassFTP.ftpServer;
        }

        /// <summary>
        /// Hole die Path zum Server
        /// </summary>
        /// <returns>ftp Path</returns>
        public string getHostFTP() {
            return ClassFTP.ftpServer;
        }//getHostFTP

        /// <summary>
        /// Hole die Path zum Server: MainPath
        /// </summary>
        /// <returns>ftp QuadaRix_Verwaltung</returns>
        public string getMainPath() {
            // Result is the server URL, "/" and strMainServerPath with no trailing slash, so
            // callers append "/" and a name themselves.
            StringBuilder sb_Ret = new StringBuilder(ClassFTP.ftpServer);
            sb_Ret.Append("/");
            sb_Ret.Append(ClassFTP.strMainServerPath);
            return sb_Ret.ToString();
        }//getMainPath
        /// <summary>
        /// Hole die Path zum Server: Folder1Path
        /// </summary>
        /// <returns>ftp QuadaRix_Verwaltung/SubFolder1</returns>
        public string getFolder1Path() {
            // strSubFolder1 is appended even when it is empty, which leaves a trailing "/" if
            // setSicherungsPath was never called.
            StringBuilder sb_Ret = new StringBuilder(ClassFTP.ftpServer);
            sb_Ret.Append("/");
            sb_Ret.Append(ClassFTP.strMainServerPath);
            sb_Ret.Append("/");
            sb_Ret.Append(strSubFolder1);
            return sb_Ret.ToString();
        }//getFolder1Path

		/// <summary>
		/// Hole die Path zum Server: SaveFolderPath =  ... ../Lizenzen 
		/// </summary>
		/// <returns>ftp QuadaRix_Verwaltung/SubFolder1/SubFolder2</returns>
		public string getSaveFolderPath() {
            StringBuilder sb_Ret = new StringBuilder(getFolder1Path());
            // An empty second subfolder is skipped, so setSicherungsPath("Datenbanksicherungen",
            // "") gives server/main path/Datenbanksicherungen as the save folder.
            if (!string.IsNullOrEmpty(strSubFolder2)) {
                sb_Ret.Append("/");
                sb_Ret.Append(strSubFolder2);
            }
            return sb_Ret.ToString();
        }//getSaveFolderPath

        /// <summary>
        /// ftp Path to save DB-File
        /// </summary>
        /// <param name="strSubFolder1">z.B. "Datenbanksicherungen"</param>
        /// <param name="strSubFolder2">z.B. "AlleSaisons"</param>
        public void setSicherungsPath(string strSubFolder1, string strSubFolder2) {
            // Must run before UploadToFTP or download, because both build their target from these
            // two fields through getSaveFolderPath.
            this.strSubFolder1 = strSubFolder1;
            this.strSubFolder2 = strSubFolder2;
        }//setSicherungsPath

        /// <summary>
        /// Upload a File (Dateiname incl Path)
        /// </summary>
        /// <param name="inFullPathToLocalFile">Full Path To LocalFile</param>
        public void UploadToFTP(string inFullPathToLocalFile) {
            try {
                // Only the file name part of the local path is kept, so C:\data\a.xml is uploaded
                // as save folder + "/a.xml" and any existing remote file of that name is the
                // target.
                StringBuilder sbUploadFromLocalPathFileName = new StringBuilder(getSaveFolderPath()).Append("/");
                sbUploadFromLocalPathFileName.Append(Path.GetFileName(inFullPathToLocalFile));
                FtpWebRequest reqFTP;
				reqFTP = (FtpWebRequest)FtpWebRequest.Create(sbUploadFromLocalPathFileName.ToString());
                reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
                reqFTP.Credentials = new NetworkCredential(user, pass);
                reqFTP.UsePassive = true;
                reqFTP.UseBinary = true;
                reqFTP.KeepAlive = false;
                using (FileStream fs = File.OpenRead(inFullPathToLocalFile)) {
                    // The whole file is loaded into memory and the local stream is closed before
                    // the FTP request stream is opened.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    fs.Close();

					Stream reqStream = reqFTP.GetRequestStream();
                    int offset = 0;
                    // The first chunk is at most bufferSize; a file shorter than that is sent in
                    // one write, and an empty file skips the loop, giving an empty upload.
                    int toSend = buffer.Length > ClassFTP.bufferSize ? ClassFTP.bufferSize : buffer.Length;
                    while(offset < buffer.Length) {
                        reqStream.Write(buffer, offset, toSend);
                        offset += toSend;
                        // The last chunk shrinks to the remaining bytes: for 5000 bytes the writes
                        // are 2048 at offset 0, 2048 at 2048, then 904 at 4096, ending at offset
                        // 5000.
                        toSend = (buffer.Length - offset) < toSend ? (buffer.Length - offset) : toSend;
                    }
                    reqStream.Close();
                }
            } catch (Exception ex) {
                #region Methoden-Fehler
                // The message joins the type name, the method name and the inner message without
                // separators, and the inner exception itself is not attached.
                throw new Exception(ToString() + MethodBase.GetCurrentMethod().Name + ex.Message);
                #endregion Methoden-Fehler
            }
        }//UploadToFTP

		/// <summary>
		/// Download a File (Dateiname incl Path)
		/// </summary>
		/// <param name="localFileFullName">local Full Path + file name</param>
		public void download(string localFileFullName) {
            try {
                // The remote file is looked up in the save folder under the local file's name, so
                // the local name decides which server file is fetched.
                StringBuilder sbUploadFromLocalPathFileName = new StringBuilder(getSaveFolderPath()).Append("/");
                sbUploadFromLocalPathFileName.Append(Path.GetFileName(localFileFullName));

                FtpWebRequest reqFTP;
                reqFTP = (FtpWebRequest)FtpWebRequest.Create(sbUploadFromLocalPathFileName.ToString());
                reqFTP.Credentials = new NetworkCredential(user, pass);
                reqFTP.UseBinary = true;
                reqFTP.UsePassive = true;
                reqFTP.KeepAlive = true;
                reqFTP.Method = WebRequestMethods.Ftp.DownloadFile;

                // GetResponse sends the download command, and an FTP error such as a missing file
                // surfaces here as an exception before any local file is created.
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                Stream reponseStream = response.GetResponseStream();
                // FileMode.Create replaces an existing local file or creates a new one.
                FileStream outputStream = new FileStream(localFileFullName, FileMode.Create);

                byte[] buffer = new byte[ClassFTP.bufferSize];
                // Reading stops when Read returns 0, the end of the response stream; each pass
                // writes only the readCount bytes actually received.
                int readCount = reponseStream.Read(buffer, 0, ClassFTP.bufferSize);
                try {
                    while (readCount > 0) {
                        outputStream.Write(buffer, 0, readCount);
                        readCount = reponseStream.Read(buffer, 0, ClassFTP.bufferSize);
                    }
                } catch (Exception ex) {
                    throw ex;
                }

                outputStream.Close();
                reponseStream.Close();
                response.Close();

            } catch (Exception ex) {
                #region Methoden-Fehler
                throw ex;
                #endregion Methoden-Fehler
            }
        }//download

		/// <summary>
		/// Method to delete file
		/// Funktioniert, nur direkt mit dem Dateinamen incl Pfad, z.B gh_images/2010-03-01_18-31-50_0_002.pdf"
		/// </summary>
		/// <param name="deleteFile">Path + File name</param>
		public void delete(string deleteFile) {
            try {
                // The argument is used as the whole request URI, so it must carry the server part;
                // the host field is not prepended here.
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(deleteFile);
                request.Credentials = new NetworkCredential(user, pass);
                request.UseBinary = true;
                request.UsePassive = true;
                request.KeepAlive = true;
                request.Method = WebRequestMethods.Ftp.DeleteFile;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                response.Close();
            } catch (Exception ex) {
                #region Methoden-Fehler
                throw ex;
                #endregion Methoden-Fehler
            }
        }//delete

		/// <summary>
		/// Benenne eine Datei auf dem Server um
		/// </summary>
		/// <param name="currentFileNameAndPath">z.B. gh_images/2010-03-01_18-31-50_0_002.pdf"</param>
		/// <param name="newFileName">z.B. myNewName"</param>
		public void rename(string currentFileNameAndPath, string newFileName) {
            try {
                // Unlike delete, the path is relative to the server root and is joined to host
                // with "/".
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(host + "/" + currentFileNameAndPath);
                request.Credentials = new NetworkCredential(user, pass);
                request.UseBinary = true;
                request.UsePassive = true;
                request.KeepAlive = true;
                request.Method = WebRequestMethods.Ftp.Rename;
                // RenameTo takes the new name as given, without the host or folder part.
                request.RenameTo = newFileName;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                response.Close();
            } catch (Exception ex) {
                #region Methoden-Fehler
                throw ex;
                #endregion Methoden-Fehler
            }
        }//rename
		/// <summary>
		/// Create a New Directory on the FTP Server
		/// </summary>
		/// <param name="hostAndMainPath">aktuelles Laufwerk, ohne / am Ende</param>
		/// <param name="newDirectory">name des neuen verzeichnis, ohne / am Ende</param>
		public void createDirectory(string hostAndMainPath, string newDirectory) {
            try {
                // Only the last level is created, so the parent in hostAndMainPath must already
                // exist.
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(hostAndMainPath + "/" + newDirectory);
                request.Credentials = new NetworkCredential(user, pass);
                request.UseBinary = true;
                request.UsePassive = true;
                request.KeepAlive = true;
                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                response.Close();
            } catch (Exception ex) {
                #region Methoden-Fehler
                throw ex;
                #endregion Methoden-Fehler
            }
        }//createDirectory

		/// <summary>
		/// função que fornece a dta de criação de um determinado ficheiro 
		/// </summary>
		/// <param name="fileName">filename</param>
		/// <returns>date created or empty</returns>
		public string getFileCreatedDateTime(string fileName) {
            try {
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(host + "/" + fileName);
                request.Credentials = new NetworkCredential(user, pass);
                request.UseBinary = true;
                request.UsePassive = true;
                request.KeepAlive = true;
                request.Method = WebRequestMethods.Ftp.GetDateTimestamp;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream);
                string fileInfo = null;
                try {
                    // LastModified is formatted with the current culture, so the returned text
                    // changes with the machine's regional settings.
                    fileInfo = response.LastModified.ToString();
                } catch (Exception ex) {
                    throw ex;
                }

                reader.Close();
                responseStream.Close();
                response.Close();
                return fileInfo;
            } catch (Exception) {
                // Any failure, including a missing file or a connection error, yields an empty
                // string, so callers cannot tell the cause apart.
                return string.Empty;
            }
        }//getFileCreatedDateTime

		/// <summary>
		/// função que fornece o tamanho (em bytes) de um dado ficheiro
		/// </summary>
		/// <param name="fileName">z.B. gh_images/2010-03-01_18-31-50_0_002.pdf"</param>
		/// <returns>ftp filesize</returns>
		public string getFileSize(string fileName) {
            try {
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(host + "/" + fileName);
                request.Credentials = new NetworkCredential(user, pass);
                request.UseBinary = true;
                request.UsePassive = true;
                request.KeepAlive = true;
                request.Method = WebRequestMethods.Ftp.GetFileSize;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream);
                // ContentLength is the default answer; it is replaced below only if the response
                // stream carries text.
                string fileInfo = response.ContentLength.ToString();
                try {
                    // ReadToEnd consumes the stream on the first pass, so the loop runs at most
                    // once.
                    while (reader.Peek() != -1) {
                        fileInfo = reader.ReadToEnd();
                    }
                } catch (Exception ex) {
                    throw ex;
                }

                reader.Close();
                responseStream.Close();
                response.Close();
                return fileInfo;
            } catch (Exception) {
                // An empty string here marks any failure, never a size of zero.
                return string.Empty;
            }
        }//getFileSize

		/// <summary>
		/// apenas uma lista simples de ficheiros e directorias do directorio corrente
		/// </summary>
		/// <param name="directory">z.B. ver2012/BahnenInfo</param>
		/// <returns>Liste der Namen, bei Fehler ein Eintrag string.Empty</returns>
		public string[] directoryListSimple(string directory) {
            try {
                // Expects a full URL, as the callers build it from the server URL and folder
                // names.
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(directory);
                request.Credentials = new NetworkCredential(user, pass);
                request.UseBinary = true;
                request.UsePassive = true;
                request.KeepAlive = true;
                request.Method = WebRequestMethods.Ftp.ListDirectory;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream);
                string names = null;

                try {
                    while (reader.Peek() != -1) {
                        // Every line gets a trailing "|", so the lines "a" and "b" become "a|b|"
                        // and split into "a", "b" and a final empty entry.
                        names = names + reader.ReadLine() + "|";
                    }
                } catch (Exception ex) {
                    throw ex;
                }

                reader.Close();
                responseStream.Close();
                response.Close();
                try {
                    // When the listing is empty, names is still null and Split throws, which the
                    // outer catch turns into the single empty entry below.
                    return names.Split("|".ToCharArray());
                } catch (Exception ex) {
                    throw ex;
                }
            } catch (Exception) {
            }
            // Reached after any failure or an empty listing; the one empty string is skipped by
            // callers that test for empty entries.
            return new string[] { "" };
        }//directoryListSimple
		/// <summary>
		///  apenas uma lista detalhada de ficheiros e directorias do directorio corrente
		///  </summary>		 
		/// <param name="directory">z.B. ver2012/BahnenInfo</param>
		/// <returns>Liste der Einträge, bei Fehler ein Eintrag string.Empty</returns>
		public string[] directoryListDetailed(string directory) {
            try {
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(directory);
                request.Credentials = new NetworkCredential(user, pass);
                request.UseBinary = true;
                request.UsePassive = true;
                request.KeepAlive = true;
                // Each line is returned raw in the server's own listing format, without parsing
                // into name, size or date.
                request.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream);
                string names = null;
                try {
                    while (reader.Peek() != -1) {
                        names = names + reader.ReadLine() + "|";
                    }
                } catch (Exception ex) {
                    throw ex;
                }

                reader.Close();
                responseStream.Close();
                response.Close();
                try {
                    // Split the same way as directoryListSimple, with the same trailing empty
                    // entry and the same null case for an empty listing.
                    return names.Split("|".ToCharArray());
                } catch (Exception ex) {
                    throw ex;
                }
            } catch (Exception) {
            }
            return new string[] { "" };
        }//directoryListDetailed


    }//class
}//ns
