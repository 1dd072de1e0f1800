/*
 * Shows a dialog whose list view, once loaded, gets one line per record from
 * ClassPC_Info.getPC_Info(), each line being the record's name and text joined with no separator.
 */
using System.ComponentModel;
using System.Windows;
using QuadaRix.Info;

namespace QuadaRix.Windows
{
    /// <summary>
    /// Interaktionslogik für InfoWindow.xaml
    /// </summary>
    public partial class InfoWindow : Window
    {
        public InfoWindow()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        { myFillListView(); }

        private void myFillListView()
        {
            ClassPC_Info cPC = new ClassPC_Info();
            foreach (ClassPC_Info.s_Pc_Info infor in cPC.getPC_Info())
            { myListView.Items.Add(infor.strInfoName+infor.strInfoText); }
        }

        /// <summary>
        /// DialogResult is also set to true here, so the dialog reports true whether it is closed
        /// by the button or by the window frame.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        { this.DialogResult = true; }

        private void btnBeenden_Click(object sender, RoutedEventArgs e)
        { this.DialogResult= true; }
    }
}
