/*
 * Plain data holder for a linked case: its case reference, a start date and an optional end date.
 */
using System;

namespace _selraLio.Kei;

public class GekoppeldeZaak
{
    public DateTime DatumAanvang { get; set; }
    public DateTime? DatumEinde { get; set; }
    public string Zaakkenmerk { get; set; }
}
