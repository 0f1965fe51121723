/*
 * A struct that pairs a table and its query text with the ribbon group that owns them.
 */
using _selraLio.Enums;

namespace _selraLio.Objects;

public struct SqlQueryResult
{
    public VelraVexTable ComTable { get; set; }
    public string Query { get; set; }
    public RibbonDestinationGroup Owner { get; set; }
}
