/*
 * Exposes per-user options as typed properties. Each one reads and writes the
 * ApplicationSettingsBase indexer under a key equal to the property name and casts the result. A
 * value missing from user.config falls back to the string in the property's DefaultSettingValue
 * attribute, converted to the property type. Every caller shares one synchronized instance.
 * Changes made through the setters stay in memory until Save from ApplicationSettingsBase is
 * called, so code that sets a value and expects it next session must save afterwards.
 */
using System.Configuration;

namespace QuadaRix.Properties
{
    /// <summary>
    /// Die Optionen je Windows-Benutzer (user.config über den LocalFileSettingsProvider), wie sie
    /// ein Einstellungs-Designer erzeugt. Alle Werte sind Texte, Ja/Nein als "0"/"1"; die Vorgaben
    /// sind die von ClassSettings.doSetValueDefaults. UpdateSettings steht auf true, bis
    /// ClassSettings.doSetUpdateFlag die Werte der Vorversion übernommen hat.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Created once by the static initializer. Synchronized wraps the instance so indexer
        /// access from several threads is serialized.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The shared instance. Every caller sees the same values, including unsaved changes made
        /// elsewhere.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The only bool setting. The default text "True" is converted to bool, and the getter
        /// casts to bool, so the property type and the cast must change together.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UpdateSettings
        {
            // Each key string must match its property name exactly. An indexer lookup with an
            // unknown name throws instead of returning a default.
            get { return (bool)this["UpdateSettings"]; }
            set { this["UpdateSettings"] = value; }
        }

