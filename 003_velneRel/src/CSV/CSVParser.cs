using _velneRel.CSV.Attributes;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace _velneRel.CSV
{
    public static class CSVParser
    {
        // Default delimiter is ",".
        public static List<T> Deserialize<T>(string csv, bool enclosedQuotes = true, string delimiter = ",", CultureInfo culture = null)
        {
            // Cleanup the delimiters. We want only the delimiter that is choosen.
            var delimiters = new List<string>() { delimiter };
            // Only the chosen delimiter splits a value; spaces, semicolons and pipes inside an
            // unquoted value are kept.
            if (!delimiters.Contains(delimiter)) delimiters.Add(delimiter);


            // Default nl-NL reads "1.234,56" as 1234.56; a value like "12.50" is read as 1250.
            if (culture == null)
                culture = CultureInfo.GetCultureInfo("nl-NL");

            var split = csv.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            // TextFieldParser handles quoted fields, so a delimiter inside quotes does not split
            // the value.
            var reader = new TextFieldParser(new StringReader(csv))
            {
                Delimiters = delimiters.ToArray(),
                HasFieldsEnclosedInQuotes = enclosedQuotes
            };

            string[] header = null;

            // Headername and which property pertains to that header.
            var propertiesLookup = new Dictionary<string, PropertyInfo>();
            var rows = new List<string[]>();

            var properties = typeof(T).GetProperties();

            // This loop gets all headers from the CSV and matches the header to the Property
            //  for this we hijack the attributes defined on the properties.
            while (!reader.EndOfData)
            {
                // Read header lines.
                if (header == null)
                {
                    // Simply give us all the headers.
                    header = reader.ReadFields();
                    // Go through all headers.
                    foreach (var head in header)
                    {
                        // Get the specific Property that has an connected attribute,
                        //  the connected attribute has the properly formatted Name.
                        var propInfo = properties.FirstOrDefault(x =>
                        {
                            // So we have a connected attribute meaning the disconnected Property has a (from the csv) different convention.
                            var fieldAttrib = CSVFieldAttribute.GetAttribute(x);
                            // A property with CSVField matches only its FieldName, never its
                            // property name.
                            if (fieldAttrib != null)
                            {
                                if (fieldAttrib.FieldName == head) return true;
                            }
                            else
                            {
                                // Only when theres no properly formated Name was defined, will the Property Name be compared.
                                // These would be the identical names.
                                if (x.Name == head) return true;
                            }
                            return false;
                        });
                        // Headers with no matching property are skipped; a duplicate header name
                        // throws on Add.
                        if (propInfo != null)
                            propertiesLookup.Add(head, propInfo);
                    }
                }
                else
                {
                    // These should be the rows after the headerfield.
                    rows.Add(reader.ReadFields());
                }
            }

            // Empty input never reads a header and ends here.
            if (header == null)
                throw new Exception("First line should be header line");

            var items = new List<T>();

            foreach (var row in rows)
            {
                var item = Activator.CreateInstance<T>();
                // A row longer than the header throws on header[i]; a shorter row leaves remaining
                // properties at their defaults.
                for (int i = 0; i < row.Length; i++)
                {
                    var columnName = header[i];
                    // Removes any surrounding quotes left on the value.
                    var columnValue = row[i].Trim('"');

                    if (!propertiesLookup.ContainsKey(columnName))
                        continue;

                    var propInfo = propertiesLookup[columnName];
                    var attrib = CSVFieldAttribute.GetAttribute(propInfo);

                    object value = null;

                    if (propInfo.PropertyType == typeof(string))
                        value = columnValue;
                    else if (propInfo.PropertyType == typeof(short))
                        value = Convert.ToInt16(columnValue);
                    else if (propInfo.PropertyType == typeof(int))
                        value = Convert.ToInt32(columnValue);
                    else if (propInfo.PropertyType == typeof(long))
                        value = Convert.ToInt64(columnValue);
                    else if (propInfo.PropertyType == typeof(DateTime))
                    {
                        // Date time is always formatted the same, this is enforced through the attribute.
                        //  Therefor we can count on the format from the attibute if there is one defined.
                        if (attrib == null || attrib.Format == null)
                            value = Convert.ToDateTime(columnValue);
                        else
                            value = DateTime.ParseExact(columnValue, attrib.Format, CultureInfo.InvariantCulture);
                    }
                    else if (propInfo.PropertyType == typeof(double))
                        value = Convert.ToDouble(columnValue, culture);
                    else if (propInfo.PropertyType == typeof(decimal))
                        value = Convert.ToDecimal(columnValue, culture);
                    else if (propInfo.PropertyType == typeof(decimal?))
                    {
                        // An unparsable value leaves value null, so the property is set to null.
                        if (decimal.TryParse(columnValue, NumberStyles.Number, culture, out decimal result))
                        {
                            value = Convert.ToDecimal(result, culture);
                        }
                    }
                    else
                        throw new NotImplementedException($"{nameof(CSVParser)} has no implementation for type {propInfo.PropertyType}.");

                    // A value that fails to convert throws here and aborts the whole parse.
                    propInfo.SetValue(item, value);
                }

                items.Add(item);
            }

            return items;
        }
    }
}
