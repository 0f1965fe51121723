/*
 * Describes one table as properties, most tagged with a Column attribute whose string names the
 * column, often under a different property name. Two properties carry no attribute at all.
 */
using _selraLio.Attributes;

namespace _selraLio.General
{
    public class TableDefinition
    {
        [Column("tabelid")]
        public int TableId { get; set; }

        [Column("tabel")]
        public string Table { get; set; }

        [Column("database")]
        public string DataBase { get; set; }

        /// <summary>
        /// Catalog and DbDbo are the only properties here without a Column attribute, so no column
        /// string is attached to them.
        /// </summary>
        public string Catalog { get; set; }

        public string DbDbo { get; set; }

        [Column("sleutel")]
        public string KeyField { get; set; }

        [Column("sleuteltype")]
        public int KeyType { get; set; }

        [Column("bron")]
        public string Source { get; set; }

        [Column("opmaak")]
        public string Format { get; set; }

        [Column("aansturing")]
        public string Setting { get; set; }

        [Column("deletefunctie")]
        public string DeleteFunction { get; set; }

        [Column("nieuwprefix")]
        public string NewCaptionPrefix { get; set; }

        [Column("wis2showvanaf")]
        public int Erase2showFrom { get; set; }

        [Column("start2showvanaf")]
        public int start2showfROM { get; set; }

        [Column("testmoduleid")]
        public int TestModuleId { get; set; }

        /// <summary>
        /// onEmpty and start2showfROM are named differently from their column strings; the
        /// attribute text is what names the column.
        /// </summary>
        [Column("leeg")]
        public int onEmpty { get; set; }
        [Column("minimaal")]
        public int minimaal { get; set; }
      
    }
}
