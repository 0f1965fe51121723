/*
 * Mail helpers. When a message contains bounce reports, CheckBounce reads the Message-ID of each
 * attached message or header part and returns the last one read, or "" if none. GetMailbox chooses
 * an IMAP folder by name, ignoring case, and falls back to a common folder.
 */
namespace _ixsaZo.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using Limilabs.Mail.MIME;

    partial class VelravexMailer
    {
        private string CheckBounce(Limilabs.Mail.IMail mail)
        {
            var bounceId = -1;
            var messageId = "";
            var bounceChecker = new Limilabs.Mail.Tools.Bounce();
            var bounceResults = bounceChecker.ExamineAll(mail);
            if (bounceResults.Count > 0)
            {
                if (mail.Attachments.Count > 0)
                {
                    foreach (MimeData att in mail.Attachments)
                    {
                        if (att.ContentType == Limilabs.Mail.Headers.ContentType.MessageRfc822 || att.ContentType == Limilabs.Mail.Headers.ContentType.TextRfc822Headers)
                        {
                            var bInfo = new Limilabs.Mail.MailBuilder();
                            Limilabs.Mail.IMail bounceMail = bInfo.CreateFromEml(att.Data);
                            messageId = bounceMail.MessageID ?? "";
                            // Only a Message-ID that has this ending or contains '#' is parsed.
                            // The text before the first '#' must be an integer.
                            if (messageId.EndsWith("zalvitor.nl") || messageId.Contains("#"))
                            {
                                int b;
                                if (int.TryParse(messageId.Split('#')[0], out b))
                                {
                                    bounceId = b;
                                }
                            }
                        }
                    }
                }
            }
            // The last attachment read wins, even when its Message-ID did not pass the check
            // above.
            return messageId;
        }

        private Limilabs.Client.IMAP.FolderInfo GetMailbox(Limilabs.Client.IMAP.FolderInfo commonBox, string preferedBoxName, List<Limilabs.Client.IMAP.FolderInfo> allFolders)
        {
            // A null or empty name, or a name that matches no folder, yields commonBox.
            if (string.IsNullOrEmpty(preferedBoxName))
            {
                return commonBox;
            }
            else
            {
                var preferedBox = allFolders.FirstOrDefault(x => x.Name.ToLower() == preferedBoxName.ToLower());
                return preferedBox ?? commonBox;
            }
        }
    }
}
