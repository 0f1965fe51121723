/*
 * Tells a label (0, the default) from a control (1).
 */
namespace _selraLio.Enums;

public enum LabelControlEnum
{
    Label = 0,
    Control = 1
}
