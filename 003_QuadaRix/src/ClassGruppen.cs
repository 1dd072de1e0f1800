/*
 * Lists, counts, loads and writes group records through the SQL builders in Class_Sql_Gruppen.
 * Reads fill a DataTable or return a count and release the connection right after. Inserts and
 * updates build SQL from a record the caller passes and hand it to Class_Sql_update.
 * myLoadRecord_UniqeKey keeps the loaded row in the satz field, which myGetCurrentRecord returns.
 */
using System;
using System.Data;
using System.Data.OleDb;
using static gh_lib.ClassMyLib;
using gh_lib;
using QuadaRix.SQL;
using QuadaRix;
using static QuadaRix.SQL.Class_Sql_Gruppen;
using Ionic.Zlib;

namespace QuadaRix
{
    class ClassGruppen
    {
        private Class_Sql_Gruppen.s_satz satz;
        private ClassMyLib myLib = new ClassMyLib();

        // Konstruktor -
        public ClassGruppen() { satz = new Class_Sql_Gruppen.s_satz(); satz.keyGrp = new s_key(); }

        public DataTable myListTable()
        {
            string sqlQry = getSqlQry();
            DataTable tbl = myLib.doFillDataTable(db.ClassStaticDB.getConnection(), sqlQry);
            db.ClassStaticDB.closeConnection();
            return tbl;
        }

        /// <summary>
        /// Returns how many rows already use satz.keyGrp, so 0 means the key is free. Only the key
        /// part of satz is used.
        /// </summary>
        public int myChkDuplicateKey(ref Class_Sql_Gruppen.s_satz satz)
        {
            string sqlCount = getQryCount() + Class_Sql_Gruppen.getSqlWhere(satz.keyGrp);
            int iCount = myLib.doGetCount(db.ClassStaticDB.getConnection(), null, sqlCount);
            db.ClassStaticDB.closeConnection();
            return iCount;
        }

        /// <summary>
        /// Insert and update work on the caller's record passed by ref, not on the satz field. The
        /// outcome comes back as a myRC code, with details in ex.
        /// </summary>
        public myRC myInsert(ref Class_Sql_Gruppen.s_satz satz, ref Exception ex)
        {
            // INSERT
            Class_Sql_update sqlUpd = new Class_Sql_update();
            string sqlInsert = Class_Sql_Gruppen.getSqlInsert(ref satz);
            return sqlUpd.myInsert(getSqlQry(), sqlInsert, ref ex);
        }

        public myRC myUpdate(ref Class_Sql_Gruppen.s_satz satz, ref Exception ex)
        {
            // UPDATE
            Class_Sql_update sqlUpd = new Class_Sql_update();
            string sqlUpdate = getSqlUpdate(ref satz);
            return sqlUpd.myUpdate(getSqlQry(), sqlUpdate, ref ex);
        }

        /// <summary>
        /// When exactly one row matches, it copies the description and short name into satz and
        /// returns true. With no row, satz is replaced by a fresh record and false is returned, and
        /// more than one row throws 'Duplicate Key'. The connection is released right after the
        /// fill, before the rows are checked.
        /// </summary>
        public bool myLoadRecord_UniqeKey(s_key key)
        {
            string sqlGetOldValue = getSqlQry() + getSqlWhere(key);
            DataTable oldDataTableBasis = null;
            bool bloadOK = false;
            try
            {
                oldDataTableBasis = myLib.doFillDataTable(db.ClassStaticDB.getConnection(), sqlGetOldValue);
                db.ClassStaticDB.closeConnection();
                if (oldDataTableBasis.Rows.Count > 1)
                {
                    throw new Exception("Duplicate Key:" + key.ToString());
                }
                if (oldDataTableBasis.Rows.Count == 1)
                {
                    satz.keyGrp = key;
                    satz.StrGrpBez = oldDataTableBasis.Rows[0][(int)s_satz_Gruppen.sv_strGrpBez].ToString();
                    satz.StrGrpBsch = oldDataTableBasis.Rows[0][(int)s_satz_Gruppen.sv_strGrpBsch].ToString();
                    bloadOK = true;
                }
                else
                {
                    satz = new s_satz();
                }
            }
            catch (FormatException) { throw; }
            catch (Exception) { throw; }
            finally { oldDataTableBasis?.Dispose(); }
            return bloadOK;
        }

        public Class_Sql_Gruppen.s_satz myGetCurrentRecord()
        {
            return satz;            
        }

    }
}
