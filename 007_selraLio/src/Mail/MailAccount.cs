/*
 * Describes one mail account as a database row. It holds the incoming protocol, server, port and
 * credentials, plus security and encryption numbers. It also keeps sync bookkeeping such as the
 * last seen UID and last sync times, spam handling settings, and a separate set of SMTP details
 * for sending. Most properties are bound to a column by a Column attribute. VelravexId and the
 * folder-name properties at the end are not.
 */
using _elmeVik.Mail;
using _selraLio.Attributes;
using System;

namespace _selraLio.Mail
{
    public class MailAccount
    {
        [Column("emailid")]
        public int EmailId { get; set; }

        [Column("protocol")]
        public MailProtocol Protocol { get; set; }

        [Column("mailaccountid")]
        public int MailAccountId { get; set; }

        [Column("serverpoort")]
        public int Port { get; set; }

        [Column("server")]
        public string MailServer { get; set; }

        [Column("gebruikersnaam")]
        public string Account { get; set; }

        [Column("wachtwoord")]
        public string Password { get; set; }

        [Column("beveiliging")]
        public int Security { get; set; }

        [Column("lastuid")]
        public string LastUid { get; set; }

        /// <summary>
        /// LastSync is a non-nullable DateTime, so a new instance holds DateTime.MinValue until it
        /// is assigned; the same holds for LastAutoSync.
        /// </summary>
        [Column("laatstekeer")]
        public DateTime LastSync { get; set; }

        [Column("automatisch")]
        public int SyncPeriod { get; set; }

        /// <summary>
        /// VelravexId has no Column attribute, unlike its neighbours, so no column name is given
        /// for it.
        /// </summary>
        public int VelravexId { get; set; }

        [Column("removedelay")]
        public int RemoveDelay { get; set; }


        [Column("spamidentificatie")]
        public string SpamMark { get; set; }

        /// <summary>
        /// TLS holds the int from column versleuteling and is kept separate from Security, which
        /// comes from beveiliging.
        /// </summary>
        [Column("versleuteling")]
        public int TLS { get; set; }

        [Column("alias")]
        public string Alias { get; set; }

        [Column("spamdelay")]
        public int SpamDelay { get; set; }

        [Column("servermovesspam")]
        public int ServerMovesSpam { get; set; }

        [Column("autosyncd")]
        public DateTime LastAutoSync { get; set; }

        [Column("signaalids")]
        public string SignalIds { get; set; }

        [Column("smtpId")] public int SmtpServerId { get; set; }

        [Column("smtpgebruikersnaam")]
        public string SmtpAccount { get; set; }

        [Column("smtpwachtwoord")]
        public string SmtpPassword { get; set; }

        [Column("smtpserver")]
        public string SmtpServer { get; set; }

        [Column("smtppoort")]
        public int SmtpPort { get; set; }

        /// <summary>
        /// Inbox, SpamBox, SendBox, Trash, DraftBox and OtherBoxes carry no Column attribute, so
        /// none of them is bound to a column by one. Each holds a folder name as a plain string.
        /// </summary>
        public string Inbox {
            get;
            set;
        }

        public string SpamBox {
            get;
            set;
        }

        public string SendBox {
            get;
            set;
        }

        public string Trash {
            get;
            set;
        }

        public string DraftBox {
            get;
            set;
        }
        public string OtherBoxes { get; set; }
    }
}
