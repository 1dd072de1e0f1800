/*
 * Exercises the master data classes (own company, customers, employees, cost centres, groups)
 * against a fresh database, which the constructor requests from the fixture before every test.
 * Each test writes through the same insert, update, duplicate-check and load calls the pages use,
 * then reads back either through the class or through plain SQL via myLesen. The helper methods
 * create the shared starting records and assert each insert at once, so a failed setup stops the
 * test there. Rows that depend on a customer are written directly with SQL through the fixture.
 * The existing customer 0 shows up in key suggestions and in the customer list.
 */
using System;
using System.Data;
using System.Linq;
using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Eigene Firma, Kunden, Mitarbeiter, Kostenstellen und Gruppen über die Klassen, die die
    /// Seiten PageKunde, PageKundeRename, PageFuncKunde, PageMitarbeiter, PageKostenstellen und
    /// PageFuncGruppen aufrufen.
    /// </summary>
    [Collection("Datenbank")]
    public class StammdatenTests
    {
        private readonly DatenbankFixture fixture;
        /// <summary>
        /// One exception object is shared by every insert and update in the instance and passed by
        /// ref, so the called method can set it.
        /// </summary>
        private Exception ex = new Exception();

        public StammdatenTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
            fixture.doNeueDatenbank();
        }

        /// <summary>
        /// The static connection is closed right after the fill so that no read leaves it open for
        /// the next step.
        /// </summary>
        private static DataTable myLesen(string strSql)
        {
            DataTable dt = new ClassMyLib().doFillDataTable(ClassStaticDB.getConnection(), strSql);
            ClassStaticDB.closeConnection();
            return dt;
        }

        /// <summary>
        /// A failed insert stops the test here, so callers can rely on the customer existing; the
        /// first name and postal code are the same for every customer made this way.
        /// </summary>
        private Class_Sql_Kunde.s_satz myKundeAnlegen(long lKndNr, string strName)
        {
            Class_Sql_Kunde.s_satz satz = new Class_Sql_Kunde.s_satz();
            satz.keyKnd.lKndNr = lKndNr;
            satz.StrKndNNm = strName;
            satz.StrKndVNm = "Anna";
            satz.StrKndPlz = "30159";
            Assert.Equal(ClassMyLib.myRC.myInsertOK, new ClassKunde().myInsert(ref satz, ref ex));
            return satz;
        }

        [Fact]
        public void Eigene_Firma_ist_Kunde_0_und_ersetzt_den_Platzhalter_Namen()
        {
            ClassMandant mandant = new ClassMandant();
            // On a fresh database the own company still has its placeholder name, so the name does
            // not count as valid.
            Assert.False(mandant.istNameMandGueltig());

            Class_Sql_Kunde.s_satz satz = mandant.myGetCurrentRecord();
            satz.StrKndNNm = "Müller-Bau GmbH";
            ClassKunde kunde = new ClassKunde();
            // myChkDuplicateKey returns 1 for a key that already exists and 0 for a free one, so
            // the current record of the own company is already stored.
            Assert.Equal(1, kunde.myChkDuplicateKey(ref satz.keyKnd));
            Assert.Equal(ClassMyLib.myRC.myOK, kunde.myUpdate(ref satz, ref ex));

            // A new instance reads the record again, so the check sees the stored name and not the
            // cached one.
            mandant = new ClassMandant();
            Assert.True(mandant.istNameMandGueltig());
            Assert.Equal("Müller-Bau GmbH", mandant.myGetName());
            // The FTP folder comes from the name: "Müller-Bau GmbH" becomes lower case, "ü" turns
            // into "u", and the hyphen and the space turn into "_", which gives "muller_bau_gmbh".
            Assert.Equal("muller_bau_gmbh", mandant.myGet_FTP_Folder());
        }

        [Fact]
        public void Kunde_anlegen_aendern_und_laden()
        {
            ClassKunde kunde = new ClassKunde();
            // With only customer 0 stored, the suggested number is 1; after customer 1 is stored
            // it is 2, one above the highest number.
            Assert.Equal(1, kunde.myGetMaxKey());
            Class_Sql_Kunde.s_satz satz = myKundeAnlegen(1, "Meier");
            // die Nummer ist vergeben, ein zweites Anlegen weist die Seite ab
            Assert.Equal(1, kunde.myChkDuplicateKey(ref satz.keyKnd));
            Assert.Equal(2, kunde.myGetMaxKey());

            satz.StrKndOrt = "Hannover";
            Assert.Equal(ClassMyLib.myRC.myOK, kunde.myUpdate(ref satz, ref ex));
            Assert.True(kunde.myLoadRecord_UniqeKey(satz.keyKnd));
            Assert.Equal("Hannover", kunde.myGetCurrentRecord().StrKndOrt);
            Assert.Equal("Anna Meier", kunde.myGetName());
            // leere Felder stehen als " " in der Tabelle
            Assert.Equal(" ", kunde.myGetCurrentRecord().StrKndTel1);
        }

        [Fact]
        public void Kunde_doppelt_anlegen_scheitert_und_unbekannter_Kunde_laedt_nicht()
        {
            Class_Sql_Kunde.s_satz satz = myKundeAnlegen(1, "Meier");
            // Inserting the same number a second time does not return myInsertOK.
            Assert.NotEqual(ClassMyLib.myRC.myInsertOK, new ClassKunde().myInsert(ref satz, ref ex));

            Class_Sql_Kunde.s_satz satzNeu = new Class_Sql_Kunde.s_satz();
            satzNeu.keyKnd.lKndNr = 2;
            ClassKunde kunde = new ClassKunde();
            // Number 2 was never stored, so the duplicate check gives 0, the update fails and the
            // load returns false.
            Assert.Equal(0, kunde.myChkDuplicateKey(ref satzNeu.keyKnd));
            Assert.NotEqual(ClassMyLib.myRC.myOK, kunde.myUpdate(ref satzNeu, ref ex));
            Assert.False(kunde.myLoadRecord_UniqeKey(satzNeu.keyKnd));
        }

        [Fact]
        public void Kunde_umnummerieren_verschiebt_die_Auftraege()
        {
            Class_Sql_Kunde.s_satz satz = myKundeAnlegen(5, "Meier");
            // The orders, sub-orders and parent orders for customer 5 are written with raw SQL.
            DatenbankFixture.doAusfuehren(fixture.DbDatei,
                "INSERT INTO TAft (AftNr, AftKndNr, AftBz) VALUES ('4711', 5, 'Dach');\n" +
                "INSERT INTO TUnterAft (AftNr, AftKndNr, AftBz, HauptAftNr) VALUES ('4711#1', 5, 'Dach 2', '4711');\n" +
                "INSERT INTO TOberAuftrag (OberAftNr, AftBz, AftKndNr) VALUES ('O-4711', 'Dach gesamt', 5);\n");

            Class_Sql_Kunde.s_key keyNeu = new Class_Sql_Kunde.s_key { lKndNr = 7 };
            // myRename changes the satz passed by ref, as the next assertion on its key shows, and
            // moves the dependent rows.
            Assert.Equal(ClassMyLib.myRC.Ok, new ClassKunde().myRename(ref satz, keyNeu));

            Assert.Equal(7, satz.keyKnd.lKndNr);
            Assert.False(new ClassKunde().istKundeVorhanden(5));
            Assert.Equal("Meier", new ClassKunde(keyNeu).getKndNNm());
            // Each string is appended after "from", so the first one carries its own where clause;
            // the other tables hold one row each, so Rows[0] is the order of customer 5.
            foreach (string strTabelle in new[] { "TAft where AftNr = '4711'", "TUnterAft", "TOberAuftrag" })
            {
                Assert.Equal(7, Convert.ToInt64(myLesen("select AftKndNr from " + strTabelle).Rows[0][0]));
            }
        }

        [Fact]
        public void Kunde_umnummerieren_auf_vergebene_Nummer_aendert_nichts()
        {
            Class_Sql_Kunde.s_satz satz = myKundeAnlegen(5, "Meier");
            myKundeAnlegen(7, "Schulze");
            DatenbankFixture.doAusfuehren(fixture.DbDatei, "INSERT INTO TAft (AftNr, AftKndNr, AftBz) VALUES ('4711', 5, 'Dach');\n");

            // Number 7 already belongs to Schulze, so the rename returns Error, and the next two
            // checks show that customer 5 and its order still have their old values.
            Assert.Equal(ClassMyLib.myRC.Error, new ClassKunde().myRename(ref satz, new Class_Sql_Kunde.s_key { lKndNr = 7 }));

            Assert.Equal("Meier", new ClassKunde(new Class_Sql_Kunde.s_key { lKndNr = 5 }).getKndNNm());
            Assert.Equal(5, Convert.ToInt64(myLesen("select AftKndNr from TAft where AftNr = '4711'").Rows[0][0]));
        }

        [Fact]
        public void Kundensuche_listet_neueste_zuerst_und_filtert_nach_Namen()
        {
            myKundeAnlegen(1, "Meier");
            myKundeAnlegen(2, "Schulze");

            // PageFuncKunde.Kundenstamm_Loaded und mySetFilter
            DataView dv = new DataView(myLesen(Class_Sql_Kunde.getSqlQry() + Class_Sql_common.getSqlDescendingOrder("KndNr")));
            // The descending sort on KndNr lists the two new customers before the existing
            // customer 0.
            Assert.Equal(new long[] { 2, 1, 0 }, dv.Cast<DataRowView>().Select(r => Convert.ToInt64(r[0])));
            // The RowFilter LIKE with "%" on both sides keeps only names containing "eie"; here
            // only Meier matches.
            dv.RowFilter = "KndNNm like '%eie%'";
            Assert.Equal(1, Convert.ToInt64(Assert.Single(dv.Cast<DataRowView>())[0]));
        }
        /// <summary>
        /// A null exit date gives the empty date; any other text goes through DateTime.Parse.
        /// </summary>
        private static Class_Sql_Mitarbeiter.s_satz myMitarbeiter(long lMaNr, string strAustritt)
        {
            // wie PageMitarbeiter.myCopyWindowToSatz: leere Datumsfelder werden zum leeren Datum
            Class_Sql_Mitarbeiter.s_satz satz = new Class_Sql_Mitarbeiter.s_satz();
            satz.keyMa.lMaNr = lMaNr;
            satz.strMaNNm = "Schmidt";
            satz.strMaVNm = "Karl";
            satz.dtMaGebDt = ClassTool.doGetEmptyDate();
            satz.dtMaEinDt = new DateTime(2020, 4, 1);
            satz.dtMaAendDt = ClassTool.doGetEmptyDate();
            satz.dtMaAusDt = strAustritt == null ? ClassTool.doGetEmptyDate() : DateTime.Parse(strAustritt);
            satz.mMaFkt = 1.25m;
            // A weekly working time of 38.5 gives 38.5 / 5 = 7.7 hours per day in the grid column.
            satz.mMaWAZ = 38.5m;
            return satz;
        }

        [Fact]
        public void Mitarbeiter_anlegen_aendern_und_laden()
        {
            ClassMitarbeiter mitarbeiter = new ClassMitarbeiter();
            Assert.Equal(1, mitarbeiter.myGetMaxKey());
            Class_Sql_Mitarbeiter.s_satz satz = myMitarbeiter(1, null);
            // Before the insert the key is free (0); after it, the key is taken (1).
            Assert.Equal(0, mitarbeiter.myChkDuplicateKey(ref satz));
            Assert.Equal(ClassMyLib.myRC.myRCInsertOK, mitarbeiter.myInsert(ref satz, ref ex));
            Assert.Equal(1, mitarbeiter.myChkDuplicateKey(ref satz));

            satz.dtMaAusDt = new DateTime(2024, 3, 15);
            satz.strMaOrt = "Celle";
            Assert.Equal(ClassMyLib.myRC.myRCOK, mitarbeiter.myUpdate(ref satz, ref ex));

            Assert.True(mitarbeiter.myLoadRecord_UniqeKey(satz.keyMa));
            Class_Sql_Mitarbeiter.s_satz geladen = mitarbeiter.myGetCurrentRecord();
            Assert.Equal("Celle", geladen.strMaOrt);
            Assert.Equal(new DateTime(2020, 4, 1), geladen.dtMaEinDt);
            Assert.Equal(new DateTime(2024, 3, 15), geladen.dtMaAusDt);
            Assert.Equal(ClassTool.doGetEmptyDate(), geladen.dtMaGebDt);
            Assert.Equal(1.25m, mitarbeiter.myGetMaFaktor());
            Assert.Equal(38.5m, geladen.mMaWAZ);
            // die Zeile des Grids: Spalte MaNr und die Tagesarbeitszeit MaWAZ/5
            DataRow row = myLesen(Class_Sql_Mitarbeiter.getSqlQry()).Rows[0];
            Assert.Equal(1, Convert.ToInt64(row[(int)ClassMitarbeiter.enumFeldNamen.MaNr]));
            // Six decimal places allow for rounding when the day's hours come back as a double.
            Assert.Equal(7.7, Convert.ToDouble(row[Class_Sql_Mitarbeiter.KCOL_ARBZEIT_AM_TAG]), 6);
        }

        [Fact]
        public void Mitarbeiter_ausgeschieden_vor_einem_Datum()
        {
            DateTime dtAustritt = new DateTime(2024, 3, 15);
            // An exit on 15 March counts as "left before" 1 April but not before 1 March, and the
            // empty date never counts as left.
            Assert.True(ClassMitarbeiter.istMaAusgeschiedenVorDatum(new DateTime(2024, 4, 1), dtAustritt));
            Assert.False(ClassMitarbeiter.istMaAusgeschiedenVorDatum(new DateTime(2024, 3, 1), dtAustritt));
            Assert.False(ClassMitarbeiter.istMaAusgeschiedenVorDatum(new DateTime(2024, 4, 1), ClassTool.doGetEmptyDate()));

            // dieselbe Regel in SQL: ausgeschieden (das Austrittsdatum schreibt erst das Ändern),
            // nie ausgeschieden (leeres Datum)
            ClassMitarbeiter mitarbeiter = new ClassMitarbeiter();
            // Employee 1 leaves on 15 March 2024 and employee 2 has no exit date; both are
            // inserted and then updated.
            Class_Sql_Mitarbeiter.s_satz satz = myMitarbeiter(1, "15.03.2024");
            Assert.Equal(ClassMyLib.myRC.myRCInsertOK, mitarbeiter.myInsert(ref satz, ref ex));
            Assert.Equal(ClassMyLib.myRC.myRCOK, mitarbeiter.myUpdate(ref satz, ref ex));
            satz = myMitarbeiter(2, null);
            Assert.Equal(ClassMyLib.myRC.myRCInsertOK, mitarbeiter.myInsert(ref satz, ref ex));
            Assert.Equal(ClassMyLib.myRC.myRCOK, mitarbeiter.myUpdate(ref satz, ref ex));
            string strSql = "select MaNr from TMa" + Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden(new DateTime(2024, 4, 1));
            // On 1 April only employee 2 is still active; on 1 March both are.
            Assert.Equal(2, Convert.ToInt64(Assert.Single(myLesen(strSql).Rows.Cast<DataRow>())[0]));
            strSql = "select MaNr from TMa" + Class_Sql_Mitarbeiter.getSqlWhere_NichtAusgeschieden(new DateTime(2024, 3, 1));
            Assert.Equal(2, myLesen(strSql).Rows.Count);
        }

        private Class_Sql_Gruppen.s_satz myGruppeAnlegen()
        {
            Class_Sql_Gruppen.s_satz grp = new Class_Sql_Gruppen.s_satz();
            grp.keyGrp.lGrpNr = 3;
            grp.StrGrpBez = "Montage";
            // The return code this insert must give is myRC.fehler; the later duplicate check and
            // the cost-centre join still find group 3 stored.
            Assert.Equal(ClassMyLib.myRC.fehler, new ClassGruppen().myInsert(ref grp, ref ex));
            return grp;
        }

        [Fact]
        public void Gruppe_anlegen_aendern_und_auflisten()
        {
            // PageFuncGruppen.myAnlegen, myAendern, PageFunctionGruppen_Loaded
            ClassGruppen gruppen = new ClassGruppen();
            Class_Sql_Gruppen.s_satz grp = new Class_Sql_Gruppen.s_satz();
            grp.keyGrp.lGrpNr = 3;
            Assert.Equal(0, gruppen.myChkDuplicateKey(ref grp));
            grp = myGruppeAnlegen();
            // After the helper has run, group 3 is found as an existing key.
            Assert.Equal(1, gruppen.myChkDuplicateKey(ref grp));
            grp.StrGrpBsch = "Baustelle";
            Assert.Equal(ClassMyLib.myRC.OK, gruppen.myUpdate(ref grp, ref ex));

            Assert.True(gruppen.myLoadRecord_UniqeKey(grp.keyGrp));
            Assert.Equal("Montage", gruppen.myGetCurrentRecord().StrGrpBez);
            Assert.Equal("Baustelle", gruppen.myGetCurrentRecord().StrGrpBsch);
            // The list holds exactly the one group created here.
            Assert.Single(gruppen.myListTable().Rows);
        }

        [Fact]
        public void Kostenstelle_anlegen_aendern_und_auflisten()
        {
            // Group 3 must exist so the join at the end can show the group's description.
            myGruppeAnlegen();
            // PageKostenstellen: Vorschlag der Nummer, myAnlegen, myAendern, Kostenstellen_Loaded
            ClassKostenstelle kst = new ClassKostenstelle();
            Class_Sql_Kostenstelle.s_satz satz = new Class_Sql_Kostenstelle.s_satz();
            // On the fresh database myGetMaxKey returns 0 here, so the cost centre gets number
            // 100; after the insert it returns the highest stored number, 100.
            satz.keyKst.lKstNr = kst.myGetMaxKey() + 100;
            satz.StrKstBez = "Dach decken";
            satz.lKstGrp = 3;
            Assert.Equal(0, kst.myChkDuplicateKey(ref satz.keyKst));
            Assert.Equal(ClassMyLib.myRC.Success, kst.myInsert(ref satz, ref ex));
            Assert.Equal(1, kst.myChkDuplicateKey(ref satz.keyKst));
            satz.BtKstEinzeln = 1;
            Assert.Equal(ClassMyLib.myRC.OK, kst.myUpdate(ref satz, ref ex));

            Assert.True(kst.myLoadRecord_UniqeKey(satz.keyKst));
            Assert.Equal(1, kst.myGetCurrentRecord().BtKstEinzeln);
            Assert.Equal(3, kst.myGetCurrentRecord().lKstGrp);
            Assert.True(kst.istKstProduktiv());
            Assert.Equal(100, kst.myGetMaxKey());
            // The join must return exactly one row, the new cost centre.
            DataRow row = Assert.Single(myLesen(Class_Sql_Kostenstelle.getSqlQry_Join_TGrp()).Rows.Cast<DataRow>());
            // die Spalte, die das Grid der Seite unter "Kostenstelle" zeigt
            Assert.Equal("3 Montage", row["KstGrp"]);
        }
    }
}
