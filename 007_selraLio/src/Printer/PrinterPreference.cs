/*
 * Holds one printer preference row, and each Column attribute names the database column behind its
 * property. PrinterId, LadeId and LadeType are plain ints, while WerkplekId, ServiceId, Kleur,
 * Duplex and Op are nullable and can carry database nulls.
 */
using _selraLio.Attributes;
using System;

namespace _selraLio.Printer {
    public class PrinterPreference {
        [Column("printerid")]
        public int PrinterId { get; set; }

        [Column("werkplekid")]
        public int? WerkplekId { get; set; }

        [Column("serviceid")]
        public int? ServiceId { get; set; }

        [Column("printernaam")]
        public string PrinterNaam { get; set; }

        [Column("kleur")]
        public int? Kleur { get; set; }

        [Column("duplex")]
        public int? Duplex { get; set; }

        [Column("op")]
        public DateTime? Op { get; set; }

        [Column("ladeid")]
        public int LadeId { get; set; }

        [Column("ladetype")]
        public int LadeType { get; set; }

        [Column("ladenaam")]
        public string LadeNaam { get; set; }
    }
}
