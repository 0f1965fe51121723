namespace _selraLio.Enums;

/// <summary>
/// How a mapped property relates to its row: none is the default; a property with a foreign key
/// (RelationList attribute) is a one-to-many list, EonN.
/// </summary>
public enum RelationType
{
    none = 0,
    parent,
    Child,
    EonN
}
