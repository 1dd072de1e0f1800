/*
 * Reads, checks and writes employee master rows, adds up the weekly capacity of the workforce and
 * hands two weekly reports to the report classes. A load converts the row's NULLs through
 * myGetDatum and myGetZahl and puts the result into satz, which myGetCurrentRecord and
 * myGetMaFaktor then read. Insert and update take the caller's struct by ref and build their SQL
 * through Class_Sql_Mitarbeiter, so they never change satz. Each database method opens the shared
 * connection from ClassStaticDB and closes it again. myGetMaxKey only proposes a number without
 * reserving it; myChkDuplicateKey is the separate check for whether a number is taken.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Documents;
using gh_lib;
using QuadaRix.Berichte;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix
{
    /// <summary>
    /// Mitarbeiter-Stammdaten (Tabelle TMa). satz hält den zuletzt geladenen Mitarbeiter; insert und
    /// update nehmen ihren eigenen Datensatz.
    /// </summary>
    class ClassMitarbeiter
    {
        /// <summary>
        /// Spaltennummern der Zeilen aus Class_Sql_Mitarbeiter.getSqlQry (wie die KCOL_-Konstanten)
        /// </summary>
        public enum enumFeldNamen
        {
            /// <summary>
            /// MaNr is the only member and equals KCOL_MANR, so casting it to int gives that column
            /// index.
            /// </summary>
            MaNr = Class_Sql_Mitarbeiter.KCOL_MANR
        }

        /// <summary>
        /// Replaced by a fresh struct on every load that reaches the row check. A load that fails
        /// on duplicate keys throws before that point, so the previous record stays current.
        /// </summary>
        private Class_Sql_Mitarbeiter.s_satz satz;
        private ClassMyLib myLib = new ClassMyLib();

        public ClassMitarbeiter()
        {
            // Starts with an empty record so the getters have something to return before any load.
            satz = new Class_Sql_Mitarbeiter.s_satz();
        }

        #region Datensatz
        /// <summary>
        /// Anzahl der Zeilen mit der MaNr des Datensatzes: 0 heißt frei, mehr als 0 vorhanden
        /// </summary>
        public int myChkDuplicateKey(ref Class_Sql_Mitarbeiter.s_satz satz)
        {
            // The ref parameter hides the field satz. Only its keyMa is read, and nothing is
            // written back.
            string sqlCount = Class_Sql_Mitarbeiter.getQryCount() + Class_Sql_Mitarbeiter.getSqlWhere(satz.keyMa);
            int iCount = myLib.doGetCount(ClassStaticDB.getConnection(), null, sqlCount);
            ClassStaticDB.closeConnection();
            return iCount;
        }

        /// <summary>
        /// höchste Mitarbeiter-Nr. plus eins, als Vorschlag für einen neuen Mitarbeiter
        /// </summary>
        public long myGetMaxKey()
        {
            // The result is one above the current highest number; for example, a highest MaNr of
            // 57 gives 58.
            long lMax = ClassStaticDB.doGetMax(ClassStaticDB.getConnection(), null, Class_Sql_Mitarbeiter.getQryMax()) + 1;
            ClassStaticDB.closeConnection();
            return lMax;
        }

        public ClassMyLib.myRC myInsert(ref Class_Sql_Mitarbeiter.s_satz satz, ref Exception ex)
        {
            Class_Sql_update sqlUpd = new Class_Sql_update();
            // Any error arrives in ex through ref and the return code reports the outcome. A
            // reload is needed before myGetCurrentRecord shows the new row.
            return sqlUpd.myInsert(Class_Sql_Mitarbeiter.getSqlQry(), Class_Sql_Mitarbeiter.getSqlInsert(ref satz), ref ex);
        }

        public ClassMyLib.myRC myUpdate(ref Class_Sql_Mitarbeiter.s_satz satz, ref Exception ex)
        {
            Class_Sql_update sqlUpd = new Class_Sql_update();
            // Works like myInsert: the field satz is not touched, so the current record keeps its
            // old values until the next load.
            return sqlUpd.myUpdate(Class_Sql_Mitarbeiter.getSqlQry(), Class_Sql_Mitarbeiter.getSqlUpdate(ref satz), ref ex);
        }

        /// <summary>
        /// Lädt den Mitarbeiter; leere Datumsfelder (NULL) werden zum leeren Datum 31.12.1899,
        /// leere Zahlen zu 0 und leere Texte zu "".
        /// </summary>
        public bool myLoadRecord_UniqeKey(Class_Sql_Mitarbeiter.s_key key)
        {
            DataTable dt = null;
            try
            {
                dt = myLib.doFillDataTable(ClassStaticDB.getConnection(), Class_Sql_Mitarbeiter.getSqlQry() + Class_Sql_Mitarbeiter.getSqlWhere(key));
                // The connection is closed right after the fill, before any row check, so neither
                // early return nor throw leaves it open.
                ClassStaticDB.closeConnection();
                if (dt.Rows.Count > 1)
                {
                    // Two rows for one key count as an error. The catch below logs this and passes
                    // it on to the caller.
                    throw new Exception("Duplicate Key:" + key.lMaNr.ToString());
                }
                // Reset only after the duplicate check. With no rows the method returns false and
                // leaves an empty record.
                satz = new Class_Sql_Mitarbeiter.s_satz();
                if (dt.Rows.Count == 0)
                {
                    return false;
                }
                DataRow row = dt.Rows[0];
                // The key comes from the argument rather than from the row, because the query
                // filtered on it.
                satz.keyMa = key;
                satz.strMaAnr = row[Class_Sql_Mitarbeiter.KCOL_MAANR].ToString();
                satz.strMaNNm = row[Class_Sql_Mitarbeiter.KCOL_MANNM].ToString();
                satz.strMaVNm = row[Class_Sql_Mitarbeiter.KCOL_MAVNM].ToString();
                satz.strMaStr = row[Class_Sql_Mitarbeiter.KCOL_MASTR].ToString();
                satz.strMaHsNr = row[Class_Sql_Mitarbeiter.KCOL_MAHSNR].ToString();
                satz.strMaPlz = row[Class_Sql_Mitarbeiter.KCOL_MAPLZ].ToString();
                satz.strMaOrt = row[Class_Sql_Mitarbeiter.KCOL_MAORT].ToString();
                satz.strMaTel1 = row[Class_Sql_Mitarbeiter.KCOL_MATEL1].ToString();
                satz.strMaTel2 = row[Class_Sql_Mitarbeiter.KCOL_MATEL2].ToString();
                satz.strMaFax = row[Class_Sql_Mitarbeiter.KCOL_MAFAX].ToString();
                satz.dtMaGebDt = myGetDatum(row[Class_Sql_Mitarbeiter.KCOL_MAGEBDT]);
                satz.dtMaEinDt = myGetDatum(row[Class_Sql_Mitarbeiter.KCOL_MAEINDT]);
                satz.dtMaAusDt = myGetDatum(row[Class_Sql_Mitarbeiter.KCOL_MAAUSDT]);
                satz.mMaFkt = myGetZahl(row[Class_Sql_Mitarbeiter.KCOL_MAFKT]);
                satz.dtMaAendDt = myGetDatum(row[Class_Sql_Mitarbeiter.KCOL_MAAENDDT]);
                satz.strMaStatus = row[Class_Sql_Mitarbeiter.KCOL_MASTT].ToString();
                satz.mMaWAZ = myGetZahl(row[Class_Sql_Mitarbeiter.KCOL_MAWAZ]);
                satz.MaWebBenutzer = row[Class_Sql_Mitarbeiter.KCOL_MAWEB_BENUTZER].ToString();
                satz.MaWebPw = row[Class_Sql_Mitarbeiter.KCOL_MAWEB_PW].ToString();
                satz.MaWebAdminKz = row[Class_Sql_Mitarbeiter.KCOL_MAWEB_ADMIN_KZ].ToString();
                satz.MaMailadrHandwerker = row[Class_Sql_Mitarbeiter.KCOL_MAMAILADRHANDWERKER].ToString();
                return true;
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original exception and its stack trace for the caller.
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
            finally
            {
                // The table is disposed on every path, both success and error.
                dt?.Dispose();
            }
        }

        private static DateTime myGetDatum(object oWert)
        {
            // Only DBNull is mapped. Any other value goes to Convert.ToDateTime and throws if it
            // cannot be read as a date.
            return oWert == DBNull.Value ? ClassTool.doGetEmptyDate() : Convert.ToDateTime(oWert);
        }

        private static decimal myGetZahl(object oWert)
        {
            // A NULL factor or working time counts as 0 rather than failing the load.
            return oWert == DBNull.Value ? 0 : Convert.ToDecimal(oWert);
        }

        public Class_Sql_Mitarbeiter.s_satz myGetCurrentRecord()
        {
            return satz;
        }

        /// <summary>
        /// Bewertungsfaktor des geladenen Mitarbeiters (Brutto-Std. = Netto-Std. x Faktor)
        /// </summary>
        public decimal myGetMaFaktor()
        {
            // After an empty or missing load, this is whatever the empty struct holds.
            return satz.mMaFkt;
        }
        #endregion Datensatz

        #region Statisch
        /// <summary>
        /// true, wenn der Mitarbeiter vor dtRef ausgeschieden ist; das leere Datum (kein Austritt)
        /// ergibt false, wie Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden(DateTime).
        /// </summary>
        public static bool istMaAusgeschiedenVorDatum(DateTime dtRef, DateTime dtAusgeschieden)
        {
            // Only the date parts are compared, so an exit date on the empty date with any time of
            // day still counts as no exit.
            if (dtAusgeschieden.Date == ClassTool.doGetEmptyDate().Date)
            {
                return false;
            }
            // The comparison is strict and includes the time. An exit on 28.02 with dtRef 01.03
            // gives true; an exit equal to dtRef gives false.
            return dtAusgeschieden < dtRef;
        }

        /// <summary>
        /// Wochenkapazität aller nicht ausgeschiedenen Mitarbeiter in bewerteten Stunden:
        /// Summe aus Wochenarbeitszeit x Bewertungsfaktor
        /// </summary>
        public static decimal getMaKapazitaet_AlleMitarbeiter()
        {
            decimal mKapazitaet = 0;
            // The filter uses DateTime.Now, including the current time, as the reference.
            string strSql = Class_Sql_Mitarbeiter.getSqlQry_WAZ() + Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden(DateTime.Now);
            try
            {
                using (DataTable dt = new ClassMyLib().doFillDataTable(ClassStaticDB.getConnection(), strSql))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // Each row adds working time × factor. For example, 40 hours × 1.1 gives
                        // 44; a NULL in either column makes that row add 0.
                        mKapazitaet += myGetZahl(row[Class_Sql_Mitarbeiter.kCOL_WAZ_WAZ]) * myGetZahl(row[Class_Sql_Mitarbeiter.kCOL_WAZ_FKT]);
                    }
                }
            }
            finally
            {
                // Exceptions are not caught here; the finally only makes sure the connection is
                // closed before they reach the caller.
                ClassStaticDB.closeConnection();
            }
            return mKapazitaet;
        }
        #endregion Statisch

        #region Berichte
        public FlowDocument myGetFlowDocument_WochenStunden(ClassBericht_Parameter.s_paramBericht sParam)
        {
            ClassBericht_WochenStd clBer = new ClassBericht_WochenStd(sParam);
            return ClassStdAuftrag.doGetFlowDocument(clBer.myFillTable());
        }

        public FlowDocument myGetFlowDocument_WochenBericht(ClassBericht_Parameter.s_paramBericht sParam)
        {
            ClassBericht_WochenTage clBer = new ClassBericht_WochenTage(sParam);
            // Unlike the weekly-hours report, this report's myFillTable takes the parameters a
            // second time.
            return ClassStdAuftrag.doGetFlowDocument(clBer.myFillTable(sParam));
        }
        #endregion Berichte
    }
}
