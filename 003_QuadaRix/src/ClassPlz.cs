using System;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix
{
    /// <summary>
    /// Lädt die Tabelle Postleitzahl der PLZ-Datenbank neu aus einer Textdatei.
    /// Dateiformat: eine Zeile je Postleitzahl, ohne Überschrift, UTF-8, die Felder durch ';' getrennt
    /// in der Reihenfolge Plz;Ort;Land;Kreis (z.B. "01067;Dresden;Sachsen;Dresden"). Leere Zeilen
    /// werden übergangen.
    /// </summary>
    class ClassPlz
    {
        private const char kTRENNER = ';';
        private string strDatei;
        private ClassMyLib myLib = new ClassMyLib();

        public ClassPlz(string strDatei)
        {
            this.strDatei = strDatei;
        }

        /// <summary>
        /// Leert die Tabelle und füllt sie aus der Datei, beides in einer Transaktion. Jeder Fehler
        /// (Datei fehlt, Zeile mit weniger als 4 Feldern, SQL) nimmt alles zurück und geht an den
        /// Aufrufer.
        /// </summary>
        public bool myReFillPlz()
        {
            string[] arrZeilen = File.ReadAllLines(strDatei);
            OleDbConnection fcon = ClassStaticDB.getConnectionPlz();
            OleDbTransaction tran = fcon.BeginTransaction();
            try
            {
                myLib.doExecuteNonQuery(fcon, tran, Class_Sql_Plz.getSqlDelete());
                foreach (string strZeile in arrZeilen)
                {
                    if (string.IsNullOrWhiteSpace(strZeile)) continue;
                    string[] arrFeld = strZeile.Split(kTRENNER);
                    Class_Sql_Plz.s_satz satz = new Class_Sql_Plz.s_satz();
                    satz.keyPlz.strPlz = arrFeld[0].Trim();
                    satz.strOrt = arrFeld[1].Trim();
                    satz.strLand = arrFeld[2].Trim();
                    satz.strKreis = arrFeld[3].Trim();
                    myLib.doExecuteNonQuery(fcon, tran, Class_Sql_Plz.getSqlInsert(ref satz));
                }
                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
            finally
            {
                ClassStaticDB.closeConnectionPlz();
            }
            return true;
        }
    }
}
