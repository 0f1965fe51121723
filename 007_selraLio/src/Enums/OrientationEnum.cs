/*
 * Orientations with Translate texts; Unknown (0) is the default.
 */
namespace _selraLio.Enums;

public enum OrientationEnum
{
    Unknown=0,
    [Eval.Translate("horizontaal")]
    Horizontal=1,
    [Eval.Translate("vertikaal")]
    vertical=2

}
