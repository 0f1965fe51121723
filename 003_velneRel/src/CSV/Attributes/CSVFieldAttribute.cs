/*
 * Names the CSV header that a property binds to and, for DateTime properties, an exact format for
 * ParseExact. CSVParser reads it when it matches headers and converts cells.
 */
using System;
using System.Reflection;

namespace _velneRel.CSV.Attributes
{
    public class CSVFieldAttribute : Attribute
    {
        public string FieldName { get; private set; }

        /// <summary>
        /// Date time format.
        /// </summary>
        public string Format { get; private set; }

        /// <param name="format">The date time format. example: "yyyyMMdd"</param>
        public CSVFieldAttribute(string name, string format = null)
        {
            FieldName = name;
            Format = format;
        }

        /// <summary>
        /// Returns null for an unmarked property, and CSVParser then matches the header against the
        /// property name.
        /// </summary>
        public static CSVFieldAttribute GetAttribute(PropertyInfo info) => info.GetCustomAttribute<CSVFieldAttribute>();
    }
}
