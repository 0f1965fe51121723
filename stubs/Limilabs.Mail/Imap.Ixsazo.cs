// Stand-in for Limilabs Mail.dll (Limilabs.Client.IMAP), the pieces 012 ixsaZo's mail import uses: selecting a folder with its status, headers of several messages, and deleting and marking several messages, handed on to MailKit's ImapClient.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailKit;

namespace Limilabs.Client.IMAP
{
    /// <summary>Raw data of one message (here its header block) by UID.</summary>
    public class MessageData
    {
        public long? UID { get; internal set; }
        public byte[] EmlData { get; internal set; }
    }

    public class FolderStatus
    {
        public string Name { get; internal set; }
        public long MessageCount { get; internal set; }
        public long? UIDValidity { get; internal set; }
        public long? UIDNext { get; internal set; }
    }

    public partial class Imap
    {
        public FolderStatus Select(FolderInfo folderInfo)
        {
            Select(folderInfo.Name);
            return Run(() => new FolderStatus { Name = folder.FullName, MessageCount = folder.Count, UIDValidity = folder.UidValidity, UIDNext = folder.UidNext?.Id });
        }

        public List<MessageData> GetHeadersByUID(List<long> uids) =>
            Run(() => folder.Fetch(Uids(uids), MessageSummaryItems.UniqueId | MessageSummaryItems.Headers).Select(s =>
            {
                using (var stream = new MemoryStream())
                {
                    s.Headers.WriteTo(stream);
                    return new MessageData { UID = s.UniqueId.Id, EmlData = stream.ToArray() };
                }
            }).ToList());

        public void DeleteMessageByUID(List<long> uids)
        {
            FlagMessageByUID(uids, Flag.Deleted);
            Run(() =>
            {
                if (Service.Capabilities.HasFlag(MailKit.Net.Imap.ImapCapabilities.UidPlus))
                    folder.Expunge(Uids(uids));
                else
                    folder.Expunge();
            });
        }

        public void MarkMessageSeenByUID(List<long> uids) => FlagMessageByUID(uids, Flag.Seen);

        public void MarkMessageUnseenByUID(List<long> uids) => UnflagMessageByUID(uids, Flag.Seen);
    }
}
