/*
 * Packs files into a password-protected zip and extracts such zips again. Both directions use the
 * database password from ClassStaticDB.StrDbPW, so restoring a backup zip needs the same password
 * that was set when it was saved.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuadaRix.Allgemein;
using QuadaRix.db;

namespace QuadaRix.Datensicherung
{
    internal class ClassZipFiles
    {
        public void doZipFile(ref List<string> list_FileNames, ref string strPathAndZipFileName)
        {
            try
            {
                ZipFile myZipFile = new ZipFile();
                // Zip64 extensions are used only when sizes or entry counts need them.
                myZipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                myZipFile.Password = ClassStaticDB.StrDbPW;
                myZipFile.TempFileFolder = Path.GetTempPath();
                
                foreach (string strFi in list_FileNames)
                    myZipFile.AddFile(strFi, string.Empty);
                myZipFile.Password = ClassStaticDB.StrDbPW;
                myZipFile.Save(strPathAndZipFileName);
                myZipFile.Dispose();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                throw;
            }
        }

        public void doUnzipFile(string strDestinationFolder, string strBackupFullFileName)
        {
            try
            {
                ZipFile zip_To_Unpack = new ZipFile();
                zip_To_Unpack = ZipFile.Read(strBackupFullFileName);
                zip_To_Unpack.Password = ClassStaticDB.StrDbPW;
                
                foreach (ZipEntry zip in zip_To_Unpack)
                {
                    // Each entry is extracted with its stored relative path below
                    // strDestinationFolder, silently replacing existing files.
                    zip.Extract(strDestinationFolder, ExtractExistingFileAction.OverwriteSilently);
                }
                zip_To_Unpack.Dispose();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }
    }
}
