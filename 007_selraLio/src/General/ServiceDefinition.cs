/*
 * Holds one service row as properties tagged with Column attributes naming their columns;
 * ActionStatements, Start and ResetStatement are plain strings.
 */
using _selraLio.Attributes;

namespace _selraLio.General;

public class ServiceDefinition
{
    [Column("serviceid")] public int ServiceId { get; set; }
    [Column("naam")] public string ServiceName { get; set; }
    [Column("tabelid")] public int TableId { get; set; }

    [Column("veldid")] public int FieldId { get; set; }

    [Column("modelid")] public int ModelId { get; set; }

    [Column("actie")] public string ActionStatements { get; set; }

    [Column("centraal")] public int Centrale { get; set; }
    [Column("client")] public int Client { get; set; }
    [Column("start")] public string Start { get; set; }
    [Column("routineid")] public int RoutineId { get; set; }
    [Column("resetstatement")] public string ResetStatement { get; set; }
    /// <summary>
    /// Sequence is the only int? property here, so it can hold null, while the other ints default
    /// to 0.
    /// </summary>
    [Column("volgnummer")] public int? Sequence { get; set; }
}
