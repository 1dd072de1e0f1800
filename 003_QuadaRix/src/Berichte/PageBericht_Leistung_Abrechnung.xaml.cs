/*
 * Shows the performance billing report for one month, plus a number of earlier months entered as
 * text. OK validates that count, saves it as a setting, builds the parameters, passes them to
 * ClassStaticParam and shows the flow document that comes back. Printing works two ways: the Print
 * button applies a page size and sends the document directly, while the Druckansicht link opens a
 * print dialog on a temporary file that is deleted afterwards. On load the page restores the saved
 * count and forces the calendar to month selection. The page height follows the main window.
 */
using System.Windows.Controls;
using QuadaRix.Allgemein;
using static QuadaRix.ClassFm;
using System.Windows;
using static QuadaRix.Berichte.ClassBericht_Parameter;
using System.Windows.Documents;
using System;
using System.Reflection;
using System.IO;
using System.Windows.Input;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Interaction logic for PageBericht_Leistung_Abrechnung.xaml
    /// </summary>
    public partial class PageBerichtLeistung : Page
    {
        private FlowDocument myFlowDoc;

        public PageBerichtLeistung()
        {
            InitializeComponent();
            // The Druckansicht link is wired up here; it and btnPrint act on the document held in
            // myFlowDoc.
            lnkDruckansicht.Click += new RoutedEventHandler(Druckansicht_Click);
        }

        private bool myValidateBeforeShowBericht()
        {
            // Passes any whole number in the short range, for example "3"; empty text, "3.5" or
            // values above 32767 fail and stop the report.
            if (!short.TryParse(tbVormonate.Text, out short iWert))
            {
                ClassFm Fm = new ClassFm();
                ClassStaticMsg.doMessage(
                    Fm.myGetMsg(enumMsg.Feld_nicht_numerisch),
                    "Anzahl Vormonate");
                return false;
            }

            return true;
        }

        private void tbCalender_MM_JJ_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            // Resets every mode change back to Month, so the user can only pick a month and never
            // drops to day or year view.
            tbCalender_MM_JJ.DisplayMode = CalendarMode.Month;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!myValidateBeforeShowBericht())
                {
                    return;
                }

                // Stored only after validation, so the saved value is always parsable;
                // Bericht_Loaded reads it back next time.
                ClassSettings.doSetValue(ClassSettings.enumSetting.BerLeistung, tbVormonate.Text);

                myDocPanel.Cursor = Cursors.Wait;
                expanderBericht.IsExpanded = false;

                ClassBericht_Parameter paramBericht = mySetParam_Bericht();
                ClassStaticParam.doInitBerichtAllgemein(ref paramBericht);

                myDocReader.Document = myGetFlowDocument(bShowPageNr: true);
            }
            catch (Exception ex)
            {
                // Errors here are only logged, not shown; the finally block still restores the
                // cursor.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                myDocPanel.Cursor = Cursors.Arrow;
            }
        }


        private FlowDocument myGetFlowDocument(bool bShowPageNr)
        {
            btnPrint.IsEnabled = false;
            lnkDruckansicht.IsEnabled = false;
            // Both print controls are enabled only when a document is returned, so neither runs on
            // a null myFlowDoc.
            myFlowDoc = ClassStaticParam.getFlowDocument();

            if (myFlowDoc != null)
            {
                btnPrint.IsEnabled = true;
                lnkDruckansicht.IsEnabled = true;

                // Fehler, Fehler, Fehler: ohne diesen Befehl wird der Bericht weider in der Documentengröße gedruckt
                // somit greif FlowDocum alle Eigenschaften (Seitengröße etc. nicht mehr
                // ansonsten passt zwar der Bildschirm-Reader
                myFlowDoc.ColumnWidth = 9999; // wird im Formular dynamisch eingestellt. das ist notwending, da man nur nach dem ersten Erzeugen den Bericht auch sieht
            }

            return myFlowDoc;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // dieser Button wird in der Vorschau angezeigt, er druckt nach der einfachen Ausdruckart
            mySendBerichtToPrinter();
        }

        private void mySendBerichtToPrinter()
        {
            try
            {
                myDocPanel.Cursor = Cursors.Wait;

                ClassPrintFlowDocument printDoc = new ClassPrintFlowDocument(myFlowDoc);

                // The height and width from ClassPrintFlowDocument are written onto the document
                // before it is sent, so the document is laid out to that page size.
                printDoc.myGetPageSize(out double doubleHeight, out double doubleWidth);
                myFlowDoc.PageHeight = doubleHeight;
                myFlowDoc.PageWidth = doubleWidth;

                printDoc.doSendBerichtToPrinter();
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
            finally
            {
                myDocPanel.Cursor = Cursors.Arrow;
            }
        }

        private void Druckansicht_Click(object sender, RoutedEventArgs e)
        {
            myPrintBerichtDialog();
        }

        private void myPrintBerichtDialog()
        {
            myDocPanel.Cursor = Cursors.Wait;
            
            // Creates an empty file with a unique name and returns its path; the dialog gets this
            // path.
            string strFilePrint = Path.GetTempFileName();
            var winDlgBericht = new WinDlgBerichtPrint(ref myFlowDoc, ClassStaticParam.getNameBericht(), strFilePrint);
            // ShowDialog blocks until the dialog closes, so the deletion below happens only after
            // it is done with the file.
            winDlgBericht.ShowDialog();

            // The reader is set back to scroll mode once the dialog is closed.
            myDocReader.ViewingMode = FlowDocumentReaderViewingMode.Scroll;

            try
            {
                // A failed delete is ignored, and the cursor is restored either way.
                File.Delete(strFilePrint);
            }
            catch (Exception)
            {
            }
            finally
            {
                myDocPanel.Cursor = Cursors.Arrow;
            }
        }

        private ClassBericht_Parameter mySetParam_Bericht()
        {
            ClassBericht_Parameter paramBericht = new ClassBericht_Parameter(ClassTexte.enumTitle.Leistungsberechnung.ToString());

            // Uses the calendar's displayed month, not a selected day: any displayed day becomes
            // day 1 of that month.
            paramBericht.satz.DtDatumVon = new DateTime(tbCalender_MM_JJ.DisplayDate.Year, tbCalender_MM_JJ.DisplayDate.Month, 1);
            // First day plus one month minus one day gives the month's last day, for example the
            // 29th for a leap-year February.
            paramBericht.satz.DtDatumBis = paramBericht.satz.DtDatumVon.AddMonths(1);
            paramBericht.satz.DtDatumBis = paramBericht.satz.DtDatumBis.AddDays(-1);

            // If the text does not parse, IPeriodenVorher keeps its default of 0.
            if (short.TryParse(tbVormonate.Text, out short iZeitraum))
            {
                paramBericht.satz.IPeriodenVorher = iZeitraum;
            }

            return paramBericht;
        }

        private void Bericht_Loaded(object sender, RoutedEventArgs e)
        {
            tbCalender_MM_JJ.SelectedDate = DateTime.Now;
            tbCalender_MM_JJ.DisplayMode = CalendarMode.Month;
            // Restores the count of earlier months saved by the last successful OK.
            tbVormonate.Text = ClassSettings.doGetValue(ClassSettings.enumSetting.BerLeistung);
        }

        private void Bericht_Leistungsabrechnung_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Höhe dynamisch anpassen, sonst wir der Reader geschluckt
            MainWindow mW = (MainWindow)Window.GetWindow(this);
            // Height is the window height minus ribbon and bottom dock; for example 900 - 150 - 50
            // leaves 700.
            Height = mW.ActualHeight - mW.Ribbon.ActualHeight - myDockBottom.ActualHeight;
        }
    }
}
