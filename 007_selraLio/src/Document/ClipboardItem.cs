/*
 * Defines two shapes of a clipboard entry. The first is a flat record with lowercase names. The
 * second is a full record whose properties are bound to named columns through Column attributes.
 * The full record also carries the file's binary content as a Stream, which JsonIgnore keeps out
 * of JSON. It also holds a viewer and an in-memory file object, neither of which has a column
 * binding.
 */
using System.IO;
using _selraLio.Attributes;
using _selraLio.Interfaces;
using Newtonsoft.Json;

namespace _selraLio.Document
{
    /// <summary>
    /// Holds a subset of the clipboard fields. Its property names match the column names used by
    /// ClipboardItem, except sequence, whose column there is volgorde.
    /// </summary>
    public class ClipboardDisplayItem
    {
        public string klembordid { get; set; }
        public string naam { get; set; }
        public int zichtbaar { get; set; }
        public int pinnen { get; set; }
        public string extensie { get; set; }
        public int? paginas { get; set; }
        public string grootte { get; set; }
        public string beschrijving { get; set; }
        public int sequence { get; set; }
    }

    public class ClipboardItem
    {
        /// <summary>
        /// binary content of the clipboard file 
        /// </summary>
        [JsonIgnore]
        public Stream Content { get; set; }

        [Column("klembordid")] public string KlembordId { get; set; }
        [Column("naam")] public string Naam { get; set; }
        [Column("pinnen")] public int Pinnen { get; set; }
        [Column("volume")] public long Volume { get; set; }
        [Column("scope")] public long Scope { get; set; }
        [Column("extensie")] public string Extensie { get; set; }
        [Column("paginas")] public int? Paginas { get; set; }
        [Column("zichtbaar")] public int Zichtbaar { get; set; }
        [Column("grootte")] public string Grootte { get; set; }
        [Column("beschrijving")] public string Beschrijving { get; set; }
        [Column("map")] public string Map { get; set; }
        [Column("bestand")] public string Bestand { get; set; }
        [Column("gebruikerid")] public int? GebruikerId { get; set; }
        [Column("device")] public string Device { get; set; }
        [Column("wat")] public string Wat { get; set; }
        [Column("melding")] public string Melding { get; set; }
        [Column("bron")] public string Bron { get; set; }
        [Column("annotaties")] public string Annotaties { get; set; }
        [Column("zoomfactor")] public int? Zoomfactor { get; set; }
        [Column("betreft")] public string Betreft { get; set; }
        [Column("viewer")] public int Viewer { get; set; }
        [Column("subviewer")] public int SubViewer { get; set; }
        [Column("OpenArgs")] public string OpenArgs { get; set; }
        /// <summary>
        /// The column here is volgorde, so unlike most properties in this class, the property name
        /// does not match its column name.
        /// </summary>
        [Column("volgorde")] public int Sequence { get; set; }
        public IDocumentViewer DocViewer { get; set; }
        public ComInMemoryFile MemoryFile { get; set; }
    }
}
