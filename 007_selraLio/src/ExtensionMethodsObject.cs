/*
 * Helpers for loosely typed values, often ones that may be null or DBNull. They convert such
 * values to int, DateTime or string with fallback defaults, build and edit delimited list strings,
 * and render values as quoted literals with embedded quote characters doubled. As copies base-type
 * properties into a new derived instance by reflection. The methods stand alone, except that the
 * Quote overloads and NullDefaultDateTime delegate to other members here.
 */
using _elmeVik;
using _2WorkResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace _selraLio
{
    public static class ExtensionMethodsObject
    {

        /// <summary>
        /// Creates T through its public parameterless constructor, and Activator throws if T has
        /// none. Properties are copied only when T's direct base type is exactly V, and only the
        /// writable public properties of V are set. In any other case a fresh T is returned with
        /// nothing copied.
        /// </summary>
        public static T As<V, T>(this V Source)
        {
            Type typeInput = typeof(T);
            object newObject = Activator.CreateInstance(typeInput);
            if (typeInput.BaseType != null && typeInput.BaseType == typeof(V))
            {
                PropertyInfo[] pInfos = typeInput.BaseType.GetProperties();
                foreach (PropertyInfo pi in pInfos)
                {
                    if (pi.CanWrite)
                    {
                        pi.SetValue(newObject, pi.GetValue(Source, null), null);
                    }
                }
            }

            return (T)newObject;
        }


        public static bool IsDigits(this object source)
        {
            // Null and empty text count as digits; '.' and ',' are accepted anywhere and in any
            // number, so "1,5" and ".." pass while "-1" fails.
            if (source == null) return true;
            var txt = source.ToString();
            for (int i = 0; i < txt.Length; i++)
            {
                var character = txt[i];
                if ((character < '0' || character > '9') && character != '.' && character != ',') return false;
            }
            return true;
        }

        public static bool IsDigits(this string source)
        {
            // Same check as the object overload, chosen when the static type is string.
            if (source == null) return true;
            var txt = source;
            for (int i = 0; i < txt.Length; i++)
            {
                var character = txt[i];
                if ((character < '0' || character > '9') && character != '.' && character != ',') return false;
            }
            return true;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static int ToInt(this object source)
        {
            // Only int, float, double and integer strings convert; other types such as long or
            // decimal, and unparsable strings, give 0. Convert.ToInt32 rounds halves to even, so
            // 2.5 gives 2 and 3.5 gives 4.
            if (source == null) return 0;
            if (source is Int32) return (int)source;
            if (source is float) return Convert.ToInt32(source);
            if (source is double) return Convert.ToInt32(source);
            if (source is string)
            {
                if (Int32.TryParse((string)source, out int temp2)) return temp2;
            }
            return 0;
        }

        public static object NullDefault(this object obj, object def)
        {
            if (obj == null || obj == DBNull.Value) return def;
            return obj;
        }
        public static T NullDefault<T>(this object obj, T def)
        {
            if (obj == null || obj == DBNull.Value) return def;
            // int and DateTime go through Convert, so strings and other numeric types are
            // accepted; any other T is a direct cast, which throws InvalidCastException when the
            // runtime type differs.
            if (typeof(T) == typeof(int)) return (T)(object)Convert.ToInt32(obj);
            if (typeof(T) == typeof(DateTime)) return (T)(object)Convert.ToDateTime(obj);
            return (T)obj;
        }

        public static int NullDefaultInt(this object obj, int def = 0)
        {
            if (obj == null || obj == DBNull.Value) return def;
            if (obj is int) return (int)obj;

            // Text that fails int.TryParse returns 0, not def; def applies only to null and
            // DBNull.
            if (int.TryParse(obj.ToString(), out int t)) return t;

            return 0;
        }


        public static DateTime NullDefaultDateTime(this object obj, DateTime? def = null)
        {
            // Both calls resolve to the generic NullDefault<DateTime>, so non-null input goes
            // through Convert.ToDateTime; without def the fallback is 1 January 1900.
            if (def != null) return NullDefault(obj, def ?? default(DateTime));
            return NullDefault(obj, new DateTime(1900, 1, 1));
        }

        public static string NullDefaultString(this object obj, string def = "")
        {
            // An empty string is replaced by a non-empty default; otherwise null or DBNull gives
            // def and other values give their text.
            if (obj != null && obj is string str && string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(def)) return def;

            return obj == null || obj == DBNull.Value ? def : obj.ToString();
        }

        public static string AsList(this string lijst, int asempty = 0,bool nulisnull=false, string dlmtr = ",")
        {
            // Drops empty entries, e.g. ",1,,2," becomes "1,2".
            lijst =  string.Join(dlmtr, lijst.Split(new string[] { dlmtr }, System.StringSplitOptions.RemoveEmptyEntries));


            // An empty result becomes the text of asempty, "0" by default; nulisnull then turns
            // that into "", which also happens to a list that was literally "0".
            if (string.IsNullOrEmpty(lijst) || lijst == dlmtr) lijst = asempty.ToString();

            if (nulisnull && lijst == asempty.ToString()) lijst = "";

            return lijst;
        }

        public static bool InList(this string lijst, object value)
        {
            // Splits on both ',' and ';' whatever delimiter the other list methods used, and
            // matches the value's text exactly and case-sensitively.
            return lijst.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Contains(value?.ToString());
        }

        public static string AddToList(this string lijst, object value, string dlmtr = ",")
        {
            if (lijst == null) lijst = "";
            var list = lijst.Split(new string[] { dlmtr }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            // When the value is already present the input comes back untouched, empty entries
            // included; otherwise the list is rebuilt without them.
            if (list.Contains(value.ToString()))
            {
                return lijst;
            }
            list.Add(value.ToString());

            return string.Join(dlmtr, list);
        }

        public static string RemoveFromList(this string lijst, object value, string dlmtr = ",")
        {
            if (lijst == null) lijst = "";
            var list = lijst.Split(new string[] { dlmtr }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!list.Contains(value.ToString()))
            {
                return lijst;
            }
            // List.Remove drops only the first match, so removing 1 from "1,2,1" gives "2,1".
            list.Remove(value.ToString());

            return string.Join(dlmtr, list);
        }


        [System.Diagnostics.DebuggerStepThrough]
        public static string Quote(this object obj, string ifEmpty = null, int maxLengthOrTime = 0)
        {
            return obj.Quote('\'', ifEmpty, maxLengthOrTime);
        }

        public static string Quote(this object obj, char quote, string ifEmpty = null, int maxLengthOrTime = 0)
        {
            // A non-empty ifEmpty is returned unquoted for null or DBNull.
            if (!string.IsNullOrEmpty(ifEmpty) && (obj == null || obj == DBNull.Value)) return ifEmpty;

            string ret;
            if (obj is DateTime dt)
            {
                // default(DateTime) formats to this text, so an unset date is replaced by a
                // non-empty ifEmpty.
                if (dt.ToString("yyyyMMddHH:mm") == "0001010100:00" && !string.IsNullOrEmpty(ifEmpty))
                {
                    return ifEmpty;
                }
                if (obj == null || obj == DBNull.Value && ifEmpty == null)
                {
                    ret = "19000101";
                }
                else
                if (maxLengthOrTime == 1)
                {
                    // For dates maxLengthOrTime acts as a flag: 1 adds the time as yyyyMMdd
                    // HH:mm:ss, and any other value gives yyyyMMdd only.
                    ret = dt.ToString("yyyyMMdd HH:mm:ss");
                }
                else
                {
                    ret = dt.ToString("yyyyMMdd");
                }
                return string.Format("{0}{1}{2}", quote, ret, quote);
            }
            else
            {
                if ((obj == null || obj == DBNull.Value) && ifEmpty != null)
                {
                    ret = ifEmpty;
                }
                else
                {
                    if (obj == null || obj == DBNull.Value && ifEmpty == null)
                    {
                        // Null with no ifEmpty gives just two quote characters.
                        return string.Format("{0}{1}", quote, quote);
                    }
                    ret = obj.ToString();
                }

                if (obj is string || obj is bool || obj is int)
                {
                    // Truncation applies only to string, bool and int text, and it happens before
                    // quotes are doubled, e.g. O'Brien becomes 'O''Brien'; maxLengthOrTime 0 means
                    // no limit.
                    if (maxLengthOrTime > 0 && ret.Length > maxLengthOrTime) ret = ret.Substring(0, maxLengthOrTime);
                    return string.Format("{0}{1}{2}", quote, ret.Replace(string.Format("{0}", quote), string.Format("{0}{1}", quote, quote)), quote);
                }
                else if (obj is decimal || obj is double || obj is float)
                {
                    // Numbers are unquoted and written with the invariant culture, so the
                    // decimal point is always '.' and no group separators appear.
                    return Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (obj is Guid id)
                {
                    // Guids are quoted without escaping.
                    return string.Format("{0}{1}{2}", quote, id, quote);
                }
                else
                if (obj is StringBuilder strBuilder) return strBuilder.ToString().Quote(quote, ifEmpty, maxLengthOrTime);
            }
            // Other types, such as long, return their text unquoted, and null or DBNull with an
            // empty ifEmpty returns "".
            return ret;
        }


        public static string Format(this object source)
        {
            // Dispatches on the lowercased runtime type name; a null source throws because GetType
            // is called on it.
            switch (source.GetType().Name.ToLower())
            {
                case "dbnull":
                    return "null";
                case "datetime":
                    return ((DateTime)source).ToString("yyyy/MM/dd HH:mm:ss");
                case "single":
                case "decimal":
                    // Single and decimal text has ',' replaced by '.', turning a decimal comma
                    // from the current culture into a point; double goes to the default case.
                    var str = source.ToString();
                    str = str.Replace(',', '.');
                    return str;
                default:
                    return source.ToString();
            }
        }
    }
}
