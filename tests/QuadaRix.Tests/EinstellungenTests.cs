using System;
using System.Configuration;
using System.IO;
using QuadaRix.Properties;
using Xunit;

namespace QuadaRix.Tests
{
    /// <summary>
    /// Optionen der Seite PageEinstellungen über ClassSettings. Sie stehen in der user.config des
    /// Windows-Benutzers; der Test stellt die Datei danach wieder her, wie sie war.
    /// </summary>
    [Collection("Datenbank")]
    public class EinstellungenTests : IDisposable
    {
        private readonly string strUserConfig;
        private readonly byte[] arrVorher;

        public EinstellungenTests()
        {
            strUserConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            arrVorher = File.Exists(strUserConfig) ? File.ReadAllBytes(strUserConfig) : null;
        }

        public void Dispose()
        {
            if (arrVorher != null)
            {
                File.WriteAllBytes(strUserConfig, arrVorher);
            }
            else if (File.Exists(strUserConfig))
            {
                File.Delete(strUserConfig);
                // die Ordner, die erst das Speichern angelegt hat
                for (DirectoryInfo di = new FileInfo(strUserConfig).Directory; di != null && di.GetFileSystemInfos().Length == 0; di = di.Parent)
                {
                    di.Delete();
                }
            }
            Settings.Default.Reload();
        }

        [Fact]
        public void Optionen_gelten_nach_dem_Speichern_auch_neu_gelesen()
        {
            // MainWindow(): Optionen einer Vorversion einmal übernehmen
            ClassSettings.doSetUpdateFlag();
            Assert.False(Settings.Default.UpdateSettings);
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.PasswortLaenge, "8"));
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen, "1"));
            Assert.True(File.Exists(strUserConfig));

            Settings.Default.Reload();
            Assert.Equal("8", ClassSettings.doGetValue(ClassSettings.enumSetting.PasswortLaenge));
            Assert.True(ClassSettings.doGetBooleanValue(ClassSettings.enumSetting.BemerkungsFeldAnzeigen));
        }
        [Fact]
        public void Optionen_ohne_Wert_oder_mit_falschem_Wert_bleiben_unveraendert()
        {
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.BerLeistung, "6"));
            Assert.False(ClassSettings.doSetValue(ClassSettings.enumSetting.BerLeistung, "sechs"));
            Assert.False(ClassSettings.doSetValue(ClassSettings.enumSetting.BerLeistung, ""));
            Assert.False(ClassSettings.doSetValue(ClassSettings.enumSetting.KdAendern, "1"));
            Assert.Equal("6", ClassSettings.doGetValue(ClassSettings.enumSetting.BerLeistung));
            Assert.Equal(string.Empty, ClassSettings.doGetValue(ClassSettings.enumSetting.KdAendern));

            // der Beginn einer Testphase wird nur einmal geschrieben
            Settings.Default.BerichtOffeneAftAbDatum = string.Empty;
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtOffeneAftAbDatum, "01.02.2025"));
            Assert.True(ClassSettings.doSetValue(ClassSettings.enumSetting.BerichtOffeneAftAbDatum, "01.03.2025"));
            Assert.Equal("01.02.2025", ClassSettings.doGetValue(ClassSettings.enumSetting.BerichtOffeneAftAbDatum));
        }
    }
}
