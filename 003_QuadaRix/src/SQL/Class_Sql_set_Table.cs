/*
 * Picks the order table for an order number: a number containing '#', such as 12#3, maps to the
 * sub-order table, any other number to kTAB_AUFTRAG.
 */
namespace QuadaRix.SQL {
    class Class_Sql_set_Table {
        private Class_Sql_set_Table() { }

        public static string myGetAuftTableName(string strAftNr) {
            if (strAftNr.IndexOf("#") > -1) {
                return Class_Sql_UnterAuftrag.kTAB_UNTER_AUFTRAG;
            }
            else {
                return Class_Sql_AuftragAllg.kTAB_AUFTRAG;
            }
        }
    }
}
