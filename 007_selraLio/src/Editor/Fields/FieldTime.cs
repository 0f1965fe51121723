/*
 * A string-valued field with no members of its own.
 */
using System;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldTime : Field<string>
    {
    }
}
