using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using _elmeVik;
using _elmeVik.Mail;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Mail;
using Limilabs.Client.IMAP;
using Limilabs.Client.SMTP;
using Limilabs.Mail;

namespace _ixsaZo.Helpers
{
    /// <summary>
    /// The mail server of a session (2Serve's mail and queue tasks, the portal's MailServer): sends
    /// the queued mail of the SMTP accounts and fetches the mail of the IMAP accounts, through its
    /// IMailProcessor, which knows the database side (accounts, messages, spam rules). Where the
    /// mail is stored depends on destination: by the processor (XP), or as files in dm tables by
    /// Mail2Work.Mail (Velravex2), which reads the public fields below.
    /// </summary>
    public partial class VelravexMailer : IVelravexMailer
    {
        private readonly ISqlBase sqlBase;
        private readonly VelraVexSession instance;
        private readonly IMailProcessor mailProcessor;

        public VelravexVersions destination;
        /// <summary>The user the stored mail is recorded for.</summary>
        public int UserId;
        /// <summary>Prefix of the bericht tables: "dm" for Velravex2, else "tk".</summary>
        public string tablePrefix;
        /// <summary>Password of the encrypted mail archives; set (with emails, websites and accountAliases) when mail is fetched for Velravex2.</summary>
        public string velravexPassword;
        /// <summary>The known addresses of relations and users.</summary>
        public List<KnownEmail> emails = new List<KnownEmail>();
        /// <summary>The websites (mail domains) of relations.</summary>
        public List<KnownWebsite> websites = new List<KnownWebsite>();
        /// <summary>The mail accounts with their aliases.</summary>
        public List<KnownAccountAlias> accountAliases = new List<KnownAccountAlias>();

        public VelravexMailer(ISqlBase sqlBase, VelravexVersions destination, int userId, VelraVexSession instance, IMailProcessor mailProcessor)
        {
            this.sqlBase = sqlBase;
            this.destination = destination;
            UserId = userId;
            this.instance = instance;
            this.mailProcessor = mailProcessor;
            tablePrefix = destination == VelravexVersions.Velravex2 ? "dm" : "tk";
        }

        public List<MailAccount> GetSmptAccounts(string mailaccounts, bool automatisch = false)
        {
            return mailProcessor.GetSmtpAccounts(mailaccounts, automatisch);
        }

        /// <summary>
        /// The accounts mail is fetched for; errors gets the reason when they can't be read.
        /// </summary>
        public List<MailAccount> GetMailAccounts(ref string errors, bool automatic = false)
        {
            var accounts = mailProcessor.GetMailAccounts(out string error, automatic);
            if (!string.IsNullOrEmpty(error))
            {
                errors = error;
            }
            return accounts;
        }

