// Stand-in for Limilabs Mail.dll (Limilabs.Mail.MIME, .Appointments, .VCards), the pieces 012 ixsaZo's mail import uses: saving a part, and the fields of calendar (iCalendar) and vCard parts, read from their text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.VCards;

namespace Limilabs.Mail.MIME
{
    public partial class MimeData
    {
        /// <summary>Writes the decoded content to the file.</summary>
        public void Save(string fileName) => File.WriteAllBytes(fileName, Data);
    }

    /// <summary>A text/calendar part.</summary>
    public class MimeCalendar : MimeText
    {
        public Appointment Appointment => new Appointment(ContentLines.Read(Text));
    }

    /// <summary>A text/vcard part.</summary>
    public class MimeVCard : MimeText
    {
        public VCard VCard => new VCard(ContentLines.Read(Text));
    }

    /// <summary>The "NAME;params:value" lines of iCalendar and vCard text, folded lines joined (RFC 5545 3.1, RFC 6350 3.2).</summary>
    internal static class ContentLines
    {
        internal static List<KeyValuePair<string, string>> Read(string text)
        {
            var unfolded = Regex.Replace(text ?? "", @"\r?\n[ \t]", "");
            return unfolded.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Where(l => l.IndexOf(':') > 0)
                .Select(l => new KeyValuePair<string, string>(l.Substring(0, l.IndexOf(':')).Split(';')[0].ToUpperInvariant(), Unescape(l.Substring(l.IndexOf(':') + 1))))
                .ToList();
        }

        private static string Unescape(string value) => value.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");

        /// <summary>The value of the first line with this name, or null.</summary>
        internal static string Get(IEnumerable<KeyValuePair<string, string>> lines, string name) => lines.FirstOrDefault(l => l.Key == name).Value;

        internal static DateTime? Date(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            var utc = value.EndsWith("Z");
            var formats = new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" };
            if (!DateTime.TryParseExact(value.TrimEnd('Z'), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                return null;
            return utc ? DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime() : date;
        }
    }
}

namespace Limilabs.Mail.Appointments
{
    /// <summary>The iCalendar object of a calendar part; Event is its first VEVENT.</summary>
    public class Appointment
    {
        public Event Event { get; }

        internal Appointment(List<KeyValuePair<string, string>> lines)
        {
            var start = lines.FindIndex(l => l.Key == "BEGIN" && l.Value.Trim().Equals("VEVENT", StringComparison.OrdinalIgnoreCase));
            if (start < 0)
                return;
            var end = lines.FindIndex(start, l => l.Key == "END" && l.Value.Trim().Equals("VEVENT", StringComparison.OrdinalIgnoreCase));
            Event = new Event(lines.Skip(start + 1).Take((end < 0 ? lines.Count : end) - start - 1).ToList());
        }
    }

    public class Event
    {
        public string UID { get; }
        public string Summary { get; }
        public string Description { get; }
        public string Location { get; }
        public DateTime? Start { get; }
        public DateTime? End { get; }
        public string Organizer { get; }

        internal Event(List<KeyValuePair<string, string>> lines)
        {
            UID = MIME.ContentLines.Get(lines, "UID");
            Summary = MIME.ContentLines.Get(lines, "SUMMARY");
            Description = MIME.ContentLines.Get(lines, "DESCRIPTION");
            Location = MIME.ContentLines.Get(lines, "LOCATION");
            Start = MIME.ContentLines.Date(MIME.ContentLines.Get(lines, "DTSTART"));
            End = MIME.ContentLines.Date(MIME.ContentLines.Get(lines, "DTEND"));
            Organizer = Regex.Replace(MIME.ContentLines.Get(lines, "ORGANIZER") ?? "", "^mailto:", "", RegexOptions.IgnoreCase);
        }
    }
}

namespace Limilabs.Mail.VCards
{
    public class VCard
    {
        public string FullName { get; }
        public string Organization { get; }
        public List<string> Emails { get; }
        public List<string> Phones { get; }

        internal VCard(List<KeyValuePair<string, string>> lines)
        {
            FullName = MIME.ContentLines.Get(lines, "FN");
            Organization = MIME.ContentLines.Get(lines, "ORG")?.Replace(";", " ").Trim();
            Emails = lines.Where(l => l.Key == "EMAIL").Select(l => l.Value).ToList();
            Phones = lines.Where(l => l.Key == "TEL").Select(l => l.Value).ToList();
        }
    }
}
