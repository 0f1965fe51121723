/*
 * Carries one bank statement row, mapping the afschriftid, bankrekening, afschriftdatum, signaalid
 * and aantalposten columns onto properties through ColumnAttribute.
 */
using _selraLio.Attributes;
using System;

namespace _taltaTix.Objects
{
    public class BankStatementInfo
    {
        [ColumnAttribute("afschriftid", null)]
        public int StatementId { get; set; }
        [ColumnAttribute("bankrekening", null)]
        public string RekeningNumber { get; set; }
        [ColumnAttribute("afschriftdatum", null)]
        public DateTime StatementDate { get; set; }
        [ColumnAttribute("signaalid", null)]
        public int SignalId { get; set; }
        [ColumnAttribute("aantalposten", null)]
        public int NumberofEntries { get; set; }
    }
}
