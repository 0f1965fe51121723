using Limilabs.Mail.MIME;

namespace _elmeVik.Mail
{
    /// <summary>
    /// One attachment or inline part of a received mail, copied from the library's MimeData.
    /// </summary>
    public class MailMimeData
    {
        public byte[] Data { get; }
        public string ContentId { get; }
        public string FileName { get; }
        public string SafeFileName { get; }
        public string MimeType { get; }

        public MailMimeData(MimeData data)
        {
            Data = data.Data;
            ContentId = data.ContentId;
            FileName = data.FileName;
            SafeFileName = data.SafeFileName;
            MimeType = data.ContentType.ToString();
        }
    }
}
