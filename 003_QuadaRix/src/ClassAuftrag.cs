/*
 * Keeps one order record in satz, which myLoadRecord_UniqeKey fills and the getters read. Static
 * helpers build and test order numbers, where a sub-order is the main number, the separator
 * constant and a running number. They also work out a chain's newest order and apply the report
 * closing-date rules. Most database methods use the shared static connection and close it in
 * finally. doGetUnterAuftragInfo instead runs on the connection and transaction its caller passes
 * in. doSetDatumLetzteStdZettel updates both order tables inside one transaction.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Text;

using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix
{
    /// <summary>
    /// Holds one order record. The table follows the order number: a number with '#' is a
    /// sub-order in TUnterAft, every other number is in TAft.
    /// </summary>
    internal class ClassAuftrag
    {
        /// <summary>
        /// This is the current record. It is reset by myInitSatz and filled only by
        /// myLoadRecord_UniqeKey, and the getters below return its fields.
        /// </summary>
        private Class_Sql_AuftragAllg.s_satz satz;
        private ClassMyLib myLib = new ClassMyLib();

        /// <summary>
        /// Auftragskette eines Hauptauftrags: der jüngste (aktuelle) Auftrag der Kette und die
        /// nächste freie Unterauftrags-Nr.
        /// </summary>
        public struct sInfoUnterAuftrag
        {
            public string strHauptAuftNr;
            /// <summary>
            /// When the chain has no sub-order this is the main order number itself. It stays null
            /// if neither the main order nor any sub-order was found.
            /// </summary>
            public string strAktuelleUnterAftNr;
            /// <summary>
            /// Always the main number plus the highest running number + 1, and at least running
            /// number 1.
            /// </summary>
            public string strNaechsteFreieUnterAftNr;
            /// <summary>
            /// Comes from the AftAbg value of the newest order found; a NULL becomes the empty
            /// date.
            /// </summary>
            public DateTime dtAftAbg;
            /// <summary>
            /// Set as soon as any row's number contains the separator, even if its suffix is not a
            /// number.
            /// </summary>
            public bool bUnterAftVorhanden;
        }

        public ClassAuftrag()
        {
            // Creates satz and its key before any record is loaded, so the getters return default
            // values.
            myInitSatz();
        }

        public void myInitSatz()
        {
            // Also called by myLoadRecord_UniqeKey before filling, so a failed lookup never leaves
            // values from the previous record.
            satz = new Class_Sql_AuftragAllg.s_satz();
            satz.keyAft = new Class_Sql_AuftragAllg.s_key();
        }

        #region Auftrags-Nr.
        public static bool isOberAuftragNr(string strAftNr)
        {
            // Uses the culture-sensitive StartsWith(string) overload; a null number throws.
            return strAftNr.StartsWith(ClassKonstanten.kPRFX_OBERAUFTRAG);
        }

        public static bool isUnterAuftragNr(string strAftNr)
        {
            // The separator may appear anywhere in the number.
            return strAftNr.Contains(ClassKonstanten.kTRENNZ_UNTERAUFT);
        }

        public static string doBuildUnterAftNr(string strHauptAftNr, int iLfd)
        {
            // For example, main number 4711 with 3 gives 4711, the separator and 3. The running
            // number is not checked.
            return strHauptAftNr + ClassKonstanten.kTRENNZ_UNTERAUFT + iLfd.ToString();
        }

        /// <summary>
        /// The main order number is the part before '#'. The newest order of the chain is the
        /// sub-order with the highest running number, or the main order when there is none.
        /// </summary>
        public static sInfoUnterAuftrag doGetUnterAuftragInfo(OleDbConnection fCon, OleDbTransaction tran, string strAftNr)
        {
            ClassMyLib myLib = new ClassMyLib();
            sInfoUnterAuftrag sInfo = new sInfoUnterAuftrag();
            // Keeps the text before the first separator character. A number without one is its own
            // main number.
            sInfo.strHauptAuftNr = strAftNr.Split(ClassKonstanten.kTRENNZ_UNTERAUFT[0])[0];
            Class_Sql_AuftragAllg.s_key keyHaupt = new Class_Sql_AuftragAllg.s_key() { strAftNr = sInfo.strHauptAuftNr };

            string strSql = Class_Sql_AuftragAllg.getSqlQry(keyHaupt) + Class_Sql_AuftragAllg.getSqlWhere(keyHaupt);
            DataTable dTab = myLib.doFillDataTable(fCon, tran, strSql);
            strSql = Class_Sql_UnterAuftrag.getSqlQry() + Class_Sql_UnterAuftrag.getSqlWhereHauptAft(sInfo.strHauptAuftNr);
            // Adds the sub-orders of that main order to its row, so one loop covers the whole
            // chain.
            dTab.Merge(myLib.doFillDataTable(fCon, tran, strSql));

            // Starts at -1 so the main order (running number 0) can win. If no row is found at
            // all, Math.Max below still gives 1 as the next number.
            int iLfdMax = -1;
            foreach (DataRow row in dTab.Rows)
            {
                string strNr = row[Class_Sql_AuftragAllg.KCOL_kAftNr].ToString();
                int iPos = strNr.IndexOf(ClassKonstanten.kTRENNZ_UNTERAUFT);
                int iLfd = 0;   // Hauptauftrag
                if (iPos > -1)
                {
                    sInfo.bUnterAftVorhanden = true;
                    // A suffix that is not an integer is skipped for the maximum.
                    if (!int.TryParse(strNr.Substring(iPos + 1), out iLfd))
                        continue;
                }
                // Only a strictly higher number replaces the current choice, so on a tie the first
                // row read wins.
                if (iLfd > iLfdMax)
                {
                    iLfdMax = iLfd;
                    sInfo.strAktuelleUnterAftNr = strNr;
                    sInfo.dtAftAbg = myGetDatum(row[Class_Sql_AuftragAllg.KCOL_kAftAbg]);
                }
            }
            dTab.Dispose();
            // For example, rows 4711, 4711#1 and 4711#3 give maximum 3, current 4711#3 and next
            // free 4711#4 (with '#' as the separator).
            sInfo.strNaechsteFreieUnterAftNr = doBuildUnterAftNr(sInfo.strHauptAuftNr, Math.Max(iLfdMax, 0) + 1);
            return sInfo;
        }
        #endregion

        #region Abgerechnet für Berichte
        /// <summary>
        /// True when the order is closed for reports (AftAbgBericht set) and the booking date lies
        /// on or after that date.
        /// </summary>
        public static bool istAuftragGeschlossen_vorDatum(DateTime dtAbgBericht, DateTime dtDatensatz)
        {
            // A closing date no later than the empty date means the order is not closed. Only the
            // date parts are compared, so a booking on the closing day itself counts as closed:
            // closing 10.03, booking 10.03 17:00 gives true, booking 09.03 gives false.
            if (dtAbgBericht <= ClassTool.doGetEmptyDate())
                return false;
            return dtDatensatz.Date >= dtAbgBericht.Date;
        }

        /// <summary>
        /// A booking after the report closing date moves that date to the booking day.
        /// </summary>
        public static DateTime doErm_DatumAbgerechnetBericht(DateTime dtAbgBericht, DateTime dtDatensatz)
        {
            // The date only moves forward, and the time part is dropped only when it moves. With
            // closing 10.03, a booking on 12.03 returns 12.03 and a booking on 05.03 returns the
            // unchanged 10.03.
            if (dtDatensatz.Date > dtAbgBericht.Date)
                return dtDatensatz.Date;
            return dtAbgBericht;
        }

        /// <summary>
        /// Schreibt JuengsteStdZtlDatum (jüngster Stundenzettel) aller Aufträge und Unteraufträge
        /// in einer Transaktion.
        /// </summary>
        public void doSetDatumLetzteStdZettel()
        {
            OleDbConnection fCon = ClassStaticDB.getConnection();
            // One transaction covers both tables, so a failure in either leaves no partial update.
            OleDbTransaction tran = fCon.BeginTransaction();
            // Only a placeholder: doDbUpdate fills it on failure, and it is then thrown.
            Exception ex = new Exception();
            try
            {
                foreach (string strTabAuftrag in new string[] { Class_Sql_AuftragAllg.kTAB_AUFTRAG, Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG })
                {
                    // Each result row is read by position: column 0 is the order number, column 1
                    // its latest timesheet date.
                    DataTable dTab = myLib.doFillDataTable(fCon, tran, Class_Sql_StdZettel.getSqlDatumJuengsteStdZtl(strTabAuftrag));
                    foreach (DataRow row in dTab.Rows)
                    {
                        string strSql = Class_Sql_AuftragAllg.getSqlUpdate_JuengsteStdZtlDatum(row[0].ToString(), myLib.doGetDbDate(Convert.ToDateTime(row[1])));
                        // Any return code other than ok throws the filled exception, which rolls
                        // back the updates of both tables.
                        if (myLib.doDbUpdate(fCon, tran, Class_Sql_AuftragAllg.getSqlQry(Class_Sql_AuftragAllg.e_QryTable.select_AftUnion), strSql, ClassMyLib.mySQLfunction.update, ref ex) != ClassMyLib.myRC.ok)
                            throw ex;
                    }
                    dTab.Dispose();
                }
                tran.Commit();
            }
            catch (Exception exUpd)
            {
                // Rolls back, logs and rethrows the original exception. The finally block still
                // closes the shared connection.
                tran.Rollback();
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, exUpd.Message);
                throw;
            }
            finally
            {
                ClassStaticDB.closeConnection();
            }
        }
        #endregion

        #region Datensatz
        public int myChkDuplicateKey(ref Class_Sql_AuftragAllg.s_key keyAft)
        {
            // Counts the rows with this key: 0 means the number is free, and more than 1 means the
            // key is duplicated.
            string strSql = Class_Sql_AuftragAllg.getQryCount(keyAft) + Class_Sql_AuftragAllg.getSqlWhere(keyAft);
            int iAnzahl = myLib.doGetCount(ClassStaticDB.getConnection(), null, strSql);
            ClassStaticDB.closeConnection();
            return iAnzahl;
        }

        public ClassMyLib.myRC myInsert(ref Class_Sql_AuftragAllg.s_satz satzAft, ref Exception ex)
        {
            Class_Sql_update mySqlUpdate = new Class_Sql_update();
            // The INSERT text is built from satzAft and passed, together with the select query for
            // its key, to Class_Sql_update, which supplies the result code and ex.
            string strSql = Class_Sql_Auftrag.getSqlInsert(ref satzAft);
            return mySqlUpdate.myInsert(Class_Sql_AuftragAllg.getSqlQry(satzAft.keyAft), strSql, ref ex);
        }

        public ClassMyLib.myRC myUpdate(ref Class_Sql_AuftragAllg.s_satz satzAft, ref Exception ex)
        {
            Class_Sql_update mySqlUpdate = new Class_Sql_update();
            // Same path as myInsert, with the UPDATE text from Class_Sql_AuftragAllg.
            string strSql = Class_Sql_AuftragAllg.getSqlUpdate(ref satzAft);
            return mySqlUpdate.myUpdate(Class_Sql_AuftragAllg.getSqlQry(satzAft.keyAft), strSql, ref ex);
        }

        /// <summary>
        /// Fills satz from the order with that number; without a row satz is reset to empty.
        /// Empty dates in the database load as the empty date 31.12.1899.
        /// </summary>
        public bool myLoadRecord_UniqeKey(Class_Sql_AuftragAllg.s_key key)
        {
            string strSql = Class_Sql_AuftragAllg.getSqlQry(key) + Class_Sql_AuftragAllg.getSqlWhere(key);
            DataTable dTab = null;
            bool bGefunden = false;
            try
            {
                dTab = myLib.doFillDataTable(ClassStaticDB.getConnection(), strSql, 2);
                // More than one row for a key is treated as an error; the catch block logs it with
                // the SQL and rethrows.
                if (dTab.Rows.Count > 1)
                    throw new Exception("Duplicate Key:" + key.strAftNr);

                // satz is reset even when the record is found, so fields missing from the row
                // never keep old values.
                myInitSatz();
                if (dTab.Rows.Count == 1)
                {
                    DataRow row = dTab.Rows[0];
                    // The key is taken as passed in, not read back from the row.
                    satz.keyAft = key;
                    satz.dtAftDt = myGetDatum(row[Class_Sql_AuftragAllg.KCOL_kAftDt]);
                    // Numeric NULLs load as 0. Text columns use ToString, so a DBNull becomes an
                    // empty string.
                    satz.lAftKndNr = row.IsNull(Class_Sql_AuftragAllg.KCOL_kAftKndNr) ? 0L : Convert.ToInt64(row[Class_Sql_AuftragAllg.KCOL_kAftKndNr]);
                    satz.StrAftBz = row[Class_Sql_AuftragAllg.KCOL_kAftBz].ToString();
                    satz.mAftSm = row.IsNull(Class_Sql_AuftragAllg.KCOL_kAftSm) ? 0M : Convert.ToDecimal(row[Class_Sql_AuftragAllg.KCOL_kAftSm]);
                    satz.dtAftAbg = myGetDatum(row[Class_Sql_AuftragAllg.KCOL_kAftAbg]);
                    satz.StrAftBmk = row[Class_Sql_AuftragAllg.KCOL_kAftBmk].ToString();
                    satz.mAftSSt = row.IsNull(Class_Sql_AuftragAllg.KCOL_kAftSSt) ? 0M : Convert.ToDecimal(row[Class_Sql_AuftragAllg.KCOL_kAftSSt]);
                    satz.StrAftPro = row[Class_Sql_AuftragAllg.KCOL_kAftPro].ToString();
                    satz.StrAftStL = row[Class_Sql_AuftragAllg.KCOL_kAftStL].ToString();
                    satz.dtAftAbgBericht = myGetDatum(row[Class_Sql_AuftragAllg.KCOL_kAftAbgBericht]);
                    satz.StrHauptAftNr = row[Class_Sql_AuftragAllg.KCOL_kHauptAftNr].ToString();
                    bGefunden = true;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message, strSql);
                throw;
            }
            finally
            {
                // Runs on success and on error: the table is disposed and the shared connection is
                // closed.
                if (dTab != null)
                    dTab.Dispose();
                ClassStaticDB.closeConnection();
            }
            return bGefunden;
        }

        private static DateTime myGetDatum(object oDatum)
        {
            // Mapping NULL to the empty date lets the closing tests compare against
            // ClassTool.doGetEmptyDate.
            return oDatum == DBNull.Value ? ClassTool.doGetEmptyDate() : Convert.ToDateTime(oDatum);
        }

        public Class_Sql_AuftragAllg.s_satz myGetCurrentRecord()
        {
            return satz;
        }

        public string myGetAftNr()
        {
            return satz.keyAft.strAftNr;
        }

        public long myGetKdNr()
        {
            return satz.lAftKndNr;
        }

        public DateTime getDatumAbgerechnet()
        {
            return satz.dtAftAbg;
        }

        public bool istAuftragGeschlossen()
        {
            // A NULL AftAbg loads as the empty date and is therefore not greater, so the order
            // counts as open.
            return satz.dtAftAbg > ClassTool.doGetEmptyDate();
        }

        /// <summary>
        /// Only order "0" (Unproduktive Zeiten) is unproductive.
        /// </summary>
        public bool istAuftragProduktiv()
        {
            // Exact string comparison, so a sub-order number built from this order counts as
            // productive.
            return !ClassKonstanten.strAuftragsNr_Unproduktiv.Equals(satz.keyAft.strAftNr);
        }

        /// <summary>
        /// Open orders (AftAbg empty) for the order combo box: AftNr, customer name, description.
        /// With bAuftragsFilter only the orders of customer lKndNr.
        /// </summary>
        public StringBuilder myGetQryAuftraegeNichtAbgerechnet(bool bAuftragsFilter, bool bKstAsItem, bool bKstAlsPrefix, long lKndNr)
        {
            string strTab = Class_Sql_AuftragAllg.kTAB_AUFTRAG;
            StringBuilder sbQry = new StringBuilder(Class_Sql_AuftragAllg.getSqlQry_Key(strTab));
            // Only TAft is queried, so sub-orders in TUnterAft never appear in this list.
            sbQry.Append(" WHERE ").Append(Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strTab));
            if (bAuftragsFilter)
                sbQry.Append(" AND ").Append(Class_Sql_AuftragAllg.getSqlWhereKdNr(strTab, lKndNr.ToString()));
            // lKndNr is passed to the customer filter as a string; the caller gets the builder so
            // it can extend the query.
            return sbQry;
        }
        #endregion
    }
}
