/*
 * Holds the settings of the report currently being printed and turns its name into a page
 * orientation, a header and a WPF FlowDocument. doInitBerichtAllgemein must run first, because
 * every other method reads the stored parameter and would throw a NullReferenceException before it
 * is set. Each lookup compares the report name with the ToString() of a ClassTexte.enumTitle
 * member, so the name must match an enum member exactly. The header and document methods then pass
 * the stored record to the matching builder class.
 */
using System;
using System.Reflection;

namespace QuadaRix.Berichte
{
   static class ClassStaticParam
   {
      /// <summary>
      /// Parameter of the current report, replaced by each call to doInitBerichtAllgemein and read
      /// by all other methods.
      /// </summary>
      private static ClassBericht_Parameter sParam;
      /// <summary>
      /// Tenant name used in every report header; it is loaded once and kept across reports.
      /// </summary>
      private static string strNameMandant = null;


      /// <summary>
      /// Stores the given parameter as the current report, then derives its print orientation and
      /// writes that back into pParam.satz.
      /// </summary>
      public static void doInitBerichtAllgemein(ref ClassBericht_Parameter pParam)
      {
         sParam = new ClassBericht_Parameter(pParam.satz.StrNameBericht);
         sParam = pParam;

         // The tenant name is fetched only while the cache is still null; later reports reuse the
         // same value.
         if (strNameMandant == null)
         {
            ClassMandant cMandant = new ClassMandant();
            strNameMandant = cMandant.myGetName();
         }

         // Must run after the parameter is stored, because setDruckFormat reads sParam rather than
         // pParam.
         pParam.satz.BDrucken_in_Hochformat = setDruckFormat();

         DocumentPaginatorWrapper.mySetTitleFlag(pParam.satz.StrNameBericht, true);
      }

