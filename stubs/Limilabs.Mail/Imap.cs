// Stand-in for Limilabs Mail.dll (Limilabs.Client.IMAP): the IMAP client and its search, flag and folder types, handed on to MailKit's ImapClient.
using System;
using System.Collections.Generic;
using System.Linq;
using Limilabs.Mail;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MkFlags = MailKit.MessageFlags;

namespace Limilabs.Client.IMAP
{
    public class ImapResponseException : ServerException
    {
        public ImapResponseException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A message flag such as \Seen, or a keyword. Unseen is only for searching. Flags are equal by name, ignoring case.</summary>
    public class Flag
    {
        public string Name { get; }

        public Flag(string name)
        {
            Name = name;
        }

        public static readonly Flag Seen = new Flag(@"\Seen");
        public static readonly Flag Unseen = new Flag("UNSEEN");
        public static readonly Flag Answered = new Flag(@"\Answered");
        public static readonly Flag Flagged = new Flag(@"\Flagged");
        public static readonly Flag Deleted = new Flag(@"\Deleted");
        public static readonly Flag Draft = new Flag(@"\Draft");
        public static readonly Flag Recent = new Flag(@"\Recent");

        private static readonly Dictionary<MkFlags, Flag> SystemFlags = new Dictionary<MkFlags, Flag>
        {
            { MkFlags.Seen, Seen }, { MkFlags.Answered, Answered }, { MkFlags.Flagged, Flagged },
            { MkFlags.Deleted, Deleted }, { MkFlags.Draft, Draft }, { MkFlags.Recent, Recent }
        };

        internal static List<Flag> FromMailKit(MkFlags? flags, IEnumerable<string> keywords)
        {
            var result = SystemFlags.Where(f => flags.HasValue && flags.Value.HasFlag(f.Key)).Select(f => f.Value).ToList();
            result.AddRange((keywords ?? Enumerable.Empty<string>()).Select(k => new Flag(k)));
            return result;
        }

        internal MkFlags ToMailKit() => SystemFlags.FirstOrDefault(f => f.Value.Equals(this)).Key;

        internal SearchQuery ToSearchQuery()
        {
            if (Equals(Unseen)) return SearchQuery.NotSeen;
            if (Equals(Seen)) return SearchQuery.Seen;
            if (Equals(Answered)) return SearchQuery.Answered;
            if (Equals(Flagged)) return SearchQuery.Flagged;
            if (Equals(Deleted)) return SearchQuery.Deleted;
            if (Equals(Draft)) return SearchQuery.Draft;
            if (Equals(Recent)) return SearchQuery.Recent;
            return SearchQuery.HasKeyword(Name);
        }

        public override bool Equals(object obj) => obj is Flag other && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode() => Name.ToUpperInvariant().GetHashCode();

        public override string ToString() => Name;
    }

    public class MessageInfo
    {
        public long? UID { get; internal set; }
        public List<Flag> Flags { get; internal set; }
    }

    public class MessageFlags
    {
        public long? UID { get; internal set; }
        public List<Flag> Flags { get; internal set; }
    }

    public interface ICriterion
    {
        SearchQuery Query { get; }
    }

    internal class Criterion : ICriterion
    {
        public SearchQuery Query { get; set; }
    }

    /// <summary>A UID range; From(uid) includes uid itself.</summary>
    public class Range
    {
        internal long Start { get; private set; }

        public static Range From(long start) => new Range { Start = start };
    }

    public static class Expression
    {
        public static ICriterion UID(Range range) => new Criterion { Query = SearchQuery.Uids(new UniqueIdRange(new UniqueId((uint)range.Start), UniqueId.MaxValue)) };

        public static ICriterion Header(string name, string value) => new Criterion { Query = SearchQuery.HeaderContains(name, value) };
    }

    public class ImapSearch
    {
        private readonly Imap imap;

        internal ImapSearch(Imap imap)
        {
            this.imap = imap;
        }

        public List<long> Where(ICriterion criterion) => imap.Search(criterion);
    }

    public class FolderInfo
    {
        public string Name { get; }
        internal FolderAttributes Attributes { get; }

        internal FolderInfo(string name, FolderAttributes attributes)
        {
            Name = name;
            Attributes = attributes;
        }
    }

