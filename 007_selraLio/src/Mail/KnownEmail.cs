/*
 * Row shape for a known email address. It ties the address to a relation, a user, a mail account
 * and an alias. Each property maps to the column of the same name through its Column attribute.
 */
using _selraLio.Attributes;

namespace _selraLio.Mail;

public class KnownEmail
{
    [Column("emailid")]
    public int emailid { get; set; }

    [Column("email")]
    public string email { get; set; }

    [Column("relatieid")]
    public int relatieid { get; set; }

    [Column("werkzaamid")]
    public int werkzaamid { get; set; }

    [Column("relatie")]
    public string relatie { get; set; }

    [Column("gebruikerid")]
    public int gebruikerid { get; set; }

    [Column("mailaccountid")]
    public int mailaccountid { get; set; }

    [Column("alias")]
    public string alias { get; set; }
}
