/*
 * Data source kinds: unknown 0 (the default), Sql 1 and File 2.
 */
namespace _selraLio.Enums;

public enum SourceType
{
    unknown=0,
    Sql=1,
    File=2


}
