/*
 * Holds one row of company settings as a plain property bag. Each public property carries a Column
 * attribute whose string names the mapped database column, so code that reflects over
 * ColumnAttribute can match values by that name. No Type is passed to any attribute here, so each
 * attribute's Type stays null. The class has no constructor or behaviour of its own, so every
 * string starts as null and every int as zero until something fills it.
 */
using _selraLio.Attributes;

namespace _selraLio.Administration
{
    public class Administration
    {
        /// <summary>
        /// Column strings are matched exactly as written, so a property can be renamed freely, but
        /// editing the string changes which column it binds to.
        /// </summary>
        [Column("bedrijfid")]
        public int BedrijfId { get; set; }

        [Column("bedrijf")]
        public string Bedrijf { get; set; }

        [Column("relatieid")]
        public int RelatieID { get; set; }

        /// <summary>
        /// The five VlagL columns are held as int, while the five VlagM columns below are held as
        /// string.
        /// </summary>
        [Column("vlagl1")]
        public int VlagL1 { get; set; }

        [Column("vlagl2")]
        public int VlagL2 { get; set; }

        [Column("vlagl3")]
        public int VlagL3 { get; set; }

        [Column("vlagl4")]
        public int VlagL4 { get; set; }

        [Column("vlagl5")]
        public int VlagL5 { get; set; }

        [Column("vlagm1")]
        public string VlagM1 { get; set; }

        [Column("vlagm2")]
        public string VlagM2 { get; set; }

        [Column("vlagm3")]
        public string VlagM3 { get; set; }

        [Column("vlagm4")]
        public string VlagM4 { get; set; }

        [Column("vlagm5")]
        public string VlagM5 { get; set; }

        [Column("stijlid")]
        public int StijlID { get; set; }

        [Column("stijl")]
        public string Stijl { get; set; }

        [Column("beschrijving")]
        public string Beschrijving { get; set; }

        [Column("mail")]
        public string Mail { get; set; }

        [Column("brief")]
        public string Brief { get; set; }

        [Column("rapport")]
        public string Rapport { get; set; }

        [Column("factuur")]
        public string Factuur { get; set; }

        [Column("aansturing")]
        public string Aansturing { get; set; }

        [Column("euroteken")]
        public string Euroteken { get; set; }

        [Column("huisstijl")]
        public string Huisstijl { get; set; }

        [Column("voorbeeld")]
        public string Voorbeeld { get; set; }

        [Column("briefkenmerk")]
        public string BriefKenmerk { get; set; }

        /// <summary>
        /// CorrespondentieAdres is an int column, not a text value like the other address-related
        /// members.
        /// </summary>
        [Column("correspondentieadres")]
        public int CorrespondentieAdres { get; set; }

        [Column("dossierkenmerk")]
        public string DossierKenmerk { get; set; }

        [Column("kwitantie")]
        public string Kwitantie { get; set; }

        [Column("briefmail")]
        public string BriefMail { get; set; }

        [Column("briefnota")]
        public string BriefNota { get; set; }
        [Column("instellingen")]
        public string Instellingen { get; set; }
        [Column("bewindbrieven")]
        public string BewindBrieven { get; set; }
        [Column("onskantoor")]
        public string OnsKantoor { get; set; }
        [Column("handtekening")]
        public string Handtekening { get; set; }
        /// <summary>
        /// TzMailAccountID and MailAccountID further down are two separate int columns.
        /// </summary>
        [Column("tzmailaccountid")]
        public int TzMailAccountID { get; set; }
        [Column("tzmailadres")]
        public string TzMailAdres { get; set; }
        [Column("tzreceiver")]
        public string TZReceiver { get; set; }
        [Column ("pkio")]
        public string Pkio { get; set; }
        [Column("mailaccountid")]
        public int MailAccountID { get; set; }
        /// <summary>
        /// The bound column is emailaliass, which differs from the property name; lookups go by the
        /// attribute string.
        /// </summary>
        [Column("emailaliass")]
        public string EmailAlias { get; set; }
        [Column("emailadres")]
        public string EmailAdres { get; set;}

    }
}
