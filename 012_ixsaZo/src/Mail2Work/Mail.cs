/*
 * Stores one received mail, wrapped in an InMail, in one of two database layouts, chosen by
 * MailInfo.destination. HandleMail is the main entry point. It reads the attachments, takes new
 * keys, records the sender and recipient roles and decides a spam rule. For Velravex2 it then
 * writes dmbestand and dmbericht rows, a .2wk archive holding a PDF, the HTML, the headers and the
 * attachments, and dmocr rows. For any other destination it writes the tk message tables through
 * SaveintoXP. BerichtId, BestandId, EncryptBestand and Bijlagen are shared state that the later
 * save steps read, so HandleMail or ExtractMail must set them first.
 */
using _elmeVik;
using _elmeVik.Mail;
using static _elmeVik.MailBase;
using _ixsaZo.Helpers;
using _selraLio;
using _selraLio.Enums;
using Enums = _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Mail;
using DevExpress.XtraRichEdit;
using Limilabs.Client.IMAP;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Limilabs.Mail.Tools;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;

namespace _ixsaZo.Mail2Work
{
    /// <summary>
    /// Holds one incoming mail together with the keys and archive path under which it is stored;
    /// the public read-only properties pass straight through to the wrapped InMail.
    /// </summary>
    public class Mail
    {
        /// <summary>
        /// Runs every query this class issues; the SQL is built by string interpolation, with
        /// values passed through the Quote helper.
        /// </summary>
        readonly ISqlBase sqlBase;
        /// <summary>
        /// Supplies the destination version, the table prefix, the archive password, the user id
        /// and the lists of known emails, websites and account aliases used to resolve senders and
        /// recipients.
        /// </summary>
        readonly VelravexMailer MailInfo;
        /// <summary>
        /// Key of the dmbestand row; HandleMail assigns it only for Velravex2, otherwise it keeps
        /// its value (0 after construction); it also names the archive files, as in mail42.2wk and
        /// mail42.pdf.
        /// </summary>
        public int BestandId { get; set; }
        /// <summary>
        /// Key of the message row, taken by HandleMail before any role is saved, because every
        /// tkberichtrol insert and SaveStapel reference it.
        /// </summary>
        public int BerichtId { get; set; }
        public int MailAccountId { get; set; }

        /// <summary>
        /// Address of the mailbox being read; SaveintoXP uses it to add a bcc role when a duplicate
        /// mail did not visibly address this box.
        /// </summary>
        readonly string CurrentMailBox;

        public IMail Original
        {
            get => EMail.Original;
        }

        /// <summary>
        /// Returns the SpamRule value that HandleMail decided.
        /// </summary>
        public int IsSpam
        {
            get => EMail.SpamRule;
        }

        public List<Person> From { get => EMail.From; }

        public string MessageId { get => EMail.MessageId; }
        public ProviderMessageIdentifier ProviderMessageId { get => EMail.ProviderMessageId; }

        public System.Collections.ObjectModel.ReadOnlyCollection<MimeMessageDispositionNotification> ReadReceipts
        {
            get => EMail.ReadReceipts;
        }
        public List<Flag> Flags
        {
            get => EMail.Flags;
        }

        /// <summary>
        /// Full path of the .2wk archive returned by SetEncryptedFile; SaveAttachment,
        /// SaveDMBestand and Save2WkFile all read it, so it must be assigned before they run.
        /// </summary>
        public string EncryptBestand { get; set; }

        /// <summary>
        /// Deferred sequence from ReadAttachments: every enumeration runs the Select again and
        /// builds new AttachmentStruct values with new MemoryStream objects over the attachment
        /// bytes.
        /// </summary>
        IEnumerable<AttachmentStruct> Bijlagen { get; set; }




        /// <summary>
        /// Routes one attachment. MIME types in the key list, compared case-insensitively against
        /// the whole MimeType string, go to SaveKey and do not use up a sequence number. Any other
        /// attachment raises volgNummer by one and is added to the archive. Example: ExtractMail
        /// starts at 1, so the first attachment that has no file name is stored as "2.txt".
        /// </summary>
        void SaveAttachment(AttachmentStruct attachment, ref int volgNummer, string password)
        {
            if (new string[] { "pkcs7-signature", "pgp-keys", "application/pgp-encrypted" }.Contains(attachment.MimeType, StringComparer.OrdinalIgnoreCase))
            {
                SaveKey(attachment);
            }
            else
            {
                volgNummer++;
                // Path.GetFileName drops any folder part of the sender-supplied name, so the entry
                // lands at the top level of the archive.
                ZipArchiveSecure.AddToFile(attachment.AttachmentStream, this.EncryptBestand, System.IO.Path.GetFileName(attachment.FileName ?? $"{volgNummer}.txt"), password);

            }
        }

        /// <summary>
        /// Wrapped mail from which every property, attachment and header is read.
        /// </summary>
        InMail EMail { get; set; }


        string RelatieReferentie { get; set; }

        /// <summary>
        /// Merges the visual parts (Inline = true) and the non-visual parts (Inline = false).
        /// Save2WkFile uses this flag to decide which parts become data URIs in the body and which
        /// get dmocr rows.
        /// </summary>
        private IEnumerable<AttachmentStruct> ReadAttachments()
        {
            IEnumerable<AttachmentStruct> bijlages = EMail.Visuals.Select(a => new AttachmentStruct()
            {
                AttachmentStream = new MemoryStream(a.Data),
                ContentId = a.ContentId,
                Name = a.SafeFileName,
                FileName = a.FileName,
                MimeType = a.MimeType,
                Inline = true
            });

            // Union compares the structs field by field, and MemoryStream uses reference equality,
            // so each element with its own new stream stays distinct and nothing is merged.
            bijlages = bijlages.Union(EMail.NonVisuals.Select(a => new AttachmentStruct()
            {
                AttachmentStream = new MemoryStream(a.Data),
                ContentId = a.ContentId,
                Name = a.SafeFileName,
                FileName = a.FileName,
                MimeType = a.MimeType,
                Inline = false
            }));
            return bijlages;
        }
        /// <summary>
        /// Value type: copies share the same MemoryStream reference, so disposing one copy's stream
        /// affects them all.
        /// </summary>
        public struct AttachmentStruct
        {
            public MemoryStream AttachmentStream;
            public string ContentId;
            public string Name;
            public string FileName;
            public string MimeType;
            public bool Inline;
        }


        int VanRelatieId { get; set; } = 0;

        /// <summary>
        /// Only stores the dependencies; BerichtId and BestandId stay 0 until HandleMail assigns
        /// them, and no database work happens here.
        /// </summary>
        public Mail(InMail mail, ISqlBase sqlBase, VelravexMailer mailinfo, string currentMailBox)
        {
            this.sqlBase = sqlBase;
            MailInfo = mailinfo;
            CurrentMailBox = currentMailBox;
            EMail = mail;

        }

