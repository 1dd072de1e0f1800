/*
 * Reads, creates and updates the row that records, for a user number, from which day a trial
 * licence runs. A load fills satz from the first matching row. An insert numbers its row one above
 * the current maximum and makes it current. An update starts from a copy of satz, so its key is
 * the one from the last load or insert. Failures are logged and then thrown to the caller.
 */
using System;
using System.Data;
using System.Reflection;
using gh_lib;
using QuadaRix.SQL;
using static gh_lib.ClassMyLib;

namespace QuadaRix
{
    /// <summary>
    /// Beginn der Probelizenz je Benutzer (Tabelle Rechte, Datum als yyyymmdd, 0 = keine Probelizenz).
    /// satz hält die zuletzt geladene oder angelegte Zeile.
    /// </summary>
    class ClassRechte
    {
        /// <summary>
        /// Changes only after a successful load, insert or update, because the write methods work
        /// on a copy first.
        /// </summary>
        private Class_Sql_Rechte.s_satz satz;
        private ClassMyLib myLib = new ClassMyLib();

        public ClassRechte()
        {
            satz = new Class_Sql_Rechte.s_satz();
        }

        /// <summary>
        /// lädt die (erste) Zeile des Benutzers; false, wenn er keine hat
        /// </summary>
        public bool myLoadRecord_UniqeKey(long lBenutzerNr)
        {
            DataTable dt = null;
            try
            {
                dt = myLib.doFillDataTable(db.ClassStaticDB.getConnection(), Class_Sql_Rechte.getSqlQry() + Class_Sql_Rechte.getWhereBenutzer(lBenutzerNr), 1);
                satz = new Class_Sql_Rechte.s_satz();
                if (dt.Rows.Count == 1)
                {
                    satz.key.lNr = Convert.ToInt64(dt.Rows[0][Class_Sql_Rechte.KCOL_NR]);
                    satz.lDatumAbProbeLizenz = Convert.ToInt64(dt.Rows[0][Class_Sql_Rechte.KCOL_BENUTZER]);
                    satz.lRechte_ID_von_Benutzer = Convert.ToInt64(dt.Rows[0][Class_Sql_Rechte.KCOL_RECHTE]);
                    return true;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
            finally
            {
                dt?.Dispose();
                // Closed in finally so that a failed query also gives the connection back.
                db.ClassStaticDB.closeConnection();
            }
            return false;
        }

        /// <summary>
        /// legt die Zeile mit der nächsten Nummer an; danach ist sie der aktuelle Datensatz
        /// </summary>
        public myRC myInsert(long lDatumAbProbeLizenz, long lBenutzerNr)
        {
            Class_Sql_Rechte.s_satz satzNeu = new Class_Sql_Rechte.s_satz();
            // For example, a highest Nr of 12 gives 13. The number is not reserved between this
            // query and the insert.
            satzNeu.key.lNr = myLib.doGetScalarLong(db.ClassStaticDB.getConnection(), null, Class_Sql_Rechte.getQryMax()) + 1;
            db.ClassStaticDB.closeConnection();
            satzNeu.lDatumAbProbeLizenz = lDatumAbProbeLizenz;
            satzNeu.lRechte_ID_von_Benutzer = lBenutzerNr;

            Exception ex = new Exception();
            // Class_Sql_update fills ex through ref. It is thrown unchanged when rc is not
            // myInsertOK.
            myRC rc = new Class_Sql_update().myInsert(Class_Sql_Rechte.getSqlQry(), Class_Sql_Rechte.getSqlInsert(ref satzNeu), ref ex);
            if (rc != myRC.myInsertOK)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw ex;
            }
            satz = satzNeu;
            return rc;
        }

        /// <summary>
        /// setzt den Beginn der Probelizenz für alle Zeilen des Benutzers
        /// </summary>
        public myRC myUpdate(long lDatumAbProbeLizenz, long lBenutzerNr)
        {
            // The copy keeps the key of the last load or insert; only the date and user number are
            // replaced.
            Class_Sql_Rechte.s_satz satzNeu = satz;
            satzNeu.lDatumAbProbeLizenz = lDatumAbProbeLizenz;
            satzNeu.lRechte_ID_von_Benutzer = lBenutzerNr;

            Exception ex = new Exception();
            myRC rc = new Class_Sql_update().myUpdate(Class_Sql_Rechte.getSqlQry(), Class_Sql_Rechte.getSqlUpdate(ref satzNeu), ref ex);
            // Updates report success as myRCOK, unlike inserts, which report myInsertOK.
            if (rc != myRC.myRCOK)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw ex;
            }
            satz = satzNeu;
            return rc;
        }

        public Class_Sql_Rechte.s_satz myGetCurrentRecord()
        {
            return satz;
        }
    }
}
