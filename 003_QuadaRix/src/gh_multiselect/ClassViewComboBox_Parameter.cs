namespace MultiSelect
{
    /// <summary>
    /// Prozessweiter Schalter für die Mitarbeiter-Mehrfachauswahl: wird er vor dem Aufbau der
    /// Auswahl gesetzt, liest ClassSettings.doGetAnzTageVorAusscheidung die Zahl der Tage für
    /// den Mitarbeiter-Stundenbericht.
    /// </summary>
    public static class ClassViewComboBox_Parameter
    {
        private static bool bMitarbeiterAnzeigenFuerBericht = false;

        public static void setMitarbeiterAnzeigenFuerBericht(bool bAnzeigen)
        {
            bMitarbeiterAnzeigenFuerBericht = bAnzeigen;
        }

        public static bool isMitarbeiterAnzeigenFuerBericht()
        {
            return bMitarbeiterAnzeigenFuerBericht;
        }
    }
}
