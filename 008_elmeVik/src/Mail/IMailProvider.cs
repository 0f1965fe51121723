using System;
using System.Collections.Generic;
using Limilabs.Client.IMAP;

namespace _elmeVik.Mail
{
    /// <summary>
    /// A connected mailbox, as used by InMailConnection.
    /// </summary>
    public interface IMailProvider : IDisposable
    {
        void Connect(bool secure, string server, int port, string userName, string password);
        IEnumerable<ProviderMessageIdentifier> GetMailIds(string folderName, string fromId = "0");
        byte[] GetMessage(ProviderMessageIdentifier providerMessageId);
        MessageInfo GetMessageInfo(ProviderMessageIdentifier providerMessageId);
        List<MessageInfo> GetMessageInfos(long uid);
        List<Flag> GetMailFlags(ProviderMessageIdentifier providerMessageId);
        Dictionary<long, List<Flag>> GetMailFlags(IEnumerable<ProviderMessageIdentifier> providerMessageIds);
        void DeleteMessage(ProviderMessageIdentifier providerMessageId);
        void MarkMessages(IEnumerable<ProviderMessageIdentifier> providerMessageIds, bool markAsRead);
        List<FolderInfo> GetFolders();
        IEnumerable<ProviderMessageIdentifier> Search(string folderName, ICriterion criterion);
        IEnumerable<ProviderMessageIdentifier> Search(string folderName, Flag flag);
        ProviderMessageIdentifier MailMove(ProviderMessageIdentifier providerMessageId, string destinationFolder);
        bool CreateFolder(string folderName);
        bool DeleteFolder(string folderName);
        bool RenameFolder(string oldName, string newName);
    }
}
