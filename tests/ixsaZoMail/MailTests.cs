using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using _ixsaZo.Helpers;
using _ixsaZo.Objects;
using _ralveTia;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;
using Xunit;

namespace Tests.ixsaZoMail
{
    /// <summary>
    /// The mail task's work, VelravexMailer over MailProcessorXP as 010 MailTaskXP sets them up,
    /// against the IMAP (127.0.0.1:143) and SMTP (127.0.0.1:25) servers mail-start.sh starts, with
    /// the mail account 9501, a relation and its dossier in the test database.
    /// </summary>
    public class MailTests : IDisposable
    {
        private const int AccountId = 9501;
        internal static readonly string ImapUser = Environment.GetEnvironmentVariable("ZALVITOR_IMAP_USER") ?? "bureau@zalvitor.test";
        private static readonly string ImapPassword = Environment.GetEnvironmentVariable("ZALVITOR_IMAP_PASSWORD") ?? "zalvitormail";

        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly VelraVexSession instance;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zalvitor-mail-" + Guid.NewGuid().ToString("N"));

        public MailTests()
        {
            Directory.CreateDirectory(folder);
            instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            instance.DesignDb = instance.DataDb = instance.InternDb = "";
            instance.SystemDictionary.Set("berichten", folder);

            const string ours = "select berichtid from tkbericht where mailaccountid = 9501 or berichtid between 950001 and 950009";
            Sql("insert into a2database (zworkid) select 4711 where not exists (select from a2database)",
                $"delete from tkberichtrol where berichtid in ({ours})",
                $"delete from tkattachment where berichtid in ({ours})",
                $"delete from tkberichtcontent where berichtid in ({ours})",
                $"delete from tkberichtdossier where berichtid in ({ours})",
                "delete from tkbericht where mailaccountid = 9501 or berichtid between 950001 and 950009",
                "delete from ilmailaccount where mailaccountid = 9501",
                "delete from ilmailserver where mailserverid = 9501",
                "delete from ilsmtp where smtpid = 9501",
                "delete from iladministratie where administratieid = 9501",
                "delete from rlatie where relatieid = 9501",
                "delete from rlnummer where nummerid = 9501",
                "delete from dobetrokken where dossierid = 950001",
                "delete from dossier where dossierid = 950001",
                "delete from tkxspam where spamid between 9501 and 9509",
                "insert into iladministratie (administratieid) values (9501)",
                "insert into ilmailserver (mailserverid, mailserver, poort, protocol, beveiliging, spamidentificatie) values (9501, '127.0.0.1', 143, 0, 0, '***SPAM***')",
                "insert into ilsmtp (smtpid, server, serverpoort) values (9501, '127.0.0.1', 25)",
                $"insert into ilmailaccount (mailaccountid, account, wachtwoord, imapid, smtpid, bedrijfid, ophalen, automatisch, signaalids) values (9501, '{ImapUser}', '{ImapPassword}', 9501, 9501, 9501, 1, 5, 'S')",
                "insert into rlatie (relatieid, relatie) values (9501, 'Schuldeiser BV')",
                "insert into rlnummer (nummerid, relatieid, categorieid, nummer) values (9501, 9501, 31, 'incasso@schuldeiser.test')",
                "insert into dossier (dossierid, dossier) values (950001, 'Jansen')",
                "insert into dobetrokken (dossierid, relatieid) values (950001, 9501)",
                // the database keeps the content and attachments of new mail
                "update dmxarchief set statusid = case when archiefid = 2 then 11 else 0 end");

            using (var imap = Imap())
            {
                foreach (var mailFolder in imap.GetFolders(imap.PersonalNamespaces[0]))
                {
                    mailFolder.Open(FolderAccess.ReadWrite);
                    if (mailFolder.Count > 0)
                    {
                        mailFolder.Store(Enumerable.Range(0, mailFolder.Count).ToList(), new StoreFlagsRequest(StoreAction.Add, MessageFlags.Deleted) { Silent = true });
                        mailFolder.Expunge();
                    }
                }
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                sqlBase.ExecuteQuery(statement, out string error);
                Assert.True(string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        private List<Dictionary<string, object>> Rows(string query) => sqlBase.RetrieveData(query);

        internal static ImapClient Imap()
        {
            var imap = new ImapClient();
            imap.Connect("127.0.0.1", 143, SecureSocketOptions.None);
            imap.Authenticate(ImapUser, ImapPassword);
            return imap;
        }

        private static void Deliver(MimeMessage message)
        {
            using (var imap = Imap())
            {
                imap.Inbox.Append(message);
            }
        }

        private static int Count(string folderName)
        {
            using (var imap = Imap())
            {
                var mailFolder = imap.GetFolder(folderName);
                mailFolder.Open(FolderAccess.ReadOnly);
                return mailFolder.Count;
            }
        }

        /// <summary>The one message the SMTP server delivered to the INBOX, once it is there.</summary>
        private static MimeMessage Delivered()
        {
            using (var imap = Imap())
            {
                imap.Inbox.Open(FolderAccess.ReadOnly);
                for (int i = 0; i < 40 && imap.Inbox.Count == 0; i++)
                {
                    Thread.Sleep(250);
                    imap.NoOp();
                }
                Assert.Equal(1, imap.Inbox.Count);
                return imap.Inbox.GetMessage(0);
            }
        }

        private VelravexMailer Mailer() => new VelravexMailer(sqlBase, VelravexVersions.XP, -1, instance, new MailProcessorXP(sqlBase, instance));

        private string Fetch()
        {
            string errors = null;
            Mailer().GetMailForAccounts(0, $"mailaccounts={AccountId}", "test", ref errors, CancellationToken.None);
            return errors;
        }

        private static MimeMessage NewMail(string messageId, string from, string subject, string html)
        {
            var message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse(from));
            message.To.Add(new MailboxAddress("Bureau", ImapUser));
            message.Subject = subject;
            message.MessageId = messageId;
            message.Date = new DateTimeOffset(2024, 3, 5, 10, 15, 0, TimeSpan.Zero);
            message.Body = new TextPart("html") { Text = html };
            return message;
        }

        [Fact]
        public void GetMailForAccounts_StoresTheMessageAgainstItsDossierWithItsAttachments()
        {
            var message = NewMail("regeling-1@schuldeiser.test", "Schuldeiser BV <incasso@schuldeiser.test>", "Betalingsregeling", "<p>Graag een <b>betalingsregeling</b>.</p>");
            var body = new BodyBuilder { HtmlBody = "<p>Graag een <b>betalingsregeling</b>.</p>" };
            body.Attachments.Add("regeling.txt", Encoding.UTF8.GetBytes("termijn 50 euro"), new ContentType("text", "plain"));
            message.Body = body.ToMessageBody();
            Deliver(message);

            Assert.Null(Fetch());

            var bericht = Rows("select * from tkbericht where mailaccountid = 9501").Single();
            int berichtId = bericht.GetAs<int>("berichtid");
            Assert.Equal("regeling-1@schuldeiser.test", bericht.GetAs<string>("messageid"));
            Assert.Equal("Betalingsregeling", bericht.GetAs<string>("onderwerp"));
            Assert.Equal(1, bericht.GetAs<int>("inuit"));
            Assert.Equal(9501, Rows($"select relatieid from tkberichtrol where berichtid = {berichtId} and rolid = 2").Single().GetAs<int>("relatieid"));
            Assert.Equal(950001, Rows($"select dossierid from tkberichtdossier where berichtid = {berichtId}").Single().GetAs<int>("dossierid"));
            var attachment = Rows($"select naam, attachment from tkattachment where berichtid = {berichtId}").Single();
            Assert.Equal("regeling.txt", attachment.GetAs<string>("naam"));
            Assert.Equal("termijn 50 euro", Encoding.UTF8.GetString(Convert.FromBase64String(attachment.GetAs<string>("attachment"))));
            Assert.Contains("<b>betalingsregeling</b>", Rows($"select inhoud from tkberichtcontent where berichtid = {berichtId}").Single().GetAs<string>("inhoud"));

            // the next round starts after the last message fetched
            Assert.Null(Fetch());
            Assert.Single(Rows("select berichtid from tkbericht where mailaccountid = 9501"));
        }

        [Fact]
        public void GetMailForAccounts_UpdatesAMessageStoredBefore()
        {
            // this time in password-protected .2wk files (archive 1)
            Sql("update dmxarchief set statusid = case when archiefid = 1 then 11 else 0 end");
            var message = NewMail("regeling-2@schuldeiser.test", "Schuldeiser BV <incasso@schuldeiser.test>", "Betalingsregeling", "<p>Graag een regeling.</p>");
            var body = new BodyBuilder { HtmlBody = "<p>Graag een regeling.</p>" };
            body.Attachments.Add("regeling.txt", Encoding.UTF8.GetBytes("termijn 50 euro"), new ContentType("text", "plain"));
            message.Body = body.ToMessageBody();
            Deliver(message);
            Assert.Null(Fetch());
            // the account starts over (another UIDVALIDITY, a lost lastuid): the message is stored already
            Sql("update ilmailaccount set lastuid = '' where mailaccountid = 9501", "update tkbericht set onderwerp = 'oud' where mailaccountid = 9501");

            Assert.Null(Fetch());

            var bericht = Rows("select berichtid, onderwerp from tkbericht where mailaccountid = 9501").Single();
            Assert.Equal("Betalingsregeling", bericht.GetAs<string>("onderwerp"));
            Assert.Single(Rows($"select attachmentid from tkattachment where berichtid = {bericht.GetAs<int>("berichtid")}"));
            Assert.Single(Rows($"select brolid from tkberichtrol where berichtid = {bericht.GetAs<int>("berichtid")} and rolid = 2"));
            Assert.EndsWith(".2wk", Rows($"select inhoud from tkberichtcontent where berichtid = {bericht.GetAs<int>("berichtid")}").Single().GetAs<string>("inhoud"));
        }

        [Fact]
        public void GetMailForAccounts_LinksABounceToTheMessageThatCameBack()
        {
            Sql("insert into tkbericht (berichtid, inuit, toestand, mailaccountid, messageid, datumtijd) values (950002, 2, 1, 9501, '950002#5f0c@zalvitor.test', '2024-03-04 09:00')");
            var status = new MessageDeliveryStatus();
            var perMessage = new HeaderList { { "Reporting-MTA", "dns; mx.elders.test" } };
            var perRecipient = new HeaderList { { "Final-Recipient", "rfc822; onbekend@elders.test" }, { "Action", "failed" }, { "Status", "5.1.1" } };
            status.StatusGroups.Add(perMessage);
            status.StatusGroups.Add(perRecipient);
            var original = NewMail("950002#5f0c@zalvitor.test", ImapUser, "Uw aanvraag", "<p>Uw aanvraag</p>");
            var report = new MultipartReport("delivery-status") { new TextPart("plain") { Text = "Het bericht kon niet worden afgeleverd." }, status, new MessagePart { Message = original } };
            var bounce = NewMail("bounce-1@mx.elders.test", "MAILER-DAEMON@mx.elders.test", "Undelivered Mail Returned to Sender", "");
            bounce.Body = report;
            Deliver(bounce);

            Assert.Null(Fetch());

            Assert.Equal(950002, Rows("select reactieop from tkbericht where messageid = 'bounce-1@mx.elders.test'").Single().GetAs<int>("reactieop"));
            Assert.Equal(4, Rows("select toestand from tkbericht where berichtid = 950002").Single().GetAs<int>("toestand"));
        }

        [Fact]
        public void GetMailForAccounts_StoresABounceWhoseReturnedMessageHasNoMessageId()
        {
            var status = new MessageDeliveryStatus();
            status.StatusGroups.Add(new HeaderList { { "Reporting-MTA", "dns; mx.elders.test" } });
            status.StatusGroups.Add(new HeaderList { { "Final-Recipient", "rfc822; onbekend@elders.test" }, { "Action", "failed" }, { "Status", "5.1.1" } });
            var original = NewMail("zonder-id@zalvitor.test", ImapUser, "Uw aanvraag", "<p>Uw aanvraag</p>");
            original.Headers.Remove(HeaderId.MessageId);
            var bounce = NewMail("bounce-2@mx.elders.test", "MAILER-DAEMON@mx.elders.test", "Undelivered Mail Returned to Sender", "");
            bounce.Body = new MultipartReport("delivery-status") { new TextPart("plain") { Text = "Het bericht kon niet worden afgeleverd." }, status, new MessagePart { Message = original } };
            Deliver(bounce);

            Assert.Null(Fetch());

            Assert.Single(Rows("select berichtid from tkbericht where messageid = 'bounce-2@mx.elders.test'"));
        }

        [Fact]
        public void GetMailForAccounts_MovesMailTheServerFlaggedAsSpamToJunk()
        {
            var message = NewMail("spam-1@ergens.test", "iemand@ergens.test", "***SPAM*** Gratis geld", "<p>Klik hier</p>");
            message.Headers.Add("X-Spam-Flag", "YES");
            Deliver(message);

            Assert.Null(Fetch());

            var bericht = Rows("select toestand, spamid from tkbericht where mailaccountid = 9501").Single();
            Assert.Equal(8, bericht.GetAs<int>("toestand"));
            Assert.Equal(-2, bericht.GetAs<int>("spamid"));
            Assert.Equal(0, Count("INBOX"));
            Assert.Equal(1, Count("Junk"));
        }

        [Fact]
        public void GetMailForAccounts_RemovesStoredMailAndSpamAfterTheirDelaysOnlyWithRemoveServerMail()
        {
            Sql("update ilmailaccount set removedelay = 30, spamdelay = 7 where mailaccountid = 9501");
            var recent = NewMail("nieuw-1@ergens.test", "iemand@ergens.test", "Nieuw", "<p>Van gisteren</p>");
            recent.Date = DateTimeOffset.Now.AddDays(-1);
            var spam = NewMail("spam-2@ergens.test", "iemand@ergens.test", "***SPAM*** Gratis geld", "<p>Klik hier</p>");
            spam.Headers.Add("X-Spam-Flag", "YES");
            // of March 2024: older than both delays
            Deliver(NewMail("oud-1@ergens.test", "iemand@ergens.test", "Oud", "<p>Van lang geleden</p>"));
            Deliver(recent);
            Deliver(spam);

            // off, as the test mode leaves it: all stays on the server
            Assert.Null(Fetch());
            Assert.Equal(new[] { 2, 1 }, new[] { Count("INBOX"), Count("Junk") });

            instance.SystemDictionary.Set("removeservermail", true);
            Assert.Null(Fetch());

            Assert.Equal(0, Count("Junk"));
            using (var imap = Imap())
            {
                imap.Inbox.Open(FolderAccess.ReadOnly);
                Assert.Equal(new[] { "Nieuw" }, imap.Inbox.Fetch(0, -1, MessageSummaryItems.Envelope).Select(m => m.Envelope.Subject));
            }
        }

        [Fact]
        public void RecognizedByXpSpamFilter_AppliesTheSpamAndHamRules()
        {
            Sql("insert into tkxspam (spamid, soortspamid, bestemming, isham) values (9501, 4, 'gratis*geld', 0), (9502, 3, '*@vertrouwd.test', 1)");
            var processor = new MailProcessorXP(sqlBase, instance);

            Assert.Equal(9501, processor.RecognizedByXpSpamFilter(0, "", "Gratis extra geld!", "", "iemand@ergens.test", ImapUser));
            Assert.Equal(0, processor.RecognizedByXpSpamFilter(0, "", "Betalingsregeling", "", "iemand@ergens.test", ImapUser));
            Assert.Equal(9502, processor.RecognizedByXpSpamFilter(1, "", "Gratis extra geld!", "", "klant@vertrouwd.test", ImapUser));
        }

        [Fact]
        public void CheckMailAccounts_ReportsTheLoginOfEachServer()
        {
            Sql("update ilsmtp set wachtwoord = 'fout' where smtpid = 9501");

            Mailer().CheckMailAccounts(AccountId.ToString(), out string xml);

            var account = System.Xml.Linq.XElement.Parse(xml).Elements("mailaccount").Single();
            Assert.Equal("9501", account.Attribute("id").Value);
            Assert.Equal("ok", account.Element("imap").Value);
            Assert.NotEqual("ok", account.Element("smtp").Value);
        }

        private void QueueMail(int berichtId, string to)
        {
            Sql("insert into tkbericht (berichtid, kenmerk, inuit, toestand, berichtwijzeid, onderwerp, datumtijd, mailaccountid, archiefid, attachments) " +
                    $"values ({berichtId}, 'mail/24.{berichtId}', 2, 1, 1, 'Uw aanvraag', getdate() - interval '1 hour', 9501, 2, 0)",
                $"insert into tkberichtrol (berichtid, rolid, naam, statusid) values ({berichtId}, 2, 'Bureau', 0)",
                $"insert into tkberichtrol (berichtid, rolid, naam, emailadres, statusid) values ({berichtId}, 1, 'Jan Klant', '{to}', 0)",
                $"insert into tkberichtcontent (berichtid, invoer, inhoud) values ({berichtId}, '', '<html><body><p>Uw aanvraag is ontvangen.</p></body></html>')");
        }

        [Fact]
        public void SendMail_SendsAQueuedMailAndMarksItSent()
        {
            QueueMail(950003, ImapUser);

            Mailer().SendMail(0, "test", $"mailaccountids={AccountId}", CancellationToken.None);

            var sent = Delivered();
            Assert.Equal(ImapUser, sent.To.Mailboxes.Single().Address);
            Assert.Equal("Uw aanvraag", sent.Subject);
            Assert.Equal(ImapUser, sent.From.Mailboxes.Single().Address);
            Assert.Contains("Uw aanvraag is ontvangen.", sent.HtmlBody);
            var bericht = Rows("select klaarop, messageid from tkbericht where berichtid = 950003").Single();
            Assert.NotNull(bericht.GetAs<DateTime?>("klaarop"));
            Assert.Equal(sent.MessageId, bericht.GetAs<string>("messageid"));
            Assert.StartsWith("950003#", sent.MessageId);
            Assert.Equal(new[] { 15 }, Rows("select distinct statusid from tkberichtrol where berichtid = 950003").Select(r => r.GetAs<int>("statusid")));
        }

        [Fact]
        public void SendMail_SendsTheAttachmentsFromTheArchiveAndMovesThemToTheCurrentOne()
        {
            QueueMail(950005, ImapUser);
            // the message in password-protected .2wk files (archive 1); new mail goes to the database (archive 2)
            string password = Utilities.CreateInstance(sqlBase, instance, true).GetPasswordXP(sqlBase.RetrieveScalar<int>("SELECT TOP 1 zworkid FROM a2database"));
            void Archive(string name, string entry, string text)
            {
                using (var content = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                {
                    _elmeVik.ZipArchiveSecure.WriteToFile(content, Path.Combine(folder, name), entry, password);
                }
            }
            Archive("mail.2wk", "mail.html", "<html><body><p>Zie de offerte.</p></body></html>");
            Archive("offerte.2wk", "offerte.txt", "offerte van 120 euro");
            string file = Path.Combine(folder, "offerte.2wk");
            Sql("update tkbericht set attachments = 1, archiefid = 1 where berichtid = 950005",
                "update tkberichtcontent set inhoud = '[&berichten]/mail.2wk' where berichtid = 950005",
                "insert into tkattachment (attachmentid, berichtid, volgnummer, contenttype, naam, encoding, attachment) " +
                    "values (950005, 950005, 1, 'file', 'offerte.txt', 'file', '[&berichten]/offerte.2wk')");

            Mailer().SendMail(0, "test", $"mailaccountids={AccountId}", CancellationToken.None);

            var sent = Delivered();
            Assert.Contains("Zie de offerte.", sent.HtmlBody);
            var attachment = (MimePart)sent.Attachments.Single();
            Assert.Equal("offerte.txt", attachment.FileName);
            using (var content = new MemoryStream())
            {
                attachment.Content.DecodeTo(content);
                Assert.Equal("offerte van 120 euro", Encoding.UTF8.GetString(content.ToArray()));
            }
            var stored = Rows("select encoding, attachment from tkattachment where attachmentid = 950005").Single();
            Assert.Equal("base64", stored.GetAs<string>("encoding"));
            Assert.Equal("offerte van 120 euro", Encoding.UTF8.GetString(Convert.FromBase64String(stored.GetAs<string>("attachment"))));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void SendMail_RecordsTheRefusalOfTheServer()
        {
            // an address of the server's own domain that has no mailbox there
            QueueMail(950004, "weg@" + ImapUser.Split('@').Last());

            Mailer().SendMail(0, "test", $"mailaccountids={AccountId}", CancellationToken.None);

            Assert.Equal(0, Count("INBOX"));
            var bericht = Rows("select toestand, stuurinfo, klaarop from tkbericht where berichtid = 950004").Single();
            Assert.Equal(3, bericht.GetAs<int>("toestand"));
            Assert.Contains("550", bericht.GetAs<string>("stuurinfo"));
            Assert.Null(bericht.GetAs<DateTime?>("klaarop"));
        }
    }
}
