using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace melnotia
{
    /// <summary>
    /// Hilfsmethoden für Datum, Kostenstellen- und Gruppenzuordnung
    /// </summary>
    static class ClassTool
    {
        /// <summary>
        /// liefert das leere Datum (31.12.1899)
        /// </summary>
        /// <returns></returns>
        public static DateTime doGetEmptyDate()
        {
            // Stands for an empty date; comparisons must use this exact value.
            return new DateTime(1899, 12, 31, 0, 0, 0);
        }

        /// <summary>
        /// ersetzt die Kostenstellen in der Spalte iCol durch die zugeordneten Kostenstellen der Zeitwirtschaft
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="htKstMap"></param>
        /// <param name="iCol"></param>
        /// <param name="bKostenstelleStunden"></param>
        public static void myUpdKst(ref DataTable dt, ref Dictionary<string, uint> htKstMap, int iCol, bool bKostenstelleStunden)
        {
            string strPrefixStunden = string.Empty;
            string strPrefixKst = string.Empty;
            // With bKostenstelleStunden the lookup tries "K"+value, then "H"+value; without it
            // both keys are the bare value, e.g. "42".
            if (bKostenstelleStunden)
            {
                strPrefixStunden = "H";
                strPrefixKst = "K";
            }

            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    string strKeyKst = strPrefixKst + row[iCol].ToString();
                    string strKeyStunden = strPrefixStunden + row[iCol].ToString();

                    if (htKstMap.ContainsKey(strKeyKst))
                    {
                        row[iCol] = htKstMap[strKeyKst];
                    }
                    else if (htKstMap.ContainsKey(strKeyStunden))
                    {
                        row[iCol] = htKstMap[strKeyStunden];
                    }
                    else if (bKostenstelleStunden)
                    {
                        // nicht zugeordnete Kostenstelle wird um den Suffix erhöht
                        try
                        {
                            UInt32 lKst = Convert.ToUInt32(row[iCol]);
                            row[iCol] = ClassKonstanten.lKST_SUFFIX + lKst;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                throw new Exception("ClassTool.myUpdKst: " + e1.Message);
            }
        }

        /// <summary>
        /// trägt die Gruppe (Spalte 3) zum Schlüssel in Spalte 0 ein, sonst Gruppe 99
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="htGrpMap"></param>
        public static void myUpdGrp(ref DataTable dt, Dictionary<string, long> htGrpMap)
        {
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    string strKey = row[0].ToString();
                    if (htGrpMap.ContainsKey(strKey))
                    {
                        row[3] = htGrpMap[strKey];
                    }
                    else
                    {
                        // Rows whose key in column 0 has no group get group 99; column 3 must
                        // accept a long.
                        row[3] = 99L;
                    }
                }
            }
            catch (Exception e1)
            {
                throw new Exception("ClassTool.myUpdGrp: " + e1.Message);
            }
        }

        /// <summary>
        /// entfernt alle Zeilen, deren Wert in Spalte colNr bereits vorkam
        /// </summary>
        /// <param name="dTable"></param>
        /// <param name="colNr"></param>
        /// <returns></returns>
        public static DataTable myRemoveDuplicateRows(DataTable dTable, int colNr)
        {
            // The first row with each value in colNr is kept and later ones are removed; rows are
            // collected first because the collection cannot change while it is being enumerated.
            Hashtable htWerte = new Hashtable();
            ArrayList listDuplikate = new ArrayList();

            foreach (DataRow row in dTable.Rows)
            {
                // Hashtable uses the boxed cell value, so values of different types, e.g. int 1
                // and string "1", count as different; a DBNull cell is a single key.
                if (htWerte.Contains(row[colNr]))
                    listDuplikate.Add(row);
                else
                    htWerte.Add(row[colNr], string.Empty);
            }

            foreach (DataRow row in listDuplikate)
                dTable.Rows.Remove(row);

            return dTable;
        }
    }//class
}//namespace
