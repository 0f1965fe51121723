/*
 * Navigation kinds counted up from Desktop 1 to Unknown 6; none is 0.
 */
namespace _selraLio.Enums;

public enum NavigationType
{
    Desktop=1,
    TabMenu,
    BossPanel,
    Trilogy,
    Screen,
    Unknown

}
