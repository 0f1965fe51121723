using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace _selraLio
{
    /// <summary>
    /// Extensions for the string-keyed dictionaries that carry arguments, settings and screen data.
    /// Lookups take the key as given and then ignoring case; a key list such as
    /// "peildatum,periodetotmet" gives the first of those keys that is present.
    /// </summary>
    public static class ExtensionMethodsDictionary
    {
        private static readonly string[] variantSuffixes = { ".quote", ".lang", ".datum", ".datumtijd" };

        private static bool TryFind<TValue>(IDictionary<string, TValue> source, string key, out TValue value)
        {
            value = default;
            if (source == null || key == null) return false;
            foreach (var name in key.Contains(",") && !source.ContainsKey(key) ? key.Split(',') : new[] { key })
            {
                if (source.TryGetValue(name.Trim(), out value)) return true;
                var found = source.Keys.FirstOrDefault(k => string.Equals(k, name.Trim(), StringComparison.OrdinalIgnoreCase));
                if (found != null)
                {
                    value = source[found];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts a stored value to T. Null, DBNull and an empty string give defaultValue, as does
        /// text that does not convert. Text converts to bool through StringToBoolean ("ja" too), to
        /// an enum by name or number, to DateTime through DetermineDateTime, and to numbers with the
        /// invariant culture ("12.5").
        /// </summary>
        public static T ReturnValue<T>(this object value, T defaultValue = default)
        {
            if (value == null || value is DBNull) return defaultValue;
            if (value is T typed) return typed;

            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            var text = value as string;
            try
            {
                if (type == typeof(string)) return (T)(object)value.ToString();
                if (text != null && text.Trim() == "") return defaultValue;
                if (type == typeof(bool))
                    return (T)(object)(text != null ? text.Trim().StringToBoolean() || text.Trim().Equals("ja", StringComparison.OrdinalIgnoreCase) : Convert.ToBoolean(value));
                if (type.IsEnum)
                    return (T)(text != null ? Enum.Parse(type, text.Trim(), true) : Enum.ToObject(type, Convert.ToInt64(value)));
                if (type == typeof(DateTime) && text != null)
                {
                    var date = text.DetermineDateTime();
                    return date.HasValue ? (T)(object)date.Value : defaultValue;
                }
                return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return defaultValue;
            }
        }

        public static T GetAs<T>(this IDictionary<string, object> source, string key, T defaultValue = default)
        {
            return TryFind(source, key, out var value) ? value.ReturnValue(defaultValue) : defaultValue;
        }

        public static T GetAs<T>(this IDictionary<string, string> source, string key, T defaultValue = default)
        {
            return TryFind(source, key, out var value) ? ((object)value).ReturnValue(defaultValue) : defaultValue;
        }

        /// <summary>
        /// The value of a dictionary entry, for example while looping over a dictionary.
        /// </summary>
        public static T GetAs<T>(this KeyValuePair<string, object> source, T defaultValue = default)
        {
            return source.Value.ReturnValue(defaultValue);
        }

        /// <summary>
        /// False, with value at its default, when the key is missing or holds null or DBNull.
        /// </summary>
        public static bool TryGetAs<T>(this IDictionary<string, object> source, string key, out T value)
        {
            value = default;
            if (!TryFind(source, key, out var found) || found == null || found is DBNull) return false;
            value = found.ReturnValue(value);
            return true;
        }

        /// <summary>
        /// Adds the key or overwrites its value. With caseSensitive false a key that differs only in
        /// case is overwritten and keeps its own casing, as ComDictionary.Set does.
        /// </summary>
        public static void Set<TValue>(this IDictionary<string, TValue> source, string key, TValue value, bool caseSensitive = true)
        {
            if (!caseSensitive)
            {
                key = source.Keys.FirstOrDefault(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)) ?? key;
            }
            source[key] = value;
        }

        /// <summary>
        /// Copies each entry of range under prefix + key, overwriting existing keys; a null range
        /// adds nothing.
        /// </summary>
        public static void AddRange<T>(this IDictionary<string, object> source, IDictionary<string, T> range, string prefix = "")
        {
            if (range == null) return;
            foreach (var element in range)
            {
                source[prefix + element.Key] = element.Value;
            }
        }

        public static void AddRange<T>(this IDictionary<string, T> source, IDictionary<string, T> range, string prefix = "")
        {
            if (range == null) return;
            foreach (var element in range)
            {
                source[prefix + element.Key] = element.Value;
            }
        }

        /// <summary>
        /// Removes every entry that match accepts (like List.RemoveAll) and returns how many went.
        /// </summary>
        public static int RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> source, Func<KeyValuePair<TKey, TValue>, bool> match)
        {
            var remove = source.Where(match).Select(e => e.Key).ToList();
            foreach (var key in remove)
            {
                source.Remove(key);
            }
            return remove.Count;
        }

        /// <summary>
        /// A copy with prefix before every key, for example "naam" becomes "kanton.naam".
        /// </summary>
        public static Dictionary<string, object> Prefix(this IDictionary<string, object> source, string prefix)
        {
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            result.AddRange(source, prefix);
            return result;
        }

        /// <summary>
        /// The value of key, else of alternativeKey, else defaultValue.
        /// </summary>
        public static object GetOrDefault(this IDictionary<string, object> source, string key, string alternativeKey, object defaultValue)
        {
            return TryFind(source, key, out var value) || TryFind(source, alternativeKey, out value) ? value : defaultValue;
        }

        public static bool ContainsAnyKey<TValue>(this IDictionary<string, TValue> source, IEnumerable<string> keys)
        {
            return keys.Any(source.ContainsKey);
        }

        /// <summary>
        /// A copy that ignores case; of keys that differ only in case the last one wins.
        /// </summary>
        public static Dictionary<string, TValue> ToCaseInsensitiveDictionary<TValue>(this IDictionary<string, TValue> source)
        {
            var result = new Dictionary<string, TValue>(StringComparer.OrdinalIgnoreCase);
            foreach (var element in source)
            {
                result[element.Key] = element.Value;
            }
            return result;
        }

        /// <summary>
        /// Joins the entries as key, keyValueSeparator, value and pairSeparator, each value wrapped in
        /// quote with quotes inside doubled, so that ToValueDictionary reads the text back. For
        /// example ("=", "&amp;") gives a="1"&amp;b="x y".
        /// </summary>
        public static string ToValueString<TValue>(this IDictionary<string, TValue> source, string keyValueSeparator, string pairSeparator, string quote = "\"")
        {
            return string.Join(pairSeparator, source.Select(element =>
                element.Key + keyValueSeparator + quote + (string.IsNullOrEmpty(quote) ? $"{element.Value}" : $"{element.Value}".Replace(quote, quote + quote)) + quote));
        }

        /// <summary>
        /// Adds the 2Work variants next to each entry, as ComDictionary does for a row: "name.quote"
        /// holds the value quoted for SQL (null for an empty value); a date also gets ".lang",
        /// ".datum" and ".datumtijd". With overwrite false a variant that is already there keeps its
        /// value. A variant of another entry gets none; a name such as "zitting.datum" without an entry
        /// "zitting" is an entry of its own. Returns the dictionary itself.
        /// </summary>
        public static Dictionary<string, object> Extend2Works(this Dictionary<string, object> source, bool overwrite = true)
        {
            foreach (var element in source.Where(e => !variantSuffixes.Any(s => e.Key.EndsWith(s, StringComparison.OrdinalIgnoreCase) && source.ContainsKey(e.Key.Substring(0, e.Key.Length - s.Length)))).ToList())
            {
                var variants = new Dictionary<string, object> { { element.Key + ".quote", element.Value.Quote("null") } };
                if (element.Value is DateTime dt)
                {
                    variants[element.Key + ".quote"] = dt.Quote(null, 1);
                    variants[element.Key + ".lang"] = dt.ToString("d MMMM yyyy HH:mm").Quote();
                    variants[element.Key + ".datum"] = dt.ToString("dd-MM-yyyy").Quote();
                    variants[element.Key + ".datumtijd"] = dt.ToString("dd-MM-yyyy HH:mm:ss").Quote();
                }
                foreach (var variant in variants.Where(v => overwrite || !source.ContainsKey(v.Key)))
                {
                    source[variant.Key] = variant.Value;
                }
            }
            return source;
        }

        /// <summary>
        /// Nested dictionaries become entries of their own: "a" holding {"b": 1} gives "a.b" = 1.
        /// </summary>
        public static Dictionary<string, object> FlattenDictionary(this Dictionary<string, object> source, string prefix = "", string separator = ".")
        {
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var element in source)
            {
                if (element.Value is Dictionary<string, object> nested)
                    result.AddRange(nested.FlattenDictionary(prefix + element.Key + separator, separator));
                else
                    result[prefix + element.Key] = element.Value;
            }
            return result;
        }

        public static string ToHtmlTable<TValue>(this IDictionary<string, TValue> source)
        {
            var sb = new StringBuilder();
            sb.Append("<table border='0' cellspacing='2'>");
            foreach (var element in source)
            {
                sb.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>", element.Key, element.Value);
            }
            sb.Append("</table>");
            return sb.ToString();
        }
    }
}
