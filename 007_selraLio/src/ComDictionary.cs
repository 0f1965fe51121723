/*
 * A COM-visible dictionary with object keys, where string keys match regardless of case and other
 * keys use their own equality. It can be filled from a DataRow, optionally with quoted and
 * date-formatted extra entries per column, or by copying one of several dictionary shapes. Callers
 * read values through typed getters: GetAs, GetByIndexAs, and DictValue, which follows VBA type
 * codes. They write through Set, SetRange, AddRange and the Increment and Concat helpers. It also
 * exports to plain dictionaries, formatted tables and query strings. IsNull is set only when a
 * constructor receives null instead of a source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using ComColumn = _selraLio.ComColumn;

namespace _selraLio
{
    /// <summary>
    /// case insensitive unordered id/key based collection
    /// </summary>
    [ComVisible(true)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class ComDictionary : System.Collections.Generic.Dictionary<object, object> // work, all the inner workings
    {
        /// <summary>
        /// Builds a new list on every read, so adding to or removing from the returned list leaves
        /// the dictionary unchanged.
        /// </summary>
        public List<object> DKeys
        {
            get => new List<object>(this.Keys);
        }

        /// <summary>
        /// Hides the base Values with a list snapshot, which is likewise detached from the
        /// dictionary.
        /// </summary>
        public new List<object> Values
        {
            get => new List<object>(base.Values);
        }

        public string RepresentingType { get; private set; }

        /// <summary>
        /// True only when a copying constructor received a null row or null dictionary; the
        /// parameterless constructor leaves it false.
        /// </summary>
        public bool IsNull { get; private set; }

        // constructors
        public ComDictionary() : base(new StringIgnoreCaseComparer())
        {
        }

        /// <summary>
        /// Copies every column of the row under its column name, DBNull values included; Add throws
        /// if two names collide under the case-insensitive comparer.
        /// </summary>
        public ComDictionary(DataRow row) : base(new StringIgnoreCaseComparer())
        {
            if (row != null)
            {
                foreach (DataColumn col in row.Table.Columns)
                {
                    this.Add(col.ColumnName, row[col]);
                }
            }
            else
            {
                this.IsNull = true;
            }
        }

        /// <summary>
        /// Also adds derived keys for string and DateTime columns, so a column already named like a
        /// derived key (for example "Naam.quote") makes Add throw.
        /// </summary>
        public ComDictionary(DataRow row, bool quoted) : base(new StringIgnoreCaseComparer())
        {
            if (row != null)
            {
                foreach (DataColumn col in row.Table.Columns)
                {
                    this.Add(col.ColumnName, row[col]);

                    // Columns of any other data type get only the plain entry added above.
                    switch (col.DataType.ToString())
                    {
                        case "System.String":
                            this.Add(col.ColumnName + ".quote", row[col].ToString().Quote());
                            break;
                        case "System.DateTime":
                            DateTime dt;
                            // The value is turned into a string and parsed back, so DBNull (empty
                            // string) fails to parse and adds no derived keys. For 12 April 2019
                            // 15:30:05 the derived keys hold "20190412 15:30:05", "12 April 2019
                            // 15:30", "12-04-2019" and "12-04-2019 15:30:05", each passed through
                            // Quote, with month names and separators taken from the current
                            // culture.
                            if (DateTime.TryParse(row[col].ToString(), out dt))
                            {
                                this.Add(col.ColumnName + ".quote", dt.ToString("yyyyMMdd HH:mm:ss").Quote()); // datetimepicker-string
                                this.Add(col.ColumnName + ".lang", dt.ToString("d MMMM yyyy HH:mm").Quote()); // 12 April 2019
                                this.Add(col.ColumnName + ".datum", dt.ToString("dd-MM-yyyy").Quote());
                                this.Add(col.ColumnName + ".datumtijd", dt.ToString("dd-MM-yyyy HH:mm:ss").Quote());
                            }

                            break;
                    }
                }
            }
            else
            {
                this.IsNull = true;
            }
        }

        /// <summary>
        /// Each copying constructor adds every pair with Add under the case-insensitive comparer,
        /// so source keys differing only in case, such as "a" and "A", throw. Values are copied as
        /// references, not cloned.
        /// </summary>
        public ComDictionary(Dictionary<object, object> dict) : base(new StringIgnoreCaseComparer())
        {
            if (dict != null)
            {
                foreach (KeyValuePair<object, object> kv in dict)
                {
                    this.Add(kv.Key, kv.Value);
                }
            }
            else
            {
                this.IsNull = true;
            }
        }

        public ComDictionary(Dictionary<string, object> dict) : base(new StringIgnoreCaseComparer())
        {
            if (dict != null)
            {
                foreach (KeyValuePair<string, object> kv in dict)
                {
                    this.Add(kv.Key, kv.Value);
                }
            }
            else
            {
                this.IsNull = true;
            }
        }

        public ComDictionary(IDictionary<object, object> dict) : base(new StringIgnoreCaseComparer())
        {
            if (dict != null)
            {
                foreach (KeyValuePair<object, object> kv in dict)
                {
                    this.Add(kv.Key, kv.Value);
                }
            }
            else
            {
                this.IsNull = true;
            }
        }

        /// <summary>
        /// ComColumn values are stored as the objects themselves, not unpacked.
        /// </summary>
        public ComDictionary(IDictionary<string, ComColumn> dict) : base(new StringIgnoreCaseComparer())
        {
            if (dict != null)
            {
                foreach (KeyValuePair<string, ComColumn> kv in dict)
                {
                    this.Add(kv.Key, kv.Value);
                }
            }
            else
            {
                this.IsNull = true;
            }
        }

        public ComDictionary(IDictionary<string, object> dict) : base(new StringIgnoreCaseComparer())
        {
            if (dict != null)
            {
                foreach (KeyValuePair<string, object> kv in dict)
                {
                    this.Add(kv.Key, kv.Value);
                }
            }
            else
            {
                this.IsNull = true;
            }
        }

        public ComDictionary(IDictionary<string, string> dict) : base(new StringIgnoreCaseComparer())
        {
            if (dict != null)
            {
                foreach (KeyValuePair<string, string> kv in dict)
                {
                    this.Add(kv.Key, kv.Value);
                }
            }
            else
            {
                this.IsNull = true;
            }
        }

        /// <summary>
        /// casing insensitive alternative for traditional Dictionary.Contains
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object Get(object key)
        {
            // A null key returns null here instead of reaching ContainsKey, which would throw for
            // null.
            if (key is null)
            {
                return null;
            }
            else if (this.ContainsKey(key))
            {
                // Only found values go through ConvertToComValue; a missing key also yields null,
                // so callers cannot tell a missing key from a stored null.
                return this[key].ConvertToComValue();
            }

            return null;
        }

        /// <summary>
        /// Strings that DictValue reads as false for vbBoolean, ignoring case; every other string,
        /// including "", counts as true, so "Nee" gives false and "ja" gives true.
        /// </summary>
        private static readonly string[] BooleanFalse = new string[] { "0", "false", "nee" };

        /// <summary>
        /// The default is returned only when the key is missing; a present key whose value cannot
        /// be converted throws instead.
        /// </summary>
        public T GetAs<T>(object key, T defaultValue = default)
        {
            if (ContainsKey(key))
            {
                // Convert is used for int and bool, so "42" gives 42 and 3.7 gives 4. The strings
                // "nee" and "0" throw here, because BooleanFalse is not consulted.
                if (typeof(T) == typeof(int))
                {
                    return (T)(object)Convert.ToInt32(this[key]);
                }
                else if (typeof(T) == typeof(bool))
                {
                    return (T)(object)Convert.ToBoolean(this[key]);
                }
                else
                {
                    // Any other T is a plain cast, so the stored type must match exactly; a boxed
                    // int read as long throws InvalidCastException.
                    return (T)this[key];
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// First() throws on an empty dictionary, so at least one entry must exist before calling
        /// this.
        /// </summary>
        public T GetByIndexAs<T>(int fieldId)
        {
            // When keys are ints, fieldId is tried as a key first; otherwise, or if that key is
            // absent, it is used as a position in enumeration order.
            if (this.First().Key is int && this.ContainsKey(fieldId))
            {
                return this.GetAs<T>(fieldId);
            }
            else if (this.Count > fieldId)
            {
                if (typeof(T) == typeof(int))
                {
                    return (T)(object)Convert.ToInt32(this.ToList()[fieldId].Value);
                }
                else if (typeof(T) == typeof(bool))
                {
                    return (T)(object)Convert.ToBoolean(this.ToList()[fieldId].Value);
                }
                else
                {
                    return (T)this.ToList()[fieldId].Value;
                }
            }
            else
            {
                return default;
            }
        }

        /// <summary>
        /// remove the order from the dict and make it none ordered
        /// </summary>
        public ComDictionary Sorted
        {
            get
            {
                // With only string keys, the entries go through ToDictionary and a copy into a new
                // ComDictionary, giving a separate instance in the same enumeration order.
                // Otherwise the same instance is returned, not a copy.
                if (this.Keys.All(k => k is string))
                {
                    return new ComDictionary(new Dictionary<string, object>(this.ToDictionary<string, object>()));
                }
                else
                {
                    return this;
                }
            }
        }

        /// <summary>
        /// casing insensitive alternative for traditional Dictionary.Add
        /// </summary>
        public void Set(object key, object val)
        {
            // An existing key compared case-insensitively is overwritten, so Set("NAAM", x)
            // replaces the value stored under "Naam".
            if (this.ContainsKey(key))
            {
                this[key] = val;
            }
            else
            {
                // Any exception from Add is only written to debug output, so callers of Set never
                // see it; a null key still throws earlier, in ContainsKey.
                try
                {
                    this.Add(key, val);
                }
                catch (Exception)
                {
                    // can not be
                    System.Diagnostics.Debug.WriteLine("oeps");
                }
            }
        }

        /// <summary>
        /// Returns the runtime type name of the stored value, such as "Int32" for 5, and null for
        /// both a missing key and a stored null.
        /// </summary>
        public string GetValueType(object key)
        {
            if (this.ContainsKey(key))
            {
                return this[key]?.GetType().Name;
            }

            return null;
        }

        public new void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Re-exposes the base count as a plain property for COM callers.
        /// </summary>
        public int Count
        {
            get => base.Count;
        }

        /// <summary>
        /// Picks the Dictionary&lt;object, object&gt; constructor, giving a shallow copy with
        /// IsNull false and the same comparer.
        /// </summary>
        public ComDictionary Clone()
        {
            return new ComDictionary(this);
        }

        /// <summary>
        /// Scans every key linearly instead of hashing. Each key is cast to string, so a non-string
        /// key throws, and a null argument throws on ToLower.
        /// </summary>
        public bool ContainsKeyInsensitive(string key)
        {
            return this.Keys.Any(x => ((string)x).ToLower() == key.ToLower());
        }

        /// <summary>
        /// The key comparer for every constructor. Two strings compare with OrdinalIgnoreCase, so
        /// "Naam" and "NAAM" are one key, while int 1 and string "1" stay distinct keys.
        /// </summary>
        private class StringIgnoreCaseComparer : IEqualityComparer<object>
        {
            /// <summary>
            /// Two nulls are equal; a null against a non-null is unequal; non-strings use the first
            /// object's Equals.
            /// </summary>
            public bool Equals(object x, object y)
            {
                if (x is string && y is string)
                    return ((string)x).Equals((string)y, StringComparison.OrdinalIgnoreCase);
                else if (x is null && y is null)
                    return true;
                else if (x is null)
                    return false;
                else return x.Equals(y);
            }

            /// <summary>
            /// Strings hash through their lower-cased form so that keys differing only in case
            /// reach the same bucket; null hashes to 0.
            /// </summary>
            public int GetHashCode(object obj)
            {
                if (obj is string)
                    return ((string)obj).ToLower().GetHashCode();
                else if (obj != null)
                    return obj.GetHashCode();
                else
                    return 0;
            }
        }

        /// <summary>
        /// Hides the base Remove and returns nothing, so a missing key is silently ignored.
        /// </summary>
        public void Remove(object key)
        {
            if (this.ContainsKey(key))
            {
                base.Remove(key);
            }
        }

        /// <summary>
        /// entire column increment
        /// </summary>
        public object Increment(string key, [MarshalAs(UnmanagedType.Currency)] decimal amount)
        {
            // A missing key is seeded with decimal zero, so Increment("Totaal", 2.5) on an empty
            // dictionary stores and returns 2.5.
            if (!this.ContainsKey(key))
            {
                this.Set(key, 0m);
            }

            // Unboxing needs the stored value to be exactly decimal; an int or double already
            // under this key throws InvalidCastException.
            this[key] = (decimal)this[key] + amount;

            return this[key];
        }

        public object Increment(string key, int amount)
        {
            if (!this.ContainsKey(key))
            {
                this.Set(key, 0);
            }

            // A missing key is seeded with int 0. A stored null throws on GetType.
            var tmpType = this[key].GetType();

            // short plus int yields int, so a short 5 incremented by 3 is stored back as int 8;
            // int and long keep their types, and long can hold a result beyond int.
            if (tmpType == typeof(short))
            {
                this[key] = (short)this[key] + amount;
            }
            else if (tmpType == typeof(int))
            {
                this[key] = (int)this[key] + amount;
            }
            else if (tmpType == typeof(long))
            {
                this[key] = (long)this[key] + amount;
            }
            else
            {
                throw new ArgumentException($"Given key is not of Integer type: {tmpType.Name}");
            }

            return this[key];
        }

        /// <summary>
        /// The key must already exist or the indexer throws KeyNotFoundException; a stored null is
        /// treated as "", so the result is just str.
        /// </summary>
        public void Concat(string key, string str)
        {
            this[key] = ((string)this[key]) + str;
        }

        public bool ConcatUnique(string key, string str)
        {
            // The substring check is ordinal and case-sensitive, so for "a;b;" adding "b;" returns
            // false and changes nothing, while "B;" is appended.
            if (((string)this[key]).Contains(str))
            {
                return false;
            }
            else
            {
                this.Concat(key, str);

                return true;
            }
        }

        /// <summary>
        /// Turns an array or List&lt;T&gt; value into a List&lt;object&gt;: primitive or string
        /// elements are copied as they are, nested arrays or lists recurse into nested lists, and
        /// other elements go through FromObject with the excluded property names.
        /// </summary>
        private static List<object> ParseCollection(Type t, object obj, params string[] excludeProperties)
        {
            Type elementType = null;
            // The generic definition is needed to recognise List<T> whatever T is; non-generic
            // types get null.
            Type baseType = t.IsGenericType ? t.GetGenericTypeDefinition() : null;

            if (t.IsArray && t.HasElementType)    //check if type is an array
            {
                elementType = t.GetElementType();
            }

            if (t.IsGenericType && (baseType == typeof(System.Collections.Generic.List<>))) //check if type is a generic list
            {
                elementType = t.GetGenericArguments()[0];
            }

            if (elementType != null)
            {
                // string is checked separately because it is not a primitive type.
                if (elementType.IsPrimitive || elementType == typeof(string))
                {
                    if (t.IsArray)
                    {
                        List<object> returnList = new List<object>();

                        foreach (var ee in (Array)obj)
                        {
                            returnList.Add(ee);
                        }

                        return returnList;
                    }
                    else if (t.IsGenericType && (baseType == typeof(System.Collections.Generic.List<>))) //check if type is a generic list
                    {
                        List<object> returnList = new List<object>();

                        foreach (var ee in (System.Collections.IList)obj)
                        {
                            returnList.Add(ee);
                        }

                        return returnList;
                    }
                }

                // Recursion passes the element type down, so an int[][] becomes a list of lists of
                // boxed ints.
                if (elementType.IsArray || (elementType.IsGenericType && elementType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
                {
                    List<object> returnList = new List<object>();

                    foreach (var ee in (System.Collections.IEnumerable)obj)
                    {
                        returnList.Add(ParseCollection(elementType, ee, excludeProperties));
                    }

                    return returnList;
                }
                else
                {
                    // Non-primitive elements, including decimal and DateTime, are each passed to
                    // FromObject.
                    List<object> returnList = new List<object>();

                    foreach (var ee in (System.Collections.IEnumerable)obj)
                    {
                        returnList.Add(ee.FromObject(excludeProperties));
                    }

                    return returnList;
                }
            }

            // Types other than arrays and List<T> give null rather than an empty list.
            return null;
        }

        /// <summary>
        /// Each key and value is cast; one that does not fit throws InvalidCastException. The
        /// result uses the default comparer, so string keys become case-sensitive there.
        /// </summary>
        public Dictionary<Tkey, TValue> ToDictionary<Tkey, TValue>()
        {
            return this.ToDictionary(kv => (Tkey)kv.Key, kv => (TValue)kv.Value);
        }

        /// <summary>
        /// Every key must be a string, and the result keeps case-insensitive lookup through
        /// OrdinalIgnoreCase.
        /// </summary>
        public Dictionary<string, TValue> ToCaseInsensitiveDictionary<TValue>() where TValue : class
        {
            if (typeof(TValue) == typeof(string))
            {
                // For string values, each value goes through ToString, so 5 becomes "5" and null
                // stays null; for other TValue, a value of another type throws.
                return this.ToDictionary(kv => (string)kv.Key, kv => kv.Value?.ToString() as TValue, StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                return this.ToDictionary(kv => (string)kv.Key, kv => (TValue)kv.Value, StringComparer.OrdinalIgnoreCase);
            }
        }

        public void SetRange(string[] keys, object[] values)
        {
            // Two null arrays are a no-op, but exactly one null array throws the same exception as
            // unequal lengths.
            if (keys is null && values is null)
            {

            }
            else if (!(keys is not null && values is not null && keys.Length == values.Length))
            {
                throw new ArgumentException("Keys array and values array should have equal length");
            }
            else
            {
                // Pairs are written in order through Set, so later keys that match
                // case-insensitively overwrite earlier ones: keys {"a", "A"} with values {1, 2}
                // leave one entry holding 2.
                for (int i = 0; i < keys.Length; i++)
                {
                    this.Set(keys[i], values[i]);
                }
            }
        }

        /// <summary>
        /// Keeps the order of the requested keys and puts null for missing ones, since each goes
        /// through Get.
        /// </summary>
        public object[] GetRange(string[] keys)
        {
            if (keys is null)
            {
                return null;
            }
            else return keys.Select(key => this.Get(key)).ToArray();
        }

        /// <summary>
        /// Copies entries with Set, so existing keys are overwritten. A null range does nothing.
        /// </summary>
        public void AddRange(ComDictionary range, string prefix = "")
        {
            if (range is null)
            {

            }
            else
            {
                foreach (var element in range)
                {
                    if (string.IsNullOrEmpty(prefix))
                    {
                        this.Set(element.Key, element.Value);
                    }
                    else
                    {
                        // With a prefix, every key becomes a string: prefix "klant." and key
                        // "Naam" give "klant.Naam", an int key 3 gives "klant.3", and a null key
                        // gives just the prefix.
                        this.Set(prefix + element.Key?.ToString(), element.Value);
                    }
                }
            }
        }

        /// <summary>
        /// rowFormat receives {0} = key and {1} = value per entry, the rows are joined with CRLF,
        /// and the block fills {0} of tableFormat; an empty dictionary yields tableFormat with an
        /// empty {0}.
        /// </summary>
        public string ToTable(string tableFormat, string rowFormat)
        {
            var rows = this.Select(e => string.Format(rowFormat, e.Key, e.Value));

            return string.Format(tableFormat, string.Join("\r\n", rows));
        }

        /// <summary>
        /// Each key and value is quoted only if it contains either separator. With "=" and "&amp;",
        /// {a: 1, b: "x&amp;y"} gives a=1 followed by &amp; and b= with the value passed through
        /// Quote.
        /// </summary>
        public string ToQueryString(string equalsSign, string wordSeparator)
        {
            return string.Join(wordSeparator, this.Select(kv => this.QuoteIfContains(kv.Key, equalsSign, wordSeparator) + equalsSign + this.QuoteIfContains(kv.Value, equalsSign, wordSeparator)));
        }

        /// <summary>
        /// A null input becomes "". An empty forbidden string matches every input, so an empty
        /// separator quotes every part.
        /// </summary>
        private string QuoteIfContains(object input, params string[] forbiddenStrings)
        {
            if (input is null)
            {
                input = "";
            }

            var str = input.ToString();

            if (forbiddenStrings.Any(fs => str.Contains(fs)))
            {
                return str.Quote();
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// A missing key returns bijniet unconverted, which is null when no fallback is given.
        /// vbLong gives a 32-bit int.
        /// </summary>
        public object DictValue(string key, int tiepe = 0, object bijniet = null) // function -> nohompage.projectAttribute
        {
            if (this.ContainsKey(key))
            {
                object result = this[key];

                // tiepe uses VBA type constants. vbCurrency returns a decimal. An
                // unknown code throws, but only when the key exists.
                switch ((VBATypeConstants)tiepe)
                {
                    case VBATypeConstants.vbLong:
                        return Convert.ToInt32(result);
                    case VBATypeConstants.vbCurrency:
                        return Convert.ToDecimal(result);
                    case VBATypeConstants.vbSingle:
                        return Convert.ToSingle(result);
                    case VBATypeConstants.vbDateTime:
                        return Convert.ToDateTime(result);
                    case VBATypeConstants.vbDate:
                        return Convert.ToDateTime(result);
                    case VBATypeConstants.vbString:
                        return Convert.ToString(result);
                    case VBATypeConstants.vbBoolean:
                        if (result is string)
                        {
                            return !BooleanFalse.Any(b => b.Equals((string)result, StringComparison.OrdinalIgnoreCase));
                        }
                        else
                        {
                            return Convert.ToBoolean(result);
                        }
                    default:
                        throw new ArgumentException($"Unknown type {tiepe}.");
                }
            }
            else if (bijniet != null)
            {
                return bijniet;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Prefix match ignores case under the invariant culture; every key is cast to string, so a
        /// non-string key throws.
        /// </summary>
        public List<object> KeysStartsWith(string startVerb)
        {
            List<object> founds = this.Keys.Where(k => ((string)k).StartsWith(startVerb, StringComparison.InvariantCultureIgnoreCase)).ToList();

            return founds;
        }

        /// <summary>
        /// Does nothing unless every key is a string. A null or empty startVerb makes all keys
        /// candidates for removal.
        /// </summary>
        public void DeleteThatStartsWith(string startVerb, string exceptList)
        {
            if (this.Keys.All(k => k is string))
            {
                // exceptList is split on commas without trimming, so "a, b" excludes " b" with its
                // space; a null exceptList throws here.
                var exceptSplitted = exceptList.Split(',').Where(e => !e.EndsWith("*", StringComparison.InvariantCultureIgnoreCase)).ToList();
                var exceptSplittedWildcard = exceptList.Split(',').Where(e => e.EndsWith("*", StringComparison.InvariantCultureIgnoreCase)).Select(e => e.TrimEnd('*')).ToList();

                // Entries ending in "*" become case-insensitive prefix exclusions. Plain entries
                // are matched exactly with List.Contains, which is case-sensitive.
                var toClean = this.Where(e => string.IsNullOrEmpty(startVerb) || ((string)e.Key).StartsWith(startVerb, StringComparison.InvariantCultureIgnoreCase));
                toClean = toClean.Where(e => !exceptSplitted.Contains((string)e.Key) && !exceptSplittedWildcard.Any(w => ((string)e.Key).StartsWith(w, StringComparison.InvariantCultureIgnoreCase)));

                // The matches are materialised before any removal, so the dictionary is not
                // changed while it is being enumerated. Example: startVerb "tmp" with exceptList
                // "tmp.id,tmp.keep*" removes "tmp.x" and keeps "tmp.id" and "tmp.keep1".
                toClean.ToList().ForEach(r => this.Remove(r.Key));
            }
        }

        /// <summary>
        /// Adds the entries of toAdd under "startVerb." plus their key: "order" and "Id" give
        /// "order.Id", while a null startVerb gives ".Id".
        /// </summary>
        public void AddWithStart(ComDictionary toAdd, string startVerb)
        {
            this.AddRange(toAdd, startVerb + ".");
        }
    }
}
