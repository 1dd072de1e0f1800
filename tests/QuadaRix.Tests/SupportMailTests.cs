/*
 * Sends support mails through ClassSendMail to a netDumbster SMTP server started on the local
 * machine for each test instance, then parses the received message with MimeKit and checks its
 * sender, recipient, subject, body and attachments. The constructor prepares a fresh database, a
 * logged-in user in the WPF Application properties, and the environment variables that point the
 * mail class at the local server. The three tests cover an error report with an attachment, a
 * licence request and the log file sent on close. myEmpfangen expects exactly one received mail,
 * and myAnhang pulls one attachment's text by file name. Dispose stops the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using MimeKit;
using netDumbster.smtp;
using QuadaRix.Allgemein;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Mails an den Support über ClassSendMail an einen lokalen SMTP-Empfänger; ClassSendMail liest
    /// Server, Port, TLS und Zugang bei jedem Versand aus der Umgebung.
    /// </summary>
    [Collection("Datenbank")]
    public class SupportMailTests : IDisposable
    {
        /// <summary>
        /// Each test instance starts its own server, so the received-mail count only includes that
        /// test's mail.
        /// </summary>
        private readonly SimpleSmtpServer smtpServer = SimpleSmtpServer.Start();

        public SupportMailTests(DatenbankFixture fixture)
        {
            fixture.doNeueDatenbank();
            // angemeldet wie nach dem LoginWindow
            (Application.Current ?? new Application()).Properties["username"] = "Admin";
            Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_SERVER", "127.0.0.1");
            Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_PORT", smtpServer.Configuration.Port.ToString());
            // TLS is off because the local receiver accepts a plain SMTP connection.
            Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_TLS", "false");
            Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_USER", "zw");
            Environment.SetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_PASSWORD", "zw");
        }

        public void Dispose()
        {
            smtpServer.Dispose();
        }

        [Fact]
        public void Fehlermeldung_geht_mit_PC_Info_Optionen_und_Anhang_an_den_Support()
        {
            // The GUID in "N" format makes the temporary file name unique for each run.
            string strAnhang = Path.Combine(Path.GetTempPath(), "zw-anhang-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(strAnhang, "Inhalt der Anlage");

            // wie FehlerWindow.btnSenden_Click
            Assert.True(new ClassSendMail().SendMail("Nachricht vom Kunde " + new ClassMandant().myGetName(), "Der Bericht druckt nicht.",
                strAnhang, ClassSendMail.enumMailAdr.Nachricht_vom_Kunde, "kunde@example.org"));

            MimeMessage mail = myEmpfangen();
            Assert.Equal("kunde@example.org", mail.From.Mailboxes.Single().Address);
            Assert.Equal("ticket@vendor.example", mail.To.Mailboxes.Single().Address);
            // On a fresh database the company name is still the placeholder, so the subject ends
            // with "Firmennamen,".
            Assert.Equal("Nachricht vom Kunde Firmennamen,", mail.Subject);
            Assert.Contains("PC-Name\t\t: " + Environment.MachineName, mail.TextBody);
            Assert.Contains("Datenbank-Version\t: DB_V6", mail.TextBody);
            Assert.Contains("Passwortlänge\t\t: ", mail.TextBody);
            // The user's text comes last, after a line break that follows the PC and option
            // details.
            Assert.EndsWith(Environment.NewLine + "Der Bericht druckt nicht.", mail.TextBody);
            Assert.Equal("Inhalt der Anlage", myAnhang(mail, Path.GetFileName(strAnhang)));

            // eine geänderte Absenderadresse merkt sich das Fenster beim Mandanten
            Assert.True(new ClassMandant().mySetMailAdresse("kunde@example.org"));
            Assert.Equal("kunde@example.org", new ClassMandant().myGetMailAdresse());
        }

        [Fact]
        public void Lizenzanforderung_geht_vom_Lizenzpostfach_an_das_Lizenzpostfach()
        {
            // wie LizenzWindow.btnAnfordern_Click nach setDatenbankID (dessen CPU-Kennung liest WMI, nur unter Windows)
            string strText = "Anforderung Lizenzschluessel für Datenbank-ID: " + new ClassBerechtigung().getDatenbankID()
                + Environment.NewLine + "EMail: kunde@example.org";
            // No attachment and no sender are given, so the sender comes from the mail type, the
            // same mailbox as the recipient.
            Assert.True(new ClassSendMail().SendMail("Anforderung Lizenzschluessel", strText, null, ClassSendMail.enumMailAdr.Anforderung_Lizenz, null));

            MimeMessage mail = myEmpfangen();
            Assert.Equal("zeitwirtschaft@vendor.example", mail.From.Mailboxes.Single().Address);
            Assert.Equal("zeitwirtschaft@vendor.example", mail.To.Mailboxes.Single().Address);
            Assert.EndsWith(strText, mail.TextBody);
            Assert.Empty(mail.Attachments);
        }

        [Fact]
        public void Logdatei_geht_beim_Beenden_auf_Nachfrage_an_den_Support()
        {
            // The private static log file name is reached by reflection so the test can reset it.
            FieldInfo fiLogDatei = typeof(ClassLogger).GetField("strLogFile", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                // eine neue Logdatei, auch wenn ein früherer Test sie schon geschlossen hat
                fiLogDatei.SetValue(null, null);
                ClassLogger.Log("Testeintrag für den Support");
                string strLogDatei = ClassLogger.getLogDateiname();
                // The confirmation question on close is preset to Yes, so Close sends the log.
                MessageBox.Antwort = MessageBoxResult.Yes;

                ClassLogger.Close();

                MimeMessage mail = myEmpfangen();
                Assert.Equal("Logdatei vom Kunden", mail.Subject);
                Assert.Contains("PC-Name\t\t: " + Environment.MachineName, mail.TextBody);
                Assert.Contains("Testeintrag für den Support", myAnhang(mail, Path.GetFileName(strLogDatei)));
                Assert.Equal("Email erfolgreich verschickt! | " + ClassKonstanten.strNachricht, MessageBox.Meldungen.Last());
                // After the mail is sent, the log file is deleted.
                Assert.False(File.Exists(strLogDatei));
            }
            finally
            {
                // The preset answer and the log file name are reset even on failure, so later
                // tests start without them.
                MessageBox.Antwort = MessageBoxResult.None;
                fiLogDatei.SetValue(null, null);
            }
        }

        private MimeMessage myEmpfangen()
        {
            Assert.Equal(1, smtpServer.ReceivedEmailCount);
            // The raw message data is turned into UTF-8 bytes so MimeKit can parse it.
            return MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(smtpServer.ReceivedEmail[0].Data)));
        }

        private static string myAnhang(MimeMessage mail, string strDateiname)
        {
            // Single fails if there is no attachment with this file name or more than one.
            MimePart anhang = (MimePart)mail.Attachments.Single(a => ((MimePart)a).FileName == strDateiname);
            using (StreamReader reader = new StreamReader(anhang.Content.Open()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
