/*
 * Holds one row of comparison settings as properties tagged with Column attributes; Vergelijking
 * and TestWaarde are kept as plain strings.
 */
using _selraLio.Attributes;

namespace _selraLio.General
{
    public class WusLogica
    {
        [Column("logicaid")]
        public int LogicaId { get; set; }

        [Column("sjabloonid")]
        public int SjabloonId { get; set; }

        [Column("alsidentificatie")]
        public string AlsIdentificatie { get; set; }

        [Column("eigen")]
        public int Eigen { get; set; }

        [Column("danidentificatie")]
        public string DanIdentificatie { get; set; }

        [Column("vergelijking")]
        public string Vergelijking { get; set; }

        [Column("testwaarde")]
        public string TestWaarde { get; set; }

        [Column("testidentificatie")]
        public string TestIdentificatie { get; set; }

        /// <summary>
        /// Negeer is the only int? property here, so it can hold null, while the other ints default
        /// to 0.
        /// </summary>
        [Column("negeer")]
        public int? Negeer { get; set; }
    }
}
