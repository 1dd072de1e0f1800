using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using QuadaRix.Allgemein;

namespace QuadaRix.Datensicherung
{
    /// <summary>
    /// FTP access for the backup root and the client folders below it. Every method uses the same
    /// credentials and passive binary mode.
    /// </summary>
    internal class ClassFTP : ClassAbstract
    {
        public const string kMainPath = "QuadaRix_Sicherung";
        public const string kStartSeitePath = "QuadaRix_Startseite";

        // Server and login of the backups; a local run sets them through the environment.
        private static readonly string ftpServer = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_SICHERUNG_FTP_SERVER") ?? @"ftp://ftp.backup.example";

        private string hostSicherung;

        private static readonly string user = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_SICHERUNG_FTP_USER") ?? "<FTP_USER>";
        private static readonly string pass = Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_SICHERUNG_FTP_PASSWORD") ?? "<FTP_PASSWORD>";
        private const int bufferSize = 2048;

        #region public methods
        public ClassFTP()
        {
            // Every relative path in this class starts from this backup-root URL.
            hostSicherung = getSicherungsPath();
        }

        public string getHostFTP()
        {
            return ftpServer;
        }
        public string getSicherungsPath()
        {
            return ftpServer + "/" + kMainPath;
        }

        public string getMandantPath(string directory)
        {
            return getSicherungsPath() + "/" + directory;
        }

        /// <summary>
        /// Starts at the server root, not the backup root.
        /// </summary>
        public string getVersionChkPath(string directory)
        {
            return ftpServer + "/" + directory;
        }

