/*
 * Holds one conditional rule: an onload value, a sequence, a condition string, and scripts for the
 * true and false cases. GridId carries no Column attribute.
 */
namespace _selraLio.General
{
    using _selraLio.Attributes;

    public class FormLogic
    {

        [Column("onload")]
        public int Onload { get; set; }

        [Column("volgnummer")]
        public int Sequence { get; set; }

        [Column("als")]
        public string If { get; set; }

        [Column("dan")]
        public string ScriptIf { get; set; }

        [Column("anders")]
        public string ScriptElse { get; set; }

        public int GridId { get; set; }
    }
}
