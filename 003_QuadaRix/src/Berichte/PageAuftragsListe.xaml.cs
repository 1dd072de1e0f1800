/*
 * Provides a WPF page for building an order list report: the user filters orders by a time period,
 * a customer and billing status, then views the result as a document or exports it as CSV. Both
 * paths build one SQL string each for the TAft and TUnterAft tables through myGetSql_String, and
 * both need myParam to exist first, because that method writes the list of chosen filters into it.
 * The document path hands myParam to ClassStaticParam and shows the FlowDocument it returns. The
 * CSV path merges both query results into one table and writes it to a timestamped file. Checkbox
 * handlers keep the billed filters consistent, and myFlowDoc holds the last document for printing
 * and print preview.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using gh_lib;
using QuadaRix.Allgemein;
using QuadaRix.Container;
using QuadaRix.db;
using QuadaRix.Pages;
using QuadaRix.SQL;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Interaction logic for PageAuftragsListe.xaml
    /// </summary>
    public partial class PageAuftragsListe : Page

    {
        #region globale Variable

        /// <summary>
        /// Last document returned by ClassStaticParam.getFlowDocument; printing and the print
        /// preview use it, and it stays null until a report has been built.
        /// </summary>
        FlowDocument myFlowDoc;
        private ClassMyLib myLib = new ClassMyLib();
        /// <summary>
        /// Replaced on every report or CSV run; myGetSql_String writes its parameter list into it,
        /// so it must be created before any SQL is built.
        /// </summary>
        private ClassBericht_Parameter myParam;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Konstruktoren
        /// </summary>
        public PageAuftragsListe()

        {
            InitializeComponent();

            // These two handlers are attached in code; the other event handlers on this page are
            // not attached here.
            this.LinkKndSuche.Click += new System.Windows.RoutedEventHandler(this.LinkKndSuche_Click);
            this.lnkDruckansicht.Click += new System.Windows.RoutedEventHandler(this.Druckansicht_Click);
        }

        /// <summary>
        /// Auswahl Kundennummer aus ComboBox
        /// Kundendaten-Suche aufrufen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LinkKndSuche_Click(object sender, RoutedEventArgs e)
        {
            // Setting the checkbox fires chk_kunde_Checked before the search opens, which enables
            // the combo box and loads the customer numbers.
            chk_kunde.IsChecked = true; 
            
            // Parentmenu muss disabled werden sonst funktioniert Rückgabe nicht
            ((MainWindow)Window.GetWindow(this)).Ribbon.IsEnabled = false;
            // The search page returns a string; pageFunction_Return handles it and turns the
            // ribbon back on.
            PageFuncKunde myPage = new PageFuncKunde();
            myPage.Return += new ReturnEventHandler<string>(pageFunction_Return);
            NavigationService.Navigate(myPage);
        }

        /// <summary>
        /// Auswahl Kundennummer aus Kundendaten-Suche 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pageFunction_Return(object sender, ReturnEventArgs<string> e)
        {
            // Parentmenu wieder aktivieren
            ((MainWindow)Window.GetWindow(this)).Ribbon.IsEnabled = true;

            // A null result means the search ended without a choice; unchecking fires
            // chk_kunde_Unchecked, which clears the combo box and the name.
            if (e.Result == null)
            {
                chk_kunde.IsChecked = false;
                return;
            }

            // Only the first semicolon-separated field, the customer number, is used; a result
            // starting with "1042;" selects "1042".
            char delimiter = ';';
            string[] sKdete = e.Result.Split(delimiter);
            cbKndNr.SelectedValue = sKdete[0];
            cbKndNr.SelectedValuePath = sKdete[0];
            cbKndNr.Text = sKdete[0];
            tbKdName.Text = myReadKdName(sKdete[0]);
        }

        /// <summary>
        /// Kundenname ausgeben
        /// </summary>
        /// <param name="strKdNr"></param>
        private string myReadKdName(string strKdNr)
        {
            // Any failure returns an empty name instead of throwing: empty or non-numeric text or
            // an overflow in Convert.ToInt64, or an error while loading the record.
            try
            {
                ClassKunde myKunde = new ClassKunde();
                myKunde.myLoadRecord_UniqeKey(new Class_Sql_Kunde.s_key { lKndNr = Convert.ToInt64(strKdNr) });
                return myKunde.myGetName();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Eventhandler loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageAuftragsListe_Loaded(object sender, RoutedEventArgs e)
        {
            cbBemerkung.IsChecked = false;
            // The setting is stored as "1" or "0" by the cbBemerkung handlers; any other value
            // leaves the box unchecked. Checking it here fires cbBemerkung_Checked, which writes
            // "1" back.
            string strBemerkung = ClassSettings.doGetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen);
            if (strBemerkung.Length > 0 && strBemerkung.Equals("1"))
                cbBemerkung.IsChecked = true;
        }

        /// <summary>
        /// Im Zeitraum zwischen 2 Datum
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdImZeitraum_Checked(object sender, RoutedEventArgs e)
        {
            tbDpAuftAbDatum.IsEnabled = true;
            tbDpAuftBisDatum.IsEnabled = true;
            // The end date defaults to today, and the start date is left for the user;
            // myValidateEntries rejects an empty start date.
            tbDpAuftBisDatum.SelectedDate = DateTime.Now;
        }

        /// <summary>
        /// Im Zeitraum zwischen 2 Datum
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdImZeitraum_Unchecked(object sender, RoutedEventArgs e)
        {
            tbDpAuftAbDatum.IsEnabled = false;
            tbDpAuftBisDatum.IsEnabled = false;
        }

        /// <summary>
        /// bereits Abgerechnet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_abgerechnet_Unchecked(object sender, RoutedEventArgs e)
        {
            // The date range only applies inside the billed filter in myGetSql_String, so it is
            // cleared together with it.
            chk_abg_zwischen.IsChecked = false;
        }

        /// <summary>
        /// Abgerechnet zwischen VonBis
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_abg_zwischen_Checked(object sender, RoutedEventArgs e)
        {
            tbDpAbgAbDatum.IsEnabled = true;
            tbDpAbgBisDatum.IsEnabled = true;
            // A billing date range implies the billed filter; checking it also fires
            // chk_abgerechnet_Checked, which clears the not-billed filter.
            chk_abgerechnet.IsChecked = true;
            tbDpAbgBisDatum.SelectedDate = DateTime.Now;
        }

        /// <summary>
        /// Abgerechnet zwischen VonBis
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_abg_zwischen_Unchecked(object sender, RoutedEventArgs e)
        {
            tbDpAbgAbDatum.IsEnabled = false;
            tbDpAbgBisDatum.IsEnabled = false;
        }

        /// <summary>
        /// für Kunden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_kunde_Checked(object sender, RoutedEventArgs e)
        {
            cbKndNr.IsEnabled = true;

            try
            {
                ClassKunde myKunde = new ClassKunde();
                // The customer numbers are reloaded each time the box is checked, sorted ascending
                // by TKnd.KndNr.
                ObservableCollection<string> my_col_KundenNr = ClassTool.doLoadObservable(Class_Sql_Kunde.getQryKdNr() + Class_Sql_common.getSqlAscendingOrder("TKnd.KndNr"));
                cbKndNr.ItemsSource = my_col_KundenNr;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown, and the combo box stays enabled with
                // its previous items.
                ClassLogger.Log(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                return;
            }
        }

        /// <summary>
        /// für Kunden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_kunde_Unchecked(object sender, RoutedEventArgs e)
        {
            cbKndNr.IsEnabled = false;
            cbKndNr.Text = string.Empty;
            tbKdName.Clear();
        }

        /// <summary>
        /// lostfocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbKndNr_LostFocus(object sender, RoutedEventArgs e)
        {
            // Typed numbers that cannot be parsed or found leave the name empty, because
            // myReadKdName returns string.Empty.
            tbKdName.Text = myReadKdName(cbKndNr.Text);
        }

        /// <summary>
        /// Bericht Erstellen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBerichtErstellen_Click(object sender, RoutedEventArgs e)
        {
            ClassBerechtigung myChk = new ClassBerechtigung();
            // The report is only built when istWartungJa returns true; otherwise the license
            // restriction message is shown.
            if (!myChk.istWartungJa())
            {
                ClassStaticMsg.doMessage(myChk.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }

            myBerichtErstellen();
        }

        /// <summary>
        /// Bericht als CSV erstellen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCsvErstellen_Click(object sender, RoutedEventArgs e)
        {
            ClassBerechtigung myChk = new ClassBerechtigung();
            // The CSV export uses the same license check as the document report.
            if (!myChk.istWartungJa())
            {
                ClassStaticMsg.doMessage(myChk.getMsgLizenzEinschraenkung(), "Lizenz-Einschränkung");
                return;
            }

            myBerichtAlsCsv();
        }

        /// <summary>
        /// Bericht erstellen
        /// </summary>
        private void myBerichtErstellen()
        {
            // Validation runs first, so a failed check leaves myParam and the shown document from
            // the previous run unchanged.
            if (!myValidateEntries())
                return;

            expanderBericht.IsExpanded = false;

            // Bericht
            myParam = new ClassBericht_Parameter(ClassTexte.enumTitle.AuftragsListe.ToString());
            // The current time is stored as DtDatumBis and passed as the second argument to the
            // select builder for both tables.
            myParam.satz.DtDatumBis = DateTime.Now;
            // Both tables get the same filters; each call starts a new parameter list, so the list
            // that remains comes from the TUnterAft call and has the same content.
            myParam.satz.StrQryBericht_TAft = myGetSql_String("TAft", myParam.satz.DtDatumBis);
            myParam.satz.StrQryBericht_TUnterAft = myGetSql_String("TUnterAft", myParam.satz.DtDatumBis);

            if (cbBemerkung.IsChecked == true)
                myParam.satz.BemerkungsFeldAnzeigen = true;
            else
                myParam.satz.BemerkungsFeldAnzeigen = false;

            // The parameters go to ClassStaticParam, and myGetFlowDocument then fetches the
            // finished document from there.
            ClassStaticParam.doInitBerichtAllgemein(ref myParam);

            myDocReader.Document = myGetFlowDocument(true);
        }

        /// <summary>
        /// Bericht als CSV erstellen
        /// </summary>
        private void myBerichtAlsCsv()
        {
            if (!myValidateEntries())
                return;

            // The CSV path uses only the SQL strings from myParam; it sets no comment flag and
            // builds no FlowDocument.
            myParam = new ClassBericht_Parameter(ClassTexte.enumTitle.AuftragsListe.ToString());

            myParam.satz.DtDatumBis = DateTime.Now;
            myParam.satz.StrQryBericht_TAft = myGetSql_String("TAft", myParam.satz.DtDatumBis);
            myParam.satz.StrQryBericht_TUnterAft = myGetSql_String("TUnterAft", myParam.satz.DtDatumBis);

            // One connection serves both queries, and the TUnterAft rows are merged into the TAft
            // table so the file holds both.
            OleDbConnection myConnection = ClassStaticDB.getConnection();

            DataTable myDatatable = myLib.doFillDataTable(myConnection, null, myParam.satz.StrQryBericht_TAft);
            myDatatable.Merge(myLib.doFillDataTable(myConnection, null, myParam.satz.StrQryBericht_TUnterAft));
            ClassStaticDB.closeConnection();

            // The merged table is formatted in place, by ref, before it is written.
            ClassBericht_AuftragsListe.myFormatDataTableAuftliste(ref myDatatable);

            StringBuilder myFilename = new StringBuilder("Auftragsliste");
            // The date part is year plus a two-digit month and day. Hour, minute and second are
            // appended without padding, so 14:05:09 gives "1459".
            myFilename.Append("-").Append(DateTime.Now.Year).Append(DateTime.Now.Month.ToString("00")).Append(DateTime.Now.Day.ToString("00"));
            myFilename.Append("-").Append(DateTime.Now.Hour).Append(DateTime.Now.Minute).Append(DateTime.Now.Second);
            myFilename.Append(".csv");

            // The file goes into the CSV export folder taken from the settings.
            string strFilename = Path.Combine(ClassSettings.doGetValue(ClassSettings.enumSetting.OrdnerCsvExport), myFilename.ToString());
            // Only the first character of the separator setting is used; an empty setting makes
            // Substring throw.
            char cTtrennzeichen = Convert.ToChar(ClassSettings.doGetValue(ClassSettings.enumSetting.Trennzeichen).Substring(0, 1));
            ClassDataTableToCsv.ToCSV(ref myDatatable, strFilename, cTtrennzeichen);
            myDatatable.Dispose();

            ClassFm cf = new ClassFm();
            // Yes is the default answer; Process.Start opens the file with the program associated
            // with .csv.
            if (MessageBox.Show(cf.myGetMsg(ClassFm.enumMsg.Datei_oeffnen) + Environment.NewLine + strFilename, "Frage",
                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                System.Diagnostics.Process.Start(strFilename);
            }
        }

        /// <summary>
        /// FlowDocument erzeugen
        /// </summary>
        /// <param name="bShowPageNr">Seitennummer anzeigen</param>
        /// <returns></returns>
        private FlowDocument myGetFlowDocument(bool bShowPageNr)
        {
            // Print and preview are disabled first and only enabled again when a document exists,
            // so they never work on a null myFlowDoc.
            btnPrint.IsEnabled = false;
            lnkDruckansicht.IsEnabled = false;
            myFlowDoc = ClassStaticParam.getFlowDocument();

            if (myFlowDoc != null)
            {
                btnPrint.IsEnabled = true;
                lnkDruckansicht.IsEnabled = true;
                // A very large column width keeps the FlowDocument to a single column across the
                // page.
                myFlowDoc.ColumnWidth = 9999;
            }

            return myFlowDoc;
        }

        /// <summary>
        /// Eingaben prüfen
        /// </summary>
        /// <returns></returns>
        private bool myValidateEntries()
        {
            // Checks run in order; the first failing field gets a message and focus, and the
            // method returns false.
            ClassFm cf = new ClassFm();

            // Zeitraum
            if (rdImZeitraum.IsChecked == true)
            {
                if (!tbDpAuftAbDatum.SelectedDate.HasValue)
                {
                    ClassStaticMsg.doMessage(cf.myGetMsg(ClassFm.enumMsg.Mussfeld), "Auftrags-Datum von");
                    tbDpAuftAbDatum.Focus();
                    return false;
                }

                if (!tbDpAuftBisDatum.SelectedDate.HasValue)
                {
                    ClassStaticMsg.doMessage(cf.myGetMsg(ClassFm.enumMsg.Mussfeld), "Auftrags-Datum bis");
                    tbDpAuftBisDatum.Focus();
                    return false;
                }

                // Only an end date earlier than the start date is rejected; equal dates pass.
                if (tbDpAuftBisDatum.SelectedDate.Value.CompareTo(tbDpAuftAbDatum.SelectedDate.Value) < 0)
                {
                    ClassStaticMsg.doMessage(cf.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Datum bis");
                    tbDpAuftBisDatum.Focus();
                    return false;
                }
            }

            // Kunden-Nr.
            if (chk_kunde.IsChecked == true &&
                string.IsNullOrWhiteSpace(cbKndNr.Text)
               )
            {
                ClassStaticMsg.doMessage(cf.myGetMsg(ClassFm.enumMsg.Mussfeld), "Kunden-Nr.");
                cbKndNr.Focus();
                return false;
                }

            long lKndNr;
            // Text such as "12a" or a number too large for a long is rejected here, before it can
            // reach the SQL filter.
            if (chk_kunde.IsChecked == true && !long.TryParse(cbKndNr.Text, out lKndNr))
            {
                ClassStaticMsg.doMessage(cf.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Kunden-Nr.");
                cbKndNr.Focus();
                return false;
            }

            // The billing dates are only checked when the billing date range is selected.
            if (chk_abg_zwischen.IsChecked == true)
            {
                if (!tbDpAbgAbDatum.SelectedDate.HasValue)
                {
                    ClassStaticMsg.doMessage(cf.myGetMsg(ClassFm.enumMsg.Mussfeld), "Abgerechnet-Datum von");
                    tbDpAbgAbDatum.Focus();
                    return false;
                }

                if (!tbDpAbgBisDatum.SelectedDate.HasValue)
                {
                    ClassStaticMsg.doMessage(cf.myGetMsg(ClassFm.enumMsg.Mussfeld), "Abgerechnet-Datum bis");
                    tbDpAbgBisDatum.Focus();
                    return false;
                }

                if (tbDpAbgBisDatum.SelectedDate.Value.CompareTo(tbDpAbgAbDatum.SelectedDate.Value) < 0)
                {
                    ClassStaticMsg.doMessage(cf.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Datum bis");
                    tbDpAbgBisDatum.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sql String
        /// </summary>
        /// <param name="strAftTabName">Auftragstabelle</param>
        /// <param name="dtDatumStdZtlBis">Datum Stundenzettel bis</param>
        /// <returns></returns>
        private string myGetSql_String(string strAftTabName, DateTime dtDatumStdZtlBis)
        {
            ClassFm cf = new ClassFm();
            // A new list is started on each call, so filters from an earlier run are never carried
            // over.
            myParam.satz.listStrParamListe = new List<string>();
            string strDisplay = "Ausgewählte Parameter";
            myParam.satz.listStrParamListe.Add(strDisplay);

            // Every query starts from the select, then the productive-orders condition; each
            // chosen filter below is appended with AND.
            StringBuilder sbSql = new StringBuilder(Class_Sql_AuftragsListe.get_Select_AuftragsListe(strAftTabName, dtDatumStdZtlBis));
            sbSql.Append(" where ");
            sbSql.Append(Class_Sql_AuftragAllg.getSqlWhereProduktiv(strAftTabName));

            // The start date starts as the empty date; a date clause is added below only if a
            // branch sets a start date whose year is above 2001.
            DateTime dAbDatum = ClassTool.doGetEmptyDate();
            DateTime dBisDatum = DateTime.Now;
            if (rdImZeitraum.IsChecked == true)
            {
                strDisplay = "Alle Aufträge";
                myParam.satz.listStrParamListe.Add(strDisplay);
                if (tbDpAuftAbDatum.SelectedDate.HasValue)
                    dAbDatum = tbDpAuftAbDatum.SelectedDate.Value;

                if (tbDpAuftBisDatum.SelectedDate.HasValue)
                    dBisDatum = tbDpAuftBisDatum.SelectedDate.Value;
            }
            else if (rd1Month.IsChecked == true)
            {
                // With the one-month option the range runs from now minus one month to now,
                // because dBisDatum stays DateTime.Now.
                dAbDatum = DateTime.Now.AddMonths(-1);
                strDisplay = "Alle Aufträge seit 1 Monat";
                myParam.satz.listStrParamListe.Add(strDisplay);
            }
            else if (rd3Months.IsChecked == true)
            {
                dAbDatum = DateTime.Now.AddMonths(-3);
                strDisplay = "Alle Aufträge seit 3 Monate";
                myParam.satz.listStrParamListe.Add(strDisplay);
            }
            else
            {
                strDisplay = "Alle Aufträge";
                myParam.satz.listStrParamListe.Add(strDisplay);
            }

            // The year check decides whether a date range is added to the query and to the shown
            // parameter list.
            if (dAbDatum.Year > 2001)
            {
                strDisplay = "von " + dAbDatum.ToShortDateString() + " bis " + dBisDatum.ToShortDateString();
                myParam.satz.listStrParamListe.Add(strDisplay);
                sbSql.Append(" AND ").Append(Class_Sql_AuftragAllg.getSqlWhereAuftragsDatum(strAftTabName, dAbDatum, dBisDatum));
            }

            if (chk_kunde.IsChecked == true)
            {
                // The customer number text goes straight into the filter; myValidateEntries has
                // already checked that it parses as a long.
                sbSql.Append(" AND ").Append(Class_Sql_AuftragAllg.getSqlWhereKdNr(strAftTabName, cbKndNr.Text));

                strDisplay = "vom Kunden-Nr. " + cbKndNr.Text + " " + tbKdName.Text;
                myParam.satz.listStrParamListe.Add(strDisplay);
            }

            if (chk_abgerechnet.IsChecked == true)
            {
                // The default billing range runs from one day after the empty date until now,
                // which covers all billed orders; picked dates replace it when the date range box
                // is checked.
                dAbDatum = ClassTool.doGetEmptyDate();
                dAbDatum = dAbDatum.AddDays(1);
                dBisDatum = DateTime.Now;
                if (chk_abg_zwischen.IsChecked == true)
                {
                    if (tbDpAbgAbDatum.SelectedDate.HasValue)
                        dAbDatum = tbDpAbgAbDatum.SelectedDate.Value;

                    if (tbDpAbgBisDatum.SelectedDate.HasValue)
                        dBisDatum = tbDpAbgBisDatum.SelectedDate.Value;

                    strDisplay = "die zwischen " + dAbDatum.ToShortDateString() + " und " + dBisDatum.ToShortDateString() + " abgerechnet wurden.";
                    myParam.satz.listStrParamListe.Add(strDisplay);
                }
                else
                {
                    strDisplay = "die alle Abgerechnet sind";
                    myParam.satz.listStrParamListe.Add(strDisplay);
                }

                sbSql.Append(" AND ").Append(Class_Sql_AuftragAllg.getSqlAuftragAbgerechnetVonBis(strAftTabName, dAbDatum, dBisDatum));
            }

            // The Checked handlers keep this filter and the billed filter from being checked at
            // the same time.
            if (chk_nicht_abgerechnet.IsChecked == true)
            {
                strDisplay = "die alle nicht Abgerechnet sind";
                myParam.satz.listStrParamListe.Add(strDisplay);
                sbSql.Append(" AND ").Append(Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strAftTabName));
            }

            return sbSql.ToString();
        }

        /// <summary>
        /// Felder löschen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Only dates, customer and billing filters are reset; the period radio buttons, the
            // comment box and the not-billed box keep their state.
            tbDpAuftAbDatum.SelectedDate = null;
            tbDpAuftBisDatum.SelectedDate = null;
            chk_kunde.IsChecked = false;
            cbKndNr.Text = string.Empty;
            tbKdName.Text = string.Empty;
            chk_abgerechnet.IsChecked = false;
            chk_abg_zwischen.IsChecked = false;
            tbDpAbgAbDatum.SelectedDate = null;
            tbDpAbgBisDatum.SelectedDate = null;
        }

        /// <summary>
        /// Print-Button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            mySendBerichtToPrinter();
        }

        /// <summary>
        /// Bericht an Drucker senden
        /// </summary>
        private void mySendBerichtToPrinter()
        {
            try
            {
                // The wait cursor is set back in finally, even if printing throws.
                myDocPanel.Cursor = Cursors.Wait;

                // Prints the last document built by myGetFlowDocument; the print button is only
                // enabled when one exists.
                ClassPrintFlowDocument myPrint = new ClassPrintFlowDocument(myFlowDoc);
                myPrint.doSendBerichtToPrinter();
            }
            catch (Exception ex) 
            { 
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler"); 
            }
            finally { myDocPanel.Cursor = Cursors.Arrow; }
        }

        /// <summary>
        /// Druckansicht-Link clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Druckansicht_Click(object sender, RoutedEventArgs e)
        {
            myPrintBerichtDialog();
        }

        /// <summary>
        /// PrintDialog anzeigen
        /// </summary>
        private void myPrintBerichtDialog()
        {

            myDocPanel.Cursor = Cursors.Wait;
            // The temporary file is passed to the dialog and deleted afterwards; delete errors are
            // ignored, and finally still resets the cursor.
            String strFilename = System.IO.Path.GetTempFileName(); // Datei in temp-Verzeichnis anlegen

            // myFlowDoc is passed by ref, so the dialog may replace the document this page keeps.
            WinDlgBerichtPrint dlgPrint = new WinDlgBerichtPrint(ref myFlowDoc, ClassStaticParam.getNameBericht(), strFilename);
            dlgPrint.ShowDialog();
            // After the dialog closes, the reader is set back to scroll mode.
            myDocReader.ViewingMode = FlowDocumentReaderViewingMode.Scroll;

            try { File.Delete(strFilename); } catch (Exception) { }
            finally { myDocPanel.Cursor = Cursors.Arrow; }

        }

        /// <summary>
        /// Bemerkungszeile
        /// Checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbBemerkung_Checked(object sender, RoutedEventArgs e)
        {
            // The choice is saved at once, so PageAuftragsListe_Loaded restores it next time.
            ClassSettings.doSetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen, "1");
        }

        /// <summary>
        /// Bemerkungszeile
        /// Unchecked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbBemerkung_Unchecked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen, "0");
        }

        /// <summary>
        /// Saizechanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Auftragsliste_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            MainWindow main = (MainWindow)Window.GetWindow(this);
            // The page fills the window height that is left after subtracting the ribbon and the
            // bottom dock.
            this.Height = main.ActualHeight - main.Ribbon.ActualHeight - myDockBottom.ActualHeight;
        }

        private void chk_nicht_abgerechnet_Checked(object sender, RoutedEventArgs e)
        {
            // Not billed cannot be combined with the billed filters, so both are cleared.
            chk_abg_zwischen.IsChecked = false;
            chk_abgerechnet.IsChecked = false;
        }

        private void chk_abgerechnet_Checked(object sender, RoutedEventArgs e)
        {
            // Billed cannot be combined with not billed, so the not-billed filter is cleared.
            chk_nicht_abgerechnet.IsChecked = false;
        }

        #endregion
    }
}
