/*
 * Runs the report queries and report calculations against a test database that the constructor
 * refills with orders and hours before every test; Dispose runs the fixture's cleanup afterwards.
 * SQL helpers build statements that Auftragsdaten.doLesen executes. The assertions read the
 * results back with mySpalte or sum them with Auftragsdaten.doSumme. Report classes are created by
 * myBericht without running their constructors, with only the named fields set by reflection, and
 * their private methods are reached through myAufruf. The Datenbank collection keeps these tests
 * from running in parallel with other tests that share the same database and static connections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using QuadaRix;
using QuadaRix.Berichte;
using QuadaRix.Container;
using QuadaRix.SQL;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Die Daten der Berichte aus den Stunden von Auftragsdaten.doAuftraegeUndStunden. Die
    /// Berichtsklassen legen im Konstruktor WPF-Pinsel an (ClassBrushes), die es hier nicht gibt;
    /// ihre Rechnungen laufen deshalb auf einem Objekt ohne Konstruktor mit den Feldern, die der
    /// Konstruktor setzt.
    /// </summary>
    [Collection("Datenbank")]
    public class BerichteTests : IDisposable
    {
        /// <summary>
        /// xUnit creates and disposes one instance per test method, so this cleanup runs after
        /// every single test.
        /// </summary>
        public void Dispose() => DatenbankFixture.doObjekteAbschliessen();

        /// <summary>
        /// Matches public and private members, instance and static, so GetField and GetMethod also
        /// find the private fields and methods of the report classes and of ClassStaticParam.
        /// </summary>
        private const BindingFlags kALLE = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// The tests work out every other day of the seeded week by AddDays offsets from this
        /// Monday, so the expectations follow the data Auftragsdaten writes.
        /// </summary>
        private static readonly DateTime dtMontag = Auftragsdaten.dtMontag;
        /// <summary>
        /// Start and end of the month range used by the monthly, target/actual and performance
        /// reports; DtDatumBis is the month's last day.
        /// </summary>
        private static readonly DateTime dtMaerz = new DateTime(2024, 3, 1);
        private static readonly DateTime dtMaerzEnde = new DateTime(2024, 3, 31);

        /// <summary>
        /// xUnit builds the class anew for each test, so the orders and hours are written again
        /// before every test method, and no test depends on changes made by another.
        /// </summary>
        public BerichteTests(DatenbankFixture fixture)
        {
            Auftragsdaten.doAuftraegeUndStunden(fixture);
        }

        /// <summary>
        /// Creates T without any constructor, then sets fields from alternating name/value pairs,
        /// e.g. ("sParam", sParam) sets field sParam. An odd count throws IndexOutOfRangeException
        /// at i + 1. An unknown name makes GetField return null, and SetValue then throws
        /// NullReferenceException. Fields that are not named keep their default values.
        /// </summary>
        private static T myBericht<T>(params object[] arrFeldWert)
        {
            T bericht = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            for (int i = 0; i < arrFeldWert.Length; i += 2)
            {
                typeof(T).GetField((string)arrFeldWert[i], kALLE).SetValue(bericht, arrFeldWert[i + 1]);
            }
            return bericht;
        }

        /// <summary>
        /// Looks the method up on the runtime type at any visibility; Invoke writes out and ref
        /// results back into arrArgs, which is how the tests read out values afterwards. An
        /// overloaded name would make GetMethod throw AmbiguousMatchException.
        /// </summary>
        private static object myAufruf(object bericht, string strMethode, params object[] arrArgs)
        {
            return bericht.GetType().GetMethod(strMethode, kALLE).Invoke(bericht, arrArgs);
        }

        /// <summary>
        /// Builds the parameter object from the enum member's name, sets only the date range on its
        /// satz, and returns satz so callers can set further keys and sort orders.
        /// </summary>
        private static ClassBericht_Parameter.s_paramBericht myParam(ClassTexte.enumTitle eBericht, DateTime dtVon, DateTime dtBis)
        {
            ClassBericht_Parameter param = new ClassBericht_Parameter(eBericht.ToString());
            param.satz.DtDatumVon = dtVon;
            param.satz.DtDatumBis = dtBis;
            return param.satz;
        }

        /// <summary>
        /// Keeps row order, so a single assertion checks order, count and values together. Decimals
        /// are converted with the current culture, which is why expected values read like "10,5".
        /// </summary>
        private static List<string> mySpalte(DataTable dt, int iSpalte)
        {
            List<string> list = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                list.Add(row[iSpalte].ToString());
            }
            return list;
        }

        [Fact]
        public void Stunden_und_Regienachweis_lesen_die_Stunden_des_Auftrags()
        {
            // PageSelectAuftrag: ein Oberauftrag liest seine Aufträge und Unteraufträge über TOberAuftragDtl
            Assert.True(ClassAuftrag.isOberAuftragNr("O-100"));
            // Filters on the parent-order column of the detail table and sorts by date, surname
            // and first name; the same clause is reused for both tables below.
            string strWhere = " WHERE " + Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_auftNr(Class_Sql_OberAuftragDtl.kFLD_OberAftNr, "O-100")
                              + Class_Sql_common.getSqlAscendingOrder("StdZtl.HZtDt", "TMa.MaNNm", "TMa.MaVNm");
            // Merge appends the sub-order rows to the order rows. The result is two rows for order
            // 100 and one for 100#1, with 9 net and 13.5 gross hours in total.
            DataTable dt = Auftragsdaten.doLesen(Class_Sql_Bericht_StdNachweis.get_Select_StdNachweis("TAft", true) + strWhere);
            dt.Merge(Auftragsdaten.doLesen(Class_Sql_Bericht_StdNachweis.get_Select_StdNachweis("TUnterAft", true) + strWhere));
            Assert.Equal(new List<string> { "100", "100", "100#1" }, mySpalte(dt, Class_Sql_Bericht_StdNachweis.K_STDNW_AUFTNR));
            Assert.Equal(9M, Auftragsdaten.doSumme(dt, Class_Sql_Bericht_StdNachweis.K_STDNW_STDZTL_STD_NETTO));
            Assert.Equal(13.5M, Auftragsdaten.doSumme(dt, Class_Sql_Bericht_StdNachweis.K_STDNW_STDZTL_STD_BRUTTO));
            // The parent order's customer number comes from the same data, 7.
            Assert.Equal(7, new ClassOberAuftrag().doGetKundeNr("O-100"));

            // Regienachweis eines Auftrags im Zeitraum, nach Arbeitsgang sortiert; die Unteraufträge über HauptAftNr
            string strZeitraum = " AND " + Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_DatumStdZtl("#03/04/2024#", "#03/10/2024#");
            // Sorting by the cost-center name first puts the work steps in alphabetical order; the
            // note is the one on the first row.
            dt = Auftragsdaten.doLesen(Class_Sql_Bericht_RegieNachweis.get_Select_RegieNachweis("TAft", false) + " WHERE "
                                       + Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_auftNr(Class_Sql_AuftragAllg.kFLD_AftNr, "100") + strZeitraum
                                       + Class_Sql_common.getSqlAscendingOrder("TKst.KstBez", "StdZtl.HZtDt"));
            Assert.Equal(new List<string> { "Bohren", "Schleifen" }, mySpalte(dt, Class_Sql_Bericht_RegieNachweis.K_RNW_KST_BEZ));
            Assert.Equal("Notiz 100", dt.Rows[0][Class_Sql_Bericht_RegieNachweis.K_RNW_STDZTL_NOTIZ]);
            // Sub-orders are matched on their main-order column rather than their own number, so
            // filtering by "100" finds 100#1 with 2 net hours in the range.
            dt = Auftragsdaten.doLesen(Class_Sql_Bericht_RegieNachweis.get_Select_RegieNachweis("TUnterAft", false) + " WHERE "
                                       + Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_auftNr(Class_Sql_UnterAuftrag.kFLD_HauptAftNr, "100") + strZeitraum);
            Assert.Equal(2M, Auftragsdaten.doSumme(dt, Class_Sql_Bericht_RegieNachweis.K_RNW_STDZTL_STD_NETTO));
            // ein leerer Zeitraum
            Assert.Empty(Auftragsdaten.doLesen(Class_Sql_Bericht_RegieNachweis.get_Select_RegieNachweis("TAft", false) + " WHERE "
                                               + Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_auftNr(Class_Sql_AuftragAllg.kFLD_AftNr, "101")
                                               + " AND " + Class_Sql_Bericht_StdNachweis.get_StdNachweis_where_DatumStdZtl("#01/01/2025#", "#01/31/2025#")).Rows);
        }

        [Fact]
        public void Wochenstunden_und_Wochenbericht_je_Mitarbeiter()
        {
            // PageSelectWochenStd: Montag bis Sonntag der gewählten Woche
            DateTime dtVon = ClassTool.doGetFirstDayOfWeek(new DateTime(2024, 3, 7));
            Assert.Equal(dtMontag, dtVon);
            Assert.Equal(10, ClassTool.doGetWeekNumber(dtVon));

            // The employees are sorted by surname; the first row's weekly working time is 20.
            DataTable dtMa = Auftragsdaten.doLesen(Class_Sql_Bericht_WochenStd.get_Select_Bericht_WochenTage_Ma());
            Assert.Equal(new List<string> { "Huber", "Maier" }, mySpalte(dtMa, Class_Sql_Bericht_WochenStd.K_WTAGE_MA_NNAME));
            Assert.Equal(20M, Convert.ToDecimal(dtMa.Rows[0][Class_Sql_Bericht_WochenStd.K_WTAGE_WAZ]));
            // Hours of employee 1 from Monday to Sunday: four rows totalling 17, the last on
            // Monday + 3.
            DataTable dt = Auftragsdaten.doLesen(Class_Sql_Bericht_WochenStd.myGetSql_String_Ma_Std(1, dtVon, dtVon.AddDays(6)));
            Assert.Equal(4, dt.Rows.Count);
            Assert.Equal(17M, Auftragsdaten.doSumme(dt, 0));
            Assert.Equal(dtMontag.AddDays(3), Convert.ToDateTime(dt.Rows[3]["HZtDt"]));
            // Employee 2 has 6 hours in the same week.
            Assert.Equal(6M, Auftragsdaten.doSumme(Auftragsdaten.doLesen(Class_Sql_Bericht_WochenStd.myGetSql_String_Ma_Std(2, dtVon, dtVon.AddDays(6))), 0));

            // Wochenbericht: die Stunden je Wochentag, wie myFillTable die Tage den Spalten zuordnet
            Dictionary<int, int> htWochenTag = new Dictionary<int, int>();
            for (int i = 0; i < 7; i++) htWochenTag.Add(dtVon.AddDays(i).Day, i);
            // The queue read needs only the day-to-column map and myLib. The test dequeues one
            // s_Zeile per employee, in the same order as the employee list.
            ClassBericht_WochenTage cWoche = myBericht<ClassBericht_WochenTage>("htWochenTag", htWochenTag, "myLib", new gh_lib.ClassMyLib());
            System.Collections.Queue queue = (System.Collections.Queue)myAufruf(cWoche, "myReadBericht_into_Queue",
                                                                                 myParam(ClassTexte.enumTitle.Wochenbericht, dtVon, dtVon.AddDays(6)));
            ClassBericht_WochenTage.s_Zeile sHuber = (ClassBericht_WochenTage.s_Zeile)queue.Dequeue();
            ClassBericht_WochenTage.s_Zeile sMaier = (ClassBericht_WochenTage.s_Zeile)queue.Dequeue();
            // The first employee has all 6 hours on Monday and a working time of 4. The second
            // spreads 4 + 3 + 2 + 8 = 17 over Monday to Thursday.
            Assert.Equal(new decimal[] { 6, 0, 0, 0, 0, 0, 0 }, sHuber.mStdTag);
            Assert.Equal(4M, sHuber.mArbeitsZeit);
            Assert.Equal(new decimal[] { 4, 3, 2, 8, 0, 0, 0 }, sMaier.mStdTag);
            Assert.Equal(17M, sMaier.mStdSummeWoche);

            // ausgeschiedene Mitarbeiter fehlen ab dem Folgetag
            Assert.False(ClassMitarbeiter.istMaAusgeschiedenVorDatum(dtVon, Auftragsdaten.dtEmpty));
            Assert.False(ClassMitarbeiter.istMaAusgeschiedenVorDatum(dtVon, dtVon));
            Assert.True(ClassMitarbeiter.istMaAusgeschiedenVorDatum(dtVon, dtVon.AddDays(-1)));
        }

        [Fact]
        public void Monatsbericht_je_Gruppe_und_Arbeitsgang()
        {
            ClassBericht_Parameter.s_paramBericht sParam = myParam(ClassTexte.enumTitle.MonatsBericht, dtMaerz, dtMaerzEnde);
            // LMaNr limits the monthly report to one employee.
            sParam.LMaNr = 1;
            DataTable dt = Auftragsdaten.doLesen(Class_Sql_Berichte.get_Select_Monatsbericht() + Class_Sql_Berichte.get_Where_Monatsbericht(sParam));
            // Four rows sorted by work step, totalling 17 net hours.
            Assert.Equal(new List<string> { "Bohren", "Bohren", "Schleifen", "Werkstatt" }, mySpalte(dt, Class_Sql_Berichte.K_MB_KST_BEZ));
            Assert.Equal(17M, Auftragsdaten.doSumme(dt, Class_Sql_Berichte.K_MB_STD_NETTO));
            Assert.Equal(new List<string> { "1", "1", "0", "1" }, mySpalte(dt, Class_Sql_Berichte.K_MB_EINZELN));

            // Employee 2 has 8 net hours in the month. Moving DtDatumVon past DtDatumBis leaves an
            // empty range and no rows.
            sParam.LMaNr = 2;
            Assert.Equal(8M, Auftragsdaten.doSumme(Auftragsdaten.doLesen(Class_Sql_Berichte.get_Select_Monatsbericht() + Class_Sql_Berichte.get_Where_Monatsbericht(sParam)), Class_Sql_Berichte.K_MB_STD_NETTO));
            sParam.DtDatumVon = new DateTime(2024, 4, 1);
            Assert.Empty(Auftragsdaten.doLesen(Class_Sql_Berichte.get_Select_Monatsbericht() + Class_Sql_Berichte.get_Where_Monatsbericht(sParam)).Rows);
        }

        [Fact]
        public void Soll_Ist_je_Auftrag_und_Oberauftrag()
        {
            ClassBericht_Parameter.s_paramBericht sParam = myParam(ClassTexte.enumTitle.SollIst, dtMaerz, dtMaerzEnde);
            // All customers, sorted by customer surname; doGetDataTables returns orders and
            // sub-orders as two separate tables through out parameters.
            sParam.EKey = ClassBericht_Parameter.e_key.enu_key_alles;
            sParam.ESollIst_Sortierung = ClassBericht_Parameter.e_sort_soll_ist.enu_sort_kd_nname;
            new ClassBericht_SollIst_DataTable_Aft(sParam).doGetDataTables(out DataTable dt, out DataTable dtUnter);
            // The sort by customer name puts order 101 first. Its actual hours of 8 exceed its
            // target of 5, while order 100 stands at 10.5 of 20.
            Assert.Equal(new List<string> { "101", "100" }, mySpalte(dt, Class_Sql_SollIst.K_SOLLIST_AUFTR_NR));
            Assert.Equal(new List<string> { "8", "10,5" }, mySpalte(dt, Class_Sql_SollIst.K_SOLLIST_STD_IST));
            Assert.Equal(new List<string> { "5", "20" }, mySpalte(dt, Class_Sql_SollIst.K_SOLLIST_STD_SOLL));
            // The sub-order table holds only 100#1, with 3 actual hours.
            Assert.Equal(new List<string> { "100#1" }, mySpalte(dtUnter, Class_Sql_SollIst.K_SOLLIST_AUFTR_NR));
            Assert.Equal(3M, Auftragsdaten.doSumme(dtUnter, Class_Sql_SollIst.K_SOLLIST_STD_IST));

            // bis zum 05.03. gebucht, nur ein Kunde
            sParam.DtDatumBis = dtMontag.AddDays(1);
            // Filtering to customer 7 with the range cut at Monday + 1 leaves order 100 alone,
            // still with 10.5 actual hours.
            sParam.EKey = ClassBericht_Parameter.e_key.enu_key_kd_nr;
            sParam.LKdNr = 7;
            new ClassBericht_SollIst_DataTable_Aft(sParam).doGetDataTables(out dt, out dtUnter);
            Assert.Equal(new List<string> { "100" }, mySpalte(dt, Class_Sql_SollIst.K_SOLLIST_AUFTR_NR));
            Assert.Equal(10.5M, Auftragsdaten.doSumme(dt, Class_Sql_SollIst.K_SOLLIST_STD_IST));

            // ruhende Aufträge: ClassBericht_SollIst schreibt vorher das Datum der jüngsten Stunden
            new ClassAuftrag().doSetDatumLetzteStdZettel();
            sParam.DtDatumBis = dtMaerzEnde;
            sParam.EKey = ClassBericht_Parameter.e_key.enu_key_alles;
            sParam.ESollIst_Sortierung = ClassBericht_Parameter.e_sort_soll_ist.enu_sort_ruhende_auft;
            new ClassBericht_SollIst_DataTable_Aft(sParam).doGetDataTables(out dt, out dtUnter);
            // Order 101's latest hours are on Monday + 8 and the sub-order's on Monday + 2; order
            // 100 sorts before 101.
            Assert.Equal(new List<string> { "100", "101" }, mySpalte(dt, Class_Sql_SollIst.K_SOLLIST_AUFTR_NR));
            Assert.Equal(dtMontag.AddDays(8), Convert.ToDateTime(dt.Rows[1][Class_Sql_SollIst.K_SOLLIST_JUENGSTES_STD_DATUM]));
            Assert.Equal(dtMontag.AddDays(2), Convert.ToDateTime(dtUnter.Rows[0][Class_Sql_SollIst.K_SOLLIST_JUENGSTES_STD_DATUM]));

            // Oberauftrag: Soll und Ist seiner Aufträge zusammen
            ClassBericht_SollIst_DataTable_OberAft cOberAft = myBericht<ClassBericht_SollIst_DataTable_OberAft>("sParam", sParam);
            object[] arrArgs = new object[1];
            myAufruf(cOberAft, "doGetDtOberAft", arrArgs);
            dt = (DataTable)arrArgs[0];
            // The parent order sums its orders: actual 10.5 + 3 = 13.5 and target 20 + 10 = 30.
            Assert.Equal(new List<string> { "O-100" }, mySpalte(dt, Class_Sql_SollIst.K_SOLLIST_AUFTR_NR));
            Assert.Equal(13.5M, Auftragsdaten.doSumme(dt, Class_Sql_SollIst.K_SOLLIST_STD_IST));
            Assert.Equal(30M, Auftragsdaten.doSumme(dt, Class_Sql_SollIst.K_SOLLIST_STD_SOLL));
        }

        [Fact]
        public void Arbeitsgaenge_Einzelnachweis_und_Tortendiagramm()
        {
            ClassBericht_Parameter.s_paramBericht sParam = myParam(ClassTexte.enumTitle.Arbeitsgänge, dtMaerz, dtMaerzEnde);
            // myFillChartValues1 needs only sParam. It returns one key/value pair per work step,
            // sorted by name, for the chosen sum column.
            ClassBericht_ArbGang cArbGang = myBericht<ClassBericht_ArbGang>("sParam", sParam);
            Assert.Equal(new List<KeyValuePair<string, decimal>> {
                new KeyValuePair<string, decimal>("Bohren", 14), new KeyValuePair<string, decimal>("Schleifen", 3),
                new KeyValuePair<string, decimal>("Werkstatt", 8) }, cArbGang.myFillChartValues1(Class_Sql_Bericht_Arbeitsgang.kSUMME_NETTO));
            // With the gross column, the first work step carries 17 hours instead of 14.
            Assert.Equal(17M, cArbGang.myFillChartValues1(Class_Sql_Bericht_Arbeitsgang.kSUMME_BRUTTO)[0].Value);

            // Tabelle: Stunden je Gruppe und Arbeitsgang
            DataTable dt = Auftragsdaten.doLesen(Class_Sql_Bericht_Arbeitsgang.get_Select_Arbeitsgang() + " WHERE "
                                                 + Class_Sql_Bericht_Arbeitsgang.get_where_Datum_von_bis(dtMontag, dtMontag.AddDays(6))
                                                 + Class_Sql_Bericht_Arbeitsgang.get_group_by() + Class_Sql_Bericht_Arbeitsgang.get_order_by());
            Assert.Equal(new List<string> { "Montage", "Montage", "Verwaltung" }, mySpalte(dt, Class_Sql_Bericht_Arbeitsgang.K_KST_GRP_BEZ));
            // Gross and net hours per row: 15/12, 4.5/3 and 12/8.
            Assert.Equal(new List<string> { "15", "4,5", "12" }, mySpalte(dt, Class_Sql_Bericht_Arbeitsgang.K_KST_BRUTTO_STD));
            Assert.Equal(new List<string> { "12", "3", "8" }, mySpalte(dt, Class_Sql_Bericht_Arbeitsgang.K_KST_NETTO_STD));

            // Einzelnachweis, nach Mitarbeiter oder nach Arbeitsgang sortiert
            sParam.EStdNachweis_Sortierung = ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_mitarbeiter;
            // Sorted by employee: four rows of one employee, then two of the other, 25 net hours
            // in all, which is the monthly 17 + 8 of employees 1 and 2.
            ClassBericht_Einzelnachweis cEinzel = myBericht<ClassBericht_Einzelnachweis>("sParam", sParam);
            dt = Auftragsdaten.doLesen((string)myAufruf(cEinzel, "myGetSql_String"));
            Assert.Equal(new List<string> { "Maier, Max", "Maier, Max", "Maier, Max", "Maier, Max", "Huber, Eva", "Huber, Eva" },
                         mySpalte(dt, Class_Sql_Bericht_Einzelnachweis.K_ENW_MA_NAME));
            Assert.Equal(25M, Auftragsdaten.doSumme(dt, Class_Sql_Bericht_Einzelnachweis.K_ENW_STD_NETTO));
            // A new report object is created after the sort order changes, so its sParam field
            // carries the new sort; the same rows then come out ordered by work step name.
            sParam.EStdNachweis_Sortierung = ClassBericht_Parameter.e_sort_std_nachweis.enu_sort_arbgang;
            cEinzel = myBericht<ClassBericht_Einzelnachweis>("sParam", sParam);
            dt = Auftragsdaten.doLesen((string)myAufruf(cEinzel, "myGetSql_String"));
            Assert.Equal(new List<string> { "Bohren", "Bohren", "Bohren", "Bohren", "Schleifen", "Werkstatt" },
                         mySpalte(dt, Class_Sql_Bericht_Einzelnachweis.K_ENW_KST_BEZ));
        }

        [Fact]
        public void Kapazitaetsauslastung_rechnet_offene_Stunden_in_Wochen()
        {
            // The capacity calculations need myLib and the connection in fcon; the static
            // connections are closed at the end of the test.
            ClassBericht_KapazitaetsAuslastung cKap = myBericht<ClassBericht_KapazitaetsAuslastung>(
                "myLib", new gh_lib.ClassMyLib(), "fcon", QuadaRix.db.ClassStaticDB.getConnection());
            // offen: 100 noch 13 Std. (Soll 20, Ist 7), 100#1 noch 8 Std.; 101 ist überschritten
            object[] arrArgs = new object[4];
            // von 35 Sollstunden sind 21 noch offen: 40 % abgearbeitet
            Assert.Equal(40M, myAufruf(cKap, "myGetAuftragVolum", arrArgs));
            // The fourth value is a short, so the expected array boxes a short as well; a boxed
            // int would not compare equal.
            Assert.Equal(new object[] { 35M, 17M, 21M, (short)1 }, arrArgs);
            // Kapazität: 40 x 1,5 + 20 x 1 = 80 bewertete Std. je Woche
            Assert.Equal(21M / 80M, myAufruf(cKap, "myGetKapazitaetVorhandeneStunden", 21M));
            // In the month, 21.5 of 33.5 hours are productive, given as a percentage; a month
            // without hours returns 0.
            Assert.Equal(21.5M / 33.5M * 100, myAufruf(cKap, "myGetProduktiveStundenInProzent", dtMaerz));
            Assert.Equal(0M, myAufruf(cKap, "myGetProduktiveStundenInProzent", new DateTime(2025, 1, 1)));
            arrArgs = new object[2];
            // Fills two out values, an int and a decimal; Assert.Equal on object arrays needs
            // exactly these types.
            myAufruf(cKap, "myGetAuftragsBestand", arrArgs);
            Assert.Equal(new object[] { 3, 3500M }, arrArgs);
            // Closes the connections opened through getConnection so that later tests in the
            // collection start without them.
            QuadaRix.db.ClassStaticDB.closeAllConnections();
        }

        [Fact]
        public void Leistungsberechnung_trennt_produktive_und_unproduktive_Stunden()
        {
            ClassBericht_Parameter.s_paramBericht sParam = myParam(ClassTexte.enumTitle.Leistungsberechnung, dtMaerz, dtMaerzEnde);
            ClassBericht_Leistung cLeistung = myBericht<ClassBericht_Leistung>("sParam", sParam, "myLib", new gh_lib.ClassMyLib());
            // myGetSql_String builds the query for one table and month, and myCreateDataTable runs
            // it and fills separate productive and unproductive hour columns.
            DataTable dt = (DataTable)myAufruf(cLeistung, "myCreateDataTable", myAufruf(cLeistung, "myGetSql_String", "TAft", dtMaerz));
            // Arbeitsgänge unter 30 (Urlaub) fehlen, unter 100 zählen unproduktiv
            Assert.Equal(new List<string> { "100", "101", "100", "0", "101" }, mySpalte(dt, ClassBericht_Leistung.K_AFT_NR));
            // Over all rows of the order table, 18.5 productive and 12 unproductive hours.
            Assert.Equal(18.5M, Auftragsdaten.doSumme(dt, ClassBericht_Leistung.K_PROD_STD));
            Assert.Equal(12M, Auftragsdaten.doSumme(dt, ClassBericht_Leistung.K_UNPROD_STD));
            // The sub-order table adds 3 productive hours.
            dt = (DataTable)myAufruf(cLeistung, "myCreateDataTable", myAufruf(cLeistung, "myGetSql_String", "TUnterAft", dtMaerz));
            Assert.Equal(3M, Auftragsdaten.doSumme(dt, ClassBericht_Leistung.K_PROD_STD));
            // Summe der Bruttostunden vor einem Tag
            Assert.Equal(6M, new gh_lib.ClassMyLib().doGetScalarDecimal(QuadaRix.db.ClassStaticDB.getConnection(), null,
                                   Class_Sql_Bericht_StdNachweis.get_Select_SummeBruttoStd("100", "#03/05/2024#")));
            QuadaRix.db.ClassStaticDB.closeAllConnections();

            // für Berichte abgerechnete Aufträge: ab dem Abrechnungsdatum geschlossen
            Assert.False(ClassAuftrag.istAuftragGeschlossen_vorDatum(Auftragsdaten.dtEmpty, dtMontag));
            Assert.False(ClassAuftrag.istAuftragGeschlossen_vorDatum(dtMontag, dtMontag.AddDays(-1)));
            Assert.True(ClassAuftrag.istAuftragGeschlossen_vorDatum(dtMontag, dtMontag));
            // With these inputs, the billing date for reports is the second argument.
            Assert.Equal(dtMontag.AddDays(3), ClassAuftrag.doErm_DatumAbgerechnetBericht(dtMontag, dtMontag.AddDays(3)));
        }

        [Fact]
        public void Auftragsliste_als_CSV_Datei()
        {
            // PageAuftragsListe.myBerichtAlsCsv mit "nicht abgerechnet"
            DataTable dt = null;
            // Orders and sub-orders are read with the same filters; the first table seeds dt and
            // the second is merged into it.
            foreach (string strTab in new string[] { "TAft", "TUnterAft" })
            {
                DataTable dtTab = Auftragsdaten.doLesen(Class_Sql_AuftragsListe.get_Select_AuftragsListe(strTab, DateTime.Now) + " where "
                    + Class_Sql_AuftragAllg.getSqlWhereProduktiv(strTab) + " AND " + Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strTab));
                if (dt == null) dt = dtTab; else dt.Merge(dtTab);
            }
            // dt is passed by ref, so the formatting call can hand back a different table; the CSV
            // header shows the resulting column names.
            ClassBericht_AuftragsListe.myFormatDataTableAuftliste(ref dt);
            // A unique name in the temp folder keeps runs apart. The file is deleted before the
            // assertions, so a failing assertion leaves no file behind.
            string strDatei = Path.Combine(Path.GetTempPath(), "Auftragsliste-" + Guid.NewGuid().ToString("N") + ".csv");
            ClassDataTableToCsv.ToCSV(ref dt, strDatei, ';');
            List<string> listZeilen = new List<string>(File.ReadAllLines(strDatei));
            File.Delete(strDatei);
            Assert.Equal("Auftrag;Nachname;Vorname;AuftragsDatum;Bezeichnung;IstStd;SollStd;DiffStd;StdLohn;Bemerkung;Abgerechnet", listZeilen[0]);
            // The header plus three rows: orders 100 and 101 and sub-order 100#1.
            Assert.Equal(4, listZeilen.Count);
            // DiffStd is target minus actual: 20 − 10.5 = 9.5 here, and 5 − 8 = −3 for the overrun
            // order in the next line.
            Assert.Contains(listZeilen, z => z.StartsWith("100;Zander;Anna;01.03.2024 00:00:00;Auftrag 100;10,5;20;9,5;0;"));
            Assert.Contains(listZeilen, z => z.StartsWith("101;Becker;Olaf;01.03.2024 00:00:00;Auftrag 101;8;5;-3;0;"));
            Assert.Contains(listZeilen, z => z.StartsWith("100#1;Zander;Anna;01.03.2024 00:00:00;Auftrag 100#1;3;10;7;0;"));
        }

        [Fact]
        public void Mitarbeiterstunden_auf_offenen_Auftraegen()
        {
            // pageBerichtStdAuftragMa.myGetSqlString: offene Aufträge, Summe je Auftrag, bewertet
            List<ClassBericht_Parameter.s_Mitarbeiter_Nr_Name> listMa = new List<ClassBericht_Parameter.s_Mitarbeiter_Nr_Name> {
                new ClassBericht_Parameter.s_Mitarbeiter_Nr_Name { lMaNr = 1, strName = "Maier" },
                new ClassBericht_Parameter.s_Mitarbeiter_Nr_Name { lMaNr = 2, strName = "Huber" } };
            // Hours of employees 1 and 2 on orders not yet billed in the month, summed per order,
            // description and employee, with the sub-order rows merged after the order rows.
            DataTable dt = null;
            foreach (string strTab in new string[] { "TAft", "TUnterAft" })
            {
                DataTable dtTab = Auftragsdaten.doLesen(Class_Sql_StdZettel.get_Select_MaStunden(strTab, true, true) + " WHERE "
                    + Class_Sql_AuftragAllg.getSqlAuftragNichtAbgerechnet(strTab) + " AND " + Class_Sql_StdZettel.getSqlWhereStdDatum(dtMaerz, dtMaerzEnde)
                    + " AND " + Class_Sql_StdMitarbeiter.getSqlWhere_MaNrList(ref listMa)
                    + Class_Sql_common.get_group_by("StdZtl.DZtAftNr", strTab + ".AftBz", "StdZtl.HZtMaNr")
                    + Class_Sql_common.getSqlAscendingOrder("StdZtl.DZtAftNr", strTab + ".AftBz", "StdZtl.HZtMaNr"));
                if (dt == null) dt = dtTab; else dt.Merge(dtTab);
            }
            // Employee 1 has 12 hours on order 0, 10.5 on 100 and 3 on 100#1; employee 2 has 8 on
            // 101.
            Assert.Equal(new List<string> { "1", "1", "2", "1" }, mySpalte(dt, Class_Sql_StdZettel.K_SOLLIST_MA_NR));
            Assert.Equal(new List<string> { "0", "100", "101", "100#1" }, mySpalte(dt, Class_Sql_StdZettel.K_SOLLIST_MA_AFTNR));
            Assert.Equal(new List<string> { "12", "10,5", "8", "3" }, mySpalte(dt, Class_Sql_StdZettel.K_SOLLIST_MA_STDB));

            // nur die produktiven Arbeitsgänge, netto und je Arbeitsgang
            ClassKostenstelle.Abeitsgang_von_bis sVonBis = ClassKostenstelle.getArbeitsgang_von_bis(ClassKostenstelle.Arbeitsgang_Typ.e_Produktiv);
            dt = Auftragsdaten.doLesen(Class_Sql_StdZettel.get_Select_MaStunden("TAft", false, false) + " WHERE "
                + Class_Sql_StdZettel.getSqlWhereStdDatum(dtMaerz, dtMaerzEnde) + " AND " + Class_Sql_StdMitarbeiter.getSqlWhere_MaNrList(ref listMa)
                + " AND (" + Class_Sql_StdZettel.getSqlWhereArbeitsgangVonBis(sVonBis) + " ) "
                + Class_Sql_common.get_group_by("StdZtl.DZtAftNr", "TAft.AftBz", "TKst.KstBez", "StdZtl.HZtMaNr")
                + Class_Sql_common.getSqlAscendingOrder("StdZtl.DZtAftNr", "TAft.AftBz", "TKst.KstBez", "StdZtl.HZtMaNr"));
            // Only the order table: net hours of 4 and 3 for employee 1, and 8 for employee 2.
            Assert.Equal(new List<string> { "Bohren", "Schleifen", "Bohren" }, mySpalte(dt, Class_Sql_StdZettel.K_SOLLIST_MA_KSTBEZ));
            Assert.Equal(new List<string> { "4", "3", "8" }, mySpalte(dt, Class_Sql_StdZettel.K_SOLLIST_MA_STDB));
        }

        [Fact]
        public void Druck_Kopf_und_Seitenformat_je_Bericht()
        {
            // Kopfzeile: der Name der eigenen Firma (Kunde 0)
            Assert.Equal("Firmennamen,", new ClassMandant().myGetName());
            // sParam is a static field, set directly so that getNameBericht and setDruckFormat see
            // the chosen report.
            FieldInfo fParam = typeof(ClassStaticParam).GetField("sParam", kALLE);
            ClassBericht_Parameter param = new ClassBericht_Parameter(ClassTexte.enumTitle.SollIst.ToString());
            fParam.SetValue(null, param);
            Assert.Equal("SollIst", ClassStaticParam.getNameBericht());
            // setDruckFormat returns true for the target/actual report without remarks, false once
            // the remarks column is shown, and false for the monthly report.
            Assert.True((bool)typeof(ClassStaticParam).GetMethod("setDruckFormat", kALLE).Invoke(null, null));
            // The change made after storing param is still seen, because the static field refers
            // to the same parameter object.
            param.satz.BemerkungsFeldAnzeigen = true;
            Assert.False((bool)typeof(ClassStaticParam).GetMethod("setDruckFormat", kALLE).Invoke(null, null));
            fParam.SetValue(null, new ClassBericht_Parameter(ClassTexte.enumTitle.MonatsBericht.ToString()));
            Assert.False((bool)typeof(ClassStaticParam).GetMethod("setDruckFormat", kALLE).Invoke(null, null));
        }
    }
}
