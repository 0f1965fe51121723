/*
 * Identifies a mail message by message ID, subject and date. It can be built from a Limilabs IMail
 * or from a database row. Two identifiers are equal when all three of these match, and SignaalIds
 * plays no part in equality.
 */
using System;
using System.Data;

namespace _selraLio.Mail
{
    public class MailIdentifier
    {
        public string SignaalIds { get; set; } = "";

        public MailIdentifier() {}
    
        public MailIdentifier(Limilabs.Mail.IMail mail)
        {
            MessageId = mail.MessageID;
            ImapDateTime = mail.Date;
            Subject = mail.Subject;
        }

        /// <summary>
        /// Field&lt;DateTime?&gt; and Field&lt;string&gt; give null for DBNull.
        /// </summary>
        public MailIdentifier(DataRow dataRow)
        {
            MessageId = dataRow.Field<string>("messageid");
            ImapDateTime = dataRow.Field<DateTime?>("datumtijd");
            Subject = dataRow.Field<string>("onderwerp");
            // A DBNull signaalids column replaces the empty-string default with null.
            SignaalIds = dataRow.Field<string>("signaalids");
        }

        public string MessageId { get; set; }

        public DateTime? ImapDateTime { get; set; }

        public string Subject { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is MailIdentifier identifier)
            {
                // Uses == on strings and on nullable DateTime, so two nulls match but null against
                // a value does not. For example, equal id and subject with both dates null gives
                // true.
                if (identifier.MessageId == MessageId && identifier.Subject == Subject && identifier.ImapDateTime == ImapDateTime)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
