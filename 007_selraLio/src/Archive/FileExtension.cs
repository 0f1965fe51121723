/*
 * Maps one row describing a file extension, with each property bound to its Column string.
 */
using _selraLio.Attributes;

namespace _selraLio.Archive
{
    public class FileExtension
    {
        [Column ("extensie")]
        public string Extension { get; set; }
        [Column ("soort")]
        public int Kind { get; set; }
        [Column("viewer")]
        public int Viewer { get; set; }
        [Column ("mime")]
        public string Mime { get; set; }
        [Column ("inhoud")]
        public string Content { get; set; }
        [Column ("beschrijving")]
        public string Description { get; set; }
        /// <summary>
        /// SubViewer and FromScan are nullable, so an empty column stays null instead of becoming
        /// zero like Kind and Viewer.
        /// </summary>
        [Column ("subviewer")]
        public int? SubViewer { get; set; }
        [Column("vanuitscan")]
        public int? FromScan { get; set; }

    }
}
