/*
 * Extension methods that reshape sequences. They pair consecutive items, deduplicate pairs by key
 * into dictionaries, and parse "key=value" strings into dictionaries. A nested form takes entries
 * shaped "name=options" and parses the options again into their own inner dictionary. The parsing
 * methods rely on SplitOnEqual and RemoveQuote from other code and pass their flags to PairValue,
 * which picks between the raw text, the text without quotes, or true for a bare key. A small XOR
 * fold over a sequence is also provided.
 */
using _elmeVik;
using _2WorkResources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio
{
    public static class ExtensionMethodsLinq
    {
        /// <summary>
        /// Pairs consecutive elements as key and value; with an odd count the last key gets
        /// default(T) as its value, e.g. [a,b,c] gives (a,b) and (c,default).
        /// </summary>
        public static IEnumerable<KeyValuePair<T, T>> ToKeyValuePairs<T>(this IEnumerable<T> list)
        {
            var listEntryValues = list.ToArray();
            var keyValueList = new List<KeyValuePair<T, T>>();

            for (var i = 0; i < list.Count(); i += 2)
            {
                keyValueList.Add(new KeyValuePair<T, T>(listEntryValues[i], i + 1 >= list.Count() ? default(T) : listEntryValues[i + 1]));
            }

            return keyValueList;
        }

        /// <summary>
        /// Keeps the first pair for each key, so (a,1),(a,2) becomes {a:1} rather than throwing as
        /// a plain ToDictionary would on the repeated key.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDistinctDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> list)
        {
            return list
                .DistinctBy(kv => kv.Key)
                .ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        public static Dictionary<string, T> ToCaseInsensitive<T>(this Dictionary<string, T> source)
        {
            // The copy uses an ordinal ignore-case comparer, so the Dictionary constructor throws
            // ArgumentException if the source has keys differing only by case, such as "A" and
            // "a".
            return new Dictionary<string, T>(source, StringComparer.OrdinalIgnoreCase);
        }



        /// <summary>
        /// Update of LINQ's DistinctBy() so it won't include, discard and ignore duplicate elements, but to take a selection where does not include duplicated elements
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // Lazy and order-preserving: HashSet.Add returns false for a key already seen, so only
            // the first element for each key is yielded, as the source is enumerated.
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        public static T SecondOrDefault<T>(this IEnumerable<T> input)
        {
            // Count() walks the whole sequence before Skip walks it again, so input is enumerated
            // twice; null or fewer than two elements gives default(T).
            if (input == null || input.Count() < 2) return default(T);
            return input.Skip(1).FirstOrDefault();
        }

        public static Dictionary<string, Dictionary<string, object>> ToContentValueDictionary(this IEnumerable<string> input, bool allowDuplicates = false, bool caseInsensitive = true)
        {
            if (input == null) return null;
            Dictionary<string, Dictionary<string, object>> dic = new Dictionary<string, Dictionary<string, object>>();
            if (allowDuplicates == false)
            {
                foreach (string s in input)
                {
                    // A line with no '=' (split[1] out of range) or whose name is already in dic
                    // throws inside the try and is skipped silently, so the first entry for a name
                    // wins.
                    string[] split = s.Split(new Char[] { '=' }, 2);
                    try
                    {
                        dic.Add(split[0], split[1].RemoveQuote().ToValueDictionary(allowDuplicates, caseInsensitive).ToDictionary(k => k.Key, v => v.Value));

                    }
                    catch (Exception) { }
                }

                return dic;
            }
            else
            {
                foreach (string s in input)
                {
                    var split = s.Split(new char[] { '=' }, 2);
                    // With duplicates allowed, a repeated name merges its parsed options into the
                    // existing inner dictionary through AddRange; nothing in this branch is
                    // caught.
                    if (dic.ContainsKey(split[0]))
                    {
                        dic[split[0]].AddRange(split[1].RemoveQuote().ToValueDictionary(allowDuplicates,caseInsensitive).ToDictionary(k => k.Key, v => v.Value));
                    }
                    else
                    {
                        dic.Add(split[0], split[1].RemoveQuote().ToValueDictionary(allowDuplicates,caseInsensitive).ToDictionary(k => k.Key, v => v.Value));
                    }
                }
                return dic;

            }
        }

        public static Dictionary<string, object> ToValueDictionary(this IEnumerable<string> input, bool allowDuplicates = false, bool caseInsensitive = true, bool defaultBool = false, bool removequotation = false)
        {
            if (input == null) return new Dictionary<string, object>();

            if (allowDuplicates == false)
            {
                try
                {
                    // Keys are lowercased and the value rejoins every piece after the first with
                    // '='; grouping and taking Last keeps the final value of a repeated key, e.g.
                    // a=1, A=2 gives {a: 2}. This dictionary uses the default comparer, so lookups
                    // need lowercase keys.
                    var dictionary = input
                        .Select(s => s.SplitOnEqual())
                        .Select(X => new KeyValuePair<string, object>(
                            X.First().ToLower(), PairValue(X, string.Join("=", X.Skip(1)), defaultBool, removequotation)))
                        .GroupBy(x => x.Key)
                        .ToDictionary(kv => kv.Key, kv => kv.Last().Value);

                    return dictionary;
                }
                catch (Exception e)
                {
                    // Any exception from the query plays the error sound, logs the input joined
                    // with '&' and yields an empty dictionary instead of propagating.
                    Resources.PlaySound("error");
                    Logger.Error(e, "Dubbele keys in de invoer " + string.Join("&", input));
                    return new Dictionary<string, object>();
                }
            }
            else
            {
                // Here the comparer follows caseInsensitive, later keys overwrite earlier ones,
                // and the value is only the last split piece instead of the rejoined remainder.
                var dic = caseInsensitive ? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) : new Dictionary<string, object>();
                foreach (var X in input.Select(s => s.SplitOnEqual()))
                {
                    if (!dic.ContainsKey(X.First().ToLower()))
                    {
                        dic.Add(X.First().ToLower(), PairValue(X, X.LastOrDefault(), defaultBool, removequotation));
                    }else
                    {
                        dic[X.First().ToLower()] = PairValue(X, X.LastOrDefault(), defaultBool, removequotation);
                    }
                }
                return dic;
            }
        }






        /// <summary>
        /// With defaultBool a key without "=" stands for true; removequotation strips the quotes
        /// around the value.
        /// </summary>
        private static object PairValue(string[] pair, string value, bool defaultBool, bool removequotation)
        {
            if (defaultBool && pair.Length == 1) return true;
            return removequotation ? value.RemoveQuote() : value;
        }

        #region xor

        /// <summary>
        /// Xor all elements of a collection/array
        /// </summary>
        /// <typeparam name="TSource">type of the elements</typeparam>
        /// <param name="source">the collection/array</param>
        /// <param name="selector">transform method where to select the int to xor from</param>
        public static int Xor<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector)
        {
            // Starts from 0, so an empty source gives 0; e.g. selected values 5 and 3 give 5 ^ 3 =
            // 6.
            int num = 0;

            foreach (var item in source)
                num = num ^ selector(item);

            return num;
        }

        #endregion


    }
}
