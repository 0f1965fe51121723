/*
 * Wraps an ISqlBase with the queries used for mail handling: it reads known websites, account
 * aliases, e-mail addresses, SMTP server rows and account names, and writes an SMTP test result
 * back. Account and e-mail lookups run the SQL held in SqlAccounts and SqlEmail, so those must be
 * set first. GetSMTPAccountconfiguration merges one MailAccount with session-wide settings into a
 * MailConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _elmeVik.Mail;
using Limilabs.Client.POP3;
using _selraLio.General;
using System.Xml.Serialization;
using System.Net.Mail;
using _elmeVik;


using HtmlAgilityPack;

using _selraLio.Mail;
using _selraLio;
using _selraLio.Interfaces;

namespace _ixsaZo.Objects
{
    public class MailProcessor
    {
        protected readonly ISqlBase sqlBase;
        protected readonly VelraVexSession Instance;
        /// <summary>
        /// Query text run unchanged by GetEmail; like SqlAccounts for GetMailAccounts, it stays
        /// null until a caller assigns it.
        /// </summary>
        public string SqlEmail { get; set; }
        public string SqlAccounts { get; set; }

        public MailProcessor(ISqlBase sqlBase, VelraVexSession instance)
        {
            this.sqlBase = sqlBase;
            Instance = instance;
        }
        
        public List<KnownWebsite> GetWebsites()
        {
            return sqlBase.RetrieveObjects<KnownWebsite>("select relatieid, website from rlemailaccounts", false, "", true);
        }
        
        public List<KnownAccountAlias> GetMailAccounts()
        {
            return sqlBase.RetrieveObjects<KnownAccountAlias>(this.SqlAccounts, false, "", true);
        }
        
        public List<KnownEmail> GetEmail()
        {
            return sqlBase.RetrieveObjects<KnownEmail>(this.SqlEmail, false, "", true);
        }

        public Dictionary<string, object> GetSmtpAccount(int mailServerId)
        {
            // Yields the first matching row as column-to-value pairs, or null when no row has that
            // id.
            return sqlBase.RetrieveData($"SELECT s.*  from ilsmtp s WHERE s.smtpid={mailServerId}", "", true).FirstOrDefault();
        }


        public List<Dictionary<string, object>> GetAccountNames(int mailServerId)
        {
            return sqlBase.RetrieveData($"SELECT account FROM ilmailaccount WHERE smtpid={mailServerId}", "", true);
        }

        public void UpdateSmtpStatus(int signalId, string result, int mailAccountId)
        {
            // Each "<br>" in the result becomes a line break before storing, the test moment comes
            // from the database clock, and the row is matched on smtpid using mailAccountId.
            sqlBase.ExecuteQuery($"UPDATE ilsmtp SET signaalId = {signalId}, testmoment=getdate(), resultaat = {result.Replace("<br>", "\r\n").Quote()} WHERE smtpid={mailAccountId}", "", true);
        }


        public MailConfig GetSMTPAccountconfiguration(MailAccount mailAccount)
        {
            // User and Account both take mailAccount.Account and Encryption takes TLS, while the
            // test address and send/remove flags come from the session, so every account gets the
            // same values.
            var accountConfig = new MailConfig
            {
                MailAccountId = mailAccount.MailAccountId,
                Server = mailAccount.MailServer,
                Port = mailAccount.Port,
                User = mailAccount.Account,
                Account = mailAccount.Account,
                Password = mailAccount.Password,
                Protocol = mailAccount.Protocol,
                Encryption = mailAccount.TLS,
                Alias = mailAccount.Alias,
                LastUID = mailAccount.LastUid,
                TestSendMailAddress = Instance.SystemDictionary.GetAs<string>("testsendmailaddress"),
                SendMailDirect = Instance.SystemDictionary.GetAs<bool>("sendmaildirect"),
                RemoveServerMail = Instance.SystemDictionary.GetAs<bool>("removeservermail"),
                FileDir = Instance.FileDir,

                //extra
                Inbox = mailAccount.Inbox,
                SpamBox = mailAccount.SpamBox,
                SendBox = mailAccount.SendBox,
                DraftBox = mailAccount.DraftBox,
                OtherBoxes = mailAccount.OtherBoxes,
                Trash = mailAccount.Trash
            };

            return accountConfig;
        }
    }
}
