/*
 * Maps a record's pendingid and referentieid columns onto two integer properties through
 * ColumnAttribute.
 */
using _selraLio.Attributes;

namespace _taltaTix.Database

{
    public class BankPending
    {
        [ColumnAttribute("pendingid", null)]
        public int PendingId { get; set; }
        [ColumnAttribute("referentieid", null)]
        public int ReferentieId { get; set; }
    }
}
