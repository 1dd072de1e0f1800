// Stand-in for WPF's PresentationFramework in the tests, where the Windows desktop runtime is absent.
// Only what the program's non-window classes touch: message boxes are recorded instead of shown and
// answered with a preset result; Application holds Current and Properties.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows
{
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public enum MessageBoxButton { OK = 0, OKCancel = 1, YesNoCancel = 3, YesNo = 4 }

    public enum MessageBoxImage { None = 0, Hand = 16, Stop = 16, Error = 16, Question = 32, Exclamation = 48, Warning = 48, Asterisk = 64, Information = 64 }

    public static class MessageBox
    {
        /// <summary>Die angezeigten Meldungen: Text, Titel</summary>
        public static List<string> Meldungen { get; } = new List<string>();

        /// <summary>Die Antwort auf jede Frage</summary>
        public static MessageBoxResult Antwort { get; set; } = MessageBoxResult.None;

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            lock (Meldungen)
            {
                Meldungen.Add(messageBoxText + " | " + caption);
            }
            return Antwort;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) => Show(messageBoxText, caption);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult) => Show(messageBoxText, caption);
    }

    public class Application
    {
        public static Application Current { get; private set; }

        public IDictionary Properties { get; } = new Hashtable();

        public Application()
        {
            Current = this;
        }

        public void Shutdown()
        {
        }
    }
}
