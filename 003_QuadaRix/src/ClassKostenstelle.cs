/*
 * Manages cost-centre records. Static helpers map a work-type enum to a number range and a label,
 * and test whether a cost-centre text starts with number 1 or 2. Instance methods list, count,
 * read the highest key, insert, update and load records through Class_Sql_Kostenstelle and
 * Class_Sql_update. The loaded record lives in satz and drives istKstProduktiv. Two methods build
 * WPF FlowDocuments by styling a document and adding the table produced by a report class.
 */
using System;
using System.Data;
using System.Data.OleDb;
using static gh_lib.ClassMyLib;
using gh_lib;
using QuadaRix.SQL;
using QuadaRix;
using static QuadaRix.SQL.Class_Sql_Kostenstelle;
using Ionic.Zlib;
using System.Windows;
using System.Windows.Documents;
using QuadaRix.Berichte;

namespace QuadaRix
{
    class ClassKostenstelle
    {
        private Class_Sql_Kostenstelle.s_satz satz;
        private ClassMyLib myLib = new ClassMyLib();
        /// <summary>
        /// The two cost-centre numbers that istKostenstelle_Urlaub_Krank accepts.
        /// </summary>
        private const short lKstKrankheit = 1;
        private const short lKstUrlaub = 2;

        /// <summary>
        /// Each value maps to a number range in getArbeitsgang_von_bis and to the matching label in
        /// getArbeitsgangBezeichnung.
        /// </summary>
        public enum Arbeitsgang_Typ
        {
            e_Unproduktiv_abwesend = 0,
            e_Administrativ = 1,
            e_Unproduktiv_anwesend = 2,
            e_Produktiv = 3
        }
        private const string kUNPROD_ABWESEND = "Unproduktiv abwesend (Kostenstelle 0 - 29)";
        private const string kADMINISTRATIV = "Administrative Tätigkeiten (Kostenstelle 30 - 49)";
        private const string kUNPROD_ANWESEND = "Unproduktiv anwesend, nicht Auftragsbezogen (Kostenstelle 50 - 99)";
        private const string kPRODUKTIV = "Produktiv Auftragsbezogen (Kostenstelle >= 100)";

        public struct Abeitsgang_von_bis
        {  
           public long lKstNr_von;
           public long lKstNr_bis;
        }
        
        /// <summary>
        /// Returns the range for a work type; for example, e_Administrativ gives 30 to 49 and
        /// e_Produktiv gives 100 to int.MaxValue. The four ranges follow each other without gaps
        /// from 0 upward. A value outside the enum matches no case and returns 0 to 0.
        /// </summary>
        public static Abeitsgang_von_bis getArbeitsgang_von_bis(Arbeitsgang_Typ eArbTyp)
        {
            Abeitsgang_von_bis sArb_von_bis = new Abeitsgang_von_bis();
            switch (eArbTyp)
            {
                case Arbeitsgang_Typ.e_Produktiv:
                    sArb_von_bis.lKstNr_von = 100;
                    sArb_von_bis.lKstNr_bis = int.MaxValue;
                    break;
                case Arbeitsgang_Typ.e_Unproduktiv_abwesend:
                    sArb_von_bis.lKstNr_von = 0;
                    sArb_von_bis.lKstNr_bis = 29;
                    break;
                case Arbeitsgang_Typ.e_Administrativ:
                    sArb_von_bis.lKstNr_von = 30;
                    sArb_von_bis.lKstNr_bis = 49;
                    break;
                case Arbeitsgang_Typ.e_Unproduktiv_anwesend:
                    sArb_von_bis.lKstNr_von = 50;
                    sArb_von_bis.lKstNr_bis = 99;
                    break;
            }
            return sArb_von_bis;
        }
        
        /// <summary>
        /// A value outside the enum gives 'Unbekannt'.
        /// </summary>
        public static string getArbeitsgangBezeichnung(Arbeitsgang_Typ eArbTyp)
        {
            switch (eArbTyp)
            {
                case Arbeitsgang_Typ.e_Produktiv: return kPRODUKTIV;
                case Arbeitsgang_Typ.e_Unproduktiv_abwesend: return kUNPROD_ABWESEND;
                case Arbeitsgang_Typ.e_Administrativ: return kADMINISTRATIV;
                case Arbeitsgang_Typ.e_Unproduktiv_anwesend: return kUNPROD_ANWESEND;
                default: return "Unbekannt";
            }
        }
        
        /// <summary>
        /// Parses only the first space-separated token as a short. '2 Urlaub' gives true and '12
        /// Urlaub' gives false. Text without a leading number gives false, and a leading space
        /// makes the first token empty, so ' 1' is false.
        /// </summary>
        public static bool istKostenstelle_Urlaub_Krank(string strKst) // nur 1 und 2 zurückliefern
        {
            // Krank und Urlaub: Kostenstellen 1 und 2
            if (string.IsNullOrEmpty(strKst)) return false;
            char[] delimiterChars = { ' ' };
            string[] strKstArry = strKst.Split(delimiterChars);
            if (strKstArry.Length > 0)
            {
                short iKostenstelle = 0;
                if (!short.TryParse(strKstArry[0], out iKostenstelle))
                {
                    return false;
                }
                if (iKostenstelle == lKstKrankheit || iKostenstelle == lKstUrlaub)
                {
                    return true;
                }
            }
            return false;
        }

        // Konstruktor -  
        public ClassKostenstelle() { satz = new Class_Sql_Kostenstelle.s_satz(); satz.keyKst = new s_key(); }

        public DataTable myListTable()
        {
            string sqlQry = getSqlQry();
            DataTable tbl = myLib.doFillDataTable(db.ClassStaticDB.getConnection(), sqlQry);
            db.ClassStaticDB.closeConnection();
            return tbl;
        }

