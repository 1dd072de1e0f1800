/*
 * Encrypts and decrypts whole files with AES in CBC mode with PKCS7 padding, using a key read as
 * text from key.dat in the folder of the entry assembly. The constructor sets up one shared cipher
 * with that key and a fresh IV. doVerschluesseln writes the IV and then the ciphertext to a temp
 * file with .crypto appended. doEntschluesseln reads the IV back from the head of the file and
 * decrypts the rest into the temp folder, under the name without its crypto part. Encryption
 * reports failure by returning false; decryption shows, logs and rethrows.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using QuadaRix.Allgemein;

namespace QuadaRix.Crypto
{
    internal class ClassCrypto
    {
        private const string kCRYPT_KEY_FILE = "key.dat";

        /// <summary>
        /// Folder of the entry assembly; it is set before doReadCryptKey runs because the key path
        /// is built from it.
        /// </summary>
        private string applicationFolderPath;

        private string currentEncryptionKey;
        
        /// <summary>
        /// Shared by both file methods. Its key stays as set in the constructor, but
        /// doEntschluesseln replaces its IV with the one read from the file.
        /// </summary>
        private SymmetricCipher symmetricCipher;
        public ClassCrypto()
        {
            applicationFolderPath =  Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            symmetricCipher = new SymmetricCipher(SymmetricCipherAlgorithm.Aes);
            // This second instance only produces the IV string; all encrypting and decrypting is
            // done by the cipher in the field.
            SymmetricCipher symCiper = new SymmetricCipher(SymmetricCipherAlgorithm.Aes);
            // A missing or unreadable key file raises an IO exception here, because doReadCryptKey
            // catches only CryptographicException, so the constructor fails.
            string cryptKey = doReadCryptKey();
            currentEncryptionKey = cryptKey;
            // A new IV is made for every instance; doVerschluesseln writes it in front of the
            // encrypted data and doEntschluesseln reads it back from there.
            string strIvAes = symCiper.GenerateInitializationVectorString();
            symmetricCipher.CipherMode = SymmetricCipherMode.Cbc;

            symmetricCipher.PaddingMode = SymmetricCipherPadding.Pkcs7;
            symmetricCipher.KeyString = currentEncryptionKey;
            symmetricCipher.InitializationVectorString = strIvAes;
        }

        /// <summary>
        /// Chiffrieren einer Datei
        /// </summary>
        /// <param name="sourceFileName">Zu verschlüsselnder Dateipfad</param>
        /// <param name="destFileName">Datei mit Extension .crypto wird hier im Temp-Ordner zurückgegeben</param>
        /// <returns></returns>
        public bool doVerschluesseln(string sourceFileName, out string destFileName)
        {
            // The full source name is kept and .crypto is appended, e.g. C:\b\x.mdb.zip becomes
            // <temp>\x.mdb.zip.crypto; an existing file of that name is overwritten.
            destFileName = System.IO.Path.GetTempPath() + System.IO.Path.GetFileNameWithoutExtension(sourceFileName) + System.IO.Path.GetExtension(sourceFileName) + ".crypto";
            // Errors while opening either file happen outside the try below, so they reach the
            // caller as exceptions and not as false.
            using (FileStream sourceFileReader = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read))
            {
                using (var desFileWriter = new FileStream(destFileName, FileMode.Create, FileAccess.Write))
                {
                    try
                    {
                        // The IV goes first and unencrypted, so doEntschluesseln can read exactly
                        // InitializationVector.Length bytes before the ciphertext starts.
                        desFileWriter.Write(symmetricCipher.InitializationVector);
                        symmetricCipher.Encrypt(sourceFileReader,desFileWriter);
                    }
                    catch (CryptographicException ex)
                    {
                        string strMsg = "Fehler beim Verschlüsseln: " + ex.Message;
                        ClassStaticMsg.doMessage(strMsg, "Hinweis");
                        ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
                        return false;
                    }
                    catch (Exception ex)
                    {
                        ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns through destFileName the path of the decrypted file in the temp folder, or null
        /// when no name part is crypto; in that case no file is opened.
        /// </summary>
        public void doEntschluesseln(string sourceFileName, out string destFileName)
        {
            try
            {
                string myMDBFolder = System.IO.Path.GetDirectoryName(sourceFileName);
                StringBuilder myDest = new StringBuilder();
                bool bIsCrypted = false;
                char [] cSep = { '.' };
                // The split is on the full path, so dots in folder names are kept while
                // rebuilding; every part equal to "crypto" is dropped. For example
                // C:\x\a.mdb.crypto gives C:\x\a.mdb, and only its file name a.mdb is then
                // combined with the temp folder.
                string[] strFilePart = sourceFileName.Split(cSep);
                for (int i = 0; i < strFilePart.Length; i++)
                {
                    // The comparison is case-sensitive, so a name ending in .CRYPTO is treated as
                    // not encrypted.
                    if (strFilePart[i].Equals(".crypto".Substring(1)))
                        bIsCrypted = true;
                    else
                    {
                        if (i > 0) myDest.Append('.');
                        myDest.Append(strFilePart[i]);
                    }
                }
                if (bIsCrypted == false)
                {
                    destFileName = null;
                    return;
                }

                destFileName = Path.Combine(System.IO.Path.GetTempPath(),  Path.GetFileName(myDest.ToString()));
                using (FileStream sourceFileReader = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read))
                using (FileStream destFileWriter = new FileStream(destFileName, FileMode.Create, FileAccess.Write))
                {
                    try
                    {
                        byte[] bIv = new byte[symmetricCipher.InitializationVector.Length];
                        // A file shorter than the IV makes ReadExactly throw, and the outer catch
                        // then shows, logs and rethrows the error.
                        sourceFileReader.ReadExactly(bIv);
                        symmetricCipher.InitializationVector = bIv;
                        symmetricCipher.Decrypt(sourceFileReader, destFileWriter);
                    }
                    catch (CryptographicException ex)
                    {
                        string strMsg = "Fehler beim Entschlüsseln: " + ex.Message;
                        ClassStaticMsg.doMessage(strMsg, "Hinweis");
                        ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                string strMsg = "Fehler beim Entschlüsseln: " + ex.Message;
                ClassStaticMsg.doMessage(strMsg, "Hinweis");
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, strMsg);
                throw;
            }
        }

        /// <summary>
        /// Writes the key text to the same key.dat path that doReadCryptKey reads, replacing any
        /// earlier file.
        /// </summary>
        private void doCreateCryptKeyFile(string strCryptKey)
        {
            using (FileStream fsCryptKey = new FileStream(Path.Combine(applicationFolderPath, kCRYPT_KEY_FILE), FileMode.Create, FileAccess.Write))
            {
                try
                {
                    byte[] array = System.Text.Encoding.Default.GetBytes(strCryptKey);
                    fsCryptKey.Write(array, 0, strCryptKey.Length);
                }
                catch (CryptographicException ex)
                {
                    string strMsg = ex.Message;
                }       
            }
        }

        /// <summary>
        /// Returns the file bytes decoded with the system default encoding; the constructor uses
        /// the result directly as KeyString.
        /// </summary>
        private string doReadCryptKey()
        {
            byte[] bContent;
            string strContent = "";
            try
            {
                bContent = File.ReadAllBytes(Path.Combine(applicationFolderPath, kCRYPT_KEY_FILE));
                strContent = System.Text.Encoding.Default.GetString(bContent);
            }
            catch (CryptographicException ex)
            {
                string strMsg = ex.Message;
            }
            return strContent;
        }
    }
}
