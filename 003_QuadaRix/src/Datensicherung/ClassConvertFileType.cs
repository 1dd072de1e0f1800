/*
 * Turns a file given by its path into an .mdb file in up to two steps: a .crypto file is decrypted
 * to a zip, and the zip is unpacked into the file named like it without its last extension. The
 * constructor classifies the file by extension. doConvertToMdb runs the steps in order, and each
 * step advances the shared enumExtension and strScourceFile and queues its intermediate file for
 * deletion. If a step fails the original path is returned; otherwise the queued files are deleted
 * and the path of the unpacked file is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuadaRix.Crypto;

namespace QuadaRix.Datensicherung
{
    class ClassConvertFileType
    {
         /// <summary>
         /// Current stage of strScourceFile; the conversion steps advance it from Crypt to Zip to
         /// Mdb.
         /// </summary>
         enum eExtension { Crypt, Zip, Mdb, unbekannt }
  
        eExtension enumExtension = eExtension.unbekannt;
        string strOriginalFile = string.Empty;
        string strScourceFile = string.Empty;
        List<string> listFilesToDelete = new List<string>();

        //***********************************************

        public ClassConvertFileType(string strFileToConvert)
        {
            this.strScourceFile = this.strOriginalFile = strFileToConvert;

            string strExtension = Path.GetExtension(strFileToConvert);

            // The comparison is case-sensitive, so an extension such as ".ZIP" leaves the stage at
            // unbekannt and the conversion fails.
            if (strExtension.Equals(".crypto"))
                this.enumExtension = eExtension.Crypt;
            else if (strExtension.Equals(".mdb"))
                this.enumExtension = eExtension.Mdb;
            else if (strExtension.Equals(".zip"))
                this.enumExtension = eExtension.Zip;
        }
        //***********************************************

        public string doConvertToMdb()
        {
            // An .mdb input also stops here, because the first step accepts only Zip or Crypt, so
            // its own path comes back as the original.
            if (!myConvertCryptToZip()) return this.strOriginalFile;
            if (!myConvertZipToMdb()) return this.strOriginalFile;
            // Intermediate files are deleted only once the unpacked file has been reached.
            if (enumExtension.Equals(eExtension.Mdb))
            {
                //alle temporären Dateien löschen
                foreach (string strFile in listFilesToDelete)
                    File.Delete(strFile);

                return this.strScourceFile;
            }

            return this.strOriginalFile;
        }
        //***********************************************

        private bool myConvertCryptToZip()
        {
            try
            {
                if (enumExtension.Equals(eExtension.Zip)) return true;
                if (!enumExtension.Equals(eExtension.Crypt)) return false;

                ClassCrypto doCrypto = new ClassCrypto();
                // The decrypted file path comes back through the out parameter; null or empty
                // means decryption failed.
                doCrypto.doEntschluesseln(strScourceFile, out string strClearFile);
                if (string.IsNullOrEmpty(strClearFile)) return false;

                // A file is queued only if it is not the input file, so the file the caller passed
                // in is never deleted.
                if (File.Exists(strScourceFile) && !strScourceFile.Equals(strOriginalFile)) this.listFilesToDelete.Add(this.strScourceFile);

                this.enumExtension = eExtension.Zip;
                this.strScourceFile = strClearFile;
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into false, so doConvertToMdb falls back to the
                // original path.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        //***********************************************

        private bool myConvertZipToMdb()
        {
            try
            {
                if (!enumExtension.Equals(eExtension.Zip)) return false;

                ClassZipFiles zipFiles = new ClassZipFiles();

                // The archive is unpacked into its own directory.
                string strPath = Path.GetDirectoryName(strScourceFile);

                //Zipdatei entpacken
                zipFiles.doUnzipFile(strPath, strScourceFile);

                //Dateinamen ermitteln
                string strUncompressedFile = Path.Combine(strPath, Path.GetFileNameWithoutExtension(this.strScourceFile));

                // The expected output drops the last extension, e.g. "C:\data\x.mdb.zip" gives
                // "C:\data\x.mdb"; if no such file exists, the step fails.
                if (!File.Exists(strUncompressedFile)) return false;

                // A zip that came from decryption differs from the original path and is queued for
                // deletion.
                if (File.Exists(strScourceFile) && !strScourceFile.Equals(strOriginalFile)) this.listFilesToDelete.Add(this.strScourceFile);

                this.enumExtension = eExtension.Mdb;
                this.strScourceFile = strUncompressedFile;
                return true;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
       //***********************************************
    }
}
