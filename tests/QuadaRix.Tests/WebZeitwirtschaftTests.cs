/*
 * Integration tests that drive the program's web import, export and schema upgrade classes against
 * a live MySQL server and a fresh local database. Because xUnit creates a new instance for every
 * test, the constructor rebuilds everything each time: a new local database, an emptied message
 * log, both MySQL databases recreated from schema files, and a small local dataset. Each test then
 * stores the web credentials with doWebFreischalten, calls the program classes, and checks both
 * sides with raw queries through doMySqlLesen and doLokalLesen. Tests in the "Datenbank"
 * collection run one after another, so no two tests touch the shared databases or static state at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using gh_lib;
using MySqlConnector;
using QuadaRix.Container;
using QuadaRix.Container.WebQuadarix;
using QuadaRix.db;
using QuadaRix.SQL;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Web-Zeitwirtschaft: Abgleich mit der MySQL-Web-Datenbank (zw_web) und der Lizenz-
    /// Stammdatenbank (zw_master), Übernahme der Web-Stunden, Umstellung der Web-Datenbank.
    /// Die Tabellen entstehen für jeden Test neu aus 003_QuadaRix/db.
    /// </summary>
    [Collection("Datenbank")]
    public class WebZeitwirtschaftTests
    {
        /// <summary>
        /// This customer number is written as the first permission key, and the licence test
        /// expects it back in WebLizenz.KndNr.
        /// </summary>
        private const long kKND_NR = 4711;
        private readonly DatenbankFixture fixture;

        public WebZeitwirtschaftTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
            fixture.doNeueDatenbank();
            // MessageBox.Meldungen is cleared so that assertions on it see only the messages
            // produced by the current test.
            MessageBox.Meldungen.Clear();
            doMySqlAnlegen(Umgebung.kMYSQL_WEB_DB, "WebZeitwirtschaft.sql");
            doMySqlAnlegen(Umgebung.kMYSQL_STAMM_DB, "WebLizenzStamm.sql");
            // The local SQL uses month/day/year literals delimited by #. Order 90 was closed in
            // 2010 and employee 8 left in 2015; the first test expects both, along with the 2010
            // hour on order 90, to stay local.
            DatenbankFixture.doAusfuehren(fixture.DbDatei,
                "INSERT INTO TKnd (KndNr, KndNNm) VALUES (1, 'Muster');\n" +
                "INSERT INTO TAft (AftNr, AftDt, AftKndNr, AftBz) VALUES ('100', #03/01/2024#, 1, 'Bad');\n" +
                "INSERT INTO TAft (AftNr, AftDt, AftKndNr, AftBz, AftAbg) VALUES ('90', #03/01/2010#, 1, 'Dach', #06/30/2010#);\n" +
                "INSERT INTO TMa (MaNr, MaNNm, MaWebBenutzer, MaMailadrHandwerker) VALUES (7, 'Wagner', 'J', 'wagner@example.org');\n" +
                "INSERT INTO TMa (MaNr, MaNNm, MaAusDt) VALUES (8, 'Alt', #12/31/2015#);\n" +
                "INSERT INTO StdZtl (HZtMaNr, DZtAftNr, DZtKstNr, DZtStd, DZtStdB, HZtDt) VALUES (7, '100', 0, 4, 4, #03/04/2024#);\n" +
                "INSERT INTO StdZtl (HZtMaNr, DZtAftNr, DZtKstNr, DZtStd, DZtStdB, HZtDt) VALUES (7, '90', 0, 2, 2, #03/04/2010#);\n");
        }

        #region Hilfen
        /// <summary>
        /// Only the database name varies; server, user and password always come from Umgebung.
        /// </summary>
        private static string doMySqlVerbindung(string strDb)
        {
            return "Server=" + Umgebung.kMYSQL_SERVER + ";Database=" + strDb + ";User ID=" + Umgebung.kMYSQL_BENUTZER
                   + ";Password=" + Umgebung.kMYSQL_PASSWORT;
        }

        /// <summary>
        /// Löscht alle Tabellen der Datenbank und legt sie aus der Schema-Datei neu an.
        /// </summary>
        private static void doMySqlAnlegen(string strDb, string strSchema)
        {
            // The DROP statements for the existing tables are collected first and the CREATE
            // statements are appended after them, so running the list in order empties the
            // database and then rebuilds it.
            List<string> lstSql = new List<string>();
            foreach (DataRow dr in doMySqlLesen(strDb, "SHOW TABLES").Rows)
            {
                lstSql.Add("DROP TABLE `" + dr[0] + "`");
            }
            string strAnweisung = string.Empty;
            // Statements are split line by line. Lines that begin with "--" are skipped, and every
            // other line is trimmed and appended after a space. Once the accumulated text ends
            // with ";", it is stored without the semicolon. For example, "CREATE TABLE a ("
            // followed by "x INT);" becomes " CREATE TABLE a ( x INT)". Only a "--" in the first
            // column counts as a comment.
            foreach (string strZeile in File.ReadAllLines(Path.Combine(DatenbankFixture.strSchemaOrdner, strSchema)))
            {
                if (!strZeile.StartsWith("--"))
                {
                    strAnweisung += " " + strZeile.Trim();
                }
                if (strAnweisung.EndsWith(";"))
                {
                    lstSql.Add(strAnweisung.TrimEnd(';'));
                    strAnweisung = string.Empty;
                }
            }
            // Each statement is sent through doMySql on its own connection.
            lstSql.ForEach(str => doMySql(strDb, str));
        }

        /// <summary>
        /// A new connection is opened for every call and no transaction is used, so each statement
        /// commits by itself.
        /// </summary>
        private static void doMySql(string strDb, string strSql)
        {
            using (MySqlConnection con = new MySqlConnection(doMySqlVerbindung(strDb)))
            using (MySqlCommand cmd = new MySqlCommand(strSql, con))
            {
                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// MySqlDataAdapter.Fill opens and closes the connection itself when the connection it
        /// receives is closed.
        /// </summary>
        private static DataTable doMySqlLesen(string strDb, string strSql)
        {
            DataTable dt = new DataTable();
            using (MySqlDataAdapter da = new MySqlDataAdapter(strSql, doMySqlVerbindung(strDb)))
            {
                da.Fill(dt);
            }
            return dt;
        }

        private static DataTable doLokalLesen(string strSql)
        {
            // The local database is read through the program's own connection helper, and the
            // shared connection is closed again once the read is done.
            DataTable dt = new ClassMyLib().doFillDataTable(ClassStaticDB.getConnection(), strSql);
            ClassStaticDB.closeConnection();
            return dt;
        }

        /// <summary>
        /// Die Zugangsdaten der Web-Datenbank, wie der Lizenz-Abruf sie in Berechtigung schreibt
        /// (Passwort entschlüsselt).
        /// </summary>
        private static void doWebFreischalten(string strServer = Umgebung.kMYSQL_SERVER)
        {
            List<ClassBerechtigung.s_KeyBerechtigung> lstKeys = new List<ClassBerechtigung.s_KeyBerechtigung>();
            // The values map in order to key IDs 810001 to 810007, so the server is stored under
            // 810002 and the password under 810007. The user-limit test lowers 810005 from "3" to
            // "1" and then expects the too-many-web-users message.
            string[] aWerte = { kKND_NR.ToString(), strServer, Umgebung.kMYSQL_WEB_DB, Umgebung.kMYSQL_BENUTZER, "3", "1", Umgebung.kMYSQL_PASSWORT };
            for (int i = 0; i < aWerte.Length; i++)
            {
                lstKeys.Add(new ClassBerechtigung.s_KeyBerechtigung() { keyID = 810001 + i, strKeyData = aWerte[i] });
            }
            new ClassBerechtigung().setKeyData(ref lstKeys);
        }

        /// <summary>
        /// Eine im Web erfasste, noch nicht abgerufene Stunde.
        /// </summary>
        private static void doWebStundeErfassen()
        {
            // The insert sets HZtDtVon and HZtDtBis, which the tests only add through
            // DoAlterMySqlTable6, so that upgrade must run first. The first test looks the row up
            // again by ID 501.
            doMySql(Umgebung.kMYSQL_WEB_DB, "INSERT INTO StdZtl (ID, HZtMaNr, DZtAftNr, DZtKstNr, DZtNtz, DZtStd, DZtStdB, HZtDt, " +
                    "DZtNameErfasser, DZtneu, HZtDtVon, HZtDtBis) VALUES (501, 7, '100', 0, 'Fliesen', 3.5, 3.5, " +
                    "'2024-03-05', 'wagner', 1, '2024-03-05 07:00', '2024-03-05 10:30')");
        }
        #endregion Hilfen

        [Fact]
        public void Web_aktualisieren_holt_Stunden_und_Passwoerter_und_fuellt_die_Web_Tabellen()
        {
            // Order of steps: credentials, then the V6 upgrade, then the web hour and a web user
            // with a password, then the import, and last the export.
            doWebFreischalten();
            Assert.True(new ClassAlterMySqlTable().DoAlterMySqlTable6());
            doWebStundeErfassen();
            doMySql(Umgebung.kMYSQL_WEB_DB, "INSERT INTO TMa (MaNr, MaNNm, MaWebBenutzer, MaWebPw, MaWebAdminKz) VALUES (7, 'Wagner', 'J', 'geheim', 'A')");

            // wie MenuWebQuadarix_Click: erst aus dem Web holen, dann exportieren
            Assert.Equal(1, new ClassImportFromMySql().DoImportFromWebAndInsert());
            // The import marks the fetched row with DZtabgerufen = 1; this is the flag that keeps
            // the row from being fetched a second time.
            Assert.Equal(1L, Convert.ToInt64(doMySqlLesen(Umgebung.kMYSQL_WEB_DB, "SELECT DZtabgerufen FROM StdZtl WHERE ID = 501").Rows[0][0]));
            Assert.True(new ClassExportToMySql().DoExportToWeb());

            // Password and admin flag entered on the web side are copied into the local employee
            // record.
            DataRow drMa = doLokalLesen("select MaWebPw, MaWebAdminKz from TMa where MaNr = 7").Rows[0];
            Assert.Equal("geheim", drMa["MaWebPw"]);
            Assert.Equal("A", drMa["MaWebAdminKz"]);
            DataRow drWeb = doLokalLesen(Class_Sql_StdWeb.getSqlQry()).Rows.Cast<DataRow>().Single();
            Assert.Equal("Neu_0", drWeb["Status"]);
            Assert.Equal(3.5, Convert.ToDouble(drWeb["DZtStd"]));

            // Kunde 0, ausgeschiedene Mitarbeiter und lange abgerechnete Aufträge samt Stunden bleiben lokal
            Assert.Equal("1", string.Join(",", doMySqlLesen(Umgebung.kMYSQL_WEB_DB, "SELECT KndNr FROM TKnd").Rows.Cast<DataRow>().Select(dr => dr[0])));
            // The values are compared as sorted text, so "0" comes before "100". Order 90, closed
            // in 2010, is absent.
            Assert.Equal("0,100", string.Join(",", doMySqlLesen(Umgebung.kMYSQL_WEB_DB, "SELECT AftNr FROM TAft ORDER BY AftNr").Rows.Cast<DataRow>().Select(dr => dr[0])));
            // Only employee 7 is in the web table; employee 8, who has left, is not exported.
            DataRow drMaWeb = doMySqlLesen(Umgebung.kMYSQL_WEB_DB, "SELECT MaNr, MaWebPw FROM TMa").Rows.Cast<DataRow>().Single();
            Assert.Equal("7 geheim", drMaWeb[0] + " " + drMaWeb[1]);
            // Only the 2024 hour on order 100 reaches the web; the 2010 hour on order 90 does not.
            Assert.Equal("100", doMySqlLesen(Umgebung.kMYSQL_WEB_DB, "SELECT DZtAftNr FROM StdZtl").Rows.Cast<DataRow>().Single()[0]);

            DataRow drLizenz = doMySqlLesen(Umgebung.kMYSQL_STAMM_DB, "SELECT * FROM WebLizenz").Rows.Cast<DataRow>().Single();
            // Exactly one licence row is expected, holding customer 4711, the e-mail address of
            // web user 7, the web database name and SatzArt 2.
            Assert.Equal(kKND_NR + " wagner@example.org zw_web 2", drLizenz["KndNr"] + " " + drLizenz["EmailHandwerker"] + " " + drLizenz["DBName"] + " " + drLizenz["SatzArt"]);

            // die exportierten lokalen Stunden kommen beim nächsten Abgleich nicht als Web-Stunden zurück
            Assert.Equal(0, new ClassImportFromMySql().DoImportFromWebAndInsert());
        }

        [Fact]
        public void Web_Stunden_werden_nur_einmal_abgerufen_und_als_Stundenzettel_gebucht()
        {
            doWebFreischalten();
            Assert.True(new ClassAlterMySqlTable().DoAlterMySqlTable6());
            doWebStundeErfassen();
            // The second call returns 0 because the first call has already flagged row 501 as
            // fetched.
            Assert.Equal(1, new ClassImportFromMySql().DoImportFromWebAndInsert());
            Assert.Equal(0, new ClassImportFromMySql().DoImportFromWebAndInsert());

            // wie PageStdZettel_Import: Tag des Mitarbeiters wählen, Zeilen buchen, Status setzen
            DataRow drTag = doLokalLesen(Class_Sql_Mitarbeiter.getSqlJoinStdWebQry()).Rows.Cast<DataRow>().Single();
            // An employee-day is identified by employee number and date. The join returns a single
            // row, meaning exactly one day is waiting to be taken over.
            DtoRowWebStd rowWebStd = new DtoRowWebStd() { LMaNr = Convert.ToInt64(drTag[Class_Sql_Mitarbeiter.kMaNr]), DtHZtDt = Convert.ToDateTime(drTag[Class_Sql_StdWeb.kHZtDt]) };
            List<Class_Sql_StdZtl_Columns.s_satz> listStdZettel = new List<Class_Sql_StdZtl_Columns.s_satz>();
            foreach (DataRow dr in doLokalLesen(Class_Sql_StdWeb.getSqlQry() + Class_Sql_StdWeb.getWhereZuUebernahme(rowWebStd)).Rows)
            {
                Class_Sql_StdZtl_Columns.s_satz satz = new Class_Sql_StdZtl_Columns.s_satz();
                satz.keyAuft.lHZtMaNr = rowWebStd.LMaNr;
                satz.keyAuft.dtHZtDt = rowWebStd.DtHZtDt;
                satz.keyAuft.strDZtAftNr = dr[Class_Sql_StdWeb.kDZtAftNr].ToString();
                satz.keyAuft.lDZtKstNr = Convert.ToInt64(dr[Class_Sql_StdWeb.kDZtKstNr]);
                satz.StrDZtNtz = dr[Class_Sql_StdWeb.kDZtNtz].ToString();
                satz.sDZtStd.mDZtStd = Convert.ToDecimal(dr[Class_Sql_StdWeb.kDZtStd]);
                satz.sDZtStd.mDZtStdB = Convert.ToDecimal(dr[Class_Sql_StdWeb.kDZtStdB]);
                satz.dtAuftAbgBericht = ClassTool.doGetEmptyDate();
                listStdZettel.Add(satz);
            }
            Exception ex = new Exception();
            Class_Sql_update sqlUpdate = new Class_Sql_update();
            // newMaster is the expected result because employee 7 had no local hour on 03/05/2024;
            // the seeded hour is on 03/04/2024.
            Assert.Equal(ClassMyLib.myRC.newMaster, sqlUpdate.myInsert_StdZtl(ref listStdZettel, ref ex));
            // Setting the web rows of that employee-day to Erledigt_2 is what removes the day from
            // the pending join checked below.
            Assert.Equal(ClassMyLib.myRC.ok, sqlUpdate.myUpdate(Class_Sql_StdWeb.getSqlQry(),
                         Class_Sql_StdWeb.getSqlUpdStatusForWinUser(ref rowWebStd, Class_Sql_StdWeb.enumStatus.Erledigt_2.ToString()), ref ex));

            DataRow drStd = doLokalLesen("select DZtStd, DZtNtz, HZtDt from StdZtl where DZtAftNr = '100' and HZtDt = #03/05/2024#").Rows.Cast<DataRow>().Single();
            // The expected "3,5" relies on a current culture that uses a decimal comma, because
            // the decimal is converted with ToString.
            Assert.Equal("3,5 Fliesen", Convert.ToDecimal(drStd["DZtStd"]) + " " + drStd["DZtNtz"]);
            // The booked hours also appear in the detail table TStdZtlD.
            Assert.Equal(3.5, Convert.ToDouble(doLokalLesen("select DZtStd from TStdZtlD where DZtAftNr = '100'").Rows[0][0]));
            Assert.Equal("Erledigt_2", doLokalLesen(Class_Sql_StdWeb.getSqlQry()).Rows[0]["Status"]);
            Assert.Empty(doLokalLesen(Class_Sql_Mitarbeiter.getSqlJoinStdWebQry()).Rows);
        }

        [Fact]
        public void Web_Stunden_bleiben_im_Web_offen_wenn_die_Uebernahme_scheitert()
        {
            // No V6 upgrade runs here, so the web database keeps the DB_V5 layout the version test
            // sees at first.
            doWebFreischalten();
            // Web-Datenbank noch auf DB_V5: ohne HZtDtVon/HZtDtBis scheitert die Übernahme nach StdWeb
            doMySql(Umgebung.kMYSQL_WEB_DB, "INSERT INTO StdZtl (HZtMaNr, DZtAftNr, DZtKstNr, DZtStd, HZtDt) VALUES (7, '100', 0, 2, '2024-03-05')");

            // The return value is not checked. The test looks only at the effects: nothing arrives
            // in StdWeb, and the web row is not flagged as fetched.
            new ClassImportFromMySql().DoImportFromWebAndInsert();

            Assert.Empty(doLokalLesen(Class_Sql_StdWeb.getSqlQry()).Rows);
            Assert.Equal(0L, Convert.ToInt64(doMySqlLesen(Umgebung.kMYSQL_WEB_DB, "SELECT DZtabgerufen FROM StdZtl").Rows[0][0]));
        }

        [Fact]
        public void Web_Lizenzen_nur_bis_zur_erlaubten_Anzahl_Web_Benutzer()
        {
            doWebFreischalten();
            // The limit key 810005 is overwritten with "1" after the full set of keys has been
            // written.
            new ClassBerechtigung().setKeyData(810005, "1");
            Assert.True(new ClassAlterMySqlTable().DoAlterMySqlTable6());
            DatenbankFixture.doAusfuehren(fixture.DbDatei, "INSERT INTO TMa (MaNr, MaNNm, MaWebBenutzer, MaMailadrHandwerker) VALUES (9, 'Becker', 'J', 'becker@example.org');");

            Assert.True(new ClassExportToMySql().DoExportToWeb());

            // Messages are recorded as "text | caption". The export still returns true even though
            // it shows this notice.
            Assert.Contains(new ClassFm().myGetMsg(ClassFm.enumMsg.WebUserAnzahlZuHoch) + " | Hinweis", MessageBox.Meldungen);
            // Only the first web user, wagner, gets a licence row; becker, who is over the limit,
            // is left out.
            Assert.Equal("wagner@example.org", doMySqlLesen(Umgebung.kMYSQL_STAMM_DB, "SELECT EmailHandwerker FROM WebLizenz").Rows.Cast<DataRow>().Single()[0]);
        }

        [Fact]
        public void Web_Datenbank_wird_auf_die_lokale_Version_umgestellt()
        {
            doWebFreischalten();
            // The web access object is built from the login data that ClassExportToMySql assembles
            // from the permission keys.
            drarorel.ClassWebImportExport webDb = new drarorel.ClassWebImportExport(new ClassExportToMySql().MyGetMySqlLoginData());
            string strErr = string.Empty;
            Assert.Equal("DB_V5", webDb.DoGetMySql_DbVersion(ref strErr));

            Assert.True(new ClassAlterMySqlTable().DoAlterMySqlTable6());
            // After the upgrade, both the reported version and the two new columns show the V6
            // layout.
            Assert.Equal("DB_V6", webDb.DoGetMySql_DbVersion(ref strErr));
            Assert.Equal(2, doMySqlLesen(Umgebung.kMYSQL_WEB_DB, "SHOW COLUMNS FROM StdZtl WHERE Field IN ('HZtDtVon', 'HZtDtBis')").Rows.Count);
            // ein zweiter Lauf findet die Version vor und ändert nichts
            Assert.True(new ClassAlterMySqlTable().DoAlterMySqlTable6());
        }

        [Fact]
        public void Ohne_erreichbaren_Web_Server_meldet_der_Abgleich_den_Fehler()
        {
            doWebFreischalten("127.0.0.2");
            doMySql(Umgebung.kMYSQL_WEB_DB, "INSERT INTO TKnd (KndNr, KndNNm) VALUES (99, 'bleibt')");

            Assert.Equal(-1, new ClassImportFromMySql().DoImportFromWebAndInsert());
            Assert.False(new ClassExportToMySql().DoExportToWeb());

            string strMeldung = new ClassFm().myGetMsg(ClassFm.enumMsg.Datenbank_open_fehler) + Umgebung.kMYSQL_WEB_DB + " | Web-QuadaRix";
            // Import and export each report the same open error, which carries the database name
            // and the caption Web-QuadaRix.
            Assert.Equal(new[] { strMeldung, strMeldung }, MessageBox.Meldungen);
            // The row inserted before the calls is still the only customer, so the failed export
            // left the web tables unchanged.
            Assert.Single(doMySqlLesen(Umgebung.kMYSQL_WEB_DB, "SELECT * FROM TKnd").Rows);
            Assert.False(new ClassAlterMySqlTable().DoAlterMySqlTable6());
        }
    }
}
