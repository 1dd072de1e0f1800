/*
 * Reads Outlook contact data back from the Access database through the ClassSqlOutlook queries. It
 * either copies one matching record into a ClassOutlookSatz or returns a whole table. Each method
 * takes the shared connection from ClassStaticDB and closes it after the fill; errors are logged,
 * shown to the user and rethrown.
 */
using gh_lib;
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using QuadaRix.db;

namespace QuadaRix.Outlook
{
    public class ClassOutlookSqlTabelle
    {
     
        public bool doLoadKontakteFromAccess(ref ClassOutlookSatz satz)
        {

            DataTable dtTabMailAdr = null;
            try
            {
                ClassMyLib myLib = new ClassMyLib();
                ClassSqlOutlook clSqlOut = new ClassSqlOutlook();

                // The base query is filtered by the WHERE clause that getSqlWhereMailAdr builds
                // from satz.key.
                string strSqlQry = clSqlOut.getSqlQry() + clSqlOut.getSqlWhereMailAdr(satz.key);
                dtTabMailAdr = myLib.doFillDataTable(ClassStaticDB.getConnection(), (OleDbTransaction)null, strSqlQry, 1);
                ClassStaticDB.closeConnection();

                // If nothing matches, the method returns false and leaves satz unchanged.
                if (dtTabMailAdr == null || dtTabMailAdr.Rows.Count < 1 )
                    return false;

                // Columns are read by position, so indexes 3 to 15 depend on the column order of
                // getSqlQry. Only the first row is used, and a DBNull value becomes an empty
                // string through ToString.
                satz.KdNr = dtTabMailAdr.Rows[0][3].ToString();
                satz.HomeTelephoneNumber = dtTabMailAdr.Rows[0][4].ToString();
                satz.HomeAddressPostalCode = dtTabMailAdr.Rows[0][5].ToString();
                satz.HomeAddressStreet = dtTabMailAdr.Rows[0][6].ToString();
                satz.HomeAddressCity = dtTabMailAdr.Rows[0][7].ToString();
                satz.BusinessTelephoneNumber = dtTabMailAdr.Rows[0][8].ToString();
                satz.BusinessAddressPostalCode = dtTabMailAdr.Rows[0][9].ToString();
                satz.BusinessAddressStreet = dtTabMailAdr.Rows[0][10].ToString();
                satz.BusinessAddressCity = dtTabMailAdr.Rows[0][11].ToString();
                satz.CompanyName = dtTabMailAdr.Rows[0][12].ToString();
                satz.FirstName = dtTabMailAdr.Rows[0][13].ToString();
                satz.MiddleName = dtTabMailAdr.Rows[0][14].ToString();
                satz.LastName = dtTabMailAdr.Rows[0][15].ToString();
                return true;
            }
            catch (Exception ex)
            {
                ClassLogger.Log( ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                throw;
            }
            finally
            { 
                // Runs on every path, including the rethrow, because satz keeps only the copied
                // strings.
                if( dtTabMailAdr != null )
                    dtTabMailAdr.Dispose();
            }

        }



        public DataTable doLoadAccessKontakte(bool bNurMitKdNr)
        {
            try
            {
                ClassSqlOutlook clSqlOut = new ClassSqlOutlook();
                ClassMyLib myLib=new ClassMyLib();

                string strSqlQry;
                // With bNurMitKdNr the getSqlWhereKdNr_not_0 clause is appended; otherwise every
                // row of the base query is loaded.
                if( bNurMitKdNr )
                    strSqlQry = clSqlOut.getSqlQry() + clSqlOut.getSqlWhereKdNr_not_0();
	            else
                    strSqlQry = clSqlOut.getSqlQry();

                DataTable dtTab = myLib.doFillDataTable(ClassStaticDB.getConnection(), strSqlQry);
                
                ClassStaticDB.closeConnection();

                // The table goes to the caller, who is then responsible for disposing it.
                return dtTab;
            }
            catch (Exception ex)
            {
                ClassLogger.Log( ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
                throw;
            }

        }


    }
}
