using System;


namespace _selraLio
{
    /// <summary>
    /// Contains constants that specify VBA value types.
    /// </summary>
    public enum VBATypeConstants
    {
        //
        // Summary:
        //     One or more required item has been omitted, or no recognizable type could be
        //     inferred.
        vbUnkown = 0,
        //
        // Summary:
        //     Long integer value.
        vbLong = 3,
        //
        // Summary:
        //     Single-precision numeric (floating-point) value.
        vbSingle = 4,
        //
        // Summary:
        //     Date value.
        vbDate = 7,
        //
        // Summary:
        //     Date and time value.
        vbDateTime = 77,
        //
        // Summary:
        //     String value.
        vbString = 8,
        //
        // Summary:
        //     Boolean value.
        vbBoolean = 11,
        //
        // Summary:
        //     Currency value.
        vbCurrency = 6,
    }
}
