using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using _selraLio.General;
using _selraLio.Mail;

namespace _selraLio
{
    /// <summary>
    /// The helpers the KEI functions of 012 (ixsaZo) call: the files of message attachments
    /// (tkattachment rows) read into memory, and an image as base64 for inline HTML.
    /// </summary>
    public partial class Utilities
    {
        /// <summary>
        /// Reads the file of each attachment row into memory, in the rows' order. The row's
        /// "attachment" holds the file name, with system variables such as [&amp;archief]; a
        /// password-protected archive (.2wk) is opened with password. A file that is missing or
        /// can't be read gives an attachment without content and with Error set. archiveSystem
        /// gets the archiefid of the rows (-1 for files on disk).
        /// </summary>
        public List<VelravexAttachment> CollectAttachments(string password, List<Dictionary<string, object>> attachments, string archiveDatabase, ref int archiveSystem)
        {
            var result = new List<VelravexAttachment>();
            var variables = (instance ?? VelraVexSession.Instance)?.SystemDictionary ?? new Dictionary<string, object>();
            foreach (var row in attachments)
            {
                archiveSystem = row.GetAs("archiefid", archiveSystem);
                var fileName = (row.GetAs<string>("attachment", null) ?? "").ReplaceVariables(variables);
                var attachment = new VelravexAttachment
                {
                    AttachmentId = row.GetAs("attachmentid", 0),
                    AttachmentName = row.GetAs<string>("naam", null) ?? Path.GetFileName(fileName),
                    ContentId = row.GetAs<string>("contentid", null),
                    Encoding = row.GetAs<string>("encoding", null),
                    Order = row.GetAs("volgnummer", 0),
                    Identificatie = row.GetAs<string>("identificatie", null),
                    // the type the row names (contenttype "file" names none), else that of the file name
                    ContentType = Limilabs.Mail.Headers.ContentType.Parse((row.GetAs<string>("contenttype", null) ?? "").Contains("/") ? row.GetAs<string>("contenttype", null) : MimeKit.MimeTypes.GetMimeType(row.GetAs<string>("naam", null) ?? fileName)),
                };
                try
                {
                    if (!File.Exists(fileName))
                    {
                        attachment.Error = $"{attachment.AttachmentName} niet gevonden";
                    }
                    else if (Path.GetExtension(fileName).Equals(".2wk", StringComparison.OrdinalIgnoreCase))
                    {
                        var file = ReadZipArchiveToMemory(fileName, password);
                        attachment.BlobContent = file.Data;
                        attachment.AttachmentName ??= file.OriginalName;
                    }
                    else
                    {
                        attachment.BlobContent = File.ReadAllBytes(fileName);
                    }
                }
                catch (Exception ex)
                {
                    attachment.Error = $"{attachment.AttachmentName}: {ex.Message}";
                }
                result.Add(attachment);
            }
            return result;
        }
    }

    public static class ImageExtensionsKei
    {
        /// <summary>
        /// The image in its own format (gif, png, ...) as base64 text.
        /// </summary>
        public static string ToBase64(this Image image)
        {
            using (var memory = new MemoryStream())
            {
                image.Save(memory, image.RawFormat);
                return Convert.ToBase64String(memory.ToArray());
            }
        }
    }
}
