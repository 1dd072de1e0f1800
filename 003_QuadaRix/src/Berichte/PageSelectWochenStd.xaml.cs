/*
 * Lets the user pick a week, either by choosing a day in a month calendar or by typing or
 * selecting a week number, and shows that week's Monday-to-Sunday style range as a label. The
 * range taken from the calendar is kept in sMasterDatum, and week numbers typed later are turned
 * into dates by counting whole weeks away from that stored range. On OK the chosen range and the
 * two checkbox options are passed to ClassStaticParam, and the document it returns is shown in the
 * reader and kept for printing and the print preview dialog. The checkbox states are persisted
 * through ClassSettings as "1" or "0" and reverted when ClassBerechtigung denies them.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;


namespace QuadaRix.Berichte
{
    /// <summary>
    /// Interaktionslogik für PageSelectWochenStd.xaml
    /// </summary>
    public partial class PageSelectWochenStd : Page
    {
        #region PRIVATE
        /// <summary>
        /// One week: start date, end date six days later, and the week number that belongs to the
        /// start date.
        /// </summary>
        private struct s_DatumVonBis
        {
            public DateTime dtDatumVon;
            public DateTime dtDatumBis;
            public int iWochenNr;
        }
        /// <summary>
        /// Range last set from the calendar; week numbers entered later are resolved relative to
        /// this range.
        /// </summary>
        private s_DatumVonBis sMasterDatum;
        /// <summary>
        /// Document of the last report built, used by printing and the print preview dialog.
        /// </summary>
        FlowDocument myFlowDoc;       
        #endregion

        #region init



        public PageSelectWochenStd()
        {
            InitializeComponent();

            // The preview link gets its handler here in code rather than in the markup.
            lnkDruckansicht.Click += Druckansicht_Click;


        }

        private void PageWochenStd_Loaded(object sender, RoutedEventArgs e)
        {
            // Opens on today's date.
            tbCalender_MM_JJ.SelectedDate = DateTime.Now;

            tbCalender_MM_JJ.DisplayMode = CalendarMode.Month;      /* brauchen wir nur die Monate */

            // Only "1" checks the box, any other non-empty value unchecks it, and an empty value
            // leaves the state from the markup.
            string strSetting = ClassSettings.doGetValue(ClassSettings.enumSetting.WochenStdTageAnzeigen);
            if (strSetting.Length > 0)
            {
                if (strSetting.Equals("1"))
                {
                    cbWochentageAnzeigen.IsChecked = true;
                }
                else
                {
                    cbWochentageAnzeigen.IsChecked = false;
                }
            }

            strSetting = ClassSettings.doGetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen);
            if (strSetting.Length > 0)
            {
                if (strSetting.Equals("1"))
                {
                    cbOhneErfasstenStd.IsChecked = true;
                }
                else
                {
                    cbOhneErfasstenStd.IsChecked = false;
                }
            }
           
            // Filling the combo box here means that each load rebuilds its list.
            myFillComboBoxWeekNo();


        }   /* PageWochenStd_Loaded                        */

        #endregion init



        #region init Fenster


        /// <summary>
        /// The range comes from DisplayDate, which follows the selected day and month navigation. Without a
        /// selected date the previous range stays.
        /// </summary>
        private void mySetMasterData()
        { /* muss in jedes SelectedDate_Changed implementiert werden !      */
            if (!tbCalender_MM_JJ.SelectedDate.HasValue)
                return;

            // The range always covers seven days, from the start returned by doGetFirstDayOfWeek
            // through six days later.
            this.sMasterDatum.dtDatumVon = ClassTool.doGetFirstDayOfWeek(tbCalender_MM_JJ.DisplayDate);
            this.sMasterDatum.dtDatumBis = sMasterDatum.dtDatumVon.AddDays(6);
            this.sMasterDatum.iWochenNr = ClassTool.doGetWeekNumber(sMasterDatum.dtDatumVon);

            myShowDatumVonBis(this.sMasterDatum.dtDatumVon, this.sMasterDatum.dtDatumBis);

            // Setting both Text and SelectedItem works because the items are the same number
            // strings that myFillComboBoxWeekNo added.
            this.cbWeekNr.Text = this.sMasterDatum.iWochenNr.ToString();
            this.cbWeekNr.SelectedItem = this.sMasterDatum.iWochenNr.ToString();


        }   /* mySetMasterData             */

        private void myShowDatumVonBis(DateTime von, DateTime bis)
        {
            // Shown as "<long start date> bis <long end date>" in the current culture's long date
            // format.
            this.lbZeitraum.Content = von.ToLongDateString() + " bis " + bis.ToLongDateString();


        }   /* myShowDatumVonBis       */

        private void tbCalender_MM_JJ_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // DisplayDate is synced first because mySetMasterData reads DisplayDate, not
            // SelectedDate.
            if (tbCalender_MM_JJ.SelectedDate.HasValue)
                tbCalender_MM_JJ.DisplayDate = tbCalender_MM_JJ.SelectedDate.Value;
            this.mySetMasterData();     /* wenn Datum im Calendar gewählt wird */

        }   /* SelectedDatesChanged            */

        private void myFillComboBoxWeekNo()
        {
            this.cbWeekNr.Items.Clear();

            // Weeks 1 to 53 are offered, and validation rejects anything outside 1 to 53.
            for (int iWeek=53; iWeek >0; iWeek--)
            {
                this.cbWeekNr.Items.Add(iWeek.ToString());

            }

        }   /* myFillComboBoxWeekNo        */

        private bool myValidateBeforeShowBericht()
        {
            int iWeekNr;

            try
            {
                // Text that is not an integer throws, and the exception message is shown; an empty
                // combo box therefore also blocks the report.
                iWeekNr = Convert.ToInt32(this.cbWeekNr.Text);
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Wochen-Nr.");
                return false;
            }

            if (iWeekNr > 53 ||
                iWeekNr < 01)
            {
                ClassFm fm = new ClassFm();
                ClassStaticMsg.doMessage(fm.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Wochen-Nr.");
                return false;
            }

            return true;

        }   /* myValidateBeforeShowBericht */

        private s_DatumVonBis myGetDateVonBis(int iWochenNr)
        {
            // An out-of-range week returns this default value, with both dates at
            // DateTime.MinValue and week number 0.
            s_DatumVonBis sRet = new s_DatumVonBis();

            if (iWochenNr > 53 ||
                iWochenNr < 01)
            {
                // Puts the combo box back to the week stored from the calendar.
                this.cbWeekNr.Text = this.sMasterDatum.iWochenNr.ToString();
                return sRet;
            }

            sRet.iWochenNr = iWochenNr;

            // For the calendar's own week the start is recomputed from DisplayDate instead of
            // using the stored start date.
            if (iWochenNr == this.sMasterDatum.iWochenNr)
            {
                sRet.dtDatumVon = ClassTool.doGetFirstDayOfWeek(tbCalender_MM_JJ.DisplayDate);
            }
            else
            {
                // Example: stored week 10 and requested week 12 give iDays = (10 - 12) * 7 = -14,
                // so the start moves 14 days past the stored start; requesting week 8 moves it 14
                // days back.
                int iDays = (sMasterDatum.iWochenNr - iWochenNr) * 7;
                sRet.dtDatumVon = this.sMasterDatum.dtDatumVon.AddDays(0 - iDays);

            }

            sRet.dtDatumBis = sRet.dtDatumVon.AddDays(6);


            return sRet;


        }   /* myGetDateVonBis                 */


        private void tbCalender_MM_JJ_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            // Any switch to year or decade view is reversed at once, so the calendar stays in
            // month view.
            tbCalender_MM_JJ.DisplayMode = CalendarMode.Month;         /* brauchen wir nur die Monate */


        }   /* DisplayModeChanged          */

        private void tbCalender_MM_JJ_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Raised when navigating months, so the range follows the newly displayed month.
            this.mySetMasterData();     /* beim Wechsel des Monats via Kalender   */

        }   /* RequestBringIntoView        */

        private void cbWeekNr_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty or whitespace-only entry is skipped so that no parse error message appears
            // while the field is being cleared.
            if (string.IsNullOrWhiteSpace(this.cbWeekNr.Text))
                return;

            this.myGetNewDateVonBis();      /* wenn WeekNr eingegeben wird  */

            

        }   /* cbWeekNr_LostFocus          */

        private void cbWeekNr_KeyUp(object sender, KeyEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.cbWeekNr.Text))
                return;

            this.myGetNewDateVonBis();      /* wenn WeekNr eingegeben wird  */

        }   /* cbWeekNr_KeyUp              */

        private s_DatumVonBis myGetNewDateVonBis()
        {
            s_DatumVonBis sRet = new s_DatumVonBis();

            try
            {
                // If parsing fails, the message is shown and the default struct with MinValue
                // dates and week 0 is returned.
                int iWochenNr = Convert.ToInt32(this.cbWeekNr.Text);

                sRet = myGetDateVonBis(iWochenNr);

                myShowDatumVonBis(sRet.dtDatumVon, sRet.dtDatumBis);
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Wochen-Nr.");

            }

            return sRet;


        }   /* myGetNewDateVonBis          */


        private void cbWeekNr_KeyDown(object sender, KeyEventArgs e)
        {
            // Clears the range label while the week number is being edited; KeyUp or LostFocus
            // shows the new range again.
            this.lbZeitraum.Content = string.Empty;

        }   /* cbWeekNr_KeyDown            */

        private void cbWeekNr_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.lbZeitraum.Content = string.Empty;

        }   /* cbWeekNr_MouseDown          */




        #endregion init Fenster




        #region Report



        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Stops before any report parameters are built if the week number is not an integer
            // from 1 to 53.
            if (!this.myValidateBeforeShowBericht())
                return;

            this.expanderBericht.IsExpanded = false;

            ClassBericht_Parameter Param = mySetParamWochenStd_Bericht();

            // Parameters are handed over by reference before the document is fetched from
            // ClassStaticParam in the next step.
            ClassStaticParam.doInitBerichtAllgemein(ref Param); /* erforderliche Player initialisieren  */


            this.myDocReader.Document = this.myGetFlowDocument(true);


        }   /* btnOK_Click                     */

        private ClassBericht_Parameter mySetParamWochenStd_Bericht()
        {
            ClassBericht_Parameter sRet;

            // The checkbox decides which title the report parameters are created with.
            if (cbWochentageAnzeigen.IsChecked == true)
                sRet = new ClassBericht_Parameter(ClassTexte.enumTitle.Wochenbericht.ToString());
            else
                sRet = new ClassBericht_Parameter(ClassTexte.enumTitle.Wochenstunden.ToString());

            // Parses the combo box text again, which also refreshes the range label.
            s_DatumVonBis sDates = this.myGetNewDateVonBis();
            sRet.satz.DtDatumVon = sDates.dtDatumVon;
            sRet.satz.DtDatumBis = sDates.dtDatumBis;
            sRet.satz.StrWocheNr = sDates.iWochenNr.ToString();

            return sRet;


        }   /* mySetParamWochenStd_Bericht */

       

        private FlowDocument myGetFlowDocument(bool bShowPageNr)
        {
            // Print and preview stay disabled unless a document is actually returned.
            this.btnPrint.IsEnabled = false;
            this.lnkDruckansicht.IsEnabled = false;
            
            myFlowDoc = ClassStaticParam.getFlowDocument();       


            if (myFlowDoc != null)
            {
                this.btnPrint.IsEnabled = true;
                this.lnkDruckansicht.IsEnabled = true;

                // A column width far wider than the page keeps the document in a single column.
                myFlowDoc.ColumnWidth = 9999;

            }

            return myFlowDoc;

        }   /* myGetFlowDocument           */

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            this.mySendBerichtToPrinter();

        }   /* btnPrint_Click               */

        private void mySendBerichtToPrinter()
        {
            try
            {
                // The wait cursor is reset in finally, so a failed print does not leave it
                // showing.
                this.myDocPanel.Cursor = Cursors.Wait;

                QuadaRix.Allgemein.ClassPrintFlowDocument print = new
                             QuadaRix.Allgemein.ClassPrintFlowDocument(myFlowDoc);

                print.doSendBerichtToPrinter();


            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
            finally
            {
                this.myDocPanel.Cursor = Cursors.Arrow;
            }
            

        }   /* mySendBerichtToPrinter  */





        private void Druckansicht_Click (object sender, RoutedEventArgs e)
        {
            myPrintBerichtDialog();

        }   /* Druckansicht_Click      */


        private void myPrintBerichtDialog()
        {

            this.myDocPanel.Cursor = Cursors.Wait;

            // GetTempFileName creates an empty file, and the file is removed after the dialog
            // closes.
            string strTmpFileName = System.IO.Path.GetTempFileName();
            // myFlowDoc is passed by reference, so the dialog can replace the document that is
            // printed later.
            WinDlgBerichtPrint Bericht = new WinDlgBerichtPrint(ref myFlowDoc,
                                          ClassStaticParam.getNameBericht(), strTmpFileName);

            Bericht.ShowDialog();

            // The reader is put back into scroll mode once the dialog has closed.
            myDocReader.ViewingMode = FlowDocumentReaderViewingMode.Scroll;

            try
            {
                // Failures while deleting the temp file are ignored.
                System.IO.File.Delete(strTmpFileName);

            }
            catch (Exception)
            { }
            finally
            {
                this.myDocPanel.Cursor = Cursors.Arrow;
            }
        
        }   /* myPrintBerichtDialog    */

        private void cbWochentageAnzeigen_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.WochenStdTageAnzeigen, "1");

        }   /* cbWochentageAnzeigen_Checked    */

        private void cbWochentageAnzeigen_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.WochenStdTageAnzeigen, "0");


        }   /* cbWochentageAnzeigen_Unchecked  */

        private void cbWochentageAnzeigen_Click(object sender, RoutedEventArgs e)
        {
            // Only the step from unchecked to checked needs the permission check; unchecking is
            // stored by the Unchecked handler.
            if (cbWochentageAnzeigen.IsChecked == false)
                return;
           
            ClassBerechtigung Berecht = new ClassBerechtigung();

            // Without the permission the option is stored as "0", the box is unchecked and the
            // license message is shown.
            if (Berecht.istWartungJa())
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.WochenStdTageAnzeigen, "1");

            }
            else
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.WochenStdTageAnzeigen, "0");
                this.cbWochentageAnzeigen.IsChecked = false;
                ClassStaticMsg.doMessage(Berecht.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");

            }   /* Berechtigung    */



        }   /* cbWochentageAnzeigen_Click      */

        private void cbNichtErfasstenStd_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen, "1");

        }   /* cbNichtErfasstenStd_Checked     */


        private void cbNichtErfasstenStd_Click(object sender, RoutedEventArgs e)
        {
            if (cbOhneErfasstenStd.IsChecked == false)
                return;

            ClassBerechtigung Berecht = new ClassBerechtigung();

            if (Berecht.istWartungJa())
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen, "1");

            }
            else
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen, "0");
                this.cbOhneErfasstenStd.IsChecked = false;
                ClassStaticMsg.doMessage(Berecht.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");

            }   /* Berechtigung    */


        }   /* cbNichtErfasstenStd_Click   */

        private void cbNichtErfasstenStd_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen, "0");

        }   /* cbNichtErfasstenStd_Unchecked       */

        private void PageWochenStd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Assumes the page is hosted in MainWindow; another host window would make this cast
            // throw.
            MainWindow Parent = (MainWindow)Window.GetWindow(this);

            // The page fills the window height left over after the ribbon and the bottom dock
            // panel.
            this.Height = Parent.ActualHeight - 
                          Parent.Ribbon.ActualHeight - 
                          this.myDockBottom.ActualHeight;
        }
        #endregion Report






    }   /* class PageSelectWochenStd        */
}   /* ns QuadaRix.Berichte                     */
