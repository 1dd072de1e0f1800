/*
 * Finds an unused order number (AftNr) by combining a remembered value from the settings with
 * lookups in the order table. GetJuengsteAuftNr tries the remembered number plus one, then the
 * highest number from a max query plus one. DoGetFreieAuftNr_neueMethode tries the remembered
 * number plus one, and if that number is taken it scans all orders for the highest numeric AftNr.
 * SetJuengsteAuftNr writes the remembered value back. Numbers are parsed as long and returned as
 * strings, and -1 marks "no valid number".
 */
namespace QuadaRix.Container
{
    using System;
    using System.Data;
    using System.Reflection;
    using db;
    using global::QuadaRix.SQL;

    public class ClassAuftNrErmitteln
    {
        /// <summary>
        /// Sentinel for a missing or unparsable number. Callers add one to it, so an empty setting
        /// leads to the candidate "0".
        /// </summary>
        private const int kAUFT_NR_FALSCH = -1;
        private gh_lib.ClassMyLib myLib;

        public ClassAuftNrErmitteln()
        {
            this.myLib = new gh_lib.ClassMyLib();
        }

        /// <summary>
        /// Returns true when no order with this number exists. IstAuftInDatenbank returns true when
        /// the lookup fails, so a failed lookup counts as "not free".
        /// </summary>
        public bool DoIstAuftNrFrei(string strPruefenAuftN)
        {
            if (this.IstAuftInDatenbank(strPruefenAuftN))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the maximum AftNr from the query plus one, for example "500321" gives "500322".
        /// A database error, a null result or non-numeric text makes it return "1".
        /// </summary>
        private string DoGetMaxKey()
        {
            string strNeueAuftNr = "0";
            long lErmittelteAuftNr = 0;

            try
            {

                // Erstmal maximale Auftnr ermitteln
                var dbFillSqlString = Class_Sql_Auftrag.getQryMaxAftNr();
                var fconQuadarix = ClassStaticDB.getConnection();
                strNeueAuftNr = this.myLib.doGetScalarString(fconQuadarix, null, dbFillSqlString);

                // Convert.ToInt64 throws on text that is not a number, which sends control to the
                // catch block and its "1".
                lErmittelteAuftNr = System.Convert.ToInt64(strNeueAuftNr) + 1;
            }
            catch (Exception)
            {
                return "1";
            }

            ClassStaticDB.closeConnection();

            return lErmittelteAuftNr.ToString();
        }

        /// <summary>
        /// Worked example: the setting holds 500321, so 500322 is checked. If 500322 is free it is
        /// returned. If it is taken and the highest order number is 500400, the result is "500401".
        /// A missing setting gives -1, so "0" is checked. If the scan also finds nothing, it
        /// returns -1, which also becomes "0". Any exception returns an empty string.
        /// </summary>
        public string DoGetFreieAuftNr_neueMethode()
        {
            long lLetzten = 0;
            long lNeueLetzte = 0;

            try
            {
                // Hole die letzte gemerkte AnNr aus app.settings
                // Beispiel AftNr 500321
                lLetzten = this.GetJuengsteAuftNr_vonAppdata(); // 500321
                lNeueLetzte = lLetzten + 1; // 500322

                // Prüfe in der DB, ob diese dort schon Vorhanden ist
                if (this.IstAuftInDatenbank(lNeueLetzte.ToString()))
                {
                    lLetzten = this.DoGetHighestSortedAuftNr();
                }

                lLetzten++;

                return lLetzten.ToString();
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Counts existing orders with this key through myChkDuplicateKey. A count above zero means
        /// "exists". On an exception the number is treated as taken, so an unverified number is
        /// never handed out as free.
        /// </summary>
        private bool IstAuftInDatenbank(string strPruefenAuftNr)
        {
            try
            {
                Class_Sql_AuftragAllg.s_key r_tSqlParam = new Class_Sql_AuftragAllg.s_key();
                r_tSqlParam.strAftNr = strPruefenAuftNr;

                ClassAuftrag myAuftrag = new ClassAuftrag();
                if (myAuftrag.myChkDuplicateKey(ref r_tSqlParam) > 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                return true;
            }
        }

        /// <summary>
        /// Returns false only when both candidates are taken. In that case strNeueAuftNr still
        /// holds the max-based candidate, so callers must check the return value.
        /// </summary>
        public bool GetJuengsteAuftNr(out string strNeueAuftNr)
        {
            long lLetzten = this.GetJuengsteAuftNr_vonAppdata() + 1;
            strNeueAuftNr = lLetzten.ToString();

            if (this.DoIstAuftNrFrei(strNeueAuftNr))
            {
                return true;
            }

            strNeueAuftNr = this.DoGetMaxKey();
            if (this.DoIstAuftNrFrei(strNeueAuftNr))
            {
                return true;
            }

            return false;
        }

        public long GetJuengsteAuftNr_vonAppdata()
        {
            long l_tempAuftNr = kAUFT_NR_FALSCH;
            // long.TryParse sets its out value to 0 on failure, so the explicit reset is needed to
            // keep the -1 sentinel.
            if (!long.TryParse(ClassSettings.doGetValue(ClassSettings.enumSetting.AuftragsNrJuengste), out l_tempAuftNr))
            {
                l_tempAuftNr = kAUFT_NR_FALSCH;
            }

            return l_tempAuftNr;
        }

        public void SetJuengsteAuftNr(string strJuengsteAuftNr)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.AuftragsNrJuengste, strJuengsteAuftNr);
        }

        /// <summary>
        /// Loads all orders and keeps only the AftNr values that parse as long. It sorts them in
        /// descending order in a typed Int64 column and returns the first one. Sorting as numbers
        /// puts 100 above 99, which a text sort would not. It returns -1 when no value parses or
        /// when loading fails.
        /// </summary>
        private long DoGetHighestSortedAuftNr()
        {
            long hgAufn = kAUFT_NR_FALSCH;

            try
            {
                string dbFillSqlString = Class_Sql_AuftragAllg.getSqlQry_AlleAuft();
                
                DataTable dtbAlleAuftraege = this.myLib.doFillDataTable(ClassStaticDB.getConnection(), dbFillSqlString);

                DataTable dtbWorkToSort = new DataTable();
                dtbWorkToSort.Clear();
                // A typed Int64 column makes the DataView sort numeric rather than alphabetical.
                dtbWorkToSort.Columns.Add("AftNr", typeof(Int64));
                foreach (DataRow drRow in dtbAlleAuftraege.Rows)
                {
                    // Non-numeric AftNr values are skipped, so they can never become the highest
                    // number.
                    if (long.TryParse(drRow["AftNr"].ToString(), out hgAufn))
                    {
                        DataRow drNewRow = dtbWorkToSort.NewRow();
                        drNewRow["AftNr"] = hgAufn;
                        dtbWorkToSort.Rows.Add(drNewRow);
                    }
                }

                if (dtbWorkToSort.Rows.Count > 0)
                {
                    DataView dvTemp = dtbWorkToSort.DefaultView;
                    dvTemp.Sort = "AftNr desc";
                    dtbWorkToSort = dvTemp.ToTable();
                    dvTemp.Dispose();

                    // Prüfe nochmal, ob hier keine Leerzeichen enthalten sind.
                    if (long.TryParse(dtbWorkToSort.Rows[0]["AftNr"].ToString(), out hgAufn))
                    {
                        return hgAufn;
                    }
                    else
                    {
                        hgAufn = kAUFT_NR_FALSCH;
                    }
                }
                else
                {
                    return kAUFT_NR_FALSCH;
                }

                dtbWorkToSort.Dispose();
                dtbAlleAuftraege.Dispose();
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
            }

            return hgAufn;
        }
    }
}
