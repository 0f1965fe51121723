/*
 * Holds one relation record as read from the database, with a Column attribute naming the source
 * column of each property. The text columns are strings. Every id and flag is a non-nullable int,
 * so these properties cannot hold a database null as null.
 */
using _selraLio.Attributes;

namespace _selraLio.Relation {
    public class Relatie {
        [Column("relatieid")]
        public int RelatieID { get; set; }
        /// <summary>
        /// The column name is written "Alfabet" with a capital letter, unlike the lower-case names
        /// of the other columns.
        /// </summary>
        [Column("Alfabet")]
        public string Alfabet { get; set; }
        [Column("zoeknaam")]
        public string Zoeknaam { get; set; }
        [Column("officielenaam")]
        public string OfficieleNaam { get; set; }
        [Column("referentie")]
        public string Referentie { get; set; }
        [Column("aard")]
        public string Aard { get; set; }
        [Column("plaats")]
        public string Plaats { get; set; }
        [Column("bezoekadres")]
        public string BezoekAdres { get; set; }
        [Column("telefoon")]
        public string Telefoon { get; set; }
        [Column("mobiel")]
        public string Mobiel { get; set; }
        [Column("email")]
        public string Email { get; set; }
        [Column("rekeningnummer")]
        public string Rekeningnummer { get; set; }
        [Column("fotoid")]
        public int FotoID { get; set; }
        [Column("geslacht")]
        public int Geslacht { get; set; }
        [Column("status")]
        public string Status { get; set; }
        [Column("bereikbaar")]
        public string Bereikbaar { get; set; }
        [Column("gebruikerid")]
        public int GebruikerID { get; set; }
        [Column("administratieid")]
        public int AdministratieID { get; set; }
        [Column("aardid")]
        public int AardID { get; set; }
        /// <summary>
        /// Actueel, Vertrouwelijk and Favoriet are ints rather than bools, so they hold whatever
        /// number the column stores.
        /// </summary>
        [Column("actueel")]
        public int Actueel { get; set; }
        [Column("vertrouwelijk")]
        public int Vertrouwelijk { get; set; }
        [Column("favoriet")]
        public int Favoriet { get; set; }
        [Column("organisatieid")]
        public int OrganisatieID { get; set; }
        [Column("persoonid")]
        public int PersoonID { get; set; }
        /// <summary>
        /// BezoekAdresID sits beside the BezoekAdres text above, so the record carries both the
        /// address text and its id.
        /// </summary>
        [Column("bezoekadresid")]
        public int BezoekAdresID { get; set; }
        [Column("postadresid")]
        public int PostAdresID { get; set; }
        [Column("correspondentiewijzeid")]
        public int CorrespondentieWijzeID { get; set; }
        [Column("telefoonid")]
        public int TelefoonID { get; set; }
        [Column("faxid")]
        public int FaxID { get; set; }
        [Column("mobielid")]
        public int MobielID { get; set; }
        [Column("bankrekeningid")]
        public int BankrekeningID { get; set; }
    }
}
