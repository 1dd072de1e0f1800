using System;
using System.Data;
using System.Data.OleDb;
using gh_lib;
using melnotia.SQL;
using melnotia.Container;


namespace melnotia.Container
{
    class ClassBulkImport : ClassListLog
    {
        public ClassBulkImport()
        {

        }

        /// <summary>
        /// Writes every row of dtOutData into table TableNm through DAO, one AddNew and Update per
        /// row. The column names must exist as fields in the target table.
        /// </summary>
        public void doBulkExportToAccess(DataTable dtOutData, String DBPath, String TableNm)
        {
            DAO.DBEngine dbEngine = new DAO.DBEngine();
            // Field objects are looked up only on the first row and reused for all later rows.
            // This relies on every row having the same column order.
            Boolean blnFirstRow = false;
            String strPassword = "<ACCESS_DB_PASSWORD>";

            try
            {

                //Open a database by passing in the database path
                DAO.Database daoDatabase = dbEngine.OpenDatabase(DBPath, false, false, String.Format("MS Access;PWD={0}", strPassword));

                //Open the recordset of the destination table
                DAO.Recordset daoRecordset = daoDatabase.OpenRecordset(TableNm, Type.Missing, Type.Missing, Type.Missing);

                //Allocate enough to cache the fields
                DAO.Field[] fields = new DAO.Field[dtOutData.Columns.Count];

                //Iterate through the rows of the dataTable
                for (int i = 0; i < dtOutData.Rows.Count; i++)
                {

                    //Tell db o get ready for a new row
                    daoRecordset.AddNew();

                    //Iterate trough all the columns
                    for (int j = 0; j < dtOutData.Columns.Count; j++)
                    {
                        //We cache the Fields if that's the first time through the inner loop
                        if (!blnFirstRow) fields[j] = daoRecordset.Fields[dtOutData.Columns[j].ColumnName];

                        //Add the data to the daoRecorset
                        fields[j].Value = dtOutData.Rows[i][j];
                    }

                    //Tell the db to save it
                    daoRecordset.Update((int)DAO.UpdateTypeEnum.dbUpdateRegular, false);

                    //After we've processed the first row we set the flag to true
                    blnFirstRow = true;
                }

                //Close the recordset
                daoRecordset.Close();

                //Close the database
                daoDatabase.Close();
            }
            catch (Exception e)
            {
                String strMa = "Fehler beim Laden " + TableNm;
                errLog.Add(this.ToString());
                errLog.Add(strMa);
                errLog.Add(e.Message);
                if (e.InnerException != null)
                {
                    errLog.Add(TableNm + ": " + e.InnerException.Message);
                }
                throw;
            }
            finally
            {
                // The DAO engine COM object is always released. Database and recordset are closed
                // only on the success path.
                if (System.Runtime.InteropServices.Marshal.IsComObject(dbEngine))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(dbEngine);
                dbEngine = null;
            }

        }
    }
}
