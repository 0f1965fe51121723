/*
 * Lowercase string constants naming layout property keys; because they are const, their values are
 * compiled into every caller.
 */
namespace _selraLio.FormGenerator;

public static class LayoutProperties
{
    public const string Height = "height";

    public const string Width = "width";

    public const string KeyColumnName = "keycolumnname";

    public const string IdentifierColumnName = "identifiercolumnname";

    public const string Empty = "empty";

}
