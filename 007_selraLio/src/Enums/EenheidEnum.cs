/*
 * Time units from Minute 1 to Month 5; Unknown (0) is the default.
 */
namespace _selraLio.Enums;

public enum EenheidEnum
{
    Unknown=0,
    Minute=1,
    Hour=2,
    Day=3,
    Week=4,
    Month=5

}
