/*
 * Row shape that links a mail account to a relation and an email id. All of its aliases are kept
 * as one string in aliassen. Property names match their column names exactly.
 */
using _selraLio.Attributes;

namespace _selraLio.Mail
{
    public class KnownAccountAlias
    {
        [Column("mailaccountid")]
        public int mailaccountid { get; set; }
        [Column("account")]
        public string account { get; set; }
        [Column("relatie")]
        public string relatie { get; set; }
        [Column("relatieid")]
        public int relatieid { get; set; }
        [Column("emailid")]
        public int emailid { get; set; }
        [Column("aliassen")]
        public string aliassen { get; set; }
        [Column("werkzaamid")]
        public int werkzaamid { get; set; }
    }
}
