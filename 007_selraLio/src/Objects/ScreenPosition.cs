/*
 * Row shape that stores a form's position string under the form name and a sequence number.
 */
using _selraLio.Attributes;

namespace _selraLio.Objects
{
    public class ScreenPosition
    {
        [Column("venster")]
        public string FormName { get; set; }

        [Column("volgnummer")]
        public int Sequence { get; set; }

        [Column("positie")]
        public string Position { get; set; }
    }
}