    /// <summary>The well-known folders, found by their special-use attribute or else by a usual name.</summary>
    public class CommonFolders
    {
        public FolderInfo Inbox { get; }
        public FolderInfo Sent { get; }
        public FolderInfo Drafts { get; }
        public FolderInfo Trash { get; }
        public FolderInfo Spam { get; }
        public FolderInfo Archive { get; }
        public FolderInfo Flagged { get; }
        public FolderInfo Important { get; }

        public CommonFolders(List<FolderInfo> folders)
        {
            FolderInfo Find(FolderAttributes attribute, params string[] names) =>
                folders.FirstOrDefault(f => attribute != FolderAttributes.None && f.Attributes.HasFlag(attribute))
                ?? folders.FirstOrDefault(f => names.Any(n => string.Equals(f.Name.Split('/', '.').Last(), n, StringComparison.OrdinalIgnoreCase)));

            Inbox = Find(FolderAttributes.Inbox, "INBOX");
            Sent = Find(FolderAttributes.Sent, "Sent", "Sent Items", "Sent Messages", "Verzonden items", "Verzonden");
            Drafts = Find(FolderAttributes.Drafts, "Drafts", "Concepten");
            Trash = Find(FolderAttributes.Trash, "Trash", "Deleted Items", "Deleted Messages", "Verwijderde items", "Prullenbak");
            Spam = Find(FolderAttributes.Junk, "Spam", "Junk", "Junk E-mail", "Ongewenste e-mail");
            Archive = Find(FolderAttributes.Archive, "Archive", "Archief");
            Flagged = Find(FolderAttributes.Flagged, "Flagged");
            Important = Find(FolderAttributes.Important, "Important");
        }
    }

    public class ImapExtension
    {
        public string Name { get; }

        public ImapExtension(string name)
        {
            Name = name;
        }

        public static readonly ImapExtension StartTLS = new ImapExtension(ImapCapabilities.StartTLS.ToString());

        public override bool Equals(object obj) => obj is ImapExtension other && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode() => Name.ToUpperInvariant().GetHashCode();
    }

    public class ImapAuthenticationMethod
    {
        public string Name { get; }

        public ImapAuthenticationMethod(string name)
        {
            Name = name;
        }

        public static readonly ImapAuthenticationMethod CramMD5 = new ImapAuthenticationMethod("CRAM-MD5");

        public override bool Equals(object obj) => obj is ImapAuthenticationMethod other && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode() => Name.ToUpperInvariant().GetHashCode();
    }

    /// <summary>IMAP client; messages are addressed by UID within the folder last selected.</summary>
    public partial class Imap : ClientBase<ImapClient>
    {
        private IMailFolder folder;

        public Imap() : base(new ImapClient(new LogProtocolLogger()))
        {
        }

        public void Connect(string host) => Connect(host, 143);
        public void Connect(string host, int port) => Connect(host, port, false);
        public void ConnectSSL(string host) => ConnectSSL(host, 993);
        public void ConnectSSL(string host, int port) => Connect(host, port, true);
        public IAsyncResult BeginConnect(string host, int port) => BeginConnect(host, port, false);
        public IAsyncResult BeginConnectSSL(string host, int port) => BeginConnect(host, port, true);

        internal override Exception Translate(Exception e) => e is ImapCommandException ? new ImapResponseException(e.Message, e) : base.Translate(e);

        private static IEnumerable<string> CapabilityNames(ImapCapabilities capabilities) =>
            Enum.GetValues(typeof(ImapCapabilities)).Cast<ImapCapabilities>().Where(c => c != ImapCapabilities.None && capabilities.HasFlag(c)).Select(c => c.ToString());

        public List<ImapExtension> SupportedExtensions() => CapabilityNames(Service.Capabilities).Select(n => new ImapExtension(n)).ToList();

        public List<string> Capability() => CapabilityNames(Service.Capabilities).ToList();

        public List<ImapAuthenticationMethod> SupportedAuthenticationMethods() => Service.AuthenticationMechanisms.Select(m => new ImapAuthenticationMethod(m)).ToList();

        public void SelectInbox() => Run(() => { folder = Service.Inbox; folder.Open(FolderAccess.ReadWrite); });

        public void Select(string folderName) => Run(() => { folder = Service.GetFolder(folderName); folder.Open(FolderAccess.ReadWrite); });

        private static UniqueId Uid(long uid) => new UniqueId((uint)uid);

        private static IList<UniqueId> Uids(IEnumerable<long> uids) => uids.Select(Uid).ToList();