        /// <summary>
        /// Returns the number of rows with this key, so 0 means the key is free.
        /// </summary>
        public int myChkDuplicateKey(ref Class_Sql_Kostenstelle.s_key key)
        {
            string sqlCount = getQryCount() + Class_Sql_Kostenstelle.getSqlWhere(key);
            int iCount = myLib.doGetCount(db.ClassStaticDB.getConnection(), null, sqlCount);
            db.ClassStaticDB.closeConnection();
            return iCount;
        }

        public long myGetMaxKey()
        {
            string sqlQry = getQryMax();
            long iMax = myLib.doGetMax(db.ClassStaticDB.getConnection(), null, sqlQry);
            db.ClassStaticDB.closeConnection();
            return iMax;
        }

        /// <summary>
        /// As in the group class, insert and update act on the caller's record, not on satz.
        /// </summary>
        public myRC myInsert(ref Class_Sql_Kostenstelle.s_satz satz, ref Exception ex)
        {
            // INSERT
            Class_Sql_update sqlUpd = new Class_Sql_update();
            string sqlInsert = Class_Sql_Kostenstelle.getSqlInsert(ref satz);
            return sqlUpd.myInsert(getSqlQry(), sqlInsert, ref ex);
        }

        public myRC myUpdate(ref Class_Sql_Kostenstelle.s_satz satz, ref Exception ex)
        {
            // UPDATE
            Class_Sql_update sqlUpd = new Class_Sql_update();
            string sqlUpdate = getSqlUpdate(ref satz);
            return sqlUpd.myUpdate(getSqlQry(), sqlUpdate, ref ex);
        }

        /// <summary>
        /// Same load rule as the group class: true with one row, a fresh satz and false with none,
        /// and an exception with several. lKstGrp and BtKstEinzeln are parsed from the cell text
        /// with doStringToInt32 and doStringToByte.
        /// </summary>
        public bool myLoadRecord_UniqeKey(s_key key)
        {
            string sqlGetOldValue = getSqlQry() + getSqlWhere(key);
            DataTable oldDataTableBasis = null;
            bool bloadOK = false;
            try
            {
                oldDataTableBasis = myLib.doFillDataTable(db.ClassStaticDB.getConnection(), sqlGetOldValue, 2);
                db.ClassStaticDB.closeConnection();
                if (oldDataTableBasis.Rows.Count > 1)
                {
                    throw new Exception("Duplicate Key:" + key.ToString());
                }
                if (oldDataTableBasis.Rows.Count == 1)
                {
                    satz.keyKst = key;
                    satz.StrKstBez = oldDataTableBasis.Rows[0][(int)s_satz_Kst.sv_strKstBez].ToString();
                    satz.StrKstBsch = oldDataTableBasis.Rows[0][(int)s_satz_Kst.sv_strKstBsch].ToString();
                    satz.lKstGrp = myLib.doStringToInt32(oldDataTableBasis.Rows[0][(int)s_satz_Kst.sv_lKstGrp].ToString());
                    satz.BtKstEinzeln = myLib.doStringToByte(oldDataTableBasis.Rows[0][(int)s_satz_Kst.sv_BtKstEinzeln].ToString());
                    bloadOK = true;
                }
                else
                {
                    satz = new s_satz();
                }
            }
            catch (FormatException) { throw; }
            catch (Exception) { throw; }
            finally
            {
                oldDataTableBasis?.Dispose();
            }
            return bloadOK;
        }

        public Class_Sql_Kostenstelle.s_satz myGetCurrentRecord()
        {
            return satz;
        }

        /// <summary>
        /// Uses the loaded satz, so call myLoadRecord_UniqeKey first. The threshold of 100 matches
        /// the lower bound of e_Produktiv.
        /// </summary>
        public bool istKstProduktiv()
        {
            if (satz.keyKst.lKstNr < 100) return false;
            return true;
        }

        /// <summary>
        /// Sets font size, weight and background from ClassBrushes and the font from settings, then
        /// adds the single table that ClassBericht_ArbGang builds for sParam.
        /// </summary>
        public FlowDocument myGetFlowDocument_ArbGang(QuadaRix.Berichte.ClassBericht_Parameter.s_paramBericht sParam)
        {
            FlowDocument flowDoc = new FlowDocument();
            ClassBrushes clBru = new ClassBrushes();

            flowDoc.FontSize = clBru.sB.dFontSizeBericht;
            flowDoc.FontWeight = clBru.sB.fontWeight;
            flowDoc.FontFamily = new System.Windows.Media.FontFamily(ClassSettings.doGetSchriftart());

            ClassBericht_ArbGang clBer = new ClassBericht_ArbGang(sParam);
            flowDoc.Blocks.Add(clBer.myFillTable());

            flowDoc.Background = clBru.sB.flowDoc_Background;

            return flowDoc;
        }

        /// <summary>
        /// Same styling as the method above, with the table from ClassBericht_Einzelnachweis.
        /// </summary>
        public FlowDocument myGetFlowDocument_Einzelnachweis(QuadaRix.Berichte.ClassBericht_Parameter.s_paramBericht sParam)
        {
            FlowDocument flowDoc = new FlowDocument();
            ClassBrushes clBru = new ClassBrushes();

            flowDoc.FontSize = clBru.sB.dFontSizeBericht;
            flowDoc.FontWeight = clBru.sB.fontWeight;
            flowDoc.FontFamily = new System.Windows.Media.FontFamily(ClassSettings.doGetSchriftart());

            ClassBericht_Einzelnachweis clBer = new ClassBericht_Einzelnachweis(sParam);
            flowDoc.Blocks.Add(clBer.myFillTable());

            flowDoc.Background = clBru.sB.flowDoc_Background;

            return flowDoc;
        }
    } // class
}
