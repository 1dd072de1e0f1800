/*
 * Tests login, creating users and changing passwords through ClassBenutzer and ClassBerechtigung,
 * called as the login and user windows call them. The constructor gives each test a new database
 * via fixture.doNeueDatenbank. A login stores this PC with its program version under Berechtigung
 * key 10000; other PCs are put in as rows from 10000 on to check the limit on users logged in the
 * same day and the warning on differing program versions. Which user is logged in comes from
 * Application.Current.Properties["username"], and shown messages are collected in
 * MessageBox.Meldungen.
 */
using System;
using System.Windows;
using QuadaRix.SQL;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Anmeldung (LoginWindow), Benutzer anlegen und Passwort ändern (BenutzerWindow) über
    /// ClassBenutzer, wie die Fenster sie aufrufen.
    /// </summary>
    [Collection("Datenbank")]
    public class BenutzerTests
    {
        private readonly DatenbankFixture fixture;

        public BenutzerTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
            // Runs per test, since xUnit makes a new instance for each, so no users or login rows
            // carry over.
            fixture.doNeueDatenbank();
        }

        /// <summary>LoginWindow.Window_Loaded legt Admin/Admin an, btnAnmelden_Click meldet an.</summary>
        private static ClassBenutzer myAdminAnlegen()
        {
            ClassBenutzer benutzer = new ClassBenutzer();
            benutzer.myLoadRecord_UniqeKey("Admin");
            // A user number of 0 after loading means no Admin exists yet; only then is Admin/Admin
            // created, so repeated calls add no second Admin.
            if (benutzer.myGetCurrentRecord().key.lNr == 0)
            {
                benutzer.myInsertRecord("Admin", "Admin");
            }
            return benutzer;
        }

        [Fact]
        public void Anmelden_mit_richtigem_und_falschem_Passwort()
        {
            ClassBenutzer benutzer = myAdminAnlegen();

            Assert.False(benutzer.myUserAnmelden("Admin", "falsch", out bool bSchauVersion));
            // A wrong password still returns true in bSchauVersion; the user-limit failure further
            // down returns false.
            Assert.True(bSchauVersion);
            Assert.True(benutzer.myUserAnmelden("Admin", "Admin", out bSchauVersion));
            // dieser PC steht jetzt mit seiner Programmversion in den Anmeldungen
            Assert.Equal(Environment.UserName + Environment.MachineName + ";V60-08", new ClassBerechtigung().getKeyData(10000));
        }

        [Fact]
        public void Anmelden_scheitert_an_der_Benutzerzahl_aus_Schluessel_80004()
        {
            ClassBenutzer benutzer = myAdminAnlegen();
            // die Anmeldung eines anderen PCs von gestern zählt nicht mehr
            DatenbankFixture.doAusfuehren(fixture.DbDatei, "INSERT INTO Berechtigung (ID, IDD, Passwort, Anlage) VALUES (10005, 0, 'gestrigerPC;V60-08', #"
                + DateTime.Today.AddDays(-1).ToString("MM'/'dd'/'yyyy") + "#);\n");
            Assert.True(benutzer.myUserAnmelden("Admin", "Admin", out _));
            // After the login, key 10005 reads as empty, so yesterday's entry is gone.
            Assert.Equal(string.Empty, new ClassBerechtigung().getKeyData(10005));

            // ein anderer PC hat sich heute angemeldet, die Lizenz erlaubt einen Benutzer
            new ClassBerechtigung().setKeyData(10007, "andererPC;V60-08");
            // With the allowed count left as the new database has it, one other PC logged in today
            // is enough to block the login.
            Assert.False(benutzer.myUserAnmelden("Admin", "Admin", out bool bSchauVersion));
            Assert.False(bSchauVersion);
            // er meldet sich heute noch einmal an (Update seines Eintrags)
            new ClassBerechtigung().setKeyData(10007, "andererPC;V60-08");
            // Setting the same key again must not count that PC twice, and still blocks.
            Assert.False(benutzer.myUserAnmelden("Admin", "Admin", out _));

            new ClassBerechtigung().setKeyData(Class_Sql_Berechtigung.lID_LIZENZ_ANZ_USER, "2");
            // With 2 users allowed, this PC and the other fit.
            Assert.True(benutzer.myUserAnmelden("Admin", "Admin", out _));
        }
        [Fact]
        public void Anmeldung_meldet_PCs_mit_anderer_Programmversion()
        {
            ClassBenutzer benutzer = myAdminAnlegen();
            new ClassBerechtigung().setKeyData(Class_Sql_Berechtigung.lID_LIZENZ_ANZ_USER, "3");
            new ClassBerechtigung().setKeyData(10007, "andererPC;V60-08");
            Assert.True(benutzer.myUserAnmelden("Admin", "Admin", out _));
            // Cleared so that only the messages of the version check are counted below.
            MessageBox.Meldungen.Clear();
            Assert.False(benutzer.mySindPgmVersionenUngleich());

            new ClassBerechtigung().setKeyData(10008, "alterPC;V59-01");
            // A PC with a different version makes the check true and yields exactly one message
            // naming it with its version.
            Assert.True(benutzer.mySindPgmVersionenUngleich());
            Assert.Contains("alterPC (V59-01)", Assert.Single(MessageBox.Meldungen));
        }

        private static void myAnmeldenAls(string strName)
        {
            (Application.Current ?? new Application()).Properties["username"] = strName;
        }

        [Fact]
        public void Admin_legt_Benutzer_an()
        {
            myAdminAnlegen();
            myAnmeldenAls("Admin");
            // MainWindow.myBenutzerNeu, BenutzerWindow.myValidateBeforeInsert und myAnlegen
            ClassBenutzer benutzer = new ClassBenutzer();
            Assert.True(benutzer.isUserAdmin());
            Assert.False(benutzer.myLoadRecord_UniqeKey("Meier"));
            benutzer.myInsertRecord("Meier", "geheim");

            Assert.True(benutzer.myLoadRecord_UniqeKey("Meier"));
            // Admin comes first, so Meier gets number 2 and the list has two users.
            Assert.Equal(2, benutzer.myGetBenutzerNr());
            benutzer.myListTableName(out System.Data.DataTable dt);
            Assert.Equal(2, dt.Rows.Count);
            Assert.True(new ClassBenutzer().myUserAnmelden("Meier", "geheim", out _));
            myAnmeldenAls("Meier");
            // Meier is not admin, as the check follows the user set in Properties.
            Assert.False(new ClassBenutzer().isUserAdmin());
        }

        [Fact]
        public void Benutzer_aendert_sein_Passwort()
        {
            myAdminAnlegen().myInsertRecord("Meier", "geheim");
            myAnmeldenAls("Meier");
            // BenutzerWindow.myValidateBeforeUpdate und myAendern
            ClassBenutzer benutzer = new ClassBenutzer();
            Assert.True(benutzer.myLoadRecord_UniqeKey(benutzer.myGetActiverUser()));
            Assert.False(benutzer.myPasswortPruefen("falsch"));
            Assert.True(benutzer.myPasswortPruefen("geheim"));
            // Changes the password of the loaded user; afterwards the old one fails, the new one
            // works and Admin is unaffected.
            benutzer.myUpdatePasswort("neu-1234");

            Assert.False(new ClassBenutzer().myUserAnmelden("Meier", "geheim", out _));
            Assert.True(new ClassBenutzer().myUserAnmelden("Meier", "neu-1234", out _));
            Assert.True(new ClassBenutzer().myUserAnmelden("Admin", "Admin", out _));
        }
    }
}
