/*
 * Holds the palette, font sizes and frame thicknesses that report rows are styled with, all read
 * from the settings in the constructor. The DruckSchwarzWeiss setting switches between a
 * grey-and-black set and a coloured set of brushes. The base font size from the settings yields
 * the other sizes by fixed offsets. mySetThicknes picks cell and group frame widths from
 * DruckenRahmen. Report builders read the public sB struct directly.
 */
using System.Windows;
using System.Windows.Media;

namespace QuadaRix.Berichte
{
    // VTK-60 151013 neue Klasse

    class ClassBrushes
    {
        /// <summary>
        /// Für Font-Größen, Farben und Frames
        /// </summary>
        public struct s_BerichtBrush
        {
            public Brush      flowDoc_Background;
            public SolidColorBrush cell_Border;
            public SolidColorBrush cell_Foreground_Weekend;
            public SolidColorBrush row_Alternate;
            public SolidColorBrush mainHeader_Foreground;
            public SolidColorBrush mainHeader_Background;
            public SolidColorBrush main_Foreground;
            public SolidColorBrush main_Background;
            public SolidColorBrush grp_Foreground;
            public SolidColorBrush grp_Background;
            public SolidColorBrush gesamt_Foreground;
            public SolidColorBrush gesamt_Background;
            public Thickness tMainThickness;
            public Thickness tGrpThickness;
            public double dFontSizeMainHdr;
            public double dFontSizeHdr;
            public double dFontSizeBericht;
            public double dFontSizeBerichtSollIst;
            public double dFontSizeRowMandant;
            public double dFontSizeGedrucktAm;
            public double dFontSizeGesamtSumme;
            public FontWeight fontWeight;
        } // end public struct s_BerichtBrush
        /// <summary>
        /// Public struct field that builders read member by member through this object; this class
        /// sets all of its values in the constructor.
        /// </summary>
        public s_BerichtBrush sB;



        /// <summary>
        /// Brushes und Fonts setzen 
        /// </summary>
        public ClassBrushes()
        {
            // 190517 Schwarzweiß?
            bool blnDruckSchwarzWeiss = false;

            string strDruckSchwarzWeiss = ClassSettings.doGetValue(ClassSettings.enumSetting.DruckSchwarzWeiss);

            // Only the exact value "1" turns on black-and-white printing; an empty or different
            // value keeps colour.
            if (strDruckSchwarzWeiss.Length > 0)
            {
                if (strDruckSchwarzWeiss.Equals("1"))
                {
                    blnDruckSchwarzWeiss = true;
                } // end if (strDruckSchwarzWeiss.Equals("1"))
            } // end if (strDruckSchwarzWeiss.Length > 0)

            // These brushes are the same in both modes; only the ones chosen below differ.
            sB.flowDoc_Background = new SolidColorBrush(System.Windows.Media.Colors.White);

            sB.mainHeader_Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            sB.mainHeader_Background = new SolidColorBrush(System.Windows.Media.Colors.White);
            sB.main_Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            sB.main_Background = new SolidColorBrush(System.Windows.Media.Colors.White);
            sB.grp_Background = new SolidColorBrush(System.Windows.Media.Colors.White);


            if (blnDruckSchwarzWeiss)
            {
                sB.cell_Border = new SolidColorBrush(System.Windows.Media.Colors.LightGray);
                sB.cell_Foreground_Weekend = new SolidColorBrush(System.Windows.Media.Colors.Black);
                // In black-and-white mode alternate rows are white like the body, so detail rows
                // show no striping.
                sB.row_Alternate = new SolidColorBrush(System.Windows.Media.Colors.White);
                sB.grp_Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                sB.gesamt_Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                sB.gesamt_Background = new SolidColorBrush(System.Windows.Media.Colors.Gainsboro);
            } // end if (blnDruckSchwarzWeiss)
            else
            {
                sB.cell_Border = new SolidColorBrush(System.Windows.Media.Colors.LightSkyBlue);
                sB.cell_Foreground_Weekend = new SolidColorBrush(System.Windows.Media.Colors.Coral);
                sB.row_Alternate = new SolidColorBrush(System.Windows.Media.Colors.Azure);
                sB.grp_Foreground = new SolidColorBrush(System.Windows.Media.Colors.SteelBlue);
                sB.gesamt_Foreground = new SolidColorBrush(System.Windows.Media.Colors.Navy);
                sB.gesamt_Background = new SolidColorBrush(System.Windows.Media.Colors.White);
            } // end if (blnDruckSchwarzWeiss) else



            try
            {
                // The other sizes derive from the configured base. For example, base 12 gives a
                // main header of 20, headers and totals of 14, and client rows and the print stamp
                // of 10.
                sB.dFontSizeBericht = System.Convert.ToDouble(ClassSettings.doGetSchriftgroesse());
                sB.dFontSizeBerichtSollIst = sB.dFontSizeBericht;
                sB.dFontSizeMainHdr = sB.dFontSizeBericht + 8;
                sB.dFontSizeHdr = sB.dFontSizeBericht + 2;
                sB.dFontSizeRowMandant = sB.dFontSizeBericht - 2;
                sB.dFontSizeGedrucktAm = sB.dFontSizeBericht - 2;
                sB.dFontSizeGesamtSumme = sB.dFontSizeBericht + 2;
            }
            catch (System.Exception)
            {
                // If the setting cannot be converted, every size uses these constants, which equal
                // the values derived from base 12.
                sB.dFontSizeMainHdr = 20;
                sB.dFontSizeHdr = 14;
                sB.dFontSizeBericht = 12;
                sB.dFontSizeBerichtSollIst = 12;
                sB.dFontSizeRowMandant = 10;
                sB.dFontSizeGedrucktAm = 10;
                sB.dFontSizeGesamtSumme = 14;
            } // end try-catch

            sB.fontWeight = FontWeights.Light;

            // Frames are set last, from their own setting.
            mySetThicknes();
        } // end public ClassBrushes()



        /// <summary>
        /// Rahmenstärken gemäß Einstellung setzen
        /// </summary>
        private void mySetThicknes()
        {
            string strDruckenRahmen = ClassSettings.doGetValue(ClassSettings.enumSetting.DruckenRahmen);
            if (strDruckenRahmen.Length > 0)
            {
                // Thickness values run left, top, right, bottom. "RahmenJa" draws 1 on every side
                // and 2 at top and bottom for group rows; "RahmenUnten" draws only bottom lines;
                // "RahmenNein" draws none.
                switch (strDruckenRahmen)
                {
                    case "RahmenJa":
                        sB.tMainThickness = new Thickness(1);
                        sB.tGrpThickness = new Thickness(1, 2, 1, 2);
                        break;

                    case "RahmenUnten":
                        sB.tMainThickness = new Thickness(0, 0, 0, 1);
                        sB.tGrpThickness = new Thickness(0, 0, 0, 2);
                        break;

                    case "RahmenNein":
                        sB.tMainThickness = new Thickness(0, 0, 0, 0);
                        sB.tGrpThickness = new Thickness(0, 0, 0, 0);
                        break;

                    // Unknown values fall back to full frames, as an empty setting does below.
                    default:
                        sB.tMainThickness = new Thickness(1);
                        sB.tGrpThickness = new Thickness(1, 2, 1, 2);
                        break;
                } // end switch (strDruckenRahmen)
            }
            else
            {
                sB.tMainThickness = new Thickness(1);
                sB.tGrpThickness = new Thickness(1, 2, 1, 2);
            } // end if (strDruckenRahmen.Length > 0) else
        } // end private void mySetThicknes()
    } // end class ClassBrushes
} // end namespace QuadaRix.Berichte
