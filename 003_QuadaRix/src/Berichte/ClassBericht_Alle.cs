/*
 * Chooses the hours a report counts as target hours from four inputs, through one static method on
 * a class with no public constructor.
 */
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Controls.Primitives; 
using Microsoft.Win32;
using System.Printing;

using QuadaRix;


namespace QuadaRix.Berichte
{
    class ClassBericht_Alle
    {
        private ClassBericht_Alle()
        { }

        public static decimal myCalculateSollStd(string strStundenLohn, ref decimal mProdIstStd, decimal mSollStd_imAuft, bool bAuftIstAbgerechnet)
        {
            decimal mReturn = 0.00m;

            // Only the exact string "1" selects produced actual hours, and it overrides every
            // other input. A null string throws here.
            if (strStundenLohn.Equals("1"))
            {
                mReturn = mProdIstStd;
            }
            else if (bAuftIstAbgerechnet)
            {
                mReturn = mSollStd_imAuft;
            }
            else if (mSollStd_imAuft > mProdIstStd)
            {
                // For an unsettled order the smaller value wins. With target 8 and actual 5 this
                // line returns 5. With target 5 and actual 8 the else branch returns 5.
                mReturn = mProdIstStd;
            }
            else
            {
                mReturn = mSollStd_imAuft;
            }

            return mReturn;
        }
    }
}
