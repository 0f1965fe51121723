/*
 * Holds one view row as properties tagged with Column attributes naming their columns; Source,
 * Parameters and Refresh are plain strings.
 */
using _selraLio.Attributes;

namespace _selraLio.General;

public class ViewDefinition
{
    [Column("viewid")] public int ViewId { get; set; }
    [Column("naam")] public string Name { get; set; }
    [Column("serie")] public int Serie { get; set; }
    [Column("testmoduleid")] public int TestModuleId { get; set; }
    [Column("toelichting")] public string Explanation { get; set; }
    [Column("sqlserver")] public string Source { get; set; }
    [Column("metparameters")] public string Parameters { get; set; }
    [Column("dropeerst")] public string DropFirst { get; set; }
    [Column("list")] public string List { get; set; }
    /// <summary>
    /// Temperary and Listserie are int?, so they can hold null, while the other int properties
    /// default to 0 when unset.
    /// </summary>
    [Column("tijdelijk")] public int? Temperary { get; set; }
    [Column("database")] public string Database { get; set; }
    [Column("refresh")] public string Refresh { get; set; }
    [Column("listserie")] public int? Listserie { get; set; }
}
