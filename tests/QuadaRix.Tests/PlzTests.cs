/*
 * Tests loading the postcode database from a semicolon-separated file and querying it with the SQL
 * builders of Class_Sql_Plz. Before every test the constructor rebuilds Postleitzahl.mdb from its
 * schema and loads a file with one blank line, so each test starts from three rows: Hannover and
 * two Dresden codes. myLesen opens the postcode connection for one query and closes it right away,
 * so the file is never left open between the load and the queries.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using gh_lib;
using QuadaRix.db;
using QuadaRix.SQL;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Postleitzahlen-Datenbank: neu laden aus einer Datei (Start mit -plz, LadenPlz) und die
    /// Suche (PageKunde.tbPLZ_LostFocus, PageFuncPlz).
    /// </summary>
    [Collection("Datenbank")]
    public class PlzTests : IDisposable
    {
        private readonly string strDatei;

        public PlzTests(DatenbankFixture fixture)
        {
            strDatei = Path.Combine(fixture.Ordner, "plz.csv");
            // Connections are closed so the postcode file can be deleted and rebuilt.
            ClassStaticDB.closeAllConnections();
            DatenbankFixture.doErstelleDatenbank(Path.Combine(fixture.Ordner, DatenbankFixture.kDB_PLZ), "Postleitzahl.sql");
            File.WriteAllLines(strDatei, new[] { "30159;Hannover;Niedersachsen;Region Hannover", "",
                "01067;Dresden;Sachsen;Dresden", "01069;Dresden;Sachsen;Dresden" });
            // The result is not checked here; the tests' row counts show the three rows were
            // loaded.
            new ClassPlz(strDatei).myReFillPlz();
        }

        public void Dispose()
        {
            ClassStaticDB.closeConnectionPlz();
        }

        private static DataTable myLesen(string strSql)
        {
            DataTable dt = new ClassMyLib().doFillDataTable(ClassStaticDB.getConnectionPlz(), strSql);
            ClassStaticDB.closeConnectionPlz();
            return dt;
        }

        [Fact]
        public void Postleitzahlen_neu_laden_ersetzt_die_Tabelle()
        {
            File.WriteAllLines(strDatei, new[] { "04109;Leipzig;Sachsen;Leipzig" });
            // Reloading replaces the whole table: only the Leipzig row remains, with all four
            // columns as text.
            Assert.True(new ClassPlz(strDatei).myReFillPlz());

            DataRow row = Assert.Single(myLesen(Class_Sql_Plz.getSqlQry()).Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "04109", "Leipzig", "Sachsen", "Leipzig" }, row.ItemArray);
        }

        [Fact]
        public void Postleitzahlen_aus_fehlerhafter_Datei_lassen_die_Tabelle_stehen()
        {
            // The second line has too few fields, so the load throws; a missing file throws
            // IOException.
            File.WriteAllLines(strDatei, new[] { "04109;Leipzig;Sachsen;Leipzig", "04103;Leipzig" });
            Assert.ThrowsAny<Exception>(() => new ClassPlz(strDatei).myReFillPlz());
            Assert.ThrowsAny<IOException>(() => new ClassPlz(strDatei + ".fehlt").myReFillPlz());

            // After both failed loads the three rows from the constructor are still there.
            Assert.Equal(3, myLesen(Class_Sql_Plz.getSqlQry()).Rows.Count);
        }

        [Fact]
        public void Ort_zur_Postleitzahl_und_Orte_eines_Bundeslandes()
        {
            // PageKunde.tbPLZ_LostFocus: die führende Null bleibt erhalten
            DataTable dt = myLesen(Class_Sql_Plz.getSqlQry_PlzOrt() + Class_Sql_Plz.getSqlWhere("01067"));
            // The leading zero survives because postcodes are stored and matched as text.
            Assert.Equal("Dresden", Assert.Single(dt.Rows.Cast<DataRow>())["Ort"]);
            Assert.Empty(myLesen(Class_Sql_Plz.getSqlQry_PlzOrt() + Class_Sql_Plz.getSqlWhere("99999")).Rows);

            // PageFuncPlz.myLoadOrte: das Bundesland der Optionsschaltfläche, "Deutschland" alle
            Assert.Equal(2, myLesen(Class_Sql_Plz.getSqlQry() + Class_Sql_Plz.getSqlWhereLand("Sachsen")).Rows.Count);
            Assert.Equal(3, myLesen(Class_Sql_Plz.getSqlQry() + Class_Sql_Plz.getSqlWhereLand("Deutschland")).Rows.Count);
        }
    }
}
