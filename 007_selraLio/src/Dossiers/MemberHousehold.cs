/*
 * Links a client id to a household id with a person text; the row id is a nullable long.
 */
using _selraLio.Attributes;

namespace _selraLio.Dossiers
{
    public class MemberHousehold
    {
        [Column("id")] public long? id { get; set; }

        [Column("huishoudid")] public int huishoudid { get; set; }
        
        [Column("klantid")] public int klantid { get; set; }

        [Column("persoon")] public string persoon { get; set; }
    }
}
