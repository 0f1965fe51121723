/*
 * Maps one file-format row, binding English property names to the Dutch column names given in each
 * Column attribute.
 */
using _selraLio.Attributes;

namespace _selraLio.Document
{
    public class FileFormats
    {
        [Column("extensie")] public string Extension { get; set; }

        [Column("soort")] public int Kind { get; set; }

        [Column("viewer")] public int Viewer { get; set; }

        [Column("mime")] public string Mime { get; set; }

        [Column("inhoud")] public string Content { get; set; }
    }
}
