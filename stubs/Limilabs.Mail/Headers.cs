// Stand-in for Limilabs Mail.dll (Limilabs.Mail.Headers): addresses, content type and header lists, kept as plain data.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Limilabs.Mail.Headers
{
    /// <summary>An address as found in To, Cc and Bcc: a single mailbox or a group.</summary>
    public abstract class MailAddress
    {
        public string Name { get; set; }

        public abstract IList<MailBox> GetMailboxes();

        internal static MailAddress FromMimeKit(MimeKit.InternetAddress address)
        {
            if (address is MimeKit.GroupAddress group)
                return new MailGroup(group.Name, group.Members.Select(FromMimeKit).SelectMany(a => a.GetMailboxes()));
            var mailbox = (MimeKit.MailboxAddress)address;
            return new MailBox(mailbox.Address, mailbox.Name);
        }

        internal abstract MimeKit.InternetAddress ToMimeKit();
    }

    public partial class MailBox : MailAddress
    {
        public string Address { get; set; }

        public MailBox(string address)
        {
            Address = address;
        }

        public MailBox(string address, string name)
        {
            Address = address;
            Name = name;
        }

        public override IList<MailBox> GetMailboxes() => new List<MailBox> { this };

        internal override MimeKit.InternetAddress ToMimeKit() => new MimeKit.MailboxAddress(Name ?? "", Address);

        public override string ToString() => string.IsNullOrEmpty(Name) ? Address : $"\"{Name}\" <{Address}>";
    }

    public class MailGroup : MailAddress
    {
        public List<MailBox> Addresses { get; } = new List<MailBox>();

        public MailGroup(string name, IEnumerable<MailBox> addresses)
        {
            Name = name;
            Addresses.AddRange(addresses);
        }

        public override IList<MailBox> GetMailboxes() => Addresses;

        internal override MimeKit.InternetAddress ToMimeKit() => new MimeKit.GroupAddress(Name ?? "", Addresses.Select(a => a.ToMimeKit()));
    }

    /// <summary>Media type such as "text/plain"; parameters are not kept.</summary>
    public partial class ContentType
    {
        public string Type { get; private set; }
        public string Subtype { get; private set; }
        internal string MediaType => Type + "/" + Subtype;

        public static readonly ContentType ApplicationOctetStream = new ContentType("application", "octet-stream");
        public static readonly ContentType TextPlain = new ContentType("text", "plain");
        public static readonly ContentType TextHtml = new ContentType("text", "html");

        public ContentType(string type, string subtype)
        {
            Type = type.ToLowerInvariant();
            Subtype = subtype.ToLowerInvariant();
        }

        public static ContentType Parse(string text)
        {
            var mediaType = text.Split(';')[0].Trim();
            var slash = mediaType.IndexOf('/');
            if (slash <= 0)
                throw new ArgumentException("Invalid content type: " + text);
            return new ContentType(mediaType.Substring(0, slash), mediaType.Substring(slash + 1));
        }

        public override string ToString() => MediaType;

        public override bool Equals(object obj) => obj is ContentType other && other.MediaType == MediaType;

        public override int GetHashCode() => MediaType.GetHashCode();
    }

    /// <summary>Header fields by name; lookups ignore case and repeated fields are joined with ",".</summary>
    public partial class HeaderCollection : NameValueCollection
    {
        internal HeaderCollection(MimeKit.HeaderList headers)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            foreach (var header in headers)
                Add(header.Field, header.Value);
        }
    }
}
