/*
 * Carries one file, given by name and raw bytes, attached to a specific list, field and row
 * number.
 */
using System.IO;
using System.Xml.Serialization;

namespace _selraLio.Kei;

public class KeiAttachment
{
    public string ListId { get; set; }
    public string FieldId { get; set; }
    public int RowNr { get; set; }
    public string FileName { get; set; }
    public byte[] File { get; set; }
}
