using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using gh_lib;
using QuadaRix.db;

namespace QuadaRix
{
    /// <summary>
    /// Hilfsmethoden für Datum, Prüfungen der Eingaben, Startparameter und das Füllen von Auswahllisten
    /// </summary>
    static class ClassTool
    {
        #region Datum
        /// <summary>
        /// liefert das leere Datum (31.12.1899)
        /// </summary>
        public static DateTime doGetEmptyDate()
        {
            // Stands for an empty date; comparisons must use this exact value.
            return new DateTime(1899, 12, 31, 0, 0, 0);
        }

        public static DateTime doGetYesterDay()
        {
            return DateTime.Today.AddDays(-1);
        }

        /// <summary>
        /// Montag der Woche, in der dt liegt
        /// </summary>
        public static DateTime doGetFirstDayOfWeek(DateTime dt)
        {
            return dt.Date.AddDays(-(((int)dt.DayOfWeek + 6) % 7));
        }

        /// <summary>
        /// Kalenderwoche nach ISO 8601, wie in Deutschland üblich
        /// </summary>
        public static int doGetWeekNumber(DateTime dt)
        {
            return ISOWeek.GetWeekOfYear(dt);
        }

        /// <summary>
        /// ganze Monate zwischen den beiden Daten; ein angebrochener Monat zählt nicht
        /// </summary>
        public static int GetMonthDifference(DateTime dtVon, DateTime dtBis)
        {
            int iMonate = (dtBis.Year - dtVon.Year) * 12 + dtBis.Month - dtVon.Month;
            if (dtBis.Day < dtVon.Day) iMonate--;
            return iMonate;
        }

        /// <summary>
        /// nächster Arbeitstag nach dt: Samstag, Sonntag und die bundesweiten Feiertage werden übersprungen
        /// </summary>
        public static DateTime doGetNextWorkday(DateTime dt)
        {
            DateTime dtNext = dt.AddDays(1);
            while (dtNext.DayOfWeek == DayOfWeek.Saturday || dtNext.DayOfWeek == DayOfWeek.Sunday || istFeiertag(dtNext))
            {
                dtNext = dtNext.AddDays(1);
            }
            return dtNext;
        }

        /// <summary>
        /// Die bundesweiten gesetzlichen Feiertage aus Feiertage.GermanSpecialDayKey; die Feiertage
        /// einzelner Bundesländer zählen als Arbeitstag.
        /// </summary>
        private static bool istFeiertag(DateTime dt)
        {
            int iJahr = dt.Year;
            DateTime dtOstern = myGetOstersonntag(iJahr);
            List<DateTime> listFeiertage = new List<DateTime>
            {
                new DateTime(iJahr, 1, 1),      // Neujahr
                dtOstern.AddDays(-2),           // Karfreitag
                dtOstern.AddDays(1),            // Ostermontag
                new DateTime(iJahr, 5, 1),      // Maifeiertag
                dtOstern.AddDays(39),           // ChristiHimmelfahrt
                dtOstern.AddDays(50),           // Pfingstmontag
                new DateTime(iJahr, 10, 3),     // TagDerDeutschenEinheit
                new DateTime(iJahr, 12, 25),    // ErsterWeihnachtstag
                new DateTime(iJahr, 12, 26)     // ZweiterWeihnachtstag
            };
            return listFeiertage.Contains(dt.Date);
        }

        /// <summary>
        /// Ostersonntag im gregorianischen Kalender (Gaußsche Osterformel)
        /// </summary>
        private static DateTime myGetOstersonntag(int iJahr)
        {
            int a = iJahr % 19, b = iJahr / 100, c = iJahr % 100;
            int d = b / 4, e = b % 4, f = (b + 8) / 25, g = (b - f + 1) / 3;
            int h = (19 * a + b - d - g + 15) % 30;
            int i = c / 4, k = c % 4;
            int l = (32 + 2 * e + 2 * i - h - k) % 7;
            int m = (a + 11 * h + 22 * l) / 451;
            int iMonatTag = h + l - 7 * m + 114;
            return new DateTime(iJahr, iMonatTag / 31, (iMonatTag % 31) + 1);
        }
        #endregion Datum

