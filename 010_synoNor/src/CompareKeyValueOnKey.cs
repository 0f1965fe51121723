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
            // The hash uses the value as well as the key, so pairs with the same key but different
            // values usually land in different buckets.
            return obj.Key.GetHashCode() + obj.Value; //key niet uniek dus ook de value opnemen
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
            // A null value adds 0, so pairs with a null value hash on their key alone.
            return obj.Key.GetHashCode() + (obj.Value?.GetHashCode() ?? 0);   //key niet uniek meegeven, waarde is bijvoorbeeld pendingId
        }
    }
}
