using System;
using System.Text.RegularExpressions;

namespace _selraLio
{
    /// <summary>
    /// Helpers carried over from the older 2Work code; callers also reach them through
    /// "using static".
    /// </summary>
    public static class ExtensionMethodsLegacy
    {
        /// <summary>
        /// The working date with the current time of day, for example work date 5 March 2024 at
        /// 14:30 gives 2024-03-05 14:30.
        /// </summary>
        public static DateTime Werkmoment(this DateTime workDate)
        {
            return workDate.Werkmoment(0);
        }

        /// <summary>
        /// In test mode (testMode not 0) the time of day stays at 0:00, so results do not depend on
        /// the clock.
        /// </summary>
        public static DateTime Werkmoment(this DateTime workDate, int testMode)
        {
            return testMode == 0 ? workDate.Date + DateTime.Now.TimeOfDay : workDate.Date;
        }

        public static decimal DecimalMinimaal(this decimal value, decimal minimum)
        {
            return Math.Max(value, minimum);
        }

        public static int Minimaal(this int value, int minimum)
        {
            return Math.Max(value, minimum);
        }

        /// <summary>
        /// A parameter string holds key=value pairs, for example "server=x&amp;params=y", and is no
        /// function call.
        /// </summary>
        public static bool IsParamString(string input)
        {
            return !string.IsNullOrEmpty(input) && input.Contains("=") && !input.IsfunctionCall();
        }

        /// <summary>
        /// SQL text that goes to the database as it is: it starts with a statement keyword.
        /// </summary>
        public static bool IsQuery(string input)
        {
            return Regex.IsMatch(input ?? "", @"^\s*(select|insert|update|delete|exec|execute|with|declare|merge|truncate)\b", RegexOptions.IgnoreCase);
        }
    }
}
