/*
 * Maps one bank posting row, with property names kept identical to their column strings. Nullable
 * types mark columns that may be empty, such as volgnummer, vandossierid, af, bij and the verwerk
 * fields. The ids, both dates, bedrag and endtoendid are non-nullable.
 */
using _selraLio.Attributes;
using System;

namespace _selraLio.Bank
{
    public class BankPost
    {
        [Column("bankrekeningid")]
        public int bankrekeningid { get; set; }
        [Column("bankpostid")]
        public int bankpostid { get; set; }
        [Column("tegenrekening")]
        public string tegenrekening { get; set; }
        [Column("naamstelling")]
        public string naamstelling { get; set; }
        [Column("rekendatum")]
        public DateTime rekendatum { get; set; }
        [Column("afschriftid")]
        public int afschriftid { get; set; }
        [Column("volgnummer")]
        public int? volgnummer { get; set; }
        [Column("datum")]
        public DateTime datum { get; set; }
        /// <summary>
        /// bedrag is a single non-nullable decimal, while af and bij below are separate nullable
        /// decimals.
        /// </summary>
        [Column("bedrag")]
        public decimal bedrag { get; set;}
        [Column("omschrijving")]
        public string omschrijving { get; set; }
        [Column("vandossierid")]
        public int? vandossierid { get; set; }
        [Column("af")]
        public decimal? af { get; set; }
        [Column("bij")]
        public decimal? bij { get; set; }
        [Column("verwerkteposten")]
        public int? verwerkteposten { get; set; }
        [Column("verwerktbedrag")]
        public decimal? verwerktbedrag { get; set; }
        [Column("verwerking")]
        public int? verwerking { get; set; }
        [Column("bankcode")]
        public int? bankcode { get; set; }
        /// <summary>
        /// endtoendid is declared int, so it holds only whole numbers within the Int32 range.
        /// </summary>
        [Column ("endtoendid")]
        public int endtoendid { get; set; }
        [Column ("toelichting")]
        public string toelichting { get; set; }
        [Column("transactiecode")]
        public string transactiecode { get; set; }
    }

}
