/*
 * Builds a Dictionary<string, uint> of the kind that ClassKostenstelle and ClassStdAuftrag take as
 * htKstMap. doMapToQuadarixKostenstellen reads code and number pairs from the configured
 * "Kostenstellen" source table. Codes listed in myFillHashTableKst take the number given there.
 * Every other code keeps its source number plus an offset from ClassKonstanten; which offset is
 * used depends on whether the code starts with "K" or "H". Errors are logged to errLog and
 * rethrown.
 */
namespace melnotia.Container
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using melnotia.SQL;

    class ClassKstMapping : ClassListLog
    {
        public ClassKstMapping() : base()
        {
            
        }


        /// <summary>
        /// mappt Kstellen auf Quadarix
        /// </summary>
        public Dictionary<string, uint> doMapToQuadarixKostenstellen(ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
				ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
        {
            try
            {
                gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();

                ClassEinstellungen.s_tabelle_in_db tabelle_in_db =
					list_tabelle_in_db.Find(item => item.strNameTabelle == "Kostenstellen");

                ClassEinstellungen.s_db_datei db_datei =
					list_db_dateien.Find(item => item.strDbName == tabelle_in_db.strDbName);
                OleDbConnection con = ClassCreateConnections.doCreateConnDbAccess(db_datei.strPathAndDbName, ClassCreateConnections.myEnumProvider.ole_db_4);

                // The query must return the code text in column 0 and a number convertible to
                // UInt32 in column 1.
                String strSql = Class_Sql_Kostenstelle.getSqlFuerKostenstelleMapping(tabelle_in_db.strNameTabelle);

                DataTable dt = myLib.doFillDataTable(con, strSql);

                // fill Dictionary von Kst-Strings, nach KstQuadarix-Nummern gemappt
                Dictionary<string, uint> htOld2NewMap = myFillHashTableKst();

                Dictionary<string, uint> htKstMap = new Dictionary<string, uint>();

                foreach (DataRow dr in dt.Rows)
                {
                    String strVItem = dr[0].ToString();
                    // Convert.ToUInt32 throws InvalidCastException on DBNull and OverflowException
                    // on a negative value, so one bad row aborts the whole mapping.
                    UInt32 u32KstNr = Convert.ToUInt32(dr[1]);
                    // The fixed table takes precedence over the source number. For example, "H16"
                    // always maps to 1, whatever number the source row carries.
                    if (htOld2NewMap.ContainsKey(strVItem))
                    {
                        // Add throws ArgumentException if the query returns the same code twice,
                        // so codes must be unique in its result.
                        htKstMap.Add(strVItem, htOld2NewMap[strVItem]);
                    }
                    else
                    {
                        // Codes starting with "K" or "H" get lKST_SUFFIX added, and all others get
                        // lKST_SUFFIX_M. "K100" with number 100, if it is not in the fixed table,
                        // becomes 100 + lKST_SUFFIX.
                        if (strVItem.StartsWith("K") || strVItem.StartsWith("H"))
                        {
                            u32KstNr += ClassKonstanten.lKST_SUFFIX;
                        }
                        else
                        {
                            u32KstNr += ClassKonstanten.lKST_SUFFIX_M;
                        }
                        htKstMap.Add(strVItem, u32KstNr);
                    }
                }
                dt.Dispose();

                return htKstMap;
            }
            catch (Exception se)
            {
                errLog.Add(this.ToString());
                errLog.Add(se.Message);
                if (se.InnerException != null)
                    errLog.Add(se.InnerException.Message);

                throw;
            }

        }

        /// <summary>
        /// Holds 34 fixed pairs. Each "Hxx" code has a "K0xx" partner with the same target number:
        /// "H16" and "K016" both map to 1, "H50" and "K050" both map to 35, and "H01" and "K001"
        /// both map to 54.
        /// </summary>
        private Dictionary<string, uint> myFillHashTableKst()
        {
            Dictionary<string, uint> htNewMap = new Dictionary<string, uint>();

            htNewMap.Add("H01", 54U);
            htNewMap.Add("H16", 1U);
            htNewMap.Add("H17", 2U);
            htNewMap.Add("H18", 3U);
            htNewMap.Add("H19", 4U);
            htNewMap.Add("H30", 51U);
            htNewMap.Add("H31", 52U);
            htNewMap.Add("H32", 53U);
            htNewMap.Add("H33", 5U);
            htNewMap.Add("H34", 55U);
            htNewMap.Add("H40", 56U);
            htNewMap.Add("H50", 35U);
            htNewMap.Add("H60", 57U);
            htNewMap.Add("H61", 58U);
            htNewMap.Add("H62", 59U);
            htNewMap.Add("H70", 60U);
            htNewMap.Add("H80", 61U);
            htNewMap.Add("K001", 54U);
            htNewMap.Add("K016", 1U);
            htNewMap.Add("K017", 2U);
            htNewMap.Add("K018", 3U);
            htNewMap.Add("K019", 4U);
            htNewMap.Add("K030", 51U);
            htNewMap.Add("K031", 52U);
            htNewMap.Add("K032", 53U);
            htNewMap.Add("K033", 5U);
            htNewMap.Add("K034", 55U);
            htNewMap.Add("K040", 56U);
            htNewMap.Add("K050", 35U);
            htNewMap.Add("K060", 57U);
            htNewMap.Add("K061", 58U);
            htNewMap.Add("K062", 59U);
            htNewMap.Add("K070", 60U);
            htNewMap.Add("K080", 61U);

            return htNewMap;
        }
    }
}
