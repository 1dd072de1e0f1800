/*
 * Helpers for Windows access control and role checks. mySetBerechtigungIniDatei reads the access
 * control list of the given path, adds one allow rule for the world SID, and writes the list back.
 * A SecurityException shows a message and ends the process, while any other exception is logged
 * and rethrown. isAnAdministrator tests the current Windows identity against the built-in
 * Administrators role.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using QuadaRix.Allgemein;

namespace QuadaRix.Security
{
    class ClassSecurity
    {
        #region doSetAccessRL
        /// <summary>
        /// Auf der Datei User.ini werden alle Datei und Ordner Zugriffsrechte auf dem Dateisystem gesetzt. 
        /// Das ist bei Programminstallationen unter Vista/ Win7 erforderlich, weil das Programmausführungsverzeichnis bereits per Default geschützt ist.
        /// Die Datei ist zuvor auf Schreibberechtigung zu prüfen.
        /// </summary>
        public static void mySetBerechtigungIniDatei(string strIniDatei)
        {
            try
            {
                // The path is opened as a directory, so both reading and writing use directory
                // access control.
                DirectorySecurity sec = new DirectoryInfo(strIniDatei).GetAccessControl();
                // WorldSid is the well-known Everyone group; the domain argument may be null for
                // this SID.
                SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                // ContainerInherit together with ObjectInherit and PropagationFlags.None make the
                // rule apply to the directory itself, its subdirectories and its files. The rule
                // is added alongside the existing entries.
                sec.AddAccessRule(
                    new FileSystemAccessRule(everyone,
                        FileSystemRights.Read |
                        FileSystemRights.Write |
                        FileSystemRights.AppendData |
                        FileSystemRights.ReadExtendedAttributes |
                        FileSystemRights.WriteExtendedAttributes |
                        FileSystemRights.ExecuteFile |
                        FileSystemRights.ReadAttributes |
                        FileSystemRights.WriteAttributes |
                        FileSystemRights.Delete |
                        FileSystemRights.ReadPermissions |
                        FileSystemRights.Synchronize,
                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                        PropagationFlags.None,
                        AccessControlType.Allow
                    )
                );
                // The modified rules take effect only when SetAccessControl writes the security
                // object back.
                new DirectoryInfo(strIniDatei).SetAccessControl(sec);
            }
            catch (SecurityException err)
            {
                ClassStaticMsg.doMessage("Bitte melden Sie sich als Administrator an");
                ClassLogger.Log("ClassSecurity.mySetBerechtigungIniDatei()", MethodBase.GetCurrentMethod().Name, err.Message);
                // Exit code 1 ends the whole process after the message has been shown and the
                // error logged.
                System.Environment.Exit(1);
            }
            catch (Exception ex)
            {
                ClassLogger.Log("ClassSecurity.mySetBerechtigungIniDatei()", MethodBase.GetCurrentMethod().Name, ex.Message);
                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
        }
        #endregion

        /// <summary>
        /// checkt, ob das Programm mit Admin-Rechten ausgeführt wird
        /// </summary>
        public static bool isAnAdministrator()
        { 
            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            WindowsPrincipal wp = new WindowsPrincipal(wi);

            // Under User Account Control, an administrator running without elevation usually gets
            // false here, because the token does not carry the active Administrators group.
            return wp.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
