using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows;
using gh_lib;
using QuadaRix.Info;
using QuadaRix.SQL;
using static gh_lib.ClassMyLib;

namespace QuadaRix
{
    /// <summary>
    /// Benutzer der Zeitwirtschaft (Tabelle Benutzer) und die Anmeldung. satz hält den zuletzt
    /// geladenen oder angelegten Benutzer. Die gleichzeitigen Anmeldungen führt ClassBerechtigung
    /// in den Schlüsseln 10000-10050 als "UserName+MachineName;Version".
    /// </summary>
    class ClassBenutzer
    {
        private Class_Sql_Benutzer.s_satz satz;
        private ClassMyLib myLib = new ClassMyLib();

        public ClassBenutzer()
        {
            satz = new Class_Sql_Benutzer.s_satz();
        }

        #region Anmelden
        /// <summary>
        /// Anmeldung: zuerst Name und Passwort, dann die Anzahl der Anmeldungen. Angemeldet sind die
        /// heutigen Einträge der anderen PCs; zusammen mit diesem darf es nicht mehr sein, als Schlüssel
        /// 80004 erlaubt. w_schauVersion ist false, wenn die Anmeldung nur an dieser Grenze scheitert.
        /// Bei Erfolg wird dieser PC mit seiner Programmversion eingetragen.
        /// </summary>
        public bool myUserAnmelden(string strUser, string strPw, out bool w_schauVersion)
        {
            w_schauVersion = true;
            string strSql = Class_Sql_Benutzer.getQryCount() + Class_Sql_Benutzer.getWhereBenutzerPasswort(strUser, strPw);
            int iAnzahl = myLib.doGetCount(db.ClassStaticDB.getConnection(), null, strSql);
            db.ClassStaticDB.closeConnection();
            if (iAnzahl < 1)
            {
                return false;
            }

            ClassBerechtigung berechtigung = new ClassBerechtigung();
            berechtigung.myDeleteAlteAnmeldungen();
            if (berechtigung.myGetAnzUserAngemeldet() + 1 > berechtigung.myGetMaxAnzUser())
            {
                w_schauVersion = false;
                return false;
            }
            berechtigung.mySetWindowsUser();
            return true;
        }

