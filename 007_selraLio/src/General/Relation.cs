/*
 * Holds one record as a flat set of public properties, each tagged with a Column attribute whose
 * string names its column. Most property names copy that string exactly, but the last three
 * properties use names that differ from their columns. The attribute text, not the property name,
 * is what links each property to a column.
 */
using _selraLio.Attributes;

namespace _selraLio.General
{
    public class Relation
    {
        [Column("relatieid")]
        public int relatieid { get; set; }

        [Column("relatie")]
        public string relatie { get; set; }

        [Column("officielenaam")]
        public string officielenaam { get; set; }

        [Column("aard")]
        public string aard { get; set; }

        [Column("keten")]
        public string keten { get; set; }

        [Column("telefoon")]
        public string telefoon { get; set; }

        [Column("rekeningnummer")]
        public string rekeningnummer { get; set; }

        [Column("foto")]
        public string foto { get; set; }

        /// <summary>
        /// gebruikerid, bedrijfid, afgeslotenid, telefoonid, OrganisationId and PersonId are int?,
        /// so they can hold null, while the plain int properties default to 0 when unset.
        /// </summary>
        [Column("gebruikerid")]
        public int? gebruikerid { get; set; }

        [Column("bedrijfid")]
        public int? bedrijfid { get; set; }

        [Column("aardid")]
        public int aardid { get; set; }

        [Column("afgeslotenid")]
        public int? afgeslotenid { get; set; }

        [Column("vertrouwelijk")]
        public int vertrouwelijk { get; set; }

        [Column("plaats")]
        public string plaats { get; set; }

        [Column("correspondentie")]
        public string correspondentie { get; set; }

        [Column("ingeschreven")]
        public string ingeschreven { get; set; }

        [Column("correspondentieid")]
        public int correspondentieid { get; set; }

        [Column("telefoonid")]
        public int? telefoonid { get; set; }
        /// <summary>
        /// The property name and the column string differ here, so renaming BankAccountId leaves
        /// its column unchanged.
        /// </summary>
        [Column("bankrekeningid")]
        public int BankAccountId { get; set; }

        [Column("organisatieid")]
        public int? OrganisationId { get; set; }

        [Column("persoonid")]
        public int? PersonId { get; set; }

    }
}
