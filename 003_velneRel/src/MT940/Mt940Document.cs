/*
 * Splits an MT940 text into statements and parses each one. Lines are read in order, and a bank
 * label is picked from the first line's content. Each line starting with :25: closes the text
 * collected so far and opens a new block. The block before the first :25: is dropped. Each
 * remaining block is turned into tag/value pairs by ParseStatement and handed, with the bank
 * label, to Mt940Statement.Parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace _velneRel.MT940
{
	// https://en.wikipedia.org/wiki/SWIFT#MT940
	public class Mt940Document
	{
		public List<Mt940Statement> Statements { get; set; } = new List<Mt940Statement>();

		static readonly string[] splitters = new[] { "940", "940 00", ":940:", ":112:0", "-}{5:}" };
		public static Mt940Document Parse(string mt940)
		{
			StringReader reader = new StringReader(mt940);
			var parts = new List<string>();
			string bank = string.Empty;
			string line;
			var sb = new StringBuilder();
			while ((line = reader.ReadLine()) != null)
			{
				// Only the first line is examined, because every branch sets a non-empty label and
				// later lines then skip this check.
				if (string.IsNullOrEmpty(bank))
				{
					if (line.StartsWith(":940:"))
					{
						bank = "RABO";
					}
					else if (line.Contains("SNSBNL"))
					{
						bank = "SNSB";
					}
					else if (line.Contains("RBRBNL"))
					{
						bank = "RegioBank";
					}
					else if (line.Contains("ABNANL"))
					{
						bank = "ABNA";
					}
					else if (line.Contains("INGBNL"))
					{
						bank = "INGB";
					}
					else
					{
						bank = "Overig";
					}
				}
				if (line.StartsWith(":25:"))
				{
					if (sb.Length > 0)
					{
						// end of statement
						parts.Add(sb.ToString());
					}
					sb = new StringBuilder();
				}
				// Lines are joined with "\r\n" on every platform: Mt940Post looks for "\r\n" inside
				// the :61: and :86: texts.
				sb.Append(line).Append("\r\n");
			}

			if (sb.Length > 0)
			{
				parts.Add(sb.ToString());
			}

			var result = new Mt940Document();
			// Skip(1) drops the header text before the first :25:. If no line starts with :25:,
			// the whole input is that single block and no statement is produced.
			foreach (var item in parts.Skip(1))
			{
				result.Statements.Add(Mt940Statement.Parse(ParseStatement(item), bank));
			}
			// Returns null rather than an empty document when no statement was found.
			return result.Statements.Count == 0 ? null : result;
		}

		public static List<KeyValuePair<string, string>> ParseStatement(string part)
		{
			// In some cases the data sometimes already contains newlines like :333pm
			var tags = part
				.Split(new[] { "\r\n:", "\r\n-" }, StringSplitOptions.RemoveEmptyEntries)
				.Where(x => x.Contains(":"))
				.Select(x => x.Trim(':'))
				.ToArray();
			var tagsKV = new List<KeyValuePair<string, string>>();
			foreach (var tag in tags)
			{
				if (!tag.Contains(":"))
				{
					continue;
				}
				// Splits at the first colon only, so colons inside the value stay. For example,
				// "60F:C900717EUR202,80" gives key "60F" and data "C900717EUR202,80".
				var idx = tag.IndexOf(':');
				var key = tag.Substring(0, idx);
				var data = tag.Substring(idx + 1);
				tagsKV.Add(new KeyValuePair<string, string>(key, data));
			}
			return tagsKV;
		}
	}
}
