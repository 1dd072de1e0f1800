/*
 * Builds the fixed German header texts for printed reports as WPF FormattedText objects that carry
 * page positions. Each getHeader method creates a new s_Hdr_Bericht whose fHeader holds the passed
 * name. It then walks the title array from the matching getHdrNamen method and pairs each title,
 * by its index, with a hard-coded iCol and iRow chosen in a switch. All texts use the one static
 * Times New Roman typeface, a black brush and the header font size read from a new ClassBrushes.
 * The names arrays and the position switches must stay in step, because a title's index alone
 * picks its position.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Holds only constants, static members and nested types; the getHeader methods near the top
    /// take their titles from the getHdrNamen methods further down.
    /// </summary>
    class ClassTexte
    {
        #region "Bericht Std.Nachweis"
        /// <summary>
        /// Column indices for the Std.Nachweis report, in the same order as the titles from
        /// getHdrNamen_StdNachweis; index 4 (Netto) lines up with the title "Nicht bewertet" and
        /// index 5 (Brutto) with "Bewertet".
        /// </summary>
        public const short kSTDNColDatum = 0;
		public const short kSTDNColName = 1;
		public const short kSTDNColArbeitsgang = 2;
		public const short kSTDNColNotiz = 3;
		public const short kSTDNColNetto = 4;
		public const short kSTDNColBrutto = 5;

        #endregion

        #region "Bericht SOLL/IST"
        /// <summary>
        /// Column indices for the SOLL/IST report, matching in order the seven titles built by
        /// getHdrNamen_SollIst, so kSOLLISTColDiffStd (6) is the last one.
        /// </summary>
        public const short kSOLLISTColAuft = 0;
        public const short kSOLLISTColKunde = 1;
        public const short kSOLLISTColAuftDatum = 2;
        public const short kSOLLISTColBezeichung = 3;
        public const short kSOLLISTColIstStd = 4;
        public const short kSOLLISTColSollStd = 5;
        public const short kSOLLISTColDiffStd = 6;

        #endregion
        /// <summary>
        /// Private, so the class cannot be created from outside; every other member is static, a
        /// constant or a nested type.
        /// </summary>
        private ClassTexte()
        {

        }

        #region "Header-Texte"
        /// <summary>
        /// Created once when the type is initialised and shared by every FormattedText built here;
        /// getTypeFace hands out this same instance, so callers can measure or draw with the
        /// identical face.
        /// </summary>
        private static Typeface m_Typeface = new Typeface("Times New Roman");

        public static Typeface getTypeFace()
        {
            return m_Typeface;
        }
        /// <summary>
        /// Values start at 0 and follow the declaration order (Arbeitsgänge 0, SollIst 6,
        /// AuftragsListe 11), so inserting or reordering members changes the number of every later
        /// member.
        /// </summary>
        public enum enumTitle : int
        {
            Arbeitsgänge,
            Einzelnachweis,
            Ueberstunden,
            MonatsBericht,
            StundenNachweis,
            Regienachweis,
            SollIst,
            Wochenstunden,
            Wochenbericht,
            Leistungsberechnung,
            Kapazitaetsauslastung,
            AuftragsListe
        };

        /// <summary>
        /// One column title: fText is the rendered text, and iCol and iRow are the position values
        /// assigned per column index by the getHeader methods. Because this is a struct, an element
        /// read from shdr_list is a copy, so changing it means reading it, editing it and writing
        /// it back.
        /// </summary>
        public struct s_hdrArray_Bericht
        {
            public short iCol, iRow;
            public FormattedText fText;

        }
        /// <summary>
        /// Result of every getHeader method. fHeader carries the passed name as text, and shdr_list
        /// holds the positioned column titles in title order. Copies of this struct share the same
        /// list object.
        /// </summary>
        public struct s_Hdr_Bericht
        {
            public FormattedText fHeader;
            public List<s_hdrArray_Bericht> shdr_list;
        }

        /// <summary>
        /// Six titles, each at row 40. The column positions rise from 51 to 995 in the title order
        /// of getHdrNamen_StdNachweis; for example, index 2 "Arbeitsgang" lands at 285.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderStdNachweis(string strNameMandant)
        {
            // A fresh ClassBrushes is created here only to read the header font size from its sB
            // field.
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            // The passed name becomes the main header line, using the same face, size and colour
            // as the column titles.
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            // Counts the titles handled so far; it is the index that selects the position in the
            // switch below.
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_StdNachweis();
            // The loop follows the order of the names array, so the first title gets case 0.
            foreach(string strHdrName in sHdrNamen)
            {
                // Every title uses the same culture, flow direction, face, size and black brush as
                // fHeader.
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                // Positions depend only on the index. A seventh title would match no case, keep
                // iCol and iRow at 0 and still be added.
                switch (iHdrColCount)
                {
                    case 0:
                        hdr.iCol = 51;
                        hdr.iRow = 40;
                        break;
                    case 1:
                        hdr.iCol = 132;
                        hdr.iRow = 40;
                        break;
                    case 2:
                        hdr.iCol = 285;
                        hdr.iRow = 40;
                        break;
                    case 3:
                        hdr.iCol = 438;
                        hdr.iRow = 40;
                        break;
                    case 4:
                        hdr.iCol = 899;
                        hdr.iRow = 40;
                        break;
                    case 5:
                        hdr.iCol = 995;
                        hdr.iRow = 40;
                        break;
                }
                // Added even when no case matched, so shdr_list gets one entry per title.
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }
        /// <summary>
        /// Five titles from getHdrNamen_RegieNachweis at row 40, placed at columns 51, 144, 317,
        /// 530 and 670.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderRegieNachweis(string strNameMandant)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_RegieNachweis();
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                switch (iHdrColCount)
                {
                    case 0:
                        hdr.iCol = 51;
                        hdr.iRow = 40;
                        break;
                    case 1:
                        hdr.iCol = 144;
                        hdr.iRow = 40;
                        break;
                    case 2:
                        hdr.iCol = 317;
                        hdr.iRow = 40;
                        break;
                    case 3:
                        hdr.iCol = 530;
                        hdr.iRow = 40;
                        break;
                    case 4:
                        hdr.iCol = 670;
                        hdr.iRow = 40;
                        break;
                    // Unlike the other methods, a title past index 4 is not added. Since continue
                    // also skips the increment, every further title lands here too and is dropped.
                    default:
                        continue;
                }
                // Reached only for cases 0 to 4, and only then is the counter advanced.
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }
        /// <summary>
        /// Eight titles at row 35. bBemerkung picks one of two position tables: the true branch
        /// spreads the columns from 50 to 950, the false branch packs them between 50 and 649.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderAuftragsliste(string strNameMandant, bool bBemerkung)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_AuftragsListe();
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                // The flag is tested for each title, but it does not change inside the loop, so
                // all titles of one call come from the same table.
                if (bBemerkung == true)//Bemerkunge drucken
                {
                    switch (iHdrColCount)
                    {
                        case 0:
                            hdr.iCol = 50;
                            hdr.iRow = 35;
                            break;
                        case 1:
                            hdr.iCol = 148;
                            hdr.iRow = 35;
                            break;
                        case 2:
                            hdr.iCol = 334;
                            hdr.iRow = 35;
                            break;
                        case 3:
                            hdr.iCol = 466;
                            hdr.iRow = 35;
                            break;
                        case 4:
                            hdr.iCol = 725;
                            hdr.iRow = 35;
                            break;
                        case 5:
                            hdr.iCol = 796;
                            hdr.iRow = 35;
                            break;
                        case 6:
                            hdr.iCol = 877;
                            hdr.iRow = 35;
                            break;
                        case 7:
                            hdr.iCol = 950;
                            hdr.iRow = 35;
                            break;
                    }
                }
                else
                {
                    switch (iHdrColCount)
                    {
                        case 0:
                            hdr.iCol = 50;
                            hdr.iRow = 35;
                            break;
                        case 1:
                            hdr.iCol = 115;
                            hdr.iRow = 35;
                            break;
                        case 2:
                            hdr.iCol = 236;
                            hdr.iRow = 35;
                            break;
                        case 3:
                            hdr.iCol = 324;
                            hdr.iRow = 35;
                            break;
                        case 4:
                            hdr.iCol = 484;
                            hdr.iRow = 35;
                            break;
                        case 5:
                            hdr.iCol = 530;
                            hdr.iRow = 35;
                            break;
                        case 6:
                            hdr.iCol = 587;
                            hdr.iRow = 35;
                            break;
                        case 7:
                            hdr.iCol = 649;
                            hdr.iRow = 35;
                            break;
                    }
                }
                // Added after either switch; a ninth title would get 0 for both values in either
                // table.
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }
        /// <summary>
        /// Builds the SOLL/IST header; sParam is passed by ref but only read here. When
        /// getHdrNamen_SollIst returns an empty array (the employee report type), the loop never
        /// runs and the result has only fHeader with an empty shdr_list.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderSollIst(String strNameMandant, bool bSollIst_Bemerkung, ref ClassBericht_Parameter.s_paramBericht sParam)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_SollIst(sParam);
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                // With remarks, the seven columns span 50 to 970; without them, 50 to 676. Both
                // tables keep row 35.
                if (bSollIst_Bemerkung == true)//Bemerkunge drucken
                {
                    switch (iHdrColCount)
                    {
                        case 0:
                            hdr.iCol = 50;
                            hdr.iRow = 35;
                            break;
                        case 1:
                            hdr.iCol = 155;
                            hdr.iRow = 35;
                            break;
                        case 2:
                            hdr.iCol = 359;
                            hdr.iRow = 35;
                            break;
                        case 3:
                            hdr.iCol = 519;
                            hdr.iRow = 35;
                            break;
                        case 4:
                            hdr.iCol = 778;
                            hdr.iRow = 35;
                            break;
                        case 5:
                            hdr.iCol = 876;
                            hdr.iRow = 35;
                            break;
                        case 6:
                            hdr.iCol = 970;
                            hdr.iRow = 35;
                            break;
                    }
                }
                else
                {
                    switch (iHdrColCount)
                    {
                        case 0:
                            hdr.iCol = 50;
                            hdr.iRow = 35;
                            break;
                        case 1:
                            hdr.iCol = 125;
                            hdr.iRow = 35;
                            break;
                        case 2:
                            hdr.iCol = 261;
                            hdr.iRow = 35;
                            break;
                        case 3:
                            hdr.iCol = 367;
                            hdr.iRow = 35;
                            break;
                        // Case 5 is listed before case 4, which has no effect because the switch
                        // matches by value: index 4 gets 543 and index 5 gets 609.
                        case 5:
                            hdr.iCol = 609;
                            hdr.iRow = 35;
                            break;
                        case 4:
                            hdr.iCol = 543;
                            hdr.iRow = 35;
                            break;
                        case 6:
                            hdr.iCol = 676;
                            hdr.iRow = 35;
                            break;
                    }
                }
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }

        /// <summary>
        /// Four titles from getHdrNamen_ArbGang at row 40, at columns 54, 200, 400 and 550.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderArbeitsGang(String strNameMandant)
		{
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_ArbGang();
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                switch (iHdrColCount)
                {
                    case 0:
                        hdr.iCol = 54;
                        hdr.iRow = 40;
                        break;
                    case 1:
                        hdr.iCol = 200;
                        hdr.iRow = 40;
                        break;
                    case 2:
                        hdr.iCol = 400;
                        hdr.iRow = 40;
                        break;
                    case 3:
                        hdr.iCol = 550;
                        hdr.iRow = 40;
                        break;
                }
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }

        /// <summary>
        /// Six titles from getHdrNamen_ArbGang_EinzelNachweis at row 40, with columns from 50 to
        /// 992. Index 4 "Bewertet" sits at 904 and index 5 "Nicht bewertet" at 992.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderEinzelnachweis(String strNameMandant)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_ArbGang_EinzelNachweis();
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                switch (iHdrColCount)
                {
                    case 0:
                        hdr.iCol = 50;
                        hdr.iRow = 40;
                        break;
                    case 1:
                        hdr.iCol = 138;
                        hdr.iRow = 40;
                        break;
                    case 2:
                        hdr.iCol = 307;
                        hdr.iRow = 40;
                        break;
                    case 3:
                        hdr.iCol = 567;
                        hdr.iRow = 40;
                        break;
                    case 4:
                        hdr.iCol = 904;
                        hdr.iRow = 40;
                        break;
                    case 5:
                        hdr.iCol = 992;
                        hdr.iRow = 40;
                        break;
                }
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }

        /// <summary>
        /// Four titles from getHdrNamen_Kostenstelle at row 25, a smaller row value than the 40
        /// used by the Std.Nachweis, Regie, Arbeitsgang and Einzelnachweis headers; the columns are
        /// 54, 150, 400 and 500.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderKostenstelle(String strNameMandant)
		{
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_Kostenstelle();
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                switch (iHdrColCount)
                {
                    case 0:
                        hdr.iCol = 54;
                        hdr.iRow = 25;
                        break;
                    case 1:
                        hdr.iCol = 150;
                        hdr.iRow = 25;
                        break;
                    case 2:
                        hdr.iCol = 400;
                        hdr.iRow = 25;
                        break;
                    case 3:
                        hdr.iCol = 500;
                        hdr.iRow = 25;
                        break;
                }
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }
        /// <summary>
        /// Returns only the passed name as fHeader. shdr_list is still created but left empty, so
        /// callers get a usable list with no column titles.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderMonatsBericht(String strNameMandant)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            return sHdr_Bericht;
        }
        /// <summary>
        /// Seven titles from getHdrNamen_MonatsStd at row 25, at columns 54, 200, 250, 400, 450,
        /// 500 and 550.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderMonatsStd(String strNameMandant)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_MonatsStd();
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                switch (iHdrColCount)
                {
                    case 0:
                        hdr.iCol = 54;
                        hdr.iRow = 25;
                        break;
                    case 1:
                        hdr.iCol = 200;
                        hdr.iRow = 25;
                        break;
                    case 2:
                        hdr.iCol = 250;
                        hdr.iRow = 25;
                        break;
                    case 3:
                        hdr.iCol = 400;
                        hdr.iRow = 25;
                        break;
                    case 4:
                        hdr.iCol = 450;
                        hdr.iRow = 25;
                        break;
                    case 5:
                        hdr.iCol = 500;
                        hdr.iRow = 25;
                        break;
                    case 6:
                        hdr.iCol = 550;
                        hdr.iRow = 25;
                        break;
                }
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }
        /// <summary>
        /// Six titles from getHdrNamen_UeberStd at row 25: columns 54 and 150, then 250 to 400 in
        /// steps of 50.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderUeberStd(String strNameMandant)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_UeberStd();
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                switch (iHdrColCount)
                {
                    case 0:
                        hdr.iCol = 54;
                        hdr.iRow = 25;
                        break;
                    case 1:
                        hdr.iCol = 150;
                        hdr.iRow = 25;
                        break;
                    case 2:
                        hdr.iCol = 250;
                        hdr.iRow = 25;
                        break;
                    case 3:
                        hdr.iCol = 300;
                        hdr.iRow = 25;
                        break;
                    case 4:
                        hdr.iCol = 350;
                        hdr.iRow = 25;
                        break;
                    case 5:
                        hdr.iCol = 400;
                        hdr.iRow = 25;
                        break;
                }
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }

        /// <summary>
        /// Five titles from getHdrNamen_WochenStd at row 25, at columns 54, 100, 150, 250 and 300.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderWochenStd(String strNameMandant)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;


            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_WochenStd();
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                switch (iHdrColCount)
                {
                    case 0:
                        hdr.iCol = 54;
                        hdr.iRow = 25;
                        break;
                    case 1:
                        hdr.iCol = 100;
                        hdr.iRow = 25;
                        break;
                    case 2:
                        hdr.iCol = 150;
                        hdr.iRow = 25;
                        break;
                    case 3:
                        hdr.iCol = 250;
                        hdr.iRow = 25;
                        break;
                    case 4:
                        hdr.iCol = 300;
                        hdr.iRow = 25;
                        break;
                }
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }
        /// <summary>
        /// Same shape as getHeaderMonatsBericht: the name as fHeader and an empty shdr_list.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderWochenBericht(String strNameMandant)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            return sHdr_Bericht;
        }

        /// <summary>
        /// Seven titles at row 25, spaced 50 apart from 50 to 350. Several of these titles contain
        /// a line break, so they render on two lines at these positions.
        /// </summary>
        public static ClassTexte.s_Hdr_Bericht getHeaderLeistungskontrolle(String strNameMandant)
        {
            ClassBrushes _Br = new ClassBrushes();
            ClassTexte.s_Hdr_Bericht sHdr_Bericht;
            sHdr_Bericht = new ClassTexte.s_Hdr_Bericht();
            sHdr_Bericht.shdr_list = new List<ClassTexte.s_hdrArray_Bericht>();
            sHdr_Bericht.fHeader = new FormattedText(strNameMandant, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
            short iHdrColCount = 0;
            string[] sHdrNamen = getHdrNamen_Leistungskontrolle();
            foreach (string strHdrName in sHdrNamen)
            {
                FormattedText fText = new FormattedText(strHdrName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_Typeface, _Br.sB.dFontSizeHdr, Brushes.Black);
                ClassTexte.s_hdrArray_Bericht hdr;
                hdr = new ClassTexte.s_hdrArray_Bericht();
                hdr.fText = fText;
                switch (iHdrColCount)
                {
                    case 0:
                        hdr.iCol = 50;
                        hdr.iRow = 25;
                        break;
                    case 1:
                        hdr.iCol = 100;
                        hdr.iRow = 25;
                        break;
                    case 2:
                        hdr.iCol = 150;
                        hdr.iRow = 25;
                        break;
                    case 3:
                        hdr.iCol = 200;
                        hdr.iRow = 25;
                        break;
                    case 4:
                        hdr.iCol = 250;
                        hdr.iRow = 25;
                        break;
                    case 5:
                        hdr.iCol = 300;
                        hdr.iRow = 25;
                        break;
                    case 6:
                        hdr.iCol = 350;
                        hdr.iRow = 25;
                        break;
                }
                sHdr_Bericht.shdr_list.Add(hdr);
                iHdrColCount++;
            }
            return sHdr_Bericht;
        }
        /// <summary>
        /// Each getHdrNamen method builds a new array on every call, so a caller can change the
        /// result without affecting later calls. The order of the entries is the order of the
        /// position cases in the matching getHeader method.
        /// </summary>
        public static String[] getHdrNamen_Kostenstelle()
		{
            return new String[4] { "Kostenstelle", "Bezeichnung", "Brutto Std.", "Netto Std." };
		}
        
        public static String[] getHdrNamen_StdNachweis()
		{
            // Index 4 is "Nicht bewertet" and index 5 is "Bewertet", the reverse of
            // getHdrNamen_ArbGang_EinzelNachweis; the kSTDNCol constants follow this array.
            return new String[6] {"Datum", "Name", "Arbeitsgang", "Notiz", "Nicht bewertet", "Bewertet" };
		}
        public static String[] getHdrNamen_RegieNachweis()
        {
            return new String[5] { "Datum", "Name", "Arbeitsgang", "Notiz", "Stunden" };
        }
        /// <summary>
        /// Chooses the titles from sParam. The employee report type gets no titles at all.
        /// Otherwise index 0 reads "Ober-Auftrag" for enu_bericht_oberauftrag and "Auftrag" for any
        /// other type. Index 2 reads "Datum Auft./Std.Ztl." when sorting by enu_sort_ruhende_auft.
        /// Example: type oberauftrag with that sorting yields "Ober-Auftrag", "Kunde", "Datum
        /// Auft./Std.Ztl.", then the four fixed titles.
        /// </summary>
        public static String[] getHdrNamen_SollIst(ClassBericht_Parameter.s_paramBericht sParam)
        {
            if (sParam.ETypSollIst == ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_mitarbeiter)
            {
                // An empty array rather than null, so the loop in getHeaderSollIst simply runs
                // zero times.
                return new String[0];
            }
            string strAuf = "Auftrag";
            string strAufDatum = "Auft.Datum";
            if (sParam.ESollIst_Sortierung == ClassBericht_Parameter.e_sort_soll_ist.enu_sort_ruhende_auft)
            {
                strAufDatum = "Datum Auft./Std.Ztl.";
            }
            if (sParam.ETypSollIst == ClassBericht_Parameter.e_typ_soll_ist.enu_bericht_oberauftrag)
            {
                strAuf = "Ober-Auftrag";
            }
            string[] _Hdr = new String[7] { strAuf, "Kunde", strAufDatum, "Bezeichnung", "Ist-Std", "Soll-Std", "Diff-Std" };
            return _Hdr;
        }
        /// <summary>
        /// Three fixed titles followed by one title per entry of lstMitarbeiterListe, taken from
        /// strName in list order. With two entries the array has five slots, and indexes 3 and 4
        /// hold the names. Index 2 depends on BStdBewertet. sParam is passed by ref but only read.
        /// </summary>
        public static String[] getHdrNamen_MaStunden(ref ClassBericht_Parameter.s_paramBericht sParam)
        {
            string[] _Hdr = new String[sParam.lstMitarbeiterListe.Count + 3];
            _Hdr[0] = "Auftrag";
            _Hdr[1] = "Bezeichnung";
            if (sParam.BStdBewertet)
            {
                _Hdr[2] = "Stunden bewertet";
            }
            else
            {
                _Hdr[2] = "Stunden unbewertet";
            }
            for (int i = 0; i < sParam.lstMitarbeiterListe.Count; i++)
            {
                _Hdr[i + 3] = sParam.lstMitarbeiterListe[i].strName;
            }
            return _Hdr;
        }
        /// <summary>
        /// Eight titles; both position tables in getHeaderAuftragsliste have exactly eight cases
        /// for them.
        /// </summary>
        public static String[] getHdrNamen_AuftragsListe()
        {
            String[] _Hdr = new String[8] { "Auftrag", "Kunde", "Auft.Datum", "Bezeichnung", "Ist-Std", "Soll-Std", "Diff-Std", "Abgerechnet" };
            return _Hdr;
        }

        public static String[] getHdrNamen_ArbGang_EinzelNachweis()
		{
            // The same first four titles as getHdrNamen_StdNachweis except "Mitarbeiter" at index
            // 1, and with the two hours titles in the opposite order.
            String[] _Hdr = new String[6] { "Datum", "Mitarbeiter", "Arbeitsgang", "Notiz", "Bewertet", "Nicht bewertet" };
            return _Hdr;
		}

        /// <summary>
        /// Four titles, one for each of the four position cases in getHeaderArbeitsGang.
        /// </summary>
        public static String[] getHdrNamen_ArbGang()
		{
            String[] _Hdr = new String[4] { "Kostenstelle", "Arbeitsgang", "Std. bewertet", "Nicht bewertet" };
            return _Hdr;
		}
        /// <summary>
        /// Seven titles, one for each of cases 0 to 6 in getHeaderMonatsStd.
        /// </summary>
        public static String[] getHdrNamen_MonatsStd()
        {
            String[] _Hdr = new String[7] { "Nummer", "Mitarbeiter", "Datum", "Auftragsstunden", "Monatsarbeitszeit", "Stunden", "Überstunden" };
            return _Hdr;
        }
        /// <summary>
        /// Six titles, one for each of cases 0 to 5 in getHeaderUeberStd.
        /// </summary>
        public static String[] getHdrNamen_UeberStd()
        {
            String[] _Hdr = new String[6] { "Nummer", "Mitarbeiter", "Datum", "Anzahl Stunden", "Wochenarbeitszeit", "Differenz" };
            return _Hdr;
        }
        /// <summary>
        /// Five titles, one for each of cases 0 to 4 in getHeaderWochenStd.
        /// </summary>
        public static String[] getHdrNamen_WochenStd()
        {
            String[] _Hdr = new String[5] { "Nachname", "Vorname", "Regel-Arbeitszeit", "Erfaßte Stunden", "Differenz" };
            return _Hdr;
        }
        /// <summary>
        /// The "\n" inside some titles splits them across two lines when drawn. Index 3 and index 6
        /// carry the same text.
        /// </summary>
        public static String[] getHdrNamen_Leistungskontrolle()
        {
            String[] _Hdr = new String[7] { "Tag", "Produktive \nIst-Stunden", "Soll-Stunden", "AW-Minuten \nStunde", "Unproduktive \nStunden", "Anwesenheits-\nStunden", "AW-Minuten \nStunde" };
            return _Hdr;
        }
        /// <summary>
        /// Single titles returned as plain strings, not as positioned FormattedText like the column
        /// titles above.
        /// </summary>
        public static String getHeaderGruppen()
        {
            return "Gruppen";
        }
        public static String getHeaderKundenstamm()
        {
            return "Kundenstamm";
        }

        #endregion

    }
}