        #region Lizenz
        /// <summary>
        /// Resttage einer Testphase von iTalribexLizenzTageFrei Tagen, gerechnet ab dem Datum in der
        /// Einstellung eSetting. Der erste Aufruf legt das Datum auf heute; doSetValue behält danach
        /// immer das erste Datum. Ein Ergebnis kleiner 1 heißt abgelaufen.
        /// </summary>
        public static int doRestTageLizenzVorhanden(out DateTime dtEnde, ClassSettings.enumSetting eSetting)
        {
            ClassSettings.doSetValue(eSetting, DateTime.Today.ToShortDateString());
            DateTime dtStart = DateTime.Parse(ClassSettings.doGetValue(eSetting));
            dtEnde = dtStart.AddDays(ClassKonstanten.iTalribexLizenzTageFrei);
            return (dtEnde.Date - DateTime.Today).Days;
        }
        #endregion Lizenz

        #region Eingaben prüfen
        public static string doGetButtonTxt(bool bNeu)
        {
            return bNeu ? ClassKonstanten.kSPEICHERN : ClassKonstanten.kUEBERNEHMEN;
        }

        /// <summary>
        /// Telefon- und Faxnummern: Ziffern, Leerzeichen und + - / ( )
        /// </summary>
        public static bool doTelefonPruefen(string strTelefon)
        {
            return Regex.IsMatch(strTelefon, @"^[0-9 +\-/()]+$");
        }

        public static bool doIsEmailAddressValid(string strMail)
        {
            return Regex.IsMatch(strMail, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// deutsche Postleitzahl: genau 5 Ziffern
        /// </summary>
        public static bool doPlzPruefen(string strPlz)
        {
            return Regex.IsMatch(strPlz, @"^[0-9]{5}$");
        }

        public static bool doBetragPruefen(string strBetrag)
        {
            decimal mBetrag;
            return decimal.TryParse(strBetrag, out mBetrag);
        }
        #endregion Eingaben prüfen

        #region Startparameter
        /// <summary>
        /// die Kommandozeile: [0] ist das Programm, ab [1] folgen die Argumente
        /// </summary>
        public static string[] doReadStartParam()
        {
            return Environment.GetCommandLineArgs();
        }

        public static bool isParamterArgument(string strArgument)
        {
            return doReadStartParam().Skip(1).Contains(strArgument);
        }
        #endregion Startparameter

        #region Auswahllisten
        /// <summary>
        /// Je Zeile ein Eintrag aus den Spalten, durch Leerzeichen getrennt; die erste Spalte ist der
        /// Schlüssel, den die Aufrufer vor dem ersten Leerzeichen abschneiden.
        /// </summary>
        public static ObservableCollection<string> doLoadObservable(string strSql)
        {
            return new ObservableCollection<string>(myLoadZeilen(strSql, " "));
        }

        /// <summary>
        /// wie doLoadObservable, die Spalten sind durch " | " getrennt
        /// </summary>
        public static List<string> doLoadListWithPipe(string strSql)
        {
            return myLoadZeilen(strSql, " | ");
        }

        private static List<string> myLoadZeilen(string strSql, string strTrenner)
        {
            List<string> listZeilen = new List<string>();
            try
            {
                using (DataTable dt = new ClassMyLib().doFillDataTable(ClassStaticDB.getConnection(), strSql))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        listZeilen.Add(string.Join(strTrenner, row.ItemArray));
                    }
                }
            }
            finally
            {
                ClassStaticDB.closeConnection();
            }
            return listZeilen;
        }

        /// <summary>
        /// Dateiauswahl; liefert den Pfad oder einen Leerstring, wenn abgebrochen wurde
        /// </summary>
        public static string doFileDialog()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Postleitzahlen (*.csv;*.txt)|*.csv;*.txt|Alle Dateien (*.*)|*.*";
            if (dlg.ShowDialog() == true)
            {
                return dlg.FileName;
            }
            return string.Empty;
        }
        #endregion Auswahllisten
    }
}