        public List<long> GetAll() => Search(new Criterion { Query = SearchQuery.All });

        public ImapSearch Search() => new ImapSearch(this);

        public List<long> Search(ICriterion criterion) => Run(() => folder.Search(criterion.Query).Select(u => (long)u.Id).ToList());

        public List<long> Search(Flag flag) => Search(new Criterion { Query = flag.ToSearchQuery() });

        /// <summary>The raw message (RFC 5322), or null when the folder has no message with this UID.</summary>
        public byte[] GetMessageByUID(long uid)
        {
            return Run(() =>
            {
                try
                {
                    using (var stream = folder.GetStream(Uid(uid)))
                    using (var copy = new System.IO.MemoryStream())
                    {
                        stream.CopyTo(copy);
                        return copy.ToArray();
                    }
                }
                catch (MessageNotFoundException)
                {
                    return null;
                }
            });
        }

        public List<MessageInfo> GetMessageInfoByUID(List<long> uids) =>
            Run(() => folder.Fetch(Uids(uids), MessageSummaryItems.UniqueId | MessageSummaryItems.Flags)
                .Select(s => new MessageInfo { UID = s.UniqueId.Id, Flags = Flag.FromMailKit(s.Flags, s.Keywords) }).ToList());

        public MessageInfo GetMessageInfoByUID(long uid) => GetMessageInfoByUID(new List<long> { uid }).FirstOrDefault();

        public List<MessageFlags> GetFlagsByUID(List<long> uids) =>
            GetMessageInfoByUID(uids).Select(i => new MessageFlags { UID = i.UID, Flags = i.Flags }).ToList();

        public List<Flag> GetFlagsByUID(long uid) => GetMessageInfoByUID(uid)?.Flags ?? new List<Flag>();

        public void FlagMessageByUID(List<long> uids, Flag flag) =>
            Run(() => folder.Store(Uids(uids), new StoreFlagsRequest(StoreAction.Add, flag.ToMailKit(), Keywords(flag)) { Silent = true }));

        public void UnflagMessageByUID(List<long> uids, Flag flag) =>
            Run(() => folder.Store(Uids(uids), new StoreFlagsRequest(StoreAction.Remove, flag.ToMailKit(), Keywords(flag)) { Silent = true }));

        private static HashSet<string> Keywords(Flag flag) => flag.ToMailKit() == MkFlags.None ? new HashSet<string> { flag.Name } : new HashSet<string>();

        public void DeleteMessageByUID(long uid)
        {
            FlagMessageByUID(new List<long> { uid }, Flag.Deleted);
            Run(() =>
            {
                if (Service.Capabilities.HasFlag(ImapCapabilities.UidPlus))
                    folder.Expunge(new[] { Uid(uid) });
                else
                    folder.Expunge();
            });
        }

        /// <summary>Moves the message and gives its UID in the destination, when the server tells it.</summary>
        public long? MoveByUID(long uid, string destinationFolder) => Run(() => (long?)folder.MoveTo(Uid(uid), Service.GetFolder(destinationFolder))?.Id);

        public long? MoveByUID(long uid, FolderInfo destinationFolder) => MoveByUID(uid, destinationFolder.Name);

        public List<FolderInfo> GetFolders()
        {
            return Run(() =>
            {
                var personal = Service.PersonalNamespaces.Count > 0 ? Service.PersonalNamespaces[0] : new FolderNamespace('/', "");
                var folders = Service.GetFolders(personal).Select(f => new FolderInfo(f.FullName, f.Attributes)).ToList();
                if (!folders.Any(f => f.Attributes.HasFlag(FolderAttributes.Inbox) || string.Equals(f.Name, "INBOX", StringComparison.OrdinalIgnoreCase)))
                    folders.Insert(0, new FolderInfo(Service.Inbox.FullName, Service.Inbox.Attributes | FolderAttributes.Inbox));
                return folders;
            });
        }

        public void CreateFolder(string folderName) =>
            Run(() => Service.GetFolder(Service.PersonalNamespaces.Count > 0 ? Service.PersonalNamespaces[0] : new FolderNamespace('/', "")).Create(folderName, true));

        public void DeleteFolder(string folderName) => Run(() => Service.GetFolder(folderName).Delete());

        public void RenameFolder(string oldName, string newName) =>
            Run(() =>
            {
                var existing = Service.GetFolder(oldName);
                existing.Rename(existing.ParentFolder, newName);
            });
    }
}
