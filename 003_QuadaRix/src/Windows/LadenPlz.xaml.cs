/*
 * Offers a dialog whose load button asks for a file, builds a ClassPlz from the chosen path and
 * has it refill its postcode data.
 */
using System;
using System.Windows;

namespace QuadaRix.Windows
{
    /// <summary>
    /// Interaktionslogik für LadenPlz.xaml
    /// </summary>
    public partial class LadenPlz : Window
    {
        public LadenPlz()
        {
            InitializeComponent();
        }

        private void btnLaden_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                myLoadPlz();
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // On failure, DialogResult stays unset, so the window stays open after the error
                // is logged and the user is pointed to the log file.
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage("Fehler beim laden Plz. Siehe logdatei: " + ClassLogger.getLogDateiname());
            }
        }

        private bool myLoadPlz()
        { 
            ClassPlz _plz = new ClassPlz(ClassTool.doFileDialog());
            _plz.myReFillPlz();
            // Any value returned is true, so failures reach the caller only as exceptions.
            return true;
        }

    }//LadenPlz

}
