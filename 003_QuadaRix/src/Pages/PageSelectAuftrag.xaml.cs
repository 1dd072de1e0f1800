/*
 * The user picks an order, a sort and an optional date range. The page then builds a
 * ClassBericht_Parameter holding the report's SQL queries and hands it to ClassStaticParam. The
 * FlowDocument it produces is shown in myDocReader. The title passed to the constructor is
 * compared against ClassTexte.enumTitle to choose between the Regienachweis select and the
 * Stundennachweis select. The order list merges orders and sub-orders, plus parent orders if that
 * box is ticked. myFlowDoc is shared by the display, printing and the print preview.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using gh_lib;
using QuadaRix.Berichte;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix.Pages
{
    /// <summary>
    /// Auftrag wählen für Stundennachweis oder Regienachweis; der Titel des Berichts
    /// (ClassTexte.enumTitle) bestimmt, welcher Bericht erstellt wird.
    /// </summary>
    public partial class PageSelectAuftrag : Page
    {
        #region PRIVATE
        /// <summary>
        /// Set once in the constructor. It is passed to the parameter and decides which select
        /// myGetSelect builds.
        /// </summary>
        private string strTitelBericht;
        /// <summary>
        /// The last document built. It stays null until a report exists, and the print buttons are
        /// enabled only when it is not null.
        /// </summary>
        private FlowDocument myFlowDoc;
        private ClassFm myMsg = new ClassFm();

        /// <summary>
        /// Anzeige der Sortierung in cbSortierung, in der Reihenfolge der Einträge.
        /// </summary>
        private readonly ClassBericht_Parameter.e_sort_std_nachweis[] arrSortierung =
        {
            ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_datum,
            ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_monat,
            ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_arbgang,
            ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_mitarbeiter
        };
        #endregion

        #region init

        public PageSelectAuftrag(string strTitelBericht)
        {
            InitializeComponent();

            this.strTitelBericht = strTitelBericht;
            this.Title = strTitelBericht;
            this.expanderBericht.Header = strTitelBericht;
            lnkDruckansicht.Click += Druckansicht_Click;
        }

        private void PageAuftragNachweis_Loaded(object sender, RoutedEventArgs e)
        {
            // The order of these texts must match arrSortierung, because mySetParamNachweis maps
            // SelectedIndex into that array.
            cbSortierung.ItemsSource = new string[] { "Datum", "Monat", "Arbeitsgang", "Mitarbeiter" };
            cbSortierung.SelectedIndex = 0;
            // The default range runs from the first of the current month to today. On 17 March,
            // for example, it is 1 March to 17 March.
            dpDatumVon.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            dpDatumBis.SelectedDate = DateTime.Now.Date;
            myLoadComboBoxAuftrag();
            cbAuftrag.Focus();
        }

        /// <summary>
        /// Aufträge und Unteraufträge mit Kundennamen, auf Wunsch auch die Oberaufträge.
        /// </summary>
        private void myLoadComboBoxAuftrag()
        {
            try
            {
                ClassMyLib myLib = new ClassMyLib();
                OleDbConnection myConn = ClassStaticDB.getConnection();
                // All queries share one connection. The column names AftNr, KndNNm and KndVNm are
                // read below, so each query must return them.
                DataTable dt = myLib.doFillDataTable(myConn,
                                    Class_Sql_common.get_qry_ComboBox_StdNachweis(Class_Sql_AuftragAllg.kTAB_AUFTRAG));
                // Merge appends the sub-order rows to the same table, so both kinds appear in one
                // list.
                dt.Merge(myLib.doFillDataTable(myConn,
                                    Class_Sql_common.get_qry_ComboBox_StdNachweis(Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG)));
                // Parent orders are added only when the box is ticked. Clicking the box reloads
                // the whole list.
                if (cbOberAuftrag.IsChecked == true)
                {
                    dt.Merge(myLib.doFillDataTable(myConn, Class_Sql_common.get_qry_ComboBox_StdNachweisOberAft()));
                }
                ClassStaticDB.closeConnection();

                List<KeyValuePair<string, string>> listAuftraege = new List<KeyValuePair<string, string>>();
                // The DataView sorts the merged rows by AftNr, so the three sources appear in one
                // order.
                foreach (DataRowView row in new DataView(dt, string.Empty, "AftNr", DataViewRowState.CurrentRows))
                {
                    string strAftNr = row["AftNr"].ToString();
                    // The key is the bare order number, and the display adds the customer's names.
                    // Order 100 with names X and Y shows as "100  X, Y".
                    listAuftraege.Add(new KeyValuePair<string, string>(strAftNr,
                                         strAftNr + "  " + row["KndNNm"].ToString().Trim() + ", " + row["KndVNm"].ToString().Trim()));
                }
                dt.Dispose();
                cbAuftrag.ItemsSource = listAuftraege;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }

        private void cbOberAuftrag_Click(object sender, RoutedEventArgs e)
        {
            myLoadComboBoxAuftrag();
        }

        #endregion init

        #region Report

        /// <summary>
        /// Gewählte Auftrags-Nr.; eine getippte Eingabe gilt bis zum ersten Leerzeichen.
        /// </summary>
        private string myGetAuftNr()
        {
            // SelectedValue is null when the user typed instead of choosing from the list.
            if (cbAuftrag.SelectedValue != null)
            {
                return cbAuftrag.SelectedValue.ToString();
            }
            // A typed "100  X, Y" gives "100". Empty text gives an empty string, which the
            // validation rejects.
            return cbAuftrag.Text.Trim().Split(' ')[0];
        }

        private bool myValidateBeforeShowBericht()
        {
            if (string.IsNullOrWhiteSpace(myGetAuftNr()))
            {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Auftrag");
                cbAuftrag.Focus();
                return false;
            }
            // The dates are checked only when the date range box is ticked; otherwise they are
            // ignored.
            if (cbZeitraum.IsChecked == true)
            {
                if (!dpDatumVon.SelectedDate.HasValue || !dpDatumBis.SelectedDate.HasValue)
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Zeitraum");
                    return false;
                }
                // Equal dates pass, so a range of a single day is allowed.
                if (dpDatumVon.SelectedDate.Value > dpDatumBis.SelectedDate.Value)
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Zeitraum");
                    return false;
                }
            }
            return true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!this.myValidateBeforeShowBericht())
                return;

            try
            {
                this.myDocPanel.Cursor = Cursors.Wait;
                // The expander folds away so the report gets the room.
                this.expanderBericht.IsExpanded = false;

                ClassBericht_Parameter Param = mySetParamNachweis();

                // ClassStaticParam gets the parameter here, before getFlowDocument reads the
                // finished report from it below.
                ClassStaticParam.doInitBerichtAllgemein(ref Param);

                this.myDocReader.Document = this.myGetFlowDocument();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
            finally
            {
                this.myDocPanel.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Abfragen des Berichts: Oberauftrag über TOberAuftragDtl (Aufträge und Unteraufträge),
        /// Unterauftrag allein aus TUnterAft, sonst der Auftrag und seine Unteraufträge.
        /// </summary>
        private ClassBericht_Parameter mySetParamNachweis()
        {
            ClassBericht_Parameter sRet = new ClassBericht_Parameter(strTitelBericht);
            // Math.Max maps an index of -1 (no selection) to the first entry, which is the date
            // sort.
            ClassBericht_Parameter.e_sort_std_nachweis eSortierung = arrSortierung[Math.Max(0, cbSortierung.SelectedIndex)];
            string strAuftNr = myGetAuftNr();
            string strTAft = Class_Sql_AuftragAllg.kTAB_AUFTRAG;
            string strTUnterAft = Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG;
            string strWhereDatum = string.Empty;

            sRet.satz.StrAuftNr = strAuftNr;
            sRet.satz.EStdNachweis_Sortierung = eSortierung;
            // Lines describing the chosen parameters. The date range line is added below when a
            // range is used.
            sRet.satz.listStrParamListe = new List<string> { "Auftrag: " + strAuftNr, "Summen je: " + cbSortierung.Text };

            if (cbZeitraum.IsChecked == true)
            {
                ClassMyLib myLib = new ClassMyLib();
                sRet.satz.DtDatumVon = dpDatumVon.SelectedDate.Value;
                sRet.satz.DtDatumBis = dpDatumBis.SelectedDate.Value;
                // The date filter is appended with AND to each order condition. doGetDbDate turns
                // both dates into the database's date format.
                strWhereDatum = " AND " + Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_DatumStdZtl(
                                    myLib.doGetDbDate(sRet.satz.DtDatumVon), myLib.doGetDbDate(sRet.satz.DtDatumBis));
                sRet.satz.listStrParamListe.Add("Zeitraum: " + sRet.satz.DtDatumVon.ToShortDateString() + " bis " + sRet.satz.DtDatumBis.ToShortDateString());
            }

            // Parent order: both tables are filtered by the parent order number, with
            // bIstOberAuftrag set to true.
            if (ClassAuftrag.isOberAuftragNr(strAuftNr))
            {
                string strWhere = Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_auftNr(Class_Sql_OberAuftragDtl.kFLD_OberAftNr, strAuftNr);
                sRet.satz.StrQryBericht_TAft = myGetSelect(strTAft, true, strWhere + strWhereDatum, eSortierung);
                sRet.satz.StrQryBericht_TUnterAft = myGetSelect(strTUnterAft, true, strWhere + strWhereDatum, eSortierung);
            }
            else if (strAuftNr.Contains(ClassKonstanten.kTRENNZ_UNTERAUFT))
            {
                string strWhere = Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_auftNr(Class_Sql_UnterAuftrag.kFLD_AftNr, strAuftNr);
                sRet.satz.StrQryBericht_TAft = myGetSelect(strTUnterAft, false, strWhere + strWhereDatum, eSortierung);
            }
            else
            {
                // Main order: its own rows are selected by AftNr.
                string strWhere = Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_auftNr(Class_Sql_AuftragAllg.kFLD_AftNr, strAuftNr);
                sRet.satz.StrQryBericht_TAft = myGetSelect(strTAft, false, strWhere + strWhereDatum, eSortierung);
                // The second query takes the order's sub-orders by their main order number
                // (HauptAftNr).
                strWhere = Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_auftNr(Class_Sql_UnterAuftrag.kFLD_HauptAftNr, strAuftNr);
                sRet.satz.StrQryBericht_TUnterAft = myGetSelect(strTUnterAft, false, strWhere + strWhereDatum, eSortierung);
            }

            return sRet;
        }

        /// <summary>
        /// Select des Berichts mit Bedingung; sortiert nach dem Summenmerkmal, denn der Bericht
        /// summiert aufeinanderfolgende Zeilen.
        /// </summary>
        private string myGetSelect(string strAftTabName, bool bIstOberAuftrag, string strWhere,
                                   ClassBericht_Parameter.e_sort_std_nachweis eSortierung)
        {
            StringBuilder sb = new StringBuilder();
            // Regienachweis is recognised by the enum name. Every other title builds the
            // Stundennachweis.
            if (ClassTexte.enumTitle.Regienachweis.ToString().Equals(strTitelBericht))
                sb.Append(Class_Sql_Bericht_RegieNachweis.get_Select_RegieNachweis(strAftTabName, bIstOberAuftrag));
            else
                sb.Append(Class_Sql_Bericht_StdNachweis.get_Select_StdNachweis(strAftTabName, bIstOberAuftrag));

            // strWhere must not be empty. mySetParamNachweis always passes an order condition.
            sb.Append(" WHERE ").Append(strWhere);

            switch (eSortierung)
            {
                case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_arbgang:
                    sb.Append(Class_Sql_common.getSqlAscendingOrder("TKst.KstBez", "StdZtl.HZtDt"));
                    break;
                case ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_mitarbeiter:
                    sb.Append(Class_Sql_common.getSqlAscendingOrder("TMa.MaNNm", "TMa.MaVNm", "StdZtl.HZtDt"));
                    break;
                // The date sort and the month sort both land here: by date, then by the employee's
                // last and first name.
                default:
                    sb.Append(Class_Sql_common.getSqlAscendingOrder("StdZtl.HZtDt", "TMa.MaNNm", "TMa.MaVNm"));
                    break;
            }
            return sb.ToString();
        }

        private FlowDocument myGetFlowDocument()
        {
            // Both print actions are disabled first, so a failed build leaves no stale document to
            // print.
            this.btnPrint.IsEnabled = false;
            this.lnkDruckansicht.IsEnabled = false;

            myFlowDoc = ClassStaticParam.getFlowDocument();

            if (myFlowDoc != null)
            {
                this.btnPrint.IsEnabled = true;
                this.lnkDruckansicht.IsEnabled = true;
                // A column width this large keeps the reader at one column across the full width.
                myFlowDoc.ColumnWidth = 9999;
            }

            return myFlowDoc;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.myDocPanel.Cursor = Cursors.Wait;
                // Prints the document last built. The button is enabled only when that document is
                // not null.
                QuadaRix.Allgemein.ClassPrintFlowDocument print = new QuadaRix.Allgemein.ClassPrintFlowDocument(myFlowDoc);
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
        }

        private void Druckansicht_Click(object sender, RoutedEventArgs e)
        {
            this.myDocPanel.Cursor = Cursors.Wait;

            // GetTempFileName creates an empty file. It is deleted after the preview closes, and a
            // failed delete is ignored.
            string strTmpFileName = System.IO.Path.GetTempFileName();
            WinDlgBerichtPrint Bericht = new WinDlgBerichtPrint(ref myFlowDoc, ClassStaticParam.getNameBericht(), strTmpFileName);
            Bericht.ShowDialog();

            // After the preview dialog, the reader goes back to scroll mode.
            myDocReader.ViewingMode = FlowDocumentReaderViewingMode.Scroll;

            try
            {
                System.IO.File.Delete(strTmpFileName);
            }
            catch (Exception)
            { }
            finally
            {
                this.myDocPanel.Cursor = Cursors.Arrow;
            }
        }

        private void PageAuftragNachweis_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The page takes the window's height minus the ribbon and the bottom bar. The cast
            // requires the page to be hosted in MainWindow.
            MainWindow Parent = (MainWindow)Window.GetWindow(this);

            this.Height = Parent.ActualHeight -
                          Parent.Ribbon.ActualHeight -
                          this.myDockBottom.ActualHeight;
        }
        #endregion Report
    }
}
