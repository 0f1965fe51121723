using Limilabs.Client.IMAP;
using System.Collections.Generic;
using System.Linq;
using _elmeVik.Mail;

namespace _selraLio.Mail
{
    using System;

    /// <summary>
    /// Resolves the inbox, sent, trash, spam and drafts folders of one mailbox, preferring names
    /// from MailConfig over the server's own choices.
    /// </summary>
    public class VelravexCommonFolders
    {
        public List<FolderInfo> Inbox { get; set; } = new List<FolderInfo>();

        /// <summary>
        /// Initializes CommonFolders instance
        /// </summary>
        /// <param name="commonFolders"></param>
        public VelravexCommonFolders(CommonFolders commonFolders)
        {
            Fill(commonFolders);
        }

        /// <summary>
        /// Initializes CommonFolders instance
        /// </summary>
        /// <param name="imap"></param>
        public VelravexCommonFolders(Imap imap,MailConfig mailConfig)
        {
            this.imap = imap;
            this.mailConfig = mailConfig;

            // This must be loaded before any GetMailbox call, which searches this list.
            this.allFolders = imap.GetFolders();
            var commonFolders = new CommonFolders(allFolders);

            // An empty inbox setting is replaced by the server's inbox name and written back into
            // mailConfig, so the caller's object changes.
            if (string.IsNullOrEmpty(mailConfig.Inbox))
            {
                mailConfig.Inbox = commonFolders.Inbox.Name;
            }

            // Inbox may list several folders separated by ';', and empty parts are skipped. A name
            // not on the server adds null, since no fallback is passed.
            foreach (var folderPath in mailConfig.Inbox.Split(new []{';'},StringSplitOptions.RemoveEmptyEntries))
            {
                Inbox.Add(GetMailbox(null, folderPath));
            }
            this.Spam = GetMailbox(commonFolders.Spam, mailConfig.SpamBox);
            this.Trash = GetMailbox(commonFolders.Trash, mailConfig.Trash);
            this.Sent = GetMailbox(commonFolders.Sent, mailConfig.SendBox);
            this.Drafts = GetMailbox(commonFolders.Drafts, mailConfig.DraftBox);
        }

        Imap imap;
        MailConfig mailConfig;
        List<FolderInfo> allFolders;

        /// <summary>
        /// An empty name gives the server's common folder, and "x" in any case gives null.
        /// Otherwise a case-insensitive name match is used, falling back to the common folder.
        /// </summary>
        FolderInfo GetMailbox(FolderInfo commonBox, string preferedBoxName)
        {
            if (string.IsNullOrEmpty(preferedBoxName))
            {
                return commonBox;
            }

            else if (preferedBoxName.Equals("x", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            else
            {
                var prefBox = allFolders.FirstOrDefault(x => x.Name.ToLower() == preferedBoxName.ToLower());
                return prefBox ?? commonBox;
            }
        }

        /// <summary>
        /// Fills common folders info.
        /// </summary>
        /// <param name="commonFolders"></param>
        void Fill(CommonFolders commonFolders)
        {
            // Clearing first means a repeated Fill leaves exactly one inbox.
            Inbox.Clear();
            Inbox.Add(commonFolders.Inbox);
            Sent = commonFolders.Sent;
            Trash = commonFolders.Trash;
            Spam = commonFolders.Spam;
            Drafts = commonFolders.Drafts;
        }

        /// <summary>
        /// 'Sent' mailbox. If server does not support CommonFolders property returns null.
        /// </summary>
        public FolderInfo Sent { get; set; }

        /// <summary>
        /// 'Trash' mailbox. If server does not support CommonFolders property returns null.
        /// </summary>
        public FolderInfo Trash { get; set; }

        /// <summary>
        /// 'Spam' mailbox. If server does not support CommonFolders property returns null.
        /// </summary>
        public FolderInfo Spam { get; set; }

        /// <summary>
        /// 'Drafts' mailbox. If server does not support CommonFolders property returns null.
        /// </summary>
        public FolderInfo Drafts { get; set; }

        /// <summary>
        /// Yields the inboxes first, then Sent, Trash, Spam and Drafts. Any of these can be null,
        /// so callers must skip nulls.
        /// </summary>
        public IEnumerable<FolderInfo> GetAll()
        {
            foreach (var folderInfo in this.Inbox)
            {
                yield return folderInfo;
            }
            yield return this.Sent;
            yield return this.Trash;
            yield return this.Spam;
            yield return this.Drafts;
        }
    }
}
