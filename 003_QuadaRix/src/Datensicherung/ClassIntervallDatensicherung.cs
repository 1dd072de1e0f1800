/*
 * Decides whether a new backup is due, from two stored settings: the interval in days and the date
 * of the last backup. The constructor reads both. When no last date is stored yet, it stores today
 * first, so a new installation counts its interval from now.
 */
using System;
using System.Reflection;
using QuadaRix.Allgemein;

namespace QuadaRix.Datensicherung
{
    internal class ClassIntervallDatensicherung
    {
        private string strSicherungsIntervall;
        private string strLetzteSicherungAm;
        
        public ClassIntervallDatensicherung()
        {
            strSicherungsIntervall = ClassSettings.doGetValue(ClassSettings.enumSetting.SicherungsIntervall);
            strLetzteSicherungAm = ClassSettings.doGetValue(ClassSettings.enumSetting.LetzteSicherungAm);
            if (string.IsNullOrEmpty(strLetzteSicherungAm))
            {
                setDatumSicherung();
                strLetzteSicherungAm = ClassSettings.doGetValue(ClassSettings.enumSetting.LetzteSicherungAm);
            }
        }

        public void setDatumSicherung()
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.LetzteSicherungAm, DateTime.Now.ToShortDateString());
        }

        public bool istSicherungRatsam()
        {
            try
            {
                // The date is stored as a short date string, so it parses in the current culture
                // to midnight of that day.
                DateTime lastSicherung = Convert.ToDateTime(strLetzteSicherungAm);
                short sIntervall;
                if (!short.TryParse(strSicherungsIntervall, out sIntervall)) return false;
                if (sIntervall < 1) return false;
                DateTime ratsamefSicherung = lastSicherung.AddDays(sIntervall);
                // The check is strictly later: with a last backup on day D and an interval of 7,
                // this is true from just after midnight that begins day D+7.
                if (DateTime.Compare(DateTime.Now, ratsamefSicherung) > 0)
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            return false;
        }
    }
}
