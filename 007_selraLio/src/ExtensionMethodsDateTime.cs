/*
 * Date helpers for a working-day calendar: week labels, SQL text for calendar lookups, counting
 * working days, parsing loosely formatted dates and simple calendar arithmetic. GetWorkingDay and
 * NextWorkingDay rely on WerkDagen, which steps one day at a time and asks IsKalenderDag whether
 * each day is free. IsKalenderDag rejects weekends itself and only queries the a5kalender table
 * for weekdays. An empty string from IsKalenderDag is what marks a working day throughout. Parsing
 * tries fixed Dutch formats before a culture-invariant fallback and returns null when nothing
 * matches.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using _elmeVik;
using _selraLio;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _selraLio
{
    public static class ExtensionMethodsDateTime
  {
    /// <summary>
    /// Returns the four-digit year followed by a two-digit week number. For a Sunday the offset is
    /// 3 - 6 = -3, so the preceding Thursday decides both the year and the week.
    /// </summary>
    public static string YearWeek(this DateTime input)
    {
      var info = CultureInfo.CurrentCulture;
      // The ISO-style rule is applied, and the year comes from the Thursday of the same week, so
      // around New Year the year always matches the week number.
      var thursday = input.AddDays(3 - ((int)input.DayOfWeek + 6) % 7);
      int week = info.Calendar.GetWeekOfYear(thursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
      return $"{thursday:yyyy}{week:00}";
    }

    /// <summary>
    /// Builds SQL text only and executes nothing. tkkalender is queried from compareDate over a
    /// window of 4 × |days|, the distinct values of the chosen column are sorted, and the row at
    /// offset |days| is taken. Example: days = -2 gives compareDate = date - 8 days, window 8,
    /// descending order and offset 2. days = 3 keeps date, with window 12, ascending order and
    /// offset 3. bedrijfid and the column name go into the text unquoted.
    /// </summary>
    public static string NextOrPrevCalenderdateStatement(this DateTime date, int days, int vrijOfBetaal = 0, int bedrijfid = 0)
    {
      var vrijHeader = vrijOfBetaal == 0 ? "vorigewerkdag" : "overmaken";
      int absDays = Math.Abs(days);
      var compareDate = days < 0 ? date.AddDays(days * 4) : date;
      int correction = absDays * 4;

      var sqlString =
          $"select top 1 ov.{vrijHeader} from (select distinct {vrijHeader} from tkkalender({bedrijfid}, {compareDate.Quote()}, {correction}) " +
          $"order by {vrijHeader} {(days < 0 ? "desc" : "")} offset {absDays} rows) ov";

      return sqlString;
    }

    /// <summary>
    /// Returns a signed count of calendar days, not working days, to add to input to reach the
    /// aantal-th working day. If kalender is not 1, or aantal is 0, it returns aantal unchanged.
    /// Example without holidays: from a Friday with aantal = 1, Saturday and Sunday fail the check
    /// and Monday passes, so totaal is 3. Each weekday checked costs one database query.
    /// </summary>
    public static int WerkDagen(this DateTime input , int kalender, int aantal, ISqlBase sqlBase, int vrijOfBetaal = 0)
    {
        int i;
        var werkDagCount = 0;

        var totaal = aantal;

        DateTime wkDag;
        if (aantal > 0  && kalender == 1)
        {
            i = 1;
            totaal = 0;
            while (werkDagCount < aantal)
            {
                // Counting starts at the day after the input (i = 1), so the caller lands on the
                // aantal-th working day after it.
                wkDag = input.AddDays(i);

                // An empty result means a working day; any message counts the day as free, but the
                // day still adds to totaal.
                if (wkDag.IsKalenderDag(kalender, sqlBase, vrijOfBetaal) == string.Empty)
                {
                    werkDagCount++;
                }
                totaal++;
                i++;
            }
        }
        else if (aantal < 0  && kalender == 1)
        {
            // Going backward starts at the day before the input, like the forward branch.
            i = -1;
            totaal = 0;
            while (werkDagCount > aantal)
            {
                wkDag = input.AddDays(i);
                if (wkDag.IsKalenderDag(kalender, sqlBase, vrijOfBetaal) == string.Empty)
                {
                    werkDagCount--;
                }
                totaal--;
                i--;
            }
        }
        return totaal;
    }

    /// <summary>
    /// Null, or a value whose text is empty, gives null. A DateTime passes through unchanged. Other
    /// values are parsed from ToString() against the formats below in order, and the first match
    /// wins.
    /// </summary>
    public static DateTime? DetermineDateTime(this object setValue)
    {
      var newDate = DateTime.Now;
      try
      {
        if (setValue == null || string.IsNullOrEmpty(setValue.ToString()))
          return null;

        if (setValue is DateTime)
        {
          newDate = (DateTime) setValue;
          return newDate;
        }

        // Parsing uses the nl-NL culture. These patterns have no time-zone part, so results keep
        // the Unspecified kind.
        if (DateTime.TryParseExact(setValue.ToString(), new[] { "dd-MM-yyyy", "d-M-yyyy", "dd-MM-yy", "dd-MM-yyyy HH:mm:ss", "dd-MM-yy HH:mm:ss" }, new CultureInfo("nl-NL"), DateTimeStyles.None, out newDate))
          return newDate;
        if (DateTime.TryParseExact(setValue.ToString(), new[] { "yyyyMMdd" }, new CultureInfo("nl-NL"), DateTimeStyles.None, out newDate))
          return newDate;
        if (DateTime.TryParseExact(setValue.ToString(), new[] { "ddMMyyyyHHmmss" }, new CultureInfo("nl-NL"), DateTimeStyles.None, out newDate))
          return newDate;
        if (DateTime.TryParseExact(setValue.ToString(), new[] { "d-M-yyyy HH:mm:ss" }, new CultureInfo("nl-NL"), DateTimeStyles.None, out newDate))
          return newDate;
        if (DateTime.TryParseExact(setValue.ToString(), new[] {"yyyyMMddHHmmss"}, new CultureInfo("nl-NL"), DateTimeStyles.None, out newDate))
          return newDate;
        // The invariant parse is tried after the Dutch formats, so an ambiguous value such as
        // 03-05-2024 is read day-first by the dd-MM patterns.
        if (DateTime.TryParse(setValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out newDate))
          return newDate;

        // Reached when no pattern matched; execution then falls through to return null.
        Debugger.Break();
      }
      catch (Exception ex)
      {
        // Exceptions from ToString or parsing are logged and turned into a null result.
        Logger.Error(ex, $"problem converting '{setValue}' to dateTime");
        Debugger.Break();
      }
      return null;
    }

    /// <summary>
    /// Uses the current culture's week rule and first day of week, so near New Year it can differ
    /// from the week number in YearWeek.
    /// </summary>
    public static int Date2Week(this DateTime input)
    {
      var dfi = DateTimeFormatInfo.CurrentInfo;
      var cal = dfi.Calendar;
      return cal.GetWeekOfYear(input, dfi.CalendarWeekRule, dfi.FirstDayOfWeek);
    }

    /// <summary>
    /// Determines date of the next friday
    /// </summary>
    /// <param name="input"></param>
    /// <returns>Next friday. If input is a friday, input is returned</returns>
    public static DateTime NextFriday(this DateTime input)
    {
      // DayOfWeek runs from Sunday = 0 to Saturday = 6, so Saturday needs 6 days and Monday needs
      // 5 - 1 = 4. The time of day is kept.
      var dayOfWeek = (int)input.DayOfWeek;
      if (dayOfWeek == 5)
        return input;
      return input.AddDays(dayOfWeek > 5 ? 6 : 5 - dayOfWeek);
    }

    /// <summary>
    /// Determine the first day of the next quarter
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static DateTime NextQuarterStartDate(this DateTime input)
    {
      // Example: month 11 gives quarter 4 and first month 10; adding three months rolls over to
      // January of the next year. The time of day is dropped.
      int quarterNumber = (input.Month - 1) / 3 + 1;
      DateTime firstDayOfTheMonth = new DateTime(input.Year, (quarterNumber - 1) * 3 + 1, 1);
      return firstDayOfTheMonth.AddMonths(3);
    }

    /// <summary>
    /// Retrieve the number of days until the next working day after input datetime
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static double NextWorkingDay(this DateTime input, ISqlBase sqlBase)
    {
      // The difference is always whole days because GetWorkingDay adds an integer count; from a
      // Friday without holidays it is 3.
      return (input.GetWorkingDay(1, sqlBase) - input).TotalDays;
    }

    public static DateTime GetWorkingDay(this DateTime input, int aantal, ISqlBase sqlBase)
    {
      // Always uses calendar 1 and the default vrij column. A negative aantal steps backward.
      var x = input.AddDays(input.WerkDagen(1, aantal, sqlBase));
      return x;
    }

    /// <summary>
    /// Returns an empty string for a working day and a Dutch message for a weekend or a holiday.
    /// With kalender other than 1, every day counts as working. vrijOfBetaal = 1 checks the
    /// geenbetaalverkeer column; any other value checks the vrij column.
    /// </summary>
    public static string IsKalenderDag(this DateTime input, int kalender, ISqlBase sqlBase, int vrijOfBetaal = 0)
    {
      string results = string.Empty;
      string veld = vrijOfBetaal == 1 ? "geenbetaalverkeer" : "vrij";

      if (kalender == 1)
          if (input.DayOfWeek == DayOfWeek.Saturday || input.DayOfWeek == DayOfWeek.Sunday)
              results = " -datum valt in het weekeinde!";
          else
          {
              // Only weekdays reach this query. The table name is prefixed with the session's
              // design database name, and the date is matched through Quote().
              if (sqlBase.HasRecords($@"SELECT kal.kalenderid FROM " + VelraVexSession.Instance.DesignDb + "a5kalender kal WHERE" +
                                 $@"                                            kal.Feestdag ={input.Quote()}" +
                                 $@"                                            AND kal.{veld}=1"))
                  results = " -datum is een vrije feestdag!";
          }

      return results;
    }

        /// <summary>
        /// Expects exactly three parts separated by single spaces: day, Dutch month name in any
        /// letter case, and year. 'maart' sits at index 2, giving month 3.
        /// </summary>
        public static DateTime ConvertNlDateToDateTime(this string input)
        {
            string[] months = { "januari", "februari", "maart", "april", "mei", "juni", "juli", "augustus", "september", "oktober", "november", "december" };

            string[] parts = input.Split(' ');
            if (parts.Length != 3)
            {
                throw new FormatException("Ongeldige datum, verwacht formaat: 'dd maand yyyy'");
            }

            int day = int.Parse(parts[0]);
            // An unknown month name gives IndexOf -1, so month becomes 0 and the DateTime
            // constructor throws ArgumentOutOfRangeException. A non-numeric day or year makes
            // int.Parse throw FormatException.
            int month = Array.IndexOf(months, parts[1].ToLower()) + 1;
            int year = int.Parse(parts[2]);

            return new DateTime(year, month, day);
        }
    }
}
