/*
 * Lists column alignment choices; Default comes first, so it has the value zero and is the unset
 * state.
 */
namespace _selraLio
{
    public enum ColumnAligment
    {
        Default,
        Left,
        Center,
        Right
    }
}
