/*
 * Small independent extension helpers with no shared state. They turn dynamic rows into a
 * DataTable, convert money to cents and expand a DataRow into a keyed dictionary with extra
 * formatted variants. They also test whether a point lies in a PDF rectangle, check for numeric
 * types and format byte sizes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using _selraLio.Interfaces;
using DevExpress.Pdf;

namespace _selraLio
{
    public static class GenericExtensionMethods
    {
        /// <summary>
        /// Each item must be usable as IDictionary&lt;string, object&gt;. Columns come from the
        /// first item's keys, and every column keeps the DataTable default type of string. Empty
        /// input returns null rather than an empty table.
        /// </summary>
        public static DataTable ToDataTable(this IEnumerable<dynamic> items)
        {
          var enumerable = items as dynamic[] ?? items.ToArray();
          if (enumerable.Count() == 0) return null;

          var data = new DataTable();
          //Get all the properties
          foreach (string prop in ((IDictionary<string, object>) enumerable[0]).Keys)
            data.Columns.Add(prop);

          foreach (var item in enumerable)
            data.Rows.Add(((IDictionary<string, object>) item).Values.ToArray());
          return data;
        }

        public static int InCents(this decimal source)
        {
          // Convert.ToInt32 rounds to the nearest integer with ties to even, so 0.125 becomes 12.5
          // and then 12. Values beyond Int32 range throw OverflowException.
          return Convert.ToInt32(source * 100);
        }

        /// <summary>
        /// A null row gives an empty dictionary. Every column appears under prefix plus name with
        /// its raw value. String and DateTime columns also get a name.quote entry, holding the
        /// literal null for DBNull. DateTime columns also get name.long as yyyyMMdd and name.full
        /// as day, month name and year in the current culture.
        /// </summary>
        public static Dictionary<string, object> ToDictionary(this DataRow row, string prefix = "")
        {
          if (row == null) return new Dictionary<string, object>();
          var mappings = row.Table.Columns.Cast<DataColumn>().ToDictionary(c => prefix + c.ColumnName, c => row[c]);
          mappings.AddRange(
            row.Table.Columns.Cast<DataColumn>()
              .Where(d => d.DataType == typeof(string))
              .ToDictionary(c => prefix + c.ColumnName + ".quote", c => row[c] == null || row[c] is DBNull ? "null" : row[c].Quote("null")));
          mappings.AddRange(
            row.Table.Columns.Cast<DataColumn>()
              .Where(d => d.DataType == typeof(DateTime))
              .ToDictionary(c => prefix + c.ColumnName + ".quote", c => row[c] == null || row[c] is DBNull ? "null" : row[c].Quote("null")));
          mappings.AddRange(
            row.Table.Columns.Cast<DataColumn>()
              .Where(d => d.DataType == typeof(DateTime))
              .ToDictionary(c => prefix + c.ColumnName + ".long", c => row[c] == null || row[c] is DBNull ? null : ((DateTime) row[c]).ToString("yyyyMMdd")));
          mappings.AddRange(
            row.Table.Columns.Cast<DataColumn>()
              .Where(d => d.DataType == typeof(DateTime))
              .ToDictionary(c => prefix + c.ColumnName + ".full", c => row[c] == null || row[c] is DBNull ? null : ((DateTime) row[c]).ToString("d MMMM yyyy")));
          return mappings;
        }

        /// <summary>
        /// Determine whether the rectangle contains specific point, including borders
        /// </summary>
        /// <param name="rectangle">Rectangle</param>
        /// <param name="point">Point</param>
        /// <returns></returns>
        public static bool Includes(this PdfRectangle rectangle, PdfPoint point)
        {
          // All four bounds are inclusive, and Top is treated as the larger Y, as in PDF
          // coordinates where Y grows upward.
          return point.X >= rectangle.Left && point.X <= rectangle.Right
                                           && point.Y <= rectangle.Top && point.Y >= rectangle.Bottom;
        }

        /// <summary>
        /// Check if this type is able to hold a number.
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>true when this type able to hold a number</returns>
        public static bool IsNumericType(this Type type)
        {
          // Enum types report their underlying type code and count as numeric. Nullable types,
          // Char, Boolean and a null type do not.
          switch (Type.GetTypeCode(type))
          {
            case TypeCode.Byte:
            case TypeCode.SByte:
            case TypeCode.UInt16:
            case TypeCode.UInt32:
            case TypeCode.UInt64:
            case TypeCode.Int16:
            case TypeCode.Int32:
            case TypeCode.Int64:
            case TypeCode.Decimal:
            case TypeCode.Double:
            case TypeCode.Single:
              return true;
            default:
              return false;
          }
        }

        public static string PrettyPrint(this long bytes)
        {
          int unit = 1024;
          if (bytes < unit)
            return $"{bytes} B";

          // exp is the largest power of 1024 not above bytes. 1536 gives exp 1 and prints 1.50 kB,
          // and the largest long reaches exp 6, letter E. Inputs below 1024, negatives included,
          // print as plain bytes.
          int exp = (int) (Math.Log(bytes) / Math.Log(unit));
          return string.Format("{0:F2} {1}B", bytes / Math.Pow(unit, exp),
              ("kMGTPE")[exp-1]);
        }
    }
}
