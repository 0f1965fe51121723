// Stand-in for Limilabs Mail.dll (Limilabs.Mail): parsing and building messages, handed on to MimeKit (S/MIME through its BouncyCastle context).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using MimeKit.Cryptography;

namespace Limilabs.Mail
{
    public enum GenericPriority
    {
        Low,
        Normal,
        High
    }

    public partial interface IMail
    {
        MimeDocument Document { get; }
        HeaderCollection Headers { get; }
        IList<MailBox> From { get; }
        IList<MailAddress> To { get; }
        IList<MailAddress> Cc { get; }
        IList<MailAddress> Bcc { get; }
        string Subject { get; }
        string MessageID { get; }
        DateTime? Date { get; }
        string Text { get; }
        string Html { get; }
        bool IsHtml { get; }
        MimeText HtmlData { get; }
        IList<MimeData> Visuals { get; }
        IList<MimeData> NonVisuals { get; }
        IList<MimeData> Attachments { get; }
        ReadOnlyCollection<MimeMessageDispositionNotification> ReadReceipts { get; }
        bool IsSigned { get; }
        bool IsEncrypted { get; }
        bool NeedsSignedExtraction { get; }
        bool NeedsDecryption { get; }
        IList<MailBox> GetReadReceiptAddresses();
        GenericPriority GetGenericPriority();
        string GetBodyAsHtml(bool embedVisuals);
        void CheckSignature(bool signatureOnly);
        IMail ExtractSigned();
        IMail Decrypt();
        void Save(string fileName);
    }

