/*
 * Defines the arithmetic operations for sums and the style flags for fields.
 */
using System;

namespace _selraLio.Editor.Fields
{
    public enum SumType
    {
        Add,
        Subtract,
        Multiply,
        Devide,
    }

    /// <summary>
    /// Values are powers of two so they combine. Align masks the three alignment bits:
    /// Bold|AlignRight is 10, and 10 &amp; Align gives 2.
    /// </summary>
    [Flags]
    public enum FieldFormatting
    {
        AlignLeft = 1,
        AlignRight = 2,
        AlignCenter = 4,
        Bold = 8,
        Italic = 16,
        Underline = 32,
        LineUnder = 64,
        LineAbove = 128,
        KeepOnOneLine = 256,
        Align = AlignLeft | AlignRight | AlignCenter
    }
}
