/*
 * Maps a stored mail folder row to an object. Each Column attribute names the database column tied
 * to its property. FolderKind keeps the raw soortmapid number.
 */
using _selraLio.Attributes;

namespace _selraLio.Mail
{
    public class ImapFolder
    {
        [Column("mailmapid")]
        public int MailMapId { get; set; }

        [Column("mailaccountid")]
        public int MailAccountId { get; set; }

        [Column("mapNaam")]
        public string FolderName { get; set; }

        [Column("soortmapid")]
        public int FolderKind { get; set; }
    }
}
