/*
 * Describes a printer by name, with numbered Draws entries and flags for duplex, color and
 * default.
 */
namespace _selraLio.General
{
    using System.Collections.Generic;

    public class PrinterInfo
    {
        public string Name { get; set; }

        public Dictionary<int, string> Draws { get; set; }
        public bool Duplex { get; set; }
        public bool Color { get; set; }
        public bool Default { get; set; }
    }
}
