/*
 * Before any test code runs, this points the program's licence, backup and web-licence server
 * settings at local test services through environment variables, and moves per-user data into a
 * new temporary folder. The constants are public so the tests can connect to the same services
 * with the same values and check the results directly.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Richtet die Server-Einstellungen des Programms auf die lokalen Dienste, die .ci/run
    /// startet (FTP zwftp/zwftp, MariaDB zw/zw auf 127.0.0.1), bevor eine Klasse sie liest.
    /// Die Einstellungen je Benutzer (user.config, Fensterposition) liegen während des Laufs in
    /// einem temporären Ordner.
    /// </summary>
    internal static class Umgebung
    {
        public const string kFTP_SERVER = "ftp://127.0.0.1";
        public const string kFTP_BENUTZER = "zwftp";
        public const string kFTP_PASSWORT = "zwftp";
        public const string kFTP_ORDNER = "/home/zwftp";
        public const string kMYSQL_SERVER = "127.0.0.1";
        public const string kMYSQL_BENUTZER = "zw";
        public const string kMYSQL_PASSWORT = "zw";
        public const string kMYSQL_WEB_DB = "zw_web";
        public const string kMYSQL_STAMM_DB = "zw_master";

        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) gives each test run its own folder,
        /// so data left over from an earlier run is never read. As a static readonly field it is
        /// set before doInit uses it.
        /// </summary>
        public static readonly string strBenutzerOrdner = Path.Combine(Path.GetTempPath(), "zw-test-benutzer-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A module initializer runs once when the test assembly is loaded, before any other code
        /// in the module. That ensures the variables below exist before a program class reads its
        /// settings.
        /// </summary>
        [ModuleInitializer]
        internal static void doInit()
        {
            Directory.CreateDirectory(strBenutzerOrdner);
            // On Unix, .NET derives the local application data folder from XDG_DATA_HOME, so
            // per-user files land in the temporary folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", strBenutzerOrdner);
            foreach (string strArt in new[] { "LIZENZ", "SICHERUNG" })
            {
                Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_" + strArt + "_FTP_SERVER", kFTP_SERVER);
                Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_" + strArt + "_FTP_USER", kFTP_BENUTZER);
                Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_" + strArt + "_FTP_PASSWORD", kFTP_PASSWORT);
            }
            // The web-licence connection goes to the master database kMYSQL_STAMM_DB, not to the
            // web database. The tests supply the web database's own credentials separately through
            // permission keys.
            Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_WEBLIZENZ_MYSQL_SERVER", kMYSQL_SERVER);
            Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_WEBLIZENZ_MYSQL_DATABASE", kMYSQL_STAMM_DB);
            Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_WEBLIZENZ_MYSQL_USER", kMYSQL_BENUTZER);
            Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_WEBLIZENZ_MYSQL_PASSWORD", kMYSQL_PASSWORT);
        }
    }
}
