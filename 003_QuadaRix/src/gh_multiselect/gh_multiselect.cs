using System.Windows.Controls;

namespace gh_multiselect
{
    /// <summary>
    /// Mehrfachauswahl der Mitarbeiter (vorläufig)
    /// </summary>
    public class gh_multiselect : ComboBox
    {
        public object SelectedItems { get; private set; }
    }
}
