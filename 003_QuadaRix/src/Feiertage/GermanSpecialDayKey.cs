/*
 * Enumerates 27 German holidays and special days, each given an explicit integer from 0 to 26, so
 * a member's number does not depend on its position in the list.
 */
namespace QuadaRix.Feiertage {
    public enum GermanSpecialDayKey {
        Neujahr = 0,
        HeiligeDreiKönige = 1,
        Valentinstag = 2,
        Maifeiertag = 3,
        MariaHimmelfahrt = 4,
        TagDerDeutschenEinheit = 5,
        Reformationstag = 6,
        Allerheiligen = 7,
        HeiligerAbend = 8,
        ErsterWeihnachtstag = 9,
        ZweiterWeihnachtstag = 10,
        /// <summary>
        /// Values run without gaps; adding a new key after 26 leaves every existing value
        /// unchanged.
        /// </summary>
        Rosenmontag = 11,
        Aschermittwoch = 12,
        Gründonnerstag = 13,
        Karfreitag = 14,
        Ostersonntag = 15,
        Ostermontag = 16,
        ChristiHimmelfahrt = 17,
        Pfingstsonntag = 18,
        Pfingstmontag = 19,
        Fronleichnam = 20,
        ErsterAdvent = 21,
        ZweiterAdvent = 22,
        DritterAdvent = 23,
        VierterAdvent = 24,
        Totensonntag = 25,
        BußUndBettag = 26 }
}
