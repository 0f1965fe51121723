// Stand-in for Limilabs Mail.dll (Limilabs.Mail.MIME): the MIME tree of a message, converted from MimeKit's entities.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    public abstract class MimeBase
    {
        public HeaderCollection Headers { get; internal set; }
        public ContentType ContentType { get; set; } = ContentType.ApplicationOctetStream;
        public MimeEncoding ContentTransferEncoding { get; set; }

        /// <summary>Builds the tree for one MimeKit entity and everything below it.</summary>
        internal static MimeBase FromMimeKit(MimeKit.MimeEntity entity)
        {
            MimeBase result;
            if (entity is MimeKit.Multipart multipart)
            {
                var parts = new MimeMultipart();
                foreach (var child in multipart)
                    parts.Parts.Add(FromMimeKit(child));
                result = parts;
            }
            else if (entity is MimeKit.MessagePart messagePart)
            {
                var rfc822 = new MimeRfc822(new MailMessage(messagePart.Message));
                using (var stream = new MemoryStream())
                {
                    messagePart.Message.WriteTo(stream);
                    rfc822.Data = stream.ToArray();
                }
                result = rfc822;
            }
            else
            {
                var part = (MimeKit.MimePart)entity;
                MimeData data;
                if (entity.ContentType.IsMimeType("message", "disposition-notification"))
                    data = new MimeMessageDispositionNotification();
                else if (entity.ContentType.IsMimeType("text", "calendar") || entity.ContentType.IsMimeType("text", "vcard") || entity.ContentType.IsMimeType("text", "x-vcard"))
                    data = entity.ContentType.IsMimeType("text", "calendar") ? new MimeCalendar() : (MimeData)new MimeVCard();
                else if (part is MimeKit.TextPart text)
                    data = new MimeText { Encoding = text.ContentType.CharsetEncoding ?? Encoding.UTF8 };
                else
                    data = new MimeData();
                using (var stream = new MemoryStream())
                {
                    part.Content?.DecodeTo(stream);
                    data.Data = stream.ToArray();
                }
                data.FileName = part.FileName;
                data.ContentId = part.ContentId;
                data.IsAttachment = part.IsAttachment;
                data.IsInline = part.ContentDisposition != null && !part.IsAttachment;
                data.ContentTransferEncoding = MimeEncoding.FromMimeKit(part.ContentTransferEncoding);
                result = data;
            }
            result.Headers = new HeaderCollection(entity.Headers);
            result.ContentType = new ContentType(entity.ContentType.MediaType, entity.ContentType.MediaSubtype);
            return result;
        }
    }

    public class MimeMultipart : MimeBase
    {
        public List<MimeBase> Parts { get; } = new List<MimeBase>();
    }

    /// <summary>A leaf part: attachment, inline image, text.</summary>
    public partial class MimeData : MimeBase
    {
        /// <summary>The decoded content.</summary>
        public byte[] Data { get; set; } = new byte[0];
        public string FileName { get; set; }
        public string ContentId { get; set; }
        internal bool IsAttachment { get; set; }
        internal bool IsInline { get; set; }

        /// <summary>The file name without characters a file system refuses; a made-up name when there is none.</summary>
        public string SafeFileName
        {
            get
            {
                var name = new string((FileName ?? "").Where(c => !Path.GetInvalidFileNameChars().Contains(c)).ToArray());
                if (name.Length > 0)
                    return name;
                return MimeKit.MimeTypes.TryGetExtension(ContentType.MediaType, out var extension) ? "attachment" + extension : "attachment.dat";
            }
        }

        public MemoryStream GetMemoryStream() => new MemoryStream(Data);

        internal bool IsSignature => ContentType.MediaType == "application/pkcs7-signature" || ContentType.MediaType == "application/x-pkcs7-signature" || ContentType.MediaType == "application/pgp-signature";
    }

    public class MimeText : MimeData
    {
        public Encoding Encoding { get; set; } = Encoding.UTF8;

        public string Text
        {
            get => Encoding.GetString(Data);
            set => Data = Encoding.GetBytes(value);
        }
    }

    public class MimeMessageDispositionNotification : MimeData
    {
    }

    /// <summary>A part that holds a whole message (message/rfc822).</summary>
    public interface IMailContainer
    {
        IMail Message { get; }
    }

    public class MimeRfc822 : MimeData, IMailContainer
    {
        public IMail Message { get; }

        internal MimeRfc822(IMail message)
        {
            Message = message;
        }
    }

    public class MimeDocument
    {
        public HeaderCollection Headers { get; }
        public MimeBase Root { get; }

        internal MimeDocument(MimeKit.MimeMessage message)
        {
            Headers = new HeaderCollection(message.Headers);
            Root = message.Body == null ? new MimeText { Headers = new HeaderCollection(new MimeKit.HeaderList()) } : MimeBase.FromMimeKit(message.Body);
        }
    }

    public class MimeFactory
    {
        public MimeData CreateFromFile(string path)
        {
            return new MimeData
            {
                Data = File.ReadAllBytes(path),
                FileName = Path.GetFileName(path),
                ContentType = ContentType.Parse(MimeKit.MimeTypes.GetMimeType(path)),
                ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId()
            };
        }

        public MimeText CreateMimeText()
        {
            return new MimeText { ContentType = ContentType.TextPlain };
        }
    }
}
