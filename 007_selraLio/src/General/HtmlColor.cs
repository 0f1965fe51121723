/*
 * Holds a color id, faded and bright values, and a use. ColorId is nullable, so it can be absent.
 */
namespace _selraLio.General
{
    using _selraLio.Attributes;

    public class HtmlColor
    {
        [Column("colorid")]
        public int? ColorId { get; set; }

        [Column("faded")]
        public string Faded { get; set; }

        [Column("Bright")]
        public string Bright { get; set; }

        [Column("Use")]
        public string Use { get; set; }
    }
}
