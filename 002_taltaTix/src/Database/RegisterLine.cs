/*
 * Result row for the GETBOEKREGEL query. That query reads one bank post together with its
 * statement and sums the processing rows linked to it. The properties map by Column attribute onto
 * the query's aliases, including the aggregated aantalverwerkt and verwerkt.
 */
using _selraLio.Attributes;
using System;

namespace _taltaTix.Database
{
    public class RegisterLine
    {
        /// <summary>
        /// The {0} placeholder takes a bankpostid. The LEFT JOIN keeps a post that has no
        /// adverwerking rows. For such a post, COUNT gives 0 and SUM gives SQL NULL. Example: a
        /// post with two processing rows of 10 and 15 yields aantalverwerkt 2 and verwerkt 25.
        /// </summary>
        public const string GETBOEKREGEL = @"SELECT a.bankrekeningid, a.afschriftdatum, p.bedrag, p.rekendatum, a.verantwoorden, p.bankpostid, p.verwerktbedrag, p.verwerking, p.verwerkteposten, COUNT(v.verwerkid) AS aantalverwerkt, SUM(v.bedrag) AS verwerkt FROM adbankpost p INNER JOIN adbankafschrift a ON p.afschriftid = a.afschriftid LEFT JOIN adverwerking v ON p.bankpostid = v.bankpostid WHERE p.bankpostid = {0} GROUP BY p.bankpostid, p.verwerktbedrag, p.bedrag, p.verwerking, p.verwerkteposten, a.verantwoorden, p.rekendatum, a.afschriftdatum, a.bankrekeningid, v.bankpostid";
        [Column("bankrekeningid")]
        public int BankrekeningId { get; set; }
        [Column("afschriftdatum")]
        public DateTime AfschriftDatum { get; set; }
        [Column("bedrag")]
        public decimal Bedrag { get; set; }
        [Column("rekendatum")]
        public DateTime RekenDatum { get; set; }
        [Column("verantwoorden")]
        public int Verantwoorden { get; set; }
        [Column("bankpostid")]
        public int bankpostid { get; set; }
        [Column("verwerktbedrag")]
        public decimal VerwerktBedrag { get; set; }
        [Column("verwerking")]
        public int Verwerking { get; set; }
        [Column("verwerkteposten")]
        public int VerwerktePosten { get; set; }
        /// <summary>
        /// This counts the matched adverwerking rows, and it is 0 when there are none.
        /// </summary>
        [Column("aantalverwerkt")]
        public int AantalVerwerkt { get; set; }
        [Column("verwerkt")]
        public decimal Verwerkt { get; set; }
    }
}
