using System;
using System.Reflection;
using QuadaRix.Allgemein;
using QuadaRix.db;


namespace QuadaRix.Container
{
    /// <summary>
    /// Combines the registered product key, date limits from stored key data and a trial period
    /// into one enumLizenzInfo result.
    /// </summary>
    class ClassLizenzVerwaltung
    {

        public enum enumLizenzInfo
        {
            enuLizenzOK = 0,                                // Lizenz ist installiert und gültig, somit freie Bahn
            enuKeineLizenzInRegistry = 1,                   // In der Registry fehlt die Lizenz
            enuLizenzNrPasstNicht = 2,                      // Registry-Eintrag und Lizenz-Nr der DB passen nicht
            enuProbeLizenzOK = 3,                           // Probe-Lizenz läuft noch
            enuKeinProbeLizenz = 4,                         // Bisher wurde noch keine Probe-Lizenz erstellt
            enuProbeLizenzAbgelaufen = 5,                   // Der Probezeitraum ist um und es fehlt die Kunden-Lizenz
            enuLizenzAnfordern = 6,                         // Weder in Registry gefunden noch eine Probe-Lizenz
            enuLizenzOderProbeAnfordern = 7,                // Weder Produkt-Lizenz noch Probe gefunden
            enuLizenzAbgelaufen = 8,                        // Zeitraum um, neue Lizenz anfordern
            enuLizenzNichtAktiv = 9                         // Lizenz ist noch nicht aktiv
        };


        #region ---- Attribute:
        private string strLizenzInfo = String.Empty;
        private ClassFm myMsg = new ClassFm();

        /// <summary>
        /// Static, so doGetActiveLizenz reports the last product-key result across instances. It
        /// starts as "no license in registry".
        /// </summary>
        private static enumLizenzInfo enuRcLizenz = enumLizenzInfo.enuKeineLizenzInRegistry;
        #endregion


        #region ---- Methode:

        /// <summary>
        /// doLizenzCheck:
        ///                 Lizenz-Behandlung:
        ///                 1.  Prüfen ob in Registry eine Lizenz vorhanden
        ///                 2.  wenn vorhanden die dort eingetragene Lizenz mit der Datenbank vergleichen
        ///                 3.  wenn beide ungleich oder keine Eintrag in Registry: Probelizenz prüfen
        ///                 3.1.mit speichern der ersten angewendeten Probelizenz in DB / Tabelle
        ///                 3.2.mit errechnen der Restdauer und prüfen ob abgelaufen aufgrund Systemdatum
        ///                 3.3.wenn Probelizenz noch gültig so muss mit jedem Start dieses "ablaufende Datum" wieder ermittelt werden
        /// </summary>
        public enumLizenzInfo doLizenzCheck(out string strMsg)
        {
            try
            {
                strMsg = String.Empty;
                string strDatumEndeProbe = String.Empty;

                // The product key is checked first. The trial is only examined when the key is
                // neither OK, expired nor inactive.
                enuRcLizenz = isLizenKeyGueltig();

                if (enuRcLizenz == enumLizenzInfo.enuLizenzOK)
                {
                    strLizenzInfo = "Die Lizenz für die Zeitwirtschaft ist gültig";
                    return enuRcLizenz;
                }

                if (enuRcLizenz == enumLizenzInfo.enuLizenzAbgelaufen)
                {
                    strMsg = myMsg.myGetMsg(ClassFm.enumMsg.Lizenz_abgelaufen);
                    return enumLizenzInfo.enuLizenzAbgelaufen;
                }

                if (enuRcLizenz == enumLizenzInfo.enuLizenzNichtAktiv)
                {
                    strMsg = myMsg.myGetMsg(ClassFm.enumMsg.Lizenz_nicht_aktiv);
                    return enumLizenzInfo.enuLizenzNichtAktiv;
                }

                enumLizenzInfo enuRcProbe = this.isProbeLizenz(out strDatumEndeProbe);
                if (enuRcProbe == enumLizenzInfo.enuProbeLizenzOK)
                {
                    strLizenzInfo = strDatumEndeProbe;
                    return enuRcProbe;
                }

                if (enuRcProbe == enumLizenzInfo.enuProbeLizenzAbgelaufen)
                {
                    strMsg = myMsg.myGetMsg(ClassFm.enumMsg.ProbeLizenz_abgelaufen);
                    // An expired trial is mapped to enuLizenzAnfordern, so this method never
                    // returns enuProbeLizenzAbgelaufen itself.
                    return enumLizenzInfo.enuLizenzAnfordern;
                }

                // Reached when no trial has been started, or the trial check failed.
                if (enuRcLizenz == enumLizenzInfo.enuKeineLizenzInRegistry)
                {
                    return (enumLizenzInfo.enuLizenzOderProbeAnfordern);
                }

                if (enuRcLizenz == enumLizenzInfo.enuLizenzNrPasstNicht)
                {
                    strMsg = myMsg.myGetMsg(ClassFm.enumMsg.Lizenz_passt_nicht_zur_DB);
                    return (enumLizenzInfo.enuLizenzAnfordern);
                }

                // Any remaining combination ends as enuLizenzNrPasstNicht with a generic input
                // message.
                strMsg = myMsg.myGetMsg(ClassFm.enumMsg.Eingabe_falsch);
                return (enumLizenzInfo.enuLizenzNrPasstNicht);
            }
            catch (Exception exp)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                throw;
            }
        }