        /// <summary>
        /// Looks for this mail among the stored incoming messages. It returns the first row with
        /// the id, toestand, klaar (1 when klaarop is set, else 0) and op. It returns null when the
        /// mail has no message id or nothing matches.
        /// </summary>
        public DataRow Exists()
        {
            if (string.IsNullOrEmpty(EMail.MessageId)) return null;
            // Velravex2 rows are identified by bestandid, the other layout by berichtid; the alias
            // "id" gives callers one column name for both.
            string idcol = MailInfo.destination == VelravexVersions.Velravex2 ? "bestandid" : "berichtid";
            var check = sqlBase.RetrieveDataTable($@"SELECT TOP 1 {idcol} as id, toestand, case when klaarop is null then 0 else 1 end as klaar, op
                                            FROM {MailInfo.tablePrefix}bericht 
                                            WHERE inberichtid = 1 AND inuit = 1 and messageid = {EMail.MessageId.Quote()} and datumtijd = {EMail.Date.Quote(null, 1)}", out _);
            // A match needs both messageid and datumtijd to be equal, so the same message id with
            // another date counts as a new mail.
            return check.Rows.Count == 0 ? null : check.Rows[0];

        }

        /// <summary>
        /// Builds the archive from the attachments alone: it loads them, sets the archive path from
        /// the current BestandId and saves each through SaveAttachment. It returns true whenever no
        /// exception escapes; with BestandId still 0 the file is named mail0.2wk.
        /// </summary>
        public bool ExtractMail(string velravexPassword)
        {
            Bijlagen = ReadAttachments();
            // Must run before the loop because SaveAttachment writes to EncryptBestand.
            EncryptBestand = SetEncryptedFile();
            // Passed by ref so SaveAttachment's increments carry over to the next attachment and
            // give fallback names their numbers.
            int volgnummer = 1;
            foreach (var attach in Bijlagen)
            {
                SaveAttachment(attach, ref volgnummer, velravexPassword);
            }
            try
            {

            }
            finally
            {
                Bijlagen.ToList().ForEach(a => a.AttachmentStream.Dispose());
            }
            // Failures show up only as exceptions, never as a false result.
            return true;

        }

        /// <summary>
        /// Works out &lt;archiefmap&gt;\&lt;YearWeek of the mail date&gt;\mail&lt;BestandId&gt;.2wk
        /// and creates the week folder. Example: BestandId 42 gives ...\&lt;week&gt;\mail42.2wk. A
        /// missing archiefmap setting becomes "", which makes the path relative to the working
        /// folder. Any error is logged and rethrown.
        /// </summary>
        private string SetEncryptedFile()
        {
            // Grouping by the week of the mail date, not the processing date, keeps an old mail in
            // the folder of the week it was sent.
            string filePath = Path.Combine(VelraVexSession.Instance.SystemDictionary.GetAs<string>("archiefmap").NullDefaultString(""), EMail.Date.YearWeek());
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(VelraVexSession.Instance.SystemDictionary.GetAs<string>("archiefmap").NullDefaultString(""));
                // Reads the access rules of the archive root so the week folder is created with
                // the same security; if the folder already exists, CreateDirectory creates
                // nothing.
                DirectorySecurity dirSecurity = dirInfo.GetAccessControl();
                Directory.CreateDirectory(filePath, dirSecurity);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            // The name depends on BestandId, so it must already hold the key for this mail.
            string fullFilename = Path.Combine(filePath, $"mail{BestandId}.2wk");
            return fullFilename;
        }



        /// <summary>
        /// Fills the Velravex2 archive. It renders mailContent, with inline images embedded as data
        /// URIs, to a PDF and writes that first. It then adds the raw HTML, headers.txt and every
        /// attachment to the same archive path. Alongside, it inserts one dmocr row with the
        /// document text and one placeholder row for each non-inline attachment.
        /// </summary>
        private void Save2WkFile(string mailContent)
        {
            string body = EMail.Body;
            // Only inline parts are embedded. Example: ContentId "img1" with MimeType image/png
            // turns "cid:img1" into "data:image/png;base64,<bytes>".
            foreach (var a in Bijlagen.Where(a => a.Inline))
            {
                // MemoryStream.ToArray returns the whole buffer whatever the stream position is,
                // so an earlier read does not shorten the image.
                body = body.Replace($"cid:{a.ContentId}", $"data:{a.MimeType};base64,{Convert.ToBase64String(a.AttachmentStream.ToArray())}");
            }

            // Plain-text bodies are HTML-encoded and wrapped so the rich-edit server renders them
            // as text instead of reading them as markup.
            if (!EMail.IsHtml)
            {
                body = $"<html><body>{body.HtmlEncode(true)}</body></html>";
            }
            // Receives the PDF export and is handed to WriteToFile after it is rewound.
            MemoryStream richdocument = new MemoryStream();
            using (var richEdit = new RichEditDocumentServer())
            {
                // mailContent ends with the raw EMail.Body (see createMailIdentificationForPdf),
                // so Replace swaps it for the processed body. The empty-body check is needed
                // because string.Replace throws when the text to find is empty.
                richEdit.HtmlText = string.IsNullOrEmpty(EMail.Body) ? mailContent : mailContent.Replace(EMail.Body, body);
                richEdit.ExportToPdf(richdocument);

                // The export leaves the position at the end; without rewinding, zero bytes would
                // be read into the archive.
                richdocument.Seek(0, SeekOrigin.Begin);
                // The PDF goes in through WriteToFile, while the later entries use AddToFile on
                // the same path, so this call must stay first.
                ZipArchiveSecure.WriteToFile(richdocument, EncryptBestand, $"mail{BestandId}.pdf", MailInfo.velravexPassword, true);

                int ocrId = sqlBase.GetPrimaryKey("dmocr");
                sqlBase.ExecuteQuery("INSERT INTO dmocr(ocrid, bestandid, pagina, regel, status, inhoud) VALUES (" +
                    $"{ocrId}, {BestandId},0,0,0, {richEdit.Text.Quote()})", out string err);
            }
            // Stores the header-plus-body HTML exactly as built, without the data-URI
            // substitution.
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(mailContent)))
            {
                ZipArchiveSecure.AddToFile(ms, EncryptBestand, $"mail{BestandId}.html", MailInfo.velravexPassword);
            }
            // Keeps the complete header block next to the rendered mail.
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(EMail.ConcatHeaders())))
            {
                ZipArchiveSecure.AddToFile(ms, EncryptBestand, "headers.txt", MailInfo.velravexPassword);
            }
            // Counts only non-inline attachments and is stored in the regel column. Example: three
            // attachments, one inline, give regel values 1 and 2.
            int pageNr = 1;
            foreach (AttachmentStruct a in Bijlagen)
            {
                // Every attachment, inline ones too, is added under its FileName as sent; unlike
                // SaveAttachment, no folder part is stripped.
                ZipArchiveSecure.AddToFile(a.AttachmentStream, EncryptBestand, a.FileName, MailInfo.velravexPassword);
                //Bijlage gescand:
                if (!a.Inline)
                {
                    // Each non-inline attachment gets its own key and a row with fixed placeholder
                    // text in inhoud, linked by attachmentnaam.
                    int ocrId = sqlBase.GetPrimaryKey("dmocr");
                    sqlBase.ExecuteQuery($"INSERT INTO dmocr(ocrid, bestandid, attachmentnaam, pagina, regel, status, inhoud) VALUES ({ocrId}, {BestandId}, {a.FileName.Quote()}, 0,{pageNr++},0, 'gescande tekst uit bijlage')", out string err);

                }

            }
        }

        /// <summary>
        /// Inserts the dmbestand row for BestandId, with the subject as referentie, the archive
        /// path as identificatie and the mail date split into date, year, month and week. It
        /// returns true when the query reports no error. It must run after SetEncryptedFile,
        /// because it stores EncryptBestand.
        /// </summary>
        public bool SaveDMBestand(int gebruikerId)
        {
            sqlBase.ExecuteQuery($@"INSERT INTO dmbestand(bestandid,bron, paginas,volgnummer, referentie, identificatie, op, door, actueel,ocrstatus, datum, jaar, maand, week, archief,stapelid)
                    VALUES (
                        {BestandId},0, 1, 1, {EMail.Subject.Quote()},
                        {EncryptBestand.Quote()}, dbo.werkmoment(),{gebruikerId},1,0, {EMail.Date.ToString("yyyy-MM-dd").Quote()},
                        {EMail.Date:yyyy}, {EMail.Date:MM}, {EMail.Date.Date2Week()},'',0)", out string err);
            // Success is judged only by the error text being empty, not by the affected row count.
            return string.IsNullOrEmpty(err);
        }
        /// <summary>
        /// Builds the header block placed above the body in the PDF: the kenmerk with single quotes
        /// trimmed, the subject, the date in the culture's full "F" pattern, and the sender, To and
        /// Cc names with angle brackets escaped. It adds an attachment row when non-visual parts
        /// exist and appends the raw body last.
        /// </summary>
        private string createMailIdentificationForPdf(InMail EMail, string knmrk, string fromName, string toName, string ccName)
        {
            string thStyle = "style='font-family:arial;font-size:9pt;font-weight:bolder;text-align:center;'";
            string leftTdStyle = "style='font-family:arial;font-size:9pt;width:10%;text-align:right;'";
            string rightTdStyle = "style='font-family:arial;font-size:11pt;width:90%;'";

            // The names come from SaveIncomingMailFrom and SaveIncomingMailRol, which can contain
            // "relatie<email>", so < and > are escaped to keep the address visible in the HTML.
            string output = $@"<table width=100%><tr><td {thStyle} colspan=2>{knmrk.Trim('\'')}</td></tr>
                                <tr><td {leftTdStyle}>Onderwerp:&nbsp;</td><td {rightTdStyle}>{EMail.Subject} </td></tr>
                                <tr><td {leftTdStyle}'>Datum:&nbsp;</td><td {rightTdStyle}>{EMail.Date:F}</td></tr>
                                <tr><td {leftTdStyle}'>Afzender:&nbsp;</td><td {rightTdStyle}>{fromName.Replace(">", "&gt;").Replace("<", "&lt;")}</td></tr>
                                <tr><td {leftTdStyle}'>Aan:&nbsp;</td><td {rightTdStyle}>{toName.Replace(">", "&gt;").Replace("<", "&lt;")}</td></tr>
                                <tr><td {leftTdStyle}'>CC:&nbsp;</td><td {rightTdStyle}>{ccName.Replace(">", "&gt;").Replace("<", "&lt;")}</td></tr>";
            // Label example: one attachment gives "Bijlage:", three give "Bijlagen (3):", followed
            // by the file names joined with ";".
            if (EMail.NonVisuals.Count() > 0)
            {
                output += $"<tr><td {leftTdStyle}>Bijlage{(EMail.NonVisuals.Count() > 1 ? $"n ({EMail.NonVisuals.Count()})" : "")}:&nbsp;</td><td {rightTdStyle}>{string.Join(";", EMail.NonVisuals.Select(e => e.FileName).ToList())}</td></tr>";

            }
            // The body must stay the last text of the result: Save2WkFile finds it by this exact
            // string to swap in the processed body.
            output += "<tr><td colspan=2><hr/></td></tr></table>" + EMail.Body;
            return output;
        }
        /// <summary>
        /// Opslag in WorkNetDB en files
        /// </summary>
        /// <param name="replyToBerichtId"></param>

        /// <returns>1: mogelijk spam, anders 0</returns>
        public int HandleMail(int replyToBerichtId, int mailboxId, string mailUid)
        {
            // Loads the attachment sequence again because this entry point does not go through
            // ExtractMail.
            Bijlagen = ReadAttachments();

            // The key is taken from the prefixed bericht table before the roles are saved, because
            // the role inserts write BerichtId.
            BerichtId = sqlBase.GetPrimaryKey($"{MailInfo.tablePrefix}bericht");
            if (MailInfo.destination == VelravexVersions.Velravex2)
            {
                // Only Velravex2 uses a dmbestand row; for other destinations BestandId keeps its
                // earlier value.
                BestandId = sqlBase.GetPrimaryKey("dmbestand");
            }
            // Set to true by SaveIncomingMailRol when any recipient resolves to a mail account
            // with an id above 0; it only ever changes from false to true.
            bool RelatieGevonden = false;
            // The sender is resolved first; isKnownRelation is true on an exact known address, or
            // on a domain match confirmed by a known website.
            string fromName = SaveIncomingMailFrom(Original.From, out bool isKnownRelation);
            string toName = SaveIncomingMailRol((int)MailbaseRol.aan, Original.To, mailUid, ref RelatieGevonden);
            string ccName = SaveIncomingMailRol((int)MailbaseRol.cc, Original.Cc, mailUid, ref RelatieGevonden);
            // The bcc names are not shown anywhere, but their role rows are still written and they
            // can still set RelatieGevonden.
            SaveIncomingMailRol((int)MailbaseRol.bcc, Original.Bcc, mailUid, ref RelatieGevonden);
            // Order matters. A known sender always counts as OK, whatever the spam header says.
            // Otherwise an x-spam-flag header decides: "yes" gives POSSIBLE_SPAM, and any other
            // value leaves the rule as InMail had it. Only when no such header exists does an
            // unknown recipient account give UNKNOWN; otherwise the rule is OK.
            if (isKnownRelation)
            {
                EMail.SpamRule = SpamRule.OK;
            }
            else if (EMail.Headers.ContainsKey("x-spam-flag"))
            {
                // ToLower makes "YES" and "Yes" count the same as "yes".
                if (EMail.Headers["x-spam-flag"].ToLower() == "yes")
                {
                    EMail.SpamRule = SpamRule.POSSIBLE_SPAM;
                }
            }
            else if (!RelatieGevonden)
            {
                EMail.SpamRule = SpamRule.UNKNOWN;
            }
            else
            {
                EMail.SpamRule = SpamRule.OK;
            }
            // The same kenmerk text goes to the PDF header, to the stored message row and, on the
            // other path, to SaveintoXP.
            string mailIdentification = "todopietspagettiwwwasikmaar een italisaan, nee denk lasagne, mooie laagjes";
            // The two layouts part here: Velravex2 writes dmbestand, dmbericht and the archive,
            // while any other destination writes the tk tables.
            if (this.MailInfo.destination == VelravexVersions.Velravex2)
            {
                string mailContent = createMailIdentificationForPdf(EMail, mailIdentification, fromName, toName, ccName);

                EncryptBestand = SetEncryptedFile();
                // The message row and the archive are written only when the dmbestand insert
                // reported no error; otherwise nothing more is stored and 0 is returned.
                if (SaveDMBestand(MailInfo.UserId))
                {
                    // A replyToBerichtId above 0 stores the message with the Uitgaand direction;
                    // otherwise it is Inkomend.
                    SaveBericht(BerichtId, (replyToBerichtId > 0 ? (int)Enums.Richting.Uitgaand : (int)Enums.Richting.Inkomend), MailInfo.UserId,
                    mailIdentification, replyToBerichtId, EMail.SpamRule, fromName, toName, ccName);
                    Save2WkFile(mailContent);
                    // Any rule other than OK, UNKNOWN included, returns 1 to flag possible spam.
                    return EMail.SpamRule == SpamRule.OK ? 0 : 1;
                }
                return 0;
            }
            else
            {
                // On this path the result is always 0, whatever spam rule was decided.
                SaveintoXP(BerichtId, Original, mailUid, new ImapFolder(), null, mailIdentification);
                return 0;
            }
        }

        /// <summary>
        /// Saves the mail into the XP message tables
        /// </summary>
        private void SaveintoXP(int berichtId, IMail mail, string uid, ImapFolder mailFolder, object mailHandler, string kenmerk)
        {
            // Renders the complete message as UTF-8 and keeps the text before the first blank
            // line, which is the header block. If no "\r\n\r\n" is present, IndexOf returns -1 and
            // Substring throws.
            string rawheaders = Encoding.UTF8.GetString(mail.Render());
            rawheaders = rawheaders.Substring(0, rawheaders.IndexOf("\r\n\r\n"));

            List<MailAddress> BccRollen = new List<MailAddress>();

            var mailBody = new StringBuilder();

            // Surrounding angle brackets are stripped before the message id is compared and
            // stored.
            string cleanMessageId = (mail.MessageID ?? "").TrimStart('<').TrimEnd('>');
            mailBody.Clear();
            mailBody.AppendLine("SELECT berichtid, toestand, op, datumtijd, mailuid, stuurinfo");
            mailBody.AppendLine("FROM tkbericht");
            mailBody.AppendLine("WHERE inberichtid = 1");
            mailBody.AppendLine("  AND inuit = 1");
            mailBody.AppendLine("  AND messageid = " + cleanMessageId.Quote());
            mailBody.AppendLine("  AND datumtijd = " + mail.Date.Quote(null, 1));

            // Checks whether tkbericht already holds this incoming message with the same id and
            // date; this table name is fixed and does not use tablePrefix.
            var resultset = sqlBase.RetrieveData(mailBody.ToString(), "");
            // For a message that is already stored, only extra bcc roles are recorded; no new
            // message row is written.
            if (resultset.Count > 0)
            {
                BccRollen = mail.Bcc.ToList();
                // A mail that reached this box with no Bcc, no Cc and a To that is empty or names
                // another address must have been delivered as a blind copy, so the current mailbox
                // is added as a bcc role.
                if (mail.Bcc.Count > 0)
                {
                    BccRollen = mail.Bcc.ToList();
                }
                else if ((mail.To.Count == 0 || string.IsNullOrEmpty(mail.To[0].GetMailboxes()[0].Address) || mail.To[0].GetMailboxes()[0].Address != CurrentMailBox) && mail.Cc.Count == 0 && mail.Bcc.Count == 0)
                {
                    BccRollen.Add(new MailBox(CurrentMailBox));
                }
                bool RelatieGevonden = false;
                SaveIncomingMailRol((int)MailbaseRol.bcc, BccRollen, uid, ref RelatieGevonden);
            }
            else
            {
                // bericht is already a quoted SQL literal; later cid rewrites therefore double any
                // single quotes, and it is appended into the content insert without quoting it
                // again.
                string bericht = mail.IsHtml ? mail.Html.Quote() : mail.Text.Quote();
                // Counts only non-visual parts, and stores SQL null instead of 0 when there are
                // none.
                string attachments = mail.NonVisuals.Count == 0 ? "null" : mail.NonVisuals.Count.ToString();
                mailBody.Clear();
                mailBody.AppendLine($"INSERT INTO tkbericht (berichtid, kenmerk, datumtijd, inuit, toestand, inberichtid, berichtwijzeid, reactieop, onderwerp, door, op, attachments, messageid, stuurinfo, afzender, aan, spamid, door2serve) ");
                // OUTPUT returns the new berichtid from the insert; the value is not read here.
                mailBody.AppendLine("OUTPUT inserted.berichtid");
                mailBody.AppendLine("VALUES (");
                mailBody.AppendLine($"{berichtId},");
                mailBody.AppendLine(kenmerk.Quote() + ",");
                mailBody.AppendLine(mail.Date.Quote(null, 1) + ",");
                mailBody.AppendLine("1,"); //inkomend
                mailBody.AppendLine("1,"); //GELEZEN
                mailBody.AppendLine("1,"); //gekoppeld ??
                mailBody.AppendLine("1,"); //Emailaccount
                mailBody.AppendLine($"0,");      //email reactie op
                mailBody.AppendLine(mail.Subject.Quote() + ",");
                mailBody.AppendLine($"{VelraVexSession.Instance.UserId},");
                mailBody.AppendLine(DateTime.Now.Werkmoment().Quote(null, 1) + ",");
                mailBody.AppendLine(attachments + ",");
                mailBody.AppendLine(cleanMessageId.Quote() + ",");
                mailBody.AppendLine(EMail.To.Quote() + ",");
                mailBody.AppendLine(EMail.From.Quote() + ",");      //v.emailadres
                mailBody.AppendLine(EMail.To.Quote() + ",");      //aan
                // The numeric rule that HandleMail set before calling this method.
                mailBody.AppendLine($"{EMail.SpamRule}" + ",");      //spam score
                mailBody.AppendLine("1)");
                sqlBase.ExecuteQuery(mailBody.ToString());
                // Each entry of the full attachment list, inline parts included, gets a
                // tkattachment row.
                if (mail.Attachments.Count > 0)
                {
                    mailBody.Clear();
                    int Id;
                    // Attachment ids come from the counter row 633 in a8tabel: the next value is
                    // read, then the counter is raised by the number of attachments. Example:
                    // laatste 100 with 3 attachments gives ids 101, 102 and 103 and stores 103.
                    Id = sqlBase.RetrieveScalar<int>("SELECT laatste + 1 FROM a8tabel WHERE tabelid=633", out string errmess).NullDefaultInt(0);
                    sqlBase.ExecuteQuery($"UPDATE a8tabel SET laatste={Id + mail.Attachments.Count - 1} WHERE tabelid = 633");
                    // Format template: {8} is the attachment id, {0}-{7} follow the column order;
                    // the values are inserted as arguments, so braces inside them are not read as
                    // placeholders.
                    mailBody.AppendLine("INSERT INTO tkattachment (attachmentid, berichtid, volgnummer, contenttype, id, naam, contentid, encoding, attachment)");
                    mailBody.AppendLine("VALUES({8},");
                    mailBody.AppendLine("{0},");
                    mailBody.AppendLine("{1},");
                    mailBody.AppendLine("{2},");
                    mailBody.AppendLine("{3},");
                    mailBody.AppendLine("{4},");
                    mailBody.AppendLine("{5},");
                    mailBody.AppendLine("{6},");
                    mailBody.AppendLine("{7})");

                    // Inline files go under berichten\<yyyyMM of the mail date>\<berichtId> inside
                    // FileDir; if the mail has no date, Path.Combine receives null and throws.
                    string bestand = Path.Combine("berichten", mail.Date?.ToString("yyyyMM"), berichtId.ToString());
                    string filename = Path.Combine(VelraVexSession.Instance.FileDir, bestand);
                    // Starts true and is cleared after the first CreateDirectory, so the folder is
                    // created at most once per mail, and only when some attachment is referenced
                    // inline.
                    bool DirExists = true;
                    string SQl = string.Empty;
                    // 1-based position of the attachment, stored as volgnummer and used to pick
                    // its id from the reserved range.
                    int teller = 0;
                    foreach (MimeData att in mail.Attachments)
                    {
                        teller++;
                        // An attachment whose cid appears in the body is written to disk, and the
                        // body reference is changed to a "[&filedir]" relative path. Its row
                        // stores 'file' as the encoding and the full path as the data. Any other
                        // attachment is stored inline as base64.
                        if (att.ContentId != null && bericht.Contains("cid:" + att.ContentId))
                        {
                            if (DirExists)
                            {
                                System.IO.Directory.CreateDirectory(filename);
                                DirExists = false;
                            }

                            string filePath = Path.Combine(bestand, Path.GetFileName(att.FileName));
                            att.Save(Path.Combine(VelraVexSession.Instance.FileDir, filePath));
                            // Single quotes are doubled because the path is spliced into the
                            // already quoted bericht literal.
                            bericht = bericht.Replace("cid:" + att.ContentId, "[&filedir]" + filePath.Replace("'", "''"));
                            SQl = string.Format(mailBody.ToString()
                                                                , berichtId
                                                                , teller
                                                                , att.ContentType.ToString().Quote()
                                                                , 0
                                                                , att.FileName.Quote()
                                                                , att.ContentId.Quote("null")
                                                                , "'file'"
                                                                , Path.Combine(VelraVexSession.Instance.FileDir, filePath).Quote()
                                                                , Id + teller - 1
                                                                );
                        }
                        else
                        {
                            // The raw bytes are base64-encoded here, whatever their original
                            // transfer encoding was; that encoding name, or 'base64' when there is
                            // none, goes into the encoding column.
                            string bijlage = Convert.ToBase64String(att.Data);
                            SQl = string.Format(mailBody.ToString(), berichtId
                                                                , teller
                                                                , att.ContentType.ToString().Quote()
                                                                , 0
                                                                , att.FileName.Quote()
                                                                , att.ContentId.Quote("null")
                                                                , att.ContentTransferEncoding == null ? "'base64'" : att.ContentTransferEncoding.Name.Quote("null")
        , bijlage.Quote()
                                                                , Id + teller - 1
                                                                );
                        }
                        sqlBase.ExecuteQuery(SQl);
                    }
                }

                // The content row must follow the attachment loop, because that loop rewrites the
                // cid references in bericht.
                mailBody.Clear();
                mailBody.AppendLine("INSERT INTO tkberichtcontent (berichtid, invoer, inhoud) VALUES (");
            mailBody.AppendLine($"{berichtId},");
                mailBody.AppendLine(rawheaders.Quote() + ",");
                mailBody.AppendLine(bericht + ")");
                sqlBase.ExecuteQuery(mailBody.ToString());

                // The header name is matched case-insensitively, and the flag is set if any of its
                // values is "yes" in any casing.
                bool PossibleSpam = false;
                if (mail.Headers.AllKeys.Contains("x-spam-flag", StringComparer.InvariantCultureIgnoreCase))
                {
                    string xspamheader = mail.Headers.AllKeys.Where(k => k.ToLower() == "x-spam-flag").FirstOrDefault();
                    List<string> xspamflag = mail.Headers.GetValues(xspamheader);
                    PossibleSpam = xspamflag.Contains("yes", StringComparer.InvariantCultureIgnoreCase);
                }

                var prefix = "***SPAM***";
                var mailsubject = mail.Subject;
                //Subjects worden vaak in spam voorzien door verzenders, dit dan even afhalen
                //voor gebruiksgemak.
                if (PossibleSpam && EMail.SpamRule == SpamRule.OK &&
                    mailsubject.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                {
                    mailsubject = mailsubject.Remove(0, prefix.Length).Trim();
                }
                // Marks the message as done (toestand 99, klaardoor and klaarop) when a joined
                // role row is an incoming role with status 2 or an outgoing non-sender role with
                // status 15; rows already handled, with klaardoor set, are left alone.
                sqlBase.ExecuteQuery($@"UPDATE tkbericht SET toestand=99, klaardoor=door, klaarop=datumtijd FROM tkbericht INNER JOIN tkberichtrol on tkbericht.berichtid=tkberichtrol.berichtid WHERE tkbericht.berichtid={berichtId} AND ISNULL(klaardoor,0) = 0 AND ((rolid <> 2 AND inuit = 2 AND statusid = 15) OR (inuit = 1 and statusid = 2))");

                // For any non-OK rule, the role rows 1, 3 and 4 of this message get status 8.
                if (EMail.SpamRule != SpamRule.OK)
                {
                    sqlBase.ExecuteQuery($@"UPDATE tkberichtrol SET statusid=8 WHERE tkberichtrol.berichtid={berichtId} AND tkberichtrol.rolid in (1,3,4)");
                }

                // A bounce takes precedence: when one is found, reactieop points at the original
                // message id; only non-bounces are linked by In-Reply-To.
                var checkBounce = CheckBounce(mail);
                if (checkBounce != -1)
                {
                    sqlBase.ExecuteQuery($"UPDATE tkbericht SET reactieop={checkBounce} WHERE berichtid={berichtId}");
                }
                else if (mail.IsReply)
                {
                    string messageId = mail.InReplyTo;
                    // Links to the first stored message with the replied-to id; if none exists,
                    // the subquery yields NULL.
                    sqlBase.ExecuteQuery($"UPDATE tkbericht set reactieop=(SELECT top 1 berichtid FROM tkbericht WHERE messageid={messageId.Quote()}) WHERE berichtid={berichtId}");
                }
            }
        }

        /// <summary>
        /// Uses the Limilabs Bounce examiner. For a bounce, each message/rfc822 or
        /// text/rfc822-headers attachment is parsed as a mail. When its message id ends with the
        /// fixed domain suffix or contains '#', the text before the first '#' is taken as a message
        /// id. Example: "1234#..." gives 1234. The last attachment that parses wins, and -1 means
        /// none.
        /// </summary>
        private int CheckBounce(IMail mail)
        {
            int bidOfThisMail = -1;
            var bounce = new Bounce();
            var bounceStatus = bounce.ExamineAll(mail);
            if (bounceStatus.Count > 0)
            {
                // It's a bounced message
                if (mail.Attachments.Count > 0)
                {
                    // Find old message in attachments
                    foreach (MimeData att in mail.Attachments)
                    {
                        if ((att.ContentType == ContentType.MessageRfc822 || att.ContentType == ContentType.TextRfc822Headers))
                        {
                            var inMail = new MailBuilder().CreateFromEml(att.Data);
                            string mailid = inMail.MessageID ?? "";
                            if (mailid.EndsWith("zalvitor.example") || mailid.Contains("#"))
                            {
                                // Reply is probaly our message, try to find conversation
                                if (int.TryParse(mailid.Split("#")[0], out int bid))
                                {
                                    // An id that does not parse as int leaves the previous value,
                                    // so -1 stays when no attachment qualifies.
                                    bidOfThisMail = bid;
                                }
                            }
                        }
                    }
                }
            }
            return bidOfThisMail;
        }
        /// <summary>
        /// Inserts a dmstapel row keyed by BerichtId, with the working date as a moment, the
        /// current user, the machine name and the company id; the remaining columns get empty or
        /// zero values.
        /// </summary>
        private void SaveStapel()
        {
            sqlBase.ExecuteQuery($@"insert into dmstapel(stapelid, map, bestanden, op, door, computer, nietingelezen, inleesstatusid, foutmelding, bedrijfid)
                                  values ({BerichtId},'','',{VelraVexSession.Instance.SystemDictionary.GetAs<System.DateTime>("Werkdatum").Werkmoment().Quote()},
                                  {VelraVexSession.Instance.UserDictionary.GetAs<int>("whoami").NullDefaultInt(0)},
                                   {Environment.MachineName.Quote()},'',0,'',{VelraVexSession.Instance.SystemDictionary.GetAs<int>("bedrijfid").NullDefaultInt(0)})");
        }
        /// <summary>
        /// Inserts the dmbericht row and returns berichtId when exactly one row was affected, or -1
        /// otherwise. toestand is 1 for OK mail and 8 otherwise, inberichtid repeats inUit, and the
        /// kenmerk is cut to 50 characters in SQL.
        /// </summary>
        int SaveBericht(int berichtId, int inUit, int gebruikerid, string knmrk, int bid = 0,
            int spamRule = SpamRule.OK, string fromName = "", string toName = "", string ccName = "")
        {
            // An empty or whitespace-only subject is stored as "geen onderwerp".
            string onderwerp = string.IsNullOrWhiteSpace(EMail.Subject) ? "geen onderwerp" : EMail.Subject;
            // The flag columns are coded as follows. ondertekend: 4 for a correct signature, 1 for
            // signed only, else 0. versleuteld: 6 if IsEncrypted, 12 for PGP, else 0. prioriteit:
            // 11 when Priority > 0. leesbevestiging: 1 when read-receipt addresses exist. The
            // format "yyy" pads to at least three digits, so four-digit years print in full.
            int effect = sqlBase.ExecuteQuery($@"INSERT INTO dmbericht (berichtid,reactieop, kenmerk, datumtijd, inuit, toestand, inberichtid, berichtwijzeid,onderwerp, door, 
                                                 messageid, stuurinfo, attachments, ondertekend, versleuteld, prioriteit, leesbevestiging, bestandid, afzender, aan, cc) values(
                                                {berichtId}, {bid},LEFT({knmrk.Quote()},50),{EMail.Date.ToString("yyy-MM-dd HH:mm:ss").Quote()}, {inUit}, {(spamRule == SpamRule.OK ? 1 : 8)}, 
{inUit}, 1,
{onderwerp.Quote()}, 
                                                {gebruikerid}, {EMail.MessageId.NullDefaultString("").Quote()},{EMail.ConcatHeaders().Quote()},{(EMail.NonVisuals.Count == 0 ? null : EMail.NonVisuals.Count.ToString()).Quote()},
                                                {(EMail.IsSignedCorrect ? 4 : EMail.IsSigned ? 1 : 0)}, {(EMail.IsEncrypted ? 6 : EMail.IsPGPEncrypted ? 12 : 0)},
                                                {(EMail.Priority > 0 ? 11 : 0)}, {(EMail.Original.GetReadReceiptAddresses().Count() > 0 ? 1 : 0)},
                                                {BestandId},{fromName.Quote()}, {toName.Quote()}, {ccName.Quote()})", out _);
            // Any other count, including 0 when the insert failed, is reported as -1.
            if (effect == 1)
            {
                return berichtId;

            }
            else
            {
                return -1;
            }
        }


        private void SaveKey(AttachmentStruct attachment)
        {
            var dt = sqlBase.RetrieveDataTable($"SELECT emailid, relatieid FROM dmrolinkomend WHERE bestandid = {BestandId} AND rolid =2", out string errmess);
        }

        /// <summary>
        /// Fills the afzender, aan and cc columns of dmbericht from the dmrolinkomend role rows
        /// through BerichtRol, and sets attachments to the number of non-inline parts (empty when
        /// there are none). It then marks the message done under the same role conditions as
        /// SaveintoXP and returns the row count of the first update.
        /// </summary>
        int AanEnAfzenderInBericht()
        {
            int effect = 0;
            string attachments = String.Empty;
            if (Bijlagen.Count(a => !a.Inline) > 0)
            {
                attachments = Bijlagen.Count(a => !a.Inline).ToString();
            }
            // With status false, BerichtRol never reads the onlyusers flag, so each role is
            // formatted by its plain-name branch.
            effect = sqlBase.ExecuteQuery($@"UPDATE dmbericht SET 
                                            afzender = {BerichtRol((int)MailbaseRol.afzender, false, false, true, true)},
                                            aan = {BerichtRol((int)MailbaseRol.aan, false, false, true, true)},
                                            cc = {BerichtRol((int)MailbaseRol.cc, false, false, true, true)},
                                            attachments = {attachments.Quote()} 
                                          WHERE berichtid={BerichtId}");


            sqlBase.ExecuteQuery($@"UPDATE dmbericht SET klaardoor=door, klaarop=datumtijd
                                      FROM dmbericht INNER JOIN dmrolinkomend ON dmbericht.bestandid=dmrolinkomend.bestandid 
                                      WHERE dmbericht.bestandid={BestandId} AND IsNull(klaardoor, 0) = 0 
                                      AND ((rolid <> 2 AND inuit = 2 AND statusid = 15) OR (inuit = 1 AND statusid = 2))");
            return effect;
        }

        /// <summary>
        /// Resolves only the first sender address. An exact case-insensitive match against the
        /// known emails gives the relation ids and a "relatie&lt;email&gt;" name, and counts as a
        /// known relation. Otherwise the name is the bare address and all ids stay 0. Only for
        /// non-Velravex2 destinations is a tkberichtrol sender row (rolid 2, status 99) written.
        /// </summary>
        private string SaveIncomingMailFrom(IList<MailBox> From, out bool isKnownRelation)
        {
            isKnownRelation = false;
            string roldata = string.Empty;
            string naam = string.Empty;
            int relatieId = 0;
            int werkzaamId = 0;
            int emailid = 0;
            KnownEmail email = MailInfo.emails.FirstOrDefault(e => e.email.ToLower() == From[0].Address?.ToLower());
            if (email == null)
            {
                naam = From[0].Address;
                relatieId = 0;
                werkzaamId = 0;
                emailid = 0;
                string domein = From[0].DomainPart;
                // A domain match is only a first check: it takes no ids from the match and counts
                // only when a known website also ends with the domain.
                email = MailInfo.emails.FirstOrDefault(e => e.email.EndsWith($"@{domein}"));
                if (email != null)
                {
                    isKnownRelation = MailInfo.websites.FirstOrDefault(e => e.website.EndsWith(domein ?? "")) != null;
                }
            }
            else
            {
                isKnownRelation = true;
                relatieId = email.relatieid;
                werkzaamId = email.werkzaamid;
                naam = $"{email.relatie}<{email.email}>";
                emailid = email.emailid;

            }
            if (MailInfo.destination != VelravexVersions.Velravex2)
            {
                int brolid = sqlBase.GetPrimaryKey("tkberichtrol");
                roldata = $@"INSERT INTO tkberichtrol(brolid, berichtid, rolid, naam, relatieid,werkzaamid, emailid, adresid, faxid, statusid, gebruikerid, mailaccountid) values (" +
                $"{brolid},{BerichtId},2, {naam.Quote()}, {relatieId}, {werkzaamId}, {emailid}, 0,0,99,0,0)";
                sqlBase.ExecuteQuery(roldata, out string errmess);
            }
            return naam;
        }


        /// <summary>
        /// Saves one recipient role, with groups flattened into their mailboxes. Each address is
        /// resolved against the known emails first, then against the account aliases. Its display
        /// name is collected, and a role row goes to tkberichtrol, or for Velravex2 to
        /// dmberichtrol. The result is the names joined with "; ".
        /// </summary>
        private string SaveIncomingMailRol(int rolid, IList<MailAddress> rollen, string mailUid, ref bool knownAccount)
        {
            List<string> naam = new List<string>();

            foreach (MailBox rol in rollen.SelectMany(x => x.GetMailboxes()))
            {
                // Shows the bare address when the display name is empty or already contains it;
                // otherwise it writes Name&lt;address&gt;, with the brackets already HTML-escaped.
                string name = string.IsNullOrEmpty(rol.Name) || rol.Name.Contains(rol.Address, StringComparison.OrdinalIgnoreCase) ? rol.Address : $"{rol.Name}&lt;{rol.Address}&gt;";
                int relatieId = 0;
                int werkzaamId = 0;
                int emailid = 0;
                int accountid = 0;
                KnownEmail email = MailInfo.emails.FirstOrDefault(e => e.email.ToLower() == rol.Address?.ToLower());
                if (email != null)
                {
                    relatieId = email.relatieid;
                    werkzaamId = email.werkzaamid;
                    name = $"{email.relatie}<{email.email}>";
                    emailid = email.emailid;
                    accountid = email.mailaccountid;
                    // knownAccount only ever moves from false to true, so through the ref one
                    // matching recipient marks the whole mail as going to a known account.
                    if (!knownAccount && accountid > 0)
                    {
                        knownAccount = true;
                    }
                }
                else
                {
                    var mailAccountAlias = MailInfo.accountAliases.FirstOrDefault(a => $"{a.account};{a.aliassen}".ToLower().Split(';', ',', ' ').Contains(rol.Address?.ToLower()));
                    if (mailAccountAlias != null)
                    {
                        relatieId = mailAccountAlias.relatieid.NullDefaultInt(0);
                        accountid = mailAccountAlias.mailaccountid;
                        emailid = mailAccountAlias.emailid.NullDefaultInt(0);
                        var naamRelatie = mailAccountAlias.relatie.NullDefaultString("");
                        if (!string.IsNullOrEmpty(naamRelatie))
                        {
                            // The display name is only replaced when the alias row carries a
                            // relation name; otherwise the name from the mail headers stays.
                            name = $"{naamRelatie}<{rol.Address}>";
                        }
                        if (!knownAccount && accountid > 0)
                        {
                            knownAccount = true;
                        }
                    }
                }
                naam.Add(name);
                // For the tk layout every recipient gets a row: status 0 when it resolved to a
                // mail account, 15 otherwise.
                if (MailInfo.destination != VelravexVersions.Velravex2)
                {
                    int brolid = sqlBase.GetPrimaryKey("tkberichtrol");
                    sqlBase.ExecuteQuery($@"INSERT INTO tkberichtrol(brolid, berichtid, rolid, naam, relatieid,werkzaamid, emailid, adresid, faxid, statusid, gebruikerid, mailaccountid) values (" +
                            $"{brolid},{BerichtId},{rolid}, {name.Quote()}, {relatieId}, {werkzaamId}, {emailid}, 0,0,{(accountid > 0 ? 0 : 15)},0,0)");
                }
                else
                {
                    // Since only rows with accountid > 0 reach this insert, its status expression
                    // always yields 0.
                    if (accountid > 0)  //Alleen relevant als de mail naar een bekend mailaccount gaat.
                    {

                        int brolid = sqlBase.GetPrimaryKey("dmberichtrol");
                        sqlBase.ExecuteQuery($@"INSERT INTO dmberichtrol (brolid, naam,  relatieid, rolid, statusid, mailaccountid, bestandid, berichtuid) VALUES
                                                  ({brolid}, {name.Quote("", 255)}, {relatieId}, 
                                                   {rolid}, {(accountid > 0 ? 0 : 15)}, {accountid}, {BestandId}, {mailUid.Quote()})", out string err);

                    }
                }
            }

            string from = string.Join("; ", naam);
            return from;
        }

        /// <summary>
        /// Writes one dmroluitgaand row per person and returns whether any lookup found a relation.
        /// Roles 1, 3 and 4 look the address up through rlemails for the current user; role 2 looks
        /// it up among the own mail accounts. An unmatched role 1, 3 or 4 keeps the person's own
        /// name, while an unmatched role 2 or any other role leaves the name empty.
        /// </summary>
        private bool SaveOutgoingMailRol(int rolid, List<Person> rollen, int mailAccountId)
        {
            bool RelatieGevonden = false;
            foreach (Person rol in rollen)
            {
                // A key is taken for every person before the role lookup, so each row gets its own
                // brolid.
                int brolid = sqlBase.GetPrimaryKey("dmroluitgaand");
                string name = string.Empty;
                int relatieId = 0;
                int werkzaamId = 0;
                // Despite its name, this value is written to the statusid column; every row gets
                // 15.
                int emailId = 15;

                switch (rolid)
                {
                    case 1:
                    case 3:
                    case 4:
                        Dictionary<string, object> email_relatie = sqlBase.RetrieveData($"SELECT * FROM rlemails({VelraVexSession.Instance.UserDictionary.GetAs<int>("whoami").NullDefaultInt(0)},2) WHERE nummer = {rol.Mail.Quote()}", "").FirstOrDefault();

                        // The null-conditional makes a missing row count as no match, so the
                        // Person's own name is used.
                        if (email_relatie?.Count > 0)
                        {
                            name = email_relatie["referentie"].NullDefaultString("");
                            relatieId = email_relatie["relatieid"].NullDefaultInt(0);
                            werkzaamId = 0;
                            RelatieGevonden = true;
                        }
                        else
                        {
                            name = rol.Name.NullDefaultString("");
                        }
                        break;
                    case 2:
                        //Dit is eigenlijk een eigen account, maar kan met zowel verzenden als ontvangen.
                        var ownemail = $@"SELECT relatie as referentie, contactgegeven as nummer, rlatie.relatieid 
                                        FROM ilmailaccount LEFT JOIN rlcontact ON ilmailaccount.emailid = rlcontact.contactid
                                        LEFT JOIN rlatie ON rlcontact.relatieid = rlatie.relatieid
                                        WHERE account = {rol.Mail.Quote()}";
                        // The own account is joined to its contact and relation, so a match
                        // supplies that relation's name and id.
                        Dictionary<string, object> email = sqlBase.RetrieveData(ownemail, "").FirstOrDefault();
                        if (email?.Count > 0)
                        {
                            name = email["referentie"].NullDefaultString("");
                            relatieId = email["relatieid"].NullDefaultInt(0); ;
                            werkzaamId = 0;
                            RelatieGevonden = true;
                        }
                        break;

                    default:
                        break;
                }
                // Every mail account id comes from the caller and every row is tied to the current
                // BestandId.
                int effect = sqlBase.ExecuteQuery($@"INSERT INTO dmroluitgaand (brolid, naam,  relatieid, werkzaamid,  rolid, statusid, mailaccountid, bestandid) VALUES
                                                  ({brolid}, {name.Quote()}, {relatieId}, {werkzaamId}, 
                                                   {rolid}, {emailId}, {mailAccountId}, {BestandId})");
            }
            return RelatieGevonden;
        }
        /// <summary>
        /// Sets the required field based on the correct bericht rol. This function can return different information based on the inputparameters.
        /// Developer notes: take note when entering new parameters, bericht and bestand have different tablenames for the berichtrol!
        /// </summary>
        /// <param name="rol" enum="MailBaseRol">role of a person in relation to the main mail info. Can be Aan, Cc, Afzender etc.</param>
        /// <param name="status" type="Bool">Checks for the answerstatus of the berichtrol and returns the corresponding information. If the status is unknown or false, then nothing is returned.</param>
        /// <param name="emailadres" type="Bool">Adds the emailadress to the returned result. This always happens if the role is MailBaseRol.afzender.</param>
        /// <param name="onlyusers" type="Bool">Sets a filter to only return users of this environment and is used in combination with the MailBaseRol.aan</param>
        /// <param name="quoted" type="Bool">Adds single quotes around the output. If no results are found, then the string.Empty is returned</param>
        /// <returns>A string with the required information of this mail bericht rol</returns>
        string BerichtRol(int rol, bool status = false, bool emailadres = false, bool onlyusers = false, bool quoted = false)
        {
            // Collects the formatted text per row; every piece appended ends with a separator,
            // which is trimmed after the loop.
            string berichtRol = string.Empty;
            // Set when a row is skipped as a duplicate or hidden by onlyusers; this adds " e.a."
            // to the result.
            bool unknownHasBeenSet = false;

            List<Dictionary<string, object>> check;
            if (emailadres)
            {
                // For a bcc with inuit 2 on this bestand, the query keeps only bcc rows whose mail
                // account belongs to the current user.
                if (rol == (int)MailbaseRol.bcc && sqlBase.RetrieveScalar<int>($"SELECT inuit FROM dmbericht WHERE bestandid={BestandId}", 0) == 2)
                {
                    //Mail is a reply
                    check = sqlBase.RetrieveData($@"SELECT ri.naam, ri.statusid, a4combo.inhoud, a4combo.comboid, ri.emailadres
                                                  FROM (dmrolinkomend ri INNER JOIN {VelraVexSession.Instance.DesignDb}a4combo ON ri.statusid = a4combo.cid AND a4combo.comboid='berichtrolstatus') 
                                                  INNER JOIN ilmailaccount ON ri.mailaccountid=ilmailaccount.emailid 
                                                  INNER JOIN ilmail ON ilmailaccount.mailaccountid=ilmail.mailaccountid AND ilmail.gebruikerid={VelraVexSession.Instance.UserDictionary.GetAs<int>("whoami").NullDefaultInt(0)} 
                                                  WHERE ri.bestandid={BestandId}
                                                  AND ri.rolid={rol} ");
                }
                else
                {
                    // Both remaining queries read the same columns and only translate statusid
                    // into the berichtrolstatus text in inhoud.
                    check = sqlBase.RetrieveData($@"SELECT ri.naam, ri.statusid, a4combo.inhoud, a4combo.comboid, ri.emailadres
                                                  FROM (dmrolinkomend ri INNER JOIN {VelraVexSession.Instance.DesignDb}a4combo ON ri.statusid = a4combo.cid AND a4combo.comboid='berichtrolstatus')
                                                  WHERE ri.bestandid={BestandId}
                                                  AND ri.rolid={rol} ");
                }
            }
            else
            {
                check = sqlBase.RetrieveData($@"SELECT ri.naam, ri.statusid,  a4combo.inhoud, a4combo.comboid,  ri.emailadres 
                                              FROM (dmrolinkomend ri INNER JOIN {VelraVexSession.Instance.DesignDb}a4combo ON ri.statusid = a4combo.cid AND a4combo.comboid='berichtrolstatus') 
                                              WHERE ri.bestandid={BestandId}
                                              AND ri.rolid={rol} ");
            }


            // With no rows the result stays empty, and without unknownHasBeenSet only the optional
            // quoting is applied.
            if (check.Count > 0)
            {
                foreach (var roleRow in check)
                {
                    // Built fresh for each row and added to berichtRol at the end of the
                    // iteration, even when empty.
                    StringBuilder roleText = new StringBuilder();    // Use for Appes with more information

                    // Check if the information doesn't already exist in one of the other rows.
                    if (!berichtRol.Contains($"{roleRow["naam"].NullDefaultString("")};") &&
                        ((!berichtRol.Contains(roleRow["emailadres"].NullDefaultString(""))) || roleRow["emailadres"].NullDefaultString("") == ""))
                    {
                        // If status == true and the rol is not afzender and the status is either bestemmeling or besloten
                        if ((status && rol != (int)MailbaseRol.afzender) && (roleRow["statusid"].NullDefaultInt(0) == (int)MailbaseRolStatus.Bestemmeling || roleRow["statusid"].NullDefaultInt(0) == (int)MailbaseRolStatus.Besloten))
                        {
                            // With onlyusers, rows without a user id are shown as HTML spans with
                            // the status text, and rows with a user id are hidden and reported
                            // through " e.a.".
                            if (onlyusers)
                            {
                                if (roleRow["gebruikerid"].NullDefaultInt(0) == 0)
                                {
                                    roleText.Append($"<span class=nh1><b>{roleRow["naam"].NullDefaultString("")}</b></span><span class=kh1> ({roleRow["inhoud"].NullDefaultString("")})</span>; ");
                                }
                                else
                                {
                                    unknownHasBeenSet = true;
                                }
                            }
                            else
                            {
                                // A nummer is shown next to the name only when it is present and
                                // the name does not begin with an '@' after its first character.
                                if (roleRow["nummer"].NullDefaultString("") != "" && !roleRow["naam"].NullDefaultString("").Contains(roleRow["naam"].NullDefaultString("")) &&
                                                            roleRow["naam"].NullDefaultString("").Substring(1) != "@")
                                {
                                    roleText.Append($"{roleRow["naam"].NullDefaultString("")} {roleRow["nummer"].NullDefaultString("")} ({roleRow["inhoud"].NullDefaultString("")}); ");
                                }
                                else
                                {
                                    roleText.Append($"{roleRow["naam"].NullDefaultString("")} ({roleRow["inhoud"].NullDefaultString("")}); ");
                                }
                            }
                        }
                        else
                        {
                            // Plain names, without '<' or '@', get the email address added when it
                            // is asked for, or when this is the sender role and an address exists;
                            // otherwise the address or "onbekend" is used as a fallback.
                            if (!roleRow["naam"].NullDefaultString("").Contains("<") && !roleRow["naam"].NullDefaultString("").Contains("@"))
                            {
                                if (emailadres || (rol == (int)MailbaseRol.afzender && roleRow["emailadres"].NullDefaultString("") != ""))
                                {
                                    if (roleRow["emailadres"].NullDefaultString("") != "")
                                    {
                                        roleText.Append($"{roleRow["naam"].NullDefaultString("")} {roleRow["emailadres"].NullDefaultString("")}; ");
                                    }
                                    else
                                    {
                                        roleText.Append($"{roleRow["naam"].NullDefaultString("")}; ");
                                    }
                                }
                                else
                                {
                                    roleText.Append($"{roleRow["naam"].NullDefaultString(roleRow["emailadres"].NullDefaultString("onbekend"))}; ");
                                }
                            }
                            else
                            {
                                // A name of the form "Naam<adres>" shows the part before '<' and,
                                // with status, also the address between the brackets.
                                if (status)
                                {
                                    roleText.Append(roleRow["naam"].NullDefaultString("").PartNr(1, "<") ?? "");
                                    string parseRelation = roleRow["naam"].NullDefaultString("").Split(new string[] { "<" }, StringSplitOptions.None)[1].Split('>')[0].Trim();
                                    if (parseRelation != "") { roleText.Append($" {parseRelation} "); } else { roleText.Append("; "); }
                                }
                                else
                                {
                                    if (!roleRow["naam"].NullDefaultString("").Contains("<"))
                                    {
                                        roleText.Append($"{roleRow["naam"].NullDefaultString("")}; ");
                                    }
                                    else
                                    {
                                        roleText.Append(roleRow["naam"].NullDefaultString("").PartNr(1, "<") + "; ");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A row whose name or address is already in the text is left out, but
                        // still counts toward " e.a.".
                        unknownHasBeenSet = true;
                    }
                    berichtRol += roleText.ToString();
                }
                // Drops the final two characters, the last "; ". Example: "A; B; " becomes "A; B".
                berichtRol = berichtRol.Substring(0, berichtRol.Length - 2); // substring used to remove the trailing separator
            }
            // if unknown has been set, add it to berichtRol
            if (unknownHasBeenSet)
            {
                // Added after trimming, so it follows the last name, as in "A; B e.a.".
                berichtRol += " e.a.";
            }

            // Quoting is the last step, so " e.a." ends up inside the quoted value.
            if (quoted) { berichtRol = berichtRol.Quote(); }

            return berichtRol;
        }
    }

}
