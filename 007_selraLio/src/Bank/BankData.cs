/*
 * Maps a row linking an administration and a dossier to two non-nullable dates, so an unset date
 * is DateTime.MinValue.
 */
using _selraLio.Attributes;
using System;

namespace _selraLio.Bank
{
    public class BankData
    {
        [Column("administratieid")]
        public int AdministrationID { get; set; }
        [Column ("dossierid")]
        public int DossierID { get; set; }
        [Column("verantwoord")]
        public DateTime Verantwoord { get; set; }
        [Column("verwerk")]
        public DateTime Verwerk { get; set;}
    }
}
