// Stand-in for Limilabs Mail.dll (Limilabs.Mail), the pieces 012 ixsaZo's mail import and sending use: the raw message, reply and DKIM headers, and the extra headers and HTML body of a new message, handed on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Limilabs.Mail.DKIM;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail.DKIM
{
    /// <summary>One DKIM-Signature header: the signing domain (d=) and selector (s=); the signature is not verified.</summary>
    public class DKIMSignatureInfo
    {
        public string Domain { get; internal set; }
        public string Selector { get; internal set; }
    }
}

namespace Limilabs.Mail
{
    public partial interface IMail
    {
        IList<MailAddress> ReplyTo { get; }
        /// <summary>The Message-ID this mail answers (In-Reply-To), without angle brackets.</summary>
        string InReplyTo { get; }
        bool IsReply { get; }
        IList<DKIMSignatureInfo> DKIMSignatureInfos { get; }
        /// <summary>The other versions of the body in a multipart/alternative (as text/calendar), besides its text and HTML.</summary>
        IList<MimeData> Alternatives { get; }
        string GetBodyAsHtml();
        /// <summary>The message as sent on the wire (RFC 5322, CRLF line ends).</summary>
        byte[] Render();
    }

    internal sealed partial class MailMessage
    {
        public IList<MailAddress> ReplyTo => Message.ReplyTo.Select(MailAddress.FromMimeKit).ToList();
        public string InReplyTo => Message.InReplyTo;
        public bool IsReply => !string.IsNullOrEmpty(Message.InReplyTo);

        public IList<DKIMSignatureInfo> DKIMSignatureInfos =>
            Message.Headers.Where(h => h.Id == MimeKit.HeaderId.DkimSignature).Select(h =>
            {
                var tags = h.Value.Split(';').Select(t => t.Split(new[] { '=' }, 2)).Where(t => t.Length == 2)
                    .GroupBy(t => t[0].Trim()).ToDictionary(g => g.Key, g => Regex.Replace(g.First()[1], @"\s+", ""));
                return new DKIMSignatureInfo { Domain = tags.TryGetValue("d", out var d) ? d : null, Selector = tags.TryGetValue("s", out var s) ? s : null };
            }).ToList();

        public IList<MimeData> Alternatives
        {
            get
            {
                var alternatives = new List<MimeData>();
                void Walk(MimeBase node, bool inAlternative)
                {
                    if (node is MimeMultipart multipart)
                        multipart.Parts.ForEach(p => Walk(p, multipart.ContentType.Subtype == "alternative"));
                    else if (inAlternative && node is MimeData data && data != HtmlData && data != textData)
                        alternatives.Add(data);
                }
                Walk(Document.Root, false);
                return alternatives;
            }
        }

        public string GetBodyAsHtml() => GetBodyAsHtml(false);

        public byte[] Render()
        {
            var options = MimeKit.FormatOptions.Default.Clone();
            options.NewLineFormat = MimeKit.NewLineFormat.Dos;
            using (var stream = new MemoryStream())
            {
                Message.WriteTo(options, stream);
                return stream.ToArray();
            }
        }
    }

    public partial class MailBuilder
    {
        private readonly List<KeyValuePair<string, string>> customHeaders = new List<KeyValuePair<string, string>>();

        public IList<MailAddress> ReplyTo { get; } = new List<MailAddress>();
        /// <summary>Where a read receipt goes (Disposition-Notification-To).</summary>
        public IList<MailBox> NotificationTo { get; } = new List<MailBox>();
        public DateTime? Date { get; set; }
        public string InReplyTo { get; set; }
        /// <summary>X-Priority, 1 (highest) to 5 (lowest).</summary>
        public int? XPriority { get; set; }
        public MimeSensitivity? Sensitivity { get; set; }

        public void AddCustomHeader(string name, string value) => customHeaders.Add(new KeyValuePair<string, string>(name, value));

        /// <summary>
        /// The HTML body. Images it takes from local files (src a path or file: URI of a file that is there) are
        /// added as visuals and referred to by their Content-ID.
        /// </summary>
        public void LoadHtml(string html)
        {
            Html = Regex.Replace(html ?? "", @"(<img\b[^>]*?\bsrc\s*=\s*)([""'])(.*?)\2", m =>
            {
                var source = m.Groups[3].Value;
                var path = Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.IsFile ? uri.LocalPath : source;
                if (!Path.IsPathRooted(path) || !File.Exists(path))
                    return m.Value;
                var visual = new MimeFactory().CreateFromFile(path);
                AddVisual(visual);
                return m.Groups[1].Value + m.Groups[2].Value + "cid:" + visual.ContentId + m.Groups[2].Value;
            }, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        private void SetHeaders(MimeKit.MimeMessage message)
        {
            message.ReplyTo.AddRange(ReplyTo.Select(a => a.ToMimeKit()));
            if (Date.HasValue)
                message.Date = new DateTimeOffset(Date.Value);
            if (!string.IsNullOrEmpty(InReplyTo))
                message.InReplyTo = InReplyTo;
            if (XPriority.HasValue)
                message.XPriority = (MimeKit.XMessagePriority)XPriority.Value;
            if (Sensitivity == MimeSensitivity.Personal)
                message.Headers.Add("Sensitivity", "Personal");
            if (NotificationTo.Count > 0)
                message.Headers[MimeKit.HeaderId.DispositionNotificationTo] = string.Join(", ", NotificationTo.Select(a => a.ToMimeKit().ToString()));
            foreach (var header in customHeaders)
                message.Headers.Add(header.Key, header.Value);
        }
    }
}
