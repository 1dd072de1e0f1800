/*
 * Keeps the main window's state, size and position per Windows user in an XML file under
 * LocalApplicationData, in a folder named after the entry assembly. The constructor reads the file
 * into the properties, and Save writes them back. Both go through the struct s_werte, which is
 * what XmlSerializer actually reads and writes.
 */
#region Using
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;
#endregion Using

namespace gh_lib.text
{
    /// <summary>
    /// Lage und Größe des Hauptfensters, je Windows-Benutzer in einer XML-Datei unter
    /// LocalApplicationData gespeichert.
    /// </summary>
    public class UserPreferences
    {
        /// <summary>
        /// Defaults apply when the file is missing or unreadable: normal state, 1000 by 700, at
        /// position 50,50.
        /// </summary>
        public WindowState WindowState { get; set; } = WindowState.Normal;
        public double WindowHeight { get; set; } = 700;
        public double WindowWidth { get; set; } = 1000;
        public double WindowTop { get; set; } = 50;
        public double WindowLeft { get; set; } = 50;

        /// <summary>
        /// Lädt die gespeicherten Werte; ohne Datei bleiben die Vorgaben
        /// </summary>
        public UserPreferences()
        {
            try
            {
                string strDatei = myGetDatei();
                if (File.Exists(strDatei))
                {
                    using (FileStream fs = File.OpenRead(strDatei))
                    {
                        // Properties are assigned only after Deserialize succeeds, so a damaged
                        // file leaves all defaults in place rather than a mix of old and default
                        // values.
                        s_werte werte = (s_werte)new XmlSerializer(typeof(s_werte)).Deserialize(fs);
                        WindowState = werte.WindowState;
                        WindowHeight = werte.WindowHeight;
                        WindowWidth = werte.WindowWidth;
                        WindowTop = werte.WindowTop;
                        WindowLeft = werte.WindowLeft;
                    }
                }
            }
            catch (Exception)
            {
                // beschädigte Datei: Vorgaben verwenden
            }
        }

        public void Save()
        {
            string strDatei = myGetDatei();
            // Creates the program folder on the first save and does nothing if it already exists.
            // Unlike the constructor, Save lets IO errors reach the caller.
            Directory.CreateDirectory(Path.GetDirectoryName(strDatei));
            s_werte werte = new s_werte
            {
                WindowState = WindowState,
                WindowHeight = WindowHeight,
                WindowWidth = WindowWidth,
                WindowTop = WindowTop,
                WindowLeft = WindowLeft
            };
            // File.Create replaces any existing file completely.
            using (FileStream fs = File.Create(strDatei))
            {
                new XmlSerializer(typeof(s_werte)).Serialize(fs, werte);
            }
        }

        private static string myGetDatei()
        {
            // GetEntryAssembly can return null when no managed entry point started the process;
            // this library's own name is then used.
            string strProgramm = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                strProgramm, "UserPreferences.xml");
        }

        /// <summary>
        /// Public fields, so XmlSerializer writes each value as an element.
        /// </summary>
        public struct s_werte
        {
            public WindowState WindowState;
            public double WindowHeight;
            public double WindowWidth;
            public double WindowTop;
            public double WindowLeft;
        }
    }
}
