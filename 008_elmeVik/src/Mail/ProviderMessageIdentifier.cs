namespace _elmeVik.Mail
{
    /// <summary>
    /// Where a message sits on the server: its folder (null means the Inbox) and its id there (the IMAP UID).
    /// </summary>
    public class ProviderMessageIdentifier
    {
        public string FolderName { get; set; }
        public string MessageId { get; set; }

        public ProviderMessageIdentifier()
        {
        }

        public ProviderMessageIdentifier(string folderName, string messageId)
        {
            FolderName = folderName;
            MessageId = messageId;
        }
    }
}
