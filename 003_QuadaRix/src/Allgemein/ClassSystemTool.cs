/*
 * Static helpers for system checks. One reads the .NET Framework 4.x release number from the
 * 32-bit registry view and turns it into a version label; the other pings a host. Both log
 * problems and return a fallback value, "?" or false, instead of throwing.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Data;
using System.Windows.Controls;
using System.Reflection;

namespace QuadaRix.Allgemein {
    class ClassSystemTool {
        private ClassSystemTool() {}

        public static string Get45or451FromRegistry() {
            try { 
                // A missing key makes OpenSubKey return null, so GetValue throws and the catch
                // returns "?". A missing Release value converts to 0, which falls through to the
                // final label in CheckFor45DotVersion.
                using(RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\")) {

                    int releaseKey = Convert.ToInt32(ndpKey.GetValue("Release"));
                    return CheckFor45DotVersion(releaseKey);
                }
            } catch(Exception myException) {
                ClassLogger.Log("ClassSystemTool()", System.Reflection.MethodBase.GetCurrentMethod().Name, myException.Message);
                if(myException.InnerException != null) {
                    ClassLogger.Log("ClassSystemTool()", System.Reflection.MethodBase.GetCurrentMethod().Name, myException.InnerException.Message);
                }
                return "?";
            }
    }

    // Checking the version using >= enables forward compatibility.
    private static string CheckFor45DotVersion(int releaseKey) {
            string strOederHoher = " oder höher";
            // Thresholds are tested from highest to lowest, so the first match is the newest
            // label. For example, 379893 fails the first test and returns "4.5.2 oder höher".
            if(releaseKey >= 393295) {
                return "4.6" + strOederHoher;
            }
            if(releaseKey >= 379893) {
                return "4.5.2" + strOederHoher;
            }
            if(releaseKey >= 378675) {
                return "4.5.1" + strOederHoher;
            }
            if(releaseKey >= 378389) {
                return "4.5" + strOederHoher;
            }

            // This code should never execute. A non-null release key should mean
            // that 4.5 or later is installed.
            return "Version 4.5" + strOederHoher + " vorhanden";
        }

    /// <summary>
    /// Ping eine HTML-Adresse www.host.de
    /// </summary>
    /// <param name="strHtmlSeite">Ping-Seite</param>
    /// <returns>true = Server reagiert; false = Server inaktiv oder unbekannt</returns>
    public static bool doPing(string strHtmlSeite) {
      try {
        Ping myPinger = new Ping();
        // Waits up to 3000 ms for a reply. A non-success status is logged and falls through to
        // false, and so does any exception, such as one for an unknown host name.
        PingReply reply = myPinger.Send(strHtmlSeite, 3000);
        if(reply.Status == IPStatus.Success) {
          return true;
        }
        ClassLogger.Log("ClassSystemTool.doPing()", System.Reflection.MethodBase.GetCurrentMethod().Name, "Ping-Status " + strHtmlSeite + " " + reply.Status.ToString());
      } catch(Exception myException) {
        ClassLogger.Log("ClassSystemTool.doPing()", System.Reflection.MethodBase.GetCurrentMethod().Name, myException.Message, strHtmlSeite);
        if(myException.InnerException != null) {
          ClassLogger.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, myException.InnerException.Message + " " + strHtmlSeite);
        }
      }
      return false;
    }
  }
}