      /// <summary>
      /// Returns true for portrait and false for landscape, chosen only from the report name and
      /// two settings of the current record.
      /// </summary>
      private static bool setDruckFormat()
      {
         if (ClassTexte.enumTitle.SollIst.ToString().Equals(sParam.satz.StrNameBericht) |
             ClassTexte.enumTitle.AuftragsListe.ToString().Equals(sParam.satz.StrNameBericht))
         {
            // For SollIst and AuftragsListe, a shown remark field or the employee mode switches to
            // landscape; for example, SollIst in employee mode returns false even without remarks.
            if (sParam.satz.BemerkungsFeldAnzeigen |
                (sParam.satz.ETypSollIst == ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_mitarbeiter))
               // im Modus Mitarbeiter entsteht in der Ausgabe nur ein Ausdruck
               return false;
            else
               return true;
         }
         else if (ClassTexte.enumTitle.MonatsBericht.ToString().Equals(sParam.satz.StrNameBericht) |
            ClassTexte.enumTitle.StundenNachweis.ToString().Equals(sParam.satz.StrNameBericht) |
            ClassTexte.enumTitle.Einzelnachweis.ToString().Equals(sParam.satz.StrNameBericht))
         {
            // MonatsBericht, StundenNachweis and Einzelnachweis always print in landscape, and any
            // name not listed falls through to portrait.
            return false;
         }
         else
            return true;
      }
      /// <summary>
      /// Reads the orientation that doInitBerichtAllgemein wrote for the current report.
      /// </summary>
      public static bool isDruckFormatHochformat() { return sParam.satz.BDrucken_in_Hochformat; }
      /// <summary>
      /// Picks the header builder for the report name and passes it the cached tenant name; a name
      /// with no branch here, such as Kapazitaetsauslastung, gets a default-constructed header.
      /// </summary>
      public static ClassTexte.s_Hdr_Bericht getHeaderBericht()
      {
         if (ClassTexte.enumTitle.SollIst.ToString().Equals(sParam.satz.StrNameBericht))
         {
            // The SollIst header also receives the record itself by reference, so that builder can
            // change fields of sParam.satz.
            return ClassTexte.getHeaderSollIst(strNameMandant, sParam.satz.BemerkungsFeldAnzeigen, ref sParam.satz);
         }
         else if (ClassTexte.enumTitle.AuftragsListe.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderAuftragsliste(strNameMandant, sParam.satz.BemerkungsFeldAnzeigen);
         }
         else if (ClassTexte.enumTitle.StundenNachweis.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderStdNachweis(strNameMandant);
         }
         else if (ClassTexte.enumTitle.Regienachweis.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderRegieNachweis(strNameMandant);
         }
         else if (ClassTexte.enumTitle.Arbeitsgänge.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderArbeitsGang(strNameMandant);
         }
         else if (ClassTexte.enumTitle.Einzelnachweis.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderEinzelnachweis(strNameMandant);
         }
         else if (ClassTexte.enumTitle.Ueberstunden.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderUeberStd(strNameMandant);
         }
         else if (ClassTexte.enumTitle.MonatsBericht.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderMonatsBericht(strNameMandant);
         }
         else if (ClassTexte.enumTitle.Wochenstunden.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderWochenStd(strNameMandant);
         }
         else if (ClassTexte.enumTitle.Wochenbericht.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderWochenBericht(strNameMandant);
         }
         else if (ClassTexte.enumTitle.Leistungsberechnung.ToString().Equals(sParam.satz.StrNameBericht))
         {
            return ClassTexte.getHeaderLeistungskontrolle(strNameMandant);
         }
         else
            return new ClassTexte.s_Hdr_Bericht();
      }
      /// <summary>
      /// Builds the printable document for the current report, or returns null when the name has no
      /// branch here or a builder throws.
      /// </summary>
      public static System.Windows.Documents.FlowDocument getFlowDocument()
      {
         try
         {
            if (ClassTexte.enumTitle.Arbeitsgänge.ToString().Equals(sParam.satz.StrNameBericht) |
                ClassTexte.enumTitle.Einzelnachweis.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassKostenstelle cKosten = new ClassKostenstelle();
               // Arbeitsgänge and Einzelnachweis share one branch, and the BEinzelnachweis flag
               // picks the builder, not the report name.
               if (sParam.satz.BEinzelnachweis)
                  return cKosten.myGetFlowDocument_Einzelnachweis(sParam.satz);
               else
                  return cKosten.myGetFlowDocument_ArbGang(sParam.satz);
            }
            else if (ClassTexte.enumTitle.MonatsBericht.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassStdMitarbeiter cStdEmp = new ClassStdMitarbeiter();
               return cStdEmp.myGetFlowDocument_MonatsBericht(sParam.satz);
            }
            else if (ClassTexte.enumTitle.SollIst.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassStdAuftrag cStdSoll = new ClassStdAuftrag();
               return cStdSoll.myGetFlowDocument_SollIst(sParam.satz);
            }
            else if (ClassTexte.enumTitle.AuftragsListe.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassStdAuftrag cStdAusList = new ClassStdAuftrag();
               return cStdAusList.myGetFlowDocument_AuftragsListe(sParam.satz);
            }
            else if (ClassTexte.enumTitle.StundenNachweis.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassStdAuftrag cStdNach = new ClassStdAuftrag();
               return cStdNach.myGetFlowDocument_StdNachweis(sParam.satz);
            }
            else if (ClassTexte.enumTitle.Regienachweis.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassStdAuftrag cStdRegie = new ClassStdAuftrag();
               return cStdRegie.myGetFlowDocument_RegieNachweis(sParam.satz);
            }
            else if (ClassTexte.enumTitle.Wochenstunden.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassMitarbeiter cWochenStunden = new ClassMitarbeiter();
               return cWochenStunden.myGetFlowDocument_WochenStunden(sParam.satz);
            }
            else if (ClassTexte.enumTitle.Wochenbericht.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassMitarbeiter cWochenbericht = new ClassMitarbeiter();
               return cWochenbericht.myGetFlowDocument_WochenBericht(sParam.satz);
            }
            else if (ClassTexte.enumTitle.Leistungsberechnung.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassStdAuftrag cLeistung = new ClassStdAuftrag();
               return cLeistung.myGetFlowDocument_Leistungskontrolle(sParam.satz);
            }
            else if (ClassTexte.enumTitle.Kapazitaetsauslastung.ToString().Equals(sParam.satz.StrNameBericht))
            {
               ClassBericht_KapazitaetsAuslastung cKapaProdLaender = new ClassBericht_KapazitaetsAuslastung();
               return cKapaProdLaender.myFillFlowdocument(sParam.satz);
            }
         }
         catch (Exception e)
         {
            // The error is logged under this method's name and then shown to the user, so the
            // exception does not reach the caller.
            ClassLogger.Log(
               MethodBase.GetCurrentMethod().Name,
               e.Message);

            ClassStaticMsg.doMessage(e.Message, "Unerwarteter Fehler");
         }

         // Reached after an exception or for a name without a document builder, such as
         // Ueberstunden, which has a header but no branch here; callers must handle null.
         return null;
      }
      /// <summary>
      /// Returns the name stored by the last call to doInitBerichtAllgemein.
      /// </summary>
      public static string getNameBericht()
      {
         return sParam.satz.StrNameBericht;
      }
   }
}