        /// <summary>
        /// Vergleich dieser Stammdaten:
        /// 1. bis wann darf die Zeitwirtschaft lokal genutzt werden
        /// 2. bis wann darf die Zeitwirtschaft für alle Mitarbeiter genutzt werden
        /// </summary>
        private enumLizenzInfo doLizenzCheck_ServerData()
        {
            // dateAktiv defaults to now, so missing or unparsable data under key 80001 counts as
            // active.
            DateTime dateAktiv = DateTime.Now;
            DateTime dateAbEndeSystem;
            dateAbEndeSystem = default;
            // This fixed date means "no end date". Unreadable data under key 80002 is replaced by
            // it and therefore counts as unlimited.
            DateTime dateAbEndeAlle = new DateTime(2001, 1, 1);

            try
            {
                ClassBerechtigung itsBerechtigung = new ClassBerechtigung();

                //// ---- Ist die Zeitwirtschaft auf diesem Arbeitsplatz aktiv?
                try
                {
                    dateAktiv = Convert.ToDateTime(itsBerechtigung.getKeyData(80001));
                }
                catch (Exception)
                {
                }
                // An activation date later than now means the license is not yet active.
                if (DateTime.Compare(dateAktiv, DateTime.Now) > 0)
                {
                    return enumLizenzInfo.enuLizenzNichtAktiv;
                }

                //// ---- Ist das Ende des Nutzungszeitraums innerhalb des Systems hier aktiv?
                try
                {
                    dateAbEndeSystem = Convert.ToDateTime(itsBerechtigung.getKeyData(80002));
                }
                catch (Exception)
                {
                    dateAbEndeSystem = dateAbEndeAlle;
                }

                //// ---- mit leerem Datum ist die Lizenz ok
                if (DateTime.Compare(dateAbEndeAlle, dateAbEndeSystem) == 0)
                {
                    return enumLizenzInfo.enuLizenzOK;
                }

                //// ---- ist die Lizenz im Mandantensatz abgelaufen? Nutzer benachrichtigen und zum Kauf der Lizenz auffordern
                if (DateTime.Compare(DateTime.Now, dateAbEndeSystem) > 0)
                {
                    return enumLizenzInfo.enuLizenzAbgelaufen;
                }
            }
            catch (Exception exp)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                throw;
            }

