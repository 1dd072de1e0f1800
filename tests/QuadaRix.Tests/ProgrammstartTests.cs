/*
 * Runs the start-up path step by step: finding the ini and the database, the single-instance
 * mutex, version checks and upgrades, and test access on a copy of the test database. Each test
 * gets a fresh, fully upgraded main database and an empty message list. myMitIni swaps in a
 * modified ini and reinitialises ClassStaticDB, restoring the original in finally. Tests that
 * remove the file or change the version also put things back in finally, because later tests share
 * the same folder and static state.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using gh_lib;
using QuadaRix.Container;
using QuadaRix.db;
using QuadaRix.SQL;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Programmstart (MainWindow.myInit): ini-Datei, Datenbankdatei, eine Instanz, Prüfung und
    /// Umstellung der Datenbankversion; Test-Zugang mit der Testdatenbank (LoginWindow).
    /// </summary>
    [Collection("Datenbank")]
    public class ProgrammstartTests
    {
        private readonly DatenbankFixture fixture;

        public ProgrammstartTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
            fixture.doNeueDatenbank();
            MessageBox.Meldungen.Clear();
        }

        private static DataTable myLesen(string strSql)
        {
            // Uses the main connection and closes it again after each query.
            DataTable dt = new ClassMyLib().doFillDataTable(ClassStaticDB.getConnection(), strSql);
            ClassStaticDB.closeConnection();
            return dt;
        }

        [Fact]
        public void Programmstart_findet_ini_und_Datenbank_und_laesst_eine_Instanz_zu()
        {
            ClassEinstellungen einstellungen = new ClassEinstellungen();
            Assert.True(einstellungen.doIniExists(out string strIni));
            // The ini is found in the fixture folder, which is the current directory.
            Assert.Equal(Path.Combine(fixture.Ordner, "Zeitwirtschaft-ini.xml"), strIni);
            Assert.True(einstellungen.doAreDbNamesValid());
            Assert.True(einstellungen.doDbFileExist());
            Assert.True(einstellungen.doVerifyDbPath());
            Assert.Equal(fixture.DbDatei, ClassStaticDB.doGetDbDatei());

            // MainWindow.myChkMutex
            string strMutex = "{973D60EF-0AAF-4B23-8774-DD3EE66452E8}";
            // The first call takes the mutex and returns an empty string; the second one, made
            // while it is still held, returns a non-empty one.
            Assert.Equal(string.Empty, new ClassMyLib().myMutex(strMutex));
            Assert.NotEmpty(new ClassMyLib().myMutex(strMutex));

            // MainWindow.myAlterTabelleTAft: die Datenbank steht schon auf DB_V6
            Assert.True(new ClassCheckAndSetNewDbVersion().doChkAndUpdateDbVersion());
            Assert.Empty(MessageBox.Meldungen);
        }

        [Fact]
        public void Startfenster_und_Startseite_liegen_wo_das_Programm_sie_sucht()
        {
            // App.xaml: StartupUri="MainWindow.xaml" gilt relativ zur Wurzel der Ressourcen
            Assembly programm = typeof(ClassStaticDB).Assembly;
            // WPF compiles XAML into the assembly's g.resources as lower-case .baml names relative
            // to the project root.
            using (Stream st = programm.GetManifestResourceStream("QuadaRix.g.resources"))
            using (System.Resources.ResourceReader reader = new System.Resources.ResourceReader(st))
            {
                System.Collections.IDictionaryEnumerator e = reader.GetEnumerator();
                System.Collections.Generic.List<string> lNamen = new System.Collections.Generic.List<string>();
                while (e.MoveNext()) lNamen.Add((string)e.Key);
                Assert.Contains("mainwindow.baml", lNamen);
                Assert.Contains("pages/pagestart.baml", lNamen);
            }
            // PageStart.myLoadStartPage ohne Internet
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(programm.Location), "gh_start.html")));
        }

        [Fact]
        public void Programmstart_ohne_Datenbankdatei_verlangt_neue_Namen()
        {
            // Closed first so the file is not locked while it is moved.
            ClassStaticDB.closeAllConnections();
            File.Move(fixture.DbDatei, fixture.DbDatei + ".weg");
            try
            {
                ClassEinstellungen einstellungen = new ClassEinstellungen();
                // The names are valid but the file is missing, so getConnection returns null.
                Assert.True(einstellungen.doAreDbNamesValid());
                Assert.False(einstellungen.doDbFileExist());
                Assert.Null(ClassStaticDB.getConnection());
            }
            finally
            {
                File.Move(fixture.DbDatei + ".weg", fixture.DbDatei);
            }
        }

        /// <summary>
        /// liest eine geänderte ini-Datei wie der Programmstart (statischer Konstruktor von
        /// ClassStaticDB) und stellt danach die des Tests wieder her
        /// </summary>
        private void myMitIni(Func<string, string> aendern, Action pruefen)
        {
            string strIni = Path.Combine(fixture.Ordner, "Zeitwirtschaft-ini.xml");
            string strIniVorher = File.ReadAllText(strIni);
            try
            {
                // The changed ini is written, then ClassStaticDB is closed and reinitialised so it
                // reads the file again.
                File.WriteAllText(strIni, aendern(strIniVorher));
                ClassStaticDB.closeAllConnections();
                ClassStaticDB.doInitDbCntAndConnect();
                pruefen();
            }
            finally
            {
                File.WriteAllText(strIni, strIniVorher);
                // Reinitialised again so later tests use the fixture's ini.
                ClassStaticDB.doInitDbCntAndConnect();
            }
        }

        [Fact]
        public void Ini_Dateinamen_gelten_im_Datenbankordner()
        {
            string strDaten = Path.Combine(fixture.Ordner, "daten");
            // so schreibt ClassEinstellungen.doWriteIni: Ordner und reine Dateinamen
            myMitIni(str => str.Replace("<db_testdatenbank>" + fixture.Ordner + Path.DirectorySeparatorChar, "<db_testdatenbank>")
                .Replace("<db_pfad>" + fixture.Ordner, "<db_pfad>" + strDaten), () =>
            {
                Assert.Equal(Path.Combine(strDaten, DatenbankFixture.kDB), ClassStaticDB.doGetDbDatei());
                Assert.Equal(Path.Combine(strDaten, DatenbankFixture.kDB_PLZ), ClassStaticDB.doGetDbPlzDatei());
                Assert.Equal(Path.Combine(strDaten, DatenbankFixture.kDB_TEST), ClassStaticDB.doGetTestDatenbank());
            });
        }

        [Fact]
        public void Ini_ohne_Datenbankname_fuehrt_zu_den_Einstellungen()
        {
            // Empties db_dateiname; the message appears as its text followed by " | QuadaRix".
            myMitIni(str => str.Replace("<db_dateiname>" + DatenbankFixture.kDB + "<", "<db_dateiname><"), () =>
            {
                Assert.Contains("Name Access-Tabelle fehlt in der Zeitwirtschaft-ini.xml | QuadaRix", MessageBox.Meldungen);
                // MainWindow.myInit: ungültige Namen öffnen PageEinstellungen statt der Startseite
                Assert.False(new ClassEinstellungen().doAreDbNamesValid());
            });
        }

        /// <summary>ClassAlterDatabase.myChkDbVersion: ist AftNr schon Text (V1), gibt es HauptAftNr (V2)?</summary>
        private static bool[] myPruefeAuftragskatalog()
        {
            // The method's one by-ref argument is read back from arrArgs after Invoke, so the
            // result is the return value followed by that argument.
            object[] arrArgs = { false };
            object b = typeof(ClassAlterDatabase).GetMethod("myChkDbVersion", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new ClassAlterDatabase(), arrArgs);
            return new[] { (bool)b, (bool)arrArgs[0] };
        }

        [Fact]
        public void Umstellung_erkennt_den_alten_Auftragskatalog()
        {
            Assert.Equal(new[] { true, true }, myPruefeAuftragskatalog());
            // The schema before any upgrade gives false for both, and finally restores an upgraded
            // database.
            fixture.doNeueDatenbank(false);
            try
            {
                Assert.Equal(new[] { false, false }, myPruefeAuftragskatalog());
            }
            finally
            {
                fixture.doNeueDatenbank();
            }
        }

        [Fact]
        public void Umstellung_bis_V6_legt_Tabellen_und_Spalten_an()
        {
            Assert.Equal(Class_Sql_Berechtigung.kDB_VERSION_6, new ClassBerechtigung().getDB_Version());
            var neueSpalten = new (string, string[])[]
            {
                ("TAft", new[] { "AftAbgBericht", "AenderungAm", "HauptAftNr", "JuengsteStdZtlDatum" }),
                ("TUnterAft", new[] { "AftNr", "HauptAftNr", "JuengsteStdZtlDatum" }),
                ("TOberAuftrag", new[] { "OberAftNr", "AftKndNr" }),
                ("TOberAuftragDtl", new[] { "OberAftNr", "AftNr" }),
                ("TStdZtlD", new[] { "AenderungAm" }),
                ("Kontakte", new[] { "Email1Address", "KndNr" }),
                ("StdZtl", new[] { "AenderungAm", "DZtabgerufen", "DZtNameErfasser", "DZtneu", "HZtDtVon", "HZtDtBis" }),
                ("StdWeb", new[] { "HZtMaNr", "DZtAftNr", "WindowsBenutzer", "Status", "HZtDtVon", "HZtDtBis" }),
                ("WebLizenz", new[] { "KndNr", "DBName" }),
                ("TMa", new[] { "MaMailadrHandwerker", "MaWebBenutzer", "MaWebPw", "MaWebAdminKz" }),
                ("TGrp", new[] { "DZtabgerufen" }),
                ("TKst", new[] { "DZtabgerufen" }),
            };
            foreach ((string strTabelle, string[] arrSpalten) in neueSpalten)
            {
                // "where 1=2" returns no rows but the full column set of the table.
                DataColumnCollection spalten = myLesen("select * from " + strTabelle + " where 1=2").Columns;
                Assert.All(arrSpalten, s => Assert.True(spalten.Contains(s), strTabelle + "." + s));
            }
            // V1: Auftragsnummern sind Text, das Abrechnungsdatum für Berichte kommt aus AftAbg;
            // V2: jeder vorhandene Auftrag ist sein eigener Hauptauftrag
            DataRow row = myLesen("select AftNr, HauptAftNr, AftAbgBericht from TAft").Rows[0];
            Assert.Equal(new object[] { "0", "0", ClassTool.doGetEmptyDate() }, row.ItemArray);
            Assert.Equal(typeof(string), myLesen("select DZtAftNr from StdZtl").Columns[0].DataType);
        }

        [Fact]
        public void Unbekannte_oder_falsch_eingetragene_Datenbankversion_startet_nicht()
        {
            // eine unbekannte Version beendet das Programm (doKillApplication): sie ist keine der Liste
            new ClassBerechtigung().setDB_Version("DB_V7");
            Assert.DoesNotContain(new ClassBerechtigung().getDB_Version(), Class_Sql_Berechtigung.list_DB_VERSIONS);

            // DB_V5 eingetragen, die Spalten von V6 sind schon da: der Schritt scheitert, nichts wird geändert
            new ClassBerechtigung().setDB_Version(Class_Sql_Berechtigung.kDB_VERSION_5);
            try
            {
                Assert.False(new ClassCheckAndSetNewDbVersion().doChkAndUpdateDbVersion());
                Assert.Contains(new ClassFm().myGetMsg(ClassFm.enumMsg.DatenbankManuellAnpassen) + " | Unerwarteter Fehler", MessageBox.Meldungen);
                Assert.Equal(Class_Sql_Berechtigung.kDB_VERSION_5, new ClassBerechtigung().getDB_Version());
            }
            finally
            {
                new ClassBerechtigung().setDB_Version(Class_Sql_Berechtigung.kDB_VERSION_6);
            }
        }

        [Fact]
        public void Test_Zugang_arbeitet_auf_einer_Kopie_der_Testdatenbank()
        {
            ClassStaticDB.closeAllConnections();
            // LoginWindow.cbTestZugang_Checked
            Assert.True(new ClassTestDbManager().doCreateTempDb());
            try
            {
                ClassStaticStatusTestDb.BTestDatenbank_aktiv = true;
                // Jet date literals are #MM/dd/yyyy#; one row goes into each of TMa, StdZtl and
                // TStdZtlH.
                DatenbankFixture.doAusfuehren(ClassStaticStatusTestDb.StrTestTempDb,
                    "INSERT INTO TMa (MaNr, MaNNm, MaGebDt, MaEinDt, MaAusDt, MaÄndDt) VALUES (1, 'Test', #01/15/1990#, #03/01/2020#, NULL, #03/01/2020#);\n" +
                    "INSERT INTO StdZtl (HZtMaNr, DZtAftNr, DZtKstNr, DZtStd, DZtStdB, HZtDt, AenderungAm) VALUES (1, '0', 1, 8, 8, #03/02/2020#, #03/02/2020#);\n" +
                    "INSERT INTO TStdZtlH (HZtMaNr, HZtDt, DatumDerAnlage) VALUES (1, #03/02/2020#, #03/02/2020#);\n");
                Assert.True(new ClassBerechtigung().istWartungJa());
                // The mail address is written to the copy only; the end of the test shows the main
                // database stays empty.
                new ClassMandant().mySetMailAdresse("testdb@quadarix-demo.example");
                // MainWindow.frameMainWindow_Loaded: die Daten der Testdatenbank rücken an heute heran
                ClassTestDbManager.doTestdatenbankAktualisieren(new ClassBerechtigung().myGetAnzMonateBis2021());

                // Every date moves forward by iMonate months; with iMonate 12, an entry date of 1
                // March 2020 becomes 1 March 2021.
                int iMonate = ClassTool.GetMonthDifference(new DateTime(2021, 1, 1), DateTime.Now) + 1;
                Assert.Equal(new DateTime(2020, 3, 1).AddMonths(iMonate), myLesen("select MaEinDt from TMa").Rows[0][0]);
                Assert.Equal(new DateTime(2020, 3, 2).AddMonths(iMonate), myLesen("select HZtDt from StdZtl").Rows[0][0]);
                Assert.Equal(new DateTime(2020, 3, 2).AddMonths(iMonate), myLesen("select HZtDt from TStdZtlH").Rows[0][0]);
                // The open connection points at the temporary copy, not the main database.
                Assert.Equal(ClassStaticStatusTestDb.StrTestTempDb, ClassStaticDB.getConnection().DataSource);
                ClassStaticDB.closeConnection();
            }
            finally
            {
                ClassStaticDB.closeAllConnections();
                ClassStaticStatusTestDb.BTestDatenbank_aktiv = false;
                ClassStaticStatusTestDb.doDeleteTestTempDb();
            }
            // The copy is deleted, and the main database has neither the mail address nor any TMa
            // rows.
            Assert.False(File.Exists(ClassStaticStatusTestDb.StrTestTempDb));
            // die eigene Datenbank bleibt unberührt
            Assert.Equal(string.Empty, new ClassMandant().myGetMailAdresse());
            Assert.Empty(myLesen("select * from TMa").Rows);
        }
    }
}
