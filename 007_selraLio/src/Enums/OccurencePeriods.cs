/*
 * Repeat periods, implicitly numbered from Daily 0 to Yearly 3.
 */
namespace _selraLio.Enums;

public enum OccurencePeriods
{
    Daily,
    Weekly,
    Monthly,
    Yearly
}
