/*
 * Shared xUnit collection fixture that builds one temporary working folder for every test class in
 * the Datenbank collection. It sets the culture to de-DE, makes the folder the current directory,
 * and writes an ini file that points there. It then builds the postcode and main Access databases
 * from SQL schema scripts through Jet OLE DB and copies the upgraded main database as the test
 * database. Tests call doNeueDatenbank for a fresh main database; it first runs pending finalizers
 * and closes every ClassStaticDB connection so the file can be replaced. The assembly attribute
 * turns off parallel runs because all tests share ClassStaticDB, the current directory and this
 * folder.
 */
using System;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using QuadaRix;
using QuadaRix.Container;
using QuadaRix.db;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuadaRix.Tests
{
    /// <summary>
    /// Legt in einem temporären Ordner die Datenbanken aus 003_QuadaRix/db und die
    /// Zeitwirtschaft-ini.xml an und macht ihn zum aktuellen Ordner, so dass ClassStaticDB
    /// sie öffnet. Die Tests laufen unter de-DE.
    /// </summary>
    public sealed class DatenbankFixture : IDisposable
    {
        /// <summary>
        /// Bare file names: the ini gives the main and postcode databases without a folder, but the
        /// test database with its full path.
        /// </summary>
        public const string kDB = "Zeitwirtschaft.mdb";
        public const string kDB_PLZ = "Postleitzahl.mdb";
        public const string kDB_TEST = "TestZwV2.mdb";

        /// <summary>
        /// Schema scripts are read from a db folder beside the test binaries, not from the
        /// temporary folder.
        /// </summary>
        public static readonly string strSchemaOrdner = Path.Combine(AppContext.BaseDirectory, "db");

        public string Ordner { get; }
        public string DbDatei => Path.Combine(Ordner, kDB);

        public DatenbankFixture()
        {
            // Both the defaults for new threads and the current thread are set, so date strings
            // the program writes and the tests compare, such as ToShortDateString results, use the
            // German format on every thread.
            CultureInfo de = new CultureInfo("de-DE");
            CultureInfo.DefaultThreadCurrentCulture = de;
            CultureInfo.DefaultThreadCurrentUICulture = de;
            Thread.CurrentThread.CurrentCulture = de;
            Thread.CurrentThread.CurrentUICulture = de;

            // The GUID in N format, 32 hex digits without hyphens, keeps each run's folder unique.
            Ordner = Path.Combine(Path.GetTempPath(), "zw-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Ordner);
            // This must happen before ClassStaticDB is first used in doNeueDatenbank, because the
            // ini it reads is written into this folder and not beside the test binaries.
            Environment.CurrentDirectory = Ordner;
            // Ordner is embedded literally in db_pfad and db_testdatenbank; ProgrammstartTests
            // rewrites these exact substrings, so a change to this layout breaks those
            // replacements.
            File.WriteAllText(Path.Combine(Ordner, "Zeitwirtschaft-ini.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<workstations>\n  <pc id=\"quadarix\">\n" +
                "    <db_pfad>" + Ordner + "</db_pfad>\n    <db_dateiname>" + kDB + "</db_dateiname>\n" +
                "    <db_testdatenbank>" + Path.Combine(Ordner, kDB_TEST) + "</db_testdatenbank>\n" +
                "    <db_plz>" + kDB_PLZ + "</db_plz>\n    <connection_string></connection_string>\n" +
                "    <odbc_connection_flag>N</odbc_connection_flag>\n  </pc>\n</workstations>\n");
            // The postcode database is built only here; doNeueDatenbank later replaces only the
            // main database.
            doErstelleDatenbank(Path.Combine(Ordner, kDB_PLZ), "Postleitzahl.sql");
            doNeueDatenbank();
            // The test database is copied once from the already upgraded main database, and later
            // doNeueDatenbank calls do not refresh it.
            File.Copy(DbDatei, Path.Combine(Ordner, kDB_TEST));
        }

        /// <summary>
        /// Ersetzt die Hauptdatenbank durch eine neue aus dem Schema und hebt sie, wie der
        /// Programmstart, auf die neueste Version.
        /// </summary>
        public void doNeueDatenbank(bool bAufNeuesteVersion = true)
        {
            // Finalizers run first so objects that still hold a connection give it back before the
            // file is deleted.
            doObjekteAbschliessen();
            ClassStaticDB.closeAllConnections();
            doErstelleDatenbank(DbDatei, "Zeitwirtschaft.sql");
            // Reconnects ClassStaticDB to the newly built file.
            ClassStaticDB.doInitDbCntAndConnect();
            // Passing false leaves the schema exactly as Zeitwirtschaft.sql creates it, which is
            // how the detection of the old layout is tested.
            if (bAufNeuesteVersion)
            {
                doUpdateAufNeuesteVersion();
            }
        }

        /// <summary>
        /// ClassOberAuftrag gibt seine Verbindung im Finalizer zurück (closeConnection); die
        /// ausstehenden Finalizer laufen hier, nicht später während eines anderen Tests.
        /// </summary>
        public static void doObjekteAbschliessen()
        {
            // The collection queues the finalizers of unreachable objects, and the wait blocks
            // until the finalizer thread has run them.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Die Umstellungen von ClassCheckAndSetNewDbVersion ohne deren Meldungsfenster:
        /// V1/V2 über die Schritte von ClassAlterDatabase, dann V3 bis V6.
        /// </summary>
        public static void doUpdateAufNeuesteVersion()
        {
            // The V1 and V2 steps are private instance methods that work on the fields fcon and
            // tran, so both fields are set by reflection to one connection and one transaction,
            // and a single Commit covers both steps.
            ClassAlterDatabase alter = new ClassAlterDatabase();
            Type t = typeof(ClassAlterDatabase);
            ClassStaticDB.closeAllConnections();
            OleDbConnection fcon = ClassStaticDB.getConnection();
            OleDbTransaction tran = fcon.BeginTransaction();
            t.GetField("fcon", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(alter, fcon);
            t.GetField("tran", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(alter, tran);
            t.GetMethod("myUpdateToDbVersion1", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(alter, null);
            t.GetMethod("myUpdateToDbVersion2", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(alter, null);
            tran.Commit();
            // Closed again before the later steps, which go through their own classes.
            ClassStaticDB.closeAllConnections();
            // Writes DB_V2 so the V3 step, which is given that version, continues from there.
            new ClassBerechtigung().setDB_Version("DB_V2");
            // Each step returns a bool; the fixture fails at the first false, so V4 to V6 only run
            // on top of a successful previous step.
            Assert.True(new ClassAlterToDatabase3().doUpdateToDbVersion3("DB_V2"));
            Assert.True(new ClassAlterToDatabase4().doUpdateToDbVersion4());
            Assert.True(new ClassAlterToDatabase5().doUpdateToDbVersion5());
            Assert.True(new ClassAlterToDatabase6().doUpdateToDbVersion6());
            ClassStaticDB.closeAllConnections();
        }

        /// <summary>
        /// Neue, leere Datenbankdatei; die Anweisungen der Schema-Datei laufen über OleDb.
        /// </summary>
        public static void doErstelleDatenbank(string strDatei, string strSchema)
        {
            // An existing file is deleted and replaced by a zero-byte file before the schema
            // script runs against that path.
            if (File.Exists(strDatei))
            {
                File.Delete(strDatei);
            }
            File.WriteAllBytes(strDatei, new byte[0]);
            doAusfuehren(strDatei, File.ReadAllText(Path.Combine(strSchemaOrdner, strSchema)));
        }

        /// <summary>
        /// Führt die durch ";" am Zeilenende getrennten Anweisungen aus; Zeilen mit "--" sind Kommentare.
        /// </summary>
        public static void doAusfuehren(string strDatei, string strSkript)
        {
            using (OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strDatei))
            {
                con.Open();
                string strAnweisung = string.Empty;
                // Splitting on \n alone also handles \r\n files, because every line is trimmed
                // afterwards.
                foreach (string strZeile in strSkript.Split('\n'))
                {
                    string str = strZeile.Trim();
                    // Only whole lines starting with -- are skipped; a -- later in a line stays
                    // part of the statement.
                    if (str.Length == 0 || str.StartsWith("--"))
                    {
                        continue;
                    }
                    // Lines are joined with a space, so a statement may span several lines and
                    // runs once a trimmed line ends in a semicolon. Example: "CREATE TABLE T ("
                    // then "A INT);" runs as " CREATE TABLE T ( A INT)". A semicolon inside a line
                    // does not split, and text after the last semicolon never runs.
                    strAnweisung += " " + str;
                    if (strAnweisung.EndsWith(";"))
                    {
                        // TrimEnd removes every trailing semicolon, so each command carries
                        // exactly the collected statement.
                        using (OleDbCommand cmd = new OleDbCommand(strAnweisung.TrimEnd(';'), con))
                        {
                            cmd.ExecuteNonQuery();
                        }
                        strAnweisung = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// The current directory is moved away first so the folder can be deleted. An IOException,
        /// such as one from a file that is still locked, is swallowed; the user folder from
        /// Umgebung is only deleted if deleting Ordner did not throw.
        /// </summary>
        public void Dispose()
        {
            ClassStaticDB.closeAllConnections();
            Environment.CurrentDirectory = Path.GetTempPath();
            try
            {
                Directory.Delete(Ordner, true);
                Directory.Delete(Umgebung.strBenutzerOrdner, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Every class marked [Collection("Datenbank")] gets the same DatenbankFixture instance,
    /// created before the first of them and disposed after the last.
    /// </summary>
    [CollectionDefinition("Datenbank")]
    public class DatenbankCollection : ICollectionFixture<DatenbankFixture>
    {
    }
}
