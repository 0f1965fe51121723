/*
 * Icon side, implicitly numbered: Left is 0 and the default, Right is 1.
 */
namespace _selraLio.Enums;

public enum IconLocation
{
    Left,
    Right
}
