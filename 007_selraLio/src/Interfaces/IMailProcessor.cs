/*
 * Declares mail handling over the Limilabs Mail.dll IMAP, SMTP and IMail types. It covers reading
 * account and SMTP configuration, processing received messages, fetching messages to send and
 * recording their send status. Several account lookups hand back problems through an out error
 * string.
 */
using System;
using System.Collections.Generic;

using _elmeVik.Mail;

using _selraLio.Mail;
using Limilabs.Client.IMAP;
using Limilabs.Client.SMTP;
using Limilabs.Mail;

namespace _selraLio.Interfaces;

public interface IMailProcessor
{
    event SendMailDelegate SendMail;

    string SqlEmail {  get; }
    string SqlAccounts { get; }

    List<MailAccount> GetTestAccounts(out string error, bool automatic = false, string mailaccounts = "");
    /// <summary>
    /// The two GetMailAccounts overloads differ in return type as well as parameters, and the
    /// parameterless one returns KnownAccountAlias items, not MailAccount.
    /// </summary>
    List<MailAccount> GetMailAccounts(out string error, bool automatic = false, string mailaccounts = "");
    List<MailKey> GetMailKeys();
    List<KnownAccountAlias> GetMailAccounts();
    List<KnownEmail> GetEmail();
    List<KnownWebsite> GetWebsites();
    Dictionary<string, object> GetSmtpAccount(int mailServerId);
    List<Dictionary<string, object>> GetAccountNames(int mailServerId);
    void RefreshSpamRules();
    int ProcessReadEmail(int serverId, IMail mail, MailConfig mailConfig, string mailBox, string headerString, string uid, Enums.ImapFolderEnum mailFolder, object mailHandler, List<MailIdentifier> existingMessageIDs);
    int GetVelravexId();
    int GetDaysDifference();
    void UpdateSmtpStatus(int signalId, string testResult, int mailAccountId);
    List<MailAccount> GetSmtpAccounts(string mailaccounts, bool automatisch = false);
    MailConfig GetSMTPAccountconfiguration(MailAccount account);
    List<MailAccount> GetSmtpMailAccountsForMessages(string messageIds);
    /// <summary>
    /// The return type is IEnumerable, so an implementation may yield the int and IMail pairs
    /// lazily, and callers should not assume any work is done before they enumerate.
    /// </summary>
    IEnumerable<Tuple<int, IMail>> GetMailsForAccount(MailConfig config, string messageIds, string resend, string testAddress);
    bool CheckExistingRelation(string emailAddress, string name);
    /// <summary>
    /// SetStatusForMessage has two forms: one takes an ISendMessageResult with an optional
    /// messageID, the other a plain failure string.
    /// </summary>
    void SetStatusForMessage(int berichtId, ISendMessageResult sendMessageResult, string messageID = "");
    void SetStatusForMessage(int berichtId, string sendFailure);
    int RecognizedByXpSpamFilter(int isHam, string header, string subject, string content, string fromAddr, string toAddr);
    /// <summary>
    /// ChangeMailArchive and ExtractOcr both take a taskId, settings, a password and the same
    /// four-argument updateQueueStatus callback, whose first argument is a nullable int.
    /// </summary>
    string ChangeMailArchive(int taskId, string settings, string password, Action<int?, string, int, string> updateQueueStatus);
    string ExtractOcr(int taskId, string settings, string password, Action<int?, string, int, string> updateQueueStatus);
    string GetMailContent(string contents, int archiefId, int mailAccountId, out string error);
    void CompleteHeader(Dictionary<string, object> mail);
    void CleanOcr(Dictionary<string, object> mail);
}
