/*
 * Row shape for a named key with its key string, password, kind number and mail account. The
 * emailaccountid property binds to column mailaccountid.
 */
using _selraLio.Attributes;

namespace _selraLio.Mail
{
    public class MailKey
    {
        [Column("naam")]
        public string naam { get; set; }

        [Column("sleutel")]
        public string sleutel { get; set; }

        [Column("wachtwoord")]
        public string wachtwoord { get; set; }

        [Column("mailaccountid")]
        public int emailaccountid { get; set; }
        
        [Column("soort")]
        public int soort { get; set; }
    }
}
