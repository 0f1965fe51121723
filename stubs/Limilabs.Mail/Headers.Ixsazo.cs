// Stand-in for Limilabs Mail.dll (Limilabs.Mail.Headers), the pieces 012 ixsaZo's mail import and sending use: the parts of a content type, transfer encodings, sensitivity, header values.
using System.Collections.Generic;
using System.Linq;

namespace Limilabs.Mail.Headers
{
    public partial class ContentType
    {
        public static readonly ContentType MessageRfc822 = new ContentType("message", "rfc822");
        public static readonly ContentType TextRfc822Headers = new ContentType("text", "rfc822-headers");

        /// <summary>The type, as "text" in "text/html".</summary>
        public MimeType MimeType => new MimeType(Type);

        /// <summary>The subtype, as "html" in "text/html".</summary>
        public MimeSubtype MimeSubtype => new MimeSubtype(Subtype);

        /// <summary>Equal media types, as Equals.</summary>
        public static bool operator ==(ContentType a, ContentType b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));

        public static bool operator !=(ContentType a, ContentType b) => !(a == b);
    }

    public partial class MailBox
    {
        /// <summary>The part after the '@' (null when there is none).</summary>
        public string DomainPart => Address != null && Address.IndexOf('@') >= 0 ? Address.Substring(Address.LastIndexOf('@') + 1) : null;
    }

    public class MimeType
    {
        public string Name { get; }

        internal MimeType(string name)
        {
            Name = name;
        }

        public override string ToString() => Name;
    }

    public class MimeSubtype
    {
        public string Name { get; }

        internal MimeSubtype(string name)
        {
            Name = name;
        }

        public override string ToString() => Name;
    }

    /// <summary>A Content-Transfer-Encoding by its name ("7bit", "base64", ...); a part without one has null.</summary>
    public class MimeEncoding
    {
        public string Name { get; }
        internal MimeKit.ContentEncoding Encoding { get; }

        private MimeEncoding(string name, MimeKit.ContentEncoding encoding)
        {
            Name = name;
            Encoding = encoding;
        }

        public static readonly MimeEncoding Bit7 = new MimeEncoding("7bit", MimeKit.ContentEncoding.SevenBit);
        public static readonly MimeEncoding Bit8 = new MimeEncoding("8bit", MimeKit.ContentEncoding.EightBit);
        public static readonly MimeEncoding Binary = new MimeEncoding("binary", MimeKit.ContentEncoding.Binary);
        public static readonly MimeEncoding Base64 = new MimeEncoding("base64", MimeKit.ContentEncoding.Base64);
        public static readonly MimeEncoding QuotedPrintable = new MimeEncoding("quoted-printable", MimeKit.ContentEncoding.QuotedPrintable);
        public static readonly MimeEncoding UUEncode = new MimeEncoding("x-uuencode", MimeKit.ContentEncoding.UUEncode);

        internal static MimeEncoding FromMimeKit(MimeKit.ContentEncoding encoding) =>
            new[] { Bit7, Bit8, Binary, Base64, QuotedPrintable, UUEncode }.FirstOrDefault(e => e.Encoding == encoding);

        public override string ToString() => Name;
    }

    /// <summary>The Sensitivity header of a message.</summary>
    public enum MimeSensitivity
    {
        Personal
    }

    public partial class HeaderCollection
    {
        /// <summary>Each value of the (repeated) field, trimmed; empty when there is none.</summary>
        public new List<string> GetValues(string name) => (base.GetValues(name) ?? new string[0]).Select(v => v.Trim()).ToList();
    }
}
