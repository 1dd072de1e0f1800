/*
 * Builds SQL text for the TMa employee table as plain strings and runs nothing itself. s_key and
 * s_satz carry one row. getSqlInsert, getSqlUpdate and getSqlUpdateMaPw_und_WebAdmin read a s_satz
 * and splice its values into statements, with single quotes doubled by doEscapeSql. The select
 * builders fix a column order that the KCOL_, kCOL_WAZ_ and kCOL_CC_ index constants mirror for
 * code that reads the results. The where builders come in two shapes: some start with WHERE,
 * others are bare conditions the caller must combine. Further helpers produce ALTER TABLE
 * statements, month-shifting updates for the date columns, and a grouped join with the
 * Class_Sql_StdWeb table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using gh_lib;

namespace QuadaRix.SQL
{
   class Class_Sql_Mitarbeiter
   {
      // durch MaWAZ wird Arbeitzeit (AZ) befüllt!
      public struct s_key
      {
         #region Variablen
         /// <summary>
         /// The employee number. Every WHERE built from a s_key or a s_satz compares MaNr against
         /// it, and it is always written unquoted as a number.
         /// </summary>
         private Int64 maNr; 
         #endregion Variablen
         #region Getter_Setter
         public Int64 lMaNr
         {
            get { return this.maNr; }
            set { this.maNr = value; }
         }
         #endregion Getter_Setter
      }

      /// <summary>
      /// Holds one TMa row in memory. The statement builders take it by ref and only read it, so no
      /// copy of the struct is made for the call. Unset DateTime fields stay DateTime.MinValue and
      /// unset decimals stay 0, and the builders write those values as they are.
      /// </summary>
      public struct s_satz
      {
         /// <summary>
         /// Key part of the row. getSqlInsert writes it as MaNr, while getSqlUpdate uses it only in
         /// its WHERE clause, so an update never changes the number.
         /// </summary>
         public s_key keyMa;
         #region Variablen
         private string maAnr;
         private string maNNm;
         private string maVNm;
         private string maStr;
         private string maHsNr;
         private string maPlz;
         private string maOrt;
         private string maTel1;
         private string maTel2;
         private string maFax;
         private DateTime maGebDt;
         private DateTime maEinDt;
         private DateTime maAusDt;
         private decimal maFkt;
         private DateTime maAendDt;
         private string maStt;
         private decimal MaWAZ;
         private string maMailadrHandwerker;
         private string maWebBenutzer;
         private string strWebPw;
         private string strWebAdminKz;
         #endregion Variablen
         #region Getter_Setter
         /// <summary>
         /// This getter, the ones down to strMaFax, and strMaStatus all turn null or empty into a
         /// single space. Statements built from them therefore write at least ' ' and never an
         /// empty string, and the name filters getSqlWhere_NameOk and getSqlWhereNameOK exclude
         /// exactly that ' '.
         /// </summary>
         public string strMaAnr
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maAnr))
               {
                  return " ";
               }
               return this.maAnr; 
            }
            set { this.maAnr = value; }
         }
         public string strMaNNm
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maNNm))
               {
                  return " ";
               }
               return this.maNNm; 
            }
            set { this.maNNm = value; }
         }
         public string strMaVNm
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maVNm))
               {
                  return " ";
               }
               return this.maVNm; 
            }
            set { this.maVNm = value; }
         }
         public string strMaStr
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maStr))
               {
                  return " ";
               }
               return this.maStr; 
            }
            set { this.maStr = value; }
         }
         public string strMaHsNr
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maHsNr))
               {
                  return " ";
               }
               return this.maHsNr; 
            }
            set { this.maHsNr = value; }
         }
         public string strMaPlz
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maPlz))
               {
                  return " ";
               }
               return this.maPlz; 
            }
            set { this.maPlz = value; }
         }
         public string strMaOrt
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maOrt))
               {
                  return " ";
               }
               return this.maOrt; 
            }
            set { this.maOrt = value; }
         }
         public string strMaTel1
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maTel1))
               {
                  return " ";
               }
               return this.maTel1; 
            }
            set { this.maTel1 = value; }
         }
         public string strMaTel2
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maTel2))
               {
                  return " ";
               }
               return this.maTel2; 
            }
            set { this.maTel2 = value; }
         }
         public string strMaFax
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maFax))
               {
                  return " ";
               }
               return this.maFax; 
            }
            set { this.maFax = value; }
         }
         public DateTime dtMaGebDt
         {
            get { return this.maGebDt; }
            set { this.maGebDt = value; }
         }
         public DateTime dtMaEinDt
         {
            get { return this.maEinDt; }
            set { this.maEinDt = value; }
         }
         public DateTime dtMaAusDt
         {
            get { return this.maAusDt; }
            set { this.maAusDt = value; }
         }
         public decimal mMaFkt
         {
            get { return this.maFkt; }
            set { this.maFkt = value; }
         }
         public DateTime dtMaAendDt
         {
            get { return this.maAendDt; }
            set { this.maAendDt = value; }
         }
         public string strMaStatus
         {
            get 
            {
               if (String.IsNullOrEmpty(this.maStt))
               {
                  return " ";
               }
               return this.maStt; 
            }
            set { this.maStt = value; }
         }
         public decimal mMaWAZ
         {
            get { return this.MaWAZ; }
            set { this.MaWAZ = value; }
         }
         /// <summary>
         /// Unlike the text getters above, this getter and the three web getters below return the
         /// stored value unchanged, including null. doEscapeSql passes null through and
         /// StringBuilder.Append adds nothing for a null string, so the statement then contains ''.
         /// </summary>
         public String MaMailadrHandwerker
         {
            get { return this.maMailadrHandwerker; }
            set { this.maMailadrHandwerker = value; }
         }
         public String MaWebBenutzer
         {
            get { return this.maWebBenutzer; }
            set { this.maWebBenutzer = value; }
         }
         public String MaWebPw
         {
            get { return this.strWebPw; }
            set { this.strWebPw = value; }
         }
         public String MaWebAdminKz
         {
            get { return this.strWebAdminKz; }
            set { this.strWebAdminKz = value; }
         }
         #endregion Getter_Setter
      } 

      #region Konstanten
      /// <summary>
      /// Table name used by the builders, except getQryCount and getQryMax, which spell it out
      /// literally, so a rename has to be made in both places.
      /// </summary>
      public const string kTAB_MITARBEITER = "TMa";

      /// <summary>
      /// Bare column names, used in insert and update lists and in most select lists. The kFLD_
      /// forms below put the table name in front for qualified references and joins.
      /// </summary>
      public const string kMaNr = "MaNr";
      public const string kMaAnr = "MaAnr";
      public const string kMaNNm = "MaNNm";
      public const string kMaVNm = "MaVNm";
      public const string kMaStr = "MaStr";
      public const string kMaHsNr = "MaHsNr";
      public const string kMaPlz = "MaPlz";
      public const string kMaOrt = "MaOrt";
      private const string kMaTel1 = "MaTel1";
      private const string kMaTel2 = "MaTel2";
      private const string kMaFax = "MaFax";
      private const string kMaGebDt = "MaGebDt";
      private const string kMaEinDt = "MaEinDt";
      private const string kMaAusDt = "MaAusDt";
      private const string kMaFkt = "MaFkt";
      /// <summary>
      /// The stored column name contains an umlaut, unlike the constant's name, so every statement
      /// using it carries that non-ASCII character.
      /// </summary>
      private const string kMaAendDt = "MaÄndDt";
      public const string kMaStt = "MaStt";
      public const string kMaWAZ = "MaWAZ";
      public const string kMaMailadrHandwerker = "MaMailadrHandwerker";
      public const string kMaWebBenutzer = "MaWebBenutzer";
      public const string kMaWebPw = "MaWebPw";
      public const string kMaWebAdminKz = "MaWebAdminKz";

      /// <summary>
      /// Qualified forms built at compile time, e.g. kFLD_MaNr is "TMa.MaNr".
      /// </summary>
      public const string kFLD_MaNr = kTAB_MITARBEITER + "." + kMaNr;
      public const string kFLD_MaAnr = kTAB_MITARBEITER + "." + kMaAnr;
      public const string kFLD_MaNNm = kTAB_MITARBEITER + "." + kMaNNm;
      public const string kFLD_MaVNm = kTAB_MITARBEITER + "." + kMaVNm;
      public const string kFLD_MaStr = kTAB_MITARBEITER + "." + kMaStr;
      public const string kFLD_MaHsNr = kTAB_MITARBEITER + "." + kMaHsNr;
      public const string kFLD_MaPlz = kTAB_MITARBEITER + "." + kMaPlz;
      public const string kFLD_MaOrt = kTAB_MITARBEITER + "." + kMaOrt;
      public const string kFLD_MaTel1 = kTAB_MITARBEITER + "." + kMaTel1;
      public const string kFLD_MaTel2 = kTAB_MITARBEITER + "." + kMaTel2;
      public const string kFLD_MaFax = kTAB_MITARBEITER + "." + kMaFax;
      public const string kFLD_MaGebDt = kTAB_MITARBEITER + "." + kMaGebDt;
      public const string kFLD_MaEinDt = kTAB_MITARBEITER + "." + kMaEinDt;
      public const string kFLD_MaAusDt = kTAB_MITARBEITER + "." + kMaAusDt;
      public const string kFLD_MaFkt = kTAB_MITARBEITER + "." + kMaFkt;
      public const string kFLD_MaAendDt = kTAB_MITARBEITER + "." + kMaAendDt;
      public const string kFLD_MaStt = kTAB_MITARBEITER + "." + kMaStt;
      public const string kFLD_MaWAZ = kTAB_MITARBEITER + "." + kMaWAZ;
      public const string kFLD_MaMailadrHandwerker = kTAB_MITARBEITER + "." + kMaMailadrHandwerker;
      public const string kFLD_MaWebBenutzer = kTAB_MITARBEITER + "." + kMaWebBenutzer;
      public const string kFLD_MaWebPw = kTAB_MITARBEITER + "." + kMaWebPw;
      public const string kFLD_MaWebAdminKz = kTAB_MITARBEITER + "." + kMaWebAdminKz;

      /// <summary>
      /// Result positions for getSqlQry, in the exact order its select list appends them: MaNr at 0
      /// through MaMailadrHandwerker at 21, and the computed ArbZeit at 22. Reordering that select
      /// list without renumbering here makes code reading by index pick the wrong columns.
      /// </summary>
      public const short KCOL_MANR = 0;
      public const short KCOL_MAANR = 1;
      public const short KCOL_MANNM = 2;
      public const short KCOL_MAVNM = 3;
      public const short KCOL_MASTR = 4;
      public const short KCOL_MAHSNR = 5;
      public const short KCOL_MAPLZ = 6;
      public const short KCOL_MAORT = 7;
      public const short KCOL_MATEL1 = 8;
      public const short KCOL_MATEL2 = 9;
      public const short KCOL_MAFAX = 10;
      public const short KCOL_MAGEBDT = 11;
      public const short KCOL_MAEINDT = 12;
      public const short KCOL_MAAUSDT = 13;
      public const short KCOL_MAFKT = 14;
      public const short KCOL_MAAENDDT = 15;
      public const short KCOL_MASTT = 16;
      public const short KCOL_MAWAZ = 17;
      public const short KCOL_MAWEB_BENUTZER = 18;
      public const short KCOL_MAWEB_PW = 19; 
      public const short KCOL_MAWEB_ADMIN_KZ = 20;
      public const short KCOL_MAMAILADRHANDWERKER = 21;
      public const short KCOL_ARBZEIT_AM_TAG = 22;

      /// <summary>
      /// Positions in the result of getSqlQry_WAZ, which selects MaFkt first and MaWAZ second.
      /// </summary>
      public const short kCOL_WAZ_FKT = 0;
      public const short kCOL_WAZ_WAZ = 1;

      /// <summary>
      /// Positions in the result of getSqlQry_ConcatName: the number first, then the combined name
      /// returned under the alias MaNNm.
      /// </summary>
      public const short kCOL_CC_MANR = 0;
      public const short kCOL_CC_MANAME = 1;

      #endregion Konstanten

      /// <summary>
      /// Private constructor; every member is static, so the class is only used through its type
      /// name.
      /// </summary>
      private Class_Sql_Mitarbeiter()
      {
      }

      /// <summary>
      /// Doubles each single quote so the value stays inside the surrounding quotes of the literal,
      /// e.g. ab'c becomes ab''c. Null comes back as null, which StringBuilder.Append turns into
      /// nothing.
      /// </summary>
      static private string doEscapeSql(string strWert)
      {
         if (strWert == null)
         {
            return null;
         }
         return strWert.Replace("'", "''");
      }

      /// <summary>
      /// Uses *, so the columns come in the table's own order; only getSqlQry guarantees the order
      /// that the KCOL_ indexes assume.
      /// </summary>
      static public string getSqlQryAll_for_mySQL()
      {
         StringBuilder cSB = new StringBuilder("select * ");
         cSB.Append(" from ");
         cSB.Append(kTAB_MITARBEITER);
         return cSB.ToString();
      }

      /// <summary>
      /// Lists the columns explicitly in the order the KCOL_ constants number them. Only MaNr is
      /// qualified with the table name; the rest stay bare, which resolves as long as TMa is the
      /// only table in the FROM clause.
      /// </summary>
      static public string getSqlQry()
      {
         StringBuilder sbSQL = new StringBuilder("select ");
         sbSQL.Append(kFLD_MaNr);
         sbSQL.Append(", ");
         sbSQL.Append(kMaAnr);
         sbSQL.Append(", ");
         sbSQL.Append(kMaNNm);
         sbSQL.Append(", ");
         sbSQL.Append(kMaVNm);
         sbSQL.Append(", ");
         sbSQL.Append(kMaStr);
         sbSQL.Append(", ");
         sbSQL.Append(kMaHsNr);
         sbSQL.Append(", ");
         sbSQL.Append(kMaPlz);
         sbSQL.Append(", ");
         sbSQL.Append(kMaOrt);
         sbSQL.Append(", ");
         sbSQL.Append(kMaTel1);
         sbSQL.Append(", ");
         sbSQL.Append(kMaTel2);
         sbSQL.Append(", ");
         sbSQL.Append(kMaFax);
         sbSQL.Append(", ");
         sbSQL.Append(kMaGebDt);
         sbSQL.Append(", ");
         sbSQL.Append(kMaEinDt);
         sbSQL.Append(", ");
         sbSQL.Append(kMaAusDt);
         sbSQL.Append(", ");
         sbSQL.Append(kMaFkt);
         sbSQL.Append(", ");
         sbSQL.Append(kMaAendDt);
         sbSQL.Append(", ");
         sbSQL.Append(kMaStt);
         sbSQL.Append(", ");
         sbSQL.Append(kMaWAZ);
         sbSQL.Append(", ");
         sbSQL.Append(kMaWebBenutzer);
         sbSQL.Append(", ");
         sbSQL.Append(kMaWebPw);
         sbSQL.Append(", ");
         sbSQL.Append(kMaWebAdminKz);
         sbSQL.Append(", ");
         sbSQL.Append(kMaMailadrHandwerker);
         sbSQL.Append(", ");
         // Appends a computed column ArbZeit equal to MaWAZ divided by 5, e.g. MaWAZ 40 gives 8.
         // It is read at position KCOL_ARBZEIT_AM_TAG.
         sbSQL.Append("(");
         sbSQL.Append(kMaWAZ);
         sbSQL.Append("/5) as ArbZeit");
         sbSQL.Append(" from ");
         sbSQL.Append(kTAB_MITARBEITER);
         return sbSQL.ToString();
      }

      /// <summary>
      /// Returns the leaving date of every row with no WHERE; callers append any condition
      /// themselves.
      /// </summary>
      static public string getSqlQry_AustrittDatum()
      {
         StringBuilder sbSQL = new StringBuilder("select ");
         sbSQL.Append(kFLD_MaAusDt);
         sbSQL.Append(" from ");
         sbSQL.Append(kTAB_MITARBEITER);
         return sbSQL.ToString();
      }

      /// <summary>
      /// Two-column query with no WHERE; callers read MaFkt at kCOL_WAZ_FKT and MaWAZ at
      /// kCOL_WAZ_WAZ.
      /// </summary>
      static public string getSqlQry_WAZ()
      {
         StringBuilder sbSQL = new StringBuilder("select ");
         sbSQL.Append(kMaFkt);
         sbSQL.Append(", ");
         sbSQL.Append(kMaWAZ);
         sbSQL.Append(" from ");
         sbSQL.Append(kTAB_MITARBEITER);
         return sbSQL.ToString();
      }

      static public string getSqlQry_ConcatName()
      {
         StringBuilder sbSQL = new StringBuilder("select ");
         sbSQL.Append(kFLD_MaNr);
         sbSQL.Append(", ");
         // Joins surname and first name with ', ' using the + string operator, so surname X and
         // first name Y give 'X, Y'. The result takes the alias MaNNm, so it is read under the
         // surname column's name at kCOL_CC_MANAME.
         sbSQL.Append(kFLD_MaNNm + "  + ', ' + ");
         sbSQL.Append(kFLD_MaVNm + " as " + kMaNNm);
         sbSQL.Append(" from ");
         sbSQL.Append(kTAB_MITARBEITER);
         return sbSQL.ToString();
      }


      /// <summary>
      /// Returns a complete WHERE clause keeping rows whose leaving date lies after Now() minus a
      /// configured number, is null, or equals the empty-date value. The number comes as text from
      /// ClassSettings.doGetAnzTageVorAusscheidung and is pasted in unchanged, so it has to be a
      /// valid numeric literal for the database.
      /// </summary>
      static public string getSqlWhere_NichtAusgeschieden()
      {
         ClassMyLib fncMyLib = new ClassMyLib();
         string strAnzTage = ClassSettings.doGetAnzTageVorAusscheidung();
         StringBuilder sbSQL;
         sbSQL = new StringBuilder(" WHERE (");
         // With a setting of 30 this appends 'TMa.MaAusDt >(Now()-30) OR ', so a row whose leaving
         // date is less than 30 units of the database's date arithmetic in the past still passes.
         sbSQL.Append(kFLD_MaAusDt).Append(" >(Now()-").Append(strAnzTage).Append(") OR ");
         sbSQL.Append(kFLD_MaAusDt).Append(" Is Null Or ");
         sbSQL.Append(kFLD_MaAusDt).Append("=");
         // Covers rows that hold ClassTool.doGetEmptyDate instead of null. The text doGetDbDate
         // returns for that date is inserted directly into the comparison.
         sbSQL.Append(fncMyLib.doGetDbDate(ClassTool.doGetEmptyDate())).Append(")");
         
         return sbSQL.ToString();
      }

      /// <summary>
      /// Returns a bracketed condition without WHERE, so it can only follow a WHERE or AND supplied
      /// by the caller. The &gt; ' ' test rejects null names and names equal to the single space
      /// that the s_satz getters write for empty input.
      /// </summary>
      static public string getSqlWhere_NameOk()
      {
         ClassMyLib fncMyLib = new ClassMyLib();
         StringBuilder sbSQL;
         sbSQL = new StringBuilder(" (");
         sbSQL.Append(kFLD_MaNNm + " > ' ' AND ");
         sbSQL.Append(kFLD_MaVNm + " > ' ') ");
         return sbSQL.ToString();
      }


      /// <summary>
      /// Gibt den Where-Inhalt für Mitarbeiter zurück. 
      /// Es sollen nur MA ausgelesen werden, die nach dem übergebenen Datum
      /// nicht ausgscheiden sind: 
      /// Das setzt sich zusammen: 
      /// dtVglAusgeschieden < maAusDt or maAusDt is null or maAusDt = 1.1.1900
      /// </summary>
      /// <param name="dtVglAusgeschieden">Datum, mit dem zu verlgeichen ist</param>
      /// <returns>Where Bedingung</returns>
      static public string getSqlWhere_NichtAusgeschieden(DateTime dtVglAusgeschieden)
      {
         ClassMyLib fncMyLib = new ClassMyLib();
         StringBuilder sbSQL;
         sbSQL = new StringBuilder(" WHERE (");
         // Puts the date on the left, 'date < TMa.MaAusDt', which means the leaving date must be
         // later than dtVglAusgeschieden. A leaving date equal to it does not pass.
         sbSQL.Append(fncMyLib.doGetDbDate(dtVglAusgeschieden)).Append("<").Append(kFLD_MaAusDt).Append(" OR ");
         sbSQL.Append(kFLD_MaAusDt).Append(" Is Null Or ");
         sbSQL.Append(kFLD_MaAusDt).Append("=");
         sbSQL.Append(fncMyLib.doGetDbDate(ClassTool.doGetEmptyDate())).Append(")");
         return sbSQL.ToString();
      }

      /// <summary>
      /// Returns a bare OR of three conditions with neither WHERE nor brackets. A caller combining
      /// it with AND must wrap it in parentheses, because AND binds tighter than OR. Unlike the
      /// first overload, it compares against Now() with no offset.
      /// </summary>
      static public string getSqlWhere_NichtAusgeschiedenFuerBericht()
      {
         ClassMyLib fncMyLib = new ClassMyLib();
         StringBuilder sbSQL;
         sbSQL = new StringBuilder(kFLD_MaAusDt);
         sbSQL.Append(" >Now() OR ");
         sbSQL.Append(kFLD_MaAusDt).Append(" Is Null Or ");
         sbSQL.Append(kFLD_MaAusDt).Append("=");
         sbSQL.Append(fncMyLib.doGetDbDate(ClassTool.doGetEmptyDate()));
         return sbSQL.ToString();
      }


      /// <summary>
      /// Has no reference to the current date. A row passes only if MaAusDt is null or its year is
      /// before 1901, so any row with a real leaving date, past or future, is excluded. Like the
      /// report variant it is bare and needs parentheses when combined with AND.
      /// </summary>
      static public string getSqlWhere_NichtAusgeschiedenFuerBericht_WebUser()
      {
         StringBuilder sbSQL;
         sbSQL = new StringBuilder(kFLD_MaAusDt);
         sbSQL.Append(" Is Null Or YEAR(");
         sbSQL.Append(kFLD_MaAusDt);
         sbSQL.Append(") < 1901");
         return sbSQL.ToString();
      }

      /// <summary>
      /// Bare condition matching rows where MaWebBenutzer is exactly 'J' or MaWebAdminKz holds
      /// anything that sorts above a single space. Under SQL comparison rules, a null in either
      /// column fails that half of the test.
      /// </summary>
      static public string getSqlWhere_WebUser_MitPasswort()
      {
         StringBuilder sbSql = new StringBuilder();
         sbSql.Append(kMaWebBenutzer).Append(" = ").Append("'").Append("J").Append("' OR ");
         sbSql.Append(kMaWebAdminKz).Append(" > ' '");
         return sbSql.ToString();
      }

      /// <summary>
      /// Builds one INSERT with 21 columns, and the column list and the VALUES list must stay in
      /// the same order. MaNr and the two decimals are written unquoted; texts and dates are
      /// quoted. MaAusDt is not in the list, so a new row gets whatever the table supplies for it.
      /// </summary>
      static public string getSqlInsert(ref s_satz satz)
      {
         // Formats with two decimals and no group separator, then swaps a comma for a dot. Under a
         // culture with a decimal comma, 1.5 formats as 1,50, and the statement needs 1.50.
         string strFkt = satz.mMaFkt.ToString("####0.00");
         strFkt = strFkt.Replace(",", ".");
         string strWarZeit = satz.mMaWAZ.ToString("####0.00");
         strWarZeit = strWarZeit.Replace(",", ".");

         StringBuilder sbSql = new StringBuilder("INSERT INTO ");
         sbSql.Append(kTAB_MITARBEITER);
         sbSql.Append(" (");
         sbSql.Append(kMaNr);
         sbSql.Append(", ");
         sbSql.Append(kMaAnr);
         sbSql.Append(", ");
         sbSql.Append(kMaNNm);
         sbSql.Append(", ");
         sbSql.Append(kMaVNm);
         sbSql.Append(", ");
         sbSql.Append(kMaStr);
         sbSql.Append(", ");
         sbSql.Append(kMaHsNr);
         sbSql.Append(", ");
         sbSql.Append(kMaPlz);
         sbSql.Append(", ");
         sbSql.Append(kMaOrt);
         sbSql.Append(", ");
         sbSql.Append(kMaTel1);
         sbSql.Append(", ");
         sbSql.Append(kMaTel2);
         sbSql.Append(", ");
         sbSql.Append(kMaFax);
         sbSql.Append(", ");
         sbSql.Append(kMaWebBenutzer);
         sbSql.Append(", ");
         sbSql.Append(kMaWebPw);
         sbSql.Append(", ");
         sbSql.Append(kMaWebAdminKz);
         sbSql.Append(", ");
         sbSql.Append(kMaMailadrHandwerker);
         sbSql.Append(", ");
         sbSql.Append(kMaGebDt);
         sbSql.Append(", ");
         sbSql.Append(kMaEinDt);
         sbSql.Append(", ");
         sbSql.Append(kMaFkt);
         sbSql.Append(", ");
         sbSql.Append(kMaAendDt);
         sbSql.Append(", ");
         sbSql.Append(kMaStt);
         sbSql.Append(", ");
         sbSql.Append(kMaWAZ);
         sbSql.Append(") VALUES (");

         sbSql.Append(satz.keyMa.lMaNr);
         sbSql.Append(", '");
         sbSql.Append(doEscapeSql(satz.strMaAnr));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaNNm));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaVNm));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaStr));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaHsNr));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaPlz));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaOrt));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaTel1));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaTel2));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaFax));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.MaWebBenutzer));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.MaWebPw));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.MaWebAdminKz));
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.MaMailadrHandwerker));
         sbSql.Append("', '");
         // DateTime is appended through its default ToString, so the text inside the quotes
         // follows the current culture's date and time format. An unset date writes
         // DateTime.MinValue in that format.
         sbSql.Append(satz.dtMaGebDt);
         sbSql.Append("', '");
         sbSql.Append(satz.dtMaEinDt);
         sbSql.Append("', ");
         sbSql.Append(strFkt);
         sbSql.Append(", '");
         sbSql.Append(satz.dtMaAendDt);
         sbSql.Append("', '");
         sbSql.Append(doEscapeSql(satz.strMaStatus));
         sbSql.Append("', ");
         sbSql.Append(strWarZeit);
         sbSql.Append(") ");
         return sbSql.ToString();
      }

      /// <summary>
      /// Rewrites every column except MaNr, MaWebPw and MaWebAdminKz for the row whose MaNr equals
      /// keyMa.lMaNr. Password and admin flag change only through getSqlUpdateMaPw_und_WebAdmin.
      /// Unlike getSqlInsert, this one also writes MaAusDt.
      /// </summary>
      static public string getSqlUpdate(ref s_satz satz)
      {
         string strFkt = satz.mMaFkt.ToString("####0.00");
         strFkt = strFkt.Replace(",", ".");
         string strWarZeit = satz.mMaWAZ.ToString("####0.00");
         strWarZeit = strWarZeit.Replace(",", ".");

         StringBuilder sbSql = new StringBuilder("UPDATE ");
         sbSql.Append(kTAB_MITARBEITER);
         sbSql.Append(" SET ");
         sbSql.Append(kMaAnr);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaAnr));
         sbSql.Append("', ");
         sbSql.Append(kMaNNm);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaNNm));
         sbSql.Append("', ");
         sbSql.Append(kMaVNm);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaVNm));
         sbSql.Append("', ");
         sbSql.Append(kMaStr);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaStr));
         sbSql.Append("', ");
         sbSql.Append(kMaHsNr);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaHsNr));
         sbSql.Append("', ");
         sbSql.Append(kMaPlz);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaPlz));
         sbSql.Append("', ");
         sbSql.Append(kMaOrt);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaOrt));
         sbSql.Append("', ");
         sbSql.Append(kMaTel1);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaTel1));
         sbSql.Append("', ");
         sbSql.Append(kMaTel2);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaTel2));
         sbSql.Append("', ");
         sbSql.Append(kMaFax);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaFax));
         sbSql.Append("', ");
         sbSql.Append(kMaWebBenutzer);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.MaWebBenutzer));
         sbSql.Append("', ");
         sbSql.Append(kMaMailadrHandwerker);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.MaMailadrHandwerker));
         sbSql.Append("', ");
         sbSql.Append(kMaGebDt);
         sbSql.Append(" = '");
         sbSql.Append(satz.dtMaGebDt);
         sbSql.Append("', ");
         sbSql.Append(kMaEinDt);
         sbSql.Append(" = '");
         sbSql.Append(satz.dtMaEinDt);
         sbSql.Append("', ");
         sbSql.Append(kMaAusDt);
         sbSql.Append(" = '");
         sbSql.Append(satz.dtMaAusDt);
         sbSql.Append("', ");
         sbSql.Append(kMaFkt);
         sbSql.Append(" = ");
         sbSql.Append(strFkt);
         sbSql.Append(", ");
         sbSql.Append(kMaAendDt);
         sbSql.Append(" = '");
         sbSql.Append(satz.dtMaAendDt);
         sbSql.Append("', ");
         sbSql.Append(kMaStt);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.strMaStatus));
         sbSql.Append("', ");
         sbSql.Append(kMaWAZ);
         sbSql.Append(" = ");
         sbSql.Append(strWarZeit);
         // If no row has this MaNr, the update affects zero rows; checking for that is up to the
         // code that runs the statement.
         sbSql.Append(" WHERE ");
         sbSql.Append(kMaNr);
         sbSql.Append(" = ");
         sbSql.Append(satz.keyMa.lMaNr);
         return sbSql.ToString();
      }

      /// <summary>
      /// Changes only the web password and admin flag of one row and leaves all other columns as
      /// they are. A null from either getter ends up as ''.
      /// </summary>
      static public string getSqlUpdateMaPw_und_WebAdmin(ref s_satz satz)
      {
         StringBuilder sbSql = new StringBuilder("UPDATE ");
         sbSql.Append(kTAB_MITARBEITER);
         sbSql.Append(" SET ");
         sbSql.Append(kMaWebPw);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.MaWebPw));
         sbSql.Append("', ");
         sbSql.Append(kMaWebAdminKz);
         sbSql.Append(" = '");
         sbSql.Append(doEscapeSql(satz.MaWebAdminKz));
         sbSql.Append("' ");
         sbSql.Append(" WHERE ");
         sbSql.Append(kMaNr);
         sbSql.Append(" = ");
         sbSql.Append(satz.keyMa.lMaNr);
         return sbSql.ToString();
      }

      /// <summary>
      /// Counts all rows with no filter; the table name is a literal here rather than
      /// kTAB_MITARBEITER.
      /// </summary>
      static public string getQryCount()
      {
         return "select count(*) from TMa";
      }

      /// <summary>
      /// Highest MaNr in the table. On an empty table SQL returns NULL, not 0, so the reader has to
      /// handle that case.
      /// </summary>
      static public string getQryMax()
      {
         return "select max(MaNr) from TMa";
      }

      /// <summary>
      /// Includes the leading keyword, e.g. lMaNr 12 gives ' where TMa.MaNr = 12', ready to append
      /// to a select such as getSqlQry.
      /// </summary>
      static public string getSqlWhere(s_key key)
      {
         StringBuilder sbSQL;
         sbSQL = new StringBuilder(" where ");
         sbSQL.Append(kFLD_MaNr).Append(" = ").Append(key.lMaNr);
         return sbSQL.ToString();
      }
      /// <summary>
      /// Complete WHERE clause using &lt;&gt; ' ' where getSqlWhere_NameOk uses &gt; ' '. A null
      /// name is unknown under &lt;&gt; as well, so such rows are also left out.
      /// </summary>
      static public string getSqlWhereNameOK()
      {
         StringBuilder sbSQL;
         sbSQL = new StringBuilder(" where ");
         sbSQL.Append(kFLD_MaVNm);
         sbSQL.Append(" <> ' ' AND ");
         sbSQL.Append(kFLD_MaNNm);
         sbSQL.Append(" <> ' '");
         return sbSQL.ToString();
      }


      /// <summary>
      /// Creates a new list and fills it with four UPDATE statements, one each for MaGebDt,
      /// MaEinDt, MaAusDt and MaÄndDt, each shifting all rows by iAddMonate months. For example, 3
      /// gives "UPDATE TMa SET MaGebDt = DateAdd('m',+3,MaGebDt)".
      /// </summary>
      static public void getSql_Init_TestDB_Init_Datum(out List<string> listSQLs, int iAddMonate)
      {
         listSQLs = new List<string>();

         string strSQL;
         strSQL = Class_Sql_Mitarbeiter.getSql_Init_TestDB_Init_AftDt(kMaGebDt, iAddMonate);
         listSQLs.Add(strSQL);

         strSQL = Class_Sql_Mitarbeiter.getSql_Init_TestDB_Init_AftDt(kMaEinDt, iAddMonate);
         listSQLs.Add(strSQL);

         strSQL = Class_Sql_Mitarbeiter.getSql_Init_TestDB_Init_AftDt(kMaAusDt, iAddMonate);
         listSQLs.Add(strSQL);

         strSQL = Class_Sql_Mitarbeiter.getSql_Init_TestDB_Init_AftDt(kMaAendDt, iAddMonate);
         listSQLs.Add(strSQL);
      }

      /// <summary>
      /// The 'm' interval in DateAdd adds months. The update has no WHERE, so every row is
      /// shifted.
      /// </summary>
      static private string getSql_Init_TestDB_Init_AftDt(string strFeldName, int iMonate)
      {
         StringBuilder sbSql = new StringBuilder("UPDATE ");
         sbSql.Append(kTAB_MITARBEITER);
         sbSql.Append(" SET ");
         // The field name appears twice, as target and as DateAdd argument, so strFeldName has to
         // be a bare column name such as kMaGebDt.
         sbSql.Append(strFeldName).Append(" = DateAdd('m',+");
         sbSql.Append(iMonate).Append(",");
         sbSql.Append(strFeldName).Append(")");
         return sbSql.ToString();
      }

      /// <summary>
      /// Adds MaMailadrHandwerker as a non-null text column defaulting to '', so existing rows
      /// receive an empty string rather than null.
      /// </summary>
      static public string getSqlAlterAdd_MailadrHandwerker()
      {
         StringBuilder sbSql = new StringBuilder("ALTER TABLE ");
         sbSql.Append(kTAB_MITARBEITER);
         sbSql.Append(" ADD COLUMN ");
         sbSql.Append(kMaMailadrHandwerker).Append(" VARCHAR(50) NOT NULL default ''");
         return sbSql.ToString();
      }

      static public string getSqlAlterAdd_WebBenutzer()
      {
         StringBuilder sbSql = new StringBuilder("ALTER TABLE ");
         sbSql.Append(kTAB_MITARBEITER);
         sbSql.Append(" ADD COLUMN ");
         // Adds MaWebBenutzer as a three-character text column without NOT NULL or a default, so
         // existing rows hold null and fail the = 'J' test in getSqlWhere_WebUser_MitPasswort.
         sbSql.Append(kMaWebBenutzer).Append(" TEXT(3) ");
         return sbSql.ToString();
      }

      /// <summary>
      /// Non-null with default '', like the mail column, with room for 255 characters.
      /// </summary>
      static public string getSqlAlterAdd_MaWebPasswort()
      {
         StringBuilder sbSql = new StringBuilder("ALTER TABLE ");
         sbSql.Append(kTAB_MITARBEITER);
         sbSql.Append(" ADD COLUMN ");
         sbSql.Append(kMaWebPw).Append(" VARCHAR(255) NOT NULL default ''");
         return sbSql.ToString();
      }

      /// <summary>
      /// One-character column that accepts null like MaWebBenutzer; a null fails the &gt; ' ' test
      /// in getSqlWhere_WebUser_MitPasswort.
      /// </summary>
      static public string getSqlAlterAdd_WebAdminKz()
      {
         StringBuilder sbSql = new StringBuilder("ALTER TABLE ");
         sbSql.Append(kTAB_MITARBEITER);
         sbSql.Append(" ADD COLUMN ");
         sbSql.Append(kMaWebAdminKz).Append(" TEXT(1) ");
         return sbSql.ToString();
      }

      /// <summary>
      /// Returns a bracketed OR chain without WHERE, e.g. [4, 7] gives ' (TMa.MaNr = 4 OR TMa.MaNr
      /// = 7)'. A duplicate number just repeats its comparison. A null list throws when Count is
      /// read.
      /// </summary>
      static public string getSqlWhere_MaNrList(ref List<Int64> listMaNr)
      {
         // An empty list yields string.Empty, not a bracketed condition, so the caller must check
         // for it before adding AND or WHERE.
         if (listMaNr.Count < 1)
         {
            return string.Empty;
         }
         int iAnzMa = listMaNr.Count;
         StringBuilder sbListMaNrSQL = new StringBuilder(" (");
         for (int i = 0; i < iAnzMa; i++)
         {
            if (i > 0)
            {
               sbListMaNrSQL.Append(" OR ");
            }
            sbListMaNrSQL.Append(kFLD_MaNr).Append(" = ").Append(listMaNr[i]);
         }
         sbListMaNrSQL.Append(")");
         return sbListMaNrSQL.ToString();
      }

      /// <summary>
      /// Joins TMa with the Class_Sql_StdWeb table and returns one row per employee and HZtDt
      /// value, counting the matching entries and summing DZtStd. Only entries with status Neu_0 or
      /// Bearbeitung_1 take part. Because the join is INNER, employees without such entries do not
      /// appear at all.
      /// </summary>
      static public string getSqlJoinStdWebQry()
      {
         StringBuilder sbSQL = new StringBuilder("select ");
         sbSQL.Append(kFLD_MaNr);
         sbSQL.Append(", ");
         sbSQL.Append(kMaNNm);
         sbSQL.Append(", ");
         sbSQL.Append(kMaVNm);
         sbSQL.Append(", ");
         sbSQL.Append(kMaMailadrHandwerker);
         sbSQL.Append(", ");
         sbSQL.Append(kMaWebBenutzer);
         sbSQL.Append(", ");
         sbSQL.Append(Class_Sql_StdWeb.kFLD_HZtDt);
         sbSQL.Append(", ");
         // Counts the joined rows in each group, i.e. that employee's entries on that HZtDt value.
         // The alias comes from Class_Sql_StdWeb, so both classes read the result under the same
         // name.
         sbSQL.Append("count(*) as ");
         sbSQL.Append(Class_Sql_StdWeb.kEINTRAEGE);

         sbSQL.Append(", ");
         sbSQL.Append("SUM(");
         sbSQL.Append(Class_Sql_StdWeb.kFLD_DZtStd);
         sbSQL.Append(") as ");
         sbSQL.Append(Class_Sql_StdWeb.kDZtStd);

         sbSQL.Append(" from ");
         sbSQL.Append(kTAB_MITARBEITER);
         sbSQL.Append(" INNER JOIN ");
         sbSQL.Append(Class_Sql_StdWeb.kTAB_STD_ZETTEL_WEB);
         sbSQL.Append(" ON ");
         sbSQL.Append(kFLD_MaNr);
         sbSQL.Append(" = ");
         sbSQL.Append(Class_Sql_StdWeb.kFLD_HZtMaNr);

         // Compares against the enum member names produced by ToString, so the stored status text
         // has to match those names exactly; renaming an enum member changes what the query finds.
         sbSQL.Append(" WHERE ");
         sbSQL.Append(Class_Sql_StdWeb.kSTATUS);
         sbSQL.Append(" = '");
         sbSQL.Append(Class_Sql_StdWeb.enumStatus.Neu_0.ToString());
         sbSQL.Append("' OR ");
         sbSQL.Append(Class_Sql_StdWeb.kSTATUS);
         sbSQL.Append(" = '");
         sbSQL.Append(Class_Sql_StdWeb.enumStatus.Bearbeitung_1.ToString());
         sbSQL.Append("' ");

         // Repeats every non-aggregated select column, as SQL grouping requires, so a column added
         // to the select list must be added here too. The result is then sorted by employee number
         // and within that by HZtDt.
         sbSQL.Append(" GROUP BY ");
         sbSQL.Append(kFLD_MaNr);
         sbSQL.Append(", ");
         sbSQL.Append(kMaNNm);
         sbSQL.Append(", ");
         sbSQL.Append(kMaVNm);
         sbSQL.Append(", ");
         sbSQL.Append(kMaMailadrHandwerker);
         sbSQL.Append(", ");
         sbSQL.Append(kMaWebBenutzer);
         sbSQL.Append(", ");
         sbSQL.Append(Class_Sql_StdWeb.kFLD_HZtDt);
         sbSQL.Append(" ORDER BY ");
         sbSQL.Append(kFLD_MaNr);
         sbSQL.Append(", ");
         sbSQL.Append(Class_Sql_StdWeb.kFLD_HZtDt);

         return sbSQL.ToString();
      }

   }
}
