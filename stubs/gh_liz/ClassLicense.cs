// Stand-in for ClassLicense of the licence library gh_liz, whose key check cannot be had.
// It accepts no key and makes none: chkLicense is false for every key, and getCreateLicense gives
// a text that no key typed into the licence dialog can equal.
namespace gh_liz
{
    public class ClassLicense
    {
        /// <summary>
        /// Lower-case and not 35 characters long, so it never equals the six upper-cased groups of
        /// five characters joined by '-' that the licence dialog compares it with.
        /// </summary>
        private const string kKEINE_LIZENZ = "keine Lizenz";

        /// <param name="strDatenbankID">ID of the database the key belongs to</param>
        public ClassLicense(string strDatenbankID)
        {
        }

        public string getCreateLicense()
        {
            return kKEINE_LIZENZ;
        }

        public bool chkLicense(string strLizenz)
        {
            return false;
        }
    }
}