        /// <summary>
        /// Sends the waiting mail of the SMTP accounts in parameters ("mailaccountids=1,2", or
        /// "messageids=..." for those messages; "resend=ja" sends them again, "testmailaddress=..."
        /// sends to that address only) and records per message whether it went.
        /// </summary>
        public string SendMail(int serverId, string environment, string parameters, CancellationToken cancellationToken)
        {
            var settings = parameters.ToValueDictionary(false, true);
            string messageIds = settings.GetAs<string>("messageids") ?? "";
            string resend = settings.GetAs<string>("resend") ?? "nee";
            string testAddress = settings.GetAs<string>("testmailaddress") ?? "";
            var accounts = string.IsNullOrEmpty(messageIds)
                ? mailProcessor.GetSmtpAccounts(settings.GetAs<string>("mailaccountids") ?? "")
                : mailProcessor.GetSmtpMailAccountsForMessages(messageIds);

            int sent = 0, notSent = 0;
            foreach (var account in accounts)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                var config = mailProcessor.GetSMTPAccountconfiguration(account);
                config.VelravexId = mailProcessor.GetVelravexId();
                var mails = mailProcessor.GetMailsForAccount(config, messageIds, resend, testAddress).ToList();
                if (mails.Count == 0)
                {
                    continue;
                }

                int done = 0;
                try
                {
                    MailProtocols.SmtpConnect(config, smtp =>
                    {
                        foreach (var mail in mails.TakeWhile(m => !cancellationToken.IsCancellationRequested))
                        {
                            done++;
                            try
                            {
                                var result = smtp.SendMessage(mail.Item2);
                                mailProcessor.SetStatusForMessage(mail.Item1, result, mail.Item2.MessageID);
                                if (result.Status == SendMessageStatus.Success) sent++; else notSent++;
                            }
                            catch (Limilabs.Client.ServerException e)
                            {
                                mailProcessor.SetStatusForMessage(mail.Item1, e.Message);
                                notSent++;
                            }
                        }
                    });
                }
                catch (Exception e) when (e is Limilabs.Client.ServerException || e is System.Net.Sockets.SocketException)
                {
                    // No connection: the messages stay waiting for the next round.
                    Logger.Warn("Verzenden via {0} ({1}:{2}) mislukt: {3}", config.Account, config.Server, config.Port, e.Message);
                    notSent += mails.Count - done;
                }
            }
            return $"{sent} bericht(en) verzonden, {notSent} niet verzonden";
        }

