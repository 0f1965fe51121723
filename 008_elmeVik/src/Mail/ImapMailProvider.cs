/*
 * Exposes an IMAP mailbox through the IMailProvider members, using the Limilabs Imap client.
 * Connect must run first: it creates the client, secures the connection and logs in. Every other
 * member then uses that one client, held in the Imap property. Message-level calls first select
 * the folder named in the identifier, with an empty name meaning the inbox, and then act on the
 * UID parsed from the identifier's string MessageId. Dispose closes and disposes the client,
 * logging failures instead of passing them on.
 */
using Limilabs.Client;
using Limilabs.Client.IMAP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _elmeVik.Mail
{
    internal class ImapMailProvider : IMailProvider, IDisposable
    {
        /// <summary>
        /// Set only by Connect, so calling any message or folder member before Connect throws
        /// NullReferenceException.
        /// </summary>
        Imap Imap { get; set; }

        /// <summary>
        /// Secure mode opens an implicit SSL connection on the given port. Otherwise StartTLS is sent
        /// if the server advertises it.
        /// </summary>
        public void Connect(bool secure, string server, int port, string userName, string password)
        {
            Imap = new Imap();
            if (Imap != null)
            {
                if (secure)
                {
                    Imap.ConnectSSL(server, port);
                }
                else
                {
                    Imap.Connect(server, port);
                }

                // StartTLS is tried only on a plain connection. It runs before UseBestLogin so
                // that the credentials go over the upgraded channel.
                if (!secure && Imap.SupportedExtensions().Contains(ImapExtension.StartTLS))
                {
                    Imap.StartTLS();
                }

                Imap.UseBestLogin(userName, password);
            }
        }

        /// <summary>
        /// Close ends the IMAP session before the client is disposed. An exception from either call
        /// is logged as a warning and does not reach the caller.
        /// </summary>
        public void Dispose()
        {
            if (Imap != null)
            {
                try
                {
                    Imap.Close();
                    Imap.Dispose();
                }
                catch (Exception e)
                {
                    Logger.Warn("Problemen met sluiten van imap mail provider {0}", e.Message);
                }
            }
        }

        public IEnumerable<ProviderMessageIdentifier> GetMailIds(string folderName, string fromId = "0")
        {
            SelectFolder(folderName);
            // Ids are compared with fromId as numbers, so the default "0" returns every id.
            // Passing the last id seen returns only newer ones: fromId "120" keeps 121 and above.
            // The filter is lazy, so a non-numeric fromId makes long.Parse throw only when the
            // result is enumerated.
            return Imap.GetAll().Where(id => id > long.Parse(fromId)).Select(id => new ProviderMessageIdentifier(folderName, id.ToString()));
        }

        public byte[] GetMessage(ProviderMessageIdentifier providerMessageId)
        {
            // IMAP UIDs are unique only within a folder, which is why each message call selects
            // the identifier's folder before using its id.
            SelectFolder(providerMessageId.FolderName);
            return Imap.GetMessageByUID(long.Parse(providerMessageId.MessageId));
        }

        public MessageInfo GetMessageInfo(ProviderMessageIdentifier providerMessageId)
        {
            SelectFolder(providerMessageId.FolderName);
            return Imap.GetMessageInfoByUID(long.Parse(providerMessageId.MessageId));
        }

        public List<MessageInfo> GetMessageInfos(long uid)
        {
            SelectFolder("Inbox");
            // Range.From(uid) includes uid itself. This search always runs on the inbox, whatever
            // folder was selected before.
            var ids = Imap.Search().Where(Expression.UID(Range.From(uid)));
            // UIDs are fetched in batches of 500 to keep each request bounded.
            var splittedIds = Split(ids, 500);

            var test = new List<MessageInfo>();
            foreach (var id in splittedIds)
            {
                test.AddRange(Imap.GetMessageInfoByUID(id));
            }
            return test;
        }

        /// <summary>
        /// Cuts source into consecutive slices of at most size items, with the last slice holding
        /// the remainder. For example, 1234 ids with size 500 give slices of 500, 500 and 234. An
        /// empty list gives an empty result.
        /// </summary>
        public static List<List<long>> Split(List<long> source, int size)
        {
            var result = new List<List<long>>();
            for (var i = 0; i < source.Count; i += size)
                result.Add(source.GetRange(i, Math.Min(size, source.Count - i)));

            return result;
        }

        public List<Flag> GetMailFlags(ProviderMessageIdentifier providerMessageId)
        {
            SelectFolder(providerMessageId.FolderName);
            return Imap.GetFlagsByUID(long.Parse(providerMessageId.MessageId));
        }

        /// <summary>
        /// All ids must share one folder, because a single flag request runs against the one
        /// selected folder. An empty sequence passes both checks, and then First throws
        /// InvalidOperationException. The result is keyed by UID, and a missing UID maps to 0.
        /// </summary>
        public Dictionary<long, List<Flag>> GetMailFlags(IEnumerable<ProviderMessageIdentifier> providerMessageIds)
        {
            if (providerMessageIds == null)
            {
                throw new ArgumentException("messageIds can not be null.");
            }
            else if (providerMessageIds.GroupBy(id => id.FolderName).Count() > 1)
            {
                throw new ArgumentException("Only getting MailFlags from one folder is accepted.");
            }
            else
            {
                SelectFolder(providerMessageIds.First().FolderName);
                return Imap.GetFlagsByUID(providerMessageIds.Select(m => long.Parse(m.MessageId)).ToList()).ToDictionary(mf => mf.UID.GetValueOrDefault(), mf => mf.Flags);
            }
        }

        public void DeleteMessage(ProviderMessageIdentifier providerMessageId)
        {
            SelectFolder(providerMessageId.FolderName);
            Imap.DeleteMessageByUID(long.Parse(providerMessageId.MessageId));
        }

        /// <summary>
        /// Read state is the Seen flag, set or cleared for all given ids in one request. The
        /// single-folder rule and the empty-input behaviour are the same as in GetMailFlags.
        /// </summary>
        public void MarkMessages(IEnumerable<ProviderMessageIdentifier> providerMessageIds, bool markAsRead)
        {
            if (providerMessageIds == null)
            {
                throw new ArgumentException("messageIds can not be null.");
            }
            else if (providerMessageIds.GroupBy(id => id.FolderName).Count() > 1)
            {
                throw new ArgumentException("Only marking messages from one folder is accepted.");
            }
            else
            {
                SelectFolder(providerMessageIds.First().FolderName);
                if (markAsRead)
                {
                    Imap.FlagMessageByUID(providerMessageIds.Select(m => long.Parse(m.MessageId)).ToList(), Flag.Seen);
                }
                else
                {
                    Imap.UnflagMessageByUID(providerMessageIds.Select(m => long.Parse(m.MessageId)).ToList(), Flag.Seen);
                }
            }
        }

        public List<FolderInfo> GetFolders()
        {
            return Imap.GetFolders();
        }

        public IEnumerable<ProviderMessageIdentifier> Search(string folderName, ICriterion criterion)
        {
            SelectFolder(folderName);
            // Each result carries the searched folder name, so it can be passed straight back to
            // the message methods.
            return Imap.Search(criterion).Select(i => new ProviderMessageIdentifier(folderName, i.ToString()));
        }

        public IEnumerable<ProviderMessageIdentifier> Search(string folderName, Flag flag)
        {
            SelectFolder(folderName);
            return Imap.Search(flag).Select(i => new ProviderMessageIdentifier(folderName, i.ToString()));
        }

        /// <summary>
        /// An empty destination moves the message to the inbox found through CommonFolders. The
        /// returned identifier keeps the empty name, which SelectFolder also maps to the inbox. The
        /// new id is the UID reported by MoveByUID, or "0" if none is returned.
        /// </summary>
        public ProviderMessageIdentifier MailMove(ProviderMessageIdentifier providerMessageId, string destinationFolder)
        {
            SelectFolder(providerMessageId.FolderName);
            if (string.IsNullOrEmpty(destinationFolder))
                return new ProviderMessageIdentifier(destinationFolder, Imap.MoveByUID(long.Parse(providerMessageId.MessageId), new CommonFolders(Imap.GetFolders()).Inbox).GetValueOrDefault().ToString());
            else
                return new ProviderMessageIdentifier(destinationFolder, Imap.MoveByUID(long.Parse(providerMessageId.MessageId), destinationFolder).GetValueOrDefault().ToString());

        }

        /// <summary>
        /// Returns true whenever the client call returns, so the result carries no failure
        /// information.
        /// </summary>
        public bool CreateFolder(string folderName)
        {
            Imap.CreateFolder(folderName);
            return true;
        }

        public bool DeleteFolder(string folderName)
        {
            Imap.DeleteFolder(folderName);
            return true;
        }

        public bool RenameFolder(string oldName, string newName)
        {
            Imap.RenameFolder(oldName, newName);
            return true;
        }

        private void SelectFolder(string folderName)
        {
            if (string.IsNullOrEmpty(folderName))
            {
                Imap.SelectInbox();
            }
            else
            {
                Imap.Select(folderName);
            }
        }
    }
}
