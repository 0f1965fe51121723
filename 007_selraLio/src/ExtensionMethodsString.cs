using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using _selraLio.General;
using System.Globalization;
namespace _selraLio
{
    /// <summary>
    /// Extensions for string
    /// </summary>
    public static class ExtensionMethodsString
    {
        private static readonly Dictionary<string, string> months = new Dictionary<string, string>()
                                                                        {
                                                                            { "jan","01" }, { "januari","01" },
                                                                            { "feb","02" }, { "februari","02" },{ "mrt","03" }, { "maart","03" }, { "apr","04" }, { "april","04" }, 
                                                                            { "mei","05" }, { "jun","06" }, { "juni","06" }, { "jul","07" }, { "juli","07" }, { "aug","08" },
                                                                            { "augustus","08" }, { "sep","09" },{ "sept","09" }, { "september","09" },{ "okt","10" }, { "oktober","10" }, 
                                                                            { "nov","11" }, { "november","11" }, { "dec","12" }, { "december","12" } };
        public static VelraVexSession Instance { get; set; }
        /// <summary>
        /// Check if string is a decimal
        /// </summary>
        /// <param name="input">Input string</param>
        /// <returns>Is it a decimal</returns>
        public static bool IsDecimal(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            return decimal.TryParse(input, out var _);
        }

