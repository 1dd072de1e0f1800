/*
 * Builds a WPF FlowDocument report that compares the hours still open on unbilled orders with the
 * staff hour capacity and with the share of productive hours since a start date.
 * myFillFlowdocument drives everything: it opens the shared connection, collects order count and
 * value, open and target hours, weeks of workload and the productive percentage, and then lays
 * these out as headed paragraphs. Each figure is gathered twice, once for the "TAft" table and
 * once for the "TUnterAft" table, and the two results are added. Helper methods log any failure
 * through ClassLogger and rethrow it.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;
using static QuadaRix.Berichte.ClassBericht_Parameter;

namespace QuadaRix.Berichte
{
    /// <summary>
    /// Report class that turns database figures into a capacity-utilisation FlowDocument; it keeps
    /// no results between calls apart from the connection field.
    /// </summary>
    class ClassBericht_KapazitaetsAuslastung
    {
        /// <summary>
        /// Supplies the document background and the header, main-header and footer font sizes used
        /// throughout the layout.
        /// </summary>
        ClassBrushes myBrush;
        /// <summary>
        /// Used to run SQL into DataTables for the order-stock and productive-hours queries.
        /// </summary>
        ClassMyLib myLib = new ClassMyLib();
        /// <summary>
        /// Set by myFillFlowdocument before any query runs and read by myGetAuftragsBestand2, so
        /// that helper depends on the report method having been called first.
        /// </summary>
        System.Data.OleDb.OleDbConnection fcon;

        /// <summary>
        /// Klasse initialisieren
        /// </summary>
        public ClassBericht_KapazitaetsAuslastung()
        {
            myBrush = new ClassBrushes();
        }

        /// <summary>
        /// Computes all figures first and only then builds the paragraphs, so any exception from a
        /// helper leaves no partial document; the date range in the header runs from
        /// sParam.DtDatumVon to today.
        /// </summary>
        public FlowDocument myFillFlowdocument(s_paramBericht sParam)
        {
            FlowDocument flowDox = new FlowDocument
            {
                Background = myBrush.sB.flowDoc_Background,
                FontFamily = new FontFamily(ClassSettings.doGetSchriftart())
            };

            // This assignment has to come before myGetAuftragsBestand, because the order-stock
            // query reads fcon rather than fetching its own connection.
            fcon = ClassStaticDB.getConnection();

            // Auftragsbestand
            int iAnzahlAuftrag;
            decimal mVolumAuftragsBestand;
            // Returns the number and total value of unbilled productive orders from both order
            // tables added together.
            myGetAuftragsBestand(out iAnzahlAuftrag, out mVolumAuftragsBestand);

            // Volumen der Aufträge
            short sUberschritten;
            decimal mSummeIstStd, mSummeSollStd, mStdKapazitaet;
            // route is the rounded percentage of target hours already worked; mStdKapazitaet
            // receives the open hours (target minus actual per order), not the staff capacity.
            decimal route = myGetAuftragVolum(out mSummeSollStd, out mSummeIstStd, out mStdKapazitaet, out sUberschritten);

            // Vorhandene Kapazität
            decimal mMaKapazitaet = myGetKapazitaetVorhandeneStunden(mStdKapazitaet);

            // produktive / unproduktive Stunden
            decimal mProdStdProzent = myGetProduktiveStundenInProzent(sParam.DtDatumVon);
            // Stays 0 when no productive percentage could be computed, which avoids dividing by
            // zero in the scaling below.
            decimal mBelastungWochen = (decimal)0.00;
            if (mProdStdProzent != 0)
            {
                // Scales the weeks of open work up by the productive share, because only that
                // share of paid hours goes to orders; for example 80 % productive and 4.0 weeks
                // gives 100 / 80 * 4 = 5.0 weeks.
                mBelastungWochen = Math.Round(100 / mProdStdProzent * mMaKapazitaet, 1);
            }

            string strPlural1;
            string strPlural2;
            // Only a count of exactly 1 takes the singular wording; 0 and every higher count use
            // the plural sentence.
            if (sUberschritten == 1)
            {
                strPlural1 = "Des weiteren existiert noch ";
                strPlural2 = " Auftrag bei dem die Sollstunden bereits überschritten sind.";
            }
            else
            {
                strPlural1 = "Des weiteren existieren noch ";
                strPlural2 = " Aufträge bei denen die Sollstunden bereits überschritten sind.";
            }

            // Ueberschrift 1
            Paragraph para = new Paragraph();
            para.FontSize = 24;
            para.TextAlignment = TextAlignment.Center;
            TextBlock tb = new TextBlock();
            tb.Inlines.Add(new Run("Kapazitätsauslastung"));
            para.Inlines.Add(tb);
            flowDox.Blocks.Add(para);

            // Ueberschrift 2
            para = new Paragraph();
            para.FontSize = myBrush.sB.dFontSizeHdr;
            para.TextAlignment = TextAlignment.Center;
            tb = new TextBlock();
            // Uses the current culture's short date format for both ends of the range.
            string strDatum = sParam.DtDatumVon.ToShortDateString() + " - " + DateTime.Now.ToShortDateString();
            tb.Inlines.Add(new Run(strDatum));
            para.Inlines.Add(tb);
            flowDox.Blocks.Add(para);

            para = new Paragraph();
            para.FontSize = myBrush.sB.dFontSizeHdr;
            para.Background = myBrush.sB.flowDoc_Background;

            tb = new TextBlock();
            tb.Inlines.Add(new LineBreak());
            tb.Inlines.Add(new Run("Derzeitiger Auftragsbestand =  "));
            tb.Inlines.Add(new Run($"{iAnzahlAuftrag}"));
            tb.Inlines.Add(new Run(" Aufträge mit einem Volumen von " + Environment.NewLine));
            // C2 shows the order value as currency with two decimals in the current culture.
            tb.Inlines.Add(new Run($"{mVolumAuftragsBestand:C2}"));
            para.Inlines.Add(tb);

            tb = new TextBlock();
            tb.Inlines.Add(new LineBreak());
            tb.Inlines.Add(new Run("Dieses Auftragsvolumen ist derzeit zu "));
            // N0 prints the completed percentage without decimals; it was already rounded to a
            // whole number in myGetAuftragVolum.
            tb.Inlines.Add(new Run($"{route:N0}"));
            tb.Inlines.Add(new Run(" % abgearbeitet "));
            para.Inlines.Add(tb);
            tb = new TextBlock();
            tb.Inlines.Add(new LineBreak());
            tb.TextWrapping = TextWrapping.Wrap;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.Inlines.Add(new Run("Es steht zur Zeit eine Kapazität von "));
            tb.Inlines.Add(new Run($"{mStdKapazitaet:N0}"));
            tb.Inlines.Add(new Run(" Stunden zur Verfügung."));
            tb.Inlines.Add(new Run(" Dies entspricht einer Auslastung von "));
            // mMaKapazitaet is open hours divided by the staff capacity, shown here with one
            // decimal and labelled as weeks.
            tb.Inlines.Add(new Run($"{Math.Round(mMaKapazitaet, 1):N1}"));
            tb.Inlines.Add(new Run(" Wochen."));
            para.Inlines.Add(tb);
            flowDox.Blocks.Add(para);

            para = new Paragraph();
            para.Background = myBrush.sB.flowDoc_Background;
            para.FontSize = myBrush.sB.dFontSizeMainHdr;
            para.Padding = new Thickness(20);
            tb = new TextBlock();
            tb.TextWrapping = TextWrapping.Wrap;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            tb.Inlines.Add(new Run("Wichtig für die Richtigkeit dieser Angabe sind realistische Sollstundenvorgaben für alle aktuellen Aufträge!")
            {
                Foreground = Brushes.Red
            });
            para.Inlines.Add(tb);
            flowDox.Blocks.Add(para);

            para = new Paragraph();
            para.Background = myBrush.sB.flowDoc_Background;
            para.FontSize = myBrush.sB.dFontSizeHdr;
            tb = new TextBlock();
            tb.TextWrapping = TextWrapping.Wrap;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.Inlines.Add(new Run("Bei einem derzeitigen Anteil der produktiven Stunden an den Gesamtstunden von "));
            tb.Inlines.Add(new Run($"{Math.Round(mProdStdProzent, 1):N1}"));
            tb.Inlines.Add(new Run(" % entspricht dies einer Auslastung von "));
            // Already rounded to one decimal when it was computed, so N1 shows it unchanged.
            tb.Inlines.Add(new Run($"{mBelastungWochen:N1}"));
            tb.Inlines.Add(new Run(" Wochen!"));
            para.Inlines.Add(tb);
            flowDox.Blocks.Add(para);

            para = new Paragraph();
            para.Background = myBrush.sB.flowDoc_Background;
            para.Foreground = Brushes.Red;
            para.FontSize = myBrush.sB.dFontSizeHdr;
            tb = new TextBlock();
            tb.TextWrapping = TextWrapping.Wrap;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.Inlines.Add(new Run(strPlural1));
            // The count of orders whose actual hours exceed their target sits between the singular
            // or plural sentence parts chosen above.
            tb.Inlines.Add(new Run(sUberschritten.ToString()));
            tb.Inlines.Add(new Run(strPlural2));
            para.Inlines.Add(tb);
            flowDox.Blocks.Add(para);

            // Ende
            flowDox.Blocks.Add(myGetRowFooter());

            // Closed only after every query, including the productive-hours query, has run.
            ClassStaticDB.closeConnection();
            return flowDox;
        }

        private Paragraph myGetRowFooter()
        {
            // Fixed label text followed by the current print date and time in the smallest font
            // size.
            Paragraph para = new Paragraph(
                new Run("V60-08 150922 - Gedruckt am " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()))
            {
                FontSize = myBrush.sB.dFontSizeGedrucktAm
            };

            return para;
        }

        /// <summary>
        /// AuftragsVolumenSoll = Summe Sollstunden offener Stunden, Auftragspauschale = Summe der offnen Arbeitspauschale
        /// IstVolumen=SummeIstStunden, DemVolumen=AuftragsVolumenSoll - IstVolumen,
        /// AnzahlAufträge
        /// </summary>
        /// <param name="mSummeSollStd"></param>
        /// <returns></returns>
        decimal myGetAuftragVolum(out decimal mSummeSollStd, out decimal mSummeIstStd, out decimal mStdKapazitaet, out short iAnzahlUberschritten)
        {
            // The out values start at zero, so callers receive zeros if the helper call below
            // throws before assigning them.
            decimal dblRoute = 0;
            mStdKapazitaet = 0;
            mSummeIstStd = mSummeSollStd = 0;
            iAnzahlUberschritten = 0;

            try
            {
                ClassAuftrag auft = new ClassAuftrag();
                decimal mAuftragsStunden;

                // Open hours are rounded to whole hours here, and each table's part was already
                // rounded inside myOffeneAuftragsStunden.
                mStdKapazitaet = Math.Round(myOffeneAuftragsStunden(out mSummeSollStd, out mSummeIstStd, out iAnzahlUberschritten), 0);
                // Rounding an already rounded value changes nothing, so this equals
                // mStdKapazitaet.
                mAuftragsStunden = Math.Round(mStdKapazitaet, 0);
                if (mSummeSollStd > 0)
                {
                    // Percentage of hours already done against the summed target hours. For example,
                    // 300 open of 1200 target gives 75. Zero target gives 0, which avoids dividing
                    // by zero.
                    dblRoute = Math.Round((mSummeSollStd - mAuftragsStunden) / mSummeSollStd * 100);
                }
                else
                {
                    dblRoute = (decimal)0.00;
                }
            }
            catch (Exception ex)
            {
                // The method name and message are logged, and the rethrow passes the error up to
                // myFillFlowdocument, so no report is produced.
                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }

            return dblRoute;
        }

        /// <summary>
        /// Converts open hours into the multiple of total staff capacity; for example 600 open
        /// hours and a capacity of 120 gives 5, which the report shows as weeks.
        /// </summary>
        decimal myGetKapazitaetVorhandeneStunden(decimal mStundenTodo)
        {
            try
            {
                decimal mStundenKapazitaet;
                decimal mKapazitaetWochen;

                // Capacity of all staff together, summed by ClassMitarbeiter.
                mStundenKapazitaet = ClassMitarbeiter.getMaKapazitaet_AlleMitarbeiter();
                // Either value being zero or negative gives 0 instead of dividing, so an empty
                // order book or missing staff capacity shows 0 weeks.
                if (mStundenTodo > 0 && mStundenKapazitaet > 0)
                {
                    mKapazitaetWochen = mStundenTodo / mStundenKapazitaet;
                }
                else
                {
                    mKapazitaetWochen = (decimal)0.00;
                }

                return mKapazitaetWochen;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Returns productive hours as a percentage of all hours booked since dtDatumVon, or 0 when
        /// there are no rows or no hours.
        /// </summary>
        decimal myGetProduktiveStundenInProzent(DateTime dtDatumVon)
        {
            try
            {
                string strSql;
                System.Data.DataTable dt;

                // The query is expected to yield hours in column 0 and a status in column 1 for
                // each row.
                strSql = Class_Sql_Bericht_KapazitaetsAuslastung.get_SQL_StundenSeitDatumVon(dtDatumVon);
                dt = myLib.doFillDataTable(ClassStaticDB.getConnection(), strSql);
                // No rows means no booked hours, so 0 is returned and the caller leaves the weekly
                // workload at 0.
                if (dt.Rows.Count > 0)
                {
                    decimal mStdProd = 0;
                    decimal mStdUnProd = 0;
                    decimal mProdStdProzent;
                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        decimal mStunden = 0;
                        long iStatus = 0;

                        // A null hour value counts as 0 hours and a null status as 0, which puts
                        // that row into the unproductive total.
                        if (row[0] != DBNull.Value)
                        {
                            mStunden = Convert.ToDecimal(row[0]);
                        }
                        if (row[1] != DBNull.Value)
                        {
                            iStatus = Convert.ToInt64(row[1]);
                        }

                        // Status values below 100 count as unproductive and all others as
                        // productive; for example 300 productive and 100 unproductive hours give
                        // 75 %.
                        if (iStatus < 100)
                        {
                            mStdUnProd = mStdUnProd + mStunden;
                        }
                        else
                        {
                            mStdProd = mStdProd + mStunden;
                        }
                    }
                    dt.Dispose();
                    // Rows with only zero hours would otherwise divide by zero.
                    if (mStdProd + mStdUnProd == 0)
                    {
                        return 0;
                    }
                    // The result is not rounded here; the caller rounds it to one decimal for
                    // display.
                    mProdStdProzent = (mStdProd / (mStdProd + mStdUnProd)) * 100;

                    return mProdStdProzent;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        // Summe 
        decimal myOffeneAuftragsStunden(out decimal mSummeSollStd, out decimal mSummeIstStd, out short iAnzahlUberschritten)
        {
            // Sums the open hours, target hours, actual hours and overrun count across the "TAft"
            // and "TUnterAft" order tables by running the same query builder on each.
            decimal mOffeneStdAufFirma;
            decimal mOffeneStundenAufUnterAufInFirma;
            decimal mSummeSollStd1;
            decimal mSummeIstStd1;
            decimal mSummeSollStd2;
            decimal mSummeIstStd2;
            short sAnzahlUberschritten1;
            short sAnzahlUberschritten2;
            decimal mTmp;

            mSummeIstStd = mSummeSollStd = 0;
            iAnzahlUberschritten = 0;
            mTmp = mOffeneStdAufFirma = mOffeneStundenAufUnterAufInFirma = 0;
            mSummeSollStd1 = 0;
            mSummeIstStd1 = 0;
            mSummeSollStd2 = 0;
            mSummeIstStd2 = 0;
            sAnzahlUberschritten1 = 0;
            sAnzahlUberschritten2 = 0;
            try
            {
                string strSql;

                strSql = Class_Sql_Bericht_KapazitaetsAuslastung.get_SQL_StundenOffeneAuftraege("TAft");
                // The open hours of each table are rounded to whole hours before they are added,
                // so the total can differ slightly from rounding the exact sum.
                mOffeneStdAufFirma = Math.Round(myOffeneAuftragsStunden2(strSql, out mSummeSollStd1, out mSummeIstStd1, out sAnzahlUberschritten1), 0);

                strSql = Class_Sql_Bericht_KapazitaetsAuslastung.get_SQL_StundenOffeneAuftraege("TUnterAft");
                mOffeneStundenAufUnterAufInFirma = Math.Round(myOffeneAuftragsStunden2(strSql, out mSummeSollStd2, out mSummeIstStd2, out sAnzahlUberschritten2), 0);

                // Target and actual sums are added unrounded, unlike the open hours.
                mSummeSollStd = mSummeSollStd1 + mSummeSollStd2;
                mSummeIstStd = mSummeIstStd1 + mSummeIstStd2;
                // The sum is cast back to short because adding two shorts yields an int.
                iAnzahlUberschritten = (short)(sAnzahlUberschritten1 + sAnzahlUberschritten2);

                // The sum of the two rounded table totals is what the caller uses as the open
                // hours.
                mTmp = mOffeneStundenAufUnterAufInFirma + mOffeneStdAufFirma;

                return mTmp;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Ermitteln der noch nicht fertigen oder abgerechneten Aufträge
        /// Volumen = Sollstunden - Istsunden
        /// </summary>
        /// <param name="strQry"></param>
        /// <returns></returns>
        decimal myOffeneAuftragsStunden2(string strQry, out decimal mSummeSollStd, out decimal mSummeIstStd, out short iAnzahlUberschritten)
        {
            // Reads one row per order from strQry and returns the sum of target minus actual hours
            // over orders still under target; columns are read as 0 key, 1 target, 2 flag, 3
            // actual.
            decimal mStdDiffAuftraege;
            decimal mStdDiffAuftraege1;

            iAnzahlUberschritten = 0;
            mSummeIstStd = mSummeSollStd = 0;
            try
            {
                bool bExceptionShown = false;

                mStdDiffAuftraege1 = mStdDiffAuftraege = 0;

                System.Data.OleDb.OleDbCommand dcmd = new System.Data.OleDb.OleDbCommand();
                dcmd.Connection = ClassStaticDB.getConnection();
                dcmd.CommandType = System.Data.CommandType.Text;
                dcmd.CommandText = strQry;
                // The reader uses the shared connection, and the connection is closed after the
                // loop, so each of the two table queries opens and closes it in turn.
                System.Data.OleDb.OleDbDataReader drd = dcmd.ExecuteReader();

                while (drd.Read())
                {
                    try
                    {
                        string strTmp = drd[0].ToString();
                        // Rows with a null key are skipped entirely and add nothing to any total.
                        if (drd[0] != DBNull.Value)
                        {
                            decimal mStdIst = 0;
                            decimal mStdSoll = 0;

                            if (drd[3] != DBNull.Value)
                                mStdIst = Convert.ToDecimal(drd[3]);

                            if (drd[1] != DBNull.Value)
                                mStdSoll = Convert.ToDecimal(drd[1]);

                            // A flag value of "1" sets the target equal to the actual hours, so
                            // that order adds no open hours and is not counted as an overrun.
                            if (drd[2] != DBNull.Value)
                            {
                                if (drd[2].ToString().Equals("1"))
                                    mStdSoll = mStdIst;
                            }

                            // Only orders under target add open hours; for example target 10 and
                            // actual 4 adds 6.
                            if (mStdIst < mStdSoll)
                                mStdDiffAuftraege1 = mStdDiffAuftraege1 + (mStdSoll - mStdIst);

                            // An order over target, such as target 10 and actual 12, is counted as
                            // an overrun and adds no negative open hours to the total.
                            if (mStdIst > mStdSoll)
                                iAnzahlUberschritten += 1;

                            mSummeIstStd += mStdIst;
                            mSummeSollStd += mStdSoll;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing row is skipped and the loop goes on; only the first error per
                        // call is logged and shown to the user, so a bad column does not raise one
                        // message box per row.
                        if (!bExceptionShown)
                        {
                            bExceptionShown = true;
                            ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name,
                                ex.Message);
                            ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler - Kapazitätsauslastung");
                        }
                    }
                }

                // The reader and command are released before the connection is closed.
                drd.Close();
                drd.Dispose();
                dcmd.Dispose();
                ClassStaticDB.closeConnection();

                mStdDiffAuftraege = mStdDiffAuftraege1;

                return mStdDiffAuftraege;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Adds the order count and value of the "TAft" table to those of the "TUnterAft" table; a
        /// table that returns no row adds 0 to both.
        /// </summary>
        void myGetAuftragsBestand(out int iAnzahl, out decimal mBetrag)
        {
            try
            {
                int iAnzahl1 = 0;
                decimal mBetrag1 = 0;

                myGetAuftragsBestand2("TAft", out iAnzahl, out mBetrag);
                myGetAuftragsBestand2("TUnterAft", out iAnzahl1, out mBetrag1);
                iAnzahl += iAnzahl1;
                mBetrag += mBetrag1;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Builds the order-stock query for the given table, restricted to orders that are unbilled
        /// as of now, inside the target/actual date rule and productive, and returns count and
        /// value from the first result row.
        /// </summary>
        void myGetAuftragsBestand2(string strAftTabName, out int iAnzahl, out decimal mBetrag)
        {
            try
            {
                System.Text.StringBuilder isbSql = new System.Text.StringBuilder(Class_Sql_Bericht_KapazitaetsAuslastung.get_SQL_Auftragsbestand(strAftTabName));
                // The base query has no WHERE of its own, so the three conditions are joined here
                // with " and ".
                isbSql.Append(" where ");
                isbSql.Append(Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strAftTabName, DateTime.Now)).Append(" and ");
                isbSql.Append(Class_Sql_Berichte.get_SollIst_where_auftDatum(strAftTabName, DateTime.Now)).Append(" and ");
                isbSql.Append(Class_Sql_AuftragAllg.getSqlWhereProduktiv(strAftTabName));
                // Runs on the fcon field, which myFillFlowdocument must have assigned before this
                // call.
                System.Data.DataTable dtTmp = myLib.doFillDataTable(fcon, isbSql.ToString(), 2);
                int iTmp = dtTmp.Rows.Count;
                dtTmp.Dispose();

                iAnzahl = 0;
                mBetrag = 0;

                // With no result row, both outputs stay 0.
                if (iTmp == 0)
                {
                    return;
                }

                // Column 0 holds the count and column 1 the value of the first row.
                iAnzahl = Convert.ToInt32(dtTmp.Rows[0][0]);
                // The value is read only when the count is positive, so an empty aggregate yields
                // 0 even if the value column is null.
                if (iAnzahl > 0)
                {
                    mBetrag = Convert.ToDecimal(dtTmp.Rows[0][1]);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }
    }
}