        /// <summary>
        /// Fetches the new mail of the accounts in parameters ("mailaccounts=1,2") from their
        /// inboxes, sent and drafts folders; errormessage gets the first failure.
        /// </summary>
        public string GetMailForAccounts(int serverId, string parameters, string environment, ref string errormessage, CancellationToken cancellationToken)
        {
            var settings = parameters.ToValueDictionary(false, true);
            var accounts = mailProcessor.GetMailAccounts(out string error, false, settings.GetAs<string>("mailaccounts") ?? "");
            if (!string.IsNullOrEmpty(error))
            {
                errormessage = error;
                return error;
            }
            if (destination == VelravexVersions.Velravex2)
            {
                velravexPassword = Utilities.CreateInstance(sqlBase, instance, true).GetPasswordXP(mailProcessor.GetVelravexId());
                mailProcessor.GetMailKeys();
                emails = mailProcessor.GetEmail();
                websites = mailProcessor.GetWebsites();
                accountAliases = mailProcessor.GetMailAccounts();
            }

            var report = new List<string>();
            foreach (var account in accounts)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                report.Add(GetMailForAccount(serverId, account, ref errormessage, cancellationToken));
                if (!string.IsNullOrEmpty(errormessage))
                {
                    break;
                }
            }
            return string.Join("\r\n", report);
        }

        /// <summary>
        /// Fetches the messages above the last UID fetched from each folder (ilmailaccount.lastuid:
        /// "folder.uidvalidity.uid" per folder, separated by ';'), hands each to the processor and
        /// moves the spam of the inbox to the spam folder, unless the server does that itself.
        /// A message that can't be stored stops the folder, so it is tried again next time.
        /// With removeservermail on, the stored mail and the spam leave the server after the
        /// account's removedelay and spamdelay days.
        /// </summary>
        private string GetMailForAccount(int serverId, MailAccount account, ref string errormessage, CancellationToken cancellationToken)
        {
            var config = mailProcessor.GetSMTPAccountconfiguration(account);
            config.Encryption = account.Security;
            config.SpamMark = account.SpamMark;
            config.RemoveDelay = account.RemoveDelay;
            config.SpamDelay = account.SpamDelay;
            config.ServerMovesSpam = account.ServerMovesSpam != 0;
            config.VelravexId = account.VelravexId;

            var lastUids = (account.LastUid ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(u => new ImapUID(u)).ToList();
            var existing = destination == VelravexVersions.Velravex2 ? new List<MailIdentifier>()
                : sqlBase.RetrieveDataTable($"SELECT messageid, datumtijd, onderwerp, signaalids FROM tkbericht WHERE mailaccountid = {account.MailAccountId} AND datumtijd IS NOT NULL", out string _, 40, "GetMailForAccount", true)
                    .AsEnumerable().Select(r => new MailIdentifier(r)).ToList();
            int fetched = 0, spam = 0;
            string failure = null;
            bool connected = false;

            try
            {
                MailProtocols.ImapConnect(config, imap =>
                {
                    connected = true;
                    var folders = new VelravexCommonFolders(imap, config);
                    var toFetch = folders.Inbox.Where(f => f != null).Select(f => new { Folder = f, Kind = ImapFolderEnum.Inbox })
                        .Concat(new[] { new { Folder = folders.Sent, Kind = ImapFolderEnum.Sent }, new { Folder = folders.Drafts, Kind = ImapFolderEnum.Concept } }.Where(f => f.Folder != null))
                        .GroupBy(f => f.Folder.Name).Select(g => g.First()).ToList();
                    foreach (var item in toFetch)
                    {
                        var status = imap.Select(item.Folder);
                        var last = lastUids.FirstOrDefault(u => u.FolderName == item.Folder.Name);
                        long lastUid = last.FolderName != null && last.UIDValidity == (status.UIDValidity ?? -1) ? last.LastUID : 0;
                        var spamUids = new List<long>();
                        foreach (var uid in imap.GetAll().Where(u => u > lastUid).OrderBy(u => u).ToList())
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }
                            var eml = imap.GetMessageByUID(uid);
                            if (eml == null)
                            {
                                continue;
                            }
                            var mail = new MailBuilder().CreateFromEml(eml);
                            int result = destination == VelravexVersions.Velravex2
                                ? StoreVelravex2(mail, config, item.Folder.Name, uid)
                                : mailProcessor.ProcessReadEmail(serverId, mail, config, item.Folder.Name, HeaderString(eml), uid.ToString(), item.Kind, imap, existing);
                            if (result == -1)
                            {
                                failure = $"{config.Account}: bericht {uid} in {item.Folder.Name} niet opgeslagen";
                                break;
                            }
                            fetched++;
                            if (result == -2)
                            {
                                spam++;
                                spamUids.Add(uid);
                            }
                            lastUid = uid;
                        }

                        if (item.Kind == ImapFolderEnum.Inbox && folders.Spam != null && !config.ServerMovesSpam && folders.Spam.Name != item.Folder.Name)
                        {
                            imap.MoveByUIDx(spamUids, folders.Spam);
                        }
                        lastUids.RemoveAll(u => u.FolderName == item.Folder.Name);
                        lastUids.Add(new ImapUID { FolderName = item.Folder.Name, UIDValidity = status.UIDValidity ?? -1, LastUID = lastUid });
                        if (failure != null)
                        {
                            break;
                        }
                    }

                    if (config.RemoveServerMail)
                    {
                        foreach (var box in toFetch.Where(f => f.Kind == ImapFolderEnum.Inbox).Select(f => new { f.Folder, Days = config.RemoveDelay, UpTo = lastUids.FirstOrDefault(u => u.FolderName == f.Folder.Name).LastUID })
                            .Concat(new[] { new { Folder = folders.Spam, Days = config.SpamDelay, UpTo = long.MaxValue } }.Where(b => b.Folder != null)))
                        {
                            imap.Select(box.Folder);
                            imap.DeleteMessageByUIDx(imap.GetHeadersByUIDx(imap.GetAll().Where(u => u <= box.UpTo).ToList())
                                .Where(h => new MailBuilder().CreateFromEml(h.EmlData).Date < DateTime.Now.AddDays(-box.Days)).Select(h => h.UID.Value).ToList());
                        }
                    }
                });
            }
            catch (Exception e) when (e is Limilabs.Client.ServerException || e is System.Net.Sockets.SocketException)
            {
                failure = $"{config.Account}: {e.Message}";
            }

            if (!connected && failure == null)
            {
                failure = $"{config.Account}: geen verbinding met {config.Server}:{config.Port}";
            }
            if (connected)
            {
                sqlBase.ExecuteQuery("UPDATE ilmailaccount SET lastuid = @lastuid, laatstekeer = getdate() WHERE mailaccountid = @mailaccountid",
                    new List<SqlParameter> { new SqlParameter("@lastuid", string.Join(";", lastUids.Select(u => $"{u.FolderName}.{u.UIDValidity}.{u.LastUID}"))), new SqlParameter("@mailaccountid", account.MailAccountId) },
                    out string _, "GetMailForAccount", true);
            }
            if (failure != null)
            {
                errormessage = failure;
                Logger.Warn(failure);
            }
            return $"{config.Account}: {fetched} bericht(en) opgehaald, waarvan {spam} spam";
        }

        /// <summary>
        /// Velravex2: the mail as a file in the archive with its dm records, unless it is there
        /// already; -2 for possible spam, as the processor answers.
        /// </summary>
        private int StoreVelravex2(IMail mail, MailConfig config, string folderName, long uid)
        {
            var message = new Mail2Work.Mail(InMail.FromIMail(mail, null, new ProviderMessageIdentifier(folderName, uid.ToString())), sqlBase, this, config.Account);
            if (message.Exists() != null)
            {
                return 1;
            }
            return message.HandleMail(0, config.MailAccountId, uid.ToString()) == 1 ? -2 : 1;
        }

        /// <summary>
        /// The header block of a raw message.
        /// </summary>
        private static string HeaderString(byte[] eml)
        {
            string text = Encoding.Default.GetString(eml);
            int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (end < 0)
            {
                end = text.IndexOf("\n\n", StringComparison.Ordinal);
            }
            return end < 0 ? text : text.Substring(0, end);
        }

        /// <summary>
        /// Logs in to the IMAP and SMTP server of each account in accounts (mailaccountids, or all
        /// when empty) and reports per account whether that worked, as
        /// &lt;mailaccounts&gt;&lt;mailaccount id=".." account=".."&gt;&lt;imap&gt;ok&lt;/imap&gt;&lt;smtp&gt;...&lt;/smtp&gt;&lt;/mailaccount&gt;&lt;/mailaccounts&gt;.
        /// </summary>
        public void CheckMailAccounts(string accounts, out string xmlString)
        {
            var report = new XElement("mailaccounts");
            var testAccounts = mailProcessor.GetTestAccounts(out string error, false, accounts ?? "");
            if (!string.IsNullOrEmpty(error))
            {
                report.Add(new XElement("error", error));
            }
            foreach (var account in testAccounts)
            {
                var element = new XElement("mailaccount", new XAttribute("id", account.MailAccountId), new XAttribute("account", account.Account ?? ""));
                if (!string.IsNullOrEmpty(account.MailServer))
                {
                    var imapConfig = new MailConfig { Server = account.MailServer, Port = account.Port, User = account.Account, Password = account.Password, Encryption = account.Security, Protocol = account.Protocol };
                    element.Add(new XElement("imap", Test(() => MailProtocols.ImapConnectWith(imapConfig, imap => imap.GetFolders().Count >= 0))));
                }
                if (!string.IsNullOrEmpty(account.SmtpServer))
                {
                    var smtpConfig = new MailConfig { Server = account.SmtpServer, Port = account.SmtpPort, User = account.SmtpAccount, Password = account.SmtpPassword, Encryption = account.TLS };
                    element.Add(new XElement("smtp", Test(() => { MailProtocols.SmtpConnect(smtpConfig, smtp => { }); return true; })));
                }
                report.Add(element);
            }
            xmlString = report.ToString();
        }

        private static string Test(Func<bool> login)
        {
            try
            {
                return login() ? "ok" : "geen verbinding";
            }
            catch (Exception e) when (e is Limilabs.Client.ServerException || e is System.Net.Sockets.SocketException)
            {
                return e.Message;
            }
        }
    }
}
