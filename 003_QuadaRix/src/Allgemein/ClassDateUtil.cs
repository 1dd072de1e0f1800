using System;
using System.Globalization;

namespace QuadaRix.Allgemein {
  public static class ClassDateUtil {
    /// <summary>
    /// Ermittelt den Wochentag für das angegebene Datum.
    /// </summary>
    /// <param name="dayOfWeek"><see cref="DayOfWeek"/>-Instanz</param>
    /// <returns>Der lokalisierte Wochentag für das angegebene Datum.</returns>
    /// <example>
    /// <code>
    /// string weekday = ClassDateUtil.GetDayName(DateTime.Now.DayOfWeek);
    /// </code>
    /// </example>
    public static string GetDayName(DayOfWeek dayOfWeek) {
      // The name follows the current culture, so the same day yields different text on differently
      // configured machines.
      return CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(dayOfWeek);
    }
  }
}
