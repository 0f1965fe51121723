/*
 * Lists the number display kinds for fields: whole, two decimals, general decimal or money.
 */
using System;

namespace _selraLio.Editor.Fields
{
    public enum FieldDecimalFormatType
    {
        Integer,
        TwoDecimal,
        Decimal,
        Money
    }
}
