/*
 * A WPF page for creating or editing employee master records, with a data grid listing employees
 * beside the entry form. The constructor flag fixes the mode; the Loaded handler fills the
 * DataTable dtMa, wraps it in the DataView dvMa bound to the grid, and prepares the form. Saving,
 * by button or Ctrl+Return, runs mySpeichern, then myAnlegen or myAendern. Each of those runs
 * myValidateBeforeUpdate and myCopyWindowToSatz, writes through ClassMitarbeiter, and then updates
 * dtMa so the grid matches without a full reload. Clicking a grid row or leaving the number field
 * loads a record into the form through myPageShow, and the name filter works only on
 * dvMa.RowFilter.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuadaRix.db;
using gh_lib;
using QuadaRix.SQL;

namespace QuadaRix.Pages {
    public partial class PageMitarbeiter : Page {

        #region member
        /// <summary>
        /// myLib fills DataTables from SQL and converts strings to integers; myMsg returns message
        /// texts chosen by a ClassFm.enumMsg key.
        /// </summary>
        private ClassMyLib myLib = new ClassMyLib();
        private ClassFm myMsg = new ClassFm();

        // Parameter des Pagesaufrufs
        private bool bParamMaNeu = true;
        /// <summary>
        /// Group box headers; Mitarbeiter_Loaded picks one of them from bParamMaNeu.
        /// </summary>
        private const string kMITARBEITER_NEU = "Mitarbeiter neu";
        private const string kMITARBEITER_AENDERN = "Mitarbeiter ändern";

        /// <summary>
        /// Rows shown in the grid. myLoadDataGrid replaces this table on each reload and gives it
        /// MaNr as primary key, which myUpdateDataGrid needs for Rows.Find; myInsertDataGrid adds
        /// new rows to it.
        /// </summary>
        private DataTable dtMa;
        /// <summary>
        /// Sorted and filtered view over dtMa that is bound to the grid; it is created in
        /// myLoadDataGrid, and the filter methods write its RowFilter.
        /// </summary>
        private DataView dvMa;

        /// <summary>
        /// Placeholder stored for a missing date; myPageShow treats a stored date with the same
        /// short date string as empty.
        /// </summary>
        private DateTime myEmptyDate = ClassTool.doGetEmptyDate();

        // Defaultvalues
        private const byte btDefaultZeitFaktor = 1;
        /// <summary>
        /// Default weekly working hours put into a blank form.
        /// </summary>
        private const byte btDefaultWAZ = 40;
        /// <summary>
        /// Upper bound for weekly hours: 7 days × 24 hours = 168; myCopyWindowToSatz rejects larger
        /// values.
        /// </summary>
        private const byte btMaxWochenStunden = 168;

        #endregion

        /// <summary>
        /// Set as the page DataContext in the constructor.
        /// </summary>
        private ValidateMa ma = new ValidateMa();

        /// <summary>
        /// bMaNeu true means create mode and false means edit mode; Loaded, mySpeichern and
        /// tbMaNr_LostFocus read the stored value.
        /// </summary>
        public PageMitarbeiter(bool bMaNeu) {

            bParamMaNeu = bMaNeu;

            InitializeComponent();
            // Set page data context.
            DataContext = ma;
        }


        /// <summary>
        /// Create path: validate the form, copy it into a record, refuse a number that already
        /// exists, insert, then add the row to the grid and reset the form for the next entry. Each
        /// failure shows a message and returns before any later step.
        /// </summary>
        private void myAnlegen() {

            if (myValidateBeforeUpdate() == false) {
                return;
            }

            Class_Sql_Mitarbeiter.s_satz mitarbeiter_neu = new Class_Sql_Mitarbeiter.s_satz();
            // Passed by ref to myInsert; the initial instance gives ex.Message a value even if the
            // call does not replace it.
            Exception ex = new Exception();

            if (myCopyWindowToSatz(ref mitarbeiter_neu) == false) {
                // If the number failed to parse, lMaNr is still 0 here, so the message ends in 0.
                string text = myMsg.myGetMsg(ClassFm.enumMsg.keine_Aenderung) + mitarbeiter_neu.keyMa.lMaNr.ToString();
                ClassStaticMsg.doMessage(text, myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch));
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, text);
                return;
            }

            ClassMitarbeiter mMa = new ClassMitarbeiter();
            // A count above zero means a record with this number is already stored, so nothing is
            // inserted.
            if (mMa.myChkDuplicateKey(ref mitarbeiter_neu) > 0) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mitarbeiter_vorhanden));
                return;
            }

            if (mMa.myInsert(ref mitarbeiter_neu, ref ex) != ClassMyLib.myRC.myRCInsertOK) {
                string text = "Fehler beim Insert in der Tabelle TMa";
                ClassStaticMsg.doMessage(ex.Message, text);
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return;
            }

            // update auch in datatable
            myInsertDataGrid(ref mitarbeiter_neu);

            // myPageNeu clears the status bar, so the status texts are written after it.
            myPageNeu();
            statusbar_left.Text = "OK";
            statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Satz_angelegt);
            statusbar_right.Text = "- Ma-Nr. " + mitarbeiter_neu.keyMa.lMaNr.ToString();
        }


        /// <summary>
        /// Edit path. It runs the same steps as myAnlegen, but the record must already exist.
        /// Afterwards the form is only cleared, without proposing a new number or resetting the
        /// grid filter, and the matching grid row is changed in place.
        /// </summary>
        private void myAendern() {

            if (myValidateBeforeUpdate() == false) {
                return;
            }

            Class_Sql_Mitarbeiter.s_satz mitarbeiter_update = new Class_Sql_Mitarbeiter.s_satz();
            Exception ex = new Exception();

            if (myCopyWindowToSatz(ref mitarbeiter_update) == false) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.keine_Aenderung) + mitarbeiter_update.keyMa.lMaNr.ToString(),
                                   myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch));
                return;
            }

            ClassMitarbeiter mMa = new ClassMitarbeiter();
            // A count of zero means no stored record has this number, so there is nothing to
            // update.
            if (mMa.myChkDuplicateKey(ref mitarbeiter_update) == 0) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mitarbeiter_nicht_vorhanden));
                return;
            }

            if (mMa.myUpdate(ref mitarbeiter_update, ref ex) != ClassMyLib.myRC.myRCOK) {
                ClassStaticMsg.doMessage(ex.Message, "Fehler beim Ändern der SQL-Tabelle TMa");
                return;
            }

            myPageClear();
            statusbar_left.Text = "OK";
            statusbar_middle.Text = myMsg.myGetMsg(ClassFm.enumMsg.Satz_geaendert);
            statusbar_right.Text = "- Ma-Nr. " + mitarbeiter_update.keyMa.lMaNr.ToString();

            // update auch in datatable
            myUpdateDataGrid(ref mitarbeiter_update);
        }


        /// <summary>
        /// Neu angelegten Mitarbeiter (mit Key aus satz) datatable neu einlesen und hinzufügen.
        /// </summary>
        /// <param name="satz"></param>
        private void myInsertDataGrid(ref Class_Sql_Mitarbeiter.s_satz satz) {

            // The new record is read back from the database by its key instead of being built from
            // satz, so the grid row holds the columns as stored.
            string sql = Class_Sql_Mitarbeiter.getSqlQry() + Class_Sql_Mitarbeiter.getSqlWhere(satz.keyMa);
            DataTable dt = myLib.doFillDataTable(ClassStaticDB.getConnection(), sql);
            // The connection is closed right after the fill, as the trailing comment requires.
            ClassStaticDB.closeConnection();    // sonst Lock

            try {
                // Only exactly one returned row is imported; zero or several rows leave the grid
                // unchanged. Any exception from the import is logged and not shown to the user.
                if (dt.Rows.Count == 1) {
                    dtMa.ImportRow(dt.Rows[0]);
                }
            }
            catch (Exception ex) {
                ClassLogger.Log(this.ToString(),
                                System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                "Fehler beim Insert DataGrid" + satz.keyMa.lMaNr.ToString(),
                                ex.Message);
            }

            // ImportRow has copied the values into dtMa, so the temporary table can be disposed.
            dt.Dispose();
        }


        /// <summary>
        /// Copies the form into satz and returns false at the first field that cannot be used,
        /// after showing a message and focusing that field; satz is then only partly filled. For
        /// the date and number fields, blank input becomes the empty date or 0, while text that is
        /// present but cannot be parsed is an error.
        /// </summary>
        private bool myCopyWindowToSatz(ref Class_Sql_Mitarbeiter.s_satz satz) {

            try {
                // Only FormatException is caught here; a number too large for Int32 raises
                // OverflowException, which reaches the catch in mySpeichern.
                satz.keyMa.lMaNr = Int32.Parse(tbMaNr.Text);
            }
            catch (FormatException ex) {
                ClassStaticMsg.doMessage(ex.Message);
                return false;
            }

            satz.strMaAnr = cbAnrede.Text;
            satz.strMaVNm = tbVorname.Text.Trim();
            satz.strMaNNm = tbNachname.Text.Trim();
            satz.strMaStr = tbStrasse.Text.Trim();
            satz.strMaHsNr = tbHausnr.Text.Trim();
            satz.strMaPlz = tbPLZ.Text.Trim();
            satz.strMaOrt = tbOrt.Text.Trim();

            satz.strMaTel1 = tbTelefon.Text.Trim();
            satz.strMaTel2 = tbTelefon2.Text.Trim();
            satz.strMaFax = tbFax.Text.Trim();

            // The web user flag is stored as "J" or as an empty string; myPageShow checks for
            // exactly "J".
            if (chkWebBenutzer.IsChecked == true) {
                satz.MaWebBenutzer = "J";
            }
            else {
                satz.MaWebBenutzer = string.Empty;
            }
            satz.MaMailadrHandwerker = tbMailadrHandwerker.Text.Trim();


            // The birth date is taken from SelectedDate; the other dates below are parsed from the
            // picker text.
            if (tbDpGebDat.SelectedDate.HasValue == false) {
                satz.dtMaGebDt = myEmptyDate;
            }
            else {
                satz.dtMaGebDt = tbDpGebDat.SelectedDate.Value;
            }


            try {
                // Convert.ToDateTime parses with the current culture; blank text silently gives
                // myEmptyDate.
                satz.dtMaEinDt = Convert.ToDateTime(tbDpEinstellDat.Text);
            }
            catch (Exception ex) {
                satz.dtMaEinDt = myEmptyDate;
                if (!string.IsNullOrWhiteSpace(tbDpEinstellDat.Text)) {
                    ClassStaticMsg.doMessage(ex.Message, "Eintrittdatum");
                    tbDpEinstellDat.Focus();
                    return false;
                }
            }

            try {
                satz.dtMaAendDt = Convert.ToDateTime(tbDpAendDat.Text);
            }
            catch (Exception ex) {
                satz.dtMaAendDt = myEmptyDate;
                if (!string.IsNullOrWhiteSpace(tbDpAendDat.Text)) {
                    ClassStaticMsg.doMessage(ex.Message, "Änderungsdatum");
                    tbDpAendDat.Focus();
                    return false;
                }
            }

            try {
                satz.dtMaAusDt = Convert.ToDateTime(tbDpAustrittDat.Text);
            }
            catch (Exception ex) {
                satz.dtMaAusDt = myEmptyDate;
                if (!string.IsNullOrWhiteSpace(tbDpAustrittDat.Text)) {
                    ClassStaticMsg.doMessage(ex.Message, "Austrittdatum");
                    tbDpAustrittDat.Focus();
                    return false;
                }
            }

            try {
                // Dots become commas before parsing with the current culture, so under a
                // comma-decimal culture the input "1.5" becomes "1,5" and parses as 1.5.
                satz.mMaFkt = Decimal.Parse(tbZeitfaktor.Text.Replace('.', ','));
            }
            catch (Exception ex) {
                satz.mMaFkt = 0;
                if (!string.IsNullOrWhiteSpace(tbZeitfaktor.Text)) {
                    ClassStaticMsg.doMessage(ex.Message, "Faktor");
                    tbZeitfaktor.Focus();
                    return false;
                }
            }
            // A factor above 24, for example 25, is rejected even though it parsed.
            if (satz.mMaFkt > 24) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Faktor");
                tbZeitfaktor.Focus();
                return false;
            }

            try {
                // Unlike the factor, this value gets no dot-to-comma replacement. The default 40
                // passes, while 170 exceeds btMaxWochenStunden and is rejected.
                satz.mMaWAZ = Decimal.Parse(tbWoArbzeit.Text);
            }
            catch (Exception ex) {
                satz.mMaWAZ = 0;
                if (!string.IsNullOrWhiteSpace(tbWoArbzeit.Text)) {
                    ClassStaticMsg.doMessage(ex.Message, "Wochenarbeitszeit");
                    tbWoArbzeit.Focus();
                    return false;
                }
            }
            if (satz.mMaWAZ > btMaxWochenStunden) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Wochenarbeitszeit");
                tbWoArbzeit.Focus();
                return false;
            }

            // The status is copied untrimmed.
            satz.strMaStatus = tbStatus.Text;

            return (true);
        }


        /// <summary>
        /// Fills the form from a loaded record. The string fields are trimmed for display. A date
        /// whose short date string equals that of myEmptyDate, so the time of day is ignored,
        /// clears its picker; any other date is written as text for the picker to parse.
        /// </summary>
        private void myPageShow(ref Class_Sql_Mitarbeiter.s_satz ma) {

            tbMaNr.Text = ma.keyMa.lMaNr.ToString();
            cbAnrede.Text = ma.strMaAnr;
            tbVorname.Text = ma.strMaVNm.Trim();
            tbNachname.Text = ma.strMaNNm.Trim();
            tbStrasse.Text = ma.strMaStr.Trim();
            tbHausnr.Text = ma.strMaHsNr.Trim();
            tbPLZ.Text = ma.strMaPlz.Trim();
            tbOrt.Text = ma.strMaOrt.Trim();
            tbTelefon.Text = ma.strMaTel1.Trim();
            tbTelefon2.Text = ma.strMaTel2.Trim();
            tbFax.Text = ma.strMaFax.Trim();

            // Only the exact value "J" checks the box; any other value leaves it unchecked.
            if (ma.MaWebBenutzer.Equals("J")) {
                chkWebBenutzer.IsChecked = true;
            }
            else {
                chkWebBenutzer.IsChecked = false;
            }
            tbMailadrHandwerker.Text = ma.MaMailadrHandwerker.Trim();


            if (myEmptyDate.ToShortDateString().Equals(ma.dtMaGebDt.ToShortDateString())) {
                tbDpGebDat.SelectedDate = null;
            }
            else {
                tbDpGebDat.Text = ma.dtMaGebDt.ToShortDateString();
            }

            if (myEmptyDate.ToShortDateString().Equals(ma.dtMaEinDt.ToShortDateString())) {
                tbDpEinstellDat.SelectedDate = null;
            }
            else {
                tbDpEinstellDat.Text = ma.dtMaEinDt.ToShortDateString();
            }

            if (myEmptyDate.ToShortDateString().Equals(ma.dtMaAendDt.ToShortDateString())) {
                tbDpAendDat.SelectedDate = null;
            }
            else {
                tbDpAendDat.Text = ma.dtMaAendDt.ToShortDateString();
            }

            if (myEmptyDate.ToShortDateString().Equals(ma.dtMaAusDt.ToShortDateString())) {
                tbDpAustrittDat.SelectedDate = null;
            }
            else {
                tbDpAustrittDat.Text = ma.dtMaAusDt.ToShortDateString();
            }

            // The decimals are formatted with the current culture, matching the parsing in
            // myCopyWindowToSatz.
            tbZeitfaktor.Text = ma.mMaFkt.ToString();
            tbWoArbzeit.Text = ma.mMaWAZ.ToString();
            tbStatus.Text = ma.strMaStatus;
        }


        /// <summary>
        /// Prepares the form for the next new employee: clears it, proposes a number from
        /// myGetMaxKey, removes the grid filter and clears the status bar.
        /// </summary>
        private void myPageNeu() {

            myPageClear();
            ClassMitarbeiter mMa = new ClassMitarbeiter();
            tbMaNr.Text = mMa.myGetMaxKey().ToString();
            dvMa.RowFilter = "";
            myClearStatusbar();
        }


        /// <summary>
        /// Resets every input to its blank or default value. Setting tbZeitfaktor.Text raises
        /// tbZeitfaktor_TextChanged, which stamps the change date again. Unchecking cbFilterMaName
        /// raises its Unchecked handler, which clears the grid filter.
        /// </summary>
        private void myPageClear() {

            cbFilterMaName.IsChecked = false;
            chkWebBenutzer.IsChecked = false;
            tbMaNr.Clear();
            cbAnrede.Text = "";
            tbVorname.Clear();
            tbNachname.Clear();
            tbStrasse.Clear();
            tbHausnr.Clear();
            tbPLZ.Clear();
            tbOrt.Clear();
            tbTelefon.Clear();
            tbTelefon2.Clear();
            tbMailadrHandwerker.Clear();
            tbFax.Clear();
            tbDpGebDat.SelectedDate = null;
            tbDpEinstellDat.SelectedDate = null;
            // The change date is prefilled with now because myValidateBeforeUpdate rejects a form
            // without it.
            tbDpAendDat.SelectedDate = DateTime.Now;
            tbDpAustrittDat.SelectedDate = null;
            tbZeitfaktor.Text = btDefaultZeitFaktor.ToString();
            tbWoArbzeit.Text = btDefaultWAZ.ToString();
            tbStatus.Clear();
        }


        private void myClearStatusbar() {
            statusbar_left.Text = "";
            statusbar_middle.Text = "";
            statusbar_right.Text = "";
        }


        /// <summary>
        /// Works in two tiers. Hard rules end the method at once with a message and focus: number,
        /// first name, last name and change date are required, and phone, second phone, fax and
        /// email must pass their checks when filled. Soft gaps in address, birth date and first
        /// phone are only recorded in flags. Because the flags are asked about after all hard
        /// checks, a Yes/No question appears only when the form has already passed them; answering
        /// No cancels the save.
        /// </summary>
        private bool myValidateBeforeUpdate() {

            bool bAdressdatenVollstaendig = true;
            bool bKontaktdatenVollstaendig = true;
            bool bGeburtsdatumVerfuegbar = true;

            // Pflichtfelder - Mussfelder
            if (string.IsNullOrWhiteSpace(tbMaNr.Text)) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Mitarbeiter-Nr.");
                tbMaNr.Focus();
                return (false);
            }

            if (string.IsNullOrWhiteSpace(tbVorname.Text)) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Vorname");
                tbVorname.Focus();
                return (false);
            }

            if (string.IsNullOrWhiteSpace(tbNachname.Text)) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Nachname");
                tbNachname.Focus();
                return (false);
            }

            // The address counts as incomplete when the postcode is blank or fails doPlzPruefen.
            if (string.IsNullOrWhiteSpace(tbPLZ.Text) || ClassTool.doPlzPruefen(tbPLZ.Text.Trim()) == false) {
                bAdressdatenVollstaendig = false;
            }

            if (string.IsNullOrWhiteSpace(tbOrt.Text)) {
                bAdressdatenVollstaendig = false;
            }

            // A date equal to myEmptyDate counts the same as no selection.
            if (myEmptyDate.Equals(tbDpGebDat.SelectedDate) || tbDpGebDat.SelectedDate.HasValue == false) {
                bGeburtsdatumVerfuegbar = false;
            }

            if (myEmptyDate.Equals(tbDpAendDat.SelectedDate) || tbDpAendDat.SelectedDate.HasValue == false) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Änderungsdatum");
                tbDpAendDat.Focus();
                return (false);
            }

            if (string.IsNullOrWhiteSpace(tbTelefon.Text.Trim())) {
                bKontaktdatenVollstaendig = false;
            }

            // Phone numbers are checked only when something was entered, so a blank number passes
            // here and is caught only as a soft gap.
            if (tbTelefon.Text.Trim().Length > 0 && ClassTool.doTelefonPruefen(tbTelefon.Text) == false) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch), "Telefon-Nr");
                tbTelefon.Focus();
                return false;
            }
            if (tbTelefon2.Text.Trim().Length > 0  && ClassTool.doTelefonPruefen(tbTelefon2.Text) == false) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch), "Telefon2");
                tbTelefon2.Focus();
                return false;
            }
            if ( tbFax.Text.Trim().Length > 0 && ClassTool.doTelefonPruefen(tbFax.Text) == false) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch), "Fax-Nr");
                tbFax.Focus();
                return false;
            }
            if (tbMailadrHandwerker.Text.Trim().Length > 0 && ClassTool.doIsEmailAddressValid(tbMailadrHandwerker.Text) == false) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch), "Email");
                tbMailadrHandwerker.Focus();
                return false;
            }

            if (bAdressdatenVollstaendig == false) {
                if (MessageBoxResult.No == MessageBox.Show(myMsg.myGetMsg(ClassFm.enumMsg.adresse_unvollstaendig), 
                    "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning)) {
                    tbStrasse.Focus();
                    return (false);
                }
            }

            if (bGeburtsdatumVerfuegbar == false) {
                if (MessageBoxResult.No == MessageBox.Show(myMsg.myGetMsg(ClassFm.enumMsg.geburtsDatum_fehlt), 
                    "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning)) {
                    tbTelefon.Focus();
                    return (false);
                }
            }

            if (bKontaktdatenVollstaendig == false) {
                if (MessageBoxResult.No == MessageBox.Show(myMsg.myGetMsg(ClassFm.enumMsg.telefondaten_fehlen), 
                    "Frage", MessageBoxButton.YesNo, MessageBoxImage.Warning)) {
                    tbTelefon.Focus();
                    return (false);
                }
            }
            return (true);
        }


        /// <summary>
        /// Mitarbeiter zum Ändern anzeigen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbMitarbeiter_LostFocus(object sender, RoutedEventArgs e) {

            // Loads the record for the typed number and shows it; an unknown number leaves the
            // form unchanged. Unlike tbMaNr_LostFocus, this handler does not check the page mode.
            if (string.IsNullOrEmpty(tbMaNr.Text)) {
                return;
            }

            Class_Sql_Mitarbeiter.s_satz mitarbeiter_neu = new Class_Sql_Mitarbeiter.s_satz();
            ClassMitarbeiter mMa = new ClassMitarbeiter();

            // Lese Mitarbeiter-Stammdaten
            try {
                mitarbeiter_neu.keyMa.lMaNr = myLib.doStringToInt32(tbMaNr.Text);
            }
            catch (Exception ex) {
                ClassStaticMsg.doMessage(ex.Message, "Mitarbeiter-Nr. falsch");
                return;
            }

            if (mMa.myLoadRecord_UniqeKey(mitarbeiter_neu.keyMa) == true) {
                mitarbeiter_neu = mMa.myGetCurrentRecord();
                myPageShow(ref mitarbeiter_neu);
            }
         
            return;
        }


        /// <summary>
        /// Loads only employees who have not left. In create mode it proposes a number, fills the
        /// defaults and disables the leaving date; in edit mode it waits for a number to be
        /// entered.
        /// </summary>
        private void Mitarbeiter_Loaded(object sender, RoutedEventArgs e) {

            myLoadDataGrid(false);
            if (bParamMaNeu == true) {
                // Anlegen
                grpMa.Header = kMITARBEITER_NEU;
                ClassMitarbeiter mMa = new ClassMitarbeiter();
                long lKey = mMa.myGetMaxKey();
                tbMaNr.Text = lKey.ToString();
                tbZeitfaktor.Text = btDefaultZeitFaktor.ToString();
                tbWoArbzeit.Text = btDefaultWAZ.ToString();
                tbDpAustrittDat.IsEnabled = false;
                cbAnrede.Focus();
            } else {
                // Ändern
                grpMa.Header = kMITARBEITER_AENDERN;
                tbMaNr.Focus();
            }
            // The save button caption depends on the mode.
            btnSpeichern.Content = ClassTool.doGetButtonTxt(bParamMaNeu);
        }


        /// <summary>
        /// Builds the query from the base select, an optional condition that excludes employees who
        /// have left, and an ascending order on MaNr, then replaces dtMa and dvMa. The view then
        /// sorts by last name, so the grid order differs from the SQL order.
        /// </summary>
        private void myLoadDataGrid(bool bAusgeschiedeneMaAnzeigen) {
            try {
                StringBuilder sql = new StringBuilder(Class_Sql_Mitarbeiter.getSqlQry());
                if (!bAusgeschiedeneMaAnzeigen) {
                    sql.Append(Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden());
                }
                sql.Append(Class_Sql_common.getSqlAscendingOrder("MaNr"));
                dtMa = myLib.doFillDataTable(ClassStaticDB.getConnection(), sql.ToString());
                ClassStaticDB.closeConnection();    // sonst Lock

                try {
                    // If setting the primary key fails, the view is still built, but Rows.Find in
                    // myUpdateDataGrid then fails and its exception is only logged.
                    dtMa.PrimaryKey = new DataColumn[] { dtMa.Columns["MaNr"] };
                }
                catch (Exception ex) {
                    ClassLogger.Log(this.ToString(),
                                    System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                    ex.Message,
                                    "Tabelle TMa");
                    ClassStaticMsg.doMessage(ex.Message, "Tabelle TMa");
                }

                dvMa = new DataView(dtMa);
                dvMa.Sort = "MaNNm";
                // The grid binds to the new view through DataContext, so any earlier filter is
                // gone after a reload.
                dataGridMa.DataContext = dvMa;

            } catch (Exception ex) {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }


        /// <summary>
        /// Writes the saved values into the grid row with the same key. The column indexes are
        /// positions in the result of Class_Sql_Mitarbeiter.getSqlQry and must be changed if that
        /// column order changes. If no row has the key, for example an employee who has left while
        /// the grid hides them, nothing is changed.
        /// </summary>
        private void myUpdateDataGrid(ref Class_Sql_Mitarbeiter.s_satz satz) {
            try {
                // datatable aktualisieren
                DataRow dr = dtMa.Rows.Find(satz.keyMa.lMaNr); // primary key
                if (dr != null) {
                    dr[0] = satz.keyMa.lMaNr.ToString();
                    dr[3] = satz.strMaVNm;
                    dr[2] = satz.strMaNNm;
                    dr[14] = satz.mMaFkt.ToString();    // ZeitFaktor
                    dr[16] = satz.strMaStatus;
                    dr[17] = satz.mMaWAZ.ToString();    // WAZ
                    dr[8] = satz.strMaTel1;
                    dr[9] = satz.strMaTel2;
                    dr[18] = satz.MaWebBenutzer;        // Webberechtigung für QuadaRix-Export
                    dr[21] = satz.MaMailadrHandwerker;  // Mailadresse Handwerker
                }
            }
            catch (Exception) {
                ClassLogger.Log(this.ToString(), 
                                System.Reflection.MethodInfo.GetCurrentMethod().Name, 
                                "Fehler beim Update DataGrid" + satz.keyMa.lMaNr.ToString());
            }
        }


        /// <summary>
        /// Acts only when exactly one row is selected. It reads MaNr from the row through the enum
        /// index, reloads that record from the database and shows it in the form.
        /// </summary>
        private void dataGridMa_MouseDown(object sender, MouseButtonEventArgs e) {

            Class_Sql_Mitarbeiter.s_satz mitarbeiter_neu = new Class_Sql_Mitarbeiter.s_satz();

            if (sender != null) {
                DataGrid dataGrid = (sender as DataGrid);
                if (dataGrid != null && dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count == 1) {

                    DataRowView dr = (DataRowView)dataGrid.SelectedItem;

                    try {
                        mitarbeiter_neu.keyMa.lMaNr = Convert.ToInt64(dr.Row.ItemArray[(int)ClassMitarbeiter.enumFeldNamen.MaNr]);
                    }
                    catch (Exception) {
                        // An unreadable number becomes 0, which normally finds no record and leads
                        // to the "not found" message.
                        mitarbeiter_neu.keyMa.lMaNr = 0;
                    }

                    try {
                        ClassMitarbeiter mMa = new ClassMitarbeiter();

                        if (mMa.myLoadRecord_UniqeKey(mitarbeiter_neu.keyMa) == true) {
                            mitarbeiter_neu = mMa.myGetCurrentRecord();
                            myPageShow(ref mitarbeiter_neu);
                        }
                        else {
                            ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Satz_nicht_vorhanden));
                            return;
                        }
                    }
                    catch (Exception ex) {
                        ClassStaticMsg.doMessage(ex.Message, "Fehler beim Lesen Key: " + mitarbeiter_neu.keyMa.lMaNr.ToString());
                    }
                    return;
                }
            }
        }


        /// <summary>
        /// Any change of the factor text, including the programmatic ones in myPageClear,
        /// myPageShow and Loaded, sets the change date to now.
        /// </summary>
        private void tbZeitfaktor_TextChanged(object sender, TextChangedEventArgs e) {
            tbDpAendDat.SelectedDate = DateTime.Now;
        }


        private void btnClear_Click(object sender, RoutedEventArgs e) {
            myPageClear();
        }


        /// <summary>
        /// Releases the view and table; Loaded builds new ones when the page is shown again.
        /// </summary>
        private void Mitarbeiter_Unloaded(object sender, RoutedEventArgs e) {
            if (dvMa != null) {
                dvMa.Dispose();
            }

            if (dtMa != null) {
                dtMa.Dispose();
            }
        }


        /// <summary>
        /// A blank text removes the filter. Otherwise last name or first name must contain the
        /// text; "O'Neil" becomes "MaNNm like '%O''Neil%' or MaVNm like '%O''Neil%'". An expression
        /// that is still invalid is reported as a hint and not rethrown.
        /// </summary>
        private void myRowFilter() {

            if (string.IsNullOrWhiteSpace(tbFilterMaName.Text)) {
                dvMa.RowFilter = "";
                return;
            }

            try {
                string strFilter = myEscapeFilter(tbFilterMaName.Text.Trim());
                StringBuilder m_sSuchenach = new StringBuilder("MaNNm");
                m_sSuchenach.Append(" like '%").Append(strFilter).Append("%' or ");
                m_sSuchenach.Append("MaVNm").Append(" like '%").Append(strFilter).Append("%'");
                dvMa.RowFilter = m_sSuchenach.ToString();
            }
            catch (Exception ex) {
                ClassStaticMsg.doMessage(ex.Message, "Hinweis - Filter ungültig!");
            }
        }


        /// <summary>
        /// Escapes the text for a DataView LIKE expression: a quote is doubled and the wildcard and
        /// bracket characters are wrapped in brackets, so "50%" becomes "50[%]" and matches a
        /// literal percent sign.
        /// </summary>
        private static string myEscapeFilter(string strWert) {
            StringBuilder sb = new StringBuilder(strWert.Length);
            foreach (char ch in strWert) {
                if (ch == '\'') {
                    sb.Append("''");
                }
                else if (ch == '*' || ch == '%' || ch == '[' || ch == ']') {
                    sb.Append('[').Append(ch).Append(']');
                }
                else {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        private void btnSpeichern_Click(object sender, RoutedEventArgs e) {
            mySpeichern();
        }


        /// <summary>
        /// Chooses create or update from the page mode, shows and logs any unexpected exception,
        /// and closes all connections in finally, so the early returns and the failures are covered
        /// too.
        /// </summary>
        private void mySpeichern() {
            try {
                if (bParamMaNeu == true) {
                    myAnlegen();
                }
                else {
                    myAendern();
                }
            }
            catch (Exception ex) {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
            finally {
                ClassStaticDB.closeAllConnections();
            }
        }


        /// <summary>
        /// Only edit mode loads a record here, so in create mode a typed new number is never
        /// replaced by a stored record. A number that cannot be parsed is ignored without a
        /// message.
        /// </summary>
        private void tbMaNr_LostFocus(object sender, RoutedEventArgs e) {

            if (bParamMaNeu == true) {
                return;
            }

            Class_Sql_Mitarbeiter.s_satz mitarbeiter_neu = new Class_Sql_Mitarbeiter.s_satz();
            try {
                mitarbeiter_neu.keyMa.lMaNr = long.Parse(tbMaNr.Text);
            }
            catch (Exception) {
                return;
            }

            ClassMitarbeiter mMa = new ClassMitarbeiter();

            if (mMa.myLoadRecord_UniqeKey(mitarbeiter_neu.keyMa) == true) {
                mitarbeiter_neu = mMa.myGetCurrentRecord();
                myPageShow(ref mitarbeiter_neu);
            }
        }


        /// <summary>
        /// Lookup Ort
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbPLZ_LostFocus(object sender, RoutedEventArgs e) {

            // lesen Ort aus Tabelle Plz
            string sql = Class_Sql_Plz.getSqlQry_PlzOrt() + Class_Sql_Plz.getSqlWhere(tbPLZ.Text.Trim());

            // Reads the places for the postcode from the separate postcode connection, limited to
            // 5 rows by the third argument.
            DataTable dt = myLib.doFillDataTable(ClassStaticDB.getConnectionPlz(), sql, 5); // nur 5 rows
            ClassStaticDB.closeConnectionPlz();

            if (dt.Rows.Count > 0) {
                // An existing place is never overwritten; the first match fills only an empty
                // field, and several matches bring up a hint.
                if (string.IsNullOrEmpty(tbOrt.Text)) {
                    tbOrt.Text = dt.Rows[0]["Ort"].ToString();
                }
                if (dt.Rows.Count > 1) {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.mehr_als_1_ort), "Hinweis");
                }
            }
            dt.Dispose();
        }


        private void Mitarbeiter_KeyDown(object sender, KeyEventArgs e) {

            // Ctrl+Return saves from anywhere on the page; marking the event handled keeps the
            // Return from reaching the focused control.
            if (e.Key == Key.Return && e.Key == Key.Return) {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) {
                    mySpeichern();
                    e.Handled = true;   // consumed
                }
            }
        }


        private void tbFilterMaName_TextChanged(object sender, TextChangedEventArgs e) {
            myRowFilter();
        }


        private void cbFilterMaName_Checked(object sender, RoutedEventArgs e) {
            myRowFilter();
        }


        private void cbFilterMaName_Unchecked(object sender, RoutedEventArgs e) {
            // Clears the filter but keeps the typed text, so checking the box again restores the
            // filter.
            dvMa.RowFilter = string.Empty;
        }


        private void tbFilterMaName_GotFocus(object sender, RoutedEventArgs e) {
            // Checking the box raises cbFilterMaName_Checked, which applies the current text.
            cbFilterMaName.IsChecked = true;
        }


        /// <summary>
        /// Reloads with or without employees who have left, then applies the filter again because
        /// the new view starts unfiltered.
        /// </summary>
        private void cbFilterAusgeschieden_Click(object sender, RoutedEventArgs e) {
            
            if (cbFilterAusgeschieden.IsChecked == true) {
                myLoadDataGrid(true);
            }
            else {
                myLoadDataGrid(false);
            }
            myRowFilter();
        }


        /// <summary>
        /// When the web user box is left checked, a valid email is required; the user is warned and
        /// sent to the field, but the box stays checked.
        /// </summary>
        private void chkWebBenutzer_LostFocus(object sender, RoutedEventArgs e) {

            if (chkWebBenutzer.IsChecked == false) {
                return;
            }

            if (ClassTool.doIsEmailAddressValid(tbMailadrHandwerker.Text) == false) {
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld), "Email");
                tbMailadrHandwerker.Focus();
            }

        }


        private void Mitarbeiter_Initialized(object sender, EventArgs e) {
            ClassBerechtigung m = new ClassBerechtigung();
            // Shows the value that ClassBerechtigung returns for key 810005L.
            lblMaxWEB_Benutzer.Content = m.getKeyData(810005L);
        }


        /// <summary>
        /// Checking the box is undone at once when istWebQuadarixAktiv returns false, with a hint
        /// to the user.
        /// </summary>
        private void chkWebBenutzer_Click(object sender, RoutedEventArgs e) {

            if (chkWebBenutzer.IsChecked == true) {
                ClassBerechtigung m = new ClassBerechtigung();
                if (m.istWebQuadarixAktiv() == false) {
                    ClassStaticMsg.doMessage(new ClassFm().myGetMsg(ClassFm.enumMsg.WebQuadaRixInaktiv), "Hinweis");
                    chkWebBenutzer.IsChecked = false;
                }
            }
        }
    }
}
