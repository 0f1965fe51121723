using System;
using System.Text;

namespace _selraLio.ExtensionMethods
{
    /// <summary>
    /// Searches here ignore case by comparing upper-invariant characters, so "ABC" matches "abc".
    /// </summary>
    public static class ExtensionMethodsStringBuilder
    {
        /// <summary>Determines whether this <see cref="System.Text.StringBuilder" /> contains the specified needle within it.</summary>
        /// <param name="haystack">The StringBuilder in which the search will be conducted.</param>
        /// <param name="needle">The string to search for.</param>
        /// <returns>
        /// <c>true</c> if [contains] [the specified needle]; otherwise, <c>false</c>.</returns>
        public static bool Contains(this StringBuilder haystack, string needle) =>
            haystack.IndexOf(needle) != -1;

        /// <summary>Finds the location of the exact string given within the haystack, using a Knuth-Morris-Pratt search algorithm.</summary>
        /// <param name="haystack">The StringBuilder in which the search will be conducted.</param>
        /// <param name="needle">The string to search for.</param>
        /// <returns>The zero-indexed location of <paramref name="needle" /> within <paramref name="haystack" />; -1 if the string was not found.</returns>
        /// <exception cref="ArgumentNullException">Thrown if either <paramref name="haystack" /> or <paramref name="needle" /> are <c>null</c>.</exception>
        public static int IndexOf(this StringBuilder haystack, string needle)
        {
            if (haystack == null || needle == null)
                throw new ArgumentNullException();
            // An empty needle counts as found at position 0, like string.IndexOf.
            if (needle.Length == 0)
                return 0;

            //optimization for single char
            if (needle.Length == 1)
            {
                var found = needle[0];
                // For one character, a linear scan is used, because the table setup reads table[1]
                // and would need at least two characters.
                for (var i = 0; i != haystack.Length; i++)
                {
                    if (char.ToUpperInvariant(haystack[i]).Equals(char.ToUpperInvariant(found)))
                        return i;
                }
                return -1;
            }

            // m is where the current match starts in the haystack, and i2 is how far into the
            // needle it has got.
            var m = 0;
            var i2 = 0;
            var table = KMPTable(needle);

            // search
            while (m + i2 < haystack.Length)
            {
                if (char.ToUpperInvariant(needle[i2]).Equals(char.ToUpperInvariant(haystack[m + i2])))
                {

                    if (i2 == needle.Length - 1)
                        return m;
                    ++i2;
                }
                else
                {
                    // On a mismatch, m moves forward by i2 - table[i2], reusing the longest prefix
                    // that is also a suffix. At i2 = 0, table[0] = -1 moves m on by one.
                    m = m + i2 - table[i2];
                    i2 = table[i2] > -1 ? table[i2] : 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// Only the first case-insensitive match is found, but StringBuilder.Replace then replaces
        /// every match with that exact casing, not other casings. For example, in "Ab ab AB",
        /// replacing "ab" replaces only "Ab".
        /// </summary>
        public static StringBuilder ReplaceCaseInsensitive(this StringBuilder builder,string oldValue,string newValue)
        {
            var str = builder.ToString();
            var n = str.IndexOf(oldValue, StringComparison.OrdinalIgnoreCase);
            if(n != -1)
            {
                // The real text is taken from the builder, because StringBuilder.Replace itself is
                // case-sensitive.
                var oldStr = str.Substring(n, oldValue.Length);
                builder.Replace(oldStr, newValue);
            }
            return builder;
        }

        /// <summary>Creates a virutal partial-match lookup table for use when searching for <paramref name="sought" />, which dramatically decreases search time.</summary>
        /// <param name="sought">The string being searched for.</param>
        /// <returns>An <see cref="T:System.Int32" /> array serving as lookup for partial matches within <paramref name="sought" />.</returns>
        private static int[] KMPTable(string sought)
        {
            // The table compares upper-invariant characters, like the search. It needs
            // sought.Length >= 2, or table[1] is out of range.
            var table = new int[sought.Length];
            var i = 2;
            var j = 0;
            // For example, "abab" gives [-1, 0, 0, 1]: at i2 = 3 the match can restart with one
            // character already matched.
            table[0] = -1;
            table[1] = 0;

            while (i < table.Length)
                if (char.ToUpperInvariant(sought[i - 1]) == char.ToUpperInvariant(sought[j]))
                    table[i++] = ++j;
                else if (j > 0)
                    j = table[j];
                else
                    table[i++] = 0;

            return table;
        }
    }
}