        /// <summary>
        /// Most settings default to an empty string, so callers must treat "" as "not set" before
        /// parsing it as a number, date or flag.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string MonateLeistungsbericht
        {
            get { return (string)this["MonateLeistungsbericht"]; }
            set { this["MonateLeistungsbericht"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastUser
        {
            get { return (string)this["LastUser"]; }
            set { this["LastUser"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SollIstSortierung
        {
            get { return (string)this["SollIstSortierung"]; }
            set { this["SollIstSortierung"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SollIst_BerichtsTyp
        {
            get { return (string)this["SollIst_BerichtsTyp"]; }
            set { this["SollIst_BerichtsTyp"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PlzLand
        {
            get { return (string)this["PlzLand"]; }
            set { this["PlzLand"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string StdErfassen
        {
            get { return (string)this["StdErfassen"]; }
            set { this["StdErfassen"] = value; }
        }

        /// <summary>
        /// Unlike most settings, the default is "0" rather than empty, so a fresh user.config gives
        /// a defined answer here.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public string KdTabelleLaden
        {
            get { return (string)this["KdTabelleLaden"]; }
            set { this["KdTabelleLaden"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string StdEingabenBehalten
        {
            get { return (string)this["StdEingabenBehalten"]; }
            set { this["StdEingabenBehalten"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string StdErfassenAktualisieren
        {
            get { return (string)this["StdErfassenAktualisieren"]; }
            set { this["StdErfassenAktualisieren"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string AuftragsNrVorschlagen
        {
            get { return (string)this["AuftragsNrVorschlagen"]; }
            set { this["AuftragsNrVorschlagen"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string AuftragsNrJuengste
        {
            get { return (string)this["AuftragsNrJuengste"]; }
            set { this["AuftragsNrJuengste"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string StdAuftragGeschlossenSeit
        {
            get { return (string)this["StdAuftragGeschlossenSeit"]; }
            set { this["StdAuftragGeschlossenSeit"] = value; }
        }

        /// <summary>
        /// Stored as text even though the name suggests a number. Callers parse it and must handle
        /// "" from a fresh configuration.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string PasswortLaenge
        {
            get { return (string)this["PasswortLaenge"]; }
            set { this["PasswortLaenge"] = value; }
        }

        /// <summary>
        /// A folder path as text. The empty default means no folder until the user sets one.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string OrdnerDatensicherung
        {
            get { return (string)this["OrdnerDatensicherung"]; }
            set { this["OrdnerDatensicherung"] = value; }
        }

        /// <summary>
        /// Defaults to "0", like KdTabelleLaden and OutlookSchnittstelle.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public string DruckSchwarzWeiss
        {
            get { return (string)this["DruckSchwarzWeiss"]; }
            set { this["DruckSchwarzWeiss"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ErfassungAusgeschiedeneMa
        {
            get { return (string)this["ErfassungAusgeschiedeneMa"]; }
            set { this["ErfassungAusgeschiedeneMa"] = value; }
        }

        /// <summary>
        /// Kept as text. Parsing it back depends on the format used when it was written, so writers
        /// and readers must agree.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string LetzteSicherungAm
        {
            get { return (string)this["LetzteSicherungAm"]; }
            set { this["LetzteSicherungAm"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SicherungsIntervall
        {
            get { return (string)this["SicherungsIntervall"]; }
            set { this["SicherungsIntervall"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string StdDatumswechsel
        {
            get { return (string)this["StdDatumswechsel"]; }
            set { this["StdDatumswechsel"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string WochenStdTageAnzeigen
        {
            get { return (string)this["WochenStdTageAnzeigen"]; }
            set { this["WochenStdTageAnzeigen"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SollIstBemerkung
        {
            get { return (string)this["SollIstBemerkung"]; }
            set { this["SollIstBemerkung"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public string OutlookSchnittstelle
        {
            get { return (string)this["OutlookSchnittstelle"]; }
            set { this["OutlookSchnittstelle"] = value; }
        }

        /// <summary>
        /// The default is a word rather than "0"/"1". Code comparing this value must use the same
        /// spelling.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("RahmenJa")]
        public string DruckenRahmen
        {
            get { return (string)this["DruckenRahmen"]; }
            set { this["DruckenRahmen"] = value; }
        }

        /// <summary>
        /// Font family name as text, with a non-empty default so a fresh configuration still names
        /// a font.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Verdana")]
        public string Schriftart
        {
            get { return (string)this["Schriftart"]; }
            set { this["Schriftart"] = value; }
        }

        /// <summary>
        /// Font size stored as text. "12" must be parsed by the caller before use.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("12")]
        public string Schriftgroesse
        {
            get { return (string)this["Schriftgroesse"]; }
            set { this["Schriftgroesse"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string NichtErfasstAnzeigen
        {
            get { return (string)this["NichtErfasstAnzeigen"]; }
            set { this["NichtErfasstAnzeigen"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string OrdnerCsvExport
        {
            get { return (string)this["OrdnerCsvExport"]; }
            set { this["OrdnerCsvExport"] = value; }
        }

        /// <summary>
        /// Separator as text. An empty value leaves the choice to the code that reads it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Trennzeichen
        {
            get { return (string)this["Trennzeichen"]; }
            set { this["Trennzeichen"] = value; }
        }

        /// <summary>
        /// A non-empty text default. Readers comparing it must use the same spelling.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Arbeitsgang")]
        public string EinzelnachweisSortierung
        {
            get { return (string)this["EinzelnachweisSortierung"]; }
            set { this["EinzelnachweisSortierung"] = value; }
        }

        /// <summary>
        /// Date-like options are stored as text with an empty default, so callers need a fallback
        /// when parsing fails.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string BerichtOffeneAftAbDatum
        {
            get { return (string)this["BerichtOffeneAftAbDatum"]; }
            set { this["BerichtOffeneAftAbDatum"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string MaMultipleAuswahlAbDatum
        {
            get { return (string)this["MaMultipleAuswahlAbDatum"]; }
            set { this["MaMultipleAuswahlAbDatum"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BerichtMaStdOffeneAftSummeAFtNr
        {
            get { return (string)this["BerichtMaStdOffeneAftSummeAFtNr"]; }
            set { this["BerichtMaStdOffeneAftSummeAFtNr"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BerichtMaStd_StdBewertet
        {
            get { return (string)this["BerichtMaStd_StdBewertet"]; }
            set { this["BerichtMaStd_StdBewertet"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BerichtMaStd_SelektionAuft
        {
            get { return (string)this["BerichtMaStd_SelektionAuft"]; }
            set { this["BerichtMaStd_SelektionAuft"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string AnzTageVorAusscheidung
        {
            get { return (string)this["AnzTageVorAusscheidung"]; }
            set { this["AnzTageVorAusscheidung"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string AusgeschiedeneMaInBerichtAnzeigen
        {
            get { return (string)this["AusgeschiedeneMaInBerichtAnzeigen"]; }
            set { this["AusgeschiedeneMaInBerichtAnzeigen"] = value; }
        }

        /// <summary>
        /// Each Hinweis_Gesehen_ entry is a separate text key with an empty default. Adding another
        /// needs a new property here, since the indexer rejects unknown names.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Hinweis_Gesehen_MitarbeiterStunden
        {
            get { return (string)this["Hinweis_Gesehen_MitarbeiterStunden"]; }
            set { this["Hinweis_Gesehen_MitarbeiterStunden"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Hinweis_Gesehen_Monatsbericht
        {
            get { return (string)this["Hinweis_Gesehen_Monatsbericht"]; }
            set { this["Hinweis_Gesehen_Monatsbericht"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Hinweis_Gesehen_Multiple_Auswahl
        {
            get { return (string)this["Hinweis_Gesehen_Multiple_Auswahl"]; }
            set { this["Hinweis_Gesehen_Multiple_Auswahl"] = value; }
        }

        /// <summary>
        /// The last setting. It is text like the others, so callers convert it to hours themselves.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string StdTagesarbeitszeit
        {
            get { return (string)this["StdTagesarbeitszeit"]; }
            set { this["StdTagesarbeitszeit"] = value; }
        }
    }
}
