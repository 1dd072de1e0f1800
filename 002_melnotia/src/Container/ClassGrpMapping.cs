/*
 * Builds a fixed lookup from cost-centre codes such as "H16" or "K020" to one of the group numbers
 * declared below. ClassKostenstelle passes the resulting dictionary to ClassTool.myUpdGrp when it
 * loads cost centres. The numbers 0, 1, 2, 3 and 99 are the same GrpNr values that ClassGruppen
 * writes into TGrp.
 */
namespace melnotia.Container
{
    using System;
    using System.Collections.Generic;


    class ClassGrpMapping
    {

        #region const for Ha-Nr to Kst-Gruppe
        public const Int64 kKST_UNPROD_ABWESEND = 0;

        public const Int64 kKST_ADMINISTRATIV_TAETIG = 1;

        public const Int64 kKST_UNPROD_ANWESEND = 2;

        public const Int64 kKST_PROD_AUFTRAG_BEZOGEN = 3;

        public const Int64 kKST_DIVERSE = 99;
        #endregion


        public ClassGrpMapping()
            : base()
        { }

        // füllt Dictionary mit gemappten Kst-Nummern--Kst-Gruppen
        public Dictionary<string, long> doGetFillHashTableGrp()
        {
            // Each call builds a new dictionary, so a caller may change its copy without affecting
            // later calls. Add throws ArgumentException on a repeated key, so each code may appear
            // only once below. Lookups use the default case-sensitive string comparer. A code that
            // is not listed, such as "H80" (which ClassKstMapping does map), gets no group entry
            // here.
            Dictionary<string, long> htNewMap = new Dictionary<string, long>();

            htNewMap.Add("H01", kKST_UNPROD_ANWESEND);
            htNewMap.Add("H16", kKST_UNPROD_ABWESEND);
            htNewMap.Add("H17", kKST_UNPROD_ABWESEND);
            htNewMap.Add("H18", kKST_UNPROD_ABWESEND);
            htNewMap.Add("H19", kKST_UNPROD_ABWESEND);
            htNewMap.Add("H30", kKST_UNPROD_ANWESEND);
            htNewMap.Add("H31", kKST_UNPROD_ANWESEND);
            htNewMap.Add("H32", kKST_UNPROD_ANWESEND);
            htNewMap.Add("H33", kKST_UNPROD_ABWESEND);
            htNewMap.Add("H34", kKST_UNPROD_ANWESEND);
            htNewMap.Add("H40", kKST_UNPROD_ANWESEND);
            htNewMap.Add("H50", kKST_ADMINISTRATIV_TAETIG);
            htNewMap.Add("H60", kKST_UNPROD_ANWESEND);
            htNewMap.Add("H61", kKST_UNPROD_ANWESEND);
            htNewMap.Add("H62", kKST_UNPROD_ANWESEND);
            htNewMap.Add("H70", kKST_UNPROD_ANWESEND);
            htNewMap.Add("K020", kKST_PROD_AUFTRAG_BEZOGEN);
            htNewMap.Add("K021", kKST_PROD_AUFTRAG_BEZOGEN);
            htNewMap.Add("K022", kKST_PROD_AUFTRAG_BEZOGEN);
            htNewMap.Add("K023", kKST_PROD_AUFTRAG_BEZOGEN);
            htNewMap.Add("K024", kKST_PROD_AUFTRAG_BEZOGEN);
            htNewMap.Add("K025", kKST_PROD_AUFTRAG_BEZOGEN);
            htNewMap.Add("K026", kKST_PROD_AUFTRAG_BEZOGEN);
            htNewMap.Add("K027", kKST_PROD_AUFTRAG_BEZOGEN);
            htNewMap.Add("K028", kKST_PROD_AUFTRAG_BEZOGEN);
            htNewMap.Add("K029", kKST_PROD_AUFTRAG_BEZOGEN);

            return htNewMap;
        }
    }
}
