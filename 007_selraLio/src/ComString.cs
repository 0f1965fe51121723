/*
 * COM-visible mutable string. Each mutator replaces Value with a new string, and each query is
 * forwarded to System.String or Regex.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Linq;

namespace _selraLio
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IComString))]
    public class ComString : IComString
    {
        public string Value { get; set; } = "";

        public void Set(string str) => Value = str;

        /// <summary>
        /// Contains compares ordinally, while IndexOf, LastIndexOf, StartsWith and EndsWith use the
        /// current culture.
        /// </summary>
        public bool Contains(string str) => Value.Contains(str);

        public int FirstIndexOf(string str) => Value.IndexOf(str);

        /// <summary>
        /// Returns -1 when not found; a start beyond the string length throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int IndexOf(string str, int start) => Value.IndexOf(str, start);

        public int LastIndexOf(string str) => Value.LastIndexOf(str);

        public bool StartsWith(string str) => Value.StartsWith(str);

        public bool EndsWith(string str) => Value.EndsWith(str);

        /// <summary>
        /// Compares ordinally with ==, unlike the culture-sensitive searches above.
        /// </summary>
        public bool Equals(string str) => str == Value;

        public bool EqualsCString(ComString str) => str.Value == Value;

        public void Append(string str) => Value += str;

        /// <summary>
        /// Appends the file bytes as Base64 text.
        /// </summary>
        public void AppendFile(ComInMemoryFile file) => Value += Convert.ToBase64String(file.Data);

        public void AppendLongString(ComString str) => Value += str.Value;

        public void Prepend(string str) => Value = str + Value;

        public void Replace(string str, string replacement) => Value = Value.Replace(str, replacement);

        /// <summary>
        /// Uses the current culture's casing rules.
        /// </summary>
        public void ToUpper() => Value = Value.ToUpper();

        public void ToLower() => Value = Value.ToLower();

        /// <summary>
        /// Compiled regexes cost more to build; the static Regex methods cache recently used
        /// patterns.
        /// </summary>
        public bool RegexMatch(string regex) => Regex.IsMatch(Value, regex, RegexOptions.Compiled);

        /// <summary>
        /// Match positions in order; an empty array when nothing matches.
        /// </summary>
        public int[] RegexMatchIndexes(string regex) => Regex.Matches(Value, regex, RegexOptions.Compiled).Cast<Match>().Select(x => x.Index).ToArray();

        public string[] RegexMatchValues(string regex) => Regex.Matches(Value, regex, RegexOptions.Compiled).Cast<Match>().Select(x => x.Value).ToArray();
        
        /// <summary>
        /// Replaces every match; the replacement may use group references such as $1.
        /// </summary>
        public void RegexReplace(string regex, string replacement) => Value = Regex.Replace(Value, regex, replacement, RegexOptions.Compiled);
    }
}
