/*
 * Maps one forecast payment row tied to a tegenrekeningid, with urgentie, betaalbaar and
 * probleemid as ints and oormerk as free text.
 */
using System;
using _selraLio.Attributes;

namespace _selraLio.Bank
{
    public class PayPrognose
    {
        [Column("prognoseid")]
        public int prognoseid { get; set; }
        [Column("tegenrekeningid")]
        public int tegenrekeningid { get; set; }
        [Column("urgentie")]
        public int urgentie { get; set; }
        [Column("datum")]
        public DateTime datum { get; set; }
        /// <summary>
        /// Using decimal keeps exact cents where double would round.
        /// </summary>
        [Column("bedrag")]
        public decimal bedrag { get; set; }
        [Column ("betaalbaar")]
        public int betaalbaar { get; set; }
        [Column ("probleemid")]
        public int probleemid { get; set; }
        [Column ("oormerk")]
        public string oormerk { get; set; }
    }
}
