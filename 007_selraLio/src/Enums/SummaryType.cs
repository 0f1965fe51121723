/*
 * Summary functions, implicitly numbered from Min 0 to Average 4.
 */
namespace _selraLio.Enums
{
    public enum SummaryType
    {
        Min,
        Max,
        Sum,
        Count,
        Average

    }
}
