/*
 * Uses the customer record with number 0 as its own data, loading it once through ClassKunde in
 * the constructor and keeping a copy in satz. From that copy it derives a name, address, phone
 * text and an FTP folder name. The mail address is stored separately through ClassBerechtigung
 * under key 99999, and mySetKdData writes a record back by trying an update and falling back to an
 * insert.
 */
using System;
using System.Text;

using gh_lib;
using QuadaRix.Container;
using QuadaRix.SQL;

namespace QuadaRix
{
    class ClassMandant
    {
        private SQL.Class_Sql_Kunde.s_satz satz;

        private ClassKunde myKnd = new ClassKunde();

        /// <summary>
        /// Loads customer number 0; load exceptions are logged and rethrown. If no row matches,
        /// satz ends up as the empty record.
        /// </summary>
        public ClassMandant()
        {
            try
            {
                satz.keyKnd.lKndNr = 0;
                myKnd.myLoadRecord_UniqeKey(satz.keyKnd);
                satz = myKnd.myGetCurrentRecord();
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Lowercases the name, turns spaces and hyphens into underscores, umlauts into plain
        /// vowels and "+" into "u", e.g. "Bäcker-Team" gives "backer_team". An active test database
        /// overrides the result with "TestDatenbank", and certain machine names override it with
        /// "test".
        /// </summary>
        public String myGet_FTP_Folder()
        {
            String strName = this.myGetName().ToLower();
            while (strName.IndexOf(" ") > -1)
                strName = strName.Replace(" ", "_");
            while (strName.IndexOf("Ü") > -1)
                strName = strName.Replace("Ü", "U");
            while (strName.IndexOf("ü") > -1)
                strName = strName.Replace("ü", "u");
            while (strName.IndexOf("Ä") > -1)
                strName = strName.Replace("Ä", "A");
            while (strName.IndexOf("ä") > -1)
                strName = strName.Replace("ä", "a");
            while (strName.IndexOf("Ö") > -1)
                strName = strName.Replace("Ö", "O");
            while (strName.IndexOf("ö") > -1)
                strName = strName.Replace("ö", "o");
            while (strName.IndexOf("-") > -1)
                strName = strName.Replace("-", "_");
            while (strName.IndexOf("+") > -1)
                strName = strName.Replace("+", "u");

            if (ClassStaticStatusTestDb.BTestDatenbank_aktiv)
            {
                strName = "TestDatenbank";
            }
            else
            {
                if ((System.Environment.MachineName.StartsWith("PCML")) ||
                    (System.Environment.MachineName.Equals("PCDG")) ||
                    (System.Environment.MachineName.Equals("THINKPAD-DEV1")))
                    strName = "test";
            }

            return strName;
        }

        public String myGetName()
        {
            // Same fallback rules as ClassKunde.myGetName, but with the default "Mandant".
            if (string.IsNullOrWhiteSpace(satz.StrKndNNm) && (string.IsNullOrWhiteSpace(satz.StrKndVNm)))
                return "Mandant";

            if ((string.IsNullOrWhiteSpace(satz.StrKndNNm)) && (!string.IsNullOrWhiteSpace(satz.StrKndVNm)))
                return satz.StrKndVNm;

            if ((!string.IsNullOrWhiteSpace(satz.StrKndNNm)) && (string.IsNullOrWhiteSpace(satz.StrKndVNm)))
                return satz.StrKndNNm;

            return satz.StrKndVNm.Trim() + " " + satz.StrKndNNm.Trim();
        }

        public String myGetAdresse()
        {
            // Unlike ClassKunde.myGetAdresse, no part is trimmed here.
            System.Text.StringBuilder mySB = new StringBuilder(satz.StrKndStr).Append(" ").Append(satz.StrKndHsNr);
            mySB.Append(", ").Append(satz.StrKndPlz).Append(" ").Append(satz.StrKndOrt);
            return mySB.ToString();
        }

        public String myGetMailAdresse()
        {
            ClassBerechtigung myBerechtigung = new ClassBerechtigung();
            return myBerechtigung.getKeyData(99999);
        }

        public String myGetTelefon()
        {
            // The second number is appended after " / " only when it is not blank.
            System.Text.StringBuilder mySB = new StringBuilder(satz.StrKndTel1);
            if (!string.IsNullOrWhiteSpace(satz.StrKndTel2))
                mySB.Append(" / ").Append(satz.StrKndTel2);

            return mySB.ToString(); ;
        }

        /// <summary>
        /// Any result other than Updated leads to an insert; the insert's result and ex are
        /// discarded. The cached satz is not refreshed.
        /// </summary>
        public void mySetKdData(ref Class_Sql_Kunde.s_satz satzMand)
        {
            Exception ex = new Exception();
            ClassMyLib.myRC rtcGBool = myKnd.myUpdate(ref satzMand, ref ex);
            if (ClassMyLib.myRC.Updated == rtcGBool)
                return;

            myKnd.myInsert(ref satzMand, ref ex);
        }

        public Boolean mySetMailAdresse(String strNeueMailAdresse)
        {
            ClassBerechtigung myBerechtigung = new ClassBerechtigung();
            return myBerechtigung.setKeyData(99999, strNeueMailAdresse);
        }

        public Class_Sql_Kunde.s_satz myGetCurrentRecord()
        {
            return satz;
        }

        /// <summary>
        /// Only a last name exactly equal to "Firmennamen," counts as invalid.
        /// </summary>
        public Boolean istNameMandGueltig()
        {
            if ("Firmennamen,".Equals(satz.StrKndNNm))
                return false;
            return true;
        }

    }
}
