/*
 * Holds a company's id, name, relation id and relation, official name, place, bank account number
 * and account name, and a PkioKvk number. Each property carries a Column attribute with its own
 * name, for example CompanyId with bedrijfid.
 */
namespace _selraLio.General
{
    using _selraLio.Attributes;

    public class Company
    {
        [Column("bedrijfid")]
        public int CompanyId { get; set; }

        [Column("bedrijf")]
        public string CompanyName { get; set; }

        [Column("relatieid")]
        public int RelationId { get; set; }

        [Column("relatie")]
        public string Relation { get; set; }

        [Column("officielenaam")]
        public string OfficialName { get; set; }

        [Column("plaats")]
        public string Place { get; set; }

        [Column("rekeningnummer")]
        public string BankAccount { get; set; }

        [Column("naamstelling")]
        public string BankAccountName { get; set; }

        [Column("pkiokvknummer")]
        public string PkioKvkNumber { get; set; }

    }
}
