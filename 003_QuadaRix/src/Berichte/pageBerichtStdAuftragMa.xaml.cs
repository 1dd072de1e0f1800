/*
 * Builds and displays a WPF report of employee hours per order, filtered by hour-sheet date range
 * or month, order status, order date range, selected employees and work-step categories. Creating
 * a report runs a fixed chain: a licence/trial check, then parameter validation that also stores
 * the date range, then collection of the selected employees, then two SQL strings (one per order
 * table) built from the controls and handed with the shared parameter record to ClassStaticParam,
 * which supplies the FlowDocument. That document is kept in a field and reused by the print
 * preview and direct print actions, both of which warn when its first table has more than 13
 * columns. Radio-button choices are saved to ClassSettings when they change and restored on load.
 * A counter keeps the Unproduktiv master checkbox in step with its three sub-options.
 */
using MultiSelect;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Interaktionslogik für pageBerichtStdAuftragMa.xaml
    /// </summary>
    public partial class PageBerichtStdAuftragMa : Page
    {
        private gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();
        private ClassBericht_Parameter parameter;
        private System.Data.DataTable dtAuft;
        private System.Data.DataView dvAuft;
        /// <summary>
        /// The current report document, set by myGetFlowDocument and read by the preview and print
        /// paths; myGetFlowDocument enables those two actions only when it holds a document.
        /// </summary>
        System.Windows.Documents.FlowDocument myFlowDoc;

        /// <summary>
        /// Number of the three sub-checkboxes (chkAbwesend, chkAdministrativ, chkUnprodAnwesend)
        /// currently counted as checked; myModifyUnprodBox uses zero versus non-zero to drive
        /// chkUnproduktiv.
        /// </summary>
        int iUnprodChkCnt;

        /// <summary>
        /// Read once in the constructor; when false, every report creation goes through the
        /// trial-period check in myTestPhaseAbgelaufen.
        /// </summary>
        private bool bLizenzBerichtMaStunden;

        public PageBerichtStdAuftragMa(string strTitelBericht)
        {
            // The static flag is switched on only around InitializeComponent, so it is in effect
            // while the page's controls are created and is off again afterwards.
            MultiSelect.ClassViewComboBox_Parameter.setMitarbeiterAnzeigenFuerBericht(true);

            InitializeComponent();

            // Created only after InitializeComponent, which is why the rdSummeAuftrag handlers
            // return early while parameter is still null.
            this.parameter = new ClassBericht_Parameter(strTitelBericht);

            ClassBerechtigung myBer = new ClassBerechtigung();
            this.bLizenzBerichtMaStunden = myBer.istTalribexLizenzBerichtMaStundenJa();

            this.lnkDruckansicht.Click += new RoutedEventHandler(Druckansicht_Click);
            MultiSelect.ClassViewComboBox_Parameter.setMitarbeiterAnzeigenFuerBericht(false);
        }

        private void Druckansicht_Click(object sender, RoutedEventArgs e)
        {
            this.myPrintBerichtDialog();
        }

        private void myPrintBerichtDialog()
        {
            // Only a Table as the first block is inspected; more than 13 columns triggers a Yes/No
            // warning, and No cancels the preview.
            if (myFlowDoc.Blocks.FirstBlock is System.Windows.Documents.Table tb)
            {
                int iAnzaSpalten = tb.Columns.Count;

                if (iAnzaSpalten > 13)
                {
                    if (MessageBox.Show(new ClassFm().myGetMsg(ClassFm.enumMsg.Zu_viele_MA_zum_Druck), "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }

            this.myDocPanel.Cursor = Cursors.Wait;
            // GetTempFileName creates an empty temporary file and returns its path; the path goes
            // to the modal print dialog and the file is deleted once the dialog closes, with any
            // deletion error ignored.
            String strTempPdfFile = Path.GetTempFileName();

            WinDlgBerichtPrint myBerPrint = new WinDlgBerichtPrint(ref myFlowDoc, ClassStaticParam.getNameBericht(), strTempPdfFile);
            myBerPrint.ShowDialog();
            try
            {
                File.Delete(strTempPdfFile);
            }
            catch (Exception) { }
            this.myDocPanel.Cursor = Cursors.Arrow;
        }

        #region PageBerichtStdAuftragMa

        /// <summary>
        /// Runs myInit on every load, so saved choices are restored each time the page is shown.
        /// </summary>
        private void PageBerichtStdAuftragMa_Loaded(object sender, RoutedEventArgs e)
        {
            this.myInit();
        }

        private void myInit()
        {
            // Month mode is the default: the two range pickers are disabled and the month calendar
            // is enabled.
            this.mySetMothSelection(true);
            this.tbCalender_MM_JJ.SelectedDate = new DateTime();
            this.tbCalender_MM_JJ.SelectedDate = DateTime.Now;
            // Month display mode lets the user pick a month and year; validation later reads the
            // calendar's DisplayDate rather than SelectedDate.
            this.tbCalender_MM_JJ.DisplayMode = System.Windows.Controls.CalendarMode.Month;

            Boolean b;
            // Restores the choices that the radio Checked handlers further down save as "1"/"0".
            b = ClassSettings.doGetBooleanValue(ClassSettings.enumSetting.BerichtMaStdOffeneAftSummeAFtNr);
            if (b == true)
            {
                this.rdSummeAuftrag.IsChecked = true;
            }
            else
            {
                this.rdSummeAuftragKst.IsChecked = true;
            }

            b = ClassSettings.doGetBooleanValue(ClassSettings.enumSetting.BerichtMaStd_StdBewertet);
            if (b == true)
            {
                this.rdStdBrutto.IsChecked = true;
            }
            else
            {
                this.rdStdNetto.IsChecked = true;
            }

            // A stored value other than the three known strings changes none of the
            // order-selection buttons; if none of them is checked, myGetSqlString applies no
            // order-status filter.
            String str = ClassSettings.doGetValue(ClassSettings.enumSetting.BerichtMaStd_SelektionAuft);
            switch (str)
            {
                case "alle":
                    this.rdAftAlle.IsChecked = true;
                    break;
                case "offene":
                    this.rdAftOffene.IsChecked = true;
                    break;
                case "abgerechnet":
                    this.rdAftAbgerechnet.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Releases the order table and view if they were ever assigned.
        /// </summary>
        private void PageBerichtStdAuftragMa_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.dvAuft != null)
            {
                this.dvAuft.Dispose();
            }
            if (this.dtAuft != null)
            {
                this.dtAuft.Dispose();
            }
        }

        #endregion

        #region btnBeichtErstellen_Click

        private void btnBerichtErstellen_Click(object sender, RoutedEventArgs e)
        {
            this.myPressedKeyBericht();

        }

        private void myPressedKeyBericht()
        {
            this.myBerichtErstellen();
        }

        /// <summary>
        /// The steps run in a fixed order: trial check, then validation (which also writes the
        /// hour-sheet date range into parameter.satz), then the employee list, then the report.
        /// myGetSqlString reads both the dates and the employee list, so the earlier steps must run
        /// first. Any exception in the chain is logged and shown here.
        /// </summary>
        private void myBerichtErstellen()
        {
            try
            {
                if (this.myTestPhaseAbgelaufen())
                {
                    return;
                }

                if (!this.myValidateParameter())
                {
                    return;
                }

                // Replaces the employee list in the shared parameter record with the current combo
                // selection.
                this.myMitarbeiterListeErstellen(out this.parameter.satz.lstMitarbeiterListe);

                this.expanderBericht.IsExpanded = false;
                this.myShowBericht();

            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);

                new ClassFm();
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }

        /// <summary>
        /// Returns true when the report must not run. With the licence it returns false at once.
        /// Without it, ClassTool supplies the remaining trial days: fewer than 1 (e.g. 0) shows the
        /// licence offer and blocks the report. Otherwise the remaining-days notice is shown once
        /// as a message, tracked by a setting, and always written to lblAufrufbarBis.
        /// </summary>
        private Boolean myTestPhaseAbgelaufen()
        {
            if (!this.bLizenzBerichtMaStunden)
            {
                System.DateTime dtEnde;
                Int32 iAnzaTageRest =  ClassTool.doRestTageLizenzVorhanden(out dtEnde, ClassSettings.enumSetting.BerichtOffeneAftAbDatum);
                if (iAnzaTageRest < 1)
                {
                    this.myAngebotAnfordern();
                    
                    return true;
                }
                String strHinweisGesehen = ClassSettings.doGetValueJaNein(ClassSettings.enumSetting.Hinweis_Gesehen_MitarbeiterStunden);
                String strHinweis = "Der Bericht 'Mitarbeiter-Stunden' wurde als Testversion freigeschaltet und ist nur noch " + iAnzaTageRest.ToString() + " Tage nutzbar";
                // The message box appears only while the setting reads "N"; storing "1" marks it
                // as seen, so later runs only update the label.
                if (strHinweisGesehen.Equals("N"))
                {
                    ClassSettings.doSetValue(ClassSettings.enumSetting.Hinweis_Gesehen_MitarbeiterStunden, "1");

                    ClassStaticMsg.doMessage(strHinweis, "Hinweis");
                }
                this.lblAufrufbarBis.Content = strHinweis;
            }
            return false;
        }

        /// <summary>
        /// Returns false after showing a message and focusing the offending control, starting with
        /// an empty employee selection. As a side effect it writes the chosen hour-sheet date range
        /// into parameter.satz, which myGetSqlString reads later.
        /// </summary>
        private bool myValidateParameter()
        {
            ClassFm myLib = null;
            try
            {
                myLib = new ClassFm();

                // --- Mehrere-Mitarbeiter - wurde was angeklickt? ----------------
                if ((Dictionary<string, object>)this.cbMehrereMa.SelectedItems == null || ((Dictionary<string, object>)this.cbMehrereMa.SelectedItems).Count == 0)
                {
                    ClassStaticMsg.doMessage(myLib.myGetMsg(ClassFm.enumMsg.Mitarbeiter_nicht_ausgewaehlt), "Mitarbeiterauswahl");
                    return false;
                }

                // --- Datum - Zeitspanne oder MonatsJahr ? ----------
                if ((Boolean)chkDatum.IsChecked)
                {
                    // --- Datum bis vorhanden ? ------------------------------
                    if (this.dtStdVon.SelectedDate == null)
                    {
                        ClassStaticMsg.doMessage(myLib.myGetMsg(ClassFm.enumMsg.Mussfeld), "Datum von");
                        this.dtStdVon.Focus();
                        return false;
                    }
                    if (this.dtStdBis.SelectedDate == null)
                    {
                        ClassStaticMsg.doMessage(myLib.myGetMsg(ClassFm.enumMsg.Mussfeld), "Datum bis");
                        this.dtStdBis.Focus();
                        return false;
                    }
                    // A bis date equal to the von date is accepted; only a bis date earlier than
                    // von is rejected.
                    if (this.dtStdBis.SelectedDate.Value.CompareTo(this.dtStdVon.SelectedDate.Value) < 0)
                    {
                        ClassStaticMsg.doMessage(myLib.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Datum bis");
                        this.dtStdBis.Focus();
                        return false;
                    }

                    this.parameter.satz.DtDatumVon = this.dtStdVon.SelectedDate.Value;
                    this.parameter.satz.DtDatumBis = this.dtStdBis.SelectedDate.Value;
                }
                else
                {
                    // Month mode: DisplayDate minus (Day − 1) days is the first of the month, and
                    // one month later minus one day is its last day. For 17 March that is 16 days
                    // back, giving 1 March, and 1 April − 1 day, giving 31 March. February ends on
                    // 28 or 29 the same way.
                    this.parameter.satz.DtDatumVon = this.tbCalender_MM_JJ.DisplayDate.AddDays(-this.tbCalender_MM_JJ.DisplayDate.Day + 1);
                    this.parameter.satz.DtDatumBis = this.parameter.satz.DtDatumVon.AddMonths(1).AddDays(-1);
                }

                // --- Auftrags-Datum in einem Zeitraum ? ----------
                if ((Boolean)this.chkAftImZeitraum.IsChecked)
                {
                    // --- Datum bis vorhanden ? ------------------------------
                    if (this.tbDpAuftBisDatum.SelectedDate == null)
                    {
                        ClassStaticMsg.doMessage(myLib.myGetMsg(ClassFm.enumMsg.Mussfeld), "Auftrags-Datum bis");
                        this.tbDpAuftBisDatum.Focus();
                        return false;
                    }
                    // As with the hour-sheet range, an order bis date equal to the ab date passes.
                    if (this.tbDpAuftBisDatum.SelectedDate.Value.CompareTo(this.tbDpAuftAbDatum.SelectedDate.Value) < 0)
                    {
                        ClassStaticMsg.doMessage(myLib.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Datum bis");
                        this.tbDpAuftBisDatum.Focus();
                        return false;
                    }
                }
                // -----------------------------------------------------------
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the SQL for both order tables, sets the report type, hands the parameter record
        /// to ClassStaticParam and displays the resulting FlowDocument. Errors are shown and logged
        /// here, and the wait cursor is reset in finally.
        /// </summary>
        private void myShowBericht()
        {
            this.myDocPanel.Cursor = Cursors.Wait;
            try
            {
                // myGetSqlString runs once per table name and rebuilds listStrParamListe on every
                // call, so the summary left in parameter.satz comes from the TUnterAft call.
                parameter.satz.StrQryBericht_TAft = this.myGetSqlString("TAft");
                parameter.satz.StrQryBericht_TUnterAft = this.myGetSqlString("TUnterAft");
                parameter.satz.ETypSollIst = ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_mitarbeiter;

                // The record is passed by ref only after both SQL strings and the report type are
                // set; myGetFlowDocument then fetches the document from ClassStaticParam.
                ClassStaticParam.doInitBerichtAllgemein(ref this.parameter);

                this.myFlowDoc = this.myGetFlowDocument(bShowPageNr:true);

                // Documents with a PageWidth of 3090 or more go to the scroll viewer and narrower
                // ones to the document reader; only one of the two is visible at a time.
                if (myFlowDoc.PageWidth >= 3090d)
                {
                    this.myDocScrollViewer.Visibility = System.Windows.Visibility.Visible;
                    this.myDocReader.Visibility = System.Windows.Visibility.Collapsed;
                    this.myDocScrollViewer.Document = this.myFlowDoc;
                }
                else
                {
                    this.myDocScrollViewer.Visibility = System.Windows.Visibility.Collapsed;
                    this.myDocReader.Visibility = System.Windows.Visibility.Visible;
                    this.myDocReader.Document = this.myFlowDoc;
                }
            }

            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                this.myDocPanel.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Assembles a SELECT for the given order table and records a readable summary of every
        /// filter in listStrParamListe. Clauses follow in this order: base select, WHERE, optional
        /// order-status filter, optional order-date range, the hour-sheet date range (always
        /// present), the employee list, an optional bracketed OR group of work-step ranges, then
        /// GROUP BY and ORDER BY. bWhereInitialized decides whether an AND is needed before the
        /// next condition.
        /// </summary>
        private string myGetSqlString(string strAftTabName)
        {
            // Arbeitsgang labels for the summary; each category branch below adds the label of its
            // own Arbeitsgang_Typ.
            String strTxtProduktiv = ClassKostenstelle.getArbeitsgangBezeichnung(ClassKostenstelle.Arbeitsgang_Typ.e_Unproduktiv_abwesend);
            String strTxtAdm = ClassKostenstelle.getArbeitsgangBezeichnung(ClassKostenstelle.Arbeitsgang_Typ.e_Administrativ);
            String strTxtUnprodAnw = ClassKostenstelle.getArbeitsgangBezeichnung(ClassKostenstelle.Arbeitsgang_Typ.e_Unproduktiv_anwesend);
            String strTxtUnprodAbw = ClassKostenstelle.getArbeitsgangBezeichnung(ClassKostenstelle.Arbeitsgang_Typ.e_Produktiv);

            try
            {
                Boolean bWhereInitialized = false;

                parameter.satz.listStrParamListe = new List<string>();

                parameter.satz.listStrParamListe.Add("Ausgewählte Parameter:");
                parameter.satz.listStrParamListe.Add("Datum Stundenzettel von/bis: " + this.parameter.satz.DtDatumVon.ToShortDateString() + " - " + this.parameter.satz.DtDatumBis.ToShortDateString());

                if ((Boolean)this.rdStdNetto.IsChecked)
                {
                    parameter.satz.listStrParamListe.Add("Stunden nicht bewertet");
                    parameter.satz.BStdBewertet = false;
                }
                else
                {
                    parameter.satz.listStrParamListe.Add("Stunden bewertet");
                    parameter.satz.BStdBewertet = true;
                }
                // The base select depends on the table name, on BSummePerAuftrag (set by the
                // rdSumme handlers) and on BStdBewertet, which is set just above.
                StringBuilder sb = new StringBuilder(QuadaRix.SQL.Class_Sql_StdZettel.get_Select_MaStunden(strAftTabName, parameter.satz.BSummePerAuftrag, parameter.satz.BStdBewertet));
                sb.Append(" WHERE ");

                // --- Where Aufträge -------------------------------------------------
                // Menge der Aufträge: Offen/Abgerechnet
                if ((Boolean)this.rdAftAbgerechnet.IsChecked)
                {
                    parameter.satz.listStrParamListe.Add("Abgerechnete Aufträge");
                    sb.Append(QuadaRix.SQL.Class_Sql_AuftragAllg.getSqlAuftragAbgerechnet(strAftTabName));
                    bWhereInitialized = true;
                }
                else
                {
                    if ((Boolean)this.rdAftOffene.IsChecked)
                    {
                        parameter.satz.listStrParamListe.Add("Offene Aufträge");
                        sb.Append(QuadaRix.SQL.Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strAftTabName));
                        bWhereInitialized = true;
                    }
                    else
                    {
                        // With neither status button checked there is no status condition, so
                        // bWhereInitialized stays false and the next condition follows WHERE
                        // without AND.
                        parameter.satz.listStrParamListe.Add("Offene und abgerechnete Aufträge");
                    }
                }

                // Summierung nach Auftrag
                if (parameter.satz.BSummePerAuftrag)
                {
                    parameter.satz.listStrParamListe.Add("Summe nach Auftrags-Nr.");
                }
                else
                {
                    parameter.satz.listStrParamListe.Add("Summe nach Arbeitsgang im Auftrag");
                }
                // Auftrag im Zeitraum 
                if ((Boolean)this.chkAftImZeitraum.IsChecked)
                {
                    if (bWhereInitialized)
                    {
                        sb.Append(" AND ");
                    }
                    // The order-date bounds are cast from the pickers' nullable SelectedDate
                    // values.
                    sb.Append(QuadaRix.SQL.Class_Sql_AuftragAllg.getSqlWhereAuftragsDatum(strAftTabName, (DateTime)this.tbDpAuftAbDatum.SelectedDate, (DateTime)this.tbDpAuftBisDatum.SelectedDate));
                    bWhereInitialized = true;
                    parameter.satz.listStrParamListe.Add("Datum Aufträge von/bis: " 
                        + ((DateTime)this.tbDpAuftAbDatum.SelectedDate).ToShortDateString()
                        + " - "
                        + ((DateTime)this.tbDpAuftBisDatum.SelectedDate).ToShortDateString());
                }

                // Datum
                if (bWhereInitialized)
                {
                    sb.Append(" AND ");
                }
                // With no status or order-date filter, e.g. all orders and no order range, this
                // hour-sheet date condition directly follows WHERE.
                sb.Append(QuadaRix.SQL.Class_Sql_StdZettel.getSqlWhereStdDatum(parameter.satz.DtDatumVon, parameter.satz.DtDatumBis));
                // From here on bWhereInitialized is always true, so the employee condition is
                // always joined with AND.
                bWhereInitialized = true;

                // -- Where Mitarbeiter
                if (bWhereInitialized)
                {
                    sb.Append(" AND ");
                }
                // Turns the list built by myMitarbeiterListeErstellen into the employee-number
                // condition; validation has already required at least one employee.
                sb.Append(QuadaRix.SQL.Class_Sql_StdMitarbeiter.getSqlWhere_MaNrList(ref parameter.satz.lstMitarbeiterListe));

                // The bracket is opened exactly when at least one category is checked, the case in
                // which bOr ends up true, so the closing bracket below matches it. With no
                // category checked, no work-step filter is applied. With only chkProduktiv and
                // chkAdministrativ checked, the result is "AND (<produktiv range> OR
                // <administrativ range> )".
                if ((Boolean)chkProduktiv.IsChecked || (Boolean)chkAbwesend.IsChecked || (Boolean)chkAdministrativ.IsChecked || (Boolean)chkUnprodAnwesend.IsChecked)
                {
                    sb.Append(" AND (");
                }

                // Marks that a range is already inside the bracket, so later ranges are prefixed
                // with OR.
                Boolean bOr = false;

                ClassKostenstelle.Abeitsgang_von_bis sAbeitsgang_von_bis;

                // --- Where produktiv ---------------------------
                if ((Boolean)chkProduktiv.IsChecked)
                {
                    sAbeitsgang_von_bis = ClassKostenstelle.getArbeitsgang_von_bis(ClassKostenstelle.Arbeitsgang_Typ.e_Produktiv);

                    sb.Append(QuadaRix.SQL.Class_Sql_StdZettel.getSqlWhereArbeitsgangVonBis(sAbeitsgang_von_bis));
                    bOr = true;

                    parameter.satz.listStrParamListe.Add(strTxtUnprodAbw);
                }
                // --- Where Unproduktiv abwesend ---------------------------
                if ((Boolean)chkAbwesend.IsChecked)
                {
                    if (bOr) { sb.Append(" OR "); }

                    sAbeitsgang_von_bis = ClassKostenstelle.getArbeitsgang_von_bis(ClassKostenstelle.Arbeitsgang_Typ.e_Unproduktiv_abwesend);

                    sb.Append(QuadaRix.SQL.Class_Sql_StdZettel.getSqlWhereArbeitsgangVonBis(sAbeitsgang_von_bis));
                    bOr = true;

                    parameter.satz.listStrParamListe.Add(strTxtProduktiv);
                }

                // --- Where Administrativ ---------------------------
                if ((Boolean)chkAdministrativ.IsChecked)
                {
                    if (bOr) { sb.Append(" OR "); }

                    sAbeitsgang_von_bis = ClassKostenstelle.getArbeitsgang_von_bis(ClassKostenstelle.Arbeitsgang_Typ.e_Administrativ);

                    sb.Append(QuadaRix.SQL.Class_Sql_StdZettel.getSqlWhereArbeitsgangVonBis(sAbeitsgang_von_bis));
                    bOr = true;

                    parameter.satz.listStrParamListe.Add(strTxtAdm);
                }

                // --- Where Unproduktiv ---------------------------
                if ((Boolean)chkUnprodAnwesend.IsChecked)
                {
                    if (bOr) { sb.Append(" OR "); }

                    sAbeitsgang_von_bis = ClassKostenstelle.getArbeitsgang_von_bis(ClassKostenstelle.Arbeitsgang_Typ.e_Unproduktiv_anwesend);

                    sb.Append(QuadaRix.SQL.Class_Sql_StdZettel.getSqlWhereArbeitsgangVonBis(sAbeitsgang_von_bis));
                    bOr = true;

                    parameter.satz.listStrParamListe.Add(strTxtUnprodAnw);
                }

                parameter.satz.listStrParamListe.Add(" ");
                // After the categories, the summary lists every selected employee by name.
                parameter.satz.listStrParamListe.Add("Mitarbeiter:");

                foreach (ClassBericht_Parameter.s_Mitarbeiter_Nr_Name mitarbeiter in parameter.satz.lstMitarbeiterListe)
                {
                    parameter.satz.listStrParamListe.Add(mitarbeiter.strName);
                }
                // bOr is true exactly when the opening bracket was written.
                if (bOr)
                {
                    sb.Append(" ) ");
                }

                // --- Group by ---------------------------
                if (parameter.satz.BSummePerAuftrag)
                {
                    // Groups and sorts by order number, order description and employee number; the
                    // non-summed variant adds TKst.KstBez so hours are split per work step within
                    // each order.
                    sb.Append(QuadaRix.SQL.Class_Sql_common.get_group_by("StdZtl.DZtAftNr", strAftTabName + ".AftBz", "StdZtl.HZtMaNr"));
                    sb.Append(QuadaRix.SQL.Class_Sql_common.getSqlAscendingOrder("StdZtl.DZtAftNr", strAftTabName + ".AftBz", "StdZtl.HZtMaNr"));
                }
                else
                {
                    sb.Append(QuadaRix.SQL.Class_Sql_common.get_group_by("StdZtl.DZtAftNr", strAftTabName + ".AftBz", "TKst.KstBez", "StdZtl.HZtMaNr"));
                    sb.Append(QuadaRix.SQL.Class_Sql_common.getSqlAscendingOrder("StdZtl.DZtAftNr", strAftTabName + ".AftBz", "TKst.KstBez", "StdZtl.HZtMaNr"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so the handler in myShowBericht shows the message and the
                // viewers are not updated.
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        #endregion

        #region Drucken

        /// <summary>
        /// Disables print and preview first and re-enables them only when ClassStaticParam returns
        /// a document, so they stay disabled if none is returned.
        /// </summary>
        private System.Windows.Documents.FlowDocument myGetFlowDocument(Boolean bShowPageNr)
        {
            this.btnPrint.IsEnabled = false;
            this.lnkDruckansicht.IsEnabled = false;

            this.myFlowDoc = ClassStaticParam.getFlowDocument();

            if (this.myFlowDoc != null)
            {
                this.btnPrint.IsEnabled = true;
                this.lnkDruckansicht.IsEnabled = true;
                // A column width larger than the page width keeps the FlowDocument in a single
                // column instead of splitting its content into columns.
                this.myFlowDoc.ColumnWidth = 9999d;
            }
            return this.myFlowDoc;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            this.mySendBerichtToPrinter();
        }

        /// <summary>
        /// Repeats the more-than-13-columns warning used by the preview, then asks
        /// ClassPrintFlowDocument for the page size and applies it before printing. Errors are
        /// shown but not logged, and the cursor is reset in finally.
        /// </summary>
        private void mySendBerichtToPrinter()
        {
            try
            {
                if (this.myFlowDoc.Blocks.FirstBlock is System.Windows.Documents.Table tb)
                {
                    int iAnzaSpalten = tb.Columns.Count;
                    if (iAnzaSpalten > 13)
                    {
                        if (MessageBox.Show(new ClassFm().myGetMsg(ClassFm.enumMsg.Zu_viele_MA_zum_Druck), "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                }

                this.myDocPanel.Cursor = Cursors.Wait;

                QuadaRix.Allgemein.ClassPrintFlowDocument myPrint = new QuadaRix.Allgemein.ClassPrintFlowDocument(this.myFlowDoc);

                double dPageWidth;
                double dPageHeight;
                // myGetPageSize returns height before width. Both are copied onto the shared
                // document, which is the same object the viewer displays.
                myPrint.myGetPageSize(out dPageHeight, out dPageWidth);

                this.myFlowDoc.PageHeight = dPageHeight;
                this.myFlowDoc.PageWidth = dPageWidth;

                myPrint.doSendBerichtToPrinter();
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
            finally
            {
                this.myDocPanel.Cursor = Cursors.Arrow;
            }
        }

        #endregion

        private void PageBerichtStdAuftragMa_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            MainWindow mainWindow = (MainWindow)Window.GetWindow(this);
            // Fits the page to the main window: its height minus the ribbon's height minus a fixed
            // 43. The cast requires the hosting window to be MainWindow.
            this.Height = mainWindow.ActualHeight - mainWindow.Ribbon.ActualHeight - 43;
            e.Handled = true;
        }

        #region chkDatum_Checked

        // Ausgewähltes Datum Monats- bzw. Zeitraumsuche

        private void mySetMothSelection(Boolean bSetMonthSelection)
        {
            // Month mode and range mode exclude each other: either the month calendar or the two
            // range pickers are enabled, never both.
            if (bSetMonthSelection)
            {
                dtStdVon.IsEnabled = false;
                dtStdBis.IsEnabled = false;
                tbCalender_MM_JJ.IsEnabled = true;
            }
            else
            {
                dtStdVon.IsEnabled = true;
                dtStdBis.IsEnabled = true;
                tbCalender_MM_JJ.IsEnabled = false;
            }
        }

        private void chkDatúm_Checked(object sender, RoutedEventArgs e)
        {
            // Only the bis date is defaulted to today; the von date is left as it is, and
            // validation requires both.
            if (this.dtStdBis.SelectedDate == null)
            {
                this.dtStdBis.SelectedDate = DateTime.Now;
            }
            this.mySetMothSelection(false);
        }

        private void chkDatum_Unchecked(object sender, RoutedEventArgs e)
        {
            this.mySetMothSelection(true);
        }

        #endregion

        #region cbMehrereMa

        /// <summary>
        /// Each selected entry's key becomes the employee name, and its value, converted with
        /// Convert.ToInt64, becomes the employee number. ToList iterates over a copy of the
        /// entries. A conversion error is logged and rethrown to myBerichtErstellen.
        /// </summary>
        private void myMitarbeiterListeErstellen(out List<ClassBericht_Parameter.s_Mitarbeiter_Nr_Name> lMaNrList)
        {
            // The out list is created before the try, so the caller's field already holds a fresh
            // list even if a conversion fails.
            lMaNrList = new List<ClassBericht_Parameter.s_Mitarbeiter_Nr_Name>();
            try
            {
                foreach (var kvp in ((Dictionary<string, object>)this.cbMehrereMa.SelectedItems).ToList())
                {
                    ClassBericht_Parameter.s_Mitarbeiter_Nr_Name ma;
                    ma = new ClassBericht_Parameter.s_Mitarbeiter_Nr_Name();

                    ma.lMaNr = Convert.ToInt64(kvp.Value);
                    ma.strName = kvp.Key;

                    lMaNrList.Add(ma);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        #endregion

        #region chkUnproduktiv
        // Wenn klick auf chkUnproduktiv, alle drei abhängigen Optionen einschalten
        private void chkUnproduktiv_Click(object sender, RoutedEventArgs e)
        {
            // Checking the master box checks all three sub-options. Their Checked handlers may
            // already have moved the counter, so it is then set to 3 outright to match three
            // checked boxes.
            if ((Boolean)chkUnproduktiv.IsChecked)
            {
                this.chkAbwesend.IsChecked = true;
                this.chkAdministrativ.IsChecked = true;
                this.chkUnprodAnwesend.IsChecked = true;

                this.iUnprodChkCnt = 3;
            }
        }

        // Wenn chkUnproduktiv ausgeschaltet wird, alle drei abhängigen Optionen ausschalten
        private void chkUnproduktiv_Unchecked(object sender, RoutedEventArgs e)
        {
            // Clears all three sub-options and resets the counter to 0, whatever their Unchecked
            // handlers have already subtracted.
            this.chkAbwesend.IsChecked = false;
            this.chkAdministrativ.IsChecked = false;
            this.chkUnprodAnwesend.IsChecked = false;

            this.iUnprodChkCnt = 0;
        }

        // Wert für Bericht Offene Aufträge in den "Sonstige Funkttionen" - "Einstellungen" speichern
        private void rdSummeAuftrag_Checked(object sender, RoutedEventArgs e)
        {
            // parameter is created after InitializeComponent, so a Checked event raised while the
            // page's controls are being built arrives with parameter still null and is ignored.
            if (this.parameter == null) { return; }
            this.parameter.satz.BSummePerAuftrag = true;

            // Saved as "1" or "0" and read back by myInit through doGetBooleanValue.
            ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtMaStdOffeneAftSummeAFtNr, "1");
        }

        private void rdSummeAuftragKst_Checked(object sender, RoutedEventArgs e)
        {
            if (this.parameter == null) { return; }
            this.parameter.satz.BSummePerAuftrag = false;


            ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtMaStdOffeneAftSummeAFtNr, "0");
        }

        // Allgemeine Behandlung von chkUnproduktiv nach dem Eintabelltragen
        private void chkAbwesend_Checked(object sender, RoutedEventArgs e)
        {
            this.myModifyUnprodBox(1);
        }

        private void chkAdministrativ_Checked(object sender, RoutedEventArgs e)
        {
            this.myModifyUnprodBox(1);
        }

        private void chkUnprodAnwesend_Checked(object sender, RoutedEventArgs e)
        {
            this.myModifyUnprodBox(1);
        }



        private void chkAbwesend_Unchecked(object sender, RoutedEventArgs e)
        {
            this.myModifyUnprodBox(-1);
        }

        private void chkAdministrativ_Unchecked(object sender, RoutedEventArgs e)
        {
            this.myModifyUnprodBox(-1);
        }

        private void chkUnprodAnwesend_Unchecked(object sender, RoutedEventArgs e)
        {
            this.myModifyUnprodBox(-1);
        }

        // Zähler der unproduktiven Optionen ändern und chkUnproduktiv anpassen
        private void myModifyUnprodBox(int iEins)
        {
            // The counter moves by +1 or −1 for each sub-option change. At 0 the master box is
            // cleared and enabled again; at any other value it is checked and disabled, so it
            // cannot be unchecked while a sub-option is on. With two sub-options checked (2),
            // unchecking one gives 1 and the master stays checked and disabled; unchecking the
            // other gives 0, and the master is unchecked and enabled.
            this.iUnprodChkCnt += iEins;
            if (this.iUnprodChkCnt == 0)
            {
                this.chkUnproduktiv.IsChecked = false;
                this.chkUnproduktiv.IsEnabled = true;
            }
            else
            {
                this.chkUnproduktiv.IsChecked = true;
                this.chkUnproduktiv.IsEnabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Shows the licence-request message and then opens the offer web page with Process.Start.
        /// </summary>
        private void myAngebotAnfordern()
        {
           
            ClassFm myLib = new ClassFm();
            ClassStaticMsg.doMessage(myLib.myGetMsg(ClassFm.enumMsg.LizenzAnfordern), "Hinweis");
            Process.Start("https://vendor.example/neue-auswertung-fuer-die-zeitwirtschaft-mitarbeiter-stunden-je-arbeitsgang/");
        }

        private void chkAftImZeitraum_Checked(object sender, RoutedEventArgs e)
        {
            // Fills empty order-range dates with the last year: ab one year before today and bis
            // today. Dates already chosen are kept.
            if (this.tbDpAuftAbDatum.SelectedDate == null)
            {
                this.tbDpAuftAbDatum.SelectedDate = DateTime.Now.AddYears(-1);
            }
            if (this.tbDpAuftBisDatum.SelectedDate == null)
            {
                this.tbDpAuftBisDatum.SelectedDate = DateTime.Now;
            }

            this.tbDpAuftAbDatum.IsEnabled = true;
            this.tbDpAuftBisDatum.IsEnabled = true;
        }

        private void chkAftImZeitraum_Unchecked(object sender, RoutedEventArgs e)
        {
            // Disabling keeps the chosen dates; they are only used while chkAftImZeitraum is
            // checked.
            this.tbDpAuftAbDatum.IsEnabled = false;
            this.tbDpAuftBisDatum.IsEnabled = false;
        }

        private void rdAftAlle_Checked(object sender, RoutedEventArgs e)
        {
            // The saved strings must match the cases in myInit's switch for the choice to be
            // restored.
            ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtMaStd_SelektionAuft, "alle");
        }

        private void rdAftOffene_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtMaStd_SelektionAuft, "offene");
        }

        private void rdAftAbgerechnet_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtMaStd_SelektionAuft, "abgerechnet");
        }

        private void rdStdBrutto_Checked(object sender, RoutedEventArgs e)
        {
            // Brutto is saved as "1" and Netto as "0"; myInit checks rdStdBrutto when the setting
            // reads true.
            ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtMaStd_StdBewertet, "1");
        }

        private void rdStdNetto_Checked(object sender, RoutedEventArgs e)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtMaStd_StdBewertet, "0");
        }
    }
}
