using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace _selraLio
{
	public class VelravexFtpFile
	{
		private string content;
		private Dictionary<string, object> contentDict;

		public VelravexFtpFile(string filename)
		{
			// A blank name or a missing file throws before anything is read.
			if(filename.IsBlank() || !File.Exists(filename))
			{
				throw new FileNotFoundException("File not found", filename);
			}

			content = File.ReadAllText(filename, Encoding.UTF8);

			contentDict = ParseLabeledSections(content);
		}

		public VelravexFtpFile()
		{
			content = string.Empty;
			contentDict = new Dictionary<string, object>();
		}

		[Obsolete]
		public T GetAsFromContent<T>(string identifier, T defaultValue = default(T))
		{
			var subContent = string.Empty;

			var startIndex = content.IndexOf("[" + identifier + "]");
			if (startIndex > -1)
			{
				// This overwrites content with the text after the tag, so each later lookup only
				// searches what comes after this section.
				content = content.Substring(startIndex + identifier.Length + 2);

				var endIndex = content.IndexOf("\r\n\r\n[");

				if (endIndex == -1)
				{
					subContent = content;
				}
				else
				{
					subContent = content.Substring(0, endIndex);
				}

				// Dit zorgt ervoor dat er geen lege spaties achter de waarde kunnen komen. Zodat transacties dan ook geen lege spaties kunnen krijgen.
				subContent = subContent.Trim(new char[] { '\r', '\n', ' ' });
			}

			T retval = subContent.ReturnValue<T>(defaultValue);

			return retval;
		}

		public T GetAs<T>(string identifier, T defaultValue = default(T))
		{
			return contentDict.GetAs<T>(identifier, defaultValue);
		}

		public void Set<T>(string identifier, T value)
		{
			contentDict.Set(identifier, value);
		}

		public bool Save(string fileName)
		{
			try
			{
				// Sections are written as "[label]" on one line, the value on the next, and a
				// blank line between sections. This matches what ParseLabeledSections reads back.
				File.WriteAllText(fileName, string.Join("\r\n\r\n", contentDict.Select(x => $"[{x.Key}]\r\n{x.Value}")));
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}


		private Dictionary<string, object> ParseLabeledSections(string input)
		{
			var result = new Dictionary<string, object>();

			// Regex om alle labels in brackets te vinden
			var pattern = @"\[(\w+)\]([\s\S]*?)(?=\n\[\w+\]|\z)";
			MatchCollection matches = Regex.Matches(input, pattern);

			foreach (Match match in matches)
			{
				// Haal de label zonder bracket-tekens
				string label = match.Groups[1].Value.Trim();
				// Haal de gecombineerde data en verwijder overbodige witruimte, maar behoud strings
				string content = match.Groups[2].Value.Trim('\n', '\r', ' ');

				// Voeg toe aan de dictionary
				result[label] = content;
			}

			return result;
		}


	}
}
