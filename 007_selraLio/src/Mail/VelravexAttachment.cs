/*
 * Holds one mail attachment's bytes, content type, name, content id and encoding. It also carries
 * the attachment's order, id, identification string, a sent flag and an error text.
 */
using Limilabs.Mail.Headers;

namespace _selraLio.Mail
{
    public class VelravexAttachment
    {
        public byte[] BlobContent { get; set; }

        public ContentType ContentType { get; set; }

        public string AttachmentName { get; set; }

        public string ContentId { get; set; }

        public string Encoding { get; set; }

        public int Order { get; set; }

        public int AttachmentId { get; set; }

        public string Identificatie
        { get; set; }

        public bool IsSend { get; set; }

        public string Error { get; set; }
    }
}
