/*
 * Holds one data record: ids, identification, reference, a parent id, sequence and order, type,
 * settings, remarks and totals. It also holds layout data for a label part and a value part. The
 * class has no logic.
 */
namespace _selraLio.Kei
{
    using _selraLio.Attributes;

    public class WusGegeven
    {
        [Column("gegevenid")]
        public int GegevenId { get; set; }

        [Column("sjabloonid")]
        public int SjabloonId { get; set; }

        [Column("identificatie")]
        public string Identificatie { get; set; }
        
        [Column("referentie")]
        public string Referentie { get; set; }

        [Column("parentgegevenid")]
        public int ParentGegevenId { get; set; }

        [Column("volgnummer")]
        public int VolgNummer { get; set; }

        /// <summary>
        /// Verplicht, AlleenLezen and Eigen are ints, not bools, so callers compare them with
        /// numbers.
        /// </summary>
        [Column("verplicht")]
        public int Verplicht { get; set; }

        [Column("tiepe")]
        public string Tiepe { get; set; }

        [Column("tiepeid")]
        public int TiepeId { get; set; }

        [Column("specificatie")]
        public string specificatie { get; set; }

        [Column("aansturing")]
        public string Aansturing { get; set; }

        [Column("alleenlezen")]
        public int AlleenLezen { get; set; }

        [Column("eigen")]
        public int Eigen { get; set; }

        [Column("opmerking")]
        public string Opmerking { get; set; }

        [Column("totalen")]
        public string Totalen { get; set; }

        [Column("invoerid")]
        public int InvoerId { get; set; }

        [Column("volgorde")]
        public int Volgorde { get; set; }

        /// <summary>
        /// The label and the value each have their own column, span and formatting string, which
        /// are kept as separate pairs.
        /// </summary>
        [Column("labelkolom")]
        public int LabelKolom { get; set; }

        [Column("labelspan")]
        public int LabelSpan { get; set; }

        [Column("labelopmaak")]
        public string LabelOpmaak { get; set; }

        [Column("waardekolom")]
        public int WaardeKolom { get; set; }

        [Column("waardespan")]
        public int WaardeSpan { get; set; }

        [Column("waardeopmaak")]
        public string WaardeOpmaak { get; set; }

        /// <summary>
        /// Here the als and dan columns are ints, while FormLogic maps columns of the same names to
        /// strings.
        /// </summary>
        [Column("als")]
        public int Als { get; set; }
        [Column("dan")]
        public int Dan { get; set; }
    }
}
