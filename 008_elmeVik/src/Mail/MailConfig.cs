/*
 * Holds the settings for one mail account: server, port, credentials, protocol, encryption mode,
 * and spam, deletion and folder options. setProperties and the full constructor fill the
 * connection fields the same way; the constructor also sets the remove and spam delays and the
 * server-moves-spam switch. The integer protocol is cast straight to MailProtocol, and
 * ErrorOccured can be raised but not cleared.
 */
namespace _elmeVik.Mail
{
    /// <summary>
    /// Summary description for MailConfig
    /// </summary>
    public class MailConfig
    {
        public string Server { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string FileDir { get; set; }
        public int SysteemCertificaatId { get; set; } = 0;
        public string LastUID { get; set; } = null;
        public int CompanyId { get; set; }
        public int MailAccountId { get; set; }

        public MailProtocol Protocol { get; set; }
        /// <summary>
        /// The setter is private and only RaiseErrorFlag assigns it, so once true it stays true for
        /// the object's lifetime.
        /// </summary>
        public bool ErrorOccured { get; private set; }
        public int RemoveDelay { get; set; }
        public string TestSendMailAddress { get;  set; }
        public bool RemoveServerMail { get; set; }
        public bool SendMailDirect { get; set; }
        public int SpamDelay { get; set; }
        public bool ServerMovesSpam { get; set; }
		/// <summary>
		/// 0-Geen, 1-SSL, hoger is STARTTLS
		/// </summary>
		public int Encryption { get; set; }
        public string SpamMark { get; set; }
        public string Account { get; set; }
        public string Inbox { get; set; }
        public string SpamBox { get; set; }
        public string SendBox { get; set; }
        public string Trash { get; set; }
        public string OtherBoxes { get; set; }
        public string DraftBox { get; set; }

        public string Alias { get; set; }
        public int VelravexId { get; set; }

        public MailConfig()
        {
        }

        /// <summary>
        /// Overwrites only the connection fields; RemoveDelay, SpamDelay, ServerMovesSpam and the
        /// folder names keep their values. Omitting fileDir, lastUID or bedrijfId resets FileDir,
        /// LastUID and CompanyId to null or 0 rather than keeping earlier values.
        /// </summary>
        public void setProperties(string server, int port, string user, string password, int ssl, int protocol, int systeemCertificaatId, string fileDir = null, string lastUID = null, int bedrijfId = 0)
        {
            Server = server;
            Port = port;
            User = user;
            Password = password;
            Encryption = ssl;
            Protocol = (MailProtocol)protocol;
            SysteemCertificaatId = systeemCertificaatId;
            FileDir = fileDir;
            LastUID = lastUID;
            CompanyId = bedrijfId;
        }

        /// <summary>
        /// Sets the same fields as setProperties plus the two delays, with serverMovesSpam
        /// defaulting to true. The protocol int is cast without a range check, so a number outside
        /// the enum gives an unnamed MailProtocol value.
        /// </summary>
        public MailConfig(string server, int port, string user, string password, int ssl, int protocol, int systeemCertificaatId, int removeDelay, int spamDelay, bool serverMovesSpam = true, string fileDir = null, string lastUID = null, int bedrijfId = 0)
        {
            Server = server;
            Port = port;
            User = user;
            Password = password;
            Encryption = ssl;
            Protocol = (MailProtocol)protocol;
            SysteemCertificaatId = systeemCertificaatId;
            FileDir = fileDir;
            LastUID = lastUID;
            CompanyId = bedrijfId;

            RemoveDelay = removeDelay;
            SpamDelay = spamDelay;
            ServerMovesSpam = serverMovesSpam;
        }

        public void RaiseErrorFlag()
        {
            ErrorOccured = true;
        }  
    }
}