        /// <summary>
        /// For use in H3 filters querystring for example company=company 1
        /// </summary>
        /// <param name="input">Input string</param>
        /// <param name="find">String to search for</param>
        /// <returns>Value if found or null</returns>
        public static string Request_Querystring(this string input, string find)
        {
            var filterquery = input.ToValueDictionary();
            if (filterquery.ContainsKey(find))
            {
                return filterquery.GetAs<string>(find);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Does the input contain Chinese characters
        /// </summary>
        /// <param name="input">Input to test</param>
        /// <returns>If a Chinese character is detected</returns>
        public static bool ContainsChinese(this string input)
        {
            Regex chineseChar = new Regex(@"\p{IsCJKUnifiedIdeographs}");
            bool haschinese = chineseChar.IsMatch(input);
            return haschinese;
        }

        /// <summary>
        /// Is Input Numeric
        /// </summary>
        /// <param name="source">Input string</param>
        /// <returns>Is numeric</returns>
        public static bool IsNumeric(this string source)
        {
            foreach (char c in source)
                if ((c < '0' || c > '9') && c != ',' && c != ',')
                    return false;
            return true;
        }

        /// <summary>
        /// Remove Quote " from input string
        /// </summary>
        /// <param name="value">Input string</param>
        /// <returns>String with Quote removed for string that start and end with</returns>
        public static string RemoveQuote(this string value)
        {
            if (value.StartsWith("\"") && value.EndsWith("\""))
            {
                if (value.Length >= 2)
                {
                    value = value.Substring(1, value.Length - 2);
                }
                else
                {
                    value = "";
                }
            }

            if (value.StartsWith("'") && value.EndsWith("'"))
            {
                if (value.Length >= 2)
                {
                    value = value.Substring(1, value.Length - 2);
                }
                else
                {
                    value = "";
                }
            }

            return value;
        }

        /// <summary>
        /// Replace Varibales with & with a value
        /// </summary>
        /// <param name="input">Input string</param>
        /// <param name="data">Input dictionary of data</param>
        /// <param name="force">Force empty value. If not found</param>
        /// <returns>string with the replacements</returns>
        public static string ReplaceVariables(this string input, Dictionary<string, string> data, bool force = false)
        {
            var matches = Regex.Matches(input, @"\[\&([^\]]*)\]");
            foreach (Match m in matches)
            {
                if (m.Success && m.Groups != null && m.Groups.Count > 1 && data.ContainsKey(m.Groups[1].Value))
                {
                    input = input.Replace(m.Value, data[m.Groups[1].Value]);
                }
            }

            if (force)
            {
                foreach (Match m in Regex.Matches(input, @"\[\&([^\]]*)\]"))
                {
                    if (m.Success && m.Groups != null && m.Groups.Count > 1)
                    {
                        input = input.Replace(m.Value, "");
                    }
                }
            }

            return input;
        }

        /// <summary>
        /// Is commandLine a function call
        /// </summary>
        /// <param name="commandLine">Input string</param>
        /// <returns>Is a function call</returns>
        public static bool IsfunctionCall(this string commandLine)
        {
            if (IsBlank(commandLine))
            {
                return false;
            }

            if (commandLine.IndexOf("(") > -1)
            {
                var functionName = commandLine.Substring(0, commandLine.IndexOf("("));
                if (functionName.IndexOf(' ') > 0)
                {
                    return false;
                }

                var regex = new Regex(@"\b([A-Za-z_][A-Za-z0-9_]*)\s*\(([^)]*)\)", RegexOptions.Compiled);
                return regex.Matches(commandLine).Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Replace [#singularsection#Pluralsection] with the right version
        /// </summary>
        /// <param name="text">input string</param>
        /// <param name="single">isSingular</param>
        /// <returns>String with replacements</returns>
        public static string ReplacePlural(this string text, bool single)
        {
            string newtext = text;
            var reg = new Regex(@"\[#(.*?)#]");
            var matches = reg.Matches(text);
            foreach (Match m in matches)
            {
                newtext = newtext.Replace(m.Value, m.Groups[1].Value.Split('#')[single ? 0 : 1]);
            }

            return newtext;
        }

        /// <summary>
        /// Replace words
        /// </summary>
        /// <param name="input">input String</param>
        /// <param name="data">Dictionary with replacements</param>
        /// <returns>String with replacements</returns>
        public static string ReplaceWords(this string input, Dictionary<string, string> data)
        {
            return data.Aggregate(input, (current, value) => current.Replace(value.Key, value.Value));
        }

        /// <summary>
        /// Replace Variables in the form [&variablename]
        /// </summary>
        /// <param name="input">Inout string to process</param>
        /// <param name="data">Lookup values dictionary</param>
        /// <param name="force">Force empty value. If not found</param>
        /// <returns>String with replacements</returns>
        public static string ReplaceVariables(this string input, Dictionary<string, object> data, bool force = false, bool isSql = false)
        {
            if (input == null)
            {
                return null;
            }

            var matches = Regex.Matches(input, @"\[\&([^\]]*)\]");
            foreach (Match m in matches)
            {
                if (m.Success && m.Groups[1].Value.ToString().Equals("werkdatum", StringComparison.OrdinalIgnoreCase))
                {
                    input = input.Replace(m.Value, Instance.WorkDate.ToString("yyyy-MM-dd"));
                }
                else if (m.Success && m.Groups != null && m.Groups.Count > 1 && data.ContainsKey(m.Groups[1].Value))
                {
                    if (m.Value.EndsWith(".quote", StringComparison.OrdinalIgnoreCase) )
                    {
                        input = input.Replace(m.Value, data[m.Groups[1].Value]?.ToString());
                    }
                    else if (data[m.Groups[1].Value] is DBNull || data[m.Groups[1].Value] == null)
                    {
                        input = input.Replace(m.Value, m.Groups[1].Value.EndsWith("id", StringComparison.OrdinalIgnoreCase) ? "0" : "''");
                    }
                    else
                    {
                        input = input.Replace(m.Value, data[m.Groups[1].Value]?.ToString());
                    }
                }
            }

            if (force)
            {
                foreach (Match m in Regex.Matches(input, @"\[\&([^\]]*)\]"))
                {
                    if (m.Success && m.Groups != null && m.Groups.Count > 1)
                    {
                        if (m.Groups[1].Value.EndsWith("id", StringComparison.OrdinalIgnoreCase))
                        {
                            input = input.Replace(m.Value, "0");
                        }
                        else
                        {
                            input = input.Replace(m.Value, isSql ? "''" : "");
                        }
                    }
                }
            }

            return input;
        }

        /// <summary>
        /// What is neccesary again
        /// </summary>
        /// <param name="input"> input to parse</param>
        /// <param name="search"> input to find</param>
        /// <param name="replace"> input to replace with</param>
        /// <param name="numberOfRuns">number of replacements</param>
        /// <param name="oneRun">clean up once or do it again</param>
        /// <returns></returns>
        public static string ReplaceAll(this string input, string search, string replace, int numberOfRuns = 0, bool oneRun = false)
        {
            int replaceruns = 0;
            int lastPosition = 0;
            if (string.IsNullOrEmpty(search))
            {
                return input;
            }

            string firstString = input;
            while (firstString.Contains(search))
            {
                int pos = firstString.IndexOf(search, lastPosition);
                if (pos < 0 || (replaceruns == numberOfRuns && numberOfRuns > 0))
                {
                    break;
                }

                replaceruns++;
                if (oneRun)
                {
                    lastPosition = pos + search.Length; // used when replacing with more levels e.g. R0 --> reR0aR0nd
                }
                else if (replace != null && replace.Contains(search))
                {
                    lastPosition = pos + replace.Length; // the replacement holds the search text again: go on after it
                }

                firstString = firstString.Substring(0, pos) + replace + firstString.Substring(pos + search.Length);
            }

            return firstString;
        }

        /// <summary>
        /// Remove Quotes from a string
        /// </summary>
        /// <param name="input">Input string to process</param>
        /// <returns>Stripped off quote and replaced double quote with a single on</returns>
        public static string UnQuote(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            if (input.StartsWith("'", StringComparison.InvariantCultureIgnoreCase))
            {
                return input.Trim(new[] { '\'' }).Replace("''", "'");
            }

            if (input.StartsWith("\"", StringComparison.InvariantCultureIgnoreCase))
            {
                return input.Trim(new[] { '"' }).Replace("\"\"", "\"");
            }

            return input;
        }

        /// <summary>
        /// Split input string on comma
        /// </summary>
        /// <param name="input">Input to split on comma's</param>
        /// <returns>Split string values as array</returns>
        public static string[] SplitOnComma(this string input)
        {
            return Regex.Split(input, ",(?=(?:[^\\\"]*\\\"[^\\\"]*\\\")*[^\\\"]*$)(?=(?:[^']*'[^']*')*[^']*$)").Select(t => UnQuote(t.Trim(new[] { ' ' }))).Where(t => !string.IsNullOrWhiteSpace(t)).ToArray();
        }

        /// <summary>
        /// Split input string on &
        /// </summary>
        /// <param name="input">Input to split on Ampersant</param>
        /// <returns>Split string values as array</returns>
        public static string[] SplitOnAmpersant(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return new string[] { };
            }

            input = input.Replace(Environment.NewLine, "&&");
            return Regex.Split(input, @"(?<!\[)&(?=(?:[^\""]*\""[^\""]*\"")*[^\""]*$)(?=(?:[^']*'[^']*')*[^']*$)")
                .Select(t => UnQuote(t.Trim(new[] { ' ' })))
                .Where(t => !string.IsNullOrWhiteSpace(t))
                .ToArray();
        }

        /// <summary>
        /// Split input string on =
        /// </summary>
        /// <param name="input">Input to split on equal</param>
        /// <returns>Split string values as array</returns>
        public static string[] SplitOnEqual(this string input)
        {
            return Regex.Split(input, @"=(?=(?:[^\""]*\""[^\""]*\"")*[^\""]*$)(?=(?:[^']*'[^']*')*[^']*$)").Select(t => UnQuote(t.Trim(new[] { ' ' }))).ToArray();
        }

        /// <summary>
        /// Split input string on the first =
        /// </summary>
        /// <param name="input">Input to split on FirstEqual</param>
        /// <returns>Split string values as array</returns>
        public static string[] SplitOnFirstEqual(this string input)
        {
            return Regex.Split(input, @"^(.+?)=(.+)$").Where(t => !string.IsNullOrEmpty(t)).Select(t => UnQuote(t.Trim())).ToArray();
        }

        /// <summary>
        /// Split input on crlf carriage return for a file
        /// </summary>
        /// <param name="fileContent">Input string to process</param>
        /// <returns>array of split values</returns>
        public static string[] SplitOnCrLf(this string fileContent)
        {
            var r = new Regex(@"^([^""\r\n]*(?:(?:""[^""]*"")*[^""\r\n]*))", RegexOptions.Multiline);

            //Splits the string
            MatchCollection matches = r.Matches(fileContent);
            var splitValues = new string[matches.Count];
            for (var i = 0; i < matches.Count; i++)
            {
                var match = matches[i];
                splitValues[i] = match.Value;
            }

            return splitValues;
        }

        /// <summary>
        /// Convert string to Key Value pair based dictionary having a value of o
        /// </summary>
        /// <param name="input">Input string</param>
        /// <param name="caseInsensitive">Is it case insensitive</param>
        /// <param name="allowDuplicates">Allow doubles</param>
        /// <param name="defaultBool">A key without "=" gets the value true, so "modal&amp;id=3" gives modal = true</param>
        /// <param name="removequotation">Quotes around the values are removed</param>
        /// <param name="fromJson">Input that starts with "{" is read as a JSON object</param>
        /// <returns>Dictionary if string is not null, and it would contain =</returns>
        public static Dictionary<string, object> ToValueDictionary(this string input, bool allowDuplicates = false, bool caseInsensitive = true, bool defaultBool = false, bool removequotation = false, bool fromJson = false)
        {
            if (fromJson && (input?.TrimStart().StartsWith("{") ?? false))
            {
                return new Dictionary<string, object>(Json.FromJson<Dictionary<string, object>>(input), caseInsensitive ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
            }

            if ((input?.Contains("=") ?? false) || (defaultBool && !string.IsNullOrEmpty(input)))
            {
                return input.SplitOnAmpersant().ToValueDictionary(allowDuplicates, caseInsensitive, defaultBool, removequotation);
            }

            return new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Convert string split on & to a dictionary of content value dictionaries
        /// </summary>
        /// <param name="input">Input string</param>
        /// <param name="allowDuplicates">Allow doubles</param>
        /// <param name="caseInsensitive">Is it case insensitive</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<string, Dictionary<string, object>> ToContentValueDictionary(this string input, bool allowDuplicates = false, bool caseInsensitive = true)
        {
            return input.SplitOnAmpersant().ToContentValueDictionary(allowDuplicates, caseInsensitive);
        }

        /// <summary>
        /// Split string into chunks
        /// </summary>
        /// <param name="source">Input string to process</param>
        /// <param name="maxLength">Max to split</param>
        /// <returns>Array of values split to max length</returns>
        public static string[] SplitToChunks(this string source, int maxLength)
        {
            return source.Where((x, i) => i % maxLength == 0).Select((x, i) => new string(source.Skip(i * maxLength).Take(maxLength).ToArray())).ToArray();
        }

        /// <summary>
        /// If string is empty return defaultValue
        /// </summary>
        /// <param name="input">what you want to test</param>
        /// <param name="defaultValue">what you want to return if string is null or empty</param>
        /// <returns>the value if input is not null otherwise the defaultValue input is returned</returns>
        public static string IfEmpty(this string input, string defaultValue)
        {
            return !string.IsNullOrEmpty(input) ? input : defaultValue;
        }

        /// <summary>
        /// Convert string to a sepecified ENUM
        /// </summary>
        /// <typeparam name="T">Any Enum type value</typeparam>
        /// <param name="input">Enum value as string</param>
        /// <returns>Enum of type needed</returns>
        public static T ToEnum<T>(this string input) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }

            foreach (T val in Enum.GetValues(typeof(T)))
            {
                if (val.ToString().ToLower().Equals(input.Trim().ToLower()))
                {
                    return val;
                }

                if (typeof(T).GetField(val.ToString()).GetCustomAttributes(false).OfType<DescriptionAttribute>().SingleOrDefault()?.Description.ToLower() == input.ToLower())
                {
                    return val;
                }
            }

            throw new ArgumentException("name", "is not a valid value for this enum");
        }

        /// <summary>
        /// Like with wild cards available and not case sensitive
        /// </summary>
        /// <param name="toSearch">Input value to scan to</param>
        /// <param name="toFind">Pattern find</param>
        /// <returns>Is found or not</returns>
        public static bool Like(this string toSearch, string toFind)
        {
            if (string.IsNullOrWhiteSpace(toSearch))
            {
                return false;
            }

            return new Regex(@"\A" + new Regex(@"\.|\$|\^|\{|\[|\(|\||\)|\*|\+|\?|\\").Replace(toFind.ToLower(), ch => @"\" + ch).Replace('_', '.').Replace("%", ".*") + @"\z", RegexOptions.Singleline).IsMatch(toSearch.ToLower());
        }

        /// <summary>
        /// Add last char if not there
        /// </summary>
        /// <param name="source">the input string</param>
        /// <param name="lastChar">char to force at the end</param>
        /// <returns>input string with lastChar added if not already there</returns>
        public static string WithLastChar(this string source, string lastChar)
        {
            if (source == null)
            {
                return "";
            }

            return source + (source.EndsWith(lastChar) ? "" : lastChar);
        }

        /// <summary>
        /// Split a string with ; to a dictionary
        /// </summary>
        /// <param name="source">the input string</param>
        /// <returns>dictionary of string in string out</returns>
        public static Dictionary<string, object> SplitSemicolonToDictionary(this string source)
        {
            var split = source.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length % 2 == 0)
            {
                var dict = new Dictionary<string, object>();
                for (var i = 0; i < split.Length; i += 2)
                {
                    dict.Add(split[i], split[i + 1]);
                }

                return dict;
            }

            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Parse string to int and use default value when it fails
        /// </summary>
        /// <param name="input">String to parse</param>
        /// <param name="def">default value when it fails</param>
        /// <returns>parsed value or default</returns>
        public static int ParseInt(this string input, int def = 0)
        {
            if (!string.IsNullOrEmpty(input) && int.TryParse(input, out var val))
            {
                return val;
            }

            return def;
        }

        /// <summary>
        /// Parse string to datetime and use DateTime.Now() when it fails
        /// </summary>
        /// <param name="input">String to parse</param>
        /// <param name="parseTime">parse to time</param>
        /// <returns>parsed value or default</returns>
        public static DateTime ParseDateTime(this string input, bool parseTime)
        {
            if (!string.IsNullOrEmpty(input))
            {
                var match = Regex.Match(input, @"[\s-](\w+)[\s-]");
                if (match.Success && months.ContainsKey(match.Groups[1].Value.ToLower()))
                {
                    input = input.Replace(match.Groups[1].Value, months[match.Groups[1].Value.ToLower()]);
                }

                if (parseTime)
                {
                    if (DateTime.TryParseExact(input, new[] { "dd-MM-yy HH:mm:ss", "d-MM-yy HH:mm:ss", "dd MM yy HH:mm:ss", "d MM yy HH:mm:ss", "dd-MM-yyyy HH:mm:ss", "d-MM-yyyy HH:mm:ss", "dd MM yyyy HH:mm:ss", "d MM yyyy HH:mm:ss", "dd-MM-yyyy HH:mm", "d-MM-yyyy HH:mm", "dd MM yyyy HH:mm", "d MM yyyy HH:mm" }, CultureInfo.GetCultureInfo("nl-NL"), DateTimeStyles.AllowWhiteSpaces, out var _ret))
                    {
                        return _ret;
                    }
                }
                else
                {
                    if (DateTime.TryParseExact(input, new[] { "dd-MM-yyyy", "d-MM-yyyy", "dd MM yyyy", "d MM yyyy" }, CultureInfo.GetCultureInfo("nl-NL"), DateTimeStyles.AllowWhiteSpaces, out var _ret))
                    {
                        return _ret;
                    }
                }
            }

            return DateTime.Now;
        }

        /// <summary>
        /// Splits a string by a delimiter, removes the delimiter from the first part, and outputs the second part without the delimiter.
        /// </summary>
        /// <param name="input">The input string to split.</param>
        /// <param name="delimiter">The delimiter to split the string by. Defaults to ";".</param>
        /// <param name="part2out">The second part of the string without the delimiter, or an empty string if the delimiter is not found.</param>
        /// <returns>The first part of the string without the delimiter, or the original string if the delimiter is not found.</returns>
        public static string Splits(this string input, string delimiter, out string part2out)
        {
            if (input.Contains(delimiter))
            {
                part2out = input.Substring(input.IndexOf(delimiter, StringComparison.InvariantCultureIgnoreCase) + delimiter.Length);
                return input.Substring(0, input.IndexOf(delimiter, StringComparison.InvariantCultureIgnoreCase));
            }
            else
            {
                part2out = "";
                return input;
            }
        }

        /// <summary>
        /// Returns the substring of a given string that lies between two specified characters, excluding the characters themselves.
        /// </summary>
        /// <param name="input">The input string to search within.</param>
        /// <param name="charFrom">The character to start the search from.</param>
        /// <param name="charTo">The character to end the search at.</param>
        /// <returns>
        /// The substring of the input string that lies between the two specified characters.
        /// If either character is not found, an empty string is returned.
        /// </returns>
        public static string BetweenChars(this string input,char charFrom,char charTo)
        {
            var indexFrom = input.IndexOf(charFrom);

            // If the start character is not found, return an empty string
            if (indexFrom == -1)
            {
                return "";
            }

            // Find the first occurrence of the end character after the start character
            var indexTo = input.IndexOf(charTo, indexFrom + 1);

            // If the end character is not found, return an empty string
            if (indexTo == -1)
            {
                return "";
            }
            // Return the substring between the start and end characters
            return input.Substring(indexFrom+1, indexTo - indexFrom-1);
        }

        /// <summary>
        /// Splits a string into two parts based on a start delimiter, an optional end delimiter, and returns
        /// the first part of the string, while removing the delimited section from the original string. If
        /// the start delimiter is not found, an empty string is returned, and the original string is not
        /// changed.
        /// </summary>
        /// <param name="input">The input string to be split.</param>
        /// <param name="startDelimiter">The delimiter indicating the start of the first part of the string.</param>
        /// <param name="endDelimiter">The optional delimiter indicating the end of the first part of the string. If not provided, defaults to the
        /// end of the string.</param>
        /// <param name="part2out">The second part of the string split by the delimiters, excluding the first part.</param>
        /// <returns>
        /// The first part of the string split by the delimiters, where the delimited section is removed
        /// from the original string. If the start delimiter is not found, an empty string is returned.
        /// </returns>
        public static string Splits(this string input, string startDelimiter, string endDelimiter, out string part2out)
        {
            if (!string.IsNullOrEmpty(input) && !string.IsNullOrEmpty(startDelimiter) && input.Contains(startDelimiter, StringComparison.OrdinalIgnoreCase))
            {
                var startIndex = input.IndexOf(startDelimiter, StringComparison.OrdinalIgnoreCase);
                if (string.IsNullOrEmpty(endDelimiter) || !input.Substring(startIndex + startDelimiter.Length).Contains(endDelimiter, StringComparison.OrdinalIgnoreCase))
                {
                    part2out = input.Substring(startIndex + startDelimiter.Length);
                    return input.Substring(0, startIndex);
                }

                var endIndex = input.IndexOf(endDelimiter, startIndex + startDelimiter.Length, StringComparison.OrdinalIgnoreCase);
                part2out = input.Substring(startIndex + startDelimiter.Length, endIndex - startIndex - startDelimiter.Length);
                return input.Substring(0, startIndex) + input.Substring(endIndex + endDelimiter.Length);
            }
            else
            {
                part2out = string.Empty;
                return input;
            }
        }

        /// <summary>
        /// Splits a string into an array of substrings, based on a delimiter.
        /// </summary>
        /// <param name="input">The input string to be split.</param>
        /// <param name="delimiter">The delimiter that separates the substrings.</param>
        /// <returns>An array of substrings.</returns>
        /// <remarks>
        /// The comparison is ignore case.
        /// Returns an empty array if the input string is null.
        /// </remarks>
        [DebuggerStepThrough]
        public static string[] Split(this string input, string delimiter)
        {
            if (input == null)
            {
                return new string[] { };
            }

            return Regex.Split(input, delimiter, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Determines whether a string is an integer.
        /// </summary>
        /// <param name="input">The input string to check.</param>
        /// <returns>true if the input string is an integer; otherwise, false.</returns>
        [DebuggerStepThrough]
        public static bool IsInt(this string input)
        {
            return int.TryParse(input, out int _);
        }

        /// <summary>
        /// Removes consecutive spaces from a string and replaces them with a single space.
        /// </summary>
        /// <param name="input">The input string to be processed.</param>
        /// <returns>
        /// A new string with consecutive spaces removed and replaced with a single space.
        /// </returns>
        public static string CleanSpaces(this string input)
        {
            var newText = input;
            while (newText.Contains("  "))
            {
                newText = newText.Replace("  ", " ");
            }

            return newText;
        }

        /// <summary>
        /// Formats a given string using a specified format string.
        /// </summary>
        /// <param name="input">The input string to format.</param>
        /// <param name="format">The format string to use.</param>
        /// <returns>The formatted string.</returns>
        public static string Format(this string input, string format)
        {
            // Find the index of the last character of the format string
            var formatIsDesc = format.Length - 1;

            // Initialize the output string
            var output = string.Empty;

            // Iterate over the input characters
            foreach (var c in input.Reverse())
            {
                // Copy literal format characters until a digit placeholder
                while (formatIsDesc > -1 && format[formatIsDesc] != '#' && format[formatIsDesc] != '0')
                {
                    output = format[formatIsDesc] + output;
                    formatIsDesc--;
                }

                if (char.IsNumber(c))
                {
                    output = c + output; // Add the character to the output string
                }
                else
                {
                    output = 0 + output; // Add a zero to the output string
                }

                formatIsDesc--; // Move to the next character of the format string
            }

            // Add the remaining literal format characters to the output string
            if (formatIsDesc > -1)
            {
                while (formatIsDesc > -1 && format[formatIsDesc] != '#')
                {
                    output = format[formatIsDesc] + output;
                    formatIsDesc--;
                }
            }

            // Strip leading zeros where the format has optional digits
            if (!(output.Length > format.Length))
            {
                // Align the output string with the format string
                formatIsDesc = format.Length - output.Length;
                int pos = 0;
                while (pos < output.Length && ((format[formatIsDesc] == '#' && output[pos] == '0') || format[formatIsDesc] == output[pos]))
                {
                    if (format[formatIsDesc] == output[pos])
                    {
                        pos++;
                    }
                    else
                    {
                        if (pos == 0)
                        {
                            output = output.Substring(1);
                        }
                        else
                        {
                            output = output.Substring(0, pos) + output.Substring(pos + 1);
                        }
                    }

                    formatIsDesc++;
                }
            }

            // Return the formatted output string
            return output;
        }

        /// <summary>
        /// Determines whether the given string is a SQL statement.
        /// </summary>
        /// <param name="input">The string to check.</param>
        /// <returns>True if the string is a SQL statement; otherwise, false.</returns>
        [DebuggerStepThrough]
        public static bool IsSql(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            return input.StartsWith("select", StringComparison.OrdinalIgnoreCase) ||
                   input.StartsWith("with", StringComparison.OrdinalIgnoreCase) ||
                   input.StartsWith("update", StringComparison.OrdinalIgnoreCase) ||
                   input.StartsWith("delete", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// return if string is null or empty
        /// </summary>
        /// <param name="value">the input string</param>
        /// <returns>if string is empty</returns>
        [DebuggerStepThrough]
        public static bool IsBlank(this string value)
        {
            return value == null || value.Length == 0;
        }

        /// <summary>
        /// return a patr of a string after first dividing it
        /// </summary>
        /// <param name="input">input string</param>
        /// <param name="nr">index</param>
        /// <param name="divider">the dividor to split</param>
        /// <returns>part of string</returns>
        public static string PartNr(this string input, int nr, string divider)
        {
            var parts = input.Split(new[] { divider }, StringSplitOptions.None);
            if (parts.Length > nr)
            {
                return parts[nr];
            }

            return string.Empty;
        }

        public static string StringToHex(this string input)
        {
            var sb = new StringBuilder();

            foreach (var chr in input)
            {
                sb.Append(Convert.ToInt32(chr).ToString("x"));
            }

            return sb.ToString();
        }

        /// <summary>
        ///  remove all characters from string
        /// </summary>
        /// <param name="input">original string to work on</param>
        /// <param name="charsToRemove">array of characterst to remove</param>
        /// <returns>with the replacements</returns>
        public static string RemoveChars(this string input, params char[] charsToRemove)
        {
            var data = input ?? "";
            foreach (var toRemove in charsToRemove)
            {
                data = data.Replace(toRemove.ToString(), "");
            }

            return data;
        }

        /// <summary>
        /// Insensitive replace
        /// </summary>
        /// <param name="input">the input string</param>
        /// <param name="oldValue">old value</param>
        /// <param name="newvalue">new value</param>
        /// <returns>the updated string</returns>
        public static string ReplaceCaseInsensitive(this string input, string oldValue, string newvalue)
        {
            return Regex.Replace(input, Regex.Escape(oldValue), newvalue.Replace("$", "$$"), RegexOptions.IgnoreCase);
        }

        public static bool IsEqual(this string source, string toCheck, StringComparison comp = StringComparison.OrdinalIgnoreCase)
        {
            return source.Equals(toCheck, comp);
        }

        public static string FirstLower(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }

            return text.Substring(0, 1).ToLower() + text.Substring(1);
        }

        public static bool Contains(this string source, string toCheck, StringComparison comp = StringComparison.OrdinalIgnoreCase)
        {
            return source?.IndexOf(toCheck, comp) >= 0;
        }

        public static bool IgnoreSymbols(this string source, string toCheck, CompareOptions options)
        {
            if (string.IsNullOrEmpty(source))
            {
                return false;
            }

            if (string.IsNullOrEmpty(toCheck))
            {
                return false;
            }

            var culture = CultureInfo.InvariantCulture.CompareInfo;
            var index = culture.IndexOf(source, toCheck, options);
            return index >= 0;
        }

        /// <summary>
        /// Make the first char of a string uppercase
        /// </summary>
        /// <param name="input">The string to process</param>
        /// <returns>With the first letter as uppercase</returns>
        public static string FirstCharToUpper(this string input)
        {
            switch (input)
            {
                case null: throw new ArgumentNullException("input");
                case "": throw new ArgumentException("input cannot be empty", "input");
                default: return input.First().ToString().ToUpper() + input.Substring(1);
            }
        }

        /// <summary>
        /// Removes HTML tags from the image
        /// </summary>
        /// <param name="input">The source code to process</param>
        /// <returns>A new string with the tags removed</returns>
        public static string RemoveHtml(this string input)
        {
            return Regex.Replace(input, "<(.*?)>", "").Replace("<>", "").Replace("|", " ");
        }

        /// <summary>
        /// Removes double white spaces from the input
        /// </summary>
        /// <param name="input">The source code to process</param>
        /// <returns>A new string without the white spaces</returns>
        [DebuggerStepThrough]
        public static string OneSpace(this string input)
        {
            return Regex.Replace(input, "[ ]{2,}", " ");
        }

        public static string Between(this string input, string Start, string End)
        {
            int found = input.ToLower().IndexOf(Start.ToLower());
            int end = input.ToLower().IndexOf(End.ToLower());

            if (found >= 0 && found < end)
            {
                string text = input.Substring(found + Start.Length, end - found - Start.Length);
                return text;
            }
            else
            {
                return input;
            }
        }

        /// <summary>
        /// Removes the right part of the string 
        /// </summary>
        /// <param name="input">The string to process</param>
        /// <param name="length">The amount of characters to remove</param>
        /// <returns>The new string</returns>
        [DebuggerStepThrough]
        public static string StripEnd(this string input, int length)
        {
            if (input != null && (input.Length - length) > 0)
            {
                return input.Substring(0, input.Length - length);
            }

            return string.Empty;
        }

        public static string VanafTeken(this string input, char teken = '~')
        {
            if (input.Contains(teken))
            {
                return input.Split(teken)[1];
            }

            return input;
        }

        public static string BetaalbareTekens(this string input, string tekens = "", bool withNoSpaces = false)
        {
            var tekenSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz .()+&$*:;-/,%?@='\"";
            string vervang;
            if (!string.IsNullOrEmpty(tekens))
            {
                tekenSet = Instance.ComboLists.FirstOrDefault(c => c.ListName == "tekenset" && c.Reference == tekens)?.Specification;
                vervang = tekenSet?.Contains(" ") == true ? " " : "";
            }
            else
            {
                vervang = withNoSpaces ? "" : " ";
            }

            var sb = new StringBuilder();
            bool insertMode = false;

            var index = 0;
            foreach (char c in input)
            {
                char niewC = c;
                if ((c == '[' && index + 1 < input.Length && input[index + 1] == '&' && input.Substring(index).Contains("]") && insertMode == false))
                {
                    //Check into of an insert like [&telefoon]
                    sb.Append(c);
                    insertMode = true;
                }
                else if ((c == ']' && insertMode))
                {
                    sb.Append(c);
                    insertMode = false;
                }
                else
                {
                    if ((tekenSet?.Contains(input[index]) ?? false) || insertMode)
                    {
                        sb.Append(c);
                    }
                    else
                        if (input[index] == '?' && ((tekenSet?.Contains('?')) ?? false) || insertMode)
                    {
                        sb.Append('?');
                    }
                    else
                    {
                        switch (niewC)
                        {
                            case 'à':
                            case 'á':
                            case 'â':
                            case 'ã':
                            case 'ä':
                            case 'å': sb.Append('a');
                                break;
                            case 'è':
                            case 'é':
                            case 'ê':
                            case 'ë': sb.Append('e');
                                break;
                            case 'ì':
                            case 'í':
                            case 'î':
                            case 'ï': sb.Append("i");
                                break;
                            case 'ò':
                            case 'ó':
                            case 'ô':
                            case 'õ':
                            case 'ö': sb.Append('o');
                                break;
                            case 'ù':
                            case 'ú': sb.Append('u');
                                break;
                            default:
                                sb.Append(vervang);
                                break;
                        }
                    }
                }

                ++index;
            }

            return sb.ToString().OneSpace();
        }

        public static bool IsSepa(this string value)
        {
            return true;
        }

        public static string Left(this string value, int maxLength, string addition = null)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            maxLength = Math.Abs(maxLength);
            return value.Length <= maxLength
                ? value
                : value.Substring(0, maxLength) + addition;
        }

        public static string Right(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            maxLength = Math.Abs(maxLength);

            return value.Length <= maxLength
                ? value
                : value.Substring(value.Length - maxLength);
        }

        public static bool StringToBoolean(this string str)
        {
            switch (str?.ToLower())
            {
                case "waar":
                case "true":
                case "on":
                case "checked":
                case "1":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Translate text to Soundex text(e.g. Robert -> R163)
        /// </summary>
        /// <param name="phrase">Text 2 translate</param>
        /// <returns>Soundex code</returns>
        public static string Soundex(this string phrase)
        {
            const string Soundex = "0000";

            var alpha = new Regex("[^A-Z]", RegexOptions.Compiled);
            var duplicates = new Regex("(\\d)?\\1*[WH]*\\1*", RegexOptions.Compiled);
            var vowels = new Regex("[AEIOUY]", RegexOptions.Compiled);

            phrase = alpha.Replace((phrase ?? string.Empty).ToUpper(), string.Empty);

            if (string.IsNullOrEmpty(phrase) || decimal.TryParse(phrase, out _))
            {
                return Soundex;
            }

            var code = Numify(phrase);

            // remove duplicates
            code = duplicates.Replace(code, "$1");

            // strip off leading characters of first coded character
            if (code.Length > 0 && code[0] == Numify(phrase[0]))
            {
                code = code.Substring(1);
            }

            // remove vowels
            code = vowels.Replace(code, string.Empty);

            // pad with zeros and Substring
            return string.Format("{0}{1}", phrase[0], code).PadRight(4, '0').Substring(0, 4);
        }

        public static string TekstBetween(this string tekst, string start, string end, bool tagsIncluded = false)
        {
            int iStart = 0, iEnd = 0;

            iStart = tekst.IndexOf(start, StringComparison.CurrentCultureIgnoreCase);
            if (iStart > -1)
            {
                iStart += tagsIncluded ? 0 : start.Length;

                iEnd = tekst.IndexOf(end, iStart, StringComparison.CurrentCultureIgnoreCase);
                if (iEnd > -1)
                {
                    iEnd += (tagsIncluded ? end.Length : 0) - 1;
                }
            }

            if (iStart > -1 && iEnd > -1)
            {
                return tekst.Substring(iStart, iEnd - iStart + 1);
            }

            return "";
        }

        public static string OnlyAlphaNumeric(this string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return "";
            }

            var rgx = new Regex("[^a-zA-Z0-9 -]");
            var cleanString = rgx.Replace(source, "");
            return cleanString;
        }

        public static string ReplaceAny(this string source, string search, string replace)
        {
            var res = Regex.Replace(source, Regex.Escape(search), replace.Replace("$", "$$"), RegexOptions.IgnoreCase);
            return res;
        }

        /// <summary>
        /// Converts every character of a string to its Soundex digit, such that similar sounding consonants
        /// have the same value
        /// </summary>
        /// <param name="phrase">The string must be pre-cleaned of all non-alpha characters before being passed</param>
        /// <returns>A string with each consonant replaced by its Soundex digit (as a character)</returns>
        private static string Numify(string phrase)
        {
            return new string(phrase.ToCharArray().Select(Numify).ToArray());
        }

        /// <summary>
        /// Takes a single character and converts it to a numeric value, based on the Soundex algorithm
        /// </summary>
        /// <param name="Character">a single character, presumed to be in the range of A-Z</param>
        /// <returns>a digit (as a character), or the passed value if it has no Soundex digit</returns>
        private static char Numify(char Character)
        {
            switch (Character)
            {
                case 'B':
                case 'F':
                case 'P':
                case 'V':
                    return '1';

                case 'C':
                case 'G':
                case 'J':
                case 'K':
                case 'Q':
                case 'S':
                case 'X':
                case 'Z':
                    return '2';

                case 'D':
                case 'T':
                    return '3';

                case 'L':
                    return '4';

                case 'M':
                case 'N':
                    return '5';

                case 'R':
                    return '6';
            }

            return Character;
        }
    }
}
