/*
 * Reads and writes a key/value table in which each numeric key holds its value in the Passwort
 * column, and builds yes/no feature checks, counters and login bookkeeping on top of it. Reads go
 * through getKeyData, which returns one scalar. Writes go through setKeyData, which first calls
 * myLoadRecord_UniqeKey to fill or reset the shared satz field and then calls myUpdate on a hit or
 * myInsert on a miss, so nothing may change satz in between. Login tracking uses a key string that
 * combines user and program version and is built once in the constructor. Connections come from
 * db.ClassStaticDB.getConnection and are released with closeConnection, mostly in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Text;
using gh_lib;
using QuadaRix;
using QuadaRix.SQL;
using static gh_lib.ClassMyLib;
using static QuadaRix.SQL.Class_Sql_Berechtigung;

namespace QuadaRix
{
    class ClassBerechtigung
    {
        private ClassMyLib myLib = new ClassMyLib();
        /// <summary>
        /// Logged and shown by mySetWindowsUser when the next login ID would pass 10050 and is
        /// reset to 10000.
        /// </summary>
        private const string kStrFehler = "Fehler bei der Anmeldung. Talribex IT wird beim Abmelden informiert.";
        /// <summary>
        /// Current record shared by load, insert and update. myLoadRecord_UniqeKey fills or resets
        /// it, the setKeyData overloads and setDatenbankID edit its fields, and myInsert and
        /// myUpdate build their SQL from it.
        /// </summary>
        private Class_Sql_Berechtigung.s_satz satz;

        // Name_und_Version 
        private string strKeyUser_and_ProgVersion = string.Empty;

        // Konstruktor - 
        public ClassBerechtigung()
        {
            myInitSatz();
            QuadaRix.Info.ClassPC_Info pc = new Info.ClassPC_Info();
            // Joins user name and machine name with no separator, then ';' and the short program
            // version. For example, user 'user1' on machine 'HOST' gives 'user1HOST;' followed by
            // the version. The login methods use this string both as the stored value and as the
            // lookup key.
            strKeyUser_and_ProgVersion = Environment.UserName + Environment.MachineName + ";" + pc.doGetPgmVersionSmall();
        }

        private void myInitSatz()
        {
            satz = new Class_Sql_Berechtigung.s_satz();
        }

        /// <summary>
        /// Returns the Passwort column of the record with key 0. If the query yields no rows or
        /// more than one, the result is the empty string.
        /// </summary>
        public string getDatenbankID()
        {
            string strRet = string.Empty;
            try
            {
                string tmpSql = getSqlQry() + getSqlWhere(0);
                DataTable mtbl = myLib.doFillDataTable(db.ClassStaticDB.getConnection(), tmpSql, 1);
                if (mtbl.Rows.Count == 1)
                {
                    strRet = mtbl.Rows[0][(int)s_satz_Berechtigung.Passwort].ToString();
                }
                mtbl.Dispose();
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                throw;
            }
            return strRet;
        }

        /// <summary>
        /// Returns the value stored under keyID as a string, using a scalar query on the Passwort
        /// column. With no connection it logs and returns the empty string, and the finally block
        /// still calls closeConnection. Database errors are logged and rethrown.
        /// </summary>
        public string getKeyData(long keyID)
        {
            try
            {
                string sqlGetKey = getSqlQry(nameof(s_satz_Berechtigung.Passwort)) + getSqlWhere(keyID);
                OleDbConnection fcon = db.ClassStaticDB.getConnection();
                if (fcon == null)
                {
                    ClassLogger.Log(ToString() + " Connection fcon ist NULL, keyID:" + keyID);
                    return string.Empty; 
                }
                return myLib.doGetScalarString(fcon, null, sqlGetKey);
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                throw;
            }
            finally
            {
                db.ClassStaticDB.closeConnection();
            }
        }

        /// <summary>
        /// Updates or inserts one key. On a hit, satz already holds the row, so only the value and
        /// date change before myUpdate. On a miss satz is fresh, and ID, IDD = 0, value and the
        /// current timestamp are set for myInsert. Any failure is logged with the key and value and
        /// rethrown, so the method never returns false.
        /// </summary>
        public bool setKeyData(long keyID, string strKeyData)
        {
            try
            {
                // A missing connection raises an exception here, before any record is loaded.
                if (db.ClassStaticDB.getConnection() == null)
                {
                    throw new Exception(ToString() + " Connection fcon ist NULL");
                }
                // erst versuchen update
                if (myLoadRecord_UniqeKey(keyID))
                {
                    satz.strPw = strKeyData;
                    // nur das Datum, wie beim Insert (doGetDbDate): die Anmeldungen von heute
                    // werden mit Anlage = heute gezählt
                    satz.dtAnlageDatum = DateTime.Today;
                    myUpdate();
                }
                else
                {
                    // Erledigt, nicht gefunden und dann insert
                    satz.lID = keyID;
                    satz.lIDD = 0;
                    satz.strPw = strKeyData;
                    satz.dtAnlageDatum = DateTime.Now;
                    myInsert();
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                // A second log entry records the exact key and value that failed.
                ClassLogger.Log(ToString(), "keyID:"+ keyID, "strKeyData:" + strKeyData);
                throw;
            }
            finally
            {
                // der close schließt nur wenn der Counter auf 1 steht
                db.ClassStaticDB.closeConnection();
            }
            return true;
        }

        /// <summary>
        /// Applies the same update-or-insert to each list entry in order. On update only the value
        /// changes, and the loaded date is kept. If a keyID appears twice, the first entry inserts
        /// the row and the second finds it and updates it. The first failure stops the loop and is
        /// logged and rethrown, and entries already written stay written.
        /// </summary>
        public bool setKeyData(ref List<s_KeyBerechtigung> listKeyBerechtigung)
        {
            try
            {
                if (db.ClassStaticDB.getConnection() == null)
                {
                    string msg = "Connection fcon ist NULL";
                    ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, msg);
                    throw new Exception(msg);
                }

                for (int i = 0; i < listKeyBerechtigung.Count(); i++)
                {
                    ClassBerechtigung.s_KeyBerechtigung currSatz = listKeyBerechtigung[i];

                    // erst versuchen update
                    if (myLoadRecord_UniqeKey(currSatz.keyID))
                    {
                        satz.strPw = currSatz.strKeyData;
                        myUpdate();
                    }
                    else
                    {
                        // Nicht gefunden und dann insert
                        satz.lID = currSatz.keyID;
                        satz.lIDD = 0;
                        satz.strPw = currSatz.strKeyData;
                        satz.dtAnlageDatum = DateTime.Now;
                        myInsert();
                    }
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                throw;
            }
            finally
            {
                // der close schließt nur wenn der Counter auf 1 steht
                db.ClassStaticDB.closeConnection();
            }

            return true;
        }

        /// <summary>
        /// Builds an identifier and stores it as the value of key 0, but only if a row with key 0
        /// exists; otherwise nothing is written. The pieces are, in order: the first 4 characters
        /// of getDatenbankID, the first 4 of the first processor ID, the last 4 of the
        /// doGetWindowsProduktKey string, the machine name, and characters at index 6 to 9 of that
        /// string. The result is cut to 16 characters, so with machine name 'HOST01' it is the
        /// three 4-character pieces followed by 'HOST'.
        /// </summary>
        public void setDatenbankID()
        {
            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                OleDbConnection fcon = db.ClassStaticDB.getConnection();
                gh_liz.ClassRegistry reg = new gh_liz.ClassRegistry();
                QuadaRix.Info.System.HardwareIDs hwIDs = new QuadaRix.Info.System.HardwareIDs();
                string strHexKey = reg.doGetWindowsProduktKey();
                // Reads the current key-0 value, which the update below then replaces.
                stringBuilder.Append(getDatenbankID().Substring(0, 4));
                stringBuilder.Append(hwIDs.ProcessorIDs[0].Substring(0, 4));
                stringBuilder.Append(strHexKey.Substring(strHexKey.Length - 4, 4));
                stringBuilder.Append(Environment.MachineName);
                stringBuilder.Append(strHexKey.Substring(6, 4));
                // erst versuchen update
                if (myLoadRecord_UniqeKey(0))
                {
                    // das auf 16 Zeichen begrenzen
                    satz.strPw = stringBuilder.ToString().Substring(0, 16);
                    myUpdate();
                }
                return;
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                throw;
            }
            finally
            {
                // Ends with closeAllConnections instead of the closeConnection used elsewhere in
                // this class.
                db.ClassStaticDB.closeAllConnections();
            }
        }

        /// <summary>
        /// Loads the row with key lID into satz and returns true. With no row it replaces satz with
        /// a fresh record and returns false, ready for the caller to fill for an insert. More than
        /// one row raises a 'Duplicate Key' exception, which is logged and rethrown. If copying the
        /// single row fails, the error is logged, a message with the query is shown, and false is
        /// returned with satz possibly half filled.
        /// </summary>
        public bool myLoadRecord_UniqeKey(long lID)
        {
            OleDbConnection fcon = db.ClassStaticDB.getConnection();
            string tmpSql = getSqlQry() + getSqlWhere(lID);
            DataTable mtbl = null;
            bool bret = false;

            try
            {
                mtbl = myLib.doFillDataTable(fcon, null, tmpSql, 1);
                if (mtbl.Rows.Count > 1)
                {
                    throw new Exception("Duplicate Key:" + lID.ToString());
                }
                if (mtbl.Rows.Count == 1)
                {
                    try
                    {
                        myCopyRowToSatz(mtbl.Rows[0]);
                        bret = true;
                    }
                    catch (Exception err)
                    {
                        ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                        ClassStaticMsg.doMessage("Datensatz konnte nicht gefunden werden: " + tmpSql);
                    }
                }
                else
                {
                    satz = new s_satz();
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
            finally
            {
                // Null-conditional, because the fill call may throw before mtbl is assigned.
                mtbl?.Dispose();
                // der close schließt nur wenn der Counter auf 1 steht
                db.ClassStaticDB.closeConnection();
            }
            return bret;
        }

        /// <summary>
        /// Copies one row into satz. If ID, IDD or the date cannot be converted, for example
        /// because the value is DBNull, they fall back to 0 or DateTime's default. Only the
        /// unguarded Passwort access can reach the outer catch, and its ToString gives the empty
        /// string for DBNull.
        /// </summary>
        private void myCopyRowToSatz(DataRow row)
        {
            try
            {
                try
                {
                    satz.lID = Convert.ToInt64(row[(int)s_satz_Berechtigung.ID]);
                }
                catch (Exception)
                {
                    satz.lID = 0;
                }

                try
                {
                    satz.lIDD = Convert.ToInt64(row[(int)s_satz_Berechtigung.IDD]);
                }
                catch (Exception)
                {
                    satz.lIDD = 0;
                }
                satz.strPw = row[(int)s_satz_Berechtigung.Passwort].ToString();

                try
                {
                    satz.dtAnlageDatum = Convert.ToDateTime(row[(int)s_satz_Berechtigung.dtAnlageDatum]);
                }
                catch (Exception)
                {
                    satz.dtAnlageDatum = new DateTime();
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                throw;
            }
        }

        /// <summary>
        /// Inserts satz through doDbUpdate in insert mode. The library reports failure through its
        /// return code and fills ex by reference, which is why ex must be assigned first. A non-OK
        /// code throws that exception, which is logged and rethrown.
        /// </summary>
        private void myInsert()
        {
            try
            {
                string sqlWhere = getSqlInsert(ref satz);
                Exception ex = new Exception();
                myRC myReturn = myLib.doDbUpdate(db.ClassStaticDB.getConnection(), null, Class_Sql_Rechte.getSqlQry(), sqlWhere, mySQLfunction.e_DINSERT, ref ex);
                if (myReturn != myRC.e_OK)
                {
                    ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                    throw ex;
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                throw;
            }
            finally
            {
                db.ClassStaticDB.closeConnection();
            }
        }

        /// <summary>
        /// Writes satz back with the SQL from getSqlUpdate. A missing connection or a non-OK return
        /// code becomes an exception, and the failing statement is logged next to the message
        /// before the rethrow.
        /// </summary>
        private void myUpdate()
        {
            OleDbConnection fcon = null;
            string sqlUpdate = string.Empty;
            try
            {
                sqlUpdate = getSqlUpdate(ref satz);
                Exception ex = new Exception();
                fcon = db.ClassStaticDB.getConnection();
                if (fcon == null) { throw new Exception(ToString() + " Connection fcon ist NULL"); }
                myRC myReturn = myLib.doDbUpdate(fcon, null, Class_Sql_Rechte.getSqlQry(), sqlUpdate, mySQLfunction.e_DUPDATE, ref ex);
                if (myReturn != myRC.e_OK)
                {
                    ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, ex.Message);
                    ClassLogger.Log(ToString(), sqlUpdate);
                    throw ex;
                }
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                ClassLogger.Log(ToString(), sqlUpdate);
                throw;
            }
            finally
            {
                db.ClassStaticDB.closeConnection();
            }
        }

        /// <summary>
        /// Only meaningful after myLoadRecord_UniqeKey or one of the setters has run.
        /// </summary>
        public Class_Sql_Berechtigung.s_satz myGetCurrentRecord()
        {
            return satz;
        }

        /// <summary>
        /// Counts the rows that match this instance's user/version key and returns the count as a
        /// long scalar.
        /// </summary>
        public long myGetAnzUserAngemeldet()
        {
            string sqlWhere;
            sqlWhere = getQryCount(getSqlWhereUserAngemeldet(strKeyUser_and_ProgVersion));
            long angemeldetCount = myLib.doGetScalarLong(db.ClassStaticDB.getConnection(), null, sqlWhere);
            db.ClassStaticDB.closeConnection();
            return angemeldetCount;
        }

        /// <summary>
        /// Parses key 80004 as a short. Empty, non-numeric or out-of-range text such as '40000'
        /// gives 1, while '5' gives 5. Database errors from getKeyData propagate.
        /// </summary>
        public short myGetMaxAnzUser()
        {
            short iMaxAnzUser;
            if (!short.TryParse(getKeyData(80004), out iMaxAnzUser))
            {
                iMaxAnzUser = 1;
            }
            return iMaxAnzUser;
        }

        /// <summary>
        /// Same parsing and fallback of 1 as myGetMaxAnzUser, for key 70002.
        /// </summary>
        public short myGetAnzMonateBis2021()
        {
            short iAnzMonateBis2021;
            if (!short.TryParse(getKeyData(70002), out iAnzMonateBis2021))
            {
                iAnzMonateBis2021 = 1;
            }
            return iAnzMonateBis2021;
        }

        /// <summary>
        /// Checks in order and stops at the first hit: active test database, then 'J' under key
        /// 80003, then the command-line switch, then a trial licence. The comparison is exact and
        /// case-sensitive, so 'j' does not match.
        /// </summary>
        public bool istWartungJa()
        {
            // Bei Testdaten nicht erwünscht.
            if (QuadaRix.Container.ClassStaticStatusTestDb.BTestDatenbank_aktiv) return true;

            if (getKeyData(80003).Equals("J")) return true;
            // The command-line argument -talribex turns the option on, and so does a trial licence.
            if (ClassTool.isParamterArgument("-talribex")) return true;
            return istProbelizenzJa();
        }

        /// <summary>
        /// Like istWartungJa without the test-database shortcut, using key 80005.
        /// </summary>
        public bool istRuecksicherungJa()
        {
            if (getKeyData(80005).Equals("J")) return true;
            if (ClassTool.isParamterArgument("-talribex")) return true;
            return istProbelizenzJa();
        }

        /// <summary>
        /// True only when the licence check reports the OK trial state. The text returned through
        /// strRet is ignored.
        /// </summary>
        public bool istProbelizenzJa()
        {
            QuadaRix.Container.ClassLizenzVerwaltung LizenzVerwaltung = new Container.ClassLizenzVerwaltung();
            string strRet;
            if (LizenzVerwaltung.isProbeLizenz(out strRet) == Container.ClassLizenzVerwaltung.enumLizenzInfo.enuProbeLizenzOK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both key 810005 (read through getAnzWebQuadarixBenutzer_Numerisch) and key 810006 must
        /// hold a non-zero number. For example, '3' and '0' gives false, and an unparsable 810006
        /// value also gives false. The same local variable is reused for the second value.
        /// </summary>
        public bool istWebQuadarixAktiv()
        {
            // Bei Testdaten nicht erwünscht.
            if (QuadaRix.Container.ClassStaticStatusTestDb.BTestDatenbank_aktiv) return true;

            short iAnzWebBenutzer = getAnzWebQuadarixBenutzer_Numerisch();
            if (iAnzWebBenutzer == 0) { return false; }
            if (!short.TryParse(getKeyData(810006), out iAnzWebBenutzer))
            {
                return false;
            }
            if (iAnzWebBenutzer == 0) { return false; }
            return true;
        }

        /// <summary>
        /// Key 70001 names a single interface, so this check and istDallaBexSchnittstelle cannot
        /// both be true. A database error gives false.
        /// </summary>
        public bool istVaillantSchnittstelle()
        {
            try
            {
                string strVorgabe = "J";
                if (getKeyData(70001).Equals(strVorgabe))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Counterpart of the check above. It compares key 70001 with a different fixed text,
        /// exactly and case-sensitively, and errors give false.
        /// </summary>
        public bool istDallaBexSchnittstelle()
        {
            try
            {
                string strVorgabeDallaBex = "DallaBex";
                if (getKeyData(70001).Equals(strVorgabeDallaBex))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Unlike the interface checks, these two 'J' flags have no try/catch, so a database error
        /// from getKeyData reaches the caller.
        /// </summary>
        public bool istTalribexLizenzBerichtMaStundenJa()
        {
            if (getKeyData(80007).Equals("J")) return true;
            return false;
        }

        /// <summary>
        /// Same 'J' test as the method above, for key 80008.
        /// </summary>
        public bool istTalribexLizenzMonatsberichtMaMultipleAuswahlJa()
        {
            if (getKeyData(80008).Equals("J")) return true;
            return false;
        }

        // Trägt das Datum mit dem lID (Anzahl Anmeldungen) in die DB
        public void mySetWindowsUser()
        {
            try
            {
                // If a row already holds this user/version string, its ID is reused. Otherwise the
                // next login ID is derived from the highest one. setKeyData then updates or
                // inserts that row, and any error is only logged.
                string sqlGetUserKey_andVersion = getSqlGetUserKey(strKeyUser_and_ProgVersion);
                long iKey = myLib.doGetScalarLong(db.ClassStaticDB.getConnection(), null, sqlGetUserKey_andVersion);
                // neuer Datensatz - Key muss also ermittelt werden
                if (iKey <= 0)
                {
                    sqlGetUserKey_andVersion = getSqlMaxAnmeldungID();
                    iKey = myLib.doGetScalarLong(db.ClassStaticDB.getConnection(), null, sqlGetUserKey_andVersion);
                    // With no previous login the ID is 10000. A highest ID of 10004 gives 10005. A
                    // highest ID of 10050 gives 10051, which exceeds 10050, so it wraps to 10000
                    // and the error message is shown.
                    if (iKey < 1)
                    {
                        iKey = 10000; // beim Reset
                    }
                    else
                    {
                        iKey++;
                        if (iKey > 10050)
                        {
                            iKey = 10000;  // Reset und keine Nummern verwenden, andere verwenden
                            //Login-Id auf 10000  zurückgesetzt
                            ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, kStrFehler);
                            ClassStaticMsg.doMessage(kStrFehler, "Unerwarteter Fehler");
                        }
                    }
                }
                setKeyData(iKey, strKeyUser_and_ProgVersion);
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                return;
            }
        }

        public void myDeleteAlteAnmeldungen()
        {
            try
            {
                // Deletes earlier login rows selected by the user/version key. Failures are logged
                // and not rethrown.
                string deleteAlte = getSqlDeleteAlteAnmeldung(strKeyUser_and_ProgVersion);
                myLib.doExecuteNonQuery(db.ClassStaticDB.getConnection(), null, deleteAlte);
            }
            catch (Exception err)
            {
                ClassLogger.Log(ToString(), MethodInfo.GetCurrentMethod().Name, err.Message);
                return;
            }
            finally
            {
                db.ClassStaticDB.closeConnection();
            }
        }

        /// <summary>
        /// Key 80006 is shared by this getter and setDB_Version.
        /// </summary>
        public string getDB_Version()
        {
            return getKeyData(80006);
        }

        public void setDB_Version(string strDB_Version)
        {
            long keyID = 80006;
            setKeyData(keyID, strDB_Version);
        }

        /// <summary>
        /// Diese Funktion setzt die Karenzzeit für die KeyBerechtigung.
        ///Sie tut dies auf Basis des Standardwertes für "Erledigte Auftrage" aus den Settings. 
        /// </summary>
        public string setKarenzZeitErledigteAuft()
        {
            // Copies the configured setting into key 810008 through setKeyData and returns the
            // same text.
            string strKarenzzeitErledigteAuft = ClassSettings.doGetValue(ClassSettings.enumSetting.StdAuftragGeschlossenSeit);
            long keyID = 810008;
            setKeyData(keyID, strKarenzzeitErledigteAuft);
            return strKarenzzeitErledigteAuft;
        }

        // KundenNr durch TalribexIT vergeben und hier freigeschaltet
        public string getKndNrBeiTalribex()
        {
            return getKeyData(810001);
        }

        /// <summary>
        /// Raw text of key 810005, the same key that getAnzWebQuadarixBenutzer_Numerisch parses.
        /// </summary>
        public string getAnzWebQuadarixBenutzer_Alpha()
        {
            return getKeyData(810005);
        }
        
        /// <summary>
        /// The fallback here is 0, not 1 as in myGetMaxAnzUser, so an empty or unparsable entry
        /// counts as no web users and makes istWebQuadarixAktiv return false.
        /// </summary>
        public short getAnzWebQuadarixBenutzer_Numerisch()
        {
            short iAnzWebBenutzer;
            if (!short.TryParse(getKeyData(810005), out iAnzWebBenutzer))
            {
                iAnzWebBenutzer = 0;
            }
            return iAnzWebBenutzer;
        }

        public string getMsgLizenzEinschraenkung()
        {
            ClassMandant mdt = new ClassMandant();
            ClassFm Fm = new ClassFm();
            StringBuilder strMeldung = new StringBuilder();
            // The localized not-licensed message from ClassFm comes first, then a fixed contact
            // line, separated by a space.
            strMeldung.Append(Fm.myGetMsg(ClassFm.enumMsg.Funktion_nicht_lizenziert)).Append(" ");
            strMeldung.Append("Beispiel Software GmbH, Max Mustermann");
            strMeldung.Append(", Telefon ").Append("01234-567890");
            strMeldung.Append(" oder EMail ").Append("zeitwirtschaft@beispiel.example").Append(".");
            return strMeldung.ToString();
        }

        /// <summary>
        /// Key/value pair read by the list overload of setKeyData. keyID selects the row and
        /// strKeyData becomes its Passwort value.
        /// </summary>
        public struct s_KeyBerechtigung
        {
            public long keyID;
            public string strKeyData;
        }

    } // class ClassBerechtigung
}
