/*
 * A row shape for one step of a test scenario, each property filled from the column named in its
 * Column attribute; most properties share their column's name.
 */
using _selraLio.Attributes;

namespace _selraLio.TestObjects
{
    public class TestStep
    {
        [Column("scenarionr")]
        public int scenarionr { get; set; }
        [Column("stapnr")]
        public int stapnr { get; set; }
        [Column("themaid")]
        public int themaid { get; set; }
        [Column("scenarioid")]
        public int scenarioid { get; set; }
        [Column("scenario")]
        public string scenario { get; set; }
        [Column("loginals")]
        public int loginals { get; set; }
        [Column("reset")]
        public int reset { get; set; }
        [Column("xpstapid")]
        public int xpstapid { get; set; }
        [Column("xstapid")]
        public int xstapid { get; set; }
        [Column("firstxpstapid")]
        public int firstxpstapid { get; set; }
        [Column("toelichting")]
        public string toelichting { get; set; }
        [Column("doet")]
        public string doet { get; set; }
        [Column("stap")]
        public string stap { get; set; }
        [Column("naar")]
        public string naar { get; set; }
        /// <summary>
        /// aansturing is held as raw text here, while IsSignaal also parses its aansturing column
        /// into a dictionary.
        /// </summary>
        [Column("aansturing")]
        public string aansturing { get; set; }
        [Column("deed")]
        public string deed { get; set; }
        [Column("duur")]
        public int duur { get; set; }
        [Column("mouse")]
        public int mouse { get; set; }
        [Column("mousex")]
        public int mousex { get; set; }
        [Column("mousey")]
        public int mousey { get; set; }
        [Column("afbeelding")]
        public string afbeelding { get; set; }
        [Column("capture")]
        public string capture { get; set; }
        [Column("handleiding")]
        public int handleiding { get; set; }
        [Column("openingsscherm")]
        public int openingsscherm { get; set; }
        [Column("eindscherm")]
        public int eindscherm { get; set; }
        /// <summary>
        /// Here the names differ: windowsframe reads venster and panel reads paneel, so queries and
        /// GetCollumns keys use the column names.
        /// </summary>
        [Column("venster")]
        public string windowsframe { get; set; }
        [Column("paneel")]
        public string panel { get; set; }
    }
}
