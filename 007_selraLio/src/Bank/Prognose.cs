/*
 * Maps one forecast row for a bank account, holding a base bedrag and datum plus the
 * minbedrag/plusbedrag and mindatum/plusdatum columns. Many columns are nullable (schuldid,
 * bedrag, statusid, uitvoering, betaalwijzeid, peildatum, minbedrag, plusbedrag), so an empty
 * column stays null. The ids verplichtingid, rubriekid and vsoortid are not nullable.
 */
using System;
using _selraLio.Attributes;

namespace _selraLio.Bank
{
    public class Prognose
    {
        [Column ("prognoseid")]
        public int prognoseid { get; set; }
        [Column("schuldid")]
        public int? schuldid { get; set; }
        [Column("bankrekeningid")]
        public int bankrekeningid { get; set; }
        /// <summary>
        /// bedrag is decimal? here but non-nullable in PayPrognose, so code copying between the two
        /// must handle null.
        /// </summary>
        [Column("bedrag")]
        public decimal? bedrag { get; set; }
        [Column("datum")]
        public DateTime datum { get; set; }
        [Column("statusid")]
        public int? statusid { get; set; }
        [Column("uitvoering")]
        public DateTime? uitvoering { get; set; }
        [Column("betaalwijzeid")]
        public int? betaalwijzeid { get; set; }
        [Column("peildatum")]
        public DateTime? peildatum { get; set; }
        [Column("verplichtingid")]
        public int verplichtingid { get; set; }
        [Column("rubriekid")]
        public int rubriekid { get; set; }
        [Column("vsoortid")]
        public int vsoortid { get; set; }
        [Column("betaalkenmerk")]
        public string betaalkenmerk { get; set; }
        [Column ("betaalomschrijving")]
        public string betaalomschrijving { get; set; }
        [Column("bankrekening")]
        public string bankrekening { get; set; }
        [Column("minbedrag")]
        public decimal? minbedrag { get; set; }
        [Column("plusbedrag")]
        public decimal? plusbedrag { get; set; }
        /// <summary>
        /// mindatum and plusdatum are non-nullable while their amount counterparts are nullable, so
        /// an unset date is DateTime.MinValue.
        /// </summary>
        [Column("mindatum")]
        public DateTime mindatum { get; set; }
        [Column("plusdatum")]
        public DateTime plusdatum { get; set; }
    }
}
