/*
 * Manages the test database. It chooses the source file and copies it to a temporary file whose
 * path is published in ClassStaticStatusTestDb. It can also move the test data's dates forward to
 * the current month when the client's mail address is the fixed test address.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using QuadaRix.db;

namespace QuadaRix.Container
{
    class ClassTestDbManager
    {
        /// <summary>
        /// The source test database: the configured path if that file exists, otherwise
        /// TestZwV2.mdb in the current directory.
        /// </summary>
        string strTestInitialDb = string.Empty;

        
        public ClassTestDbManager()
        {
            // A null or empty configured path fails File.Exists, so it also falls back to the
            // default file.
            strTestInitialDb = ClassStaticDB.doGetTestDatenbank();
            if (!File.Exists(strTestInitialDb) || string.IsNullOrEmpty(strTestInitialDb))
            {
                strTestInitialDb = doGetDefaultTestDb();
            }


        }

        /// <summary>
        /// The default file is resolved against the current working directory, not against the
        /// program's folder.
        /// </summary>
        public static string doGetDefaultTestDb()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "TestZwV2.mdb");
        }

        /// <summary>
        /// Returns without changes unless the mail address equals the fixed test address. The
        /// offset is the month count since a fixed start date plus the given months; for example,
        /// 40 months and a parameter of 36 give an offset of 76.
        /// </summary>
        public static void doTestdatenbankAktualisieren(Int16 iMonate_2018_bis_2021)
        {
            ClassMandant myM = new ClassMandant();

            if (!myM.myGetMailAdresse().Equals("testdb@quadarix-demo.example"))
            {
                return;
            }

            ClassTestDbInitDateFields myTestDbInitDate = new ClassTestDbInitDateFields(Convert.ToInt16(ClassTool.GetMonthDifference(new DateTime(2021, 1, 1), DateTime.Now))+ iMonate_2018_bis_2021);

            myTestDbInitDate.doUpdateDateFields();
        }

        /// <summary>
        /// Erstellt eine temporäre Testdatenbank aus einer Ausgangstestdatenbank
        /// </summary>
        /// <returns>true wennn erfolgreich</returns>
        public bool doCreateTempDb()
        {
            try
            {
                //============================
                // Temporäre Datei erzeugen
                //============================

                string strTempMdb = Path.GetTempFileName();
                // GetTempFileName creates an empty file, which is deleted here because File.Copy
                // without overwrite would throw on an existing target.
                if (File.Exists(strTempMdb))
                {
                    File.Delete(strTempMdb);
                }

                //============================
                // Ausgangstestdatenbank kopieren
                //============================
                if (File.Exists(strTestInitialDb))
                {
                    // The path is stored only after a successful copy; a missing source returns
                    // false and leaves StrTestTempDb unchanged.
                    File.Copy(strTestInitialDb, strTempMdb);
                    ClassStaticStatusTestDb.StrTestTempDb = strTempMdb;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
    }
}
