/*
 * Maps one statement-related result row onto properties through Column attributes. It combines
 * statement-level values (ids, dates, begin and end balances) with a bankpostid. The balances,
 * credit and debit are typed int.
 */
using _selraLio.Attributes;
using System;

namespace _taltaTix.Database
{
    public class Statement
    {
        [Column("afschriftid")]
        public int AfschriftId { get; set; }
        [Column("bankrekeningid")]
        public int BankrekeningId { get; set; }
        [Column("bankpostid")]
        public int BankpostId { get; set; }
        [Column("boekdatum")]
        public DateTime BoekDatum { get; set; }
        [Column("datum")]
        public DateTime Datum { get; set; }
        [Column("rekendatum")]
        public DateTime RekenDatum { get; set; }
        /// <summary>
        /// BeginSaldo, EindSaldo, Credit and Debet are ints, unlike the decimal amounts in
        /// RegisterLine.
        /// </summary>
        [Column("beginsaldo")]
        public int BeginSaldo { get; set; }
        [Column("eindsaldo")]
        public int EindSaldo { get; set; }
        [Column("credit")]
        public int Credit { get; set; }
        [Column("debet")]
        public int Debet { get; set; }
        [Column("soort")]
        public int Soort { get; set; }
        [Column("methode")]
        public int Methode { get; set; }
        [Column("rekeningnummer")]
        public string RekeningNummer { get; set; }
        /// <summary>
        /// The Column attribute, not the property name, ties this to the "id2" column.
        /// </summary>
        [Column("id2")]
        public int Identifier2 { get; set; }
    }
}
