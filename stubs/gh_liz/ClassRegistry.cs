// Stand-in for ClassRegistry of the licence library gh_liz, which cannot be had.
// Keeps the licence key in the current user's registry under the program's own key and reads the
// Windows product ID. Where there is no registry (not Windows) it answers as a machine on which
// no key is stored.
using System;
using Microsoft.Win32;

namespace gh_liz
{
    public class ClassRegistry
    {
        #region Deklarationen
        private const string kREG_PROGRAMM = @"Software\Zeitwirtschaft";
        private const string kREG_LIZENZ = "Lizenz";
        private const string kREG_WINDOWS = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        private const string kREG_PRODUKT_ID = "ProductId";
        /// <summary>
        /// Given where no product ID can be read. It has the form of one, so callers that cut
        /// pieces from it (ClassBerechtigung.setDatenbankID) still find enough characters.
        /// </summary>
        private const string kKEINE_PRODUKT_ID = "00000-00000-00000-00000";
        #endregion Deklarationen

        /// <summary>
        /// Windows product ID from HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProductId.
        /// </summary>
        public string doGetWindowsProduktKey()
        {
            if (!OperatingSystem.IsWindows())
            {
                return kKEINE_PRODUKT_ID;
            }
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(kREG_WINDOWS))
            {
                return regKey?.GetValue(kREG_PRODUKT_ID) as string ?? kKEINE_PRODUKT_ID;
            }
        }

        /// <summary>
        /// The stored licence key, or "" when none is stored.
        /// </summary>
        public string doReadRegistryLizenz()
        {
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(kREG_PROGRAMM))
            {
                return regKey?.GetValue(kREG_LIZENZ) as string ?? string.Empty;
            }
        }

        public void doWriteRegistryLizenz(string strLizenz)
        {
            if (!OperatingSystem.IsWindows())
            {
                return;
            }
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(kREG_PROGRAMM))
            {
                regKey.SetValue(kREG_LIZENZ, strLizenz);
            }
        }

        public void doDeleteRegistryLizenz()
        {
            if (!OperatingSystem.IsWindows())
            {
                return;
            }
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(kREG_PROGRAMM, true))
            {
                regKey?.DeleteValue(kREG_LIZENZ, false);
            }
        }
    }
}
