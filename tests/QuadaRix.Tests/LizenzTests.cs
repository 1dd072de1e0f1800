/*
 * Tests license handling: the start-up check without a key, the trial license and its six-month
 * expiry, a key that does not match the database, the license worker that fetches a license XML
 * file from the FTP folder, and the license lines of the info list. Each test gets a fresh main
 * database. Tests that switch to the test database through myTestZugang rely on Dispose to switch
 * back and delete the temporary copy. Dates are compared as de-DE ToShortDateString values or
 * written as yyyyMMdd numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using QuadaRix.Container;
using QuadaRix.db;
using QuadaRix.Info;
using QuadaRix.SQL;
using Xunit;
using static QuadaRix.Container.ClassLizenzVerwaltung;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Lizenzprüfung beim Start, Probelizenz, Lizenz-Worker und die Lizenzzeilen der Info.
    /// Der Schlüssel selbst wird nie erzeugt: die Prüfung lehnt jeden ab.
    /// </summary>
    [Collection("Datenbank")]
    public class LizenzTests : IDisposable
    {
        private readonly DatenbankFixture fixture;

        public LizenzTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
            fixture.doNeueDatenbank();
        }

        public void Dispose()
        {
            ClassStaticDB.closeAllConnections();
            // The flag is cleared before the temporary copy is deleted, so later tests open the
            // main database again. The license folder on the server side is removed as well.
            ClassStaticStatusTestDb.BTestDatenbank_aktiv = false;
            ClassStaticStatusTestDb.doDeleteTestTempDb();
            string strOrdner = Path.Combine(Umgebung.kFTP_ORDNER, drarorel.ClassFTP.strMainServerPath);
            if (Directory.Exists(strOrdner))
            {
                Directory.Delete(strOrdner, true);
            }
        }

        [Fact]
        public void Ohne_Schluessel_wird_die_Probelizenz_angeboten_und_gilt_dann_sechs_Monate()
        {
            ClassLizenzVerwaltung liz = new ClassLizenzVerwaltung();
            // A fresh database without a key offers a license or a trial and gives no message.
            Assert.Equal(enumLizenzInfo.enuLizenzOderProbeAnfordern, liz.doLizenzCheck(out string strMsg));
            Assert.Empty(strMsg);

            // wie LizenzWindow.btnProbe_Click: erst die eigenen Firmendaten, dann der Beginn der Probe
            ClassMandant mandant = new ClassMandant();
            Class_Sql_Kunde.s_satz satz = mandant.myGetCurrentRecord();
            satz.StrKndNNm = "Malerbetrieb Probe";
            mandant.mySetKdData(ref satz);
            Assert.True(liz.setProbeLizenz());

            Assert.Equal(enumLizenzInfo.enuProbeLizenzOK, liz.doLizenzCheck(out strMsg));
            // Expected text is the company name, a newline, "Probelizenz gültig bis " and today
            // plus six months. AddMonths clamps to the month end, so a start on 31 August shows 28
            // or 29 February.
            Assert.Equal("Malerbetrieb Probe" + Environment.NewLine + "Probelizenz gültig bis "
                + DateTime.Today.AddMonths(6).ToShortDateString(), liz.doGetLizenzInfo());
        }

        [Fact]
        public void Eine_abgelaufene_Probelizenz_fordert_eine_Lizenz_an()
        {
            ClassLizenzVerwaltung liz = new ClassLizenzVerwaltung();
            myProbelizenzWieBeimStart(liz);
            // Sets Ben in every Rechte row to six months and one day ago as a yyyyMMdd number,
            // which is one day past the trial period.
            DatenbankFixture.doAusfuehren(fixture.DbDatei, "UPDATE Rechte SET Ben = " + DateTime.Today.AddMonths(-6).AddDays(-1).ToString("yyyyMMdd") + ";");

            Assert.Equal(enumLizenzInfo.enuLizenzAnfordern, liz.doLizenzCheck(out string strMsg));
            Assert.Equal(new ClassFm().myGetMsg(ClassFm.enumMsg.ProbeLizenz_abgelaufen), strMsg);
            // The expired trial also withdraws the right to restore from the server.
            Assert.False(new ClassBerechtigung().istRuecksicherungJa());
        }

        [Fact]
        public void Ein_Schluessel_der_nicht_zur_Datenbank_passt_wird_abgewiesen()
        {
            gh_liz.ClassRegistry registry = new gh_liz.ClassRegistry();
            // Any existing key is kept, then a well-formed key that does not match is written. In
            // finally it is deleted, and the old key is written back only if there was one.
            string strAlt = registry.doReadRegistryLizenz();
            registry.doWriteRegistryLizenz("AAAAA-BBBBB-CCCCC-DDDDD-EEEEE-FFFFF");
            try
            {
                // Reading back shows whether a key could be stored at all, and the expected result
                // branches on that.
                bool bGespeichert = registry.doReadRegistryLizenz().Length > 0;
                enumLizenzInfo eLizenz = new ClassLizenzVerwaltung().doLizenzCheck(out string strMsg);

                // ohne Registry (nicht Windows) bleibt kein Schlüssel stehen: dann wie ohne Schlüssel
                Assert.Equal(bGespeichert ? enumLizenzInfo.enuLizenzAnfordern : enumLizenzInfo.enuLizenzOderProbeAnfordern, eLizenz);
                Assert.Equal(bGespeichert ? new ClassFm().myGetMsg(ClassFm.enumMsg.Lizenz_passt_nicht_zur_DB) : string.Empty, strMsg);
            }
            finally
            {
                registry.doDeleteRegistryLizenz();
                if (strAlt.Length > 0)
                {
                    registry.doWriteRegistryLizenz(strAlt);
                }
            }
        }

        [Fact]
        public void Lizenz_Worker_laedt_die_Lizenzdatei_und_schreibt_sie_in_die_Berechtigung()
        {
            // The license file on the server is named after this key plus .xml.
            string strKey = ClassStaticStatusTestDb.kLIZENZ_KEY_TEST_DB;
            myLizenzDateiAufDenServer(strKey, "01.01.2026", DateTime.Today.AddYears(1).ToShortDateString());
            // The worker only fetches something when the open database has a key, as the next test
            // shows, so the test database copy is opened first.
            myTestZugang();

            // wie PageEinstellungen "Lizenz aktualisieren"
            Assert.True(new ClassLizenzWorker().doFtpLizenzData());

            ClassBerechtigung berechtigung = new ClassBerechtigung();
            Assert.Equal("01.01.2026", berechtigung.getKeyData(80001));
            Assert.Equal(DateTime.Today.AddYears(1).ToShortDateString(), berechtigung.getKeyData(80002));
            Assert.Equal("J", berechtigung.getKeyData(80005));
            Assert.Equal(3, berechtigung.myGetMaxAnzUser());
            Assert.Equal("4711", berechtigung.getKndNrBeiTalribex());
            // The downloaded file does not remain in the temp folder.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), strKey + ".xml")));
        }

        [Fact]
        public void Ohne_Lizenzdatei_auf_dem_Server_gilt_die_Lizenz_ab_gestern_als_abgelaufen()
        {
            // ohne Schlüssel wird gar nichts geholt und nichts zurückgesetzt
            Assert.False(new ClassLizenzWorker().doFtpLizenzData());
            // Without a key nothing is fetched, and the end date stays empty.
            Assert.Empty(new ClassBerechtigung().getKeyData(80002));

            myTestZugang();
            Assert.False(new ClassLizenzWorker().doFtpLizenzData());
            // With a key but no file on the server, the end date is set to yesterday.
            Assert.Equal(DateTime.Today.AddDays(-1).ToShortDateString(), new ClassBerechtigung().getKeyData(80002));
        }

        [Fact]
        public void Info_zeigt_Firma_und_die_Rechte_der_Probelizenz()
        {
            new System.Windows.Application().Properties["username"] = "Admin";
            myProbelizenzWieBeimStart(new ClassLizenzVerwaltung());

            List<ClassPC_Info.s_Pc_Info> lInfo = new ClassPC_Info().getPC_Info();
            // Returns the text of the first line whose name starts with the given prefix; First
            // throws if there is none.
            string myZeile(string strName) => lInfo.First(s => s.strInfoName.StartsWith(strName)).strInfoText;
            Assert.Equal("Firmennamen,", myZeile("Lizenz für Firma"));
            Assert.Equal("J", myZeile("Weiterentwicklungen"));
            Assert.Equal("J", myZeile("Rücksicherung vom Server"));
            Assert.Equal("DB_V6", myZeile("Datenbank-Version"));
        }

        /// <summary>
        /// Erst die Prüfung beim Start (sie legt den Benutzer Admin an), dann die Probelizenz aus dem LizenzWindow.
        /// </summary>
        private static void myProbelizenzWieBeimStart(ClassLizenzVerwaltung liz)
        {
            // The result is ignored, because only the side effects of the start-up check are
            // needed before the trial.
            liz.doLizenzCheck(out _);
            Assert.True(liz.setProbeLizenz());
        }

        /// <summary>
        /// Test-Zugang wie LoginWindow.cbTestZugang_Checked: Kopie der Testdatenbank, die dann offen ist.
        /// </summary>
        private static void myTestZugang()
        {
            // All connections are closed so the next getConnection uses the copy; the flag is set
            // only once the copy exists.
            ClassStaticDB.closeAllConnections();
            Assert.True(new ClassTestDbManager().doCreateTempDb());
            ClassStaticStatusTestDb.BTestDatenbank_aktiv = true;
        }

        /// <summary>
        /// Lizenzdatei im Format, das ClassLizenzWorker.myReadXml liest, über die Lizenzverwaltung
        /// (drarorel.ClassLizMan) in ihren Ordner auf dem FTP-Server.
        /// </summary>
        private void myLizenzDateiAufDenServer(string strKey, string strVon, string strBis)
        {
            // Flat name/value pairs, so the array length stays even.
            string[] aFelder = { "LizenzVon", strVon, "LizenzBis", strBis, "LizenzUpgrade", "J", "RueckSicherung", "J",
                "AnzBenutzer", "3", "EMail", "buero@malerbetrieb.example", "KndNr", "4711", "ServerName", Umgebung.kMYSQL_SERVER,
                "DatenbankName", Umgebung.kMYSQL_WEB_DB, "DatenbankBenutzer", Umgebung.kMYSQL_BENUTZER, "DatenbankPasswort", "",
                "MySqlAnzBenutzer", "2", "MySqlDBAngelegt", "1" };
            XElement lizenz = new XElement("Lizenz-Nr", new XAttribute("id", strKey));
            // Each even index becomes an element name and the next entry its text; for example
            // "LizenzVon" and strVon become a LizenzVon element holding strVon.
            for (int i = 0; i < aFelder.Length; i += 2)
            {
                lizenz.Add(new XElement(aFelder[i], aFelder[i + 1]));
            }
            string strQuelle = Path.Combine(fixture.Ordner, "Lizenzen");
            Directory.CreateDirectory(strQuelle);
            string strDatei = Path.Combine(strQuelle, strKey + ".xml");
            // The root is Lizenzen with one Lizenz-Nr child whose id attribute is the key.
            new XElement("Lizenzen", lizenz).Save(strDatei);
            new drarorel.ClassLizMan(strQuelle).doSaveOnServer(strDatei, out string strFehler);
            // An empty error text is taken as a successful upload.
            Assert.Empty(strFehler);
        }
    }
}
