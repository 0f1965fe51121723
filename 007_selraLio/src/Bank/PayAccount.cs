/*
 * Maps one payment account row keyed by bankrekeningid and dossierid, with dagsaldo and saldo as
 * decimals. No member is nullable, so unset numbers are zero and signdate is DateTime.MinValue.
 */
using _selraLio.Attributes;
using System;

namespace _selraLio.Bank
{
    public class PayAccount
    {
        [Column ("bankrekeningid")]
        public int bankrekeningid { get; set; }
        [Column("dossierid")]
        public int dossierid { get; set; }
        [Column("dagsaldo")]
        public decimal dagsaldo { get; set; }
        [Column("saldo")]
        public decimal saldo { get; set; }
        [Column("vanbetalen")]
        public int vanbetalen { get; set; }
        [Column("significantid")]
        public int significantid { get; set; }
        [Column("signdate")]
        public DateTime signdate { get; set; }

    }
}
