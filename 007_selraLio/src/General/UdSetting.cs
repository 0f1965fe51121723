/*
 * Holds one settings row; each property is tagged with a Column attribute, and Json is kept as a
 * plain string.
 */
using _selraLio.Attributes;

namespace _selraLio.General;

public class UdSetting
{
    [Column("UdsettingId")] public int UdSettingId { get; set; }

    [Column("GebruikerId")] public int UserId { get; set; }

    [Column("Betreft")] public string Subject { get; set; }

    [Column("Werkplek")] public string WorkPlace { get; set; }

    [Column("Json")] public string Json { get; set; }
}
