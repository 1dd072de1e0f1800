/*
 * Shows and edits program settings on a WPF page. On Loaded, myInit reads each value through
 * ClassSettings.doGetValue into text boxes, check boxes and radio buttons. Afterwards each
 * Checked, Unchecked, Click, TextChanged, KeyUp or LostFocus handler writes its control's value
 * straight back with doSetValue, mostly as "1"/"0" flags or fixed keyword strings. The maintenance
 * flag bWartungJa and the permission object bere, both set in myInit, gate several options: with
 * maintenance off, a handler shows the license-restriction message, forces the value back and
 * usually disables the control. The two folder settings use a browse-then-apply pair of buttons,
 * and two more buttons start a license transfer and an upgrade of the web MySQL database.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuadaRix.Container;

namespace QuadaRix.Pages
{
    /// <summary>
    /// Interaktionslogik für PageEinstellungen.xaml
    /// </summary>
    public partial class PageEinstellungen : Page
    {
        /// <summary>
        /// Compared with the text of a Windows Forms DialogResult, whose OK member turns into "OK",
        /// and also shown as the success text of the license button.
        /// </summary>
        private const string kOK = "OK";

        /// <summary>
        /// Created in myInit; its doAreDbNamesValid result decides whether any setting is loaded at
        /// all.
        /// </summary>
        private ClassEinstellungen myEinstellungen;
        /// <summary>
        /// Created in myInit. The license-gated handlers use it for the restriction message, and
        /// MyWebDbAktualisieren uses it for the web status and the local database version.
        /// </summary>
        private ClassBerechtigung bere;

        /// <summary>
        /// Supplies user messages by enum key, such as the input-accepted label text and the
        /// non-numeric warning.
        /// </summary>
        private ClassFm myMsg = new ClassFm();

        private string strPathDB   = string.Empty;
        private string strPathPLZ  = string.Empty;
        private string strQuadarixUser = string.Empty;
        /// <summary>
        /// Starts as true and is replaced in myInit by bere.istWartungJa(); false switches every
        /// license-gated handler below into its restricted branch.
        /// </summary>
        private bool bWartungJa = true;
        /// <summary>
        /// Lets cbFontSize_LostFocus show the restriction message only once per page instance.
        /// </summary>
        private bool bWartungsMsgZeigen = true;
        /// <summary>
        /// Keeps the user name passed in; InitializeComponent then builds the XAML controls that
        /// myInit fills on Loaded.
        /// </summary>
        public PageEinstellungen(string strQuadarixUser)
        {
            this.strQuadarixUser = strQuadarixUser;  // nicht gebraucht
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time WPF raises Loaded for the page, so the controls are filled again from the
        /// settings store on each load.
        /// </summary>
        private void Einstellungen_Loaded(object sender, RoutedEventArgs e)
        {
            myInit();
        }

        /// <summary>
        /// Copies every stored setting into its control. Flags use "1" for checked; "0", an empty
        /// string and any other text all leave the box unchecked. WPF raises Checked when IsChecked
        /// becomes true, so setting a box here also runs a Checked handler attached to it. That
        /// handler stores "1" again or, with maintenance off, takes its restricted branch. Nothing
        /// is loaded when doAreDbNamesValid returns false. An exception stops loading at that
        /// point, and the controls set before it keep their values.
        /// </summary>
        private void myInit()
        {
            try
            {
                bere = new ClassBerechtigung();
                // Read before any control is set, because the Checked handlers raised during
                // loading already test bWartungJa.
                bWartungJa = bere.istWartungJa();

                myEinstellungen = new ClassEinstellungen();
                if (myEinstellungen.doAreDbNamesValid())
                {
                    // Both apply buttons start disabled and are enabled only after a folder has
                    // been chosen in the matching browse dialog.
                    btnPathSichern.IsEnabled = false;
                    btnPathExport.IsEnabled = false;

                    // Datensicherung  =============================================================
                    tbPathSicherung.Text            = ClassSettings.doGetValue(ClassSettings.enumSetting.OrdnerDatensicherung);
                    // Without the restore permission, the interval box is disabled and keeps its
                    // XAML text, and the last-backup date is not filled in.
                    if (bere.istRuecksicherungJa())
                    {
                        tbSicherungsIntervall.Text  = ClassSettings.doGetValue(ClassSettings.enumSetting.SicherungsIntervall);
                        tbLetzteSicherungAm.Text    = ClassSettings.doGetValue(ClassSettings.enumSetting.LetzteSicherungAm);
                    }
                    else
                    {
                        tbSicherungsIntervall.IsEnabled = false;
                    }

                    // Passwortlänge =====================================================
                    tbPasswortLng.Text                  = ClassSettings.doGetValue(ClassSettings.enumSetting.PasswortLaenge);

                    // AuftragsNr-Vorschlag ==============================================
                    cbAuftragsNrVorschlagen.IsChecked   = false;
                    // strS is reused for every flag below; each box starts unchecked and becomes
                    // checked only for the exact string "1".
                    string strS = ClassSettings.doGetValue(ClassSettings.enumSetting.AuftragsNrVorschlagen);
                    if (strS.Length > 0)
                    {
                        if (strS.Equals("1"))
                        {
                            cbAuftragsNrVorschlagen.IsChecked = true;
                        }
                    }


                    // Export-Ordner
                    tbTrennzeichen.Text                 = ClassSettings.doGetValue(ClassSettings.enumSetting.Trennzeichen);
                    tbPathExport.Text                   = ClassSettings.doGetValue(ClassSettings.enumSetting.OrdnerCsvExport);



                    // Kd-Tabelle beim Start laden
                    cbLoadKdDataGridStart.IsChecked     = false;
                    strS                = ClassSettings.doGetValue(ClassSettings.enumSetting.KdTabelleLaden);
                    if (strS.Length > 0)
                    {
                        if (strS.Equals("1"))
                        {
                            cbLoadKdDataGridStart.IsChecked = true;
                        }
                    }


                    // Outlook-Schnittstelle
                    cbOutlookSchnittstelle.IsChecked    = false;
                    strS                = ClassSettings.doGetValue(ClassSettings.enumSetting.OutlookSchnittstelle);
                    if (strS.Length > 0)
                    {
                        if (strS.Equals("1"))
                        {
                            cbOutlookSchnittstelle.IsChecked    = true;
                        }
                    }


                    cbDruckSchwarzWeiss.IsChecked = false;
                    strS = ClassSettings.doGetValue(ClassSettings.enumSetting.DruckSchwarzWeiss);
                    if (strS.Length > 0)
                    {
                        if (strS.Equals("1"))
                        {
                            cbDruckSchwarzWeiss.IsChecked = true;
                        }
                    }

                    // Filled before the stored font name is assigned, so the combo box already
                    // holds the system font families when Text is set.
                    FontSelector.ItemsSource    = Fonts.SystemFontFamilies; // - alle System_Fonts

                    FontSelector.Text           = ClassSettings.doGetSchriftart();

                    cbFontSize.Text             = ClassSettings.doGetSchriftgroesse();

                    // tbVormonate holds the BerLeistung value; it is written back both from its
                    // TextChanged handler and from Einstellungen_LostFocus.
                    tbVormonate.Text                    = ClassSettings.doGetValue(ClassSettings.enumSetting.BerLeistung);


                    cbNichtErfasstenStd.IsChecked       = false;
                    // cbNichtErfasstenStd is license-checked only in its Click handler, which
                    // programmatic changes don't raise. A stored "1" therefore checks it here even
                    // with maintenance off, and its Checked handler stores "1" again.
                    strS                                = ClassSettings.doGetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen);
                    
                    if (strS.Length > 0) { if (strS.Equals("1")) { cbNichtErfasstenStd.IsChecked = true;    } } //---> Eventhandler
                    

                    // Selects the working-time radio button whose name is stored; see
                    // mySetButtonZeiterfassung.
                    mySetButtonZeiterfassung();

                    tbMonateAbgerechnet.Text            = ClassSettings.doGetValue(ClassSettings.enumSetting.StdAuftragGeschlossenSeit);

                    cbEingabenBehalten.IsChecked        = false;
                    strS = ClassSettings.doGetValue(ClassSettings.enumSetting.StdEingabenBehalten);
                    if (strS.Length > 0)
                    {
                        if (strS.Equals("1"))
                        {
                            cbEingabenBehalten.IsChecked    = true;
                        }
                    }

                    cbErfassungErlaubtAusgeschiedeneMa.IsChecked  = false;
                    strS = ClassSettings.doGetValue(ClassSettings.enumSetting.ErfassungAusgeschiedeneMa);
                    if (strS.Length > 0)
                    {
                        if (strS.Equals("1"))
                        {
                            cbErfassungErlaubtAusgeschiedeneMa.IsChecked = true;
                        }
                    }
                    

                    // Unlike the other flags, an empty value leaves this box in its XAML state.
                    // "0" unchecks it, and any other text, for example "1" or "8", checks it.
                    strS = ClassSettings.doGetValue(ClassSettings.enumSetting.StdTagesarbeitszeit);
                    if (strS.Length > 0)
                    {
                        if (strS.Equals("0")) { cbMaTagesarbeitszeit.IsChecked = false; }
                        else                  { cbMaTagesarbeitszeit.IsChecked = true;  }
                    }


                    cbStdDatumswechsel.IsChecked = false;
                    strS = ClassSettings.doGetValue(ClassSettings.enumSetting.StdDatumswechsel);
                    if (strS.Length > 0)
                    {
                        if (strS.Equals("1"))
                        {
                            cbStdDatumswechsel.IsChecked = true;
                        }
                    }

                    cbMaAusgeschieden.IsChecked = false;
                    strS = ClassSettings.doGetValue(ClassSettings.enumSetting.AusgeschiedeneMaInBerichtAnzeigen);
                    if (strS.Length > 0)
                    {
                        if (strS.Equals("1"))
                        {
                            cbMaAusgeschieden.IsChecked = true;
                        }
                    }

                    // The frame buttons are checked here and may be disabled further down when
                    // maintenance is off, which keeps the stored choice visible but fixed.
                    mySetBtnDruckenRahmen();

                    tbAnzTageVorAusscheidung.Text = ClassSettings.doGetValue(ClassSettings.enumSetting.AnzTageVorAusscheidung);



                    // Ab hier Datenbank nötig
                    if (myEinstellungen.doAreDbNamesValid())
                    {
                        // The EinzelnachweisSortierung and SollIstSortierung choices, plus the
                        // BemerkungsFeldAnzeigen flag, are loaded only inside this block.
                        mySetButtonEinzelnachweis();
                        mySetButtonSollIst();

                        // Without maintenance, the font list and the three frame buttons are
                        // disabled after loading, so their stored values stay shown but can't be
                        // changed on this page.
                        if (!bWartungJa)
                        {
                            FontSelector.IsEnabled = false;
                            rdRahmenJa.IsEnabled   = false;
                            rdRahmenUnten.IsEnabled = false;
                            rdRahmenNein.IsEnabled  = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs with the page's type name and the method name, then shows the message;
                // controls set before the failure keep their loaded values.
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }

        /// <summary>
        /// The stored StdErfassen value is the x:Name of a radio button in the page's XAML;
        /// FindName looks it up and checks it. An empty value falls back to "rdProduktiv" and
        /// writes that default back. A name with no matching element gives null and checks nothing.
        /// An element of another type makes the cast throw, which myInit's catch reports.
        /// </summary>
        private void mySetButtonZeiterfassung()
        {
            string strS = ClassSettings.doGetValue(ClassSettings.enumSetting.StdErfassen);
            if (string.IsNullOrEmpty(strS))
            {
                strS = "rdProduktiv";
                ClassSettings.doSetValue(ClassSettings.enumSetting.StdErfassen, "rdProduktiv");
            }

            RadioButton rb = (RadioButton)FindName(strS);
            if (rb != null) { rb.IsChecked = true; }
        }

        /// <summary>
        /// An empty value checks no frame button, and any unknown non-empty text falls back to
        /// "RahmenJa". Checking a button raises its Checked handler, so a fallback is written back:
        /// a stored "Rahmen" becomes "RahmenJa".
        /// </summary>
        private void mySetBtnDruckenRahmen()
        {
            string strS = ClassSettings.doGetValue(ClassSettings.enumSetting.DruckenRahmen);
            if (strS.Length > 0)
            {
                switch (strS)
                {
                    case "RahmenJa":
                        rdRahmenJa.IsChecked    = true;
                        break;
                    case "RahmenUnten":
                        rdRahmenUnten.IsChecked = true;
                        break;
                    case "RahmenNein":
                        rdRahmenNein.IsChecked  = true;
                        break;
                    default:
                        rdRahmenJa.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Unknown or empty values leave all five buttons as they are in XAML. With maintenance
        /// off, a stored "Tag" checks rdEnSortTag, whose Checked handler then switches to
        /// rdEnSortArbgang, stores "Arbeitsgang" and disables rdEnSortTag.
        /// </summary>
        private void mySetButtonEinzelnachweis()
        {
            string strS = ClassSettings.doGetValue(ClassSettings.enumSetting.EinzelnachweisSortierung);
            if (strS.Length > 0)
            {
                switch (strS)
                {
                    case "Arbeitsgang":
                        rdEnSortArbgang.IsChecked = true;
                        break;
                    case "Kostenstelle":
                        rdEnSortKst.IsChecked     = true;
                        break;
                    case "Mitarbeiter":
                        rdEnSortMaNr.IsChecked    = true;
                        break;
                    case "Tag":
                        rdEnSortTag.IsChecked     = true;
                        break;
                    case "Monat":
                        rdEnSortMonat.IsChecked   = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The string switch is case-sensitive, so only the exact lower-case keywords written by
        /// the SollIst radio handlers are recognised; any other value checks no button.
        /// </summary>
        private void mySetButtonSollIst()
        {
            string strS = ClassSettings.doGetValue(ClassSettings.enumSetting.SollIstSortierung);
            if (strS.Length > 0)
            {
                switch (strS)
                {
                    case "bezeichnung":
                        rdSortAuftBez.IsChecked     = true;
                        break;
                    case "auftrag":
                        rdSortAuftrag.IsChecked     = true;
                        break;
                    case "kunde":
                        rdSortKdNr.IsChecked        = true;
                        break;
                    case "ruhende":
                        rdRuhendeAuft.IsChecked     = true;
                        break;
                }
            }

            cbBemerkung.IsChecked = false;
            strS = ClassSettings.doGetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen);
            if (strS.Length > 0)
            {
                if (strS.Equals("1"))
                {
                    cbBemerkung.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// With maintenance off, the option is refused. "0" is stored, clearing IsChecked raises
        /// the Unchecked handler, which stores "0" once more, and the box is then disabled so it
        /// can't be ticked again on this page.
        /// </summary>
        private void cbLoadKdDataGridStart_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                ClassSettings.doSetValue(ClassSettings.enumSetting.KdTabelleLaden, "0");
                cbLoadKdDataGridStart.IsChecked = false;
                cbLoadKdDataGridStart.IsEnabled = false;
                return;
            }

            ClassSettings.doSetValue(ClassSettings.enumSetting.KdTabelleLaden, "1");
        }

        private void cbLoadKdDataGridStart_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.KdTabelleLaden, "0");
        }

        private void cbAuftragsNrVorschlagen_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.AuftragsNrVorschlagen, "1");
        }

        private void cbAuftragsNrVorschlagen_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.AuftragsNrVorschlagen, "0");
        }

        /// <summary>
        /// Writes tbVormonate.Text as it stands. Unlike tbVormonate_TextChanged, it does not test
        /// that the text is a number. If the handler is attached to the page, it runs whenever
        /// focus leaves any element inside it, because LostFocus bubbles.
        /// </summary>
        private void Einstellungen_LostFocus(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.BerLeistung, tbVormonate.Text);
        }

        private void rdEnSortArbgang_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Arbeitsgang");
        }

        /// <summary>
        /// A refused selection switches back to rdEnSortArbgang, whose own Checked handler stores
        /// "Arbeitsgang". The refused button is disabled before the message appears. The
        /// Mitarbeiter, Tag and Monat handlers below repeat these steps.
        /// </summary>
        private void rdEnSortKst_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                rdEnSortArbgang.IsChecked   = true;
                rdEnSortKst.IsEnabled       = false;
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }

            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Kostenstelle");
        }

        private void rdEnSortMaNr_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                rdEnSortArbgang.IsChecked   = true;
                rdEnSortMaNr.IsEnabled      = false;
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Mitarbeiter");
        }

        private void rdEnSortTag_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                rdEnSortArbgang.IsChecked   = true;
                rdEnSortTag.IsEnabled       = false;
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Tag");
        }

        private void rdEnSortMonat_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                rdEnSortArbgang.IsChecked   = true;
                rdEnSortMonat.IsEnabled     = false;
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.EinzelnachweisSortierung, "Monat");
        }

        /// <summary>
        /// Each lower-case keyword stored here is what mySetButtonSollIst matches on load.
        /// </summary>
        private void rdSortAuftrag_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIstSortierung, "auftrag");
        }

        private void rdSortAuftBez_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIstSortierung, "bezeichnung");
        }

        private void rdSortKdNr_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIstSortierung, "kunde");
        }

        /// <summary>
        /// When refused, nothing is stored and no other button is checked, so rdRuhendeAuft stays
        /// selected on screen while SollIstSortierung keeps its previous value.
        /// </summary>
        private void rdRuhendeAuft_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.SollIstSortierung, "ruhende");
        }
        


        /// <summary>
        /// These three strings are the ones mySetBtnDruckenRahmen recognises; any other stored text
        /// loads as RahmenJa.
        /// </summary>
        private void rdRahmenJa_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.DruckenRahmen, "RahmenJa");
        }

        private void rdRahmenUnten_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.DruckenRahmen, "RahmenUnten");
        }

        private void rdRahmenNein_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.DruckenRahmen, "RahmenNein");
        }

        /// <summary>
        /// Stores on every text change, but only text that short.TryParse accepts. "6" or "-3" is
        /// stored, while "", "6a" or "40000" (above 32767) leave the last stored value in place.
        /// </summary>
        private void tbVormonate_TextChanged(object sender, TextChangedEventArgs e)
        {
            short result;
            bool bResult = short.TryParse(tbVormonate.Text, out result);
            if (bResult)
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.BerLeistung, tbVormonate.Text);
            }
        }

        /// <summary>
        /// Starts browsing at the drive root. Choosing a folder only fills the text box and enables
        /// btnPathSichern; the path is stored only when that button is pressed. Cancelling disables
        /// the button, while the text box keeps what it held. The status label is cleared either
        /// way, so an earlier confirmation isn't left showing.
        /// </summary>
        private void btnOrdnerSicherung_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.SelectedPath = @"C:\";

                if (dialog.ShowDialog().ToString() == kOK)
                {
                    tbPathSicherung.Text        = dialog.SelectedPath;
                    btnPathSichern.IsEnabled    = true;
                }
                else
                {
                    btnPathSichern.IsEnabled    = false;
                }

                lblPathSichern.Content = string.Empty;
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the path only when it is not empty or blank. It then shows the confirmation text
        /// and disables the button until another folder is chosen.
        /// </summary>
        private void btnPathSichern_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(tbPathSicherung.Text))
                {
                    ClassSettings.doSetValue(ClassSettings.enumSetting.OrdnerDatensicherung, tbPathSicherung.Text);
                    lblPathSichern.Content              = myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_ok);
                    btnPathSichern.IsEnabled            = false;
                }
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Refusal follows the same steps as cbLoadKdDataGridStart_Checked: store "0", uncheck,
        /// which also raises Unchecked, and disable.
        /// </summary>
        private void cbEingabenBehalten_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                ClassSettings.doSetValue(ClassSettings.enumSetting.StdEingabenBehalten, "0");
                cbEingabenBehalten.IsChecked = false;
                cbEingabenBehalten.IsEnabled = false;
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.StdEingabenBehalten, "1");
        }

        private void cbEingabenBehalten_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.StdEingabenBehalten, "0");
        }

        /// <summary>
        /// Shared by tbMonateAbgerechnet_LostFocus and myPasswortLngChange. After the first
        /// non-numeric warning from either one, both return at once for the rest of this page
        /// instance, so neither value is checked or stored from then on.
        /// </summary>
        bool bMsgShown = false;
        /// <summary>
        /// Text within the short range, for example "12", is stored. Text such as "x12" shows the
        /// warning once, sets bMsgShown and keeps the old stored value.
        /// </summary>
        private void tbMonateAbgerechnet_LostFocus(object sender, RoutedEventArgs e)
        {
            if (bMsgShown) return;
            short result;
            bool bResult = short.TryParse(tbMonateAbgerechnet.Text, out result);
            if (bResult)
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.StdAuftragGeschlossenSeit, tbMonateAbgerechnet.Text);
            }
            else
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch), "Monate");
                bMsgShown = true;
            }
        }

        /// <summary>
        /// Runs on every key release. Emptying the box writes "0" into it and then stores "0", so
        /// deleting the only digit of "8" leaves "0" shown and saved. Non-numeric text shows the
        /// warning and sets bMsgShown.
        /// </summary>
        private void myPasswortLngChange()
        {
            if (bMsgShown) return;

            if (string.IsNullOrEmpty(tbPasswortLng.Text)) tbPasswortLng.Text = "0";

            short result;
            bool bResult = short.TryParse(tbPasswortLng.Text, out result);
            if (bResult)
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.PasswortLaenge, tbPasswortLng.Text);
            }
            else
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch), "Passwortlänge");
                bMsgShown = true;
            }
        }

        private void tbPasswortLng_KeyUp(object sender, KeyEventArgs e)
        {
            myPasswortLngChange();
        }

        /// <summary>
        /// Refusal matches cbLoadKdDataGridStart_Checked: the message, a stored "0", then
        /// unchecking and disabling the box.
        /// </summary>
        private void cbDruckSchwarzWeiss_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                ClassSettings.doSetValue(ClassSettings.enumSetting.DruckSchwarzWeiss, "0");
                cbDruckSchwarzWeiss.IsChecked = false;
                cbDruckSchwarzWeiss.IsEnabled = false;
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.DruckSchwarzWeiss, "1");
        }

        private void cbDruckSchwarzWeiss_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.DruckSchwarzWeiss, "0");
        }

        /// <summary>
        /// These two handlers store ErfassungAusgeschiedeneMa and act on
        /// cbErfassungErlaubtAusgeschiedeneMa, the box myInit loads from that setting.
        /// </summary>
        private void cbAnzeigenAusgeschiedeneMa_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.ErfassungAusgeschiedeneMa, "0");
        }

        private void cbAnzeigenAusgeschiedeneMa_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                ClassSettings.doSetValue(ClassSettings.enumSetting.ErfassungAusgeschiedeneMa, "0");
                cbErfassungErlaubtAusgeschiedeneMa.IsChecked = false;
                cbErfassungErlaubtAusgeschiedeneMa.IsEnabled = false;
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.ErfassungAusgeschiedeneMa, "1");
        }

        private void cbStdDatumswechsel_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.StdDatumswechsel, "1");
        }

        private void cbStdDatumswechsel_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.StdDatumswechsel, "0");
        }

        private void cbBemerkung_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen, "0");
        }

        private void cbBemerkung_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen, "1");
        }

        /// <summary>
        /// When refused, this handler stores nothing itself; clearing IsChecked raises
        /// cbOutlookSchnittstelle_Unchecked, which writes "0".
        /// </summary>
        private void cbOutlookSchnittstelle_Checked(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                cbOutlookSchnittstelle.IsChecked = false;
                cbOutlookSchnittstelle.IsEnabled = false;
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.OutlookSchnittstelle, "1");
        }

        private void cbOutlookSchnittstelle_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.OutlookSchnittstelle, "0");
        }

        /// <summary>
        /// SelectedValue is null while no list entry is selected, and then nothing is stored.
        /// Otherwise the selected entry's ToString text is stored as Schriftart.
        /// </summary>
        private void FontSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (FontSelector.SelectedValue == null) return;
                string strFs    = FontSelector.SelectedValue.ToString();
                ClassSettings.doSetValue(ClassSettings.enumSetting.Schriftart, strFs);
                
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }

        /// <summary>
        /// Only informs the user: with maintenance off, a mouse press on the group shows the
        /// message, and nothing is blocked or stored here.
        /// </summary>
        private void grpZeilen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!bWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
            }
        }

        private void cbNichtErfasstenStd_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen, "1");
        }
        private void cbNichtErfasstenStd_Click(object sender, RoutedEventArgs e)   // Eventhandler gilt nur für Klick; gilt nicht für IsChecked (im Programm)
        {
            // hier wird ein IF gebraucht, da bei Lizenz-Einschränkung der IsChecked ohnehin auf false ist und das Click-Event NICHT aufgerufen werden soll
            if (cbNichtErfasstenStd.IsChecked == false) return;
            // WPF toggles the box, which raises its Checked handler and stores "1", before it
            // raises Click. The restricted branch therefore overwrites that "1" with "0", and
            // clearing IsChecked afterwards also raises the Unchecked handler.
            if (bWartungJa)
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen, "1");
                return;
            }
            ClassSettings.doSetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen, "0");     // hier wird wieder false erzwungen
            cbNichtErfasstenStd.IsChecked = false;
            cbNichtErfasstenStd.IsEnabled = false;
            ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
        }

        private void cbNichtErfasstenStd_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.NichtErfasstAnzeigen, "0");
        }

        /// <summary>
        /// Uses the same browse-then-apply steps as the backup folder, but browsing starts in the
        /// user's Personal folder, and the path is stored by btnPathExportAnwenden_Click.
        /// </summary>
        private void btnOrdnerExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.SelectedPath = Environment.GetFolderPath( Environment.SpecialFolder.Personal );

                if (dialog.ShowDialog().ToString() == kOK)
                {
                    tbPathExport.Text   = dialog.SelectedPath;
                    btnPathExport.IsEnabled = true;
                }
                else
                {
                    btnPathExport.IsEnabled = false;
                }

                lblPathExport.Content = string.Empty;
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores a non-blank export path, shows the confirmation and disables the button until
        /// another folder is chosen.
        /// </summary>
        private void btnPathExportAnwenden_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(tbPathExport.Text))
                {
                    ClassSettings.doSetValue(ClassSettings.enumSetting.OrdnerCsvExport, tbPathExport.Text);
                    lblPathExport.Content   = myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_ok);
                    btnPathExport.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Selects the whole separator so that typing replaces it.
        /// </summary>
        private void tbTrennzeichen_GotFocus(object sender, RoutedEventArgs e)
        {
            tbTrennzeichen.SelectAll();
        }
        /// <summary>
        /// Only "," after trimming, or exactly ";", passes without a question. For any other text,
        /// such as "|" or an empty box, the user is asked with No as the default. No restores the
        /// stored separator and stores nothing; Yes keeps the text. After a Yes, blank text is
        /// replaced by ";" before storing, so an emptied box ends up as ";".
        /// </summary>
        private void tbTrennzeichen_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!tbTrennzeichen.Text.Trim().Equals(",") && !tbTrennzeichen.Text.Equals(";"))
            {
                if (MessageBox.Show(myMsg.myGetMsg(ClassFm.enumMsg.Komma_oder_Semikolon), "Frage", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.No)
                {
                    tbTrennzeichen.Text = ClassSettings.doGetValue(ClassSettings.enumSetting.Trennzeichen);
                    return;
                }
            }
            if (string.IsNullOrWhiteSpace(tbTrennzeichen.Text)) { tbTrennzeichen.Text = ";"; }
            ClassSettings.doSetValue(ClassSettings.enumSetting.Trennzeichen, tbTrennzeichen.Text);
        }

        /// <summary>
        /// The size is stored only while a list entry is selected. With maintenance off, the
        /// restriction message appears once per page, yet the value is still stored.
        /// </summary>
        private void cbFontSize_LostFocus(object sender, RoutedEventArgs e)
        {
            if (cbFontSize.SelectedValue != null)
            {
                if (!bWartungJa)
                {
                    if(bWartungsMsgZeigen)
                    {
                        ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                        bWartungsMsgZeigen = false;
                    }
                }
                ClassSettings.doSetValue(ClassSettings.enumSetting.Schriftgroesse, cbFontSize.Text);
            }
        }

        /// <summary>
        /// Follows the same short.TryParse rule as tbVormonate_TextChanged: only whole numbers from
        /// -32768 to 32767 are stored, on every change.
        /// </summary>
        private void tbAnzTageVorAusscheidung_TextChanged(object sender, TextChangedEventArgs e)
        {
            short result;
            bool bResult = short.TryParse(tbAnzTageVorAusscheidung.Text, out result);
            if (bResult)
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.AnzTageVorAusscheidung, tbAnzTageVorAusscheidung.Text);
            }
        }

        private void cbMaAusgeschieden_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.AusgeschiedeneMaInBerichtAnzeigen, "1");
        }

        private void cbMaAusgeschieden_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.AusgeschiedeneMaInBerichtAnzeigen, "0");
        }

        /// <summary>
        /// With maintenance off, nothing is stored and the message repeats each time the box loses
        /// focus. Otherwise a number such as "7" is stored, and text like "7d" is ignored without a
        /// message.
        /// </summary>
        private void tbSicherungsIntervall_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!bWartungJa)
            {
                ClassStaticMsg.doMessage(bere.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }
            short result;
            bool bResult = short.TryParse(tbSicherungsIntervall.Text, out result);
            if (bResult)
            {
                ClassSettings.doSetValue(ClassSettings.enumSetting.SicherungsIntervall, tbSicherungsIntervall.Text);
            }
        }

        /// <summary>
        /// The label shows kOK when doFtpLizenzData returns true and an error text otherwise;
        /// exceptions from that call are not caught here.
        /// </summary>
        private void btnLizenz_Click(object sender, RoutedEventArgs e)
        {
            ClassLizenzWorker lwo = new ClassLizenzWorker();
            if (lwo.doFtpLizenzData())
            {
                lblLizenzOK.Content = kOK;
            }
            else
            {
                lblLizenzOK.Content = "Unerwarteter Fehler";
            }
        }

        private void cbMaTagesarbeitszeit_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.StdTagesarbeitszeit, "1");
        }

        private void cbMaTagesarbeitszeit_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.StdTagesarbeitszeit, "0");
        }
        /// <summary>
        /// Any exception from the upgrade is logged, shown as an error in the label, and disables
        /// the button.
        /// </summary>
        private void btnUpgradeWebDb_Click(object sender, RoutedEventArgs e)
        {
            try
            { 
                MyWebDbAktualisieren();
            }
            catch (Exception ex )
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                lblUpgradeWebDbOK.Content   = "Unerwarteter Fehler";
                btnUpgradeWebDb.IsEnabled   = false;
            }

        }

        /// <summary>
        /// Compares the local database version from bere with the version read from the web MySQL
        /// database. Equal versions end with an OK label. Otherwise DoAlterMySqlTable6 alters the
        /// web tables and the version is read again; if it now matches, the OK label shows, and if
        /// it still differs, the method returns with the label unchanged. With the web feature
        /// inactive, it shows a notice and disables the button.
        /// </summary>
        private void MyWebDbAktualisieren()
        {
            if(!bere.istWebQuadarixAktiv())
            {
                ClassFm fm = new ClassFm();
                ClassStaticMsg.doMessage(fm.myGetMsg(ClassFm.enumMsg.WebQuadaRixInaktiv), "Hinweis");
                lblUpgradeWebDbOK.Content   = string.Empty;
                btnUpgradeWebDb.IsEnabled   = false;
                return;
            }

            string strDbVersion = bere.getDB_Version();

            string strErrMsg = string.Empty;

            ClassExportToMySql ctm = new ClassExportToMySql();

            // The login data comes from ClassExportToMySql and is passed to the import/export
            // object used for both version reads.
            drarorel.ClassWebImportExport DoWebExport = new drarorel.ClassWebImportExport(ctm.MyGetMySqlLoginData());

            // strErrMsg is passed by ref and is written to the log when no version comes back.
            string mySqlDbVersion = DoWebExport.DoGetMySql_DbVersion(ref strErrMsg);

            if (string.IsNullOrEmpty(mySqlDbVersion))
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, strErrMsg);
                lblUpgradeWebDbOK.Content   = "Unerwarteter Fehler";
                btnUpgradeWebDb.IsEnabled   = false;
                return;
            }

            // Plain, exact string equality: "2.1" and "2.10" count as different versions.
            if (mySqlDbVersion.Equals(strDbVersion))
            {
                lblUpgradeWebDbOK.Content = "OK Datenbank = " + strDbVersion;
                return;
            }

            Container.WebQuadarix.ClassAlterMySqlTable      cam = new Container.WebQuadarix.ClassAlterMySqlTable();
            // A false result shows the not-updated message and leaves the web version unread.
            if(!cam.DoAlterMySqlTable6())
            {
                lblUpgradeWebDbOK.Content = "Unerwarteter Fehler";
                ClassFm fm = new ClassFm();
                ClassStaticMsg.doMessage(fm.myGetMsg(ClassFm.enumMsg.WebDbNichtAktualisiert), "Unerwarteter Fehler");
                return;
            }

            // If this second read returns null, Equals throws, and btnUpgradeWebDb_Click's catch
            // then logs it and disables the button.
            mySqlDbVersion = DoWebExport.DoGetMySql_DbVersion(ref strErrMsg);

            if (mySqlDbVersion.Equals(strDbVersion))
            {
                lblUpgradeWebDbOK.Content = "OK Datenbank = " + strDbVersion;
                return;
            }
        }
    }
}
