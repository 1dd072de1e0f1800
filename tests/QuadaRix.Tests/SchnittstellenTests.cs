/*
 * Tests the transfers from other programs against the test database: a connection check through
 * ClassKorfhageLib, the Access side of the Outlook contacts, and how the Outlook interface reacts
 * when Outlook cannot be reached. xUnit builds a new instance for every test, so the constructor
 * and Dispose run around each test. The constructor gets a fresh database from the fixture and
 * switches the Outlook setting on. Dispose puts the setting back to the value read before that.
 * The contact test follows the page flow in order: load, merge, empty the table, import with DAO,
 * look up by mail address, then write the customer number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using gh_korfhage;
using QuadaRix.Container;
using QuadaRix.db;
using QuadaRix.Outlook;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Übernahmen aus anderen Programmen: Verbindungstest zu Korfhage/Solteria (SQL Server) und
    /// der Access-Teil der Outlook-Kontakte (Outlook selbst ist nur über COM erreichbar).
    /// </summary>
    [Collection("Datenbank")]
    public class SchnittstellenTests : IDisposable
    {
        private readonly DatenbankFixture fixture;
        /// <summary>
        /// The field initializer runs before the constructor body, so this holds the setting as it
        /// was before the test forced it to "1".
        /// </summary>
        private readonly string strOutlookVorher = ClassSettings.doGetValue(ClassSettings.enumSetting.OutlookSchnittstelle);

        public SchnittstellenTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
            fixture.doNeueDatenbank();
            // The setting is forced to "1" so each test starts with the interface enabled; the
            // no-Outlook test relies on this when it checks that the value drops to "0".
            ClassSettings.doSetValue(ClassSettings.enumSetting.OutlookSchnittstelle, "1");
        }

        public void Dispose()
        {
            ClassSettings.doSetValue(ClassSettings.enumSetting.OutlookSchnittstelle, strOutlookVorher);
        }

        [Fact]
        public void Korfhage_Verbindungstest_ohne_erreichbaren_Server_meldet_Fehler()
        {
            // wie ImportKorfhage: Verbindungszeichenfolge und ODBC-Kennzeichen aus der Zeitwirtschaft-ini.xml
            string strIni = Path.Combine(fixture.Ordner, "Zeitwirtschaft-ini.xml");
            // The original ini text is kept so the finally block can write it back unchanged.
            string strIniVorher = File.ReadAllText(strIni);
            try
            {
                // Replace only has an effect if the ini holds an empty connection_string element;
                // loopback port 1 makes the connection fail, and Connect Timeout=3 keeps that
                // failure short.
                File.WriteAllText(strIni, strIniVorher.Replace("<connection_string></connection_string>",
                    "<connection_string>Server=127.0.0.1,1;Database=Solteria;User Id=zw;Password=zw;Connect Timeout=3</connection_string>"));
                // The static connections are closed and set up again so the connection string from
                // the edited ini is the one in use.
                ClassStaticDB.closeAllConnections();
                ClassStaticDB.doInitDbCntAndConnect();

                ClassKorfhageLib korfhage = new ClassKorfhageLib(ClassStaticDB.doGetOdbcConnectionFlag());
                Assert.False(korfhage.doConnectionTest(ClassStaticDB.doGetSqlConnectionString()));
                // The log must hold an entry that starts with the failure text and names SQL
                // Server.
                Assert.Contains(korfhage.doGetLog(), s => s.StartsWith("Verbindung fehlgeschlagen") && s.Contains("SQL Server"));
            }
            finally
            {
                // Restoring and reconnecting in finally keeps the original ini and connections for
                // later tests in the "Datenbank" collection, even when an assertion fails.
                File.WriteAllText(strIni, strIniVorher);
                ClassStaticDB.closeAllConnections();
                ClassStaticDB.doInitDbCntAndConnect();
            }
        }

        [Fact]
        public void Kontakte_Tabelle_wird_nur_einmal_angelegt()
        {
            // die Umstellung auf V3 findet Kontakte (von der ersten Umstellung) über MSysObjects
            Assert.True(new ClassAlterToDatabase3().doUpdateToDbVersion3("DB_V6"));
            // After the update the Outlook setting is still "1" and the version stays "DB_V6", so
            // running the V3 update on an already updated database leaves both untouched.
            Assert.Equal("1", ClassSettings.doGetValue(ClassSettings.enumSetting.OutlookSchnittstelle));
            Assert.Equal("DB_V6", new ClassBerechtigung().getDB_Version());
        }

        [Fact]
        public void Outlook_Kontakte_landen_in_Kontakte_und_Kunde_wird_ueber_Mailadresse_gefunden()
        {
            // erster Aufruf von PageFuncOutlook: Access-Kontakte + Outlook-Kontakte, Kontakte leeren, DAO-Massenimport
            ClassOutlookSqlTabelle outlTable = new ClassOutlookSqlTabelle();
            ClassSqlOutlook cSql = new ClassSqlOutlook();
            DataTable dtKontakte = outlTable.doLoadAccessKontakte(true);
            DataTable dtOutlook = cSql.getDataTableEmpty();
            // Row values are positional and must follow the column order of getDataTableEmpty;
            // both rows have 17 values, and the last is the current time.
            dtOutlook.Rows.Add("anna@example.org", null, null, null, "0711 1", "70173", "Königstr. 2", "Stuttgart", null, null, null, null, "", "Anna", "", "Berg", DateTime.Now);
            dtOutlook.Rows.Add("info@bau.example", "chef@bau.example", null, null, null, null, null, null, "089 3", "80331", "Hauptstr. 1", "München", "Bau GmbH", "", "", "", DateTime.Now);
            // Merge adds the two Outlook rows to the table loaded from Access, matching columns by
            // name.
            dtKontakte.Merge(dtOutlook);
            new gh_lib.ClassMyLib().doExecuteNonQuery(ClassStaticDB.getConnection(), null, cSql.getSqlDeleteKontakte());
            // The shared connection is closed before DAO opens the same database file.
            ClassStaticDB.closeConnection();
            myBulkExportToAccess(dtKontakte, ClassStaticDB.doGetDbDatei(), cSql.getTableName());

            // zurück in PageKunde: die gewählten Mailadressen holen den Kontakt
            ClassOutlookSatz satz = new ClassOutlookSatz();
            satz.key.email1Address = "info@bau.example";
            satz.key.email2Address = "chef@bau.example";
            // The lookup uses all three mail addresses; the third is empty here.
            satz.key.email3Address = "";
            Assert.True(outlTable.doLoadKontakteFromAccess(ref satz));
            // The five fields are joined with "|" so one assertion checks that the lookup returned
            // the second Outlook row.
            Assert.Equal("Bau GmbH|Hauptstr. 1|80331|München|089 3", string.Join("|", satz.CompanyName, satz.BusinessAddressStreet,
                satz.BusinessAddressPostalCode, satz.BusinessAddressCity, satz.BusinessTelephoneNumber));

            // nach dem Speichern des Kunden bekommt der Kontakt dessen Nummer
            new gh_lib.ClassMyLib().doExecuteNonQuery(ClassStaticDB.getConnection(), null, cSql.getSqlUpdateKdNr(satz.key, 4711));
            ClassStaticDB.closeConnection();
            DataTable dtMitKdNr = outlTable.doLoadAccessKontakte(true);
            Assert.Equal("info@bau.example 4711", dtMitKdNr.Rows[0][ClassSqlOutlook.kCOL_EMAIL1ADDRESS] + " " + dtMitKdNr.Rows[0][ClassSqlOutlook.kCOL_KDNR]);
            Assert.Single(dtMitKdNr.Rows);
            // With true only the contact that now has a customer number comes back, one row; with
            // false both imported rows come back.
            Assert.Equal(2, outlTable.doLoadAccessKontakte(false).Rows.Count);
        }

        [Fact]
        public void Ohne_Outlook_wird_die_Outlook_Schnittstelle_abgeschaltet()
        {
            // Outlook cannot be reached in the test run, so the load reports bFehler, returns an
            // empty table and switches the setting to "0".
            DataTable dt = new ClassOutlookSchnittstelle().doLoadKontakteInterop(out bool bFehler);

            Assert.True(bFehler);
            Assert.Empty(dt.Rows);
            Assert.Equal("0", ClassSettings.doGetValue(ClassSettings.enumSetting.OutlookSchnittstelle));
            Assert.Contains("Es konnte keine Verbindung mit Outlook hergestellt werden. | Die Outlook-Einstellung wird deaktiviert", MessageBox.Meldungen);
        }

        /// <summary>
        /// Die DAO-Schritte von PageFuncOutlook.myBulkExportToAccess: je Zeile AddNew, Felder nach
        /// Spaltennamen, Update.
        /// </summary>
        private static void myBulkExportToAccess(DataTable dtOutData, string strDbPfad, string strTabelle)
        {
            // The database opens non-exclusive and writable, with the database password in the
            // connect string.
            DAO.Database mainDB = new DAO.DBEngine().OpenDatabase(strDbPfad, false, false, "MS Access;PWD=" + ClassStaticDB.StrDbPW);
            // Type.Missing leaves the optional recordset arguments at their defaults.
            DAO.Recordset rst = mainDB.OpenRecordset(strTabelle, Type.Missing, Type.Missing, Type.Missing);
            foreach (DataRow row in dtOutData.Rows)
            {
                rst.AddNew();
                foreach (DataColumn col in dtOutData.Columns)
                {
                    // Every DataTable column name must exist as a field in the Access table, or
                    // the assignment fails.
                    rst.Fields[col.ColumnName].Value = row[col];
                }
                // Update type 1 is DAO's regular update, which commits the row added by AddNew.
                rst.Update(1, false);
            }
            rst.Close();
            mainDB.Close();
        }
    }
}
