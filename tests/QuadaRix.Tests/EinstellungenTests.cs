/*
 * Checks that options written through ClassSettings are saved to the user's user.config and are
 * still there after Settings.Default is reloaded, and that invalid values are rejected without
 * changing the stored one. The file path comes from ConfigurationManager at the roaming-and-local
 * user level. Being in the Datenbank collection means the fixture has already set de-DE and the
 * temporary folders.
 */
using System;
using System.Configuration;
using System.IO;
using QuadaRix.Properties;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Optionen der Seite PageEinstellungen über ClassSettings, gespeichert in der user.config
    /// des Benutzers (während der Tests in einem temporären Ordner, siehe Umgebung).
    /// </summary>
    [Collection("Datenbank")]
    public class EinstellungenTests
    {
        /// <summary>
        /// The path is only computed here; the file itself appears once a value has been saved.
        /// </summary>
        private readonly string strUserConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;

        [Fact]
        public void Optionen_gelten_nach_dem_Speichern_auch_neu_gelesen()
        {
            // MainWindow(): Optionen einer Vorversion einmal übernehmen
            ClassSettings.doSetUpdateFlag();
            // After doSetUpdateFlag, UpdateSettings is false, so settings from an earlier version
            // are taken over only once.
            Assert.False(Settings.Default.UpdateSettings);
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.PasswortLaenge, "8"));
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen, "1"));
            // A true result from doSetValue goes together with the file existing on disk.
            Assert.True(File.Exists(strUserConfig));

            // Reload discards the in-memory values, so the following reads come from the saved
            // file.
            Settings.Default.Reload();
            Assert.Equal("8", ClassSettings.doGetValue(ClassSettings.enumSetting.PasswortLaenge));
            Assert.True(ClassSettings.doGetBooleanValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen));
        }
        [Fact]
        public void Optionen_ohne_Wert_oder_mit_falschem_Wert_bleiben_unveraendert()
        {
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.BerLeistung, "6"));
            // A non-numeric value and an empty value both return false, and the earlier 6 stays in
            // place.
            Assert.False(ClassSettings.doSetValue(ClassSettings.enumSetting.BerLeistung, "sechs"));
            Assert.False(ClassSettings.doSetValue(ClassSettings.enumSetting.BerLeistung, ""));
            // KdAendern rejects "1" and keeps its empty value.
            Assert.False(ClassSettings.doSetValue(ClassSettings.enumSetting.KdAendern, "1"));
            Assert.Equal("6", ClassSettings.doGetValue(ClassSettings.enumSetting.BerLeistung));
            Assert.Equal(string.Empty, ClassSettings.doGetValue(ClassSettings.enumSetting.KdAendern));

            // der Beginn einer Testphase wird nur einmal geschrieben
            Settings.Default.BerichtOffeneAftAbDatum = string.Empty;
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtOffeneAftAbDatum, "01.02.2025"));
            // The second write still returns true but does not overwrite the first date.
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtOffeneAftAbDatum, "01.03.2025"));
            Assert.Equal("01.02.2025", ClassSettings.doGetValue(ClassSettings.enumSetting.BerichtOffeneAftAbDatum));
        }
    }
}
