/*
 * Carries one bank post row, mapping the tegenrekening, datum, toelichting, bedrag and
 * postIdentificatie columns onto properties through ColumnAttribute; bedrag is held as an int.
 */
using _selraLio.Attributes;
using System;

namespace _taltaTix.Objects
{
    public class BankPostInfo
    {
        [ColumnAttribute("tegenrekening", null)]
        public string RekeningNumber { get; set; }
        [ColumnAttribute("datum", null)]
        public DateTime StatementDate { get; set; }
        [ColumnAttribute("toelichting", null)]
        public string Description { get; set; }
        [ColumnAttribute("bedrag", null)]
        public int Amount { get; set; }
        [ColumnAttribute("postIdentificatie", null)]
        public string PostIdentification { get; set; }
    }
}
