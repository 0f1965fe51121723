/*
 * Looks up string keys ignoring case in the current culture. It scans the stored keys linearly for
 * a match and then uses the stored spelling for the actual lookup. Only ContainsKey and the
 * indexer are hidden with new, so Add, Remove, TryGetValue and any call through a base-type
 * reference keep the default case-sensitive comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio
{
    public class CaseInsensitiveDictionary<T> : Dictionary<string, T>
    {
        public CaseInsensitiveDictionary() { }

        public CaseInsensitiveDictionary(IDictionary<string, T> dictionary) : base(dictionary) { }

        public CaseInsensitiveDictionary(IDictionary<object, T> dictionary)
        {
            foreach (var key in dictionary.Keys)
            {
                // Each key is cast to string, so a non-string key throws InvalidCastException;
                // keys differing only in case are kept as separate entries.
                this.Add((string)key, dictionary[key]);
            }
        }

        private string FindInternalKey(string key)
        {
            if (key == null) throw new ArgumentNullException("key");
            // If several stored keys differ only in case, the first one in enumeration order is
            // used.
            return Keys.FirstOrDefault(k => k.Equals(key, StringComparison.CurrentCultureIgnoreCase));
        }

        public new bool ContainsKey(string key)
        {
            // A stored empty-string key is treated as not found.
            return !string.IsNullOrEmpty(FindInternalKey(key));
        }

        public new T this[string key]
        {
            get
            {
                var actualKey = FindInternalKey(key);
                if (string.IsNullOrEmpty(actualKey)) throw new KeyNotFoundException(key + " not found");

                return base[actualKey];
            }
            set
            {
                var actualKey = FindInternalKey(key);
                // The setter only updates existing keys; a new key must be added with Add, or this
                // throws KeyNotFoundException.
                if (string.IsNullOrEmpty(actualKey)) throw new KeyNotFoundException(key + " not found");

                base[actualKey] = value;
            }
        }
    }
}
