using System.Collections.Generic;
using System.Linq;

namespace _velneRel
{
	/// <summary>
	/// Checks an IBAN: a known country code, the length that country prescribes and the mod-97
	/// check digits.
	/// </summary>
	public class IbanValidator
	{
		private static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
		{
			{ "AD", 24 }, { "AT", 20 }, { "BE", 16 }, { "BG", 22 }, { "CH", 21 }, { "CY", 28 }, { "CZ", 24 },
			{ "DE", 22 }, { "DK", 18 }, { "EE", 20 }, { "ES", 24 }, { "FI", 18 }, { "FO", 18 }, { "FR", 27 },
			{ "GB", 22 }, { "GI", 23 }, { "GL", 18 }, { "GR", 27 }, { "HR", 21 }, { "HU", 28 }, { "IE", 22 },
			{ "IS", 26 }, { "IT", 27 }, { "LI", 21 }, { "LT", 20 }, { "LU", 20 }, { "LV", 21 }, { "MC", 27 },
			{ "MT", 31 }, { "NL", 18 }, { "NO", 15 }, { "PL", 28 }, { "PT", 25 }, { "RO", 24 }, { "SE", 24 },
			{ "SI", 19 }, { "SK", 24 }, { "SM", 27 }, { "VA", 22 },
		};

		public ValidationResult Validate(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return ValidationResult.ValueMissing;
			}
			value = value.Replace(" ", "").ToUpperInvariant();
			if (value.Length < 2)
			{
				return ValidationResult.ValueTooSmall;
			}
			if (!Lengths.TryGetValue(value.Substring(0, 2), out var length))
			{
				return ValidationResult.CountryCodeNotKnown;
			}
			if (value.Length < length)
			{
				return ValidationResult.ValueTooSmall;
			}
			if (value.Length > length)
			{
				return ValidationResult.ValueTooBig;
			}
			// The first four characters move to the end, letters count as A=10 ... Z=35, and the
			// remainder of the whole number by 97 must be 1.
			var rest = 0;
			foreach (var c in value.Substring(4) + value.Substring(0, 4))
			{
				if (char.IsDigit(c))
				{
					rest = (rest * 10 + (c - '0')) % 97;
				}
				else if (c >= 'A' && c <= 'Z')
				{
					rest = (rest * 100 + (c - 55)) % 97;
				}
				else
				{
					return ValidationResult.ValueFailsModule97Check;
				}
			}
			return rest == 1 ? ValidationResult.IsValid : ValidationResult.ValueFailsModule97Check;
		}
	}
}
