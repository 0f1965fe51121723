using System.Collections.Generic;
using System.Dynamic;
using System.Linq;


namespace _selraLio.Objects;

/// <summary>
/// Turns a dictionary row into a type where the keys can be mapped to properties
/// </summary>
public sealed class DynamicKeyValues : DynamicObject
{
    readonly Dictionary<string, object> _row;

    public DynamicKeyValues(Dictionary<string, object> row)
    {
        _row = row;
    }

    /// <summary>
    /// Keys match regardless of case, and the first key found wins. With no match it returns false,
    /// so the runtime binder throws.
    /// </summary>
    public override bool TryGetMember(GetMemberBinder binder, out object result)
    {
        var exists = _row.Any(kv => kv.Key.ToLower() == binder.Name.ToLower());
        result = exists ? _row.First(kv => kv.Key.ToLower() == binder.Name.ToLower()).Value : null;

        return exists;
    }
}