    public class MailException : Exception
    {
        public MailException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class SignatureException : Exception
    {
        public SignatureException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>The library's diagnostic lines: the protocol talk of Imap, Pop3 and Smtp while Enabled is set.</summary>
    public static class Log
    {
        public static bool Enabled { get; set; }

        public static event Action<string> WriteLine;

        internal static void Write(string line)
        {
            if (Enabled)
                WriteLine?.Invoke(line);
        }
    }

    public class SMIMEConfiguration
    {
        public bool ExtractSignedAutomatically { get; set; } = true;
        public bool DecryptAutomatically { get; set; } = true;
    }

    public class MailFactory
    {
        public IMail CreateMail(byte[] data) => new MailMessage(MimeKit.MimeMessage.Load(new MemoryStream(data)));
    }

    public partial class MailBuilder
    {
        private readonly List<MimeData> visuals = new List<MimeData>();
        private readonly List<MimeData> attachments = new List<MimeData>();
        private bool readReceipt;
        private X509Certificate2 signCertificate;

        public SMIMEConfiguration SMIMEConfiguration { get; } = new SMIMEConfiguration();
        public IList<MailBox> From { get; } = new List<MailBox>();
        public IList<MailAddress> To { get; } = new List<MailAddress>();
        public IList<MailAddress> Cc { get; } = new List<MailAddress>();
        public IList<MailAddress> Bcc { get; } = new List<MailAddress>();
        public string Subject { get; set; }
        public string MessageID { get; set; }
        public string Text { get; set; }
        public string Html { get; set; }

        public void AddVisual(MimeData visual) => visuals.Add(visual);

        public MimeData AddAttachment(string path)
        {
            var data = new MimeFactory().CreateFromFile(path);
            attachments.Add(data);
            return data;
        }

        public MimeData AddAttachment(byte[] bytes)
        {
            var data = new MimeData { Data = bytes };
            attachments.Add(data);
            return data;
        }

        public void RequestReadReceipt() => readReceipt = true;

        public void SignWith(X509Certificate2 certificate) => signCertificate = certificate;

        public IMail Create()
        {
            var message = new MimeKit.MimeMessage();
            message.From.AddRange(From.Select(a => a.ToMimeKit()));
            message.To.AddRange(To.Select(a => a.ToMimeKit()));
            message.Cc.AddRange(Cc.Select(a => a.ToMimeKit()));
            message.Bcc.AddRange(Bcc.Select(a => a.ToMimeKit()));
            message.Subject = Subject ?? "";
            if (!string.IsNullOrEmpty(MessageID))
                message.MessageId = MessageID;

            var body = new MimeKit.BodyBuilder { TextBody = Text, HtmlBody = Html };
            foreach (var visual in visuals)
                body.LinkedResources.Add(visual.SafeFileName, visual.Data, MimeKit.ContentType.Parse(visual.ContentType.MediaType)).ContentId = visual.ContentId;
            foreach (var attachment in attachments)
                body.Attachments.Add(attachment.SafeFileName, attachment.Data, MimeKit.ContentType.Parse(attachment.ContentType.MediaType)).ContentId = attachment.ContentId;
            message.Body = body.ToMessageBody();
            SetHeaders(message);

            if (readReceipt)
                message.Headers[MimeKit.HeaderId.DispositionNotificationTo] = message.From.ToString();

            if (signCertificate != null)
            {
                using (var context = SecureMime.CreateContext())
                    message.Body = MultipartSigned.Create(context, new CmsSigner(signCertificate), message.Body);
            }
            return new MailMessage(message);
        }

        public IMail CreateFromEml(byte[] eml)
        {
            IMail mail = new MailMessage(MimeKit.MimeMessage.Load(new MemoryStream(eml)));
            try
            {
                if (SMIMEConfiguration.DecryptAutomatically && mail.NeedsDecryption)
                    mail = mail.Decrypt();
                if (SMIMEConfiguration.ExtractSignedAutomatically && mail.NeedsSignedExtraction)
                    mail = mail.ExtractSigned();
            }
            catch (Exception e) when (e is MailException || e is SignatureException || e is Org.BouncyCastle.Cms.CmsException || e is System.Security.Cryptography.CryptographicException)
            {
                // Left as received when no key fits.
            }
            return mail;
        }

        public IMail CreateFromEmlFile(string path) => CreateFromEml(File.ReadAllBytes(path));
    }

    /// <summary>S/MIME through MimeKit's BouncyCastle context, with the certificates of the user's and machine's "My" stores.</summary>
    internal static class SecureMime
    {
        internal static TemporarySecureMimeContext CreateContext()
        {
            var context = new TemporarySecureMimeContext();
            foreach (var location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                try
                {
                    var store = new X509Store(StoreName.My, location);
                    store.Open(OpenFlags.ReadOnly);
                    foreach (var certificate in store.Certificates)
                        context.Import(certificate);
                    store.Close();
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    // A store that can't be opened gives no certificates.
                }
            }
            return context;
        }
    }

    /// <summary>One message, read through MimeKit.</summary>
    internal sealed partial class MailMessage : IMail
    {
        internal MimeKit.MimeMessage Message { get; }

        private readonly List<MimeData> visuals = new List<MimeData>();
        private readonly List<MimeData> nonVisuals = new List<MimeData>();
        private readonly List<MimeMessageDispositionNotification> readReceipts = new List<MimeMessageDispositionNotification>();
        private MimeText textData;

        internal MailMessage(MimeKit.MimeMessage message)
        {
            Message = message;
            Document = new MimeDocument(message);
            Sort(Document.Root);
        }

        /// <summary>
        /// The first plain and the first HTML text that are no attachment are the bodies. Of the other parts,
        /// attachments are non-visuals, parts shown within the message (inline, with a Content-ID, text or a
        /// message) are visuals; signatures are left out.
        /// </summary>
        private void Sort(MimeBase node)
        {
            if (node is MimeMultipart multipart)
            {
                multipart.Parts.ForEach(Sort);
                return;
            }
            var data = (MimeData)node;
            if (data.IsSignature)
                return;
            if (data is MimeMessageDispositionNotification notification)
            {
                readReceipts.Add(notification);
                return;
            }
            if (data is MimeText text && !data.IsAttachment)
            {
                if (text.ContentType.MediaType == "text/html" && HtmlData == null)
                {
                    HtmlData = text;
                    return;
                }
                if (text.ContentType.MediaType == "text/plain" && textData == null)
                {
                    textData = text;
                    return;
                }
            }
            if (data.IsAttachment)
                nonVisuals.Add(data);
            else if (data.IsInline || data.ContentId != null || data is MimeText || data is IMailContainer)
                visuals.Add(data);
            else
                nonVisuals.Add(data);
        }

        public MimeDocument Document { get; }
        public HeaderCollection Headers => Document.Headers;
        public IList<MailBox> From => Message.From.Mailboxes.Select(m => new MailBox(m.Address, m.Name)).ToList();
        public IList<MailAddress> To => Message.To.Select(MailAddress.FromMimeKit).ToList();
        public IList<MailAddress> Cc => Message.Cc.Select(MailAddress.FromMimeKit).ToList();
        public IList<MailAddress> Bcc => Message.Bcc.Select(MailAddress.FromMimeKit).ToList();
        public string Subject => Message.Subject;
        public string MessageID => Message.MessageId;
        public DateTime? Date => Message.Headers.Contains(MimeKit.HeaderId.Date) ? Message.Date.LocalDateTime : (DateTime?)null;
        public string Text => textData?.Text;
        public string Html => HtmlData?.Text;
        public bool IsHtml => HtmlData != null;
        public MimeText HtmlData { get; private set; }
        public IList<MimeData> Visuals => visuals;
        public IList<MimeData> NonVisuals => nonVisuals;
        public IList<MimeData> Attachments => visuals.Concat(nonVisuals).ToList();
        public ReadOnlyCollection<MimeMessageDispositionNotification> ReadReceipts => readReceipts.AsReadOnly();

        private ApplicationPkcs7Mime Pkcs7 => Message.Body as ApplicationPkcs7Mime;
        public bool IsSigned => Message.Body is MultipartSigned || Pkcs7?.SecureMimeType == SecureMimeType.SignedData;
        public bool IsEncrypted => Pkcs7?.SecureMimeType == SecureMimeType.EnvelopedData || Pkcs7?.SecureMimeType == SecureMimeType.AuthEnvelopedData;
        public bool NeedsSignedExtraction => Pkcs7?.SecureMimeType == SecureMimeType.SignedData;
        public bool NeedsDecryption => IsEncrypted;

        public IList<MailBox> GetReadReceiptAddresses()
        {
            var value = Message.Headers[MimeKit.HeaderId.DispositionNotificationTo];
            if (string.IsNullOrEmpty(value) || !MimeKit.InternetAddressList.TryParse(value, out var list))
                return new List<MailBox>();
            return list.Mailboxes.Select(m => new MailBox(m.Address, m.Name)).ToList();
        }

        public GenericPriority GetGenericPriority()
        {
            if (Message.Importance == MimeKit.MessageImportance.High || Message.Priority == MimeKit.MessagePriority.Urgent || Message.XPriority < MimeKit.XMessagePriority.Normal)
                return GenericPriority.High;
            if (Message.Importance == MimeKit.MessageImportance.Low || Message.Priority == MimeKit.MessagePriority.NonUrgent || Message.XPriority > MimeKit.XMessagePriority.Normal)
                return GenericPriority.Low;
            return GenericPriority.Normal;
        }

        /// <summary>The HTML body, or the text body turned into HTML. Visuals stay referenced by their Content-ID.</summary>
        public string GetBodyAsHtml(bool embedVisuals)
        {
            if (Html != null)
                return Html;
            return "<html><body>" + WebUtility.HtmlEncode(Text ?? "").Replace("\r\n", "\n").Replace("\n", "<br />") + "</body></html>";
        }

        public void CheckSignature(bool signatureOnly)
        {
            using (var context = SecureMime.CreateContext())
            {
                DigitalSignatureCollection signatures;
                if (Message.Body is MultipartSigned signed)
                    signatures = signed.Verify(context);
                else if (NeedsSignedExtraction)
                    signatures = Pkcs7.Verify(context, out _);
                else
                    throw new SignatureException("The message is not signed.");
                foreach (var signature in signatures)
                {
                    try
                    {
                        if (!signature.Verify(signatureOnly))
                            throw new SignatureException("The signature is not valid.");
                    }
                    catch (DigitalSignatureVerifyException e)
                    {
                        throw new SignatureException(e.Message, e);
                    }
                }
            }
        }

        public IMail ExtractSigned()
        {
            if (Message.Body is MultipartSigned signed)
                return WithBody(signed[0]);
            if (!NeedsSignedExtraction)
                throw new MailException("The message has no signed content to extract.");
            using (var context = SecureMime.CreateContext())
            {
                Pkcs7.Verify(context, out var entity);
                return WithBody(entity);
            }
        }

        public IMail Decrypt()
        {
            if (!IsEncrypted)
                throw new MailException("The message is not encrypted.");
            using (var context = SecureMime.CreateContext())
                return WithBody(Pkcs7.Decrypt(context));
        }

        /// <summary>The same message headers around another body.</summary>
        private IMail WithBody(MimeKit.MimeEntity body)
        {
            var message = new MimeKit.MimeMessage();
            message.Headers.Clear();
            foreach (var header in Message.Headers)
            {
                if (!header.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    message.Headers.Add(header.Clone());
            }
            message.Body = body;
            return new MailMessage(message);
        }

        public void Save(string fileName) => Message.WriteTo(fileName);
    }
}
