using System.Collections.Generic;

namespace _synoNor
{
    /// <summary>
    /// Two pairs are equal when their keys match, ignoring case; the value plays no part in
    /// equality.
    /// </summary>
    class CompareKeyValueOnKey : IEqualityComparer<KeyValuePair<string, int>>
    {
        public bool Equals(KeyValuePair<string, int> x, KeyValuePair<string, int> y) {
            return x.Key.Equals(y.Key, System.StringComparison.InvariantCultureIgnoreCase);
        }
        public int GetHashCode(KeyValuePair<string, int> obj) {
            // The hash uses the key alone, ignoring case, to match Equals.
            return System.StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Key);
        }
    }

    /// <summary>
    /// Same comparison as above, for pairs with object values.
    /// </summary>
    class CompareKeyValueOnKeyObject : IEqualityComparer<KeyValuePair<string, object>>
    {
        public bool Equals(KeyValuePair<string, object> x, KeyValuePair<string, object> y)
        {
            return x.Key.Equals(y.Key, System.StringComparison.InvariantCultureIgnoreCase);
        }
        public int GetHashCode(KeyValuePair<string, object> obj)
        {
            // The hash uses the key alone, ignoring case, to match Equals.
            return System.StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Key);
        }
    }
}