            return (enumLizenzInfo.enuLizenzOK);
        }

        public string doGetLizenzInfo()
        {
            ClassMandant itsMandant = new ClassMandant();
            // strLizenzInfo stays empty until doLizenzCheck has found a valid license or a running
            // trial.
            return itsMandant.myGetName() + Environment.NewLine + strLizenzInfo;
        }

        public enumLizenzInfo doGetActiveLizenz()
        {
            return enuRcLizenz;
        }

        #endregion
        #region ---- Probe-Lizenz:
        public string doGetLizenzNr()
        {
            // Static, and set only after chkLicense accepted the registry key. Otherwise it is
            // empty.
            return strLizenzNrRegistriert;
        }

        /// <summary>
        /// setProbeLizenz:
        ///                 Beginn der Probelizenz mit dem heutigen Datum speichern
        /// </summary>
        public bool setProbeLizenz()
        {
            try
            {
                ClassStaticDB.getConnection();

                QuadaRix.SQL.Class_Sql_Rechte.s_satz sPSatz = default;

                // ---- Benutzerdaten an Rechtedaten binden für eindeutige Zuordnung
                ClassBenutzer itsBenutzer = new ClassBenutzer();
                // The trial start is bound to the rights row of user "Admin". Unlike
                // isProbeLizenz, this does not create the user when it is missing.
                itsBenutzer.myLoadRecord_UniqeKey("Admin");
                ClassRechte itsRecht = new ClassRechte();

                sPSatz.key.lNr = 0;
                sPSatz.lRechte_ID_von_Benutzer = itsBenutzer.myGetBenutzerNr();

                // The date is stored as an integer in yyyyMMdd form: year*10000 + month*100 + day,
                // e.g. 2030, 4, 9 gives 20300409.
                int lYear = DateTime.Now.Year * 10000;
                int lMonth = DateTime.Now.Month * 100;
                sPSatz.lDatumAbProbeLizenz = lYear + lMonth + DateTime.Now.Day;

                // Inserts or updates, so an existing trial start is overwritten with today.
                if (!itsRecht.myLoadRecord_UniqeKey(sPSatz.lRechte_ID_von_Benutzer))
                {
                    itsRecht.myInsert(sPSatz.lDatumAbProbeLizenz, sPSatz.lRechte_ID_von_Benutzer);
                }
                else
                {
                    itsRecht.myUpdate(sPSatz.lDatumAbProbeLizenz, sPSatz.lRechte_ID_von_Benutzer);
                }
            }
            catch (Exception exp)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                ClassStaticMsg.doMessage(exp.Message, "Unerwarteter Fehler");
                return false;
            }
            finally
            {
                // The connection is closed in every case, including after a failure.
                ClassStaticDB.closeConnection();
            }

            return true;
        }

        /// <summary>
        /// isProbeLizenz: 
        ///                 1. prüfen ob Probelizenz laufend
        ///                 2. prüfen Probelizenz installieren
        /// </summary>
        public enumLizenzInfo isProbeLizenz(out string strDatumEndeProbe)
        {
            strDatumEndeProbe = string.Empty;

            try
            {
                ClassStaticDB.getConnection();

                QuadaRix.SQL.Class_Sql_Rechte.s_satz sPSatz = default;

                // ---- Benutzerdaten an Rechtedaten binden für eindeutige Zuordnung
                ClassBenutzer itsBenutzer = new ClassBenutzer();
                // The Admin user is created if missing, so the rights row has a user number to
                // refer to.
                if (!itsBenutzer.myLoadRecord_UniqeKey("Admin"))
                {
                    itsBenutzer.myInsertRecord("Admin", "Admin");
                }

                ClassRechte itsRecht = new ClassRechte();

                sPSatz.key.lNr = 0;
                sPSatz.lRechte_ID_von_Benutzer = itsBenutzer.myGetBenutzerNr();

                if (!itsRecht.myLoadRecord_UniqeKey(sPSatz.lRechte_ID_von_Benutzer))
                {
                    // The new row is inserted with lDatumAbProbeLizenz 0 from the default struct.
                    // The check below reads that back as "no trial yet".
                    itsRecht.myInsert(sPSatz.lDatumAbProbeLizenz, sPSatz.lRechte_ID_von_Benutzer);
                }

                sPSatz = itsRecht.myGetCurrentRecord();
                if (sPSatz.lDatumAbProbeLizenz == 0)
                {
                    return enumLizenzInfo.enuKeinProbeLizenz;
                }

                // Splits yyyyMMdd: 20300409 gives year 2030, month 203004 - 203000 = 4, day
                // 20300409 - 20300000 - 400 = 9.
                int year = Convert.ToInt32(sPSatz.lDatumAbProbeLizenz) / 10000;
                int month = (Convert.ToInt32(sPSatz.lDatumAbProbeLizenz) / 100) - (year * 100);
                int day = Convert.ToInt32(sPSatz.lDatumAbProbeLizenz) - (year * 10000) - (month * 100);

                // An impossible stored date makes the DateTime constructor throw. The catch
                // reports it and returns enuKeinProbeLizenz.
                DateTime dtDatumAbProbe = new DateTime(year, month, day);
                DateTime dtDatumEndeProbe = dtDatumAbProbe.AddMonths(ClassKonstanten.iLizenzMonateFrei);

                strDatumEndeProbe = "Probelizenz gültig bis " + dtDatumEndeProbe.ToShortDateString();

                // dtDatumEndeProbe is midnight, so the trial counts as expired from the start of
                // the displayed end day.
                if (DateTime.Compare(DateTime.Now, dtDatumEndeProbe) > 0)
                {
                    return enumLizenzInfo.enuProbeLizenzAbgelaufen;
                }
            }
            catch (Exception exp)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                ClassStaticMsg.doMessage(exp.Message, "Unerwarteter Fehler");
                // Errors count as "no trial", which doLizenzCheck turns into a request for a
                // license or trial.
                return enumLizenzInfo.enuKeinProbeLizenz;
            }
            finally
            {
                ClassStaticDB.closeConnection();
            }

            return enumLizenzInfo.enuProbeLizenzOK;
        }
        #endregion
        #region ---- Produkt-Lizenz:

        private static string strLizenzNrRegistriert = string.Empty;

        /// <summary>
        /// isLizenKeyGueltig:
        ///                 1. prüfen ob Lizenz vorhanden
        ///                 2. prüfen ob Lizenz mit der Kundennummer stimmt
        /// </summary>
        public enumLizenzInfo isLizenKeyGueltig()
        {
            try
            {
                ClassBerechtigung itsBerechtigung = new ClassBerechtigung();
                // The database ID serves as customer number. The registry key is checked against
                // it.
                string strKundennr = itsBerechtigung.getDatenbankID();

                // ---- Kundennr und den Lizenzschlüssel mit Stammdaten vergleichen
                gh_liz.ClassRegistry itsRegistry = new gh_liz.ClassRegistry();
                string strLizenzNr = itsRegistry.doReadRegistryLizenz();
                if (string.IsNullOrEmpty(strLizenzNr))
                {
                    return enumLizenzInfo.enuKeineLizenzInRegistry;
                }

                gh_liz.ClassLicense objClass_Lic = new gh_liz.ClassLicense(strKundennr);
                if (!string.IsNullOrEmpty(strLizenzNr))
                {
                    if (objClass_Lic.chkLicense(strLizenzNr))
                    {
                        // ---- ok, weiter:
                        strLizenzNrRegistriert = strLizenzNr;
                        // Even a matching key is still subject to the activation and end dates in
                        // the stored key data.
                        return this.doLizenzCheck_ServerData();
                    }
                }

                return enumLizenzInfo.enuLizenzNrPasstNicht;
            }
            catch (Exception exp)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                throw;
            }
        }
        #endregion
    }
}
