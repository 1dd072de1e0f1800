using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;


namespace QuadaRix.Berichte
{
    // VTK-60 151014 Neue Klasse

    class ClassReadXps
    {
        /// <summary>
        /// Read an saved Bericht (Xaml-File)
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static FlowDocument readXaml(String fileName)
        {
            // The file must contain a FlowDocument at its root, otherwise the cast throws. The
            // stream is closed once the document is parsed.
            using (FileStream fs = File.OpenRead(fileName))
            {
                return (FlowDocument)XamlReader.Load(fs);
            } // end using (FileStream fs = File.OpenRead(fileName))
        } // end public static FlowDocument readXaml(String fileName)
    } // end class ClassReadXps
} // end namespace QuadaRix.Berichte
