namespace _selraLio.Enums
{
    /// <summary>
    /// The kinds of value of a property default (a4property.tiepe): a Boolean default is stored as
    /// 0 or 1, a Font default as its text.
    /// </summary>
    public enum Types
    {
        Boolean = 1,
        Font = 2
    }
}
