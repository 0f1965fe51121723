/*
 * Converts a string into a value for a target property type. The type is matched by exact Type
 * equality against the cached Type objects. A type not listed, and an empty date, yield null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace _velneRel
{
	public static class Types
	{
		public static Type StringType = typeof(string);
		public static Type Int16Type = typeof(Int16);
		public static Type Int32Type = typeof(Int32);
		public static Type Int64Type = typeof(Int64);
		public static Type DoubleType = typeof(double);
		public static Type DecimalType = typeof(decimal);
		public static Type DateTimeType = typeof(DateTime);
		public static Type GenericListType = typeof(List<>);
	}
	public static class PropertyValueParser
	{
		public static object ToType(Type targetType, string value)
		{
			if (targetType == Types.StringType)
			{
				return value;
			}
			if (targetType == Types.Int16Type)
			{
				// Convert returns 0 for a null string, but throws on an empty or non-numeric one.
				return Convert.ToInt16(value);
			}
			if (targetType == Types.Int32Type)
			{
				return Convert.ToInt32(value);
			}
			if (targetType == Types.Int64Type)
			{
				return Convert.ToInt64(value);
			}
			// A comma is accepted as the decimal separator. For example, "202,80" becomes "202.80"
			// and parses to 202.80 under the invariant culture. Empty or null input gives 0.
			// Double follows the same steps.
			if (targetType == Types.DecimalType)
			{
				if (string.IsNullOrEmpty(value))
				{
					value = "0";
				}
				else
				{
					value = value.Replace(",", ".");
				}
				var d = decimal.Parse(value, CultureInfo.InvariantCulture);
				return d;
			}
			if (targetType == Types.DoubleType)
			{
				if (string.IsNullOrEmpty(value))
				{
					value = "0";
				}
				else
				{
					value = value.Replace(",", ".");
				}
				var d = double.Parse(value, CultureInfo.InvariantCulture);
				return d;
			}
			if (targetType == Types.DateTimeType)
			{
				if (!string.IsNullOrEmpty(value))
				{
					// Convert.ToDateTime parses with the current culture, so the expected text
					// layout depends on the machine's settings.
					return Convert.ToDateTime(value);
				}
			}
			return null;
		}
	}
}
