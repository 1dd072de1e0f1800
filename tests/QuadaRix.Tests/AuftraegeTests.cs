/*
 * Runs order handling against a test database: Auftragsdaten builds master data, orders and hour
 * rows with the classes the pages use, and each test in AuftraegeTests writes through those
 * classes and then reads back. The constructor calls doStammdaten, which starts with
 * fixture.doNeueDatenbank, so xUnit's new instance per test gives each test a new database with
 * the same master rows. Every read goes through ClassStaticDB.getConnection and is followed by
 * closeConnection. Dispose calls DatenbankFixture.doObjekteAbschliessen after every test. The
 * "Datenbank" collection keeps these tests from running in parallel with the other tests in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using gh_lib;
using QuadaRix;
using QuadaRix.Container;
using QuadaRix.db;
using QuadaRix.SQL;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Stammdaten, Aufträge und Stunden für die Auftrags- und Berichtstests, angelegt über die
    /// Klassen, die die Seiten benutzen.
    /// </summary>
    internal static class Auftragsdaten
    {
        /// <summary>
        /// Start of the booking week; the other days are offsets from it, e.g. AddDays(2) is 6
        /// March, AddDays(8) is 12 March and AddDays(-1) is 3 March.
        /// </summary>
        public static readonly DateTime dtMontag = new DateTime(2024, 3, 4);
        /// <summary>
        /// The value the tests use for "no date": an open order has it in dtAftAbg, and new hour
        /// rows carry it in dtAuftAbgBericht.
        /// </summary>
        public static readonly DateTime dtEmpty = ClassTool.doGetEmptyDate();
        private static readonly ClassMyLib myLib = new ClassMyLib();

        /// <summary>
        /// Kunden 7 und 8; Mitarbeiter 1 (Faktor 1,5, WAZ 40) und 2 (Faktor 1, WAZ 20); Gruppen
        /// Montage und Verwaltung; Arbeitsgänge 10 Urlaub, 50 Werkstatt (unproduktiv), 110 Bohren
        /// (einzeln), 120 Schleifen (produktiv).
        /// </summary>
        public static void doStammdaten(DatenbankFixture fixture)
        {
            // Runs first, so the INSERTs below go into the new database and not into rows left by
            // an earlier test.
            fixture.doNeueDatenbank();
            // Access SQL with #MM/DD/YYYY# date literals; MaFkt 1.5 for employee 1 is the factor
            // that getStunden applies by hand, and KstEinzeln is 1 for every operation but 120.
            DatenbankFixture.doAusfuehren(fixture.DbDatei,
                "INSERT INTO TKnd (KndNr, KndNNm, KndVNm) VALUES (7, 'Zander', 'Anna');\n" +
                "INSERT INTO TKnd (KndNr, KndNNm, KndVNm) VALUES (8, 'Becker', 'Olaf');\n" +
                "INSERT INTO TMa (MaNr, MaNNm, MaVNm, MaFkt, MaWAZ, MaEinDt) VALUES (1, 'Maier', 'Max', 1.5, 40, #01/01/2020#);\n" +
                "INSERT INTO TMa (MaNr, MaNNm, MaVNm, MaFkt, MaWAZ, MaEinDt) VALUES (2, 'Huber', 'Eva', 1, 20, #01/01/2020#);\n" +
                "INSERT INTO TGrp (GrpNr, GrpBez) VALUES (1, 'Montage');\n" +
                "INSERT INTO TGrp (GrpNr, GrpBez) VALUES (2, 'Verwaltung');\n" +
                "INSERT INTO TKst (KstNr, KstBez, KstGrp, KstEinzeln) VALUES (10, 'Urlaub', 2, 1);\n" +
                "INSERT INTO TKst (KstNr, KstBez, KstGrp, KstEinzeln) VALUES (50, 'Werkstatt', 2, 1);\n" +
                "INSERT INTO TKst (KstNr, KstBez, KstGrp, KstEinzeln) VALUES (110, 'Bohren', 1, 1);\n" +
                "INSERT INTO TKst (KstNr, KstBez, KstGrp, KstEinzeln) VALUES (120, 'Schleifen', 1, 0);\n");
        }

        /// <summary>
        /// Ein offener Auftrag vom 01.03.2024, wie PageAuftrag.myCopyWindowToSatz ihn füllt.
        /// </summary>
        public static Class_Sql_AuftragAllg.s_satz getAuftrag(string strAftNr, long lKndNr, decimal mSollStd)
        {
            Class_Sql_AuftragAllg.s_satz satz = new Class_Sql_AuftragAllg.s_satz();
            satz.keyAft.strAftNr = strAftNr;
            satz.dtAftDt = new DateTime(2024, 3, 1);
            satz.lAftKndNr = lKndNr;
            satz.StrAftBz = "Auftrag " + strAftNr;
            // Amount is 100 per target hour, e.g. Soll 20 gives 2000.
            satz.mAftSm = 100 * mSollStd;
            satz.mAftSSt = mSollStd;
            satz.dtAftAbg = dtEmpty;
            satz.dtAftAbgBericht = dtEmpty;
            satz.StrAftStL = "0";
            // Main order number is the part before '#': "100#1" gives "100", and "100" stays
            // "100".
            satz.StrHauptAftNr = strAftNr.Split('#')[0];
            return satz;
        }

        public static void doAnlegen(Class_Sql_AuftragAllg.s_satz satz)
        {
            Exception ex = new Exception();
            // Insert has to report nachAendernEingefuegt; any other result fails the calling test
            // at once.
            Assert.Equal(ClassMyLib.myRC.nachAendernEingefuegt, new ClassAuftrag().myInsert(ref satz, ref ex));
        }

        /// <summary>
        /// Eine Stundenzeile wie PageStdZettelNeu.myCopyWindowToSatz sie baut; bewertet mit dem
        /// Faktor des Mitarbeiters.
        /// </summary>
        public static Class_Sql_StdZettel.s_satz getStunden(long lMaNr, string strAftNr, long lKstNr, DateTime dt, decimal mStd)
        {
            Class_Sql_StdZettel.s_satz satz = new Class_Sql_StdZettel.s_satz();
            satz.keyAuft.lHZtMaNr = lMaNr;
            satz.keyAuft.strDZtAftNr = strAftNr;
            satz.keyAuft.lDZtKstNr = lKstNr;
            satz.keyAuft.dtHZtDt = dt;
            satz.sDZtStd.mDZtStd = mStd;
            // Gross hours are net times the employee's factor, hard-coded as 1.5 for employee 1 to
            // match TMa, e.g. 4 hours become 6; for other employees gross equals net.
            satz.sDZtStd.mDZtStdB = lMaNr == 1 ? mStd * 1.5M : mStd;
            satz.StrDZtNtz = "Notiz " + strAftNr;
            // Left empty here; tests that need the order's report date set it from the loaded
            // order before booking.
            satz.dtAuftAbgBericht = dtEmpty;
            return satz;
        }

        public static ClassMyLib.myRC doBuchen(params Class_Sql_StdZettel.s_satz[] arrSatz)
        {
            // myInsert_StdZtl takes a List by ref, so the params array is copied into one.
            List<Class_Sql_StdZettel.s_satz> list = new List<Class_Sql_StdZettel.s_satz>(arrSatz);
            Exception ex = new Exception();
            return new Class_Sql_update().myInsert_StdZtl(ref list, ref ex);
        }

        /// <summary>
        /// Aufträge 100 (Soll 20), 100#1 (Soll 10) unter O-100 und 101 (Soll 5) mit Stunden in der
        /// Woche ab Montag, dem 04.03.2024: Maier 17 Std. (davon 8 unproduktiv auf "0"), Huber 6 Std.
        /// und am 12.03. noch 2 Std.
        /// </summary>
        public static void doAuftraegeUndStunden(DatenbankFixture fixture)
        {
            doStammdaten(fixture);
            doAnlegen(getAuftrag("100", 7, 20));
            Class_Sql_AuftragAllg.s_satz satzUnter = getAuftrag("100#1", 7, 10);
            doAnlegen(satzUnter);
            // Links sub order 100#1 into the parent order O-100, which is created from that sub
            // order.
            Assert.Equal(ClassMyLib.myRC.nachAendernEingefuegt, new ClassOberAuftrag().myGenerierenOberAuft_Von_UnterAuft("O-100", ref satzUnter));
            doAnlegen(getAuftrag("101", 8, 5));
            // Huber's last row is on 12 March, eight days after Monday and so outside the week of
            // the other rows.
            Assert.Equal(ClassMyLib.myRC.Ok, doBuchen(
                getStunden(1, "100", 110, dtMontag, 4),
                getStunden(1, "100", 120, dtMontag.AddDays(1), 3),
                getStunden(1, "100#1", 110, dtMontag.AddDays(2), 2),
                getStunden(1, "0", 50, dtMontag.AddDays(3), 8),
                getStunden(2, "101", 110, dtMontag, 6),
                getStunden(2, "101", 110, dtMontag.AddDays(8), 2)));
        }

        public static DataTable doLesen(string strSql)
        {
            // Closes right after filling so the next caller of getConnection is not handed a
            // connection still left open here.
            DataTable dt = myLib.doFillDataTable(ClassStaticDB.getConnection(), strSql);
            ClassStaticDB.closeConnection();
            return dt;
        }

        public static decimal doSumme(DataTable dt, int iSpalte)
        {
            decimal mSumme = 0;
            foreach (DataRow row in dt.Rows)
            {
                // Null cells count as 0, so a column with nulls still sums, e.g. rows 4 and 3 give
                // 7.
                mSumme += row.IsNull(iSpalte) ? 0 : Convert.ToDecimal(row[iSpalte]);
            }
            return mSumme;
        }
    }

    [Collection("Datenbank")]
    public class AuftraegeTests : IDisposable
    {
        /// <summary>
        /// Called by xUnit after each test.
        /// </summary>
        public void Dispose() => DatenbankFixture.doObjekteAbschliessen();

        private readonly DatenbankFixture fixture;
        private readonly ClassAuftrag cAft = new ClassAuftrag();
        /// <summary>
        /// Receives the error from the calls that take it by ref; the tests check return codes, not
        /// this value.
        /// </summary>
        private Exception ex = new Exception();

        public AuftraegeTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
            // Runs once per test, so every test starts on a new database filled with the same
            // master data.
            Auftragsdaten.doStammdaten(fixture);
        }

        private Class_Sql_AuftragAllg.s_satz myLaden(string strAftNr)
        {
            // Fails the test if the key is not found; the loaded record stays current in cAft, so
            // istAuftragGeschlossen, istAuftragProduktiv and myGetKdNr afterwards refer to it.
            Assert.True(cAft.myLoadRecord_UniqeKey(new Class_Sql_AuftragAllg.s_key { strAftNr = strAftNr }));
            return cAft.myGetCurrentRecord();
        }

        private ClassAuftrag.sInfoUnterAuftrag myUnterAuftragInfo(string strAftNr)
        {
            ClassAuftrag.sInfoUnterAuftrag sInfo = ClassAuftrag.doGetUnterAuftragInfo(ClassStaticDB.getConnection(), null, strAftNr);
            // Closed right away like doLesen, since doGetUnterAuftragInfo uses the connection it
            // was given.
            ClassStaticDB.closeConnection();
            return sInfo;
        }

        [Fact]
        public void Auftrag_anlegen_aendern_laden_und_Nummer_pruefen()
        {
            Class_Sql_AuftragAllg.s_satz satz = Auftragsdaten.getAuftrag("100", 7, 20);
            // 0 before the insert and 1 after it, so the count of rows with that key is what the
            // page checks; the second insert of the same key must not succeed.
            Assert.Equal(0, cAft.myChkDuplicateKey(ref satz.keyAft));
            Assert.Equal(ClassMyLib.myRC.nachAendernEingefuegt, cAft.myInsert(ref satz, ref ex));
            Assert.Equal(1, cAft.myChkDuplicateKey(ref satz.keyAft));
            Assert.NotEqual(ClassMyLib.myRC.nachAendernEingefuegt, cAft.myInsert(ref satz, ref ex));

            satz.StrAftBz = "Dach decken";
            satz.lAftKndNr = 8;
            // A plain update reports nachAenderungOhneFehler; the update that closes an order in
            // the next test reports Ok instead.
            Assert.Equal(ClassMyLib.myRC.nachAenderungOhneFehler, cAft.myUpdate(ref satz, ref ex));
            Class_Sql_AuftragAllg.s_satz satzDb = myLaden("100");
            Assert.Equal("Dach decken", satzDb.StrAftBz);
            // Customer 8 from the update, read from the record loaded by myLaden.
            Assert.Equal(8, cAft.myGetKdNr());
            Assert.Equal(new DateTime(2024, 3, 1), satzDb.dtAftDt);
            Assert.Equal(20M, satzDb.mAftSSt);
            Assert.Equal("100", satzDb.StrHauptAftNr);
            Assert.False(cAft.istAuftragGeschlossen());
            Assert.True(cAft.istAuftragProduktiv());

            // Vorschlag der nächsten Nummer: die gemerkte ist vergeben, also die höchste + 1
            ClassAuftNrErmitteln cAuftNr = new ClassAuftNrErmitteln();
            cAuftNr.SetJuengsteAuftNr("99");
            // Trace: the remembered 99 plus 1 is 100, which exists, so the proposal is the highest
            // number 100 plus 1, i.e. 101.
            Assert.True(cAuftNr.GetJuengsteAuftNr(out string strVorschlag));
            Assert.Equal("101", strVorschlag);
        }

        [Fact]
        public void Unterauftrag_wird_nach_dem_Hauptauftrag_nummeriert_und_im_Oberauftrag_gesammelt()
        {
            Class_Sql_AuftragAllg.s_satz satz = Auftragsdaten.getAuftrag("100", 7, 20);
            Auftragsdaten.doAnlegen(satz);
            // offener Auftrag: PageAuftrag legt keinen Unterauftrag an
            Assert.Equal(Auftragsdaten.dtEmpty, myUnterAuftragInfo("100").dtAftAbg);

            satz.dtAftAbg = new DateTime(2024, 4, 2);
            // Closing the order with a date is what lets sub orders be numbered below.
            Assert.Equal(ClassMyLib.myRC.Ok, cAft.myUpdate(ref satz, ref ex));
            for (int i = 1; i <= 2; i++)
            {
                // Pass 1 asks with the main number "100", pass 2 with the sub number "100#1"; both
                // must give main number 100, the close date and the next free sub number, which is
                // 100#1 and then 100#2 because 100#1 exists by then.
                ClassAuftrag.sInfoUnterAuftrag sInfo = myUnterAuftragInfo(i == 1 ? "100" : "100#1");
                Assert.Equal("100", sInfo.strHauptAuftNr);
                Assert.Equal(new DateTime(2024, 4, 2), sInfo.dtAftAbg);
                Assert.Equal("100#" + i, sInfo.strNaechsteFreieUnterAftNr);
                Class_Sql_AuftragAllg.s_satz satzUnter = Auftragsdaten.getAuftrag(sInfo.strNaechsteFreieUnterAftNr, 7, 5);
                // Sub orders carry the close date of their main order.
                satzUnter.dtAftAbg = new DateTime(2024, 4, 2);
                Auftragsdaten.doAnlegen(satzUnter);
                Assert.Equal(ClassMyLib.myRC.nachAendernEingefuegt,
                             new ClassOberAuftrag().myGenerierenOberAuft_Von_UnterAuft("O-100", ref satzUnter));
            }
            // After two passes the current sub number is the last one created.
            Assert.Equal("100#2", myUnterAuftragInfo("100").strAktuelleUnterAftNr);
            Assert.Equal("100", myLaden("100#2").StrHauptAftNr);
            Assert.True(ClassAuftrag.isUnterAuftragNr("100#2"));
            // The parent order lists the main order and both sub orders in number order.
            Assert.Equal(new List<string> { "100", "100#1", "100#2" }, new ClassOberAuftrag().doGetAuftragsListe("O-100"));
            ClassOberAuftrag cOber = new ClassOberAuftrag();
            Assert.True(cOber.myLoadRecord_UniqeKey("O-100"));
            // The parent order took customer 7 from the sub order it was generated from.
            Assert.Equal(7, cOber.myGetCurrentRecord().LAftKndNr);
        }

        [Fact]
        public void Oberauftrag_anlegen_aendern_und_loeschen()
        {
            Auftragsdaten.doAnlegen(Auftragsdaten.getAuftrag("100", 7, 20));
            Auftragsdaten.doAnlegen(Auftragsdaten.getAuftrag("101", 7, 5));
            Class_Sql_OberAuftrag.s_satz satz = new Class_Sql_OberAuftrag.s_satz { StrOberAftNr = "O-7", StrAftBz = "Haus", LAftKndNr = 7 };
            List<Class_Sql_OberAuftragDtl.s_satz> listDtl = new List<Class_Sql_OberAuftragDtl.s_satz> {
                new Class_Sql_OberAuftragDtl.s_satz { strOberAftNr = "O-7", strAftNr = "100" } };
            // The parent order returns an empty string on success and an error text otherwise, so
            // the second insert of O-7 must give a non-empty text.
            Assert.Equal(string.Empty, new ClassOberAuftrag(ref satz, ref listDtl).myInsert());
            Assert.NotEqual(string.Empty, new ClassOberAuftrag(ref satz, ref listDtl).myInsert());

            listDtl.Add(new Class_Sql_OberAuftragDtl.s_satz { strOberAftNr = "O-7", strAftNr = "101" });
            satz.StrAftBz = "Haus und Hof";
            // The change saves the new text and the detail list, now with order 101 too.
            Assert.Equal(string.Empty, new ClassOberAuftrag(ref satz, ref listDtl).myAendern());
            ClassOberAuftrag cOber = new ClassOberAuftrag();
            Assert.True(cOber.myLoadRecord_UniqeKey("O-7"));
            Assert.Equal("Haus und Hof", cOber.myGetCurrentRecord().StrAftBz);
            Assert.Equal(new List<string> { "100", "101" }, cOber.doGetAuftragsListe("O-7"));
            // die Listen der Seite: Aufträge des Kunden im Oberauftrag und die übrigen
            Class_Sql_Kunde.s_key kndKey = new Class_Sql_Kunde.s_key { lKndNr = 7 };
            // With false the query lists customer 7's orders in O-7 (both), with true the
            // customer's other orders, of which there are none.
            Assert.Equal(2, Auftragsdaten.doLesen(Class_Sql_AuftragAllg.getSqlQry_DataGrid_OberAftDtl(kndKey, false, "O-7")).Rows.Count);
            Assert.Empty(Auftragsdaten.doLesen(Class_Sql_AuftragAllg.getSqlQry_DataGrid_OberAftDtl(kndKey, true, "O-7")).Rows);

            // Deleting removes the head row and the detail rows, so neither loads afterwards.
            Assert.Equal(string.Empty, new ClassOberAuftrag(ref satz, ref listDtl).myLoeschen());
            Assert.False(new ClassOberAuftrag().myLoadRecord_UniqeKey("O-7"));
            Assert.Empty(new ClassOberAuftrag().doGetAuftragsListe("O-7"));
        }

        [Fact]
        public void Auftrag_umnummerieren_verschiebt_Stunden_und_Unterauftraege()
        {
            Auftragsdaten.doAnlegen(Auftragsdaten.getAuftrag("100", 7, 20));
            Class_Sql_AuftragAllg.s_satz satzUnter = Auftragsdaten.getAuftrag("100#1", 7, 10);
            Auftragsdaten.doAnlegen(satzUnter);
            new ClassOberAuftrag().myGenerierenOberAuft_Von_UnterAuft("O-100", ref satzUnter);
            Auftragsdaten.doAnlegen(Auftragsdaten.getAuftrag("300", 8, 5));
            Assert.Equal(ClassMyLib.myRC.Ok, Auftragsdaten.doBuchen(
                Auftragsdaten.getStunden(1, "100", 110, Auftragsdaten.dtMontag, 4),
                Auftragsdaten.getStunden(1, "100#1", 110, Auftragsdaten.dtMontag, 2),
                Auftragsdaten.getStunden(1, "300", 110, Auftragsdaten.dtMontag, 1)));

            Class_Sql_AuftragAllg.s_satz satz = myLaden("100");
            // Renaming an order with sub orders returns DatensatzUpdate; the plain order 300 below
            // returns Update.
            Assert.Equal(ClassMyLib.myRC.DatensatzUpdate, new ClassAuftragRename(ref satz).doRename(new Class_Sql_AuftragAllg.s_key { strAftNr = "200" }));
            // The old key "100" no longer exists after the rename.
            Assert.Equal(0, cAft.myChkDuplicateKey(ref satz.keyAft));
            // The sub order is renumbered along with it, 100#1 to 200#1, and its main number
            // follows.
            Assert.Equal("200", myLaden("200#1").StrHauptAftNr);
            Assert.Equal(new List<string> { "200", "200#1" }, new ClassOberAuftrag().doGetAuftragsListe("O-100"));
            // Hour rows moved to the new numbers in StdZtl; sorted by number, row 1 is the one of
            // the sub order.
            DataTable dt = Auftragsdaten.doLesen("select DZtAftNr, DZtStd from StdZtl where DZtAftNr like '200%' order by DZtAftNr");
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("200#1", dt.Rows[1][0]);
            // The detail table TStdZtlD has both rows moved as well.
            Assert.Equal(2, Auftragsdaten.doLesen("select DZtAftNr from TStdZtlD where DZtAftNr like '200%'").Rows.Count);

            // ein Auftrag ohne Unteraufträge
            satz = myLaden("300");
            Assert.Equal(ClassMyLib.myRC.Update, new ClassAuftragRename(ref satz).doRename(new Class_Sql_AuftragAllg.s_key { strAftNr = "301" }));
            Assert.Equal(1, Auftragsdaten.doLesen("select ID from StdZtl where DZtAftNr = '301'").Rows.Count);
        }

        [Fact]
        public void Stunden_erfassen_lesen_und_aendern()
        {
            Auftragsdaten.doAnlegen(Auftragsdaten.getAuftrag("100", 7, 20));
            Assert.Equal(ClassMyLib.myRC.Ok, Auftragsdaten.doBuchen(
                Auftragsdaten.getStunden(1, "100", 110, Auftragsdaten.dtMontag, 4),
                Auftragsdaten.getStunden(1, "100", 120, Auftragsdaten.dtMontag, 3),
                Auftragsdaten.getStunden(1, "100", 110, Auftragsdaten.dtMontag.AddDays(1), 2)));

            // PageStdZettelNeu: Auswahl der offenen Aufträge des Kunden, Prüfung auf doppelte Erfassung
            Assert.Equal(new List<string> { "100 | Zander | Auftrag 100" }, ClassTool.doLoadListWithPipe(
                cAft.myGetQryAuftraegeNichtAbgerechnet(true, false, false, 7).Append(Class_Sql_common.getSqlAscendingOrder("TAft.AftNr")).ToString()));
            Class_Sql_StdZettel.s_satz satzDoppelt = Auftragsdaten.getStunden(1, "100", 120, Auftragsdaten.dtMontag, 1);
            // A row for the same employee, order, operation and day already exists, so the key
            // query finds one row, which is what marks a double entry.
            Assert.Single(Auftragsdaten.doLesen(Class_Sql_StdZettel.getSqlQry() + Class_Sql_StdZettel.getSqlWhere(satzDoppelt.keyAuft)).Rows);

            // PageStdZettelBearbeiten: Zeilen des Mitarbeiters im Zeitraum
            ClassMyLib myLib = new ClassMyLib();
            // Employee 1 on Monday alone: operations 110 (4 h) and 120 (3 h); Tuesday's 2 h are
            // outside the range.
            DataTable dt = Auftragsdaten.doLesen(Class_SQL_Join.get_Select_StdZtl("TAft", 1, myLib.doGetDbDate(Auftragsdaten.dtMontag),
                                                 myLib.doGetDbDate(Auftragsdaten.dtMontag), DateTime.Now, false));
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(7M, Auftragsdaten.doSumme(dt, Class_SQL_Join.kCOL_StdStdNetto));
            // Net 4 + 3 = 7, gross 7 × 1.5 = 10.5.
            Assert.Equal(10.5M, Auftragsdaten.doSumme(dt, Class_SQL_Join.kCOL_StdStdBrutto));
            Assert.Equal("Zander", dt.Rows[0][Class_SQL_Join.kCOL_KdName]);
            // ein Kopf je Mitarbeiter und Tag, eine Summe je Kopf, Auftrag und Arbeitsgang
            Assert.Equal(2, Auftragsdaten.doLesen("select HZtNr from TStdZtlH").Rows.Count);
            Assert.Equal(3, Auftragsdaten.doLesen("select ID from TStdZtlD").Rows.Count);

            var listAendern = new List<Class_Sql_StdZtl_Columns.s_satz>();
            foreach (DataRow row in dt.Rows)
            {
                // The first row read gets 6 hours, every further row 0; the ID from the row read
                // makes the update hit the existing rows.
                Class_Sql_StdZtl_Columns.s_satz satz = Auftragsdaten.getStunden(1, "100", Convert.ToInt64(row[Class_SQL_Join.kCOL_StdKstNr]),
                                                                                Auftragsdaten.dtMontag, listAendern.Count == 0 ? 6 : 0);
                satz.keyID.lID = Convert.ToInt64(row[Class_SQL_Join.kCOL_StdID]);
                listAendern.Add(satz);
            }
            var listNeu = new List<Class_Sql_StdZtl_Columns.s_satz>();
            // No new rows, only changes; the call is expected to report newMaster.
            Assert.Equal(ClassMyLib.myRC.newMaster, new Class_Sql_update().myUpdate_StdZtl(ref listAendern, ref listNeu, ref ex));
            dt = Auftragsdaten.doLesen("select DZtKstNr, DZtStd, DZtStdB from TStdZtlD order by DZtNr, DZtKstNr");
            Assert.Equal(6.0, Convert.ToDouble(dt.Rows[0][1]));
            // The zero-hour row still exists in TStdZtlD.
            Assert.Equal(0.0, Convert.ToDouble(dt.Rows[1][1]));
            // StdZtl then yields 2 rows although TStdZtlD still holds three detail rows.
            Assert.Equal(2, Auftragsdaten.doLesen("select ID from StdZtl").Rows.Count);
        }

        [Fact]
        public void Geschlossener_Auftrag_nimmt_keine_Stunden_an_und_Buchungen_verschieben_das_Berichtsdatum()
        {
            Class_Sql_AuftragAllg.s_satz satz = Auftragsdaten.getAuftrag("100", 7, 20);
            // Created already closed on Monday, with the report date set to the same day.
            satz.dtAftAbg = satz.dtAftAbgBericht = Auftragsdaten.dtMontag;
            Auftragsdaten.doAnlegen(satz);
            // PageStdZettelNeu: nicht in der Auswahl, und myValidateAuftrag meldet Auftrag_ist_geschlossen
            Assert.Empty(ClassTool.doLoadListWithPipe(cAft.myGetQryAuftraegeNichtAbgerechnet(true, false, false, 7).ToString()));
            myLaden("100");
            Assert.True(cAft.istAuftragGeschlossen());

            // wieder geöffnet: das Datum "abgerechnet für Berichte" bleibt und rückt mit jeder späteren Buchung vor
            satz.dtAftAbg = Auftragsdaten.dtEmpty;
            // Reopened by emptying dtAftAbg; dtAftAbgBericht is left in satz as Monday.
            Assert.Equal(ClassMyLib.myRC.Ok, cAft.myUpdate(ref satz, ref ex));
            Assert.Equal(Auftragsdaten.dtMontag, myLaden("100").dtAftAbgBericht);
            Assert.False(cAft.istAuftragGeschlossen());
            Class_Sql_StdZettel.s_satz satzStd = Auftragsdaten.getStunden(1, "100", 110, Auftragsdaten.dtMontag.AddDays(2), 4);
            // Taken from the record just loaded by myLaden, so the booking knows the order's
            // current report date, here Monday.
            satzStd.dtAuftAbgBericht = cAft.myGetCurrentRecord().dtAftAbgBericht;
            Assert.Equal(ClassMyLib.myRC.Ok, Auftragsdaten.doBuchen(satzStd));
            // Booking on Wednesday, after Monday, moves the report date to 6 March.
            Assert.Equal(Auftragsdaten.dtMontag.AddDays(2), myLaden("100").dtAftAbgBericht);
            // eine Buchung vor dem Datum lässt es stehen
            satzStd = Auftragsdaten.getStunden(1, "100", 110, Auftragsdaten.dtMontag.AddDays(-1), 4);
            // The record reloaded above now holds 6 March.
            satzStd.dtAuftAbgBericht = cAft.myGetCurrentRecord().dtAftAbgBericht;
            Assert.Equal(ClassMyLib.myRC.Ok, Auftragsdaten.doBuchen(satzStd));
            // Booking on 3 March, before 6 March, leaves the date unchanged.
            Assert.Equal(Auftragsdaten.dtMontag.AddDays(2), myLaden("100").dtAftAbgBericht);

            // Auftrag "0": unproduktiv
            myLaden("0");
            Assert.False(cAft.istAuftragProduktiv());
        }
    }
}
