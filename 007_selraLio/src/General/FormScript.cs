/*
 * Holds one script: ids for what it applies to and where it hangs, a ScriptEvents event, a grid
 * id, a condition, the script text, an identification and an explanation. VolgNummer is a nullable
 * int, so a missing sequence stays null instead of 0.
 */
namespace _selraLio.General
{
    using _selraLio.Attributes;
    using _selraLio.Enums;

    public class FormScript
    {
        [Column("scriptid")]
        public int ScriptId { get; set; }

        [Column("betreftid")]
        public int BetreftId { get; set; }

        [Column("bijid")]
        public int BijId { get; set; }

        [Column("eventid")]
        public ScriptEvents EventId { get; set; }

        [Column("gridid")]
        public int GridId { get; set; }

        [Column("volgnummer")]
        public int? VolgNummer { get; set; }

        [Column("voorwaarde")]
        public string Voorwaarde { get; set; }

        [Column("script")]
        public string Script { get; set; }

        [Column("Identificatie")]
        public string Identification { get; set; }

        [Column("toelichting")]
        public string Toelichting { get; set; }
    }
}
