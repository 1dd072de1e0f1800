/*
 * Checks the database version stored in TBerechtigung at startup and migrates the database step by
 * step up to "DB_V6". doChkAndUpdateDbVersion rejects a version string that is not in
 * Class_Sql_Berechtigung.list_DB_VERSIONS and ends the application. Otherwise
 * doUpdateDbVersion_bis_V6 runs the migration classes in order. After each step the stored version
 * is read again, since a step may write a new version, and IsNeedToUpdate decides whether the next
 * step is still needed.
 */
using gh_lib;
using System;
using QuadaRix.SQL;

namespace QuadaRix.Container
{
    /// <summary>
    /// comparison between version dbVersion.xml and the entry in table TBerechtigung.
    /// </summary>
    internal class ClassCheckAndSetNewDbVersion
    {
        public ClassCheckAndSetNewDbVersion() { }

        /// <summary>
        /// do comparison
        /// </summary>
        /// <returns><see langword="true"/> = continue program startup</returns>
        public bool doChkAndUpdateDbVersion()
        {
            ClassBerechtigung clsBerechtigung = new ClassBerechtigung();
            string strDbVersion = clsBerechtigung.getDB_Version();

            // is version from TBerechtigungs is available in DbTableNames.xml?
            bool bTrue = false;
            // The stored string must match a list entry exactly.
            for (int i = 0; i < Class_Sql_Berechtigung.list_DB_VERSIONS.Count; i++)
            {
                if (strDbVersion.Equals(Class_Sql_Berechtigung.list_DB_VERSIONS[i]))
                {
                    bTrue = true;
                    break;
                }
            }
            if (!bTrue)
            {
                ClassFm clsM = new ClassFm();
                string strMsg = clsM.myGetMsg(ClassFm.enumMsg.Datenbank_nicht_kompatibel);
                ClassStaticMsg.doMessage($"{strMsg}", "Unerwarteter Fehler");
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, strMsg);

                // The application is ended before false is returned.
                ClassStaticMsg.doKillApplication();

                return false;
            }

            return doUpdateDbVersion_bis_V6(strDbVersion);
        }

        /// <summary>
        /// prefix: DB_V1
        /// </summary>
        /// <returns><see langword="true"/> = continue program startup</returns>
        private bool doUpdateDbVersion_bis_V6(string strDB_Version)
        {
            try
            {
                if (strDB_Version.Equals("DB_V6"))
                {
                    // bis auf weiteres kompatibel
                    return true;
                }

                ClassBerechtigung clsB = new ClassBerechtigung();

                // Example: a stored "DB_V4" skips the steps for versions 2 to 4 and starts with
                // the DB_V5 step. A stored "DB_V1" starts with this step.
                if (IsNeedToUpdate(strDB_Version, "DB_V2"))
                {
                    /* die Version vorher war 1 oder nicht vorhanden
                     * Update so machen, daß beide Versionen 2 und 1 reinpassen
                     */

                    //Version 2
                    // ist und daher anpassen notwendig
                    ClassAlterDatabase clsAdb = new ClassAlterDatabase();
                    // The return value is ignored. The next comparison uses whatever version this
                    // step left in TBerechtigung.
                    clsAdb.doChkAndUpdateDbVersion_1_und_2();
                }

                strDB_Version = clsB.getDB_Version();
                if (IsNeedToUpdate(strDB_Version, "DB_V3"))
                {
                    //Version 3
                    // ist und daher anpassen notwendig
                    ClassAlterToDatabase3 clsA3 = new ClassAlterToDatabase3();
                    // Receives the current version so that it can accept a missing Kontakte table
                    // on DB_V2. Its own catch returns true, so a failure there does not stop
                    // startup.
                    clsA3.doUpdateToDbVersion3(strDB_Version);
                }

                strDB_Version = clsB.getDB_Version();
                if (IsNeedToUpdate(strDB_Version, "DB_V4"))
                {
                    ClassFm myMsg = new ClassFm();
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.DB4_Erweiterung), "Hinweis");

                    ClassAlterToDatabase4 clsA4 = new ClassAlterToDatabase4();
                    clsA4.doUpdateToDbVersion4();
                }

                strDB_Version = clsB.getDB_Version();
                if (IsNeedToUpdate(strDB_Version, "DB_V5"))
                {
                    ClassAlterToDatabase5 clsA5 = new ClassAlterToDatabase5();
                    bool bDbCreated = clsA5.doUpdateToDbVersion5();
                    // A false result from this step stops startup with the manual-adjust message,
                    // unlike the earlier steps, whose results are ignored.
                    if (!bDbCreated)
                    {
                        ClassFm myMsg = new ClassFm();
                        ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.DatenbankManuellAnpassen), "Unerwarteter Fehler");
                        return bDbCreated;
                    }
                }

                strDB_Version = clsB.getDB_Version();
                if (IsNeedToUpdate(strDB_Version, "DB_V6"))
                {
                    ClassAlterToDatabase6 clsA6 = new ClassAlterToDatabase6();
                    bool bDbCreated = clsA6.doUpdateToDbVersion6();
                    if (!bDbCreated)
                    {
                        ClassFm myMsg = new ClassFm();
                        ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.DatenbankManuellAnpassen), "Unerwarteter Fehler");
                        return bDbCreated;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // An exception from any step ends here. It is logged and shown, then the
                // application is ended.
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");

                ClassFm myMsg = new ClassFm();
                ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.DatenbankManuellAnpassen), "Unerwarteter Fehler");

                ClassStaticMsg.doKillApplication();
                return false;
            }
        }


        /// <summary>
        /// Versions are compared only by the first digit found in each string. Example: "DB_V3"
        /// against "DB_V5" gives 3 &lt; 5, so true. A string without a digit counts as 0, and equal
        /// digits give false.
        /// </summary>
        private bool IsNeedToUpdate(string strVersionAktuell, string strVersionToUpdate)
        {
            short iAktuell = 0;
            short iToUpdate = 0;

            foreach (char c in strVersionAktuell)
            {
                if (char.IsNumber(c))
                {
                    iAktuell = short.Parse(c.ToString());
                    break;
                }
            }
            foreach (char c in strVersionToUpdate)
            {
                if (char.IsNumber(c))
                {
                    iToUpdate = short.Parse(c.ToString());
                    break;
                }
            }

            if (iAktuell < iToUpdate)
            {
                return true;
            }
            return false;
        }
    }
}
