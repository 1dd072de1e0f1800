/*
 * Imports data from the source Access files into the target file named by strDbDateiQuadarix. The
 * import runs as a fixed chain of steps. It first builds a cost-centre key map, then updates
 * groups, cost centres, customers, orders, hours and employees. Each step is a private helper that
 * creates the matching class, calls its doUpdate and copies that object's log into listLog,
 * inherited from ClassListLog. A helper that catches an exception writes to errLog and returns
 * false, and every later step is skipped. The same key map object is handed to both the
 * cost-centre step and the hours step.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

using melnotia.Container;

namespace melnotia
{
    /// <summary>
    /// liest und schreibt Nemetschek-MS Access-DB-Dateien 
    /// gültig für Versionen von Dallabex-Sammlung 2006 bis 2007 (*.mdb) 
    /// </summary>
    public class ClassDallaBexLib : ClassListLog
    {
        /// <summary>
        /// Only the base constructor runs; the log lists come from ClassListLog.
        /// </summary>
        public ClassDallaBexLib() : base()
	    {
	    }

        /// <summary>
        /// Import von Werten aus der DallaBex-Datenbankensammlung
        /// Jede Methode soll eine der Tabellen in der Zeitwirtschaft updaten bzw.
        /// bei Lohnarbeit neue Datensätze schreiben, falls der Primärschlüssel nicht gefunden wird.
        /// </summary>
        public bool doImport(string strDbDateiQuadarix, 
                                ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
                                ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
        {
            // Starts true and is overwritten by each step. A false result skips all later steps.
            // Example: if customers fail, orders, hours and employees are not touched, and the
            // method returns false.
            Boolean Rueckgabewert = true;
            try
            {
                // Einlesen der Nemetschek- Kostenstellen-Datei
                string strLog = "Anzahl Datensätze die in die Zeitwirtschaft übernommen wurden:";
                // The header line goes in first, so the lines that each step's log adds appear
                // below it in listLog.
                this.listLog.Add(strLog);

                ClassKstMapping kostenstelle = new ClassKstMapping();
                // The map is built before any update step because the cost-centre and hours steps
                // read it. Problems the mapping reports through its own error log are copied to
                // errLog but do not stop the import. Only an exception thrown here does, and it is
                // caught below.
                Dictionary<string, uint> htKstMap = kostenstelle.doMapToQuadarixKostenstellen(ref list_db_dateien, ref list_tabelle_in_db);
                this.errLog.AddRange(kostenstelle.doGetErrLog());
                this.listLog.AddRange(kostenstelle.doGetLog());

                // Gruppen updaten
                Rueckgabewert = myImportGruppen(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db);

                // Groups must succeed before cost centres run; the nesting below fixes the order
                // of the remaining steps.
                if (Rueckgabewert)
                {
                    // Kostenstellen updaten
                    Rueckgabewert = myImportKostenstellen(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db, 
                                                            ref htKstMap);

                    if (Rueckgabewert)
                    {
                        // Kunden updaten
                        Rueckgabewert = myImportKunden(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db);

                        if (Rueckgabewert)
                        {
                            // Aufträge updaten
                            Rueckgabewert = myImportAuftraege(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db);

                            if (Rueckgabewert)
                            {
                                // Stunden updaten
                                Rueckgabewert = myImportStunden(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db, ref htKstMap);

                                if (Rueckgabewert)
                                {
                                    // Mitarbeiter updaten
                                    Rueckgabewert = myImportMitarbeiter(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db);
                                }
                            }
                        }
                    }
                }

                // Returns the result of the last step that ran, which is true only if every step
                // succeeded.
                return Rueckgabewert;
            }
            catch (Exception e1)
            {
                // The error block is written as ToString text, then the message, then the inner
                // exception's message if there is one (one level deep only). The helpers below log
                // the same three kinds of line.
                this.errLog.Add(this.ToString());
                this.errLog.Add(e1.Message);
                if (e1.InnerException != null)
                {
                    this.errLog.Add(e1.InnerException.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// imports Kostenstellen
        /// </summary>
        /// <returns></returns>
        private bool myImportKostenstellen(string strDbDateiQuadarix, ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
                                            ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db,
                                            ref Dictionary<string, uint> htKstMap)
        {
            try
            {
                ClassKostenstelle kostenstelle = new ClassKostenstelle();
                // htKstMap is passed by ref, so if doUpdate assigns a new dictionary, doImport's
                // variable sees it. The hours step then receives that same variable.
                kostenstelle.doUpdate(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db, ref htKstMap);

                // Log lines are copied only after doUpdate returns normally. An exception skips
                // this line, and the catch below records the error instead.
                this.listLog.AddRange(kostenstelle.doGetLog());

                return true;
            }//try
            catch (Exception e1)
            {
                this.errLog.Add(this.ToString());
                this.errLog.Add(e1.Message);
                if (e1.InnerException != null)
                {
                    this.errLog.Add(e1.InnerException.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Gruppen-Tabelle updaten
        /// </summary>
        /// <returns></returns>
        private bool myImportGruppen(string strDbDateiQuadarix, ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
                                            ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
        {
            try
            {
                // The groups step runs first in doImport, before the map is used by any step.
                ClassGruppen grupp = new ClassGruppen();
                grupp.doUpdate(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db);
                this.listLog.AddRange(grupp.doGetLog());
                return true;
            }//try
            catch (Exception e1)
            {
                this.errLog.Add(this.ToString());
                this.errLog.Add(e1.Message);
                if (e1.InnerException != null)
                {
                    this.errLog.Add(e1.InnerException.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Updatet oder Inserted Kunden
        /// </summary>
        /// <returns></returns>
        private bool myImportKunden(string strDbDateiQuadarix, ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
                                            ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
        {
            try
            {
                ClassKunde objKunde = new ClassKunde();
                // Customers are updated or inserted before orders in doImport's chain.
                objKunde.doUpdate(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db);
                this.listLog.AddRange(objKunde.doGetLog());
                return true;
            }
            catch (Exception e1)
            {
                this.errLog.Add(this.ToString());
                this.errLog.Add(e1.Message);
                if (e1.InnerException != null)
                {
                    this.errLog.Add(e1.InnerException.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Updatet oder Inserted Aufträge
        /// </summary>
        /// <returns></returns>
        private bool myImportAuftraege(string strDbDateiQuadarix, ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
                                            ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
        {
            try
            {
                ClassAuftrag dataAFtZ = new ClassAuftrag();;
                // Orders run only after customers have succeeded in doImport's chain.
                dataAFtZ.doUpdate(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db);
                this.listLog.AddRange(dataAFtZ.doGetLog());
                return true;
            }//try
            catch (Exception e1)
            {
                this.errLog.Add(this.ToString());
                this.errLog.Add(e1.Message);
                if (e1.InnerException != null)
                {
                    this.errLog.Add(e1.InnerException.Message);
                }
                return false;
            }
        }//end:doImportAuftraege()

        /// <returns></returns>
        private bool myImportStunden(string strDbDateiQuadarix, ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
                                            ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db,
                                            ref Dictionary<string, uint> htKstMap)
        {
            try
            {
                ClassStdAuftrag dataStdAuf = new ClassStdAuftrag();
                // Uses the same key map as the cost-centre step, so changes that step made to the
                // dictionary are visible here.
                dataStdAuf.doUpdate(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db, ref htKstMap);

                this.listLog.AddRange(dataStdAuf.doGetLog());

                return true;
            }//try
            catch (Exception e1)
            {
                this.errLog.Add(this.ToString());
                this.errLog.Add(e1.Message);
                if (e1.InnerException != null)
                {
                    this.errLog.Add(e1.InnerException.Message );
                }
                return false;
            }
        }

        /// <param name="strDbDateiQuadarix"></param>
        /// <param name="list_db_dateien"></param>
        /// <param name="list_tabelle_in_db"></param>
        /// <returns></returns>
        private bool myImportMitarbeiter(string strDbDateiQuadarix, ref List<ClassEinstellungen.s_db_datei> list_db_dateien,
                                                ref List<ClassEinstellungen.s_tabelle_in_db> list_tabelle_in_db)
        {
            try
            {
                // The employee step is the last in the chain and runs only if every earlier step
                // returned true.
                ClassMitarbeiter mitarb = new ClassMitarbeiter();
                mitarb.doUpdate(strDbDateiQuadarix, ref list_db_dateien, ref list_tabelle_in_db);
                this.listLog.AddRange(mitarb.doGetLog());
                return true;
            }
            catch (Exception e1)
            {
                this.errLog.Add(this.ToString());
                this.errLog.Add(e1.Message);
                if (e1.InnerException != null)
                {
                    this.errLog.Add(e1.InnerException.Message);
                }
                return false;
            }            
        }//end:doImportMitarbeiter()
    }//class
}//namespace