        /// <summary>
        /// Uploads a file to a thirdparty ftpserver for later retreaval
        /// </summary>
        /// <param name="inFullPathToLocalFile">the full path to file i.g c:\temp\test.zip </param>
        /// <param name="strPathMandant">Path on Server destinicion c:\mypath\test.zip</param>
        public void UploadToFTP(string inFullPathToLocalFile, string strPathMandant)
        {
            try
            {
                // The target is the backup root, then the client folder, then the local file name;
                // an existing file with that name is overwritten by the upload.
                StringBuilder myFtpPfad = new StringBuilder(hostSicherung);
                myFtpPfad.Append("/").Append(strPathMandant).Append("/").Append(Path.GetFileName(inFullPathToLocalFile));
                // Get the object used to communicate with the server.
                FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(myFtpPfad.ToString());
                ftpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;

                ftpWebRequest.Credentials = new NetworkCredential(user, pass);

                ftpWebRequest.UsePassive = true;
                ftpWebRequest.UseBinary = true;
                // The connection is closed after this single upload and not reused.
                ftpWebRequest.KeepAlive = false;

                // Copy the contents of the file to the request stream.
                FileStream fs = System.IO.File.OpenRead(inFullPathToLocalFile);
                // The whole file is read into memory at once, so the file size is limited by an
                // array of int length and by available memory. A single Read may return fewer
                // bytes than asked.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();
                fs.Dispose();
                Stream requestStream = ftpWebRequest.GetRequestStream();
                //written bytes ftp sends
                int offset = 0;
                // Sends the buffer in blocks of at most bufferSize; for example 5000 bytes go out
                // as 2048, 2048 and 904. An empty file sends nothing.
                int sendNow = (buffer.Length > bufferSize) ? bufferSize : buffer.Length;
                while (offset < buffer.Length)
                {
                    requestStream.Write(buffer, offset, sendNow);
                    offset += sendNow;
                    sendNow = (buffer.Length - offset) < sendNow ? buffer.Length - offset : sendNow;
                }
                // The upload completes only when the request stream is closed; no response is read
                // afterwards.
                requestStream.Close();
                requestStream.Dispose();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Gets the file to download from the file server to a local path
        /// has to be the same user n pass
        /// </summary>
        /// <param name="strPathMandant">dir path to the file on the remote server i.g c:\ but starts without the \!! only c:/subdir</param>
        /// <param name="remoteFile">only the file name</param>
        /// <param name="localPath">the local path + file name where the file should be written i.g c:\localPath\test.zip</param>
        public void download(string strPathMandant, string remoteFile, string localFullFileName, e_remote_path eRemoteOrdner)
        {
            try
            {
                StringBuilder myFtpPfad = new StringBuilder();
                // Only eSicherungsOrdner puts the backup root in front; any other value expects
                // strPathMandant to be a full URL.
                if (eRemoteOrdner == e_remote_path.eSicherungsOrdner)
                    myFtpPfad.Append(hostSicherung).Append(@"/").Append(strPathMandant);
                else
                    myFtpPfad.Append(strPathMandant);
                myFtpPfad.Append(@"/").Append(remoteFile);

                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(myFtpPfad.ToString());
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();
                Stream ftpStream = response.GetResponseStream();

                // FileMode.Create truncates an existing local file before the first byte arrives.
                FileStream localFileStream = new FileStream(localFullFileName, FileMode.Create);
                byte[] byteBuffer = new byte[bufferSize];
                int bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                // A read error leaves the local file partly written and the streams open, because
                // the Close calls below are not reached.
                try
                {
                    while (bytesRead > 0)
                    {
                        localFileStream.Write(byteBuffer, 0, bytesRead);
                        bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                    }
                }
                catch (Exception ex)
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    throw;
                }

                localFileStream.Close();
                ftpStream.Close();
                response.Close();
                localFileStream.Dispose();
                ftpStream.Dispose();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// deltes a file from the server
        /// </summary>
        /// <param name="deleteFile">include the directory + file c:\dir\test.zip</param>
        public void delete(string deleteFile)
        {
            try
            {
                // The path is relative to the backup root, for example "K1/file.zip".
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(hostSicherung + "/" + deleteFile);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;

                FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();
                response.Close();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Renames a file
        /// </summary>
        /// <param name="currentFileNameAndPath">the directory n file to rename  d:\dir\newfile.zip</param>
        /// <param name="newFileName">only the new filename without path</param>
        public void rename(string currentFileNameAndPath, string newFileName)
        {
            try
            {
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(hostSicherung + "/" + currentFileNameAndPath);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.Rename;
                // RenameTo is the new name only; the server resolves it in the folder of the
                // current file.
                ftpRequest.RenameTo = newFileName;

                FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();
                response.Close();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Create a new Directory on the FTP Server
        /// </summary>
        /// <param name="newDirectory">The new path to create i.e. c:\dir3\</param>
        public void createDirectory(string newDirectory)
        {
            try
            {
                // Takes a full URL, like the directory lists; the server rejects a create when the
                // folder already exists.
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(newDirectory);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;

                FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();
                response.Close();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// gets the creation time of the Directory or file
        /// </summary>
        /// <param name="fileName">the file to check c:\textfile.txt or if its only for the dir c:\directory\</param>
        /// <returns></returns>
        public string getFileCreatedDateTime(string fileName)
        {
            try
            {
                // The timestamp comes back in the response status and not in the stream, so it is
                // taken from the response. Any failure also gives an empty string.
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(hostSicherung + "/" + fileName);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;

                FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                //size help http://tools.ietf.org/html/rfc3659#section-3
                StreamReader sr = new StreamReader(ftpStream);
                string data = null;
                try
                {
                    data = response.LastModified.ToString();
                }
                catch (Exception ex)
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    throw;
                }

                sr.Close();
                ftpStream.Close();
                response.Close();
                return (data);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// gets the file size of the file
        /// </summary>
        /// <param name="fileName">file name of the file c:\dir1\dir2\dir3\filename.txt</param>
        /// <returns></returns>
        public string getFileSize(string fileName)
        {
            try
            {
                // Every failure, including a missing file, returns an empty string; callers cannot
                // tell "no file" from "no size".
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(hostSicherung + "/" + fileName);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;

                FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                //size help http://tools.ietf.org/html/rfc3659#section-3
                StreamReader sr = new StreamReader(ftpStream);
                string data = null;
                try
                {
                    // The size comes back in the response status and not in the stream.
                    data = response.ContentLength.ToString();
                }
                catch (Exception ex)
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    throw;
                }

                sr.Close();
                ftpStream.Close();
                response.Close();
                return data;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Directory list where only the names are returned
        /// </summary>
        /// <param name="directory">the directory to list from the file server if empty = base dir</param>
        /// <returns></returns>
        public string[] directoryListSimple(string directory)
        {
            try
            {
                // Takes a full URL, unlike the relative paths used by the other methods.
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(directory);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;

                FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                StreamReader ftpReader = new StreamReader(ftpStream);
                string directoryRaw = null;

                try
                {
                    while (ftpReader.Peek() != -1)
                    {
                        // Lines are joined with '|' and split again below, so the result ends in
                        // one empty entry, and a file name containing '|' would be split apart.
                        directoryRaw += ftpReader.ReadLine() + "|";
                    }
                }
                catch (Exception ex)
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    throw;
                }

                ftpReader.Close();
                ftpStream.Close();
                response.Close();
                ftpReader.Dispose();
                ftpStream.Dispose();
                try
                {
                    // An empty listing leaves directoryRaw null, and Split then throws; the outer
                    // catch turns that into the fallback below.
                    string[] directoryList = directoryRaw.Split("|".ToCharArray());
                    return directoryList;
                }
                catch (Exception ex)
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    throw;
                }
            }
            catch (Exception)
            {

            }
            // Every failure ends here with a single empty string, so callers always get an array
            // and cannot tell an error from an empty folder.
            return new string[] { "" };
        }


        /// <summary>
        /// Directory list where details are returned like file size, path
        /// </summary>
        /// <remarks>-rw-r--r--   1 ftp      ftp           707 Jan 01  2001 menu.xml</remarks>
        /// <param name="directory">the directory to list from the file server if empty = base dir</param>
        /// <returns></returns>
        public string[] directoryListDetailed(string directory)
        {
            try
            {
                // Takes a full URL. The line format is the server's own; callers read the name as
                // the last space-separated token.
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(directory);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

                FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                StreamReader ftpReader = new StreamReader(ftpStream);
                string directoryRaw = null;

                try
                {
                    while (ftpReader.Peek() != -1)
                    {
                        directoryRaw += ftpReader.ReadLine() + "|";
                    }
                }
                catch (Exception ex)
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    throw;
                }

                ftpReader.Close();
                ftpStream.Close();
                response.Close();
                try
                {
                    string[] directoryList = directoryRaw.Split("|".ToCharArray());
                    return directoryList;
                }
                catch (Exception ex)
                {
                    ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                    throw;
                }
            }
            catch (Exception)
            {

            }
            // Same fallback as directoryListSimple: a single empty entry on any failure.
            return new string[] { "" };
        }

        #endregion    
    }
}
