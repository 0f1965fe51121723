/*
 * Row shape that pairs a relation id with a website string.
 */
using _selraLio.Attributes;

namespace _selraLio.Mail
{
    public class KnownWebsite
    {
        [Column("relatieid")]
        public int relatieid { get; set; }

        [Column("website")]
        public string website { get; set; }
    }
}
