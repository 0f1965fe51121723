/*
 * An int field with no members of its own.
 */
using System;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldNumber : Field<int>
    {
    }
}