        /// <summary>
        /// Vergleicht die Programmversion dieses PCs mit denen der angemeldeten PCs und nennt
        /// die PCs mit einer anderen Version. Liefert true, wenn die Versionen ungleich sind.
        /// </summary>
        public bool mySindPgmVersionenUngleich()
        {
            try
            {
                string strVersion = new ClassPC_Info().doGetPgmVersionSmall();
                string strIch = Environment.UserName + Environment.MachineName;
                // myUserAnmelden hat die Anmeldungen der Vortage bereits gelöscht
                DataTable dt = myLib.doFillDataTable(db.ClassStaticDB.getConnection(), Class_Sql_Berechtigung.getSqlAlleAngemeldet());
                db.ClassStaticDB.closeConnection();

                List<string> listAelter = new List<string>();
                List<string> listNeuer = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    // Passwort-Spalte: "UserName+MachineName;Version"
                    string[] arrKey = row[Class_Sql_Berechtigung.KCOL_PASSWORT].ToString().Split(';');
                    if (arrKey.Length < 2 || arrKey[0].Equals(strIch) || arrKey[1].Equals(strVersion)) continue;
                    if (string.CompareOrdinal(arrKey[1], strVersion) < 0)
                        listAelter.Add(arrKey[0] + " (" + arrKey[1] + ")");
                    else
                        listNeuer.Add(arrKey[0] + " (" + arrKey[1] + ")");
                }
                dt.Dispose();

                ClassFm fm = new ClassFm();
                if (listNeuer.Count > 0)
                {
                    ClassStaticMsg.doMessage(fm.myGetMsg(ClassFm.enumMsg.PgmVersionAelter) + Environment.NewLine + strIch + " (" + strVersion + ")", "Programmversion");
                    return true;
                }
                if (listAelter.Count > 0)
                {
                    ClassStaticMsg.doMessage(fm.myGetMsg(ClassFm.enumMsg.PgmVersionNeuer) + Environment.NewLine + string.Join(Environment.NewLine, listAelter), "Programmversion");
                    return true;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Name des angemeldeten Benutzers; die Anmeldung legt ihn unter "username" in den
        /// Application-Properties ab.
        /// </summary>
        public string myGetActiverUser()
        {
            return Convert.ToString(Application.Current.Properties["username"]);
        }

        /// <summary>
        /// wie myGetActiverUser, die Umlaute und ß ersetzt (für Dateinamen)
        /// </summary>
        public string myGetActiverUser_OhneUmlaut()
        {
            return myGetActiverUser().Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue")
                .Replace("Ä", "Ae").Replace("Ö", "Oe").Replace("Ü", "Ue").Replace("ß", "ss");
        }

        public bool isUserAdmin()
        {
            return myGetActiverUser().Equals(ClassKonstanten.strAdmin);
        }
        #endregion Anmelden

        #region Datensatz
        /// <summary>
        /// Tabelle mit der Spalte Name aller Benutzer
        /// </summary>
        public void myListTableName(out DataTable dt)
        {
            dt = myLib.doFillDataTable(db.ClassStaticDB.getConnection(), Class_Sql_Benutzer.getSqlQryName());
            db.ClassStaticDB.closeConnection();
        }

        /// <summary>
        /// Lädt den Benutzer mit diesem Namen; ohne Treffer ist satz leer (key.lNr == 0).
        /// </summary>
        public bool myLoadRecord_UniqeKey(string strName)
        {
            DataTable dt = null;
            try
            {
                dt = myLib.doFillDataTable(db.ClassStaticDB.getConnection(), Class_Sql_Benutzer.getSqlQry() + Class_Sql_Benutzer.getWhereBenutzer(strName), 1);
                satz = new Class_Sql_Benutzer.s_satz();
                if (dt.Rows.Count == 1)
                {
                    satz.key.lNr = Convert.ToInt64(dt.Rows[0][0]);
                    satz.strName = dt.Rows[0][1].ToString();
                    satz.strPw = dt.Rows[0][2].ToString();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
            finally
            {
                dt?.Dispose();
                db.ClassStaticDB.closeConnection();
            }
            return false;
        }

        public Class_Sql_Benutzer.s_satz myGetCurrentRecord()
        {
            return satz;
        }

        public long myGetBenutzerNr()
        {
            return satz.key.lNr;
        }

        /// <summary>
        /// legt den Benutzer mit der nächsten Nummer an; danach ist er der aktuelle Datensatz
        /// </summary>
        public myRC myInsertRecord(string strName, string strPw)
        {
            Class_Sql_Benutzer.s_satz satzNeu = new Class_Sql_Benutzer.s_satz();
            satzNeu.key.lNr = myLib.doGetScalarLong(db.ClassStaticDB.getConnection(), null, Class_Sql_Benutzer.getQryMax()) + 1;
            db.ClassStaticDB.closeConnection();
            satzNeu.strName = strName;
            satzNeu.strPw = strPw;

            Exception ex = new Exception();
            Class_Sql_update sqlUpd = new Class_Sql_update();
            myRC rc = sqlUpd.myInsert(Class_Sql_Benutzer.getSqlQry(), Class_Sql_Benutzer.getSqlInsert(ref satzNeu), ref ex);
            if (rc != myRC.myInsertOK)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw ex;
            }
            satz = satzNeu;
            return rc;
        }

        /// <summary>
        /// prüft das Passwort des geladenen Benutzers
        /// </summary>
        public bool myPasswortPruefen(string strPw)
        {
            return string.Equals(strPw, satz.strPw);
        }

        /// <summary>
        /// speichert das neue Passwort des geladenen Benutzers
        /// </summary>
        public void myUpdatePasswort(string strPwNeu)
        {
            Class_Sql_Benutzer.s_satz satzNeu = satz;
            satzNeu.strPw = strPwNeu;
            Exception ex = new Exception();
            Class_Sql_update sqlUpd = new Class_Sql_update();
            if (sqlUpd.myUpdate(Class_Sql_Benutzer.getSqlQry(), Class_Sql_Benutzer.getSqlUpdate(ref satzNeu), ref ex) != myRC.myRCOK)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw ex;
            }
            satz = satzNeu;
        }
        #endregion Datensatz
    }
}
