using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace QuadaRix.Security
{
    static class ClassSecurityOwner
    {
        /// <summary>
        /// Macht den angegebenen Benutzer zum Besitzer der Datei. Fehler (z.B. fehlende Rechte)
        /// gehen an den Aufrufer.
        /// </summary>
        public static void ChangeOwnerOfFile(string strDatei, string strUserName, string strDomainName)
        {
            FileInfo fi = new FileInfo(strDatei);
            FileSecurity sec = fi.GetAccessControl();
            sec.SetOwner(new NTAccount(strDomainName, strUserName));
            fi.SetAccessControl(sec);
        }
    }
}
