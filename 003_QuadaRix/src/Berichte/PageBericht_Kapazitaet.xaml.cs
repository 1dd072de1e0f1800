/*
 * Shows the capacity utilization report. The page builds a parameter object whose date range comes
 * from the chosen radio button and passes it to ClassStaticParam.doInitBerichtAllgemein. It then
 * fetches the finished flow document from ClassStaticParam.getFlowDocument and shows it in the
 * reader. Loading the page shows the report once straight away, while OK validates first and then
 * rebuilds it. The document is kept in myFlowDoc so that Print sends the same one that is on
 * screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using QuadaRix.Allgemein;
using static QuadaRix.ClassFm;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Interaction logic for PageBericht_Kapazitaet.xaml
    /// </summary>
    public partial class PageBerichtKapazitaet : Page
    {
        /// <summary>
        /// Null until the first report is produced; btnPrint_Click prints whatever this holds.
        /// </summary>
        private FlowDocument myFlowDoc;

        public PageBerichtKapazitaet()
        {
            InitializeComponent();

            // Preset to midnight one year back; only read when the "Datum ab" option is selected.
            tbDpDatumAb.SelectedDate = DateTime.Now.Date.AddYears(-1);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!myValidateBeforeShowBericht())
            {
                return;
            }

            myShowBericht();
        }

        /// <summary>
        /// The parameters are handed to ClassStaticParam first and the document is fetched
        /// afterwards without arguments, so this order is kept.
        /// </summary>
        private void myShowBericht()
        {
            expanderBericht.IsExpanded = false;

            ClassBericht_Parameter paramBericht = mySetParam_Bericht();
            ClassStaticParam.doInitBerichtAllgemein(ref paramBericht);

            myDocReader.Document = myGetFlowDocument();
        }

        private bool myValidateBeforeShowBericht()
        {
            // The picker is only checked for the "Datum ab" choice; the fixed-period options
            // ignore it.
            if (rdDatumAb.IsChecked == true)
            {
                if (tbDpDatumAb.SelectedDate == null)
                {
                    ClassFm Fm = new ClassFm();
                    ClassStaticMsg.doMessage(
                        Fm.myGetMsg(enumMsg.Eingabe_falsch),
                        "Datum ab");
                    tbDpDatumAb.Focus();
                    return false;
                }
            }

            return true;
        }

        private ClassBericht_Parameter mySetParam_Bericht()
        {
            ClassBericht_Parameter paramBericht = new ClassBericht_Parameter(ClassTexte.enumTitle.Kapazitaetsauslastung.ToString());
            
            // Both ends start at the current moment, time of day included, unlike a picked date,
            // which is at midnight.
            paramBericht.satz.DtDatumVon = DateTime.Now;
            paramBericht.satz.DtDatumBis = DateTime.Now;

            if (rd12Monate.IsChecked == true)
            {
                // AddYears and AddMonths clamp to the end of a shorter month, so a 31st minus six
                // months can land on the 30th or earlier.
                paramBericht.satz.DtDatumVon = paramBericht.satz.DtDatumBis.AddYears(-1);
            }
            else if (rd6Monate.IsChecked == true)
            {
                paramBericht.satz.DtDatumVon = paramBericht.satz.DtDatumBis.AddMonths(-6);
            }
            else if (rd3Monate.IsChecked == true)
            {
                paramBericht.satz.DtDatumVon = paramBericht.satz.DtDatumBis.AddMonths(-3);
            }
            else
            {
                // myShowBericht runs from the Loaded handler without validation, so this fallback
                // to one year covers a missing date on that path.
                if (tbDpDatumAb.SelectedDate == null)
                {
                    paramBericht.satz.DtDatumVon = paramBericht.satz.DtDatumBis.AddYears(-1);
                }
                else
                {
                    paramBericht.satz.DtDatumVon = tbDpDatumAb.SelectedDate.Value;
                }
            }

            return paramBericht;
        }

        private FlowDocument myGetFlowDocument()
        {
            // Disabled first, so Print stays off whenever no document comes back.
            btnPrint.IsEnabled = false;
            myFlowDoc = ClassStaticParam.getFlowDocument();

            if(myFlowDoc != null)
            {
                btnPrint.IsEnabled = true;

                myFlowDoc.ColumnWidth = 9999; // wird im Formular dynamisch eingestellt. das ist notwending, da man nur nach dem ersten Erzeugen den Bericht auch sieht
            }

            return myFlowDoc;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Shows the wait cursor while the print dialog runs, then restores the arrow.
            myDocPanel.Cursor = Cursors.Wait;

            ClassPrintFlowDocument printDoc = new ClassPrintFlowDocument(myFlowDoc);
            printDoc.doPrintDlgFlowDoc();

            myDocPanel.Cursor = Cursors.Arrow;
        }

        private void PageKapazitaet_Loaded(object sender, RoutedEventArgs e)
        {
            // Produces the report once on load, without running myValidateBeforeShowBericht.
            myShowBericht();
        }
    }
}
