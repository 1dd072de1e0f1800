/*
 * Progress window whose header label shows a caller-given title; the constructor stores the title
 * and Window_Loaded applies it.
 */
using System.Windows;

namespace QuadaRix
{
    /// <summary>
    /// Beschreibung:
    /// Fortschrittsbalken für Datensicherung zu Server
    /// </summary>
    public partial class ProgressBarWindow : Window
    {
        string strTitel;

		public ProgressBarWindow(string strTitel)
		{
            InitializeComponent();
            this.strTitel = strTitel;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
            // With a null title, the header keeps its XAML content.
            if (strTitel != null)
            {
                lblHdr.Content = strTitel;
            }
		}
	}
}
