/*
 * Turns IMAP messages into tkbericht records and turns queued tkbericht rows back into outgoing
 * IMail objects. A received record carries roles, attachments, search text and stored HTML
 * content. ProcessReadEmail drives the inbound path: it numbers a new record or resets an existing
 * one, then stores attachments through SaveAttachment and WriteAttachment. It then links addresses
 * through DetermineRoles and SaveIncomingMailRol, classifies spam, and writes the content through
 * WriteMessageContent and SaveContent. GetMailsForAccount lazily builds outgoing mail, and
 * SetStatusForMessage records each send result. Content lives in one of three archive systems: 2
 * is the database, 1 is password-protected .2wk zip files, and anything else is plain files. In
 * 2show databases every stored date is shifted by the GetDaysDifference offset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using _selraLio;
using _selraLio.Enums;
using _selraLio.Interfaces;
using _selraLio.Mail;
using Limilabs.Client.SMTP;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Limilabs.Mail.Tools;
using _elmeVik;
using _elmeVik.Mail;
using HtmlAgilityPack;
using DevExpress.XtraRichEdit;
using DevExpress.XtraPdfViewer;
using RichEditControl = _selraLio.RichEditControl;
using PdfViewer = _selraLio.PdfViewer;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;

namespace _ixsaZo.Objects
{
    /// <summary>
    /// Keeps three pieces of state shared by all methods: the spam rule list from tkxspam, a
    /// Utilities helper for passwords, content and attachments, and the name of the companion
    /// archive database found by the constructor. Both RecognizedByXpSpamFilter overloads and
    /// GetMailsForAccount read these fields, so the constructor's queries must have run before any
    /// mail is handled.
    /// </summary>
    public class MailProcessorXP : MailProcessor, IMailProcessor
    {
        /// <summary>
        /// Filled from tkxspam. Each rule has a SoortSpamId that selects the part of the mail to
        /// test, a Regel that is a wildcard pattern, and an IsHam that separates spam rules (0)
        /// from ham rules (1).
        /// </summary>
        private List<SpamRule> spamRules;
        private Utilities utilities;
        /// <summary>
        /// Holds either the name of an existing database named after the current one plus 'achief',
        /// or an empty string when no such database exists. It is passed to CollectAttachments when
        /// mail is sent.
        /// </summary>
        private string achiefDatabase;
        /// <summary>
        /// Threshold used by CheckVersion. AnalyseMail raises it to 25 for its own check and
        /// restores the previous value afterwards.
        /// </summary>
        private int minimalVersion = 22;
        public MailProcessorXP(_selraLio.Interfaces.ISqlBase sqlBase, _selraLio.General.VelraVexSession instance) : base(sqlBase, instance)
        {
            spamRules = new List<SpamRule>();
            try
            {
                // Regel is read from the bestemming column. RetrieveObjects maps the aliased
                // columns onto SpamRule properties.
                spamRules = sqlBase.RetrieveObjects<SpamRule>("select spamid, soortspamid, bestemming as regel, isHam from tkxspam", false, "", true);
            }
            catch (Exception)
            {
                // When loading fails, the empty list created above remains. No spam or ham rule
                // can then match until RefreshSpamRules succeeds.
                System.Diagnostics.Debugger.Break();
            }

            // Created once and reused for passwords, content lookup and attachment handling in
            // every later call.
            utilities = Utilities.CreateInstance(sqlBase, instance, false);

            // see if this a 2of7book !!
            achiefDatabase = instance.DataBase;
            // Looks in sys.databases for the current database name plus 'achief'. For a database
            // called salesk it first tries saleskachief. If that is absent, the trailing k is
            // dropped and salesachief is tried. If both are absent, achiefDatabase becomes an
            // empty string.
            var r = sqlBase.RetrieveDataRow("select * from sys.databases where name='" + achiefDatabase + "achief'", out _, 40, "", true);
            if (r == null)
            {
                // The null-conditional compared with == true sends a null database name to the
                // else branch, which clears achiefDatabase.
                if (achiefDatabase?.EndsWith("k", StringComparison.OrdinalIgnoreCase) == true)
                {
                    achiefDatabase = instance.DataBase.Substring(0, instance.DataBase.Length - 1);
                    r = sqlBase.RetrieveDataRow("select * from sys.databases where name='" + achiefDatabase + "achief'", out _, 40, "", true);
                    if (r == null)
                    {
                        achiefDatabase = "";
                    }
                }
                else
                {
                    achiefDatabase = "";
                }
            }
        }

        /// <summary>
        /// Reloads the rules after tkxspam changes, because the constructor reads them only once.
        /// </summary>
        public void RefreshSpamRules()
        {
            spamRules = sqlBase.RetrieveObjects<SpamRule>("select spamid, soortspamid, bestemming as regel, isHam from tkxspam", false, "", true);
        }
        private readonly CookieContainer cookies = new CookieContainer();

        public event SendMailDelegate SendMail;

        /// <summary>
        /// Returns the fetch accounts from the ToServeGetMailAccounts view. Without an explicit
        /// list it selects accounts with ophalen = 1, adding automatisch &gt; 0 when automatic is
        /// set. A list such as "3,7" becomes WHERE mailaccountid in (3,7) and overrides both flags.
        /// A query error is logged, left in error, and turned into an empty list.
        /// </summary>
        public List<MailAccount> GetMailAccounts(out string error, bool automatic = false, string mailaccounts = "")
        {
            string filter;
            List<MailAccount> accounts;
            if (string.IsNullOrWhiteSpace(mailaccounts))
            {
                filter = $" WHERE ophalen = 1 {(automatic ? " and automatisch > 0" : "")}";
            }
            else
            {
                filter = $" WHERE mailaccountid in ({mailaccounts})";
            }
            // The view is rewritten with CREATE OR ALTER whenever CheckViewExists reports it
            // present, so an existing view receives this definition on every call.
            if (sqlBase.CheckViewExists("ToServeGetMailAccounts"))
            {
                // The view keeps only accounts whose signaalids contain an S. The password column
                // depends on aanmeldingid: 1 returns aanmeldenmet, 2 returns the literal [token],
                // and anything else returns the stored wachtwoord. velravexId falls back to
                // a2database.zworkid when vlagl3 is null or 0, which is why a2database is
                // cross-joined.
                var sql = @"CREATE OR ALTER   view [dbo].[ToServeGetMailAccounts] 
                    as
                    SELECT DISTINCT ilmailserver.protocol, ilmailaccount.mailaccountid, ilmailserver.poort as serverpoort,
                             ilmailserver.mailserver as server, ilmailaccount.bedrijfid,  isnull(nullif(iladministratie.vlagl3,0),
		                     a2database.zworkid) as velravexId
       		                    , account as gebruikersnaam
	                            , case when aanmeldingid = 1 then
		                             aanmeldenmet
		                          when aanmeldingid = 2 then
		                              '[token]'
		                          else
		                              wachtwoord
	                              end
                                  as wachtwoord,
		                      ilmailserver.beveiliging, ilmailaccount.lastuid, ilmailaccount.automatisch, ilmailaccount.laatstekeer, ilmailserver.spamidentificatie, 
                                  ilmailaccount.removedelay, ilmailaccount.ophalen, ilmailaccount.smtpId, ilmailaccount.spamdelay, 
		                          ilmailaccount.servermovesspam, ilmailaccount.autosyncd, ilmailaccount.inbox, ilmailaccount.spambox, 
		                          ilmailaccount.sendbox, ilmailaccount.draftbox, ilmailaccount.trash,
		                          isnull(ilmailaccount.signaalids,'') as signaalids
                        FROM ilmailaccount 
                        inner join iladministratie on ilmailaccount.bedrijfid = iladministratie.administratieId
                        INNER JOIN ilmailserver ON ilmailaccount.imapid = ilmailserver.mailserverid, a2database
                        WHERE charindex('S', ilmailaccount.signaalids) > 0
                    ";
                sqlBase.ExecuteQuery(sql, "",true);
            }
            //IMAP/SMTP instellingen ophalen voor alle mail accounts
            accounts = sqlBase.RetrieveObjects<MailAccount>(
                $@"
                SELECT * FROM  {"ToServeGetMailAccounts"} {filter}", out error, false, "", true);
            if (!String.IsNullOrEmpty(error))
            {
                Logger.Error(error);
                return new List<MailAccount>();
            }

            return accounts;

        }

        /// <summary>
        /// Applies the same selection rules as GetMailAccounts, but its view also carries each
        /// account's SMTP server, port, user and password, so both sides can be tested. Unlike
        /// GetMailAccounts, this view is created only when it does not exist yet.
        /// </summary>
        public List<MailAccount> GetTestAccounts(out string error, bool automatic = false, string mailaccounts = "")
        {
            string filter;

            if (!sqlBase.CheckViewExists("ToServeGetTestAccounts"))
            {
                // The SMTP user and password fall back to the IMAP account's values when ilsmtp
                // has none. Both server joins are LEFT JOINs, so an account with only SMTP (smtpid
                // > 0), or only IMAP with ophalen = 1, still appears, with nulls on the missing
                // side.
                var sql = $@"CREATE OR ALTER   view [dbo].[ToServeGetTestAccounts] 
                    as
                    SELECT DISTINCT ilmailserver.protocol, ma.mailaccountid, ilmailserver.poort as serverpoort,
                        ilmailserver.mailserver as server, ma.bedrijfid,  isnull(nullif(iladministratie.vlagl3,0),
		                a2database.zworkid) as velravexId
       		            ,  account as gebruikersnaam
	                    , case when aanmeldingid = 1 then
		                        aanmeldenmet
		                     when aanmeldingid = 2 then
		                         '[token]'
		                     else
		                        ma.wachtwoord
	                         end
                          as wachtwoord,
	  	                    case when isnull(s.gebruikersnaam,'') > '' then  s.gebruikersnaam else ma.account end as smtpgebruikersnaam
	                    , case when aanmeldingid = 1 then
		                        aanmeldenmet
		                     when aanmeldingid = 2 then
		                         '[token]'
		                     else
		                         case when isnull(s.wachtwoord,0) > ''  then s.wachtwoord else ma.wachtwoord end 
	                         end
                          as smtpwachtwoord		
			             , ilmailserver.beveiliging, ma.lastuid, ma.automatisch, ma.laatstekeer, ilmailserver.spamidentificatie, 
                           ma.removedelay, ma.ophalen, ma.smtpId, ma.spamdelay, 
				           ma.servermovesspam, ma.autosyncd, ma.inbox, ma.spambox, 
				           ma.sendbox, ma.draftbox, ma.trash,
				           isnull(ma.signaalids,'') as signaalids,
				           s.server as smtpserver, s.serverpoort as smtppoort, s.versleuteling
                    FROM {"ilmailaccount"} ma
                    inner join iladministratie on ma.bedrijfid = iladministratie.administratieId
                    LEFT JOIN ilmailserver ON ma.imapid = ilmailserver.mailserverid
                    LEFT JOIN ilsmtp s ON ma.smtpid = s.smtpid, a2database
                    where ma.smtpid > 0 or (isnull(ilmailserver.mailserverid,0) > 0 and ophalen=1)";
                sqlBase.ExecuteQuery(sql, "",true);
            }
            if (string.IsNullOrWhiteSpace(mailaccounts))
            {
                filter = $" WHERE ophalen = 1 {(automatic ? " and automatisch > 0" : "")}";
            }
            else
            {
                filter = $" WHERE mailaccountid in ({mailaccounts})";
            }
            //IMAP/SMTP instellingen ophalen voor alle mail accounts
            var accounts = sqlBase.RetrieveObjects<MailAccount>(
                $@"SELECT * FROM {"ToServeGetTestAccounts"} {filter}", out error, false, "", true);
            if (!String.IsNullOrEmpty(error))
            {
                Logger.Error(error);
                return new List<MailAccount>();
            }

            return accounts;

        }

        /// <summary>
        /// Only stores the two lookup queries in SqlEmail and SqlAccounts; the returned list is
        /// always empty.
        /// </summary>
        public List<_selraLio.Mail.MailKey> GetMailKeys()
        {
            SqlEmail = @"select nummerid as emailid, nummer as email, relid as relatieid, werkzaamid, holder as relatieid, gebruikerid, mailaccountid, rlemails.alias
                                         from rlemails";
            SqlAccounts = @"select ma.mailaccountid, ma.account, r.relatieid, r.relatie, c.nummerid as emailid, '' as aliassen, c.werkzaamid
                                                            from ilmailaccount ma
                                                            left join rlnummer c on ma.account = c.nummer and c.categorieid=31
                                                            left join rlatie r on c.relatieid = r.relatieid";
            return new List<MailKey>();
        }

        /// <summary>
        /// Returns zworkid from the first a2database row, or 0 when the query yields nothing.
        /// </summary>
        public int GetVelravexId()
        {
            return sqlBase.RetrieveScalar<int>("SELECT TOP 1 zworkid FROM a2database", 0,"", true);
        }
        /// <summary>
        /// Looks for an earlier copy of the same message in tkbericht by account, message id and
        /// stored date. The id is stripped of its angle brackets, so &lt;abc@host&gt; is searched
        /// as abc@host. In a 2show database the date is shifted by GetDaysDifference, just as
        /// ProcessReadEmail shifts it when storing; otherwise the mail date is used unchanged.
        /// </summary>
        private List<Dictionary<string, object>> CheckExistingMail(IMail mail, int mailAccount, out string MessageId)
        {
            var sb = new System.Text.StringBuilder();
            MessageId = (mail.MessageID ?? "").TrimStart('<').TrimEnd('>');
            sb.Clear();
            sb.AppendLine("SELECT berichtid, toestand, op, datumtijd, stuurinfo, kenmerk");
            sb.AppendLine("FROM tkbericht");
            sb.AppendLine("WHERE ");
            sb.AppendLine($"mailaccountid = {mailAccount}");
            sb.AppendLine("  AND messageid = " + MessageId.Quote());
            if (Instance.DbIs2Show == 1)
            {
                var delta = this.GetDaysDifference();
                sb.AppendLine("  AND datumtijd = " + (mail.Date ?? DateTime.Now).AddDays(delta).Quote(null, 1));
            }
            else
            {
                sb.AppendLine("  AND datumtijd = " + mail.Date.Quote(null, 1));
            }

            var checkResult = sqlBase.RetrieveData(sb.ToString(), out _,"", true);
            return checkResult;
        }

        /// <summary>
        /// Returns the number of days between the work date and today for 2show databases, and 0
        /// otherwise. The first non-zero difference is stored in a2database.deltamaildagen, and
        /// later calls reuse it, so the offset stays fixed as days pass. For example, a work moment
        /// 10 days ahead of today gives 10 both stored and returned.
        /// </summary>
        public int GetDaysDifference()
        {
            int delta = 0;
            Logger.Trace((Instance.DbIs2Show == 1 ? "wel" : "niet") + " IN 2SHOW");

            if (Instance.DbIs2Show == 1)
            {
                //2SHOW bepaalt of de maildatum afwijkt van de huidige systeemdatum
                //delta bepaalt de afwijking
                var dbDelta = sqlBase.RetrieveScalar<int>("select deltamaildagen from a2database",0,"", true);
                // A stored 0 is read as "not yet set", so a computed delta of 0 is written back as
                // 0 and recomputed on the next call.
                if (dbDelta == 0)
                {
                    delta = (Instance.WorkDate.Werkmoment().Date - System.DateTime.Now.Date).Days;
                    sqlBase.ExecuteQuery($"update a2database set deltamaildagen={delta}", "", true);
                }
                else
                {
                    delta = dbDelta;
                }
            }

            return delta;
        }

        /// <summary>
        /// Builds the next message number from a template and the incode counter for
        /// 'ontvangenmail' in the work date's year. [&amp;jr] becomes the two-digit work year and
        /// [&amp;ontvangenmail] the next number: with laatste at 41,
        /// mail/[&amp;jr].[&amp;ontvangenmail] gives mail/YY.42 and newCode 42. The counter itself
        /// is not advanced here; ProcessReadEmail writes newCode back only after the message row is
        /// inserted.
        /// </summary>
        private string GetCode(string kenmerk, out int newCode, out int codeId)
        {
            string code = kenmerk;
            var result = Instance.WorkDate;
            code = code.Replace("[&jr]", result.ToString("yy"));

            var laatste = (sqlBase.RetrieveData($"SELECT codeid, laatste FROM incode WHERE codenaam = 'ontvangenmail' AND jaar = {Instance.WorkDate.Year} AND administratieid = 0","",true)).FirstOrDefault();

            // When this year has no counter yet, a row is inserted with codeid set to the current
            // maximum plus 1 and laatste set to 1. The new codeid is read back through OUTPUT, so
            // the first message of a year gets number 1.
            if (laatste == null)
            {
                codeId = sqlBase.RetrieveScalar<int>("insert into incode ( " +
                                              "[codeid]," +
                                              "[codenaam]" +
                                              ",[jaar]," +
                                              "[laatste]" +
                                              ",[codeformaat]" +
                                              ",[administratieid]" +

                                              ") output inserted.codeId values " +
                                              "(" +
                                              " (SELECT COALESCE (MAX(codeid), 0) + 1 FROM  incode ), " +
                                              $"'ontvangenmail', {Instance.WorkDate.Year}, 1, '', 0" +
                                              ")", 0,"", true);

                newCode = 1;
            }
            else
            {
                // laatste and codeid are cast directly to int, so both columns must hold integer
                // values.
                newCode = (int)(laatste["laatste"]) + 1;
                codeId = (int)(laatste["codeid"]);
            }

            code = code.Replace("[&ontvangenmail]", newCode.ToString());
            return code;
        }

        /// <summary>
        /// Stores one fetched message and returns 1 when done, -2 when it was classified as spam,
        /// and -1 when creating a new record failed. The order of steps matters. The tkbericht row
        /// must exist before attachments and roles refer to its berichtid. Roles must exist before
        /// the toestand update that joins tkberichtrol. The header from WriteMessageContent is
        /// built from tkberichtheaders for the stored row, so it comes last.
        /// </summary>
        public int ProcessReadEmail(int serverid, IMail mail, MailConfig mailConfig, string mailBox, string headerString, string uid, ImapFolderEnum mailFolder, object mailHandler, List<MailIdentifier> existingMessageIDs)
        {
            // Records the start time; the end time is appended and logged just before returning.
            string timing = $"{mailConfig.Account}: {DateTime.Now:HH:mm:ss.fff}";
            int status = 1;
            // Password for the account's VelravexId, used when content or attachments are written
            // into password-protected .2wk zip files.
            string password = utilities.GetPasswordXP(mailConfig.VelravexId);
            string source = "";

            string postbus = string.Empty;
            // The receiving mailbox is taken from a Delivered-To header, matched without regard to
            // case. Without that header, the account's user name is used. This postbus later
            // decides whether an alias role (5) is added.
            if (mail.Headers.AllKeys.Contains("delivered-to", StringComparer.InvariantCultureIgnoreCase))
            {
                string deliveredTo = mail.Headers.AllKeys.FirstOrDefault(k => k.ToLower() == "delivered-to");
                postbus = mail.Headers[deliveredTo];
            }

            if (String.IsNullOrEmpty(postbus))
            {
                postbus = mailConfig.User;
            }

            // The body is kept in quoted form here, and WriteMessageContent trims the surrounding
            // quote characters before parsing it as HTML. The archive system read next is the
            // dmxarchief row with statusid 11: 2 means the database, 1 means zip files, and
            // anything else means plain files.
            string message = mail.IsHtml ? mail.Html.Quote() : mail.Text.Quote();

            // Doorgeven van archief aan functie
            int archiveSystem = sqlBase.RetrieveScalar<int>("select archiefId from dmxarchief where statusid=11",0,"", true);
            string code = "";
            int mailId = 0;
            var spamObject = new SpamObject();
            int days = GetDaysDifference();
            StringBuilder sb = new System.Text.StringBuilder();
            // A message counts as already known when the caller's list holds the same Message-ID
            // with the same date shifted by days. Only then is tkbericht queried. If that query
            // finds no row, mailId stays 0 and code stays empty for the steps below.
            if (existingMessageIDs.Exists(x => x.MessageId == mail.MessageID && x.ImapDateTime == (mail.Date ?? DateTime.Now).AddDays(days)))
            {
                //Onderstaande werkt alleen als de mail ontvangen is via Imap Uid
                //Bericht dat een verzoek tot verwijderen negeren
                //Bepaal of bericht al eerder is opgeslagen
                source = "handle existing mail";
                var checkResult = CheckExistingMail(mail, mailConfig.MailAccountId, out string MessageId);
                if (checkResult.Count > 0)
                {
                    //Bericht is dus eerder opgehaald deze opnieuw niet ophalen
                    mailId = checkResult.First().GetAs<int>("berichtid");
                    var mailboxes = new List<MailBox>();
                    // For a re-fetched message, the existing row is reset with fresh values and
                    // its dmocr rows are removed, instead of a second record being created.
                    this.UpdateMail(mail, checkResult.First().GetAs<int>("berichtid"), mailBox, mailFolder, archiveSystem, password, message, headerString);
                    code = checkResult.First().GetAs<string>("kenmerk");
                    Logger.Trace("Existing: " + MessageId);
                    if (mail.Bcc.Count > 0)
                    {
                        mailboxes = mail.Bcc.Select(a => a.GetMailboxes()[0]).ToList();
                    }
                    else if ((mail.To.Count == 0 || mail.To[0].GetMailboxes().Count == 0 || string.IsNullOrEmpty(mail.To[0].GetMailboxes()[0].Address) || mail.To[0].GetMailboxes()[0].Address != postbus) && mail.Cc.Count == 0 && mail.Bcc.Count == 0)
                    {
                        mailboxes.Add(new MailBox(postbus));
                    }
                }
            }
            else
            {
                try
                {
                    var messageid = mail.MessageID;
                    // Reserves the next mail number. Any exception in this block returns -1 before
                    // attachments or roles are touched.
                    code = this.GetCode("mail/[&jr].[&ontvangenmail]", out int newCode, out int dmcodeId);
                    // An empty or whitespace subject is stored as --geen onderwerp--.
                    var mailSubject = (string.IsNullOrEmpty(mail.Subject?.Trim()) ? "--geen onderwerp--" : mail.Subject.Trim());
                    source = "Start process new Mail";
                    Logger.Trace("Mail " + code);
                    // Subjects longer than 250 characters are cut to their first 150 characters
                    // plus an ellipsis, so a 300-character subject is stored with 153 characters.
                    if (mailSubject.Length > 250)
                    {
                        mailSubject = mailSubject.Substring(0, 150) + "...";
                    }

                    int reactieOp = 0;
                    // If the message answers one that is already stored, that message's berichtid
                    // becomes reactieop. Otherwise reactieop stays 0 and the raw In-Reply-To value
                    // is kept in stuurinfo below.
                    if (!string.IsNullOrEmpty(mail.InReplyTo))
                    {
                        var reactieopId = sqlBase.RetrieveScalar<int>("Select berichtId from tkBericht where messageId = '" + mail.InReplyTo.Replace("'", "''") + "'",0,"", true);
                        if (reactieopId > 0)
                        {
                            reactieOp = reactieopId;
                        }
                    }
                    // Aantal attachments bepalen
                    string formatAttachCount = DetermineAttachmentCount(mail);

                    // Record in a1bericht onderdeel combinatiebericht plaatsen
                    sb.Clear();
                    sb.AppendLine("INSERT INTO tkbericht (kenmerk, inuit, toestand, inberichtid, berichtwijzeid, reactieop, onderwerp, door, datumtijd, op, attachments, messageid, stuurinfo, mailuid, mailaccountid, archiefId, mutatiedatum,signaalids, certificaat, uitimap) ");
                    sb.AppendLine("OUTPUT inserted.berichtid");
                    sb.AppendLine("VALUES (");
                    sb.AppendLine(code.Quote() + ",");
                    // Sets inuit to 5 for the Sent folder, 2 for Concept and 1 for everything
                    // else; UpdateMail uses the same mapping.
                    sb.AppendLine($"{mailFolder switch { ImapFolderEnum.Sent => 5, ImapFolderEnum.Concept => 2, _ => 1 }},");
                    // Sets toestand to 0 for Concept and to 1 for all other folders.
                    sb.AppendLine($"{(mailFolder == ImapFolderEnum.Concept ? 0 : 1)},");
                    // inberichtid is 2 for Sent and Concept mail and 1 for received mail. The 1 on
                    // the next line is berichtwijzeid, which GetMailsForAccount also filters on.
                    sb.AppendLine($"{(mailFolder == ImapFolderEnum.Sent || mailFolder == ImapFolderEnum.Concept ? 2 : 1)},");
                    sb.AppendLine("1,");
                    sb.AppendLine($"{reactieOp},");
                    sb.AppendLine("N" + mailSubject.Quote() + ",");
                    sb.AppendLine("0,");
                    // In a 2show database, datumtijd is the mail date moved by days and op is the
                    // work moment; otherwise both columns get the mail date.
                    if (Instance.DbIs2Show == 1)
                    {
                        Logger.Trace("2show mail ");
                        sb.AppendLine((mail.Date ?? DateTime.Now).AddDays(days).Quote(null, 1) + ",");
                        sb.AppendLine(Instance.WorkDate.Werkmoment().Quote(null, 1) + ",");
                    }
                    else
                    {
                        sb.AppendLine(mail.Date.Quote(null, 1) + ",");
                        sb.AppendLine(mail.Date.Quote(null, 1) + ",");
                    }

                    sb.AppendLine(formatAttachCount + ",");
                    sb.AppendLine(messageid.Quote() + ",");
                    // stuurinfo holds the In-Reply-To value only when no stored message matched
                    // it, so the reference is kept for later.
                    sb.AppendLine("'" + (reactieOp == 0 && !string.IsNullOrWhiteSpace(mail.InReplyTo) ? mail.InReplyTo.Replace("'", "''") : "") + "',");
                    sb.AppendLine(uid.Quote() + ",");
                    sb.AppendLine($"{mailConfig.MailAccountId}, ");
                    sb.AppendLine($"{archiveSystem}, ");
                    // Sets mutatiedatum to now, signaalids to empty and certificaat to Iedereen.
                    // uitimap gets the IMAP folder name passed in as mailBox.
                    sb.AppendLine(" getdate(),'','Iedereen' ");
                    sb.AppendLine(" , " + mailBox.Quote());
                    sb.AppendLine(")");


                    // OUTPUT inserted.berichtid makes RetrieveScalar return the new row's id.
                    mailId = sqlBase.RetrieveScalar<int>(sb.ToString(),0,"", true);
                    Logger.Trace($"Mail {mailId} aangemaakt");
                    // Writes the reserved number back to incode. The laatste < newCode guard stops
                    // the counter from moving backwards if another run already advanced it. For a
                    // year row created moments ago (laatste 1, newCode 1) the statement changes
                    // nothing.
                    sqlBase.ExecuteQuery(
                        $"update incode set laatste = {newCode} where jaar = {Instance.WorkDate.Year} and codeid = {dmcodeId} and laatste < {newCode}",
                        "",true);
                    source = "Mail record Created";
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, $"error processing Mail : {mail.MessageID} on {source}");
                    Logger.Trace(ex.Message);
                    Logger.Trace(ex.StackTrace);
                    return -1;
                }
            }

            //Process the Attachments and Inline-Images
            if (mail.Attachments.Count > 0)
            {
                // Attachments and inline images are handled only when the mail reports at least
                // one attachment. A single counter numbers them all, so inline images continue the
                // volgnummer sequence after the file attachments.
                int i = 0;
                // Non-visual parts and alternatives are stored as ordinary attachments with visual
                // 0.
                var attachments = mail.NonVisuals.Concat(mail.Alternatives);
                source = "has Attachments";
                Logger.Trace($" {mail.Attachments.Count} bijlage");
                foreach (MimeData dataAttachment in attachments)
                {
                    //Ittirate over the Attachemnts
                    i++;
                    SaveAttachment(dataAttachment, mail.Date ?? DateTime.Now, mailId, i, false, code, password);
                }

                source = "saved attachments";

                //Data is stored, update the references in the contents
                foreach (MimeData visual in mail.Visuals)
                {
                    // When message is exactly the two-character string '' and this visual is a
                    // text/html part, the part's bytes become the message instead of an
                    // attachment.
                    if (message == "''" && visual.ContentType.MimeType.Name == "text" && visual.ContentType.MimeSubtype.Name == "html")
                    {
                        //No Mail-Content, instead inlude the HTML visual
                        message = Encoding.Default.GetString(visual.Data);
                    }
                    else
                    {
                        i++;
                        string value = System.Convert.ToBase64String(visual.Data);
                        var attachId = SaveAttachment(visual, mail.Date ?? DateTime.Now, mailId, i, true, code, password);
                        // Each cid: reference in the body is replaced by an inline data URI that
                        // also carries a tag of mailId_attachId. For example, attachment 3 of
                        // message 812 gets tag=812_3. The stored HTML then shows the image without
                        // the original MIME parts.
                        message = message.Replace("cid:" + visual.ContentId, String.Format("data:{0};tag={1}_{2};base64,{3}", visual.ContentType, mailId, attachId, value));
                    }
                }
            }

            // DetermineRoles, called next, writes tkberichtrol rows for every address role. It
            // returns display names keyed To0, from0, reply0, cc0, bcc0, alias0 and so on. toName
            // and fromName are the joined lists stored later in aan and afzender.
            source = "check mailboxes";

            //werkmiddel het mailadres koppelen aan een relatie
            var adresses = DetermineRoles(mail, mailConfig, postbus, mailId, mailFolder, out string toName, out string fromName, out bool isKnownRelation);

            source = "analyse mail";
            // Runs the web form import when from0 matches. It needs the berichtid and roles
            // created above.
            AnalyseMail(mail, adresses, mailId, postbus);
            source = "check spam";
            // Mail from the Concept and Sent folders is never marked as spam; only other folders
            // go through the server spam checks.
            if (mailFolder == ImapFolderEnum.Concept || mailFolder == ImapFolderEnum.Sent)
            {
                spamObject.IsSpam = false;
            }
            else
            {
                spamObject = CheckServerSpam(mail, mailConfig);
            }


            var subject = (string.IsNullOrEmpty(mail.Subject?.Trim()) ? "--geen onderwerp--" : mail.Subject.Trim());
            // When the server marked spam but the result is not spam, the spam mark is removed
            // from the front of the subject before it is stored.
            if (spamObject.ServerSpam && !spamObject.IsSpam && subject.StartsWith(mailConfig.SpamMark, StringComparison.InvariantCultureIgnoreCase))
            {
                subject = subject.Remove(0, mailConfig.SpamMark.Length).Trim();
            }

            if (subject.Length > 250)
            {
                subject = subject.Substring(0, 150) + "...";
            }

            // Stores the final subject, sender and recipient names, and the spam rule number taken
            // from the spam result.
            sqlBase.ExecuteQuery($"UPDATE tkbericht SET onderwerp=N{subject.Quote()}, afzender=N{fromName.Quote()}, aan=N{toName.Quote()}, spamid={spamObject.SpamRule} WHERE berichtid={mailId}" , "", true);
            //In logboek plaatsen!
            sqlBase.ExecuteQuery(@$"UPDATE tkbericht SET toestand=99, klaardoor={serverid}, klaarop={DateTime.Now.AddDays(days).Quote(null, 1)}
                    FROM tkbericht
                    INNER JOIN tkberichtrol
                     on tkbericht.berichtid=tkberichtrol.berichtid
                    WHERE tkbericht.berichtid={mailId}
                    AND ISNULL(klaardoor,0) = 0
                    AND ((rolid <> 2 AND inuit = 2 AND statusid = 15) OR (inuit = 1 and statusid = 2))", "", true);

            if (spamObject.IsSpam)
            {
                // Spam sets toestand to 8. This runs after the update above, so a spam message
                // ends with 8 even if it was just set to 99.
                sqlBase.ExecuteQuery($"UPDATE tkbericht SET toestand=8 WHERE berichtid={mailId}" , "", true);
            }

            Logger.Trace((spamObject.IsSpam ? "wel" : "geen") + " spam");

            //check if Mail is Bounce
            int reactieOpBerichtId = CheckBounce(mail);
            if (reactieOpBerichtId != -1)
            {
                sqlBase.ExecuteQuery($"UPDATE tkbericht SET reactieop={reactieOpBerichtId} WHERE berichtid={mailId}","", true);
                sqlBase.ExecuteQuery($"UPDATE tkbericht SET toestand=4 WHERE berichtid={reactieOpBerichtId}","", true);
            }
            else
            {
                //check if Mail is Re:
                if (mail.IsReply)
                {
                    // For a reply, reactieop becomes the first stored message with the In-Reply-To
                    // id; the subquery yields null when nothing matches.
                    string inreplyto = mail.Headers["In-Reply-To"];
                    string reference = mail.InReplyTo;
                    sqlBase.ExecuteQuery($"UPDATE tkbericht set reactieop=(SELECT top 1 berichtid FROM tkbericht WHERE messageid={reference.Quote()}) WHERE berichtid={mailId}","", true);
                }
            }

            source = "Create header";

            // Prepends the header table, saves the content in the current archive and queues OCR.
            // It uses message after the cid: references were replaced.
            WriteMessageContent(mail, headerString, password, message, archiveSystem, code, mailId);

            // Spam turns the status into -2; otherwise the 1 set at the start is returned.
            status = spamObject.IsSpam ? -2 : status;
            timing += $" --> {DateTime.Now:HH:mm:ss.fff}";
            Logger.Trace(timing);
            return status;
        }

        /// <summary>
        /// Compares the first two digits of a2database.databaseversie with minimalVersion. For
        /// example, a stored value of 2318 yields 23, which passes the default of 22 but not the 25
        /// that AnalyseMail sets.
        /// </summary>
        private bool CheckVersion()
        {
            var version = sqlBase.RetrieveScalar<int>("Select databaseversie from a2database", 0,"", true).ToString().Substring(0, 2);
            if (int.Parse(version) < minimalVersion)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Imports web form submissions when four conditions hold: the first sender name contains
        /// Squarespace, Instance.Within2work is 1, CheckVersion passes at 25, and an inwebformulier
        /// row has this exact subject. The form fields are then parsed from the HTML body and the
        /// form's insertscipt is run with those values. Each downloaded upload is then attached to
        /// the message as a tkattachment row.
        /// </summary>
        private void AnalyseMail(IMail mail, Dictionary<string, object> addresses, int berichtId, string postbus)
        {
            if (addresses.GetAs<string>("from0").Contains("Squarespace", StringComparison.OrdinalIgnoreCase))
            {
                //Squarespacesamenwerken met milestones bij formules
                var oldVersion = this.minimalVersion;
                // Temporarily raised so that CheckVersion demands at least 25; the old value is
                // restored from oldVersion when the branch ends.
                minimalVersion = 25;
                if (Instance.Within2work == 1 && CheckVersion())
                {
                    var webForm = sqlBase.RetrieveData("select * from inwebformulier where onderwerp = " + mail.Subject.Quote(), "", true)?.FirstOrDefault();
                    if (webForm != null)
                    {
                        Debugger.Break();
                        //Haal de gegevens uit de formmail
                        var mailFormData = this.AnalyseHtml(mail.GetBodyAsHtml());
                        // The parsed fields get berichtid added, so insertscipt can refer to the
                        // stored message through ReplaceVariables.
                        mailFormData.Extend2Works(false);
                        mailFormData.Set("berichtid", berichtId, false);

                        var path = GetMailPath(DateTime.Now);
                        var attachebsPath = Path.Combine(Instance.SystemDictionary.GetAs<string>("berichten"), path);
                        var cnt = 0;
                        var insertScript = webForm.GetAs<string>("insertscipt");
                       
                        insertScript = insertScript.ReplaceVariables(mailFormData);
                        sqlBase.ExecuteQuery(insertScript,out _, "", true);
                        //koppel de bijlagen indien afgemaakt
                        foreach (var att in mailFormData.Where(x => x.Key.StartsWith("attachment#", StringComparison.OrdinalIgnoreCase)))
                        {
                            // Keys Attachment#0, Attachment#1 and so on come from AnalyseHtml,
                            // matched without regard to case. The stored name is
                            // berichtId_cnt_file, so cv.pdf on message 812 becomes 812_0_cv.pdf.
                            var attName = $"{berichtId}_{cnt}_{att.Value}";
                            File.Move(Path.Combine(attachebsPath, att.Value.ToString()), Path.Combine(path, attName));
                            var insertSql = new StringBuilder();
                            insertSql.Clear();
                            insertSql.AppendLine("INSERT INTO tkattachment (attachmentid, berichtid, volgnummer, contenttype, id, naam, contentid, encoding, attachment, visual, ocr, crc, statusid)");
                            insertSql.AppendLine("VALUES({10},");
                            insertSql.AppendLine("{0},");
                            insertSql.AppendLine("{1},");
                            insertSql.AppendLine("{2},");
                            insertSql.AppendLine("{3},");
                            insertSql.AppendLine("{4},");
                            insertSql.AppendLine("{5},");
                            insertSql.AppendLine("{6},");
                            insertSql.AppendLine("{7},");
                            insertSql.AppendLine("{8},");
                            insertSql.AppendLine("{9},");
                            insertSql.AppendLine("{11},");
                            insertSql.AppendLine("0)");
                            var attId = sqlBase.GetPrimaryKey("tkattachment");
                            // String.Format fills the placeholders by index. {10} is the new
                            // attachmentid and {0} the berichtid; the remaining arguments follow
                            // the column list in order.
                            var sql = String.Format(insertSql.ToString(), berichtId, cnt, "file",  0, attName.Quote(), "null", "file", null, "0", "", attId, "null");
                            var result = sqlBase.ExecuteQuery(sql, out string error, "", true);
                        }

                    }
                }
                minimalVersion = oldVersion;
            }
        }

        /// <summary>
        /// Reads the body of a form mail. Every &lt;p&gt; that holds a &lt;b&gt; label and a
        /// &lt;span&gt; value becomes one entry. The label is trimmed of colons, spaces and line
        /// breaks and lower-cased, so &lt;b&gt;Subject:&lt;/b&gt;&lt;span&gt;Offer&lt;/span&gt;
        /// yields subject = Offer. Spans with links instead trigger a browser download into the
        /// mail folder, and each file found there afterwards is added as Attachment#n. Exceptions
        /// are logged and the entries gathered so far are returned.
        /// </summary>
        private Dictionary<string,object> AnalyseHtml(string mailBody)
        {
            string url = "https://login.squarespace.com";
            var path = GetMailPath(DateTime.Now);
            var attachbsPath = Path.Combine(Instance.SystemDictionary.GetAs<string>("berichten"), path);

            var mailHtmlContent = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var downloadUrls = new Dictionary<string, object>();
            int cnt = 0;
            try
            {
                var html = new HtmlDocument();
                html.LoadHtml(mailBody);

                // Iterate over paragraphs
                var paragraphs = html.DocumentNode.SelectNodes("//p");
                // SelectNodes returns null when the body has no <p>. The foreach then throws, and
                // the catch returns an empty dictionary.
                foreach (var p in paragraphs)
                {
                    // Find <b> tag (label) and <span> tag (content)
                    var boldTag = p.SelectSingleNode("./b");
                    var spanTag = p.SelectSingleNode("./span");

                    if (boldTag == null || spanTag == null)
                        continue;

                    string label = boldTag.InnerText.Trim(new[] { ':', ' ', '\n', '\r' }).ToLower();

                    // Look for <a> within <span> or treat the <span> content as text
                    var aTag = spanTag.SelectNodes(".//a");
                    if (aTag != null)
                    {
                        foreach (var t in aTag)
                        {

                            var href = t.GetAttributeValue("href", "");
                            string content = t.InnerText.Trim();

                            // The link text is the key, so when two links share the same text only
                            // the first href is kept.
                            if (!String.IsNullOrEmpty(href) && !downloadUrls.ContainsKey(content))
                                downloadUrls.Add(content, href);                            
                        }
                        if (downloadUrls.Count > 0)
                        { 
                         // Downloads every URL collected so far into attachbsPath through a
                         // browser login. The return value is not used; the files present on disk
                         // decide what is recorded.
                         var status = DownloadFromSquarespaceAsync(url, "<SQUARESPACE_USERNAME>", "<SQUARESPACE_PASSWORD>", downloadUrls, attachbsPath);
                            // Keys containing path separators or other invalid file name
                            // characters, as well as . and .., are skipped.
                            foreach(var downloadedFile in downloadUrls)
                                if (!IsPlainFileName(downloadedFile.Key))
                                    continue;
                                else if (File.Exists(Path.Combine(attachbsPath, downloadedFile.Key)))
                                            mailHtmlContent.Add($"Attachment#{cnt++}", downloadedFile.Key);
                                else if (File.Exists(Path.Combine(attachbsPath, downloadedFile.Key.Replace(' ', '+'))))
                                {
                                    // A file saved with + in place of each space is renamed to the
                                    // link text before it is recorded.
                                    File.Move(Path.Combine(attachbsPath, downloadedFile.Key.Replace(' ', '+')), Path.Combine(attachbsPath, downloadedFile.Key));
                                    mailHtmlContent.Add($"Attachment#{cnt++}", downloadedFile.Key);
                                }
                        }
                    }
                    else
                    {
                        string content = spanTag.InnerText.Trim();
                        // A repeated label overwrites the earlier value.
                        mailHtmlContent[label] = content;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            return mailHtmlContent;
        }


        /// <summary>
        /// True for a non-empty name with no invalid file name characters that is not . or ..;
        /// report.pdf passes, while a/b.pdf and .. fail.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name != "." && name != "..";
        }

        /// <summary>
        /// Drives headless Chrome through Selenium, with downloads going straight to savePath
        /// without a prompt. It logs in on url with the given credentials and then opens each
        /// download URL so the browser saves the file. The waits are fixed sleeps: 2 s after
        /// loading, 5 s after login and 5 s after the last URL. It returns true whenever no
        /// exception is thrown, and despite its name it runs synchronously.
        /// </summary>
        public bool DownloadFromSquarespaceAsync(string url, string username, string password, Dictionary<string, object> downloadUrl, string savePath)
        {
            // Setup ChromeOptions for headless download
            var options = new ChromeOptions();
            options.AddArgument("--headless=new");
            options.AddUserProfilePreference("download.default_directory", savePath);
            options.AddUserProfilePreference("download.prompt_for_download", false);
            options.AddUserProfilePreference("download.directory_upgrade", true);
            options.AddUserProfilePreference("safebrowsing.enabled", true);

            // The using block disposes the driver, which closes the browser, even when a step
            // throws.
            using (var driver = new ChromeDriver(options))
            {
                // Navigate to the login page
                driver.Navigate().GoToUrl(url);
                Thread.Sleep(2000);

                // Perform login
                driver.FindElement(By.Name("email")).SendKeys(username);
                // The login form is located by fields named email and password and a submit
                // button; a page without them makes FindElement throw.
                driver.FindElement(By.Name("password")).SendKeys(password);
                driver.FindElement(By.CssSelector("button[type='submit']")).Click();
                Thread.Sleep(5000); // Wait for login to complete

                // Navigate to the download link
                foreach (var durl in downloadUrl.Values)
                {
                    driver.Navigate().GoToUrl(durl.ToString());          
                 }
                Thread.Sleep(5000);
                
                return true;
            }
        }
        /// <summary>
        /// Records every address role of the message through SaveIncomingMailRol and collects the
        /// display names. The role ids are 1 To, 2 From, 6 Reply-To, 3 Cc, 4 Bcc and 5 the
        /// receiving postbus. isKnownRelation reflects only the From addresses.
        /// </summary>
        private Dictionary<string, object> DetermineRoles(IMail mail, MailConfig mailConfig, string postbus, int berichtId, ImapFolderEnum mailFolder, out string toName, out string fromName, out bool isKnownRelation)
        {
            // Only To entries that resolve to at least one mailbox are used, and only the first
            // mailbox of each.
            var address = mail.To.Where(x => x.GetMailboxes().Count > 0).Select(a => a.GetMailboxes()[0]).ToList();
            var adressen = new Dictionary<string, object>();
            int i = 0;
            Logger.Trace($"to: {address.Count}");
            // toName is split on commas into To0, To1 and so on, so a display name containing a
            // comma spreads over two keys.
            toName = SaveIncomingMailRol(mailConfig.CompanyId, berichtId, 1, address, out bool f,null);
            
            i = 0;
            foreach (var s in toName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                adressen.Set($"To{i++}", s, false);
            }

            fromName = SaveIncomingMailRol(mailConfig.CompanyId, berichtId, 2, mail.From, out isKnownRelation,null);
            i = 0;
            foreach (var s in fromName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                adressen.Set($"from{i++}", s, false);
            }

            //reply-to
            var retourAdres = mail.ReplyTo.Where(x => x.GetMailboxes().Count > 0).Select(a => a.GetMailboxes()[0]).ToList();
            // Reply-To addresses equal to a From address are dropped, so role 6 holds only a
            // different answer address.
            retourAdres.RemoveAll(x => mail.From.Any(y => y.Address == x.Address));
            var retourNames = SaveIncomingMailRol(mailConfig.CompanyId, berichtId, 6, retourAdres, out f,null);
            i = 0;
            foreach (var s in retourNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                adressen.Set($"reply{i++}", s, false);
            }
            
            address = mail.Cc.Select(a => a.GetMailboxes()[0]).ToList();
            Logger.Trace($"cc: {address.Count}");
            var ccAddresses = SaveIncomingMailRol(mailConfig.CompanyId, berichtId, 3, address, out f,null);
            i = 0;
            foreach (var s in ccAddresses.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                adressen.Set($"cc{i++}", s, false);
            }


            // address is reused. It is cleared so that, when there is no Bcc, an empty list is
            // passed and no bcc rows are written.
            address.Clear();
            if (mail.Bcc.Count > 0)
            {
                address = mail.Bcc.Select(a => a.GetMailboxes()[0]).ToList();
                Logger.Trace($"bcc: {address.Count}");
            }

            var bccAddresses = SaveIncomingMailRol(mailConfig.CompanyId, berichtId, 4, address, out f,null);
            i = 0;
            foreach (var s in bccAddresses.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                adressen.Set($"bcc{i++}", s, false);
            }

            // With no To names, aan falls back to the Cc names, and with no Cc names to the Bcc
            // names.
            if (string.IsNullOrEmpty(toName))
            {
                toName = !string.IsNullOrEmpty(ccAddresses) ? ccAddresses : bccAddresses;
            }

            address.Clear();
            // Received mail that has no Cc or Bcc, and whose first To entry is not the postbus,
            // gets the postbus stored as role 5. A message delivered through an alias therefore
            // still shows which mailbox received it.
            if (mailFolder != ImapFolderEnum.Concept && mailFolder != ImapFolderEnum.Sent && ((mail.To.Count == 0 || string.IsNullOrEmpty(mail.To[0].GetMailboxes().FirstOrDefault()?.Address) || (mail.To[0].GetMailboxes().FirstOrDefault()?.Address ?? "") != postbus) && mail.Cc.Count == 0 && mail.Bcc.Count == 0))
            {
                address.Add(new MailBox(postbus));
            }

            var mailAddresses = SaveIncomingMailRol(mailConfig.CompanyId, berichtId, 5, address, out f,null);
            i = 0;
            foreach (var s in mailAddresses.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                adressen.Set($"alias{i++}", s, false);
            }

            return adressen;
        }
        /// <summary>
        /// Finishes the stored body and saves it. The quote characters added by Quote are trimmed,
        /// the HTML is parsed and the body element is found. OCR text is taken before the header is
        /// added, so header labels do not enter the search text. The header table is then
        /// prepended, the result goes to SaveContent, and the bericht2ocr stored procedure runs; a
        /// failure there is only logged as a warning.
        /// </summary>
        private void WriteMessageContent(IMail mail, string headerString, string password, string message,  int archiveSystem, string kenmerk, int berichtId)
        {
            string completeContent = string.Empty;
            string header = CreateHeader(berichtId);
            string content = message.Trim(new char[] { '\''});
            var html = new HtmlDocument();
            html.LoadHtml(content);

            // Looks for body directly under the document, then under an html element, and falls
            // back to the whole document for fragments that have neither.
            var body = html.DocumentNode.SelectSingleNode("body");
            if (body == null)
            {
                if (html.DocumentNode.ChildNodes.Any(x => x.Name == "html"))
                {
                    body = html.DocumentNode.ChildNodes["html"];
                    if (body.ChildNodes.Any(x => x.Name == "body"))
                    {
                        body = body.ChildNodes["body"];
                    }
                }
                else
                {
                    body = html.DocumentNode;
                }
            }
            string ocr = ExtractContent(html.DocumentNode.InnerText);
            body.InnerHtml = header + body.InnerHtml;
            // The saved document is read back with Encoding.Default, the same encoding SaveContent
            // uses when it writes files.
            using (MemoryStream stream = new MemoryStream())
            {
                html.Save(stream);
                stream.Seek(0, SeekOrigin.Begin);
                StreamReader reader = new StreamReader(stream, Encoding.Default);
                completeContent = reader.ReadToEnd();
            }

            Logger.Trace("save Content");
            SaveContent(mail, completeContent, ocr, archiveSystem, password , berichtId, headerString, kenmerk);
            try
            {
                string error = string.Empty;
                List<System.Data.SqlClient.SqlParameter> parameters = new List<System.Data.SqlClient.SqlParameter> { new System.Data.SqlClient.SqlParameter("@berichtid", berichtId) };
                sqlBase.ExecuteStoredProcedure("bericht2ocr",parameters, out error, "WriteMessageContent", false);
                Logger.Trace($"bericht2ocr {berichtId}");

            }
            catch (Exception ex)
            {
                Logger.Trace($"bericht2ocr niet uitgevoerd");
                Logger.Trace(Logger.FormatException(ex));
                Logger.Warn("Bericht2ocr in ccord parer werkt niet");
            }
        }

        /// <summary>
        /// Counts non-visual parts and alternatives and returns the number as SQL text, or the
        /// literal null when there are none. For example, two non-visuals and one alternative give
        /// "3".
        /// </summary>
        private static string DetermineAttachmentCount(IMail mail)
        {
            int attachCount = mail.NonVisuals.Count + mail.Alternatives.Count;
            if (mail.Visuals.Count > 0)
                mail.Visuals.Select(n => { if (n.SafeFileName.EndsWith(".gif", StringComparison.OrdinalIgnoreCase) || n.SafeFileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase)) { return attachCount--; } return 0; });
            var formatAttachCount = (attachCount == 0 ? "null" : attachCount.ToString());
            return formatAttachCount;
        }

        /// <summary>
        /// Resets an existing tkbericht row for a message fetched again. The date, the folder-based
        /// inuit, inberichtid and toestand, the subject, the attachment count, the archive and
        /// uitimap are rewritten. Processing fields such as klaardoor, klaarop, spamid, ocr,
        /// afzender and aan are cleared for the rest of ProcessReadEmail to fill. The letter v is
        /// removed from signaalids and the message's dmocr rows are deleted. Outside 2show the day
        /// offset is 0, so datumtijd becomes the mail date itself.
        /// </summary>
        private void UpdateMail(IMail mail, int berichtId, string mailBox, ImapFolderEnum mailFolder, int archiveSystem, string password, string message, string headerString)
        {

            // Record in a1bericht onderdeel combinatiebericht plaatsen
            var days = this.GetDaysDifference();
            var kenmerk = sqlBase.RetrieveScalar<string>($"select kenmerk from tkbericht where berichtid = {berichtId}",null,"", true);
            var subject = (string.IsNullOrEmpty(mail.Subject?.Trim()) ? "--geen onderwerp--" : mail.Subject.Trim());
            if (subject.Length > 250)
            {
                subject = subject.Substring(0, 150) + "...";
            }
            // Aantal attachments bepalen
            string formatAttachCount = DetermineAttachmentCount(mail);

            // Record in a1bericht onderdeel combinatiebericht plaatsen
            var sql = $@"UPDATE [dbo].[tkbericht]
                SET [datumtijd] = {(mail.Date ?? DateTime.Now).AddDays(days).Quote(null, 1)}
                    ,[inuit] = {mailFolder switch { ImapFolderEnum.Sent => 5, ImapFolderEnum.Concept => 2, _ => 1 }}
                    ,[inberichtid] = {((mailFolder == ImapFolderEnum.Concept || mailFolder == ImapFolderEnum.Sent) ? 2 : 1)}
                    ,[onderwerp] = {subject.Quote()}
                    ,[toestand] = {(mailFolder == ImapFolderEnum.Concept ? 0 : 1)}
                    ,[op] = {Instance.WorkDate.Werkmoment().Quote(null, 1)}
                    ,[attachments] = {formatAttachCount}
                    ,[stuurinfo] = ''
                    ,[klaardoor] = null
                    ,[klaarop] = null
                    ,[spamid] = null
                    ,[ocr] = null
                    ,[signaalids] = replace( signaalids, 'v', '')
                    ,[afzender] = null
                    ,[aan] = null
                    ,[archiefid] = {archiveSystem}
                    ,[certificaat] = 'iedereen'
                    ,[mutatiedatum] = getdate()
                    ,[formulierversie] = null
                    ,[crc] = null
                    ,[uitimap] = {mailBox.Quote()} 
                    WHERE berichtid = {berichtId}";
            sqlBase.ExecuteQuery(sql, "", true);
            sqlBase.ExecuteQuery($"delete from dmocr where berichtid = {berichtId}", "", true);
        }

        /// <summary>
        /// Checks signals set before the mail arrived, in a fixed order, and stops at the first one
        /// that fires. A subject for which ContainsChinese is true gives rule -4. Otherwise an
        /// X-Spam-Flag header containing yes gives -2. Otherwise a subject starting with the
        /// account's SpamMark gives -3. Every hit sets both IsSpam and ServerSpam.
        /// </summary>
        private SpamObject CheckServerSpam(IMail mail, MailConfig mailConfig)
        {
            SpamObject spamObject = new SpamObject();
            if (mail.Subject?.ContainsChinese() == true)
            {
                spamObject.SpamRule = -4;
                spamObject.IsSpam = true;
                spamObject.ServerSpam = true;
            }

            if (!spamObject.IsSpam && mail.Headers.AllKeys.Contains("x-spam-flag", StringComparer.OrdinalIgnoreCase))
            {
                var flagHeader = mail.Headers.AllKeys.FirstOrDefault(k => k.ToLower() == "x-spam-flag");
                List<string> flags = mail.Headers.GetValues(flagHeader);
                // All values of the header are checked without regard to case. A header present
                // without yes leaves IsSpam false and sets SpamRule to 0.
                spamObject.IsSpam = flags.Contains("yes", StringComparer.InvariantCultureIgnoreCase);
                spamObject.ServerSpam = spamObject.IsSpam;
                spamObject.SpamRule = spamObject.IsSpam ? -2 : 0;
            }

            // An empty SpamMark is skipped, because every subject would start with it.
            if (!spamObject.IsSpam && !string.IsNullOrEmpty(mailConfig.SpamMark) && mail.Subject?.Trim()?.StartsWith(mailConfig.SpamMark, StringComparison.OrdinalIgnoreCase) == true)
            {
                spamObject.SpamRule = -3;
                spamObject.IsSpam = true;
                spamObject.ServerSpam = true;
            }

            return spamObject;
        }
        /// <summary>
        /// Makes the full spam decision for received mail. A Reply-To whose main domain differs
        /// from a From domain gives -5. Recipients that neither include the postbus nor match an
        /// alias of that account give SpamRule.UNKNOWN. Otherwise the first matching spam rule
        /// decides. Mail from a known relation is never spam, and a spam verdict is cancelled when
        /// a ham rule matches; that rule's id is kept in HamRule.
        /// </summary>
        private SpamObject CheckSpam(IMail mail, string postbus, bool isKnownRelation)
        {
            SpamObject spamObject = new SpamObject();
            if (!spamObject.IsSpam)
            {
                List<MailBox> adr;
                List<string> adressenList = new List<string>();
                adr = mail.To.Where(x => x.GetMailboxes().Count > 0).Select(m => m.GetMailboxes()[0]).ToList();
                if (adr.Count > 0)
                {
                    adressenList.AddRange(adr.Select(b => b.Address));
                }

                adr = mail.Cc.Where(x => x.GetMailboxes().Count > 0).Select(m => m.GetMailboxes()[0]).ToList();
                if (adr.Count > 0)
                {
                    adressenList.AddRange(adr.Select(b => b.Address));
                }

                adr = mail.Bcc.Where(x => x.GetMailboxes().Count > 0).Select(m => m.GetMailboxes()[0]).ToList();
                if (adr.Count > 0)
                {
                    adressenList.AddRange(adr.Select(b => b.Address));
                }

                adr = mail.ReplyTo.Where(x => x.GetMailboxes().Count > 0).Select(m => m.GetMailboxes()[0]).ToList();
                if (adr.Count > 0)
                {
                    List<MailBox> fromBoxes = mail.From.ToList();
                    if (adr.Exists(x => fromBoxes.Exists(y => y.DomainPart == null || !this.GetMainDomain(y.DomainPart).EndsWith( this.GetMainDomain(x.DomainPart)))))
                    {
                        spamObject.SpamRule = -5;
                        spamObject.IsSpam = true;
                    }
                }

                if (adressenList.Count > 0 && !adressenList.Contains(postbus, StringComparer.OrdinalIgnoreCase))
                {
                    string filter = "WHERE isnull(aliassen,'') like '%" + string.Join("%' OR isnull(aliassen,'') like '%", adressenList.Select(a => (a ?? "").Replace("'", "''"))) + "%' AND account=" + postbus.Quote();
                    if (!sqlBase.HasRecords("SELECT mailaccountid from ilmailaccount " + filter))
                    {
                        spamObject.SpamRule = SpamRule.UNKNOWN;
                        spamObject.IsSpam = true;
                    }
                }
            }

            if (!spamObject.IsSpam)
            {
                spamObject.SpamRule = RecognizedByXpSpamFilter(0, mail);
                spamObject.IsSpam = spamObject.SpamRule != SpamRule.OK;
            }

            if (isKnownRelation && spamObject.IsSpam)
            {
                spamObject.IsSpam = false;

            }

            if (spamObject.IsSpam)
            {
                spamObject.HamRule = RecognizedByXpSpamFilter(1, mail);
                // HamRule 0 means no ham rule matched, so the mail stays spam.
                spamObject.IsSpam = spamObject.HamRule == 0;
            }

            return spamObject;
        }

        /// <summary>
        /// Keeps the last two dot-separated labels, so mail.shop.example.com becomes example.com; a
        /// name without a dot is returned unchanged.
        /// </summary>
        private string GetMainDomain(string domain)
        {    
            var parts = domain.Split(new char[] { '.' });
            int c = parts.Count();
            if (c > 1)
            {
                domain = $"{parts[c-2]}.{parts[c-1]}";
            }
            return domain;
        }

        /// <summary>
        /// Builds the HTML table shown above a stored message from the non-empty rows of
        /// tkberichtheaders, ordered by vo. Each row gets one cell per column, with colspan 1 for
        /// the first cell and colspan 2 for the second. The table is wrapped in &lt;!--header--&gt;
        /// and &lt;!--/header--&gt; markers, which GetMailsForAccount uses to cut it out again
        /// before sending.
        /// </summary>
        private string CreateHeader(int berichtId)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "breedte", "100" },
                { "gtlt", "true" },
                { "stijl", "background-color:white;font-size:10pt;font-family:Ubuntu;" },
                {"tabelstijl", "background-color:white;" }
            };
            string tabelstijl = string.Empty;
            // The table gets the stijl style and a width from breedte, giving
            // style='background-color:white;…' width=100%.
            if (parameters.ContainsKey("tabelstijl"))
                tabelstijl = " style='" + parameters["stijl"] + "'";
            if (parameters.ContainsKey("breedte"))
                tabelstijl += " width=" + parameters["breedte"] + "%";

            List<Dictionary<string, object>> rows = sqlBase.RetrieveData($"select rubriek, inhoud from tkberichtheaders({berichtId}) where inhoud > '' order by vo","", true);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!--header--><table id='zworkmessageheader' border=0 cellspacing=2 " + tabelstijl + ">");
            foreach (var row in rows)
            {
                sb.Append("<tr>");
                int spanning = 1;
                foreach (var r in row)
                {
                    sb.Append($"<td style='{parameters["stijl"]}' colspan={spanning++}>{r.Value}&nbsp;</td>");
                }

                sb.AppendLine("</tr>");
            }

            sb.AppendLine("<tr><td colspan=3><hr></td></tr></table><!--/header-->");
            return sb.ToString();
        }
        /// <summary>
        /// Rebuilds the OCR text of mails that already have one. The settings' where value is
        /// appended as SQL text after the ocr condition, so it must be empty or start with AND.
        /// Content is fetched through Utilities, reduced with ExtractContent and stored, with
        /// progress reported every 50 successes; for example, 50 of 120 reports 41 percent. Every
        /// mail is queued to bericht2ocr whatever the outcome, and empty content counts as skipped
        /// in the summary.
        /// </summary>
        public string ExtractOcr(int taskId, string settings, string password, Action<int?, string, int, string> updateQueueStatus)
        {
            var valueParameters = settings.ToValueDictionary(false, true);
            var whereClause = valueParameters.GetAs<string>("where");
            var ocrMails = sqlBase.RetrieveData(
                "select * from tkBericht b join tkberichtContent c on b.berichtid = c.berichtid " +
                " where isnull( b.ocr, '') <> '' " + whereClause,"", true);

            var maxValue = ocrMails.Count;
            int cntValue = 0;
            int cntFouten = 0;
            int overgeslagen = 0;

            updateQueueStatus?.Invoke(taskId, "Gestart", 0, "queue");

            foreach (var mail in ocrMails)
            {
                var error = string.Empty;
                var berichtId = mail.GetAs<int>("berichtId");
                try
                {
                    var content = utilities.GetContent(berichtId, "", mail.GetAs<int>("archiefid"), password);
                    if (!String.IsNullOrEmpty(content))
                    {
                        string ocr = ExtractContent(content);
                        sqlBase.ExecuteQuery($"update tkbericht set ocr = N{ocr.Quote()} where berichtid = {berichtId}", "", true);
                        cntValue++;
                        if (cntValue % 50 == 0)
                        {
                            updateQueueStatus?.Invoke(taskId, "voortgang", (int)(cntValue * 100.0 / maxValue), "queue");
                            Logger.Info("{0} ocr's aangemaakt van de {1}", cntValue, maxValue);
                            Console.WriteLine("{0} ocr's aangemaakt van de {1}", cntValue, maxValue);
                        }
                    }
                    else
                    {
                        overgeslagen++;
                    }

                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    cntFouten++;
                }
                //Mail naar ocr queue
                var parameters = new List<System.Data.SqlClient.SqlParameter> { new System.Data.SqlClient.SqlParameter("@berichtid", berichtId) };
                this.sqlBase.ExecuteStoredProcedure("bericht2ocr", parameters, out error, "ExtractOcr", false);
            }
            return String.Format("{0} ocr's aangemaakt van de {1}, {2} zijn mislukt, {3} overgeslagen", cntValue, maxValue, cntFouten, overgeslagen);
        }
        /// <summary>
        /// Moves message content to the archive system named by naararchief in settings. The where
        /// value follows the join as SQL text, so it must be empty or start with WHERE. For each
        /// mail it saves the content into the new archive, updates archiefid and fills OCR when
        /// missing. It then deletes the old file when the source archive was not the database (2)
        /// and moves the attachments. Mails already in the target archive or without content count
        /// as skipped.
        /// </summary>
        public string ChangeMailArchive(int taskId, string settings, string password, Action<int?, string, int, string> updateQueueStatus)

        {
            var valueParameters = settings.ToValueDictionary(false, true);
            var naarArchiefId = valueParameters.GetAs<int>("naararchief");
            var whereClause = valueParameters.GetAs<string>("where");
            var mails = sqlBase.RetrieveData(
                "select * from tkBericht b join tkberichtContent c on b.berichtid = c.berichtid " + whereClause,"", true);
            var maxValue = mails.Count;
            int cntValue = 0;
            int cntFouten = 0;
            int overgeslagen = 0;
            updateQueueStatus.Invoke(taskId, "Gestart", 0, "queue");
            foreach (var mail in mails)
            {
                try
                {
                    //Mail content ophalen archiefdatabase is te ontdekken aan hand van de iddatabase
                    var berichtId = mail.GetAs<int>("berichtId");
                    if (mail.GetAs<int>("archiefId") != naarArchiefId)
                    {
                        //Origineel ophalen voor als hetschrijven fout gaat
                        string destfilepath = sqlBase.RetrieveScalar<string>($"SELECT inhoud FROM tkberichtcontent WHERE berichtid = {berichtId}", null,"", true);
                        var content = utilities.GetContent(berichtId, mail.GetAs<string>("archiefDatabase"), mail.GetAs<int>("archiefId"), password);
                        if (!String.IsNullOrEmpty(content))
                        {
                            //schrijven naar nieuw archief
                            var cntFilePath = this.SaveContent(berichtId, mail.GetAs<string>("Invoer"), content, naarArchiefId, password, mail.GetAs<string>("kenmerk"), mail.GetAs<DateTime>("datumtijd"));
                            sqlBase.ExecuteQuery($"update tkbericht set archiefid = {naarArchiefId} where berichtid = {berichtId}", "", true);

                            //bijwerken OCR
                            if (String.IsNullOrEmpty(mail.GetAs<string>("ocr")))
                            {
                                string ocr = ExtractContent(content);
                                sqlBase.ExecuteQuery($"update tkbericht set  ocr = N{ocr.Quote()} where berichtid = {berichtId}", "", true);
                            }

                            //oud bestand verwijderen
                            if (mail.GetAs<int>("archiefId") != 2)
                            {
                                var fullPath = destfilepath.ReplaceVariables(Instance.SystemDictionary);
                                if (File.Exists(fullPath))
                                    File.Delete(fullPath);
                            }

                            //verplaats ook de attachments
                            this.MoveAttachments(berichtId, naarArchiefId, password, mail.GetAs<string>("kenmerk"), cntFilePath);

                            cntValue++;
                            if (cntValue % 50 == 0)
                            {
                                // Convert.ToInt32 rounds, so 50 of 120 reports 42 percent here,
                                // one more than the truncation in ExtractOcr gives.
                                updateQueueStatus.Invoke(taskId, "voortgang", Convert.ToInt32(cntValue * 1.0 / maxValue * 100), "queue");
                                Logger.Info("{0} mails verplaatst van de {1}", cntValue, maxValue);
                                Console.WriteLine("{0} mail verplaatst van de {1}", cntValue, maxValue);
                            }
                        }
                        else
                        {
                            overgeslagen++;
                        }
                    }
                    else
                    {
                        overgeslagen++;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    cntFouten++;
                }
            }

            return String.Format("{0} mail verplaatst van de {1}, {2} mislukt, {3} overgeslagen", cntValue, maxValue, cntFouten, overgeslagen);
        }

        /// <summary>
        /// For each attachment of the message, Utilities determines its current archive type and
        /// path. Attachments already in toArchiveType are left alone. The others are read,
        /// rewritten into the new archive under location, and have their old file deleted unless
        /// they came from the database (2).
        /// </summary>
        private void MoveAttachments(int berichtId, int toArchiveType, string password, string kenmerk,  string location)
        {
            var results = sqlBase.RetrieveData($"Select * from tkAttachment where berichtid = {berichtId}", "", true);
            string destfilepath = "";
            foreach (var result in results)
            {
                var archiveType = utilities.GetAttachmentArchiveId(ref destfilepath, result);

                if (archiveType != toArchiveType)
                {
                    //oude attachment inlezen
                    string error = null;
                    var attachment = utilities.GetAttachment(result.GetAs<string>("attachment"), archiveType, password, ref error, "");

                    this.UpdateAttachment(result.GetAs<int>("attachmentId"), attachment, result.GetAs<string>("naam"), kenmerk, location, toArchiveType, password);
                    if (archiveType != 2)
                    {
                        //verwijder oud bestand
                        var fullPath = destfilepath.ReplaceVariables(Instance.SystemDictionary);
                        if (File.Exists(fullPath))
                            File.Delete(fullPath);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the bytes into archiveId through WriteAttachment, then points the tkattachment
        /// row at the new copy by updating contenttype, encoding and attachment.
        /// </summary>
        private void UpdateAttachment(int attachmentId, byte[] AttachmentContent, string fileName, string kenmerk, string location, int archiveId, string password)
        {

            //write 
            this.WriteAttachment(AttachmentContent, fileName, kenmerk, password, archiveId, location, out string contentData, out string encoding, out string contentType);

            StringBuilder insertUpdateSql = new StringBuilder();
            insertUpdateSql.AppendLine("update tkattachment set ");
            insertUpdateSql.AppendLine("contenttype = {0},");
            insertUpdateSql.AppendLine("encoding = {1},");
            insertUpdateSql.AppendLine("attachment = {2}");
            insertUpdateSql.AppendLine("where attachmentid = {3}");
            var sql = string.Format(insertUpdateSql.ToString()
                , contentType.Quote()
                , encoding.Quote()
                , contentData.Quote()
                , attachmentId);
            sqlBase.ExecuteQuery(sql, out _,"", true);

        }


        /// <summary>
        /// The search text stored in ocr starts with the sender's address and name and the cleaned
        /// subject, followed by the body text, so a search on the sender also finds the message.
        /// mail.From.First() requires at least one From address.
        /// </summary>
        private void SaveContent(IMail mail, string message, string plainText, int archiveSystem, string password, int berichtId, string headerString, string kenmerk)
        {
            plainText = " " + mail.From.First().Address + " " + mail.From.First().Name + " " + this.ExtractContent(mail.Subject) + " " + plainText;
            // Collapses blank lines in the raw header text and trims trailing line breaks and
            // spaces before it is stored in invoer.
            headerString = headerString.Replace("\r\n\r\n", "\r\n").TrimEnd(new char[] { '\r', '\n', ' ' });
            sqlBase.ExecuteQuery($"update tkbericht set ocr=N{plainText.Quote()} where berichtid={berichtId}","", true);
            this.SaveContent(berichtId, headerString, message, archiveSystem, password, kenmerk, mail.Date ?? DateTime.Now);
        }

        /// <summary>
        /// Resolves stored content to text. For archive 0, the [&amp;berichten] token is swapped
        /// for the configured folder, and the file text is returned when the file exists, otherwise
        /// the resolved path. For archive 1, the .2wk zip is opened with the account's password and
        /// its first entry is returned as base64. In every other case contents comes back
        /// unchanged, apart from the token swap once the account was found.
        /// </summary>
        public string GetMailContent(string contents, int archiefId, int mailAccountId, out string error)
        {
            error = string.Empty;
            if (archiefId == 0)
            {
                //eTask content stored at location
                contents = contents.Replace("[&berichten]", Instance.SystemDictionary.GetAs<string>("berichten"));
                if (File.Exists(contents))
                {
                    contents = File.ReadAllText(contents, Encoding.Default);
                }
            }
            else if (archiefId == 1)
            {
                //eTask content compacted
                var account = GetMailAccounts(out error, false, mailAccountId.ToString()).FirstOrDefault();

                if (String.IsNullOrEmpty(error))
                {
                    if (account is not null)
                    {
                        var password = utilities.GetPasswordXP(account.VelravexId);
                        contents = contents.Replace("[&berichten]", Instance.SystemDictionary.GetAs<string>("berichten"));
                        if (Path.GetExtension(contents) == ".2wk" && !String.IsNullOrEmpty(password))
                        {
                            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(contents))
                            {
                                zip.Password = password;
                                var zippedContent = zip.FirstOrDefault();
                                if (zippedContent is not null)
                                {
                                    string extension = Path.GetExtension(zippedContent.FileName).Replace(".", "");
                                    using (MemoryStream m = new MemoryStream())
                                    {
                                        zippedContent.Extract(m);
                                        contents = System.Convert.ToBase64String(m.ToArray());
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return contents;
        }
        /// <summary>
        /// Stores message content in one of three ways and returns the folder used. Archive 2
        /// writes the HTML into tkberichtcontent.inhoud. Archive 1 with a password writes it into a
        /// password-protected .2wk zip. Anything else, including archive 1 without a password,
        /// writes a plain .html file. An existing tkberichtcontent row is updated; otherwise one is
        /// inserted.
        /// </summary>
        private string SaveContent(int berichtId, string headerString, string message, int archiveSystem, string password, string kenmerk, DateTime mailDate)
        {
            StringBuilder sql = new System.Text.StringBuilder();
            // The folder is either the year-week folder of the mail date or the fixed 2show
            // folder, below the berichten root.
            var savePath = GetMailPath(mailDate);
            var location = Path.Combine(Instance.SystemDictionary.GetAs<string>("berichten"), savePath);
            Logger.Trace($" archief systeem {archiveSystem}");
            int cntContent = sqlBase.RetrieveScalar<int>($"Select count(*) from tkberichtcontent where berichtid = {berichtId}",0,"", true);
            Logger.Trace($"Berichtcontent {(cntContent == 0 ? "aanmaken" : "updaten")} {cntContent}");
            if (archiveSystem == 2)
            {
                sql.Clear();
                if (cntContent == 0)
                {
                    sql.Append("INSERT INTO tkberichtcontent (berichtid, invoer, inhoud) VALUES (");
                    sql.Append($"{berichtId},");
                    sql.Append("N" + headerString.Quote() + ",");
                    sql.Append("N" + message.Quote() + ")");
                }
                else
                {
                    sql.Append("update tkberichtcontent set ");
                    sql.Append(" invoer = N" + headerString.Quote() + ",");
                    sql.Append(" inhoud = N" + message.Quote());
                    sql.Append($" where berichtid = {berichtId}");
                }

                sqlBase.ExecuteQuery(sql.ToString(), "", true);
            }
            else if (archiveSystem == 1 && !String.IsNullOrEmpty(password))
            {
                string finalFileName = string.Join("_", kenmerk.Split(Path.GetInvalidFileNameChars()));
                if (!Directory.Exists(location))
                {
                    Logger.Trace($"folder aanmaken");
                    Directory.CreateDirectory(location);
                }

                var i = 0;
                // Picks a free file name from the kenmerk, with invalid characters and quotes
                // turned into _. For example, mail/YY.42 becomes mail_YY.42. If that .2wk file
                // already exists, the loop tries mail_YY.42_2, then mail_YY.42_3, and so on.
                do
                {
                    //check dubbele attachments
                    finalFileName = string.Join("_", kenmerk.Split(Path.GetInvalidFileNameChars()));
                    finalFileName = string.Join("_", finalFileName.Split("'"));
                    if (i++ > 0)
                    {
                        finalFileName += String.Format("_{0}", i);
                    }
                } while (File.Exists(Path.Combine(location, finalFileName + ".2wk")));

                Logger.Trace($"bestandsnaam: {finalFileName}.html");

                var fileNameForHtml = Path.Combine(location, finalFileName + ".2wk");
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                {
                    zip.Password = password;
                    // The zip holds a single entry named like the file with an .html extension,
                    // written with Encoding.Default.
                    zip.AddEntry(Path.GetFileName(finalFileName + ".html"), message, Encoding.Default);
                    zip.Save(fileNameForHtml);
                }

                sql.Clear();
                if (cntContent == 0)
                {
                    sql.Append("INSERT INTO tkberichtcontent (berichtid, invoer, inhoud) VALUES (");
                    sql.Append($"{berichtId},");
                    sql.Append("N" + headerString.Quote() + ",");
                    // The stored path has the berichten root replaced by [&berichten], so
                    // GetMailContent and Utilities can resolve it against the configured folder.
                    sql.Append((Path.Combine(location, finalFileName + ".2wk")).Replace(Instance.SystemDictionary.GetAs<string>("berichten"), "[&berichten]").Quote() + ")");
                }
                else
                {
                    sql.Append("update tkberichtcontent set ");
                    sql.Append(" invoer = N" + headerString.Quote() + ",");
                    sql.Append(" inhoud = N" + (Path.Combine(location, finalFileName + ".2wk")).Replace(Instance.SystemDictionary.GetAs<string>("berichten"), "[&berichten]").Quote());
                    sql.Append($" where berichtid = {berichtId}");
                }

                sqlBase.ExecuteQuery(sql.ToString(),"", true);
            }
            else
            {
                if (!Directory.Exists(location))
                {
                    Logger.Trace($"folder aanmaken");
                    Directory.CreateDirectory(location);
                }

                var i = 0;
                string finalFileName;
                do
                {
                    //check dubbele attachments
                    finalFileName = string.Join("_", kenmerk.Split(Path.GetInvalidFileNameChars()));
                    finalFileName = string.Join("_", finalFileName.Split("'"));
                    if (i++ > 0)
                    {
                        finalFileName += String.Format("_{0}", i);
                    }
                } while (File.Exists(Path.Combine(location, finalFileName + ".html")));

                Logger.Trace($"bestandsnaam: {finalFileName}.html");
                File.WriteAllText(Path.Combine(location, finalFileName + ".html"), message, Encoding.Default);
                sql.Clear();
                if (cntContent == 0)
                {
                    sql.Append("INSERT INTO tkberichtcontent (berichtid, invoer, inhoud) VALUES (");
                    sql.Append($"{berichtId},");
                    sql.Append("N" + headerString.Quote() + ",");
                    // The stored value is [&berichten] followed by the relative year-week folder
                    // and the file name, built from savePath rather than the full location.
                    sql.Append("'[&berichten]" + Path.Combine(savePath, finalFileName + ".html") + "')");
                }
                else
                {
                    sql.Append("update tkberichtcontent set ");
                    sql.Append(" invoer = N" + headerString.Quote() + ",");
                    sql.Append(" inhoud = N'[&berichten]" + Path.Combine(savePath, finalFileName + ".html") + "'");
                    sql.Append($" where berichtid = {berichtId}");
                }

                sqlBase.ExecuteQuery(sql.ToString(), "", true);
            }
            return location;
        }

        /// <summary>
        /// Turns text into the search string used by the OCR columns. Non-ASCII characters are
        /// dropped, whole-word spellings from dmSchrijfwijzen are replaced, and the text is
        /// lower-cased. It is split on spaces, line breaks, punctuation and the entities &amp;lt;,
        /// &amp;gt; and &amp;nbsp;, with stop words dropped when remove is true. Dates and numbers
        /// get an extra normalised form, duplicates are removed and the result is padded with
        /// spaces, so "Total due, total" becomes " total due ".
        /// </summary>
        private string ExtractContent(string message, bool remove = false)
        {
            string text;
            if (string.IsNullOrWhiteSpace(message))
            {
                return "";
            }

            text = RemoveExtendedCharacters(message) + " ";
            var schrijfwijzen = sqlBase.RetrieveData("select * from dmSchrijfwijzen", "", true);
            foreach (var row in schrijfwijzen)
            {
                // Only words with a space on both sides match; the trailing space added above lets
                // the last word match too.
                text = text.Replace(" " + row.GetAs<string>("schrijft") + " ", " " + row.GetAs<string>("inhoud") + " ");
            }

            //verwijderd dubbele voorkomens
            if (Instance.StopWords == null || !Instance.StopWords.Any())
            {
                // Stop words are loaded once into the shared Instance.StopWords and reused by
                // later calls.
                Instance.StopWords = sqlBase.RetrieveDataTable("select stopword from dmxstopwoorden", 40, "", true).ToList<string>("stopword");
            }

            var words = (text.ToLower().Split(new string[] { "&lt;", "&gt;", " ", "\r", "\n", "\t", "&nbsp;", ", ", ". ", ".\r\n", ";", ": ", "?", "!", "\"", "'" }, StringSplitOptions.RemoveEmptyEntries)
               .Select(s => s.Trim()).Where(w => !String.IsNullOrWhiteSpace(w) && (!remove || !Instance.StopWords.Contains(w)))).ToList();

            // Only non-empty transformed forms are added, so plain words contribute nothing extra.
            var transWords = words.Select(x => Transform(x)).ToList();
            words.AddRange(transWords.Where(x => !String.IsNullOrWhiteSpace(x)));
            //probeer alle getransformeerde data en gewone data toe te voegen

            text = String.Join(" ", words.DistinctBy(y => y));

            return " " + text + " ";
        }

        /// <summary>
        /// Removes every character above U+007F, so accented letters such as é disappear entirely
        /// rather than being replaced.
        /// </summary>
        public string RemoveExtendedCharacters(string input)
        {
            return Regex.Replace(input, @"[^\u0000-\u007F]+", String.Empty);
        }

        /// <summary>
        /// Produces an extra searchable form of a word. A parsable date becomes yyyyMMdd. A numeric
        /// token loses its commas and dots, so 1,250 becomes 1250 when IsNumeric accepts it and it
        /// does not parse as a date. Everything else yields an empty string.
        /// </summary>
        private string Transform(string source)
        {
            if (source.IsBlank())
            {
                return string.Empty;
            }

            if (DateTime.TryParse(source, out DateTime test))
            {
                return test.ToString("yyyyMMdd");
            }
            else if (source.IsNumeric())
            {
                return source.Replace(",", "").Replace(".", "");
            }
            else
            {
                if (source.IndexOf(".") > 0)
                {
                    source = source.ReplaceAll(".", "");
                }

                return "";
            }
        }

        /// <summary>
        /// Stores one MIME part as a tkattachment row and returns its attachmentid, or 0 when the
        /// part has no data or saving fails. The bytes are first written to the current archive by
        /// WriteAttachment, and search text is then extracted by file type. The row with the same
        /// file name on this message is updated, or a new one is inserted. For parts that are not
        /// ordinary files, the message's attachments count is lowered.
        /// </summary>
        private int SaveAttachment(MimeData attachment, DateTime mailDate, int berichtId, int volgnummer, bool isVisual, string kenmerk, string password)
        {
            //Ophalen max attachmentId
            if (attachment.Data.Length == 0) return 0;
            int visual = isVisual ? 1 : 0;
            int attachmentId = 0;
            int cntExcel = 0;
            int archiveSystem = sqlBase.RetrieveScalar<int>("select archiefId from dmxarchief where statusid=11",0,"", true);
            var savePath = GetMailPath(mailDate);
            StringBuilder sql = new StringBuilder();

            sql.Clear();
            sql.AppendLine("INSERT INTO tkattachment (attachmentid, berichtid, volgnummer, contenttype, id, naam, contentid, encoding, attachment, visual, ocr, crc, statusid)");
            sql.AppendLine("VALUES({10},");
            sql.AppendLine("{0},");
            sql.AppendLine("{1},");
            sql.AppendLine("{2},");
            sql.AppendLine("{3},");
            sql.AppendLine("{4},");
            sql.AppendLine("{5},");
            sql.AppendLine("{6},");
            sql.AppendLine("{7},");
            sql.AppendLine("{8},");
            sql.AppendLine("{9},");
            sql.AppendLine("{11},");
            sql.AppendLine("0)");

            string insertUpdateSql = "update tkattachment set berichtid = {0}, volgnummer = {1}, contenttype = {2}, id = {3}, naam = {4}, contentid = {5}, encoding = {6}, attachment = {7}, visual = {8}, ocr = {9}, crc={11}, statusid = 0 where attachmentid = {10}";


            var results = sqlBase.RetrieveData($"select * from tkattachment where berichtid = {berichtId}","", true);
            var location = "";

            try
            {
                string textContent = "";
                // CRC-32C of the bytes as hex text, for example 0x1A2B3C4D, stored in the crc
                // column.
                string sText = $"0x{Force.Crc32.Crc32CAlgorithm.Compute(attachment.Data):X}";
                location = WriteAttachment(attachment.Data, attachment.SafeFileName, kenmerk, password, archiveSystem, savePath, out string contentData, out string encoding, out string contentType);

                //TEXT analyse
                if (System.IO.Path.GetExtension(attachment.SafeFileName).ToLower().EndsWith("pdf"))
                {
                    textContent = this.TextFromPdf(attachment.Data);
                }
                else if (System.IO.Path.GetExtension(attachment.SafeFileName).ToLower().EndsWith("docx", StringComparison.InvariantCultureIgnoreCase)
                    || System.IO.Path.GetExtension(attachment.SafeFileName).ToLower().EndsWith("doc", StringComparison.InvariantCultureIgnoreCase)
                    || System.IO.Path.GetExtension(attachment.SafeFileName).ToLower().EndsWith("odt", StringComparison.InvariantCultureIgnoreCase))
                {
                    textContent = this.TextFromDoc(attachment.Data, System.IO.Path.GetExtension(attachment.SafeFileName).ToLower());
                }
                else if (attachment is MimeCalendar calendar)
                {
                    // The visual codes are 0 for an ordinary attachment, 1 for an inline image, 2
                    // for a contact card, 3 for a calendar item and 4 for XML. For codes 2 to 4,
                    // the raw text replaces the archive reference in contentData.
                    visual = 3;
                    contentData = Encoding.Default.GetString(attachment.Data);
                    encoding = "vCal";
                    textContent = calendar.Appointment.Event.ToJson();
                    cntExcel++;
                }
                else if (attachment is MimeVCard vCard)
                {
                    visual = 2;
                    contentData = Encoding.Default.GetString(attachment.Data);
                    encoding = "vCal";
                    textContent = vCard.VCard.ToJson();
                    cntExcel++;
                }
                else if (attachment.SafeFileName.EndsWith(".vcf", StringComparison.InvariantCultureIgnoreCase))
                {
                    visual = 2;
                    encoding = "vCard";
                    contentData = Encoding.Default.GetString(attachment.Data);
                    cntExcel++;
                }
                else if (attachment.SafeFileName.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase))
                {
                    //Xml genetrisch door te lezen
                    //EDI Invoic toevoegen
                    var xmldoc = new XmlDocument();
                    // With XmlResolver set to null, DTDs and external entities referenced by the
                    // file are not resolved while loading.
                    xmldoc.XmlResolver = null;
                    visual = 4;
                    cntExcel++;
                    contentData = Encoding.Default.GetString(attachment.Data);
                    xmldoc.LoadXml(Encoding.Default.GetString(attachment.Data));
                    // An Invoice element as the last top-level node marks an EDI invoice, and its
                    // inner XML becomes the search text.
                    if (xmldoc.LastChild.Name == "Invoice")
                    {
                        textContent = xmldoc.LastChild.InnerXml;
                        encoding = "Edi Invoic";
                    }
                    else
                    {
                        encoding = "xml";
                        textContent = xmldoc.InnerXml;
                    }
                }

                // Only ordinary attachments and inline images go through ExtractContent; cards,
                // calendars and XML keep their raw text or JSON.
                if (visual < 2)
                {
                    textContent = ExtractContent(textContent);
                }

                // Attachments are matched by file name within the message, so a second part with
                // the same name updates the first part's row.
                var alreadyExists = results.FirstOrDefault(x => x.GetAs<string>("Naam") == attachment.SafeFileName);

                if (alreadyExists != null)
                {
                    attachmentId = alreadyExists.GetAs<int>("attachmentid");
                    var updateSql = string.Format(insertUpdateSql
                        , berichtId
                        , volgnummer
                        , contentType.Quote()
                        , 0
                        , attachment.SafeFileName.Quote()
                        , attachment.ContentId.Quote("null")
                        , encoding.Quote()
                        , contentData.Quote()
                        , visual
                        , textContent.Quote()
                        , attachmentId
                        , sText.Quote()
                        );
                    var resultValue = sqlBase.ExecuteQuery(updateSql, "", true);
                }
                else
                {
                    attachmentId = sqlBase.GetPrimaryKey("tkattachment");
                    //KOPPELING
                    var insertSql = string.Format(sql.ToString()
                        , berichtId
                        , volgnummer
                        , contentType.Quote()
                        , 0
                        , attachment.SafeFileName.Quote()
                        , attachment.ContentId.Quote("null")
                        , encoding.Quote()
                        , contentData.Quote()
                        , visual
                        , textContent.Quote()
                        , attachmentId
                        , sText.Quote()
                        );
                    var resultValue = sqlBase.ExecuteQuery(insertSql, out string resultstring, "", true);
                }

                // cntExcel is at most 1 here. It takes this card, calendar or XML part off the
                // count that DetermineAttachmentCount stored.
                if (cntExcel > 0)
                {
                    sqlBase.ExecuteQuery($"update tkbericht set attachments=attachments-{cntExcel} where berichtid={berichtId}","", true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "probleem met opslaan van bijlage {0}, lokatie {1} ", attachment.SafeFileName, location);
            }

            return attachmentId;
        }

        /// <summary>
        /// Loads Word or OpenDocument bytes and returns the cleaned text. The format follows the
        /// end of the extension: odt gives OpenDocument, doc gives Doc, and anything else,
        /// including docx, gives OpenXml. Errors are logged and give an empty string.
        /// </summary>
        private string TextFromDoc(byte[] fileContent, string extention)
        {
            try
            {
                using (MemoryStream memoryStream = new MemoryStream(fileContent))
                {
                    using (RichEditControl rich = new RichEditControl())
                    {
                        DevExpress.XtraRichEdit.DocumentFormat format = extention.EndsWith("odt") ? DevExpress.XtraRichEdit.DocumentFormat.OpenDocument : (extention.EndsWith("doc") ? DevExpress.XtraRichEdit.DocumentFormat.Doc : DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
                        rich.LoadDocument(memoryStream, format);
                        return this.ExtractContent(rich.Text, false);
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex, "problemen met het lezen van docx bijlage overgeslagen");
            }

            return "";
        }
        /// <summary>
        /// Loads the PDF, selects all its text and runs it through ExtractContent. An empty
        /// selection or an error gives an empty string.
        /// </summary>
        private string TextFromPdf(byte[] fileContent)
        {
            try
            {
                using (MemoryStream memoryStream = new MemoryStream(fileContent))
                {
                    using (PdfViewer pdfViewer = new PdfViewer())
                    {
                        pdfViewer.LoadDocument(memoryStream);
                        pdfViewer.SelectAllText();
                        string result = pdfViewer.GetSelectionContent().Text;
                        if (!String.IsNullOrEmpty(result))
                            return this.ExtractContent(result, false);
                    }
                    return "";

                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex, "problemen met het lezen van pdf bijlage overgeslagen");
            }

            return "";
        }

        /// <summary>
        /// Writes attachment bytes into the chosen archive and returns the file location, or an
        /// empty string for the database archive. Archive 2 returns the bytes as base64 in
        /// contentData. Archive 1 writes a password-protected .2wk zip holding the file under its
        /// own name. Any other value writes the raw file. For file archives, contentData is the
        /// path with the berichten root replaced by [&amp;berichten].
        /// </summary>
        private string WriteAttachment(byte[] attachment, string safeFileName, string kenmerk, string password, int archiveSystem, string savePath, out string contentData, out string encoding, out string contentType)
        {
            string location = "";
            Logger.Trace("Savepath: " + savePath);
            if (!Directory.Exists(Path.Combine(Instance.SystemDictionary.GetAs<string>("berichten"), savePath)))
            {
                Directory.CreateDirectory(Path.Combine(Instance.SystemDictionary.GetAs<string>("berichten"), savePath));
            }
            //DatabaseArchive
            if (archiveSystem == 2)
            {
                contentData = Convert.ToBase64String(attachment);
                contentType = "file";
                encoding = "base64";
            }
            //Zip archive
            else if (archiveSystem == 1)
            {
                var i = 0;
                do
                {
                    //check dubbele attachments
                    var file = string.Join("_", kenmerk.Split(Path.GetInvalidFileNameChars(), StringSplitOptions.RemoveEmptyEntries)) + (i++ > 0 ? String.Format("_{0}", i) : "") + "_" + safeFileName;
                    Logger.Trace("writeattachment " + kenmerk + " _ " + safeFileName + " -> " + file + " ");
                    location = Path.Combine(Instance.SystemDictionary.GetAs<string>("berichten"), savePath, Path.GetFileNameWithoutExtension(file)) + ".2wk";
                } while (File.Exists(location));

                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                {
                    zip.Password = password;
                    zip.AddEntry(Path.GetFileName(safeFileName), attachment);
                    zip.Save(location);
                }
                contentType = "file";
                encoding = "file";
                contentData = location.Replace(Instance.SystemDictionary.GetAs<string>("berichten"), "[&berichten]");
            }
            else
            {
                var i = 0;
                do
                {
                    //check dubbele attachments
                    var file = string.Join("_", kenmerk.Split(Path.GetInvalidFileNameChars(), StringSplitOptions.RemoveEmptyEntries)) + (i++ > 0 ? String.Format("_{0}", i) : "") + "_" + string.Join("_", safeFileName.Split(Path.GetInvalidFileNameChars()));
                    location = Path.Combine(Instance.SystemDictionary.GetAs<string>("berichten"), savePath, file);
                    Logger.Trace("writeattachment " + kenmerk + " _ " + safeFileName + " -> " + file + " \r\n Locatie => " + location);
                } while (File.Exists(location));

                System.IO.File.WriteAllBytes(location, attachment);
                contentData = location.Replace(Instance.SystemDictionary.GetAs<string>("berichten"), "[&berichten]");
                encoding = "file";
                contentType = "file";
            }

            return location;
        }

        /// <summary>
        /// 2show databases keep all mail in the single folder mail2ShowIN; other databases use a
        /// folder given by YearWeek of the mail date.
        /// </summary>
        private string GetMailPath(DateTime mailDate)
        {
            string savePath;
            if (Instance.DbIs2Show == 1)
            {
                savePath = @"mail2ShowIN";
            }
            else
            {
                savePath = mailDate.YearWeek();
            }

            return savePath;
        }

        /// <summary>
        /// Examines the mail with the Bounce helper and returns the berichtid the bounce refers to,
        /// or -1. When a bounce carries an attached message or header part, the Message-ID of that
        /// part is parsed. GetMailsForAccount builds outgoing ids as berichtid#guid@domain, so an
        /// id starting with 812# yields 812.
        /// </summary>
        [Obsolete]
        private int CheckBounce(IMail mail)
        {
            int reactieopId = -1;
            Bounce bounce = new Bounce();
            List<BounceResult> results = bounce.ExamineAll(mail);
            if (results.Count > 0)
            {
                if (mail.Attachments.Count > 0)
                {
                    foreach (MimeData att in mail.Attachments)
                    {
                        if (att.ContentType == ContentType.MessageRfc822 || att.ContentType == ContentType.TextRfc822Headers)
                        {
                            var attachmail = new MailBuilder().CreateFromEml(att.Data);

                            string messageId = attachmail.MessageID ?? "";
                            // The text before the first # must be an integer, or reactieopId stays
                            // unchanged. With several attached messages, the last parsable one
                            // wins.
                            if (messageId.EndsWith("mailer.example") || messageId.Contains("#"))
                            {
                                var id = messageId.Split("#")[0];
                                if (int.TryParse(id, out int parsedId))
                                {
                                    reactieopId = parsedId;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without attachments, failed recipients are looked up in rlnummer under
                    // categorieId 31; the rows found do not change the return value.
                    foreach (BounceResult result in results)
                    {
                        if (result.IsDeliveryFailure)
                        {
                            //check relaties mbv het email adres
                            var client = result.Recipient;
                            var relatieRows = sqlBase.RetrieveDataTable("select relatieid from rlnummer where categorieId = 31 and nummer = " + client.Quote(), 40, "", true).Rows;
                            if (relatieRows.Count > 0)
                            {
                                foreach (DataRow relatieRow in relatieRows)
                                {
                                    var orders = sqlBase.RetrieveDataTable($"select * from rlatie where relatieid = {relatieRow.GetAs<int>("relatieid")}", 40, "", true);
                                }
                            }
                        }
                    }
                }
            }

            return reactieopId;
        }

        /// <summary>
        /// Tests the spam rules (isHam 0) or ham rules (isHam 1) in list order and returns the
        /// SpamId of the first match, or 0. In Regel, * becomes %, the result is wrapped in % and
        /// %% collapses to %, so *casino* and casino both become %casino%. SoortSpamId selects the
        /// input: 1 To names and addresses, 2 DKIM signing domains, 3 From names and addresses, 4
        /// subject, 5 text body.
        /// </summary>
        private int RecognizedByXpSpamFilter(int isHam, IMail mail )
        {
            foreach (SpamRule s in spamRules.Where(x => x.IsHam == isHam))
            {
                string regel = s.Regel.Replace("*", "%").Trim();
                regel = ("%" + regel + "%").Replace("%%", "%");
                switch (s.SoortSpamId)
                {
                    case 1:
                        {
                            List<string> adressen = new List<string>();

                            foreach (MailAddress adr in mail.To)
                            {
                                foreach (MailBox b in adr.GetMailboxes())
                                {
                                    // The display name is tested as well, so a rule can match
                                    // either the name or the address.
                                    if (!String.IsNullOrEmpty(b.Name))
                                    {
                                        adressen.Add(b.Name);
                                    }

                                    adressen.Add(b.Address);
                                }
                            }

                            if (adressen.Exists(b => b.Like(regel)))
                            {

                                return s.SpamId;
                            }

                            break;
                        }

                    case 2:
                        {
                            foreach (var dkim in mail.DKIMSignatureInfos)
                            {
                                if (dkim.Domain.Like(regel)) return s.SpamId;
                                
                            }

                            break;
                        }

                    case 3:
                        {
                            List<string> adressen = new List<string>();
                            foreach (MailAddress adr in mail.From)
                            {
                                foreach (MailBox b in adr.GetMailboxes())
                                {
                                    if (!String.IsNullOrEmpty(b.Name))
                                    {
                                        adressen.Add(b.Name);
                                    }

                                    adressen.Add(b.Address);
                                }
                            }
                            if (adressen.Exists(b => b.Like(regel)))
                            {
                                return s.SpamId;                            
                            }

                            break;
                        }

                    case 4:
                        {
                            if (mail.Subject != null && mail.Subject.Like(regel)) return s.SpamId;
                            break;
                        }

                    case 5:
                        {
                            if (mail.Text.Like(regel)) return s.SpamId;
                            break;
                        }
                }
            }
            return 0;
        }

        /// <summary>
        /// A string-based variant for callers without an IMail. toAddr and fromAddr are |-separated
        /// lists, header replaces the DKIM test of rule type 2, and content is tested for type 5.
        /// Literal % characters in a rule are escaped with a backslash before * is turned into %.
        /// </summary>
        public int RecognizedByXpSpamFilter(int isHam, string header, string subject, string content, string fromAddr, string toAddr)
        {
            // isHam : indien het een gewone mail betreft dan wordt het veld kenmerk uit de a1bericht
            //         gebruikt om te bepalen of het om een ham of een spam gaat
            // kenmerk: kan veld d3,d5 of d10 zijn om de matching wijziging vast te kunnen leggen
            foreach (SpamRule s in this.spamRules.Where(x=> x.IsHam.Equals(isHam)))
            {
                string regel = s.Regel.Replace("%", "\\%");
                regel = regel.Replace("*", "%").Trim();
                regel = ("%" + regel + "%").Replace("%%", "%");
                switch (s.SoortSpamId)
                {
                    case 1:
                        {
                            List<string> adressen = new List<string>();
                            adressen.AddRange(toAddr.Split('|'));
                            if (adressen.Exists(b => b.Like(regel)))
                            {
                                return s.SpamId;
                            }

                            break;
                        }

                    case 2:
                        {
                            if (header.Like(regel)) return s.SpamId;
                            break;
                        }

                    case 3:
                        {
                            List<string> adressen = new List<string>();
                            adressen.AddRange(fromAddr.Split('|'));
                            if (adressen.Exists(b => b.Like(regel)))
                            {
                                return s.SpamId;
                            }

                            break;
                        }

                    case 4:
                        {
                            if (subject.Like(regel)) return s.SpamId;
                            break;
                        }

                    case 5:
                        {
                            if (content.Like(regel)) return s.SpamId;
                            break;
                        }
                }
            }
            return 0;
        }

        /// <summary>
        /// Sets a8tabel.laatste for the table to the highest key actually stored. It runs after
        /// every tkberichtrol insert or update.
        /// </summary>
        private void UpdatePrimKeyTable(string table, string key)
        {
            string update = "update a8tabel set laatste=(select max(" + key + ") from " + table + ") where tabel='" + table + "'";
            sqlBase.ExecuteQuery(update, "", true);
        }

        /// <summary>
        /// Returns true when berichtafzender finds any row for the address and name.
        /// </summary>
        public bool CheckExistingRelation(string emailAddress, string name)
        {
            var a = (sqlBase.RetrieveData($"select * from berichtafzender({(emailAddress).Quote()}, {name.Quote()}) order by volgorde","", true)).FirstOrDefault();
            if (a?.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Writes one tkberichtrol row per mailbox for the given role and returns the joined
        /// display names. Each address is resolved through berichtafzender first, then through
        /// rlemailaccounts; any hit sets isKnownRelation. An existing row with the same berichtid,
        /// role and name is updated; otherwise a new brolid is inserted. The returned list holds
        /// the first name, every To name and every user's name, and adds e.a. once two names are
        /// listed and more addresses follow.
        /// </summary>
        private string SaveIncomingMailRol(int bedrijfId, int berichtId, int rolId, IList<MailBox> rollen, out bool isKnownRelation, IList<MailAddress> replyto = null)
        {
            StringBuilder sb = new StringBuilder();
            List<string> fromNames = new List<string>();
            isKnownRelation = false;
            foreach (MailBox rol in rollen)
            {
                string aName = String.IsNullOrWhiteSpace(rol.Name) ? rol.Address : rol.Name;
                string aAddress = rol.Address;

                int relatieId = 0, statusId = -1, werkzaamId = 0, nummerid = 0, gebruikerid = 0;
                sb.Clear();
                var roldata = (sqlBase.RetrieveData($"select * from berichtafzender({(rol.Address).Quote()}, {(rol.Name).Quote()}) order by volgorde","", true)).FirstOrDefault();
                if (roldata?.Count > 0)
                {
                    relatieId = roldata.GetAs<int>("RelID");
                    werkzaamId = roldata.GetAs<int>("werkzaamid");
                    nummerid = roldata.GetAs<int>("nummerid");
                    gebruikerid = roldata.GetAs<int>("gebruikerid");
                    aName = roldata.GetAs<string>("holder");
                    if (gebruikerid > 0) { werkzaamId = 0; }

                    // A match on a user gets statusid 0 and no werkzaamid; any other known
                    // relation gets statusid 99.
                    statusId = gebruikerid != 0 ? 0 : 99;
                    isKnownRelation = true;
                }
                else
                {
                    //probeer de mailservers te vidneren
                    if (!String.IsNullOrEmpty(rol.Address))
                    {
                        sb.Clear();
                        //let even wat probleem opgelost te krijgen zijn alle domeinen opgenomen met https er voor en .nl er achter : deze kunnen wel later uitgezuiverd worden
                        sb.AppendLine("select r.relatieid, a.werkzaamid, r.zoeknaam, r.referentie from rlemailaccounts a");
                        sb.AppendLine("inner join rlatie r on a.relatieid=r.relatieid");
                        sb.AppendLine($"where {(rol.Address).Quote()} like '%' + a.website");
                        var searchResult = (sqlBase.RetrieveData(sb.ToString(), out string error,"", true)).FirstOrDefault();
                        if (searchResult?.Count > 0)
                        {
                            isKnownRelation = true;
                            aName = rol.Name ?? searchResult.GetAs<string>("zoeknaam");
                            relatieId = searchResult.GetAs<int>("relatieid");
                            werkzaamId = searchResult.GetAs<int>("werkzaamid");
                        }
                    }

                }

                // Unresolved addresses take the role's default status from GetStatusId.
                if (statusId == -1)
                {
                    statusId = GetStatusId(rolId);
                }

                sb.Clear();

                var r = (sqlBase.RetrieveData($"select * from tkberichtrol where berichtid={berichtId} and rolid={rolId} and naam={aName.Quote()} ","", true)).FirstOrDefault();
                if (r != null)
                {
                    sb.AppendLine("UPDATE [dbo].[tkberichtrol]");
                    sb.AppendLine($"   SET [rolid] = {rolId}");
                    sb.AppendLine($"      ,[relatieid] = {relatieId}");
                    sb.AppendLine($"      ,[werkzaamid] = {werkzaamId}");
                    sb.AppendLine($"      ,[adresid] = 0");
                    sb.AppendLine($"      ,[emailid] = {nummerid}");
                    sb.AppendLine($"      ,[faxid] = 0");
                    sb.AppendLine($"      ,[statusid] = {statusId}");
                    sb.AppendLine($"      ,[gebruikerid] = {gebruikerid}");
                    // emailadres stays empty when no display name was found, because the name
                    // already is the address.
                    sb.AppendLine("      ,[emailadres] = " + (aName == aAddress ? "''" : aAddress.Quote()));
                    sb.AppendLine($" WHERE brolid = {r.GetAs<int>("brolid")}");
                }
                else
                {
                    int id = sqlBase.GetPrimaryKey("tkberichtrol");
                    sb.AppendLine("INSERT INTO tkberichtrol (brolid, berichtid, rolid, naam, emailadres, relatieid, werkzaamid, emailid, adresid, faxid, statusid, gebruikerid)");
                    sb.AppendLine("VALUES ");
                    sb.AppendLine( $"({id},");
                    sb.AppendLine($"{berichtId},");
                    sb.AppendLine($"{rolId},");
                    sb.AppendLine(aName.Quote() + ", ");
                    sb.AppendLine((aName == aAddress ? "''" : aAddress.Quote()) + ", ");
                    sb.AppendLine($"{relatieId},");
                    sb.AppendLine($"{werkzaamId},");
                    sb.AppendLine($"{nummerid},");
                    sb.AppendLine($"0,");
                    sb.AppendLine($"0,");
                    sb.AppendLine($"{statusId},");
                    sb.AppendLine($"{gebruikerid} ");
                    sb.AppendLine(")");
                }

                // A Bcc row identical in name, relation, werkzaamid and emailid is not written
                // again, and its name is not added to the result.
                if (rolId == (int)Mail2Work.MailbaseRol.bcc && sqlBase.HasRecords($"select * from tkberichtrol where berichtid={berichtId} and rolid = 4 and naam={aName.Quote()} and relatieid={relatieId} and werkzaamid={werkzaamId} and emailid={nummerid}"))
                {
                    continue;
                }

                sqlBase.ExecuteQuery(sb.ToString(), "", true);
                this.UpdatePrimKeyTable("tkberichtrol", "brolid");
                if (gebruikerid > 0 || rolId == (int)Mail2Work.MailbaseRol.aan || fromNames.Count == 0)
                {
                    fromNames.Add(aName + " " + (aName == aAddress ? "" : "<" + aAddress + ">"));
                }
                else if (fromNames.Count > 1 && !fromNames.Contains("e.a."))
                {
                    fromNames.Add("e.a.");
                }

            }

            // Joins the names with commas and moves e.a. onto the previous name, so "A <a@x>, B
            // <b@x>, e.a." becomes "A <a@x>, B <b@x> e.a.".
            var names = String.Join(", ", fromNames).Replace(", e.a.", " e.a.");

            return names;
        }

        /// <summary>
        /// Gives the default role status: To (1) and Bcc (4) get 0, From (2) gets 15, and all other
        /// roles get 99. SetStatusForMessage also sets 15 on every role after a successful send,
        /// and GetMailsForAccount skips recipients already at 15.
        /// </summary>
        private static int GetStatusId(int rolId)
        {
            return rolId switch
            {
                1 or 4 => 0,
                2 => 15,
                _ => 99,
            };
        }

        /// <summary>
        /// Reads a yes/no setting. When a4combo maps nummer to a house-style setting (cid &gt; 0),
        /// the answer is whether the second character of the company's style instellingen is 1,
        /// with twenty zeros as the default, so 01000… gives true. Otherwise waarde is read from
        /// inbasisinstelling and must parse to 1.
        /// </summary>
        private bool BasisInstelling(int bedrijfId, int nummer)
        {
            var huisstijl = sqlBase.RetrieveScalar<int>($"select cid from a4combo where comboid='huisstijslinstelling' and volgnummer={nummer}",0,"",true).NullDefaultInt(0);
            if (huisstijl > 0)
            {
                string instellingen = sqlBase.RetrieveScalar<string>($"select instellingen from iladministratie inner join ilopmaak on iladministratie.stijl=ilopmaak.stijl where administratieid = {bedrijfId}",null,"", true).NullDefaultString("00000000000000000000");
                return instellingen.Substring(1, 1) == "1";
            }
            else
            {
                var instellingRows = sqlBase.RetrieveData($"select waarde from inbasisinstelling where biid={nummer}", "", true);
                int.TryParse(instellingRows[0]["waarde"].ToString(), out huisstijl);
                return huisstijl == 1;
            }
        }

        /// <summary>
        /// Registers a message for the document system. It inserts a dmocr row and reads its ocrid
        /// back through OUTPUT. It then fills the file name, OCR text, reference, sender and date
        /// from tkbericht and tkberichtcontent, and adds a dmdocument row. A dossierId of 0 is
        /// stored as NULL in dmocr but as 0 in dmdocument.
        /// </summary>
        private void WriteArchiveRecord(int berichtId, int dossierId = 0, int relatieId = 0)
        {
            int ocrid;
            StringBuilder sb = new StringBuilder();
            //Ocr inschrijven voor dms terugvinden
            sb.AppendLine("INSERT INTO dmocr(stapelid, dmsoortid, koppelid, koppeltekst, relatieid, dossierid, verwerkstatus, volgnummer, berichtid, attachmentid, persoonlijk, regel)");
            sb.AppendLine("OUTPUT INSERTED.ocrid");
            sb.AppendLine("VALUES");
            sb.AppendLine("(0");
            sb.AppendLine(",null");
            sb.AppendLine(",0");
            sb.AppendLine(",''");
            sb.AppendLine($",{relatieId}");
            sb.AppendLine("," + (dossierId == 0 ? "NULL" : dossierId.ToString()));
            sb.AppendLine(",0");
            sb.AppendLine(",1");
            sb.AppendLine($",{berichtId}");
            sb.AppendLine(",0");
            sb.AppendLine(",0");
            sb.AppendLine(",1)");

            ocrid = sqlBase.RetrieveScalar<int>(sb.ToString(),0,"", true);
            sb.Clear();
            sb.AppendLine("UPDATE dmocr SET");
            sb.AppendLine(" bestandsnaam = b.kenmerk,");
            sb.AppendLine(" ocr = c.inhoud,");
            sb.AppendLine(" referentie = b.onderwerp,");
            sb.AppendLine(" relatie = b.afzender,");
            sb.AppendLine(" datum = CAST(b.datumtijd AS DATE),");
            sb.AppendLine($" binnenocrid = {ocrid}");
            sb.AppendLine(" FROM dmocr");
            sb.AppendLine(" INNER JOIN tkbericht b");
            sb.AppendLine(" ON b.berichtid = dmocr.berichtid");
            sb.AppendLine(" INNER JOIN tkberichtcontent c");
            sb.AppendLine(" ON c.berichtid = b.berichtid");
            sb.AppendLine($" WHERE dmocr.ocrid = {ocrid}");
            sqlBase.ExecuteQuery(sb.ToString(), "", true);
            if (relatieId != 0)
            {
                sb.Clear();
                sb.AppendLine("UPDATE dmocr SET");
                sb.AppendLine(" relatie = rlatie.referentie");
                sb.AppendLine(" FROM dmocr");
                sb.AppendLine(" INNER JOIN rlatie");
                sb.AppendLine(" ON rlatie.relatieid = dmocr.relatieid");
                sb.AppendLine($" WHERE dmocr.orcid = {ocrid}");
            }

            // sb is not cleared here, so the dmdocument insert is sent in one batch together with
            // the text already in sb.
            sb.AppendLine("INSERT INTO dmdocument(berichtid, dossierid, dmsoortid, legendaid, attachmentid, bestandid)");
            sb.AppendLine(" VALUES (");
            sb.AppendLine($" {berichtId},");
            sb.AppendLine($" {dossierId},");
            sb.AppendLine($" 1,");
            sb.AppendLine($" 0, 0, 0)");
            sqlBase.ExecuteQuery(sb.ToString(), "", true);
        }

        /// <summary>
        /// Returns SMTP settings joined to their mail accounts from the ToServeGetSmtpAccounts
        /// view, which is created when missing. An explicit id list takes precedence over the
        /// automatisch flag; with neither, every account with an S in signaalids is returned. The
        /// user and password fall back to the mail account's values when ilsmtp has none.
        /// </summary>
        public List<MailAccount> GetSmtpAccounts(string mailaccounts, bool automatisch = false)
        {
            string filter = "";
            if (!string.IsNullOrWhiteSpace(mailaccounts))
            {
                filter += $" and mailaccountid in ({mailaccounts}) ";
            }
            else if (automatisch)
            {
                filter += " and automatisch > 0 ";
            }

            if (!sqlBase.CheckViewExists("ToServeGetSmtpAccounts"))
            {
                var sql = @"CREATE OR ALTER   view [dbo].[ToServeGetSmtpAccounts] 
                    as
                    select s.smtpid,s.server
	                    ,s.serverpoort
	                    , case when isnull(s.gebruikersnaam,'') > '' then  s.gebruikersnaam else ma.account end as gebruikersnaam
	                    , case when aanmeldingid = 1 then
		                        aanmeldenmet
		                     when aanmeldingid = 2 then
		                         '[token]'
		                     else
		                         case when isnull(s.wachtwoord,0) > ''  then s.wachtwoord else ma.wachtwoord end 
	                         end
                          as wachtwoord		

	                    ,s.adressering,s.versleuteling
                        , ma.mailaccountid, ma.account, ma.alias, ma.automatisch, ma.autosyncd
	                from ilsmtp s 
	                inner join ilmailaccount ma on s.smtpid =ma.smtpid
	                WHERE charindex('S', ma.signaalids) > 0";
                sqlBase.ExecuteQuery(sql, "",true);
            }
            
            return sqlBase.RetrieveObjects<MailAccount>(
                $@"select * from ToServeGetSmtpAccounts where 1=1  {filter}", false, "", true);
        }

        /// <summary>
        /// Finds the distinct mail accounts of the given berichtids, a comma-separated list placed
        /// directly in the IN clause, and returns their SMTP settings. No matching messages give an
        /// empty list.
        /// </summary>
        public  List<MailAccount> GetSmtpMailAccountsForMessages(string messageIds)
        {
            var sql = "select distinct ma.mailaccountid from tkbericht b inner join ilmailaccount ma on b.mailaccountid = ma.mailaccountid" +
                " where b.berichtid in (" + messageIds + ") ";
            List<MailAccount> retval = new List<MailAccount>();
            var mailAccounts = sqlBase.RetrieveData(sql.ToString(), out _, "",true);
            if (mailAccounts.Any())
            {
                var mAccountIds = String.Join(",", mailAccounts.Select(q => q.GetAs<string>("mailaccountid")));
                retval = GetSmtpAccounts(mAccountIds);
            }

            return retval;
        }
        /// <summary>
        /// Lazily builds the outgoing messages of one account and yields each berichtid with its
        /// IMail; nothing is queried until the caller starts enumerating. It selects outgoing rows
        /// (inuit 2 or 4, berichtwijzeid 1) dated before now plus the day offset. A non-empty
        /// messageIds narrows the selection to those berichtids.
        /// </summary>
        public IEnumerable<Tuple<int, IMail>> GetMailsForAccount(MailConfig config, string messageIds, string resend, string testmailaddress)
        {

            StringBuilder sb = new StringBuilder();
            int delta = this.GetDaysDifference();
            string password = utilities.GetPasswordXP(config.VelravexId);

            sb.Clear();
            sb.AppendLine(" select distinct b.berichtid, onderwerp, isnull(attachments, 0) as attachments, kenmerk, leesbevestiging, reactieop, m.account, afz.naam");
            sb.AppendLine(" from tkbericht b inner join ilmailaccount m on b.mailaccountid=m.mailaccountid ");
            sb.AppendLine("  inner join tkberichtrol afz on b.berichtid = afz.berichtid and afz.rolid = 2");
            sb.AppendLine("  inner join tkberichtrol r on b.berichtid = r.berichtid and r.rolid <> 2");
            // Unless resend is ja in any letter case, only rows with toestand 1, no klaarop and a
            // recipient not yet at statusid 15 are picked. With ja these filters are dropped, so
            // messages already sent are selected again.
            sb.AppendLine($" where berichtwijzeid = 1 {(!resend.Equals("ja", StringComparison.OrdinalIgnoreCase) ? " and klaarop is null and toestand = 1 and r.statusid <> 15 " : "")} and b.datumtijd < {DateTime.Now.AddDays(delta).Quote(null, 1)} and inuit in (2,4) and b.mailaccountid = {config.MailAccountId}");

            //Bepaalen
            var isForSpecificMessage = !string.IsNullOrEmpty(messageIds);
            if (isForSpecificMessage)
            {
                sb.AppendLine("  AND b.berichtid in ("+ messageIds + ")");
            }

            var data = sqlBase.RetrieveData(sb.ToString(), out _, "",true);
            foreach (var m in data)
            {
                bool error = false;
                var messageId = m.GetAs<int>("berichtid");
                var reactieOp = m.GetAs<int>("reactieop");
                sb.Clear();
                // The recipient text is the linked rlnummer address when emailid points to one,
                // otherwise the role's naam. Only To (1), Cc (3) and Bcc (4) rows are read.
                sb.AppendLine("SELECT R.brolid, R.rolid, case when isnull(n.nummerid,0)=0 then r.naam else n.nummer end as nummer, r.emailadres ");
                sb.AppendLine(" FROM tkberichtrol R ");
                sb.AppendLine("  LEFT JOIN rlnummer N");
                sb.AppendLine("  ON R.emailid = N.nummerid");
                sb.AppendLine($" WHERE  R.berichtid = {messageId}");
                sb.AppendLine("  AND r.rolid IN (1,3,4)");
                var recipientRows = sqlBase.RetrieveData(sb.ToString(), "", true);
                var eMailMessage = new MailBuilder();
                eMailMessage.XPriority = 3;
                eMailMessage.Sensitivity = MimeSensitivity.Personal;
                eMailMessage.AddCustomHeader("x-mailer", "zalvitor");
                eMailMessage.AddCustomHeader("x-read", "1");

                eMailMessage.AddCustomHeader("x-mimeole", $"Produced By LimiLabs Mail v3.0.22105.1207");

                var isMessageOk = recipientRows != null;
                if (isMessageOk)
                {
                    try
                    {
                        string displayName = string.Empty;
                        // The account alias becomes the display name when set; otherwise the name
                        // of the sender role is used.
                        if (!config.Alias.IsBlank())
                        {
                            displayName = config.Alias;
                        }
                        else
                        {
                            displayName = m.GetAs<string>("naam");
                        }

                        eMailMessage.From.Add(new MailBox(m.GetAs<string>("account"), displayName));
                        eMailMessage.ReplyTo.Add(eMailMessage.From[0]);

                        foreach (var b in recipientRows.Where(x => x.GetAs<int>("rolid") == 1))
                        {
                            //to
                            eMailMessage.To.Add(this.GetMailBox(b));
                        }

                        foreach (var b in recipientRows.Where(x => x.GetAs<int>("rolid") == 3))
                        {
                            //cc
                            eMailMessage.Cc.Add(this.GetMailBox(b));
                        }

                        foreach (var b in recipientRows.Where(x => x.GetAs<int>("rolid") == 4))
                        {
                            //bcc
                            eMailMessage.Bcc.Add(this.GetMailBox(b));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn(string.Format("ERROR: Bericht {0}, server {1}, melding {2}\r\n", messageId, config.Account, ex.Message));
                        // A recipient row that cannot be turned into a mailbox skips the whole
                        // message, which is then neither yielded nor changed in tkbericht.
                        continue;
                    }
                }

                // A read receipt, when requested, goes to the sender's own address.
                if (m.GetAs<int>("leesbevestiging") != 0)
                {
                    //Leesmelding bepalen
                    eMailMessage.NotificationTo.Add(eMailMessage.From[0]);
                }

                eMailMessage.Subject = m.GetAs<string>("onderwerp");
                eMailMessage.Date = DateTime.Now;

                if (reactieOp > 0)
                {
                    eMailMessage.InReplyTo = sqlBase.RetrieveScalar<string>($"select messageid from tkbericht where berichtid = {reactieOp}",null,"", true);
                }

                var arcId = sqlBase.RetrieveScalar<int>($"SELECT archiefid FROM tkbericht WHERE berichtid = {messageId}",0,"", true);
                var arcDatabase = sqlBase.RetrieveScalar<string>($"SELECT archiefdatabase FROM tkbericht WHERE berichtid = {messageId}","", "", true);
                var content = utilities.GetContent(messageId, arcDatabase, arcId, password);
                if (content != null)
                {
                    //Verwijderen van eventuele header !!
                    if (content.Contains("<!--header-->"))
                    {
                        // The header table added by WriteMessageContent is cut out between its
                        // markers, so recipients get only the body.
                        _ = content.Splits("<!--header-->", "<!--/header-->", out string toRemove);
                        content = content.Replace(toRemove, "");
                        content = content.Replace("<!--header-->", "");
                    }

                    //Invullen variabelen
                    content = content.ReplaceVariables(Instance.SystemDictionary);
                    //mapping van bestandsnamen naar content van het bericht --> anders werken de images niet in nieuwe mails
                    if (content.Contains("<img", StringComparison.OrdinalIgnoreCase))
                    {
                        // Image sources written as name:file are pointed at the folder in the
                        // matching mapping_ entry of SystemDictionary. The prefix name: is
                        // replaced by the mapped value with its trailing backslash trimmed, in
                        // both double- and single-quoted attributes, without regard to case.
                        foreach (var mapping in Instance.SystemDictionary.Where(x => x.Key.StartsWith("mapping_", StringComparison.OrdinalIgnoreCase)))
                        {
                            var fileName = mapping.Key.Replace("mapping_", "");
                            Logger.Debug($"mapping {fileName}: to {mapping.GetAs<string>()}");
                            if (content.Contains($"=\"{fileName}:", StringComparison.OrdinalIgnoreCase))
                            {
                                content = content.ReplaceCaseInsensitive($"=\"{fileName}:", $"=\"{mapping.GetAs<string>().TrimEnd('\\')}");
                            }

                            if (content.Contains($"='{fileName}:", StringComparison.OrdinalIgnoreCase))
                            {
                                content = content.ReplaceCaseInsensitive($"='{fileName}:", $"='{mapping.GetAs<string>().TrimEnd('\\')}");
                            }
                        }
                    }

                    var retourAdres = new MailBox(m.GetAs<string>("account"));
                    // The Message-ID starts with the berichtid, for example 812#<guid>@ followed
                    // by the account's domain. CheckBounce parses it back when a bounce arrives.
                    eMailMessage.MessageID = $@"{ messageId }#{Guid.NewGuid()}@{retourAdres.DomainPart}";

                    //bijlagen ophalen
                    var attachments = sqlBase.RetrieveScalar<int>($@"select count(*) as aantal from tkattachment where berichtid ={messageId}",0,"", true);

                    //geen bijlage dan ook geen inline images ??
                    if (m.GetAs<int>("attachments") > 0)
                    {
                        // Attachments are added only when both the stored attachments count and
                        // the actual number of tkattachment rows are above zero.
                        if (attachments > 0)
                        {
                            //BIJLAGEN
                            sb.Clear();
                            sb.AppendLine("SELECT volgnummer");
                            sb.AppendLine("     , contenttype");
                            sb.AppendLine("     , naam");
                            sb.AppendLine("     , contentid");
                            sb.AppendLine("     , encoding");
                            sb.AppendLine("     , attachment");
                            sb.AppendLine("     , a.berichtid");
                            sb.AppendLine("     , id");
                            sb.AppendLine("     , b.archiefid");
                            sb.AppendLine("     , b.archiefdatabase");
                            sb.AppendLine("FROM  tkattachment a");
                            sb.AppendLine("inner join tkbericht b on a.berichtid = b.berichtid");
                            sb.AppendLine("inner join tkberichtcontent c on c.berichtid = a.berichtid");
                            sb.AppendLine($"WHERE b.berichtid = {messageId}");
                            sb.AppendLine("ORDER BY volgnummer");
                            var Attach = sqlBase.RetrieveData(sb.ToString(), out _, "",true);
                            int oldArchiveSystem = -1;
                            List<VelravexAttachment> attachmentsData = utilities.CollectAttachments(password, Attach, achiefDatabase, ref oldArchiveSystem);
                            //Voeg bijlages toe!
                            foreach (var attachmentData in attachmentsData)
                            {
                                // A missing attachment stops the message. stuurinfo records the
                                // attachment name and subject, toestand becomes 4, and the message
                                // is not yielded, so it is not sent without the file.
                                if (attachmentData.BlobContent == null)
                                {
                                    var missingAttachmentMessage = $"{attachmentData.AttachmentName} voor bericht {messageId} {eMailMessage.Subject}{"niet gevonden"}";
                                    Logger.Info(missingAttachmentMessage);
                                    sqlBase.ExecuteQuery($"Update tkbericht set stuurinfo = {missingAttachmentMessage.Quote()}, toestand = 4 where berichtid = {messageId}", "",true);

                                    error = true; // dit wil zeggen geen mail terugzetten op wachtend omdat anders door de bijlage de melding gaat switchen
                                    break;
                                }

                                var vAttachment = eMailMessage.AddAttachment(attachmentData.BlobContent);
                                vAttachment.ContentType = attachmentData.ContentType;
                                // A stored encoding of bit7 keeps 7-bit transfer encoding;
                                // everything else is sent as base64.
                                vAttachment.ContentTransferEncoding = attachmentData.Encoding == "bit7" ? MimeEncoding.Bit7 : MimeEncoding.Base64;
                                vAttachment.ContentId = attachmentData.ContentId;
                                vAttachment.FileName = attachmentData.AttachmentName;
                            }

                            if (error)
                            {
                                //Deze melding over laten slaan
                                continue;
                            }

                            var archiveSystem = sqlBase.RetrieveScalar<int>("select archiefId from dmxarchief where statusid=11",0,"", true);
                            // When the attachments were read from an archive other than the
                            // current one, they are moved into the current archive.
                            if (oldArchiveSystem != -1 && oldArchiveSystem != archiveSystem)
                            {
                                //Verplaats formaat!
                                this.MoveAttachments(messageId, archiveSystem, password, m.GetAs<string>("kenmerk"), Instance.SystemDictionary.GetAs<string>("berichten"));
                            }
                        }
                    }

                    eMailMessage.LoadHtml(content);


                    // The OCR text is refreshed from the content as it is sent.
                    var ocr = this.ExtractContent(content);
                    sqlBase.ExecuteQuery($"Update tkbericht set ocr = {ocr.Quote()} where berichtid = {messageId}", "", true);

                    // Test mode applies whenever an explicit testmailaddress is given, or
                    // otherwise when the account has a TestSendMailAddress. To and Cc are replaced
                    // by that single address. The aan column records the original recipients
                    // inside <s> tags, followed by the test address.
                    if (string.IsNullOrEmpty(testmailaddress) ? !string.IsNullOrEmpty(config.TestSendMailAddress) : true)
                    {
                        eMailMessage.Cc.Clear();
                        eMailMessage.To.Clear();
                        eMailMessage.To.Add(new MailBox(string.IsNullOrEmpty(testmailaddress) ? config.TestSendMailAddress : testmailaddress));
                        sqlBase.ExecuteQuery($"update tkbericht set aan= '<s>' + aan + '</s>{(string.IsNullOrEmpty(testmailaddress) ? config.TestSendMailAddress : testmailaddress)?.Replace("'", "''")}' from tkbericht where berichtid={messageId}", "", true);
                    }

                    var oMessage = eMailMessage.Create();
                    yield return new Tuple<int, IMail>(messageId, oMessage);
                }
            }

        }

        private MailBox GetMailBox(Dictionary<string, object> adres)
        {
            if (!String.IsNullOrEmpty(adres.GetAs<string>("emailadres")))
            {
                return new MailBox(adres.GetAs<string>("emailadres"), adres.GetAs<string>("nummer"));
            }
            else
            {
                var r = adres.GetAs<string>("nummer");
                if (r.IndexOf("<") > -1)
                {
                    string name = r.Substring(0, r.IndexOf("<")).Trim();
                    r = r.Substring(r.IndexOf("<") + 1);
                    r = r.Substring(0, r.IndexOf(">"));
                    return new MailBox(r, name);
                }
                else
                    return new MailBox(r);
            }
        }

        /// <summary>
        /// Records a send result. Success marks every role of the message with statusid 15 and sets
        /// klaardoor to 0. It also sets klaarop and datumtijd to now plus the day offset and stores
        /// the Message-ID used. A null result, or a failure, sets toestand 3 and puts the errors,
        /// joined by &lt;br&gt;, into stuurinfo.
        /// </summary>
        public void SetStatusForMessage(int berichtId, ISendMessageResult sendMessageResult, string messageID = "")
        {
            var days = this.GetDaysDifference();
            // Log message status
            if (sendMessageResult != null && sendMessageResult.Status == SendMessageStatus.Success)
            {
                sqlBase.ExecuteQuery($"UPDATE tkberichtrol SET statusid = 15  WHERE berichtid={berichtId}","", true);
                sqlBase.ExecuteQuery($"UPDATE tkbericht SET  klaardoor = 0, klaarop={DateTime.Now.AddDays(days).Quote(null, 1)}, datumtijd = {DateTime.Now.AddDays(days).Quote(null, 1)}, mutatiedatum = getdate(),  messageid = '{messageID?.Replace("'", "''")}' WHERE berichtid={berichtId}","", true);
            }
            else if (sendMessageResult == null)
            {
                Logger.Warn(string.Format("smtp errors bij versturen bericht {0}: onbekende fout", berichtId));
                sqlBase.ExecuteQuery($"UPDATE tkbericht SET toestand = 3, stuurinfo = 'onbekende fout' WHERE berichtid={berichtId}","", true);
            }
            else
            {
                Logger.Warn(string.Format("smtp errors bij versturen bericht {0} {1}", berichtId, string.Join("\r\n", sendMessageResult.GeneralErrors.Select(ge => ge.Code + " , " + ge.Message))));
                sqlBase.ExecuteQuery($"UPDATE tkbericht SET toestand = 3, stuurinfo = {string.Join("<br> ", sendMessageResult.GeneralErrors.Select(ge => ge.Code + " , " + ge.Message)).Quote()} WHERE berichtid={berichtId}","", true);
            }
        }

        /// <summary>
        /// Marks a failed send with toestand 3 and the failure text, and moves datumtijd to now
        /// plus the day offset.
        /// </summary>
        public void SetStatusForMessage(int berichtId, string sendFailure)
        {
            var days = this.GetDaysDifference();
            sqlBase.ExecuteQuery($"UPDATE tkbericht SET toestand = 3, datumtijd = {DateTime.Now.AddDays(days).Quote(null, 1)}, stuurinfo = {sendFailure.Quote()} WHERE berichtid={berichtId}" ,"", true);
        }

        /// <summary>
        /// Applies the subject (type 4) and content (type 5) spam rules to received messages still
        /// at toestand 1, in an in-memory table. A row whose spamid is 0 and whose text matches
        /// gets spamid 4 or 5. Rule types 1 to 3 need the original mail and are skipped. Returns
        /// the number of rows examined and 0.
        /// </summary>
        public Tuple<int, int> ApplyXPSpamFilter()
        {
            //LOKATIE 12: loopt mails af die al in een mailbox staan
            var adressen = sqlBase.RetrieveDataTable("SELECT b.onderwerp, c.inhoud, b.spamid FROM tkbericht b INNER JOIN tkberichtcontent c on c.berichtid = b.berichtid WHERE b.toestand = 1 AND b.inuit = 1 and b.berichtwijzeid = 1", 40, "",true);
            int cnt = adressen.Rows.Count;
            foreach (SpamRule s in spamRules.Where(x => x.IsHam == 0))
            {
                string regel = s.Regel.Replace("*", "%").Trim();
                regel = ("%" + regel + "%").Replace("%%", "%");
                switch (s.SoortSpamId)
                {
                    case 1: //LOKATIE 1 : niet gevonden bij bronadresbestand 
                    case 2: //LOKATIE 2 : check DKIM signatures
                    case 3: //LOKATIE 3 : from adres
                        break;
                    case 4: //LOKATIE 4 : onderwerp
                        // Each pass rebuilds the table with ToDataTable, and a row already marked
                        // by an earlier rule keeps its spamid.
                        adressen = adressen.AsEnumerable()
                        .Select(r => { r["spamid"] = (r.Field<string>("onderwerp").Like(regel) && r.Field<int>("spamid") == 0) ? 4 : r["spamid"]; return r; }).ToDataTable();
                        break;

                    case 5: //LOKATIE 5 : inhoud
                        adressen = adressen.AsEnumerable()
                        .Select(r => { r["spamid"] = (r.Field<string>("inhoud").Like(regel) && r.Field<int>("spamid") == 0) ? 5 : r["spamid"]; return r; }).ToDataTable();
                        break;
                }
            }

            return new Tuple<int, int>(cnt, 0);

        }

        /// <summary>
        /// Parses the stored content of a message row (inhoud) and finds the body the same way
        /// WriteMessageContent does. It then prepends a freshly built header table, and the
        /// combined HTML ends up in completeContent.
        /// </summary>
        public void CompleteHeader(Dictionary<string, object> mail)
        {
            string completeContent = string.Empty;
            string message = mail.GetAs<string>("inhoud");
            string header = CreateHeader(mail.GetAs<int>("berichtid"));
            var html = new HtmlDocument();
            html.LoadHtml(message);

            var body = html.DocumentNode.SelectSingleNode("body");
            if (body == null)
            {
                if (html.DocumentNode.ChildNodes.Any(x => x.Name == "html"))
                {
                    body = html.DocumentNode.ChildNodes["html"];
                    if (body.ChildNodes.Any(x => x.Name == "body"))
                    {
                        body = body.ChildNodes["body"];
                    }
                }
                else
                {
                    body = html.DocumentNode;
                }
            }

            body.InnerHtml = header + body.InnerHtml;
            using (MemoryStream stream = new MemoryStream())
            {
                html.Save(stream);
                stream.Seek(0, SeekOrigin.Begin);
                StreamReader reader = new StreamReader(stream, Encoding.Default);
                completeContent = reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Reruns ExtractContent on the row's ocr with stop-word removal switched on, and stores
        /// the result for the row's berichtid.
        /// </summary>
        public void CleanOcr(Dictionary<string, object> mail)
        {
            var berichtId =mail.GetAs<int>("berichtid");
            string ocr = mail.GetAs<string>("ocr");
            ocr = this.ExtractContent(ocr, true);
            sqlBase.ExecuteQuery($"update tkbericht set ocr=N{ocr.Quote()} where berichtid={berichtId}", "", true);
        }
    }
}
