/*
 * Tests backup and restore end to end against the fixture's main database: a local backup into the
 * configured folder, a restore from such a file, upload to and download from the FTP folder given
 * by Umgebung, an encryption round trip, and the reminder interval. Each test starts from a fresh
 * database holding two TGrp rows, and success is checked by reading TGrp back through myGruppen.
 * FTP workers run synchronously through myFtpWorker. MessageBox.Antwort presets the answer to any
 * question, and MessageBox.Meldungen collects the shown messages as "text | title". Dispose resets
 * the backup folder setting and removes this company's folder on the server side.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows;
using QuadaRix.Datensicherung;
using QuadaRix.db;
using QuadaRix.Model;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Lokale Sicherung und Rücksicherung, Sicherung auf den FTP-Server und zurück, die Erinnerung
    /// an die Sicherung beim Beenden.
    /// </summary>
    [Collection("Datenbank")]
    public class DatensicherungTests : IDisposable
    {
        /// <summary>
        /// The myGruppen result for the two rows the constructor inserts: number, a space, then the
        /// name, ordered by GrpNr.
        /// </summary>
        private static readonly string[] kGruppen = { "1 Maler", "2 Lackierer" };
        private readonly DatenbankFixture fixture;
        private readonly string strOrdner;
        private readonly string strDb;

        public DatensicherungTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for every test, so each test gets its own freshly
            // upgraded database.
            fixture.doNeueDatenbank();
            // The user name Admin becomes part of the backup file name checked in the first test.
            new Application().Properties["username"] = "Admin";
            strDb = ClassStaticDB.doGetDbDatei();
            strOrdner = Path.Combine(fixture.Ordner, "Sicherung");
            // Backups go into a Sicherung subfolder of the fixture folder.
            ClassSettings.doSetValue(ClassSettings.enumSetting.OrdnerDatensicherung, strOrdner);
            // Each statement ends in ";\n", so doAusfuehren runs them one at a time.
            DatenbankFixture.doAusfuehren(strDb, "UPDATE TKnd SET KndNNm = 'Sicherung Testbetrieb' WHERE KndNr = 0;\n" +
                "INSERT INTO TGrp (GrpNr, GrpBez, GrpBsch) VALUES (1, 'Maler', 'M');\nINSERT INTO TGrp (GrpNr, GrpBez, GrpBsch) VALUES (2, 'Lackierer', 'L');");
            // Cleared so assertions only see messages from this test.
            MessageBox.Meldungen.Clear();
        }

        public void Dispose()
        {
            // Reset so that a Yes preset by one test cannot answer questions in a later one.
            MessageBox.Antwort = MessageBoxResult.None;
            // One test points this setting at an unusable path; the correct folder is restored
            // here.
            ClassSettings.doSetValue(ClassSettings.enumSetting.OrdnerDatensicherung, strOrdner);
            // Only this company's folder below the server root is removed, and the root itself
            // only when nothing else is left in it.
            string strServer = Path.Combine(Umgebung.kFTP_ORDNER, ClassFTP.kMainPath);
            string strMandant = Path.Combine(strServer, new ClassMandant().myGet_FTP_Folder());
            if (Directory.Exists(strMandant))
            {
                Directory.Delete(strMandant, true);
            }
            if (Directory.Exists(strServer) && !Directory.EnumerateFileSystemEntries(strServer).Any())
            {
                Directory.Delete(strServer);
            }
        }

        [Fact]
        public void Lokale_Sicherung_legt_die_Datenbank_im_Sicherungsordner_ab()
        {
            string strSicherung = new ClassDatensicherung(strDb).doSaveAndCompactDatabase();

            Assert.Equal(strOrdner, Path.GetDirectoryName(strSicherung));
            // Expected form: Zeitwirtschaft-Admin-, today as yyyyMMdd, a dash, one or more digits,
            // then -V60-08.mdb, with the file placed directly in strOrdner.
            Assert.Matches(@"^Zeitwirtschaft-Admin-" + DateTime.Now.ToString("yyyyMMdd") + @"-\d+-V60-08\.mdb$", Path.GetFileName(strSicherung));
            // The backup holds both rows and the original still has them, so saving and compacting
            // leaves the source intact.
            Assert.Equal(kGruppen, myGruppen(strSicherung));
            Assert.Equal(kGruppen, myGruppen(strDb));
        }

        [Fact]
        public void Lokale_Ruecksicherung_bringt_die_gesicherten_Zeilen_zurueck()
        {
            string strSicherung = new ClassDatensicherung(strDb).doSaveAndCompactDatabase();
            // Emptying TGrp makes the restore visible.
            DatenbankFixture.doAusfuehren(strDb, "DELETE FROM TGrp;");

            // wie doRestoreDatabaseDlg nach der Dateiauswahl
            string strMdb = new ClassConvertFileType(strSicherung).doConvertToMdb();
            // doRestoreDatabase returns the path of the database it restored into.
            Assert.Equal(strDb, new ClassDatensicherung(strDb).doRestoreDatabase(strMdb));

            Assert.Equal(kGruppen, myGruppen(strDb));
        }

        [Fact]
        public void Sicherung_auf_dem_Server_wird_gelistet_und_von_dort_zurueckgeholt()
        {
            // An old date, so the following assertion proves that this worker run set
            // LetzteSicherungAm to today.
            Properties.Settings.Default.LetzteSicherungAm = "01.01.2020";
            myFtpWorker(new ClassFTPWorker(false));
            Assert.Equal(DateTime.Now.ToShortDateString(), ClassSettings.doGetValue(ClassSettings.enumSetting.LetzteSicherungAm));
            // The rows and the local backup folder are both removed, so the data can only come
            // back from the server.
            DatenbankFixture.doAusfuehren(strDb, "DELETE FROM TGrp;");
            Directory.Delete(strOrdner, true);

            // wie DbRestoreWindow: Liste vom Server, die angehakte Datei holen und aktivieren
            List<ClassDatensicherung.s_serverData> lServer = new ClassDatensicherung(strDb).doGetFilenamesOnServer();
            // Assert.Single requires exactly one listed file, the one just uploaded, zipped and
            // encrypted, with today's date in yyyy.MM.dd.
            EntityRestoreFiles datei = Assert.Single(ClassLoadRestoreFiles.LoadRestoreFileNames(ref lServer));
            Assert.EndsWith(".mdb.zip.crypto", datei.FileToRestore);
            Assert.Equal(DateTime.Now.ToString("yyyy.MM.dd"), datei.DateiDatum);
            // Yes answers the question the download asks before it replaces the database.
            MessageBox.Antwort = MessageBoxResult.Yes;
            myFtpWorker(new ClassFTPWorker(ClassFTPWorker.enuUploadFlag.Download, new List<string> { datei.FileToRestore }));

            Assert.Equal(kGruppen, myGruppen(strDb));
        }

        [Fact]
        public void Verschluesselte_Sicherung_laesst_sich_spaeter_wieder_entschluesseln()
        {
            string strZip = Path.Combine(fixture.Ordner, "Zeitwirtschaft.mdb.zip");
            List<string> lDateien = new List<string> { strDb };
            // Both arguments are passed by ref.
            new ClassZipFiles().doZipFile(ref lDateien, ref strZip);
            Assert.True(new Crypto.ClassCrypto().doVerschluesseln(strZip, out string strCrypto));

            // eine neue Instanz wie bei der Rücksicherung
            new Crypto.ClassCrypto().doEntschluesseln(strCrypto, out string strKlar);
            // Read now because the decrypted file is deleted before the final comparison.
            byte[] bKlar = File.ReadAllBytes(strKlar);

            // wie doRestoreDatabaseDlg mit der verschlüsselten Sicherung aus dem Sicherungsordner:
            // die gewählte Datei bleibt, entpackt wird im Temp-Ordner
            Directory.CreateDirectory(strOrdner);
            string strGewaehlt = Path.Combine(strOrdner, Path.GetFileName(strCrypto));
            File.Copy(strCrypto, strGewaehlt);
            string strMdb = new ClassConvertFileType(strGewaehlt).doConvertToMdb();
            // The chosen file is the only entry left in the folder, so the conversion put its
            // unpacked files elsewhere.
            Assert.Equal(new[] { strGewaehlt }, Directory.GetFiles(strOrdner));
            Assert.Equal(kGruppen, myGruppen(strMdb));
            File.Delete(strMdb);
            File.Delete(strCrypto);
            File.Delete(strKlar);
            // Byte equality shows that decryption restores the zip exactly.
            Assert.Equal(File.ReadAllBytes(strZip), bKlar);
        }

        [Fact]
        public void Rueckholen_einer_Datei_die_nicht_auf_dem_Server_liegt_laesst_die_Datenbank_stehen()
        {
            MessageBox.Antwort = MessageBoxResult.Yes;
            // The name follows the backup pattern but was never uploaded.
            myFtpWorker(new ClassFTPWorker(ClassFTPWorker.enuUploadFlag.Download, new List<string> { "Zeitwirtschaft-Admin-20200101-1-V60-08.mdb.zip.crypto" }));

            // The worker reports an error titled Rücksicherung FTP, never asks the Frage question,
            // and TGrp is left as it was.
            Assert.Contains(MessageBox.Meldungen, strMsg => strMsg.EndsWith(" | Rücksicherung FTP"));
            Assert.DoesNotContain(MessageBox.Meldungen, strMsg => strMsg.EndsWith(" | Frage"));
            Assert.Equal(kGruppen, myGruppen(strDb));
        }

        [Fact]
        public void Ohne_erreichbaren_Sicherungsordner_wird_nicht_gesichert()
        {
            // An ordinary file is used as a folder component, so a backup folder below it cannot
            // be created, and ThrowsAny accepts IOException or any subclass.
            string strKeinOrdner = Path.Combine(fixture.Ordner, "Sicherung.txt");
            File.WriteAllText(strKeinOrdner, string.Empty);
            ClassSettings.doSetValue(ClassSettings.enumSetting.OrdnerDatensicherung, Path.Combine(strKeinOrdner, "Sicherung"));

            Assert.ThrowsAny<IOException>(() => new ClassDatensicherung(strDb).doSaveAndCompactDatabase());
            // The failed backup leaves the database unchanged.
            Assert.Equal(kGruppen, myGruppen(strDb));
        }

        [Theory]
        [InlineData(7, true)]
        [InlineData(6, false)]
        [InlineData(null, false)]
        public void Erinnerung_an_die_Sicherung_kommt_erst_nach_dem_Intervall(int? iTageHer, bool bRatsam)
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.SicherungsIntervall, "7");
            // Written straight into Properties.Settings and read back through ClassSettings. With
            // an interval of 7: 7 days ago gives true, 6 days gives false, and no entry gives
            // false.
            Properties.Settings.Default.LetzteSicherungAm = iTageHer == null ? string.Empty : DateTime.Today.AddDays(-iTageHer.Value).ToShortDateString();

            Assert.Equal(bRatsam, new ClassIntervallDatensicherung().istSicherungRatsam());
            // nie gesichert: heute gilt als letzte Sicherung, die erste Erinnerung kommt nach dem Intervall
            Assert.Equal(DateTime.Today.AddDays(-(iTageHer ?? 0)).ToShortDateString(), ClassSettings.doGetValue(ClassSettings.enumSetting.LetzteSicherungAm));
        }

        /// <summary>
        /// Wie MainWindow.myFtpWorkerMethodStart, nur ohne eigenen Thread und Fortschrittsfenster.
        /// </summary>
        private static void myFtpWorker(ClassFTPWorker worker)
        {
            bool bFertig = false;
            // WorkerMethod runs on this thread, so the flag is final once it returns. Requiring it
            // to be true means the worker signals completion even when the download fails.
            worker.OnWorkerComplete += strMsg => bFertig = true;
            worker.WorkerMethod();
            Assert.True(bFertig);
        }

        private static List<string> myGruppen(string strDatei)
        {
            List<string> lGruppen = new List<string>();
            // A separate Jet connection outside ClassStaticDB, so any file can be read, including
            // backups and converted copies.
            using (OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strDatei))
            {
                con.Open();
                using (OleDbDataReader reader = new OleDbCommand("SELECT GrpNr, GrpBez FROM TGrp ORDER BY GrpNr", con).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Concatenating the two columns gives entries such as "1 Maler".
                        lGruppen.Add(reader[0] + " " + reader[1]);
                    }
                }
            }
            return lGruppen;
        }
    }
}
