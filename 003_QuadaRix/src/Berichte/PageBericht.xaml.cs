/*
 * Drives a report page: the report name handed to the constructor decides which parameter panel is
 * shown (SollIst, MonatsBericht, or Arbeitsgänge/Einzelnachweis), and saved choices are restored
 * into it. Building a report runs myValidateParameter, then myShowBericht. myShowBericht copies
 * the visible panel's inputs into param.satz, passes param to
 * ClassStaticParam.doInitBerichtAllgemein, and loads either a pie-chart document or a flow
 * document into myDocReader. The result is kept in myFlowDoc, so the print-preview dialog and the
 * direct print path both act on the last built report. Several options depend on the
 * ClassBerechtigung.istWartungJa flag read in the constructor, and most radio buttons and check
 * boxes write their choice back through ClassSettings.
 */
using gh_multiselect;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Documents;
using System.Windows.Input;
using QuadaRix.Allgemein;
using QuadaRix.SQL;
using static QuadaRix.Berichte.ClassBericht_Parameter;
using static QuadaRix.Berichte.ClassStaticParam;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Interaktionslogik für PageBericht.xaml
    /// </summary>
    public partial class PageBericht : Page
    {
        /// <summary>
        /// The document last built by myShowBericht. The preview dialog receives it by ref and
        /// mySendBerichtToPrinter resizes and prints it, so both act on whatever report was shown
        /// last.
        /// </summary>
        FlowDocument myFlowDoc;        
        /// <summary>
        /// Carries all report inputs in satz. StrNameBericht decides which panel, validation and
        /// parameter method apply, and mySetParam_ArbGang can switch it between Arbeitsgänge and
        /// Einzelnachweis.
        /// </summary>
        ClassBericht_Parameter param;
        /// <summary>
        /// Result of istWartungJa, assigned in the constructor after InitializeComponent; until
        /// then it keeps its initial true. It gates the ruhende sort, the Oberauftrag and Beide
        /// report types, and the diagram.
        /// </summary>
        bool bIstWartungJa = true;
        /// <summary>
        /// Supplies the licence-restriction message text. The Einzelnachweis sort handlers query a
        /// fresh instance for the check itself.
        /// </summary>
        ClassBerechtigung bere;

        public PageBericht(string strTitelBericht)
        {
            // param is built before InitializeComponent, so handlers that write param.satz find an
            // object even if they are raised while the XAML loads.
            param = new ClassBericht_Parameter(strTitelBericht);
            InitializeComponent();
            // Druckansicht_Click opens the preview only while btnPrint is enabled.
            lnkDruckansicht.Click += Druckansicht_Click;
            bere = new ClassBerechtigung();
            bIstWartungJa = bere.istWartungJa();

        }

        //*************EVENTS*************************************        
        private void Bericht_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets up the page per report name. The three parameterised reports get default dates
            // and wait for OK. Kapazitaetsauslastung does nothing here. Any other report is built
            // at once. Errors are shown and logged, not rethrown.
            try
            {
                if      (param.satz.StrNameBericht.Equals(ClassTexte.enumTitle.SollIst.ToString()))
                {
                    // With all orders selected, myButtonActivate finds no order or customer
                    // selection and enables OK and the preview link.
                    rdSelAlles.IsChecked = true;
                    myParameterActivate(param.satz.StrNameBericht.ToString());
                    myButtonActivate();
                    // Defaults the end date to today at midnight.
                    tbDpBisDatum.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    panelBericht.Focus();
                }
                else if (param.satz.StrNameBericht.Equals(ClassTexte.enumTitle.MonatsBericht.ToString()))
                {
                    myParameterActivate(param.satz.StrNameBericht.ToString());
                    tbCalender_MM_JJ.SelectedDate = new DateTime() ;
                    tbCalender_MM_JJ.SelectedDate = DateTime.Now;                    
                    // Month view is required: myValidate_MonatsBericht rejects any other mode, and
                    // tbCalender_MM_JJ_DisplayModeChanged switches back to it.
                    tbCalender_MM_JJ.DisplayMode = System.Windows.Controls.CalendarMode.Month;
                    panelBericht.Focus();
                }
                else if (param.satz.StrNameBericht.Equals(ClassTexte.enumTitle.Arbeitsgänge.ToString()) || param.satz.StrNameBericht.Equals(ClassTexte.enumTitle.Einzelnachweis.ToString()))
                {
                    myParameterActivate(param.satz.StrNameBericht.ToString());                    
                    DateTime dtHeute = DateTime.Now.Date;
                    tbDpArbGangBis.SelectedDate = DateTime.Now.Date;
                    // The default range is the last month up to today. AddMonths clamps the day,
                    // so day 31 with a 30-day previous month gives day 30.
                    tbDpArbGangVon.SelectedDate = dtHeute.AddMonths(-1);
                    // These reports need no order or customer selection, so OK and the preview
                    // link are enabled straight away.
                    btnOK.IsEnabled = true;
                    lnkDruckansicht.IsEnabled = true;
                    panelBericht.Focus();
                }
                else if (param.satz.StrNameBericht.Equals(ClassTexte.enumTitle.Kapazitaetsauslastung.ToString()))
                {
                    // Kapazitaetsauslastung leaves the panels as the XAML defines them and builds
                    // nothing.
                    return;
                }
                else
                {
                    myParameterActivate(param.satz.StrNameBericht);
                    // Reports without a parameter panel are built immediately. myParameterActivate
                    // has collapsed every panel, so myShowBericht copies no control values before
                    // calling doInitBerichtAllgemein.
                    myShowBericht();
                }            
            }
            catch (Exception ex)
            {                
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }
        
        
        /// <summary>
        /// ein- ausblenden der zusätzlichen Buttons: Datum u. Auftrag
        /// </summary>
        private void myParameterActivate(string param)
        {
            // Collapses every parameter panel first, so only the panels of the matched report end
            // up visible; for any other name panelBericht stays collapsed too. cbAuswahlSollIst
            // stays hidden until an order or customer selection shows it.
            panelMonatsBericht.Visibility = Visibility.Collapsed;
            cbAuswahlSollIst.Visibility = Visibility.Collapsed;
            panelSollIstBericht.Visibility = Visibility.Collapsed;
            panelArbGang.Visibility = Visibility.Collapsed;
            panelBericht.Visibility = Visibility.Collapsed;

            
            if      (param.Equals(ClassTexte.enumTitle.MonatsBericht  .ToString()))
            {                
                panelBericht.Visibility = Visibility.Visible;                
                panelMonatsBericht.Visibility = Visibility.Visible;                
                
            }
            else if (param.Equals(ClassTexte.enumTitle.SollIst        .ToString()))
            {                
                panelBericht.Visibility = Visibility.Visible;
                panelSollIstBericht.Visibility = Visibility.Visible;
                
                // Restores the stored sort order, Bemerkung choice and report type before the
                // SollIst panel is used.
                mySetRadioButtonSollIstSortierung();
                mySetRadioButton_BerichtsTyp();
            }
            else if (param.Equals(ClassTexte.enumTitle.Arbeitsgänge.ToString()) || param.Equals(ClassTexte.enumTitle.Einzelnachweis.ToString()))
            {
                panelBericht.Visibility = Visibility.Visible;
                panelArbGang.Visibility = Visibility.Visible;
                // btnDiagramm is made visible here but is never collapsed by this method.
                btnDiagramm.Visibility = Visibility.Visible;
                
            }
        }

        /// <summary>
        /// Restores the SollIst sort radio button and the Bemerkung check box from ClassSettings.
        /// An empty or unknown stored value leaves the current state.
        /// </summary>
        private void mySetRadioButtonSollIstSortierung()
        {            
            string strSortierung = ClassSettings.doGetValue(ClassSettings.enumSetting.SollIstSortierung);
            if (strSortierung.Length > 0)
            {
                switch (strSortierung)
                {
                    case "bezeichnung":
                        rdSortAuftBez.IsChecked = true;
                        break;
                    case "auftrag":
                        rdSortAuftrag.IsChecked = true;
                        break;
                    case "kunde":
                        rdSortKdNr.IsChecked = true;
                        break;
                    case "ruhende":
                        // A stored ruhende choice is restored only when the licence flag is set.
                        // Otherwise the licence message appears and the previously checked button
                        // stays.
                        if (bIstWartungJa)
                        {
                            rdRuhendeAuft.IsChecked = true;
                        }
                        else
                        {
                            ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                        }
                        break;
                    default:
                        break;
                }
            }

            // The Bemerkung box ends up checked only if the stored value is exactly "1", the value
            // cbBemerkung_Checked writes.
            cbBemerkung.IsChecked = false;
            strSortierung = ClassSettings.doGetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen);
            if (strSortierung.Length > 0)
            {
                if (strSortierung.Equals("1"))
                {
                    cbBemerkung.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Restores the stored SollIst report type. The strings match those written by the
        /// rdBerichtsTyp click handlers; unknown or empty values change nothing.
        /// </summary>
        private void mySetRadioButton_BerichtsTyp()
        {
            string strBerichtsTyp = ClassSettings.doGetValue(ClassSettings.enumSetting.SollIst_BerichtsTyp);
            if (strBerichtsTyp.Length > 0)
            {
                switch (strBerichtsTyp)
                {
                    case "normal":
                        rdBerichtsTypNormal.IsChecked = true;
                        break;
                    case "oberauftrag":
                        rdBerichtsTypOberAft.IsChecked = true;
                        break;
                    case "beide":
                        rdBerichtsTypBeide.IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Enables OK and the preview link unless an order or customer selection is active while
        /// the combo box text is empty.
        /// </summary>
        private void myButtonActivate()
        {
            // Checked handlers can run while the XAML is still loading, when these controls may
            // still be null; the method then does nothing.
            if (rdSelAuftrag == null || rdSelKunde == null || rdSelAlles == null || btnOK == null)
            {
                return;
            }

            if (rdSelAuftrag.IsChecked == true || rdSelKunde.IsChecked == true)
            {
                if (cbAuswahlSollIst == null)
                {
                    btnOK.IsEnabled = false;
                    lnkDruckansicht.IsEnabled = false;
                    return;
                }
                else if (String.IsNullOrEmpty(cbAuswahlSollIst.Text))
                {
                    btnOK.IsEnabled = false;
                    lnkDruckansicht.IsEnabled = false;
                    return;
                }                
            }
            // Reached for the alles selection, or for an order or customer selection with
            // non-empty text.
            btnOK.IsEnabled = true;
            lnkDruckansicht.IsEnabled = true;
        }
        

        /// <summary>
        /// Checks the SollIst inputs in order: end date, selection text when order or customer is
        /// chosen, a numeric leading customer number, and the licence for restricted options. The
        /// first failure shows a message, focuses the control where there is one, and returns
        /// false.
        /// </summary>
        private bool myValidate_SollIst_Bericht()
        {
            if (tbDpBisDatum.SelectedDate == null )
            {
                // Each failure uses ClassFm's message text, with the field name as the caption.
                ClassFm myFM = new ClassFm();
                ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.Mussfeld), "Aufträge bis");
                tbDpBisDatum.Focus();
                return false;
            }
            
            if (rdSelAuftrag.IsChecked == true || rdSelKunde.IsChecked == true)
            {
                if (String.IsNullOrWhiteSpace(cbAuswahlSollIst.Text))
                {                
                    ClassFm myFM = new ClassFm();
                    ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.Mussfeld), "Selektion");
                    cbAuswahlSollIst.Focus();
                    return false;
                }                
            }

            // The customer number is the text before the first space, which
            // mySetParamSoll_Ist_Bericht later parses with long.Parse. "1042 Name" passes and
            // "Name 1042" fails.
            if (rdSelKunde.IsChecked == true && !long.TryParse(cbAuswahlSollIst.Text.Split(' ')[0], out _))
            {
                ClassFm myFM = new ClassFm();
                ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Selektion");
                cbAuswahlSollIst.Focus();
                return false;
            }

            // The ruhende sort and the Oberauftrag and Beide report types need the licence flag.
            // Without it the report is refused, even if a saved setting or a click checked them.
            if (rdRuhendeAuft.IsChecked == true || rdBerichtsTypOberAft.IsChecked == true || rdBerichtsTypBeide.IsChecked == true)
            {
                if (!bIstWartungJa)
                {
                    ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Checks that both work-step dates are set and that Von is not after Bis. Equal dates pass
        /// and give a one-day range.
        /// </summary>
        private bool myValidate_Arbeitsgang_Bericht()
        {
            if (tbDpArbGangVon.SelectedDate == null)
            {
                ClassFm myFM = new ClassFm();
                ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.Mussfeld), "Datum von");
                tbDpArbGangVon.Focus();
                return false;
            }
            if (tbDpArbGangBis.SelectedDate == null)
            {
                ClassFm myFM = new ClassFm();
                ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.Mussfeld), "Datum bis");
                tbDpArbGangBis.Focus();
                return false;
            }

            // DateTime.Compare is positive only when Von is later than Bis.
            if ( DateTime.Compare( tbDpArbGangVon.SelectedDate.Value, tbDpArbGangBis.SelectedDate.Value )  > 0 )
            {
                ClassFm myFM = new ClassFm();
                ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Datum bis");
                tbDpArbGangBis.Focus();
                return false;
            }

            return true;
        }


        /// <summary>
        /// Validates the month calendar, then the licence for the employee count.
        /// mySetParamMonatsbericht reads DisplayDate, not SelectedDate, for the month.
        /// </summary>
        private bool myValidate_MonatsBericht()
        {
            if (tbCalender_MM_JJ.SelectedDate == null )
            {
                ClassFm myFM = new ClassFm();
                ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.Mussfeld), "Datum: ");
                tbCalender_MM_JJ.Focus();
                return false;
            }
            // Exactly one selected date in month view is required. A multi-date selection or any
            // other view is reported as a missing entry.
            if (tbCalender_MM_JJ.SelectedDates.Count != 1 || tbCalender_MM_JJ.DisplayMode != System.Windows.Controls.CalendarMode.Month)
            {
                ClassFm myFM = new ClassFm();
                ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.Mussfeld), "Datum: ");
                tbCalender_MM_JJ.Focus();
                return false;
            }

            // More than one selected employee needs a licence or remaining trial days; see
            // myChkLizenzMaAuswahl.
            if (!myChkLizenzMaAuswahl()) return false;
            

            return true;
        }

        /// <summary>
        /// Dispatches validation by report name. Names without their own check, such as reports
        /// built directly on load, return true.
        /// </summary>
        private bool myValidateParameter()
        {
            if      (param.satz.StrNameBericht.Equals(ClassTexte.enumTitle.SollIst.ToString()      ))
            {
                return myValidate_SollIst_Bericht();
            }
            else if (param.satz.StrNameBericht.Equals(ClassTexte.enumTitle.MonatsBericht.ToString()))
            {
                return myValidate_MonatsBericht();
            }
            else if (param.satz.StrNameBericht.Equals(ClassTexte.enumTitle.Arbeitsgänge.ToString()) || param.satz.StrNameBericht.Equals(ClassTexte.enumTitle.Einzelnachweis.ToString()))
            {
                return myValidate_Arbeitsgang_Bericht();
            }
            return true;

        }
        /// <summary>
        /// Bericht Anzeigen / Drucken
        /// </summary>
        private void myShowBericht()
        {
            // Wait cursor while building; the finally block restores the arrow even when building
            // fails.
            myDocPanel.Cursor = Cursors.Wait;
            try
            {
                // The visible panel, set by myParameterActivate, decides which controls are copied
                // into param.satz. With no panel visible, nothing is copied.
                if      (panelMonatsBericht.Visibility .Equals(Visibility.Visible))
                {
                    mySetParamMonatsbericht();
                }
                else if (panelSollIstBericht.Visibility .Equals(Visibility.Visible))
                {
                    mySetParamSoll_Ist_Bericht();
                }
                else if (panelArbGang.Visibility        .Equals(Visibility.Visible))
                {
                    mySetParam_ArbGang();
                }

                // Passed by ref, so doInitBerichtAllgemein can fill or replace param before the
                // document is fetched.
                ClassStaticParam.doInitBerichtAllgemein(ref param);

                // bBerichtAlsDiagram is set just before this call: false by myBerichtErstellen,
                // true by myDiagrammAnzeigen.
                if (param.satz.bBerichtAlsDiagram)
                {
                    myFlowDoc = myGetChartFlowDocument();
                    myDocReader.Document = myFlowDoc;
                }
                else
                {
                    // The flow-document path also switches the print button and preview link,
                    // depending on whether a document came back.
                    myFlowDoc = myGetFlowDocument(true);
                    myDocReader.Document = myFlowDoc;
                }

            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);

            }
            finally
            {
                myDocPanel.Cursor = Cursors.Arrow;
            }
        }



        /// <summary>
        /// Builds a one-page document holding a pie chart of work-step values for param.satz's date
        /// range. Each pair's Key labels a slice and its Value sizes it. Errors are logged and
        /// rethrown to myShowBericht, which shows them.
        /// </summary>
        private FlowDocument myGetChartFlowDocument()
        {
            try
            {
                ClassBericht_ArbGang myClassBericht_ArbGang = new ClassBericht_ArbGang(param.satz);
                List<KeyValuePair<string, decimal>> chartValues;
                chartValues = myClassBericht_ArbGang.myFillChartValues1( true);

                // A fixed page of 1000 by 500 device-independent units. The local name hides the
                // myFlowDoc field, which the caller assigns.
                FlowDocument myFlowDoc  = new FlowDocument()
                {
                    TextAlignment   = TextAlignment.Center,                   
                    PageWidth       = 1000,
                    PageHeight      = 500,
                };

                Chart myChart1  = new Chart()
                {
                    BorderThickness = new Thickness(0),
                    MinWidth        = 510,
                    Height          = 450
                };
                myChart1.Title = "Arbeitsgänge vom " +  param.satz.DtDatumVon.ToShortDateString() + " bis " + param.satz.DtDatumBis.ToShortDateString();
                                            

                // DependentValuePath and IndependentValuePath name KeyValuePair's Value and Key
                // properties.
                PieSeries chartSeriesPie = new PieSeries()
                {     
                    Width  = 215,                   
                    DependentValuePath  = "Value"   ,
                    IndependentValuePath= "Key"     ,
                    ItemsSource         = chartValues
                };
                               
                myChart1.Series.Add(chartSeriesPie);
                
                // BlockUIContainer lets the chart control sit inside the flow document.
                BlockUIContainer myBlockUi = new BlockUIContainer(myChart1);

                myFlowDoc.Blocks.Add(myBlockUi);
                
                return myFlowDoc;
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                throw;
            }

        }

        /// <summary>
        /// Copies the SollIst controls into param.satz: end date, selection key, sort order,
        /// Bemerkung flag and report type. Any exception is shown as a message and not rethrown, so
        /// myShowBericht goes on with the values set so far.
        /// </summary>
        private void mySetParamSoll_Ist_Bericht()
        {
            try
            {
                //*** DATUM
                param.satz.DtDatumBis = tbDpBisDatum.SelectedDate.Value;
                
                
                //*** Soll/Ist / Sortierung    
                string[] sAuswahl = cbAuswahlSollIst.Text.Split(' ');

                // With no selection radio checked, the else branch below also falls back to all
                // orders.
                if (rdSelAlles.IsChecked == true)
                {
                    param.satz.EKey = e_key.enu_key_alles;                    
                }
                else if (rdSelAuftrag.IsChecked == true)
                {
                    // The order number is the text before the first space of the combo entry.
                    param.satz.StrAuftNr = sAuswahl[0];
                    param.satz.EKey      = e_key.enu_key_auft_nr;                    
                }
                else if (rdSelKunde.IsChecked == true)
                {
                    // myValidate_SollIst_Bericht has already checked that the text starts with a number.
                    long lKdNr          = long.Parse(sAuswahl[0]);
                    param.satz.LKdNr    = lKdNr;                    
                    param.satz.EKey     = e_key.enu_key_kd_nr;
                }
                else
                {
                    param.satz.EKey = e_key.enu_key_alles;
                }                
                
                //*** Soll/Ist / Sortierung    
                if (rdSortAuftrag.IsChecked == true)
                {
                    param.satz.ESollIst_Sortierung = e_sort_soll_ist.enu_sort_auftnr;
                }
                else if (rdSortKdNr.IsChecked == true)
                {
                    param.satz.ESollIst_Sortierung = e_sort_soll_ist.enu_sort_kd_nname;
                }
                else if (rdSortAuftBez.IsChecked == true)
                {
                    param.satz.ESollIst_Sortierung = e_sort_soll_ist.enu_sort_auftbez;
                }
                else
                {
                    // When none of the other three sort buttons is checked, the ruhende sort is
                    // used.
                    param.satz.ESollIst_Sortierung = e_sort_soll_ist.enu_sort_ruhende_auft;
                }


                //**** BEMERKUNG
                if (cbBemerkung.IsChecked == true)
                {
                    param.satz.BemerkungsFeldAnzeigen = true;
                }
                else
                {
                    param.satz.BemerkungsFeldAnzeigen = false;
                }

                //**** Berichts Typ
                if (rdBerichtsTypOberAft.IsChecked == true)
                {
                    param.satz.ETypSollIst = e_typ_soll_ist.enu_bericht_oberauftrag;
                }
                else if (rdBerichtsTypNormal.IsChecked == true)
                {
                    param.satz.ETypSollIst = e_typ_soll_ist.enu_bericht_normal;
                }
                else 
                {
                    // With neither Oberauftrag nor Normal checked, both are reported.
                    param.satz.ETypSollIst = e_typ_soll_ist.enu_bericht_beide;
                }


            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Eingabe falsch");
            }
        }
        /// <summary>
        /// Copies the work-step date range into param.satz and clears the employee and order
        /// filters. An exception there is shown, not rethrown, and the name switch below still
        /// runs.
        /// </summary>
        private void mySetParam_ArbGang()
        {
            try
            {
                //*** DATUM
                param.satz.DtDatumVon = tbDpArbGangVon.SelectedDate.Value;
                param.satz.DtDatumBis = tbDpArbGangBis.SelectedDate.Value;
                param.satz.LMaNr = 0 ;
                param.satz.StrAuftNr = string.Empty;
                param.satz.LMaName = string.Empty;
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Eingabe falsch");
            }

            // The Einzelnachweis box sets the flag and renames StrNameBericht, so param carries
            // the report matching the box rather than the name the page opened with.
            // myValidateParameter treats both names alike.
            if (cbEinzelnachweis.IsChecked == true)
            {
                param.satz.BEinzelnachweis = true;
                param.satz.StrNameBericht = ClassTexte.enumTitle.Einzelnachweis.ToString();
            }
            else
            {
                param.satz.BEinzelnachweis = false;
                param.satz.StrNameBericht = ClassTexte.enumTitle.Arbeitsgänge.ToString();

            }

        }
        /// <summary>
        /// Prepares MonatsBericht: a range from the first to the last day of the month shown in the
        /// calendar, LMaNr 0, and the selected employees in lstMitarbeiterListe. Errors are shown
        /// as a message, not rethrown.
        /// </summary>
        private void mySetParamMonatsbericht()
        {
            try
            {
                //*** DATUM
                param.satz.DtDatumVon = new DateTime(tbCalender_MM_JJ.DisplayDate.Year, tbCalender_MM_JJ.DisplayDate.Month, 1);
                // DaysInMonth gives the last day. For February of a leap year it returns 29, so
                // the range runs from the 1st to the 29th, both at midnight.
                param.satz.DtDatumBis = new DateTime( param.satz.DtDatumVon.Year, param.satz.DtDatumVon.Month, DateTime.DaysInMonth(param.satz.DtDatumVon.Year, param.satz.DtDatumVon.Month)  );                

                //*** Mitarbeiter-Nr
                param.satz.LMaNr = 0 ;
                // The employee key is set with LMaNr 0; the individual employees come from the
                // list filled below.
                param.satz.EKey = e_key.enu_key_ma_nr;

                param.satz.LMaName = string.Empty;
                param.satz.StrAuftNr = string.Empty;

                // out writes straight into the field, so the field holds the new list even when
                // filling stops part way.
                myMitarbeiterListeErstellen(out param.satz.lstMitarbeiterListe) ;

            }
            catch (Exception ex)
            {                
                ClassStaticMsg.doMessage(ex.Message, "Eingabe falsch");                
            }

        }
        /// <summary>
        /// Turns the multi-select box's selection into number/name pairs. Each entry's key becomes
        /// the name and its value is converted to a long number. A failed conversion is logged and
        /// rethrown.
        /// </summary>
        private void myMitarbeiterListeErstellen(out  List<s_Mitarbeiter_Nr_Name> lMaNrList)
        {
            lMaNrList = new List<s_Mitarbeiter_Nr_Name >();


            try
            {
                // SelectedItems is cast to Dictionary<string, object>. The cast throws if the
                // control returns another type, which also ends in the catch below.
                var items = ((Dictionary<string, object>)cbMehrereMa.SelectedItems).ToList();
                foreach (var item in items)
                {                    
                    s_Mitarbeiter_Nr_Name sMitarbeiter_Nr_Name = default(s_Mitarbeiter_Nr_Name);
                    sMitarbeiter_Nr_Name.lMaNr  = Convert.ToInt64(item.Value);
                    sMitarbeiter_Nr_Name.strName= item.Key;
                    lMaNrList.Add(sMitarbeiter_Nr_Name);
                }
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                throw;
            }
        }
        /// <summary>
        /// Opens the print dialog for the current document with a temporary file path, then sets
        /// the reader's view mode and removes the temporary file.
        /// </summary>
        private void myPrintBerichtDialog()
        {
            myDocPanel.Cursor = Cursors.Wait;
            // GetTempFileName creates an empty file and returns its path; the file is deleted once
            // the dialog closes.
            string strPath = System.IO.Path.GetTempFileName();

            // The dialog receives the document by ref and the report name from ClassStaticParam.
            WinDlgBerichtPrint dialog = new WinDlgBerichtPrint(ref myFlowDoc, ClassStaticParam.getNameBericht(), strPath);
            dialog.ShowDialog();

            //bericht im Anzeige-Modus
            if (param.satz.ETypSollIst == e_typ_soll_ist.enu_bericht_beide)
			{
                // Beide reports are shown page by page after the dialog; all other types scroll.
                myDocReader.ViewingMode = FlowDocumentReaderViewingMode.Page;
                    
            }
            else
            {
                myDocReader.ViewingMode = FlowDocumentReaderViewingMode.Scroll;

            }

            try
            {
                // Deletion errors are swallowed, so a leftover temporary file does not interrupt
                // the page.
                System.IO.File.Delete(strPath);
            }
            catch (Exception)
            {
            }

            myDocPanel.Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// Bericht Preview Drucken
        /// </summary>
        private void mySendBerichtToPrinter()
        {
            // Resizes the current document to the printer's page size and sends it to the printer.
            // Errors are shown in a message, and the cursor is reset in finally.
            try
            {
                myDocPanel.Cursor = Cursors.Wait;

                ClassPrintFlowDocument myPrintFlowDocument = new ClassPrintFlowDocument(myFlowDoc);
                myPrintFlowDocument.myGetPageSize(out double height, out double width  );
                // The new page size stays on the document, so the on-screen reader shows the
                // printer layout afterwards.
                myFlowDoc.PageHeight= height;
                myFlowDoc.PageWidth = width;
                myPrintFlowDocument.doSendBerichtToPrinter();
                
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
            // btnPrint's state is the signal that a document exists; myGetFlowDocument enables it
            // only when one came back.
            if (btnPrint.IsEnabled)
            {
                myPrintBerichtDialog();
            }
        }
        private void btnPrint_Click(   object sender, RoutedEventArgs e)
        {
            mySendBerichtToPrinter();
        }
        //*********************************************************************

        private FlowDocument myGetFlowDocument(bool bShowPageNr)
        {
            // Fetches the report document from ClassStaticParam. The print button and preview link
            // are disabled first and re-enabled only when a document is returned, so a null result
            // leaves them off.
            try
            {
                btnPrint.IsEnabled = false;
                lnkDruckansicht.IsEnabled = false;

                FlowDocument myFlowDoc = ClassStaticParam.getFlowDocument();                
                if (myFlowDoc != null)
                {
                    btnPrint.IsEnabled = true;
                    lnkDruckansicht.IsEnabled = true;
                    // A column width far beyond the page width keeps the reader from splitting the
                    // report into several columns.
                    myFlowDoc.ColumnWidth = 9999;
                }


                return myFlowDoc;
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                throw;
            }

        }


 
        private void btnBerichtErstellen_Click(object sender, RoutedEventArgs e)
        {
            myBerichtErstellen();
        }

        /// <summary>
        /// Shared by the OK button and the SollIst quick buttons. It selects text mode, shows the
        /// print button, and builds only when validation passes; the expander collapses to make
        /// room for the report.
        /// </summary>
        private void myBerichtErstellen()
        {
            param.satz.bBerichtAlsDiagram = false;
            btnPrint.Visibility = Visibility.Visible;

            if (myValidateParameter())
            {                
                expanderBericht.IsExpanded = false;                
                myShowBericht();
            }
        }

        /// <summary>
        /// Fills the order selection with TAft orders, then TUnterAft orders, both filtered by
        /// getSqlAuftragNichtAbgerechnet and each block sorted by AftNr. The second list is
        /// appended, not merged, so sub-orders follow all main orders.
        /// </summary>
        private void rdSelAuftrag_Checked(object sender, RoutedEventArgs e)
        {
            //** erst "komplettes Laden " der Applikation zulassen
            if (cbAuswahlSollIst == null)
            {
                return;
            }            
            // Runs before the list is loaded. An empty combo text keeps OK disabled until
            // cbAuswahlSollIst loses focus with a value.
            myButtonActivate();
            
            cbAuswahlSollIst.Visibility = Visibility.Visible;
            ClassAuftrag auftrag = new ClassAuftrag();

            string strTable = "TAft";
            string sqlQry = Class_Sql_AuftragAllg.getSqlQry_Key(strTable) + " WHERE " + Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strTable) + Class_Sql_common.getSqlAscendingOrder(strTable + ".AftNr");
            ObservableCollection<string> lst = ClassTool.doLoadObservable(sqlQry);
            strTable = "TUnterAft";
            sqlQry = Class_Sql_AuftragAllg.getSqlQry_Key(strTable) + " WHERE " + Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strTable) + Class_Sql_common.getSqlAscendingOrder(strTable + ".AftNr");
            foreach (var item in ClassTool.doLoadObservable(sqlQry))
            {
                lst.Add(item);
            }
            cbAuswahlSollIst.ItemsSource = lst;
            

        }

        /// <summary>
        /// Lists customers sorted by KndNNm. The entry's leading number is what validation and
        /// mySetParamSoll_Ist_Bericht parse as the customer number.
        /// </summary>
        private void rdSelKunde_Checked(object sender, RoutedEventArgs e)
        {
            //** erst "komplettes Laden " der Applikation zulassen
            if (cbAuswahlSollIst == null)
            {
                return;
            }

            myButtonActivate();
            
            cbAuswahlSollIst.Visibility = Visibility.Visible;
            ClassKunde kunde = new ClassKunde();
            ObservableCollection<string> lst = ClassTool.doLoadObservable(Class_Sql_Kunde.getSqlQry_Small_KdNr() + Class_Sql_common.getSqlAscendingOrder("TKnd.KndNNm"));
            cbAuswahlSollIst.ItemsSource = lst;
        }

        private void rdSelAlle_Checked(object sender, RoutedEventArgs e)
        {
            // Runs before the null check because myButtonActivate has its own guards; with all
            // orders chosen it enables OK.
            myButtonActivate();
            //** erst "komplettes Laden " der Applikation zulassen
            if (cbAuswahlSollIst == null)
            {
                return;
            }
            cbAuswahlSollIst.Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Re-checks OK and the preview link after the user types or picks in the selection box.
        /// </summary>
        private void cbAuswahlSollIst_LostFocus(object sender, RoutedEventArgs e)
        {
            myButtonActivate();
        }


        ///*****************************************************************
        private void rdSortAuftrag_Checked(object sender, RoutedEventArgs e)
        {
            // Each sort button stores its choice under SollIstSortierung, and
            // mySetRadioButtonSollIstSortierung reads the same strings back.
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIstSortierung, "auftrag");
        }

        private void rdSortKdNr_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIstSortierung, "kunde");
        }

        private void rdSortAuftBez_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIstSortierung, "bezeichnung");
        }

        private void rdRuhendeAuft_Checked(object sender, RoutedEventArgs e)
        {
            // The ruhende choice is stored only with the licence flag. Otherwise the button stays
            // checked and myValidate_SollIst_Bericht refuses the report.
            if (!bIstWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIstSortierung, "ruhende");
        }

        private void tbCalender_MM_JJ_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            // Any switch away from month view is undone with a message, keeping the calendar in
            // the mode myValidate_MonatsBericht requires.
            if (tbCalender_MM_JJ.DisplayMode != System.Windows.Controls.CalendarMode.Month)
            {
                ClassFm myFM = new ClassFm();
                ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Datum ");
                tbCalender_MM_JJ.Focus();
                tbCalender_MM_JJ.DisplayMode = System.Windows.Controls.CalendarMode.Month;
            }
        }

        private void cbBemerkung_Checked(object sender, RoutedEventArgs e)
        {
            // Updates param immediately and stores "1" or "0" so the next SollIst page restores
            // the box.
            param.satz.BemerkungsFeldAnzeigen =  true;
            ClassSettings.doSetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen, "1");
        }

        private void cbBemerkung_Unchecked(object sender, RoutedEventArgs e)
        {
            param.satz.BemerkungsFeldAnzeigen = false;
            ClassSettings.doSetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen, "0");
        }


        private void btnDiagramm_Click(object sender, RoutedEventArgs e)
        {
            myDiagrammAnzeigen();
        }

        private void myDiagrammAnzeigen()
        {
            if (!bIstWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }

            param.satz.bBerichtAlsDiagram = true;
            btnPrint.Visibility = Visibility.Visible;

            if (myValidateParameter())
            {
                expanderBericht.IsExpanded = false;
                myShowBericht();
            }

        }

        private void Berichte_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fits the page below the ribbon: for example, window 900, ribbon 140 and myDockBottom
            // 40 give a height of 720. The cast requires the hosting window to be a MainWindow.
            MainWindow mainWindow = (MainWindow)Window.GetWindow(this);
            Height                = mainWindow.ActualHeight - mainWindow.Ribbon.ActualHeight - myDockBottom.ActualHeight;
        }

        private void rdBerichtsTypNormal_Click(object sender, RoutedEventArgs e)
        {
            // These click handlers store the report type under SollIst_BerichtsTyp without
            // checking the licence; validation does that check.
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIst_BerichtsTyp, "normal");
        }


        private void rdBerichtsTypOberAft_Click(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIst_BerichtsTyp, "oberauftrag");
        }

        private void rdBerichtsTypBeide_Click(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIst_BerichtsTyp, "beide");
        }


        private void btnSollIst_Normal_Click(object sender, RoutedEventArgs e)
        {
            // Checks the radio button, stores the type and builds the report at once.
            rdBerichtsTypNormal.IsChecked = true;
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIst_BerichtsTyp, "normal");
            myBerichtErstellen();

        }

        private void btnSollIst_OberAft_Click(object sender, RoutedEventArgs e)
        {
            // Without the licence, both restricted types are disabled for the rest of the page's
            // life, Normal is checked, and no report is built.
            if (!bIstWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                rdBerichtsTypOberAft.IsEnabled = false;
                rdBerichtsTypBeide.IsEnabled = false;
                rdBerichtsTypNormal.IsChecked = true;
                return;
            }

            rdBerichtsTypOberAft.IsChecked = true;
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIst_BerichtsTyp, "oberauftrag");
            myBerichtErstellen();

        }

        private void btnSollIst_Beide_Click(object sender, RoutedEventArgs e)
        {
            if (!bIstWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                rdBerichtsTypOberAft.IsEnabled = false;
                rdBerichtsTypBeide.IsEnabled = false;
                rdBerichtsTypNormal.IsChecked = true;
                return;
            }

            rdBerichtsTypBeide.IsChecked = true;
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIst_BerichtsTyp, "beide");
            myBerichtErstellen();

        }

        private void rdSortArbGang_Checked(object sender, RoutedEventArgs e)
        {
            // The Arbeitsgang sort needs no licence and is the fallback the restricted sort
            // handlers switch back to.
            param.satz.EStdNachweis_Sortierung = e_sort_std_nachweis.enu_sort_arbgang;
            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Arbeitsgang");
        }

        private void rdSortGrp_Checked(object sender, RoutedEventArgs e)
        {
            // A fresh ClassBerechtigung is queried on each click. This local hides the field,
            // which is used only for the message text.
            ClassBerechtigung bere = new ClassBerechtigung();
            if (!bere.istWartungJa())
            {
                // Without the licence the sort falls back to Arbeitsgang, the clicked button is
                // disabled, and the stored setting is left unchanged.
                rdEnSortArbgang.IsChecked = true;
                rdEnSortKst.IsEnabled = false;
                param.satz.EStdNachweis_Sortierung = e_sort_std_nachweis.enu_sort_arbgang;
                ClassStaticMsg.doMessage(this.bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");

                return;
            }

            param.satz.EStdNachweis_Sortierung = e_sort_std_nachweis.enu_sort_kostenstelle;
            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Kostenstelle");
        }
        private void rdSortMitarbeiter_Checked(object sender, RoutedEventArgs e)
        {
            // Same licence check and fallback as rdSortGrp_Checked, for the employee sort.
            ClassBerechtigung bere = new ClassBerechtigung();
            if (!bere.istWartungJa())
            {
                rdEnSortArbgang.IsChecked = true;
                rdEnSortMaNr.IsEnabled = false;
                param.satz.EStdNachweis_Sortierung = e_sort_std_nachweis.enu_sort_arbgang;
                ClassStaticMsg.doMessage(this.bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");

                return;
            }

            param.satz.EStdNachweis_Sortierung = e_sort_std_nachweis.enu_sort_mitarbeiter;
            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Mitarbeiter");
        }

        private void rdSortMonat_Checked(object sender, RoutedEventArgs e)
        {
            // Same licence check and fallback as rdSortGrp_Checked, for the month sort.
            ClassBerechtigung bere = new ClassBerechtigung();
            if (!bere.istWartungJa())
            {
                rdEnSortArbgang.IsChecked = true;
                rdEnSortMonat.IsEnabled = false;
                param.satz.EStdNachweis_Sortierung = e_sort_std_nachweis.enu_sort_arbgang;
                ClassStaticMsg.doMessage(this.bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");

                return;
            }

            param.satz.EStdNachweis_Sortierung = e_sort_std_nachweis.enu_sort_monat;
            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Monat");
        }
        private void rdSortTag_Checked(object sender, RoutedEventArgs e)
        {
            // Same licence check and fallback as rdSortGrp_Checked, for the day sort.
            ClassBerechtigung bere = new ClassBerechtigung();
            if (!bere.istWartungJa())
            {
                rdEnSortArbgang.IsChecked = true;
                rdEnSortTag.IsEnabled = false;
                param.satz.EStdNachweis_Sortierung = e_sort_std_nachweis.enu_sort_arbgang;
                ClassStaticMsg.doMessage(this.bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");

                return;
            }

            param.satz.EStdNachweis_Sortierung = e_sort_std_nachweis.enu_sort_datum;
            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Tag");
        }

        private void cbEinzelnachweis_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the Einzelnachweis sort group and restores its stored choice.
            grpEnSortierung.Visibility = Visibility.Visible;
            mySetButtonEinzelnachweis();
        }
        private void cbEinzelnachweis_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hiding the group leaves param.satz.EStdNachweis_Sortierung as it was.
            grpEnSortierung.Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Maps the stored EinzelnachweisSortierung string back to its button; the strings match
        /// those the rdSort handlers write. Empty or unknown values change nothing.
        /// </summary>
        private void mySetButtonEinzelnachweis()
        {
            string strSortierung = ClassSettings.doGetValue(ClassSettings.enumSetting.EinzelnachweisSortierung);
            if (strSortierung.Length > 0)
            {
                switch (strSortierung)
                {
                    case "Arbeitsgang"  : rdEnSortArbgang   .IsChecked = true;  break;
                    case "Kostenstelle" : rdEnSortKst       .IsChecked = true; break;
                    case "Mitarbeiter"  : rdEnSortMaNr      .IsChecked = true; break;
                    case "Tag"          : rdEnSortTag       .IsChecked = true; break;
                    case "Monat"        : rdEnSortMonat     .IsChecked = true; break;
                    default             : break;
                }
            }
        }

        /// <summary>
        /// Enables OK and the preview link while at least one employee is selected. The licence for
        /// several employees is checked later, in myValidate_MonatsBericht.
        /// </summary>
        private void cbMehrereMa_LostFocus(object sender, RoutedEventArgs e)
        {

            List<long> lstMehrereMa = new List<long>();
            var items = ((Dictionary<string, object>)cbMehrereMa.SelectedItems).ToList();
            if (items.Count > 0)
            {
                btnOK               .IsEnabled = true;
                lnkDruckansicht     .IsEnabled = true;
            }
            else
            {
                btnOK               .IsEnabled = false;
                lnkDruckansicht     .IsEnabled = false;
            }
        }

        /// <summary>
        /// Decides whether the employee selection may be used. With more than one employee and
        /// neither licence nor trial days, OK and the preview are disabled, a message appears, a
        /// web page opens, and false is returned. An exception is logged and also yields false.
        /// </summary>
        private bool myChkLizenzMaAuswahl()
        {
            try
            {
                List<long> lstMehrereMa = new List<long>();
                var items = ((Dictionary<string, object>)cbMehrereMa.SelectedItems).ToList();
                // None or one selected employee never needs a licence.
                if (items.Count <= 1) return true;


                ClassBerechtigung lizenz = new ClassBerechtigung();                
                if (lizenz.istTalribexLizenzMonatsberichtMaMultipleAuswahlJa()) return true;

                // doRestTageLizenzVorhanden returns the remaining trial days based on the
                // MaMultipleAuswahlAbDatum setting; any positive count allows the selection.
                int iRestTage = ClassTool.doRestTageLizenzVorhanden(out DateTime dtAlleLetzerb, ClassSettings.enumSetting.MaMultipleAuswahlAbDatum);
                if (iRestTage > 0)
                {
                    // The trial notice with the remaining days is shown only while
                    // Hinweis_Gesehen_Multiple_Auswahl reads "N"; "1" is stored before the message
                    // appears.
                    if (ClassSettings.doGetValueJaNein(ClassSettings.enumSetting.Hinweis_Gesehen_Multiple_Auswahl) == "N")
                    {
                        string strMessage = "Die Option 'alle Mitarbeiter' wurde als Testversion freigeschaltet und ist nur noch " + iRestTage.ToString() + " Tage nutzbar";
                        ClassSettings.doSetValue(ClassSettings.enumSetting.Hinweis_Gesehen_Multiple_Auswahl, "1");
                        ClassStaticMsg.doMessage(strMessage, "Hinweis");
                    }
                    return true;
                }



                // Disabling OK and the preview keeps a rejected multi-employee selection from
                // being built until the selection changes.
                btnOK           .IsEnabled = false;
                lnkDruckansicht .IsEnabled = false;    
                ClassFm myFM = new ClassFm();
                ClassStaticMsg.doMessage(myFM.myGetMsg(ClassFm.enumMsg.LizenzTalribexAnfordern), "Lizenz-Einschränkung / Nur 1x Mitarbeiter darf gewählt werden.");
                // Opens a web page in the default browser after the message.
                System.Diagnostics.Process.Start("https://vendor.example/neue-auswertung-fuer-die-zeitwirtschaft-mitarbeiter-stunden-je-arbeitsgang/");
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
            }

            return false;
        }

    }

}
