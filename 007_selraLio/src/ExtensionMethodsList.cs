/*
 * List helpers for splitting a list into fixed-size chunks, joining integers into text and finding
 * a form component.
 */
using _selraLio.General;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio
{
    public static class ExtensionMethodsList
    {
        public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
        {
            // Items are grouped by index / chunkSize: five items with a size of 2 give
            // [[a,b],[c,d],[e]].
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / chunkSize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }

        public static string ToCsvString(this List<int> source, string delimeter = ",")
        {
            // An empty list yields "0", not an empty string.
            if (source.Count == 0) return "0";
            return String.Join(delimeter, source.Select(v => v.ToString()));
        }


        public static FormComponent CurrentItem(this List<FormComponent> source, string identification, int gridId)
        {
            // GridId is compared by absolute value, so a GridId of -3 matches 3.
            return source.FirstOrDefault(m => (m.Identification == identification) && ((Math.Abs(m.GridId)) == gridId));
        }

    }
}
