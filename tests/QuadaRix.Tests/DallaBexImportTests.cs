/*
 * Creates the source databases in a fresh folder from the scripts in dictQuellen, writes the
 * settings file that lists their paths, tests the connection, and imports into the fixture's
 * target database. Each test then reads the target tables back as rows of space-joined values. The
 * constructor gives every test a new target database, so one test's import never shows up in the
 * next. The first test checks the converted master data and hours; the second drops the time-card
 * table and checks that the import fails, logs the table name, and keeps what the earlier steps
 * wrote.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using melnotia;
using QuadaRix.db;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Import aus DallaBex, wie ihn das Fenster ImportDallaBex führt: Dallabex-ini.xml mit den
    /// Pfaden der sechs DallaBex-Datenbanken, Verbindung testen, dann ClassDallaBexLib.doImport.
    /// </summary>
    [Collection("Datenbank")]
    public class DallaBexImportTests
    {
        /// <summary>
        /// Kept for its folder and the path of the target database file.
        /// </summary>
        private readonly DatenbankFixture fixture;

        /// <summary>
        /// Keyed by database file name, each value holds statements separated by semicolon and
        /// newline. The rows hold the edge cases the first test asserts: a customer 0, a cost
        /// center with no description, one that does not start with K or H, a time card whose order
        /// does not exist, and an employee without a BDE number.
        /// </summary>
        private static readonly Dictionary<string, string> dictQuellen = new Dictionary<string, string>
        {
            [ClassEinstellungen.kDB_ADR] =
                "CREATE TABLE Adressen (SBGNummer LONG, SBGName TEXT(100), Straße TEXT(100), PLZ TEXT(10), Ort TEXT(100), Telefon TEXT(50), Telefax TEXT(50), Anrede TEXT(50), Anrede1 TEXT(50), Anrede2 TEXT(50), Anmerkung1 TEXT(100), Anmerkung2 TEXT(100), Anmerkung3 TEXT(100), Anmerkung4 TEXT(100), Anmerkung5 TEXT(100));\n" +
                "INSERT INTO Adressen VALUES (4711, 'Maier GmbH', 'Hauptstr. 1', '80331', 'München', '089 1', '089 2', 'Firma', 'Sehr geehrte ', 'Damen und Herren', 'Stamm', 'kunde', NULL, NULL, NULL);\n" +
                "INSERT INTO Adressen (SBGNummer, SBGName) VALUES (0, 'Eigene Firma');",
            [ClassEinstellungen.kDB_BDE] = "CREATE TABLE Mitarbeiter (Nummer LONG, Name TEXT(50));",
            [ClassEinstellungen.kDB_MBWSFW] =
                "CREATE TABLE Kostenstellen (Nummer TEXT(10), Beschreibung TEXT(100), Zuordnung TEXT(100));\n" +
                "INSERT INTO Kostenstellen VALUES ('K020', 'Montage', 'Werkstatt');\n" +
                "INSERT INTO Kostenstellen VALUES ('H16', 'Krank', 'Abwesend');\n" +
                "INSERT INTO Kostenstellen VALUES ('K016', NULL, 'Abwesend');\n" +
                "INSERT INTO Kostenstellen VALUES ('M500', 'Material', 'Lager');",
            [ClassEinstellungen.kDB_MZK] =
                "CREATE TABLE [@VERBZeitkarten] (PersonalNummer LONG, Kostenstelle TEXT(10), Wert DOUBLE, NK_Bewertungsfaktor DOUBLE, Datum DATETIME, Auftrag LONG, Objekt LONG);\n" +
                "INSERT INTO [@VERBZeitkarten] VALUES (7, '020', 8, 125, #03/04/2024#, 3, 12);\n" +
                "INSERT INTO [@VERBZeitkarten] VALUES (7, '16', 7.5, 100, #03/05/2024#, 3, 12);\n" +
                "INSERT INTO [@VERBZeitkarten] VALUES (7, '020', 2, 100, #03/06/2024#, 9, 99);",
            [ClassEinstellungen.kDB_OBJ] =
                "CREATE TABLE Auftrag (ObjektNummer LONG, AuftragsNummer LONG, Termin1 DATETIME, Termin8 DATETIME, Beschreibung1 TEXT(255), AwKsVKMontZeit DOUBLE, AwKsVKFertZeit DOUBLE, AwKsVKAVZeit DOUBLE, LohnAuftrag BIT);\n" +
                "INSERT INTO Auftrag VALUES (12, 3, #03/01/2024#, NULL, 'Dach decken', 10, 5, NULL, True);\n" +
                "CREATE TABLE Objekt (SBGNummer LONG, SBGName TEXT(100));\n" +
                "INSERT INTO Objekt VALUES (12, 'Maier GmbH');\n" +
                "CREATE TABLE AUFKostenstellen (Nummer TEXT(10));",
            [ClassEinstellungen.kDB_PER] =
                "CREATE TABLE Personal (Nummer LONG, ADRName TEXT(100), Geburtsdatum DATETIME, Eintrittsdatum DATETIME, Austrittsdatum DATETIME, Bewertungsfaktor DOUBLE, LetzteÄnderung DATETIME, BDENummer TEXT(10));\n" +
                "INSERT INTO Personal VALUES (7, 'Huber', #05/17/1980#, #04/01/2010#, NULL, 125, #01/02/2024#, 'B7');\n" +
                "INSERT INTO Personal VALUES (8, 'Ohne BDE', NULL, NULL, NULL, 100, NULL, NULL);"
        };

        public DallaBexImportTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
            // Each test starts from a new, empty target database.
            fixture.doNeueDatenbank();
        }

        [Fact]
        public void DallaBex_Import_uebernimmt_Stammdaten_und_Stunden()
        {
            ClassDallaBexLib dallaBexLib = new ClassDallaBexLib();
            // If the import fails, the assertion message shows the import's error log.
            Assert.True(myImport(dallaBexLib, null), string.Join("\n", dallaBexLib.doGetErrLog()));

            Assert.Equal(new[] { "0 unprod. Abwesend", "1 administr. Tätigkeiten", "2 unprod. Anwesend", "3 prod. Auftragbezogen", "99 diverse" },
                myZeilen("SELECT GrpNr, GrpBez FROM TGrp ORDER BY GrpNr"));
            // K016 fällt mit H16 auf dieselbe Nummer und entfällt, M500 ist keine K/H-Kostenstelle
            Assert.Equal(new[] { "1 (H16) Krank 0", "1020 (K020) Montage 3" }, myZeilen("SELECT KstNr, KstBez, KstGrp FROM TKst ORDER BY KstNr"));
            Assert.Equal(new[] { "0 Firmennamen,", "4711 Maier GmbH München Sehr geehrte Damen und Herren Stammkunde" },
                myZeilen("SELECT KndNr, KndNNm, KndOrt, KndBAnr, KndBmk FROM TKnd ORDER BY KndNr"));
            // AftNr joins object and order number as 12-3. The target of 15 is 10 + 5, with the
            // null third time left out, and the wage-order flag becomes 1.
            Assert.Equal(new[] { "0 0 Unproduktive Zeiten 0 0", "12-3 4711 Dach decken 15 1" }, myZeilen("SELECT AftNr, AftKndNr, AftBz, AftSSt, AftStL FROM TAft ORDER BY AftNr"));
            // Zeitkarten ohne Auftrag entfallen; 020 wird K020, 16 wird H16
            Assert.Equal(new[] { "7 12-3 1020 8 10 04.03.2024 00:00:00", "7 12-3 1 7,5 7,5 05.03.2024 00:00:00" },
                myZeilen("SELECT HZtMaNr, DZtAftNr, DZtKstNr, DZtStd, DZtStdB, HZtDt FROM StdZtl ORDER BY HZtDt"));
            // Only employee 7 is imported: factor 125 becomes 1.25, weekly hours are 40, and
            // employee 8 does not appear.
            Assert.Equal(new[] { "7 Huber 1,25 40 01.04.2010 00:00:00" }, myZeilen("SELECT MaNr, MaNNm, MaFkt, MaWAZ, MaEinDt FROM TMa"));
        }

        [Fact]
        public void DallaBex_Import_bricht_bei_fehlender_Zeitkarten_Tabelle_ab()
        {
            ClassDallaBexLib dallaBexLib = new ClassDallaBexLib();
            // The table is dropped after the scripts run, so the file exists but the time-card
            // read fails.
            Assert.False(myImport(dallaBexLib, "DROP TABLE [@VERBZeitkarten]"));

            Assert.Contains(dallaBexLib.doGetErrLog(), s => s.Contains("@VERBZeitkarten"));
            // die Schritte vor den Stunden bleiben übernommen, Mitarbeiter werden nicht mehr geladen
            Assert.Equal(new[] { "0", "12-3" }, myZeilen("SELECT AftNr FROM TAft ORDER BY AftNr"));
            Assert.Empty(myZeilen("SELECT MaNr FROM TMa"));
        }

        /// <summary>
        /// Legt die DallaBex-Datenbanken und Dallabex-ini.xml an (strAenderungMzk läuft danach auf
        /// MZK.MDB) und importiert wie ImportDallaBex: Verbindung testen, ini lesen, importieren.
        /// </summary>
        private bool myImport(ClassDallaBexLib dallaBexLib, string strAenderungMzk)
        {
            // A random subfolder keeps each call's database files apart.
            string strOrdner = Path.Combine(fixture.Ordner, Path.GetRandomFileName());
            Directory.CreateDirectory(strOrdner);
            ClassEinstellungen einstellungen = new ClassEinstellungen();
            List<ClassEinstellungen.s_db_datei> listDateien = einstellungen.doGetEmptyFileList();
            // Each entry gets a full path in the new folder, an empty file is written and its
            // script is run there, and the changed entry is stored back into the list.
            for (int i = 0; i < listDateien.Count; i++)
            {
                ClassEinstellungen.s_db_datei datei = listDateien[i];
                datei.strPathAndDbName = Path.Combine(strOrdner, datei.strDbName);
                File.WriteAllBytes(datei.strPathAndDbName, new byte[0]);
                DatenbankFixture.doAusfuehren(datei.strPathAndDbName, dictQuellen[datei.strDbName]);
                listDateien[i] = datei;
            }
            if (strAenderungMzk != null)
            {
                // The extra statement gets its closing semicolon here, to match the scripts'
                // format.
                DatenbankFixture.doAusfuehren(Path.Combine(strOrdner, ClassEinstellungen.kDB_MZK), strAenderungMzk + ";");
            }
            Assert.True(einstellungen.doCreateIni(ref listDateien));

            // The connection test runs against the target database; on failure, its error log
            // becomes the assertion message.
            Assert.True(einstellungen.doVerbindungTesten(ClassStaticDB.doGetDbDatei()), string.Join("\n", einstellungen.doGetErrLog()));
            // Reading the settings file back checks the round trip and the number of databases it
            // lists.
            Assert.True(einstellungen.doReadIni(out listDateien) && einstellungen.isAnzahlDatenbankenOK(listDateien.Count));
            List<ClassEinstellungen.s_tabelle_in_db> listTabellen = einstellungen.doGetMdb2Tab();
            // Connections are closed before the import runs.
            ClassStaticDB.closeAllConnections();
            return dallaBexLib.doImport(ClassStaticDB.doGetDbDatei(), ref listDateien, ref listTabellen);
        }

        private List<string> myZeilen(string strSql)
        {
            // Opens its own Jet connection to the target file, separate from ClassStaticDB.
            using (OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fixture.DbDatei))
            {
                con.Open();
                DataTable dt = new gh_lib.ClassMyLib().doFillDataTable(con, strSql);
                // Null and blank values are dropped and the rest are joined by single spaces;
                // dates and decimals print in the current culture, as in "7,5".
                return dt.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Where(o => o != System.DBNull.Value && o.ToString().Trim() != ""))).ToList();
            }
        }
    }
}
