using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using _elmeVik;
using _selraLio.General;

namespace _selraLio
{
    /// <summary>
    /// The helpers 012's mail processing (MailProcessorXP) calls: the content and the attachments
    /// of a stored message, wherever its archive keeps them, as MailProcessorXP writes them: in the
    /// database (archive 2), in a password-protected .2wk file (1) or in a plain file (0); file
    /// paths start with [&amp;berichten], the session's berichten folder. (CollectAttachments:
    /// Utilities.Kei.cs.)
    /// </summary>
    public partial class Utilities
    {
        /// <summary>
        /// The message's HTML (tkberichtcontent.inhoud), from archiveDatabase when one is named;
        /// null when there is no content or its file is gone.
        /// </summary>
        public string GetContent(int berichtId, string archiveDatabase, int archiveId, string password)
        {
            string table = string.IsNullOrEmpty(archiveDatabase) ? "tkberichtcontent" : $"{archiveDatabase}.dbo.tkberichtcontent";
            string content = sqlBase.RetrieveScalar<string>($"SELECT inhoud FROM {table} WHERE berichtid = {berichtId}", null, "GetContent", true);
            if (content == null || archiveId == 2)
            {
                return content;
            }

            string path = MailArchivePath(content);
            if (!File.Exists(path))
            {
                Logger.Warn("Inhoud van bericht {0} niet gevonden: {1}", berichtId, path);
                return null;
            }
            if (archiveId == 1)
            {
                using (var reader = new StreamReader(ZipArchiveSecure.ReadFromFile(path, password), Encoding.Default))
                {
                    return reader.ReadToEnd();
                }
            }
            return File.ReadAllText(path, Encoding.Default);
        }

        /// <summary>
        /// The archive a tkattachment row was written to: 2 when the row holds the content itself
        /// (destfilepath ""), otherwise its file (destfilepath, as stored): 1 for a .2wk file, else 0.
        /// </summary>
        public int GetAttachmentArchiveId(ref string destfilepath, Dictionary<string, object> attachmentRow)
        {
            string attachment = attachmentRow.GetAs<string>("attachment") ?? "";
            if (!string.Equals(attachmentRow.GetAs<string>("encoding"), "file", StringComparison.OrdinalIgnoreCase))
            {
                destfilepath = "";
                return 2;
            }
            destfilepath = attachment;
            return attachment.EndsWith(".2wk", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
        }

        /// <summary>
        /// The bytes of an attachment: archive 2 holds them in base64 (or, for calendar, vCard and
        /// xml parts, as text), 1 in a .2wk file (its entry fileName, or its only file when
        /// fileName is empty), 0 in a plain file. Null, with error set, when its file is gone.
        /// </summary>
        public byte[] GetAttachment(string attachment, int archiveType, string password, ref string error, string fileName)
        {
            if (archiveType == 2)
            {
                try
                {
                    return Convert.FromBase64String(attachment ?? "");
                }
                catch (FormatException)
                {
                    return Encoding.Default.GetBytes(attachment);
                }
            }

            string path = MailArchivePath(attachment);
            if (!File.Exists(path))
            {
                error = $"Bijlage {path} niet gevonden";
                return null;
            }
            if (archiveType == 1)
            {
                return string.IsNullOrEmpty(fileName) ? ZipArchiveSecure.ReadAllBytes(path, password) : ZipArchiveSecure.RealAllAttachmentBytes(path, password, fileName);
            }
            return File.ReadAllBytes(path);
        }

        private string MailArchivePath(string storedPath)
        {
            return storedPath.Replace("[&berichten]", (instance ?? VelraVexSession.Instance).SystemDictionary.GetAs<string>("berichten"));
        }
    }

    public static class ExtensionMethodsMail
    {
        /// <summary>
        /// The text HTML-encoded; with lineBreaks its line ends become &lt;br/&gt;.
        /// </summary>
        public static string HtmlEncode(this string input, bool lineBreaks)
        {
            string encoded = System.Net.WebUtility.HtmlEncode(input ?? "");
            return lineBreaks ? encoded.Replace("\r\n", "\n").Replace("\n", "<br/>") : encoded;
        }
    }
}
