/*
 * Holds one list entry: list name and id, reference, specification, sequence and explanation. Each
 * property carries a Column attribute with a different name, for example ListName with comboid.
 */
namespace _selraLio.General
{
    using _selraLio.Attributes;
    
    public class ComboItem
    {

        [Column("comboid")]
        public string ListName { get; set; }

        [Column("cid")]
        public int ListId { get; set; }

        [Column("inhoud")]
        public string Reference { get; set; }

        [Column("specificatie")]
        public string Specification { get; set; }

        [Column("volgnummer")]
        public int Sequence { get; set; }

        [Column("toelichting")]
        public string Explanation { get; set; }
    }
}
