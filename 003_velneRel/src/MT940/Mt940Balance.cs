/*
 * Builds a balance record from one MT940 balance field. Every property tagged with MTKey "65" is
 * cut out of the data string by FormatDescriptor.Apply and converted by
 * PropertyValueParser.ToType. The field key then decides Code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using _velneRel.MT940.Attributes;

namespace _velneRel.MT940
{
	public class Mt940Balance
	{
		public string Code { get; set; }

		[MTKey("65")]
		[FormatPart(start: 0, length: 1, order: -1)]
		public string Indicator { get; set; } // RC

		[MTKey("65")]
		[FormatPart(1, 6, 0)]
		[FormatReplace(@"(\w{2})(\w{2})(\w{2})", "20$1-$2-$3", 1)]
		public DateTime Date { get; set; } // 900717

		[MTKey("65")]
		[FormatPart(10, -1, -1)]
		public decimal Amount { get; set; }

		[MTKey("65")]
		[FormatPart(7, 3, -1)]
		public string Currency { get; set; }
		public static Mt940Balance Parse(string key, string dataString)
		{
			var b = new Mt940Balance();
			var balanceProperties = MtKeyProperties
				.Where(x => x.Value.Key == "65")
				.Select(x => x.Key)
				.ToList();
			foreach (var prop in balanceProperties)
			{
				// 60F:C900717EUR202,80
				prop.SetValue(b, PropertyValueParser.ToType(prop.PropertyType, FormatDescriptor.Apply(prop, dataString)));
			}


			// Only keys 60F and 62F set Code; for any other key Code stays null.
			switch (key)
			{
				default:
					break;
				case "60F":
					b.Code = "OPBD";
					break;
				case "62F":
					b.Code = "CLBD";
					break;
			}
			return b;
		}
		/// <summary>
		/// Built once by reflection when the type initialises. It maps each property carrying MTKey
		/// attributes to that attribute, and Parse filters it by the "65" key.
		/// </summary>
		public static Dictionary<PropertyInfo, Attributes.MTKeyAttribute> MtKeyProperties { get; } =
				typeof(Mt940Balance).GetProperties()
				.Where(x => Attributes.MTKeyAttribute.HasAttributes(x))
				.ToDictionary(i => i, i => Attributes.MTKeyAttribute.GetAttribute(i));
	}
}
