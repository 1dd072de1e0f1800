/*
 * Holds process-wide state for test-database mode: whether it is active, an access switch, and the
 * path of the temporary copy that the export and license code read instead of the regular database
 * file.
 */
using System;
using System.IO;
using System.Reflection;
using QuadaRix.db;

namespace QuadaRix.Container
{
    static class ClassStaticStatusTestDb
    {
        public static string kNAME_TEST_DB = "9F4CD-AEB5TEST867DB5";
        public static string kLIZENZ_KEY_TEST_DB = "<TEST_DB_LICENSE_KEY>";

        static bool bTestDatenbank_aktiv = false;
        /// <summary>
        /// When true, the export code uses StrTestTempDb instead of ClassStaticDB.doGetDbDatei.
        /// </summary>
        public static bool BTestDatenbank_aktiv
        {
            get { return bTestDatenbank_aktiv; }
            set { bTestDatenbank_aktiv = value; }
        }

        static bool bAktiviereTestZugang = false;
        public static bool BAktiviereTestZugang
        {
            get { return bAktiviereTestZugang; }
            set { bAktiviereTestZugang = value; }
        }

        /// <summary>
        /// Empty until ClassTestDbManager.doCreateTempDb stores the path of the copied file.
        /// </summary>
        static string strTestTempDb = string.Empty;
        public static string StrTestTempDb { get => strTestTempDb; set => strTestTempDb = value; }

        /// <summary>
        /// Closes the shared connection first, because the open database file would block the
        /// delete. Failures are only logged; an empty path fails File.Exists and does nothing.
        /// </summary>
        public static void doDeleteTestTempDb()
        {
            try
            {
                if (File.Exists(strTestTempDb))
                {
                    ClassStaticDB.closeConnection();
                    File.Delete(strTestTempDb);
                }
 
            }
            catch (Exception ex)
            {
                ClassLogger.Log("ClassStaticStatusTestDb()", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
